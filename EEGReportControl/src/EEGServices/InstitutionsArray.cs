/*
 * Keeps an in-memory list of institutions, loaded from tblInstitutions when the object is built;
 * only rows whose name is neither null nor empty are loaded. Add and Remove change the list and
 * then the database, while the indexers change only the list. Lookups go by position or by exact
 * name.
 */
using System;
using System.Collections;
using EEGDatabase;
using EEGReportControl;

namespace EEGServices
{
	public class InstitutionsArray
	{
		private ArrayList m_InstitutionsList = null;
		private string m_tblInstitutions = "tblInstitutions";
		private EegReporter m_EegReporter = null;

		public InstitutionsArray(EegReporter eegReporter)
		{
			m_InstitutionsList = new ArrayList();
			m_EegReporter = eegReporter;
			Load();
		}

		public EegReporter EegReporter
		{
			get {return m_EegReporter;}
		}

		public ArrayList List
		{
			get {return m_InstitutionsList;}
		}

		/// <summary>
		/// The list is cleared before the query is made, so if NewQuery returns null the list is
		/// left empty and false is returned.
		/// </summary>
		public bool Load()
		{
			if (m_EegReporter.Database == null || m_InstitutionsList == null)
				 return false;

			m_InstitutionsList.Clear();

			QueryImpl query = m_EegReporter.Database.NewQuery();
			if (query == null)
				return false;

			query.Add("SELECT *");
			query.Add(" FROM " + m_tblInstitutions);
			query.Add(" WHERE (NOT InstitutionName IS NULL) AND (InstitutionName <> \"\")");

			query.Open();
			while (!query.EOF)
			{
				CInstitution institution = new CInstitution(m_EegReporter, query);
				m_InstitutionsList.Add(institution);
				query.NextRow();
			}
			query.Close();
			query = null;

			return true;
		}

		/// <summary>
		/// Existence is checked in the database by name, with quotes doubled. A known name replaces
		/// the list entry that has the same name, or is appended if the list lacks it, and is then
		/// updated. A new name is appended and inserted. The list changes whatever the database
		/// call returns.
		/// </summary>
		public bool Add(CInstitution institution)
		{
			if (DatabaseUtil.RecordExists(m_EegReporter.Database, m_tblInstitutions, "InstitutionName='" + institution.Name.Replace("'","''") + "'"))
			{
				for (int i=0; i < m_InstitutionsList.Count; i++)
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
			else
			{
				m_InstitutionsList.Add(institution);
				return institution.DBInsert();
			}
		}

		/// <summary>
		/// The list entry goes first; ArrayList.Remove ignores an item that isn't there.
		/// </summary>
		public bool Remove(CInstitution institution)
		{
			m_InstitutionsList.Remove(institution);
			return institution.DBRemove();
		}
		
		/// <summary>
		/// Out-of-range reads return null and out-of-range writes are ignored.
		/// </summary>
		public CInstitution this[int nIndex]  
		{
			get 
			{
				if (0 > nIndex || nIndex >= m_InstitutionsList.Count)
					return null;
				return (CInstitution)(m_InstitutionsList[nIndex]);
			}
			set 
			{
				if (0 <= nIndex && nIndex < m_InstitutionsList.Count)
				{
					m_InstitutionsList[nIndex] = value;
				}
			}
		}

		public CInstitution this[string name]
		{
			get 
			{
				int i = IndexByName(name);
				if (i == -1)
					return null;
				return (CInstitution)(m_InstitutionsList[i]);
			}
			set 
			{
				int i = IndexByName(name);
				if (i != -1)
				{
					m_InstitutionsList[i] = value;
				}
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on Name; the first match wins.
		/// </summary>
		public int IndexByName(string name)
		{
			for (int i=0; i< m_InstitutionsList.Count; i++)
			{
				if (((CInstitution)m_InstitutionsList[i]).Name == name)
					return i;
			}
			return -1;
		}
	}
}
