/*
 * Queued task that accepts all revisions in its document while holding a lock on the task instance
 * itself.
 */
namespace WordReport
{
	public class AcceptAllRevisionsThreadTask : QueuedThreadTask
	{
		private ReportWordDocument m_reportWordDocument;

		public AcceptAllRevisionsThreadTask(ReportWordDocument reportWordDocument)
		{
			m_reportWordDocument = reportWordDocument;
		}

		public override void Execute()
		{
			lock(this)
			{
				m_reportWordDocument.do_AcceptAllRevisions();
			}
		}
	}
}
