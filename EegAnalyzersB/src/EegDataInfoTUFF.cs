/*
 * Loads one EEG recording directory into the EegDataInfo base so that its samples and events can
 * be read. The constructor reads a 4096-byte acquisition header (from the .ref/.dif input itself
 * or from Header.dat) and the 256-byte record in Logfile.qqq. From the first .ref or .dif file in
 * the directory it then reads the patient record, the data block header and the input and output
 * descriptor tables, and fills labels, montage, scaling and the data offset from them. Each nested
 * class parses one fixed binary layout from a byte buffer, field by field in file order, with a
 * little-endian BinaryReader. Notation files become events once the headers are known.
 * ReadDataPoint, the count methods and SwitchToNextSlice share a byte counter and a packing flag
 * that must be reset together whenever a new slice starts.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenreLin.AData;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for EegDataInfoTUFF.
	/// </summary>
	[ComVisible(false)]
	public class EegDataInfoTUFF : EegDataInfo
	{
		private const int		VERSION_4_15 = 4150;
		private const int		VERSION_4_20 = 4200;

		private const int		CURRENT_VERSION = 4200;

		/// <summary>
		/// GetTUFFHeader compares the NUL-trimmed first 16 bytes of a header with this text and
		/// rejects the header on any mismatch.
		/// </summary>
		private const string	COMPANYSIGNATURE = "Telefactor Corp";
		/// <summary>
		/// FileTypeSignature must equal this value or REFERENTIALDATA to be accepted; an exact
		/// REFERENTIALDATA value makes the constructor search *.ref files, and any other value
		/// makes it search *.dif.
		/// </summary>
		private const string	DIFFERENTIALDATA = "Differential";
		private const string	REFERENTIALDATA =  "Referential";
		private const int		REFDATA_MAX_INPUTS = 128;
		private const int		REFDATA_MAX_OUTPUTS = 32;
		
		// SAMPLING METHODS
		private const int DTM_AMPS				= 0;
		private const int CTE_AMPS				= 1;
		private const int DGEEG_HDBX			= 2;
		private const int BEELOGGER_CARD		= 4;
		private const int AD100_CARD			= 5000;
		
		private const int ISOCODER				= 0;
		private const int PANISOCODER			= 16384;    // 0x4000
		private const int MINISOCODER			= 32768;    // 0x8000

		private const int NOT_PACKED			= 0;
		private const int DDVCR_PACKED			= 1;
		private const int AD100_PACKED			= 2;
			
		private const int SYNC_LENGTH			= 2;
		private const int ALARM_LENGTH			= 2;

		private const int DC_NOTE_OFFSET		= 1024;
		/// <summary>
		/// The acquisition header (4096 bytes) plus the database header (1024 bytes) give the
		/// 5120-byte base at which the data block header starts and from which its descriptor
		/// offsets are measured.
		/// </summary>
		private const int TELEFACTOR_FILE_HEADER_SIZE = 4096;
		private const int DATA_BASE_HEADER_SIZE = 1024;

		/// <summary>
		/// COMP_SIGNATURE and FILE_SIGNATURE are the 16- and 14-byte widths of the two leading text
		/// fields shared by the acquisition header, the database record and the notation file
		/// header.
		/// </summary>
		private const int MONTAGE_NAME			= 32;
		private const int COMP_SIGNATURE		= 16;
		private const int FILE_SIGNATURE		= 14;

		// sampling methods for DTTM Amps	
		private const string SMP_METHOD_NONE = " None At All.";
		private const string SMP_METHOD_10HZ = "All at 10 Hz.";
		private const string SMP_METHOD_20HZ = "All at 20 Hz.";
		private const string SMP_METHOD_VAR_RATE = "Variable Rate";
		private const string SMP_METHOD_FREQ_BASED = "HZ";
		private const string SMP_METHOD_MS_PERIOD = "MS";
		
		// DETECTION DATA TYPES
		private const int SPK_DET_DTFL = 0;	
		private const int SEZ_DET_DTFL = 1;	
		private const int SEZ_WTV_DTFL = 2;	
		private const int SPW_WTV_DTFL = 3;	
		private const int SPK_WTV_DTFL = 4;	
		private const int PSHBTN_WTV_DTFL = 5;	
		private const int TMSP_WTV_DTFL = 6;	
		private const int SPW_DET_DTFL = 7;	
		private const int EEG_DTFL = 8;	
		private const int EKG_DTFL = 9;		

		private const int	MAXIMUM_AC_INPUTS = 128;
		private const int	MAXIMUM_DC_INPUTS = 16;
		private const int	AVG_MARKER_CHAN	= 0x2710;
		private const int	DC_CHAN_ONE		= 0xEA60;
		private const int	SPECIAL_CHAN_ONE= 0xFA00;

		private const int	ELECTRODE_L_26	= 5;
		private const int	ELECTRODE_L_30	= 6;

		/// <summary>
		/// Same sync values that GetDataBlockHeader checks against the block header's BipolarData
		/// flag.
		/// </summary>
		private const long	REF_BEG_SYNC    = 0xAEAEAEAEL;
		private const int	REF_END_SYNC	= 0xBE;

		private const long  DIF_BEG_SYNC	= 0xDEDEDEDEL;  
		private const int	DIF_END_SYNC	= 0xCE;

		/// <summary>
		/// The constructor deletes a file with this name from the executable's directory just
		/// before it returns.
		/// </summary>
		private const string FILE_NAME			= "Telefactor.log";

		/// <summary>
		/// Fixed 256-byte record from Logfile.qqq whose widths add up exactly: the text fields
		/// 19+5+7+13+16 give 60 bytes, the four times give 76, and the remaining bytes, words, save
		/// bytes, file names and the 32+32+16 trailing strings bring the total to 256.
		/// </summary>
		[ComVisible(false)]
		public class LogfileQQQ
		{
			// structure Log_File
			public string	PatientLastName;	// PATIENT_LAST_NAME_LEN 19
			public string	Operator;			// OPERATOR_BUF_LEN 5
			public string	TapeNumber;			// TAPE_NUMBER_BUF_LEN 7
			public string   EegNumber;			// EEG_NUMBER_BUF_LEN 13
			public string	Comment;			// FILE_COMMENT_LEN 16
			public uint		StartTime;
			public uint		EndTime;
			public uint		RecordingLength;
			public uint		CurrentTime;
			public byte		Mains;
			public byte		SignalModac;
			public ushort	NumberOfInputs;
			public byte		MontageCode;
			public byte		Modified;
			public byte		OnLine;
			public byte		RecordLength;
			public ushort	CompressSize;
			public ushort	Version;
			public byte		TypeOfFile;
			public byte		GoodFile;
			public byte		NumBits;
			public byte		BlankSpace;
			public ushort	NumOutputs;
			public ushort	OutSampleRate;
			public ushort	SlowVariables;
			public ushort	SlowSampleRate;
			public uint		RecordNumber;
			public byte[]	SaveEnableBytes;	// SAVE_ENABLE_BYTES_LEN 4	
			public byte[]	IntensiveSampling;	// POS_PAT_FILE_LEN 3	
			public byte		SaveSpecial;
			public string	Machine;			// MACHINE_NAME_LEN 3;
			public byte		NurseStation;
			public string	SpikeDataFileName;	// DATA_FILE_LEN 15
			public byte[]	SpikeBytes;			// SPK_BYTES_LEN 7	
			public string	BurstDataFileName;	// DATA_FILE_LEN 15
			public byte[]	BurstBytes;			// BST_BYTES_LEN 3
			public string	SeizureDataFileName;// DATA_FILE_LEN 15	
			public byte[]	SeizureBytes;		// SZ_BYTES_LEN 5	
			public string	SetName;			// 32
			public string	MontageName;		// 32
			public string	CompanyString;		// 16

			/// <summary>
			/// Callers size their read buffer by this value, so it must match the byte count
			/// consumed by the constructor.
			/// </summary>
			static public int Length
			{
				get
				{
					return 256;
				}
			}

						
			/// <summary>
			/// The MemoryStream is limited to the first 256 bytes, so the buffer must be at least
			/// that long, and an over-read throws EndOfStreamException instead of reaching later
			/// bytes. Text fields are decoded as ASCII and only NUL characters are trimmed from
			/// their ends, so padding spaces stay.
			/// </summary>
			public LogfileQQQ(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms); 
				// One scratch buffer is reused for every text field, and only its first n bytes
				// are decoded each time, so bytes left over from an earlier, longer field never
				// appear in a shorter one.
				byte[] bytes = new byte[4096];
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};

				// The read order must follow the on-disk order exactly, because every field is
				// positional and nothing marks where one ends.
				br.Read(bytes, 0, 19);		PatientLastName = ASCII.GetString(bytes, 0, 19).Trim(charsToTrim);
				br.Read(bytes, 0, 5);		Operator = ASCII.GetString(bytes, 0, 5).Trim(charsToTrim);
				br.Read(bytes, 0, 7);		TapeNumber = ASCII.GetString(bytes, 0, 7).Trim(charsToTrim);
				br.Read(bytes, 0, 13);		EegNumber = ASCII.GetString(bytes, 0, 13).Trim(charsToTrim);
				br.Read(bytes, 0, 16);		Comment = ASCII.GetString(bytes, 0, 16).Trim(charsToTrim);
				// BinaryReader always reads integers as little-endian, so these four times are
				// taken straight from the file's byte order.
				StartTime			= br.ReadUInt32();
				EndTime				= br.ReadUInt32();
				RecordingLength		= br.ReadUInt32();
				CurrentTime			= br.ReadUInt32();
				Mains				= br.ReadByte();
				SignalModac			= br.ReadByte();
				NumberOfInputs		= br.ReadUInt16();
				MontageCode			= br.ReadByte();
				Modified			= br.ReadByte();
				OnLine				= br.ReadByte();
				RecordLength		= br.ReadByte();
				CompressSize		= br.ReadUInt16();
				Version				= br.ReadUInt16();
                TypeOfFile          = br.ReadByte();
                GoodFile            = br.ReadByte();
				NumBits				= br.ReadByte();
				BlankSpace			= br.ReadByte();
				NumOutputs			= br.ReadUInt16();
				OutSampleRate		= br.ReadUInt16();
				SlowVariables		= br.ReadUInt16();
				SlowSampleRate		= br.ReadUInt16();
				RecordNumber		= br.ReadUInt32();
				SaveEnableBytes		= br.ReadBytes(4);
				IntensiveSampling	= br.ReadBytes(3);
				SaveSpecial			= br.ReadByte();
				br.Read(bytes, 0, 3);		Machine = ASCII.GetString(bytes, 0, 3).Trim(charsToTrim);
				NurseStation		= br.ReadByte();
				br.Read(bytes, 0, 15);		SpikeDataFileName = ASCII.GetString(bytes, 0, 15).Trim(charsToTrim);
				SpikeBytes			= br.ReadBytes(7);
				br.Read(bytes, 0, 15);		BurstDataFileName = ASCII.GetString(bytes, 0, 15).Trim(charsToTrim);
				BurstBytes			= br.ReadBytes(3);
				br.Read(bytes, 0, 15);		SeizureDataFileName = ASCII.GetString(bytes, 0, 15).Trim(charsToTrim);
				SeizureBytes		= br.ReadBytes(5);
				br.Read(bytes, 0, 32);						SetName = ASCII.GetString(bytes, 0, 32).Trim(charsToTrim);
				br.Read(bytes, 0, 32);						MontageName = ASCII.GetString(bytes, 0, 32).Trim(charsToTrim);
				br.Read(bytes, 0, 16);						CompanyString = ASCII.GetString(bytes, 0, 16).Trim(charsToTrim);
				br.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// The 4096-byte acquisition header: the fields before Reserved take 130 bytes, Reserved
		/// takes 3964 and the end signature the final 2, for 4096 in total. Besides the one-time
		/// parse, Refresh can re-read the header from FilePath, which IsLive uses to watch EndTime.
		/// </summary>
		[ComVisible(false)]
		public class TelefactorFileHeaderBlock
		{	
			// Reference and Difference Data File Header
			public string	CompanySignature;
			public string	FileTypeSignature;
			public ushort	RefHeaderSize;
			public string	RecordingSystemSignature;
			public string	SoftwareVersionSignature;
			public uint		SoftwareSerialNumber;
			public ushort	InputAmplifierDevice;
			public string	SamplingMethod;
			public ushort	DCNotesOffset;
			public ushort	AmplifierSensitivity;
			public ushort	MainsFrequency;
			public ushort	InputAmplifiers;
			public ushort	MaxSamplingRate;
			public ushort	NumberOfBits;
			public ushort	PackedData;
			public uint		DataBlockSize;
			public uint		StartTime;				// read time from header
			public uint		EndTime;				// 0 means recording going on
			public uint		EventTime;
			public ushort	EventType;
			public ushort	SyncLength;
			public ushort	AlarmLength;
			public uint		TOD_Start_Time;
			public uint		TOD_End_Time;
			public uint		DescriptorLength;
			public uint		SyncAlarmRate;
			public string	Reserved;					// Room for Expansion, 3964 bytes
			public uint		EndHeaderSignature;


			/// <summary>
			/// Only GetTUFFHeader sets this path; while it stays empty, Refresh fails when opening
			/// the file and returns that exception.
			/// </summary>
			private string m_FilePath = "";
			public string  FilePath
			{
				get
				{
					return m_FilePath;
				}
				set
				{
					m_FilePath = value;
				}
			}
			static public int Length
			{
				get
				{
					return TELEFACTOR_FILE_HEADER_SIZE;
				}
			}


			public TelefactorFileHeaderBlock(byte[] buffer)
			{
				ReadFromBuffer(buffer);
			}

			/// <summary>
			/// Shared by the constructor and Refresh, so both parse the same way; each call
			/// overwrites every field.
			/// </summary>
			private void ReadFromBuffer(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms); 
				byte[] bytes = new byte[4096];
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};

				br.Read(bytes, 0, COMP_SIGNATURE);		CompanySignature = ASCII.GetString(bytes, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(bytes, 0, FILE_SIGNATURE);		FileTypeSignature = ASCII.GetString(bytes, 0, FILE_SIGNATURE).Trim(charsToTrim);
				RefHeaderSize			= br.ReadUInt16();
				br.Read(bytes, 0, 16);					RecordingSystemSignature = ASCII.GetString(bytes, 0, 16).Trim(charsToTrim);
				br.Read(bytes, 0, 8);					SoftwareVersionSignature = ASCII.GetString(bytes, 0, 8).Trim(charsToTrim);
				SoftwareSerialNumber	= br.ReadUInt32();
				InputAmplifierDevice	= br.ReadUInt16();
				br.Read(bytes, 0, 16);					SamplingMethod = ASCII.GetString(bytes, 0, 16).Trim(charsToTrim);
				DCNotesOffset			= br.ReadUInt16();
				AmplifierSensitivity	= br.ReadUInt16();
				MainsFrequency			= br.ReadUInt16();
				InputAmplifiers			= br.ReadUInt16();
				MaxSamplingRate			= br.ReadUInt16();
				NumberOfBits			= br.ReadUInt16();
				PackedData				= br.ReadUInt16();
				DataBlockSize			= br.ReadUInt32();
				StartTime				= br.ReadUInt32();
				EndTime					= br.ReadUInt32();
				EventTime				= br.ReadUInt32();
				EventType				= br.ReadUInt16();
				SyncLength				= br.ReadUInt16();
				AlarmLength				= br.ReadUInt16();
				TOD_Start_Time			= br.ReadUInt32();
				TOD_End_Time			= br.ReadUInt32();
				DescriptorLength		= br.ReadUInt32();
				SyncAlarmRate			= br.ReadUInt32();
				// Unlike the other text fields, Reserved is not trimmed and keeps all 3964 decoded
				// characters, NULs included.
				br.Read(bytes, 0, 3964);				Reserved = ASCII.GetString(bytes, 0, 3964);
				EndHeaderSignature		= br.ReadUInt16();
				br.Close();
				ms.Close();
			}

			/// <summary>
			/// Opens the file with FileShare.ReadWrite so that the header can be read while the
			/// recorder still writes it. Errors come back as the return value rather than being
			/// thrown, and if the open fails the fields keep their old values. A file shorter than
			/// 4096 bytes leaves the missing tail as zeros in the new buffer, which are then parsed
			/// as zero fields.
			/// </summary>
			public Exception Refresh()
			{
				FileStream fileStream = null;
				try
				{
					fileStream = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					byte[] buffer = new byte[TelefactorFileHeaderBlock.Length];
					fileStream.Read(buffer, 0, TelefactorFileHeaderBlock.Length);
					fileStream.Close();
					ReadFromBuffer(buffer);
				}
				catch(Exception e)
				{
					return e;
				}
				return null;
			}
		
		}

		/// <summary>
		/// Patient and test record embedded in the database header. It is a run of fixed-width
		/// ASCII fields whose widths Length adds up to 851 bytes, and the constructor reads them
		/// back in file order.
		/// </summary>
		[ComVisible(false)]
		public class FoxProDBRecord
		{
			private const int	FOX_PRO_ID_LEN			=10;
			private const int   LAST_NAME_LEN			=50;
			private const int   FIRST_NAME_LEN			=50;
			private const int   DOB_LEN					=12;
			private const int   ID_TYPE_LEN				=12;
			private const int   ID_CONTENT_LEN			=30;
			private const int   HOSPTL_NUM_LEN			=30;
			private const int   PHONE_NUM_LEN			=30;
			private const int   ROOM_NUM_LEN			=8;
			private const int   SEX_LEN					=2;
			private const int   HAND_LEN				=2;
			private const int   CLASSES_LEN				=10;
			private const int   STREET_ADDR_LEN			=40;
			private const int   CITY_LEN				=30;
			private const int   STATE_LEN				=10;
			private const int   ZIP_CODE_LEN			=10;
			private const int   COUNTRY_LEN				=20;
			private const int   DIAGNOSIS_LEN			=30;
			private const int   TEST_NUM_LEN			=12;
			private const int   TEST_TYPE_LEN			=6;
			private const int   TEST_DATE_LEN			=12;	
			private const int   TEST_TIME_LEN			=8;
			private const int   TECH_NAME_LEN			=20;
			private const int   LAB_ID_LEN				=10;
			private const int   TEST_CLASS_LEN			=10;
			private const int   PAT_COMPLNT_LEN			=20;
			private const int   PAT_STATE_LEN			=40;
			private const int   PAT_MEDS_LEN			=60;
			private const int   DB_ELECT_LEN			=15;
			private const int   ISO_SERIAL_LEN			=5;
			private const int	ISO_HDBOX_LEN			=5;
			private const int   FRONT_END_LEN			=15;
			private const int   DISK_NAME_LEN			=15;

			public string		FOXPRO_Test_ID_Number;
			public string		FOXPRO_Patient_ID_Number;
			public string		FOXPRO_Referral_ID_Number;
			public string		LastName;
			public string		FirstName;
			public string		DOB;
			public string		IDType;
			public string		IDContents;
			public string		HospitalNumber;
			public string		PhoneNumber;
			public string		RoomNumber;
			public string		Sex;
			public string		Handedness;
			public string		Classes;
			public string		StreetAddress1;
			public string		StreetAddress2;
			public string		City;
			public string		State;
			public string		ZipCode;
			public string		Country;
			public string		Diagnosis;
			public string		TestNumber;
			public string		TestType;
			public string		TestDate;
			public string		TestTime;
			public string		TechName;
			public string		LabID;
			public string		TestClasses;
			public string		TestDateRequested;
			public string		PatientComplaint;
			public string		PatientState;
			public string		PatientMedication;
			public string		Electrodes;
			public string		IsocoderSerialNumber;
			public string		HeadBoxSerialNumber;
			public string		FrontEndDescription;
			public string		DiskName;
			public string		RefLastName;
			public string		RefFirstName;
			public string		RefTitle;
			public string		RefPhoneNumber;
			
			/// <summary>
			/// The sum groups the widths rather than listing them in read order: 4*10 covers the
			/// three ID fields plus RefTitle, 2*50 the patient's names and the final 2*50 + 30 the
			/// referring physician's names and phone. The whole sum comes to 851, which
			/// DataBaseRecord relies on to size its slice.
			/// </summary>
			static public int Length
			{
				get
				{
					return 4 * FOX_PRO_ID_LEN + 
						   2 * LAST_NAME_LEN +
						   DOB_LEN +
						   ID_TYPE_LEN +
						   ID_CONTENT_LEN +
						   HOSPTL_NUM_LEN +
						   PHONE_NUM_LEN +
						   ROOM_NUM_LEN +
						   SEX_LEN +
						   HAND_LEN +
						   CLASSES_LEN +
						   STREET_ADDR_LEN +
						   STREET_ADDR_LEN +
						   CITY_LEN +
						   STATE_LEN +
						   ZIP_CODE_LEN +
						   COUNTRY_LEN +
						   DIAGNOSIS_LEN +
						   TEST_NUM_LEN +
						   TEST_TYPE_LEN +
						   TEST_DATE_LEN +
						   TEST_TIME_LEN +
						   TECH_NAME_LEN +
						   LAB_ID_LEN +
						   TEST_CLASS_LEN +
						   TEST_DATE_LEN +
						   PAT_COMPLNT_LEN +
						   PAT_STATE_LEN +
						   PAT_MEDS_LEN +
						   DB_ELECT_LEN +
						   ISO_SERIAL_LEN +
						   ISO_HDBOX_LEN +
						   FRONT_END_LEN +
						   DISK_NAME_LEN +
						   2 * 50 +						   
						   30;
				}
			}

			/// <summary>
			/// Unlike the other parsers, this one wraps the whole buffer, so the caller must pass
			/// exactly the record bytes; DataBaseRecord passes an array of exactly Length bytes.
			/// </summary>
			public FoxProDBRecord(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, (int)buffer.Length);
				BinaryReader br = new BinaryReader(ms); 
				byte[] bytes = new byte[4096];
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};

				// The reads must stay in this order, since DataBaseRecord hands over only the raw
				// 851 bytes with no field markers.
				br.Read(bytes, 0, FOX_PRO_ID_LEN);		FOXPRO_Test_ID_Number = ASCII.GetString(bytes, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, FOX_PRO_ID_LEN);		FOXPRO_Patient_ID_Number = ASCII.GetString(bytes, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, FOX_PRO_ID_LEN);		FOXPRO_Referral_ID_Number = ASCII.GetString(bytes, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, LAST_NAME_LEN);		LastName = ASCII.GetString(bytes, 0, LAST_NAME_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, FIRST_NAME_LEN);		FirstName = ASCII.GetString(bytes, 0, FIRST_NAME_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, DOB_LEN);				DOB = ASCII.GetString(bytes, 0, DOB_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ID_TYPE_LEN);			IDType = ASCII.GetString(bytes, 0, ID_TYPE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ID_CONTENT_LEN);		IDContents = ASCII.GetString(bytes, 0, ID_CONTENT_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, HOSPTL_NUM_LEN);		HospitalNumber = ASCII.GetString(bytes, 0, HOSPTL_NUM_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, PHONE_NUM_LEN);		PhoneNumber = ASCII.GetString(bytes, 0, PHONE_NUM_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ROOM_NUM_LEN);		RoomNumber = ASCII.GetString(bytes, 0, ROOM_NUM_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, SEX_LEN);				Sex = ASCII.GetString(bytes, 0, SEX_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, HAND_LEN);			Handedness = ASCII.GetString(bytes, 0, HAND_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, CLASSES_LEN);			Classes = ASCII.GetString(bytes, 0, CLASSES_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, STREET_ADDR_LEN);		StreetAddress1 = ASCII.GetString(bytes, 0, STREET_ADDR_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, STREET_ADDR_LEN);		StreetAddress2 = ASCII.GetString(bytes, 0, STREET_ADDR_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, CITY_LEN);			City = ASCII.GetString(bytes, 0, CITY_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, STATE_LEN);			State = ASCII.GetString(bytes, 0, STATE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ZIP_CODE_LEN);		ZipCode = ASCII.GetString(bytes, 0, ZIP_CODE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, COUNTRY_LEN);			Country = ASCII.GetString(bytes, 0, COUNTRY_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, DIAGNOSIS_LEN);		Diagnosis = ASCII.GetString(bytes, 0, DIAGNOSIS_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_NUM_LEN);		TestNumber = ASCII.GetString(bytes, 0, TEST_NUM_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_TYPE_LEN);		TestType = ASCII.GetString(bytes, 0, TEST_TYPE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_DATE_LEN);		TestDate = ASCII.GetString(bytes, 0, TEST_DATE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_TIME_LEN);		TestTime = ASCII.GetString(bytes, 0, TEST_TIME_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TECH_NAME_LEN);		TechName = ASCII.GetString(bytes, 0, TECH_NAME_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, LAB_ID_LEN);			LabID = ASCII.GetString(bytes, 0, LAB_ID_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_CLASS_LEN);		TestClasses = ASCII.GetString(bytes, 0, TEST_CLASS_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, TEST_DATE_LEN);		TestDateRequested = ASCII.GetString(bytes, 0, TEST_DATE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, PAT_COMPLNT_LEN);		PatientComplaint = ASCII.GetString(bytes, 0, PAT_COMPLNT_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, PAT_STATE_LEN);		PatientState = ASCII.GetString(bytes, 0, PAT_STATE_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, PAT_MEDS_LEN);		PatientMedication = ASCII.GetString(bytes, 0, PAT_MEDS_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, DB_ELECT_LEN);		Electrodes = ASCII.GetString(bytes, 0, DB_ELECT_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ISO_SERIAL_LEN);		IsocoderSerialNumber = ASCII.GetString(bytes, 0, ISO_SERIAL_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, ISO_HDBOX_LEN);		HeadBoxSerialNumber = ASCII.GetString(bytes, 0, ISO_HDBOX_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, FRONT_END_LEN);		FrontEndDescription	= ASCII.GetString(bytes, 0, FRONT_END_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, DISK_NAME_LEN);		DiskName = ASCII.GetString(bytes, 0, DISK_NAME_LEN).Trim(charsToTrim);
				br.Read(bytes, 0, 50);					RefLastName = ASCII.GetString(bytes, 0, 50).Trim(charsToTrim);
				br.Read(bytes, 0, 50);					RefFirstName = ASCII.GetString(bytes, 0, 50).Trim(charsToTrim);
				br.Read(bytes, 0, 10);					RefTitle = ASCII.GetString(bytes, 0, 10).Trim(charsToTrim);
				br.Read(bytes, 0, 30);					RefPhoneNumber = ASCII.GetString(bytes, 0, 30).Trim(charsToTrim);
				
				// Remainder of File Reserved for Additions
				br.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// The 1024-byte database header, which GetDataBaseRecord reads from byte offset 4096 of
		/// the .ref/.dif file, right after the acquisition header.
		/// </summary>
		[ComVisible(false)]
		public class DataBaseRecord
		{
			// FoxPro Database Record
			public string    CompanySignature;
			public string	 FileTypeSignature;
			public ushort    DBHeaderSize;
			public FoxProDBRecord	PatientInformation;
			public string			Reserved;

			static public int Length
			{
				get
				{
					return DATA_BASE_HEADER_SIZE;
				}
			}

			public DataBaseRecord(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms); 
				byte[] bytes = new byte[TELEFACTOR_FILE_HEADER_SIZE];
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};
				byte[] localBytes;

				br.Read(bytes, 0, COMP_SIGNATURE);		CompanySignature = ASCII.GetString(bytes, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(bytes, 0, FILE_SIGNATURE);		FileTypeSignature = ASCII.GetString(bytes, 0, FILE_SIGNATURE).Trim(charsToTrim);
				DBHeaderSize			= br.ReadUInt16();
				// localBytes is sized to exactly FoxProDBRecord.Length, so the nested parser sees
				// only its own bytes, and br advances by that same count.
				localBytes = new byte[FoxProDBRecord.Length];
				br.Read(localBytes, 0, FoxProDBRecord.Length);	PatientInformation = new FoxProDBRecord(localBytes);
				// Reserved takes whatever is left of the 1024 bytes: 1024 - (16 + 14 + 2 + 851) =
				// 141 bytes, decoded without trimming.
				br.Read(bytes, 0, DATA_BASE_HEADER_SIZE - (COMP_SIGNATURE + FILE_SIGNATURE + 2 + FoxProDBRecord.Length));	Reserved = ASCII.GetString(bytes, 0, DATA_BASE_HEADER_SIZE - (COMP_SIGNATURE + FILE_SIGNATURE + 2 + FoxProDBRecord.Length));
				br.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// The 44-byte data block header at file offset 5120: nine leading fields take 30 bytes and
		/// seven ushorts take 14 more. Its InputDescriptorOffset and OutputDescriptorOffset are
		/// measured from that same 5120 base. The constructor attaches the descriptor arrays
		/// through the two properties after the header is parsed.
		/// </summary>
		[ComVisible(false)]
		public class DATA_BLOCK_HEADER
		{
			// Data Block Header
			public uint		SyncWord;
			public ushort	ChangeFlag;
			public ushort	BlockHeaderLength;
			public uint		BlockLength;
			public uint		BlockNumber;
			public uint		SystemTime;
			public ushort	FractionTime;
			public uint		VCRTime;
			public uint		VCRFrameCount;
			public ushort	NumberOfInputs;
			public ushort	NumberOfBits;
			public ushort	BipolarData;  // Unsigned or Signed
			public ushort	PackedData;	// PACKED or NOT PACKED
			public ushort	InputDescriptorOffset;
			public ushort	Outputs;
			public ushort	OutputDescriptorOffset;

			// Descriptor Tables
			private InputDescriptorTable[]  m_InputDescriptorTable;
			public InputDescriptorTable[] InputDescriptorTable
			{
				get	
				{
					return m_InputDescriptorTable;
				}
				set
				{
					m_InputDescriptorTable = value;
				}
			}
			
			private OutputDescriptorTable[] m_OutputDescriptorTable;
			public OutputDescriptorTable[]  OutputDescriptorTable
			{
				get	
				{
					return m_OutputDescriptorTable;
				}
				set
				{
					m_OutputDescriptorTable = value;
				}
			}

			/// <summary>
			/// Matches the 30 + 14 bytes read by the constructor, and GetDataBlockHeader allocates
			/// exactly this many bytes.
			/// </summary>
			static public int Length
			{
				get
				{
					return 44;
				}
			}

			/// <summary>
			/// SyncWord is read first; GetDataBlockHeader then compares it with BipolarData to
			/// decide whether to accept the file.
			/// </summary>
			public DATA_BLOCK_HEADER(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms); 
				SyncWord				= br.ReadUInt32();
				ChangeFlag				= br.ReadUInt16();
				BlockHeaderLength		= br.ReadUInt16();
				BlockLength				= br.ReadUInt32();
				BlockNumber				= br.ReadUInt32();
				SystemTime				= br.ReadUInt32();
				FractionTime			= br.ReadUInt16();
				VCRTime					= br.ReadUInt32();
				VCRFrameCount			= br.ReadUInt32();
				NumberOfInputs			= br.ReadUInt16();
				NumberOfBits			= br.ReadUInt16();
				BipolarData				= br.ReadUInt16();  // Unsigned or Signed
				PackedData				= br.ReadUInt16();	// PACKED or NOT PACKED
				InputDescriptorOffset	= br.ReadUInt16();
				Outputs					= br.ReadUInt16();
				OutputDescriptorOffset	= br.ReadUInt16();

				br.Close();
				ms.Close();
			}

		}

		/// <summary>
		/// Per-input calibration fields shared by two on-disk layouts that differ only in the width
		/// of Selector, giving 18- and 20-byte records. The constructor copies CalFactor into
		/// UvCal, CalOffset into UvOffset and Label into Labels, index by index.
		/// </summary>
		[ComVisible(false)]
		public class InputDescriptorTable
		{
			// InputDescriptorTable
			public ushort	SampleRate;
			public float	CalFactor;
			public float	CalOffset;
			/// <summary>
			/// Six characters that the constructor turns into a string and trims of NULs and
			/// whitespace.
			/// </summary>
			public char[]	Label;

			public InputDescriptorTable()
			{}
		}

		[ComVisible(false)]
		public class InputDescriptorTable26 : InputDescriptorTable
		{
			public ushort	Selector;

			/// <summary>
			/// 2 (Selector) + 2 (SampleRate) + 4 + 4 (two floats) + 6 (label) = 18 bytes per input.
			/// </summary>
			static public int Length
			{
				get
				{
					return 18;
				}
			}

			/// <summary>
			/// offset is i*18 within a buffer that holds every input back to back. BinaryReader
			/// decodes as UTF-8 by default, so the six label characters take exactly six bytes only
			/// when they are ASCII.
			/// </summary>
			public InputDescriptorTable26(byte[] buffer, int offset)
			{
				MemoryStream ms = new MemoryStream(buffer, offset, Length);
				BinaryReader br = new BinaryReader(ms); 
				Selector	= br.ReadUInt16();
				SampleRate	= br.ReadUInt16();
				CalFactor	= br.ReadSingle();
				CalOffset	= br.ReadSingle();
				Label		= br.ReadChars(6);
				br.Close();
				ms.Close();
			}
		}

		[ComVisible(false)]
		public class InputDescriptorTable30 : InputDescriptorTable
		{
			public uint		Selector;
			/// <summary>
			/// 4 (Selector) + 2 + 4 + 4 + 6 = 20 bytes per input; this layout is used whenever the
			/// software serial number is not 4300.
			/// </summary>
			static public int Length
			{
				get
				{
					return 20;
				}
			}

			public InputDescriptorTable30(byte[] buffer, int offset)
			{
				MemoryStream ms = new MemoryStream(buffer, offset, Length);
				BinaryReader br = new BinaryReader(ms); 
				Selector	= br.ReadUInt32();
				SampleRate	= br.ReadUInt16();
				CalFactor	= br.ReadSingle();
				CalOffset	= br.ReadSingle();
				Label		= br.ReadChars(6);
				br.Close();
				ms.Close();
			}
		}

		
		[ComVisible(false)]
		public class InputDescriptorTableEx
		{
			public ushort InputType;
			public ushort SampleRate;
			public float CalFactor;
			public float CalOffset;
			public char[] Label;

			/// <summary>
			/// 2+2+4+4 = 12 fixed bytes plus one per label character, so Label must be set before
			/// Length is read.
			/// </summary>
			public int Length
			{
				get
				{
					return 12 + Label.Length;
				}
			}

			public InputDescriptorTableEx()
			{}
		}
		

		/// <summary>
		/// One 16-byte montage output: six ushorts (12 bytes) and four characters of one byte each
		/// when ASCII. The constructor maps G1 to a channel's Pos and G2 to its Neg.
		/// </summary>
		[ComVisible(false)]
		public class OutputDescriptorTable
		{
			public ushort G1;
			public ushort G2;
			public ushort SampleRate;
			public ushort LowFilter;
			public ushort HighFilter;
			public ushort Sensitivity;
			public char SD;  // gain setting, not used
			public char Eye;  // Eye Shift Information, not used
			public char Dir;  // Signal Direction 
			public char Status; // Channel Status, not used

			static public int Length
			{
				get
				{
					return 16;
				}
			}

			/// <summary>
			/// offset is i*16 within a buffer holding all outputs back to back, read from the
			/// position GetOutputDescriptorTable computes.
			/// </summary>
			public OutputDescriptorTable(byte[] buffer, int offset)
			{
				MemoryStream ms = new MemoryStream(buffer, offset, Length);
				BinaryReader br = new BinaryReader(ms); 
				G1			= br.ReadUInt16();
				G2			= br.ReadUInt16();
				SampleRate	= br.ReadUInt16();
				LowFilter	= br.ReadUInt16();
				HighFilter	= br.ReadUInt16();
				Sensitivity	= br.ReadUInt16();
				SD			= br.ReadChar();
				Eye			= br.ReadChar();
				Dir			= br.ReadChar();
				Status		= br.ReadChar();
				br.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// The size is 16 + 14 + 1 = 31 bytes, matching the widths noted on the three fields.
		/// </summary>
		[ComVisible(false)]
		public class TIME_CATALOG
		{
			// Time Catalogue File Structures
			public string	CompanySignature;			// 16
			public string	TailerSignature;			// 14
			public char		TimeRefRate;

			static public int Length
			{
				get
				{
					return 31;
				}
			}
		}

		[ComVisible(false)]
		public class SZ_MONT_STRUCT
		{
			// Montage File
			public string Name;	// 32
			public OutputDescriptorTable[] Outputs;
			
			/// <summary>
			/// A 32-byte name followed by 32 output records of 16 bytes each gives 32 + 512 = 544
			/// bytes.
			/// </summary>
			static public int Length
			{
				get
				{
					return 32 + 32*OutputDescriptorTable.Length;
				}
			}
			
		}
		
		/// <summary>
		/// Header at the start of a .tfn notation file. StartPointer is the absolute byte offset of
		/// the first notation, and NumberOfNotations is the upper bound of the read loop in
		/// ReadEventsFromNotationFile.
		/// </summary>
		[ComVisible(false)]
		public class TfnHeaderBlock
		{
			//	// 4 kbytes Telefactor Data File Header
			public string	Company;//[CS_SIG_LEN]
			public string	FileType;//[FT_SIG_LEN]
			public ushort	StartPointer;
			public string	RecordingSystem;//[RS_SIG_LEN]
			public string	SoftwareVersion;//[SV_SIG_LEN]
			public uint		SoftwareSerialNumber;
			public uint		StartTime;
			public uint		EndTime;
			public ushort	RecordingStatus;
			public string	Reserved1;//[DUMMY_LEN]
			public string	Description;//[DUMMY_DESC_LEN]
			public string	Reserved2;//[EEG_RESERVE_LEN]
			public uint		NumberOfNotations;
			public uint		Completed;
			public string	HostName;//[DESC_LEN]
			public string	Reserved3;//[HOST_RESERVE_LEN]
			public string	Reserved4;//[RESERVE_LEN]
			public string	EndSignature;//[END_SIG_LEN]

			static public int Length
			{
				get
				{
					return 1018; 
				}
			}


			/// <summary>
			/// The buffer must hold at least Length bytes; GetTUFFTfnHeader allocates exactly
			/// Length and reads into it from the start of the file.
			/// </summary>
			public TfnHeaderBlock(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms); 
				byte[] bytes = new byte[TELEFACTOR_FILE_HEADER_SIZE];
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};

				br.Read(bytes, 0, COMP_SIGNATURE);		Company = ASCII.GetString(bytes, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(bytes, 0, FILE_SIGNATURE);		FileType = ASCII.GetString(bytes, 0, FILE_SIGNATURE).Trim(charsToTrim);
				StartPointer			= br.ReadUInt16();
				br.Read(bytes, 0, 16);					RecordingSystem = ASCII.GetString(bytes, 0, 16).Trim(charsToTrim);
				br.Read(bytes, 0, 8);					SoftwareVersion = ASCII.GetString(bytes, 0, 8).Trim(charsToTrim);
				SoftwareSerialNumber	= br.ReadUInt32();
				StartTime				= br.ReadUInt32();
				EndTime					= br.ReadUInt32();
				RecordingStatus			= br.ReadUInt16();
				br.Read(bytes, 0, 8);					Reserved1 = ASCII.GetString(bytes, 0, 8).Trim(charsToTrim);
				br.Read(bytes, 0, 40);					Description = ASCII.GetString(bytes, 0, 40).Trim(charsToTrim);
				br.Read(bytes, 0, 10);					Reserved2 = ASCII.GetString(bytes, 0, 10).Trim(charsToTrim);
				NumberOfNotations		= br.ReadUInt32();
				// Completed is held in a uint but takes only two bytes on disk, which the
				// following offsets depend on.
				Completed				= br.ReadUInt16();
				br.Read(bytes, 0, 256);					HostName = ASCII.GetString(bytes, 0, 256).Trim(charsToTrim);
				br.Read(bytes, 0, 4);					Reserved3 = ASCII.GetString(bytes, 0, 4).Trim(charsToTrim);
				br.Read(bytes, 0, 612);					Reserved4 = ASCII.GetString(bytes, 0, 612).Trim(charsToTrim);
				br.Read(bytes, 0, 10);					EndSignature = ASCII.GetString(bytes, 0, 10).Trim(charsToTrim);
				br.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// One notation: a 12-byte fixed part (1+1+4+2+2+2) followed by a variable body.
		/// LengthTotal counts both parts, so it also says how far to advance to reach the next
		/// notation.
		/// </summary>
		[ComVisible(false)]
		public class TfnNotationHeader
		{
			public byte		Class;
			public byte		SubClass;
			public uint		Time;
			public ushort	Fractional;
			public ushort	Extra;
			public ushort	LengthTotal;
			public byte[]	Buffer;
			
			static public int Length
			{
				get
				{		
					return 12;
				}
			}
			
			/// <summary>
			/// Reads from a shared reader positioned at a notation and leaves it at the next one.
			/// For example, LengthTotal 40 gives a 28-byte Buffer. The fixed-field reads throw
			/// EndOfStreamException on a truncated file, and ReadEventsFromNotationFile catches
			/// that exception.
			/// </summary>
			public TfnNotationHeader(BinaryReader rdr)
			{
				Class		= rdr.ReadByte();
				SubClass	= rdr.ReadByte();
				Time		= rdr.ReadUInt32();
				Fractional	= rdr.ReadUInt16();
				Extra		= rdr.ReadUInt16();
				LengthTotal = rdr.ReadUInt16();
				// A value below 12 would give a negative body length; throwing
				// InvalidDataException instead stops the caller's loop with a typed error it
				// catches.
				if( LengthTotal < Length)
					throw new InvalidDataException("Notation length is smaller than the notation header.");
				Buffer		= rdr.ReadBytes(LengthTotal - Length);
			}

			/// <summary>
			/// Create an event based on notation header
			/// </summary>
			public ADataEvent CreateDataEvent()
			{
				// TranslateType always leaves the channel list null, so events are created without
				// channels. The source label is fixed at "EEG exam", and the body text is assigned
				// after construction.
				string evType, evText, evBody;
				string[] evChannels;
				DateTime evDateTime;
				ParseNotationEvent(out evDateTime, out evType, out evBody, out evText, out evChannels);

				///////////////////////////////////
				// Create a new FenreLin.AData.ADataEvent structure and assign values.
				ADataEvent newEvent = new ADataEvent(evDateTime, evType, evChannels, "EEG exam", evText);
				newEvent.body = evBody;
				return newEvent;
			}
		

			/// <summary>
			/// The steps run in a fixed order: the time is converted first, then the type and
			/// default text are chosen, then payload text replaces the default for two classes, and
			/// finally the seizure check runs, so that it sees the final text.
			/// </summary>
			private void ParseNotationEvent(out DateTime evDateTime, out string evType, out string evBody, out string evText, out string[] evChannels)
			{
				// Uses the same EegAnalyzer.DateTimeFromSystemTime conversion that the constructor
				// applies to the header StartTime, so events and the recording start share one
				// time base.
				evDateTime = EegAnalyzer.DateTimeFromSystemTime((int)Time);

				// TranslateType supplies defaults for the text and body, which the switch below
				// may overwrite.
				evType = TranslateType(Class, SubClass, out evText, out evBody, out evChannels);
				switch( evType)
				{
					case "Unrecognized":
						evText = evText + " Class=" + Class + " SubClass=" + SubClass;
						break;
					default:
						// For these two classes the text comes from the body at offsets that
						// depend on the subclass. In class 0x00, subclass 0 reads from byte 0 and
						// subclass 2 from byte 2. In class 0x11, subclasses 103, 116 and 105 read
						// from bytes 4, 0 and 2. Any other subclass gets a fixed label, and all
						// other classes keep TranslateType's text.
						if( Class == 0x00 ||
							Class == 0x11 )
						{
							if( Class == 0x00 )
							{									
								if( SubClass == 0 )
									evText = ConvertToString(Buffer, 0);
								else if (SubClass == 2 )
									evText = ConvertToString(Buffer, 2);
								else
									evText = "Tech. Comment";
							}
							else if (Class == 0x11)
							{
								if( SubClass== 103 )
									evText = ConvertToString(Buffer, 4);
								else if( SubClass == 116 )
									evText = ConvertToString(Buffer, 0);
								else if(SubClass == 105)
									evText = ConvertToString(Buffer, 2);
								else
									evText = "Record Event";
							}
							else
								evText = evText + " Class=" + Class + " SubClass=" + SubClass;
						}	
						break;
				}

				// Example: "Seizure onset" in any case makes the type Seizure, while "Seizure end"
				// keeps its type. The "end" check looks anywhere in the lower-cased text, so
				// "Seizure pending" also keeps its type.
				if( evText.StartsWith( "Seizure" , StringComparison.OrdinalIgnoreCase ) && !evText.ToLower().Contains( "end" ) )
					evType = "Seizure";
			}

			/// <summary>
			/// Decodes as ASCII from start to the end of the buffer and cuts at the first NUL. For
			/// example, the bytes A B 0 C D read from index 0 give "AB".
			/// </summary>
			private string ConvertToString(byte[] buffer, int start)
			{
				System.Text.ASCIIEncoding ASCII = new System.Text.ASCIIEncoding();
				char[]	charsToTrim = {'\0'};
				// A start at or past the end returns an empty string instead of letting GetString
				// throw; this covers notations whose body is shorter than the subclass offset.
				if( start >= buffer.Length)
					return "";
				string retVal = ASCII.GetString(buffer, start, buffer.Length - start);

				int end = retVal.IndexOf('\0');
				if( end != -1)
					retVal = retVal.Remove(end);
				return retVal.Trim(charsToTrim);
			}


			/// <summary>
			/// Returns the event type key and sets the default display text that ParseNotationEvent
			/// may replace. Subclasses matter only for classes 0x1F, 0x30, 0x31, 0x51, 0x5B, 0x5C
			/// and 0x5D, and any unlisted subclass falls back to its class's default. An unknown
			/// class yields "Unrecognized", to which ParseNotationEvent appends the raw class and
			/// subclass values.
			/// </summary>
			private static string TranslateType(byte classId, byte subClassId, out string text, out string body, out string[] evChannels)
			{
				body = "";
				evChannels = null;
				switch ( classId)
				{
					case 0x00:
						text = "Comment";
						return "Doctor_Comment";		// matches supported doctor notation
					case 0x11:
						text = "Record Event";
						return "RecordEvent";
					case 0x12:
						text = "Record Settings";
						return "RecordSettings";
					case 0x1F:
						switch( subClassId )
						{
							case 0x01:
							case 0x05:
								text = "Patient Event";
								return "PatientEvent";
							case 0x02:
								text = "Seizure";
								return "Seizure";
							case 0x03:
								text = "Polyspike";
								return "Polyspike";
							case 0x04:
								text = "Spike";
								return "Spike";
							default:
								text = "Detection Event";
								return "DetectionEvent";
						}	
					case 0x20:
						text = "File Parameters";
						return "FileParameters";
					case 0x30:
						switch( subClassId )
						{
							case 0x01:
								text = "Video Info";
								return "VideoInfo";
							case 0x02:
								text = "Video Start";
								return "VideoStart";
							case 0x03:
								text = "Video End";
								return "VideoEnd";			
							default:
								text = "Video Event";
								return "VideoEvent";
						}
					case 0x31:
						switch( subClassId )
						{
							case 0x01:
								text = "AVI Written";
								return "AviWritten";
							default:
								text = "AVI File Parameters";
								return "AviParameters";
						}	
					case 0x40:
						text = "TWIN Settings";
						return "TwinSettings";
					case 0x51:
						switch(subClassId)
						{
							// 40 is a decimal value here, while the other subclass cases are
							// written in hexadecimal.
							case 40:
								text = "Sao2 Settings";
								return "Sao2Settings";
							default:
								text = "Sleep Groups";
								return "SleepGroups";
						}
					case 0x52:
						text = "MinMaxAvg Definition";
						return "MinMaxAvgDefinition";	
					case 0x53:
						text = "MinMaxAvg Event";
						return "MinMaxAvgEvent";
					case 0x5B:
						switch( subClassId )
						{
							case 0x01:
								text = "FLEX Event";
								return "FlexEvent";
							case 0x02:
								text = "FLEX Derived Event";
								return "FlexDerivedEvent";
							default:
								text = "FLEX Event";
								return "FlexEvent";
						}
					case 0x5C:
						switch( subClassId )
						{
							case 0x01:
								text = "FLEX Group";
								return "FlexGroup";
							case 0x02:
								text = "FLEX Derived Group";
								return "FlexDerivedGroup";
							case 0x03:
								text = "FLEX Machine Event";
								return "FlexMachineEvent";
							default:
								text = "FLEX Group";
								return "FlexGroup";
						}
					case 0x5D:
						switch( subClassId )
						{
							case 0x01:
								text = "FLEX Set Info";
								return "FlexSetInfo";
							case 0x02:
								text = "FLEX Page Reference";
								return "FlexPageReference";
							default:
								text = "FLEX Info";
								return "FlexInfo";
						}
					default:
						text = "Unrecognized Event";
						return "Unrecognized";
				}	

			}
		}
		
		#region Private member variables

		private LogfileQQQ					m_LogfileQQQ;
		/// <summary>
		/// Source of the sampling rate, sensitivity, bit depth and sync and alarm lengths; IsLive
		/// refreshes this object in place.
		/// </summary>
		private TelefactorFileHeaderBlock	m_TelefactorFileHeaderBlock;
		/// <summary>
		/// Stays null when no .ref or .dif file is found in the directory; the constructor then
		/// sets NChan, DataOffset and HeaderLength to zero.
		/// </summary>
		private DATA_BLOCK_HEADER	m_DataBlockHeader;

		/// <summary>
		/// Bytes consumed from the current slice's data, including the 4 bytes skipped per sample;
		/// a remainder of zero modulo SampleLength marks the start of a sample.
		/// </summary>
		private ulong m_BytesRead;
		/// <summary>
		/// Holds the three bytes of a packed pair between the two ReadDataPoint calls that decode
		/// them.
		/// </summary>
		private byte MSB1;
		private byte MSB2; 
		private byte LSB; 
		/// <summary>
		/// True when the next packed read starts a new 3-byte group; SwitchToNextSlice resets it so
		/// that a new slice starts on a group boundary.
		/// </summary>
		private bool m_EvenByte		= true;  

		#endregion

		public DATA_BLOCK_HEADER	DataBlockHeader
		{
			get
			{
				return m_DataBlockHeader;
			}
		}

		/// <summary>
		/// Trims NULs and whitespace, more than the NUL-only trim in the parsers, because the
		/// patient fields and labels may be space-padded.
		/// </summary>
		private static char[] s_charsToTrim = {'\0', ' ', '\n', '\r', '\t'};

		/// <summary>
		/// Each failure stores its exception in Exception and returns early, leaving the later
		/// properties unset; a successful run ends with Exception cleared. The order matters: the
		/// acquisition header must come before the data block header, and both must be stored in
		/// members before GetInputDescriptorTable runs, since that method reads them.
		/// sliceStartScan 0 marks the first slice.
		/// </summary>
		public EegDataInfoTUFF(string inputFilePath, ulong sliceStartScan, FenreLin.AData.ADataClock examClock, bool allExamDoctorComments) 
		{
			// init TUFF header
			// first we try a .ref or .dif input file itself, otherwise output .qqq file
			string inputExtension = Path.GetExtension(inputFilePath).ToLower();
			// For example, exam.ref or exam.dif is used as it is, while exam.eeg becomes exam.qqq
			// in the same folder. IsTUFFFile accepts a .qqq path without reading it, which leaves
			// the header null for the Header.dat step.
			string inputPath = (inputExtension == ".ref" || inputExtension == ".dif") ? inputFilePath :
				Path.Combine(Path.GetDirectoryName(inputFilePath), Path.GetFileNameWithoutExtension(inputFilePath) + ".qqq");
			TelefactorFileHeaderBlock telefactorFileHeaderBlock = null;
			Exception exceptionResult = IsTUFFFile(inputPath, ref telefactorFileHeaderBlock);
			if( exceptionResult != null)
			{
				this.Exception = exceptionResult;
				return; 
			}

			// init log file
			LogfileQQQ logfileQQQ = null;
			// Logfile.qqq must exist next to the input; if it cannot be opened, the whole load
			// fails even when the header was already read.
			inputPath = Path.Combine(Path.GetDirectoryName(inputFilePath), "Logfile.qqq");
			exceptionResult = GetTUFFLogfileQQQ(inputPath, ref logfileQQQ);
			if( exceptionResult != null)
			{
				this.Exception = exceptionResult;
				return; 
			}
			m_LogfileQQQ = logfileQQQ;

			// Still null only when the input was not .ref or .dif. Header.dat must then supply the
			// header, and it passes the same signature checks.
			if( telefactorFileHeaderBlock == null)
			{
				// try header.dat
				inputPath = Path.Combine(Path.GetDirectoryName(inputFilePath), "Header.dat");
				exceptionResult = GetTUFFHeader(inputPath, ref telefactorFileHeaderBlock);
				if( exceptionResult != null)
				{
					this.Exception = exceptionResult;
					return; 
				}
			}
			m_TelefactorFileHeaderBlock = telefactorFileHeaderBlock;
			
			DATA_BLOCK_HEADER dataBlockHeader = null;
			DataBaseRecord dataBaseRecord = null;
			
			// inputPath now names Logfile.qqq or Header.dat, both of which sit in the input's
			// directory, so this resolves to that directory.
			DirectoryInfo TuffDir = new DirectoryInfo(Path.GetDirectoryName(inputPath));
			string ext = m_TelefactorFileHeaderBlock.FileTypeSignature;
			ext = ext.Trim(s_charsToTrim);
			string searchExtension = ext == REFERENTIALDATA ? "*.ref" : "*.dif";
			FileInfo[] PatientIdFile = TuffDir.GetFiles( searchExtension );
			if( PatientIdFile.Length != 0)
			{
				// FullName is rooted, so Path.Combine returns it unchanged. The first file
				// GetFiles returns is used, in whatever order GetFiles lists them.
				inputPath = Path.Combine( Path.GetDirectoryName(inputFilePath), PatientIdFile[0].FullName );
				exceptionResult = GetDataBaseRecord(inputPath, ref dataBaseRecord);
				if( exceptionResult == null)
				{
					string firstName = dataBaseRecord.PatientInformation.FirstName.Trim(s_charsToTrim);
					string lastName = dataBaseRecord.PatientInformation.LastName.Trim(s_charsToTrim);	
	
					// For example, last name LAST with first name FIRST gives "LAST, FIRST"; with
					// an empty first name the result is just "LAST".
					this.PatientName = lastName + (firstName != "" ? ", " + firstName : "");
					this.PatientDob = dataBaseRecord.PatientInformation.DOB.Trim(s_charsToTrim);
					this.Sex = dataBaseRecord.PatientInformation.Sex.Trim(s_charsToTrim);
					this.Comment = dataBaseRecord.PatientInformation.Diagnosis.Trim(s_charsToTrim);
					this.Eeg_number = dataBaseRecord.PatientInformation.TestNumber.Trim(s_charsToTrim);
					if( this.Eeg_number == "")
					{
						// If the record has no test number, the data file's name without extension
						// is used instead, so Eeg_number is never left empty on this path.
						this.Eeg_number = Path.GetFileNameWithoutExtension(inputPath);
					}
					this.Technician_name = dataBaseRecord.PatientInformation.TechName.Trim(s_charsToTrim);
					this.Location = dataBaseRecord.PatientInformation.LabID.Trim(s_charsToTrim);
					this.Alertness = dataBaseRecord.PatientInformation.PatientState.Trim(s_charsToTrim);
					this.Medications = dataBaseRecord.PatientInformation.PatientMedication.Trim(s_charsToTrim);
					string title = dataBaseRecord.PatientInformation.RefTitle.Trim(s_charsToTrim);
					string phone = dataBaseRecord.PatientInformation.RefPhoneNumber.Trim(s_charsToTrim);
					// Built as "first last", then ", title" and ", phone" only when those fields
					// are not empty after trimming.
					this.Referring_physician = dataBaseRecord.PatientInformation.RefFirstName.Trim(s_charsToTrim) + " " + 
						dataBaseRecord.PatientInformation.RefLastName.Trim(s_charsToTrim) +
						(title != "" ? ", " + title : "") + (phone != "" ? ", " + phone : "");
				}
				else
				{
					this.Exception = exceptionResult;
					return;
				}
				// A failed block-header read aborts the load, but a failed descriptor-table read
				// only leaves that array unset on the block header.
				exceptionResult = GetDataBlockHeader(inputPath, ref dataBlockHeader);
				if( exceptionResult == null)
				{
					m_DataBlockHeader = dataBlockHeader;
					InputDescriptorTable[] inputDescriptorTable = null;
					exceptionResult = GetInputDescriptorTable(inputPath, ref inputDescriptorTable);
					if( exceptionResult == null)
					{
						m_DataBlockHeader.InputDescriptorTable = inputDescriptorTable;
					}
					OutputDescriptorTable[] outputDescriptorTable = null;
					exceptionResult = GetOutputDescriptorTable(inputPath, DataBlockHeader, ref outputDescriptorTable);
					if( exceptionResult == null)
					{
						m_DataBlockHeader.OutputDescriptorTable = outputDescriptorTable;
					}
				}
				else
				{
					this.Exception = exceptionResult;
					return;
				}
			}
			DateTime dateTime = System.DateTime.Now;
			// When Time is empty or contains only zeros and NULs, it is taken from the header
			// StartTime. If Time was already set but Date is empty, Date comes from DateTime.Now,
			// because dateTime then keeps its initial value.
			if( this.Time.Trim('0', '\0') == "" )
			{		
				dateTime = EegAnalyzer.DateTimeFromSystemTime((int)m_TelefactorFileHeaderBlock.StartTime);
				this.Time = dateTime.ToLongTimeString();
			}
			if( this.Date.Trim('0', '\0') == "")
			{
				this.Date = dateTime.ToShortDateString();
			}
			// The header's maximum sampling rate becomes the one rate used for every channel and
			// for the clock.
			this.Rate			= m_TelefactorFileHeaderBlock.MaxSamplingRate;
			this.Clock.MasterSampleRate	= this.Rate;
			this.FileFormat		= "TUFF";
			// Both paths take the last value of inputPath, which is the chosen .ref/.dif file
			// whenever one was found.
			this.FilePath		= inputPath;
			this.HeaderPath		= inputPath;

			if (m_DataBlockHeader != null )
			{
				this.Labels = new string[m_DataBlockHeader.NumberOfInputs];  
				for( int i = 0; i < m_DataBlockHeader.NumberOfInputs; i++)
				{
					string label = new string( m_DataBlockHeader.InputDescriptorTable[i].Label); 
					this.Labels[i] = label.Trim(s_charsToTrim);
				}


				// One montage channel per output. The factors are set to -1, Pos is G1 as stored,
				// and Neg is G2 unless G2 is 128 or more. For example, G2 = 5 gives Neg 5, while
				// G2 = 200 gives Neg -1.
				int nOutputs = m_DataBlockHeader.Outputs;
				this.MontageTable = new MontageTable(nOutputs);  
				for( int i = 0; i < nOutputs; i++)
				{		
					this.MontageTable.Channels[i].PosFactor = -1;
					this.MontageTable.Channels[i].NegFactor = -1;
					this.MontageTable.Channels[i].Pos = m_DataBlockHeader.OutputDescriptorTable[i].G1;
					ushort negShift = m_DataBlockHeader.OutputDescriptorTable[i].G2;
					this.MontageTable.Channels[i].Neg = ( (negShift < 0) || (negShift >= 128)) ? -1 : negShift;
				}


				this.UvPerBit = new double[m_DataBlockHeader.NumberOfInputs]; 
				// The same µV-per-bit value applies to every input. For example, a sensitivity of
				// 1000 with 12 bits gives 1000 / 4096 ≈ 0.244. This uses the acquisition header's
				// NumberOfBits, while ZeroOffset below uses the block header's.
				double baseValue = (1.0 * m_TelefactorFileHeaderBlock.AmplifierSensitivity) / (1 << telefactorFileHeaderBlock.NumberOfBits);
				for( int i = 0; i < (this.UvPerBit.Length); i++)
				{
					this.UvPerBit[i] = baseValue;
				}

				this.UvCal = new double[m_DataBlockHeader.NumberOfInputs]; 
				for( int i = 0; i < (this.UvCal.Length); i++)
				{
					this.UvCal[i] = m_DataBlockHeader.InputDescriptorTable[i].CalFactor;
				}

				this.UvOffset = new double[m_DataBlockHeader.NumberOfInputs]; 
				for( int i = 0; i < (this.UvOffset.Length); i++)
				{
					this.UvOffset[i] = m_DataBlockHeader.InputDescriptorTable[i].CalOffset;
				}

				this.NChan = m_DataBlockHeader.NumberOfInputs;
				// Signed data is centred on zero. Unsigned data is centred at half its range,
				// 2^(bits-1); for example, 12 bits gives 0x800 = 2048. Bit depths not listed leave
				// ZeroOffset at its previous value.
				if( m_DataBlockHeader.BipolarData != 0 )
				{
					this.ZeroOffset = 0;
				}
				else
				{
					switch( m_DataBlockHeader.NumberOfBits)
					{
						case 8:
							this.ZeroOffset = 0x80;  
							break;
						case 10:
							this.ZeroOffset = 0x200;  
							break;
						case 12:
							this.ZeroOffset = 0x800;  
							break;
						case 14:
							this.ZeroOffset = 0x2000;   
							break;
						case 16:
							this.ZeroOffset = 0x8000;  
							break;
					}
				}
				// Samples start at the 5120-byte base plus the block header's own length. For
				// example, BlockHeaderLength 300 gives DataOffset 5420.
				this.DataOffset = (ulong)5120 + m_DataBlockHeader.BlockHeaderLength;
				this.HeaderLength = DataOffset;
			}
			else
			{
				// Fallback when no data file was found: no channels and zero offsets, so the count
				// methods see no data.
				this.UvPerBit = new double[0]; 
				for( int i = 0; i < (this.UvPerBit.Length); i++)
				{
					this.UvPerBit[i] = 1;
				}
				this.NChan = 0;  
				this.ZeroOffset = 0;
				this.DataOffset = 0;
				this.HeaderLength = 0;
			}


			Clock.StartDateTime = BeginDateTime;
			// Only the first slice builds a new exam clock. Later slices receive the clock from
			// SwitchToNextSlice, and comment times are read against that clock.
			if( sliceStartScan == 0)
			{
				examClock = new ADataClock(BeginDateTime, Rate);
			}
 
			DateTime endDateTime = this.EndDateTime;
			// allExamDoctorComments removes the upper time bound; SwitchToNextSlice always passes
			// false.
			if (allExamDoctorComments) 
			{
				endDateTime = DateTime.MaxValue;
			}

			// Add all events to the list of events that will be used by the analyzinG
			System.Exception e;
			ADataEvents notations = ReadDoctorComments(inputFilePath, examClock, out e);
			if( notations != null)
			{
				// The loop breaks at the first event at or after the end, so it relies on
				// ReadDoctorComments returning events in time order.
				foreach (ADataEvent dataEvent in notations.Events) 
				{
					if (dataEvent.DateTime < BeginDateTime) 
						continue;
					if (dataEvent.DateTime >= endDateTime)
						break;
					///////add it to list
					Events.AddEvent(dataEvent);
				}
			}
			
			// The result of UpdateEvents is stored in e, but Exception is cleared on the next
			// line, so problems with the notation files never mark the object as failed.
			e = UpdateEvents(inputFilePath);

			this.Exception = null;

			// delete log file
			try
			{
				bool doTraceLogging = false;

				// doTraceLogging is always false here, so the log file is deleted whenever it
				// exists; any I/O error is swallowed by the empty catch.
				string pathToLog = Path.Combine( Path.GetDirectoryName( Application.ExecutablePath ), FILE_NAME);

				if( doTraceLogging == false)
				{
					if( File.Exists(pathToLog) )
                        File.Delete(pathToLog);
				}
			}
			catch
			{
			}
		}

		~EegDataInfoTUFF()
		{
		}

		/// <summary>
		/// Reads Record.tfn and then Logfile.tfn from the input's directory, adding events from
		/// both. Only the second file's result is returned, and a missing file only produces an
		/// exception result.
		/// </summary>
		private Exception UpdateEvents(string inputFilePath)
		{
			string filePath = Path.Combine(Path.GetDirectoryName(inputFilePath), "Record.tfn");
			Exception ret =	ReadEventsFromNotationFile(filePath);

			filePath = Path.Combine(Path.GetDirectoryName(inputFilePath), "Logfile.tfn");
			ret = ReadEventsFromNotationFile(filePath);

			return ret;
		}

		/// <summary>
		/// The TfnHeaderBlock gives the first notation's offset and the notation count. Each
		/// notation with a non-zero time is turned into an event and added to Events; repeats are
		/// left to AddEventIfUniqueByContent.
		/// </summary>
		private Exception ReadEventsFromNotationFile(string headerPath)
		{
			// 1. read header
			Exception ex;
			TfnHeaderBlock tfnHeader;
			FileStream stream;
			// On success GetTUFFTfnHeader leaves the stream open after the header; this method
			// owns it from then on and closes it on every path it handles.
			if( (ex = GetTUFFTfnHeader(headerPath, out tfnHeader, out stream)) != null)
			{
				if( stream != null)
				{
					stream.Close();
				}
				return ex;
			}

			// 2. read notations
			stream.Seek( tfnHeader.StartPointer, SeekOrigin.Begin);
			// The reader wraps the stream after the seek to StartPointer, so the first
			// TfnNotationHeader starts at the first notation.
			BinaryReader rdr  = new BinaryReader(stream);
			Exception result = null;
			try
			{
				// Stops at the declared count or at the end of the stream, whichever comes first,
				// so a count larger than the file holds does not force reads past the end.
				for( int i = 0; i < tfnHeader.NumberOfNotations && stream.Position < stream.Length; i++)
				{
					TfnNotationHeader notationHeader = new TfnNotationHeader(rdr);
					// Notations with time 0 are still consumed, which keeps the reader aligned,
					// but they produce no event.
					if( notationHeader.Time > 0)
					{
						ADataEvent dataEvent = notationHeader.CreateDataEvent();
						Events.AddEventIfUniqueByContent(dataEvent);
					}
				}
			}
			catch( EndOfStreamException e)
			{
				// A truncated or malformed notation ends the loop. Events added before it remain,
				// and the exception is returned rather than thrown; any other exception type
				// propagates to the caller.
				result = e;
			}
			catch( InvalidDataException e)
			{
				result = e;
			}

			rdr.Close();
			stream.Close();

			return result;
		}

		/// <summary>
		/// Re-reads the header from disk on every call, so the answer tracks the recorder. Any read
		/// failure is stored in Exception and reported as not live.
		/// </summary>
		public override bool	IsLive()
		{
			if( m_TelefactorFileHeaderBlock == null)
			{
				// attempt opening it first
				return false;
			}
			Exception ex = m_TelefactorFileHeaderBlock.Refresh();
			if( ex != null)
			{
				this.Exception = ex;
				// attempt opening it first
				return false;
			}

			if(m_TelefactorFileHeaderBlock.EndTime == 0 )
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Any content in the shared static LogFile counts as an error, including lines written by
		/// GetDataCountToGo.
		/// </summary>
		public override bool	HasErrors()
		{
			return LogFile.SGetLength() != 0;
		}


		/// <summary>
		/// Example: with DataOffset 5164, SampleLength 68 and a file length of 5164 + 685,
		/// dataLength is 685, giving 10 whole samples and 5 extra bytes. fileStreamLength is cut to
		/// 5164 + 680 and 10 * NChan is returned. A positive FileLength replaces DataOffset as the
		/// starting point of the data.
		/// </summary>
		public override ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
		    ulong dataLength = (FileLength > 0) ? (fileStreamLength - FileLength) : (fileStreamLength - DataOffset);
		    ulong count1 = dataLength / this.SampleLength;
		    ulong restBytes = dataLength % this.SampleLength;
		    if (restBytes != 0) 
			{
				if( LogFile.SOpened() )
				{
					LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} sampleLength={2}", 
						FilePath, dataLength, SampleLength);
				}
		        dataLength -= restBytes;
		        fileStreamLength = DataOffset + dataLength;
		    }
		    // The result counts values, that is samples multiplied by channels, not whole samples.
		    return count1 * NChan;
		}



		public override  ulong GetSamplesCountToGo(ref ulong fileStreamLength)
		{
		    ulong cnt = GetDataCountToGo(ref fileStreamLength);
		    // GetDataCountToGo always returns a multiple of NChan, so for any non-zero NChan the
		    // remainder is zero and fileStreamLength is left as it is.
		    ulong rest = cnt % this.NChan;
		    if (rest != 0)
		        fileStreamLength = fileStreamLength - rest;
		    return cnt / this.NChan; 
		}

		/// <summary>
		/// GetNextSliceFilePath returns null when the current file is not listed and "" when it is
		/// the last one; both mean there are no more slices.
		/// </summary>
		public override bool HasMoreSlices() 
		{
			string path = GetNextSliceFilePath(FilePath);
			if (path != null && path != "")
				return true;
			return false;
		}

		/// <summary>
		/// Loads the next file of the same extension as a new instance that shares this object's
		/// Clock. Its breaks and events are merged into this object, and the read state is moved to
		/// the new file. Returns false and changes nothing when there is no next file or it fails
		/// to load.
		/// </summary>
		public override bool SwitchToNextSlice()
		{	
			string path = GetNextSliceFilePath(FilePath);
			if (path != null && path != "") 
			{
				// The current slice's end, expressed as a scan on the shared clock, is passed as
				// the new slice's start; because it is non-zero, the new instance does not build a
				// fresh exam clock.
				ulong sliceStartScan = (ulong)Clock.DateTimeToScan(EndDateTime);
				EegDataInfoTUFF newSlice = new EegDataInfoTUFF(path, sliceStartScan, Clock, false);
                
				if (!newSlice.Valid) 
				    return false;
				
				// A positive gap becomes a time break plus a TimeBreak event. For example, a slice
				// beginning 30 s after the previous end adds a 30-second break and the text
				// "Sample: 30". Overlaps and touching slices add nothing.
				TimeSpan ts = newSlice.BeginDateTime.Subtract(EndDateTime);
				if (ts.TotalSeconds > 0) 
				{
					this.Clock.AddTimeBreak(newSlice.BeginDateTime, ts.TotalSeconds);
					Events.AddEvent(new ADataEvent(newSlice.BeginDateTime, "TimeBreak", null, "EEG exam", "Sample: " + ts.TotalSeconds));
				}
				
				// The new slice's time breaks and events are merged into this object, and events
				// are added only when unique by content, so comments read by both instances are
				// not doubled.
				Clock.MergeTimeBreaks(new ArrayList(newSlice.Clock.TimeBreaks));
				Events.AddEventRangeIfUniqueByContent( newSlice.Events.EventList );

				FilePath = path;
				HeaderPath = newSlice.HeaderPath;
				
				Date = newSlice.Date;
				Time = newSlice.Time;
				// Resets the byte counter and packing flag, so that the first ReadDataPoint on the
				// new file skips the sample's leading 4 bytes and starts a fresh 3-byte group.
				m_BytesRead = 0;
				m_EvenByte = true;
				
				this.SliceIndex++;
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Reports only the current slice's file name, not every file that GetNextSliceFilePath
		/// would step through.
		/// </summary>
		public override string[] GetAllSliceNames()
		{
			string[] all = new string[1];
			all[0] = Path.GetFileName(FilePath);
			return all;
		}

		/// <summary>
		/// Returns one raw value. Packed 12-bit data stores two values in 3 bytes, so calls
		/// alternate between reading a group and decoding its second half from the saved bytes.
		/// Unpacked data is 1 byte for up to 8 bits and 2 bytes otherwise. The caller must keep
		/// calling in channel order from a sample boundary.
		/// </summary>
		public override ushort ReadDataPoint()
		{
			// first we handle the 4 bytes of previous and next event
			bool addHeaderLength = (DataBlockHeader.PackedData != 1) || m_EvenByte;
			// In packed mode the second call of a pair reads nothing, so the 4-byte skip is
			// allowed only when a new group starts. m_BytesRead lands on a multiple of
			// SampleLength only if the header's sync and alarm lengths add up to the 4 bytes
			// skipped here.
			if (addHeaderLength && ((m_BytesRead % SampleLength) == 0))
			{
				DataReader.ReadUInt16();
				DataReader.ReadUInt16();
				m_BytesRead += 4;
			}

			ushort sample =
				(ushort)0;
			if (DataBlockHeader.PackedData == 1)  // Packed
			{
				if (m_EvenByte)
				{
					MSB1 = DataReader.ReadByte();
					MSB2 = DataReader.ReadByte();
					LSB = DataReader.ReadByte();
					m_BytesRead += 3;
					// Example: the bytes 0xAB, 0xCD, 0xEF give a first value of 0xAB << 4 plus the
					// high nibble 0xE, which is 0xABE.
					sample = (ushort)(MSB1 << 4);
					sample += (ushort)((LSB & 0xF0) >> 4);
				}
				else
				{
					// For the same bytes, the second value is 0xCD << 4 plus the low nibble 0xF,
					// which is 0xCDF; no bytes are read and m_BytesRead stays the same.
					sample = (ushort)(MSB2 << 4);
					sample += (ushort)(LSB & 0xF);
				}
				m_EvenByte = !(m_EvenByte);
			}
			else if (m_TelefactorFileHeaderBlock.NumberOfBits <= 8)  // not packed, 1 byte per sample
			{
				// Values of 8 bits or fewer are stored one byte per value; the byte counter
				// advances by 1 to keep the boundary check right.
				sample = DataReader.ReadByte();
				m_BytesRead += 1;
			}
			else  // not packed
			{
				sample = DataReader.ReadUInt16();
				m_BytesRead += 2;
			}
			
			return sample;
		}


		/// <summary>
		/// Bytes per multi-channel sample, sync and alarm fields included.
		/// </summary>
		public override ulong SampleLength
		{
			get
			{
				// Example: 32 inputs at 12 bits give 32*12/8 = 48 bytes, plus a 2-byte alarm and a
				// 2-byte sync, for 52 bytes. The integer division assumes inputs * bits is a
				// multiple of 8.
				if ( DataBlockHeader.PackedData == 1)	//Packed
					return (ulong)( DataBlockHeader.NumberOfInputs*DataBlockHeader.NumberOfBits/8 + 
								m_TelefactorFileHeaderBlock.AlarmLength + m_TelefactorFileHeaderBlock.SyncLength);

				// Example: 32 unpacked inputs at 16 bits give 32*2 = 64 bytes plus 2 + 2, for 68
				// bytes.
				long sampleSize = m_TelefactorFileHeaderBlock.NumberOfBits <= 8 ? 1 :
					m_TelefactorFileHeaderBlock.NumberOfBits <= 16 ? 2 : 3; 
				return ((ulong)DataBlockHeader.NumberOfInputs * (ulong)sampleSize) + 
					m_TelefactorFileHeaderBlock.AlarmLength + 
					m_TelefactorFileHeaderBlock.SyncLength;
			}
		}


		public static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(currentSliceFilePath));
			string ext = "*" + Path.GetExtension(currentSliceFilePath);
			// Slices are the directory's files with the same extension, taken in the order
			// GetFiles lists them; no sorting is applied.
			FileInfo[] all = dir.GetFiles(ext); 
			if( all.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < all.Length; i++)  
			{
				// The match compares full paths exactly, so the current path must be written the
				// way FileInfo.FullName writes it.
				if (all[i].FullName == currentSliceFilePath )
				{
					if (i == all.Length - 1)  
					{
						return "";  // no more slices
					}
					else
					{
						return all[i+1].FullName;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Returns null for a .qqq path without reading anything and leaves the ref argument
		/// unchanged. Any extension other than .qqq, .ref or .dif is an error, and .ref or .dif
		/// files get the full header signature check.
		/// </summary>
		public static Exception IsTUFFFile(string inputPath, ref	TelefactorFileHeaderBlock telefactorFileHeaderBlock)
		{
			// we first try qqq
			string	ext = Path.GetExtension( inputPath ).ToLower();
			if (ext == ".qqq")
			{
				return null;
			}

			if( ( ext != ".ref" ) && ( ext != ".dif"))
			{
				return new Exception("Not a TUFF file");
			}

			// try to read header.dat
			return GetTUFFHeader(inputPath, ref telefactorFileHeaderBlock);
		}

			
		public static Exception GetTUFFLogfileQQQ(string inputPath, ref	LogfileQQQ logfileQQQ)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				logfileQQQ = null;
				return e;
			}
			// Reads a 256-byte record. If the file is shorter, the rest of the buffer stays zero,
			// which parses as empty strings and zero fields.
			byte[] buffer = new byte[LogfileQQQ.Length];
			fileStream.Read(buffer, 0, buffer.Length);
			fileStream.Close();
			logfileQQQ = new LogfileQQQ(buffer);
			return null;
		}

		/// <summary>
		/// On success the returned stream is still open and positioned after the 1018-byte header;
		/// the caller must close it. If the open fails, stream is null.
		/// </summary>
		public static Exception GetTUFFTfnHeader(string inputPath, out TfnHeaderBlock tfnHeaderBlock, out FileStream stream)
		{
			stream = null;
			try
			{
				stream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				tfnHeaderBlock = null;
				return e;
			}
			byte[] buffer = new byte[TfnHeaderBlock.Length];
			stream.Read(buffer, 0, buffer.Length);
			tfnHeaderBlock = new TfnHeaderBlock(buffer);
			return null;
		}

		
		public static Exception GetTUFFHeader(string inputPath, ref TelefactorFileHeaderBlock telefactorFileHeaderBlock)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				telefactorFileHeaderBlock = null;
				return e;
			}
			// Reads the first 4096 bytes. The header is accepted only when the company and
			// file-type signatures match; otherwise the ref argument is set to null and a "Format
			// not supported." exception is returned.
			byte[] buffer = new byte[TelefactorFileHeaderBlock.Length];
			fileStream.Read(buffer, 0, buffer.Length);
			fileStream.Close();
			TelefactorFileHeaderBlock localTelefactorFileHeaderBlock = new TelefactorFileHeaderBlock(buffer);
			bool telefactorFormat = (localTelefactorFileHeaderBlock.CompanySignature == COMPANYSIGNATURE) &&
									(localTelefactorFileHeaderBlock.FileTypeSignature == REFERENTIALDATA ||
									 localTelefactorFileHeaderBlock.FileTypeSignature == DIFFERENTIALDATA);
			if( !telefactorFormat)
			{
				telefactorFileHeaderBlock = null;
				return new Exception("Format not supported.");
			}
			telefactorFileHeaderBlock = localTelefactorFileHeaderBlock;
			// The path is recorded so that Refresh, and through it IsLive, can re-read this same
			// file later.
			telefactorFileHeaderBlock.FilePath = inputPath;
			return null;
		}



		public static Exception GetDataBaseRecord(string inputPath, ref	DataBaseRecord dataBaseRecord)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				dataBaseRecord = null;
				return e;
			}
			byte[] buffer = new byte[DataBaseRecord.Length];
			// The database record starts right after the 4096-byte acquisition header and is read
			// as a block of exactly 1024 bytes.
			int dataBaseRecordStart = (TELEFACTOR_FILE_HEADER_SIZE);
			fileStream.Seek(dataBaseRecordStart, SeekOrigin.Begin);
			fileStream.Read(buffer, 0, buffer.Length);
			fileStream.Close();
			dataBaseRecord = new DataBaseRecord(buffer);
			return null;
		}

		public static Exception GetDataBlockHeader(string inputPath, ref	DATA_BLOCK_HEADER dataBlockHeader)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				dataBlockHeader = null;
				return e;
			}
			byte[] buffer = new byte[DATA_BLOCK_HEADER.Length];
			// 5120 = 4096 + 1024: the data block header follows the acquisition header and the
			// database record.
			int start = 5120;
			fileStream.Seek(start, SeekOrigin.Begin);
			fileStream.Read(buffer, 0, buffer.Length);
			fileStream.Close();
			DATA_BLOCK_HEADER localdataBlockHeader = new DATA_BLOCK_HEADER(buffer);
			
			const uint BIPOLAR_BEGIN_SYNC	= 0xDEDEDEDE;  // Bipolar, Sync Word Marking the Beginning of the Data Block
			const uint UNIPOLAR_BEGIN_SYNC	= 0xAEAEAEAE;  // Sync Word Marking the Beginning of the Data Block

			// Only two combinations pass: BipolarData 1 with 0xDEDEDEDE, or BipolarData 0 with
			// 0xAEAEAEAE. For example, BipolarData 1 with 0xAEAEAEAE, or any other BipolarData
			// value, is rejected.
			bool telefactorFormat = ((localdataBlockHeader.BipolarData == 1) && 
									  (localdataBlockHeader.SyncWord == BIPOLAR_BEGIN_SYNC)) ||
									((localdataBlockHeader.BipolarData == 0) &&
									  (localdataBlockHeader.SyncWord == UNIPOLAR_BEGIN_SYNC));
			if( !telefactorFormat)
			{
				dataBlockHeader = null;
				return new Exception("Format not supported.");
			}
			dataBlockHeader = localdataBlockHeader;
			return null;
		}

		
		/// <summary>
		/// An instance method, because it reads m_TelefactorFileHeaderBlock and m_DataBlockHeader,
		/// which the constructor sets before calling it. The records start at 5120 plus
		/// InputDescriptorOffset and are read back to back, one per input.
		/// </summary>
		public Exception GetInputDescriptorTable(string inputPath, ref InputDescriptorTable[] idt)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				idt = null;
				return e;
			}
			byte[] buffer = null;
			// A software serial number of exactly 4300 selects the 18-byte layout with a 16-bit
			// selector; every other value selects the 20-byte layout.
			switch( m_TelefactorFileHeaderBlock.SoftwareSerialNumber )
			{
				case 4300:    // version 4.3
					buffer = new byte[InputDescriptorTable26.Length * m_DataBlockHeader.NumberOfInputs];
					{
						fileStream.Seek(5120 + m_DataBlockHeader.InputDescriptorOffset, SeekOrigin.Begin);
						fileStream.Read(buffer, 0, buffer.Length);
						fileStream.Close();
						// The array is declared with the subclass type, but callers use it through
						// the base InputDescriptorTable fields only.
						idt = new InputDescriptorTable26[m_DataBlockHeader.NumberOfInputs];
						for( int i = 0; i < m_DataBlockHeader.NumberOfInputs; i++)
						{
							idt[i] = new InputDescriptorTable26(buffer, i*InputDescriptorTable26.Length);
						}
					}
					break;
				default:
					buffer = new byte[InputDescriptorTable30.Length * m_DataBlockHeader.NumberOfInputs];
					{
						fileStream.Seek(5120 + m_DataBlockHeader.InputDescriptorOffset, SeekOrigin.Begin);
						fileStream.Read(buffer, 0, buffer.Length);
						fileStream.Close();
						idt = new InputDescriptorTable30[m_DataBlockHeader.NumberOfInputs];
						for( int i = 0; i < m_DataBlockHeader.NumberOfInputs; i++)
						{
							idt[i] = new InputDescriptorTable30(buffer, i*InputDescriptorTable30.Length);
						}
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// Static: the caller passes the block header, which supplies the output count and offset.
		/// Records are 16 bytes each, one per output.
		/// </summary>
		public static Exception GetOutputDescriptorTable(string inputPath, DATA_BLOCK_HEADER dataBlockHeader, ref OutputDescriptorTable[]  odt)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception e)
			{
				odt = null;
				return e;
			}
			byte[] buffer = new byte[OutputDescriptorTable.Length * dataBlockHeader.Outputs];
			// The first record starts 32 bytes past 5120 plus OutputDescriptorOffset; those 32
			// bytes are skipped.
			fileStream.Seek(5120 + dataBlockHeader.OutputDescriptorOffset + 32, SeekOrigin.Begin);
			fileStream.Read(buffer, 0, buffer.Length);
			fileStream.Close();
			odt = new OutputDescriptorTable[dataBlockHeader.Outputs];
			for( int i = 0; i < dataBlockHeader.Outputs; i++)
			{
				odt[i] = new OutputDescriptorTable(buffer, i*OutputDescriptorTable.Length);
			}
			return null;
		}

	}
}
