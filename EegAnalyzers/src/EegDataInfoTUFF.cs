using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenreLin.AData;

namespace EegAnalyzers
{
	/// <summary>
	/// The EegDataInfoTUFF class extends EegDataInfo class to work with EEG data in
	/// Telefactor Universal File Format.
	/// </summary>
	[ComVisible(false)]
	public class EegDataInfoTUFF : EegDataInfo
	{
		/// <summary>
		/// Version 4.15 constant
		/// </summary>
		private const int VERSION_4_15 = 4150;
		/// <summary>
		/// Version 4.20 constant
		/// </summary>
		private const int VERSION_4_20 = 4200;
		/// <summary>
		/// Current version constant
		/// </summary>
		private const int CURRENT_VERSION = VERSION_4_20;

		/// <summary>
		/// String used as a company name signature
		/// </summary>
		private const string COMPANYSIGNATURE = "Telefactor Corp";
		/// <summary>
		/// String used as a file type signature
		/// </summary>
		private const string DIFFERENTIALDATA = "Differential";
		/// <summary>
		/// String used as a file type signature
		/// </summary>
		private const string REFERENTIALDATA = "Referential";
		/// <summary>
		/// Maximum number of inputs
		/// </summary>
		private const int REFDATA_MAX_INPUTS = 128;
		/// <summary>
		/// Maximum number of outputs
		/// </summary>
		private const int REFDATA_MAX_OUTPUTS = 32;

		/// <summary>
		/// Recording system sigmal constants
		/// </summary>
		const int DTM_AMPS	= 0;
		const int CTE_AMPS	= 1;
		const int DGEEG_HDBX = 2;
		const int BEELOGGER_CARD = 4;
		const int AD100_CARD    = 5000;
		
		const int ISOCODER = 0;
		const int PANISOCODER = 16384;
		const int MINISOCODER = 32768;
		/// <summary>
		/// Data pack type constants
		/// </summary>
		const int NOT_PACKED                     = 0;
		const int DDVCR_PACKED                   = 1;
		const int AD100_PACKED                   = 2;
		/// <summary>
		/// Data length constants
		/// </summary>
		const int SYNC_LENGTH = 2;
		const int ALARM_LENGTH = 2;
		/// <summary>
		/// DC notes constants
		/// </summary>
		const int DC_NOTE_OFFSET = 1024;


		/// <summary>
		/// Length of file header used in file tuff
		/// </summary>
		private const int TELEFACTOR_FILE_HEADER_SIZE = 4096;
		/// <summary>
		/// Length of data base header used in file tuff
		/// </summary>
		private const int DATA_BASE_HEADER_SIZE = 1024;

		/// <summary>
		/// Length of montage name string
		/// </summary>
		private const int MONTAGE_NAME = 32;
		/// <summary>
		/// Length of company signature string
		/// </summary>
		private const int COMP_SIGNATURE = 16;
		/// <summary>
		/// Length of file signatures
		/// </summary>
		private const int FILE_SIGNATURE = 14;

		/// <summary>
		/// Sampling methods
		/// </summary>
		const string SMP_METHOD_NONE            = " None At All.";
		const string SMP_METHOD_10HZ            = "All at 10 Hz.";
		const string SMP_METHOD_20HZ            = "All at 20 Hz.";
		const string SMP_METHOD_VAR_RATE        = "Variable Rate";
		const string SMP_METHOD_FREQ_BASED      = "HZ";
		const string SMP_METHOD_MS_PERIOD       = "MS";

		/// <summary>
		/// Digital Wave Type Definitions
		/// </summary>
		const int SPK_DET_DTFL                  = 0;
		const int SEZ_DET_DTFL                  = 1;
		const int SEZ_WTV_DTFL                  = 2;

		const int SPW_WTV_DTFL                  = 3;
		const int SPK_WTV_DTFL                  = 4;
		const int PSHBTN_WTV_DTFL               = 5;
		const int TMSP_WTV_DTFL                 = 6;
		const int SPW_DET_DTFL                  = 7;

		const int EEG_DTFL                      = 8;
		const int EKG_DTFL                      = 9;
		/// <summary>
		/// Total number of channels works with 10 special channels.
		/// If we have more that 10 special channels we should change this numebr. 
		/// </summary>
		const int MAXIMUM_AC_INPUTS             = 128;
		/// <summary>
		/// Maximum number of DC channels
		/// </summary>
		const int MAXIMUM_DC_INPUTS             = 16;
		const int AVG_MARKER_CHAN               = 10000;
		const int DC_CHAN_ONE                   = 60000;
		const int SPECIAL_CHAN_ONE              = 64000;

		const int ELECTRODE_L                   = 5;


		const long REF_BEG_SYNC                 = 0xAE8871DE;
		const int REF_END_SYNC                  = 190;
		const long DIF_BEG_SYNC                 = 0xDEBA5CDE;
		const int DIF_END_SYNC                  = 206;

		const string FILE_NAME = "Telefactor.log";


		#region MTelefactorFileHeaderBlock
		/// <summary>
		/// The MTufFileHeaderBlock structure contains the fields that make up the
		/// File Header block for the Telefactor Universal File Format. 
		/// </summary>
		[ComVisible(false)]
		public class TelefactorFileHeaderBlock
		{
			/// <summary>
			/// A 16-character null terminated string that contains the name of the company
			/// as an identifier, "Telefactor Corp". This string is used to by software to
			/// determine compatibility.
			/// </summary>
			public string CompanySignature;
			/// <summary>
			/// A 16-character null terminated string used to identify the data contained in 
			/// the file, "Differential" or "Referential". This string is used by software 
			/// to determine compatibility.
			/// </summary>
			public string FileTypeSignature;
			/// <summary>
			/// An unsigned integer that is the lenght, in bytes, of the File Header.
			/// </summary>
			public UInt16 RefHeaderSize;
			/// <summary>
			///  A 16-character null terminated string that identifies the recording system
			///  that initially created the file.
			/// </summary>
			public string RecordingSystemSignature;
			/// <summary>
			/// An eight character null terminated string that identifies the software version
			/// that created the initial file.
			/// </summary>
			public string SoftwareVersionSignature;
			/// <summary>
			/// An unsigned integer that identifies a unique serial number that corresponds
			/// to the software that initially created the file.
			/// </summary>
			public UInt32 SoftwareSerialNumber;
			/// <summary>
			/// An unsigned integer number that identifies input amplifiers. This parameter
			/// is used only to properly process left-over suppression and does not have
			/// any other consequence.
			/// </summary>
			public UInt16 InputAmplifierDevice;
			/// <summary>
			/// A 16-character null terminated string that
			/// identifies the technique used to determine the sampling rates
			/// of the input channels. Non-uniform rates are caputed in the
			/// sampling rate fields of the input and output descriptors.
			/// </summary>
			public string SamplingMethod;
			/// <summary>
			/// An unsigned integer that defines the offset in bytes
			/// from the start of the Data Base header to the digital
			/// notes section.
			/// </summary>
			public UInt16 DCNotesOffset;
			/// <summary>
			/// An unsigned integer that defines the amplifier
			/// sensitivity in microvolts.
			/// </summary>
			public UInt16 AmplifierSensitivity;
			/// <summary>
			/// An unsigned short integer that defines the mains
			/// frequency applied to the amplifiers.
			/// </summary>
			public UInt16 MainsFrequency;
			/// <summary>
			/// An unsigned short integer that defines the number of
			/// amplifiers in the recording system.
			/// </summary>
			public UInt16 InputAmplifiers;
			/// <summary>
			/// An unsigned short integer that defines the master
			/// sampling rate.
			/// </summary>
			public UInt16 MaxSamplingRate;
			/// <summary>
			/// An unsigned short integer that defines the
			/// number of bits in the signal samples.
			/// </summary>
			public UInt16 NumberOfBits;
			/// <summary>
			/// An unsigned short integer that specifies whether
			/// or not the data is packed in 12-bit mode.
			/// </summary>
			public UInt16 PackedData;
			/// <summary>
			/// An unsigned integer that defines the size in
			/// bytes of each Data Block. Each Data Block is the basic
			/// increment of file storage. The DataBlockSize must be
			/// divisible by the LCM of all sample rates (rounded up to a
			/// multiple of 512).
			/// </summary>
			public UInt32 DataBlockSize;
			/// <summary>
			/// An unsigned integer that defines the UNIX format
			/// time of the first data block in the data file.
			/// </summary>
			public UInt32 StartTime;
			/// <summary>
			/// An unsigned integer that defines the UNIX format
			/// time of the last data block in the data file (set to zero if
			/// test is in progress.)
			/// </summary>
			public UInt32 EndTime;
			/// <summary>
			/// An unsigned integer that defines the UNIX format
			/// time of the last period of invalidity in the data file (no
			/// artifacts found = 0).
			/// </summary>
			public UInt32 EventTime;
			/// <summary>
			/// An unsigned short integer that defines the
			/// type of artifact found in the file (only if invalidity is TRUE).
			/// </summary>
			public UInt16 EventType;
			/// <summary>
			/// An unsigned short integer that defines the length of
			/// the sync byte(s) in Recording System block data type.
			/// </summary>
			public UInt16 SyncLength;
			/// <summary>
			/// An unsigned short integer that defines the length of
			/// the alarm byte(s) in Recording System block data type.
			/// </summary>
			public UInt16 AlarmLength;
			/// <summary>
			/// An unsigned integer that defines the time of the
			/// first valid data sample in the file.
			/// </summary>
			public UInt32 TOD_Start_Time;
			/// <summary>
			/// An unsigned integer that defines the time of the
			/// last valid data sample in the file.
			/// </summary>
			public UInt32 TOD_End_Time;
			/// <summary>
			/// An unsigned integer that defines the length, in
			/// bytes, of he input and output descriptors.
			/// </summary>
			public UInt32 DescriptorLength;
			/// <summary>
			/// An unsigned integer that defines the frequency that 
			/// sync/alarm bytes are added to the data.
			/// </summary>
			public UInt32 SyncAlarmRate;
			/// <summary>
			/// A 3964-character null terminated string reserved for future use. 
			/// </summary>
			public string Reserved;
			/// <summary>
			/// An unsigned short integer that defines the signature
			/// that indicates the end of the file header.
			/// </summary>
			public UInt16 EndHeaderSignature;

			/// <summary>
			/// Header length property
			/// </summary>
			public static int Length
			{
				get { return TELEFACTOR_FILE_HEADER_SIZE; }
			}

			/// <summary>
			/// FilePath property
			/// </summary>
			public string FilePath
			{
				get { return m_FilePath; }
				set { m_FilePath = value; }
			}
			private string m_FilePath = "";

			/// <summary>
			/// Constructor for TelefactorFileHeaderBlock class
			/// </summary>
			/// <param name="buffer">Array that contains buffered date from a file with TUFF.</param>
			public TelefactorFileHeaderBlock(byte[] buffer)
			{
				ReadFromBuffer(buffer);
			}
			private void ReadFromBuffer(byte[] buffer)
			{
				// The header is parsed from a fixed 4096-byte window. The buffer must hold at
				// least that many bytes, or the stream constructor throws.
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms);

				byte [] stringTemp = new byte[TELEFACTOR_FILE_HEADER_SIZE];
				ASCIIEncoding a_encoding = new ASCIIEncoding(); 
				
				// Only trailing and leading nulls are removed. Spaces inside the fixed-width
				// fields are kept.
				char[] charsToTrim = new char[]{'\0'};

				br.Read(stringTemp, 0, COMP_SIGNATURE);
				CompanySignature = a_encoding.GetString(stringTemp, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(stringTemp, 0, FILE_SIGNATURE);
				FileTypeSignature = a_encoding.GetString(stringTemp, 0, FILE_SIGNATURE).Trim(charsToTrim);  
				RefHeaderSize = br.ReadUInt16();
				br.Read(stringTemp, 0,COMP_SIGNATURE);
				RecordingSystemSignature = a_encoding.GetString(stringTemp, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(stringTemp, 0,8);
				SoftwareVersionSignature = a_encoding.GetString(stringTemp, 0, 8).Trim(charsToTrim);
				SoftwareSerialNumber = br.ReadUInt32();
				InputAmplifierDevice = br.ReadUInt16();
				br.Read(stringTemp, 0, COMP_SIGNATURE);
				SamplingMethod = a_encoding.GetString(stringTemp, 0, COMP_SIGNATURE).Trim(charsToTrim);

				DCNotesOffset = br.ReadUInt16();
				AmplifierSensitivity = br.ReadUInt16();
				MainsFrequency = br.ReadUInt16();
				InputAmplifiers = br.ReadUInt16();
				MaxSamplingRate = br.ReadUInt16();
				NumberOfBits = br.ReadUInt16();
				PackedData = br.ReadUInt16();
				DataBlockSize = br.ReadUInt32();
				StartTime = br.ReadUInt32();
				EndTime = br.ReadUInt32();
				EventTime = br.ReadUInt32();
				EventType = br.ReadUInt16();
				SyncLength = br.ReadUInt16();
				AlarmLength = br.ReadUInt16();
				TOD_Start_Time = br.ReadUInt32();
				TOD_End_Time = br.ReadUInt32();
				DescriptorLength = br.ReadUInt32();
				SyncAlarmRate = br.ReadUInt32();
				// The 3964 reserved bytes bring the parsed fields to 4094 bytes, and the end
				// signature finishes the header at exactly 4096.
				br.Read(stringTemp, 0,3964);
				Reserved = a_encoding.GetString(stringTemp, 0, 3964);
				EndHeaderSignature = br.ReadUInt16();

				br.Close();
				ms.Close();
			}
			/// <summary>
			/// Refresh file header information
			/// </summary>
			public Exception Refresh()
			{
				// try and read the header from the file
				FileStream fs = null;
				try
				{
					// The file is opened with FileShare.ReadWrite so that a recording still being
					// written can be re-read.
					fs = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					byte[] buffer = new byte[Length];
					fs.Read(buffer, 0, Length);
					fs.Close();

					ReadFromBuffer(buffer);
				}
				catch(Exception ex)
				{
					// Errors are returned rather than thrown. Fields keep their previous values
					// when a read fails.
					return ex;
				}

				return null;
			}
		}

		#endregion

		#region MFoxProDBRecord
		/// <summary>
		/// The MFoxProDBRecord structure contains the fields that make up the
		/// FoxPro Database Record (stored in the Data Base header of the
		/// Telefactor Universal File Format). 
		/// </summary>
		[ComVisible(false)]
		public class FoxProDBRecord
		{
			const int FOX_PRO_ID_LEN = 10;
			const int LAST_NAME_LEN = 50;
			const int FIRST_NAME_LEN = 50;
			const int DOB_LEN = 12;
			const int ID_TYPE_LEN = 12;
			const int ID_CONTENT_LEN = 30;

			const int HOSPTL_NUM_LEN  = 30;
			const int PHONE_NUM_LEN = 30;
			const int ROOM_NUM_LEN = 8;
			const int SEX_LEN = 2;
			const int HAND_LEN = 2;
			const int CLASSES_LEN = 10;

			const int STREET_ADDR_LEN = 40;
			const int CITY_LEN = 30;
			const int STATE_LEN = 10;
			const int ZIP_CODE_LEN = 10;
			const int COUNTRY_LEN = 20;
			const int DIAGNOSIS_LEN = 30;

			const int TEST_NUM_LEN = 12;
			const int TEST_TYPE_LEN = 6;
			const int TEST_DATE_LEN = 12;
			const int TEST_TIME_LEN = 8;
			const int TECH_NAME_LEN = 20;
			const int LAB_ID_LEN = 10;
			const int TEST_CLASS_LEN = 10;
			const int PAT_COMPLNT_LEN = 20;
			const int PAT_STATE_LEN = 40;
			const int PAT_MEDS_LEN = 60;
			const int DB_ELECT_LEN = 15;
			const int ISO_SERIAL_LEN = 5;
			const int ISO_HDBOX_LEN = 5;
			const int FRONT_END_LEN = 15;
			const int DISK_NAME_LEN = 15;

			/// <summary>
			/// The internal selector number assigned by the FoxPro database management software
			/// to individual patient records, used only for sorting reports.
			/// </summary>
			public string FOXPRO_Test_ID_Number;
			/// <summary>
			/// The internal selector number assigned by the FoxPro database management software
			/// to individual Patient ID numbers, used for sorting reports.
			/// </summary>
			public string FOXPRO_Patient_ID_Number;
			/// <summary>
			/// The internal selector number assigned by the FoxPro Database using the Referring
			/// Physician field in the Doctors Notes.
			/// </summary>
			public string FOXPRO_Referral_ID_Number;
			/// <summary>
			/// The last name of the patient.
			/// </summary>
			public string LastName;
			/// <summary>
			/// The patients first name.
			/// </summary>
			public string FirstName;
			/// <summary>
			/// The patients date of birth, in a 10+NULL character string in MM/DD/YY format.
			/// </summary>
			public string DOB;
			/// <summary>
			/// A string describing the identification code for the patient.
			/// </summary>
			public string IDType;     
			/// <summary>
			/// The digits or letters that are the patient identification .
			/// </summary>
			public string IDContents; 
			/// <summary>
			/// The hospital registration number.
			/// </summary>
			public string HospitalNumber;
			/// <summary>
			/// The phone number of the selected electroencephalography (EEG) device.
			/// </summary>
			public string PhoneNumber;
			/// <summary>
			/// The location of the EEG device.
			/// </summary>
			public string RoomNumber;
			/// <summary>
			/// Sex of the patient "Male", "Female", or "Unknown".
			/// </summary>
			public string Sex;  
			/// <summary>
			/// Patients’ dominant hand.
			/// </summary>
			public string Handedness;
			/// <summary>
			/// The classification of the patient.
			/// </summary>
			public string Classes;
			/// <summary>
			/// First line of the patients street address.
			/// </summary>
			public string StreetAddress1;
			/// <summary>
			/// Second line of the patients street address.
			/// </summary>
			public string StreetAddress2;
			/// <summary>
			/// Patients’ city.
			/// </summary>
			public string City;
			/// <summary>
			/// Patients’ state.
			/// </summary>
			public string State;
			/// <summary>
			/// Every type of zip code. 
			/// </summary>
			public string ZipCode;
			/// <summary>
			/// Every nationality of patients.
			/// </summary>     
			public string Country;
			/// <summary>
			/// The diagnosis the patient has been given pending the EEG results.
			/// </summary>     
			public string Diagnosis;

			// TEST INFORMATION
			/// <summary>
			/// If confirmed in the Doctors’ Notes, th string in the FoxPro test database is a 10-digit
			/// number that corresponds to the number written on the Doctors’ Notes
			/// form used to identify the EEG test
			/// </summary>
			public string TestNumber;
			/// <summary>
			/// The type of EEG test administered.
			/// "Ambulat", "Inpat ", "GenLab", "Sleep", or "Report".
			/// </summary>
			public string TestType;
			/// <summary>
			/// The date the test was administered. Must be in MM/DD/YY format.
			/// </summary>
			public string TestDate;
			/// <summary>
			/// The time the test was administered. Must be in HH:MM:SS format.
			/// </summary>
			public string TestTime;
			/// <summary>
			/// The long name of the technician who administered the test.
			/// </summary>
			public string TechName;
			/// <summary>
			/// The 10-character label that corresponds to the hospital or laboratory
			/// where the selected EEG system is located (as configured in Setup).
			/// </summary>
			public string LabID;
			/// <summary>
			/// Alternative classification of patient.
			/// </summary>
			public string TestClasses;
			/// <summary>
			/// The date that the patient tests was requested.
			/// </summary>
			public string TestDateRequested;
			/// <summary>
			/// A brief description of the patient’s complaint.
			/// </summary>
			public string PatientComplaint;
			/// <summary>
			/// States examinee's consciousness or alertness level during test.
			/// </summary>
			public string PatientState;
			/// <summary>
			/// The patient’s current medications.
			/// </summary>
			public string PatientMedication;
			/// <summary>
			/// The serial number of the electrode cap, which can be selected
			/// from a pull down list.
			/// </summary>
			public string Electrodes;
			/// <summary>
			/// The serial number of the Digital input system
			/// (indicated on the back of the unit).
			/// </summary>
			public string IsocoderSerialNumber;
			/// <summary>
			/// The serial number of the analog input head box
			/// (indicated on the back of the unit).
			/// </summary>
			public string HeadBoxSerialNumber;
			/// <summary>
			/// The type of amplifier being used with this recording system.
			/// </summary>
			public string FrontEndDescription;
			/// <summary>
			/// The name of the directory (folder) in which
			/// the recorded files are saved.
			/// </summary>
			public string DiskName;
			/// <summary>
			/// The last name of the referring physician.
			/// </summary>
			public string RefLastName;
			/// <summary>
			/// The first name of the referring physician.
			/// </summary>
			public string RefFirstName;
			/// <summary>
			/// The title of the referring physician.
			/// </summary>
			public string RefTitle;
			/// <summary>
			/// The telephone number of the referring physician.
			/// </summary>
			public string RefPhoneNumber;

			/// <summary>
			/// Fox Pro Database record structure lenght property
			/// </summary>
			public static int Length
			{
				// The sum is 851 bytes. Together with the 32 signature and size bytes and the 141
				// reserved bytes, it fills the 1024-byte database header exactly.
				get{ return FOX_PRO_ID_LEN*3 + LAST_NAME_LEN + FIRST_NAME_LEN + DOB_LEN + ID_TYPE_LEN + 
											   ID_CONTENT_LEN+HOSPTL_NUM_LEN+PHONE_NUM_LEN+ROOM_NUM_LEN+
											   SEX_LEN+HAND_LEN+CLASSES_LEN+STREET_ADDR_LEN+
											   STREET_ADDR_LEN+CITY_LEN+STATE_LEN+ZIP_CODE_LEN+COUNTRY_LEN+
											   DIAGNOSIS_LEN+TEST_NUM_LEN+TEST_TYPE_LEN+TEST_DATE_LEN+
											   TEST_TIME_LEN+TECH_NAME_LEN+LAB_ID_LEN+TEST_CLASS_LEN+TEST_DATE_LEN+PAT_COMPLNT_LEN+
											   PAT_STATE_LEN+PAT_MEDS_LEN+DB_ELECT_LEN+ISO_SERIAL_LEN+
											   ISO_HDBOX_LEN+FRONT_END_LEN+DISK_NAME_LEN+
											   LAST_NAME_LEN+FIRST_NAME_LEN+10+30; }
			}

			/// <summary>
			/// Constructor for FoxProDBRecord class
			/// </summary>
			/// <param name="buffer">Array that contains buffered date from a file with TUFF</param>
			public FoxProDBRecord(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, buffer.Length);
				BinaryReader br = new BinaryReader(ms);

				byte []stringTemp = new byte[TELEFACTOR_FILE_HEADER_SIZE];
				ASCIIEncoding a_encoding = new ASCIIEncoding(); 
				char[] charsToTrim = new char[]{'\0'};

				br.Read(stringTemp, 0, FOX_PRO_ID_LEN);
				FOXPRO_Test_ID_Number = a_encoding.GetString(stringTemp, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, FOX_PRO_ID_LEN);
				FOXPRO_Patient_ID_Number = a_encoding.GetString(stringTemp, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, FOX_PRO_ID_LEN);
				FOXPRO_Referral_ID_Number = a_encoding.GetString(stringTemp, 0, FOX_PRO_ID_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, LAST_NAME_LEN);
				LastName = a_encoding.GetString(stringTemp, 0, LAST_NAME_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, FIRST_NAME_LEN);
				FirstName = a_encoding.GetString(stringTemp, 0, FIRST_NAME_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, DOB_LEN);
				DOB = a_encoding.GetString(stringTemp, 0, DOB_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ID_TYPE_LEN);
				IDType = a_encoding.GetString(stringTemp, 0, ID_TYPE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ID_CONTENT_LEN);
				IDContents = a_encoding.GetString(stringTemp, 0, ID_CONTENT_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, HOSPTL_NUM_LEN);
				HospitalNumber = a_encoding.GetString(stringTemp, 0, HOSPTL_NUM_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, PHONE_NUM_LEN);
				PhoneNumber = a_encoding.GetString(stringTemp, 0, PHONE_NUM_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ROOM_NUM_LEN);
				RoomNumber = a_encoding.GetString(stringTemp, 0, ROOM_NUM_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, SEX_LEN);
				Sex = a_encoding.GetString(stringTemp, 0, SEX_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, HAND_LEN);
				Handedness = a_encoding.GetString(stringTemp, 0, HAND_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, CLASSES_LEN);
				Classes = a_encoding.GetString(stringTemp, 0, CLASSES_LEN).Trim(charsToTrim);
				
				br.Read(stringTemp, 0, STREET_ADDR_LEN);
				StreetAddress1 = a_encoding.GetString(stringTemp, 0, STREET_ADDR_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, STREET_ADDR_LEN);
				StreetAddress2 = a_encoding.GetString(stringTemp, 0, STREET_ADDR_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, CITY_LEN);
				City = a_encoding.GetString(stringTemp, 0, CITY_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, STATE_LEN);
				State = a_encoding.GetString(stringTemp, 0, STATE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ZIP_CODE_LEN);
				ZipCode = a_encoding.GetString(stringTemp, 0, ZIP_CODE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, COUNTRY_LEN);
				Country = a_encoding.GetString(stringTemp, 0, COUNTRY_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, DIAGNOSIS_LEN);
				Diagnosis = a_encoding.GetString(stringTemp, 0, DIAGNOSIS_LEN).Trim(charsToTrim);

				br.Read(stringTemp, 0, TEST_NUM_LEN);
				TestNumber = a_encoding.GetString(stringTemp, 0, TEST_NUM_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TEST_TYPE_LEN);
				TestType = a_encoding.GetString(stringTemp, 0, TEST_TYPE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TEST_DATE_LEN);
				TestDate = a_encoding.GetString(stringTemp, 0, TEST_DATE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TEST_TIME_LEN);
				TestTime = a_encoding.GetString(stringTemp, 0, TEST_TIME_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TECH_NAME_LEN);
				TechName = a_encoding.GetString(stringTemp, 0, TECH_NAME_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, LAB_ID_LEN);
				LabID = a_encoding.GetString(stringTemp, 0, LAB_ID_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TEST_CLASS_LEN);
				TestClasses = a_encoding.GetString(stringTemp, 0, TEST_CLASS_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, TEST_DATE_LEN);
				TestDateRequested = a_encoding.GetString(stringTemp, 0, TEST_DATE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, PAT_COMPLNT_LEN);
				PatientComplaint = a_encoding.GetString(stringTemp, 0, PAT_COMPLNT_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, PAT_STATE_LEN);
				PatientState = a_encoding.GetString(stringTemp, 0, PAT_STATE_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, PAT_MEDS_LEN);
				PatientMedication = a_encoding.GetString(stringTemp, 0, PAT_MEDS_LEN).Trim(charsToTrim);

				br.Read(stringTemp, 0, DB_ELECT_LEN);
				Electrodes = a_encoding.GetString(stringTemp, 0, DB_ELECT_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ISO_SERIAL_LEN);
				IsocoderSerialNumber = a_encoding.GetString(stringTemp, 0, ISO_SERIAL_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, ISO_HDBOX_LEN);
				HeadBoxSerialNumber = a_encoding.GetString(stringTemp, 0, ISO_HDBOX_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, FRONT_END_LEN);
				FrontEndDescription = a_encoding.GetString(stringTemp, 0, FRONT_END_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, DISK_NAME_LEN);
				DiskName = a_encoding.GetString(stringTemp, 0, DISK_NAME_LEN).Trim(charsToTrim);

				br.Read(stringTemp, 0, LAST_NAME_LEN);
				RefLastName = a_encoding.GetString(stringTemp, 0, LAST_NAME_LEN).Trim(charsToTrim);
				br.Read(stringTemp, 0, FIRST_NAME_LEN);
				RefFirstName = a_encoding.GetString(stringTemp, 0, FIRST_NAME_LEN).Trim(charsToTrim);
				// The referring physician's title is a fixed 10-byte field; this matches the
				// literal 10 in Length.
				br.Read(stringTemp, 0, 10);
				RefTitle = a_encoding.GetString(stringTemp, 0, 10).Trim(charsToTrim);
				br.Read(stringTemp, 0, PHONE_NUM_LEN);
				RefPhoneNumber = a_encoding.GetString(stringTemp, 0, PHONE_NUM_LEN).Trim(charsToTrim);

				br.Close();
				ms.Close();
			}
		}
		#endregion

		#region MDataBaseRecord
		/// <summary>
		/// The MDataBaseRecord structure contains the fields that make up Data Base Header block.
		/// </summary>
		[ComVisible(false)]
		public class DataBaseRecord
		{
			/// <summary>
			/// A 16-character null terminated string that contains the name of the company
			/// as an identifier, "Telefactor Corp."This string is used to by software to
			/// determine compatibility.
			/// </summary>
			public string CompanySignature;
			/// <summary>
			/// A 16-character null terminated string used to identify the data contained in 
			/// the file, "Differential" or "Referential". This string is used by software 
			/// to determine compatibility.
			/// </summary>
			public string FileTypeSignature;
			/// <summary>
			/// An unsigned integer that is the lenght, in bytes, of the File Header.
			/// </summary>
			public UInt16 DBHeaderSize;
			/// <summary>
			/// Description of the patient.
			/// </summary>
			public FoxProDBRecord PatientInformation;
			/// <summary>
			/// A 149-character null terminated string reserved for future use. 
			/// </summary>
			public string Reserved;

			/// <summary>
			/// Data Base Record structure lenght property
			/// </summary>
			public static int Length
			{
				get{ return DATA_BASE_HEADER_SIZE; }
			}

			/// <summary>
			/// Constructor for DataBaseRecord class
			/// </summary>
			/// <param name="buffer">Array that contains buffered
			/// date from a file with TUFF</param>
			public DataBaseRecord(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms);

				byte [] stringTemp = new byte[TELEFACTOR_FILE_HEADER_SIZE];
				ASCIIEncoding a_encoding = new ASCIIEncoding(); 
				char[] charsToTrim = new char[]{'\0'};

				br.Read(stringTemp, 0, COMP_SIGNATURE);
				CompanySignature = a_encoding.GetString(stringTemp, 0, COMP_SIGNATURE).Trim(charsToTrim);
				br.Read(stringTemp, 0, FILE_SIGNATURE);
				FileTypeSignature = a_encoding.GetString(stringTemp, 0, FILE_SIGNATURE).Trim(charsToTrim);  
				DBHeaderSize = br.ReadUInt16();

				byte[] tempArrayBytes = new byte[FoxProDBRecord.Length];
				br.Read(tempArrayBytes, 0, FoxProDBRecord.Length);
				PatientInformation = new FoxProDBRecord(tempArrayBytes);

				// 141 reserved bytes complete the record: 16 + 14 + 2 + 851 + 141 = 1024.
				br.Read(stringTemp, 0, 141);
				Reserved = a_encoding.GetString(stringTemp, 0, 141);

				br.Close();
				ms.Close();
			}
		}
		#endregion

		#region MDataBlockHeader
		/// <summary>
		/// The MDataBlockHeader structure contains the fields that make up
		/// the Data Block Header for the Telefactor Universal File Format.
		/// </summary>
		[ComVisible(false)]
		public class DATA_BLOCK_HEADER
		{
			/// <summary>
			/// An unsigned integer used for synchronization of data.
			/// </summary>
			public UInt32 SyncWord;
			/// <summary>
			/// An unsigned short integer that is set to 1 when the
			/// input channels have been changed.
			/// </summary>
			public UInt16 ChangeFlag;
			/// <summary>
			/// An unsigned short integer that defines the length of
			/// the Data Block Header in Bytes.
			/// </summary>
			public UInt16 BlockHeaderLength;
			/// <summary>
			/// An unsigned integer defining the length of the Data
			/// Block in bytes.
			/// </summary>
			public UInt32 BlockLength;
			/// <summary>
			/// An unsigned integer that identifies the block for
			/// referencing by the Time Catalog and the Comments referencing.
			/// </summary>
			public UInt32 BlockNumber;
			/// <summary>
			/// An unsigned integer that identifies the time the data
			/// in the block was recorded by the system (UNIX format).
			/// </summary>
			public UInt32 SystemTime;
			/// <summary>
			/// An unsigned short integer that identifies the position
			/// of blocks recorded on the VCR at a rate greater than one per
			/// second (zero in most cases).
			/// </summary>
			public UInt16 FractionTime;
			/// <summary>
			/// An unsigned integer that identifies the VCR time
			/// (CTL Track Time Code) for VCR accessing of the data.
			/// </summary>
			public UInt32 VCRTime;
			/// <summary>
			/// An unsigned integer that is a frame count that
			/// identifies the position of the block on the tape.
			/// </summary>
			public UInt32 VCRFrameCount;
			/// <summary>
			/// An unsigned short integer that defines the number of
			/// input channels.
			/// </summary>
			public UInt16 NumberOfInputs;
			/// <summary>
			/// An unsigned short integer that defines the number of
			/// bits in the input channels.
			/// </summary>
			public UInt16 NumberOfBits;
			/// <summary>
			/// An unsigned short integer that defines bipolar data 
			/// (otherwise the data are monopolar).
			/// </summary>
			public UInt16 BipolarData;
			/// <summary>
			/// An unsigned short integer that defines whether the
			/// data are packed or not (at bit level).
			/// </summary>
			public UInt16 PackedData;
			/// <summary>
			/// An unsigned short integer that defines the offset in
			/// bytes from the start of the Data Block header to the beginning
			/// of the Input Descriptor Table.
			/// </summary>
			public UInt16 InputDescriptorOffset;
			/// <summary>
			/// An unsigned short integer that defines the number of
			/// output montages.
			/// </summary>
			public UInt16 Outputs;
			/// <summary>
			/// An unsigned short integer that defines the offset in
			/// bytes from the start of the Data Block header to the start of
			/// the Output Descriptor Table.
			/// </summary>
			public UInt16 OutputDescriptorOffset;

			/// <summary>
			/// Input Descriptor Table that describes input channels
			/// </summary>
			private InputDescriptorTable[] m_InputDescriptorTable;
			/// <summary>
			/// Output Descriptor Table that describes output channels
			/// </summary>
			private OutputDescriptorTable[] m_OutputDescriptorTable;
			/// <summary>
			/// InputDescriptorTable property
			/// </summary>
			public InputDescriptorTable[] InputDescriptorTable
			{
				get{ return m_InputDescriptorTable; }
				set{ m_InputDescriptorTable = value; }
			}
			/// <summary>
			/// OutputDescriptorTable property
			/// </summary>
			public OutputDescriptorTable[] OutputDescriptorTable
			{
				get{ return m_OutputDescriptorTable; }
				set{ m_OutputDescriptorTable = value; }
			}

			/// <summary>
			/// Data Block Header lenght property
			/// </summary>
			public static int Length
			{
				// 44 bytes: the five 4-byte values, two 2-byte values before the VCR fields, and
				// seven trailing 2-byte values (20 + 24).
				get{ return 44; }
			}
			/// <summary>
			/// Constructor for MDataBlockHeader class
			/// </summary>
			/// <param name="buffer">Array that contains buffered
			/// date from a file with TUFF</param>
			public DATA_BLOCK_HEADER(byte[] buffer)
			{
				MemoryStream ms = new MemoryStream(buffer, 0, Length);
				BinaryReader br = new BinaryReader(ms);

				SyncWord = br.ReadUInt32();
				ChangeFlag= br.ReadUInt16();
				BlockHeaderLength = br.ReadUInt16();
				BlockLength = br.ReadUInt32();
				BlockNumber = br.ReadUInt32();
				SystemTime = br.ReadUInt32();
				FractionTime = br.ReadUInt16();
				VCRTime = br.ReadUInt32();
				VCRFrameCount = br.ReadUInt32();
				NumberOfInputs = br.ReadUInt16();
				NumberOfBits = br.ReadUInt16();
				BipolarData = br.ReadUInt16();
				PackedData = br.ReadUInt16();
				InputDescriptorOffset = br.ReadUInt16();
				Outputs = br.ReadUInt16();
				OutputDescriptorOffset = br.ReadUInt16();

				br.Close();
				ms.Close();

			}
		}
		#endregion

		#region MInputDescriptorTable
		/// <summary>
		/// The MInputDescriptorTable structure contains the fields that make up
		/// the Input Descriptor Table for the Telefactor Universal File Format.
		/// </summary>
		[ComVisible(false)]
		public class InputDescriptorTable
		{
			/// <summary>
			/// An unsigned short integer that defines the physical
			/// channel number and also which amplifier the channel is
			/// located in. 
			/// If the recording has not been compressed, the stored value
			/// will equal the physical channel number (12-bit channel number)
			/// and the 4 high-order bits indicate the amplifier. If the file
			/// has been compressed, the stored value will have been truncated
			/// from 12 bits to 9 bits by the High Order Input Suppression
			/// logic and the 3 high-order bits will indicate the amplifier.
			/// </summary>
			public UInt16 Selector;
			/// <summary>
			/// An unsigned short integer that defines the sampling
			/// rate of the input channel.
			/// </summary>
			public UInt16 SampleRate;
			/// <summary>
			/// A float integer that defines the A/D bit to voltage
			/// conversion factor. 
			/// </summary>
			public Single CalFactor;
			/// <summary>
			/// A float integer that defines the A/D bit to voltage offset.
			/// </summary>
			public Single CalOffset;
			/// <summary>
			/// A 6-character null terminated string that defines the
			/// name of the input or special channel.
			/// </summary>
			public char[] Label;

			/// <summary>
			/// Input Descriptor Table structure lenght property
			/// </summary>
			public static int Length
			{
				// 18 bytes: Selector and SampleRate of 2 bytes each, two 4-byte floats and a
				// 6-byte label.
				get{ return 18; }
			}
			
			/// <summary>
			/// Constructor for InputDescriptorTable class
			/// </summary>
			/// <param name="buffer">Array that contains buffered
			/// date from a file with TUFF</param>
			/// <param name="offset">Position from the file stream start</param>
			public InputDescriptorTable(byte[] buffer, int offset)
			{
				MemoryStream ms = new MemoryStream(buffer, offset, Length);
				BinaryReader br = new BinaryReader(ms);

				Selector = br.ReadUInt16();
				SampleRate = br.ReadUInt16();
				CalFactor = br.ReadSingle();
				CalOffset = br.ReadSingle();
				// The label is decoded with the reader's default UTF-8 decoding. Single-byte ASCII
				// labels take exactly the 6 bytes left in the 18-byte window.
				Label = br.ReadChars(6);

				br.Close();
				ms.Close();
			}
		}
		#endregion

		#region MInputDescriptorTableEx
		/// <summary>
		/// The MInputDescriptorTableEx structure is an extended version
		/// of the MInputDescriptorTable that is used to support different
		/// types of external input devices. This structure is not part 
		/// of the TUFF definition.
		/// </summary>
		[ComVisible(false)]
		public class InputDescriptorTableEx
		{
			/// <summary>
			/// An unsigned short integer the specifies the type of
			/// input data.
			/// </summary>
			public UInt16 InputType;
			/// <summary>
			/// An unsigned short integer that defines the sampling
			/// rate of the input channel.
			/// </summary>
			public UInt16 SampleRate;
			/// <summary>
			/// A float integer that defines the A/D bit to voltage
			/// conversion factor. 
			/// </summary>
			public Single CalFactor;
			/// <summary>
			/// A float integer that defines the A/D bit to voltage offset.
			/// </summary>
			public Single CalOffset;
			/// <summary>
			/// A 6-character null terminated string that defines the
			/// name of the input or special channel.
			/// </summary>
			public char[] Label;

			/// <summary>
			/// Input Descriptor Table structure lenght property
			/// </summary>
			public int Length
			{
				// Label must be assigned before Length is read, because its size is part of the
				// length.
				get{ return 2*sizeof(UInt16) + 
								2*sizeof(Single) + 
								Label.Length; }
			}
			
			/// <summary>
			/// Constructor for InputDescriptorTableEx class
			/// </summary>
			public InputDescriptorTableEx()
			{}
		}

		#endregion

		#region MOutputDescriptorTable
		/// <summary>
		/// The MOutputDescriptorTable structure contains the fields that make up
		/// the Output Descriptor Table of the Telefactor Universal File Format.
		/// </summary>
		[ComVisible(false)]
		public class OutputDescriptorTable
		{
			/// <summary>
			/// An unsigned short integer that defines the first
			/// input channel of a differential pair.
			/// </summary>
			public UInt16 G1;
			/// <summary>
			/// An unsigned short integer that defines the second 
			/// input channel of a differential pair.
			/// </summary>
			public UInt16 G2;
			/// <summary>
			/// An unsigned short integer that defines the sampling
			/// rate of  the output channel.
			/// </summary>
			public UInt16 SampleRate;
			/// <summary>
			/// An unsigned short integer that defines the low filter
			/// setting.
			/// </summary>
			public UInt16 LowFilter;
			/// <summary>
			/// An unsigned short integer that defines the high filter
			/// setting.
			/// </summary>
			public UInt16 HighFilter;
			/// <summary>
			/// An unsigned short integer that defines the sensitivity setting.
			/// </summary>
			public UInt16 Sensitivity;
			/// <summary>
			/// A character that defines the special code, if the montage
			/// is a special montage.
			/// </summary>
			public Char SD;
			/// <summary>
			/// A character that defines the eye movement artifact type.
			/// </summary>
			public Char Eye;
			/// <summary>
			/// A character that defines the direction of the eye movement
			/// artifact.
			/// </summary>
			public Char Dir;
			/// <summary>
			/// A character that defines the status of the montage (ON/OFF).
			/// </summary>
			public Char Status;

			/// <summary>
			/// Output Descriptor Table structure lenght property
			/// </summary>
			public static int Length
			{
				// 16 bytes: six 2-byte values followed by four 1-byte characters.
				get{ return 16; }
			}
			
			/// <summary>
			/// Constructor for OutputDescriptorTable class
			/// </summary>
			/// <param name="buffer">Array that contains buffered
			/// date from a file with TUFF.</param>
			/// <param name="offset">Position from the file stream start</param>
			public OutputDescriptorTable(byte[] buffer, int offset)
			{
				MemoryStream ms = new MemoryStream(buffer, offset, Length);
				BinaryReader br = new BinaryReader(ms);

				G1 = br.ReadUInt16();
				G2 = br.ReadUInt16();
				SampleRate = br.ReadUInt16();
				LowFilter = br.ReadUInt16();
				HighFilter = br.ReadUInt16();
				Sensitivity = br.ReadUInt16();
				// Each character is read as one byte here. Non-ASCII bytes would make the reader
				// consume more than the 16-byte window.
				SD = br.ReadChar();
				Eye = br.ReadChar();
				Dir = br.ReadChar();
				Status = br.ReadChar();

				br.Close();
				ms.Close();
			}
		}

		#endregion

		#region MTimeCatalog
		/// <summary>
		/// The MTimeCatalog structure contains the fields that make up
		/// the Time Catalog for Telefactor Universal File Format.
		/// </summary>
		[ComVisible(false)]
		public class TIME_CATALOG
		{
			/// <summary>
			/// A 16-character null terminated string that contains the name of the company
			/// as an identifier. This string is used to by software to determine compatibility.
			/// </summary>
			public string CompanySignature;
			/// <summary>
			///  A 16-character null terminated string used to identify the data contained in
			///  the file,"Time Catalog". This string is used by software to determine
			///  compatibility.
			/// </summary>
			public string TailerSignature;
			/// <summary>
			/// A character that defines the number of seconds from
			/// the start of the data that each time reference occurs.
			/// </summary>
			public Char TimeRefRate;

			/// <summary>
			/// Time Catalog structure lenght property
			/// </summary>
			public static int Length
			{
				// 16 + 14 + 1 = 31 bytes.
				get{ return COMP_SIGNATURE + 
								FILE_SIGNATURE+sizeof(byte); }
			}
		}
		#endregion

		#region MSzMontageStructure
		/// <summary>
		/// The MSzMontageStructure for saving montage to Telefactor data base.
		/// </summary>
		[ComVisible(false)]
		public class SZ_MONT_STRUCT
		{
			/// <summary>
			/// Name of the montage that consists of a set of output descriptors.
			/// </summary>
			public string Name;
			/// <summary>
			/// Montage that consists of a set of output descriptors for
			/// the Telefactor Universal File Format.
			/// </summary>
			public OutputDescriptorTable[] Outputs;

			/// <summary>
			/// Size of structure property
			/// </summary>
			public static int Length
			{
				// The 32-byte name plus 32 descriptors of 16 bytes each: 32 + 512 = 544 bytes.
				get{ return MONTAGE_NAME+ 
							OutputDescriptorTable.Length*MONTAGE_NAME; }
			}

		}
		#endregion

		#region Const members

		// "\0"	space
		private static char[] s_charsToTrim = new char[]{'\0', ' ', '\n', '\r', '\t'};

		#endregion

		#region Private members

		// File header
		private TelefactorFileHeaderBlock m_TelefactorFileHeaderBlock;
		
		// Data block header
		private DATA_BLOCK_HEADER m_DataBlockHeader;
		/// <summary>
		/// The number of data bytes that have benn read from the file.
		/// </summary>
		private UInt64 m_BytesRead;
		/// <summary>
		/// Temporary variables for reading 12-bit packed data
		/// </summary>
		private byte MSB1, MSB2, LSB;

		private bool m_EvenByte = true;

		#endregion

		#region Public members

		/// <summary>
		/// The Data block header is a block of information that preceeds data.
		/// </summary>
		public DATA_BLOCK_HEADER DataBlockHeader
		{
			get{ return m_DataBlockHeader; }
		}
		#endregion

		#region Constructors and destructors

		/// <summary>
		/// Constructor for EegDataInfoTUFF class
		/// </summary>
		/// <param name="inputFilePath">Path to a file with TUFF.</param>
		/// <param name="sliceStartScan">Sample scan number from a file start.
		/// The value 0 indicates that the current file is the first, the value > 0
		/// indicates that there are previous parts of the record in other files.</param>
		/// <param name="examClock">Exam clock contains information
		/// about time breaks between all parts of the record.</param>
		public EegDataInfoTUFF(string inputFilePath, UInt64 sliceStartScan,
			FenreLin.AData.ADataClock examClock)
		{
			// get header file path
			string inputExtension = Path.GetExtension(inputFilePath).ToLower();
			string headerFilePath = (inputExtension == ".ref" || inputExtension == ".dif") ? inputFilePath :
							Path.Combine(Path.GetDirectoryName(inputFilePath), 
							Path.GetFileNameWithoutExtension(inputFilePath) + ".qqq");

			// try and list if this is a qqq file
			TelefactorFileHeaderBlock tempTelefactorFileHeaderBlock = null;
			// A ".qqq" path returns no error and no header from IsTUFFFile, so the code falls
			// through to Header.dat. A ".ref" or ".dif" path is read directly as its own header.
			Exception err = IsTUFFFile(headerFilePath, ref tempTelefactorFileHeaderBlock);
			if(err != null)
			{
				Exception = err;
				return;
			}

			// if we still haven't found a header
			// look in the same directory as the file for a header
			if(tempTelefactorFileHeaderBlock == null)
			{
				// Header.dat is looked up in the directory of the input file and must pass the
				// same signature check as a ".ref" or ".dif" file.
				headerFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), 
														"Header.dat");
				err = GetTUFFHeader(headerFilePath, ref tempTelefactorFileHeaderBlock);
				if(err != null)
				{
					Exception = err;
					return;
				}
			}

			DataBaseRecord tempDataBaseRecord = null;
			DATA_BLOCK_HEADER tempDataBlockHeader = null;

			// find db file
			DirectoryInfo dinfo = new DirectoryInfo(Path.GetDirectoryName(headerFilePath));
			string fileTypeSignature = tempTelefactorFileHeaderBlock.FileTypeSignature;
			fileTypeSignature = fileTypeSignature.Trim(s_charsToTrim);
			// The file type signature selects which extension holds the database and data block
			// headers. Any signature other than Referential searches for ".dif".
			string searchString = fileTypeSignature == REFERENTIALDATA ? "*.ref" : "*.dif";

			FileInfo[] fi = dinfo.GetFiles(searchString);
			if(fi.Length != 0)
			{
				// fi[0].FullName is absolute, so Path.Combine returns it unchanged. The first
				// match returned by GetFiles is used, and its order is not sorted here.
				headerFilePath = Path.Combine(Path.GetDirectoryName(inputFilePath), fi[0].FullName); 

				// set Patient name, dob, sex, comment
				err = GetDataBaseRecord(headerFilePath, ref tempDataBaseRecord);
				// Patient fields are trimmed of nulls, spaces and line breaks. The name becomes
				// "Last, First", or just "Last" when the first name is empty.
				if(err == null)
				{
					string tempFirstName = tempDataBaseRecord.PatientInformation.FirstName.Trim(s_charsToTrim);
					string tempLastName = tempDataBaseRecord.PatientInformation.LastName.Trim(s_charsToTrim);
					PatientName = tempLastName + (tempFirstName != "" ? ", " + tempFirstName : "");
					PatientDob = tempDataBaseRecord.PatientInformation.DOB.Trim(s_charsToTrim);
					Sex = tempDataBaseRecord.PatientInformation.Sex.Trim(s_charsToTrim);
					Comment = tempDataBaseRecord.PatientInformation.Diagnosis.Trim(s_charsToTrim);
					Eeg_number = tempDataBaseRecord.PatientInformation.TestNumber.Trim(s_charsToTrim);
					Date = tempDataBaseRecord.PatientInformation.TestDate.Trim(s_charsToTrim);
					Time = tempDataBaseRecord.PatientInformation.TestTime.Trim(s_charsToTrim);
					Technician_name = tempDataBaseRecord.PatientInformation.TechName.Trim(s_charsToTrim);
					Location = tempDataBaseRecord.PatientInformation.LabID.Trim(s_charsToTrim);
					Alertness = tempDataBaseRecord.PatientInformation.PatientState.Trim(s_charsToTrim);
					Medications = tempDataBaseRecord.PatientInformation.PatientMedication.Trim(s_charsToTrim);
					string refTitle = tempDataBaseRecord.PatientInformation.RefTitle.Trim(s_charsToTrim);
					string refPhoneNumber = tempDataBaseRecord.PatientInformation.RefPhoneNumber.Trim(s_charsToTrim);
					// Title and phone are appended only when non-empty. For example, "John Smith,
					// MD" when no phone is stored.
					Referring_physician = tempDataBaseRecord.PatientInformation.RefFirstName.Trim(s_charsToTrim)
						+ " " + tempDataBaseRecord.PatientInformation.RefLastName.Trim(s_charsToTrim)
						+ (refTitle != "" ? ", " + refTitle : "")
						+ (refPhoneNumber != "" ? ", " + refPhoneNumber : "");
				}
				else
				{
					Exception = err;
					return;
				}

				err = GetDataBlockHeader(headerFilePath, ref tempDataBlockHeader);
				if(err == null)
				{
					InputDescriptorTable[] tempInputDescriptorTable = null;
					err = GetInputDescriptorTable(headerFilePath, 
						tempDataBlockHeader, ref tempInputDescriptorTable);
					// A failed descriptor read is not fatal at this point. The table stays null
					// and is only dereferenced later, when labels and calibration are set.
					if(err == null)
					{
						tempDataBlockHeader.InputDescriptorTable = tempInputDescriptorTable;
					}
	
					OutputDescriptorTable[] tempOutputDescriptorTable = null;
					err = GetOutputDescriptorTable(headerFilePath, 
						tempDataBlockHeader, ref tempOutputDescriptorTable);
					if(err == null)
					{
						tempDataBlockHeader.OutputDescriptorTable = tempOutputDescriptorTable;
					}
				}
				else
				{
					Exception = err;
					return;
				}
			}

			// if the date/time are not set then make sure to set them
			DateTime locTime = DateTime.Now;
			// A time made only of '0' and '\0' characters counts as unset. It is then replaced by
			// the header StartTime converted to local time.
			if(Time.Trim(new char[]{'0', '\0'}) == "")
			{
				locTime = EegAnalyzers.EegAnalyzer.DateTimeFromSystemTime((int)tempTelefactorFileHeaderBlock.StartTime);
				Time = locTime.ToLongTimeString();
			}
			// When only the date is unset, locTime is still DateTime.Now, because the StartTime
			// conversion happens only for an unset time.
			if(Date.Trim(new char[]{'0', '\0'}) == "")
			{
				Date = locTime.ToShortDateString();
			}

			m_TelefactorFileHeaderBlock = tempTelefactorFileHeaderBlock;
			// The master sampling rate from the file header drives both Rate and the clock.
			// Per-input SampleRate values are not used here.
			Rate = m_TelefactorFileHeaderBlock.MaxSamplingRate;
			Clock.MasterSampleRate = Rate;
			FileFormat = "TUFF";
			FilePath = headerFilePath;
			HeaderPath = headerFilePath;

			// Set Labels
			if(tempDataBlockHeader != null)
			{
				// Labels, UvCal and UvOffset index InputDescriptorTable for NumberOfInputs
				// entries. A null table from a failed read of the input descriptors surfaces here
				// as an exception.
				Labels = new string[tempDataBlockHeader.NumberOfInputs];
				for (int i= 0; i < tempDataBlockHeader.NumberOfInputs; ++i)
				{
					string label = new string(tempDataBlockHeader.InputDescriptorTable[i].Label);
					Labels[i] = label.Trim(s_charsToTrim);
				}

				// Set Montage
				int numOutputs = (int)tempDataBlockHeader.Outputs;
				MontageTable = new FenreLin.AData.MontageTable(numOutputs);
				for(int m = 0; m < numOutputs; ++m)
				{
					// Both factors are set to -1 for every montage channel, before the inputs are
					// filled in from the output descriptors.
					MontageTable.Channels[m].PosFactor = -1;
					MontageTable.Channels[m].NegFactor = -1;
					MontageTable.Channels[m].Pos = 
						tempDataBlockHeader.OutputDescriptorTable[m].G1;
					UInt16 outD = tempDataBlockHeader.OutputDescriptorTable[m].G2;
					// Only G2 values below MAXIMUM_AC_INPUTS (128) become a negative input.
					// Anything higher, such as the special or DC channel codes, gives -1, meaning
					// the channel has no reference input.
					MontageTable.Channels[m].Neg = 
						(outD >= 0 && outD < MAXIMUM_AC_INPUTS) ? outD : -1;
				}

				// here is set standard parameters of converion of the signal
				UvPerBit = new double[(int)tempDataBlockHeader.NumberOfInputs];
				// Microvolts per A/D step is the amplifier sensitivity divided by 2^NumberOfBits.
				// For example 500 / 4096 is about 0.122 at 12 bits. The same factor is used for
				// every input.
				double uvPerBit = (double)tempTelefactorFileHeaderBlock.AmplifierSensitivity
							/ (double) (1 << tempTelefactorFileHeaderBlock.NumberOfBits);
				for(int i = 0; i < UvPerBit.Length; ++i)
					UvPerBit[i] = uvPerBit;

				// Set UvCal
				UvCal = new double[(int)tempDataBlockHeader.NumberOfInputs];
				for (int i= 0; i < UvCal.Length; ++i)
					UvCal[i] = tempDataBlockHeader.InputDescriptorTable[i].CalFactor;

				// Set UvOffset
				UvOffset = new double[(int)tempDataBlockHeader.NumberOfInputs];
				for (int i= 0; i < UvOffset.Length; ++i)
					UvOffset[i] = tempDataBlockHeader.InputDescriptorTable[i].CalOffset;

				NChan = tempDataBlockHeader.NumberOfInputs;
				if(tempDataBlockHeader.BipolarData != 0)
				{
					// Bipolar data is signed around zero and needs no offset.
					ZeroOffset = 0;
				}
				else
				{
					// Monopolar data is unsigned, so the zero level is the midpoint of the range:
					// 2^(bits-1). Bit widths other than those listed leave ZeroOffset unchanged.
					switch(tempDataBlockHeader.NumberOfBits)
					{
						case 8:
							ZeroOffset = 128;
							break;
						case 10:
							ZeroOffset = 512;
							break;
						case 12:
							ZeroOffset = 2048;
							break;
						case 14:
							ZeroOffset = 8192;
							break;
						case 16:
							// MINISOCODER is used here for its value of 32768, which equals 2^15,
							// the midpoint of a 16-bit range.
							ZeroOffset = MINISOCODER;
							break;
					}
				}
				// Samples start after the 4096-byte file header, the 1024-byte database header and
				// this block's own header length. With a 44-byte block header that gives 5164.
				DataOffset = (UInt64)(TELEFACTOR_FILE_HEADER_SIZE+DATA_BASE_HEADER_SIZE+tempDataBlockHeader.BlockHeaderLength);
				HeaderLength = DataOffset;
			}
			else
			{
				// With no data block header the channel count and offsets are zero, so nothing can
				// be read from this file.
				UvPerBit = new double[0];
				for(int i = 0; i < UvPerBit.Length; ++i)
					UvPerBit[i] = 1.0;
				NChan = 0;
				ZeroOffset = 0;
				DataOffset = 0;
				HeaderLength = 0;
			}
			m_DataBlockHeader = tempDataBlockHeader;

			Clock.StartDateTime = BeginDateTime;
			// The first slice, sliceStartScan 0, starts a new exam clock. Later slices reuse the
			// caller's clock so that event scans stay continuous across files.
			if(sliceStartScan == 0)
			{
				examClock = new ADataClock(BeginDateTime, Rate);
			}

			EegEvents readEegEvents = ReadDoctorComments(inputFilePath, examClock, out err);
			if(readEegEvents != null)
			{
				// Only events with scans in [sliceStartScan, sliceStartScan + slice length) are
				// kept. The loop stops at the first event at or past the end, so later events in
				// the list are not examined.
				ulong endScan = sliceStartScan + DataLengthScans(inputFilePath);
				foreach(EegEvent tempeegEvent in readEegEvents.EventList)
				{
					if(tempeegEvent.scan >= sliceStartScan)
					{
						if(tempeegEvent.scan >= endScan)
							break;
						EegEvents.AddEegEvent(tempeegEvent);
					}
				}
			}

			// everything is successful
			Exception = null;
			try
			{
				// Set the work file name.
				const bool append = false;		// Set to true to append to existing log file

				// The log sits next to the executable. With append false, any existing log is
				// deleted each time a reader is constructed.
				string fileLog = Path.Combine(Path.GetDirectoryName(
						Application.ExecutablePath), FILE_NAME);
				if(!append && File.Exists(fileLog))
				{
					File.Delete(fileLog);
				}
				// Logging failures are swallowed, so a missing or locked log never makes
				// construction fail.
				LogFile.SOpen(fileLog, append);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Destructor for the EegDataInfoTUFF class.
		/// </summary>
		~EegDataInfoTUFF()
		{
			// The finalizer closes the shared static log, which other readers may still be using.
			LogFile.SClose();
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Checks if a record is live.
		/// </summary>
		/// <returns>If record is live returns true. If record is not live,
		/// if there were error during call or if check is not supported
		/// returns a false.</returns>
		public override bool IsLive()
		{
			if(m_TelefactorFileHeaderBlock == null)
				return false;
			// refresh header information to test if live
			Exception err = m_TelefactorFileHeaderBlock.Refresh();
			if(err != null)
			{
				Exception = err;
				return false;
			}
			// An EndTime of zero marks a test still in progress.
			if(m_TelefactorFileHeaderBlock.EndTime == 0)
				return true;

			return false;
		}
		/// <summary>
		/// Check if errors occurred during reading
		/// </summary>
		public override bool HasErrors()
		{
			// Errors are counted as anything written to the log, such as an uneven sample count.
			return (LogFile.SGetLength() != 0);
		}

		/// <summary>
		/// Gets the number of data values that are in the Data portion of the file yet to be read.
		/// </summary>
		/// <param name="fileStreamLength">Stream length</param>
		/// <returns>Count of data values.</returns>
		public override UInt64 GetDataCountToGo(ref UInt64 fileStreamLength)
		{
			// Data length is measured from FileLength when that is set, otherwise from DataOffset.
			// Both are subtracted from the caller's stream length.
			UInt64 dataLength = (FileLength > 0 ? fileStreamLength - FileLength : fileStreamLength - (UInt64)DataOffset);

			// check number of bytes available
			UInt64 numSamples = dataLength/SampleLength;
			// A partial trailing sample is logged and cut off. For example, 1000 data bytes with a
			// 68-byte sample gives 14 samples, and 48 bytes are dropped.
			UInt64 remainder = dataLength%SampleLength;
			if(remainder != 0)
			{
				LogFile.SWriteLine("Input file {0} contains not even amount of " +
							"data samples: dataLength={1} sampleLength={2}", 
							this.FilePath, dataLength, SampleLength);
				dataLength -= remainder;
				// The stream length is adjusted back to the caller so that reads stop at the last
				// complete sample.
				fileStreamLength = (UInt64)DataOffset + dataLength;
			}
			// The result counts single channel values, not multi-channel samples: complete samples
			// times NChan.
			return (UInt64)numSamples*NChan;
		}
		/// <summary>
		/// Gets the number of samples in a file
		/// </summary>
		/// <param name="fileStreamLength">Stream length</param>
		/// <returns>Count of samples in file</returns>
		public override UInt64 GetSamplesCountToGo(ref UInt64 fileStreamLength)
		{
			UInt64 dataCount = GetDataCountToGo(ref fileStreamLength);
			// GetDataCountToGo already returns a multiple of NChan, so this remainder is normally
			// zero. NChan must be non-zero, or the division throws.
			UInt64 divRest = dataCount%NChan;
			if(divRest != 0)
			{
				// Fix the file length.
				fileStreamLength = fileStreamLength - divRest;
			}

			return dataCount/NChan;
		}

		/// <summary>
		/// Checks whether there is a next part of multiple part record .
		/// </summary>
		/// <returns>If there are parts, this method returns true. 
		/// Otherwise method returns false.</returns>
		public override bool HasMoreSlices()
		{
			string nextFilePath = GetNextSliceFilePath(FilePath);
			// An empty string means the current file is the last slice, and null means it was not
			// found. Both mean no more slices.
			if(nextFilePath != null && nextFilePath != "")
				return true;
			return false;
		}

		/// <summary>
		/// Goes to next part of multiple part record if exists.
		/// </summary>
		/// <returns>If switch to next part was successful, retruns a true. If
		/// the current part is the last part or if there were errors returns a false.</returns>
		public override bool SwitchToNextSlice()
		{
			string nextFilePath = GetNextSliceFilePath(FilePath);
			if(nextFilePath != null && nextFilePath != "")
			{
				// The next slice starts right after the scans of the current one. It is built with
				// this reader's clock so that its events line up.
				UInt64 startScan = CurrentSliceStartScan + DataLengthScans(FilePath);
				EegDataInfoTUFF tempEegDataInfoTUFF = new EegDataInfoTUFF(nextFilePath, 
					startScan, this.Clock);

				// An invalid next slice leaves the current slice and all state unchanged.
				if(!tempEegDataInfoTUFF.Valid)
				{
					return false;
				}

				double timeRecStart = tempEegDataInfoTUFF.BeginDateTime.Subtract(BeginDateTime).TotalSeconds;
				TimeSpan timeBreak = tempEegDataInfoTUFF.BeginDateTime.Subtract(
					this.Clock.GetDateTime(startScan));

				// Only a positive gap between the expected and the actual start of the next file
				// is recorded as a time break and a "TimeBreak" event.
				if(timeBreak.TotalSeconds > 0)
				{
					// add time break
					Clock.AddTimeBreak(startScan, timeBreak.TotalSeconds);
					this.EegEvents.AddEegEvent(new EegEvent(timeRecStart,
						startScan, "TimeBreak", "Sample: " + timeBreak.TotalSeconds));
				}

				Clock.AddSliceTimeBreaks(tempEegDataInfoTUFF.Clock.TimeBreaks);

				// -- add events to current eeg events (if any)
				this.EegEvents.AddSliceEegEvents(tempEegDataInfoTUFF.EegEvents, 
												startScan, timeRecStart);

				FilePath = nextFilePath;
				Date = tempEegDataInfoTUFF.Date;
				Time = tempEegDataInfoTUFF.Time;
				// Byte counting and packed-pair state start over, because the next file begins on
				// a sample boundary.
				m_BytesRead = 0;
				m_EvenByte = true;

				// Increment number of parts to indicate successful slice switch
				++SliceIndex;

				CurrentSliceStartScan = startScan;

				return true;
			}
			return false;

		}

		/// <summary>
		/// Gets array of part file names of multiple part record.
		/// </summary>
		/// <returns>Reference to an array of part file names
		/// of multiple part record.</returns>
		public override string[] GetAllSliceNames()
		{
			// Only the current slice name is returned, not the whole sequence.
			string[] fileNames = new string[1];
			fileNames[0] = Path.GetFileName(FilePath);
			return fileNames;
		}

		/// <summary>
		/// Reads a sample of data from record file.
		/// </summary>
		/// <returns>Data sample.</returns>
		public override UInt16 ReadDataPoint()
		{
			// For 12-bit packed data the sync and alarm bytes can only come before the first value
			// of a packed pair. While the second value of a pair is still pending, the boundary
			// check is skipped even if the byte count sits on a sample boundary.
			bool pastHeader = ((DataBlockHeader.PackedData != DDVCR_PACKED) || m_EvenByte);
			// m_BytesRead counts every byte consumed in the current slice, sync and alarm bytes
			// included. A zero remainder against SampleLength therefore marks the start of a new
			// multi-channel sample.
			if (pastHeader && ((m_BytesRead % SampleLength) == 0))
			{
					// Skip the sync and alarm bytes
					DataReader.ReadUInt16();
					DataReader.ReadUInt16();
					// The skip always consumes exactly 4 bytes, as two UInt16 reads. This matches
					// SampleLength only while SyncLength plus AlarmLength equals 4.
					m_BytesRead += 4;
			}

			// as a default always read 2 bytes
			UInt16 data = 0;
			// Packed mode stores two 12-bit values in 3 bytes. The first read of a pair takes all
			// 3 bytes, and the second value is rebuilt from the bytes cached in MSB2 and LSB.
			if (DataBlockHeader.PackedData == DDVCR_PACKED)
			{
				if (m_EvenByte)
				{
					MSB1 = DataReader.ReadByte();
					MSB2 = DataReader.ReadByte();
					LSB = DataReader.ReadByte();
					m_BytesRead += 3;
					// First value: MSB1 gives the high 8 bits and the upper nibble of LSB gives
					// the low 4 bits. For bytes 0xAB, 0xCD, 0xEF this yields 0xABE.
					data = (UInt16)(MSB1 << 4);
					data += (UInt16)((LSB & 0xf0) >> 4);
				}
				else
				{
					// Second value: MSB2 gives the high 8 bits and the lower nibble of LSB gives
					// the low 4 bits. For the same bytes 0xAB, 0xCD, 0xEF this yields 0xCDF, with
					// no new bytes read.
					data = (UInt16)(MSB2 << 4);
					data += (UInt16)(LSB & 0x0f);
				}
				// The toggle must happen after each value, so that the next call knows whether
				// cached bytes are pending. SwitchToNextSlice resets it to true together with
				// m_BytesRead.
				m_EvenByte = !m_EvenByte;
			}
			else
			{
				// Unpacked samples of up to 8 bits are read as 1 byte, otherwise as 2 bytes.
				if (m_TelefactorFileHeaderBlock.NumberOfBits <= 8)
				{
					data = DataReader.ReadByte();
					m_BytesRead+=1;
				}
				else
				{
					data = DataReader.ReadUInt16();
					m_BytesRead+=2;
				}
			}

			return data;
		}

		/// <summary>
		/// Gets sample length (in bytes) of an input telefactor file.
		/// </summary>
		public override UInt64 SampleLength
		{
			get
			{
				// Packed length is bits per sample times inputs, divided by 8, plus the per-sample
				// sync and alarm bytes. For 32 inputs at 12 bits with 2 sync and 2 alarm bytes:
				// 32*12/8 + 2 + 2 = 52 bytes.
				if (DataBlockHeader.PackedData == DDVCR_PACKED)
				{
					// Integer division drops a trailing half byte. With an odd input count at 12
					// bits, such as 3*12/8 = 4 instead of 4.5, the length is rounded down.
					return (UInt64)(DataBlockHeader.NumberOfInputs * DataBlockHeader.NumberOfBits / 8 + 
							m_TelefactorFileHeaderBlock.AlarmLength + m_TelefactorFileHeaderBlock.SyncLength);
				}
				else
				{
					// Unpacked width is 1 byte up to 8 bits, 2 bytes up to 16 bits and 3 bytes
					// above that. For 32 inputs at 16 bits: 32*2 + 2 + 2 = 68 bytes.
					long bytesInSample = (m_TelefactorFileHeaderBlock.NumberOfBits <= 8) ? 1 :
						(m_TelefactorFileHeaderBlock.NumberOfBits <= 16) ? 2 : 3;
					return (UInt64)DataBlockHeader.NumberOfInputs * (UInt64)bytesInSample +  
						m_TelefactorFileHeaderBlock.AlarmLength + m_TelefactorFileHeaderBlock.SyncLength;
				}
			}
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Gets name of a file that contains next part of multiple part record.
		/// </summary>
		/// <param name="currentSliceFilePath">Path of current part of record.</param>
		/// <returns>Name of a file that contains next part of multiple part record.</returns>
		public static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(Path.GetDirectoryName(currentSliceFilePath));

			// Slices are the files in the same directory with the same extension, in the order
			// GetFiles returns them. The next slice is the file following the current one in that
			// list.
			string searchString = "*" + Path.GetExtension(currentSliceFilePath);
			FileInfo[] fileInfo = directoryInfo.GetFiles(searchString);
			if(fileInfo.Length == 0)
				return null;
			for(int i = 0; i < fileInfo.Length; ++i)
			{
				// The comparison uses the full path exactly, so the current path must be absolute
				// and spelled as GetFiles returns it.
				if(fileInfo[i].FullName == currentSliceFilePath)
				{
					// if we're at the end then we're finished..
					if(i == fileInfo.Length-1)
					{
						return "";
					}
					// otherithise, open the current file
					return fileInfo[i+1].FullName;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Checks if fiven file is a file with 
		/// Telefactor Universal File Format.
		/// </summary>
		/// <param name="inputPath">Path to file.</param>
		/// <param name="telefactorFileHeaderBlock">Reference for a file header.</param>
		/// <returns>Null if the file can be used, otherwise the error.</returns>
		public static Exception IsTUFFFile(string inputPath,
			ref TelefactorFileHeaderBlock telefactorFileHeaderBlock)
		{
			// verify an extension of a file
			string extension = Path.GetExtension(inputPath).ToLower();
			// A ".qqq" file is accepted without reading it. The header is then looked for
			// elsewhere by the caller.
			if(extension == ".qqq")
				return null;
			if(extension != ".ref" && extension != ".dif")
				return new Exception("Not a TUFF file");
			return GetTUFFHeader(inputPath, ref telefactorFileHeaderBlock);
		}

		/// <summary>
		/// Gets telefactor file header from file.
		/// </summary>
		/// <param name="inputPath">Path to a file.</param>
		/// <param name="telefactorFileHeaderBlock">Reference for a file header block.</param>
		/// <returns>Null on success, otherwise the error.</returns>
		public static Exception GetTUFFHeader(string inputPath,
			ref TelefactorFileHeaderBlock telefactorFileHeaderBlock)
		{
			// try and read the header from the file
			FileStream fs = null;
			try
			{
				fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception ex)
			{
				telefactorFileHeaderBlock = null;
				return ex;
			}
			long bytesRead = new long();
			byte [] headerBufferTemp = new byte[TelefactorFileHeaderBlock.Length];
			// The header buffer is always 4096 bytes. A shorter file leaves the rest zero, which
			// then fails the signature check.
			bytesRead = fs.Read(headerBufferTemp, 0, headerBufferTemp.Length);
			// Perform clean-up.
			fs.Close();

			TelefactorFileHeaderBlock tempTelefactorFileHeaderBlock = new TelefactorFileHeaderBlock(headerBufferTemp);

			// check that this is a TUFF file
			bool isTUFF = tempTelefactorFileHeaderBlock.CompanySignature == COMPANYSIGNATURE &&
						(tempTelefactorFileHeaderBlock.FileTypeSignature == REFERENTIALDATA ||
						 tempTelefactorFileHeaderBlock.FileTypeSignature == DIFFERENTIALDATA); 

			if(!isTUFF)
			{
				telefactorFileHeaderBlock = null;
				return new Exception("Format not supported.");
			}

			telefactorFileHeaderBlock = tempTelefactorFileHeaderBlock;
			// The path is kept so that Refresh can re-read this same header later.
			telefactorFileHeaderBlock.FilePath = inputPath;
			return null;
		}

		/// <summary>
		/// Gets database header from a file.
		/// </summary>
		/// <param name="inputPath">Path to a file.</param>
		/// <param name="dataBaseRecord">Reference for a database header.</param>
		/// <returns>Null on success, otherwise the error.</returns>
		public static Exception GetDataBaseRecord(string inputPath,
			ref DataBaseRecord dataBaseRecord)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception ex)
			{
				dataBaseRecord = null;
				return ex;
			}

			long bytesRead = new long();
			byte [] headerBufferTemp = new byte[DataBaseRecord.Length];
			// The database header starts right after the 4096-byte file header.
			fs.Seek(TELEFACTOR_FILE_HEADER_SIZE, SeekOrigin.Begin);
			bytesRead = fs.Read(headerBufferTemp, 0, headerBufferTemp.Length);
			// Perform clean-up.
			fs.Close();

			// The record is built without a signature check, so any readable file yields a record.
			dataBaseRecord = new DataBaseRecord(headerBufferTemp);

			return null;
		}

		/// <summary>
		/// Gets data block header from a file.
		/// </summary>
		/// <param name="inputPath">Path to a file.</param>
		/// <param name="dataBlockHeader">Reference for a data block header.</param>
		/// <returns>Null on success, otherwise the error.</returns>
		public static Exception GetDataBlockHeader(string inputPath,
			ref DATA_BLOCK_HEADER dataBlockHeader)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception ex)
			{
				dataBlockHeader = null;
				return ex;
			}

			long bytesRead = new long();
			byte [] dheaderBufferTemp = new byte[DATA_BLOCK_HEADER.Length];
			// The data block header starts at 4096 + 1024 = 5120.
			fs.Seek(TELEFACTOR_FILE_HEADER_SIZE + DATA_BASE_HEADER_SIZE, SeekOrigin.Begin);
			bytesRead = fs.Read(dheaderBufferTemp, 0, dheaderBufferTemp.Length);
			// Perform clean-up.
			fs.Close();

			DATA_BLOCK_HEADER tempDataBlockHeader = new DATA_BLOCK_HEADER(dheaderBufferTemp);
			
			// The sync word must match the data kind: the differential sync for bipolar data (1)
			// and the referential sync for monopolar data (0). Any other BipolarData value is
			// rejected.
			bool isTUFF = 
				( tempDataBlockHeader.BipolarData == 1 && (tempDataBlockHeader.SyncWord == DIF_BEG_SYNC) ) ||
				( tempDataBlockHeader.BipolarData == 0 && (tempDataBlockHeader.SyncWord == REF_BEG_SYNC) );

			// check that the channel layout is within the limits of the format
			bool isLayoutValid =
				tempDataBlockHeader.NumberOfInputs > 0 &&
				tempDataBlockHeader.NumberOfInputs <= REFDATA_MAX_INPUTS &&
				tempDataBlockHeader.Outputs <= REFDATA_MAX_OUTPUTS &&
				tempDataBlockHeader.NumberOfBits > 0;

			if(!isTUFF || !isLayoutValid)
			{
				dataBlockHeader = null;
				return new Exception("Format not supported.");
			}

			dataBlockHeader = tempDataBlockHeader;
			return null;
		}

		/// <summary>
		/// Gets input descriptor table from a file.
		/// </summary>
		/// <param name="inputPath">Path to a file.</param>
		/// <param name="dataBlockHeader">Data block header of the file.</param>
		/// <param name="idt">Reference for an input descriptor table.</param>
		/// <returns>Null on success, otherwise the error.</returns>
		public static Exception GetInputDescriptorTable(string inputPath,
			EegDataInfoTUFF.DATA_BLOCK_HEADER dataBlockHeader, ref InputDescriptorTable[] idt)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception ex)
			{
				idt = null;
				return ex;
			}

			long bytesRead = new long();
			// Descriptors are packed back to back at 18 bytes each. For 32 inputs the buffer is
			// 576 bytes.
			byte [] inputBufferTemp = new byte[EegDataInfoTUFF.InputDescriptorTable.Length*dataBlockHeader.NumberOfInputs];
			// InputDescriptorOffset is relative to the start of the data block header, hence the
			// 5120 base.
			fs.Seek(TELEFACTOR_FILE_HEADER_SIZE + DATA_BASE_HEADER_SIZE + 
						dataBlockHeader.InputDescriptorOffset, SeekOrigin.Begin);
			bytesRead = fs.Read(inputBufferTemp, 0, inputBufferTemp.Length);
			// Perform clean-up.
			fs.Close();

			idt = new EegDataInfoTUFF.InputDescriptorTable[dataBlockHeader.NumberOfInputs];
			for (int i = 0; i < dataBlockHeader.NumberOfInputs; ++i)
			{
				idt[i]= new EegDataInfoTUFF.InputDescriptorTable(inputBufferTemp, 
					i*EegDataInfoTUFF.InputDescriptorTable.Length);
			}

			return null;
		}

		/// <summary>
		/// Gets output descriptor table from a file.
		/// </summary>
		/// <param name="inputPath">Path to a file.</param>
		/// <param name="dataBlockHeader">Data block header of the file.</param>
		/// <param name="odt">Reference for an output descriptor table.</param>
		/// <returns>Null on success, otherwise the error.</returns>
		public static Exception GetOutputDescriptorTable(string inputPath,
			EegDataInfoTUFF.DATA_BLOCK_HEADER dataBlockHeader, ref OutputDescriptorTable[] odt)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
			catch(Exception ex)
			{
				odt = null;
				return ex;
			}

			long bytesRead = new long();
			// With 0 outputs the buffer and table are empty, and no montage channels are created.
			byte [] outputBufferTemp = new byte[OutputDescriptorTable.Length * dataBlockHeader.Outputs];
			// The 32-byte montage name precedes the output descriptors, so it is skipped.
			fs.Seek(TELEFACTOR_FILE_HEADER_SIZE+ DATA_BASE_HEADER_SIZE + dataBlockHeader.OutputDescriptorOffset + 
						MONTAGE_NAME, SeekOrigin.Begin);
			bytesRead = fs.Read(outputBufferTemp, 0, outputBufferTemp.Length);
			// Perform clean-up.
			fs.Close();
			
			odt = new EegDataInfoTUFF.OutputDescriptorTable[dataBlockHeader.Outputs];
			for(int i = 0; i < dataBlockHeader.Outputs; ++i)
			{
				odt[i] = new EegDataInfoTUFF.OutputDescriptorTable(outputBufferTemp, 
					i * OutputDescriptorTable.Length);
			}
			return null;
		}

		#endregion
	}
}
