/*
 * Base analyzer for EEG that a host drives through the IRunAnalyzer COM interface. The host sends
 * exam, patient and channel settings as XML, then streams sample arrays and events into a shared
 * ADataBuffer, and the analyzer calls back through m_iRunAnalyzerEvents to start play, stop play
 * or jump to a scan. A small state field (Reset, Running, Paused) ties toolbar clicks, host feeds
 * and resets together, and the empty virtual hooks DrawStep, printDocument_PrintPage and
 * ScreenEegSizeChanged are where subclasses do their drawing. The usual order is SetExamTechInfo,
 * then OpenAnalyzer, then StartAnalyzer to build the buffer, and only then FeedData and
 * FeedEvents. Static helpers for paths, channel names, byte decoding, time text and combinations
 * sit alongside.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FenreLin.AData;
using EegAnalyzers.Interfaces;

namespace EegAnalyzers
{
	/// <summary>
	/// ClassInterfaceType.None exposes no generated class interface, so COM clients reach this
	/// object only through IRunAnalyzer.
	/// </summary>
	[ComVisible(true)]
	[Guid("6F39B5F1-29C5-433d-A21C-AC87CD6A1778")]
	[ClassInterface(ClassInterfaceType.None)]
	public class EegAnalyzer : IRunAnalyzer
	{
		/// <summary>
		/// Host callback sink. Every method that calls the host checks this for null first, so
		/// while it is unset, play, step, home, end, stop and focus requests silently do nothing.
		/// </summary>
		protected IRunAnalyzerEvents m_iRunAnalyzerEvents = null;
		protected string m_analyzerName;
		/// <summary>
		/// OpenAnalyzer returns at once while this is null, so a subclass must create the form
		/// before the host opens the analyzer.
		/// </summary>
		protected Form m_mainForm = null;
		/// <summary>
		/// Host window handle; zero means the form runs standalone instead of being embedded.
		/// </summary>
		protected uint m_hClientWindow = 0;
		protected RunAnalyzerMode m_mode;
		/// <summary>
		/// RunClick chooses its action from this value, and ResetAnalyzer returns it to Reset.
		/// </summary>
		protected RunAnalyzerState m_state = RunAnalyzerState.Reset;
		protected ExamTechInfo m_examTechInfo = null;
		protected ExamPatientInfo m_examPatientInfo = null;
		protected PatientInfo m_patientInfo = null;
		protected ADataBuffer m_eegBuffer = null;
		protected System.Windows.Forms.Panel m_screenEegPanel = null;

		/// <summary>
		/// Scans fed since the last reset; FeedData compares it with m_scansInEpoch to decide when
		/// to draw.
		/// </summary>
		protected uint m_scansAnalyzed = 0;
		/// <summary>
		/// Used as a divisor in FeedData, so it must be nonzero before data arrives;
		/// SetExamTechInfo fills it only while it is still zero.
		/// </summary>
		protected uint m_scansInEpoch = 0;
		protected double m_speed;
		protected uint m_startScan = 0;
		/// <summary>
		/// Semicolon-separated list that PlayEeg hands to the host before every play request.
		/// </summary>
		protected string m_eventTypesToFeed = "Tech_Comment;Doctor_Comment;Time_Gap";
		/// <summary>
		/// Read only when CreateEegBuffer runs, so changing it later has no effect until the buffer
		/// is rebuilt.
		/// </summary>
		protected double m_eegBufferSizeInSec = 10;

		/// <summary>
		/// Sentinel meaning no scan has been fed; ResetAnalyzer writes it back to m_currentScan.
		/// </summary>
		public static uint MAXSCAN = 0xFFFFFFFF;
		protected uint m_currentScan = MAXSCAN;

		protected DateTime m_startTime = DateTime.MinValue;

		protected RunToolbar m_runToolbar = null;

		//-------------------------------------------------------------------------
		public EegAnalyzer()
		{
			m_currentScan = MAXSCAN;
			m_mode = RunAnalyzerMode.Review;
		}

		//-------------------------------------------------------------------------
		~EegAnalyzer() { }

		//-------------------------------------------------------------------------
		protected DateTime SetupDataSourceClock(ulong examScan)
		{
			// Maps an exam scan to wall time and replaces the buffer clock. For example, scan 2560
			// at 256 Hz gives 10 s after BeginDateTime.
			DateTime curEvTime = m_examTechInfo.BeginDateTime;
			double secInAnalyzerOut = (double)examScan / m_examTechInfo.sampleRate;
			curEvTime = curEvTime.AddSeconds(secInAnalyzerOut);
			m_eegBuffer.Clock = new ADataClock(curEvTime, m_examTechInfo.sampleRate);
			return curEvTime;
		}

		//---------------------------------------------------------
		protected string[] GetLabels()
		{
			string[] labels = new string[m_examTechInfo.channels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i] = m_examTechInfo.channels[i].name;
			}
			return labels;
		}

		//-------------------------------------------------------------------------
		protected double GetSpeed(uint endScan)
		{
			// Both values are in milliseconds, so the ratio is data time over wall time. For
			// example, 2560 scans at 256 Hz is 10000 ms; in 5000 ms of wall time that gives 2.0.
			// endScan must not be below m_startScan, or the uint subtraction wraps.
			double secAnalyzed = (double)(endScan - m_startScan) * 1000 / m_examTechInfo.EegSampleRate;
			double secTaken = DateTime.Now.Subtract(m_startTime).TotalMilliseconds;
			double speed = secAnalyzed / secTaken;
			return speed;
		}

		//-------------------------------------------------------------------------
		protected void CreateEegBuffer()
		{
			// The buffer starts with a clock at the exam's first sample and an empty event list,
			// then gets one channel per checked channel.
			m_eegBuffer = new ADataBuffer("EEGdata", m_eegBufferSizeInSec);

			DateTime examBeginDateTime = m_examTechInfo.BeginDateTime;

			m_eegBuffer.Clock = new ADataClock(examBeginDateTime, m_examTechInfo.sampleRate);

			m_eegBuffer.Events = new ADataEvents();
			CreateDataChannels();
		}

		//-------------------------------------------------------------------------
		protected void CreateDataChannels()
		{
			// chChecked holds indexes into channels. Each index becomes the channel id, so ids
			// follow exam numbering rather than loop position.
			for (int iCh = 0; iCh < m_examTechInfo.chChecked.Length; iCh++)
			{
				short chInfo = m_examTechInfo.chChecked[iCh];
				string chName = m_examTechInfo.channels[chInfo].name;
				ADataChannelInfo channelInfo = new ADataChannelInfo(chName,
					m_examTechInfo.channels[chInfo].sampleRate, "uV", m_examTechInfo.channels[chInfo].uvPerBit, typeof(float));
				ADataChannel channel = new ADataChannel(m_eegBuffer, chInfo, channelInfo);
				m_eegBuffer.AddDataChannel(channel);
			}
		}

		//-------------------------------------------------------------------------
		public IRunAnalyzerEvents IRunAnalyzerEvents
		{
			get { return m_iRunAnalyzerEvents; }
		}

		//-------------------------------------------------------------------------
		public void GiveFocusToClient()
		{
			// Focus can be handed back only when embedded in a host window and a callback sink
			// exists.
			if (m_hClientWindow == 0) return;
			if (m_iRunAnalyzerEvents == null) return;

			try
			{
				m_iRunAnalyzerEvents.OnGiveFocusToClient();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		//-------------------------------------------------------------------------
		public ExamTechInfo ExamTechInfo
		{
			get
			{
				return m_examTechInfo;
			}
		}

		//-------------------------------------------------------------------------
		public ExamPatientInfo ExamPatientInfo
		{
			get
			{
				return m_examPatientInfo;
			}
		}

		//-------------------------------------------------------------------------
		public PatientInfo PatientInfo
		{
			get
			{
				return m_patientInfo;
			}
		}

		//-------------------------------------------------------------------------
		public string EventTypesToFeed
		{
			get { return m_eventTypesToFeed; }
			set { m_eventTypesToFeed = value; }
		}

		//-------------------------------------------------------------------------
		public ADataEvents EegEvents
		{
			get
			{
				// Valid only after the buffer exists, which StartAnalyzer ensures; before that the
				// buffer reference is null.
				return m_eegBuffer.Events;
			}
		}

		//-------------------------------------------------------------------------
		public ADataBuffer EegBuffer
		{
			get
			{
				return m_eegBuffer;
			}
		}

		//-------------------------------------------------------------------------
		public double EegBufferSizeInSec
		{
			get { return m_eegBufferSizeInSec; }
			set { m_eegBufferSizeInSec = value; }
		}

		//-------------------------------------------------------------------------
		public System.Windows.Forms.Panel ScreenEegPanel
		{
			get { return m_screenEegPanel; }
			set { m_screenEegPanel = value; }
		}

		//-------------------------------------------------------------------------
		public RunToolbar RunToolbar
		{
			get { return m_runToolbar; }
			set { m_runToolbar = value; }
		}

		//-------------------------------------------------------------------------
		public static string GetAssemblyDirectory()
		{
			// CodeBase is a URI, so it goes through Uri.LocalPath before its directory is taken.
			string assemblyFile = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			return assemblyFile;
		}

		//-------------------------------------------------------------------------
		public static string GetApplicationPath()
		{
			uint BUFSIZE = 256;
			byte[] Buffer = new byte[BUFSIZE];

			// A zero module handle asks for the process executable's path. At most BUFSIZE bytes
			// are read, each widened to one char, and an empty string is returned when the call
			// reports zero length.
			uint bufLen = WinApi.GetModuleFileName(0, Buffer, BUFSIZE);
			if (bufLen != 0)
			{
				string sPath = "";
				for (int i = 0; i < bufLen; i++) sPath += (char)(Buffer[i]);
				return sPath;
			}

			return "";
		}

		//-------------------------------------------------------------------------
		public static string GetApplicationDirectory()
		{
			string appDir = Path.GetDirectoryName(GetApplicationPath()) + Path.DirectorySeparatorChar;
			return appDir;
		}

		//-------------------------------------------------------------------------
		public static string GetCurrentPath()
		{
			uint BUFSIZE = 256;
			byte[] Buffer = new byte[BUFSIZE];
			// Same byte-to-char copy as GetApplicationPath, applied to the process current
			// directory.
			uint bufLen = WinApi.GetCurrentDirectory(BUFSIZE, Buffer);
			if (bufLen != 0)
			{
				string sPath = "";
				for (int i = 0; i < bufLen; i++) sPath += (char)(Buffer[i]);
				return sPath;
			}

			return "";
		}

		/// <summary>
		/// Whitespace, control characters and hyphens stripped from both halves of a bipolar
		/// channel name.
		/// </summary>
		static char[] charsToTrim = { '\r', '\n', '\a', '\t', ' ', '-' };

		//-------------------------------------------------------------------------
		public static bool ChannelNameToElectrodeNames(string chName, ref string elPosName, ref string elNegName)
		{
			// Splits at the first hyphen. For example, "Fp1 - F3" gives pos 4, elNegName "- F3"
			// trimmed to "F3", and elPosName "Fp1 " trimmed to "Fp1", and the method returns true.
			// Without a hyphen the whole name stays positive, the negative is empty and it returns
			// false.
			elPosName = chName;
			elNegName = "";
			int pos = elPosName.IndexOf("-");
			if (pos != -1)
			{
				elNegName = elPosName.Substring(pos);
				elNegName = elNegName.Trim(charsToTrim);
				elPosName = elPosName.Substring(0, pos);
				elPosName = elPosName.Trim(charsToTrim);
				return true;
			}
			return false;
		}

		//-------------------------------------------------------------------------
		public static int GetIndex(string name, string[] names)
		{
			// Linear search using ordinal string equality; returns the first match, or -1 when the
			// name is absent.
			for (int i = 0; i < names.Length; i++)
			{
				if (names[i] == name)
					return i;
			}
			return -1;
		}

		//-------------------------------------------------------------------------
		public static short ReadInt16(byte[] bytes, ulong pos)
		{
			// Little-endian: the low byte comes first. Bytes 0x34,0x12 give 0x1234, and 0xFF,0xFF
			// give 65535, which the cast wraps to -1.
			short sh = (short)(bytes[pos] +
				bytes[pos + 1] * 256);
			return sh;
		}

		//-------------------------------------------------------------------------
		public static long ReadInt32(byte[] bytes, ulong pos)
		{
			// The sum is computed in int before it is widened to long, so a set top bit yields a
			// negative value. For example, FF FF FF FF gives -1, which matches a signed 32-bit
			// read.
			long lng = bytes[pos] +
				bytes[pos + 1] * 256 +
				bytes[pos + 2] * 256 * 256 +
				bytes[pos + 3] * 256 * 256 * 256;
			return lng;
		}

		//-------------------------------------------------------------------------
		public static DateTime DateTimeFromSystemTime(int systemTime)
		{
			// The input counts seconds from 1970. Adding the seconds between 1601 and 1970 and
			// scaling by 10^7 makes a FILETIME tick count, so 0 yields 1970-01-01 UTC. An int
			// input limits the range to about 68 years on either side of 1970.
			DateTime time0 = DateTime.Parse("01/01/1601");
			DateTime time1970 = DateTime.Parse("01/01/1970");
			TimeSpan ts = time1970 - time0;
			long val1970 = (long)ts.TotalSeconds;
			long lngTime = ((long)systemTime + val1970) * 10000000;
			return DateTime.FromFileTimeUtc(lngTime);
		}

		// calculate all combinations of exactly k elements from the range [n1,n2)
		//-------------------------------------------------------------------------
		public static ArrayList AllCombinations(short k, short n1, short n2)
		{
			ArrayList ret = new ArrayList();

			// Choosing zero elements gives exactly one empty combination, which ends the
			// recursion.
			if (k == 0)
			{
				ArrayList retElement = new ArrayList();
				ret.Add(retElement);
				return ret;
			}
			if (k == (n2 - n1 + 1))
			{
				ArrayList retElement = new ArrayList();
				for (short i = n1; i < n2; i++) retElement.Add(i);
				ret.Add(retElement);
				return ret;
			}

			// Each pass fixes i as the smallest chosen element and recurses on (i, n2). The bound
			// leaves at least k-1 larger values to pick from.
			for (short i = n1; i < (n2 - k + 1); i++)
			{
				ArrayList subRet = AllCombinations((short)(k - 1), (short)(i + 1), n2);
				foreach (ArrayList element in subRet)
				{
					// i is appended after the deeper picks, so each list holds shorts in
					// descending order. For k=2 over [0,3) the result is {1,0}, {2,0}, {2,1}.
					element.Add(i);
					ret.Add(element);
				}
			}
			return ret;
		}

		//-------------------------------------------------------------------------
		public static int AllCombinationsNumber(short k, short n)
		{
			// C(n,k) = n(n-1)...(n-k+1) / k!. For example, C(5,2) is 20/2 = 10. Products are kept
			// in long, so k! stays exact only up to k = 20, and the result is cast to int.
			long ChN = 1;
			for (int i = n; i > (n - k); i--)
				ChN *= i;
			long Mn = 1;
			for (int i = 1; i <= k; i++)
				Mn *= i;
			int ret = (int)(ChN / Mn);
			return ret;
		}

		//---------------------------------------------------------
		public static double ElapsedTimeStringToDouble(string text, ref TimeMode timeMode)
		{
			string txt = text;
			double elapsedTime = 0.0;
			// A colon selects TimeSpan syntax; otherwise the text is read as plain seconds.
			int pos = txt.IndexOf(':');
			if (pos != -1)
			{
				TimeSpan ts = TimeSpan.FromSeconds(0);
				try
				{
					ts = TimeSpan.Parse(txt);
				}
				catch
				{
					// TimeSpan.Parse rejects hours of 24 or more, so surplus hours are folded into
					// days. For example, "25:30:00" becomes "1.1:30:00", which is 91800 s. If the
					// retry fails too, the result is 0. A non-numeric hour part throws out of this
					// method.
					int hours = Int32.Parse(txt.Substring(0, pos));
					int days = hours / 24;
					hours = hours % 24;
					txt = days.ToString() + "." + hours.ToString() + txt.Substring(pos);
					try
					{
						ts = TimeSpan.Parse(txt);
					}
					catch { }
				}

				elapsedTime = ts.TotalSeconds;
				timeMode = TimeMode.ElapsedTimeSpan;
			}
			else
			{
				try
				{
					// Unparsable plain text leaves 0 but still sets ElapsedSeconds mode.
					elapsedTime = Double.Parse(txt);
				}
				catch
				{
				}
				timeMode = TimeMode.ElapsedSeconds;
			}
			return elapsedTime;
		}

		//-------------------------------------------------------------------------
		public static string ElapsedTimeToString(double elapsedTime, TimeMode timeMode)
		{
			string text = "";
			TimeSpan ts;
			switch (timeMode)
			{
				case TimeMode.ElapsedSeconds:
					// "#" forces no digits, so 0 formats as "" and is replaced by "0", while 0.5
					// becomes ".5". Values are rounded to two decimals, and modes other than the
					// two handled return "".
					text = elapsedTime.ToString("######.##");
					if (text == "")
						text = "0";
					break;
				case TimeMode.ElapsedTimeSpan:
					ts = TimeSpan.FromSeconds(elapsedTime);
					text = ts.ToString();
					break;
			}
			return text;
		}

		//-------------------------------------------------------------------------
		public RunAnalyzerState RunAnalyzerState
		{
			get { return m_state; }
			set { m_state = value; }
		}

		//-------------------------------------------------------------------------
		public string Name
		{
			get { return m_analyzerName; }
			set { m_analyzerName = value; }
		}

		//-------------------------------------------------------------------------
		public RunAnalyzerMode AnalyzerMode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}

		//-------------------------------------------------------------------------
		public double EegSampleRate
		{
			get { return m_examTechInfo.EegSampleRate; }
		}

		//-------------------------------------------------------------------------
		public double Speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		//-------------------------------------------------------------------------
		public uint ScansInEpoch
		{
			get { return m_scansInEpoch; }
			set { m_scansInEpoch = value; }
		}

		//-------------------------------------------------------------------------
		public virtual int InitializeAnalyzer()
		{
			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual void ReleaseAnalyzer() { }

		//-------------------------------------------------------------------------
		public virtual int OpenAnalyzer(int hWnd, int mode)
		{
			// mode is a bit field: bit 0 clear means review and set means acquisition, and 0x100
			// requests a modal window in standalone use. Returns 1 even when nothing was opened.
			if (m_mainForm == null) return 1;

			m_hClientWindow = (uint)hWnd;
			if ((mode & 1) == 0)  // analysis
			{
				m_mode = RunAnalyzerMode.Review;
			}
			else // acquisition
			{
				m_mode = RunAnalyzerMode.Acquisition;
				if (m_runToolbar != null)
					m_runToolbar.HideReviewOnlyControls();
			}

			if (m_hClientWindow != 0)
			{
				// When embedded, the form loses its border, becomes a child of the host window at
				// 0,0 and is sized to fill it.
				m_mainForm.FormBorderStyle = FormBorderStyle.None;
				uint hwndThis = (uint)m_mainForm.Handle.ToInt32();
				WinApi.SetParent(hwndThis, m_hClientWindow);
				m_mainForm.Location = new Point(0, 0);
				ResizeAnalyzerWindow();
				m_mainForm.Show();
			}
			else // standalone
			{
				m_mainForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				m_mainForm.MaximizeBox = true;
				m_mainForm.MinimizeBox = true;
				m_mainForm.ShowInTaskbar = true;
				if (!m_mainForm.Visible)
				{
					// ShowDialog blocks until the form closes; Show returns immediately.
					if ((mode & 0x100) == 0)
						m_mainForm.Show();
					else
						m_mainForm.ShowDialog();
				}
				else
					m_mainForm.Activate();
			}

			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual void CloseAnalyzer()
		{
			if (m_mainForm != null)
				m_mainForm.Close();
		}

		//-------------------------------------------------------------------------
		public virtual void ResizeAnalyzerWindow()
		{
			if (m_hClientWindow == 0) return;

			WinApi.RECT rect = new WinApi.RECT();
			// Only the size of the host rectangle is used, with 1 added to each side. For example,
			// left 10 and right 809 give a width of 800.
			WinApi.GetWindowRect(m_hClientWindow, ref rect);
			Rectangle rectClient = new Rectangle(rect.left, rect.top,
				rect.right - rect.left + 1, rect.bottom - rect.top + 1);
			m_mainForm.Size = new Size(rectClient.Width, rectClient.Height);
			m_mainForm.Focus();
		}

		//-------------------------------------------------------------------------
		public virtual string GetAnalyzerName()
		{
			return m_analyzerName;
		}

		//-------------------------------------------------------------------------
		public virtual int FeedData(int numberOfArrayElements,
                                    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] float[] dataArray,
                                    uint examScanNumber, double timeSec)
		{
			// Integer division drops any partial scan. For example, 2560 elements over 10 channels
			// give 256 scans, and m_currentScan then points to the scan after the last one fed.
			uint numberOfSacans = (uint)(numberOfArrayElements / m_examTechInfo.Nchan);
			m_eegBuffer.AddData(dataArray, numberOfSacans, examScanNumber);
			m_currentScan = examScanNumber + numberOfSacans;

			m_scansAnalyzed += numberOfSacans;
			m_state = RunAnalyzerState.Running;

			// Drawing happens only when the running total lands exactly on an epoch multiple. With
			// 128-scan epochs, 256-scan feeds draw every time, but 100-scan feeds first draw at
			// 3200 scans.
			if (m_scansAnalyzed % m_scansInEpoch == 0)
			{
				DrawStep();                
			}

			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int FeedOneEvent(string eventStringXml)
		{
			EegEvent ev = EegEvent.DeserializeXml(eventStringXml);
			// Time gaps are also registered as clock breaks so that later scans map to the right
			// wall time. Requires the buffer to exist.
			if (ev.type == "Time_Gap")
				m_eegBuffer.Clock.AddTimeBreak(ev.scan, ev.time);
			ADataEvent addEvent = new ADataEvent(m_eegBuffer, ev.scan, ev.type, null, ev.source, ev.text);
			EegEvents.AddEvent(addEvent);
			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int FeedEvents(string eventsStringXml)
		{
			// Same handling as FeedOneEvent, applied to each event in an XML list in order.
			ArrayList events = EegEvent.DeserializeEventsXml(eventsStringXml);
			foreach (EegEvent ev in events)
			{
				if (ev.type == "Time_Gap")
					m_eegBuffer.Clock.AddTimeBreak(ev.scan, ev.time);
				ADataEvent addEvent = new ADataEvent(m_eegBuffer, ev.scan, ev.type, null, ev.source, ev.text);
				EegEvents.AddEvent(addEvent);
			}
			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int StartAnalyzer()
		{
			// The buffer is built from the current m_examTechInfo, so SetExamTechInfo must have
			// run. m_state is not changed here; it becomes Running on the first FeedData or
			// PlayEeg.
			if (m_eegBuffer == null)
				CreateEegBuffer();
			m_runToolbar.SetRunState(RunAnalyzerState.Running);

			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int StopAnalyzer()
		{
			// Toolbar and state both go to Paused, which RunClick later treats as resumable.
			m_runToolbar.SetRunState(RunAnalyzerState.Paused);
			RunAnalyzerState = RunAnalyzerState.Paused;

			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int SetExamTechInfo(string examTechInfoStringXml)
		{
			// Returns 0 when Compare reports no difference, and 1 otherwise.
			ExamTechInfo eti = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			int compareRes = 0;
			if (m_eegBuffer != null)
			{
				// Captured before StopAnalyzer and ResetAnalyzer overwrite the state, so a running
				// analyzer is restarted afterwards.
				RunAnalyzerState curState = RunAnalyzerState;

				compareRes = ExamTechInfo.Compare(m_examTechInfo, eti);
				if (compareRes != 0)
				{
					m_examTechInfo = eti;
					if ((compareRes & (int)ExamTechCompare.IsChanged) != 0) // changed Channel(s)
					{
						// Dropping the buffer makes StartAnalyzer rebuild it with the new channel
						// set. If the analyzer was not running, it stays null until the next
						// StartAnalyzer.
						m_eegBuffer = null;
						if (RunAnalyzerState == RunAnalyzerState.Running)
							StopAnalyzer();
						ResetAnalyzer();
						if (curState == RunAnalyzerState.Running)
							StartAnalyzer();

					}
					else if ((compareRes & (int)ExamTechCompare.IsDifferent) != 0)
					{
						if (RunAnalyzerState == RunAnalyzerState.Running)
							StopAnalyzer();
						ResetAnalyzer();
						if (curState == RunAnalyzerState.Running)
							StartAnalyzer();
					}
				}
			}
			else
			{
				compareRes = ExamTechInfo.Compare(m_examTechInfo, eti);
				if (compareRes != 0)
				{
					m_examTechInfo = eti;
				}

				// Epoch length in scans. For example, 256 Hz at 4 epochs per second gives 64.
				if (m_scansInEpoch == 0)
					m_scansInEpoch = (uint)(m_examTechInfo.EegSampleRate / m_examTechInfo.EpochsPerSecond);
			}
			if (compareRes == 0) return 0;
			return 1;
		}

		//-------------------------------------------------------------------------
		public int SetExamPatientInfo(string examPatientInfoStringXml)
		{
			m_examPatientInfo = ExamPatientInfo.DeserializeXml(examPatientInfoStringXml);
			return 1;
		}

		//-------------------------------------------------------------------------
		public int SetPatientInfo(string patientInfoStringXml)
		{
			m_patientInfo = PatientInfo.DeserializeXml(patientInfoStringXml);
			return 1;
		}

		//-------------------------------------------------------------------------
		public virtual int ProcessHotKey(string hotKeyString)
		{
			return 0;
		}

		//-------------------------------------------------------------------------
		public virtual int SetAction(string actionStr)
		{
			return 0;
		}

		//-------------------------------------------------------------------------
		public virtual int FeedXml(string xmlString)
		{
			return 0;
		}

		//-------------------------------------------------------------------------
		public virtual void StartPlayClick()
		{
			// Start and resume send identical requests to the host.
			PlayEeg(-1, 1);
		}

		//-------------------------------------------------------------------------
		public virtual void ResumePlayClick()
		{
			PlayEeg(-1, 1);
		}

		//-------------------------------------------------------------------------
		public virtual void StopPlayClick()
		{
			if (m_iRunAnalyzerEvents == null) return;

			try
			{
				m_iRunAnalyzerEvents.OnStopPlay();
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		//-------------------------------------------------------------------------
		public virtual void StepClick()
		{
			if (m_iRunAnalyzerEvents == null) return;
			// Exam info is pulled from the host on demand, so stepping works before
			// SetExamTechInfo has been called.
			if (m_examTechInfo == null)
			{
				string examTechInfoStr;
				m_iRunAnalyzerEvents.OnGetExamTechInfo(out examTechInfoStr);
				m_examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStr);
			}
			// EpochsPerSecond epochs amount to one second of recording per step.
			PlayEeg(m_examTechInfo.EpochsPerSecond, 1);
		}

		//-------------------------------------------------------------------------
		public virtual void HomeClick()
		{
			if (m_iRunAnalyzerEvents == null) return;

			try
			{
				// Stops, clears local data, then asks the host to feed from scan 0. Any failure is
				// only traced.
				if (RunAnalyzerState == RunAnalyzerState.Running)
					StopAnalyzer();
				ResetAnalyzer();
				m_iRunAnalyzerEvents.OnGotoScan(0);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		//-------------------------------------------------------------------------
		public virtual void EndClick()
		{
			if (m_iRunAnalyzerEvents == null) return;

			try
			{
				// Asks the host to jump to the last scan of the exam.
				m_iRunAnalyzerEvents.OnGotoScan(m_examTechInfo.ExamSizeScan);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		//-------------------------------------------------------------------------
		public virtual void ResetClick()
		{
			if (RunAnalyzerState == RunAnalyzerState.Running)
				StopAnalyzer();
			ResetAnalyzer();
		}

		//-------------------------------------------------------------------------
		public virtual void ResetAnalyzer()
		{
			// When the checked channel count is unchanged, the existing channels are kept and only
			// emptied; otherwise they are recreated. Event history is always cleared. RunToolbar
			// must be set.
			if (m_eegBuffer != null)
			{
				EegEvents.Reset();
				if (((ArrayList)m_eegBuffer.ADataChannels).Count == m_examTechInfo.chChecked.Length)
				{
					m_eegBuffer.Reset();
				}
				else
				{
					m_eegBuffer.Clear();
					CreateDataChannels();
				}
			}

			m_currentScan = MAXSCAN;
			m_scansAnalyzed = 0;
			m_state = RunAnalyzerState.Reset;

			RunToolbar.SetRunState(RunAnalyzerState.Reset);
		}

		//-------------------------------------------------------------------------
		public virtual void PrintClick()
		{
			try
			{
				// Prints to the default printer. Page content comes from printDocument_PrintPage,
				// which is empty here.
				PrintDocument pd = new PrintDocument();
				pd.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
				pd.Print();
			}
			catch (Exception x)
			{
				Trace.WriteLine(x.Message);
			}
		}

		//-------------------------------------------------------------------------
		public virtual void PrintPreviewClick()
		{
			try
			{
				PrintPreviewDialog ppd = new PrintPreviewDialog();
				PrintDocument pd = new PrintDocument();

				pd.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);

				ppd.Document = pd;
				ppd.ShowDialog();
			}
			catch (Exception x)
			{
				Trace.WriteLine(x.Message);
			}
		}

		//-------------------------------------------------------------------------
		public virtual void SetupClick()
		{
		}

		//-------------------------------------------------------------------------
		public virtual void RunClick()
		{
			// Toggles between running and paused. StopPlayClick only notifies the host and leaves
			// m_state unchanged.
			switch (RunAnalyzerState)
			{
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

		//-------------------------------------------------------------------------
		public virtual void HelpClick()
		{
		}

		//-------------------------------------------------------------------------
		protected void PlayEeg(int nepochs, short feedMode)
		{
			if (m_iRunAnalyzerEvents == null) return;

			try
			{
				// The event filter is sent before play starts. The state becomes Running only if
				// both host calls succeed; otherwise the exception is traced and the state is left
				// as it was.
				m_iRunAnalyzerEvents.OnSetEventsToFeed(m_eventTypesToFeed);
				m_iRunAnalyzerEvents.OnStartPlay(nepochs, feedMode);
				RunAnalyzerState = RunAnalyzerState.Running;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
			}
		}

		//-------------------------------------------------------------------------
		protected virtual void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
		}

		//-------------------------------------------------------------------------
		public virtual void DrawStep()
		{
		}

		//-------------------------------------------------------------------------
		public virtual void ScreenEegSizeChanged(Panel panel)
		{
		}
	}
}
