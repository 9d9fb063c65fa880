/*
 * Describes a montage as an array of channel descriptions. Each description holds a Pos index, a
 * Neg index that defaults to -1, and two factors that default to 1.0.
 */
namespace EegAnalyzers
{
  //	MontageTable
  //
	[System.Runtime.InteropServices.ComVisible(false)]
	public class MontageTable
	{
		ChannelDescription[] m_Channels;

		public int NChan
		{
			get { if(m_Channels == null) return 0; else return m_Channels.Length;}
		}

		public ChannelDescription[] Channels
		{
			get { return m_Channels; }
		}

		/// <summary>
		/// Keeps the caller's array itself, so later changes to it show through Channels. A null
		/// array gives an NChan of 0.
		/// </summary>
		public MontageTable(ChannelDescription[] channels)
		{
			m_Channels = channels;
		}

		/// <summary>
		/// Builds a layout where entry i gets Pos i and keeps the defaults; for example, nChan 3
		/// gives Pos values 0, 1 and 2.
		/// </summary>
		public MontageTable(int nChan)
		{
			m_Channels = new ChannelDescription[nChan];
			for(int i = 0; i < m_Channels.Length; i++)
				m_Channels[i] = new ChannelDescription(i);
		}
	}

  //	ChannelDescription
  //
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ChannelDescription
	{
		private int m_Pos = -1;
		private int m_Neg = -1;
		private double m_PosFactor = 1.0;
		private double m_NegFactor = 1.0;

		public ChannelDescription()
		{
		}

		public ChannelDescription(int pos) { m_Pos = pos; }

    public int Pos
		{
			get { return m_Pos; }
			set { m_Pos = value; }
		}

		public int Neg
		{
			get { return m_Neg; }
			set { m_Neg = value; }
		}

		public double PosFactor
		{
			get { return m_PosFactor; }
			set { m_PosFactor = value; }
		}

		public double NegFactor
		{
			get { return m_NegFactor; }
			set { m_NegFactor = value; }
		}
	}
}
