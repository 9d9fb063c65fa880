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
            // usage: ViewerExample.exe <exam file> [viewer link name]   sends an exam, then disconnects
            //        ViewerExample.exe --exit [viewer link name]         ends the reporter
            string linkName = args.Length > 1 ? args[1] : "BWAnalysis";

            EegReporterAdapter adapter = new EegReporterAdapter();
            // True when the reporter runs (started here or already running) and the link attached
            Console.WriteLine("StartEegPluginRemote: " + adapter.StartEegPluginRemote(linkName));
            if (args[0] == "--exit")
            {
                Console.WriteLine("ExitApp: " + adapter.FeedEvent("ExitApp"));
                return;
            }
            Console.WriteLine("FileOpen: " + adapter.FeedEvent("FileOpen:" + Path.GetFullPath(args[0])));
            Console.WriteLine("DetachEegAppLink: " + adapter.FeedEvent("DetachEegAppLink"));
            Console.WriteLine("AttachEegAppLink: " + adapter.FeedEvent("AttachEegAppLink:" + linkName));
            Console.WriteLine("FileClose: " + adapter.FeedEvent("FileClose"));
            Console.WriteLine("StopEegPluginRemote: " + adapter.StopEegPluginRemote());
            Console.WriteLine("FeedEvent after StopEegPluginRemote: " + adapter.FeedEvent("FileClose"));
        }
    }
}
