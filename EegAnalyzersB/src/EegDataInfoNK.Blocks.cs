/*
 * Parses the fixed binary blocks of a recording and its sibling files into plain objects: a
 * 128-byte device header, control blocks that list the addresses of further blocks, the waveform
 * header with its per-channel table, the patient-information block and the event-log tables. Each
 * ReadFromStream seeks the shared BinaryReader to the caller's offset, reads whole header-sized
 * chunks and advances the offset by the bytes consumed. A caller that chains calls with one offset
 * variable therefore walks the blocks in file order. A short read returns null with error left
 * null; an exception closes the reader, is passed out through error, and also yields null.
 */
using System;
using System.IO;
using System.Text;

using FenreLin.AData;

namespace EegAnalyzersB
{
	/// <summary>
	/// EegDataInfoNK class is intended for reading NihonKomden eeg recordings.
	/// </summary>
	public partial class EegDataInfoNK : EegDataInfo
	{
        /// <summary>
        /// Header that fills the first 0x80 bytes of each file read here; its fields are
        /// fixed-width ASCII slices, so values keep any trailing NUL padding until a caller trims
        /// them.
        /// </summary>
        private class DeviceBlock
        {
            public string DeviceType = "";
            public string NextFile = "";
            public string PrevFile = "";
            public string IdNumber = "";
            public string DateTime = "";
            public byte CharacterTypeForName;
            public string PatientName = "";
            public string JunctionBoxType = "";
            public string AdditionalVersion = "";

            /// <summary>
            /// The offset moves past the 128 bytes only after a full read. The text fields are cut
            /// at fixed positions: 16 bytes each for the first four, 14 for DateTime at 0x40, one
            /// byte at 0x4E, then 32, 12 and 5 bytes, which end exactly at 0x80.
            /// </summary>
            internal static DeviceBlock ReadFromStream(BinaryReader inputFileReader, ref ulong offset, out Exception error)
            {
                error = null;
                
                DeviceBlock deviceBlock = new DeviceBlock();
                try
                {
                    inputFileReader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
                    
                    byte[] data = new byte[0x80]; // 128
                    int read = inputFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    
                    Encoding ascii = Encoding.ASCII;

                    deviceBlock.DeviceType = ascii.GetString(data, 0x00, 16);
                    deviceBlock.PrevFile = ascii.GetString(data, 0x10, 16);
                    deviceBlock.NextFile = ascii.GetString(data, 0x20, 16);
                    deviceBlock.IdNumber = ascii.GetString(data, 0x30, 16);
                    // ReadHeader later splits this into year (4 characters) and month, day, hour,
                    // minute and second (2 each), so these 14 characters must be digits in that
                    // order for its parse to succeed.
                    deviceBlock.DateTime = ascii.GetString(data, 0x40, 14);
                    deviceBlock.CharacterTypeForName = data[0x4E];
                    deviceBlock.PatientName = ascii.GetString(data, 0x4F, 32);
                    deviceBlock.JunctionBoxType = ascii.GetString(data, 0x6F, 12);
                    deviceBlock.AdditionalVersion = ascii.GetString(data, 0x7B, 5);
                }
                catch(Exception ex)
                {
                    // Closing the BinaryReader also closes its stream, so any further
                    // ReadFromStream call on the same reader throws and returns null as well.
                    inputFileReader.Close();
                	error = ex;
                	return null;
                }
                
                return deviceBlock;
            }
        }

        /// <summary>
        /// Index block made of a block id, a device name, a block number and a table of entries,
        /// each a 4-byte file address plus a 16-byte name; callers treat an address of zero as an
        /// unused entry.
        /// </summary>
        class ControlBlock
        {
            public byte BlockId;
            public string DeviceType = "";
            public byte BlockNumber;
            public DataBlock[] DataBlocks;

            public ControlBlock(int nDataBlocks)
            {
                DataBlocks = new DataBlock[nDataBlocks];
            }

            internal static ControlBlock ReadFromStream(BinaryReader inputFileReader, int nDataBlocks, ref ulong offset, out Exception error)
            {
                error = null;
                
                // The buffer holds 0x12 header bytes plus 0x14 per entry. For 43 entries that is
                // 18 + 860 = 878 bytes, inside the 0x380 (896) read; any other count uses 0x13FE
                // (5118) bytes, which fits exactly 255 entries since 18 + 255 * 20 = 5118. A
                // larger count indexes past the buffer and ends in the catch.
                int size = nDataBlocks == 43 ? 0x380 : 0x13FE;
                ControlBlock controlBlock = new ControlBlock(nDataBlocks);
                try
                {
                    inputFileReader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
                    
                    Encoding encoding = Encoding.ASCII;
                    
                    byte[] data = new byte[size];
                    int read = inputFileReader.Read(data, 0, size);
                    if(read != size)
                    {
                        return null;
                    }
    
                    controlBlock.BlockId = data[0];
                    controlBlock.DeviceType = encoding.GetString(data, 0x01, 16);
                    controlBlock.BlockNumber = data[0x011];
    
                    for(int DataBlockNumber = 0; DataBlockNumber < nDataBlocks; DataBlockNumber++)
                    {
                        // Entry i starts at 0x12 + 0x14 * i; the address is read with BitConverter
                        // in the platform byte order and the name follows 4 bytes later. Entry 2,
                        // for example, has its address at 0x3A and its name at 0x3E.
                        uint address = BitConverter.ToUInt32(data, 0x12 + DataBlockNumber * 0x014);
                        string name = encoding.GetString(data, 0x12 + 4 + DataBlockNumber * 0x14, 0x10);
                        controlBlock.DataBlocks[DataBlockNumber] = new DataBlock(address, name);
                    }
                }
                catch(Exception ex)
                {
                    inputFileReader.Close();
                    error = ex;
                    return null;
                }

                // Unlike the other readers, the offset is advanced only after the whole block has
                // parsed, so on a null result it still points at the block's start.
                offset += (uint)size;

                return controlBlock;
            }
        }

        /// <summary>
        /// One control-block entry: Address is an absolute byte position in the same file and is
        /// used as the seek target for the next-level block.
        /// </summary>
        class DataBlock
        {
            public uint Address;
            public string Name = "";

            public DataBlock(uint address, string name)
            {
                Address = address;
                Name = name;
            }
        }
        
        /// <summary>
        /// Header of one waveform segment: a 39-byte (0x27) fixed part with start time, sample-rate
        /// code, sample count and A/D scaling, followed by one 10-byte record per channel. The
        /// initialisers are only defaults until ReadFromStream overwrites them.
        /// </summary>
        private class WaveformDataBlock
        {
            public byte BlockId = 1; // initial value 1
            public string DataName = "";
            public byte DataType;
            public byte DataLength = 2; // initial value 2: the length (bytes) of one-unit data
            public byte MarkEventDataFlag = 2; // initial value 2
            public byte StartTime_yr;
            public byte StartTime_mo;
            public byte StartTime_dy;
            public byte StartTime_hr;
            public byte StartTime_mi;
            public byte StartTime_se;
            public ushort SampleRate;
            public uint SampleNumber;
            public ushort AdOffset = 32768;
            public ushort AdValueForOneDivision = 512;
            public byte OneDataBitLength = 16; //initial value 16: the length (bits) of one waveform data
            public byte DataCompressionFlag;
            public byte nChan;
            public DataChannelBlock[] dataChannelBlock;
            public ulong DataOffset;

            /// <summary>
            /// Reads the fixed part, then uses its last byte, the channel count, to size a second
            /// read. After both succeed the offset points just past the channel table, which is
            /// where UpdateHeaderInfo takes DataOffset from.
            /// </summary>
            internal static WaveformDataBlock ReadFromStream(BinaryReader inputFileReader, ref ulong offset, out Exception error)
            {
                error = null;
                
                byte nChan = 0;
                WaveformDataBlock waveformDataBlock = new WaveformDataBlock();
                try
                {
                    inputFileReader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
                    
                    byte[] data = new byte[0x27];
                    int read = inputFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    
                    Encoding ascii = Encoding.ASCII;
    
                    waveformDataBlock.BlockId = data[0x00];
                    waveformDataBlock.DataName = ascii.GetString(data, 0x01, 16);
                    waveformDataBlock.DataType = data[0x11];
                    waveformDataBlock.DataLength = data[0x12];
                    waveformDataBlock.MarkEventDataFlag = data[0x13];
                    waveformDataBlock.StartTime_yr = data[0x14];
                    waveformDataBlock.StartTime_mo = data[0x15];
                    waveformDataBlock.StartTime_dy = data[0x16];
                    waveformDataBlock.StartTime_hr = data[0x17];
                    waveformDataBlock.StartTime_mi = data[0x18];
                    waveformDataBlock.StartTime_se = data[0x19];
                    // SampleRate keeps the raw code; ReadHeader maps the codes it knows to a rate
                    // in Hz.
                    waveformDataBlock.SampleRate = BitConverter.ToUInt16(data, 0x1A);
                    waveformDataBlock.SampleNumber = BitConverter.ToUInt32(data, 0x1C);
                    waveformDataBlock.AdOffset = BitConverter.ToUInt16(data, 0x20);
                    waveformDataBlock.AdValueForOneDivision = BitConverter.ToUInt16(data, 0x22);
                    waveformDataBlock.OneDataBitLength = data[0x24];
                    waveformDataBlock.DataCompressionFlag = data[0x25];
                    nChan = data[0x26];
                    waveformDataBlock.nChan = nChan;
    
                    // Each channel takes 10 bytes, so 21 channels need 210 bytes; nChan is a byte,
                    // which limits this to 255 channels (2550 bytes).
                    data = new byte[nChan * 10];
                    read = inputFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)(nChan * 10);
                    
                    waveformDataBlock.dataChannelBlock = new DataChannelBlock[waveformDataBlock.nChan];
                    for(int chan = 0; chan < waveformDataBlock.nChan; chan++)
                    {
                        waveformDataBlock.dataChannelBlock[chan] = new DataChannelBlock();
                        // Per record, bytes 0–7 are copied raw into Name (ReadHeader uses its
                        // first byte as the electrode number), byte 8 is Sensitivity and byte 9 is
                        // Unit, which ReadHeader uses as the key into the static sensitivity map.
                        Array.Copy(data, 0x00 + 0x0A * chan, waveformDataBlock.dataChannelBlock[chan].Name, 0, 0x08);
                        waveformDataBlock.dataChannelBlock[chan].Sensitivity = data[0x08 + 0x0A * chan];
                        waveformDataBlock.dataChannelBlock[chan].Unit = data[0x09 + 0x0A * chan];
                    }
                }
                catch(Exception ex)
                {
                    inputFileReader.Close();
                    error = ex;
                    return null;
                }

                return waveformDataBlock;
            }
        }

        /// <summary>
        /// Name is preallocated to 8 bytes because ReadFromStream copies into it with Array.Copy
        /// instead of assigning a new array.
        /// </summary>
        private class DataChannelBlock
        {
            public byte Sensitivity;
            public byte Unit;
            public byte[] Name = new byte[8];
        }
        

        /// <summary>
        /// Self-describing list of patient fields: an 18-byte header, then NData 4-byte
        /// descriptors, then all names and values packed back to back in descriptor order.
        /// </summary>
        class PatientInformationBlock 
        {
            public byte BlockId = 3; //initial value 3
            public string DataName = "";
            public byte NData = 123; //initial value 123
            public PatientInfoParameter[] patientInfoParameters;

            /// <summary>
            /// Three dependent reads: the header gives NData, the descriptors give each name and
            /// data length, and the sum of those lengths sizes the final payload read.
            /// </summary>
            internal static PatientInformationBlock ReadFromStream(BinaryReader patientFileReader, ref ulong offset, out Exception error)
            {
                error = null;
                
                PatientInformationBlock patientInformationBlock = new PatientInformationBlock();
                try
                {
                    patientFileReader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
                    
                    byte[] data = new byte[18];
                    int read = patientFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    
                    Encoding ascii = Encoding.ASCII;
    
                    patientInformationBlock.BlockId = data[0];
                    patientInformationBlock.DataName = ascii.GetString(data, 1, 16);
                    patientInformationBlock.NData = data[17];
    
                    data = new byte[patientInformationBlock.NData * 4];
                    read = patientFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    patientInformationBlock.patientInfoParameters = new PatientInfoParameter[patientInformationBlock.NData];
                    int totalLength = 0;
                    for(int i = 0; i < patientInformationBlock.NData; i++)
                    {
                        byte nameLength = data[i * 4];
                        byte dataLength = data[i * 4 + 1];
                        // Example: descriptors with lengths (4, 10) and (3, 8) give totalLength
                        // 25, so the payload read below takes 25 bytes.
                        totalLength += nameLength + dataLength;
                        patientInformationBlock.patientInfoParameters[i] = new PatientInfoParameter(nameLength, dataLength, data[i * 4 + 2], data[i * 4 + 3]);
                    }
                    
                    data = new byte[totalLength];
                    read = patientFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    // position walks the payload in descriptor order. With the example above, the
                    // first name is bytes 0–3 and its data 4–13, the second name is 14–16 and its
                    // data 17–24. Data stays raw here; ReadPatientInfo decodes it as ASCII.
                    int position = 0;
                    for(int i = 0; i < patientInformationBlock.NData; i++)
                    {
                        PatientInfoParameter parameter = patientInformationBlock.patientInfoParameters[i];
                        byte nameLength = parameter.NameLength;
                        byte dataLength = parameter.DataLength;
                        parameter.Name = ascii.GetString(data, position, nameLength);
                        parameter.Data = new byte[dataLength];
                        Array.Copy(data, position + nameLength, parameter.Data, 0, dataLength);
                        position += nameLength + dataLength;
                    }
                }
                catch(Exception ex)
                {
                    patientFileReader.Close();
                    error = ex;
                    return null;
                }

                return patientInformationBlock;
            }
        }

        class PatientInfoParameter 
        {
            public byte NameLength;
            public string Name = "";
            public byte DataLength;
            public byte DataType;
            public byte Unit;
            public byte[] Data;

            public PatientInfoParameter(byte nameLength, byte dataLength, byte dataType, byte unit)
            {
                NameLength = nameLength;
                DataLength = dataLength;
                DataType = dataType;
                Unit = unit;
            }
        }


        /// <summary>
        /// One table of log events: a 20-byte header giving the table type, the event count and the
        /// record length, followed by TableNumber fixed-length records.
        /// </summary>
        class EventLogBlock
        {
            public byte BlockId = 8;
            public string DataName = "";
            public byte TableType;
            public byte TableNumber;
            public byte LengthOfOneEvent = 45;
            public EventData[] eventsData;

            internal static EventLogBlock ReadFromStream(BinaryReader eventFileReader, ref ulong offset, out Exception error)
            {
                error = null;
                
                int i;
                EventLogBlock eventLogBlock = new EventLogBlock();
                try
                {
                    eventFileReader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
                    
                    byte[] data = new byte[20];
                    int read = eventFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    
                    Encoding ascii = Encoding.ASCII;
    
                    eventLogBlock.BlockId = data[0];
                    eventLogBlock.DataName = ascii.GetString(data, 1, 16);
                    eventLogBlock.TableType = data[17];
                    eventLogBlock.TableNumber = data[18];
                    eventLogBlock.LengthOfOneEvent = data[19];
    
                    // Both factors are bytes, so the table is at most 255 * 255 bytes; with the
                    // default length of 45 and 10 events it is 450 bytes.
                    data = new byte[eventLogBlock.TableNumber * eventLogBlock.LengthOfOneEvent];
                    read = eventFileReader.Read(data, 0, data.Length);
                    if(read != data.Length)
                    {
                        return null;
                    }
                    
                    offset += (ulong)data.Length;
                    
                    eventLogBlock.eventsData = new EventData[eventLogBlock.TableNumber];
                    for(i = 0; i < eventLogBlock.TableNumber; i++)
                    {
                        eventLogBlock.eventsData[i] = new EventData();
                        
                        // Records are stepped by LengthOfOneEvent, but the fields sit at fixed
                        // positions inside each record: text at 0–19, elapsed time at 20–25, clock
                        // time at 26–39, then single bytes at 40–43.
                        eventLogBlock.eventsData[i].FirstEvent = ascii.GetString(data, i * eventLogBlock.LengthOfOneEvent, 20);
                        eventLogBlock.eventsData[i].ElapsedTime = ascii.GetString(data, i * eventLogBlock.LengthOfOneEvent + 20, 6);
                        eventLogBlock.eventsData[i].ClockTime = ascii.GetString(data, i * eventLogBlock.LengthOfOneEvent + 26, 14);
                        eventLogBlock.eventsData[i].BlockNoOfWaveformData = data[i * eventLogBlock.LengthOfOneEvent + 40];
                        eventLogBlock.eventsData[i].SystemEventCode = data[i * eventLogBlock.LengthOfOneEvent + 41];
                        eventLogBlock.eventsData[i].EventType = data[i * eventLogBlock.LengthOfOneEvent + 42];
                        // EventPage is declared ushort but is filled from one byte, so it ranges
                        // from 0 to 255.
                        eventLogBlock.eventsData[i].EventPage = data[i * eventLogBlock.LengthOfOneEvent + 43];
                    }
                }
                catch(Exception ex)
                {
                    eventFileReader.Close();
                	error = ex;
                	return null;
                }

                return eventLogBlock;
            }
        }


        /// <summary>
        /// Decoded fields of one log record; the strings are fixed-width ASCII and are not trimmed
        /// here.
        /// </summary>
        class EventData 
        {
            public string FirstEvent;
            public string ElapsedTime;
            public string ClockTime;
            public byte BlockNoOfWaveformData;
            public byte SystemEventCode;
            public byte EventType;
            public ushort EventPage;
        }
    }
}
