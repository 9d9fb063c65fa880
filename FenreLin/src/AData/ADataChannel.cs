/*
 * Keeps one channel's samples in a fixed-size ring array whose length comes from the owning
 * buffer's scan count. AddData writes at the acquisition pointer and advances it, and
 * GetNextReviewData reads at the review pointer and advances it until the two pointers meet. Both
 * pointers wrap modulo Size. The stored exam scan number lets any position be turned back into a
 * scan number by counting back from the newest sample.
 */
using System;

namespace FenreLin.AData
{
	/// <summary>
	/// The class stores and manages data for a single AData channel
	/// </summary>
	public class ADataChannel
	{
		private ADataBuffer m_ADataBuffer;

		private int m_Index;

		private ADataChannelInfo m_ChannelInfo;
		private Array m_DataArray;

		private long m_AcqPointer;
		private long m_ReviewPointer;
		/// <summary>
		/// Holds one more than the exam scan of the newest sample, so it matches the slot the
		/// acquisition pointer now points to.
		/// </summary>
		private ulong m_ExamScan;

		private bool m_noData;
		private bool m_Overrun;
		
		#region Member Properties
		public long Size { get { return m_ADataBuffer.SizeInScans; } }
		public long AcqPointer { get { return m_AcqPointer; } }
		public long ReviewPointer { get { return m_ReviewPointer; } set { m_ReviewPointer = value; } }
		/// <summary>
		/// Counts back from the acquisition pointer, with Size added so the difference stays
		/// non-negative before the modulo: with Size 100, acquisition 5, review 95 and m_ExamScan
		/// 1000, the distance is (5-95+100)%100 = 10, giving scan 990.
		/// </summary>
		public ulong ExamScanOfReviewPointer { get { return (m_ExamScan - (ulong)((m_AcqPointer - m_ReviewPointer + Size) % Size)); } }
		public ADataChannelInfo ChannelInfo { get { return m_ChannelInfo; } }
		public double SampleRate { get { return m_ChannelInfo.SampleRate; } }
		public bool Overrun { get { return m_Overrun; } set { m_Overrun = value; } }
		public int Index { get { return m_Index; } }
		#endregion

		public ADataChannel(ADataBuffer aDataBuffer, int index, ADataChannelInfo channelInfo)
		{
			m_ADataBuffer = aDataBuffer;
			m_Index = index;
			m_ChannelInfo = channelInfo;
			m_AcqPointer = 0;
			m_ReviewPointer = 0;
			// The array's element type comes from the channel info, so values passed to AddData
			// must be assignable to it or SetValue throws.
			m_DataArray = Array.CreateInstance(m_ChannelInfo.ElementType, Size);
			m_ExamScan = 0;
			m_noData = true;
			m_Overrun = false;
		}

		public void Reset()
		{
			m_AcqPointer = 0;
			m_ReviewPointer = 0;

			for ( int i = 0; i < Size; i++ )
			{
				m_DataArray.SetValue((object)0, i);
			}

			m_ExamScan = 0;
			m_noData = true;
			m_Overrun = false;
		}

		public void AddData(Object data, ulong examScan)
		{
			m_DataArray.SetValue(data, m_AcqPointer);

			m_AcqPointer++;
			m_AcqPointer %= Size;

			// Equal pointers after advancing mean the writer has lapped the reader, and the unread
			// count now reads as zero. The Overrun flag stays set until it is cleared through the
			// property or by Reset.
			if ( m_AcqPointer == m_ReviewPointer )
			{
				m_Overrun = true;
				m_ADataBuffer.ChannelOverrun(m_Index);
			}
			
			m_ExamScan = examScan + 1;

			if ( m_noData ) m_noData = false;
		}

		public Object GetData(long i)
		{

			// The offset i is relative to the acquisition pointer, so -1 is the newest sample.
			// Adding Size lets offsets down to -Size wrap correctly.
			long index = m_AcqPointer + i + Size;
			index %= Size;
			return m_DataArray.GetValue(index);
		}

		public Object GetDataForReview(long i)
		{
		
			// The offset is relative to the review pointer, so 0 is the next unreviewed sample.
			long index = m_ReviewPointer + i + Size;
			index %= Size;
			return m_DataArray.GetValue(index);
		}

		public double GetNonReviewedDataAmountSec()
		{
			return ((m_AcqPointer - m_ReviewPointer + Size) % Size) / SampleRate;
		}

		public void IncreaseReviewPointer(double seconds)
		{
			// The scan count is truncated: 0.25 s at 1000 Hz advances 250 scans. The modulo only
			// keeps the pointer inside the array.
			m_ReviewPointer += (int)(seconds * SampleRate);
			m_ReviewPointer %= Size;
		}

		public void IncreaseReviewPointer(int scans)
		{
			m_ReviewPointer += scans;
			m_ReviewPointer %= Size;
		}

		public bool GetNextReviewData(out object data, out ulong examScan)
		{
			data = (object)0;
			examScan = 0;

			// When nothing is unread, this returns false with data 0 and examScan 0.
			if ( m_ReviewPointer == m_AcqPointer ) return false;
			
			data = m_DataArray.GetValue(m_ReviewPointer);
			
			// The scan number is derived the same way as in ExamScanOfReviewPointer, before the
			// pointer moves.
			long sizeBeforePointer = (m_AcqPointer - m_ReviewPointer + Size) % Size;
			examScan = m_ExamScan - (ulong)sizeBeforePointer;

			m_ReviewPointer++;
			m_ReviewPointer %= Size;

			return true;
		}
	}
}
