/*
 * Manages one "focal slow" sample of an EEG report: five string values (amount, amplitude,
 * laterality, location, duration) that mirror five combo boxes on a FormFocalSlow editor, plus a
 * second "archived" set holding the last loaded or saved values. CreateEditor builds the form and
 * fills the combo lists from the reporter's combo tables, while later samples get a numeric suffix
 * on their name, archive table and column prefix. Combo changes reach Compare, which copies the
 * new text into its field, regenerates the report and flags the task as changed whenever any combo
 * differs from the archived set. LoadRecord reads one row either through a new query or through
 * the shared TransactionEEG reader, and Insert and Update write the same five columns plus a
 * timestamp by the same two routes. After a load or a successful save the current values are
 * copied into the archived set, so the editor then compares as unchanged; Refresh pushes the
 * fields into the combos and Store pulls them back.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using EEGControls;
using EEGDatabase;
using EEGReportControl;





namespace EEGTasks
{
	/// <summary>
	/// Each instance is one sample of the task; the sample number decides which table and which
	/// column names it reads and writes.
	/// </summary>
	public class EditorFocalSlow:  TaskEditorImpl, IDocFocalSlow
    {
        public EditorFocalSlow()
		{
            m_strName = "Focal Slow";         							// task name.
            m_NSamplesMax = 3;                							// maximum number of samples for this task.
            m_TreeIndex = 6;                   							// index into treeview for this task type.

            m_NodeName = "EEGTasks.EditorFocalSlow";        			// for finding myself in the tree view control (.idoc files).
            m_PrototypeName = 6;                                        // value of m_Prototype in TTasksArray.

            m_tblArchive = "tblFocalSlow";                               // name of the table that holds archived results from this task.
            HasLocationCombo = true;

        }

        /// <summary>
        /// Drops every edit made since the last load or successful save by restoring all five
        /// fields from their archived copies, then shows them in the combos before the base class
        /// runs its own undo.
        /// </summary>
        public override void Undo()
        {
            m_Amount = m_AmountArchived;
            m_Amplitude = m_AmplitudeArchived;
            m_Laterality = m_LateralityArchived;
            m_Location = m_LocationArchived;
            m_Duration = m_DurationArchived;
            Refresh();
            base.Undo();
        }

        /// <summary>
        /// Only Amount is reset (to "none") and re-archived; the other four fields and their
        /// archived copies keep whatever they held, while the record is still marked empty.
        /// </summary>
        public override void Reset()
        {
            m_Amount = EditorFocalSlow.c_Amount;
            m_IsEmptyRecord = true;
            m_AmountArchived = m_Amount;

            Refresh();
            base.Reset();
        }

        #region accessors

        /// <summary>
        /// These accessors only change the stored value; the combos show it only after Refresh is
        /// called.
        /// </summary>
        public string Amount
        {
            get { return m_Amount; }
            set { m_Amount = value; }
        }

        public string Amplitude
        {
            get { return m_Amplitude; }
            set { m_Amplitude = value; }
        }
        public string Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }
        public string Laterality
        {
            get { return m_Laterality; }
            set { m_Laterality = value; }
        }
        public string Location
        {
            get { return m_Location; }
            set { m_Location = value; }
        }
        #endregion accessors


        /// <summary>
        /// The form is initialized with this task and stored as the editor before the base class
        /// runs, and the sample suffix is applied only after that call returns.
        /// </summary>
        public override void CreateEditor(EegReportControl eegReportControl)
        {
            FormFocalSlow	frmEdit		= new FormFocalSlow();

            frmEdit.Initialize(this);

            m_wndEditor = frmEdit;

            base.CreateEditor(eegReportControl);

            // If sample index is NOT sample #1, add suffix to name. 
            // This assures a unique name and archive table.
            if (Sample != 0)
            {
                // For Sample 2 this yields the name "Focal Slow 2", the table "tblFocalSlow2" and
                // the column prefix "FocalSlow2", so LoadRecord, Insert and Update use separate
                // storage for each sample; Sample 0 keeps the plain names.
                string nameSuffix = Sample.ToString();
                m_strName += " " + nameSuffix;
                m_tblArchive += nameSuffix;
                m_FieldName += nameSuffix;

                frmEdit.LabelFocalSlow.Text = m_strName;
            }

            // Pass the editor a list of items generated from the STC file.
            LoadListItems((string)s_FormName, "", "");  

            // The first image in the form's image list becomes the task's icon.
            m_Icon		= (Bitmap) frmEdit.imageList1.Images[0];
        }

        /// <summary>
        /// When the location list has been flagged as stale, the reporter reloads that list and
        /// only the location combo is refilled, keeping the current Location as its selected value,
        /// before the form is shown.
        /// </summary>
        public override bool ShowEditor()
        {
            // Has the refresh to the Location Combo been dumped?
            if (ReloadLocationCombo)
            {
                m_EegReportControl.EegReporter.LoadComboItems((string) s_FormName, (string) s_ComboNames[s_LocationComboIndex]);
                LoadListItems((string) s_FormName, (string) s_ComboNames[s_LocationComboIndex], Location);
                Refresh();
            }

            return base.ShowEditor();
        }


        /// <summary>
        /// Called with the name of the combo that changed; while a record is loading it returns
        /// true at once, so combo text set during loading neither rewrites a field nor regenerates
        /// the report.
        /// </summary>
        public override bool Compare(string name)
        {
            if (m_IsLoading)
                return true;

            bool changed = false;

            FormFocalSlow frmEdit = m_wndEditor as FormFocalSlow;

            // An unknown name changes no field, but the archived comparison below still runs and
            // sets the changed flag.
            switch (name)
            {
                case "ComboBoxAmount":
                    if (frmEdit.ComboBoxAmount.DBCombo.Text != m_Amount)
                    {
                        m_Amount = frmEdit.ComboBoxAmount.DBCombo.Text;
                        changed = true;
                    }
                    break;
                case "ComboBoxAmplitude":
                    if (frmEdit.ComboBoxAmplitude.DBCombo.Text != m_Amplitude)
                    {
                        m_Amplitude = frmEdit.ComboBoxAmplitude.DBCombo.Text;
                        changed = true;
                    }
                    break;
                case "ComboBoxLaterality":
                    if (frmEdit.ComboBoxLaterality.DBCombo.Text != m_Laterality)
                    {
                        m_Laterality = frmEdit.ComboBoxLaterality.DBCombo.Text;
                        changed = true;
                    }
                    break;
                case "ComboBoxLocation":
                    if (frmEdit.ComboBoxLocation.DBCombo.Text != m_Location)
                    {
                        m_Location = frmEdit.ComboBoxLocation.DBCombo.Text;
                        changed = true;
                    }
                    break;

                case "ComboBoxDuration" :
                    if( frmEdit.ComboBoxDuration.DBCombo.Text != m_Duration) {
                        m_Duration = frmEdit.ComboBoxDuration.DBCombo.Text;
                        changed = true;
                    }
                    break;
            }

            // The report is regenerated only when a field value actually changed, not on every
            // call.
            if (changed)
                m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

            // The return value is true when every combo still matches the archived values, and the
            // changed flag is set to the opposite.
            bool compare = CompareToArchived();
            SetChanged(!compare);
            return compare;
        }


        /// <summary>
        /// Reads the combo text rather than the fields, so an edit in any of the five combos counts
        /// even if Compare has not yet been called for that combo.
        /// </summary>
        private bool CompareToArchived()
        {
            FormFocalSlow frmEdit = m_wndEditor as FormFocalSlow;

            if (frmEdit.ComboBoxAmount.DBCombo.Text != m_AmountArchived
                || frmEdit.ComboBoxAmplitude.DBCombo.Text != m_AmplitudeArchived
                || frmEdit.ComboBoxLaterality.DBCombo.Text != m_LateralityArchived
                || frmEdit.ComboBoxLocation.DBCombo.Text != m_LocationArchived
                || frmEdit.ComboBoxDuration.DBCombo.Text != m_DurationArchived)
                return false;

            return true;
        }

        /// <summary>
        /// An empty cboName refills every combo listed for the form in the reporter's Combos table;
        /// a name refills just that combo and selects cboValue in it.
        /// </summary>
        private void LoadListItems(string frmName, string cboName, string cboValue)
        {
            Cursor.Current = Cursors.WaitCursor;

            FormFocalSlow frmEdit = (FormFocalSlow)m_wndEditor;
            IEditorsForm editorForm = (IEditorsForm) m_wndEditor;

            if (cboName == "")							// load them all
			{
			    foreach(string key in ((SortedList) this.m_EegReportControl.EegReporter.Combos[frmName]).Keys) 
                {
					// Keys that have no matching combo on the form return null and are skipped.
					DBComboBox cbo = frmEdit.GetComboByCboName(key);
					
					if(cbo != null) 
                    {
						cbo.EditorForm			= editorForm;
                        cbo.EegReporter		    = m_EegReportControl.EegReporter;
                        cbo.AppendToTable		= true;
                        cbo.AddComboItem		= m_EegReportControl.EegReporter.AddComboItem;
                        cbo.ComboItems 			= m_EegReportControl.EegReporter.Combos;

                        // load all of the combo list items
						cbo.LoadItems((string) frmName, key);
					}
				}
                // After a full load the location list is current, so the pending reload flag is
                // cleared.
                ReloadLocationCombo = false;
			}
			else											// load only one
			{
				DBComboBox cbo = (DBComboBox) frmEdit.GetComboByCboName(cboName);

				if(cbo != null) 
                {
					cbo.EditorForm			= editorForm;
                    cbo.EegReporter		    = this.m_EegReportControl.EegReporter;
                    cbo.AppendToTable		= true;
                    cbo.AddComboItem		= this.m_EegReportControl.EegReporter.AddComboItem;
                    cbo.ComboItems 			= this.m_EegReportControl.EegReporter.Combos;

                    //  load all of the items in the combo list
                    cbo.LoadItems((string) frmName, cboName, cboValue);
                    // A single reload clears the flag only when it was the location combo that was
                    // refilled.
                    if (cboName == s_ComboNames[s_LocationComboIndex])
                        ReloadLocationCombo = false;
				}
			}

            Cursor.Current = Cursors.Default;
        }


        protected override bool LoadRecord(string eegName)
        {
	        // Without a database or a tasks array nothing is read and the current values are left
	        // untouched.
	        if (m_EegReportControl.EegReporter.Database == null || m_EegReportControl.TasksArray == null)
		        return false;

            // If the transaction is null, create a query to get the data. 
            // ELSE get the values from the level 1 reader.
            if (m_EegReportControl.TransactionEEG == null)
            {
                QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
                if (qry == null)
                    return false;

                qry.Add("SELECT * FROM " + m_tblArchive);
                // The record key is matched against the default key column, with single quotes in
                // the name doubled so they stay inside the SQL string literal.
                qry.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");

                qry.Open();

                // Only the first matching row is read; when there is none, all five fields become
                // empty strings.
                if (!qry.EOF)
                {
                    m_Amount = qry.FieldByName(m_FieldName + "Amount");
                    m_Amplitude = qry.FieldByName(m_FieldName + "Amplitude");
                    m_Laterality = qry.FieldByName(m_FieldName + "Laterality");
                    m_Location = qry.FieldByName(m_FieldName + "Location");
                    m_Duration = qry.FieldByName(m_FieldName + "Duration");
                }
                else
                {
                    m_Amount       = "";
                    m_Amplitude    = "";
                    m_Laterality   = "" ;
                    m_Location     = "";
                    m_Duration     = "";
                }
                qry.Close();
            }
            else
            {
                // When the shared reader returns no data the fields are blanked, and the reader is
                // closed in both cases.
                if (m_EegReportControl.TransactionEEG.GetData())
                {
                    m_Amount = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amount");
                    m_Amplitude = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amplitude");
                    m_Duration = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Duration");
                    m_Laterality = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Laterality");
                    m_Location = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Location");
                }
                else
                {
                    m_Amount = "";
                    m_Amplitude = "";
                    m_Duration = "";
                    m_Laterality = "";
                    m_Location = "";
                }
                m_EegReportControl.TransactionEEG.CloseReader();
            }

            // Set whether this EEG has been deleted or not.
            SetEmptyRecord();
            // A record not found in the archive counts as empty even when values were read.
            m_IsEmptyRecord = m_EegReportControl.TasksArray.NotInArchive || m_IsEmptyRecord;

            // Amount is defaulted to "none" before the values are archived, so a combo showing
            // "none" later compares as unchanged.
            SetDefaultValues();
            SaveItemsToArchived();
	        return true;
        }

        /// <summary>
        /// Reads nothing from a data source: it keeps the values already held, defaults Amount and
        /// archives them as the new baseline.
        /// </summary>
        protected override bool LoadRecordFromClient()
        {
            if (m_EegReportControl.TasksArray == null)
                return false;

            SetDefaultValues();

            SetDefaultValues();
            SaveItemsToArchived();
            return true;
        }

        /// <summary>
        /// The record is empty when Amount is "" or "none" and the other four fields are "". For
        /// example, Amount "none" with everything else blank returns true, while the same Amount
        /// with any non-blank Duration returns false.
        /// </summary>
        private bool SetEmptyRecord()
        {
            m_IsEmptyRecord = false;

            if (m_Amount != "" && m_Amount != c_Amount)
                return false;
            if (m_Amplitude != "")
                return false;
            if (m_Laterality != "")
                return false;
            if (m_Location != "")
                return false;
            if (m_Duration != "")
                return false;

            m_IsEmptyRecord = true;
            return true;
        }

        private void SaveItemsToArchived()
        {
            m_AmountArchived     = m_Amount;
            m_AmplitudeArchived  = m_Amplitude;
            m_LateralityArchived = m_Laterality;
            m_LocationArchived   = m_Location;
            m_DurationArchived   = m_Duration;
        }

        /// <summary>
        /// Amount is the only field that gets a default; the others may stay blank.
        /// </summary>
        protected override void SetDefaultValues()
        {
            if (m_Amount == "")
                m_Amount = c_Amount;
        }

        /// <summary>
        /// Clears four fields but leaves Amount and every archived copy unchanged, so after Refresh
        /// the editor compares as changed whenever any of the cleared values was non-blank.
        /// </summary>
        public void ResetToDefaults()
        {
            
            Amplitude = "";
            Duration = "";
            Laterality = "";
            Location = "";
            
            Refresh();
        }

        /// <summary>
        /// A null value is written as an empty string, and each single quote is doubled, so a'b
        /// becomes a''b.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        //--------------------------------------------------------------------
        // FUNCTION: Insert
        //
        // PURPOSE:  Inserts a new record when this task is saved.
        //--------------------------------------------------------------------
        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // A null or empty key field name falls back to the default key column.
            string eegFieldOrEmu = string.IsNullOrEmpty(keyFieldName) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
            
            // Without a shared transaction a separate query runs the insert; with one, the
            // statement is run through the transaction's command.
            bool rtn = false;

            if( m_EegReportControl.TransactionEEG == null) {
                QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
                if (qry == null)
                    return false;

                qry.Add("INSERT INTO " + tableName + " (" + eegFieldOrEmu);
                qry.Add(", " + m_FieldName + "Amount");
                qry.Add(", " + m_FieldName + "Amplitude");
                qry.Add(", " + m_FieldName + "Laterality");
                qry.Add(", " + m_FieldName + "Location");
                qry.Add(", " + m_FieldName + "Duration");
                qry.Add(", DateModified)");
                qry.Add("VALUES('" + eegName.Replace("'", "''") + "'");
                qry.Add(", '" + SqlEscape(m_Amount) + "'");
                qry.Add(", '" + SqlEscape(m_Amplitude) + "'");
                qry.Add(", '" + SqlEscape(m_Laterality) + "'");
                qry.Add(", '" + SqlEscape(m_Location) + "'");
                qry.Add(", '" + SqlEscape(m_Duration) + "'");
                // The current local time is wrapped in # delimiters as a date literal, in the
                // format given by DateTime's default string conversion.
                qry.Add(", #" + DateTime.Now + "#)");

                rtn = qry.ExecSQL();
                qry.Close();
            }
            else {
                DateTime now = DateTime.Now;
                m_EegReportControl.TransactionEEG.CommandText =
                    "INSERT INTO " + tableName + " (" + eegFieldOrEmu + ", " + m_FieldName + 
                    "Amount, " + m_FieldName + "Amplitude, " + m_FieldName + "Laterality, " + m_FieldName + "Location, " + m_FieldName + "Duration, DateModified)"
                    + "VALUES('" + eegName.Replace("'", "''") + "', '" + SqlEscape(m_Amount) + "', '" + SqlEscape(m_Amplitude) + "', '" + SqlEscape(m_Laterality) + "', '"
                    + SqlEscape(m_Location) + "', '" + SqlEscape(m_Duration) + "', #" + now + "#);";

                Exception exception = null;
                // Success means the command reported at least one affected row.
                int rc = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
                if( rc > 0 ) {
                    rtn = true;
                }
            }            
                
            // Values are archived only after a successful write, so a failed save leaves the
            // editor still marked as changed.
            if (rtn)
                SaveItemsToArchived();
            
            return rtn;
        }

        //-----------------------------------------------------------------
        // FUNCTION: Update
        //
        // PURPOSE:  Updates a the existing record in the database.
        //-----------------------------------------------------------------
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            // Uses the same two routes as Insert; the key column falls back to the default
            // EEG_or_EMU column when keyFieldName is null or empty.
            bool rtn = false;

            if (m_EegReportControl.TransactionEEG == null)
            {
                QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
                if (qry == null)
                    return false;

                qry.Add("UPDATE " + tableName + " SET");
                qry.Add("  " + m_FieldName + "Amount='" + SqlEscape(m_Amount) + "'");
                qry.Add(", " + m_FieldName + "Amplitude='" + SqlEscape(m_Amplitude) + "'");
                qry.Add(", " + m_FieldName + "Laterality='" + SqlEscape(m_Laterality) + "'");
                qry.Add(", " + m_FieldName + "Location='" + SqlEscape(m_Location) + "'");
                qry.Add(", " + m_FieldName + "Duration='" + SqlEscape(m_Duration) + "'");
                qry.Add(", DateModified=#" + DateTime.Now + "#"); 

                if (keyFieldName != null && keyFieldName != "")
                {
                    qry.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
                }
                else
                {
                    qry.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + 
                        eegName.Replace("'", "''") + "'");
                }

                // The query route takes success from ExecSQL's result, while the transaction route
                // below requires a positive row count.
                rtn = qry.ExecSQL();
                qry.Close();
            }
            else {
                DateTime now = DateTime.Now;
                // The SET clause names every column, so its order here, unlike the query route's,
                // has no effect on the stored values.
                m_EegReportControl.TransactionEEG.CommandText =
                    "UPDATE " + tableName + " SET  " + m_FieldName + "Amount='" + SqlEscape(m_Amount) + "', "
                    + m_FieldName + "Amplitude='" + SqlEscape(m_Amplitude) + "', " + m_FieldName + "Duration='" + SqlEscape(m_Duration)
                    + "', " + m_FieldName + "Laterality='" + SqlEscape(m_Laterality) + "', " + m_FieldName + "Location='" + SqlEscape(m_Location) + "', DateModified=#"
                    + now + "#";

                if (keyFieldName != null && keyFieldName != "")
                {
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                }
                else {
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" +
                        eegName.Replace("'", "''") + "';";
                }

                Exception exception = null;
                int rc = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
                // A key that matches no row affects zero rows and is reported as a failure, so
                // nothing is archived.
                if (rc > 0)
                {
                    rtn = true;
                }
            }

            if (rtn)
                SaveItemsToArchived();

                return rtn;

        }

        //---------------------------------------------------
        // FUNCTION: Refresh
        //
        // PURPOSE:  Refreshes the editor contents from the data values.
        //---------------------------------------------------
        public override void Refresh()
        {
            // Pushes all five fields into their combos and then repaints the editor.
            FormFocalSlow frmEdit = (FormFocalSlow)m_wndEditor;

            frmEdit.ComboBoxAmount.DBCombo.Text = Amount;
            frmEdit.ComboBoxAmplitude.DBCombo.Text = Amplitude;
            frmEdit.ComboBoxLaterality.DBCombo.Text = Laterality;
            frmEdit.ComboBoxLocation.DBCombo.Text = Location;
            frmEdit.ComboBoxDuration.DBCombo.Text = Duration;
            m_wndEditor.Invalidate();
        }

        //-------------------------------------------------------------
        //  FUNCTION: Store
        //
        // PURPOSE:  Gets editor members and saves them to data members.
        //-------------------------------------------------------------
        public override bool Store()
        {
            // The reverse of Refresh: combo text is copied into the fields before the base class
            // stores, and the method always returns true.
            FormFocalSlow frmEdit = (FormFocalSlow)m_wndEditor;

            Amount = frmEdit.ComboBoxAmount.DBCombo.Text;
            Amplitude = frmEdit.ComboBoxAmplitude.DBCombo.Text;
            Laterality = frmEdit.ComboBoxLaterality.DBCombo.Text;
            Location = frmEdit.ComboBoxLocation.DBCombo.Text;
            Duration = frmEdit.ComboBoxDuration.DBCombo.Text;
             
            base.Store();
            
            return true;
        }

        /// <summary>
        /// These names are shared by every sample and are used as keys into the reporter's combo
        /// tables.
        /// </summary>
        static string s_FormName = "frmFocalSlow";
        static string[] s_ComboNames = { 
                "cboFocalSlowAmount",
                "cboFocalSlowAmplitude",
                "cboFocalSlowDuration",
                "cboFocalSlowLaterality",
                "cboFocalSlowLocation" };

        /// <summary>
        /// Indexes "cboFocalSlowLocation" in s_ComboNames and must be changed if that array is
        /// reordered.
        /// </summary>
        static int s_LocationComboIndex = 4;

        /// <summary>
        /// Prefix for column names, as in "FocalSlow" + "Amount"; CreateEditor appends the sample
        /// number for later samples.
        /// </summary>
        string m_FieldName                  = "FocalSlow";
        /// <summary>
        /// Default Amount; SetEmptyRecord treats it the same as a blank Amount.
        /// </summary>
        const string c_Amount               = "none";
        string m_Amount                     = "";
        string m_Amplitude                  = "";
        string m_Laterality                 = "";
        string m_Location                   = "";
        string m_Duration                   = "";


        /// <summary>
        /// The baseline from the last load or successful save, used by CompareToArchived and
        /// restored by Undo.
        /// </summary>
        string m_AmountArchived             = "";
        string m_AmplitudeArchived          = "";
        string m_LateralityArchived         = "";
        string m_LocationArchived           = "";
        string m_DurationArchived           = "";

	}
}
