using System;
using System.Globalization;
using System.IO;

namespace EegAnalyzersB
{
    /// <summary>
    /// Record description.
    /// </summary>
    public class EdfRecordDesc
    {
        /// <summary>
        /// ns*16 - ns labels, 1 per signal, padded with spaces, non-standard ASCII characters replaced with spaces.
        /// </summary>
        public string[] label;

        /// <summary>
        /// ns*80 - ns transducer type, 1 per signal, padded with spaces, non-standard ASCII characters replaced with spaces.
        /// </summary>
        public string[] trans_type;

        /// <summary>
        /// ns*8 - ns physical dimension, 1 per signal e.g. "uV" or "degreeC", padded with spaces, non-standard ASCII characters replaced with spaces.
        /// </summary>
        public string[] phys_unit;

        /// <summary>
        /// ns*8 - ns physical minimum, 1 per signal, ASCII floating point number, e.g. "-500", padded with spaces.
        /// </summary>
        public float[] phys_min;

        /// <summary>
        /// ns*8 - ns physical maximum, 1 per signal, ASCII floating point number, padded with spaces.
        /// </summary>
        public float[] phys_max;

        /// <summary>
        /// ns*8 - ns digital minimum, 1 per signal, ASCII integer number, e.g. "-2048", padded with spaces.
        /// </summary>
        public int[] dig_min;

        /// <summary>
        /// ns*8 - ns digital maximum, 1 per signal, ASCII integer number, e.g. "2047", padded with spaces.
        /// </summary>
        public int[] dig_max;

        /// <summary>
        /// ns*80 - ns prefilter specification, 1 per signal, e.g. "LP:  35 Hz", padded with spaces, non-standard ASCII characters replaced with spaces.
        /// </summary>
        public string[] prefiltr;

        /// <summary>
        /// ns*8 - ns (samples per data record), 1 per signal, ASCII integer number, e.g. "300", padded with spaces.
        /// </summary>
        public long[] samples_num;

        /// <summary>
        /// ns*32 - ns reserved, 1 per signal, not defined, filled with spaces.
        /// </summary>
        public string[] reserved;

        /// <summary>
        /// Number of signals in the file.
        /// </summary>
        private int m_ns;

        /// <summary>
        /// Maximal number of samples in the records.
        /// </summary>
        private long m_maxSamplesNum;

        /// <summary>
        /// Signal index for the max number of samples in the records.
        /// </summary>
        private int m_maxSamplesNumCh;

        /// <summary>
        /// Populates structure using data reader.
        /// </summary>
        /// <param name="fileHeader">File header</param>
        /// <param name="rdr">Data reader</param>
        public EdfRecordDesc(EDF_FILE_HEADER fileHeader, BinaryReader rdr)
        {
            int charArraySize;
            char[] bytes;

            EDF_RECORD_HEADER recRec = new EDF_RECORD_HEADER();
            m_ns = fileHeader.getNumberOfSignals();
            
            // read labels
            label = new string[m_ns];
            charArraySize = recRec.label.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                label[i] = (new string(bytes)).Trim();
            }

            // read transducer types
            trans_type = new string[m_ns];
            charArraySize = recRec.trans_type.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                trans_type[i] = (new string(bytes)).Trim();
            }

            // read physical units
            phys_unit = new string[m_ns];
            charArraySize = recRec.phys_unit.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                phys_unit[i] = (new string(bytes)).Trim();
            }

            // read physical min
            phys_min = new float[m_ns]; ;
            charArraySize = recRec.phys_min.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                phys_min[i] = float.Parse(new string(bytes), CultureInfo.InvariantCulture);
            }

            // read physical max
            phys_max = new float[m_ns]; ;
            charArraySize = recRec.phys_max.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                phys_max[i] = float.Parse(new string(bytes), CultureInfo.InvariantCulture);
            }

            // read digital min
            dig_min = new int[m_ns];
            charArraySize = recRec.dig_min.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                dig_min[i] = int.Parse(new string(bytes));
            }
   
            // read digital max
            dig_max = new int[m_ns];
            charArraySize = recRec.dig_max.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                dig_max[i] = int.Parse(new string(bytes));
            }
            
            // read prefiltering parameters
            prefiltr = new string[m_ns];
            charArraySize = recRec.prefiltr.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                prefiltr[i] = (new string(bytes)).Trim();
            }

            // read samples numbers
            samples_num = new long[m_ns];
            charArraySize = recRec.samples_num.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                samples_num[i] = long.Parse(new string(bytes));
            }

            // read reserved
            reserved = new string[m_ns];
            charArraySize = recRec.reserved.Length;
            for (int i = 0; i < m_ns; i++)
            {
                bytes = rdr.ReadChars(charArraySize);
                reserved[i] = (new string(bytes)).Trim();
            }

            // over all channels find the number of samples in the record (because they are variable).
            m_maxSamplesNum = 0;
            m_maxSamplesNumCh = -1;
            for (int ch = 0; ch < m_ns; ch++)
                if (samples_num[ch] > m_maxSamplesNum)
                {
                    m_maxSamplesNum = samples_num[ch];
                    m_maxSamplesNumCh = ch;
                }
        }

        /// <summary>
        /// Gets number of signals.
        /// </summary>
        /// <returns>Number of signals.</returns>
        public int getNS()
        {
            return m_ns;
        }

        /// <summary>
        /// Gets the maximal number of samples per one channel in a single data record.
        /// </summary>
        /// <returns>Max. number of samples in a single data record.</returns>
        public long getMaxSamplesNum()
        {
            return m_maxSamplesNum;
        }

        //
        // Return which channel has max numbers of samples in the record.
        //
        public int getMaxSamplesNumCh()
        {
            return m_maxSamplesNumCh;
        }

        /// <summary>
        /// Gets size in bytes of data record described by this class.
        /// </summary>
        /// <returns>The size in bytes of data record</returns>
        public long getDataRecordSizeByte()
        {
            long result = 0;
            for (int ch = 0; ch < m_ns; ch++)
            {
                result += samples_num[ch];
            }
            return result * 2;
        }
    }
}
