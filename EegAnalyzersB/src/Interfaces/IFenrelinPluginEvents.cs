using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
   /// <summary>
   /// Late-bound host event sink. Clients match these methods by DispId, so the ids must stay
   /// fixed.
   /// </summary>
   [ComVisible(true)]
   [Guid("00804BF3-A6E7-48bd-AA61-477E1EA1FE55")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface IFenrelinPluginEvents
   {
      // Client should setup this exam tech event.
      [DispId(1)]
      void OnGetExamTechInfo(out string examTechInfoXmlString);

      // Client should setup this exam patient event.
      [DispId(2)]
      void OnGetExamPatientInfo(out string examPatientInfoXmlString);

      // Client should setup this  patient event.
      [DispId(3)]
      void OnGetPatientInfo(out string patientInfoXmlString);

      // Sent if user selected to print report(s) or report was opened by Windows API.
      [DispId(4)]
      void OnCloseReport(Int32 hWnd);

      // Client should handle this event.
      //  param "what" = "CheckedChannels" user has done reselction of checked channels, these should be written to exam tech file.
      //  param "what" = "ExamComments" user want to set some exam comments associated with opened exam file.
      //  param "what" = "EventList" user have done changes in event list and these must be written to exam file.
      [DispId(5)]
      void OnCopyToClipboard(string what);
   }
}
