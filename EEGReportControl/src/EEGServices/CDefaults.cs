/*
 * Loads and saves one set of report defaults through the reporter's database: default readers,
 * institution details, grade and score flags, default text sections, an EEG_or_EMU value and a
 * report template. The constructor builds placeholder readers and institution and then calls
 * DBLoad, which replaces them from the first row of the defaults table. DBUpdate writes the
 * current values back. Callers read and change the values through the properties between those
 * calls.
 */
using System;
using EEGReportControl;
using EEGDatabase;

namespace EEGServices
{
	public class CDefaults
	{
		private const String c_tblDefaults = "tblDefaults";
		// Fields
		private EegReporter m_EegReporter = null;
		private CReader m_FirstReader = null;
		private CReader m_SecondReader = null;
		private CInstitution m_Institution = null;
		private bool m_Grades = false;
		private bool m_Score = false;
		private String m_Exam = "";
		private String m_Technical = "";
		private String m_RoS = "";
		private String m_AdmissionPlan = "";
		private String m_EEG_or_EMU = "EEG";
		private byte[] m_ReportTemplate = null;


		/// <summary>
		/// If the database is missing, DBLoad returns at once and the placeholders made here
		/// remain.
		/// </summary>
		public CDefaults(EegReporter eegReporter):base()
		{
			m_EegReporter = eegReporter;
			m_FirstReader = new CReader(m_EegReporter);
			m_SecondReader = new CReader(m_EegReporter);
			m_Institution = new CInstitution(m_EegReporter);
			DBLoad();
		}
		/// <summary>
		/// Builds one address line for DBUpdate. A separator goes before city, state and ZIP only
		/// when that part is non-empty, and one extra space is always placed before the ZIP part.
		/// </summary>
		private String MakeInstitutionAddress()
		{
			if(m_Institution == null)
				return "";
			String strCityDelim = (m_Institution.City != "" ? ", " : "");
			String strStateDelim = (m_Institution.State != "" ? ", " : "");
			String strZIP_Delim = (m_Institution.ZIP != "" ? " " : "");
			return m_Institution.Street+strCityDelim+m_Institution.City+
				strStateDelim+m_Institution.State+" "+strZIP_Delim+m_Institution.ZIP;
		}
		// Properties
		public EegReporter EegReporter
		{
			get { return m_EegReporter; }
		}
		public CReader FirstReader
		{
			get { return m_FirstReader; }
			set { m_FirstReader = value; }
		}
		public CReader SecondReader
		{
			get { return m_SecondReader; }
			set { m_SecondReader = value; }
		}
		public CInstitution Institution
		{
			get { return m_Institution; }
			set { m_Institution = value; }
		}
		public bool Grades
		{
			get { return m_Grades; }
			set { m_Grades = value; }
		}
		public bool Score
		{
			get { return m_Score; }
			set { m_Score = value; }
		}
		public String Exam 
		{
			get { return m_Exam; }
			set { m_Exam=value; }
		}
		public String Technical
		{
			get { return m_Technical; }
			set { m_Technical = value; }
		}
		public String RoS
		{
			get { return m_RoS; }
			set { m_RoS = value; }
		}
		public String AdmissionPlan
		{
			get { return m_AdmissionPlan; }
			set { m_AdmissionPlan = value; }
		}
		public String EEG_or_EMU
		{
			get { return m_EEG_or_EMU; }
			set { m_EEG_or_EMU = value; }
		}
		public byte[] ReportTemplate
		{
			get { return m_ReportTemplate; }
			set { m_ReportTemplate = value; }
		}

		//DB functions
		public bool DBLoad()
		{
			if(m_EegReporter.Database == null)
				return false;
			bool bRes = false;
			Int32 nFirstReaderID = -1;
			Int32 nSecondReaderID = -1;
			// The institution is replaced before the query is created, so even when NewQuery
			// returns null the earlier institution object is gone.
			m_Institution = new CInstitution(m_EegReporter,"(None)");
			QueryImpl pQry = m_EegReporter.Database.NewQuery();
			if(pQry == null)
				return false;
			pQry.Add("SELECT * FROM "+c_tblDefaults);
			pQry.Open();
			if(!pQry.EOF)
			{
				// Int32.Parse and Boolean.Parse throw on values they cannot read, so a malformed
				// row makes DBLoad throw instead of returning false.
				nFirstReaderID = Int32.Parse(pQry.FieldByName("ReaderNumberDefault"));
				nSecondReaderID = Int32.Parse(pQry.FieldByName("SecondReaderNumberDefault"));
				m_Institution.Name = pQry.FieldByName("InstitutionName");
				m_Institution.City = pQry.FieldByName("InstitutionCity");
				m_Institution.State = pQry.FieldByName("InstitutionState");
				m_Institution.ZIP = pQry.FieldByName("InstitutionZIP");
				m_Institution.Country = pQry.FieldByName("InstitutionCountry");
				m_Institution.Phone = pQry.FieldByName("InstitutionPhone");
				m_Grades = Boolean.Parse(pQry.FieldByName("booGrades"));
				m_Score = Boolean.Parse(pQry.FieldByName("booScore"));
				m_Exam = pQry.FieldByName("DefaultExam");
				m_Technical = pQry.FieldByName("DefaultTechnical");
				m_RoS = pQry.FieldByName("DefaultRoS");
				m_AdmissionPlan = pQry.FieldByName("DefaultAdmissionPlan");
				// This later assignment overrides the InstitutionName value read above, so Name
				// ends up holding DefaultInstitution.
				m_Institution.Name = pQry.FieldByName("DefaultInstitution");
				m_EEG_or_EMU = pQry.FieldByName("EEG_or_EMU");
				m_ReportTemplate = (byte[])pQry.FieldObjectByName("ReportTemplate");
				bRes = true;
			}
			else
			{
				// An empty table resets every value to its blank default and returns false; the
				// readers are still rebuilt below with ID -1.
				nFirstReaderID = -1;
				nSecondReaderID = -1;
				m_Institution.Name = "";
				m_Institution.City = "";
				m_Institution.State = "";
				m_Institution.ZIP = "";
				m_Institution.Country = "";
				m_Institution.Phone = "";
				m_Grades = false;
				m_Score = false;
				m_Exam = "";
				m_Technical = "";
				m_RoS = "";
				m_AdmissionPlan = "";
				m_Institution.Name = "";
				m_EEG_or_EMU = "EEG";
				m_ReportTemplate = null;
				bRes = false;
			}
			pQry.Close();
			pQry = null;
			// Readers are rebuilt from the stored IDs only after the query is closed, in both the
			// found and the empty case.
			m_FirstReader = new CReader(nFirstReaderID,m_EegReporter);
			m_SecondReader = new CReader(nSecondReaderID,m_EegReporter);
			// A missing template, whether null in the row or absent because the table is empty,
			// triggers DatabaseUtil.FixReportTemplate on the database; the field itself stays null
			// here.
			if(m_ReportTemplate == null)
				DatabaseUtil.FixReportTemplate(m_EegReporter.Database);
			return bRes;
		}
		public bool DBUpdate()
		{
			if(m_EegReporter.Database == null)
				return false;
			QueryImpl pQry = m_EegReporter.Database.NewQuery();
			if(pQry == null)
				return false;
			// The statement has no WHERE clause, so every row of the defaults table receives these
			// values, while DBLoad reads back only the first row. Text values have single quotes
			// doubled so they stay inside SQL string literals.
			pQry.Add("UPDATE "+c_tblDefaults+" SET");
			// A null reader is stored as -1, the same ID DBLoad uses when the table is empty.
			pQry.Add("  ReaderNumberDefault="+(m_FirstReader != null ? m_FirstReader.ID : -1));
			pQry.Add(", SecondReaderNumberDefault="+(m_SecondReader != null ? m_SecondReader.ID : -1));
			if(m_Institution != null)
			{
				pQry.Add(", DefaultInstitution='"+m_Institution.Name.Replace("'","''")+"'");
				pQry.Add(", InstitutionName='"+m_Institution.Name.Replace("'","''")+"'");
				pQry.Add(", InstitutionAddress='"+MakeInstitutionAddress().Replace("'","''")+"'");
				pQry.Add(", InstitutionCity='"+m_Institution.City.Replace("'","''")+"'");
				pQry.Add(", InstitutionState='"+m_Institution.State.Replace("'","''")+"'");
				pQry.Add(", InstitutionZIP='"+(m_Institution.ZIP ?? "").Replace("'","''")+"'");
				pQry.Add(", InstitutionCountry='"+m_Institution.Country.Replace("'","''")+"'");
				pQry.Add(", InstitutionPhone='"+m_Institution.Phone.Replace("'","''")+"'");
			}
			else
			{
				// Without an institution only the names are cleared and the country is set to USA;
				// the other institution columns keep their stored values.
				pQry.Add(", DefaultInstitution=''");
				pQry.Add(", InstitutionName=''");
				pQry.Add(", InstitutionCountry='USA'");
			}
			// Bools are appended through their ToString, giving True or False in the SQL text.
			pQry.Add(", booGrades="+m_Grades);
			pQry.Add(", booScore="+m_Score);
			pQry.Add(", DefaultExam='"+m_Exam.Replace("'","''")+"'");
			pQry.Add(", DefaultTechnical='"+m_Technical.Replace("'","''")+"'");
			pQry.Add(", DefaultRoS='"+m_RoS.Replace("'","''")+"'");
			pQry.Add(", DefaultAdmissionPlan='"+m_AdmissionPlan.Replace("'","''")+"'");
			pQry.Add(", EEG_or_EMU='"+(m_EEG_or_EMU ?? "").Replace("'","''")+"'");
			bool bRes = pQry.ExecSQL();
			pQry.Close();
			return bRes;
		}
	}
}
