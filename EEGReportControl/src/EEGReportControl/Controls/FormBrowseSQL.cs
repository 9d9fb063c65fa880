/*
 * Modal naming dialog. The caller passes a list box and a previous name, and the text box starts
 * with that name. Each key release in the text box sets the list box selection to whatever
 * FormSelectEEG.QueryArchiveEntryByBodyFromListBox returns for the typed text. Only the OK button
 * copies the trimmed text into the stored name, so after Cancel NameSQL still returns the
 * constructor's name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
	public class FormBrowseSQL : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxSQLName;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		public System.Windows.Forms.Label labelText;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the constructor's name, which may be null, until OK replaces it with the trimmed
		/// text.
		/// </summary>
		string m_Name = "";
		private System.Windows.Forms.ListBox m_ListBox;

		public FormBrowseSQL( System.Windows.Forms.ListBox listBox, string oldName )
		{
			InitializeComponent();

			m_ListBox = listBox;
			
			m_Name = oldName;
			if ( m_Name != null )
			{
				this.textBoxSQLName.Text = m_Name;
			}
		}

		public string NameSQL
		{
			get { return m_Name; }
		}	

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormBrowseSQL));
			this.textBoxSQLName = new System.Windows.Forms.TextBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.labelText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBoxSQLName
			// 
			this.textBoxSQLName.AutoSize = false;
			this.textBoxSQLName.Location = new System.Drawing.Point(8, 72);
			this.textBoxSQLName.Name = "textBoxSQLName";
			this.textBoxSQLName.Size = new System.Drawing.Size(336, 24);
			this.textBoxSQLName.TabIndex = 5;
			this.textBoxSQLName.Text = "";
			this.textBoxSQLName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxSQLName_KeyUp);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(264, 104);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(168, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// labelText
			// 
			this.labelText.BackColor = System.Drawing.SystemColors.Info;
			this.labelText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelText.Location = new System.Drawing.Point(8, 8);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(336, 48);
			this.labelText.TabIndex = 8;
			this.labelText.Text = "Please, specify the name for SQL statement.";
			this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FormBrowseSQL
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(354, 136);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.textBoxSQLName,
																		  this.buttonCancel,
																		  this.buttonOK,
																		  this.labelText});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormBrowseSQL";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Archive SQL Statement As ...";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			m_Name = textBoxSQLName.Text.Trim();
		}

		private void textBoxSQLName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			string queryBody = textBoxSQLName.Text;
			m_ListBox.SelectedItem = FormSelectEEG.QueryArchiveEntryByBodyFromListBox( queryBody, m_ListBox );
		}
	}
}
