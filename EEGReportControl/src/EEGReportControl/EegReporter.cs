/*
 * Holds the shared state of a reporting session and brings it up in a fixed order. Initialize
 * picks names and registry keys from the mode, checks the trial status, loads options, and opens
 * (and if needed upgrades) the database, re-prompting for a file as needed. It then builds the
 * dialogs, lookup lists and defaults, starts the physicians and tasks transactions, and starts a
 * queued background thread. Other controls reach the database, options and lists through this
 * object's properties. ShutDown and DatabaseRepair share one stop-and-repair path; DatabaseRepair
 * then reopens the connection and restarts the transactions.
 */
using System;
using System.Windows.Forms;
using System.IO;

using EegAnalyzersB;
using EEGDatabase;
using EegControls;
using WordReport;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGReportControl.Tasks;

namespace EEGReportControl
{
///<summary>
/// Class for common operation
///</summary>
public class EegReporter
{
	/// <summary>
	/// Product and process names stay empty until Initialize sets them from the mode.
	/// </summary>
	private string m_ProductName = "";
	private string m_ProcessName = "";
	private string m_Version = "";
	private string m_CommandLine = "";

	/// <summary>
	/// Table used by the report select query, delete and existence checks below.
	/// </summary>
	const string c_tblArchive = "tblArchive";
	/// <summary>
	/// Combined with the application data directory in Initialize to locate the options file.
	/// </summary>
	const string c_OptionsFileName = "EEGReporterOptions.xml";

	private EegAnalyzersB.TrialManager m_trialManager;
	private IFormSplash m_formSplash;

	/// <summary>
	/// Set true only after every step of Initialize completes; ShutDown clears it.
	/// </summary>
	private bool m_bInitialized = false;
	public bool Initialized
	{
		get { return m_bInitialized; } 
	}
	private bool m_ReadOnlyMessageShowed = false;
	public bool ReadOnlyMessageShowed
	{
		get { return m_ReadOnlyMessageShowed; }	
		set { m_ReadOnlyMessageShowed = value; }
	}
	public string CommandLine
	{
		get { return m_CommandLine; }
	}
	private ReporterOptions m_Options;
	public ReporterOptions Options
	{
		get { return m_Options; } 
	}

	private DatabaseImpl m_Database;
	public DatabaseImpl Database
	{
		get { return m_Database; }
		set { m_Database = value; }
	}
	public string TblArchive
	{
		get { return c_tblArchive; }
	}

	private FormSelectEEG m_FormSelectEEG;
	public FormSelectEEG FormSelectEEG
	{
		get { return m_FormSelectEEG; } 
	}
	private ReadersArray m_ReadersArray;
	public ReadersArray ReadersArray
	{
		get { return m_ReadersArray; } 
	}
	private InstitutionsArray m_InstitutionsArray;
	public InstitutionsArray InstitutionsArray
	{
		get { return m_InstitutionsArray; } 
	}
	private CDefaults m_Defaults;
	public CDefaults Defaults
	{
		get { return m_Defaults; } 
	}

	private TransactionImpl m_TransactionPhysicians;
	public TransactionImpl TransactionPhysicians
	{
		get { return m_TransactionPhysicians; } 
	}

	private TasksTransaction m_TasksTransaction;
	public TasksTransaction TasksTransaction
	{
		get { return m_TasksTransaction; } 
	}

	private QueuedThreadClass m_WorkingThreadClass;
	public QueuedThreadClass WorkingThreadClass
	{
		get { return m_WorkingThreadClass; } 
	}


	/// <summary>
	/// Set by the constructor and forced to Reporter by Startup; it picks the names, registry keys
	/// and splash form, and whether FormSelectEEG and ReadersArray are built.
	/// </summary>
	private InitializeMode m_InitializeMode;
    public TrialManager TrialManager
    {
        get { return m_trialManager; }
    }
    public IFormSplash FormSplash
    {
        get { return m_formSplash; }
    }
    public string ProductName
    {
        get { return m_ProductName; }
    }
    public string ProcessName
    {
        get { return m_ProcessName; }
    }

	public EegReporter(InitializeMode initializeMode, string version)
	{
		m_InitializeMode = initializeMode;
		// A null version falls back to one obtained through EEGControlsUtils for this instance.
		m_Version = version!=null?version:EEGControlsUtils.GetVersion(this);
	}

    /// <summary>
    /// Returns false on an unknown mode, an expired or exhausted trial, a null options load, a
    /// cancelled browse dialog or a database open error; each such return skips all later steps and
    /// leaves Initialized false.
    /// </summary>
    public bool Initialize()
    {
		string regKeyExport;
		string regKeyPlugin;
		switch (m_InitializeMode)
		{
		    case InitializeMode.Reporter:
				m_ProductName = "EEG Reporter";
				m_ProcessName = "EegReporterApp";
				regKeyExport = @"SOFTWARE\CLASSES\CLSID\{73E96FAA-B1BA-436b-AD93-9B929105BEBB}";
				regKeyPlugin = @"SOFTWARE\CLASSES\CLSID\{F10C00AB-F21D-40b7-B65F-FADE213E0C61}";
				break;
		    case InitializeMode.Exporter:
				m_ProductName = "EEG Report Exporter";
				m_ProcessName = "ExportReports";
				regKeyExport = @"SOFTWARE\CLASSES\CLSID\{5A425016-1CE2-475e-BFCE-72A465404A32}";
				regKeyPlugin = @"SOFTWARE\CLASSES\CLSID\{7BAC720D-6575-4743-BB3F-D1A417A252F8}";
				break;
			// An unknown mode sets placeholder names and returns before any splash text or other
			// step.
			default:
				m_ProductName = "???";
				m_ProcessName = "???";
				regKeyExport = "0-0-0-0";
				regKeyPlugin = "0-0-0-0";
				return false;
		}

		// The splash is optional, so every status update is guarded; it exists only if OpenSplash
		// was called first.
		if (m_formSplash!=null)
		{
			m_formSplash.SetStatusText("Create main form...");
		}

		m_trialManager = new TrialManager(m_ProductName, regKeyExport, regKeyPlugin, 37985d, 90);
		// Only the expired and exhausted states stop initialization; the other listed states
		// continue.
		TrialManager.TrialStatus trialStatus = m_trialManager.CheckTrialStatus();
		switch (trialStatus)
		{
		    case TrialManager.TrialStatus.Normal:
				break;
		    case TrialManager.TrialStatus.IsTrial:
				break;
		    case TrialManager.TrialStatus.TrialExpired:
				return false;
		    case TrialManager.TrialStatus.TrialExhausted:
				return false;
		    case TrialManager.TrialStatus.HackerDetected:
				break;
		}

		if (m_formSplash!=null)
		{
			m_formSplash.SetStatusText("Load options...");
		}

		string dir = EegAnalyzer.GetApplicationDataDirectory();
		string optionsPath = Path.Combine(dir, c_OptionsFileName);
		// A null result aborts; the command line is copied into the options only after a
		// successful load.
		m_Options = ReporterOptions.Load(optionsPath);
		if (m_Options==null)
		{
			return false;
		}
		m_Options.CommandLine = m_CommandLine;

		// When DebugMessage contains the text "OsVersion", the OS version is shown in a message
		// box.
		if (m_Options.DebugMessage.IndexOf("OsVersion")!=-1) MessageBox.Show("Os version: "+Environment.OSVersion.ToString(), m_ProductName);

		if (m_formSplash!=null)
		{
			m_formSplash.SetStatusText("Connect to database...");
		}

		string dbPath = m_Options.DBPath;
		// If the saved path has no file, the user must pick one before any open attempt;
		// cancelling ends initialization.
		if (!File.Exists(dbPath))
		{
			FormBrowse formBrowse = new FormBrowse(dbPath, m_ProductName);
			formBrowse.BrowseMode = FormBrowse.BrowseModeEnum.DataBaseNotFound;
			DialogResult dialogResult = formBrowse.ShowDialog();
			if (dialogResult!=DialogResult.OK)
			{
				return false;
			}
			dbPath = formBrowse.FileName;
		}

		// Each pass tries to open dbPath. Success stores the database and writes the path back
		// into the options. A null result with an exception is fatal. A null result without one
		// (upgrade declined or failed) shows the browse dialog in select mode, so the loop repeats
		// until a file opens or the user cancels.
		while (true)
		{
			Exception ex = null;
			DatabaseImpl eegDatabase = OpenDatabase(dbPath, m_ProductName, ref ex);
			if (eegDatabase!=null) 
			{
				m_Database = eegDatabase;
				m_Options.DBPath = dbPath;
				break;
			}
			else
			{
				if (ex!=null)
				{
					string message = "Cannot open the database '"+dbPath+"'";
					// A message containing "file already in use" gets a short reason instead of
					// the raw exception text.
					if (ex.Message.IndexOf("file already in use")!=-1)
					{
						message += "\nbecause it's already in use.";
					}
					else
					{
						message += ".\n\n"+ex.Message;
					}
					message += "\n\n"+m_ProductName+" will not continue.";
					MessageBox.Show(message, m_ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			FormBrowse formBrowse = new FormBrowse(dbPath, m_ProductName);
			formBrowse.BrowseMode = FormBrowse.BrowseModeEnum.DataBaseSelect;
			DialogResult dialogResult = formBrowse.ShowDialog();
			if (dialogResult!=DialogResult.OK)
			{
				return false;
			}
			dbPath = formBrowse.FileName;
		}

		// Only Reporter mode builds the EEG selection form and the readers list; in Exporter mode
		// those properties stay null.
		if (m_InitializeMode==InitializeMode.Reporter)
		{
			if (m_formSplash!=null)
			{
				m_formSplash.SetStatusText("Create dialogs...");
			}

			m_FormSelectEEG = new FormSelectEEG(this);

			if (m_formSplash!=null)
			{
				m_formSplash.SetStatusText("Load list of readers...");
			}

			m_ReadersArray = new ReadersArray(this);
		}

		if (m_formSplash!=null)
		{
			m_formSplash.SetStatusText("Load list of institutions...");
		}

		// These objects are built after m_Database is set, and each receives this reporter.
		m_InstitutionsArray = new InstitutionsArray(this);

		if (m_formSplash!=null)
		{
			m_formSplash.SetStatusText("Load default settings...");
		}

		m_Defaults = new CDefaults(this);

		// The result of StartAllTransactions does not affect the return value of Initialize.
		StartAllTransactions();

		StartWorkingThread();

		m_bInitialized = true;
		return true;
    }

	/// <summary>
	/// Rebuilds the lists and defaults with the same mode rule, without reopening the database or
	/// touching the transactions.
	/// </summary>
	public void Reinitialize()
	{
		if (m_InitializeMode==InitializeMode.Reporter)
		{
			m_FormSelectEEG = new FormSelectEEG(this);
			m_ReadersArray = new ReadersArray(this);
		}
		m_InstitutionsArray = new InstitutionsArray(this);
		m_Defaults = new CDefaults(this);
	}
	
	/// <summary>
	/// The thread is aborted first so no queued work runs while transactions stop and the database
	/// is repaired; the repair result is not used here.
	/// </summary>
	public void ShutDown()
	{
		if (m_WorkingThreadClass!=null) m_WorkingThreadClass.AbortThread(WaitForIdleEnum.Abort);

		StopAllTransactionsAndTryToRepair();

		m_Database = null;

		m_bInitialized = false;
	}

	/// <summary>
	/// Each call replaces any earlier transaction object; the dataset is filled only when
	/// BeginTransaction on tblPhysicians succeeds.
	/// </summary>
	public bool StartTransactionPhysicians()
	{
		m_TransactionPhysicians = new TransactionImpl(m_Database);
		if (m_TransactionPhysicians.BeginTransaction("tblPhysicians", null, null))
		{
			FillDataSetPhysicians();
			return true;
		}
		return false;
	}

	private void FillDataSetPhysicians()
	{
		// Every physician column is read into the dataset table named "Physicians".
		m_TransactionPhysicians.CommandText = "SELECT tblPhysicians.PhysicianKey, tblPhysicians.LastName, tblPhysicians.FirstName, tblPhysicians.Degree, tblPhysicians.Title, tblPhysicians.Institution, tblPhysicians.Street1, tblPhysicians.Street2, tblPhysicians.City, tblPhysicians.State, tblPhysicians.Zip, tblPhysicians.Country, tblPhysicians.Fax, tblPhysicians.Phone, tblPhysicians.EMail, tblPhysicians.DateModified FROM tblPhysicians;";
		m_TransactionPhysicians.FillDataSet("Physicians");
	}

	/// <summary>
	/// Both transactions are attempted even if the first fails; the result is true only if both
	/// start.
	/// </summary>
	public bool StartAllTransactions()
	{
		bool Initialized = true;
		if (!StartTransactionPhysicians())
		{
			Initialized = false;
		}
		m_TasksTransaction = new TasksTransaction(m_Database);
		if (!m_TasksTransaction.StartTransaction())
		{
			Initialized = false;
		}
		return Initialized;
	}

	/// <summary>
	/// Returns true if at least one transaction was open; both references are nulled, so a second
	/// call returns false and the repair path gives up.
	/// </summary>
	public bool StopAllTransactions()
	{
		bool retVal = false;

		if (m_TransactionPhysicians!=null)
		{
			m_TransactionPhysicians.Commit();
			m_TransactionPhysicians.Close();
			m_TransactionPhysicians = null;
			retVal = true;
		}

		if (m_TasksTransaction!=null)
		{
			m_TasksTransaction.StopTransaction();
			m_TasksTransaction = null;
			retVal = true;
		}

		return retVal;
	}

	/// <summary>
	/// Returns the open database or null. ex is set only when the connection itself fails. A
	/// declined or failed upgrade closes the connection and returns null with ex still null, which
	/// the Initialize loop treats as a request to pick another file.
	/// </summary>
	public static DatabaseImpl OpenDatabase(string dbPath, string productName, ref Exception ex)
	{
		ex = null;
		DatabaseImpl eegDatabase = new DatabaseImpl(dbPath);
		if (!eegDatabase.OpenConnection())
		{
			ex = eegDatabase.Exception;
			return null;
		}

		Version oldVersion = eegDatabase.CheckDatabaseVersion();
		// Any difference from the required version, older or newer, leads to the upgrade prompt.
		if (oldVersion.CompareTo(eegDatabase.Version)!=0)
		{
			string requiredVersion = eegDatabase.Version.ToString();
			string message = "The database '"+dbPath+"' is out of date.\n\nDo you want to upgrade this database to version "+requiredVersion+" required for this EEG Reporter?\nIf you click 'No' you have to choose another database to continue.";
			DialogResult dialogResult = MessageBox.Show(message, productName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dialogResult == DialogResult.No)
			{
				eegDatabase.CloseConnection();
				return null;
			}
			string result = eegDatabase.UpgradeDatabaseVersion();
			// The upgrade reports success with "OK"; any other text is an error whose known
			// prefixes add a reason.
			if (result!="OK")
			{
				message = "The database '"+dbPath+"'\ncan not be upgraded to appropriate version";
				if (result.StartsWith("The database engine could not lock table"))
				{
					message += "\nbecause it's locked by another user or process";
				}
				else if (result.StartsWith("Could not find file"))
				{
					message += "\nbecause EEG Report template file not foud";
				}
				message += ".\n\nChoose another database to continue or reinstall application, please.";
				MessageBox.Show(message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				eegDatabase.CloseConnection();
				return null;
			}
		}
		return eegDatabase;
	}

	/// <summary>
	/// Forces Reporter mode before running Initialize, whatever mode the constructor received.
	/// </summary>
	public bool Startup()
	{
		m_InitializeMode = InitializeMode.Reporter;
		return Initialize();
	}


	/// <summary>
	/// Reads the physicians record status before the transactions are stopped, so a failed repair
	/// can look up who holds that record through a fresh transaction. The connection is reopened
	/// and transactions restarted whether or not the repair succeeded.
	/// </summary>
	public void DatabaseRepair()
	{
		RecordStatus recStatus = null;
		if (TransactionPhysicians!=null)
		{
			recStatus = TransactionPhysicians.RecordStatus;
		}

		if (StopAllTransactionsAndTryToRepair())
		{
			MessageBox.Show("Database has been repaired successfully.", m_ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		else
		{
			RecordStatus recordStatus = DatabaseLocker.GetRecordStatus(new TransactionImpl(m_Database), recStatus.TableName, recStatus.FieldName, recStatus.FieldValue);
			string message = "Database repair failed because it's in use. Please, try again later.";
			// The user is named only when non-empty, and the machine only alongside a user.
			if (recordStatus.CurrentUserName!="")
			{
				message += "\n\nExclusive user: '"+recordStatus.CurrentUserName+"'";
				if (recordStatus.CurrentUserMachine!="")
				{
					message += " on machine: '"+recordStatus.CurrentUserMachine+"'";
				}
			}
			MessageBox.Show(message, m_ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		Database.OpenConnection();
		StartAllTransactions();
	}

	/// <summary>
	/// Repair needs an exclusive connection, so the shared one is closed first. Returns false if no
	/// transaction was open, the exclusive open fails, or RepairAllTables fails. Once closed, the
	/// connection is left closed and callers reopen it.
	/// </summary>
	private bool StopAllTransactionsAndTryToRepair()
	{
		if (!StopAllTransactions())
		{
			return false;
		}

		Database.CloseConnection();
		if (!Database.OpenConnectionExclusive())
		{
			return false;
		}

		bool brc = Database.RepairAllTables();

		Database.CloseConnection();

		return brc;
	}

	public void StartWorkingThread()
	{
		// Each call creates and starts a new thread object, replacing the reference to any earlier
		// one.
		m_WorkingThreadClass = new QueuedThreadClass(ThreadModels.Busy, null);
		m_WorkingThreadClass.Name = "working thread";
		m_WorkingThreadClass.CreateAndStartThread();
	}		

	// SPLASH------------------------------------------------------------

	public void OpenSplash(TFormSplashMode splashMode)
	{
		// The splash is created once and reused, and its mode is set only at creation. A later
		// call with another mode shows the existing form in its first mode. An unknown initialize
		// mode leaves it null and nothing is shown.
		if (m_formSplash==null)
		{
			switch (m_InitializeMode)
			{
			    case InitializeMode.Reporter:
					m_formSplash = new FormSplash(m_Version);
					break;
			    case InitializeMode.Exporter:
					m_formSplash = new FormExportSplash(m_Version);
					break;
			}
			if (m_formSplash!=null)
			{
				m_formSplash.SetMode(splashMode);
			}
		}
		if (m_formSplash!=null)
		{
			((Form)m_formSplash).Show();
		}
	}

	public void CloseSplash()
	{
		((Form)m_formSplash).Close();
		((Form)m_formSplash).Dispose();
		// Cleared so the next OpenSplash builds a new form and Initialize stops sending status
		// text.
		m_formSplash = null;
	}
	

	// SHOW------------------------------------------------------------

	public void ShowAbout(EegReportControl eegReportControl)
	{
		// The about box is the splash form opened in About mode.
		OpenSplash(TFormSplashMode.About);
	}

	public DialogResult ShowReportSelectDialog(string selectedName, EegReport eegReport)
	{
		// Lists archive rows using the grid's fields, sorted by the column named in
		// Defaults.EEG_or_EMU. The given name becomes the single NewEEG entry, and a null
		// Initialize result cancels without showing the form.
		string sqlQuery = "SELECT "+FormSelectEEG.GetGridFields()+" FROM tblArchive";
		sqlQuery += " ORDER BY "+Defaults.EEG_or_EMU;
		FormSelectEEG.NewEEG = new string[] {selectedName};
		FormSelectEEG.EegReport = eegReport;
		if (FormSelectEEG.Initialize(0, 0, sqlQuery) == null)
		{
			return DialogResult.Cancel;
		}
		return FormSelectEEG.ShowDialog();
	}

	public void DeleteReportFromDatabase(string eegName)
	{
		// Single quotes are doubled for the SQL literal, so a'b becomes 'a''b'.
		string where = Defaults.EEG_or_EMU+"='"+eegName.Replace("'", "''")+"'";
		DatabaseUtil.DeleteFromTable(Database, c_tblArchive, where);
	}

	/// <summary>
	/// Returns true when a matching archive row exists, warning the user first only if showMessage
	/// is set.
	/// </summary>
	public bool ReportExistsInDatabase(string eegName, bool showMessage)
	{
		string where = Defaults.EEG_or_EMU+"='"+eegName.Replace("'", "''")+"'";
		if (DatabaseUtil.RecordExists(Database, c_tblArchive, where))
		{
			if (showMessage)
			{
				string message = "Report for exam with EEG name '"+eegName+"' already exists in database.\nIf you want to replace it with new one delete the old one first\n";
				MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return true;
		}
		return false;
	}
}

}
