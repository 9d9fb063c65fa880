/*
 * A borderless splash form, centered on screen, that shows a version string and a progress message
 * over a background image from the form's resources. The caller passes the version to the
 * constructor and then reports progress through SetStatusText.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EEGDatabase;


namespace EEGReportControl.Controls
{
	/// <summary>
	/// Summary description for Splash.
	/// </summary>
	public class FormExportSplash : System.Windows.Forms.Form, IFormSplash
	{
		private System.Windows.Forms.Label LabelProgress;
		private System.Windows.Forms.Label LabelVersion;
		private System.ComponentModel.Container components = null;

		public FormExportSplash(string version)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// With a null version the label keeps its designer state, which sets no text.
			if(version != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormExportSplash));
			this.LabelProgress = new System.Windows.Forms.Label();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// LabelProgress
			// 
			this.LabelProgress.BackColor = System.Drawing.Color.Transparent;
			this.LabelProgress.ForeColor = System.Drawing.SystemColors.Desktop;
			this.LabelProgress.Location = new System.Drawing.Point(284, 240);
			this.LabelProgress.Name = "LabelProgress";
			this.LabelProgress.Size = new System.Drawing.Size(208, 24);
			this.LabelProgress.TabIndex = 2;
			// 
			// LabelVersion
			// 
			this.LabelVersion.BackColor = System.Drawing.Color.Transparent;
			this.LabelVersion.ForeColor = System.Drawing.Color.Maroon;
			this.LabelVersion.Location = new System.Drawing.Point(287, 272);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(168, 16);
			this.LabelVersion.TabIndex = 4;
			// 
			// FormExportSplash
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(520, 350);
			this.ControlBox = false;
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.LabelProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExportSplash";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EEG Report Exporter";
			this.ResumeLayout(false);

		}
		#endregion

		#region IFormSplash Members

		public void SetStatusText(string strText)
		{
			LabelProgress.Text = strText;
			// Refresh on the label and then on the form forces an immediate repaint, so each
			// status message shows at once even while the caller does long work on the UI thread.
			LabelProgress.Refresh();
			this.Refresh();
		}

		public void SetMode(TFormSplashMode mode)
		{
		}

		#endregion
	}
}
