using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using AccessEngine.OleDb;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGReportControl.Tasks;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// A reporter started as the application starts it (licence check, options file, database made
	/// from EEGDatabase/schema/EEGReports.sql) and a report built on it as EegReportControl
	/// builds one, with its task editors and their forms.
	/// </summary>
	public class ReportTasksFixture : IDisposable
	{
		private readonly string m_Dir = Path.Combine( Path.GetTempPath(), "ReportTasksTests." + Guid.NewGuid().ToString( "N" ) );
		public readonly string DatabasePath;
		public readonly EEGReportControl.EegReporter Reporter;
		public readonly EegReport Report;

		public ReportTasksFixture()
		{
			// the user's application data folder (options file) is this fixture's own
			DatabasePath = TestData.NewAppData( m_Dir );
			using( OleDbConnection c = new OleDbConnection( "Data Source=" + DatabasePath ) )
			{
				c.Open();
				foreach( string item in new string[] { "intermittent:0", "frequent:0", "no:3" } )
					new OleDbCommand( "INSERT INTO tblCombo (FrmName, ComboName, Item, Badness) VALUES ('frmAlpha', 'cboAlphaAmount', '" +
						item.Split( ':' )[0] + "', " + item.Split( ':' )[1] + ")", c ).ExecuteNonQuery();
			}

			// the options file the reporter reads at startup points at the test database
			string options = Path.Combine( EegAnalyzersB.EegAnalyzer.GetApplicationDataDirectory(), "EEGReporterOptions.xml" );
			Directory.CreateDirectory( Path.GetDirectoryName( options ) );
			ReporterOptions written = new ReporterOptions();
			written.FileName = options;
			written.DBPath = DatabasePath;
			written.Save();

			Reporter = new EEGReportControl.EegReporter( InitializeMode.Reporter, "3.0" );
			bool started = false;
			AnsweringDialogs( () => started = Reporter.Initialize() );
			Assert.True( started );

			EegReportControl control = new EegReportControl();
			control.EegReporter = Reporter;
			Report = new EegReport( Reporter, control );
		}

		/// <summary>Answers the licence's trial notices (captioned with the product name) as a user
		/// who does not buy.</summary>
		private static void AnsweringDialogs( Action run )
		{
			using( TestData.AnswerDialogs( f =>
			{
				if( f.Modal && f.Text == "EEG Reporter" )
					f.DialogResult = DialogResult.No;
			} ) )
				run();
		}

		/// <summary>A new report, as EegReportControl.CreateNewReport and EegReport.ResetEegReport make one.</summary>
		public EegReport NewReport()
		{
			Report.TasksArray.ResetEditors();
			Report.DerivativesGenerator.Reset();
			Report.TasksArray.LoadEditorsFromNew();
			return Report;
		}

		public void Dispose()
		{
			Reporter.ShutDown();
			try { Directory.Delete( m_Dir, true ); } catch { }
		}
	}

	/// <summary>Forms, dialogs answered by timers and the application data folder are shared by the
	/// whole test process, so these tests run apart from the others.</summary>
	[CollectionDefinition( "Report tasks", DisableParallelization = true )]
	public class ReportTasksCollection : ICollectionFixture<ReportTasksFixture>
	{
	}

	/// <summary>
	/// The report text DerivativesGenerator makes from the task editors' params, the archive of the
	/// task params, and the rules of the task params combos and of their item list editor.
	/// </summary>
	[Collection( "Report tasks" )]
	public class ReportTasksTests
	{
		private readonly EegReport m_Report;

		public ReportTasksTests( ReportTasksFixture fixture )
		{
			m_Fixture = fixture;
			m_Report = fixture.NewReport();
		}

		private readonly ReportTasksFixture m_Fixture;

		private T Editor<T>( int sample ) where T : TaskEditorImpl
		{
			return (T)m_Report.TasksArray.EditorByType( typeof(T), NodeType.Leaf, sample, false );
		}

		private string Findings()
		{
			m_Report.DerivativesGenerator.GenerateFindings();
			return m_Report.DerivativesGenerator.Findings;
		}

		/// <summary>Picks an item of a combo as the user does, by committing a selection.</summary>
		private static void Pick( ControlTaskParamCombo control, string item )
		{
			TaskParamsComboBox combo = control.TPComboBox;
			combo.SelectedIndex = combo.Items.IndexOf( item );
			typeof(ComboBox).GetMethod( "OnSelectionChangeCommitted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance )
				.Invoke( combo, new object[] { EventArgs.Empty } );
		}

		private string[] ComboRows( string comboName )
		{
			EEGDatabase.QueryImpl q = m_Fixture.Reporter.Database.NewQuery( "SELECT Item, Badness FROM tblCombo WHERE ComboName='" + comboName + "' ORDER BY PrimaryKey" );
			Assert.True( q.Open() );
			System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>();
			for( ; !q.EOF; q.NextRow() )
				rows.Add( q.Field( 0 ) + ":" + q.Field( 1 ) );
			q.Close();
			return rows.ToArray();
		}

		[Fact]
		public void NewReportFindingsHoldTheDefaultBackgroundAlphaAndSpectrum()
		{
			Assert.Equal( "Background: Overall voltage was normal amplitude. The record showed symmetry. Background showed a continuous pattern.\r\n\r\n" +
				"Alpha Rhythm: An alpha rhythm of 8-10 per second at medium amplitude was seen over bilateral parietal-occipital regions.\r\n\r\n" +
				"Frequency Spectrum: A moderate amount of 15-25/sec beta activity was distributed diffusely, along with a small amount of 4-7/sec theta frequencies. The record comprised a negligible amount of 1-3/sec delta activity.\r\n\r\n" +
				"Sleep was not recorded.\r\n\r\n", Findings() );
		}

		[Fact]
		public void FilledTasksAddTheirParagraphs()
		{
			EditorSeizures first = Editor<EditorSeizures>( 1 );
			first.Params.Amount = "rare";
			first.Params.Character = "complex partial seizures";
			first.Params.Laterality = "left";
			first.Params.Location = "temporal";
			EditorSeizures second = Editor<EditorSeizures>( 2 );
			second.Params.Amount = "one";
			second.Params.Character = "";
			second.Params.Laterality = "";
			second.Params.Location = "";
			Editor<EditorSpectrum>( 1 ).Params.SpecialSlowForms = "FIRDA";
			Editor<EditorBackground>( 1 ).Params.NoWakingEEG = true;

			// a second sample counts only once More has shown it
			Assert.DoesNotContain( "second type", Findings() );
			second.Visible = true;
			string findings = Findings();

			Assert.StartsWith( "Background: No waking EEG was seen. Overall voltage was normal amplitude.", findings );
			Assert.Contains( "The record comprised a negligible amount of 1-3/sec delta activity. The record showed FIRDA.\r\n\r\n", findings );
			Assert.Contains( "\r\n\r\nSeizures: EEG Ictal (seizure) activity, presented as a rare amount of complex partial seizures in the region of left temporal zones." +
				" A second type of EEG ictal event occurred as one amount of seizure patterns.\r\n\r\n", findings );
		}

		[Fact]
		public void AmountNoPickedInTheAlphaFormResetsAndHidesTheOtherAlphaFindings()
		{
			EditorAlpha alpha = Editor<EditorAlpha>( 1 );
			alpha.Params.Frequency = "11-12";
			alpha.RefreshEditorForm();
			FormAlpha form = (FormAlpha)alpha.EditorForm;
			Pick( form.ControlAmount, "no" );

			Assert.Equal( "no", alpha.Params.Amount );
			Assert.Equal( "8-10", alpha.Params.Frequency );
			Assert.Equal( 3, alpha.Params.AmountParam.Badness );
			Assert.False( form.ControlFrequency.Visible );
			Assert.Contains( "Alpha Rhythm: No posterior basic rhythm was detected.\r\n\r\n", Findings() );

			alpha.Undo();
			Assert.Equal( "intermittent", alpha.Params.Amount );
			Assert.Equal( "11-12", alpha.Params.Frequency );
		}

		[Fact]
		public void TaskParamsArchivedUnderAnEegNameLoadBackAndUpdate()
		{
			m_Report.StartTransactionEEG( "E 17" );
			Editor<EditorAlpha>( 1 ).Params.Amount = "frequent";
			Editor<EditorSeizures>( 1 ).Params.Amount = "rare";
			Editor<EditorSeizures>( 1 ).Params.Location = "O'Brien's";
			Editor<EditorBackground>( 1 ).Params.NoWakingEEG = true;
			Assert.True( m_Report.TasksArray.SaveEEG( "E 17" ) );
			m_Report.StopTransactionEEG();

			Assert.True( m_Report.StartTransactionEEG( "E 17" ) );
			Assert.True( m_Report.FillDataSetEEG() );
			m_Report.TasksArray.ResetEditors();
			Assert.True( m_Report.TasksArray.LoadEditorsFromDB( "E 17" ) );
			Assert.Equal( "frequent", Editor<EditorAlpha>( 1 ).Params.Amount );
			Assert.Equal( "O'Brien's", Editor<EditorSeizures>( 1 ).Params.Location );
			Assert.True( Editor<EditorBackground>( 1 ).Params.NoWakingEEG );
			Assert.Equal( "moderate", Editor<EditorSpectrum>( 1 ).Params.Beta );

			Editor<EditorAlpha>( 1 ).Params.Amount = "no";
			Assert.True( m_Report.TasksArray.SaveEEG( "E 17" ) );
			m_Report.StopTransactionEEG();
			m_Report.StartTransactionEEG( "E 17" );
			m_Report.FillDataSetEEG();
			m_Report.TasksArray.LoadEditorsFromDB( "E 17" );
			m_Report.StopTransactionEEG();
			Assert.Equal( "no", Editor<EditorAlpha>( 1 ).Params.Amount );
		}

		/// <summary>Runs a job that opens the item list editor, edits the list there and closes it
		/// with the given button; the question about regenerating is answered No and listed.</summary>
		private static System.Collections.Generic.List<string> Editing( Action run, Action<DialogEditComboItems> edit, DialogResult button )
		{
			System.Collections.Generic.List<string> asked = new System.Collections.Generic.List<string>();
			using( TestData.AnswerDialogs( f =>
			{
				if( f is DialogEditComboItems && f.DialogResult == DialogResult.None )
				{
					edit( (DialogEditComboItems)f );
					f.DialogResult = button;
				}
				else if( f.Modal && f.Text == "Badness changed" && f.DialogResult == DialogResult.None )
				{
					asked.Add( f.Text );
					f.DialogResult = DialogResult.No;
				}
			} ) )
				run();
			return asked;
		}

		[Fact]
		public void ItemListEditedInTheDialogIsWrittenOnOkAndDroppedOnCancel()
		{
			TaskParamsComboBox combo = ((FormAlpha)Editor<EditorAlpha>( 1 ).EditorForm).ControlAmount.TPComboBox;

			Editing( () => combo.ShowDialogEditComboItems(), dialog =>
			{
				Assert.False( dialog.AddItem( "no", 0 ) );          // already in the list
				Assert.True( dialog.AddItem( "rare", 1 ) );
				Assert.True( dialog.DeleteItem( 1 ) );              // frequent
			}, DialogResult.Cancel );
			Assert.Equal( new string[] { "intermittent:0", "frequent:0", "no:3" }, ComboRows( "cboAlphaAmount" ) );
			Assert.Equal( new object[] { "intermittent", "frequent", "no" }, new System.Collections.ArrayList( combo.Items ).ToArray() );

			System.Collections.Generic.List<string> asked = Editing( () => combo.ShowDialogEditComboItems(), dialog =>
			{
				Assert.True( dialog.AddItem( "rare", 1 ) );
				Assert.True( dialog.DeleteItem( 1 ) );
				Assert.False( dialog.ChangeItem( 0, "rare", 2 ) );   // would name another item
				Assert.True( dialog.ChangeItem( 0, "intermittent", 2 ) );
			}, DialogResult.OK );

			Assert.Equal( new string[] { "intermittent:2", "no:3", "rare:1" }, ComboRows( "cboAlphaAmount" ) );
			Assert.Equal( new object[] { "intermittent", "no", "rare" }, new System.Collections.ArrayList( combo.Items ).ToArray() );
			// the current value's badness changed, so the user is asked to regenerate the report
			Assert.Equal( new string[] { "Badness changed" }, asked.ToArray() );
			Assert.Equal( 2, combo.TaskParam.Badness );
		}
	}
}
