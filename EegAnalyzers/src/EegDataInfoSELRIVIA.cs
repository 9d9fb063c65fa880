/*
 * Reads a recording made of 16-bit samples with a text header, either from a separate ".selrivia"
 * file or from the end of the data file, and exposes its size, patient fields, events and numbered
 * continuation files to the shared EEG data model. The constructor runs ReadHeader, which fills
 * the fields, events and clock, and then restarts the shared log that HasErrors checks. The size
 * methods derive sample counts and data offsets from HeaderOffset and the stream length.
 * ReplacePatientInfo and CorrectMpegFileEvents rewrite header lines in place without changing
 * their length. SwitchToNextSlice moves the instance to the next numbered file and merges that
 * file's time gap, time breaks and events into this one.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenreLin.AData;
using ADataLib;

namespace EegAnalyzers
{
	/// <summary>
	/// Summary description for EegDataInfoSELRIVIA.
	/// </summary>
	/// 
    [ComVisible(false)]
	public class EegDataInfoSELRIVIA : EegDataInfo
	{
		//---------------------------------------------------------------------------------
		// Constants
		//---------------------------------------------------------------------------------
		private const string FILE_NAME = "Selrivia-1.log";

		//---------------------------------------------------------------------------------
		// Private Fields
		//---------------------------------------------------------------------------------
		private ulong m_HeaderOffset = 0;

		/// <summary>
		/// Whitespace and null characters trimmed from the MontageRaw value before the commas are
		/// stripped and split.
		/// </summary>
		private static char[] s_charsToTrim = new char[] { '\0', ' ', '\n', '\r', '\t' };

		//---------------------------------------------------------------------------------
		// Public Properties
		//---------------------------------------------------------------------------------
		public ulong HeaderOffset { get{return m_HeaderOffset;} set{m_HeaderOffset = value;}}

		//---------------------------------------------------------------------------------
		// Abstract members implementation
		//---------------------------------------------------------------------------------

		//---------------------------------------------------------------------------------
		public override bool IsLive()
		{
			// The result is true as soon as either marker file exists beside the data file.
			string path = Path.GetDirectoryName(this.FilePath);
			string filename = Path.GetFileNameWithoutExtension(this.FilePath);

			//Check to see whether the .stt file resides in the same folder that the 
			//.selrivia file. If so, this is a sign that the .eeg file is live.

			string tmpFileName = Path.Combine(path, filename + ".stt");
			if (File.Exists(tmpFileName))
			{
				return true;
			}
            // The second check looks for the ".stt" path with ".loc" added, for example
            // "x.stt.loc".
            tmpFileName = tmpFileName + ".loc";
            if (File.Exists(tmpFileName))
			{
                return true;
			}
			return false;
		}

		//---------------------------------------------------------------------------------
		public override bool HasErrors()
		{
			// ReadHeader deletes and reopens this log on each successful read, so any text written
			// since then counts as an error.
			return LogFile.SGetLength() != 0;
		}

		//---------------------------------------------------------------------------------
		public override UInt64 GetDataCountToGo(ref UInt64 fileStreamLength)
		{
			// The data length is picked in order: the stream length minus FileLength when
			// FileLength is nonzero; otherwise HeaderOffset, because an appended header starts
			// where the data ends; otherwise the whole stream.
			UInt64 dataPointLength = 2; // Length of one data point (bytes);

            //------------------------selrivia format------------------------------------------
            UInt64 dataLength = (FileLength != 0) ? 
                fileStreamLength - FileLength : (HeaderOffset != 0) ? HeaderOffset : fileStreamLength; 
			
			//--------------------------------------------------------------------------
			UInt64 modDataLength = dataLength % dataPointLength;

			// With an odd byte count the trailing byte is dropped from the caller's stream length.
			// For example, 1001 bytes logs a warning, cuts fileStreamLength by 1 and returns 500
			// points.
			if (modDataLength != 0)
			{
				LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataPointLength={2}", FilePath, dataLength, dataPointLength);
				fileStreamLength = fileStreamLength - modDataLength;
			}
			return dataLength / dataPointLength;

		}

		//---------------------------------------------------------------------------------
		public override UInt64 GetSamplesCountToGo(ref UInt64 fileStreamLength)
		{
			// NChan must be nonzero, or the integer modulo throws DivideByZeroException.
			UInt64 dataCount = GetDataCountToGo(ref fileStreamLength);
			UInt64 mod = dataCount % NChan;

			// Points that do not fill a whole sample are cut from the caller's stream length, two
			// bytes each. For example, 500 points over 3 channels leave 2 points, so 4 bytes are
			// removed and 166 samples are returned.
			if (mod != 0)
			{
				fileStreamLength = fileStreamLength - mod * 2;
			}

			return dataCount / NChan;
		}

		//---------------------------------------------------------------------------------
		public override UInt64 GetDataOffset(UInt64 dataLength, UInt64 samplesCountToGo)
		{
			// The data is taken to end either at dataLength or at HeaderOffset, and the offset is
			// that end minus the bytes the remaining samples need. For example, HeaderOffset 10000
			// with 1000 samples and a SampleLength of 8 gives 2000.
			if (HeaderOffset == 0)
				return dataLength - samplesCountToGo * SampleLength;

			return HeaderOffset - samplesCountToGo * SampleLength;
		}

		//---------------------------------------------------------------------------------
		public override ushort ReadDataPoint()
		{
			return DataReader.ReadUInt16();
		}
		
		//---------------------------------------------------------------------------------
		public override bool ReplacePatientInfo(string propName, string propValue)
		{
			// The header is rewritten in place. New text longer than the old line is not written,
			// so the bytes of the following line are kept.
			FileStream strm = null;
			string msg;
			try
			{
				strm = new FileStream(this.HeaderPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			}
			catch (Exception ex)
			{
				if (m_ErrorMessageLevel > 0)
				{
					msg = "Cannot open file '" + this.HeaderPath + "'.\n\n" + ex.Message;
					MessageBox.Show(msg, "Replace Patient Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return false;
			}
			// The header text starts at HeaderOffset, which is 0 when the header has a file of its
			// own.
			strm.Seek((long)m_HeaderOffset, SeekOrigin.Begin);

			// pos is counted by hand because StreamReader reads ahead, so strm.Position does not
			// mark the start of the line just read.
			long pos = strm.Position;

			StreamReader reader = new StreamReader(strm);
			string line = "";

			string tagProp = propName + " = ";

			bool IsProfileUpdated = false;

            string tagComment = "Comment = ";
            string tagPatientName = "PatientName = ";
            int commentLength = 0;
            bool gotComment = false;

            int lineLength;

			while ((line = reader.ReadLine()) != null)
			{
				// Each line adds its characters plus one separator character. Positions are
				// counted in characters, so they match file bytes only when each character takes
				// one byte.
				pos = pos + line.Length + 1;

                if (line.StartsWith(tagPatientName))
                {
                    // When PatientName follows a Comment block, pos moves forward one more byte
                    // for each continuation line of that comment.
                    if (gotComment)
                    {
                        gotComment = false;
                        pos = pos + commentLength;
                    }
                }
				if(line.StartsWith(tagProp))
				{
					// Goes back to the first character of the matched line, which now lies a whole
					// line plus one separator behind pos.
					strm.Seek(pos - line.Length - 1, SeekOrigin.Begin);
					

					//write new contenet
					lineLength = line.Length;
					line = tagProp + propValue;
                    if (line.Length > lineLength)
                    {
                        break;
                    }
                    if (line.Length < lineLength)
                    {
                        // Padding with spaces keeps the line length, so no byte after it moves.
                        line += new String(' ', lineLength - line.Length);
                    }
                    StreamWriter writer = new StreamWriter(strm);
					// With an empty NewLine, WriteLine adds no separator and the line ending
					// already in the file stays as it is.
					writer.NewLine = "";
                    writer.WriteLine(line);
					writer.Flush();
					writer.Close();

					IsProfileUpdated = true;
					break;
				}
                else if (line.StartsWith(tagComment))
                {
                    gotComment = true;
                }
                else if (gotComment)
                {
                    ++commentLength;
                }
			}

			reader.Close();
			strm.Close();

			return IsProfileUpdated;
		}

        //---------------------------------------------------------------------------------
        public override Exception CorrectMpegFileEvents(string oldRoot, string newRoot)
        {
            // Only correct path, name and ext, not the slice number.
            string statStr = "MPEG File ";
            // Every failure is returned as an Exception with this prefix; the method throws none
            // of its own.
            string defStr = "Cannot replace '" + statStr + "' event";

            // Equal lengths let each event line be rewritten in place without moving the rest of
            // the file.
            if(oldRoot.Length != newRoot.Length)
                return new Exception(defStr + ": different slice name lengths");

            FileStream strm = null;

            try
            {
                strm = new FileStream(this.HeaderPath, 
                    FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch (Exception ex)
            {
                string msg = defStr + " for file '" + this.HeaderPath + "':\n\n" + ex.Message;
                return new Exception(msg);
            }

            strm.Seek((long)m_HeaderOffset, SeekOrigin.Begin);

            StreamReader reader = new StreamReader(strm);

            string line = "";

            Exception failure = null;

            StreamWriter writer = new StreamWriter(strm);
            // An empty NewLine keeps WriteLine from adding a separator, so the original line
            // ending stays.
            writer.NewLine = "";

            // Positions are tracked by hand because the reader's read-ahead buffer hides the real
            // file position.
            long prevLinePosInFile = strm.Position;  // pos in file where previously read line starts

            int lineLen, lineSep, statStrPos, oldRootPos, charsToBlank;
            long thisLinePosInFile;  // pos in file where this line starts
            while ((line = reader.ReadLine()) != null)
            {
                //-------------check CR/LF separator between this line and next one-----------
                //-------------for this reason peek next char, position file to it, ----------
                //--------------then return to where this line started ----------------------

                //-------------this is all to avoid usage of file position-------------------

                lineLen = line.Length;
                // The buffer is dropped before each seek so that Peek reads from the new position
                // and not from stale buffered text.
                reader.DiscardBufferedData();
                reader.BaseStream.Seek(prevLinePosInFile + lineLen, SeekOrigin.Begin); //pos where sep should start
                lineSep = 0;
                int ch = reader.Peek();
                // A carriage return counts as a two-byte separator, taken to be CR followed by LF.
                // For example, a 3-character line at 100 followed by CR LF puts the next line at
                // 105.
                if(ch == '\r')
                {
                    lineSep = 2;
                }
                else if(ch == '\n') // strange case (normal files with CR/LF never have this case)
                {
                    lineSep = 1;
                }
                else // no separator, last line in file
                {
                    lineSep = 0;
                }

                thisLinePosInFile = prevLinePosInFile + lineSep + lineLen;
                reader.DiscardBufferedData();
                reader.BaseStream.Seek(thisLinePosInFile, SeekOrigin.Begin); //restore this line pos

                //---------------check if line is MPEG event--------------------
                statStrPos = line.IndexOf(statStr);
                // Lines without the MPEG tag are skipped, and only the running position moves on.
                if(statStrPos == -1)
                {
                    prevLinePosInFile = thisLinePosInFile;
                    continue; // not the event
                }

                //---------------it is file the event---------------------------
                oldRootPos = line.IndexOf(oldRoot, statStrPos);
                // A missing root records a failure and the scan goes on; a later failure replaces
                // an earlier one, and null is returned when none occurred.
                if(oldRootPos == -1)
                {
                    failure = new Exception(defStr + ": '" + oldRoot + "' not found.");
                    prevLinePosInFile = thisLinePosInFile;
                    continue;
                }

                //-------------blank tail content---------------------------------
                charsToBlank = line.Length;
                // Only the first match of oldRoot at or after the tag is replaced, and text after
                // the root, such as a slice number, is kept.
                line = line.Substring(0, oldRootPos) + newRoot + 
                    line.Substring(oldRootPos + oldRoot.Length);
                if(line.Length < charsToBlank)
                {
                    line += new String(' ', charsToBlank - line.Length);
                }
                else if(line.Length > charsToBlank)
                {
                    // should never happen due to the check at the beginning ot the code
                    failure = new Exception(defStr + ": different slice name lengths");
                    prevLinePosInFile = thisLinePosInFile;
                    continue;
                }

                // The writer goes back to the start of the line, and Flush puts the bytes in the
                // file before the reader seeks again.
                writer.BaseStream.Seek(prevLinePosInFile, SeekOrigin.Begin);
                writer.WriteLine(line);
                writer.Flush();

                //----------------position reader at the beginning of next line--------
                reader.BaseStream.Seek(thisLinePosInFile, SeekOrigin.Begin);
                // The reader is set to the next line and its buffer dropped, so the next ReadLine
                // does not return text read before the write.
                reader.DiscardBufferedData();

                prevLinePosInFile = thisLinePosInFile;
            }

            writer.Close();
            reader.Close();
            strm.Close();

            return failure;
        }
		//---------------------------------------------------------------------------------
		public override bool HasMoreSlices()
		{
			// GetNextSliceFilePath returns an empty string when the next file does not exist.
			string nextSlicePath = GetNextSliceFilePath(this.FilePath);

			if (nextSlicePath != null && nextSlicePath != "")
				return true;

			return false;
		}

		//---------------------------------------------------------------------------------
		public override bool SwitchToNextSlice()
		{
			string nextSlicePath = GetNextSliceFilePath(this.FilePath);
			
			if (nextSlicePath != null && nextSlicePath != "")
			{
				// The next file's first scan is this file's first scan plus its length in scans,
				// so scans run on across files.
				ulong nextSlideStartScan = this.CurrentSliceStartScan + this.DataLengthScans(this.FilePath);

				EegDataInfoSELRIVIA nextSlideInfo = new EegDataInfoSELRIVIA(nextSlicePath, nextSlideStartScan, Clock);
				// An unreadable next file leaves this instance unchanged and returns false.
				if (nextSlideInfo.Valid == false)
					return false;

				//Update the step events:
				double newstepTime = nextSlideInfo.BeginDateTime.Subtract(BeginDateTime).TotalSeconds;

				//Add a time break if a stop or pause event is present in the auxiliary files.
				TimeSpan ts = (nextSlideInfo.BeginDateTime.Subtract(Clock.GetDateTime(nextSlideStartScan)));
				// ts is the gap between the next file's recorded start and the time the clock
				// reaches at its first scan. For example, if the clock reaches 10:10:00 but the
				// next file starts at 10:12:00, a 120-second break and a TimeBreak event are
				// added; a zero or negative gap adds nothing.
				if (ts.TotalSeconds > 0)
				{
					Clock.AddTimeBreak(nextSlideStartScan, ts.TotalSeconds);
					this.EegEvents.AddEegEvent(new EegEvent(newstepTime, nextSlideStartScan, "TimeBreak", "Sample: " + ts.TotalSeconds));
				}

				// Breaks found inside the next file are merged into this clock, and its events are
				// shifted by its start scan and step time.
				Clock.AddSliceTimeBreaks(nextSlideInfo.Clock.TimeBreaks);
				//Add events from current and new header:
				this.EegEvents.AddSliceEegEvents(nextSlideInfo.EegEvents, nextSlideStartScan, newstepTime);

				//Set current fields according to new file (current file becomes new file)
				this.FilePath = nextSlicePath;
				// Paths, Date and Time are replaced only after the step time and the gap have been
				// computed.
				this.HeaderPath = nextSlideInfo.HeaderPath;

				this.Date = nextSlideInfo.Date;
				this.Time = nextSlideInfo.Time;
				this.SliceIndex++;

				this.CurrentSliceStartScan = nextSlideStartScan;

				return true;
			}
			return false;
		}

		//---------------------------------------------------------------------------------
		public override string[] GetAllSliceNames()
		{
			// The current file comes first, followed by each sibling with the same base name and a
			// numeric extension.
			ArrayList alFilesNames = new ArrayList();
			alFilesNames.Add(Path.GetFileName(this.FilePath));

			string filename = Path.GetFileNameWithoutExtension(this.FilePath);
			string path = Path.GetDirectoryName(this.FilePath);

			string[] sliceFiles = Directory.GetFiles(path, filename + ".*");

			string ext;

			foreach (string sliceFilePath in sliceFiles)
			{
				ext = Path.GetExtension(sliceFilePath);
				ext = ext.TrimStart(new char[] { '.' });
				try
				{
					// The parsed number is not used; only whether parsing succeeds decides if the
					// file is a numbered part.
					int num = int.Parse(ext);
				}
				catch
				{
					continue; //This is not a slice file
				}
				alFilesNames.Add(Path.GetFileName(sliceFilePath));
			}

			return (string[])alFilesNames.ToArray(typeof(string));
		}

        //---------------------------------------------------------------------------------
        public override string[] GetAllExamAuxFileNames()
        {
            ArrayList alFilesNames = new ArrayList();

            // Only the ".rev" and ".stt" siblings that exist are listed, so the result can be
            // empty.
            string tmpFilePath = Path.ChangeExtension(this.FilePath, ".rev");
            if (File.Exists(tmpFilePath))
            {
                alFilesNames.Add(Path.GetFileName(tmpFilePath));
            }

            tmpFilePath = Path.ChangeExtension(this.FilePath, ".stt");
            if (File.Exists(tmpFilePath))
            {
                alFilesNames.Add(Path.GetFileName(tmpFilePath));
            }
            return (string[])alFilesNames.ToArray(typeof(string));
        }


		//----------------------------------------------------------------------------------
		//Private methods
		//----------------------------------------------------------------------------------

		//---------------------------------------------------------------------------------
		public EegDataInfoSELRIVIA(string inputFilePath, ulong sliceStartScan, ADataClock examClock)
		{
			bool res = ReadHeader(inputFilePath, sliceStartScan, examClock);
            // A false result without a stored exception still leaves an error here for callers to
            // see.
            if (!res && m_Exception == null)
            {
                m_Exception = new Exception("Cannot read file header '" + inputFilePath + "'");
            }
		}

		//---------------------------------------------------------------------------------
		~EegDataInfoSELRIVIA()
		{
			// Closes the shared log that ReadHeader opens.
			LogFile.SClose();
		}

		//---------------------------------------------------------------------------------
		private static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			string dir = Path.GetDirectoryName(currentSliceFilePath);
			string name = Path.GetFileNameWithoutExtension(currentSliceFilePath);
			// The extension is compared in lower case, and a result of "" means no next file
			// exists.
			string ext = Path.GetExtension(currentSliceFilePath).ToLower();

			if (ext == ".eeg")  //First slice after eeg file
			{
				ext = ".001";
			}
			else 
			{
				// ".001" becomes ".002", and ".999" becomes ".1000" because padding only adds
				// zeros up to three digits. An extension that is neither ".eeg" nor a number makes
				// int.Parse throw FormatException.
				ext = (int.Parse(ext.Substring(1)) + 1).ToString();
				ext = "." + ext.PadLeft(3, '0');
			}

			string nextSlicePath = Path.Combine(dir, name + ext);
            if (File.Exists(nextSlicePath))
			{
				return nextSlicePath;
			}

			return "";
		}

		//---------------------------------------------------------------------------------
		private bool ReadHeader(string inputFilePath, ulong sliceStartScan, ADataClock examClock)
		{
			bool flag = false;

			// A numeric extension marks a numbered part of the recording, so "x.002" counts while
			// "x.eeg" does not.
			bool isSlice = true;
			try
			{
				string extTest = Path.GetExtension(inputFilePath);
				extTest = extTest.TrimStart(new char[] { '.' });
				int num = int.Parse(extTest);
			}
			catch
			{
				isSlice = false;
			}

			// A numbered part keeps its extension in the header name, for example "x.001.selrivia",
			// while the base file uses "x.selrivia". With no separate header, the header is read from
			// the end of the input file itself.
			string headerPath = Path.Combine(Path.GetDirectoryName(inputFilePath), 
				(isSlice ? Path.GetFileName(inputFilePath) : Path.GetFileNameWithoutExtension(inputFilePath)) + ".selrivia");
			if(!File.Exists(headerPath))
			{
				headerPath = inputFilePath;
			}

			FileStream inputFs = null;
			try
			{
				inputFs = new FileStream(headerPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch (Exception ex)
			{
				string msg = "Cannot open file '" + headerPath + "'.\n\n" + ex.Message;
				this.Exception = new Exception(msg);
				return false;
			}

			this.m_HeaderOffset = 0;
			
			// Without a separate header, the last four bytes of the file hold the header's start
			// offset, which BinaryReader reads as a little-endian UInt32.
			if (Path.GetExtension(headerPath).ToLower() != ".selrivia")
			{
				BinaryReader reader = new BinaryReader(inputFs);
				reader.BaseStream.Seek(-4, SeekOrigin.End);
				this.m_HeaderOffset = reader.ReadUInt32();
			}

			string line = "";
			StreamReader rdr = new StreamReader(inputFs);

            try
            {
                // A seek or read failure, or an empty header, returns false with no exception set,
                // so the constructor adds its generic one.
                rdr.BaseStream.Seek((long)m_HeaderOffset, SeekOrigin.Begin);
                line = rdr.ReadLine();
            }
            catch
            {
                rdr.Close();
                return false;
            }

            if (line == null)
            {
                rdr.Close();
                return false;
            }

			// These are reset so that a header missing some keys leaves no values from an earlier
			// read.
			this.FileFormat = "";
			this.NChan = 0;
			this.Labels = null;
			this.UvPerBit = null;
			this.DataOffset = 0;
			this.ZeroOffset = 0;

			bool commentStart = false;
			bool isCommentAbsent = true; 

			while (line != null)
			{
				if (line.StartsWith("FileFormat = "))
				{
					isCommentAbsent = false;

					this.FileFormat = line.Substring("FileFormat = ".Length).Trim();
					// Only formats starting with "SELRIVIA-1" are accepted; any other stops
					// parsing with an error and returns false.
					if (!this.FileFormat.StartsWith("SELRIVIA-1"))
					{
						this.Exception = new Exception("Format '" + FileFormat + "' not supported.");
						flag = false;
						break;
					}
					flag = true;
				}
				else
				{
                    // Until a FileFormat line has been seen, any other line makes the header
                    // invalid, so FileFormat must be the first line.
                    if(isCommentAbsent)
                    {
                        rdr.Close();
                        return false;
                    }
					// A Comment value can span lines: each following line is added after a newline
					// until PatientName, and the newlines become spaces after parsing.
					if (line.StartsWith("Comment = ") || commentStart)
					{
						if (commentStart == false)
						{
							this.Comment = line.Substring("Comment = ".Length).Trim();
							commentStart = true;
						}
						else
							if (!line.StartsWith("PatientName = "))
						{
							this.Comment = this.Comment + "\n" + line.Trim();
						}
					}
				}

				if (line.StartsWith("PatientName = "))
				{
					commentStart = false;
					this.PatientName = line.Substring("PatientName = ".Length).Trim();
				}
				else
					if (line.StartsWith("PatientId = "))
				{
					this.PatientId = line.Substring("PatientId = ".Length).Trim();
				}
				else
					if (line.StartsWith("PatientDob = "))
				{
					this.PatientDob = line.Substring("PatientDob = ".Length).Trim();
				}
				else
					if (line.StartsWith("Sex = "))
				{
					this.Sex = line.Substring("Sex = ".Length).Trim();
				}
				else
					if (line.StartsWith("Examiner = "))
				{
					this.Examiner = line.Substring("Examiner = ".Length).Trim();
				}
				else
					if (line.StartsWith("Date = "))
				{
					this.Date = line.Substring("Date = ".Length).Trim();
				}
				else
					if (line.StartsWith("Time = "))
				{
					this.Time = line.Substring("Time = ".Length).Trim();
				}
				else
					if (line.StartsWith("Rate = "))
				{
					string rateStr = line.Substring("Rate = ".Length).Trim();
					int SpaceIndex = rateStr.IndexOf(" ");
					if(SpaceIndex != -1)
					{
						// Only the number before the first space is kept, so "256 Hz" gives 256,
						// and the clock's master rate follows.
						rateStr = rateStr.Substring(0, SpaceIndex).Trim();
					}
                    this.Rate = int.Parse(rateStr);
					this.Clock.MasterSampleRate = this.Rate; 
				}
				else
					if (line.StartsWith("NchanFile = "))
				{
					this.NChan = uint.Parse(line.Substring("NchanFile = ".Length));
				}
				else
					if (line.StartsWith("UvPerBit = "))
				{
					double uvPerBit = double.Parse(line.Substring("UvPerBit = ".Length), CultureInfo.InvariantCulture);
					// The array is sized from NChan, so NchanFile must come before UvPerBit;
					// otherwise NChan is still 0 and the array is empty.
					this.UvPerBit = new double[this.NChan];
					for (int i = 0; i < this.UvPerBit.Length; i++)
					{
						this.UvPerBit[i] = uvPerBit;
					}
				}
				else
					if (line.StartsWith("MontageRaw = "))
				{
					string str = line.Substring("MontageRaw = ".Length);
					char[] charsToTrim = { ',' };
					// For example, "Fp1,F3,C3,\r" becomes the labels "Fp1", "F3" and "C3"; spaces
					// after inner commas stay in the labels.
					this.Labels = str.Trim(s_charsToTrim).Trim(charsToTrim).Split(charsToTrim);
				}
				else
					if (line.StartsWith("DataOffset = "))
				{
					this.DataOffset = ulong.Parse(line.Substring("DataOffset = ".Length));
				}
				else
					if (line.StartsWith("eeg_number = "))
				{
					this.Eeg_number = line.Substring("eeg_number = ".Length).Trim();
				}
				else
					if (line.StartsWith("technician_name = "))
				{
					this.Technician_name = line.Substring("technician_name = ".Length).Trim();
				}
				else
					if (line.StartsWith("last_meal = "))
				{
					this.Last_meal = line.Substring("last_meal = ".Length).Trim();
				}
				else
					if (line.StartsWith("last_sleep = "))
				{
					this.Last_sleep = line.Substring("last_sleep = ".Length).Trim();
				}
				else
					if (line.StartsWith("patient_state = "))
				{
					this.Patient_state = line.Substring("patient_state = ".Length).Trim();
				}
				else
					if (line.StartsWith("activations = "))
				{
					this.Activations = line.Substring("activations = ".Length).Trim();
				}
				else
					if (line.StartsWith("sedation = "))
				{
					this.Sedation = line.Substring("sedation = ".Length).Trim();
				}
				else
					if (line.StartsWith("impressions = "))
				{
					this.Impressions = line.Substring("impressions = ".Length).Trim();
				}
				else
					if (line.StartsWith("summary = "))
				{
					this.Summary = line.Substring("summary = ".Length).Trim();
				}
				else
					if (line.StartsWith("age = "))
				{
					this.Age = line.Substring("age = ".Length).Trim();
				}
				else
					if (line.StartsWith("medications = "))
				{
					this.Medications = line.Substring("medications = ".Length).Trim();
				}
				else
					if (line.StartsWith("history = "))
				{
					this.History = line.Substring("history = ".Length).Trim().Replace("\n", " ");
				}
				else
					if (line.StartsWith("diagnosis = "))
				{
				}
				else
                    if (line.StartsWith("interpretation = "))
                    {
                    }
				else
                    if (line.StartsWith("correlation = "))
                    {
                    }
				else
					if (line.StartsWith("medical_record_number = "))
				{
					this.Medical_record_number = line.Substring("medical_record_number = ".Length).Trim();
				}
				else
					if (line.StartsWith("location = "))
				{
					this.Location = line.Substring("location = ".Length).Trim();
				}
				else
					if (line.StartsWith("referring_physician = "))
				{
					this.Referring_physician = line.Substring("referring_physician = ".Length).Trim();
				}
				else
					if (line.StartsWith("technical_info = "))
				{
					this.Technical = line.Substring("technical_info = ".Length).Trim();
				}
				else
					if (line.StartsWith("sleep = "))
				{
				}
				else
					if (line.StartsWith("indication = "))
				{
					this.Indication = line.Substring("indication = ".Length).Trim();
				}
				else
					if (line.StartsWith("alertness = "))
				{
					this.Alertness = line.Substring("alertness = ".Length).Trim();
				}
				else
					if (line.StartsWith("protocol = "))
				{
					this.Protocol = line.Substring("protocol = ".Length).Trim();
				}
				else
					if (line.StartsWith("RefName = "))
				{
				}
				else
					if (line.StartsWith("DateEnd = "))
				{
				}
				else
					if (line.StartsWith("TimeEnd = "))
				{
				}
				else
					if (line.StartsWith("[Events]"))
				{
					// The clock's start is set from BeginDateTime when the event section begins.
					this.Clock.StartDateTime =  this.BeginDateTime;

					double eventTime = 0;
					ulong eventScan = 0;
					string eventName = "";
					string eventValue = "";
					string eventNotes = "";
					string[] eventTags = null;

					// Events are parsed until a line starting with "NextFile" or the end of the
					// text. ParseEvent receives the reader by reference and may read further
					// lines. That NextFile line is not seen by the outer loop, which reads on from
					// the following line.
					while ((line = rdr.ReadLine()) != null && !line.StartsWith("NextFile"))
					{
						if (ParseEvent(null, ref line, ref rdr, ref eventTime, ref eventScan, ref eventName, ref eventValue, ref eventNotes, ref eventTags))
						{
							EegEvent eegEvent = new EegEvent(eventTime, eventScan, eventName, eventNotes);
							eegEvent.source = "EEG exam";
							if (eventTags != null && eventTags.Length > 0)
							{
								// The first event tag, when present, becomes the event's channel
								// name.
								eegEvent.chName = eventTags[0];
							}

							this.EegEvents.AddEegEvent(eegEvent);
						}
					}
					
				}
				line = rdr.ReadLine();
			}

			rdr.Close();
			inputFs.Close();

			this.Comment = this.Comment.Replace("\n", " ");

			if (flag == false)
			{
				return false;
			}

			this.FilePath = inputFilePath;
			this.HeaderPath = headerPath;

			Exception ex1 = null;
			// For the first file a new clock is built from its start time and rate, and it
			// replaces the clock passed in.
			if (sliceStartScan == 0)   //First file of the exam
			{
				examClock = new ADataClock(BeginDateTime, Rate);
			}
			EegEvents doctorEvents = ReadDoctorComments(inputFilePath, examClock, out ex1);
			if (doctorEvents != null)
			{
				//Cut Doctor Comments to belong this slice:
				ulong sliceEndScan = sliceStartScan + this.DataLengthScans(inputFilePath);
				// Only doctor comments whose scan lies in the half-open range from this file's
				// start scan to its end are kept. For example, a start of 0 and a length of 30000
				// scans keeps scans 0 to 29999. The loop stops at the first comment past the end,
				// so comments are expected in scan order.
				foreach (EegEvent de in doctorEvents.EventList)
				{
					if (de.scan < sliceStartScan)
					{
						continue;
					}
					if (de.scan >= sliceEndScan)
					{
						break;
					}
					this.EegEvents.AddEegEvent(de);
				}
			}

			// Success clears any exception stored by an earlier step.
			this.Exception = null;

			bool fileAppend = false;

			try
			{
				string fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), FILE_NAME);

				if (!fileAppend && File.Exists(fileName))
				{
					// The log next to the executable is deleted and reopened on each successful
					// read, so HasErrors reports only messages written since then. Failures to
					// open it are ignored.
					File.Delete(fileName);
				}

				LogFile.SOpen(fileName, fileAppend);
			}
			catch {}
			
			return true;
		}
	}
}
