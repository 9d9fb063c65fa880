/*
 * Internal contract for types that return a TaskParamsComboBox instance.
 */
namespace EEGReportControl.Tasks {

    internal interface ITaskParamsComboBox {

        TaskParamsComboBox GetTaskParamsComboBox();

    }

}
