/*
 * Keeps one reader's phrases in a SortedList keyed by phrase name, mirroring that reader's row in
 * tblPhrases, where the first column is ReaderNumber and the others are phrases. It can be built
 * from an open query, from a ready list, or from a CPhraseMap list whose defaults are inserted at
 * once. Insert and update take the map list to know which columns to write. Blank phrases become
 * NULL on insert but are skipped on update.
 */
using System;
using System.Collections;

namespace EEGServices
{
	public class CPhrases
	{
		#region Two constructors

		public CPhrases(EEGDatabase.IQueryImpl myQuery, EEGReportControl.EegReporter eegReporter)
		{
			m_EegReporter = eegReporter;
			// Create new string list.
			m_PhraseList = new SortedList();
			// Load stuff from database and set it.
			if(!myQuery.EOF)
			{
				// Field 0 must hold the numeric reader number and the rest are phrase columns. A
				// null phrase is stored as a single space, and all others are trimmed.
				m_ReaderNumber = Int32.Parse(myQuery.Field(0));
				int count = myQuery.FieldCount;
				for(int k = 1; k < count; ++k)  // Start from 1 to skip reader number field.
				{
					string phraseName = myQuery.FieldName(k);
					string phrase = myQuery.Field(k);
					m_PhraseList.Add(phraseName, phrase == null ? " " : phrase.Trim());
				}
			}
		}

		public CPhrases(int readerNumber, SortedList phraseList, EEGReportControl.EegReporter eegReporter)
		{
			m_ReaderNumber = readerNumber;
			m_EegReporter = eegReporter;
			m_PhraseList = phraseList;
		}

		/// <summary>
		/// Seeds the list with each map's default phrase and inserts the row at once, ignoring the
		/// DBInsert result. A PhraseName repeated in the map makes SortedList.Add throw.
		/// </summary>
		public CPhrases(int readerNumber, EEGReportControl.EegReporter eegReporter, ref ArrayList phrasesMapList)
		{
			m_ReaderNumber = readerNumber;
			m_EegReporter = eegReporter;
			m_PhraseList = new SortedList();
			foreach(CPhraseMap phraseMap in phrasesMapList)
			{
				m_PhraseList.Add(phraseMap.PhraseName, phraseMap.DefaultPhrase);
			}
			DBInsert(ref phrasesMapList);
		}

		#endregion

		#region DB Interactions

		/// <summary>
		/// Builds one INSERT of ReaderNumber plus each mapped column in map order, looking each
		/// value up by name. For example, reader 5 with map [Intro, Summary] and phrases {Intro:
		/// "x", Summary: " "} gives INSERT INTO tblPhrases (ReaderNumber, Intro, Summary) VALUES
		/// (5, 'x', NULL).
		/// </summary>
		public bool DBInsert(ref ArrayList phrasesMapList)
		{
			if(m_EegReporter.Database == null)
				return false;
			// A map whose count differs from the list is rejected before any SQL is built.
			if(phrasesMapList.Count != m_PhraseList.Count)
				return false;
			bool result = false;
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			myQuery.Add("INSERT INTO "+s_tblPhrases+" (ReaderNumber");
			int count = phrasesMapList.Count;
			for(int k = 0; k < count; ++k)
			{
				myQuery.Add(", "+((CPhraseMap)phrasesMapList[k]).PhraseName);
			}
			myQuery.Add(") VALUES ("+m_ReaderNumber);
			for(int k = 0; k < count; ++k)
			{
				string phrase = (string)m_PhraseList[((CPhraseMap)phrasesMapList[k]).PhraseName];
				if(phrase != null && phrase.Trim() != "")
					myQuery.Add(", '"+phrase.Replace("'","''")+"'");
				else
					myQuery.Add(", NULL");
			}
			myQuery.Add(")");
			result = myQuery.ExecSQL();
			myQuery.Close();
			return result;
		}

		/// <summary>
		/// Rebuilds the list from the row for m_ReaderNumber. With no row, the list is left empty
		/// and false is returned.
		/// </summary>
		public bool DBLoad()
		{
			if(m_EegReporter.Database == null)
				return false;
			bool result = false;
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Clear the sorted list.
			if(m_PhraseList == null)
				m_PhraseList = new SortedList();
			else
				m_PhraseList.Clear();
			// Seek within tblPhrases table for records with proper reader number.
			myQuery.Add("SELECT * FROM "+s_tblPhrases);
			myQuery.Add(" WHERE ReaderNumber="+m_ReaderNumber);
			myQuery.Open();
			if(!myQuery.EOF)
			{
				// Copy from database to internal list.
				int count = myQuery.FieldCount;
				for(int k = 1; k < count; ++k) // Start from 1 to skip reader number field.
				{
					string phraseName = myQuery.FieldName(k);
					string phrase = myQuery.Field(k);
					m_PhraseList.Add(phraseName, phrase == null ? " " : phrase.Trim());
				}
				result = true;
			}
			myQuery.Close();
			myQuery = null;
			return result;
		}

		private const string s_tblPhrases = "tblPhrases";

		public bool DBRemove()
		{
			if(m_EegReporter.Database == null)
				return false;
			return EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReporter.Database, s_tblPhrases, "ReaderNumber="+m_ReaderNumber);			
		}

		public EEGReportControl.EegReporter EegReporter
		{
			get{return m_EegReporter;}
		}

		/// <summary>
		/// Sets only the mapped columns whose phrase is non-blank. Names missing from the list and
		/// blank entries, including the single space loaded for a NULL column, keep their stored
		/// value. If nothing qualifies, no query runs and false is returned.
		/// </summary>
		public bool DBUpdate(ref ArrayList phrasesMapList)
		{
			if(m_EegReporter.Database == null)
				return false;
			// Compose update string.
			string updateStr = "";
			foreach(CPhraseMap phraseMap in phrasesMapList)
			{
				if(phraseMap != null)
				{
					string phrase = (string)m_PhraseList[phraseMap.PhraseName];
					if(phrase != null && phrase.Trim() != "")
					{
						if(updateStr != "")
							updateStr += ", ";
						updateStr += phraseMap.PhraseName+"='"+phrase.Replace("'","''")+"'";
					}
				}
			}
			// Avoid empty updates.
			if(updateStr == "")
				return false;
			bool result = false;
			// Make string query.
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			myQuery.Add("UPDATE "+s_tblPhrases+" SET ");
			myQuery.Add(updateStr);
			myQuery.Add(" WHERE ReaderNumber="+m_ReaderNumber);
			result = myQuery.ExecSQL();
			myQuery.Close();
			return result;
		}

		#endregion

		#region ReaderNumber and Phrase Indexing

		public int ReaderNumber
		{
			get{ return m_ReaderNumber; }
			set{ m_ReaderNumber = value; }
		}

		/// <summary>
		/// The index runs over keys in sorted order, not column order; GetByIndex throws for an
		/// index outside 0 to Count-1.
		/// </summary>
		public string PhraseByIndex(int phraseIndex)
		{
			return (string)m_PhraseList.GetByIndex(phraseIndex);
		}

		public string PhraseNameByIndex(int phraseIndex)
		{
			return (string)m_PhraseList.GetKey(phraseIndex);
		}

		/// <summary>
		/// Returns the live list, so edits made through it are what DBInsert and DBUpdate later
		/// write.
		/// </summary>
		public SortedList List
		{
			get{ return m_PhraseList; }
		}

		#endregion

		#region Internal Data Storage

		private EEGReportControl.EegReporter m_EegReporter = null;
		private int m_ReaderNumber = 0;
		private SortedList m_PhraseList = null;

		#endregion
	}
}
