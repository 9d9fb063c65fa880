/*
 * Base for graph axes that adds tick sizes, grid switches and alignment settings to a GraphRegion,
 * plus a tick chooser that the Y axes share. SetupAxis and DrawAxis do nothing here. Subclasses
 * override them and call GetNiceTicks to pick a big-tick step and a small-tick count for a value
 * range.
 */
using System.Drawing;

using FenreLin.AData;


namespace FenreLin.ADataDrawing
{
	public class Axis: GraphRegion
	{
		protected int m_NumberOfSmallTicks;
		protected double m_BigTickStep;
		protected int m_NumberOfBigTicks;
		
		public int LengthInPixels
		{
			get
			{
				return this.Size.Width;
			}
		}
		
		protected bool m_ShowGrid = true;
		public bool ShowGrid
		{
			get
			{
				return m_ShowGrid;
			}
			set
			{
				m_ShowGrid = value;
			}
		}

		protected bool m_ShowGridDashed = true;
		public bool ShowGridDashed
		{
			get
			{
				return m_ShowGridDashed;
			}
			set
			{
				m_ShowGridDashed = value;
			}
		}

		protected ElementsAlignment m_TicksAlignment;
		public ElementsAlignment TicksAlignment
		{
			get
			{
				return m_TicksAlignment;
			}
			set
			{
				m_TicksAlignment = value;
			}
		}

		protected ElementsAlignment m_TextAlignment;
		public ElementsAlignment TextAlignment
		{
			get
			{
				return m_TextAlignment;
			}
			set
			{
				m_TextAlignment = value;
			}
		}

		protected int m_BigTickSize = 4;
		protected int m_SmallTickSize = 2;
		protected int m_MaxAfterPointPos; // to format numbers for presentation
		
		public Axis(ADataGraph aDataGraph) : base(aDataGraph)
		{
		}
		
		public virtual void SetupAxis()
		{
		}
		public virtual void DrawAxis(Rectangle dataRect)
		{
		}


		/// <summary>
		/// Scales the absolute range by powers of ten into [1.2, 12). Up to 3 it picks step 0.5
		/// with 4 small ticks, up to 6 step 1 with 4 small ticks, and otherwise step 2 with 1 small
		/// tick; the step is then scaled back. For example, range 45 becomes 4.5 with pow 10,
		/// giving step 10 and 4 small ticks. A zero range gives step 0.01 and no small ticks.
		/// </summary>
		protected void GetNiceTicks(double range, ref double tickStep, ref int nSmallTicks)
		{
			double resultStep;
			double dataUnitsPerPixel = nSmallTicks;
			if(range == 0)
			{
				tickStep = 0.01;
				nSmallTicks = 0;
				return;
			}
			range = range < 0 ? -range : range;
			double MAX1DIGITVALUE = 1.2;
			double MIN2DIGITVALUE = 1.2 * 10;
			double pow = 1;
			while(range < MAX1DIGITVALUE)
			{
				range *= 10;
				pow /= 10;
			}
			while(range >= MIN2DIGITVALUE)
			{
				range /= 10;
				pow *= 10;
			}
			// it's supposed range is between MAX1DIGIT and MIN2DIGIT.
			if(range <= 3)
			{
				resultStep = 0.5;
				dataUnitsPerPixel = 4;
			}
			else if(range <= 6)
			{
				resultStep = 1;
				dataUnitsPerPixel = 4;
			}
			else
			{
				resultStep = 2;
				dataUnitsPerPixel = 1;
			}
			resultStep *= pow;
			tickStep = resultStep;
			nSmallTicks = (int)dataUnitsPerPixel;
		}
	}
}
