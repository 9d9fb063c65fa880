/*
 * Vertical value axis for a single-scale graph, based on the MinValue and MaxValue in the graph
 * settings. CalcAxisYDimension picks the tick step with GetNiceTicks, walks the ticks from just
 * above max down to min, and returns the widest label or small tick, while recording the most
 * decimals seen. DrawAxis walks the same ticks, maps each value linearly to a pixel row, and draws
 * big ticks with labels and optional grid lines, or plain small ticks. SetupAxis or
 * SetupWidthInPixels fills the step fields first; DrawAxis calls SetupAxis itself if the step is
 * not positive.
 */
using System;
using System.Drawing;

using FenreLin.AData;


namespace FenreLin.ADataDrawing
{
	public class StandardAxisY: AxisY
	{
		public StandardAxisY(ADataGraph aDataGraph) : base(aDataGraph)
		{
			m_TicksAlignment = ElementsAlignment.Right;
			m_TextAlignment = ElementsAlignment.Right;
		}

		public override void SetupWidthInPixels()
		{
			int yAxisWidth = CalcAxisYDimension(this.m_ADataGraph.Settings.Scale.MinValue, 
				this.m_ADataGraph.Settings.Scale.MaxValue, ref m_BigTickStep, ref m_NumberOfSmallTicks);
			Size = new Size(yAxisWidth, Size.Height);
		}
		public override void SetupAxis()
		{
			this.CalcAxisYDimension(this.m_ADataGraph.Settings.Scale.MinValue, 
				this.m_ADataGraph.Settings.Scale.MaxValue, ref m_BigTickStep, ref m_NumberOfSmallTicks);
		}

		public override void DrawAxis(Rectangle dataRect)
		{
			Graphics.FillRectangle(m_BackgroundBrush, this.Rectangle);

			SetupAxisYElements();
			// vertical axis calculations
			double yMinScan = m_ADataGraph.Settings.Scale.MinValue;
			double yMaxScan = m_ADataGraph.Settings.Scale.MaxValue;
			double range = yMaxScan - yMinScan;

			if(m_BigTickStep <= 0)
			{
				this.SetupAxis();
			}

			int nSmallTicksP1 = m_NumberOfSmallTicks + 1; // watch below loop termination => <=
			// The first candidate tick is one big step above the truncated multiple. For example,
			// max 47 with step 10 starts at 50, and the walk skips values above max.
			int startBigTickInt = (int) (yMaxScan / m_BigTickStep);
			double startBigTick = m_BigTickStep * (startBigTickInt + 1); 
			#region draw axis 
			
			double pixelsPerDataUnit;
			double tickStep; // store - m_NumberOfSmallTicks-1 small ticks (in data scale)
			
			// Zero when min equals max; that case leaves the step at 0, so the tick loop is
			// skipped.
			pixelsPerDataUnit = Rectangle.Height / range;
			tickStep = m_BigTickStep / nSmallTicksP1;
			   
			// Index i counts small steps down from startBigTick, so every nSmallTicksP1-th value
			// is a big-tick multiple. With step 10 and 4 small ticks, each small step is 2, and
			// big ticks occur at i 0, 5, 10 and so on.
			for(int i = 0; tickStep > 0; i++)
			{
				double dataTick = startBigTick - tickStep * i;
				if(dataTick > this.m_ADataGraph.Settings.Scale.MaxValue)
				{
					continue;
				}
				if(dataTick < this.m_ADataGraph.Settings.Scale.MinValue)
				{
					break; // main loop
				}
				// Linear map measured upward from the bottom. With min 0 and max 50 on 200 pixels,
				// value 10 lands 40 pixels above Bottom.
				int intForVertPos = (int)( (Rectangle.Bottom - (dataTick - this.m_ADataGraph.Settings.Scale.MinValue) * pixelsPerDataUnit) + 0.5);
				int intForTextAndBigTicks = Rectangle.Left - 2;

				// distances for one-axis graph - more zoomable version
				// along axix are big ticks every m_BigTickStep 
				if(i % nSmallTicksP1 == 0)
				{
					if(ShowGrid)
					{
						Graphics.DrawLine(new Pen(this.m_ADataGraph.Settings.GridColor), dataRect.Left, intForVertPos, dataRect.Right, intForVertPos);
					}
					Graphics.DrawLine(this.Pen, m_bigTicksX, intForVertPos, m_bigTicksX - m_BigTickSize, intForVertPos);
					string tickString = dataTick.ToString();
					Size textSize = System.Drawing.Size.Truncate(Graphics.MeasureString(tickString, m_TextFont));
					intForTextAndBigTicks = this.m_textX - textSize.Width;
					// An integer label is measured as value plus one unit in the last decimal
					// place, so it is right-aligned like labels that have decimals.
					if(tickString.IndexOf(".") < 0 && m_MaxAfterPointPos > 0)
					{
						double unitSpan = 1;
						for(int k = 0; k < m_MaxAfterPointPos; k++)
						{
							unitSpan /= 10;
						}
						Size textSize1 = System.Drawing.Size.Truncate(Graphics.MeasureString((dataTick + unitSpan).ToString(), m_TextFont));
						intForTextAndBigTicks = m_textX - textSize1.Width;
					}
					// Shifts the label up by half its height so that it is centered on its tick.
					intForVertPos -= (int)(textSize.Height / 2.0 + 0.5); 
					Graphics.DrawString(tickString, m_TextFont, m_TextBrush, intForTextAndBigTicks, intForVertPos);
				}
				else
				{
					// draw small tick
					Graphics.DrawLine(this.Pen, m_smallTicksX, intForVertPos, m_smallTicksX - m_SmallTickSize, intForVertPos);
				}
			}

			Graphics.DrawLine(this.Pen, m_axisX, Rectangle.Top, m_axisX, Rectangle.Bottom);

			#endregion
		}	

		/// <summary>
		/// gets axis width by calculating values scales
		/// </summary>
		/// <returns>axis width in pixels</returns>
		protected int CalcAxisYDimension(double min, double max, ref double tick, ref int smallTicks)
		{
			// Equal min and max return zero width and leave the step fields unchanged.
			if(min == max)
			{
				return 0;
			}
			m_MaxAfterPointPos = 0;
			GetNiceTicks(max - min, ref tick, ref smallTicks);
			#region Calculate Channel Ticks and scale text
			int nSmallTicksP1 = smallTicks + 1;
			int nBigWidth = 0;

			int startBigTickInt = (int) (max / tick);
			double startBigTick = tick * (startBigTickInt + 1); 
			
			double tickStep; // store - m_NumberOfSmallTicks-1 small ticks (in data scale)
			int dataTickIntRound = 0;
			tickStep = tick / nSmallTicksP1;
			int i;    
			// There is no upper bound here. Because the start lies above max and the step is
			// positive, the walk reaches a value below min and breaks.
			for(i = 0; ; i++)
			{
				double dataTick = startBigTick - tickStep * i;
				if(dataTick > max)
				{
					continue;
				}
				if(dataTick < min)
				{
					break; // main loop
				}
				
				if(i % nSmallTicksP1 == 0)
				{
					string tickString = dataTick.ToString();
					Size textSize = System.Drawing.Size.Truncate(Graphics.MeasureString(dataTick.ToString(), m_TextFont));
					// A big tick contributes its label width and a small tick contributes the
					// small tick size. The largest of these across all ticks is kept in
					// dataTickIntRound.
					nBigWidth = textSize.Width;
					string[] aSplitTest = tickString.Split(new char[] {'.'}, 2);
					if(aSplitTest.Length == 2 && m_MaxAfterPointPos < aSplitTest[1].Length)
					{
						m_MaxAfterPointPos = aSplitTest[1].Length;
					}
				}
				else
				{
					nBigWidth = m_SmallTickSize;
				}
				if(nBigWidth > dataTickIntRound)
				{
					dataTickIntRound = nBigWidth;
				}
			}

			// Ticks and text are on the same side, so a big tick's length is added to the returned
			// width.
			if(m_TicksAlignment == m_TextAlignment)
			{
				dataTickIntRound += m_BigTickSize;
			}
			return dataTickIntRound;
			#endregion
		}
	}
}
