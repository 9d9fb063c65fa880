/*
 * Holds the reporter's settings: database, template, help and import paths, the last EEG, patient
 * and reader names, the date range, window positions and sizes, debug switches and the list of EEG
 * application links. It keeps them in an XML document whose root element is EEGReporterSettings.
 * Load builds an instance with the field defaults and replaces it with the deserialized one when
 * the file exists and reads without error. Load then records the path, and Save writes the whole
 * object back to that path. Members marked XmlIgnore, such as the file name, the command line and
 * the fixed window sizes, are marked to stay out of the XML.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl;
using EegAnalyzersB;
using EegAppLinks;

namespace EEGReportControl.Services
{
    // EEG Reporter Options
    [System.Runtime.InteropServices.ComVisible(false)]
    [XmlRootAttribute("EEGReporterSettings")]
    public class ReporterOptions
    {
        /// <summary>
        /// These hold the same values that initialize m_DaysRange and m_AgeTo below, so keep them
        /// in step if either changes.
        /// </summary>
        [XmlIgnoreAttribute()] public const int Default_DataRange = 30;
        [XmlIgnoreAttribute()] public const string Default_AgeTo = "NOW";

        /// <summary>
        /// The field initializers below repeat these path strings instead of using the constants,
        /// so changing a constant does not change the matching field default.
        /// </summary>
        [XmlIgnoreAttribute()] public const string Default_InstallDirectory = @"c:\Program Files\FenreLin";
        [XmlIgnoreAttribute()] public const string Default_ReportDirectory = @"c:\Reports";
        [XmlIgnoreAttribute()] public const string Default_ExportDirectory = @"c:\Reports\Export";

        /// <summary>
        /// This stays a relative name until Load or the setter replaces it, so a Save before that
        /// writes to this name in the process's current directory.
        /// </summary>
        [XmlIgnoreAttribute()] private string m_strFileName = "EEGReporterOptions.xml";
        [XmlIgnoreAttribute()] private string m_strCommandLine = "";

        /// <summary>
        /// Every stored field has an initializer, so a settings file that does not exist leaves
        /// these values in place.
        /// </summary>
        private string m_strDBPath = @"c:\Reports\DALVERIX\EEG-SELRIVIA.mdb";
        private string m_strRptPath = @"c:\Program Files\FenreLin\EEG Reporter\EEGReport_Generic.dot";
        private string m_strHelpPath = @"c:\Program Files\FenreLin\EEG Reporter\EEGReporter.chm";
        private string m_strNewRecFileName = @"c:\Reports\Report.asc";
        private string m_strCommentFileName = @"c:\Reports\Comments.asc";
        private string m_strLastEEG = "";
        private string m_strLastPatientName = "";
        private string m_strFirstReader = "";
        private string m_strSecondReader = "";
        private string m_strInstitution = "";
        private int m_DaysRange = 30;
        /// <summary>
        /// String2AgeTo is static, so it can be called from this instance field initializer, and
        /// "NOW" gives TAgeTo.NOW.
        /// </summary>
        private TAgeTo m_AgeTo = String2AgeTo("NOW");
        private string m_EEGAppCaption = "EEG Vue/LTM";
        private string m_ExportDirectory = @"c:\Reports\Export";
        private string m_DebugMessage = "";
        private string m_DebugFile = "";
        private Point m_FormsLocation = Point.Empty;
        private Size m_FormsSize = Size.Empty;
        private Point m_ReportLocation = Point.Empty;
        private Size m_ReportSize = Size.Empty;
        private bool m_SyncFormsReportLocations = false;
        private bool m_ShowGenerateButton = true;
        private string m_EegImportDirectory = @"c:\Reports";
        private int m_EegDefaultType = 1;
        private bool m_ImportingFromApp = false;
        /// <summary>
        /// Each new instance builds seven application links in this fixed order, including the
        /// default instance that Load creates before reading the file.
        /// </summary>
        private EegAppLinks.EegAppLinks m_EegAppLinks = new EegAppLinks.EegAppLinks(new EegAppLink[] {
            new VeegerEegAppLink(), new MelnotroEegAppLink(), new AllianceEegAppLink(), new BmsiEegAppLink(),
            new InsightEegAppLink(), new InsightIIEegAppLink(), new BWAnalysisEegAppLink() });

        public ReporterOptions()
        {
        }

        [XmlIgnoreAttribute()]
        public string FileName
        {
            get { return m_strFileName; }
            set { m_strFileName = value; }
        }

        [XmlIgnoreAttribute()]
        public string CommandLine
        {
            set { m_strCommandLine = value; }
        }

        public static ReporterOptions Load(string fileName)
        {
            ReporterOptions options = new ReporterOptions();
            // Save writes the defaults back to the file that was asked for.
            options.FileName = fileName;
            // A missing file is not an error: the defaults come back with FileName set, so the
            // first Save creates the file.
            if (!File.Exists(fileName)) 
                return options;

            // The reader is opened outside the try, so a file that exists but cannot be opened
            // throws to the caller instead of reaching the message box.
            StreamReader rd = new StreamReader(fileName);
            AnalSerializer xmlSerializer = null;
            try
            {
                xmlSerializer = new AnalSerializer(typeof(ReporterOptions));
                // If LoadXml throws or returns something other than a ReporterOptions, options
                // keeps the default instance built above, and the user sees a warning and goes on
                // with defaults.
                options = (ReporterOptions)xmlSerializer.LoadXml(rd);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString(), "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
            }
            finally
            {
                // Closing in finally releases the file whether or not deserialization succeeded.
                rd.Close();
            }
            // Save writes back to the file that was read.
            options.FileName = fileName;
            return options;
        }

        public void Save()
        {
            // StreamWriter creates or truncates the file at m_strFileName before anything is
            // serialized.
            StreamWriter wr = new StreamWriter(m_strFileName);
            AnalSerializer xmlSerializer = new AnalSerializer(typeof(ReporterOptions));

            try
            {
                xmlSerializer.SaveXml(this, wr);
            }
            catch (Exception err)
            {
                // A serialization failure is shown as a warning and not rethrown, and the writer
                // is still closed below, so the file keeps only what was written before the
                // failure.
                MessageBox.Show(err.ToString(), "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            wr.Close();
        }

        /// <summary>
        /// The XML element name differs from the property name, so renaming the attribute changes
        /// which element is written and read, and files written earlier would then leave this value
        /// at its default.
        /// </summary>
        [XmlElement("DatabasePath")]
        public string DBPath
        {
            get { return m_strDBPath; }
            set { m_strDBPath = value; }
        }

        public string RptPath
        {
            get { return m_strRptPath; }
            set { m_strRptPath = value; }
        }

        public string HelpPath
        {
            get { return m_strHelpPath; }
            set { m_strHelpPath = value; }
        }

        [XmlElement("ExamImportPath")]
        public string RecordFileName
        {
            get { return m_strNewRecFileName; }
            set { m_strNewRecFileName = value; }
        }

        [XmlElement("CommentImportPath")]
        public string CommentFileName
        {
            get { return m_strCommentFileName; }
            set { m_strCommentFileName = value; }
        }

        public string LastEEG
        {
            get
            {
                // A null stored through the setter reads back as an empty string, and
                // LastPatientName below does the same.
                if (m_strLastEEG == null)
                    return "";
                return m_strLastEEG;
            }
            set
            {
                m_strLastEEG = value;
            }
        }

        public string LastPatientName
        {
            get
            {
                if (m_strLastPatientName == null)
                    return "";
                return m_strLastPatientName;
            }
            set
            {
                m_strLastPatientName = value;
            }
        }

        /// <summary>
        /// Stored as FirstReader; unlike LastEEG, a null set here is returned as null, and the same
        /// holds for the second reader and the institution.
        /// </summary>
        [XmlElement("FirstReader")]
        public string LastFirstReader
        {
            get
            {
                return m_strFirstReader;
            }
            set
            {
                m_strFirstReader = value;
            }
        }

        [XmlElement("SecondReader")]
        public string LastSecondReader
        {
            get
            {
                return m_strSecondReader;
            }
            set
            {
                m_strSecondReader = value;
            }
        }

        [XmlElement("Institution")]
        public string LastInstitution
        {
            get
            {
                return m_strInstitution;
            }
            set
            {
                m_strInstitution = value;
            }
        }

        public int DaysRange
        {
            get { return m_DaysRange; }
            set { m_DaysRange = value; }
        }

        public TAgeTo AgeTo
        {
            get { return m_AgeTo; }
            set { m_AgeTo = value; }
        }

        public string EEGAppCaption
        {
            get { return m_EEGAppCaption; }
            set { m_EEGAppCaption = value; }
        }

        [XmlElement("ExportDirectory")]
        public string ExportDirectory
        {
            get { return m_ExportDirectory; }
            set { m_ExportDirectory = value; }
        }

        /// <summary>
        /// A list of switches (e.g. "OsVersion WordVersion"); callers test for each by IndexOf.
        /// </summary>
        public string DebugMessage
        {
            // Null reads as empty, so the callers' IndexOf tests need no null check.
            get { return m_DebugMessage == null ? "" : m_DebugMessage; }
            set { m_DebugMessage = value; }
        }

        public string DebugFile
        {
            get { return m_DebugFile; }
            set { m_DebugFile = value; }
        }

        /// <summary>
        /// Both window positions and sizes stay Empty until a value is assigned or read from the
        /// file, while the preferred and minimum sizes below are built as new constant values on
        /// each get and are not stored.
        /// </summary>
        public Point FormsLocation
        {
            get { return m_FormsLocation; }
            set { m_FormsLocation = value; }
        }

        public Size FormsSize
        {
            get { return m_FormsSize; }
            set { m_FormsSize = value; }
        }

        public Point ReportLocation
        {
            get { return m_ReportLocation; }
            set { m_ReportLocation = value; }
        }

        public Size ReportSize
        {
            get { return m_ReportSize; }
            set { m_ReportSize = value; }
        }

        [XmlIgnoreAttribute()]
        public Size FormsPreferedSize
        {
            get { return new Size(800, 600); }
        }

        [XmlIgnoreAttribute()]
        public Size FormsMinimumSize
        {
            get { return new Size(640, 480); }
        }

        [XmlIgnoreAttribute()]
        public Size ReportPreferedSize
        {
            get { return new Size(800, 700); }
        }

        [XmlIgnoreAttribute()]
        public Size ReportMinimumSize
        {
            get { return new Size(640, 480); }
        }

        public bool SyncFormsReportLocations
        {
            get { return m_SyncFormsReportLocations; }
            set { m_SyncFormsReportLocations = value; }
        }

        public bool ShowGenerateButton
        {
            get { return m_ShowGenerateButton; }
            set { m_ShowGenerateButton = value; }
        }

        public string EegImportDirectory
        {
            get { return m_EegImportDirectory; }
            set { m_EegImportDirectory = value; }
        }

        /// <summary>
        /// The filter index of the exam-file open dialog last used.
        /// </summary>
        public int EegDefaultType
        {
            // Starts at 1, the first entry, because file dialog filter indexes count from 1.
            get { return m_EegDefaultType; }
            set { m_EegDefaultType = value; }
        }

        public bool ImportingFromApp
        {
            get { return m_ImportingFromApp; }
            set { m_ImportingFromApp = value; }
        }

        public EegAppLinks.EegAppLinks EegAppLinks
        {
            get { return m_EegAppLinks; }
            set { m_EegAppLinks = value; }
        }

        /// <summary>
        /// Called at shutdown after Save; the 3.0 code opens no log file, so there is nothing to close.
        /// </summary>
        public void CloseLog()
        {
        }

        private static TAgeTo String2AgeTo(string strAgeTo)
        {
            // Any string other than "NOW" or "EEG", including null, keeps the NOW default; the
            // match is case-sensitive, so "eeg" also gives NOW.
            TAgeTo eAgeTo = TAgeTo.NOW;

            switch (strAgeTo)
            {
                case "NOW":
                    eAgeTo = TAgeTo.NOW;
                    break;
                case "EEG":
                    eAgeTo = TAgeTo.EEG;
                    break;
            }
            return eAgeTo;
        }
    }
}
