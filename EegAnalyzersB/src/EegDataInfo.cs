/*
 * Holds the description of one EEG recording and turns its raw samples into microvolt values. It
 * keeps the channel layout and scaling, patient and exam details, a montage table, an event list
 * and a clock. Several static methods each build an instance from a different source: a format
 * reader, a pipe-delimited export file, a reporting plugin, or a pipe-delimited string. ParseEvent
 * reads event lines; when it finds a montage it replaces MontageTable, which then changes
 * LabelsOut, NChanRemontaged and the arithmetic in ApplyMontage. Many virtual members return
 * neutral defaults (no slices, not live, zero counts) for format-specific subclasses to override.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FenreLin.AData;
using EegAnalyzersB.Interfaces;

namespace EegAnalyzersB
{
	/// <summary>
	/// Instances start with a non-null Exception, so Valid is false until a format reader or caller
	/// clears it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegDataInfo
	{
		public EegDataInfo()
		{
		}


		/// <summary>
		/// Number of stored channels; SampleLength multiplies it by two bytes per value, so offset
		/// and length arithmetic assumes 16-bit samples.
		/// </summary>
		public uint NChan;
		public string[] Labels;
		/// <summary>
		/// Per-channel scale factors indexed like Labels; GetChannelInfos falls back to element 0
		/// when the array is shorter than the label list.
		/// </summary>
		public double[] UvPerBit;
		public double[] UvCal;
		public double[] UvOffset;
		/// <summary>
		/// Subtracted from each raw unsigned word in WordToUV before scaling; zero means the word
		/// is taken as a signed 16-bit value directly.
		/// </summary>
		public int ZeroOffset;
		/// <summary>
		/// Byte position where sample data starts; DataLengthScans subtracts it from the file size
		/// before dividing by SampleLength.
		/// </summary>
		public ulong DataOffset;
		public double Rate;

		public string FileFormat = "";
		/// <summary>
		/// Divides Rate in ScansPerEpoch; a value of zero would make that division produce infinity
		/// or NaN before the cast.
		/// </summary>
		public short EpochsPerSecond = 1;

		public string Comment = "";
		public string PatientName = "";
		public string PatientId = "";
		public string PatientDob = "";
		public string Sex = "";
		public string Examiner = "";
		public string Date = "";
		public string Time = "";
		public string Eeg_number = "";               // EEG Exam number
		public string Technician_name = "";
		public string Last_meal = "";
		public string Last_sleep = "";
		public string Patient_state = "";            // awake/asleep etc.
		public string Activations = "";
		public string Sedation = "";
		public string Impressions = "";
		public string Summary = "";
		public string Age = "";
		public string Medications = "";
		public string History = "";
		public string Medical_record_number = "";
		public string Location = "";
		public string Referring_physician = "";
		public string Technical = "";
		public string Indication = "";
		public string Alertness = "";
		public string Protocol = "";

		private string m_filePath = "";
		private string m_headerPath = "";
		/// <summary>
		/// MinValue marks "not yet captured"; IsGrowing compares the file's current write time
		/// against this stored value.
		/// </summary>
		private System.DateTime m_lastWriteTime = System.DateTime.MinValue;
		private ulong m_headerLength;
		private MontageTable m_montageTable;
		private int m_sliceIndex;
		private ADataClock m_Clock = new ADataClock();
		private ADataEvents m_Events = new ADataEvents();

		/// <summary>
		/// Builds one channel descriptor per label, taken from LabelsOut when remontaged is true
		/// and from Labels otherwise, each selected and typed as float. A null label array yields
		/// an empty array.
		/// </summary>
		public ADataChannelInfo[] GetChannelInfos(Boolean remontaged)
		{
			// to get the montaged, remontaged or edited channel info.
			string[] labels = remontaged ? LabelsOut : Labels;
			int nChan = labels != null ? labels.Length : 0;
			ADataChannelInfo[] channelInfos = new ADataChannelInfo[nChan];
			for(short i = 0; i < nChan; i++)
			{
				string label = labels[i];
				// Montage labels can outnumber the scale entries, so channels past the end of
				// UvPerBit reuse the first channel's scale.
				double uvPerBit = i < UvPerBit.Length ? UvPerBit[i] : UvPerBit[0];
				ADataChannelInfo channelInfo = new ADataChannelInfo(label, Rate, "", uvPerBit, typeof(float));
				channelInfo.Selected = true;
				channelInfos[i] = channelInfo;
			}
			return channelInfos;
		}

		/// <summary>
		/// Scans per epoch truncated to a whole number: Rate 256 with 1 epoch per second gives 256;
		/// Rate 250 with 4 gives 62.5, cast down to 62.
		/// </summary>
		public uint ScansPerEpoch
		{
			get
			{
				return (uint)(this.Rate / this.EpochsPerSecond);
			}
		}

		private BinaryReader m_dataReader;
		public BinaryReader DataReader
		{
			get { return m_dataReader; }
			set { m_dataReader = value; }
		}

		public int SliceIndex
		{
			get { return m_sliceIndex; }
			set { m_sliceIndex = value; }
		}

		/// <summary>
		/// Zero when no montage is loaded; LabelsOut and ApplyMontage read the montage table only
		/// when it is non-null.
		/// </summary>
		public virtual uint NChanRemontaged
		{
			get
			{
				if (m_montageTable == null) return 0;
				return (uint)m_montageTable.NChan;
			}
		}

		public MontageTable MontageTable
		{
			get { return m_montageTable; }
			set { m_montageTable = value; }
		}

		/// <summary>
		/// Without a montage this returns the same Labels array. With one, each output label joins
		/// the positive input label with the negative one, e.g. Pos=Fp1 and Neg=F3 gives "Fp1-F3",
		/// and a negative Neg index gives "Fp1-Ref".
		/// </summary>
		public string[] LabelsOut
		{
			get
			{
				if (m_montageTable == null)
				{
					//
					// unmontaged output
					//
					return Labels;
				}
				//
				// remontaged output
				//
				string[] labelsOut = new string[NChanRemontaged];
				for (int i = 0; i < NChanRemontaged; i++)
				{
					// Pos and Neg are indexes into Labels, so the montage must have been built
					// against the current label list.
					string label = Labels[m_montageTable.Channels[i].Pos];
					int iNeg = m_montageTable.Channels[i].Neg;
					if (iNeg < 0)
					{
						label = label + "-Ref";
					}
					else
					{
						label = label + "-" + Labels[iNeg];
					}
					labelsOut[i] = label;
				}
				return labelsOut;
			}
		}

		/// <summary>
		/// Setting a new path clears the live-tracking state so that length and write-time values
		/// from the previous file are not reused.
		/// </summary>
		public string FilePath
		{
			get { return m_filePath; }
			set 
			{ 
				m_filePath = value; 
				ResetLive();
			}
		}

		public string HeaderPath
		{
			get { return m_headerPath; }
			set { m_headerPath = value; }
		}

		public ulong HeaderLength
		{
			get { return m_headerLength; }
			set { m_headerLength = value; }
		}

		public System.DateTime LastWriteTime
		{
			get { return m_lastWriteTime; }
			set { m_lastWriteTime = value; }
		}

		/// <summary>
		/// Reports true when the file's write time differs from the value stored by
		/// ResetLastWriteTime, so the stored value must be captured first; a missing file reports
		/// false.
		/// </summary>
		public bool IsGrowing()
		{
			if (!System.IO.File.Exists(m_filePath))
				return false; // can't tell if it is growing, since it doesn't exist anymore

			System.DateTime lwtNow = System.IO.File.GetLastWriteTime(m_filePath);
			return (lwtNow != m_lastWriteTime);
		}

		/// <summary>
		/// Captures the current write time as the baseline for IsGrowing, or MinValue when no path
		/// has been set.
		/// </summary>
		public void ResetLastWriteTime()
		{
			if ("" != m_filePath)
				m_lastWriteTime = System.IO.File.GetLastWriteTime(m_filePath);
			else
				m_lastWriteTime = System.DateTime.MinValue;
		}

        /// <summary>
        /// Writes the length field directly instead of through FileLength, so no seek is done on
        /// DataReader, which may not be set yet.
        /// </summary>
        public void ResetLive()
		{
            m_fileLength = 0;
            m_lastWriteTime = System.DateTime.MinValue;
		}

        /// <summary>
        /// Fills sampleOut with one microvolt value per output channel, so sampleOut must already
        /// be sized to that channel count and any supplied filter array must be at least as long.
        /// Filters are stateful per channel, which means samples must be passed in time order. It
        /// always returns true.
        /// </summary>
        public bool ApplyMontage(ushort[] sampleIn, bool bReferential, LoFilter[] loFilters, Butter2Pole[] hiFilters, NotchFilter[] notchFilters, ref double[] sampleOut, ref string[] labelsOut)
		{
			for (int i = 0; i < sampleOut.Length; i++)
			{
				double uV = 0;
                // Referential output converts input channel i straight to microvolts and ignores
                // any montage; labelsOut is reassigned on every iteration but always to the same
                // array.
                if (m_montageTable == null || bReferential)
				{
					ushort w = sampleIn[i];
					uV = WordToUV(w, ZeroOffset, UvPerBit[i], UvCal == null ? 1 : UvCal[i], UvOffset == null ? 0 : UvOffset[i]);
					labelsOut = Labels;
				}
				//
				// In a montaged file perform montaging
				//
				else
				{
					// A montage channel is a weighted difference: Pos 50 µV × PosFactor 1 minus
					// Neg 20 µV × NegFactor 1 gives 30 µV; with a negative Neg index only the
					// positive term remains.
					int iPos = m_montageTable.Channels[i].Pos;
					double uVPos = WordToUV(sampleIn[iPos], ZeroOffset, UvPerBit[iPos], UvCal == null ? 1 : UvCal[iPos], UvOffset == null ? 0 : UvOffset[iPos]);
					uVPos = uVPos * m_montageTable.Channels[i].PosFactor;
					double uVNeg = 0;
					int iNeg = m_montageTable.Channels[i].Neg;
					if (iNeg >= 0)
					{
						uVNeg = WordToUV(sampleIn[iNeg], ZeroOffset, UvPerBit[iNeg], UvCal == null ? 1 : UvCal[iNeg], UvOffset == null ? 0 : UvOffset[iNeg]);
						uVNeg = uVNeg * m_montageTable.Channels[i].NegFactor;
					}
					uV = uVPos - uVNeg;
					labelsOut = LabelsOut;
				}
                // Filters run in a fixed order (low, high, then notch), and a null array skips
                // that stage for every channel.
                uV = (loFilters != null) ? loFilters[i].Apply(uV) : uV;
				uV = (hiFilters != null) ? hiFilters[i].Apply(uV) : uV;
				uV = (notchFilters != null) ? notchFilters[i].Apply(uV) : uV;
				sampleOut[i] = uV;
			}
			return true;
		}

		/// <summary>
		/// True only after Exception has been set to null; the default exception object makes a
		/// fresh instance invalid.
		/// </summary>
		public bool Valid
		{
			get { return m_Exception == null; }
		}

		public FenreLin.AData.ADataEvents Events { get { return m_Events; } }
		public FenreLin.AData.ADataClock Clock { get { return m_Clock; } }

        /// <summary>
        /// Combines the Date and Time text and parses it with current culture rules; any parse
        /// failure yields MinValue. The setter writes both fields back in current-culture
        /// short-date and long-time form.
        /// </summary>
        public System.DateTime BeginDateTime
        {
            get
            {
                try
                {
                    return DateTime.Parse(this.Date + " " + this.Time);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                this.Date = value.ToShortDateString();
                this.Time = value.ToLongTimeString();
            }
        }


        protected int m_ErrorMessageLevel;
		/// <summary>
		/// Default error that keeps Valid false until a reader replaces it with null.
		/// </summary>
		protected System.Exception m_Exception = new System.Exception("Format not supported.");
		public System.Exception Exception { get { return m_Exception; } set { m_Exception = value; } }

        /// <summary>
        /// Setting the length also seeks DataReader's stream to that byte position, so DataReader
        /// must be assigned before this setter is used.
        /// </summary>
        public virtual ulong FileLength { get { return m_fileLength; } set {m_fileLength = value; this.DataReader.BaseStream.Seek((long)value, SeekOrigin.Begin);} }
        private ulong m_fileLength = 0;

        /// <summary>
        /// Counts whole scans after the header: with 19 channels SampleLength is 38, so a
        /// 39,000-byte file with DataOffset 1,000 holds 38,000 / 38 = 1,000 scans.
        /// </summary>
        public virtual ulong DataLengthScans(string inputFilePath)
        {
            System.IO.FileInfo fi = new FileInfo(inputFilePath);
            ulong len = ((ulong)fi.Length - this.DataOffset);
            return len / this.SampleLength;
        }

        /// <summary>
        /// Base defaults describe a single, static, error-free file; subclasses for live or
        /// multi-slice formats override these hooks.
        /// </summary>
        public virtual bool IsLive()
        {
            return false;
        }
        public virtual bool HasErrors()
        {
            return false;
        }

        public virtual bool HasMoreSlices()
        {
            return false;
        }
        public virtual bool SwitchToNextSlice()
        {
            return false;
        }

        /// <summary>
        /// With one slice, the only slice name is the data file's own name without its directory.
        /// </summary>
        public virtual string[] GetAllSliceNames()
        {
            string[] names = new string[1];
            names[0] = System.IO.Path.GetFileName(this.m_filePath);
            return names;
        }

        /// <summary>
        /// Looks for the .rev event file beside the data file, the same file ReadDoctorComments
        /// opens, and returns its name alone or an empty array.
        /// </summary>
        public virtual string[] GetAllExamAuxFileNames()
        {
            string x = System.IO.Path.ChangeExtension(this.FilePath, ".rev");
            if (System.IO.File.Exists(x))
            {
                string[] names = new string[1];
                names[0] = System.IO.Path.GetFileName(x);
                return names;
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Two bytes per channel per scan; GetDataOffset and DataLengthScans both depend on this
        /// size.
        /// </summary>
        public virtual ulong SampleLength
        {
            get
            {	// For full scans of the intended number of samples in a single slice.
                return this.NChan * 2;
            }
        }
		/// <summary>
		/// Converts the start time to a scan number on the clock, adds the data length in scans,
		/// and converts back. Any exception, including overflow near the end of the DateTime range,
		/// yields MaxValue.
		/// </summary>
		public virtual System.DateTime EndDateTime
		{
			get
			{
				try
				{
					return this.Clock.ScanToDateTime(this.Clock.DateTimeToScan(this.BeginDateTime) + (long)this.DataLengthScans(FilePath));
				}
				catch // probably overflowed
				{
					return DateTime.MaxValue;
				}
			}
		}

		public virtual ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
			return 0;
		}
		public virtual ulong GetSamplesCountToGo(ref ulong fileStreamLength)
		{
			return 0;
		}

		public virtual ushort ReadDataPoint() { return 0;}

		public virtual bool ReplacePatientInfo(string propName, string propValue) { return false; }

		public virtual System.Exception CorrectMpegFileEvents(string oldRoot, string newRoot) { return null; }

		/// <summary>
		/// Tricky calculation to return the position in bytes in the data file, given the length of the data and the
		/// number of sample sets to go.  The ulong arguments dataLength and samplesCountToGo make it immune to
		/// numerical overflow in files nearing 2 GB in size.
		/// </summary>
		public virtual ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
		{
			// Counts back from the end of the data: dataLength 38,000 with 100 scans to go at 38
			// bytes each gives 38,000 − 3,800 = 34,200.
			return dataLength - (samplesCountToGo * this.SampleLength);
		}

		/// <summary>
		/// Exact, case-sensitive match on stored labels; returns the first matching index, or -1
		/// when there is no match or no labels.
		/// </summary>
		public virtual int GetChannelIndexByName(string chName)
		{
			if (Labels == null)
				return -1;
			for (int i = 0; i < Labels.Length; i++)
			{
				if (Labels[i] == chName)
				{
					return (i);
				}
			}
			return -1;
		}

		/// <summary>
		/// Base formats share one rate for all channels, so the index is ignored.
		/// </summary>
		public virtual double GetSampleRateForChannel(int srcChannelIndex) { return Rate; }

		/// <summary>
		/// separator is an option needed by birtest and eeg100-2.  it gets ignored by eeg10x and eeg12x.
		/// </summary>
		public virtual bool ParseEvent(string eventSeparator, ref string strBuffer, ref StreamReader sr, ref double evTime, ref ulong evScan, ref string evType, ref string evBody, ref string evText, ref string[] evChannels)
		{
			// Reaching the separator line itself means no event is pending, so it returns false
			// before any output is cleared.
			if ((null != eventSeparator) && (strBuffer == eventSeparator)) return false;

			// Outputs are reset before parsing so that a false return never carries values from
			// the previous event.
			evTime = 0; evScan = 0; evType = ""; evText = ""; evBody = ""; evChannels = null;
			int idx = -1;

			int nextSubstrStart = 0;
			// A line needs at least two tab-terminated fields: time in seconds, then scan number.
			// For example "12.5\t3000\t0\ttext" gives evTime 12.5, evScan 3000, type "0" and text
			// "text".
			int nextSubstrEnd = strBuffer.IndexOf('\t', nextSubstrStart);
			if (nextSubstrEnd == -1) return false;
			string timeString = strBuffer.Substring(0, nextSubstrEnd - nextSubstrStart);
			if (timeString == "DELETED")
				return false;
			try { evTime = double.Parse(timeString); }
			catch { return false; }

			// A scan number that is negative or not an integer makes ulong.Parse throw, and the
			// event is rejected.
			nextSubstrStart = nextSubstrEnd + 1;
			nextSubstrEnd = strBuffer.IndexOf('\t', nextSubstrStart);
			if (nextSubstrEnd == -1) return false;
			try { evScan = ulong.Parse(strBuffer.Substring(nextSubstrStart, nextSubstrEnd - nextSubstrStart)); }
			catch { return false; }

			// If they ain't using tabs

			nextSubstrStart = nextSubstrEnd + 1;
			// After the scan field, the type ends at a tab if there is one, otherwise at the first
			// space; with neither, the rest of the line is the type and the text stays empty.
			nextSubstrEnd = strBuffer.IndexOf('\t', nextSubstrStart);
			if (nextSubstrEnd != -1)
			{ // they are using tabs (autosplit text files or asuquest)
				evType = strBuffer.Substring(nextSubstrStart, nextSubstrEnd - nextSubstrStart);
				nextSubstrStart = nextSubstrEnd + 1;
				evText = strBuffer.Substring(nextSubstrStart);
			}
			else
			{ // not using tabs
				nextSubstrEnd = strBuffer.IndexOf(' ', nextSubstrStart);
				if (nextSubstrEnd != -1)
				{
					evType = strBuffer.Substring(nextSubstrStart, nextSubstrEnd - nextSubstrStart);
					nextSubstrStart = nextSubstrEnd + 1;
					evText = strBuffer.Substring(nextSubstrStart);
				}
				else
				{
					evType = strBuffer.Substring(nextSubstrStart); // type is a single word
				}
			}
			
			// Types that return inside the switch do not skip ahead to the separator. Only the
			// cases that break, and unrecognized types, fall through to the loop below that
			// consumes lines up to the separator.
			switch (evType)
			{
				case "0":	// doctor comment - with CRLF    0	31039	0	*doc comment...*
					evType = "Doctor_Comment";
					return true;

				// Time-break events register a new (scan, time) pair on the clock, which later
				// conversions between scans and times depend on.
				case "1":	// time offset definition - with CRLF	1	90640798	89880876	Sample: 12:42.5
					TimeSpan sampleTableTime = TimeSpan.MinValue;
					// The first eight characters are removed as the prefix, so "Sample: " is
					// expected at the start of the text.
					if (evText.IndexOf("Sample: ", System.StringComparison.OrdinalIgnoreCase) != -1)
					{
						string evBodyTimeString = evText;
						evBodyTimeString = evBodyTimeString.Remove(0, "Sample: ".Length);

						try
						{
							// A colon means an hours:minutes:seconds string: "00:01:30" parses to
							// 90 seconds and evBody becomes "90"; any other text is kept as given.
							if (evBodyTimeString.IndexOf(":") != -1) // this is and eeg10x-created hh:mm:ss time string
							{
								sampleTableTime = TimeSpan.Parse(evBodyTimeString);
								evBody = sampleTableTime.TotalSeconds.ToString();
							}
							else // this is an eeg200-3-created seconds string
							{
								evBody = evBodyTimeString;
							}
						}
						catch
						{
							evBody = evBodyTimeString;
						}
					}
					else
					{
						// Without a "Sample:" text the offset is derived instead: event time minus
						// the elapsed seconds the clock already gives for this scan, and the text
						// is rebuilt in the same "Sample: " form.
						evBody = (evTime - this.Clock.GetElapsedSecondsWithBreaks((Int64)evScan)).ToString(); // warning... can't do this reliably till all the time breaks are already recorded..
						evText = "Sample: " + evBody;
					}
					evType = "TimeBreak";
					// The break is added after evBody is computed, so the elapsed-time lookup
					// above does not yet include this break.
					this.Clock.AddTimeBreak((Int64)evScan, evTime);	// This is an important function. Tell clock live acquired time data
					return true;

				// A segment becomes a time break only when the clock judges that the time at this
				// scan departs from its current mapping.
				case "6":	// segment - with CRLF
					if (this.Clock.IsItTimeBreak((Int64)evScan, evTime))
					{
						this.Clock.AddTimeBreak((Int64)evScan, evTime);	// This is an important function. Tell clock live acquired time data
					}
					evType = "Segment";
					return true;

				// A montage event is followed by its channel lines in the same stream; "Lines:N"
				// in the text gives how many lines to read, and text after the number makes the
				// parse fail and rejects the event.
				case "7":	// montage - with a CRLF at the end		
					idx = evText.IndexOf("Lines:", System.StringComparison.OrdinalIgnoreCase);

					int numLines = -1;
					if (idx != -1)
					{
						try
						{
							// int.Parse accepts surrounding whitespace, so "Lines: 20" gives 20.
							numLines = int.Parse(evText.Substring(idx + "Lines:".Length));
						}
						catch 
						{ 
							return false;
						}
					}

					//
					// With multiple lines
					//
					if (numLines > 1)
					{
						// Only counts above one rebuild the montage; otherwise the event is
						// reported but MontageTable stays as it was.
						ArrayList	channelDescriptions = new ArrayList();
						int i = 0;
						int idxComma = -1;
						string ccPosLabel = "";
						string ccNegLabel = "";
						int ccPosIndex = -1;

						// Reads further lines from the caller's reader, so the caller's next
						// ReadLine continues after the montage block.
						while ((strBuffer = sr.ReadLine()) != null)
						{
							i++;

							// ACC, AVG: and GAP: lines count toward the line total but add no
							// channel, so the table can hold fewer channels than N.
							if (strBuffer.StartsWith("ACC"))
							{
								if (i < numLines) continue;
								else break;
							}
							else if (strBuffer.StartsWith("AVG:"))
							{
								if (i < numLines) continue;
								else break;
							}
							else if (strBuffer.StartsWith("GAP:"))
							{
								if (i < numLines) continue;
								else break;
							}

							idxComma = strBuffer.IndexOf(',');
							if (idxComma == -1) break;

							// The dash is searched only before the first comma, so a dash in a
							// later field does not split the label.
							idx = strBuffer.IndexOf('-', 0, idxComma);
							ChannelDescription cd = new ChannelDescription();

							// "Fp1-F3,..." gives Pos = index of Fp1 and Neg = index of F3 in
							// Labels; a label not found in Labels leaves that field at the default
							// set by ChannelDescription.
							if (idx != -1)
							{ // a dash was found, parse into double diffs
								ccPosLabel = strBuffer.Substring(0, idx);
								ccPosIndex = EegAnalyzer.GetIndex(ccPosLabel, this.Labels);
								if (ccPosIndex != -1) cd.Pos = ccPosIndex;
								idxComma = strBuffer.IndexOf(',', idx);
								if (idxComma != -1)
								{
									ccNegLabel = strBuffer.Substring(idx + 1, idxComma - idx - 1);
									ccPosIndex = EegAnalyzer.GetIndex(ccNegLabel, this.Labels);
									if (ccPosIndex != -1) cd.Neg = ccPosIndex;
								}
								else
								{
									cd.Neg = -1;
								}
							}
							else
							{ // no neg
								// A line without a dash is a single-electrode channel taken
								// against the reference (Neg -1).
								idxComma = strBuffer.IndexOf(',');
								if (idxComma == -1) break;
								ccPosLabel = strBuffer.Substring(0, idxComma);
								ccPosIndex = EegAnalyzer.GetIndex(ccPosLabel, this.Labels);
								if (ccPosIndex != -1) cd.Pos = ccPosIndex;
								cd.Neg = -1;
							}
							channelDescriptions.Add(cd);
							// Reading stops after N lines counting skipped ones, or at end of
							// stream, or at the first line with no comma.
							if (i >= numLines) break;
						}
						// Replacing the table changes LabelsOut, NChanRemontaged and ApplyMontage
						// for all later reads.
						this.MontageTable = new MontageTable((ChannelDescription[])channelDescriptions.ToArray(typeof(ChannelDescription)));
					}
					evType = "Montage";
					return true;

				case "3":	// Seizure - with a CRLF at the end		
					evType = "Seizure";
					return true;
				case "31":	// PersystBurst - with a CRLF at the end		
					evType = "PersystBurst";
					return true;

				case "4":	// PatientEvent - with a CRLF at the end		
					evType = "PatientEvent";
					return true;

				case "11":	// sensitivity change... with a CRLF at the end
					evType = "Sensitivity";
					return true;

				case "14":	// Channel comment - with CRLF 14	17536857	17536857	TECHNICAL,Seizure (detection method at start of comment)
					// The channel name is the text before the first comma: "TECHNICAL,Seizure"
					// gives channel "TECHNICAL" and text "Seizure in channel: TECHNICAL".
					idx = evText.IndexOf(",Seizure", System.StringComparison.OrdinalIgnoreCase);
					if (-1 != idx)
					{
						string e = evText;
						idx = e.IndexOf(",");
						if (-1 != idx)
						{
							e = e.Substring(0, idx);
							evChannels = new string[1] { e };
							evText = "Seizure in channel: " + e;
						}
						else
						{
							evText = "Seizure";
						} 
            
						evType = "Seizure";
					}
					return true;

				// Returning false makes callers such as ReadDoctorComments drop these events; the
				// type is still written for the two save markers.
				case "EEGSCREENSIZE":
				{
					return false;
				}
				case "26":	// save MPEG start
				{
					evType = "MpegStart";
					return false;
				}
				case "27":	// save MPEG end
				{
					evType = "MpegEnd";
					return false;
				}

				// Checks in order for seizure, patient-event and corrupted-data text; a comment
				// matching none of them stays a ChannelComment with its text unchanged.
				case "CHANNEL_COMMENT":
				{
					evType = "ChannelComment";
					// With "Channel:C3;Text:Seizure" the channel is the text after "Channel:" up
					// to the first semicolon, giving "C3".
					idx = evText.IndexOf("Text:Seizure", System.StringComparison.OrdinalIgnoreCase);
					if (-1 != idx)
					{
						idx = evText.IndexOf("Channel:", System.StringComparison.OrdinalIgnoreCase);
						if (-1 != idx)
						{
							string e = evText.Substring(idx + "Channel:".Length);
							idx = e.IndexOf(";");
							if (-1 != idx)
							{
								e = e.Substring(0, idx);
							} 
							evChannels = new string[1] { e };
							evText = "Seizure in channel: " + e;
						}
						else
						{
							evText = "Seizure";
						} 
            
						evType = "Seizure";
						return true;
					}
					idx = evText.IndexOf("Text:Patient Event", System.StringComparison.OrdinalIgnoreCase);
					if (-1 != idx)
					{
						evText = "Patient Event";
						evType = "PatientEvent";
						return true;
					}
					idx = evText.IndexOf("Text:Corrupted Data", System.StringComparison.OrdinalIgnoreCase);
					if (-1 != idx)
					{
						evText = "Corrupted Data";
						evType = "CorruptedData";
						return true;
					}
					return true;
				}
                // These cases only rename the type and then break, so the separator loop below
                // runs for them.
                case "DETECTOR_EVENT":
                    {
                        evType = "DetectorEvent";
                        break;
                    }

                case "32": // "Spike (Stellate)"
                    evType = "SpikeStellate";
                    break;
                case "33": // "Seizure (Stellate)"
                    evType = "SeizureStellate";
                    break;
                case "78": // "Seizure Newborn (Stellate)"
                    evType = "SeizureNewbornStellate";
                    break;
                case "79": // "Spike Montage (Stellate)"
                    evType = "SpikeMontageStellate";
                    break;
                case "80": // "Seizure Montage (Stellate)"
                    evType = "SeizureMontageStellate";
                    break;

			}

			// Skips any remaining lines of this event up to and including the separator, or to end
			// of stream.
			if (null != eventSeparator)
			{
				while ((strBuffer = sr.ReadLine()) != null)
				{
					if (strBuffer == eventSeparator)
						break;
				}
			}

			return (true);
		}

		/// <summary>
		/// Reads the .rev file that sits beside the data file and returns its accepted events
		/// sorted, with times converted through examClock. A missing or unopenable file returns
		/// null with the reason in exception.
		/// </summary>
		public virtual ADataEvents ReadDoctorComments(string inputFilePath, ADataClock examClock, out System.Exception exception)
		{
			// Same name and folder as the data file with the extension swapped, matching
			// GetAllExamAuxFileNames.
			string inputEventFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(inputFilePath), System.IO.Path.GetFileNameWithoutExtension(inputFilePath) + ".rev");
			
			string msg;
			if (!File.Exists(inputEventFilePath))
			{
				msg = "File '" + inputEventFilePath + "' does not exist.";
				exception = new Exception(msg);
				return null;
			} // else exists

         System.IO.FileStream file = null;

         try
         {
            // ReadWrite sharing lets the file be opened even while another process still has it
            // open for writing.
            file = new FileStream(inputEventFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); 
			}
			catch (System.Exception ex)
			{
				msg = "Cannot open file '" + inputEventFilePath + "'.\n\n" + ex.Message;
				exception = new System.Exception(msg);
				return null;
			}

			ADataEvents rtn = new ADataEvents();

			exception = null;
			string strBuffer = "";
			StreamReader sr = new StreamReader(file);

			double evTime = 0;
			UInt64 evScan = 0;
			string evType = "";
			string evBody = "";
			string evText = "";
			string[] evChannels = null;

			while ((strBuffer = sr.ReadLine()) != null)
			{
				// Each ParseEvent call may read extra lines from sr (montage blocks, lines up to
				// the separator), so this loop only sees lines not already consumed.
				if (this.ParseEvent("<event separator>", ref strBuffer, ref sr, ref evTime, ref evScan, ref evType, ref evBody, ref evText, ref evChannels))
				{
					// A parsed event with an empty type is recorded as a doctor comment.
					if (evType == "")
					{
						evType = "Doctor_Comment";
					}
					ADataEvent de = new ADataEvent(examClock.GetDateTime(evTime), evType, evChannels, "EEG exam", evText);
					de.body = evBody;
					rtn.AddEvent(de);
				}
			}
			sr.Close();
			file.Close();

			// Events are sorted after loading because the file order is not relied on.
			rtn.EventList.Sort();
			return rtn;
		}

		/// <summary>
		/// Tries each format reader in a fixed order and returns the first non-null result; ex is
		/// passed by reference to each, so after a total failure it holds what the last reader left
		/// there, and the result is null.
		/// </summary>
		public static EegDataInfo GetEegDataInfoFromExamFile(string inputFilePath, ref System.Exception ex)
		{
			// Exam files are not required. They add patient context data for historical and legacy formats.
			EegDataInfo rtn = null;
			// Cleared here so that an error from an earlier call does not survive into this one.
			ex = null;	// this isn't cumulative.. it has to outlast the call.

			// Order matters: a file that more than one reader accepts is claimed by whichever
			// comes first.
			rtn = FormatSELRIVIA.GetEegDataInfo(inputFilePath, ref ex);
			if (rtn != null)
			{
				return (rtn);
			}
            System.GC.Collect(); // needed to avoid 413 errors that show up randomly or repeatable

            rtn = FormatTUFF.GetEegDataInfo(inputFilePath, ref ex);
            if (rtn != null)
            {
                return (rtn);
            }
            System.GC.Collect(); // needed to avoid 413 errors that show up randomly or repeatable

            rtn = FormatBMSI.GetEegDataInfo(inputFilePath, ref ex);
            if (rtn != null)
            {
                return (rtn);
            }
            System.GC.Collect(); // needed to avoid 413 errors that show up randomly or repeatable

            rtn = FormatEDF.GetEegDataInfo(inputFilePath, ref ex);
            if (rtn != null)
            {
                return (rtn);
            }
            System.GC.Collect(); // needed to avoid 413 errors that show up randomly or repeatable

            rtn = FormatNK.GetEegDataInfo(inputFilePath, ref ex);
            if (rtn != null)
            {
                return (rtn);
            }
            System.GC.Collect(); // needed to avoid 413 errors that show up randomly or repeatable

            return rtn;
		}

		// Interprocess.. ephemeral outside database ansd app launcher start versions of exam meta data.

		public static EegDataInfo GetEegDataInfoFromApplicationExport(string exportFilePath, ref System.Exception exception)
		{
			// Returned even when the export line is short, so callers get a partially filled
			// object rather than null.
			EegDataInfo rtn = new EegDataInfo();

			exception = null;
			StreamReader sr;
			string msg;
			try
			{
            // A failure to open shows an error dialog and returns null with the exception set.
            FileStream fs = File.OpenRead(exportFilePath);
				sr = new StreamReader(fs, Encoding.ASCII);
			}
			catch (System.Exception ex)
			{
				exception = ex;
				msg = "Can't read exam information from exam export file:\n\n" + exportFilePath + "\n\nCheck Import settings in Default Setting section of Options.";
				MessageBox.Show(msg, "Can't import information from exam", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			// Only the first line is used; it holds pipe-terminated fields in a fixed order and
			// parsing stops at the first missing bar.
			sr.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
			string strBuffer = sr.ReadLine();
			sr.Close();
			if (strBuffer == null) return (rtn);

			int bar;
			// Field order: first name, last name, age, birth date, sex, record number, patient id,
			// EEG number, location, date, referring physician, technical, sedation, activations,
			// indication, alertness, protocol, history, medications.
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			string firstName = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			string lastName = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			// "Smith" and "Ann" give "Smith, Ann"; an empty last name leaves only the first name,
			// and an empty first name only the last.
			rtn.PatientName = lastName != "" ? (firstName != "" ? (lastName + ", " + firstName) : lastName): firstName;
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Age = strBuffer.Substring(0, bar);
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.PatientDob = strBuffer.Substring(0, bar);
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Sex = strBuffer.Substring(0, bar);
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Medical_record_number = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.PatientId = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Eeg_number = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Location = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Date = strBuffer.Substring(0, bar);
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Referring_physician = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Technical = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Sedation = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Activations = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Indication = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Alertness = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Protocol = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.History = strBuffer.Substring(0, bar).Trim().Replace("\n", " ");
			strBuffer = strBuffer.Substring(bar + 1);
			bar = strBuffer.IndexOf("|");
			if (-1 == bar) return (rtn);
			rtn.Medications = strBuffer.Substring(0, bar).Trim();
			strBuffer = strBuffer.Substring(bar + 1);
			// Time is never set here, so the clock start comes from the Date text alone, or
			// MinValue if that does not parse.
			rtn.Clock.StartDateTime = rtn.BeginDateTime;
			return (rtn);
		}

		/// <summary>
		/// Gathers technician, exam and patient XML from a plugin through its event interface and
		/// maps them onto a new instance; a null plugin or one without that interface returns null.
		/// </summary>
		public static EegDataInfo GetEegDataInfoFromClient(IFenrelinReporter reportPlugin, ref System.Exception exception)
		{
			EegDataInfo rtn = new EegDataInfo();

			exception = null;

			if (reportPlugin == null)
				return null;

			// The three OnGet calls are only on the event interface, so plugins without it are
			// rejected here.
			if (!(reportPlugin is IFenrelinPluginEvents))
				return null;

			string techInfo = "";
			string patInfo = "";
			string patExamInfo = "";

			ExamTechInfo eti = null;
			ExamPatientInfo epi = null;
			PatientInfo pi = null;
			try
			{
				eti = null;
				(reportPlugin as IFenrelinPluginEvents).OnGetExamTechInfo(out techInfo);
				eti = ExamTechInfo.DeserializeXml(techInfo);

				epi = null;
				(reportPlugin as IFenrelinPluginEvents).OnGetExamPatientInfo(out patExamInfo);
				epi = ExamPatientInfo.DeserializeXml(patExamInfo);

				pi = null;
				(reportPlugin as IFenrelinPluginEvents).OnGetPatientInfo(out patInfo);
				// A bare ampersand is not allowed in XML text and would break deserialization, so
				// every form is replaced with " and " first.
				patInfo = patInfo.Replace(" & ", " and ");
				patInfo = patInfo.Replace(" &", " and ");
				patInfo = patInfo.Replace("& ", " and ");
				patInfo = patInfo.Replace("&", " and ");
				patInfo = patInfo.Replace("<Anonymous Patient>", "Anonymous Patient");
				pi = PatientInfo.DeserializeXml(patInfo);
			}
			catch (System.Exception ex)
			{
				exception = ex;
				return null;
			}

			// Any of the three deserialized objects missing counts as failure.
			if (null == pi || null == epi || null == eti)
			{
				exception = new Exception("Cannot load exam info from client.");
				return null;
			}
			
			rtn.Protocol = epi.protocol.Trim();
			string lastnameStr = pi.lastName.Trim();
			string firstnameStr = pi.firstName.Trim();
			// Always written as "Last, First", even when either part is empty.
			rtn.PatientName = lastnameStr + ", " + firstnameStr;
			rtn.PatientDob = pi.birthDate;
			rtn.Sex = pi.gender;
			rtn.PatientId = epi.medRecordNumber.Trim();
			rtn.Medical_record_number = epi.accountNumber.Trim();
			rtn.Location = epi.location.Trim();
			rtn.Date = eti.date;
			rtn.Referring_physician = pi.refPhy.Trim();
			rtn.Technical = epi.technical.Trim();
			rtn.Alertness = epi.alertness.Trim();
			rtn.Sedation = epi.sedation.Trim();
			rtn.Activations = epi.activations.Trim();
			rtn.Indication = epi.indication.Trim();
			rtn.History = pi.comments.Trim();
			rtn.Medications = epi.medications.Trim();
			rtn.Eeg_number = epi.eegNumber;
			rtn.Referring_physician = pi.refPhy;
			// BeginDateTime is parsed from Date with an empty Time, so the clock start is that
			// date or MinValue.
			rtn.Clock.StartDateTime = rtn.BeginDateTime;
		return (rtn);
	}

	// Interprocess.. ephemeral outside database ansd app launcher start versions of exam meta data.

	public static EegDataInfo DeserializeFromString(string strEegDataInfo)
	{
		// Pipe-terminated fields in fixed order; unlike the export reader, any missing bar makes
		// the whole result null.
		if (strEegDataInfo == null || strEegDataInfo == "")
			return null;

		EegDataInfo rtn = new EegDataInfo();

		int bar;
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		string patientName = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		rtn.PatientName = patientName;

		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Age = strEegDataInfo.Substring(0, bar);
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.PatientDob = strEegDataInfo.Substring(0, bar);
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);

		// A birth-date field that does not parse as a date is moved to Age when Age is empty, so
		// "45" in that field becomes the age.
		try
		{
			System.DateTime.Parse(rtn.PatientDob);
		}
		catch
		{
			if (rtn.Age == null || rtn.Age == "")
			{
				rtn.Age = rtn.PatientDob;
				rtn.PatientDob = "";
			}
		}

		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Sex = strEegDataInfo.Substring(0, bar);
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Medical_record_number = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.PatientId = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Eeg_number = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Location = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Date = strEegDataInfo.Substring(0, bar);
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Referring_physician = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Technical = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Sedation = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Activations = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Indication = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Alertness = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Protocol = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.History = strEegDataInfo.Substring(0, bar).Trim().Replace("\n", " ");
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Medications = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Comment = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
		// This field is read past without being stored.
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		strEegDataInfo = strEegDataInfo.Substring(bar + 1); // clock offset is ignored

		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		rtn.Technician_name = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
    
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		// Going through the FilePath property also resets the live-tracking length and write time.
		rtn.FilePath = strEegDataInfo.Substring(0, bar).Trim();
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);

		int eegDataInfoFileFormat;
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		// int.Parse throws on text that is not an integer, so a bad format field raises an
		// exception instead of returning null.
		eegDataInfoFileFormat = int.Parse(strEegDataInfo.Substring(0, bar).Trim());
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);
    
		bar = strEegDataInfo.IndexOf("|");
		if (-1 == bar) return null;
		strEegDataInfo = strEegDataInfo.Substring(bar + 1);	// baseFileName ignored as of now...

		// With no EEG number, the data file's name without extension is used.
		if (rtn.Eeg_number == "") rtn.Eeg_number = System.IO.Path.GetFileNameWithoutExtension(rtn.FilePath);
		// For format 24 the technician and referring-physician fields are exchanged.
		if (eegDataInfoFileFormat == 24)
		{
			string swap = rtn.Technician_name;
			rtn.Technician_name = rtn.Referring_physician;
			rtn.Referring_physician = swap;
		}
		rtn.Clock.StartDateTime = rtn.BeginDateTime;
		return (rtn);
	}

	/// <summary>
	/// Scales one raw word to microvolts: zeroOffset 2048 and raw 2148 give word 100; uvPerBit 0.5
	/// gives 50 µV, uvCal 2 gives 100 µV, and uvOffset 10 gives 90 µV.
	/// </summary>
	private static double WordToUV(ushort uword, int zeroOffset, double uvPerBit, double uvCal, double uvOffset)
	{
		// The cast to short wraps values outside the signed 16-bit range; with no offset, raw
		// 40000 becomes -25536.
		short word = zeroOffset != 0 ? (short)(uword - zeroOffset) : (short)uword;
		double uV;
		// Branches skip the multiply or subtract when the factor is 1 or the offset is 0; the
		// result is the same as the full formula.
		if (uvCal != 1)
		{
			if (uvOffset != 0)
				uV = uvPerBit * word * uvCal - uvOffset;
			else
				uV = uvPerBit * word * uvCal;
		}
		else if (uvOffset != 0)
		{
			uV = uvPerBit * word - uvOffset;
		}
		else
		{
			uV = uvPerBit * word;
		}
		return uV;
	}
	}
}
