/*
 * Provides the Defaults options page. It has radio-button pairs for grading style, score display
 * and import source, plus a drop-down of EEG viewer links bound to the reporter's options. The
 * constructor binds the drop-down. Initialize must then attach the parent OptionEditorImpl before
 * any user change, because every change handler calls its ApplyFormChanges without a null check.
 * Hiding the page calls the editor's Save, and KeyDownImpl lets Enter step focus through the
 * grading and scoring buttons before handing off to the editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EEGReportControl.Options
{
	public class FormDefaults : System.Windows.Forms.UserControl, IEditorsForm
	{
        /// <summary>
        /// Set only by Initialize and null until then, so the event handlers below depend on
        /// Initialize having run.
        /// </summary>
        private OptionEditorImpl m_ParentEditor;
        private EEGReportControl.Controls.EegReportControl m_EegReportControl;

        private System.Windows.Forms.GroupBox groupBoxGrades;
        public System.Windows.Forms.RadioButton radioButtonGradeMany;
        public System.Windows.Forms.RadioButton radioButtonGradeTwo;

        private System.Windows.Forms.GroupBox groupBoxScoring;
        public System.Windows.Forms.RadioButton radioButtonScoreHide;
        public System.Windows.Forms.RadioButton radioButtonScoreShow;
        public System.Windows.Forms.ImageList imageList;

	    /// <summary> 
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label LabelDefaults;
        private System.Windows.Forms.GroupBox groupBoxImport;
        public System.Windows.Forms.ComboBox comboBoxEEGViewer;
        public System.Windows.Forms.RadioButton radioButtonFromEegFile;
        public System.Windows.Forms.RadioButton radioButtonFromEegViewer;

		public FormDefaults(EEGReportControl.Controls.EegReportControl eegReportControl)
		{
			InitializeComponent();
			m_EegReportControl = eegReportControl;

			//populate combobox
            EegAppLinks.EegAppLinks eegAppLinks = m_EegReportControl.EegReporter.Options.EegAppLinks;
            
		    // Assigning DataSource raises SelectedIndexChanged, which would call ApplyFormChanges
		    // while m_ParentEditor is still null, so the handler is detached during binding and
		    // reattached afterwards.
		    comboBoxEEGViewer.SelectedIndexChanged -= comboBoxEEGViewer_SelectedIndexChanged;
            this.SuspendLayout();
            comboBoxEEGViewer.BeginUpdate();
            comboBoxEEGViewer.DataSource = eegAppLinks.EegAppLinkList;
            comboBoxEEGViewer.DisplayMember = "LinkName";
            comboBoxEEGViewer.EndUpdate();
            this.ResumeLayout();
            comboBoxEEGViewer.SelectedIndexChanged += comboBoxEEGViewer_SelectedIndexChanged;

            
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDefaults));
            this.LabelDefaults = new System.Windows.Forms.Label();
            this.groupBoxGrades = new System.Windows.Forms.GroupBox();
            this.radioButtonGradeTwo = new System.Windows.Forms.RadioButton();
            this.radioButtonGradeMany = new System.Windows.Forms.RadioButton();
            this.groupBoxScoring = new System.Windows.Forms.GroupBox();
            this.radioButtonScoreHide = new System.Windows.Forms.RadioButton();
            this.radioButtonScoreShow = new System.Windows.Forms.RadioButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBoxImport = new System.Windows.Forms.GroupBox();
            this.comboBoxEEGViewer = new System.Windows.Forms.ComboBox();
            this.radioButtonFromEegViewer = new System.Windows.Forms.RadioButton();
            this.radioButtonFromEegFile = new System.Windows.Forms.RadioButton();
            this.groupBoxGrades.SuspendLayout();
            this.groupBoxScoring.SuspendLayout();
            this.groupBoxImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelDefaults
            // 
            this.LabelDefaults.BackColor = System.Drawing.Color.SlateBlue;
            this.LabelDefaults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelDefaults.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelDefaults.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.LabelDefaults.ForeColor = System.Drawing.Color.Gainsboro;
            this.LabelDefaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelDefaults.Location = new System.Drawing.Point(0, 0);
            this.LabelDefaults.Name = "LabelDefaults";
            this.LabelDefaults.Size = new System.Drawing.Size(469, 24);
            this.LabelDefaults.TabIndex = 3;
            this.LabelDefaults.Text = "Defaults";
            // 
            // groupBoxGrades
            // 
            this.groupBoxGrades.Controls.Add(this.radioButtonGradeTwo);
            this.groupBoxGrades.Controls.Add(this.radioButtonGradeMany);
            this.groupBoxGrades.Location = new System.Drawing.Point(16, 40);
            this.groupBoxGrades.Name = "groupBoxGrades";
            this.groupBoxGrades.Size = new System.Drawing.Size(440, 88);
            this.groupBoxGrades.TabIndex = 0;
            this.groupBoxGrades.TabStop = false;
            this.groupBoxGrades.Text = "EEG Grading:";
            // 
            // radioButtonGradeTwo
            // 
            this.radioButtonGradeTwo.Location = new System.Drawing.Point(16, 56);
            this.radioButtonGradeTwo.Name = "radioButtonGradeTwo";
            this.radioButtonGradeTwo.Size = new System.Drawing.Size(416, 24);
            this.radioButtonGradeTwo.TabIndex = 1;
            this.radioButtonGradeTwo.Text = "Grade the EEG as \'Normal\' or \'Abnormal\'";
            // 
            // radioButtonGradeMany
            // 
            this.radioButtonGradeMany.Checked = true;
            this.radioButtonGradeMany.Location = new System.Drawing.Point(16, 16);
            this.radioButtonGradeMany.Name = "radioButtonGradeMany";
            this.radioButtonGradeMany.Size = new System.Drawing.Size(416, 32);
            this.radioButtonGradeMany.TabIndex = 0;
            this.radioButtonGradeMany.TabStop = true;
            this.radioButtonGradeMany.Text = "Grade the EEG as \'Slightly\', \'Moderately\',  \'Markedly\' or \'Extremely\' abnorma" +
                "l";
            this.radioButtonGradeMany.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // groupBoxScoring
            // 
            this.groupBoxScoring.Controls.Add(this.radioButtonScoreHide);
            this.groupBoxScoring.Controls.Add(this.radioButtonScoreShow);
            this.groupBoxScoring.Location = new System.Drawing.Point(16, 144);
            this.groupBoxScoring.Name = "groupBoxScoring";
            this.groupBoxScoring.Size = new System.Drawing.Size(440, 88);
            this.groupBoxScoring.TabIndex = 1;
            this.groupBoxScoring.TabStop = false;
            this.groupBoxScoring.Text = "EEG Scoring:";
            // 
            // radioButtonScoreHide
            // 
            this.radioButtonScoreHide.Location = new System.Drawing.Point(16, 56);
            this.radioButtonScoreHide.Name = "radioButtonScoreHide";
            this.radioButtonScoreHide.Size = new System.Drawing.Size(416, 24);
            this.radioButtonScoreHide.TabIndex = 1;
            this.radioButtonScoreHide.Text = "Do not show abnormality (\'badness\') score";
            // 
            // radioButtonScoreShow
            // 
            this.radioButtonScoreShow.Checked = true;
            this.radioButtonScoreShow.Location = new System.Drawing.Point(16, 24);
            this.radioButtonScoreShow.Name = "radioButtonScoreShow";
            this.radioButtonScoreShow.Size = new System.Drawing.Size(416, 16);
            this.radioButtonScoreShow.TabIndex = 0;
            this.radioButtonScoreShow.TabStop = true;
            this.radioButtonScoreShow.Text = "Show abnormality (\'badness\') score";
            this.radioButtonScoreShow.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            // 
            // groupBoxImport
            // 
            this.groupBoxImport.Controls.Add(this.radioButtonFromEegFile);
            this.groupBoxImport.Controls.Add(this.radioButtonFromEegViewer);
            this.groupBoxImport.Controls.Add(this.comboBoxEEGViewer);
            this.groupBoxImport.Location = new System.Drawing.Point(16, 248);
            this.groupBoxImport.Name = "groupBoxImport";
            this.groupBoxImport.Size = new System.Drawing.Size(440, 85);
            this.groupBoxImport.TabIndex = 4;
            this.groupBoxImport.TabStop = false;
            this.groupBoxImport.Text = " Import EEG:";
            // 
            // comboBoxEEGViewer
            // 
            this.comboBoxEEGViewer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEEGViewer.Location = new System.Drawing.Point(120, 26);
            this.comboBoxEEGViewer.Name = "comboBoxEEGViewer";
            this.comboBoxEEGViewer.Size = new System.Drawing.Size(304, 21);
            this.comboBoxEEGViewer.TabIndex = 0;
            this.comboBoxEEGViewer.SelectedIndexChanged += new System.EventHandler(this.comboBoxEEGViewer_SelectedIndexChanged);
            // 
            // radioButtonFromEegViewer
            // 
            this.radioButtonFromEegViewer.AutoSize = true;
            this.radioButtonFromEegViewer.Checked = true;
            this.radioButtonFromEegViewer.Location = new System.Drawing.Point(6, 27);
            this.radioButtonFromEegViewer.Name = "radioButtonFromEegViewer";
            this.radioButtonFromEegViewer.Size = new System.Drawing.Size(111, 17);
            this.radioButtonFromEegViewer.TabIndex = 2;
            this.radioButtonFromEegViewer.TabStop = true;
            this.radioButtonFromEegViewer.Text = "From EEG Viewer:";
            this.radioButtonFromEegViewer.UseVisualStyleBackColor = true;
            this.radioButtonFromEegViewer.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonFromEegFile
            // 
            this.radioButtonFromEegFile.AutoSize = true;
            this.radioButtonFromEegFile.Location = new System.Drawing.Point(6, 56);
            this.radioButtonFromEegFile.Name = "radioButtonFromEegFile";
            this.radioButtonFromEegFile.Size = new System.Drawing.Size(92, 17);
            this.radioButtonFromEegFile.TabIndex = 3;
            this.radioButtonFromEegFile.TabStop = true;
            this.radioButtonFromEegFile.Text = "From EEG File";
            this.radioButtonFromEegFile.UseVisualStyleBackColor = true;
            // 
            // FormDefaults
            // 
            this.Controls.Add(this.groupBoxImport);
            this.Controls.Add(this.groupBoxScoring);
            this.Controls.Add(this.groupBoxGrades);
            this.Controls.Add(this.LabelDefaults);
            this.Name = "FormDefaults";
            this.Size = new System.Drawing.Size(469, 497);
            this.VisibleChanged += new System.EventHandler(this.FormDefaults_VisibleChanged);
            this.groupBoxGrades.ResumeLayout(false);
            this.groupBoxScoring.ResumeLayout(false);
            this.groupBoxImport.ResumeLayout(false);
            this.groupBoxImport.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion		
		#region Implementation of IEditorsForm
		public System.Boolean OnShow()
		{
			return false;
		}

		public void OnChangeControl(System.Windows.Forms.Control sender)
		{
			this.ActiveControl = sender;
		}
			
		public void KeyDownImpl(Object sender,KeyEventArgs e)
		{
            // Only a bare Enter moves focus, in the order GradeMany, GradeTwo, ScoreShow,
            // ScoreHide. From the last one the parent editor is told focus is leaving the page,
            // and any other active control is ignored.
            if(e.KeyCode == Keys.Enter && e.Modifiers == 0)
            {
                switch(this.ActiveControl.Name)
                {
                    case "radioButtonGradeMany": 
                      radioButtonGradeTwo.Select();
                      break;
                    case "radioButtonGradeTwo":
                      radioButtonScoreShow.Select();
                      break;
                    case "radioButtonScoreShow":
                      radioButtonScoreHide.Select();
                      break;
                    case "radioButtonScoreHide":
                      if(m_ParentEditor != null)
                      {
                          m_ParentEditor.LastControlLeave();
                      }
                      break;                                                            
                }
            }
		}
		#endregion		

        #region public methods
        public void Initialize(OptionEditorImpl optionEditor)
        {
            this.m_ParentEditor = optionEditor;
            // Ampersands mark mnemonic keys in WinForms text, so an editor name such as
            // "&Defaults" is shown as "Defaults".
            LabelDefaults.Text = m_ParentEditor.Name.Replace("&","");
        }
        #endregion 

        #region private methods
        /// <summary>
        /// Wired to only one button of each pair, but checking its partner unchecks it, so
        /// CheckedChanged still fires for either choice.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            m_ParentEditor.ApplyFormChanges();
        }

        private void comboBoxEEGViewer_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            m_ParentEditor.ApplyFormChanges();
        }           

        private void FormDefaults_VisibleChanged(object sender, System.EventArgs e)
        {
            // Saving happens when the page is hidden, not on each change.
            if (!Visible)
                m_ParentEditor.Save();
        }
        #endregion
    }
}
