/*
 * Provides a borderless window over a background image that works either as a startup splash or as
 * an About box. SetMode picks the role: splash mode shows the status label, and About mode shows
 * the OK button in its place, since the two overlap near (300, 210). SetStatusText writes the
 * progress text and repaints at once. The OK button hides the window without closing it.
 */
namespace EEGReportControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FormSplash.
	/// </summary>
	public class FormSplash : System.Windows.Forms.Form, IFormSplash
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.TextBox LabelProgress1;
		/// <summary>
		/// Status text shown in splash mode; it is filled only through SetStatusText.
		/// </summary>
		private System.Windows.Forms.Label LabelProgress;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label LabelVersion;
		private System.ComponentModel.Container components = null;

		public FormSplash(string version)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// With a null version, the label keeps its empty designer text.
			if (version != null)
				LabelVersion.Text = version;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSplash));
			this.LabelProgress1 = new System.Windows.Forms.TextBox();
			this.LabelProgress = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// LabelProgress1
			// 
			this.LabelProgress1.AutoSize = false;
			this.LabelProgress1.BackColor = System.Drawing.Color.LightSteelBlue;
			this.LabelProgress1.Location = new System.Drawing.Point(0, 312);
			this.LabelProgress1.Name = "LabelProgress1";
			this.LabelProgress1.Size = new System.Drawing.Size(216, 24);
			this.LabelProgress1.TabIndex = 0;
			this.LabelProgress1.Text = "";
			this.LabelProgress1.Visible = false;
			this.LabelProgress1.WordWrap = false;
			// 
			// LabelProgress
			// 
			this.LabelProgress.BackColor = System.Drawing.Color.Transparent;
			this.LabelProgress.ForeColor = System.Drawing.SystemColors.Desktop;
			this.LabelProgress.Location = new System.Drawing.Point(284, 216);
			this.LabelProgress.Name = "LabelProgress";
			this.LabelProgress.Size = new System.Drawing.Size(208, 24);
			this.LabelProgress.TabIndex = 1;
			// 
			// buttonOk
			// 
			this.buttonOk.BackColor = System.Drawing.Color.Transparent;
			this.buttonOk.ForeColor = System.Drawing.SystemColors.Desktop;
			this.buttonOk.Location = new System.Drawing.Point(304, 208);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(160, 32);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// LabelVersion
			// 
			this.LabelVersion.BackColor = System.Drawing.Color.Transparent;
			this.LabelVersion.ForeColor = System.Drawing.Color.Maroon;
			this.LabelVersion.Location = new System.Drawing.Point(284, 272);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(168, 16);
			this.LabelVersion.TabIndex = 3;
			// 
			// FormSplash
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(520, 349);
			this.ControlBox = false;
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.LabelProgress);
			this.Controls.Add(this.LabelProgress1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSplash";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EEG Reporter";
			this.ResumeLayout(false);

		}
		#endregion

		//
		// The following section is the Splash|About implementation
		//
		#region Splash support
		public void SetStatusText(string strText)
		{
			this.LabelProgress.Text = strText;
			// Refresh repaints right away, so the new text appears even while the UI thread is
			// busy and not handling paint messages.
			this.LabelProgress.Refresh();
			this.Refresh();
		}

		public void SetMode(TFormSplashMode mode)
		{
			// A mode other than Splash or About leaves the current visibility of both controls
			// unchanged.
			switch (mode)
			{
				case TFormSplashMode.Splash:
					this.LabelProgress.Visible = true;
					this.buttonOk.Visible = false;
					break;
				case TFormSplashMode.About:
					this.LabelProgress.Visible = false;
					this.buttonOk.Visible = true;
					break;
			}
		}
		#endregion

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Hide rather than Close keeps the form undisposed, so it can be shown again.
			Hide();
		}
	}
}
