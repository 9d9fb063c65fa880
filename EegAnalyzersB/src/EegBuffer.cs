/*
 * Keeps a fixed-length ring buffer of recent samples for each channel, sized in seconds and
 * converted to scans with each channel's own sample rate, or the exam's rate when a channel
 * reports zero. EegBuffer builds one ChannelBuffer per channel, splits incoming interleaved scan
 * blocks into them, and records the first channel running at the exam rate and the largest buffer
 * length. Each ChannelBuffer holds two indices into its array: the write pointer moved by
 * AddEegData and the analysis pointer that consumers move by scans or seconds. The distance
 * between the two is the unread data, and once a buffer fills, older samples are overwritten.
 */
namespace EegAnalyzersB {
    using System;

    using System.Runtime.InteropServices;

    [ComVisibleAttribute(false)]
    public class ChannelBuffer {
        private EegBuffer m_eegBuffer;
        private int m_index;
        private Channel m_channel;
        private double m_sampleRate;
        private String m_dataType;
        private float[] m_eegData;
        private int m_sizeInScans;
        /// <summary>
        /// Next slot to write; once the buffer has wrapped it is also the oldest sample.
        /// </summary>
        private int m_scanPointer;

        /// <summary>
        /// Read position for analysis; when it equals m_scanPointer there is no unread data.
        /// </summary>
        private int m_analyzedScanPointer;
        /// <summary>
        /// Exam scan number one past the last written sample, so ScanTo is exclusive.
        /// </summary>
        private ulong m_scanPointerExamScan;
        private bool m_noData;

        public int SizeInScans {
            get {
                return m_sizeInScans;
            }
        }

        public int ScanPointer {
            get {
                return m_scanPointer;
            }
        }

        public int AnalyzedScanPointer {
            get {
                return m_analyzedScanPointer;
            }
            set {
                m_analyzedScanPointer = value;
            }
        }

        public Channel Channel {
            get {
                return m_channel;
            }
        }

        public ulong ScanTo {
            get {
                return m_scanPointerExamScan;
            }
        }

        public ulong ScanFrom {
            get {
                // For example, ScanTo 3000 with a 2560-scan buffer gives 440.
                return m_scanPointerExamScan - (ulong)m_sizeInScans;
            }
        }

        public double SampleRate {
            get {
                return m_sampleRate;
            }
        }

        public ChannelBuffer(EegBuffer eegBuffer, int index, Channel channel, String dataType) {
            m_eegBuffer = eegBuffer;
            m_index = index;
            m_channel = channel;
            m_dataType = dataType;
            // A zero channel rate means the channel runs at the exam rate.
            m_sampleRate = m_channel.sampleRate == 0 ? m_eegBuffer.ExamTechInfo.sampleRate : m_channel.sampleRate;
            // Ceiling rounds a fractional length up, e.g. 0.3 s at 256 Hz is 76.8, giving 77
            // scans.
            m_sizeInScans = (int)Math.Ceiling(m_eegBuffer.SizeInSec * m_sampleRate);
            m_scanPointer = 0;
            m_analyzedScanPointer = 0;
            m_eegData = new float[m_sizeInScans];
            m_scanPointerExamScan = 0;
            m_noData = true;
        }

        public void Reset() {
            m_scanPointer = 0;
            m_analyzedScanPointer = 0;
            for (int i = 0; i < this.SizeInScans; ++i) {
                m_eegData[i] = 0;
            }
            m_scanPointerExamScan = 0;
            m_noData = true;
        }

        public void AddEegData(float data, uint dataExamScan) {
            m_eegData[m_scanPointer] = data;
            m_scanPointer += 1;
            // Wraps the write pointer, e.g. with 2560 scans, 2559 + 1 becomes 0.
            m_scanPointer %= m_sizeInScans;
            m_scanPointerExamScan = dataExamScan + 1;
            if (m_noData) {
                m_noData = false;
            }
        }

        public float GetEegData(int i) {
            // i is relative to the write pointer and adding the size keeps the index non-negative
            // for i down to minus the size, so i = -1 is the newest sample and i = 0 the oldest
            // slot.
            int index = (int)(m_scanPointer + i + m_sizeInScans);
            index %= m_sizeInScans;
            return m_eegData[index]; 
        }

        /// <summary>
        /// 0 index is the point at the AnalyzedScanPointer, in (i/m_sampleRate) sec from it
        /// </summary>
        public float GetEegDataForAnalysis(int i) {
            // Same offset rule as GetEegData, but measured from the analysis pointer.
            int index = (int)(m_analyzedScanPointer + i + m_sizeInScans);
            index %= m_sizeInScans;
            return m_eegData[index];
        }

        /// <summary>
        /// amount of new data in the buffer after the AnalyzedScanPointer
        /// </summary>
        public double GetNewDataAmountSec() {
            // Distance from the analysis pointer to the write pointer, modulo the size; with 2560
            // scans, write at 10 and analysis at 2550 gives 20 scans. A writer that has gone a
            // full buffer ahead reads as zero.
            return ((m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans) / m_sampleRate;
        }

        /// <summary>
        /// amount of new data in the buffer after the AnalyzedScanPointer
        /// </summary>
        public int GetNewDataAmount() {
            return (int)((m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans);
        }

        /// <summary>
        /// increase by seconds
        /// </summary>
        public void IncreaseAnalyzedScanPointer(double seconds) {
            // Seconds are rounded up to whole scans, e.g. 0.5 s at 255 Hz is 127.5, giving 128.
            m_analyzedScanPointer += (int)Math.Ceiling(seconds * m_sampleRate);
            m_analyzedScanPointer %= m_sizeInScans;
        }

        /// <summary>
        /// AnalyzedScanPointer moves by one scan
        /// </summary>
        /// <returns>false if no new data from AnalyzedScanPointer ie they are equal</returns>
        public bool GetNextEegData(out float eegData, out ulong eegDataExamScan) {            
            eegData = 0;
            eegDataExamScan = 0;
            if (m_analyzedScanPointer == m_scanPointer) {
                return false;
            }
            eegData = m_eegData[m_analyzedScanPointer];
            // The sample at the analysis pointer lies diff scans before ScanTo, e.g. ScanTo 1000
            // and diff 3 gives exam scan 997.
            int diff = (int)((m_scanPointer - m_analyzedScanPointer + m_sizeInScans) % m_sizeInScans);
            eegDataExamScan = m_scanPointerExamScan - (ulong)diff;
            m_analyzedScanPointer += 1;
            m_analyzedScanPointer %= m_sizeInScans;
            return true;
        }
    }

    [ComVisibleAttribute(false)]
    public class EegBuffer {
        private ExamTechInfo m_examTechInfo;
        /// <summary>
        /// Default only; the constructor always overwrites it.
        /// </summary>
        private double m_sizeInSec = 10;
        private ChannelBuffer[] m_channelBuffers;
        private int m_nchan;

        /// <summary>
        /// First channel whose rate equals the exam rate, or null if none does.
        /// </summary>
        private ChannelBuffer m_eegChannelBuffer;
        
        /// <summary>
        /// maximum amount of scans in all channels
        /// typically the eeg channel, but can be any other as well
        /// Used for creating signal arrays
        /// </summary>
        private int m_maxSizeOfOneChannelInScans;

        public double SizeInSec {
            get {
                return m_sizeInSec;
            }
        }

        public int Nchan {
            get {
                return m_nchan;
            }
        }

        public ChannelBuffer[] ChannelBuffers {
            get {
                return m_channelBuffers;
            }
        }

        public ExamTechInfo ExamTechInfo {
            get {
                return m_examTechInfo;
            }
            set {
                m_examTechInfo = value;
            }
        }

        public double EegSampleRate {
            get {
                return m_examTechInfo.sampleRate;
            }
        }

        public ChannelBuffer EegChannelBuffer {
            get {
                return m_eegChannelBuffer;
            }
        }

        public int MaxSizeOfOneChannelInScans {
            get {
                return m_maxSizeOfOneChannelInScans;
            }
        }

        public EegBuffer(ExamTechInfo examTechInfo, double sizeInSec) {
            m_examTechInfo = examTechInfo;
            m_sizeInSec = sizeInSec;
            m_nchan = m_examTechInfo.channels.Length;
            m_channelBuffers = new ChannelBuffer[m_nchan];
            m_eegChannelBuffer = null;
            m_maxSizeOfOneChannelInScans = 0;
            for (int ich = 0; ich < m_nchan; ++ich) {
                ChannelBuffer channelBuffer = new ChannelBuffer(this, ich, m_examTechInfo.channels[ich], m_examTechInfo.dataType);
                m_channelBuffers[ich] = channelBuffer;
                // Exact double comparison; channels that reported zero took the exam rate, so they
                // match.
                if (m_eegChannelBuffer == null && channelBuffer.SampleRate == m_examTechInfo.sampleRate) {
                    m_eegChannelBuffer = channelBuffer;
                }
                if (channelBuffer.SizeInScans > m_maxSizeOfOneChannelInScans) {
                    m_maxSizeOfOneChannelInScans = channelBuffer.SizeInScans;
                }
            }
        }
        
        public void Reset() {
            foreach (ChannelBuffer channelBuffer in m_channelBuffers) {
                channelBuffer.Reset();
            }
        }

        public void AddDataScans(float[] dataArray, int numberOfScans, uint examScanNumber) {
            for (int j = 0; j < numberOfScans; ++j) {
                for (int i = 0; i < m_nchan; ++i) {
                    // Data is interleaved by scan: channel i of scan j is at i + j * m_nchan, e.g.
                    // with 3 channels, scan 2 channel 1 is index 7, and each sample is tagged
                    // examScanNumber + j.
                    m_channelBuffers[i].AddEegData(dataArray[i + j * m_nchan], examScanNumber + (uint)(j));
                }
            }
        }

        public double GetNewDataAmountSec() {
            // Only channel 0 is measured; channels with other rates can hold different amounts.
            return m_channelBuffers[0].GetNewDataAmountSec(); 
        }

        public void IncreaseAnalyzedScanPointer(double seconds) {
            foreach (ChannelBuffer channelBuffer in this.ChannelBuffers) {
                // Each channel converts the seconds with its own rate, so the scan steps differ
                // between channels.
                channelBuffer.IncreaseAnalyzedScanPointer(seconds);
            }
        }
    }
}
