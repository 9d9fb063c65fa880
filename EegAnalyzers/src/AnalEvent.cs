/*
 * An analysis event type that adds no members of its own and passes every constructor argument
 * unchanged to the ADataEvent base.
 */
using FenreLin.AData;

namespace EegAnalyzers
{
	/// <summary>
	/// Summary description for AnalEvent.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AnalEvent : ADataEvent
	{
		public AnalEvent()
		{
		}
		public AnalEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames, string source, string text):base(aDataBuffer, scan, typeName, channelNames, source, text)
		{
		}
	}
}
