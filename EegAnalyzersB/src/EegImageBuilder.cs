/*
 * Paints a page of EEG: a label column as wide as the widest channel name, and to its right a
 * trace area with a one-second and 200 ms grid, one polyline per channel and event texts packed
 * into rows. One constructor draws on a caller's Graphics clipped to a rectangle. The other draws
 * into a bitmap it owns, sized to a panel and styled from EegImageSettings. Trace heights scale
 * with static screen metrics, so SetupScreenSizes must have run before DrawStep, since
 * s_screenHeight is a divisor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenreLin.AData;

namespace EegAnalyzersB
{
	[ComVisible(false)]
	public class EegImageBuilder : IStepImageBuilder
	{
		private Bitmap m_bitmap;						// Bitmap
		private RectangleF m_pictureRect;				// Rectangle of drawing area
		private PointF[] m_drawPoints;					// Temporary array for drawing

		private ADataBuffer m_eegBuffer;				// Data buffer
		private Rectangle m_eegRect;					// Rectangle of EEG drawing region
		private Rectangle m_labelsRect;				    // Rectangle of labels drawing region
		private Graphics m_graphics;					// Graphics
		
		public Bitmap EegBitmap { get { return m_bitmap; } }
		public Rectangle EegRectangle { get { return m_eegRect; } }
		public Rectangle LabelsRectangle { get { return m_labelsRect; } }

		/// <summary>
		/// Converts the primary monitor's pixel size to millimetres through the DPI at 25.4 mm per
		/// inch. For example, 1080 px at 96 dpi is 285.75 mm, so s_pixelsPerMm comes out to
		/// DpiY/25.4, about 3.78.
		/// </summary>
		static public void SetupScreenSizes(Graphics g)
		{
			Size primMonitorSize = SystemInformation.PrimaryMonitorSize;
			s_screenWidth = primMonitorSize.Width;
			s_screenHeight = SystemInformation.PrimaryMonitorSize.Height;
        
			s_screenWidthMm = s_screenWidth / (g.DpiX / 25.4);
			s_screenHeightMm = s_screenHeight / (g.DpiY / 25.4);
			s_pixelsPerMm = (double)s_screenHeight / s_screenHeightMm;            
        }
        static int s_screenWidth = 0;
		static int s_screenHeight = 0;
		static double s_screenWidthMm = 0;
		static double s_screenHeightMm = 0;
		static double s_pixelsPerMm = 0;

        /// <summary>
        /// Leaves m_bitmap null, so EegBitmap is null and all drawing goes to the caller's
        /// Graphics. Field initializers have already set m_labelsFont before SetupRegions measures
        /// names.
        /// </summary>
        public EegImageBuilder(ADataBuffer eegBuffer, Graphics graphics, Rectangle rect)
        {
            m_bitmap = null;
            m_graphics = graphics;
            m_pictureRect = (RectangleF)rect;
            m_graphics.SetClip(rect);

            m_eegBuffer = eegBuffer;
            // One point per buffer scan, reused for every channel and every redraw.
            m_drawPoints = new PointF[m_eegBuffer.SizeInScans];

            SetupRegions();
        }
        
        public EegImageBuilder(EegImageSettings eegImageSettings, ADataBuffer eegBuffer, Panel panel)
        {
            m_eventsFont = eegImageSettings.EventsFont;
            m_eventsBrush = eegImageSettings.EventsBrush;
            m_labelsFont = eegImageSettings.LabelsFont;
            m_labelsBrush = eegImageSettings.LabelsBrush;
            m_gridSec = eegImageSettings.GridSec;
            m_grid200msec = eegImageSettings.Grid200msec;
            m_gridColor = eegImageSettings.GridColor;
            m_backgroundColor = eegImageSettings.BackgroundColor;

            // The window Graphics only gives the new bitmap the screen's resolution and is
            // disposed at once. The builder owns the bitmap and its Graphics.
            Graphics graphics = Graphics.FromHwnd(panel.Handle);
            m_bitmap = new Bitmap(panel.Size.Width, panel.Size.Height, graphics);
            graphics.Dispose();
            m_graphics = Graphics.FromImage(m_bitmap);
            m_pictureRect = m_graphics.VisibleClipBounds;
            
            m_eegBuffer = eegBuffer;
            m_drawPoints = new PointF[m_eegBuffer.SizeInScans];

            SetupRegions();

            if (s_screenWidth == 0)
                SetupScreenSizes(m_graphics);
        }

        /// <summary>
        /// A zero or negative size releases the bitmap and its Graphics and leaves them null, and
        /// the Draw methods then return early. When the builder was made over a caller's Graphics,
        /// m_bitmap is null, so that Graphics is left undisposed and replaced by one over a new
        /// owned bitmap.
        /// </summary>
        public void Resize(Size newSize, Graphics g)
		{
			if (newSize.Width <= 0 || newSize.Height <= 0)
			{
				if (m_graphics != null) m_graphics.Dispose();
				if (m_bitmap != null) m_bitmap.Dispose();
				m_graphics = null;
				m_bitmap = null;
				return;
			}

			if (m_bitmap != null)
			{
				m_graphics.Dispose();
				m_bitmap.Dispose();
			}
			m_bitmap = new Bitmap(newSize.Width, newSize.Height, g);
			m_graphics = Graphics.FromImage(m_bitmap);
			m_pictureRect = m_graphics.VisibleClipBounds;

			SetupRegions();
		}

		/// <summary>
		/// Name widths are truncated to whole pixels, and the trace area takes the rest. A picture
		/// 800 wide with a widest name of 37.6 gives labels 37 wide and traces starting at 37, 763
		/// wide.
		/// </summary>
		private void SetupRegions()
		{
			int maxChNameSize = 0;
			for (int i = 0; i < m_eegBuffer.Nchan; i++)
			{
				float width = m_graphics.MeasureString(m_eegBuffer.Channels[i].ChannelInfo.Name, m_labelsFont).Width;
				if (width > maxChNameSize) maxChNameSize = (int)width;
			}

			m_labelsRect = new Rectangle((int)m_pictureRect.Left, (int)m_pictureRect.Top,
				maxChNameSize, (int)m_pictureRect.Height);

			m_eegRect = new Rectangle((int)m_pictureRect.Left + maxChNameSize, (int)m_pictureRect.Top, 
				(int)(m_pictureRect.Width - maxChNameSize), (int)m_pictureRect.Height);
		}

		public void DrawLabels()
		{
			if (m_graphics == null) return;
			if (m_labelsRect.Width == 0 || m_labelsRect.Height == 0) return;

			for (int ich = 0; ich < m_eegBuffer.Nchan; ich++)
			{
				string chLabel = m_eegBuffer.Channels[ich].ChannelInfo.Name;
				// Channels sit at Height/(Nchan+1) steps, so a height of 600 with 5 channels puts
				// baselines at 100 through 500. Half the font height is subtracted to centre the
				// text on its baseline.
				float voffs = m_labelsRect.Top + (float)m_labelsRect.Height / (m_eegBuffer.Nchan + 1) * (ich + 1);
				voffs -= m_labelsFont.GetHeight(m_graphics) / 2;
				m_graphics.DrawString(chLabel, m_labelsFont, m_labelsBrush, m_labelsRect.Left, voffs);
			}
		}
		public void DrawStep()
		{
			if (m_graphics == null) return;

            // Only the trace area is cleared, so labels persist until DrawLabels runs again. The
            // grid goes first so traces and events paint over it.
            m_graphics.FillRectangle(new SolidBrush(m_backgroundColor), m_eegRect);

			DrawGrid();

			for (int ich = 0; ich < m_eegBuffer.Nchan; ich++)
			    DrawChannelEeg(m_graphics, ich);

			DrawEvents();
		}
		public void DrawLabelsAndStep()
		{
			DrawLabels();
			DrawStep();
		}

		void DrawGrid()
		{
			if (!m_gridSec) return;

			// One solid line per whole second with iSecs + 1 lines in total; a buffer shorter than
			// one second makes iSecs zero, and no grid is drawn.
			int iSecs = (int)m_eegBuffer.SizeInSec;
			if (iSecs <= 0) return;
			for (int i = 0; i <= iSecs; i++)
			{
				// Multiplying before dividing keeps integer rounding small. A width of 1000 over 4
				// seconds places solid lines at 0, 250, 500, 750 and 1000, and dashed ones at 50,
				// 100, 150 and 200 within the first second.
				int x = m_eegRect.Left + (m_eegRect.Width * i)/ iSecs;
				m_graphics.DrawLine(new Pen(m_gridColor), x, m_eegRect.Top, x, m_eegRect.Bottom);

				if (m_grid200msec && i != iSecs)
				{
					for (int i200ms = 1; i200ms <= 4; i200ms++)
					{
						Pen dashedPen = new Pen(m_gridColor);
						dashedPen.DashPattern = new float[] {5,5};						
						x = m_eegRect.Left + (m_eegRect.Width * (i * 5 + i200ms))/ (iSecs * 5);
						m_graphics.DrawLine(dashedPen, x, m_eegRect.Top, x, m_eegRect.Bottom);
					}
				}
			}
		}

		void DrawChannelEeg(Graphics graphics, int chIndex)
		{
			ADataChannel chInfo = m_eegBuffer.Channels[chIndex];
			float voffs = m_eegRect.Top + (float)m_eegRect.Height / (m_eegBuffer.Nchan + 1) * (chIndex + 1);

			// hRatio scales the deflection by the trace area's share of the screen height, so a
			// taller area draws larger swings.
			double hRatio = (double)m_eegRect.Height / (double)s_screenHeight;
			double rate = chInfo.ChannelInfo.UnitsPerBit * s_pixelsPerMm / chInfo.ChannelInfo.UnitsPerBit;
			rate *= hRatio;
			int i;
			for (i = 0; i < chInfo.Size; i++)
			{
				// Screen Y grows downward, so positive samples plot below the channel baseline.
				m_drawPoints[i].Y = (float)((float)chInfo.GetData(i) * rate + voffs);
				m_drawPoints[i].X = (float)(m_eegRect.Left + i * m_eegRect.Width / chInfo.Size);
			}

			Color pen = Color.Magenta;
			graphics.DrawLines(new Pen(pen), m_drawPoints);
		}

		private int EegScanToPixel(long scan)
		{
			// Positions a scan relative to channel 0's AcqPointer as a fraction of its Size. With
			// AcqPointer 1000, Size 256 and width 512, scan 1128 maps to Left+256. Scans outside
			// the window fall outside the area and DrawEvents skips them.
			return m_eegRect.Left + (int)((double)(scan - m_eegBuffer.Channels[0].AcqPointer) / m_eegBuffer.Channels[0].Size * m_eegRect.Width);
		}

		void DrawEvents()
		{
            SizeF fw = m_graphics.MeasureString("W", m_eventsFont);
            float iFontHeight = fw.Height;
			

            // Rows are one "W" height tall. An area shorter than one row gives no rows, and no
            // event text is drawn.
            int nLines = (int)(m_eegRect.Height / iFontHeight);
			float[] arrLineRight = new float[nLines];
			foreach (ADataEvent ev in m_eegBuffer.Events.Events)
			{
				int xev = EegScanToPixel(m_eegBuffer.Clock.DateTimeToScan(ev.DateTime));
				if (xev >= m_eegRect.Left && xev < m_eegRect.Right)
				{
					float evTextWidth = m_graphics.MeasureString(ev.text, m_eventsFont).Width;
					// Each row remembers its last text's right edge plus a 20 px gap, and an event
					// takes the first row free at its x. An event at x 100 with text 60 wide
					// blocks row 0 until 180, so another event at 150 goes to row 1. With every
					// row blocked, the event's text is not drawn.
					for (int i = 0; i < arrLineRight.Length; i++)
					{
						if (xev >= arrLineRight[i])
						{
							arrLineRight[i] = xev + evTextWidth + 20;
							int yev = (int)(iFontHeight * i);
                            m_graphics.DrawString(ev.text, m_eventsFont, m_eventsBrush, xev, yev + m_eegRect.Top);
							break;
						}
					}
				}
			}
		}

        /// <summary>
        /// These defaults serve the Graphics constructor; the panel constructor replaces them from
        /// EegImageSettings.
        /// </summary>
        Font m_eventsFont = new Font("Times New Roman", 10);
        SolidBrush m_eventsBrush = new SolidBrush(Color.Blue);
        Font m_labelsFont = new Font("Arial", 8);
        SolidBrush m_labelsBrush = new SolidBrush(Color.Black);
        bool m_gridSec = true;
        bool m_grid200msec = true;
        Color m_gridColor = Color.LightGray;
        Color m_backgroundColor = Color.FromArgb(255, 255, 255, 255);
	}
}
