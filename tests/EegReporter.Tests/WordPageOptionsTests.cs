/*
 * Exercises the report control's Word page archive, the abbreviations options editor and the
 * templates panel, with each test starting from Start and reaching private controls through Field.
 * Wait pumps messages while a busy flag holds. Background and Abbrevs look up the editors that the
 * tests change. The abbreviation tests check their results both in the History text expansion and
 * in the tblReplace table.
 */
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using EEGDatabase;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Options;
using EEGReportControl.Services;
using EEGReportControl.Tasks;
using WordReport;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// The report control's Word page archive and the question before closing, the options editors and the templates panel.
	/// </summary>
	public partial class ReportControlTests
	{
		static T Field<T>(object owner, string name)
		{
			// A wrong field name makes GetField return null, and the GetValue call then throws
			// NullReferenceException.
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		static void Wait(System.Func<bool> busy)
		{
			// Gives up after 100 polls of 50 ms, about five seconds, even if busy is still true;
			// the caller's asserts then see the unfinished state.
			for (int i = 0; i < 100 && busy(); i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
		}

		EditorBackgroundParams Background()
		{
			// Looked up on each call, so a test reads the parameters the background editor holds
			// at that moment.
			return (EditorBackgroundParams)((TaskEditorImpl)m_control.EegReport.TasksArray.EditorByType(typeof(EditorBackground), NodeType.Leaf, 1, false)).CurrentParams;
		}

		EditorAbbrevs Abbrevs()
		{
			return (EditorAbbrevs)m_control.OptionsArray.EditorByType(typeof(EditorAbbrevs), NodeType.Leaf);
		}

		[Fact]
		public void ArchiveOnTheWordPageKeepsTheReportAndOnlyALaterChangeAsksBeforeClosing()
		{
			Start();
			EditorIDParams p = FillIdentification();
			Assert.True(m_control.EegReport.StartTransactionEEG("E-17"));
			WbWordReportControl wordControl = new WbWordReportControl();
			m_form.Controls.Add(wordControl);
			WbWordReportEngine engine = m_control.EegReport.WordReportEngine;
			engine.WbWordReportControl = wordControl;
			m_control.EegReport.StartWordReportEngine(true);
			Assert.True(m_control.EegReport.LoadReportToWordReport());
			Wait(() => m_control.EegReport.IsLoading);
			// The page's Archive button.
			engine.Archive();
			Wait(() => m_control.EegReport.IsArchiving);

			// Once archived, the page's Archive button is disabled and the database holds E-17.
			Assert.False(wordControl.ArchiveButton.Enabled);
			Assert.True(m_reporter.ReportExistsInDatabase("E-17", false));
			// With nothing changed since archiving, the warning passes without the yes/no/cancel
			// question.
			Assert.True(m_control.ShowNonArchivedWarning(false));
			Assert.DoesNotContain("FormQuestionYesNoCancel", m_seen);

			// A later change to Location makes the report unarchived again, so the question is
			// shown.
			p.Location = "Ward 5";
			Assert.True(m_control.ShowNonArchivedWarning(false));
			Assert.Contains("FormQuestionYesNoCancel", m_seen);
		}

		[Fact]
		public void AbbreviationsAreSavedAndUnsavedEditsUndone()
		{
			Start();
			EditorAbbrevs abbrevs = Abbrevs();
			abbrevs.StartTransaction();
			DataTable table = abbrevs.DataSet.Tables["Abbrevs"];
			DataRow row = table.NewRow();
			row["OldString"] = "HA";
			row["NewString"] = "headache";
			table.Rows.Add(row);
			// The saved value is the baseline that Undo returns the row to.
			Assert.True(abbrevs.Save());

			row["NewString"] = "hemiplegic aura";
			abbrevs.Undo();
			Assert.Equal("headache", row["NewString"]);

			// Expand on the History text reads each saved row as abbreviation, then expansion.
			TextBox history = ((FormID)m_control.EegReport.EditorID.EditorForm).TextHistory;
			history.Text = "pt with HA";
			m_control.EegReport.EditorID.ExpandHistory(false);
			Assert.Equal("pt with headache", history.Text);
			abbrevs.ShutDownEditor();

			// Reading tblReplace confirms that Save wrote the row to the database, not only to the
			// DataSet.
			QueryImpl query = m_reporter.Database.NewQuery("SELECT NewString FROM tblReplace WHERE OldString='HA'");
			Assert.True(query.Open());
			Assert.Equal("headache", query.Field(0));
			query.Close();
		}

		[Fact]
		public void AnEmptyRowLeftByTheAbbreviationsGridExpandsNothing()
		{
			Start();
			EditorAbbrevs abbrevs = Abbrevs();
			abbrevs.ShowEditor();
			DataTable table = abbrevs.DataSet.Tables["Abbrevs"];
			table.Rows.Add("hx", "history of");
			// The cursor reaches the new-row position, where the page adds a row, and Save takes the focus from the grid,
			// which ends the row's edit: the row is kept empty.
			DataGrid grid = ((FormAbbrevs)abbrevs.EditorForm).DataGrid;
			// Row 1 is the new-row position after the one row. EndCurrentEdit ends the edit the
			// way focus leaving the grid does.
			grid.CurrentCell = new DataGridCell(1, 0);
			grid.BindingContext[grid.DataSource].EndCurrentEdit();
			Assert.True(abbrevs.Save());

			TextBox history = ((FormID)m_control.EegReport.EditorID.EditorForm).TextHistory;
			history.Text = "pt with hx seizures";
			m_control.EegReport.EditorID.ExpandHistory(false);
			// The empty row left in the table changes nothing, and hx still expands.
			Assert.Equal("pt with history of seizures", history.Text);
			abbrevs.ShutDownEditor();
		}

		[Fact]
		public void AfterADeleteTheAbbreviationsGridEditsTheRowItShows()
		{
			Start();
			EditorAbbrevs abbrevs = Abbrevs();
			abbrevs.ShowEditor();
			DataTable table = abbrevs.DataSet.Tables["Abbrevs"];
			foreach (string abbrev in new[] { "aa", "bb", "cc" })
				table.Rows.Add(abbrev, abbrev + " expanded");
			Assert.True(abbrevs.Save());
			// Left and opened again, the page reads the saved rows with their keys.
			abbrevs.StopTransaction();
			abbrevs.ShowEditor();
			table = abbrevs.DataSet.Tables["Abbrevs"];

			DataGrid grid = ((FormAbbrevs)abbrevs.EditorForm).DataGrid;
			// Row 1 (bb) is deleted. Moving to row 0 and back to row 1 must then put the edit on
			// cc, which now shows there, and the Proposed version on cc confirms it.
			grid.CurrentCell = new DataGridCell(1, 0);
			Field<MenuItem>(abbrevs.EditorForm, "menuItemDelete").PerformClick();
			grid.CurrentCell = new DataGridCell(0, 0);
			grid.CurrentCell = new DataGridCell(1, 0);
			Assert.True(table.Select("OldString = 'cc'")[0].HasVersion(DataRowVersion.Proposed));
			Assert.True(abbrevs.Save());
			abbrevs.ShutDownEditor();

			// Only aa and cc remain, and EOF after them shows nothing else was written.
			QueryImpl query = m_reporter.Database.NewQuery("SELECT OldString FROM tblReplace ORDER BY OldString");
			Assert.True(query.Open());
			Assert.Equal("aa", query.Field(0));
			query.NextRow();
			Assert.Equal("cc", query.Field(0));
			query.NextRow();
			Assert.True(query.EOF);
			query.Close();
		}

		[Fact]
		public void TemplateIsFilledFromTheReportUsedForItAndDeletedFromAnyLevel()
		{
			Start();
			TemplatesControl templates = m_control.TemplatesControl;
			TreeView tree = Field<TreeView>(templates, "treeView");
			TreeNode root = tree.Nodes[0];
			tree.SelectedNode = root;
			// The flag is set before the child is added, so the new template stores it; a non-null
			// Tag shows the child holds what was stored.
			Background().NoWakingEEG = true;
			Field<Button>(templates, "addChildButton").PerformClick();
			TreeNode child = root.Nodes[0];
			Assert.NotNull(child.Tag);

			// Cleared first, so Use Current on the child can only set it again from the template.
			Background().NoWakingEEG = false;
			tree.SelectedNode = child;
			Field<MenuItem>(templates, "menuItemUse_Current").PerformClick();
			Assert.True(Background().NoWakingEEG);

			// Delete acts on the selected child and leaves the root with no children.
			Field<MenuItem>(templates, "menuItemDelete").PerformClick();
			Assert.Empty(root.Nodes);
		}
	}
}
