using System.Windows.Forms;

namespace EEGOptions
{
    partial class FormDefaults
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private EEGControls.ControlOptionButtons m_ControlOptionButtons;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormDefaults));
            this.LabelDefaults = new System.Windows.Forms.Label();
            this.groupBoxGrades = new System.Windows.Forms.GroupBox();
            this.radioButtonGradeTwo = new System.Windows.Forms.RadioButton();
            this.radioButtonGradeMany = new System.Windows.Forms.RadioButton();
            this.groupBoxScoring = new System.Windows.Forms.GroupBox();
            this.radioButtonScoreHide = new System.Windows.Forms.RadioButton();
            this.radioButtonScoreShow = new System.Windows.Forms.RadioButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ControlOptionButtons = new EEGControls.ControlOptionButtons();
            this.groupBoxGrades.SuspendLayout();
            this.groupBoxScoring.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelDefaults
            // 
            this.LabelDefaults.BackColor = System.Drawing.Color.SlateBlue;
            this.LabelDefaults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelDefaults.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelDefaults.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.LabelDefaults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelDefaults.Location = new System.Drawing.Point(0, 0);
            this.LabelDefaults.Name = "LabelDefaults";
            this.LabelDefaults.Size = new System.Drawing.Size(472, 24);
            this.LabelDefaults.TabIndex = 3;
            this.LabelDefaults.Text = "Defaults:";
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
            this.radioButtonGradeMany.Location = new System.Drawing.Point(16, 16);
            this.radioButtonGradeMany.Name = "radioButtonGradeMany";
            this.radioButtonGradeMany.Size = new System.Drawing.Size(416, 32);
            this.radioButtonGradeMany.TabIndex = 0;
            this.radioButtonGradeMany.Text = "Grade the EEG as \'Slightly\', \'Moderately\',  \'Markedly\' or \'Extremely\' abnormal";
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
            this.radioButtonScoreShow.Location = new System.Drawing.Point(16, 24);
            this.radioButtonScoreShow.Name = "radioButtonScoreShow";
            this.radioButtonScoreShow.Size = new System.Drawing.Size(416, 16);
            this.radioButtonScoreShow.TabIndex = 0;
            this.radioButtonScoreShow.Text = "Show abnormality (\'badness\') score";
            this.radioButtonScoreShow.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;            
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_ControlOptionButtons
            // 
            this.m_ControlOptionButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ControlOptionButtons.Location = new System.Drawing.Point(0, 288);
            this.m_ControlOptionButtons.Name = "m_ControlOptionButtons";
            this.m_ControlOptionButtons.OptionDoc = null;
            this.m_ControlOptionButtons.Size = new System.Drawing.Size(472, 40);
            this.m_ControlOptionButtons.TabIndex = 4;
            this.m_ControlOptionButtons.UndoClicked += new System.EventHandler(this.m_ControlOptionButtons_UndoClicked);
            this.m_ControlOptionButtons.OkClicked += new System.EventHandler(this.m_ControlOptionButtons_OkClicked);
            // 
            // FormDefaults
            // 
            this.Controls.Add(this.m_ControlOptionButtons);
            this.Controls.Add(this.groupBoxScoring);
            this.Controls.Add(this.groupBoxGrades);
            this.Controls.Add(this.LabelDefaults);
            this.Name = "FormDefaults";
            this.Size = new System.Drawing.Size(472, 328);
            this.groupBoxGrades.ResumeLayout(false);
            this.groupBoxScoring.ResumeLayout(false);
            this.ResumeLayout(false);

        }

                

        #endregion

        private System.Windows.Forms.GroupBox groupBoxGrades;
        private System.Windows.Forms.GroupBox groupBoxScoring;
        private System.Windows.Forms.Label LabelDefaults;
        public ImageList imageList;
        public RadioButton radioButtonGradeMany;
        public RadioButton radioButtonGradeTwo;
        
        public RadioButton radioButtonScoreHide;
        public RadioButton radioButtonScoreShow;
    }
}
