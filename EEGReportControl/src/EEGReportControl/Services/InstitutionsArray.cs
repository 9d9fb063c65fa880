/*
 * Keeps an in-memory list of CInstitution objects that mirrors tblInstitutions and sends each
 * change to the database. Load runs from the constructor and reads every row whose InstitutionName
 * is neither null nor empty. Add asks the database whether the name exists, then chooses between
 * update and insert and replaces or appends the list entry, while Remove drops the entry and
 * deletes the record. Lookups return null when nothing matches, and the setters ignore
 * out-of-range indexes and unknown names.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using EEGDatabase;

namespace EEGReportControl.Services
{
    public class InstitutionsArray
    {
        #region Members
        private ArrayList m_InstitutionsList;
        private EegReporter m_EegReporter;
        private string m_tblInstitutions = "tblInstitutions";

        public EegReporter EegReporter 
        {
            get { return m_EegReporter; }
        }

        public ArrayList List
        {
            get { return m_InstitutionsList; }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public InstitutionsArray(EegReporter eegReporter)
        {
            m_InstitutionsList = new ArrayList();
            m_EegReporter = eegReporter;

            Load();
        }

        public bool Load()
        {
            // Returns false without touching the list when there is no database.
            if (m_EegReporter.Database==null || m_InstitutionsList==null)
            {
                return false;
            }
            // The list is cleared before the query is made, so a null query leaves it empty rather
            // than stale.
            m_InstitutionsList.Clear();

            QueryImpl query = m_EegReporter.Database.NewQuery();
            if (query==null)
                return false;

            query.Add("SELECT *");
            query.Add(" FROM " + m_tblInstitutions);
            // Skips rows whose name is null or an empty literal.
            query.Add(" WHERE (NOT InstitutionName IS NULL) AND (InstitutionName <> \"\")");
            query.Open();
            // Each row becomes one CInstitution built from the query's current row, and then the
            // cursor advances.
            while (query.EOF==false)
            {
                CInstitution inst = new CInstitution(m_EegReporter, query);

                m_InstitutionsList.Add(inst);
                query.NextRow();
            }
            query.Close();
            query = null;

            return true;
        }

        /// <summary>
        /// Single quotes in the name are doubled for the SQL literal, so Saint John's is matched as
        /// 'Saint John''s'.
        /// </summary>
        public bool Add(CInstitution institution)
        {
            //
            // Check if already exists
            //
            if (DatabaseUtil.RecordExists(m_EegReporter.Database, m_tblInstitutions, "InstitutionName='" +
                institution.Name.Replace("'", "''") + "'"))
            {
                // For an existing record, the first list entry with the same name is replaced; if
                // the list has none, the object is appended. Either way the row is updated, not
                // inserted.
                for (int i = 0; i < m_InstitutionsList.Count; i++)
                {
                    if (((CInstitution)m_InstitutionsList[i]).Name == institution.Name)
                    {
                        m_InstitutionsList[i] = institution;
                        return institution.DBUpdate();
                    }
                }

                m_InstitutionsList.Add(institution);
                return institution.DBUpdate();
            }
            else    // New institution
            {
                // A new name is appended to the list before the insert runs, so it stays in the
                // list whatever DBInsert returns.
                m_InstitutionsList.Add(institution);
                return institution.DBInsert();
            }
        }

        public bool Remove(CInstitution institution)
        {
            // ArrayList.Remove removes the first entry equal to the argument; if there is none,
            // the list is unchanged but the database removal still runs.
            m_InstitutionsList.Remove(institution);
            return institution.DBRemove();
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public CInstitution this[int nIndex]
        {
            get 
            {
                if ( 0<=nIndex && nIndex<m_InstitutionsList.Count )
                    return (CInstitution)m_InstitutionsList[nIndex];
                return null; 
            }
            set 
            {
                if ( 0<=nIndex && nIndex<m_InstitutionsList.Count )
                    m_InstitutionsList[nIndex] = value; 
            }
        }

        public CInstitution this[string name]
        {
            get
            {
                int nIndex = IndexByName(name);
                if (nIndex == -1) return null;
                return (CInstitution)m_InstitutionsList[nIndex];
            }
            set
            {
                int nIndex = IndexByName(name);
                if (nIndex != -1) m_InstitutionsList[nIndex] = value;
            }            
        }

        /// <param name="name">institution name</param>
        /// <returns>Index</returns>
        public int IndexByName(string name)
        {
            // Linear search with exact, case-sensitive comparison; the first match wins, so
            // duplicate names resolve to the earliest entry.
            for (int i = 0; i < m_InstitutionsList.Count; i++)
			{
                if (((CInstitution)m_InstitutionsList[i]).Name == name)
				    return i;
			}
            return -1;
        }
    }
}
