/*
 * Option sets for axes, channel scaling, event scope, element placement and graph channel layout.
 */
namespace FenreLin.AData
{
	public enum AxisType {AxisX, AxisY} ;
	public enum ADataGraphChannelScaleMode  { Auto, MinMax, UnitPerMm } ;
	public enum EventScope { Channel, NonChannel} ;
	public enum ElementsAlignment { Left, Above, Right, Below } ;
	public enum GraphViewMode { SeparateChannels, CombineChannels } ;
}
