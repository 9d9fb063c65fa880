namespace WordReport
{
	/// <summary>
	/// Queued task that writes text into a named bookmark, passing the BookmarkEmpty option
	/// through. It holds the interned empty-string lock also used by the print and page-break
	/// tasks, so these document operations run one at a time.
	/// </summary>
	public class SetTextToBookmarkThreadTask : QueuedThreadTask
	{
		private static string s_lockObject = "";
		private ReportWordDocument m_reportWordDocument;
		private string m_bookmarkName;
		private string m_text;
		private BookmarkEmpty m_bookmarkEmpty;

		public SetTextToBookmarkThreadTask(ReportWordDocument reportWordDocument, string bookmarkName, string text,
			BookmarkEmpty bookmarkEmpty)
		{
			m_reportWordDocument = reportWordDocument;
			m_bookmarkName = bookmarkName;
			m_text = text;
			m_bookmarkEmpty = bookmarkEmpty;
		}

		public override void Execute()
		{
			lock(s_lockObject)
			{
				m_reportWordDocument.do_SetTextToBookmark(m_bookmarkName, m_text, m_bookmarkEmpty);
			}
		}
	}
}
