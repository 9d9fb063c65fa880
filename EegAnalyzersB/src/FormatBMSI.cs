/*
 * Reads EEG recordings made of a tagged binary header file and a block-compressed data file. The
 * constructor derives the header path, walks its tags for patient fields, date, time, rate,
 * channel labels and microvolt scaling, then copies doctor comments within a time range into
 * Events. Reading runs in order: GetSamplesCountToGo sizes the data, GetDataOffset picks the
 * starting block and the points to pass over, and ReadDataPoint decodes one channel value per
 * call. Each block holds one 16-bit value per channel, then signed byte deltas summed into running
 * per-channel values. SwitchToNextSlice moves on to the next numbered file, merging its clock
 * breaks and events.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using FenreLin.AData;

namespace EegAnalyzersB
{
	//======================================================================
	//                          FormatBMSI
	//======================================================================
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormatBMSI
	{
		/// <summary>
		/// Any header-reading failure counts as not this format, and the exception found is
		/// dropped.
		/// </summary>
		public static bool IsBMSIFile(string inputPath)
		{
			Exception ex = null;
			EegDataInfoBMSI ei = GetEegDataInfo(inputPath, ref ex);
			if (ei != null)
			{
				return true;
			}
			return false;
		}

		public static EegDataInfoBMSI GetEegDataInfo(string inputFilePath, ref Exception ex)
		{
			// Start scan 0 makes the constructor build its own clock, and true keeps every comment
			// from the slice start onward.
			EegDataInfoBMSI eegDataInfoBMSI = new EegDataInfoBMSI(inputFilePath, 0, null, true);
			if (!eegDataInfoBMSI.Valid)
			{
				ex = eegDataInfoBMSI.Exception;
				return null;
			}
			ex = null;
			return eegDataInfoBMSI;
		}
	}

	//================================================================================
	// EegDataInfoBMSI
	//================================================================================
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegDataInfoBMSI : EegDataInfo
	{
		#region ======= Constants =======
		private const string FILE_NAME = "Bmsi-tag.log";
		private const short SIZEOF_RAW_EEG_DATA = sizeof(short);
		/// <summary>
		/// A block on disk is therefore 41*NChan bytes: NChan 16-bit starting values (2*NChan
		/// bytes) and 39*NChan one-byte deltas, giving 40 samples per channel.
		/// </summary>
		private const long NSAMPLES_IN_DATABLOCK = 40;// количество отсчетов на канал, которые последовательно записываются в файле.
		#endregion
		#region ======= Private Variables =======

		/// <summary>
		/// Points decoded since the reading start; its remainder modulo 40*NChan locates the
		/// current point within a block.
		/// </summary>
		ulong m_PointsRead		= 0;
		/// <summary>
		/// Points that ReadDataPoint still has to pass over before it returns the first requested
		/// one; GetDataOffset sets it.
		/// </summary>
		ulong m_PointsToSkip	= 0;
		ulong m_SamplesCountToGo= 0;
		int  m_zeroOffset	= 0;
		/// <summary>
		/// One block of raw bytes, allocated on first read with the NChan current at that time and
		/// not resized afterwards.
		/// </summary>
		byte[] m_DataBuffer				= null;
		/// <summary>
		/// Running value per channel, reset by each block's starting value and advanced by its
		/// deltas.
		/// </summary>
		ushort[] m_FeducialValues		= null;

		#endregion

		public override bool HasErrors()
		{
			return (LogFile.SGetLength() != 0);
		}

		public override ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
			ulong datablockLength = (ulong)(NSAMPLES_IN_DATABLOCK + 1)*NChan;
			// When FileLength is non-zero, only the bytes beyond it are treated as data.
			ulong begBytePos = FileLength != 0 ? fileStreamLength - FileLength : fileStreamLength;
			ulong blocksCount = (ulong)((long)(begBytePos/datablockLength)); //define how many datablock contains in this record
			ulong begBytePosCorrected =	blocksCount * datablockLength;
			// Example: NChan 32 and 4000 data bytes give 1312-byte blocks, 3 whole blocks (3936
			// bytes) and 64 leftover bytes, which are logged and trimmed from fileStreamLength;
			// the result is 3*40*32 = 3840 points.
			ulong stuffBytesCount = begBytePos - begBytePosCorrected;
			if (stuffBytesCount != 0)
			{
				if (LogFile.SOpened()) LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataBlockLength={2}", FilePath, begBytePos, datablockLength);
				fileStreamLength = fileStreamLength - stuffBytesCount;
			}
			return blocksCount * NSAMPLES_IN_DATABLOCK * NChan; //will not return 'stuffBytesCount'
		}

		public override ulong GetSamplesCountToGo(ref ulong fileStreamLength)
		{
			ulong dataCountToGo = GetDataCountToGo(ref fileStreamLength);
			ulong stuffPointsCount = dataCountToGo % NChan;
			if (stuffPointsCount != 0)
			{
				fileStreamLength = fileStreamLength - stuffPointsCount;
			}
			m_SamplesCountToGo = dataCountToGo / NChan;
			m_PointsRead = 0;
			return m_SamplesCountToGo;
		}

		public override ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
		{		
			ulong dataBlockLength = (ulong)(NSAMPLES_IN_DATABLOCK + 1)*NChan;
			// Sets the point counter to the start of the block that holds the requested sample;
			// ReadDataPoint then passes over the points before that sample.
			ulong blocksToGo = (samplesCountToGo + NSAMPLES_IN_DATABLOCK - 1)/NSAMPLES_IN_DATABLOCK;
			// All channels of one sample are interleaved, so the 35 surplus samples become
			// 35*NChan points to skip.
			m_PointsToSkip = (blocksToGo*NSAMPLES_IN_DATABLOCK - samplesCountToGo) * NChan;
			// m_SamplesCountToGo, set by GetSamplesCountToGo, is a multiple of 40, so this value
			// is a multiple of 40*NChan and the next read loads a fresh block.
			m_PointsRead = (m_SamplesCountToGo - blocksToGo*NSAMPLES_IN_DATABLOCK) * NChan;
			// Counts back from dataLength in whole blocks at 41*NChan bytes each. Example: NChan = 32
			// and 85 samples to go gives 3*1312 = 3936 bytes.
			return dataLength - blocksToGo*dataBlockLength;
		}

		public override ushort ReadDataPoint() //read the next channel value
		{
			if (m_PointsToSkip != 0)
			{
				ulong skip = m_PointsToSkip;
				// Cleared before skipping, so the recursive calls below take the normal path
				// instead of skipping again.
				m_PointsToSkip = 0;
				for (ulong k = 0; k < skip; k++)
					ReadDataPoint();
			}
			ulong datablockLength = (ulong)NSAMPLES_IN_DATABLOCK*NChan;
			ulong readChnNum = m_PointsRead % datablockLength;
			int dataLength;
			if (readChnNum == 0) // must read next datablock
			{
				dataLength = (int)((NSAMPLES_IN_DATABLOCK + 1)*NChan);
				if (m_DataBuffer == null) 
				{
					m_DataBuffer = new byte[dataLength];
					m_FeducialValues = new ushort[NChan];
				}
				DataReader.Read(m_DataBuffer, 0, dataLength);
			}
			ushort value;
			// The first NChan points of a block are absolute values, one per channel in order;
			// every later point is a delta.
			if (readChnNum < NChan) 
			{
				// Example: with 10 bits per sample the offset is 512, so a stored 600 becomes 88;
				// results below the offset wrap in ushort.
				m_FeducialValues[readChnNum] = (ushort)(EegAnalyzer.ReadInt16(m_DataBuffer, readChnNum * (ulong)SIZEOF_RAW_EEG_DATA) - m_zeroOffset);
				value = m_FeducialValues[readChnNum];
			}
			else 
			{
				int chn = (int)(readChnNum % NChan);
				// The starting values fill the first 2*NChan bytes, so point p maps to byte p +
				// NChan: with NChan 32, point 32 (channel 0, second sample) reads byte 64.
				short diff = (sbyte)m_DataBuffer[readChnNum + NChan]; //	diff is a signed char
				// Deltas accumulate on the channel's last value, and the ushort sum wraps rather
				// than saturates.
				m_FeducialValues[chn] = (ushort)(m_FeducialValues[chn] + diff);
				value = m_FeducialValues[chn];
			}
			m_PointsRead++;
			return value;
		}

		public override bool HasMoreSlices()
		{
			string nextSlicePath = GetNextSliceFilePath(FilePath);
			if (nextSlicePath != null && nextSlicePath != "")
				return true;
			else
				return false;
		}

		public override bool SwitchToNextSlice() 
		{
			string nextSlicePath = GetNextSliceFilePath(FilePath);
			if (nextSlicePath != null && nextSlicePath != "")
				{
					// The next slice is opened starting at the scan where this one ends, on this
					// exam's clock.
					ulong sliceStartScan = (ulong)(Clock.DateTimeToScan(EndDateTime));
					EegDataInfoBMSI nextData = new EegDataInfoBMSI(nextSlicePath, sliceStartScan, Clock, false); // use current doctor comments and put there doctor comments from next file
					if (!nextData.Valid) return false;
					TimeSpan ts = nextData.BeginDateTime.Subtract(EndDateTime);
					// A positive gap between this slice's end and the next one's recorded start is
					// kept as a clock time break and as a TimeBreak event carrying the gap in
					// seconds.
					if (ts.TotalSeconds > 0)
					{
						Clock.AddTimeBreak(nextData.BeginDateTime, ts.TotalSeconds);
						Events.AddEvent(new ADataEvent(nextData.BeginDateTime, "TimeBreak", null, "EEG exam", "Sample: " + ts.TotalSeconds));
					}
					// The next slice's start is moved to this slice's end, so the timeline stays
					// continuous and the gap lives only in the break.
					nextData.BeginDateTime = EndDateTime;
					Clock.MergeTimeBreaks(new ArrayList(nextData.Clock.TimeBreaks)); //Add clock time breaks from the next file to this exam clock
					Events.AddEventRange(nextData.Events.EventList);// add all doctor comments from the next file to this ordered by date and time
					FilePath = nextSlicePath;
					HeaderPath = nextData.HeaderPath;
					BeginDateTime = nextData.BeginDateTime;
					SliceIndex++;
					m_PointsRead = 0;
					return true;
				}
			return false;
		}

		public override string[] GetAllSliceNames()
		{
			string[] ret = new string[1];
			ret[0] = Path.GetFileName(FilePath);
			return ret;
		}

        /// <summary>
        /// Costructor for BMSI EEG file
        /// </summary>
        /// <param name="inputFilePath">Full Path Name file of data BMSI file to open and read header </param>
        /// <param name="sliceStartScan">start scan of this slice, 0 for the first file of the exam</param>
        /// <param name="examClock">clock of the exam</param>
        /// <param name="allExamDoctorComments">read doctor comments up to the end of the exam</param>
		public EegDataInfoBMSI(string inputFilePath, ulong sliceStartScan, ADataClock examClock, bool allExamDoctorComments)
		{
			string fileExt = Path.GetExtension(inputFilePath).ToLower();
			string headerPath = "";
			// Example: rec.eeg gives header rec.tag, while a slice rec.001 gives rec.001.tag; the
			// extension is lowercased before the check.
			if (fileExt == ".eeg") // derive the header file name from data file name - works for .eeg or .eeg.XXX
				headerPath = Path.Combine(Path.GetDirectoryName(inputFilePath),
					Path.GetFileNameWithoutExtension(inputFilePath) + ".tag");
			else  // assume data file name is fullname.eeg - works for .eeg or .eeg.XXX
				headerPath = Path.Combine(Path.GetDirectoryName(inputFilePath),
					Path.GetFileName(inputFilePath) + ".tag");

			HeaderBMSI header = null;
			Exception ex = ReadHeaderBMSI(headerPath, ref header);
			if (ex != null) { Exception = ex; return; }

			FilePath = inputFilePath;
			HeaderPath = headerPath;

			// Only the local clock is replaced; it is built from BeginDateTime and Rate, both
			// filled from the header.
			if (sliceStartScan == 0) // First file expand ADataClock with this file rate
				examClock = new ADataClock(BeginDateTime, Rate);
			DateTime sliceEndDateTime = EndDateTime;
			if (allExamDoctorComments)
				sliceEndDateTime = DateTime.MaxValue;
			// read doctor comments from eeg*.vis files from current data point to endScan on the clock specification
			ADataEvents visualLog = ReadDoctorComments(inputFilePath, examClock, out ex);
			if (visualLog != null)
			{
				foreach (ADataEvent de in visualLog.Events)
				{
					// Comments before the slice start are skipped, and the loop stops at the first
					// one at or after the end, so the list is taken in time order.
					if (de.DateTime < BeginDateTime)
						continue;
					if (de.DateTime >= sliceEndDateTime)
						break;
					Events.AddEvent(de);
				}
			}

			// Cleared even if reading comments set an exception, so the header alone decides
			// whether the object is usable.
			Exception = null;

			try // for debug only
			{
				bool debug = false;
				string logPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), FILE_NAME);
				// Removes any existing log of this name in the executable's folder; failures are
				// ignored.
				if (!debug) if (File.Exists(logPath)) File.Delete(logPath);
			}
			catch (Exception){}
			return;
		}

		~EegDataInfoBMSI()
		{
		}

		public static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			string directoryName = Path.GetDirectoryName(currentSliceFilePath);
			string fileExt = Path.GetExtension(currentSliceFilePath).ToLower();
			int slicesCount = 999;
			string fileName = Path.GetFileNameWithoutExtension(currentSliceFilePath);
			int i = 1;
			// Numbering resumes after the current slice: .eeg searches from .001 and .007 from
			// .008; any other extension must parse as a number, or int.Parse throws.
			if (fileExt != ".eeg") i = int.Parse(fileExt.Substring(1)) + 1;
			for (; i < slicesCount; i++)
			{
				fileExt = "." + i.ToString().PadLeft(3, '0');
				string filePath = Path.Combine(directoryName, fileName + fileExt);
				// The first existing file wins, so gaps in the numbering are skipped; if none
				// exists up to .998 the result is null.
				if (File.Exists(filePath)) return filePath;
			}
			return null;
		}

		#region ======= Private Methods =======
		//Note: Problem: what if header.nchannels != NChan i.e. Gain.Length != rawData.Length i.e. we won't be able to calibrate samples read in
		private Exception ReadHeaderBMSI(string headerPath, ref HeaderBMSI header)
		{
			// BMSI-TAG reading
			FileStream fs = null;
			try
			{
				fs = new FileStream(headerPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
			}
			catch (Exception e)
			{
				string strMessage = "Cannot open file '" + headerPath + "'.\n\n" + e.Message;
				return new Exception(strMessage);
			}
			BinaryReader br = new BinaryReader(fs);
			header = new HeaderBMSI();

			FileFormat = "";
			NChan = 0;
			Labels = null;
			UvPerBit = null;
			DataOffset = 0;
			ZeroOffset = 0;

			// Defaults used when the header has no gain, range or bits-per-sample tag.
			short EEGGain = 1350;
			short m_ADC_RANGE = 6000;
			short BitsPerSample = 10;
			byte[] tagData = new byte[TagProtocolBMSI.LARGEST_TAG];
			TagProtocolBMSI TagProtocol = new TagProtocolBMSI();
			ASCIIEncoding encoding = new ASCIIEncoding();

			char[] charsToTrim = {(char)0};
			TAGTYPE tagType;
			// ReadNextTag with TAG_DONT_CARE returns every tag in file order and returns
			// TAG_DONT_CARE itself when no header can be read, which ends the loop.
			while ((tagType = header.ReadNextTag(TAGTYPE.TAG_DONT_CARE, ref tagData, br)) != TAGTYPE.TAG_DONT_CARE)
			{
				// The buffer is zero-filled for each tag, so trimming NUL characters leaves only
				// the tag's text.
				string strData = encoding.GetString(tagData).Trim(charsToTrim);
				switch (tagType)
				{
					case TAGTYPE.TAG_START_TIME:
					case TAGTYPE.TAG_MONTAGE:
					case TAGTYPE.TAG_SDMONTAGE:
					case TAGTYPE.TAG_SDPARAMETERS: break;
					case TAGTYPE.TAG_PAT_NAME://Version >= 2
                        PatientName = strData; break;
					case TAGTYPE.TAG_PAT_ID://Version >= 2
						PatientId = strData; break;
					case TAGTYPE.TAG_PAT_BD://Version >= 2
						PatientDob = strData; break;
					case TAGTYPE.TAG_PAT_SEX://Version >= 2
                        Sex = strData; break;
					case TAGTYPE.TAG_COMMENT://Version >= 2
						Comment = strData; break;
					case TAGTYPE.TAG_DATE: 
						Date = strData; 
						// Whichever of date and time arrives second sets the clock start, once the
						// other is non-empty.
						if (Time != "")
							Clock.StartDateTime = BeginDateTime;
						break;
					case TAGTYPE.TAG_TIME:
						// Text after an embedded NUL is dropped, which the Trim above cannot do.
						int endl = strData.IndexOf('\x0');
						if (endl != -1) strData = strData.Substring(0, endl);
						Time = strData;
						if (Date != "")
							Clock.StartDateTime = BeginDateTime;
						break;
					case TAGTYPE.TAG_PROTOCOL: 
						TagProtocol.ReadFromByteArray(tagData); break;
					case TAGTYPE.TAG_DATA_FORMAT: FileFormat = "BMSI_TAG_" + EegAnalyzer.ReadInt16(tagData, 0); break;
					case TAGTYPE.TAG_NCHANNELS: NChan = (uint)EegAnalyzer.ReadInt16(tagData, 0); break;
					case TAGTYPE.TAG_SAMPLE_RATE: 
						Rate = EegAnalyzer.ReadInt16(tagData, 0); Clock.MasterSampleRate = Rate; break;
					case TAGTYPE.TAG_BITS_PER_SAMPLE: BitsPerSample = EegAnalyzer.ReadInt16(tagData, 0); break;
					case TAGTYPE.TAG_EEG_GAIN: EEGGain = EegAnalyzer.ReadInt16(tagData, 0); break;
					case TAGTYPE.TAG_ADC_RANGE: m_ADC_RANGE = EegAnalyzer.ReadInt16(tagData, 0); break;
					case TAGTYPE.TAG_EVENT:
						EventBMSI ev = new EventBMSI(); 
						ev.ReadFromByteArray(tagData);
						break;
					default: break;
				}
			}
			br.Close();
			fs.Close();

			// The zero offset is 2^(BitsPerSample-1): 512 for the default 10 bits.
			m_zeroOffset = 1;
			for (int i = 1; i < BitsPerSample; i++)
				m_zeroOffset = m_zeroOffset << 1;
			// With the defaults: 6000/2*1000/1350/512 gives about 4.34 microvolts per bit, applied
			// to every channel.
			double uVperBit = (double)m_ADC_RANGE/2*1000/EEGGain/m_zeroOffset;
			// Sized by the TAG_NCHANNELS count; NChan is replaced by the protocol's count only
			// afterwards.
			UvPerBit = new double[NChan];
			for (int i = 0; i < UvPerBit.Length; i++)
					UvPerBit[i] = uVperBit;

			//Set NChan Labels
			NChan = TagProtocol.nchannels;
			EpochsPerSecond = (short)(NChan > 64 ? 5 : 1);
			Labels = new string[NChan];
			for(int i = 0; i < (long)NChan; i++)
			{
				Labels[i] = TagProtocol.channel_names[i].Trim(s_charsToTrim);
			}
			if (Labels.Length != 0)
				NChan = (uint)Labels.Length;

			Comment = Comment.Replace("\n", " ");
			return null;
		}
		#endregion

		private static char[] s_charsToTrim = {'\0', ' ', '\n', '\r', '\t'};

		[System.Runtime.InteropServices.ComVisible(false)]
		public class HeaderBMSI
		{
			/// <summary>
			/// Reads 4-byte tag headers until one matches tagType (or any header when TAG_DONT_CARE
			/// is asked), skipping other payloads by seeking; returns TAG_DONT_CARE when no header
			/// can be read.
			/// </summary>
			public TAGTYPE ReadNextTag(TAGTYPE tagType, ref byte[] buf, BinaryReader br)
			{
				TagBMSI tag = new TagBMSI();
				while (tag.ReadFromBinaryReader(br))//read only tag header
				{
					long curPos = br.BaseStream.Position;
					if (tagType == TAGTYPE.TAG_DONT_CARE || tag.Type == (short)tagType)
					{
						// Zeroing first keeps bytes of a longer earlier tag out of a shorter one.
						Array.Clear(buf, 0, buf.Length);
						if (tag.Len > 0)
						{
							// A payload longer than buf is cut to buf's length, and the seek still
							// lands on the next tag header.
							br.Read(buf, 0, tag.Len <= buf.Length ? tag.Len : buf.Length);
							br.BaseStream.Seek(curPos + tag.Len, System.IO.SeekOrigin.Begin);
						}

						return (TAGTYPE)tag.Type;
					}
					else
					{
						br.BaseStream.Seek(curPos + tag.Len, System.IO.SeekOrigin.Begin);
					}
				}
				return TAGTYPE.TAG_DONT_CARE;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public class TagBMSI
		{
			private short m_type;
			private ushort m_len;

			public short Type
			{
				get {return m_type;}
				set {m_type = value;}
			}

			public ushort Len
			{
				get {return m_len;}
				set {m_len = value;}
			}

			/// <summary>
			/// The header is a signed 16-bit type followed by an unsigned 16-bit length; any read
			/// exception, such as end of stream, yields false.
			/// </summary>
			public bool ReadFromBinaryReader(BinaryReader br)
			{
				try
				{
					Type = br.ReadInt16();
					Len = br.ReadUInt16();
				}
				catch
				{
					return false;
				}
				return true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public class TagProtocolBMSI
		{
			public static short MAXNCHANNELS = 128;
			public static short CHAN_NAME_LEN = 4;
			public static short LARGEST_TAG = 2048;

			public short version;
			public byte[] code = new byte[8];
			public byte[] abbr = new byte[2];
			public byte[] name = new byte[24];
			public byte nchannels;
			public byte sample_rate_index;
			public string[] channel_names = new string[MAXNCHANNELS];

			/// <summary>
			/// Layout: version (2), code (8), abbr (2), name (24), nchannels (1), rate index (1),
			/// then 128 names of 4 ASCII bytes each, 550 bytes in all, within the 2048-byte tag
			/// buffer.
			/// </summary>
			public bool ReadFromByteArray(byte[] bytes)
			{
				ulong pos = 0;
				ASCIIEncoding encoding = new ASCIIEncoding();
				version = EegAnalyzer.ReadInt16(bytes, pos);
				pos += 2;
				for (int i = 0; i < 8; i++, pos++)
					code[i] = bytes[pos];
				for (int i = 0; i < 2; i++, pos++)
					abbr[i] = bytes[pos];
				for (int i = 0; i < 24; i++, pos++)
					name[i] = bytes[pos];
				nchannels = bytes[pos];
				pos++;
				sample_rate_index = bytes[pos];
				pos++;
				for (int i = 0; i < MAXNCHANNELS; i++)
				{
					channel_names[i] = encoding.GetString(bytes, (int)pos, CHAN_NAME_LEN);
					pos += (ulong)CHAN_NAME_LEN;
				}
				return true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public class EventBMSI
		{
			public short type;
			public long time;
			public long addr;

			/// <summary>
			/// Reads a 16-bit type and two 32-bit values, 10 bytes in all.
			/// </summary>
			public bool ReadFromByteArray(byte[] bytes)
			{
				ulong pos = 0;
				type = EegAnalyzer.ReadInt16(bytes, pos);
				pos += 2;
				time = EegAnalyzer.ReadInt32(bytes, pos);
				pos += 4;
				addr = EegAnalyzer.ReadInt32(bytes, pos);
				pos += 4;
				return true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public class START_STORE_EVENT
		{
			public EventBMSI ev;
			public short whatfor;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public enum EVENTTYPE
		{
			EVENT_START_STORE = 0,
			EVENT_SAMPLE = 1,
			EVENT_SPIKE = 2,
			EVENT_ED = 3,
			EVENT_PB = 4,
			EVENT_END_STORE = 5,
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public enum TAGTYPE
		{
			/// <summary>
			/// Serves as both the match-anything filter and the end marker for ReadNextTag, so a
			/// tag whose type is 0 also ends header parsing.
			/// </summary>
			TAG_DONT_CARE = 0,
			TAG_PAT_NAME = 256,
			TAG_PAT_ID = 257,
			TAG_PAT_BD = 258,
			TAG_PAT_SEX = 259,
			TAG_COMMENT = 260,
			TAG_START_TIME = 261,
			TAG_DATE = 262,
			TAG_TIME = 263,
			TAG_PROTOCOL = 264,
			TAG_MONTAGE = 265,
			TAG_SDMONTAGE = 266,
			TAG_SDPARAMETERS = 267,
			TAG_DATA_FORMAT = 268,
			TAG_NCHANNELS = 269,
			TAG_SAMPLE_RATE = 270,
			TAG_BITS_PER_SAMPLE = 271,
			TAG_EEG_GAIN = 272,
			TAG_ADC_RANGE = 273,
			TAG_ARCHIVE = 274,
			TAG_END_OF_HEADER_DATA = 512,
			TAG_EVENT = 513,
			TAG_WRITE_ERROR = 514,
		}
	}
}
