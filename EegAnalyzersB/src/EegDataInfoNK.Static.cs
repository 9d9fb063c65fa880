/*
 * Builds the recording's header properties from the main binary file and its same-named sibling
 * files. ReadHeader drives the sequence: UpdateHeaderInfo walks the two-level control tables of
 * the main file to the current waveform block and sets DataOffset, and ReadHeader then derives
 * rate, scaling, start time and channel labels. ReadPatientInfo, ReadEvents, ReadElectrodes and
 * ReadConditions each open one sibling (.pnt, .log, .21E, .cnd or .cn2) and fill properties or
 * instance maps. Failures to open files or parse blocks are recorded in Exception or m_Exception
 * and reported through the boolean results.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using FenreLin.AData;

namespace EegAnalyzersB
{
	/// <summary>
	/// EegDataInfoNK class is intended for reading NihonKomden eeg recordings.
	/// </summary>
	public partial class EegDataInfoNK : EegDataInfo
	{
        /// <summary>
        /// Returns false only when UpdateHeaderInfo fails. The results of the sibling readers are
        /// ignored, so a missing .pnt, .log or conditions file still yields a usable header.
        /// </summary>
        private bool ReadHeader(string inputFilePath, ulong sliceStartScan, ADataClock examClock, bool allExamDoctorComments)
        {
            bool bOk = false;
            
            // Resetting both indices makes UpdateHeaderInfo read the first waveform block listed
            // by the first second-level control block.
            m_iCurrentControlBlockEEG = 0;
            m_iCurrentWaveformDataBlock = 0;

            bOk = UpdateHeaderInfo(inputFilePath);
            if(!bOk)
            {
                return false;
            }
            
            FileFormat = "NihonKohden";
            NChan = m_waveformDataBlock.nChan;
            
            // Maps each listed rate code to Hz; any other code leaves Clock.MasterSampleRate as it
            // was, and Rate copies that value either way.
            switch(m_waveformDataBlock.SampleRate)
            {
                case 0xC064: Clock.MasterSampleRate = 100; break;
                case 0xC0C8: Clock.MasterSampleRate = 200; break;
                case 0xC1F4: Clock.MasterSampleRate = 500; break;
                case 0xC3E8: Clock.MasterSampleRate = 1000; break;
                case 0xC7D0: Clock.MasterSampleRate = 2000; break;
                case 0xD388: Clock.MasterSampleRate = 5000; break;
                case 0xE710: Clock.MasterSampleRate = 10000; break;
                default: break; 
            }
            Rate = Clock.MasterSampleRate;

            double correction = 1.0;
            UvPerBit = new double[NChan];
            for(int chan = 0; chan < UvPerBit.Length; chan++)
            {
                DataChannelBlock channelBlock = m_waveformDataBlock.dataChannelBlock[chan];
                // Microvolts per bit is the map value for the channel's Unit divided by 2 to the
                // power of the sample width in bits. With Unit 3 (value 10) and DataLength 2 this
                // is 10 / 65536 ≈ 0.000153. A Unit that is not in the map makes the indexer throw.
                correction = (double)s_sensitivityMap[channelBlock.Unit] / (double)(1 << (m_waveformDataBlock.DataLength * 8));
                UvPerBit[chan] = correction;
            }
            ZeroOffset = 0;
            
            
            // ReadPatientInfo below replaces this PatientName if the .pnt file has a Name field.
            PatientName = m_deviceBlockEEG.PatientName.TrimEnd('\0');
            string NextFile =  m_deviceBlockEEG.NextFile.TrimEnd('\0');
            string IdNumber =  m_deviceBlockEEG.IdNumber.TrimEnd('\0');
            string DeviceType =  m_deviceBlockEEG.DeviceType.TrimEnd('\0');
            string DeviceType1 =  m_controlBlockEEG1.DeviceType.TrimEnd('\0');
            
            // The 14-character field is read as a four-digit year followed by two digits each for
            // month, day, hour, minute and second. It is rebuilt as month/day/year and parsed with
            // the invariant culture, so the result does not depend on the machine's locale.
            string year = m_deviceBlockEEG.DateTime.Substring(0, 4);
            string month = m_deviceBlockEEG.DateTime.Substring(4, 2);
            string day = m_deviceBlockEEG.DateTime.Substring(6, 2);
            string hour = m_deviceBlockEEG.DateTime.Substring(8, 2);
            string minute = m_deviceBlockEEG.DateTime.Substring(10, 2);
            string second = m_deviceBlockEEG.DateTime.Substring(12, 2);
            BeginDateTime = DateTime.Parse(string.Format("{1}/{2}/{0} {3}:{4}:{5}", year, month, day, hour, minute, second), System.Globalization.CultureInfo.InvariantCulture);
            Clock.StartDateTime = BeginDateTime;

            ReadPatientInfo(inputFilePath);
            
            ReadEvents(inputFilePath);
            
            ReadConditions(inputFilePath);
            
            Labels = new string [NChan];
            // Labels come from the electrode map, keyed by the first byte of each channel's Name.
            // Channels without a match get El_<index>; when no .21E file could be opened, every
            // channel gets A<index>.
            bool bElectrodeInfoFound = ReadElectrodes(inputFilePath);
            if(bElectrodeInfoFound)
            {
                for(int i = 0; i < NChan; i++)
                {
                    DataChannelBlock channelBlock = m_waveformDataBlock.dataChannelBlock[i];
                    int channelId = (int)channelBlock.Name[0x00];
                    if(m_electrodeNames.ContainsKey(channelId))
                    {
                        Labels[i] = m_electrodeNames[channelId];
                    }
                    else
                    {
                        Labels[i] = string.Format("El_{0}", i.ToString());
                    }
                }
            }            
            else
            {
                for(int i = 0; i < NChan; i++)
                {
                    Labels[i] = string.Format("A{0}", i.ToString());
                }
            }
            
            Comment = Comment.Replace("\n", " ");           
            
            if(!bOk)
            {
                return false;
            }

            FilePath = inputFilePath;
            HeaderPath = inputFilePath;

            Exception ex = null;
            // When sliceStartScan is 0, the passed clock is replaced by one built from this file's
            // start time and rate; otherwise the caller's clock is used.
            if(sliceStartScan == 0)
            {
                examClock = new ADataClock(BeginDateTime, Rate);
            }
            
            DateTime examEndDateTime = EndDateTime;
            // With allExamDoctorComments the upper time limit is lifted, so comments after this
            // file's end are kept as well.
            if(allExamDoctorComments) examEndDateTime = DateTime.MaxValue;
            ADataEvents dataEvents = ReadDoctorComments(inputFilePath, examClock, out ex);
            if(dataEvents != null)
            {
                DateTime fileBeginDateTime = BeginDateTime;
                // Events before the file start are skipped, and the loop stops at the first event
                // at or after the end limit, so this filter relies on the events being in
                // ascending time order.
                foreach(ADataEvent dataEvent in dataEvents.Events)
                {
                    if(dataEvent.DateTime < fileBeginDateTime) continue;
                    if(dataEvent.DateTime >= examEndDateTime) break;
                    
                    Events.AddEvent(dataEvent);
                }
            }

            return true;
        }

        /// <summary>
        /// UpdateHeaderInfo()
        /// </summary>
        /// <param name="inputFilePath"></param>
        /// <returns></returns>
        private bool UpdateHeaderInfo(string inputFilePath)
        {
            // Reopens the main file on every call and rebuilds the control tables, the current
            // waveform header and DataOffset from the current indices. HasMoreSlices and IsLive
            // call it to see data appended since the last read.
            if(!File.Exists(inputFilePath)) return false;

            // Open input file
            System.IO.FileStream fileStream = null;
            try
            {		
                // FileShare.ReadWrite lets the file be opened while another process still holds it
                // open for writing.
                fileStream = new System.IO.FileStream(inputFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                string s = "Cannot open file '" + inputFilePath + "'." + "\n\n" + e.Message; 
                Exception = new Exception(s);
                return false;
            }
            
            System.IO.BinaryReader fileReader = new System.IO.BinaryReader(fileStream);
            
            
            ulong offset = 0;
            
            // The device block sits at offset 0 and the 43-entry top-level control block follows
            // at offset 128. Each call overwrites m_Exception, so afterwards it holds only the
            // last call's error.
            m_deviceBlockEEG = DeviceBlock.ReadFromStream(fileReader, ref offset, out m_Exception);
            m_controlBlockEEG1 = ControlBlock.ReadFromStream(fileReader, 0x2B, ref offset, out m_Exception);
            if(m_deviceBlockEEG == null || m_controlBlockEEG1 == null)
            {
                fileStream.Close();
                return false;
            }

            // Each nonzero top-level address points to a 255-entry control block. A local copy of
            // the address is passed by ref, so the shared offset is not changed. The loop stops at
            // the first zero address and leaves the later slots null.
            m_controlBlockEEG2m = new ControlBlock[m_controlBlockEEG1.DataBlocks.Length];
            for(int datablockControlNumber = 0; datablockControlNumber < m_controlBlockEEG2m.Length; datablockControlNumber++)
            {
                ulong address = m_controlBlockEEG1.DataBlocks[datablockControlNumber].Address;
                if(address == 0)
                {
                    break;
                }

                m_controlBlockEEG2m[datablockControlNumber] = ControlBlock.ReadFromStream(fileReader, 0xFF, ref address, out m_Exception);
            }
            
            // The current indices select which waveform block is read; slot 0 is null when the
            // first top-level address is zero.
            ControlBlock eeg2Control = m_controlBlockEEG2m[m_iCurrentControlBlockEEG];
            if(eeg2Control == null)
            {
                return false;
            }
            DataBlock dataBlock = eeg2Control.DataBlocks[m_iCurrentWaveformDataBlock];
            if(dataBlock == null)
            {
                return false;
            }
                
            ulong nextOffset = dataBlock.Address;
            // After the header and channel table are read, nextOffset points at the first sample,
            // and that position becomes DataOffset.
            m_waveformDataBlock = WaveformDataBlock.ReadFromStream(fileReader, ref nextOffset, out m_Exception);
            DataOffset = nextOffset;
       
            // Close input file
            fileReader.Close();
            fileStream.Close();

            return true;
        }

        /// <summary>
        /// ReadPatientInfo()
        /// </summary>
        /// <param name="inputFilePath"></param>
        /// <returns></returns>
        private bool ReadPatientInfo(string inputFilePath)
        {
            // Reads the .pnt file with the same name in the same folder. It uses the same device
            // and 43-entry control layout, so the patient block starts at 128 + 896 = 1024.
            string patientFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".pnt");
            if(!File.Exists(patientFilePath)) return false;

            // Open patient file
            System.IO.FileStream patientFileStream = null;
            try
            {		
                patientFileStream = new System.IO.FileStream(patientFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                string s = "Cannot open file '" + patientFilePath + "'." + "\n\n" + e.Message; 
                Exception = new Exception(s);
                return false;
            }
            
            System.IO.BinaryReader patientFileReader = new System.IO.BinaryReader(patientFileStream);

            ulong offset = 0;
            m_deviceBlockPNT = DeviceBlock.ReadFromStream(patientFileReader, ref offset, out m_Exception);
            m_controlBlockPNT = ControlBlock.ReadFromStream(patientFileReader, 0x2B, ref offset, out m_Exception);
            m_patientInformationBlock = PatientInformationBlock.ReadFromStream(patientFileReader, ref offset, out m_Exception);

            Encoding ascii = Encoding.ASCII;
            // Names and values are trimmed of NUL, space, tab and line-break characters before
            // matching. Names that are not listed, including Seizure Type and Sleep Disorder, are
            // ignored, and a repeated name leaves its last value.
            foreach(PatientInfoParameter info in m_patientInformationBlock.patientInfoParameters)
            {
                string nm = info.Name.TrimEnd(s_charsToTrim);
                string data = ascii.GetString(info.Data).TrimEnd(s_charsToTrim);
                
                switch(nm)
                {
                    case "Comment": this.Comment = data; break;
                    case "Name": this.PatientName = data; break;
                    case "ID": this.PatientId = data; break;
                    case "Date of Birth": this.PatientDob = data; break;
                    case "Sex": this.Sex = data; break;
                    case "Physician": this.Examiner = data; break;
                    case "Date": this.Date = data; break;
                    case "Start time": this.Time = data; break;
                    case "EEG No.": this.Eeg_number = data; break;
                    case "Operator": this.Technician_name = data; break;
                    case "Patient Condition": this.Patient_state = data; break;
                    case "Age": this.Age = data; break;
                    case "Medication": this.Medications = data; break;
                    case "Medical History": this.History = data; break;
                    case "Seizure Type": break;
                    case "Medical record NO":  this.Medical_record_number = data; break;
                    case "Refer Dept": this.Referring_physician = data; break;
                    case "Sleep Disorder": break;
                }
            }
            
            patientFileReader.Close();
            patientFileStream.Close();
            
            return true;
        }

        
        private bool ReadEvents(string inputFilePath)
        {
            // Reads the .log sibling, where each of the 43 top-level entries with a nonzero
            // address holds one event table. Zero entries get an empty EventLogBlock whose
            // eventsData is null. Unlike UpdateHeaderInfo, the loop keeps going past zero entries.
            string eventFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".log");
            if(!File.Exists(eventFilePath)) return false;

            // Open log file
            System.IO.FileStream eventFileStream = null;
            try
            {		
                eventFileStream = new System.IO.FileStream(eventFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                string s = "Cannot open file '" + eventFilePath + "'." + "\n\n" + e.Message; 
                Exception = new Exception(s);
                return false;
            }
            
            System.IO.BinaryReader eventFileReader = new System.IO.BinaryReader(eventFileStream);
            
            ulong offset = 0;
            
            m_deviceBlockLOG = DeviceBlock.ReadFromStream(eventFileReader, ref offset, out m_Exception);
            m_controlBlockLOG = ControlBlock.ReadFromStream(eventFileReader, 0x2B, ref offset, out m_Exception);
            m_eventLogBlock = new EventLogBlock[0x2B];
            
            for(int lineNumberNumber = 0; lineNumberNumber < m_eventLogBlock.Length; lineNumberNumber++)
            {
                offset = m_controlBlockLOG.DataBlocks[lineNumberNumber].Address;
                if(offset == 0)
                {
                    m_eventLogBlock[lineNumberNumber] = new EventLogBlock();
                    continue;
                }

                m_eventLogBlock[lineNumberNumber] = EventLogBlock.ReadFromStream(eventFileReader, ref offset, out m_Exception);

                foreach(EventData eventData in m_eventLogBlock[lineNumberNumber].eventsData)
                {
                }
            }
            
            eventFileReader.Close();
            eventFileStream.Close();
            
            return true;
        }

        private bool ReadElectrodes(string inputFilePath)
        {
            // Reads the .21E text file into m_electrodeNames. Parsing runs only when the first
            // line is [electrode] in any letter case; each following line is number=name, a
            // [reference] line is skipped and [SD_DEF] ends the list.
            string electrodeFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".21E");
            if(!File.Exists(electrodeFilePath)) return false;

            // Open electrode file
            System.IO.FileStream electrodeFileStream = null;
            try
            {		
                electrodeFileStream = new System.IO.FileStream(electrodeFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                string s = "Cannot open file '" + electrodeFilePath + "'." + "\n\n" + e.Message; 
                Exception = new Exception(s);
                return false;
            }
            
            System.IO.StreamReader electrodeFileReader = new System.IO.StreamReader(electrodeFileStream);
            
            
            string line = electrodeFileReader.ReadLine();
            if(line != null && line.ToLower() == "[electrode]")
            {
                while(line != null)
                {
                    line = electrodeFileReader.ReadLine();
                    if(line == null)
                    {
                        break;
                    }
                    if(line.ToLower() == "[reference]")
                    {
                        continue;
                    }
                    else if(line.ToLower() == "[sd_def]")
                    {
                        break;
                    }
                    
                    string[] rec = line.Split(new char[]{'='});
                    // A line such as 7=X stores X under 7 and replaces any earlier entry; a line
                    // whose part before '=' is not an integer makes Int32.Parse throw, and this
                    // method does not catch it.
                    int no = Int32.Parse(rec[0]);
                    m_electrodeNames[no] = rec[1];
                }
            }

            electrodeFileReader.Close();
            electrodeFileStream.Close();
            
           // Returns true as soon as the file could be opened, even when no [electrode] header was
           // found and the map stays empty.
           return true;
        }
        
        private bool ReadConditions(string inputFilePath)
        {
            // Looks for a .cnd file and, if it is absent, a .cn2 file. When one exists it is
            // opened and closed without reading any content; the method returns false on every
            // path.
            string conditionsFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".cnd");
            if(!File.Exists(conditionsFilePath))
            {
                conditionsFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".cn2");
                if(!File.Exists(conditionsFilePath))
                {
                    return false;
                }
            }

            // Open conditions file
            System.IO.FileStream conditionsFileStream = null;
            try
            {		
                conditionsFileStream = new System.IO.FileStream(conditionsFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch(Exception e)
            {
                string s = "Cannot open file '" + conditionsFilePath + "'." + "\n\n" + e.Message; 
                Exception = new Exception(s);
                return false;
            }
            
            System.IO.BinaryReader conditionsFileReader = new System.IO.BinaryReader(conditionsFileStream);
            
            // Close input file
            conditionsFileReader.Close();
            conditionsFileStream.Close();
            return false;
        }

        /// <summary>
        /// Trim set shared by the .pnt name and value handling.
        /// </summary>
        private static char[] s_charsToTrim = new char[]{'\0', ' ', '\n', '\r', '\t'};

        /// <summary>
        /// Maps a unit code to the sensitivity value used in ReadHeader's scaling. It is static and
        /// is filled by every EegDataInfoNK constructor; codes 0 and 9 both map to 1000.
        /// </summary>
        private static Dictionary<int, int> s_sensitivityMap = new Dictionary<int, int>();
    }
}
