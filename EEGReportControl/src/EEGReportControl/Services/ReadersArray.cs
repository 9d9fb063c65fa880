/*
 * Keeps an in-memory ArrayList of CReader objects mirroring the tblReaders table, loaded in the
 * constructor and re-sorted after each Add. Add and Remove change the list first and then write
 * through the reader's own DBInsert, DBUpdate or DBRemove, so the list and the table can differ
 * when a write returns false. Lookups by index, ID or name read only the list, and List hands out
 * the list itself.
 */
using System;
using System.Collections;
using EEGDatabase;

namespace EEGReportControl.Services
{
	public class ReadersArray
	{
		private EegReporter m_EegReporter;
		private ArrayList m_Readers;
		private string m_tblReaders = "tblReaders";

		///////////////////////////////////////////////////////////////////////////
		// ReadersArray
		//	Constructor
		public ReadersArray( EegReporter eegReporter )
		{
			m_EegReporter = eegReporter;
			m_Readers = new ArrayList();
			Load();
		}

		///////////////////////////////////////////////////////////////////////////
		// Finalize
		private void Finalize()
		{
			m_Readers.Clear();
			m_Readers = null;
		}

		///////////////////////////////////////////////////////////////////////////
		// Load
		//	Loading readers collection from the database
		public void Load()
		{
			// With no database the current list is kept as it is; a null query returns after
			// clearing, leaving the list empty.
			if ( m_EegReporter.Database == null )
				return;

			m_Readers.Clear();

			QueryImpl query;
			query = ( QueryImpl )m_EegReporter.Database.NewQuery();
			if ( query == null )
				return;

			query.Add( "SELECT *" );
			query.Add( " FROM " + m_tblReaders );
			// Rows with a null or empty ReaderFirstName are skipped, so such readers never enter
			// the list.
			query.Add( " WHERE (NOT ReaderFirstName IS NULL) AND (ReaderFirstName <> \"\")" );
			query.Add( " ORDER BY ReaderNumber" );

			query.Open();
			while ( query.EOF == false )
			{
				CReader reader = new CReader( m_EegReporter, query );
				m_Readers.Add( reader );
				query.NextRow();
			}
			
			query.Close();
			query = null;
		}

		///////////////////////////////////////////////////////////////////////////
		// Add
		//	Add new reader
		public bool Add( CReader reader )
		{			
			// Existence is checked in the table, not the list. A stored ID is updated, replacing
			// the list entry with the same ID or appending if there is none; otherwise the reader
			// is appended and inserted.
			bool bExists = DatabaseUtil.RecordExists(m_EegReporter.Database, m_tblReaders,
				"ReaderNumber="+reader.ID);

			if ( bExists )
			{
				for (int i =0; i < m_Readers.Count; ++i)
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

		///////////////////////////////////////////////////////////////////////////
		// Remove
		//	Remove reader
		public bool Remove( CReader reader )
		{
			 m_Readers.Remove(reader);			
			return reader.DBRemove();
		}

		
		public ArrayList List { get { return m_Readers; }}
		
		///////////////////////////////////////////////////////////////////////////
		// Operator []
		//	Returns CReader for specific tech 
		//	from the list stored in ReadersArray
		public CReader this[ int nIndex ]
		{
			get
			{
				// An out-of-range index gives null on get and is silently ignored on set.
				if ( nIndex < 0 || m_Readers.Count <= nIndex )
					return null;
				return ( CReader  ) m_Readers[ nIndex ];
			}

			set
			{
				if ( nIndex < 0 || m_Readers.Count <= nIndex )
					return;

				 m_Readers[ nIndex ] = value; 
			}
		}

		

		///////////////////////////////////////////////////////////////////////////
		// IndexByID
		//	Get index in array for specific record
		public int IndexByID( int nID )
		{
			for ( int i = 0; i < m_Readers.Count; ++i ) 
			{
				CReader reader = ( CReader ) m_Readers[i];
				if ( reader.ID == nID )
				{
					return i;
				}
			} 
			return -1;
		}

		///////////////////////////////////////////////////////////////////////////
		// IndexByFullName
		//	Get index in array for specific record
		public int IndexByFullName( string fullName )
		{
			for ( int i = 0; i < m_Readers.Count; ++i ) 
			{
				CReader reader = ( CReader ) m_Readers[i];
				if ( reader.FullNameLF == fullName  || reader.FullNameFL == fullName  )
				{
					return i;
				}
			} 
			return -1;
		}
		///////////////////////////////////////////////////////////////////////////
		// GetFirstUnusedID
		public int GetFirstUnusedID()
		{

			// Sorts a copy so the shared list keeps its order, then expects ID i at position i-1,
			// assuming CReader sorts by ascending ID. For example, IDs 1, 2, 4 stop at i = 3 and
			// return 3, IDs 1, 2, 3 run out and return 4, and an empty list returns 1.
			ArrayList buf = (m_Readers.Count != 0) ?(ArrayList)m_Readers.Clone():new ArrayList();
			buf.Sort();
			int i =1;
			for (;i<=buf.Count;i++)
			{
				CReader reader = ( CReader ) buf[i - 1 ];
				if (reader.ID !=i)
					break;
			}
			return i;
		}
	}
}
