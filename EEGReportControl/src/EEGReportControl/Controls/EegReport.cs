/*
 * Coordinates one EEG report between the report control, its task and option editors, the
 * derivatives generator, the text filler, the archive database and the MS Word engine. EEG data
 * info comes first, from an application link, an exam file or the plugin client.
 * StartTransactionEEG then opens the database record that UseExisting and FillDataSetEEG work on,
 * and StopTransactionEEG commits it. CreateWordReportEngine must precede StartWordReportEngine and
 * LoadReportToWordReport, which copies a template to disk and loads it into Word. Generation
 * computes derivatives and fills the document from current parameters, while AcceptManualChanges
 * reads edits in the document back into the parameters when the Word form closes or before
 * archiving.
 */
using EegAnalyzersB;
using EegControls;
using EEGDatabase;
using EEGReportControl.Options;
using EEGReportControl.Tasks;
using System;
using System.IO;
using System.Windows.Forms;
using WordReport;

namespace EEGReportControl.Controls
{
  /// <summary>
  /// EegReport is intermediate logic class between EegReportControl and WordReportEngine.
  /// </summary>
  public class EegReport : IWbWordReportEngineClient, System.Collections.IEnumerable
  {
    #region Private Fields
    EegReporter m_EegReporter;
    EegReportControl m_EegReportControl;
    EegReportSourceType m_eegReportSource;
    TasksArray m_TasksArray;							//!< holds array with all the tasks
    DerivativesGenerator m_DerivativesGenerator;  //!< derivative generator
    TransactionEEG m_TransactionEEG;			        //!< database
    TextReportFiller m_TextReportFiller;			    //!< knows how to fill the text report;

    /// <summary>
    /// Worker thread taken from the reporter at construction; StartWordReportEngine aborts it
    /// before starting the Word engine.
    /// </summary>
    QueuedThreadClass m_WorkingThreadClass;
    /// <summary>
    /// Null until CreateWordReportEngine runs; Generate, Archive and the parameterless
    /// AcceptManualChanges use it without a null check.
    /// </summary>
    WbWordReportEngine m_WordReportEngine;

    bool m_IsArchiving;	// switches certain toolbar buttons off, like "Show report"
    bool m_IsLoading;	  // switches certain toolbar buttons off, like "Show report"
    bool m_ArchiveRejected; // switches certain toolbar buttons off, like "Show report"

    EegDataInfo m_EegDataInfo; // EEG file info received from EEG import processes.
    /// <summary>
    /// Path of the template copy loaded into Word, set by LoadReportToWordReport from
    /// CreateReportTemplateFile or through the ReportPath setter.
    /// </summary>
    private string m_ReportPath = "";
    #endregion Private Fields

    #region Public Properties
    /// <summary>
    /// Eeg reporter application object
    /// </summary>
    public EegReporter EegReporter
    {
      get
      {
        return m_EegReporter;
      }
    }
    public EegReportControl EegReportControl
    {
      get
      {
        return m_EegReportControl;
      }
    }

    /// <summary>
    /// an EEGReport holds an array of always the same tasks
    /// </summary>
    public TasksArray TasksArray
    {
      get { return m_TasksArray; }
    }

    /// <summary>
    /// derivative generator
    /// </summary>
    public DerivativesGenerator DerivativesGenerator
    {
      get { return m_DerivativesGenerator; }
    }

    /// <summary>
    /// database
    /// </summary>
    public TransactionEEG TransactionEEG
    {
      get { return m_TransactionEEG; }
      set { m_TransactionEEG = value; }
    }

    /// <summary>
    /// Reading the report is an important task. It holds many things (EEG file name too), so
    /// everybody would want to access it.
    /// </summary>
    public EditorID EditorID
    {
      get
      {
        // Looked up in the task array on every access rather than held in a field, so it returns
        // whatever leaf editor of that type the array currently has.
        return (EditorID)m_TasksArray.EditorByType(typeof(EditorID), NodeType.Leaf);
      }
    }

    public EegReportSourceType EegReportSource
    {
      get { return m_eegReportSource; }
      set { m_eegReportSource = value; }
    }

    public bool IsArchiving
    {
      get { return m_IsArchiving; }
      set { m_IsArchiving = value; }
    }

    public bool IsLoading
    {
      get { return m_IsLoading; }
      set { m_IsLoading = value; }
    }

    public bool ArchiveRejected
    {
      get { return m_ArchiveRejected; }
      set { m_ArchiveRejected = value; }
    }

    /// <summary>
    /// EEG info from import process.
    /// </summary>
    public EegDataInfo EegDataInfo
    {
      get { return m_EegDataInfo; }
    }

    /// <summary>
    /// Word report engine object.
    /// </summary>
    public WbWordReportEngine WordReportEngine
    {
      get { return m_WordReportEngine; }
    }

    public string ReportPath
    {
      set 
      {
        m_ReportPath = value; 
      }
    }
    #endregion Public Properties

    #region Lifecycle
    /// <summary>
    /// The generator, task array and text filler are each handed this instance; the Word engine is
    /// created separately by CreateWordReportEngine.
    /// </summary>
    public EegReport(EegReporter eegReporter, EegReportControl eegReportControl)
    {
      m_EegReporter = eegReporter;
      m_EegReportControl = eegReportControl;

      m_WorkingThreadClass = m_EegReporter.WorkingThreadClass;

      // create the DerivativesGenerator
      m_DerivativesGenerator = new DerivativesGenerator(this);

      // create the Array
      m_TasksArray = new TasksArray(this);

      // create the TextReportFiller
      m_TextReportFiller = new TextReportFiller(this);
    }
    #endregion Lifecycle

    #region Public Members
    // called by clients
    public void ResetEegReport()
    {
      // Editors and derivatives are cleared before the caption is refreshed, then the option
      // editors save their current items before the text filler is reset.
      m_TasksArray.ResetEditors();

      DerivativesGenerator.Reset();

      m_EegReportControl.UpdateFormCaption();

      foreach (OptionEditorImpl optionEditor in m_EegReportControl.OptionsArray)
      {
        optionEditor.SaveItemsToGenerate();
      }

      m_TextReportFiller.Reset();
    }

    /// <summary>
    /// Must run before StartWordReportEngine or LoadReportToWordReport. The closed-form handler
    /// pulls the user's edits in Word back into the parameters when the Word form closes.
    /// </summary>
    public void CreateWordReportEngine()
    {
      m_WordReportEngine = new WbWordReportEngine(this, m_EegReportControl.ParentForm);
      m_WordReportEngine.WordReportFormClosedEvent += new WbWordReportEngine.WordReportFormClosedHandler(m_WordReportEngine_WordReportFormClosedEvent);
    }
    /// <summary>
    /// Starts the engine made by CreateWordReportEngine in inline mode and passes the
    /// ShowGenerateButton option to its Generate button.
    /// </summary>
    public void StartWordReportEngine(bool bThreaded)
    {
      StartMSWordMode mode;

      mode = (bThreaded ? StartMSWordMode.Threaded : StartMSWordMode.Inline);
      if (Environment.OSVersion.ToString().StartsWith("Microsoft Windows NT 4"))
      {
        mode = StartMSWordMode.Inline;
      }
      mode = StartMSWordMode.Inline;

      m_WorkingThreadClass.AbortThread(WaitForIdleEnum.RETURN_ON_TIMEOUT);
      m_WorkingThreadClass = null;

      m_WordReportEngine.StartEngine(m_WorkingThreadClass, mode);
      m_WordReportEngine.WbWordReportControl.SetGenerateButton(m_EegReporter.Options.ShowGenerateButton);
    }
    /// <summary>
    /// Loads the template into Word only when the installed Word versions include 14.0. Returns
    /// false when there is no engine, when another version is installed, or when no template file
    /// could be made.
    /// </summary>
    public bool LoadReportToWordReport()
    {
      if (m_WordReportEngine == null)
      {
        return false;
      }

      string test = m_WordReportEngine.ReportWordApplication.WordVersions;
      // When the DebugMessage option contains WordVersion, the installed Word and IE versions are
      // shown before the version check.
      if (m_EegReporter.Options.DebugMessage.IndexOf("WordVersion") != -1)
      {
        string s = "MS Word versions installed: " + test + "\nIE version: " + WbWordReportEngine.IEVersion + "\n\nBuild for Word 14.0 (2010)";
        MessageBox.Show(s, "EEG Reporter");
      }

      if (test.IndexOf("14.0") == -1)
      return false;

      // A previous archive rejection is cleared and IsLoading is raised before the load starts;
      // per the field notes, these flags switch toolbar buttons such as Show report.
      m_ArchiveRejected = false;
      m_IsLoading = true;

      // The control's ReportLoaded handler is attached before LoadReport so it can receive the
      // loaded event for this load.
      m_WordReportEngine.ReportLoadedEvent += new WbWordReportEngine.ReportLoadedHandler(m_EegReportControl.ReportLoaded);
      if (m_WordReportEngine != null && m_WordReportEngine.ReportWordApplication.WordVersions.IndexOf("14.0") != -1)
      {
        // CreateReportTemplateFile returns an empty string only after it has already shown an
        // error about a missing installed template.
        m_ReportPath = CreateReportTemplateFile();
        if (m_ReportPath == "")
        {
          return false;
        }

        LoadReportMode loadMode = (m_EegReportControl.ReportPlugin == null) ? LoadReportMode.ReadOnly : LoadReportMode.Editable;
        loadMode = LoadReportMode.Editable;   // HACK!!
        m_WordReportEngine.LoadReport(m_ReportPath, loadMode);
      }

      return true;
    }

    /// <summary>
    /// Gets EEG file info from import process.
    /// </summary>
    /// <returns></returns>
    public Exception GetEegDataInfoFromImport(string filePath)
    {
      // Returns null on success and an Exception describing the failure otherwise, without
      // throwing it. With ImportingFromApp set and an empty filePath, the info is read from the
      // current EEG application link. Every other case reads an exam file, and the user is asked
      // to pick one when filePath is empty.
      if (this.EegReporter.Options.ImportingFromApp && filePath == "")
      {
        // Without a current link nothing can be imported, so an exception is returned at once.
        EegAppLinks.EegAppLink eegAppLink = this.EegReporter.Options.EegAppLinks.CurrentEegAppLink;
        if (eegAppLink == null)
        {
          return new Exception("No EEG application link is available.");
        }

        Exception exc = null;
        // GetEegDataInfo reports its failure through exc, which is returned as it is.
        m_EegDataInfo = eegAppLink.GetEegDataInfo(ref exc);
        if (m_EegDataInfo == null)
        {
          return exc;
        }

        // filePath is empty on this branch, so the import directory is set only when a path is
        // given.
        if (filePath != "")
          this.EegReporter.Options.EegImportDirectory = Path.GetDirectoryName(filePath);
      }
      else
      {
        if (filePath == "")
        {
          #region Show Open File Browse Dialog
          // The dialog opens in the last import directory with the last used filter selected; both
          // are updated after a successful read below.
          OpenFileDialog openFileDialog1 = new OpenFileDialog();
          openFileDialog1.DefaultExt = "*.eeg";
          openFileDialog1.Filter = "SELRIVIA-1 files (*.eeg)|*.eeg|EegToGo files (*.exe)|*.exe|Telefactor files (*.qqq)|*.qqq|Nihon Kohden files (*.eeg)|*.eeg|EDF files (*.edf)|*.edf|All files (*.*)|*.*";
          openFileDialog1.Title = "Open EEG file";
          openFileDialog1.InitialDirectory = m_EegReporter.Options.EegImportDirectory;

          openFileDialog1.FilterIndex = m_EegReporter.Options.EegDefaultType;

          // Cancelling is returned as an exception rather than null, so callers treat it as a
          // failure.
          if (openFileDialog1.ShowDialog() != DialogResult.OK)
          {
            return new Exception("Canceled by user");
          }

          filePath = openFileDialog1.FileName;
          #endregion Show Open File Browse Dialog
        }

        Exception exc = null;
        m_EegDataInfo = EegDataInfo.GetEegDataInfoFromExamFile(filePath, ref exc);
        // A null result with no exception is reported as an unsupported file format naming the
        // file; otherwise the reader's message is wrapped in a new exception.
        if (m_EegDataInfo == null)
        {
          string strError = "";
          if (exc == null)
          {
            strError = "File '" + filePath + "'\nhas unsupported EEG file format";
          }
          else
          {
            strError = exc.Message;
          }

          exc = new Exception(strError);
          return exc;
        }

        // Remembering the directory and filter index makes the next dialog start where this one
        // ended. For example, a FileFormat beginning with EDF yields index 5, the EDF entry in the
        // filter list.
        this.EegReporter.Options.EegImportDirectory = Path.GetDirectoryName(filePath);
        this.EegReporter.Options.EegDefaultType = GetEegTypeByFileFormat(m_EegDataInfo.FileFormat);
      }

      return null;
    }

    /// <summary>
    /// Maps a FileFormat prefix to the 1-based filter index of the open dialog's list: SELRIVIA 1,
    /// EEG2GO 2, TUFF 3, NihonKohden 4, EDF 5. Any other format falls back to 1.
    /// </summary>
    private int GetEegTypeByFileFormat(string eegFileFormat)
    {
      if (eegFileFormat.StartsWith("SELRIVIA"))
      {
        return 1;
      }
      else if (eegFileFormat.StartsWith("EEG2GO"))
      {
        return 2;
      }
      if (eegFileFormat.StartsWith("TUFF"))
      {
        return 3;
      }
      if (eegFileFormat.StartsWith("NihonKohden"))
      {
        return 4;
      }
      if (eegFileFormat.StartsWith("EDF"))
      {
        return 5;
      }
      return 1;
    }

    /// <summary>
    /// Reads EEG info through the report plugin. On failure the exception detail is dropped and
    /// only false is returned.
    /// </summary>
    public bool GetEegDataInfoFromClient()
    {
      Exception exc = null;
      m_EegDataInfo = EegDataInfo.GetEegDataInfoFromClient(m_EegReportControl.ReportPlugin, ref exc);
      if (m_EegDataInfo == null)
      {
        return false;
      }

      return true;
    }
    #endregion Public Members

    #region Implementation
    /// called by report control form
    public bool ReportDataChangedCompareToArchive()
    {
      // True when any task editor's parameters or the derivative parameters differ from the
      // archived copy; the editors are checked first. ShowReport uses the result for the Archive
      // button.
      if (ReportEditorsDataChanged())
        return true;

      if (!m_DerivativesGenerator.CompareParamsToArchived())
        return true;

      return false;
    }

    public bool ReportEditorsDataChanged()
    {
      // Enumerating this walks TasksArray, so every element must be a TaskEditorImpl or the
      // foreach cast throws InvalidCastException.
      foreach (TaskEditorImpl task in this)
      {
        if (!task.CompareParamsToArchived())
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Stops at the first task or option editor that asks for regeneration; returns false only when
    /// none does.
    /// </summary>
    public bool DerivativeGenerationRequired()
    {
      // check tasks
      foreach (TaskEditorImpl task in this)
      {
        if (task.DerivativeGenerationRequired())
          return true;
      }

      // check options
      foreach (OptionEditorImpl opt in m_EegReportControl.OptionsArray)
      {
        if (opt.DerivativeGenerationRequired())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Regenerates derivatives first if any editor needs it, so the preview reflects current
    /// inputs. messageText only decides whether there is anything to show: with both conclusion and
    /// comment empty no dialog appears. The dialog itself receives the two texts separately,
    /// together with the badness range.
    /// </summary>
    public void ShowConclusion()
    {
      if (m_DerivativesGenerator == null)
        return;

      // set the data for the derivatives
      if (DerivativeGenerationRequired())
        GenerateDerivatives();

      string messageText = "";

      string conclusionText = "";
      string commentText = "";
      TBadness badness = TBadness.Normal;

      conclusionText = m_DerivativesGenerator.Conclusion;
      badness = m_DerivativesGenerator.BadnessRange;

      if (conclusionText != null && conclusionText != "")
        messageText += "Conclusion:\n" + conclusionText;

      commentText = m_DerivativesGenerator.Comment;
      if (commentText != null && commentText != "")
        messageText += "Comment:\n" + commentText;

      if (messageText != "")
      {
        MessageForm messageForm = new MessageForm(conclusionText, commentText, "Preview report", badness);
        messageForm.ShowDialog();
      }
    }

    /// calls GenerateDerivatives on the DerivativesGenerator object
    /// also tells all the param editors to save their items, so which were previously
    /// selected do not get selected in the next go round
    /// returns true if ok
    public bool GenerateDerivatives()
    {
      if (m_DerivativesGenerator == null)
        return false;

      if (m_EegReporter.Options.DebugMessage.IndexOf("TraceDerivativesGeneration") != -1)
        MessageBox.Show("Report will be " + (EegReportSource == EegReportSourceType.FromDB ? "re" : "") + "generated", "EEG Reporter");

      // A failed generation returns before any task or option editor saves its items.
      if (!m_DerivativesGenerator.GenerateDerivatives())
        return false;

      // call save items on all the param editors first, so that previously selected
      // items don't refill, eg, the poly items on the generate.
      foreach (TaskEditorImpl task in this)
      {
        task.SaveItemsToGenerate();
      }

      // call save items on all the option editors first, so that previously selected
      // items don't refill, don't select things wrongly in GetParamsFromReportControl.
      foreach (OptionEditorImpl optionEditor in m_EegReportControl.OptionsArray)
      {
        optionEditor.SaveItemsToGenerate();
      }

      return true;
    }

    /// <summary>
    /// The MSWord path needs an engine and Word 14.0 in the version list; otherwise an error box is
    /// shown and no report appears.
    /// </summary>
    public void ShowReport(ReportEngineType engineType)
    {

      switch (engineType)
      {
        case EegReport.ReportEngineType.MSWord:
          if( m_WordReportEngine != null && WbWordReportEngine.WordVersions.IndexOf("14.0") != -1)
        {

          // The Word control is read-only whenever the parent form's caption contains [Read Only].
          m_WordReportEngine.WbWordReportControl.ReadOnly = (m_EegReportControl.ParentForm.Text.IndexOf("[Read Only]") != -1);

          // The comparison with the archive is made before any regeneration below, and its result
          // goes to SetArchiveButton.
          bool bDataChanged = ReportDataChangedCompareToArchive();
          m_WordReportEngine.WbWordReportControl.SetArchiveButton(bDataChanged);

          // Derivatives are regenerated when needed before the Word control is shown.
          if (DerivativeGenerationRequired())
            GenerateDerivatives();

          m_WordReportEngine.ShowWordReportControl();
        }
        else
        {
          MessageBox.Show("Cannot create MS Word Report Engine.\nMS Word EEG Report will not be generated.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        break;
        case EegReport.ReportEngineType.RichEdit:
          // The RichEdit report is opened with bEditable false.
          ShowRichEditReport(false);
          break;
        case EegReport.ReportEngineType.Html:
          break;
      }
    }

    /// <summary>
    /// Commits and closes any open transaction first, then begins one on the archive table for
    /// eegName. Returns whether the record exists. An Unavailable record status is reported to the
    /// user as a database connection problem, and false is returned.
    /// </summary>
    public bool StartTransactionEEG(string eegName)
    {
      StopTransactionEEG();

      m_TransactionEEG = new TransactionEEG(this.EegReporter.Database);
      bool bExists = m_TransactionEEG.BeginTransaction(
        this.EegReporter.TblArchive,
        this.EegReporter.Defaults.EEG_or_EMU,
        eegName);
      if (!bExists && m_TransactionEEG.RecordStatus.RecordStatusEnum == RecordStatusEnum.Unavailable)
      {
        string s = "Report status for exam " + eegName + " is unavailable from database.\nCheck database connection an try again, please.";
        MessageBox.Show(s, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      return bExists;
    }
    /// <summary>
    /// Does nothing when no transaction is open. Otherwise it commits before closing and clears the
    /// field, so the next StartTransactionEEG begins fresh.
    /// </summary>
    public void StopTransactionEEG()
    {
      if (m_TransactionEEG != null)
      {
        m_TransactionEEG.Commit();
        m_TransactionEEG.Close();
        m_TransactionEEG = null;
      }
    }

    /// <summary>
    /// Requires an open transaction from StartTransactionEEG; the EEG name comes from its
    /// RecordStatus field value. Single quotes are doubled so the name fits inside the SQL string
    /// literals.
    /// </summary>
    public bool FillDataSetEEG()
    {
      string eegName = m_TransactionEEG.RecordStatus.FieldValue.ToString();
      eegName = eegName.Replace("'", "''");
      // Every listed table is filtered on the same EEG name with no other join condition. A row
      // comes back only when each of the nineteen tables holds at least one row for that EEG.
      m_TransactionEEG.CommandText =
        "SELECT tblArchive.*, " +
          "tblAlpha.AlphaAmount, tblAlpha.AlphaAmplitude, tblAlpha.AlphaFrequency, tblAlpha.AlphaLaterality, tblAlpha.AlphaLocation, " +
          "tblBackground.BackgroundAmplitude, tblBackground.BackgroundSymmetry, tblBackground.BackgroundContinuity, tblBackground.NoWakingEEG, " +
          "tblSpectrum.SpectrumBeta, tblSpectrum.SpectrumTheta, tblSpectrum.SpectrumDelta, tblSpectrum.SpectrumSpecialSlowForms, " +
          "tblNormtorsaNornts1.NormtorsaNornts1Amount, tblNormtorsaNornts1.NormtorsaNornts1Character, tblNormtorsaNornts1.NormtorsaNornts1Amplitude, tblNormtorsaNornts1.NormtorsaNornts1Laterality, tblNormtorsaNornts1.NormtorsaNornts1Location, " +
          "tblNormtorsaNornts2.NormtorsaNornts2Amount, tblNormtorsaNornts2.NormtorsaNornts2Character, tblNormtorsaNornts2.NormtorsaNornts2Amplitude, tblNormtorsaNornts2.NormtorsaNornts2Laterality, tblNormtorsaNornts2.NormtorsaNornts2Location, " +
          "tblNormtorsaNornts3.NormtorsaNornts3Amount, tblNormtorsaNornts3.NormtorsaNornts3Character, tblNormtorsaNornts3.NormtorsaNornts3Amplitude, tblNormtorsaNornts3.NormtorsaNornts3Laterality, tblNormtorsaNornts3.NormtorsaNornts3Location, " +
          "tblFocalSlow1.FocalSlow1Amount, tblFocalSlow1.FocalSlow1Duration, tblFocalSlow1.FocalSlow1Amplitude, tblFocalSlow1.FocalSlow1Laterality, tblFocalSlow1.FocalSlow1Location, " +
          "tblFocalSlow2.FocalSlow2Amount, tblFocalSlow2.FocalSlow2Duration, tblFocalSlow2.FocalSlow2Amplitude, tblFocalSlow2.FocalSlow2Laterality, tblFocalSlow2.FocalSlow2Location, " +
          "tblFocalSlow3.FocalSlow3Amount, tblFocalSlow3.FocalSlow3Duration, tblFocalSlow3.FocalSlow3Amplitude, tblFocalSlow3.FocalSlow3Laterality, tblFocalSlow3.FocalSlow3Location, " +
          "tblSpikes1.Spikes1Amount, tblSpikes1.Spikes1Character, tblSpikes1.Spikes1Amplitude, tblSpikes1.Spikes1Laterality, tblSpikes1.Spikes1Location, " +
          "tblSpikes2.Spikes2Amount, tblSpikes2.Spikes2Character, tblSpikes2.Spikes2Amplitude, tblSpikes2.Spikes2Laterality, tblSpikes2.Spikes2Location, " +
          "tblSpikes3.Spikes3Amount, tblSpikes3.Spikes3Character, tblSpikes3.Spikes3Amplitude, tblSpikes3.Spikes3Laterality, tblSpikes3.Spikes3Location, " +
          "tblSeizures1.Seizures1Amount, tblSeizures1.Seizures1Character, tblSeizures1.Seizures1Laterality, tblSeizures1.Seizures1Location, " +
          "tblSeizures2.Seizures2Amount, tblSeizures2.Seizures2Character, tblSeizures2.Seizures2Laterality, tblSeizures2.Seizures2Location, " +
          "tblSeizures3.Seizures3Amount, tblSeizures3.Seizures3Character, tblSeizures3.Seizures3Laterality, tblSeizures3.Seizures3Location, " +
          "tblPhotic.PhoticAmount, tblPhotic.PhoticCharacter, tblPhotic.PhoticAmplitude, tblPhotic.PhoticLaterality, tblPhotic.PhoticLocation, " +
          "tblHyperventilation.HyperventilationAmount, tblHyperventilation.HyperventilationCharacter, tblHyperventilation.HyperventilationAmplitude, tblHyperventilation.HyperventilationLaterality, tblHyperventilation.HyperventilationLocation, " +
          "tblSleep.* " +
        "FROM tblArchive, tblAlpha, tblBackground, tblSpectrum, " +
          "tblNormtorsaNornts1, tblNormtorsaNornts2, tblNormtorsaNornts3, " +
          "tblFocalSlow1, tblFocalSlow2, tblFocalSlow3, " +
          "tblSpikes1, tblSpikes2, tblSpikes3, " +
          "tblSeizures1, tblSeizures2, tblSeizures3, tblPhotic, tblHyperventilation, tblSleep " +
        "WHERE tblArchive.EEG='" + eegName + "' " +
          "AND tblAlpha.EEG='" + eegName + "' " +
          "AND tblBackground.EEG='" + eegName + "' " +
          "AND tblSpectrum.EEG='" + eegName + "' " +
          "AND tblNormtorsaNornts1.EEG='" + eegName + "' " +
          "AND tblNormtorsaNornts2.EEG='" + eegName + "' " +
          "AND tblNormtorsaNornts3.EEG='" + eegName + "' " +
          "AND tblFocalSlow1.EEG='" + eegName + "' " +
          "AND tblFocalSlow2.EEG='" + eegName + "' " +
          "AND tblFocalSlow3.EEG='" + eegName + "' " +
          "AND tblSpikes1.EEG='" + eegName + "' " +
          "AND tblSpikes2.EEG='" + eegName + "' " +
          "AND tblSpikes3.EEG='" + eegName + "' " +
          "AND tblSeizures1.EEG='" + eegName + "' " +
          "AND tblSeizures2.EEG='" + eegName + "' " +
          "AND tblSeizures3.EEG='" + eegName + "' " +
          "AND tblPhotic.EEG='" + eegName + "' " +
          "AND tblHyperventilation.EEG='" + eegName + "' " +
          "AND tblSleep.EEG='" + eegName + "';";
      // FillDataSet gets the same EEG_or_EMU default that BeginTransaction received.
      return m_TransactionEEG.FillDataSet(m_EegReporter.Defaults.EEG_or_EMU);
    }

    /// <summary>
    /// The dialog appears only when the record status is not Free; otherwise New is returned with
    /// no prompt.
    /// </summary>
    public UseExistingResult UseExisting(string eegName)
    {
      UseExistingResult result = UseExistingResult.New;
      if (m_TransactionEEG.RecordStatus.RecordStatusEnum != RecordStatusEnum.Free)
      {
        FormUseNewExisting dlg = new FormUseNewExisting();
        result = dlg.Show(eegName);
        switch (result)
        {
          case UseExistingResult.New:
            // Choosing New deletes the stored report for eegName from the database.
            this.EegReporter.DeleteReportFromDatabase(eegName);
            break;

          case UseExistingResult.Cancel:
            // Cancel ends the transaction and leaves m_TransactionEEG null, so FillDataSetEEG must
            // not be called afterwards until a new transaction starts.
            StopTransactionEEG();
            break;

          case UseExistingResult.Existing:
            break;
        }
      }

      return result;
    }
    /// creates a report template file from the report template stored in the database,
    /// or from the installed template file, so that it can be loaded into word.
    public string CreateReportTemplateFile()
    {
      // Template sources are tried in order: the institution's template from tblInstitutions, then
      // Defaults.ReportTemplate, then the installed file. Returns the written path, or an empty
      // string after an error box when the installed file is missing.
      string fileName = "";

      // get the report template from the database
      // first, try from the institution, then default

      Byte[] reportTemplate = null;
      // The institution lookup runs only when a non-empty institution name is set; the name's
      // single quotes are doubled for the SQL literal.
      if (EditorID.Params.ReadersAndInstitution.Institution != null
        && EditorID.Params.ReadersAndInstitution.Institution.Name != "")
      {
        QueryImpl query = this.EegReporter.Database.NewQuery();
        if (query != null)
        {
          query.Add("SELECT InstitutionReportTemplate");
          query.Add("FROM tblInstitutions WHERE InstitutionName = '"
            + EditorID.Params.ReadersAndInstitution.Institution.Name.Replace("'", "''") + "'");

          query.Open();
          if (!query.EOF)
          {
            reportTemplate = (Byte[])query.FieldObjectByName("InstitutionReportTemplate");
          }

          query.Close();
          query = null;
        }
      }

      // Falls back to the default template when no institution template was found.
      if (reportTemplate == null)
      {
        reportTemplate = this.EegReporter.Defaults.ReportTemplate;
      }

      // try to save off the doc using the user's defined name format
      string path = Path.GetTempPath();
      // A plugin host writes to the temporary folder, while the standalone app writes to the user's
      // application data folder.
      if (m_EegReportControl.ReportPlugin == null)
      {
        path = Application.UserAppDataPath + @"\";
      }

      // The file name is built from the patient's names and the current time; an empty result from
      // CreateNewEEGName falls back to a new GUID.
      string savedFileName = EEGControlsUtils.CreateNewEEGName(EditorID.Params.LastName, EditorID.Params.FirstName, DateTime.Now);
      if (savedFileName != "")
      {
        fileName = path + savedFileName + ".doc";
      }
      else
      {
        fileName = path + System.Guid.NewGuid().ToString() + ".doc";
      }

      // Angle brackets are removed because Windows does not allow them in file names.
      fileName = fileName.Replace("<", "");
      fileName = fileName.Replace(">", "");

      if (reportTemplate != null)
      {
        // create a new file out of the blob
        if (File.Exists(fileName))
        {
          // FileMode.CreateNew throws when the file exists, so an earlier file with the same name
          // is deleted first.
          File.Delete(fileName);
        }
        MemoryStream memoryStream = new MemoryStream(reportTemplate, 0, reportTemplate.Length);
        FileStream fileStream = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
        memoryStream.WriteTo(fileStream);

        memoryStream.Close();
        fileStream.Close();
      }
      else
      {
        // legacy... from the install location
        string appDataDir = EegAnalyzer.GetApplicationDataDirectory();
        // Only the file name part of RptPath is used, looked up in the application data directory.
        string appFileName = System.IO.Path.Combine(appDataDir, System.IO.Path.GetFileName(this.EegReporter.Options.RptPath));

        // copy in the app file
        if (File.Exists(appFileName))
        {
          // An existing target file is overwritten.
          File.Copy(appFileName, fileName, true);
        }
        else
        {
          string errorMsgText = "Cannot find template file '" + appFileName + "'"
            + "\n\nEEG Report will not be shown."
            + "\nPlease, repair the installation and try again.";
          MessageBox.Show(errorMsgText, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return "";
        }
      }

      return fileName;
    }

    /// <summary>
    /// Checks the EEG name typed in the ID form against Params.EEGName and applies it when
    /// accepted. An unchanged name, after trimming, returns true at once. On most rejections the
    /// text box is reset to the stored name, and errorMessage is set only for an empty name on an
    /// existing report.
    /// </summary>
    public bool EegNameChangeValid(ref string errorMessage)
    {
      TextBox textBox = ((FormID)EditorID.EditorForm).TextEEG;
      string eegName = textBox.Text.Trim();
      string paramsEegName = EditorID.Params.EEGName;
      if (eegName == paramsEegName)
        return true;

      if (EegReportSource == EegReportSourceType.New)
      {
        // A name given for the first time to a new report is refused if it is already in the
        // database. Otherwise the name is stored, a transaction is opened, derivatives are
        // generated and the template is loaded into Word, and the load result is returned.
        if (paramsEegName == "" && eegName != "")
        {
          // A new report form.  Begin the transaction to create it in the database.
          if (m_EegReporter.ReportExistsInDatabase(eegName, true))
          {
            textBox.Text = paramsEegName;
            return false;
          }

          EditorID.Params.EEGName = eegName;

          StartTransactionEEG(eegName);
          m_EegReportControl.RefreshQuickSearchToolbarAndCaption();
          m_EegReportControl.EnableReportShow(false);
          GenerateDerivatives();
          return LoadReportToWordReport();
        }
        else
        {
          // Any other change on a new report, such as clearing or replacing an already set name,
          // ends the transaction and is accepted without changing Params.EEGName.
          StopTransactionEEG();
          return true;
        }
      }
      else
      {
        if (eegName == "")
        {
          errorMessage = "Enter EEG name, it can't be empty.";
          return false;
        }

        // Renaming an existing report that has an open transaction asks for confirmation;
        // answering No restores the old name.
        if (m_TransactionEEG != null)
        {
         
          string s = "Do you really want to change EEG name '" + paramsEegName + "' to '" + eegName + "' ?";
          DialogResult result = MessageBox.Show(s, 
                                                "EEG Reporter", 
                                                MessageBoxButtons.YesNo, 
                                                MessageBoxIcon.Question);
          if (result == DialogResult.No)
          {
            textBox.Text = paramsEegName;
            return false;
          }
        }

        // A name already in the database is refused; here the text box keeps the typed name.
        if (m_EegReporter.ReportExistsInDatabase(eegName, true))
        {
          return false;
        }

        EditorID.Params.EEGName = eegName;
        // StartTransactionEEG commits the transaction for the old name before opening one for the
        // new name.
        StartTransactionEEG(eegName);
        m_EegReportControl.RefreshQuickSearchToolbarAndCaption();
        return true;
      }
    }
    public bool FillGeneratedReportWordDocument(ReportWordDocument rwd)
    {
      // default is currentparams. others are params
      return m_TextReportFiller.FillTextReport(rwd, ParamsTypes.Current);
    }

    /// <summary>
    /// Returns false without touching any parameters when the Word document is unchanged.
    /// </summary>
    public bool AcceptManualChanges(ReportWordDocument reportWordDocument)
    {
      /* Called when user is about to print or show the Editor (RichEdit or Word)
       * We need to recreate the params from the text here, so the people can manually
       * edit the text and have it change for calculations.
       */
      if (!WordReportEngine.DocumentChanged)
        return false;

      // get a params object, just like the 
      EditorIDParams editorIDParams_to_receive_text = new EditorIDParams();
      // The new params object is built against EditorID and then given a copy of the current
      // values before the text is read into it.
      editorIDParams_to_receive_text.CreateParams(EditorID);
      // but don't forget to assign the darn current parameters
      // because EditorID will have new ones that are empty!
      EditorID.Params.CopyTo(editorIDParams_to_receive_text);

      DerivativeParams derivativeParams_to_receive_text = DerivativesGenerator.Params;

      // Values are read from the document text into the copied ID params and into the generator's
      // Params.
      m_TextReportFiller.GetParamsFromTextReport(editorIDParams_to_receive_text, derivativeParams_to_receive_text, reportWordDocument);

      // The copy becomes EditorID's new params; true tells the caller that the document had
      // changed.
      EditorID.AddNewParams(editorIDParams_to_receive_text);

      return true;
    }

    /// <summary>
    /// Edits in Word are pulled in before archiving so the archive holds the document's values. The
    /// engine is told the archive is done only when ArchiveEEGReport succeeds.
    /// </summary>
    public void Archive(ReportWordDocument reportWordDocument)
    {
      this.AcceptManualChanges(reportWordDocument);

      if (m_EegReportControl.ArchiveEEGReport(EditorID.Params.EEGName))
      {
        m_WordReportEngine.DoneWithArchive(true);
      }
    }
    /// <summary>
    /// When derivative generation succeeds, the document is refilled from the current parameters,
    /// the engine's Compare runs and the caption is refreshed. On failure none of these steps run.
    /// </summary>
    public void Generate()
    {
      if (GenerateDerivatives())
      {
        FillGeneratedReportWordDocument(m_WordReportEngine.ReportWordDocument);
        m_WordReportEngine.Compare();
        m_EegReportControl.UpdateFormCaption();
      }
    }
    /// <summary>
    /// Reads and writes the reporter's ExportDirectory option directly.
    /// </summary>
    public string ExportFolder
    {
      get { return m_EegReporter.Options.ExportDirectory; }
      set { m_EegReporter.Options.ExportDirectory = value; }
    }
    public string ExportFilename
    {
      // Named from the patient's names and the report's DateModified, unlike the template copy,
      // which uses the current time. It falls back to a GUID and strips angle brackets; bRtf is
      // false, so the extension is .doc.
      get
      {
        EditorID editorID = this.EditorID;

        string exportFile = "";
        bool bRtf = false;

        string savedFileName = EEGControlsUtils.CreateNewEEGName(editorID.Params.LastName, editorID.Params.FirstName, editorID.Params.DateModified);
        if (savedFileName != "")
        {
          exportFile = savedFileName + (bRtf ? ".rtf" : ".doc");
        }
        else
        {
          exportFile = System.Guid.NewGuid().ToString() + (bRtf ? ".rtf" : ".doc");
        }

        exportFile = exportFile.Replace("<", "");
        exportFile = exportFile.Replace(">", "");

        return exportFile;
      }
    }
    /// <summary>
    /// Client application name: EegReporter, EEGLinkClient, EEGLinkServer, EegNeuroVision
    /// </summary>
    public string ClientApplicationName
    {
      get
      {
        return m_EegReporter.ProductName;
      }
    }
    public string ClientProcessName
    {
      get
      {
        return m_EegReporter.ProcessName;
      }
    }

    /// <summary>
    /// The RichEdit form is shown modally only when RefreshReport succeeds.
    /// </summary>
    private void ShowRichEditReport(bool bEditable)
    {
      FormEEGReport formEEGReport = new FormEEGReport(m_EegReportControl, bEditable);
      if (formEEGReport.RefreshReport())
      {
        formEEGReport.ShowDialog();
      }
    }

    /// <summary>
    /// Accept changes typed by user in disk file.
    /// The changes can be extracted from ReportWordDocuement and placed into the EegReport's EditorId.Params.
    /// </summary>
    /// <returns>true if ok.</returns>
    public bool AcceptManualChanges()
    { 
      // Uses the engine's current document, so CreateWordReportEngine must have run.
      return AcceptManualChanges(m_WordReportEngine.ReportWordDocument);
    }
    #endregion Implementation

    #region Static Members
    public enum ReportEngineType { MSWord, RichEdit, Html};

    private static char[] s_charsToTrim = new char[] { '\r', '\n', '\a', '\t', ' ', '.' };
    private static char[] s_charsToTrimNoDot = new char[] { '\r', '\n', '\a', '\t', ' ' };

    /// <summary>
    /// The middle name and degree are parsed but discarded.
    /// </summary>
    public static void StripPatientName(string firstAndLast, ref string firstName, ref string lastName)
    {
      string middleName = "";
      string degree = "";

      EEGControlsUtils.ParseFullNameFL(firstAndLast, ref firstName, ref lastName, ref middleName, ref degree);
    }

    /// <summary>
    /// Only the first letter counts, case-insensitively: "male" gives M, "Female" gives F, and
    /// anything else, including an empty string, gives U.
    /// </summary>
    public static string NormalizeSexForDB(string sex)
    {
      if (sex == "")
        return "U";

      char firstChar = sex.ToLower()[0];
      switch (firstChar)
      {
        case 'm':
          return "M";
        case 'f':
          return "F";
        default:
          return "U";
      }
    }

    /// <summary>
    /// The display mapping for stored values: a stored M gives Male, F gives Female, and any other
    /// letter or an empty string gives Unknown.
    /// </summary>
    public static string NormalizeSexFromDB(string sex)
    {
      if (sex == "")
        return "Unknown";

      char firstChar = sex.ToLower()[0];
      switch (firstChar)
      {
        case 'm':
          return "Male";
        case 'f':
          return "Female";
        default:
          return "Unknown";
      }
    }

    #endregion Static Members

    #region IEnumerable Members

    /// <summary>
    /// The foreach loops over this in the methods above rely on this enumerator over the task
    /// array.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
      return TasksArray.GetEnumerator();
    }

    #endregion IEnumerable Members

    /// <summary>
    /// Runs when the Word form closes, so edits made there reach the parameters even without
    /// archiving.
    /// </summary>
    private void m_WordReportEngine_WordReportFormClosedEvent()
    {
        AcceptManualChanges();
    }
  } // public class EegReport
} // namespace EEGReportControl.Controls
