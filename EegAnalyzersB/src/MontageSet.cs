/*
 * Describes a montage as an array of channel descriptions. Each description names a positive and a
 * negative input index, with a scale factor for each. A table built from a count gets one
 * description per index, with Pos set to that index and Neg left at −1.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	/// <summary>
	/// This is the class for MontageTable class.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class MontageTable
	{
		private ChannelDescription[] m_Channels;	// all the channel bindings


		// Properties 
		public int NChan
		{
			get
			{ 
				// A table built from a null array reports 0 channels rather than throwing.
				if ( m_Channels == null ) return 0;

				return m_Channels.Length;
			}
		}

		public ChannelDescription[] Channels
		{
			get
			{ 
				return m_Channels;
			}
		}

		
		// CTOR for type MontageTable
		public MontageTable( ChannelDescription[] channels )
		{
			// Keeps the caller's array itself, so later changes to it show in Channels.
			m_Channels = channels;
		}
		public MontageTable( int nChan )
		{
			m_Channels = new ChannelDescription[nChan];
			for ( int i=0; i< m_Channels.Length; i++)
			{
				m_Channels[i] = new ChannelDescription(i);
			}
		}
	}

	/// <summary>
	/// Summary description for Channel.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class ChannelDescription
	{
		public int Pos
		{
			get
			{
				return m_Pos;
			}
			set
			{
				m_Pos = value;
			}
		}

		public int Neg
		{
			get
			{
				return m_Neg;
			}
			set
			{
				m_Neg = value;
			}
		}

		public double PosFactor
		{
			get
			{
				return m_PosFactor;
			}
			set
			{
				m_PosFactor = value;
			}
		}

		public double NegFactor
		{
			get
			{
				return m_NegFactor;
			}
			set
			{
				m_NegFactor = value;
			}
		}

		// Variables
		private int m_Pos;
		private int m_Neg;
		private double m_PosFactor;
		private double m_NegFactor;

		// Default contruction
		public ChannelDescription()
		{
			// Both indices start at −1 and both factors at 1.0; the one-argument constructor below
			// sets only Pos.
			m_Pos = -1;
			m_Neg = -1;
			m_PosFactor = 1.0;
			m_NegFactor = 1.0;
		}
		public ChannelDescription( int pos )
		{
			m_Pos = pos;
			m_Neg = -1;
			m_PosFactor = 1.0;
			m_NegFactor = 1.0;
		}
	}
}
