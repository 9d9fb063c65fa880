/*
 * Keeps the threshold lines of one graph, draws them, and lets the user drag one to a new value.
 * Contain hit-tests a point and records which threshold lies under it, and MouseDown, MouseMove
 * and MouseUp all index the list with that recorded selection. During a drag, the line is drawn as
 * an inverting reversible line on screen. The value label is drawn straight onto screen graphics
 * after the bitmap pixels under it are saved, and those pixels are restored to erase it. On
 * release inside the data region the new value is stored, the graph is notified, and it redraws.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.AData
{

	/// <summary>
	/// Summary description for ADataGraphThreshold.
	/// </summary>
	public class ADataGraphThresholds
	{
		private ADataGraph m_ADataGraph;

		private ArrayList m_Items = new ArrayList();

		/// <summary>
		/// A value of -1 means no selection. Any other value indexes m_Items, and DrawThresholds
		/// skips that item so only the dragged line shows.
		/// </summary>
		private int m_SelectedThresholdIndex = -1;
		private Point m_MousePoint;

		/// <summary>
		/// Holds a copy of the graph bitmap's pixels under the drag label, which is put back to
		/// erase the label.
		/// </summary>
		private Bitmap m_UnderTextBitmap;
		private Rectangle m_UnderTextRect;

		public int Count { get { return m_Items.Count; } }
		public ADataGraphThreshold this[int index] { get { return (ADataGraphThreshold)m_Items[index]; } }

		public ADataGraphThresholds(ADataGraph graph)
		{
			m_ADataGraph = graph;
		}

		public void AddItem(double val, Color lineColor)
		{
			// A precision of Int32.MaxValue means the dragged value is kept unrounded.
			ADataGraphThreshold threshold = new ADataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)), new SolidBrush(lineColor), Int32.MaxValue);
			m_Items.Add(threshold);
		}

		public void AddItem(double val, Color lineColor, int precision)
		{
			ADataGraphThreshold threshold = new ADataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)), new SolidBrush(lineColor), precision);
			m_Items.Add(threshold);
		}

		public void AddItem(double val, Color lineColor, Color textColor)
		{
			ADataGraphThreshold threshold = new ADataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)), new SolidBrush(textColor), Int32.MaxValue);
			m_Items.Add(threshold);
		}

		public void AddItem(double val, Pen linePen, Brush textBrush)
		{
			ADataGraphThreshold threshold = new ADataGraphThreshold(null, val, linePen, textBrush, Int32.MaxValue);
			m_Items.Add(threshold);
		}

		public void AddItem(ADataGraphThreshold threshold)
		{
			m_Items.Add(threshold);
		}

		public void Clear()
		{
			m_Items.Clear();
		}

		public bool Contain(Point p)
		{
			int cnt;
			double value;

			if ( (m_ADataGraph.DataRegion == null) || (!m_ADataGraph.DataRegion.Rectangle.Contains(p)) ) return false;

			for ( cnt = 0; cnt < Count; cnt++ )
			{
				value = m_ADataGraph.DataRegion.ValueToPixelCombined(this[cnt].Value);
				// A threshold is hit when its pixel row is within 2 pixels either side of the
				// point (exclusive). The first match wins.
				if ( ((p.Y - 2) < value) && (value < (p.Y + 2)) )
				{
					m_SelectedThresholdIndex = cnt;
					return true;
				}
			}
		
			m_SelectedThresholdIndex = -1;
			return false;
		}

		public void MouseDown(Point p)
		{
			m_MousePoint = p;
			// Reversible lines invert the screen pixels, so drawing the same line again erases it.
			DrawReversibleLine(m_MousePoint);
			DrawValue(m_MousePoint, true);
		}

		public void MouseMove(Point p)
		{
			// The previous line and label are erased before drawing at the new position.
			DrawReversibleLine(m_MousePoint);
			DrawValue(m_MousePoint, false);

			m_MousePoint = p;
			DrawReversibleLine(m_MousePoint);
			DrawValue(m_MousePoint, true);
		}

		public void MouseUp(Point p)
		{
			DrawReversibleLine(p);
			// Passing false restores the saved pixels and returns the rounded value at the last
			// tracked mouse position.
			double value = DrawValue(m_MousePoint, false); ;
			
			// A release outside the data region leaves the value unchanged.
			if ( m_ADataGraph.DataRegion.Rectangle.Contains(p) )
			{
				this[m_SelectedThresholdIndex].Value = value;
				m_ADataGraph.OnThresholdChanged(m_SelectedThresholdIndex, value);
				m_SelectedThresholdIndex = -1;
				m_ADataGraph.DrawData();
			}

			m_SelectedThresholdIndex = -1;
		}

		public void DrawThresholds()
		{
			// Thresholds are not drawn when channels are shown separately.
			if ( m_ADataGraph.Settings.ViewMode == GraphViewMode.SeparateChannels ) return;

			double valueMax = m_ADataGraph.Settings.Scale.MaxValue;
			double valueMin = m_ADataGraph.Settings.Scale.MinValue;
			Rectangle rect = m_ADataGraph.DataRegion.Rectangle;

			for ( int i = 0; i < m_ADataGraph.Thresholds.Count; i++ )
			{
				if ( i != m_SelectedThresholdIndex )
				{
					ADataGraphThreshold threshold = m_ADataGraph.Thresholds[i];
				
					// Maps the value linearly to a pixel row. With min 0, max 10, bottom 200 and
					// height 100, a value of 2.5 gives y = 175.
					float y = (float)(rect.Bottom - ((threshold.Value - valueMin) / (valueMax - valueMin) * rect.Height));
					float x1 = rect.Left;
					float x2 = rect.Right;
					m_ADataGraph.Graphics.DrawLine(threshold.Pen, x1, y, x2, y);

					// The label uses the first channel's units and sits one font height above the
					// line.
					string str = threshold.Value.ToString() + m_ADataGraph.Channels[0].Channel.ChannelInfo.Units;
					float x = x1 + 2;
					y = y - threshold.TextFont.GetHeight(m_ADataGraph.Graphics);

					m_ADataGraph.Graphics.DrawString(str,
						threshold.TextFont,
						threshold.TextBrush,
						x, y);
				}
			}
		}

		private void DrawReversibleLine(Point p)
		{
			Point start, end;

			Rectangle r = m_ADataGraph.DataRegion.Rectangle;
			start = new Point(r.Left, p.Y);
			end   = new Point(m_ADataGraph.DataRegion.Rectangle.Right, p.Y);

			// ControlPaint.DrawReversibleLine works in screen coordinates, so the data-region
			// points are converted first.
			Point screenStart = m_ADataGraph.PointToScreen(start);
			Point screenEnd   = m_ADataGraph.PointToScreen(end);
			ControlPaint.DrawReversibleLine(screenStart, screenEnd, Color.Black);
		}

		private double DrawValue(Point p, bool show)
		{
			ADataGraphThreshold threshold = this[m_SelectedThresholdIndex];
			Graphics g = m_ADataGraph.ScreenGraphics;

			Point start;

			Rectangle r = m_ADataGraph.DataRegion.Rectangle;
			start = new Point(r.Left, p.Y);

			double valueD = m_ADataGraph.DataRegion.PixelToValueCombined(p.Y);

			int prec = threshold.Precision;

			// The value is truncated toward zero by the int cast. With precision 2, 3.14159
			// becomes 314 and then 3.14. With precision -1, 47 becomes 4 and then 40.
			if ( prec != Int32.MaxValue )
			{
				if ( prec >= 0 )
				{
					double mul = 1;
					for ( int i = 0; i < prec; i++ ) mul *= 10;
					int intVal = (int)(valueD * mul);
					valueD = intVal / mul;
				}
				else
				{
					double mul = 1;
					for ( int i = 0; i < -prec; i++ ) mul *= 10;
					int intVal = (int)(valueD / mul);
					valueD = intVal * mul;
				}
			}

			string str = valueD.ToString() + m_ADataGraph.Channels[0].Channel.ChannelInfo.Units;
			SizeF size = g.MeasureString(str, threshold.TextFont);
			PointF pointF = new PointF(start.X + 2, start.Y - size.Height);
			RectangleF rectF = new RectangleF(pointF, size);

			if ( show )
			{
				Rectangle dataRegionRectangle = m_ADataGraph.DataRegion.Rectangle; 
				m_UnderTextRect = Rectangle.Truncate(rectF);
				// The rectangle is clipped to the graph's bounds so Clone only copies pixels
				// inside the bitmap.
				m_UnderTextRect.Intersect(Rectangle.Truncate(m_ADataGraph.RectangleF));
				
				if ( m_UnderTextBitmap != null ) 
					m_UnderTextBitmap.Dispose();
				if ( m_UnderTextRect.Height != 0 ) 
					m_UnderTextBitmap = m_ADataGraph.Bitmap.Clone(m_UnderTextRect, m_ADataGraph.Bitmap.PixelFormat);
				else
					m_UnderTextBitmap = null;	// may happen if the user changes the window size during drag
				
				g.DrawString(str, threshold.TextFont, new SolidBrush(Color.Black), pointF.X, pointF.Y);
			}
			else
			{
				if ( m_UnderTextBitmap != null ) g.DrawImageUnscaled(m_UnderTextBitmap, m_UnderTextRect);
			}

			g.Dispose();
			
			return valueD;
		}
	}
}
