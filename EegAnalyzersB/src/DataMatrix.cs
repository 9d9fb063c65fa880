/*
 * Converts raw samples held in a DataBuffer into a rows-by-columns float matrix, one row per
 * selected channel, scaled to physical units by each channel's UnitsPerBit. Callers feed samples
 * through the AddData overloads and call SetSize to allocate the matrix. They then call
 * ExtractNextDataAverage or ExtractNextDataResample to fill it from the latest step of data, after
 * which each channel's review pointer moves forward by ExtractStepSec. CalculatePowerSpectrum then
 * passes each row to EegMath.PowerSpectrum.
 */
using FenreLin.BData;

namespace EegAnalyzersB {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DataMatrix {
		protected DataBuffer m_dataBuffer;
		/// <summary>
		/// Jagged array indexed [row][col]; it is null until SetSize runs, so GetData, GetRowData
		/// and both extract methods need SetSize first.
		/// </summary>
		protected float[][] m_data;
		protected int m_nrow;
		protected int m_ncol;
		/// <summary>
		/// Per-row count of samples averaged into each column by ExtractNextDataAverage; SetSize
		/// allocates it zero-filled.
		/// </summary>
		protected int[] m_movingAvg;
		protected float[] m_timeSteps;
		protected double m_extractStepSec;

        public DataChannels DataChannels {
			get { return m_dataBuffer.DataChannels; }
		}

        public double ExtractStepSec {
			get { return m_extractStepSec; }
			set { m_extractStepSec = value; }
		}

        public int NumberOfColumns {
			get { return m_ncol; }
		}

        public int NumberOfRows {
			get { return m_nrow; }
		}

        public DataMatrix(DataBuffer dataBuffer) {
			m_dataBuffer = dataBuffer;
		}

        public DataMatrix(string name, string unitName, double sizeInUnits, DataChannelInfo[] dataChannelInfos) {
			m_dataBuffer = new DataBuffer(name, unitName, sizeInUnits, dataChannelInfos, true);
		}

        #region AddData
		public void AddData(object[] oneDataEpoch, long numberOfScans) {
			m_dataBuffer.AddData(oneDataEpoch , numberOfScans);
		}

        public void AddData(double[] oneDataEpoch, long numberOfScans) {
			m_dataBuffer.AddData(oneDataEpoch , numberOfScans);
		}

        public void AddData(float[] oneDataEpoch, long numberOfScans) {
			m_dataBuffer.AddData(oneDataEpoch , numberOfScans);
		}

        public void AddData(int[] oneDataEpoch, long numberOfScans) {
			m_dataBuffer.AddData(oneDataEpoch , numberOfScans);
		}
        #endregion

        #region GetNonReviewedDataAmountUnits
        public double GetNonReviewedDataAmountUnits() {
			return m_dataBuffer.GetNonReviewedDataAmountUnits();
		}
		#endregion

        #region GetData
        public float GetData(int row, int col) {
			return m_data[row][col];
		}

        /// <summary>
        /// Returns the row array itself, not a copy, so writes by the caller change the matrix.
        /// </summary>
        public float[] GetRowData(int row) {
			return m_data[row];
		}
		#endregion

        #region SetSize
		/// <summary>
		/// Returns 0 without allocating when no buffer is attached, 1 otherwise; each call replaces
		/// the matrix and the per-row arrays.
		/// </summary>
		public int SetSize(int nchan, int npoints) {
			if (m_dataBuffer == null) return 0;

			m_nrow = nchan;
			m_ncol = npoints;

            m_data = new float[m_nrow][];
            for (int i = 0; i < m_nrow; i++) {
				m_data[i] = new float[m_ncol];
			}

			m_movingAvg = new int[m_nrow];

			m_timeSteps = new float[m_nrow];
			return 1;

		}
        #endregion

        #region ExtractNextDataAverage
        public int ExtractNextDataAverage() {
            // Rows map to selected channels by position, so m_nrow must not exceed the number of
            // selected channels.
            DataChannel [] dataChannels = m_dataBuffer.DataChannels.GetAllSelected().ToArray();

			for (int row = 0; row < m_nrow; row++) {
				DataChannel dataChannel = dataChannels[row];
				double unitsPerBit = dataChannel.ChannelInfo.UnitsPerBit;
                // Starts one step back: with SampleRate 256 and ExtractStepSec 1.0 this is -256, a
                // negative index that the loop below walks up toward 0.
                long dataIndex = - (long) (dataChannel.SampleRate * m_extractStepSec);

                for (int col = 0; col < m_ncol; col++) {
					float sum = 0;
                    // dataIndex is not reset per column, so columns consume consecutive windows:
                    // with a start of -256 and an average count of 4, column 0 sums -256..-253 and
                    // column 1 sums -252..-249, and once the index reaches 0 later columns add
                    // nothing.
                    for (int i = 0; i < m_movingAvg[row] && dataIndex < 0; dataIndex++, i++) {
						sum += (float) dataChannel.GetData( dataIndex);
					}
					// Divides by the full count, not by how many samples were actually summed,
					// then converts to units.
					m_data[row][col] = (float) (sum/(m_movingAvg[row])*unitsPerBit);
				}
			}

            DataChannels dataChannels2 = m_dataBuffer.DataChannels;
            foreach (DataChannel dataChannel in dataChannels2) {
                // Advances all channels, selected or not, so the next call reads the following
                // step.
                dataChannel.IncreaseReviewPointer(m_extractStepSec);
            }

			return 1;
		}
		#endregion

        #region ExtractNextDataResample
        public int ExtractNextDataResample() {
            DataChannel[] dataChannels = m_dataBuffer.DataChannels.GetAllSelected().ToArray();

			for (int row = 0; row < m_nrow; row++) {
				DataChannel dataChannel = dataChannels[row];
				double unitsPerBit = dataChannel.ChannelInfo.UnitsPerBit;
                // Number of samples in one step, e.g. 256 * 0.5 = 128.
                long dataIndex = (long)(dataChannel.SampleRate * m_extractStepSec);

                for (int col = 0; col < m_ncol; col++) {
                    // Spreads the columns evenly over the step with integer division: with 128
                    // samples and 64 columns, column c reads offset 2c, so index - dataIndex runs
                    // from -128 to -2.
                    long index = col * dataIndex / m_ncol;
                    m_data[row][col] = (float)((float)dataChannel.GetData(index - dataIndex) * unitsPerBit);
				}
			}

            DataChannels dataChannels2 = m_dataBuffer.DataChannels;
            foreach (DataChannel dataChannel in dataChannels2) {
                dataChannel.IncreaseReviewPointer(m_extractStepSec);
            }

			return 1;
		}
		#endregion

        #region CalculatePowerSpectrum
        public int CalculatePowerSpectrum(bool suppress0Hz) {
            foreach (float[] row in m_data) {
			    EegMath.PowerSpectrum(row);

                // Zeroes element 0 of each row after the spectrum call when suppress0Hz is set.
                if (suppress0Hz)
                    row[0] = 0;
            }
            return 1;
		}
        #endregion
    }
}
