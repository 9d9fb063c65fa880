/*
 * Drives the reporter's main window as a user would. Each test builds the window with its Word
 * report engine started, then calls menu and toolbar handlers, many of them private ones reached
 * through reflection. It then checks the report source, the identification fields, the database
 * contents and the texts of the message boxes answered along the way. Jobs that open modal dialogs
 * run inside InDialogs, which answers message boxes itself and passes every other dialog to an
 * action the test supplies. StartWindow comes first in each test, and CloseWindow runs in each
 * finally, so the transaction, Word and the window are ended even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Tasks;
using EegReporter_30;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// The reporter's main window as its Main makes it, and the jobs of its File and Data Base menus and quick search.
	/// </summary>
	public partial class ProgramTests
	{
		/// <summary>
		/// Set by StartWindow and read by every helper and test after it.
		/// </summary>
		EegReportTabForm m_window;

		EegReportControl StartWindow()
		{
			// Builds the window around a reporter started in Reporter mode, and starts the Word
			// report engine before the window is shown.
			m_window = new EegReportTabForm(new PluginFormDispatcher(new ApplicationContext()), StartReporter(InitializeMode.Reporter));
			m_window.EegReportControl.EegReport.StartWordReportEngine(true);
			m_window.Show();
			return m_window.EegReportControl;
		}

		void CloseWindow()
		{
			// Ends any open report transaction before Word is stopped and the window disposed,
			// undoing what StartWindow set up.
			m_window.EegReportControl.EegReport.StopTransactionEEG();
			m_window.EegReportControl.EegReport.WordReportEngine.StopWordApplication(false);
			m_window.Dispose();
		}

		/// <summary>
		/// Depth-first search of the control tree: each child is tested before its own children, so
		/// the first match in Controls order wins. The parent itself is never tested, and null
		/// comes back when no descendant is a T.
		/// </summary>
		static T Shown<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? Shown<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Runs a job while its dialogs come: message boxes are answered Yes or OK, every other dialog goes
		/// to act once each time it is shown.</summary>
		void InDialogs(Action<Form> act, Action run)
		{
			List<Form> acting = new List<Form>();
			using (TestData.AnswerDialogs(f =>
			{
				// Non-modal forms such as the main window are skipped. So is a dialog already
				// handed to act, so a dialog that stays open over several 50 ms ticks is acted on
				// only once.
				if (!f.Modal || acting.Contains(f))
					return;
				// Forms with the private msgbox_buttons field are treated as message boxes; every
				// other modal form is one of the job's own dialogs.
				FieldInfo buttons = f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance);
				if (buttons != null)
				{
					// A box whose result is already set is on its way to closing; answering it
					// again would record its text twice.
					if (f.DialogResult == DialogResult.None)
					{
						m_messages.Add(Field(f, "msgbox_text"));
						// An OK-only box gets OK and any other button set gets Yes, so
						// confirmations such as the delete question go ahead.
						f.DialogResult = (MessageBoxButtons)buttons.GetValue(f) == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Yes;
					}
					return;
				}
				// Acted on out of the timer's tick, which stays free to answer what act opens.
				acting.Add(f);
				// The dialog leaves the acting list once it is hidden, and the handler then
				// removes itself, so a later showing of the same form is acted on again.
				EventHandler hidden = null;
				hidden = delegate { if (!f.Visible) { acting.Remove(f); f.VisibleChanged -= hidden; } };
				f.VisibleChanged += hidden;
				f.BeginInvoke((MethodInvoker)delegate { act(f); });
			}))
				run();
		}

		static void Click(Form dialog, string button)
		{
			((Button)Field(dialog, button)).PerformClick();
		}

		/// <summary>Presses a file dialog's Save or Open button on the name it shows.</summary>
		static void Accept(Control dialog)
		{
			// Clicks every button in the whole tree whose text is Save or Open once mnemonic
			// ampersands are removed, so "&Save" counts as Save.
			foreach (Control c in dialog.Controls)
			{
				if (c is Button && (c.Text.Replace("&", "") == "Save" || c.Text.Replace("&", "") == "Open"))
					((Button)c).PerformClick();
				else
					Accept(c);
			}
		}

		static void Check(ListView list, string name)
		{
			foreach (ListViewItem item in list.Items)
				item.Checked = item.Selected = item.SubItems[item.SubItems.Count - 1].Text == name || item.Text == name;
		}

		static string ExamFile()
		{
			// Walks up from the test binaries' folder to the first ancestor that holds the example
			// exam, and returns null when none does.
			for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "examples/ViewerExample/exam.edf")))
					return Path.Combine(d.FullName, "examples/ViewerExample/exam.edf");
			return null;
		}

		[Fact]
		public void FileMenuMakesImportsOpensClosesAndDeletesReports()
		{
			EegReportControl control = StartWindow();
			// Restored in finally, so a working-directory change made during the test does not
			// carry over.
			string cwd = Environment.CurrentDirectory;
			try
			{
				// The window opens on the startup screen, and New brings up the Identification form.
				Assert.NotNull(Shown<FormEmpty>(m_window));
				control.buttonNew_Click(null, EventArgs.Empty);
				Assert.Null(Shown<FormEmpty>(m_window));
				Assert.NotNull(Shown<FormID>(m_window));
				Assert.Equal(EegReportSourceType.New, control.EegReport.EegReportSource);

				// An exam file dropped on the window is imported through the exam-file readers.
				DataObject data = new DataObject(DataFormats.FileDrop, new string[] { ExamFile() });
				// The drop handler is private, so it is called through reflection with a file-drop
				// payload that holds the exam's path.
				Answering(() => Call(typeof(EegReportTabForm), m_window, "EegReportTabForm_DragDrop", m_window,
					new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All)));
				Assert.Equal(EegReportSourceType.Imported, control.EegReport.EegReportSource);
				Assert.Equal("exam", control.EegReport.EditorID.Params.EEGName);
				Assert.Equal("P-7", control.EegReport.EditorID.Params.MedRecord);
				DateTime examDate = control.EegReport.EditorID.Params.EEGDateTime;
				// The exam file lists a birth date and no age: the age is counted from the dates.
				EEGReportControl.Services.CAge age = new EEGReportControl.Services.CAge();
				age.CalcAge(new DateTime(1975, 3, 2));
				Assert.Equal(age.ToString(), control.EegReport.EditorID.Params.Age.ToString());
				// Polls at most 100 times at 50 ms, about five seconds, while the report still
				// loads. Pumping messages lets work posted to the window run before archiving.
				for (int i = 0; i < 100 && control.EegReport.IsLoading; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
				}
				// Archiving under the exam name stores the report in the database, so the Open
				// dialog below can list it.
				Assert.True(control.do_ArchiveEEGReport("exam"));

				Call(typeof(EegReportControl), control, "buttonClose_Click", null, EventArgs.Empty);
				Assert.NotNull(Shown<FormEmpty>(m_window));
				// Closing returns the window to the startup screen and empties the identification
				// fields.
				Assert.Equal("", control.EegReport.EditorID.Params.EEGName);

				// The Open dialog's list is narrowed to the exam and confirmed; the reloaded
				// report must keep the exam date read at import.
				InDialogs(f => { Check((ListView)Field(f, "listView"), "exam"); Click(f, "ButOk"); },
					() => control.buttonOpen_Click(null, EventArgs.Empty));
				Assert.Equal(EegReportSourceType.FromDB, control.EegReport.EegReportSource);
				Assert.Equal("exam", control.EegReport.EditorID.Params.EEGName);
				Assert.Equal(examDate, control.EegReport.EditorID.Params.EEGDateTime);

				Call(typeof(EegReportControl), control, "buttonClose_Click", null, EventArgs.Empty);
				// The delete dialog deletes the checked exam and is then closed. InDialogs answers
				// the confirmation box with Yes and records its text.
				InDialogs(f => { Check((ListView)Field(f, "m_ListViewExams"), "exam"); Click(f, "buttonDelete"); Click(f, "buttonClose"); },
					() => Call(typeof(EegReportControl), control, "buttonDelete_Click", null, EventArgs.Empty));
				Assert.Contains((object)"Do you realy want to delete 1 record(s) from database?", m_messages);
				Assert.False(m_reporter.ReportExistsInDatabase("exam", false));
				// Only the exam is removed; A-1, which this test never made, stays.
				Assert.True(m_reporter.ReportExistsInDatabase("A-1", false));
			}
			finally
			{
				Environment.CurrentDirectory = cwd;
				CloseWindow();
			}
		}

		static List<string> Listed(ListView list)
		{
			List<string> names = new List<string>();
			foreach (ListViewItem item in list.Items)
				names.Add(item.Text);
			names.Sort();
			return names;
		}

		[Fact]
		public void QuickSearchAndTheSearchDialogWithItsSavedQueriesFindReports()
		{
			EegReportControl control = StartWindow();
			try
			{
				control.buttonNew_Click(null, EventArgs.Empty);
				EditorIDParams p = control.EegReport.EditorID.Params;
				p.EEGName = "E-17";
				p.LastName = "Doe";
				p.FirstName = "John";
				p.EEGDateTime = new DateTime(2010, 3, 20);
				Assert.True(control.EegReport.StartTransactionEEG("E-17"));
				Assert.True(control.do_ArchiveEEGReport("E-17"));
				Call(typeof(EegReportControl), control, "buttonClose_Click", null, EventArgs.Empty);

				// Enter in the toolbar's EEG box, then in its patient box, opens the one report found.
				QuickSearchToolbar toolbar = (QuickSearchToolbar)Field(control, "m_quickSearchToolbar");
				// The partial number E-1 finds the one report, E-17, and Enter opens it at once;
				// the patient name shows as last name, comma, first name.
				toolbar.TextBoxEEG.Text = "E-1";
				Call(typeof(QuickSearchToolbar), toolbar, "TextEEG_KeyUp", toolbar.TextBoxEEG, new KeyEventArgs(Keys.Return));
				Assert.Equal(EegReportSourceType.FromDB, control.EegReport.EegReportSource);
				Assert.Equal("Doe, John", control.EegReport.EditorID.Params.PatientName);
				Call(typeof(EegReportControl), control, "buttonClose_Click", null, EventArgs.Empty);
				// The patient box is given first name then last name, the reverse of how the
				// opened report shows it.
				toolbar.TextBoxPatient.Text = "John Doe";
				Call(typeof(QuickSearchToolbar), toolbar, "TextPatient_KeyUp", toolbar.TextBoxPatient, new KeyEventArgs(Keys.Return));
				Assert.Equal("E-17", control.EegReport.EditorID.Params.EEGName);
				Call(typeof(EegReportControl), control, "buttonClose_Click", null, EventArgs.Empty);

				// An exam date finds the exams from that day on, whatever time the picker holds: more than one are
				// listed to choose from.
				List<string> listed = null;
				DateTimePicker date = (DateTimePicker)Field(toolbar, "DateTimeEEG");
				date.Select();
				// Picks 2026-03-04 at 14:00. E-17, dated 2010, is not listed, and the two reports
				// that are listed are B-2 and C-3.
				date.Value = new DateTime(2026, 3, 4, 14, 0, 0);
				// The listed names are read and sorted, then the dialog is cancelled so nothing
				// opens.
				InDialogs(f => { listed = Listed((ListView)Field(f, "listView")); Click(f, "ButCancel"); },
					() => Call(typeof(QuickSearchToolbar), toolbar, "DateTimeEEG_CloseUp", date, EventArgs.Empty));
				Assert.Equal(new List<string> { "B-2", "C-3" }, listed);

				// The search dialog keeps a query under a name and runs it; the next search lists it again, and a query
				// saved again under that name replaces it.
				List<string> saved = new List<string>();
				int searches = 0;
				// The search dialog is opened three times. In each of the first two, saving a
				// query opens FormBrowseSQL for its name, which the first branch fills and
				// confirms.
				InDialogs(f =>
				{
					if (f is FormBrowseSQL)
					{
						((TextBox)Field(f, "textBoxSQLName")).Text = "Does";
						Click(f, "buttonOK");
						return;
					}
					((TabControl)Field(f, "tabControl1")).SelectedTab = (TabPage)Field(f, "tabPageSQLArchive");
					foreach (object entry in ((ListBox)Field(f, "listBoxSQLArchive")).Items)
						saved.Add(((QueryArchiveEntry)entry).Name);
					// The first two openings save and run a query; the third only reads the saved
					// list. The two queries differ only in the spaces around =. The saved list is
					// read at each opening before anything is saved: empty at the first, "Does" at
					// the second and one "Does" at the third. This gives two entries, so the
					// second save replaced the first rather than adding to it.
					if (++searches < 3)
					{
						((TextBox)Field(f, "textBoxSQLArchive")).Text = "SELECT " + m_reporter.FormSelectEEG.GetGridFields() + " FROM tblArchive WHERE LNAME" + (searches == 1 ? "=" : " = ") + "'Doe'";
						Click(f, "buttonSaveSQL");
						Click(f, "buttonExecuteSQL");
						listed = Listed((ListView)Field(f, "listView"));
					}
					Click(f, "ButCancel");
				}, () =>
				{
					Call(typeof(EegReportControl), control, "menuItemDB_Search_Click", null, EventArgs.Empty);
					Call(typeof(EegReportControl), control, "menuItemDB_Search_Click", null, EventArgs.Empty);
					Call(typeof(EegReportControl), control, "menuItemDB_Search_Click", null, EventArgs.Empty);
				});
				// listed comes from the second search's run: both Doe reports, sorted.
				Assert.Equal(new List<string> { "A-1", "E-17" }, listed);
				Assert.Equal(new List<string> { "Does", "Does" }, saved);
			}
			finally
			{
				CloseWindow();
			}
		}

		[Fact]
		public void DataBaseMenuSelectsReplicatesSynchronizesRepairsAndReconnects()
		{
			EegReportControl control = StartWindow();
			try
			{
				string other = Path.Combine(m_dir, "other.mdb");
				File.Copy(m_db, other);
				// The Select dialog is given the copy's path and confirmed; the window title then
				// shows that path.
				InDialogs(f => { ((TextBox)Field(f, "textBoxFileName")).Text = other; Click(f, "buttonOK"); },
					() => Call(typeof(EegReportControl), control, "menuItemDB_Select_Click", null, EventArgs.Empty));
				Assert.Equal(other, m_reporter.Database.DBaseName);
				Assert.Contains(other, m_window.Text);

				// The save dialog proposes the full replica beside the database; the partial one takes the checked reports.
				string full = Path.Combine(m_dir, "Full replica of other.mdb");
				string partial = Path.Combine(m_dir, "Partial replica of other.mdb");
				// Accept presses Save on the proposed name, so the replica is written at the full
				// path built above.
				InDialogs(f => Accept(f),
					() => Call(typeof(EegReportControl), control, "menuItemDB_Replica_Full_Click", null, EventArgs.Empty));
				InDialogs(f => { Check((ListView)Field(f, "listViewReports"), "B-2"); Click(f, "buttonOk"); },
					() => Call(typeof(EegReportControl), control, "menuItemDB_Replica_Partial_Click", null, EventArgs.Empty));
				Assert.Contains((object)("Database has been replicated to '" + full + "' successfully."), m_messages);
				Assert.Contains((object)("Database has been replicated to '" + partial + "' successfully."), m_messages);

				((OpenFileDialog)Field(control, "openFileDialog1")).FileName = partial;
				InDialogs(f => Accept(f),
					() => Call(typeof(EegReportControl), control, "menuItemDB_Replica_Synchronize_Click", null, EventArgs.Empty));
				// The action does nothing: repair and reconnect open only message boxes, which are
				// answered and recorded.
				InDialogs(f => { }, () =>
				{
					Call(typeof(EegReportControl), control, "menuItemDB_Repair_Click", null, EventArgs.Empty);
					Call(typeof(EegReportControl), control, "menuItemDB_Reconnect_Click", null, EventArgs.Empty);
				});
				Assert.Contains((object)("Database has been synchronized with '" + partial + "' successfully."), m_messages);
				Assert.Contains((object)"Database has been repaired successfully.", m_messages);
				Assert.Contains((object)"Database has been reconnected successfully.", m_messages);
				// C-3 stays in the database after synchronizing with a replica made from only B-2.
				Assert.True(m_reporter.ReportExistsInDatabase("C-3", false));
			}
			finally
			{
				CloseWindow();
			}
		}
	}
}
