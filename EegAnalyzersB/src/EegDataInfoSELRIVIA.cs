/*
 * Reads a SELRIVIA-1 EEG recording for the EegDataInfo base class. It parses a text header either
 * from a side file named "name.selrivia" or from the tail of the data file, whose last 4 bytes
 * give the header's start offset, and it counts and locates 2-byte samples from that layout. The
 * constructor runs ReadHeader, which fills the patient fields, channel count, rate, labels and
 * events, builds the exam clock for a first slice and merges doctor comments. Slices are sibling
 * files with numeric extensions; SwitchToNextSlice reads the next one as a new instance and folds
 * its clock breaks and events into this one. ReplacePatientInfo and CorrectMpegFileEvents edit
 * header lines in place from HeaderOffset, so they rely on ReadHeader having set it.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using FenreLin.AData;

namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegDataInfoSELRIVIA : EegDataInfo
	{
		/// <summary>
		/// Used to trim MontageRaw before it is split, so NUL padding and whitespace at the ends do
		/// not end up inside the first or last label.
		/// </summary>
		private static char[] s_charsToTrim = { (char)0x00, ' ', '\n', '\r', '\t' };

        #region EegDataInfo Members
        /// <summary>
        /// Name of a log file in the executable's directory, which ReadHeader deletes after a
        /// successful read.
        /// </summary>
        private const string FILE_NAME = "Selrivia-1.log";

        /// <summary>
        /// Byte position where the text header starts: 0 for a separate .selrivia file, otherwise
        /// read from the data file's last 4 bytes. When it is nonzero it also marks where the
        /// sample data ends, in GetDataCountToGo and GetDataOffset.
        /// </summary>
        private ulong m_HeaderOffset = 0;
        public ulong HeaderOffset
        {
            get { return m_HeaderOffset; }
            set { m_HeaderOffset = value; }
        }

		/// <summary>
		/// A recording counts as live while "name.stt" or "name.stt.loc" exists beside it. The
		/// extension is dropped first, so the slice "rec.003" checks for "rec.stt".
		/// </summary>
		public override bool IsLive()
		{
            string dirname = Path.GetDirectoryName(FilePath);
            string filename = Path.GetFileNameWithoutExtension(FilePath);
            string filepath1 = Path.Combine(dirname, filename + ".stt");
            if (File.Exists(filepath1))
                return true;
            string filepath2 = filepath1 + ".loc";
            if (File.Exists(filepath2))
                return true;
            return false;
		}
        /// <summary>
        /// Returns true whenever the shared log file has any content, whichever code wrote it.
        /// </summary>
        public override bool HasErrors()
		{
			if (LogFile.SGetLength() == 0L)
				return false;
			else
				return true;
		}

        /// <summary>
        /// Picks the data span: the stream length minus FileLength when FileLength is set, else
        /// HeaderOffset when the header trails the data, else the whole stream. It then subtracts
        /// DataOffset and divides by 2 bytes per point. For example, HeaderOffset 10,001 and
        /// DataOffset 0 give rem 1, so fileStreamLength drops by 1 byte and 5,000 points are
        /// returned.
        /// </summary>
        public override ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
            ulong dataPointLength = 2L;
			// Length without headers
            ulong dataLength = (FileLength != 0L) ? (fileStreamLength - FileLength) : (HeaderOffset != 0) ? HeaderOffset : fileStreamLength;
			// Length from DataOffset Forward
			dataLength -= DataOffset;
			// Drop extra one byte if any
            ulong rem = dataLength % dataPointLength;
			if (rem != 0)
			{
				if (LogFile.SOpened())
					LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataPointLength={2}", FilePath, dataLength, dataPointLength);
				fileStreamLength -= rem;
			}
			// Num data points to the end of file
			return dataLength / dataPointLength;
		}
        /// <summary>
        /// NChan must be nonzero, as set by NchanFile in the header. For example, 5,000 points with
        /// NChan 19 leave rem 3, so fileStreamLength drops by 6 bytes and 263 whole samples are
        /// returned.
        /// </summary>
        public override ulong GetSamplesCountToGo(ref ulong fileStreamLength)
		{
			ulong dataPointsLength = GetDataCountToGo(ref fileStreamLength);
			// Drop extra data samples if any
            ulong rem = dataPointsLength % NChan;
			if (rem != 0)
			{
				fileStreamLength -= rem * 2;
			}
			return dataPointsLength / NChan;
		}
        /// <summary>
        /// Counts back from the end of the data, which is HeaderOffset for a trailing header and
        /// dataLength otherwise. For example, HeaderOffset 10,000, 263 samples and SampleLength 38
        /// give offset 10,000 - 9,994 = 6.
        /// </summary>
        public override ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
		{
			if (HeaderOffset == 0)
				return dataLength - samplesCountToGo * SampleLength;
			else
				return HeaderOffset - samplesCountToGo * SampleLength;
		}
        public override ushort ReadDataPoint()
		{
			short dp = DataReader.ReadInt16();
			// The cast keeps the 16 bits unchanged, so -1 becomes 65535.
			return (ushort)dp;
		}
		/// <summary>
		/// Overwrites the first header line that starts with "propName = ". It returns false when
		/// the file cannot be opened (the message box appears only when m_ErrorMessageLevel &gt;
		/// 0), when no line matches, or when the new line would be longer than the old one.
		/// </summary>
		public override bool ReplacePatientInfo(string propName, string propValue)
        {
            FileStream fs = null;
			try
			{
                fs = new FileStream(HeaderPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			}
			catch (Exception x)
			{
				if (m_ErrorMessageLevel > 0)
					MessageBox.Show("Cannot open file '" + HeaderPath + "'.\n\n" + x.Message, "Replace Patient Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
            }

            // Starts at the header, so binary sample data before a trailing header is not scanned
            // as text.
            fs.Seek((long)m_HeaderOffset, SeekOrigin.Begin);
            long pos = fs.Position;

            StreamReader rd = new StreamReader(fs);
			string line = "";
			string lineToFind = propName + " = ";
			bool res = false;
			while ((line = rd.ReadLine()) != null)
			{
				// Position is tracked by hand because the StreamReader buffers ahead and
				// fs.Position does not reflect the line just read. As in CorrectMpegFileEvents,
				// the byte after the line's text tells whether it ends in "\r\n", "\n" or the end
				// of the file.
				long lineStart = pos;
				rd.DiscardBufferedData();
				fs.Seek(pos + line.Length, SeekOrigin.Begin);
				int nl = rd.Peek();
				// For example, "Age = 42" followed by "\r\n" moves pos forward by 8 + 2 = 10.
				pos += line.Length + (nl == '\r' ? 2 : nl == '\n' ? 1 : 0);
				rd.DiscardBufferedData();
				fs.Seek(pos, SeekOrigin.Begin);
				if (line.StartsWith(lineToFind))
				{
                    // Rewind to the start of the matched line.
                    fs.Seek(lineStart, SeekOrigin.Begin);
					int oldLen = line.Length;
					// For example, replacing "Age = 42" with the value "7" gives "Age = 7", which
					// is then padded with one space to keep 8 characters.
					line = lineToFind + propValue;
					// The header is rewritten in place, so a shorter value is padded with spaces
					// to the old length; a longer value is not written, since it would run into
					// the following line.
					if (line.Length < oldLen)
						line = line + new string(' ', oldLen - line.Length);
					else if (line.Length > oldLen)
						break;

                    StreamWriter wr = new StreamWriter(fs);
					// With an empty NewLine, WriteLine writes only the text, so the line's
					// existing terminator in the file stays in place.
					wr.NewLine = "";
					wr.WriteLine(line);
					wr.Flush();
					wr.Close();
					res = true;
					break; // Comments should be in the end of the header
				}
            }
            rd.Close();
            fs.Close();
			return res;
        }
		//
		// Assumes that there are header (.eeg) and data file names differ btw only extention (Sliced => Live)
		public override Exception CorrectMpegFileEvents(string oldRoot, string newRoot)
		{
			const string lineToFind = "MPEG File ";
			string searchString = "Cannot replace '" + lineToFind + "' event";
			// Equal lengths let each line keep its byte size, so no later header bytes have to
			// move.
			if (oldRoot.Length != newRoot.Length)
				return new Exception(searchString + ": different slice name lengths");

			FileStream fs = null;
			try
			{
				fs = new FileStream(HeaderPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			}
			catch (Exception x)
			{
				return new Exception(searchString + " for file '" + HeaderPath + "':\n\n" + x.Message);
			}

			fs.Seek((long)m_HeaderOffset, SeekOrigin.Begin);

			StreamReader rd = new StreamReader(fs);
			string line = "";
			Exception resEx = null;
            // The writer shares fs with the reader, so each write seeks the base stream itself,
            // and the reader's buffer is discarded afterwards.
            StreamWriter wr = new StreamWriter(fs);
			wr.NewLine = "";
			//
			// Find comments to replace string
			//
            long pos = fs.Position;
            while ((line = rd.ReadLine()) != null)
			{
				int lineLen = line.Length;
				rd.DiscardBufferedData();
				rd.BaseStream.Seek(pos + lineLen, SeekOrigin.Begin);
				int nl = rd.Peek();
				if (nl == '\r') // Windows
					lineLen += 2;
				else if (nl == '\n') // Linux and others
					lineLen++;
				else
					lineLen = line.Length; // End of file
				// For example, "MPEG File a.001" (15 characters) followed by "\r\n" gives nextPos
				// = pos + 17.
				long nextPos = pos + lineLen;
				rd.DiscardBufferedData();
				rd.BaseStream.Seek(nextPos, SeekOrigin.Begin);
				int index = line.IndexOf(lineToFind);
				if (index == -1)
				{
					pos = nextPos;
					continue;
				}
				// The search starts at the marker, so any oldRoot text before "MPEG File " is left
				// alone.
				index = line.IndexOf(oldRoot, index);
				if (index == -1)
				{
					resEx = new Exception(searchString + ": '" + oldRoot + "' not found.");
					pos = nextPos;
					continue;
				}
				int oldLen = line.Length;
				line = line.Substring(0, index) + newRoot + line.Substring(index + oldRoot.Length);
				if (line.Length < oldLen)
					line = line + new string(' ', oldLen - line.Length);
				else if (line.Length > oldLen)
				{
					resEx = new Exception(searchString + ": different slice name lengths");
					pos = nextPos;
					continue;
				}
                // Writes over the old line at its start, then moves back to the next line and
                // drops the reader's stale buffer, so the next ReadLine sees the bytes now on
                // disk.
                wr.BaseStream.Seek(pos, SeekOrigin.Begin);
				wr.WriteLine(line);
				wr.Flush();
				wr.BaseStream.Seek(nextPos, SeekOrigin.Begin);
				rd.DiscardBufferedData(); 
				pos = nextPos;
			}
			wr.Close();
            rd.Close();
            fs.Close();
			return resEx;
        }
        /// <summary>
        /// True when GetNextSliceFilePath finds a later numbered sibling of the current file.
        /// </summary>
        public override bool HasMoreSlices()
        {
            string nextSliceFilePath = GetNextSliceFilePath(FilePath);
            if (nextSliceFilePath != null && nextSliceFilePath != "")
                return true;
            return false;
        }
        public override bool SwitchToNextSlice()
        {
            string nextSliceFilePath = GetNextSliceFilePath(FilePath);
            if (nextSliceFilePath != null && nextSliceFilePath != "")
            {
                // The next slice's scans continue from where this slice ends, as converted by the
                // shared exam clock.
                ulong sliceStartScan = (ulong)Clock.DateTimeToScan(EndDateTime);
                // Passing false keeps the new instance's doctor comments within its own time span,
                // so they are not added twice.
                EegDataInfoSELRIVIA nextSliceDI = new EegDataInfoSELRIVIA(nextSliceFilePath, sliceStartScan, Clock, false);
                // On failure this instance is left unchanged.
                if (!nextSliceDI.Valid)
                    return false;

                TimeSpan timeGap = nextSliceDI.BeginDateTime.Subtract(EndDateTime);
                // Only a positive gap is recorded. For example, if this slice ends at 10:00:00 and
                // the next begins at 10:00:05, a 5-second break and a "TimeBreak" event are added;
                // overlap or an exact join adds nothing.
                if (timeGap.TotalSeconds > 0)
                {
                    Clock.AddTimeBreak(nextSliceDI.BeginDateTime, timeGap.TotalSeconds);
                    Events.AddEvent(new ADataEvent(nextSliceDI.BeginDateTime, "TimeBreak", null, "EEG exam", "Sample: " + timeGap.TotalSeconds));
                }
                // The next slice's own breaks and events are merged in, and then this instance
                // takes over its paths, date, time and slice index.
                Clock.MergeTimeBreaks(new ArrayList(nextSliceDI.Clock.TimeBreaks));
                Events.AddEventRange(nextSliceDI.Events.EventList);

                FilePath = nextSliceFilePath;
                HeaderPath = nextSliceDI.HeaderPath;
                Date = nextSliceDI.Date;
                Time = nextSliceDI.Time;
                SliceIndex++;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lists the current file name first, then each sibling "name.*" whose extension parses as
        /// an integer, in the order Directory.GetFiles returns them.
        /// </summary>
        public override string[] GetAllSliceNames()
        {
            ArrayList al = new ArrayList();
            al.Add(Path.GetFileName(FilePath));
            string withoutSuffix = Path.GetFileNameWithoutExtension(FilePath);
            string dir = Path.GetDirectoryName(FilePath);
            string[] names = Directory.GetFiles(dir, withoutSuffix + ".*");
            foreach (string name in names)
            {
                string suffix = Path.GetExtension(name);
                suffix = suffix.TrimStart('.');
                try
                {
                    // The parse only serves as a test: ".003" is kept, while ".selrivia" or ".stt"
                    // throws and is skipped.
                    int i = int.Parse(suffix);
                }
                catch
                {
                    continue;
                }
                al.Add(Path.GetFileName(name));
            }
            return (string[])al.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns only the names, without directories, of the .rev and .stt files that exist
        /// beside the data file; "rec.003" is matched with "rec.rev" and "rec.stt".
        /// </summary>
        public override string[] GetAllExamAuxFileNames()
        {
            ArrayList al = new ArrayList();
            string revFile = Path.ChangeExtension(FilePath, ".rev");
            if (File.Exists(revFile))
                al.Add(Path.GetFileName(revFile));
            string sttFile = Path.ChangeExtension(FilePath, ".stt");
            if (File.Exists(sttFile))
                al.Add(Path.GetFileName(sttFile));
            return (string[])al.ToArray(typeof(string));
            
        }
        #endregion

		public EegDataInfoSELRIVIA(string inputFilePath, ulong sliceStartScan, ADataClock examClock, bool allExamDoctorComments)
		{
			bool success = ReadHeader(inputFilePath, sliceStartScan, examClock, allExamDoctorComments);
			// When ReadHeader fails without recording a cause, a generic error takes its place, so
			// a failed instance always carries an exception.
			if (!success && m_Exception == null)
				m_Exception = new Exception("Cannot read file header '" + inputFilePath + "'");
		}
		~EegDataInfoSELRIVIA()
		{
		}
		public static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			string dir = Path.GetDirectoryName(currentSliceFilePath);
			string withoutSuffix = Path.GetFileNameWithoutExtension(currentSliceFilePath);
			string suffix = Path.GetExtension(currentSliceFilePath).ToLower();
			
			int i = 1;
			// A ".eeg" or ".exe" file looks from ".001" upward; with a numeric extension, as
			// with ".005", the search starts at the next number, ".006". Any other
			// non-numeric extension also looks from ".001" upward.
			if (suffix != ".eeg" && suffix != ".exe") // To workaround the case when source .selrivia and destination .eeg files 
				                                      // reside in the same directory. In such cases, if there are more than one source file, the directory 
													  // exhaustion wont work by simply incrementing the .eeg file index
			{
				int parsed;
				if (int.TryParse(suffix.TrimStart('.'), out parsed))
					i = parsed + 1;
			}
			// Returns the first numbered file that exists, so gaps are skipped: from "rec.005",
			// with rec.006 missing and rec.007 present, it returns rec.007. It returns null when
			// nothing up to .998 exists.
			while (i < 999)
			{
				// Pads to three digits, so 7 becomes ".007" while 123 stays ".123".
				suffix = "." + i.ToString().PadLeft(3, '0');
				string filePath = Path.Combine(dir, withoutSuffix + suffix);
				if (File.Exists(filePath))
					return filePath;
				i++;
			}
			return null;
		}

		private bool ReadHeader(string inputFilePath, ulong sliceStartScan, ADataClock examClock, bool allExamDoctorComments)
		{
			bool foundHeader = false;
			// Stays true only when the input has a numeric extension.
			bool askScan = true;
			try
			{
				// A numeric extension marks a slice, whose header is "name.NNN.selrivia"; any other
				// file uses "name.selrivia"; if that is absent the input file itself is read.
				int i = int.Parse(Path.GetExtension(inputFilePath).TrimStart('.'));
			}
			catch
			{
				askScan = false;
			}

            // For example, "rec.003" looks for "rec.003.selrivia", while "rec.eeg" looks for
            // "rec.selrivia".
            string filePath = Path.Combine(Path.GetDirectoryName(inputFilePath), (askScan ? Path.GetFileName(inputFilePath) : Path.GetFileNameWithoutExtension(inputFilePath)) + ".selrivia");
			if (!File.Exists(filePath))
            {
                filePath = inputFilePath;
            }
			FileStream fs = null;
			try
			{
                // It is opened read-only but shares read/write access, so a file that is still
                // being recorded can be read.
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch (Exception x)
			{
				string message = "Cannot open file '" + filePath + "'.\n\n" + x.Message;
				Exception = new Exception(message);
				return false;
			}
            //
            // Account for files with a header tacked onto the end.
            //
            m_HeaderOffset = 0;
            // Outside a ".selrivia" file the header is stored after the data, and the last 4 bytes hold
            // its start offset as a little-endian UInt32.
            if (Path.GetExtension(filePath).ToLower() != ".selrivia")
            {
                BinaryReader br = new BinaryReader(fs);
                br.BaseStream.Seek(-4, SeekOrigin.End);
                m_HeaderOffset = br.ReadUInt32();
            }
            //
            // Don't close the br stream: it would close the FileStream from underneath 
            // the StreamReader below.
            //
			string line = "";
            StreamReader rd = new StreamReader(fs);
			try
			{
				// For a .selrivia file the offset is 0, so reading starts at the top.
				rd.BaseStream.Seek((long)m_HeaderOffset, SeekOrigin.Begin);
				line = rd.ReadLine();
			}
			catch
			{
                rd.Close();
                return false;
			}
			// An empty header yields false without setting an exception; the constructor then
			// supplies a generic one.
			if (line == null)
			{
                rd.Close();
                return false;
			}
			//
			// Header
			//
			FileFormat = "";
			NChan = 0;
			Labels = null;
			UvPerBit = null;
			DataOffset = 0;
			ZeroOffset = 0;
			bool foundComment = false;

			// The header must begin with FileFormat; any line that comes before it makes
			// ReadHeader return false.
			bool firstLineIsMissing = true;
			do 
			{
				if (line.StartsWith("FileFormat = "))
				{
					firstLineIsMissing = false;
					FileFormat = line.Substring("FileFormat = ".Length).Trim();
					// Only formats starting with "SELRIVIA-1" are accepted; any other format
					// records an exception and leaves the loop with foundHeader false.
					if(!FileFormat.StartsWith("SELRIVIA-1"))
					{
						Exception = new Exception("Format '" + FileFormat + "' not supported.");
						foundHeader = false;
						break;
                    } else
						foundHeader = true;
				}
				else
				{
					if (firstLineIsMissing)
					{
                        rd.Close();
                        return false;
					}
					// A comment runs from "Comment = " through each following line, joined with
					// "\n", until a "PatientName = " line. Those lines still go through the key
					// checks below, so a comment line that starts with a known key also sets that
					// field.
					if (line.StartsWith("Comment = ") || foundComment)
					{
						if (!foundComment)
						{
							Comment = line.Substring("Comment = ".Length).Trim();
							foundComment = true;
						}
						else if (line.StartsWith("PatientName = "))
						{
							foundComment = false; // Comment end
						}
						else
						{
							Comment += "\n" + line.Trim();
						}
					}
				}
				if (line.StartsWith("PatientName = "))
				{
					// Comment end
					foundComment = false;
					PatientName = line.Substring("PatientName = ".Length).Trim();
				}
				else if (line.StartsWith("PatientId = "))
				{
					PatientId = line.Substring("PatientId = ".Length).Trim();
				}
				else if (line.StartsWith("PatientDob = "))
				{
					PatientDob = line.Substring("PatientDob = ".Length).Trim();
				}
				else if (line.StartsWith("Sex = "))
				{
					Sex = line.Substring("Sex = ".Length).Trim();
				}
				else if (line.StartsWith("Examiner = "))
				{
					Examiner = line.Substring("Examiner = ".Length).Trim();
				}
				else if (line.StartsWith("Date = "))
				{
					Date = line.Substring("Date = ".Length).Trim();
				}
				else if (line.StartsWith("Time = "))
				{
					Time = line.Substring("Time = ".Length).Trim();
				}
				else if (line.StartsWith("Rate = "))
				{
					string rate = line.Substring("Rate = ".Length).Trim();
					int spaceIndex = rate.IndexOf(" ");
					if (spaceIndex != -1)
						rate = rate.Substring(0, spaceIndex).Trim();
					// Only the first word is kept, so "Rate = 256 Hz" gives 256, which also
					// becomes the clock's master rate.
					Rate = int.Parse(rate);
					Clock.MasterSampleRate = Rate;
				}
				else if (line.StartsWith("NchanFile = "))
				{
					NChan = uint.Parse(line.Substring("NchanFile = ".Length));
				}
				else if (line.StartsWith("UvPerBit = "))
				{
					// The invariant culture makes "0.5" parse the same in every locale. The single
					// value is copied to each channel, so NchanFile has to come earlier in the
					// header or the array will be empty.
					double uvperbit = double.Parse(line.Substring("UvPerBit = ".Length), System.Globalization.CultureInfo.InvariantCulture);
					UvPerBit = new double[NChan];
					for (int i = 0; i < UvPerBit.Length; i++)
						UvPerBit[i] = uvperbit;
				}
				else if (line.StartsWith("MontageRaw = "))
				{
					string labels = line.Substring("MontageRaw = ".Length);
					// A trailing comma and NUL padding are removed first, so "Fp1,Fp2,F3," gives
					// exactly three labels.
					Labels = labels.Trim(s_charsToTrim).Trim(',').Split(',');
				}
				else if (line.StartsWith("DataOffset = "))
				{
					DataOffset = ulong.Parse(line.Substring("DataOffset = ".Length));
				}
				else if (line.StartsWith("eeg_number = "))
				{
					Eeg_number = line.Substring("eeg_number = ".Length).Trim();
				}
				else if (line.StartsWith("technician_name = "))
				{
					Technician_name = line.Substring("technician_name = ".Length).Trim();
				}
				else if (line.StartsWith("last_meal = "))
				{
					Last_meal = line.Substring("last_meal = ".Length).Trim();
				}
				else if (line.StartsWith("last_sleep = "))
				{
					Last_sleep = line.Substring("last_sleep = ".Length).Trim();
				}
				else if (line.StartsWith("patient_state = "))
				{
					Patient_state = line.Substring("patient_state = ".Length).Trim();
				}
				else if (line.StartsWith("activations = "))
				{
					Activations = line.Substring("activations = ".Length).Trim();
				}
				else if (line.StartsWith("sedation = "))
				{
					Sedation = line.Substring("sedation = ".Length).Trim();
				}
				else if (line.StartsWith("impressions = "))
				{
					Impressions = line.Substring("impressions = ".Length).Trim();
				}
				else if (line.StartsWith("summary = "))
				{
					Summary = line.Substring("summary = ".Length).Trim();
				}
				else if (line.StartsWith("age = "))
				{
					Age = line.Substring("age = ".Length).Trim();
				}
				else if (line.StartsWith("medications = "))
				{
					Medications = line.Substring("medications = ".Length).Trim();
				}
				else if (line.StartsWith("history = "))
				{
					History = line.Substring("history = ".Length).Trim().Replace("\n", " ");
				}
				else if (line.StartsWith("diagnosis = "))
				{
				}
				else if (line.StartsWith("interpretation = "))
				{
				}
				else if (line.StartsWith("correlation = "))
				{
				}
				else if (line.StartsWith("medical_record_number = "))
				{
					Medical_record_number = line.Substring("medical_record_number = ".Length).Trim();
				}
				else if (line.StartsWith("location = "))
				{
					Location = line.Substring("location = ".Length).Trim();
				}
				else if (line.StartsWith("referring_physician = "))
				{
					Referring_physician = line.Substring("referring_physician = ".Length).Trim();
				}
				else if (line.StartsWith("technical_info = "))
				{
					Technical = line.Substring("technical_info = ".Length).Trim();
				}
				else if (line.StartsWith("sleep = "))
				{
				}
				else if (line.StartsWith("indication = "))
				{
					Indication = line.Substring("indication = ".Length).Trim();
				}
				else if (line.StartsWith("alertness = "))
				{
					Alertness = line.Substring("alertness = ".Length).Trim();
				}
				else if (line.StartsWith("protocol = "))
				{
					Protocol = line.Substring("protocol = ".Length).Trim();
				}
				else if (line.StartsWith("RefName = "))
				{
				}
				else if (line.StartsWith("DateEnd = "))
				{
				}
				else if (line.StartsWith("TimeEnd = "))
				{
				}
				//
				// Events
				//
				else if (line.StartsWith("[Events]"))
				{
					// The clock is anchored to the header's start time before any event scan is
					// converted to a time.
					Clock.StartDateTime = BeginDateTime;
					double scan = 0;
					ulong dataOffset = 0;
					string actionIndex = "";
					string bodyIndex = "";
					string refname = "";
					string[] keys = null;
					// Events are read until a "NextFile" line or the end of the file; the outer
					// loop then continues with the line after "NextFile".
					while ((line = rd.ReadLine()) != null && !line.StartsWith("NextFile"))
					{
						if (ParseEvent(null, ref line, ref rd, ref scan, ref dataOffset, ref actionIndex, ref bodyIndex, ref refname, ref keys))
						{
                            // ParseEvent returns true for each complete event, and each one
                            // becomes an event at the clock time of its scan.
                            ADataEvent de = new ADataEvent(Clock.GetDateTime(scan), actionIndex, keys, "EEG exam", refname);
							de.body = bodyIndex;
							Events.AddEvent(de);
						}
					}
				}
				line = rd.ReadLine();
			} while (line != null);
            rd.Close();
            fs.Close();
			// Remove line skips!
			Comment = Comment.Replace("\n", " ");
			if (!foundHeader)
				return false;
			//
			FilePath = inputFilePath;
			HeaderPath = filePath;
			Exception exception = null;
			// A first slice (start scan 0) gets a fresh clock at its own start time and rate;
			// later slices use the caller's exam clock for the doctor comments.
			if (sliceStartScan == 0)
            {
                examClock = new ADataClock(BeginDateTime, Rate);
            }

            DateTime projectEndDateTime = EndDateTime;
            // Doctor comments are kept from BeginDateTime up to EndDateTime, or with no upper
            // bound when allExamDoctorComments is set. The loop stops at the first comment at or
            // past the end, so comments are expected in time order.
            if (allExamDoctorComments)
                projectEndDateTime = DateTime.MaxValue;
            ADataEvents dataComments = ReadDoctorComments(inputFilePath, examClock, out exception);
			if (dataComments != null)
			{
                DateTime projectBeginDateTime = BeginDateTime;
				foreach (ADataEvent de in dataComments.Events)
				{
                    if (de.DateTime < projectBeginDateTime)
                        continue;
                    if (de.DateTime >= projectEndDateTime)
						break;
					Events.AddEvent(de);
				}
            }
			// A comment-reading error kept in the local exception does not fail the header read.
			Exception = null;
			bool suppressLogs = false;
			try
			{
				// Failures while deleting the log file are ignored, so they cannot make a valid
				// read fail.
				string logFilePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), FILE_NAME);
				if (!suppressLogs && File.Exists(logFilePath))
					File.Delete(logFilePath);
			}
			catch
			{
			}
            return true;
        }
    } 
}
