/*
 * Runs an analyzer in-process the way an EEG host would. The Program object is the callback sink
 * the analyzer calls into: it answers position queries from its scan counter and prints the ready
 * and detection notices. Main builds the exam description and passes it as XML. It then drives the
 * plug-in interface in a fixed order from initialize to release and prints the analyzer's state
 * and each channel's last sample.
 */
using System;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;

namespace AnalyzerHost
{
	/// <summary>
	/// An EEG host's side of the analyzer plug-in: it hands the analyzer its event sink and the exam's
	/// channels, opens and starts it, feeds it 2 s of two channels and a comment, then stops and closes it.
	/// Run: xvfb-run -a mono examples/AnalyzerHost/bin/Debug/net48/AnalyzerHost.exe
	/// </summary>
	class Program : IRunAnalyzerEvents
	{
		/// <summary>
		/// Samples per second for both channels. It is also the number of scans fed per loop pass
		/// and the divisor that turns scans into seconds.
		/// </summary>
		const double Rate = 128;
		/// <summary>
		/// Scans handed over so far. The feed loop and OnGotoScan move it; OnGetPosition and
		/// OnGetScanPosition report it.
		/// </summary>
		uint m_scan = 0;

		static void Main()
		{
			Program host = new Program();
			EegAnalyzer analyzer = new EegAnalyzer();
			analyzer.RunToolbar = new RunToolbar();
			analyzer.IRunAnalyzerEvents = host;
			analyzer.OnEventGenerated += ev => Console.WriteLine("analyzer event: {0} '{1}' at {2:HH:mm:ss.fff}", ev.type, ev.text, ev.DateTime);
			IRunAnalyzer plugin = analyzer;

			ExamTechInfo exam = new ExamTechInfo();
			exam.date = DateTime.Today.ToString("yyyy/MM/dd");
			exam.time = "09:00:00";
			exam.sampleRate = Rate;
			exam.channels = new Channel[] { new Channel(), new Channel() };
			exam.channels[0].name = "C3";
			exam.channels[1].name = "C4";
			exam.chChecked = new short[] { 0, 1 };
			foreach (Channel ch in exam.channels)
				ch.sampleRate = Rate;

			// The plug-in calls run in this order. The exam XML is set before OpenAnalyzer, and
			// data flows only after StartAnalyzer.
			plugin.InitializeAnalyzer();
			plugin.SetExamTechInfo(exam.SerializeXml());
			plugin.OpenAnalyzer(0, 0);
			plugin.StartAnalyzer();
			Console.WriteLine("analyzer: {0}", analyzer.RunAnalyzerState);

			for (int second = 0; second < 2; second++)
			{
				// Samples are interleaved scan by scan, with C3 at even and C4 at odd indices: 128
				// scans × 2 = 256 floats per pass.
				float[] data = new float[(int)Rate * 2];
				for (int i = 0; i < Rate; i++)
				{
					// Time comes from the running scan count, so the sine waves continue across
					// passes: scan 130 is t = 130 / 128 ≈ 1.016 s.
					double t = (host.m_scan + i) / Rate;
					data[2 * i] = (float)(50 * Math.Sin(2 * Math.PI * 10 * t));     // C3: 10 Hz alpha
					data[2 * i + 1] = (float)(20 * Math.Sin(2 * Math.PI * 4 * t));  // C4: 4 Hz theta
				}
				// Passes the value count, the samples, the block's first scan and its start in
				// seconds. In the second pass these are 256, data, 128 and 1.0.
				plugin.FeedData(data.Length, data, host.m_scan, host.m_scan / Rate);
				host.m_scan += (uint)Rate;
			}
			plugin.FeedOneEvent(new EegEvent(1.5, 192, "Doctor_Comment", "Eyes closed").SerializeXml());

			plugin.StopAnalyzer();
			Console.WriteLine("analyzer: {0}, scans fed: {1}", analyzer.RunAnalyzerState, analyzer.CurrentScan);
			foreach (FenreLin.AData.ADataChannel ch in analyzer.EegBuffer.Channels)
				Console.WriteLine("{0}: last sample {1:F2} uV", ch.ChannelInfo.Name, ch.GetData(-1));
			plugin.CloseAnalyzer();
			plugin.ReleaseAnalyzer();
		}

		/// <summary>
		/// After both passes m_scan is 256, so timeMsec = 256 × 1000 / 128 = 2000.
		/// </summary>
		public void OnGetPosition(out uint scan, out double timeMsec) { scan = m_scan; timeMsec = m_scan * 1000 / Rate; }
		public void OnReadyForFeed() { Console.WriteLine("host: analyzer ready for data"); }
		/// <summary>
		/// These queries answer null or empty text, and the other callbacks below do nothing; only
		/// position, ready and detection are served.
		/// </summary>
		public void OnGetExamTechInfo(out string xml) { xml = null; }
		public void OnGetExamPatientInfo(out string xml) { xml = null; }
		public void OnGetPatientInfo(out string xml) { xml = null; }
		public void OnStartPlay(int nEpoch, short feedMode) { }
		public void OnStopPlay() { }
		/// <summary>
		/// A jump from the analyzer resets the counter that the next position queries report.
		/// </summary>
		public void OnGotoScan(uint scan) { m_scan = scan; }
		public void OnGetScanPosition(out uint scan) { scan = m_scan; }
		public void OnSetEventsToFeed(string eventTypes) { }
		public void OnGiveFocusToClient() { }
		public void OnSetActionsList(string actions) { }
		public void OnEegEventDetected(string eegEventXml) { Console.WriteLine("host: detected " + eegEventXml); }
		public void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo) { }
		public void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo) { }
		public void OnGetNextEegEvent(out string xml) { xml = null; }
		public void OnGetSelectionScans(out string selection) { selection = ""; }
		public void OnSetSelectionScans(string selection) { }
		public void OnSetupClient(string setupStr) { }
	}
}
