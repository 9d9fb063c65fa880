using System;
using EEGDatabase;

namespace EEGReportControl.Services
{
    /// <summary>
    /// Holds the report defaults kept in the single row of tblDefaults, with the readers and
    /// institution delegated to a CReadersAndInstitution.
    /// </summary>
    public class CDefaults
    {
        #region Database Names/References
        private const string c_tblDefaults = "tblDefaults";
        #endregion

        #region Private variables

        private EegReporter m_EegReporter;

        private CReadersAndInstitution m_ReadersAndInstitution;

        private string m_Exam = "";
        private string m_Technical = "";
        private string m_RoS = "";
        private string m_AdmissionPlan = "";
        private bool m_Grades;
        private bool m_Score;
        private string m_EEG_or_EMU = "EEG";
        private byte[] m_ReportTemplate = null;

        #endregion Private variables

        #region Constructor(s)

        /// <summary>
        /// The defaults are loaded here. With no database, DBLoad returns early and the field
        /// initializers stay in effect.
        /// </summary>
        public CDefaults(EegReporter eegReporter)
        {
            m_EegReporter = eegReporter;

            m_ReadersAndInstitution = new CReadersAndInstitution(m_EegReporter);

            // Load the default data from the database:
            DBLoad();
        }

        private string MakeInstitutionAddress()
        {
            if (m_ReadersAndInstitution.Institution == null)
            {
                return "";
            }
            else
            {
                // An empty part is dropped together with its separator.
                string City = (m_ReadersAndInstitution.Institution.City != "") ? ", " + m_ReadersAndInstitution.Institution.City : "";
                string State = (m_ReadersAndInstitution.Institution.State != "") ? ", " + m_ReadersAndInstitution.Institution.State : "";
                string ZIP = (m_ReadersAndInstitution.Institution.ZIP != "") ? " " + m_ReadersAndInstitution.Institution.ZIP : "";
                // With Street "1 Main St", City "Springfield", State "IL" and ZIP "62701" this
                // gives "1 Main St, Springfield, IL  62701", with two spaces before the ZIP
                // because ZIP already carries a leading space.
                return m_ReadersAndInstitution.Institution.Street + City + State + " " + ZIP;
            }
        }
        #endregion Constructor(s)

        public EegReporter EegReporter
        {
            get
            {
                return m_EegReporter;
            }
        }

        #region Database transactions

        /// <summary>
        /// Returns true only when tblDefaults has a row. Either way the readers are rebuilt and the
        /// template check runs.
        /// </summary>
        public bool DBLoad()
        {
            if (m_EegReporter.Database == null)
            {
                return false;
            }
            Boolean tf = false;
            int FirstReaderInt = -1;
            int SecondReaderInt = -1;

            // A fresh institution object replaces any earlier one, so edits to the previous
            // Institution are discarded on reload.
            m_ReadersAndInstitution.Institution = new CInstitution(m_EegReporter,"(None)");
            
            // Create a new QueryImpl object:
            QueryImpl query = m_EegReporter.Database.NewQuery();
            if (query == null) return false;

            // Select the defaults from the table:
            query.Add("SELECT * FROM tblDefaults");

            query.Open();
            // Only the first row is read.
            if (!query.EOF)
            {
                // int.Parse throws on an empty or non-numeric field, and nothing here catches it,
                // so the exception leaves DBLoad and the constructor.
                FirstReaderInt = int.Parse(query.FieldByName("ReaderNumberDefault"));
                SecondReaderInt = int.Parse(query.FieldByName("SecondReaderNumberDefault"));
                m_ReadersAndInstitution.Institution.Name = query.FieldByName("InstitutionName");
                m_ReadersAndInstitution.Institution.City = query.FieldByName("InstitutionCity");
                m_ReadersAndInstitution.Institution.State = query.FieldByName("InstitutionState");
                m_ReadersAndInstitution.Institution.ZIP = query.FieldByName("InstitutionZIP");
                m_ReadersAndInstitution.Institution.Country = query.FieldByName("InstitutionCountry");
                m_ReadersAndInstitution.Institution.Phone = query.FieldByName("InstitutionPhone");
                // Boolean.Parse accepts only "True" or "False", in any case, and throws otherwise.
                m_Grades = Boolean.Parse(query.FieldByName("booGrades"));
                m_Score = Boolean.Parse(query.FieldByName("booScore"));
                m_Exam = query.FieldByName("DefaultExam");
                m_Technical = query.FieldByName("DefaultTechnical");
                m_RoS = query.FieldByName("DefaultRoS");
                m_AdmissionPlan = query.FieldByName("DefaultAdmissionPlan");
                // This runs after the InstitutionName read, so Name ends up holding
                // DefaultInstitution. DBUpdate writes both columns from Name.
                m_ReadersAndInstitution.Institution.Name = query.FieldByName("DefaultInstitution");
                m_EEG_or_EMU = query.FieldByName("EEG_or_EMU");
                
                m_ReportTemplate = (byte[]) query.FieldObjectByName("ReportTemplate");
                
                tf = true;
            }
            else
            {
                FirstReaderInt = -1;
                SecondReaderInt = -1;
                m_ReadersAndInstitution.Institution.Name = "";
                m_ReadersAndInstitution.Institution.City = "";
                m_ReadersAndInstitution.Institution.State = "";
                m_ReadersAndInstitution.Institution.ZIP = "";
                m_ReadersAndInstitution.Institution.Country = "";
                m_ReadersAndInstitution.Institution.Phone = "";
                m_Grades = false;
                m_Score = false;
                m_Exam = "";
                m_Technical = "";
                m_RoS = "";
                m_AdmissionPlan = "";
                m_ReadersAndInstitution.Institution.Name = "";
                m_EEG_or_EMU = "EEG";
                m_ReportTemplate = null;
                tf = false;
            }
            // Close the query:
            query.Close();
            query = null;

            // Try to retrieve the readers data
            this.m_ReadersAndInstitution.FirstReader = new CReader(FirstReaderInt,m_EegReporter);
            this.m_ReadersAndInstitution.SecondReader = new CReader(SecondReaderInt,m_EegReporter);


            // This is checked after both branches, so an empty table also triggers the repair.
            // m_ReportTemplate stays null until the next DBLoad.
            if (m_ReportTemplate == null)
            {
                // This database doesn't have a report template yet.  
                DatabaseUtil.FixReportTemplate(m_EegReporter.Database);
            }
            
            return tf;
        }

        public bool DBUpdate()
        {
            if (m_EegReporter.Database == null)
            {
                return false;
            }
           
            // Create a new QueryImpl object:
            QueryImpl query = m_EegReporter.Database.NewQuery();
            if (query == null) return false;

            // Begin the query string
            query.Add("UPDATE tblDefaults SET");
            // -1 stands for "no reader", the same value DBLoad uses.
            query.Add("  ReaderNumberDefault=" + ((m_ReadersAndInstitution.FirstReader!=null)?m_ReadersAndInstitution.FirstReader.ID:-1));
            query.Add(", SecondReaderNumberDefault=" + ((m_ReadersAndInstitution.SecondReader != null) ? m_ReadersAndInstitution.SecondReader.ID : -1));
            // Quotes are doubled so that a value such as O'Brien stays inside one SQL string
            // literal.
            if (m_ReadersAndInstitution.Institution != null)
            {
                query.Add(", DefaultInstitution='" + m_ReadersAndInstitution.Institution.Name.Replace("'","''") + "'");
                query.Add(", InstitutionName='" + m_ReadersAndInstitution.Institution.Name.Replace("'", "''") + "'");
                query.Add(", InstitutionAddress='" + MakeInstitutionAddress().Replace("'", "''") + "'");
                query.Add(", InstitutionCity='" + m_ReadersAndInstitution.Institution.City.Replace("'", "''") + "'");
                query.Add(", InstitutionState='" + m_ReadersAndInstitution.Institution.State.Replace("'", "''") + "'");
                query.Add(", InstitutionZIP='" + m_ReadersAndInstitution.Institution.ZIP.Replace("'", "''") + "'");
                query.Add(", InstitutionCountry='" + m_ReadersAndInstitution.Institution.Country.Replace("'", "''") + "'");
                query.Add(", InstitutionPhone='" + m_ReadersAndInstitution.Institution.Phone.Replace("'", "''") + "'");
                
            }
            else
            {
                query.Add(", DefaultInstitution=''");
                query.Add(", InstitutionName=''");
                query.Add(", InstitutionCountry='USA'");
            }
            // The bool is concatenated as the text True or False.
            query.Add(", booGrades=" + m_Grades);
            query.Add(", booScore=" + m_Score);
            // These strings must not be null when saving, since Replace is called on them
            // directly. Only EEG_or_EMU is guarded.
            query.Add(", DefaultExam='" + m_Exam.Replace("'", "''") + "'");
            query.Add(", DefaultTechnical='" + m_Technical.Replace("'", "''") + "'");
            query.Add(", DefaultRoS='" + m_RoS.Replace("'", "''") + "'");
            query.Add(", DefaultAdmissionPlan='" + m_AdmissionPlan.Replace("'", "''") + "'");
            query.Add(", EEG_or_EMU='" + (m_EEG_or_EMU ?? "").Replace("'", "''") + "'");
            // The connection's ExecSQL result is returned as-is, so false means the update was not
            // applied.
            bool tf = query.ExecSQL();

            query.Close();

            return tf;
        }

        #endregion Database transactions

        #region Public properties

        public CReader FirstReader
        {
            get { return this.m_ReadersAndInstitution .FirstReader; }
            set { this.m_ReadersAndInstitution.FirstReader = value; }
        }

        public CReader SecondReader
        {
            get { return this.m_ReadersAndInstitution.SecondReader; }
            set { this.m_ReadersAndInstitution.SecondReader = value; }
        }

        public CInstitution Institution
        {
            get { return this.m_ReadersAndInstitution.Institution; }
            set { this.m_ReadersAndInstitution.Institution = value; }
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

        public string Exam
        {
            get { return m_Exam; }
            set { m_Exam = value; }
        }

        public string Technical
        {
            get { return m_Technical; }
            set { m_Technical = value; }
        }

        public string RoS
        {
            get { return m_RoS; }
            set { m_RoS = value; }
        }

        public string AdmissionPlan
        {
            get { return m_AdmissionPlan; }
            set { m_AdmissionPlan = value; }
        }

        public string EEG_or_EMU
        {
            get { return m_EEG_or_EMU; }
            set{m_EEG_or_EMU = value;}
        }


        public byte[] ReportTemplate
        {
            get { return m_ReportTemplate; }
            set { m_ReportTemplate = value; }
        }

        public CReadersAndInstitution ReadersAndInstitution
        {
            get { return m_ReadersAndInstitution; }
        }

        #endregion Public properties
        
    }

    
}
