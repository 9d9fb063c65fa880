/*
 * Describes one EEG recording: its channel count, per-channel scaling, byte layout, labels and the
 * patient and exam text fields, plus the montage, the filters, the event list and the clock used
 * to turn raw samples into microvolt traces. Static factories fill an instance from one of four
 * sources: three format readers tried in turn, a pipe-delimited export line, XML strings fetched
 * from a reporter plugin, or a pipe-delimited serialized string. ParseEvent reads event lines one
 * at a time. A montage event in that input replaces MontageTable, which ApplyMontage, LabelsOut
 * and NChanRemontaged then use, so Labels must be filled before events are parsed. Time-break
 * events are added to Clock as they are parsed, and each factory that completes sets the clock's
 * start from Date and Time.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using FenreLin.AData;

namespace EegAnalyzers
{
    /// <summary>
    /// Holds the shared data and default behaviour for a recording; its virtual members return
    /// neutral answers (no slices, no data left, nothing to read) that derived classes may
    /// override.
    /// </summary>
    [ComVisible(false)]
    public class EegDataInfo
    {
        /// <summary>
        /// Recorded channel count; SampleLength uses it as two bytes per channel for each scan.
        /// </summary>
        public uint NChan = 0;
        public string[] Labels = null;
        /// <summary>
        /// Microvolts per raw unit, one entry for each recorded channel; ApplyMontage reads it at
        /// the input index and never checks for null, so it must be sized before samples are
        /// converted.
        /// </summary>
        public double[] UvPerBit = null;
        public double[] UvCal = null;
        public double[] UvOffset = null;
        /// <summary>
        /// Raw value treated as zero volts; WordToUV subtracts it only when it is non-zero.
        /// </summary>
        public int ZeroOffset = 0;
        /// <summary>
        /// Byte position where sample data begins; DataLengthScans excludes these bytes before
        /// dividing by the scan size.
        /// </summary>
        public ulong DataOffset = 0;
        public double Rate = 0;
        /// <summary>
        /// Scans per epoch is the sample rate divided by epochs per second, truncated: 256 Hz at 1
        /// epoch per second gives 256, and 500 Hz at 3 gives 166.
        /// </summary>
        public uint ScansPerEpoch
        {
            get
            {
                return (uint)(Rate / EpochsPerSecond);
            }
        }
        public string FileFormat = "";
        public short EpochsPerSecond = 1;
        public string Comment = "";
        public string PatientName = "";
        public string PatientId = "";
        public string PatientDob = "";
        public string Sex = "";
        public string Examiner = "";
        public string Date = "";
        public string Time = "";
        public string Eeg_number = "";
        public string Technician_name = "";
        public string Last_meal = "";
        public string Last_sleep = "";
        public string Patient_state = "";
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

        //file to read
        string m_filePath = "";
        //format information
        string m_headerPath = "";
        //write time of the file
        DateTime m_lastWriteTime = DateTime.MinValue;
        //file to read
        BinaryReader m_dataReader = null;

        //the length of the file; memorized to allow grow checking
        ulong m_fileLength = 0;
        /// <summary>
        /// Size of the header in bytes; it is only stored and returned through HeaderLength.
        /// </summary>
        ulong m_headerLength = 0;


        /// <summary>
        /// Created empty with the object; EegEvents returns this same instance and has no setter.
        /// </summary>
        EegEvents m_EegEvents = new EegEvents();
        /// <summary>
        /// Takes time breaks from ParseEvent, and its StartDateTime from BeginDateTime when a
        /// factory finishes.
        /// </summary>
        FenreLin.AData.ADataClock m_Clock = new FenreLin.AData.ADataClock();

        //montage
        MontageTable m_montageTable = null;
        /// <summary>
        /// Per-output-channel filter chains; a null array skips that stage in ApplyMontage, and a
        /// non-null array needs one entry for each output channel.
        /// </summary>
        LoFilter[] m_LoFilters = null;
        Butter2Pole[] m_HiFilters = null;
        NotchFilter[] m_NotchFilters = null;

        /// <summary>
        /// Starts as an unsupported-format error, so Valid stays false until a reader sets this to
        /// null.
        /// </summary>
        protected Exception m_Exception = new Exception("Format not supported.");

        // Multi-Elements persistance properties
        int m_sliceIndex = -1;
        /// <summary>
        /// Used with SliceIndex, which starts at -1 before any slice is selected.
        /// </summary>
        ulong m_currentSliceStartScan = 0;

        protected int m_ErrorMessageLevel = 0;


        public EegDataInfo() { }

        public System.IO.BinaryReader DataReader
        {
            get { return m_dataReader; }
            set { m_dataReader = value; }
        }
        public LoFilter[] LoFilters
        {
            get { return m_LoFilters; }
            set { m_LoFilters = value; }
        }
        public Butter2Pole[] HiFilters
        {
            get { return m_HiFilters; }
            set { m_HiFilters = value; }
        }
        public NotchFilter[] NotchFilters
        {
            get { return m_NotchFilters; }
            set { m_NotchFilters = value; }
        }
        /// <summary>
        /// Montage labels take the form "Pos-Neg", or "Pos-Ref" when the channel has no negative
        /// input.
        /// </summary>
        public string[] LabelsOut  // for montage labels
        {
            get
            {
                if((m_montageTable != null))
                {
                    string[] montage_labels_out = new string[NChanRemontaged];
                    for(int i = 0; i < NChanRemontaged; i++)
                    {
                        // With Labels {"Fp1","F3"}, a channel with Pos 0 and Neg 1 becomes
                        // "Fp1-F3"; with Neg -1 it becomes "Fp1-Ref".
                        string lab = Labels[m_montageTable.Channels[i].Pos];
                        int neg = m_montageTable.Channels[i].Neg;
                        if(neg < 0)
                            lab += "-Ref";
                        else
                            lab += "-" + Labels[neg];
                        montage_labels_out[i] = lab;
                    }
                    return montage_labels_out;
                }
                return Labels;
            }
        }

        /// <summary>
        /// Setting the path clears the stored length and write time, so IsGrowing reports true
        /// again for any file that exists.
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
        public DateTime LastWriteTime
        {
            get { return m_lastWriteTime; }
            set { m_lastWriteTime = value; }
        }
        public MontageTable MontageTable
        {
            get { return m_montageTable; }
            set { m_montageTable = value; }
        }
        public Exception Exception
        {
            get { return m_Exception; }
            set { m_Exception = value; }
        }
        /// <summary>
        /// True only once a reader has cleared the exception.
        /// </summary>
        public bool Valid
        {
            get { return m_Exception == null; }
        }
        public int SliceIndex
        {
            get { return m_sliceIndex; }
            set { m_sliceIndex = value; }
        }
        public ulong CurrentSliceStartScan
        {
            get { return m_currentSliceStartScan; }
            set { m_currentSliceStartScan = value; }
        }
        public EegEvents EegEvents
        {
            get { return m_EegEvents; }
        }
        public FenreLin.AData.ADataClock Clock
        {
            get { return m_Clock; }
        }

        /// <summary>
        /// Joins Date and Time with a space and parses the result; any parse failure gives
        /// DateTime.MinValue rather than an exception.
        /// </summary>
        public DateTime BeginDateTime
        {
            get
            {
                try
                {
                    return DateTime.Parse(Date + " " + Time);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Compares the file's current write time with the stored one; after ResetLive the stored
        /// value is MinValue, so an existing file counts as growing until ResetLastWriteTime
        /// records its real time.
        /// </summary>
        public bool IsGrowing()
        {
            return File.Exists(m_filePath) && File.GetLastWriteTime(m_filePath) != m_lastWriteTime;
        }
        /// <summary>
        /// An empty path stores MinValue instead of querying the file system.
        /// </summary>
        public void ResetLastWriteTime()
        {
            if (m_filePath != "")
                m_lastWriteTime = File.GetLastWriteTime(m_filePath);
            else
                m_lastWriteTime = DateTime.MinValue;
        }
        /// <summary>
        /// Clears both values that live growth checks rely on; the FilePath setter calls it.
        /// </summary>
        public void ResetLive()
        {
            m_fileLength = 0;
            m_lastWriteTime = DateTime.MinValue;
        }
        /// <summary>
        /// Converts one scan of raw words into one microvolt value for each element of sampleOut,
        /// then runs the filter chains; sampleOut's length decides how many channels are processed,
        /// and the method returns true in every case.
        /// </summary>
        public bool ApplyMontage(ushort[] sampleIn, bool bReferential, ref double[] sampleOut)
        {
            for(int ch = 0; ch < sampleOut.Length; ch++)
            {
                double yo = 0;
                // With no montage, or when referential output is asked for, output channel ch is
                // read straight from input channel ch.
                if((m_montageTable == null) || bReferential)
                {
                    ushort vi = sampleIn[ch];
                    yo = WordToUV(vi, ZeroOffset, UvPerBit[ch], UvCal != null ? UvCal[ch] : 1.0, UvOffset != null ? UvOffset[ch] : 0.0);
                }
                else
                {
                    int irec;
                    // Bipolar case: the value is the scaled positive input minus the scaled
                    // negative input; for example 50 µV times 1 minus 20 µV times 1 gives 30 µV.
                    irec = m_montageTable.Channels[ch].Pos;
                    double yPos = WordToUV(sampleIn[irec], ZeroOffset, UvPerBit[irec], UvCal != null ? UvCal[irec] : 1.0, UvOffset != null ? UvOffset[irec] : 0.0);
                    yPos *= m_montageTable.Channels[ch].PosFactor;

                    double yNeg = 0.0;
                    irec = m_montageTable.Channels[ch].Neg;
                    // A negative Neg index means no negative input, so only the positive term is
                    // kept.
                    if(irec >= 0)
                    {
                        yNeg = WordToUV(sampleIn[irec], ZeroOffset, UvPerBit[irec], UvCal != null ? UvCal[irec] : 1.0, UvOffset != null ? UvOffset[irec] : 0.0);
                        yNeg *= m_montageTable.Channels[ch].NegFactor;
                    }
                    yo = yPos - yNeg;
                }

                // Filter order is low, then high, then notch, each applied to the output channel
                // index.
                yo = m_LoFilters != null ? m_LoFilters[ch].Apply(yo) : yo;
                yo = m_HiFilters != null ? m_HiFilters[ch].Apply(yo) : yo;
                yo = m_NotchFilters != null ? m_NotchFilters[ch].Apply(yo) : yo;

                sampleOut[ch] = yo;
            }
            return true;
        }

        /// <summary>
        /// Setting the length also seeks DataReader's stream to that byte offset, so DataReader
        /// must be assigned first.
        /// </summary>
        public virtual ulong FileLength
        {
            get { return m_fileLength; }
            set
            {
                m_fileLength = value;
                DataReader.BaseStream.Seek((long)value, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Counts whole scans in a file: 1,000,000 bytes with DataOffset 12,000 and 19 channels (38
        /// bytes per scan) gives 988,000 / 38 = 26,000.
        /// </summary>
        public virtual ulong DataLengthScans(string inputFilePath)
        {
            FileInfo fi = new FileInfo(inputFilePath);
            ulong dLength = (ulong)fi.Length - DataOffset;
            return dLength / SampleLength;
        }

        /// <summary>
        /// Zero when there is no montage; otherwise the montage's own channel count, which is also
        /// the length of LabelsOut.
        /// </summary>
        public virtual uint NChanRemontaged
        {
            get
            {
                if(m_montageTable == null)
                    return 0;
                return (uint)m_montageTable.NChan;
            }
        }
        /// <summary>
        /// Base defaults describe a single recording that is not live and has no errors.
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
        /// The base class reports exactly one slice, named after the data file.
        /// </summary>
        public virtual string[] GetAllSliceNames()
        {
            string[] sliceNames = new string[1];
            sliceNames[0] = Path.GetFileName(m_filePath);
            return sliceNames;
        }
        /// <summary>
        /// Auxiliary files are limited here to a ".rev" file beside FilePath; the result is empty
        /// when that file is absent.
        /// </summary>
        public virtual string[] GetAllExamAuxFileNames()
        {
            string revPath = Path.ChangeExtension(FilePath, ".rev");
            if(File.Exists(revPath))
            {
                string[] revPathNames = new string[1];
                revPathNames[0] = Path.GetFileName(revPath);
                return revPathNames;
            }
            return new string[0];
        }


        /// <summary>
        /// Two bytes per channel for each scan, matching the ushort samples ApplyMontage takes.
        /// </summary>
        public virtual ulong SampleLength
        {
            get { return 2 * NChan; }
        }
        /// <summary>
        /// Base versions report nothing left to read and return 0 for a data point.
        /// </summary>
        public virtual ulong GetDataCountToGo(ref ulong fileStreamLength)
        {
            return 0;
        }
        public virtual ulong GetSamplesCountToGo(ref ulong fileStreamLength)
        {
            return 0;
        }
        public virtual ushort ReadDataPoint()
        {
            return 0;
        }
        public virtual bool ReplacePatientInfo(string propName, string propValue)
        {
            return false;
        }
        public virtual Exception CorrectMpegFileEvents(string oldRoot, string newRoot)
        {
            return null;
        }
        /// <summary>
        /// Counts back from the end of the data: dataLength 988,000 with 100 scans left at 38 bytes
        /// each gives 984,200.
        /// </summary>
        public virtual ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
        {
            return dataLength - samplesCountToGo * this.SampleLength;
        }
        /// <summary>
        /// Parses one event line of the form time, tab, scan, tab, type, then a tab or a space,
        /// then text. It returns true when the line gives a usable event and false for separator
        /// lines, malformed or "DELETED" lines and the types that are meant to be dropped. For
        /// "12.5\t3200\t3\tonset" it sets evTime 12.5, evScan 3200, evType "Seizure" and evText
        /// "onset". It may read further lines from sr.
        /// </summary>
        public virtual bool ParseEvent(string eventSeparator, ref string strBuffer, ref StreamReader sr,
            ref double evTime, ref ulong evScan, ref string evType, ref string evBody, ref string evText, ref string[] evChannels)
        {
            // A line equal to the separator marks a block boundary and yields no event.
            if((eventSeparator != null) && (strBuffer == eventSeparator))
            {
                return false; // separator block signal
            }
            // Output values are reset only after the separator check, so on a separator line the
            // caller's previous values stay as they were.
            evTime = 0.0;
            evScan = 0;
            evType = "";
            evText = "";
            evBody = "";
            evChannels = null;

            int ichar = -1;
            int ifield = 0;


            // ifield is still 0 here, so the first field is everything before the first tab.
            int itab = strBuffer.IndexOf('\t', ifield);
            if(itab == -1)
                return false;
            string field = strBuffer.Substring(0, itab - ifield);
            if(field == "DELETED")
                return false;
            try
            {
                evTime = Double.Parse(field);
            }
            catch
            {
                return false;
            }
            ifield = itab + 1;

            // The scan field must parse as an unsigned integer; a negative or non-numeric value
            // rejects the line.
            itab = strBuffer.IndexOf('\t', ifield);
            if(itab == -1)
                return false;
            try
            {
                evScan = UInt64.Parse(strBuffer.Substring(ifield, itab - ifield));
            }
            catch
            {
                return false;
            }


            // get type of event
            ifield = itab + 1;
            // The type ends at a tab if one follows, otherwise at a space; with neither, the rest
            // of the line is the type and evText stays empty.
            itab = strBuffer.IndexOf('\t', ifield);
            if(itab != -1)
            {
                evType = strBuffer.Substring(ifield, itab - ifield);
                ifield = itab + 1;
                evText = strBuffer.Substring(ifield); // rest of the buffer 
            }
            else
            {
                itab = strBuffer.IndexOf(' ', ifield);
                if(itab != -1)
                {
                    evType = strBuffer.Substring(ifield, itab - ifield);
                    ifield = itab + 1;
                    evText = strBuffer.Substring(ifield); // rest of the buffer    
                }
                else
                    evType = strBuffer.Substring(ifield); // rest of the buffer    
            }

            // Numeric and keyword codes are mapped to type names. Cases that return exit at once;
            // cases that break fall through to the skip loop below.
            switch(evType)
            {
                case "0":
                    evType = "Comment";
                    return true;
                // Time-break handling: when the text carries "Sample: ", that many leading
                // characters are removed and a value with colons is turned into seconds, so
                // "00:01:30" becomes "90"; otherwise the break length is worked out from the
                // clock.
                case "1": // Remark
                    ichar = evText.IndexOf("Sample: ");
                    if(ichar != -1)
                    {
                        field = evText.Remove(0, "Sample: ".Length);
                        TimeSpan ts = TimeSpan.MinValue;
                        try
                        {
                            if(field.IndexOf(":") != -1)
                            {
                                ts = TimeSpan.Parse(field);
                                evBody = ts.TotalSeconds.ToString();
                            }
                            else
                                evBody = field;
                        }
                        catch
                        {
                            evBody = field;
                        }
                    }
                    else
                    {
                        // The gap is the event time minus the elapsed seconds the clock already
                        // gives for this scan; it is computed before the break is added, so this
                        // break does not count toward itself.
                        evBody = (evTime - Clock.GetElapsedSecondsWithBreaks(evScan)).ToString();
                        evText = evBody;
                    }
                    evType = "TimeBreak";
                    Clock.AddTimeBreak(evScan, evTime);
                    return true;
                case "3":
                    evType = "Seizure";
                    return true;
                case "4":
                    evType = "PatientEvent";
                    return true;
                // A segment adds a time break only when the clock judges the time and scan to be
                // one.
                case "6":
                    if(Clock.IsItTimeBreak(evScan, evTime))
                        Clock.AddTimeBreak(evScan, evTime);
                    evType = "Segment";
                    return true;
                // Montage event: "Lines:N" in the text gives how many following lines describe the
                // montage, and those lines are read from sr, which moves the reader forward.
                case "7": // Montage        
                    ichar = evText.IndexOf("Lines:");
                    int lines = -1;
                    if(ichar != -1)
                    {
                        try
                        {
                            lines = Int32.Parse(evText.Substring(ichar + "Lines:".Length));
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    // A count of 0 or 1, or no "Lines:" at all, leaves the current montage
                    // unchanged.
                    if(lines > 1)
                    {
                        ArrayList channelList = new ArrayList();

                        int ilines = 0;
                        int index = -1;
                        string posLabel = "";
                        string negLabel = "";

                        int indPos = -1;

                        while((strBuffer = sr.ReadLine()) != null)
                        {
                            ilines++;

                            // skip lines not in the standard montage form
                            if(strBuffer.StartsWith("ACC"))
                            {
                                // Lines starting "ACC", "AVG:" or "GAP:" count toward N but add no
                                // channel; reading stops once the count is reached.
                                if(ilines < lines)
                                    continue;
                                break;
                            }

                            if(strBuffer.StartsWith("AVG:"))
                            {
                                if(ilines < lines)
                                    continue;
                                break;
                            }

                            if(strBuffer.StartsWith("GAP:"))
                            {
                                if(ilines < lines)
                                    continue;
                                break;
                            }

                            // A line without a comma is not a channel line and ends montage
                            // reading early.
                            int ichar1 = strBuffer.IndexOf(',');
                            if(ichar1 == -1)
                                break;


                            // A hyphen is searched for only before the first comma, so
                            // "Fp1-F3,..." splits into Fp1 and F3.
                            int ichar0 = strBuffer.IndexOf('-', 0, ichar1);
                            ChannelDescription chd = new ChannelDescription();

                            if(ichar0 != -1)
                            {
                                posLabel = strBuffer.Substring(0, ichar0);
                                // Labels are looked up in the recorded Labels; a name that is not
                                // found leaves the description's default index in place.
                                index = EegAnalyzer.GetIndex(posLabel, Labels);
                                if(index != -1)
                                    chd.Pos = index;

                                indPos = strBuffer.IndexOf(',', ichar0);
                                if(indPos != -1)
                                {
                                    negLabel = strBuffer.Substring(ichar0 + 1, indPos - ichar0 - 1);
                                    index = EegAnalyzer.GetIndex(negLabel, Labels);
                                    if(index != -1)
                                        chd.Neg = index;
                                }
                                else
                                    chd.Neg = -1;
                            }
                            else
                            {
                                // No hyphen before the comma means a referential channel: only a
                                // positive label is read and Neg is set to -1.
                                ichar0 = strBuffer.IndexOf(',');
                                if(ichar0 == -1)
                                    break;
                                posLabel = strBuffer.Substring(0, ichar0);
                                index = EegAnalyzer.GetIndex(posLabel, Labels);
                                if(index != -1)
                                    chd.Pos = index;
                                chd.Neg = -1;
                            }

                            channelList.Add(chd);

                            if(ilines >= lines)
                                break;
                        }
                        // The new table replaces any earlier montage and changes what
                        // ApplyMontage, LabelsOut and NChanRemontaged return from then on.
                        this.MontageTable = new MontageTable((ChannelDescription[])channelList.ToArray(typeof(ChannelDescription)));
                    }
                    evType = "Montage";
                    return true;
                case "11":
                    evType = "Sensitivity";
                    return true;
                // A type-14 event whose text ends in "Seizure" becomes a seizure; the part before
                // the first comma is its channel, so "T3,Seizure" yields channel "T3". Other
                // type-14 text is returned with type "14" unchanged.
                case "14":
                    ichar = evText.IndexOf("Seizure");
                    if(ichar + "Seizure".Length == evText.Length)
                    {
                        string strChannel = evText;
                        ichar = strChannel.IndexOf(",");
                        if(ichar != -1)
                        {
                            strChannel = strChannel.Substring(0, ichar);
                            evChannels = new string[] { strChannel };
                            evText = "Seizure in channel: " + strChannel;
                        }
                        else
                            evText = "Seizure";
                        evType = "Seizure";
                        return true;
                    }
                    return true;
                // Channel comments keep type "ChannelComment" unless the text ends in
                // "Text:Seizure" or "Text:Patient Event".
                case "CHANNEL_COMMENT":
                    evType = "ChannelComment";
                    ichar = evText.IndexOf("Text:Seizure");
                    if(ichar + "Text:Seizure".Length == evText.Length)
                    {
                        ichar = evText.IndexOf("Channel:");
                        if(ichar != -1)
                        {
                            // The channel name is taken from after "Channel:" up to the next ";",
                            // so "Channel:C3;Text:Seizure" gives "C3".
                            string strChannel = evText.Substring(ichar + "Channel:".Length);
                            ichar = strChannel.IndexOf(";");
                            if(ichar != -1)
                                strChannel = strChannel.Substring(0, ichar);
                            evChannels = new string[] { strChannel };
                            evText = "Seizure in channel: " + strChannel;
                        }
                        else
                            evText = "Seizure";
                        evType = "Seizure";
                        return true;
                    }
                    ichar = evText.IndexOf("Text:Patient Event");
                    if(ichar + "Text:Patient Event".Length == evText.Length)
                    {
                        evText = "Patient Event";
                        evType = "PatientEvent";
                        return true;
                    }
                    return true;
                // These types return false so the caller drops the line; the two video codes still
                // set evType before returning.
                case "EEGSCREENSIZE":
                    return false; // to cut line from the buffer
                case "26":
                    evType = "MpegStart";
                    return false;
                case "27":
                    evType = "MpegEnd";
                    return false;
                // Detector and the following analysis codes, like any unrecognised type, break out
                // so the lines after them are skipped.
                case "DETECTOR_EVENT":
                    evType = "DetectorEvent";
                    break;
                case "31":
                    evType = "PersystBurst";
                    return true;
                case "32":
                    evType = "SpikeStellate";
                    break;
                case "33":
                    evType = "SeizureStellate";
                    break;
                case "78":
                    evType = "SeizureNewbornStellate";
                    break;
                case "79":
                    evType = "SpikeMontageStellate";
                    break;
                case "80":
                    evType = "SeizureMontageStellate";
                    break;
                default:
                    break;
            }

            // Remaining lines up to the next separator belong to this event and are consumed here
            // so the caller's loop starts on a new event.
            if(eventSeparator != null)
            {
                // ignore rest of the event
                while((strBuffer = sr.ReadLine()) != null)
                {
                    if(strBuffer == eventSeparator)
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the ".rev" file with the same base name next to inputFilePath and returns its
        /// events sorted. On a missing or unopenable file it returns null, with the reason in
        /// exception. On success exception is null.
        /// </summary>
        public virtual EegEvents ReadDoctorComments(string inputFilePath, ADataClock examClock, out Exception exception)
        {
            string revPath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".rev");
            if(!File.Exists(revPath))
            {
                string errorString = "File '" + revPath + "' does not exist.";
                exception = new Exception(errorString);
                return null;
            }
            FileStream fs = null;
            try
            {
                // ReadWrite sharing lets the file be opened while another process may still hold
                // it for writing.
                fs = new FileStream(revPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch(Exception ex)
            {
                string errorString = "Cannot open file '" + revPath + "'.\n\n" + ex.Message;
                exception = new Exception(errorString);
                return null;
            }

            EegEvents eegEvents = new EegEvents();
            exception = null;
            string strBuffer = "";
            StreamReader sr = new StreamReader(fs);

            double evTime = 0;
            ulong evScan = 0;
            string evType = "";
            string evBody = "";
            string evText = "";

            string[] channels = null;


            while((strBuffer = sr.ReadLine()) != null)
            {
                // The separator literal is passed in, so ParseEvent consumes each event's trailing
                // lines up to it.
                if(ParseEvent("<event separator>", ref strBuffer, ref sr,
                    ref evTime, ref evScan, ref evType, ref evBody, ref evText, ref channels))
                {
                    // An event whose type field was empty is stored as a channel comment.
                    if(evType == "")
                        evType = "ChannelComment";
                    EegEvent eegEv = new EegEvent(evTime, evScan, evType, evText);
                    eegEv.source = "EEG exam";
                    if((channels != null) && (channels.Length > 0))
                        eegEv.chName = channels[0];
                    eegEvents.AddEegEvent(eegEv);
                }
            }
            sr.Close();
            fs.Close();

            // Events are sorted after reading so callers get them in the order EegEvent's
            // comparison defines.
            eegEvents.EventList.Sort();
            return eegEvents;
        }

        /// <summary>
        /// Tries the three format readers in a fixed order and returns the first non-null result,
        /// or null when none accepts the file; ex is left as the last reader set it.
        /// </summary>
        static public EegDataInfo GetEegDataInfoFromExamFile(string inputFilePath, ref Exception ex)
        {
            EegDataInfo info = null;
            ex = null;
            info = FormatSELRIVIA.GetEegDataInfo(inputFilePath, ref ex);
            if(info != null)
                return info;
            // A collection is forced after each failed attempt, before the next reader runs.
            System.GC.Collect();

            info = FormatTUFF.GetEegDataInfo(inputFilePath, ref ex);
            if(info != null)
                return info;
            System.GC.Collect();

            info = FormatBMSI.GetEegDataInfo(inputFilePath, ref ex);
            if(info != null)
                return info;
            System.GC.Collect();
            return info;
        }

        /// <summary>
        /// Fills patient and exam fields from the first line of an export file split on "|". Fields
        /// are read in a fixed order, and the first field without a trailing "|" ends parsing,
        /// returning the partly filled object. An unreadable file shows an error box and returns
        /// null.
        /// </summary>
        static public EegDataInfo GetEegDataInfoFromApplicationExport(string exportFilePath, ref Exception exception)
        {
            EegDataInfo info = new EegDataInfo();
            exception = null;

            StreamReader sr;
            try
            {
                // The line is decoded as ASCII, so bytes above 127 do not keep their original
                // characters.
                sr = new StreamReader(File.OpenRead(exportFilePath), System.Text.Encoding.ASCII);
            }
            catch(Exception ex)
            {
                exception = ex;
                string msg = "Can't read exam information from exam export file:\n\n"
                          + exportFilePath + "\n\nCheck Import settings in Default Setting section of Options.";
                MessageBox.Show(msg, "Can't import information from exam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Only the first line is needed; the reader is closed before any parsing.
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            string strInfo = sr.ReadLine();
            sr.Close();
            int ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            string last_name = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            string first_name = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);
            // The name is "first, last" when both are present, otherwise whichever part is not
            // empty; with last "B" and first "A" it becomes "A, B".
            info.PatientName = first_name != "" ? (last_name != "" ? first_name + ", " + last_name : first_name) : last_name;

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Age = strInfo.Substring(0, ichar);
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.PatientDob = strInfo.Substring(0, ichar);
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Sex = strInfo.Substring(0, ichar);

            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Medical_record_number = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.PatientId = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Eeg_number = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Location = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            // Date is stored as written; Time is never set here, so BeginDateTime parses the date
            // followed by a space.
            info.Date = strInfo.Substring(0, ichar);
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Referring_physician = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Technical = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Sedation = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Activations = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Indication = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Alertness = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Protocol = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            // Line breaks inside history become spaces so the text stays on one line.
            info.History = strInfo.Substring(0, ichar).Trim().Replace("\n", " ");
            strInfo = strInfo.Substring(ichar + 1);

            ichar = strInfo.IndexOf("|");
            if(ichar == -1)
                return info;
            info.Medications = strInfo.Substring(0, ichar).Trim();
            strInfo = strInfo.Substring(ichar + 1);

            // Reached only when every field was present; an early return leaves the clock's start
            // unset.
            info.m_Clock.StartDateTime = info.BeginDateTime;

            return info;
        }

        /// <summary>
        /// Builds the info from three XML strings fetched from a plugin, which must also implement
        /// the events interface; otherwise null is returned with no exception. A failed fetch or
        /// parse, or any null result, returns null with the cause in exception.
        /// </summary>
        static public EegDataInfo GetEegDataInfoFromClient(EegAnalyzers.Interfaces.IFenrelinReporter reportPlugin, ref Exception exception)
        {
            EegDataInfo info = new EegDataInfo();
            exception = null;

            if(reportPlugin == null || (!(reportPlugin is EegAnalyzers.Interfaces.IFenrelinPluginEvents)))
                return null;
            string strExamInfo = "";
            string strPatientInfo = "";
            string strExamPatInfo = "";

            ExamTechInfo etInfo = null;
            ExamPatientInfo epInfo = null;

            PatientInfo pInfo = null;
            try
            {
                (reportPlugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetExamTechInfo(out strExamInfo);
                etInfo = ExamTechInfo.DeserializeXml(strExamInfo);

                (reportPlugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetExamPatientInfo(out strExamPatInfo);
                epInfo = ExamPatientInfo.DeserializeXml(strExamPatInfo);

                (reportPlugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetPatientInfo(out strPatientInfo);
                // Ampersands are changed to " and " before parsing the patient XML; spaced forms
                // are replaced first so "A & B" and "A&B" both become "A and B".
                strPatientInfo = strPatientInfo.Replace(" & ", " and ");
                strPatientInfo = strPatientInfo.Replace(" &", " and ");
                strPatientInfo = strPatientInfo.Replace("& ", " and ");
                strPatientInfo = strPatientInfo.Replace("&", " and ");
                strPatientInfo = strPatientInfo.Replace("<Anonymous Patient>", "Anonymous Patient");
                pInfo = PatientInfo.DeserializeXml(strPatientInfo);
            }
            catch(Exception ex)
            {
                exception = ex;
                return null;
            }

            if((pInfo == null) || (epInfo == null) || (etInfo == null))
            {
                exception = new Exception("Cannot load exam info from client.");
                return null;
            }

            info.Protocol = epInfo.protocol.Trim();
            string last = pInfo.lastName.Trim();
            string first = pInfo.firstName.Trim();
            // The name here is "last, first", the reverse of the export-file order.
            info.PatientName = last + ", " + first;
            info.PatientDob = pInfo.birthDate;
            info.Sex = pInfo.gender;
            // PatientId comes from the medical record number and Medical_record_number from the
            // account number, matching how these fields are mapped here.
            info.PatientId = epInfo.medRecordNumber.Trim();
            info.Medical_record_number = epInfo.accountNumber.Trim();
            info.Location = epInfo.location.Trim();
            info.Date = etInfo.date;
            info.Referring_physician = pInfo.refPhy.Trim();
            info.Technical = epInfo.technical.Trim();
            info.Alertness = epInfo.alertness.Trim();
            info.Sedation = epInfo.sedation.Trim();
            info.Activations = epInfo.activations.Trim();
            info.Indication = epInfo.indication.Trim();
            info.History = pInfo.comments.Trim();
            info.Medications = epInfo.medications.Trim();
            info.Eeg_number = epInfo.eegNumber;
            // This second assignment keeps the untrimmed referring-physician value in place of the
            // trimmed one set above.
            info.Referring_physician = pInfo.refPhy;

            // BeginDateTime uses Date only, since Time stays empty here.
            info.m_Clock.StartDateTime = info.BeginDateTime;

            return info;
        }

        /// <summary>
        /// Rebuilds an instance from a "|"-delimited string; unlike the export reader, any missing
        /// separator returns null instead of a partial result. Two fields are skipped, and an
        /// integer field changes how the name fields are read.
        /// </summary>
        static public EegDataInfo DeserializeFromString(string strEegDataInfo)
        {
            if((strEegDataInfo == null) || (strEegDataInfo == ""))
                return null;
            EegDataInfo info = new EegDataInfo();
            int ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            string patient_name = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);
            info.PatientName = patient_name;

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Age = strEegDataInfo.Substring(0, ichar);
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.PatientDob = strEegDataInfo.Substring(0, ichar);
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);
            // A birth date that does not parse as a date is moved into Age when Age is empty, and
            // PatientDob is cleared.
            try
            {
                DateTime.Parse(info.PatientDob);
            }
            catch
            {
                if(info.Age == null || info.Age == "")
                {
                    info.Age = info.PatientDob;
                    info.PatientDob = "";
                }
            }

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Sex = strEegDataInfo.Substring(0, ichar);
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);


            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Medical_record_number = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.PatientId = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Eeg_number = strEegDataInfo.Substring(0, ichar).Trim();

            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);
            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Location = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Date = strEegDataInfo.Substring(0, ichar);
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Referring_physician = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);


            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Technical = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Sedation = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);


            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Activations = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Indication = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Alertness = strEegDataInfo.Substring(0, ichar).Trim();

            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);
            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Protocol = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.History = strEegDataInfo.Substring(0, ichar).Trim().Replace("\n", " ");
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Medications = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Comment = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);


            // This field is skipped, without being stored.
            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            info.Technician_name = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);


            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            // Going through the FilePath property also resets the live-growth state.
            info.FilePath = strEegDataInfo.Substring(0, ichar).Trim();
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            // This field must be an integer; a non-numeric value throws from Int32.Parse and is
            // not caught here.
            int isForo = Int32.Parse(strEegDataInfo.Substring(0, ichar).Trim());
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            // The last field is skipped, though its trailing "|" is still required.
            ichar = strEegDataInfo.IndexOf("|");
            if(ichar == -1)
                return null;
            strEegDataInfo = strEegDataInfo.Substring(ichar + 1);

            ////correction
            if(info.Eeg_number == "")
                info.Eeg_number = Path.GetFileNameWithoutExtension(info.FilePath);

            // When the integer field is 24, the technician and referring-physician values are
            // swapped.
            if(isForo == 24)
            {
                string s = info.Technician_name;
                info.Technician_name = info.Referring_physician;
                info.Referring_physician = s;
            }
            info.m_Clock.StartDateTime = info.BeginDateTime;
            return info;
        }
        /// <summary>
        /// Converts one raw word to microvolts: subtract the zero offset when it is non-zero, read
        /// the difference as a signed 16-bit value, scale by microvolts per bit, then apply
        /// calibration and offset when they differ from 1 and 0.
        /// </summary>
        static double WordToUV(ushort uword, int zeroOffset, double uvPerBit, double uvCal, double uvOffset)
        {
            // With zeroOffset 32768, a raw 33768 gives 1000; with zeroOffset 0 the word is read as
            // a signed short directly.
            short lword = (short)(zeroOffset != 0 ? (uword - zeroOffset) : uword);
            // Continuing the example with uvPerBit 0.5, calibration 1 and offset 0 gives 500 µV; a
            // calibration of 2 and an offset of 10 would give 990 µV.
            return uvCal != 1.0
                ? (uvOffset != 0.0 ? (uvPerBit * (float)lword * uvCal - uvOffset) : (uvPerBit * (float)lword * uvCal))
                : (uvOffset != 0.0 ? (uvPerBit * (float)lword - uvOffset) : (uvPerBit * (float)lword));
        }
    }
}
