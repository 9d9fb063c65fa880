/*
 * Holds the parsed block state for one recording and implements the reader's streaming overrides:
 * counting the remaining data and samples, reading 16-bit data points, detecting whether the
 * recording is still growing, and stepping through waveform blocks. The two current-block indices
 * select the slice. HasMoreSlices and IsLive reread the main file through UpdateHeaderInfo, so
 * blocks written since the last read become visible.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreLin.AData;

namespace EegAnalyzersB
{
	/// <summary>
	/// EegDataInfoNK class is intended for reading NihonKomden eeg recordings.
	/// </summary>
	[ComVisible(false)]
	public partial class EegDataInfoNK : EegDataInfo
	{
		/// <summary>
		/// Blocks parsed from the main file. The 2m array holds one second-level control block per
		/// nonzero top-level entry, and the two indices below pick the current slice inside it.
		/// </summary>
		private DeviceBlock m_deviceBlockEEG;
		private ControlBlock m_controlBlockEEG1;
		private ControlBlock[] m_controlBlockEEG2m;
		private WaveformDataBlock m_waveformDataBlock;
		private int m_iCurrentControlBlockEEG;
		private int m_iCurrentWaveformDataBlock;
		/// <summary>
		/// Blocks from the .pnt and .log siblings, filled by ReadPatientInfo and ReadEvents.
		/// </summary>
		private DeviceBlock m_deviceBlockPNT;
		private ControlBlock m_controlBlockPNT;
		private PatientInformationBlock m_patientInformationBlock;
		private DeviceBlock m_deviceBlockLOG;
		private ControlBlock m_controlBlockLOG;
		private EventLogBlock[] m_eventLogBlock;

		/// <summary>
		/// Electrode number to label, filled from the .21E file and read while building Labels.
		/// </summary>
		Dictionary<int, string> m_electrodeNames = new Dictionary<int, string>();
     
		/// <summary>
		/// The EegDataInfoNK constructor.
		/// </summary>
		/// <param name="inputFilePath"> Path to the input .EEG file.</param>
        public EegDataInfoNK(string inputFilePath, ulong sliceStartScan, ADataClock examClock, bool allExamDoctorComments)
		{
            // The shared map must be filled before ReadHeader runs, because ReadHeader indexes it
            // while computing UvPerBit.
            s_sensitivityMap[0] = 1000;
            s_sensitivityMap[1] = 2;
            s_sensitivityMap[2] = 5;
            s_sensitivityMap[3] = 10;
            s_sensitivityMap[4] = 20;
            s_sensitivityMap[5] = 50;
            s_sensitivityMap[6] = 100;
            s_sensitivityMap[7] = 200;
            s_sensitivityMap[8] = 500;
            s_sensitivityMap[9] = 1000;
            
            bool res = ReadHeader(inputFilePath, sliceStartScan, examClock, allExamDoctorComments);
            // A failed header read that recorded no error still leaves m_Exception set, so callers
            // can check that one field.
            if(!res && m_Exception == null)
            {
                m_Exception = new Exception("Cannot read file header '" + inputFilePath + "'");
            }
		}

		/// <summary>
		/// The EegDataInfoNK destructor.
		/// </summary>
		~EegDataInfoNK()
		{
		}

		public override bool IsLive()
		{
            // Counts as live when more slices are already listed. Otherwise the sample count is
            // compared across a 100 ms pause and a header reread, and any change means the file is
            // still being written.
            if(HasMoreSlices())
            {
                return true;
            }

            ulong stubLength = 0;
            ulong l1 = GetSamplesCountToGo(ref stubLength);
            
            System.Threading.Thread.Sleep(100);
            
            UpdateHeaderInfo(FilePath);
            ulong l2 = GetSamplesCountToGo(ref stubLength);
            if(l1 != l2)
            {
                return true;
            }
            
            return false;
		}

        public override bool HasErrors()
        {
            // Any text written to the shared log counts as an error.
            return LogFile.SGetLength() != 0;
        }

		public override ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
			uint dataPointLength = 2;
			
			// Get length of stream containing the data
			ulong l = FileLength != 0 ? fileStreamLength - FileLength : fileStreamLength;
			
			// l is the byte length after any earlier FileLength part, minus the header bytes
			// before the first sample.
			l = l - DataOffset;

			// correct data length if file was not finished correctly
			ulong remainder = l % dataPointLength;
			// Each point is two bytes. For l = 1001 the remainder is 1: the caller's stream length
			// is reduced by one byte, and 500 is returned.
			if(remainder > 0)
			{
				if(LogFile.SOpened()){ LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataPointLength={2}",FilePath, l, dataPointLength);}
				fileStreamLength = fileStreamLength - remainder;
			}

			return l/dataPointLength;
		}
        
        public override ulong GetSamplesCountToGo(ref ulong fileStreamLength)
        {
            // Does not use its argument. It computes SampleNumber * 100 * Rate / 1000 in floating
            // point and truncates the result; SampleNumber 36 at Rate 500 gives 1800.
            return (ulong)(m_waveformDataBlock.SampleNumber * 100u * Rate / 1000.0);
        }

        public override ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
        {
            // Byte position within dataLength where the last samplesCountToGo samples begin.
            return dataLength - samplesCountToGo * SampleLength;
        }
        
      
        public override ushort ReadDataPoint()
        {
            // BinaryReader reads each point as an unsigned 16-bit little-endian value.
            return DataReader.ReadUInt16();
        }


        public override bool HasMoreSlices()
        {
            // Rereads the header first, so entries written since the last call are counted.
            bool bHeaderOk = UpdateHeaderInfo(FilePath);
            if(!bHeaderOk)
            {
                return false;
            }

            // Checks the next entry of the current 255-entry block, or else the first entry of the
            // next second-level block; a zero address means that entry is not yet written.
            if(m_iCurrentWaveformDataBlock < m_controlBlockEEG2m[m_iCurrentControlBlockEEG].DataBlocks.Length - 1)
            {
                if(m_controlBlockEEG2m[m_iCurrentControlBlockEEG].DataBlocks[m_iCurrentWaveformDataBlock + 1].Address > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if(m_iCurrentControlBlockEEG < m_controlBlockEEG1.DataBlocks.Length - 1)
            {
                if(m_controlBlockEEG2m[m_iCurrentControlBlockEEG + 1] != null && m_controlBlockEEG2m[m_iCurrentControlBlockEEG + 1].DataBlocks[0].Address > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
            return false;
        }

        public override bool SwitchToNextSlice()
        {
            // 254 and 42 are the last indices of the 255- and 43-entry tables. At both limits
            // nothing changes, and false is returned on every path.
            if(m_iCurrentWaveformDataBlock < 254)
            {
                m_iCurrentWaveformDataBlock++;
            }
            else if(m_iCurrentControlBlockEEG < 42)
            {
                m_iCurrentControlBlockEEG++;
                m_iCurrentWaveformDataBlock = 0;
            }
            
            return false;
        }


        public override string[] GetAllExamAuxFileNames()
        {
            // Collects only the names, without folder, of the sibling files that exist, in a fixed
            // order.
            ArrayList auxFileNames = new ArrayList();
            string filePath;
            
            filePath = Path.ChangeExtension(FilePath, ".pnt");
            if(File.Exists(filePath))
            {
                auxFileNames.Add(Path.GetFileName(filePath));
            }
            
            filePath = Path.ChangeExtension(FilePath, ".log");
            if(File.Exists(filePath))
            {
                auxFileNames.Add(Path.GetFileName(filePath));
            }
            
            filePath = Path.ChangeExtension(FilePath, ".cnd");
            if(File.Exists(filePath))
            {
                auxFileNames.Add(Path.GetFileName(filePath));
            }

            filePath = Path.ChangeExtension(FilePath, ".cn2");
            if(File.Exists(filePath))
            {
                auxFileNames.Add(Path.GetFileName(filePath));
            }
            
            filePath = Path.ChangeExtension(FilePath, ".21e");
            if(File.Exists(filePath))
            {
                auxFileNames.Add(Path.GetFileName(filePath));
            }

            return (string[])auxFileNames.ToArray(typeof(string));
        }
	}
}
