/*
 * Vertical value range used to draw a channel, defaulting to -1 to 1.
 */
namespace FenreLin.AData
{
	public class ADataGraphChannelScale
	{
		double m_MinValue;
		double m_MaxValue;

		public double MinValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; }
		}
		public double MaxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; }
		}

		/// <summary>
		/// Reading gives the span; setting centers the range on zero, for example 10 gives -5 to 5,
		/// losing any previous offset.
		/// </summary>
		public double ScaleValue
		{
			get { return m_MaxValue - m_MinValue; }
			set 
			{
				m_MaxValue = value/2;
				m_MinValue = -value/2; 
			}
		}

		public ADataGraphChannelScale(double minValue,double maxValue)
		{
			m_MinValue = minValue;
			m_MaxValue = maxValue;
		}

		public ADataGraphChannelScale()
		{
			m_MinValue = -1;
			m_MaxValue = 1;
		}
	}
}
