/*
 * Contract for receivers handed events one at a time, each reporting a bool.
 */
namespace FenreLin.AData
{
	public interface IDataEventSink
	{
		bool FeedEvent(ADataEvent ev);
	}
}
