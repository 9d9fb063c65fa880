/*
 * Shows a dialog that removes this machine's activation. The constructor receives a registry root
 * key, the names of two subkeys, a reference code and a deactivate code. Pressing Deactivate
 * deletes both subkeys and shows a deactivation number built from the two codes. The caller can
 * read that number through DN after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EegAnalyzersB
{
	public class FormDeactivate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelPress;
		private System.Windows.Forms.Label labelWarning;
		private System.Windows.Forms.Button buttonDeactivate;
		private System.Windows.Forms.Label labelDN;
		private System.Windows.Forms.TextBox textBoxDN;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;

		private Microsoft.Win32.RegistryKey m_rootKey = null;
		private string				m_refCode		= null;
		private string				m_keyRC			= null;
		private string				m_keySN			= null;
		private string				m_keyDN			= null;
		private string				m_deactivateCode	= null;
		
		/// <summary>
		/// Stays null until the Deactivate button has been clicked.
		/// </summary>
		public string DN {get {return m_keyDN;}}

		public FormDeactivate(	string	productName,
								Microsoft.Win32.RegistryKey rKey,
								string	refCode,
								string	rootKeyRC,
								string	rootKeySN,
								string	deactivateCode)
		{
			InitializeComponent();
			this.Text = productName;
			m_rootKey		= rKey;
			m_refCode		= refCode;
			m_keyRC			= rootKeyRC;
			m_keySN			= rootKeySN;
			m_deactivateCode= deactivateCode;
		}

		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> Required method for Designer support - do not modify
		/// the contents of this method with the code editor. </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager res = new System.Resources.ResourceManager(typeof(FormDeactivate));
			this.labelPress = new System.Windows.Forms.Label();
			this.labelWarning = new System.Windows.Forms.Label();
			this.buttonDeactivate = new System.Windows.Forms.Button();
			this.labelDN = new System.Windows.Forms.Label();
			this.textBoxDN = new System.Windows.Forms.TextBox();
			this.labelEmail = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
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
			this.labelWarning.Text = "WARNING!!! You will not be able to use the application on this PC after deactivation.";
			// 
			// buttonDeactivate
			// 
			this.buttonDeactivate.BackColor = System.Drawing.Color.LightCoral;
			this.buttonDeactivate.Location = new System.Drawing.Point(84, 96);
			this.buttonDeactivate.Name = "buttonDeactivate";
			this.buttonDeactivate.Size = new System.Drawing.Size(160, 32);
			this.buttonDeactivate.TabIndex = 2;
			this.buttonDeactivate.Text = "Deactivate";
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
			this.textBoxDN.Location = new System.Drawing.Point(8, 168);
			this.textBoxDN.Name = "textBoxDN";
			this.textBoxDN.Size = new System.Drawing.Size(315, 20);
			this.textBoxDN.TabIndex = 4;
			this.textBoxDN.Text = "";
			// 
			// labelEmail
			// 
			this.labelEmail.Location = new System.Drawing.Point(8, 200);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(315, 32);
			this.labelEmail.TabIndex = 5;
			this.labelEmail.Text = "Email this Deactivation Number to support@vendor.example to confirm the deactivation.";
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(216, 236);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// FormDeactivate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 266);
			this.ControlBox = false;
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.textBoxDN);
			this.Controls.Add(this.labelDN);
			this.Controls.Add(this.buttonDeactivate);
			this.Controls.Add(this.labelWarning);
			this.Controls.Add(this.labelPress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(res.GetObject("$this.Icon")));
			this.Name = "FormDeactivate";
			this.Text = "Deactivate application";
			this.ResumeLayout(false);

		}
		#endregion

		//----------------------------------------------------------------------
		// Button <Deactivate> eventhandler
		//----------------------------------------------------------------------
		private void buttonDeactivate_Click(object sender, System.EventArgs e)
		{
			// DeleteSubKey(string) throws when the subkey does not exist, so if either key is
			// already gone the handler stops here and no number is shown.
			m_rootKey.DeleteSubKey(m_keySN);
			m_rootKey.DeleteSubKey(m_keyRC);
			// Example: reference code ABC and deactivate code 123 give ABC-123.
			m_keyDN = m_refCode + "-" + m_deactivateCode;
			textBoxDN.Text = m_keyDN;
		}
		//----------------------------------------------------------------------
		// Button <Close> eventhandler
		//----------------------------------------------------------------------
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
