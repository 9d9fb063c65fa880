/*
 * Vertical axis for a stacked multi-channel graph. The height is split into channelCount + 1 equal
 * bands, and each channel's scale value, rounded to three significant digits, is printed in its
 * band, with a tick and an optional grid line at each band boundary. The width comes from
 * CalcChannelAxisYDimension, which measures a test number having as many integer digits and
 * decimals as the longest labels. It also sets m_MaxAfterPointPos, which DrawAxis uses to align
 * labels that have no decimal point.
 */
using System;
using System.Drawing;

using FenreLin.AData;


namespace FenreLin.ADataDrawing
{
	public class ChannelAxisY: AxisY
	{
		public ChannelAxisY(ADataGraph aDataGraph) : base(aDataGraph)
		{
			m_TicksAlignment = ElementsAlignment.Right;
			m_TextAlignment = ElementsAlignment.Right;
		}

		public override void SetupWidthInPixels()
		{
			int width = CalcChannelAxisYDimension();
			Size = new Size(width, Size.Height);
		}
		public override void SetupAxis()
		{
			this.CalcChannelAxisYDimension();
		}

		public override void DrawAxis(Rectangle dataRect)
		{
			Graphics.FillRectangle(m_BackgroundBrush, this.Rectangle);
			
			SetupAxisYElements();
			int channelCount = m_ADataGraph.Channels.Length;
			
			#region vertical axis 
			double y;
			double spacePerChannel;
			int yInt;
			// offset for first channel
			y = this.Rectangle.Top;
			// With 3 channels on 400 pixels each band is about 100 pixels. Boundaries fall at
			// Top+50, 150, 250 and 350, and labels are centered at 100, 200 and 300.
			spacePerChannel = (double)Rectangle.Height / (channelCount + 1);
			// to the middle of channel
			y += spacePerChannel / 2;
			yInt = (int)(y + 0.5);
			if(ShowGrid)
			{
				Graphics.DrawLine(new Pen(this.m_ADataGraph.Settings.GridColor), 
					dataRect.Left, yInt, dataRect.Right, yInt);
			}
			Graphics.DrawLine(this.Pen, m_bigTicksX, yInt, m_bigTicksX - m_BigTickSize, yInt);
			
			#region draw channels Y axis
			for(int i = 0; i < channelCount; i++)
			{
				double channelViewScale = m_ADataGraph.Channels[i].ChannelInfo.Scale.ScaleValue;
				channelViewScale = AdjustValue(channelViewScale);
				string scaleString = channelViewScale.ToString();
				SizeF textSizeF = Graphics.MeasureString(scaleString, m_TextFont);
				Size textSize = System.Drawing.Size.Truncate(textSizeF);
				
				int txtX = this.m_textX - textSize.Width;
				// A label without a decimal point is measured as its value plus one unit in the
				// last decimal place. For example, 5 with two decimals elsewhere is measured as
				// 5.01, so it starts where a decimal label of the same integer width would start.
				if(scaleString.IndexOf(".") < 0 && m_MaxAfterPointPos > 0)
				{
					double unitSpan = 1;
					for(int k = 0; k < m_MaxAfterPointPos; k++)
					{
						unitSpan /= 10;
					}
					Size textSize1 = System.Drawing.Size.Truncate(Graphics.MeasureString((channelViewScale + unitSpan).ToString(), m_TextFont));
					txtX = m_textX - textSize1.Width;
				}
				
				// Centers the text half a band below the current boundary, which is the middle
				// between two boundaries.
				yInt = (int)(y + spacePerChannel / 2 - textSize.Height / 2.0 + 0.5);
				Graphics.DrawString(scaleString, m_TextFont, this.m_TextBrush, txtX, yInt);
				
				y += spacePerChannel;
				yInt = (int)(y + 0.5);
				if(ShowGrid)
				{
					Graphics.DrawLine(new Pen(this.m_ADataGraph.Settings.GridColor), 
						dataRect.Left, yInt, dataRect.Right, yInt);
				}
				Graphics.DrawLine(this.Pen, m_bigTicksX, yInt, m_bigTicksX - m_BigTickSize, yInt);
			}
			#endregion
			
			// axis itself
			Graphics.DrawLine(this.Pen, m_axisX, Rectangle.Top, m_axisX, Rectangle.Bottom);		
			#endregion
		}

		private int CalcChannelAxisYDimension()
		{
			int nBigWidth = 0;
			int nChannels = m_ADataGraph.Channels.Length;
			m_MaxAfterPointPos = 0;
			int maxDigitsBeforePoint = 0;

			for(int i = 0; i < nChannels; i++)
			{
				double channelScale = m_ADataGraph.Channels[i].ChannelInfo.Scale.ScaleValue;
				channelScale = AdjustValue(channelScale);
				string scaleString = channelScale.ToString();
				
				SizeF textSizeF = Graphics.MeasureString(scaleString, m_TextFont);
				Size textSize = System.Drawing.Size.Truncate(textSizeF);
				// Splitting at the first '.' yields the decimal count from the second part and the
				// integer character count from the first part.
				string[] aSplitTest = scaleString.Split(new char[] {'.'}, 2);
				if(aSplitTest.Length == 2 && m_MaxAfterPointPos < aSplitTest[1].Length)
				{
					m_MaxAfterPointPos = aSplitTest[1].Length;
				}
				if(maxDigitsBeforePoint < aSplitTest[0].Length)
				{
					maxDigitsBeforePoint = aSplitTest[0].Length;
				}
				if(textSize.Width > nBigWidth)
				{
					nBigWidth = textSize.Width;
				}
			}
			// count points in number as 1
			double testFig = 1;
			// The test figure combines the widest integer part with the most decimals. For
			// example, 3 integer digits and 2 decimals give 100.01.
			for(int k = 1; k < maxDigitsBeforePoint; k++)
			{
				testFig *= 10;
			}
			double test = 1;
			
			for(int k = 0; k < m_MaxAfterPointPos; k++)
			{
				test /= 10;
			}
			// for case when points in firts char we add +1, this we need only if (test < 1)
			if(test < 1)
			{
				testFig += test;
			}

			nBigWidth = System.Drawing.Size.Truncate(Graphics.MeasureString(testFig.ToString(), m_TextFont)).Width;
			// Ticks and text sit on the same side of the axis line, so room for a big tick is
			// added to the width.
			if(m_TicksAlignment == m_TextAlignment)
			{
				nBigWidth += m_BigTickSize;
			}
			return nBigWidth;
		}
		/// <summary>
		/// rounds value to three significant digits
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		private double AdjustValue(double val)
		{
			// Only positive scales are brought to three significant digits; zero, negative values
			// and values of 100 and over are only rounded to an integer. Example: 0.01234 becomes
			// 0.0123.
			double pow = 1;
			while(val > 0 && val < 100)
			{
				val *= 10;
				pow *= 10;
			}
			return (int)(val + 0.5) / pow;
		}
	}
}
