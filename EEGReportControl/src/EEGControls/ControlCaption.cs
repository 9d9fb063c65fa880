/*
 * Draws a caption strip with its own background, a raised border and centered text, and hosts a
 * small close button. Clicking the strip sets Active, which swaps the button image and the font
 * and colors, and then raises CaptionClicked. Clicking the button raises CloseClicked. Mouse enter
 * and leave toggle a hover flag that changes the text color. Property setters and resizing call
 * Invalidate, so OnPaint redraws from the shared fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGControls
{
	/// <summary>
	/// The component of type <b>Graphical Control</b> that is formed as caption on top of any other control.
	/// </summary>
	public class ControlCaption : System.Windows.Forms.UserControl
	{

        /// <summary> Component designer variable.</summary>
        private System.ComponentModel.IContainer components;
        /// <summary>Defines delegate for event handler to be called when the control is clicked.</summary>
        private System.EventHandler CaptionClickedDelegate = null;
		/// <summary>
		/// Supplies the close button's images; the Active setter switches between indexes 4 and 5,
		/// so the resource stream must hold at least six images.
		/// </summary>
		private System.Windows.Forms.ImageList m_ImageListIcons;
		private System.Windows.Forms.Button m_ButtonClose;
        
        /// <summary>
        /// Drawn centered by OnPaint; assigning through Caption repaints, while writing the field
        /// directly does not.
        /// </summary>
        private string m_Caption = "Caption";
		/// <summary>
		/// Used as the fill only while active; when inactive, OnPaint fills with the inherited
		/// BackColor instead.
		/// </summary>
		private System.Drawing.Color m_BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
		private System.Drawing.Color m_ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlText);
		private bool m_Active = false;
		/// <summary>
		/// Hover flag read by OnPaint; the enter and leave handlers check it first so repeated
		/// events cause no extra repaint.
		/// </summary>
		private bool m_UnderMouse = false;
        /// <summary>Defines delegate for event handler to be called when
        /// the Close button is clicked.</summary>
        private System.EventHandler CloseClickedDelegate = null;
        /// <summary> Event that fires when the Caption is clicked .</summary>
        [Category("Action")]
        [Description("Fired when the Caption is clicked.")]
        public event System.EventHandler CaptionClicked
        {
            add
            {
                CaptionClickedDelegate += value;
            }
            remove
            {
                CaptionClickedDelegate -= value;
            }
        } //public event System.EventHandler CaptionClicked

        /// <summary> Raises the CaptionClicked event.</summary>
        protected virtual void OnCaptionClicked(System.Object sender, System.EventArgs e)
        {
            // The delegate is null when no handler is subscribed, and invoking a null delegate
            // would throw NullReferenceException.
            if (CaptionClickedDelegate != null)
            {
                CaptionClickedDelegate(sender, e);    //raise event
            }
        } //protected virtual void OnCaptionClicked(System.Object sender, 

        /// <summary>Event that fires when the Close button is clicked.</summary>
        [Category("Action")]
        [Description("Fired when the Close button is clicked.")]
        public event System.EventHandler CloseClicked
        {
            add
            {
                CloseClickedDelegate += value;
            }
            remove
            {
                CloseClickedDelegate -= value;
            }
        } //public event System.EventHandler CloseClicked

        /// <summary>Raises the CloseClicked event.</summary>
        protected virtual void OnCloseClicked(System.Object sender, System.EventArgs e)
        {
            if (CloseClickedDelegate != null)
            {
                CloseClickedDelegate(sender, e);    //raise event
            }
        } //protected virtual void OnCloseClicked(System.Object sender, 


        /// <summary>
        /// Constructor.
        /// </summary>
		public ControlCaption()
		{
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The close button sits at x 288 with width 16 inside a 304-wide control and is anchored
        /// top-right, so it stays flush with the right edge after resizing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlCaption));
            this.m_ButtonClose = new System.Windows.Forms.Button();
            this.m_ImageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_ButtonClose
            // 
            this.m_ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonClose.BackColor = System.Drawing.SystemColors.Control;
            this.m_ButtonClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonClose.ImageIndex = 4;
            this.m_ButtonClose.ImageList = this.m_ImageListIcons;
            this.m_ButtonClose.Location = new System.Drawing.Point(288, 1);
            this.m_ButtonClose.Name = "m_ButtonClose";
            this.m_ButtonClose.Size = new System.Drawing.Size(16, 16);
            this.m_ButtonClose.TabIndex = 4;
            this.m_ButtonClose.Click += new System.EventHandler(this.m_ButtonClose_Click);
            // 
            // m_ImageListIcons
            // 
            this.m_ImageListIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ImageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageListIcons.ImageStream")));
            this.m_ImageListIcons.TransparentColor = System.Drawing.Color.Black;
            // 
            // ControlCaption
            // 
            this.Controls.Add(this.m_ButtonClose);
            this.Name = "ControlCaption";
            this.Size = new System.Drawing.Size(304, 18);
            this.Click += new System.EventHandler(this.ControlCaption_Click);
            this.Resize += new System.EventHandler(this.ControlCaption_Resize);
            this.MouseEnter += new System.EventHandler(this.MouseEnterHandle);
            this.MouseLeave += new System.EventHandler(this.MouseLeaveHandle);
            this.ResumeLayout(false);
        }

		#region Public Properties

        [Category("Caption appearance")]
        [Description("Specifies the text of caption.")]
		public string Caption
		{
			get {return m_Caption;}
			set {m_Caption = value;Invalidate();}
		}

        [Category("Caption status")]
        [Description("Specifies status of caption.")]
		public bool Active
		{
			get {return m_Active;}
			// Image 5 marks the active state and image 4 the inactive one.
			set {m_Active = value;m_ButtonClose.ImageIndex = value ? 5 : 4;Invalidate();}
		}
        
        [Category("Caption appearance")]
        [Description("Specifies background color for active caption.")]
		public System.Drawing.Color ActiveBackground
		{
			get {return m_BackColor ;}
			// The close button takes this color in every state, not only while the caption is
			// active.
			set {m_BackColor = value;m_ButtonClose.BackColor = value; Invalidate();}
		}

        [Category("Caption appearance")]
        [Description("Specifies forecolor for active caption.")]
        public System.Drawing.Color ActiveForecolor
		{
			get {return m_ForeColor ;}
			set {m_ForeColor = value;m_ButtonClose.ForeColor = value;Invalidate();}
		}
		
        [Category("Caption appearance")]
        [Description("Shows close button.")]
        public bool ShowCloseButton
		{
			get {return m_ButtonClose.Visible ;}
			// Visibility is kept on the button itself, so no field or repaint is needed.
			set {m_ButtonClose.Visible = value;}
		}

		#endregion



		#region Control Handlers

		private void ControlCaption_Click(object sender, System.EventArgs e)
		{
			// Active is set before the event is raised, so handlers already see the caption as
			// active.
			Active = true;
            OnCaptionClicked(sender, e);
		} //private void ControlCaption_Click(object sender, 

		private void m_ButtonClose_Click(object sender, System.EventArgs e)
		{
            // The sender passed on is the button, not the caption control.
            OnCloseClicked(sender, e);
		} //private void m_ButtonClose_Click(object sender, 

		private void MouseEnterHandle(object sender, System.EventArgs e)
		{
			if (m_UnderMouse == false)
			{
				m_UnderMouse = true;
				Invalidate();
			}
		} //private void MouseEnterHandle(object sender, 

		private void MouseLeaveHandle(object sender, System.EventArgs e)
		{
			if (m_UnderMouse)
			{
				m_UnderMouse = false;
				Invalidate();
			}
		} //private void MouseLeaveHandle(object sender, 

		private void ControlCaption_Resize(object sender, System.EventArgs e)
		{
			Invalidate();
		} //private void ControlCaption_Resize(object sender, 

		#endregion

		#region Control Drawing

		/// <summary>
		/// Active captions use bold 10-point Arial over m_BackColor, inactive ones regular Arial
		/// over BackColor. The text is system ActiveCaptionText when hovered and active, blue when
		/// hovered and inactive, and otherwise m_ForeColor or ForeColor.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e); // Call the OnPaint method of the base class.
			Font drawFont;
			System.Drawing.SolidBrush bgBrush;
			if (m_Active)
			{
				drawFont = new System.Drawing.Font("Arial", 10, FontStyle.Bold );
				bgBrush = new SolidBrush(m_BackColor);
			}
			else
			{
				drawFont = new System.Drawing.Font("Arial", 10, FontStyle.Regular );
				bgBrush = new SolidBrush(BackColor);
			}
			System.Drawing.SolidBrush drawBrush;
			if (m_UnderMouse)
			{
				if (m_Active)
					drawBrush = new SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ActiveCaptionText));
				else
					drawBrush = new SolidBrush(System.Drawing.Color.Blue);
			}
			else if (m_Active)
				drawBrush = new SolidBrush(m_ForeColor);
			else
				drawBrush = new SolidBrush(ForeColor);

			// Fills Width-1 by Height-1; the right column and bottom row are then covered by the
			// gray lines.
			e.Graphics.FillRectangle(bgBrush,0,0,Width-1,Height-1);

			System.Drawing.Pen WhitePen = new System.Drawing.Pen(System.Drawing.Color.White);
			System.Drawing.Pen GrayPen = new System.Drawing.Pen(System.Drawing.Color.DarkGray);
			// White top and left edges with dark gray right and bottom edges give a raised look.
			e.Graphics.DrawLine(WhitePen,0,Height-1,0,0);
			e.Graphics.DrawLine(WhitePen,0,0,Width-1,0);
			e.Graphics.DrawLine(GrayPen,Width-1,0,Width-1,Height-1);
			e.Graphics.DrawLine(GrayPen,Width-1,Height-1,0,Height-1);

			SizeF drawSize = e.Graphics.MeasureString(m_Caption,drawFont);
			// Width/2 is integer division before the float subtraction, for example Width 304 and
			// text width 100 give drawX 152 - 50 = 102.
			int drawX = (int)(Width/2 - drawSize.Width / 2);
			int drawY = (int)(Height / 2 - drawSize.Height / 2);

			e.Graphics.DrawString(m_Caption ,drawFont ,drawBrush ,drawX,drawY);

			// Fonts, brushes and pens are created on every paint, so each is disposed here to
			// release its GDI handle.
			drawFont.Dispose();
			bgBrush.Dispose();
			drawBrush.Dispose();
			WhitePen.Dispose();
			GrayPen.Dispose();
		}

		#endregion
	}
}
