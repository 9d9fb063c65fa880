/*
 * Five sort keys, where byEEG has value zero and so is the default.
 */
using System.Windows.Forms;



namespace EEGReportControl.Services {
    public enum TEEGSort {

        byEEG,

        byPatient,

        byID,

        byMedRecord,

        byDate

    }

}
