/*
 * Writes an exam as three text files over the streams that ADataWriter opens: an XML info file
 * describing the format, a data file with one comma-separated line per scan, and an XML events
 * file that is rewritten in full on every event. Open must succeed before any write. It wraps the
 * base file streams in StreamWriters and writes the info straight away. Close releases the
 * StreamWriters before the base closes the file streams. WriteData reads the newest scans from
 * each buffer channel, optionally prefixed with a time column whose mode lives in the shared
 * format info.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml.Serialization;

#endregion
#pragma warning disable 0169
namespace FenreLin.AData
{
	/// <summary>
	/// Writes data, info and events files. Sample values are written as text in the format
	/// " 0.000000000000000E+000", one scan per line.
	/// </summary>
	public class ADataTextWriter: ADataWriter
	{
		/// <summary>
		/// Delegates to the format info, so the mode recorded in the info file and the mode used
		/// for data lines are the same value. With no info it reads as None, and setting it has no
		/// effect.
		/// </summary>
		public ADataTextFormatInfo.IncludeTimeMode IncludeTime
		{
			get 
			{
				if(m_ADataTextFormatInfo == null)
				{
					return ADataTextFormatInfo.IncludeTimeMode.None;
				}
				return m_ADataTextFormatInfo.IncludeTime;
			}
			set
			{
				if(m_ADataTextFormatInfo != null)
				{
					m_ADataTextFormatInfo.IncludeTime = value;
				}
			}
		}
		
		private ADataTextFormatInfo m_ADataTextFormatInfo;
		private StreamWriter m_dataStreamWriter;
		private StreamWriter m_infoStreamWriter;
		private StreamWriter m_eventsStreamWriter;
		
		public ADataTextWriter(ADataBuffer buffer) : base(buffer)
		{
			// Passing this lets the format info pull the channel count and channel infos from this
			// writer's buffer.
			m_ADataTextFormatInfo = new ADataTextFormatInfo(this);
		}

		
		public override bool Open(string examDirectory, FileMode fileMode)
		{
			if(!base.Open(examDirectory, fileMode))
			{
				return false;
			}
			// Base Open has set the three FileStreams. Wrapping them here lets the info XML be
			// written immediately.
			m_dataStreamWriter = new StreamWriter(m_dataFileStream);
			m_infoStreamWriter = new StreamWriter(m_infoFileStream);
			m_eventsStreamWriter = new StreamWriter(m_eventsFileStream);
			WriteInfo();
			return true;
		}

		public override bool Open(string examDirectory, string filesRootName, FileMode fileMode)
		{
			if(!base.Open(examDirectory, filesRootName, fileMode))
			{
				return false;
			}
			m_dataStreamWriter = new StreamWriter(m_dataFileStream);
			m_infoStreamWriter = new StreamWriter(m_infoFileStream);
			m_eventsStreamWriter = new StreamWriter(m_eventsFileStream);
			WriteInfo();
			return true;
		}
					
		public override void Close()
		{
			// Each writer is closed and nulled before base.Close, so a repeated Close skips
			// writers that are already released.
			if(m_dataStreamWriter != null)
			{
				m_dataStreamWriter.Close();
				m_dataStreamWriter = null;
			}
			if(m_infoStreamWriter != null)
			{
				m_infoStreamWriter.Close();
				m_infoStreamWriter = null;
			}
			if(m_eventsStreamWriter != null)
			{
				m_eventsStreamWriter.Close();
				m_eventsStreamWriter = null;
			}
			base.Close();
		}

		public override void WriteData(uint numberOfScans)
		{
			if(!m_Enabled)
			{
				return;
			}
			for(ulong scan = 0; scan < numberOfScans; scan++)
			{
				string output = "";
				if(IncludeTime != ADataTextFormatInfo.IncludeTimeMode.None)
				{
					// Absolute scan number of this line. With ExamScan 1000 and numberOfScans 10,
					// scan 0 maps to 990 and scan 9 maps to 999.
					ulong readScan = m_ADataBuffer.ExamScan - numberOfScans + scan;
					if(IncludeTime == ADataTextFormatInfo.IncludeTimeMode.DateTime)
					{
						output += m_ADataBuffer.Clock.GetDateTime(readScan).ToString("yyyy-MM-dd HH:mm:ss.ff");
					}
					else if(IncludeTime == ADataTextFormatInfo.IncludeTimeMode.ElapsedSeconds)
					{
						output += m_ADataBuffer.Clock.GetElapsedSecondsWithBreaks(readScan).ToString();
					}
					output += ", ";
				}
				for(int i = 0; i < m_ADataBuffer.Nchan; i++)
				{
					ADataChannel channel = m_ADataBuffer.Channels[i];
					// Channel reads use a negative offset from the newest scan. With numberOfScans
					// 10, scan 0 asks for -10 and scan 9 asks for -1.
					long readScan = -(long)numberOfScans;
					readScan += (long)scan;
					double nextValue = Convert.ToDouble(channel.GetData(readScan));
					if(i != 0)
					{
						output += ",";
					}
					// The positive format section begins with a space, so positive and negative
					// values have equal width. For example, 1.5 is written as "
					// 1.500000000000000E+000".
					output += nextValue.ToString(" 0.000000000000000E+000;-0.000000000000000E+000");
				}
				m_dataStreamWriter.WriteLine(output);
			}
			// Flushed once per batch rather than once per line.
			m_dataStreamWriter.Flush();
		}
		public override void WriteEvent(ADataEvent e)
		{
			WriteEvents();
		}

		public override void WriteEvents(ADataEvent[] events)
		{
			WriteEvents();
		}


		protected bool WriteInfo()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ADataTextFormatInfo));
			serializer.Serialize(m_infoStreamWriter, m_ADataTextFormatInfo);
			m_infoStreamWriter.Flush();
			return true;
		}

		// all events are rewritten from the beginning of the file
		protected bool WriteEvents()
		{
			// Rewinding makes each call serialize the full event list over the previous content
			// instead of appending to it.
			m_eventsFileStream.Seek(0, SeekOrigin.Begin);
			XmlSerializer serializer = new XmlSerializer(typeof(ADataEvents));
			try
			{
				serializer.Serialize(m_eventsStreamWriter, m_ADataBuffer.Events);
			}
			catch
			{
				// A serialization failure is reported only through the false result, and the
				// stream is not flushed.
				return false;
			}
			m_eventsStreamWriter.Flush();
			return true;
		}
	}
}
