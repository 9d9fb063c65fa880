/*
 * Keeps a fixed-size ring of objects whose write position wraps to zero; derived classes must call
 * CreateInstance, or use the sized constructor, before AddData, GetData or ResetData.
 */
namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CircularBuffer
	{
		private object[] m_data;
		private int m_size;
		private int m_dataPointer;

		public int Size
		{
			get {return m_size;}
		}

		public int DataPointer
		{
			get {return m_dataPointer;}
		}
		
		public CircularBuffer(int size)
		{ 
			CreateInstance(size);
		}

		public CircularBuffer()
		{ 
		}

		protected void AddData(object data)
		{
			m_data[m_dataPointer] = data;
			m_dataPointer += 1;
			m_dataPointer %= m_size;
		}

		protected object GetData(int index)
		{
			// Offsets count from the write position: with size 4 and pointer 1, index -1 gives
			// slot 0, the newest entry, and index 0 gives the oldest.
			index = m_dataPointer + index + m_size;
			index %= m_size;
			return m_data[index];
		}

		protected void ResetData(object objectValue)
		{
			m_dataPointer = 0;
			for (int i = 0; i < m_size; i++)
			{
				m_data[i] = objectValue;
			}		
		}

		protected void CreateInstance(int size)
		{
			m_size = size;
			m_data = new object[size];
			m_dataPointer = 0;
		}
	}
}
