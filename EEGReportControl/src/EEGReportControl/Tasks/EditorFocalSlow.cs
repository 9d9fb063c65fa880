/*
 * Edits one focal-slowing finding, held as five text parameters (Amount, Amplitude, Laterality,
 * Location, Duration), and moves it between the editor form, the parameter object and a database
 * table. A nonzero Sample adds its number to the display name, the archive table and the column
 * prefix, so several samples of this editor can keep separate columns. Loading reads the five
 * columns through the report's TransactionEEG, then fills defaults and records the archived and
 * to-generate items. Insert and Update write the same columns back as SQL text. Undo steps back
 * through a parameter stack and redraws the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class EditorFocalSlow : TaskEditorImpl
    {
        public EditorFocalSlowParams Params
        {
            get { return (EditorFocalSlowParams)CurrentParams; }
        }

        /// <summary>
        /// This is the column-name prefix; CreateEditor appends the sample number, so sample 2
        /// reads and writes columns such as FocalSlow2Amount.
        /// </summary>
        string m_FieldName = "FocalSlow";

		public EditorFocalSlow()
		{
			m_EditorName				= "FocalSlow";
			m_Name					= "&Focal Slow";
			m_NSamplesMax           = 3;

			m_TreeIndex				= 6;
			m_tblArchive			= "tblFocalSlow";

			m_EditorParamsType		= typeof(EditorFocalSlowParams);
		}

		public override void Undo()
		{
			// Prev returns false when there is no earlier state, and the form is then left as it
			// is.
			if( !m_ParamsStack.Prev() )
				return;
			RefreshEditorForm();

			// At index 0 the params are back at the first stacked state, so the editor is marked
			// unchanged.
			if( m_ParamsStack.Index == 0 )
			{
				SetChanged(false);
			}
		}
		public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
		{
			base.CreateEditor (eegReportControl, editorsContainer);

			FormFocalSlow formFocalSlow = new FormFocalSlow(this);
			m_editorForm = formFocalSlow;

			// Sample 0 keeps the plain names; for sample 2 the name becomes NameNoAmpersand plus "
			// &2", the table tblFocalSlow2 and the prefix FocalSlow2.
			if( Sample != 0 )
			{
				string sampleStr = Sample.ToString();
				m_Name = NameNoAmpersand + " &" + sampleStr;
				m_tblArchive += sampleStr;
				m_FieldName += sampleStr;
				formFocalSlow.LabelFocalSlow.Text = NameNoAmpersand;
			}

			// The first image of the form's image list becomes the editor icon.
			m_Icon = (Bitmap)formFocalSlow.imageList1.Images[0];
		}
		public override void SetupEditorToolbar()
		{
			m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.MorePrevNextUndo;
			// Undo is enabled only when at least one state sits above the base of the stack.
			m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = (m_ParamsStack.Index > 0);

			// More is hidden once the task list reports that no further editor of this kind may be
			// added.
			if( m_EegReport.TasksArray.EditorsLimitOfKindReached(this) )
			{
				m_EegReportControl.TasksToolbar.ButtonMore.Visible = false;
			}
		}
		public override void CopyParamsFromForm()
		{
			FormFocalSlow editorForm = m_editorForm as FormFocalSlow;
            
            // With Amount "none" the other four controls are ignored and every param is reset to
            // defaults. Amount is copied after the if/else in both branches, so the chosen "none"
            // survives that reset.
            if( editorForm.ControlAmount.TaskParam.ToString() == "none" )
            {
				Params.ResetParamsToDefaults();
            }
            else
            {
                editorForm.ControlAmplitude.TaskParam.CopyTo(Params.GetParam("Amplitude"));
                editorForm.ControlLaterality.TaskParam.CopyTo(Params.GetParam("Laterality"));
                editorForm.ControlLocation.TaskParam.CopyTo(Params.GetParam("Location"));
                editorForm.ControlDuration.TaskParam.CopyTo(Params.GetParam("Duration"));
            }

            editorForm.ControlAmount.TaskParam.CopyTo(Params.GetParam("Amount"));


		}

		protected override bool LoadRecordFromDB(string eegName)
		{
			// Returns false without touching the params when there is no database or task array.
			if( m_EegReport.EegReporter.Database == null || m_EegReport.TasksArray == null )
				return false;
			// GetData returning true means a row was read; otherwise the params become empty. The
			// reader is closed in both cases.
			if( m_EegReport.TransactionEEG.GetData() )
			{

				Params.Amount = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Amount");
				Params.Amplitude = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Amplitude");
				Params.Duration = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Duration");
				Params.Laterality = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Laterality");
				Params.Location = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Location");
			}
			else
			{
				Params.ResetParamsToEmpty();
			}
			m_EegReport.TransactionEEG.CloseReader();

			// The record counts as empty when the params are empty or the task list is not in the
			// archive.
			m_IsEmptyRecord = Params.IsEmptyRecord() || m_EegReport.TasksArray.NotInArchive;

            
			// A non-empty sample numbered above 2 looks up the FocalSlow leaf editor for sample 2
			// and makes it visible if found.
			if( !m_IsEmptyRecord && Sample > 2 )
			{
				EditorImpl editorOnset = EegReportControl.EegReport.TasksArray.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 2, false);
				if( editorOnset != null )
					editorOnset.Visible = true;
			}

			// Defaults are filled in only after m_IsEmptyRecord is set, so that flag reflects the
			// loaded data rather than the defaults.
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

		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			// A null key field falls back to the EEG_or_EMU default column, while an empty string
			// is used as given. Update treats null and empty alike.
			string keyID = (keyFieldName==null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			bool recordResult = false;

			DateTime now = System.DateTime.Now;
            
			
			// Every value has its single quotes doubled. The timestamp is written between # marks
			// in invariant MM/dd/yyyy HH:mm:ss form.
			m_EegReport.TransactionEEG.CommandText = "INSERT INTO " + tableName + " (" + keyID + ", " 
				+ m_FieldName + "Amount, " + m_FieldName + "Amplitude, " + m_FieldName + "Laterality, " + m_FieldName + "Location, " + m_FieldName + "Duration, DateModified)"
				+ "VALUES('" + eegName.Replace("'","''") + "', '" + Params.Amount.Replace("'","''")  + "', '" + Params.Amplitude.Replace("'","''")  + "', '" + Params.Laterality.Replace("'","''") + "', '" 
				+ Params.Location.Replace("'","''") + "', '" + Params.Duration.Replace("'","''") + "', #" + now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#);";

			Exception ex = null;
			// Success means at least one affected row; the exception out-parameter is not read.
			// Items are marked archived only on success.
			int result =  m_EegReport.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref ex);
			if( result > 0 )
				recordResult = true;

			if( recordResult )
				SaveItemsToArchived();

			return recordResult;
		}

		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool recordResult = false;
			DateTime now = System.DateTime.Now;

			m_EegReport.TransactionEEG.CommandText = "UPDATE " + tableName + " SET  " 
				+ m_FieldName  + "Amount='" + Params.Amount.Replace("'","''") + "', " 				
				+ m_FieldName  + "Amplitude='" + Params.Amplitude.Replace("'","''") + "', " 
				+ m_FieldName  + "Duration='" + Params.Duration.Replace("'","''") + "', " 
				+ m_FieldName  + "Laterality='" + Params.Laterality.Replace("'","''") + "', " 
				+ m_FieldName  + "Location='" + Params.Location.Replace("'","''") + "', DateModified=#" + now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#";
            
	
			// With a key field, the update is limited by WHERE to eegName; otherwise the
			// EEG_or_EMU column keys the WHERE clause.
			if( keyFieldName != null && keyFieldName != "" )
				m_EegReport.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'","''") + "';";
			else
				m_EegReport.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'","''") + "';";
			
            

			Exception ex = null;
			// As in Insert, a row count above zero is the only success test, and only then are
			// items marked archived.
			int result =  m_EegReport.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref ex);
			if( result > 0 )
				recordResult = true;

			if( recordResult )
				SaveItemsToArchived();

			return recordResult;
		}
		public override void RefreshEditorForm()
		{
			// Missing or empty params leave the form showing its current values.
			if( Params == null || Params.IsEmpty()  )
				return;

			// The cast relies on CreateEditor having already installed a FormFocalSlow.
			FormFocalSlow form = (FormFocalSlow) m_editorForm;
			
			form.ControlAmount.RefreshTaskParam( Params.GetParam("Amount") );			
			form.ControlAmplitude.RefreshTaskParam( Params.GetParam("Amplitude") );
			form.ControlLaterality.RefreshTaskParam( Params.GetParam("Laterality") );
			form.ControlLocation.RefreshTaskParam( Params.GetParam("Location") );
			form.ControlDuration.RefreshTaskParam( Params.GetParam("Duration") );
			
			m_editorForm.Invalidate();
		}
	}
}
