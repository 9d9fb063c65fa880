using System;
using System.Collections;
using System.Threading;

namespace FenreLin.AData
{
	/// <summary>
	/// A record represents a buffer of real-time data and is associated with (1) a datasource (2) a clock (3) 0 or more datasinks (listens to datea)
	/// </summary>
	public class ADataRecord : IDataSource, IDataSink
	{
		#region members

		String m_Name;
		IDataSource m_DataSource;
		ArrayList m_DataSinks;							// Sinks listens to me
		ADataBuffer m_Buffer;
		ADataWriter m_Writer;
		ADataClock m_Clock;
		ADataEvents m_Events;
		ADataExam m_Exam;
		ADataRecordState m_State;
		Thread	m_Thread;
		#endregion

		#region properties

		public string Name { get { return m_Name; } }
		public ADataBuffer Buffer {	 get { return m_Buffer; } }

		public ADataWriter Writer {
			get { return m_Writer; } 
			set {
				if (m_Writer != null) m_Buffer.OnNewDataAdded -= new NewDataAddedHandler(m_Writer.WriteData);
				m_Writer=value;
				// Hook up my buffer data event to my writer 
				if (m_Writer != null) m_Buffer.OnNewDataAdded += new NewDataAddedHandler(m_Writer.WriteData);
			}
		}
		
		public ADataClock Clock {
			get { return m_Clock; } 
			set { m_Clock = value; } 
		}
		public ADataEvents Events {
			get { return m_Events; } 
			set { m_Events=value; } 
		}
		public ArrayList DataSinks { get { return m_DataSinks; } }
		
		public ADataRecordState State { get { return m_State; } }
		#endregion

		#region constructors

		/// <summary>
		/// A record belongs to an exam
		/// A record has a name
		/// A record has a buffer
		/// A record has a clock
		/// A record has sinks
		/// A record CAN have a writer (asynchronous writing)
		/// </summary>
		public ADataRecord(ADataExam exam, String name, double bufferSizeInSec)
		{
			construct(exam, name, bufferSizeInSec);
		}
		
		#endregion
		
		#region methods

		private void construct(ADataExam exam, String name, double bufferSizeInSec) {
			m_Name = name;
			m_Exam = exam;
			m_Clock = new ADataClock();
			m_Events = new ADataEvents();
			m_Buffer = new ADataBuffer(bufferSizeInSec);
			m_Buffer.Clock = Clock;
			m_Buffer.Events = Events;
			// Back-reference the buffer uses to reach its owning record.
			m_Buffer.ADataRecord = this;
			m_DataSinks = new ArrayList();
			m_Writer = null;
		}
	
		public void OpenRecord() {
		}

		public void CloseRecord() {
			if (Writer != null)
				Writer.Close();
		}
		
		public void AddSink(IDataSink sink) {
			m_DataSinks.Add(sink);
			// Setting the sink's DataSource also resets that sink's clock rate and start time.
			sink.DataSource = this;
		}
	
		/// <summary>
		/// Setup my buffer and clock from the datasource
		/// Main use: to setup a data view
		/// Assumptions: no channels in my buffer
		/// </summary>
		public void SetupFromDataSource() {
			// Needs DataSource to be set first; with a null source this line throws before the
			// null check inside SetupBufferFromDataSource can run.
			m_Clock.MasterSampleRate = m_DataSource.SampleRate;
			SetupBufferFromDataSource(null, 0);
		}
		
		/// <summary>
		/// Setup my buffer from the datasource
		/// Main use: to setup a data view
		/// 
		/// Assumptions: no channels in my buffer
		/// if sampleRate = 0 (unknown) use the datasource sampleRate
		/// </summary>
		public void SetupBufferFromDataSource(string name, double sampleRate) {
	
			if (m_DataSource == null)
				return;
			// Clears the buffer so channels are rebuilt from scratch. Each channel's index matches
			// its position in the source's channel list.
			m_Buffer.Clear();
			for(int i=0; i<m_DataSource.ChannelInfos.Length; ++i) {
				ADataChannel ch = new ADataChannel(m_Buffer, i, m_DataSource.ChannelInfos[i]);
				if (sampleRate>0)
					ch.ChannelInfo.SampleRate = sampleRate;
				m_Buffer.AddDataChannel(ch);
			}

			if (name != null)
				Buffer.Name = name;
		}

		/// <summary>
		/// record become master
		/// </summary>
		public bool StartRunning() {

			if (m_DataSource == null || m_Buffer == null)
				return false;

			// State must be Running before the thread starts, because the thread's loop exits as
			// soon as it sees any other state.
			m_State = ADataRecordState.Running;
			m_Thread = new Thread(new ThreadStart(ThreadProc));
			m_Thread.Start();
			return true;
		}
		
		/// <summary>
		/// record stops being a master
		/// </summary>
		public void StopRunning() {
			
			// The loop polls in 10 ms steps. A thread that is sleeping reports WaitSleepJoin, not
			// Running, so the loop can exit before the thread has finished.
			m_State=ADataRecordState.Paused;
			// wait while the thread is running
			while(m_Thread.ThreadState == System.Threading.ThreadState.Running)
				System.Threading.Thread.Sleep(10);
		}

		public void Step() {
			GetDataFromDataSource();
		}
		
		public void UpdateScreen() {
			ADataGraph aDataGraph = Buffer.ADataView != null ? Buffer.ADataView.ADataGraph : null;
			if (aDataGraph != null)
				aDataGraph.DrawData();
		}

		#endregion

		#region cross thread calling methods
		
		private void ThreadProc() {

			// The do-while fetches at least once, then polls about every 10 ms until the state
			// changes.
			do {
				GetDataFromDataSource();
				System.Threading.Thread.Sleep(10);
			} while (m_State==ADataRecordState.Running);
		}

		private void GetDataFromDataSource() {

			Object[] oneDataEpoch = m_DataSource.GetNextData();

			// stop of real-time source is signalled by no-more-data
			if (oneDataEpoch != null)
				ProcessData(oneDataEpoch, m_DataSource.ScansPerEpoch);
		}
			
		private bool ProcessData(Object[] oneDataEpoch, uint numberOfScans) {

			// prepare exam scan time (before adding data to my buffer)
			ulong examScan = m_Buffer.ExamScan;

			// Add data to buffer (also: check for threshold crossing, advance pointers, etc...)
			m_Buffer.AddData(oneDataEpoch, numberOfScans, examScan);

			ADataGraph aDataGraph = m_Buffer.ADataView != null ? m_Buffer.ADataView.ADataGraph : null;
			// Drawing is requested through Invoke because this method runs on the record's worker
			// thread or on the master's thread.
			if (aDataGraph != null)
				aDataGraph.InvokeDrawData();

			// pass data to any sinks listening to me
			foreach(IDataSink rs in m_DataSinks)
				rs.FeedData(oneDataEpoch, numberOfScans);
			return true;
		}

		#endregion

		#region IDataSource

		public ADataChannelInfo[] ChannelInfos
		{
			get {
				// Returns null, not an empty array, when there are no channels.
				if (m_Buffer == null || m_Buffer.Nchan<=0)
					return null;
				ADataChannelInfo[] chInfos = new ADataChannelInfo[m_Buffer.Nchan];
				for(int i=0; i<chInfos.Length; ++i)
					chInfos[i] = m_Buffer.Channels[i].ChannelInfo;
				return chInfos;
			}
		}

		public uint ScansPerEpoch { get { return m_DataSource.ScansPerEpoch;	} }
		public double SampleRate { get { return m_Clock.MasterSampleRate;} }

		/// <summary>
		/// Records only push data to their sinks; pulling data always gives nothing.
		/// </summary>
		public Object[] GetNextData() { return null;  } 

		#endregion
		#region IDataSink

		public IDataSource DataSource {
			get { return m_DataSource; } 
			set {
				m_DataSource = value;
				m_Clock.MasterSampleRate = m_DataSource.SampleRate;
				// Attaching a source restarts this clock at the current wall time.
				m_Clock.StartDateTime = System.DateTime.Now;
			}
		}

		public bool FeedData(Object[] oneDataEpoch, uint numberOfScans)
		{
			return ProcessData(oneDataEpoch, numberOfScans);
		}

		#endregion

		#region time breaks methods

		/// <summary>
		/// when pushing time breaks: master passes to all sinks and sinks to their sinks
		/// </summary>
		public void AddTimeBreak(ulong examScan, DateTime dateTime)
		{
			// add the break to my scans and clock
			Clock.AddTimeBreak(examScan, dateTime);

			// add the break to sinks clocks
			foreach(IDataSink aDataSink in m_DataSinks) {
				// sinks may not have the same sample rate as me
				ulong sinkExamScan = Clock.GetExamScan(aDataSink.Clock.StartDateTime);
				if (examScan>sinkExamScan) {
					// Rescales the scan offset to the sink's sample rate. For example, 1000 scans
					// at 500 Hz give 200 scans for a sink at 100 Hz.
					ulong tbInChildRecordScans = (ulong)((double)(examScan-sinkExamScan) * aDataSink.Clock.MasterSampleRate / Clock.MasterSampleRate);
					// add time break after determining how many scans in new time
					aDataSink.AddTimeBreak(tbInChildRecordScans, dateTime);
				}
			}
		}

		#endregion
	}

	public enum ADataRecordState { Reset,Running,Paused};

	public abstract class ADataReader 
	{
		protected ADataSource m_DataSource;
		protected ADataEventSource m_EventSource;

		public abstract bool OpenFromFile(string examPath);
		public abstract bool OpenFromDir(string examDir, string filesRootName);
		public abstract void Close();

		public ADataSource DataSource {
			get { return m_DataSource; }
		}
	
		public ADataEventSource EventSource {
			get { return m_EventSource; }
		}
	}
}
