/*
 * Keeps a rolling history of per-channel spectra: one CsaChannelBuffer per checked channel, each a
 * circular buffer of float arrays. CsaDataBuffer.AddAnalysisResult takes one matrix whose row i
 * belongs to the i-th checked channel. It cuts each row to the first half of its columns plus one
 * and appends one array to each channel's buffer.
 */
namespace EegAnalyzersB
{
	public class CsaChannelBuffer : CircularBuffer
	{
		private Channel m_channel;

		public Channel Channel
		{
			get
			{
				return m_channel;
			}
		}

		public CsaChannelBuffer( Channel channel, int size ) : base ( size )
		{
			m_channel = channel;
		}

		public void AddAnalysisResult( float[] analysisResult )
		{
			AddData( analysisResult );
		}

		/// <summary>
		/// The cast expects every stored item to be a float array, which is all AddAnalysisResult
		/// adds.
		/// </summary>
		public float[] GetPowerSpectrum( int index )
		{
			return (float[])GetData( index );
		}
	}

	public class CsaDataBuffer
	{
		private CsaChannelBuffer[] m_csaChannelBuffers;
		private FenreLin.BData.DataBuffer m_eegBuffer;
		private int m_numberOfPointsInAnalysisResult;

		public CsaChannelBuffer[] CsaChannelBuffers
		{
			get
			{
				return m_csaChannelBuffers;
			}
		}

		public int NumberOfChannels
		{
			get
			{
				return m_csaChannelBuffers.Length;
			}
		}

		public int NumberOfPointsInAnalysisResult
		{
			get
			{
				return m_numberOfPointsInAnalysisResult;
			}
		}

		public CsaDataBuffer( FenreLin.BData.DataBuffer eegBuffer, ExamTechInfo examTechInfo, int size )
		{
			m_eegBuffer = eegBuffer;
			int numberOfChecked = examTechInfo.chChecked.Length;
			m_csaChannelBuffers = new CsaChannelBuffer[numberOfChecked];

			for( int i=0; i< NumberOfChannels; i++)
			{
				int checked_i = examTechInfo.chChecked[i];
				// chChecked holds indices into examTechInfo.channels, so buffer i follows the i-th
				// checked channel, not channel i; every buffer gets the same capacity.
				m_csaChannelBuffers[i] = new CsaChannelBuffer( examTechInfo.channels[checked_i], size );
			}
		}

		public void AddAnalysisResult( CsaDataMatrix csaEegMatrix )
		{
			// Half the column count plus one, e.g. 256 columns give 129 points; it is recomputed
			// on every call and is 0 before the first.
			m_numberOfPointsInAnalysisResult = (csaEegMatrix.NumberOfColumns >> 1) + 1;
			for( int i=0; i<NumberOfChannels; i++ )
			{
				float[] data = new float[ m_numberOfPointsInAnalysisResult ];
				// Bin 0 is always stored as zero; only columns 1 up to the point count come from
				// the matrix.
				data[ 0 ] = 0.0f;
				for( int j=1; j<m_numberOfPointsInAnalysisResult; j++ )
				{
					data[ j ] = csaEegMatrix.GetData( i, j );
				}
				m_csaChannelBuffers[i].AddAnalysisResult( data );
			}
		}
	}
}
