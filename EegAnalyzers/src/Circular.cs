/*
 * Keeps fixed-size ring buffers of recent samples, where a write pointer wraps modulo the buffer
 * length and reads are indexed relative to that pointer. CircularBuffer holds generic objects for
 * derived classes, whose protected members must follow CreateInstance. ChannelBuffer holds one
 * channel's floats and pairs the write pointer with a second, analysis read pointer, so a reader
 * can consume each newly added sample once, either one at a time or by skipping ahead in seconds.
 */
using System.Runtime.InteropServices;
using EegControls;

namespace EegAnalyzers
{
	[ComVisible(false)]
	public class CircularBuffer
	{
		private object[] m_data;
		private int m_size;
		private int m_dataPointer;

		public int Size => m_size;
		public int DataPointer => m_dataPointer;

		public CircularBuffer(int size)
		{
			CreateInstance(size);
		}
		/// <summary>
		/// Leaves the storage null, so a derived class must call CreateInstance before AddData,
		/// GetData or ResetData.
		/// </summary>
		public CircularBuffer()
		{
		}
		protected void AddData(object data)
		{
			m_data[m_dataPointer]=data;
			m_dataPointer++;
			m_dataPointer%=m_size;
		}
		/// <summary>
		/// The index is relative to the write pointer: 0 is the oldest slot (the next to be
		/// overwritten) and -1 is the newest. Adding m_size keeps negatives down to -m_size
		/// non-negative; with size 4 and pointer 1, GetData(-1) gives (1-1+4)%4 = 0.
		/// </summary>
		protected object GetData(int index)
		{
			index=m_dataPointer+index+m_size;
			index%=m_size;
			return m_data[index];
		}
		protected void ResetData(object objectValue)
		{
			m_dataPointer=0;
			for (int i=0;i<m_size;i++)
				m_data[i]=objectValue;
		}
		protected void CreateInstance(int size)
		{
			m_size=size;
			m_data=new object[size];
			m_dataPointer=0;
		}
	}

	[ComVisible(false)]
	public class ChannelBuffer
	{
		private EegBuffer m_eegBuffer;
		private int m_index;

		private Channel m_channel;
		private double m_sampleRate;
		private string m_dataType;
		private float[]m_eegData;
		private int m_sizeInScans;

		private int m_scanPointer;		// pointer to data in local buffer
		private int m_analyzedScanPointer;	// last Analyzed index in local buffer

		private ulong m_scanPointerExamScan;		// last added data ExamScan
		private bool m_noData;

		public int SizeInScans => m_sizeInScans;
		public int ScanPointer => m_scanPointer;
		public int AnalyzedScanPointer { get { return m_analyzedScanPointer; } set { m_analyzedScanPointer = value; } }

		public Channel Channel => m_channel;
		public ulong ScanTo => m_scanPointerExamScan;
		public ulong ScanFrom => m_scanPointerExamScan - (ulong)m_sizeInScans;
		public double SampleRate => m_sampleRate;

		public ChannelBuffer(EegBuffer		eegBuffer,int index, Channel channel, string dataType)
		{
			m_eegBuffer=eegBuffer;
			m_index=index;
			m_channel=channel;
			m_dataType=dataType;

			// A channel rate of 0 falls back to the exam-wide rate; the capacity is seconds times
			// rate, truncated.
			m_sampleRate=(m_channel.sampleRate==0)?m_eegBuffer.ExamTechInfo.EegSampleRate:m_channel.sampleRate;
			m_sizeInScans=(int)(m_eegBuffer.SizeInSec*m_sampleRate);

			m_scanPointer=0;
			m_analyzedScanPointer=0;

			m_eegData=new float[m_sizeInScans];
			m_scanPointerExamScan = 0;
			m_noData = true;
		}
		public void Reset()
		{
			m_scanPointer=0;
			m_analyzedScanPointer=0;
			for (int i=0;i<SizeInScans;i++)
				m_eegData[i]=0;
			m_scanPointerExamScan = 0;
			m_noData = true;
		}
		public void AddEegData(float data, uint dataExamScan)
		{
			m_eegData[m_scanPointer]=data;
			m_scanPointer++;
			m_scanPointer%=m_sizeInScans;

			// Stores one past the sample's exam scan, so ScanTo is exclusive.
			m_scanPointerExamScan=dataExamScan+1;
			if (m_noData) m_noData = false;
		}
		public float GetEegData(int i)
		{
			int k = m_scanPointer + i + m_sizeInScans;
			k %= m_sizeInScans;
			return m_eegData[k];
		}
		public float GetEegDataForAnalysis(int i)
		{
			int k = m_analyzedScanPointer + i + m_sizeInScans;
			k %= m_sizeInScans;
			return m_eegData[k];
		}
		public double GetNewDataAmountSec()
		{
			// Unread samples between the read and write pointers; size 500, write 10, read 490
			// gives (10-490+500)%500 = 20. Equal pointers read as zero.
			int k = (m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans;
			return k / m_sampleRate;
		}
		public int GetNewDataAmount()
		{
			int k = (m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans;
			return  k;
		}
		public void IncreaseAnalyzedScanPointer(double seconds)
		{
			// Truncates to whole samples: 0.5 s at 256 Hz skips 128.
			m_analyzedScanPointer += (int)(seconds * m_sampleRate);
			m_analyzedScanPointer %= m_sizeInScans;
		}
		public bool GetNextEegData(out float eegData, out ulong eegDataExamScan)
		{
			eegData = 0;
			eegDataExamScan = 0;
			if (m_analyzedScanPointer == m_scanPointer) return false;
			eegData = m_eegData[m_analyzedScanPointer];
			int k = (m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans;
			// Counts back from the exclusive end: if the last sample was scan 99 (stored 100) and
			// 3 are unread, this one is scan 97.
			eegDataExamScan = m_scanPointerExamScan - (ulong)k;
			m_analyzedScanPointer++;
			m_analyzedScanPointer %= m_sizeInScans;
			return true;
		}
	}
}
