// Stand-in for the COM plug-in of the Insight EEG viewer (InsightEegPluginAdapter.CInsightPluginClass), through which
// the viewer hands out the exam it has open. No such viewer runs here: the stand-in has no exam open, so GetExamInfo
// gives "" (the plug-in's answer when no exam is open), and the Terminated flag that the report side sets reaches no viewer.
namespace InsightEegPluginAdapter
{
	public class CInsightPluginClass
	{
		/// <summary>
		/// Exam info of the viewer's open exam as '|'-separated fields, or "" when none is open.
		/// </summary>
		public void GetExamInfo(out string examInfo)
		{
			examInfo = "";
		}

		/// <summary>
		/// Set by the report side when it is done with the viewer's exam.
		/// </summary>
		public bool Terminated
		{
			set { }
		}
	}
}
