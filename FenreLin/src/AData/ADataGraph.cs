using System.Drawing;
using System.Windows.Forms;
using FenreLin.ADataDrawing;

namespace FenreLin.AData
{
	/// <summary>
	/// The graph control: draws the view's channels, events, thresholds, labels and axes onto its
	/// bitmap and paints that bitmap. Labels and Y axis follow Settings.ViewMode.
	/// </summary>
	public class ADataGraph : UserControl
	{
		#region members

		private ADataGraphSettings m_Settings;
		private ADataGraphThresholds m_Thresholds;
		private ADataView m_ADataView;
		private ADataGraphChannel[] m_Channels = new ADataGraphChannel[0];
		private ADataGraphColorSchema m_ColorSchema = new ADataGraphColorSchema(new Color[] {Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.Brown, Color.DarkCyan});
		private DataRegion m_DataRegion;
		private LabelsBase m_Labels;
		private AxisY m_AxisY;
		private TimeAxis m_TimeAxis;
		private Bitmap m_Bitmap;
		private Graphics m_Graphics;
		private Point m_MousePoint;
		private bool m_ThresholdDrag;
		private ToolTip m_ToolTip = new ToolTip();
		private string m_TimeBreakTimeFormatString = "HH:mm:ss";

		#endregion

		public event ThresholdChangedHandler ThresholdChanged;

		#region properties

		public ADataGraphSettings Settings { get { return m_Settings; } }
		public ADataGraphThresholds Thresholds { get { return m_Thresholds; } }
		public ADataGraphChannel[] Channels { get { return m_Channels; } }
		public DataRegion DataRegion { get { return m_DataRegion; } }
		public Bitmap Bitmap { get { return m_Bitmap; } }
		public Graphics Graphics { get { return m_Graphics; } }
		public Point MousePoint { get { return m_MousePoint; } }
		public RectangleF RectangleF { get { return new RectangleF(0, 0, m_Bitmap.Width, m_Bitmap.Height); } }
		public Cursor CursorLapka { get { return Cursors.Hand; } }
		public string LabelsToolTip { get { return m_ToolTip.GetToolTip(this); } set { m_ToolTip.SetToolTip(this, value); } }
		public string TimeBreakTimeFormatString { get { return m_TimeBreakTimeFormatString; } set { m_TimeBreakTimeFormatString = value; } }

		/// <summary>
		/// A new Graphics of the screen on every call; the caller disposes it.
		/// </summary>
		public Graphics ScreenGraphics { get { return CreateGraphics(); } }

		/// <summary>
		/// Setting a view links it back to this graph and gives each of its channels a colour from
		/// the schema and its own copy of the default scale.
		/// </summary>
		public ADataView ADataView
		{
			get { return m_ADataView; }
			set
			{
				m_ADataView = value;
				m_ADataView.ADataGraph = this;
				ADataChannel[] channels = m_ADataView.Channels;
				m_Channels = new ADataGraphChannel[channels.Length];
				m_ColorSchema.Reset();
				for (int i = 0; i < channels.Length; i++)
				{
					ADataGraphChannelScale scale = new ADataGraphChannelScale(m_Settings.Scale.MinValue, m_Settings.Scale.MaxValue);
					m_Channels[i] = new ADataGraphChannel(channels[i], new ADataGraphChannelInfo(m_ColorSchema.NextColor(), scale));
				}
				SetupRegions();
			}
		}

		#endregion

		public ADataGraph()
		{
			m_Settings = new ADataGraphSettings(this);
			m_Thresholds = new ADataGraphThresholds(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		#region methods

		/// <summary>
		/// Lays out labels, Y axis, data region and time axis over a new bitmap of the control's
		/// size, then draws.
		/// </summary>
		public void SetupRegions()
		{
			if (m_ADataView == null || Width <= 0 || Height <= 0) return;
			if (m_Bitmap != null)
			{
				m_Graphics.Dispose();
				m_Bitmap.Dispose();
			}
			m_Bitmap = new Bitmap(Width, Height);
			m_Graphics = Graphics.FromImage(m_Bitmap);
			m_Graphics.Clear(BackColor);

			bool separate = m_Settings.ViewMode == GraphViewMode.SeparateChannels;
			m_Labels = separate ? (LabelsBase)new LabelsSeparate(this) : new LabelsCombine(this);
			m_AxisY = separate ? (AxisY)new ChannelAxisY(this) : new StandardAxisY(this);
			m_TimeAxis = new TimeAxis(this);
			m_Labels.Graphics = m_AxisY.Graphics = m_TimeAxis.Graphics = m_Graphics;
			m_AxisY.ShowGrid = m_TimeAxis.ShowGrid = m_Settings.Grid;

			m_Labels.SetupWidthInPixels();
			m_AxisY.SetupWidthInPixels();
			m_TimeAxis.SetupHeightInPixels();
			int dataHeight = Height - m_TimeAxis.Size.Height;
			m_Labels.Rectangle = new Rectangle(0, 0, m_Labels.Size.Width, dataHeight);
			m_AxisY.Rectangle = new Rectangle(m_Labels.Rectangle.Right, 0, m_AxisY.Size.Width, dataHeight);
			Rectangle dataRect = new Rectangle(m_AxisY.Rectangle.Right, 0, Width - m_AxisY.Rectangle.Right, dataHeight);
			m_DataRegion = new DataRegion(this, m_Graphics, dataRect);
			m_DataRegion.Rectangle = dataRect;
			m_TimeAxis.Rectangle = new Rectangle(dataRect.Left, dataHeight, dataRect.Width, m_TimeAxis.Size.Height);

			m_Labels.SetupLabels();
			m_AxisY.SetupAxis();
			m_TimeAxis.SetupAxis();
			DrawData();
		}

		/// <summary>
		/// Redraws the bitmap from the view's data and repaints the control.
		/// </summary>
		public void DrawData()
		{
			if (m_DataRegion == null) return;
			m_Graphics.ResetClip();
			// the axes draw the grid, so they come before the traces drawn over it
			m_DataRegion.ClearDataRegion();
			m_AxisY.DrawAxis(m_DataRegion.Rectangle);
			m_TimeAxis.DrawAxis(m_DataRegion.Rectangle);
			m_DataRegion.DrawStep();
			m_Labels.DrawLabels();
			Invalidate();
		}

		/// <summary>
		/// Draws on the control's own thread; the records call this from their worker threads.
		/// </summary>
		public void InvokeDrawData()
		{
			if (InvokeRequired)
				BeginInvoke(new DrawDataDelegate(DrawData));
			else
				DrawData();
		}

		public void InvalidateRect(Rectangle rect)
		{
			Invalidate(rect);
		}

		public void OnThresholdChanged(int thresholdIndex, double thresholdValue)
		{
			if (ThresholdChanged != null)
				ThresholdChanged(thresholdIndex, thresholdValue);
		}

		#endregion

		#region control events

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_Bitmap == null)
			{
				base.OnPaint(e);
				return;
			}
			e.Graphics.DrawImageUnscaled(m_Bitmap, 0, 0);
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			SetupRegions();
		}

		/// <summary>
		/// A press on a threshold line starts dragging it; a press on the labels goes to them.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (m_DataRegion == null) return;
			m_ThresholdDrag = m_Thresholds.Contain(e.Location);
			if (m_ThresholdDrag)
				m_Thresholds.MouseDown(e.Location);
			else if (m_Labels.Contains(e.Location))
				m_Labels.MouseDown(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_DataRegion == null) return;
			bool wasInLabels = m_Labels.Contains(m_MousePoint);
			m_MousePoint = e.Location;
			if (m_ThresholdDrag)
				m_Thresholds.MouseMove(e.Location);
			else if (m_Labels.Contains(e.Location))
			{
				m_Labels.MouseMove(e);
				Cursor = m_Labels.Cursor;
			}
			else
			{
				if (wasInLabels)
					m_Labels.MouseMove(null);
				Cursor = Cursors.Default;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_DataRegion == null) return;
			if (m_ThresholdDrag)
				m_Thresholds.MouseUp(e.Location);
			else
				m_Labels.MouseUp(e.Location);
			m_ThresholdDrag = false;
		}

		#endregion
	}
}
