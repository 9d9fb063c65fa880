/*
 * Builds small exam files in each of several formats in a temporary folder and checks what
 * EegDataInfo.GetEegDataInfoFromExamFile reads back from them: patient fields, start time, labels,
 * rates, scaling, events and next slices. Each file encodes the same start time, Begin, in its own
 * layout, and each test writes the same .rev comment so AssertComment can check it. Further tests
 * round-trip exam and patient XML, check the spectrum, the filters and the montage scaling, and
 * run the licence trial against a throw-away registry key. The last ones drive the analyzer
 * plug-in through a recording host and load viewer links and a viewer's export file. xUnit makes a
 * new instance for each test, so each test gets its own folder from the constructor and loses it
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;
using EegAppLinks;
using FenreLin.AData;
using Microsoft.Win32;
using Xunit;

namespace EegReporter.Tests
{
	public class AnalyzerTests : IDisposable
	{
		/// <summary>
		/// A new Guid for each instance keeps tests that run side by side from reading each other's
		/// exam files.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "AnalyzerTests." + Guid.NewGuid().ToString("N"));
		static readonly DateTime Begin = new DateTime(2024, 3, 5, 10, 20, 30);

		public AnalyzerTests() { Directory.CreateDirectory(m_dir); }
		/// <summary>
		/// Errors while deleting are swallowed, so a file still held open cannot turn a passed test
		/// into a failure.
		/// </summary>
		public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

		string PathOf(string name) { return Path.Combine(m_dir, name); }

		/// <summary>A doctor comment 2 s into the exam, in the .rev file every reader takes its comments from.</summary>
		void WriteRev(string examName)
		{
			// The readers are expected to turn this one line into a Doctor_Comment event 2 s after
			// the exam's start, as the AssertComment calls check.
			File.WriteAllText(PathOf(examName + ".rev"), "2\t512\t0\tEyes closed\r\n");
		}

		/// <summary>
		/// Fixed-width, zero-padded ASCII field: longer text is cut to length, so Ascii("M", 2)
		/// gives 'M' then 0.
		/// </summary>
		static byte[] Ascii(string s, int length)
		{
			byte[] b = new byte[length];
			Encoding.ASCII.GetBytes(s, 0, Math.Min(s.Length, length), b, 0);
			return b;
		}

		/// <summary>
		/// A null result means no reader took the file, and the message shows the reader's
		/// exception or "no reader". The type check proves which reader claimed the file, not just
		/// that one did.
		/// </summary>
		static EegDataInfo Read(string path, Type expected)
		{
			Exception ex = null;
			EegDataInfo info = EegDataInfo.GetEegDataInfoFromExamFile(path, ref ex);
			Assert.True(info != null, ex == null ? "no reader" : ex.Message);
			Assert.IsType(expected, info);
			return info;
		}

		/// <summary>
		/// Takes the first event with this text and checks the absolute time, so a reader must both
		/// type the .rev line and offset it from its own begin time.
		/// </summary>
		static void AssertComment(EegDataInfo info, string text, DateTime when)
		{
			ADataEvent ev = Array.Find(info.Events.Events, e => e.text == text);
			Assert.NotNull(ev);
			Assert.Equal("Doctor_Comment", ev.type);
			Assert.Equal(when, ev.DateTime);
		}

		// ---------- exam-file readers ----------

		[Fact]
		public void SelriviaReaderReadsHeaderChannelsAndEvents()
		{
			// The header is a text file beside the data file, but the exam is opened through the
			// .eeg path. MontageRaw's trailing comma must still give exactly two labels.
			File.WriteAllText(PathOf("exam.selrivia"), string.Join("\r\n", new string[] {
				"FileFormat = SELRIVIA-1", "Comment = first line", "PatientName = Doe, Jane", "PatientId = P-17",
				"Sex = F", "Date = 03/05/2024", "Time = 10:20:30", "Rate = 256 Hz", "NchanFile = 2", "UvPerBit = 0.5",
				"MontageRaw = Fp1,F3,", "DataOffset = 0", "eeg_number = E-9", "[Events]", "1\t256\t0\tPhotic on", "" }));
			// 2 channels × 2 bytes × 256 scans: one second of data at the header's 256 Hz.
			File.WriteAllBytes(PathOf("exam.eeg"), new byte[2 * 2 * 256]);
			WriteRev("exam");

			EegDataInfo info = Read(PathOf("exam.eeg"), typeof(EegDataInfoSELRIVIA));

			Assert.Equal("Doe, Jane", info.PatientName);
			Assert.Equal("P-17", info.PatientId);
			Assert.Equal("E-9", info.Eeg_number);
			Assert.Equal(Begin, info.BeginDateTime);
			Assert.Equal(new string[] { "Fp1", "F3" }, info.Labels);
			Assert.Equal(256, info.Rate);
			Assert.Equal(0.5, info.UvPerBit[1]);
			Assert.Equal(Begin.AddSeconds(1), Array.Find(info.Events.Events, e => e.text == "Photic on").DateTime);
			AssertComment(info, "Eyes closed", Begin.AddSeconds(2));
			// the header's lines end in "\r\n": a patient field is rewritten in its own place
			Assert.True(info.ReplacePatientInfo("PatientId", "P-8"));
			// The new value is written with a trailing space, and the following Sex line must stay
			// intact.
			Assert.Contains("\r\nPatientId = P-8 \r\nSex = F\r\n", File.ReadAllText(PathOf("exam.selrivia")));
		}

		[Fact]
		public void TuffReaderReadsHeaderChannelsAndEvents()
		{
			// file header (4096 bytes): signatures, version, sensitivity, rate, bits, start time
			MemoryStream header = new MemoryStream();
			BinaryWriter w = new BinaryWriter(header);
			w.Write(Ascii("Telefactor Corp", 16)); w.Write(Ascii("Referential", 14)); w.Write((ushort)0);
			w.Write(new byte[24]); w.Write((uint)4200); w.Write((ushort)0); w.Write(new byte[16]);
			w.Write((ushort)0); w.Write((ushort)4096); w.Write((ushort)60); w.Write((ushort)2);
			w.Write((ushort)200); w.Write((ushort)12); w.Write((ushort)0); w.Write((uint)0);
			// The start time is given as seconds since 1970-01-01, which must come back as Begin.
			w.Write((uint)(Begin - new DateTime(1970, 1, 1)).TotalSeconds);
			// Pads the file header to exactly 4096 bytes. The same stream then goes on to hold the
			// patient record and the data block for exam.ref.
			w.Write(new byte[4096 - header.Length]);
			// Header.dat gets only the first 4096 bytes; exam.ref gets the whole stream.
			File.WriteAllBytes(PathOf("Header.dat"), header.ToArray());
			File.WriteAllBytes(PathOf("Logfile.qqq"), new byte[256]);

			// patient record (1024 bytes) in FoxPro field order, then the data block header and its tables
			w.Write(Ascii("Telefactor Corp", 16)); w.Write(Ascii("Referential", 14)); w.Write((ushort)1024);
			// Surname and first name sit in separate fields, and the reader joins them as "Doe,
			// John".
			w.Write(new byte[30]); w.Write(Ascii("Doe", 50)); w.Write(Ascii("John", 50)); w.Write(Ascii("01/02/1980", 12));
			w.Write(new byte[12 + 30 + 30 + 30 + 8]); w.Write(Ascii("M", 2)); w.Write(new byte[2 + 10 + 40 + 40 + 30 + 10 + 10 + 20]);
			w.Write(Ascii("epilepsy", 30)); w.Write(Ascii("T-42", 12));
			// Pads to 5120, so the patient record fills 1024 bytes after the 4096-byte header.
			w.Write(new byte[5120 - header.Length]);
			w.Write(0xAEAEAEAEu); w.Write((ushort)0); w.Write((ushort)132); w.Write((uint)0); w.Write((uint)0); w.Write((uint)0);
			w.Write((ushort)0); w.Write((uint)0); w.Write((uint)0);
			w.Write((ushort)2); w.Write((ushort)12); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)44); w.Write((ushort)1); w.Write((ushort)84);
			foreach (string label in new string[] { "C3", "C4" })
			{
				// One entry per channel. The 1f here is what UvPerBit[0] must read back as 1.0,
				// and the label is a 6-byte field.
				w.Write((uint)0); w.Write((ushort)200); w.Write(1f); w.Write(0f); w.Write(Ascii(label, 6));
			}
			w.Write(Ascii("bipolar", 32));
			w.Write((ushort)0); w.Write((ushort)1); w.Write(new byte[12]);
			// Data for 200 scans of the 2 channels, one second at the rate of 200 written in each
			// channel entry.
			w.Write(new byte[2 * 2 * 200]);
			File.WriteAllBytes(PathOf("exam.ref"), header.ToArray());
			WriteRev("exam");

			EegDataInfo info = Read(PathOf("exam.ref"), typeof(EegDataInfoTUFF));

			Assert.Equal("Doe, John", info.PatientName);
			Assert.Equal("M", info.Sex);
			Assert.Equal("epilepsy", info.Comment);
			Assert.Equal("T-42", info.Eeg_number);
			Assert.Equal(new string[] { "C3", "C4" }, info.Labels);
			Assert.Equal(200, info.Rate);
			Assert.Equal(1.0, info.UvPerBit[0]);
			Assert.Equal(0x800, info.ZeroOffset);
			Assert.Equal(1u, info.NChanRemontaged);
			AssertComment(info, "Eyes closed", info.BeginDateTime.AddSeconds(2));
		}

		[Fact]
		public void BmsiReaderReadsTagsChannelsAndEvents()
		{
			MemoryStream tags = new MemoryStream();
			BinaryWriter w = new BinaryWriter(tags);
			// A tag is a 16-bit type, a 16-bit length and then the data. The asserts tie 256, 257,
			// 262/263, 270 and 264 to name, id, date/time, rate and the protocol with the labels.
			System.Action<int, byte[]> tag = (type, data) => { w.Write((short)type); w.Write((ushort)data.Length); w.Write(data); };
			tag(256, Ascii("Roe, Ann", 32));
			tag(257, Ascii("B-5", 16));
			tag(262, Ascii("03/05/2024", 12));
			tag(263, Ascii("10:20:30", 12));
			tag(269, BitConverter.GetBytes((short)2));
			tag(270, BitConverter.GetBytes((short)128));
			// The channel count byte (2) and a zero follow 36 leading bytes, then 4-byte labels,
			// padded to 128 label slots.
			MemoryStream protocol = new MemoryStream();
			protocol.Write(new byte[36], 0, 36);
			protocol.WriteByte(2); protocol.WriteByte(0);
			protocol.Write(Ascii("O1", 4), 0, 4); protocol.Write(Ascii("O2", 4), 0, 4);
			protocol.Write(new byte[126 * 4], 0, 126 * 4);
			tag(264, protocol.ToArray());
			File.WriteAllBytes(PathOf("exam.tag"), tags.ToArray());
			File.WriteAllBytes(PathOf("exam.eeg"), new byte[41 * 2 * 4]);
			WriteRev("exam");

			EegDataInfo info = Read(PathOf("exam.eeg"), typeof(EegDataInfoBMSI));

			Assert.Equal("Roe, Ann", info.PatientName);
			Assert.Equal("B-5", info.PatientId);
			Assert.Equal(Begin, info.BeginDateTime);
			Assert.Equal(new string[] { "O1", "O2" }, info.Labels);
			Assert.Equal(128, info.Rate);
			AssertComment(info, "Eyes closed", Begin.AddSeconds(2));
			// a next slice that starts 10 s later: the gap is a time break
			tags.SetLength(0);
			// MemoryStream.SetLength(0) also moves the position back to 0, so the writer that tag
			// uses starts over at the beginning.
			tag(262, Ascii("03/05/2024", 12)); tag(263, Ascii("10:20:40", 12)); tag(269, BitConverter.GetBytes((short)2)); tag(270, BitConverter.GetBytes((short)128)); tag(264, protocol.ToArray());
			// The next slice is found as exam.001 with its own exam.001.tag. Its 10:20:40 start,
			// 10 s after Begin, must show up as the second time break.
			File.WriteAllBytes(PathOf("exam.001.tag"), tags.ToArray());
			File.WriteAllBytes(PathOf("exam.001"), new byte[41 * 2]);
			Assert.True(info.SwitchToNextSlice());
			Assert.Equal(Begin.AddSeconds(10), info.Clock.TimeBreaks[1].DateTime);
		}

		[Fact]
		public void EdfReaderReadsHeaderChannelsAndEvents()
		{
			StringBuilder h = new StringBuilder();
			System.Action<string, int> field = (s, n) => h.Append(s.PadRight(n));
			// EDF header fields padded to fixed widths. The patient field holds code, sex, birth
			// date and a name with '_' for the space, read back as "Poe Edgar".
			field("0", 8); field("X-1 F 01-JAN-1980 Poe_Edgar note", 80); field("Startdate", 80);
			// The date is dd.mm.yy but Date comes back as "03/05/24". The fields then give 768
			// header bytes, 1 record, 1 s per record and 2 signals.
			field("05.03.24", 8); field("10.20.30", 8); field("768", 8); field("", 44); field("1", 8); field("1", 8); field("2", 4);
			foreach (string[] sig in new string[][] { new string[] { "Cz", "256" }, new string[] { "Pz", "128" } }) field(sig[0], 16);
			for (int i = 0; i < 2; i++) field("AgAgCl", 80);
			for (int i = 0; i < 2; i++) field("uV", 8);
			// Physical span 6400 over digital span 64000 gives the 0.1 µV per bit checked below.
			for (int i = 0; i < 2; i++) field("-3200", 8);
			for (int i = 0; i < 2; i++) field("3200", 8);
			for (int i = 0; i < 2; i++) field("-32000", 8);
			for (int i = 0; i < 2; i++) field("32000", 8);
			for (int i = 0; i < 2; i++) field("HP:0.1Hz", 80);
			// Samples per record: 256 for Cz and 128 for Pz, so Pz runs at half of Cz's rate.
			field("256", 8); field("128", 8);
			for (int i = 0; i < 2; i++) field("", 32);
			byte[] head = Encoding.ASCII.GetBytes(h.ToString());
			// The header must be 256 + 2 × 256 = 768 bytes, the length the header-bytes field
			// states.
			Assert.Equal(768, head.Length);
			byte[] file = new byte[768 + (256 + 128) * 2];
			head.CopyTo(file, 0);
			// One record stores all of Cz's samples (100, 101, …) and then all of Pz's (-1, -2,
			// …).
			for (int i = 0; i < 256; i++) BitConverter.GetBytes((short)(100 + i)).CopyTo(file, 768 + 2 * i);
			for (int i = 0; i < 128; i++) BitConverter.GetBytes((short)(-1 - i)).CopyTo(file, 768 + 512 + 2 * i);
			File.WriteAllBytes(PathOf("exam.edf"), file);
			WriteRev("exam");

			EegDataInfo info = Read(PathOf("exam.edf"), typeof(EegDataInfoEDF));

			Assert.Equal("Poe Edgar", info.PatientName);
			Assert.Equal("X-1", info.PatientId);
			Assert.Equal("F", info.Sex);
			Assert.Equal("03/05/24", info.Date);
			Assert.Equal(Begin.Date, EEGReportControl.Services.EEGServicesUtil.StringToDate(info.Date, DateTime.Now));
			Assert.Equal(new string[] { "Cz", "Pz" }, info.Labels);
			Assert.Equal(256, info.Rate);
			Assert.Equal(0.1, info.UvPerBit[0], 6);
			AssertComment(info, "Eyes closed", info.BeginDateTime.AddSeconds(2));
			// scan by scan, channel by channel; Pz's 128 samples are held over Cz's 256 scans
			info.DataReader = new BinaryReader(File.OpenRead(PathOf("exam.edf")));
			info.DataReader.BaseStream.Seek((long)info.DataOffset, SeekOrigin.Begin);
			ushort[] points = new ushort[6];
			for (int i = 0; i < points.Length; i++) points[i] = info.ReadDataPoint();
			info.DataReader.Close();
			// Read as unsigned words, -1 is 65535 and -2 is 65534. Pz gives each of its samples
			// for two Cz scans: 65535, 65535, then 65534.
			Assert.Equal(new ushort[] { 100, 65535, 101, 65535, 102, 65534 }, points);
			Assert.Equal(128, info.GetSampleRateForChannel(1));
			// a next slice that starts 10 s later: the gap is a time break
			Encoding.ASCII.GetBytes("10.20.40").CopyTo(file, 176);
			// Offset 176 = 8 + 80 + 80 + 8 is the start-time field, now 10.20.40, which makes the
			// second time break.
			File.WriteAllBytes(PathOf("exam.001"), file);
			Assert.True(info.SwitchToNextSlice());
			Assert.Equal(Begin.AddSeconds(10), info.Clock.TimeBreaks[1].DateTime);
			// records of 2 s: a channel's rate is its samples per second
			Encoding.ASCII.GetBytes("2").CopyTo(file, 244);
			// Offset 244 is the record-duration field, now 2 s. Rates become 256 / 2 = 128 for Cz
			// and 128 / 2 = 64 for Pz.
			File.WriteAllBytes(PathOf("two.edf"), file);
			info = Read(PathOf("two.edf"), typeof(EegDataInfoEDF));
			Assert.Equal(128, info.Rate);
			Assert.Equal(64, info.GetSampleRateForChannel(1));
		}

		[Fact]
		public void NihonKohdenReaderReadsBlocksChannelsAndEvents()
		{
			// Room up to the waveform block at 0x17FE, its 0x27-byte head, 10 bytes for each of
			// the 2 channels, and 200 scans of 2 channels.
			byte[] file = new byte[0x17FE + 0x27 + 2 * 10 + 2 * 2 * 200];
			Ascii("EEG-1100A V01.00", 16).CopyTo(file, 0);
			// The start time as yyyyMMddHHmmss, which must come back as Begin.
			Ascii("20240305102030", 14).CopyTo(file, 0x40);
			Ascii("Koe Kim", 32).CopyTo(file, 0x4F);
			BitConverter.GetBytes(0x400u).CopyTo(file, 0x80 + 0x12);      // first control block -> second
			BitConverter.GetBytes(0x17FEu).CopyTo(file, 0x400 + 0x12);    // second control block -> waveform block
			int wf = 0x17FE;
			file[wf] = 1; file[wf + 0x12] = 2;
			BitConverter.GetBytes((ushort)0xC0C8).CopyTo(file, wf + 0x1A);   // 200 Hz
			file[wf + 0x26] = 2;
			file[wf + 0x27] = 0; file[wf + 0x27 + 9] = 9;                    // channel 0: electrode 0, 1000 uV
			file[wf + 0x27 + 10] = 1; file[wf + 0x27 + 10 + 9] = 9;          // channel 1: electrode 1
			File.WriteAllBytes(PathOf("exam.eeg"), file);
			// Electrode numbers 0 and 1 from the channel entries get their names here.
			File.WriteAllText(PathOf("exam.21E"), "[ELECTRODE]\r\n0=Fp1\r\n1=Fp2\r\n[SD_DEF]\r\n");
			MemoryStream pnt = new MemoryStream();
			pnt.Write(new byte[128 + 0x380], 0, 128 + 0x380);
			pnt.WriteByte(3); pnt.Write(new byte[16], 0, 16); pnt.WriteByte(2);
			// The byte pairs 2,4 and 3,1 match the lengths of "ID", "NK-7", "Sex" and "F" written
			// next.
			pnt.Write(new byte[] { 2, 4, 0, 0, 3, 1, 0, 0 }, 0, 8);
			pnt.Write(Encoding.ASCII.GetBytes("IDNK-7Sex" + "F"), 0, 10);
			File.WriteAllBytes(PathOf("exam.pnt"), pnt.ToArray());
			WriteRev("exam");

			EegDataInfo info = Read(PathOf("exam.eeg"), typeof(EegDataInfoNK));

			Assert.Equal("Koe Kim", info.PatientName);
			Assert.Equal("NK-7", info.PatientId);
			Assert.Equal("F", info.Sex);
			Assert.Equal(Begin, info.BeginDateTime);
			Assert.Equal(new string[] { "Fp1", "Fp2" }, info.Labels);
			Assert.Equal(200, info.Rate);
			// The 1000 µV span over the 65536 steps of a 16-bit sample.
			Assert.Equal(1000.0 / 65536, info.UvPerBit[0]);
			AssertComment(info, "Eyes closed", Begin.AddSeconds(2));
		}

		[Fact]
		public void NoReaderClaimsAnUnknownFile()
		{
			File.WriteAllText(PathOf("notes.txt"), "just text\r\n");
			Exception ex = null;
			// An unknown file yields null, with the reason left in ex instead of thrown.
			Assert.Null(EegDataInfo.GetEegDataInfoFromExamFile(PathOf("notes.txt"), ref ex));
			Assert.NotNull(ex);
		}

		// ---------- exam and patient info as XML ----------

		[Fact]
		public void ExamInfoGoesToXmlAndBack()
		{
			ExamTechInfo eti = new ExamTechInfo();
			eti.sampleRate = 500;
			eti.channels = new Channel[] { new Channel(), new Channel() };
			eti.channels[1].name = "Oz";
			eti.chChecked = new short[] { 1 };
			ExamTechInfo back = ExamTechInfo.DeserializeXml(eti.SerializeXml());
			// Compare gives 0 when the two are equal.
			Assert.Equal(0, ExamTechInfo.Compare(eti, back));
			Assert.Equal(500, back.sampleRate);

			PatientInfo pi = new PatientInfo();
			pi.lastName = "Doe";
			pi.birthDate = "1980-02-01";
			Assert.Equal("Doe", PatientInfo.DeserializeXml(pi.SerializeXml()).lastName);

			// A value that is not a number makes DeserializeXml return null, with the cause kept
			// in the static Exception.
			Assert.Null(ExamTechInfo.DeserializeXml("<ExamTechInfo><sampleRate>fast</sampleRate></ExamTechInfo>"));
			Assert.NotNull(ExamTechInfo.Exception);
		}

		// ---------- filters and spectrum ----------

		[Fact]
		public void PowerSpectrumPeaksAtTheSignalsFrequency()
		{
			// Exactly 12 cycles in 256 samples put all the power in bin 12, so bins 11 and 13 stay
			// below 1% of the peak.
			float[] data = new float[256];
			for (int i = 0; i < data.Length; i++)
				data[i] = (float)(10 * Math.Sin(2 * Math.PI * 12 * i / 256.0));
			// The spectrum overwrites the input; bins 0 to 128 are searched for the peak.
			EegMath.PowerSpectrum(data);
			int peak = 0;
			for (int k = 1; k <= 128; k++)
				if (data[k] > data[peak]) peak = k;
			Assert.Equal(12, peak);
			Assert.True(data[11] < data[12] / 100 && data[13] < data[12] / 100);
		}

		/// <summary>
		/// Feeds 4 s of a sine with amplitude 100 and takes the peak only over the last second,
		/// which leaves out the filter's start-up response.
		/// </summary>
		static double Amplitude(Func<double, double> filter, double freq, int rate)
		{
			double max = 0;
			for (int i = 0; i < 4 * rate; i++)
			{
				double y = filter(100 * Math.Sin(2 * Math.PI * freq * i / rate));
				if (i >= 3 * rate) max = Math.Max(max, Math.Abs(y));
			}
			return max;
		}

		[Fact]
		public void FiltersPassTheEegAndStopMainsAndHighFrequencies()
		{
			NotchFilter notch = new NotchFilter(256, 60);
			Assert.True(notch.Valid);
			// Mains at 60 Hz must drop below 10% of its input.
			Assert.True(Amplitude(notch.Apply, 60, 256) < 10);
			// A fresh filter for each frequency, since Apply is fed sample by sample and one run
			// would carry into the next.
			Assert.True(Amplitude(new NotchFilter(256, 60).Apply, 10, 256) > 90);

			Butter2Pole lowPass = new Butter2Pole(256, 30);
			Assert.True(lowPass.Valid);
			// At 30 Hz cut-off, 100 Hz must fall below 20 while 5 Hz keeps over 90.
			Assert.True(Amplitude(lowPass.Apply, 100, 256) < 20);
			Assert.True(Amplitude(new Butter2Pole(256, 30).Apply, 5, 256) > 90);

			Assert.False(new NotchFilter(333, 60).Valid);
		}

		[Fact]
		public void MontageConvertsWordsToMicrovoltsThroughTheFilters()
		{
			EegDataInfo info = new EegDataInfo();
			info.Labels = new string[] { "C3" };
			info.UvPerBit = new double[] { 0.5 };
			info.ZeroOffset = 0x800;
			double[] outUv = new double[1];
			string[] labels = null;
			// (0x800 + 40) − 0x800 = 40 words, × 0.5 µV per bit = 20 µV, with no filters given.
			Assert.True(info.ApplyMontage(new ushort[] { 0x800 + 40 }, true, null, null, null, ref outUv, ref labels));
			Assert.Equal(20, outUv[0]);
			Assert.Equal(new string[] { "C3" }, labels);
		}

		// ---------- licence ----------

		const string Product = "EegAnalyzersB licence test";

		/// <summary>Answers the dialogs the licence shows, as a user would, and lists them.</summary>
		static List<string> Answering(System.Action run, DialogResult answer)
		{
			// Each form the licence code opens goes to this callback. FormDeactivate is clicked,
			// its textBoxDN text recorded and the form closed; the other licence forms are closed
			// with the given answer. The list holds what was seen, in order.
			List<string> seen = new List<string>();
			using (TestData.AnswerDialogs(f =>
			{
				if (f is FormDeactivate)
				{
					seen.Add("FormDeactivate");
					((Button)f.Controls.Find("buttonDeactivate", true)[0]).PerformClick();
					seen.Add(((TextBox)f.Controls.Find("textBoxDN", true)[0]).Text);
					f.Close();
				}
				else if (f is FormExpired || f is FormTrialMore || f.Text == Product)
				{
					seen.Add(f.GetType().Name);
					f.DialogResult = answer;
				}
			}))
				run();
			return seen;
		}

		[Fact]
		public void TrialStartsThenRefusesPastItsDaysAndDeactivationRemovesIt()
		{
			// A new key under HKLM for each run, removed in finally; the test needs write access
			// there.
			string root = @"SOFTWARE\EegAnalyzersTests\" + Guid.NewGuid().ToString("N");
			string rc = root + @"\RC", sn = root + @"\SN";
			try
			{
				TrialManager fresh = new TrialManager(Product, rc, sn, 37985d, 30);
				TrialManager.TrialStatus status = TrialManager.TrialStatus.Unknown;
				List<string> seen = Answering(() => status = fresh.CheckTrialStatus(), DialogResult.OK);
				Assert.Equal(TrialManager.TrialStatus.IsTrial, status);
				// Only the trial-started message appears, and the trial's key is created.
				Assert.Single(seen);                                     // "30 days trial period started."
				Assert.NotNull(Registry.LocalMachine.OpenSubKey(rc));

				// a serial number that is not the one for this reference code passes nothing
				RegistryKey wrong = Registry.LocalMachine.CreateSubKey(sn);
				// The serial is stored reversed, as TrialManager.Reverse writes it.
				wrong.SetValue(null, TrialManager.Reverse("123-456-789"));
				wrong.Close();
				TrialManager again = new TrialManager(Product, rc, sn, 37985d, 30);
				Answering(() => status = again.CheckTrialStatus(), DialogResult.No);
				Assert.Equal(TrialManager.TrialStatus.TrialVersion, status);

				// A trial of 0 days is already over, so only FormExpired must show.
				TrialManager past = new TrialManager(Product, rc, sn, 37985d, 0);
				seen = Answering(() => status = past.CheckTrialStatus(), DialogResult.Cancel);
				Assert.Equal(TrialManager.TrialStatus.Expired, status);
				Assert.Equal(new string[] { "FormExpired" }, seen.ToArray());

				// The reference code is read back from the trial key and reversed to its shown
				// form.
				string refCode = TrialManager.Reverse((string)Registry.LocalMachine.OpenSubKey(rc).GetValue(null));
				bool deactivated = false;
				seen = Answering(() => deactivated = TrialManager.ShowDeactivateDialog(Product, Registry.LocalMachine, refCode, rc, sn, "111-222"), DialogResult.OK);
				Assert.True(deactivated);
				// seen[0] is "FormDeactivate" and seen[1] the text the click produced: the
				// reference code followed by the given "111-222".
				Assert.Equal(refCode + "-111-222", seen[1]);
				Assert.Null(Registry.LocalMachine.OpenSubKey(rc));
				Assert.Null(Registry.LocalMachine.OpenSubKey(sn));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
			}
		}

		// ---------- analyzer plug-in fed by a host ----------

		class Host : IRunAnalyzerEvents
		{
			/// <summary>
			/// Only the calls whose order matters are recorded; the rest answer with empty values.
			/// </summary>
			public List<string> Calls = new List<string>();
			public void OnGetExamTechInfo(out string xml) { xml = null; Calls.Add("OnGetExamTechInfo"); }
			public void OnGetExamPatientInfo(out string xml) { xml = null; }
			public void OnGetPatientInfo(out string xml) { xml = null; }
			public void OnStartPlay(int nEpoch, short feedMode) { Calls.Add("OnStartPlay"); }
			public void OnStopPlay() { Calls.Add("OnStopPlay"); }
			public void OnGotoScan(uint scan) { }
			public void OnGetScanPosition(out uint scan) { scan = 0; }
			public void OnSetEventsToFeed(string eventTypes) { }
			public void OnGiveFocusToClient() { }
			public void OnSetActionsList(string actions) { }
			public void OnEegEventDetected(string eegEventXml) { }
			public void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo) { }
			public void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo) { }
			public void OnGetNextEegEvent(out string xml) { xml = null; }
			public void OnGetSelectionScans(out string s) { s = ""; }
			public void OnSetSelectionScans(string s) { }
			public void OnSetupClient(string setupStr) { }
			public void OnGetPosition(out uint scan, out double timeMsec) { scan = 0; timeMsec = 0; Calls.Add("OnGetPosition"); }
			public void OnReadyForFeed() { Calls.Add("OnReadyForFeed"); }
		}

		[Fact]
		public void HostOpensFeedsAndClosesTheAnalyzer()
		{
			ExamTechInfo eti = new ExamTechInfo();
			eti.date = "2024/03/05"; eti.time = "10:20:30"; eti.sampleRate = 4;
			eti.channels = new Channel[] { new Channel(), new Channel() };
			eti.channels[0].name = "C3"; eti.channels[1].name = "C4";
			eti.channels[0].sampleRate = eti.channels[1].sampleRate = 4;
			eti.chChecked = new short[] { 0, 1 };

			Host host = new Host();
			EegAnalyzer analyzer = new EegAnalyzer();
			analyzer.RunToolbar = new RunToolbar();
			analyzer.IRunAnalyzerEvents = host;
			List<ADataEvent> generated = new List<ADataEvent>();
			analyzer.OnEventGenerated += generated.Add;
			IRunAnalyzer plugin = analyzer;

			// Each plug-in call returns 1 on success.
			Assert.Equal(1, plugin.InitializeAnalyzer());
			Assert.Equal(1, plugin.SetExamTechInfo(eti.SerializeXml()));
			Assert.Equal(1, plugin.OpenAnalyzer(0, 0));
			Assert.Equal(1, plugin.StartAnalyzer());
			// Starting asks the host for the position and then signals it is ready, and nothing
			// else. OnGetExamTechInfo is not called because the XML was handed over directly.
			Assert.Equal(new string[] { "OnGetPosition", "OnReadyForFeed" }, host.Calls.ToArray());

			// Interleaved by scan: C3, C4, C3, C4, …, so C4 gets -1, -2, -3, -4.
			float[] scans = { 1, -1, 2, -2, 3, -3, 4, -4 };           // 4 scans of C3, C4
			Assert.Equal(1, plugin.FeedData(scans.Length, scans, 0, 0));
			Assert.Equal(1, plugin.FeedOneEvent(new EegEvent(0.5, 2, "Doctor_Comment", "Seizure onset").SerializeXml()));
			Assert.Equal(1, plugin.StopAnalyzer());
			plugin.CloseAnalyzer();
			plugin.ReleaseAnalyzer();

			ADataChannel c4 = analyzer.EegBuffer.Channels[1];
			// GetData counts back from the newest sample: -1 is the last (-4), -4 the first (-1).
			Assert.Equal(-4f, c4.GetData(-1));
			Assert.Equal(-1f, c4.GetData(-4));
			Assert.Equal(4u, analyzer.CurrentScan);
			Assert.Equal(RunAnalyzerState.Paused, analyzer.RunAnalyzerState);
			Assert.Single(generated);
			Assert.Equal("Seizure", generated[0].type);
			// The event fed at 0.5 comes out 500 ms after the exam's 10:20:30 start, as a Seizure
			// event from the "Seizure onset" comment.
			Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 30, 500), generated[0].DateTime);
		}

		// ---------- links to viewers ----------

		[Fact]
		public void LinksAreSavedAndLoadedAsXml()
		{
			// Three links of different types are saved in one list, with the Insight one marked
			// selected.
			EegAppLinks.EegAppLinks links = new EegAppLinks.EegAppLinks(new EegAppLink[] { new VeegerEegAppLink(), new InsightEegAppLink(), new BmsiEegAppLink() });
			links.SelectedEegAppLinkName = "Insight";
			links.EegAppLinkList[2].ExamExportFile = "/data/bmsi.asc";
			AnalSerializer serializer = new AnalSerializer(typeof(EegAppLinks.EegAppLinks));
			serializer.SaveXml(links, PathOf("links.xml"));

			EegAppLinks.EegAppLinks back;
			using (StreamReader reader = new StreamReader(PathOf("links.xml")))
				back = (EegAppLinks.EegAppLinks)serializer.LoadXml(reader);
			// The loaded links keep their concrete types and the selection by name.
			Assert.IsType<InsightEegAppLink>(back.SelectedEegAppLink);
			Assert.IsType<VeegerEegAppLink>(back.GetEegAppLinkByType("Veeger"));
			Assert.Equal("/data/bmsi.asc", back.GetEegAppLinkByName("BMSI 6000").ExamExportFile);
			Assert.Equal("BMSI 6000 - [", back.EegAppLinkList[2].CaptionPrefix);
		}

		[Fact]
		public void ExamDataComesFromTheViewersExportFile()
		{
			// A single '|'-separated line; the asserts below pick its fields by position, with
			// first and last name joined as "Doe, Jane".
			File.WriteAllText(PathOf("report.asc"),
				"Jane|Doe|44|02/01/1980|F|MR-1|P-9|E-77|Lab 2|03/05/2024|Dr. Who|ok|none|HV|seizures|awake|routine|no history|none|\r\n");
			InsightEegAppLink link = new InsightEegAppLink();
			link.ExamExportFile = PathOf("report.asc");
			Exception ex = null;
			EegDataInfo info = link.GetEegDataInfo(ref ex);
			Assert.NotNull(info);
			Assert.Equal("Doe, Jane", info.PatientName);
			Assert.Equal("P-9", info.PatientId);
			Assert.Equal("E-77", info.Eeg_number);
			Assert.Equal("Dr. Who", info.Referring_physician);
			Assert.Equal("none", info.Medications);

			// With no export file named, the link returns null and leaves the reason in ex.
			link.ExamExportFile = "";
			Assert.Null(link.GetEegDataInfo(ref ex));
			Assert.NotNull(ex);
		}
	}
}
