/*
 * Queued task that inserts page breaks under the interned empty-string literal, the same lock
 * object that the print and bookmark tasks use.
 */
namespace WordReport
{
	public class InsertPageBreaksThreadTask : QueuedThreadTask
	{
		private static string s_lockObject = "";
		private ReportWordDocument m_reportWordDocument;

		public InsertPageBreaksThreadTask(ReportWordDocument reportWordDocument)
		{
			m_reportWordDocument = reportWordDocument;
		}

		public override void Execute()
		{
			lock(s_lockObject)
			{
				m_reportWordDocument.do_InsertPageBreaks();
			}
		}
	}
}
