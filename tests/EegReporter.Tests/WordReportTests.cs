/*
 * Drives WbWordReportEngine through a test client and a host form holding a WbWordReportControl.
 * The static constructor writes Word's registry keys once, before any test runs. Each instance
 * gets its own temporary folder, with Word's output and the client's export folders under it, and
 * Dispose stops Word, disposes the form and deletes the folder. Most tests start the engine, load
 * a copy of the template, then act through the ReportWordDocument or through toolbar clicks raised
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WordReport;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// The Word report page and engine (014) on the Word stand-in (stubs/WordHost).
	/// </summary>
	public class WordReportTests : IDisposable
	{
		/// <summary>
		/// The Guid in "N" format makes a folder name unique to each test instance, so tests never
		/// share files.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "WordReportTests." + Guid.NewGuid().ToString("N"));
		readonly Form m_form = new Form();
		readonly TestClient m_client = new TestClient();
		readonly WbWordReportEngine m_engine;
		/// <summary>
		/// Set only by the control's CloseReportClicked handler.
		/// </summary>
		bool m_backToForms;

		/// <summary>The client's part: it fills the report's bookmarks and takes the commands meant for it.</summary>
		class TestClient : IWbWordReportEngineClient
		{
			/// <summary>
			/// Keys are bookmark names; "findings" separates its paragraphs with \r, which reads
			/// back as \n.
			/// </summary>
			public Dictionary<string, string> Values = new Dictionary<string, string>
			{
				{ "name", "Doe, John" }, { "eegnumber", "E-17" }, { "reportdate", "01/02/2024" },
				{ "findings", "Alpha rhythm 10 Hz.\rNo epileptiform discharges." }, { "noPB_After_05", "FINDINGS:" },
			};
			/// <summary>
			/// Incremented by Archive and Generate, so a toolbar test can count how often each
			/// command reached the client.
			/// </summary>
			public int Archived, Generated;
			public bool FillGeneratedReportWordDocument(ReportWordDocument reportWordDocument)
			{
				// Every entry is written, whether or not the loaded document has that bookmark.
				foreach (KeyValuePair<string, string> value in Values)
					reportWordDocument.do_SetTextToBookmark(value.Key, value.Value);
				return true;
			}
			public void Archive(ReportWordDocument reportWordDocument) { Archived++; }
			public void Generate() { Generated++; }
			public string ExportFolder { get; set; }
			public string ExportFilename { get { return "Doe_John.doc"; } }
			public string ClientApplicationName { get { return "EEG Reporter"; } }
		}

		class SignalTask : QueuedThreadTask
		{
			/// <summary>
			/// Set by Execute, so the test thread can wait until the queue has run the task.
			/// </summary>
			public readonly ManualResetEvent Done = new ManualResetEvent(false);
			public override void Execute() { Done.Set(); }
		}

		static WordReportTests()
		{
			TestData.RegisterWord();
		}

		public WordReportTests()
		{
			Directory.CreateDirectory(m_dir);
			// Output() reads what Word writes here.
			Environment.SetEnvironmentVariable("WORDHOST_OUTPUT", PathOf("out"));
			m_client.ExportFolder = PathOf("export");
			m_engine = new WbWordReportEngine(m_client, m_form);
			WbWordReportControl control = new WbWordReportControl();
			// Lets a test see that "Back to Forms" raised the control's event.
			control.CloseReportClicked += (sender, e) => m_backToForms = true;
			m_form.Controls.Add(control);
			m_engine.WbWordReportControl = control;
		}

		public void Dispose()
		{
			// Word is stopped before the form holding its control is disposed; failures to delete
			// the folder are ignored.
			m_engine.StopWordApplication(false);
			m_form.Dispose();
			try { Directory.Delete(m_dir, true); } catch { }
		}

		string PathOf(string name) { return Path.Combine(m_dir, name); }

		/// <summary>
		/// Read through the engine each time, so it follows whichever document is loaded.
		/// </summary>
		ReportWordDocument Document { get { return m_engine.ReportWordDocument; } }

		/// <summary>The document inside the Word stand-in, as Word would show it.</summary>
		WordHost.WordDocument Word { get { return (WordHost.WordDocument)WordHost.ComObject.Unwrap(m_engine.WbWordReportControl.WinWordControl.WordDoc); } }

		/// <summary>A copy of the shipped template: loading it hands the file to the report, which deletes it when closed.</summary>
		string Template()
		{
			// A new name on each call lets a test load more than one copy.
			string template = PathOf(Guid.NewGuid().ToString("N") + ".doc");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EEGReport_Generic.dot"), template);
			return template;
		}

		void StartAndLoad()
		{
			m_engine.StartEngine(null, StartMSWordMode.Inline);
			m_engine.LoadReport(Template(), LoadReportMode.Editable);
		}

		string Bookmark(string name)
		{
			// When the bookmark is missing the ref value is left unchanged, so this returns null.
			string text = null;
			Document.GetTextFromBookmark(name, ref text);
			return text;
		}

		string[] Output(string pattern)
		{
			// Before Word has written anything the folder is absent, and an empty array is
			// returned.
			return Directory.Exists(PathOf("out")) ? Directory.GetFiles(PathOf("out"), pattern) : new string[0];
		}

		void Click(string text)
		{
			ToolBar toolBar = m_engine.WbWordReportControl.ToolBar;
			// First throws if no button has this text; OnButtonClick is protected, so it is called
			// by reflection to raise the toolbar's ButtonClick as a real click would.
			ToolBarButton button = toolBar.Buttons.Cast<ToolBarButton>().First(b => b.Text == text);
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		[Fact]
		public void EngineStartsAndStopsWord()
		{
			m_engine.StartEngine(null, StartMSWordMode.Inline);
			Assert.Equal("14.0", WbWordReportEngine.WordVersions);
			Assert.Equal("14.0", ReportWordApplication.WordVersionsStatic);
			// Right after start, before any load, the document is empty.
			Assert.True(Document.IsEmpty());

			m_engine.StopWordApplication(false);
			Assert.Null(m_engine.ReportWordApplication);
			Assert.Null(m_engine.WbWordReportControl.WinWordControl.WordApp);
		}

		[Fact]
		public void ReportFromTemplateHasItsBookmarksFilledAndReadBack()
		{
			bool loaded = false;
			// Subscribed before loading, since the event fires during the load.
			m_engine.ReportLoadedEvent += () => loaded = true;
			StartAndLoad();

			Assert.True(loaded);
			Assert.Equal("Doe, John", Bookmark("name"));
			Assert.Equal("E-17", Bookmark("eegnumber"));
			Assert.Equal("Alpha rhythm 10 Hz.\nNo epileptiform discharges.", Bookmark("findings"));
			// "conclusion" is not among the client's values, so it reads empty.
			Assert.Equal("", Bookmark("conclusion"));
			Assert.Contains("Patient: Doe, John", Word.Text);
			string absent = "kept";
			Document.GetTextFromBookmark("nosuchbookmark", ref absent);
			Assert.Equal("kept", absent);
		}

		[Fact]
		public void ReportIsSavedAsDocRtfAndHtm()
		{
			StartAndLoad();
			int exported = 0;
			// Subscribed after the load, so only the three exports below are counted.
			Document.Exported += () => exported++;

			// Each export writes its file, changed since the last one or not.
			foreach (string format in new[] { "doc", "rtf", "htm" })
				Document.Export(PathOf("report." + format), "*." + format);

			Assert.Equal(3, exported);
			Assert.True(File.Exists(PathOf("report.rtf")));
			Assert.True(File.Exists(PathOf("report.htm")));
			// The saved document opens again with its bookmarks.
			Document.do_LoadFromTemplate(PathOf("report.doc"), false);
			Assert.Equal("Doe, John", Bookmark("name"));
		}

		[Fact]
		public void ReportIsPrinted()
		{
			// Fails at once with a message when there is no valid default printer.
			Assert.True(new PrinterSettings().IsValid, "Printing needs a printer queue (README: start steps).");
			StartAndLoad();
			bool printed = false;
			Document.Printed += () => printed = true;

			Click("Print");

			Assert.True(printed);
			// Printing writes exactly one .txt file to the output folder.
			Assert.Single(Output("*.txt"));
		}

		[Fact]
		public void ToolbarCommandsOfTheWordPageReachTheirHandlers()
		{
			StartAndLoad();

			Click("Archive");
			Assert.Equal(1, m_client.Archived);

			// Export asks for the file; the dialog is cancelled once the date folder is made.
			using (TestData.AnswerDialogs(f => { if (f != m_form) f.DialogResult = DialogResult.Cancel; }))
				Click("Export");
			// Cancelling the file dialog still leaves exactly one new folder under the export
			// folder.
			Assert.Single(Directory.GetDirectories(PathOf("export")));

			Click("Email");
			// The mail file holds the name filled from the client's values.
			Assert.Contains("Doe, John", File.ReadAllText(Output("*.eml").Single()));

			// The button's pushed state is set before each click; the gridlines setting follows
			// it.
			m_engine.WbWordReportControl.GridlinesButton.Pushed = true;
			Click("Gridlines");
			Assert.True(Document.TableGridlines);
			m_engine.WbWordReportControl.GridlinesButton.Pushed = false;
			Click("Gridlines");
			Assert.False(Document.TableGridlines);

			// One changed bookmark gives exactly one revision in the compare.
			Document.do_SetTextToBookmark("conclusion", "Normal EEG.");
			Click("Compare");
			Assert.Equal(1, Word.Revisions.Count);
			// the compare copy Word holds open is deleted when the document closes
			string compareCopy = Document.Filename;
			Assert.True(File.Exists(compareCopy));
			Click("Accept Changes");
			Assert.Equal(0, Word.Revisions.Count);
			// Accepting all changes also disables the Accept button.
			Assert.False(m_engine.WbWordReportControl.AcceptButton.Enabled);

			Clipboard.SetText("Pasted line.");
			// The paste goes at the end, so EndsWith can find it.
			m_engine.MoveToEnd();
			Click("Paste");
			Assert.EndsWith("Pasted line.", Word.Text);
			Assert.True(m_engine.DocumentChanged);
			Assert.True(m_engine.ArchiveNeeded);

			Click("Spell check");
			// Undo after the spell check takes back the paste.
			Click("Undo");
			Assert.DoesNotContain("Pasted line.", Word.Text);

			Click("Generate");
			Assert.Equal(1, m_client.Generated);

			Click("Back to Forms");
			Assert.True(m_backToForms);
			Document.do_CloseDocument(false);
			Assert.False(File.Exists(compareCopy));
		}

		[Fact]
		public void ReportLoadsOnTheEnginesOwnThreadAndTheEngineStops()
		{
			// Reading Handle creates the form's window, which the engine's thread needs to get
			// back to the UI thread.
			IntPtr handle = m_form.Handle;
			bool loaded = false;
			m_engine.ReportLoadedEvent += () => loaded = true;
			m_engine.StartEngine(null, StartMSWordMode.OnNonUIThread);
			m_engine.LoadReport(Template(), LoadReportMode.OnNonUIThread);

			// The fill and the loaded event come back to the UI thread through the parent form.
			for (DateTime end = DateTime.Now.AddSeconds(20); !loaded && DateTime.Now < end; Thread.Sleep(20))
				Application.DoEvents();
			Assert.True(loaded);
			Assert.Equal("Doe, John", Bookmark("name"));

			// The first StopEngine call returns false and the second true; only then is the
			// application cleared.
			Assert.False(m_engine.StopEngine());
			Assert.True(m_engine.StopEngine());
			Assert.Null(m_engine.WbWordReportControl.WinWordControl.WordApp);
		}

		[Fact]
		public void EmptyTextLeavesASkipBookmarkAsItIsAndEveryCallCountsAsSet()
		{
			StartAndLoad();
			int set = 0;
			Document.TextToBookmarkSet += () => set++;

			// With Skip, empty text leaves the old date; with DoNone it empties the bookmark.
			Document.do_SetTextToBookmark("reportdate", "", BookmarkEmpty.Skip);
			Assert.Equal("01/02/2024", Bookmark("reportdate"));
			Document.do_SetTextToBookmark("reportdate", "", BookmarkEmpty.DoNone);
			Assert.Equal("", Bookmark("reportdate"));
			Document.do_SetTextToBookmark("nosuchbookmark", "text");
			// Three calls, one to a missing bookmark, raise the event three times.
			Assert.Equal(3, set);
		}

		[Fact]
		public void PageBreakGoesBeforeAHeadingThatEndsAPage()
		{
			// 49 paragraphs, then a heading as the page's 50th line, then its text.
			string file = PathOf("long.doc");
			// The RTF puts each heading between bookmark start and end marks, so the heading's
			// text is the bookmark's text.
			File.WriteAllText(file, "{\\rtf1\\ansi " + string.Concat(Enumerable.Repeat("Line\\par ", 49)) +
				"{\\*\\bkmkstart noPB_After_05}FINDINGS:{\\*\\bkmkend noPB_After_05}\\par Normal.\\par " +
				"{\\*\\bkmkstart noPB_After_04}CONCLUSION:{\\*\\bkmkend noPB_After_04}\\par Normal EEG.\\par }");
			m_engine.StartEngine(null, StartMSWordMode.Inline);
			Document.do_LoadFromTemplate(file, false);

			Document.InsertPageBreaks();

			string text = Word.Text;
			// One form feed, before FINDINGS only, and the bookmark still holds its heading
			// afterwards.
			Assert.Contains("Line\r\fFINDINGS:\rNormal.", text);
			Assert.Single(text.Where(c => c == '\f'));
			Assert.Equal("FINDINGS:", Bookmark("noPB_After_05"));
		}

		[Fact]
		public void ReportersWorkingThreadRunsItsTasksAfterWordStartsAbortingIt()
		{
			// The reporter's working thread (ThreadModels.Busy) is aborted before the Word engine starts.
			QueuedThreadClass workingThread = new QueuedThreadClass(ThreadModels.Busy, null);
			workingThread.CreateAndStartThread();
			// RETURN_ON_TIMEOUT returns without waiting for the thread to stop for good.
			workingThread.AbortThread(WaitForIdleEnum.RETURN_ON_TIMEOUT);

			SignalTask archive = new SignalTask();
			workingThread.AddTask(archive);
			// WaitOne returns false if the task has not run within ten seconds.
			Assert.True(archive.Done.WaitOne(10000));
		}
	}
}
