/*
 * COM IUnknown analyzer contract to open on a window handle, resize, start, stop and close;
 * Anal_Feed passes samples by reference with a count and returns a result and an event string.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   [Guid("0437C2B0-679A-4799-8111-24AC4CBAF4FC")]
   [ComVisible(true)]
   public interface IRunAnalyzerAz
   {
      int Anal_Open(int hWnd);
      void Anal_Close();
      void Anal_Resize();
      string Anal_GetName();
      void Anal_Feed(ref float iArray, double timeMsec, ref int ioRes, ref string oEvent, int iCount);
      void Anal_Start();
      void Anal_Stop();
   }
}
