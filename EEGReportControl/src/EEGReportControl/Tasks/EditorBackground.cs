/*
 * Edits the background part of an EEG report: amplitude, symmetry and continuity as text, plus a
 * no-waking flag. EditorBackgroundParams holds these four values as named TaskParams, and
 * EditorBackground moves them between a FormBackground, the params stack and the report database.
 * CreateEditor must run first, since the other form methods cast m_editorForm to FormBackground.
 * LoadRecordFromDB reads a row, fills defaults, snapshots the values and refreshes the form.
 * CopyParamsFromForm pulls user edits back, and Insert or Update builds SQL text from Params and
 * refreshes the archived snapshot only when a row is affected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using WordReport ;
using Control=System.Windows.Forms.Control;

namespace EEGReportControl.Tasks
{
    /// <summary>
    /// Editor for the background record (amplitude, symmetry, continuity, no-waking flag). It is
    /// exposed to COM.
    /// </summary>
    [ComVisible(true)]
    public class EditorBackground : TaskEditorImpl
    {
        /// <summary>
        /// The cast assumes CurrentParams holds the type set in m_EditorParamsType by the
        /// constructor; any other type throws InvalidCastException.
        /// </summary>
        public EditorBackgroundParams Params { get { return (EditorBackgroundParams)CurrentParams; } }

        /// <summary>
        /// Only LoadRecordFromDB uses this prefix. Insert and Update write the literal
        /// "Background..." column names, so changing it affects reading alone.
        /// </summary>
        private string m_FieldName = "Background";

		/// <summary>
		/// The ampersand in m_Name marks the mnemonic letter, while m_EditorName keeps the plain
		/// name.
		/// </summary>
		public EditorBackground()
		{
			m_Name = "&Background";
            m_EditorName = "Background";
            m_TreeIndex = 2;
            m_tblArchive = "tblBackground";
			m_EditorParamsType = typeof(EditorBackgroundParams);
        }

        public override void Undo()
        {
            // Prev returns false when no earlier state exists, and then neither the form nor the
            // changed flag is touched.
            if (m_ParamsStack.Prev() == false) return ;
            RefreshEditorForm();
            // Index 0 is the first stacked state, so stepping back to it clears the changed flag.
            if (m_ParamsStack.Index == 0) SetChanged(false);
        }

        public override void CreateEditor(EEGReportControl.Controls.EegReportControl eegReportControl, object editorsContainer)
        {
            // The base setup runs before the form is built, and the icon can only be read once the
            // form and its image list exist.
            base.CreateEditor(eegReportControl, editorsContainer);
            var formBack= new FormBackground(this);
            m_editorForm = formBack;
            m_Icon = (Bitmap)formBack.imageList1.Images[0];
        }

        public override void SetupEditorToolbar()
        {
            // This style has no More button because only one background editor is offered.
            m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevNextUndo;
            // Undo is enabled only when the stack holds an earlier state to step back to.
            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = m_ParamsStack.Index > 0;
         }

        public override void CopyParamsFromForm()
        {
            // With the as cast, a form of another type gives null and the next line throws, so
            // CreateEditor must have stored a FormBackground.
            var form= m_editorForm as FormBackground ;
            form.ControlAmplitude.TPComboBox.TaskParam.CopyTo(Params.GetParam("Amplitude"));
            form.ControlSymmetry.TPComboBox.TaskParam.CopyTo(Params.GetParam("Symmetry"));
            form.ControlContinuity.TPComboBox.TaskParam.CopyTo(Params.GetParam("Continuity"));
            // NoWakingEEG comes from a checkbox, not a combobox param.
            Params.NoWakingEEG = form.CheckBoxWaking.Checked;
        }

        protected override bool LoadRecordFromDB(string eegName)
        {
            // Without a database or task array, the method returns false and leaves Params and the
            // form as they are.
            if (m_EegReportControl.EegReporter.Database == null || m_EegReport.TasksArray == null) return false;

            if (m_EegReport.TransactionEEG.GetData())
            {
                // Each column name is prefix plus field, so "Background" + "Amplitude" reads
                // BackgroundAmplitude.
                Params.Amplitude = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Amplitude");
                Params.Symmetry = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Symmetry");
                Params.Continuity = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Continuity");
                // The NoWakingEEG column has no prefix.
                Params.NoWakingEEG = m_EegReport.TransactionEEG.BoolByName("NoWakingEEG");
            }
            else
                Params.ResetParamsToEmpty();

            // The reader is closed on both paths, after any values have been read.
            m_EegReport.TransactionEEG.CloseReader();
            // Defaults are filled in before the archived and generate snapshots are taken. Unlike
            // seizures, loading also refreshes the form.
            ResetToDefaultsIfEmpty();
            SaveItemsToArchived();
            SaveItemsToGenerate();
            RefreshEditorForm();
            return true;
        }

        protected override void ResetToDefaultsIfEmpty()
        {
            // Only empty params take their defaults here; values already set are kept.
            Params.SetEmptyParamsToDefaults();
        }
        
        protected override void ResetToDefaults()
        {
            // Unlike ResetToDefaultsIfEmpty, every param is overwritten, and the form is refreshed
            // to show it.
            Params.ResetParamsToDefaults();
            RefreshEditorForm();
        }        

        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // Only a null keyFieldName falls back to the EEG_or_EMU default column; an empty
            // string is used as given, unlike in Update.
            var fieldName = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName; 
            var bResult = false;
            // The time is formatted with the invariant culture, so the date literal inside # marks
            // keeps month-first order on any machine locale.
            var time = DateTime.Now;

            TransactionEEG transaction = m_EegReport.TransactionEEG;
            // NoWakingEEG is written unquoted as True or False. The text values have their single
            // quotes doubled.
            transaction.CommandText = "INSERT INTO " + tableName + " (" +fieldName +  ", BackgroundAmplitude, BackgroundSymmetry, BackgroundContinuity, NoWakingEEG, DateModified)VALUES('" + eegName.Replace("'", "''") + "', '" + 
                Params.Amplitude.Replace("'", "''") + "', '" + Params.Symmetry.Replace("'", "''") + "', '" +  Params.Continuity.Replace("'", "''") + "', " + Params.NoWakingEEG.ToString() +", #"+time.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+"#);";

            Exception exc = null;
            // retVal is the count of affected rows, so zero means nothing was written and bResult
            // stays false.
            int retVal = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exc);

            // Only an affected row counts as success and refreshes the archived snapshot.
            if (retVal > 0) bResult = true;
            if (bResult == true)
                SaveItemsToArchived();
            return bResult;
        }

        protected override bool Update(string tblName, string keyFieldName, string eegName)
        {
            bool bResult = false;
            var time = DateTime.Now;
            
            TransactionEEG transaction = m_EegReport.TransactionEEG;
            transaction.CommandText = "UPDATE " + tblName + " SET  BackgroundAmplitude" + "='" + Params.Amplitude.Replace("'", "''") + "', BackgroundSymmetry" + "='" + Params.Symmetry.Replace("'", "''") + 
                    "', BackgroundContinuity" + "='" + Params.Continuity.Replace("'", "''") + "', NoWakingEEG" + "=" + Params.NoWakingEEG.ToString() + ", DateModified=#"+time.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+"#";
            // A null or empty key name selects the EEG_or_EMU default column for the WHERE clause.
            if (keyFieldName != null && keyFieldName != "") 
                transaction.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
            else
                transaction.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

            Exception exc = null;
            int retVal = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exc);

            if (retVal > 0) bResult = true;
            if (bResult == true)
                SaveItemsToArchived();
            return bResult;
        }

        public override void RefreshEditorForm()
        {
            // Nothing is shown while the params are null or empty.
            if (Params == null || Params.IsEmpty()  ) return ;

            // A direct cast is used here, so a form of the wrong type throws InvalidCastException
            // rather than giving null.
            var form= (FormBackground) m_editorForm ;
            form.ControlAmplitude.TPComboBox.RefreshTaskParam(Params.GetParam("Amplitude"));
            form.ControlSymmetry.TPComboBox.RefreshTaskParam(Params.GetParam("Symmetry"));
            form.ControlContinuity.TPComboBox.RefreshTaskParam(Params.GetParam("Continuity"));
            // The checkbox is set from the bool param, the reverse of CopyParamsFromForm.
            form.CheckBoxWaking.Checked= Params.NoWakingEEG;

            // Invalidate requests a repaint so the form shows the new values.
            form.Invalidate();

        }
    }

    /// <summary>
    /// Typed wrappers over named TaskParams; every name used by these properties must match one
    /// created in CreateParams.
    /// </summary>
    public class EditorBackgroundParams : TaskEditorParams
    {
        public EditorBackgroundParams() { }

        public string Amplitude
        {
            // The param value is returned as text, which is what Insert and Update quote into SQL.
            get { return GetParam("Amplitude").Value.ToString(); }
            set { SetParam("Amplitude", value); }
        }

        public string Symmetry
        {
            get { return GetParam("Symmetry").Value.ToString(); }
            set { SetParam("Symmetry", value); }
        }

        public string Continuity
        {
            get { return GetParam("Continuity").Value.ToString(); }
            set { SetParam("Continuity", value); }
        }

        public bool NoWakingEEG
        {
            // The cast requires a bool Value. The default created in CreateParams is false.
            get { return (bool)GetParam("NoWakingEEG").Value; }
            set { SetParam("NoWakingEEG", value); }
        }

        /// <summary>
        /// XmlIgnore keeps these TaskParam accessors out of XmlSerializer output, so only the plain
        /// value properties appear there.
        /// </summary>
        [XmlIgnore]
        public TaskParam AmplitudeParam { get { return GetParam("Amplitude") ; } }

        [XmlIgnore]
        public TaskParam SymmetryParam { get { return GetParam("Symmetry") ; } }

        [XmlIgnore]
        public TaskParam ContinuityParam { get { return GetParam("Continuity") ; } }

        [XmlIgnore]
        public TaskParam NoWakingEEGParam { get { return GetParam("NoWakingEEG"); } }

        public override void CreateParams(EditorImpl editor)
        {
            // The cast requires a TaskEditorImpl, since each TaskParam is bound to that editor.
            var e = (TaskEditorImpl)editor;
            
            // These defaults are what ResetToDefaultsIfEmpty puts in place of empty values after
            // loading.
            TaskParam[] taskParams = 
				{
                  new TaskParam(e, "Amplitude", "normal amplitude"), 
                  new TaskParam(e, "Symmetry", "symmetry"), 
                  new TaskParam(e, "Continuity", "continuous"), 
                  new TaskParam(e, "NoWakingEEG", false) 
				};
            // The four defaults are registered before base.CreateParams is called.
            SetupDefaultParams(taskParams);

            base.CreateParams(editor);  
        }
    }
}
