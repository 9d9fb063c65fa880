/*
 * Contract for consumers fed data epochs; ADataRecord sets DataSource when adding a sink.
 */
using System;

namespace FenreLin.AData
{
	public interface IDataSink
	{
		IDataSource DataSource { get; set; }
		bool FeedData(Object[] data, uint numberOfScans);
		ADataClock Clock { get; }
		void AddTimeBreak(ulong scan, DateTime dateTime);
	}
}
