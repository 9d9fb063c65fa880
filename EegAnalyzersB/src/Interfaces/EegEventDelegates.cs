/*
 * Declares the COM contracts for running an analyzer: delegate types, two late-bound dispatch
 * interfaces whose members are called by dispatch ID, and an early-bound factory interface. Each
 * delegate except the clipboard and report ones has the same parameters as the IRunAnalyzerEvents
 * member of matching name, so one method can serve as the handler for either form. Each interface
 * keeps a fixed Guid, so a changed signature under an unchanged Guid leaves existing COM callers
 * bound to the old layout.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
    /// <summary>
    /// ComVisible(false) keeps every delegate out of the exported type library, so these types
    /// exist for managed code only. COM callers reach the same operations through
    /// IRunAnalyzerEvents.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnGetExamTechInfoDelegate(out string examTechInfoXmlString);
    [ComVisible(false)]
    public delegate void OnGetExamPatientInfoDelegate(out string examPatientInfoXmlString);
    [ComVisible(false)]
    public delegate void OnGetPatientInfoDelegate(out string patientInfoXmlString);
    [ComVisible(false)]
    public delegate void OnStartPlayDelegate(int nEpoch, short feedMode);
    [ComVisible(false)]
    public delegate void OnStopPlayDelegate();
    [ComVisible(false)]
    public delegate void OnGotoScanDelegate(uint scan);
    [ComVisible(false)]
    public delegate void OnGetScanPositionDelegate(out uint scan);
    [ComVisible(false)]
    public delegate void OnSetEventsToFeedDelegate(string eventTypes);
    [ComVisible(false)]
    public delegate void OnGiveFocusToClientDelegate();
    [ComVisible(false)]
    public delegate void OnSetActionsListDelegate(string actions);
    [ComVisible(false)]
    public delegate void OnEegEventDetectedDelegate(string eegEventXml);
    [ComVisible(false)]
    public delegate void OnEegEventsDeleteDelegate(string eventTypes, uint scanFrom, uint scanTo);
    [ComVisible(false)]
    public delegate void OnGetNextEegEventResetDelegate(string eventTypes, uint scanFrom, uint scanTo);
    [ComVisible(false)]
    public delegate void OnGetNextEegEventDelegate(out string eventStringXml);
    [ComVisible(false)]
    public delegate void OnGetSelectionScansDelegate(out string selectionScansStr);
    [ComVisible(false)]
    public delegate void OnSetSelectionScansDelegate(string selectionScansStr);
    [ComVisible(false)]
    public delegate void OnSetupClientDelegate(string setupStr);
    /// <summary>
    /// This delegate and OnCloseReportDelegate have no member in IRunAnalyzerEvents, so a COM
    /// client cannot receive either call through that interface.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnCopyToClipboardDelegate(string what);
    [ComVisible(false)]
    public delegate void OnCloseReportDelegate(int hWnd);
    [ComVisible(false)]
    public delegate void OnGetPositionDelegate(out uint scan, out double timeMsec);
    [ComVisible(false)]
    public delegate void OnReadyForFeedDelegate();


    //// RunAnalyzerEvents interface (com) implemented by the client
    [Guid("9F72671E-2EFF-4385-819F-64769A954C99")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IRunAnalyzerEvents
    {
        /// <summary>
        /// Dispatch IDs 1 to 19 are the contract with the client. Renumbering or reusing an ID
        /// silently routes calls to the wrong handler, and the compiler gives no error.
        /// </summary>
        [DispId(1)]
        void OnGetExamTechInfo(out string examTechInfoXmlString);
        /// <summary>
        /// Out strings travel as by-reference arguments through IDispatch, so a late-bound caller
        /// must pass a variable, not a literal, to receive the XML.
        /// </summary>
        [DispId(2)]
        void OnGetExamPatientInfo(out string examPatientInfoXmlString);
        [DispId(3)]
        void OnGetPatientInfo(out string patientInfoXmlString);
        [DispId(4)]
        void OnStartPlay(int nEpoch, short feedMode);
        [DispId(5)]
        void OnStopPlay();
        [DispId(6)]
        void OnGotoScan(uint scan);
        [DispId(7)]
        void OnGetScanPosition(out uint scan);
        [DispId(8)]
        void OnSetEventsToFeed(string eventTypes);
        [DispId(9)]
        void OnGiveFocusToClient();
        [DispId(10)]
        void OnSetActionsList(string actions);
        [DispId(11)]
        void OnEegEventDetected(string eegEventXml);
        [DispId(12)]
        void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo);
        [DispId(13)]
        void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo);
        [DispId(14)]
        void OnGetNextEegEvent(out string eventStringXml);
        [DispId(15)]
        void OnGetSelectionScans(out string selectionScansStr);
        [DispId(16)]
        void OnSetSelectionScans(string selectionScansStr);
        [DispId(17)]
        void OnSetupClient(string setupStr);
        /// <summary>
        /// The host's position: the scan it feeds next and its elapsed exam time in milliseconds.
        /// </summary>
        [DispId(18)]
        void OnGetPosition(out uint scan, out double timeMsec);
        /// <summary>
        /// The analyzer has its buffer and clock and takes data from now on.
        /// </summary>
        [DispId(19)]
        void OnReadyForFeed();
    }

    //// RunAnalyzerEvents interface (com) for Analyzers
    [Guid("DCEA4E4F-4B95-4409-B415-BB425EA515FA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IRunAnalyzerEventsAz
    {
        /// <summary>
        /// These dispatch IDs are numbered apart from IRunAnalyzerEvents. Each dispinterface
        /// resolves IDs only against itself, so ID 1 here and ID 1 there name different methods.
        /// </summary>
        [DispId(1)]
        void GetFileInfo(string kList, out string vList, string sep1, string sep2);
        /// <summary>
        /// feedMode is an int here but a short in OnStartPlay and its delegate, so a mode value
        /// passed from one to the other must fit in 16 bits.
        /// </summary>
        [DispId(2)]
        void StartPlay(int bEpochs, int feedMode);
        [DispId(3)]
        void StopPlay();
    }

    //// RunAnalyzerEvents factory interface (com)
    [Guid("9E5EA0F3-74A3-4ff7-8B2F-A3FA1DD0F339")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IRunAnalyzerFactory
    {
        /// <summary>
        /// Because this is an IUnknown interface, callers bind these three methods by vtable slot
        /// in declaration order. Inserting or reordering members shifts every later slot and breaks
        /// already compiled callers, even with the Guid unchanged.
        /// </summary>
        int Startup();
        void Shutdown();
        EegAnalyzersB.Interfaces.IRunAnalyzer CreateAnalyzer();
    }
}
