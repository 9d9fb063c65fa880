/*
 * Keeps phrase sets keyed by reader number, loaded from tblPhrases in ReaderNumber order, and a
 * phrase-map list from tblPhrasesMap. The map list is static, shared by every instance, and loaded
 * only when the first instance is built. Add and Remove change the list and then the database, and
 * the map list is passed by ref into the CPhrases database calls and constructor.
 */
using System;
using System.Collections;
using EEGDatabase;
using EEGReportControl;

namespace EEGServices
{
	public class PhrasesArray
	{
		/// <summary>
		/// After the first load this list is non-null, so it is never reloaded; if that first
		/// instance had no database it stays empty for every later instance.
		/// </summary>
		static ArrayList s_PhrasesMapList = null;

		private ArrayList m_PhrasesList = null;
		private EegReporter m_EegReporter = null;
		private const string s_tblPhrases = "tblPhrases";
		private const string s_tblPhrasesMap = "tblPhrasesMap";

		public PhrasesArray(EegReporter eegReporter)
		{
			m_EegReporter = eegReporter;
			m_PhrasesList = new ArrayList();

			if (s_PhrasesMapList == null)
				LoadMapList();
			
			Load();
		}

		private void LoadMapList()
		{
			s_PhrasesMapList = new ArrayList();
			if (m_EegReporter.Database == null)
				return;
			
			QueryImpl query = m_EegReporter.Database.NewQuery();
			if (query == null)
				return;

			query.Add("SELECT *");
			query.Add(" FROM tblPhrasesMap");

			query.Open();
			while (!query.EOF)
			{
				CPhraseMap map = new CPhraseMap(query);
				s_PhrasesMapList.Add(map);
				query.NextRow();
			}
			query.Close();
			query = null;
		}

		public CPhraseMap PhraseMapByName(string name)
		{
			foreach(CPhraseMap map in s_PhrasesMapList)
			{
				if (map.PhraseName == name)
					return map;
			}
			return null;
		}


		public EegReporter EegReporter
		{
			get {return m_EegReporter;}
		}

		public ArrayList List
		{
			get {return m_PhrasesList;}
		}

		public ArrayList MapList
		{
			get {return s_PhrasesMapList;}
		}

		/// <summary>
		/// The list is cleared before the query is made, so a null query leaves it empty and
		/// returns false.
		/// </summary>
		public bool Load()
		{
			if (m_EegReporter.Database == null)
				 return false;

			m_PhrasesList.Clear();

			QueryImpl query = m_EegReporter.Database.NewQuery();
			if (query == null)
				return false;

			query.Add("SELECT *");
			query.Add(" FROM tblPhrases");
			query.Add(" ORDER BY ReaderNumber"); 

			query.Open();
			while (!query.EOF)			
			{
				CPhrases phrases = new CPhrases(query, m_EegReporter);
				m_PhrasesList.Add(phrases);
				query.NextRow();
			}
			query.Close();
			query = null;

			return true;
		}

		/// <summary>
		/// ReaderNumber is numeric and is put into the filter as-is. If the database has the record
		/// but the list has no entry for it, nothing changes and false is returned; otherwise the
		/// entry is replaced and updated, or appended and inserted.
		/// </summary>
		public bool Add(CPhrases phrases)
		{
			if (DatabaseUtil.RecordExists(m_EegReporter.Database, s_tblPhrases, "ReaderNumber=" + phrases.ReaderNumber))
			{
				for (int i=0; i < m_PhrasesList.Count; i++)
				{
					if (((CPhrases)m_PhrasesList[i]).ReaderNumber == phrases.ReaderNumber)
					{
						m_PhrasesList[i] = phrases;
						return phrases.DBUpdate(ref s_PhrasesMapList);
					}
				}
			}
			else
			{
				m_PhrasesList.Add(phrases);
				return phrases.DBInsert(ref s_PhrasesMapList);
			}
			return false;
		}

		public bool Remove(CPhrases phrases)
		{
			m_PhrasesList.Remove(phrases);
			return phrases.DBRemove();
		}
		
		/// <summary>
		/// Out-of-range reads return null and out-of-range writes are ignored.
		/// </summary>
		public CPhrases this[int nIndex]  
		{
			get 
			{
				if (0 > nIndex || nIndex >= m_PhrasesList.Count)
					return null;
				return (CPhrases)(m_PhrasesList[nIndex]);
			}
			set 
			{
				if (0 <= nIndex && nIndex < m_PhrasesList.Count)
				{
					m_PhrasesList[nIndex] = value;
				}
			}
		}

		/// <summary>
		/// Never returns -1: for a reader number that isn't in the list, it builds a new CPhrases,
		/// appends it, and returns the index that ArrayList.Add gives.
		/// </summary>
		public int IndexByReaderNumber(int readerNumber)
		{
			for (int i=0; i< m_PhrasesList.Count; i++)
			{
				if (((CPhrases)m_PhrasesList[i]).ReaderNumber == readerNumber)
					return i;
			}

			// if not found create new one...
			CPhrases phrases = new CPhrases(readerNumber, m_EegReporter, ref s_PhrasesMapList);
			return m_PhrasesList.Add(phrases);
		}
	}
}
