/*
 * Draws a step of EEG data as channel labels, traces, a time grid and event texts, either on a
 * caller's Graphics clipped to a rectangle or into a bitmap owned by this builder. Both
 * constructors call SetupRegions, which splits the picture into a label column as wide as the
 * widest channel name and a trace area beside it. DrawLabelsAndStep draws the labels and then the
 * step: background, grid, one trace per channel and events. Trace scaling uses static screen sizes
 * shared by all instances, set by SetupScreenSizes. Resize replaces the owned bitmap, and a
 * non-positive size leaves no Graphics, so the drawing methods then do nothing.
 */
using System.Drawing;
using FenreLin.ADataLib;
using ADataLib;
using FenreLin.AData;
using System.Windows.Forms;

namespace EegAnalyzers
{
	/// <summary>
	/// Summary description for EegImageBuilder.
	/// </summary>
	/// 
    [System.Runtime.InteropServices.ComVisible(false)]
	public class EegImageBuilder: IStepImageBuilder
	{
		//Graphics fields:
		private Font m_eventsFont = new Font("Times New Roman", 10);
		private SolidBrush m_eventsBrush = new SolidBrush(Color.Blue);
		private Font m_labelsFont = new Font("Arial", 8);
		private SolidBrush m_labelsBrush = new SolidBrush(Color.Black);

		private bool m_gridSec = true;
		private bool m_grid200msec = true;
		private Color m_gridColor = Color.LightGray;

		private Color m_backgroundColor = Color.FromArgb(255, 255, 255, 255);

		//----------------------------------
		// Private members
		//----------------------------------
		private Bitmap	m_bitmap;
		private RectangleF m_pictureRect;

		private PointF[] m_drawPoints;

		private ADataBuffer m_eegBuffer;
		private Rectangle m_eegRect;
		private Rectangle m_labelsRect;
		private Graphics m_graphics = null;

		private static int s_screenWidth  = 0;
		private static int s_screenHeight = 0;
		private static double s_screenWidthMm = 0;
		private static double s_screenHeightMm = 0;
		/// <summary>
		/// Set only by SetupScreenSizes and shared by every instance. The bitmap constructor sets
		/// them the first time they are still zero.
		/// </summary>
		private static double s_pixelsPerMm = 0;

		//----------------------------
		//Public properties:
		//----------------------------
		
		public Bitmap EegBitmap{get{return m_bitmap;}}
		public Rectangle EegRectangle{get{return m_eegRect;}}
		public Rectangle LabelsRectangle{get{return m_labelsRect;}}

		//----------------------------
		// Public methods
		//----------------------------

		public static void SetupScreenSizes(Graphics g)
		{
			Size sz = SystemInformation.PrimaryMonitorSize;
			s_screenWidth = sz.Width;
			s_screenHeight = SystemInformation.PrimaryMonitorSize.Height;

			// Millimetres are pixels divided by dots per inch times 25.4. For example, 1080 pixels
			// at 96 dpi give 285.75 mm, so s_pixelsPerMm is about 3.78.
			s_screenWidthMm = (double)s_screenWidth / g.DpiX * 25.4;
			s_screenHeightMm = (double)s_screenHeight / g.DpiY * 25.4;

			s_pixelsPerMm = s_screenHeight / s_screenHeightMm;
		}

		//----------------------------
		//This constructor makes all drawing on other graphics
		public EegImageBuilder(ADataBuffer eegBuffer, Graphics graphics, Rectangle rect)
		{
			m_bitmap = null;
			m_graphics = graphics;
			m_pictureRect = rect;			
			// Everything drawn afterwards stays inside rect on the caller's surface. This
			// constructor does not call SetupScreenSizes.
			m_graphics.SetClip(rect);

			m_eegBuffer = eegBuffer;

			// One point per scan of the buffer, reused for each channel's trace.
			m_drawPoints = new PointF[m_eegBuffer.SizeInScans];

			SetupRegions();
		}

		//This constructor makes drawing into bitmap
		public EegImageBuilder(EegImageSettings eegImageSettings, ADataBuffer eegBuffer, Panel panel)
		{
			this.m_eventsFont = eegImageSettings.EventsFont;
			this.m_eventsBrush = eegImageSettings.EventsBrush;
			this.m_labelsFont = eegImageSettings.LabelsFont;
			this.m_labelsBrush = eegImageSettings.LabelsBrush;

			this.m_gridSec = eegImageSettings.GridSec;
			this.m_grid200msec = eegImageSettings.Grid200msec;
			this.m_gridColor = eegImageSettings.GridColor;
			this.m_backgroundColor = eegImageSettings.BackgroundColor;

			Graphics g = Graphics.FromHwnd(panel.Handle);
			m_bitmap = new Bitmap(panel.Size.Width,panel.Size.Height, g);
			g.Dispose();
			m_graphics = Graphics.FromImage(m_bitmap);
			m_pictureRect = m_graphics.VisibleClipBounds;

			m_eegBuffer = eegBuffer;

			m_drawPoints = new PointF[m_eegBuffer.SizeInScans];
			
			SetupRegions();
			if (s_screenWidth == 0){
				SetupScreenSizes(m_graphics);
			}
		}


		//----------------------------
		public void Resize(Size newSize, Graphics g)
		{
			// A non-positive size releases the bitmap and its Graphics and sets both to null,
			// which makes the drawing methods return early.
			if(newSize.Width <= 0 || newSize.Height <= 0)
			{
				if(m_graphics != null)
					m_graphics.Dispose();
				if(m_bitmap != null)
					m_bitmap.Dispose();
				m_graphics = null;
				m_bitmap = null;
				return;
			}

			if(m_bitmap != null)
			{
				m_graphics.Dispose();
				m_bitmap.Dispose();
			}
			m_bitmap = new Bitmap(newSize.Width,newSize.Height, g);
			m_graphics = Graphics.FromImage(m_bitmap);
			m_pictureRect = m_graphics.VisibleClipBounds;
			SetupRegions();
		}

		//----------------------------
		private void SetupRegions()
		{		
			//-------------------------------------------------------------
			// Measure maximum width of all strings
			//-------------------------------------------------------------
			
			int maxWidth = 0;

			for(int i = 0; i < m_eegBuffer.Nchan; i++)
			{
				float thisWidth = m_graphics.MeasureString(m_eegBuffer.Channels[i].ChannelInfo.Name, m_labelsFont).Width;
				if(thisWidth > maxWidth)
					maxWidth = (int)thisWidth;
			}

			//-------------------------------------------------------------
			// Setup label rectangle
			//-------------------------------------------------------------
			m_labelsRect = new Rectangle((int)m_pictureRect.Left, (int)m_pictureRect.Top, maxWidth, (int)m_pictureRect.Height);
			
			//-------------------------------------------------------------
			// Setup EEG rectangle
			//-------------------------------------------------------------
			m_eegRect = new Rectangle((int)m_pictureRect.Left + maxWidth, (int)m_pictureRect.Top, 
				(int)(m_pictureRect.Width - maxWidth), (int)m_pictureRect.Height);
		
		}

		//----------------------------
		public void DrawLabels()
		{
			if(m_graphics == null)
				return;

			if(m_labelsRect.Width == 0 || m_labelsRect.Height == 0)
				return;

			for(int i = 0; i < m_eegBuffer.Nchan; i++)
			{
				string label = m_eegBuffer.Channels[i].ChannelInfo.Name;

				// Rows split the height into Nchan+1 equal gaps, matching the trace baselines. For
				// example, 3 channels in 400 pixels sit at 100, 200 and 300, each label raised by
				// half the font height to center it.
				float y = m_labelsRect.Top + (float)m_labelsRect.Height/(m_eegBuffer.Nchan+1)*(i+1);
				y -= m_labelsFont.GetHeight(m_graphics)/2;

				m_graphics.DrawString(label, m_labelsFont, m_labelsBrush, m_labelsRect.Left, y );
			
			}
		}

		//----------------------------
		public void DrawStep()
		{
			if (m_graphics == null)
				return;

			m_graphics.FillRectangle(new SolidBrush(m_backgroundColor), m_eegRect);

			DrawGrid();

			for(int i = 0; i < m_eegBuffer.Nchan; i++)
			{
				DrawChannelEeg(m_graphics,i);
			}

			DrawEvents();
		}

		//----------------------------
		public void DrawLabelsAndStep()
		{
			DrawLabels();
			DrawStep();
		}

		//----------------------------
		//Private functions:
		//----------------------------

		private void DrawGrid()
		{
			if (m_gridSec == false)
				return;

			// The buffer length in whole seconds. For example, 10 seconds across 1000 pixels gives
			// solid lines every 100 pixels and, when enabled, dashed lines every 20 pixels between
			// them.
			int gridSize = (int)m_eegBuffer.SizeInSec; //Every second a line
			if (gridSize <= 0)
				return;

			for (int i = 0; i <= gridSize; i++)
			{
				// One solid line per whole second, including both edges. A buffer shorter than one
				// second makes gridSize 0, and no grid is drawn.
				int x = m_eegRect.Left + m_eegRect.Width * i / gridSize;
				m_graphics.DrawLine(new Pen(m_gridColor), 
					x, 
					m_eegRect.Top, 
					x, 
					m_eegRect.Bottom);

				// No dashed lines are drawn past the last solid line at the right edge.
				if (m_grid200msec && i != gridSize)
				{
					for (int j = 1; j <= 4; j++)
					{
						Pen p = new Pen(m_gridColor);
						float[] DashedLine = {5, 5 };
						p.DashPattern = DashedLine;
						x = m_eegRect.Left + m_eegRect.Width * (i * 5 + j) / (gridSize * 5);
						m_graphics.DrawLine(p, 
							x, 
							m_eegRect.Top, 
							x, 
							m_eegRect.Bottom);
					}
				}
			}
		}

		//----------------------------
		private void DrawChannelEeg(Graphics graphics, int chIndex)
		{					
			ADataChannel chan = m_eegBuffer.Channels[chIndex];
			// The baseline uses the same spacing as the labels. Larger sample values are drawn
			// lower, because screen y grows downward.
			float h = m_eegRect.Top + (float)m_eegRect.Height/(m_eegBuffer.Nchan+1)*(chIndex+1);

			//For screen pixel 
			double scalePixel = (double)m_eegRect.Height / (double)(s_screenHeight);

			// The gain is set from pixels per millimetre and then scaled by the ratio of the trace
			// area's height to the screen height.
			double gain = chan.ChannelInfo.UnitsPerBit * s_pixelsPerMm / chan.ChannelInfo.UnitsPerBit;
		
			gain *= scalePixel;

			int j;
			for(j = 0; j < chan.Size; j ++)
			{
				m_drawPoints[j].Y = (float)((float)(chan.GetData(j))*gain + h);

				// Samples are spread evenly across the width using integer division.
				m_drawPoints[j].X = m_eegRect.Left + (j*m_eegRect.Width/chan.Size);
			}

			Color c = Color.Magenta;

			graphics.DrawLines(new Pen(c), m_drawPoints);

		}

		//----------------------------
		private int EegScanToPixel(ulong scan)
		{
			// The position is the scan's distance from channel 0's AcqPointer, as a fraction of
			// the channel size, across the width. For example, with AcqPointer 1000, Size 500 and
			// a width of 1000, scan 1250 lands 500 pixels from the left.
			return m_eegRect.Left + 
				(int)(((double)((long)scan - m_eegBuffer.Channels[0].AcqPointer))/(double)(m_eegBuffer.Channels[0].Size)*m_eegRect.Width);
		}

		//----------------------------
		private void DrawEvents()
		{
			SizeF charSize = m_graphics.MeasureString("W", m_eventsFont);
			float eventHeightSkip = charSize.Height;
			
			int countStrings = (int)(m_eegRect.Height/eventHeightSkip); 

			// Each text row stores the x from which it is free again. An event goes in the first
			// free row and keeps it for its text width plus 20 pixels. For example, an 80-pixel
			// text at x 100 blocks row 0 until x 200, so a second event at x 150 goes in row 1. An
			// event with no free row is not drawn.
			float[] qq = new float[countStrings];

			foreach(ADataEvent eeg_event in m_eegBuffer.Events.Events)
			{
				//Check whether event in the background:
				int pixelCoord = this.EegScanToPixel(eeg_event.scan);
				if(pixelCoord>=m_eegRect.Left && pixelCoord<m_eegRect.Right)
				{
					float requiredLength = m_graphics.MeasureString(eeg_event.text, m_eventsFont).Width;

					for (int i = 0; i < qq.Length; i ++)
					{
						if (pixelCoord >= qq[i])
						{
							qq[i] = (float)pixelCoord + requiredLength + 20;
							int tmp = (int)(eventHeightSkip *  i);

							m_graphics.DrawString(eeg_event.text, m_eventsFont, m_eventsBrush, pixelCoord, tmp + m_eegRect.Top);
							break;
						}
					}
				}
			}
		}
	}	
}
