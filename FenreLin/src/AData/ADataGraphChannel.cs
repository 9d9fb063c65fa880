/*
 * Pairs one data channel with its display settings (color, scale, enabled flag) so the graph can
 * draw it; both are fixed at construction.
 */
using System.Windows.Forms;

namespace FenreLin.AData
{
	public class ADataGraphChannel
	{
		private ADataChannel			m_Channel;
		private ADataGraphChannelInfo	m_ChannelInfo;
		
		public ADataChannel Channel
		{
			get { return m_Channel; }
		}
		public ADataGraphChannelInfo ChannelInfo
		{
			get { return m_ChannelInfo; }
		}

		public ADataGraphChannel(ADataChannel channel, ADataGraphChannelInfo channelInfo)
		{
			m_Channel	= channel;
			m_ChannelInfo	= channelInfo;
		}
	}

}
