/*
 * Tests the FenreLin.AData library. The areas covered are a ring buffer that splits interleaved
 * scans into channels, a clock that maps scan numbers to times across time breaks, events and
 * their reactions, text export, and a record that pushes source data into a buffer, sinks and a
 * graph. NewBuffer and Samples build a 100 Hz buffer and read a channel back in scan order.
 * RunRecord steps a record from a constant source until its one-second buffer is full. RowsOf
 * reads colours off the graph's bitmap, and Mouse drives the graph's protected mouse handlers.
 * Each test builds its own objects, and the Start constant is the only thing they share.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using FenreLin.AData;
using Xunit;

namespace EegReporter.Tests
{
	public class FenreLinTests
	{
		/// <summary>
		/// Every clock is built from this instant, so expected DateTime values are written as
		/// offsets of it.
		/// </summary>
		static readonly DateTime Start = new DateTime(2020, 1, 1, 10, 0, 0);

		/// <summary>A buffer of sizeInSec at 100 Hz holding nChan double channels.</summary>
		static ADataBuffer NewBuffer(double sizeInSec, int nChan)
		{
			// The buffer name "exam" becomes the base name of the files the text writer creates
			// (exam.data, exam.info, exam.events).
			ADataBuffer buffer = new ADataBuffer("exam", sizeInSec);
			buffer.Clock = new ADataClock(Start, 100);
			for (int i = 0; i < nChan; i++)
				buffer.AddDataChannel(new ADataChannel(buffer, i, new ADataChannelInfo("Ch" + i, 100, "uV", 1, typeof(double))));
			buffer.Events = new ADataEvents();
			return buffer;
		}

		/// <summary>Values of one channel from the oldest to the newest scan in the buffer.</summary>
		static double[] Samples(ADataChannel ch)
		{
			// GetData takes an offset back from the newest scan, so -Size is the oldest and -1 the
			// newest; with Size 5, i runs 0..4 and reads offsets -5..-1.
			double[] v = new double[ch.Size];
			for (int i = 0; i < v.Length; i++) v[i] = (double)ch.GetData(i - ch.Size);
			return v;
		}

		// ---------- buffer ----------

		[Fact]
		public void Buffer_SplitsInterleavedScansIntoChannels()
		{
			ADataBuffer buffer = NewBuffer(0.1, 2);
			uint notified = 0;
			buffer.OnNewDataAdded += delegate(uint n) { notified += n; };
			// The data is interleaved scan by scan: {1,-1} is scan 0 with Ch0 = 1 and Ch1 = -1,
			// and 3 is the scan count; the last argument equals the exam scan of the first scan
			// given, 0 here and 4 in the wrap test.
			buffer.AddData(new double[] { 1, -1, 2, -2, 3, -3 }, 3, 0);

			// After three scans, offset -1 on Ch0 is the newest value (3) and offset -3 on Ch1 is
			// the oldest (-1); the notification carried the scan count, 3.
			Assert.Equal(3UL, buffer.ExamScan);
			Assert.Equal(3u, notified);
			Assert.Equal(3.0, buffer.Channels[0].GetData(-1));
			Assert.Equal(-1.0, buffer.Channels[1].GetData(-3));
		}

		[Fact]
		public void Buffer_WrapsAroundAndReportsOverrunOfUnreviewedData()
		{
			// At 100 Hz, 0.05 s gives 5 slots per channel.
			ADataBuffer buffer = NewBuffer(0.05, 2); // 5 scans
			ArrayList overruns = new ArrayList();
			buffer.OnOverrun += delegate(int ch) { overruns.Add(ch); };
			// Boxed values are accepted as well as a double array; 4 scans fill 4 of the 5 slots,
			// so nothing is overwritten yet.
			buffer.AddData(new object[] { 0.0, 0.0, 1.0, 0.0, 2.0, 0.0, 3.0, 0.0 }, 4, 0);
			Assert.Empty(overruns);
			// Four unreviewed scans at 100 Hz amount to 0.04 s.
			Assert.Equal(0.04, buffer.GetNonReviewedDataAmountSec(), 6);

			// Seven scans in five slots overwrite scans 0 and 1 before they were reviewed, leaving
			// scans 2..6 (values 2..6) in the ring.
			buffer.AddData(new object[] { 4.0, 0.0, 5.0, 0.0, 6.0, 0.0 }, 3, 4);
			Assert.Equal(new double[] { 2, 3, 4, 5, 6 }, Samples(buffer.Channels[0]));
			// The overrun handler was called with 0 and then 1, matching the indexes of the
			// buffer's two channels.
			Assert.Equal(new object[] { 0, 1 }, overruns.ToArray());
			Assert.True(buffer.Overrun);
		}

		[Fact]
		public void Buffer_ReviewReadsEachScanOnceWithItsExamScan()
		{
			ADataBuffer buffer = NewBuffer(0.05, 1);
			// Seven scans in five slots leave slots 0 and 1 holding scans 5 and 6 (values 15, 16)
			// and slots 2..4 holding scans 2..4 (values 12..14).
			buffer.AddData(new double[] { 10, 11, 12, 13, 14, 15, 16 }, 7, 0);
			buffer.IncreaseReviewPointer(4); // slot 4, which holds scan 4 after the wrap
			ADataChannel ch = buffer.Channels[0];
			Assert.Equal(4UL, buffer.ExamScanOfReviewPointer);

			object data; ulong scan;
			// Each read returns the value at the review pointer with its exam scan and moves on by
			// one: 14 at scan 4, then 15, then 16 at scan 6. A read past the newest scan returns
			// false.
			Assert.True(ch.GetNextReviewData(out data, out scan));
			Assert.Equal(14.0, data);
			Assert.Equal(4UL, scan);
			ch.GetNextReviewData(out data, out scan);
			ch.GetNextReviewData(out data, out scan);
			Assert.Equal(16.0, data);
			Assert.Equal(6UL, scan);
			Assert.False(ch.GetNextReviewData(out data, out scan));
		}

		// ---------- clock and time breaks ----------

		[Fact]
		public void Clock_TimeBreakShiftsTimeOfLaterScans()
		{
			ADataClock clock = new ADataClock(Start, 100);
			// Scans before 1000 run at 100 Hz from Start; scan 1000 is put at 60 s, so the 50 s
			// between 10 s and 60 s hold no scans.
			clock.AddTimeBreak(1000, Start.AddSeconds(60)); // 10 s recorded, then a 50 s gap

			// Scan 500 is before the break: 500 / 100 = 5 s. Scan 1500 is 500 scans past the
			// break: 60 + 5 = 65 s, and GetExamScan maps 65 s back to 1500.
			Assert.Equal(5.0, clock.GetElapsedSecondsWithBreaks(500));
			Assert.Equal(65.0, clock.GetElapsedSecondsWithBreaks(1500));
			Assert.Equal(Start.AddSeconds(65), clock.GetDateTime(1500UL));
			Assert.Equal(1500UL, clock.GetExamScan(Start.AddSeconds(65)));
			// A negative scan maps to a time before Start: -100 / 100 = -1 s.
			Assert.Equal(Start.AddSeconds(-1), clock.GetDateTime(-100L));
			// A reader's next time more than one sample period past the clock's is a break.
			Assert.True(clock.IsItTimeBreak(1500UL, 66.0));
		}

		[Fact]
		public void Clock_TimeInsideGapClampsToBreakScan()
		{
			ADataClock clock = new ADataClock(Start, 100);
			clock.AddTimeBreak(1000, 60.0);
			// 30 s falls inside the 10..60 s gap and maps to the break's scan, 1000. A time before
			// Start maps to scan 0.
			Assert.Equal(1000UL, clock.GetExamScan(30.0));
			Assert.Equal(0UL, clock.GetExamScan(Start.AddSeconds(-1)));
			// double.MaxValue and ulong.MaxValue map to each other in both directions.
			Assert.Equal(ulong.MaxValue, clock.GetExamScan(double.MaxValue));
			Assert.Equal(double.MaxValue, clock.GetElapsedSecondsWithBreaks(ulong.MaxValue));
		}

		[Fact]
		public void Clock_SliceTimeBreaksKeepTheirAbsoluteTime()
		{
			// This clock starts 10 s before Start, so its break at 20 s elapsed lies at Start + 10
			// s.
			ADataClock other = new ADataClock(Start.AddSeconds(-10), 100);
			other.AddTimeBreak(200, 20.0);
			ADataClock clock = new ADataClock(Start, 100);
			// A single AddTimeBreak puts the break at index 1 of a new clock, so index 0 is an
			// entry the clock holds before any break is added. The copied break keeps its absolute
			// time and gets its seconds recounted from this clock's start, 20 - 10 = 10.
			clock.AddSliceTimeBreaks(new TimeBreak[] { other.TimeBreaks[1] });
			Assert.Equal(10.0, clock.TimeBreaks[1].Second);
			Assert.Equal(Start.AddSeconds(10), clock.TimeBreaks[1].DateTime);
		}

		// ---------- events ----------

		[Fact]
		public void Events_AddUniqueAndFindByElapsedTime()
		{
			ADataBuffer buffer = NewBuffer(1, 1);
			// With the break at scan 1000 at 60 s, scan 500 is at 5 s and scan 1100 at 61 s.
			buffer.Clock.AddTimeBreak(1000, 60.0);
			ADataEvents events = buffer.Events;
			events.AddEventType(new EventType("Spike", Color.Red, Color.Red));

			Assert.True(events.AddEventIfUnique(new ADataEvent(buffer, 500, "Spike", new string[] { "C3" }, "test", "spike one")));
			// A second event at scan 500 is refused even though its type and text differ from the
			// first.
			Assert.False(events.AddEventIfUnique(new ADataEvent(buffer, 500, "Note", null, "test", "spike two")));
			events.AddEvent(new ADataEvent(buffer, 1100, "Note", null, "test", "seizure"));

			Assert.Equal(2, events.Count);
			Assert.Equal(Start.AddSeconds(61), events.Events[1].DateTime);
			// The first name matched the Spike type and the second the text of the Note event. The
			// 5 s event falls inside a lower bound of 5.0. The 61 s event is left out with an
			// upper bound of 61.0 and found with 62.0.
			ADataEvent[] found = events.FindEventsOfTypeInRange("Spike", "seizure", 5.0, 61.0);
			Assert.Equal(new ulong[] { 500 }, Array.ConvertAll(found, e => e.scan));
			Assert.Equal(2, events.FindEventsOfTypeInRange("Spike", "seizure", 0, 62.0).Length);
			Assert.Equal(Color.Red, ((SolidBrush)events.GetEventType("Spike").GraphElement.TextBrush).Color);
			// An unregistered type name yields the shared unspecified type.
			Assert.Same(events.UnspecifiedEventType, events.GetEventType("Unknown"));
		}

		/// <summary>
		/// Counts Perform calls so the reaction test can see which actions ran; Selected is set
		/// through the constructor.
		/// </summary>
		class CountingAction : FenreLin.AData.Action
		{
			public int Performed;
			public CountingAction(bool selected) { Selected = selected; }
			public override bool Perform(ADataEvent ev) { Performed++; return true; }
		}

		[Fact]
		public void Events_ReactPrefersChannelReactionOverDefault()
		{
			CountingAction onC3 = new CountingAction(true), fallback = new CountingAction(true), off = new CountingAction(false);
			Reaction[] reactions = {
				new Reaction("STIMULUS", null, new FenreLin.AData.Action[] { fallback }),
				new Reaction("STIMULUS", "C3", new FenreLin.AData.Action[] { onC3, off }),
			};
			// The C3 event uses the reaction bound to C3 and not the channel-less one, and only
			// its selected action runs. The O1 event falls back to the channel-less reaction. An
			// event type with no reaction returns false.
			Assert.True(ADataEvents.React(new ADataEvent(null, 1, "STIMULUS", new string[] { "C3" }), reactions));
			Assert.True(ADataEvents.React(new ADataEvent(null, 2, "STIMULUS", new string[] { "O1" }), reactions));
			Assert.False(ADataEvents.React(new ADataEvent(null, 3, "OTHER", new string[] { "C3" }), reactions));
			Assert.Equal(1, onC3.Performed);
			Assert.Equal(1, fallback.Performed);
			Assert.Equal(0, off.Performed);
		}

		// ---------- text export ----------

		[Fact]
		public void TextWriter_WritesDataInfoAndEventsThatReadBack()
		{
			// A fresh folder per run keeps the exported files apart from other runs.
			string dir = Path.Combine(Path.GetTempPath(), "fenrelin-" + Guid.NewGuid().ToString("N"));
			ADataBuffer buffer = NewBuffer(1, 2);
			ADataTextWriter writer = new ADataTextWriter(buffer);
			writer.IncludeTime = ADataTextFormatInfo.IncludeTimeMode.ElapsedSeconds;
			// The writer is attached before AddData, so the scans pass through it as they are
			// added.
			buffer.Writer = writer;
			Assert.True(writer.Open(dir, FileMode.Create));
			buffer.AddData(new double[] { 1.5, -2, 0.25, 4 }, 2, 0);
			buffer.Events.AddEvent(new ADataEvent(buffer, 1, "Note", new string[] { "Ch1" }, "test", "eyes open"));
			writer.Close();

			string[] lines = File.ReadAllLines(Path.Combine(dir, "exam.data"));
			Assert.Equal(2, lines.Length);
			// Scan 1 at 100 Hz is 0.01 s, written ahead of its channel values 0.25 and 4.
			Assert.Equal(new double[] { 0.01, 0.25, 4 }, Array.ConvertAll(lines[1].Split(','), c => double.Parse(c, NumberStyles.Float)));

			ADataTextFormatInfo info;
			using (StreamReader r = new StreamReader(Path.Combine(dir, "exam.info")))
				info = (ADataTextFormatInfo)new XmlSerializer(typeof(ADataTextFormatInfo)).Deserialize(r);
			Assert.Equal(2, info.NChan);
			Assert.Equal(ADataTextFormatInfo.IncludeTimeMode.ElapsedSeconds, info.IncludeTime);
			Assert.Equal("Ch1", info.ChannelInfos[1].Name);
			Assert.Equal(typeof(double), info.ChannelInfos[1].ElementType);
			Assert.NotNull(info.CreateWriter());

			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(dir, "exam.events"));
			// Events are written as Event elements under /Events/Events, with the text and channel
			// names as child elements.
			XmlNode ev = doc.SelectSingleNode("/Events/Events/Event");
			Assert.Equal("eyes open", ev["text"].InnerText);
			Assert.Equal("Ch1", ev["channels"].InnerText);
			Directory.Delete(dir, true);
		}
		// ---------- record and graph ----------

		/// <summary>Two channels at 100 Hz, 10 scans an epoch: Fp1 always 0.5, Fp2 always -0.5.</summary>
		class ConstantSource : ADataSource
		{
			/// <summary>
			/// Sets the rate, epoch length and channel list through the base class's fields, before
			/// the record reads them in SetupFromDataSource.
			/// </summary>
			public ConstantSource()
			{
				m_SampleRate = 100;
				m_ScansPerEpoch = 10;
				m_ChannelInfos.Add(new ADataChannelInfo("Fp1", 100, "uV", 1, typeof(double)));
				m_ChannelInfos.Add(new ADataChannelInfo("Fp2", 100, "uV", 1, typeof(double)));
			}
			public override object[] GetNextData()
			{
				// One epoch is 10 scans of 2 channels, interleaved into 20 values.
				object[] data = new object[20];
				for (int i = 0; i < 10; i++) { data[2 * i] = 0.5; data[2 * i + 1] = -0.5; }
				return data;
			}
		}

		class SinkProbe : ADataProcessor
		{
			public uint Scans;
			public override bool FeedData(object[] data, uint numberOfScans) { Scans += numberOfScans; return true; }
		}

		/// <summary>A one-second record shown on a 400x300 graph, stepped until its buffer is full.</summary>
		static ADataRecord RunRecord(ADataGraph graph, GraphViewMode mode, IDataSink sink)
		{
			// The buffer is 1 s long, which is 100 scans at 100 Hz; ten steps of one 10-scan epoch
			// fill it exactly.
			ADataRecord rec = new ADataRecord(null, "rec", 1);
			rec.DataSource = new ConstantSource();
			rec.Clock.StartDateTime = Start.AddMilliseconds(250);
			rec.SetupFromDataSource();
			if (sink != null) rec.AddSink(sink);
			graph.Size = new Size(400, 300);
			graph.Settings.ViewMode = mode;
			// The graph draws the record's buffer through a view of it.
			graph.ADataView = new ADataView(rec.Buffer);
			for (int i = 0; i < 10; i++) rec.Step();
			return rec;
		}

		/// <summary>Rows of column x in the data region that hold the colour.</summary>
		static int[] RowsOf(ADataGraph graph, int x, Color color)
		{
			ArrayList rows = new ArrayList();
			Rectangle r = graph.DataRegion.Rectangle;
			for (int y = r.Top; y < r.Bottom; y++)
				if (graph.Bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) rows.Add(y);
			return (int[])rows.ToArray(typeof(int));
		}

		[Fact]
		public void Record_StepRunsSourceDataIntoBufferSinksAndGraph()
		{
			using (ADataGraph graph = new ADataGraph())
			{
				SinkProbe sink = new SinkProbe();
				ADataRecord rec = RunRecord(graph, GraphViewMode.CombineChannels, sink);

				Assert.Equal(100UL, rec.Buffer.ExamScan);
				Assert.Equal(100u, sink.Scans);
				// AddSink gave the sink the record as its data source.
				Assert.Same(rec, sink.DataSource);
				int x = graph.DataRegion.Rectangle.Left + graph.DataRegion.Rectangle.Width / 2;
				// The first row in the middle column drawn in each channel's colour lies within
				// one pixel of where the combined scale puts 0.5 or -0.5.
				Assert.InRange(RowsOf(graph, x, graph.Channels[0].ChannelInfo.Color)[0], (int)graph.DataRegion.ValueToPixelCombined(0.5) - 1, (int)graph.DataRegion.ValueToPixelCombined(0.5) + 1);
				Assert.InRange(RowsOf(graph, x, graph.Channels[1].ChannelInfo.Color)[0], (int)graph.DataRegion.ValueToPixelCombined(-0.5) - 1, (int)graph.DataRegion.ValueToPixelCombined(-0.5) + 1);
			}
		}

		[Fact]
		public void Graph_ThresholdsShowOnlyInCombinedViewAndSeparateViewBandsChannels()
		{
			using (ADataGraph graph = new ADataGraph())
			{
				RunRecord(graph, GraphViewMode.CombineChannels, null);
				graph.Thresholds.AddItem(0.0, Color.Lime);
				graph.DrawData();
				int x = graph.DataRegion.Rectangle.Left + graph.DataRegion.Rectangle.Width / 2;
				Assert.NotEmpty(RowsOf(graph, x, Color.Lime));

				// Setting the view mode alone redraws the bitmap: the threshold line is gone with
				// no DrawData call in between.
				graph.Settings.ViewMode = GraphViewMode.SeparateChannels;
				Rectangle r = graph.DataRegion.Rectangle;
				Assert.Empty(RowsOf(graph, x, Color.Lime));
				// each channel has its own band: Fp1 in the upper half, Fp2 in the lower half
				Assert.All(RowsOf(graph, x, graph.Channels[0].ChannelInfo.Color), y => Assert.InRange(y, r.Top, r.Top + r.Height / 2));
				Assert.All(RowsOf(graph, x, graph.Channels[1].ChannelInfo.Color), y => Assert.InRange(y, r.Top + r.Height / 2, r.Bottom));
				Assert.NotEmpty(RowsOf(graph, x, graph.Channels[1].ChannelInfo.Color));
				// a channel scaled to zero still gets its axis
				graph.Channels[0].ChannelInfo.Scale.ScaleValue = 0;
				graph.DrawData();
			}
		}

		/// <summary>Hands a left-button mouse event to the graph as Windows Forms does.</summary>
		static void Mouse(ADataGraph graph, string handler, Point p)
		{
			// OnMouseDown, OnMouseMove and OnMouseUp are protected on Control, so they are reached
			// through reflection.
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
		}

		[Fact]
		public void Graph_DraggedThresholdTakesValueUnderMouseTruncatedToPrecision()
		{
			using (ADataGraph graph = new ADataGraph())
			{
				RunRecord(graph, GraphViewMode.CombineChannels, null);
				// Precision 1 keeps one decimal place.
				graph.Thresholds.AddItem(0.0, Color.Lime, 1);
				double changed = double.NaN;
				graph.ThresholdChanged += delegate(int index, double value) { changed = value; };
				DataRegion region = graph.DataRegion;
				int x = region.Rectangle.Left + 10;
				Point down = new Point(x, (int)region.ValueToPixelCombined(0.0));
				Point up = new Point(x, (int)region.ValueToPixelCombined(0.37));

				// The release point is off the threshold line, so only the press at 0.0 picks the
				// threshold.
				Assert.False(graph.Thresholds.Contain(up));
				Mouse(graph, "OnMouseDown", down);
				Mouse(graph, "OnMouseMove", up);
				Mouse(graph, "OnMouseUp", up);

				// The value under the release pixel is truncated to one decimal; a reading of
				// 0.3699 gives (int)3.699 / 10 = 0.3.
				double expected = (int)(region.PixelToValueCombined(up.Y) * 10) / 10.0;
				Assert.Equal(expected, changed);
				Assert.Equal(expected, graph.Thresholds[0].Value);
			}
		}

		[Fact]
		public void Graph_TimeAxisMarksTimeBreakInView()
		{
			using (ADataGraph graph = new ADataGraph())
			{
				ADataRecord rec = RunRecord(graph, GraphViewMode.CombineChannels, null);
				// Scan 50 is the middle of the 100-scan buffer, so the break falls at the middle
				// column. The blue mark there reaches the -0.9 row, and five pixels to the left
				// that row is not blue.
				rec.AddTimeBreak(50, rec.Clock.StartDateTime.AddSeconds(60));
				graph.DrawData();
				Rectangle r = graph.DataRegion.Rectangle;
				int p = r.Left + r.Width / 2;
				int y = (int)graph.DataRegion.ValueToPixelCombined(-0.9);
				Assert.Equal(Color.Blue.ToArgb(), graph.Bitmap.GetPixel(p, y).ToArgb());
				Assert.NotEqual(Color.Blue.ToArgb(), graph.Bitmap.GetPixel(p - 5, y).ToArgb());
			}
		}
	}
}
