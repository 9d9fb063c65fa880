/*
 * Holds the drawing settings for one horizontal threshold line on a graph: its value, line pen,
 * label font and brush, and the precision applied when the line is dragged.
 */
using System.Drawing;

namespace FenreLin.AData
{
	/// <summary>
	/// Summary description for ADataGraphThreshold.
	/// </summary>
	public class ADataGraphThreshold
	{
		private string m_Name;
		private double m_Value;
		private Pen m_Pen;
		/// <summary>
		/// Each instance creates its own Font, which is used to measure and draw the label.
		/// </summary>
		private Font m_TextFont = new Font("Times New Roman", 10);
		private Brush m_TextBrush;
		private bool m_TextAboveLine = true;
		/// <summary>
		/// This is the number of decimal digits kept when the value is dragged. Negative values
		/// truncate to tens, hundreds and so on, and Int32.MaxValue turns rounding off.
		/// </summary>
		private int m_Precision = -1;
		
		public string Name { get { return m_Name; } set { m_Name = value; } }
		public double Value { get { return m_Value; } set { m_Value = value; } }
		public Pen Pen { get { return m_Pen; } set { m_Pen = value; } }
		public Font TextFont { get { return m_TextFont; } set { m_TextFont = value; } }
		public Brush TextBrush { get { return m_TextBrush; } set { m_TextBrush = value; } }
		public bool TextAboveLine { get { return m_TextAboveLine; } set { m_TextAboveLine = value; } }
		public int Precision { get { return m_Precision; } set { m_Precision = value; } }
		
		public ADataGraphThreshold(string name, double val, Pen linePen, Brush textBrush, int precision)
		{
			m_Name = name;
			m_Value = val;
			m_Pen = linePen;
			m_TextBrush = textBrush;
			m_Precision = precision;
		}
	}
}
