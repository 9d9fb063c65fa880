/*
 * Draws a head image with one round button per electrode position and colors each button by its
 * electrode's value. Reset must run first: it stores the electrode array and rebuilds the buttons
 * through HeadImageInit, and until then DrawStep does nothing. After the caller updates electrode
 * values, DrawStep maps each value against a maximum to a color between ColorLow and ColorHigh.
 * Buttons are tied to electrodes only by matching Name. Button mouse events are re-raised as
 * MouseHoverElectrode and MouseEnterElectrode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EegControls;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for HeadControl.
	/// </summary>
	[ComVisible(false)]
	public class HeadControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private ElectrodeArray m_Electrodes;

		/// <summary>
		/// Both defaults are partly transparent (alpha 200): blue for low values, red for high.
		/// </summary>
		private Color m_ColorLow = Color.FromArgb(200, 0, 0, 255); 
		private Color m_ColorHigh = Color.FromArgb(200, 255, 0, 0);    

		[Description("ColorLow access."),
		Category("Color")] 
		public Color ColorLow
		{
			get{return m_ColorLow;}
			set{m_ColorLow = value;}
		}
		[Description("ColorHigh access."),
		Category("Color")]		 
		public Color ColorHigh
		{
			get{return m_ColorHigh;}
			set{m_ColorHigh = value;}
		}

		/// <summary>
		/// Zero means DrawStep scales to the largest electrode value each time. Any other value is
		/// used as the fixed maximum.
		/// </summary>
		private double m_ValueMax = 0.0; 
		[Description("ValueMax access."), Category("Color")]
		public double ValueMax
		{
			get{return m_ValueMax;}
			set{m_ValueMax = value;}
		}

		public HeadControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HeadControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 100;
			this.toolTip1.ReshowDelay = 100;
			// 
			// HeadControl
			// 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Name = "HeadControl";
			this.Size = new System.Drawing.Size(200, 256);

		}
		#endregion

		/// <summary>
		/// Static, so every HeadControl shares one layout table, and each Reset of any instance
		/// overwrites it. Position elements [2] and [3] are fractions of the 200 x 256 reference
		/// head, and -1 marks a slot that gets no button.
		/// </summary>
		static public ElectPos[] m_ElectPos = new ElectPos[41]; 

		/// <summary>
		/// The i-th supplied electrode gets the i-th position in the table below regardless of its
		/// name, so callers must order electrodes to match the layout.
		/// </summary>
		private void HeadImageInit(ElectrodeArray electrodes)
		{
			m_Electrodes = electrodes;
			int headWidth = 200;
			int headHeight = 256;

			// prop is the reference aspect ratio 256/200 = 1.28, and the drawn size is fitted to
			// keep it.
			double prop = (double)headHeight/(double)headWidth;

			int toolWidth = 145;
			int toolHeight = 186;

			int imageWidth = this.Width;
			int imageHeight = this.Height;
			double propTool = (double)this.Height/(double)this.Width;

			if(propTool>prop)
			{
				// A dimension below 145 x 186 switches to that fixed size instead of scaling.
				if(imageHeight<toolHeight || imageWidth< toolWidth)
				{
					imageWidth = toolWidth;
					imageHeight  = toolHeight; 
				}
				else
				{
					// For a taller control, keep the width and derive the height. For example, 200
					// x 300 gives 200 x 256.
					imageHeight = (int)(imageWidth*prop);
				}
			}
			else if(propTool<prop)
			{
				if(imageHeight<toolHeight || imageWidth< toolWidth)
				{
					imageWidth = toolWidth;
					imageHeight = toolHeight; 
				}
				else
				{
					// For a wider control, keep the height and derive the width. For example, 400
					// x 256 gives 200 x 256.
					imageWidth = (int)(imageHeight/prop);
				}
			}
			else
			{
				if(imageHeight<toolHeight || imageWidth< toolWidth)
				{
					imageWidth = toolWidth;
					imageHeight = toolHeight; 
				}
			}
			

			// Removes the previous buttons so that the name lookups in DrawStep see only the ones
			// built here.
			this.Controls.Clear();
			
			// Default names fill the slots beyond the supplied electrodes. Supplied electrodes
			// past the 41st get no button.
			ElectrodeArray mElect = new ElectrodeArray(41, ElectrodeBoxType.TenTwenty);
			string[] elNames = new string[mElect.Electrodes.Length];		
			for(int i=0;i<elNames.Length;i++)
			{
				if(i<electrodes.Electrodes.Length)
					elNames[i] = electrodes.Electrodes[i].Name;
				else
					elNames[i] = mElect.Electrodes[i].Name;
			}

			m_ElectPos[0] = new ElectPos(elNames[0],new double[4]{70,40,(double)94/(double)headWidth,(double)17/(double)headHeight}); 
			m_ElectPos[1] = new ElectPos(elNames[1],new double[4]{128,40,(double)126/(double)headWidth,(double)17/(double)headHeight}); 
			m_ElectPos[2] = new ElectPos(elNames[2],new double[4]{70,65,(double)73/(double)headWidth,(double)51/(double)headHeight}); 
			m_ElectPos[3] = new ElectPos(elNames[3],new double[4]{128,65,(double)140/(double)headWidth,(double)54/(double)headHeight}); 
			m_ElectPos[4] = new ElectPos(elNames[4],new double[4]{70,93,(double)64/(double)headWidth,(double)96/(double)headHeight}); 
			m_ElectPos[5] = new ElectPos(elNames[5],new double[4]{128,93,(double)145/(double)headWidth,(double)100/(double)headHeight});
			m_ElectPos[6] = new ElectPos(elNames[6],new double[4]{20,93,(double)29/(double)headWidth,(double)119/(double)headHeight});
			m_ElectPos[7] = new ElectPos(elNames[7],new double[4]{178,93,(double)175/(double)headWidth,(double)124/(double)headHeight});
			m_ElectPos[8] = new ElectPos(elNames[8],new double[4]{70,123,(double)69/(double)headWidth,(double)141/(double)headHeight});
			m_ElectPos[9] = new ElectPos(elNames[9],new double[4]{128,123,(double)136/(double)headWidth,(double)144/(double)headHeight});
			m_ElectPos[10] = new ElectPos(elNames[10],new double[4]{70,147,(double)75/(double)headWidth,(double)185/(double)headHeight});
			m_ElectPos[11] = new ElectPos(elNames[11],new double[4]{128,147,(double)124/(double)headWidth,(double)185/(double)headHeight});
			m_ElectPos[12] = new ElectPos(elNames[12],new double[4]{45,65,(double)52/(double)headWidth,(double)50/(double)headHeight});
			m_ElectPos[13] = new ElectPos(elNames[13],new double[4]{152,65,(double)162/(double)headWidth,(double)57/(double)headHeight});
			m_ElectPos[14] = new ElectPos(elNames[14],new double[4]{42,93,(double)39/(double)headWidth,(double)95/(double)headHeight});
			m_ElectPos[15] = new ElectPos(elNames[15],new double[4]{156,93,(double)170/(double)headWidth,(double)101/(double)headHeight});
			m_ElectPos[16] = new ElectPos(elNames[16],new double[4]{46,123,(double)46/(double)headWidth,(double)148/(double)headHeight});
			m_ElectPos[17] = new ElectPos(elNames[17],new double[4]{153,123,(double)157/(double)headWidth,(double)154/(double)headHeight});
			m_ElectPos[18] = new ElectPos(elNames[18],new double[4]{99,65,(double)107/(double)headWidth,(double)53/(double)headHeight});
			m_ElectPos[19] = new ElectPos(elNames[19],new double[4]{99,93,(double)104/(double)headWidth,(double)99/(double)headHeight});
			m_ElectPos[20] = new ElectPos(elNames[20],new double[4]{99,123,(double)102/(double)headWidth,(double)143/(double)headHeight});
			m_ElectPos[21] = new ElectPos(elNames[21],new double[4]{99,152,(double)100/(double)headWidth,(double)193/(double)headHeight});
			m_ElectPos[22] = new ElectPos(elNames[22],new double[4]{45,31,(double)68/(double)headWidth,(double)12/(double)headHeight});
			m_ElectPos[23] = new ElectPos(elNames[23],new double[4]{152,31,(double)152/(double)headWidth,(double)12/(double)headHeight});
			m_ElectPos[24] = new ElectPos(elNames[24],new double[4]{56,185,(double)15/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[25] = new ElectPos(elNames[25],new double[4]{86,185,(double)39/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[26] = new ElectPos(elNames[26],new double[4]{115,185,(double)63/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[27] = new ElectPos(elNames[27],new double[4]{145,185,(double)87/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[28] = new ElectPos(elNames[28],new double[4]{56,246,(double)111/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[29] = new ElectPos(elNames[29],new double[4]{86,246,(double)135/(double)headWidth,(double)235/(double)headHeight});
			m_ElectPos[30] = new ElectPos(elNames[30],new double[4]{115,246,(double)159/(double)headWidth,(double)235/(double)headHeight}); 
			m_ElectPos[31] = new ElectPos(elNames[31],new double[4]{145,246,(double)183/(double)headWidth,(double)235/(double)headHeight}); 
			m_ElectPos[32] = new ElectPos(elNames[32],new double[4]{18,360,(double)23/(double)headWidth,(double)198/(double)headHeight}); 
			m_ElectPos[33] = new ElectPos(elNames[33],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[34] = new ElectPos(elNames[34],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[35] = new ElectPos(elNames[35],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[36] = new ElectPos(elNames[36],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[37] = new ElectPos(elNames[37],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[38] = new ElectPos(elNames[38],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[39] = new ElectPos(elNames[39],new double[4]{-1,-1,-1,-1}); 
			m_ElectPos[40] = new ElectPos(elNames[40],new double[4]{-1,-1,-1,-1}); 
			
			
			int butWidth = 20;
			for(int i=0;i<m_ElectPos.Length;i++)
			{
				CustomButton cb = new CustomButton();
				// Centers a 20-pixel button on the scaled point. For example, the first entry at
				// 200 x 256 gives X = 0.47*200 - 10 = 84 and Y = 17 - 10 = 7.
				int buttX = (int)(m_ElectPos[i].m_Pos[2]*imageWidth)-butWidth/2;
				int buttY = (int)(m_ElectPos[i].m_Pos[3]*imageHeight)-butWidth/2;
				Point location = new Point(buttX,buttY);
				// Slots marked -1 land at a negative point and are not added to Controls, so they
				// never receive colors or tooltips.
				if(location.X<0 || location.Y<0)
				{
					cb.Visible = false;
				}
				else
				{					
					cb.Location = location;
					cb.Visible = true;
					cb.Size = new Size(butWidth,butWidth);
					cb.BtnShape = EegControls.enumType.BtnShape.Ellipse;
					cb.BackColor = Color.Transparent;
					cb.ForeColor = Color.Black;
					cb.Font =  new Font("Arial",(float)7.0);
					// The name is the key that ties this button to its electrode in DrawStep and
					// the mouse-enter handler.
					cb.Text = m_ElectPos[i].m_ButName;
					cb.Name = m_ElectPos[i].m_ButName;
					cb.MouseEnter+=new EventHandler(cb_MouseEnter);
					cb.MouseHover+=new EventHandler(cb_MouseHover);
					this.Controls.Add(cb);
				}
			}			
		}

		/// <summary>
		/// Blends each ARGB channel linearly from ColorLow at 0 to ColorHigh at 1, truncating
		/// toward zero. With the defaults, 0.5 gives alpha 200, red 127, green 0, blue 127. A ratio
		/// outside 0..1 could push a channel beyond the 0..255 range that Color.FromArgb accepts,
		/// so DrawStep clamps the ratio first.
		/// </summary>
		private Color InterpolateColor(double valToValMaxRatio)
		{
			int newColA = (int)(m_ColorLow.A + (m_ColorHigh.A - m_ColorLow.A)*valToValMaxRatio);
			int newColR = (int)(m_ColorLow.R + (m_ColorHigh.R - m_ColorLow.R)*valToValMaxRatio);
			int newColG = (int)(m_ColorLow.G + (m_ColorHigh.G - m_ColorLow.G)*valToValMaxRatio);
			int newColB = (int)(m_ColorLow.B + (m_ColorHigh.B - m_ColorLow.B)*valToValMaxRatio);
			Color newButtColor = Color.FromArgb(newColA,newColR,newColG,newColB);
			return newButtColor;
		}
		
		public void DrawStep()
		{
			// There is nothing to draw until Reset has supplied electrodes.
			if(m_Electrodes==null || m_Electrodes.Electrodes.Length==0)
				return;

			double max = m_ValueMax;
			// Automatic scaling takes the largest value over all electrodes, disabled ones
			// included. Because the search starts from zero, max stays zero when no value is
			// positive, and the colors are then left as they were.
			if(max==0.0)
			{
				foreach(Electrode el in m_Electrodes.Electrodes)
				{
					if(el.Value>max)
						max = el.Value;
				}
			}
			if(max==0.0)
				return;

			foreach(Electrode el in this.m_Electrodes.Electrodes)
			{
				// Each electrode scans every control, and the first button with a matching name
				// wins. An electrode with no button matches nothing and is skipped.
				foreach(CustomButton b in this.Controls)
				{
					if(b.Name == el.Name)
					{						
						if(el.Enabled)
						{
							// Values 3, 6 and 12 with ValueMax 0 give max 12, so the electrode
							// holding 6 gets ratio 0.5. Values above max or below zero are clamped
							// to the end colors.
							double ratio = Math.Max(0.0, Math.Min(1.0, el.Value/max));
							b.InnerColor1 = InterpolateColor(ratio);
							b.InnerColor2 = InterpolateColor(ratio);
						}
						else
						{
							// A disabled electrode is painted white instead of a scale color.
							b.InnerColor1 = Color.White;
							b.InnerColor2 = Color.White;
						}
						break;
					}
				}
			}

		}
		
		/// <summary>
		/// Rebuilds every button and binds the control to the given electrodes. Call it before
		/// DrawStep and again whenever the electrode set changes.
		/// </summary>
		public void Reset(ElectrodeArray electrodes)
		{			
			HeadImageInit(electrodes);
		}
		
		[Description("Fired when the mouse is hover one of electrodes."),
		Category("Action")] 
		public event EventHandler MouseHoverElectrode;
		private void cb_MouseHover(object sender, EventArgs e)
		{
			// Re-raised with the button as sender, so subscribers can read the electrode name from
			// it.
			if(MouseHoverElectrode!=null)
				MouseHoverElectrode(sender,e);
		}
		
		[Description("Fired when the mouse is enter one of electrodes."),
		Category("Action")]
		public event EventHandler MouseEnterElectrode;
		private void cb_MouseEnter(object sender, EventArgs e)
		{
			if(MouseEnterElectrode!=null)
				MouseEnterElectrode(sender,e);

			// The external event has already fired at this point, even when no electrode matches.
			CustomButton but = sender as CustomButton;
			if(m_Electrodes==null)
				return;
			if(but==null)
				return;

			foreach(Electrode el in m_Electrodes.Electrodes)
			{
				if(el.Name == but.Name)
				{
					// Only an enabled electrode gets a tooltip with its value. A disabled one
					// leaves the button's earlier tooltip in place, and the search continues.
					if(el.Enabled)
					{						
						toolTip1.SetToolTip(but,(el.Value).ToString()+" spikes in electrode '"+el.Name+"'");
						return;
					}					
				}
			}
		}
	}
}
