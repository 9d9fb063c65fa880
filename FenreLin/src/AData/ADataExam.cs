/*
 * Runs one recording exam: pulls blocks from a data source into a buffer built from the source's
 * channel descriptions, keeps a table of named buffers whose writers are opened in an exam
 * directory, and asks an optional graph to redraw after each block. SetupBuffersFromDataSource
 * must run before StartRunning or Step, because both read the data source buffer it creates.
 * StartRunning starts a worker thread that loops while m_Running is set. StopRunning clears that
 * flag and waits for the thread to finish. The flag is shared between the caller's thread and the
 * worker.
 */
using System.Threading;
using System.Collections;
using System.IO;

namespace FenreLin.AData
{
	public class ADataExam
	{
		private string			m_Name; 
		private string			m_ExamDirectory; 
		ADataBuffers			m_Buffers;
		private IDataSource		m_DataSource;
		private ADataBuffer		m_DataSourceBuffer;
		private ADataBuffer		m_ProcessedDataBuffer;
        private bool m_Running = false;
        private Thread m_Thread = null;
		private ADataGraph		m_DataSourceGraph;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string ExamDirectory
        {
            get { return m_ExamDirectory; }
            set { m_ExamDirectory = value; }
        }
        public bool Running
        {
            get { return m_Running; }
        }
		public ADataGraph DataSourceGraph
		{
			get { return m_DataSourceGraph; }
			set { m_DataSourceGraph = value; }
		}

		public IDataSource DataSource
		{
			get { return m_DataSource; }
			set { m_DataSource = value; }
		}
		public ADataBuffer DataSourceBuffer
		{
			get { return m_DataSourceBuffer; }
		}
		public ADataBuffer ProcessedDataBuffer
		{
			get { return m_ProcessedDataBuffer; }
		}
		public ADataBuffers Buffers
		{
			get { return m_Buffers; }
		}
		
		public ADataExam()
		{
			m_Buffers       = new ADataBuffers();
		}

		public bool CreateExamFiles(string examDirectory,FileMode fileMode)
		{
			if (!Directory.Exists(examDirectory))									// no such directory
			{
				DirectoryInfo di = Directory.CreateDirectory(examDirectory);		// create new directory
				if (!di.Exists) 
					return false;													// if still an error
			}
			// Only buffers that have a writer get a file, opened in the same directory with the
			// same mode; buffers without one are skipped.
			foreach (ADataBuffer ab in Buffers.Values)
			{
				if (ab.Writer != null)
				{
                    ab.Writer.Open(examDirectory, fileMode);
				}
			}
			return true;
        }
		public void CloseExam()
		{
			// The data source buffer's writer is closed on its own after the table, so closing
			// works whether or not that buffer is also listed in Buffers.
			Buffers.Close();
			DataSourceBuffer.CloseWriter();
		}
		public bool StartRunning()
		{
			// Returns false without starting a thread when either the source or its buffer is
			// missing, so SetupBuffersFromDataSource has to come first.
			if (m_DataSource == null || m_DataSourceBuffer == null) return false;
			m_Running = true;
			m_Thread = new Thread(new ThreadStart(GetDataFromDataSource));
			m_Thread.Start();
			return true;
		}
		public void StopRunning()
		{
			m_Running = false;
            // Polls every 10 ms until the worker has left its loop. This must follow a successful
            // StartRunning, because m_Thread is only assigned there.
            while (m_Thread.ThreadState != ThreadState.Stopped)
            {
                System.Threading.Thread.Sleep(10);						// wait for the thread to stop
            }
		}
        public void Step()
        {
            // With m_Running false the do-while body runs exactly once, so this pulls a single
            // block synchronously on the caller's thread.
            GetDataFromDataSource();
        }

        public void SetupBuffersFromDataSource(double sizeInSeconds)
        {
            if (DataSource == null) return;
            // Replacing the buffer drops any channels and events of an earlier setup; channel i
            // below is bound to ChannelInfos[i] in the same order.
            m_DataSourceBuffer = new ADataBuffer(null, "DataSourceBuffer",  sizeInSeconds);
            m_DataSourceBuffer.Clear();
            for(int i=0;i < m_DataSource.ChannelInfos.Length; i++)
            {
                ADataChannel adataChannel = new ADataChannel(DataSourceBuffer, i, m_DataSource.ChannelInfos[i]);
                DataSourceBuffer.AddDataChannel(adataChannel);
            }
			// The processed view is the very same buffer object, so anything added to the source
			// buffer is also visible through ProcessedDataBuffer.
			m_ProcessedDataBuffer = m_DataSourceBuffer;
			m_DataSourceBuffer.Events = new ADataEvents();
			m_DataSourceBuffer.Events.DataBuffer = m_DataSourceBuffer;
       }

		private void GetDataFromDataSource()
		{
			do 
			{
				// The buffer's current exam scan is read before the block is added and passed
				// along as that block's starting scan.
				ulong scan = m_DataSourceBuffer.ExamScan;
				m_DataSourceBuffer.AddData(m_DataSource.GetNextData(),m_DataSource.ScansPerEpoch, scan);
				if (m_DataSourceGraph != null)
				{
					m_DataSourceGraph.InvokeDrawData();
				}
				// The 10 ms pause sets the polling rate. The do-while form means at least one
				// block is taken even if m_Running is already false.
				Thread.Sleep(10);
			} while (m_Running);
		}

	}

	/// <summary>
	/// Buffers keyed by string; the indexer casts the stored value, and a key that is absent yields
	/// null, as Hashtable does.
	/// </summary>
	public class ADataBuffers : Hashtable
	{
		public ADataBuffers() : base()
		{}

		public new ADataBuffer this[string index]
		{
			get { return (ADataBuffer) base[index]; }
		}

		public void Close()
		{
			foreach (ADataBuffer ab in this.Values)
			{
				ab.CloseWriter();
			}
		}
	}
}
