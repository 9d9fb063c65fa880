/*
 * Shows tblArchive rows as EEG reports in a sortable ListView and lets the user pick one or more
 * of them by EEG id. Three tabs build the query: ID Search turns form fields into WHERE
 * conditions, Advanced Search builds a one-condition query against a chosen section table, and
 * Query Archive runs or saves named SQL kept in tblQueries. Every search ends in Initialize. When
 * "current results" is chosen, Initialize first merges the new query with the current one, then
 * runs it through NewDataSet and refills the list with RefreshListView. m_QueryString holds the
 * last query run, and m_NewEEG carries ids in (to preselect) and out (after OK).
 */
namespace EEGReportControl {
    using System ;
    using System.Data ;
    using System.Drawing ;
    using System.Collections ;
    using System.Globalization ;
    using System.ComponentModel ;
    using System.Windows.Forms ;

    using EEGServices ;
    using EEGDatabase ;

    /// <summary>
    /// Dialog to select one EEG report from the database.
    /// Shows ID (FamName FirstName), Date, Patient's name, Patient's DOB, Sex,
    /// Account, Med.rec.no. columns in a ListView.
    /// Allows to search EEGs by date and/or name of the EEG.
    /// </summary>
    public class FormSelectEEG : Form {
        /// <summary>
        /// Table name for the "Identification" section. CreateQuerySQL compares against it so that
        /// a search on tblArchive itself adds no second FROM entry and no join.
        /// </summary>
        private const string c_tblID = "tblArchive" ;
        /// <summary>
        /// First entry of ComboBoxID. buttonSearch_Click turns it into an empty ID, so no ID
        /// condition is added.
        /// </summary>
        private const string ID_None = "(None)" ;

        private System.Windows.Forms.Panel Panel1;
        private System.Windows.Forms.Panel PanelButtons;
        private System.Windows.Forms.Button ButOk;
        private System.Windows.Forms.Button ButCancel;
        private System.Windows.Forms.Label LabelRecNumber;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeaderEegName;
        private System.Windows.Forms.ColumnHeader columnHeaderExamDate;
        private System.Windows.Forms.ColumnHeader columnHeaderPatientDate;
        private System.Windows.Forms.ColumnHeader columnHeaderDOB;
        private System.Windows.Forms.ColumnHeader columnHeaderSex;
        private System.Windows.Forms.ColumnHeader columnHeaderMedRec;
        private System.Windows.Forms.ColumnHeader columnHeaderAccount;
        private System.Windows.Forms.ColumnHeader columnHeaderReportTime;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageIDSearch;
        private System.Windows.Forms.TabPage tabPageSQLSearch;
        private System.Windows.Forms.GroupBox groupBoxSearchCriteria;
        private System.Windows.Forms.TextBox TextAccount;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.DateTimePicker DateTimePickerDOB;
        private System.Windows.Forms.ComboBox ComboBoxSex;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.DateTimePicker DateTimePickerReportTo;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.DateTimePicker DateTimePickerReportFrom;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker DateTimePickerExamTo;
        private System.Windows.Forms.Label Label7;
        private System.Windows.Forms.DateTimePicker DateTimePickerExamFrom;
        private System.Windows.Forms.ComboBox ComboBoxID;
        private System.Windows.Forms.TextBox TextMedRecord;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.Label Label3;
        private System.Windows.Forms.TextBox TextPatient;
        private System.Windows.Forms.Label Label2;
        private System.Windows.Forms.TextBox TextEEG;
        private System.Windows.Forms.Label Label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox comboBoxDomain;
        private System.Windows.Forms.Button buttonSearchSQL;
        private System.Windows.Forms.ComboBox comboBoxDomainSQL;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBoxSQL;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox comboBoxFieldValue1;
        private System.Windows.Forms.ComboBox comboBoxRelation1;
        private System.Windows.Forms.ComboBox comboBoxFieldName;
        private System.Windows.Forms.ComboBox comboBoxTableName;
        private System.Windows.Forms.TabPage tabPageSQLArchive;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxSQLArchive;
        private System.Windows.Forms.ListBox listBoxSQLArchive;
        private System.Windows.Forms.Button buttonExecuteSQL;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button buttonSaveSQL;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Supplies Database for every query and Combos, the per-form field lists read by the
        /// advanced-search combos.
        /// </summary>
        private EegReporter m_EegReporter = null ;
        /// <summary>
        /// The SQL last passed to the database by Initialize, after any merge. It is the left side
        /// of the next "current results" merge and the text shown on the SQL tabs.
        /// </summary>
        private string m_QueryString = "" ;
        /// <summary>
        /// Result of the last query. RefreshListView reads its first table by column position, in
        /// the order GetGridFields produces.
        /// </summary>
        private DataSet m_DataSet = null ;
        /// <summary>
        /// Eight column definitions built by CreateColumnsDef. Their order fixes the SELECT list
        /// and therefore the ItemArray positions 0..7 used when filling rows.
        /// </summary>
        private EEGColumnDef[] m_ColumnsDef = null ;
        /// <summary>
        /// EEG ids: set by the caller to preselect the first one, and filled by ButOk_Click with
        /// every selected row's id.
        /// </summary>
        private string[] m_NewEEG = null ;
        private string m_EEGName = "" ;
        private string m_PatientName = "" ;
        private string m_IDName = "" ;
        private string m_MedRecord = "" ;
        /// <summary>
        /// Search criteria copied from the ID Search controls by buttonSearch_Click. For the date
        /// fields DateTime.MinValue (from, DOB) and DateTime.MaxValue (to) mean "picker unchecked".
        /// </summary>
        private DateTime m_EEGDateFrom = DateTime.Today ;
        private DateTime m_EEGDateTo = DateTime.Today ;
        private DateTime m_ReportDateFrom = DateTime.Today ;
        private DateTime m_ReportDateTo = DateTime.Today ;
        /// <summary>
        /// Chooses the ORDER BY that CreateQueryID appends. It stays byDate in this class, giving
        /// ORDER BY DATE, EEG.
        /// </summary>
        private TEEGSort m_SortBy = TEEGSort.byDate ;
        private DateTime m_DOB = DateTime.Today ;
        private string m_Sex = "" ;
        private string m_Account = "" ;
        /// <summary>
        /// Number of designer columns (8), read before any extra column exists. A count above it
        /// means the advanced-search column is present.
        /// </summary>
        private int m_ColumnCount = -1 ;
        /// <summary>
        /// Column searched by the last advanced query. When it is non-empty, rows carry a ninth
        /// value and the list shows a ninth column with this caption.
        /// </summary>
        private string m_SQLColumnName = "" ;
        /// <summary>
        /// Width table: index 0 is the sum of the designer widths, 1..m_ColumnCount are those
        /// widths, and the last slot is the extra column's width or 0. With the designer values
        /// this is 684, 122, 93, 113, 85, 31, 90, 69, 81, 0.
        /// </summary>
        private int[] m_ColumnWidths = null ;
        /// <summary>
        /// Always m_ColumnCount+2: one sum slot, one slot per designer column and one slot for the
        /// extra column.
        /// </summary>
        private int m_ColumnWidthsLen = 0 ;
        /// <summary>
        /// Rows of tblQueries (Name, SqlBody) from the last archive refresh.
        /// </summary>
        private DataSet m_QueriesDataSet = null ;

        #region Interface

        /// <summary>
        /// Sets up the sorter and width table, then loads the Protocol (ID) combo and the query
        /// archive. If the ID query cannot be created or opened, it returns early, so the archive
        /// list stays empty too.
        /// </summary>
        public FormSelectEEG (EegReporter eegReporter) {
            // Must run first: every control field used below is created here.
            InitializeComponent();

            // Starts sorted on column 1 (Exam Date) with Order -1. listView_ColumnClick flips the
            // sign when the same column is clicked again.
            ListViewItemComparer comparer = new ListViewItemComparer ();
            comparer.Column = 1 ;
            comparer.Order = -1 ;
            listView.ListViewItemSorter = comparer ;

            m_EegReporter = eegReporter ;

            // Read while the list has only the designer columns; RefreshListView compares
            // Columns.Count against this to know whether the extra column exists.
            m_ColumnCount = this.listView.Columns.Count ;

            // Slot 0 accumulates the total while slots 1..8 take each column's width, so
            // ResetColumnWidths can later scale every column by width/total.
            CreateColumnsDef ();
            m_ColumnWidthsLen = m_ColumnCount+2 ;
            m_ColumnWidths = new int[m_ColumnWidthsLen] ;
            m_ColumnWidths[0] = 0 ;
            int j = 1 ;
            foreach (ColumnHeader eachCol in this.listView.Columns) {
                m_ColumnWidths[j] = eachCol.Width ;
                m_ColumnWidths[0] += eachCol.Width ;
                j++ ;
            }

            // Fills the Protocol combo with every distinct ID in tblArchive, after the "(None)"
            // entry.
            QueryImpl query = m_EegReporter.Database.NewQuery () ;
            if (query==null)
                return ;
            query.Add ("SELECT distinct tblArchive.ID") ; 
            query.Add (" FROM tblArchive") ;
            query.Add (" ORDER BY tblArchive.ID") ;

            if (!query.Open())
                return ;

            int nRecs = query.RecordCount ;
            ComboBoxID.Items.Clear() ;
            ComboBoxID.Items.Add (FormSelectEEG.ID_None) ;

            // FieldByName reads the current row, so NextRow must follow each read. The loop count
            // comes from RecordCount.
            for ( int i=0 ; i<nRecs ; i++ ) {
                string id = query.FieldByName ("ID") ;
                ComboBoxID.Items.Add (id)  ;  
                query.NextRow () ;
            }
            query.Close () ;
            query = null ;
            // Starts on "(None)", so a search without picking a protocol adds no ID condition.
            ComboBoxID.SelectedIndex = 0 ;
            // Loads the saved queries from tblQueries into the archive list box.
            RefreshSqlArchiveListBox() ;
        }

        /// <summary>
        /// Disposes the designer container, which owns toolTip1, then the form itself.
        /// </summary>
        protected override void Dispose (bool disposing) {
            if (disposing && components != null) {
                components.Dispose () ;
            }
            base.Dispose (disposing) ;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Tab indexes 0 (ID Search), 1 (Advanced Search) and 2 (Query Archive)
        /// are the numbers that Initialize, RefreshListView and tabControl1_SelectedIndexChanged
        /// test. KeyPreview lets FormSelectEEG_KeyDown see Enter and Escape from any control.
        /// Because ButOk carries DialogResult.OK, clicking it closes the dialog.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSelectEEG));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.PanelButtons = new System.Windows.Forms.Panel();
            this.ButOk = new System.Windows.Forms.Button();
            this.ButCancel = new System.Windows.Forms.Button();
            this.LabelRecNumber = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderEegName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderExamDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPatientDate = new System.Windows.Forms.ColumnHeader();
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
            this.Panel1.Controls.Add(this.PanelButtons);
            this.Panel1.Controls.Add(this.LabelRecNumber);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel1.Location = new System.Drawing.Point(0, 477);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(704, 32);
            this.Panel1.TabIndex = 4;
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
            this.ButOk.Text = "Ok";
            this.ButOk.Click += new System.EventHandler(this.ButOk_Click);
            // 
            // ButCancel
            // 
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.Location = new System.Drawing.Point(80, 4);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(80, 24);
            this.ButCancel.TabIndex = 14;
            this.ButCancel.Text = "Cancel";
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
                this.columnHeaderPatientDate,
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
            // columnHeaderPatientDate
            // 
            this.columnHeaderPatientDate.Text = "Patient Name";
            this.columnHeaderPatientDate.Width = 113;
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
            this.label23.Location = new System.Drawing.Point(368, 104);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(128, 16);
            this.label23.TabIndex = 57;
            this.label23.Text = "Domain:";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TextAccount
            // 
            this.TextAccount.Location = new System.Drawing.Point(432, 72);
            this.TextAccount.Name = "TextAccount";
            this.TextAccount.Size = new System.Drawing.Size(224, 20);
            this.TextAccount.TabIndex = 7;
            this.TextAccount.Text = "";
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
            // 
            // ComboBoxID
            // 
            this.ComboBoxID.Location = new System.Drawing.Point(432, 48);
            this.ComboBoxID.Name = "ComboBoxID";
            this.ComboBoxID.Size = new System.Drawing.Size(224, 21);
            this.ComboBoxID.TabIndex = 4;
            // 
            // TextMedRecord
            // 
            this.TextMedRecord.Location = new System.Drawing.Point(432, 24);
            this.TextMedRecord.Name = "TextMedRecord";
            this.TextMedRecord.Size = new System.Drawing.Size(224, 20);
            this.TextMedRecord.TabIndex = 2;
            this.TextMedRecord.Text = "";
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
            this.textBoxSQL.Text = "SELECT * FROM tblAlpha WHERE tblAlpha.AlphaLocation='temporal';";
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
            this.toolTip1.SetToolTip(this.comboBoxFieldValue1, "Form field value");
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
            this.toolTip1.SetToolTip(this.comboBoxFieldName, "Form field name");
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
            this.toolTip1.SetToolTip(this.comboBoxTableName, "Form name");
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
            this.textBoxSQLArchive.Text = "SELECT * FROM tblAlpha WHERE tblAlpha.AlphaLocation='temporal';";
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

        /// <summary>
        /// Runs a query and shows its rows. It returns "" if there is no database or if several
        /// rows match, and null after a warning if the query fails or returns nothing. If exactly
        /// one row matches, it returns that row's EEG id (column 0). A domain of 1 ("current
        /// results") merges the query with the current one; any other value runs it as given.
        /// </summary>
        public string Initialize (int selectedTab, int domain, string myQueryString) {
            if (m_EegReporter.Database==null)
                return "" ;

            // Changing the tab here fires tabControl1_SelectedIndexChanged while m_QueryString
            // still holds the previous query. The tab-1 and tab-2 callers therefore rewrite their
            // text boxes after this call returns.
            tabControl1.SelectedIndex = selectedTab ;
            if (domain == 1) {
                m_QueryString = MergeQueryWith(myQueryString);
            } else {
                m_QueryString = myQueryString ;
            }

            // m_QueryString and m_DataSet are replaced even when the result is empty. In that case
            // the list keeps showing the previous rows, because RefreshListView is not reached.
            m_DataSet = NewDataSet (m_QueryString) ;
            if (m_DataSet==null || m_DataSet.Tables[0].Rows.Count==0) {
                string message="No records for this criteria" ;
                string caption = "Load EEG" ;
                MessageBox.Show (message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning) ;
                return null ;
            }

            // After each ID search the date pickers are unchecked, so the next search has no date
            // limits unless the user checks them again.
            if (selectedTab == 0) {
                this.DateTimePickerExamFrom.Checked    = false ;
                this.DateTimePickerExamTo.Checked      = false ;
                this.DateTimePickerReportFrom.Checked  = false ;
                this.DateTimePickerReportTo.Checked    = false ;
                this.DateTimePickerDOB.Checked         = false;
            }

            int nRecs =  m_DataSet.Tables[0].Rows.Count  ;
            LabelRecNumber.Text = "Total number of records: " + nRecs ;

            // Runs only with at least one row, which RefreshListView relies on when it selects
            // Items[0].
            RefreshListView () ;

            if (nRecs == 1) {
                // ItemArray[0] is tblArchive.EEG, because GetGridFields lists it first.
                return (string) m_DataSet.Tables[0].Rows[0].ItemArray[0];
            } else if (nRecs == 0) {
                return null;
            } else {
                return "";
            }
        }
        /// <summary>
        /// Builds SELECT from the new query, FROM tblArchive plus the extra tables of both queries,
        /// and WHERE as the old conditions AND the new ones. ORDER BY parts are dropped and no ';'
        /// is added. Example: old "SELECT f FROM tblArchive, tblAlpha WHERE a=1;" and new "SELECT g
        /// FROM tblArchive, tblAlpha WHERE b=2;" give "SELECT g FROM tblArchive, tblAlpha WHERE a=1
        /// AND b=2".
        /// </summary>
        private string MergeQueryWith (string queryToMergeWith) {
            string mergedQuery = "" ;
            // 1st
            string sqlSelect = "", sqlFrom = "", sqlWhere = "", sqlOrder = "" ;
            this.Decompose (m_QueryString, ref sqlSelect, ref sqlFrom, ref sqlWhere, ref sqlOrder) ;
            // 2nd
            string sqlSelect2="", sqlFrom2="", sqlWhere2="", sqlOrder2="" ;
            this.Decompose (queryToMergeWith, ref sqlSelect2, ref sqlFrom2, ref sqlWhere2, ref sqlOrder2) ;
            string sqlSelectMerged = sqlSelect2 ;

            // Everything from the first comma onward, i.e. the tables after tblArchive with a
            // leading comma. For "FROM tblArchive, tblAlpha" this is ", tblAlpha"; with no comma
            // it is "".
            string sqlFromTableColumns = sqlFrom.IndexOf(',') != -1 ? sqlFrom.Substring(sqlFrom.IndexOf(',')) : "" ; 
            string sqlFrom2TableColumns = sqlFrom2.IndexOf(',') != -1 ? sqlFrom2.Substring(sqlFrom2.IndexOf(',')) : "" ;
            string sqlFrom2merged = "FROM tblArchive" + sqlFromTableColumns + sqlFrom2TableColumns ;
            // Drops repeated tables: "FROM tblArchive, tblAlpha, tblAlpha" becomes "FROM
            // tblArchive, tblAlpha".
            sqlFrom2merged = this.RemoveIdentical (sqlFrom2merged, ",") ;

            // A new query without a WHERE clause keeps the current WHERE clause as it is.
            string sqlWhereMerged = sqlWhere2=="" ? sqlWhere : (sqlWhere!="" ? sqlWhere + " AND " : "WHERE ") + sqlWhere2.Remove(0, "WHERE ".Length) ;
            // Drops a condition repeated by both queries, so merging the same search twice does
            // not grow the WHERE clause.
            sqlWhereMerged = this.RemoveIdentical (sqlWhereMerged, " AND") ; 
            mergedQuery = sqlSelectMerged.Trim () + " " + sqlFrom2merged.Trim () + " " + sqlWhereMerged.Trim () ;
            return mergedQuery ;
        }
        /// <summary>
        /// Removes later repeats of delimiter-separated segments. The first segment runs from the
        /// first space up to the first dlm, and each following segment runs up to the next dlm.
        /// Every later occurrence of dlm+segment is cut out. Example with " AND": "WHERE a=1 AND
        /// b=2 AND a=1" reads segment " a=1" and removes " AND a=1", giving "WHERE a=1 AND b=2".
        /// The final segment is never a search key itself, but it is removed when it repeats an
        /// earlier one.
        /// </summary>
        private string RemoveIdentical (string src, string dlm) {
            string target = src ;
            int from = target.IndexOf (" ") ;
            if (from == -1)
                return target ;
            int to = target.IndexOf (dlm, from) ;
            if (to == -1)
                return target ;

            string sub = target.Substring (from, to-from) ;
            while (true) {
                // Searches only after the current segment's end, so the first occurrence always
                // stays.
                int posDupl = target.IndexOf (dlm + sub, to) ;
                while (posDupl != -1) {
                    target = target.Remove (posDupl, sub.Length + dlm.Length) ;
                    posDupl = target.IndexOf (dlm + sub, to) ;
                }
                // Advances past the delimiter to the next segment; the loop ends when no further
                // delimiter exists.
                from = to + dlm.Length ;
                if (from >= target.Length)
                    break ;
                to = target.IndexOf (dlm, from) ;
                if (to == -1)
                    break ;
                sub =  target.Substring (from, to-from)  ;
            }
            return target ;
        }
        /// <summary>
        /// Splits query into four components: SQL Select, SQL From, SQL Where, SQL Order
        /// </summary>
        /// <param name="query">Composed query</param>
        /// <param name="sqlSelect">SQL Select</param>
        /// <param name="sqlFrom">SQL From</param>
        /// <param name="sqlWhere">SQL Where</param>
        /// <param name="sqlOrder">SQL Order</param>
        private void Decompose (string query, ref string sqlSelect, ref string sqlFrom, ref string sqlWhere, ref string sqlOrder) {
            // Splits on the last "FROM ", "WHERE " and "ORDER " (case sensitive, each with a
            // trailing space). Each part is trimmed of trailing ';', spaces, tabs and newlines.
            // Example: "SELECT a FROM t WHERE x=1 ORDER BY a;" gives "SELECT a", "FROM t", "WHERE
            // x=1" and "ORDER BY a". A query without FROM becomes all SELECT.
            sqlSelect = "";
            sqlFrom  = "";
            sqlWhere = "";
            sqlOrder = "";

            char[] trimChar = { ';', ' ', '\t', '\n' } ;
            int indexFrom = query.LastIndexOf ("FROM ") ;
            if (indexFrom == -1) {
                sqlSelect = query.TrimEnd (trimChar) ;
                return ;
            }
            // indexFrom-1 also drops the character just before FROM, normally the separating
            // space.
            sqlSelect = query.Substring (0, indexFrom-1).TrimEnd (trimChar) ;

            int indexWhere = query.LastIndexOf ("WHERE ") ;
            int indexOrder = query.LastIndexOf ("ORDER ") ;
            if (indexWhere != -1) {
                sqlFrom = query.Substring (indexFrom, indexWhere - indexFrom).TrimEnd (trimChar) ;
                if (indexOrder != -1) {
                    sqlWhere = query.Substring (indexWhere, indexOrder-indexWhere).TrimEnd (trimChar) ;
                    sqlOrder = query.Substring (indexOrder).TrimEnd (trimChar) ;
                    return ;
                } else {
                    sqlWhere = query.Substring (indexWhere).TrimEnd (trimChar) ;
                    sqlOrder = ""  ;
                    return ;
                }
            }
            // No WHERE: FROM runs up to ORDER if present, otherwise to the end.
            sqlWhere = "" ;
            if (indexOrder != -1) {
                sqlFrom = query.Substring (indexFrom, indexOrder - indexFrom).TrimEnd (trimChar) ;
                sqlOrder = query.Substring (indexOrder).TrimEnd (trimChar) ;
            } else {
                sqlFrom = query.Substring (indexFrom).TrimEnd (trimChar);
                sqlOrder = "" ;
            }
        }
        /// <summary>
        /// Reloads the archive list box from tblQueries, one QueryArchiveEntry per row (Name,
        /// SqlBody). If the query cannot be created or opened, it returns and leaves the list as it
        /// was.
        /// </summary>
        private void RefreshSqlArchiveListBox () {
            // get archived queries:
            QueryImpl archivedQuery = m_EegReporter.Database.NewQuery () ;
            if ( null == archivedQuery ) {
                return ;
            }
            archivedQuery.Add ("SELECT Name, SqlBody FROM tblQueries") ;
            if (! archivedQuery.Open ()) {
                return ;
            }
            // The dataset is taken before Close, and only that reference is used afterwards.
            m_QueriesDataSet = archivedQuery.Dataset ;
            archivedQuery.Close () ;
       
            // BeginUpdate/EndUpdate suppress redrawing while all items are replaced. Sorted=true
            // on the list box orders the entries.
            listBoxSQLArchive.BeginUpdate() ;
            listBoxSQLArchive.Items.Clear() ;
            listBoxSQLArchive.ValueMember = "Name" ;

            foreach ( DataRow row in m_QueriesDataSet.Tables[0].Rows ) {
                QueryArchiveEntry Entry =  new QueryArchiveEntry ((string)row.ItemArray.GetValue (0), (string)row.ItemArray.GetValue(1));
                listBoxSQLArchive.Items.Add (Entry) ;
            }
            listBoxSQLArchive.EndUpdate() ;
        }

        /// <summary>
        /// [getter,setter] Gets or sets identification of EEG(s) that should
        /// be selected in the list view.
        /// </summary>
        public string[] NewEEG {
            // OUT
            get { return m_NewEEG ; }
            // IN
            set { 
                // Only element 0 is used for preselection in RefreshListView. Set it before the
                // search that fills the list.
                m_NewEEG = value ;
            }
       } 

        /// <summary>
        /// Get database fields that have proper values for grid of this dialog.
        /// Proper values depend on relation between tables within database.
        /// </summary>
        /// <returns>Comma-delimited fields names</returns>
        public string GetGridFields () { 
            // Returns
            // "tblArchive.EEG,tblArchive.[DATE],tblArchive.NAME,tblArchive.DOB,tblArchive.SEX,tblArchive.MEDREC,tblArchive.ACCOUNT,tblArchive.DateModified".
            // DATE is bracketed because it is a reserved word in SQL. Requires CreateColumnsDef to
            // have run, since it reads exactly eight entries.
            string fields="" ;
            const int nColumns = 8 ;
            for (  int iCol = 0 ; iCol<nColumns  ; iCol++ ) {
                if (iCol>0)
                    fields += "," ;
                EEGColumnDef testCol =  (EEGColumnDef) m_ColumnsDef.GetValue(iCol)  ;
                string id = testCol.m_ColumnID ;
                id = 0==String.Compare (id, "DATE", true) ? "[DATE]" : id;
                fields += "tblArchive." + id ;
            }
            return fields ;
        }

        #endregion  // Interface

        /// <summary>
        /// Runs on first show, after any Initialize call made before ShowDialog. It moves focus to
        /// the list and scrolls the selected row into view.
        /// </summary>
        private void FormSelectEEG_Load(object sender, System.EventArgs e) {
            // This is the only way I could find to ensure that list is focused and
            // selected item is visible
            this.ActiveControl = listView;
            listView.Select () ;
            // Only the first selected item gets focus; RefreshListView selects at most one row.
            foreach ( ListViewItem lvi in listView.Items )
                if ( lvi.Selected ) {
                lvi.Focused = true ;
                lvi.EnsureVisible () ;
                break ;
                }
            listView.Focus () ;
        }
        /// <summary>
        /// KeyPreview routes keys from every control here. Escape closes with Cancel. Enter calls
        /// ButOk_Click, which closes only when at least one row is selected.
        /// </summary>
        private void FormSelectEEG_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            switch (e.KeyCode) {
            case Keys.Escape :
                DialogResult = DialogResult.Cancel ;
                e.Handled = true ;
                break ;
            case Keys.Enter :
                EventArgs myEventArgs = new EventArgs();
                ButOk_Click (sender, myEventArgs) ;
                e.Handled = true ;
                break ;
            default :
                break ;
            }
        }
        private void FormSelectEEG_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
        }
        /// <summary>
        /// Column order here fixes the SELECT order and so the ItemArray positions RefreshListView
        /// reads. GetGridFields uses each entry's m_ColumnID.
        /// </summary>
        private void CreateColumnsDef () {
            m_ColumnsDef = (EEGColumnDef[]) Array.CreateInstance (typeof (EEGColumnDef), 8) ;
            EEGColumnDef columnDef = new EEGColumnDef ("EEG", "EEG Name") ;
            m_ColumnsDef.SetValue (columnDef, 0) ;
            columnDef = new EEGColumnDef ("DATE", "Exam Date"   ) ;
            m_ColumnsDef.SetValue (columnDef, 1) ;
            columnDef = new EEGColumnDef ("NAME", "Patient Name") ;
            m_ColumnsDef.SetValue (columnDef, 2) ;
            columnDef = new EEGColumnDef ("DOB",  "DOB"         ) ;
            m_ColumnsDef.SetValue (columnDef, 3) ;
            columnDef = new EEGColumnDef ("SEX",  "Sex"         ) ;
            m_ColumnsDef.SetValue (columnDef, 4) ;
            columnDef = new EEGColumnDef ("MEDREC", "Med Record") ;
            m_ColumnsDef.SetValue (columnDef, 5) ;
            columnDef = new EEGColumnDef ("ACCOUNT", "Account"  ) ;
            m_ColumnsDef.SetValue (columnDef, 6) ;
            columnDef = new EEGColumnDef ("DateModified", "Report Date") ;
            m_ColumnsDef.SetValue (columnDef, 7) ;
        }
        /// <summary>
        /// Returns null if the column definitions are missing, the query cannot be created, or Open
        /// leaves status qsFail. Otherwise it returns the query's dataset, taken before Close.
        /// </summary>
        private DataSet NewDataSet (string myQueryString) {
            if (m_ColumnsDef==null)
                return null ;
            QueryImpl query = m_EegReporter.Database.NewQuery (myQueryString) ;
             if (query==null)
                return null ;
            query.Open () ;
            if (query.Status == TQueryStatus.qsFail)
                return null ;
            DataSet dataset = query.Dataset ;
            query.Close () ;
            return dataset ;
        }

        /// <summary>
        /// Builds a single-condition query and records columnName so RefreshListView shows it as a
        /// ninth column. Example: tblAlpha, AlphaLocation, String, "temporal", "like" gives "SELECT
        /// &lt;grid fields&gt;, tblAlpha.AlphaLocation FROM tblArchive, tblAlpha WHERE
        /// tblArchive.EEG=tblAlpha.EEG AND tblAlpha.AlphaLocation like 'temporal%';". With an empty
        /// table or column name, it returns the grid fields FROM tblArchive with no WHERE.
        /// </summary>
        private string CreateQuerySQL (string tblName, string columnName, SqlValueTypeEnum fldType, string columnValue, string relation) {
            m_SQLColumnName = columnName ;
            string szQuery = "SELECT " + GetGridFields() ;
            if ((tblName!="") && (columnName!="")) {
                szQuery += ", " + tblName + "." + columnName ;
            }

            szQuery += " FROM tblArchive" ;
            
            if ((tblName!="") && (columnName!="")) {
                szQuery += (FormSelectEEG.c_tblID != tblName) ? ", " + tblName : "";
               
                // "like" also matches "not like", so both get a trailing % and act as a prefix
                // match.
                string intro         = (-1 != relation.IndexOf("like"))     ? "%" : "" ;
                // String, StringInt and StringCombo values are quoted with inner quotes doubled.
                // Any other type goes through FormatUnquotedValue.
                string introFieldVal = (fldType == SqlValueTypeEnum.String || fldType == SqlValueTypeEnum.StringInt  || fldType == SqlValueTypeEnum.StringCombo) ? "'" : "";
                // Section tables are tied to the archive by their EEG column; tblArchive needs no
                // join.
                string joinTables    = (FormSelectEEG.c_tblID != tblName) ? "tblArchive.EEG=" + tblName + ".EEG AND " : "" ;
                string fieldValue    = (introFieldVal != "") ? introFieldVal + columnValue.Replace ("'", "''") + intro + introFieldVal : FormatUnquotedValue (columnValue, intro) ;

                szQuery += " WHERE " + joinTables + tblName + "." + columnName + " " + relation + " " + fieldValue + ";" ;
            }

            return szQuery;
        }
        /// <summary>
        /// Leaves true/false and finite numbers unquoted (plus % for like); anything else is quoted
        /// with inner quotes doubled. Examples: "12.5" stays 12.5, "abc" becomes 'abc', and "NaN"
        /// parses to NaN, so it is rejected as a number and becomes 'NaN'.
        /// </summary>
        private static string FormatUnquotedValue (string columnValue, string intro) {
            string value = columnValue.Trim () ;
            if (0 == String.Compare (value, "true", true) || 0 == String.Compare (value, "false", true)) {
                return value + intro ;
            }
            double number ;
            if (Double.TryParse (value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out number) && !Double.IsInfinity (number) && !Double.IsNaN (number)) {
                return value + intro ;
            }
            return "'" + columnValue.Replace ("'", "''") + intro + "'" ;
        }
        /// <summary>
        /// Builds the ID Search query from the m_ fields. Non-empty conditions are joined with AND
        /// in a fixed order: text fields as prefix "like 'x%'" matches, ID as an exact match, and
        /// dates as #MM/dd/yyyy# literals. Clearing m_SQLColumnName makes RefreshListView drop the
        /// extra column.
        /// </summary>
        private string CreateQueryID () {
            m_SQLColumnName = "";
            string szQuery = "SELECT " + GetGridFields() + " FROM tblArchive" ;
            string szCond = "" ;

           // EEG Like
            if ( m_EEGName!="" ) {
                szCond += "EEG like '" + m_EEGName.Replace ("'", "''") + "%'" ;
            }
            // Lastname, firstname like
            if ( m_PatientName != "" ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "NAME like '" + m_PatientName.Replace ("'", "''") + "%'" ;
            }
            // Famname, firstname = 
            if (m_IDName!="" ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "ID='"+m_IDName.Replace ("'", "''")+"'" ;
            }
            // Med.record like
            if ( m_MedRecord != "" ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "MEDREC like '" + m_MedRecord.Replace ("'", "''") + "%'" ;
            }
            // Date range
            if ( ( m_EEGDateFrom != DateTime.MinValue ) && ( m_EEGDateTo != DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "[DATE] >= #" + m_EEGDateFrom.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "# AND [DATE] < #"+ m_EEGDateTo.AddDays(1).ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } else if ( ( m_EEGDateFrom != DateTime.MinValue ) && ( m_EEGDateTo == DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "[DATE] >= #" + m_EEGDateFrom.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } else if ( ( m_EEGDateFrom == DateTime.MinValue ) && ( m_EEGDateTo != DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "[DATE] < #" + m_EEGDateTo.AddDays(1).ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } 
            // Date modified range
            if ( ( m_ReportDateFrom != DateTime.MinValue ) && ( m_ReportDateTo != DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "DateModified >= #" + m_ReportDateFrom.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "# AND DateModified < #"+ m_ReportDateTo.AddDays(1).ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } else if ( ( m_ReportDateFrom != DateTime.MinValue ) && ( m_ReportDateTo == DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "DateModified >= #" + m_ReportDateFrom.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } else if ( ( m_ReportDateFrom == DateTime.MinValue ) && ( m_ReportDateTo != DateTime.MaxValue ) ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "DateModified < #" + m_ReportDateTo.AddDays(1).ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            } 
            // DOB
            if ( m_DOB != DateTime.MinValue ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "DOB = #" + m_DOB.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "#" ;
            }
            // Account like
            if ( m_Account  != "" ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "ACCOUNT like '" + m_Account.Replace ("'", "''") + "%'" ;
            }
            // SEX like
            if ( m_Sex  != "" ) {
                if (szCond != "")
                    szCond += " AND " ;
                szCond += "SEX like '" + m_Sex.Replace ("'", "''") + "%'" ;
            }

            if (szCond !="" ) {
                szQuery +=  " WHERE " + szCond ;
            }

            // An ORDER BY is always appended; MergeQueryWith drops it when results are merged.
            switch (m_SortBy) {
            case TEEGSort.byEEG :
                szQuery += " ORDER BY EEG;" ;
                break ;
            case TEEGSort.byPatient :
                szQuery += " ORDER BY LNAME, FNAME, EEG;" ;
                break ;
            case TEEGSort.byID :
                szQuery += " ORDER BY ID;" ;
                break ;
            case TEEGSort.byMedRecord:
                szQuery += " ORDER BY MEDREC;" ;
                break ;
            case TEEGSort.byDate :
                szQuery += " ORDER BY DATE, EEG;" ;
                break;
            }
            return szQuery ;
        }
        /// <summary>
        /// First adds, removes or renames the ninth column to fit the active tab and
        /// m_SQLColumnName, then refills all rows from m_DataSet, re-sorts, and selects a row.
        /// Values are read by position, so the query must list the grid fields first, plus the
        /// searched column at 8 if any.
        /// </summary>
        private void RefreshListView () {
            // Add/Remove column
            int columnThingToDo=0;
            // ID Search (tab 0) removes the extra column. Advanced Search (tab 1) removes it when
            // no column is searched and adds it when a column is searched but absent. Everything
            // else, including tab 2, keeps the current column set.
            if ((tabControl1.SelectedIndex==0) && (listView.Columns.Count>m_ColumnCount)) {
                columnThingToDo = -1 ;
            } else if ((tabControl1.SelectedIndex==1)) {
                if ((m_SQLColumnName=="") && (listView.Columns.Count>m_ColumnCount)) {
                    columnThingToDo = -1;
                } else if ((m_SQLColumnName!="") && (listView.Columns.Count==m_ColumnCount)) {
                    columnThingToDo = 1;
                }
            }

            switch (columnThingToDo) {
                case -1 :   // remove
                    listView.Columns.RemoveAt(listView.Columns.Count-1);
                    // Clearing the extra slot keeps the width total in ResetColumnWidths equal to
                    // the designer sum.
                    m_ColumnWidths[m_ColumnCount+1]=0;
                    ResetColumnWidths();
                    break ;
                case 1 :        // add
                    int width = 110;
                    listView.Columns.Add(m_SQLColumnName, width, HorizontalAlignment.Left);
                    m_ColumnWidths[m_ColumnCount+1]=width ;
                    ResetColumnWidths();
                    break ;
                case 0 :    // replace
                    // Only true when the ninth column exists (9 = m_ColumnWidthsLen-1); it is
                    // renamed to the last searched column.
                    if(listView.Columns.Count==m_ColumnWidthsLen-1) {
                        listView.Columns[listView.Columns.Count-1].Text=m_SQLColumnName ;
                    }
                    break;
                }

            if (m_DataSet==null)
                return ;

            // The sorter is detached while items are added and reattached for one Sort at the end.
            System.Collections.IComparer ls_sorter = listView.ListViewItemSorter ;
            listView.ListViewItemSorter = null ;

            this.SuspendLayout () ;
            listView.Items.Clear()      ;

            // Fill entries
            foreach ( DataRow row in m_DataSet.Tables[0].Rows ) {
                // Each DBNull value becomes an empty string; other values are cast to the type the
                // column is expected to hold.
                string id = (row.ItemArray[0]!=DBNull.Value) ? (string) row.ItemArray[0] : "" ;
                ListViewItem item = new ListViewItem (id) ;

                // "d" with the invariant culture gives MM/dd/yyyy.
                string szDate = row.ItemArray[1] != DBNull.Value ?
                    ((System.DateTime) row.ItemArray[1]).ToString("d", DateTimeFormatInfo.InvariantInfo) : "";
                item.SubItems.Add (szDate) ;
                string sEEGName = (row.ItemArray[2]!=DBNull.Value) ? (string) row.ItemArray[2] : "" ;
                item.SubItems.Add(sEEGName) ;
                string sDOB = row.ItemArray[3] != DBNull.Value ?
                    ((System.DateTime) row.ItemArray[3]).ToString("d", DateTimeFormatInfo.InvariantInfo) : "";
                item.SubItems.Add(sDOB) ;
                string sSex = (row.ItemArray[4]!=DBNull.Value) ? (string) row.ItemArray[4] : "" ;
                item.SubItems.Add(sSex) ;
                string sMedRecord = (row.ItemArray[5]!=DBNull.Value) ? (string) row.ItemArray[5] : "" ;
                item.SubItems.Add(sMedRecord) ;
                // Position 6 is ACCOUNT in the GetGridFields order.
                string sReportDate = (row.ItemArray[6]!=DBNull.Value) ? (string) (row.ItemArray[6]) : "" ;
                item.SubItems.Add(sReportDate) ;
                // "g" with the invariant culture gives the short date plus time for DateModified.
                string sModifiedReportTime = row.ItemArray[7] != DBNull.Value ?
                    ((System.DateTime) row.ItemArray[7]).ToString( "g", DateTimeFormatInfo.InvariantInfo ) : "";

                item.SubItems.Add( sModifiedReportTime ) ;
                // The searched column may hold text, numbers or flags. Exact unboxing casts try
                // string, then int, then bool. Any other stored type (for example double or a
                // date) is shown as an empty cell.
                if(m_SQLColumnName!="" && row.ItemArray.Length > 8) {
                    bool bConvertionDone =  false ;
                    string res = "" ;
                    try {
                        res = (string) row.ItemArray[8] ;
                    } catch {
                        bConvertionDone = true ;
                    }
                    if ( bConvertionDone) {
                        bConvertionDone = false ;
                        int ires = int.MaxValue;
                        try {
                            ires = (int) row.ItemArray[8] ;
                        } catch {
                            bConvertionDone = true ;
                        }
                        if ( bConvertionDone) {
                            bConvertionDone = false ;
                            bool fres = false ;
                            try {
                                fres = (bool) row.ItemArray[8] ;
                            } catch  {
                                bConvertionDone = true ;
                            }
                            if ( bConvertionDone) {
                                res = "" ;
                            } else{
                                res = fres.ToString() ;
                            }
                        } else {
                            res = ires.ToString();
                        }
                    }
                    item.SubItems.Add(res);
                }
                listView.Items.Add (item) ;
            }
            listView.ListViewItemSorter = ls_sorter ;
            listView.Sort();
            this.ResumeLayout () ;


            // Select appropriate item
            if (m_NewEEG!=null && m_NewEEG.Length>0 && m_NewEEG[0].Length>0) {
                foreach ( ListViewItem item in listView.Items ) {
                    if ( item.Text == m_NewEEG[0] ) {
                        item.Focused = true ;
                        item.Selected = true ;
                        item.EnsureVisible () ;
                        return;
                    }
                } 
            }
            // Items[0] exists because Initialize calls this only after checking that at least one
            // row was returned.
            listView.Items[0].Focused = true ;
            listView.Items[0].Selected = true ;
        }
        /// <summary>
        /// Scales every column so widths keep their designer proportions across the list's current
        /// width. Example at width 704 without the extra column: the total is 684, so EEG Name gets
        /// 704*122/684 = 125. With a 110-wide extra column the total becomes 794, EEG Name gets 108
        /// and the extra column gets 97. Integer division leaves a few pixels unused.
        /// </summary>
        private void ResetColumnWidths() {
            int sumW = this.listView.Width;
            int ttlW = m_ColumnWidths[0] + m_ColumnWidths[m_ColumnWidthsLen-1] ;
            for (int i=0; i<listView.Columns.Count; i++) {
                int curW = sumW*m_ColumnWidths[i+1]/ttlW;
                listView.Columns[i].Width=curW ;
            }
        }


        #region button handlers
        /// <summary>
        /// Copies the ID Search controls into the criteria fields and runs CreateQueryID's query.
        /// Unchecked pickers become the MinValue/MaxValue sentinels. A domain index of 1 ("current
        /// results") merges with the current query; any other index searches the whole table.
        /// </summary>
        private void buttonSearch_Click(object sender, System.EventArgs e) {
            m_EEGName     = this.TextEEG.Text ;
            m_PatientName = this.TextPatient.Text ;
            m_IDName = this.ComboBoxID.Text ;
            m_IDName = m_IDName==FormSelectEEG.ID_None ? "" : m_IDName;
            m_MedRecord = this.TextMedRecord.Text ;

            m_EEGDateFrom    = DateTimePickerExamFrom.Checked   ? DateTimePickerExamFrom.Value   : DateTime.MinValue ;
            m_EEGDateTo      = DateTimePickerExamTo.Checked     ? DateTimePickerExamTo.Value     : DateTime.MaxValue ;
            m_ReportDateFrom = DateTimePickerReportFrom.Checked ? DateTimePickerReportFrom.Value : DateTime.MinValue ;
            m_ReportDateTo   = DateTimePickerReportTo.Checked   ? DateTimePickerReportTo.Value   : DateTime.MaxValue ;
            m_DOB            = DateTimePickerDOB.Checked        ? DateTimePickerDOB.Value        : DateTime.MinValue ;

            m_Account = this.TextAccount.Text ;

            m_Sex = this.ComboBoxSex.Text ;

            int domain = comboBoxDomain.SelectedIndex;

            Initialize (0, domain, CreateQueryID());
        }

        /// <summary>
        /// Collects the Text (EEG id) of every selected row into NewEEG and sets OK. With no
        /// selection NewEEG stays null. The button's designer DialogResult still closes the dialog
        /// on a click, but Enter and double-click just return.
        /// </summary>
        private void ButOk_Click(object sender, System.EventArgs e) {
            ListView.SelectedListViewItemCollection selectedItems =  listView.SelectedItems ;
            m_NewEEG = null ;
            if (selectedItems.Count == 0 )
                return ;

            m_NewEEG = new string[selectedItems.Count] ;
            for ( int i=0 ; i<selectedItems.Count ; i++ ) {
                m_NewEEG[i] = selectedItems[i].Text ;
            }

            DialogResult = DialogResult.OK ;
        }
        private void listView_DoubleClick(object sender, System.EventArgs e) {
            ButOk_Click (sender, e) ;
        }
        /// <summary>
        /// Clicking the same column again reverses Order; a new column starts at Order 1.
        /// </summary>
        private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
            ListViewItemComparer sorter = (ListViewItemComparer) listView.ListViewItemSorter ;
            if(sorter.Column == e.Column) {
                sorter.Order = -sorter.Order ;
            } else {
                sorter.Order = 1 ;
            }
            sorter.Column = e.Column ;
            listView.Sort();
        }
        private void listView_ItemActivate(object sender, System.EventArgs e) {
        }
        private void listView_Enter(object sender, System.EventArgs e) {
        }

        #endregion // button handlers

        #region Advanced Search

        /// <summary>
        /// Tab 1 shows the current query and makes sure a section is selected; selecting one fills
        /// the field, value and relation combos. Tab 2 shows the query and selects its archive
        /// entry if one has the exact same text, otherwise it clears the selection.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e) {
            switch (tabControl1.SelectedIndex) { 
                case 1:
                    this.textBoxSQL.Text = m_QueryString ;
                    if ( -1 == comboBoxTableName.SelectedIndex) {
                        comboBoxTableName.SelectedIndex = 0 ;
                    }
                    break;
                case 2:
                    this.textBoxSQLArchive.Text = m_QueryString ;
                    SqlNameByBodyFromListBox (m_QueryString, listBoxSQLArchive, true) ;
                    break ;
                default:
                    break;
            }
        }
       /// <summary>
       /// Maps the visible section name to its table, then maps the relation text to SQL. It builds
       /// the query and runs it as tab 1, merged if "current results" is chosen. Text typed into
       /// the combos that matches no case makes it return without searching.
       /// </summary>
       private void buttonSearchSQL_Click (object sender, System.EventArgs e) {
            string tableName = this.comboBoxTableName.Text ;
            switch (tableName) {
                case "Identification" : 
                    tableName = FormSelectEEG.c_tblID ;
                    break ;
                case "Background" :
                    tableName = "tblBackground" ;
                    break ;
                case "Alpha" :
                    tableName = "tblAlpha" ;
                    break ;
                case "Spectrum" :
                    tableName = "tblSpectrum" ;
                    break ;
                case "NormtorsaNornt1" :
                    tableName = "tblNormtorsaNornts1" ;
                    break ;
                case "NormtorsaNornt2" :
                    tableName = "tblNormtorsaNornts2" ;
                    break ;
                case "NormtorsaNornt3" :
                    tableName = "tblNormtorsaNornts3" ;
                    break ;
                case "FocalSlow1" :
                    tableName = "tblFocalSLow1" ;
                    break ;
                case "FocalSlow2" :
                    tableName = "tblFocalSLow2" ;
                    break ;
                case "FocalSlow3" :
                    tableName = "tblFocalSLow3" ;
                    break ;
                case "Spikes1" :
                    tableName = "tblSpikes1" ;
                    break ;
                case "Spikes2" :
                    tableName = "tblSpikes2" ;
                    break ;
                case "Spikes3" :
                    tableName = "tblSpikes3" ;
                    break ;
                case "Seizures1" :
                    tableName = "tblSeizures1" ;
                    break ;
                case "Seizures2" :
                    tableName = "tblSeizures2" ;
                    break ;
                case "Seizures3" :
                    tableName = "tblSeizures3" ;
                    break ;
                case "Photic" :
                    tableName = "tblPhotic" ;
                    break ;
                case "Hyperventilation" :
                    tableName = "tblHyperventilation" ;
                    break ;
                case "Sleep" :
                    tableName = "tblSleep" ;
                    break ;
                default :
                    return ;
            }
            // The field combo holds SqlValue items added by
            // comboBoxTableName_SelectionChangeCommitted; CreateFieldName turns one into a column
            // name.
            SqlValue sqlValue = (this.comboBoxFieldName.SelectedItem) as SqlValue;
            string columnName = CreateFieldName (tableName, sqlValue);

            SqlValueTypeEnum fldType = sqlValue.Type ;
            string columnValue = this.comboBoxFieldValue1.Text ;

            string relation = this.comboBoxRelation1.Text ;
            // Word relations come from the string lists and symbols from the number list. "≠"
            // becomes "<>", while "like" and "not like" pass through unchanged.
            switch (relation) {
                case "equal to" :
                    relation = "=" ;
                    break;
                case "not equal to"  :
                    relation = "<>" ;
                    break;
                case "≠"  :
                    relation = "<>" ;
                    break;
                case "=" :
                case "<" :
                case ">" :
                case "like" :
                case "not like" :
                    break;
                default :
                    return ;
            }
            int domain = this.comboBoxDomainSQL.SelectedIndex;
            string newQuery = CreateQuerySQL (tableName, columnName, fldType, columnValue, relation) ;
            Initialize (1, domain, newQuery) ;
            this.textBoxSQL.Text = m_QueryString ;
            this.textBoxSQLArchive.Text = m_QueryString ;
        }
        /// <summary>
        /// For prefixed fields, drops the first three characters of the table name and prepends the
        /// rest. tblAlpha with "Location" gives "AlphaLocation"; otherwise VisibleName is used
        /// alone.
        /// </summary>
        private string CreateFieldName (string tblName, SqlValue sqlValue) {
            string res = sqlValue.Prefixed ? tblName.Substring (3)  +  sqlValue.VisibleName : sqlValue.VisibleName;
            return res ;
        }
        /// <summary>
        /// Forwards programmatic index changes (such as from the tab handler) to the same refill as
        /// a user choice.
        /// </summary>
        private void comboBoxTableName_SelectedIndexChanged (object sender, System.EventArgs e) {
            this.comboBoxTableName_SelectionChangeCommitted (sender, e) ;
        }
        /// <summary>
        /// As above, so setting SelectedIndex in code also refills the value and relation combos.
        /// </summary>
        private void comboBoxFieldName_SelectedIndexChanged (object sender, System.EventArgs e) {
            this.comboBoxFieldName_SelectionChangeCommitted (sender, e) ;
        }
        /// <summary>
        /// Fills the field combo for a section. A trailing 1, 2 or 3 is stripped so numbered
        /// sections share one field list, e.g. "Spikes2" uses "frmSpikes". Identification becomes
        /// "ID" with fixed text fields first. NormtorsaNornt becomes "NormtorsaNornts" to match its
        /// form name.
        /// </summary>
        private void comboBoxTableName_SelectionChangeCommitted (object sender, System.EventArgs e) {
            // BeginUpdate/EndUpdate batch the refill. ValueMember names the SqlValue property the
            // combo exposes as its value.
            this.comboBoxFieldName.BeginUpdate() ;
            this.comboBoxFieldName.Items.Clear() ;
            this.comboBoxFieldName.ValueMember = "VisibleName" ;
            System.Windows.Forms.ComboBox thisCombo = sender as System.Windows.Forms.ComboBox;
            string tableName = thisCombo.Text ;
            char[] toTrim = {'1', '2', '3'} ;
            // TrimEnd removes every trailing 1, 2 or 3, so "Spikes2" becomes "Spikes".
            tableName = tableName.TrimEnd (toTrim) ;
            SqlValue fieldName ;
            if (tableName == "Identification") {
                tableName = "ID";
                fieldName = null ;
                fieldName = new SqlValue (tableName, "FName", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "LName", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Age", SqlValueTypeEnum.StringInt, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Location", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "ReferMD", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Sedation", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Technical", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "History", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Medications", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Findings", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Conclusion", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Comment", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "Reader", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
                fieldName = new SqlValue (tableName, "SecondReader", SqlValueTypeEnum.String, false) ;
                if ( fieldName.VisibleName != "" ) { 
                    this.comboBoxFieldName.Items.Add(fieldName);
                }
            } else if (tableName == "NormtorsaNornt") {
                tableName = "NormtorsaNornts" ;
            }
            // Reads the form's field list from Combos under "frm"+name. Every field is marked
            // prefixed except those of Sleep and ID.
            string fieldCombo = "frm" + tableName ;
            foreach (string key in ((SortedList)m_EegReporter.Combos[fieldCombo]).Keys) {
                SqlValue fieldNameCombo = new SqlValue (tableName, key, SqlValueTypeEnum.Undefined, (tableName != "Sleep" && tableName != "ID")) ;
                if ( fieldNameCombo.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldNameCombo);
                }
            }
            // Adds the NoWakingEEG flag as a Bool field for Background only.
            if(tableName == "Background") {
                SqlValue fieldNameBool = new SqlValue (tableName, "NoWakingEEG", SqlValueTypeEnum.Bool, false)  ;
                if ( fieldNameBool.VisibleName != "" ) {
                    this.comboBoxFieldName.Items.Add(fieldNameBool);
                }
            }

            this.comboBoxFieldName.EndUpdate() ;
            // Selecting index 0 fires the field combo's change handler, which fills the value and
            // relation combos.
            this.comboBoxFieldName.SelectedIndex = 0 ;
        }
        /// <summary>
        /// Fills the value combo for the chosen field's type. StringCombo reads
        /// Combos[FormName][InternalName], a list keyed by int whose values are string arrays, and
        /// shows element 0 of each. Bool offers true/false, String one empty entry and StringInt
        /// "0". The relation combo is then rebuilt for the same type.
        /// </summary>
        private void comboBoxFieldName_SelectionChangeCommitted (object sender, System.EventArgs e) {
            this.comboBoxFieldValue1.BeginUpdate() ;
            this.comboBoxFieldValue1.Items.Clear() ;
            System.Windows.Forms.ComboBox thisCombo = sender as System.Windows.Forms.ComboBox;
            SqlValue fieldName = thisCombo.SelectedItem as SqlValue;
            if (fieldName.Type == SqlValueTypeEnum.StringCombo) {
                SortedList values = (SortedList)((SortedList)(m_EegReporter.Combos[fieldName.FormName]))[fieldName.InternalName] ;
                foreach(int key in values.Keys) {
                    string val=((string[])values[key])[0] ;
                    this.comboBoxFieldValue1.Items.Add(val);
                }
            } else if (fieldName.Type == SqlValueTypeEnum.Bool) {
                this.comboBoxFieldValue1.Items.Add("true");
                this.comboBoxFieldValue1.Items.Add("false");
            } else if (fieldName.Type == SqlValueTypeEnum.String) {
                this.comboBoxFieldValue1.Items.Add("");
            } else if (fieldName.Type == SqlValueTypeEnum.StringInt) {
                this.comboBoxFieldValue1.Items.Add("0");
            }
            this.comboBoxFieldValue1.EndUpdate() ;
            this.comboBoxFieldValue1.SelectedIndex = 0 ;
            this.SetupRelationCombo (fieldName.Type) ;
        }
        /// <summary>
        /// Strings, StringCombo and untyped fields get word relations; Bool gets only equal/not
        /// equal; Int and StringInt get symbols. buttonSearchSQL_Click maps every entry here to
        /// SQL, and index 0 is preselected.
        /// </summary>
        private void SetupRelationCombo (SqlValueTypeEnum type) {
            comboBoxRelation1.BeginUpdate() ;
            comboBoxRelation1.Items.Clear() ;
            if (type == SqlValueTypeEnum.StringCombo || type == SqlValueTypeEnum.String) {
                comboBoxRelation1.Items.Add("equal to");
                comboBoxRelation1.Items.Add("not equal to");
                comboBoxRelation1.Items.Add("like");
                comboBoxRelation1.Items.Add("not like");
            } else if (type == SqlValueTypeEnum.Bool) {
                comboBoxRelation1.Items.Add("equal to");
                comboBoxRelation1.Items.Add("not equal to");
            } else if (type == SqlValueTypeEnum.Int || type == SqlValueTypeEnum.StringInt) {
                comboBoxRelation1.Items.Add("=");
                comboBoxRelation1.Items.Add("≠");
                comboBoxRelation1.Items.Add("<");
                comboBoxRelation1.Items.Add(">");
            } else {
                comboBoxRelation1.Items.Add("equal to");
                comboBoxRelation1.Items.Add("not equal to");
                comboBoxRelation1.Items.Add("like");
                comboBoxRelation1.Items.Add("not like");
            }
            comboBoxRelation1.EndUpdate() ;
            comboBoxRelation1.SelectedIndex = 0 ;
        }
        /// <summary>
        /// Saves the statement shown on the archive tab, then selects its entry if the save went
        /// through.
        /// </summary>
        private void buttonSaveSQL_Click (object sender, System.EventArgs e) {
            SaveSqlBody (this.textBoxSQLArchive.Text) ;
            SqlNameByBodyFromListBox (this.textBoxSQLArchive.Text, this.listBoxSQLArchive, true) ;
        }
        private void buttonExecuteSQL_Click (object sender, System.EventArgs e) {
            ExecuteSql (this.textBoxSQLArchive.Text) ;
        }
        /// <summary>
        /// Domain 0, so an archived statement always runs unmerged, exactly as stored.
        /// </summary>
        private void ExecuteSql (string body) {
            this.Initialize (2, 0, body) ;
            this.textBoxSQL.Text = m_QueryString ;
        }
        /// <summary>
        /// Before showing the picked entry's SQL, it checks whether the current text would be lost.
        /// If that text is not archived, Yes saves it first (stopping on failure), No discards it,
        /// and Cancel keeps the text. On Cancel the list selection is reset to match the text,
        /// which clears it.
        /// </summary>
        private void listBoxSQLArchive_SelectedIndexChanged (object sender, System.EventArgs e) {
            // The picked entry is captured before any save, because a save rebuilds the list
            // items.
            QueryArchiveEntry entry = listBoxSQLArchive.SelectedItem as QueryArchiveEntry ;
            if ( null == entry ) {
                return ;
            }
            if (null == SqlNameByBodyFromListBox (this.textBoxSQLArchive.Text, this.listBoxSQLArchive, false)) {
                DialogResult res = MessageBox.Show ("SQL statement is not archived.\n\nDo you want archive it?", "EEG Reporter", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) ;
                switch (res) {
                    case DialogResult.Yes :
                        if ( ! SaveSqlBody(this.textBoxSQLArchive.Text)) {
                            return ;
                        }
                        break ;
                    case DialogResult.Cancel :
                        SqlNameByBodyFromListBox (this.textBoxSQLArchive.Text, this.listBoxSQLArchive, true) ;
                        return ;
                    default:
                        break;
                }
            }
            this.textBoxSQLArchive.Text = entry.SqlBody ;
        }
        /// <returns>true on success, false on failure (while saving)</returns>
        private bool SaveSqlBody (string body) {
            // Offers renaming when the body is already archived, then asks for a name in
            // FormBrowseSQL. If another entry already has that name, replacing it deletes that
            // row. Any old row of this body is deleted before the insert, and the list is
            // reloaded. Returns false on a refusal or a failed insert. Cancelling the name dialog
            // returns true with nothing written.
            DialogResult res = DialogResult.No ;

            string currentName = SqlNameByBodyFromListBox (body, this.listBoxSQLArchive, false) ;
            if (null != currentName) {
                res = MessageBox.Show ("SQL statements archive already contains this statement\nnamed as '" + currentName + "'.\n\nDo you want to rename it?", "EEG Reporter", MessageBoxButtons.YesNo) ; 
                if (res != DialogResult.Yes) {
                    return false;
                }
            }

            // show dialog:
            FormBrowseSQL formBrowse = new FormBrowseSQL(this.listBoxSQLArchive, currentName) ;
            res = formBrowse.ShowDialog();
            if (res == DialogResult.OK) {
                string nameSQL = formBrowse.NameSQL ;
                if (SqlNameIsInListBox (nameSQL, this.listBoxSQLArchive, false)) {
                    res = MessageBox.Show ("SQL statements archive already contains\nstatement with name '" + nameSQL + "'.\n\nDo youwant to replace it?", "EEG Reporter", MessageBoxButtons.YesNo) ;
                    if (res != DialogResult.Yes) {
                        return false;
                    }
                    // When the chosen name equals the current one, that row is deleted by the next
                    // step instead.
                    if (nameSQL != currentName) {
                        string criteriaName = "Name='" + nameSQL.Replace ("'", "''") + "'" ;
                        if ( ! DatabaseUtil.DeleteFromTable (m_EegReporter.Database, "tblQueries", criteriaName)) {
                            System.Windows.Forms.MessageBox.Show("Cannot delete item: " + nameSQL, "EEG Reporter");
                        }
                    }
                }    
                // delete current item with this name
                if (null != currentName) {
                    string criteria = "Name='" + currentName.Replace ("'", "''") + "'" ;
                    bool done = DatabaseUtil.DeleteFromTable (m_EegReporter.Database, "tblQueries", criteria) ;
                    if ( ! done ) {
                        System.Windows.Forms.MessageBox.Show("Cannot delete item: " + currentName, "EEG Reporter");
                    }
                }
                // save sql:
                QueryImpl query = m_EegReporter.Database.NewQuery () ;
                if (null == query) {
                    return false ;
                }
                // Name and body are inserted with single quotes doubled.
                query.Add ("INSERT INTO tblQueries (Name, SqlBody) VALUES (") ;
                query.Add ("  '"+nameSQL.Replace ("'", "''") + "'") ;
                query.Add (", '"+body.Replace("'", "''")+"')") ;
                bool res1 = query.ExecSQL () ;
                query.Close () ;
                query = null ;

                if ( res1 ) {
                    RefreshSqlArchiveListBox();
                } else {
                    MessageBox.Show ("Archiving did no go through.", "EEG Reporter") ;
                    return false ;
                }
           }
            return true ;
        }
        /// <param name="select">wether the listbox item is selected or not</param>
        public static string SqlNameByBodyFromListBox (string body, ListBox listBox, bool select) {
            // Returns the name of the first entry whose SqlBody equals body exactly, or null. With
            // select=true it also selects that entry, or clears the selection when none matches;
            // either change fires the list box's change handler.
            foreach (QueryArchiveEntry item in listBox.Items) {
                if (item.SqlBody == body) {
                    if (select) {
                        listBox.SelectedItem = item ;
                    }
                    return item.Name ;
                }
            }
            if (select) {
                listBox.SelectedIndex = -1 ;
            }
            return null ;
        }
        /// <param name="select">wether the listbox item is selected or not</param>
        public static bool SqlNameIsInListBox (string name, ListBox listBox, bool select) {
            // Same scan as SqlNameByBodyFromListBox, but matching on Name and returning whether a
            // match exists.
            foreach (QueryArchiveEntry item in listBox.Items) {
                if (item.Name == name) {
                    if (select) {
                        listBox.SelectedItem = item ;
                    }
                    return true ;
                }
            }
            if (select) {
                listBox.SelectedIndex = -1 ;
            }
            return false ;
        }
        /// <summary>
        /// The single click before a double-click has already put the entry's SQL into the text
        /// box, which is what runs here.
        /// </summary>
        private void listBoxSQLArchive_DoubleClick (object sender, System.EventArgs e) {
            ExecuteSql (this.textBoxSQLArchive.Text) ;
        }
        /// <summary>
        /// A right button release offers to delete the currently selected entry from tblQueries and
        /// then reloads the list.
        /// </summary>
        private void listBoxSQLArchive_MouseUp (object sender, System.Windows.Forms.MouseEventArgs e) {
            QueryArchiveEntry entry = listBoxSQLArchive.SelectedItem as QueryArchiveEntry ;
            if (entry == null) {
                return;
            }

            if (e.Button == MouseButtons.Right) {
                DialogResult res = MessageBox.Show ("Delete this item: "+entry.Name + "?", "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ;
                switch (res) {
                    case DialogResult.Yes :
                        string criteria = "Name='" + entry.Name.Replace ("'", "''") + "'" ;
                        bool done = DatabaseUtil.DeleteFromTable (m_EegReporter.Database, "tblQueries", criteria) ;
                        if ( ! done ) {
                            System.Windows.Forms.MessageBox.Show("Cannot delete item: " + entry.Name, "EEG Reporter");
                            return ;
                        } 
                        RefreshSqlArchiveListBox();
                        break ;
                    default:
                        break;
                }
            }
        }


        #endregion // Advanced Search

        /// <summary>
        /// Keeps the column proportions when the list is resized.
        /// </summary>
        private void listView_Resize(object sender, System.EventArgs e) {
            this.ResetColumnWidths();
        }
    }
}
