/*
 * Tests drive the exporter form, the reporter's remoting feed, the top-level form dispatcher and
 * the report tab strip, each against a new temporary application data folder and database that the
 * constructor fills with three archived reports and the generic report template. Private members
 * of the programs are reached by reflection through Field and Call, by name, so a renamed member
 * fails only when the test runs. Modal dialogs raised during a step are answered by Answering,
 * which also gathers message box texts into m_messages for the asserts. Dispose closes what the
 * test started, then deletes the folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AccessEngine.OleDb;
using EEGReportControl;
using EEGReportControl.Controls;
using EegReporter_30;
using EegReporterRemotable;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>The programs share the application data folder, the dialogs and the remoting port of the test process.</summary>
	[CollectionDefinition("Programs", DisableParallelization = true)]
	public class ProgramsCollection
	{
	}

	/// <summary>
	/// The programs' jobs: ExportReports (009) listing and exporting archived reports, the reporter's remoting
	/// server (010) feeding a viewer's events to the report control, and the tab window's rules (007).
	/// </summary>
	[Collection("Programs")]
	public partial class ProgramTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own folder and database.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "ProgramTests." + Guid.NewGuid().ToString("N"));
		readonly string m_db;
		/// <summary>
		/// Message box texts gathered by Answering, in the order the boxes appeared.
		/// </summary>
		readonly System.Collections.Generic.List<object> m_messages = new System.Collections.Generic.List<object>();
		EEGReportControl.EegReporter m_reporter;
		Form m_form;

		static ProgramTests()
		{
			TestData.RegisterWord();
		}

		public ProgramTests()
		{
			m_db = TestData.NewAppData(m_dir);
			using (OleDbConnection c = new OleDbConnection("Data Source=" + m_db))
			{
				c.Open();
				// The listing tests place these rows by DateModified rather than DATE: A-1's DATE
				// lies a month before the range, yet A-1 is listed once From reaches its
				// DateModified day. B-2's DateModified, late in the evening, tests that the To day
				// counts up to its last minute.
				new OleDbCommand("INSERT INTO tblArchive (EEG, [DATE], LNAME, FNAME, NAME, ReferMD, Conclusion, DateModified) VALUES " +
					"('A-1', '2026-02-01 09:00:00', 'Doe', 'Jane', 'Doe, Jane', '', 'Abnormal record.', '2026-03-01 10:00:00'), " +
					"('B-2', '2026-03-04 09:00:00', 'Roe', 'Ann', 'Roe, Ann', '', 'Normal record.', '2026-03-05 23:30:00'), " +
					"('C-3', '2026-03-08 09:00:00', 'Poe', 'Ed', 'Poe, Ed', '', 'Normal record.', '2026-03-09 08:00:00')", c).ExecuteNonQuery();
				// The generic report template, as the reporter keeps it in the database.
				OleDbCommand template = new OleDbCommand("UPDATE tblDefaults SET ReportTemplate=@ReportTemplate", c);
				// The template file must sit next to the test assembly; ReadAllBytes throws if it
				// is missing.
				byte[] dot = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EEGReport_Generic.dot"));
				// The parameter is sized to the file's byte count, so the whole template is
				// stored.
				template.Parameters.Add("@ReportTemplate", OleDbType.Binary, dot.Length).Value = dot;
				template.ExecuteNonQuery();
			}
			// The options file names the database and the export folder.
			File.WriteAllText(Path.Combine(Application.UserAppDataPath, "EEGReporterOptions.xml"),
				"<EEGReporterSettings><DatabasePath>" + m_db + "</DatabasePath><ExportDirectory>" + Path.Combine(m_dir, "export") +
				"</ExportDirectory></EEGReporterSettings>");
		}

		/// <summary>
		/// CloseWord runs before the form is disposed, because it needs the live form and its
		/// reporter. A test that started only a reporter shuts that reporter down directly.
		/// </summary>
		public void Dispose()
		{
			// The exporter's closing: its reporter, then Word.
			if (m_form != null)
				Call(m_form.GetType(), m_form, "CloseWord", false);
			else if (m_reporter != null)
				m_reporter.ShutDown();
			if (m_form != null)
				m_form.Dispose();
			// A failed delete, for example a file still open, is ignored so that it does not hide
			// the test's own result.
			try { Directory.Delete(m_dir, true); } catch { }
		}

		/// <summary>Answers the dialogs as a user would: Yes to a question, No to the trial reminder, OK elsewhere.</summary>
		void Answering(Action run)
		{
			using (TestData.AnswerDialogs(f =>
			{
				// Only unanswered modal forms are handled, so each dialog gets one answer and its
				// text is recorded once.
				if (f.Modal && f.DialogResult == DialogResult.None)
				{
					// A message box keeps its text and buttons to itself.
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// Both fields are null on forms that are not message boxes; such forms get OK,
					// or No for the trial reminder.
					FieldInfo buttons = f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text != null)
						m_messages.Add(text.GetValue(f));
					bool question = buttons != null && (MessageBoxButtons)buttons.GetValue(f) == MessageBoxButtons.YesNo;
					// The trial reminder check comes first, so that form is answered No whatever
					// its buttons.
					f.DialogResult = f is EegAnalyzersB.FormTrialMore ? DialogResult.No : question ? DialogResult.Yes : DialogResult.OK;
				}
			}))
				run();
		}

		/// <summary>The reporter as a program's Main makes it, past the licence check as a user passes it.</summary>
		EEGReportControl.EegReporter StartReporter(InitializeMode mode)
		{
			m_reporter = new EEGReportControl.EegReporter(mode, "3.0");
			// The splash opens before Initialize, as a program's Main does.
			m_reporter.OpenSplash(TFormSplashMode.Splash);
			bool started = false;
			Answering(() => started = m_reporter.Initialize());
			Assert.True(started);
			return m_reporter;
		}

		static object Field(object o, string name)
		{
			// GetField with these flags finds only fields declared on the object's own type, not
			// private fields of a base class. A missing field yields null here, and GetValue then
			// throws NullReferenceException.
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		static object Call(Type type, object o, string name, params object[] args)
		{
			// GetMethod throws AmbiguousMatchException if the name is overloaded. A static method
			// is called with a null o.
			return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(o, args);
		}

		Form StartExporter()
		{
			// Type.GetType returns null if the ExportReports assembly cannot be loaded from the
			// test folder, and CreateInstance then throws. The reporter becomes the form's
			// constructor argument.
			Type formType = Type.GetType("ExportReports.ExportReportsForm, ExportReports");
			m_form = (Form)Activator.CreateInstance(formType, StartReporter(InitializeMode.Exporter));
			// Show raises the form's Load on its first showing.
			m_form.Show();
			return m_form;
		}

		static string[] Listed(Form exporter)
		{
			ArrayList names = new ArrayList();
			foreach (ListViewItem item in ((ListView)Field(exporter, "listView")).Items)
				names.Add(item.Text);
			// Sorted so the asserts do not depend on the list view's own order.
			names.Sort();
			return (string[])names.ToArray(typeof(string));
		}

		[Fact]
		public void ExporterListsTheReportsArchivedInTheDateRange()
		{
			Form exporter = StartExporter();
			// Today's reports only at start.
			Assert.Empty(Listed(exporter));

			DateTimePicker from = (DateTimePicker)Field(exporter, "m_DateTimePickerFrom");
			DateTimePicker to = (DateTimePicker)Field(exporter, "m_DateTimePickerTo");
			to.Value = new DateTime(2026, 3, 5);
			from.Value = new DateTime(2026, 3, 2);
			// The To day counts whole, up to its last minute.
			Assert.Equal(new[] { "B-2" }, Listed(exporter));

			from.Value = new DateTime(2026, 3, 1);
			Assert.Equal(new[] { "A-1", "B-2" }, Listed(exporter));
		}

		[Fact]
		public void ExporterWritesTheCheckedReportsIntoTheDatedFolder()
		{
			Form exporter = StartExporter();
			((DateTimePicker)Field(exporter, "m_DateTimePickerTo")).Value = new DateTime(2026, 3, 9);
			((DateTimePicker)Field(exporter, "m_DateTimePickerFrom")).Value = new DateTime(2026, 3, 1);
			foreach (ListViewItem item in ((ListView)Field(exporter, "listView")).Items)
				item.Checked = item.Text == "B-2";
			ComboBox type = (ComboBox)Field(exporter, "m_DocumentTypeComboBox");
			// Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
			// handler is invoked by hand; index 1 is the choice the test expects to give an .rtf
			// file.
			type.SelectedIndex = 1;
			Call(exporter.GetType(), exporter, "m_DocumentTypeComboBox_SelectionChangeCommitted", type, EventArgs.Empty);

			Answering(() => ((Button)Field(exporter, "m_ExportButton")).PerformClick());

			// The dated folder is today's short date with slashes turned into underscores, so its
			// name follows the current culture.
			string folder = Path.Combine(Path.Combine(m_dir, "export"), DateTime.Now.ToShortDateString().Replace('/', '_'));
			string[] files = Directory.GetFiles(folder);
			Assert.Single(files);
			Assert.Equal(".rtf", Path.GetExtension(files[0]));
			string text = File.ReadAllText(files[0]);
			Assert.Contains("Roe, Ann", text);
			Assert.Contains("Normal record.", text);
		}

		[Fact]
		public void ExporterWithNothingCheckedSaysSoAndWritesNothing()
		{
			Form exporter = StartExporter();
			((DateTimePicker)Field(exporter, "m_DateTimePickerTo")).Value = new DateTime(2026, 3, 9);
			((DateTimePicker)Field(exporter, "m_DateTimePickerFrom")).Value = new DateTime(2026, 3, 1);
			foreach (ListViewItem item in ((ListView)Field(exporter, "listView")).Items)
				item.Checked = false;

			Answering(() => ((Button)Field(exporter, "m_ExportButton")).PerformClick());

			Assert.Contains((object)"No reports found for date range specified", m_messages);
			string folder = Path.Combine(Path.Combine(m_dir, "export"), DateTime.Now.ToShortDateString().Replace('/', '_'));
			// The export may not create the folder at all, or may leave it empty.
			Assert.True(!Directory.Exists(folder) || Directory.GetFiles(folder).Length == 0);

			// A folder of the user's typed in instead is left, with its subfolders, when the exporter closes.
			string own = Directory.CreateDirectory(Path.Combine(Path.Combine(m_dir, "own"), "sub")).Parent.FullName;
			TextBox output = (TextBox)Field(exporter, "m_OutputFolderTextBox");
			output.Text = own;
			// The KeyUp handler is invoked directly so the exporter takes up the typed folder.
			Call(exporter.GetType(), exporter, "m_OutputFolderTextBox_KeyUp", output, new KeyEventArgs(Keys.D));
			// What closing does first.
			Call(exporter.GetType(), exporter, "DeleteFolder");
			Assert.True(Directory.Exists(Path.Combine(own, "sub")));
		}

		[Fact]
		public void ExporterSortsReportDatesAsDates()
		{
			Type comparerType = Type.GetType("ExportReports.ExporterListViewItemComparer, ExportReports");
			// true lets CreateInstance use a non-public constructor.
			IComparer comparer = (IComparer)Activator.CreateInstance(comparerType, true);
			// Column 2 is the third subitem, the date. As strings, "12/01/2025" sorts after
			// "01/02/2026", so the first assert passes only if the dates are compared as dates.
			comparerType.GetProperty("Column").SetValue(comparer, 2);
			ListViewItem december = new ListViewItem(new[] { "A", "Doe", "12/01/2025" });
			ListViewItem january = new ListViewItem(new[] { "B", "Roe", "01/02/2026" });
			Assert.True(comparer.Compare(december, january) < 0);
			// With Order -1 the same pair compares the other way.
			comparerType.GetProperty("Order").SetValue(comparer, -1);
			Assert.True(comparer.Compare(december, january) > 0);
		}

		[Fact]
		public void ViewerFeedReachesTheReportControlUntilTheReporterGoes()
		{
			EEGReportControl.EegReporter reporter = StartReporter(InitializeMode.Reporter);
			EegReportControl control = new EegReportControl();
			control.EegReporter = reporter;
			// The reporter's start joins the remoting server to its report control.
			Call(Type.GetType("EegReporterApp.EegReporterApp, EegReporterApp"), null, "StartRemoting", control);
			EegReporterRemote remote = (EegReporterRemote)Activator.GetObject(typeof(EegReporterRemote), "http://127.0.0.1:8989/EegReporterRemote.rem");

			// FeedEvent returns true when the event reached the report control.
			Assert.True(remote.FeedEvent("AttachEegAppLink:Insight"));
			Assert.Equal("Insight", reporter.Options.EegAppLinks.AttachedEegAppLinkName);
			Assert.Equal("Insight", reporter.Options.EegAppLinks.CurrentEegAppLink.LinkName);
			Assert.True(remote.FeedEvent("DetachEegAppLink"));
			Assert.Null(reporter.Options.EegAppLinks.AttachedEegAppLinkName);

			// As the reporter's Main does when its window has closed.
			EegReporterRemote.SetFeedEvent(null);
			// With the feed cleared, the event is refused and the link stays detached.
			Assert.False(remote.FeedEvent("AttachEegAppLink:Insight"));
			Assert.Null(reporter.Options.EegAppLinks.AttachedEegAppLinkName);
		}

		[Fact]
		public void ClosingTheMainWindowHandsTheRoleToTheOldestOther()
		{
			ApplicationContext context = new ApplicationContext();
			// The first form added becomes the context's MainForm, and each later form's caption
			// gets its count appended, as the assert on the third form shows.
			PluginFormDispatcher dispatcher = new PluginFormDispatcher(context);
			Form first = new Form(), second = new Form(), third = new Form();
			try
			{
				foreach (Form f in new[] { first, second, third })
				{
					f.Text = "EEG Reporter";
					dispatcher.AddTopLevelForm(f);
					f.Show();
				}
				Assert.Same(first, context.MainForm);
				Assert.Equal("EEG Reporter - 3", third.Text);

				// Close disposes a form shown without a modal loop, so only the other two forms
				// are disposed in finally.
				first.Close();
				Assert.Same(second, context.MainForm);
				Assert.Equal(new Form[] { second, third }, dispatcher.TopLevelForms);
			}
			finally
			{
				second.Dispose();
				third.Dispose();
			}
		}

		[Fact]
		public void TabStripIgnoresTheReportUntilItIsEnabled()
		{
			EegReportTabControl tabs = new EegReportTabControl();
			int forms = 0, report = 0;
			tabs.FormsSelected += delegate { forms++; };
			tabs.ReportSelected += delegate { report++; };
			// OnMouseUp is protected on Control, so it is reached by reflection. The point (20,
			// 150) falls on the report tab and (20, 50) on the forms tab, as the counts below
			// show.
			MethodInfo mouseUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);

			// This click is ignored while ReportEnabled is false.
			mouseUp.Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 150, 0) });
			Assert.Equal(0, report);
			tabs.ReportEnabled = true;
			mouseUp.Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 150, 0) });
			mouseUp.Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 50, 0) });
			Assert.Equal(1, report);
			Assert.Equal(1, forms);
			tabs.Dispose();
		}
	}
}
