/*
 * Display settings for one graph channel: a changeable color and enabled flag, which starts as
 * true, and a scale object fixed at construction.
 */
using System.Drawing;

namespace FenreLin.AData
{
	public class ADataGraphChannelInfo
	{
		private Color m_Color;
		private ADataGraphChannelScale m_Scale;
		private bool m_Enabled = true;

		public Color Color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
		public ADataGraphChannelScale Scale
		{
			get { return m_Scale; }
		}
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public ADataGraphChannelInfo(Color color, ADataGraphChannelScale scale)
		{
			m_Color = color;
			m_Scale = scale;
		}
	}
}
