#region Using Directives

using System;
using System.IO;

#endregion

namespace FenreLin.AData
{
	/// <summary>
	/// not sure it's a good idea, but now Base writer supports
	/// Open(directory, baseName), Close(), WriteData(number of scans), WriteEvents(array);
	/// and fields bool Enabled; ADataBuffer Buffer;
	/// </summary>
	public abstract class ADataWriterBase
	{
		
		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
			}
		}

		public ADataBuffer Buffer
		{
			get
			{
				return m_ADataBuffer;
			}
		}

		public Exception Exception
		{
			get
			{
				return m_Exception;
			}
		}
		
		protected bool m_Enabled = true;
		protected ADataBuffer m_ADataBuffer;
		protected Exception m_Exception;
		
		public ADataWriterBase(ADataBuffer buffer)
		{
			m_ADataBuffer = buffer;
		}
		
		public abstract bool Open(string examPath, FileMode fileMode);
		public abstract bool Open(string examPath, string filesRootName, FileMode fileMode);
		public abstract void Close();
		public abstract void WriteData(uint numberOfScans);
		public abstract void WriteEvent(ADataEvent e);
		public abstract void WriteEvents(ADataEvent[] events);
	}
	
	
	/// <summary>
	/// Data writing Strategy, specífies how to write files.
	/// </summary>
	public abstract class ADataWriter: ADataWriterBase
	{
		protected FileStream m_dataFileStream;
		protected FileStream m_infoFileStream;
		protected FileStream m_eventsFileStream;
		
		public ADataWriter(ADataBuffer buffer) : base(buffer)
		{
		}
		
		
		public override bool Open(string examDirectory, FileMode fileMode)
		{
			// Without a buffer name there is no file root name, so nothing is opened.
			if(m_ADataBuffer.Name == null) 
			{
				return false;
			}
			return OpenFiles(examDirectory, m_ADataBuffer.Name, fileMode);
		}

		public override bool Open(string examDirectory, string filesRootName, FileMode fileMode)
		{
			return OpenFiles(examDirectory, filesRootName, fileMode);
		}

		public override void Close()
		{
			if(m_dataFileStream != null)
			{
				m_dataFileStream.Close();
				m_dataFileStream = null;
			}
			if(m_infoFileStream != null)
			{
				m_infoFileStream.Close();
				m_infoFileStream = null;
			}
			if(m_eventsFileStream != null)
			{
				m_eventsFileStream.Close();
				m_eventsFileStream = null;
			}
		}

		/// <summary>
		/// Opens the .data, .info and .events files under examDirectory/filesRootName. On any
		/// failure the exception is kept in Exception, all three streams are set to null and false
		/// is returned.
		/// </summary>
		protected bool OpenFiles(string examDirectory, string filesRootName, FileMode fileMode)
		{
			// to be sure that we are saving to the right exam directory.
			filesRootName = Path.Combine(examDirectory, filesRootName);
			
			string dataPath = filesRootName + ".data";
			string infoPath = filesRootName + ".info";
			string eventsPath = filesRootName + ".events";
			m_Exception = null;
			try
			{
				// create directory if does not exist
				if(!Directory.Exists(examDirectory))
				{
					Directory.CreateDirectory(examDirectory);
				}
				// first delete events if exist, because open mode OpenOrCreate won't erase 
				// previous contents of longer file and it'll make unparsable file.
				if(File.Exists(eventsPath))
				{
					File.Delete(eventsPath);
				}
				// Only the data file uses the caller's mode, so Append can continue a recording.
				// Info is rewritten from the start each time.
				m_dataFileStream = new FileStream(dataPath, fileMode, FileAccess.Write);
				m_infoFileStream = new FileStream(infoPath, FileMode.Create, FileAccess.Write);
				m_eventsFileStream = new FileStream(eventsPath, FileMode.OpenOrCreate, FileAccess.Write);
				return true;
			}
			catch(Exception e)
			{
				m_Exception = e;
				// A stream opened before the failing one is dropped without being closed, so its
				// file stays locked until collected.
				m_dataFileStream = null; 
				m_infoFileStream = null;
				m_eventsFileStream = null;
				return false;
			}
		}
	}
}
