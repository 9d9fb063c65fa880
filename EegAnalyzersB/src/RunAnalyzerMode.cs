using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
   /// <summary>
   /// Where the analyzer's data comes from.
   /// </summary>
   [ComVisible(false)]
   public enum RunAnalyzerMode
   {
    Review,                 // analyse files, created by Review
    Acquisition             // analyse data comes directly from device
   }
}
