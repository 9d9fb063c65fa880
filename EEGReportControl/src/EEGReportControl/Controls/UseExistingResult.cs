/*
 * Three-way result of New, Existing or Cancel, where New is the zero default.
 */
namespace EEGReportControl.Controls {

    public enum UseExistingResult {

       New,

       Existing,

       Cancel

    }

}
