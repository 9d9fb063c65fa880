/*
 * Lets the user search the EEG archive database, browse the matches in a sortable list and choose
 * reports to open, handing back the chosen EEG names through NewEEG and the chosen button through
 * DialogResult (OK for Open, Yes for Open in New Window). The three tabs build a SELECT string in
 * different ways: from the criteria fields (CreateQueryID), from one table, field, relation and
 * value (CreateQuerySQL), or from a statement saved in tblQueries. Every path ends in Initialize,
 * which can merge the string with the previous query, runs it through NewDataSet and fills the
 * list through RefreshListView. The methods share m_QueryString as the last query run, m_DataSet
 * as its rows and m_SQLColumnName as the name of the optional ninth list column that advanced
 * searches add. Column widths are kept as proportions in m_ColumnWidths and rescaled by
 * ResetColumnWidths whenever the list changes size or gains or loses that column.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using EEGReportControl.Services;
using EEGReportControl.Tasks;

namespace EEGReportControl.Controls
{
	/// <summary>
	/// Summary description for FormSelectEEG.
	/// </summary>
	public class FormSelectEEG : Form
	{
		/// <summary>
		/// Name of the archive table. CreateQuerySQL compares the chosen table with it to decide
		/// whether a join clause and an extra FROM entry are needed, and buttonSearchSQL_Click maps
		/// "Identification" to it.
		/// </summary>
		const string		c_tblID = "tblArchive";
        /// <summary>
        /// First item of the protocol combo. buttonSearch_Click turns it into an empty m_IDName,
        /// which CreateQueryID reads as "no protocol filter".
        /// </summary>
        const string ID_None = "(None)";

		/// <summary>
		/// Set by Initialize to the query actually run, merged or not. MergeQueryWith uses it as
		/// the base when searching in current results, and both SQL tabs display it.
		/// </summary>
		private string		m_QueryString = "";			// initial and current query strings

		private Panel		Panel1;
		private Panel		PanelButtons;
		private Button		ButOk;
		private Button		ButCancel;
		private Label		LabelRecNumber;
		private ListView	listView;
		private ColumnHeader columnHeaderEegName;
		private ColumnHeader columnHeaderExamDate;
		private ColumnHeader columnHeaderDOB;
		private ColumnHeader columnHeaderSex;
		private ColumnHeader columnHeaderMedRec;
		private ColumnHeader columnHeaderAccount;
		private ColumnHeader columnHeaderReportTime;
		private TabControl tabControl1;
		private TabPage tabPageIDSearch;
		private TabPage tabPageSQLSearch;
		private GroupBox groupBoxSearchCriteria;
		private TextBox TextAccount;
		private Label label11;
		private DateTimePicker DateTimePickerDOB;
		private ComboBox ComboBoxSex;
		private Label label8;
		private Label label10;
		private Button buttonSearch;
		private Label label6;
		private DateTimePicker DateTimePickerReportTo;
		private Label label9;
		private DateTimePicker DateTimePickerReportFrom;
		private Label label5;
		private DateTimePicker DateTimePickerExamTo;
		private Label Label7;
		private DateTimePicker DateTimePickerExamFrom;
		private ComboBox ComboBoxID;
		private TextBox TextMedRecord;
		private Label Label4;
		private Label Label3;
		private TextBox TextPatient;
		private Label Label2;
		private TextBox TextEEG;
		private Label Label1;
		private GroupBox groupBox1;
		private Label label21;
		private Label label22;
		private Label label23;
		private ComboBox comboBoxDomain;
		private Button buttonSearchSQL;
		private ComboBox comboBoxDomainSQL;
		private Label label15;
		private TextBox textBoxSQL;
		private Label label12;
		private ComboBox comboBoxFieldValue1;
		private ComboBox comboBoxRelation1;
		private ComboBox comboBoxFieldName;
		private ComboBox comboBoxTableName;
		private TabPage tabPageSQLArchive;
		private Label label14;
		private TextBox textBoxSQLArchive;
		private ListBox listBoxSQLArchive;
		private Button buttonExecuteSQL;
		private Label label16;
		private Button buttonSaveSQL;

		private System.ComponentModel.IContainer components;

		private ToolTip toolTip1;
		private EegReporter m_EegReporter;					// EEG Reporter pointer

		/// <summary>
		/// RefreshListView reads its first table by position: columns 0 to 7 follow the
		/// GetGridFields order, and column 8 is the optional extra field.
		/// </summary>
		private System.Data.DataSet m_DataSet = null;		// last queried DataSet

		/// <summary>
		/// Eight entries built by CreateColumnsDef. Index i must match list column i and the
		/// position that RefreshListView reads from each row.
		/// </summary>
		private EEGColumnDef[]	m_ColumnsDef = null;		// column's definitions

		/// <summary>
		/// Filled by OpenOrOpenNew from the selected items. RefreshListView uses element 0 to
		/// reselect that EEG after a new search.
		/// </summary>
		private string [] m_NewEEG = null;					// names of new EEG files to open

		// Column width calulation variables
		private int [] m_ColumnWidths = null;		        // array of initial (at the very moments source report window opened) column widths
		/// <summary>
		/// Layout of m_ColumnWidths: slot 0 holds the sum of the initial widths, slots 1 to
		/// m_ColumnCount hold each designer column, and the last slot holds the extra column's
		/// width, or 0 when it is absent. With the 8 designer columns the array has 10 slots, and
		/// slot 9 is the extra one.
		/// </summary>
		private int m_ColumnWidthsLen = 0;			// length of m_ColumnWidths[]  (= m_ColumnCount + 2)
		/// <summary>
		/// Number of designer columns, captured in the constructor before any extra column exists.
		/// RefreshListView compares listView.Columns.Count with it to know whether the extra column
		/// is present.
		/// </summary>
		private int m_ColumnCount = -1;

		// EEG SQL query data
        private string m_SQLColumnName = "";	    // column name given by tasks list or NameSQL in case of SQL query
		/// <summary>
		/// Search criteria copied from the ID tab by buttonSearch_Click and turned into a WHERE
		/// clause by CreateQueryID. An empty string skips a criterion; DateTime.MinValue for a From
		/// date or DOB, and DateTime.MaxValue for a To date, mark an unchecked picker.
		/// </summary>
		private string m_EEGName = "";
		private string m_PatientName = "";
		private string m_IDName = "";
		private string m_MedRecord = "";
		private DateTime m_EEGDateFrom  = System.DateTime.Today;
		private DateTime m_EEGDateTo    = System.DateTime.Today;
		private DateTime m_ReportDateFrom  = System.DateTime.Today;
		private DateTime m_ReportDateTo    = System.DateTime.Today;
		/// <summary>
		/// Chooses the ORDER BY that CreateQueryID appends; with byDate the results are ordered by
		/// DATE, then EEG.
		/// </summary>
		private TEEGSort m_SortBy = TEEGSort.byDate;
		private DateTime m_DOB    = System.DateTime.Today;
		private string m_Sex = "";
		private string m_Account = "";
        private System.Windows.Forms.Button ButOpenNew;

        private ColumnHeader columnHeaderPatientName;
		/// <summary>
		/// Rows of tblQueries (Name, SqlBody) as last loaded by RefreshSqlArchiveListBox.
		/// </summary>
		private DataSet m_QueriesDataSet = null;
        /// <summary>
        /// Enumerated as TaskEditorImpl items by comboBoxTableName_SelectionChangeCommitted to list
        /// the fields of the chosen form, so it has to be set before that combo changes.
        /// </summary>
        private EegReport m_EegReport;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eegReporter">Pointer to EEG Reporter</param>
		public FormSelectEEG(EegReporter eegReporter)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// enable sorting
            ListViewItemComparer comparer = new ListViewItemComparer();
			// The list starts sorted on column 1 (Exam Date) with Order -1. listView_ColumnClick
			// negates Order when the same column is clicked again and sets it to 1 for a different
			// column.
			comparer.Column = 1;
			comparer.Order = -1;
			listView.ListViewItemSorter = comparer;

			// store Reporter pointer
			m_EegReporter = eegReporter;

			// save initial number of columns
			m_ColumnCount = listView.Columns.Count;

			// create columns definition
			CreateColumnsDef();

			// allocate an array for width values of all columns (id + values + sum)
			m_ColumnWidthsLen = m_ColumnCount + 2;
			// One slot for the total, one per designer column, and one for the optional extra
			// column.
			m_ColumnWidths = new int[m_ColumnWidthsLen];

			// fill the array with initial width values of all columns
			int k=1;
			// With the designer widths 122, 93, 113, 85, 31, 90, 69 and 81, slot 0 ends as 684 and
			// slots 1 to 8 hold those values; slot 9 stays 0 until an extra column is added.
			m_ColumnWidths[0] = 0;
			foreach (ColumnHeader col in listView.Columns)
			{
				m_ColumnWidths[k] = col.Width;
				m_ColumnWidths[0] += col.Width;
				k+=1;
			}

			{
				// add all existing in database IDs to the combo box;
                EEGDatabase.QueryImpl query = m_EegReporter.Database.NewQuery();
				// If no query object can be made, or it fails to open, the constructor stops here,
				// leaving the protocol combo empty and the query archive list not loaded.
				if (query == null) return;
				query.Add("SELECT distinct tblArchive.ID");
				query.Add(" FROM tblArchive");
				query.Add(" ORDER BY tblArchive.ID");
				if (!query.Open()) return; 
				// The loop reads exactly RecordCount rows and calls NextRow after each, so
				// FieldByName sees the next record.
				int nCount = query.RecordCount;

				ComboBoxID.Items.Clear();
				ComboBoxID.Items.Add(ID_None);
				for(int i=0;i<nCount;++i)
				{
					string value=(string)(query.FieldByName("ID"));
					ComboBoxID.Items.Add(value);
					query.NextRow();
				}
				query.Close(); query = null;
				// Selecting index 0 shows "(None)", so a fresh ID search does not filter by
				// protocol.
				ComboBoxID.SelectedIndex = 0;

				// now fill the Queries Archive
				RefreshSqlArchiveListBox("");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Contained components are released only on an explicit Dispose call, not from the
			// finalizer path.
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSelectEEG));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.ButOpenNew = new System.Windows.Forms.Button();
            this.PanelButtons = new System.Windows.Forms.Panel();
            this.ButOk = new System.Windows.Forms.Button();
            this.ButCancel = new System.Windows.Forms.Button();
            this.LabelRecNumber = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderEegName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderExamDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPatientName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDOB = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSex = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMedRec = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAccount = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderReportTime = new System.Windows.Forms.ColumnHeader();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageIDSearch = new System.Windows.Forms.TabPage();
            this.groupBoxSearchCriteria = new System.Windows.Forms.GroupBox();
            this.comboBoxDomain = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.TextAccount = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.DateTimePickerDOB = new System.Windows.Forms.DateTimePicker();
            this.ComboBoxSex = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.DateTimePickerReportTo = new System.Windows.Forms.DateTimePicker();
            this.label9 = new System.Windows.Forms.Label();
            this.DateTimePickerReportFrom = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.DateTimePickerExamTo = new System.Windows.Forms.DateTimePicker();
            this.Label7 = new System.Windows.Forms.Label();
            this.DateTimePickerExamFrom = new System.Windows.Forms.DateTimePicker();
            this.ComboBoxID = new System.Windows.Forms.ComboBox();
            this.TextMedRecord = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.TextPatient = new System.Windows.Forms.TextBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.TextEEG = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.tabPageSQLSearch = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxSQL = new System.Windows.Forms.TextBox();
            this.comboBoxFieldValue1 = new System.Windows.Forms.ComboBox();
            this.comboBoxRelation1 = new System.Windows.Forms.ComboBox();
            this.comboBoxFieldName = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.comboBoxDomainSQL = new System.Windows.Forms.ComboBox();
            this.comboBoxTableName = new System.Windows.Forms.ComboBox();
            this.buttonSearchSQL = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.tabPageSQLArchive = new System.Windows.Forms.TabPage();
            this.buttonSaveSQL = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.listBoxSQLArchive = new System.Windows.Forms.ListBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxSQLArchive = new System.Windows.Forms.TextBox();
            this.buttonExecuteSQL = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Panel1.SuspendLayout();
            this.PanelButtons.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageIDSearch.SuspendLayout();
            this.groupBoxSearchCriteria.SuspendLayout();
            this.tabPageSQLSearch.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageSQLArchive.SuspendLayout();
            this.SuspendLayout();
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.ButOpenNew);
            this.Panel1.Controls.Add(this.PanelButtons);
            this.Panel1.Controls.Add(this.LabelRecNumber);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel1.Location = new System.Drawing.Point(0, 477);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(704, 32);
            this.Panel1.TabIndex = 4;
            // 
            // ButOpenNew
            // 
            this.ButOpenNew.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.ButOpenNew.Location = new System.Drawing.Point(288, 4);
            this.ButOpenNew.Name = "ButOpenNew";
            this.ButOpenNew.Size = new System.Drawing.Size(128, 24);
            this.ButOpenNew.TabIndex = 4;
            this.ButOpenNew.Text = "Open in New Window";
            this.ButOpenNew.Click += new System.EventHandler(this.ButOpenNew_Click);
            // 
            // PanelButtons
            // 
            this.PanelButtons.Controls.Add(this.ButOk);
            this.PanelButtons.Controls.Add(this.ButCancel);
            this.PanelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.PanelButtons.Location = new System.Drawing.Point(536, 0);
            this.PanelButtons.Name = "PanelButtons";
            this.PanelButtons.Size = new System.Drawing.Size(168, 32);
            this.PanelButtons.TabIndex = 3;
            // 
            // ButOk
            // 
            this.ButOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButOk.Location = new System.Drawing.Point(0, 4);
            this.ButOk.Name = "ButOk";
            this.ButOk.Size = new System.Drawing.Size(72, 24);
            this.ButOk.TabIndex = 13;
            this.ButOk.Text = "Open";
            this.ButOk.Click += new System.EventHandler(this.ButOk_Click);
            // 
            // ButCancel
            // 
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.Location = new System.Drawing.Point(80, 4);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(80, 24);
            this.ButCancel.TabIndex = 14;
            this.ButCancel.Text = "Close";
            // 
            // LabelRecNumber
            // 
            this.LabelRecNumber.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelRecNumber.Location = new System.Drawing.Point(6, 6);
            this.LabelRecNumber.Name = "LabelRecNumber";
            this.LabelRecNumber.Size = new System.Drawing.Size(160, 20);
            this.LabelRecNumber.TabIndex = 2;
            this.LabelRecNumber.Text = "Label1";
            this.LabelRecNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderEegName,
            this.columnHeaderExamDate,
            this.columnHeaderPatientName,
            this.columnHeaderDOB,
            this.columnHeaderSex,
            this.columnHeaderMedRec,
            this.columnHeaderAccount,
            this.columnHeaderReportTime});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(704, 253);
            this.listView.TabIndex = 0;
            this.toolTip1.SetToolTip(this.listView, "Click on column header to reorder");
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.Resize += new System.EventHandler(this.listView_Resize);
            this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.Enter += new System.EventHandler(this.listView_Enter);
            // 
            // columnHeaderEegName
            // 
            this.columnHeaderEegName.Text = "EEG Name";
            this.columnHeaderEegName.Width = 122;
            // 
            // columnHeaderExamDate
            // 
            this.columnHeaderExamDate.Text = "Exam Date";
            this.columnHeaderExamDate.Width = 93;
            // 
            // columnHeaderPatientName
            // 
            this.columnHeaderPatientName.Text = "Patient Name";
            this.columnHeaderPatientName.Width = 113;
            // 
            // columnHeaderDOB
            // 
            this.columnHeaderDOB.Text = "DOB";
            this.columnHeaderDOB.Width = 85;
            // 
            // columnHeaderSex
            // 
            this.columnHeaderSex.Text = "Sex";
            this.columnHeaderSex.Width = 31;
            // 
            // columnHeaderMedRec
            // 
            this.columnHeaderMedRec.Text = "Med Record";
            this.columnHeaderMedRec.Width = 90;
            // 
            // columnHeaderAccount
            // 
            this.columnHeaderAccount.Text = "Account";
            this.columnHeaderAccount.Width = 69;
            // 
            // columnHeaderReportTime
            // 
            this.columnHeaderReportTime.Text = "Report Time";
            this.columnHeaderReportTime.Width = 81;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageIDSearch);
            this.tabControl1.Controls.Add(this.tabPageSQLSearch);
            this.tabControl1.Controls.Add(this.tabPageSQLArchive);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabControl1.Location = new System.Drawing.Point(0, 253);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(704, 224);
            this.tabControl1.TabIndex = 5;
            this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageIDSearch
            // 
            this.tabPageIDSearch.Controls.Add(this.groupBoxSearchCriteria);
            this.tabPageIDSearch.Location = new System.Drawing.Point(4, 22);
            this.tabPageIDSearch.Name = "tabPageIDSearch";
            this.tabPageIDSearch.Size = new System.Drawing.Size(696, 198);
            this.tabPageIDSearch.TabIndex = 0;
            this.tabPageIDSearch.Text = "ID Search";
            // 
            // groupBoxSearchCriteria
            // 
            this.groupBoxSearchCriteria.Controls.Add(this.comboBoxDomain);
            this.groupBoxSearchCriteria.Controls.Add(this.label23);
            this.groupBoxSearchCriteria.Controls.Add(this.TextAccount);
            this.groupBoxSearchCriteria.Controls.Add(this.label11);
            this.groupBoxSearchCriteria.Controls.Add(this.DateTimePickerDOB);
            this.groupBoxSearchCriteria.Controls.Add(this.ComboBoxSex);
            this.groupBoxSearchCriteria.Controls.Add(this.label8);
            this.groupBoxSearchCriteria.Controls.Add(this.label10);
            this.groupBoxSearchCriteria.Controls.Add(this.buttonSearch);
            this.groupBoxSearchCriteria.Controls.Add(this.label6);
            this.groupBoxSearchCriteria.Controls.Add(this.DateTimePickerReportTo);
            this.groupBoxSearchCriteria.Controls.Add(this.label9);
            this.groupBoxSearchCriteria.Controls.Add(this.DateTimePickerReportFrom);
            this.groupBoxSearchCriteria.Controls.Add(this.label5);
            this.groupBoxSearchCriteria.Controls.Add(this.DateTimePickerExamTo);
            this.groupBoxSearchCriteria.Controls.Add(this.Label7);
            this.groupBoxSearchCriteria.Controls.Add(this.DateTimePickerExamFrom);
            this.groupBoxSearchCriteria.Controls.Add(this.ComboBoxID);
            this.groupBoxSearchCriteria.Controls.Add(this.TextMedRecord);
            this.groupBoxSearchCriteria.Controls.Add(this.Label4);
            this.groupBoxSearchCriteria.Controls.Add(this.Label3);
            this.groupBoxSearchCriteria.Controls.Add(this.TextPatient);
            this.groupBoxSearchCriteria.Controls.Add(this.Label2);
            this.groupBoxSearchCriteria.Controls.Add(this.TextEEG);
            this.groupBoxSearchCriteria.Controls.Add(this.Label1);
            this.groupBoxSearchCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSearchCriteria.Location = new System.Drawing.Point(0, 0);
            this.groupBoxSearchCriteria.Name = "groupBoxSearchCriteria";
            this.groupBoxSearchCriteria.Size = new System.Drawing.Size(696, 198);
            this.groupBoxSearchCriteria.TabIndex = 7;
            this.groupBoxSearchCriteria.TabStop = false;
            this.groupBoxSearchCriteria.Text = "Search criteria";
            // 
            // comboBoxDomain
            // 
            this.comboBoxDomain.Items.AddRange(new object[] {
            "whole database",
            "current results"});
            this.comboBoxDomain.Location = new System.Drawing.Point(376, 120);
            this.comboBoxDomain.Name = "comboBoxDomain";
            this.comboBoxDomain.Size = new System.Drawing.Size(136, 21);
            this.comboBoxDomain.TabIndex = 58;
            this.comboBoxDomain.Text = "whole database";
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(376, 104);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(128, 16);
            this.label23.TabIndex = 57;
            this.label23.Text = "Where to search:";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextAccount
            // 
            this.TextAccount.Location = new System.Drawing.Point(432, 72);
            this.TextAccount.Name = "TextAccount";
            this.TextAccount.Size = new System.Drawing.Size(224, 20);
            this.TextAccount.TabIndex = 7;
            this.TextAccount.Text = "";
            this.toolTip1.SetToolTip(this.TextAccount, "Enter first characters of the account here");
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(352, 72);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(72, 20);
            this.label11.TabIndex = 56;
            this.label11.Text = "Account:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DateTimePickerDOB
            // 
            this.DateTimePickerDOB.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimePickerDOB.Location = new System.Drawing.Point(104, 72);
            this.DateTimePickerDOB.Name = "DateTimePickerDOB";
            this.DateTimePickerDOB.ShowCheckBox = true;
            this.DateTimePickerDOB.Size = new System.Drawing.Size(104, 20);
            this.DateTimePickerDOB.TabIndex = 5;
            this.toolTip1.SetToolTip(this.DateTimePickerDOB, "Enter patient\'s DOB here");
            // 
            // ComboBoxSex
            // 
            this.ComboBoxSex.Items.AddRange(new object[] {
            "M",
            "F",
            "?"});
            this.ComboBoxSex.Location = new System.Drawing.Point(264, 72);
            this.ComboBoxSex.Name = "ComboBoxSex";
            this.ComboBoxSex.Size = new System.Drawing.Size(72, 21);
            this.ComboBoxSex.TabIndex = 6;
            this.toolTip1.SetToolTip(this.ComboBoxSex, "Enter patient\'s gender here");
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(216, 72);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 20);
            this.label8.TabIndex = 53;
            this.label8.Text = "Sex:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(16, 72);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(88, 20);
            this.label10.TabIndex = 51;
            this.label10.Text = "Patient DOB:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(520, 112);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(128, 40);
            this.buttonSearch.TabIndex = 12;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 136);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 20);
            this.label6.TabIndex = 49;
            this.label6.Text = "Report date from:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DateTimePickerReportTo
            // 
            this.DateTimePickerReportTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimePickerReportTo.Location = new System.Drawing.Point(248, 136);
            this.DateTimePickerReportTo.Name = "DateTimePickerReportTo";
            this.DateTimePickerReportTo.ShowCheckBox = true;
            this.DateTimePickerReportTo.Size = new System.Drawing.Size(104, 20);
            this.DateTimePickerReportTo.TabIndex = 11;
            this.toolTip1.SetToolTip(this.DateTimePickerReportTo, "Enter report date range here");
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(216, 136);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(24, 20);
            this.label9.TabIndex = 47;
            this.label9.Text = "to:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DateTimePickerReportFrom
            // 
            this.DateTimePickerReportFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimePickerReportFrom.Location = new System.Drawing.Point(104, 136);
            this.DateTimePickerReportFrom.Name = "DateTimePickerReportFrom";
            this.DateTimePickerReportFrom.ShowCheckBox = true;
            this.DateTimePickerReportFrom.Size = new System.Drawing.Size(104, 20);
            this.DateTimePickerReportFrom.TabIndex = 10;
            this.toolTip1.SetToolTip(this.DateTimePickerReportFrom, "Enter report date range here");
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 104);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 20);
            this.label5.TabIndex = 45;
            this.label5.Text = "Exam date from:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DateTimePickerExamTo
            // 
            this.DateTimePickerExamTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimePickerExamTo.Location = new System.Drawing.Point(248, 104);
            this.DateTimePickerExamTo.Name = "DateTimePickerExamTo";
            this.DateTimePickerExamTo.ShowCheckBox = true;
            this.DateTimePickerExamTo.Size = new System.Drawing.Size(104, 20);
            this.DateTimePickerExamTo.TabIndex = 9;
            this.toolTip1.SetToolTip(this.DateTimePickerExamTo, "Enter exam date range here");
            // 
            // Label7
            // 
            this.Label7.Location = new System.Drawing.Point(216, 104);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(24, 20);
            this.Label7.TabIndex = 41;
            this.Label7.Text = "to:";
            this.Label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DateTimePickerExamFrom
            // 
            this.DateTimePickerExamFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimePickerExamFrom.Location = new System.Drawing.Point(104, 104);
            this.DateTimePickerExamFrom.Name = "DateTimePickerExamFrom";
            this.DateTimePickerExamFrom.ShowCheckBox = true;
            this.DateTimePickerExamFrom.Size = new System.Drawing.Size(104, 20);
            this.DateTimePickerExamFrom.TabIndex = 8;
            this.toolTip1.SetToolTip(this.DateTimePickerExamFrom, "Enter exam date range here");
            // 
            // ComboBoxID
            // 
            this.ComboBoxID.Location = new System.Drawing.Point(432, 48);
            this.ComboBoxID.Name = "ComboBoxID";
            this.ComboBoxID.Size = new System.Drawing.Size(224, 21);
            this.ComboBoxID.TabIndex = 4;
            this.toolTip1.SetToolTip(this.ComboBoxID, "Enter first characters of protocol here");
            // 
            // TextMedRecord
            // 
            this.TextMedRecord.Location = new System.Drawing.Point(432, 24);
            this.TextMedRecord.Name = "TextMedRecord";
            this.TextMedRecord.Size = new System.Drawing.Size(224, 20);
            this.TextMedRecord.TabIndex = 2;
            this.TextMedRecord.Text = "";
            this.toolTip1.SetToolTip(this.TextMedRecord, "Enter first characters of medical record here");
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(352, 24);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(72, 20);
            this.Label4.TabIndex = 37;
            this.Label4.Text = "Med Record:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(368, 48);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(56, 20);
            this.Label3.TabIndex = 35;
            this.Label3.Text = "Protocol:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextPatient
            // 
            this.TextPatient.Location = new System.Drawing.Point(104, 48);
            this.TextPatient.Name = "TextPatient";
            this.TextPatient.Size = new System.Drawing.Size(232, 20);
            this.TextPatient.TabIndex = 3;
            this.TextPatient.Text = "";
            this.toolTip1.SetToolTip(this.TextPatient, "Enter some characters of patient name here. Use \'*\' as wildcards anywhere.");
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(24, 48);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(80, 20);
            this.Label2.TabIndex = 33;
            this.Label2.Text = "Patient Name:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TextEEG
            // 
            this.TextEEG.Location = new System.Drawing.Point(104, 24);
            this.TextEEG.Name = "TextEEG";
            this.TextEEG.Size = new System.Drawing.Size(232, 20);
            this.TextEEG.TabIndex = 1;
            this.TextEEG.Text = "";
            this.toolTip1.SetToolTip(this.TextEEG, "Enter first characters of EEG name here");
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(56, 24);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(48, 20);
            this.Label1.TabIndex = 31;
            this.Label1.Text = "EEG:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPageSQLSearch
            // 
            this.tabPageSQLSearch.Controls.Add(this.groupBox1);
            this.tabPageSQLSearch.Location = new System.Drawing.Point(4, 22);
            this.tabPageSQLSearch.Name = "tabPageSQLSearch";
            this.tabPageSQLSearch.Size = new System.Drawing.Size(696, 198);
            this.tabPageSQLSearch.TabIndex = 1;
            this.tabPageSQLSearch.Text = "Advanced Search";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.textBoxSQL);
            this.groupBox1.Controls.Add(this.comboBoxFieldValue1);
            this.groupBox1.Controls.Add(this.comboBoxRelation1);
            this.groupBox1.Controls.Add(this.comboBoxFieldName);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.comboBoxDomainSQL);
            this.groupBox1.Controls.Add(this.comboBoxTableName);
            this.groupBox1.Controls.Add(this.buttonSearchSQL);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.label22);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(696, 198);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Build query:";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(16, 72);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(240, 16);
            this.label12.TabIndex = 66;
            this.label12.Text = "SQL statement generated for this search:";
            // 
            // textBoxSQL
            // 
            this.textBoxSQL.AutoSize = false;
            this.textBoxSQL.BackColor = System.Drawing.Color.LightYellow;
            this.textBoxSQL.Location = new System.Drawing.Point(16, 88);
            this.textBoxSQL.Multiline = true;
            this.textBoxSQL.Name = "textBoxSQL";
            this.textBoxSQL.ReadOnly = true;
            this.textBoxSQL.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSQL.Size = new System.Drawing.Size(488, 72);
            this.textBoxSQL.TabIndex = 65;
            this.textBoxSQL.Text = "SELECT * FROM tblAlpha WHERE tblAlpha.AlphaLocation=\'temporal\';";
            // 
            // comboBoxFieldValue1
            // 
            this.comboBoxFieldValue1.Items.AddRange(new object[] {
            "ocipital",
            "parietal",
            "temporal"});
            this.comboBoxFieldValue1.Location = new System.Drawing.Point(432, 48);
            this.comboBoxFieldValue1.Name = "comboBoxFieldValue1";
            this.comboBoxFieldValue1.Size = new System.Drawing.Size(216, 21);
            this.comboBoxFieldValue1.TabIndex = 64;
            this.toolTip1.SetToolTip(this.comboBoxFieldValue1, "Select form field value here");
            // 
            // comboBoxRelation1
            // 
            this.comboBoxRelation1.Items.AddRange(new object[] {
            "equal to",
            "not equal to",
            "like",
            "not like"});
            this.comboBoxRelation1.Location = new System.Drawing.Point(336, 48);
            this.comboBoxRelation1.Name = "comboBoxRelation1";
            this.comboBoxRelation1.Size = new System.Drawing.Size(88, 21);
            this.comboBoxRelation1.TabIndex = 63;
            this.comboBoxRelation1.Text = "equal to";
            this.toolTip1.SetToolTip(this.comboBoxRelation1, "Select comparison operation here");
            // 
            // comboBoxFieldName
            // 
            this.comboBoxFieldName.Items.AddRange(new object[] {
            "Amplitude",
            "Amount",
            "Character",
            "Laterality",
            "Location"});
            this.comboBoxFieldName.Location = new System.Drawing.Point(504, 16);
            this.comboBoxFieldName.Name = "comboBoxFieldName";
            this.comboBoxFieldName.Size = new System.Drawing.Size(144, 21);
            this.comboBoxFieldName.TabIndex = 62;
            this.toolTip1.SetToolTip(this.comboBoxFieldName, "Select form field name here");
            this.comboBoxFieldName.SelectedIndexChanged += new System.EventHandler(this.comboBoxFieldName_SelectedIndexChanged);
            this.comboBoxFieldName.SelectionChangeCommitted += new System.EventHandler(this.comboBoxFieldName_SelectionChangeCommitted);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(280, 16);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(48, 20);
            this.label15.TabIndex = 61;
            this.label15.Text = "where";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxDomainSQL
            // 
            this.comboBoxDomainSQL.Items.AddRange(new object[] {
            "whole database",
            "current results"});
            this.comboBoxDomainSQL.Location = new System.Drawing.Point(136, 16);
            this.comboBoxDomainSQL.Name = "comboBoxDomainSQL";
            this.comboBoxDomainSQL.Size = new System.Drawing.Size(136, 21);
            this.comboBoxDomainSQL.TabIndex = 60;
            this.comboBoxDomainSQL.Text = "whole database";
            // 
            // comboBoxTableName
            // 
            this.comboBoxTableName.Items.AddRange(new object[] {
            "Identification",
            "Background",
            "Alpha",
            "Spectrum",
            "NormtorsaNornt1",
            "NormtorsaNornt2",
            "NormtorsaNornt3",
            "FocalSlow1",
            "FocalSlow2",
            "FocalSlow3",
            "Spikes1",
            "Spikes2",
            "Spikes3",
            "Seizures1",
            "Seizures2",
            "Seizures3",
            "Photic",
            "Hyperventilation",
            "Sleep"});
            this.comboBoxTableName.Location = new System.Drawing.Point(336, 16);
            this.comboBoxTableName.Name = "comboBoxTableName";
            this.comboBoxTableName.Size = new System.Drawing.Size(152, 21);
            this.comboBoxTableName.TabIndex = 6;
            this.toolTip1.SetToolTip(this.comboBoxTableName, "Select form name here");
            this.comboBoxTableName.SelectedIndexChanged += new System.EventHandler(this.comboBoxTableName_SelectedIndexChanged);
            this.comboBoxTableName.SelectionChangeCommitted += new System.EventHandler(this.comboBoxTableName_SelectionChangeCommitted);
            // 
            // buttonSearchSQL
            // 
            this.buttonSearchSQL.Location = new System.Drawing.Point(520, 104);
            this.buttonSearchSQL.Name = "buttonSearchSQL";
            this.buttonSearchSQL.Size = new System.Drawing.Size(128, 40);
            this.buttonSearchSQL.TabIndex = 12;
            this.buttonSearchSQL.Text = "Search";
            this.buttonSearchSQL.Click += new System.EventHandler(this.buttonSearchSQL_Click);
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(312, 48);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(16, 20);
            this.label21.TabIndex = 33;
            this.label21.Text = "is";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(8, 16);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(120, 20);
            this.label22.TabIndex = 31;
            this.label22.Text = "Select all reports from";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPageSQLArchive
            // 
            this.tabPageSQLArchive.Controls.Add(this.buttonSaveSQL);
            this.tabPageSQLArchive.Controls.Add(this.label16);
            this.tabPageSQLArchive.Controls.Add(this.listBoxSQLArchive);
            this.tabPageSQLArchive.Controls.Add(this.label14);
            this.tabPageSQLArchive.Controls.Add(this.textBoxSQLArchive);
            this.tabPageSQLArchive.Controls.Add(this.buttonExecuteSQL);
            this.tabPageSQLArchive.Location = new System.Drawing.Point(4, 22);
            this.tabPageSQLArchive.Name = "tabPageSQLArchive";
            this.tabPageSQLArchive.Size = new System.Drawing.Size(696, 198);
            this.tabPageSQLArchive.TabIndex = 2;
            this.tabPageSQLArchive.Text = "Query Archive";
            // 
            // buttonSaveSQL
            // 
            this.buttonSaveSQL.Location = new System.Drawing.Point(528, 40);
            this.buttonSaveSQL.Name = "buttonSaveSQL";
            this.buttonSaveSQL.Size = new System.Drawing.Size(128, 40);
            this.buttonSaveSQL.TabIndex = 72;
            this.buttonSaveSQL.Text = "Archive Query As ...";
            this.buttonSaveSQL.Click += new System.EventHandler(this.buttonSaveSQL_Click);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(16, 8);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(240, 16);
            this.label16.TabIndex = 71;
            this.label16.Text = "Archived queries:";
            // 
            // listBoxSQLArchive
            // 
            this.listBoxSQLArchive.Location = new System.Drawing.Point(16, 24);
            this.listBoxSQLArchive.Name = "listBoxSQLArchive";
            this.listBoxSQLArchive.Size = new System.Drawing.Size(488, 69);
            this.listBoxSQLArchive.Sorted = true;
            this.listBoxSQLArchive.TabIndex = 70;
            this.toolTip1.SetToolTip(this.listBoxSQLArchive, "Mouse: right click on item for more options; double click to execute item");
            this.listBoxSQLArchive.DoubleClick += new System.EventHandler(this.listBoxSQLArchive_DoubleClick);
            this.listBoxSQLArchive.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBoxSQLArchive_MouseUp);
            this.listBoxSQLArchive.SelectedIndexChanged += new System.EventHandler(this.listBoxSQLArchive_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(16, 104);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(240, 16);
            this.label14.TabIndex = 69;
            this.label14.Text = "SQL statement:";
            // 
            // textBoxSQLArchive
            // 
            this.textBoxSQLArchive.AutoSize = false;
            this.textBoxSQLArchive.BackColor = System.Drawing.Color.LightYellow;
            this.textBoxSQLArchive.Location = new System.Drawing.Point(16, 120);
            this.textBoxSQLArchive.Multiline = true;
            this.textBoxSQLArchive.Name = "textBoxSQLArchive";
            this.textBoxSQLArchive.ReadOnly = true;
            this.textBoxSQLArchive.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSQLArchive.Size = new System.Drawing.Size(488, 72);
            this.textBoxSQLArchive.TabIndex = 68;
            this.textBoxSQLArchive.Text = "";
            this.toolTip1.SetToolTip(this.textBoxSQLArchive, "This SQL statement generated automatically");
            // 
            // buttonExecuteSQL
            // 
            this.buttonExecuteSQL.Location = new System.Drawing.Point(528, 136);
            this.buttonExecuteSQL.Name = "buttonExecuteSQL";
            this.buttonExecuteSQL.Size = new System.Drawing.Size(128, 40);
            this.buttonExecuteSQL.TabIndex = 67;
            this.buttonExecuteSQL.Text = "Execute Query";
            this.buttonExecuteSQL.Click += new System.EventHandler(this.buttonExecuteSQL_Click);
            // 
            // FormSelectEEG
            // 
            this.AcceptButton = this.ButOk;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.ButCancel;
            this.ClientSize = new System.Drawing.Size(704, 509);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.Panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(712, 400);
            this.Name = "FormSelectEEG";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select EEG Report ...";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSelectEEG_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSelectEEG_Closing);
            this.Load += new System.EventHandler(this.FormSelectEEG_Load);
            this.Activated += new System.EventHandler(this.FormSelectEEG_Activated);
            this.Panel1.ResumeLayout(false);
            this.PanelButtons.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageIDSearch.ResumeLayout(false);
            this.groupBoxSearchCriteria.ResumeLayout(false);
            this.tabPageSQLSearch.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPageSQLArchive.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		// public properties
		// -----------------
		public string [] NewEEG
		{
			// Set by OpenOrOpenNew when the form closes through Open or Open in New Window, and
			// null when nothing was selected. A value set beforehand makes RefreshListView select
			// the EEG named in element 0.
			get
			{
				return m_NewEEG;
			}
			set
			{
				m_NewEEG = value;
			}
		}

		/// <summary>
		/// Write-only. The value is enumerated when the advanced tab lists the fields of a form, so
		/// it must be set before that tab's table combo changes.
		/// </summary>
		public EegReport EegReport
		{
			set
			{
				m_EegReport = value;
			}
		}

		// public methods
		// --------------

		/// <summary>
		/// Assign form's start parameters
		/// </summary>
		/// <param name="selectedTab">Index of the tab to select</param>
		/// <param name="domain">0 - search in whole database; 1 - search in current results</param>
		/// <param name="myQueryString">EEG Query SQL query string</param>
		/// <returns></returns>
		public string Initialize(int selectedTab, int domain, string myQueryString)
		{
			// Without a database the method returns "" and leaves the current query, data and list
			// untouched.
			if (m_EegReporter.Database == null)
				return "";
			
			// setup selected tab
			tabControl1.SelectedIndex = selectedTab;
			
			// if we dig in existing results view, combine the initial query and new one to make
			// a new query that digs in existing (not in whole) database and assign it to current
			// EEG Query; otherwise simply initialize the current EEG Query with the argument given
			if (domain == 1)
				m_QueryString = MergeQueryWith(myQueryString);
			else 
				m_QueryString = myQueryString;

			// A query the database rejects gives a null DataSet, which is handled like zero rows
			// below.
			m_DataSet = NewDataSet(m_QueryString);
			string newEEG;	// will contain parameters to open after query has been completed
			
			// On failure or no rows, m_QueryString already holds the new query while the list
			// still shows the previous rows, and the method returns null.
			if (m_DataSet == null || m_DataSet.Tables[0].Rows.Count == 0)
			{
				newEEG = "No records for this criteria";
				MessageBox.Show(newEEG, "Load EEG", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return null;
			}
			else
			{
				// if records found, reset exam date and report date search fields
				if (selectedTab == 0)
				{
					// After a successful ID search the date pickers are unchecked, so the next ID
					// search ignores dates unless the user checks them again.
					DateTimePickerExamFrom.Checked = false;
					DateTimePickerExamTo.Checked = false;
					DateTimePickerReportFrom.Checked = false;
					DateTimePickerReportTo.Checked = false;
					DateTimePickerDOB.Checked = false;
				}
			}
			
			int ncount = m_DataSet.Tables[0].Rows.Count;
			LabelRecNumber.Text = "Total number of records: " + ncount;

			// refresh the list
			RefreshListView();

			// return the only record or "" when more than one record found and "" when none found
			if (ncount == 1)		
			{
				// Column 0 is the EEG name when the query was built with GetGridFields. With
				// exactly one match the caller gets that name; with several it gets "".
				return (string)m_DataSet.Tables[0].Rows[0].ItemArray[0];
			}
			else if (ncount == 0)
			{
				return null;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Create a string with visible field names list in format required for sql SELECT ...
		/// making a list in order of displayed fields with field name = displayed column name
		/// and full path. All these fields are selected from 'tblArchive' table
		/// </summary>
		/// <returns></returns>
		public string GetGridFields()
		{
			string fields = "";
			int	i;
			
			// The count 8 matches m_ColumnsDef. The result reads
			// "tblArchive.EEG,tblArchive.[DATE],tblArchive.NAME,tblArchive.DOB,tblArchive.SEX,tblArchive.MEDREC,tblArchive.ACCOUNT,tblArchive.DateModified".
			for (i=0;i<8;++i)
			{
				if (i>0) fields += ",";
				EEGColumnDef def = (EEGColumnDef)m_ColumnsDef.GetValue(i);
				string id = def.m_ColumnID;
				id = (string.Compare(id, "DATE", true) == 0) ? "[DATE]" : id;	// DATE is SQL builtin fuction name, so we need to escape it, 'cause it's a name in tblArchive
				fields = fields + "tblArchive." + id;
			}
			return fields;
		}

		// private methods
		// ---------------

		/// <summary>
		/// Divide both arg queries by parts: SELECT, FROM, WHERE and ORDER; then merge these parts
		/// of first arg update them with parts of second arg and then merge first and updated - to
		/// create a resulting string; also remove identical parts (dots or comas)
		/// </summary>
		/// <param name="queryToMergeWith"></param>
		/// <returns></returns>
		private string MergeQueryWith(string queryToMergeWith)
		{
			string s = "";

			//		divide both current and new to merge with queries by parts
			string s1SqlSelect = "";
			string s1SqlFrom  = "";
			string s1SqlWhere = "";
			string s1SqlOrder = "";
			// Both the stored query and the new query are split into SELECT, FROM, WHERE and ORDER
			// parts by Decompose.
			Decompose(m_QueryString, ref s1SqlSelect, ref s1SqlFrom, ref s1SqlWhere, ref s1SqlOrder);
			string s2SqlSelect = "";
			string s2SqlFrom  = "";
			string s2SqlWhere = "";
			string s2SqlOrder = "";
			Decompose(queryToMergeWith, ref s2SqlSelect, ref s2SqlFrom, ref s2SqlWhere, ref s2SqlOrder);

			// merge if and update WHERE string
			//	 merge SQLSelects
			string s13SqlSelect = s2SqlSelect;
			//	 merge SQLFroms
			string sTemp = s1SqlFrom.IndexOf(',') != -1 ? s1SqlFrom.Substring(s1SqlFrom.IndexOf(',')) : "";
			// Only the text from the first comma of each FROM part is kept, that is, the tables
			// after the first one; the merged FROM always starts with tblArchive. For example,
			// "FROM tblArchive, tblAlpha" in both queries gives "FROM tblArchive, tblAlpha,
			// tblAlpha", which RemoveIdentical cuts back to "FROM tblArchive, tblAlpha".
			string sTemp2 = s2SqlFrom.IndexOf(',') != -1 ? s2SqlFrom.Substring(s2SqlFrom.IndexOf(',')) : "";
			string s13SqlFrom = "FROM tblArchive" + sTemp + sTemp2;
			s13SqlFrom = RemoveIdentical(s13SqlFrom, ",");
			//	 merge SQLWheres
			string s13SqlWhere = s2SqlWhere == "" ? s1SqlWhere : (s1SqlWhere != "" ? s1SqlWhere + " AND " : "WHERE ");
			// The new condition loses its leading "WHERE " so it can follow the AND; a new query
			// without a WHERE part keeps the old condition alone.
			string s2SqlWhereTemp = s2SqlWhere != "" ? s2SqlWhere.Remove(0, "WHERE ".Length) : "";
			// Example: old "WHERE EEG like 'A%'" and new "WHERE SEX like 'M%'" give "WHERE EEG
			// like 'A%' AND SEX like 'M%'". With no old WHERE, the prefix is "WHERE ", so the new
			// condition stands alone.
			s13SqlWhere = s13SqlWhere + s2SqlWhereTemp;
			// Drops any " AND"-separated condition that repeats an earlier one, such as the join
			// tblArchive.EEG=tblAlpha.EEG when both queries searched tblAlpha.
			s13SqlWhere = RemoveIdentical(s13SqlWhere, " AND");

			// The SELECT list comes from the new query only, and neither ORDER part is carried
			// over, so a merged query has no ORDER BY.
			s = s13SqlSelect.Trim() + " " + s13SqlFrom.Trim() + " " + s13SqlWhere.Trim();
			return s;
		}

		/// <summary>
		/// Remove identical parts from source string
		/// </summary>
		/// <param name="src">Source string</param>
		/// <param name="dlm">Identical part delimeter (ie. for all fields but first in list delimeter is comma)</param>
		/// <returns></returns>
		private string RemoveIdentical(string src, string dlm)
		{
			// Splits src, after its first space, into pieces that each end at dlm, and removes
			// later occurrences of dlm followed by an earlier piece. The leading word (FROM or
			// WHERE) is never itself compared.
			string	rv = src;

			int ndx = rv.IndexOf(" ");
			// With no space or no delimiter there is at most one piece, so nothing can repeat.
			if (ndx == -1) return rv;
			int ndy = rv.IndexOf(dlm, ndx);
			if (ndy == -1) return rv;
			string substr = rv.Substring(ndx, ndy - ndx);

			while (true)
			{
				int mdx;
				
				// search for any identical substr in source string and remove duplicates
				mdx = rv.IndexOf(dlm + substr, ndy);
				// Searching starts at ndy, the end of the current piece, so the piece itself stays
				// and only later copies are removed.
				while (mdx != -1)
				{
					// The delimiter and the piece go together. In "FROM tblArchive, tblAlpha,
					// tblAlpha" the piece " tblAlpha" finds ", tblAlpha" at index 25, and 10
					// characters are removed.
					rv = rv.Remove(mdx, substr.Length + dlm.Length);
					mdx = rv.IndexOf(dlm + substr, ndy);
				}

				// get next substring to compare further
				ndx = ndy + dlm.Length;
				// The loop ends when the next piece would start past the end or no further
				// delimiter follows. The last piece has no trailing delimiter, so it is only ever
				// removed as a copy and never used as the pattern.
				if (ndx >= rv.Length)
					break;
				ndy = rv.IndexOf(dlm, ndx);
				if (ndy == -1)
					break;

				substr = rv.Substring(ndx, ndy - ndx);
			}
			return rv;
		}

		/// <summary>
		/// Divide given parameter - query - by parts
		/// </summary>
		/// <param name="query">Query to decompose to parts</param>
		/// <param name="sqlSelect">SELECT part of the query</param>
		/// <param name="sqlFrom">FROM part of the query</param>
		/// <param name="sqlWhere">WHERE part of the query</param>
		/// <param name="sqlOrder">ORDER part of the query</param>
		private void Decompose(string query, ref string sqlSelect, ref string sqlFrom, ref string sqlWhere, ref string sqlOrder)
		{
			// The outputs are cleared first, so callers get "" for any part the query lacks.
			sqlSelect = "";
			sqlFrom  = "";
			sqlWhere = "";
			sqlOrder = "";

			// all parts can have any trailing char from this to seek
			char [] trailingChars = { ';', ' ', '\t', '\n' };

			// find index of last "FROM " occurance; it MUST BE! otherwise return the input array
			// unchanged, as a SELECT part;
			int ndx = query.LastIndexOf("FROM ");
			// Keywords are matched case-sensitively and must be followed by a space; LastIndexOf
			// takes the last occurrence of each.
			if (ndx == -1)
			{
				sqlSelect = query.TrimEnd(trailingChars);
				return;
			}

			// otherwise construct the SELECT part and continue searching for other parts: WHERE
			sqlSelect = query.Substring(0, ndx - 1).TrimEnd(trailingChars);

			// Example: "SELECT a FROM tblArchive WHERE x=1 ORDER BY DATE;" splits into "SELECT a",
			// "FROM tblArchive", "WHERE x=1" and "ORDER BY DATE", each trimmed of trailing ';',
			// space, tab and newline.
			int ndx1 = query.LastIndexOf("WHERE ");
			int ndx2 = query.LastIndexOf("ORDER ");
			// if WHERE not found, there can be another, except FROM we've found already, parts:
			// ORDER and some gargabe or nothing
			if (ndx1 != -1)
			{
				// OK, WHERE found
				sqlFrom = query.Substring(ndx, ndx1 - ndx).TrimEnd(trailingChars);
				// if ORDER found then everything from 'ORDER' to the very end of query must be
				// taken as ORDER part
				if (ndx2 != -1) 
				{
					// The substring lengths assume ORDER comes after WHERE, and both come after
					// FROM.
					sqlWhere = query.Substring(ndx1, ndx2 - ndx1).TrimEnd(trailingChars);
					sqlOrder = query.Substring(ndx2).TrimEnd(trailingChars);
				}
				else
				{
					sqlWhere = query.Substring(ndx1).TrimEnd(trailingChars);
					sqlOrder = "";
				}
			}
			else	// WHERE part is not found at all
			{
				sqlWhere = "";
				if (ndx2 != -1)	// there is ORDER part
				{
					sqlFrom = query.Substring(ndx, ndx2 - ndx).TrimEnd(trailingChars);
					sqlOrder = query.Substring(ndx2).TrimEnd(trailingChars);
				}
				else	// neither WHERE nor ORDER
				{
					sqlFrom = query.Substring(ndx).TrimEnd(trailingChars);
					sqlOrder = "";
				}
			}
		}

		/// <summary>
		/// Empty existing and fill a new items strings in combo box
		/// </summary>
		private void RefreshSqlArchiveListBox(string selectedItemName)
		{
			// Reloads every saved query. If the query cannot be created or opened, the list stays
			// as it was.
			EEGDatabase.QueryImpl query = m_EegReporter.Database.NewQuery();
			if (query == null) return;
			query.Add("SELECT Name, SqlBody FROM tblQueries");
			if (!query.Open()) return;

			m_QueriesDataSet = query.Dataset;
			query.Close();

			SuspendLayout();

			listBoxSQLArchive.Items.Clear();
			// Entries show their Name. The list box is Sorted, so names appear alphabetically
			// rather than in table order.
			listBoxSQLArchive.DisplayMember = "Name";
			QueryArchiveEntry selQH = null;
			foreach (DataRow r in m_QueriesDataSet.Tables[0].Rows)
			{
				// Both columns are cast to string, so Name and SqlBody are read as text.
				QueryArchiveEntry ne = new QueryArchiveEntry((string)(r.ItemArray.GetValue(0)), (string)(r.ItemArray.GetValue(1)));
				listBoxSQLArchive.Items.Add(ne);
				if (ne.Name == selectedItemName)
					selQH = ne;
			}
			// Setting the selection raises listBoxSQLArchive_SelectedIndexChanged, which loads the
			// entry's body into textBoxSQLArchive and may first offer to archive the text already
			// there. With an empty archive, the current query is shown instead.
			if (selQH != null)
                listBoxSQLArchive.SelectedItem = selQH;
			else if (listBoxSQLArchive.Items.Count > 0)
				listBoxSQLArchive.SelectedIndex = 0;
			else
				textBoxSQLArchive.Text = m_QueryString;
			ResumeLayout();
		}

		/// <summary>
		/// Create collection of column definitions taken from the hard coded names of columns in grid
		/// </summary>
		private void CreateColumnsDef()
		{
			// create array with length of number of columns
			m_ColumnsDef = (EEGColumnDef[]) System.Array.CreateInstance(typeof(EEGColumnDef),8);

			// actually fill the array; will be used for correct SQL query generation
			EEGColumnDef col = new EEGColumnDef("EEG", "EEG Name");
			// The index order matches the designer's column order and the positions
			// RefreshListView reads: 0 EEG, 1 exam date, 2 patient name, 3 DOB, 4 sex, 5 medical
			// record, 6 account, 7 DateModified.
			m_ColumnsDef.SetValue(col, 0);
			col = new EEGColumnDef("DATE", "Exam Date");
			m_ColumnsDef.SetValue(col, 1);
			col = new EEGColumnDef("NAME", "Patient Name");
			m_ColumnsDef.SetValue(col, 2);
			col = new EEGColumnDef("DOB", "DOB");
			m_ColumnsDef.SetValue(col, 3);
			col = new EEGColumnDef("SEX", "Sex");
			m_ColumnsDef.SetValue(col, 4);
			col = new EEGColumnDef("MEDREC", "Med Record");
			m_ColumnsDef.SetValue(col, 5);
			col = new EEGColumnDef("ACCOUNT", "Account");
			m_ColumnsDef.SetValue(col, 6);
			col = new EEGColumnDef("DateModified", "Report Date");
			m_ColumnsDef.SetValue(col, 7);
		}

		/// <summary>
		/// Perform database query with query string
		/// </summary>
		/// <param name="myQueryString">Query string</param>
		/// <returns></returns>
		private DataSet NewDataSet(string myQueryString)
		{
			// Column definitions are needed because the generated queries list their fields.
			if (m_ColumnsDef == null) return null;
			EEGDatabase.QueryImpl query = m_EegReporter.Database.NewQuery(myQueryString);
			if (query == null) return null;
			// The boolean from Open is not used; Status decides the outcome, and only qrQUERY_BAD
			// yields null.
			query.Open();
			if (query.Status == EEGDatabase.TQueryStatus.qrQUERY_BAD) return null;
			DataSet dataSet = query.Dataset;
			query.Close();
			return dataSet;
		}

		/// <summary>
		/// Create an SQL query string using current selected fields, etc
		/// </summary>
		private string CreateQuerySQL(string tblName, string columnName, SqlValueTypeEnum fldType, string columnValue, string relation)
		{
			// Storing the column name makes RefreshListView show a ninth column with this field's
			// values.
			m_SQLColumnName = columnName;

			// create the beginning of the string ~ SELECT [required and selected columns] FROM tblArchive
			string SqlString = "SELECT " + GetGridFields();

			// add selected columnName as visible
			if (tblName != "" && columnName != "")	// verify for safety
			{
				SqlString += ", " + tblName + "." + columnName;
			}

			// add 'tblArchive' table
			SqlString += " FROM tblArchive";

			// add other tables and the rest of the SQL string
			if (tblName != "" && columnName != "")		// verify once more
			{
				// create the appropriate " WHERE..." string
				SqlString += (c_tblID != tblName) ? ", " + tblName : "";
				// Both "like" and "not like" contain "like", so both wrap the value in %
				// wildcards, while "=", "<>", "<" and ">" compare the value as given.
				string sWild = (relation.IndexOf("like") != -1) ? "%" : "";
				string sQuote;
				// String, StringInt and StringCombo values are quoted; Int, Bool and Undefined
				// values are written bare.
				switch (fldType)
				{
					case SqlValueTypeEnum.String:
					case SqlValueTypeEnum.StringInt:
					case SqlValueTypeEnum.StringCombo:
						sQuote = "'";
						break;
					default:
						sQuote = "";
						break;
				}
				// Tables other than tblArchive are joined to it on EEG; tblArchive itself needs no
				// join.
				string sWhere = (c_tblID != tblName) ? "tblArchive.EEG=" + tblName + ".EEG AND " : "";
				// Single quotes are doubled so a value containing an apostrophe stays inside the
				// literal. A null value concatenates as empty.
				string sValue = columnValue != null ? columnValue.Replace("'", "''") : columnValue;
				// Example: table tblAlpha, column AlphaLocation, relation "=", value temporal and
				// a StringCombo type give "SELECT <grid fields>, tblAlpha.AlphaLocation FROM
				// tblArchive, tblAlpha WHERE tblArchive.EEG=tblAlpha.EEG AND
				// tblAlpha.AlphaLocation = 'temporal';". With "like" the literal becomes
				// '%temporal%'.
				SqlString += " WHERE " + sWhere + tblName + "." + columnName + " " + relation + " " + sQuote + sWild + sValue + sWild + sQuote + ";";
			}
			
			// done
			return SqlString;
		}

		/// <summary>
		/// Format a date as the month-first body of a #...# date literal
		/// </summary>
		private static string SqlDate(DateTime d)
		{
			// The invariant culture and the quoted slashes keep the month/day/year order and the
			// '/' separators whatever the user's locale is.
			return d.ToString("MM'/'dd'/'yyyy", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Create an SQL query string using search criteria fields
		/// </summary>
		private string CreateQueryID()
		{
			// Clearing the name makes RefreshListView remove the extra column added by an advanced
			// search.
			m_SQLColumnName = "";

			// create the beginning of the string ~ SELECT [required and selected columns] FROM tblArchive
			string SqlString = "SELECT " + GetGridFields();
			SqlString += " FROM tblArchive";

			// add other  and the rest of the search criteria fields
			string addSql = "";
			if (m_EEGName != "" )
			{
				// The EEG name, medical record, account and sex filters are prefix matches using
				// like with a trailing %, so "AB" matches every value starting with AB. The
				// protocol filter is an exact match.
				addSql = addSql + "EEG like '" + m_EEGName.Replace("'", "''") + "%'";
			}	
			if (m_PatientName != "" )
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				// The patient name clause is built by
				// EEGControlsUtils.CreateCriteriaFromPatientName.
				addSql = addSql + EEGControlsUtils.CreateCriteriaFromPatientName(m_PatientName);
			}	
			if (m_IDName != "" )
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "ID='" + m_IDName.Replace("'", "''") + "'";
			}	
			if (m_MedRecord != "" )
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "MEDREC like '" + m_MedRecord.Replace("'", "''") + "%'";
			}	
			// exam date
			if (m_EEGDateFrom != DateTime.MinValue && m_EEGDateTo != DateTime.MaxValue)
			{
				// Each date criterion takes one of three forms, depending on which pickers were
				// checked: a half-open range, only a lower bound, or only an upper bound. The
				// upper bound is the day after the To date, so a range with the same From and To
				// day matches that whole day.
				if (addSql != "")
					addSql = addSql + " AND ";
				// Dates are written as month-first #...# literals,
				// so the picker's time of day is dropped.
				addSql = addSql + "[DATE] >= #" + SqlDate(m_EEGDateFrom) + "# AND [DATE] < #" + SqlDate(m_EEGDateTo.AddDays(1)) + "#";
			}
			else if (m_EEGDateFrom != DateTime.MinValue && m_EEGDateTo == DateTime.MaxValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "[DATE] >= #" + SqlDate(m_EEGDateFrom) + "#";
			}
			else if (m_EEGDateFrom == DateTime.MinValue && m_EEGDateTo != DateTime.MaxValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "[DATE] < #" + SqlDate(m_EEGDateTo.AddDays(1)) + "#";
			}
			// report date
			if (m_ReportDateFrom != DateTime.MinValue && m_ReportDateTo != DateTime.MaxValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				// The same three forms apply to the report date, using DateModified.
				addSql = addSql + "DateModified >= #" + SqlDate(m_ReportDateFrom) + "# AND DateModified < #" + SqlDate(m_ReportDateTo.AddDays(1)) + "#";
			}
			else if (m_ReportDateFrom != DateTime.MinValue && m_ReportDateTo == DateTime.MaxValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "DateModified >= #" + SqlDate(m_ReportDateFrom) + "#";
			}
			else if (m_ReportDateFrom == DateTime.MinValue && m_ReportDateTo != DateTime.MaxValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "DateModified < #" + SqlDate(m_ReportDateTo.AddDays(1)) + "#";
			}

			// DOB
			if (m_DOB != DateTime.MinValue)
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				// The DOB must equal the picked day exactly.
				addSql = addSql + "DOB = #" + SqlDate(m_DOB) + "#";
			}

			// Account
			if (m_Account != "")
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "ACCOUNT like '" + m_Account.Replace("'", "''") + "%'";
			}

			// Sex
			if (m_Sex != "")
			{
				if (addSql != "")
					addSql = addSql + " AND ";
				addSql = addSql + "SEX like '" + m_Sex.Replace("'", "''") + "%'";
			}

			// Without any criterion no WHERE is added, and the whole archive is returned.
			if (addSql != "")
			{
				SqlString = SqlString + " WHERE " + addSql;
			}
			
			// The ORDER BY ends with ';'. MergeQueryWith drops it when this query is searched
			// within current results.
			switch (m_SortBy)
			{
				case TEEGSort.byEEG:
					SqlString = SqlString + " ORDER BY EEG;";
					break;
				case TEEGSort.byPatient:
					SqlString = SqlString + " ORDER BY LNAME, FNAME, EEG;";
					break;
				case TEEGSort.byID:
					SqlString = SqlString + " ORDER BY ID;";
					break;
				case TEEGSort.byMedRecord:
					SqlString = SqlString + " ORDER BY MEDREC;";
					break;
				case TEEGSort.byDate:
					SqlString = SqlString + " ORDER BY DATE, EEG;";
					break;
			}
			
			// done
			return SqlString;
		}

		/// <summary>
		/// Refresh the list view window with new data
		/// </summary>
		private void RefreshListView()
		{
			// remove/add a temporary column if tabs are changed
			int addRemoveNew = 0;	// 0 nothing; -1 remove; 1 add
			// Decides whether the ninth column must go (-1), be added (1) or stay (0). The ID tab
			// never shows it, the advanced tab shows it only while m_SQLColumnName is set, and the
			// archive tab leaves the columns as they are.
			if (tabControl1.SelectedIndex == 0 && listView.Columns.Count > m_ColumnCount)
			{
				addRemoveNew = -1;
			}
			else if (tabControl1.SelectedIndex == 1)
			{
				if (m_SQLColumnName == "" && listView.Columns.Count > m_ColumnCount)
				{
					addRemoveNew = -1;
				}
				else if (m_SQLColumnName != "" && listView.Columns.Count == m_ColumnCount)
				{
					addRemoveNew = 1;
				}
			}
			switch (addRemoveNew)
			{
				case -1:
					listView.Columns.RemoveAt(listView.Columns.Count-1);
					// Zeroing the extra slot makes ResetColumnWidths scale back to the initial
					// total, which is 684 with the designer widths.
					m_ColumnWidths[m_ColumnCount+1] = 0;
					ResetColumnWidths();
					break;
				case 1:
				{
					// With the extra column, the total used for scaling becomes 684 + 110 = 794.
					int nWidth = 110;
					listView.Columns.Add(
						m_SQLColumnName,
						nWidth,
						HorizontalAlignment.Left
						);
					m_ColumnWidths[m_ColumnCount + 1] = nWidth;
					ResetColumnWidths();
					break;
				}
				case 0:
					// When the ninth column already exists, it only gets the current field name as
					// its header.
					if (listView.Columns.Count == m_ColumnWidthsLen-1)
					{
						listView.Columns[listView.Columns.Count - 1].Text = m_SQLColumnName;
					}
					break;
			}

			// With a null DataSet the column changes above still take effect, but the old items
			// stay.
			if (m_DataSet == null) return;
			IComparer pIC = listView.ListViewItemSorter;

			// Detaching the sorter stops the list from resorting on each Add; it is restored and
			// applied once after the loop.
			listView.ListViewItemSorter = null;
			SuspendLayout();

			listView.Items.Clear();

			foreach (DataRow row in m_DataSet.Tables[0].Rows)
			{
				string val;
				// Positions follow GetGridFields. DBNull becomes "", and any other value is cast
				// to the type that column is expected to hold.
				val = row.ItemArray[0] != DBNull.Value ? (string)(row.ItemArray[0]) : "";
				ListViewItem lvItem = new ListViewItem(val);
				// The invariant culture's "d" pattern gives MM/dd/yyyy and drops the time of day.
				val = (row.ItemArray[1] != DBNull.Value) ? ((DateTime)(row.ItemArray[1])).ToString("d", System.Globalization.DateTimeFormatInfo.InvariantInfo) : "";	// cut time
				lvItem.SubItems.Add(val);
				val = (row.ItemArray[2] != DBNull.Value) ? (string)(row.ItemArray[2]) : "";
				val = EEGControlsUtils.NormalizeNameLFDT(val);	// change Smith,,3/21/1925 to Smith,,
				lvItem.SubItems.Add(val);
				val = (row.ItemArray[3] != DBNull.Value) ? ((DateTime)(row.ItemArray[3])).ToString("d", System.Globalization.DateTimeFormatInfo.InvariantInfo) : "";	// cut time
				lvItem.SubItems.Add(val);
				val = (row.ItemArray[4] != DBNull.Value) ? (string)(row.ItemArray[4]) : "";
				lvItem.SubItems.Add(val);
				val = (row.ItemArray[5] != DBNull.Value) ? (string)(row.ItemArray[5]) : "";
				lvItem.SubItems.Add(val);
				val = (row.ItemArray[6] != DBNull.Value) ? (string)(row.ItemArray[6]) : "";
				lvItem.SubItems.Add(val);
				// The invariant culture's "g" pattern gives the short date and a short time
				// without seconds.
				val = (row.ItemArray[7] != DBNull.Value) ? ((DateTime)(row.ItemArray[7])).ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo) : "";	// cut seconds
				lvItem.SubItems.Add(val);

				if (m_SQLColumnName != "")
				{
					// Column 8 is read only when the query returned it, as advanced searches do.
					if (row.ItemArray.Length > 8)	// sanity
					{
						bool unexpType = false;
						string sVal = "";
						// The value is tried as a string, then as an int, then as a bool. An int 5
						// shows "5", a bool shows "True" or "False", and any other type, DBNull
						// included, shows "".
						try
						{
							sVal = (string)(row.ItemArray[8]);
						}
						catch
						{
							unexpType = true;
						}
						if (unexpType)
						{
							unexpType = false;
							int nVal = int.MaxValue;
							try
							{
								nVal = (int)(row.ItemArray[8]);
							}
							catch
							{
								unexpType = true;
							}
							if (unexpType)
							{
								unexpType = false;
								bool bVal = false;
								try
								{
									bVal = (bool)(row.ItemArray[8]);
								}
								catch
								{
									unexpType = true;
								}
								if (unexpType)
								{
									sVal = "";
								}
								else
								{
									sVal = bVal.ToString();
								}
							}
							else
							{
								sVal = nVal.ToString();
							}
						}
						lvItem.SubItems.Add(sVal);
					}
				}

				listView.Items.Add(lvItem);
			}

			listView.ListViewItemSorter = pIC;
			listView.Sort();
			ResumeLayout();

			// setup focus and selection
			if (m_NewEEG != null && m_NewEEG.Length > 0 && m_NewEEG[0].Length > 0)
			{
				// setup focused item
				foreach (ListViewItem lvi in listView.Items) 
				{
					if (lvi.Text == m_NewEEG[0])
					{
						lvi.Focused = true;
						lvi.Selected = true;
						lvi.EnsureVisible();
						return;
					}
				}
			}

			// setup selected item
			listView.Items[0].Focused = true;
			listView.Items[0].Selected = true;
		}

		/// <summary>
		/// Given the list of column width values preserving their relative width proportions
		/// make them optimal for current list view size
		/// </summary>
		private void ResetColumnWidths()
		{
			// current (actual) list width
			int nListWidth = listView.Width;

			// total width of columns (sum of initial columns + added column)
			int nTotalWidth = m_ColumnWidths[0] + m_ColumnWidths[m_ColumnWidthsLen-1];

			// Each column gets listWidth * initial / total, using integer division. With a
			// 704-pixel list and a total of 684, the 122-pixel EEG column becomes 704*122/684 =
			// 125; with the total at 794, the 110-pixel extra column becomes 97.
			for (int j=0;j<listView.Columns.Count;++j)
			{
				int nNewWidth = nListWidth * m_ColumnWidths[j+1] / nTotalWidth;
				listView.Columns[j].Width = nNewWidth;
			}
			
		}

		/// <summary>
		/// Create a field name as Abreviation+; removes Amp, Amt, etc ...
		/// </summary>
		private string CreateFieldName(string tblName, SqlValue sqlValue)
		{
			// For a prefixed field, the table name loses its first three characters and goes in
			// front of the field name, so tblAlpha and Location give AlphaLocation. Unprefixed
			// fields keep the bare name.
			string s = sqlValue.Prefixed ? tblName.Substring(3) + sqlValue.VisibleName : sqlValue.VisibleName;
			return s;
		}

		/// <summary>
		/// Fill relation combo box in according with given type of values
		/// </summary>
		/// <param name="type"></param>
		private void SetupRelationCombo(SqlValueTypeEnum type)
		{
			comboBoxRelation1.BeginUpdate();
			comboBoxRelation1.Items.Clear();
			// Text fields get worded relations and numeric fields get symbols.
			// buttonSearchSQL_Click turns "equal to" into "=" and "not equal to" or "≠" into "<>",
			// and passes the rest to SQL unchanged.
			if (type == SqlValueTypeEnum.StringCombo || type == SqlValueTypeEnum.String)
			{
				comboBoxRelation1.Items.Add("equal to");
				comboBoxRelation1.Items.Add("not equal to");
				comboBoxRelation1.Items.Add("like");
				comboBoxRelation1.Items.Add("not like");
			}
			else if (type == SqlValueTypeEnum.Bool)
			{
				comboBoxRelation1.Items.Add("equal to");
				comboBoxRelation1.Items.Add("not equal to");
			}
			else if (type == SqlValueTypeEnum.Int || type == SqlValueTypeEnum.StringInt)
			{
				comboBoxRelation1.Items.Add("=");
				comboBoxRelation1.Items.Add("≠");
				comboBoxRelation1.Items.Add("<");
				comboBoxRelation1.Items.Add(">");
			}
			else
			{
				// undefined value type - do stringish standard items
				comboBoxRelation1.Items.Add("equal to");
				comboBoxRelation1.Items.Add("not equal to");
				comboBoxRelation1.Items.Add("like");
				comboBoxRelation1.Items.Add("not like");
			}
			comboBoxRelation1.EndUpdate();
			// Selecting index 0 preselects "equal to" or "=", so a relation is always set.
			comboBoxRelation1.SelectedIndex = 0;
		}

		/// <summary>
		/// Load search results using custom SQL
		/// </summary>
		/// <param name="body"></param>
		private void ExecuteSql(string body)
		{
			// Runs the statement from the archive tab against the whole database; ExecuteSql never
			// merges with current results.
			Initialize(2, 0, body);
			// Mirrors the query that ran into the advanced tab's text box.
			textBoxSQL.Text = m_QueryString;
		}

		/// <summary>
		/// Save SQL body to the queries archive under a name asked from the user
		/// </summary>
		/// <param name="body"></param>
		private bool SaveSqlBody(string body)
		{
			DialogResult res = DialogResult.No;

			// verify if this query already belongs to archive
			QueryArchiveEntry qh = QueryArchiveEntryByBodyFromListBox(body, listBoxSQLArchive);
			if (qh != null)
			{
				res = MessageBox.Show("SQL statements archive already contains this statement\nnamed as '" + qh.Name + "'.\n\nDo you want to rename it?", "EEG Reporter", MessageBoxButtons.YesNo);
				if (res != DialogResult.Yes)
					return false;
			}

			// obtain the save as name
			FormBrowseSQL fm = new FormBrowseSQL(listBoxSQLArchive, qh != null ? qh.Name : null);
			res = fm.ShowDialog();
			if (res == DialogResult.OK)
			{
				string na = fm.NameSQL;
				// An empty name aborts the save.
				if (na == "")
					return false;

				// verify if this name already exists
				QueryArchiveEntry qn = QueryArchiveEntryByNameFromListBox(na, listBoxSQLArchive);
				if (qn != null)
				{
					res = MessageBox.Show("SQL statements archive already contains\nstatement with name '" + na + "'.\n\nDo youwant to replace it?", "EEG Reporter", MessageBoxButtons.YesNo);
					if (res != DialogResult.Yes)
						return false;
					// Another entry with the chosen name is deleted to make room. When that entry
					// is the one being renamed, the delete below removes it instead.
					if (qn != qh && !EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReporter.Database, "tblQueries", "Name='" + na.Replace("'", "''") + "'"))
						MessageBox.Show("Cannot delete item: " + na, "EEG Reporter");
				}

				// if Name changed, delete rename item
				if (qh != null)
				{
					// A rename is a delete of the old row followed by the insert below.
					string strDelete = "Name='" + (qh.Name != null ? qh.Name.Replace("'", "''") : qh.Name) + "'";
					bool res2 = EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReporter.Database, "tblQueries", strDelete);
					if (!res2)
					{
						MessageBox.Show("Cannot delete item: " + qh.Name, "EEG Reporter");
					}
				}

				// insert new row into tblQueries
				EEGDatabase.QueryImpl query = m_EegReporter.Database.NewQuery();
				if (query == null) return false;
				// The name and the body are both inserted with single quotes doubled.
				query.Add("INSERT INTO tblQueries (Name, SqlBody) VALUES (");
				query.Add("  '" + na.Replace("'", "''") + "'");
				query.Add(", '" + body.Replace("'", "''") + "')");
				bool result = query.ExecSQL(); 
				query.Close(); query = null;

				// refresh dropdown list
				if (result)
				{
					// Reloading selects the new name, which raises
					// listBoxSQLArchive_SelectedIndexChanged with a body that is now archived, so
					// no further prompt appears.
					RefreshSqlArchiveListBox(na);
				}
				else
				{
					MessageBox.Show("Archiving did no go through.", "EEG Reporter");
					return false;
				}
			}
			// Cancelling the name dialog also reaches this point and returns true.
			return true;
		}

		/// <summary>
		/// Prepare to close the form: store names of selected EEGs
		/// </summary>
		private void OpenOrOpenNew()
		{
			// we need this to open (and focus\select focused\selected) eeg after this form has closed
			ListView.SelectedListViewItemCollection svc = listView.SelectedItems;
			// NewEEG is reset first, so closing with no selection leaves it null.
			m_NewEEG = null;
			if (svc.Count == 0)
				return;
			m_NewEEG = new string[svc.Count];
			for (int i=0; i<svc.Count; i++)
			{
				// The item text is column 0, the EEG name.
				m_NewEEG[i] = svc[i].Text;
			}
		}

		/// <summary>
		/// Find query archive item by body member value
		/// </summary>
		/// <param name="body"></param>
		/// <param name="listBox"></param>
		/// <returns></returns>
		public static QueryArchiveEntry QueryArchiveEntryByBodyFromListBox(string body, ListBox listBox)
		{
			// Uses an exact, case-sensitive string comparison; the first match wins, and null
			// means none. Every item must be a QueryArchiveEntry, or the foreach cast throws.
			foreach (QueryArchiveEntry qh in listBox.Items)
			{
				if (qh.SqlBody == body)
					return qh;
			}
			return null;
		}

		/// <summary>
		/// Find query archive item by name member value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="listBox"></param>
		/// <returns></returns>
		public static QueryArchiveEntry QueryArchiveEntryByNameFromListBox(string name, ListBox listBox)
		{
			// The same search, keyed on Name.
			foreach (QueryArchiveEntry qh in listBox.Items)
			{
				if (qh.Name == name)
					return qh;
			}
			return null;
		}

		/// <summary>
		/// Save an entered sql body to archive list
		/// </summary>
		private void buttonSaveSQL_Click(object sender, System.EventArgs e)
		{
			// save body of SQL string by asking and asuring the Name
			SaveSqlBody(textBoxSQLArchive.Text);
			
			// select the saved entry or reset the selection if the result is "do not save"
			listBoxSQLArchive.SelectedItem = QueryArchiveEntryByBodyFromListBox(textBoxSQLArchive.Text, listBoxSQLArchive);
		}

		/// <summary>
		/// Execute handmade query;
		/// </summary>
		private void buttonExecuteSQL_Click(object sender, System.EventArgs e)
		{
			// Runs whatever the archive text box holds, whether or not it is archived.
			ExecuteSql(textBoxSQLArchive.Text);
		}

		/// <summary>
		/// Load sql text selected from the combo box 'SQL Archive'
		/// </summary>
		private void listBoxSQLArchive_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A null selection, as after the selection is cleared, ends the handler.
			QueryArchiveEntry qh = listBoxSQLArchive.SelectedItem as QueryArchiveEntry;
			if (qh == null) return;

			// Before the box is overwritten with the chosen entry's body, unsaved text triggers a
			// Yes/No/Cancel prompt. Yes saves it, and a failed save keeps the text and returns; No
			// discards it.
			if (textBoxSQLArchive.Text != "" && QueryArchiveEntryByBodyFromListBox(textBoxSQLArchive.Text, listBoxSQLArchive) == null)
			{
				DialogResult res = MessageBox.Show("SQL statement is not archived.\n\nDo you want archive it?", "EEG Reporter", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (res == DialogResult.Yes)
				{
					if (!SaveSqlBody(textBoxSQLArchive.Text))	// this may change the name
						return;
				}
				else if (res == DialogResult.Cancel)
				{
					// restore previous selection
					listBoxSQLArchive.SelectedItem = QueryArchiveEntryByBodyFromListBox(textBoxSQLArchive.Text, listBoxSQLArchive);
					// The text matched no entry above, so the lookup just before gives null. The
					// selection is cleared, and the handler re-enters and stops at the null check.
					return;
				}
				// else: DialogResult.No : do nothing
			}

			// load sql body
			textBoxSQLArchive.Text = qh.SqlBody;
		}

		/// <summary>
		/// Fill in the fields combo box after we have selected appropriate value in the 'tables' combo box
		/// </summary>
		private void comboBoxTableName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Forwarding makes programmatic changes, such as the advanced tab setting index 0,
			// refill the field list too.
			comboBoxTableName_SelectionChangeCommitted(sender, e);
		}

		/// <summary>
		/// Fill in the vlaues combo box after we have selected appropriate value in the 'columns' combo box
		/// </summary>
		private void comboBoxFieldName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboBoxFieldName_SelectionChangeCommitted(sender, e);
		}

		/// <summary>
		/// Select column names list (and their variants) with respect to corresponding appropriate tables
		/// </summary>
		private void comboBoxTableName_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			comboBoxFieldName.BeginUpdate();
			comboBoxFieldName.Items.Clear();
			comboBoxFieldName.DisplayMember = "VisibleName";
			ComboBox cbo = sender as ComboBox;
			string txt = cbo.Text;
			// Trailing digits 1, 2 and 3 are removed so numbered variants share one field list;
			// "Spikes2" becomes "Spikes".
			char [] trailers = {'1', '2', '3'};	// see if we have a trailer

			// trim table layer in name if any; ID is empty without layer and should be the only item
			txt = txt.TrimEnd(trailers);
			// "Identification" lists fixed identification fields under the name "ID", then still
			// looks below for a task editor of that name. Items whose VisibleName is empty are
			// left out.
			if (txt == "Identification")
			{
				txt = "ID";
				SqlValue item;
				item = null;
				item = new SqlValue(txt, "FName", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "LName", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Age", SqlValueTypeEnum.StringInt, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Location", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "ReferMD", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Sedation", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Technical", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "History", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Medications", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Findings", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Conclusion", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Comment", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "Reader", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
				item = new SqlValue(txt, "SecondReader", SqlValueTypeEnum.String, false);
				if (item.VisibleName != "")
					comboBoxFieldName.Items.Add(item);
			}
			else if (txt.StartsWith("NormtorsaNornt"))
			{
				// truncated stuff is a special case; in case of task tables it's singular, but here plural
				txt = txt.Replace("NormtorsaNornt", "NormtorsaNornts");
			}

			TaskEditorImpl task;
			// The report's first task editor whose EditorName equals the trimmed name supplies the
			// fields, one per parameter of its current values.
			foreach (TaskEditorImpl te in m_EegReport)
			{
				if (te.EditorName == txt)
				{
					task = te;
					foreach (TaskParam tp in task.CurrentParams.Params)
					{
						SqlValueTypeEnum type = SqlValueTypeEnum.Undefined;
						// The type comes from the runtime type of the parameter value: string
						// gives StringCombo, bool gives Bool, and anything else stays Undefined.
						if (tp.Value.GetType() == typeof(string))
							type = SqlValueTypeEnum.StringCombo;
						else if (tp.Value.GetType() == typeof(bool))
							type = SqlValueTypeEnum.Bool;
						// Fields of Sleep and ID, and Background's NoWakingEEG, are not prefixed.
						// Every other field is, so CreateFieldName puts the table name in front
						// when the SQL is built.
						bool needsAmpAmt =
							txt == "Sleep"
							|| txt == "ID"
							|| (txt == "Background"
							&& tp.Name == "NoWakingEEG");
						SqlValue item = new SqlValue(txt, tp.Name, type, !needsAmpAmt);
						if (item.VisibleName != "")
							comboBoxFieldName.Items.Add(item);
					}
					break;
				}
			}
			comboBoxFieldName.EndUpdate();
			// Selecting the first field raises comboBoxFieldName_SelectedIndexChanged, which fills
			// the values and relations for it.
			comboBoxFieldName.SelectedIndex = 0;
		}

		/// <summary>
		/// Get fill values combo box content with all available for current combination of table and column
		/// </summary>
		private void comboBoxFieldName_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			comboBoxFieldValue1.BeginUpdate();
			comboBoxFieldValue1.Items.Clear();
			ComboBox cbo = sender as ComboBox;
			SqlValue sq = cbo.SelectedItem as SqlValue;
			// StringCombo values come from TasksTransaction.GetTaskParamValues for the editor and
			// field; a null result leaves the list empty.
			if (sq.Type == SqlValueTypeEnum.StringCombo)
			{
				string[] res = m_EegReporter.TasksTransaction.GetTaskParamValues(sq.EditorName, sq.VisibleName);
				if (res != null)
				{
					foreach (string str in res)
					{
						comboBoxFieldValue1.Items.Add(str);
					}
				}
			}
			else if (sq.Type == SqlValueTypeEnum.Bool)
			{
				comboBoxFieldValue1.Items.Add("true");
				comboBoxFieldValue1.Items.Add("false");
			}
			else if (sq.Type == SqlValueTypeEnum.String)
			{
				// String and StringInt get one placeholder ("" or "0") for the user to overwrite
				// by typing; Undefined gets no values.
				comboBoxFieldValue1.Items.Add("");
			}
			else if (sq.Type == SqlValueTypeEnum.StringInt)
			{
				comboBoxFieldValue1.Items.Add("0");
			}
			comboBoxFieldValue1.EndUpdate();
			// With no items, the selection is left alone and the typed text is used.
			if (comboBoxFieldValue1.Items.Count > 0)
				comboBoxFieldValue1.SelectedIndex = 0;

			// setup relation string according with the table and column selected
			SetupRelationCombo(sq.Type);
		}


		/// <summary>
		/// Run ID query
		/// </summary>
		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			m_EEGName = TextEEG.Text;
			m_PatientName = TextPatient.Text;
			m_IDName = ComboBoxID.Text;
            // "(None)" means no protocol filter.
            m_IDName = (m_IDName == ID_None) ? "" : m_IDName;
            m_MedRecord = TextMedRecord.Text;
			// Unchecked pickers become the MinValue or MaxValue sentinels that CreateQueryID
			// treats as absent.
			m_EEGDateFrom = DateTimePickerExamFrom.Checked ? DateTimePickerExamFrom.Value : DateTime.MinValue;
			m_EEGDateTo = DateTimePickerExamTo.Checked ? DateTimePickerExamTo.Value : DateTime.MaxValue;
			m_ReportDateFrom = DateTimePickerReportFrom.Checked ? DateTimePickerReportFrom.Value : DateTime.MinValue;
			m_ReportDateTo = DateTimePickerReportTo.Checked ? DateTimePickerReportTo.Value : DateTime.MaxValue;
			m_DOB = DateTimePickerDOB.Checked ? DateTimePickerDOB.Value : DateTime.MinValue;
			m_Account = TextAccount.Text;
			m_Sex = ComboBoxSex.Text;
			// Initialize merges only when this is 1, "current results"; any other value, including
			// -1, searches the whole database.
			int domain = comboBoxDomain.SelectedIndex;

			Initialize(0, domain, CreateQueryID());

			// Focus on list view and take required action when results consist of a single record
			if (listView.Items.Count == 1)
				listView.Focus();
		}

		/// <summary>
		/// Form messages
		/// </summary>
		private void ButOk_Click(object sender, System.EventArgs e)
		{
			// The selection is stored before DialogResult is set, because setting DialogResult
			// closes the modal form.
			OpenOrOpenNew();
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Form messages
		/// </summary>
		private void ButOpenNew_Click(object sender, System.EventArgs e)
		{
			OpenOrOpenNew();
			// Yes lets the caller tell Open in New Window apart from Open.
			DialogResult = DialogResult.Yes;
		}

		/// <summary>
		/// List view double clicked - open selected items
		/// </summary>
		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			// A double click behaves like Open.
			ButOk_Click(sender, e);
		}

		/// <summary>
		/// List view column clicked - resort items
		/// </summary>
		private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
            ListViewItemComparer Sorter = (ListViewItemComparer)listView.ListViewItemSorter;
			// Clicking the sorted column again flips the order, while a new column starts with
			// Order 1.
			if (Sorter.Column == e.Column)
				Sorter.Order = -Sorter.Order;
			else
				Sorter.Order = 1;
			Sorter.Column = e.Column;
			listView.Sort();
		}

		/// <summary>
		/// List view item activated
		/// </summary>
		private void listView_ItemActivate(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// List view focused or selected
		/// </summary>
		private void listView_Enter(object sender, System.EventArgs e)
		{
			// While the list has focus, the default button is Open; tabControl1_Enter switches it
			// to the active tab's action.
			AcceptButton = ButOk;
		}

		/// <summary>
		/// User selected one of search tabs - place search strings into appropriate textboxes
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(tabControl1.SelectedIndex)
			{
				case 0:
					break;
				case 1:
					// Shows the current query and, if no table is selected yet, picks the first
					// one so the field, value and relation lists get filled.
					textBoxSQL.Text = m_QueryString;
					if (comboBoxTableName.SelectedIndex == -1)
						comboBoxTableName.SelectedIndex = 0;
					break;
				case 2:
					// Shows the current query and selects the archive entry with the same body; if
					// none exists, the selection is cleared.
					textBoxSQLArchive.Text = m_QueryString;
					listBoxSQLArchive.SelectedItem = QueryArchiveEntryByBodyFromListBox(m_QueryString, listBoxSQLArchive);
					break;
			}

		}

		/// <summary>
		/// Perform custom (sql) query (generate it)
		/// </summary>
		private void buttonSearchSQL_Click(object sender, System.EventArgs e)
		{
			string sTableName = comboBoxTableName.Text;
			// Maps the shown table names to physical names; any other text passes through
			// unchanged.
			switch(sTableName)
			{	// set phisycal table/field names
				case "Identification":
					sTableName = c_tblID;
					break;
				case "Background":
					sTableName = "tblBackground";
					break;
				case "Alpha":
					sTableName = "tblAlpha";
					break;
				case "Spectrum":
					sTableName = "tblSpectrum";
					break;
				case "NormtorsaNornt1":
					sTableName = "tblNormtorsaNornts1";
					break;
				case "NormtorsaNornt2":
					sTableName = "tblNormtorsaNornts2";
					break;
				case "NormtorsaNornt3":
					sTableName = "tblNormtorsaNornts3";
					break;
				case "FocalSlow1":
					sTableName = "tblFocalSLow1";
					break;
				case "FocalSlow2":
					sTableName = "tblFocalSLow2";
					break;
				case "FocalSlow3":
					sTableName = "tblFocalSLow3";
					break;
				case "Spikes1":
					sTableName = "tblSpikes1";
					break;
				case "Spikes2":
					sTableName = "tblSpikes2";
					break;
				case "Spikes3":
					sTableName = "tblSpikes3";
					break;
				case "Seizures1":
					sTableName = "tblSeizures1";
					break;
				case "Seizures2":
					sTableName = "tblSeizures2";
					break;
				case "Seizures3":
					sTableName = "tblSeizures3";
					break;
				case "Photic":
					sTableName = "tblPhotic";
					break;
				case "Hyperventilation":
					sTableName = "tblHyperventilation";
					break;
				case "Sleep":
					sTableName = "tblSleep";
					break;
			}

			// The selected item must be a SqlValue, as added by
			// comboBoxTableName_SelectionChangeCommitted.
			SqlValue selVal = comboBoxFieldName.SelectedItem as SqlValue;
			string sColumnName = CreateFieldName(sTableName, selVal);
			SqlValueTypeEnum fieldType = selVal.Type;

			string sRelation = comboBoxRelation1.Text;
			switch (sRelation)
			{
				case "equal to":
					sRelation = "=";
					break;
				case "not equal to":
					sRelation = "<>";
					break;
				case "≠":
					sRelation = "<>";
					break;
			}

			// As on the ID tab, only 1 means searching in current results.
			int domain = comboBoxDomainSQL.SelectedIndex;

			string query = CreateQuerySQL(sTableName, sColumnName, fieldType, comboBoxFieldValue1.Text, sRelation);
			Initialize(1, domain, query);

			textBoxSQL.Text = m_QueryString;
			// The archive tab receives the same text, so the query can be saved from there.
			textBoxSQLArchive.Text = m_QueryString;
		}

		private void FormSelectEEG_Load(object sender, System.EventArgs e)
		{
			// Focus starts on the result list, so arrow keys act on the results.
			ActiveControl = listView;
			listView.Select();
			listView.Focus();
		}

		private void FormSelectEEG_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// With KeyPreview on, the form sees these keys: Escape closes with Cancel, and
				// Enter runs the Open action.
				case Keys.Escape:
					DialogResult = DialogResult.Cancel;
					e.Handled = true;
					break;
				case Keys.Enter:
				{
					EventArgs ea = new EventArgs();
					ButOk_Click(sender, ea);
					e.Handled = true;
					break;
				}
			}
		}

		private void FormSelectEEG_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void listBoxSQLArchive_DoubleClick(object sender, System.EventArgs e)
		{
			// Runs the text box content, which SelectedIndexChanged fills with the selected
			// entry's body.
			ExecuteSql(textBoxSQLArchive.Text);
		}

		private void listBoxSQLArchive_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Acts on the currently selected entry rather than on a hit test at the mouse
			// position; only the right button leads to the delete prompt.
			QueryArchiveEntry qh = listBoxSQLArchive.SelectedItem as QueryArchiveEntry;
			if (qh == null)
				return;
			if (e.Button == MouseButtons.Right)
			{
				// remove item
				DialogResult dr = MessageBox.Show("Delete this item: " + qh.Name + "?", "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr == DialogResult.Yes)
				{
					string strDelete = "Name='" + (qh.Name != null ? qh.Name.Replace("'", "''") : qh.Name) + "'";
					bool res = EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReporter.Database, "tblQueries", strDelete);
					if (!res)
					{
						MessageBox.Show("Cannot delete item: " + qh.Name, "EEG Reporter");
					}
					else
					{
						// Clearing the text first keeps the refresh's new selection from offering
						// to archive the deleted body.
						textBoxSQLArchive.Text = "";
						RefreshSqlArchiveListBox("");
					}
				}
			}
		}

		private void listView_Resize(object sender, System.EventArgs e)
		{
			// Rescales every column on each resize, keeping the initial proportions.
			ResetColumnWidths();
		}

		private void FormSelectEEG_Activated(object sender, System.EventArgs e)
		{
			// focus current selection
			foreach (ListViewItem lvi in listView.Items)
			{
				// Gives focus to the first selected item and scrolls it into view when the form
				// becomes active.
				if (lvi.Selected)
				{
					lvi.Focused = true;
					lvi.EnsureVisible();
					break;
				}
			}
		}

		private void tabControl1_Enter(object sender, System.EventArgs e)
		{
			// While the tab control has focus, the default button becomes the selected tab's
			// Search or Execute Query button.
			if (tabControl1.SelectedTab == tabPageIDSearch)
				AcceptButton = buttonSearch;
			if (tabControl1.SelectedTab == tabPageSQLSearch)
				AcceptButton = buttonSearchSQL;
			if (tabControl1.SelectedTab == tabPageSQLArchive)
				AcceptButton = buttonExecuteSQL;
		}
	}
}
