/*
 * Contract for epoch producers; ADataRecord polls GetNextData and skips null results.
 */
using System;

namespace FenreLin.AData
{
	public interface IDataSource
	{
		ADataChannelInfo[] ChannelInfos { get; }
		uint ScansPerEpoch { get; }
		double SampleRate { get; }
		Object[] GetNextData();
	}
}
