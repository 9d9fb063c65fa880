/*
 * Edits the hyperventilation findings of an EEG report: five string parameters (Amount, Amplitude,
 * Character, Laterality, Location) kept in an EditorHyperventilationParams object. The editor
 * copies values from its FormHyperventilation into the params and pushes them back to the form
 * after an undo or reset. It loads the values from the transaction's current row and saves them
 * with a built INSERT or UPDATE statement. An Amount of "not done" means no detail fields: copying
 * from the form then resets the other four to their defaults.
 */
namespace EEGReportControl.Tasks
{
	using System;
	using System.Drawing;
	using System.Xml.Serialization;
	using EEGReportControl.Controls;

	public class EditorHyperventilation : TaskEditorImpl
	{
		/// <summary>
		/// Prefix for column names, so "Hyperventilation" + "Amount" reads the
		/// HyperventilationAmount column that Insert and Update write.
		/// </summary>
		private string m_FieldName = "Hyperventilation";

		public EditorHyperventilation(): base()
		{
			m_EditorName = "Hyperventilation";
			m_Name = "&Hyperventilation";
			m_NSamplesMax = 0;
			m_TreeIndex = 10;
			m_tblArchive = "tblHyperventilation";
			m_EditorParamsType = typeof(EditorHyperventilationParams);
		}

		/// <summary>
		/// Typed view of CurrentParams; the cast throws if CurrentParams holds any other params
		/// type.
		/// </summary>
		public EditorHyperventilationParams Params
		{
			get
			{
				return (EditorHyperventilationParams)CurrentParams;
			}
		}
		#region implementing the EditorImpl

		/// <summary>
		/// A failed step back on the params stack leaves everything as is; after a successful step
		/// the form is refreshed, and reaching index 0 clears the changed flag.
		/// </summary>
		public override void Undo()
		{
			if (!m_ParamsStack.Prev())
				return;
			RefreshEditorForm();
			if (m_ParamsStack.Index == 0)
				SetChanged(false);
		}

		public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
		{
			// The base setup runs before the form is built, so the form is created against an
			// already initialised editor.
			base.CreateEditor(eegReportControl, editorsContainer);
			FormHyperventilation f = new FormHyperventilation(this);
			m_editorForm = f;
			// The editor's icon is the first image in the form's image list.
			m_Icon = (Bitmap)f.imageList1.Images[0];
		}

		public override void SetupEditorToolbar()
		{
			m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevNextUndo;
			// Undo is enabled only when the params stack has an earlier entry (index above 0),
			// which matches the step that Undo can take.
			m_EegReportControl.TasksToolbar.ButtonUndo.Enabled =
				(m_ParamsStack.Index > 0) ? true : false;
		}

		public override void CopyParamsFromForm()
		{
			FormHyperventilation f = m_editorForm as FormHyperventilation;
			// The "not done" Amount discards any detail values still left in the other combos by
			// resetting all params to their defaults.
			if (f.ControlAmount.TaskParam.ToString() == "not done")
				Params.ResetParamsToDefaults();
			else
			{
				f.ControlCharacter.TaskParam.CopyTo(Params.GetParam("Character"));
				f.ControlAmplitude.TaskParam.CopyTo(Params.GetParam("Amplitude"));
				f.ControlLaterality.TaskParam.CopyTo(Params.GetParam("Laterality"));
				f.ControlLocation.TaskParam.CopyTo(Params.GetParam("Location"));
			}
			// Amount is copied last in both branches, so a reset cannot overwrite the Amount the
			// user just chose.
			f.ControlAmount.TaskParam.CopyTo(Params.GetParam("Amount"));
		}

		//overridable
		protected override bool LoadRecordFromDB(string eegName)
		{
			// Without a database or a tasks array nothing is read and false is returned; every
			// other path returns true.
			if (m_EegReport.EegReporter.Database == null || m_EegReport.TasksArray == null)
				return false;
			if (m_EegReport.TransactionEEG.GetData())
			{
				// With no row, all params are set to empty, and the next call fills them with
				// defaults.
				Params.Amount = m_EegReport.TransactionEEG.StringByName(m_FieldName+"Amount");
				Params.Amplitude = m_EegReport.TransactionEEG.StringByName(m_FieldName+"Amplitude");
				Params.Character = m_EegReport.TransactionEEG.StringByName(m_FieldName+"Character");
				Params.Laterality = m_EegReport.TransactionEEG.StringByName(m_FieldName+"Laterality");
				Params.Location = m_EegReport.TransactionEEG.StringByName(m_FieldName+"Location");
			}
			else
				Params.ResetParamsToEmpty();
			// The reader is closed on both the row and no-row paths.
			m_EegReport.TransactionEEG.CloseReader();
			// Defaults are filled in before the two save calls, so those calls see defaulted
			// values rather than blanks.
			ResetToDefaultsIfEmpty();
			SaveItemsToArchived();
			SaveItemsToGenerate();
			return true;
		}
			
		protected override void ResetToDefaultsIfEmpty()
		{
			Params.SetEmptyParamsToDefaults();
		}

		protected override void ResetToDefaults()
		{
			Params.ResetParamsToDefaults();
			RefreshEditorForm();
		}

		//overridable
		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			// A null key column falls back to the configured EEG_or_EMU default; unlike Update, an
			// empty string is used as given.
			string m_EEGName_or_EMUName = 
				(keyFieldName == null) ? 
				m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : 
				keyFieldName;
			bool result = false;
			DateTime now = DateTime.Now;
			System.Exception exception;

			// Each text value has its single quotes doubled for the SQL literal (O'Neil becomes
			// O''Neil), and DateModified is a #-delimited date written in invariant MM/dd/yyyy
			// HH:mm:ss form.
			m_EegReport.TransactionEEG.CommandText =
				"INSERT INTO "   + tableName +  
				" ("   + 
				m_EEGName_or_EMUName + 
				", HyperventilationAmount, HyperventilationAmplitude, HyperventilationCharacter, HyperventilationLaterality, HyperventilationLocation, DateModified)" +
				"VALUES('" +
				eegName.Replace("'","''") +  
				"', '" +  
				Params.Amount.Replace("'","''") + 
				"', '" +  
				Params.Amplitude.Replace("'","''") + 
				"', '" +  
				Params.Character.Replace("'","''") + 
				"', '" +  
				Params.Laterality.Replace("'","''") + 
				"', '" +  
				Params.Location.Replace("'","''") + 
				"', #" +  
				now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) +
				"#);"; 
			exception = null;
			// The exception out-parameter is not examined; success is judged only by at least one
			// affected row.
			int nRows = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
			if (nRows > 0)
				result = true;
 			// The archived snapshot is updated only after a successful write.
 			if (result)
				SaveItemsToArchived();
			return result;
		}

		//overridable
		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool result = false;
			DateTime now = DateTime.Now;
			System.Exception exception;

			m_EegReport.TransactionEEG.CommandText = 
				"UPDATE " + tableName + 
				" SET " +
				" HyperventilationAmount='" +
				Params.Amount.Replace("'","''") +
				"', HyperventilationAmplitude='" +
				Params.Amplitude.Replace("'","''") +
				"', HyperventilationCharacter='" +
				Params.Character.Replace("'","''") +
				"', HyperventilationLaterality='" +
				Params.Laterality.Replace("'","''") +
				"', HyperventilationLocation='" +
				Params.Location.Replace("'","''") +
				"', DateModified=#" +
				now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + 
				"#";
			// A null or empty key column falls back to the configured EEG_or_EMU column for the
			// WHERE clause.
			if (keyFieldName != null && keyFieldName != "")
				m_EegReport.TransactionEEG.CommandText +=
					" WHERE " +
					keyFieldName + "='" + eegName.Replace("'","''") + "';";
			else
				m_EegReport.TransactionEEG.CommandText +=
					" WHERE " +
					m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + 
					"='" +
					eegName.Replace("'","''") + "';";
			exception = null;
			int nRows = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
			if (nRows > 0)
				result = true;
 			if (result)
				SaveItemsToArchived();
			return result;
		}

		public override void RefreshEditorForm()
		{
			// Null or empty params leave the form untouched.
			if (Params == null || Params.IsEmpty())
				return;
			FormHyperventilation f = (FormHyperventilation)m_editorForm;
			f.ControlAmount.RefreshTaskParam(Params.GetParam("Amount"));
			f.ControlCharacter.RefreshTaskParam(Params.GetParam("Character"));
			f.ControlAmplitude.RefreshTaskParam(Params.GetParam("Amplitude"));
			f.ControlLaterality.RefreshTaskParam(Params.GetParam("Laterality"));
			f.ControlLocation.RefreshTaskParam(Params.GetParam("Location"));
			// Repainting the form also re-runs its paint handling after the controls change.
			m_editorForm.Invalidate();
		}
		#endregion
	}
}
