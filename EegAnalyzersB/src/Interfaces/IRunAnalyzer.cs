using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
   // NOTE: if this interface ever should receive some new methods they must be added
   // to the bottom of the list. Don't mix up!
   [ComVisible(true)]
   [Guid("20B09B49-0D30-40F7-A37F-2652983A1D38")]
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   public interface IRunAnalyzer
   {
      /// <summary>
      /// Vtable order is the binary contract, which is why new members only go at the end.
      /// </summary>
      int InitializeAnalyzer();
      void ReleaseAnalyzer();
      int OpenAnalyzer(Int32 hWnd, int mode);
      void CloseAnalyzer();
      void ResizeAnalyzerWindow();
      string GetAnalyzerName();
      /// <summary>
      /// SizeParamIndex 0 makes the marshaler read numberOfArrayElements floats from dataArray.
      /// </summary>
      int FeedData(int numberOfArrayElements, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] float[] dataArray, uint scanNumber, double timeMsec);
      int FeedOneEvent( string eventStringXml);
      int FeedEvents(string eventsStringXml);
      int StartAnalyzer();
      int StopAnalyzer();
      int SetExamTechInfo(string examTechInfoStringXml);
      int SetExamPatientInfo(string examPatientInfoStringXml);
      int SetPatientInfo(string patientInfoStringXml);
      int ProcessHotKey(string hotKeyString);
      int SetAction(string action);
      int FeedXml(string xmlString);
   }
}
