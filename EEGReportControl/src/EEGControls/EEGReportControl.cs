using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Runtime.InteropServices;
using EEGDatabase;
using EEGOptions;
using EEGTasks;
using EEGServices;
using EEGReportControl;
using WordReport;
using EegAnalyzers.Interfaces;

namespace EEGControls
{
	/// <summary>
	/// TasksArray, OptionsArray, EegReport and ArchiveEEGReportThreadTask are all constructed with
	/// this control as an argument. The public properties below are therefore the state those
	/// objects can read back from it.
	/// </summary>
	public class EegReportControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised by ReportLoaded after the toolbar and report menu are fully re-enabled and
		/// EegReport.IsLoading is cleared. The sender is this control and the EventArgs are empty.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Fired when the EegReport is loaded.")]
		public event System.EventHandler EegReportLoaded;
		/// <summary>
		/// Raised by ReportArchived once the Word engine has been told the archive result and
		/// IsArchiving is cleared. The bool result itself is not passed to subscribers.
		/// </summary>
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Fired when the EegReport is archived.")]
		public event System.EventHandler EegReportArchived;

		#region  Designer fields
		/// <summary>
		/// Startup panel holding the New/Last/Import choices. It has the same location and size as
		/// m_PanelEditor, and HideEditor and ShowEditor switch which of the two is visible.
		/// </summary>
		private System.Windows.Forms.Panel m_PanelEditorStartup;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// An 8x8 label with no text, placed near the lower right of the startup group box. Its
		/// double-click runs the trial manager's Purchase check.
		/// </summary>
		private System.Windows.Forms.Label m_SecretLabel;
		private System.Windows.Forms.Label labelNew;
		private System.Windows.Forms.Label labelLast;
		private System.Windows.Forms.Label labelImport;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// The three startup buttons swap ImageIndex on mouse enter and leave: New uses 1/0, Last
		/// 3/2 and Import 5/4. Each normal/highlighted pair must therefore keep those positions in
		/// imageListButtons.
		/// </summary>
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonLast;
		/// <summary>
		/// Holds 88x72, 24-bit images for the startup buttons, read from the control's resource
		/// stream.
		/// </summary>
		private System.Windows.Forms.ImageList imageListButtons;
		/// <summary>
		/// Used by DatabaseSynchronize to pick the replica .mdb file to synchronize with. Its
		/// initial directory is set there to the current database's folder.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// toolBar1_ButtonClick dispatches on the button's Text, so renaming the Preview, Report,
		/// Readers or Exit captions detaches the button from its action.
		/// </summary>
		public System.Windows.Forms.ToolBarButton toolBarButtonView;
		/// <summary>
		/// Its Enabled state is set in EnableToolbarAndReportMenu. ShowNonArchivedWarning also
		/// reads it: while a report is loading and this button is disabled, replacing the report is
		/// refused.
		/// </summary>
		public System.Windows.Forms.ToolBarButton toolBarButtonPrint;
		public System.Windows.Forms.ToolBarButton toolBarButtonReaders;
		private System.Windows.Forms.ToolBarButton toolBarButtonExit;
		/// <summary>
		/// The three status panels are Spring-sized, and OutputDefaultReadersAndInstitution
		/// rewrites their text from the reporter defaults.
		/// </summary>
		private System.Windows.Forms.StatusBarPanel statusBarSecondReader;
		private System.Windows.Forms.StatusBarPanel statusBarFirstReader;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarInstitution;
		/// <summary>
		/// Holds the 20x20 icons shared by the toolbar buttons and the owner-drawn Report menu
		/// items. menuItemReport_DrawItem takes icons 7, 14 and 12 from it for the three submenu
		/// entries.
		/// </summary>
		private System.Windows.Forms.ImageList imageListMenu;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Quick-search strip docked at the top. Pressing Enter in either text box, pressing Enter
		/// in the date picker, or closing its calendar all run SearchEEG, with the sender's Name
		/// choosing the search column.
		/// </summary>
		private System.Windows.Forms.Panel PanelEEG;
		/// <summary>
		/// Opens the full exam list through SelectReportFromDB instead of a filtered search.
		/// </summary>
		internal System.Windows.Forms.Button ButSelect;
		/// <summary>
		/// A date search matches exams dated on or after the chosen day; the time of day is
		/// dropped.
		/// </summary>
		internal System.Windows.Forms.DateTimePicker DateTimeEEG;
		internal System.Windows.Forms.Label LabelDate;
		/// <summary>
		/// SearchEEG matches the literal control names "TextPatient" and "TextEEG", so renaming
		/// these controls changes which WHERE clause is built.
		/// </summary>
		internal System.Windows.Forms.TextBox TextPatient;
		internal System.Windows.Forms.Label LabelPatient;
		internal System.Windows.Forms.TextBox TextEEG;
		internal System.Windows.Forms.Label LabelEEG;
		private System.Windows.Forms.ToolBar toolBar1;
		/// <summary>
		/// Receives one editor form at a time from ShowEditor, docked to fill it. HideEditor either
		/// empties it or hides it in favour of the startup panel.
		/// </summary>
		public System.Windows.Forms.Panel m_PanelEditor;
		/// <summary>
		/// Used by DatabaseFullReplica to choose where the full replica file is created.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		/// <summary>
		/// MinSize 200 and MinExtra 320 limit how far the splitter can be dragged in either
		/// direction.
		/// </summary>
		private System.Windows.Forms.Splitter m_Splitter;
		/// <summary>
		/// Tree panel for task and option editors. Selecting a node in either tree calls
		/// m_TaskPanel_NodeSelected, and its print event goes to the Word engine.
		/// </summary>
		public EEGControls.ControlTaskPanel m_TaskPanel;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Replaced in Initialize by CreateMainMenu. Its top-level menus are later looked up by
		/// their '&amp;' captions and handed to the task panel and ParentForm.Menu.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu;
		#endregion Designer fields

		#region  Fields
		/// <summary>
		/// Archive table with one row per report, keyed by the column named in Defaults.EEG_or_EMU.
		/// It is used for transactions, existence checks, deletes and the search queries.
		/// </summary>
		private const string	c_tblArchive	= "tblArchive";
		/// <summary>
		/// Width reserved for the menu icon when placing owner-drawn text. The text starts 8 pixels
		/// after it, at X+28.
		/// </summary>
		private const int		c_Bitmap_Width	= 20;
		private const int		c_Bitmap_Height	= 20;

		/// <summary>
		/// Starts true, is set false at the start of Initialize and back to true near its end.
		/// LoadReportFromPlugin returns false while it is false, so it stays false if Initialize
		/// throws part way.
		/// </summary>
		private bool			m_bInitialized	= true;
		/// <summary>
		/// Transaction on the current exam's tblArchive row. StartTransactionEEG replaces it, while
		/// Release and DatabaseReconnect commit and close it. Its RecordStatus decides read-only
		/// captions, archive prompts and the import branches.
		/// </summary>
		private EEGDatabase.TransactionImpl		m_TransactionEEG	= null;
		/// <summary>
		/// Referring physicians for the current report, read as CPhysician objects when bookmarks
		/// are written. Each exam load clears it, and at most the first three entries appear in the
		/// document.
		/// </summary>
		private ArrayList		m_ReportReferringPhysicians  = null;
		/// <summary>
		/// Task editors, filled by LoadEditors from the TaskList section. Several methods find
		/// editors in it by prototype ID: 1 for the ID editor, 2 for the second editor and 12 for
		/// the EEG report editor.
		/// </summary>
		private TasksArray		m_TasksArray		= null;
		/// <summary>
		/// Option editors, filled by LoadEditors from the OptionList section. Prototype 101 is
		/// taken from it as the readers source.
		/// </summary>
		private OptionsArray	m_OptionsArray		= null;
		/// <summary>
		/// Readers attached to the current exam. They come from the defaults for new and imported
		/// exams, or from the archive when an existing exam is loaded, and are saved by
		/// do_ArchiveEEGReport.
		/// </summary>
		private CExamReaders	m_ExamReaders		= null;
		/// <summary>
		/// Editor whose form currently sits in m_PanelEditor, or null when nothing is shown.
		/// HideEditor uses null versus non-null to choose between clearing the panel and going back
		/// to the startup panel.
		/// </summary>
		private EditorImpl		m_CurrEditor		= null;
        /// <summary>
        /// Task editor with prototype ID 1, seen through IDocID. Other code also casts it to
        /// TaskEditorImpl, IDocIDArchived, EditorImpl and EditorID, so it is expected to implement
        /// them.
        /// </summary>
        private IDocID          m_DocID             = null;
        /// <summary>
        /// Option editor with prototype ID 101. OutputDefaultReadersAndInstitution uses it only
        /// when both default readers are null.
        /// </summary>
        private IDocReaders     m_DocReaders        = null;
        /// <summary>
        /// When non-null, LoadReportFromPlugin takes exam data from the client. When null, that
        /// method only refreshes the search panel.
        /// </summary>
        private IFenrelinReporter m_ReportPlugin     = null;
        /// <summary>
        /// Report engine wrapper created in Initialize and set to null by a successful
        /// StopWordReportEngine. Most methods here use it without a null check, so they expect it
        /// to exist.
        /// </summary>
        private EegReport m_EegReport			    = null;
        /// <summary>
        /// Host object that supplies the database, options, defaults, new-record importer and
        /// worker thread. It must be assigned through the EegReporter property before Initialize,
        /// which reads it directly.
        /// </summary>
        private EegReporter m_EegReporter           = null;

		/// <summary>
		/// Trimmed from both ends of report text before one period is added back. For example, "
		/// Normal EEG..\r\n" becomes "Normal EEG" and then "Normal EEG.".
		/// </summary>
		private static char[] s_charsToTrim			= new char[] {'\r', '\n', '\u0007', '\t', ' ', '.'};
		/// <summary>
		/// The same set without the period, used for history and medications so that a period the
		/// user typed at the end is kept.
		/// </summary>
		private static char[] s_charsToTrimNoDot	= new char[] {'\r', '\n', '\u0007', '\t', ' '};
        #endregion Fields

        #region EegReportControl Constructors
        /// <summary>
        /// Builds only the designer controls. No editors, menus, transaction or report engine exist
        /// until Initialize is called.
        /// </summary>
        public EegReportControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion EegReportControl Constructors

		#region EegReportControl component management

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EegReportControl));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.m_PanelEditorStartup = new System.Windows.Forms.Panel();
            this.groupBox1 = new GroupBox();
            this.m_SecretLabel = new System.Windows.Forms.Label();
            this.labelNew = new System.Windows.Forms.Label();
            this.labelLast = new System.Windows.Forms.Label();
            this.labelImport = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonImport = new System.Windows.Forms.Button();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.buttonNew = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLast = new System.Windows.Forms.Button();
            this.toolBarButtonView = new System.Windows.Forms.ToolBarButton();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.toolBarButtonPrint = new System.Windows.Forms.ToolBarButton();
            this.statusBarSecondReader = new System.Windows.Forms.StatusBarPanel();
            this.statusBarFirstReader = new System.Windows.Forms.StatusBarPanel();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarInstitution = new System.Windows.Forms.StatusBarPanel();
            this.toolBarButtonReaders = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonExit = new System.Windows.Forms.ToolBarButton();
            this.imageListMenu = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.PanelEEG = new System.Windows.Forms.Panel();
            this.ButSelect = new System.Windows.Forms.Button();
            this.DateTimeEEG = new System.Windows.Forms.DateTimePicker();
            this.LabelDate = new System.Windows.Forms.Label();
            this.TextPatient = new System.Windows.Forms.TextBox();
            this.LabelPatient = new System.Windows.Forms.Label();
            this.TextEEG = new System.Windows.Forms.TextBox();
            this.LabelEEG = new System.Windows.Forms.Label();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.m_PanelEditor = new System.Windows.Forms.Panel();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.m_Splitter = new System.Windows.Forms.Splitter();
            this.m_TaskPanel = new EEGControls.ControlTaskPanel();
            m_PanelEditorStartup.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).BeginInit();
            PanelEEG.SuspendLayout();
            this.SuspendLayout(); 
			//
			// m_PanelEditorStartup
			//
			this.m_PanelEditorStartup.Controls.Add(this.groupBox1);
			this.m_PanelEditorStartup.Location = new System.Drawing.Point(218, 40);
			this.m_PanelEditorStartup.Name = "m_PanelEditorStartup";
			this.m_PanelEditorStartup.Size = new System.Drawing.Size(469, 497);
			this.m_PanelEditorStartup.TabIndex = 12;
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.m_SecretLabel);
            this.groupBox1.Controls.Add(this.labelNew);
            this.groupBox1.Controls.Add(this.labelLast);
            this.groupBox1.Controls.Add(this.labelImport);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.buttonImport);
            this.groupBox1.Controls.Add(this.buttonNew);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.buttonLast);
            this.groupBox1.Location = new System.Drawing.Point(10, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(448, 480);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            //
            // m_SecretLabel
            //
            this.m_SecretLabel.Location = new System.Drawing.Point(296, 384);
            this.m_SecretLabel.Name = "m_SecretLabel";
            this.m_SecretLabel.Size = new System.Drawing.Size(8, 8);
            this.m_SecretLabel.TabIndex = 14;
            this.m_SecretLabel.DoubleClick += new System.EventHandler(this.m_SecretLabel_DoubleClick);
            //
            // labelNew
            //
            this.labelNew.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelNew.Location = new System.Drawing.Point(168, 112);
            this.labelNew.Name = "labelNew";
            this.labelNew.Size = new System.Drawing.Size(248, 72);
            this.labelNew.TabIndex = 13;
            this.labelNew.Text = "Start EEG Reporter with new EEG exam report (manual mode)";
            this.labelNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // labelLast
            //
            this.labelLast.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelLast.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelLast.Location = new System.Drawing.Point(168, 208);
            this.labelLast.Name = "labelLast";
            this.labelLast.Size = new System.Drawing.Size(248, 72);
            this.labelLast.TabIndex = 12;
            this.labelLast.Text = "Start EEG Reporter with last reported EEG exam shown in Quick DataBase Search con" +
                "trol";
            this.labelLast.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // labelImport
            //
            this.labelImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelImport.Location = new System.Drawing.Point(168, 312);
            this.labelImport.Name = "labelImport";
            this.labelImport.Size = new System.Drawing.Size(248, 64);
            this.labelImport.TabIndex = 11;
            this.labelImport.Text = "Start EEG Reporter with last EEG exam reviewed with Melnotro (import mode)";
            this.labelImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // label2
            //
            this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(16, 400);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(416, 64);
            this.label2.TabIndex = 10;
            this.label2.Text = "Other options are available from \'EEG\' menu and Quick Data Base Search control";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // buttonImport
            //
            this.buttonImport.CausesValidation = false;
            this.buttonImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonImport.ImageIndex = 5;
            this.buttonImport.ImageList = this.imageListButtons;
            this.buttonImport.Location = new System.Drawing.Point(32, 304);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(88, 72);
            this.buttonImport.TabIndex = 7;
            this.buttonImport.MouseLeave += new System.EventHandler(this.buttonImport_MouseLeave);
            this.buttonImport.MouseEnter += new System.EventHandler(this.buttonImport_MouseEnter);
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            //
            // imageListButtons
            //
            this.imageListButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListButtons.ImageSize = new System.Drawing.Size(88, 72);
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            //
            // buttonNew
            //
            this.buttonNew.CausesValidation = false;
            this.buttonNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonNew.ImageIndex = 1;
            this.buttonNew.ImageList = this.imageListButtons;
            this.buttonNew.Location = new System.Drawing.Point(32, 112);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(88, 72);
            this.buttonNew.TabIndex = 5;
            this.buttonNew.MouseLeave += new System.EventHandler(this.buttonNew_MouseLeave);
            this.buttonNew.MouseEnter += new System.EventHandler(this.buttonNew_MouseEnter);
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            //
            // label1
            //
            this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(416, 64);
            this.label1.TabIndex = 8;
            this.label1.Text = "EEG Reporter has been started in Stand Alone mode. Choose one of the following:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // buttonLast
            //
            this.buttonLast.CausesValidation = false;
            this.buttonLast.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonLast.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonLast.ImageIndex = 3;
            this.buttonLast.ImageList = this.imageListButtons;
            this.buttonLast.Location = new System.Drawing.Point(32, 208);
            this.buttonLast.Name = "buttonLast";
            this.buttonLast.Size = new System.Drawing.Size(88, 72);
            this.buttonLast.TabIndex = 6;
            this.buttonLast.MouseLeave += new System.EventHandler(this.buttonLast_MouseLeave);
            this.buttonLast.MouseEnter += new System.EventHandler(this.buttonLast_MouseEnter);
            this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
            //
            // toolBarButtonView
            //
            this.toolBarButtonView.ImageIndex = 5;
            this.toolBarButtonView.Text = "Preview";
            this.toolBarButtonView.ToolTipText = "Show generated Conclusion and Comments";
            //
            // openFileDialog1
            //
            this.openFileDialog1.DefaultExt = "mdb";
            this.openFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
            this.openFileDialog1.Title = "Browse to the database replica";
            //
            // toolBarButtonPrint
            //
            this.toolBarButtonPrint.ImageIndex = 14;
            this.toolBarButtonPrint.Text = "Report";
            this.toolBarButtonPrint.ToolTipText = "View, Edit, Archive, Export and Print Report";
            //
            // statusBarSecondReader
            //
            this.statusBarSecondReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarSecondReader.Text = "Second reader:";
            this.statusBarSecondReader.ToolTipText = "Second reader for new report";
            this.statusBarSecondReader.Width = 228;
            //
            // statusBarFirstReader
            //
            this.statusBarFirstReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarFirstReader.Text = "First reader:";
            this.statusBarFirstReader.ToolTipText = "First reader for new report";
            this.statusBarFirstReader.Width = 228;
            //
            // statusBar1
            //
            this.statusBar1.Location = new System.Drawing.Point(4, 570);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarFirstReader,
            this.statusBarSecondReader,
            this.statusBarInstitution});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(684, 22);
            this.statusBar1.SizingGrip = false;
            this.statusBar1.TabIndex = 10;
            this.statusBar1.Text = "statusBar1";
            this.statusBar1.PanelClick += new StatusBarPanelClickEventHandler(statusBar1_PanelClick);
            //
            // statusBarInstitution
            //
            this.statusBarInstitution.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarInstitution.Text = "Institution:";
            this.statusBarInstitution.ToolTipText = "Institution for new report";
            this.statusBarInstitution.Width = 228;
            //
            // toolBarButtonReaders
            //
            this.toolBarButtonReaders.ImageIndex = 12;
            this.toolBarButtonReaders.Text = "Readers";
            this.toolBarButtonReaders.ToolTipText = "Change default readers";
            //
            // toolBarButtonExit
            //
            this.toolBarButtonExit.ImageIndex = 21;
            this.toolBarButtonExit.Text = "Exit";
            this.toolBarButtonExit.ToolTipText = "Close EEG report and exit";
            //
            // imageListMenu
            //
            this.imageListMenu.ImageSize = new System.Drawing.Size(20, 20);
            this.imageListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMenu.ImageStream")));
            this.imageListMenu.TransparentColor = System.Drawing.Color.Transparent;
            //
            // toolTip1
            //
            this.toolTip1.ShowAlways = true;
            //
            // PanelEEG
            //
            this.PanelEEG.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PanelEEG.Controls.Add(this.ButSelect);
            this.PanelEEG.Controls.Add(this.DateTimeEEG);
            this.PanelEEG.Controls.Add(this.LabelDate);
            this.PanelEEG.Controls.Add(this.TextPatient);
            this.PanelEEG.Controls.Add(this.LabelPatient);
            this.PanelEEG.Controls.Add(this.TextEEG);
            this.PanelEEG.Controls.Add(this.LabelEEG);
            this.PanelEEG.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelEEG.Location = new System.Drawing.Point(4, 0);
            this.PanelEEG.Name = "PanelEEG";
            this.PanelEEG.Size = new System.Drawing.Size(684, 40);
            this.PanelEEG.TabIndex = 6;
            this.toolTip1.SetToolTip(this.PanelEEG, "Quick DataBase Search control");
            //
            // ButSelect
            //
            this.ButSelect.Image = ((System.Drawing.Image)(resources.GetObject("ButSelect.Image")));
            this.ButSelect.Location = new System.Drawing.Point(652, 8);
            this.ButSelect.Name = "ButSelect";
            this.ButSelect.Size = new System.Drawing.Size(22, 22);
            this.ButSelect.TabIndex = 3;
            this.toolTip1.SetToolTip(this.ButSelect, "Select exam from DB");
            this.ButSelect.Click += new System.EventHandler(this.ButSelect_Click);
            //
            // DateTimeEEG
            //
            this.DateTimeEEG.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimeEEG.Location = new System.Drawing.Point(552, 8);
            this.DateTimeEEG.Name = "DateTimeEEG";
            this.DateTimeEEG.Size = new System.Drawing.Size(88, 20);
            this.DateTimeEEG.TabIndex = 2;
            this.toolTip1.SetToolTip(this.DateTimeEEG, "Enter exam date to select from the database");
            this.DateTimeEEG.Enter += new System.EventHandler(this.DateTimeEEG_Enter);
            this.DateTimeEEG.CloseUp += new System.EventHandler(this.DateTimeEEG_CloseUp);
            this.DateTimeEEG.KeyUp += new KeyEventHandler(this.DateTimeEEG_KeyUp);
            //
            // LabelDate
            //
            this.LabelDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.LabelDate.Location = new System.Drawing.Point(476, 8);
            this.LabelDate.Name = "LabelDate";
            this.LabelDate.Size = new System.Drawing.Size(72, 20);
            this.LabelDate.TabIndex = 6;
            this.LabelDate.Text = "Exam Date: ";
            this.LabelDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // TextPatient
            //
            this.TextPatient.Location = new System.Drawing.Point(280, 8);
            this.TextPatient.Name = "TextPatient";
            this.TextPatient.Size = new System.Drawing.Size(192, 20);
            this.TextPatient.TabIndex = 1;
            this.TextPatient.Text = "";
            this.toolTip1.SetToolTip(this.TextPatient, "Enter patient name to select from the database");
            this.TextPatient.KeyUp += new KeyEventHandler(this.TextBox_KeyUp);
            this.TextPatient.Enter += new System.EventHandler(this.TextBox_Enter);
            //
            // LabelPatient
            //
            this.LabelPatient.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.LabelPatient.Location = new System.Drawing.Point(224, 8);
            this.LabelPatient.Name = "LabelPatient";
            this.LabelPatient.Size = new System.Drawing.Size(56, 20);
            this.LabelPatient.TabIndex = 5;
            this.LabelPatient.Text = "Patient:";
            this.LabelPatient.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // TextEEG
            //
            this.TextEEG.Location = new System.Drawing.Point(48, 8);
            this.TextEEG.Name = "TextEEG";
            this.TextEEG.Size = new System.Drawing.Size(176, 20);
            this.TextEEG.TabIndex = 0;
            this.TextEEG.Text = "";
            this.toolTip1.SetToolTip(this.TextEEG, "Enter EEG name to select from the database");
            this.TextEEG.KeyUp += new KeyEventHandler(this.TextBox_KeyUp);
            this.TextEEG.Enter += new System.EventHandler(this.TextBox_Enter);
            //
            // LabelEEG
            //
            this.LabelEEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.LabelEEG.Location = new System.Drawing.Point(8, 8);
            this.LabelEEG.Name = "LabelEEG";
            this.LabelEEG.Size = new System.Drawing.Size(32, 20);
            this.LabelEEG.TabIndex = 4;
            this.LabelEEG.Text = "EEG:";
            this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // toolBar1
            //
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.toolBarButtonView,
                                                                                        this.toolBarButtonPrint,
                                                                                        this.toolBarButtonReaders,
                                                                                        this.toolBarButtonExit});
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageListMenu;
            this.toolBar1.Location = new System.Drawing.Point(4, 540);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(681, 32);
            this.toolBar1.TabIndex = 9;
            this.toolBar1.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBar1.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            //
            // m_PanelEditor
            //
            this.m_PanelEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_PanelEditor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_PanelEditor.Location = new System.Drawing.Point(218, 40);
            this.m_PanelEditor.Name = "m_PanelEditor";
            this.m_PanelEditor.Size = new System.Drawing.Size(469, 497);
            this.m_PanelEditor.TabIndex = 8;
            //
            // saveFileDialog1
            //
            this.saveFileDialog1.DefaultExt = "mdb";
            this.saveFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
            this.saveFileDialog1.Title = "Create path for database replica";
            //
            // m_Splitter
            //
            this.m_Splitter.Location = new System.Drawing.Point(0, 0);
            this.m_Splitter.MinExtra = 320;
            this.m_Splitter.MinSize = 200;
            this.m_Splitter.Name = "m_Splitter";
            this.m_Splitter.Size = new System.Drawing.Size(4, 592);
            this.m_Splitter.TabIndex = 7;
            this.m_Splitter.TabStop = false;
            //
            // m_TaskPanel
            //
            this.m_TaskPanel.ActiveTree = TActiveTree.None;
            this.m_TaskPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.m_TaskPanel.Location = new System.Drawing.Point(0, 40);
            this.m_TaskPanel.Name = "m_TaskPanel";
            this.m_TaskPanel.Size = new System.Drawing.Size(216, 497);
            this.m_TaskPanel.TabIndex = 11;
            this.m_TaskPanel.TasksNodeSelected += new TasksNodeSelectedHandler(this.m_TaskPanel_NodeSelected);
            this.m_TaskPanel.OptionsNodeSelected += new OptionsNodeSelectedHandler(this.m_TaskPanel_NodeSelected);
            this.m_TaskPanel.PrintReportClicked += new PrintReportClickedHandler(this.m_TaskPanel_PrintReportClicked);
            //
            // EegReportControl
            //
            this.Controls.Add(this.m_TaskPanel);
            this.Controls.Add(this.m_PanelEditorStartup);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.PanelEEG);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.m_PanelEditor);
            this.Controls.Add(this.m_Splitter);
            this.Name = "EegReportControl";
            this.Size = new System.Drawing.Size(688, 592);
            m_PanelEditorStartup.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).EndInit();
            PanelEEG.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion EegReportControl component management
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only when Dispose is called explicitly. Only then are the
			// components released; they include both image lists and the tooltip.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base call disposes the child controls, including the editor form currently
			// inside m_PanelEditor.
			base.Dispose( disposing );
		}

        #region EegReportControl Properties

        /// <summary>
        /// Set by the host before LoadReportFromPlugin; a null value selects the path there that
        /// only refreshes the search panel.
        /// </summary>
        public EegAnalyzers.Interfaces.IFenrelinReporter ReportPlugin
        {
            get { return m_ReportPlugin; }
            set { m_ReportPlugin = value; }
        }
        /// <summary>
        /// Null before Initialize and after StopWordReportEngine has stopped the engine.
        /// </summary>
        public EegReport EegReport
        {
            get { return m_EegReport;}
        }
        /// <summary>
        /// StartTransactionEEG, Release and DatabaseReconnect commit and close the old transaction
        /// before dropping it. Assigning through this setter does not.
        /// </summary>
        public TransactionImpl TransactionEEG
        {
            get { return m_TransactionEEG; }
            set { m_TransactionEEG = value; }
        }
        /// <summary>
        /// Created empty in Initialize. It must be non-null before RefreshWordReportID fills the
        /// referring-physician bookmarks.
        /// </summary>
        public ArrayList ReportReferringPhysicians
        {
            get { return m_ReportReferringPhysicians; }
            set { m_ReportReferringPhysicians = value; }
        }
        /// <summary>
        /// Null until Initialize has run; several entry points test it to decide whether the
        /// control is ready.
        /// </summary>
        public TasksArray TasksArray
        {
            get { return m_TasksArray; }
        }
        public OptionsArray OptionsArray
        {
            get { return m_OptionsArray; }
        }
        public CExamReaders ExamReaders
        {
            get { return m_ExamReaders; }
        }
        /// <summary>
        /// The ID editor found by prototype ID 1 in Initialize, or null if that editor does not
        /// implement IDocID.
        /// </summary>
        public IDocID DocID
        {
            get { return m_DocID; }
        }
        /// <summary>
        /// False only while Initialize is running, or if it did not reach its end.
        /// </summary>
        public bool Initialized
        {
            get { return m_bInitialized; }
        }
        /// <summary>
        /// Must be assigned before Initialize, which passes it to CExamReaders and uses its
        /// WorkingThreadClass for the report engine.
        /// </summary>
        public EegReporter EegReporter
        {
            get { return m_EegReporter; }
            set { m_EegReporter = value; }
        }
        #endregion EegReportControl Properties

        #region EegReportControl Methods
        /// <summary>
        /// Builds everything in a fixed order. Menus come first because the task panel and the
        /// parent form take submenus from mainMenu. The tasks array must exist before the docID
        /// lookup, and the options before the report engine. ParentForm and its Menu must already
        /// exist. The method returns true whenever it finishes without an exception.
        /// </summary>
        public bool Initialize()
        {
            // Prevent other clients calls
			m_bInitialized = false;

            // Setup menu toolbar
			mainMenu	= CreateMainMenu();
			
            // CExamReaders is built from the EegReporter property, which is why the host must set
            // it first.
            m_ExamReaders		= new CExamReaders(EegReporter);

			// Starts empty. The create and load paths call Clear on it, so it must exist before
			// any exam is opened.
			m_ReportReferringPhysicians = new ArrayList();
            
            // Create tasks and options arrays
			m_TasksArray		= new TasksArray(this);
			// Parent is set explicitly in addition to passing this to the constructor.
			m_TasksArray.Parent = this;
			// The "TaskList" section name makes LoadEditors keep only types whose direct base
			// class is TaskEditorImpl, and adds them to m_TasksArray.
			LoadEditors("EEGTasks.dll", "TaskList", "Item");
			// ArrayList.Sort orders the nodes by each TreeNodeDef's own comparison, so the order
			// of LoadEditors' type list does not decide the tree order.
			m_TasksArray.Nodes.Sort();

			m_OptionsArray		= new OptionsArray(this);
			m_OptionsArray.Parent = this;
			// The "OptionList" section keeps only direct subclasses of OptionEditorImpl, which are
			// initialized as soon as they are created.
			LoadEditors("EEGOptions.dll", "OptionList", "Item");
			m_OptionsArray.Nodes.Sort();

			// Initialize task panel
			m_TaskPanel.SetupTask (m_TasksArray,  EEGServices.EEGServicesUtil.GetMenu(mainMenu, "&Form List"));
			// Submenus are found by their captions, so "&Form List" and "&Options" must match the
			// text set in CreateMainMenu.
			m_TaskPanel.SetupOption  (m_OptionsArray, EEGServices.EEGServicesUtil.GetMenu(mainMenu, "&Options"));
			// Builds both trees in the task panel from the sorted node lists.
			m_TaskPanel.SetupTrees(true);

            //Setup docID reference
			m_DocID			= m_TasksArray.EditorByPrototypeID(1, NodeType.Leaf) as IDocID;
			// TasksArray keeps its own reference to the ID editor, so it and this control work on
			// the same identity object.
			m_TasksArray.DocID = m_DocID;

			// Setup OptionsArray lists
			m_DocReaders		= m_OptionsArray.EditorByPrototypeID(101,NodeType.Leaf) as IDocReaders;
			// Lists are updated before LoadOptions reads the stored option values.
			m_OptionsArray.UpdateLists(TOptionUpdate.All);
            m_OptionsArray.LoadOptions();

            // Setup report engine
            m_EegReport		= new EegReport(this, m_EegReporter.WorkingThreadClass);
            // The engine is created right after EegReport, which receives the reporter's worker
            // thread for its background work.
            m_EegReport.CreateWordReportEngine();

            // Finalize form
			this.ParentForm.MinimumSize = new Size(680, 620);
            // Needs m_TasksArray and EegReporter.Options to exist, because it reads
            // ReportDataChanged and DBPath.
            UpdateFormCaption();
			// Each menu is inserted at index 1, so the last one inserted comes first. The result,
			// from index 1, is Form List, Options, Report, after whatever already sits at index 0.
			this.ParentForm.Menu.MenuItems.Add( 1, EEGServices.EEGServicesUtil.GetMenu (mainMenu, "&Report") );
			this.ParentForm.Menu.MenuItems.Add( 1, EEGServices.EEGServicesUtil.GetMenu (mainMenu, "&Options") );
			this.ParentForm.Menu.MenuItems.Add( 1, EEGServices.EEGServicesUtil.GetMenu (mainMenu, "&Form List") );

			// From here on LoadReportFromPlugin is allowed to run.
			m_bInitialized		= true;

            // Subscribed only after setup, so any SaveEditor raised during the steps above does
            // not reach EegReportControl_SaveEditor.
            m_TasksArray.SaveEditor += new SaveEditorHandler (EegReportControl_SaveEditor);
            m_OptionsArray.SaveEditor += new SaveEditorHandler (EegReportControl_SaveEditor);

            return true;
        }
        /// <summary>
        /// Commits rather than discards any open exam transaction, then closes it, with the wait
        /// cursor shown meanwhile. The Word engine is not stopped here; StopWordReportEngine does
        /// that.
        /// </summary>
        public void Release()
        {
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // Close current DB transactions
			if( m_TransactionEEG != null )
			{
				// Commit happens before Close so that pending edits on the archive row are kept.
				m_TransactionEEG.Commit();
				m_TransactionEEG.Close();
				// Clearing the field means a later StartTransactionEEG or UpdateFormCaption does
				// not touch the closed transaction.
				m_TransactionEEG = null;
			}
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Returns false and keeps m_EegReport when the engine refuses to stop. Returns true when
        /// there was no report or the engine stopped, in which case m_EegReport becomes null.
        /// </summary>
        public bool StopWordReportEngine()
        {
            if (m_EegReport != null)
            {
                if (!m_EegReport.WordReportEngine.StopEngine()) return false;
                m_EegReport = null;
            }
            return true;
        }
        /// <summary>
        /// Commits and closes any open transaction first, then opens a new one on the tblArchive
        /// row whose EEG_or_EMU column equals eegName. With bFill true, a successful begin is
        /// followed by FillDataSetEEG, and the result is false if either step fails. The new
        /// transaction object stays in m_TransactionEEG even when BeginTransaction fails, so
        /// callers can still read its RecordStatus.
        /// </summary>
        public bool StartTransactionEEG(string eegName, bool bFill)
        {
            if (m_TransactionEEG != null)
            {
                m_TransactionEEG.Commit();
                m_TransactionEEG.Close();
            }
            // The reporter's Database is cast to IDatabaseImpl, which TransactionImpl requires.
            m_TransactionEEG = new TransactionImpl((IDatabaseImpl)EegReporter.Database);

            bool bSuccess = m_TransactionEEG.BeginTransaction(c_tblArchive, EegReporter.Defaults.EEG_or_EMU, eegName);
            if (bSuccess)
            {
                // bFill is false for brand-new records, which have no stored rows to read.
                if (bFill)
                    bSuccess = FillDataSetEEG();
            }

            return bSuccess;
        }
        /// <summary>
        /// Reads every stored field of the current exam in one query. tblArchive is joined with
        /// eighteen detail tables by matching each table's EEG column to the transaction's key
        /// value. The tables are listed in FROM with equality conditions, so an exam with no row in
        /// any one of them returns no row. Requires m_TransactionEEG to have begun, because the key
        /// value comes from its RecordStatus.
        /// </summary>
        public bool FillDataSetEEG()
        {
            // Fill dataset
            TransactionImpl tran = m_TransactionEEG;

            // Each copy of the key value has its single quotes doubled for the SQL literal; for
            // example, an EEG name A'1 is written as 'A''1'.
            tran.CommandText =  "SELECT tblArchive.*, " +
                                "tblAlpha.AlphaAmount, tblAlpha.AlphaAmplitude, tblAlpha.AlphaFrequency, tblAlpha.AlphaLaterality, tblAlpha.AlphaLocation, " +
                                "tblBackground.BackgroundAmplitude, tblBackground.BackgroundSymmetry, tblBackground.BackgroundContinuity, tblBackground.NoWakingEEG, " +
                                "tblSpectrum.SpectrumBeta, tblSpectrum.SpectrumTheta, tblSpectrum.SpectrumDelta, tblSpectrum.SpectrumSpecialSlowForms, " +
                                "tblNormtorsaNornts1.NormtorsaNornts1Amount, tblNormtorsaNornts1.NormtorsaNornts1Character, tblNormtorsaNornts1.NormtorsaNornts1Amplitude, " +
                                    "tblNormtorsaNornts1.NormtorsaNornts1Laterality, tblNormtorsaNornts1.NormtorsaNornts1Location, " +
                                "tblNormtorsaNornts2.NormtorsaNornts2Amount, tblNormtorsaNornts2.NormtorsaNornts2Character, tblNormtorsaNornts2.NormtorsaNornts2Amplitude, " +
                                    "tblNormtorsaNornts2.NormtorsaNornts2Laterality, tblNormtorsaNornts2.NormtorsaNornts2Location, " +
                                "tblNormtorsaNornts3.NormtorsaNornts3Amount, tblNormtorsaNornts3.NormtorsaNornts3Character, tblNormtorsaNornts3.NormtorsaNornts3Amplitude, " +
                                    "tblNormtorsaNornts3.NormtorsaNornts3Laterality, tblNormtorsaNornts3.NormtorsaNornts3Location, " +
                                "tblFocalSlow1.FocalSlow1Amount, tblFocalSlow1.FocalSlow1Duration, tblFocalSlow1.FocalSlow1Amplitude, " +
                                    "tblFocalSlow1.FocalSlow1Laterality, tblFocalSlow1.FocalSlow1Location, " +
                                "tblFocalSlow2.FocalSlow2Amount, tblFocalSlow2.FocalSlow2Duration, tblFocalSlow2.FocalSlow2Amplitude, " +
                                    "tblFocalSlow2.FocalSlow2Laterality, tblFocalSlow2.FocalSlow2Location, " +
                                "tblFocalSlow3.FocalSlow3Amount, tblFocalSlow3.FocalSlow3Duration, tblFocalSlow3.FocalSlow3Amplitude, " +
                                    "tblFocalSlow3.FocalSlow3Laterality, tblFocalSlow3.FocalSlow3Location, " +
                                "tblSpikes1.Spikes1Amount, tblSpikes1.Spikes1Character, tblSpikes1.Spikes1Amplitude, " +
                                    "tblSpikes1.Spikes1Laterality, tblSpikes1.Spikes1Location, " +
                                "tblSpikes2.Spikes2Amount, tblSpikes2.Spikes2Character, tblSpikes2.Spikes2Amplitude, " +
                                    "tblSpikes2.Spikes2Laterality, tblSpikes2.Spikes2Location, " +
                                "tblSpikes3.Spikes3Amount, tblSpikes3.Spikes3Character, tblSpikes3.Spikes3Amplitude, " +
                                    "tblSpikes3.Spikes3Laterality, tblSpikes3.Spikes3Location, " +
                                "tblSeizures1.Seizures1Amount, tblSeizures1.Seizures1Character, tblSeizures1.Seizures1Laterality, tblSeizures1.Seizures1Location, " +
                                "tblSeizures2.Seizures2Amount, tblSeizures2.Seizures2Character, tblSeizures2.Seizures2Laterality, tblSeizures2.Seizures2Location, " +
                                "tblSeizures3.Seizures3Amount, tblSeizures3.Seizures3Character, tblSeizures3.Seizures3Laterality, tblSeizures3.Seizures3Location, " +
                                "tblPhotic.PhoticAmount, tblPhotic.PhoticCharacter, tblPhotic.PhoticAmplitude, tblPhotic.PhoticLaterality, tblPhotic.PhoticLocation, " +
                                "tblHyperventilation.HyperventilationAmount, tblHyperventilation.HyperventilationCharacter, tblHyperventilation.HyperventilationAmplitude, " +
                                    "tblHyperventilation.HyperventilationLaterality, tblHyperventilation.HyperventilationLocation, " +
                                "tblSleep.* " +
                                "FROM tblArchive, tblAlpha, tblBackground, tblSpectrum, tblNormtorsaNornts1, tblNormtorsaNornts2, tblNormtorsaNornts3, " +
                                "tblFocalSlow1, tblFocalSlow2, tblFocalSlow3, tblSpikes1, tblSpikes2, tblSpikes3, tblSeizures1, tblSeizures2, tblSeizures3, " +
                                "tblPhotic, tblHyperventilation, tblSleep WHERE " +
                                "tblArchive.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblAlpha.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblBackground.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblSpectrum.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblNormtorsaNornts1.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblNormtorsaNornts2.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblNormtorsaNornts3.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblFocalSlow1.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblFocalSlow2.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblFocalSlow3.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblSpikes1.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblSpikes2.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblSpikes3.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblSeizures1.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblSeizures2.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblSeizures3.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblPhotic.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "' AND tblHyperventilation.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") +
                                "' AND tblSleep.EEG='" + tran.RecordStatus.m_fldValue.Replace("'","''") + "';";

            // The key column name from the defaults is passed so that the transaction can fill its
            // dataset keyed on that column.
            return m_TransactionEEG.FillDataSet(m_EegReporter.Defaults.EEG_or_EMU);
        }

        /// <summary>
        /// Rewrites the three status panels from the reporter defaults and does nothing when
        /// Defaults is null. For example, a first reader with degree "MD" gives "First reader:
        /// &lt;FullNameFL&gt;,  MD", and a missing reader gives "First reader: (None)".
        /// </summary>
        public void OutputDefaultReadersAndInstitution()
        {
            if (m_EegReporter.Defaults == null)
                return;

            CReader firstReader = m_EegReporter.Defaults.FirstReader;
            statusBarFirstReader.Text = "First reader: ";
            if (firstReader != null)
            {
                statusBarFirstReader.Text += firstReader.FullNameFL;
                // The degree is added only when it is non-empty, so no dangling comma appears.
                if (firstReader.Degree != "")
                    statusBarFirstReader.Text += ",  " + firstReader.Degree;
            }
            else
            {
                statusBarFirstReader.Text += "(None)";
            }

            CReader secondReader = m_EegReporter.Defaults.SecondReader;
            // This label carries two spaces after the colon, while the first-reader label carries
            // one.
            statusBarSecondReader.Text = "Second reader:  ";
            if (secondReader != null)
            {
                statusBarSecondReader.Text += secondReader.FullNameFL;
                if (secondReader.Degree != "")
                    statusBarSecondReader.Text += ",  " + secondReader.Degree;
            }
            else
            {
                statusBarSecondReader.Text += "(None)";
            }
            // When both defaults are null, the option editor's names are added directly after the
            // "(None)" already written.
            if (firstReader == null && secondReader == null)
            {
                if (m_DocReaders != null)
                {
                    statusBarFirstReader.Text += m_DocReaders.FirstName;
                    statusBarSecondReader.Text += m_DocReaders.SecondName;
                }
            }

            // A missing institution and a null or empty name all show as "(None)".
            string instName = m_EegReporter.Defaults.Institution != null ? m_EegReporter.Defaults.Institution.Name : "(None)";
            if (instName == null || instName == "")
                instName = "(None)";
            statusBarInstitution.Text = "Institution:  " + instName;
        }

        /// <summary>
        /// Returns true when the caller may go on to replace the current report, false to stop.
        /// Without a report it returns true. While archiving, or while loading with the print
        /// button disabled, it returns false. Otherwise the user is asked only when the exam has a
        /// name, the tasks report changed data, the record status is one of the three editable
        /// ones, and an earlier prompt was not answered No.
        /// </summary>
        public bool ShowNonArchivedWarning(bool bThreaded)
        {
            if (m_EegReport == null)
                return true;

            // IsLoading counts as busy only while the Report button is disabled. ReportLoaded
            // enables that button and clears IsLoading together.
            if (m_EegReport.IsArchiving || (m_EegReport.IsLoading && !toolBarButtonPrint.Enabled))
                return false;

            // Defaults to proceed, so an unchanged report or a non-editable record lets the caller
            // continue without a prompt.
            bool bShowNonArchivedWarning = true;

            bool bReportDataChanged = this.TasksArray.ReportDataChanged;

            // Only RecordNotSaved, DatabaseUtilityIsRunning and RecordCanBeEdited records offer to
            // archive. Locked or missing records skip the prompt and return true.
            if (m_DocID.EEGName != "" && bReportDataChanged && (m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.RecordNotSaved ||
                                                                m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.DatabaseUtilityIsRunning ||
                                                                m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.RecordCanBeEdited))
            {
                // Once the user answers No, later calls skip the prompt while ArchiveRejected
                // stays set on this EegReport.
                if (!m_EegReport.ArchiveRejected)
                {
                    DialogResult result =
                        MessageBox.Show("Do you want to archive changed EEG Report for patient '" + m_DocID.PatientName + "'?",
                                        "EEG Reporter", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    // Yes archives the report before continuing. In threaded mode the task is only
                    // queued, its return value is ignored, and the result stays true. In inline
                    // mode the result is what do_ArchiveEEGReport returns.
                    if (result == DialogResult.Yes)
                    {
                        if (bThreaded)
                            ArchiveEEGReport(m_DocID.EEGName);
                        else
                            bShowNonArchivedWarning = do_ArchiveEEGReport(m_DocID.EEGName);
                    }
                    else if (result == DialogResult.No)
                    {
                        // No lets the caller go on and discards nothing itself; the changed data
                        // is simply not archived.
                        bShowNonArchivedWarning = true;
                        m_EegReport.ArchiveRejected = true;
                    }
                    else
                        bShowNonArchivedWarning = false;
                }
            }
            return bShowNonArchivedWarning;
        }

        /// <summary>
        /// Writes a report template to a file at the root of drive C and returns its path, or ""
        /// when no template can be found. With bRtf false, the template bytes come from the
        /// institution's row in tblInstitutions, then from Defaults.ReportTemplate. With bRtf true,
        /// no bytes are fetched and the installed template with an .rtf extension is copied
        /// instead.
        /// </summary>
        public string CreateReportTemplateFile(bool bRtf)
        {
            string strFileName = "";
            string eegName = m_DocID.EEGName;
            if (eegName != null && eegName != "")
                eegName = eegName.Replace("'", "''");
            byte[] byteTemplate = null;

            if (!bRtf)
            {
                // An empty institution skips the database query and goes straight to the default
                // template.
                if (ExamReaders.Institution != "")
                {
                    // A null query object also falls through to the default template.
                    QueryImpl tbl = EegReporter.Database.NewQuery();
                    if (tbl != null)
                    {
                        tbl.Add("SELECT InstitutionReportTemplate");
                        tbl.Add("FROM tblInstitutions WHERE InstitutionName = '" + ExamReaders.Institution.Replace("'", "''") + "'");

                        tbl.Open();
                        // Only the first matching institution row is read; a row whose field is
                        // empty leaves byteTemplate for the fallback below.
                        if (!tbl.EOF)
                            byteTemplate = (byte[])(object)tbl.FieldObjectByName("InstitutionReportTemplate");
                        tbl.Close();
                        tbl = null;
                    }
                }
                // The reporter's default template is used only for the non-RTF case, because bRtf
                // true never enters this block.
                if (byteTemplate == null)
                    byteTemplate = EegReporter.Defaults.ReportTemplate;
            }
            // The file name is built from the patient's last and first names and the current time.
            // When that gives an empty string, a new GUID is used instead, so the name is still
            // unique.
            string tmpName = EEGControlsUtils.CreateNewEEGName(m_DocID.LastName, m_DocID.FirstName, DateTime.Now);
            if (tmpName != "")
                strFileName = @"c:\" + tmpName + (bRtf ? ".rtf" : ".tmp");
            else
                strFileName = @"c:\" + System.Guid.NewGuid().ToString() + (bRtf ? ".rtf" : ".tmp");
            // Angle brackets are stripped from the path after it is built, since they may not
            // appear in Windows file names.
            strFileName = strFileName.Replace("<", "");
            strFileName = strFileName.Replace(">", "");
            if (byteTemplate != null)
            {
                // FileMode.CreateNew throws if the file exists, so any earlier file with this name
                // is deleted first.
                if (File.Exists(strFileName))
                    File.Delete(strFileName);
                // The whole byte array is wrapped in a MemoryStream and written into the new file
                // in one call, after which both streams are closed.
                MemoryStream ms = new MemoryStream(byteTemplate, 0, byteTemplate.Length);
                FileStream fs = new FileStream(strFileName, FileMode.CreateNew, FileAccess.Write);
                ms.WriteTo(fs); // Create file and write in ms contents
                ms.Close();
                fs.Close();
            }
            else
            {
                // Take template from installation directory
                string appPath = EegAnalyzers.EegAnalyzer.GetApplicationPath();
                // Only the file-name part of Options.RptPath is kept. The template is looked up in
                // the directory part of the application path, whatever folder RptPath names.
                string dirPath = Path.GetDirectoryName(appPath);
                string strSrcTemplateFile = Path.Combine(dirPath, Path.GetFileName(EegReporter.Options.RptPath));
                if (bRtf)
                    strSrcTemplateFile = Path.ChangeExtension(strSrcTemplateFile, ".rtf");
                if (File.Exists(strSrcTemplateFile))
                {
                    File.Copy(strSrcTemplateFile, strFileName);
                }
                else
                {
                    // A missing installed template is reported to the user, and the empty return
                    // tells the caller not to show the report.
                    string strErrorMsg = "Cannot find template file '" + strSrcTemplateFile + "'\n\nEEG Report will not be shown.\nPlease, repair the installation and try again.";
                    MessageBox.Show(strErrorMsg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return "";
                }
            }
            return strFileName;
        }

		/// <summary>
		/// Writes patient and exam identity into named bookmarks of the Word document; a null
		/// document means nothing is written. Each section runs when its own WhatToFill slot is set
		/// or bFillEEG is true. bFillEEG is true when slot 0 or 1 is set or the data set is
		/// Archived. Archived data reads the *Archived properties of IDocIDArchived; all other data
		/// reads m_DocID.
		/// </summary>
		public void RefreshWordReportID(ReportWordDocument reportWordDocument, bool bInsertPB, EegReport eegReport, TDataSet dataSetType)
		{
			if (reportWordDocument == null) return;

			bool bFillEEG = eegReport.WhatToFill[0] ||
							eegReport.WhatToFill[1] ||
							dataSetType == TDataSet.Archived;

			// Archived output needs the ID editor to also implement IDocIDArchived; if it does
			// not, the method returns before writing anything.
			bool bFillArchive = dataSetType == TDataSet.Archived;
			IDocIDArchived docIDArchived = m_DocID as IDocIDArchived;

			if (bFillArchive && docIDArchived == null) return;

			// Chooses the archived or the current EEG name as the text for the number bookmarks.
			string str = bFillArchive ? docIDArchived.EEGNameArchived : m_DocID.EEGName;
			if (str != null && str != "")
				str = str.Replace("'", "''");

			// EEG NUMBER
			if (eegReport.WhatToFill[2] || bFillEEG)
			{
				// Slot 2 fills both the body number and the footer copy with the same text.
				reportWordDocument.do_SetTextToBookmark("eegnumber",str, BookmarkEmpty.None);
				reportWordDocument.do_SetTextToBookmark("eegfooter",str, BookmarkEmpty.None);
			}

			// NAME
			if (eegReport.WhatToFill[5] || bFillEEG)
			{
				// Slot 5 writes the patient name to the body and footer bookmarks.
				string p = bFillArchive ? docIDArchived.PatientNameArchived : m_DocID.PatientName;
				reportWordDocument.do_SetTextToBookmark("name",p, BookmarkEmpty.None);
				reportWordDocument.do_SetTextToBookmark("patientnamefooter",p, BookmarkEmpty.None);
			}
			
			// DOB
			if (eegReport.WhatToFill[6] || bFillEEG)
			{
				// Slot 6 writes the date of birth as a short date in the current culture, together
				// with the age text from CAge.ToSmartString.
				DateTime d = bFillArchive ? docIDArchived.DOBArchived : m_DocID.DOB;
				reportWordDocument.do_SetTextToBookmark("dob",d.ToShortDateString(), BookmarkEmpty.None);
				CAge age = bFillArchive ? docIDArchived.AgeArchived : m_DocID.Age;
				string strAge = age.ToSmartString();
				reportWordDocument.do_SetTextToBookmark("age",strAge, BookmarkEmpty.None);
			}

			// SEX
			if (eegReport.WhatToFill[8] || bFillEEG)
			{
				string strSex = bFillArchive ? docIDArchived.SexArchived : m_DocID.Sex;
				// Slot 8 passes the raw sex value through EegReport.NormalizeSex before writing
				// it.
				string sex = EegReport.NormalizeSex(strSex);
				reportWordDocument.do_SetTextToBookmark("sex",sex, BookmarkEmpty.None);
			}
			
			// TEST DATE
			if (eegReport.WhatToFill[3] || bFillEEG)
			{
				// Slot 3 writes the exam date as a short date.
				DateTime d = bFillArchive ? docIDArchived.DateArchived : m_DocID.Date;
				reportWordDocument.do_SetTextToBookmark("testdate",d.ToShortDateString(), BookmarkEmpty.None);
			}

			// LOCATION
			if (eegReport.WhatToFill[11] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("location1", bFillArchive ? docIDArchived.LocationArchived : m_DocID.Location, BookmarkEmpty.None);

			// PROTOCOL
			if (eegReport.WhatToFill[4] || bFillEEG)
			{
				// Slot 4 handles the protocol. The ID is trimmed of whitespace, control characters
				// and periods, and "user defined" or "not specified" counts as empty. For example,
				// " EEG-21.\r" becomes "EEG-21" with the label "Protocol:", while "not specified"
				// blanks both the value and the label.
				string strID = bFillArchive ? docIDArchived.IDArchived : m_DocID.ID;
                if (strID != null)
                {
                    strID = strID.Trim(s_charsToTrim);
                }
				if (strID == null || strID == "user defined"  || strID == "not specified")
					strID = "";
				string strProtocol = (strID != "" ? "Protocol:" : "");
				reportWordDocument.do_SetTextToBookmark("protocol", strID);
				reportWordDocument.do_SetTextToBookmark("protocolFieldName", strProtocol);
			}
			
			// MED RECORD
			if (eegReport.WhatToFill[10] || bFillEEG)
			{
				// Slot 10 writes the medical record number to the body and footer bookmarks.
				string strMedRecord = bFillArchive ? docIDArchived.MedRecordArchived : m_DocID.MedRecord;
				reportWordDocument.do_SetTextToBookmark("medrec",strMedRecord, BookmarkEmpty.None);
				reportWordDocument.do_SetTextToBookmark("medrecfooter",strMedRecord, BookmarkEmpty.None);
			}
			
			// ACCOUNT
			if (eegReport.WhatToFill[9] || bFillEEG)
			{
				// Slot 9 handles the account. Both spellings of "not specified" blank the value,
				// and the "Account:" label is written only when some text remains.
				string strAccount = bFillArchive ? docIDArchived.AccountArchived : m_DocID.Account;
				if (strAccount == "notspecified" || strAccount == "not specified")
					strAccount = "";
				string strAccountFieldName = (strAccount!="" ? "Account:" : "");
				reportWordDocument.do_SetTextToBookmark("account",strAccount);
				reportWordDocument.do_SetTextToBookmark("accountFieldName",strAccountFieldName);
			}

			// SEDATION
			if (eegReport.WhatToFill[15] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("sedation", bFillArchive ? docIDArchived.SedationArchived : m_DocID.Sedation, BookmarkEmpty.None);

			// TECHNICAL
			if (eegReport.WhatToFill[13] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("technical", bFillArchive ? docIDArchived.TechnicalArchived : m_DocID.Technical, BookmarkEmpty.None);

			// HISTORY
			if (eegReport.WhatToFill[18] || bFillEEG)
			{
                // Slot 18 trims history without removing periods, so a final period the user typed
                // stays in the document.
                string strHistory = bFillArchive ? docIDArchived.HistoryArchived : m_DocID.History;
                strHistory = strHistory.Trim(s_charsToTrimNoDot);
                reportWordDocument.do_SetTextToBookmark("history", strHistory, BookmarkEmpty.None);
			}
			
			// MEDICATIONS
			if (eegReport.WhatToFill[19] || bFillEEG)
			{
                // Slot 19 trims medications the same way as history.
                string strMedications = bFillArchive ? docIDArchived.MedicationsArchived : m_DocID.Medications;
                strMedications = strMedications.Trim(s_charsToTrimNoDot);
                reportWordDocument.do_SetTextToBookmark("medications", strMedications, BookmarkEmpty.None);
			}

			// ALERTNESS
			if (eegReport.WhatToFill[14] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("alertness", bFillArchive ? docIDArchived.AlertnessArchived : m_DocID.Alertness, BookmarkEmpty.None);

			// ACTIVATION
			if (eegReport.WhatToFill[16] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("activation", bFillArchive ? docIDArchived.ActivationArchived : m_DocID.Activation, BookmarkEmpty.None);

			// INDICATION
			if (eegReport.WhatToFill[17] || bFillEEG)
				reportWordDocument.do_SetTextToBookmark("indication", bFillArchive ? docIDArchived.IndicationArchived : m_DocID.Indication, BookmarkEmpty.None);

			// REPORT DATE
			if (eegReport.WhatToFill[20] || bFillEEG)
			{
				// Slot 20 writes the date the exam was last modified, as a short date, to the
				// report-date and footer bookmarks.
				DateTime d = bFillArchive ? docIDArchived.DateModifiedArchived : m_DocID.DateModified;
				reportWordDocument.do_SetTextToBookmark("reportdate",d.ToShortDateString(), BookmarkEmpty.None);
				reportWordDocument.do_SetTextToBookmark("datefooter",d.ToShortDateString(), BookmarkEmpty.None);
			}
			
			//REFERRING PHYSICIANS
			if (eegReport.WhatToFill[25] || bFillEEG)
			{
                // Slot 25 fills three fixed bookmark pairs, referingphys1..3 and
                // referingphysphone1..3. Positions with no physician are blanked, so an earlier,
                // longer list does not leave stale names behind.
                string p   = "";
				string pho = "";
                for (int i = 0; i < 3; i++)
                {
                    if (i < m_ReportReferringPhysicians.Count)
                    {
                        CPhysician ph = (CPhysician)m_ReportReferringPhysicians[i];
                        // Empty parts are skipped along with their comma. For example, degree
                        // "MD", no title and institution "General" give "<name>, MD, General".
                        p   = ph.FullNameFL +
                              (ph.Degree      == "" ? "" : ", " + ph.Degree) +
                              (ph.Title       == "" ? "" : ", " + ph.Title) +
                              (ph.Institution == "" ? "" : ", " + ph.Institution);
                        // Address and phone are joined with ", " only when both exist. With no
                        // address, only the phone is written, e.g. "555-0100".
                        pho = ph.Address;
                        if (pho != "")
                        {
                            if (ph.Phone != "")
                                pho = pho + ", " + ph.Phone;
                        }
                        else
                            pho = pho + ph.Phone;
                    }
                    else
                    {
                        p   = "";
                        pho = "";
                    }
                    reportWordDocument.do_SetTextToBookmark("referingphys" + (i + 1).ToString(),p);
                    reportWordDocument.do_SetTextToBookmark("referingphysphone" + (i + 1).ToString(),pho);
                }
				// With no physicians the section heading bookmark is blanked. Otherwise it gets
				// the heading "Referring physicians:" with two blank lines before it.
				if (m_ReportReferringPhysicians.Count == 0)
				{
					reportWordDocument.do_SetTextToBookmark("referingphys1", "");
					reportWordDocument.do_SetTextToBookmark("noPB_After_06", "");
				}
				else
					reportWordDocument.do_SetTextToBookmark("noPB_After_06", "\n\nReferring physicians:\n");
			}
		}

		/// <summary>
		/// Writes the findings, free text, conclusion, comment and comparison texts with their
		/// headings. It runs when slot 0 or 21 is set, or for NonArchived data. Texts come from the
		/// EEG report editor (prototype 12); the method writes nothing if that editor is not in the
		/// task list.
		/// </summary>
		public void RefreshWordReportDerivatives(ReportWordDocument reportWordDocument, bool bInsertPB, EegReport eegReport, TDataSet dataSetType)
		{
			if (reportWordDocument == null) return;

			if (eegReport.WhatToFill[0] || eegReport.WhatToFill[21] || dataSetType == TDataSet.NonArchived)
			{
                string pFindings = "";
                string pConclusion = "";
                string pComment = "";
                string pComparison = "";
                string pFreeText = "";

                // The archived text fields are used only for NonArchived data whose report is
                // already in the archive. Every other case reads the editor's current texts.
                bool bInArchive = dataSetType == TDataSet.NonArchived && this.TasksArray.NotInArchive == false;

				int i = TasksArray.IndexByPrototypeID(12, NodeType.Leaf); // EEGReport
				if (i != -1)
				{
					EditorEEGReport eegReportTask = ((TreeNodeDef)TasksArray.Nodes[i]).Editor as EditorEEGReport;
                    if (!bInArchive)
                    {
                        pFindings   = eegReportTask.m_Findings;
                        pConclusion = eegReportTask.m_Conclusion;
                        pComment    = eegReportTask.m_Comment;
                        pComparison = eegReportTask.m_Comparison;
                        pFreeText   = eegReportTask.m_FreeText;
                    }
                    else
                    {
                        pFindings   = eegReportTask.m_FindingsArchived;
                        pConclusion = eegReportTask.m_ConclusionArchived;
                        pComment    = eegReportTask.m_CommentArchived;
                        pComparison = eegReportTask.m_ComparisonArchived;
                        pFreeText   = eegReportTask.m_FreeTextArchived;
                    }
                    // Each text is trimmed of trailing periods and whitespace and then given
                    // exactly one period back. For example, "Normal.. " becomes "Normal.", and a
                    // blank text stays blank.
                    pFindings = pFindings.Trim(s_charsToTrim);
                    if (pFindings != "") pFindings = pFindings + ".";

                    pFreeText = pFreeText.Trim(s_charsToTrim);
                    // Free text is surrounded by newlines so it stands as its own paragraph. The
                    // other texts get only a trailing newline.
                    if (pFreeText != "") pFreeText = "\n" + pFreeText + ".\n";

                    pConclusion = pConclusion.Trim(s_charsToTrim);
                    if (pConclusion != "") pConclusion = pConclusion + ".\n";

                    pComment = pComment.Trim(s_charsToTrim);
                    if (pComment != "") pComment = pComment + ".\n";

                    pComparison = pComparison.Trim(s_charsToTrim);
                    if (pComparison != "") pComparison = pComparison + ".\n";

                    // A heading bookmark is filled only when its text is non-empty, so an empty
                    // section leaves no orphan heading. Findings uses noPB_After_05, conclusion
                    // _04, comment _03 and comparison _01.
                    string strFindings = (pFindings != "" ? "FINDINGS:" : "");
                    reportWordDocument.do_SetTextToBookmark("findings",  pFindings);
                    reportWordDocument.do_SetTextToBookmark("noPB_After_05", strFindings);

                    reportWordDocument.do_SetTextToBookmark("freetext",  pFreeText);

                    string strConclusion = (pConclusion != "" ? "CONCLUSION:" : "");
                    reportWordDocument.do_SetTextToBookmark("conclusion", pConclusion);
                    reportWordDocument.do_SetTextToBookmark("noPB_After_04", strConclusion);

                    string strComment = (pComment != "" ? "COMMENT:" : "");
                    reportWordDocument.do_SetTextToBookmark("comment",    pComment);
                    reportWordDocument.do_SetTextToBookmark("noPB_After_03", strComment);

                    string strComparison = (pComparison != "" ? "COMPARISON:" : "");
                    reportWordDocument.do_SetTextToBookmark("comparison", pComparison);
                    reportWordDocument.do_SetTextToBookmark("noPB_After_01", strComparison);
				}
			}
		}
		/// <summary>
		/// Writes the signature blocks for the first and second reader. It runs when slot 0 or 22
		/// is set, or for NonArchived data, and always uses the current ExamReaders, never archived
		/// copies. Each reader is written as "Name, Degree" with the title on the next line, for
		/// example "Jane Roe, MD" followed by "Neurologist".
		/// </summary>
		public void RefreshWordReportReaders(ReportWordDocument reportWordDocument, bool bInsertPB, EegReport eegReport, TDataSet dataSetType)
		{
			if (reportWordDocument == null) return;

			if (eegReport.WhatToFill[0] || eegReport.WhatToFill[22] || dataSetType == TDataSet.NonArchived)
			{
				CExamReaders expRd = ExamReaders;
				string strReader;
				string pFirstReader = expRd.FirstReaderNameFL;
				// Without a first-reader name, both the signature line and the name bookmark are
				// blanked, so no empty signature block is printed.
				if (pFirstReader != "")
				{
					strReader = pFirstReader
								+ ", " + expRd.FirstReaderDegree
								+ "\n" + expRd.FirstReaderTitle;
					reportWordDocument.do_SetTextToBookmark("noPB_BeforeAndAfter_02", "Interpreted and reviewed by:\n\n_________________________________");
					reportWordDocument.do_SetTextToBookmark("firstreader", strReader);
				}
				else
				{
					reportWordDocument.do_SetTextToBookmark("noPB_BeforeAndAfter_02", "");
					reportWordDocument.do_SetTextToBookmark("firstreader",  "");
				}
				
				string pSecondReader = expRd.SecondReaderNameFL;
				// The second reader follows the same rule, with its own signature caption.
				if (pSecondReader != "")
				{
					strReader = pSecondReader
								+ ", " + expRd.SecondReaderDegree
								+ "\n" + expRd.SecondReaderTitle;
					reportWordDocument.do_SetTextToBookmark("secondreaderSignature", "Second reader:\n\n_________________________________");
					reportWordDocument.do_SetTextToBookmark("secondreader",  strReader);
				}
				else
				{
					reportWordDocument.do_SetTextToBookmark("secondreaderSignature", "");
					reportWordDocument.do_SetTextToBookmark("secondreader",  "");
				}
			}
		}
		/// <summary>
		/// Creates a report for a new exam entered through the NewRecord dialog. It returns false
		/// when the dialog is cancelled or the user refuses to leave the current report. In the
		/// refusal case the search box shows the new record's EEG name and nothing else changes.
		/// </summary>
		public bool CreateNewReport()
		{
            m_EegReporter.NewRecord.InitializeDialog(this);
			if (!m_EegReporter.NewRecord.CreateNewRecord()) return false;

            // The dialog runs before the unarchived-changes prompt, so the new name is already
            // known when the user refuses.
            if (!ShowNonArchivedWarning(false))
            {
                TextEEG.Text = m_EegReporter.NewRecord.EEGName;
                return false;
            }

			// The toolbar and menus stay disabled during loading. LoadEEG re-enables them partly
			// and ReportLoaded fully.
			EnableToolbarAndReportMenu(false,false);
            // No fill is requested because the record is new and has no stored rows.
            StartTransactionEEG(m_EegReporter.NewRecord.EEGName, false);

			// Editors are reset, and the exam is flagged as not yet archived, before the new
			// record's values are copied into the ID editor.
			TasksArray.ResetEditors(true);
			TasksArray.NotInArchive = true;

			// Move data from newrecord
			CopyNewRecordToEditorID();

			// Set active readers to defaults
			m_EegReporter.Defaults.DBLoad();
			m_ExamReaders.LoadFromDefaults();
			m_ReportReferringPhysicians.Clear();

            bool bForceStore  = true;
            bool bLoaded      = false;

            // The second argument true makes LoadEEG skip TasksArray.LoadEEG, since nothing is
            // stored yet. The third argument false leaves Options.LastEEG unchanged.
            LoadEEG(m_EegReporter.NewRecord.EEGName, bForceStore, bLoaded);

            // Both flags are set so the report is generated and counted as changed data for the
            // archive prompt.
            TasksArray.ReportGenerateRequired = true;
            TasksArray.ReportDataChanged = true;
            // true marks the ID editor as checked and opens the second editor (prototype 2), since
            // the ID data was just entered in the dialog.
            SetupTasks(true);
            m_EegReport.LoadReport();

            return true;
		}

		/// <summary>
		/// Imports an exam from the record and comment files named in the options. It expects
		/// m_TransactionEEG to be set already, because its RecordStatus is read directly. The
		/// unarchived-changes prompt is left to the caller (LoadImportReport).
		/// </summary>
		public bool CreateImportedReport()
		{
            EnableToolbarAndReportMenu(false, false);
            TasksArray.ResetEditors(true);

			// Load from client
            m_EegReporter.NewRecord.RecordFile = m_EegReporter.Options.RecordFileName;
            m_EegReporter.NewRecord.CommentFile = m_EegReporter.Options.CommentFileName;
            // A failed import, or an import without an EEG name, ends in the final return false.
            if (m_EegReporter.NewRecord.ImportFromEEGApplication(TasksArray))
            {
                // Working with DB mode
                string eegName = m_EegReporter.NewRecord.EEGName;
                bool hasEEGName = eegName != null && eegName != "";
                if (hasEEGName)
                {
                    // Any status other than RecordNotSaved and DoesNotExist means the exam is
                    // already in the archive. The user is asked whether to reuse it; Yes reloads
                    // it from the database, and No deletes the archive row and continues as a new
                    // report below.
                    if (m_TransactionEEG.RecordStatus.m_RecordStatus != RecordStatusEnum.RecordNotSaved &&
                        m_TransactionEEG.RecordStatus.m_RecordStatus != RecordStatusEnum.DoesNotExist)
                    {
                        if (UseExistingReportQuestion(eegName))
                        {
                            bool bFilled = FillDataSetEEG();
                            // The previous EEG name from the ID editor is passed as the current
                            // one, so LoadNewEEGFromDatabase can compare it with the imported
                            // name.
                            if (bFilled)
                                return LoadNewEEGFromDatabase(eegName, m_DocID.EEGNamePrev);
                            else
                            {
                                MessageBox.Show("Cannot load report for exam " + eegName + " from database.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                        }
                    }
                    else if (m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.DoesNotExist)
                    {
                        string strMessage = "Report status for exam " + eegName + " is unavailable from database.\nCheck database connection an try again, please.";
                        MessageBox.Show(strMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // Reached for RecordNotSaved, or after the user chose to replace an existing
                    // report.
                    m_DocID.EEGName = eegName;
                    TasksArray.NotInArchive = true;

                    // Copy docID values to docIDArchive
                    CopyNewRecordToEditorID();

                    // Set active readers to defaults
                    m_EegReporter.Defaults.DBLoad();
                    m_ExamReaders.LoadFromDefaults();
                    m_ReportReferringPhysicians.Clear();

                    bool bForceStore = true;
                    bool bLoaded = false;

                    // Load all
                    LoadEEG(eegName, bForceStore, bLoaded);

                    TasksArray.ReportGenerateRequired = true;
                    TasksArray.ReportDataChanged = true;

                    // false opens the ID editor (prototype 1) so the imported identity can be
                    // checked first.
                    SetupTasks(false);
                    m_EegReport.LoadReport();

                    return true;
                }
            }

            return false;
		}

		/// <summary>
		/// Reopens the exam that NewRecord.LoadFromDatabase returns. Readers come from the archive,
		/// and all editors load from the database. The unarchived-changes prompt is left to the
		/// caller (LoadLastReport); this method does not show it.
		/// </summary>
		public bool CreateLastReport()
		{
			EnableToolbarAndReportMenu(false, false);

			if(m_EegReporter.NewRecord.LoadFromDatabase(TasksArray))
			{
				string eegName = m_EegReporter.NewRecord.EEGName;
				bool hasEEGName = eegName != null && eegName != "";
				if (hasEEGName)
				{
					// Setup transaction
					StartTransactionEEG(eegName, true);
					m_DocID.EEGName = eegName;

                    m_ExamReaders.LoadFromArchive(eegName);

                    m_ReportReferringPhysicians.Clear();

                    bool bForceStore  = false;
                    bool bLoaded      = true;

                    // The second argument false runs TasksArray.LoadEEG. The third argument true
                    // records the name and patient as the last reported exam in Options.
                    LoadEEG(eegName, bForceStore, bLoaded);

                    SetupTasks(false);
                    m_EegReport.LoadReport();
                    return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Switches to an exam whose transaction has already begun and filled, as done by
        /// StartTransactionEEG(…, true) or FillDataSetEEG. If the user refuses to leave the current
        /// report, the ID editor and search box are set back to CurEEG and false is returned.
        /// Otherwise loading always runs and the method returns true.
        /// </summary>
        public bool LoadNewEEGFromDatabase(string NewEEG, string CurEEG)
        {
            if (TasksArray == null)
                return false;

            if (!ShowNonArchivedWarning(false))
            {
				m_DocID.EEGName = CurEEG;
                TextEEG.Text = m_DocID.EEGName;
                return false;
            }

            EnableToolbarAndReportMenu(false, false);

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            // Invalidate(true) followed by Update paints the control immediately, so the disabled
            // toolbar and wait cursor appear before the long load blocks the UI thread.
            this.Invalidate(true);
            this.Update();

			// The docID name is set only for a real switch. For example, NewEEG "E2" with CurEEG
			// "E1" sets it, while reloading "E1" over "E1", or a call with an empty CurEEG, leaves
			// it as is.
			bool bSuccess = NewEEG != null && NewEEG != "" && CurEEG != "" && NewEEG != CurEEG;
            if (bSuccess)
            {
                m_DocID.EEGName = NewEEG;
            }

            // Readers, editors and report are loaded for NewEEG whether or not the docID name was
            // changed above.
            m_ExamReaders.LoadFromArchive(NewEEG);

            m_ReportReferringPhysicians.Clear();

            bool bForceStore = false;
            bool bLoaded = true;

            LoadEEG(NewEEG, bForceStore, bLoaded);

            SetupTasks(false);
            m_EegReport.LoadReport();
			// Set after LoadReport: an exam loaded from the database counts as archived and needs
			// no regeneration.
			TasksArray.NotInArchive = false;
			TasksArray.ReportGenerateRequired = false;

			System.Windows.Forms.Cursor.Current = Cursors.Default;
			return true;
        }

        /// <summary>
        /// Loads the exam the client plugin supplies, choosing between a fresh report, a database
        /// reload and an error by the record status. Returns false before Initialize has completed.
        /// With no plugin, it only refreshes the search panel and returns true. Every failure on
        /// the plugin path ends with a general error message after any specific one.
        /// </summary>
        public bool LoadReportFromPlugin()
        {
            bool bloaded = false;

            if (!m_bInitialized)
                return false;

            if (m_ReportPlugin != null)
            {
                EnableToolbarAndReportMenu(false, false);

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                this.Invalidate(true);
                this.Update();

                // Load from client
                bool bSuccess = m_EegReporter.NewRecord.LoadFromClient(this.m_TasksArray);

                System.Windows.Forms.Cursor.Current = Cursors.Default;

                if (bSuccess)
                {
                    // Working with DB mode
                    string eegName = m_EegReporter.NewRecord.EEGName;

                    bool hasEEGName = eegName != null && eegName != "";

                    if (hasEEGName)
                    {
                        // An existing archive row is reused only when Options.DebugFile begins
                        // with "UsePluginIfExistsInDB" and the user answers Yes. Otherwise the
                        // user is told to use stand-alone mode.
                        if (m_TransactionEEG.RecordStatus.m_RecordStatus != RecordStatusEnum.RecordNotSaved &&
                            m_TransactionEEG.RecordStatus.m_RecordStatus != RecordStatusEnum.DoesNotExist)
                        {
                            if (m_EegReporter.Options.DebugFile.StartsWith("UsePluginIfExistsInDB") && UseExistingReportQuestion(eegName))
                            {
                                bool bFilled = FillDataSetEEG();
                                if (bFilled)
                                    bloaded = LoadNewEEGFromDatabase(eegName, m_DocID.EEGNamePrev);
                                else
                                {
                                    MessageBox.Show("Cannot load report for exam " + eegName + " from database.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    bloaded = false;
                                }
                            }
                            else
                            {
                                string strMessage = "Report for exam " + eegName + " already exists in the database.\nUse EEG Reporter in stand alone mode, please.";
                                MessageBox.Show(strMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                bloaded = false;
                            }
                        }
                        else if (m_TransactionEEG.RecordStatus.m_RecordStatus != RecordStatusEnum.DoesNotExist)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                            this.Invalidate(true);
                            this.Update();

                            m_ReportReferringPhysicians.Clear();

                            bool bForceStore    = true;
                            bool bLoaded        = false;

                            // Load all
                            LoadEEG(eegName, bForceStore, bLoaded);

                            TasksArray.ReportGenerateRequired = true;
                            TasksArray.ReportDataChanged = true;

                            SetupTasks(false);
                            m_EegReport.LoadReport();

                            System.Windows.Forms.Cursor.Current = Cursors.Default;

                            bloaded = true;
                        }
                        else
                        {
                            string strMessage = "Report status for exam " + eegName + " is unavailable from database.\nCheck database connection in stand alone mode an try again, please.";
                            MessageBox.Show(strMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            bloaded = false;
                        }
                    }
                }
            }
            else
            {
                RefreshQuickSearchPanelAndCaption();
                bloaded = true;
            }

            // The status bar is refreshed on every path, including failures.
            OutputDefaultReadersAndInstitution();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            if (!bloaded)
            {
                MessageBox.Show("Cannot load exam data from " + (m_ReportPlugin == null ? "the database.\nRepair database and try again after that, please." : "client."), "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queues archiving on the reporter's worker thread and returns false at once. The outcome
        /// arrives later through ReportArchived.
        /// </summary>
        public bool ArchiveEEGReport(string eegName)
        {
            ArchiveEEGReportThreadTask task = new ArchiveEEGReportThreadTask(this, eegName);
            task.ReportArchived += new ReportArchivedHandler(ReportArchived);
            m_EegReporter.WorkingThreadClass.AddTask(task);
            // IsArchiving makes ShowNonArchivedWarning refuse any switch of report until
            // ReportArchived clears it.
            m_EegReport.IsArchiving = true;
            return false;
        }
        /// <summary>
        /// Handler for the task's ReportArchived event. It passes the result to the Word engine
        /// before clearing IsArchiving and raising EegReportArchived.
        /// </summary>
        private void ReportArchived(bool bResult)
        {
            this.m_EegReport.WordReportEngine.DoneWithArchive(bResult);
            m_EegReport.IsArchiving = false;
            if (EegReportArchived != null)
                this.EegReportArchived((object)this, new EventArgs());
        }

        /// <summary>
        /// Saves the editors' data and the readers under eegName and returns only whether the data
        /// save worked. An empty or null name returns false without saving.
        /// </summary>
        public bool do_ArchiveEEGReport(string eegName)
        {
            if (eegName == null || eegName == "")
                return false;

            bool bSuccess = false;
            bSuccess = TasksArray.SaveEEG(eegName);
            // NotInArchive and ReportDataChanged are cleared only when they were set and the save
            // succeeded. A failed save leaves both set, so the next prompt offers to archive
            // again.
            if (TasksArray.NotInArchive)
                TasksArray.NotInArchive = !bSuccess;

            if (TasksArray.ReportDataChanged)
                TasksArray.ReportDataChanged = !bSuccess;

            // Readers are saved even when the data save failed. ReportReadersChanged is cleared
            // only on a successful reader save.
            if (m_ExamReaders.Save(eegName))
            {
                if (TasksArray.ReportReadersChanged)
                    TasksArray.ReportReadersChanged = false;
            }

            return bSuccess;
        }
        /// <summary>
        /// Shows the current exam's name, patient and date in the search strip, then updates the
        /// caption. Empty docID fields fall back to the last reported exam and patient from
        /// Options, with tooltips saying so. Without a docID, the date picker keeps its value and
        /// only its tooltip changes.
        /// </summary>
        public void RefreshQuickSearchPanelAndCaption()
        {
            if (m_DocID != null)
            {
                if (m_DocID.EEGName != "")
                {
                    TextEEG.Text = m_DocID.EEGName;
                    this.toolTip1.SetToolTip(this.TextEEG, "Enter EEG name to select from the database");
                }
                else
                {
                    if (m_EegReporter.Options != null)
                    {
                        TextEEG.Text = m_EegReporter.Options.LastEEG;
                        this.toolTip1.SetToolTip(this.TextEEG, "Last reported EEG exam name");
                    }
                }

                DateTimeEEG.Value = m_DocID.Date;
                this.toolTip1.SetToolTip(this.DateTimeEEG, "Enter exam date to select from the database");

                if (m_DocID.PatientName != "")
                {
                    TextPatient.Text = m_DocID.PatientName;
                    this.toolTip1.SetToolTip(this.TextPatient, "Enter patient name to select from the database");
                }
                else
                {
                    if (m_EegReporter.Options != null)
                    {
                        TextPatient.Text = m_EegReporter.Options.LastPatientName;
                        this.toolTip1.SetToolTip(this.TextPatient, "Last reported EEG exam Patient name");
                    }
                }
            }
            else
            {
                if (m_EegReporter.Options != null)
                {
                    TextEEG.Text = m_EegReporter.Options.LastEEG;
                    this.toolTip1.SetToolTip(this.TextEEG, "Last reported EEG exam name");

                    TextPatient.Text = m_EegReporter.Options.LastPatientName;
                    this.toolTip1.SetToolTip(this.TextPatient, "Last reported EEG exam Patient name");

                    this.toolTip1.SetToolTip(this.DateTimeEEG, "Todays date");
                }
            }
            UpdateFormCaption();
        }
        /// <summary>
        /// Re-enables the toolbar and menus including the Report button, clears IsLoading and
        /// raises EegReportLoaded.
        /// </summary>
        public void ReportLoaded()
        {
            EnableToolbarAndReportMenu(true, true);
            m_EegReport.IsLoading = false;
            if (EegReportLoaded != null)
                this.EegReportLoaded((object)this, new EventArgs());
        }
        /// <summary>
        /// Builds a caption such as "EEG Reporter [C:\db\eeg.mdb] - E12 [Read Only]*". "[Read
        /// Only]" appears for locked or missing records, and "*" while ReportDataChanged is true.
        /// The text is written to the immediate Parent, which shows it as the window title only
        /// when that parent is the form.
        /// </summary>
        public void UpdateFormCaption()
        {
            string strCaption = "EEG Reporter";
            string strDBpath = m_EegReporter.Options.DBPath;
            if (strDBpath != null)
                strCaption += " [" + strDBpath + "]";
            if (m_DocID != null && m_DocID.EEGName != "")
                strCaption += " - " + m_DocID.EEGName;
            else
                strCaption += " - No name";
            if (m_TransactionEEG != null)
            {
                if (m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.RecordCannotBeEditedLocked ||
                    m_TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.DoesNotExist)
                    strCaption += " [Read Only]";
            }
            if (m_TasksArray.ReportDataChanged)
                strCaption += "*";

            this.Parent.Text = strCaption;
        }
        /// <summary>
        /// Lists every archived exam, sorted by key, with the current exam preselected (the last
        /// reported one when the docID name is empty). After OK and the unarchived-changes prompt,
        /// it opens and fills a transaction for the chosen exam and loads it. The current name is
        /// passed as CurEEG.
        /// </summary>
        public void SelectReportFromDB()
        {
            string sSQL = "SELECT " + m_EegReporter.FormSelectEEG.GetGridFields() + " FROM tblArchive";
            sSQL += " ORDER BY " + m_EegReporter.Defaults.EEG_or_EMU;
            string strWantedEEG = DocID.EEGName == "" ? m_EegReporter.Options.LastEEG : DocID.EEGName;
            m_EegReporter.FormSelectEEG.NewEEG = new string[] { strWantedEEG };
            // A null result from Initialize means the list could not be built, and no dialog is
            // shown.
            if (m_EegReporter.FormSelectEEG.Initialize(0, 0, sSQL) != null)
            {
                if (m_EegReporter.FormSelectEEG.ShowDialog() == DialogResult.OK)
                {
                    string strEEG = m_EegReporter.FormSelectEEG.NewEEG[0];

                    if (ShowNonArchivedWarning(false))
                    {
                        if (StartTransactionEEG(strEEG, true))
                            LoadNewEEGFromDatabase(strEEG, m_DocID.EEGName);
                        else
                            MessageBox.Show("Cannot open report for EEG '" + strEEG + "'", "EEG Reporter");
                    }
                }
            }
        }
        /// <summary>
        /// Sets the enabled state of the toolbar, report menu, trees and the three merged menus
        /// from enable. The Report toolbar button uses enableReportShow when a Word engine reports
        /// a version, otherwise enable. For example, LoadEEG calls this with (true, false), which
        /// leaves Report disabled until ReportLoaded calls it with (true, true).
        /// </summary>
        public void EnableToolbarAndReportMenu(bool enable, bool enableReportShow)
        {
            Menu mnu = ParentForm.Menu;

            // When enabling, the replica and repair entries of the Data Base menu are disabled.
            // When disabling, they keep their current state.
            if (enable)
            {
                EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Data Base", "&Replica", "&Synchronize...", false);
                EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Data Base", "&Replica", "&Partial replica...", false);
                EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Data Base", "&Replica", "&Full replica...", false);
                EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Data Base", "Re&pair", false);
            }

            RefreshMenuReconnectStatus();

            this.toolBarButtonView.Enabled = enable;

            EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Report", "Pre&view", enable);

            bool hasWordReportEngine = m_EegReport != null && m_EegReport.WordReportEngine != null && m_EegReport.WordReportEngine.WordVersion != "";

            this.toolBarButtonPrint.Enabled  = hasWordReportEngine ? enableReportShow : enable;

            EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Report",    "&Show",   enable);
            // The Readers button is enabled in every case, so default readers can be changed even
            // while the rest is disabled.
            this.toolBarButtonReaders.Enabled = true;
            EEGServices.EEGServicesUtil.EnableMenuItem(mnu, "&Report",    "&Readers", enable);

            m_TaskPanel.EnableTrees(enable);

            EEGServices.EEGServicesUtil.EnableMenu(mnu, "&Form List", enable);
            EEGServices.EEGServicesUtil.EnableMenu(mnu, "&Options",   enable);
            EEGServices.EEGServicesUtil.EnableMenu(mnu, "&Report",    enable);
        }
        /// <summary>
        /// Reconnect is enabled unless the physicians transaction reports DatabaseUtilityIsRunning.
        /// It requires TransactionPhysicians to be non-null.
        /// </summary>
        private void RefreshMenuReconnectStatus()
        {
            bool bDBUnavailable = !(EegReporter.TransactionPhysicians.RecordStatus.m_RecordStatus == RecordStatusEnum.DatabaseUtilityIsRunning);
            EEGServices.EEGServicesUtil.EnableMenuItem(ParentForm.Menu, "&Data Base", "Re&connect", bDBUnavailable);
        }

        /// <summary>
        /// Returns quietly before Initialize or without a NewRecord. CreateNewReport shows its own
        /// unarchived-changes prompt, so none is shown here.
        /// </summary>
        public void NewReport()
        {
            if (this.TasksArray == null || m_EegReporter.NewRecord == null)
                return;
            CreateNewReport();
        }

        /// <summary>
        /// On refusal, the search box is set back to the current exam name.
        /// </summary>
        public void LoadLastReport()
        {
            if (this.TasksArray == null || this.EegReporter.NewRecord == null)
                return;

            if (!ShowNonArchivedWarning(false))
            {
                this.TextEEG.Text = this.DocID.EEGName;
                return;
            }

            CreateLastReport();
        }

        /// <summary>
        /// Same guard and refusal handling as LoadLastReport, then the import path.
        /// </summary>
        public void LoadImportReport()
        {
            if (this.TasksArray == null || this.EegReporter.NewRecord == null)
                return;

            if (!ShowNonArchivedWarning(false))
            {
                this.TextEEG.Text = this.DocID.EEGName;
                return;
            }

            CreateImportedReport();
        }

        /// <summary>
        /// Creates a partial replica of the database at the path chosen in ReplicationForm. An
        /// existing file is replaced only after confirmation, and a failed delete stops the
        /// operation with its message. Both replication and restarting the physicians transaction
        /// must succeed for the success message; otherwise any exception text is added to the
        /// warning.
        /// </summary>
        public void DatabasePartialReplica()
        {
            bool bSuccess = false;
            ReplicationForm dlg = new ReplicationForm(this, ReplicaTypeEnum.PartialReplica);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string strReplicaPath = dlg.ReplicaPath;
                if (File.Exists(strReplicaPath))
                {
                    string msg = "Replica '" + strReplicaPath + "' already exists.\n\nDo you want to replace it?";
                    DialogResult result = MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        try
                        {
                            File.Delete(strReplicaPath);
                        }
                        catch (System.Exception excep)
                        {
                            MessageBox.Show(excep.Message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    else
                        return;
                }

                // The physicians transaction is committed and closed before replication, then
                // restarted afterwards whether or not replication worked.
                if (EegReporter.TransactionPhysicians != null)
                {
                    EegReporter.TransactionPhysicians.Commit();
                    EegReporter.TransactionPhysicians.Close();
                    EegReporter.TransactionPhysicians = null;
                }
                System.Exception exception = null;
                bSuccess = EegReporter.Database.CreateReplica(strReplicaPath, dlg.ReplicaType, dlg.ReportList, out exception);
                bool bRestarted = EegReporter.StartTransactionPhysicians();
                if (!bSuccess || !bRestarted)
                {
                    string err = "Database replication failed.";
                    if (exception != null)
                        err += "\n\n" + exception.Message;
                    MessageBox.Show(err, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    string msg = "Database has been replicated to '" + strReplicaPath + "' successfully.";
                    MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        /// <summary>
        /// Creates a full replica, suggested in the database's own folder as "Full replica of
        /// &lt;database file name&gt;". The save dialog's overwrite prompt, on by default, is the
        /// only confirmation before an existing file is deleted. Closing the physicians
        /// transaction, replicating and reporting the result work as in DatabasePartialReplica.
        /// </summary>
        public void DatabaseFullReplica()
        {
            bool bSuccess = false;
            // Select new DB filename
            string strDatabase = EegReporter.Database.DBaseName;
            saveFileDialog1.FileName = Path.Combine(Path.GetDirectoryName(strDatabase), "Full replica of " + Path.GetFileName(strDatabase));
            DialogResult res = saveFileDialog1.ShowDialog();
            if (res == DialogResult.OK)
            {
                string filePath = saveFileDialog1.FileName;
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (System.Exception excep)
                    {
                        MessageBox.Show(excep.Message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                if (EegReporter.TransactionPhysicians != null)
                {
                    EegReporter.TransactionPhysicians.Commit();
                    EegReporter.TransactionPhysicians.Close();
                    EegReporter.TransactionPhysicians = null;
                }
                System.Exception exception = null;
                bSuccess = EegReporter.Database.CreateReplica(filePath, ReplicaTypeEnum.FullReplica, null, out exception);
                bool bRestarted = EegReporter.StartTransactionPhysicians();
                if (!bSuccess || !bRestarted)
                {
                    string err = "Database replication failed.";
                    if (exception != null)
                        err += "\n\n" + exception.Message;
                    MessageBox.Show(err, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else
                {
                    string msg = "Database has been replicated to '" + filePath + "' successfully.";
                    MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Synchronizes the open database with a replica picked in the open dialog, which starts in
        /// the database's folder. Any exception text is added to the failure message.
        /// </summary>
        public void DatabaseSynchronize()
        {
            bool bSuccess = false;
            string strDatabase = m_EegReporter.Database.DBaseName;
            openFileDialog1.InitialDirectory = Path.GetDirectoryName(strDatabase);
            DialogResult res = openFileDialog1.ShowDialog();
            if (res == DialogResult.OK)
            {
                string replicaPath = openFileDialog1.FileName;
                System.Exception exception = null;
                bSuccess = EegReporter.Database.SynchonizeWithReplica(replicaPath, out exception);
                if (!bSuccess)
                {
                    string msg = "Database synchronization failed.";
                    if (exception != null)
                        msg += "\n\n" + exception.Message;
                    MessageBox.Show(msg, "EEG Reporter");
                }
                else
                {
                    string msg = "Database has been synchronized with '" + replicaPath + "' successfully.";
                    MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Switches to another database file chosen in FormBrowse. If OpenDatabase returns null,
        /// the current database stays in use; a warning is shown only when an exception came back.
        /// </summary>
        public void DatabaseSelect()
        {
            FormBrowse fileSelect = new FormBrowse(m_EegReporter.Options.DBPath, m_EegReporter.ProductName);
            fileSelect.BrowseMode = FormBrowse.BrowseModeEnum.DataBaseSelect;

            DialogResult dlgRes = fileSelect.ShowDialog();

            if (dlgRes == DialogResult.OK)
            {
                System.Exception exception = null;
                DatabaseImpl EegDatabase = EegReporter.OpenDatabase(fileSelect.FileName, m_EegReporter.ProductName, out exception);
                if (EegDatabase == null)
                {
                    if (exception != null)
                        MessageBox.Show("Cannot switch to the database '" + fileSelect.FileName + "'.", m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Switch to the new DB
                m_EegReporter.Database = EegDatabase;

                // Switch transaction to the new DB
                if (TransactionEEG != null)
                {
                    // The exam transaction is restarted on the new database. If that fails, the
                    // exam is marked as not in the archive, so it is offered for archiving again.
                    bool bStarted = TransactionEEG.RestartTransaction();
                    TasksArray.NotInArchive = !bStarted;
                }

                if (m_EegReporter.TransactionPhysicians != null)
                {
                    m_EegReporter.StartTransactionPhysicians();
                }

                // The new path is stored in the options only after the switch, and the caption
                // then shows it.
                m_EegReporter.Options.DBPath = fileSelect.FileName;
                this.UpdateFormCaption();
            }
        }
        /// <summary>
        /// Commits and closes both the exam and the physicians transactions, then restarts those
        /// that were open. bDone begins true only when no exam transaction existed. It becomes
        /// false if the exam restart fails, if the docID has no name to restart with, or if the
        /// physicians restart fails. The final message reports the physicians record status,
        /// including who holds an exclusive lock.
        /// </summary>
        public void DatabaseReconnect()
        {
            bool bWasEEGTransaction = false;
            if (TransactionEEG != null)
            {
                TransactionEEG.Commit();
                TransactionEEG.Close();
                TransactionEEG = null;
                bWasEEGTransaction = true;
            }

            bool bWasPhysiciansTransaction = false;
            if (m_EegReporter.TransactionPhysicians != null)
            {
                m_EegReporter.TransactionPhysicians.Commit();
                m_EegReporter.TransactionPhysicians.Close();
                m_EegReporter.TransactionPhysicians = null;
                bWasPhysiciansTransaction = true;
            }

            string strDbPath = m_EegReporter.Database.DBaseName;

            // For example, with an exam transaction open and an EEG name present, bDone takes
            // StartTransactionEEG's result. With no name, the warning is shown and bDone stays
            // false.
            bool bDone = !bWasEEGTransaction;
            if (bWasEEGTransaction)
            {
                if (m_DocID.EEGName != "")
                    bDone = StartTransactionEEG(m_DocID.EEGName, true);
                else
                    MessageBox.Show("No EEG name to restart transaction: impossible case.", m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            RecordStatus status = null;
            if (bWasPhysiciansTransaction)
            {
                // A failed physicians restart forces bDone to false; a successful one keeps the
                // earlier value.
                bDone = !m_EegReporter.StartTransactionPhysicians() ? false : bDone;
                status = m_EegReporter.TransactionPhysicians.RecordStatus;
            }
            
            if (!bDone)
            {
                MessageBox.Show("Cannot reconnect to the database '" + strDbPath + "'.", m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                string strStatus = "Database has been reconnected";
                // DatabaseUtilityIsRunning is reported as an exclusive reconnection. Any other
                // status except DoesNotExist counts as success, with the lock owner added when the
                // record is locked.
                if (status != null && status.m_RecordStatus == RecordStatusEnum.DatabaseUtilityIsRunning)
                    strStatus += " exclusivelly.";
                else if (status != null && status.m_RecordStatus != RecordStatusEnum.DoesNotExist)
                {
                    strStatus += " successfully.";
                    if (status.m_RecordStatus == RecordStatusEnum.RecordCannotBeEditedLocked)
                    {
                        // The lock owner's user and machine names are read with a new status query
                        // on the same table, field and value.
                        RecordStatus exclusivelyLockedStatus = DatabaseLocker.GetRecordStatus(m_EegReporter.TransactionPhysicians, status.m_tblName, status.m_fldName, status.m_fldValue);
                        strStatus +=
                            "\n\nExclusive user: '" + exclusivelyLockedStatus.m_CurrentUserName + "' on machine: '" + exclusivelyLockedStatus.m_CurrentUserMachine + "'";
                    }
                }
                else
                    strStatus = "Database is unavailable and has NOT been reconnected.";
                MessageBox.Show(strStatus, m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // The Reconnect item's enabled state is recomputed from the new physicians
            // transaction.
            RefreshMenuReconnectStatus();
        }
		#region EegReportControl - CreateMainMenu
		/// <summary>
		/// Builds a MainMenu whose three top-level captions are found again by text in Initialize
		/// and EnableToolbarAndReportMenu. The Report submenu has three owner-drawn items. Their
		/// Index values 0, 1 and 2 are what menuItemReport_DrawItem uses to pick icons.
		/// </summary>
		private MainMenu CreateMainMenu()
		{
			MainMenu		mainMenu	= new MainMenu();

			// Add MenuItems to MainMenu
			MenuItem menuItemTasks			= new MenuItem();		// "Tasks"
			MenuItem menuItemOptions		= new MenuItem();		// "Options"
			MenuItem menuItemReport			= new MenuItem();		// "Report"

			// Create submenu Report items
			MenuItem menuItemReportConclusion	= new MenuItem();	// "Conclusion"
			MenuItem menuItemReportShowConclusion	= new MenuItem();	// "Show Conclusion"
			MenuItem menuItemReportChangeReaders	= new MenuItem();	// "Change default readers"

			// Indexes are assigned after AddRange and match each item's position in its parent
			// menu.
			mainMenu.MenuItems.AddRange( new MenuItem[] {menuItemTasks,  menuItemOptions, menuItemReport});

			menuItemTasks.Index				= 0;
			menuItemTasks.Text				= "&Form List";

			menuItemOptions.Index			= 1;
			menuItemOptions.Text			= "&Options";

			menuItemReport.Index			= 2;
			menuItemReport.MenuItems.AddRange( new MenuItem[] {menuItemReportConclusion, menuItemReportShowConclusion, menuItemReportChangeReaders});
			menuItemReport.Text				= "&Report";

			menuItemReportConclusion.Index			= 0;
			// OwnerDraw makes Windows call MeasureItem and then DrawItem for this entry instead of
			// drawing it.
			menuItemReportConclusion.OwnerDraw		= true;
			menuItemReportConclusion.Text			= "Pre&view";
			menuItemReportConclusion.DrawItem		+= new DrawItemEventHandler(menuItemReport_DrawItem);
			menuItemReportConclusion.Click			+= new System.EventHandler(menuItemReport_Conclusion_Click);
			menuItemReportConclusion.MeasureItem	+= new MeasureItemEventHandler(this.MeasureItem);

			menuItemReportShowConclusion.Index			= 1;
			menuItemReportShowConclusion.OwnerDraw		= true;
			menuItemReportShowConclusion.Text			= "&Show";
			menuItemReportShowConclusion.DrawItem		+= new DrawItemEventHandler(menuItemReport_DrawItem);
			menuItemReportShowConclusion.Click			+=new EventHandler(menuItemReport_Show_Click);
			menuItemReportShowConclusion.MeasureItem	+= new MeasureItemEventHandler(this.MeasureItem);

			menuItemReportChangeReaders.Index			= 2;
			menuItemReportChangeReaders.OwnerDraw		= true;
			menuItemReportChangeReaders.Text			= "&Readers";
			menuItemReportChangeReaders.DrawItem		+= new DrawItemEventHandler(menuItemReport_DrawItem);
			menuItemReportChangeReaders.Click			+=new EventHandler(menuItemReport_Readers_Click);
			menuItemReportChangeReaders.MeasureItem		+= new MeasureItemEventHandler(this.MeasureItem);
			return mainMenu;
		}
		#endregion EegReportControl - CreateMainMenu

        #region EegReportControl - LoadEditors
        /// <summary>
        /// Creates one editor per matching type from a fixed list and adds tree nodes for the
        /// chosen editors array; an unknown section name returns false. A type is used only if its
        /// direct base class is TaskEditorImpl (TaskList) or OptionEditorImpl (OptionList). An
        /// editor with NSamplesMax &gt; 0 gets a root node plus one child editor per sample. For
        /// example, NSamplesMax 3 gives a level-0 root and three level-1 nodes with samples 1, 2
        /// and 3. Other editors get one node at their own level.
        /// </summary>
        private bool LoadEditors(string strFileName, string strSectionName, string strNodeName )
        {
            Type[] TypeTaskArray =   
                new Type[] {typeof (EditorID), 
                                        typeof(EditorBackground), 
                                        typeof(EditorAlpha), 
                                        typeof(EditorSpectrum), 
                                        typeof(EditorFocalSlow), 
                                        typeof(EditorNormtorsaNornt), 
                                        typeof(EditorSeizures), 
                                        typeof(EditorSpikes), 
                                        typeof(EditorPhotic), 
                                        typeof(EditorHyperventilation), 
                                        typeof(EditorSleep),
                                        typeof(EditorEEGReport),
                                        typeof(EditorDefaults),
                                        typeof(EditorPhrases),
                                        typeof(EditorReaders),
                                        typeof(EditorAbbrevs)
                                    };


            Type		type = typeof(object);
            EditorsArray	pTypeEditorsArray = null;
            switch (strSectionName) 
            {
                case "TaskList":
                    type					= typeof(TaskEditorImpl);
                    pTypeEditorsArray		= m_TasksArray;
                    break;

                case "OptionList":
                    type = typeof (OptionEditorImpl);
                    pTypeEditorsArray = m_OptionsArray;
                    break;
            }
            if (pTypeEditorsArray == null)
                return false;

            // Prepare For Fill tree
            if (pTypeEditorsArray.Nodes != null)
                pTypeEditorsArray.Nodes.Clear();
            else
                pTypeEditorsArray.Nodes = new ArrayList();

            EditorImpl		editorBase = null, pPrevEditor = null;
            int				iTreeIndex = 0, iSample = 0, 
                            iLevel = 0, iNSamplesMax = 0;
            string			strName = "", strNodeName1 = "";
            foreach(Type t in TypeTaskArray)
            {
                // Only the direct base type is compared, so a class that derives from
                // TaskEditorImpl through another class is skipped.
                if (t.BaseType != type) continue;
        
                // A failed creation shows a warning and skips the type; the rest of the list still
                // loads.
                editorBase = CreateEditorInstance(t, pTypeEditorsArray, strSectionName);
                if (editorBase == null)
                {
                    MessageBox.Show("Form '" + t.FullName + "' was not created", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }
                // pPrevEditor always points to the editor just created, so the TreeIndex and
                // Sample written through it land on that editor.
                pPrevEditor = editorBase;

                iTreeIndex				= editorBase.TreeIndex;
                iSample					= editorBase.Sample;
                iLevel					= editorBase.Level;
                strName					= editorBase.Name;
                strNodeName1			= editorBase.NodeName;
                iNSamplesMax			= editorBase.NSamplesMax;		
                if ( iNSamplesMax > 0 )
                {
                    // The root node carries the editor's Name and sample 0. Its icon is filled in
                    // later by CreateTreeNode from the child editors.
                    TreeNodeDef	pNodeRoot = new TreeNodeDef(0, "Node", strName, iTreeIndex, 0);
                    pTypeEditorsArray.Nodes.Add(pNodeRoot);
                    for (int i = 1; i <= iNSamplesMax; i++)
                    {
                        // The editor created before the loop serves as sample 1; samples 2 and up
                        // each get a new instance. A failed instance skips only that sample.
                        if (i>1)
                        {
                            editorBase = CreateEditorInstance(t, pTypeEditorsArray, strSectionName);
                            if (editorBase == null)
                            {
                                MessageBox.Show("Form '" + t.FullName + "' was not created", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                continue;
                            }
                            pPrevEditor = editorBase;
                            iTreeIndex				= editorBase.TreeIndex;
                            iSample					= editorBase.Sample;
                            iLevel					= editorBase.Level;
                            strName					= editorBase.Name;
                            strNodeName1			= editorBase.NodeName;
                        }
                        // An editor reporting sample 0 is given the loop number, so the samples
                        // are numbered 1..NSamplesMax.
                        if (iSample == 0)
                            iSample = i;
                        // Parent is set before CreateEditor so the editor is already part of this
                        // control while it builds its form.
                        editorBase.Parent = (Control)this;
                        pPrevEditor.TreeIndex = iTreeIndex;
                        pPrevEditor.Sample    = iSample;
                        editorBase.CreateEditor(this);
                        CreateTreeNode(editorBase, strNodeName1, 
                                       iTreeIndex, iSample, 1, pNodeRoot, strSectionName);
                    }
                }
                else
                {
                    editorBase.Parent = (Control)this;
                    pPrevEditor.TreeIndex = iTreeIndex;
                    pPrevEditor.Sample    = iSample;
                    editorBase.CreateEditor(this);
                    CreateTreeNode(editorBase, strNodeName1, 
                        iTreeIndex, iSample, iLevel, null, strSectionName);
                }
            }


            // Count includes the root nodes as well as the editor nodes.
            pTypeEditorsArray.Count = pTypeEditorsArray.Nodes.Count;

            return true;
        }

        /// <summary>
        /// Appends one tree node for an editor to the tasks or options list, chosen by section
        /// name. An editor without a form becomes a "Node" labelled with its Name; one with a form
        /// becomes an "Editor" labelled with nodeName. The editor's buttons are set up last,
        /// through the section's base type.
        /// </summary>
        private void CreateTreeNode(EditorImpl editor, string nodeName, int treeIndex, int sample,
                                            int level, TreeNodeDef pNodeRoot, string strSectionName)
        {
            EditorsArray	pTypeEditorsArray = null;
            switch (strSectionName) 
            {
                case "TaskList":
                    pTypeEditorsArray = m_TasksArray;
                    break;

                case "OptionList":
                    pTypeEditorsArray = m_OptionsArray;
                    break;
            }

            
            string type = editor.EditorForm == null ? "Node" : "Editor";

            TreeNodeDef pNodeDef = new TreeNodeDef(level, type, type=="Node"? editor.Name : nodeName, treeIndex, sample);
            pNodeDef.Editor = editor;

            // Every child of a sample root writes its icon to the root, so the root ends up with
            // the last child's icon. All children are of the same type.
            if (pNodeRoot != null)
                pNodeRoot.Icon = editor.Icon;

            pTypeEditorsArray.Nodes.Add(pNodeDef);

            if (strSectionName == "TaskList")
            ((TaskEditorImpl)editor).SetupButtons();
            else if (strSectionName == "OptionList")
                (((OptionEditorImpl)editor)).SetupButtons();
        }

        /// <summary>
        /// Creates an editor of type t through its public parameterless constructor and casts it to
        /// the section's base type. Option editors are initialized at once; task editors are not.
        /// An unknown section name returns null.
        /// </summary>
        private EditorImpl CreateEditorInstance(Type t, EditorsArray pEditorsArray, string strSectionName)
        {
            EditorImpl editor = null;
            // Make editor instance
            object obj = System.Activator.CreateInstance(t);
            if (obj == null)	
                return editor;

            switch (strSectionName) 
            {
                case "TaskList":
                    editor				= (TaskEditorImpl) obj;
                    break;

                case "OptionList":
                    editor				= (OptionEditorImpl) obj;
                    (((OptionEditorImpl)editor)).Initialize();
                    break;
            }
            return editor;
        }

        #endregion EegReportControl - LoadEditors


        /// <summary>
        /// Reacts to an editor being saved, by editor ID: 1 (ID) refreshes the search strip and
        /// caption, 101 (readers option) refreshes the status bar, and 102 regenerates the report
        /// derivatives. Other IDs are ignored.
        /// </summary>
        private void EegReportControl_SaveEditor(int nEditorID, int nSample)
        {
            switch(nEditorID)
            {
                case 1: 
                    RefreshQuickSearchPanelAndCaption();
                    break;

                case 101:
                    OutputDefaultReadersAndInstitution();
                    break;

                case 102: 
                    m_EegReport.Derivatives.Generate();
                    break;
            }
        }

        #region EegReportControl - associated methods
        /// <summary>
        /// Copies every field of NewRecord into the ID editor, with the editor's IsLoading flag
        /// raised during the copy. The archived copies are then overwritten with these values, the
        /// editor is made visible, and its form is refreshed.
        /// </summary>
        private void CopyNewRecordToEditorID()
        {
            // The old IsLoading value is saved and restored, so a copy made during a load does not
            // end that load early.
            bool loading = (m_DocID as TaskEditorImpl).IsLoading;
            (m_DocID as TaskEditorImpl).IsLoading = true;

            if (m_DocID != null && m_EegReporter.NewRecord != null)
            {
                m_DocID.Account				= m_EegReporter.NewRecord.Account;
                m_DocID.Activation			= m_EegReporter.NewRecord.Activation;
                m_DocID.Alertness			= m_EegReporter.NewRecord.Alertness;
                // NewRecord.EEGDate becomes the docID's Date, which feeds the exam-date bookmark
                // and the date picker.
                m_DocID.Date				= m_EegReporter.NewRecord.EEGDate;
                m_DocID.DOB					= m_EegReporter.NewRecord.DOB;
                m_DocID.Age					= m_EegReporter.NewRecord.Age;
                m_DocID.EEGName				= m_EegReporter.NewRecord.EEGName;
                m_DocID.FirstName			= m_EegReporter.NewRecord.FirstName;
                m_DocID.History				= m_EegReporter.NewRecord.History;
                m_DocID.ID					= m_EegReporter.NewRecord.ID;
                m_DocID.Indication			= m_EegReporter.NewRecord.Indication;
                m_DocID.LastName			= m_EegReporter.NewRecord.LastName;
                m_DocID.Location			= m_EegReporter.NewRecord.Location;
                m_DocID.Medications			= m_EegReporter.NewRecord.Medications;
                m_DocID.MedRecord			= m_EegReporter.NewRecord.MedRecord;
                m_DocID.ReferMD				= m_EegReporter.NewRecord.ReferMD;
                m_DocID.Account				= m_EegReporter.NewRecord.Account;
                m_DocID.Sedation			= m_EegReporter.NewRecord.Sedation;
                m_DocID.Sex					= m_EegReporter.NewRecord.Sex;
                m_DocID.Technical			= m_EegReporter.NewRecord.Technical;

                // SaveItemsToArchived runs after all fields are set, so the archived copies match
                // the new values.
                IDocIDArchived docIDArchived =  m_DocID as IDocIDArchived;
				if (docIDArchived != null)
					docIDArchived.SaveItemsToArchived();

				EditorImpl editor = m_DocID as EditorImpl;
				if (editor != null)
					editor.Visible = true;

				EditorID editorID = m_DocID as EditorID;
				if (editorID != null)
					editorID.Refresh();
            }
            (m_DocID as TaskEditorImpl).IsLoading = loading;
        }

		/// <summary>
		/// Loads the named exam into the editors and refreshes the UI; an empty or null name does
		/// nothing. When the second argument is true, TasksArray.LoadEEG is skipped. Otherwise it
		/// is called with the third argument, and a false result skips the refresh. A true third
		/// argument also stores the exam and patient as the last reported ones. For example,
		/// CreateLastReport passes (name, false, true), while CreateNewReport passes (name, true,
		/// false).
		/// </summary>
		private void LoadEEG(string strEEG, bool bLoaded, bool bFromDB)
		{
			if (strEEG == null || strEEG == "") return;
	
			if (bLoaded || this.TasksArray.LoadEEG(strEEG, bFromDB))
			{
				if (m_EegReporter.Options != null)
				{
					if (bFromDB)
					{
						m_EegReporter.Options.LastEEG = strEEG;
						m_EegReporter.Options.LastPatientName = m_DocID.PatientName;
					}
				}

                RefreshQuickSearchPanelAndCaption();
                // Enables everything except the Report button. That button waits for ReportLoaded.
                EnableToolbarAndReportMenu(true, false);
            }
		}

		/// <summary>
		/// Hides the current editor, rebuilds the trees and selects a first editor by prototype ID.
		/// With bSecondEditor true, the ID node is marked as checked and prototype 2 is selected
		/// instead of the ID editor.
		/// </summary>
		private void SetupTasks(bool bSecondEditor)
		{
			if (m_TasksArray == null) return;

			HideEditor();

			m_TaskPanel.SetupTrees(false);

			int prototypeID = 1;	// 1 = EEG ID, 2 = Second editor, i.e. Background
			if (bSecondEditor)
			{
				// Set  "check" EEG ID
				int i = m_TasksArray.IndexByPrototypeID(1,NodeType.Leaf);
				m_TasksArray.SetCheck(i, true);
				prototypeID = 2;
			}
			m_TasksArray.SelectNodeByPrototypeID(prototypeID, NodeType.Leaf);
			// m_CurrEditor is set directly to the selected editor, because HideEditor just cleared
			// it.
			m_CurrEditor = m_TasksArray.EditorByPrototypeID(prototypeID, NodeType.Leaf);
		}

		/// <summary>
		/// Places an editor's form in m_PanelEditor and returns the editor's own ShowEditor result.
		/// A null editor returns false. A form that is not a UserControl is not placed in the
		/// panel, but ShowEditor is still called.
		/// </summary>
		private bool ShowEditor(EditorImpl pEditorDef)
		{
			if (pEditorDef == null) return false;
			EditorImpl editor = (EditorImpl)pEditorDef;
			if (editor == null) return false;

			// The EEG report editor (prototype 12) is shown without replacing m_CurrEditor. Its
			// form still takes the panel, but the previous editor stays recorded as current.
			bool bShowConclusion = pEditorDef.PrototypeName == 12; // EEGReport

			if (m_CurrEditor == null)
				m_CurrEditor = editor;
			else if (!bShowConclusion && m_CurrEditor != null)
			{
				HideEditor();
				m_CurrEditor = editor;
			}
			ContainerControl element = editor.EditorForm;
			if (element is UserControl)
			{
				// The startup panel is hidden and the editor panel shown before the form is added,
				// so the form fills a visible panel.
				m_PanelEditorStartup.Hide();
				m_PanelEditor.Show();
				m_PanelEditor.Controls.Clear();
				m_PanelEditor.Controls.Add(element);
				element.Dock = DockStyle.Fill;
				element.Focus();
			}
			return editor.ShowEditor();
		}

		/// <summary>
		/// Has two effects depending on state. With a current editor, it empties the panel and
		/// clears m_CurrEditor, leaving the panel visible. With none, it hides the editor panel and
		/// shows the startup panel. Two calls in a row therefore return to the startup screen.
		/// </summary>
		private void HideEditor()
		{
			if (m_CurrEditor != null)
			{
				m_PanelEditor.Controls.Clear();
				m_CurrEditor = null;
			}
			else
			{
				m_PanelEditor.Hide();
				m_PanelEditorStartup.Show();
			}
		}

		/// <summary>
		/// Returns true only when an archive row exists for the EEG name and the user chooses to
		/// keep it. If the user chooses No, the matching tblArchive row is deleted and false is
		/// returned. With no row, or an empty name, it returns false without asking.
		/// </summary>
		public bool UseExistingReportQuestion(string eegName)
		{
			if (eegName == null || eegName == "")
				return false;

			bool bUseExisting = false;
			// The condition uses the key column from the defaults with quotes doubled; for
			// example, a column named EEG and the name A'1 give EEG='A''1'.
			string condition = m_EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'";
			bool bReportExists = DatabaseUtil.RecordExists((IDatabaseImpl)EegReporter.Database, c_tblArchive, condition);
			if (bReportExists)
			{
				DialogResult result =
					MessageBox.Show("Report for exam with EEG name '" + eegName + "' already exists in the database.\n\nSelect 'Yes' if you want to work with existing one.\nSelect 'No' if you want to create a new one.", "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					bUseExisting = true;
				}
				else if (result == DialogResult.No)
				{
					DatabaseUtil.DeleteFromTable((IDatabaseImpl)EegReporter.Database, c_tblArchive, condition);
					bUseExisting = false;
				}
			}
			return bUseExisting;
		}

        /// <summary>
        /// Builds a filtered exam list from the quick-search strip; the caller's control name
        /// selects the column. A single match is loaded directly, several matches open the
        /// selection dialog, and no match shows a warning. Loading follows the same prompt,
        /// transaction and load steps as SelectReportFromDB.
        /// </summary>
        private void SearchEEG(string searchName, string searchValue, DateTime searchTime)
        {
            string condition = "";
            // A null value stays null, and string concatenation turns it into an empty pattern
            // that matches every row.
            string escapedValue = searchValue != null ? searchValue.Replace("'", "''") : searchValue;
            switch (searchName)
            {
                case "TextEEG":
                    // Prefix match on the key column: "EE" finds "EEG12" and "EE7", but not "XEE".
                    condition = " WHERE " + m_EegReporter.Defaults.EEG_or_EMU + " like '" + escapedValue + "%'";
                    break;
                case "TextPatient":
                    condition = " WHERE Name like '" + escapedValue + "%'";
                    break;
                case "DateTimeEEG":
                    // The date, without its time of day, is formatted as month/day/year inside the
                    // # literal.
                    condition = " WHERE [DATE] >= #" + searchTime.Date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
                    break;
            }
            // An unknown control name leaves the condition empty, so every archived exam is
            // listed.
            string query = "SELECT " + m_EegReporter.FormSelectEEG.GetGridFields() + " FROM tblArchive";
            if (condition != "")
                query += condition;
            query += " ORDER BY " + m_EegReporter.Defaults.EEG_or_EMU + ";";
            // A null result means no rows matched. A non-empty result is taken as the chosen exam
            // without showing the dialog, and an empty one opens the dialog for the user to pick.
            string strEEG = m_EegReporter.FormSelectEEG.Initialize(0, 0, query);
            if (strEEG == null)
            {
                string strMessage = "No records for this criteria";
                MessageBox.Show(strMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (strEEG == "")
            {
                DialogResult result = m_EegReporter.FormSelectEEG.ShowDialog();
                if (result == DialogResult.OK)
                    strEEG = m_EegReporter.FormSelectEEG.NewEEG[0];
			}

			// The checks run in order and stop at the first failure. Cancelling the dialog,
			// refusing to leave the current report or failing to open the transaction each leave
			// the current report loaded.
			if (strEEG != null && strEEG != "" && ShowNonArchivedWarning(false) && StartTransactionEEG(strEEG, true))
				LoadNewEEGFromDatabase(strEEG, m_DocID.EEGName);
		}


        #endregion EegReportControl - associated methods

        #region EegReportControl Event handlers - Main Menu
        /// <summary>
        /// Draws a Report submenu item with the icon matching its position: Preview uses 7, Show 14
        /// and Readers 12. Other indexes are drawn without an icon.
        /// </summary>
        private void menuItemReport_DrawItem(object sender, DrawItemEventArgs e)
		{
			Bitmap		itemBitmap = null;
			MenuItem item = (MenuItem) sender;

			int nIndex = -1;
			switch (item.Index)
			{
				case 0:
					nIndex = 7;
					break;
				case 1:
					nIndex = 14;
					break;
				case 2:
					nIndex = 12;
					break;
			}
			if ( nIndex >= 0 )
			{
				// The icon is copied into a new Bitmap, so drawing never uses the image list's
				// image directly.
				itemBitmap = new Bitmap(this.imageListMenu.Images[nIndex]);
			}
			DrawMenuItem(sender, e, itemBitmap);
			itemBitmap = null;
		}

		/// <summary>
		/// Draws one owner-drawn menu item. A selected item is white on dark blue with a 1-pixel
		/// black border; others are black on light gray. The icon is placed at X+4, and the text at
		/// X+28, Y+2.
		/// </summary>
		private void DrawMenuItem(object sender, DrawItemEventArgs e, Bitmap itemBitmap)
		{
			MenuItem	item		= (MenuItem) sender;
			Font		menuFont	= this.Font;
			
			// Determine colors
			Color graphicColor;
			Color backgroundColor;
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				graphicColor	= Color.White;
				backgroundColor = Color.DarkBlue;
			}
			else
			{
				graphicColor	= Color.Black;
				backgroundColor	= Color.LightGray;
			}

			// Erase drawing area
			e.DrawBackground();

			// Draw background
			SolidBrush backgroundBrush = new SolidBrush(backgroundColor);
			e.Graphics.FillRectangle(backgroundBrush, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
			backgroundBrush =  null;

			// Draw image
			if (itemBitmap != null)
			{
				e.Graphics.DrawImage( itemBitmap, e.Bounds.X + 4, e.Bounds.Y);
			}

			// Draw text
			// Draw string to screen.
			this.DrawMenuItem(e.Graphics, item.Text, menuFont, graphicColor, e.Bounds.X + c_Bitmap_Width + 8, e.Bounds.Y + 2, e.Bounds.Width - 1);
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				// Width and height are reduced by 1 so the right and bottom edges of the border
				// fall inside the item's bounds.
				e.Graphics.DrawRectangle(new Pen(Color.Black, 1), e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
			}
		}
		/// <summary>
		/// HotkeyPrefix.Show turns '&amp;' into an underline on the next letter, so "Pre&amp;view"
		/// is drawn as Preview with the v underlined.
		/// </summary>
		private void DrawMenuItem(System.Drawing.Graphics dcGraphics, string itemText, System.Drawing.Font menuFont, System.Drawing.Color foreColor,
										float left, float top, int width)
		{
			SolidBrush foreBrush = new SolidBrush(foreColor);
			StringFormat stringFormat = new StringFormat();
			stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			SizeF size = dcGraphics.MeasureString(itemText, menuFont, width, stringFormat); 
			dcGraphics.DrawString(itemText, menuFont, foreBrush, left, top, stringFormat);
			left += size.Width;
		}

		/// <summary>
		/// Every submenu item is 20 pixels high. Its width is the text width, measured with a
		/// 200-pixel wrap limit and the same hotkey handling as drawing, plus 20.
		/// </summary>
		private void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem) sender;
			Font menuFont = this.Font;
			StringFormat stringFormat = new StringFormat();
			stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			SizeF size = e.Graphics.MeasureString(item.Text, menuFont, 200, stringFormat); 
			e.ItemWidth = 20 + (int)size.Width;	// 20 is the width of bitmap transferred by messages
			e.ItemHeight = 20;
        }

		#endregion  EegReportControl Event handlers - Main Menu

		#region EegReportControl - event handlers - Menu Options
		/// <summary>
		/// Opens the conclusion view and then fills only the derivative bookmarks, without
		/// regenerating the report. The toolbar's Preview button calls only ViewConclusion.
		/// </summary>
		private void menuItemReport_Conclusion_Click(object sender, System.EventArgs e)
		{
			TasksArray.ViewConclusion();
			m_EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.No  );
		}

		private void menuItemReport_Show_Click(object sender, System.EventArgs e)
		{
			TasksArray.ShowReport();
		}

		private void menuItemReport_Readers_Click(object sender, System.EventArgs e)
		{
			m_EegReport.ChangeReaders();
		}

		private void statusBar1_PanelClick(object sender, StatusBarPanelClickEventArgs e)
		{

		}
		#endregion EegReportControl - event handlers - Menu Options
        
        #region EegReportControl event handlers - toolbar
        /// <summary>
        /// Dispatches on the clicked button's Text and ignores unknown captions. For Readers, when
        /// an exam is open (startup panel hidden) the default readers are changed; otherwise
        /// ChangeReaders edits the default readers. The status bar is refreshed only when the
        /// dialog reports a change.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{

			switch (e.Button.Text)
			{
				case "Preview":
					TasksArray.ViewConclusion();
					break;
				case "Report":
					TasksArray.ShowReport();
					break;
				case "Exit":
					this.ParentForm.Close();
					break;
				case "Readers":
					bool res = false;
					if (!m_PanelEditorStartup.Visible )
						res = this.OptionsArray.ChangeDefaultReaders();
					else
						res = this.OptionsArray.ChangeReaders(ReadersType.DefaultReaders);
					if (res)
						OutputDefaultReadersAndInstitution();
					break;
				default:
					break;
			}
		}
        #endregion EegReportControl event handlers - toolbar

        #region EegReportControl event handlers - Startup panel

        #region EegReportControl event handlers - Mouse events

        /// <summary>
        /// The wait cursor and immediate repaint give feedback before the long create call.
        /// CreateNewReport shows its own unarchived-changes prompt.
        /// </summary>
        private void buttonNew_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.Invalidate(true);
			this.Update();
			CreateNewReport();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Goes straight to CreateLastReport, which does not show the unarchived-changes prompt.
		/// </summary>
		private void buttonLast_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.Invalidate(true);
			this.Update();
			CreateLastReport();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Goes straight to CreateImportedReport, which does not show the unarchived-changes
		/// prompt.
		/// </summary>
		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.Invalidate(true);
			this.Update();
			CreateImportedReport();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

		/// <summary>
		/// Highlights the New choice: blue text and the highlighted image 0. Leaving restores image
		/// 1.
		/// </summary>
		private void buttonNew_MouseEnter(object sender, System.EventArgs e)
		{
			labelNew.ForeColor = Color.Blue;
			buttonNew.ImageIndex = 0;
			buttonNew.ForeColor = Color.Blue;
		}

		private void buttonNew_MouseLeave(object sender, System.EventArgs e)
		{
			labelNew.ForeColor = Color.Black;
			buttonNew.ImageIndex = 1;
			buttonNew.ForeColor = Color.Black;
		}

		/// <summary>
		/// Highlights the Last choice with image 2; leaving restores image 3.
		/// </summary>
		private void buttonLast_MouseEnter(object sender, System.EventArgs e)
		{
			labelLast.ForeColor = Color.Blue;
			buttonLast.ImageIndex = 2;
			buttonLast.ForeColor = Color.Blue;
		}

		private void buttonLast_MouseLeave(object sender, System.EventArgs e)
		{
			labelLast.ForeColor = Color.Black;
			buttonLast.ImageIndex = 3;
			buttonLast.ForeColor = Color.Black;
		}

		/// <summary>
		/// Highlights the Import choice with image 4; leaving restores image 5.
		/// </summary>
		private void buttonImport_MouseEnter(object sender, System.EventArgs e)
		{
			labelImport.ForeColor = Color.Blue;
			buttonImport.ImageIndex = 4;
			buttonImport.ForeColor = Color.Blue;
		}

		private void buttonImport_MouseLeave(object sender, System.EventArgs e)
		{
			labelImport.ForeColor = Color.Black;
			buttonImport.ImageIndex = 5;
			buttonImport.ForeColor = Color.Black;
		}

        #endregion EegReportControl event handlers - Mouse events

        #region EegReportControl event handlers - EEG/Patient/Date
        /// <summary>
        /// Selecting all the text on focus lets a typed value replace the previous search text.
        /// </summary>
        private void TextBox_Enter(object sender, System.EventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Only a bare Enter starts a search. The sender's Name picks the column, and the date
        /// argument is a placeholder that SearchEEG ignores for text fields.
        /// </summary>
        private void TextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                string strText = ((TextBox)sender).Text;
                string strName = ((TextBox)sender).Name;
                DateTime dtDummy = DateTime.MinValue;
                SearchEEG(strName, strText, dtDummy);
            }
        }

        /// <summary>
        /// Runs a date search every time the calendar drop-down closes, even when the date was not
        /// changed.
        /// </summary>
        private void DateTimeEEG_CloseUp(object sender, System.EventArgs e)
        {
            string strText = ((DateTimePicker)sender).Text;
            string strName = ((DateTimePicker)sender).Name;
            DateTime dtDate = ((DateTimePicker)sender).Value;

            SearchEEG(strName, strText, dtDate);
        }

        private void DateTimeEEG_Enter(object sender, System.EventArgs e)
        {
            ((DateTimePicker)sender).Select();
        }

        /// <summary>
        /// Does nothing before Initialize, or when the reporter has no selection form.
        /// </summary>
        private void ButSelect_Click(object sender, System.EventArgs e)
        {
            if (m_EegReporter.FormSelectEEG == null)
                return;

            if (this.TasksArray == null)
                return;

            SelectReportFromDB();
        }
        #endregion EegReportControl event handlers - FormSelect

        #endregion EegReportControl event handlers - Startup panel panel

        #region EegReportControl event handlers - Task/Options panel
        /// <summary>
        /// Shows the editor stored in the selected node's TreeTag. The current editor is hidden
        /// first only when the selection actually moved to a different node; a null new node is
        /// ignored.
        /// </summary>
        private void m_TaskPanel_NodeSelected(TreeNode oldNode, TreeNode newNode)
        {
            if (newNode == null)
                return;
            TreeTag tag = newNode.Tag as TreeTag;

            if (oldNode != null && oldNode != newNode)
                HideEditor();
            ShowEditor(tag.Editor);
        }
        #endregion EegReportControl event handlers - Task/Options panel

        /// <summary>
        /// Closes the parent form when the trial manager's Purchase call returns false.
        /// </summary>
        private void m_SecretLabel_DoubleClick(object sender, System.EventArgs e)
        {
            if (!m_EegReporter.TrialManager.Purchase())
                this.ParentForm.Close();
        }

        /// <summary>
        /// Prints only when a Word engine exists and reports a non-empty version.
        /// </summary>
        private void m_TaskPanel_PrintReportClicked()
        {
            if (m_EegReport != null && m_EegReport.WordReportEngine != null && m_EegReport.WordReportEngine.WordVersion != "")
                m_EegReport.WordReportEngine.Print();
        }

        /// <summary>
        /// A bare Enter in the date picker runs the same on-or-after date search as closing its
        /// calendar.
        /// </summary>
        private void DateTimeEEG_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                string strText = ((DateTimePicker)sender).Text;
                string strName = ((DateTimePicker)sender).Name;
                DateTime dtDate = ((DateTimePicker)sender).Value;

                SearchEEG(strName, strText, dtDate);
            }
        }

        #endregion EegReportControl Methods
    }
}
