using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Threading;
using System.Windows.Forms;

namespace EegReporterApp
{
  class EegReporterApp
  {
    static EEGReportControl.EegReporter s_EegReporter;
    static EegReporter_30.EegReportTabForm s_EegReportForm;
    static Semaphore s_StartRemoting;

    [STAThread]
    static void Main(string[] args)
    {
      // Register the Application error handler!
      Application.ThreadException +=
          new ThreadExceptionEventHandler(Application_ThreadException);

      ApplicationContext i_applicationContext = new ApplicationContext();

      EegReporter_30.PluginFormDispatcher i_pluginFormDispatcher
                        = new EegReporter_30.PluginFormDispatcher(i_applicationContext);

      string k_AppBannerVersion = EEGReportControl.Controls.EEGControlsUtils.GetVersion(i_pluginFormDispatcher);
      s_EegReporter = new EEGReportControl.EegReporter(EEGReportControl.InitializeMode.Reporter, k_AppBannerVersion);

      s_EegReporter.OpenSplash(EEGReportControl.TFormSplashMode.Splash);

      // On failed startup the plugins are shut down and the splash closed, and the report form and
      // Word are never created.
      if (!s_EegReporter.Startup())
      {
        s_EegReporter.ShutDown();
        s_EegReporter.CloseSplash();
        return;
      }

      s_EegReportForm = new EegReporter_30.EegReportTabForm(i_pluginFormDispatcher, s_EegReporter);

      // Word gets the tab form's window handle before Word is started below, so this call must
      // stay ahead of StartWordReportEngine.
      s_EegReportForm.EegReportControl.EegReport.WordReportEngine.WbWordReportControl.WinWordControl.
                         SetMainAppWindow(s_EegReportForm.Handle);

      // FormSplash can be null, so the status text is set only when a splash is open.
      if (s_EegReporter.FormSplash != null)
      s_EegReporter.FormSplash.SetStatusText("Starting MS Word...");

      // Старт MS Word
      s_EegReportForm.EegReportControl.EegReport.StartWordReportEngine(true);

      s_EegReporter.CloseSplash();

      StartRemoting(s_EegReportForm.EegReportControl);

      // Blocks until the application context exits; the teardown below runs only after the message
      // loop ends.
      Application.Run(i_applicationContext);

      // Feeds that come in while the reporter is going return false
      EegReporterRemotable.EegReporterRemote.SetFeedEvent(null);

      // Завершение работы плагинов
      s_EegReporter.ShutDown();

      // Завершение работы MS Word
      if (s_EegReportForm.EegReportControl != null && s_EegReportForm.EegReportControl.EegReport != null &&
          s_EegReportForm.EegReportControl.EegReport.WordReportEngine != null)
        s_EegReportForm.EegReportControl.EegReport.WordReportEngine.StopWordApplication(false);
    }

    /// <summary>
    /// Server side of EegReporterRemotable's adapter, which EEG viewers call: serves EegReporterRemote
    /// over HTTP on this machine only, hands the viewer's events to the report control and releases
    /// the adapter that waits for the server.
    /// </summary>
    static void StartRemoting(EEGReportControl.Controls.EegReportControl eegReportControl)
    {
      Hashtable i_channelProperties = new Hashtable();
      i_channelProperties["port"] = 8989;
      i_channelProperties["bindTo"] = "127.0.0.1";
      ChannelServices.RegisterChannel(new HttpChannel(i_channelProperties, null, null), false);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(EegReporterRemotable.EegReporterRemote),
                         "EegReporterRemote.rem", WellKnownObjectMode.SingleCall);
      EegReporterRemotable.EegReporterRemote.SetFeedEvent(
                         new EegReporterRemotable.FeedEventDelegate(eegReportControl.FeedEventRemote));

      s_StartRemoting = new Semaphore(0, 1, "FenreLin.EegReporter.StartRemoting");
      s_StartRemoting.Release();
    }

    /// <summary>
    /// Handle the UI exceptions by showing a dialog box with the error details
    /// and shutting the application down.
    /// </summary>
    private static void Application_ThreadException(object sender,
        ThreadExceptionEventArgs e)
    {
      Exception i_Exception = e.Exception;

      string message = "EEG Reporter encountered unexpected error and will be shut down.\n";
      message += "Please restart it and sorry for inconvinience.\n\n";
      message += "Details:\n";
      message += "Message: " + i_Exception.Message + "\n";
      message += "Source: " + i_Exception.Source + "\n";
      message += "Stack trace:\n" + i_Exception.StackTrace;
      MessageBox.Show(message, "EEG Reporter");

      // Runs the same teardown as the normal exit path in Main: plugins first, then Word, with
      // Word closed without the dialog flag set. If the error fires before the tab form exists,
      // s_EegReportForm is still null here.
      s_EegReporter.ShutDown();

      // Завершение работы MS Word
      if (s_EegReportForm.EegReportControl != null && s_EegReportForm.EegReportControl.EegReport != null &&
          s_EegReportForm.EegReportControl.EegReport.WordReportEngine != null)
        s_EegReportForm.EegReportControl.EegReport.WordReportEngine.StopWordApplication(false);

      // Ends the message loop, which lets Main return from Application.Run.
      Application.Exit();
    }
  }
}
