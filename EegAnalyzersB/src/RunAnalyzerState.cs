/*
 * Analyzer run states with explicit values 0, 1 and 2.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
   [ComVisible(false)]
    public enum RunAnalyzerState
    {
        Reset = 0,
        Running = 1,
        Paused = 2
    }
}
