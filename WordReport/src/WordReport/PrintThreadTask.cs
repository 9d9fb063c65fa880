/*
 * Queued task that prints the document while holding the interned empty-string lock shared with
 * the other document tasks.
 */
namespace WordReport
{
	public class PrintThreadTask : QueuedThreadTask
	{
		private static string s_lockObject = "";
		private ReportWordDocument m_reportWordDocument;

		public PrintThreadTask(ReportWordDocument reportWordDocument)
		{
			m_reportWordDocument = reportWordDocument;
		}

		public override void Execute()
		{
			lock(s_lockObject)
			{
				m_reportWordDocument.do_Print();
			}
		}
	}
}
