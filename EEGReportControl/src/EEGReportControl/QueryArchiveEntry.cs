/*
 * Holds a query name and its SQL text, set once by the constructor and exposed read-only.
 */
using System.Data.SqlClient;

namespace EEGReportControl
{
	public class QueryArchiveEntry
	{
		public QueryArchiveEntry(string name, string body)
		{
			m_Name = name;
			m_SqlBody = body;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string SqlBody
		{
			get { return m_SqlBody;	}
		}

		private string m_Name = "";
		private string m_SqlBody = "";
	}
}
