/*
 * Hosts the EEG report control in a fixed-size top-level window and forwards almost every menu
 * command and public call to that control or to its EegReporter. The constructor wires the
 * reporter and plugin into the control and registers the form with the dispatcher, then
 * initializes the control. If that step fails, it releases the control and returns early, which
 * leaves FormLoaded false. On Load the control is asked for the plugin's report, and the window
 * closes if that fails. Closing can be cancelled by two checks on the control, and Closed shuts
 * the reporter down only when no Plugin object was assigned. Owner-drawn menu items choose an
 * image from imageListMenu by their menu index and share one drawing routine and one measuring
 * routine.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Resources;

using System.IO;

using EEGReportControl;

using EegAnalyzers;
using EegAnalyzers.Interfaces;

namespace EEGReporter_2x
{
  /// <summary>
  /// Summary description for EegReportForm.
  /// </summary>
  public class EegReportForm : System.Windows.Forms.Form
  {
    private const string c_tblArchive   = "tblArchive";

    /// <summary>
    /// Horizontal space set aside for the icon. MeasureItem adds it to the text width, and the
    /// drawing code places text after it. It matches the 20x20 ImageSize of imageListMenu.
    /// </summary>
    private const int c_Bitmap_Width = 20;
    /// <summary>
    /// Every owner-drawn item is measured to exactly this height, whatever the text height.
    /// </summary>
    private const int c_Bitmap_Height = 20;

    private System.Windows.Forms.MainMenu mainMenu;

    private System.Windows.Forms.MenuItem menuItemEEG;
    private System.Windows.Forms.MenuItem menuItemEEG_New;
    private System.Windows.Forms.MenuItem menuItemEEG_Load;
    private System.Windows.Forms.MenuItem menuItemEEG_Last;
    private System.Windows.Forms.MenuItem menuItemEEG_Import;
    private System.Windows.Forms.MenuItem menuItemEEG_Delete;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItemEEG_Exit;

    private System.Windows.Forms.MenuItem menuItemDatabase;
    private System.Windows.Forms.MenuItem menuItemDatabase_Select;
    private System.Windows.Forms.MenuItem menuItemDatabase_Replica;
    private System.Windows.Forms.MenuItem menuItemDatabase_Synchronize;
    private System.Windows.Forms.MenuItem menuItemDatabase_PartialReplica;
    private System.Windows.Forms.MenuItem menuItemDatabase_FullReplica;
    private System.Windows.Forms.MenuItem menuItemDatabase_Search;
    private System.Windows.Forms.MenuItem menuItemDatabase_Repair;
    private System.Windows.Forms.MenuItem menuItemDatabase_Reconnect;
    
    private System.Windows.Forms.MenuItem menuItemWindow;

    private System.Windows.Forms.MenuItem menuItemHelp;
    private System.Windows.Forms.MenuItem menuItemHelp_Contents;
    private System.Windows.Forms.MenuItem menuItemHelp_About;

    private EEGControls.EegReportControl m_EegReportControl;
    private System.Windows.Forms.ImageList imageListMenu;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Becomes true only as the constructor's last step, after the control initialized
    /// successfully. FormLoaded exposes it so the creator can tell whether the constructor returned
    /// early.
    /// </summary>
    private bool m_bFormLoaded = false;
    private EegReportDispatcher m_EegReportDispatcher = null;
    /// <summary>
    /// Assigned from outside through Plugin. EegReportForm_Closed reads it to decide whether this
    /// form or the plugin shuts the reporter down.
    /// </summary>
    private object m_Plugin = null;

    public EEGControls.EegReportControl EegReportControl
    {
      get { return m_EegReportControl; }
    }

    /// <summary>
    /// The reporter and plugin must be on the control before Initialize runs, because they are
    /// assigned first. A null reportPlugin keeps the New and Last menu entries.
    /// </summary>
    public EegReportForm(IFenrelinReporter reportPlugin, EegReportDispatcher eegReportDispatcher, EegReporter eegReporter)
    {
      //
      // Required for Windows Form Designer support
      InitializeComponent();
      
      m_EegReportControl.EegReporter = eegReporter;
      m_EegReportControl.ReportPlugin = reportPlugin;
      m_EegReportDispatcher = eegReportDispatcher;
      // Registration with the dispatcher comes before initialization, so it happens whether
      // Initialize succeeds or not.
      m_EegReportDispatcher.AddTopLevelForm(this);
      
      //
      // Initialize the report control
      //
      bool bRet = m_EegReportControl.Initialize();
      // On failure the constructor stops here. The Window menu is not handed to the dispatcher,
      // the toolbar is not disabled and m_bFormLoaded stays false.
      if (!bRet)
      {
        m_EegReportControl.Release();
        return;
      }

      // The dispatcher receives the empty Window menu item to manage.
      m_EegReportDispatcher.AddWindowMenu(this.menuItemWindow);
      //
      // Disable the toolbar, the report menu until the Window gets the active one
      //
      EnableToolbarAndReportMenu(false, false);

      // With a plugin present, New and Last are both disabled and hidden. The report then arrives
      // through LoadReportFromPlugin in EegReportForm_Load.
      if (reportPlugin != null)
      {
        this.menuItemEEG_New.Enabled = false;
        this.menuItemEEG_New.Visible = false;
        this.menuItemEEG_Last.Enabled = false;
        this.menuItemEEG_Last.Visible = false;
      }

      m_bFormLoaded = true;

    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EegReportForm));
      this.m_EegReportControl = new EEGControls.EegReportControl();
      this.mainMenu = new System.Windows.Forms.MainMenu();
      this.menuItemEEG = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_New = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_Load = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_Last = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_Import = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_Delete = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItemEEG_Exit = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_Select = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_Replica = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_Synchronize = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_PartialReplica = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_FullReplica = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_Search = new System.Windows.Forms.MenuItem();
      this.menuItemDatabase_Repair = new System.Windows.Forms.MenuItem();
      this.menuItemWindow = new System.Windows.Forms.MenuItem();
      this.menuItemHelp = new System.Windows.Forms.MenuItem();
      this.menuItemHelp_Contents = new System.Windows.Forms.MenuItem();
      this.menuItemHelp_About = new System.Windows.Forms.MenuItem();
      this.imageListMenu = new System.Windows.Forms.ImageList(this.components);
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
      this.menuItemDatabase_Reconnect = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // m_EegReportControl
      // 
      this.m_EegReportControl.EegReporter = null;
      this.m_EegReportControl.Location = new System.Drawing.Point(0, 0);
      this.m_EegReportControl.Name = "m_EegReportControl";
      this.m_EegReportControl.ReportPlugin = null;
      this.m_EegReportControl.ReportReferringPhysicians = null;
      this.m_EegReportControl.Size = new System.Drawing.Size(688, 592);
      this.m_EegReportControl.TabIndex = 0;
      this.m_EegReportControl.TransactionEEG = null;
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItemEEG,
                                                                              this.menuItemDatabase,
                                                                              this.menuItemWindow,
                                                                              this.menuItemHelp});
      // 
      // menuItemEEG
      // 
      this.menuItemEEG.Index = 0;
      this.menuItemEEG.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                this.menuItemEEG_New,
                                                                                this.menuItemEEG_Load,
                                                                                this.menuItemEEG_Last,
                                                                                this.menuItemEEG_Import,
                                                                                this.menuItemEEG_Delete,
                                                                                this.menuItem1,
                                                                                this.menuItemEEG_Exit});
      this.menuItemEEG.Text = "EE&G";
      // 
      // menuItemEEG_New
      // 
      this.menuItemEEG_New.Index = 0;
      this.menuItemEEG_New.OwnerDraw = true;
      this.menuItemEEG_New.Text = "&New EEG Report";
      this.menuItemEEG_New.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_New.Click += new System.EventHandler(this.menuItemEEG_New_Click);
      this.menuItemEEG_New.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemEEG_Load
      // 
      this.menuItemEEG_Load.Index = 1;
      this.menuItemEEG_Load.OwnerDraw = true;
      this.menuItemEEG_Load.Text = "&Load EEG Report";
      this.menuItemEEG_Load.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_Load.Click += new System.EventHandler(this.menuItemEEG_Load_Click);
      this.menuItemEEG_Load.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemEEG_Last
      // 
      this.menuItemEEG_Last.Index = 2;
      this.menuItemEEG_Last.OwnerDraw = true;
      this.menuItemEEG_Last.Text = "La&st EEG Report";
      this.menuItemEEG_Last.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_Last.Click += new System.EventHandler(this.menuItemEEG_Last_Click);
      this.menuItemEEG_Last.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemEEG_Import
      // 
      this.menuItemEEG_Import.Index = 3;
      this.menuItemEEG_Import.OwnerDraw = true;
      this.menuItemEEG_Import.Text = "&Import from EEG";
      this.menuItemEEG_Import.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_Import.Click += new System.EventHandler(this.menuItemEEG_Import_Click);
      this.menuItemEEG_Import.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemEEG_Delete
      // 
      this.menuItemEEG_Delete.Index = 4;
      this.menuItemEEG_Delete.OwnerDraw = true;
      this.menuItemEEG_Delete.Text = "&Delete EEG Report";
      this.menuItemEEG_Delete.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_Delete.Click += new System.EventHandler(this.menuItemEEG_Delete_Click);
      this.menuItemEEG_Delete.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 5;
      this.menuItem1.Text = "-";
      // 
      // menuItemEEG_Exit
      // 
      this.menuItemEEG_Exit.Index = 6;
      this.menuItemEEG_Exit.OwnerDraw = true;
      this.menuItemEEG_Exit.Text = "&Exit";
      this.menuItemEEG_Exit.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemEEG_DrawItem);
      this.menuItemEEG_Exit.Click += new System.EventHandler(this.menuItemEEG_Exit_Click);
      this.menuItemEEG_Exit.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemDatabase
      // 
      this.menuItemDatabase.Index = 1;
      this.menuItemDatabase.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemDatabase_Select,
                                                                                      this.menuItemDatabase_Replica,
                                                                                      this.menuItemDatabase_Search,
                                                                                      this.menuItemDatabase_Repair,
                                                                                      this.menuItemDatabase_Reconnect});
      this.menuItemDatabase.Text = "&Data Base";
      // 
      // menuItemDatabase_Select
      // 
      this.menuItemDatabase_Select.Index = 0;
      this.menuItemDatabase_Select.Text = "&Select...";
      this.menuItemDatabase_Select.Click += new System.EventHandler(this.menuItemDatabase_Select_Click);
      // 
      // menuItemDatabase_Replica
      // 
      this.menuItemDatabase_Replica.Index = 1;
      this.menuItemDatabase_Replica.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                              this.menuItemDatabase_Synchronize,
                                                                                              this.menuItemDatabase_PartialReplica,
                                                                                              this.menuItemDatabase_FullReplica});
      this.menuItemDatabase_Replica.Text = "&Replica";
      // 
      // menuItemDatabase_Synchronize
      // 
      this.menuItemDatabase_Synchronize.Index = 0;
      this.menuItemDatabase_Synchronize.Text = "&Synchronize...";
      this.menuItemDatabase_Synchronize.Click += new System.EventHandler(this.menuItemDatabase_Synchronize_Click);
      // 
      // menuItemDatabase_PartialReplica
      // 
      this.menuItemDatabase_PartialReplica.Index = 1;
      this.menuItemDatabase_PartialReplica.Text = "&Partial replica...";
      this.menuItemDatabase_PartialReplica.Click += new System.EventHandler(this.menuItemDatabase_PartialReplica_Click);
      // 
      // menuItemDatabase_FullReplica
      // 
      this.menuItemDatabase_FullReplica.Index = 2;
      this.menuItemDatabase_FullReplica.Text = "&Full replica...";
      this.menuItemDatabase_FullReplica.Click += new System.EventHandler(this.menuItemDatabase_FullReplica_Click);
      // 
      // menuItemDatabase_Search
      // 
      this.menuItemDatabase_Search.Index = 2;
      this.menuItemDatabase_Search.Text = "Se&arch...";
      this.menuItemDatabase_Search.Click += new System.EventHandler(this.menuItemDatabase_Search_Click);
      // 
      // menuItemDatabase_Repair
      // 
      this.menuItemDatabase_Repair.Index = 3;
      this.menuItemDatabase_Repair.Text = "Re&pair";
      this.menuItemDatabase_Repair.Click += new System.EventHandler(this.menuItemDatabase_Repair_Click);
      // 
      // menuItemWindow
      // 
      this.menuItemWindow.Index = 2;
      this.menuItemWindow.Text = "&Window";
      // 
      // menuItemHelp
      // 
      this.menuItemHelp.Index = 3;
      this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                  this.menuItemHelp_Contents,
                                                                                  this.menuItemHelp_About});
      this.menuItemHelp.Text = "&Help";
      // 
      // menuItemHelp_Contents
      // 
      this.menuItemHelp_Contents.Index = 0;
      this.menuItemHelp_Contents.OwnerDraw = true;
      this.menuItemHelp_Contents.Text = "&Contents...";
      this.menuItemHelp_Contents.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemHelp_DrawItem);
      this.menuItemHelp_Contents.Click += new System.EventHandler(this.menuItemHelp_Contents_Click);
      this.menuItemHelp_Contents.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // menuItemHelp_About
      // 
      this.menuItemHelp_About.Index = 1;
      this.menuItemHelp_About.OwnerDraw = true;
      this.menuItemHelp_About.Text = "&About";
      this.menuItemHelp_About.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItemHelp_DrawItem);
      this.menuItemHelp_About.Click += new System.EventHandler(this.menuItemHelp_About_Click);
      this.menuItemHelp_About.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.MeasureItem);
      // 
      // imageListMenu
      // 
      this.imageListMenu.ImageSize = new System.Drawing.Size(20, 20);
      this.imageListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMenu.ImageStream")));
      this.imageListMenu.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.DefaultExt = "mdb";
      this.openFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
      this.openFileDialog1.Title = "Browse to the database replica";
      // 
      // saveFileDialog1
      // 
      this.saveFileDialog1.DefaultExt = "mdb";
      this.saveFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
      this.saveFileDialog1.Title = "Create path for database replica";
      // 
      // menuItemDatabase_Reconnect
      // 
      this.menuItemDatabase_Reconnect.Index = 4;
      this.menuItemDatabase_Reconnect.Text = "Re&connect";
      this.menuItemDatabase_Reconnect.Click += new System.EventHandler(this.menuItemDatabase_Reconnect_Click);
      // 
      // EegReportForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(690, 594);
      this.Controls.Add(this.m_EegReportControl);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Menu = this.mainMenu;
      this.Name = "EegReportForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "EEG Reporter";
      this.Closing += new CancelEventHandler(EegReportForm_Closing);
      this.Load += new System.EventHandler(this.EegReportForm_Load);
      this.Closed += new System.EventHandler(this.EegReportForm_Closed);
      this.Activated += new System.EventHandler(this.EegReportForm_Activated);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Read-only view of m_bFormLoaded. It is false if Initialize failed in the constructor.
    /// </summary>
    public bool FormLoaded
    {
      get { return m_bFormLoaded; }
    }

    public void ExitForm()
    {
      this.Close();
    }

    #region Comandline and toolbar

    public void setPaths(
                        string args
                        )
    {
    }

    /// <summary>
    /// Passes both flags to the control unchanged. The constructor calls it with (false, false) so
    /// the toolbar and report menu start off.
    /// </summary>
    public void EnableToolbarAndReportMenu(
                                          bool enable,
                                          bool enableReportShow
                                          )
    {
      m_EegReportControl.EnableToolbarAndReportMenu(enable,enableReportShow);
    }

    #endregion

    #region Public interface
    /// <summary>
    /// Plain get/set over m_Plugin. Whether it is null when the form closes decides who calls
    /// EegReporter.ShutDown.
    /// </summary>
    public object Plugin
    {
      set { m_Plugin = value; }
      get { return m_Plugin;  }
    }

    /// <summary>
    /// Create the field "Diagnosis ID".
    /// </summary>
    /// <param name="reportWordDocument">Created report Word document.</param>
    /// <param name="bInsertPB">true: insert a PB before the start of the table.</param>
    /// <param name="eegReport">The displayed EEG report.</param>
    public void RefreshWordReportID(
                                    WordReport.ReportWordDocument reportWordDocument,
                                    bool bInsertPB,
                                    EegReport eegReport,
                                    TDataSet dataSetType
                                    )
    {
      // This and the other two Refresh methods pass all four arguments straight through to the
      // matching control method and add no logic of their own.
      m_EegReportControl.RefreshWordReportID(reportWordDocument, bInsertPB, eegReport, dataSetType);
    }

    /// <summary>
    /// Create the table containing the derivative and the automatic montages.
    /// </summary>
    /// <param name="reportWordDocument">Created report Word document.</param>
    /// <param name="bInsertPB">true: insert a PB before the start of the table.</param>
    /// <param name="eegReport">The displayed EEG report.</param>
    public void RefreshWordReportDerivatives(
                                    WordReport.ReportWordDocument reportWordDocument,
                                    bool bInsertPB,
                                    EegReport eegReport,
                                    TDataSet dataSetType
                                    )
    {
      m_EegReportControl.RefreshWordReportDerivatives(reportWordDocument, bInsertPB, eegReport, dataSetType);
    }

    /// <summary>
    /// Create the signatures.
    /// </summary>
    /// <param name="reportWordDocument">Created report Word document.</param>
    /// <param name="bInsertPB">true: insert a PB before the start of the table.</param>
    /// <param name="eegReport">The displayed EEG report.</param>
    public void RefreshWordReportReaders(
                                    WordReport.ReportWordDocument reportWordDocument,
                                    bool bInsertPB,
                                    EegReport eegReport,
                                    TDataSet dataSetType
                                    )
    {
      m_EegReportControl.RefreshWordReportReaders(reportWordDocument, bInsertPB, eegReport, dataSetType);
    }

    #endregion

    #region Public interface 2
    public bool do_ArchiveEEGReport(
                                   string eegName
                                   )
    {
      // Returns the control's archive result unchanged.
      return m_EegReportControl.do_ArchiveEEGReport(eegName);
    }

    /// <summary>
    /// After loading an EEG from the report plugin
    /// So we need to reactivate the EEG (the Plugin deactivated it when it qas saved)
    /// </summary>
    public void ReportLoaded()
    {
      // Delegates the reactivation after a plugin load entirely to the control.
      m_EegReportControl.ReportLoaded();
    }
    #endregion
    
    #region Draw menu functions
    /// <summary>
    /// Shared painter for every owner-drawn item. A selected item gets white text on dark blue, any
    /// other item black on light gray. The icon, if one is given, sits 4 pixels in from the left
    /// edge. Text starts at X + 20 + 8 and 2 pixels down, so bounds at X = 0 put the text at x =
    /// 28.
    /// </summary>
    private void DrawMenuItem(
      object sender,
      System.Windows.Forms.DrawItemEventArgs e,
      Bitmap itemBitmap)
      {
      MenuItem menuItem = (MenuItem)sender;
      Font menuFont = this.Font;

      Color foreColor = new Color();
      Color backColor = new Color();

      // The state is tested with a bit mask because DrawItemState can combine several flags at
      // once.
      if (((e.State & DrawItemState.Selected) == DrawItemState.Selected))
      {
        foreColor = Color.White;
        backColor = Color.DarkBlue;
      }
      else
      {
        foreColor = Color.Black;
        backColor = Color.LightGray;
      }

      // Always draw the background.
      e.DrawBackground();

      // Draw the rectangle.
      e.Graphics.FillRectangle( new SolidBrush(backColor),
                e.Bounds.Left, 
                e.Bounds.Top,
                e.Bounds.Width,
                e.Bounds.Height);

      if (itemBitmap != null)
      {
        e.Graphics.DrawImage(itemBitmap, e.Bounds.X + 4, e.Bounds.Y);
      }

      // Draw the text.
      DrawMenuItem(e.Graphics, menuItem.Text, menuFont, foreColor, (e.Bounds.X  + (float)c_Bitmap_Width + 8), e.Bounds.Y + 2F, e.Bounds.Width - 1);

      // The selection border is drawn with Width - 1 and Height - 1. In bounds 150x20 that gives a
      // rectangle from (0,0) to (149,19), so the one-pixel pen stays inside the item.
      if (((e.State & DrawItemState.Selected) == DrawItemState.Selected))
      {
        e.Graphics.DrawRectangle(new Pen(Color.Black, 1), e.Bounds.Left,e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
      }

    }

    /// <summary>
    /// Text painter used by the overload above. It measures the text within iWidth and then draws
    /// it at the given point with the foreground brush.
    /// </summary>
    private void DrawMenuItem(
      System.Drawing.Graphics dcGraphics,
      string          itemText,
      Font            menuFont,
      Color           foreColor,
      float           left,
      float           top,
      int             iWidth)
      {

      SolidBrush brush = new SolidBrush(foreColor);

      // Create a format.
      StringFormat format = new StringFormat();   
      // Show renders '&' markers in the menu text, such as "&Exit", as underlined access keys
      // instead of as literal ampersands. MeasureItem uses the same setting so that sizes agree.
      format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;	

      SizeF layoutSize   = new SizeF();
      layoutSize         = dcGraphics.MeasureString(
                                                    itemText,
                                                    menuFont,
                                                    iWidth,
                                                    format);
      // Draw the text.
      dcGraphics.DrawString(itemText, menuFont, brush, left, top, format);
      left   += layoutSize.Width;
    } 

    /// <summary>
    /// Maps the EEG submenu index to an image. New (0) uses image 0, Load (1) image 1, Delete (4)
    /// image 19 and Exit (6) image 21. Last (2) and Import (3) have no case, so iBitmapIndex stays
    /// -1 and only the text is painted. Index 5 is the separator, which is not owner-drawn and
    /// never reaches here.
    /// </summary>
    private void menuItemEEG_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
    {
      Bitmap itemBitmap = null;
      MenuItem menuItem = (MenuItem)sender;
      int iBitmapIndex = -1;
       //In the menu the image 20 is missing?
      switch (menuItem.Index)
      {
        case 0:       //menu new
          iBitmapIndex = 0;
          break;
        case 1:       //load report
          iBitmapIndex = 1;
          break;
        case 4:       //delete report
          iBitmapIndex =  19; //The picture 20 in the task menu is missing!! So I avoid it.
          break;
        case 6:       //exit
          iBitmapIndex = 21;
          break;
      }

      if (iBitmapIndex >= 0)
      {
        // A new Bitmap is built from the ImageList image for each paint.
        itemBitmap = new Bitmap(this.imageListMenu.Images[iBitmapIndex]);
      }
      DrawMenuItem(sender, e, itemBitmap);
      itemBitmap = null;
    }

    /// <summary>
    /// Sizes every owner-drawn item in both menus. Width is the icon width plus the measured text
    /// width, with the text laid out in at most 200 pixels. Text that measures 90.6 is truncated to
    /// 90, giving an ItemWidth of 110. Height is always c_Bitmap_Height.
    /// </summary>
    private void MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
    {
      MenuItem menuItem = (MenuItem)sender;

      Font menuFont = this.Font;

      // Create new layout and format objects.
      SizeF layoutSize = new SizeF();
      StringFormat format = new StringFormat();	
      format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;	

      layoutSize = e.Graphics.MeasureString(
        menuItem.Text, menuFont, 200, format);

      e.ItemWidth = c_Bitmap_Width + (int)layoutSize.Width;
      e.ItemHeight = c_Bitmap_Height;
    }

    #endregion

    #region Menu file item handler
    private void menuItemEEG_New_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.NewReport();
    }

    /// <summary>
    /// Load and Database &gt; Search both open the same selection through SelectReportFromDB.
    /// </summary>
    private void menuItemEEG_Load_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.SelectReportFromDB();
    }

    private void menuItemEEG_Last_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.LoadLastReport();
    }

    private void menuItemEEG_Import_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.LoadImportReport();
    }
    private void menuItemEEG_Delete_Click(object sender, System.EventArgs e)
    {
      FormDeleteEEG formDeleteEEG;

      // The delete dialog gets the reporter's database and is shown modally. The menu handler
      // gives the control no further call afterwards.
      formDeleteEEG = new FormDeleteEEG(m_EegReportControl.EegReporter.Database);
      formDeleteEEG.ShowDialog();        
    }

    #endregion

    #region Menu exit item handler
    private void menuItemEEG_Exit_Click(object sender, System.EventArgs e)
    {
      // Goes through ExitForm, so the Closing checks still apply and can cancel the exit.
      this.ExitForm();
    }
    #endregion

    #region Menu Help item handler
    /// <summary>
    /// Help submenu image mapping: Contents (0) uses image 3 and About (1) uses image 4.
    /// </summary>
    private void menuItemHelp_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
    {
      Bitmap itemBitmap = null;
      MenuItem menuItem = (MenuItem)sender;

      int iBitmapIndex = -1;
      switch (menuItem.Index)
      {
        case 0:       //contents
          iBitmapIndex = 3;
          break;
        case 1:       //about
          iBitmapIndex = 4;
          break;
      }

      if (iBitmapIndex >= 0)
      {
        itemBitmap = new Bitmap(this.imageListMenu.Images[iBitmapIndex]);
      }
      DrawMenuItem(sender, e, itemBitmap);
      itemBitmap = null;
    }

    /// <summary>
    /// Uses Options.HelpPath if that file exists. Otherwise it falls back to EEGReporter.chm in the
    /// assembly directory, and it warns and returns without showing help if that file is missing
    /// too.
    /// </summary>
    private void menuItemHelp_Contents_Click(object sender, System.EventArgs e)
    {
      // Displayes the hlp file                            
      string strHelpPath = m_EegReportControl.EegReporter.Options.HelpPath;    
      
      //The help path option has not jet been set
      if (!System.IO.File.Exists(strHelpPath))
      {
        string strChmPath = "EEGReporter.chm";

        string strRootDir = EegAnalyzer.GetAssemblyDirectory();
        
        //cut of file:
        int iPathIndex = strRootDir.IndexOf("file:");
        // Strips the prefix only when "file:" is at the very start. The six characters of "file:/"
        // are removed together, so "file:/C:/App" becomes "C:/App".
        if (iPathIndex == 0)
        {
          //Remove including the /
          int iLen = "file:/".Length;
          strRootDir = strRootDir.Remove(iPathIndex, iLen);
        }

        // The fallback path is built whenever HelpPath does not exist, including when it is empty.
        strHelpPath = System.IO.Path.Combine(strRootDir,strChmPath);
        if (!File.Exists(strHelpPath))
        {
          MessageBox.Show("Help file '" + strHelpPath + "' not found." +
                          "\nPlease, copy file 'EEGReporter.chm' to the EEG Reporter directory and try again.",
            "EEG Reporter", 
            MessageBoxButtons.OK, 
            MessageBoxIcon.Warning);
          return;
        }
      }
      //Show the help file
      System.Windows.Forms.Help.ShowHelp(this, strHelpPath);
        
    }

    private void menuItemHelp_About_Click(object sender, System.EventArgs e)
    {
      // About reuses the reporter's splash window in start mode.
      m_EegReportControl.EegReporter.OpenSplash(TFormSplashMode.modeStart);
    }
    #endregion

    #region Database menu
    private void menuItemDatabase_Select_Click(object sender, System.EventArgs e)
    {

      m_EegReportControl.DatabaseSelect();
    }

    private void menuItemDatabase_Synchronize_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.DatabaseSynchronize();
    }

    private void menuItemDatabase_PartialReplica_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.DatabasePartialReplica();
    }

    private void menuItemDatabase_FullReplica_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.DatabaseFullReplica();
    }

    private void menuItemDatabase_Search_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.SelectReportFromDB();
    }

    private void menuItemDatabase_Repair_Click(object sender, System.EventArgs e)
    {
      // Repair is the only Database item that calls EegReporter directly. The other Database items
      // go through the control.
      m_EegReportControl.EegReporter.DatabaseRepair();
    }

    private void menuItemDatabase_Reconnect_Click(object sender, System.EventArgs e)
    {
      m_EegReportControl.DatabaseReconnect();
    }
    #endregion

    #region Class variables
    /// <summary>
    /// The two trim sets are identical except that this one also removes '.'.
    /// </summary>
    private static char[] s_charsToTrim = new char[]{'\r','\n',(char)0x07, '\t',' ','.'};
    private static char[] s_charsToTrimNoDot = new char[]{'\r','\n',(char)0x07, '\t',' '};

    #endregion

    #region Handling Closed and Closing and Activated
    /// <summary>
    /// Runs after the form has closed. Without an assigned Plugin the form owns the reporter's
    /// lifetime and shuts it down here.
    /// </summary>
    private void EegReportForm_Closed(object sender, System.EventArgs e)
    {
      if (m_Plugin == null)
      {
        //If the EEG Reporter is used accordingly the plugin will shutdown the report support
        m_EegReportControl.EegReporter.ShutDown();
      }
    }

    /// <summary>
    /// The checks run in a fixed order: first the non-archived warning, then stopping the Word
    /// report engine. If either returns false the close is cancelled before anything is released.
    /// Only when both pass are the control released and the options saved.
    /// </summary>
    private void EegReportForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!m_EegReportControl.ShowNonArchivedWarning(false))
      {
        e.Cancel = true;
        return;
      }
      //Check if word report has to be stopped
      if (!m_EegReportControl.StopWordReportEngine())
      {
        e.Cancel = true;
        return ;
      }
      //Release the part of the EEG report
      m_EegReportControl.Release();                        

      //Save all options
      m_EegReportControl.EegReporter.Options.Save();              
    }

    /// <summary>
    /// Cleared on every activation, so the form never stays topmost after it gains focus.
    /// </summary>
    private void EegReportForm_Activated(object sender, System.EventArgs e)
    {
      //Because of the page maker ...
      this.TopMost = false;
    }
    #endregion

    #region Load the EEG report from the plugin

    /// <summary>
    /// Runs once when the form is first shown. If the control cannot load a report from the plugin,
    /// the form closes itself, and Closing and Closed then run as usual.
    /// </summary>
    private void EegReportForm_Load(object sender, System.EventArgs e)
    {
      bool bRet = m_EegReportControl.LoadReportFromPlugin();
      if (!bRet)
      {
        ExitForm();
      }
    }

    #endregion
  }
}
