using System;
using System.IO;
using System.Linq;

namespace EegAnalyzersB
{
    /// <summary>
    /// Holds EDF/EDF+ file structure fields (256 bytes total)
    /// </summary>
    public class EDF_FILE_HEADER
    {
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_version = new char[8];
        /// <summary>
        /// 80 bytes array.
        /// </summary>
        private char[] m_patient_info = new char[80];
        /// <summary>
        /// 80 bytes array.
        /// </summary>
        private char[] m_rec_id = new char[80];
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_rec_start_date = new char[8];
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_rec_start_time = new char[8];
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_header_len = new char[8];
        /// <summary>
        /// 44 bytes array.
        /// </summary>
        private char[] m_reserved = new char[44];
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_data_rec_num = new char[8];
        /// <summary>
        /// 8 bytes array.
        /// </summary>
        private char[] m_data_rec_dur_sec = new char[8];
        /// <summary>
        /// 4 bytes array.
        /// </summary>
        private char[] m_sig_num = new char[4];

        /// <summary>
        /// Get version string from the header.
        /// </summary>
        /// <returns>Version string</returns>
        public string getVersion()
        {
            return (new string(m_version)).Trim();
        }

        /// <summary>
        /// Get patient info.
        /// </summary>
        /// <returns>Patient info.</returns>
        public string getPatientInfo()
        {
            return (new string(m_patient_info)).Trim();
        }

        /// <summary>
        /// Get recording ID.
        /// </summary>
        /// <returns>Recording ID</returns>
        public string getRecID()
        {
            return (new string(m_rec_id)).Trim();
        }

        /// <summary>
        /// Get recording start date.
        /// </summary>
        /// <returns>Recording start date.</returns>
        public string getRecStartDate()
        {
            return new string(m_rec_start_date);
        }

        /// <summary>
        /// Get recording start time.
        /// </summary>
        /// <returns>Recording start time.</returns>
        public string getRecStartTime()
        {
            return new string(m_rec_start_time);
        }

        /// <summary>
        /// Get the number of bytes in the header (including the header).
        /// </summary>
        /// <returns>Header length.</returns>
        public int getHeaderLen()
        {
            return int.Parse(new string(m_header_len));
        }

        /// <summary>
        /// Get reserved fof future use - Not yet specified.
        /// </summary>
        /// <returns></returns>
        public string getReserved()
        {
            return new string(m_reserved);
        }
        
        /// <summary>
        /// Number of data records.
        /// </summary>
        /// <returns>Number of data records.</returns>
        public int getDataRecNum()
        {
            return int.Parse(new string(m_data_rec_num));
        }

        /// <summary>
        /// Duration of a data records, in seconds.
        /// </summary>
        /// <returns>Duration of a data record.</returns>
        public double getDataRecDurSec()
        {
            return double.Parse(new string(m_data_rec_dur_sec), System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Number of signals (ns) in data records.
        /// </summary>
        /// <returns>Number of sinals</returns>
        public int getNumberOfSignals()
        {
            return int.Parse(new string(m_sig_num));
        }

        /// <summary>
        /// Calculates full header size.
        /// </summary>
        /// <returns>Full header in bytes size.</returns>
        public int GetSize()
        {
            return m_version.Length + m_patient_info.Length + m_rec_id.Length + m_rec_start_date.Length + m_rec_start_time.Length + m_header_len.Length + m_reserved.Length + m_data_rec_num.Length + m_data_rec_dur_sec.Length + m_sig_num.Length;
        }

        /// <summary>
        /// Gets the header(256 bytes) size.
        /// </summary>
        public static int Size
        {
            get
            {
                return 256;
            }
        }

        /// <summary>
        /// Создает объект - загружает заголовок из файла.
        /// </summary>
        /// <param name="rdr">Данные.</param>
        public EDF_FILE_HEADER(BinaryReader rdr)
        {
            m_version = rdr.ReadChars(m_version.Length);
            m_patient_info = rdr.ReadChars(m_patient_info.Length);
            m_rec_id = rdr.ReadChars(m_rec_id.Length);
            m_rec_start_date = rdr.ReadChars(m_rec_start_date.Length);
            m_rec_start_time = rdr.ReadChars(m_rec_start_time.Length);
            m_header_len = rdr.ReadChars(m_header_len.Length);
            m_reserved = rdr.ReadChars(m_reserved.Length);
            m_data_rec_num = rdr.ReadChars(m_data_rec_num.Length);
            m_data_rec_dur_sec = rdr.ReadChars(m_data_rec_dur_sec.Length);
            m_sig_num = rdr.ReadChars(m_sig_num.Length);
        }
    }
}
