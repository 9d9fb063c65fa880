/*
 * Four directions, where Up has value zero and so is the default.
 */
namespace EEGReportControl.Services {

   public enum Direction {

      Up,

      Down,

      Left,

      Right

   }

}
