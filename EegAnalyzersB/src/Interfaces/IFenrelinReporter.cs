/*
 * COM IUnknown reporter contract with paired static and per-instance initialize/release calls,
 * opening and closing reports by window handle, a name, and an action list with a setter.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
   [ComVisible(true)]
   [Guid("BF480CD0-4F3F-4b33-B633-EEC2BC3310DB")]
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   public interface IFenrelinReporter
   {
      int InitializeReporterStatic();
      void ReleaseReporterStatic();
      int InitializeReporter();
      void ReleaseReporter();
      int OpenReport(int hWnd, int mode);
      void CloseReport(Int32 hWnd);
      string GetReporterName();
      string GetActionsList();
      void SetAction(string actionName);
   }
}
