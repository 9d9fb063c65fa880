/*
 * Shows a vertical two-tab strip by painting one of three prebuilt images from an image list.
 * Which image is painted depends on the Selected and ReportEnabled properties, and setting either
 * one repaints the strip only when its value changes. Mouse-up and mouse-move split the panel's
 * height into bands at 116 and 238 pixels. On mouse-up, the top band raises FormsSelected, the
 * next band raises ReportSelected only while Report is enabled, and the bottom 20 pixels raise
 * CtrlAndMousePressed when Ctrl is held. Clicks never change Selected here, so handlers must set
 * it themselves.
 */
namespace EegReporter_30
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;

	/// <summary>
	/// Vertical tab strip that switches between Forms and Report.
	/// </summary>
	public class EegReportTabControl : System.Windows.Forms.Panel
	{

		public enum SelectedState
		{
			Forms = 0,
			Report,
		}

		[
		Category("Actions"),
		Description("Fired when Forms selected.")
		]
		public event EventHandler FormsSelected;
		[
		Category("Actions"),
		Description("Fired when Report selected.")
		]
		public event EventHandler ReportSelected;
		[
		Category("Actions"),
		Description("Fired when Ctrl and mouse down pressed.")
		]
		public event EventHandler CtrlAndMousePressed;

		private const string c_FormsText = "FORMS";
		private const string c_ReportText = "REPORT";

		#region My Properties
		bool m_ReportEnabled = false;
		[ 
		Description("Enable/diable Report selection."), 
		Category("My Properties")
		]
		public bool ReportEnabled
		{
			get {return m_ReportEnabled;}
			set
			{
				// The comparison keeps a repeated assignment from forcing a redraw.
				if (value != m_ReportEnabled)
				{
					m_ReportEnabled = value;
					Refresh();
				}
			}
		}

		SelectedState m_Selected;
		[ 
		Description("Make Forms or Report selected."), 
		Category("My Properties")
		]
		public SelectedState Selected
		{
			get {return m_Selected;}
			set
			{
				if (value != m_Selected)
				{
					m_Selected = value;
					Refresh();
				}
			}
		}
		#endregion

			#region Fonts and Brushes
		private static SolidBrush s_FormsReportDisabledBrush = new SolidBrush(Color.FromArgb(192,192,192));
		private static SolidBrush s_FormsReportEnabledBrush = new SolidBrush(Color.LightGray);
		private static SolidBrush s_ReportBrush = new SolidBrush(Color.Blue);

		private static Font s_DrawFont = new Font("Arial", 14);
		private static SolidBrush s_FormsSelectedTextBrush = new SolidBrush(Color.White);
		private static SolidBrush s_FormsEnabledTextBrush = new SolidBrush(Color.Black);

		private static SolidBrush s_ReportSelectedTextBrush = new SolidBrush(Color.White);
		private static SolidBrush s_ReportEnabledTextBrush = new SolidBrush(Color.Black);
		private static SolidBrush s_ReportDisabledTextBrush = new SolidBrush(Color.LightGray);

		/// <summary>
		/// These are band limits measured down from the top, which both mouse handlers test e.Y
		/// against: Forms covers Y 0–115 and Report covers 116–237.
		/// </summary>
		int m_FormsRegionSize = 116;
		int m_ReportRegionSize = (116+122);

		#endregion
	
		#region Construction
		public EegReportTabControl() : base()
		{
			InitializeComponent();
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
		#endregion

		#region Windows Form Designer generated code
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EegReportTabControl));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(40, 254);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// Don't use the Brush, it takes TOO LONG to fill the panel first before you draw to it.
			this.BackColor = System.Drawing.Color.FromArgb(234,234,234);
			this.Size = new System.Drawing.Size(40, 300);

		}
		#endregion

		#region Tab Drawing Methods
		/// <summary>
		/// Draw the tab when Forms is selected and Report is disabled
		/// </summary>
		/// <param name="g">The graphics being drawn.</param>
		private void DrawFormsSelectedReportDisabled(Graphics g)
		{
			// Image 0 shows Forms selected with Report disabled, and DrawImageUnscaled places it
			// at the origin without resizing it.
			g.DrawImageUnscaled( imageList.Images[0], 0, 0 );
		}

		/// <summary>
		/// Draw the tab when form is selected and Report enabled.
		/// </summary>
		/// <param name="g">The graphics being drawn.</param>
		private void DrawFormsSelectedReportEnabled(Graphics g)
		{
			g.DrawImageUnscaled( imageList.Images[1], 0, 0 );
		}

		/// <summary>
		/// Draw the tab when the Report tab is selected.
		/// </summary>
		/// <param name="g">The graphics being drawn.</param>
		private void DrawReportSelected(Graphics g)
		{
			g.DrawImageUnscaled( imageList.Images[2], 0, 0 );
		}
		#endregion

		#region Event Handlers

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// For example, Y = 150 is not below 116 but is below 238, so it falls in the Report
			// band and raises the event only if Report is enabled.
			if (e.Y < m_FormsRegionSize)
			{
				// Forms Selected
				if (FormsSelected != null)
					FormsSelected(this, e);
			}
			else if (e.Y < m_ReportRegionSize)
			{
				// Report selected
				if (m_ReportEnabled)
				{
					if (ReportSelected != null)
						ReportSelected(this, e);
				}
			}
			else if (e.Y < this.Size.Height)
			{
				// At the default height of 300, only a Ctrl-click at Y 281–299 raises the event,
				// and clicks at Y 238–280 do nothing.
				if ((e.Y > this.Size.Height - 20) && ((Control.ModifierKeys & Keys.Control) ==Keys.Control))
				{ 
					if (CtrlAndMousePressed!=null) 
						CtrlAndMousePressed(this, e); 
				}
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Report selected always draws image 2 whatever ReportEnabled is, and any other enum
			// value leaves only the background painted.
			switch (m_Selected)
			{
				case SelectedState.Forms:
					if (m_ReportEnabled)
						DrawFormsSelectedReportEnabled(e.Graphics);
					else
						DrawFormsSelectedReportDisabled(e.Graphics);
					return;
				case SelectedState.Report:
					DrawReportSelected(e.Graphics);
					return;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// These tooltip settings are reassigned on every mouse move.
			toolTip.ShowAlways = true;
			toolTip.AutomaticDelay = 500;
			// Below the Report band the text stays empty, so the tooltip is set to empty text
			// there.
			string toolTipString = "";
			if (e.Y < m_FormsRegionSize)
				// Forms Selected
				toolTipString = "Show Forms";
			else if (e.Y < m_ReportRegionSize)
				// Report selected
				toolTipString = "Show Report";
			if (toolTip.GetToolTip(this) != toolTipString)
				// Updating the toolTip string is expensive, only do if necessary.
				toolTip.SetToolTip(this, toolTipString);

		}
		#endregion
			
	}
}
