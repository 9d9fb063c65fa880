/*
 * Loads, edits and stores the identification part of an EEG report: patient name, birth date, age,
 * sex, account and record numbers, exam name and date, clinical text fields, referring physicians,
 * and readers. The values come from one of three sources: imported exam info, the archive row read
 * through the report's EEG transaction, or three XML strings from a client plugin. Update and
 * Insert write them back as SQL text. CopyParamsFromForm and RefreshEditorForm move values between
 * Params and the FormID window. AddNewParams and Undo move along the params stack, and the
 * archived and generate snapshots set after loading are what DerivativeGenerationRequired and
 * later saves compare against.
 */
using System;
using System.Collections.Generic;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;
using EEGDatabase;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using System.Data;
using System.Globalization;

namespace EEGReportControl.Tasks
{
    /// <summary>
    /// Params, GetParams and EditorIDGenerateParams only cast params objects held by the base class
    /// to EditorIDParams, so they fail if the base ever holds another params type.
    /// </summary>
    public class EditorID : TaskEditorImpl
    {
        /// <summary>
        /// Snapshot of the values last used for generation; DerivativeGenerationRequired compares
        /// the current params against it.
        /// </summary>
        public EditorIDParams EditorIDGenerateParams
        {
            get
            {
                return (EditorIDParams)m_GenerateParams;
            }
        }

        public EditorIDParams Params
        {
            get
            {
                return (EditorIDParams)CurrentParams;
            }
        }

        /// <summary>
        /// Only ParamsTypes.Archived gives the archived snapshot; every other value gives the
        /// current params.
        /// </summary>
        public EditorIDParams GetParams(ParamsTypes paramsType)
        {
            if (paramsType != ParamsTypes.Archived)
                return (EditorIDParams)CurrentParams;
            return (EditorIDParams)m_ArchivedParams;
        }

        /// <summary>
        /// m_tblArchive is the table name that LoadRecordFromDB, Update and Insert compare with
        /// "tblArchive" to set the NotInArchive flag and to stamp DateModified; m_EditorParamsType
        /// records the params class for the base class.
        /// </summary>
        public EditorID()
        {
            m_EditorName = "ID";
            m_Name = "&Identification";
            m_TreeIndex = 1;
            m_tblArchive = "tblArchive";
            m_EditorParamsType = typeof(EditorIDParams);
        }

        /// <summary>
        /// Steps the params stack back one entry and redraws the form; at the bottom of the stack
        /// Prev returns false and nothing happens. Reaching index 0 marks the editor unchanged,
        /// matching SetupEditorToolbar, which enables Undo only above index 0.
        /// </summary>
        public override void Undo()
        {
            if (!m_ParamsStack.Prev())
                return;

            RefreshEditorForm();
            if (m_ParamsStack.Index == 0)
                SetChanged(false);
        }

        /// <summary>
        /// Fills Params from the EegDataInfo attached to the report and returns false when there is
        /// none. Each string field of that info is trimmed, so each must be non-null.
        /// </summary>
        protected override bool LoadRecordFromImport()
        {
            EegDataInfo ei = m_EegReport.EegDataInfo;
            if (ei == null)
                return false;

            string firstName = "";
            string lastName = "";
            // Splits the single patient name into first and last name through the two ref
            // arguments.
            EegReport.StripPatientName(ei.PatientName, ref firstName, ref lastName);

            Params.FirstName = firstName;
            Params.LastName = lastName;

            // DateTime.MinValue is the fallback here; throughout this file MinValue means no birth
            // date, shown as EditorIDParams.DefaultDOB and written to the database as NULL.
            Params.DOB = EEGServicesUtil.StringToDate(ei.PatientDob, DateTime.MinValue);

            Params.Sex = EegReport.NormalizeSexFromDB(ei.Sex);
            Params.Account = ei.Medical_record_number.Trim();
            Params.MedRecord = ei.PatientId.Trim();
            Params.EEGName = ei.Eeg_number.Trim();
            Params.Location = ei.Location.Trim();
            // A missing exam date falls back to the current time rather than to MinValue, so the
            // exam date is always set after import.
            Params.EEGDateTime = EEGServicesUtil.StringToDate(ei.Date, DateTime.Now);
            // As from the database: an exam file that lists no age has it counted from the dates.
            if (Params.Age == null)
                Params.Age = new CAge();
            // The age setting in the options (AgeTo) is passed along with the imported age text.
            Params.Age.LoadAge(ei.Age, m_EegReportControl.EegReporter.Options.AgeTo, m_EegReport);
            Params.Technical = ei.Technical.Trim();
            Params.Sedation = ei.Sedation.Trim();
            Params.Activation = ei.Activations.Trim();
            Params.Indication = ei.Indication.Trim();
            Params.Alertness = ei.Alertness.Trim();
            Params.Protocol = ei.Protocol.Trim();
            Params.History = ei.History.Trim();
            // An empty history is replaced by the imported comment, so one of the two free-text
            // fields ends up in History.
            if (Params.History == "")
                Params.History = ei.Comment.Trim();
            Params.Medications = ei.Medications.Trim();

            Params.ReferringPhysicians.AddPhysicians(ei.Referring_physician.Trim(), true);
            // Defaults are applied before the name fix below, so the fix sees the final first and
            // last names.
            ResetToDefaultsIfEmpty();

            // The exam name is rebuilt from the imported number, an empty file name, the patient
            // names and the exam date and time as short strings.
            Params.EEGName = EEGServicesUtil.NpaEegNameFix(Params.EEGName, "",
                Params.FirstName, Params.LastName, Params.EEGDateTime.ToShortDateString(), Params.EEGDateTime.ToShortTimeString());

            return true;
        }

        /// <summary>
        /// Reads the archive row for eegName through the report's EEG transaction, which must
        /// already point at that record because GetData takes no name. It returns false with no
        /// database, and sets NotInArchive and returns false for a null or empty name.
        /// </summary>
        protected override bool LoadRecordFromDB(string eegName)
        {
            if (m_EegReportControl.EegReporter.Database == null)
                return false;
            if (eegName == null || eegName == "")
            {
                m_EegReport.TasksArray.NotInArchive = true;
                return false;
            }

            // Emptying Params first keeps values from a previous record out of fields the row does
            // not fill.
            Params.ResetParamsToEmpty();

            string tableName = m_tblArchive;
            bool bRes = false;

            if (m_EegReport.TransactionEEG.GetData())
            {
                Params.EEGName = eegName;
                // Each column is read by name from the current row, and the Sex text is normalized
                // the same way the other loaders do.
                Params.Protocol = m_EegReport.TransactionEEG.StringByName("ID"); //Protocol
                Params.LastName = m_EegReport.TransactionEEG.StringByName("LNAME");
                Params.FirstName = m_EegReport.TransactionEEG.StringByName("FNAME");
                Params.DOB = m_EegReport.TransactionEEG.DateTimeByName("DOB");
                Params.Sex = EegReport.NormalizeSexFromDB(m_EegReport.TransactionEEG.StringByName("Sex"));
                Params.Account = m_EegReport.TransactionEEG.StringByName("Account");
                Params.MedRecord = m_EegReport.TransactionEEG.StringByName("MedRec");
                Params.Location = m_EegReport.TransactionEEG.StringByName("Location");
                Params.EEGDateTime = m_EegReport.TransactionEEG.DateTimeByName("tblArchive.DATE");
                Params.Technical = m_EegReport.TransactionEEG.StringByName("Technical");
                Params.Alertness = m_EegReport.TransactionEEG.StringByName("Alertness");
                Params.Sedation = m_EegReport.TransactionEEG.StringByName("Sedation");
                Params.Activation = m_EegReport.TransactionEEG.StringByName("Activation");
                Params.Indication = m_EegReport.TransactionEEG.StringByName("Indication");
                Params.History = m_EegReport.TransactionEEG.StringByName("History");
                Params.Medications = m_EegReport.TransactionEEG.StringByName("Medications");
                Params.DateModified = m_EegReport.TransactionEEG.DateTimeByName("tblArchive.DateModified");

                Params.Age.LoadAge(m_EegReport.TransactionEEG.StringByName("Age"),
                    m_EegReportControl.EegReporter.Options.AgeTo, m_EegReport);

                // tableName comes from m_tblArchive, which the constructor sets to "tblArchive",
                // so a found row clears NotInArchive and a missing row sets it.
                if (tableName == "tblArchive")
                    m_EegReport.TasksArray.NotInArchive = false;

                // Readers and institution are stored apart from this row and are loaded by EEG
                // name.
                Params.ReadersAndInstitution.LoadFromArchive(eegName);

                Params.ReferringPhysicians.AddPhysicians(m_EegReport.TransactionEEG.StringByName("ReferMD"), true);

                bRes = true;
            }
            else if (tableName == "tblArchive")
                m_EegReport.TasksArray.NotInArchive = true;

            // The reader is closed whether or not a row was found.
            m_EegReport.TransactionEEG.CloseReader();

            ResetToDefaultsIfEmpty();

            // Important !!! Reset archived backup
            SaveItemsToArchived();
            // Both the archived and the generate snapshot are set to the freshly loaded values, so
            // neither a later save nor DerivativeGenerationRequired sees the load itself as a
            // change.
            SaveItemsToGenerate();

            return bRes;
        }

        /// <summary>
        /// Pulls exam and patient data from the client plugin. It returns false if there is no task
        /// array, if the non-archived warning is declined, or if the plugin is missing or does not
        /// implement IFenrelinPluginEvents.
        /// </summary>
        protected override bool LoadRecordFromClient()
        {
            if (m_EegReport.TasksArray == null)
                return false;
            if (!m_EegReportControl.ShowNonArchivedWarning(false))
                return false;

            IFenrelinReporter FenrelinReporter = m_EegReportControl.ReportPlugin;
            if (FenrelinReporter == null)
                return false;
            if (!(FenrelinReporter is IFenrelinPluginEvents))
                return false;

            string examTechInfoStringXml = "";
            string examPatientInfoStringXml = "";
            string patientInfoStringXml = ""; 
            ExamTechInfo examTechInfo = null;
            ExamPatientInfo examPatientInfo = null;
            PatientInfo patientInfo = null;

            // The three XML strings are requested and deserialized in turn; an exception from any
            // of them shows a stop message and aborts the load with no Params changed.
            try
            {
                (FenrelinReporter as IFenrelinPluginEvents).OnGetExamTechInfo(out examTechInfoStringXml);
                examTechInfo = GetExamTechInfo(examTechInfoStringXml);

                (FenrelinReporter as IFenrelinPluginEvents).OnGetExamPatientInfo(out examPatientInfoStringXml);
                examPatientInfo = GetExamPatientInfo(examPatientInfoStringXml);

                (FenrelinReporter as IFenrelinPluginEvents).OnGetPatientInfo(out patientInfoStringXml);
                // Only the patient XML is rewritten: every ampersand becomes "and" before parsing,
                // with the spaced form handled first so that "Smith & Jones" becomes "Smith and
                // Jones" and "A&B" becomes "A and B".
                patientInfoStringXml = patientInfoStringXml.Replace(" & ", " and ");
                patientInfoStringXml = patientInfoStringXml.Replace(" &", " and ");
                patientInfoStringXml = patientInfoStringXml.Replace("& ", " and ");
                patientInfoStringXml = patientInfoStringXml.Replace("&", " and ");
                // The angle-bracketed placeholder name would otherwise be read as an XML element,
                // so it is turned into plain text.
                patientInfoStringXml = patientInfoStringXml.Replace("<Anonymous Patient>", "Anonymous Patient");
                patientInfo = GetPatientInfo(patientInfoStringXml);
            }
            catch (Exception ex)
            {
                string mess = "Cannot load exam info from client\n\nMessage:\n" + ex.Message;
                System.Windows.Forms.MessageBox.Show(mess, "EEG Reporter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }

            // A null result from any of the three deserializers counts as failure, just as an
            // exception does.
            if (patientInfo == null || examPatientInfo == null || examTechInfo == null)
            {
                string mess = "Cannot load exam info from client.";
                System.Windows.Forms.MessageBox.Show(mess, "EEG Reporter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }

            Params.Protocol = examPatientInfo.protocol.Trim();
            Params.LastName = patientInfo.lastName.Trim();
            Params.FirstName = patientInfo.firstName.Trim();
            // Unparseable birth date becomes MinValue; unparseable exam date becomes the current
            // time.
            Params.DOB = EEGServicesUtil.StringToDate(patientInfo.birthDate, DateTime.MinValue);
            Params.Sex = EegReport.NormalizeSexFromDB(patientInfo.gender);
            Params.Account = examPatientInfo.accountNumber.Trim();
            Params.MedRecord = examPatientInfo.medRecordNumber.Trim();
            Params.Location = examPatientInfo.location.Trim();

            Params.EEGDateTime = EEGServicesUtil.StringToDate(examTechInfo.date, DateTime.Now);
            Params.Technical = examPatientInfo.technical.Trim();
            Params.Alertness = examPatientInfo.alertness.Trim();
            Params.Sedation = examPatientInfo.sedation.Trim();
            Params.Activation = examPatientInfo.activations.Trim();
            Params.Indication = examPatientInfo.indication.Trim();
            Params.History = patientInfo.comments.Trim();
            Params.Medications = examPatientInfo.medications.Trim();

            // The age text is empty here and is loaded only after DOB and EEGDateTime are set
            // above.
            Params.Age.LoadAge("", m_EegReportControl.EegReporter.Options.AgeTo, m_EegReport);
            // The exam name is built from the client's EEG number, the exam file name, the patient
            // names and the exam date and time strings.
            Params.EEGName = EEGServicesUtil.NpaEegNameFix(examPatientInfo.eegNumber, examTechInfo.fileName,
                Params.FirstName, Params.LastName, examTechInfo.date, examTechInfo.time);
            // After we fix name
            if (m_EegReport.StartTransactionEEG(Params.EEGName))
                if (m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.readyBlank)
                    m_EegReport.TasksArray.NotInArchive = true;
                
            // DateModified is set to now; with AgeTo set to Now, AddParamsFromFormIfDifferent uses
            // this date to recompute age.
            Params.DateModified = DateTime.Now;

            // Referring physicians come as one string from the patient info and are added with the
            // same flag the other loaders pass.
            Params.ReferringPhysicians.AddPhysicians(patientInfo.refPhy.Trim(), true);
            ResetToDefaultsIfEmpty();

            return true;
        }

        /// <summary>
        /// Fills only empty fields with defaults and leaves loaded values alone; the form is not
        /// redrawn here.
        /// </summary>
        protected override void ResetToDefaultsIfEmpty()
        {
            Params.SetEmptyParamsToDefaults();
        }

        /// <summary>
        /// Unlike ResetToDefaultsIfEmpty, this overwrites all fields and then redraws the form.
        /// </summary>
        protected override void ResetToDefaults()
        {
            Params.ResetParamsToDefaults();
            RefreshEditorForm();
        }

        /// <summary>
        /// Writes Params over an existing row. It returns false without a database, without a task
        /// array, or for an empty name, and returns true only when the UPDATE affected at least one
        /// row.
        /// </summary>
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            if (m_EegReport.EegReporter.Database == null
                || m_EegReport.TasksArray == null || eegName == "")
                return false;
            bool bRes = false;
            // A record locked by another user or opened read-only is never written; the user is
            // told who holds the lock when both user and machine names are known.
            bool isReadonly = (m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.lockedByAnotherUser
                || m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.readOnly);

            if (isReadonly)
            {
                string s = "";
                if (m_EegReport.TransactionEEG.RecordStatus.CurrentUserName.Trim() != ""
                    && m_EegReport.TransactionEEG.RecordStatus.CurrentUserMachine.Trim() != "")
                    s = "Current EEG Report is locked in the data base by user '"
                        + m_EegReport.TransactionEEG.RecordStatus.CurrentUserName + "'\non machine '"
                        + m_EegReport.TransactionEEG.RecordStatus.CurrentUserMachine + "'.";
                else
                    s = "Current EEG Report is locked in the data base by another user.";
                s += "\nPlease, reopen this EEG report for update later.";
                System.Windows.Forms.MessageBox.Show(s, "EEG Reporter",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            else
            {
                string s1 = "";
                // Physicians are stored as one text, one line each as
                // "FullNameFLDT;AddressAndPhone", with the trailing newline trimmed; two
                // physicians give "A;addr1\nB;addr2".
                foreach (CPhysician phy in Params.ReferringPhysicians.Items)
                {
                    s1 += phy.FullNameFLDT + ";" + phy.AddressAndPhone;
                    s1 += "\n";
                }
                s1 = s1.Trim('\n');

                DateTime dt = DateTime.Now;
                // DateModified is stamped only for the archive table; other tables keep the loaded
                // value. The same moment is passed to ExecuteNonQuery.
                if (tableName == "tblArchive")
                    Params.DateModified = dt;

                // Text values have each single quote doubled inside '...' literals, so O'Brien is
                // written 'O''Brien'. Dates go between # signs in a fixed invariant MM/dd/yyyy
                // HH:mm:ss format so the text does not depend on the user's culture, and MinValue
                // dates are written as NULL.
                m_EegReport.TransactionEEG.CommandText = "UPDATE " + tableName
                    + " SET"
                    + "  ID='" + Params.Protocol.Replace("'", "''") + "'"
                    + ", LNAME='" + Params.LastName.Replace("'", "''") + "'"
                    + ", FNAME='" + Params.FirstName.Replace("'", "''") + "'"
                    + ", NAME='" + Params.PatientName.Replace("'", "''") + "'"
                    + ", DOB=" + ((Params.DOB == DateTime.MinValue) ? "NULL" : ("#" + Params.DOB.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#"))
                    + ", Age='" + Params.Age.DBString().Replace("'", "''") + "'"
                    + ", Sex='" + EegReport.NormalizeSexForDB(Params.Sex).Replace("'", "''") + "'"
                    + ", Account='" + Params.Account.Replace("'", "''") + "'"
                    + ", MedRec='" + Params.MedRecord.Replace("'", "''") + "'"
                    + ", Location='" + Params.Location.Replace("'", "''") + "'"
                    + ", [DATE]=" + ((Params.EEGDateTime == DateTime.MinValue) ? "NULL" : ("#" + Params.EEGDateTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#"))
                    + ", ReferMD='" + s1.Replace("'", "''") + "'"
                    + ", Technical='" + Params.Technical.Replace("'", "''") + "'"
                    + ", Alertness='" + Params.Alertness.Replace("'", "''") + "'"
                    + ", Sedation='" + Params.Sedation.Replace("'", "''") + "'"
                    + ", Activation='" + Params.Activation.Replace("'", "''") + "'"
                    + ", Indication='" + Params.Indication.Replace("'", "''") + "'"
                    + ", History='" + Params.History.Replace("'", "''") + "'"
                    + ", Medications='" + Params.Medications.Replace("'", "''") + "'"
                    + ", DateModified=#" + Params.DateModified.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
                // The row is matched on keyFieldName when given, otherwise on the column named by
                // Defaults.EEG_or_EMU.
                if (keyFieldName != null && keyFieldName != "")
                    m_EegReport.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                else
                    m_EegReport.TransactionEEG.CommandText += " WHERE "
                        + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU
                        + "='" + eegName.Replace("'", "''") + "';";

                Exception Err = null;
                int nRes = m_EegReport.TransactionEEG.ExecuteNonQuery(dt, ref Err);

                if (nRes > 0)
                    bRes = true;
            }
            // Readers and institution are saved whenever the record is writable, even if the
            // UPDATE matched no row; the archived snapshot moves only after a successful write.
            if (!isReadonly)
                Params.ReadersAndInstitution.Save(eegName);
            if (bRes)
                SaveItemsToArchived();
            return bRes;
        }

        /// <summary>
        /// Adds a new row for eegName with the same preconditions and lock check as Update. Only a
        /// null key name falls back to Defaults.EEG_or_EMU here; an empty one is used as given.
        /// </summary>
        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            if (m_EegReportControl.EegReporter.Database == null
                || m_EegReport.TasksArray == null || eegName == "")
                return false;
            string keyField = (keyFieldName == null)
                ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU
                : keyFieldName;
            bool bRes = false;
            bool isReadonly = (m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.lockedByAnotherUser
                || m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.readOnly);

            if (isReadonly)
            {
                string s = "";
                if (m_EegReport.TransactionEEG.RecordStatus.CurrentUserName.Trim() != ""
                    && m_EegReport.TransactionEEG.RecordStatus.CurrentUserMachine.Trim() != "")
                    s = "Current EEG Report is locked in the data base by user '"
                        + m_EegReport.TransactionEEG.RecordStatus.CurrentUserName + "'\non machine '"
                        + m_EegReport.TransactionEEG.RecordStatus.CurrentUserMachine + "'.";
                else
                    s = "Current EEG Report is locked in the data base by another user.";
                s += "\nPlease, reopen this EEG report for update later.";
                System.Windows.Forms.MessageBox.Show(s, "EEG Reporter",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            else
            {
                string s1 = "";
                foreach (CPhysician phy in Params.ReferringPhysicians.Items)
                {
                    s1 += phy.FullNameFLDT + ";" + phy.AddressAndPhone;
                    s1 += "\n";
                }
                s1 = s1.Trim('\n');

                DateTime dt = DateTime.Now;
                if (tableName == "tblArchive")
                    Params.DateModified = dt;

                // The column list and the VALUES list follow the same order, key first and then
                // [DATE], so adding a column means adding it to both lists at the same position.
                m_EegReport.TransactionEEG.CommandText = "INSERT INTO " + tableName
                    + " (" + keyField + ", [DATE], ID, LNAME, FNAME, NAME, DOB, Age, Sex, Account, MedRec, Location, ReferMD, Technical, Alertness, Sedation, Activation, Indication, History, Medications, DateModified)"
                    + "VALUES('" + eegName.Replace("'", "''")
                    + "', " + ((Params.EEGDateTime == DateTime.MinValue) ? "NULL" : ("#" + Params.EEGDateTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#"))
                    + ", '" + Params.Protocol.Replace("'", "''")
                    + "', '" + Params.LastName.Replace("'", "''")
                    + "', '" + Params.FirstName.Replace("'", "''")
                    + "', '" + Params.PatientName.Replace("'", "''")
                    + "', " + ((Params.DOB == DateTime.MinValue) ? "NULL" : ("#" + Params.DOB.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#"))
                    + ", '" + Params.Age.DBString().Replace("'", "''")
                    + "', '" + EegReport.NormalizeSexForDB(Params.Sex).Replace("'", "''")
                    + "', '" + Params.Account.Replace("'", "''")
                    + "', '" + Params.MedRecord.Replace("'", "''")
                    + "', '" + Params.Location.Replace("'", "''")
                    + "', '" + s1.Replace("'", "''")
                    + "', '" + Params.Technical.Replace("'", "''")
                    + "', '" + Params.Alertness.Replace("'", "''")
                    + "', '" + Params.Sedation.Replace("'", "''")
                    + "', '" + Params.Activation.Replace("'", "''")
                    + "', '" + Params.Indication.Replace("'", "''")
                    + "', '" + Params.History.Replace("'", "''")
                    + "', '" + Params.Medications.Replace("'", "''")
                    + "', #" + Params.DateModified.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#);";

                Exception Err = null;
                int nRes = m_EegReport.TransactionEEG.ExecuteNonQuery(dt, ref Err);

                // After a row is inserted, the EEG transaction is restarted on the new name, and
                // that result becomes the return value.
                if (nRes > 0)
                    bRes = m_EegReport.StartTransactionEEG(eegName);
            }
            if (!isReadonly)
                Params.ReadersAndInstitution.Save(eegName);
            if (bRes)
                SaveItemsToArchived(); 
            return bRes;
        }

        /// <summary>
        /// Copies Params into the FormID controls; when Params is null or empty the form keeps its
        /// current contents.
        /// </summary>
        public override void RefreshEditorForm()
        { 
            if (Params == null || Params.IsEmpty())
                return;
            FormID form1 = m_editorForm as FormID;

            form1.ControlActivation.RefreshTaskParam(Params.GetParam("Activation"));
            form1.ControlIndication.RefreshTaskParam(Params.GetParam("Indication"));
            form1.ControlAlertness.RefreshTaskParam(Params.GetParam("Alertness"));

            form1.TextEEG.Text = Params.EEGName;
            // A MinValue exam date leaves the date picker at its previous value, while a MinValue
            // birth date shows the DefaultDOB text.
            if (Params.EEGDateTime != DateTime.MinValue)
                form1.DateTimeEEG.Value = Params.EEGDateTime;
            form1.TextID.Text = Params.Protocol;
            form1.TextFirstName.Text = Params.FirstName;
            form1.TextLastName.Text = Params.LastName;
            form1.DateTimeDOB.Text = Params.DOB == DateTime.MinValue
                ? EditorIDParams.DefaultDOB : Params.DOB.ToShortDateString();
            form1.TextAge.Text = Params.Age.ToString();
            form1.ComboBoxSex.SelectedIndex = Params.SexIndex;
            form1.TextAccount.Text = Params.Account;
            form1.TextMedRecord.Text = Params.MedRecord;
            form1.TextLocation.Text = Params.Location;
            form1.ControlRefMD.UpdateReferringPhysicians(Params.ReferringPhysicians); 
            form1.TextTechnical.Text = Params.Technical;
            form1.TextSedation.Text = Params.Sedation;
            form1.TextHistory.Text = Params.History;
            form1.TextMedication.Text = Params.Medications;

            form1.UpdateReportReaders(Params.ReadersAndInstitution);

            // The make-name button state is recomputed after all fields are filled, and Invalidate
            // repaints the form.
            form1.EnableButtonMakeName(FormID.EnableButtonMakeNameEnum.Auto);

            m_editorForm.Invalidate();
        }

        /// <summary>
        /// Returns true only when the exam date, birth date or sex differ from the generate
        /// snapshot; changes to other fields do not require regeneration. Dates are compared
        /// through ToString, so differences the default format hides, such as milliseconds, do not
        /// count.
        /// </summary>
        public override bool DerivativeGenerationRequired()
        {
            if (Params == GenerateParams)
                return false;
            if (Params.EEGDateTime.ToString() != EditorIDGenerateParams.EEGDateTime.ToString())
                return true;
            if (Params.DOB.ToString() != EditorIDGenerateParams.DOB.ToString())
                return true;
            if (Params.Sex != EditorIDGenerateParams.Sex)
                return true;
            return false;
        }

        /// <summary>
        /// The base setup runs first, then the form is built. The referring-physician control gets
        /// a back reference to this editor, and the editor icon is the first image of the form's
        /// image list.
        /// </summary>
        public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
        {
            base.CreateEditor(eegReportControl, editorsContainer);
            FormID form = new FormID(this);
            m_editorForm = form;
            form.ControlRefMD.EditorID = this;
            form.ControlRefMD.UpdateReferringPhysicians(Params.ReferringPhysicians);

            m_Icon = (System.Drawing.Bitmap)form.imageList1.Images[0];
        }

        /// <summary>
        /// Undo is enabled only above the first stack entry, which matches the point where Undo
        /// clears the changed flag.
        /// </summary>
        public override void SetupEditorToolbar()
        {
            m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.NextUndo;
            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = (m_ParamsStack.Index > 0);
        }

        /// <summary>
        /// Copies the current params into compParams before the base call, so the values from
        /// before the form edit stay available for comparison. It returns false when the base call
        /// returns false.
        /// </summary>
        public override bool AddParamsFromFormIfDifferent(System.Windows.Forms.Control control)
        {
            EditorIDParams compParams = new EditorIDParams();
            compParams.CreateParams(this);
            Params.CopyTo(compParams);
            if (!base.AddParamsFromFormIfDifferent(control))
                return false;
            FormID form = m_editorForm as FormID;

            // Age is recomputed only when the date texts changed and a birth date is known. With
            // AgeTo EEG the age is counted to the exam date; with AgeTo Now it is counted to
            // DateModified, provided that date is set.
            if (Params.DOB.ToString() != compParams.DOB.ToString()
                || Params.EEGDateTime.ToString() != compParams.EEGDateTime.ToString())
            {
                if (Params.DOB != DateTime.MinValue)
                    if (Params.EEGDateTime != DateTime.MinValue && m_EegReportControl.EegReporter.Options.AgeTo == TAgeTo.EEG)
                    {
                        Params.Age.CalcAge(Params.DOB, Params.EEGDateTime);
                        form.TextAge.Text = Params.Age.ToString(); 
                    }
                    else if (Params.DateModified != DateTime.MinValue && m_EegReportControl.EegReporter.Options.AgeTo == TAgeTo.Now)
                    {
                        Params.Age.CalcAge(Params.DOB, Params.DateModified);
                        form.TextAge.Text = Params.Age.ToString(); 
                    }
            }

            // Readers and physicians are redrawn only when they differ from the copy taken before
            // the edit.
            if (!Params.ReadersAndInstitution.Compare(compParams.ReadersAndInstitution))
                form.UpdateReportReaders(Params.ReadersAndInstitution); 

            if (!Params.ReferringPhysicians.Compare(compParams.ReferringPhysicians))
                form.ControlRefMD.UpdateReferringPhysicians(Params.ReferringPhysicians);

            return true;
        }

        /// <summary>
        /// Reads every field from the form into Params. The three task-param controls copy into
        /// their named params, and Sex takes the combo box text.
        /// </summary>
        public override void CopyParamsFromForm()
        {
            FormID fr = m_editorForm as FormID;
            fr.ControlActivation.TaskParam.CopyTo(Params.GetParam("Activation"));
            fr.ControlIndication.TaskParam.CopyTo(Params.GetParam("Indication"));
            fr.ControlAlertness.TaskParam.CopyTo(Params.GetParam("Alertness"));

            Params.EEGName = fr.TextEEG.Text;
            Params.FirstName = fr.TextFirstName.Text;
            Params.LastName = fr.TextLastName.Text;

            Params.EEGDateTime = fr.DateTimeEEG.Value;
            // DateTime.Parse uses the current culture; any text it rejects, including the
            // DefaultDOB placeholder, becomes MinValue.
            try
            {
                Params.DOB = DateTime.Parse(fr.DateTimeDOB.Text);
            }
            catch
            {
                Params.DOB = DateTime.MinValue;
            }
            // With a birth date, age is computed from dates; without one, the age typed in the
            // form is kept.
            if (Params.DOB != DateTime.MinValue)
                Params.CalcAge();
            else
                Params.GetAgeFromForm();

            Params.Sex = fr.ComboBoxSex.Text;
            Params.Location = fr.TextLocation.Text;
            Params.Protocol = fr.TextID.Text;
            Params.MedRecord = fr.TextMedRecord.Text;
            Params.Account = fr.TextAccount.Text;
            Params.Sedation = fr.TextSedation.Text;
            Params.Technical = fr.TextTechnical.Text;
            Params.History = fr.TextHistory.Text;
            Params.Medications = fr.TextMedication.Text;

            fr.FormReadersAndInstitution.CopyTo(Params.ReadersAndInstitution);
            fr.ControlRefMD.ReferringPhysicians.CopyTo(Params.ReferringPhysicians);
        }

        /// <summary>
        /// Always passes; no field here blocks leaving the editor.
        /// </summary>
        protected override bool ValidateEditor()
        {
            return true;
        }

        public override void InformEegReportControl()
        {
            m_EegReportControl.RefreshQuickSearchToolbarAndCaption();
        }

        /// <summary>
        /// Returns false when newParams equals the current values. Otherwise it advances the params
        /// stack before copying, so Undo's Prev can return to the earlier entry, then marks the
        /// editor changed and redraws.
        /// </summary>
        public bool AddNewParams(EditorIDParams newParams)
        {
            if (Params.CompareParams(newParams))
                return false;

            m_ParamsStack.Next();
            newParams.CopyTo(Params);
            SetChanged(true);

            RefreshEditorForm();

            return true;
        }

        /// <summary>
        /// Replaces the history text box with its text after abbreviation expansion, using the
        /// abbreviation table from the options editor; without that editor the text is left alone.
        /// Only the form changes here; Params.History takes the new text when CopyParamsFromForm
        /// runs.
        /// </summary>
        public void ExpandHistory(bool toSentenceCase)
        {
            FormID form = m_editorForm as FormID;

            string instr = form.TextHistory.Text.Trim();

            EditorsArray oa = m_EegReportControl.OptionsArray;
            EditorImpl ei = oa.EditorByType(typeof(EEGReportControl.Options.EditorAbbrevs), NodeType.Leaf);
            if (ei == null)
                return;
            EEGReportControl.Options.EditorAbbrevs ea = ei as EEGReportControl.Options.EditorAbbrevs;
            if (ea == null)
                return;

            // The abbreviation table is read inside a transaction that is stopped right after the
            // expansion.
            ea.StartTransaction();
            DataTable dt = ea.AbbrevsTransaction.DataTable;

            form.TextHistory.Text = EEGServicesUtil.ExpandAllAbbrevs(instr, dt, toSentenceCase);

            ea.StopTransaction();
        }

        /// <summary>
        /// Thin wrapper; LoadRecordFromClient catches exceptions from the deserializer and treats a
        /// null result as failure.
        /// </summary>
        private ExamTechInfo GetExamTechInfo(string examTechInfoStringXml)
        {
            ExamTechInfo examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
            return examTechInfo;
        }

        /// <summary>
        /// Same wrapper pattern as GetExamTechInfo, for the exam patient XML.
        /// </summary>
        private ExamPatientInfo GetExamPatientInfo(string examPatientInfoStringXml)
        {
            ExamPatientInfo examPatientInfo = ExamPatientInfo.DeserializeXml(examPatientInfoStringXml);
            return examPatientInfo;
        }

        /// <summary>
        /// Parses the patient XML after LoadRecordFromClient has rewritten its ampersands and
        /// placeholder name.
        /// </summary>
        private PatientInfo GetPatientInfo(string patientInfoStringXml)
        {
            PatientInfo patientInfo = PatientInfo.DeserializeXml(patientInfoStringXml);
            return patientInfo;
        }

        /// <summary>
        /// The birth date must be strictly earlier than the exam date (AgeTo EEG) or the current
        /// time. DateTime.Parse throws a FormatException on text it cannot parse, and this method
        /// does not catch it.
        /// </summary>
        private bool ValidateAge()
        {
            FormID form = m_editorForm as FormID;
            DateTime dob = DateTime.Parse(form.DateTimeDOB.Text);
            if (m_EegReportControl.EegReporter.Options.AgeTo == TAgeTo.EEG)
                return (dob < Params.EEGDateTime);
            else
                return (dob < DateTime.Now);
        }

        /// <summary>
        /// Renames the exam after confirmation and returns whether the new name was taken. It
        /// returns false with no database or task array.
        /// </summary>
        private bool ChangeEEGName(string newEEGName)
        {
            if (m_EegReportControl.EegReporter.Database == null ||
                m_EegReport.TasksArray == null)
                return false;

            bool bAllow = false;
            bool bReportExists = m_EegReportControl.EegReporter.ReportExistsInDatabase(newEEGName, false);

            // For a report not created as new, a rename onto an existing name deletes that stored
            // report once the user agrees, and any other rename still asks for confirmation. For a
            // new report, only a clash with an existing name asks, and that also deletes the
            // stored report.
            if (EegReport.EegReportSource != EegReportSourceType.New)
            {
                if (bReportExists)
                {
                    System.Windows.Forms.DialogResult res = System.Windows.Forms.MessageBox.Show(
                        "Report for exam with EEG name '" + newEEGName.Replace("'", "''") +
                        "' already exists in the database.\nDo you really want to change EEG name from '" + Params.EEGName +
                        "' to '" + newEEGName + "?\n\nThis change couldn't be UNDONE.",
                        "EEG Reporter",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);

                    if (res == System.Windows.Forms.DialogResult.Yes)
                    {
                        m_EegReportControl.EegReporter.DeleteReportFromDatabase(newEEGName);
                        bAllow = true;
                    }
                }
                else
                {
                    System.Windows.Forms.DialogResult res = System.Windows.Forms.MessageBox.Show(
                        "Do you really want to change EEG name from '" + Params.EEGName +
                        "' to '" + newEEGName + "'?\n\n",
                        "EEG Reporter",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                    if (res == System.Windows.Forms.DialogResult.Yes)
                    {
                        bAllow = true;
                    }
                }
            }
            else if (bReportExists)
            {
                System.Windows.Forms.DialogResult
                    res = System.Windows.Forms.MessageBox.Show(
                    "Report for exam with EEG name '" + newEEGName.Replace("'", "''") +
                    "' already exists in the database.\nDo you really want to create new EEG report with this name?\n\nThis change couldn't be UNDONE.",
                    "EEG Reporter",
                    System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                if (res == System.Windows.Forms.DialogResult.Yes)
                {
                    m_EegReportControl.EegReporter.DeleteReportFromDatabase(newEEGName);
                    bAllow = true;
                }
            }
            else
            {
                bAllow = true;
            }

            // An accepted name updates Params and the caption. A refused one puts the current name
            // back into the text box so the form and Params agree.
            if (bAllow)
            {
                Params.EEGName = newEEGName;
                m_EegReportControl.RefreshQuickSearchToolbarAndCaption();
            }
            else
            {
                FormID form = m_editorForm as FormID;
                form.TextEEG.Text = Params.EEGName;
            }

            return bAllow;
        }
    }
}
