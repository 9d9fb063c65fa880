/*
 * Grid column positions run from zero to seven, and the trailing Count equals eight, the number of
 * columns before it.
 */
namespace EEGReportControl.Services {
   public enum GridColumn {

      EEG,

      EEGDATE,

      NAME,

      DOB,

      SEX,

      MEDREC,

      ACCOUNT,

      REPORTDATE,

      Count

   }

}
