/*
 * Form that hosts a WbWordReportControl filling its client area. Closing it, whether from the
 * control's close button or the window's own close, hides the form rather than destroying it. The
 * real close happens only after an owner sets CanClose to true; the Closing handler then disposes
 * the control and lets the close proceed.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WordReport;


namespace WordReport
{
	public class WordReportForm : System.Windows.Forms.Form
	{
		private bool m_canClose = false;
		private WbWordReportEngine m_wordReportEngine;
		private WbWordReportControl wbWordReportControl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public WbWordReportControl WbWordReportControl
		{
			get { return wbWordReportControl; }
		}

		public bool CanClose
		{
			set { m_canClose = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WordReportForm(WbWordReportEngine wordReportEngine)
		{
			InitializeComponent();
			this.m_wordReportEngine = wordReportEngine;
			// Set after InitializeComponent, because the control is created there; the control's
			// close button then only hides the form.
			wbWordReportControl.CloseEventHandler = 
			new ToolBarButtonClickEventHandler(FormCloseHandler);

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

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WordReportForm));
			this.wbWordReportControl = new WordReport.WbWordReportControl();
			this.SuspendLayout();
			// 
			// wbWordReportControl
			// 
			this.wbWordReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wbWordReportControl.Location = new System.Drawing.Point(0, 0);
			this.wbWordReportControl.Name = "wbWordReportControl";
			this.wbWordReportControl.Size = new System.Drawing.Size(932, 633);
			this.wbWordReportControl.TabIndex = 0;
			// 
			// WordReportForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(932, 633);
			this.Controls.Add(this.wbWordReportControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WordReportForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WordReportForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WbWordReportForm_Closing);
			this.ResumeLayout(false);

		}

		void FormCloseHandler(object sender, ToolBarButtonClickEventArgs e)
		{
			this.Visible = false;
		}

		private void WbWordReportForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			// Without CanClose the close is cancelled and the form hidden, so the control and its
			// Word session stay alive for reuse.
			if (m_canClose)
			{
				wbWordReportControl.Dispose();
			}
			else
			{
				this.Visible = false;
				e.Cancel = true;
			}

		}

		
	
	}
}
