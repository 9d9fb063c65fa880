/*
 * Shows a text message in a modal, always-on-top window sized to fit the text, which closes on a
 * click, mouse press or key press.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PopupMessage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelComplain;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelRight;
		private System.Windows.Forms.Label labelClose;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;

		///		<summary>Initialize text popup window							</summary>
		//
		public PopupMessage(string text)
		{
			InitializeComponent();
			labelComplain.Text	=text;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PopupMessage));
			this.labelComplain = new System.Windows.Forms.Label();
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelClose = new System.Windows.Forms.Label();
			this.panelRight = new System.Windows.Forms.Panel();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelComplain
			// 
			this.labelComplain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.labelComplain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelComplain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelComplain.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelComplain.Location = new System.Drawing.Point(0, 0);
			this.labelComplain.Name = "labelComplain";
			this.labelComplain.Size = new System.Drawing.Size(402, 290);
			this.labelComplain.TabIndex = 2;
			this.labelComplain.Text = "Message appears here";
			this.labelComplain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelComplain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.panelTop.Controls.Add(this.labelClose);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(402, 16);
			this.panelTop.TabIndex = 4;
			this.panelTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// labelClose
			// 
			this.labelClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.labelClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelClose.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelClose.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelClose.ImageIndex = 1;
			this.labelClose.ImageList = this.imageList1;
			this.labelClose.Location = new System.Drawing.Point(352, 0);
			this.labelClose.Name = "labelClose";
			this.labelClose.Size = new System.Drawing.Size(48, 16);
			this.labelClose.TabIndex = 4;
			this.labelClose.Text = "Close";
			this.labelClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// panelRight
			// 
			this.panelRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(386, 16);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(16, 274);
			this.panelRight.TabIndex = 5;
			this.panelRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(8, 282);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(378, 8);
			this.panelBottom.TabIndex = 6;
			this.panelBottom.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// panelLeft
			// 
			this.panelLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 16);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(8, 274);
			this.panelLeft.TabIndex = 7;
			this.panelLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth4Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(13, 13);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// PopupMessage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(402, 290);
			this.ControlBox = false;
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelRight);
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.labelComplain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupMessage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Complain_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Complain_MouseDown);
			this.Click += new System.EventHandler(this.Complain_Click);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		//
		//	Show popup message window
		//
		public static void Show(string text,int x,int y)
		{
			// AdjustSize runs before ShowDialog so the window opens already fitted to the text;
			// ShowDialog blocks until the popup closes.
			PopupMessage	form	=new PopupMessage(text);
				form.AdjustSize();
				form.Location	=new Point(x,y);
				form.ShowDialog();
		}
		public static void Show(string text,Point location)
		{
			PopupMessage	form	=new PopupMessage(text);
				form.AdjustSize();
				form.Location	=location;
				form.ShowDialog();
		}
		//
		//	Calculate window size
		//
		private void AdjustSize()			
		{
			// The window's client area is the padded label plus the right panel's width and the
			// top and bottom panels' heights, so a 208x48 label gives 224x72.
			SuspendLayout();
			
			//
			//	Set text Label size
			//
			using(Graphics	g=labelComplain.CreateGraphics())
			{
				// Measures the text in the label's font and pads it by 8 pixels each way, e.g.
				// 200x40 becomes 208x48.
				Size	messageSize		=((SizeF)g.MeasureString(labelComplain.Text,labelComplain.Font)).ToSize();
						labelComplain.ClientSize	=
					new Size(messageSize.Width+8,messageSize.Height+8);
			}
			//
			//	Set window's client area size
			//
			ClientSize	=
                new Size(labelComplain.Size.Width+panelRight.Size.Width
                        ,labelComplain.Size.Height+panelTop.Size.Height+panelBottom.Size.Height);
			
			ResumeLayout();
		}	

		//
		//	Complain mouse events
		//
		private void Complain_Click		(object sender, System.EventArgs e)					{Close();}
		private void Complain_KeyDown	(object sender, System.Windows.Forms.KeyEventArgs e)	{Close();}
		/// <summary>
		/// The label, every panel and the form itself route mouse presses here, so the first press
		/// anywhere, including on the Close label, dismisses the popup.
		/// </summary>
		private void Complain_MouseDown	(object sender, System.Windows.Forms.MouseEventArgs e)	{Close();}
	}
}
