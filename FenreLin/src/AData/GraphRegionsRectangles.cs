/*
 * Draws the text regions around a graph: a channel label column in two layouts and a title bar.
 * Each is a GraphRegion that paints with the graph's shared Graphics inside its own rectangle,
 * using colors and fonts taken from the graph's Settings at construction. LabelsSeparate spaces
 * labels evenly down the region. LabelsCombine stacks them from a scroll offset with a color
 * swatch beside each name, and a left-button drag scrolls the list when it is taller than the
 * region. Hit testing, full redraw and single-label redraw each recompute label positions, so the
 * three must keep the same geometry; mouse moves repaint only the labels that gain or lose the
 * hover and set the graph's label tooltip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.AData
{
    public class LabelsBase : GraphRegion
	{
		/// <summary>
		/// Length in pixels of the colored line drawn before each label in the combined layout.
		/// </summary>
		protected const int c_labelChannelLineLength = 5;

		protected Cursor m_Cursor = Cursors.Default;
        public Cursor Cursor
        {
            get
            {
				// The drag cursor shows when the labels need at least the full region height,
				// which is when LabelsCombine can scroll. The base GetTextHeight returns 0, so
				// other layouts show it only for a zero-height region.
				if (!(GetTextHeight() < m_Rectangle.Height))
				{
					return m_ADataGraph.CursorLapka;
				}
				else
				{
					return Cursors.Default;
				}
           	}
        }

		/// <summary>
		/// Index of the label currently drawn as hovered; -1 means none.
		/// </summary>
		protected int m_ChannelIndexUnderMouse = -1;

		public LabelsBase(ADataGraph aDataGraph) : base(aDataGraph)
		{
			m_BackgroundBrush = new System.Drawing.SolidBrush(m_ADataGraph.Settings.LabelsBackColor);
			m_TextFont = m_ADataGraph.Settings.LabelsFont;
			m_TextBrush = new System.Drawing.SolidBrush(m_ADataGraph.Settings.LabelsForeColor);
		}
		
		public virtual void SetupLabels()
		{
		}

		public virtual void DrawLabels()
		{
		}

		public virtual int ChannelIndex(Point p)
		{
			return -1;
		}

		public virtual void MouseDown(Point mousePoint)
		{
		}

		public virtual void MouseMove(MouseEventArgs e)
		{
		}

		public virtual void MouseUp(Point mousePoint)
		{
		}

		/// <summary>
		/// Total pixel height of all labels; the base layouts report 0, so they never scroll.
		/// </summary>
		protected virtual float GetTextHeight()
		{
			return 0;
		}

		public void SetupWidthInPixels()
		{
			// set Width in pixels
			ADataChannel[] channels = m_ADataGraph.ADataView.Channels;
			// The region width becomes the widest channel name, truncated, plus 9 pixels; widths
			// of 40.2 and 61.7 give 61 + 9 = 70. Names come from the graph's ADataView channels,
			// and the height is kept.
			int max = 0;
			for(int i=0;i<channels.Length;i++)
			{
				float currWidth = m_Graphics.MeasureString(channels[i].ChannelInfo.Name,m_TextFont).Width;
				if (currWidth > max) max = (int) currWidth;
			}
			max += 9;
			Size = new Size(max, Size.Height);
		}
	}

	public class LabelsSeparate : LabelsBase
	{
		public LabelsSeparate(ADataGraph aDataGraph) : base(aDataGraph)
		{ }

		/// <summary>
		/// The region is split into n+1 equal steps, and label i is centered on Top + step*(i+1).
		/// With Height 300 and two channels the step is 100, so the labels center on Top+100 and
		/// Top+200. The result is the first label whose text-height band holds the point, or -1 for
		/// gaps or when no Graphics or a zero-size rectangle is set.
		/// </summary>
		public override int ChannelIndex(Point p)
		{
			if (m_ADataGraph == null) return -1;
			if (m_Graphics == null) return -1;
			if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return -1;
			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			int n = channels.Length;
			
			for (int i = 0; i < channels.Length; i++)
			{
				string description = channels[i].Channel.ChannelInfo.Name;
				float txtHeight = Graphics.MeasureString(description,m_TextFont).Height;
				float itemHeight = m_Rectangle.Top + (m_Rectangle.Height/(float)(n + 1))*(i+1);
				itemHeight -= txtHeight/2;
				Rectangle r = new Rectangle(Rectangle.Left,(int)itemHeight,Rectangle.Width,(int) txtHeight);
				if (r.Contains(p))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Draw channel labels
		/// </summary>
		public override void DrawLabels()
		{
			if (m_ADataGraph == null) return;
			if (m_Graphics == null) return;
			if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return;
			// The whole region is filled first so that earlier highlights and labels are erased.
			m_Graphics.FillRectangle(BackgroundBrush,m_Rectangle);

			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			int n = channels.Length;

			float textHeight = TextFont.GetHeight(m_Graphics);
			for (int i = 0; i < channels.Length; i++)
			{
				string description = channels[i].Channel.ChannelInfo.Name;
				float txtHeight = Graphics.MeasureString(description,m_TextFont).Height;
				float itemHeight = m_Rectangle.Top + (m_Rectangle.Height/(float)(n + 1))*(i+1);
				itemHeight -= txtHeight/2;
				RectangleF itemRectangle = new RectangleF(Rectangle.Left,itemHeight,Rectangle.Width,txtHeight);
				Brush txtBrush = TextBrush;
				// Disabled channels get a light gray band and gray text, turning blue while the
				// mouse point lies on them.
				if (!channels[i].ChannelInfo.Enabled)
				{
					m_Graphics.FillRectangle(new SolidBrush(Color.LightGray),itemRectangle);
					m_Graphics.FillRectangle(new SolidBrush(Color.LightGray),itemRectangle);
					txtBrush = (itemRectangle.Contains(m_ADataGraph.MousePoint)) ? new SolidBrush(Color.Blue) : new SolidBrush(Color.Gray);
				}
				// The 2.5 pixel left inset matches DrawOneLabel so that a redrawn label lands
				// exactly on top of the old one.
				float itemLeft = m_Rectangle.Left + 2.5f;
				m_Graphics.DrawString(description,TextFont,txtBrush,itemLeft,itemHeight);
			}
		}

		public override void MouseMove(MouseEventArgs e)
		{
			if (e == null)
			{
				// A null argument means the mouse has left the region: the hovered label is
				// redrawn plain and the hover cleared.
				DrawOneLabel(m_ChannelIndexUnderMouse, false);
				m_ChannelIndexUnderMouse = -1;
				return;
			}

			int newChannelIndexUnderMouse = ChannelIndex(new Point(e.X,e.Y));
			// Repaints only on a change of hovered label. DrawOneLabel ignores -1, so moving from
			// or to a gap repaints just one label. The tooltip is only replaced when a label is
			// hit.
			if (newChannelIndexUnderMouse != m_ChannelIndexUnderMouse)
			{
				DrawOneLabel(m_ChannelIndexUnderMouse, false);
				m_ChannelIndexUnderMouse = newChannelIndexUnderMouse;
				DrawOneLabel(m_ChannelIndexUnderMouse, true);
				
				// setup tool tip text
				if (m_ChannelIndexUnderMouse != -1)
				{
					// The tooltip shows the hovered channel's help string.
					m_ADataGraph.LabelsToolTip = m_ADataGraph.Channels[m_ChannelIndexUnderMouse].Channel.ChannelInfo.HelpString;
				}
			}

		}

		/// <summary>
		/// Repaints one label with the same spacing formula as DrawLabels, then invalidates just
		/// that label's rectangle. A highlighted label is drawn blue and underlined, and negative
		/// indexes are ignored.
		/// </summary>
		public void DrawOneLabel(int chIndex, bool highlightChannel)
		{
			if (chIndex < 0) return;
			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			m_TextFont.GetHeight(m_Graphics);
			string description;
			float txtHeight;
			description = channels[chIndex].Channel.ChannelInfo.Name;
			txtHeight = m_Graphics.MeasureString(description,m_TextFont).Height;
			float itemHeight = m_Rectangle.Top + (m_Rectangle.Height/(float)(channels.Length + 1))*(chIndex+1);
			itemHeight -= txtHeight/2;
			
			ADataGraphChannel channel = channels[chIndex];
			description = channel.Channel.ChannelInfo.Name;
			txtHeight = Graphics.MeasureString(description,m_TextFont).Height;
			RectangleF itemRectangle = new RectangleF(Rectangle.Left,itemHeight,Rectangle.Width,txtHeight);
			Brush brushBack = BackgroundBrush;
			Brush brushFore = TextBrush;
			Font fontText = TextFont;
			if (!channel.ChannelInfo.Enabled)
			{
				brushBack = new SolidBrush(Color.LightGray);
				brushFore = new SolidBrush(Color.Gray);
			}
			// The background is filled before the text so the previous plain or highlighted
			// drawing is covered.
			m_Graphics.FillRectangle(brushBack,itemRectangle);
			if (highlightChannel)
			{
				brushFore = new SolidBrush(Color.Blue);
				fontText = new Font(TextFont,FontStyle.Underline);
			}
			float itemLeft = m_Rectangle.Left + 2.5f;
			m_Graphics.DrawString(description,fontText,brushFore,itemLeft,itemHeight);
			// The float rectangle is truncated to whole pixels for invalidation.
			m_ADataGraph.InvalidateRect(Rectangle.Truncate(itemRectangle));
		}
	}
	public class LabelsCombine : LabelsBase
	{
		/// <summary>
		/// Top of the first label. It equals Rectangle.Top when unscrolled and moves up, below Top,
		/// as the list is dragged upward.
		/// </summary>
		float m_StartingYPos;
		/// <summary>
		/// Drag anchor and a flag that stops repeated redraws while a drag stays pushed against a
		/// scroll limit.
		/// </summary>
		Point m_MousePoint = new Point(0,0);
		bool m_moveLock = false;

		public LabelsCombine(ADataGraph aDataGraph) : base(aDataGraph)
		{}

		/// <summary>
		/// Resets scrolling so the first label sits at the region's top; it needs the rectangle
		/// already set.
		/// </summary>
		public override void SetupLabels()
		{
			m_StartingYPos = Rectangle.Top;
		}
		/// <summary>
		/// Walks the stack from the scroll offset; each label advances the position by its own text
		/// height plus half a font line. With a 12-pixel font line and 14-pixel names the tops are
		/// S, S+20 and S+40. The result is the first label containing the point, or -1.
		/// </summary>
		public override int ChannelIndex(Point p)
		{
			if (m_ADataGraph == null) return -1;
			if (m_Graphics == null) return -1;
			if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return -1;
			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			int n = channels.Length;
			float itemHeight = m_StartingYPos;
			float textHeight = m_TextFont.GetHeight(m_Graphics);
			for (int i = 0; i < channels.Length; i++)
			{
				string description = channels[i].Channel.ChannelInfo.Name;
				float txtHeight = Graphics.MeasureString(description,m_TextFont).Height;

				Rectangle r = new Rectangle(Rectangle.Left,(int) itemHeight,Rectangle.Width,(int) txtHeight);
				if (r.Contains(p))
				{
					return i;
				}
				itemHeight += txtHeight + textHeight/2;
			}
			return -1;
		}

		/// <summary>
		/// Draw channel labels
		/// </summary>
		public override void DrawLabels()
		{
			if (m_ADataGraph == null) return;
			if (m_Graphics == null) return;
			if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return;

			// Clipping keeps labels scrolled partly outside the region from painting over
			// neighbouring regions; new Region() at the end restores an unlimited clip.
			m_Graphics.Clip = new Region(m_Rectangle);

			m_Graphics.FillRectangle(m_BackgroundBrush,m_Rectangle);

			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			int n = channels.Length;
			
			float textHeight = m_TextFont.GetHeight(m_Graphics);
			float itemHeight = m_StartingYPos;

			for (int i = 0; i < channels.Length; i++)
			{
				string description = channels[i].Channel.ChannelInfo.Name;
				float txtHeight = Graphics.MeasureString(description,m_TextFont).Height;

				RectangleF itemRectangle = new RectangleF(Rectangle.Left,itemHeight,Rectangle.Width,txtHeight);

				Brush txtBrush = TextBrush;
				if (!channels[i].ChannelInfo.Enabled)
				{
					m_Graphics.FillRectangle(new SolidBrush(Color.LightGray),itemRectangle);
					txtBrush = (itemRectangle.Contains(m_ADataGraph.MousePoint)) ? new SolidBrush(Color.Blue) : new SolidBrush(Color.Gray);
				}
				Color channelColor = channels[i].ChannelInfo.Color;
				// The swatch runs from Left+2 to Left+7 at the middle of a font line, and the text
				// starts at Left+9.
				float x0 = m_Rectangle.Left + 2;
				float x1 = x0 + c_labelChannelLineLength;
				float y = itemHeight + textHeight/2;
				m_Graphics.DrawLine(new Pen(channelColor,2),x0,y,x1,y);
				m_Graphics.DrawString(description,m_TextFont,txtBrush,x1 + 2,itemHeight);
				itemHeight += txtHeight + textHeight/2;
			}
			m_Graphics.Clip = new Region();
		}

		/// <summary>
		/// Finds the label's top by summing the heights of the labels before it, then repaints that
		/// label with its swatch, highlighted or plain, and invalidates only its rectangle.
		/// </summary>
		public void DrawOneLabel(int chIndex, bool highlightChannel)
		{
			if (chIndex < 0) return;
			ADataGraphChannel[] channels = m_ADataGraph.Channels;
			float textHeight = m_TextFont.GetHeight(m_Graphics);
			string description;
			float txtHeight;
			float itemHeight = m_StartingYPos;
			
			for (int i=0; i < chIndex; i++)
			{
				description = channels[i].Channel.ChannelInfo.Name;
				txtHeight = m_Graphics.MeasureString(description,m_TextFont).Height;
				itemHeight += txtHeight + textHeight/2;
			}
			
			ADataGraphChannel channel = channels[chIndex];
			description = channel.Channel.ChannelInfo.Name;
			txtHeight = Graphics.MeasureString(description,m_TextFont).Height;
			RectangleF itemRectangle = new RectangleF(Rectangle.Left,itemHeight,Rectangle.Width,txtHeight);

			Brush brushBack = BackgroundBrush;
			Brush brushFore = TextBrush;
			Font fontText = TextFont;
			if (!channel.ChannelInfo.Enabled)
			{
				brushBack = new SolidBrush(Color.LightGray);
				brushFore = new SolidBrush(Color.Gray);
			}

			m_Graphics.FillRectangle(brushBack,itemRectangle);
			Color channelColor = channel.ChannelInfo.Color;
			float x0 = m_Rectangle.Left	+ 2;
			float x1 = x0 + c_labelChannelLineLength;
			float y =  itemHeight + textHeight/2;
			m_Graphics.DrawLine(new Pen(channelColor,2),x0,y,x1,y);
			if (highlightChannel)
			{
				brushFore = new SolidBrush(Color.Blue);
				fontText = new Font(TextFont,FontStyle.Underline);
			}
			m_Graphics.DrawString(description,fontText,brushFore,x1 + 2,itemHeight);
			m_ADataGraph.InvalidateRect(Rectangle.Truncate(itemRectangle));
		}

		public override void MouseDown(Point p)
		{
			// Records where a possible drag starts.
			m_MousePoint = p;
			m_moveLock = false;
		}
		public override void MouseMove(MouseEventArgs e)
		{
			if (e == null)
			{
				DrawOneLabel(m_ChannelIndexUnderMouse, false);
				m_ChannelIndexUnderMouse = -1;
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				// Dragging scrolls only when the labels are taller than the region; otherwise a
				// left-button move is handled as hover.
				if (GetTextHeight()  > m_Rectangle.Height)
				{
					// Moving the pointer up by 10 pixels gives deltaY 10, which moves the whole
					// list down by 10.
					int deltaY = m_MousePoint.Y - e.Y;

					m_StartingYPos += deltaY;
					if (m_StartingYPos > Rectangle.Top)
					{
						// The first label may not come below the region's top. The list is redrawn
						// once on reaching this limit, and m_moveLock suppresses further redraws
						// while the drag keeps pushing.
						m_StartingYPos = Rectangle.Top;
						if (!m_moveLock)
						{
							DrawLabels();
							m_ADataGraph.InvalidateRect(Rectangle);
						}
						m_moveLock = true;
					}
					else if (m_StartingYPos + GetTextHeight() < Rectangle.Bottom)
					{
						// The last label may not rise above the region's bottom. With Top 0,
						// Bottom 100 and a total height of 160, the offset stays between -60 and
						// 0.
						m_StartingYPos = Rectangle.Bottom - GetTextHeight();
						if (!m_moveLock)
						{
							DrawLabels();
							m_ADataGraph.InvalidateRect(Rectangle);
						}
						m_moveLock = true;
					}
					else
					{
						// The anchor moves only on a step that stayed within the limits, so each
						// redraw follows the pointer.
						m_MousePoint = new Point(e.X,e.Y);
						DrawLabels();
						m_ADataGraph.InvalidateRect(Rectangle);
						m_moveLock = false;
					}
					// Returning here skips hover handling for the whole drag.
					return;
				}
			}

			int newChannelIndexUnderMouse = ChannelIndex(new Point(e.X,e.Y));
			if (newChannelIndexUnderMouse != m_ChannelIndexUnderMouse)
			{
				DrawOneLabel(m_ChannelIndexUnderMouse, false);
				m_ChannelIndexUnderMouse = newChannelIndexUnderMouse;
				DrawOneLabel(m_ChannelIndexUnderMouse, true);
			
				// setup tool tip text
				if (m_ChannelIndexUnderMouse != -1)
				{
					m_ADataGraph.LabelsToolTip = m_ADataGraph.Channels[m_ChannelIndexUnderMouse].Channel.ChannelInfo.HelpString;
				}
			}
		}

		public override void MouseUp(Point p)
		{
			// Ends any drag by clearing the anchor and the limit flag.
			m_MousePoint = new Point(0,0);
			m_moveLock = false;
		}
		protected override float GetTextHeight()
		{
			// Sums each label's text height plus half a font line, the same step the layout uses,
			// so this is the height of the stacked list. It returns 0 with no graph, no Graphics
			// or a zero-size rectangle. The lock on this serializes calls made from different
			// threads.
			lock (this)
			{
				if (m_ADataGraph == null) return 0;
				if (m_Graphics == null) return 0;
				if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return 0;
				ADataGraphChannel[] channels = m_ADataGraph.Channels;
				int n = channels.Length;
				float textHeight = m_TextFont.GetHeight(m_Graphics);
				float result = 0;
				for (int i = 0; i < channels.Length; i++)
				{
					string description = channels[i].Channel.ChannelInfo.Name;
					float txtHeight = Graphics.MeasureString(description,m_TextFont).Height;
					result += txtHeight + textHeight/2;
				}
				return result;
			}
		}
	}
	/// <summary>
	/// Title bar of a graph; its text can be set at construction or later through Text.
	/// </summary>
	public class GraphTitle : GraphRegion
	{
		string m_Text;
		public string Text
		{
			get {return m_Text;}
			set {m_Text = value;}
		}
		
		public GraphTitle(ADataGraph aDataGraph) : base(aDataGraph) 
		{
			construct();
		}

		public GraphTitle(ADataGraph aDataGraph, string text) : base(aDataGraph) 
		{
			m_Text = text;
			construct();
		}

		private void construct()
		{
			// Brushes and font are taken from the graph's title settings once, here.
			m_BackgroundBrush = new System.Drawing.SolidBrush(m_ADataGraph.Settings.TitleBackColor);
			m_TextFont = m_ADataGraph.Settings.TitleFont;
			m_TextBrush = new System.Drawing.SolidBrush(m_ADataGraph.Settings.TitleForeColor);
		}

		public void SetupHeightInPixels()
		{
			// get hight of the title line
			int hght = (int) Graphics.MeasureString("0", m_TextFont).Height;
			// The height becomes one line of the title font, measured on "0", and the width is
			// kept.
			Size = new Size(Size.Width,hght);	// width should remain the same
		}

		public void DrawTitle()
		{
			if (m_ADataGraph == null) return;
			if (m_Graphics == null) return;
			if (m_Rectangle.Width == 0 || m_Rectangle.Height==0) return;
			m_Graphics.FillRectangle(BackgroundBrush,m_Rectangle);
			float w = m_Graphics.MeasureString(m_Text, m_TextFont).Width;
			// The text is centered horizontally: with width 400 and text width 120 it starts at
			// Location.X + 140, on the region's top edge.
			float xStart = Location.X + ((Size.Width - w)/2);
			float yStart = Location.Y;
			m_Graphics.DrawString(m_Text, TextFont, TextBrush, xStart, yStart);
		}

	}
}
