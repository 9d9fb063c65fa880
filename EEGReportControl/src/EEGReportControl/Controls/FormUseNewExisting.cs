/*
 * Modal question box that asks whether to load the existing report for an EEG name or create a new
 * one. Show fills in the message and blocks in ShowDialog. Each button handler stores its choice
 * in m_Result and closes the form, and Show then returns that choice. Closing the window any other
 * way leaves the result at Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
	/// <summary>
	/// Summary description for FormUseNewExisting.
	/// </summary>
	public class FormUseNewExisting : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonExisting;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.PictureBox pictureBox1;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the answer of the last dialog run and is read through Result.
		/// </summary>
		private UseExistingResult m_Result = UseExistingResult.Cancel;
		public UseExistingResult Result
		{
			get { return m_Result; }
		}

		public FormUseNewExisting()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormUseNewExisting));
			this.buttonExisting = new System.Windows.Forms.Button();
			this.buttonNew = new System.Windows.Forms.Button();
			this.labelMessage = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// buttonExisting
			// 
			this.buttonExisting.Location = new System.Drawing.Point(35, 72);
			this.buttonExisting.Name = "buttonExisting";
			this.buttonExisting.Size = new System.Drawing.Size(128, 24);
			this.buttonExisting.TabIndex = 0;
			this.buttonExisting.Text = "Load existing one";
			this.buttonExisting.Click += new System.EventHandler(this.buttonExisting_Click);
			// 
			// buttonNew
			// 
			this.buttonNew.Location = new System.Drawing.Point(181, 72);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(128, 24);
			this.buttonNew.TabIndex = 1;
			this.buttonNew.Text = "Create the new one";
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// labelMessage
			// 
			this.labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelMessage.Location = new System.Drawing.Point(72, 8);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(264, 48);
			this.labelMessage.TabIndex = 2;
			this.labelMessage.Text = "\"Report for exam with EEG name\\r\\n \'\" + eegName + \"\' already exists in the databa" +
				"se.\"";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			// 
			// FormUseNewExisting
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(344, 112);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonNew);
			this.Controls.Add(this.buttonExisting);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormUseNewExisting";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Question ?";
			this.ResumeLayout(false);

		}
		#endregion

		public UseExistingResult Show(string eegName)
		{
			// Resetting the result here stops a reused form from returning the choice made in an
			// earlier run.
			m_Result = UseExistingResult.Cancel;
			labelMessage.Text = "Report for exam with EEG name\r\n";
			labelMessage.Text += " '" + eegName + "'";
			labelMessage.Text += "\r\nalready exists in the database";
			// ShowDialog blocks until a button handler calls Close.
			ShowDialog();

			return m_Result;
		}

		private void buttonExisting_Click(object sender, System.EventArgs e)
		{
			m_Result = UseExistingResult.Existing;
			Close();
		}

		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			m_Result = UseExistingResult.New;
			Close();
		}
	}
}
