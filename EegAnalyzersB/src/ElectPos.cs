/*
 * Holds one electrode's button name together with its array of position values.
 */
namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public struct ElectPos
	{
		public string m_ButName;
		public double[] m_Pos;
		public ElectPos(string name,double[] pos)
		{
			m_ButName = name;
			m_Pos = pos;
		}
	}
}
