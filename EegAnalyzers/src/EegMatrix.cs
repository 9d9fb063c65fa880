using System.Collections;
using System.Runtime.InteropServices;

using FenreLin.AData;

namespace EegAnalyzers
{
	/// <summary>
	/// Matrix of EEG data extracted per channel from the data buffer.
	/// </summary>
	[ComVisible(false)]
	public class EegMatrix
	{
		#region Parts

		//EEG data buffer.
		protected ADataBuffer m_eegBuffer;

		//set of read EEG data.
		protected float[][] m_eegData;
		
		//number of channels.
		protected int m_nrow;
		
		//number of points.
		protected int m_ncol;
		
		//each channel moving average.
		protected int[] m_movingAvg;
		
		//step before n-th is equal npointro*each channel moving average;
		protected float[] m_timeSteps;

		//calculated step for each new EEG reading.
		protected double m_extractStepSec;

		#endregion

		#region Acceccors

		/// <summary>
		/// Gets or sets _extractStepSec used for EegMatrix in Eeg_analyze in order to run in cycle.
		/// </summary>
		public double ExtractStepSec
		{
			get { return m_extractStepSec; }
			set { m_extractStepSec = value; }
		}
		/// <summary>
		/// Gets number of columns int matrix, which was last time defined on SetSize function. 
		/// </summary>
		public int NumberOfColumns 
		{
			get { return m_ncol; } 
		}

		/// <summary>
		/// Gets number of rows int matrix, which was last time defined on SetSize function. 
		/// </summary>
		public int NumberOfRows
		{
			get { return m_nrow; }
		}
		#endregion

		#region Constructor, destructor and public functions

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegBuffer">Instance of ADataBuffer.</param>
		public EegMatrix(ADataBuffer eegBuffer)
		{
			this.m_eegBuffer = eegBuffer; 
		}

		/// <summary>
		/// Gets data on [row][col].
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		/// <returns>Data</returns>
		public float GetData(int row, int col)
		{
			return this.m_eegData[row][col];
		}

		/// <summary>
		/// Creates all arrays with new sizes nchan rows and npoints columns.
		/// </summary>
		/// <param name="nchan">New number of all channels.</param>
		/// <param name="npoints">New number of all points.</param>
		/// <returns>1 on succes or 0 when _eegBuffer is null.</returns>
		public int SetSize(int nchan, int npoints)
		{
			if (this.m_eegBuffer == null)
				return 0;

			this.m_nrow = nchan;
			this.m_ncol = npoints;				 
			
			{
				this.m_eegData = new float[this.m_nrow][];
				for (int i = 0; i < this.m_nrow; i++)
					this.m_eegData[i] = new float[this.m_ncol];
			} 

			this.m_movingAvg =  new int[nchan];
			this.m_timeSteps = new float[nchan];
			
			return 1;
		}

		/// <summary>
		/// Extracts the next block of averaged EEG data from each channel and advances the review pointers.
		/// </summary>
		/// <returns>1 allways.</returns>
		public int ExtractNextEeg()
		{

			for (int i=0; i < this.m_nrow; i++)
			{
				// Row i is assumed to match channel i of the buffer, so SetSize must not use more
				// rows than the buffer has channels.
				ADataChannel adataChannel =		((ADataChannel) ((ArrayList) this.m_eegBuffer.ADataChannels)[i]);
				double			unitsPerBit =	adataChannel.ChannelInfo.UnitsPerBit;		
				
				//51200usec = 25600usec+25600usec
				long			smpBlockSize = (int) (adataChannel.SampleRate * this.m_extractStepSec);
				// The window ends one step past the review pointer and covers m_ncol averaged
				// points of m_movingAvg samples each. It is then made relative to the acquisition
				// pointer.
				long			rptr = adataChannel.ReviewPointer + smpBlockSize - this.m_ncol * m_movingAvg[i];
				long			rOffset = adataChannel.AcqPointer;
				
				rptr -= rOffset;

				for (int j = 0; j < this.m_ncol; j++)
				{
					float sum = 0;
					// m_movingAvg is zero after SetSize; if it stays zero, the division below
					// gives NaN.
					for (int k = 0; k < m_movingAvg[i]; k++) 
					{
						sum += (float)adataChannel.GetData( rptr );
						rptr++;
					}

					this.m_eegData[i][j] = (float)(sum / this.m_movingAvg[i] * unitsPerBit);
				}
			}

			//increase read pointers
			foreach(ADataChannel adataChannel in this.m_eegBuffer.Channels)
				adataChannel.IncreaseReviewPointer(m_extractStepSec);

			return 1;
		}

		/// <summary>
		/// Replaces the data of each channel by its power spectrum.
		/// </summary>
		/// <returns>1 allways.</returns>
		public int CalculatePowerSpectrum()
		{
			// Each row's length must be a power of two and at least 4 for the FFT code.
			foreach (float[] data in this.m_eegData)
				EegMath.PowerSpectrum(data);
			
			return 1;
		}

		#endregion
		
	} // end of class EegMatrix
}
