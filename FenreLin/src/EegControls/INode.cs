using System;
using System.Collections;
using FenreLin.AData;

namespace FenreLin.EegControls
{
	/// <summary>
	/// A node of a processing tree that an analyzer feeds: it takes the data and events, keeps its own
	/// clock with the exam's time breaks, and is reset to an exam time.
	/// </summary>
	public interface INode
	{
		ADataRecord DataSource { get; }
		ADataClock Clock { get; }
		DataProcessingState ProcessingState { get; }
		void FeedData(float[] dataArray, uint numberOfScans);
		void GenerateEvent(ADataEvent ev);
		void AddTimeBreaks(ArrayList timeBreaks);
		void ResetProcessing(DateTime examDateTime);
	}
}
