namespace EegAnalyzersB
{
    /// <summary>
    /// EDF/EDF+ structure - a per-signal section of the header (256 bytes per signal)
    /// </summary>
    public class EDF_RECORD_HEADER
    {
        /// <summary>
        /// Max length of string for next label. 
        /// BDF/EDF standards declare this value as 16, but we have files with 18
        /// for which first two bytes are 0
        /// </summary>
        private const short EDF_MAX_LABEL_LEN = 16;

        /// <summary>
        /// Calculate size of memory block.
        /// </summary>
        /// <returns>Record size.</returns>
        public int GetSize()
        {
            // Sums the current array lengths. With the default widths this is
            // 16+80+8+8+8+8+8+80+8+32 = 256, the same as Size. Assigning an array of another
            // length to any field (such as an 18-char label) makes GetSize() differ from Size.
            return label.Length + trans_type.Length + phys_unit.Length + phys_min.Length + phys_max.Length + dig_min.Length + dig_max.Length + prefiltr.Length + samples_num.Length + reserved.Length;
        }

        /// <summary>
        /// Gets the header(256 bytes) size.
        /// </summary>
        public static int Size
        {
            get
            {
                // Constant, independent of the array fields. A header with ns signals carries
                // ns*256 bytes of these per-signal sections.
                return 256;
            }
        }

        /// <summary>
        /// Label - identifier of the signal.
        /// </summary>
        public char[] label = new char[EDF_MAX_LABEL_LEN];	// ns*16 - ns labels, 1 per signal, padded with spaces, non-standard ASCII characters replaced with spaces.
        /// <summary>
        /// Transducer type, e.g. ‘AgAgCl electrode’.
        /// </summary>
        public char[] trans_type = new char[80];	// ns*80 - ns transducer type, 1 per signal, padded with spaces, non-standard ASCII characters replaced with spaces. 
        /// <summary>
        /// Physical dimension of the signal values, e.g. ‘uV’, ‘degreeC’
        /// </summary>
        public char[] phys_unit = new char[8];		// ns*8 - ns physical dimension, 1 per signal e.g. "uV" or "degreeC", padded with spaces, non-standard ASCII characters replaced with spaces.
        /// <summary>
        /// Physical signal value corresponding to the Digital minimum
        /// </summary>
        public char[] phys_min = new char[8];		// ns*8 - ns physical minimum, 1 per signal, ASCII floating point number, e.g. "-500", padded with spaces.
        /// <summary>
        /// Physical signal value corresponding to the Digital maximum
        /// </summary>
        public char[] phys_max = new char[8];		// ns*8 - ns physical maximum, 1 per signal, ASCII floating point number, padded with spaces.
        /// <summary>
        /// Device dependent value
        /// </summary>
        public char[] dig_min = new char[8];		// ns*8 - ns digital minimum, 1 per signal, ASCII integer number, e.g. "-2048", padded with spaces.
        /// <summary>
        /// Device dependent value
        /// </summary>
        public char[] dig_max = new char[8];		// ns*8 - ns digital maximum, 1 per signal, ASCII integer number, e.g. "2047", padded with spaces.
        /// <summary>
        /// Filter parameters in ASCII
        /// </summary>
        public char[] prefiltr = new char[80];
        /// <summary>
        /// Number of samples of the signal in one record
        /// </summary>
        public char[] samples_num = new char[8];	// ns*8 - ns (samples per data record), 1 per signal, ASCII integer number, e.g. "300", padded with spaces.
        /// <summary>
        /// Future use - all blanks
        /// </summary>
        public char[] reserved = new char[32];		// ns*32 - ns reserved, 1 per signal, not defined, filled with spaces.
    }
}
