/*
 * Defers copying one ReportWordDocument into another: the constructor stores the target and the
 * source, and Execute calls do_CopyFrom on the target inside a lock.
 */
using System.Windows.Forms;

namespace WordReport
{
    public class CopyFromThreadTask : QueuedThreadTask
    {
		private ReportWordDocument m_rwdFrom     = null;
		private ReportWordDocument m_reportWordDocument = null;

        /// <summary>
        /// Static, so every instance locks on the same object and no two copies run at once.
        /// </summary>
        private static string s_lockObject = "";

		public CopyFromThreadTask(ReportWordDocument reportWordDocument, ReportWordDocument rwdFrom)
		{
			m_reportWordDocument= reportWordDocument;
			m_rwdFrom            = rwdFrom;
		}

		public override void Execute()
		{
            lock (s_lockObject)
            {
			    m_reportWordDocument.do_CopyFrom(m_rwdFrom);
            }
		}
	}
}
