using System;

namespace FenreLin.EegControls
{
	/// <summary>
	/// A component of an exam's processing tree: the exam holds its analyzer, the analyzer its filter.
	/// Each is started and paused at an exam time.
	/// </summary>
	public class ExamComponent
	{
		private ExamComponent m_Analyzer;
		private ExamComponent m_Filter;
		private DataProcessingState m_ProcessingState = DataProcessingState.Reset;
		private DateTime m_ProcessingDateTime = DateTime.MinValue;

		public ExamComponent Analyzer { get { return m_Analyzer; } set { m_Analyzer = value; } }
		public ExamComponent Filter { get { return m_Filter; } set { m_Filter = value; } }
		public DataProcessingState ProcessingState { get { return m_ProcessingState; } }
		public DateTime ProcessingDateTime { get { return m_ProcessingDateTime; } }

		public virtual void StartProcessing(DateTime examDateTime)
		{
			m_ProcessingState = DataProcessingState.Running;
			m_ProcessingDateTime = examDateTime;
		}

		public virtual void PauseProcessing(DateTime examDateTime)
		{
			m_ProcessingState = DataProcessingState.Paused;
			m_ProcessingDateTime = examDateTime;
		}
	}
}
