/*
 * Holds the first and second reader's name parts, degree and title, plus an institution name, for
 * one EEG exam. The values come either from the default readers in tblDefaults or from the exam's
 * row in tblArchive, and Save writes them back to that row. The constructor calls
 * LoadFromDefaults, so a later LoadFromArchive that finds a row overlays the defaults, while one
 * that finds no row blanks every field. Full names move to and from the archive as one string
 * through the NameFL properties. Each database method returns false when EegReporter has no
 * database or no query can be made.
 */
using System;

namespace EEGServices
{
	public class CExamReaders
	{
		#region Constructor

		public CExamReaders(EEGReportControl.EegReporter eegReporter)
		{
			m_EegReporter = eegReporter;
			// Its result is ignored, so a missing database leaves all fields at their empty
			// initial values.
			LoadFromDefaults();
		}

		#endregion
		#region DB Interactions

		/// <summary>
		/// Reads the first tblArchive row whose EEG column equals eegName and returns true only if
		/// such a row exists. Single quotes are doubled so the name stays inside the SQL literal.
		/// </summary>
		public bool LoadFromArchive(string eegName)
		{
			if(m_EegReporter.Database == null)
				return false;
			bool result = false;
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Seek within tblArchive.
			myQuery.Add("SELECT * FROM "+c_tblArchive);
			myQuery.Add("  WHERE EEG='"+eegName.Replace("'","''")+"'");
			myQuery.Open();
			if(!myQuery.EOF)
			{
                // The setter splits the stored full name and receives degree and title by ref, so
                // the checks below replace those two only when the archive column holds a
                // non-empty value.
                FirstReaderNameFL = myQuery.FieldByName("Reader");
                string temp = myQuery.FieldByName("ReaderDegree");
				if(temp != "")
					m_FirstReaderDegree = temp;
				string temp1 = myQuery.FieldByName("ReaderTitle");
				if(temp1 != "")
					m_FirstReaderTitle = temp1;
				SecondReaderNameFL = myQuery.FieldByName("SecondReader");
				string temp2 = myQuery.FieldByName("SecondReaderDegree");
				if(temp2 != "")
					m_SecondReaderDegree = temp2;
				string temp3 = myQuery.FieldByName("SecondReaderTitle");
				if(temp3 != "")
					m_SecondReaderTitle = temp3;
				m_Institution = myQuery.FieldByName("Institution");
				result = true;
			}
			else
			{
				// No archive row: every reader and institution field is blanked, which discards
				// the defaults loaded by the constructor.
				m_FirstReaderFName = "";
				m_FirstReaderLName = "";
				m_FirstReaderDegree = "";
				m_FirstReaderTitle = "";
				m_SecondReaderFName = "";
				m_SecondReaderLName = "";
				m_SecondReaderDegree = "";
				m_SecondReaderTitle = "";
				m_Institution = "";
				result = false;
			}
			myQuery.Close();
			myQuery = null;
			return result;
		}

		/// <summary>
		/// Reads the first tblDefaults row for two reader numbers and the institution name, then
		/// builds each reader through CReader and copies its name, degree and title into this
		/// object.
		/// </summary>
		public bool LoadFromDefaults()
		{
			if(m_EegReporter.Database == null)
				return false;
			bool result = false;
			int firstReaderNum = -1;
			int secondReaderNum = -1;
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Seek within tblDefaults.
			myQuery.Add("SELECT * FROM "+c_tblDefaults);
			myQuery.Open();
			if(!myQuery.EOF)
			{
				// Int32.Parse throws if either column does not hold a whole number.
				firstReaderNum = Int32.Parse(myQuery.FieldByName("ReaderNumberDefault"));
				secondReaderNum = Int32.Parse(myQuery.FieldByName("SecondReaderNumberDefault"));
				m_Institution = myQuery.FieldByName("InstitutionName");
				result = true;
			}
			else
			{
				m_Institution = "";
				result = false;
			}
			myQuery.Close();
			myQuery = null;

			// Read reader #1.
			CReader firstReader = new CReader(firstReaderNum, m_EegReporter);
			m_FirstReaderFName = firstReader.FirstName;
			m_FirstReaderLName = firstReader.LastName;
			m_FirstReaderDegree = firstReader.Degree;
			m_FirstReaderTitle = firstReader.Title;

			// Read reader #2.
			CReader secondReader = new CReader(secondReaderNum, m_EegReporter);
			m_SecondReaderFName = secondReader.FirstName;
			m_SecondReaderLName = secondReader.LastName;
			m_SecondReaderDegree = secondReader.Degree;
			m_SecondReaderTitle = secondReader.Title;

			return result;
		}

		/// <summary>
		/// Writes the reader and institution fields into the existing tblArchive row for eegName.
		/// It issues only an UPDATE, so nothing is stored when no row matches, and the result is
		/// whatever ExecSQL reports.
		/// </summary>
		public bool Save(string eegName)
		{
			if(m_EegReporter.Database == null)
				return false;
			EEGDatabase.QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Update within tblArchive.
			myQuery.Add("UPDATE "+c_tblArchive+" SET");
			// The joined full name is stored here, which is the same form that LoadFromArchive
			// feeds back through the FirstReaderNameFL setter.
			myQuery.Add("  Reader='"+FirstReaderNameFL.Replace("'","''")+"'");
			myQuery.Add(", ReaderDegree='"+m_FirstReaderDegree.Replace("'","''")+"'");
			myQuery.Add(", ReaderTitle='"+m_FirstReaderTitle.Replace("'","''")+"'");
			myQuery.Add(", SecondReader='"+SecondReaderNameFL.Replace("'","''")+"'");
			myQuery.Add(", SecondReaderDegree='"+m_SecondReaderDegree.Replace("'","''")+"'");
			myQuery.Add(", SecondReaderTitle='"+m_SecondReaderTitle.Replace("'","''")+"'");
			myQuery.Add(", Institution='"+m_Institution.Replace("'","''")+"'");
			myQuery.Add("  WHERE EEG='"+eegName.Replace("'","''")+"'");
			bool result = myQuery.ExecSQL();
			myQuery.Close();
			myQuery = null;
			return result;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Joins first and last name with one space; a null or empty first name gives the last name
		/// alone, with no leading space. The setter hands the whole string to ParseFullNameFL,
		/// which receives degree and title by ref as well.
		/// </summary>
		public string FirstReaderNameFL
		{
			get
			{
				if(m_FirstReaderFName != null && m_FirstReaderFName != "")
					return m_FirstReaderFName + " " + m_FirstReaderLName;
				else
					return m_FirstReaderLName;
			}
            set
            {
                EEGControls.EEGControlsUtils.ParseFullNameFL(value, ref m_FirstReaderFName, ref m_FirstReaderLName, ref m_FirstReaderDegree, ref m_FirstReaderTitle);
            }
		}
		public string FirstReaderFName
		{
			get{ return m_FirstReaderFName; }
			set{ m_FirstReaderFName = value; }
		}
		public string FirstReaderLName
		{
			get{ return m_FirstReaderLName; }
			set{ m_FirstReaderLName = value; }
		}
		public string FirstReaderDegree
		{
			get{ return m_FirstReaderDegree; }
			set{ m_FirstReaderDegree = value; }
		}
		public string FirstReaderTitle
		{
			get{ return m_FirstReaderTitle; }
			set{ m_FirstReaderTitle = value; }
		}
		public string SecondReaderNameFL
		{
			get
			{
				if(m_SecondReaderFName != null && m_SecondReaderFName != "")
					return m_SecondReaderFName + " " + m_SecondReaderLName;
				else
					return m_SecondReaderLName;
			}
            set
            {
                EEGControls.EEGControlsUtils.ParseFullNameFL(value, ref m_SecondReaderFName, ref m_SecondReaderLName, ref m_SecondReaderDegree, ref m_SecondReaderTitle);
            }
		}
		public string SecondReaderFName
		{
			get{ return m_SecondReaderFName; }
			set{ m_SecondReaderFName = value; }
		}
		public string SecondReaderLName
		{
			get{ return m_SecondReaderLName; }
			set{ m_SecondReaderLName = value; }
		}
		public string SecondReaderDegree
		{
			get{ return m_SecondReaderDegree; }
			set{ m_SecondReaderDegree = value; }
		}
		public string SecondReaderTitle
		{
			get{ return m_SecondReaderTitle; }
			set{ m_SecondReaderTitle = value; }
		}
		public string Institution
		{
			get{ return m_Institution; }
			set{ m_Institution = value; }
		}
		public EEGReportControl.EegReporter EegReporter
		{
			get { return m_EegReporter; }
		}

		#endregion

		#region Private Fields

		private EEGReportControl.EegReporter m_EegReporter = null;
		private string m_FirstReaderFName = "";
		private string m_FirstReaderLName = "";
		private string m_FirstReaderDegree = "";
		private string m_FirstReaderTitle = "";
		private string m_SecondReaderFName = "";
		private string m_SecondReaderLName = "";
		private string m_SecondReaderDegree = "";
		private string m_SecondReaderTitle = "";
		private string m_Institution = "";
		private static char[] s_charsToTrim = new char[] { '\r', '\n', '\a', '\t', ',', ' ' };

		#endregion

		#region Table names

		private const string c_tblArchive = "tblArchive";
		private const string c_tblDefaults = "tblDefaults";

		#endregion
	}
}
