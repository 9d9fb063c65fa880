/*
 * Bit flags for exam tech info differences, with high bits marking null arguments.
 */
namespace EegAnalyzers
{
   public enum ExamTechInfoDifference
   {
      CheckedChannels   = 0x00000001,
      Montage           = 0x00000002,
      ArgOneNull        = 0x00008000,
      ArgTwoNull        = 0x00004000
   }
}
