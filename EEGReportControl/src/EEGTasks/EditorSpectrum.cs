/*
 * Edits the spectrum part of an EEG report: four text values for beta, theta, delta and special
 * slow forms, shown in the combo boxes of a FormSpectrum. Each value is held twice, as the current
 * value and as an archived baseline. Loading, Reset and successful Insert or Update copy current
 * into archived, and Undo copies it back. Compare runs as the user edits a combo: it pulls that
 * combo's text into its field and regenerates the report when the value changed. It then flags the
 * editor as changed whenever any combo differs from the baseline. Database reads and writes go
 * through a direct query when the report control has no TransactionEEG, and through that
 * transaction otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EEGDatabase;
using EEGReportControl;
using EEGServices;
using EEGControls;
using System.Collections.Generic;
using System.Collections;

namespace EEGTasks 
{
    public class EditorSpectrum : TaskEditorImpl, IDocSpectrum
    {
        private static string s_FormName = "frmSpectrum";
        private static string[] s_ComboNames = new string[]{"cboSpectrumBeta", "cboSpectrumTheta", "cboSpectrumDelta",
                                                    "cboSpectrumSpecialSlowForms"};
        /// <summary>
        /// Defaults used by Reset and by SetDefaultValues to fill any band that loads blank.
        /// </summary>
        private static string c_Beta = "moderate";
        private static string c_Theta = "small";
        private static string c_Delta = "negligible";
        private static string c_SpecialSlow = "none";

        /// <summary>
        /// Prefix that LoadRecord joins to a suffix to form column names, e.g. "Spectrum" + "Beta"
        /// gives "SpectrumBeta"; Insert and Update write those same column names as literals.
        /// </summary>
        private string m_FieldName = "Spectrum";

        /// <summary>
        /// Current values, which the combos show after Refresh and which Store and Compare fill
        /// from the combos.
        /// </summary>
        private string m_Beta = "";
        private string m_Theta = "";
        private string m_Delta = "";
        private string m_SpecialSlow = "";

        /// <summary>
        /// Baseline that Compare measures the combos against and that Undo restores; only
        /// SaveItemsToArchived writes it.
        /// </summary>
        private string m_BetaArchived = "";
        private string m_ThetaArchived = "";
        private string m_DeltaArchived = "";
        private string m_SpecialSlowArchived = "";

        #region Constructor
        public EditorSpectrum()
        {
            m_strName = "Spectrum";

            m_NodeName = "EEGTasks.EditorSpectrum";
            m_TreeIndex = 4;
            m_PrototypeName = 4;

            // Table that LoadRecord reads this editor's row from.
            m_tblArchive = "tblSpectrum";
        }
        #endregion

        #region IEditor overrides
        public override void Undo()
        {
            // Restores the baseline and pushes it into the combos before the base class finishes
            // the undo.
            m_Beta = m_BetaArchived;
            m_Theta = m_ThetaArchived;
            m_Delta = m_DeltaArchived;
            m_SpecialSlow = m_SpecialSlowArchived;

            Refresh();
            
            base.Undo();
        }

        public override void Reset()
        {
            // The defaults are archived as well, so right after Reset they count as the unchanged
            // state.
            m_Beta = c_Beta;
            m_Theta = c_Theta;
            m_Delta = c_Delta;
            m_SpecialSlow = c_SpecialSlow;

            SaveItemsToArchived();
            Refresh();

            base.Reset();
        }

        #endregion

        #region IDocSpectrum implementation

        /// <summary>
        /// Plain accessors: setting one neither refreshes the combo nor touches the archive, so the
        /// form shows the new value only after Refresh.
        /// </summary>
        public string Beta
        {
            get {return m_Beta;}

            set
            {
                m_Beta = value;
            }
        }

        public string Theta
        {
            get {return m_Theta;}

            set
            {
                m_Theta = value;
            }
        }

        public string Delta
        {
            get {return m_Delta;}

            set
            {
                m_Delta = value;
            }
        }

        public string SpecialSlow
        {
            get {return m_SpecialSlow;}

            set
            {
                m_SpecialSlow = value;
            }
        }

        #endregion

		public override void CreateEditor(EegReportControl eegReportControl)
		{
			// m_wndEditor must be set before LoadListItems, which casts it to FormSpectrum and
			// IEditorsForm; LoadListItems also runs after the base call.
			FormSpectrum spectrum = new FormSpectrum();
			spectrum.Initialize(this);
            m_wndEditor = spectrum;

			base.CreateEditor(eegReportControl);

            // An empty combo name makes LoadListItems fill every combo registered for
            // "frmSpectrum".
            LoadListItems(s_FormName, "");

			m_Icon = (Bitmap)(spectrum.imageList1.Images[0]);
		}

		public override bool ShowEditor()
		{
			// Runs on every show, so the no-waking-EEG warning and override repeat each time the
			// editor opens while the background reports that flag.
			SetupEditor();
			return base.ShowEditor ();
		}

        public override bool Compare(string name)
        {
            // While the editor is loading, combo changes are not treated as edits and the editor
            // reports itself unchanged.
            if(m_IsLoading)
                return true;

			bool changed = false;

			// name is the control that changed; a name that matches no case leaves the fields
			// alone and only the archive comparison below runs.
			var form = m_wndEditor as FormSpectrum;
            switch(name)
            {
			case "ComboBoxBeta":
				if(form.ComboBoxBeta.DBCombo.Text != m_Beta)
				{
					m_Beta = form.ComboBoxBeta.DBCombo.Text;
					changed = true;
				}
				break;
			case "ComboBoxTheta":
				if(form.ComboBoxTheta.DBCombo.Text != m_Theta)
				{
					m_Theta = form.ComboBoxTheta.DBCombo.Text;
					changed = true;
				}
				break;
			case "ComboBoxDelta":
				if(form.ComboBoxDelta.DBCombo.Text != m_Delta)
				{
					m_Delta = form.ComboBoxDelta.DBCombo.Text;
					changed = true;
				}
				break;
			case "ComboBoxSpecialSlow":
				if(form.ComboBoxSpecialSlow.DBCombo.Text != m_SpecialSlow)
				{
					m_SpecialSlow = form.ComboBoxSpecialSlow.DBCombo.Text;
					changed = true;
				}
				break;
            }

			// The report is regenerated only when a field actually took a new value, not on every
			// combo event.
			if(changed)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, 
                                                                TRegenerateEegReport.Yes);
            //Are both current and archived the same?
            bool bIt = CompareToArchived();
			SetChanged(!bIt);   //Flag for user if current and archived are same!
            
            //We return a bool on whether all of this thingy's fields are the same as when it was
            //loaded in LoadRecord().
            return bIt;
        }

        /// <summary>
        /// True only when all four combo texts equal their archived values; it reads the combos
        /// rather than the fields, so it also sees text that Compare has not copied over yet.
        /// </summary>
        private bool CompareToArchived()
        {
            FormSpectrum form = m_wndEditor as FormSpectrum;
            return (form.ComboBoxBeta.DBCombo.Text == m_BetaArchived && 
                    form.ComboBoxTheta.DBCombo.Text == m_ThetaArchived &&
                    form.ComboBoxDelta.DBCombo.Text == m_DeltaArchived &&
                    form.ComboBoxSpecialSlow.DBCombo.Text == m_SpecialSlowArchived);
        }

        /// <summary>
        /// With an empty cboName, every key under frmName in the reporter's Combos table is treated
        /// as a combo name; names that GetComboByCboName cannot find on this form are skipped. Each
        /// combo found is wired to this form and the reporter and then loads its items.
        /// </summary>
        private void LoadListItems(string frmName, string cboName)
        {
            Cursor.Current = Cursors.WaitCursor;

            FormSpectrum form = (FormSpectrum)m_wndEditor;
			IEditorsForm   editorForm = (IEditorsForm)m_wndEditor;
			DBComboBox cb;

			if(cboName == "" )
			{	//No comboname was passed
                foreach (string s in ((SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
				{
					cb = form.GetComboByCboName(s);
					if(cb != null)
					{
						cb.EditorForm = editorForm;
						cb.EegReporter = m_EegReportControl.EegReporter;
						cb.AppendToTable = true;
						cb.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
						cb.ComboItems = m_EegReportControl.EegReporter.Combos;
						cb.LoadItems(frmName, s);
					}
				}
			}
			else
			{	//a comboname was passed
				cb = form.GetComboByCboName(cboName);
				if(cb != null)
				{
					cb.EditorForm = editorForm;
					cb.EegReporter = m_EegReportControl.EegReporter;
					cb.AppendToTable = true;
					cb.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
					cb.ComboItems = m_EegReportControl.EegReporter.Combos;
					cb.LoadItems(frmName, cboName);
				}
			}

            ReloadLocationCombo = false;	//This is only set by certain Tasks, and always defaults to false here,
			//because every time we load it is just as a full reload, not an update.
			Cursor.Current = Cursors.Default;
        }

        #region Database Access

        /// <summary>
        /// Returns false without touching the fields when there is no database or no task array.
        /// Otherwise it reads one row keyed by the EEG or EMU field, and blanks all four values
        /// when no row exists. Blanks are then filled with defaults, so an EEG with no saved
        /// spectrum shows beta "moderate", theta "small", delta "negligible" and special slow
        /// "none" as its unchanged baseline.
        /// </summary>
        protected override bool LoadRecord(string eegName)
        {
			if(m_EegReportControl.EegReporter.Database == null || m_EegReportControl.TasksArray == null)
				return false;
            if (m_EegReportControl.TransactionEEG == null)
            {
                //do the old way.
                QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;

                query.Add("SELECT * FROM " + m_tblArchive);

                // Single quotes in the name are doubled, so a'b is sent as 'a''b'.
                query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
                query.Open();

                if (query.EOF == false)
                {
                    m_Beta = query.FieldByName(m_FieldName + "Beta");
                    m_Theta = query.FieldByName(m_FieldName + "Theta");
                    m_Delta = query.FieldByName(m_FieldName + "Delta");
                    m_SpecialSlow = query.FieldByName(m_FieldName + "SpecialSlowForms");
                }
                else
                {
                    m_Beta = "";
                    m_Theta = "";
                    m_Delta = "";
                    m_SpecialSlow = "";
                }

                query.Close();
            }
            else
            {
                if (m_EegReportControl.TransactionEEG.GetData())
                {
                    m_Beta = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Beta");
                    m_Theta = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Theta");
                    m_Delta = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Delta");
                    m_SpecialSlow = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "SpecialSlowForms");
                }
                else
                {
                    m_Beta = "";
                    m_Theta = "";
                    m_Delta = "";
                    m_SpecialSlow = "";
                }
                // The reader is closed whether or not GetData found a row.
                m_EegReportControl.TransactionEEG.CloseReader();
            }

            SetDefaultValues();
            
            SaveItemsToArchived();

            return true;
        }

        /// <summary>
        /// Nothing is read here; the current fields only get blanks filled with defaults and become
        /// the baseline.
        /// </summary>
        protected override bool LoadRecordFromClient()
        {
			if(m_EegReportControl.TasksArray == null)
				return false;

            SetDefaultValues();
            SetDefaultValues();
            
            SaveItemsToArchived();
            
            return true;
        }
        /// <summary>
        /// Only empty strings are replaced: a loaded theta of "high" is kept, while an empty one
        /// becomes "small".
        /// </summary>
        protected override void SetDefaultValues()
        {
            //any blanks should be set to the same default values we use in the UI...
            if (m_Beta == "")
                m_Beta = c_Beta;
            if (m_Theta == "")
                m_Theta = c_Theta;
            if (m_Delta == "")
                m_Delta = c_Delta;
            if (m_SpecialSlow == "")
                m_SpecialSlow = c_SpecialSlow;
        }

        /// <summary>
        /// Null is passed through unchanged; otherwise each single quote is doubled for use inside
        /// a SQL string literal.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
			// A null keyFieldName falls back to the default EEG or EMU field; an empty string is
			// used as given.
			string EEGField = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			bool result = false;

            if (m_EegReportControl.TransactionEEG == null)
            {
                //Do the old way.
                QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;

                query.Add("INSERT INTO " + tableName + " (" + EEGField);
                query.Add(", SpectrumBeta, SpectrumTheta");
                query.Add(", SpectrumDelta, SpectrumSpecialSlowForms, DateModified)");

                query.Add("VALUES('" + eegName.Replace("'", "''") + "',");
                query.Add("  '" + Quote(m_Beta) + "',");
                query.Add("  '" + Quote(m_Theta) + "',");
                query.Add("  '" + Quote(m_Delta) + "',");
                query.Add("  '" + Quote(m_SpecialSlow) + "',");
                // DateTime.Now is written between # marks, the date literal form of Access-style
                // SQL, in the string form of the current culture.
                query.Add("  #" + DateTime.Now + "#)");

                result = query.ExecSQL();
                query.Close();
            }
            else
            {
                DateTime dtNow = DateTime.Now;

                m_EegReportControl.TransactionEEG.CommandText = "INSERT INTO " + tableName + " (" + EEGField +
                    ", SpectrumBeta, SpectrumTheta, SpectrumDelta, SpectrumSpecialSlowForms, DateModified)" +
                    "VALUES('" + eegName.Replace("'", "''") + "', '" + Quote(m_Beta) + "', '" + Quote(m_Theta) + "', " +
                    "'" + Quote(m_Delta) + "', '" + Quote(m_SpecialSlow) + "', #" + dtNow + "#);";

                Exception ex = null;
                // Success here means one or more rows affected.
                int rowsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref ex);
                if (rowsAffected > 0)
                    result = true; 
            }

            // Only a successful write moves the baseline, so a failed insert still shows as
            // unsaved changes.
            if (result == true)
                SaveItemsToArchived();

            return result;
        }

        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            bool result = false;

            if (m_EegReportControl.TransactionEEG == null)
            {
                //Do the old way.
                QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query == null)
                    return false;

                query.Add("UPDATE " + tableName + " SET");
                query.Add("  SpectrumBeta='" + Quote(m_Beta) + "',");
                query.Add("  SpectrumTheta='" + Quote(m_Theta) + "',");
                query.Add("  SpectrumDelta='" + Quote(m_Delta) + "',");
                query.Add("  SpectrumSpecialSlowForms='" + Quote(m_SpecialSlow) + "',");
                query.Add("  DateModified=#" + DateTime.Now + "#");

                // Unlike Insert, an empty keyFieldName also falls back to the default EEG or EMU
                // field.
                if (keyFieldName != null && keyFieldName != "")
                    query.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
                else
                    query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
                result = query.ExecSQL();

                query.Close();
            }
            else
            {
                DateTime dtNow = DateTime.Now;

                m_EegReportControl.TransactionEEG.CommandText = "UPDATE " + tableName + " SET " +
                  " SpectrumBeta='" + Quote(m_Beta) + "', SpectrumTheta='" + Quote(m_Theta) + "', SpectrumDelta='" + Quote(m_Delta) +
                  "', SpectrumSpecialSlowForms='" + Quote(m_SpecialSlow) + "', DateModified=#" + dtNow + "#";

                if (keyFieldName != null && keyFieldName != "")
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                else
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

                Exception ex = null;
                int rowsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref ex);
                if (rowsAffected > 0)
                    result = true;
            }

            // As in Insert, the baseline moves only when the write succeeded.
            if (result == true)
                SaveItemsToArchived();

            return result;
        }
        #endregion
        

        #region Refresh and Store Display
        public override void Refresh()
        {
            FormSpectrum form = (FormSpectrum)m_wndEditor;

            // Pushes the current fields into the combos and repaints the form; the archive is left
            // as it was.
            form.ComboBoxBeta.DBCombo.Text = m_Beta;
            form.ComboBoxTheta.DBCombo.Text = m_Theta;
            form.ComboBoxDelta.DBCombo.Text = m_Delta;
            form.ComboBoxSpecialSlow.DBCombo.Text = m_SpecialSlow;

            m_wndEditor.Invalidate();
        }

        public override bool Store()
        {
            FormSpectrum form = (FormSpectrum)m_wndEditor;
			// Copies the combo texts into the fields before the base class does its own storing;
			// the baseline is not moved here.
			m_Beta = form.ComboBoxBeta.DBCombo.Text;
			m_Theta = form.ComboBoxTheta.DBCombo.Text;
			m_Delta = form.ComboBoxDelta.DBCombo.Text;
			m_SpecialSlow = form.ComboBoxSpecialSlow.DBCombo.Text;

            base.Store();	//let the original routine do some things.

			return true;
        }
        #endregion

        /// <summary>
        /// Looks up the editor with prototype ID 2 as a leaf and reads it as the background
        /// document. When that document says there was no waking EEG, it warns and replaces beta,
        /// theta and delta with light-sleep values; special slow forms is left as it was.
        /// </summary>
        private void SetupEditor()
        {
            if(m_EegReportControl.TasksArray == null)
                return;

			EditorsArray taskArray = m_EegReportControl.TasksArray;
            EditorImpl background = taskArray.EditorByPrototypeID(2, NodeType.Leaf);
            if (background == null)
                return;
            IDocBackground document = (IDocBackground)background;
            if (document.NoWakingEEG == true)
            {
                MessageBox.Show("Since background had no waking EEG, \n" +
                    "we default to a normal light sleep spectrum.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // The archive is not updated, so a later Compare counts these values as unsaved
                // changes unless the baseline already held them.
                m_Beta = "moderate";
                m_Theta = "moderate";
                m_Delta = "small";
                Refresh();
            }
        }

        /// <summary>
        /// Makes the current values the baseline for Compare, CompareToArchived and Undo.
        /// </summary>
        void SaveItemsToArchived()
        {
            m_BetaArchived = m_Beta;
            m_ThetaArchived = m_Theta;
            m_DeltaArchived = m_Delta;
            m_SpecialSlowArchived = m_SpecialSlow;
        }
    }
}
