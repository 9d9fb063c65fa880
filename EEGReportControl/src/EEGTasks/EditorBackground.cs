/*
 * Holds the background findings for one EEG report: three text values shown in combos and a
 * no-waking-EEG flag shown in a checkbox. LoadRecord reads them from tblBackground, either through
 * a new query or through the open transaction reader. It fills blank text with defaults and
 * archives the result. Insert and Update write the fields back, and the archive moves only when
 * the write succeeds. When a control changes, Compare copies its value into the matching field,
 * regenerates the report if the value differed, and marks the editor changed while the screen
 * differs from the archive. CreateEditor must run first, since Refresh, Compare, Store and
 * LoadListItems all cast m_wndEditor to the form.
 */
namespace EEGTasks
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.Windows.Forms;
    using EEGControls;
    using EEGReportControl;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class EditorBackground : TaskEditorImpl, IDocBackground
    {
        #region Fields
        /// <summary>
        /// Key into the reporter's Combos table; a full LoadListItems fills every combo name
        /// registered under it.
        /// </summary>
        private static string       s_FormName = "frmBackground";
        private static string[]     s_ComboNames  = new string[] {
                                                "cboBackgroundAmplitude",
                                                "cboBackgroundSymmetry",
                                                "cboBackgroundContinuity"
                                              };

        /// <summary>
        /// Defaults that SetDefaultValues puts into blank text findings and that Reset puts into
        /// all three; the flag has no default of its own and is false when no row is found.
        /// </summary>
        private static string c_BackgroundAmplitude    = "normal amplitude";
        private static string c_BackgroundSymmetry     = "symmetry";
        private static string c_BackgroundContinuity   = "continuous";

        private string m_FieldName = "Background";
        private string m_BackgroundAmplitude    = "";
        private string m_BackgroundSymmetry     = "";
        private string m_BackgroundContinuity   = "";
        /// <summary>
        /// Exposed as NoWakingEEG through IDocBackground; when it is true, the alpha editor's
        /// SetupEditor sets its Amount to "no" each time that editor is shown.
        /// </summary>
        private bool   m_NoWakingEEG            = false;

        /// <summary>
        /// Snapshot taken at the last load, reset or successful write; Undo restores it and
        /// CompareToArchived measures the screen against it.
        /// </summary>
        private string m_BackgroundAmplitudeArchived = "";
        private string m_BackgroundSymmetryArchived = "";
        private string m_BackgroundContinuityArchived = "";
        private bool   m_NoWakingEEGArchived = false;
        #endregion


        #region Properties
        public string Amplitude
        {
            get { return m_BackgroundAmplitude; }
            set { m_BackgroundAmplitude = value; }
        }
        public string Continuity
        {
            get { return m_BackgroundContinuity; }
            set { m_BackgroundContinuity = value; }
        }
        public string Symmetry
        {
            get { return m_BackgroundSymmetry; }
            set { m_BackgroundSymmetry = value; }
        }
        public bool NoWakingEEG
        {
            get { return m_NoWakingEEG; }
            set { m_NoWakingEEG = value; }
        }
        #endregion


        #region constructor
        public EditorBackground()
        {
            m_strName = "Background";
            m_NodeName = "EEGTasks.EditorBackground";
            m_TreeIndex = 2;
            // Prototype 2 is the ID the alpha editor passes to EditorByPrototypeID to find this
            // editor.
            m_PrototypeName = 2;
            m_tblArchive = "tblBackground";
        }
        #endregion

        #region TaskEditorImpl Members
        public override void Undo()
        {
            // Undo restores all four archived values, the flag included, and Refresh pushes them
            // to the form before the base undo runs.
            m_BackgroundAmplitude = m_BackgroundAmplitudeArchived;
            m_BackgroundSymmetry = m_BackgroundSymmetryArchived;
            m_BackgroundContinuity = m_BackgroundContinuityArchived;
            m_NoWakingEEG = m_NoWakingEEGArchived;

            Refresh();
            base.Undo();
        }
        public override void Reset()
        {
            // Reset sets only the three text findings to defaults; the flag keeps its current
            // value and is archived as it stands, so afterwards nothing counts as changed.
            m_BackgroundAmplitude    = c_BackgroundAmplitude;
            m_BackgroundSymmetry     = c_BackgroundSymmetry;
            m_BackgroundContinuity   = c_BackgroundContinuity;

            SaveItemsToArchived();

            Refresh();
            base.Reset();
        }
        public override void CreateEditor(EegReportControl eegReportControl)
        {
            // The form is assigned to m_wndEditor before LoadListItems runs, because that method
            // casts it; the icon is the first image in the form's list.
            FormBackground wndEditor = new FormBackground();
            wndEditor.Initialize(this);
            m_wndEditor = wndEditor;
            base.CreateEditor(eegReportControl);

            LoadListItems(s_FormName, "");

            m_Icon = (Bitmap)wndEditor.imageList1.Images[0];
        }
        public override bool ShowEditor()
        {
            return base.ShowEditor();
        }
        public override bool Compare(string name)
        {
            // While loading, control changes come from filling the form, so no field is updated
            // and the report is not rebuilt.
            if (m_IsLoading)
                return true;

            bool bIsRegenerate = false;
            FormBackground frmBackground = m_wndEditor as FormBackground;

            // Each case copies a control into its field only when the two differ; a name matching
            // no case changes no field, but the archive comparison below still runs.
            switch (name)
            {
                case "ComboBoxAmplitude":
                    if (frmBackground.ComboBoxAmplitude.DBCombo.Text != m_BackgroundAmplitude)
                    {
                        m_BackgroundAmplitude = frmBackground.ComboBoxAmplitude.DBCombo.Text;
                        bIsRegenerate = true;
                    }
                    break;
                case "ComboBoxContinuty":
                    if (frmBackground.ComboBoxContinuity.DBCombo.Text != m_BackgroundContinuity)
                    {
                        m_BackgroundContinuity = frmBackground.ComboBoxContinuity.DBCombo.Text;
                        bIsRegenerate = true;

                    }
                    break;
                case "ComboBoxSymmetry":
                    if (frmBackground.ComboBoxSymmetry.DBCombo.Text != m_BackgroundSymmetry)
                    {
                        m_BackgroundSymmetry = frmBackground.ComboBoxSymmetry.DBCombo.Text;
                        bIsRegenerate = true;
                    }
                    break;
                case "CheckBoxWaking":
                    if (frmBackground.CheckBoxWaking.Checked != m_NoWakingEEG)
                    {
                        m_NoWakingEEG = frmBackground.CheckBoxWaking.Checked;
                        bIsRegenerate = true;
                    }
                    break;
            }
            // The report is regenerated only when a field actually changed, so an event that
            // leaves a value as it was does not rebuild the document.
            if (bIsRegenerate)
                m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

            // bResult is true when the screen matches the archive, so SetChanged gets true only on
            // a difference; for example, ticking the waking box and then clearing it again returns
            // to an archived false and gives SetChanged(false).
            bool bResult = CompareToArchived();
            SetChanged(!bResult);
            return bResult;
        }

        private bool CompareToArchived()
        {
            FormBackground frm = m_wndEditor as FormBackground;

            // Reads the controls rather than the fields, so it reports the screen state even for a
            // control whose change was not copied into its field.
            bool bResult =   (frm.ComboBoxAmplitude.DBCombo.Text    == m_BackgroundAmplitudeArchived)
                          && (frm.ComboBoxSymmetry.DBCombo.Text     == m_BackgroundSymmetryArchived)
                          && (frm.ComboBoxContinuity.DBCombo.Text   == m_BackgroundContinuityArchived)
                          && (frm.CheckBoxWaking.Checked == m_NoWakingEEGArchived)
                          ;
            return bResult;
        }

        private void LoadListItems(string frmName, string cboName)
        {
            // The wait cursor is put back at the end only on a normal return; an exception during
            // a list load leaves it showing.
            Cursor.Current = Cursors.WaitCursor;

            FormBackground frmBackground = (FormBackground)m_wndEditor;
            IEditorsForm editorForm = (IEditorsForm)m_wndEditor;

            DBComboBox dbCombo = null;
            // An empty combo name means every combo registered for the form is loaded; otherwise
            // only the named combo is loaded. Names the form cannot resolve to a combo are
            // skipped.
            if (cboName == "")
            {
                foreach (string key in (m_EegReportControl.EegReporter.Combos[frmName] as SortedList).Keys)
                {
                    dbCombo = frmBackground.GetComboByCboName(key);
                    if (dbCombo != null)
                    {
                        // Each combo is wired to the reporter and the shared item table before
                        // LoadItems, with AppendToTable set.
                        dbCombo.EditorForm = editorForm;
                        dbCombo.EegReporter = m_EegReportControl.EegReporter;
                        dbCombo.AppendToTable = true;
                        dbCombo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
                        dbCombo.ComboItems = m_EegReportControl.EegReporter.Combos;
                        dbCombo.LoadItems(frmName, key);
                    }
                }
            }
            else
            {
                dbCombo = frmBackground.GetComboByCboName(cboName);
                if (dbCombo != null)
                {
                    dbCombo.EditorForm = editorForm;
                    dbCombo.EegReporter = m_EegReportControl.EegReporter;
                    dbCombo.AppendToTable = true;
                    dbCombo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
                    dbCombo.ComboItems = m_EegReportControl.EegReporter.Combos;
                    dbCombo.LoadItems(frmName, cboName);
                }
            }
            // The reload flag is cleared after either kind of load.
            ReloadLocationCombo = false;
            Cursor.Current = Cursors.Default;
        }
        #endregion TaskEditorImpl Members

        #region DBImpl Members

        protected override bool LoadRecord(string eegName)
        {
            // Returns false without a database or task array; otherwise the values come from a
            // query when no transaction is open, or from the transaction reader when one is.
            if (m_EegReportControl.EegReporter.Database == null || m_EegReportControl.TasksArray == null)
                return false;
            if (m_EegReportControl.TransactionEEG == null)
            {
                EEGDatabase.QueryImpl query = this.m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;

                query.Add("SELECT * FROM " + m_tblArchive);
                // Single quotes in the name are doubled, so O'Neil becomes O''Neil and stays
                // inside the SQL literal.
                query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
                query.Open();
                if (!query.EOF)
                {
                    m_BackgroundAmplitude = query.FieldByName(m_FieldName + "Amplitude");
                    m_BackgroundSymmetry = query.FieldByName(m_FieldName + "Symmetry");
                    m_BackgroundContinuity = query.FieldByName(m_FieldName + "Continuity");
                    // Boolean.Parse accepts only the text True or False, in any case, and throws
                    // on anything else.
                    Boolean bNoWakingEEG = Boolean.Parse(query.FieldByName("NoWakingEEG"));
                    m_NoWakingEEG = bNoWakingEEG;
                }
                else
                {
                    // No matching row leaves the text blank and the flag false; SetDefaultValues
                    // then fills the text.
                    m_BackgroundAmplitude = "";
                    m_BackgroundSymmetry = "";
                    m_BackgroundContinuity = "";
                    m_NoWakingEEG = false;
                }
                query.Close();
            }
            else
            {
                if (m_EegReportControl.TransactionEEG.GetData())
                {
                    m_BackgroundAmplitude = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amplitude");
                    m_BackgroundSymmetry = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Symmetry");
                    m_BackgroundContinuity = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Continuity");
                    m_NoWakingEEG = m_EegReportControl.TransactionEEG.BoolByName("NoWakingEEG");
                }
                else
                {
                    m_BackgroundAmplitude = "";
                    m_BackgroundSymmetry = "";
                    m_BackgroundContinuity = "";
                    m_NoWakingEEG = false;
                }
                // The reader is closed whether or not GetData returned a row.
                m_EegReportControl.TransactionEEG.CloseReader();
            }
            // Blanks are filled before archiving, so a fresh report starts as unchanged against
            // its defaults.
            SetDefaultValues();
            SaveItemsToArchived();
            return true;
        }

        protected override bool LoadRecordFromClient()
        {
            // Keeps whatever values are already in the fields, fills blank text with defaults and
            // archives the result; it returns false only when there is no task array.
            if (m_EegReportControl.TasksArray == null)
                return false;
            SetDefaultValues();
            SetDefaultValues();
            SaveItemsToArchived();
            return true;
        }

        protected override void SetDefaultValues()
        {
            if (m_BackgroundAmplitude == "")
                m_BackgroundAmplitude = c_BackgroundAmplitude;
            if (m_BackgroundSymmetry == "")
                m_BackgroundSymmetry = c_BackgroundSymmetry;
            if (m_BackgroundContinuity == "")
                m_BackgroundContinuity = c_BackgroundContinuity;
        }

        private static string Quote(string value)
        {
            // Doubles each single quote, so it's becomes it''s; null is returned as it is, and
            // when concatenated into the SQL it gives an empty literal ''.
            return value == null ? value : value.Replace("'", "''");
        }

        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // Only a null key field name falls back to the reporter's default key column; an empty
            // string is used as given.
            string keyName = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
            bool bResult = false;

            if (m_EegReportControl.TransactionEEG == null)
            {
                EEGDatabase.QueryImpl query = this.m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;
                query.Add("INSERT INTO " + tableName + " (" + keyName);

                query.Add(", BackgroundAmplitude");

                query.Add(", BackgroundSymmetry, BackgroundContinuity, NoWakingEEG, DateModified)");
                query.Add("VALUES('" + eegName.Replace("'", "''") + "'");

                query.Add(", '" + Quote(m_BackgroundAmplitude) + "'");
                query.Add(", '" + Quote(m_BackgroundSymmetry) + "'");
                query.Add(", '" + Quote(m_BackgroundContinuity) + "'");
                // The flag goes in unquoted as the text True or False produced by bool.ToString.
                query.Add(", " + m_NoWakingEEG.ToString());

                // The timestamp is written in the current culture's date format.
                query.Add(", '" + System.DateTime.Now + "')");

                bResult = query.ExecSQL();
                query.Close();
            }
            else
            {
                System.DateTime now = System.DateTime.Now;
                m_EegReportControl.TransactionEEG.CommandText = "INSERT INTO " + tableName + " (" + keyName
                    + ", BackgroundAmplitude, BackgroundSymmetry, BackgroundContinuity, NoWakingEEG, DateModified)"
                    + "VALUES('" + eegName.Replace("'", "''") + "', '" + Quote(m_BackgroundAmplitude) + "', '"
                     + Quote(m_BackgroundSymmetry) + "', '" + Quote(m_BackgroundContinuity) + "', " + m_NoWakingEEG.ToString()
                     + ", #" + now + "#);";

                Exception exc = null;
                // Success needs a positive count of affected rows; the exception slot is not
                // examined here.
                int numberUpdated = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exc);
                if (numberUpdated > 0)
                    bResult = true;
            }

            // The archive moves to the written values only after success, so a failed save keeps
            // showing as changed.
            if (bResult)
                SaveItemsToArchived();

            return bResult;
        }

        protected override bool Update(string tblName, string keyFieldName, string eegName)
        {
            bool bResult = false;
            if (m_EegReportControl.TransactionEEG == null)
            {
                EEGDatabase.QueryImpl query = this.m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;
                query.Add("UPDATE " + tblName + " SET");

                query.Add("  BackgroundAmplitude='" + Quote(m_BackgroundAmplitude) + "'");

                query.Add(", BackgroundSymmetry='" + Quote(m_BackgroundSymmetry) + "'");
                query.Add(", BackgroundContinuity='" + Quote(m_BackgroundContinuity) + "'");
                query.Add(", NoWakingEEG=" + m_NoWakingEEG.ToString());
                query.Add(", DateModified=#" + System.DateTime.Now + "#");
                // Unlike Insert, a null or empty key field name falls back to the reporter's
                // default key column.
                if (keyFieldName != null && keyFieldName != "")
                    query.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
                else
                    query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");

                bResult = query.ExecSQL();
                query.Close();
            }
            else
            {
                System.DateTime now = System.DateTime.Now;

                m_EegReportControl.TransactionEEG.CommandText = "UPDATE " + tblName
                    + " SET  BackgroundAmplitude='" + Quote(m_BackgroundAmplitude) + "'"
                    + ", BackgroundSymmetry='" + Quote(m_BackgroundSymmetry) + "'"
                    + ", BackgroundContinuity='" + Quote(m_BackgroundContinuity) + "'"
                    + ", NoWakingEEG=" + m_NoWakingEEG.ToString()
                    + ", DateModified=#" + now + "#";
                // The WHERE clause carries the closing semicolon of the transaction command.
                if (keyFieldName != null && keyFieldName != "")
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                else
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

                Exception exc = null;
                int numberUpdated = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exc);
                if (numberUpdated > 0)
                    bResult = true;
            }

            if (bResult)
                SaveItemsToArchived();
            return bResult;
        }
        #endregion DBImpl Members


        #region ITaskEditor Members
        public override void Refresh()
        {
            FormBackground frmBackground = (FormBackground)m_wndEditor;

            // This is the only place the fields are pushed into the controls; it needs the form
            // that CreateEditor created.
            frmBackground.ComboBoxAmplitude.DBCombo.Text    = m_BackgroundAmplitude;
            frmBackground.ComboBoxSymmetry.DBCombo.Text     = m_BackgroundSymmetry;
            frmBackground.ComboBoxContinuity.DBCombo.Text   = m_BackgroundContinuity;
            frmBackground.CheckBoxWaking.Checked            = m_NoWakingEEG;
            m_wndEditor.Invalidate();
        }
        public override bool Store()
        {
            FormBackground frmBackground = (FormBackground)m_wndEditor;
            // Store pulls every control, the waking checkbox included, back into the fields before
            // the base save, so the values written are the ones on screen.
            m_BackgroundAmplitude   = frmBackground.ComboBoxAmplitude.DBCombo.Text;
            m_BackgroundSymmetry    = frmBackground.ComboBoxSymmetry.DBCombo.Text;
            m_BackgroundContinuity  = frmBackground.ComboBoxContinuity.DBCombo.Text;
            m_NoWakingEEG           = frmBackground.CheckBoxWaking.Checked;
            base.Store();
            return true;
        }
        #endregion

        #region Helpers
        private void SaveItemsToArchived()
        {
            // Called after a load, a reset and a successful insert or update; these are the points
            // the editor counts as unchanged from.
            m_BackgroundAmplitudeArchived = m_BackgroundAmplitude;
            m_BackgroundSymmetryArchived = m_BackgroundSymmetry;
            m_BackgroundContinuityArchived = m_BackgroundContinuity;
            m_NoWakingEEGArchived = m_NoWakingEEG;
        }
        #endregion
    }
}
