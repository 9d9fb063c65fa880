/*
 * Runs one EEG report archive as a queued thread task. Execute passes the EEG name given at
 * construction to the report control's do_ArchiveEEGReport. It then raises ReportArchived with the
 * success flag on the thread that runs Execute.
 */
using EegAnalyzersB;
using EEGDatabase;

namespace EEGReportControl.Controls
{
  #region ArchiveEEGReportThreadTask
  public class ArchiveEEGReportThreadTask : WordReport.QueuedThreadTask
  {
    #region Private Fields
    EegReportControl m_EegReportControl;
    string m_EegName = "";
    #endregion Private Fields

    #region Lifecycle
    public ArchiveEEGReportThreadTask(EegReportControl eegReportControl, string eegName)
    {
      m_EegReportControl = eegReportControl;
      m_EegName = eegName;
    }
    #endregion Lifecycle

    #region Public Members
    public override void Execute()
    {
      bool bSucceeded = m_EegReportControl.do_ArchiveEEGReport(m_EegName);

      // Subscribers are checked first because raising an event with no handlers would call a null
      // delegate.
      if (ReportArchived != null)
      {
        ReportArchived(bSucceeded);
      }
    }

    public event ReportArchivedHandler ReportArchived;
    #endregion Public Members
  } // ArchiveEEGReportThreadTask
  #endregion ArchiveEEGReportThreadTask
} // namespace EEGReportControl.Controls
