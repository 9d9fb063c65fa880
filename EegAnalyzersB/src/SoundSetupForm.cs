/*
 * A dialog for choosing a sound file path. A text box holds the path, and Browse opens a file
 * picker seeded with it. OK and Cancel close the dialog through their DialogResult settings.
 * Callers set and read the path through SoundFileName.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using EegAnalyzersB;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for SoundSetupForm.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class SoundSetupForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Reads and writes the text box directly, so the value is whatever was typed or picked,
		/// with no check that the file exists.
		/// </summary>
		public string SoundFileName
		{
			get
			{
				return this.textBoxFileName.Text;
			}
			set
			{
				textBoxFileName.Text = value;
			}
		}

		public SoundSetupForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer's container is disposed only on an explicit Dispose, not from a
			// finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
         this.label1 = new System.Windows.Forms.Label();
         this.textBoxFileName = new System.Windows.Forms.TextBox();
         this.buttonBrowse = new System.Windows.Forms.Button();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
         this.SuspendLayout();
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(8, 16);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(64, 20);
         this.label1.TabIndex = 0;
         this.label1.Text = "Sound file:";
         this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // textBoxFileName
         // 
         this.textBoxFileName.Location = new System.Drawing.Point(80, 16);
         this.textBoxFileName.Name = "textBoxFileName";
         this.textBoxFileName.Size = new System.Drawing.Size(216, 20);
         this.textBoxFileName.TabIndex = 1;
         this.textBoxFileName.Text = "";
         // 
         // buttonBrowse
         // 
         this.buttonBrowse.Location = new System.Drawing.Point(304, 14);
         this.buttonBrowse.Name = "buttonBrowse";
         this.buttonBrowse.Size = new System.Drawing.Size(88, 24);
         this.buttonBrowse.TabIndex = 2;
         this.buttonBrowse.Text = "Browse...";
         this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
         // 
         // buttonOK
         // 
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(108, 51);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(88, 24);
         this.buttonOK.TabIndex = 3;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(204, 51);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(88, 24);
         this.buttonCancel.TabIndex = 4;
         this.buttonCancel.Text = "Cancel";
         // 
         // openFileDialog
         // 
         this.openFileDialog.DefaultExt = "*.wav";
         this.openFileDialog.Filter = "Sound files|*.wav|All files|*.*";
         this.openFileDialog.Title = "Open sound file";
         // 
         // SoundSetupForm
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(400, 86);
         this.Controls.Add(this.buttonCancel);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonBrowse);
         this.Controls.Add(this.textBoxFileName);
         this.Controls.Add(this.label1);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
         this.Name = "SoundSetupForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Sound Setup";
         this.ResumeLayout(false);

		}
		#endregion

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// Seeds the picker with the current text so it opens on that file.
			openFileDialog.FileName = textBoxFileName.Text;
			DialogResult result = openFileDialog.ShowDialog();

			// Cancel leaves the text box unchanged.
			if( result == DialogResult.OK )
			{
				textBoxFileName.Text = openFileDialog.FileName;
			}
		}
	}
}
