/*
 * Defers the engine's third report-loading step together with the NavigateComplete2 event data
 * that step takes; Execute passes that data to do_LoadReport_Part3.
 */
using System.Windows.Forms;
using AxSHDocVw;

namespace WordReport
{
	internal class LoadReport_Part3_ThreadTask : QueuedThreadTask
	{
		private WbWordReportEngine m_wordReportEngine = null;
		/// <summary>
		/// Event arguments kept from construction so they are still at hand when Execute runs.
		/// </summary>
		private DWebBrowserEvents2_NavigateComplete2Event m_e = null;

		public LoadReport_Part3_ThreadTask(WbWordReportEngine wordReportEngine, DWebBrowserEvents2_NavigateComplete2Event e)
		{
			m_wordReportEngine  = wordReportEngine;
			m_e                             = e;
		}

		public override void Execute()
		{
            lock (this)
            {
				m_wordReportEngine.do_LoadReport_Part3(m_e);
			}
		}
	}
}
