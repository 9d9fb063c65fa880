/*
 * Runs a Windows Forms tool that lists archived EEG reports from the database by report-date
 * range, then fills a Word template for each checked row and either prints it or exports it to a
 * folder. Main builds an EegReporter in exporter mode and passes it to the form, whose constructor
 * starts Word, creates one reusable ReportWordDocument and loads the list. RefreshListView reads
 * tblArchive into m_DataSet, and ExportReports later looks each checked item up in that same
 * DataSet by its EEG text, so the list and the DataSet must come from the same query. Progress
 * comes from the document's TextToBookmarkSet event driving PerformStep. Closing the form deletes
 * an empty output folder this form created, shuts Word down and closes the database connection.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using EEGDatabase;
using EEGReportControl;
using System.Data;
using System.Globalization;
using EEGReportControl.Services;
using WordReport;
using EegAnalyzersB;
using System.IO;

namespace ExportReports
{
	/// <summary>
	/// Dialog that owns the Word application and document for its whole lifetime and keeps the
	/// current date range, output folder and export format in fields that the event handlers update
	/// and ExportReports reads.
	/// </summary>
	public class ExportReportsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_ExportButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private ImageList imageList1;
		private Button m_DatabaseBrowseButton;
		private TextBox m_DatabasePathTextBox;
		private Label label1;
		private GroupBox groupBox1;
		private DateTimePicker m_DateTimePickerTo;
		private DateTimePicker m_DateTimePickerFrom;
		private Label label4;
		private Label label3;
		private Button m_OutputFolderBrowseButton;
		private TextBox m_OutputFolderTextBox;
		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private EEGReportControl.EegReporter m_EegReporter;
		private Panel m_AdvancedPanel;
		private Button m_AdvancedButton;
		private GroupBox groupBox4;
		private Button m_PrinterSettingsButton;
		/// <summary>
		/// Shared with m_ReportWordDocument in the constructor, so a printer picked through
		/// PrintSetup shows up here and is read back for the label and the status bar.
		/// </summary>
		private PrinterSettings m_PrinterSettings;
		/// <summary>
		/// Set only when MakeSureOutputFolderExists creates the folder; DeleteFolder removes a
		/// folder only while this is true, so folders that already existed are never deleted here.
		/// </summary>
		private bool m_bWasCreated;
		private Button m_PrintButton;
		private Label label2;
		private Label m_CurrentPrinterLabel;
		private Label label6;
		private Label label7;
		private ReportWordApplication m_ReportWordApplication;
		private ReportWordDocument m_ReportWordDocument;
		private ComboBox m_DocumentTypeComboBox;
		private StatusBar statusBar1;
		private StatusBarPanel statusBarPrinter;
		private StatusBarPanel statusBarExportFolder;
		private ToolTip toolTip1;
		private ListView listView;
		private ColumnHeader columnHeaderEEG;
		private ColumnHeader columnHeaderPatient;
		private ColumnHeader columnHeaderReportDate;
		private ColumnHeader columnHeaderEEGDate;
		private Label labelHelp;
		private Panel panelProgress;
		private Button buttonCancel;
		private ProgressBar progressBar;
		private Button m_CloseButton;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set by the Cancel button and tested at the start of each loop pass in ExportReports, so
		/// the report in progress still finishes before the loop stops.
		/// </summary>
		private bool m_bCancel;
		private ContextMenu m_ContextMenu;
		private MenuItem menuItemCheckAll;
		private MenuItem menuItemUncheckAll;
		private Button buttonBuyDeactivate;
		private Label m_SecretLabel;
        /// <summary>
        /// Starts as the export directory from options plus a folder named after today's short
        /// date, built in the constructor.
        /// </summary>
        private string m_OutputFolder = "";
        private DateTime m_DateFrom = DateTime.Today;
        private DateTime m_DateTo = DateTime.Today;
        /// <summary>
        /// Holds a wildcard extension such as "*.doc" taken from the combo box text, and is passed
        /// to do_Export and shown in the status bar.
        /// </summary>
        private string m_DocumentType = "*.doc";
        /// <summary>
        /// Result of the last successful list query; ExportReports finds rows here by EEG value, so
        /// a failed query leaves the older contents in place.
        /// </summary>
        private DataSet m_DataSet = null;
        /// <summary>
        /// These per-report fields are overwritten from each DataRow in ExportReports before its
        /// bookmarks are filled; their starting values are replaced before use.
        /// </summary>
        private string m_EEGName = "";
        private string m_LName = "";
        private string m_FName = "";
        private DateTime m_DOB = DateTime.Today;
        private string m_Age = "";
        private string m_Sex = "";
        private DateTime m_EEGDateTime = DateTime.Now;
        private string m_Location = "";
        private string m_ReferMD = "";              
        private string m_ID = "";
        private string m_MedRecord = "";
        private string m_Account = "";
        private string m_Sedation = "";
        private string m_Technical = "";
        private string m_History = "";
        private string m_Medications = "";
        private string m_Alertness = "";
        private string m_Activation = "";
        private string m_Indication = "";
        private string m_Findings = "";
        private string m_Conclusion = "";
        private string m_Comment = "";
        private string m_Comparison = "";
        private string m_FreeText = "";
        private string m_Reader = "";
        private string m_ReaderDegree = "";
        private string m_ReaderTitle = "";
        private string m_SecondReader = "";
        private string m_SecondReaderDegree = "";
        private string m_SecondReaderTitle = "";
        private string m_Institution = "";
        private int m_Badness;
        /// <summary>
        /// Either the matching institution's template bytes or the generic template, chosen per
        /// report; a null value makes ExportReports copy the template file from the program folder
        /// instead.
        /// </summary>
        private byte[] m_InstitutionReportTemplate;
        private byte[] m_GenericReportTemplate; 
        private DateTime m_DateModified = DateTime.Now;
        /// <summary>
        /// Rebuilt for every report so physicians from one report are never carried into the next.
        /// </summary>
        private ReportReferringPhysicians m_ReportReferringPhysicians = null;

		/// <summary>
		/// Takes an EegReporter that Main has already initialized; the splash screen stays open
		/// while Word starts and the list loads, and is closed at the end or on the early exit when
		/// Word is missing.
		/// </summary>
		public ExportReportsForm(EEGReportControl.EegReporter eegReporter)
		{
			InitializeComponent();

			//hide advanced settings at startup
			this.SuspendLayout();
			// The designer sets the full height including the hidden advanced panel, so the
			// panel's height is subtracted here, matching what HideAdvanced does later.
			Size sz = this.ClientSize;
			sz.Height -= m_AdvancedPanel.Height;
			this.ClientSize = sz;
			// The list starts sorted by column 2, Report Date, with Order -1 meaning descending;
			// listView_ColumnClick later changes these same two properties.
			ExporterListViewItemComparer lvic = new ExporterListViewItemComparer();
			lvic.Column = 2;
			lvic.Order = -1;
			listView.ListViewItemSorter = lvic;
			this.ResumeLayout();

			m_EegReporter = eegReporter;
            // The button text reflects the trial state so buttonBuyDeactivate_Click and the user
            // see which action is offered.
            if (m_EegReporter.TrialManager.Status == TrialManager.TrialStatus.Activated)
            {
                buttonBuyDeactivate.Text = "Deactivate...";
            }

			// Slashes in the short date would start new path levels, so they become underscores to
			// form one folder name.
			string strDate = DateTime.Now.ToShortDateString().Replace('/','_');
			m_OutputFolder = System.IO.Path.Combine(m_EegReporter.Options.ExportDirectory, strDate);
			MakeSureOutputFolderExists();

			//create this object to use for getting printer information needed
			//for setting the print orientation of the document
			m_PrinterSettings = new PrinterSettings();

			m_EegReporter.FormSplash.SetStatusText("Starting MS Word...");
			WinWordControl wwc =  new WinWordControl();
			m_ReportWordApplication = new ReportWordApplication(wwc);
			// An empty path is taken to mean Word was not found; the form then closes and returns
			// before m_ReportWordDocument is created, which the null checks in other handlers rely
			// on.
			string strMicrosoftWordPath = m_ReportWordApplication.StartWordApplication(true);
			if(strMicrosoftWordPath == "")
			{
                MessageBox.Show("No Microsoft Word found. Cannot continue.", "EEG Report Exporter");
                m_EegReporter.CloseSplash();
                Close();
				return;
			}

			m_EegReporter.FormSplash.SetStatusText("Create MS Word document...");
			// One document object serves every report: ExportReports loads a template into it,
			// fills it, prints or exports it, and closes it again for each item.
			m_ReportWordDocument = new ReportWordDocument(m_ReportWordApplication, wwc, m_EegReporter.ProductName);
			m_ReportWordDocument.Initialize(m_EegReporter.WorkingThreadClass);
			m_ReportWordDocument.PrinterSettings = m_PrinterSettings;

			// Each bookmark write is meant to advance the progress bar through PerformStep.
			m_ReportWordDocument.TextToBookmarkSet += new ProgressCallBack(PerformStep); 

			m_DatabasePathTextBox.Text = m_EegReporter.Options.DBPath;

			m_OutputFolderTextBox.Text = m_OutputFolder;

			m_CurrentPrinterLabel.Text = m_PrinterSettings.PrinterName;

			m_EegReporter.FormSplash.SetStatusText("Refresh list view...");
			// The list has to be filled before the controls are refreshed, since RefreshListView
			// also sets m_DataSet, which ExportReports needs.
			RefreshListView();
			RefreshStatusBar();
			UpdateCaption();

			m_EegReporter.FormSplash.SetStatusText("Refresh conrols...");
			RefreshControls(false);
			m_EegReporter.CloseSplash();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportReportsForm));
            this.labelHelp = new System.Windows.Forms.Label();
            this.m_ExportButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.m_AdvancedButton = new System.Windows.Forms.Button();
            this.m_AdvancedPanel = new System.Windows.Forms.Panel();
            this.buttonBuyDeactivate = new System.Windows.Forms.Button();
            this.m_SecretLabel = new System.Windows.Forms.Label();
            this.m_DocumentTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_CurrentPrinterLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_OutputFolderBrowseButton = new System.Windows.Forms.Button();
            this.m_OutputFolderTextBox = new System.Windows.Forms.TextBox();
            this.m_DatabaseBrowseButton = new System.Windows.Forms.Button();
            this.m_DatabasePathTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_PrinterSettingsButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_DateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            this.m_DateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_PrintButton = new System.Windows.Forms.Button();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPrinter = new System.Windows.Forms.StatusBarPanel();
            this.statusBarExportFolder = new System.Windows.Forms.StatusBarPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderEEG = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPatient = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderReportDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEEGDate = new System.Windows.Forms.ColumnHeader();
            this.m_ContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemCheckAll = new System.Windows.Forms.MenuItem();
            this.menuItemUncheckAll = new System.Windows.Forms.MenuItem();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.m_AdvancedPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPrinter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarExportFolder)).BeginInit();
            this.panelProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHelp
            // 
            this.labelHelp.BackColor = System.Drawing.SystemColors.Info;
            this.labelHelp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHelp.Location = new System.Drawing.Point(16, 8);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(536, 56);
            this.labelHelp.TabIndex = 12;
            this.labelHelp.Text = "Use this program to \'Print\' or \'Export\' to folder all selected reports. Use \'Adv" +
                "anced\' dialog to \'Browse\' to desired database and output folder or setup Printer" +
                ".";
            this.labelHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_ExportButton
            // 
            this.m_ExportButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_ExportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ExportButton.ImageIndex = 5;
            this.m_ExportButton.ImageList = this.imageList1;
            this.m_ExportButton.Location = new System.Drawing.Point(344, 320);
            this.m_ExportButton.Name = "m_ExportButton";
            this.m_ExportButton.Size = new System.Drawing.Size(96, 24);
            this.m_ExportButton.TabIndex = 6;
            this.m_ExportButton.Text = "Export";
            this.toolTip1.SetToolTip(this.m_ExportButton, "Export selected reports to folder");
            this.m_ExportButton.Click += new System.EventHandler(this.m_ExportButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_CloseButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_CloseButton.ImageIndex = 6;
            this.m_CloseButton.ImageList = this.imageList1;
            this.m_CloseButton.Location = new System.Drawing.Point(456, 320);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Size = new System.Drawing.Size(96, 24);
            this.m_CloseButton.TabIndex = 7;
            this.m_CloseButton.Text = "Close";
            this.toolTip1.SetToolTip(this.m_CloseButton, "Close this form");
            this.m_CloseButton.Click += new System.EventHandler(this.m_CloseButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "mdb";
            this.openFileDialog1.Filter = "Access database files|*.mdb|All files|*.*";
            this.openFileDialog1.RestoreDirectory = true;
            this.openFileDialog1.Title = "Browse to EEG Reporter database";
            // 
            // m_AdvancedButton
            // 
            this.m_AdvancedButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_AdvancedButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_AdvancedButton.ImageIndex = 2;
            this.m_AdvancedButton.ImageList = this.imageList1;
            this.m_AdvancedButton.Location = new System.Drawing.Point(64, 320);
            this.m_AdvancedButton.Name = "m_AdvancedButton";
            this.m_AdvancedButton.Size = new System.Drawing.Size(104, 24);
            this.m_AdvancedButton.TabIndex = 13;
            this.m_AdvancedButton.Text = "Advanced";
            this.toolTip1.SetToolTip(this.m_AdvancedButton, "Toggle advanced options");
            this.m_AdvancedButton.Click += new System.EventHandler(this.m_AdvancedButton_Click);
            // 
            // m_AdvancedPanel
            // 
            this.m_AdvancedPanel.Controls.Add(this.buttonBuyDeactivate);
            this.m_AdvancedPanel.Controls.Add(this.m_SecretLabel);
            this.m_AdvancedPanel.Controls.Add(this.m_DocumentTypeComboBox);
            this.m_AdvancedPanel.Controls.Add(this.label7);
            this.m_AdvancedPanel.Controls.Add(this.label6);
            this.m_AdvancedPanel.Controls.Add(this.m_CurrentPrinterLabel);
            this.m_AdvancedPanel.Controls.Add(this.label2);
            this.m_AdvancedPanel.Controls.Add(this.groupBox4);
            this.m_AdvancedPanel.Controls.Add(this.groupBox3);
            this.m_AdvancedPanel.Controls.Add(this.groupBox2);
            this.m_AdvancedPanel.Controls.Add(this.m_OutputFolderBrowseButton);
            this.m_AdvancedPanel.Controls.Add(this.m_OutputFolderTextBox);
            this.m_AdvancedPanel.Controls.Add(this.m_DatabaseBrowseButton);
            this.m_AdvancedPanel.Controls.Add(this.m_DatabasePathTextBox);
            this.m_AdvancedPanel.Controls.Add(this.label1);
            this.m_AdvancedPanel.Controls.Add(this.m_PrinterSettingsButton);
            this.m_AdvancedPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_AdvancedPanel.Location = new System.Drawing.Point(0, 375);
            this.m_AdvancedPanel.Name = "m_AdvancedPanel";
            this.m_AdvancedPanel.Size = new System.Drawing.Size(566, 176);
            this.m_AdvancedPanel.TabIndex = 14;
            this.m_AdvancedPanel.Visible = false;
            // 
            // buttonBuyDeactivate
            // 
            this.buttonBuyDeactivate.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonBuyDeactivate.Location = new System.Drawing.Point(456, 146);
            this.buttonBuyDeactivate.Name = "buttonBuyDeactivate";
            this.buttonBuyDeactivate.Size = new System.Drawing.Size(96, 24);
            this.buttonBuyDeactivate.TabIndex = 32;
            this.buttonBuyDeactivate.Text = "Buy...";
            this.buttonBuyDeactivate.Click += new System.EventHandler(this.buttonBuyDeactivate_Click);
            // 
            // m_SecretLabel
            // 
            this.m_SecretLabel.Location = new System.Drawing.Point(432, 152);
            this.m_SecretLabel.Name = "m_SecretLabel";
            this.m_SecretLabel.Size = new System.Drawing.Size(8, 8);
            this.m_SecretLabel.TabIndex = 31;
            this.m_SecretLabel.DoubleClick += new System.EventHandler(this.m_SecretLabel_DoubleClick);
            // 
            // m_DocumentTypeComboBox
            // 
            this.m_DocumentTypeComboBox.Items.AddRange(new object[] {
                                                                        "Word Document (*.doc)",
                                                                        "Rich Text Format (*.rtf)",
                                                                        "Web Page (*.htm)"});
            this.m_DocumentTypeComboBox.Location = new System.Drawing.Point(112, 144);
            this.m_DocumentTypeComboBox.Name = "m_DocumentTypeComboBox";
            this.m_DocumentTypeComboBox.Size = new System.Drawing.Size(192, 21);
            this.m_DocumentTypeComboBox.TabIndex = 30;
            this.m_DocumentTypeComboBox.Text = "Word Document (*.doc)";
            this.m_DocumentTypeComboBox.SelectionChangeCommitted += new System.EventHandler(this.m_DocumentTypeComboBox_SelectionChangeCommitted);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(16, 144);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 24);
            this.label7.TabIndex = 29;
            this.label7.Text = "Document type:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(88, 24);
            this.label6.TabIndex = 28;
            this.label6.Text = "Output folder:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CurrentPrinterLabel
            // 
            this.m_CurrentPrinterLabel.BackColor = System.Drawing.SystemColors.Info;
            this.m_CurrentPrinterLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_CurrentPrinterLabel.Location = new System.Drawing.Point(112, 64);
            this.m_CurrentPrinterLabel.Name = "m_CurrentPrinterLabel";
            this.m_CurrentPrinterLabel.Size = new System.Drawing.Size(328, 24);
            this.m_CurrentPrinterLabel.TabIndex = 27;
            this.m_CurrentPrinterLabel.Text = "Windows Default Printer";
            this.m_CurrentPrinterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 23);
            this.label2.TabIndex = 26;
            this.label2.Text = "Current printer:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox4
            // 
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox4.Location = new System.Drawing.Point(0, 0);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(566, 8);
            this.groupBox4.TabIndex = 25;
            this.groupBox4.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(24, 48);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(528, 4);
            this.groupBox3.TabIndex = 23;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "profilesGroupBox";
            // 
            // groupBox2
            // 
            this.groupBox2.Location = new System.Drawing.Point(24, 96);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(528, 4);
            this.groupBox2.TabIndex = 22;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "profilesGroupBox";
            // 
            // m_OutputFolderBrowseButton
            // 
            this.m_OutputFolderBrowseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_OutputFolderBrowseButton.Location = new System.Drawing.Point(456, 112);
            this.m_OutputFolderBrowseButton.Name = "m_OutputFolderBrowseButton";
            this.m_OutputFolderBrowseButton.Size = new System.Drawing.Size(96, 24);
            this.m_OutputFolderBrowseButton.TabIndex = 21;
            this.m_OutputFolderBrowseButton.Text = "Browse...";
            this.m_OutputFolderBrowseButton.Click += new System.EventHandler(this.m_OutputFolderBrowseButton_Click);
            // 
            // m_OutputFolderTextBox
            // 
            this.m_OutputFolderTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OutputFolderTextBox.Location = new System.Drawing.Point(112, 112);
            this.m_OutputFolderTextBox.Name = "m_OutputFolderTextBox";
            this.m_OutputFolderTextBox.Size = new System.Drawing.Size(328, 22);
            this.m_OutputFolderTextBox.TabIndex = 20;
            this.m_OutputFolderTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_OutputFolderTextBox_KeyUp);
            this.m_OutputFolderTextBox.Enter += new System.EventHandler(this.m_OutputFolderTextBox_Enter);
            // 
            // m_DatabaseBrowseButton
            // 
            this.m_DatabaseBrowseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_DatabaseBrowseButton.Location = new System.Drawing.Point(456, 16);
            this.m_DatabaseBrowseButton.Name = "m_DatabaseBrowseButton";
            this.m_DatabaseBrowseButton.Size = new System.Drawing.Size(96, 24);
            this.m_DatabaseBrowseButton.TabIndex = 10;
            this.m_DatabaseBrowseButton.Text = "Browse...";
            this.m_DatabaseBrowseButton.Click += new System.EventHandler(this.m_DatabaseBrowseButton_Click);
            // 
            // m_DatabasePathTextBox
            // 
            this.m_DatabasePathTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DatabasePathTextBox.Location = new System.Drawing.Point(112, 16);
            this.m_DatabasePathTextBox.Name = "m_DatabasePathTextBox";
            this.m_DatabasePathTextBox.Size = new System.Drawing.Size(328, 22);
            this.m_DatabasePathTextBox.TabIndex = 9;
            this.m_DatabasePathTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_DatabasePathTextBox_KeyUp);
            this.m_DatabasePathTextBox.Enter += new System.EventHandler(this.m_DatabasePathTextBox_Enter);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 24);
            this.label1.TabIndex = 11;
            this.label1.Text = "Database path:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_PrinterSettingsButton
            // 
            this.m_PrinterSettingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_PrinterSettingsButton.Location = new System.Drawing.Point(456, 64);
            this.m_PrinterSettingsButton.Name = "m_PrinterSettingsButton";
            this.m_PrinterSettingsButton.Size = new System.Drawing.Size(96, 24);
            this.m_PrinterSettingsButton.TabIndex = 0;
            this.m_PrinterSettingsButton.Text = "Setup Printer";
            this.m_PrinterSettingsButton.Click += new System.EventHandler(this.m_PrinterSettingsButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_DateTimePickerTo);
            this.groupBox1.Controls.Add(this.m_DateTimePickerFrom);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(16, 248);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(536, 64);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Report Selection Criteria";
            // 
            // m_DateTimePickerTo
            // 
            this.m_DateTimePickerTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DateTimePickerTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.m_DateTimePickerTo.Location = new System.Drawing.Point(328, 24);
            this.m_DateTimePickerTo.Name = "m_DateTimePickerTo";
            this.m_DateTimePickerTo.ShowCheckBox = true;
            this.m_DateTimePickerTo.Size = new System.Drawing.Size(120, 22);
            this.m_DateTimePickerTo.TabIndex = 13;
            this.m_DateTimePickerTo.ValueChanged += new System.EventHandler(this.m_DateTimePickerTo_CloseUp);
            this.m_DateTimePickerTo.CloseUp += new System.EventHandler(this.m_DateTimePickerTo_CloseUp);
            this.m_DateTimePickerTo.Enter += new System.EventHandler(this.m_DateTimePickerTo_Enter);
            // 
            // m_DateTimePickerFrom
            // 
            this.m_DateTimePickerFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DateTimePickerFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.m_DateTimePickerFrom.Location = new System.Drawing.Point(160, 24);
            this.m_DateTimePickerFrom.Name = "m_DateTimePickerFrom";
            this.m_DateTimePickerFrom.ShowCheckBox = true;
            this.m_DateTimePickerFrom.Size = new System.Drawing.Size(120, 22);
            this.m_DateTimePickerFrom.TabIndex = 12;
            this.m_DateTimePickerFrom.ValueChanged += new System.EventHandler(this.m_DateTimePickerFrom_CloseUp);
            this.m_DateTimePickerFrom.CloseUp += new System.EventHandler(this.m_DateTimePickerFrom_CloseUp);
            this.m_DateTimePickerFrom.Enter += new System.EventHandler(this.m_DateTimePickerFrom_Enter);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(288, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 24);
            this.label4.TabIndex = 15;
            this.label4.Text = "to:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(128, 24);
            this.label3.TabIndex = 14;
            this.label3.Text = "Report Date range from:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_PrintButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_PrintButton.ImageIndex = 4;
            this.m_PrintButton.ImageList = this.imageList1;
            this.m_PrintButton.Location = new System.Drawing.Point(232, 320);
            this.m_PrintButton.Name = "m_PrintButton";
            this.m_PrintButton.Size = new System.Drawing.Size(96, 24);
            this.m_PrintButton.TabIndex = 16;
            this.m_PrintButton.Text = "Print";
            this.toolTip1.SetToolTip(this.m_PrintButton, "Print selected reports");
            this.m_PrintButton.Click += new System.EventHandler(this.m_PrintButton_Click);
            // 
            // statusBar1
            // 
            this.statusBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.statusBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusBar1.Location = new System.Drawing.Point(0, 353);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                           this.statusBarPrinter,
                                                                                           this.statusBarExportFolder});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(566, 22);
            this.statusBar1.SizingGrip = false;
            this.statusBar1.TabIndex = 17;
            this.statusBar1.Text = "statusBar1";
            this.statusBar1.MouseHover += new System.EventHandler(this.statusBar1_MouseHover);
            // 
            // statusBarPrinter
            // 
            this.statusBarPrinter.Name = "statusBarPrinter";
            this.statusBarPrinter.Text = "Print to:";
            this.statusBarPrinter.Width = 283;
            // 
            // statusBarExportFolder
            // 
            this.statusBarExportFolder.Name = "statusBarExportFolder";
            this.statusBarExportFolder.Text = "Export to:";
            this.statusBarExportFolder.Width = 283;
            // 
            // listView
            // 
            this.listView.CheckBoxes = true;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                       this.columnHeaderEEG,
                                                                                       this.columnHeaderPatient,
                                                                                       this.columnHeaderReportDate,
                                                                                       this.columnHeaderEEGDate});
            this.listView.ContextMenu = this.m_ContextMenu;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.LabelWrap = false;
            this.listView.Location = new System.Drawing.Point(16, 72);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(536, 169);
            this.listView.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listView.TabIndex = 18;
            this.toolTip1.SetToolTip(this.listView, "Right mouse click for more options");
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            // 
            // columnHeaderEEG
            // 
            this.columnHeaderEEG.Text = "EEG";
            this.columnHeaderEEG.Width = 160;
            // 
            // columnHeaderPatient
            // 
            this.columnHeaderPatient.Text = "Patient";
            this.columnHeaderPatient.Width = 158;
            // 
            // columnHeaderReportDate
            // 
            this.columnHeaderReportDate.Text = "Report Date";
            this.columnHeaderReportDate.Width = 110;
            // 
            // columnHeaderEEGDate
            // 
            this.columnHeaderEEGDate.Text = "EEG Date";
            this.columnHeaderEEGDate.Width = 102;
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItemCheckAll,
                                                                                          this.menuItemUncheckAll});
            // 
            // menuItemCheckAll
            // 
            this.menuItemCheckAll.Index = 0;
            this.menuItemCheckAll.Text = "&Check all";
            this.menuItemCheckAll.Click += new System.EventHandler(this.menuItemCheckAll_Click);
            // 
            // menuItemUncheckAll
            // 
            this.menuItemUncheckAll.Index = 1;
            this.menuItemUncheckAll.Text = "&Uncheck all";
            this.menuItemUncheckAll.Click += new System.EventHandler(this.menuItemUncheckAll_Click);
            // 
            // panelProgress
            // 
            this.panelProgress.Controls.Add(this.buttonCancel);
            this.panelProgress.Controls.Add(this.progressBar);
            this.panelProgress.Location = new System.Drawing.Point(16, 8);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new System.Drawing.Size(536, 56);
            this.panelProgress.TabIndex = 19;
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonCancel.Location = new System.Drawing.Point(456, 16);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(0, 16);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(440, 23);
            this.progressBar.TabIndex = 0;
            // 
            // ExportReportsForm
            // 
            this.AcceptButton = this.m_ExportButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_CloseButton;
            this.ClientSize = new System.Drawing.Size(566, 551);
            this.Controls.Add(this.panelProgress);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.m_PrintButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_AdvancedPanel);
            this.Controls.Add(this.m_AdvancedButton);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_ExportButton);
            this.Controls.Add(this.labelHelp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportReportsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Print or Export Reports";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ExportReportsForm_Closing);
            this.m_AdvancedPanel.ResumeLayout(false);
            this.m_AdvancedPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPrinter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarExportFolder)).EndInit();
            this.panelProgress.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		#region CoreMethods


		/// <summary>
		/// Once the bar reaches its maximum, RefreshControls(false) hides the progress panel, shows
		/// the help text again and re-enables the buttons, which ends the busy state without a
		/// separate call.
		/// </summary>
		private void PerformStep()
		{
			progressBar.PerformStep();
			if(progressBar.Value >= progressBar.Maximum)
				RefreshControls(false);
		}

		/// <summary>
		/// Takes "Print" or "ExportToFolder" as mode and returns true only when the user agreed to
		/// process the checked items, even if Cancel stopped the loop partway; it returns false
		/// when Word, the database or m_DataSet is missing, when nothing is checked, or when the
		/// user declines.
		/// </summary>
		private bool ExportReports(string mode)
		{
            if (m_EegReporter.Database == null || m_ReportWordApplication == null || m_DataSet == null)
                return false;

			//check if Microsoft Word present
			if(this.m_ReportWordApplication.WordVersions == "")
			{
				MessageBox.Show("MS Word not found.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			DataRow curRow = null;
			bool bMakeReport = false;

			ListView.CheckedListViewItemCollection itemCollection = listView.CheckedItems;
			if(itemCollection.Count == 0)
				MessageBox.Show("No reports found for date range specified", "EEG Report Exporter");
			else 
			{
				int reportsLimit = 0;
				// Normally reportsLimit is 0, so any number of checked items asks for
				// confirmation; if the debug option contains "ExportReportsLimit", up to 10 items,
				// for example 7, skip the prompt and run at once.
				if(m_EegReporter.Options.DebugMessage.IndexOf("ExportReportsLimit") != -1)
                {
					reportsLimit = 10;
                }

				int itemCount = itemCollection.Count;
				if(itemCount > reportsLimit)
				{
                    DialogResult dr = MessageBox.Show(itemCount + " reports found for data range specified.\n\nDo you whant to '" + mode + "' them?", "EEG Report Exporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if(dr == DialogResult.Yes)
                    {
						bMakeReport = true;
                    }
				}
				else
					bMakeReport = true;

				if(bMakeReport)
				{
                    m_GenericReportTemplate = m_EegReporter.Defaults.ReportTemplate;         
					//setup progress bar
					progressBar.Minimum = 0;
					progressBar.Step = 1;
					// 38 is the number of fixed do_SetTextToBookmark calls made for each report
					// below; for 3 checked items the bar starts at 114, and each referring
					// physician adds 2 more steps further down.
					progressBar.Maximum = itemCount*38;
					// Shows the progress panel and disables Print, Export, Close and Advanced so
					// they cannot be used while the loop runs.
					RefreshControls(true);
	
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					m_bCancel = false;

					DataTable tbl = m_DataSet.Tables[0];

					int i = 0;
                    foreach(ListViewItem item in itemCollection)
					{
						if(m_bCancel)
							break;

						string strEEG = item.Text;
						
						// Single quotes are doubled so an EEG name containing an apostrophe still
						// forms a valid DataTable filter; if several rows share the value, only
						// the first is used, and an item with no match is skipped.
						DataRow [] rows = tbl.Select("EEG='" + strEEG.Replace("'", "''") + "'");
						if(rows.Length < 1)
						{
							i++;
							continue;
						}

						curRow = rows[0];
                        // Values read from Word text can end in carriage returns, line feeds or
                        // the 0x07 control character, so these are trimmed before they are written
                        // into bookmarks.
                        char[] trimChars = { '\r', '\n', '\x0007' };
						// Repainting here keeps the form and progress bar drawn, since the loop
						// runs on the UI thread.
						this.Invalidate(true);
						this.Update();
                        
                        m_EEGName = GetStringByName(curRow,"EEG");
						m_LName = GetStringByName(curRow,"LNAME");
						m_FName = GetStringByName(curRow,"FNAME");											
						m_DOB = GetDateTimeByName(curRow,"DOB");
						m_Age = GetStringByName(curRow,"Age");
						string yearsKey = "years";
						// Removes the last occurrence of "years", so an age stored as "34 years"
						// becomes "34 " and the template supplies its own wording.
						int yearsKeyIndex = m_Age.LastIndexOf(yearsKey);
						if (yearsKeyIndex >= 0)
							m_Age = m_Age.Remove(yearsKeyIndex, yearsKey.Length);
						m_Sex = GetStringByName(curRow,"Sex");
						m_EEGDateTime = GetDateTimeByName(curRow,"DATE");
						m_Location = GetStringByName(curRow,"Location");
						m_ReferMD = GetStringByName(curRow,"ReferMD");
						m_ReportReferringPhysicians = new ReportReferringPhysicians();
						// "not specified" is a placeholder, so only real referring-doctor text is
						// looked up through AddPhysicians.
						if (m_ReferMD != "" && m_ReferMD != "not specified")
							m_ReportReferringPhysicians.AddPhysicians(m_EegReporter, m_ReferMD, false);
						m_ID = GetStringByName(curRow,"ID");
						m_MedRecord = GetStringByName(curRow,"MedRec");
						m_Account = GetStringByName(curRow,"Account");
						m_Sedation = GetStringByName(curRow,"Sedation");
                        m_Technical = GetStringByName(curRow, "Technical");
						m_History = GetStringByName(curRow,"History");
						m_Medications = GetStringByName(curRow,"Medications");
						m_Alertness = GetStringByName(curRow,"Alertness");
						m_Activation = GetStringByName(curRow,"Activation");
						m_Indication = GetStringByName(curRow,"Indication");
						m_Findings = GetStringByName(curRow,"Findings");
						m_Conclusion = GetStringByName(curRow,"Conclusion");
						m_Comment = GetStringByName(curRow,"Comment");
						m_Comparison = GetStringByName(curRow,"Comparison");
						m_FreeText = GetStringByName(curRow,"FreeText");
						m_Reader = GetStringByName(curRow,"Reader");
						m_ReaderDegree = GetStringByName(curRow,"ReaderDegree");
						m_ReaderTitle = GetStringByName(curRow,"ReaderTitle");
						m_SecondReader = GetStringByName(curRow,"SecondReader");
						m_SecondReaderDegree = GetStringByName(curRow,"SecondReaderDegree");
						m_SecondReaderTitle = GetStringByName(curRow,"SecondReaderTitle");
						m_Institution = GetStringByName(curRow,"Institution");
						m_Badness = GetIntByName(curRow,"Badness");
						m_DateModified = GetDateTimeByName(curRow,"DateModified");

						// A report whose institution is not in InstitutionsArray, IndexByName
						// returning -1, falls back to the generic template read from defaults
						// before the loop.
						int iInstitutionIndex = m_EegReporter.InstitutionsArray.IndexByName(m_Institution);
						if(iInstitutionIndex != -1) 
                        {
							 m_InstitutionReportTemplate= m_EegReporter.InstitutionsArray[iInstitutionIndex].ReportTemplate;                     
                        }
                        else
                        {
							 m_InstitutionReportTemplate = m_GenericReportTemplate;					
                        }

                        string filePath = "";
                        // The flag stays false here, so the working copy always gets a .doc
                        // extension.
                        bool bSaveAsRTF = false;

                        // The working copy goes under the user's application data folder and is
                        // named from the patient and the current time; when that name comes back
                        // empty, a new GUID is used so the path is never bare.
                        string tempFileName = EEGReportControl.Controls.EEGControlsUtils.CreateNewEEGName(m_LName, m_FName, System.DateTime.Now);
                        if (tempFileName != "")
                        {
                            filePath = System.Windows.Forms.Application.UserAppDataPath + "\\" + tempFileName + (bSaveAsRTF ? ".rtf" : ".doc");
                        }
                        else
                        {
                            filePath = System.Windows.Forms.Application.UserAppDataPath + "\\" + Guid.NewGuid() + (bSaveAsRTF ? ".rtf" : ".doc");
                        }

                        //make sure that there are no <> in the file name because it will not open
                        filePath = filePath.Replace("<", "");
                        filePath = filePath.Replace(">", "");

                        // The template bytes are written to filePath so Word can open them as a
                        // file; do_LoadFromTemplate then works from that copy.
                        byte[] bytes = m_InstitutionReportTemplate;
                        if (bytes != null)
                        {
                            //create a new memory stream across the byte array
                            MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);
                            //create a file stream with the .doc name
                            FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
                            //write the memory stream to disk
                            ms.WriteTo(fs);
                            //close the streams
                            ms.Close();
                            fs.Close();
                        }
                        else
                        {
                            // Without template bytes, the template file is copied from the folder
                            // of the running executable, using only the file name part of the
                            // RptPath option.
                            string strExecutePath = System.Windows.Forms.Application.ExecutablePath;
                            string strExecutePathFolder = Path.GetDirectoryName(strExecutePath);
                            string strReportCopy = Path.Combine(strExecutePathFolder, Path.GetFileName(m_EegReporter.Options.RptPath));
                            File.Copy(strReportCopy, filePath);
                        }

                        m_ReportWordDocument.do_LoadFromTemplate(filePath, true);

                        //start filling in the report
                        m_ReportWordDocument.do_SetTextToBookmark("eegnumber", m_EEGName);
                        m_ReportWordDocument.do_SetTextToBookmark("eegfooter", m_EEGName);
                        string patientName = m_LName + ", " + m_FName;
                        m_ReportWordDocument.do_SetTextToBookmark("name", patientName);
                        m_ReportWordDocument.do_SetTextToBookmark("patientnamefooter", patientName);
                        m_ReportWordDocument.do_SetTextToBookmark("dob", m_DOB.ToShortDateString());
                        m_ReportWordDocument.do_SetTextToBookmark("age", m_Age);
                        m_ReportWordDocument.do_SetTextToBookmark("sex", m_Sex);
                        m_ReportWordDocument.do_SetTextToBookmark("testdate", m_EEGDateTime.ToShortDateString());
                        m_ReportWordDocument.do_SetTextToBookmark("location1", m_Location);
                        // "user defined" and "not specified" are placeholders and are blanked; the
                        // label bookmark next to a value is filled only when the value is
                        // non-empty, so the printed report shows no heading with nothing after it.
                        string id = m_ID.Trim(trimChars);
                        if (id == "user defined" || id == "not specified")
                            id = "";
                        string protocolFieldName = id == "" ? "" : "Protocol:";
                        m_ReportWordDocument.do_SetTextToBookmark("protocol", id);
                        m_ReportWordDocument.do_SetTextToBookmark("protocolFieldName", protocolFieldName);
                        m_ReportWordDocument.do_SetTextToBookmark("medrec", m_MedRecord);
                        m_ReportWordDocument.do_SetTextToBookmark("medrecfooter", m_MedRecord);
                        id = m_Account;
                        // The account check compares against "notspecified" with no space, unlike
                        // the protocol check above.
                        if (id == "notspecified")
                            id = "";
                        string accountFieldName = id == "" ? "" : "Account:";
                        m_ReportWordDocument.do_SetTextToBookmark("account", id);
                        m_ReportWordDocument.do_SetTextToBookmark("accountFieldName", accountFieldName);
                        m_ReportWordDocument.do_SetTextToBookmark("sedation", m_Sedation);
                        m_ReportWordDocument.do_SetTextToBookmark("technical", m_Technical);
                        m_ReportWordDocument.do_SetTextToBookmark("history", m_History.Trim(trimChars));
                        m_ReportWordDocument.do_SetTextToBookmark("medications", m_Medications.Trim(trimChars));
                        m_ReportWordDocument.do_SetTextToBookmark("alertness", m_Alertness);
                        m_ReportWordDocument.do_SetTextToBookmark("activation", m_Activation);
                        m_ReportWordDocument.do_SetTextToBookmark("indication", m_Indication);
                        id = m_Findings.Trim(trimChars);
                        string findingsFieldName = id == "" ? "" : "FINDINGS:";
                        m_ReportWordDocument.do_SetTextToBookmark("findings", id);
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_After_05", findingsFieldName);
                        m_ReportWordDocument.do_SetTextToBookmark("freetext", m_FreeText);
                        // For example, a conclusion of "Normal EEG.\r\n" is trimmed to "Normal
                        // EEG.", given a trailing newline and paired with the "CONCLUSION:" label;
                        // an empty conclusion leaves both bookmarks empty.
                        id = m_Conclusion.Trim(trimChars);
                        if (id != "")
                            id += "\n";
                        string conclusionFieldName = id == "" ? "" : "CONCLUSION:";
                        m_ReportWordDocument.do_SetTextToBookmark("conclusion", id);
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_After_04", conclusionFieldName);
                        id = m_Comment.Trim(trimChars);
                        if (id != "")
                            id += "\n";
                        string commentFieldName = id == "" ? "" : "COMMENT:";
                        m_ReportWordDocument.do_SetTextToBookmark("comment", id);
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_After_03", commentFieldName);
                        id = m_Comparison.Trim(trimChars);
                        if (id != "")
                            id += "\n";
                        string comparisonFieldName = id == "" ? "" : "COMPARISON:";
                        m_ReportWordDocument.do_SetTextToBookmark("comparison", id);
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_After_01", comparisonFieldName);
                        string firstReader = "";
                        // For example, a reader "Smith" with degree "MD" and title "Neurologist"
                        // becomes "Smith, MD" followed by a newline and "Neurologist"; with no
                        // reader name, degree and title are dropped and the signature block stays
                        // empty.
                        if (m_Reader != "")
                            firstReader = m_Reader + ", " + m_ReaderDegree + "\n" + m_ReaderTitle;
                        m_ReportWordDocument.do_SetTextToBookmark("firstreader", firstReader);
                        string firstReaderSignatureFieldName = firstReader == "" ? "" : "Interpreted and reviewed by:\n\n_________________________________";
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_BeforeAndAfter_02", firstReaderSignatureFieldName);
                        string secondReader = "";
                        if (m_SecondReader != "")
                            secondReader = m_SecondReader + ", " + m_SecondReaderDegree + "\n" + m_SecondReaderTitle;
                        m_ReportWordDocument.do_SetTextToBookmark("secondreader", secondReader);
                        string secondReaderSignatureFieldName = secondReader == "" ? "" : "Second reader:\n\n_________________________________";
                        m_ReportWordDocument.do_SetTextToBookmark("secondreaderSignature", secondReaderSignatureFieldName);
                        // These two calls pass BookmarkEmpty.Skip, unlike the others, to control
                        // how the date bookmarks behave.
                        m_ReportWordDocument.do_SetTextToBookmark("reportdate", m_DateModified.ToShortDateString(), BookmarkEmpty.Skip);
                        m_ReportWordDocument.do_SetTextToBookmark("datefooter", m_DateModified.ToShortDateString(), BookmarkEmpty.Skip);
                        // The extra steps are added before the physician bookmarks are written, so
                        // the two writes per physician fit within the bar.
                        int refMDs = m_ReportReferringPhysicians.Items.Count;
                        progressBar.Maximum += 2 * refMDs;
                        string referingPhysiciansFieldName = refMDs == 0 ? "" : "\n\nReferring physicians:\n";
                        m_ReportWordDocument.do_SetTextToBookmark("noPB_After_06", referingPhysiciansFieldName);
                        // Physician bookmarks are numbered from 1, so the first physician fills
                        // "referingphys1" and "referingphysphone1", the second "referingphys2" and
                        // so on; the template must define one pair per expected physician.
                        for (int k = 0; k < m_ReportReferringPhysicians.Items.Count; k++)
                        {
                            int p = k + 1;
                            string peo = p.ToString();
                            m_ReportWordDocument.do_SetTextToBookmark("referingphys" + peo, ((CPhysician)m_ReportReferringPhysicians.Items[k]).FullNameFLDT);
                            m_ReportWordDocument.do_SetTextToBookmark("referingphysphone" + peo, ((CPhysician)m_ReportReferringPhysicians.Items[k]).AddressAndPhone);
                        }

                        //do printing or exporting to folder
                        switch (mode)
                        {
                            case "Print":
                                m_ReportWordDocument.do_Print();
                                break;
                            case "ExportToFolder":
                                // The folder is checked again for each report because the user may
                                // have changed the path in the text box since it was first
                                // created.
                                MakeSureOutputFolderExists();
                                RefreshStatusBar();
                                // A report with neither last nor first name is exported under
                                // "Anonymous" and "Patient", so the output file still gets a name.
                                string nameLast = m_LName == "" && m_FName == "" ? "Anonymous" : m_LName;
                                string nameFirst = m_LName == "" && m_FName == "" ? "Patient" : m_FName;
                                string fileName = EEGReportControl.Controls.EEGControlsUtils.CreateNewEEGName(nameLast, nameFirst, m_DateModified);
                                string fullPath = Path.Combine(m_OutputFolder, fileName);
                                m_ReportWordDocument.do_Export(fullPath, m_DocumentType);
                                break;
                        }

						// Closing without saving leaves the document object free to load the next
						// template; the printed or exported result has already been written.
						m_ReportWordDocument.do_CloseDocument(false);

						this.Invalidate(true);
						this.Update();
						i++;
					}

					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
			}

			return bMakeReport;
		}

		/// <summary>
		/// If creation fails, the method falls back to a fixed root plus the last folder name, such
		/// as the date folder built in the constructor, tells the user, and records in
		/// m_bWasCreated that the folder is its own so DeleteFolder may remove it later.
		/// </summary>
		private void MakeSureOutputFolderExists()
		{
			if(!Directory.Exists(m_OutputFolder))
			{
				try
				{
					Directory.CreateDirectory(m_OutputFolder);
					m_bWasCreated = true;
				}
				catch
				{
					string strNewRoot = Path.Combine("c:\\Reports\\Export", Path.GetFileName(m_OutputFolder));
					MessageBox.Show("Cannot create export directory '" + m_OutputFolder
						+ "'.\n\nDefault export directory '" 
						+ strNewRoot
						+ "' will be used.", "EEG Report Exporter");
					m_OutputFolder = strNewRoot;

					// This second creation is outside the try, so an exception here goes up to the
					// caller.
					if(!Directory.Exists(m_OutputFolder))
					{
						Directory.CreateDirectory(m_OutputFolder);
						m_bWasCreated = true;
					}
				}
			}
		}


		/// <summary>
		/// Called with true when a run starts and with false when it ends or is cancelled; it
		/// resets the bar to 0 in both cases and swaps the help label with the progress panel,
		/// which share the same spot.
		/// </summary>
		private void RefreshControls(bool bProgressVisible)
		{
			panelProgress.Visible = bProgressVisible;
			labelHelp.Visible = !bProgressVisible;
			progressBar.Value = 0;

			m_AdvancedButton.Enabled = !bProgressVisible;
			m_PrintButton.Enabled = !bProgressVisible;
			m_ExportButton.Enabled = !bProgressVisible;
			m_CloseButton.Enabled = !bProgressVisible;
		}

		/// <summary>
		/// An unchecked From picker is stored as DateTime.MinValue and an unchecked To picker as
		/// DateTime.MaxValue, which selects one of the three WHERE forms; with both unchecked the
		/// query reads every row.
		/// </summary>
		private QueryImpl OpenListViewQuery()
		{
			QueryImpl query = m_EegReporter.Database.NewQuery();
			if(query == null)
				return null;

			query.Add("SELECT " + this.GetGridFields() + " FROM tblArchive");

			// Dates use # delimiters and invariant MM/dd/yyyy text, and the upper bound is the day
			// after m_DateTo with "<", so a range of the 1st to the 5th keeps DateModified from
			// the start of the 1st up to just before the 6th, including all of the 5th.
			if(m_DateFrom == DateTime.MinValue && m_DateTo != DateTime.MaxValue)
				query.Add(" WHERE (DateModified < #"
					+ m_DateTo.AddDays(1.0).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)");
			else if(m_DateTo == DateTime.MaxValue && m_DateFrom != DateTime.MinValue)
				query.Add(" WHERE (DateModified >= #"
					+ m_DateFrom.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)");
			else if(m_DateFrom != DateTime.MinValue && m_DateTo != DateTime.MaxValue)
			{
				query.Add(" WHERE (DateModified >= #"
					+ m_DateFrom.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)");
				query.Add(" AND (DateModified < #" + m_DateTo.AddDays(1.0).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
					+ "#)");
			}

			query.Add(" ORDER BY DateModified");
			
			// Returns null both when no query object can be made and when Open fails;
			// RefreshListView then leaves the list empty.
			if(query.Open())
				return query;
			else
				return null;
		}

		private string GetGridFields()
		{
			return "*";
		}

		/// <summary>
		/// DBNull becomes an empty string; any other non-string value makes the cast throw.
		/// </summary>
		private static string GetStringByName(DataRow dataRow, string name)
		{
			object o = dataRow[name];
			if(o != DBNull.Value)
				return (string)o;
			else
				return "";
		}

		/// <summary>
		/// DBNull becomes DateTime.MinValue, which ToShortDateString then prints as the earliest
		/// representable date.
		/// </summary>
		private static DateTime GetDateTimeByName(DataRow dataRow, string name)
		{
			object o = dataRow[name];
			if(o != DBNull.Value)
				return (DateTime)o;
			else
				return DateTime.MinValue;
		}

		/// <summary>
		/// DBNull becomes -1, so callers can tell a missing value from a stored 0.
		/// </summary>
		private static int GetIntByName(DataRow dataRow, string name)
		{
			object o = dataRow[name];
			if(o != DBNull.Value)
				return (int)o;
			else
				return -1;
		}

		private void RefreshStatusBar()
		{
			statusBarPrinter.Text = "Print to: " + m_PrinterSettings.PrinterName;
			statusBarExportFolder.Text = "Export to: " + m_OutputFolder + " as " + m_DocumentType;
		}	

		/// <summary>
		/// The sorter is detached while rows are added, because a ListView with a sorter sorts
		/// again on every insert; it is put back and Sort runs once at the end.
		/// </summary>
		private void RefreshListView()
		{
			Cursor.Current = Cursors.WaitCursor;
			IComparer previous = listView.ListViewItemSorter;
			listView.ListViewItemSorter = null;
			listView.SuspendLayout();

			listView.BeginUpdate();
			listView.Items.Clear();
		
			QueryImpl query = OpenListViewQuery();
			if(query != null)
			{
				// The query's DataSet is kept after the query is closed, and every row is added as
				// a checked item, so by default each listed report is processed.
				m_DataSet = query.Dataset;
				query.Close();
				query = null;

				foreach(DataRow row in m_DataSet.Tables[0].Rows)
				{
					string item1 = row["EEG"] != DBNull.Value ? (string)row["EEG"] : "";
					ListViewItem listViewItem = new ListViewItem(item1);

					string item2 = row["Name"] != DBNull.Value ? (string)row["Name"] : "";
					listViewItem.SubItems.Add(item2);

					// Dates are shown with the invariant short pattern, for example "03/05/2021",
					// whatever the machine's regional settings.
					string item3 = row["DateModified"] != DBNull.Value ? ((DateTime)row["DateModified"]).ToString("d", DateTimeFormatInfo.InvariantInfo) : "";
					listViewItem.SubItems.Add(item3);
					
					string item4 = row["Date"] != DBNull.Value ? ((DateTime)row["Date"]).ToString("d", DateTimeFormatInfo.InvariantInfo) : "";
					listViewItem.SubItems.Add(item4);

					listViewItem.Checked = true;
					listView.Items.Add(listViewItem);
				}
			}

			listView.EndUpdate();
			listView.ListViewItemSorter = previous;
			listView.Sort();
			listView.ResumeLayout();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Deletes the output folder only if this form created it and it has no files directly
		/// inside it; the delete is recursive, so any subfolders go with it, and the flag is
		/// cleared so a second call does nothing.
		/// </summary>
		private void DeleteFolder()
		{
			if(m_bWasCreated && Directory.Exists(m_OutputFolder)
				&& Directory.GetFiles(m_OutputFolder).Length == 0) 
			{
				Directory.Delete(m_OutputFolder, true);
				m_bWasCreated = false;
			}
		}

		/// <summary>
		/// Fields are set to null after closing, so a later call skips Word; EegReporter.ShutDown
		/// runs first on every call.
		/// </summary>
		private void CloseWord(bool saveDoc)
		{

			this.m_EegReporter.ShutDown();

			if(m_ReportWordDocument != null)
			{
				m_ReportWordDocument.do_CloseDocument(saveDoc);
				m_ReportWordDocument = null;
			}

			if(m_ReportWordApplication != null)
			{
				m_ReportWordApplication.StopWordApplication(false);
				m_ReportWordApplication = null;
			}
		}

		/// <summary>
		/// The old connection is closed only after the new database has opened, so a bad path
		/// leaves the current database in use; a null result with no exception fails without a
		/// message.
		/// </summary>
		private bool OpenDatabase(string dbPath)
		{
			Exception exception = null;
			DatabaseImpl database = EEGReportControl.EegReporter.OpenDatabase(dbPath, this.m_EegReporter.ProductName, ref exception);
			if(database == null)
			{
				if(exception != null)
					MessageBox.Show("Cannot switch to the database '" + dbPath + "'.",
						this.m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return false;
			}
			
			if(m_EegReporter.Database != null)
				m_EegReporter.Database.CloseConnection();
      
			m_EegReporter.Database = database;

			// When a physician transaction already exists, a new one is started on the newly
			// assigned database.
			if(this.m_EegReporter.TransactionPhysicians != null)
				this.m_EegReporter.StartTransactionPhysicians();

			return true;
		}

		private void UpdateCaption()
		{
			Text = "EEG Report Exporter";
		
			string strDatabasePath = this.m_EegReporter.Options.DBPath;
			// Appends the database path to the title, for example "EEG Report Exporter  [path]",
			// so the user can see which file is listed.
			if(strDatabasePath != null)
				Text += "  [" + strDatabasePath + "]";
		}
		#endregion

		#region DesignerCoreMethods
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{	
			// Entry point: an exception during setup shows its message and ends; Initialize
			// returning false closes the splash, shuts the reporter down and ends without showing
			// the form.
			EEGReportControl.EegReporter eegReporter = null;
            bool bStatus = false;
            string str;
            try
            {
                eegReporter = new EEGReportControl.EegReporter(EEGReportControl.InitializeMode.Exporter, null);
                eegReporter.OpenSplash(EEGReportControl.TFormSplashMode.Splash);
                bStatus = eegReporter.Initialize();
            }
            catch(Exception e)
            {
                str = "Cannot initialize EEG Report Exporter.\n\nReason: '" + e.Message + "'";
                MessageBox.Show(str, "EEG Report Exporter");
                return;
            }

            if (bStatus == false)
            {
                eegReporter.CloseSplash();
                eegReporter.ShutDown();
                return;
            }

            ExportReportsForm f = new ExportReportsForm(eegReporter);

            Application.Run(f); 
        }
		private void m_CloseButton_Click(object sender, System.EventArgs e)
		{
            CleanupAndClose();
        }

        /// <summary>
        /// Options are saved and the log closed before Close; Close then raises the Closing
        /// handler, which runs DeleteFolder again along with the Word and database shutdown.
        /// </summary>
        private void CleanupAndClose()
        {
            DeleteFolder();

            m_EegReporter.Options.Save();
            m_EegReporter.Options.CloseLog();

            Close();
        }

		private void m_PrintButton_Click(object sender, System.EventArgs e)
		{
			if(ExportReports("Print"))
			{
				// Storing the parent of the output folder means the next start appends a fresh
				// date folder to it, rather than nesting inside today's folder.
				m_EegReporter.Options.ExportDirectory = Path.GetDirectoryName(m_OutputFolder);
				m_EegReporter.Options.Save();
			}
		}

		private void m_ExportButton_Click(object sender, System.EventArgs e)
		{
			if(ExportReports("ExportToFolder"))
			{
				m_EegReporter.Options.ExportDirectory = Path.GetDirectoryName(m_OutputFolder);
				m_EegReporter.Options.Save();
			}
		}

		/// <summary>
		/// Also wired to ValueChanged. If From moves past To, To is pulled up to match, and setting
		/// the To picker's Value raises its own ValueChanged, so the list may be refreshed more
		/// than once.
		/// </summary>
		private void m_DateTimePickerFrom_CloseUp(object sender, System.EventArgs e)
		{
			DateTimePicker p = (DateTimePicker)sender;
			if(p.Checked)
			{
				m_DateFrom = p.Value;
				if(m_DateTo < m_DateFrom)
				{
					m_DateTo = m_DateFrom;
					m_DateTimePickerTo.Value = m_DateTo;
				}
			}
			else
			{
				// Unchecking the picker removes the lower bound; OpenListViewQuery checks for
				// MinValue.
				m_DateFrom = DateTime.MinValue;
			}

			RefreshListView();
		}

		/// <summary>
		/// Mirror of the From handler: a To earlier than From pulls From down, and unchecking
		/// stores MaxValue to remove the upper bound.
		/// </summary>
		private void m_DateTimePickerTo_CloseUp(object sender, System.EventArgs e)
		{
			DateTimePicker p = (DateTimePicker)sender;
			if(p.Checked)
			{
				m_DateTo = p.Value;
				if(m_DateTo < m_DateFrom)
				{
					m_DateFrom = m_DateTo;					
					m_DateTimePickerFrom.Value = m_DateFrom;
                }
			}
			else
			{
				m_DateTo = DateTime.MaxValue;
			}

			RefreshListView();
		}

		private void m_DateTimePickerFrom_Enter(object sender, System.EventArgs e)
		{
			((DateTimePicker)sender).Select();
		}

		private void m_DateTimePickerTo_Enter(object sender, System.EventArgs e)
		{
			((DateTimePicker)sender).Select();
		}

		private void m_DatabasePathTextBox_Enter(object sender, System.EventArgs e)
		{
			((TextBox)sender).SelectAll();
		}

		private void m_OutputFolderTextBox_Enter(object sender, System.EventArgs e)
		{
			((TextBox)sender).SelectAll();
		}

		private void m_DatabasePathTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The database is switched only when Enter is pressed with no modifier keys and the
			// path opens; only then are the option, the list and the title updated.
			if(e.KeyCode == Keys.Enter && e.Modifiers == 0 && OpenDatabase(((TextBox)sender).Text))
			{
				m_EegReporter.Options.DBPath = ((TextBox)sender).Text;
				RefreshListView();
				UpdateCaption();
			}
		}		

		/// <summary>
		/// Runs on every key release, so m_OutputFolder follows the text as it is typed; a changed
		/// path clears m_bWasCreated so the earlier created folder is no longer a delete candidate.
		/// </summary>
		private void m_OutputFolderTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(m_OutputFolder != ((TextBox)sender).Text)
				m_bWasCreated = false;
			m_OutputFolder = ((TextBox)sender).Text;
			RefreshStatusBar();
		}

		private void m_DatabaseBrowseButton_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.InitialDirectory = Path.GetDirectoryName(m_EegReporter.Options.DBPath);
			DialogResult dr = openFileDialog1.ShowDialog();
			// The new path is saved to options only if OpenDatabase succeeds; a cancelled dialog
			// or a failed open keeps the current database.
			if(dr == DialogResult.OK && OpenDatabase(openFileDialog1.FileName))
			{
				m_EegReporter.Options.DBPath = openFileDialog1.FileName;
				m_EegReporter.Options.Save();

				m_DatabasePathTextBox.Text = m_EegReporter.Options.DBPath;
				RefreshListView();
				UpdateCaption();
			}
		}

		private void m_OutputFolderBrowseButton_Click(object sender, System.EventArgs e)
		{
			folderBrowserDialog1.SelectedPath = m_OutputFolder;
			DialogResult dr = folderBrowserDialog1.ShowDialog();
			if(dr == DialogResult.OK)
			{
				// The previous folder is removed first if this form created it and it is empty,
				// before the new choice replaces it.
				DeleteFolder();
				m_bWasCreated = false;
				m_OutputFolder = folderBrowserDialog1.SelectedPath;
				m_OutputFolderTextBox.Text = m_OutputFolder;
			}

			RefreshStatusBar();
		}

		private void m_AdvancedButton_Click(object sender, System.EventArgs e)
		{
			this.SuspendLayout();
			if(m_AdvancedPanel.Visible)
				HideAdvanced();
			else
				ShowAdvanced();
			this.ResumeLayout();
		}

		/// <summary>
		/// The same height change as in the constructor; it must stay paired with ShowAdvanced so
		/// hiding and showing return the form to its starting size.
		/// </summary>
		private void HideAdvanced()
		{
			this.SuspendLayout();
			Size sz = this.ClientSize;
			sz.Height -= m_AdvancedPanel.Height;
			this.ClientSize = sz;
			m_AdvancedPanel.Visible = false;
			// Image indexes 2 and 3 switch the Advanced button's arrow between closed and open.
			m_AdvancedButton.ImageIndex = 2;
			this.ResumeLayout();
		}

		private void ShowAdvanced()
		{
			this.SuspendLayout();
			Size sz = this.ClientSize;
			sz.Height += m_AdvancedPanel.Height;
			this.ClientSize = sz;
			m_AdvancedPanel.Visible = true;
			m_AdvancedButton.ImageIndex = 3;
			this.ResumeLayout();		
		}

		private void m_PrinterSettingsButton_Click(object sender, System.EventArgs e)
		{
			if(m_ReportWordApplication == null)
				return;

			// PrintSetup works on the PrinterSettings object shared in the constructor, so the
			// label reads the chosen printer from m_PrinterSettings afterwards.
			m_ReportWordDocument.PrintSetup(false);
			m_CurrentPrinterLabel.Text = m_PrinterSettings.PrinterName;

			RefreshStatusBar();
		}

		private void m_DocumentTypeComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Takes the text inside the parentheses, so "Rich Text Format (*.rtf)" gives pos at
			// "(*.", pos2 at ")", and Substring returns "*.rtf"; with no closing parenthesis,
			// everything after "(" is kept.
			m_DocumentType = (string)((ComboBox)sender).SelectedItem;
			int pos = m_DocumentType.IndexOf("(*.");
			if(pos >= 0)
			{
				int pos2 = m_DocumentType.IndexOf(')', pos + 2);
				if(pos2 >= 0)
				{
					m_DocumentType = m_DocumentType.Substring(pos + 1, pos2 - pos - 1);
				}
				else
				{
					m_DocumentType = m_DocumentType.Substring(pos + 1);
				}
			}
		}

		private void statusBar1_MouseHover(object sender, System.EventArgs e)
		{
			// Panel 0 is the printer panel and panel 1 the export panel, in the order the designer
			// adds them.
			StatusBarPanel printerPanel = ((StatusBar)sender).Panels[0];
			StatusBarPanel destinationPanel = ((StatusBar)sender).Panels[1];			

			printerPanel.ToolTipText = m_PrinterSettings.PrinterName;
			destinationPanel.ToolTipText = m_OutputFolder + " as " + m_DocumentType;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			if(m_ReportWordApplication == null)
				return;

			// The update thread is purged and the controls reset at once, while m_bCancel stops
			// the loop before the next report starts.
			m_ReportWordDocument.PurgeUpdateDocumentThread();
			RefreshControls(false);
			m_bCancel = true;
		}

		private void ExportReportsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs for every close, including the one started by CleanupAndClose and the early
			// close in the constructor, so the Word and database fields can already be null here.
			DeleteFolder();
			CloseWord(false);

			if(this.m_EegReporter.Database != null)
			{
				this.m_EegReporter.Database.CloseConnection();
				this.m_EegReporter.Database = null;
			}
		}

		private void m_SecretLabel_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking this small label calls Purchase and then Deactivate on the trial
			// manager in that order.
			this.m_EegReporter.TrialManager.Purchase();
			this.m_EegReporter.TrialManager.Deactivate();
		}

		private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The sorter set in the constructor is reused: a click on the current column reverses
			// Order between 1 and -1, and a click on another column sorts it ascending.
			ExporterListViewItemComparer lvic = (ExporterListViewItemComparer)listView.ListViewItemSorter;
			if(lvic.Column == e.Column)
			{
				lvic.Order = -lvic.Order;
			}
			else
			{
				lvic.Order = 1;
			}

			lvic.Column = e.Column;
			listView.Sort();
		}

		private void menuItemCheckAll_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in listView.Items)
			{
				item.Checked = true;
			}
		}

		private void menuItemUncheckAll_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in listView.Items)
			{
				item.Checked = false;
			}
		}

		private void buttonBuyDeactivate_Click(object sender, System.EventArgs e)
		{
			// When not activated, a failed Purchase closes the form if the trial has expired or
			// reached its limit, and otherwise keeps "Buy..."; a successful Purchase offers
			// "Deactivate...", and a successful Deactivate closes the form.
			if(m_EegReporter.TrialManager.Status != TrialManager.TrialStatus.Activated)
			{
				if(!m_EegReporter.TrialManager.Purchase())
				{
					if(m_EegReporter.TrialManager.Status == TrialManager.TrialStatus.Expired ||
						m_EegReporter.TrialManager.Status == TrialManager.TrialStatus.LimitReached)
					{
						this.CleanupAndClose();
					}
					else
					{
						this.buttonBuyDeactivate.Text = "Buy...";
					}
				}
				else
				{
					this.buttonBuyDeactivate.Text = "Deactivate...";
				}
			}
			else
			{
				if(m_EegReporter.TrialManager.Deactivate())
				{
					this.CleanupAndClose();
				}
				else
				{
					this.buttonBuyDeactivate.Text = "Deactivate...";
				}
			}
		}
		#endregion
	}
}
