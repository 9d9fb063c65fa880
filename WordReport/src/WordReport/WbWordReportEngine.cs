/*
 * Hosts a Word report inside a Windows Forms page and drives it from template to archive, print,
 * export and shutdown. StartEngine wires the toolbar buttons to the handlers here, picks an
 * optional QueuedThreadClass, and starts Word through ReportWordApplication before building the
 * ReportWordDocument. LoadReport then runs three parts in order, either directly or as queued
 * tasks. The parts load the template, let the client fill it on the UI thread, save a compare copy
 * in a temp folder, and reset the toolbar state. The flags m_documentChanged, m_archiveNeeded and
 * m_compareState are shared by the handlers and the client, and StopEngine undoes the setup in two
 * calls. The task classes wrap engine calls for the queue, and PreviewWordTemplateForm shows a
 * template while the calling form's controls are disabled.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.Win32;
using MSWord = Microsoft.Office.Interop.Word;

namespace WordReport
{

	public partial class WbWordReportEngine
	{
		#region Fields
		/// <summary>
		/// Set by the first StopEngine call that finds a non-empty document, so later calls skip
		/// straight to the final teardown.
		/// </summary>
		bool m_axWebBrouserCleanupStarted;
		private Form				 m_parentForm;

		private	IWbWordReportEngineClient		m_iWordReportEngineClient;
		private QueuedThreadClass m_queuedThreadClass;
		/// <summary>
		/// True when the queue was handed in by the caller; StopQueuedThread then leaves it
		/// running, because only a queue this engine started is aborted here.
		/// </summary>
		private bool m_externalThread;
		public delegate void FillReportWordDocumentDelegate(ReportWordDocument reportWordDocument);
		/// <summary>
		/// Wraps the client's fill call in a delegate so do_LoadReport_Part2 can pass it to
		/// Control.Invoke when it runs off the UI thread.
		/// </summary>
		private FillReportWordDocumentDelegate FillGeneratedReportWordDocument;
		/// <summary>
		/// Static, so it is shared by every engine; an empty string means the last start of Word
		/// found no version.
		/// </summary>
		private static string s_wordVersions = "";

		private ReportWordApplication m_reportWordApplication;
		private ReportWordDocument		m_reportWordDocument;
		private WbWordReportControl		m_wbWordReportControl;
		private WordReportForm m_wordReportForm;
		private PreviewWordTemplateForm m_previewWordTemplateForm;
		/// <summary>
		/// Path of the compare copy saved after each load; Compare and ShowWordReportControl diff
		/// the live report against it, and it is deleted during cleanup.
		/// </summary>
		private string m_prevWordDocumentFile;
		private string m_tempFolder;
		private bool m_documentChanged;
		private bool m_archiveNeeded;
		private bool m_acceptChangesNeeded;
		private bool m_generated;
		private bool m_compareState;
		private bool m_parentFormClosed;
		private string m_wordTemplate;
		private LoadReportMode m_loadReportMode = LoadReportMode.NonThreaded;
		#endregion
		#region Properties
		public WbWordReportControl WbWordReportControl
		{
			get {return m_wbWordReportControl;}
			set {m_wbWordReportControl = value;}
		}
		public ReportWordDocument ReportWordDocument
		{
			get {return m_reportWordDocument;}
		}
		public ReportWordApplication ReportWordApplication
		{
			get {return m_reportWordApplication;}
		}
		public WordReportForm WordReportForm
		{
			get {return m_wordReportForm;}
		}
		public IWbWordReportEngineClient IWordReportEngineClient
		{
			get {return m_iWordReportEngineClient;}
		}
		public System.Windows.Forms.Form ParentForm
		{
			get {return m_parentForm;}
		}
		public bool DocumentChanged
		{
			get {return m_documentChanged;}
			set {m_documentChanged = value;}
		}
		public bool ArchiveNeeded
		{
			get {return m_archiveNeeded;}
			set {m_archiveNeeded = value;}
		}
		public bool Generated
		{
			get {return m_generated;}
			set {m_generated = value;}
		}
		public bool CompareState
		{
			get {return m_compareState;}
			set {m_compareState = value;}
		}
		public bool AcceptChangesNeeded
		{
			get {return m_acceptChangesNeeded;}
			set {m_acceptChangesNeeded = value;}
		}
		public string PrevWordDocumentFile
		{
			get {return m_prevWordDocumentFile;}
		}
		public bool ParentFormClosed
		{
			// Locked because StopEngine sets this while queued tasks on another thread may read
			// it.
			get
			{
				bool retVal;

				lock(this)
				{
					retVal = m_parentFormClosed;
				}

				return retVal;
			}

			set
			{
				lock(this)
				{
					m_parentFormClosed = value;
				}
			}
		}
		public static string WordVersions
		{
			get { return s_wordVersions;}
			set { s_wordVersions = value;}
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public WbWordReportEngine(IWbWordReportEngineClient iClient, Form parentForm)
		{
			m_parentForm = parentForm;
			m_iWordReportEngineClient = iClient;

			FillGeneratedReportWordDocument = new FillReportWordDocumentDelegate(doFillGeneratedReportWordDocument);

			// Compare copies go in a Temp folder under the user's application data path, which is
			// created here if missing so later saves do not fail.
			m_tempFolder = Application.UserAppDataPath + "\\Temp";

			if (!Directory.Exists(m_tempFolder))
				Directory.CreateDirectory(m_tempFolder);

		}

		
		private void doFillGeneratedReportWordDocument(ReportWordDocument reportWordDocument)
		{
			// The client's return value is dropped here; ShowWordReportControl calls the same
			// client method directly and does use its bool result.
			IWordReportEngineClient.FillGeneratedReportWordDocument(reportWordDocument);
		}

		public void SetupCommonToolBarButtonHandlers()
		{
			m_wbWordReportControl.ArchiveEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.archiveHandler);
			m_wbWordReportControl.PrintEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.printHandler);
			m_wbWordReportControl.ExportEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.exportHandler);
			m_wbWordReportControl.EmailEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.emailHandler);
			m_wbWordReportControl.GridlinesEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.gridlinesHandler);
			m_wbWordReportControl.CompareEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.compareHandler);
			m_wbWordReportControl.AcceptEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.acceptHandler);
			m_wbWordReportControl.SpellCheckEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.spellCheckHandler);
			m_wbWordReportControl.UndoEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.undoHandler);
			m_wbWordReportControl.GenerateEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.generateHandler);
			m_wbWordReportControl.SetupCloseEvent();

			// The choice is made once, at setup: only a subscriber attached before StartEngine
			// gets the pasteEeg button; otherwise the plain paste button is wired.
			if (OnCopyToClipboardEvent != null)
				m_wbWordReportControl.PasteEegEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.pasteEegHandler);
			else
				m_wbWordReportControl.PasteFromClipboardEventHandler = new System.Windows.Forms.ToolBarButtonClickEventHandler(this.pasteFromClipboardHandler);
		}

		#region Events
		
		public delegate void ReportLoadedHandler();
		public event ReportLoadedHandler ReportLoadedEvent;

		public delegate void WordReportFormClosedHandler();
		public event WordReportFormClosedHandler WordReportFormClosedEvent;

		public delegate void OnCopyToClipboardHandler(string	what);
		public event OnCopyToClipboardHandler OnCopyToClipboardEvent;
		#endregion

		#region MS Word
		/// <summary>
		/// Starts a thread
		/// </summary>
		private void StartQueuedThread()
		{

			// A fresh queue owned by this engine; StopQueuedThread aborts it because
			// m_externalThread stays false.
			m_queuedThreadClass = new QueuedThreadClass(ThreadModels.Thread, null);

			m_queuedThreadClass.Name = "queued thread";
			m_queuedThreadClass.CreateAndStartThread();
		}

		/// <summary>
		/// Aborts the background threads
		/// </summary>
		private void StopQueuedThread()
		{
			if (m_externalThread == false && m_queuedThreadClass != null)
			{
				m_queuedThreadClass.AbortThread(WaitForIdleEnum.Wait);
				m_queuedThreadClass = null;
			}
		}

		private void StartWordApplicationAndInitializeDocument()
		{
			// With a queue, Word is started later on the queue's thread and this call returns at
			// once; without one it starts on the calling thread.
			if (m_queuedThreadClass != null)
			{
				QueuedThreadTask startWordApp = new StartMSWordThreadTask(this);

				m_queuedThreadClass.AddTask(startWordApp);
				return;
			}

			do_StartWordApplicationAndInitializeDocument();

		}

		internal void do_StartWordApplicationAndInitializeDocument()
		{
			// Builds the application around the control's WinWordControl, so the control must be
			// set before this runs.
			m_reportWordApplication = new ReportWordApplication(m_wbWordReportControl.WinWordControl);

			WbWordReportEngine.WordVersions = m_reportWordApplication.StartWordApplication(true);


			// When the version string is empty, Word was not found: the application is dropped and
			// no document is created, so m_reportWordDocument keeps its previous value.
			if (s_wordVersions == "")
			{
				System.Windows.Forms.MessageBox.Show("MS Word not found.",m_iWordReportEngineClient.ClientApplicationName,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
				m_reportWordApplication = null;
				return;
			}

			m_reportWordDocument = new ReportWordDocument(m_reportWordApplication, m_wbWordReportControl.WinWordControl, m_iWordReportEngineClient.ClientApplicationName);

			// The document gets the same queue (possibly null) so its own work can be queued the
			// same way.
			m_reportWordDocument.Initialize(m_queuedThreadClass);
		}

		/// <summary>
		/// Any selection change in Word counts as an edit: the report is marked changed, needing
		/// archive, and the archive button is enabled.
		/// </summary>
		private void WordWindowSelectionChanged(MSWord.Selection sel) 
		{
			m_documentChanged = true;
			m_archiveNeeded = true;
			m_wbWordReportControl.SetArchiveButton(true);
		}

		#endregion

		private void DestroyWordReportForms()
		{
			if (m_wordReportForm != null)
			{
				// CanClose is set first because the forms' Closing handlers otherwise cancel the
				// close and only hide the window.
				m_wordReportForm.CanClose = true;
				m_wordReportForm.Close();
				m_wordReportForm = null;
			}
			if (m_previewWordTemplateForm != null)
			{
				m_previewWordTemplateForm.CanClose = true;
				m_previewWordTemplateForm.Close();
			}
		}

		private void SaveDocumentOpenedInWebBrowser()
		{
		}


		private void FireReportCompletedEvent()
		{
			if (ReportLoadedEvent != null)
			{
				// When raised from a queued task, the event is marshalled to the UI thread; the
				// return keeps handlers from running a second time on this thread.
				if (m_parentForm.InvokeRequired)
				{
					// marshall over to UI thread as Invoke blocks until UI thread services request
					m_parentForm.Invoke(ReportLoadedEvent);
					return;
				}

				ReportLoadedEvent();
			}
		}

		public void FireWordReportFormClosedEvent()
		{
			if (WordReportFormClosedEvent != null)
			{
				if (m_parentForm.InvokeRequired)
				{
					// marshall over to UI thread as Invoke blocks until UI thread services request
					m_parentForm.Invoke(WordReportFormClosedEvent);
					return;
				}

				WordReportFormClosedEvent();
			}
	
		}

		public static string IEVersion
		{
			get
			{		
				// Reads the Version value under the Internet Explorer key in HKLM; "Unknown" comes
				// back when the key is absent, and null when the key exists but has no Version
				// value.
				RegistryKey LMIEKey = Registry.LocalMachine;
				if (LMIEKey == null)
					return "Unknown";

				RegistryKey  IEKey = LMIEKey.OpenSubKey ("Software\\Microsoft\\Internet Explorer" );
				if (IEKey == null)
				{
					LMIEKey.Close();
					return "Unknown";
				}

				string	ieVersion = (string)IEKey.GetValue("Version");

				IEKey.Close();		// be good and close the key
				LMIEKey.Close();	// be good and close the key

				return ieVersion;
			}
		}

		public string	StartWordApplication()
		{
			// Unlike the private start path, this does not create a document; it can run after
			// StopWordApplication has cleared the application.
			if (m_reportWordApplication == null)
			{	// possible updating template after closing with running instance
				m_reportWordApplication = new ReportWordApplication(m_wbWordReportControl.WinWordControl);
			}

			s_wordVersions = m_reportWordApplication.StartWordApplication(true);
			// Same rule as at startup: an empty version string shows a warning, clears the
			// application, and is returned to the caller as is.
			if (s_wordVersions == "")
			{
				System.Windows.Forms.MessageBox.Show("MS Word not found.",m_iWordReportEngineClient.ClientApplicationName,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
				m_reportWordApplication = null;
			}

			return s_wordVersions;
		}

		public void	StopWordApplication(bool	saveDoc)
		{
			if (m_reportWordApplication != null)
			{
				m_reportWordApplication.StopWordApplication(saveDoc);
				// Cleared so that a later StartWordApplication or StartEngine builds a new
				// application.
				m_reportWordApplication = null;
			}
		}

		public void StartEngine(QueuedThreadClass queuedThreadClass, StartMSWordMode startMSWordMode)
		{
			// With no control supplied by the caller, the engine makes its own WordReportForm and
			// uses that form's control.
			if (m_wbWordReportControl == null)
			{
				m_wordReportForm = new WordReportForm(this);
				m_wbWordReportControl = m_wordReportForm.WbWordReportControl;
			}

			SetupCommonToolBarButtonHandlers();

			m_previewWordTemplateForm = new PreviewWordTemplateForm(this);

			m_queuedThreadClass = queuedThreadClass;
			// Three cases: a caller's queue (kept, not aborted at stop), OnNonUIThread (the engine
			// starts its own queue), or no queue (everything runs on the calling thread).
			if (queuedThreadClass != null)
			{
				m_externalThread = true;

			}
			else if (startMSWordMode == StartMSWordMode.OnNonUIThread)
			{
				StartQueuedThread();
				m_externalThread = false;
			}
			else
			{
				m_externalThread = false;
			}
		
			
			if (m_reportWordApplication == null)
			{
				// I am doing this on the calling thread as it does not block any UI actions
				//  and the callng thread is more likely to be idle at this point.
				StartWordApplicationAndInitializeDocument();
			}
		}

		public bool StopEngine()
		{
			ParentFormClosed = true;

			// First call with a loaded, non-empty document: stop Word in the control, delete the
			// compare copy, close the parent form, and return false because teardown is not
			// finished yet.
			if (m_axWebBrouserCleanupStarted == false &&			// we have not started the cleanup allready
				m_reportWordDocument != null &&				// and there is a Word doc instance
				m_reportWordDocument.IsEmpty() == false)	// and its non-empty
			{
				m_axWebBrouserCleanupStarted = true;

				// ensure that WinWordControl is not marking 
				// its documents as AllowSave so that we can then subsequently
				// remove encrypted files wwc*.doc
				m_wbWordReportControl.WinWordControl.StopWordApplication(true);

				// Called directly with null arguments; the handler uses neither.
				AxWebBrowser_CleanupComplete(null, null);
				return false;
			}

			// ensure that all queued commands are completed
			if (m_queuedThreadClass != null)
				m_queuedThreadClass.WaitForIdle();

			// Destroy any documents and unload windows.
			DestroyWordReportForms();

			if (m_reportWordDocument != null)
				m_reportWordDocument.do_CloseDocument(false);

			// attempt cleanup	
			StopQueuedThread();

			return true;
		}

		#region API
		/// <summary>
		/// Public API for client
		/// </summary>
		public void MoveToEnd()
		{
			// wdStory with wdMove puts the cursor at the very end of the document without
			// extending the selection.
			object  unit = MSWord.WdUnits.wdStory;
			object  movement = MSWord.WdMovementType.wdMove;
			this.m_reportWordDocument.WordDocument.ActiveWindow.Selection.EndKey(ref unit, ref movement);
		}

		public void PasteFromClipboard(int what)
		{
			this.ReportWordDocument.do_Paste();
		}

		public void Compare()
		{
			m_reportWordDocument.CompareWithFile(m_prevWordDocumentFile);
		}

		public void UpdateCompareFile()
		{
			this.ReportWordDocument.do_SaveToFileAs(this.PrevWordDocumentFile);
		}

		public void LoadReport(	string wordTemplate, 
								LoadReportMode	mode)
		{
			m_wordTemplate = wordTemplate;
			m_loadReportMode = mode;

			LoadReport_Part1();
		}

		private void LoadReport_Part1()
		{
			// Queued mode needs the queue set up by StartEngine, through a caller's queue or
			// OnNonUIThread mode; each part then queues the next, so the three parts run in order
			// on that thread.
			if (m_loadReportMode == LoadReportMode.OnNonUIThread)
			{
				QueuedThreadTask loadReport_Part1 = new LoadReport_Part1_ThreadTask(this);

				m_queuedThreadClass.AddTask(loadReport_Part1);
				return;
			}

			do_LoadReport_Part1();
		}

		/// <summary>
		/// Part 1: the template becomes the report document; from now on a change of Word's
		/// selection marks the report as edited.
		/// </summary>
		internal void do_LoadReport_Part1()
		{
			m_reportWordDocument.do_LoadFromTemplate(m_wordTemplate, true);
			// Removing before adding keeps repeated loads from attaching the handler more than
			// once.
			m_reportWordApplication.WordApplication.WindowSelectionChange -= new MSWord.ApplicationEvents4_WindowSelectionChangeEventHandler(WordWindowSelectionChanged);
			m_reportWordApplication.WordApplication.WindowSelectionChange += new MSWord.ApplicationEvents4_WindowSelectionChangeEventHandler(WordWindowSelectionChanged);

			if (m_loadReportMode == LoadReportMode.OnNonUIThread)
			{
				m_queuedThreadClass.AddTask(new LoadReport_Part2_ThreadTask(this));
				return;
			}
			do_LoadReport_Part2();
		}

		/// <summary>
		/// Part 2: the client fills the bookmarks (on the UI thread), and the filled report is
		/// saved as the previous version that Generate and ShowWordReportControl compare with.
		/// </summary>
		internal void do_LoadReport_Part2()
		{
			// Invoke blocks until the UI thread has run the fill, so the compare copy below is
			// saved only after the bookmarks are filled.
			if (m_parentForm.InvokeRequired)
				m_parentForm.Invoke(FillGeneratedReportWordDocument, new object[] { m_reportWordDocument });
			else
				FillGeneratedReportWordDocument(m_reportWordDocument);
			m_generated = true;

			// The compare copy gets a name from ReportWordDocument.generateTimeBasedName with a
			// .doc extension, inside the temp folder made by the constructor.
			m_prevWordDocumentFile = Path.Combine(m_tempFolder, ReportWordDocument.generateTimeBasedName() + ".doc");
			m_reportWordDocument.do_SaveToFileAs(m_prevWordDocumentFile);
			// The compare copy is the engine's own; for print and export the report is still unsaved.
			m_reportWordDocument.WordDocument.Saved = false;

			if (m_loadReportMode == LoadReportMode.OnNonUIThread)
			{
				m_queuedThreadClass.AddTask(new LoadReport_Part3_ThreadTask(this, null));
				return;
			}
			do_LoadReport_Part3(null);
		}

		/// <summary>
		/// Part 3: the page's toolbar takes the new report's state and the client hears that the
		/// report is loaded. e is null: the document is hosted by WinWordControl, not navigated to
		/// in a web browser.
		/// </summary>
		internal void do_LoadReport_Part3(AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// A freshly loaded report counts as unchanged and not in compare state, so the accept
			// button is off and the gridlines button follows the document.
			m_documentChanged = false;
			m_compareState = false;
			m_wbWordReportControl.SetAcceptButton(false);
			m_wbWordReportControl.SetTableGridlines(m_reportWordDocument.TableGridlines);

			FireReportCompletedEvent();
		}

		#endregion


		private void AxWebBrowser_CleanupComplete(object sender, WebBrowserNavigatedEventArgs e)
		{
			// Lets the report form close without its Closing handler cancelling, since the parent
			// form is closed at the end.
			if (m_wordReportForm != null)
				m_wordReportForm.CanClose = true;

			// may be a good time to cleanup the web browser control so that we can remove encrypted files
			if (m_prevWordDocumentFile != null)
			{
				// The compare copy is removed and the path cleared, so this runs at most once per
				// saved copy.
				File.Delete(m_prevWordDocumentFile);
				m_prevWordDocumentFile = null;
			}

			m_parentForm.Close();
		}

		/// <summary>
		/// Commands
		/// </summary>
		/// <Param name="sender"></Param>
		/// <Param name="e"></Param>
		private void archiveHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			Archive();
		}

		private void printHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			Print();
		}

		private void exportHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Export errors are shown to the user in a message box with message, source and stack
			// trace instead of being thrown out of the click.
			try
			{
				ExportReport();
			}
			catch (Exception ex)
			{
				string	msg = "Failed WbWordReportEngine.exportHandler:\n\nMessage: " +
					ex.Message +
					"\nSource: " +
					ex.Source +
					"\nStack trace:\n" +
					ex.StackTrace;

				System.Windows.Forms.MessageBox.Show(msg, m_iWordReportEngineClient.ClientApplicationName);
			}
		}

		private void emailHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			this.ReportWordDocument.SendMail();
		}

		private void gridlinesHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The button's Pushed state after the click decides whether gridlines are shown or
			// hidden.
			if (m_wbWordReportControl.GridlinesButton.Pushed)
				this.ReportWordDocument.ShowTableGridlines();
			else
				this.ReportWordDocument.HideTableGridlines();
		}

		private void spellCheckHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			this.ReportWordDocument.SpellCheck();
		}

		private void undoHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			this.ReportWordDocument.Undo(1);
		}

		private void compareHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			Compare();
		}

		private void acceptHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Accepting revisions counts as an edit; the accept button is then disabled and
			// compare state ends until the next compare.
			this.ReportWordDocument.do_AcceptAllRevisions();
			DocumentChanged = true;
			m_wbWordReportControl.AcceptButton.Enabled = false;
			CompareState = false;
		}

		private void pasteEegHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (OnCopyToClipboardEvent == null)
				return;

			// The subscriber is expected to put content on the clipboard for the "EEG" key before
			// the paste that follows.
			OnCopyToClipboardEvent("EEG");

			PasteFromClipboard(0);
		}

		private void pasteFromClipboardHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			PasteFromClipboard(0);
		}

		private void generateHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			IWordReportEngineClient.Generate();
		}

		#region Auxiliary Methods
		#region Public API

	public void Print()
		{
			// Empty pages are removed before printing; any exception from Print is caught and
			// dropped, so the click never fails.
			m_reportWordDocument.do_RemoveEmptyPages();

			try
			{
				m_reportWordDocument.Print();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Implemented at the ReportEngineClient he stores the word doc in the backend system
		/// </summary>
		public void Archive()
		{
			m_iWordReportEngineClient.Archive(m_reportWordDocument);
		}

		/// <summary>
		/// Only a successful archive disables the button and clears m_archiveNeeded; a failure
		/// leaves both as they were.
		/// </summary>
		public void DoneWithArchive(bool success)
		{
			// maintain a status so that we can call while window is being closed
			if (success)
			{
				m_wbWordReportControl.SetArchiveButton(false);
				m_archiveNeeded = false;
			}
		}

		public void ShowWordReportControl()
		{

			if (m_wbWordReportControl == null)
				return;
			if (m_reportWordDocument == null)
				return;

			Cursor.Current = Cursors.WaitCursor;

			DocumentChanged	= false;

			// The client returns true when it filled new data; the report is then compared with
			// the compare copy and the accept button is enabled for the revisions.
			if (IWordReportEngineClient.FillGeneratedReportWordDocument(m_reportWordDocument))
			{
				m_reportWordDocument.do_CompareWithFile(m_prevWordDocumentFile);
				CompareState = true;
				m_wbWordReportControl.SetAcceptButton(true);
			}
			else 
			{
				// With no new data, the accept button is switched off only when no earlier compare
				// is still pending, so revisions from that compare can still be accepted.
				if (!CompareState)
					m_wbWordReportControl.SetAcceptButton(false);
			}

			Cursor.Current = Cursors.Default;
			m_wbWordReportControl.WinWordControl.ShowWordDocument();

		}

		public void	PreviewWordTemplate(Form callingForm, string wordTemplate, string caption)
		{
			// A visible preview is left alone; otherwise the calling form is set first, because
			// the VisibleChanged handler disables that form's controls.
			if (m_previewWordTemplateForm.Visible)
				return;

			m_previewWordTemplateForm.CallingForm = callingForm;

			m_previewWordTemplateForm.WordTemplate = wordTemplate;
			m_previewWordTemplateForm.Caption = caption;
			m_previewWordTemplateForm.Visible = true;
		}

		#endregion
		public void ExportReport()
		{
			string	rootExportFilename = m_iWordReportEngineClient.ExportFolder;
			string	exportFilename = m_iWordReportEngineClient.ExportFilename;

			// add a date sub-folder
			string  dateString = DateTime.Now.ToShortDateString().Replace('/', '_');
			string	dateFolder = System.IO.Path.Combine(rootExportFilename, dateString);

			if (!System.IO.Directory.Exists(dateFolder))
				System.IO.Directory.CreateDirectory(dateFolder);

			System.Windows.Forms.SaveFileDialog saveFileDialog = new SaveFileDialog();

			saveFileDialog.InitialDirectory = dateFolder;

			saveFileDialog.FileName = exportFilename;
			saveFileDialog.Filter = "Word Document (*.doc)|*.doc|Rich Text Format (*.rtf)|*.rtf|Web page (*htm)|*.htm";

			DialogResult outputRes = saveFileDialog.ShowDialog();
			if (outputRes == DialogResult.OK)
			{
				string	filename = saveFileDialog.FileName;

				// check if there is a sub-folder based on dateFolder
				if (filename.IndexOf(dateString) >= 0)
				{
					// user created sub-folder based on date
					string filenameParentFolder = System.IO.Path.GetDirectoryName(filename);
					rootExportFilename = System.IO.Path.GetDirectoryName(filenameParentFolder);
				}
				else
				{
					rootExportFilename = System.IO.Path.GetDirectoryName(filename);
				}

				m_iWordReportEngineClient.ExportFolder = rootExportFilename;

				string strExportType;

				// get the file type selected
				strExportType = ".doc";
				// FilterIndex is 1-based, and each entry in Filter is a "label|pattern" pair; the
				// loop skips (FilterIndex-1)*2+1 bars so the next segment is the pattern.
				if (saveFileDialog.FilterIndex > 0)
				{
					string	extensionBuffer = saveFileDialog.Filter;
					int	index=0, lastIndex=0;
					// FilterIndex 2: ii runs 2,1,0, so three bars are passed, ending after
					// "(*.rtf)"; the next segment read is "*.rtf". FilterIndex 3 passes five bars,
					// and with no bar after "*.htm" the rest of the string is taken.
					for(int ii=(saveFileDialog.FilterIndex-1)*2; (lastIndex < extensionBuffer.Length) && (index > -1) && (ii >= 0); ii--)
					{
						index = extensionBuffer.IndexOf('|', lastIndex);
						if (index == -1)
							break;
						lastIndex = index+1;
					}

					if (index >= 0)
					{
						lastIndex = index+1;
						index = extensionBuffer.IndexOf('|', lastIndex);
						if (index == -1)
							strExportType = extensionBuffer.Substring(lastIndex);
						else
							strExportType = extensionBuffer.Substring(lastIndex, index-lastIndex);
					}
				}

				// Page breaks are inserted before export, whatever file type was picked.
				m_reportWordDocument.InsertPageBreaks();

				m_reportWordDocument.Export(filename, strExportType);
			}

		}


	
		#endregion

		public void UpdateWordReportControlStatusBar()
		{
		}
	}


	#region QueuedThreadTask
	/// <summary>
	/// Summary description for QueuedThreadTask.
	/// </summary>
	public abstract class QueuedThreadTask
	{
		// constructor
		protected	QueuedThreadTask()
		{
		}


		/// <summary>
		/// Runs one unit of work; the engine hands tasks to QueuedThreadClass.AddTask and they run
		/// on the queue's thread.
		/// </summary>
		public abstract void Execute();
		
	}

	class	StartMSWordThreadTask : QueuedThreadTask
	{
		private		WbWordReportEngine		m_wordReportEngine;

		public StartMSWordThreadTask(WbWordReportEngine wordReportEngine)
            :
            base()
		{
			m_wordReportEngine = wordReportEngine;
		}

		public override void Execute()
		{
			// Locks the task object itself, which serializes Execute calls on this same instance
			// only.
			lock(this)
			{
				m_wordReportEngine.do_StartWordApplicationAndInitializeDocument();
			}
		}
		
	}

	class	LoadReport_Part1_ThreadTask : QueuedThreadTask
	{
		private		WbWordReportEngine		m_wordReportEngine;

		public LoadReport_Part1_ThreadTask(WbWordReportEngine wordReportEngine)
            :
            base()
		{
			m_wordReportEngine = wordReportEngine;
		}

		public override void Execute()
		{
			lock(this)
			{
				m_wordReportEngine.do_LoadReport_Part1();
			}
		}
		
	}

	class	AbortThreadTask : QueuedThreadTask
	{
		private		QueuedThreadClass		m_queuedThreadClass;

		public AbortThreadTask(QueuedThreadClass queuedThreadClass)
            :
            base()
		{
			m_queuedThreadClass = queuedThreadClass;
		}

		public override void Execute()
		{
			// Only raises the queue's AbortFlag; the queue itself decides when to stop.
			m_queuedThreadClass.AbortFlag = true;
		}
		
	}

	class	WaitForIdleThreadTask : QueuedThreadTask
	{
		private		QueuedThreadClass		m_parentQueuedThreadClass;
		private		System.Threading.Thread	m_callingThread;

		public WaitForIdleThreadTask(QueuedThreadClass parentQueuedThreadClass, System.Threading.Thread callingThread)
            :
            base()
		{
			m_parentQueuedThreadClass = parentQueuedThreadClass;
			m_callingThread = callingThread;
		}

		public override void Execute()
		{
			lock(m_parentQueuedThreadClass)
			{
				// Resumes the thread captured at construction while holding the queue's lock;
				// Thread.Resume throws if that thread is not suspended.
				m_callingThread.Resume();
			}
		}
		
	}

	public class	ContainerThreadTask : QueuedThreadTask
	{
		/// <summary>
		/// 50 is only the starting capacity; any number of tasks can be added.
		/// </summary>
		private		ArrayList		m_tasks = new ArrayList(50);

		public ContainerThreadTask()
            :
            base()
		{
		}

		public void AddThreadTask(QueuedThreadTask qtt)
		{
			m_tasks.Add(qtt);
		}

		public override void Execute()
		{
			// Runs the tasks in the order they were added; an exception in one stops the rest.
			foreach(QueuedThreadTask task in m_tasks)
				task.Execute();
		}
		
	}
	#endregion QueuedThreadTask

	#region PreviewWordTemplateForm
	/// <summary>
	/// Summary description for PreviewWordTemplateForm.
	/// </summary>
	public class PreviewWordTemplateForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// False keeps the Closing handler turning a close into a hide, so the form can be shown
		/// again; the engine sets it true before a real close.
		/// </summary>
		bool		m_canClose;
		string		m_wordTemplate;
		string		m_caption;
		Form		m_callingForm;
		private WbWordReportControl wbWordReportControl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Properties
		public bool CanClose{ set{m_canClose = value;} }
		public string	WordTemplate{ set{ m_wordTemplate = value;} }
		public string	Caption{ set{ m_caption = value;} }
		public System.Windows.Forms.Form	CallingForm{ set{ m_callingForm = value;} }
		public WbWordReportControl	WordReportControl {get {return wbWordReportControl;} }
		#endregion

		public PreviewWordTemplateForm(WbWordReportEngine wordReportEngine)
		{
			InitializeComponent();

			// The toolbar's close button only hides the preview, and the status bar is not shown
			// in this form.
			WordReportControl.CloseEventHandler = new ToolBarButtonClickEventHandler(FormCloseHandler);
			WordReportControl.StatusBar.Visible = false;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewWordTemplateForm));
			this.wbWordReportControl = new WordReport.WbWordReportControl();
			this.SuspendLayout();
			// 
			// wbWordReportControl
			// 
			this.wbWordReportControl.BackColor = System.Drawing.SystemColors.Control;
			this.wbWordReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wbWordReportControl.Location = new System.Drawing.Point(0, 0);
			this.wbWordReportControl.Name = "wbWordReportControl";
			this.wbWordReportControl.Size = new System.Drawing.Size(932, 663);
			this.wbWordReportControl.TabIndex = 0;
			// 
			// PreviewWordTemplateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(932, 663);
			this.Controls.Add(this.wbWordReportControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PreviewWordTemplateForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PreviewWordTemplateForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PreviewWordTemplateForm_Closing);
			this.VisibleChanged += new System.EventHandler(this.PreviewWordTemplateForm_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		
		private void Cleanup()
		{
		}

		public void	CreateDocumentFromTemplate()
		{
			try
			{
				// A failure to create the document is shown in a message box, so showing the form
				// does not throw.
				WordReportControl.WinWordControl.CreateDocumentFromTemplate(m_wordTemplate);
			}
			catch(Exception ex)
			{
				string	msg = "Failed WinWordControl.LoadDocument\n\nMessage: " +
					ex.Message +
					"\nSource: " +
					ex.Source +
					"\nStack trace:\n" +
					ex.StackTrace;

				System.Windows.Forms.MessageBox.Show(msg, "EEG Reporter");
			}
		}

		private void FormCloseHandler(System.Object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			this.Visible = false;
		}

		private void PreviewWordTemplateForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close is cancelled and the form hidden unless CanClose was set, which keeps this
			// instance usable by later previews.
			if (!m_canClose)
			{
				this.Visible = false;
				e.Cancel = true;
			}
		}

		private void PreviewWordTemplateForm_VisibleChanged(object sender, System.EventArgs e)
		{
			// setup and create the parent window and document
			if (this.Visible)
			{
				// Only the calling form's top-level controls are disabled while the preview is
				// visible; they are re-enabled when it hides, so CallingForm must be set before
				// Visible changes.
				foreach(System.Windows.Forms.Control ctrl in m_callingForm.Controls)
					ctrl.Enabled = false;

				this.Text = m_caption;
				// create document
				CreateDocumentFromTemplate();
			}
			else
			{
				Cleanup();
				foreach(System.Windows.Forms.Control ctrl in m_callingForm.Controls)
					ctrl.Enabled = true;
			}
		}

	}
	#endregion PreviewWordTemplateForm

}
