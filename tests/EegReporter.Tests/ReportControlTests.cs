/*
 * Tests the 3.0 report control. Each test gets its own application data folder and database from
 * TestData.NewAppData. Start then brings up the reporter, answering its modal dialogs from a
 * timer, hosts the control in a form, installs the report template and creates a new report. The
 * tests cover report text written into Word bookmarks, conclusion badness, archiving and
 * reloading, readers' phrases, age arithmetic, reader and institution rows, and the options file.
 * Dispose stops the transaction and Word, shuts the reporter down and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AccessEngine.OleDb;
using EEGDatabase;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGReportControl.Tasks;
using WordReport;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>Its dialogs and the application data folder are the process's: nothing else runs beside it.</summary>
	[CollectionDefinition("Report control", DisableParallelization = true)]
	public class ReportControlCollection
	{
	}

	/// <summary>
	/// The 3.0 report control (006: Controls, Services, Options): the reporter started as the program starts it, the
	/// report text made from the forms, age, readers and institutions, and the options file.
	/// </summary>
	[Collection("Report control")]
	public partial class ReportControlTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder name.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "ReportControlTests." + Guid.NewGuid().ToString("N"));
		readonly string m_db;
		/// <summary>
		/// Records which dialogs were answered, so tests can check that a dialog appeared.
		/// </summary>
		readonly List<string> m_seen = new List<string>();
		EEGReportControl.EegReporter m_reporter;
		EegReportControl m_control;
		Form m_form;
		Timer m_timer;

		static ReportControlTests()
		{
			// Runs once for the class, before any test builds a reporter.
			TestData.RegisterWord();
		}

		public ReportControlTests()
		{
			// The options and the report template live in the user's application data folder: this test's own.
			m_db = TestData.NewAppData(m_dir);
		}

		public void Dispose()
		{
			// Each step is guarded because a test may fail before Start completes, and some tests
			// never call Start.
			if (m_timer != null)
				m_timer.Dispose();
			if (m_control != null && m_control.EegReport != null)
			{
				m_control.EegReport.StopTransactionEEG();
				if (m_control.EegReport.WordReportEngine != null)
					m_control.EegReport.WordReportEngine.StopWordApplication(false);
			}
			if (m_reporter != null)
				m_reporter.ShutDown();
			if (m_form != null)
				m_form.Dispose();
			// Deletion errors are swallowed so a locked file cannot fail the test.
			try { Directory.Delete(m_dir, true); } catch { }
		}

		/// <summary>Answers the reporter's dialogs as a user would, while the test runs: the database file in
		/// FormBrowse, No to buying in the trial reminder, OK to its messages.</summary>
		void AnswerDialogs()
		{
			// The timer stays in a field so Dispose can stop it after the test.
			m_timer = TestData.AnswerDialogs(f =>
			{
				if (f is FormBrowse)
				{
					m_seen.Add("FormBrowse " + ((FormBrowse)f).BrowseMode);
					((TextBox)f.Controls.Find("textBoxFileName", true)[0]).Text = m_db;
					((Button)f.Controls.Find("buttonOK", true)[0]).PerformClick();
				}
				else if (f.Modal && f.Text == "EEG Reporter")
				{
					m_seen.Add(f.GetType().Name);
					// The trial reminder gets No and every other dialog captioned "EEG Reporter"
					// gets OK.
					f.DialogResult = f is EegAnalyzersB.FormTrialMore ? DialogResult.No : DialogResult.OK;
				}
			});
		}

		/// <summary>The reporter and its control, started as the report application starts them, with a new report.</summary>
		void Start(Action beforeControl = null)
		{
			m_reporter = new EEGReportControl.EegReporter(InitializeMode.Reporter, "3.0");
			AnswerDialogs();
			Assert.True(m_reporter.Initialize());
			// Runs after Initialize and before the control is created, so readers and defaults set
			// here are present when the control initializes.
			if (beforeControl != null)
				beforeControl();
			m_form = new Form();
			m_form.Menu = new MainMenu();
			m_form.Menu.MenuItems.Add("EE&G Report").MenuItems.Add("&Exit");
			m_control = new EegReportControl();
			m_form.Controls.Add(m_control);
			m_control.EegReporter = m_reporter;
			Assert.True(m_control.Initialize());
			m_form.Show();
			// The installed report template.
			m_reporter.Options.RptPath = Path.Combine(Application.UserAppDataPath, "EEGReport_Generic.dot");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EEGReport_Generic.dot"), m_reporter.Options.RptPath, true);
			Assert.True(m_control.CreateNewReport());
		}

		EditorIDParams FillIdentification()
		{
			EditorIDParams p = m_control.EegReport.EditorID.Params;
			p.LastName = "Doe";
			p.FirstName = "John";
			p.EEGName = "E-17";
			p.DOB = new DateTime(2000, 1, 15);
			p.EEGDateTime = new DateTime(2010, 3, 20);
			return p;
		}

		string Bookmark(string name)
		{
			string text = null;
			m_control.EegReport.WordReportEngine.ReportWordDocument.GetTextFromBookmark(name, ref text);
			return text;
		}

		[Fact]
		public void ReportTextIsMadeFromTheFilledForms()
		{
			Start();
			Assert.Contains("FormBrowse DataBaseNotFound", m_seen);
			Assert.Equal(m_db, m_reporter.Options.DBPath);

			EditorIDParams p = FillIdentification();
			// With AgeTo set to Exam, the age runs from 2000-01-15 to the exam on 2010-03-20: 10
			// years 2 months 5 days, shown as "10 years".
			m_reporter.Options.AgeTo = TAgeTo.Exam;
			p.CalcAge();
			Assert.True(m_control.EegReport.GenerateDerivatives());

			WbWordReportControl wordControl = new WbWordReportControl();
			m_form.Controls.Add(wordControl);
			m_control.EegReport.WordReportEngine.WbWordReportControl = wordControl;
			m_control.EegReport.StartWordReportEngine(true);
			Assert.True(m_control.EegReport.LoadReportToWordReport());
			// Polls the Word load for at most 100 × 50 ms = 5 s.
			for (int i = 0; i < 100 && m_control.EegReport.IsLoading; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}

			Assert.Equal("Doe, John", Bookmark("name"));
			Assert.Equal("E-17", Bookmark("eegnumber"));
			Assert.Equal(new DateTime(2000, 1, 15).ToShortDateString(), Bookmark("dob"));
			Assert.Equal(new DateTime(2010, 3, 20).ToShortDateString(), Bookmark("testdate"));
			Assert.Equal("10 years", Bookmark("age"));
			Assert.StartsWith("Background:", Bookmark("findings"));
			Assert.Equal("FINDINGS:", Bookmark("noPB_After_05"));
			Assert.StartsWith("Normal record", Bookmark("conclusion"));
			// An empty section prints no heading.
			Assert.Equal("", Bookmark("noPB_After_03"));

			// Only what changed is written again.
			ReportWordDocument document = m_control.EegReport.WordReportEngine.ReportWordDocument;
			// Nothing changed since the last fill, so it writes nothing and returns false.
			Assert.False(m_control.EegReport.FillGeneratedReportWordDocument(document));
			p.LastName = "Roe";
			// With AgeTo set to Report, the age runs to the current date, so the expected text is
			// computed from DateTime.Now.
			m_reporter.Options.AgeTo = TAgeTo.Report;
			p.CalcAge();
			Assert.True(m_control.EegReport.FillGeneratedReportWordDocument(document));
			Assert.Equal("Roe, John", Bookmark("name"));
			CAge now = new CAge();
			now.CalcAge(p.DOB, DateTime.Now);
			Assert.Equal(now.Years + " years", Bookmark("age"));
		}

		[Fact]
		public void SpectrumSlowingWeighsHalfInARecordWithNoWakingEeg()
		{
			using (OleDbConnection c = new OleDbConnection("Data Source=" + m_db))
			{
				c.Open();
				// The row gives delta "small" a badness of 4 and is inserted before Start so the
				// reporter reads it.
				new OleDbCommand("INSERT INTO tblCombo (FrmName, ComboName, Item, Badness) VALUES ('frmSpectrum', 'cboSpectrumDelta', 'small', 4)", c).ExecuteNonQuery();
			}
			Start();
			TasksArray tasks = m_control.EegReport.TasksArray;
			((EditorSpectrum)tasks.EditorByType(typeof(EditorSpectrum), NodeType.Leaf, 1, false)).Params.Delta = "small";
			DerivativesGenerator generator = m_control.EegReport.DerivativesGenerator;
			Assert.True(generator.GenerateConclusion());
			int waking = generator.m_Badness;
			((EditorBackground)tasks.EditorByType(typeof(EditorBackground), NodeType.Leaf, 1, false)).Params.NoWakingEEG = true;
			Assert.True(generator.GenerateConclusion());
			// With no waking EEG the generated badness drops by 2, half of the 4 this delta row
			// carries.
			Assert.Equal(2, waking - generator.m_Badness);
		}

		[Fact]
		public void ArchivedReportOpensAgainFromTheDatabase()
		{
			Start();
			FillIdentification();
			Assert.True(m_control.EegReport.GenerateDerivatives());
			// Archiving happens inside a transaction opened on the EEG name.
			m_control.EegReport.StartTransactionEEG("E-17");
			Assert.True(m_control.do_ArchiveEEGReport("E-17"));
			m_control.EegReport.StopTransactionEEG();
			Assert.True(m_reporter.ReportExistsInDatabase("E-17", false));

			// The new report has an empty patient name, so the later name can only have come from
			// the database.
			Assert.True(m_control.CreateNewReport());
			Assert.Equal("", m_control.EegReport.EditorID.Params.PatientName);
			// Reloading needs this order: open the transaction, fill the data set, then load the
			// editors.
			Assert.True(m_control.EegReport.StartTransactionEEG("E-17"));
			Assert.True(m_control.EegReport.FillDataSetEEG());
			Assert.True(m_control.EegReport.TasksArray.LoadEditorsFromDB("E-17"));
			Assert.Equal("Doe, John", m_control.EegReport.EditorID.Params.PatientName);
			Assert.Equal(new DateTime(2000, 1, 15), m_control.EegReport.EditorID.Params.DOB);
			Assert.Equal(EegReportSourceType.FromDB, m_control.EegReport.EegReportSource);
		}

		[Fact]
		public void CustomPhraseIsKeptForTheReaderAndReadByTheReport()
		{
			Start(() =>
			{
				// Reader ID 1 is the reader whose row in tblPhrases is read back at the end.
				CReader reader = new CReader(m_reporter, 1, "Ann", "Lee", "MD", "Neurologist", null);
				Assert.True(m_reporter.ReadersArray.Add(reader));
				m_reporter.Defaults.FirstReader = reader;
			});
			EEGReportControl.Options.EditorPhrases phrases = (EEGReportControl.Options.EditorPhrases)
				m_control.OptionsArray.EditorByType(typeof(EEGReportControl.Options.EditorPhrases), NodeType.Leaf);
			Assert.Equal(1, phrases.SelectedReader.ID);
			int index = 0;
			// Finds the row of phrasePartial; the combo items use the same index.
			while (phrases.PhrasesMapTable.Rows[index]["PhraseName"].ToString() != "phrasePartial")
				index++;
			// A reader with no phrases yet has the defaults.
			Assert.Equal(phrases.PhrasesMapTable.Rows[index]["DefaultPhrase"].ToString(), phrases.GetPhrase("phrasePartial"));

			phrases.PhraseSelected(index);
			phrases.FormPhrases.TextBoxNew.Text = "Partial seizures are suspected";
			Assert.True(phrases.ApplyFormChanges());
			// A " *" suffix marks a phrase changed but not saved; Save removes it.
			phrases.UpdatePhrasesCaptions(-1);
			Assert.EndsWith(" *", (string)phrases.FormPhrases.ComboBoxPhrase.Items[index]);
			Assert.True(phrases.Save());
			Assert.False(((string)phrases.FormPhrases.ComboBoxPhrase.Items[index]).EndsWith(" *"));
			Assert.Equal("Partial seizures are suspected", phrases.GetPhrase("phrasePartial"));
			phrases.ShutDownEditor();

			QueryImpl query = m_reporter.Database.NewQuery("SELECT phrasePartial FROM tblPhrases WHERE ReaderNumber=1");
			Assert.True(query.Open());
			Assert.Equal("Partial seizures are suspected", query.Field(0));
			query.Close();
		}

		[Fact]
		public void AgeIsTakenFromDatesAndReadBackFromItsTextForms()
		{
			CAge age = new CAge();
			age.CalcAge(new DateTime(2000, 1, 15), new DateTime(2010, 3, 20));
			// From 2000-01-15 to 2010-03-20 is 10 years, 2 months and 5 days.
			Assert.Equal(new int[] { 10, 2, 5 }, new int[] { age.Years, age.Months, age.Days });
			Assert.Equal("10'2", age.ToString());
			Assert.Equal("10.2 years", age.DBString());
			Assert.Equal("10 years", age.ToSmartString());

			// The DB string carries only years and months, so the parsed age has 0 days.
			CAge back = new CAge(age.DBString());
			Assert.Equal(new int[] { 10, 2, 0 }, new int[] { back.Years, back.Months, back.Days });
			// The text form is years'months"days; under one year the smart string gives months.
			back = new CAge("0'4\"12");
			Assert.Equal(new int[] { 0, 4, 12 }, new int[] { back.Years, back.Months, back.Days });
			Assert.Equal("4 months", back.ToSmartString());
			back = new CAge("9 days");
			Assert.Equal(9, back.Days);

			// A birth date on or after the exam gives no age.
			age.CalcAge(new DateTime(2010, 3, 20), new DateTime(2010, 3, 20));
			Assert.True(age.IsZero());
			Assert.Equal("", age.ToSmartString());
		}

		[Fact]
		public void ReadersAndInstitutionsArraysKeepTheirDatabaseRows()
		{
			// No Initialize here: the database is opened directly and handed to the reporter.
			EEGReportControl.EegReporter reporter = new EEGReportControl.EegReporter(InitializeMode.Reporter, "3.0");
			DatabaseImpl database = new DatabaseImpl(m_db);
			Assert.True(database.OpenConnection());
			reporter.Database = database;
			try
			{
				ReadersArray readers = new ReadersArray(reporter);
				Assert.Empty(readers.List);
				// Added as IDs 2 and 1, the readers reload ordered by ID, so index 0 holds ID 1
				// and "Ann Lee" (ID 2) is at index 1.
				Assert.True(readers.Add(new CReader(reporter, 2, "Ann", "Lee", "MD", "Neurologist", null)));
				Assert.True(readers.Add(new CReader(reporter, 1, "Bob", "Kim", "PhD", "", null)));

				readers = new ReadersArray(reporter);
				Assert.Equal(2, readers.List.Count);
				Assert.Equal(1, readers[0].ID);
				Assert.Equal(1, readers.IndexByFullName("Ann Lee"));
				Assert.Equal(0, readers.IndexByID(1));
				// With IDs 1 and 2 taken the first free ID is 3; after removing ID 1 it is 1
				// again.
				Assert.Equal(3, readers.GetFirstUnusedID());
				Assert.True(readers.Remove(readers[0]));
				readers = new ReadersArray(reporter);
				Assert.Single(readers.List);
				Assert.Equal(1, readers.GetFirstUnusedID());

				InstitutionsArray institutions = new InstitutionsArray(reporter);
				Assert.True(institutions.Add(new CInstitution(reporter, "City Hospital", "1 Main St", "Springfield", "IL", "62701", "USA", "555-0100", "", "")));
				institutions = new InstitutionsArray(reporter);
				Assert.Equal(0, institutions.IndexByName("City Hospital"));
				Assert.Equal("Springfield", institutions["City Hospital"].City);
				// Edited and saved without a template of its own: the report falls back to the default one.
				institutions["City Hospital"].City = "Chicago";
				Assert.True(institutions["City Hospital"].DBUpdate());
				institutions = new InstitutionsArray(reporter);
				Assert.Equal("Chicago", institutions["City Hospital"].City);
				Assert.Null(institutions["City Hospital"].ReportTemplate);
				// Copied into a report's readers, as each report load does with the default one, it keeps its template.
				institutions["City Hospital"].ReportTemplate = new byte[] { 1, 2, 3 };
				CReadersAndInstitution defaults = new CReadersAndInstitution(reporter);
				defaults.Institution = institutions["City Hospital"];
				defaults.CopyTo(new CReadersAndInstitution(reporter));
				Assert.NotNull(institutions["City Hospital"].ReportTemplate);
				Assert.True(institutions.Remove(institutions["City Hospital"]));
				Assert.Empty(new InstitutionsArray(reporter).List);
			}
			finally
			{
				// The connection is closed even when an assertion fails.
				database.CloseConnection();
			}
		}

		[Fact]
		public void OptionsAreSavedToTheFileTheyWereLoadedFrom()
		{
			string file = Path.Combine(m_dir, "EEGReporterOptions.xml");
			ReporterOptions options = ReporterOptions.Load(file);
			options.DBPath = m_db;
			// Save writes to the file the options were loaded from, with no path given here.
			options.Save();

			Assert.Equal(m_db, ReporterOptions.Load(file).DBPath);
		}
	}
}
