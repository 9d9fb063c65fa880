/*
 * Defers the engine's second report-loading step: Execute calls do_LoadReport_Part2 on the engine
 * stored at construction.
 */
using System.Windows.Forms;

namespace WordReport
{
	internal class LoadReport_Part2_ThreadTask : QueuedThreadTask
	{
		private WbWordReportEngine m_wordReportEngine = null;

		public LoadReport_Part2_ThreadTask(WbWordReportEngine wordReportEngine)
		{
			m_wordReportEngine  = wordReportEngine;
		}

		public override void Execute()
		{
            // Locks on this task instance, not on the engine.
            lock (this)
            {
				m_wordReportEngine.do_LoadReport_Part2();
			}
		}
	}
}
