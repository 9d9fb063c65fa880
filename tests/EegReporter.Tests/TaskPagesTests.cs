/*
 * Checks that what is entered on a report's task pages and dialogs is written to the database and
 * read back. All tests in the "Report tasks" collection share one fixture, so they share its
 * reporter and database, but the constructor takes a new report for each test. Saving tests open a
 * transaction under a report number with StartTransactionEEG, save, and close it with
 * StopTransactionEEG before reading back. Jobs that may raise database message boxes run inside
 * AnsweringDatabaseErrors, so a modal box cannot stall the test.
 */
using System;
using System.Windows.Forms;
using EEGDatabase;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGReportControl.Tasks;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// What the user enters on the task pages and in the readers' dialogs, as it is kept in the
	/// database: a new report archived twice, an institution renamed.
	/// </summary>
	[Collection( "Report tasks" )]
	public class TaskPagesTests
	{
		/// <summary>
		/// Shared by every test in the collection; rows a test inserts stay visible to later tests.
		/// </summary>
		private readonly ReportTasksFixture m_Fixture;
		private readonly EegReport m_Report;

		public TaskPagesTests( ReportTasksFixture fixture )
		{
			m_Fixture = fixture;
			// xUnit builds the class once per test, so each test edits its own report.
			m_Report = fixture.NewReport();
		}

		/// <summary>Runs a job while a timer answers the database's error messages with OK.</summary>
		private static void AnsweringDatabaseErrors( Action run )
		{
			// The using disposes the timer once run returns, so answering stops with the job.
			using( TestData.AnswerDialogs( f =>
			{
				// Only modal forms with one of these two captions get OK; any other open form is
				// left alone.
				if( f.Modal && (f.Text == "Database" || f.Text == "EEG Reporter") )
					f.DialogResult = DialogResult.OK;
			} ) )
				run();
		}

		[Fact]
		public void ANewReportArchivedTwiceKeepsWhatWasChangedBetween()
		{
			EditorBackground background = (EditorBackground)m_Report.TasksArray.EditorByType( typeof(EditorBackground), NodeType.Leaf, 1, false );
			// Both saves run inside this one transaction, and the amplitude changes between them.
			m_Report.StartTransactionEEG( "N 2" );
			background.Params.Amplitude = "low amplitude";
			bool first = false, second = false;
			// A modal box pumps messages, so the timer's ticks still reach it and close it.
			AnsweringDatabaseErrors( () =>
			{
				first = m_Report.TasksArray.SaveEEG( "N 2" );
				background.Params.Amplitude = "high amplitude";
				second = m_Report.TasksArray.SaveEEG( "N 2" );
			} );
			m_Report.StopTransactionEEG();
			Assert.True( first );
			Assert.True( second );

			// A fresh transaction is opened and the data set is filled before the editors load.
			Assert.True( m_Report.StartTransactionEEG( "N 2" ) );
			Assert.True( m_Report.FillDataSetEEG() );
			// The editors are reset before loading, so the value checked at the end comes from
			// LoadEditorsFromDB and not from memory.
			m_Report.TasksArray.ResetEditors();
			Assert.True( m_Report.TasksArray.LoadEditorsFromDB( "N 2" ) );
			m_Report.StopTransactionEEG();
			Assert.Equal( "high amplitude", background.Params.Amplitude );
		}

		[Fact]
		public void TheReportsReadersAreReadBackWithTheirDegrees()
		{
			m_Report.StartTransactionEEG( "N 3" );
			CReadersAndInstitution readers = m_Report.EditorID.Params.ReadersAndInstitution;
			readers.FirstReader = new CReader( m_Fixture.Reporter, 1, "Emma", "Stone", "MD", "Neurologist", null );
			readers.SecondReader = new CReader( m_Fixture.Reporter, 2, "John", "Van Dyke", "MD", "Neurologist", null );
			Assert.True( m_Report.TasksArray.SaveEEG( "N 3" ) );
			m_Report.StopTransactionEEG();

			// This object belongs to no report, so its readers can only come from the archive row
			// under "N 3".
			CReadersAndInstitution loaded = new CReadersAndInstitution( m_Fixture.Reporter );
			Assert.True( loaded.LoadFromArchive( "N 3" ) );
			// FullNameLFDT, as asserted, is the last name, the first name and the degree separated
			// by commas, then the title on a new line.
			Assert.Equal( "Stone, Emma, MD\nNeurologist", loaded.FirstReader.FullNameLFDT );
			Assert.Equal( "Van Dyke", loaded.SecondReader.LastName );
			Assert.Equal( "John", loaded.SecondReader.FirstName );
		}

		[Fact]
		public void TheSleepPagesTraceAlternantIsTakenFromItsBox()
		{
			// No save or reload runs here, so checking the box alone must set the parameter.
			EditorSleep sleep = (EditorSleep)m_Report.TasksArray.EditorByType( typeof(EditorSleep), NodeType.Leaf, 1, false );
			((FormSleep)sleep.EditorForm).checkBoxTraceAlternant.Checked = true;
			Assert.True( sleep.Params.TraceAlternant );
		}

		[Fact]
		public void AReferringPhysicianSharingALastNameIsFoundByTheFirstName()
		{
			EEGReportControl.EegReporter reporter = m_Fixture.Reporter;
			foreach( string first in new string[] { "Jane", "John" } )
			{
				CPhysician stored = new CPhysician( reporter );
				// The key is fetched again on each pass, since the previous insert has taken the
				// last free one.
				stored.ID = reporter.Database.GetFirstUnusedID( "tblPhysicians", "PhysicianKey" );
				stored.FirstName = first;
				stored.LastName = "Smith";
				Assert.True( stored.DBInsert() );
			}
			// Two lookups by full name must give the same ID, and the count below shows they added
			// no third "Smith" row.
			int john = new CPhysician( reporter, "John Smith", "", false ).ID;
			Assert.Equal( john, new CPhysician( reporter, "John Smith", "", false ).ID );
			Assert.Equal( 2, reporter.TransactionPhysicians.SelectRecords( "LastName='Smith'" ) );
		}

		[Fact]
		public void PagesShownOneAfterAnotherAreAllClearedFromTheEditorPanel()
		{
			Panel panel = m_Report.EegReportControl.EditorPanel;
			// Two controls are added, so clearing must remove more than the first.
			panel.Controls.Add( new Label() );
			panel.Controls.Add( new Label() );
			Assert.True( m_Report.EegReportControl.ClearEditorPanel() );
			Assert.Empty( panel.Controls );
		}

		[Fact]
		public void AnInstitutionRenamedInItsDialogKeepsOneRowUnderTheNewName()
		{
			Assert.True( m_Fixture.Reporter.InstitutionsArray.Add( new CInstitution( m_Fixture.Reporter, "Old Clinic" ) ) );
			using( FormAddInstitution form = new FormAddInstitution( m_Report.EegReportControl ) )
			{
				// Show creates the form's controls; Find with true searches nested controls, and
				// [0] throws if the name is missing.
				form.Show();
				ListBox list = (ListBox)form.Controls.Find( "m_ListBoxExistingInstitutions", true )[0];
				list.SelectedIndex = list.FindStringExact( "Old Clinic" );
				form.Controls.Find( "m_TextBoxName", true )[0].Text = "New Clinic";
				((Button)form.Controls.Find( "m_ButtonUpdate", true )[0]).PerformClick();
			}

			// The pattern matches both the old and the new name, so a single "New Clinic" row
			// shows the row was renamed and no second row added.
			QueryImpl q = m_Fixture.Reporter.Database.NewQuery( "SELECT InstitutionName FROM tblInstitutions WHERE InstitutionName LIKE '%Clinic'" );
			Assert.True( q.Open() );
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			// Rows are read in order until EOF, taking the first column of each.
			for( ; !q.EOF; q.NextRow() )
				names.Add( q.Field( 0 ) );
			q.Close();
			Assert.Equal( new string[] { "New Clinic" }, names.ToArray() );
		}
	}
}
