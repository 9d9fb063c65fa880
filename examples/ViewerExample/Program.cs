// Stands in for an EEG viewer program (a host that can't be had here): it does what a viewer does
// through EegReporterAdapter (FenreLin.EegReporterAdapter) and no more.
using System;
using System.IO;
using EegReporterRemotable;

namespace ViewerExample
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // usage: ViewerExample.exe <exam file> [viewer link name]
            string examFile = Path.GetFullPath(args[0]);
            string linkName = args.Length > 1 ? args[1] : "BWAnalysis";

            EegReporterAdapter adapter = new EegReporterAdapter();
            Console.WriteLine("StartEegPluginRemote: " + adapter.StartEegPluginRemote(linkName));
            Console.WriteLine("FileOpen: " + adapter.FeedEvent("FileOpen:" + examFile));
            Console.WriteLine("DetachEegAppLink: " + adapter.FeedEvent("DetachEegAppLink"));
            Console.WriteLine("AttachEegAppLink: " + adapter.FeedEvent("AttachEegAppLink:" + linkName));
            Console.WriteLine("FileClose: " + adapter.FeedEvent("FileClose"));
            Console.WriteLine("ExitApp: " + adapter.FeedEvent("ExitApp"));
            Console.WriteLine("StopEegPluginRemote: " + adapter.StopEegPluginRemote());
            Console.WriteLine("FeedEvent after stop: " + adapter.FeedEvent("FileClose"));
        }
    }
}
