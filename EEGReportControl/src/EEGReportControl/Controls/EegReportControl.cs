using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using AccessEngine.OleDb;
using System.Data;
using System.Windows.Forms.Design;

using EEGDatabase;
using WordReport;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;
using EEGReportControl.Services;
using EegControls;
using EegAppLinks;

using System.IO;
using EEGReportControl.Options;
using EEGReportControl.Tasks;





namespace EEGReportControl.Controls
{
	public class EegReportControl : System.Windows.Forms.UserControl
	{
		#region Events

		/// <summary>
		/// Raised by ReportLoaded once a report has been loaded into the Word report.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when the EegReport is loaded.")]
		public event EventHandler EegReportLoaded;
		
		/// <summary>
		/// Raised at the end of ShowStartupScreen, including the call made from Initialize when no
		/// report has been opened yet.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when the EegReport is closed.")]
		public event EventHandler EegReportClosed;

		/// <summary>
		/// Raised by ReportArchived after a queued archive task completes, whatever its result.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when the EegReport is archived.")]
		public event EventHandler EegReportArchived;

		
		/// <summary>
		/// Raised by both the Report toolbar button and the View &gt; Report menu item; if no
		/// handler is attached when Initialize runs, the Report button is hidden.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when ShowReport button clicked.")]
		public event EventHandler ShowReportClicked;

		/// <summary>
		/// Raised by EnableReportShow(true) on every call, even if the report display was already
		/// enabled.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when ReportShow enabled.")]
		public event EventHandler ReportShowEnabled;

		/// <summary>
		/// Raised by EnableReportShow(false) on every call, including the calls made while any
		/// report is opened or reset.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when ReportShow disabled.")]
		public event EventHandler ReportShowDisabled;

		/// <summary>
		/// Raised by CloseReport after SwitchToFormsRequired; closing the report is left entirely
		/// to the handlers of these two events.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when Close menu item clicked.")]
		public event EventHandler CloseMenuItemClicked;
		

		/// <summary>
		/// Raised before New, Import, Open, Delete and Close act, so the host can bring back the
		/// forms view and commit pending edits first.
		/// </summary>
		[Category("EegReportControl Actions")]
		[Description("Fired when switch to forms required.")]
		public event EventHandler SwitchToFormsRequired;
		/// <summary>
		/// Lets a host raise SwitchToFormsRequired itself; it does nothing when no handler is
		/// attached.
		/// </summary>
		public void OnSwitchToFormsRequired()
		{
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, new EventArgs());
		}

		#endregion

		#region Properties

		public ControlTaskPanel TaskPanel
		{
			get {return m_TaskPanel;}
		}

		public Panel EditorPanel
		{
			get {return m_EditorPanel;}
		}

		public OptionsArray OptionsArray
		{
			get {return m_OptionsArray;}
		}

		/// <summary>
		/// The reporter plugin used when the control runs inside another application rather than as
		/// the stand-alone program.
		/// </summary>
		public IFenrelinReporter	ReportPlugin
		{
			get {return m_ReportPlugin;}
			set 
			{
				m_ReportPlugin = value;
				// Only a non-null plugin hides the application-only controls; setting null does
				// not show them again.
				if(value != null)
					HideApplicationOnlyControls();
			}
		}

		/// <summary>
		/// Null until Initialize has run and again after Release.
		/// </summary>
		public EegReport EegReport
		{
			get {return m_EegReport;}
		}
		
		/// <summary>
		/// Must be set before Initialize, because SetupMenues and the database handlers read its
		/// options, trial manager and transactions.
		/// </summary>
		public EegReporter EegReporter
		{
			get{return m_EegReporter;}
			set { m_EegReporter = value; }
		}
		public TasksToolbar TasksToolbar
		{
			get {return m_tasksToolbar;}
		}
		public OptionsToolbar OptionsToolbar
		{
			get {return m_optionsToolbar;}
		}
		public TemplatesControl TemplatesControl
		{
			get {return templatesControl;}
		}


		#endregion

		// Thumbnail dimensions
		private const int c_Bitmap_Width  = 20;
		/// <summary>
		/// Icon cell size shared by DrawMenuItem, which offsets the text past it, and MeasureItem,
		/// which adds it to the item width and uses it as the item height.
		/// </summary>
		private const int c_Bitmap_Height = 20;


		// Internal variables
		private const string		c_tblArchive = "tblArchive";
	    /// <summary>
	    /// Created in Initialize; holds the options editors shown in the task panel's options tree
	    /// and driven by the options toolbar.
	    /// </summary>
	    private OptionsArray		m_OptionsArray;
		private IFenrelinReporter	m_ReportPlugin;
		private EegReport			m_EegReport;
		private EegReporter			m_EegReporter;




		private System.Windows.Forms.ImageList					imageListButtons;
		private System.Windows.Forms.OpenFileDialog				openFileDialog1;
		private System.Windows.Forms.StatusBarPanel				statusBarSecondReader;
		private System.Windows.Forms.StatusBarPanel				statusBarFirstReader;
		private System.Windows.Forms.StatusBar					statusBar1;
		private System.Windows.Forms.StatusBarPanel				statusBarInstitution;
		private System.Windows.Forms.ImageList					imageListMenu;
		private System.Windows.Forms.ToolTip					toolTip1;
		private System.Windows.Forms.SaveFileDialog				saveFileDialog1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Left-hand tree that lists the form editors and the options editors; EnableNavigation
		/// enables or disables it.
		/// </summary>
		public ControlTaskPanel					m_TaskPanel;
		
		private System.Windows.Forms.Panel						m_EditorPlusControlPanel;
		/// <summary>
		/// Bottom toolbar with Report, Preview, Readers, Close and Exit buttons.
		/// </summary>
		private EegReportControlToolbar			m_eegReportControlToolbar;
		private System.Windows.Forms.GroupBox m_ReportGroupBox;





		private System.Windows.Forms.GroupBox	m_tasksPanelGroupBox;
		private TasksToolbar					m_tasksToolbar;

		private System.Windows.Forms.GroupBox	m_templateGroupBox;
		private OptionsToolbar					m_optionsToolbar;
		private System.Windows.Forms.Panel		m_reportTemplatePanel;
		/// <summary>
		/// Top toolbar with EEG and patient text boxes, an exam date picker, and New, Open, Import
		/// and Delete buttons; Enter in a text box or closing the date picker starts SearchEEG.
		/// </summary>
		private QuickSearchToolbar				m_quickSearchToolbar;







		/// <summary>
		/// The items of this menu are merged into the parent form's Data Base menu by SetupMenues.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenuDB;
		private System.Windows.Forms.MenuItem menuItemDB_Select;
		private System.Windows.Forms.MenuItem menuItemDB_Replica;

		private System.Windows.Forms.MenuItem menuItemDB_Search;
		private System.Windows.Forms.MenuItem menuItemDB_Repair;
		private System.Windows.Forms.MenuItem menuItemDB_Reconnect;
		private System.Windows.Forms.MenuItem menuItemDB_Replica_Synchronize;
		private System.Windows.Forms.MenuItem menuItemDB_Replica_Partial;
		private System.Windows.Forms.MenuItem menuItemDB_Replica_Full;
		/// <summary>
		/// Merged into the Help menu by SetupMenues; Deactivate is removed first unless a trial is
		/// active.
		/// </summary>
		private ContextMenu contextMenuHelp;
		private System.Windows.Forms.MenuItem menuItemHelp_Contents;

		private System.Windows.Forms.Panel m_EditorPanel;

		private System.Windows.Forms.MenuItem menuItemHelp_Deactivate;
		private System.Windows.Forms.MenuItem menuItemHelp_About;
		private TemplatesControl templatesControl;
		
		/// <summary>
		/// Only builds the child controls; the control stays inert until EegReporter is set and
		/// Initialize is called.
		/// </summary>
		public EegReportControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes only the components container, which holds the image lists and the tooltip.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EegReportControl));
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.statusBarSecondReader = new System.Windows.Forms.StatusBarPanel();
			this.statusBarFirstReader = new System.Windows.Forms.StatusBarPanel();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarInstitution = new System.Windows.Forms.StatusBarPanel();
			this.imageListMenu = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.m_EditorPlusControlPanel = new System.Windows.Forms.Panel();
			this.m_ReportGroupBox = new System.Windows.Forms.GroupBox();
			this.m_EditorPanel = new System.Windows.Forms.Panel();
			this.m_optionsToolbar = new EEGReportControl.Options.OptionsToolbar();
			this.m_tasksToolbar = new EEGReportControl.Tasks.TasksToolbar();
			this.m_eegReportControlToolbar = new EegReportControlToolbar();
			this.m_tasksPanelGroupBox = new System.Windows.Forms.GroupBox();
			this.m_TaskPanel = new ControlTaskPanel();
			this.m_templateGroupBox = new System.Windows.Forms.GroupBox();
			this.m_reportTemplatePanel = new System.Windows.Forms.Panel();
			this.templatesControl = new EEGReportControl.Controls.TemplatesControl();
			this.m_quickSearchToolbar = new QuickSearchToolbar();
			this.contextMenuDB = new System.Windows.Forms.ContextMenu();
			this.menuItemDB_Select = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Replica = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Replica_Synchronize = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Replica_Partial = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Replica_Full = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Search = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Repair = new System.Windows.Forms.MenuItem();
			this.menuItemDB_Reconnect = new System.Windows.Forms.MenuItem();
			this.contextMenuHelp = new System.Windows.Forms.ContextMenu();
			this.menuItemHelp_Contents = new System.Windows.Forms.MenuItem();
			this.menuItemHelp_About = new System.Windows.Forms.MenuItem();
			this.menuItemHelp_Deactivate = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).BeginInit();
			this.m_EditorPlusControlPanel.SuspendLayout();
			this.m_ReportGroupBox.SuspendLayout();
			this.m_tasksPanelGroupBox.SuspendLayout();
			this.m_templateGroupBox.SuspendLayout();
			this.m_reportTemplatePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageListButtons
			// 
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListButtons.Images.SetKeyName(0, "");
			this.imageListButtons.Images.SetKeyName(1, "");
			this.imageListButtons.Images.SetKeyName(2, "");
			this.imageListButtons.Images.SetKeyName(3, "");
			this.imageListButtons.Images.SetKeyName(4, "");
			this.imageListButtons.Images.SetKeyName(5, "");
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "mdb";
			this.openFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
			this.openFileDialog1.Title = "Browse to the database replica";
			// 
			// statusBarSecondReader
			// 
			this.statusBarSecondReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarSecondReader.Name = "statusBarSecondReader";
			this.statusBarSecondReader.Text = "Second reader:";
			this.statusBarSecondReader.ToolTipText = "Second reader for new report";
			this.statusBarSecondReader.Width = 296;
			// 
			// statusBarFirstReader
			// 
			this.statusBarFirstReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarFirstReader.Name = "statusBarFirstReader";
			this.statusBarFirstReader.Text = "First reader:";
			this.statusBarFirstReader.ToolTipText = "First reader for new report";
			this.statusBarFirstReader.Width = 296;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 570);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarFirstReader,
																						  this.statusBarSecondReader,
																						  this.statusBarInstitution});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(888, 22);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 10;
			this.statusBar1.Text = "statusBar1";
			// 
			// statusBarInstitution
			// 
			this.statusBarInstitution.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarInstitution.Name = "statusBarInstitution";
			this.statusBarInstitution.Text = "Institution:";
			this.statusBarInstitution.ToolTipText = "Institution for new report";
			this.statusBarInstitution.Width = 296;
			// 
			// imageListMenu
			// 
			this.imageListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMenu.ImageStream")));
			this.imageListMenu.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListMenu.Images.SetKeyName(0, "");
			this.imageListMenu.Images.SetKeyName(1, "");
			this.imageListMenu.Images.SetKeyName(2, "");
			this.imageListMenu.Images.SetKeyName(3, "");
			this.imageListMenu.Images.SetKeyName(4, "");
			this.imageListMenu.Images.SetKeyName(5, "");
			this.imageListMenu.Images.SetKeyName(6, "");
			this.imageListMenu.Images.SetKeyName(7, "");
			this.imageListMenu.Images.SetKeyName(8, "");
			this.imageListMenu.Images.SetKeyName(9, "");
			this.imageListMenu.Images.SetKeyName(10, "");
			this.imageListMenu.Images.SetKeyName(11, "");
			this.imageListMenu.Images.SetKeyName(12, "");
			this.imageListMenu.Images.SetKeyName(13, "");
			this.imageListMenu.Images.SetKeyName(14, "");
			this.imageListMenu.Images.SetKeyName(15, "");
			this.imageListMenu.Images.SetKeyName(16, "");
			this.imageListMenu.Images.SetKeyName(17, "");
			this.imageListMenu.Images.SetKeyName(18, "");
			this.imageListMenu.Images.SetKeyName(19, "");
			this.imageListMenu.Images.SetKeyName(20, "");
			this.imageListMenu.Images.SetKeyName(21, "");
			this.imageListMenu.Images.SetKeyName(22, "");
			this.imageListMenu.Images.SetKeyName(23, "");
			this.imageListMenu.Images.SetKeyName(24, "");
			this.imageListMenu.Images.SetKeyName(25, "");
			this.imageListMenu.Images.SetKeyName(26, "");
			this.imageListMenu.Images.SetKeyName(27, "");
			this.imageListMenu.Images.SetKeyName(28, "");
			this.imageListMenu.Images.SetKeyName(29, "");
			this.imageListMenu.Images.SetKeyName(30, "");
			this.imageListMenu.Images.SetKeyName(31, "");
			// 
			// toolTip1
			// 
			this.toolTip1.ShowAlways = true;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "mdb";
			this.saveFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
			this.saveFileDialog1.Title = "Create path for database replica";
			// 
			// m_EditorPlusControlPanel
			// 
			this.m_EditorPlusControlPanel.Controls.Add(this.m_ReportGroupBox);
			this.m_EditorPlusControlPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_EditorPlusControlPanel.Location = new System.Drawing.Point(200, 40);
			this.m_EditorPlusControlPanel.Name = "m_EditorPlusControlPanel";
			this.m_EditorPlusControlPanel.Size = new System.Drawing.Size(497, 494);
			this.m_EditorPlusControlPanel.TabIndex = 1;
			// 
			// m_ReportGroupBox
			// 
			this.m_ReportGroupBox.Controls.Add(this.m_EditorPanel);
			this.m_ReportGroupBox.Controls.Add(this.m_optionsToolbar);
			this.m_ReportGroupBox.Controls.Add(this.m_tasksToolbar);
			this.m_ReportGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ReportGroupBox.Location = new System.Drawing.Point(0, 0);
			this.m_ReportGroupBox.Name = "m_ReportGroupBox";
			this.m_ReportGroupBox.Size = new System.Drawing.Size(497, 494);
			this.m_ReportGroupBox.TabIndex = 17;
			this.m_ReportGroupBox.TabStop = false;
			// 
			// m_EditorPanel
			// 
			this.m_EditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_EditorPanel.Location = new System.Drawing.Point(3, 16);
			this.m_EditorPanel.Name = "m_EditorPanel";
			this.m_EditorPanel.Size = new System.Drawing.Size(491, 395);
			this.m_EditorPanel.TabIndex = 18;
			// 
			// m_optionsToolbar
			// 
			this.m_optionsToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_optionsToolbar.Location = new System.Drawing.Point(3, 411);
			this.m_optionsToolbar.Name = "m_optionsToolbar";
			this.m_optionsToolbar.Size = new System.Drawing.Size(491, 40);
			this.m_optionsToolbar.TabIndex = 19;
			this.m_optionsToolbar.ApplyClicked += new System.EventHandler(this.m_OptionsToolbar_ApplyClicked);
			this.m_optionsToolbar.UndoClicked += new System.EventHandler(this.m_OptionsToolbar_UndoClicked);
			// 
			// m_tasksToolbar
			// 
			this.m_tasksToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_tasksToolbar.Location = new System.Drawing.Point(3, 451);
			this.m_tasksToolbar.Name = "m_tasksToolbar";
			this.m_tasksToolbar.Size = new System.Drawing.Size(491, 40);
			this.m_tasksToolbar.Style = EEGReportControl.Tasks.TasksToolbarStyle.PrevNextUndo;
			this.m_tasksToolbar.TabIndex = 0;
			this.m_tasksToolbar.DoneClicked += new System.EventHandler(this.m_TasksToolbar_DoneClicked);
			this.m_tasksToolbar.PrevClicked += new System.EventHandler(this.m_TasksToolbar_PrevClicked);
			this.m_tasksToolbar.MoreClicked += new System.EventHandler(this.m_TasksToolbar_MoreClicked);
			this.m_tasksToolbar.UndoClicked += new System.EventHandler(this.m_TasksToolbar_UndoClicked);
			this.m_tasksToolbar.NextClicked += new System.EventHandler(this.m_TasksToolbar_NextClicked);
			// 
			// m_eegReportControlToolbar
			// 
			this.m_eegReportControlToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_eegReportControlToolbar.Location = new System.Drawing.Point(0, 534);
			this.m_eegReportControlToolbar.Name = "m_eegReportControlToolbar";
			this.m_eegReportControlToolbar.Size = new System.Drawing.Size(888, 36);
			this.m_eegReportControlToolbar.TabIndex = 18;
			this.m_eegReportControlToolbar.ReportClicked += new System.EventHandler(this.m_eegReportControlToolbar_ReportClicked);
			this.m_eegReportControlToolbar.ReadersClicked += new System.EventHandler(this.m_eegReportControlToolbar_ReadersClicked);
			this.m_eegReportControlToolbar.CloseClicked += new System.EventHandler(this.m_eegReportControlToolbar_CloseClicked);
			this.m_eegReportControlToolbar.ExitClicked += new System.EventHandler(this.m_eegReportControlToolbar_ExitClicked);
			this.m_eegReportControlToolbar.PreviewClicked += new System.EventHandler(this.m_eegReportControlToolbar_PreviewClicked);
			// 
			// m_tasksPanelGroupBox
			// 
			this.m_tasksPanelGroupBox.Controls.Add(this.m_TaskPanel);
			this.m_tasksPanelGroupBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_tasksPanelGroupBox.Location = new System.Drawing.Point(0, 40);
			this.m_tasksPanelGroupBox.Name = "m_tasksPanelGroupBox";
			this.m_tasksPanelGroupBox.Size = new System.Drawing.Size(200, 494);
			this.m_tasksPanelGroupBox.TabIndex = 0;
			this.m_tasksPanelGroupBox.TabStop = false;
			// 
			// m_TaskPanel
			// 
			this.m_TaskPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TaskPanel.Location = new System.Drawing.Point(3, 16);
			this.m_TaskPanel.Name = "m_TaskPanel";
			this.m_TaskPanel.Size = new System.Drawing.Size(194, 475);
			this.m_TaskPanel.TabIndex = 0;
			// 
			// m_templateGroupBox
			// 
			this.m_templateGroupBox.Controls.Add(this.m_reportTemplatePanel);
			this.m_templateGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_templateGroupBox.Location = new System.Drawing.Point(697, 40);
			this.m_templateGroupBox.Name = "m_templateGroupBox";
			this.m_templateGroupBox.Size = new System.Drawing.Size(191, 494);
			this.m_templateGroupBox.TabIndex = 20;
			this.m_templateGroupBox.TabStop = false;
			// 
			// m_reportTemplatePanel
			// 
			this.m_reportTemplatePanel.Controls.Add(this.templatesControl);
			this.m_reportTemplatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_reportTemplatePanel.Location = new System.Drawing.Point(3, 16);
			this.m_reportTemplatePanel.Name = "m_reportTemplatePanel";
			this.m_reportTemplatePanel.Size = new System.Drawing.Size(185, 475);
			this.m_reportTemplatePanel.TabIndex = 0;
			// 
			// templatesControl
			// 
			this.templatesControl.DefaultNodePathText = "";
			this.templatesControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.templatesControl.LastUsedNodePathText = "";
			this.templatesControl.Location = new System.Drawing.Point(0, 0);
			this.templatesControl.Name = "templatesControl";
			this.templatesControl.Size = new System.Drawing.Size(185, 475);
			this.templatesControl.TabIndex = 0;
			this.templatesControl.FillTemplateSelected += new EEGReportControl.Controls.TemplateEventHandler(this.templatesControl_FillTemplateSelected);
			this.templatesControl.TemplateSelected += new EEGReportControl.Controls.TemplateEventHandler(this.templatesControl_TemplateSelected);
			// 
			// m_quickSearchToolbar
			// 
			this.m_quickSearchToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_quickSearchToolbar.ExamDateTime = new System.DateTime(2004, 4, 28, 18, 46, 6, 671);
			this.m_quickSearchToolbar.Location = new System.Drawing.Point(0, 0);
			this.m_quickSearchToolbar.Name = "m_quickSearchToolbar";
			this.m_quickSearchToolbar.Size = new System.Drawing.Size(888, 40);
			this.m_quickSearchToolbar.TabIndex = 7;
			this.m_quickSearchToolbar.DeleteClicked += new System.EventHandler(this.buttonDelete_Click);
			this.m_quickSearchToolbar.PatientSelected += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyUp);
			this.m_quickSearchToolbar.DateSelected += new System.EventHandler(this.DateTimeEEG_CloseUp);
			this.m_quickSearchToolbar.OpenClicked += new System.EventHandler(this.buttonOpen_Click);
			this.m_quickSearchToolbar.ImportClicked += new System.EventHandler(this.buttonImport_Click);
			this.m_quickSearchToolbar.EegSelected += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyUp);
			this.m_quickSearchToolbar.NewClicked += new System.EventHandler(this.buttonNew_Click);
			// 
			// contextMenuDB
			// 
			this.contextMenuDB.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemDB_Select,
																						  this.menuItemDB_Replica,
																						  this.menuItemDB_Search,
																						  this.menuItemDB_Repair,
																						  this.menuItemDB_Reconnect});
			// 
			// menuItemDB_Select
			// 
			this.menuItemDB_Select.Index = 0;
			this.menuItemDB_Select.Text = "&Select...";
			this.menuItemDB_Select.Click += new System.EventHandler(this.menuItemDB_Select_Click);
			// 
			// menuItemDB_Replica
			// 
			this.menuItemDB_Replica.Index = 1;
			this.menuItemDB_Replica.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItemDB_Replica_Synchronize,
																								this.menuItemDB_Replica_Partial,
																								this.menuItemDB_Replica_Full});
			this.menuItemDB_Replica.Text = "&Replica";
			// 
			// menuItemDB_Replica_Synchronize
			// 
			this.menuItemDB_Replica_Synchronize.Index = 0;
			this.menuItemDB_Replica_Synchronize.Text = "&Synchronize...";
			this.menuItemDB_Replica_Synchronize.Click += new System.EventHandler(this.menuItemDB_Replica_Synchronize_Click);
			// 
			// menuItemDB_Replica_Partial
			// 
			this.menuItemDB_Replica_Partial.Index = 1;
			this.menuItemDB_Replica_Partial.Text = "&Partial replica...";
			this.menuItemDB_Replica_Partial.Click += new System.EventHandler(this.menuItemDB_Replica_Partial_Click);
			// 
			// menuItemDB_Replica_Full
			// 
			this.menuItemDB_Replica_Full.Index = 2;
			this.menuItemDB_Replica_Full.Text = "&Full replica";
			this.menuItemDB_Replica_Full.Click += new System.EventHandler(this.menuItemDB_Replica_Full_Click);
			// 
			// menuItemDB_Search
			// 
			this.menuItemDB_Search.Index = 2;
			this.menuItemDB_Search.Text = "Searc&h...";
			this.menuItemDB_Search.Click += new System.EventHandler(this.menuItemDB_Search_Click);
			// 
			// menuItemDB_Repair
			// 
			this.menuItemDB_Repair.Index = 3;
			this.menuItemDB_Repair.Text = "Re&pair";
			this.menuItemDB_Repair.Click += new System.EventHandler(this.menuItemDB_Repair_Click);
			// 
			// menuItemDB_Reconnect
			// 
			this.menuItemDB_Reconnect.Index = 4;
			this.menuItemDB_Reconnect.Text = "Re&connect";
			this.menuItemDB_Reconnect.Click += new System.EventHandler(this.menuItemDB_Reconnect_Click);
			// 
			// contextMenuHelp
			// 
			this.contextMenuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemHelp_Contents,
																							 this.menuItemHelp_About,
																							 this.menuItemHelp_Deactivate});
			// 
			// menuItemHelp_Contents
			// 
			this.menuItemHelp_Contents.Index = 0;
			this.menuItemHelp_Contents.Text = "&Contents...";
			this.menuItemHelp_Contents.Click += new System.EventHandler(this.menuItemHelp_Contents_Click);
			// 
			// menuItemHelp_About
			// 
			this.menuItemHelp_About.Index = 1;
			this.menuItemHelp_About.Text = "&About";
			this.menuItemHelp_About.Click += new System.EventHandler(this.menuItemHelp_About_Click);
			// 
			// menuItemHelp_Deactivate
			// 
			this.menuItemHelp_Deactivate.Index = 2;
			this.menuItemHelp_Deactivate.Text = "&Deactivate";
			this.menuItemHelp_Deactivate.Click += new System.EventHandler(this.menuItemHelp_Deactivate_Click);
			// 
			// EegReportControl
			// 
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.Controls.Add(this.m_templateGroupBox);
			this.Controls.Add(this.m_EditorPlusControlPanel);
			this.Controls.Add(this.m_tasksPanelGroupBox);
			this.Controls.Add(this.m_eegReportControlToolbar);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.m_quickSearchToolbar);
			this.Name = "EegReportControl";
			this.Size = new System.Drawing.Size(888, 592);
			((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).EndInit();
			this.m_EditorPlusControlPanel.ResumeLayout(false);
			this.m_ReportGroupBox.ResumeLayout(false);
			this.m_tasksPanelGroupBox.ResumeLayout(false);
			this.m_templateGroupBox.ResumeLayout(false);
			this.m_reportTemplatePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Order matters here: SetupMenues must create the Form List and Options menus before
		/// GetMenu looks them up, and the EegReport must exist before the templates load, because
		/// LoadFromFile receives its TasksArray. Returns false only when creating the Word report
		/// engine throws; the menus, editors and options set up before that point stay in place.
		/// </summary>
		public bool Initialize()
		{
			// Setup the menues in the main window
			SetupMenues();

			// Setup patient details and EEG tabs
			m_EegReport = new EegReport(m_EegReporter, this);


			// Get template tree
			string tempatesDataDirectory = EegAnalyzer.GetApplicationDataDirectory();
			// The templates file sits in the application data directory under the default name
			// defined by TemplatesControl.
			string templatesFile = Path.Combine(tempatesDataDirectory, TemplatesControl.DefaultFileName);
			templatesControl.LoadFromFile(templatesFile, m_EegReport.TasksArray);
			// Indexing Nodes[0] requires the loaded template tree to have at least one root node.
			templatesControl.TreeView.SelectedNode = templatesControl.TreeView.Nodes[0];
			// The template context menu stays disabled until EnableReportCloseMenu(true) turns it
			// on.
			templatesControl.SetupContextMenu(false);

			// Setup the options editors
			m_OptionsArray  = new OptionsArray(this);

			// Place the form items into the "Forms" menu and the tree
			m_TaskPanel.SetupFormList(m_EegReport.TasksArray, EEGServicesUtil.GetMenu(this.ParentForm.Menu, "&Form List"));
			m_TaskPanel.SetupOptions(m_OptionsArray, EEGServicesUtil.GetMenu(this.ParentForm.Menu, "&Options"));

			// Spew the OPtions array values into the Options editors
			m_OptionsArray.LoadOptions();
			m_TaskPanel.SetupOptionsTree();

			// Create word report engine
			try
			{
				// Only an exception counts as failure.
				m_EegReport.CreateWordReportEngine();
			}
			catch(Exception exc)
			{
				// The exception text is shown to the user, and the false result tells the caller
				// that startup did not finish.
				string message = string.Format("Cannot create MS Word engimne. Reason: {0}", exc.Message);
				MessageBox.Show(message, m_EegReport.EegReportControl.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Update windows caption to create new report
			UpdateFormCaption();
			
			//	Fill the Status bar with default readers and institution info
			OutputDefaultReadersAndInstitution();
			// Starts on the empty screen; ShowNonArchivedWarning returns true at once here when no
			// editor identification exists yet, so no archive prompt can appear.
			ShowStartupScreen(false);

			// With no host listening for ShowReportClicked the Report button would do nothing;
			// handlers attached after Initialize do not bring the button back.
			if(ShowReportClicked == null)
			{
				m_eegReportControlToolbar.HideReportButton();
			}

			return true;
		}


		/// <summary>
		/// Ends the EEG transaction and shuts down both sets of editors before dropping the report;
		/// after this only the methods that test m_EegReport for null are safe to call.
		/// </summary>
		public void Release()
		{
			Cursor.Current = Cursors.WaitCursor;
			m_EegReport.StopTransactionEEG();
			m_EegReport.TasksArray.ShutDownEditors();
			m_OptionsArray.ShutDownEditors();
			m_EegReport = null;
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Returns true when there is no report, so there is nothing to stop, or when StopEngine
		/// succeeds; false only when StopEngine reports failure.
		/// </summary>
		public bool StopWordReportEngine()
		{
			if(m_EegReport!= null)
			{
				// Turn off the MS Word engine if needed
				bool status = m_EegReport.WordReportEngine.StopEngine();
				if(!status)
					// Stop engine failed
					return false;
			}
			return true;
		}


		/// <summary>
		/// Builds the three status bar texts from the reporter defaults. For example, a first
		/// reader with degree MD shows as "First reader: " followed by the full name, ",  MD"; an
		/// empty degree adds nothing, and a missing reader shows "(None)".
		/// </summary>
		public void OutputDefaultReadersAndInstitution()
		{
			// Without defaults the status bar keeps its previous texts, which are the designer
			// captions on the first call.
			if(EegReporter.Defaults == null)
				return;

			// Set the first reader
			CReader RFirst = (CReader)EegReporter.Defaults.FirstReader;
			statusBarFirstReader.Text = "First reader: ";
			if(RFirst != null)
			{
				statusBarFirstReader.Text += RFirst.FullNameFL;
				if(RFirst.Degree != "")
					statusBarFirstReader.Text += ",  " + RFirst.Degree;
			}
			else
				statusBarFirstReader.Text += "(None)";

			// Set the second reader
			CReader RSecond = (CReader)EegReporter.Defaults.SecondReader;
			statusBarSecondReader.Text = "Second reader:  ";
			if(RSecond != null)
			{
				statusBarSecondReader.Text += RSecond.FullNameFL;
				if(RSecond.Degree != "")
					statusBarSecondReader.Text += ",  " + RSecond.Degree;
			}
			else
				statusBarSecondReader.Text += "(None)";

			// Set the Lab/Institution
			string institution = EegReporter.Defaults.Institution != null ? EegReporter.Defaults.Institution.Name :  "(None)";
			// A missing institution object and an institution with a null or empty name both end
			// up as "(None)".
			if((institution == null) || (institution == ""))
					institution = "(None)";
			statusBarInstitution.Text = "Institution:  " + institution;
		}

		/// <summary>
		/// True means the caller may go on, possibly after the report was archived here; false
		/// means the caller must stop. Returns false while an archive is running, or while a load
		/// is running and the Report button is still disabled, so the report being processed is not
		/// replaced.
		/// </summary>
		public bool ShowNonArchivedWarning(bool disableCancelButton)
		{
			// May be called on startup when nothing to check
			if(m_EegReport == null || m_EegReport.EditorID == null)
				return true;

			// Situation: user provoked New or Open from DB while Archive or Load from DB is in progress
			// Situation when Archive or Load from DB is in progress:
			//	- m_IsArchiving = true or m_IsLoading = true
			//	- SaveEEG had the chance to finish or not
			//	- WordTemplate was loaded or not and in any case CanBeArchived stays 'false'
			// Side effects:
			//	- clicking on ButtonReport and load WordTemplate
			//	- m_transactionEEG is not NULL and using it requires transaction check.
			// Attdempt to keep changes from being lost
			if(m_EegReport.IsArchiving || (m_EegReport.IsLoading && !m_eegReportControlToolbar.ButtonReport.Enabled))
				return false;

			// Check data changes
			bool changesMade = EegReport.ReportDataChangedCompareToArchive();
			// A report with no EEG name has no database record to archive into, so no question is
			// asked.
			if(m_EegReport.EditorID.Params.EEGName != "")
			{
				// The question is asked only for records in archived, exclusive or edit-mode
				// status; locked or read-only records pass without a prompt and their changes are
				// not saved.
				if(changesMade)
				{
					// Ask to archive only when the record can be written:
					//	- archived
					//	- exclusive
					//	- edit mode
					if(m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordArchived
					||	m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordExclusive
					||	m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordEditMode)
					{
						// Once the user answers No, ArchiveRejected stays set; this method never
						// clears it, so later checks on the same report pass silently.
						if(!m_EegReport.ArchiveRejected)
						{
							string Question = "Do you want to archive changed EEG Report for patient '" +
								m_EegReport.EditorID.Params.PatientName + "'?";
							FormQuestionYesNoCancel	MessageBox = new FormQuestionYesNoCancel(Question);
							// Callers that pass true leave the user only Yes or No.
							if(disableCancelButton)
								MessageBox.ButtonCancel.Enabled = false;
							// Inside this block the local variable named MessageBox hides the
							// MessageBox class.
							DialogResult result = MessageBox.ShowDialog(this);
							switch(result)
							{
								case DialogResult.Yes:
									// Archives synchronously through do_ArchiveEEGReport, not
									// through the queued ArchiveEEGReport, and lets the caller go
									// on whatever the save result is.
									do_ArchiveEEGReport(m_EegReport.EditorID.Params.EEGName);
									return true;
								case DialogResult.No:
									// The user declined, so the switch falls through to return
									// true and the unsaved changes are discarded.
									m_EegReport.ArchiveRejected = true;
									break;
								// Cancel, when it is enabled, is the only answer that stops the
								// caller.
								case DialogResult.Cancel:
									return false;
							}
						}
					}
				}
			}
				
			return true;
		}

		/// <summary>
		/// When the user cancels the archive question nothing changes; otherwise the report is
		/// cleared, the task and options toolbars are hidden and EegReportClosed is raised.
		/// </summary>
		public void ShowStartupScreen(bool disableCancel)
		{
			if (!ShowNonArchivedWarning(disableCancel))
				return;

			// Must come after ShowNonArchivedWarning, which reads the record status of the EEG
			// transaction to decide whether to offer archiving.
			m_EegReport.StopTransactionEEG();

			// Clear screen
			EnableNavigation(false);
			EnableReportShow(false);
			m_EegReport.ResetEegReport();
			m_tasksToolbar.Visible = false;
			m_optionsToolbar.Visible = false;

			// Rebuilds the task tree for the cleared report; SetupTasks chooses the node to select
			// from the report source.
			SetupTasks();
	
			// Show editor dialog
			m_TaskPanel.SetActiveTree(TActiveTree.First);

			// Update quick search toolbar and caption with cleard data
			RefreshQuickSearchToolbarAndCaption();

			// If report closed, inform the owner
			if (EegReportClosed != null)
				EegReportClosed(this, new EventArgs());
		}
		
		/// <summary>
		/// Returns false only when the user cancels the archive question. No EEG transaction is
		/// started here, and the template values are applied after the new editors exist and the
		/// task tree has been rebuilt.
		/// </summary>
		public bool CreateNewReport()
		{
			if (!ShowNonArchivedWarning(false))
				return false;

			m_EegReport.StopTransactionEEG();

			EnableNavigation(false);
			EnableReportShow(false);
			m_EegReport.ResetEegReport();
			m_EegReport.TasksArray.LoadEditorsFromNew();
			SetupTasks();
			ResetEditorsUsingTemplate();
			// Update quick search toolbar and caption with cleard data
			RefreshQuickSearchToolbarAndCaption();
			// Unlike the import, client and database paths, a new report enables the report
			// display at once; those paths wait for ReportLoaded.
			EnableNavigation(true);
			EnableReportShow(true);
			return true;
		}

		/// <summary>
		/// filePath is empty when the Import button or menu is used, and holds the link file name
		/// when FeedEventRemote forwards a FileOpen request. Returns false on a failed or cancelled
		/// import, a refused transaction, a cancelled choice in UseExisting, or a failed Word load.
		/// </summary>
		public bool CreateImportedReport(string filePath)
		{

			if (!ShowNonArchivedWarning(false))
				return false;

			// Extract data for new EEG from import
			Exception exc = this.EegReport.GetEegDataInfoFromImport(filePath);
			// A "Canceled by user" message means the user backed out, so no error box is shown.
			if (exc != null)
			{
				if(exc.Message != "Canceled by user")
				{
					MessageBox.Show("Can't import exam information from EEG application:\n" + exc.Message, "EEG Reporter");
				}
				return false;
			}

			// Use EEG Identification if needed
			string eegName = this.EegReport.EegDataInfo.Eeg_number;
			// With no EEG number in the import, the file name is used: a FilePath of
			// exams\abc123.eeg gives "abc123".
			if(eegName == "")
				eegName = Path.GetFileNameWithoutExtension(this.EegReport.EegDataInfo.FilePath);

			//	Start transaction on the EEG.
			//	Archive EEG or load from EEG Reporter database.
			if (!m_EegReport.StartTransactionEEG(eegName))
				return false;

			// UseExisting decides whether this EEG name reuses the stored report, starts a new one
			// from the import, or is abandoned.
			switch (m_EegReport.UseExisting(eegName))
			{
				case (UseExistingResult.Existing):
					// The transaction was already started above, as LoadReportFromDatabase
					// requires.
					return LoadReportFromDatabase(eegName);

				case (UseExistingResult.Cancel):
					return false;
				
				// The default label sends any other result down the new-report path.
				case (UseExistingResult.New):
				default:
					EnableNavigation(false);
					EnableReportShow(false);
					m_EegReport.ResetEegReport();
					// The editors are filled from the imported exam data and then overlaid by the
					// default template.
					m_EegReport.TasksArray.LoadEditorsFromImport();
					SetupTasks();
					ResetEditorsUsingTemplate();
					RefreshQuickSearchToolbarAndCaption();
					EnableNavigation(true);
					// The report display stays off until the Word load finishes and ReportLoaded
					// enables it.
					EnableReportShow(false);
					// Generate derivatives when new EEG only
					m_EegReport.GenerateDerivatives();
					// The overall result is whether the report loaded into the Word report.
					return m_EegReport.LoadReportToWordReport();
			}
		}

		/// <summary>
		/// Applies the templates control's default node, if there is one, to freshly loaded editors
		/// and records its path as the last one used.
		/// </summary>
		private void ResetEditorsUsingTemplate()
		{
			// Template is used when new report is created
			TreeNode selectedNode = TemplatesControl.DefaultNode;
			if (selectedNode != null)
			{
				// Fill editors using default template
				EditorParams[] editorParams = (EditorParams[]) selectedNode.Tag;
				EegReport.TasksArray.UseTemplate(editorParams);
				TemplatesControl.LastUsedNodePathText = selectedNode.FullPath;
			}
		}

		/// <summary>
		/// Same flow as CreateImportedReport, except the exam data comes from the client info file
		/// and the EEG number is used as it is, without any file-name fallback.
		/// </summary>
		public bool LoadReportFromClient()
		{
			if (!ShowNonArchivedWarning(false))
				return false;

			// Open client info file
			if (!this.EegReport.GetEegDataInfoFromClient())
				return false;

			// Use EEG Identification when defined
			string eegName = this.EegReport.EegDataInfo.Eeg_number;

			//	Start transaction on the EEG.
			//	Archive EEG or load from EEG Reporter database.
			if (!m_EegReport.StartTransactionEEG(eegName))
				return false;

			switch (m_EegReport.UseExisting(eegName))
			{
				case (UseExistingResult.Existing):
					return LoadReportFromDatabase(eegName);

				case (UseExistingResult.Cancel):
					return false;
				
				case (UseExistingResult.New):
				default:
					EnableNavigation(false);
					EnableReportShow(false);
					m_EegReport.ResetEegReport();
					m_EegReport.TasksArray.LoadEditorsFromClient();
					SetupTasks();
					ResetEditorsUsingTemplate();
					RefreshQuickSearchToolbarAndCaption();
					EnableNavigation(true);
					EnableReportShow(false);
					// Generate derivatives when new EEG only
					m_EegReport.GenerateDerivatives();
					return m_EegReport.LoadReportToWordReport();
			}
		}


		/// <summary>
		/// Requires the EEG transaction for eegName to be started already. Returns false without
		/// touching the screen when the data set cannot be filled, otherwise the result of loading
		/// the report into Word.
		/// </summary>
		private bool LoadReportFromDatabase(string eegName)
		{
			// Transaction must already be started
			if(!m_EegReport.FillDataSetEEG())
				return false;

			EnableNavigation(false);
			EnableReportShow(false);
			Cursor.Current = Cursors.WaitCursor;

			//NOTE: These statements are added to display wait cursor for slow loading data in network db environment.
			this.Invalidate(true);
			// Forces a repaint right away so the wait cursor and the cleared screen appear before
			// the slow load starts.
			this.Update();


			m_EegReport.ResetEegReport();

			// The last EEG and patient are remembered only when the editors load successfully and
			// options exist; OpenReportFromDB preselects LastEEG the next time.
			if (m_EegReport.TasksArray.LoadEditorsFromDB(eegName) && this.EegReporter.Options != null)
			{
				this.EegReporter.Options.LastEEG = eegName;
				this.EegReporter.Options.LastPatientName = this.m_EegReport.EditorID.Params.PatientName;
			}

			SetupTasks();
			RefreshQuickSearchToolbarAndCaption();
			EnableNavigation(true);
			// The report display is enabled later by ReportLoaded.
			EnableReportShow(false);

			bool status = m_EegReport.LoadReportToWordReport();

			Cursor.Current = Cursors.Default;
			return status;
		}
		
		/// <summary>
		/// The selection dialog preselects the open EEG, or the last loaded one when no report is
		/// open. The archive check runs before the transaction starts, so cancelling it leaves no
		/// transaction open; the load result is ignored.
		/// </summary>
		public void OpenReportFromDB()
		{
			// Show existing EEG name to preselect
			string preselectedEEGName = (m_EegReport.EditorID.Params.EEGName == "") ? m_EegReporter.Options.LastEEG : m_EegReport.EditorID.Params.EEGName;
			DialogResult result = m_EegReporter.ShowReportSelectDialog(preselectedEEGName, this.m_EegReport);
			switch (result)
			{
				case (DialogResult.OK):
					// Only the first selected EEG is opened.
					string eegName = m_EegReporter.FormSelectEEG.NewEEG[0];
		
					if (ShowNonArchivedWarning(false) && m_EegReport.StartTransactionEEG(eegName))
						LoadReportFromDatabase(eegName);
					
					break;

				case (DialogResult.Yes):
					MessageBox.Show("Open in new window");
					break;
			}
		}


		/// <summary>
		/// Opens the deletion dialog modally; the report currently open is not touched here.
		/// </summary>
		private void DeleteReport()
		{
			FormDeleteEEG dialog = new FormDeleteEEG(this.m_EegReporter);
			dialog.ShowDialog();
		}
		
		
		/// <summary>
		/// Queues the save on the reporter's working thread and marks the report as archiving. The
		/// return value is always false; completion comes through ReportArchived and the
		/// EegReportArchived event.
		/// </summary>
		public bool ArchiveEEGReport(string eegName)
		{
			// Add task to the working thread
			ArchiveEEGReportThreadTask task = new ArchiveEEGReportThreadTask(this, eegName);
			task.ReportArchived += new ReportArchivedHandler(ReportArchived);
			this.m_EegReporter.WorkingThreadClass.AddTask(task);
			m_EegReport.IsArchiving = true;
			return false;
		}

		/// <summary>
		/// Callback from the archive task: passes its result to the Word engine, clears IsArchiving
		/// so ShowNonArchivedWarning lets callers go on again, and notifies the host.
		/// </summary>
		private void ReportArchived(bool bResult)
		{
			// Release engine after archive complete
			m_EegReport.WordReportEngine.DoneWithArchive(bResult);
			m_EegReport.IsArchiving = false;
			if(EegReportArchived != null)
				EegReportArchived(this, new EventArgs());

		}

		/// <summary>
		/// Synchronous archive used by the archive question. A null or empty name returns false
		/// without saving anything.
		/// </summary>
		public bool do_ArchiveEEGReport(string eegName)
		{
			if (eegName == null || eegName == "")
				return false;
				
			bool status = false;

			 // Returns the result of SaveEEG; the derivatives record below is written whether or
			 // not the save succeeded.
			 status = m_EegReport.TasksArray.SaveEEG(eegName);

			// If report files archived, the report is no longer outside the archive
			if(m_EegReport.TasksArray.NotInArchive)
				m_EegReport.TasksArray.NotInArchive = !status;

			// Save Path to the output file
			m_EegReport.DerivativesGenerator.SaveRecordInDB(eegName);
			return status;
		}




		public void RefreshQuickSearchToolbar()
		{
			// An empty report shows the toolbar's placeholder texts instead of blank names.
			if(m_EegReport.EegReportSource == EegReportSourceType.Empty)
			{
				// With no report the toolbar shows its placeholder texts instead of empty names.
				m_quickSearchToolbar.TextBoxEEG.Text = m_quickSearchToolbar.EegNameDefaultText;
				m_quickSearchToolbar.TextBoxPatient.Text = m_quickSearchToolbar.PatientNameDefaultText;
			}
			else
			{
				m_quickSearchToolbar.TextBoxEEG.Text = m_EegReport.EditorID.Params.EEGName;
				m_quickSearchToolbar.TextBoxPatient.Text = m_EegReport.EditorID.Params.PatientName;
			}
			// The exam date is copied from the editor identification in both cases, including for
			// an empty report.
			m_quickSearchToolbar.ExamDateTime = m_EegReport.EditorID.Params.EEGDateTime;
		}

		public void RefreshQuickSearchToolbarAndCaption()
		{
			// Update data on the quick search toolbar
			RefreshQuickSearchToolbar();
			// Update the window title
			UpdateFormCaption();
		}

		/// <summary>
		/// Called when loading finishes; it enables the report display and clears IsLoading, which
		/// ShowNonArchivedWarning checks before letting a new report replace this one.
		/// </summary>
		public void ReportLoaded()
		{
			EnableReportShow(true);
			m_EegReport.IsLoading = false;
			// Inform the owner
			if (EegReportLoaded != null)
				EegReportLoaded(this, new EventArgs());
		}

		/// <summary>
		/// Builds the parent form's title. For example, database path D:\db\r.mdb, EEG E12, last
		/// name L and first name F give "EEG Reporter [D:\db\r.mdb] - E12 - L, F", followed by "
		/// [Read Only]" for a locked or read-only record and "*" when the data differs from the
		/// archive.
		/// </summary>
		public void UpdateFormCaption()
		{
			if (m_EegReport == null)
				return;

			// Show product name and database name first
			string Caption = "EEG Reporter";
			// Reading DBPath requires the reporter's options to be set.
			string dbPath = m_EegReporter.Options.DBPath;
			if(dbPath != null)
				Caption += " [" + dbPath + "]";
			
			//	Append EEG ID and patient name if defined
			if(m_EegReport.EditorID != null && m_EegReport.EditorID.Params.EEGName != "")
			{
				Caption += " - " + m_EegReport.EditorID.Params.EEGName;
				// The first name is added only after a non-empty last name; without a last name
				// neither is shown.
				if(m_EegReport.EditorID.Params.LastName != "" && m_EegReport.EditorID.Params.LastName != null)
				{
					Caption += " - " + m_EegReport.EditorID.Params.LastName;
					if(m_EegReport.EditorID.Params.FirstName != "" && m_EegReport.EditorID.Params.FirstName != null)
						Caption += ", " + m_EegReport.EditorID.Params.FirstName;
				}
			}
			else
				Caption += " - No name";

			// Append [Read Only] to caption if report is read only
			if(m_EegReport.TransactionEEG != null)
			{
				if(m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordLocked
				|| m_EegReport.TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordReadOnly)
				{
					// Locked and read-only records both count as read only in the title.
					Caption += " [Read Only]";
				}
			}

			// Append '*' to caption if changed
			if(m_EegReport.ReportDataChangedCompareToArchive())
				Caption += "*";

			// Output message once
			if(Caption.IndexOf("[Read Only]") != -1 && Caption.EndsWith("*") && !m_EegReporter.ReadOnlyMessageShowed)
			{
				// Shown only when the title is both read only and changed, at most once per
				// session, through the reporter's ReadOnlyMessageShowed flag.
				string message = "This peport is 'read only' so you will not\nbe able to archive your changes.\n\n" +
					"Only 'Print', 'Export' or 'EMail' options are available.";
				MessageBox.Show(message, "EEG Reporter");
				// Once per session
				m_EegReporter.ReadOnlyMessageShowed = true;
			}

			this.ParentForm.Text = Caption;
		}

		/// <summary>
		/// Only Replica and Repair follow the argument; Reconnect is set separately from the
		/// current lock status.
		/// </summary>
		public void EnableDataBaseMenu(bool enable)
		{
			Menu formMenu = this.ParentForm.Menu;

			EEGServicesUtil.EnableMenuItem(formMenu, "&Data Base", "&Replica", enable);
			EEGServicesUtil.EnableMenuItem(formMenu, "&Data Base", "Re&pair", enable);
			RefreshMenuReconnectStatus();
		}

		/// <summary>
		/// The template context menu is enabled together with Close, so templates can be changed
		/// only while a report can be closed.
		/// </summary>
		public void EnableReportCloseMenu(bool enable)
		{
			Menu formMenu = this.ParentForm.Menu;
			EEGServicesUtil.EnableMenuItem(formMenu, "EE&G Report", "&Close", enable);
			m_eegReportControlToolbar.ButtonClose.Enabled = enable;
			templatesControl.SetupContextMenu(enable);
		}

		/// <summary>
		/// Reconnect is enabled only when neither the physicians transaction nor the tasks
		/// transaction reports RecordExclusive.
		/// </summary>
		private void RefreshMenuReconnectStatus() 
		{
			// Check the database usage locking first
			bool enableReconnect = (m_EegReporter.TransactionPhysicians.RecordStatus.RecordStatusEnum != EEGDatabase.RecordStatusEnum.RecordExclusive
									&& m_EegReporter.TasksTransaction.RecordStatus.RecordStatusEnum != EEGDatabase.RecordStatusEnum.RecordExclusive);
			EEGServicesUtil.EnableMenuItem(this.ParentForm.Menu, "&Data Base", "Re&connect", enableReconnect);
		}

		/// <summary>
		/// Exit and Readers are always enabled here. The View &gt; Report item is only ever
		/// disabled here, never enabled; enabling it is left to EnableReportShow. The Next and Undo
		/// buttons of the tasks toolbar are not touched.
		/// </summary>
		public void EnableNavigation(bool enable)
		{
			m_eegReportControlToolbar.ButtonReport.Enabled = enable;
			m_eegReportControlToolbar.ButtonPreview.Enabled = enable;
			m_eegReportControlToolbar.ButtonExit.Enabled = true;
			m_eegReportControlToolbar.ButtonReaders.Enabled = true;
			if(!enable)
			{
				m_eegReportControlToolbar.ButtonReport.Enabled = false;
			}

			m_tasksToolbar.ButtonDone.Enabled	= enable;
			m_tasksToolbar.ButtonMore.Enabled	= enable;
			m_tasksToolbar.ButtonPrev.Enabled	= enable;
			m_tasksToolbar.ButtonMore.Enabled	= enable;

			Menu formMenu = this.ParentForm.Menu;
			EEGServicesUtil.EnableMenu(formMenu, "&Form List", enable);
			EEGServicesUtil.EnableMenuItem(formMenu, "&View", "Pre&view", enable);

			// When no tasks in the menu, disable 'Report'
			if(!enable)
			{
				EEGServicesUtil.EnableMenuItem(formMenu, "&View", "&Report", false);
			}

			m_TaskPanel.EnableTrees(enable);
		}

		/// <summary>
		/// Keeps the Report button and the View &gt; Report item in step and raises the matching
		/// host event on every call.
		/// </summary>
		public void EnableReportShow(bool enable)
		{
			m_eegReportControlToolbar.ButtonReport.Enabled = enable;
			EEGServicesUtil.EnableMenuItem(this.ParentForm.Menu, "&View", "&Report", enable);
			
			if(enable && ReportShowEnabled != null)
			{
				ReportShowEnabled(this, new EventArgs());
			}

			if(!enable && ReportShowDisabled != null)
			{
				ReportShowDisabled(this, new EventArgs());
			}

		}
		#region Database menu actions

		/// <summary>
		/// The existing-file check happens before any transaction is stopped, so declining or
		/// failing to delete leaves the reporter as it was. The transactions are restarted even
		/// after a failed replication.
		/// </summary>
		public void DatabasePartialReplica()
		{
			bool status = false;

			ReplicationForm partialReplicationDialog = new ReplicationForm(this, ReplicaTypeEnum.ReplicaPartial);

			DialogResult result = partialReplicationDialog.ShowDialog();
			string replicaPath = "";
			if(result != DialogResult.OK)
				return;

			// Access files cannot be replaced through SQL, so an existing replica file is deleted
			// first.
			replicaPath = partialReplicationDialog.ReplicaPath;
			// Ask to erase file if exists (MS Access do not use SQL Replace command)
			if(File.Exists(replicaPath))
			{
				string message = "Replica '" + replicaPath + "' already exists.\n\nDo you want to replace it?";
				result = MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if(result != DialogResult.Yes)
					return;
				try
				{
					File.Delete(replicaPath);
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// Stop all transactions before replication
			m_EegReporter.StopAllTransactions();
			Exception exception = null;
			// A partial replica receives the report list chosen in the dialog.
			status = m_EegReporter.Database.CreateReplica(replicaPath, EEGDatabase.ReplicaTypeEnum.ReplicaPartial,
													partialReplicationDialog.ReportList, out exception);

			// Return EEG Reporter into normal state
			bool restarted = m_EegReporter.StartAllTransactions();
			// Success is reported only when both the replication and the restart of the
			// transactions succeeded.
			if(status == false || restarted == false)
			{
				if(exception != null)
				{
					string message = "Database replication failed.\n\n" + exception.Message;
					MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			else
			{
				string message = "Database has been replicated to '" + replicaPath + "' successfully.";
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Proposes a name next to the current database; D:\data\r.mdb gives D:\data\Full replica
		/// of r.mdb.
		/// </summary>
		public void DatabaseFullReplica()
		{
			bool status = false;
			string oldName = this.m_EegReporter.Database.DBaseName;
			string newName = Path.Combine(Path.GetDirectoryName(oldName), "Full replica of " + Path.GetFileName(oldName));
			saveFileDialog1.FileName = newName;
			DialogResult result = saveFileDialog1.ShowDialog();
			if(result != DialogResult.OK)
				return;
			string replicaPath = saveFileDialog1.FileName;
			// Ask to erase file if exists (MS Access do not use SQL Replace command)
			if(File.Exists(replicaPath))
			{
				// The save dialog's overwrite prompt, on by default and not turned off in the
				// designer code, has already asked, so the file is deleted without another
				// question.
				try
				{
					File.Delete(replicaPath);
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			m_EegReporter.StopAllTransactions();
			Exception exception = null;
			// A full replica takes no report list.
			status = m_EegReporter.Database.CreateReplica(replicaPath, EEGDatabase.ReplicaTypeEnum.ReplicaFull,
													null, out exception);
			if(m_EegReporter.StartAllTransactions() == false || status == false)
			{
				string message = "Database replication failed.";
				if(exception != null)
					message += "\n\n" + exception.Message;
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else
			{
				string message = "Database has been replicated to '" + replicaPath + "' successfully.";
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Unlike the replica commands, synchronization runs without stopping the reporter's
		/// transactions. The file dialog opens in the directory of the current database.
		/// </summary>
		public void DatabaseSynchronize()
		{
			bool status = false;
			string databaseFileName = this.m_EegReporter.Database.DBaseName;
			this.openFileDialog1.InitialDirectory = Path.GetDirectoryName(databaseFileName);
			DialogResult result = this.openFileDialog1.ShowDialog();

			if(result != DialogResult.OK)
				return;

			string replicaPath = this.openFileDialog1.FileName;

			Exception exception = null;
			status = this.m_EegReporter.Database.SynchonizeWithReplica(replicaPath, out exception);
			if(status == false)
			{
				string message = "Database synchronization failed.";
				if(exception != null)
					message += "\n\n" + exception.Message;
				MessageBox.Show(message, "EEG Reporter");
			}
			
			else
			{
				string message = "Database has been synchronized with '" + replicaPath + "' successfully.";
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// The new database is opened before anything is stopped, so a failure leaves the old
		/// database in use.
		/// </summary>
		public void DatabaseSelect()
		{
			FormBrowse dlg = new FormBrowse(m_EegReporter.Options.DBPath, m_EegReporter.ProductName);
			dlg.BrowseMode = FormBrowse.BrowseModeEnum.DataBaseSelect;
			DialogResult result = dlg.ShowDialog();
			if(result == DialogResult.OK)
			{
				// Create the new database
				Exception ex = null;
				DatabaseImpl newDatabase = EegReporter.OpenDatabase(dlg.FileName, m_EegReporter.ProductName, ref ex);
				if(newDatabase == null)
				{
					if(ex != null)
						MessageBox.Show("Cannot switch to the database '" + dlg.FileName + "'.", m_EegReporter.ProductName, 
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// Stop transactions to release old database
				m_EegReporter.StopAllTransactions();

				// The open report's EEG transaction moves to the new database; if that fails the
				// report is marked as not in the archive.
				if(m_EegReport.TransactionEEG != null)
				{
					// Restart EEG transaction in the new database
					bool status = m_EegReport.TransactionEEG.RestartTransaction(newDatabase);
					m_EegReport.TasksArray.NotInArchive = !status;
				}

				// Assign new database object
				m_EegReporter.Database = newDatabase;
				// DBPath is updated before UpdateFormCaption so the title shows the new path.
				m_EegReporter.Options.DBPath = dlg.FileName;

				// Restart other transactions here
				m_EegReporter.StartAllTransactions();

				// Change the main window title
				UpdateFormCaption();
				
				m_EegReporter.Reinitialize();
			}
		}

		/// <summary>
		/// Commits and closes the EEG transaction first, then restarts the reporter's transactions.
		/// result starts as true when no EEG transaction had to be restarted; for example, an EEG
		/// restart that succeeds followed by a failing StartAllTransactions ends as false.
		/// </summary>
		public void DatabaseReconnect()
		{
			bool bRestartEEG = false;
			if(m_EegReport.TransactionEEG != null)
			{
				m_EegReport.TransactionEEG.Commit();
				m_EegReport.TransactionEEG.Close();
				m_EegReport.TransactionEEG = null;
				bRestartEEG = true;
			}

			bool bRestart = m_EegReporter.StopAllTransactions();
			string dbName = m_EegReporter.Database.DBaseName;
			
			// When StopAllTransactions returns false the other transactions are not restarted and
			// recordStatus stays null, so a true result still ends in the "unavailable" message.
			bool result = !bRestartEEG;
			if(bRestartEEG)
			{
				if(m_EegReport.EditorID.Params.EEGName != "")
					result = m_EegReport.StartTransactionEEG(m_EegReport.EditorID.Params.EEGName);
				else
					MessageBox.Show("No EEG name to restart transaction: impossible case.", m_EegReporter.ProductName, 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			RecordStatus recordStatus = null;

			if(bRestart)
			{
				// StartAllTransactions is called first, so it runs even when the EEG restart has
				// already failed.
				result = m_EegReporter.StartAllTransactions() && result;
				recordStatus = m_EegReporter.TransactionPhysicians.RecordStatus;
			}

			if(!result)
			{
				MessageBox.Show("Cannot reconnect to the database '" + dbName + "'.", m_EegReporter.ProductName, 
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				string message = "Database has been reconnected";
				// An exclusive status gets its own wording; any other status except read-only
				// counts as a successful reconnect.
				if(recordStatus != null && recordStatus.RecordStatusEnum == RecordStatusEnum.RecordExclusive)
				{
					message += " exclusivelly.";
				}
				else if(recordStatus != null && recordStatus.RecordStatusEnum != RecordStatusEnum.RecordReadOnly)
				{
					message += " successfully.";
					if(recordStatus.RecordStatusEnum == RecordStatusEnum.RecordLocked)
					{
						// For a locked record the lock owner is looked up so the message can name
						// the exclusive user and machine.
						RecordStatus exclusiveStatus = DatabaseLocker.GetRecordStatus(m_EegReporter.TransactionPhysicians, 
																					recordStatus.TableName, recordStatus.FieldName, recordStatus.FieldValue);
						message += "\n\nExclusive user: '" + exclusiveStatus.CurrentUserName 
									+ "' on machine: '" + exclusiveStatus.CurrentUserMachine + "'";
					}
				}
				else
				{
					message = "Database is unavailable and has NOT been reconnected.";
				}
				
				MessageBox.Show(message, m_EegReporter.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			// Refresh Menu Status
			RefreshMenuReconnectStatus();
		}

		#endregion

		/// <summary>
		/// Disables New, Import and Exit in the parent form's EEG Report menu and hides the toolbar
		/// buttons meant for the stand-alone program; the menu part is skipped while the control
		/// has no parent form.
		/// </summary>
		public void HideApplicationOnlyControls()
		{
			if(this.ParentForm != null)
			{
				Menu mainMenu = this.ParentForm.Menu;
				EEGServicesUtil.EnableMenuItem(mainMenu, "EE&G Report", "&New", false);
				EEGServicesUtil.EnableMenuItem(mainMenu, "EE&G Report", "I&mport from EEG Application", false);
				EEGServicesUtil.EnableMenuItem(mainMenu, "EE&G Report", "&Exit", false);
			}
			m_quickSearchToolbar.HideApplicationOnlyControls();
			m_eegReportControlToolbar.HideApplicationOnlyControls();
		}

		/// <summary>
		/// Looks for a reader name in this order: the report's first reader, the report's second
		/// reader, the default first reader and the default second reader, treating "(None)" as no
		/// name. Returns -1 when the reporter has no readers array or no name is found.
		/// </summary>
		public int GetFirstReportReaderID()
		{

			ReadersArray readersArray = this.EegReporter.ReadersArray;

			if(readersArray == null)
				return -1;

			CReadersAndInstitution readersAndInstitution = null;
			string fullName = "";
			CReader firstReader = null;

			// Try to get report reader
			if(this.m_EegReport.EditorID != null)
			{
				readersAndInstitution = this.m_EegReport.EditorID.Params.ReadersAndInstitution;
				if(readersAndInstitution != null)
				{
					if(readersAndInstitution.FirstReader != null)
						fullName = readersAndInstitution.FirstReader.FullNameFL;
					if(fullName == "" || fullName == "(None)")
						if(readersAndInstitution.SecondReader != null)
							fullName = readersAndInstitution.SecondReader.FullNameFL;
				}	// no reader info
			}
			
			// Try current reader if no report reader
			if(fullName == "" || fullName == "(None)")
			{
				readersAndInstitution = this.EegReporter.Defaults.ReadersAndInstitution;
				if(readersAndInstitution != null)
				{
					if(readersAndInstitution.FirstReader != null)
						fullName = readersAndInstitution.FirstReader.FullNameFL;
					if(fullName == "" || fullName == "(None)")
						if(readersAndInstitution.SecondReader != null)
							fullName = readersAndInstitution.SecondReader.FullNameFL;
				}
			}

			// Reader found
			if(fullName != "" && fullName != "(None)" )
			{
				// Search existing reader
				int idx = readersArray.IndexByFullName(fullName);
				// An unknown name becomes a new reader with the first unused ID and is added to
				// the array. A full name "Last;First" with degree MD and an empty title gives
				// "Last;First;MD;", with degree and title taken from the first reader of the set
				// that supplied the name.
				if(idx < 0)
				{
					// Create new reader
					int newID = readersArray.GetFirstUnusedID();

					// Full name format is "last;first"
					// EEG Reporter format is "last;first;degree;title;extra"
					firstReader = new CReader(this.EegReporter, newID, fullName + ";" + (readersAndInstitution.FirstReader != null ? readersAndInstitution.FirstReader.Degree : "")
														+ ";" + (readersAndInstitution.FirstReader != null ? readersAndInstitution.FirstReader.Title : ""));
					readersArray.Add(firstReader);
				}
				else
					firstReader =this.EegReporter.ReadersArray[idx];
				
				// A known name returns the ID of the existing reader, without any check against
				// degree or title.
				return firstReader.ID;
			}

			// Report reader not found
			return -1;
		}

		/// <summary>
		/// Falls back to the second default reader; the result is null only when both defaults are
		/// null.
		/// </summary>
		public CReader GetFirstOrSecondCurrentReader()
		{
			if(this.EegReporter.Defaults.FirstReader == null)
				return this.EegReporter.Defaults.SecondReader;
			return this.EegReporter.Defaults.FirstReader;
		}

		// Closes report from the report application plugin or from the menu
		private void CloseReport(EventArgs e)
		{
			// Check changes
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, e);

			// Called from the EEG application
			if(CloseMenuItemClicked != null)
				CloseMenuItemClicked(this, e);
		}

		#region Create and update menues
		/// <summary>
		/// Builds the Form List, Options, View, Data Base and Help menus and adds the report
		/// commands to the parent's first menu. The View items are owner-drawn, so
		/// menuItemView_DrawItem picks their icons by position.
		/// </summary>
		private void SetupMenues()
		{
			// Setup the view menu
			MenuItem mnitemForms = new MenuItem();
			mnitemForms.Index = 0;
			mnitemForms.Text = "&Form List";

			// Setup the options menu
			MenuItem mnitemOptions = new MenuItem();
			mnitemOptions.Index = 1;
			mnitemOptions.Text = "&Options";
            
			// Setup the toolbar button menu
			MenuItem mnitemPreview = new MenuItem();
			mnitemPreview.Index			= 0;
			mnitemPreview.OwnerDraw		= true;
			mnitemPreview.Text			= "Pre&view";
			mnitemPreview.DrawItem		+= new DrawItemEventHandler(this.menuItemView_DrawItem);
			mnitemPreview.Click			+= new EventHandler(this.menuItemView_Preview_Click);
			mnitemPreview.MeasureItem	+= new MeasureItemEventHandler(this.MeasureItem);

			MenuItem mnitemReport = new MenuItem();
			mnitemReport.Index = 1;
			mnitemReport.OwnerDraw = true;
			mnitemReport.Text = "&Report";
			mnitemReport.DrawItem +=new DrawItemEventHandler(this.menuItemView_DrawItem);
			mnitemReport.Click += new EventHandler(m_eegReportControlToolbar_ReportClicked);
			mnitemReport.MeasureItem += new MeasureItemEventHandler(this.MeasureItem);
			

			MenuItem mnitemReaders = new MenuItem();
			mnitemReaders.Index = 2;
			mnitemReaders.OwnerDraw = true;
			mnitemReaders.Text = "Rea&ders";
			mnitemReaders.DrawItem +=new DrawItemEventHandler(this.menuItemView_DrawItem);
			mnitemReaders.Click += new EventHandler(m_eegReportControlToolbar_ReadersClicked);
			mnitemReaders.MeasureItem += new MeasureItemEventHandler(this.MeasureItem);
			
			
			// Setup the view menu
			MenuItem mnitemView = new MenuItem();
			mnitemView.Index = 2;
			mnitemView.MenuItems.AddRange(new MenuItem[]{mnitemPreview,  mnitemReport, mnitemReaders});
			mnitemView.Text = "&View";

			// The "Data Base" menu
			MenuItem mnitemDb = new MenuItem();
			mnitemDb.Index = 3;
			mnitemDb.Text = "&Data Base";
			mnitemDb.MergeMenu(contextMenuDB);

			MenuItem mnitemHelp = new MenuItem();
			mnitemHelp.Index = 10;
			mnitemHelp.Text = "&Help";
			// Deactivate is removed from the template menu itself, so it stays gone for the life
			// of this control.
			if(m_EegReporter.TrialManager.Status != TrialManager.TrialStatus.ActiveTrial)
				contextMenuHelp.MenuItems.Remove(menuItemHelp_Deactivate);
			mnitemHelp.MergeMenu(contextMenuHelp);

			// Insert under main items
			this.ParentForm.Menu.MenuItems.Add(1, mnitemDb);
			// Each insert at position 1 pushes the earlier ones right, so the final order after
			// the first menu is Form List, Options, View, Data Base, then the parent's other
			// menus.
			this.ParentForm.Menu.MenuItems.Add(1, mnitemView);
			this.ParentForm.Menu.MenuItems.Add(1, mnitemOptions);
			this.ParentForm.Menu.MenuItems.Add(1, mnitemForms);
			// Append
			int count = this.ParentForm.Menu.MenuItems.Count;
			// Help is appended after every other top-level menu.
			this.ParentForm.Menu.MenuItems.Add(count, mnitemHelp);

			// General, non-plugin specific menu
			//File menu
			MenuItem mnitemFile = this.ParentForm.Menu.MenuItems[0];
			MenuItem mnitemNew = new MenuItem("&New", new EventHandler(buttonNew_Click));
			MenuItem mnitemImport = new MenuItem("I&mport from EEG Application", new EventHandler(buttonImport_Click));
			MenuItem mnitemOpen = new MenuItem("&Open from Data Base", new EventHandler(buttonOpen_Click));
			MenuItem mnitemClose = new MenuItem("&Close", new EventHandler(buttonClose_Click));
			MenuItem mnitemDelete = new MenuItem("&Delete from Data Base", new EventHandler(buttonDelete_Click));
			mnitemFile.MenuItems.Add(0, mnitemNew);
			mnitemFile.MenuItems.Add(1, mnitemImport);
			mnitemFile.MenuItems.Add(2, mnitemOpen);
			mnitemFile.MenuItems.Add(3, mnitemClose);
			// After the four inserts the File menu's original items start at index 4, so Delete
			// lands after the first of them; that menu must already hold at least one item, since
			// index 5 cannot exceed the count of 4 plus its existing items.
			mnitemFile.MenuItems.Add(5, mnitemDelete);

			// Also sets the Reconnect state, which reads the reporter's physicians and tasks
			// transactions, so those must exist by now.
			EnableDataBaseMenu(true);
		}


		// Creates tasks editors
		private void SetupTasks()
		{
			// Does nothing before Initialize or after Release.
			if(m_EegReport == null)
				return;

			// Clear child controls from the task panel
			if(!ClearEditorPanel())
				return;

			// Reinitialize panel and toolbar according to editors
			m_TaskPanel.SetupTasksTree();

			// Show editors from set of old editors
			if(m_EegReport.EegReportSource == EegReportSourceType.Empty)
			{
				// With no report no node is selected and the startup screen shows; any report
				// opens at its first valid node.
				m_EegReport.TasksArray.SelectNode(-1);
			}
		    else
			{
				// An open report starts at its first valid node.
				m_EegReport.TasksArray.SelectValidNode(0);
			}
		}


		// Removes controls from the panel and asks to update values
		public bool ClearEditorPanel()
		{
			IValidatable validator;
			foreach (Control control in new System.Collections.ArrayList(m_EditorPanel.Controls))
			{
				validator = control as IValidatable;
				if(validator != null && !validator.Validate())
					return false;
				m_EditorPanel.Controls.Remove(control);
			}
			return true;
		}

		// Opens the editor for current readers
		public bool ChangeCurrentReaders()
		{
			// Initialize must run before ShowDialog; returns true only when the dialog closed with
			// OK.
			DialogCurrentReaders dlg = new DialogCurrentReaders(this);
			dlg.Initialize();
			dlg.ShowDialog();
			return (dlg.DialogResult == DialogResult.OK);
		}

		// Opens the editor for report readers
		// Called by phrases editor only
		public bool ChangeReportReaders()
		{
			// Edits the readers and institution stored in the open report's identification editor,
			// not the defaults.
			DialogReportReaders dlg = new DialogReportReaders(this, this.EegReport.EditorID.Params.ReadersAndInstitution);
			dlg.Initialize();
			dlg.ShowDialog();
			return (dlg.DialogResult == DialogResult.OK);
		}

		
		#endregion


		#region Search EEG records in database
		/// <summary>
		/// searchName is the Name of the quick-search control that fired: "TextEEG", "TextPatient"
		/// or "DateTimeEEG". Any other name adds no WHERE clause, so every archive record is
		/// listed.
		/// </summary>
		private void SearchEEG(string searchName, string searchValue, DateTime searchTime)
		{
			string strWhere = "";
			switch(searchName)
			{
				case "TextEEG":
					// Quotes are doubled for the SQL literal: O'B becomes O''B, giving a filter on
					// the EEG column of like 'O''B%', so the typed text matches as a prefix.
					string escapedValue = (searchValue == null) ? "" : searchValue.Replace("'", "''");
					strWhere = " WHERE " + this.EegReporter.Defaults.EEG_or_EMU + " like '" + escapedValue + "%'";
					break;
				case "TextPatient":
					// The patient criteria are built by EEGControlsUtils from the typed name.
					strWhere = " WHERE " + EEGControlsUtils.CreateCriteriaFromPatientName(searchValue);
					break;
				case "DateTimeEEG":
					// # delimits a date literal in Access SQL; all exams from the picked day on match.
					strWhere = " WHERE [DATE] >= #" + searchTime.Date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
					break;
			}
			// Selects the grid columns of the selection form, sorted by the same EEG column that
			// the EEG search filters on.
			string strSql = "SELECT " + this.EegReporter.FormSelectEEG.GetGridFields() + " FROM tblArchive";
			if(strWhere != "")
			{
				strSql += strWhere;
			}
			strSql += " ORDER BY " + this.EegReporter.Defaults.EEG_or_EMU + ";";
			// A null result means no records matched, an empty string means the user must choose
			// in the dialog, and any other value is used directly as the EEG name.
			string eegName = this.EegReporter.FormSelectEEG.Initialize(0, 0, strSql);
			if(eegName == null)
			{
				string message = "No records for this criteria";
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if(eegName == "")
			{
				if(this.EegReporter.FormSelectEEG.ShowDialog() == DialogResult.OK)
				{
					eegName = this.EegReporter.FormSelectEEG.NewEEG[0];
				}
			}
			if(eegName == null || eegName == "")
			{
				return;
			}

			// Return if user canceled
			if(!ShowNonArchivedWarning(false))
				return;

			// The load only runs once the transaction for the chosen EEG has started.
			if(m_EegReport.StartTransactionEEG(eegName))
				LoadReportFromDatabase(eegName);
		}
		#endregion

		#region Search EEG records with using of the toolbar menu
		/// <summary>
		/// The icon is chosen by position in the View menu: Preview (0) uses image 7, Report (1)
		/// image 14 and Readers (2) image 12 of imageListMenu; other positions are drawn without an
		/// icon.
		/// </summary>
		private void menuItemView_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			Bitmap itemBitmap = null;

			MenuItem mnitem = (MenuItem) sender;
			int mnitemImageIndex = -1;
			
			// Set the image for each menu item
			switch (mnitem.Index)
			{
				case 0:
					mnitemImageIndex = 7;
					break;
				case 1:
					mnitemImageIndex = 14;
					break;
				case 2:
					mnitemImageIndex = 12;
					break;
			}
			if(mnitemImageIndex >= 0)
				itemBitmap = new Bitmap(imageListMenu.Images[mnitemImageIndex]);
			
			DrawMenuItem(sender, e, itemBitmap);

			itemBitmap = null;
		}

		// Modified DrawItem method to account for a menu item icon image
		private void DrawMenuItem(object sender, DrawItemEventArgs e, Bitmap itemBitmap)
		{
			// The item is drawn from scratch: a background fill, the icon inset 4 pixels, the
			// text, and a black border while selected.
			MenuItem menuItem = (MenuItem) sender;
			// Define a font and map it as the default font for the menu text
			Font menuFont = this.Font;
			// Set the menu text font color
			Color fgColor, bgColor;
			// Selected items are drawn white on dark blue, the others black on light gray.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected )
			{
				fgColor = Color.White;
				bgColor = Color.DarkBlue;
			}
			else
			{
				fgColor = Color.Black;
				bgColor = Color.LightGray;
			}
			e.DrawBackground();

			// Paint a rectangle for the interior of the menu
			e.Graphics.FillRectangle(new SolidBrush(bgColor), e.Bounds.Left,
				e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
			// Draw the menu item image
			if (itemBitmap != null)
			{
				// Inset from the menu edge
				e.Graphics.DrawImage(itemBitmap, e.Bounds.X+4, e.Bounds.Y);
			}
			// Skip over the icon and skip over the Item text
			DrawMenuItem(e.Graphics, menuItem.Text,  menuFont,
				fgColor,
				e.Bounds.X   + c_Bitmap_Width + 8,
				e.Bounds.Y + 2, e.Bounds.Width-1);
			// The border is drawn one pixel inside the bounds so it stays within the item.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected )
			{
				e.Graphics.DrawRectangle(new Pen(Color.Black, 1), e.Bounds.Left,
					e.Bounds.Top, e.Bounds.Width -1, e.Bounds.Height -1);
			}
		}

		/// <summary>
		/// Draws the item text with the &amp; mnemonic shown as an underline; the text starts at X
		/// + 20 + 8, so with an item at X = 0 the 20-pixel icon sits at 4 to 24 and the text at 28.
		/// </summary>
		private void DrawMenuItem(Graphics dcGraphics, string itemText,
			Font menuFont, Color foreColor,
			float left, float top,
			int width)
		{
			SolidBrush brushForegroundText = new SolidBrush(foreColor);
			// Define format for printing test output
			StringFormat drawFormat = new StringFormat();
			drawFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			// Measure the length of the string so that we know how far to advance the draw starting point
			SizeF itemSize = dcGraphics.MeasureString(itemText, menuFont, width, 
				drawFormat);
			// Print the menu text to the page
			dcGraphics.DrawString(itemText, menuFont, brushForegroundText, (float)left, (float)top, drawFormat);
			// Advance drawing cursor to the end of the first substring
			left += itemSize.Width;
		}

		/// <summary>
		/// The width is the 20-pixel icon cell plus the text width measured within 200 pixels, for
		/// example 20 + 60 = 80; the height is always 20.
		/// </summary>
		private void MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			MenuItem mnitem = (MenuItem) sender;
			Font menuFont = this.Font;
			// Given a menu item, measure the space a certain string
			StringFormat drawFormat = new StringFormat();
			drawFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			SizeF retSize = e.Graphics.MeasureString(mnitem.Text, menuFont, 200, drawFormat);
			e.ItemWidth = c_Bitmap_Width + (int) retSize.Width;
			e.ItemHeight = c_Bitmap_Height;
		}

		/// <summary>
		/// Same action as the Preview toolbar button.
		/// </summary>
		private void menuItemView_Preview_Click(object sender, System.EventArgs e)
		{
			// Generate report output in preview 
			this.m_EegReport.ShowConclusion();
		}


		#endregion
		#region Event handling

		/// <summary>
		/// Handles text commands from the linked EEG application by prefix; unknown commands are
		/// ignored. "FileOpen:" followed by a path stores that path as the attached link file and
		/// imports it; Invoke runs the import and the close on this control's UI thread.
		/// </summary>
		public void FeedEventRemote(String eventText)
		{
			if(eventText.StartsWith("FileOpen:"))
			{
				// User clicked "Send To EEG Reporter" or "Send To EEG Reporter and Exit"
				string linkFile = eventText.Substring("FileOpen:".Length);

				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkFileName = linkFile;

				// The path after the prefix becomes the import path: "FileOpen:C:\x.lnk" imports
				// C:\x.lnk.
				this.Invoke(new CreateImportedReportDelegate(CreateImportedReport), new object[] {linkFile});
			} 
			else if(eventText.StartsWith("ExitApp"))
			{
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkFileName = null;
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkName = null;
				// Both link values are cleared before the main form is closed.
				this.ParentForm.Close();
			}
			else if(eventText.StartsWith("AttachEegAppLink:"))
			{
				string linkFriendlyName = eventText.Substring("AttachEegAppLink:".Length);

				// Only the friendly name is stored; the link file name stays as it was.
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkName = linkFriendlyName;
			}
			else if(eventText.StartsWith("DetachEegAppLink"))
			{
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkFileName = null;
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkName = null;
			}
			else if( eventText.StartsWith("FileClose") )
			{
				this.m_EegReporter.Options.EegAppLinks.AttachedEegAppLinkFileName = null;
				// CloseReport receives null EventArgs here, so the close handlers get null as
				// their argument.
				this.Invoke(new CloseReportDelegate(this.CloseReport), new Object[] {null});
			}
		}

		/// <summary>
		/// Signature matches CloseReport so Invoke can call it.
		/// </summary>
		private delegate void CloseReportDelegate(EventArgs e);
		/// <summary>
		/// Also used by the toolbar Close button; CloseReport only raises events, so the host
		/// performs the actual close.
		/// </summary>
		private void buttonClose_Click(object sender, System.EventArgs e) 
		{
			CloseReport(e);
		}

		/// <summary>
		/// Signature matches CreateImportedReport so FeedEventRemote can Invoke it.
		/// </summary>
		private delegate bool CreateImportedReportDelegate(string filePath);


		#region Toolbar Events

		/// <summary>
		/// The host is asked to switch back to the forms first, then a new report is created; the
		/// result of CreateNewReport is ignored.
		/// </summary>
		public void buttonNew_Click(object sender, System.EventArgs e) 
		{ 
			Cursor.Current = Cursors.WaitCursor;
			// Check changes
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, e);

			// File New from menu
			this.CreateNewReport();

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Passes an empty path, unlike the FileOpen command, which passes a link file.
		/// </summary>
		public void buttonImport_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// Check changes
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, e);

			this.CreateImportedReport("");

			Cursor.Current = Cursors.Default;
		}


		/// <summary>
		/// Shares OpenReportFromDB with the Search item of the Data Base menu, but also gives the
		/// host the chance to switch back to the forms first.
		/// </summary>
		public  void buttonOpen_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Check changes
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, e);

			OpenReportFromDB();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// The host is asked to switch to the forms before the delete dialog opens.
		/// </summary>
		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// Check changes
			if(SwitchToFormsRequired != null)
				SwitchToFormsRequired(this, e);

			DeleteReport();
			Cursor.Current = Cursors.Default;
		}

		
		/// <summary>
		/// Searches only on a plain Enter with no Shift, Ctrl or Alt; the text box's Name picks the
		/// search column, and the empty DateTime is ignored for text searches.
		/// </summary>
		private void TextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return) && (e.Modifiers == 0))
			{
				string searchValue = ((TextBox)sender).Text;
				string searchName = ((TextBox)sender).Name;
				this.SearchEEG(searchName, searchValue, new DateTime());
			}
		}

		/// <summary>
		/// The picker's Name is expected to be "DateTimeEEG", so SearchEEG filters on the picked
		/// date.
		/// </summary>
		private void DateTimeEEG_CloseUp(object sender, System.EventArgs e)
		{
			string searchValue = ((DateTimePicker)sender).Text;
			string searchName  = ((DateTimePicker)sender).Name;
			DateTime searchTime = ((DateTimePicker)sender).Value;
			this.SearchEEG(searchName, searchValue, searchTime);
		}
		
		private void DateTimeEEG_Enter(object sender, System.EventArgs e)
		{
			((DateTimePicker)sender).Select();
		}

		/// <summary>
		/// Shared with the View &gt; Report menu item; the host decides how to show the report.
		/// </summary>
		private void m_eegReportControlToolbar_ReportClicked(object sender, System.EventArgs e)
		{
			if (ShowReportClicked != null)
				ShowReportClicked(this, new EventArgs());
		}

		private void m_eegReportControlToolbar_PreviewClicked(object sender, System.EventArgs e)
		{
			// Generate report output in preview 
			this.m_EegReport.ShowConclusion();
		}

		/// <summary>
		/// After OK, both the status bar and the phrases editor pick up the new readers;
		/// EditorByType must return an EditorPhrases, or the cast throws.
		/// </summary>
		private void m_eegReportControlToolbar_ReadersClicked(object sender, System.EventArgs e)
		{
			if (ChangeCurrentReaders())
			{
				this.OutputDefaultReadersAndInstitution();

				EditorPhrases dialog = (EditorPhrases)this.m_OptionsArray.EditorByType(typeof(EditorPhrases), NodeType.Leaf); 
				dialog.UpdateReader();
			}
		}




		#endregion
		private void m_eegReportControlToolbar_CloseClicked(object sender, System.EventArgs e)
		{
			this.buttonClose_Click(sender, e);
		}

		/// <summary>
		/// Closes the whole parent form rather than only the report.
		/// </summary>
		private void m_eegReportControlToolbar_ExitClicked(object sender, System.EventArgs e)
		{
			ParentForm.Close();
		}

		/// <summary>
		/// The task toolbar handlers forward to the open report's TasksArray, so they need
		/// m_EegReport to be set.
		/// </summary>
		private void m_TasksToolbar_NextClicked(object sender, System.EventArgs e)
		{
			m_EegReport.TasksArray.Next();
		}

		private void m_TasksToolbar_DoneClicked(object sender, System.EventArgs e)
		{
			m_EegReport.TasksArray.Done();
		}

		private void m_TasksToolbar_PrevClicked(object sender, System.EventArgs e)
		{
			m_EegReport.TasksArray.Prev();
		}

		private void m_TasksToolbar_UndoClicked(object sender, System.EventArgs e)
		{
			m_EegReport.TasksArray.Undo();
		}

		private void m_TasksToolbar_MoreClicked(object sender, System.EventArgs e)
		{
			m_EegReport.TasksArray.More();
		}

		/// <summary>
		/// Apply and Undo act on the options editors as a whole.
		/// </summary>
		private void m_OptionsToolbar_ApplyClicked(object sender, System.EventArgs e)
		{
			OptionsArray.Apply();
		}

		private void m_OptionsToolbar_UndoClicked(object sender, System.EventArgs e)
		{
			OptionsArray.Undo();
		}

		private void m_reportTemplatePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			ButtonControlPaint.PaintControlWithGradientBrush(this.m_reportTemplatePanel, e);
		}

		private void menuItemDB_Select_Click(object sender, System.EventArgs e)
		{
			DatabaseSelect();
		}

		private void menuItemDB_Replica_Synchronize_Click(object sender, System.EventArgs e)
		{
			DatabaseSynchronize();
		}

		private void menuItemDB_Replica_Partial_Click(object sender, System.EventArgs e)
		{
			DatabasePartialReplica();
		}

		private void menuItemDB_Replica_Full_Click(object sender, System.EventArgs e)
		{
			DatabaseFullReplica();
		}

		/// <summary>
		/// Search opens the same selection dialog as Open, but without raising
		/// SwitchToFormsRequired first.
		/// </summary>
		private void menuItemDB_Search_Click(object sender, System.EventArgs e)
		{
			OpenReportFromDB();
		}

		private void menuItemDB_Repair_Click(object sender, System.EventArgs e)
		{
			// Repair is handled entirely by the reporter.
			this.m_EegReporter.DatabaseRepair();
		}

		private void menuItemDB_Reconnect_Click(object sender, System.EventArgs e)
		{
			DatabaseReconnect();
		}

		/// <summary>
		/// Uses the configured help path, falling back to the fixed file name in the assembly
		/// directory. A directory that starts with "file:" loses its first six characters ("file:"
		/// plus the backslash), so file:\C:\App gives C:\App\EEGReporter_3.0.chm.
		/// </summary>
		private void menuItemHelp_Contents_Click(object sender, System.EventArgs e)
		{
			string helpPath = m_EegReporter.Options.HelpPath;
			if(!File.Exists(helpPath))
			{
				// Try assembly start-up directory
				string filename = "EEGReporter_3.0.chm";
				string dir = EegAnalyzer.GetAssemblyDirectory();
				int pfx_idx = dir.IndexOf("file:");
				if( pfx_idx == 0 )
				{
					int pfx_len = "file:\\".Length;
					dir = dir.Remove(pfx_idx, pfx_len);
				}
				helpPath = Path.Combine(dir, filename);
				if(!File.Exists(helpPath))
				{
					string message = "Help file '" + helpPath + "' not found.\nPlease, copy file '" + filename
						+ "' to the EEG Reporter directory and try again.";
					MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			Help.ShowHelp(this, helpPath);
		}

		private void menuItemHelp_About_Click(object sender, System.EventArgs e)
		{
			m_EegReporter.ShowAbout(this);
		}

		private void menuItemHelp_Deactivate_Click(object sender, System.EventArgs e)
		{
			// The form closes only when deactivation succeeds.
			if(m_EegReporter.TrialManager.Deactivate())
				this.ParentForm.Close();
		}

		#endregion

		#region Template requests
		/// <summary>
		/// Overwrites the open report's editor values with the chosen template and records its path
		/// as the last one used.
		/// </summary>
		private void templatesControl_TemplateSelected(TreeNode selectedNode)
		{
			if (selectedNode != null)
			{
				EditorParams[] editorParams = (EditorParams[]) selectedNode.Tag;
				EegReport.TasksArray.UseTemplate(editorParams);
				TemplatesControl.LastUsedNodePathText = selectedNode.FullPath;
			}
		}

		private void templatesControl_FillTemplateSelected(TreeNode selectedNode)
		{
			// Stores the current editor values in the chosen node as its template; any node whose
			// text is "Default", wherever it sits in the tree, is never overwritten.
			if (selectedNode != null && selectedNode.Text != "Default")
			{
				selectedNode.Tag = this.EegReport.TasksArray.CreateTemplate();
			}
		}
		#endregion

	}
}
