/*
 * A modal dialog that returns a database file path. The constructor puts the given path in the
 * text box and sets the message through BrowseMode. Browse replaces the text with a file picked
 * from disk, and OK or Enter closes the dialog with DialogResult.OK; the caller then reads
 * FileName. Cancel or Escape closes it with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// Asks for the database file when the one in the options is missing (DataBaseNotFound) or
    /// could not be used (DataBaseSelect). OK closes with the chosen path in FileName.
    /// </summary>
    public class FormBrowse : System.Windows.Forms.Form
    {
        public enum BrowseModeEnum { DataBaseNotFound, DataBaseSelect }

        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.Container components = null;

        private string m_Path;
        private BrowseModeEnum m_BrowseMode = BrowseModeEnum.DataBaseNotFound;

        public FormBrowse(string path, string productName)
        {
            InitializeComponent();
            m_Path = path;
            Text = productName;
            textBoxFileName.Text = path;
            // m_Path is assigned first because the not-found message quotes it. Setting the mode
            // before it would show the path as empty quotes.
            BrowseMode = BrowseModeEnum.DataBaseNotFound;
        }

        public BrowseModeEnum BrowseMode
        {
            get { return m_BrowseMode; }
            // The label is rewritten as soon as the mode is set. A caller that switches to
            // DataBaseSelect after construction therefore replaces the not-found text.
            set
            {
                m_BrowseMode = value;
                if (m_BrowseMode == BrowseModeEnum.DataBaseNotFound)
                    labelMessage.Text = "The database '" + m_Path + "' was not found.\nChoose the database file, please.";
                else
                    labelMessage.Text = "Choose another database file, please.";
            }
        }

        public string FileName
        {
            // Spaces typed around the path are dropped. An empty box gives an empty string, which
            // the dialog does not refuse.
            get { return textBoxFileName.Text.Trim(); }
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
            this.labelMessage = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(8, 8);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(400, 40);
            this.labelMessage.TabIndex = 0;
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(8, 56);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(312, 20);
            this.textBoxFileName.TabIndex = 1;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(328, 54);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(80, 24);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(240, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(328, 88);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormBrowse
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(416, 120);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBrowse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Database files (*.mdb)|*.mdb|All files (*.*)|*.*";
            // The picker refuses names of files that do not exist. A path typed straight into the
            // box is not checked.
            dialog.CheckFileExists = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                textBoxFileName.Text = dialog.FileName;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal dialog, and the chosen path stays in the text
            // box for FileName to read.
            DialogResult = DialogResult.OK;
        }
    }
}
