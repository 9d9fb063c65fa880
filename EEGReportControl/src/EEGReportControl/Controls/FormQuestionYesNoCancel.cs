/*
 * Shows a caller-supplied message above Yes, No and Cancel buttons, each carrying a DialogResult,
 * so clicking one closes a form opened with ShowDialog and returns that result. The form has no
 * control box, stays topmost and centres on its parent.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class FormQuestionYesNoCancel : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label LabelQuestion;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.Container components;

        //////////////////////////////////////////////////////////////
        // Initialization
        //////////////////////////////////////////////////////////////
        public FormQuestionYesNoCancel(string message)
        {
            InitializeComponent();
            // The label only exists once InitializeComponent has run, so the message must be set
            // after it.
            LabelQuestion.Text = message;
        }

        /// <summary>
        /// Only the Cancel button is exposed to callers; Yes and No stay private.
        /// </summary>
        public Button ButtonCancel
        {
            get { return buttonCancel; }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormQuestionYesNoCancel));
            this.LabelQuestion = new System.Windows.Forms.Label();
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LabelQuestion
            // 
            this.LabelQuestion.BackColor = System.Drawing.SystemColors.Info;
            this.LabelQuestion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelQuestion.Location = new System.Drawing.Point(8, 8);
            this.LabelQuestion.Name = "LabelQuestion";
            this.LabelQuestion.Size = new System.Drawing.Size(280, 56);
            this.LabelQuestion.TabIndex = 0;
            this.LabelQuestion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonYes
            // 
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonYes.Location = new System.Drawing.Point(8, 73);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(88, 24);
            this.buttonYes.TabIndex = 1;
            this.buttonYes.Text = "Yes";
            // 
            // buttonNo
            // 
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonNo.Location = new System.Drawing.Point(104, 73);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new System.Drawing.Size(88, 24);
            this.buttonNo.TabIndex = 2;
            this.buttonNo.Text = "No";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 73);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(88, 24);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormQuestionYesNoCancel
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 104);
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.LabelQuestion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormQuestionYesNoCancel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EEG Reporter";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
