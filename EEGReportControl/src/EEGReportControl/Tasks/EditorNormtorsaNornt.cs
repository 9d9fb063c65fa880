/*
 * Edits the Amount, Amplitude, Character, Laterality and Location findings for one sample of this
 * task and keeps them in a database table. CreateEditor builds the form and, for any sample other
 * than 0, adds the sample number to the table name and to the column prefix. LoadRecordFromDB
 * reads a row from the shared TransactionEEG into Params, and Insert and Update write Params back
 * as SQL text built from m_FieldName. RefreshEditorForm pushes Params into the form controls, and
 * CopyParamsFromForm pulls the control values back. Undo steps back through m_ParamsStack and
 * redraws the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using EegControls;
using EegAnalyzers;

using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class EditorNormtorsaNornt : TaskEditorImpl
	{
		//--------------------------------------
		public EditorNormtorsaNorntParams Params { 
			get { return (EditorNormtorsaNorntParams)CurrentParams; } 
		}
		//--------------------------------------
		private string	m_FieldName = "NormtorsaNornts";
		//--------------------------------------
		public EditorNormtorsaNornt()
		{
			m_EditorName		= "NormtorsaNornt";
			m_Name				= "&Normal Variant";
			m_NSamplesMax		= 3;
			m_TreeIndex			= 5;
			m_tblArchive		= "tblNormtorsaNornts";
			m_EditorParamsType	= typeof(EditorNormtorsaNorntParams);
		}
		//--------------------------------------
		//	Virtual methods implementation
		//--------------------------------------
		#region Virtual methods implementations
		public override void Undo()
		{
			// Prev returns false when there is nothing to step back to. Back at index 0 the params
			// match the starting state again, so the changed flag is cleared.
			if(!m_ParamsStack.Prev()) return;

			RefreshEditorForm();
			if(m_ParamsStack.Index == 0) SetChanged(false);
		}
		//--------------------------------------
		public override void CreateEditor( EEGReportControl.Controls.EegReportControl eegReportControl,
											object editorsContainer )
		{
			// Super call
			base.CreateEditor(eegReportControl, editorsContainer);

			// CopyParamsFromForm and RefreshEditorForm both cast m_editorForm back to
			// FormNormtorsaNornt.
			FormNormtorsaNornt formNV = new FormNormtorsaNornt(this);
			m_editorForm = formNV;

			// Is it an extra form?
			if(Sample != 0)
			{
				// Sample 0 keeps the base names. Sample 2, for example, uses table
				// tblNormtorsaNornts2 and columns such as NormtorsaNornts2Amount.
				string strSample = Sample.ToString();
				// Update name
				m_Name = NameNoAmpersand + " &" + strSample;
				// Set archive fields
				m_tblArchive += strSample;
				m_FieldName	+= strSample;
				formNV.LabelNV.Text = NameNoAmpersand;
			}

            // Set Icon
            m_Icon = (Bitmap)formNV.imageList1.Images[0];
		}
		//--------------------------------------
		public override void SetupEditorToolbar()
		{	
			//======================
			// Setup editor toolbar
			//======================
			m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.MorePrevNextUndo;
			// Undo is enabled under the same condition that lets Undo step back, an index above 0.
			m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = (m_ParamsStack.Index > 0);

			TasksArray tasksArray = m_EegReport.TasksArray;
			// The More button is hidden once TasksArray reports that the limit for this kind of
			// editor is reached.
			if(tasksArray.EditorsLimitOfKindReached(this)) 
				m_EegReportControl.TasksToolbar.ButtonMore.Visible = false;
		}
		//--------------------------------------
		public override void CopyParamsFromForm()
		{
			FormNormtorsaNornt f = m_editorForm as FormNormtorsaNornt;

			// An Amount of "none" means there is no finding, so every param is reset to its
			// default and the four detail controls are ignored. Amount itself is copied last in
			// both branches, so it overwrites the value the reset left.
			if(f.ControlAmount.TaskParam.ToString() == "none")
			{
				Params.ResetParamsToDefaults();
			}
			else
			{
				f.ControlCharacter.TaskParam.CopyTo(Params.GetParam("Character"));
				f.ControlAmplitude.TaskParam.CopyTo(Params.GetParam("Amplitude"));
				f.ControlLaterality.TaskParam.CopyTo(Params.GetParam("Laterality"));
				f.ControlLocation.TaskParam.CopyTo(Params.GetParam("Location"));
			}

			f.ControlAmount.TaskParam.CopyTo	  (Params.GetParam("Amount"));
		}
		//-----------------------------------------------------------------
		protected override bool	LoadRecordFromDB(string eegName)
		{
			// Returns false only when there is no database or no tasks array. In every other case
			// it returns true, even when no row is found.
			if(m_EegReportControl.EegReporter.Database == null || m_EegReport.TasksArray == null) return false;
			// When GetData reports a row, each field is read from the column named by the prefix
			// plus the param name. For sample 3 the location comes from
			// "NormtorsaNornts3Location".
			if(m_EegReport.TransactionEEG.GetData())
			{
				// Get data
				Params.Amount	   = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Amount");
				Params.Amplitude   = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Amplitude");
				Params.Character   = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Character");
				Params.Laterality  = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Laterality");
				Params.Location	   = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Location");
			}
			else
			{
				// No record. Reset all to blanks
				Params.ResetParamsToEmpty();
			}

			// Close reader
			m_EegReport.TransactionEEG.CloseReader();

			// Setup visibility
			m_IsEmptyRecord = Params.IsEmptyRecord() || m_EegReport.TasksArray.NotInArchive;
			// If data is loaded from db then we need to make 
			// same form visible for 2-nd sample
			if(!m_IsEmptyRecord && Sample > 2)
			{
				// For example, when sample 3 loads stored data, the editor for sample 2 of the
				// same type is looked up and made visible, so it is shown alongside sample 3.
				EditorImpl e = EegReportControl.EegReport.TasksArray.EditorByType(typeof(EditorNormtorsaNornt), NodeType.Leaf, 2, false);
				if(e != null) e.Visible = true;
			}

			// Defaults fill the empty params only after m_IsEmptyRecord has been computed, so that
			// flag reflects the stored row and not the defaults.
			ResetToDefaultsIfEmpty();

			// Save items to 'genetare' and 'archive'
			SaveItemsToArchived();
			// Both snapshots are taken after the defaults are applied, so they hold the values the
			// form will show.
			SaveItemsToGenerate();

			return true;
		}
		//------------------------------------------------
		protected override void ResetToDefaultsIfEmpty()
		{
			Params.SetEmptyParamsToDefaults();
		}
		//------------------------------------------------
		protected override void ResetToDefaults()
		{
            Params.ResetParamsToDefaults();

			RefreshEditorForm();
		}
		//--------------------------------------
		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			// EEG or EMU key-FieldName name
			string eegKeyName = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			// When keyFieldName is null, the key column comes from Defaults.EEG_or_EMU. The EEG
			// name is quoted with its single quotes doubled, in the same way as the other text
			// values.
			bool res = false;

			DateTime currTime = System.DateTime.Now;
			//-------------------------
			TransactionEEG trans = m_EegReport.TransactionEEG;

			// Text values go through SqlText, which doubles single quotes. The time is written as
			// a #...# date literal, formatted month-first with the invariant culture.
			trans.CommandText = "INSERT INTO " + tableName + " (" + 
				eegKeyName + ", " +
				m_FieldName + "Amount, " +
				m_FieldName + "Amplitude, " +
				m_FieldName + "Character, " +
				m_FieldName + "Laterality, " +
				m_FieldName + "Location, DateModified)VALUES('" +
				eegName.Replace("'", "''") + "', '" +
				SqlText(Params.Amount) + "', '" +
				SqlText(Params.Amplitude) + "', '" + 
				SqlText(Params.Character) + "', '" + 
				SqlText(Params.Laterality) + "', '" + 
				SqlText(Params.Location) + "', #" +
				currTime.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#);";

			//------------------------------------------------
			System.Exception exception = null;
			// Any exception is handed back through the ref argument. Success means only that more
			// than zero rows were affected, and only then is the archived snapshot refreshed.
			int recordsAffected = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
			//------------------------------------------------
			if(recordsAffected > 0) {
				res = true;
			}
			if(res)
				SaveItemsToArchived();

			return res;
		}
		//--------------------------------------
		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool res = false;
			//-------------------
			DateTime currTime = System.DateTime.Now;

			TransactionEEG trans = m_EegReport.TransactionEEG;

			// Sets all five param columns and DateModified on the row keyed by the EEG name.
			trans.CommandText = "UPDATE " + tableName + " SET  " +
				m_FieldName + "Amount='" + SqlText(Params.Amount) + "', " + 
				m_FieldName + "Amplitude='" + SqlText(Params.Amplitude) + "', " + 
				m_FieldName + "Character='" + SqlText(Params.Character) + "', " + 
				m_FieldName + "Laterality='" + SqlText(Params.Laterality) + "', " + 
				m_FieldName + "Location='" + SqlText(Params.Location) + "', DateModified=#" + currTime.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#";

			// The key column is keyFieldName when it is non-empty. When it is null or empty,
			// Defaults.EEG_or_EMU is used instead, whereas Insert falls back only for null.
			if(keyFieldName != null && keyFieldName != "")
				trans.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
			else
				trans.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";


			//------------------------------------------------
			System.Exception exception = null;
			// As in Insert, the archived snapshot is refreshed only when at least one row was
			// updated.
			int recordsAffected = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
			//------------------------------------------------
			if(recordsAffected > 0) {
				res = true;
			}
			if(res)
				SaveItemsToArchived();
			return res;
		}
		//--------------------------------------
		public override void RefreshEditorForm()
		{
			// Returns without touching the form when there are no params or the params are empty.
			if(Params == null || Params.IsEmpty()) return;
			FormNormtorsaNornt f = (FormNormtorsaNornt)m_editorForm;

			f.ControlAmount.	RefreshTaskParam(Params.GetParam("Amount"));
			f.ControlCharacter.	RefreshTaskParam(Params.GetParam("Character"));
			f.ControlAmplitude.	RefreshTaskParam(Params.GetParam("Amplitude"));
			f.ControlLaterality.RefreshTaskParam(Params.GetParam("Laterality"));
			f.ControlLocation.  RefreshTaskParam(Params.GetParam("Location"));

			// Invalidate makes the form repaint with the refreshed control values.
			m_editorForm.Invalidate();
		}
		#endregion
		//--------------------------------------
		private static string SqlText(string value)
		{
			// Null becomes an empty string, and "it's" becomes "it''s", so each value stays inside
			// one quoted SQL literal.
			return (value == null) ? "" : value.Replace("'", "''");
		}
		//--------------------------------------
	};
}
