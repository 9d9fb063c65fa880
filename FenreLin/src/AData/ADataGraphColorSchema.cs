/*
 * Hands out display colors in rotation from a list that can grow; Reset starts the cycle again.
 */
using System.Drawing;
using System.Collections;

namespace FenreLin.AData
{
	public class ADataGraphColorSchema
	{
		private ArrayList m_Colors = new ArrayList();
		private int m_ColorIndex = -1;

		public ADataGraphColorSchema(Color color)
		{
			m_Colors.Add(color);
		}

		public ADataGraphColorSchema(Color[] colors)
		{
			foreach(Color clr in colors)
			{
				m_Colors.Add(clr);
			}
		}

		public void AddColor(Color color)
		{
			m_Colors.Add(color);
		}

		public void Reset()
		{
			m_ColorIndex = -1;
		}

		/// <summary>
		/// The index starts at -1, so the first call returns the first color; with three colors the
		/// indices run 0, 1, 2, 0. At least one color is needed, or the modulo divides by zero.
		/// </summary>
		public Color NextColor()
		{
			m_ColorIndex++;
			m_ColorIndex  %= m_Colors.Count;
			return (Color) (m_Colors[m_ColorIndex]);
		}
	}
}
