/*
 * A Windows Forms user control that puts a toolbar of report actions and a hidden status bar
 * around a hosted WinWordControl document area. Callers attach behavior to a button by assigning a
 * ToolBarButtonClickEventHandler through a write-only property, which stores the delegate in that
 * button's Tag. A single toolbar click handler then calls whatever delegate the clicked button
 * carries. Whenever the control becomes visible, buttons that still have no handler are hidden, so
 * handlers should be assigned before the control is shown. The public button-state setters marshal
 * onto the control's thread through Invoke when they are called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WordReport
{
	/// <summary>
	/// Summary description for WbWordReportControl.
	/// </summary>
	public class WbWordReportControl : System.Windows.Forms.UserControl
	{
    /// <summary>
    /// Raised only through ControlCloseHandler, which SetupCloseEvent attaches to the close button,
    /// so subscribe before calling SetupCloseEvent.
    /// </summary>
    [Description("Fired when CloseReport button clicked.")]
    [Category("WordReportControl Behavior")]
    public event EventHandler CloseReportClicked;

    /// <summary>
    /// Shared signature of the four private button setters, so each can be passed to Control.Invoke
    /// with a single bool argument.
    /// </summary>
    private delegate void SetButtonBoolPropertyDelegate(bool target);
    /// <summary>
    /// Bound to the matching private setter in the constructor; the public Set methods call these
    /// directly or through Invoke.
    /// </summary>
    private SetButtonBoolPropertyDelegate SetTableGridlinesInvoke = null;
    private SetButtonBoolPropertyDelegate SetArchiveButtonInvoke = null;
    private SetButtonBoolPropertyDelegate SetAcceptButtonInvoke = null;
    private SetButtonBoolPropertyDelegate SetGenerateButtonInvoke = null;

    /// <summary>
    /// Assigned only by CreateDocumentFromTemplate, before the load is tried, so it holds the name
    /// even when loading fails.
    /// </summary>
    string m_documentFileName;
    /// <summary>
    /// When true, SetArchiveButton disables the archive button whatever value it is given.
    /// </summary>
    bool m_ReadOnly;

    private enum BrowserNavConstants
    {
      navOpenInNewWindow  = 0x1,
      navNoHistory          = 0x2,
      navNoReadFromCache    = 0x4,
      navNoWriteToCache     = 0x8,
      navAllowAutosearch    = 0x10,
      navBrowserBar         = 0x20,
      navHyperlink      = 0x40,
    };

    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.ToolBar toolBar;
    private System.Windows.Forms.ToolBarButton tbbChangeReaders;
    private System.Windows.Forms.ToolBarButton tbbArchive;
    private System.Windows.Forms.ToolBarButton tbbPrint;
    private System.Windows.Forms.ToolBarButton tbbExport;
    private System.Windows.Forms.ToolBarButton tbbEmail;
    private System.Windows.Forms.ToolBarButton tbbGridlines;
    private System.Windows.Forms.ToolBarButton tbbShowArchived;
    private System.Windows.Forms.ToolBarButton tbbCompare;
    private System.Windows.Forms.ToolBarButton tbbAccept;
    private System.Windows.Forms.ToolBarButton tbbPasteEeg;
    private System.Windows.Forms.ToolBarButton tbbClose;
    private System.Windows.Forms.StatusBar statusBar;
    private System.Windows.Forms.StatusBarPanel firstReaderPanel;
    private System.Windows.Forms.StatusBarPanel secondReaderPanel;
    private System.Windows.Forms.StatusBarPanel institutionPanel;
    private System.Windows.Forms.ToolBarButton tbbUndo;
    private System.Windows.Forms.ToolBarButton tbbSpellCheck;
    private System.Windows.Forms.ToolBarButton tbbPasteFromClipboard;
    private System.Windows.Forms.ToolBarButton tbbGenerate;

    private WinWordControl winWordControl;
    private System.Windows.Forms.ToolTip toolTip;
    private System.ComponentModel.IContainer components;

    public string DocumentFileName
		{
			get { return m_documentFileName; }
		}

    public WinWordControl WinWordControl
    {
      get { return winWordControl; }
    }

    public StatusBar StatusBar
    {
      get { return statusBar; }
    }

    public ToolBar ToolBar
    {
      get { return toolBar; }
    }

    public ToolBarButton GridlinesButton
    {
      get { return tbbGridlines; }
    }

    public ToolBarButton AcceptButton
    {
      get { return tbbAccept; }
    }

    public ToolBarButton ArchiveButton
    {
      get { return tbbArchive; }
    }

    public ToolBarButton GenerateButton
    {
      get { return tbbGenerate; }
    }

    /// <summary>
    /// Each of these setters stores the delegate in its button's Tag, and toolBar_ButtonClick casts
    /// it back and calls it; a button whose Tag stays null ignores clicks and is hidden when the
    /// control becomes visible.
    /// </summary>
    public System.Windows.Forms.ToolBarButtonClickEventHandler ChangeReaderEventHandler
    {
      set { tbbChangeReaders.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler ArchiveEventHandler
    {
      set { tbbArchive.Tag = value; }
    }
    public System.Windows.Forms.ToolBarButtonClickEventHandler PrintEventHandler
    {
      set { tbbPrint.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler ExportEventHandler
    {
      set { tbbExport.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler EmailEventHandler
    {
      set { tbbEmail.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler GridlinesEventHandler
    {
      set { tbbGridlines.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler ShowArchivedEventHandler
    {
      set { tbbShowArchived.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler CompareEventHandler
    {
      set { tbbCompare.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler AcceptEventHandler
    {
      set { tbbAccept.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler PasteEegEventHandler
    {
      set { tbbPasteEeg.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler PasteFromClipboardEventHandler
    {
      set { tbbPasteFromClipboard.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler SpellCheckEventHandler
    {
      set { tbbSpellCheck.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler UndoEventHandler
    {
      set { tbbUndo.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler GenerateEventHandler
    {
      set { tbbGenerate.Tag = value; }
    }

    public System.Windows.Forms.ToolBarButtonClickEventHandler CloseEventHandler
    {
      set { tbbClose.Tag = value; }
    }

    /// <summary>
    /// Write-only and read only by SetArchiveButton, so it affects later calls but does not change
    /// the button's current Enabled state.
    /// </summary>
    public bool ReadOnly
    {
      set { m_ReadOnly = value; }
    }
		
		public WbWordReportControl()
		{
			InitializeComponent();
      // Bound after InitializeComponent so the buttons these setters touch already exist.
      SetTableGridlinesInvoke = new SetButtonBoolPropertyDelegate(this.SetTableGridlinesPushed);
      SetArchiveButtonInvoke = new SetButtonBoolPropertyDelegate(this.SetArchiveButtonEnabled);
      SetAcceptButtonInvoke = new SetButtonBoolPropertyDelegate(this.SetAcceptButtonEnabled);
      SetGenerateButtonInvoke = new SetButtonBoolPropertyDelegate(this.SetGenerateButtonVisible);
      // Starts hidden; callers can show it through the StatusBar property.
      this.statusBar.Hide();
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

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WbWordReportControl));
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.toolBar = new System.Windows.Forms.ToolBar();
      this.tbbChangeReaders = new System.Windows.Forms.ToolBarButton();
      this.tbbArchive = new System.Windows.Forms.ToolBarButton();
      this.tbbPrint = new System.Windows.Forms.ToolBarButton();
      this.tbbExport = new System.Windows.Forms.ToolBarButton();
      this.tbbEmail = new System.Windows.Forms.ToolBarButton();
      this.tbbGridlines = new System.Windows.Forms.ToolBarButton();
      this.tbbShowArchived = new System.Windows.Forms.ToolBarButton();
      this.tbbCompare = new System.Windows.Forms.ToolBarButton();
      this.tbbAccept = new System.Windows.Forms.ToolBarButton();
      this.tbbPasteEeg = new System.Windows.Forms.ToolBarButton();
      this.tbbPasteFromClipboard = new System.Windows.Forms.ToolBarButton();
      this.tbbSpellCheck = new System.Windows.Forms.ToolBarButton();
      this.tbbUndo = new System.Windows.Forms.ToolBarButton();
      this.tbbGenerate = new System.Windows.Forms.ToolBarButton();
      this.tbbClose = new System.Windows.Forms.ToolBarButton();
      this.statusBar = new System.Windows.Forms.StatusBar();
      this.firstReaderPanel = new System.Windows.Forms.StatusBarPanel();
      this.secondReaderPanel = new System.Windows.Forms.StatusBarPanel();
      this.institutionPanel = new System.Windows.Forms.StatusBarPanel();
      this.winWordControl = new WinWordControl();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.firstReaderPanel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.secondReaderPanel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.institutionPanel)).BeginInit();
      this.SuspendLayout();
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "");
      this.imageList.Images.SetKeyName(1, "");
      this.imageList.Images.SetKeyName(2, "");
      this.imageList.Images.SetKeyName(3, "");
      this.imageList.Images.SetKeyName(4, "");
      this.imageList.Images.SetKeyName(5, "");
      this.imageList.Images.SetKeyName(6, "");
      this.imageList.Images.SetKeyName(7, "");
      this.imageList.Images.SetKeyName(8, "");
      this.imageList.Images.SetKeyName(9, "");
      this.imageList.Images.SetKeyName(10, "");
      this.imageList.Images.SetKeyName(11, "");
      this.imageList.Images.SetKeyName(12, "");
      this.imageList.Images.SetKeyName(13, "");
      this.imageList.Images.SetKeyName(14, "");
      this.imageList.Images.SetKeyName(15, "");
      this.imageList.Images.SetKeyName(16, "");
      this.imageList.Images.SetKeyName(17, "");
      // 
      // toolBar
      // 
      this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
      this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbChangeReaders,
            this.tbbArchive,
            this.tbbPrint,
            this.tbbExport,
            this.tbbEmail,
            this.tbbGridlines,
            this.tbbShowArchived,
            this.tbbCompare,
            this.tbbAccept,
            this.tbbPasteEeg,
            this.tbbPasteFromClipboard,
            this.tbbSpellCheck,
            this.tbbUndo,
            this.tbbGenerate,
            this.tbbClose});
      this.toolBar.Divider = false;
      this.toolBar.DropDownArrows = true;
      this.toolBar.ImageList = this.imageList;
      this.toolBar.Location = new System.Drawing.Point(0, 0);
      this.toolBar.Name = "toolBar";
      this.toolBar.ShowToolTips = true;
      this.toolBar.Size = new System.Drawing.Size(872, 48);
      this.toolBar.TabIndex = 12;
      this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
      this.toolTip.SetToolTip(this.toolBar, "Use Ctrl+F1 to toggle Ribbon On/Off");
      this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
      // 
      // tbbChangeReaders
      // 
      this.tbbChangeReaders.ImageIndex = 0;
      this.tbbChangeReaders.Name = "tbbChangeReaders";
      this.tbbChangeReaders.Text = "Change Readers";
      this.tbbChangeReaders.ToolTipText = "Change report readers";
      // 
      // tbbArchive
      // 
      this.tbbArchive.ImageIndex = 1;
      this.tbbArchive.Name = "tbbArchive";
      this.tbbArchive.Text = "Archive";
      this.tbbArchive.ToolTipText = "Archive report in database";
      // 
      // tbbPrint
      // 
      this.tbbPrint.ImageIndex = 2;
      this.tbbPrint.Name = "tbbPrint";
      this.tbbPrint.Text = "Print";
      this.tbbPrint.ToolTipText = "Print report";
      // 
      // tbbExport
      // 
      this.tbbExport.ImageIndex = 3;
      this.tbbExport.Name = "tbbExport";
      this.tbbExport.Text = "Export";
      this.tbbExport.ToolTipText = "Save report as document to file";
      // 
      // tbbEmail
      // 
      this.tbbEmail.ImageIndex = 4;
      this.tbbEmail.Name = "tbbEmail";
      this.tbbEmail.Text = "Email";
      this.tbbEmail.ToolTipText = "Send report by e-mail";
      // 
      // tbbGridlines
      // 
      this.tbbGridlines.ImageIndex = 5;
      this.tbbGridlines.Name = "tbbGridlines";
      this.tbbGridlines.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.tbbGridlines.Text = "Gridlines";
      this.tbbGridlines.ToolTipText = "Toggle gridlines on/off";
      // 
      // tbbShowArchived
      // 
      this.tbbShowArchived.ImageIndex = 6;
      this.tbbShowArchived.Name = "tbbShowArchived";
      this.tbbShowArchived.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.tbbShowArchived.Text = "Show Archived";
      this.tbbShowArchived.ToolTipText = "Show previous version of report";
      // 
      // tbbCompare
      // 
      this.tbbCompare.ImageIndex = 13;
      this.tbbCompare.Name = "tbbCompare";
      this.tbbCompare.Text = "Compare";
      this.tbbCompare.ToolTipText = "Compare current report to it\'s previous version";
      // 
      // tbbAccept
      // 
      this.tbbAccept.ImageIndex = 7;
      this.tbbAccept.Name = "tbbAccept";
      this.tbbAccept.Text = "Accept Changes";
      this.tbbAccept.ToolTipText = "Accept manual changes to report";
      // 
      // tbbPasteEeg
      // 
      this.tbbPasteEeg.ImageIndex = 10;
      this.tbbPasteEeg.Name = "tbbPasteEeg";
      this.tbbPasteEeg.Text = "EEG";
      this.tbbPasteEeg.ToolTipText = "Paste EEG from exam";
      // 
      // tbbPasteFromClipboard
      // 
      this.tbbPasteFromClipboard.ImageIndex = 16;
      this.tbbPasteFromClipboard.Name = "tbbPasteFromClipboard";
      this.tbbPasteFromClipboard.Text = "Paste";
      this.tbbPasteFromClipboard.ToolTipText = "Paste from Clipboard";
      // 
      // tbbSpellCheck
      // 
      this.tbbSpellCheck.ImageIndex = 14;
      this.tbbSpellCheck.Name = "tbbSpellCheck";
      this.tbbSpellCheck.Text = "Spell check";
      this.tbbSpellCheck.ToolTipText = "Check spelling in report";
      // 
      // tbbUndo
      // 
      this.tbbUndo.ImageIndex = 15;
      this.tbbUndo.Name = "tbbUndo";
      this.tbbUndo.Text = "Undo";
      this.tbbUndo.ToolTipText = "Undo manual changes to report";
      // 
      // tbbGenerate
      // 
      this.tbbGenerate.ImageIndex = 17;
      this.tbbGenerate.Name = "tbbGenerate";
      this.tbbGenerate.Text = "Generate";
      this.tbbGenerate.ToolTipText = "Generate Derivatives (Findings, Conclusion, Comment etc.)";
      // 
      // tbbClose
      // 
      this.tbbClose.ImageIndex = 13;
      this.tbbClose.Name = "tbbClose";
      this.tbbClose.Text = "Back to Forms";
      this.tbbClose.ToolTipText = "Close report document";
      // 
      // statusBar
      // 
      this.statusBar.Location = new System.Drawing.Point(0, 352);
      this.statusBar.Name = "statusBar";
      this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.firstReaderPanel,
            this.secondReaderPanel,
            this.institutionPanel});
      this.statusBar.ShowPanels = true;
      this.statusBar.Size = new System.Drawing.Size(872, 24);
      this.statusBar.SizingGrip = false;
      this.statusBar.TabIndex = 14;
      // 
      // firstReaderPanel
      // 
      this.firstReaderPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
      this.firstReaderPanel.Name = "firstReaderPanel";
      this.firstReaderPanel.Text = "First reader:";
      this.firstReaderPanel.Width = 290;
      // 
      // secondReaderPanel
      // 
      this.secondReaderPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
      this.secondReaderPanel.Name = "secondReaderPanel";
      this.secondReaderPanel.Text = "Second reader:";
      this.secondReaderPanel.Width = 290;
      // 
      // institutionPanel
      // 
      this.institutionPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
      this.institutionPanel.Name = "institutionPanel";
      this.institutionPanel.Text = "Institution:";
      this.institutionPanel.Width = 290;
      // 
      // winWordControl
      // 
      this.winWordControl.CausesValidation = false;
      this.winWordControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.winWordControl.Location = new System.Drawing.Point(0, 48);
      this.winWordControl.Name = "winWordControl";
      this.winWordControl.Size = new System.Drawing.Size(872, 304);
      this.winWordControl.TabIndex = 15;
      this.toolTip.SetToolTip(this.winWordControl, "Use Ctrl+F1 to toggle Ribbon On/Off");
      // 
      // WbWordReportControl
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.winWordControl);
      this.Controls.Add(this.statusBar);
      this.Controls.Add(this.toolBar);
      this.Name = "WbWordReportControl";
      this.Size = new System.Drawing.Size(872, 376);
      this.VisibleChanged += new System.EventHandler(this.WbWordReportControl_VisibleChanged);
      ((System.ComponentModel.ISupportInitialize)(this.firstReaderPanel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.secondReaderPanel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.institutionPanel)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// With no subscriber the close button gets no handler, so it is hidden the next time the
    /// control becomes visible.
    /// </summary>
    public void SetupCloseEvent()
    {
      if (CloseReportClicked != null)
      {
        this.CloseEventHandler = new ToolBarButtonClickEventHandler(this.ControlCloseHandler);
      }
    }

		public void Cleanup()
		{
			// Closes without saving, discarding any edits made in the Word document.
			winWordControl.CloseDocument(/*bSave*/false);
		}

    public void CreateDocumentFromTemplate(string filename)
    {
      m_documentFileName = filename;

      // Errors are reported in a message box and not rethrown, so callers cannot tell a failed
      // load from a successful one.
      try
      {
        winWordControl.CreateDocumentFromTemplate(m_documentFileName);
      }
      catch (Exception exc)
      {
        String msg = "Failed WbWordReportControl.LoadDocument\n\n" + "Message: " + exc.Message + "\nSource: " + exc.Source + "\nStack trace:\n" + exc.StackTrace;

        MessageBox.Show( msg, "EEG Reporter");
      }
    }

    /// <summary>
    /// When InvokeRequired is true, the setter runs synchronously on the control's thread through
    /// Invoke; otherwise it runs directly on the current thread.
    /// </summary>
    public void SetTableGridlines(bool pushed)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(SetTableGridlinesInvoke, new object[] { pushed });
      }
      else
      {
        SetTableGridlinesInvoke(pushed);
      }
    }

    public void SetArchiveButton(bool enabled)
    {
      if (this.InvokeRequired)
      {
        // The read-only flag is applied before marshaling, so SetArchiveButton(true) with ReadOnly
        // set passes false and the button ends up disabled.
        this.Invoke(SetArchiveButtonInvoke, new object[] { enabled && !m_ReadOnly });
      }
      else
      {
        SetArchiveButtonInvoke(enabled && !m_ReadOnly);
      }
    }

    public void SetAcceptButton(bool enabled)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(SetAcceptButtonInvoke, new object[] { enabled });
      }
      else
      {
        SetAcceptButtonInvoke(enabled);
      }
    }

    public void SetGenerateButton(bool visible)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(SetGenerateButtonInvoke, new object[] { visible });
      }
      else
      {
        SetGenerateButtonInvoke(visible);
      }
    }

    #region ToolBarCallbackHandling
    private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      // A button without a handler in its Tag does nothing.
      if(e.Button.Tag == null)
        return;

      // Invoke the handler that we have used as Tag of the button
      foreach (ToolBarButton b in this.toolBar.Buttons)
      {
        // Tag is typed object, so this is a reference comparison; if the same delegate instance is
        // assigned to two buttons, one click calls it twice.
        if (e.Button.Tag == b.Tag)
        {
          System.Windows.Forms.ToolBarButtonClickEventHandler handler = (ToolBarButtonClickEventHandler)b.Tag;
          handler(sender, e);
        }
      }
    }

    private void WbWordReportControl_VisibleChanged(object sender, System.EventArgs e)
    {
      // Runs each time the control becomes visible; it only hides buttons and never shows them
      // again, so a handler assigned later does not bring its button back.
      if (Visible)
      {
        foreach (ToolBarButton b in this.toolBar.Buttons)
        {
          if (b.Visible && b.Tag == null)
          {
            b.Visible = false;
          }
        }
      }
    }
    #endregion

    private void ControlCloseHandler(object sender, ToolBarButtonClickEventArgs e)
    {
      // Passes on the toolbar's sender and click arguments unchanged.
      CloseReportClicked(sender, e);
    }

    /// <summary>
    /// The private setters change button state directly and are reached only through the Invoke
    /// delegates.
    /// </summary>
    private void SetTableGridlinesPushed(bool pushed)
    {
      this.GridlinesButton.Pushed = pushed;
    }

    private void SetArchiveButtonEnabled(bool enabled)
    {
      this.ArchiveButton.Enabled = enabled;
    }

    private void SetAcceptButtonEnabled(bool enabled)
    {
      this.AcceptButton.Enabled = enabled;
    }

    private void SetGenerateButtonVisible(bool visible)
    {
      // Setting Visible to true shows the button again, but if its Tag is null it is hidden once
      // more the next time the control becomes visible.
      this.GenerateButton.Visible = visible;
    }
  }
}
