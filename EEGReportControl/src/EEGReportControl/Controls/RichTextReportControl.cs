/*
 * Displays an EEG report as rich text below a toolbar, with a status bar that starts hidden, and
 * lets the host decide what each toolbar button does. The host assigns a
 * ToolBarButtonClickEventHandler through a write-only property, which stores it in the matching
 * button's Tag. One toolbar click handler dispatches to that Tag, and when the control becomes
 * visible it hides every button whose Tag is still null. LoadDocument loads an RTF template and
 * fills its labels, in a fixed order, from the report's editor parameters and generated section
 * texts. Three public setters change button state, marshalling onto the UI thread through Invoke
 * when called from another thread.
 */
namespace EEGReportControl.Controls {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Printing;
	using System.Security.Cryptography;
	using System.Resources;

	public class RichTextReportControl : System.Windows.Forms.UserControl {
		#region Delegates
		/// <summary>
		/// Signature shared by the three button-state setters, so that each can be passed to
		/// Control.Invoke with its bool packed in an object array.
		/// </summary>
		private delegate void SetButtonBoolPropertyDelegate(bool target);
		#endregion

		#region Events
		/// <summary>
		/// Raised only through the Close button, and only after SetupCloseEvent has stored
		/// ControlCloseHandler in that button's Tag.
		/// </summary>
		[Category("RichTextReportControl Behavior")]
		[Description("Fired when CloseReport button clicked.")]
		public event EventHandler CloseReportClicked;
		#endregion

		#region Private data members
		/// <summary>
		/// Bound once in the constructor; SetTableGridlines, SetArchiveButton and SetAcceptButton
		/// either call these directly or hand them to Invoke.
		/// </summary>
		private RichTextReportControl.SetButtonBoolPropertyDelegate SetTableGridlinesInvoke;
		private RichTextReportControl.SetButtonBoolPropertyDelegate SetArchiveButtonInvoke;
		private RichTextReportControl.SetButtonBoolPropertyDelegate SetAcceptButtonInvoke;

		object m_document = null;
		/// <summary>
		/// Set by LoadDocument before the file is read, so it keeps the name even if loading then
		/// throws.
		/// </summary>
		string m_documentFileName = null;
		private ToolBar toolBar;
		private ToolBarButton tbbChangeReaders;
		private ToolBarButton tbbArchive;
		private ToolBarButton tbbPrint;
		private ToolBarButton tbbExport;
		private ToolBarButton tbbEmail;
		private ToolBarButton tbbGridlines;
		private ToolBarButton tbbShowArchived;
		private ToolBarButton tbbCompare;
		private ToolBarButton tbbAccept;
		private ToolBarButton tbbPasteEeg;
		private ToolBarButton tbbClose;
		private RichTextBoxEx textBoxEEGReport;
		private StatusBar statusBar;
		private StatusBarPanel firstReaderPanel;
		private StatusBarPanel secondReaderPanel;
		private StatusBarPanel institutionPanel;
		private ToolBarButton tbbUndo;
		private ToolBarButton tbbSpellCheck;
		private ToolBarButton tbbPasteFromClipboard;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.PrintDialog printDialog1;

		/// <summary>
		/// Carriage return, line feed, bell, tab and space are stripped from both ends of each
		/// generated section text. The trimmed result decides whether that section heading is
		/// filled or deleted.
		/// </summary>
		private static char[] s_charsToTrim = new char[] {'\r', '\n', '\a', '\x09', ' '};
		private System.Windows.Forms.ToolTip toolTip1;
		#endregion

		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolBarButton tbbGenerate;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public RichTextReportControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Binding these after InitializeComponent means that anything they reach, such as the
			// buttons, already exists when one of them runs.
			SetTableGridlinesInvoke = new RichTextReportControl.SetButtonBoolPropertyDelegate(this.SetTableGridlinesPushed);
			SetArchiveButtonInvoke = new RichTextReportControl.SetButtonBoolPropertyDelegate(this.SetArchiveButtonEnabled);
			SetAcceptButtonInvoke = new RichTextReportControl.SetButtonBoolPropertyDelegate(this.SetAcceptButtonEnabled);
			// Hidden from the start; callers reach it through the StatusBar property to show it or
			// fill the reader and institution panels.
			statusBar.Hide();
		}
		#region Public Properties

		/// <summary>
		/// Write-only: the value is stored here and cleared again by Cleanup.
		/// </summary>
		public object Document {
			set {
				m_document = value;
			}
		}
		public string DocumentFileName {
			get {
				return m_documentFileName;
			}
		}
		public RichTextBoxEx RichTextBox {
			get {
				return textBoxEEGReport;
			}
		}
		public StatusBar StatusBar {
			get {
				return statusBar;
			}
		}
		public ToolBar ToolBar {
			get {
				return toolBar;
			}
		}
		public ToolBarButton GridlinesButton {
			get {
				return tbbGridlines;
			}
		}
		public ToolBarButton AcceptButton {
			get {
				return tbbAccept;
			}
		}

		public ToolBarButton ArchiveButton
		{
			get
			{
				return tbbArchive;
			}
		}
		/// <summary>
		/// Each handler property puts its delegate in the button's Tag. The Tag is both what the
		/// click dispatcher invokes and what decides, on the next VisibleChanged, whether the
		/// button is shown; assigning null hides the button.
		/// </summary>
		public ToolBarButtonClickEventHandler ChangeReaderEventHandler {
			set {
				tbbChangeReaders.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler ArchiveEventHandler {
			set {
				tbbArchive.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler PrintEventHandler {
			set {
				tbbPrint.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler ExportEventHandler {
			set {
				tbbExport.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler EmailEventHandler {
			set {
				tbbEmail.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler GridlinesEventHandler {
			set {
				tbbGridlines.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler ShowArchivedEventHandler {
			set {
				tbbShowArchived.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler CompareEventHandler {
			set {
				tbbCompare.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler AcceptEventHandler {
			set {
				tbbAccept.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler PasteEegEventHandler {
			set {
				tbbPasteEeg.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler PasteFromClipboardEventHandler {
			set {
				tbbPasteFromClipboard.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler SpellCheckEventHandler {
			set {
				tbbSpellCheck.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler UndoEventHandler {
			set {
				tbbUndo.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler GenerateEventHandler
		{
			set
			{
				tbbGenerate.Tag = value;
			}
		}
		public ToolBarButtonClickEventHandler CloseEventHandler {
			set {
				tbbClose.Tag = value;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only managed components in the designer container are released, and only when
			// disposing explicitly.
			if( disposing ) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RichTextReportControl));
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
			this.tbbClose = new System.Windows.Forms.ToolBarButton();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.firstReaderPanel = new System.Windows.Forms.StatusBarPanel();
			this.secondReaderPanel = new System.Windows.Forms.StatusBarPanel();
			this.institutionPanel = new System.Windows.Forms.StatusBarPanel();
			this.textBoxEEGReport = new EEGReportControl.Controls.RichTextBoxEx();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tbbGenerate = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.firstReaderPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.secondReaderPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.institutionPanel)).BeginInit();
			this.SuspendLayout();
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
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// tbbChangeReaders
			// 
			this.tbbChangeReaders.ImageIndex = 0;
			this.tbbChangeReaders.Text = "Change Readers";
			this.tbbChangeReaders.ToolTipText = "Change report readers";
			// 
			// tbbArchive
			// 
			this.tbbArchive.ImageIndex = 1;
			this.tbbArchive.Text = "Archive";
			this.tbbArchive.ToolTipText = "Archive report in database";
			// 
			// tbbPrint
			// 
			this.tbbPrint.ImageIndex = 2;
			this.tbbPrint.Text = "Print";
			this.tbbPrint.ToolTipText = "Print report";
			// 
			// tbbExport
			// 
			this.tbbExport.ImageIndex = 3;
			this.tbbExport.Text = "Export";
			this.tbbExport.ToolTipText = "Save report as document to file";
			// 
			// tbbEmail
			// 
			this.tbbEmail.ImageIndex = 4;
			this.tbbEmail.Text = "Email";
			this.tbbEmail.ToolTipText = "Send report by e-mail";
			// 
			// tbbGridlines
			// 
			this.tbbGridlines.ImageIndex = 5;
			this.tbbGridlines.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbGridlines.Text = "Gridlines";
			this.tbbGridlines.ToolTipText = "Toggle gridlines on/off";
			// 
			// tbbShowArchived
			// 
			this.tbbShowArchived.ImageIndex = 6;
			this.tbbShowArchived.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbShowArchived.Text = "Show Archived";
			this.tbbShowArchived.ToolTipText = "Show previous version of report";
			// 
			// tbbCompare
			// 
			this.tbbCompare.ImageIndex = 13;
			this.tbbCompare.Text = "Compare";
			this.tbbCompare.ToolTipText = "Compare current report to it\'s previous version";
			// 
			// tbbAccept
			// 
			this.tbbAccept.ImageIndex = 7;
			this.tbbAccept.Text = "Accept Changes";
			this.tbbAccept.ToolTipText = "Accept manual changes to report";
			// 
			// tbbPasteEeg
			// 
			this.tbbPasteEeg.ImageIndex = 10;
			this.tbbPasteEeg.Text = "EEG";
			this.tbbPasteEeg.ToolTipText = "Paste EEG from exam";
			// 
			// tbbPasteFromClipboard
			// 
			this.tbbPasteFromClipboard.ImageIndex = 16;
			this.tbbPasteFromClipboard.Text = "Paste";
			this.tbbPasteFromClipboard.ToolTipText = "Paste from Clipboard";
			// 
			// tbbSpellCheck
			// 
			this.tbbSpellCheck.ImageIndex = 14;
			this.tbbSpellCheck.Text = "Spell check";
			this.tbbSpellCheck.ToolTipText = "Check spelling in report";
			// 
			// tbbUndo
			// 
			this.tbbUndo.ImageIndex = 15;
			this.tbbUndo.Text = "Undo";
			this.tbbUndo.ToolTipText = "Undo manual changes to report";
			// 
			// tbbClose
			// 
			this.tbbClose.ImageIndex = 13;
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
			this.firstReaderPanel.Text = "First reader:";
			this.firstReaderPanel.Width = 290;
			// 
			// secondReaderPanel
			// 
			this.secondReaderPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.secondReaderPanel.Text = "Second reader:";
			this.secondReaderPanel.Width = 290;
			// 
			// institutionPanel
			// 
			this.institutionPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.institutionPanel.Text = "Institution:";
			this.institutionPanel.Width = 290;
			// 
			// textBoxEEGReport
			// 
			this.textBoxEEGReport.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.textBoxEEGReport.CausesValidation = false;
			this.textBoxEEGReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxEEGReport.Location = new System.Drawing.Point(0, 48);
			this.textBoxEEGReport.Name = "textBoxEEGReport";
			this.textBoxEEGReport.Size = new System.Drawing.Size(872, 304);
			this.textBoxEEGReport.TabIndex = 13;
			this.textBoxEEGReport.Text = "";
			// 
			// printDialog1
			// 
			this.printDialog1.Document = this.printDocument1;
			// 
			// toolTip1
			// 
			this.toolTip1.ShowAlways = true;
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tbbGenerate
			// 
			this.tbbGenerate.ImageIndex = 17;
			this.tbbGenerate.Text = "Generate";
			this.tbbGenerate.ToolTipText = "Generates derivatives (Findings, Conclusion, Comment, etc)";
			// 
			// RichTextReportControl
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.textBoxEEGReport);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.toolBar);
			this.Name = "RichTextReportControl";
			this.Size = new System.Drawing.Size(872, 376);
			this.VisibleChanged += new System.EventHandler(this.WbWordReportControl_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.firstReaderPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.secondReaderPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.institutionPanel)).EndInit();
			this.ResumeLayout(false);
			
		}
		#endregion



		#region Public Methods
		/// <summary>
		/// Wires the Close button only if CloseReportClicked already has a subscriber at call time,
		/// so subscribe first. When it does wire the button, it replaces any CloseEventHandler
		/// assigned earlier.
		/// </summary>
		public void SetupCloseEvent() {
			if(CloseReportClicked != null)
			{
				CloseEventHandler = new ToolBarButtonClickEventHandler(this.ControlCloseHandler);
			}
		}

		public void Cleanup() {
			m_document = null;
		}


		/// <summary>
		/// Loads the RTF file, then fills labels by searching from where the previous label was
		/// found, so template labels should appear in this order. The label's final character, its
		/// colon, is replaced by ": " plus the value. For example, "DOB:" found at index 100 has
		/// length 4, so index 103 is replaced. A label that is not found resets pos to 0, and the
		/// next search then starts from the top.
		/// </summary>
		public void LoadDocument(string filename, EegReportControl eegReportControl) {
			m_documentFileName = filename;
			// Clearing first means nothing from a previous report remains if LoadFile replaces
			// less than the whole content.
			textBoxEEGReport.Text = "";
			textBoxEEGReport.LoadFile(m_documentFileName, RichTextBoxStreamType.RichText);
			// Source of the FINDINGS, CONCLUSION, COMMENT and COMPARISON texts filled in below.
			EEGReportControl.Tasks.DerivativesGenerator derivativesGenerator = eegReportControl.EegReport.DerivativesGenerator;
			//
			// Replace variables in the report
			// EEG Number
			string findString = "";
			// Only the Age branch builds a value in this variable; the other labels concatenate
			// their value inline.
			string insertString = "";
			int pos = 0;

			EEGReportControl.Tasks.EditorID editorID = eegReportControl.EegReport.EditorID;
			findString = "EEG Number:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.EEGName;
			} else
			{
				pos = 0;
			}
			// MR
			findString = "MedRec:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.MedRecord;
			} else
			{
				pos = 0;
			}
			// Patient Name
			findString = "Name:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.PatientName;
			} else
			{
				pos = 0;
			}
			// DOB
			// Aren't including time because we already have Test Date
			findString = "DOB:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.DOB.ToShortDateString();
			} else
			{
				pos = 0;
			}
			// Sex
			findString = "Sex:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Sex.ToString();
			} else
			{
				pos = 0;
			}
			// Test Date
			findString = "Test Date:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.EEGDateTime.ToShortDateString();
			} else
			{
				pos = 0;
			}
			// Report Date
			findString = "Report Date:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.DateModified.ToShortDateString();
			} else
			{
				pos = 0;
			}
			// Age
			findString = "Age:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				insertString = "";
				// Age is printed coarser the older the patient: 12 years gives "12 years"; 2 years
				// 5 months gives "2 yr 5 mo"; 0 years 4 months gives "4 months"; 0 years 2 months
				// falls through to ToDays(), giving "N days".
				if (editorID.Params.Age.Years >= 10)
				{
					insertString = editorID.Params.Age.Years.ToString() + " years";
				} else
					if (editorID.Params.Age.Years >= 1)
				{
					insertString = editorID.Params.Age.Years.ToString() + " yr " + editorID.Params.Age.Months.ToString() + " mo";
				} else
					if (editorID.Params.Age.Months >= 3)
				{
					insertString = editorID.Params.Age.Months.ToString() + " months";
				} else
				{
					insertString = editorID.Params.Age.ToDays().ToString() + " days";
				}
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + insertString;
			} else
			{
				pos = 0;
			}
			// Location
			findString = "Location:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Location;
			} else
			{
				pos = 0;
			}
			// Account #
			findString = "Account:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Account;
			} else
			{
				pos = 0;
			}
			// Sedation
			findString = "Sedation:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Sedation;
			} else
			{
				pos = 0;
			}
			// Alertness
			findString = "Alertness:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Alertness;
			} else
			{
				pos = 0;
			}
			// Activation
			findString = "Activation:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Activation;
			} else
			{
				pos = 0;
			}
			// Indication
			findString = "Indication:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Indication;
			} else
			{
				pos = 0;
			}
			// Technical
			findString = "Technical:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Technical;
			} else
			{
				pos = 0;
			}
			// Protocol
			findString = "Protocol:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Protocol;
			} else
			{
				pos = 0;
			}
			// Medications
			findString = "Medications:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.Medications;
			} else
			{
				pos = 0;
			}
			// History
			findString = "History:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				textBoxEEGReport.Select(pos + findString.Length - 1, 1);
				textBoxEEGReport.SelectedText = ": " + editorID.Params.History;
			} else
			{
				pos = 0;
			}
			// Findings
			findString = "FINDINGS:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				// Upper-case section headings differ from the header fields. A non-empty section
				// gets its text after the colon, while an empty one has the whole heading deleted.
				// FINDINGS also appends two newlines and the trimmed FreeText, which is added even
				// when FreeText is empty.
				if(derivativesGenerator.Findings.Trim(s_charsToTrim) != "")
				{
					textBoxEEGReport.Select(pos + findString.Length - 1, 1);
					textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Findings.Trim(s_charsToTrim) + "\n\n" + derivativesGenerator.FreeText.Trim(s_charsToTrim);
				} 
				else
				{
					// After deleting the heading, pos still marks where it stood, which is at or
					// before the following text, so the next search from pos still finds later
					// labels.
					textBoxEEGReport.Select(pos, findString.Length);
					textBoxEEGReport.SelectedText = "";
				}
			} else
			{
				pos = 0;
			}
			// Conclusion
			findString = "CONCLUSION:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				if(derivativesGenerator.Conclusion.Trim(s_charsToTrim) != "")
				{
					textBoxEEGReport.Select(pos + findString.Length - 1, 1);
					textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Conclusion.Trim(s_charsToTrim);
				} 
				else
				{
					textBoxEEGReport.Select(pos, findString.Length);
					textBoxEEGReport.SelectedText = "";
				}
			} else
			{
				pos = 0;
			}
			// Comment
			findString = "COMMENT:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				if(derivativesGenerator.Comment.Trim(s_charsToTrim) != "")
				{
					textBoxEEGReport.Select(pos + findString.Length - 1, 1);
					textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Comment.Trim(s_charsToTrim);
				} 
				else
				{
					textBoxEEGReport.Select(pos, findString.Length);
					textBoxEEGReport.SelectedText = "";
				}
			} else
			{
				pos = 0;
			}
			// Comparison
			findString = "COMPARISON:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				if(derivativesGenerator.Comparison.Trim(s_charsToTrim) != "")
				{
					textBoxEEGReport.Select(pos + findString.Length - 1, 1);
					textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Comparison.Trim(s_charsToTrim);
				} 
				else
				{
					textBoxEEGReport.Select(pos, findString.Length);
					textBoxEEGReport.SelectedText = "";
				}
			} else
			{
				pos = 0;
			}
			//
			// Readers
			EEGReportControl.Services.CReadersAndInstitution readersAndInstitution = eegReportControl.EegReport.EditorID.Params.ReadersAndInstitution;
			// With no reader data this whole block is skipped and pos keeps the position of the
			// last section searched.
			if(readersAndInstitution != null)
			{
				findString = "Interpreted and Reviewed by:";
				pos = textBoxEEGReport.Text.IndexOf(findString, pos);
				if(pos != -1)
				{
					// enough to search from this point since NameFL is always after the find string by definition
					string firstReaderFindString = "______________________________";
					int firstReaderPos = textBoxEEGReport.Text.IndexOf(firstReaderFindString, pos);
					if(firstReaderPos != -1)
					{                
						// This is in Interpreted line
						if(readersAndInstitution.FirstReader.FullNameFL != "")
						{
							textBoxEEGReport.Select(firstReaderPos + firstReaderFindString.Length - 1, 1);
							textBoxEEGReport.SelectedText = "_ \t" + readersAndInstitution.FirstReader.FullNameFL;
						}
						else
						{
							// The underscores are deleted before the label because they lie after
							// it; deleting the label first would shift the text and make
							// firstReaderPos point at the wrong characters.
							textBoxEEGReport.Select(firstReaderPos, firstReaderFindString.Length);
							textBoxEEGReport.SelectedText = "";
							textBoxEEGReport.Select(pos, findString.Length);
							textBoxEEGReport.SelectedText = "";
						}
					} 
					else
					{
						// Without a signature line, the search for the second reader label
						// restarts from the top of the text.
						pos = 0;
					}
				} 
				else
				{
					pos = 0;
				}
				findString = "Second Reader:";
				pos = textBoxEEGReport.Text.IndexOf(findString, pos);
				if(pos != -1)
				{
					// enough to search from this point since NameFL is always after the find string by definition
					string secondReaderFindString = "______________________________";
					// Same treatment as the first reader line, applied to the line after "Second
					// Reader:".
					int secondReaderPos = textBoxEEGReport.Text.IndexOf(secondReaderFindString, pos);
					if(secondReaderPos != -1)
					{                
						// This is in Second Reader line
						if(readersAndInstitution.SecondReader.FullNameFL != "")
						{
							textBoxEEGReport.Select(secondReaderPos + secondReaderFindString.Length - 1, 1);
							textBoxEEGReport.SelectedText = "_ \t" + readersAndInstitution.SecondReader.FullNameFL;
						}
						else
						{
							textBoxEEGReport.Select(secondReaderPos, secondReaderFindString.Length);
							textBoxEEGReport.SelectedText = "";
							textBoxEEGReport.Select(pos, findString.Length);
							textBoxEEGReport.SelectedText = "";
						}
					} 
					else
					{
						pos = 0;
					}
				} 
				else
				{
					pos = 0;
				}
			}
			// Referring Physician
			findString = "Referring physicians:";
			pos = textBoxEEGReport.Text.IndexOf(findString, pos);
			if (pos != -1)
			{
				// Only the first referring physician is written, after a colon, a space and a tab;
				// an empty list deletes the label instead.
				if(editorID.Params.ReferringPhysicians.Items.Count > 0)
				{
					textBoxEEGReport.Select(pos + findString.Length - 1, 1);
					textBoxEEGReport.SelectedText = ": \t" + ((EEGReportControl.Services.CPhysician)editorID.Params.ReferringPhysicians.Items[0]).FullNameFL;
				} 
				else
				{
					textBoxEEGReport.Select(pos, findString.Length);
					textBoxEEGReport.SelectedText = "";
				}
			} else
			{
				pos = 0;
			}
		}
		#endregion

		#region Delegate Implementation

		/// <summary>
		/// From a non-UI thread, Invoke runs the setter on the UI thread and blocks until it
		/// finishes; on the UI thread the delegate is called directly.
		/// </summary>
		public void SetTableGridlines(bool pushed) {
			if(this.InvokeRequired) {
				this.Invoke(SetTableGridlinesInvoke, new object[] {pushed});
			} else {
				SetTableGridlinesInvoke(pushed);
			}
		}

		/// <summary>
		/// Same marshalling as SetTableGridlines, applied to the Archive button's Enabled state.
		/// </summary>
		public void SetArchiveButton(bool enabled) {
			if(this.InvokeRequired) {
				this.Invoke(SetArchiveButtonInvoke, new object[] {enabled});
			} else {
				SetArchiveButtonInvoke(enabled);
			}
		}

		/// <summary>
		/// Same marshalling as SetTableGridlines, applied to the Accept Changes button's Enabled
		/// state.
		/// </summary>
		public void SetAcceptButton(bool enabled) {
			if(this.InvokeRequired) {
				this.Invoke(SetAcceptButtonInvoke, new object[] {enabled});
			} else {
				SetAcceptButtonInvoke(enabled);
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Buttons without a Tag do nothing. Otherwise every button is checked by reference
		/// equality of Tag, so a delegate instance assigned to two buttons runs once for each
		/// button that holds it, on a single click.
		/// </summary>
		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
			if(e.Button.Tag == null) {
				return;
			}
			foreach(ToolBarButton toolbarButtonTag in toolBar.Buttons) {
				if(e.Button.Tag == toolbarButtonTag.Tag) {
					ToolBarButtonClickEventHandler events = (ToolBarButtonClickEventHandler)toolbarButtonTag.Tag;
					events(sender, e);
				}
			}
		}

		/// <summary>
		/// Runs only when the control becomes visible. Handlers assigned while it is already shown
		/// do not change button visibility until the next VisibleChanged.
		/// </summary>
		private void WbWordReportControl_VisibleChanged(object sender, EventArgs e) {
			if(this.Visible) {
				foreach(ToolBarButton toolbarButtonTag in toolBar.Buttons) {
					if(toolbarButtonTag.Tag == null) {
						toolbarButtonTag.Visible = false;
					} else {
						toolbarButtonTag.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Forwards the toolbar's sender and click arguments unchanged to the CloseReportClicked
		/// subscribers.
		/// </summary>
		private void ControlCloseHandler(object sender, ToolBarButtonClickEventArgs e) {
			CloseReportClicked(sender, e);
		}

		/// <summary>
		/// Target of SetTableGridlinesInvoke; by the time it runs, SetTableGridlines has put
		/// execution on the UI thread.
		/// </summary>
		private void SetTableGridlinesPushed(bool pushed) {
			GridlinesButton.Pushed = pushed;
		}

		/// <summary>
		/// Target of SetArchiveButtonInvoke, reached through SetArchiveButton on the UI thread.
		/// </summary>
		private void SetArchiveButtonEnabled(bool enabled)
		{
			ArchiveButton.Enabled = enabled;
		}

		/// <summary>
		/// Target of SetAcceptButtonInvoke, reached through SetAcceptButton on the UI thread.
		/// </summary>
		private void SetAcceptButtonEnabled(bool enabled)
		{
			AcceptButton.Enabled = enabled;
		}
		#endregion
	}
}
