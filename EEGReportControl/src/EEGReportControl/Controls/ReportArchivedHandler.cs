/*
 * Delegate type for callbacks that receive one boolean result value.
 */
namespace EEGReportControl.Controls {
    public delegate void ReportArchivedHandler( bool result );

}
