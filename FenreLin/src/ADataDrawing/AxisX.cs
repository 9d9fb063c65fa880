/*
 * Horizontal axis whose height is one line of axis text plus a big tick and two pixels.
 */
using System.Drawing;

using FenreLin.AData;


namespace FenreLin.ADataDrawing
{
	public class AxisX: Axis
	{
		public AxisX(ADataGraph aDataGraph) : base(aDataGraph)
		{
		}

		public virtual void SetupHeightInPixels()
		{
			int height = (int)(Graphics.MeasureString("0", m_TextFont).Height + m_BigTickSize + 2);
			Size = new Size(Size.Width, height);
		}
	}
}
