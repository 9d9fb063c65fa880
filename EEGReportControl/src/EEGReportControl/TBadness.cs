/*
 * Severity runs from Normal at zero to ExtremelyAbnormal at five, while Undefined sits apart at
 * -1.
 */
namespace EEGReportControl
{
    public enum TBadness
    {
        Normal,
        MinimallyAbnormal,
        SlightlyAbnormal,
        ModeratelyAbnormal,
        MarkedlyAbnormal,
        ExtremelyAbnormal,
        Undefined = -1
    }
}
