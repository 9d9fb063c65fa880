/*
 * Holds one channel buffer per exam channel, built from the exam's channel list, and forwards
 * incoming scans, resets and analysis-pointer advances to each of them. Incoming samples arrive
 * interleaved by scan and are split out per channel with consecutive exam scan numbers. The
 * constructor also records the first channel running at the EEG sample rate and the largest
 * per-channel size in scans.
 */
namespace EegAnalyzers
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegBuffer
	{
		ExamTechInfo m_examTechInfo;
		ChannelBuffer[] m_channelBuffers;
		int m_nchan;
		ChannelBuffer m_eegChannelBuffer;
		double m_sizeInSec = 10;
		int m_maxSizeOfOneChannelInScans;

		public double SizeInSec { get { return m_sizeInSec; } }
		public int Nchan { get { return m_nchan; } }
		// Data members usefull for derived classes
		public ChannelBuffer[] ChannelBuffers { get { return m_channelBuffers; } }
		public ExamTechInfo ExamTechInfo { get { return m_examTechInfo; } set { m_examTechInfo = value; } }
		public double EegSampleRate { get { return m_examTechInfo.EegSampleRate; } }
		public ChannelBuffer EegChannelBuffer { get { return m_eegChannelBuffer; } }
		public int MaxSizeOfOneChannelInScans { get { return m_maxSizeOfOneChannelInScans; } }

		public EegBuffer(ExamTechInfo examTechInfo, double sizeInSec)
		{
			m_examTechInfo = examTechInfo;
			m_sizeInSec = sizeInSec;
			m_nchan = m_examTechInfo.channels.Length;
			m_channelBuffers = new ChannelBuffer[m_nchan];
			m_eegChannelBuffer = null;
			m_maxSizeOfOneChannelInScans = 0;
			for (int i = 0; i < m_nchan; i++)
			{
				ChannelBuffer channelBuffer = new ChannelBuffer(this, i, m_examTechInfo.channels[i], m_examTechInfo.dataType);
				m_channelBuffers[i] = channelBuffer;
				// The first channel whose sample rate equals the exam EEG rate becomes the EEG
				// channel; later matches are ignored, and it stays null if no channel matches.
				if (m_eegChannelBuffer == null && channelBuffer.SampleRate == m_examTechInfo.EegSampleRate)
				{
					m_eegChannelBuffer = channelBuffer;
				}
				if (channelBuffer.SizeInScans > m_maxSizeOfOneChannelInScans)
				{
					m_maxSizeOfOneChannelInScans = channelBuffer.SizeInScans;
				}
			}
		}
		public void Reset()
		{
			foreach(ChannelBuffer cb in m_channelBuffers)
			{
				cb.Reset();
			}
		}
		public void AddDataScans(float[] dataArray, int numberOfScans,  uint examScanNumber)
		{
			for (int sc = 0; sc < numberOfScans; sc++)
			{
				for (int cidx = 0; cidx < m_nchan; cidx++)
				{
					// Data are scan-major: with 3 channels, scan 1 of channel 2 sits at index 2 +
					// 1*3 = 5 and is stored with exam scan number examScanNumber + 1.
					m_channelBuffers[cidx].AddEegData(dataArray[cidx + sc * m_nchan], examScanNumber + (uint) sc);
				}
			}
		}
		public double GetNewDataAmountSec()
		{
			return m_channelBuffers[0].GetNewDataAmountSec();
		}
		public void IncreaseAnalyzedScanPointer(double seconds)
		{
			foreach(ChannelBuffer channelBuffer in ChannelBuffers)
			{
				channelBuffer.IncreaseAnalyzedScanPointer(seconds);
			}
		}
	}
}
