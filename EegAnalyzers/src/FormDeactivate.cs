/*
 * Shows a dialog that deactivates the application on this PC. When Deactivate is clicked, it
 * deletes two registry subkeys under the key it was given and builds a deactivation number from
 * the reference code and the deactivation code. The number is shown in a read-only box and exposed
 * through DN. It is also appended to the mail link's body, and written to a text file when the
 * dialog is closed. The key passed to the constructor must be opened with write access, because
 * the click handler deletes subkeys through it.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EegAnalyzers
{
	public class FormDeactivate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelPress;
		private System.Windows.Forms.Label labelWarning;
		private System.Windows.Forms.Button buttonDeactivate;
		private System.Windows.Forms.Label labelDN;
		private System.Windows.Forms.TextBox textBoxDN;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		public string DN
		{
			get {return m_keyDN;}
		}

		/// <summary>
		/// Stays empty until Deactivate succeeds. Close and the mail link both use that to tell
		/// whether a number exists.
		/// </summary>
		private string m_keyDN = string.Empty;
		private RegistryKey m_rootKey;
		private string m_refCode;
		private string m_keyRC;
		private string m_keySN;
		private System.Windows.Forms.LinkLabel labelEmail;
		private string m_deactivateCode;

		public FormDeactivate(string productName, RegistryKey rKey, string refCode, string rootKeyRC, string rootKeySN, string deactivateCode)
		{
			InitializeComponent();
			this.Text = productName;
			m_rootKey = rKey;
			m_refCode = refCode;
			m_keyRC = rootKeyRC;
			m_keySN = rootKeySN;
			m_deactivateCode = deactivateCode;

			string mailLink = "support@vendor.example";
			labelEmail.Text = string.Format("Email this Deactivation Number to {0} to confirm the deactivation.", mailLink);
			// Points the link at the address's position in the rebuilt text, replacing the link
			// area set in InitializeComponent.
			labelEmail.LinkArea = new LinkArea(labelEmail.Text.IndexOf(mailLink), mailLink.Length);
			// Spaces in the product name become underscores, so "EEG Analyzer" gives the subject
			// "EEG_Analyzer_Deactivation_Code". The body is left open so VisitLink can append the
			// number.
			labelEmail.Links[0].LinkData = string.Format("mailto:{0}?subject={1}_Deactivation_Code&body=", mailLink, productName.Replace(' ', '_'));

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDeactivate));
			this.labelPress = new System.Windows.Forms.Label();
			this.labelWarning = new System.Windows.Forms.Label();
			this.buttonDeactivate = new System.Windows.Forms.Button();
			this.labelDN = new System.Windows.Forms.Label();
			this.textBoxDN = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.labelEmail = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// labelPress
			// 
			this.labelPress.Location = new System.Drawing.Point(6, 8);
			this.labelPress.Name = "labelPress";
			this.labelPress.Size = new System.Drawing.Size(315, 32);
			this.labelPress.TabIndex = 0;
			this.labelPress.Text = "Press \'Deactivate\' button to deactivate application on this PC.";
			// 
			// labelWarning
			// 
			this.labelWarning.Location = new System.Drawing.Point(4, 48);
			this.labelWarning.Name = "labelWarning";
			this.labelWarning.Size = new System.Drawing.Size(315, 32);
			this.labelWarning.TabIndex = 1;
			this.labelWarning.Text = "WARNING!!! You will not be able to use the application on this PC after deactivat" +
				"ion.";
			// 
			// buttonDeactivate
			// 
			this.buttonDeactivate.BackColor = System.Drawing.Color.LightCoral;
			this.buttonDeactivate.Location = new System.Drawing.Point(84, 96);
			this.buttonDeactivate.Name = "buttonDeactivate";
			this.buttonDeactivate.Size = new System.Drawing.Size(160, 32);
			this.buttonDeactivate.TabIndex = 2;
			this.buttonDeactivate.Text = "Deactivate";
			this.buttonDeactivate.UseVisualStyleBackColor = false;
			this.buttonDeactivate.Click += new System.EventHandler(this.buttonDeactivate_Click);
			// 
			// labelDN
			// 
			this.labelDN.Location = new System.Drawing.Point(8, 147);
			this.labelDN.Name = "labelDN";
			this.labelDN.Size = new System.Drawing.Size(315, 16);
			this.labelDN.TabIndex = 3;
			this.labelDN.Text = "Deactivation Number:";
			// 
			// textBoxDN
			// 
			this.textBoxDN.BackColor = System.Drawing.Color.LightYellow;
			this.textBoxDN.Location = new System.Drawing.Point(8, 168);
			this.textBoxDN.Name = "textBoxDN";
			this.textBoxDN.ReadOnly = true;
			this.textBoxDN.Size = new System.Drawing.Size(315, 20);
			this.textBoxDN.TabIndex = 4;
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(233, 236);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// labelEmail
			// 
			this.labelEmail.BackColor = System.Drawing.SystemColors.Control;
			this.labelEmail.LinkArea = new System.Windows.Forms.LinkArea(112, 19);
			this.labelEmail.Location = new System.Drawing.Point(9, 201);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(315, 32);
			this.labelEmail.TabIndex = 7;
			this.labelEmail.Tag = "mailto:support@vendor.example";
			this.labelEmail.Text = "Email this Deactivation Number to  support@vendor.example  to confirm the deactivati" +
				"on.";
			this.labelEmail.UseCompatibleTextRendering = true;
			this.labelEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelEmail_LinkClicked);
			// 
			// FormDeactivate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 270);
			this.ControlBox = false;
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.textBoxDN);
			this.Controls.Add(this.labelDN);
			this.Controls.Add(this.buttonDeactivate);
			this.Controls.Add(this.labelWarning);
			this.Controls.Add(this.labelPress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormDeactivate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Deactivate application";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void buttonDeactivate_Click(object sender, System.EventArgs e)
		{
			// One-argument DeleteSubKey throws when the subkey is missing, which ends the handler
			// before any number is built.
			m_rootKey.DeleteSubKey(m_keySN);
			m_rootKey.DeleteSubKey(m_keyRC);

			// For reference code "R1" and deactivation code "D9" the number is "R1-D9".
			m_keyDN = m_refCode + "-" + m_deactivateCode;
			textBoxDN.Text =m_keyDN;
			textBoxDN.ReadOnly = true;
			textBoxDN.BackColor = Color.White;
			// Disabling the button stops a second click from trying to delete keys that are
			// already gone.
			buttonDeactivate.Enabled = false;
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			// Nothing is written when the dialog is closed without deactivating.
			if(m_keyDN != string.Empty)
			{
				// The true argument opens the file for appending, so each deactivation adds one
				// line.
				using(StreamWriter sw = new StreamWriter("c:\\FenreLinDeactivationCode.txt", true) ) 
				{ 
					sw.WriteLine(m_keyDN.ToString()); 
				} 
			}
		
			Close();
		}

		private void labelEmail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				VisitLink(e.Link);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Unable to open e-mail client.", this.Text);
			}
		}

		void VisitLink(System.Windows.Forms.LinkLabel.Link link)
		{
			link.Visited = true;
			// The number goes right after "body=", so before deactivation the mail body is empty.
			// Any exception from starting the mail client reaches the catch in the click handler.
			System.Diagnostics.Process.Start((string)link.LinkData + m_keyDN);
		}
	}
}
