/*
 * Holds the four seizure descriptors (amount, character, laterality, location) of one EEG report
 * task and mirrors them into the combo boxes of its editor form. It also reads and writes them to
 * a database table. The values exist in three places: the working fields, an archived snapshot,
 * and the form's combo text. Refresh pushes fields to the form, Store pulls them back, and Compare
 * pulls one combo and then checks the whole form against the snapshot to set the changed flag.
 * Loading and saving go either through a fresh query or through the report control's open
 * transaction, and each successful load or save retakes the snapshot.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using EEGReportControl;

namespace EEGTasks
{
    public class EditorSeizures : TaskEditorImpl, IDocSeizures
    {
        /// <summary>
        /// Column-name prefix for the database fields. CreateEditor appends the sample number, so
        /// with Sample 2 this becomes "Seizures2" and the amount column read and written is
        /// "Seizures2Amount".
        /// </summary>
        private string m_FieldName = "Seizures";
        private static string s_FormName = "frmSeizures";
        /// <summary>
        /// Names of the form's combo boxes as registered with the reporter. The entry at
        /// s_LocationComboIndex (3) is the location combo, which ShowEditor can reload on its own.
        /// </summary>
        private static string[] s_ComboNames = {"cboSeizuresAmount", "cboSeizuresCharacter",
                                                   "cboSeizuresLaterality", "cboSeizuresLocation"};
        private static int s_LocationComboIndex = 3;

        /// <summary>
        /// Working values. Refresh shows them on the form, while Store and Compare copy them back
        /// from it.
        /// </summary>
        private string m_Amount = "";
        private string m_Character = "";
        private string m_Laterality = "";
        private string m_Location = "";

        /// <summary>
        /// Snapshot of the values last loaded or saved. Undo restores from it and CompareToArchived
        /// measures the form against it.
        /// </summary>
        private string m_AmountArchived = "";
        private string m_CharacterArchived = "";
        private string m_LateralityArchived = "";
        private string m_LocationArchived = "";

        /// <summary>
        /// Amount used when none is stored. SetEmptyRecord treats it the same as an empty amount.
        /// </summary>
        private static string c_Amount = "none";

      // public methods

        public EditorSeizures()
        {
            // These are the unsuffixed name and table. CreateEditor extends them per sample.
            m_strName = "Seizures";
            m_NSamplesMax = 3;
            m_TreeIndex = 8;
            m_NodeName = "EEGTasks.EditorSeizures";
            m_PrototypeName = 8;
            m_tblArchive = "tblSeizures";
            HasLocationCombo = true;
        }

        public override void Undo()
        {
            // Restores all four values from the snapshot and shows them on the form before the
            // base class runs its own undo.
            m_Amount = m_AmountArchived;
            m_Character = m_CharacterArchived;
            m_Laterality = m_LateralityArchived;
            m_Location = m_LocationArchived;
            Refresh();
            base.Undo();
        }

        public override void Reset()
        {
            // Only the amount and its snapshot are set here. The other three fields and their
            // snapshots keep whatever they held.
            m_Amount = c_Amount;
            m_IsEmptyRecord = true;

            m_AmountArchived = m_Amount;

            Refresh();

            base.Reset();
        }

        /// <summary>
        /// These setters change only the fields, not the form. The combos show the new values after
        /// Refresh, as ResetToDefaults does.
        /// </summary>
        public string Amount
        {
            get { return m_Amount; }
            set { m_Amount = value; }
        }

        public string Character
        {
            get { return m_Character; }
            set { m_Character = value; }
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

        /// <summary>
        /// Builds the form and stores it in m_wndEditor. It must run before Refresh, Store, Compare
        /// or LoadListItems, because all of them cast m_wndEditor to FormSeizures.
        /// </summary>
        public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
        {
      // create the editor
            FormSeizures editor = new FormSeizures();
            editor.Initialize(this);
      // some of the fields need to be prefixed because they're distinct for each
      // sample task.
            m_wndEditor = editor;
            base.CreateEditor(eegReportControl);
            // Sample 0 keeps the base names. For Sample 2 the name becomes "Seizures 2" (with a
            // space), the table "tblSeizures2", and the column prefix "Seizures2".
            if (Sample != 0)
            {
                string strNum = Sample.ToString();
                m_strName += " " + strNum;
                m_tblArchive += strNum;
                m_FieldName += strNum;
        // update the group box caption
                editor.LabelSeizures.Text = m_strName;
            }
    // load the combo boxes and initialize the form fields
            LoadListItems(s_FormName, "", "");
    // replace the default icons
            m_Icon = (System.Drawing.Bitmap)editor.imageList1.Images[0];
        }

        /// <summary>
        /// When ReloadLocationCombo is set, the reporter reloads the location items and the current
        /// Location is passed in so the combo can keep it. LoadListItems then clears the flag and
        /// Refresh redraws the form.
        /// </summary>
        public override bool ShowEditor()
        {
      // if there can only be one location combo, force a reload
            if (ReloadLocationCombo)
            {
                m_EegReportControl.EegReporter.LoadComboItems(s_FormName, s_ComboNames[s_LocationComboIndex]);
                LoadListItems(s_FormName, s_ComboNames[s_LocationComboIndex], Location);
                Refresh();
            }
            return base.ShowEditor();
        }

        /// <summary>
        /// Called with the name of a combo control. While loading it returns true (unchanged)
        /// without touching any state.
        /// </summary>
        public override bool Compare(string name)
        {
            if (m_IsLoading)
            {
                return true;
            }

            bool allOk = false;
            FormSeizures editor = (FormSeizures)m_wndEditor;

      // first compare the form fields to the stored fields
      // then compare the stored fields to the archived fields
            switch (name)
            {
                case "ComboBoxAmount":
                    if (editor.ComboBoxAmount.DBCombo.Text != m_Amount)
        {
            m_Amount = editor.ComboBoxAmount.DBCombo.Text;
                        allOk = true;
        }
                    break;
                case "ComboBoxLaterality":
          if (editor.ComboBoxLaterality.DBCombo.Text != m_Laterality)
                    {
            m_Laterality = editor.ComboBoxLaterality.DBCombo.Text;
                        allOk = true;
                    }
                    break;
                case "ComboBoxLocation":
                    if (editor.ComboBoxLocation.DBCombo.Text != m_Location)
                    {
            m_Location = editor.ComboBoxLocation.DBCombo.Text;
                        allOk = true;
                    }
                    break;
                case "ComboBoxCharacter":
                    if (editor.ComboBoxCharacter.DBCombo.Text != m_Character)
                    {
            m_Character = editor.ComboBoxCharacter.DBCombo.Text;
                        allOk = true;
                    }
                    break;
            }

            // A field that really changed triggers regeneration of the report document.
            if (allOk)
            {
                m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);
            }

            // The result and the changed flag depend on the form versus the snapshot, not on this
            // call. For example, typing a new amount and then retyping the original one returns
            // true and clears the changed flag.
            bool doesCompare = CompareToArchived();
            this.SetChanged(!doesCompare);
            return doesCompare;
        }
  
      // private methods
        private bool CompareToArchived()
        {
            FormSeizures editor = (FormSeizures)m_wndEditor;
            if (editor.ComboBoxAmount.DBCombo.Text == m_AmountArchived &&
                    editor.ComboBoxLaterality.DBCombo.Text == m_LateralityArchived &&
                    editor.ComboBoxLocation.DBCombo.Text == m_LocationArchived &&
                    editor.ComboBoxCharacter.DBCombo.Text == m_CharacterArchived)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each combo is given the editor form, the reporter, the shared Combos collection and the
        /// reporter's add-item callback before LoadItems fills it. The wait cursor shows for the
        /// duration.
        /// </summary>
        private void LoadListItems(string frmName, string cboName, string cboValue)
        {
            Cursor.Current = Cursors.WaitCursor;
            var editor = (FormSeizures)m_wndEditor;
            var documentEditors = (IEditorsForm)m_wndEditor;
            if (cboName == "")
            {
                // Combo names come from the reporter's Combos table entry for this form. A name
                // with no matching control on the form is skipped.
                foreach (string name in (ICollection)((SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
                {
                    EEGControls.DBComboBox combo = editor.GetComboByCboName(name);
                    if (combo != null)
                    {
                        combo.EditorForm = documentEditors;
                        combo.EegReporter = m_EegReportControl.EegReporter;
                        combo.AppendToTable = true;
                        combo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
                        combo.ComboItems = m_EegReportControl.EegReporter.Combos;
                        combo.LoadItems(frmName, name);
                    }
                }
        // LoadItems may have been changed to force a reload
                ReloadLocationCombo = false;
            }
            else
            {
                EEGControls.DBComboBox combo = editor.GetComboByCboName(cboName);
                if (combo != null)
                {
                    combo.EditorForm = documentEditors;
                    combo.EegReporter = m_EegReportControl.EegReporter;
                    combo.AppendToTable = true;
                    combo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
                    combo.ComboItems = m_EegReportControl.EegReporter.Combos;
          combo.LoadItems(frmName, cboName, cboValue);
          // Loading the location combo by itself also counts as the pending reload, so the flag is
          // cleared.
          if (cboName == s_ComboNames[s_LocationComboIndex])
                    {
            // only one location item is allowed: reload should have occured
                        ReloadLocationCombo = false;
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }
  
        // database access

        protected override bool LoadRecord(string eegName)
        {
            // Returns false without changing any field when there is no database or no tasks
            // array.
            if (m_EegReportControl.EegReporter.Database == null ||
                 m_EegReportControl.TasksArray == null)
                return false;

      // read the data from the database
            if (m_EegReportControl.TransactionEEG == null)
            {
    // read from the database
                EEGDatabase.QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;
                query.Add("SELECT * FROM " + m_tblArchive);
                // The key column comes from Defaults.EEG_or_EMU. Single quotes in the EEG name are
                // doubled, so A'B is sent as A''B.
                query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU +
                                  "='" + eegName.Replace("'", "''") + "'");
                query.Open();
                // Only the first row is read. With no row, all four fields become empty.
                if (!query.EOF)
                {
                    m_Amount = query.FieldByName(m_FieldName + "Amount");
                    m_Character = query.FieldByName(m_FieldName + "Character");
                    m_Laterality = query.FieldByName(m_FieldName + "Laterality");
                    m_Location = query.FieldByName(m_FieldName + "Location");
                }
                else
                {
          m_Amount = "";
                    m_Character = "";
                    m_Laterality = "";
                    m_Location = "";
                }
                query.Close();
            }
            else
            {
    // read from the transaction
                if (m_EegReportControl.TransactionEEG.GetData())
                {
          m_Amount = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amount");
                    m_Character = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Character");
                    m_Laterality = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Laterality");
                    m_Location = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Location");
                }
                else
                {
          m_Amount = "";
                    m_Character = "";
                    m_Laterality = "";
                    m_Location = "";
                }
                m_EegReportControl.TransactionEEG.CloseReader();
            }
            // Order matters here. The empty check must see the raw loaded values before
            // SetDefaultValues turns an empty amount into "none", and the snapshot is taken last
            // so that default counts as unchanged.
            SetEmptyRecord();
            // A task not in the archive counts as empty even when values were read.
            m_IsEmptyRecord = m_EegReportControl.TasksArray.NotInArchive || m_IsEmptyRecord;
            SetDefaultValues();
            SaveItemsToArchived();
      return true;
    }

    /// <summary>
    /// Keeps the current values, applying only the amount default before taking the snapshot.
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
        /// The record is empty when the amount is "" or "none" and the other three fields are "".
        /// For example, amount "none" with the rest empty gives true, while any character value
        /// gives false. The flag is set as well as returned.
        /// </summary>
        private bool SetEmptyRecord()
        {
            m_IsEmptyRecord = false;
            if (m_Amount != "" && m_Amount != c_Amount)
            {
                return false;
            }
            if (m_Character != "")
            {
                return false;
            }
            if (m_Laterality != "")
            {
                return false;
            }
            if (m_Location != "")
            {
                return false;
            }
            m_IsEmptyRecord = true;
            return true;
        }

        /// <summary>
        /// Only an empty string is replaced, so a null amount stays null.
        /// </summary>
        protected override void SetDefaultValues()
        {
            if (m_Amount == "")
                m_Amount = c_Amount;
        }

        /// <summary>
        /// Clears character, laterality and location but leaves the amount and all snapshots. If
        /// those three held values, the next Compare reports a change.
        /// </summary>
        public void ResetToDefaults()
        {
            Character = "";
            Laterality = "";
            Location = "";
            Refresh();
        }

        /// <summary>
        /// Doubles single quotes and turns null into an empty string, so a null field is written as
        /// ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value == null) ? "" : value.Replace("'", "''");
        }

        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // A null keyFieldName falls back to the default key column. An empty string is used as
            // given here, whereas Update treats "" like null.
            string key = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
            bool isSaved = false;
            if (m_EegReportControl.TransactionEEG == null)
            {
                EEGDatabase.QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;
                // Builds the column list in the same order as the VALUES list below: key, the four
                // prefixed fields, then DateModified.
                query.Add("INSERT INTO " + tableName + " (" + key);
                query.Add(", " + m_FieldName + "Amount");
                query.Add(", " + m_FieldName + "Character");
                query.Add(", " + m_FieldName + "Laterality");
                query.Add(", " + m_FieldName + "Location");
                query.Add(", DateModified)");
                query.Add("VALUES('" + eegName.Replace("'", "''") + "'");
                query.Add(", '" + EscapeSql(m_Amount) + "'");
                query.Add(", '" + EscapeSql(m_Character) + "'");
                query.Add(", '" + EscapeSql(m_Laterality) + "'");
                query.Add(", '" + EscapeSql(m_Location) + "'");
                // The timestamp goes in #-delimited, formatted by DateTime's default ToString for
                // the current culture.
                query.Add(", #" + System.DateTime.Now + "#)");
                isSaved = query.ExecSQL();
                query.Close();
            }
            else
            {
                System.DateTime dateModified = System.DateTime.Now;
                m_EegReportControl.TransactionEEG.CommandText = "INSERT INTO " + tableName +
                    " (" + key + ", " + m_FieldName + "Amount, " +
                    m_FieldName + "Character, " + m_FieldName + "Laterality, " +
                    m_FieldName + "Location, DateModified)VALUES('" +
                    eegName.Replace("'", "''") + "', '" + EscapeSql(m_Amount) + "', '" + EscapeSql(m_Character) + "', '" + EscapeSql(m_Laterality) + "', '" +
                    EscapeSql(m_Location) + "', #" + dateModified + "#);";
                Exception ex = null;
                // On the transaction path, success means at least one affected row. The query path
                // uses ExecSQL's result instead.
                int recordsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref ex);
                if (recordsAffected > 0)
                {
                    isSaved = true;
                }
            }
            // The snapshot is retaken only after a successful write, so after a failed save the
            // form still compares as changed.
            if (isSaved)
            {
                SaveItemsToArchived();
            }
            return isSaved;
        }


        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            bool isSaved = false;
            if (m_EegReportControl.TransactionEEG == null)
            {
                EEGDatabase.QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;
                query.Add("UPDATE " + tableName + " SET");
                query.Add("  " + m_FieldName + "Amount='" + EscapeSql(m_Amount) + "',");
                query.Add("  " + m_FieldName + "Character='" + EscapeSql(m_Character) + "',");
                query.Add("  " + m_FieldName + "Laterality='" + EscapeSql(m_Laterality) + "',");
                query.Add("  " + m_FieldName + "Location='" + EscapeSql(m_Location) + "',");
                query.Add("  DateModified=#" + System.DateTime.Now + "#");
                // A non-empty keyFieldName chooses the WHERE column; otherwise the default key
                // column is used. Either way the EEG name has its quotes doubled.
                if (keyFieldName != null && keyFieldName != "")
                {
                    query.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
                }
                else
                {
                    query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU +
                              "='" + eegName.Replace("'", "''") + "'");
                }
                isSaved = query.ExecSQL();
                query.Close();
            }
            else
            {
                System.DateTime dateModified = System.DateTime.Now;
                m_EegReportControl.TransactionEEG.CommandText = "UPDATE " + tableName + " SET " +
                    " " + m_FieldName + "Amount='" + EscapeSql(m_Amount) + "', " +
                    m_FieldName + "Character='" + EscapeSql(m_Character) + "', " +
                    m_FieldName + "Laterality='" + EscapeSql(m_Laterality) + "', " +
                    m_FieldName + "Location='" + EscapeSql(m_Location) + "', " +
                    "DateModified=#" + dateModified + "#";
                if (keyFieldName != null && keyFieldName != "")
                {
                    // The WHERE clause is appended after the SET list so the statement ends with a
                    // semicolon, as in the Insert transaction text.
                    m_EegReportControl.TransactionEEG.CommandText +=
                        " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                }
                else
                {
                    m_EegReportControl.TransactionEEG.CommandText +=
                        " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU +
                        "='" + eegName.Replace("'", "''") + "';";
                }
                Exception ex = null;
                int recordsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref ex);
                if (recordsAffected > 0)
                {
                    isSaved = true;
                }
            }
            if (isSaved)
            {
                SaveItemsToArchived();
            }
            return isSaved;
        }

        /// <summary>
        /// Pushes the four fields into the combo text and invalidates the form so it redraws.
        /// </summary>
        public override void Refresh()
        {
            FormSeizures editor = (FormSeizures)m_wndEditor;
            editor.ComboBoxAmount.DBCombo.Text = m_Amount;
            editor.ComboBoxCharacter.DBCombo.Text = m_Character;
            editor.ComboBoxLaterality.DBCombo.Text = m_Laterality;
            editor.ComboBoxLocation.DBCombo.Text = m_Location;
            m_wndEditor.Invalidate();
        }

        /// <summary>
        /// The reverse of Refresh: copies the combo texts into the fields and always returns true.
        /// The snapshot is not touched, so Compare still measures against the last load or save.
        /// </summary>
        public override bool Store()
        {
            FormSeizures editor = (FormSeizures)m_wndEditor;
            m_Amount = editor.ComboBoxAmount.DBCombo.Text;
            m_Character = editor.ComboBoxCharacter.DBCombo.Text;
            m_Laterality = editor.ComboBoxLaterality.DBCombo.Text;
            m_Location = editor.ComboBoxLocation.DBCombo.Text;
            base.Store();
            return true;
        }

        /// <summary>
        /// Called after each load and after each successful Insert or Update. It sets the baseline
        /// for Undo and CompareToArchived.
        /// </summary>
        private void SaveItemsToArchived()
        {
            m_AmountArchived = m_Amount;
            m_CharacterArchived = m_Character;
            m_LateralityArchived = m_Laterality;
            m_LocationArchived = m_Location;
        }
    }
}
