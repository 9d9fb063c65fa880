using System;
using System.Collections;

namespace FenreLin.AData
{
	/// <summary>
	/// Summary description for Clock.
	/// maintains a time axis (epochs; seconds)
	/// </summary>
	public class ADataClock
	{
		#region members
		DateTime m_StartDateTime = DateTime.MinValue;
		double m_MasterSampleRate;
		ulong m_ExamScan;
		ArrayList m_TimeBreaks;
		#endregion

		#region properties

		public DateTime StartDateTime { 
			get { return m_StartDateTime; } 
			set { m_StartDateTime = value; } 
		}

		public double MasterSampleRate { 
			get { return m_MasterSampleRate; } 
			set { m_MasterSampleRate = value; } 
		}

		public ulong ExamScan { 
			get { return m_ExamScan; } 
			set { m_ExamScan=value; }
		}

		/// <summary>
		/// Returns a new copy on every call, and loops index it repeatedly, so each access
		/// allocates.
		/// </summary>
		public TimeBreak[] TimeBreaks { get { return (TimeBreak[])m_TimeBreaks.ToArray(typeof(TimeBreak)); } }
		public double ExamElapsedSecondsWithBreaks { get { return GetElapsedSecondsWithBreaks(m_ExamScan); } }
		public DateTime ExamDateTime { get { return GetDateTime(m_ExamScan); } }

		#endregion

		#region constructors

		public ADataClock() {
			m_StartDateTime = DateTime.MinValue;
			m_MasterSampleRate = 0;
			m_ExamScan = 0;
			m_TimeBreaks = new ArrayList();
			// Every clock starts with a break at scan 0 and second 0. Lookups index entry i-1 and
			// depend on this entry being present.
			m_TimeBreaks.Add(new TimeBreak(this, 0, 0));
		}

		public ADataClock(DateTime startDateTime, double masterSampleRate) {
			m_StartDateTime = startDateTime;
			m_MasterSampleRate = masterSampleRate;
			m_ExamScan = 0;
			m_TimeBreaks = new ArrayList();
			m_TimeBreaks.Add(new TimeBreak(this, 0, 0));
		}
		#endregion

		#region methods

		public void AddTimeBreak(TimeBreak timeBreak) {
			m_TimeBreaks.Add(timeBreak);
		}

		/// <summary>
		/// adds a time break at the given scan and elapsed seconds
		/// </summary>
		/// <param name="scan"></param>
		/// <param name="elapsedSecondsWithBreaks"></param>
		public void AddTimeBreak(ulong scan, double elapsedSecondsWithBreaks) {
			TimeBreak tb = new TimeBreak(this, scan, elapsedSecondsWithBreaks);
			m_TimeBreaks.Add(tb);
		}

		/// <summary>
		/// adds a time break at the given scan and absolute time
		/// </summary>
		/// <param name="scan"></param>
		/// <param name="dateTime"></param>
		public void AddTimeBreak(ulong scan, DateTime dateTime) {
			// Breaks are appended without sorting. Lookups assume they arrive in increasing scan
			// and second order.
			TimeBreak tb = new TimeBreak(this, scan, (dateTime-StartDateTime).TotalSeconds);
			m_TimeBreaks.Add(tb);
		}

		public void AddTimeBreak(long scan, double elapsedSecondsWithBreaks) {
			AddTimeBreak((ulong)scan, elapsedSecondsWithBreaks);
		}

		/// <summary>
		/// A break that ends at dateTime after a gap of gapSeconds with no data: its scan is the one
		/// the clock reaches at the gap's start.
		/// </summary>
		public void AddTimeBreak(DateTime dateTime, double gapSeconds) {
			AddTimeBreak((ulong)DateTimeToScan(dateTime.AddSeconds(-gapSeconds)), (dateTime-StartDateTime).TotalSeconds);
		}

		/// <summary>
		/// Adds the breaks of another clock (e.g. a following file's) that this clock lacks, kept in scan order.
		/// </summary>
		public void MergeTimeBreaks(ArrayList timeBreaks) {
			foreach(TimeBreak tb in timeBreaks) {
				bool known = false;
				foreach(TimeBreak mine in m_TimeBreaks)
					known |= mine.Scan == tb.Scan;
				if (!known)
					m_TimeBreaks.Add(new TimeBreak(this, tb.Scan, (tb.DateTime-StartDateTime).TotalSeconds));
			}
			m_TimeBreaks.Sort(new TimeBreakScanComparer());
		}

		class TimeBreakScanComparer : IComparer {
			public int Compare(object x, object y) { return ((TimeBreak)x).Scan.CompareTo(((TimeBreak)y).Scan); }
		}

		/// <summary>
		/// copies the given time breaks into this clock
		/// </summary>
		/// <param name="timeBreaks"></param>
		public void AddSliceTimeBreaks(TimeBreak[] timeBreaks) {
			foreach(TimeBreak tb in timeBreaks) {
				// The seconds are rebased to this clock's start time, so the absolute time of each
				// break is kept.
				TimeBreak x = new TimeBreak(this, tb.Scan, (tb.DateTime-StartDateTime).TotalSeconds);
				m_TimeBreaks.Add(x);
			}
		}
		
		/// <summary>
		/// true iff (elapseSecs - timeBreaks) > epoch size (questionable method semantics, what exatly does "true" mean?)
		/// </summary>
		/// <param name="scan"></param>
		/// <param name="examTimeSecWithBreaks"></param>
		public bool IsItTimeBreak(ulong scan, double examTimeSecWithBreaks) {

			// The value is one period in seconds, the same unit as the difference it is
			// compared against.
			double epochSizeInSeconds = 1.0 / m_MasterSampleRate;
			double myExamTimeSecWithBreaks = GetElapsedSecondsWithBreaks(scan);
			return (examTimeSecWithBreaks - myExamTimeSecWithBreaks) > epochSizeInSeconds;
		}

		public bool IsItTimeBreak(long scan, double examTimeSecWithBreaks) {
			return IsItTimeBreak((ulong)scan, examTimeSecWithBreaks);
		}

		public long DateTimeToScan(DateTime dateTime) {
			return (long)GetExamScan(dateTime);
		}

		public DateTime ScanToDateTime(long scan) {
			return GetDateTime((ulong)scan);
		}

		#region explanation

		// getting an examScan given examTimeSecWithBreaks 
		// Examples:
		//			examTime = 1 sec without breaks => examScan = s_MasterSampleRate * 1
		// special situations:
		//			if the scan falls beyond the next time break, it is set to the scan of that time break

		#endregion region
		public ulong GetExamScan(DateTime dateTime) {

			TimeSpan timeSpan = dateTime.Subtract(StartDateTime);
			return GetExamScan(timeSpan.TotalSeconds);
		}

		public ulong GetExamScan(double examTimeSecWithBreaks) {

			const double MAX = double.MaxValue;
			// double.MaxValue acts as an "until the end" marker and maps to ulong.MaxValue.
			if (examTimeSecWithBreaks == MAX)
				return ulong.MaxValue;

			TimeBreak tb;
			ulong examScan = 0;

			int i;
			for(i=0; i<TimeBreaks.Length; ++i) {
				tb = TimeBreaks[i];
				// Finds the first break after the given time. The one before it is where the scan
				// is counted from.
				if (tb.Second > examTimeSecWithBreaks)
					break;
			}

			// A time before second 0 is clamped to scan 0, as a time inside a gap is clamped
			// to its break.
			if (i == 0)
				return 0;
			tb = TimeBreaks[i-1];
			examScan = tb.Scan + SecondsToScans(examTimeSecWithBreaks - tb.Second);

			if (i!=TimeBreaks.Length) {
				ulong tbScan = TimeBreaks[i].Scan;
				// Time that falls inside a gap is clamped to the scan of the next break, because
				// scans do not advance during a gap.
				if (examScan > tbScan)
					examScan = tbScan;
			}
				
			return examScan;
		}

		/// <summary>
		/// gets elapsed seconds with breaks 
		/// </summary>
		/// <param name="scan"></param>
		/// <param name="sampleRate"></param>
		public double GetElapsedSecondsWithBreaks(ulong scan, double sampleRate) {

			// The reverse of the end marker: ulong.MaxValue maps to double.MaxValue.
			if (scan == ulong.MaxValue)
				return double.MaxValue;

			TimeBreak tb;
			double elapsedSecondsWithBreaks = 0;

			int i;
			// Starts at 1 because break 0 is at scan 0, which no unsigned scan is below.
			for(i=1; i<TimeBreaks.Length; ++i) {
				tb = TimeBreaks[i];
				if (tb.Scan>scan)
					break;
			}

			tb = TimeBreaks[i-1];
			elapsedSecondsWithBreaks = tb.Second;
			elapsedSecondsWithBreaks += ScansToSeconds(scan-tb.Scan, sampleRate);
			return elapsedSecondsWithBreaks;
		}

		/// <summary>
		/// elapsed seconds = seconds since start of exam (without counting seiures gaps). "time stamp" is the same thing
		/// </summary>
		/// <param name="scan"></param>
		public double GetElapsedSecondsWithBreaks(ulong scan) {

			return GetElapsedSecondsWithBreaks(scan, m_MasterSampleRate);
		}

		public double GetElapsedSecondsWithBreaks(long scan) {
			return GetElapsedSecondsWithBreaks((ulong)scan);
		}

		/// <summary>
		/// converts seconds to scans using the master sample rate
		/// </summary>
		/// <param name="sec"></param>
		public ulong SecondsToScans(double sec) {

			if (sec == double.MaxValue)
				return ulong.MaxValue;

			// Truncates toward zero: 1.99 s at 100 Hz gives 199 scans.
			return (ulong)(sec * m_MasterSampleRate);
		}

		public double ScansToSeconds(ulong scans) {
			return ScansToSeconds(scans, m_MasterSampleRate);
		}

		public double ScansToSeconds(ulong scans, double sampleRate) {
			return ((double)scans/ sampleRate);
		}
		public double ScansToSeconds(long scans) {
			return ((double)scans/ m_MasterSampleRate);
		}
		#endregion
		/// <summary>
		/// absolute time of the given exam time in seconds
		/// </summary>
		/// <param name="examTimeSecWithBreaks"></param>
		public DateTime GetDateTime(double examTimeSecWithBreaks) {
			return GetDateTime(GetExamScan(examTimeSecWithBreaks));
		}

		public DateTime GetDateTime(ulong scan)	{
			return m_StartDateTime.AddSeconds(GetElapsedSecondsWithBreaks(scan));
		}

		public DateTime GetDateTime(long scan) {
			// Only accepts negative scans, meaning time before the clock start. Breaks are ignored
			// here.
			if (scan >= 0)
				throw new Exception("scan is not negative");
			return m_StartDateTime.AddSeconds(ScansToSeconds(scan));
		}

		public DateTime GetDateTime(ulong scan, double sampleRate) {
			return m_StartDateTime.AddSeconds(GetElapsedSecondsWithBreaks(scan, sampleRate));
		}
	}

	/// <summary>
	/// Describes a time shift aka "time break", which contains the pair (scan, seconds) plus a reference to the clock
	/// </summary>
	public class TimeBreak
	{
		ADataClock m_Clock;
		double m_Second;
		ulong m_Scan;

		/// <summary>
		/// the scan of the time break start
		/// </summary>
		public ulong Scan { get { return m_Scan; } set { m_Scan = value; } }

		/// <summary>
		/// the time offset of the time break start in seconds
		/// </summary>
		public double Second { get { return m_Second; } set { m_Second = value; } }

		/// <summary>
		/// the absolute time of the time break start
		/// </summary>
		public DateTime DateTime { get { return m_Clock.StartDateTime.AddSeconds(m_Second); } }
	
		/// <summary>
		/// A break of breakSeconds at dateTime of the clock.
		/// </summary>
		public TimeBreak(ADataClock clock, DateTime dateTime, double breakSeconds) {
			m_Clock=clock;
			m_Scan=clock.GetExamScan(dateTime);
			m_Second=(dateTime-clock.StartDateTime).TotalSeconds+breakSeconds;
		}

		public TimeBreak(ADataClock clock, ulong scan, double second) {
			m_Clock=clock;
			m_Scan=scan;
			m_Second=second;
		}
	}
}
