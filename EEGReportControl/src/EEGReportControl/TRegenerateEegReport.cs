/*
 * Yes-or-no choice for regenerating a report, where Yes is the zero value.
 */
namespace EEGReportControl
{
    public enum TRegenerateEegReport
    {
        Yes,
        No

    }

}
