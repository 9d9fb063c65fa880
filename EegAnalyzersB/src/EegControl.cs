/*
 * Hosts a docked panel on which an EegImageBuilder draws EEG labels and traces into a bitmap,
 * which the panel's Paint handler then copies to the screen. Layout properties set on the control
 * collect in a private settings object, and Reset copies them into a new builder together with the
 * data buffer. Callers must call Reset before DrawEeg; until then painting, drawing and resizing
 * do nothing. After each call, DrawEeg redraws and invalidates only the EEG area. Resizing
 * rebuilds the builder, and left-button releases on the panel are forwarded as LeftButtonUp.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenreLin.AData;

namespace EegAnalyzersB
{
	[ComVisible(false)]
	public class EegControl : System.Windows.Forms.UserControl
	{
		//*****************************************************************
		#region Data Members
		//*****************************************************************

		private EegImageBuilder m_eegImageBuilder = null;
		/// <summary>
		/// Stays null until EegBuffer or a successful Reset assigns it; Reset passes it to the
		/// image builder, and EegEvents reads and writes through it.
		/// </summary>
		private ADataBuffer m_eegBuffer = null;
        
        /// <summary>
        /// The setter only stores the buffer; the drawing keeps using the old one until Reset is
        /// called.
        /// </summary>
        public ADataBuffer EegBuffer
        {
            get { return m_eegBuffer; }
            set { m_eegBuffer = value; }
        }
        
        /// <summary>
        /// Events live on the buffer rather than on the control, so after the buffer is replaced
        /// this property refers to the new buffer's events.
        /// </summary>
        public ADataEvents EegEvents
        {
            // Needs EegBuffer to be set first, since it reads and writes through the buffer.
            get { return m_eegBuffer.Events; }
            set { m_eegBuffer.Events = value; }
        }

        /// <summary>
        /// Designer layout properties write into this settings object; they take effect only when
        /// Reset builds a new image builder.
        /// </summary>
        EegImageSettings m_eegImageSettings = new EegImageSettings();

        [Description("EventsFont access.")]
        [Category("EegLayout")]
        public Font EventsFont 
        {
            get { return m_eegImageSettings.EventsFont; }
            set { m_eegImageSettings.EventsFont = value; }
        }

        [Description("EventsBrush access.")]
        [Category("EegLayout")]
        public SolidBrush EventsBrush
        {
            get { return m_eegImageSettings.EventsBrush; }
            set { m_eegImageSettings.EventsBrush = value; }
        }

        [Description("LabelsFont access.")]
        [Category("EegLayout")]
        public Font LabelsFont
        {
            get { return m_eegImageSettings.LabelsFont; }
            set { m_eegImageSettings.LabelsFont = value; }
        }

        [Description("LabelsBrush access.")]
        [Category("EegLayout")]
        public SolidBrush LabelsBrush
        {
            get { return m_eegImageSettings.LabelsBrush; }
            set { m_eegImageSettings.LabelsBrush = value; }
        }

        [Description("GridSec access.")]
        [Category("EegLayout")]
        public bool GridSec
        {
            get { return m_eegImageSettings.GridSec; }
            set { m_eegImageSettings.GridSec = value; }
        }
        
        [Description("Grid200msec access.")]
        [Category("EegLayout")]
        public bool Grid200msec
        {
            get { return m_eegImageSettings.Grid200msec; }
            set { m_eegImageSettings.Grid200msec = value; }
        }
        
        [Description("Grid color access.")]
        [Category("EegLayout")]
        public Color GridColor
        {
            get { return m_eegImageSettings.GridColor; }
            set { m_eegImageSettings.GridColor = value; }
        }

        [Description("BackgroundColor access.")]
        [Category("EegLayout")]
        public Color BackgroundColor
        {
            get { return m_eegImageSettings.BackgroundColor; } 
            set { m_eegImageSettings.BackgroundColor = value; }
        }

		/// <summary>
		/// Raised from the panel's MouseUp handler, so the sender is the panel rather than this
		/// control.
		/// </summary>
		[Description("Fired when left mouse button released.")]
        [Category("Mouse action")]
		public event MouseEventHandler LeftButtonUp;

        /// <summary>
        /// The panel fills the whole control. It is both the target handed to the image builder and
        /// the surface the Paint handler draws the bitmap onto.
        /// </summary>
        private Panel panelEeg;

		//*****************************************************************
		#endregion Data Members
		//*****************************************************************

		private System.ComponentModel.Container components = null;
		public EegControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose, not from a
			// finalizer.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Wires the panel's MouseUp and Paint events and the control's SizeChanged event, which
		/// together drive the input and redraw paths below.
		/// </summary>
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

		//*****************************************************************
		#region Public Interface
		//*****************************************************************

		public bool Reset(ADataBuffer eegBuffer)
		{
			// A null buffer is rejected before anything changes, so the previous buffer and
			// builder stay in use.
			if (eegBuffer == null) return false;
			m_eegBuffer = eegBuffer;

            // Settings are read from the control's properties now, so layout changes made later
            // show only after the next Reset or resize.
            EegImageSettings eegImageSettings = new EegImageSettings(this);
            // Each Reset makes a new builder, and the control keeps no reference to the old one.
            m_eegImageBuilder = new EegImageBuilder(eegImageSettings, m_eegBuffer, panelEeg);

			m_eegImageBuilder.DrawLabels();
			// Only the labels area is invalidated here; traces appear after the next DrawEeg call.
			panelEeg.Invalidate(m_eegImageBuilder.LabelsRectangle);

			return true;
		}
		/// <summary>
		/// Redraws labels and traces into the bitmap and invalidates only the EEG area; does
		/// nothing before the first Reset.
		/// </summary>
		public void DrawEeg()
		{
			if (m_eegImageBuilder == null) return;

			m_eegImageBuilder.DrawLabelsAndStep();
			panelEeg.Invalidate(m_eegImageBuilder.EegRectangle);
		}

		//*****************************************************************
		#endregion Public Interface
		//*****************************************************************

		private void panelEeg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Painting is skipped until a builder exists and has produced a bitmap.
			if (m_eegImageBuilder == null || m_eegImageBuilder.EegBitmap == null) return;

			Graphics graphics = Graphics.FromHwnd(panelEeg.Handle);
			// The bitmap is drawn unscaled at the panel's top-left corner, so its size alone
			// decides how much of the panel it covers.
			graphics.DrawImageUnscaled(m_eegImageBuilder.EegBitmap, 0, 0);
			graphics.Dispose();
		}

		/// <summary>
		/// A resize rebuilds the builder so its bitmap matches the new panel size, but only after
		/// Reset has run at least once.
		/// </summary>
		private void EegControl_SizeChanged(object sender, System.EventArgs e)
		{
			if (m_eegImageBuilder == null) return;
			// Reset alone would leave only the labels drawn, so DrawEeg follows at once to refill
			// the traces in the new bitmap.
			Reset(m_eegBuffer);
			DrawEeg();
		}

		private void panelEeg_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Right and middle button releases are ignored. The null check skips raising the event
			// when nothing is subscribed.
			if (e.Button == MouseButtons.Left && LeftButtonUp != null)
				LeftButtonUp(sender, e);
		}
	}
}
