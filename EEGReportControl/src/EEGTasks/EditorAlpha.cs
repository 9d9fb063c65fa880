/*
 * Holds the five alpha findings (amount, amplitude, frequency, laterality, location) for one EEG
 * record and keeps them in step with three places: the FormAlpha combo boxes, a database row, and
 * an archived copy of the last loaded, reset or saved state. LoadRecord reads the row through
 * either a one-off query or the shared TransactionEEG, fills blanks from built-in defaults and
 * takes a snapshot. Insert and Update write the row back and take a new snapshot on success.
 * Refresh pushes the fields into the combos, Store and Compare pull combo text back, and Compare
 * reports whether the form still matches the snapshot. CreateEditor must run first, because most
 * methods cast m_wndEditor to FormAlpha.
 */
using System;
using EEGReportControl;

namespace EEGTasks
{
	public class EditorAlpha : TaskEditorImpl, IDocAlpha
	{
		/// <summary>
		/// Prefix for the column names read in LoadRecord: "Alpha" + "Amount" gives AlphaAmount,
		/// the same names that Insert and Update write literally.
		/// </summary>
		private string		m_FieldName   = "Alpha";
		private string		m_Amount	  = "";
		private string		m_Amplitude   = "";
		private string		m_Frequency   = "";
		private string		m_Laterality  = "";
		private string		m_Location	  = "";
		/// <summary>
		/// Snapshot set by SaveItemsToArchived. Undo restores from it, and CompareToArchived
		/// measures edits against it.
		/// </summary>
		private	string		m_AmountArchived		= "";
		private	string		m_AmplitudeArchived		= "";
		private	string		m_FrequencyArchived		= "";
		private	string		m_LateralityArchived	= "";
		private	string		m_LocationArchived		= "";
		/// <summary>
		/// Defaults used by Reset, and by SetDefaultValues for any field still empty after loading.
		/// </summary>
		private static string c_Amount	   = "intermittent";
		private static string c_Amplitude  = "medium";
		private static string c_Frequency  = "8-10";
		private static string c_Laterality = "bilateral";
		private static string c_Location   = "parietal-occipital";
		private static string s_FormName   = "frmAlpha";
		/// <summary>
		/// Combo names as keyed in the reporter's Combos table for frmAlpha. s_LocationComboIndex 4
		/// selects "cboAlphaLocation", the only list that ShowEditor reloads on demand.
		/// </summary>
		private static string[] s_ComboNames = {"cboAlphaAmount", "cboAlphaAmplitude",
				"cboAlphaFrequency", "cboAlphaLaterality", "cboAlphaLocation" };
		private static int  s_LocationComboIndex = 4;

		/// <summary>
		/// Fills the base-class identity fields. m_tblArchive names the table that LoadRecord
		/// queries.
		/// </summary>
		public EditorAlpha()
		{
			m_strName		  = "Alpha";
			m_NodeName		= "EEGTasks.EditorAlpha";
			m_TreeIndex		= 3;
			m_PrototypeName	= 3;
			m_tblArchive	= "tblAlpha";
			HasLocationCombo = true;
		}

		/// <summary>
		/// Copies the snapshot back into the fields and the combos before the base class does its
		/// own undo. The snapshot itself is left as it is, so repeated calls give the same result.
		/// </summary>
		public override void Undo()
		{
			Amount		= m_AmountArchived;
			Amplitude	= m_AmplitudeArchived;
			Frequency	= m_FrequencyArchived;
			Laterality	= m_LateralityArchived;
			Location	= m_LocationArchived;

			Refresh();

			base.Undo();
		}

		/// <summary>
		/// Unlike Undo, this also moves the snapshot to the defaults, so afterwards
		/// CompareToArchived treats the default values as unchanged.
		/// </summary>
		public override void Reset()
		{
			Amount		= c_Amount;
			Amplitude	= c_Amplitude;
			Frequency	= c_Frequency;
			Laterality	= c_Laterality;
			Location	= c_Location;

			SaveItemsToArchived();

			Refresh();

			base.Reset();
		}

		#region IDocAlpha Members

		public string Amount
		{
			get{return m_Amount;}
			set{m_Amount = value;}
		}

		public string Amplitude
		{
			get{return m_Amplitude;}
			set{m_Amplitude = value;}
		}

		public string Frequency
		{
			get{return m_Frequency;}
			set{m_Frequency = value;}
		}
		public string Laterality
		{
			get{return m_Laterality;}
			set{m_Laterality = value;}
		}

		public string Location
		{
			get{return m_Location;}
			set{m_Location = value;}
		}

		#endregion

		#region ITaskEditor Members

		/// <summary>
		/// The form must be stored in m_wndEditor before base.CreateEditor runs. LoadListItems with
		/// an empty combo name then fills every combo registered for frmAlpha. The icon is the
		/// first image in the form's image list.
		/// </summary>
		public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
		{
			FormAlpha formAlpha = new FormAlpha();
			
			formAlpha.Initialize(this);
			m_wndEditor = formAlpha;

			base.CreateEditor(eegReportControl);

			LoadListItems(s_FormName, "", "");
			m_Icon = (System.Drawing.Bitmap)formAlpha.imageList1.Images[0];
		}

		public override bool ShowEditor()
		{
			// When the location list is flagged stale, the reporter reloads its items, the combo
			// is rebound with the current Location as its value, and the combos are refilled.
			// LoadListItems clears the flag.
			if(ReloadLocationCombo)
			{
				m_EegReportControl.EegReporter.LoadComboItems(s_FormName, s_ComboNames[s_LocationComboIndex]);
				LoadListItems(s_FormName, s_ComboNames[s_LocationComboIndex], Location);
				Refresh();
			}
			// May force Amount to "no" before the editor is shown.
			SetupEditor();
			return base.ShowEditor();
		}

		/// <summary>
		/// Receives the name of a changed combo. If that combo's text differs from its field, the
		/// field takes the text and the report document is regenerated. The result compares all
		/// five combos with the snapshot, and SetChanged gets the opposite. Example: with
		/// "intermittent" archived, changing the amount combo to "frequent" updates m_Amount,
		/// regenerates the report, returns false and calls SetChanged(true). While loading, it
		/// returns true and touches nothing.
		/// </summary>
		public override bool Compare(string name)
		{
			if(m_IsLoading)
				return true;
			bool setFindings = false;
			FormAlpha formAlpha = m_wndEditor as FormAlpha;

			switch(name)
			{
				case "ComboBoxAmount":
					if(formAlpha.ComboBoxAmount.DBCombo.Text != m_Amount)
					{
						m_Amount = formAlpha.ComboBoxAmount.DBCombo.Text;
						setFindings = true;
					}
					break;
				case "ComboBoxAmplitude":
					if(formAlpha.ComboBoxAmplitude.DBCombo.Text != m_Amplitude)
					{
						m_Amplitude = formAlpha.ComboBoxAmplitude.DBCombo.Text;
						setFindings = true;
					}
					break;
				case "ComboBoxFrequency":
					if(formAlpha.ComboBoxFrequency.DBCombo.Text != m_Frequency)
					{
						m_Frequency = formAlpha.ComboBoxFrequency.DBCombo.Text;
						setFindings = true;
					}
					break;
				case "ComboBoxLaterality":
					if(formAlpha.ComboBoxLaterality.DBCombo.Text != m_Laterality)
					{
						m_Laterality = formAlpha.ComboBoxLaterality.DBCombo.Text;
						setFindings = true;
					}
					break;
				case "ComboBoxLocation":
					if(formAlpha.ComboBoxLocation.DBCombo.Text != m_Location)
					{
						m_Location = formAlpha.ComboBoxLocation.DBCombo.Text;
						setFindings = true;
					}
					break;
			}

			if(setFindings)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

			bool isChanged = CompareToArchived();
			SetChanged(!isChanged);
			return isChanged;
		}

		/// <summary>
		/// Reads the combo text rather than the fields, so an edit not yet passed to Compare still
		/// counts. Returns false at the first mismatch.
		/// </summary>
		private bool CompareToArchived()
		{
			FormAlpha formAlpha = m_wndEditor as FormAlpha;

			if(formAlpha.ComboBoxAmount.DBCombo.Text != m_AmountArchived)
				return false;
			if(formAlpha.ComboBoxAmplitude.DBCombo.Text != m_AmplitudeArchived)
				return false;
			if(formAlpha.ComboBoxFrequency.DBCombo.Text != m_FrequencyArchived)
				return false;
			if(formAlpha.ComboBoxLaterality.DBCombo.Text != m_LateralityArchived)
				return false;
			if(formAlpha.ComboBoxLocation.DBCombo.Text != m_LocationArchived)
				return false;

			return true;
		}

		/// <summary>
		/// Binds combos on the form to the reporter's shared Combos table and loads their items
		/// under a wait cursor. An empty cboName loads every combo listed under frmName, skipping
		/// names the form has no combo for. Otherwise only the named combo is loaded, with cboValue
		/// as its value. A full load always clears ReloadLocationCombo; a single load clears it
		/// only for the location combo.
		/// </summary>
		private void LoadListItems(string frmName, string cboName, string cboValue)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			FormAlpha						frmAlpha	= (FormAlpha)m_wndEditor;
			IEditorsForm					thisForm	= (IEditorsForm)m_wndEditor;
			EEGControls.DBComboBox			combo		= null;

			//Load all lists when formLoad
			if(cboName == "")
			{
				// The entry is cast to SortedList, so combos are loaded in the sorted order of
				// their names.
				foreach(string comboName in ((System.Collections.SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
				{
					combo = frmAlpha.GetComboByCboName(comboName);
					if(combo != null)
					{
						combo.EditorForm			= thisForm;
						combo.EegReporter			= m_EegReportControl.EegReporter;
						combo.AppendToTable			= true;
						combo.AddComboItem			= m_EegReportControl.EegReporter.AddComboItem;
						combo.ComboItems			= m_EegReportControl.EegReporter.Combos;
						combo.LoadItems(frmName, comboName);
					}
				}
				ReloadLocationCombo = false;
			}
			//Load list for changed item
			else
			{
				combo = frmAlpha.GetComboByCboName(cboName);
				if(combo != null)
				{
					combo.EditorForm			= thisForm;
					combo.EegReporter			= m_EegReportControl.EegReporter;
					combo.AppendToTable			= true;
					combo.AddComboItem			= m_EegReportControl.EegReporter.AddComboItem;
					combo.ComboItems			= m_EegReportControl.EegReporter.Combos;
					combo.LoadItems(frmName, cboName, cboValue);

					if(cboName == s_ComboNames[s_LocationComboIndex])
						ReloadLocationCombo = false;
				}
			}

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		protected override bool LoadRecord(string eegName)
		{
			// Returns false and changes nothing when there is no database or task array.
			if(m_EegReportControl.EegReporter.Database == null || m_EegReportControl.TasksArray == null)
				return false;

			// With no open transaction, a one-off query reads the row for eegName. Otherwise the
			// transaction's reader is used and then closed.
			if(m_EegReportControl.TransactionEEG == null)
			{
				EEGDatabase.QueryImpl query;
				query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("SELECT * FROM "+m_tblArchive);
				// Single quotes in the key are doubled, so A'B becomes A''B inside the SQL
				// literal.
				query.Add(" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU+"='"+eegName.Replace("'", "''")+"'");
				query.Open();

				// A missing row clears all five fields, which SetDefaultValues then turns into the
				// defaults.
				if(!query.EOF)
				{
					m_Amount	= query.FieldByName(m_FieldName+"Amount");
					m_Amplitude = query.FieldByName(m_FieldName+"Amplitude");
					m_Frequency	= query.FieldByName(m_FieldName+"Frequency");
					m_Laterality= query.FieldByName(m_FieldName+"Laterality");
					m_Location	= query.FieldByName(m_FieldName+"Location");
				}
				else
				{
					m_Amount	= "";
					m_Amplitude	= "";
					m_Frequency	= "";
					m_Laterality= "";
					m_Location	= "";
				}
				query.Close();
			}
			else
			{
				if(m_EegReportControl.TransactionEEG.GetData())
				{
					m_Amount	= m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Amount");
					m_Amplitude	= m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Amplitude");
					m_Frequency	= m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Frequency");
					m_Laterality= m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Laterality");
					m_Location	= m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Location");
				}
				else
				{
					m_Amount	= "";
					m_Amplitude	= "";
					m_Frequency	= "";
					m_Laterality= "";
					m_Location	= "";
				}
				m_EegReportControl.TransactionEEG.CloseReader();
			}
			// Defaults fill blank fields before the snapshot is taken, so a record with empty
			// columns starts out unchanged against the defaults.
			SetDefaultValues();
			SaveItemsToArchived();
			return true;
		}

		/// <summary>
		/// Keeps whatever the fields already hold, fills blanks with defaults and takes a snapshot.
		/// Returns false only when there is no task array.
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
		/// Only exact empty strings are replaced; a value made of spaces stays as it is.
		/// </summary>
		protected override void SetDefaultValues()
		{
			if(Amount == "")
				Amount = c_Amount;
			if(Amplitude == "")
				Amplitude = c_Amplitude;
			if(Frequency == "")
				Frequency = c_Frequency;
			if(Laterality == "")
				Laterality = c_Laterality;
			if(Location == "")
				Location = c_Location;
		}

		/// <summary>
		/// Sets the fields other than Amount to the defaults and shows them. The snapshot is not
		/// touched, so CompareToArchived reports any value that differs from it.
		/// </summary>
		public void ResetToDefaults()
		{
			Amplitude	= c_Amplitude;
			Frequency	= c_Frequency;
			Laterality	= c_Laterality;
			Location	= c_Location;
			Refresh();
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal. Null passes
		/// through, and string concatenation then puts nothing between the quotes.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// A null keyFieldName falls back to the reporter's EEG_or_EMU column. On success the
		/// snapshot is refreshed, so the form then compares as unchanged.
		/// </summary>
		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			string keyField = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			bool   success = false;

			if(m_EegReportControl.TransactionEEG == null)
			{
				EEGDatabase.QueryImpl query;
				query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("INSERT INTO "+tableName+" ("+keyField);
				query.Add(", AlphaAmount, AlphaAmplitude");
				query.Add(", AlphaFrequency, AlphaLaterality, AlphaLocation, DateModified)");
				query.Add("VALUES('"+eegName.Replace("'", "''")+"'");
				query.Add(", '"+EscapeSql(m_Amount)+"'");
				query.Add(", '"+EscapeSql(m_Amplitude)+"'");
				query.Add(", '"+EscapeSql(m_Frequency)+"'");
				query.Add(", '"+EscapeSql(m_Laterality)+"'");
				query.Add(", '"+EscapeSql(m_Location)+"'");
				// The timestamp is wrapped in # delimiters and formatted by DateTime's default
				// ToString for the current culture.
				query.Add(", #"+DateTime.Now+"#)");

				success = query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime date = DateTime.Now;
				m_EegReportControl.TransactionEEG.CommandText = "INSERT INTO "+tableName+" ("+keyField+
					", AlphaAmount, AlphaAmplitude, AlphaFrequency, AlphaLaterality, AlphaLocation, DateModified)"+
					"VALUES('"+eegName.Replace("'", "''")+"', '"+EscapeSql(m_Amount)+"', '"+
					EscapeSql(m_Amplitude)+"', '"+EscapeSql(m_Frequency)+"', '"+EscapeSql(m_Laterality)+"', '"+EscapeSql(m_Location)+
					"', #"+date+"#);";

				System.Exception ex = null;
				// Only the returned row count decides success here: at least one affected row
				// means true.
				int result = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref ex);

				if(result > 0)
					success = true;
			}

			if(success)
				SaveItemsToArchived();

			return success;
		}

		/// <summary>
		/// Writes the same columns as Insert to the row chosen by keyFieldName. Unlike Insert, both
		/// null and empty fall back to EEG_or_EMU. On success the snapshot is refreshed.
		/// </summary>
		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool success = false;
			if(m_EegReportControl.TransactionEEG == null)
			{
				EEGDatabase.QueryImpl query;
				query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("UPDATE "+tableName+" SET");
				query.Add("  AlphaAmount='"+EscapeSql(m_Amount)+"'");
				query.Add(", AlphaAmplitude='"+EscapeSql(m_Amplitude)+"'");
				query.Add(", AlphaFrequency='"+EscapeSql(m_Frequency)+"'");
				query.Add(", AlphaLaterality='"+EscapeSql(m_Laterality)+"'");
				query.Add(", AlphaLocation='"+EscapeSql(m_Location)+"'");
				query.Add(", DateModified='"+DateTime.Now+"'");

				if(keyFieldName != null && keyFieldName != "")
				{
					query.Add(" WHERE "+keyFieldName+"='"+eegName.Replace("'", "''")+"'");
				}
				else
				{
					query.Add(" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU
						+"='"+eegName.Replace("'", "''")+"'");
				}

				success = query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime date = DateTime.Now;

				m_EegReportControl.TransactionEEG.CommandText = "UPDATE "+tableName+
					" SET  AlphaAmount='"+EscapeSql(m_Amount)+"', AlphaAmplitude='" + EscapeSql(m_Amplitude) +
					"', AlphaFrequency='" + EscapeSql(m_Frequency) + "', AlphaLaterality='" + 
					EscapeSql(m_Laterality) + "', AlphaLocation='" + EscapeSql(m_Location) + "', DateModified=#" + date + "#";

				if(keyFieldName != null && keyFieldName != "")
				{
					// The WHERE clause is appended to CommandText, and the statement is then
					// closed with a semicolon.
					m_EegReportControl.TransactionEEG.CommandText = m_EegReportControl.TransactionEEG.CommandText + 
						" WHERE "+keyFieldName+"='"+eegName.Replace("'", "''")+"'";
				}
				else
				{
					m_EegReportControl.TransactionEEG.CommandText = m_EegReportControl.TransactionEEG.CommandText + 
						" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU
						+"='"+eegName.Replace("'", "''")+"'";
				}
				m_EegReportControl.TransactionEEG.CommandText = m_EegReportControl.TransactionEEG.CommandText + ";";

				System.Exception ex = null;
				int result = m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref ex);

				if(result > 0)
					success = true;
			}

			if(success)
				SaveItemsToArchived();

			return success;
		}

		/// <summary>
		/// Needs the form created by CreateEditor. Invalidate repaints the editor window after all
		/// five combos are set.
		/// </summary>
		public override void Refresh()
		{
			FormAlpha formAlpha = (FormAlpha)m_wndEditor;

			formAlpha.ComboBoxAmount.DBCombo.Text		= Amount;
			formAlpha.ComboBoxAmplitude.DBCombo.Text	= Amplitude;
			formAlpha.ComboBoxFrequency.DBCombo.Text	= Frequency;
			formAlpha.ComboBoxLaterality.DBCombo.Text	= Laterality;
			formAlpha.ComboBoxLocation.DBCombo.Text		= Location;
			
			m_wndEditor.Invalidate();
		}

		/// <summary>
		/// Copies combo text into the fields without touching the snapshot, so Undo can still
		/// return to the last saved values.
		/// </summary>
		public override bool Store()
		{
			FormAlpha formAlpha = m_wndEditor as FormAlpha;

			Amount		= formAlpha.ComboBoxAmount.DBCombo.Text;
			Amplitude	= formAlpha.ComboBoxAmplitude.DBCombo.Text;
			Frequency	= formAlpha.ComboBoxFrequency.DBCombo.Text;
			Laterality	= formAlpha.ComboBoxLaterality.DBCombo.Text;
			Location	= formAlpha.ComboBoxLocation.DBCombo.Text;

			base.Store();
			return true;
		}

		/// <summary>
		/// Finds the background editor by prototype ID 2 as a leaf. If it reports no waking EEG and
		/// the trimmed Amount is not "no", the user is warned, Amount becomes "no" and the combos
		/// are refreshed. The snapshot is not updated, so CompareToArchived sees the forced value
		/// as an edit unless the snapshot already held "no".
		/// </summary>
		private void SetupEditor()
		{
			if(m_EegReportControl.TasksArray == null)
				return;

			EEGServices.EditorsArray editors = m_EegReportControl.TasksArray;
			EEGServices.EditorImpl background = editors.EditorByPrototypeID(2, NodeType.Leaf);

			if(background == null)
				return;

			IDocBackground docBackground = (IDocBackground)background;
			if(docBackground.NoWakingEEG)
			{
				if(Amount.Trim() != "no")
				{
					System.Windows.Forms.MessageBox.Show("Since background had no waking EEG, alpha has been defaulted to NO.", "EEG Reporter", 
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					Amount = "no";
					Refresh();
				}
			}
		}

		/// <summary>
		/// Called after load, reset and successful writes. This snapshot is the baseline for Undo
		/// and CompareToArchived.
		/// </summary>
		private void SaveItemsToArchived()
		{
			m_AmountArchived	= Amount;
			m_AmplitudeArchived	= Amplitude;
			m_FrequencyArchived	= Frequency;
			m_LateralityArchived= Laterality;
			m_LocationArchived	= Location;
		}
		#endregion
	}
}
