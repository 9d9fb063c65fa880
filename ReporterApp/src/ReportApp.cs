/*
 * Starts the EEG reporter desktop program by joining the command-line arguments into one path
 * string, building a dispatcher and reporter, and initializing the reporter behind a splash
 * screen. It then opens the report form and runs the message loop. An exception during setup shows
 * a message box and exits. A false initialization result or an unloaded form shuts the reporter
 * down instead.
 */
using System;
using System.Windows.Forms;
using EEGControls;
using EEGReportControl;
using EegAnalyzers.Interfaces;
using EegAnalyzers.Interfaces.Counting;
using EegAnalyzers.Interfaces.Kis;
using EEGReporter_2x;

namespace ReporterApp
{
    public class ReportApp
    {

        [STAThread]
        static void Main(string[] args)
        {

            string path = "";
            if (args.Length > 0)
            {
                // Arguments "a", "b" and "c" become "a;b;c", while no arguments leave the path
                // empty.
                for (long i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                        path += ";";

                    path += args[i];

                }
            }

            EegReportDispatcher dispatcher = null;
            EegReporter reporter = null;
            bool result = false;

            try
            {

                dispatcher = new EegReportDispatcher();
                // The string obtained from the dispatcher becomes the reporter's root argument.
                string root = EEGControlsUtils.GetVersion(dispatcher);
                reporter = new EegReporter(InitializeMode.Reporter, root);

                reporter.OpenSplash(TFormSplashMode.ReporterMode);
                result = reporter.Initialize();
                reporter.CloseSplash();
            }
            catch (Exception e)
            {
                string msg = "Cannot initialize EEG Reporter.\n\nReason: '" + e.Message + "'";
                MessageBox.Show(msg, "EEG Reporter");
                return;
            }

            // This is reached only when no exception was thrown, so reporter is non-null here.
            if (result == false)
            {
                reporter.ShutDown();
                return;
            }

    
            EegReportForm form = new EegReportForm(null, dispatcher, reporter);
            form.EegReportControl.EegReport.StartWordReportEngine(true);

            if (!form.FormLoaded)
            {
                reporter.ShutDown();
                return;
            }

            // Paths are handed over only after the form has loaded, and before the message loop
            // starts.
            form.setPaths(path);

            Application.Run(form);

        }

    }
}
