/*
 * Initialization modes Reporter or Exporter, with None placed last rather than at zero.
 */
namespace EEGReportControl {

   public enum InitializeMode {

      Reporter,

      Exporter,

      None

   }

}
