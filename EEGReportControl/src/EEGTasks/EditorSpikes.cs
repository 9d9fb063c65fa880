/*
 * Loads, edits and saves the five spike findings of an EEG report (amount, character, amplitude,
 * laterality, location), keeping a live and an archived copy of each. LoadRecord fills the live
 * fields from the database or from an open transaction, and Refresh pushes them into the form's
 * combo boxes. Compare and Store pull the combo text back into the live fields. Compare also
 * checks the combos against the archived copy to flag unsaved edits, and a successful Insert or
 * Update makes the live values the new archived copy. m_wndEditor is assigned in CreateEditor, and
 * Refresh, Compare, Store and LoadListItems all cast it to FormSpikes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Collections;

using EEGReportControl;
using EEGControls;

using EEGDatabase;

namespace EEGTasks
{
	public class EditorSpikes : TaskEditorImpl, IDocSpikes
	{
		/// <summary>
		/// Key under which this form's combo lists are stored in EegReporter.Combos.
		/// </summary>
		private static string s_FormName = "frmSpikes";
		/// <summary>
		/// Order matters: s_LocationComboIndex picks the entry at position 4, "cboSpikesLocation".
		/// </summary>
		private static string[] s_ComboNames = {"cboSpikesAmount", "cboSpikesCharacter", "cboSpikesAmplitude", "cboSpikesLaterality", "cboSpikesLocation"};
		private static int s_LocationComboIndex = 4;

		/// <summary>
		/// Default amount, written whenever the amount is empty; SetEmptyRecord treats it the same
		/// as an empty amount.
		/// </summary>
		private static string c_Amount = "none";

		/// <summary>
		/// Column prefix; CreateEditor suffixes it with the sample number, so sample 2 reads and
		/// writes columns such as "Spikes2Amount".
		/// </summary>
		private string m_FieldName = "Spikes";

		/// <summary>
		/// Live values, which mirror the combo boxes after Refresh or Store.
		/// </summary>
		private string m_Amount = "";
		private string m_Character = "";
		private string m_Amplitude = "";
		private string m_Laterality = "";
		private string m_Location = "";

		// Archived
		private string m_AmountArchived = "";
		private string m_CharacterArchived = "";
		private string m_AmplitudeArchived = "";
		private string m_LateralityArchived = "";
		private string m_LocationArchived = "";

		public EditorSpikes()
		{
			m_strName = "Spikes";
			m_NSamplesMax = 3;
			m_TreeIndex = 7;
			m_NodeName = "EEGTasks.EditorSpikes";
			m_PrototypeName = TaskEditorImpl.TPrototypeNames.tpSpikes;
      // Base table name, which CreateEditor suffixes with the sample number in the same way as the
      // name and column prefix.
      m_tblArchive = "tblSpikes";
			HasLocationCombo = true;
		}

		/// <summary>
		/// Restores the live values from the archived snapshot and shows them in the combos before
		/// the base class finishes the undo.
		/// </summary>
		public override void Undo()
		{
			m_Amount = m_AmountArchived;
			m_Character = m_CharacterArchived;
			m_Amplitude = m_AmplitudeArchived;
			m_Laterality = m_LateralityArchived;
			m_Location = m_LocationArchived;

      Refresh();

			base.Undo();
		}

		/// <summary>
		/// Only the amount is reset and archived; the other four fields and their archived copies
		/// keep their current values.
		/// </summary>
		public override void Reset()
		{
			m_Amount = c_Amount;
			m_IsEmptyRecord = true;

			m_AmountArchived = m_Amount;

			Refresh();

			base.Reset();
		}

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
    /// The form must be initialized and assigned to m_wndEditor before the base call, and the
    /// sample suffix is applied after it.
    /// </summary>
    public override void CreateEditor(EegReportControl eegReportControl)
    {
      FormSpikes wndEditor = new EEGTasks.FormSpikes();
      wndEditor.Initialize(this);

      m_wndEditor = wndEditor;

      base.CreateEditor(eegReportControl);

      // For Sample = 2 this gives name "Spikes 2", table "tblSpikes2" and prefix "Spikes2", and
      // the label shows the new name.
      if (Sample != 0)
      {
        string postfix = Sample.ToString();
        m_strName += " " + postfix;
        m_tblArchive += postfix;
        m_FieldName += postfix;
        wndEditor.LabelSpikes.Text = m_strName;
      }

      // An empty combo name makes LoadListItems bind every combo registered for this form.
      LoadListItems(s_FormName, "", ""); // Load all editor combos

      m_Icon = (Bitmap) wndEditor.imageList1.Images[0];
    }

		public override bool ShowEditor()
		{
			// When the location list has been flagged for reload, the items are fetched again, the
			// combo is rebound with the current Location, and Refresh shows the value.
			if (ReloadLocationCombo)
			{
				m_EegReportControl.EegReporter.LoadComboItems(s_FormName, s_ComboNames[s_LocationComboIndex]);
				LoadListItems(s_FormName, s_ComboNames[s_LocationComboIndex], Location);
				Refresh();
			}

			return base.ShowEditor();
    }

		/// <summary>
		/// Called with a combo's control name after an edit. Returns true when all combos match the
		/// archived values, and does nothing while a record is loading.
		/// </summary>
		public override bool Compare(string name)
		{
			if(m_IsLoading)
				return true;

			bool bReportUpdateRequired = false;

			FormSpikes wndEditor = m_wndEditor as FormSpikes;
			// An unrecognised name changes no value, but the archive comparison below still runs.
			switch(name)
			{
				case "ComboBoxAmount": if(wndEditor.ComboBoxAmount.DBCombo.Text != m_Amount){m_Amount = wndEditor.ComboBoxAmount.DBCombo.Text; bReportUpdateRequired = true;}break;
				case "ComboBoxAmplitude": if(wndEditor.ComboBoxAmplitude.DBCombo.Text != m_Amplitude){m_Amplitude = wndEditor.ComboBoxAmplitude.DBCombo.Text; bReportUpdateRequired = true;}break;
				case "ComboBoxLaterality": if(wndEditor.ComboBoxLaterality.DBCombo.Text != m_Laterality){m_Laterality = wndEditor.ComboBoxLaterality.DBCombo.Text; bReportUpdateRequired = true;}break;
				case "ComboBoxLocation": if(wndEditor.ComboBoxLocation.DBCombo.Text != m_Location){m_Location = wndEditor.ComboBoxLocation.DBCombo.Text; bReportUpdateRequired = true;}break;
				case "ComboBoxCharacter": if(wndEditor.ComboBoxCharacter.DBCombo.Text != m_Character){m_Character = wndEditor.ComboBoxCharacter.DBCombo.Text; bReportUpdateRequired = true;};break;
			}

			// The report is regenerated only when a value actually changed, not on every call.
			if(bReportUpdateRequired)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

			// SetChanged gets the inverse, so the editor is marked changed whenever any combo
			// differs from the archive.
			bool bIsArchived = CompareToArchived();
			SetChanged(!bIsArchived);

			return bIsArchived;
		}

		/// <summary>
		/// Compares the combo text, not the live fields, so edits not yet copied in by Compare or
		/// Store still count.
		/// </summary>
		private bool CompareToArchived()
		{
			FormSpikes wndEditor = m_wndEditor as FormSpikes;
			return
				wndEditor.ComboBoxAmount.DBCombo.Text == m_AmountArchived &&
				wndEditor.ComboBoxAmplitude.DBCombo.Text == m_AmplitudeArchived &&
				wndEditor.ComboBoxLaterality.DBCombo.Text == m_LateralityArchived &&
				wndEditor.ComboBoxLocation.DBCombo.Text == m_LocationArchived &&
				wndEditor.ComboBoxCharacter.DBCombo.Text == m_CharacterArchived;
		}

		/// <summary>
		/// Binds combo boxes to the reporter's item lists. An empty cboName binds every combo
		/// listed for the form; otherwise only the named one is bound, preselecting cboValue.
		/// </summary>
		private void LoadListItems(string frmName, string cboName, string cboValue)
		{
			Cursor.Current = Cursors.WaitCursor;

			FormSpikes frm = (FormSpikes)m_wndEditor;
			IEditorsForm editorsForm = (IEditorsForm)m_wndEditor;

			DBComboBox cbo;

			if(cboName == "") // all combos
			{
				// Keys the form has no matching combo for are skipped by the null check below.
				foreach(string key in ((SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
				{
          cbo = frm.GetComboByCboName(key);
					if(cbo != null)
					{
						cbo.EditorForm = editorsForm;
						cbo.EegReporter = m_EegReportControl.EegReporter;
						cbo.AppendToTable = true;
						
						cbo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
						cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
						
						cbo.LoadItems(frmName, key);
					}
				}
				// A full load includes the location combo, so the reload flag is cleared here.
				ReloadLocationCombo = false;
			}
			else
			{
				cbo = frm.GetComboByCboName(cboName);
				if(cbo != null)
				{
					cbo.EditorForm = editorsForm;
					cbo.EegReporter = m_EegReportControl.EegReporter;
					cbo.AppendToTable = true;

					cbo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
					cbo.ComboItems = m_EegReportControl.EegReporter.Combos;

					cbo.LoadItems(frmName, cboName, cboValue);
					// The flag is cleared only when the location combo itself was reloaded.
					if (cboName ==  s_ComboNames[s_LocationComboIndex])
						ReloadLocationCombo = false;
				}
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Returns false without touching the fields when there is no database or task array.
		/// </summary>
		protected override bool LoadRecord(string eegName)
		{
			if(m_EegReportControl.EegReporter.Database == null || m_EegReportControl.TasksArray == null)
				return false;

			if(m_EegReportControl.TransactionEEG == null) // Load directly from database
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;
				query.Add("SELECT * FROM " + m_tblArchive);
				// Single quotes in the name are doubled so the value stays one SQL string literal.
				query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
				query.Open();

				// When no row matches, all fields become empty, and the record is then treated as
				// empty.
				if(!query.EOF)
				{
					m_Amount = query.FieldByName(m_FieldName + "Amount");
					m_Character = query.FieldByName(m_FieldName + "Character");
					m_Amplitude = query.FieldByName(m_FieldName + "Amplitude");
					m_Laterality = query.FieldByName(m_FieldName + "Laterality");
          m_Location = query.FieldByName(m_FieldName + "Location");
				}
				else
				{
					m_Amount = "";
					m_Character = "";
					m_Amplitude = "";
					m_Laterality = "";
          m_Location = "";
				}

				query.Close();
			}

      else // Load from transaction
			{
				if(m_EegReportControl.TransactionEEG.GetData())
				{
					m_Amount = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amount");
					m_Amplitude = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amplitude");
					m_Character = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Character");
					m_Laterality = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Laterality");
          m_Location = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Location");
				}
				else
				{
					m_Amount = "";
					m_Amplitude = "";
					m_Character = "";
					m_Laterality = "";
          m_Location = "";
				}

				m_EegReportControl.TransactionEEG.CloseReader();
			}

			// Runs before defaults are applied, so an amount that is either "" or "none" still
			// counts as empty.
			SetEmptyRecord();

			// A task missing from the archive is treated as empty even if values were read.
			m_IsEmptyRecord = m_EegReportControl.TasksArray.NotInArchive || m_IsEmptyRecord;

			// Defaults are applied before archiving, so an empty stored amount becomes "none" in
			// both copies, and Compare does not report it as a change.
			SetDefaultValues();
			SaveItemsToArchived();

			return true;
		}

		/// <summary>
		/// Reads nothing; it keeps the current live values, fills in the default amount and
		/// snapshots them as archived.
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
		/// Returns true and sets m_IsEmptyRecord only when the amount is "" or "none" and every
		/// other field is "".
		/// </summary>
		private bool SetEmptyRecord()
		{
			m_IsEmptyRecord = false;
			if(m_Amount != "" && m_Amount != c_Amount)
				return false;
			if(m_Character != "")
				return false;
			if(m_Amplitude != "")
				return false;
			if(m_Laterality != "")
				return false;
			if(m_Location != "")
				return false;

			m_IsEmptyRecord = true;
			return true;
		}

		protected override void SetDefaultValues()
		{
			if(m_Amount == "") m_Amount = c_Amount;
		}

		/// <summary>
		/// Clears every field except the amount and shows the result. The archived copy is not
		/// touched, so a later Compare sees the change.
		/// </summary>
		public void ResetToDefaults()
		{
			Amplitude = "";
			Character = "";
			Laterality = "";
			Location = "";

			Refresh();
		}

		/// <summary>
		/// A null value becomes an empty string, and each single quote is doubled, e.g. "L'side"
		/// becomes "L''side".
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// A null keyFieldName falls back to the default key column. An empty string is passed
		/// through as is, unlike in Update.
		/// </summary>
		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			string keyFieldName_Final = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;

			bool bSuccess = false;
			if(m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("INSERT INTO " + tableName + " (" + keyFieldName_Final);
				query.Add(", " + m_FieldName + "Amount");
				query.Add(", " + m_FieldName + "Character");
				query.Add(", " + m_FieldName + "Amplitude");
				query.Add(", " + m_FieldName + "Laterality");
				query.Add(", " + m_FieldName + "Location");
				query.Add(", DateModified)");
				query.Add("VALUES('" + eegName.Replace("'", "''") + "'");
				query.Add(", '" + EscapeSql(m_Amount) + "'");
				query.Add(", '" + EscapeSql(m_Character) + "'");
				query.Add(", '" + EscapeSql(m_Amplitude) + "'");
				query.Add(", '" + EscapeSql(m_Laterality) + "'");
				query.Add(", '" + EscapeSql(m_Location) + "'");
				// The timestamp uses DateTime's current-culture string form inside # delimiters.
				query.Add(", #" + System.DateTime.Now + "#)");

				bSuccess = query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime dtNow = System.DateTime.Now;
				m_EegReportControl.TransactionEEG.CommandText =
					"INSERT INTO " + tableName + " (" + keyFieldName_Final + ", " +
					m_FieldName + "Amount, " +
					m_FieldName + "Amplitude, " +
					m_FieldName + "Character, " +
					m_FieldName + "Laterality, " +
					m_FieldName + "Location, " +
					"DateModified)VALUES('" + eegName.Replace("'", "''") + "', '" +
					EscapeSql(m_Amount) + "', '" +
					EscapeSql(m_Amplitude) + "', '" +
					EscapeSql(m_Character) + "', '" +
					EscapeSql(m_Laterality) + "', '" +
          EscapeSql(m_Location) + "', #" + 
					dtNow + "#);";

				Exception exc = null;
				// Success here means at least one row was affected.
				int recordsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exc);
				if(recordsAffected > 0)
					bSuccess = true;
			}
			// The archive is updated only after a successful write, so a failed save leaves the
			// editor showing unsaved changes.
			if(bSuccess)
				SaveItemsToArchived();

			return bSuccess ;
		}

		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool  bSuccess = false;

			// Both branches build the same statement: one runs it through a new query, the other
			// through the open transaction.
			if(m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;
				
				query.Add("UPDATE " + tableName + " SET");
				query.Add("  " + m_FieldName + "Amount='" + EscapeSql(m_Amount) + "'");
				query.Add(", " + m_FieldName + "Character='" +  EscapeSql(m_Character) + "'");
				query.Add(", " + m_FieldName + "Amplitude='" +  EscapeSql(m_Amplitude) + "'");
				query.Add(", " + m_FieldName + "Laterality='" +  EscapeSql(m_Laterality) + "'");
				query.Add(", " + m_FieldName + "Location='" +  EscapeSql(m_Location) + "'");
				query.Add(", DateModified=#" + System.DateTime.Now + "#");
				// A null or empty keyFieldName falls back to the default key column.
				if(keyFieldName != null && keyFieldName != "")
					query.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
				else
					query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");

				bSuccess = query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime dtNow = System.DateTime.Now;
				m_EegReportControl.TransactionEEG.CommandText =
					"UPDATE " + tableName + " SET  " +
					m_FieldName + "Amount='" + EscapeSql(m_Amount) +
					"', " + m_FieldName + "Amplitude='" + EscapeSql(m_Amplitude) +
					"', " + m_FieldName + "Character='" + EscapeSql(m_Character) +
					"', " + m_FieldName + "Laterality='" + EscapeSql(m_Laterality) +
					"', " + m_FieldName + "Location='" + EscapeSql(m_Location) + "', DateModified=#" + dtNow + "#";

				if(keyFieldName != null && keyFieldName != "")
					m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
				else
					m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

				Exception exc = null;
				int recordsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exc);
				if(recordsAffected > 0)
					bSuccess = true;
			}

			if(bSuccess)
				SaveItemsToArchived();

			return bSuccess;
		}

		public override void Refresh()
		{
			// Pushes the live values into the combos and invalidates the form so it repaints.
			FormSpikes wndEditor = (FormSpikes)m_wndEditor;
			wndEditor.ComboBoxAmount.DBCombo.Text = m_Amount;
			wndEditor.ComboBoxCharacter.DBCombo.Text = m_Character;
			wndEditor.ComboBoxAmplitude.DBCombo.Text = m_Amplitude;
			wndEditor.ComboBoxLaterality.DBCombo.Text = m_Laterality;
			wndEditor.ComboBoxLocation.DBCombo.Text = m_Location;

			m_wndEditor.Invalidate();
		}

		/// <summary>
		/// Copies the combo text into the live fields without touching the archive, and always
		/// reports success.
		/// </summary>
		public override bool Store()
		{
			FormSpikes wndEditor = (FormSpikes)m_wndEditor;

			m_Amount = wndEditor.ComboBoxAmount.DBCombo.Text;
			m_Character = wndEditor.ComboBoxCharacter.DBCombo.Text;
			m_Amplitude = wndEditor.ComboBoxAmplitude.DBCombo.Text;
			m_Laterality = wndEditor.ComboBoxLaterality.DBCombo.Text;
			m_Location = wndEditor.ComboBoxLocation.DBCombo.Text;

			base.Store();

			return true;
		}

		/// <summary>
		/// Snapshot used by CompareToArchived and Undo; it is taken after a load and after each
		/// successful insert or update.
		/// </summary>
		private void SaveItemsToArchived()
		{
			m_AmountArchived = m_Amount;
			m_CharacterArchived = m_Character;
			m_AmplitudeArchived = m_Amplitude;
			m_LateralityArchived = m_Laterality;
			m_LocationArchived = m_Location;
		}
	}
}
