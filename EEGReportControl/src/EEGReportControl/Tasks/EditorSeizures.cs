/*
 * A task editor for seizure findings that keeps four values, Amount, Character, Laterality and
 * Location, in an EditorSeizuresParams. CreateEditor builds the FormSeizures and, for a nonzero
 * Sample, adds the sample number to the display name, archive table and column prefix, so several
 * seizure editors can each keep their own columns. Values go from form to Params in
 * CopyParamsFromForm and back in RefreshEditorForm. They come from the current TransactionEEG row
 * in LoadRecordFromDB and are written with hand-built SQL in Insert and Update. Undo walks
 * m_ParamsStack back and redraws the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using WordReport;
using Control=System.Windows.Forms.Control;

namespace EEGReportControl.Tasks
{
	public class EditorSeizures :TaskEditorImpl
	{    
		/// <summary>
		/// The cast only holds because the constructor sets m_EditorParamsType to
		/// EditorSeizuresParams.
		/// </summary>
		public EditorSeizuresParams Params { get {return (EditorSeizuresParams)CurrentParams;} }

        /// <summary>
        /// Column prefix; for Sample 2, CreateEditor turns it into "Seizures2", so the columns read
        /// become Seizures2Amount, Seizures2Character and so on.
        /// </summary>
        private string m_FieldName = "Seizures";

		public EditorSeizures()
		{
		    m_EditorName = "Seizures";
            m_Name = "Sei&zures";
		    m_NSamplesMax = 3;
		    m_TreeIndex = 8;

            m_tblArchive = "tblSeizures";
			m_EditorParamsType = typeof(EditorSeizuresParams);
        }

        /// <summary>
        /// Does nothing when the stack has no earlier entry, and clears the changed flag once back
        /// at index 0.
        /// </summary>
        public override void Undo()
        {
            if (m_ParamsStack.Prev() == false) return ;
            RefreshEditorForm();
            if (m_ParamsStack.Index == 0) SetChanged(false);
        }

        public override void CreateEditor(EEGReportControl.Controls.EegReportControl eegReportControl, object editorsContainer)
        {
            base.CreateEditor(eegReportControl, editorsContainer);

            var formSeiz= new FormSeizures(this);
            m_editorForm = formSeiz;

            // Sample 0 keeps the base names; Sample 2 gives m_Name = NameNoAmpersand + " &2",
            // table "tblSeizures2" and prefix "Seizures2".
            if (Sample != 0)
            {
                var strSample = Sample.ToString();
                
                m_Name = NameNoAmpersand + " &" + strSample;

                m_tblArchive += strSample;
                m_FieldName += strSample;

                formSeiz.LabelSeizures.Text = NameNoAmpersand; 
            }
            m_Icon = (Bitmap)formSeiz.imageList1.Images[0];
        }
        public override void SetupEditorToolbar()
        {
            m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.MorePrevNextUndo;
            // Undo is only enabled while the stack holds an earlier state.
            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = m_ParamsStack.Index > 0;
            if (m_EegReport.TasksArray .EditorsLimitOfKindReached (this )) m_EegReportControl.TasksToolbar.ButtonMore.Visible = false;
        }

        public override void CopyParamsFromForm()
        {
            var form = m_editorForm as FormSeizures;

            // An Amount of "none" resets the other three to defaults instead of reading them from
            // the form; Amount is copied last so that reset cannot overwrite the chosen Amount.
            if (form.ControlAmount.TaskParam.ToString() == "none")
                Params.ResetParamsToDefaults();
            else
            {
                form.ControlCharacter.TaskParam.CopyTo(Params.GetParam("Character"));
                form.ControlLaterality.TaskParam.CopyTo(Params.GetParam("Laterality"));
                form.ControlLocation.TaskParam.CopyTo(Params.GetParam("Location"));
            }
            form.ControlAmount.TaskParam.CopyTo(Params.GetParam("Amount"));
        }

        /// <summary>
        /// Returns false without a database or TasksArray. Otherwise it fills Params from the
        /// current transaction row, or empties them when GetData finds no data, and closes the
        /// reader in both cases.
        /// </summary>
        protected override bool LoadRecordFromDB(string eegName)
        {
            if (m_EegReport.EegReporter.Database == null || m_EegReport.TasksArray == null) return false;

            if (m_EegReport.TransactionEEG.GetData())
            {
                Params.Amount      = m_EegReport.TransactionEEG.StringByName( m_FieldName+ "Amount");
                Params.Character   = m_EegReport.TransactionEEG.StringByName( m_FieldName+ "Character");
                Params.Laterality  = m_EegReport.TransactionEEG.StringByName( m_FieldName+ "Laterality");
                Params.Location    = m_EegReport.TransactionEEG.StringByName( m_FieldName+ "Location");
            }
            else
                Params.ResetParamsToEmpty();
            
            m_EegReport.TransactionEEG.CloseReader();

            // A record counts as empty when its params are empty or TasksArray reports
            // NotInArchive.
            m_IsEmptyRecord = Params.IsEmptyRecord() || m_EegReport.TasksArray.NotInArchive;
            // When this editor's sample is above 2 and holds data, it looks up the EditorSeizures
            // leaf editor for argument 2 and makes it visible if one is found.
            if (m_IsEmptyRecord == false  && Sample > 2  )
            {
                var ed = EegReportControl.EegReport.TasksArray.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 2, false);
                if (ed!=null) ed.Visible = true ;
            }
            // Defaults are filled in before both snapshots are saved, so the saved states include
            // them.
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


        /// <summary>
        /// The key column falls back to Defaults.EEG_or_EMU only when keyFieldName is null. Every
        /// value has its single quotes doubled, so O'Brien is stored as 'O''Brien'. DateModified is
        /// written as a #MM/dd/yyyy HH:mm:ss# literal in the invariant culture, so it does not
        /// depend on local date settings.
        /// </summary>
        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            var fieldName = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName; 
            var bResult = false;
            var time = DateTime.Now;

            TransactionEEG transaction = m_EegReport.TransactionEEG;
            transaction.CommandText = "INSERT INTO " + tableName + " (" + fieldName + ", " + m_FieldName + "Amount" + ", " + m_FieldName + "Character" + ", " + m_FieldName + "Laterality" + ", " + m_FieldName + "Location"+", DateModified)VALUES('" + eegName.Replace("'", "''") + "', '" + 
                Params.Amount.Replace("'", "''") + "', '" + Params.Character.Replace("'", "''") + "', '" + Params.Laterality.Replace("'", "''") + "', '" + Params.Location.Replace("'", "''") + "', #"+time.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+"#);";

            Exception exc = null;
            int retVal = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exc);

            // Success means at least one row was affected, and only then is the archived snapshot
            // refreshed.
            if (retVal > 0) bResult = true;
            if (bResult == true)
            {
                SaveItemsToArchived();
            }
            return bResult;
        }

        /// <summary>
        /// Sets the four prefixed columns and DateModified on the row whose key matches eegName.
        /// The key column is keyFieldName, or Defaults.EEG_or_EMU when that is null or empty, and
        /// quotes are doubled as in Insert.
        /// </summary>
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            bool bResult = false;
            var time = DateTime.Now;

            TransactionEEG transaction = m_EegReport.TransactionEEG;
            transaction.CommandText = "UPDATE " + tableName + " SET  " + m_FieldName + "Amount" + "='" + Params.Amount.Replace("'", "''") + 
                    "', " + m_FieldName + "Character" + "='" + Params.Character.Replace("'", "''") + "', " + m_FieldName + "Laterality" + "='" + Params.Laterality.Replace("'", "''") + 
                    "', " + m_FieldName + "Location" + "='" + Params.Location.Replace("'", "''") + "', DateModified=#"+time.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+"#";
            if (keyFieldName != null && keyFieldName != "")
                transaction.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
            else
                transaction.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

            Exception exc = null;
            int retVal = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue , ref exc);

            if (retVal > 0) bResult = true;
            if (bResult == true)
            {
                SaveItemsToArchived();
            }
            
            return bResult;
        }

        public override void RefreshEditorForm()
        {
            // Skipped when there are no params or they are empty; otherwise each control is
            // reloaded from its named param and the form repainted.
            if (Params == null || Params.IsEmpty()) return;
            var form = (FormSeizures)m_editorForm;
            form.ControlAmount.RefreshTaskParam(Params.GetParam("Amount"));
            form.ControlCharacter.RefreshTaskParam(Params.GetParam("Character"));
            form.ControlLaterality.RefreshTaskParam(Params.GetParam("Laterality"));
            form.ControlLocation.RefreshTaskParam(Params.GetParam("Location"));

            form.Invalidate();
        }
    }

    /// <summary>
    /// Typed access to the four named TaskParams. The TaskParam accessors carry XmlIgnore, so
    /// XmlSerializer skips them and keeps only the string properties, which read each Value as text
    /// and write it through SetParam.
    /// </summary>
    public class EditorSeizuresParams : TaskEditorParams
    {
        public EditorSeizuresParams()
        {
        }
        
        [XmlIgnore]
        public TaskParam AmountParam { get { return GetParam("Amount"); } }

        [XmlIgnore]
        public TaskParam LateralityParam { get { return GetParam("Laterality"); } }

        [XmlIgnore]
        public TaskParam LocationParam { get { return GetParam("Location"); } }

        [XmlIgnore]
        public TaskParam CharacterParam { get { return GetParam("Character"); } }

        public string Amount
        {
            get { return GetParam("Amount").Value.ToString(); }
            set { SetParam("Amount", value); }
        }

        public string Laterality
        {
            get { return GetParam("Laterality").Value.ToString(); }
            set { SetParam("Laterality", value); }
        }

        public string Location
        {
            get { return GetParam("Location").Value.ToString(); }
            set { SetParam("Location", value); }
        }

        public string Character
        {
            get { return GetParam("Character").Value.ToString(); }
            set { SetParam("Character", value); }
        }

        public override void CreateParams(EditorImpl editor)
        {
            var e = (TaskEditorImpl)editor;
    
            // Defaults are "none" for Amount and empty for the rest; the "none" is the value
            // CopyParamsFromForm checks for.
            TaskParam[] taskParams =
                new TaskParam[]
				{
				  new TaskParam(e, "Amount", "none"), 
                  new TaskParam(e, "Laterality", ""), 
                  new TaskParam(e, "Location", ""), 
                  new TaskParam(e, "Character", "") 
				};
			// The defaults are registered before the base CreateParams runs.
			SetupDefaultParams(taskParams);

			base.CreateParams(editor);
        }
    }
}
