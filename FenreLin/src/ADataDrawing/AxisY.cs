/*
 * Vertical axis base that turns the tick and text alignment pair into x positions for the axis
 * line, the tick starts and the text's right edge. Subclasses compute these by calling
 * SetupAxisYElements before drawing.
 */
using System.Drawing;

using FenreLin.AData;


namespace FenreLin.ADataDrawing
{
	public class AxisY: Axis
	{
		protected int m_textX;
		protected int m_bigTicksX;
		protected int m_smallTicksX;
		protected int m_axisX;

		public AxisY(ADataGraph aDataGraph) : base(aDataGraph)
		{
			m_TicksAlignment = ElementsAlignment.Right;
			m_TextAlignment = ElementsAlignment.Right;
		}

		
		public virtual void SetupWidthInPixels()
		{
		}

		/// <summary>
		/// The text x is a right edge, and callers subtract the measured text width from it. Ticks
		/// are drawn leftward from their x by their size, so right-aligned ticks start one tick
		/// size to the right of the axis line.
		/// </summary>
		protected void SetupAxisYElements()
		{
			
			if(m_TicksAlignment == ElementsAlignment.Left && m_TextAlignment == ElementsAlignment.Left)
			{
				m_axisX = Rectangle.Right;
				m_bigTicksX = m_axisX;
				m_smallTicksX = m_axisX;
				m_textX = m_axisX - m_BigTickSize;
			}
			else if(m_TicksAlignment == ElementsAlignment.Right && m_TextAlignment == ElementsAlignment.Left)
			{
				m_axisX = Rectangle.Right;
				m_bigTicksX = m_axisX + m_BigTickSize;
				m_smallTicksX = m_axisX + m_SmallTickSize;
				m_textX = m_axisX;
			}
			else if(m_TicksAlignment == ElementsAlignment.Left && m_TextAlignment == ElementsAlignment.Right)
			{
				m_axisX = Rectangle.Left;
				m_bigTicksX = m_axisX;
				m_smallTicksX = m_axisX;
				m_textX = Rectangle.Right;
			}
			else // ticks and text aligned right
			{
				m_axisX = Rectangle.Left;
				m_bigTicksX = m_axisX + m_BigTickSize;
				m_smallTicksX = m_axisX + m_SmallTickSize;
				m_textX = Rectangle.Right;
			}
		}
	}
}
