/*
 * Pairs a phrase name with the phrase it maps and a default phrase, built from given strings or
 * from a query's current row. CPhrases uses PhraseName as both the column name and the list key,
 * and DefaultPhrase as the starting text.
 */
namespace EEGServices
{
	public class CPhraseMap
	{
		#region Constructors

		public CPhraseMap(string phraseToMap, string phraseName, string defaultPhrase)
		{
			m_PhraseToMap = phraseToMap;
			m_PhraseName = phraseName;
			m_DefaultPhrase = defaultPhrase;
		}

		/// <summary>
		/// When the query is at EOF, all three values stay empty strings.
		/// </summary>
		public CPhraseMap(EEGDatabase.IQueryImpl myQuery)
		{
			if(!myQuery.EOF)
			{
				m_PhraseToMap = myQuery.FieldByName("PhraseToMap");
				m_PhraseName = myQuery.FieldByName("PhraseName");
				m_DefaultPhrase = myQuery.FieldByName("DefaultPhrase");
			}
		}

		#endregion

        #region Properties

        public string PhraseToMap
        {
            get { return m_PhraseToMap; }
        }

        public string PhraseName
        {
            get { return m_PhraseName; }
        }

        public string DefaultPhrase
        {
            get { return m_DefaultPhrase; }
        }

        #endregion

        #region Private Fields

        private string m_PhraseToMap = "";
        private string m_PhraseName = "";
        private string m_DefaultPhrase = "";

        #endregion
	}
}
