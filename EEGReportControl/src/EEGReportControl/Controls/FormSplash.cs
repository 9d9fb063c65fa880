/*
 * A borderless, centered window drawn over a resource background image that serves as both a
 * startup splash and an About box. SetMode chooses whether the progress label or the OK button is
 * visible. SetStatusText updates the progress text while the splash is showing, and OK only hides
 * the form.
 */
namespace EEGReportControl.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class FormSplash : System.Windows.Forms.Form, IFormSplash
	{
		private System.Windows.Forms.Label LabelProgress;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label LabelVersion;
		private System.ComponentModel.Container components = null;

		public FormSplash(string version)
		{
			InitializeComponent();
			// A null version leaves the version label with no text, since the designer code never
			// sets it.
			if (version != null)
			LabelVersion.Text = version;
		}
	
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplash));
			LabelProgress = new System.Windows.Forms.Label();
			buttonOk = new System.Windows.Forms.Button();
			LabelVersion = new System.Windows.Forms.Label();
			SuspendLayout();
			//	LabelProgress
			LabelProgress.BackColor = System.Drawing.Color.Transparent;
			LabelProgress.ForeColor = System.Drawing.SystemColors.Desktop;
			LabelProgress.Location = new System.Drawing.Point(284, 216);
			LabelProgress.Name = "LabelProgress";
			LabelProgress.Size = new System.Drawing.Size(208, 24);
			LabelProgress.TabIndex = 1;
			//	buttonOk
			buttonOk.BackColor = System.Drawing.Color.Transparent;
			buttonOk.ForeColor = System.Drawing.SystemColors.Desktop;
			buttonOk.Location = new System.Drawing.Point(304, 208);
			buttonOk.Name = "buttonOk";
			buttonOk.Size = new System.Drawing.Size(160, 32);
			buttonOk.TabIndex = 2;
			buttonOk.Text = "OK";
			buttonOk.UseVisualStyleBackColor = false;
			buttonOk.Click += new System.EventHandler(buttonOk_Click);
			//	LabelVersion
			LabelVersion.BackColor = System.Drawing.Color.Transparent;
			LabelVersion.ForeColor = System.Drawing.Color.Maroon;
			LabelVersion.Location = new System.Drawing.Point(284, 272);
			LabelVersion.Name = "LabelVersion";
			LabelVersion.Size = new System.Drawing.Size(168, 16);
			LabelVersion.TabIndex = 3;
			//	FormSplash
			BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			ClientSize = new System.Drawing.Size(520, 349);
			ControlBox = false;
			Controls.Add(LabelVersion);
			Controls.Add(buttonOk);
			Controls.Add(LabelProgress);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormSplash";
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "EEG Reporter";
			ResumeLayout(false);
		}
		#endregion

		#region IFormSplash Members

		public void SetStatusText(String strText)
		{
			LabelProgress.Text = strText;
			// Refresh repaints straight away, not on a later paint message, so the new status
			// shows even while the UI thread is busy with startup work.
			LabelProgress.Refresh();
			Refresh();
		}

		public void SetMode(TFormSplashMode mode)
		{
			// Any mode other than these two leaves the current visibility unchanged.
			switch(mode)
			{
				case TFormSplashMode.Splash:
				{
					LabelProgress.Visible = true;
					buttonOk.Visible = false;
					break;
				}
				case TFormSplashMode.About:
				{
					LabelProgress.Visible = false;
					buttonOk.Visible = true;
					break;
				}
			}
		}
		#endregion

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Hide rather than Close keeps the instance undisposed, so it can be shown again.
			Hide();
		}
	}
}
