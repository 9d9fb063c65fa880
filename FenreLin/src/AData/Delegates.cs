/*
 * Callback signatures; the buffer's OnNewDataAdded event uses NewDataAddedHandler to reach the
 * record's writer.
 */
namespace FenreLin.AData
{
	public delegate void ChannelOverrunHandler(int chIndex);
	public delegate void NewDataAddedHandler(uint numberOfScans);
	public delegate void DrawDataDelegate();
	public delegate void ThresholdChangedHandler(int thresholdIndex, double thresholdValue);
	public delegate void EventGeneratedHandler(ADataEvent ev);
}
