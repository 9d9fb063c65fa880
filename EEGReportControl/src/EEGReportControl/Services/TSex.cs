/*
 * Sex values Male, Female or Unknown, where Male has value zero.
 */
namespace EEGReportControl.Services {

   public enum TSex {

      Male,

      Female,

      Unknown

   }

}
