/*
 * Draws the horizontal time axis of a data graph. SetupAxis picks the tick interval from the
 * view's length in seconds, so it must run before DrawAxis. DrawAxis splits the view into
 * continuous spans at each clock time break inside the visible range, marks every break with a
 * blue line and its time, then places ticks every step within each span, scaling each span's
 * seconds to its share of the axis pixels.
 */
using System;
using System.Drawing;
using System.Globalization;
using FenreLin.ADataDrawing;

namespace FenreLin.AData
{
	/// <summary>
	/// Time axis of a data graph; draws time ticks and time breaks.
	/// </summary>
	public class TimeAxis : AxisX
	{
		#region TSpan sizes

		/// <summary>
		/// Candidate tick intervals in seconds, ascending; SelectTimeStep snaps to the nearest one.
		/// </summary>
		static int[] s_LegalTimeSteps = {1,2,5,10,20,30,60,120,300,600,1200,1800,3600,7200,5*3600,10*3600,12*3600} ;

		#endregion
		
		#region members

		int m_TimeStepInSec;
		bool m_UseCultureInfo;

		#endregion

		#region constructors

		public TimeAxis(ADataGraph aDataGraph) : base(aDataGraph) {

			m_BackgroundBrush = new SolidBrush(m_ADataGraph.Settings.AxisXBackColor);
			m_TextFont = m_ADataGraph.Settings.AxisXFont;
			m_TextBrush = new SolidBrush(m_ADataGraph.Settings.AxisXForeColor);
		}

		#endregion

		#region properties

		public bool UseCultureInfo {
			get { return m_UseCultureInfo; }
			set { m_UseCultureInfo = value; }
		}

		#endregion

		#region interface methods

		public override void SetupAxis() {

			// Fixed at five, so SelectTimeStep skips the pixel-measuring branch; a 100-second view
			// gives 20 s per tick.
			m_NumberOfBigTicks = 5;
			m_TimeStepInSec = SelectTimeStep(m_ADataGraph.ADataView.SizeInSec);
		}

		public override void DrawAxis(Rectangle dataRect) {

			// screen time axis background
			Rectangle screenRect = new Rectangle(this.Rectangle.Left, dataRect.Top, dataRect.Width, dataRect.Height+this.Rectangle.Height);
			// Clip spans the data area plus the axis strip, so break lines and grid lines drawn
			// upward stay within the data width.
			Graphics.Clip = new Region(screenRect);
			Graphics.FillRectangle(m_BackgroundBrush, this.Rectangle);
			Graphics.DrawLine(m_Pen, dataRect.Left, dataRect.Bottom, dataRect.Right, dataRect.Bottom);

			// The step stays zero until SetupAxis has run; the tick loop would then never advance.
			if (m_TimeStepInSec==0)
				return;

			TSpan[] timeSpans = GetTSpans();
			foreach(TSpan tSpan in timeSpans)
			{
				// draw time break
				if (tSpan != timeSpans[0]) {
					// Break position is the span's start scan as a fraction of the view's scans
					// times the axis width; start 500 of 2000 scans on 800 px gives Left + 200.
					int p = (int)((double)(Rectangle.Left + (double)tSpan.StartScan / m_ADataGraph.ADataView.SizeInScans * Rectangle.Width));
					Graphics.DrawLine(new Pen(Color.Blue), p, dataRect.Top, p, Rectangle.Bottom);

					string TimeBreakTimeFormatString = m_ADataGraph.TimeBreakTimeFormatString;
					string strTimeBreak = tSpan.StartDateTime.ToString(TimeBreakTimeFormatString);

					Graphics.DrawString(strTimeBreak, m_TextFont, new SolidBrush(Color.Blue), (float)p, (float)(dataRect.Top));
				}

				DateTime startDateTime = tSpan.StartDateTime;

				// Rounds the span start down to the whole minute, to the hour when the step
				// exceeds 60 s, or to midnight when it exceeds an hour, so ticks fall on round
				// clock times.
				DateTime firstDateTime =
					new DateTime(
						startDateTime.Year,
						tSpan.StartDateTime.Month,
						tSpan.StartDateTime.Day,
						(m_TimeStepInSec>3600) ? 0 :  tSpan.StartDateTime.Hour,
						(m_TimeStepInSec>60) ? 0 :  tSpan.StartDateTime.Minute,
						0);

				// Starts one step early because the loop adds the step before testing; times
				// before the span start are skipped.
				DateTime dateTime = firstDateTime.AddSeconds(-m_TimeStepInSec);
				while(dateTime < tSpan.EndDateTime) {

					dateTime = dateTime.AddSeconds(m_TimeStepInSec);
					if (dateTime < tSpan.StartDateTime)
						continue;
					if (dateTime >= tSpan.EndDateTime)
						break;

					// Seconds from the span start become pixels: a span of 1000 of 2000 view scans
					// on 800 px gets 400 px; over 10 seconds that is 40 px per second.
					double msec = (dateTime - tSpan.StartDateTime).TotalSeconds;
					msec *= Rectangle.Width * tSpan.SizeInScans / m_ADataGraph.ADataView.SizeInScans;
					msec /= tSpan.SizeInSeconds;

					int cp = (int)(Rectangle.Left + (double)tSpan.StartScan / m_ADataGraph.ADataView.SizeInScans * Rectangle.Width + msec);
					int b = Rectangle.Top + m_BigTickSize;
					if (ShowGrid)
						Graphics.DrawLine(new Pen(m_ADataGraph.Settings.GridColor), cp, dataRect.Top, cp, dataRect.Bottom);
						
					Pen tickPen = new Pen(System.Drawing.Color.Black);
					Graphics.DrawLine(tickPen, cp, Rectangle.Top, cp, b);

					// Steps of a minute or more use the short time pattern, shorter steps the long
					// pattern with seconds.
					DateTimeFormatInfo dtFormatInfo = m_UseCultureInfo ? DateTimeFormatInfo.CurrentInfo : DateTimeFormatInfo.InvariantInfo;
					string sTime = (m_TimeStepInSec >= 60) ? dateTime.ToString("t", dtFormatInfo) : dateTime.ToString("T", dtFormatInfo);
					Graphics.DrawString(
						sTime,
						m_TextFont,
						m_TextBrush,
						cp-1,
						b+2) ;
				}
			}
			// An empty Region is infinite, so later drawing on this Graphics is no longer confined
			// to the axis area.
			Graphics.Clip = new Region();
		}
		#endregion

		#region methods

		/// <summary>
		/// split data to TSpans (continous time spans)
		/// </summary>
		private TSpan[] GetTSpans()
		{
			DateTime dt = m_ADataGraph.ADataView.DateTimeFrom;
			DateTime dtTo = m_ADataGraph.ADataView.DateTimeTo;
			ADataBuffer b = m_ADataGraph.ADataView.ADataBuffer;
			ADataClock clock = m_ADataGraph.ADataView.ADataBuffer.Clock;

			DateTime startDt = dt;
			long startScan = 0;

			System.Collections.ArrayList ar = new System.Collections.ArrayList();
			// Starts at 1 because the clock constructors put a break at scan 0 first.
			for(int iTimeBreaks=1; iTimeBreaks<b.Clock.TimeBreaks.Length; ++iTimeBreaks)
			{
				TimeBreak tb = b.Clock.TimeBreaks[iTimeBreaks];

				// Only breaks strictly inside the view's time range split it. The break's scan is
				// taken from the buffer's end, then shifted by the view's first scan: size 5000,
				// ExamScan 12000, break 10000, FromScan 1000 gives end 2000.
				if (dt < tb.DateTime && tb.DateTime<dtTo)
				{
					// determine the scan of the break in the current view
					long tbScan = b.SizeInScans - (long)(b.ExamScan - tb.Scan);
					long endScan = tbScan - m_ADataGraph.ADataView.FromScan;

					TSpan tSpan = new TSpan();
					tSpan.StartDateTime = startDt;
					tSpan.StartScan = startScan;
					tSpan.SizeInScans = endScan - startScan;
					tSpan.SizeInSeconds = clock.ScansToSeconds(tSpan.SizeInScans);
					ar.Add(tSpan);

					// The next span begins at the break's time and where this one ended.
					startDt = tb.DateTime;
					startScan += tSpan.SizeInScans;
				}
			}

			// last tspan (for loop above does not cover it)
			TSpan tSpanLast = new TSpan();
			tSpanLast.StartDateTime = startDt;
			tSpanLast.StartScan = startScan;
			// The last span always exists and takes the remaining view scans; with no break in
			// range it is the whole view.
			tSpanLast.SizeInScans = m_ADataGraph.ADataView.SizeInScans - startScan;
			tSpanLast.SizeInSeconds = clock.ScansToSeconds(tSpanLast.SizeInScans);
			ar.Add(tSpanLast);

			return ((TSpan[])ar.ToArray(typeof(TSpan)));
		}


		/// <summary>
		/// how many time steps should there be for given axis size in pixels
		/// </summary>
		private int SelectNumberOfTimeSteps(int axisPixelLength, Graphics g)
		{
			const string FORMAT_STRING = "00:00:00 AM";
			SizeF charSize = g.MeasureString(FORMAT_STRING, m_TextFont);
			// Allows one label per two widths of a sample time string in the axis font.
			int nTimeSteps = (int)(axisPixelLength/(charSize.Width * 2));
			return nTimeSteps;
		}
		

		/// <summary>
		/// select an optimal number of seconds between subsequent draws (to avoid over/under crowding)
		/// </summary>
		private int SelectTimeStep(double rangeSec)
		{
			int nTimeTicks = (m_NumberOfBigTicks==0) ? SelectNumberOfTimeSteps(this.LengthInPixels, this.Graphics) : m_NumberOfBigTicks;
			// Truncated seconds per tick; 185 s over 5 ticks gives 37, between 30 and 60, and 30
			// is nearer. Ties go to the smaller step, and 0 gives 1.
			int s = (int)(rangeSec/nTimeTicks);
			for(int i=0; i<s_LegalTimeSteps.Length; ++i) {
				if (s_LegalTimeSteps[i]>s) {
					if (i==0 || ((s_LegalTimeSteps[i]-s)<(s-s_LegalTimeSteps[i-1])))
						return s_LegalTimeSteps[i];
					else
						return s_LegalTimeSteps[i-1];
				}
			}
				
			// Reached only when the time per tick is at least 43200 s.
			return s_LegalTimeSteps[s_LegalTimeSteps.Length-1];
		}


		#endregion
	}

	#region helper class
	/// <summary>
	/// A stretch of the view without breaks; scans count from the view's left edge, and EndDateTime
	/// is the start plus SizeInSeconds.
	/// </summary>
	public class TSpan
	{
		DateTime m_StartDateTime;
		double m_SizeInSeconds;

		long m_StartScan;
		long m_SizeInScans;

		public DateTime StartDateTime {
			get { return m_StartDateTime; } 
			set { m_StartDateTime = value; } 
		}

		public DateTime EndDateTime 	{ get { return m_StartDateTime.AddSeconds(m_SizeInSeconds); } } 
		public double SizeInSeconds {
			get { return m_SizeInSeconds; } 
			set { m_SizeInSeconds = value; } 
		}

		public long StartScan {
			get { return m_StartScan; } 
			set { m_StartScan = value; } 
		}

		public long SizeInScans {
			get { return m_SizeInScans; } 
			set { m_SizeInScans = value; } 
		}

		#region constructors

		public TSpan() { }

		#endregion
	}


	#endregion
}
