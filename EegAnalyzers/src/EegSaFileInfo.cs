using System;
using FenreLin.AData;
using FenreLin.Signal;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	/// <summary>
	/// Settings of a single recorded channel.
	/// </summary>
	[ComVisible(false)]
	public class Channel
	{
		/// <summary>
		/// Go over the fields of the structure
		/// </summary>
		/// <param name="ch1"></param>
		/// <param name="ch2"></param>
		/// <returns>bit coding is carried bits no.:1,2,4,8,16,32,64,128,256...</returns>
		public static int Compare(Channel ch1, Channel ch2)
		{
			// Each differing field sets its own bit. For example, name and color differing gives
			// 1|128 = 129, and 0 means all fields are equal.
			int res = 0;
			if(ch1.name!=ch2.name)
				res |= 1;
			if(ch1.type!=ch2.type)
				res |= 2;
			// Doubles are compared exactly, so values that differ only by rounding count as
			// different.
			if(ch1.uvPerBit!=ch2.uvPerBit)
				res |= 4;
			if(ch1.uvPerMm!=ch2.uvPerMm)
				res |= 8;
			if(ch1.loFilter!=ch2.loFilter)
				res |= 16;
			if(ch1.hiFilter!=ch2.hiFilter)
				res |= 32;
			if(ch1.notchFilter!=ch2.notchFilter)
				res |= 64;
			// Compared as strings, ordinal and case-sensitive.
			if(ch1.color!=ch2.color)
				res |= 128;
			if(ch1.sampleRate!=ch2.sampleRate)
				res |= 256;

			return res;
		}
		public string name = "fp1";
		public string type = "eeg";
		public double uvPerBit = 0.01; 
		public double uvPerMm  = 0.01; 
		public double loFilter = 0.01; 
		public double hiFilter = 0.01; 
		public int notchFilter = 60;
		public string color;
		public double sampleRate;

		public Channel(){;}

		/// <summary>
		/// A null source leaves every field at its default, so a copied array never holds null
		/// entries.
		/// </summary>
		public Channel(Channel ch)
		{
			if(ch==null) return;
			name= ch.name;
			type= ch.type;
			uvPerBit = ch.uvPerBit; 
			uvPerMm  = ch.uvPerMm; 
			loFilter = ch.loFilter; 
			hiFilter = ch.hiFilter; 
			notchFilter = ch.notchFilter;
			color = ch.color;
			sampleRate = ch.sampleRate;
		}

		/// <summary>
		/// An unrecognised name yields a colour that is not a known colour, with all components
		/// zero.
		/// </summary>
		public System.Drawing.Color ChannelColor { get { return System.Drawing.Color.FromName(color); } }
	}

	/// <summary>
	/// Information about a recording: montage, channels used, sampling rate, etc...
	/// </summary>
	[ComVisible(false)]
	public class ExamTechInfo
	{
		public string date = "2003/02/22"; // date of exam, yyyy/mm/dd format required: "2003/02/22"
		public string time = "16:34:00.444"; // hh:mm:ss.mls - time of exam, 24h format required: "16:34:00.444", timezone: unspecified
		public double sampleRate = 256; 
		public short epochsPerSecond = 1; // exam compression: lower bound compression limit, number of epochs per second
		public string dataType = "single";
		public Channel[] channels = new Channel[]{new Channel()}; // exam info: eeg params, could be alse in channel structure
		public short[] chChecked = new short[1];
		public uint   examSizeScan = 0; // rem in any case, exam size in bytes: rem5 > rem4 > rem3 > rem2 > rem1 > orig
		/// <summary>
		/// Counts channels only; chChecked is sized on its own and can differ in length.
		/// </summary>
		public int    Nchan { get { return channels.Length; } }
		public double EegSampleRate { get { return sampleRate; } }
		public short  EpochsPerSecond { get { return epochsPerSecond; } }
		public uint   ExamSizeScan { get { return examSizeScan; } }
		public string fileName = "filename"; // converted file name
		public string fileNameOriginal = "filenameOriginal"; // original file name
		public string formatName = "SELRIVIA-1"; // file format name
		public string reason = ""; // who deleted the channel, action, followed by reason why

		public DateTime BeginDateTime 
		{ 
			get 
			{
				try 
				{
					// Parsed with the current culture. Any failure returns DateTime.MinValue
					// instead of throwing, so callers test for that value.
					return DateTime.Parse(date + " " + time);
				} 
				catch {}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Go over all fields of a structure compare each one of them
		/// </summary>
		/// <param name="info1"></param>
		/// <param name="info2"></param>
		/// <returns>:bit coding: if one of a structure is null - 32768, if nChecked - 1, if channels - 2</returns>
		public static int Compare(ExamTechInfo info1, ExamTechInfo info2)
		{
			// Both null counts as equal (0). Only the first null gives 0x8000, and only the second
			// null gives 0x4000.
			if(info1==null) if(info2==null) return 0; else return 0x8000;
			if(info2==null) return 0x4000;
			int res=0;
			// Bit 1 is set for a length difference or for the first differing element.
			if(info1.chChecked.Length != info2.chChecked.Length) res |= 1;
			else
			{
				for(int i=0; i<info1.chChecked.Length; i++)
					if(info1.chChecked[i] != info2.chChecked[i])
					{
						res |= 1;
						break;
					}
			}

			// Bit 2 is set for a different channel count, or for the first channel pair that
			// differs.
			if(info1.channels.Length != info2.channels.Length) res |= 2;
			else
			{
				for(int i=0; i<info1.channels.Length; i++)
				{
					int res1 = Channel.Compare(info1.channels[i], info2.channels[i]);
					// Only name and type (Channel bits 1 and 2) count here. Differences in
					// filters, scale, colour or rate leave bit 2 clear.
					if((res1&1)!=0 || (res1&2)!=0)
					{
						res |= 2;
						break;
					}
				}
			}
			return res;
		}

		public ExamTechInfo()
		{}

		/// <summary>
		/// A deep copy. Channels and chChecked get new arrays, so later edits here do not reach the
		/// source.
		/// </summary>
		public ExamTechInfo(ExamTechInfo eti)
		{
			date = eti.date;
			time = eti.time;
			sampleRate=eti.sampleRate;
			epochsPerSecond=eti.epochsPerSecond;
			dataType=eti.dataType;
			fileName=eti.fileName;
			fileNameOriginal=eti.fileNameOriginal;
			formatName=eti.formatName;
			examSizeScan=eti.examSizeScan;
			channels = new Channel[eti.channels.Length];
			for(int i=0; i<channels.Length; i++)
				channels[i] = new Channel(eti.channels[i]);
			chChecked = (short[])eti.chChecked.Clone();
			reason=eti.reason;
		}

		/// <summary>
		/// One serializer per type, shared by all instances.
		/// </summary>
		static AnalSerializer s_analSerializer = new AnalSerializer(typeof(ExamTechInfo));

		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		public static ExamTechInfo DeserializeXml(string eventStringXml)
		{
			return (ExamTechInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}
	}


	/// <summary>
	/// Highly dynamic technologist and physician comments...
	/// </summary>
	[ComVisible(false)]
	public class ExamPatientInfo
	{
		public string eegNumber = "12345";
		public string techName = "Sam";
		public string activations = "photic, hv, sleep";
		public string patientState = "alert, awake, cooperative";
	
		public string sedation = "medication given during test";
		public string medications = "daily medications";

		public string testSummary;
		public string clinicalCorrelation;

		public string indication;
		public string history = "";
		public string diagnosis = "";
		public string lastMeal = "";
		public string lastSleep = "";
		public string alertness;
		public string impressions = "tech impression";
		public string interpretation = "docs interpretation";
		public string technical;
		public string protocol;

		public string medRecordNumber="medical record"; 
		public string accountNumber="123456789";
		public string location="Example Neurology Clinic";

		public ExamPatientInfo() {}

		static AnalSerializer s_analSerializer = new AnalSerializer(typeof(ExamPatientInfo));
		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		public static ExamPatientInfo DeserializeXml(string eventStringXml)
		{
			return (ExamPatientInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}

	}

	/// <summary>
	/// Highly static patient registration information; as pertinent only to the study at hand: data collection, and this given patient...
	/// </summary>
	[ComVisible(false)]
	public class PatientInfo
	{
		public string id;
		public string lastName;
		public string midName;
		public string firstName;
		public string birthDate; // BirthDate format "9/30/1954"
		public string title;
		public string ssn;
		public string height;
		public string weight;
		public string gender;
		public string handedness;
		public string insId; // insuranceid
		public string insCo; // insuranceco
		public string phHome; // PHone
		public string phOffice; // PHone
		public string phEmrContact; // PHone
		public string faxHome;  // FAX
		public string faxOffice;  // FAX
		public string cell; // CELL
		public string pager; // CELL
		public string email1;
		public string email2;
		public string addr1; // address1 Home
		public string addr2; // address2
		public string addrCity; // City
		public string addrPCode; //PCode;
		public string addrCountry; // Country
		public string refPhy; // ReferringPhysician
		public string phyPhone; // Physician's PHone
		public string phyFax;  // Physician's FAX
		public string phyCell; // Physician's CELL
		public string phyPager; // Physician's CELL
		public string phyEmail1;
		public string phyEmail2;
		public string comments;

		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		public static PatientInfo DeserializeXml(string eventStringXml)
		{
			return (PatientInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}

		public PatientInfo(){}

		/// <summary>
		/// Declared after its users. Static initializers run before any member of the type is used,
		/// so this order is harmless.
		/// </summary>
		static AnalSerializer s_analSerializer = new AnalSerializer(typeof(PatientInfo));
	}
}
