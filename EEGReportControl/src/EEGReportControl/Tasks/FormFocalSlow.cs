/*
 * Provides the edit page for a focal slowing task and the base class its editor builds on.
 * FormFocalSlow links five combo boxes to the editor's named parameters, reports each value change
 * to the editor, and shows the four detail combos only while Amount is not "none". TaskEditorImpl
 * keeps the current parameters on a stack plus two snapshots: archived values and values from the
 * last generation. Each load runs in the same order: set m_IsLoading, reset to defaults, load the
 * record, invalidate the form, then finalize. Saves insert or update depending on whether the EEG
 * transaction record already exists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class FormFocalSlow : System.Windows.Forms.UserControl, IEditorsForm
	{
        /// <summary>
        /// The constructor assigns an EditorFocalSlow here, so the form talks to its editor only
        /// through the base class.
        /// </summary>
        private TaskEditorImpl m_ParentEditor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label Label3;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.Label Label2;
        private System.Windows.Forms.Label Label1;
        public System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.Label LabelFocalSlow;
        public ControlTaskParamCombo ControlAmount;
        public ControlTaskParamCombo ControlLaterality;
        public ControlTaskParamCombo ControlLocation;
        public ControlTaskParamCombo ControlDuration;
        public ControlTaskParamCombo ControlAmplitude;
        private System.ComponentModel.IContainer components;

		public FormFocalSlow(EditorFocalSlow editorFocalSlow)
		{
            InitializeComponent();

            m_ParentEditor = editorFocalSlow;
            
            // Runs after InitializeComponent because the combo controls exist only from then on.
            // Each combo is bound to the parameter of the same name on the editor, and only
            // Location gets a non-empty last argument.
            ControlAmount.TPComboBox.LinkToEditorForm(m_ParentEditor, editorFocalSlow.Params.GetParam("Amount"),
                "frmFocalSlow", "cboFocalSlowAmount", "Focal Slow", "Amount", "");
            ControlAmplitude.TPComboBox.LinkToEditorForm(m_ParentEditor, editorFocalSlow.Params.GetParam("Amplitude"),
                "frmFocalSlow", "cboFocalSlowAmplitude", "Focal Slow", "Amplitude", "");
            ControlLaterality.TPComboBox.LinkToEditorForm(m_ParentEditor, editorFocalSlow.Params.GetParam("Laterality"),
                "frmFocalSlow", "cboFocalSlowLaterality", "Focal Slow", "Laterality", "");
            ControlLocation.TPComboBox.LinkToEditorForm(m_ParentEditor, editorFocalSlow.Params.GetParam("Location"),
                "frmFocalSlow", "cboFocalSlowLocation", "Focal Slow", "Location", "Location");
            ControlDuration.TPComboBox.LinkToEditorForm(m_ParentEditor, editorFocalSlow.Params.GetParam("Duration"),
                "frmFocalSlow", "cboFocalSlowDuration", "Focal Slow", "Duration", "");
        }

        /// <summary>
        /// Frees the designer's component container, which owns imageList1.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFocalSlow));
            this.label5 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.LabelFocalSlow = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlDuration = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 136);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(144, 16);
            this.label5.TabIndex = 7;
            this.label5.Text = "Focal Slow Location:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(8, 104);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(144, 16);
            this.Label3.TabIndex = 8;
            this.Label3.Text = "Focal Slow Laterality:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(8, 72);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(144, 16);
            this.Label4.TabIndex = 9;
            this.Label4.Text = "Focal Slow Amplitude:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(8, 168);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(144, 16);
            this.Label2.TabIndex = 6;
            this.Label2.Text = "Focal Slow Duration:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 40);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(144, 16);
            this.Label1.TabIndex = 10;
            this.Label1.Text = "Focal Slow Amount:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LabelFocalSlow
            // 
            this.LabelFocalSlow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.LabelFocalSlow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelFocalSlow.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelFocalSlow.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelFocalSlow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelFocalSlow.Location = new System.Drawing.Point(0, 0);
            this.LabelFocalSlow.Name = "LabelFocalSlow";
            this.LabelFocalSlow.Size = new System.Drawing.Size(469, 24);
            this.LabelFocalSlow.TabIndex = 11;
            this.LabelFocalSlow.Text = "Focal Slow 1:";
            this.LabelFocalSlow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ControlAmount
            // 
            this.ControlAmount.Location = new System.Drawing.Point(160, 40);
            this.ControlAmount.Name = "ControlAmount";
            this.ControlAmount.Size = new System.Drawing.Size(280, 24);
            this.ControlAmount.TabIndex = 17;
            this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlLaterality
            // 
            this.ControlLaterality.Location = new System.Drawing.Point(160, 104);
            this.ControlLaterality.Name = "ControlLaterality";
            this.ControlLaterality.Size = new System.Drawing.Size(280, 24);
            this.ControlLaterality.TabIndex = 19;
            this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlLocation
            // 
            this.ControlLocation.Location = new System.Drawing.Point(160, 136);
            this.ControlLocation.Name = "ControlLocation";
            this.ControlLocation.Size = new System.Drawing.Size(280, 24);
            this.ControlLocation.TabIndex = 20;
            this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlDuration
            // 
            this.ControlDuration.Location = new System.Drawing.Point(160, 168);
            this.ControlDuration.Name = "ControlDuration";
            this.ControlDuration.Size = new System.Drawing.Size(280, 24);
            this.ControlDuration.TabIndex = 21;
            this.ControlDuration.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlAmplitude
            // 
            this.ControlAmplitude.Location = new System.Drawing.Point(160, 72);
            this.ControlAmplitude.Name = "ControlAmplitude";
            this.ControlAmplitude.Size = new System.Drawing.Size(280, 24);
            this.ControlAmplitude.TabIndex = 22;
            this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // FormFocalSlow
            // 
            this.Controls.Add(this.ControlAmplitude);
            this.Controls.Add(this.ControlDuration);
            this.Controls.Add(this.ControlLocation);
            this.Controls.Add(this.ControlLaterality);
            this.Controls.Add(this.ControlAmount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.LabelFocalSlow);
            this.Name = "FormFocalSlow";
            this.Size = new System.Drawing.Size(469, 497);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormFocalSlow_Paint);
            this.ResumeLayout(false);

        }
        #endregion

        // ************************************************************************
        // IEditorsForm
        // ************************************************************************
        public bool OnShow()
        {
            // Focus always starts on Amount, and visibility is set before the page is first drawn.
            ActiveControl = ControlAmount;
            UpdateControlsVisibility();
            return false;
        }
        public void OnChangeControl(Control sender)
        {
        }
        /// <summary>
        /// Only a plain Enter is handled. SelectNextControl moves forward over tab stops and nested
        /// controls without wrapping, so it returns false at the last control. The editor then
        /// moves on to the next task page.
        /// </summary>
        public void KeyDownImpl(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                if (e.Modifiers == System.Windows.Forms.Keys.None)
                {
                    if (!SelectNextControl(this.ActiveControl, true, true, true, false))
                    {   // We are at the last control ->  Goto next editor page
                        if (m_ParentEditor != null)
                            m_ParentEditor.LastControlLeave();
                    }
                    else 
                        RemoveSelectionFromCombo();
                }
            }
        }

        /// <summary>
        /// The four detail combos depend on Amount. When Amount's parameter text is "none" they are
        /// hidden, and any other value shows all four.
        /// </summary>
        private void UpdateControlsVisibility()
        {
            bool show = (ControlAmount.TaskParam.ToString() != "none");
            ControlAmplitude.Visible = show;
            ControlLaterality.Visible = show;
            ControlLocation.Visible = show;
            ControlDuration.Visible = show;
            RemoveSelectionFromCombo();
        }

        /// <summary>
        /// Select(0, 0) puts the caret at the start with no highlighted text. Amount is not
        /// included.
        /// </summary>
        private void RemoveSelectionFromCombo()
        {
            // Remove selection in ComboBoxes
            ControlAmplitude.TPComboBox.Select(0, 0);
            ControlLaterality.TPComboBox.Select(0, 0);
            ControlLocation.TPComboBox.Select(0, 0);
            ControlDuration.TPComboBox.Select(0, 0);
        }
        /// <summary>
        /// The editor decides whether the form's values really changed. Visibility is recomputed
        /// afterwards because the change may have been to Amount.
        /// </summary>
        private void Control_ComboBoxValueChanged(object sender, EventArgs e)
        {
            if (m_ParentEditor != null)
                m_ParentEditor.AddParamsFromFormIfDifferent((Control)sender);
            UpdateControlsVisibility();
        }

        /// <summary>
        /// Visibility is reapplied on every repaint, so an Invalidate such as the one in
        /// RefreshEditorForm brings the detail combos in line with the current Amount.
        /// </summary>
        private void FormFocalSlow_Paint(object sender, PaintEventArgs e)
        {
            UpdateControlsVisibility();
        }

	}

    /// <summary>
    /// Subclasses must set m_EditorParamsType and implement the four abstract hooks. Creating an
    /// EditorParams of that type needs a public parameterless constructor because of
    /// Activator.CreateInstance.
    /// </summary>
    public abstract class TaskEditorImpl : EEGReportControl.Services.EditorImpl
    {
        /// <summary>
        /// If this is still null when CreateEditor runs, ResetAllParamsToDefaults returns false and
        /// the stack stays null.
        /// </summary>
        protected Type m_EditorParamsType = null;
        protected EditorParams m_ArchivedParams = null;
        protected EditorParamsStack m_ParamsStack = null;
        protected EEGReportControl.Controls.EegReport m_EegReport = null;
        /// <summary>
        /// Marks a record with no stored data. LoadFinalize and SaveFinalize use it to hide later
        /// samples.
        /// </summary>
        protected bool m_IsEmptyRecord = false;
        /// <summary>
        /// While true, AddParamsFromFormIfDifferent ignores form changes, so controls filled during
        /// a load add no undo entries.
        /// </summary>
        protected bool m_IsLoading = false;

        // TCON-TTRAIN-SAVEPARAMS : Generating DerivativaRecordsForRange requires params From last save. Since range may include unsaved records
        protected EditorParams m_GenerateParams = null;

        protected abstract bool LoadRecordFromDB(string eegName);

        protected abstract void ResetToDefaults();

        protected abstract void ResetToDefaultsIfEmpty();

        public abstract void CopyParamsFromForm();

        //*****  Properties *****************************************************
        public EditorParams CurrentParams
        {
            // Returns null until ResetAllParamsToDefaults has built the stack.
            get
            {
                if (m_ParamsStack != null)
                    return m_ParamsStack.Params;
                else
                    return null;        
            }
        }
        public EditorParams ArchivedParams { get { return m_ArchivedParams; } }
        public Type EditorParamsType { get { return m_EditorParamsType; } }
        
        public EEGReportControl.Controls.EegReport EegReport { get { return m_EegReport; } }


        /// <summary>
        /// Gets the parametrers used from the last time the report was generated. This may be different from the data in the database.
        /// </summary>
        public EditorParams GenerateParams { get { return m_GenerateParams; } }

        public TaskEditorImpl()
            : base()
        {
        }

        //*****  Methods  *******************************************************
        public override void CreateEditor(EEGReportControl.Controls.EegReportControl eegReportControl, object editorsContainer)
        {
            // The container must be an EegReport, otherwise the cast throws.
            this.m_EegReport = (EEGReportControl.Controls.EegReport)editorsContainer;
            this.m_EegReportControl = eegReportControl;
            ResetAllParamsToDefaults();
        }
        /// <summary>
        /// Leaves the stack with exactly one default entry. The archived and generate snapshots are
        /// separate fresh instances, so later comparisons check values rather than a shared object.
        /// </summary>
        public override bool ResetAllParamsToDefaults()
        {
            if (m_EditorParamsType == null)
                return false;
            if (m_ParamsStack == null)
                m_ParamsStack = new EditorParamsStack(this);
            else
                m_ParamsStack.RemoveAll();
            EditorParams p = CreateEditorParams();
            m_ParamsStack.Add(p);
            m_ArchivedParams = CreateEditorParams();
            m_GenerateParams = CreateEditorParams();
            return true;
        }
        public override void LastControlLeave()
        {
            if (m_EegReport.TasksArray != null)
                m_EegReport.TasksArray.Next();
        }
        public override bool CompareParamsToArchived()
        {
            // The same object is trivially equal. Otherwise the check falls back to comparing
            // values.
            if (this.CurrentParams == ArchivedParams)
                return true;
            else
                return CurrentParams.CompareParams(ArchivedParams);
        }
        public override EditorParams CreateEditorParams()
        {
            EditorParams p = (EditorParams)Activator.CreateInstance(m_EditorParamsType);
            p.CreateParams(this);
            return p;
        }


        #region Load SaveObject
        public bool LoadFromImport()
        {
            m_IsLoading = true;
            Reset();
            bool success = LoadRecordFromImport();
            RefreshEditorForm();
            LoadFinalize();
            return success;
        }
        public bool LoadFromNew()
        {
            m_IsLoading = true;
            Reset();
            LoadRecordFromNew();
            RefreshEditorForm();
            LoadFinalize();
            return true;
        }
        /// <summary>
        /// An empty name returns false without touching any state. If the transaction has no
        /// record, the editor is reset and marked empty, and the method returns false.
        /// </summary>
        public bool LoadFromDB(string eegName)
        {
            if (eegName == null || eegName == "")
                return false;

            m_IsLoading = true;
            Reset();
            
            bool success=false;
            if (m_EegReport.TransactionEEG.ExistsInDataSet())
                success = LoadRecordFromDB(eegName);
            else
                m_IsEmptyRecord = true;
            
            RefreshEditorForm();
            LoadFinalize();
            return success;
        }
        public bool LoadFromClient()
        {
            m_IsLoading = true;
            Reset();
            bool success = LoadRecordFromClient();
            RefreshEditorForm();
            LoadFinalize();
            return success;
        }

        /// <summary>
        /// The base Insert and Update always return false, so saving works only in subclasses that
        /// override them. SaveFinalize clears the changed flag whether or not the write succeeded.
        /// </summary>
        public virtual bool Save(string eegName)
        {
            if (eegName == null || eegName == "")
                return false;

            bool success=false;

            string key = m_EegReport.TransactionEEG.RecordStatus.FieldName;

            if (!m_EegReport.TransactionEEG.ExistsInDataSet())
                success = Insert(m_tblArchive, key, eegName);
            else
                success = Update(m_tblArchive, key, eegName);
            
            SaveFinalize();

            return success;
        }

        public virtual void Undo()
        {
            SetChanged(false);
        }

        public virtual void Reset()
        {
            ResetAllParamsToDefaults();
            SetChanged(false);
        }
        #endregion Load SaveObject



        /// <summary>
        /// Generation is needed once the current values differ from those last copied by
        /// SaveItemsToGenerate.
        /// </summary>
        public override bool DerivativeGenerationRequired()
        {
            if (CurrentParams == GenerateParams)
                return false;
            return !CurrentParams.CompareParams(GenerateParams);
        }

        
        protected virtual bool ValidateEditor()
        {
            return true;
        }

        protected virtual bool LoadRecordFromNew()
        {
            if (m_EegReport.TasksArray == null)
                return false;
            m_IsEmptyRecord = true;
            return true;
        }
        protected virtual bool LoadRecordFromImport()
        {
            if (m_EegReport.TasksArray == null)
                return false;
            m_IsEmptyRecord = true;
            return true;
        }

        /// <summary>
        /// Copies into the existing snapshot object, so it stays a separate instance from the stack
        /// entries.
        /// </summary>
        public void SaveItemsToArchived()
        {
            CurrentParams.CopyTo(ArchivedParams);
        }
        public void SaveItemsToGenerate()
        {
            CurrentParams.CopyTo(GenerateParams);
        }

        /// <summary>
        /// Resets to defaults a second time after LoadFromClient's own Reset.
        /// </summary>
        protected virtual bool LoadRecordFromClient()
        {
            if (m_EegReport.TasksArray == null)
                return false;

            m_IsEmptyRecord = true;
            Reset();
            return true;
        }
        /// <summary>
        /// Keeps the entry that was current, moves the stack forward and copies the form into the
        /// new current entry. If the values equal the kept entry (for example, the same Amount
        /// selected again), the stack steps back and false is returned. Otherwise the editor is
        /// marked changed.
        /// </summary>
        public virtual bool AddParamsFromFormIfDifferent(System.Windows.Forms.Control control)
        {
            if (m_IsLoading)
                return true;
            
            EditorParams p = this.CurrentParams;
            m_ParamsStack.Next();
            CopyParamsFromForm();

            if (CurrentParams.CompareParams(p) == true)
            {
                m_ParamsStack.Prev();
                return false;
            }
            else
            {
                SetChanged(true);
                return true;
            }
        }

        protected virtual bool Insert(string tblName, string keyFieldName, string eegName)
        {
            return false;
        }
        protected virtual bool Update(string tblName, string keyFieldName, string eegName)
        {
            return false;
        }

        public virtual void RefreshEditorForm()
        {
            if (m_editorForm != null)
            {
                m_editorForm.Invalidate();
            }
        }
        /// <summary>
        /// Without an editor form it just returns the flag. Otherwise it enables Undo, marks this
        /// editor's leaf in TasksArray (found by runtime type and m_Sample) and refreshes the
        /// caption. The flag is returned so callers can pass it along.
        /// </summary>
        protected bool SetChanged(bool changed)
        {
            if (m_editorForm == null)
                return changed;

            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = changed;

            if (m_EegReport.TasksArray != null)
            {
                Type objectType = this.GetType();
                int index = m_EegReport.TasksArray.IndexByEditorType(objectType, NodeType.Leaf, m_Sample, false);
                m_EegReport.TasksArray.SetChanged(index, changed);
            }
            m_EegReportControl.UpdateFormCaption();
            return changed;
        }

        protected void LoadFinalize()
        {
            SetChanged(false);
            // The first sample is always shown, and later ones are shown only when they hold data.
            // For example, Sample 2 with an empty record is hidden.
            Visible = (Sample <= 1 || m_IsEmptyRecord == false);
            m_IsLoading = false;
        }
        protected void SaveFinalize()
        {
            SetChanged(false);
            Visible = (Sample <= 1 || m_IsEmptyRecord == false);
        }
        
    }
}
