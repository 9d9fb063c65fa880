/*
 * Describes a visible window onto an ADataBuffer as a width in scans and a start offset within the
 * buffer's span. Helpers convert that window to seconds, a zoom factor and date-times through the
 * buffer's clock. The constructor registers itself as the buffer's view and starts by showing the
 * whole buffer from offset 0. Setting Zoom recomputes the width and pins the window to the
 * buffer's newest end.
 */
#region Using Directives

using System;
using System.Collections;
using System.Windows.Forms;

#endregion

namespace FenreLin.AData
{
	public class ADataView
	{
		public ADataGraph ADataGraph
		{
			get
			{
				return m_ADataGraph;
			}
			set
			{
				m_ADataGraph = value;
			}
		}
		
		public ADataBuffer ADataBuffer
		{
			get
			{
				return m_ADataBuffer;
			}
		}

		public long SizeInScans
		{
			get
			{
				return m_SizeInScans;
			}
		}

		public double SampleRate
		{
			get
			{
				return m_ADataBuffer.Clock.MasterSampleRate;
			}
		}
		public double SizeInSec
		{
			get
			{
				return SizeInScans / SampleRate;
			}
		}
		public int FromScan
		{
			get
			{
				return m_FromScan;
			}
			set
			{
				m_FromScan = value;
			}
		}
		
		public ADataChannel[] Channels
		{
			get
			{
				return (ADataChannel[])(m_Channels.ToArray(typeof(ADataChannel)));
			}
		}
		
		public DateTime DateTimeFrom
		{
			get
			{
				// How many scans back from the newest one the window starts. For example, a
				// 1000-scan buffer with FromScan 200 gives 800.
				long lastScan = m_ADataBuffer.SizeInScans - m_FromScan;
				ulong scan;
				
				// When at least that many scans have been acquired, the start is a valid unsigned
				// scan. Otherwise the signed overload receives a negative scan that lies before
				// the exam start.
				if(m_ADataBuffer.ExamScan >= (ulong)lastScan)
				{
					scan = m_ADataBuffer.ExamScan - (ulong)lastScan;
					return m_ADataBuffer.Clock.GetDateTime(scan);
				}
				long sscan = (long)m_ADataBuffer.ExamScan - lastScan;
				return m_ADataBuffer.Clock.GetDateTime(sscan);
			}
		}
		public DateTime DateTimeTo
		{
			get
			{
				ulong scan; 
				// The window end is ExamScan minus the buffer size plus FromScan plus SizeInScans.
				// The unsigned branch is taken only when that sum is not negative.
				if(m_ADataBuffer.ExamScan + (ulong)m_FromScan + (ulong)m_SizeInScans >= (ulong)m_ADataBuffer.SizeInScans)
				{
					scan = (ulong)m_ADataBuffer.ExamScan - 
						(ulong)m_ADataBuffer.SizeInScans + 
						(ulong)m_FromScan + (ulong)m_SizeInScans;
					return m_ADataBuffer.Clock.GetDateTime(scan);
				}
				long sscan = (long)m_ADataBuffer.ExamScan - m_ADataBuffer.SizeInScans + m_FromScan + m_SizeInScans;
				return m_ADataBuffer.Clock.GetDateTime(sscan);
			}
		}
		
		public double Zoom
		{
			get
			{
				if(m_ADataBuffer != null)
				{
					// Buffer size divided by window size. A 1000-scan buffer shown 250 scans wide
					// gives 4.
					return (double)m_ADataBuffer.SizeInScans / m_SizeInScans;	
				}
				return 1;
			}
			set
			{
				if(m_ADataBuffer == null)
				{
					return;
				}
				// Width is clamped to the range 2 to buffer size, then the window is placed
				// against the buffer's end. Zoom 4 on 1000 scans gives width 250 and FromScan 750.
				m_SizeInScans = (int)(m_ADataBuffer.SizeInScans / value);
				if(m_SizeInScans < 2)
				{
					m_SizeInScans = 2;
				}
				if(m_SizeInScans > m_ADataBuffer.SizeInScans)
				{
					m_SizeInScans = m_ADataBuffer.SizeInScans;
				}
				m_FromScan = (int)(m_ADataBuffer.SizeInScans - m_SizeInScans);
			}
		}
		
		private ADataGraph m_ADataGraph;		
		private ADataBuffer m_ADataBuffer;
		private int m_FromScan;	
		private long m_SizeInScans;
		private ArrayList m_Channels;
		
		public ADataView(ADataBuffer aDataBuffer)
		{
			m_ADataBuffer = aDataBuffer;
			m_ADataBuffer.ADataView = this;
			m_Channels = new ArrayList();
			m_Channels.AddRange(m_ADataBuffer.Channels);
			m_FromScan = 0;
			// The initial width covers the whole buffer duration, which is zoom 1.
			m_SizeInScans = (long)(m_ADataBuffer.SizeInSec * m_ADataBuffer.Clock.MasterSampleRate);
		}
	}
}
