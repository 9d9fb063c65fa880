/*
 * Which of two trees is active, with None as the zero value.
 */
namespace EEGReportControl {

    public enum TActiveTree {

        None,

        First,

        Second

    }

}
