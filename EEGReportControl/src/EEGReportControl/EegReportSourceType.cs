/*
 * Five report source kinds, where Empty has value zero and so is the default.
 */
namespace EEGReportControl {
    public enum EegReportSourceType {

        Empty,

        New,

        Imported,

        FromDB,

        FromClient

    }

}
