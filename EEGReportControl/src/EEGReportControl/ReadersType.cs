/*
 * Reader-set kinds, where Undefined has value zero and so is the default.
 */
namespace EEGReportControl {

    public enum ReadersType {

        Undefined,

        DefaultReaders,

        ExamReaders

    }

}
