/*
 * Connects a host EEG application to analysis code through the COM-visible IRunAnalyzer interface
 * and the host's IRunAnalyzerEvents sink. The host sends exam description XML, then sample blocks
 * and event XML. The analyzer routes these into a processing-tree node (m_node) or into a local
 * ADataBuffer, and the node wins wherever both are tested. A usual order is SetExamTechInfo,
 * OpenAnalyzer, StartAnalyzer, repeated FeedData/FeedEvents, then StopAnalyzer or ResetAnalyzer.
 * Scan counters and start time hold sentinels until processing starts, and ResetAnalyzer restores
 * them. Toolbar callbacks turn button presses into host requests, and static helpers handle paths,
 * byte reading, time strings and combinations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using FenreLin.AData;
using FenreLin.EegControls;
using EegAnalyzers.InverseSoft;

namespace EegAnalyzersB
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("6F39B5F1-29C5-433d-A21C-AC87CD6A1778")]
	[ComVisible(true)]
	public class EegAnalyzer : Interfaces.IRunAnalyzer
	{
        public event EventGeneratedHandler OnEventGenerated;

		/// <summary>
		/// Sentinel for "no scan yet": m_currentScan, m_startScan and m_endScan start at this value
		/// and ResetAnalyzer puts them back to it.
		/// </summary>
		public static uint MAXSCAN = uint.MaxValue;

		/// <summary>
		/// Characters stripped from both ends of electrode names, including the dash that
		/// ChannelNameToElectrodeNames keeps at the start of the negative part.
		/// </summary>
		private static char[] charsToTrim = new char[] { '\r', '\n', '\u0007', '\t', ' ', '-' };

		/// <summary>
		/// Semicolon-separated event types that PlayEeg passes to the host through
		/// OnSetEventsToFeed before each play request.
		/// </summary>
		protected string m_eventTypesToFeed = 
			"Tech_Comment;Doctor_Comment;Time_Gap";

		/// <summary>
		/// Default buffer length in seconds, used by CreateEegBuffer when it is called with 0.
		/// </summary>
		protected double m_eegBufferSizeInSec = 10.0;
		/// <summary>
		/// Scan just after the last block fed; FeedData advances it and PauseProcessing uses it as
		/// the resume point.
		/// </summary>
		private uint m_currentScan = EegAnalyzer.MAXSCAN;

		/// <summary>
		/// Elapsed exam seconds at the start position, filled by SetupDataSourceClock from the
		/// host's millisecond value.
		/// </summary>
		protected double m_currentTimeSec=double.MaxValue;

		protected uint m_startScan = EegAnalyzer.MAXSCAN;
		protected uint m_endScan = EegAnalyzer.MAXSCAN;

		/// <summary>
		/// Wall-clock moment of the first FeedData after a reset; DateTime.MinValue means no data
		/// has arrived yet and makes GetSpeed return 0.
		/// </summary>
		protected DateTime m_startTime = DateTime.MinValue;

		protected Interfaces.IRunAnalyzerEvents m_iRunAnalyzerEvents = null;

		protected string m_analyzerName;
		protected RunAnalyzerMode m_mode = RunAnalyzerMode.Review;

		protected Form m_mainForm = null;
		/// <summary>
		/// Host window handle; 0 means the form runs as a standalone tool window and is neither
		/// reparented nor resized to a host.
		/// </summary>
		protected uint m_hClientWindow = 0;
		protected RunAnalyzerState m_state = RunAnalyzerState.Running;

		protected ExamTechInfo m_examTechInfo = null;
		protected ExamPatientInfo m_examPatientInfo = null;
		protected PatientInfo m_patientInfo = null;

		// input data buffers
		protected ADataBuffer m_eegBuffer = null;

		protected AnalyzerDataSource m_dataSource;
		protected INode m_node = null;
		private ExamComponent m_rootExamComponent = null;

		protected Panel m_screenEegPanel = null;

		/// <summary>
		/// Running total of scans fed since the last reset; FeedData redraws whenever it lands
		/// exactly on a multiple of m_scansInEpoch.
		/// </summary>
		protected uint m_scansAnalyzed = 0;
		protected uint m_scansInEpoch = 0;

		protected double m_speed;

		protected RunToolbar m_runToolbar = null;

		public uint CurrentScan
		{
			get { return m_currentScan; }
			set { m_currentScan = value; }
		}

		public ExamComponent ExamComponent
		{
			get { return m_rootExamComponent; }
			set { m_rootExamComponent = value; }
		}

		/// <summary>
		/// The host's event sink: the host hands it in before it starts the analyzer.
		/// </summary>
		public Interfaces.IRunAnalyzerEvents IRunAnalyzerEvents
		{
			get { return m_iRunAnalyzerEvents; }
			set { m_iRunAnalyzerEvents = value; }
		}

		public ExamTechInfo ExamTechInfo
		{
			get { return m_examTechInfo; }
		}

		public ExamPatientInfo ExamPatientInfo
		{
			get { return m_examPatientInfo; }
		}

		public PatientInfo PatientInfo
		{
			get { return m_patientInfo; }
		}

		public string EventTypesToFeed
		{
			get { return m_eventTypesToFeed; }
			set { m_eventTypesToFeed = value; }
		}

		public bool UseProcessingTreeModel
		{
			// The processing-tree model is in use whenever a node has been set, and every dispatch
			// in this class checks it before the buffer.
			get { return m_node != null; }
		}

		public bool UseEegBuffer
		{
			get { return m_eegBuffer != null; }
		}

		public ADataBuffer EegBuffer
		{
			get { return m_eegBuffer; }
		}

		public ADataEvents EegEvents
		{
			// Events come from the node's data source when a node exists, otherwise from the local
			// buffer, and null when neither is set.
			get {
				if (UseProcessingTreeModel)
					return m_node.DataSource.Events;
				if (UseEegBuffer)
					return m_eegBuffer.Events;
				return null;
			}
		}

		public INode Node
		{
			get { return m_node; }
		}

		public IDataSource DataSource
		{
			get { return m_dataSource; }
		}

		public double EegBufferSizeInSec
		{
			get { return m_eegBufferSizeInSec; }
			set { m_eegBufferSizeInSec = value; }
		}

		public Panel ScreenEegPanel
		{
			get { return m_screenEegPanel; }
			set { m_screenEegPanel = value; }
		}

		public RunAnalyzerState RunAnalyzerState
		{
			get { return m_state; }
			set { m_state = value; }
		}

		public string Name
		{
			get { return m_analyzerName; }
			set { m_analyzerName = value; }
		}

		public RunAnalyzerMode AnalyzerMode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}

		public double EegSampleRate
		{
			// Requires SetExamTechInfo to have run; with no exam tech info this dereferences null.
			get { return m_examTechInfo.sampleRate; }
		}

		public double Speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		public uint ScansInEpoch
		{
			get { return m_scansInEpoch; }
			set { m_scansInEpoch = value; }
		}

		public RunToolbar RunToolbar
		{
			get { return m_runToolbar; }
			set { m_runToolbar = value; }
		}

		public EegAnalyzer()
		{
			m_mode = RunAnalyzerMode.Review;

			// The data source holds a back reference to this analyzer and owns the clock that
			// SetupDataSourceClock replaces.
			m_dataSource = new AnalyzerDataSource(this);
		}

		~EegAnalyzer()
		{
		}

		/// <summary>
		/// Asks the host for the selection string, formatted as "start,end" pairs separated by
		/// semicolons. For "100,200;500,800" it fills start with 100 and 500 and end with 200 and
		/// 800 and returns 2. Entries with fewer than two comma parts are skipped, and extra parts
		/// after the second are ignored. A non-numeric part makes uint.Parse throw.
		/// </summary>
		protected int ParseSelections(out List<uint> start, out List<uint> end)
		{
			start = new List<uint>();
			end = new List<uint>();

			string selectionScans = "";
			m_iRunAnalyzerEvents.OnGetSelectionScans(out selectionScans);

			string[] sels = selectionScans.Split(new char[] { ';' }); // list all selections as separate strings
			if (sels.Length == 0)
				return 0;

			for (int i = 0; i < sels.Length; i++) {
				string[] scs = sels[i].Split(new char[] { ',' });
				if (scs.Length > 1) {
					uint startScan = uint.Parse(scs[0]);
					uint endScan = uint.Parse(scs[1]);
					start.Add(startScan);
					end.Add(endScan);
				}
			}

			return start.Count;
		}

		/// <summary>
		/// Reads the host's current scan and elapsed time, divides the elapsed value from
		/// milliseconds to seconds, and replaces the data source clock with one anchored at the
		/// exam begin time. Returns begin time plus elapsed seconds; for example, 90000 ms gives
		/// begin time + 90 s.
		/// </summary>
		protected DateTime SetupDataSourceClock(out uint examScan, out double examElapsedSec)
		{
			m_iRunAnalyzerEvents.OnGetPosition(out examScan, out examElapsedSec);
			examElapsedSec = examElapsedSec / 1000;
		
			DateTime beginTime = m_examTechInfo.BeginDateTime;
			m_dataSource.Clock = new ADataClock(beginTime, m_examTechInfo.sampleRate);

			DateTime timeAtScan = beginTime.AddSeconds(examElapsedSec);

			return timeAtScan;
		}

		protected string[] GetLabels()
		{
			// Channel names in the order of examTechInfo.channels, so each index matches the
			// channel index used when building buffers.
			string[] labels = new string[m_examTechInfo.channels.Length];
			for (int i = 0; i < labels.Length; i++)
				labels[i] = m_examTechInfo.channels[i].name;

			return labels;
		}

		/// <summary>
		/// The numerator is exam time in milliseconds covered since m_startScan, so the result is
		/// exam time per wall-clock time. For example, 2500 scans at 250 Hz is 10000 ms; if 5000 ms
		/// have passed it returns 2.0, meaning twice real time.
		/// </summary>
		protected double GetSpeed(uint endScan)
		{
			if (m_startTime == DateTime.MinValue)
				return 0.0;

			double examScans = (endScan - m_startScan) * 1000.0 / m_examTechInfo.sampleRate;
			double elapsedMs = DateTime.Now.Subtract(m_startTime).TotalMilliseconds;
			return examScans / elapsedMs;
		}

		/// <summary>
		/// A buffSizeSec of 0 keeps the current m_eegBufferSizeInSec. Any earlier buffer is
		/// replaced, together with its events and channels.
		/// </summary>
		protected void CreateEegBuffer(double buffSizeSec)
		{
			if (buffSizeSec != 0)
				m_eegBufferSizeInSec = buffSizeSec;

			m_eegBuffer = new ADataBuffer("EEGdata", m_eegBufferSizeInSec);
			DateTime startDateTime = m_examTechInfo.BeginDateTime;
			// The buffer clock starts at the exam begin time; FeedData later moves its
			// StartDateTime to the time of the first fed block.
			m_eegBuffer.Clock = new ADataClock(startDateTime, m_examTechInfo.sampleRate);
			m_eegBuffer.Events = new ADataEvents();

			CreateDataChannels();
		}

		/// <summary>
		/// Adds every exam channel under its own index, and marks a channel Selected only when that
		/// index appears in chChecked.
		/// </summary>
		protected void CreateDataChannels()
		{
			for (short i = 0; i < m_examTechInfo.channels.Length; i++) {
				Channel ch = m_examTechInfo.channels[i];
				string name = ch.name;
				ADataChannelInfo chInfo = new ADataChannelInfo(name, ch.sampleRate, "uV", ch.uvPerBit, typeof(float));
				ADataChannel dataChannel = new ADataChannel(m_eegBuffer, i, chInfo);

				// Array.IndexOf on the short array compares against the short index, so a match
				// needs the exact channel number.
				dataChannel.ChannelInfo.Selected = (Array.IndexOf(m_examTechInfo.chChecked, i) != -1);

				m_eegBuffer.AddDataChannel(dataChannel);
			}
		}

		/// <summary>
		/// Unlike CreateDataChannels, adds only the checked channels, each keeping its index in the
		/// full channel list, so the buffer may have gaps in channel numbering.
		/// </summary>
		protected void CreateDataChannelsChecked()
		{
            for (int i = 0; i < m_examTechInfo.chChecked.Length; i++) {
                short chi = m_examTechInfo.chChecked[i];
                string name = m_examTechInfo.channels[chi].name;

				ADataChannelInfo chInfo = new
                    ADataChannelInfo(name, m_examTechInfo.channels[chi].sampleRate, "uV", m_examTechInfo.channels[chi].uvPerBit, typeof(float));
				ADataChannel dataChannel = new ADataChannel(m_eegBuffer, chi, chInfo);

				m_eegBuffer.AddDataChannel(dataChannel);
			}
		}

		/// <summary>
		/// Anchors the data source clock at the host's current position and makes that scan the new
		/// start scan, which also sets the lower bound for accepted events. If the clock reports a
		/// time break at that position, the break length is the host's elapsed seconds minus the
		/// clock's elapsed seconds with earlier breaks. The break is recorded on the clock and also
		/// handed to the node, timed on the node's own clock.
		/// </summary>
		protected void StartProcessing()
		{
			DateTime startDateTime = SetupDataSourceClock(out m_currentScan, out m_currentTimeSec);
			m_startScan = m_currentScan;

			if (m_dataSource.Clock.IsItTimeBreak(m_currentScan, m_currentTimeSec)) {
				double elapsedSecTimeBreaks = m_dataSource.Clock.GetElapsedSecondsWithBreaks(m_currentScan);
				double timeBreakSec = m_currentTimeSec - elapsedSecTimeBreaks;
				m_dataSource.Clock.AddTimeBreak(m_currentScan, m_currentTimeSec);
				DateTime scanTime = m_dataSource.Clock.ScanToDateTime(m_currentScan);
				if (m_node != null) {
					ArrayList timeBreaks = new ArrayList(new TimeBreak[] { new TimeBreak(m_node.Clock, scanTime, timeBreakSec) });
					m_node.AddTimeBreaks(timeBreaks);
				}
			}

            // The exam component's filter is started with the wall time of the start position
            // computed above.
            if (m_rootExamComponent != null)
    			m_rootExamComponent.Analyzer.Filter.StartProcessing(startDateTime);
		}

		/// <summary>
		/// Records the current scan as the next start scan and pauses the filter at that scan's
		/// time. Without an exam component it does nothing, so m_startScan is left as it was.
		/// </summary>
		protected void PauseProcessing()
		{
            if (m_rootExamComponent == null) return;

			m_startScan = m_currentScan;
			DateTime currentTime = m_dataSource.Clock.GetDateTime((ulong)m_currentScan);
			
            if (m_rootExamComponent != null)
				m_rootExamComponent.Analyzer.Filter.PauseProcessing(currentTime);
		}

		// send focus back to client window, e.g. when user pressed RUN button
		public void GiveFocusToClient()
		{
			// Only an embedded analyzer with a known host sink asks the host to take focus; host
			// exceptions are traced and swallowed.
			if (m_hClientWindow == 0)
				return;

			if (m_iRunAnalyzerEvents == null)
				return;

			try {
				m_iRunAnalyzerEvents.OnGiveFocusToClient();
			}
			catch (Exception e) {
                Trace.WriteLine(e.Message);
			}
		}

        public static string GetAssemblyDirectory()
        {
            string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            string path = Path.GetDirectoryName(new Uri(codeBase).LocalPath);
            return path;
        }

		public static string GetApplicationPath()
		{
			// Fills a 256-byte buffer with the module path and widens each byte to a char, so the
			// result is built from single-byte characters. Returns "" when the call reports zero
			// bytes.
			uint MAX_PATH = 256;
			byte[] lpMyPath = new byte[MAX_PATH];
			uint numBytes = WinApi.GetModuleFileName(0, lpMyPath, MAX_PATH);
			if (numBytes != 0) {
				string appPath = "";
				for (int i = 0; i < numBytes; i++)
					appPath += (char)lpMyPath[i];

				return appPath;
			}

			return "";
		}

		public static string GetApplicationDirectory()
		{
            string path = GetApplicationPath();
			// The separator is appended so callers can concatenate a file name directly.
			string dir = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
			return dir;
		}

		public static string GetApplicationDataDirectory()
		{
			// UserAppDataPath: path is suitable only for the current user
			string path = System.Windows.Forms.Application.UserAppDataPath;

			return path;
		}

		public static string GetCurrentPath()
		{
			// Same byte-to-char conversion as GetApplicationPath, applied to the process's current
			// directory.
			uint MAX_PATH = 256;
			byte[] lpMyPath = new byte[MAX_PATH];
			uint numBytes = WinApi.GetCurrentDirectory(256, lpMyPath);
			if (numBytes != 0) {
				string appPath = "";
				for (int i = 0; i < numBytes; i++)
					appPath += (char)lpMyPath[i];

				return appPath;
			}

			return "";
		}

		/// <summary>
		/// Convert channel name to electrode names of bipolar or monopolar channels
		/// chName="Fp1-F3"; elPosName="Fp1"; elNegName="F3"; returns true
		///		"Fp1"				elPosName="Fp1"; elNegName="";		 returns false
		///		"Fp1-F3-C3-C2"		elPosName="Fp1"; elNegName="F3-C3-C2"; returns true (more than one dash)
		/// </summary>
		/// <param name="chName"></param>
		/// <param name="elPosName"></param>
		/// <param name="elNegName"></param>
		/// <returns>True for bipolar channel, false for monopolar</returns>
		public static bool ChannelNameToElectrodeNames(string chName, ref string elPosName, ref string elNegName)
		{
			// The substring taken from the dash position still starts with the dash; the Trim with
			// charsToTrim removes it together with spaces, tabs and line breaks at the ends.
			elPosName = chName;
			elNegName = "";

			int index = elPosName.IndexOf("-");
			if (index != -1) {
				elNegName = elPosName.Substring(index);
				elNegName = elNegName.Trim(charsToTrim);
				elPosName = elPosName.Substring(0, index);
				elPosName = elPosName.Trim(charsToTrim);
				return true;
			}

			return false;
		}

		public static int GetIndex(string name, string[] names)
		{
			// Linear scan with ordinal string equality; returns the first match, or -1 when none
			// is found or the array is empty.
			for (int i=0; i<names.Length; i++)
				if (names[i] == name)
					return i;

			return -1;
		}

		public static short ReadInt16(byte[] bytes, ulong pos)
		{
			// Little-endian 16-bit read. Bytes FF FF give 65535, which the short cast wraps to -1
			// in an unchecked context.
			short val = (short)(bytes[pos] + 256 * bytes[pos + 1]);
			return val;
		}

		public static long ReadInt32(byte[] bytes, ulong pos)
		{
			// Little-endian unsigned 32-bit read returned as long. The 256L factor keeps the
			// top-byte term in 64-bit arithmetic, so bytes 01 00 00 80 give 2147483649 rather than
			// an int overflow.
			long val = bytes[pos] + 256 * bytes[pos + 1] + 
				256 * 256 * bytes[pos + 2] + 256L * 256 * 256 * bytes[pos + 3];
			return val;
		}

		/// <summary>
		/// Treats systemTime as seconds since 1970-01-01. It adds the seconds between 1601 and 1970
		/// and multiplies by 10^7 to get a Windows file time in 100-ns ticks, then converts that
		/// file time to a UTC DateTime.
		/// </summary>
		public static DateTime DateTimeFromSystemTime(int systemTime)
		{
			DateTime d1 = DateTime.Parse("01/01/1601");
			DateTime d2 = DateTime.Parse("01/01/1970");
			TimeSpan elapsed = d2.Subtract(d1);
			long systemTimeDelta = (long)elapsed.TotalSeconds;
			return DateTime.FromFileTimeUtc((systemTime + systemTimeDelta) * 10000000);
		}

		/// <summary>
		/// Возвращает массив, содержащий массивы сочетаний (где каждый внутренний массив содержит перечень
		/// номеров каналов, вошедших в сочетание), с количеством элементов - числом всех возможных сочетаний по k.
		/// Например: AllCombinations(3, 1, 4) имеет результатом
		///  4 3 2
		///  4 3 1
		///  4 2 1
		///  3 2 1
		/// </summary>
		/// <param name="k">число каналов в сочетании</param>
		/// <param name="n1">первый элемент ряда, из членов которого формируются сочетания</param>
		/// <param name="n2">последний элемент ряда, из членов которого формируются сочетания</param>
		/// <returns></returns>
		public static ArrayList AllCombinations(short k, short n1, short n2)
		{
			// Recursive: each first element i is combined with every (k-1)-combination of the
			// larger values, and i is appended after them, so each set lists its values in
			// descending order. Tracing AllCombinations(2, 1, 3) gives {2,1}, {3,1}, {3,2}. Values
			// are stored boxed as short.
			ArrayList result = new ArrayList();
			// A request for zero elements yields one empty set, which the caller then extends;
			// this is the base case that ends the recursion.
			if (k == 0) {
				ArrayList emptyChSet = new ArrayList();
				result.Add(emptyChSet);
				return result;
			}

			// When k equals the number of values in the range, the only combination is the whole
			// range.
			if (k == n2 - n1 + 1) {
				ArrayList lastChSet = new ArrayList();
				for (short i = n1; i <= n2; i++)
					lastChSet.Add(i);

				result.Add(lastChSet);
				return result;
			}

			// i stops at n2-k+1 so that k-1 larger values remain above it.
			for (short i = n1; i <= n2 - k + 1; i++) {
				ArrayList sub = AllCombinations((short)(k - 1), (short)(i + 1), n2);
				foreach (ArrayList chSet in sub) {
					chSet.Add(i);
					result.Add(chSet);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Возвращает число сочетаний из n по k.
		/// Например: AllCombinationsNumber(3, 4) возвращает 4
		/// </summary>
		/// <param name="k">число элементов в сочетании</param>
		/// <param name="n">число элементов, из которых формируются сочетания</param>
		/// <returns></returns>
		public static int AllCombinationsNumber(short k, short n)
		{
			// Computes n!/(n-k)! as a falling product and divides by k!. For k=3, n=4 this is
			// (4*3*2)/6 = 4.
			long factOrN = 1;
			long factOrKxFactOrNmK = 1;

			for (int i = n; i > (n - k); i--)
				factOrN = factOrN * i;

			for (int i = 1; i <= k; i++)
				factOrKxFactOrNmK = factOrKxFactOrNmK * i;

			return (int)(factOrN / factOrKxFactOrNmK);
		}

        public static double ElapsedTimeStringToDouble(string text, ref TimeMode timeMode)
        {
            string s = text;
            double elapsedTime = 0;
            // A colon selects clock-style parsing, and any other text is read as plain seconds.
            int index = s.IndexOf(':');
            if (index != -1) {
                TimeSpan ts = TimeSpan.FromSeconds(0);
                try {
                    // TimeSpan.Parse rejects an hours field of 24 or more. The fallback splits off
                    // whole days, so "25:30:00" becomes "1.1:30:00", which is 91800 seconds. If
                    // the rewritten text also fails, the result stays 0. A non-numeric hour part
                    // throws from int.Parse.
                    ts = TimeSpan.Parse(s);
                }
                catch (Exception) {
                    // if more than 24hrs, change "X:XX:YY" to "XX.XX:YY"
                    int hr = int.Parse(s.Substring(0, index));
                    int days = hr / 24;
                    hr = hr % 24;
                    s = days + "." + hr + s.Substring(index);
                    try {
                        ts = TimeSpan.Parse(s);
                    }
                    catch { }
                }
                elapsedTime = ts.TotalSeconds;
                timeMode = TimeMode.ElapsedTimeSpan;
            }
            else {
                // time is in seconds
                try {
                    // Unparsable seconds text leaves the result at 0 while the mode is still set
                    // to ElapsedSeconds.
                    elapsedTime = double.Parse(s);
                }
                catch { }

                timeMode = TimeMode.ElapsedSeconds;
            }

            return elapsedTime;
        }

		/// <summary>
		/// static method: convert elapsed time in seconds to string, timeMode dependent
		/// </summary>
		/// <param name="elapsedTime">elapsed time in seconds</param>
		/// <param name="timeMode">time mode</param>
		/// <returns>formatted time string</returns>
		public static string ElapsedTimeToString(double elapsedTime, TimeMode timeMode)
		{
			string s = "";

			switch (timeMode) {
				case TimeMode.ElapsedSeconds:
					// The custom format prints no digits for zero, so 0 would give an empty
					// string; that case is replaced by "0". 12.5 prints as "12.5".
					s = elapsedTime.ToString("######.##");

					if (s == "")
						s = "0";
					break;

				case TimeMode.ElapsedTimeSpan:
					// TimeSpan's default format, for example 91800 seconds gives "1.01:30:00". Any
					// other TimeMode value returns "".
					TimeSpan span = TimeSpan.FromSeconds(elapsedTime);
					s = span.ToString();
					break;
			}

			return s;
		}

		//
		//
		//	IRunAnalyzer methods
		//
		//

		// lifetime
		public virtual int InitializeAnalyzer()
		{
			return 1;
		}

		public virtual void ReleaseAnalyzer()
		{
		}

		// view
		public virtual int OpenAnalyzer(int hWnd, int mode)
		{
			// Without a form there is nothing to show, yet the call still reports success.
			if (m_mainForm == null)
				return 1;

			m_hClientWindow = (uint)hWnd;

			// Bit 0x100 of mode requests a modal dialog in standalone use, and bit 0 selects
			// acquisition instead of review.
			bool isModal = (mode & 0x100) != 0;

			bool isVisible = m_mainForm.Visible;

			if ((mode & 1) == 0)
				m_mode = RunAnalyzerMode.Review;
			else {
                m_mode = RunAnalyzerMode.Acquisition;
                if (m_runToolbar != null)
                    m_runToolbar.HideReviewOnlyControls();
			}

			// With a host handle the form becomes a borderless child of the host window at its
			// origin and is sized to match it. Otherwise it shows as a sizable tool window, or is
			// only activated if it was already visible.
			if (m_hClientWindow != 0) {
				m_mainForm.FormBorderStyle = FormBorderStyle.None;

				uint hwndAnal = (uint)m_mainForm.Handle.ToInt32();
				WinApi.SetParent(hwndAnal, m_hClientWindow);
				m_mainForm.Location = new Point(0, 0);

				ResizeAnalyzerWindow();

				m_mainForm.Show();
			}
			else {
                m_mainForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				m_mainForm.MaximizeBox = true;
				m_mainForm.MinimizeBox = true;
				m_mainForm.ShowInTaskbar = true;

				if (!isVisible) {
					if (!isModal)
						m_mainForm.Show();
					else
						m_mainForm.ShowDialog();
				}
				else {
					m_mainForm.Activate();
				}
			}

			return 1;
		}

		public virtual void CloseAnalyzer()
		{
			if (m_mainForm != null)
				m_mainForm.Close();
		}

		public virtual void ResizeAnalyzerWindow()
		{
            if (m_hClientWindow == 0)
                return;

            WinApi.RECT appWindowRect = new WinApi.RECT();
            WinApi.GetWindowRect(m_hClientWindow, ref appWindowRect);

            // Width and height add one to the host's right-left and bottom-top span.
            Rectangle r = new Rectangle(appWindowRect.left, appWindowRect.top,
                appWindowRect.right - appWindowRect.left + 1, appWindowRect.bottom - appWindowRect.top + 1);
			
			m_mainForm.Size = new Size(r.Width, r.Height);
			m_mainForm.Focus();
		}

		// analyzer name
		public virtual string GetAnalyzerName()
		{
			return m_analyzerName;
		}

		// data feed
		public virtual int FeedData(int numberOfArrayElements,
			[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] float[] dataArray, uint examScanNumber, double timeSec)
		{
            // On the first block after a reset, the start time is the exam begin time plus the
            // block's elapsed seconds. That time becomes the StartDateTime of whichever clock is
            // in use, and event timestamps are later computed from it.
            if (m_startTime == DateTime.MinValue) {
                m_startTime = m_examTechInfo.BeginDateTime.AddSeconds(timeSec);
                if (UseProcessingTreeModel) 
                    m_node.Clock.StartDateTime = m_startTime;
                else if (UseEegBuffer)
                    m_eegBuffer.Clock.StartDateTime = m_startTime;
            }

            // dataArray holds whole scans of Nchan samples each. For example, 1900 elements with
            // 19 channels give 100 scans, and the current scan becomes examScanNumber + 100.
            uint nscans = (uint)(numberOfArrayElements / m_examTechInfo.Nchan);
            m_currentScan = examScanNumber + nscans;

			m_state = RunAnalyzerState.Running;

			if (this.UseProcessingTreeModel) {
				// send data to processing
				this.Node.FeedData(dataArray, nscans);
			}
			else if (this.UseEegBuffer) {
				// put new data to local buffer
				m_eegBuffer.AddData(dataArray, nscans, examScanNumber);
				// Keeps the buffer clock's exam position at the scan after the newest data.
				m_eegBuffer.Clock.ExamScan = m_currentScan;
			}

			m_scansAnalyzed += nscans;
			// DrawStep fires only when the running total lands exactly on a multiple. With 25
			// scans per epoch and blocks of 10, totals run 10, 20, ..., 50, so the redraw happens
			// every fifth block.
			if (m_scansAnalyzed % m_scansInEpoch == 0) {
				DrawStep();
			}

			return 1;
		}

		// event data feed
		public virtual int FeedOneEvent(string eventStringXml)
		{
            // The host string may carry trailing NUL characters, which are removed before XML
            // deserialization.
            eventStringXml = eventStringXml.TrimEnd(new char[] { '\0' });
			EegEvent egEvent = EegEvent.DeserializeXml(eventStringXml);

			// m_startScan holds MAXSCAN until StartProcessing runs, so until then any event with a
			// scan below MAXSCAN is skipped; afterwards, events before the start position are
			// skipped.
			if (egEvent.scan < m_startScan)
				return 1;

			long scan = (long)egEvent.scan;

            string timeBreakSecStr = null;
            if (UseProcessingTreeModel) {
                double elapsedTime = m_dataSource.Clock.GetElapsedSecondsWithBreaks(scan);
                // A Time_Gap's length is its reported time minus the clock's elapsed seconds at
                // that scan, including earlier breaks. If the clock says 100 s and the event says
                // 160 s, a 60 s break is registered on the clock and on the node. The event is
                // renamed TimeBreak with text "Sample: 60", and the same string goes into the
                // body.
                if (egEvent.type == "Time_Gap") {
                    double timeBreakSec = egEvent.time - elapsedTime;
                    m_dataSource.Clock.AddTimeBreak(scan, egEvent.time);
                    DateTime scanTime = m_dataSource.Clock.ScanToDateTime(scan);
                    ArrayList timeBreaks = new ArrayList(new TimeBreak[] { new TimeBreak(m_node.Clock, scanTime, timeBreakSec) });
                    Node.AddTimeBreaks(timeBreaks);
                    timeBreakSecStr = timeBreakSec.ToString();

                    egEvent.type = "TimeBreak";
                    egEvent.text = "Sample: " + timeBreakSecStr;
                }
                else if (egEvent.type == "Doctor_Comment" || egEvent.type == "Tech_Comment") {
                    // In this tree branch both comment types are checked. Text starting with
                    // "Seizure" becomes a Seizure event unless "end" appears anywhere in it, and
                    // text starting with "Corrupted Data" becomes CorruptedData.
                    if (egEvent.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase) && !egEvent.text.ToLower().Contains("end"))
                        egEvent.type = "Seizure";
                    else if (egEvent.text.StartsWith("Corrupted Data", StringComparison.OrdinalIgnoreCase))
                        egEvent.type = "CorruptedData";
                }

                if (egEvent.source == "") egEvent.source = "EEG exam";

                // Event time is the clock's StartDateTime plus the event's elapsed seconds; the
                // body is null except for time breaks.
                ADataEvent ev = new ADataEvent(m_dataSource.Clock.StartDateTime.AddSeconds(egEvent.time),
                    egEvent.type, null, egEvent.source, egEvent.text);
                ev.body = timeBreakSecStr;

                Node.GenerateEvent(ev);
            }
            else if (this.UseEegBuffer) {

                // Buffer path: the gap is measured and recorded on the buffer clock only, and only
                // Doctor_Comment text is checked for Seizure.
                if (egEvent.type == "Time_Gap") {
                    double timeBreakSec = egEvent.time - m_eegBuffer.Clock.GetElapsedSecondsWithBreaks(scan);
                    timeBreakSecStr = timeBreakSec.ToString();
                    m_eegBuffer.Clock.AddTimeBreak(scan, egEvent.time);

                    egEvent.type = "TimeBreak";
                    egEvent.text = "Sample: " + timeBreakSecStr;
                }
                if (egEvent.type == "Doctor_Comment" && egEvent.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase) && !egEvent.text.ToLower().Contains("end"))
                    egEvent.type = "Seizure";

                if (egEvent.source == "") egEvent.source = "EEG exam";

				ADataEvent ev = new ADataEvent(m_eegBuffer.Clock.StartDateTime.AddSeconds(egEvent.time), 
                    egEvent.type, null, egEvent.source, egEvent.text);
                ev.body = timeBreakSecStr;
				// Buffer-mode events go to OnEventGenerated subscribers instead of a node.
				OnEventGenerated(ev);
			}

			return 1;
		}

		public virtual int FeedEvents(string eventsStringXml)
		{
            eventsStringXml = eventsStringXml.TrimEnd(new char[] {'\0'});
            // Applies the same per-event rules as FeedOneEvent to each event in the array, in
            // array order. In the tree branch here, only Doctor_Comment text is reclassified and
            // CorruptedData is not detected.
            EegEvent[] egEvents = EegEvent.DeserializeEventsXml(eventsStringXml);
            foreach (EegEvent eegEvent in egEvents) {
                if (eegEvent.scan >= m_startScan) {
                    long scan = (long)eegEvent.scan;

                    string timeBreakSecStr = null;
                    if (UseProcessingTreeModel) {                        
                        double elapsedTime = m_dataSource.Clock.GetElapsedSecondsWithBreaks(scan);
                        if (eegEvent.type == "Time_Gap") {
                            double timeBreakSec = eegEvent.time - elapsedTime;
                            m_dataSource.Clock.AddTimeBreak(scan, eegEvent.time);
                            DateTime scanTime = m_dataSource.Clock.ScanToDateTime(scan);
                            ArrayList timeBreaks = new ArrayList(new TimeBreak[] { new TimeBreak(m_node.Clock, scanTime, timeBreakSec) });
                            Node.AddTimeBreaks(timeBreaks);
                            timeBreakSecStr = timeBreakSec.ToString();
                            eegEvent.type = "TimeBreak";
                            eegEvent.text = "Sample: " + timeBreakSecStr;
                        }
                        if (eegEvent.type == "Doctor_Comment" && eegEvent.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase) && !eegEvent.text.ToLower().Contains("end"))
                            eegEvent.type = "Seizure";

                        if (eegEvent.source == "") eegEvent.source = "EEG exam";

                        ADataEvent ev = new ADataEvent(m_dataSource.Clock.StartDateTime.AddSeconds(eegEvent.time), 
                            eegEvent.type, null, eegEvent.source, eegEvent.text);
                        ev.body = timeBreakSecStr;
                        Node.GenerateEvent(ev);
                    }
                    else if (UseEegBuffer) {
                        if (eegEvent.type == "Time_Gap") {
                            double timeBreakSec = eegEvent.time - m_eegBuffer.Clock.GetElapsedSecondsWithBreaks(scan);
                            timeBreakSecStr = timeBreakSec.ToString();
                            m_eegBuffer.Clock.AddTimeBreak(scan, eegEvent.time);
                            eegEvent.type = "TimeBreak";
                            eegEvent.text = "Sample: " + timeBreakSecStr;
                        }
                        if (eegEvent.type == "Doctor_Comment" && eegEvent.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase) && !eegEvent.text.ToLower().Contains("end"))
                            eegEvent.type = "Seizure";

                        if (eegEvent.source == "") eegEvent.source = "EEG exam";

                        ADataEvent ev = new ADataEvent(m_eegBuffer.Clock.StartDateTime.AddSeconds(eegEvent.time), 
                            eegEvent.type, null, eegEvent.source, eegEvent.text);
                        ev.body = timeBreakSecStr;
                        OnEventGenerated(ev);
                    }
                }
                else
                    continue;
            }

			return 1;
		}

		public virtual int StartAnalyzer()
		{
            // The buffer is created only when no node is set; an existing buffer of the current
            // size is kept.
            if (!UseProcessingTreeModel)
                CreateEegBufferIfNeeded(0);
            
			StartProcessing();
			
			m_runToolbar.SetRunState(RunAnalyzerState.Running);
			this.RunAnalyzerState = RunAnalyzerState.Running;

			// The host is told it may feed only after the clock, start scan and run state are set,
			// so the first FeedData finds them ready.
			m_iRunAnalyzerEvents.OnReadyForFeed();

			return 1;
		}

		public void CreateEegBufferIfNeeded(double buffSizeSec)
		{
            // Rebuilds when there is no buffer or when a nonzero size different from the current
            // one is requested; 0 keeps what exists.
            if (m_eegBuffer == null || (m_eegBufferSizeInSec != buffSizeSec && buffSizeSec != 0))
                CreateEegBuffer(buffSizeSec);
		}

		public virtual int StopAnalyzer()
		{
			m_runToolbar.SetRunState(RunAnalyzerState.Paused);
			this.RunAnalyzerState = RunAnalyzerState.Paused;
			
			PauseProcessing();
			return 1;
		}

		// set exam tech info			
		public virtual int SetExamTechInfo(string examTechInfoStringXml)
		{
			// On deserialization failure, the date element's content is replaced with a fixed date
			// and parsing is tried once more. If that also fails, examTechInfo stays null.
			ExamTechInfo examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			if (examTechInfo == null) {
                MessageBox.Show(
					"examTechInfoXml=" + examTechInfoStringXml.Substring(0, Math.Min(128, examTechInfoStringXml.Length)) + "...\n\n" + 
					"Send to support@vendor.example please.");
                MessageBox.Show("ExamTechInfo deserialization failed; Reason=" + ExamTechInfo.Exception.Message + ("\n\nTrying to recover."));

                // fix date incorrectness (YYYY>2150) <date>2089-09-13T00:00:00</date>
                int i = examTechInfoStringXml.IndexOf("<date>");
                int ii = examTechInfoStringXml.IndexOf("</date>");
                if (i != -1 && ii != -1) {
                    examTechInfoStringXml = 
                        examTechInfoStringXml.Substring(0, i + "<date>".Length) +
                        "01/01/2000" + examTechInfoStringXml.Substring(ii);
                    examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
                    if (examTechInfo == null)
                        MessageBox.Show("ExamTechInfo deserialization recovery attempt failed; Reason=" + ExamTechInfo.Exception.Message);
                }
			}

            int compareResult = 0;

            // In the tree model a change waits for the node to be out of Reset. Then bit 1 or 2 of
            // the comparison stops, resets and, if it was running before, restarts the analyzer,
            // so buffers and clocks pick up the new description.
            if (UseProcessingTreeModel) {
                if (this.Node.ProcessingState != DataProcessingState.Reset) {
					RunAnalyzerState state = this.RunAnalyzerState;
					
					compareResult = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
					if (compareResult != 0) {
						m_examTechInfo = examTechInfo;
						if ((compareResult & 2) != 0 || (compareResult & 1) != 0) {
							if (this.RunAnalyzerState == RunAnalyzerState.Running)
								StopAnalyzer();
							ResetAnalyzer();
							if (state == RunAnalyzerState.Running)
								StartAnalyzer();
						}
					}
				}
				else {
					compareResult = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
					if (compareResult != 0) {
						m_examTechInfo = examTechInfo;
					}

					// Scans per epoch is sample rate divided by epochsPerSecond, for example 250
					// Hz / 10 = 25, and it is set only once while still 0.
					if (m_scansInEpoch == 0 && m_examTechInfo != null)
						m_scansInEpoch = (uint)(m_examTechInfo.sampleRate / m_examTechInfo.epochsPerSecond);
				}
            }
            else if (UseEegBuffer) {
                RunAnalyzerState state = this.RunAnalyzerState;
				compareResult = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
				if (compareResult != 0) {
					m_examTechInfo = examTechInfo;
					// Buffer model: both change bits lead to the same stop, reset and restart
					// sequence, and the restart happens only if it was running before.
					if ((compareResult & 2) != 0) {
						if (this.RunAnalyzerState == RunAnalyzerState.Running)
							StopAnalyzer();
						ResetAnalyzer();
						if (state == RunAnalyzerState.Running)
							StartAnalyzer();
					}
					else if ((compareResult & 1) != 0) {
						if (this.RunAnalyzerState == RunAnalyzerState.Running)
							StopAnalyzer();
						ResetAnalyzer();
						if (state == RunAnalyzerState.Running)
							StartAnalyzer();
					}
				}
			}
			else {
				compareResult = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
				if (compareResult != 0)
					m_examTechInfo = examTechInfo;

				if (m_scansInEpoch == 0)
					m_scansInEpoch = (uint)(m_examTechInfo.sampleRate / m_examTechInfo.epochsPerSecond);
			}

            // Returns 0 when the new description compares equal to the stored one, and 1
            // otherwise.
            return (compareResult == 0) ? 0 : 1;
		}

		public int SetExamPatientInfo(string examPatientInfoStringXml)
		{
			m_examPatientInfo = ExamPatientInfo.DeserializeXml(examPatientInfoStringXml);
			return 1;
		}

        public int SetPatientInfo(string patientInfoStringXml)
		{
			m_patientInfo = PatientInfo.DeserializeXml(patientInfoStringXml);
			return 1;
		}

		// hot key processing
		public virtual int ProcessHotKey(string hotKeyString)
		{
			return 0;
		}

		// perform requested action
		public virtual int SetAction(string actionStr)
		{
			return 0;
		}

		public virtual int FeedXml(string xmlString)
		{
			return 0;
		}

		//
		//
		//	Controller callbacks from Veeger toolbar
		//
		//

		//---------------------------------------------------
		//	START button
		//---------------------------------------------------
		public virtual void StartPlayClick()
		{
			// -1 asks the host to play continuously, and feed mode 1 is passed through unchanged.
			PlayEeg(-1, 1, true);//-1 = repeatedly
		}

		//---------------------------------------------------
		//	PLAY button
		//---------------------------------------------------
		public virtual void ResumePlayClick()
		{
			PlayEeg(-1, 1, true);//-1 = repeatedly
		}

		//---------------------------------------------------
		//	STOP button
		//---------------------------------------------------
		public virtual void StopPlayClick()
		{
			if (m_iRunAnalyzerEvents == null)
				return;

			try {
				m_iRunAnalyzerEvents.OnStopPlay();
			}
			catch (Exception e) {
				Trace.WriteLine(e.Message);
			}
		}

		//---------------------------------------------------
		//	STEP button
		//---------------------------------------------------
		public virtual void StepClick()
		{
			if (m_iRunAnalyzerEvents == null)
				return;

			// Fetches the exam description from the host if none has arrived, since the step
			// length comes from epochsPerSecond.
			if (m_examTechInfo == null) {
				string examTechInfoStringXml;
                m_iRunAnalyzerEvents.OnGetExamTechInfo(out examTechInfoStringXml);
			    m_examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			}

			// Asks the host to play epochsPerSecond epochs, then stop.
			PlayEeg(m_examTechInfo.epochsPerSecond, 1, true);
		}

		//---------------------------------------------------
		//	HOME button
		//---------------------------------------------------
		public virtual void HomeClick()
		{
			if (m_iRunAnalyzerEvents == null)
				return;

			try {
				if (RunAnalyzerState == RunAnalyzerState.Running)
					StopAnalyzer();

				// Resets local state before asking the host to jump to scan 0, so the next block
				// starts a fresh run.
				ResetAnalyzer();
				m_iRunAnalyzerEvents.OnGotoScan(0);
			}
			catch (Exception e) {
				Trace.WriteLine(e.Message);
			}
		}

		//---------------------------------------------------
		//	END button
		//---------------------------------------------------
		public virtual void EndClick()
		{
			if (m_iRunAnalyzerEvents == null)
				return;

			try {
				// Jumps to examSizeScan without resetting local state.
				m_iRunAnalyzerEvents.OnGotoScan(m_examTechInfo.examSizeScan);
			}
			catch (Exception e) {
				Trace.WriteLine(e.Message);
			}
		}

		//---------------------------------------------------
		//	RESET button
		//---------------------------------------------------
		public virtual void ResetClick()
		{
			if (RunAnalyzerState == RunAnalyzerState.Running)
				StopAnalyzer();

			ResetAnalyzer();
		}

		public virtual void ResetAnalyzer()
		{
            // Tree model: the node resets to the data source clock's exam time. Buffer model:
            // events are cleared, and the buffer is reset in place only if its selected-channel
            // count still matches chChecked. Otherwise it is cleared and rebuilt so selection
            // follows chChecked again.
            if (UseProcessingTreeModel)
                Node.ResetProcessing(m_dataSource.Clock.ExamDateTime);
            else if (UseEegBuffer) {
                EegEvents.Reset();
                long selectedCh = m_eegBuffer.ADataChannels.GetAllSelected().Count;
                if (selectedCh == m_examTechInfo.chChecked.Length)
                    m_eegBuffer.Reset();
                else {
                    m_eegBuffer.Clear();
                    CreateDataChannels();
                }
            }

            // Restoring the sentinels makes the next FeedData capture a new start time and drops
            // events until StartProcessing runs again.
            m_currentScan = EegAnalyzer.MAXSCAN;
			m_startScan = EegAnalyzer.MAXSCAN;
			m_startTime = DateTime.MinValue;
			m_scansAnalyzed = 0;
        
            m_state = RunAnalyzerState.Reset;
			RunToolbar.SetRunState(m_state);
		}

		//---------------------------------------------------
		//	PRINT button
		//---------------------------------------------------
		public virtual void PrintClick()
		{
            try {
                // Printing and preview draw through printDocument_PrintPage, which does nothing
                // here and is meant to be overridden; errors are only traced.
                PrintDocument doc = new PrintDocument();
                doc.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                doc.Print();
            }
            catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
		}

		//---------------------------------------------------
        /// <summary>
        /// PRINT-PREVIEW button
        /// </summary>
		public virtual void PrintPreviewClick()
		{
            try {
                PrintPreviewDialog printPreview = new PrintPreviewDialog();

                PrintDocument doc = new PrintDocument();
                doc.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                printPreview.Document = doc;

                printPreview.ShowDialog();
            }
            catch (Exception e) {
                Trace.WriteLine(e.Message);
            }
		}

		//---------------------------------------------------
		//	SETUP button
		//---------------------------------------------------
		public virtual void SetupClick()
		{
		}

		//---------------------------------------------------
		//	RUN button
		//---------------------------------------------------
		public virtual void RunClick()
		{
			// Toggles between play and stop: Running sends a stop request, while Paused and Reset
			// both ask the host to play continuously. Any other state does nothing.
			switch (RunAnalyzerState) {
				case RunAnalyzerState.Running:
					StopPlayClick();
					break;
				case RunAnalyzerState.Paused:
					ResumePlayClick();
					break;
				case RunAnalyzerState.Reset:
					StartPlayClick();
					break;
			}
		}

		//---------------------------------------------------
		//	HELP button
		//---------------------------------------------------
		public virtual void HelpClick()
		{
			// Opens the help file in WordPad through WinApi.StartProcess.
			WinApi.StartProcess("wordpad.exe", "VeegerHelp.rtf", false);
		}

		//
		//	protected methods
		//
		protected void PlayEeg(int nepochs, short feedMode, bool startPlayEeg)
		{
			if (m_iRunAnalyzerEvents == null)
				return;

			try {
				// The event filter is sent before every play request so the host feeds only the
				// types in m_eventTypesToFeed.
				m_iRunAnalyzerEvents.OnSetEventsToFeed(m_eventTypesToFeed);

				if (startPlayEeg) {
					m_iRunAnalyzerEvents.OnStartPlay(nepochs, feedMode);//-1=repeatedly
				}

				// The state is set to Running right after the host request; in the tree model
				// StartProcessing then re-anchors the clock at the host's position. Any host
				// exception is traced, and the state may then be left unchanged.
				RunAnalyzerState = RunAnalyzerState.Running;

				if (UseProcessingTreeModel)
					StartProcessing();
			}
			catch (Exception e) {
				Trace.WriteLine(e.Message);
			}
		}

		protected virtual void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
		}

		/// <summary>
		/// Called from FeedData at epoch boundaries; meant to be overridden to redraw.
		/// </summary>
		public virtual void DrawStep()
		{
		}

		public virtual void ScreenEegSizeChanged(Panel panel)
		{}
	}
}
