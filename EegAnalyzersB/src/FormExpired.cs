/*
 * Shows a trial-version notice with a read-only reference number and a box for typing a serial
 * number. The constructor rebuilds the notice text at run time, replacing the designer text, and
 * sets the targets of the e-mail link and the web link. Pressing the accept button copies the
 * typed serial number into SN. Both buttons close the dialog through their DialogResult. Link
 * clicks go through VisitLink, and any failure there shows an error box titled with the product
 * name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for Expired.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormExpired : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxSN;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxRN;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.LinkLabel labelHelp;
		private System.Windows.Forms.LinkLabel linkLabelFenreLin;

		private string m_ProductName = "";
		/// <summary>
		/// Filled only by the accept button's click, so a cancelled dialog leaves it empty.
		/// </summary>
		private string m_SN = "";

		public string SN
		{
			get{return m_SN;}
		}

		/// <summary>
		/// onButton false adds the expired-period clause to the notice. envCode goes into the
		/// read-only reference box.
		/// </summary>
		public FormExpired(string envCode, string productName, bool onButton)
		{
			InitializeComponent();
			m_ProductName = productName;
			textBoxRN.Text = envCode;		

			string linkRefSrt = "";
			string staticSrt = "";

			linkRefSrt = "support@fenrelin.example";
			staticSrt =	 "This is a Trial Version of '"+m_ProductName+"'"
				 +(onButton?"":" and trial period has been expired")
				 +". To order contact FenreLin, Inc. at "+linkRefSrt+" and supply the reference number or visit our Web page:"; 
			

			this.labelHelp.Text =  staticSrt;
			// The link area is located by searching the composed text for the address, so it
			// follows the address however long the product name is.
			this.labelHelp.LinkArea = new LinkArea(labelHelp.Text.IndexOf(linkRefSrt), linkRefSrt.Length);
			
			// VisitLink hands this data to the shell, so the scheme prefix decides which handler
			// opens it.
			labelHelp.Links[0].LinkData="mailto:"+linkRefSrt;
			linkLabelFenreLin.Links[0].LinkData="http://"+linkLabelFenreLin.Text;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormExpired));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxSN = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.labelHelp = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxRN = new System.Windows.Forms.TextBox();
			this.linkLabelFenreLin = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(68, 192);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "Purchased";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(156, 192);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// textBoxSN
			// 
			this.textBoxSN.Location = new System.Drawing.Point(16, 160);
			this.textBoxSN.Name = "textBoxSN";
			this.textBoxSN.Size = new System.Drawing.Size(267, 20);
			this.textBoxSN.TabIndex = 2;
			this.textBoxSN.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 144);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Serial number:";
			// 
			// labelHelp
			// 
			this.labelHelp.BackColor = System.Drawing.SystemColors.Info;
			this.labelHelp.LinkArea = new System.Windows.Forms.LinkArea(112, 19);
			this.labelHelp.Location = new System.Drawing.Point(9, 8);
			this.labelHelp.Name = "labelHelp";
			this.labelHelp.Size = new System.Drawing.Size(280, 66);
			this.labelHelp.TabIndex = 4;
			this.labelHelp.TabStop = true;
			this.labelHelp.Tag = "mailto:support@fenrelin.example";
			this.labelHelp.Text = "This is a Trial Version of \'EEG Reporter\' and trial period has been expired. To o" +
				"rder contact FenreLin, Inc. at  support@fenrelin.example  and supply the reference num" +
				"ber or visit our Web page:";
			this.labelHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelHelp_LinkClicked);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 96);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Reference number:";
			// 
			// textBoxRN
			// 
			this.textBoxRN.BackColor = System.Drawing.Color.LightYellow;
			this.textBoxRN.Location = new System.Drawing.Point(16, 112);
			this.textBoxRN.Name = "textBoxRN";
			this.textBoxRN.ReadOnly = true;
			this.textBoxRN.Size = new System.Drawing.Size(267, 20);
			this.textBoxRN.TabIndex = 6;
			this.textBoxRN.Text = "";
			// 
			// linkLabelFenreLin
			// 
			this.linkLabelFenreLin.BackColor = System.Drawing.SystemColors.Info;
			this.linkLabelFenreLin.Location = new System.Drawing.Point(9, 74);
			this.linkLabelFenreLin.Name = "linkLabelFenreLin";
			this.linkLabelFenreLin.Size = new System.Drawing.Size(280, 16);
			this.linkLabelFenreLin.TabIndex = 7;
			this.linkLabelFenreLin.TabStop = true;
			this.linkLabelFenreLin.Tag = "http://www.fenrelin.example/contact_page.htm";
			this.linkLabelFenreLin.Text = "www.fenrelin.example/contact_page.htm";
			this.linkLabelFenreLin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabelFenreLin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelFenreLin_LinkClicked);
			// 
			// FormExpired
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(298, 223);
			this.ControlBox = false;
			this.Controls.Add(this.linkLabelFenreLin);
			this.Controls.Add(this.textBoxRN);
			this.Controls.Add(this.textBoxSN);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelHelp);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormExpired";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Trial Version Expired";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			m_SN = textBoxSN.Text;		
		}

		private void labelHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				VisitLink(e.Link);
			}
			catch
			{
				MessageBox.Show("Unable to open e-mail client.",this.m_ProductName);
			}
		}

		private void linkLabelFenreLin_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				VisitLink(e.Link);
			}
			catch
			{
				MessageBox.Show("Unable to open link that was clicked.",this.m_ProductName);
			}
		}

		/// <summary>
		/// Marks the link visited before launching, so its color changes even when Process.Start
		/// then throws.
		/// </summary>
		private void VisitLink(LinkLabel.Link link)
		{
			// Change the color of the link text by setting LinkVisited
			// to true.
			link.Visited = true;
			//Call the Process.Start method to open the default browser
			//with a URL:
			System.Diagnostics.Process.Start((string)link.LinkData);
		}
	}
}
