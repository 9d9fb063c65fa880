/*
 * Connects a host application to a separate reporter process through .NET Remoting.
 * EegReporterAdapter is exposed to COM. It launches the reporter executable if needed and waits on
 * a named semaphore for it to signal readiness. It then makes sure a client remoting config
 * exists, creates an EegReporterRemote proxy and sends an attach message. Later XML strings go
 * through that proxy, and on the serving side they reach the static delegate set by SetFeedEvent.
 */
using System;

using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using EegAnalyzers;
using EegAnalyzersB.Interfaces;
using EegAnalyzers.InverseSoft;

namespace EegReporterRemotable
{
    public class  EegReporterRemote : MarshalByRefObject
    {
       
        /// <summary>
        /// Static, so every instance in the process shares one handler; FeedEvent returns false
        /// until SetFeedEvent has stored a non-null delegate.
        /// </summary>
        private static  FeedEventDelegate   s_FeedEventToReporter;

        public static void SetFeedEvent(FeedEventDelegate method)
        {
            s_FeedEventToReporter = method;
        }

        public EegReporterRemote()
        {
        }

        /// <summary>
        /// Returns true only when a handler is set and runs without throwing; an exception shows a
        /// message box and returns false.
        /// </summary>
        public bool FeedEvent(string xmlString)
        {
            if (s_FeedEventToReporter != null)
            {
                try
                {
                    s_FeedEventToReporter(xmlString);
                }
                catch (System.Exception exc)
                {
                    MessageBox.Show(exc.Message + "\n\nRemote server disconnected.", "EEG Reporter");
                    return false;
                }
                return true;
            }
            return false;
        }

    }

    [Serializable]    // for interprocess commununcation 
    [ClassInterface(ClassInterfaceType.None)] // no default inteface generation. Use explicit interface
    [Guid("453F9E69-0663-4f79-BABF-7E42FA1B3281")]
    [ProgId("FenreLin.EegReporterAdapter")]
    [ComVisible(true)]
    
    public class EegReporterAdapter : IEegPluginRemote
    {
        /// <summary>
        /// Null until StartEegPluginRemote creates the proxy and again after StopEegPluginRemote,
        /// so FeedEvent checks it before use.
        /// </summary>
        private EegReporterRemote m_EegReporterRemote;
   
        // interface implementation

        public bool StartEegPluginRemote(string appName)
        {
            bool bStarted = false;

            String     strReporterFile = "EegReporterApp";

            // A running reporter counts as started. If the executable is missing, bStarted stays
            // false but remoting setup still proceeds, so the method ends up returning false.
            if (!WinApi.IsProcessRunning(strReporterFile))
            {
                String     strFullPath;
                strFullPath = Path.Combine(Application.StartupPath, strReporterFile + ".exe");


                if (File.Exists(strFullPath))
                {
                    try
                    {
                        // anonymous way to start a remote server


                        if (!WinApi.StartModule(strFullPath))
                        {
                            MessageBox.Show("Can't start: '" + strFullPath + "'.", "EegReporterRemotable.dll");
                            return false;
                        }
                        UInt32   hWriteReady;
                        // Initial count 0 and maximum 1, so the wait blocks until the reporter
                        // releases the semaphore or 60000 ms pass; execution continues either way.
                        hWriteReady = WinApi.CreateSemaphore(null, 0, 1, "FenreLin.EegReporter.StartRemoting");
                        WinApi.WaitForSingleObject(hWriteReady, 60000);
                        WinApi.CloseHandle(hWriteReady);
                        

                        bStarted = true;
                    }
                    catch (System.Exception exc)
                    {
                        MessageBox.Show(exc.Message);
                        return false;

                    }
                }
            }
            else
            {
                bStarted = true;
            }

            String strConfigPath;
            strConfigPath = Path.Combine(Application.StartupPath, "EegReporterRemoteClient.config");
            // The config is written only when missing, so an existing file is used unchanged; a
            // failed write returns false before remoting is configured.
            if (!File.Exists(strConfigPath))
            {
                // can't find the configfuration file, use the harcoded configuration file
                String strConfig = @"<configuration>
  <system.runtime.remoting>
    <application>
      <client>
        <wellknown type=""EegReporterRemotable.EegReporterRemote, EegReporterRemotable"" url=""http://localhost:8989/EegReporterRemote.rem""/>
      </client>
    </application>
  </system.runtime.remoting>
</configuration>";
                if (!WinApi.CreateTextFile(strConfigPath, strConfig))
                {
                    return false;
                }
            }

            // initialize the remoting
            RemotingConfiguration.Configure(strConfigPath);

            bool success = false;
            try
            {

                // After Configure maps this type to the localhost URL, this constructor yields a
                // proxy, and FeedEvent runs on the serving side.
                m_EegReporterRemote = new EegReporterRemote();
                success = m_EegReporterRemote.FeedEvent("AttachEegAppLink:" + appName);
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
                return false;

            }
            // Both flags must hold. For example, a launched reporter (true) whose handler is not
            // set (false) gives false.
            return  bStarted & success;
        }

        public bool StopEegPluginRemote()
        {
            if (m_EegReporterRemote != null )
            {
                // The detach result is ignored, so stopping returns true even when the reporter
                // can't be reached.
                m_EegReporterRemote.FeedEvent("DetachEegAppLink");
                m_EegReporterRemote = null;
            }
            return true;
        }

        public bool FeedEvent(string xmlString)
        {
            return m_EegReporterRemote != null && m_EegReporterRemote.FeedEvent(xmlString);
        }
    }
   
    /// <summary>
    /// Handler signature that receives each forwarded XML string.
    /// </summary>
    public delegate void FeedEventDelegate(string xmlString);
 }
