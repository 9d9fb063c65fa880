/*
 * Runs the editor for the alpha section of an EEG report, which has five string fields: Amount,
 * Amplitude, Frequency, Laterality and Location. Values come from the current EEG transaction
 * record or from built-in defaults, go to the form controls through RefreshEditorForm, and come
 * back from the form through CopyParamsFromForm. Insert or Update then writes them to a table as
 * SQL text. Params, m_ParamsStack and m_editorForm are shared with the base class. Before the form
 * is shown, SetupEditor checks the background editor and may force Amount to "no".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
    public class EditorAlpha : TaskEditorImpl
    {
        /// <summary>
        /// The cast needs CurrentParams to be an EditorAlphaParams; any other type makes every
        /// Params access throw.
        /// </summary>
        public EditorAlphaParams Params { get { return ((EditorAlphaParams)CurrentParams); } }
        /// <summary>
        /// LoadRecordFromDB builds its column names from this prefix, so "Alpha" + "Amount" reads
        /// "AlphaAmount". Insert and Update spell the same columns out literally, so a rename must
        /// be made in both places.
        /// </summary>
        string m_FieldName = "Alpha";  // base of the field names in the database

        public EditorAlpha()
        {
            m_EditorName = "Alpha";
            m_Name = "&Alpha";
            m_TreeIndex = 3;
            m_tblArchive = "tblAlpha";

            // Pairs this editor with EditorAlphaParams, the type that Params casts to.
            m_EditorParamsType = typeof(EditorAlphaParams);
        }

        public override void Undo()
        {  
            // Prev returns false when there is nothing to step back to, and then the form is not
            // refreshed.
            if( !m_ParamsStack.Prev() )
                return;

            RefreshEditorForm();
            // Back at the first stack entry, the params match their starting state, so the changed
            // flag is cleared.
            if( m_ParamsStack.Index == 0 )
                SetChanged( false );
        }
    
        /// <summary>
        /// Instantiate this editor's main window form.
        /// </summary>
        public override void CreateEditor(Controls.EegReportControl eegReportControl, object editorsContainer)
        {
            // The base runs first, then the form is built around this editor. The form's first
            // image becomes the tree icon.
            base.CreateEditor(eegReportControl, editorsContainer);
            FormAlpha editorForm = new FormAlpha(this);
            m_editorForm = editorForm;
            m_Icon = (Bitmap)editorForm.imageList1.Images[0];
        }

        public override bool ShowEditorForm()
        {
            // Runs before the base shows the form, so a forced "no" from the background check is
            // already in Params and on the controls when the form appears.
            SetupEditor();
            return base.ShowEditorForm();
        }

        public override void CopyParamsFromForm() 
        { 
            FormAlpha form = m_editorForm as FormAlpha; 

            // A "no" amount resets all five params to their defaults and then copies "no" back
            // into Amount. Example: Amplitude shows "high" and Amount is "no"; afterwards
            // Amplitude is "medium" and Amount is "no".
            if (form.ControlAmount.TaskParam.ToString() == "no")
            {
                // everything is defaulted to no
                Params.ResetParamsToDefaults();
            }
            else
            {
                // the more detailed fields are only applicable if Amount isn't no
                form.ControlAmplitude.TaskParam.CopyTo( Params.GetParam("Amplitude") );
                form.ControlFrequency.TaskParam.CopyTo( Params.GetParam("Frequency") );
                form.ControlLaterality.TaskParam.CopyTo( Params.GetParam("Laterality") );
                form.ControlLocation.TaskParam.CopyTo( Params.GetParam("Location") );
            }

            // amount is always applicable
            form.ControlAmount.TaskParam.CopyTo( Params.GetParam("Amount") ); 
        }

        public override void SetupEditorToolbar()
        {
            // overide defaults
            m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevNextUndo;
            // Undo is enabled only when Undo's Prev has an earlier entry to return to.
            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = (m_ParamsStack.Index > 0) ? true : false;
        }

        protected override bool LoadRecordFromDB(string eegName)
        {
            // Returns false and leaves Params untouched when there is no database or task list.
            if( m_EegReport.EegReporter.Database == null  ||  m_EegReport.TasksArray == null )
                return false;

            // If GetData finds a record, each field is read from its Alpha column; if not, all
            // params are emptied. The reader is closed on both paths.
            if( m_EegReport.TransactionEEG.GetData() )
            {
                Params.Amount = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Amount" );  
                Params.Amplitude = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Amplitude" );  
                Params.Frequency = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Frequency" );  
                Params.Laterality = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Laterality" );  
                Params.Location = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Location" );  
            }
            else
            {
                Params.ResetParamsToEmpty();
            }
            m_EegReport.TransactionEEG.CloseReader();

            // Fields left empty are filled with defaults before the archived and generate copies
            // are saved. A missing record therefore loads as intermittent, medium, 8-10,
            // bilateral, parietal-occipital.
            ResetToDefaultsIfEmpty();
            SaveItemsToArchived();
            SaveItemsToGenerate();          
            return true;
        }
        protected override void ResetToDefaultsIfEmpty() { Params.SetEmptyParamsToDefaults(); }
        protected override void ResetToDefaults() 
        { 
            // Unlike ResetToDefaultsIfEmpty, this overwrites every field and also redraws the
            // form.
            Params.ResetParamsToDefaults();
            RefreshEditorForm();
        }

        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // A null key column name falls back to the EEG_or_EMU column from the reporter
            // defaults.
            string keyField = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;  // sloppy but I dont want to change generated code
            bool retval = false;
            DateTime dateModified = DateTime.Now;

            // Every quoted value doubles its single quotes so it stays inside the SQL string
            // literal. The date goes between # marks in a fixed month/day/year form, so its
            // format does not depend on the current culture.
            m_EegReport.TransactionEEG.CommandText = "INSERT INTO " + tableName + " (" + keyField + ", " +
								                                "AlphaAmount, AlphaAmplitude, AlphaFrequency, AlphaLaterality, AlphaLocation, DateModified)" +
								                                "VALUES('" + eegName.Replace("'", "''") + "', '" + 
												                                Params.Amount.ToString().Replace("'", "''") + "', '" +									
                                                                                Params.Amplitude.ToString().Replace("'", "''") + "', '" +									
                                                                                Params.Frequency.ToString().Replace("'", "''") + "', '" +									
                                                                                Params.Laterality.ToString().Replace("'", "''") + "', '" +									
                                                                                Params.Location.ToString().Replace("'", "''") + "', #" +									
                                                                                dateModified.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#);"
                                                                                                                                ;
            Exception exception = null;
            // Success is judged only by the affected-row count returned here.
            int count = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
            if (count > 0)
                retval = true;
            // The archived copy is updated only after a row was written, so a failed insert leaves
            // the earlier archived values in place.
            if (retval)  
				SaveItemsToArchived();
            return retval;
        }
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            bool retval = false;
            DateTime dateModified = DateTime.Now;

            // Uses the same quote doubling and invariant month/day/year date form as Insert.
            m_EegReport.TransactionEEG.CommandText = "UPDATE " + tableName + " SET " +
						        " AlphaAmount='" + Params.Amount.ToString().Replace("'", "''") + "', " +
                                "AlphaAmplitude='" + Params.Amplitude.ToString().Replace("'", "''") + "', " +
                                "AlphaFrequency='" + Params.Frequency.ToString().Replace("'", "''") + "', " +
                                "AlphaLaterality='" + Params.Laterality.ToString().Replace("'", "''") + "', " +
                                "AlphaLocation='" + Params.Location.ToString().Replace("'", "''") + "', " +
                                "DateModified=#" + dateModified.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#"
                                                                                ;
            // The WHERE column is keyFieldName unless it is null or empty; either case falls back
            // to EEG_or_EMU. Insert falls back only on null.
            if (keyFieldName != null && keyFieldName != "")
                m_EegReport.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
            else
                m_EegReport.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

            Exception exception = null;
            int count = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exception);
            if (count > 0)
                retval = true;
            if (retval)
                SaveItemsToArchived();
            return retval;
        }

        public override void RefreshEditorForm() 
        {
            // With no params, or empty ones, the controls keep what they show.
            if( Params == null   ||  Params.IsEmpty() )
                return;

            FormAlpha form = (FormAlpha) m_editorForm;
            // Each control gets the param of the same name. Invalidate then repaints the form with
            // the new values.
            form.ControlAmount.RefreshTaskParam(Params.GetParam("Amount") );
            form.ControlAmplitude.RefreshTaskParam(Params.GetParam("Amplitude") );
            form.ControlFrequency.RefreshTaskParam(Params.GetParam("Frequency") );
            form.ControlLaterality.RefreshTaskParam(Params.GetParam("Laterality") );
            form.ControlLocation.RefreshTaskParam(Params.GetParam("Location") );
            m_editorForm.Invalidate();
        }

        // ---------------- private


        private void SetupEditor()
        {
            // The check is skipped when there is no task list or no background editor leaf.
            if( m_EegReport.TasksArray == null )
                return;

            // an editor may require another editor to be setup before it can be used
            // note: the background must be hooked up before this can work
            Services.EditorImpl editor = m_EegReport.TasksArray.EditorByType( typeof(EditorBackground), NodeType.Leaf );
            if( editor == null )
                return;

            EditorBackground background = (EditorBackground)editor;
            // Amount is trimmed before comparing, so " no " counts as "no" and raises no warning.
            // With NoWakingEEG set and Amount "intermittent", the user is warned, and Amount
            // becomes "no" and is shown on the form.
            if( background.Params.NoWakingEEG  &&  Params.Amount.Trim() != "no" )
            {
                System.Windows.Forms.MessageBox.Show( "Since background had no waking EEG, alpha has been defaulted to NO.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Params.Amount = "no";
                RefreshEditorForm();
            }
        }
    }


    /// <summary>
    /// Need to derive from TaskEditorParams for each TaskEditor
    /// </summary>
    public class EditorAlphaParams : TaskEditorParams
    {
        public EditorAlphaParams() { }

        /// <summary>
        /// Each string property reads Value.ToString() of the param of that name and writes through
        /// SetParam. The property and param names must match the names used in CreateParams.
        /// </summary>
        public string Amount
        {
                get { return GetParam("Amount").Value.ToString(); }
                set { SetParam("Amount",value); }
        }

        public string Amplitude
        {
                get { return GetParam("Amplitude").Value.ToString(); }
                set { SetParam("Amplitude",value); }
        }
        public string Frequency
        {
                get { return GetParam("Frequency").Value.ToString(); }
                set { SetParam("Frequency",value); }
        }
        public string Laterality
        {
                get { return GetParam("Laterality").Value.ToString(); }
                set { SetParam("Laterality",value); }
        }
        public string Location
        {
                get { return GetParam("Location").Value.ToString(); }
                set { SetParam("Location",value); }
        }

        /// <summary>
        /// These properties hand out the TaskParam objects themselves. XmlIgnore keeps XML
        /// serialization to the five string properties above.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
		public TaskParam AmountParam { get { return GetParam("Amount"); } }
        [System.Xml.Serialization.XmlIgnore]
		public TaskParam AmplitudeParam { get { return GetParam("Amplitude"); } }
        [System.Xml.Serialization.XmlIgnore]
        public TaskParam FrequencyParam { get { return GetParam("Frequency"); } }
        [System.Xml.Serialization.XmlIgnore]
		public TaskParam LateralityParam { get { return GetParam("Laterality"); } }
        [System.Xml.Serialization.XmlIgnore]
		public TaskParam LocationParam { get { return GetParam("Location"); } }
        

        public override void  CreateParams(Services.EditorImpl editor)
        {
            EEGReportControl.Tasks.TaskEditorImpl aeEditor = (TaskEditorImpl) editor;

            // These are the defaults that the reset methods restore. They are registered before
            // the base CreateParams runs.
            TaskParam[] defaultParams = { new TaskParam(aeEditor,"Amount", "intermittent"),
                                          new TaskParam(aeEditor,"Amplitude", "medium"),
                                          new TaskParam(aeEditor,"Frequency", "8-10"),
                                          new TaskParam(aeEditor,"Laterality", "bilateral"),
                                          new TaskParam(aeEditor,"Location", "parietal-occipital")
            };
            SetupDefaultParams(defaultParams);
            
            base.CreateParams(editor);
        }
    }
}
