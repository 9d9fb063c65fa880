/*
 * Hosts a RichTextReportControl that fills a fixed-scale window titled for previewing and
 * printing, and lets the caller decide whether its text can be edited. The EegReportControl passed
 * in is stored in a field.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class RichTextReportForm : System.Windows.Forms.Form
    {
        private RichTextReportControl richTextReportControl1;
        private System.ComponentModel.Container components;
        private EegReportControl m_EegReportControl;

        public RichTextReportForm(EegReportControl eegReportControl, bool bReadOnly)
        {
            InitializeComponent();
            m_EegReportControl = eegReportControl;
            // The flag goes straight to the inner RichTextBox, which exists only after
            // InitializeComponent.
            richTextReportControl1.RichTextBox.ReadOnly = bReadOnly;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.richTextReportControl1 = new EEGReportControl.Controls.RichTextReportControl();
            this.SuspendLayout();
            // 
            // richTextReportControl1
            // 
            this.richTextReportControl1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextReportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextReportControl1.Location = new System.Drawing.Point(0, 0);
            this.richTextReportControl1.Name = "richTextReportControl1";
            this.richTextReportControl1.Size = new System.Drawing.Size(932, 633);
            this.richTextReportControl1.TabIndex = 0;
            // 
            // RichTextReportForm
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(932, 633);
            this.Controls.Add(this.richTextReportControl1);
            this.Name = "RichTextReportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preview and Print EEG Report";
            this.ResumeLayout(false);

        }
    }
}
