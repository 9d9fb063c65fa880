namespace WordReport
{
	/// <summary>
	/// The application that a WbWordReportEngine works for: it fills and archives the report and
	/// names the export file.
	/// </summary>
	public interface IWbWordReportEngineClient
	{
		/// <summary>
		/// Fills the report's bookmarks; true when anything was written.
		/// </summary>
		bool FillGeneratedReportWordDocument(ReportWordDocument reportWordDocument);
		void Archive(ReportWordDocument reportWordDocument);
		void Generate();
		string ExportFolder { get; set; }
		string ExportFilename { get; }
		string ClientApplicationName { get; }
	}
}
