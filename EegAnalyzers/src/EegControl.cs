/*
 * Hosts a single fill-docked panel that shows an EEG bitmap made by an EegImageBuilder. Callers
 * set fonts, brushes, grid and colour options through the properties, then call Reset with a
 * buffer. Reset copies those options into a new EegImageSettings, builds the builder and draws its
 * labels. DrawEeg then draws labels and step and invalidates the trace area, the panel's Paint
 * handler copies the builder's bitmap to the screen, and a resize repeats Reset and DrawEeg. Until
 * Reset succeeds, DrawEeg, painting and resizing do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using FenreLin;
using FenreLin.AData;
using FenreLin.Signal;

namespace EegAnalyzers
{
	/// <summary>
	/// User control that shows an EEG image built from a data buffer.
	/// </summary>
	[ComVisible(false)]
	public class EegControl : System.Windows.Forms.UserControl
	{
		[Description("Fired when left mouse button released."), Category("Mouse action")]
		public event MouseEventHandler LeftButtonUp;

		private System.Windows.Forms.Panel panelEeg;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the layout options exposed by the properties below; Reset copies them into a fresh
		/// settings object, so changes made after Reset reach the image only on the next Reset.
		/// </summary>
		private EegImageSettings m_eegImageSettings = new EegImageSettings();

		/// <summary>
		/// Stays null until Reset is given a non-null buffer; DrawEeg, Paint and the resize handler
		/// all check it first.
		/// </summary>
		private EegImageBuilder m_eegImageBuilder = null;
		private ADataBuffer m_eegBuffer = null;
		/// <summary>
		/// Setting this only stores the buffer; the builder keeps using the buffer it was built
		/// with until Reset is called.
		/// </summary>
		public ADataBuffer EegBuffer { get {return m_eegBuffer;} set {m_eegBuffer = value; } }
		/// <summary>
		/// Both accessors go through the stored buffer, so a buffer must be set before either is
		/// used.
		/// </summary>
		public ADataEvents     EegEvents { get {return m_eegBuffer.Events;} set {m_eegBuffer.Events=value;} }

		//---------------Events Font-Brush settings------------------------------
		[Description("EventsFont access."), Category("EegLayout")]
		public Font EventsFont { get {return m_eegImageSettings.EventsFont;} set {m_eegImageSettings.EventsFont=value;}}

		[Description("EventsBrush access."), Category("EegLayout")]
		public SolidBrush EventsBrush { get {return m_eegImageSettings.EventsBrush;} set {m_eegImageSettings.EventsBrush=value;}}

		//---------------Labels Font-Brush settings------------------------------
		[Description("LabelsFont access."), Category("EegLayout")]
		public Font LabelsFont { get {return m_eegImageSettings.LabelsFont;} set {m_eegImageSettings.LabelsFont=value;}}

		[Description("LabelsBrush access."), Category("EegLayout")]
		public SolidBrush LabelsBrush { get {return m_eegImageSettings.LabelsBrush;} set {m_eegImageSettings.LabelsBrush=value;}}

		//--------------Grid layout settings--------------------------------------
		[Description("GridSec access."), Category("EegLayout")]
		public bool GridSec { get {return m_eegImageSettings.GridSec;} set {m_eegImageSettings.GridSec=value;}}

		[Description("Grid200msec access."), Category("EegLayout")]
		public bool Grid200msec { get {return m_eegImageSettings.Grid200msec;} set {m_eegImageSettings.Grid200msec=value;}}

		[Description("Grid color access."), Category("EegLayout")]
		public Color GridColor { get {return m_eegImageSettings.GridColor;} set {m_eegImageSettings.GridColor=value;}}

		[Description("BackgroundColor access."), Category("EegLayout")]
		public Color BackgroundColor { get {return m_eegImageSettings.BackgroundColor;} set {m_eegImageSettings.BackgroundColor=value;}}


		public EegControl()
		{
			InitializeComponent();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panelEeg = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panelEeg
			// 
			this.panelEeg.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.panelEeg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEeg.Location = new System.Drawing.Point(0, 0);
			this.panelEeg.Name = "panelEeg";
			this.panelEeg.Size = new System.Drawing.Size(400, 256);
			this.panelEeg.TabIndex = 0;
			this.panelEeg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelEeg_MouseUp);
			this.panelEeg.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEeg_Paint);
			// 
			// EegControl
			// 
			this.Controls.Add(this.panelEeg);
			this.Name = "EegControl";
			this.Size = new System.Drawing.Size(400, 256);
			this.SizeChanged += new System.EventHandler(this.EegControl_SizeChanged);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// Reset the eeg image builder with the current eegBuffer
		/// </summary>
		/// <param name="eegBuffer"></param>
		/// <returns>false if the buffer is null</returns>
		public bool Reset(ADataBuffer eegBuffer)
		{
			if (eegBuffer==null) 
				return false;
			m_eegBuffer = eegBuffer;
			// The builder gets a copy of the current layout options, the buffer and the panel it
			// draws for.
			m_eegImageBuilder = new EegImageBuilder(new EegImageSettings(this), m_eegBuffer, panelEeg);
			m_eegImageBuilder.DrawLabels();
			// Only the labels area is invalidated here, because the traces are drawn later by
			// DrawEeg.
			panelEeg.Invalidate(m_eegImageBuilder.LabelsRectangle);
			return true;
		}


		/// <summary>
		/// Draw entire eeg view port: steps, labels, eeg traces
		/// </summary>
		public void DrawEeg()
		{
			if (m_eegImageBuilder==null) return;

			m_eegImageBuilder.DrawLabelsAndStep();
			panelEeg.Invalidate(m_eegImageBuilder.EegRectangle);
		}


		/// <summary>
		/// Paint eegimage in the upper-left corner of the clientrectangle
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void panelEeg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_eegImageBuilder==null || m_eegImageBuilder.EegBitmap==null) return;

			// Draws through its own Graphics for the panel handle, disposed right after, placing
			// the bitmap at 0,0 without scaling.
			Graphics g = Graphics.FromHwnd(panelEeg.Handle);
			g.DrawImageUnscaled(m_eegImageBuilder.EegBitmap, 0, 0);
			g.Dispose();
		}


		/// <summary>
		/// redraw eeg if we change size of EegControl
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EegControl_SizeChanged(object sender, System.EventArgs e)
		{
			if (m_eegImageBuilder==null) return;

			// The panel fills the control, so a resize rebuilds the builder from the stored buffer
			// and then redraws everything.
			Reset(m_eegBuffer);
			DrawEeg();
		}


		private void panelEeg_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Raised for every mouse-up on the panel, whatever the button; handlers can read
			// e.Button.
			if (LeftButtonUp!=null)
				LeftButtonUp(sender, e);
		}
	}
}
