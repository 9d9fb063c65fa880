/*
 * Holds the exam description: per-channel settings, technical exam parameters, exam notes and
 * patient details. Each record type keeps one static AnalSerializer built for its own type behind
 * SerializeXml and a static DeserializeXml. The Compare methods return bit masks of what differs,
 * with 0 meaning no tracked difference.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	//*****************************************************************************************
	[ComVisible(false)]
	public class Channel
	{
		public string name = "fp1";
		public string type = "eeg";
		public double uvPerBit = 0.01;
		public double uvPerMm = 0.01;
		public double loFilter = 0.01;
		public double hiFilter = 0.01;
		public int notchFilter = 60;
		public string color;
		public double sampleRate;

		public Channel() {}
		/// <summary>
		/// A null source leaves the field defaults in place. Otherwise every field is copied.
		/// </summary>
		public Channel(Channel ch)
		{
			if (ch == null) return;

			name = ch.name;
			type = ch.type;
			uvPerBit = ch.uvPerBit;
			uvPerMm = ch.uvPerMm;
			loFilter = ch.loFilter;
			hiFilter = ch.hiFilter;
			notchFilter = ch.notchFilter;
			color = ch.color;
			sampleRate = ch.sampleRate;
		}

		public Color ChannelColor { get { return Color.FromName(color); } }
		
		/// <summary>
		/// Sets one bit per differing field: 1 name, 2 type, 4 uvPerBit, 8 uvPerMm, 16 loFilter, 32
		/// hiFilter, 64 notchFilter, 128 color and 256 sampleRate. A different name and color give
		/// 129. Doubles are compared exactly, and both arguments are dereferenced, so neither may
		/// be null.
		/// </summary>
		public static int Compare(Channel ch1, Channel ch2)
		{
			int res = 0;
			if (ch1.name != ch2.name) res |= 1;
			if (ch1.type != ch2.type) res |= 2;
			if (ch1.uvPerBit != ch2.uvPerBit) res |= 4;
			if (ch1.uvPerMm != ch2.uvPerMm) res |= 8;
			if (ch1.loFilter != ch2.loFilter) res |= 16;
			if (ch1.hiFilter != ch2.hiFilter) res |= 32;
			if (ch1.notchFilter != ch2.notchFilter) res |= 64;
			if (ch1.color != ch2.color) res |= 128;
			if (ch1.sampleRate != ch2.sampleRate) res |= 256;

			return res;
		}
	}

	//*****************************************************************************************
	[ComVisible(false)]
	public class ExamTechInfo
	{
		public int	live;
		public int  Live { get { return live; } }
		/// <summary>
		/// Always follows the channels array, so replacing channels changes the count. With the
		/// defaults, one Channel and chChecked {0} leave that single channel selected.
		/// </summary>
		public int  Nchan { get { return channels.Length; } }
		public DateTime BeginDateTime
		{
			get 
			{
				// Joins date and time with a space and parses them with the current culture. Any
				// parse failure returns DateTime.MinValue instead of throwing.
				try {return DateTime.Parse(date + " " + time);}
				catch {return DateTime.MinValue;}
			}
		}
		public string date = "2003/02/22";
		public string time = "16:34:00.444";
		public double sampleRate = 256.0;
		public short epochsPerSecond = 1;
		public string dataType = "single";
		public string fileName = "filename";
		public string fileNameOriginal = "filenameOriginal";
		public string formatName = "SELRIVIA-1";
		public uint examSizeScan = 0;
		public Channel[] channels = {new Channel()};
		public short[] chChecked = new short[1];
		public string reason = "";

		public ExamTechInfo() {}

		/// <summary>
		/// Channels are copied one by one and chChecked is cloned, so editing the copy's arrays
		/// leaves the source untouched. The source and both of its arrays must be non-null.
		/// </summary>
		public ExamTechInfo(ExamTechInfo eti)
		{
			live = eti.live;
			date = eti.date;
			time = eti.time;
			sampleRate = eti.sampleRate;
			epochsPerSecond = eti.epochsPerSecond;
			dataType = eti.dataType;
			fileName = eti.fileName;
			fileNameOriginal = eti.fileNameOriginal;
			formatName = eti.formatName;
			examSizeScan = eti.examSizeScan;
		
			channels = new Channel[eti.channels.Length];
			for (int i = 0; i < channels.Length; i++)
				channels[i] = new Channel(eti.channels[i]);
		
			chChecked = (short[])eti.chChecked.Clone();
			reason = eti.reason;
		}

		/// <summary>
		/// Null arguments give 0 when both are null, 0x8000 when only the first is null and 0x4000
		/// when only the second is. Bit 1 marks a chChecked difference in length or in any element
		/// in order, so the same indices in another order count as different. Bit 2 marks a channel
		/// count difference, or a channel differing in name or type only. Gains, filters, color and
		/// rate are ignored, so a changed filter alone returns 0.
		/// </summary>
		public static int Compare(ExamTechInfo info1, ExamTechInfo info2)
		{
			if (info1 == null)
			{
				if (info2 == null) return 0;
				else return 0x8000;
			}
			if (info2 == null) return 0x4000;

			int res = 0;

			if (info1.chChecked.Length != info2.chChecked.Length) res |= 1;
			else
			{
				for (int i = 0; i < info1.chChecked.Length; i++)
				{
					if (info1.chChecked[i] != info2.chChecked[i])
					{
						res |= 1;
						break;
					}
				}
			}

			if (info1.channels.Length != info2.channels.Length) res |= 2;
			else
			{
				for (int i = 0; i < info1.channels.Length; i++)
				{
					int c = Channel.Compare(info1.channels[i], info2.channels[i]);
					if ((c & 1) != 0 || (c & 2) != 0)
					{
						res |= 2;
						break;
					}
				}
			}

			return res;
		}

		/// <summary>
		/// One serializer instance per type is shared by all instances. Exception passes through
		/// the serializer's own Exception property.
		/// </summary>
		static private AnalSerializer s_analSerializer = new AnalSerializer(typeof(ExamTechInfo));
		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		static public ExamTechInfo DeserializeXml(string eventStringXml)
		{
			return (ExamTechInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}
		static public Exception Exception
		{
			get { return s_analSerializer.Exception; }
		}
	}

	//*****************************************************************************************
	[ComVisible(false)]
	public class ExamPatientInfo
	{
		public string eegNumber = "12345";
		public string techName = "Sam";
		public string testSummary;
		public string clinicalCorrelation;
		public string activations = "photic, hv, sleep";
		public string patientState = "alert, awake, cooperative";
		public string sedation = "medication given during test";
		public string medications = "daily medications";
		public string indication;
		public string history = "";
		public string diagnosis = "";
		public string alertness;
		public string lastMeal = "";
		public string lastSleep = "";
		public string technical;
		public string impressions = "tech impression";
		public string interpretation = "docs interpretation";
		public string medRecordNumber = "medical record";
		public string accountNumber = "123456789";
		public string protocol;
		public string location = "Northfield Clinic";

		public ExamPatientInfo() {}

		/// <summary>
		/// Works the same way as in ExamTechInfo, with a serializer built for this type.
		/// </summary>
		static private AnalSerializer s_analSerializer = new AnalSerializer(typeof(ExamPatientInfo));
		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		static public ExamPatientInfo DeserializeXml(string eventStringXml)
		{
			return (ExamPatientInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}
	}

	//*****************************************************************************************
	[ComVisible(false)]
	public class PatientInfo
	{
		public string id;
		public string lastName;
		public string midName;
		public string firstName;
		public string birthDate;
		public string title;
		public string ssn;
		public string height;
		public string weight;
		public string gender;
		public string handedness;
		public string insId;
		public string insCo;
		public string phHome;
		public string phOffice;
		public string phEmrContact;
		public string faxHome;
		public string faxOffice;
		public string cell;
		public string pager;
		public string email1;
		public string email2;
		public string addr1;
		public string addr2;
		public string addrCity;
		public string addrPCode;
		public string addrCountry;
		public string refPhy;
		public string phyPhone;
		public string phyFax;
		public string phyCell;
		public string phyPager;
		public string phyEmail1;
		public string phyEmail2;
		public string comments;

		/// <summary>
		/// Every field starts null, and serialization goes through a serializer built for this
		/// type.
		/// </summary>
		static private AnalSerializer s_analSerializer = new AnalSerializer(typeof(PatientInfo));
		public string SerializeXml()
		{
			return s_analSerializer.SerializeXml(this);
		}
		static public PatientInfo DeserializeXml(string eventStringXml)
		{
			return (PatientInfo)s_analSerializer.DeserializeXml(eventStringXml);
		}

		public PatientInfo() {}
	}
}
