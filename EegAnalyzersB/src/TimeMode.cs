/*
 * Chooses between elapsed seconds and an elapsed time span.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
   [ComVisible(false)]
   public enum TimeMode
   {
        ElapsedSeconds,
        ElapsedTimeSpan
   }
}
