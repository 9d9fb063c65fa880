/*
 * Hosts an EEG report editor as two stacked, fill-docked pages: a forms page holding the report
 * control and a report page holding the Word report control, chosen through a narrow tab strip
 * docked on the left. Switching pages brings one panel to the front, applies that page's own
 * stored location, size and minimum size, and hides or restores two menus. The Move and Resize
 * handlers write geometry back into the options for whichever page m_activePage names, so that
 * field must change before geometry is assigned. Closing runs a cancellable sequence that saves
 * templates, stops the report engine, releases the control, ends the application link and saves
 * options. Dropped files become imported reports, and a hidden Ctrl+mouse menu toggles the
 * generate button and the age reference date.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.IO;
using System.Xml.Serialization;

using WordReport;
using EegAnalyzersB.Interfaces;
using EegReporter_30;
using EEGReportControl.Controls;
using EEGReportControl;
using EEGReportControl.Services;
using EegAppLinks;

namespace EegReporter_30
{
	public class EegReportTabForm : PluginForm
	{
		/// <summary>
		/// Sits on the report page; the constructor hands it to the Word report engine only after
		/// the report control initializes.
		/// </summary>
		private WordReport.WbWordReportControl				wbWordReportControl;
		/// <summary>
		/// Sits on the forms page; the designer leaves its EegReporter null, and the constructor
		/// assigns the real one.
		/// </summary>
		private EEGReportControl.Controls.EegReportControl	m_eegReportControl;
		private System.Windows.Forms.ImageList				imageListMenu;
		private System.Windows.Forms.MainMenu				mainMenu;
		private System.Windows.Forms.MenuItem				menuItemEEG;
		private System.Windows.Forms.MenuItem				menuItem1;
		private System.Windows.Forms.MenuItem				menuItemEEG_Exit;
        private System.Windows.Forms.MenuItem menuItemWindow;
        private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Panel m_panelMultiPage;
		private System.Windows.Forms.Panel m_pageForms;
		private System.Windows.Forms.Panel m_pageReport;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Left tab strip whose Selected state the switch methods keep in step with m_activePage,
		/// and whose ReportEnabled follows the report control's enable and disable events.
		/// </summary>
		private EegReportTabControl m_EegReportTabControl;
        /// <summary>
        /// Shown only through a Ctrl+mouse press on the tab strip; its Popup handler finds items by
        /// position.
        /// </summary>
        private ContextMenu HiddenContextMenu;
        private MenuItem menuItem_GenerateButton;
        private MenuItem menuItem_GenerateButton_Show;
        private MenuItem menuItem_GenerateButton_Hide;
        private MenuItem menuItem_Age;
        private MenuItem menuItem_Age_ExamDate;
        private MenuItem menuItem_Age_ReportDate;
        private MenuItem menuItem_Exceptions;
        private MenuItem menuItem_Exceptions_User;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Lets NewWindow reach the report control before the form is shown.
        /// </summary>
        public EEGReportControl.Controls.EegReportControl EegReportControl
        {
            get { return m_eegReportControl; }
        }

        /// <summary>
        /// The Word engine is started and the exam handle set before Show, so both are in place
        /// before Load runs.
        /// </summary>
        public static void NewWindow( int examHWND, EEGReportControl.EegReporter eegReporter)
        {
		    EegReportTabForm eegReportForm = new EegReportTabForm( s_pluginFormDispatcher, eegReporter);
            eegReportForm.EegReportControl.EegReport.StartWordReportEngine( true);
            // menuItemEEG_New_Click passes 0 here.
            eegReportForm.ExamHWND = examHWND;
		    eegReportForm.Show();
        }

        /// <summary>
        /// Unknown is the starting value and makes the Move and Resize handlers ignore geometry
        /// changes until Load picks a page.
        /// </summary>
        private enum ActivePage
        {
            Forms,
            Report,
            Unknown
        }

        private ActivePage m_activePage = ActivePage.Unknown;

		public EegReportTabForm(PluginFormDispatcher pluginFormDispatcher, EEGReportControl.EegReporter eegReporter):
            base( pluginFormDispatcher)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Add the Window Menu
            AddWindowMenu( menuItemWindow);
            // Must follow InitializeComponent, which creates the control and sets this property to
            // null, and must precede Initialize.
            m_eegReportControl.EegReporter = eegReporter;
            // On failure the control is released and the Word control is never attached to the
            // engine.
            if ( !m_eegReportControl.Initialize())
            {
                m_eegReportControl.Release();
                return;
            }

			// Setup the WebBrowser Engine
			m_eegReportControl.EegReport.WordReportEngine.WbWordReportControl = wbWordReportControl;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EegReportTabForm));
            this.wbWordReportControl = new WordReport.WbWordReportControl();
            this.imageListMenu = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemEEG = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemEEG_Exit = new System.Windows.Forms.MenuItem();
            this.menuItemWindow = new System.Windows.Forms.MenuItem();
            this.m_panelMultiPage = new System.Windows.Forms.Panel();
            this.m_pageForms = new System.Windows.Forms.Panel();
            this.m_eegReportControl = new EEGReportControl.Controls.EegReportControl();
            this.m_pageReport = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_EegReportTabControl = new EegReportTabControl();
            this.HiddenContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem_GenerateButton = new System.Windows.Forms.MenuItem();
            this.menuItem_GenerateButton_Show = new System.Windows.Forms.MenuItem();
            this.menuItem_GenerateButton_Hide = new System.Windows.Forms.MenuItem();
            this.menuItem_Age = new System.Windows.Forms.MenuItem();
            this.menuItem_Age_ExamDate = new System.Windows.Forms.MenuItem();
            this.menuItem_Age_ReportDate = new System.Windows.Forms.MenuItem();
            this.menuItem_Exceptions = new System.Windows.Forms.MenuItem();
            this.menuItem_Exceptions_User = new System.Windows.Forms.MenuItem();
            this.m_panelMultiPage.SuspendLayout();
            this.m_pageForms.SuspendLayout();
            this.m_pageReport.SuspendLayout();
            this.SuspendLayout();
            // 
            // wbWordReportControl
            // 
            this.wbWordReportControl.BackColor = System.Drawing.SystemColors.Control;
            this.wbWordReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbWordReportControl.Location = new System.Drawing.Point(0, 0);
            this.wbWordReportControl.Name = "wbWordReportControl";
            this.wbWordReportControl.Size = new System.Drawing.Size(874, 645);
            this.wbWordReportControl.TabIndex = 0;
            this.wbWordReportControl.CloseReportClicked += new System.EventHandler(this.wbWordReportControl_CloseReportClicked);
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
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemEEG,
            this.menuItemWindow});
            // 
            // menuItemEEG
            // 
            this.menuItemEEG.Index = 0;
            this.menuItemEEG.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem1,
            this.menuItemEEG_Exit});
            this.menuItemEEG.Text = "EE&G Report";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "-";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "-";
            // 
            // menuItemEEG_Exit
            // 
            this.menuItemEEG_Exit.Index = 2;
            this.menuItemEEG_Exit.Text = "&Exit";
            this.menuItemEEG_Exit.Click += new System.EventHandler(this.menuItemEEG_Exit_Click);
            // 
            // menuItemWindow
            // 
            this.menuItemWindow.Index = 1;
            this.menuItemWindow.Text = "&Window";
            // 
            // m_panelMultiPage
            // 
            this.m_panelMultiPage.BackColor = System.Drawing.SystemColors.Control;
            this.m_panelMultiPage.Controls.Add(this.m_pageForms);
            this.m_panelMultiPage.Controls.Add(this.m_pageReport);
            this.m_panelMultiPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panelMultiPage.Location = new System.Drawing.Point(40, 0);
            this.m_panelMultiPage.Name = "m_panelMultiPage";
            this.m_panelMultiPage.Size = new System.Drawing.Size(874, 645);
            this.m_panelMultiPage.TabIndex = 1;
            // 
            // m_pageForms
            // 
            this.m_pageForms.Controls.Add(this.m_eegReportControl);
            this.m_pageForms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pageForms.Location = new System.Drawing.Point(0, 0);
            this.m_pageForms.Name = "m_pageForms";
            this.m_pageForms.Size = new System.Drawing.Size(874, 645);
            this.m_pageForms.TabIndex = 0;
            // 
            // m_eegReportControl
            // 
            this.m_eegReportControl.BackColor = System.Drawing.Color.Gainsboro;
            this.m_eegReportControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_eegReportControl.BackgroundImage")));
            this.m_eegReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_eegReportControl.EegReporter = null;
            this.m_eegReportControl.Location = new System.Drawing.Point(0, 0);
            this.m_eegReportControl.Name = "m_eegReportControl";
            this.m_eegReportControl.ReportPlugin = null;
            this.m_eegReportControl.Size = new System.Drawing.Size(874, 645);
            this.m_eegReportControl.TabIndex = 0;
            this.m_eegReportControl.CloseMenuItemClicked += new System.EventHandler(this.m_eegReportControl_CloseMenuItemClicked);
            this.m_eegReportControl.ShowReportClicked += new System.EventHandler(this.m_eegReportControl_ShowReportClicked);
            this.m_eegReportControl.ReportShowEnabled += new System.EventHandler(this.m_eegReportControl_ReportShowEnabled);
            this.m_eegReportControl.SwitchToFormsRequired += new System.EventHandler(this.m_eegReportControl_SwitchToFormsRequired);
            this.m_eegReportControl.ReportShowDisabled += new System.EventHandler(this.m_eegReportControl_ReportShowDisabled);
            // 
            // m_pageReport
            // 
            this.m_pageReport.Controls.Add(this.wbWordReportControl);
            this.m_pageReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pageReport.Location = new System.Drawing.Point(0, 0);
            this.m_pageReport.Name = "m_pageReport";
            this.m_pageReport.Size = new System.Drawing.Size(874, 645);
            this.m_pageReport.TabIndex = 1;
            // 
            // m_EegReportTabControl
            // 
            this.m_EegReportTabControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.m_EegReportTabControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_EegReportTabControl.BackgroundImage")));
            this.m_EegReportTabControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_EegReportTabControl.Location = new System.Drawing.Point(0, 0);
            this.m_EegReportTabControl.Name = "m_EegReportTabControl";
            this.m_EegReportTabControl.ReportEnabled = false;
            this.m_EegReportTabControl.Selected = EegReportTabControl.SelectedState.Forms;
            this.m_EegReportTabControl.Size = new System.Drawing.Size(40, 645);
            this.m_EegReportTabControl.TabIndex = 2;
            this.m_EegReportTabControl.ReportSelected += new System.EventHandler(this.m_EegReportTabControl_ReportSelected);
            this.m_EegReportTabControl.FormsSelected += new System.EventHandler(this.m_EegReportTabControl_FormsSelected);
            this.m_EegReportTabControl.CtrlAndMousePressed += new System.EventHandler(this.m_EegReportTabControl_CtrlAndMousePressed);
            // 
            // HiddenContextMenu
            // 
            this.HiddenContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_GenerateButton,
            this.menuItem_Age,
            this.menuItem_Exceptions});
            this.HiddenContextMenu.Popup += new System.EventHandler(this.HiddenContextMenu_Popup);
            // 
            // menuItem_GenerateButton
            // 
            this.menuItem_GenerateButton.Index = 0;
            this.menuItem_GenerateButton.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_GenerateButton_Show,
            this.menuItem_GenerateButton_Hide});
            this.menuItem_GenerateButton.Text = "Generate button";
            // 
            // menuItem_GenerateButton_Show
            // 
            this.menuItem_GenerateButton_Show.Index = 0;
            this.menuItem_GenerateButton_Show.Text = "Show";
            this.menuItem_GenerateButton_Show.Click += new System.EventHandler(this.menuItem_GenerateButton_Show_Click);
            // 
            // menuItem_GenerateButton_Hide
            // 
            this.menuItem_GenerateButton_Hide.Index = 1;
            this.menuItem_GenerateButton_Hide.Text = "Hide";
            this.menuItem_GenerateButton_Hide.Click += new System.EventHandler(this.menuItem_GenerateButton_Hide_Click);
            // 
            // menuItem_Age
            // 
            this.menuItem_Age.Index = 1;
            this.menuItem_Age.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_Age_ExamDate,
            this.menuItem_Age_ReportDate});
            this.menuItem_Age.Text = "Age";
            // 
            // menuItem_Age_ExamDate
            // 
            this.menuItem_Age_ExamDate.Index = 0;
            this.menuItem_Age_ExamDate.Text = "Exam date";
            this.menuItem_Age_ExamDate.Click += new System.EventHandler(this.menuItem_Age_ExamDate_Click);
            // 
            // menuItem_Age_ReportDate
            // 
            this.menuItem_Age_ReportDate.Index = 1;
            this.menuItem_Age_ReportDate.Text = "Report date";
            this.menuItem_Age_ReportDate.Click += new System.EventHandler(this.menuItem_Age_ReportDate_Click);
            // 
            // menuItem_Exceptions
            // 
            this.menuItem_Exceptions.Index = 2;
            this.menuItem_Exceptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_Exceptions_User});
            this.menuItem_Exceptions.Text = "Exceptions";
            // 
            // menuItem_Exceptions_User
            // 
            this.menuItem_Exceptions_User.Index = 0;
            this.menuItem_Exceptions_User.Text = "User exeption";
            this.menuItem_Exceptions_User.Click += new System.EventHandler(this.menuItem_Exception_User_Click);
            // 
            // EegReportTabForm
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.Lavender;
            this.ClientSize = new System.Drawing.Size(914, 645);
            this.Controls.Add(this.m_panelMultiPage);
            this.Controls.Add(this.m_EegReportTabControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(1600, 1200);
            this.Menu = this.mainMenu;
            this.Name = "EegReportTabForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "EEG Reporter";
            this.Load += new System.EventHandler(this.EegReportForm_Load);
            this.DragLeave += new System.EventHandler(this.EegReportTabForm_DragLeave);
            this.Closed += new System.EventHandler(this.EegReportForm_Closed);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.EegReportTabForm_DragDrop);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EegReportForm_Closing);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.EegReportTabForm_DragEnter);
            this.Move += new System.EventHandler(this.EegReportTabForm_Move);
            this.Resize += new System.EventHandler(this.EegReportTabForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.EegReportForm_MouseMove);
            this.m_panelMultiPage.ResumeLayout(false);
            this.m_pageForms.ResumeLayout(false);
            this.m_pageReport.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Runs from Load after m_activePage becomes Forms, so the Location and Size set here go
		/// through the Move and Resize handlers back into the Forms options. Load runs before the
		/// first display, so CenterScreen still takes effect. MinimumSize comes from the Forms
		/// options on both branches.
		/// </summary>
		public void RestoreSizeAndLocation()
		{
			// A stored size with both sides above 0 means a saved layout exists; otherwise the
			// window is centred at the preferred size.
			if ( EegReportControl.EegReporter.Options.FormsSize.Width > 0 && EegReportControl.EegReporter.Options.FormsSize.Height > 0)
			{
				StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				Location = EegReportControl.EegReporter.Options.FormsLocation;
				Size = EegReportControl.EegReporter.Options.FormsSize;
			}
			else
			{
				Size = EegReportControl.EegReporter.Options.FormsPreferedSize;
				StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			}
			MinimumSize = EegReportControl.EegReporter.Options.FormsMinimumSize;
		}

		/// <summary>
		/// Used by both the report control's show button and the tab strip, so every switch from
		/// this form uses the Word engine type.
		/// </summary>
		private void SwitchToWordReport()
		{
			SwitchToReport( EEGReportControl.Controls.EegReport.ReportEngineType.MSWord);
		}

		/// <summary>
		/// Same as SwitchToWordReport but with the Html engine type.
		/// </summary>
		private void SwitchToHtmlReport()
		{
			SwitchToReport( EEGReportControl.Controls.EegReport.ReportEngineType.Html);
		}

		/// <summary>
		/// reportType is used only at the end, by ShowReport, after geometry and menus are set.
		/// </summary>
		private void SwitchToReport( EEGReportControl.Controls.EegReport.ReportEngineType reportType)
		{
			// Choosing the page that is already showing does not reapply geometry or reshow the
			// report.
			if ( m_activePage == ActivePage.Report)
				// Nothing to do (report was allready selected)
				return;

			// Keeps the tab strip in step when the switch comes from the report control rather
			// than from the tab strip itself.
			m_EegReportTabControl.Selected = EegReportTabControl.SelectedState.Report;
			// Must change before Location and Size below, so the Move and Resize handlers save
			// them as Report geometry rather than Forms.
			m_activePage = ActivePage.Report;
			Location = EegReportControl.EegReporter.Options.ReportLocation;
			// Both sides must exceed 1, or the preferred size is used; for example a stored 0 x
			// 600 falls back.
			if ( EegReportControl.EegReporter.Options.ReportSize.Height > 1 && EegReportControl.EegReporter.Options.ReportSize.Width > 1)
				Size = EegReportControl.EegReporter.Options.ReportSize;
			else
				Size = EegReportControl.EegReporter.Options.ReportPreferedSize;
			// Set after Size; if the minimum is larger than the current size, WinForms enlarges
			// the form, and the Resize handler then stores the enlarged size as ReportSize.
			MinimumSize = EegReportControl.EegReporter.Options.ReportMinimumSize;

			// These menus stay hidden while the report page shows and come back in SwitchToForms.
			EEGServicesUtil.GetMenu( Menu, "&View").Visible = false;
            EEGServicesUtil.GetMenu( Menu, "&Data Base").Visible = false;

            // Both pages fill the same parent panel, so z-order alone decides which one is
            // visible.
            m_pageReport.BringToFront();
			// Called after the report page is in front, so the report appears on the visible page.
			m_eegReportControl.EegReport.ShowReport( reportType);
		}

		/// <summary>
		/// Mirrors SwitchToReport in reverse: the tab state first, manual edits next, then page,
		/// geometry, z-order and menus.
		/// </summary>
		private void SwitchToForms()
		{
			if ( m_activePage == ActivePage.Forms)
				// Nothing to do (forms was allready selected)
				return;

			// Set on the form and reset at the end, covering the time AcceptManualChanges takes.
			Cursor = Cursors.WaitCursor;
			m_EegReportTabControl.Selected = EegReportTabControl.SelectedState.Forms;
            // Manual edits are taken from the report, and the compare file is updated only when
            // that succeeds.
            if ( m_eegReportControl.EegReport.AcceptManualChanges())
    			m_eegReportControl.EegReport.WordReportEngine.UpdateCompareFile();
			// Set before restoring geometry so the Move and Resize handlers write Forms options,
			// not Report ones.
			m_activePage = ActivePage.Forms;
			Location = EegReportControl.EegReporter.Options.FormsLocation;
			// Not checked like ReportSize; relies on Load having already recorded a Forms size.
			Size = EegReportControl.EegReporter.Options.FormsSize;
			MinimumSize = EegReportControl.EegReporter.Options.FormsMinimumSize;

			m_pageForms.BringToFront();

			EEGServicesUtil.GetMenu( Menu, "&View").Visible = true;
            EEGServicesUtil.GetMenu( Menu, "&Data Base").Visible = true;
			Cursor = Cursors.Default;
		}

        /// <summary>
        /// If a report plugin is attached and loading from the client fails, Close is called, but
        /// the page and geometry steps below still run.
        /// </summary>
        private void EegReportForm_Load(object sender, System.EventArgs e)
        {
            if ( m_eegReportControl.ReportPlugin != null && !m_eegReportControl.LoadReportFromClient())
                Close();

			// Set before RestoreSizeAndLocation so the Move and Resize it triggers are recorded as
			// Forms geometry; on first run this stores the preferred size as FormsSize.
			m_activePage = ActivePage.Forms;
            RestoreSizeAndLocation();
        }

        /// <summary>
        /// Order matters: an attached EEG application or a declined archive warning cancels before
        /// anything is saved. Templates are saved before the engine stops, so a failed stop still
        /// keeps them. Release follows only a successful stop, and the log closes last.
        /// </summary>
        private void EegReportForm_Closing( object sender, CancelEventArgs e)
		{
            // A non-null name means an EEG application is still attached, so the close is refused.
            string attachedEegAppLinkName = EegReportControl.EegReporter.Options.EegAppLinks.AttachedEegAppLinkName;
            if ( attachedEegAppLinkName != null)
            {
                MessageBox.Show( "Can't close EEG Reporter while it's being used by " + attachedEegAppLinkName + " EEG application.", "EEG Reporter");
                e.Cancel = true;
                return;
            }

            // A false result from the warning cancels the close before anything is written.
            if ( !EegReportControl.ShowNonArchivedWarning( false))
            {
                e.Cancel = true;
                return;
            }

            // Templates go into the application data directory under the default file name, on
            // each close attempt that gets this far.
            string dataDirectory = EegAnalyzersB.EegAnalyzer.GetApplicationDataDirectory();
            string filename = Path.Combine( dataDirectory, TemplatesControl.DefaultFileName);
            EegReportControl.TemplatesControl.SaveToFile( filename);

            // If the Word engine will not stop, closing is cancelled and the window stays usable.
            // Its first stop closes this form again, which runs this handler anew; where a nested
            // close raises no closing events (Mono), the report is still here and a second stop
            // finishes the engine.
            if ( !EegReportControl.StopWordReportEngine() &&
                ( EegReportControl.EegReport == null || !EegReportControl.StopWordReportEngine()))
            {
                e.Cancel = true;
            return;
            }

			// Reached only after the engine has stopped.
			EegReportControl.Release();

            // May be null when no application link is current; otherwise that link is terminated
            // before the options are saved.
            EegAppLink eegAppLink = EegReportControl.EegReporter.Options.EegAppLinks.CurrentEegAppLink;
            if ( eegAppLink != null)
                eegAppLink.Terminate();

			// Save options
			EegReportControl.EegReporter.Options.Save();
			// Last step, after Save, so the closing sequence can still log until here.
			EegReportControl.EegReporter.Options.CloseLog();
		}

		private void m_wordReportEngine_LoadCompletedEvent()
		{
		}

		/// <summary>
		/// Opens another window that shares this window's EegReporter, with no exam handle.
		/// </summary>
		private void menuItemEEG_New_Click(object sender, System.EventArgs e)
		{
            Cursor.Current = Cursors.WaitCursor;
            NewWindow( 0, m_eegReportControl.EegReporter);
            Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Puts back the default cursor, in case a wait cursor was still set when the form closed.
		/// </summary>
		private void EegReportForm_Closed(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.Default;
		}
		private void EegReportForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any mouse move over the form's own surface clears TopMost.
			TopMost = false;
		}

		/// <summary>
		/// The report control's show request always picks the Word engine.
		/// </summary>
		private void m_eegReportControl_ShowReportClicked(object sender, System.EventArgs e)
		{
			SwitchToWordReport();
		}

		/// <summary>
		/// Closing the report view returns to the forms page, where manual report edits are
		/// accepted.
		/// </summary>
		private void wbWordReportControl_CloseReportClicked(object sender, System.EventArgs e)
		{
			SwitchToForms();
		}

		private void m_eegReportControl_CloseMenuItemClicked(object sender, System.EventArgs e)
		{
			// The window closes only if other forms are open; the last one goes back to the
			// startup screen.
			if ( NumberOfForms > 1)
				Close();
		  else
		    m_eegReportControl.ShowStartupScreen( e == null);
		}

		private void m_EegReportTabControl_FormsSelected(object sender, System.EventArgs e)
		{
			SwitchToForms();
		}

		private void m_EegReportTabControl_ReportSelected(object sender, System.EventArgs e)
		{
			SwitchToWordReport();
		}

		private void menuItemEEG_Exit_Click( object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The tab strip's Report tab follows the report control: enabled here, disabled by the
		/// handler below.
		/// </summary>
		private void m_eegReportControl_ReportShowEnabled(object sender, System.EventArgs e)
		{
			m_EegReportTabControl.ReportEnabled = true;
		}

		private void m_eegReportControl_ReportShowDisabled(object sender, System.EventArgs e)
		{
			m_EegReportTabControl.ReportEnabled = false;
		}

		private void m_EegReportTabControl_CtrlAndMousePressed(object sender, System.EventArgs e)
		{
			// Assumes the tab control raises this event with MouseEventArgs; anything else throws
			// InvalidCastException.
			MouseEventArgs mouseArguments = (MouseEventArgs)e;
			// The strip is docked left at 0,0, so a point in its client area is the same point in
			// the form's client area; a press at strip (10, 200) opens the menu at form (10, 200).
			HiddenContextMenu.Show( this, new Point( mouseArguments.X, mouseArguments.Y));
		}

		/// <summary>
		/// Changes both the live Word control and the option, so the choice still holds after the
		/// options are saved on close.
		/// </summary>
		private void menuItem_GenerateButton_Show_Click(object sender, System.EventArgs e)
		{
			EegReportControl.EegReport.WordReportEngine.WbWordReportControl.SetGenerateButton( true);
			EegReportControl.EegReporter.Options.ShowGenerateButton = true;
		}

		private void menuItem_GenerateButton_Hide_Click(object sender, System.EventArgs e)
		{
			EegReportControl.EegReport.WordReportEngine.WbWordReportControl.SetGenerateButton( false);
			EegReportControl.EegReporter.Options.ShowGenerateButton = false;
		}

		/// <summary>
		/// Sets the age reference to the exam date; the Popup handler reads this option to place
		/// the check mark.
		/// </summary>
		private void menuItem_Age_ExamDate_Click(object sender, System.EventArgs e)
		{
			EegReportControl.EegReporter.Options.AgeTo = TAgeTo.Exam;
		}

		private void menuItem_Age_ReportDate_Click(object sender, System.EventArgs e)
		{
			EegReportControl.EegReporter.Options.AgeTo = TAgeTo.Report;
		}

		/// <summary>
		/// Check marks are rebuilt from the options each time the menu opens, so they match values
		/// changed elsewhere.
		/// </summary>
		private void HiddenContextMenu_Popup(object sender, System.EventArgs e)
		{
			// Age
			if ( EegReportControl.EegReporter.Options.AgeTo == TAgeTo.Report)
			{
				// Items are found by position: index 0 is "Generate button" and index 1 is "Age",
				// each with Show/Exam first; reordering the designer menus breaks this.
				HiddenContextMenu.MenuItems[1].MenuItems[0].Checked = false;
				HiddenContextMenu.MenuItems[1].MenuItems[1].Checked = true;
			}
			else
			{
				HiddenContextMenu.MenuItems[1].MenuItems[0].Checked = true;
				HiddenContextMenu.MenuItems[1].MenuItems[1].Checked = false;
			}

			// Generate button
			if ( EegReportControl.EegReporter.Options.ShowGenerateButton)
			{
				// Index 0 is the Generate button submenu, with Show first and Hide second.
				HiddenContextMenu.MenuItems[0].MenuItems[0].Checked = true;
				HiddenContextMenu.MenuItems[0].MenuItems[1].Checked = false;
			}
			else
			{
				HiddenContextMenu.MenuItems[0].MenuItems[0].Checked = false;
				HiddenContextMenu.MenuItems[0].MenuItems[1].Checked = true;
			}
		}

		private void EegReportTabForm_Move(object sender, System.EventArgs e)
		{
			// Stays Unknown until Load, so moves and resizes made by designer setup are not
			// written into the saved options.
			if ( m_activePage == ActivePage.Unknown)
				// Program still initialising...
				return;

			// When synced, a move on either page becomes the stored location for both.
			if ( EegReportControl.EegReporter.Options.SyncFormsReportLocations)
			{
				// Both are overwritten, so the next switch in either direction opens at this
				// position.
				EegReportControl.EegReporter.Options.FormsLocation = Location;
				EegReportControl.EegReporter.Options.ReportLocation = Location;
			}
			else
			{
				if ( m_activePage == ActivePage.Forms)
					EegReportControl.EegReporter.Options.FormsLocation = Location;
				else
					EegReportControl.EegReporter.Options.ReportLocation = Location;
			}
		}

		/// <summary>
		/// Unlike location, size has no sync option: each page keeps its own size.
		/// </summary>
		private void EegReportTabForm_Resize(object sender, System.EventArgs e)
		{
			if ( m_activePage == ActivePage.Unknown)
				// Program still initialising...
				return;

			if ( m_activePage == ActivePage.Forms)
				EegReportControl.EegReporter.Options.FormsSize = Size;
			else
				EegReportControl.EegReporter.Options.ReportSize = Size;
		}

		/// <summary>
		/// The report control can ask for the forms page itself; the guard in SwitchToForms makes a
		/// repeat request do nothing.
		/// </summary>
		private void m_eegReportControl_SwitchToFormsRequired(object sender, System.EventArgs e)
		{
			SwitchToForms();
		}
		
		private void menuItem_Exception_User_Click(object sender, System.EventArgs e)
		{
			// Throws on purpose from the hidden menu; nothing here catches it.
			throw new Exception("User exception");
		}

		/// <summary>
		/// Only the first dropped file is imported; any further paths are ignored.
		/// </summary>
		private void EegReportTabForm_DragDrop(object sender, DragEventArgs e)
		{
			string [] filePath = (string[])e.Data.GetData( DataFormats.FileDrop);

			// GetData returns null when the drop has no file list, and that case goes to the URL
			// path.
			if ( filePath == null || filePath.Length == 0)    // If not a file...
			{
				string url = GetURLFromDragEventArgs( e); // get URL
				if ( url == null)
					return;

				filePath = new string[] { url};
				return;
			}

			// Set the current directory to be the received directory
			string curDir = Path.GetDirectoryName(filePath[0]);
			// This changes the current directory for the whole process, not only this window.
			Environment.CurrentDirectory = curDir;

			// Create a new document
			EegReportControl.CreateImportedReport( filePath[0]);
		}

		/// <summary>
		/// Tries a plain string first, keeping only the text before the first backslash, so
		/// "abc\def" becomes "abc". If that gives null or an empty string, it reads the
		/// UniformResourceLocator stream instead.
		/// </summary>
		public static string GetURLFromDragEventArgs( System.Windows.Forms.DragEventArgs e)
		{
			string url = e.Data.GetData( typeof( System.String)) as String;

			if( ( url != null) && ( url != ""))
			{
				string [] urlParts = url.Split( new char[] { '\\'});
				if ( urlParts.Length > 1)
				{
					// Take only what is left of the first backslash.
					url = urlParts[0];
				}
			}

			if( ( url != null) && ( url != ""))
			{
				return url;
			}

			try
			{
				Stream stream = (Stream)e.Data.GetData( "UniformResourceLocator");
				// At most 512 bytes are read from the stream, so a longer URL comes back cut off
				// at 512 characters.
				byte[] bytes = new byte[ 512];
				stream.Read( bytes, 0, 512);
				stream.Close();
				System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
				url = encoding.GetString( bytes);
				// Removes the zero bytes that fill the unused end of the buffer.
				url = url.Trim( new char[] { ( char)0});
			}
			catch ( Exception exception)
			{
				// After the message, the method returns whatever the string step left, which is
				// null or empty.
				MessageBox.Show( exception.ToString());
			}
	
			return url;
		}

		private void EegReportTabForm_DragEnter(object sender, DragEventArgs e)
		{
			// Tested before FileDrop so link drags get the Link effect even if they also carry
			// files.
			if( e.Data.GetData( "UniformResourceLocator", true) != null)
			{
				e.Effect = DragDropEffects.Link;
				return;
			}
	 
			if( e.Data.GetDataPresent( DataFormats.FileDrop))
			{
				// Plain file drops get All; any other data gets None and is refused.
				e.Effect = DragDropEffects.All;
				return;
			}
 
		  e.Effect = DragDropEffects.None;
		}

		private void EegReportTabForm_DragLeave(object sender, System.EventArgs e)
		{
		
		}
	}
}
