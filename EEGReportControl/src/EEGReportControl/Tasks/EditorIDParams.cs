/*
 * Holds an EEG report's identification data: recording name and time, protocol, patient details,
 * clinical text fields, and objects for readers, institution and referring physicians. Activation,
 * Indication and Alertness live in the base parameter list and are reached by name; the rest are
 * plain fields. The reset methods run the base reset and then fill these fields with defaults,
 * with defaults only where empty, or with empty values. CopyTo deep-copies the data, CompareParams
 * checks each field, and UseAsTemplate carries a subset into the editor's current params. Of the
 * properties declared here, XmlIgnore leaves Protocol, Sex, Location, Technical, Sedation and the
 * three named parameters for XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
    public class EditorIDParams : TaskEditorParams
    {
        // default parameters
        static string s_ID = "user defined";
        /// <summary>
        /// Static defaults exposed through the Default properties; SetDefaultValues writes s_ID
        /// into Protocol and the others into their same-named fields.
        /// </summary>
        static string s_DOB = "not specified";
        static string s_Sex = "Unknown";
        static string s_Account = "not specified";
        static string s_MedRecord = "not specified";
        static string s_Location = "not specified";
        static string s_ReferMD = "not specified";
        static string s_Technical = "no problem noted";
        static string s_Sedation = "not specified";
        static string s_History = "not specified";
        static string s_Medications = "not specified";

        private string m_EEGName = "";
        /// <summary>
        /// Creation time until a reset or copy replaces it.
        /// </summary>
        private DateTime m_EEGDateTime = DateTime.Now;
        private string m_Protocol = "";

        private string m_LastName = "";
        private string m_FirstName = "";
        /// <summary>
        /// DateTime.MinValue stands for an unknown DOB in the reset methods and CalcAge; a new
        /// instance starts at today instead.
        /// </summary>
        private DateTime m_DOB = DateTime.Today;
        /// <summary>
        /// Null until a reset, CalcAge or CopyTo creates an age object.
        /// </summary>
        private CAge m_Age = null;
        private TSex m_Sex = TSex.Unknown;
        private string m_Account = "";
        private string m_MedRecord = "";
        private string m_Location = "";
        private string m_Technical = "";
        private string m_Sedation = "";
        private string m_History = "";
        private string m_Medications = "";

        private DateTime m_DateModified = DateTime.Now;

        //common variables
        private CReadersAndInstitution m_ReadersAndInstitution;
        private ReportReferringPhysicians m_ReferringPhysicians;

        [XmlIgnore]
        public static string DefaultID { get { return s_ID; } }
        [XmlIgnore]
        public static string DefaultDOB { get { return s_DOB; } }
        [XmlIgnore]
        public static string DefaultSex { get { return s_Sex; } }
        [XmlIgnore]
        public static string DefaultAccount { get { return s_Account; } }
        [XmlIgnore]
        public static string DefaultMedRecord { get { return s_MedRecord; } }
        [XmlIgnore]
        public static string DefaultLocation { get { return s_Location; } }
        [XmlIgnore]
        public static string DefaultReferMD { get { return s_ReferMD; } }
        [XmlIgnore]
        public static string DefaultTechnical { get { return s_Technical; } }
        [XmlIgnore]
        public static string DefaultSedation { get { return s_Sedation; } }
        [XmlIgnore]
        public static string DefaultHistory { get { return s_History; } }
        [XmlIgnore]
        public static string DefaultMedications { get { return s_Medications; } }

        [XmlIgnore]
        public string EEGName
        {
            get { return m_EEGName; }
            set { m_EEGName = value; }
        }
        [XmlIgnore]
        public DateTime EEGDateTime
        {
            get { return m_EEGDateTime; }
            set { m_EEGDateTime = value; }
        }
        public string Protocol
        {
            get { return m_Protocol; }
            set { m_Protocol = value; }
        }
        [XmlIgnore]
        public string LastName
        {
            get { return m_LastName; }
            set { m_LastName = value; }
        }
        [XmlIgnore]
        public string FirstName
        {
            get { return m_FirstName; }
            set { m_FirstName = value; }
        }
        [XmlIgnore]
        public DateTime DOB
        {
            get { return m_DOB; }
            set { m_DOB = value; }
        }
        [XmlIgnore]
        public CAge Age
        {
            get { return m_Age; }
            set { m_Age = value; }
        }
        public string Sex
        {
            // Sex is stored as a TSex value and converted to and from a string, which is the form
            // XML serialization uses.
            get { return EEGServicesUtil.SexToString(m_Sex); }
            set { m_Sex = EEGServicesUtil.StringToSex(value); }
        }
        [XmlIgnore]
        public int SexIndex
        {
            // Integer value of the stored TSex, read-only.
            get { return (int)m_Sex; }
        }
        [XmlIgnore]
        public string Account
        {
            get { return m_Account; }
            set { m_Account = value; }
        }
        [XmlIgnore]
        public string MedRecord
        {
            get { return m_MedRecord; }
            set { m_MedRecord = value; }
        }
        public string Location
        {
            get { return m_Location; }
            set { m_Location = value; }
        }
        public string Technical
        {
            get { return m_Technical; }
            set { m_Technical = value; }
        }
        public string Sedation
        {
            get { return m_Sedation; }
            set { m_Sedation = value; }
        }
        public string Activation
        {
            // These three are read from and written to the base parameter list by name, with the
            // value converted to a string.
            get { return GetParam("Activation").Value.ToString(); }
            set { SetParam("Activation", value); }
        }
        public string Indication
        {
            get { return GetParam("Indication").Value.ToString(); }
            set { SetParam("Indication", value); }
        }
        public string Alertness
        {
            get { return GetParam("Alertness").Value.ToString(); }
            set { SetParam("Alertness", value); }
        }
        [XmlIgnore]
        public string History
        {
            get { return m_History; }
            set { m_History = value; }
        }
        [XmlIgnore]
        public string Medications
        {
            get { return m_Medications; }
            set { m_Medications = value; }
        }

        [XmlIgnore]
        public DateTime DateModified
        {
            get { return m_DateModified; }
            set { m_DateModified = value; }
        }

        //common variables
        [XmlIgnore]
        public CReadersAndInstitution ReadersAndInstitution { get { return m_ReadersAndInstitution; } }
        [XmlIgnore]
        public ReportReferringPhysicians ReferringPhysicians { get { return m_ReferringPhysicians; } }

        [XmlIgnore]
        public string PatientName
        {
            get
            {
                // Gives "Last, First", or just the last name when the first is empty; with no last
                // name the result is empty even if a first name is set.
                if (m_LastName == "") return "";
                if (m_FirstName != "") return m_LastName + ", " + m_FirstName;
                else return m_LastName;
            }
            set
            {
                // The middle name and degree parsed from the full name are discarded; only first
                // and last are kept.
                string middleName = "";
                string degree = "";
                EEGControlsUtils.ParseFullNameFL(value, ref m_FirstName, ref m_LastName, ref middleName, ref degree);
            }
        }

        public EditorIDParams() { }

        public override void CreateParams(EditorImpl editor)
        {
            TaskEditorImpl ei = (TaskEditorImpl) editor;
            // Each of the three task parameters defaults to "not specified".
            TaskParam[] prms = new TaskParam[3];
            prms[0] = new TaskParam(ei, "Activation", "not specified", false);
            prms[1] = new TaskParam(ei, "Indication", "not specified", false);
            prms[2] = new TaskParam(ei, "Alertness", "not specified", false);
            SetupDefaultParams(prms);      // must be executed before base.CreateParams(editor), because FormID is created there, 
                                           // where default parameters are used
                                           // base.CreateParams(editor) must be at the end, because params will be overloaded by 
                                           // the current ones after EditorImpl constructor is completed
            base.CreateParams(editor);
        }

        public override void ResetParamsToDefaults()
        {
            // All mode replaces every field after the base reset.
            base.ResetParamsToDefaults();
            SetDefaultValues(ParametersToSet.All);
        }

        public override void SetEmptyParamsToDefaults()
        {
            // Empty mode only fills fields that have no value after the base reset.
            base.SetEmptyParamsToDefaults();
            SetDefaultValues(ParametersToSet.Empty);
        }

        private enum ParametersToSet { All, Empty }
        /// <summary>
        /// In All mode every field is overwritten. In Empty mode strings are set only when null or
        /// "", dates only when MinValue, and the common objects only when null, while the name
        /// fields and sex are left untouched. For example, in Empty mode an Account of "" becomes
        /// "not specified" and "123" stays. The editor must be an EditorID or the cast throws.
        /// </summary>
        private void SetDefaultValues(ParametersToSet whatToSet)
        {
            EegReport report = ((EEGReportControl.Tasks.EditorID)this.Editor).EegReport;

            if (whatToSet == ParametersToSet.All)
                m_EEGName = "";
            if ((m_EEGDateTime == DateTime.MinValue) || (whatToSet == ParametersToSet.All))
                    m_EEGDateTime = DateTime.Now;
            if ((m_Protocol == null) || (m_Protocol == "") || (whatToSet == ParametersToSet.All))
                m_Protocol = s_ID;
            if (whatToSet == ParametersToSet.All)
                m_LastName = "";
            if (whatToSet == ParametersToSet.All)
                m_FirstName = "";
            // DateTime.MinValue is the empty value set by ResetParamsToEmpty, so in Empty mode it
            // is treated as an unset DOB.
            if ((m_DOB == DateTime.MinValue) || (whatToSet == ParametersToSet.All))
            {
                // Whether reset or found unset, DOB stays at the unknown value and the age is
                // replaced by a fresh object.
                m_DOB = DateTime.MinValue;
                m_Age = new CAge();
            }
            if (whatToSet == ParametersToSet.All)
                m_Sex = TSex.Unknown;

            if ((m_Account == null) || (m_Account == "") || (whatToSet == ParametersToSet.All))
                m_Account = s_Account;
            if ((m_MedRecord == null) || (m_MedRecord == "") || (whatToSet == ParametersToSet.All))
                m_MedRecord = s_MedRecord;
            if ((m_Location == null) || (m_Location == "") || (whatToSet == ParametersToSet.All))
                m_Location = s_Location;
            if ((m_Technical == null) || (m_Technical == "") || (whatToSet == ParametersToSet.All))
                m_Technical = s_Technical;
            if ((m_Sedation == null) || (m_Sedation == "") || (whatToSet == ParametersToSet.All))
                m_Sedation = s_Sedation;
            if ((m_History == null) || (m_History == "") || (whatToSet == ParametersToSet.All))
                m_History = s_History;
            if ((m_Medications == null) || (m_Medications == "") || (whatToSet == ParametersToSet.All))
                m_Medications = s_Medications;
            if ((m_DateModified == DateTime.MinValue) || (whatToSet == ParametersToSet.All))
                    m_DateModified = DateTime.Now;

            // common variables
            if ((m_ReadersAndInstitution == null) || (whatToSet == ParametersToSet.All))
            {
                // The readers and institution come from the reporter defaults, while the referring
                // physicians start cleared.
                m_ReadersAndInstitution = new CReadersAndInstitution(report.EegReporter);
                report.EegReporter.Defaults.ReadersAndInstitution.CopyTo(m_ReadersAndInstitution);
            }
            if ((m_ReferringPhysicians == null) || (whatToSet == ParametersToSet.All))
            {
                m_ReferringPhysicians = new ReportReferringPhysicians(report);
                m_ReferringPhysicians.Clear();
            }
        }

        /// <summary>
        /// Ensures an age object exists, then computes nothing when DOB is unknown. When the AgeTo
        /// option is EEG the age is taken at the recording time, otherwise the one-argument
        /// overload is used.
        /// </summary>
        public void CalcAge()
        {
            EegReport report = ((EEGReportControl.Tasks.EditorID)this.Editor).EegReport;

            TAgeTo ageTo = report.EegReporter.Options.AgeTo;
            if (m_Age == null) m_Age = new CAge();
            if (m_DOB == DateTime.MinValue) return;
            if (ageTo == TAgeTo.EEG)
                m_Age.CalcAge(m_DOB, m_EEGDateTime);
            else
                m_Age.CalcAge(m_DOB);
        }
        public void GetAgeFromForm()
        {
            EegReport report = ((EEGReportControl.Tasks.EditorID)this.Editor).EegReport;

            FormID fPrms = Editor.EditorForm as FormID;
            // Parses the trimmed age text from the editor's FormID using the current AgeTo option.
            Age.LoadAge(fPrms.TextAge.Text.Trim(), report.EegReporter.Options.AgeTo, report);
        }

        /// <summary>
        /// Unlike the defaults, this leaves text fields empty; DOB is at the unknown sentinel.
        /// </summary>
        public override void ResetParamsToEmpty()
        {
            // Recording and modification times become now rather than empty. The common objects
            // are built new without copying the reporter defaults, which SetDefaultValues does
            // copy.
            base.ResetParamsToEmpty();

            m_EEGName = "";
            m_LastName = "";
            m_FirstName = "";
            m_DOB = DateTime.MinValue;
            m_Age = new CAge();
            m_Sex = TSex.Unknown;
            m_EEGDateTime = DateTime.Now;
            m_Protocol = "";
            m_Account = "";
            m_MedRecord = "";
            m_Location = "";
            m_Technical = "";
            m_Sedation = "";
            m_History = "";
            m_Medications = "";

            m_DateModified = DateTime.Now;

            m_ReadersAndInstitution = new CReadersAndInstitution(Editor.EegReportControl.EegReporter);
            m_ReferringPhysicians = new ReportReferringPhysicians(Editor.EegReportControl.EegReport);
        }

        public override void CopyTo(EditorParams prms)
        {
            base.CopyTo(prms);

            // A deep copy: the target always gets a new age object, left blank when the source has
            // none, and the common objects are copied into new instances or set to null.
            EditorIDParams editorIDParams = (EditorIDParams)prms;
            editorIDParams.m_EEGName = m_EEGName;
            editorIDParams.m_EEGDateTime = m_EEGDateTime;
            editorIDParams.m_Protocol = m_Protocol;

            editorIDParams.m_LastName = m_LastName;
            editorIDParams.m_FirstName = m_FirstName;
            editorIDParams.m_DOB = m_DOB;
            editorIDParams.m_Age = new CAge();
            if (m_Age != null) m_Age.CopyTo(editorIDParams.m_Age);
            editorIDParams.m_Sex = m_Sex;
            editorIDParams.m_Account = m_Account;
            editorIDParams.m_MedRecord = m_MedRecord;
            editorIDParams.m_Location = m_Location;
            editorIDParams.m_Technical = m_Technical;
            editorIDParams.m_Sedation = m_Sedation;
            editorIDParams.m_History = m_History;
            editorIDParams.m_Medications = m_Medications;

            editorIDParams.m_DateModified = m_DateModified;

            // common variables
            if (m_ReadersAndInstitution != null)
            {
                editorIDParams.m_ReadersAndInstitution = new CReadersAndInstitution();
                m_ReadersAndInstitution.CopyTo(editorIDParams.m_ReadersAndInstitution);
            }
            else
                editorIDParams.m_ReadersAndInstitution = null;
            if (m_ReferringPhysicians != null)
            {
                editorIDParams.m_ReferringPhysicians = new ReportReferringPhysicians();
                m_ReferringPhysicians.CopyTo(editorIDParams.m_ReferringPhysicians);
            }
            else
                editorIDParams.m_ReferringPhysicians = null;
        }

        public override bool CompareParams(EditorParams prms)
        {
            if (!base.CompareParams(prms)) return false;

            EditorIDParams idPrms = (EditorIDParams)(prms);

            if (EEGName != idPrms.EEGName) return false;
            // Dates are compared through ToString, so differences finer than the string shows do
            // not count; age is compared through ToSmartString.
            if (EEGDateTime.ToString() != idPrms.EEGDateTime.ToString()) return false;
            if (Protocol != idPrms.Protocol) return false;
            if (LastName != idPrms.LastName) return false;
            if (FirstName != idPrms.FirstName) return false;
            if (DOB.ToString() != idPrms.DOB.ToString()) return false;
            if (Age.ToSmartString() != idPrms.Age.ToSmartString()) return false;
            if (Sex != idPrms.Sex) return false;
            if (Account != idPrms.Account) return false;
            if (MedRecord != idPrms.MedRecord) return false;
            if (Location != idPrms.Location) return false;
            if (Technical != idPrms.Technical) return false;
            if (Sedation != idPrms.Sedation) return false;
            if (History != idPrms.History) return false;
            if (Medications != idPrms.Medications) return false;
            // common variables
            if ((m_ReadersAndInstitution == null) && (idPrms.m_ReadersAndInstitution != null)) return false;
            if ((m_ReadersAndInstitution != null) && 
                (!m_ReadersAndInstitution.Compare(idPrms.m_ReadersAndInstitution))) return false;
            if ((m_ReferringPhysicians == null) && (idPrms.m_ReferringPhysicians != null)) return false;
            if ((m_ReferringPhysicians != null) && 
                (!m_ReferringPhysicians.Compare(idPrms.m_ReferringPhysicians))) return false;
            return true;
        }

        public override void UseAsTemplate()
        {
            // After ReplaceValues on the current params, only sex, a copy of the age, sedation,
            // medications and protocol are carried over; the other ID fields of the current params
            // keep their values.
            EditorIDParams eegPrms = (EditorIDParams) (TaskEditor.CurrentParams);

            ReplaceValues(eegPrms);

            eegPrms.m_Sex = m_Sex;
            eegPrms.m_Age = new CAge();
            if (m_Age != null) m_Age.CopyTo(eegPrms.m_Age);
            eegPrms.m_Sedation = m_Sedation;
            eegPrms.m_Medications = m_Medications;
            eegPrms.m_Protocol = m_Protocol;
        }
    }
}
