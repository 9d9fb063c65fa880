/*
 * Keeps an in-memory list of CReader entries loaded from the tblReaders table of the EegReporter's
 * database. Additions and removals are mirrored back to that table through each CReader's own
 * DBInsert, DBUpdate and DBRemove. The constructor loads at once, so the reporter's Database must
 * already be set for the list to be filled. Lookups by position, ID or full name search only the
 * list, not the database, and give null or -1 when nothing matches.
 */
using System;
using System.Collections;
using EEGDatabase;
using EEGTasks;
using EEGReportControl;

namespace EEGServices
{
    public class ReadersArray
    {
        private string m_tblReaders = "tblReaders";
        private ArrayList m_Readers = null;
        private EegReporter m_EegReporter = null;

        public ReadersArray(EegReporter eegReporter)
        {
            m_EegReporter = eegReporter;
            m_Readers = new ArrayList();
            Load(); 
        }

        ~ReadersArray()
        {
            m_Readers.Clear();
            m_Readers = null;
        }

        public void Load()
        {
            // With no database it returns before clearing, so the previous contents stay; a null
            // query returns after the clear and leaves the list empty.
            if (m_EegReporter.Database == null) 
                return;
            m_Readers.Clear();

            QueryImpl objRead = m_EegReporter.Database.NewQuery();
            if (objRead == null) 
                return;

            objRead.Add("SELECT *");
            objRead.Add(" FROM " + m_tblReaders);
            // Rows with a null or empty first name are skipped, and the rest arrive in
            // ReaderNumber order.
            objRead.Add(" WHERE (NOT ReaderFirstName IS NULL) AND (ReaderFirstName <> \"\")");
            objRead.Add(" ORDER BY ReaderNumber");

            objRead.Open();
            while (!objRead.EOF)
            {
                CReader reader = new CReader(m_EegReporter, objRead);
                m_Readers.Add(reader);
                objRead.NextRow();
            }
            objRead.Close();
            objRead = null;
        }

        // Adds a reader in the database
        public bool Add(CReader reader)
        {
            // An existing ReaderNumber means an update: the list entry with the same ID is
            // replaced, or the reader is appended if the list lacks it; otherwise the reader is
            // appended and inserted. The list is changed and re-sorted before the database call,
            // so it stays changed even if that call returns false.
            if (DatabaseUtil.RecordExists(m_EegReporter.Database, m_tblReaders, 
                "ReaderNumber=" + reader.ID) == true)
            {
                for (int i = 0; i < m_Readers.Count; i++)
                {
                    if (((CReader)m_Readers[i]).ID == reader.ID)
                    {
                        m_Readers[i] = reader;
                        m_Readers.Sort();
                        return reader.DBUpdate();
                    }
                }
                m_Readers.Add(reader);
                m_Readers.Sort();
                return reader.DBUpdate();
            }
            m_Readers.Add(reader);
            m_Readers.Sort();
            return reader.DBInsert();
        }

        // Removes a reader from the database
        public bool Remove(CReader reader)
        {
            // ArrayList.Remove does nothing when the reader is not in the list, and the database
            // removal runs either way.
            m_Readers.Remove(reader);
            return reader.DBRemove();
        }

        public ArrayList List
        {
            get { return m_Readers; }
        }

        public CReader this[int nIndex]
        {
            get
            {
                // Out-of-range reads return null and out-of-range writes are ignored, so a bad
                // index raises no exception.
                if (nIndex < 0 || m_Readers.Count <= nIndex)
                    return null;
                return (CReader)m_Readers[nIndex];
            }
            set
            {
                if (0 <= nIndex && nIndex < m_Readers.Count)
                    m_Readers[nIndex] = value;
            }
        }

        public int IndexByID(int nID)
        {
            for (int i = 0; i < m_Readers.Count; i++)
            {
                CReader p = (CReader)m_Readers[i];
                if (p.ID == nID)
                    return i;
            }
            return -1;
        }

        public int IndexByFullName(string fullName)
        {
            for (int i = 0; i < m_Readers.Count; i++) 
            {
                CReader p = (CReader)m_Readers[i];
                if (p.FullName == fullName || p.FullNameFL == fullName)
                    return i;
            }
            return -1;
        }

        public int GetFirstUnusedID()
        {
            // Sorts a shallow copy so the shared list keeps its order. The walk expects CReader's
            // ordering to put IDs in ascending order: with IDs 1, 2, 4, position 3 holds 4, so 3
            // is returned; with 1, 2, 3 the loop ends and 4 is returned; an empty list gives 1.
            ArrayList TmpList = (ArrayList) m_Readers.Clone();
            TmpList.Sort();
            
            int nID = 1;

            while (nID <= TmpList.Count) 
            {
                CReader p = (CReader)TmpList[nID - 1];
                if (p.ID != nID) return nID;
                nID++;
            }
            return nID;
        }
    }
}
