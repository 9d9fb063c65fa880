/*
 * A title strip user control that fills its whole client area with a vertical gradient, draws its
 * caption text centred on top, and hosts a small flat close button pinned to the top-right corner.
 * Clicking the strip marks it active and raises CaptionClicked. Clicking the button raises
 * CloseClicked. OnPaint picks the bright look or the grey look from two flags: Active and whether
 * the pointer is over the strip. The caption, status and colour setters and the mouse handlers
 * call Invalidate, so the next paint shows the new state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;


namespace EEGReportControl.Controls
{
    /// <summary>
    /// This control does support drawing in DSGN
    /// </summary>
    public class ControlCaption : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Text that OnPaint measures and centres; it reads "Caption" until the Caption property is
        /// assigned.
        /// </summary>
        private string m_Caption = "Caption";
        /// <summary>
        /// Backing store for ActiveBackground, starting as the system control colour; the setter
        /// stores it and requests a repaint.
        /// </summary>
        private Color m_BackColor = Color.FromKnownColor( KnownColor.Control );
        /// <summary>
        /// Backing store for ActiveForecolor, starting as the system control-text colour.
        /// </summary>
        private Color m_ForeColor = Color.FromKnownColor( KnownColor.ControlText );
        /// <summary>
        /// Created with the components container as owner, so disposing that container also
        /// disposes it; the close button takes its picture from index 7.
        /// </summary>
        private System.Windows.Forms.ImageList m_ImageListIcons;
        private System.Windows.Forms.Button m_ButtonClose;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Owns the image list and the tooltip created in InitializeComponent; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        //Events
        [Category("Action"), Description("Fired when the Caption is clicked.")]
        public event EventHandler CaptionClicked;
        /// <summary>
        /// Raises CaptionClicked only when at least one handler is attached; the sender passed on
        /// is the one the strip's own Click handler received.
        /// </summary>
        protected virtual void OnCaptionClicked( object sender, EventArgs e )
        {
            if ( CaptionClicked != null )
                CaptionClicked( sender, e );
        }

        [Category("Action"), Description("Fired when the Close button is clicked.")]
        public event EventHandler CloseClicked;
        /// <summary>
        /// Called from the close button's Click handler, so subscribers receive the button as
        /// sender rather than this control.
        /// </summary>
        protected virtual void OnCloseClicked( object sender, EventArgs e )
        {
            if ( CloseClicked != null )
                CloseClicked( sender, e );
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public ControlCaption()
        {
            // Creates the close button, image list and tooltip and hooks the click, resize and
            // mouse handlers before the control is shown.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container is disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // Base disposal also disposes child controls, which includes the close button.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlCaption));
            this.m_ButtonClose = new System.Windows.Forms.Button();
            this.m_ImageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_ButtonClose
            // 
            this.m_ButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonClose.BackColor = System.Drawing.Color.Transparent;
            this.m_ButtonClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonClose.ForeColor = System.Drawing.Color.Transparent;
            this.m_ButtonClose.ImageIndex = 7;
            this.m_ButtonClose.ImageList = this.m_ImageListIcons;
            this.m_ButtonClose.Location = new System.Drawing.Point(286, 1);
            this.m_ButtonClose.Name = "m_ButtonClose";
            this.m_ButtonClose.Size = new System.Drawing.Size(16, 16);
            this.m_ButtonClose.TabIndex = 4;
            this.toolTip.SetToolTip(this.m_ButtonClose, "Close");
            this.m_ButtonClose.Click += new System.EventHandler(this.m_ButtonClose_Click);
            this.m_ButtonClose.Paint += new System.Windows.Forms.PaintEventHandler(this.m_ButtonClose_Paint);
            this.m_ButtonClose.MouseEnter += new System.EventHandler(this.m_ButtonClose_MouseEnter);
            this.m_ButtonClose.MouseLeave += new System.EventHandler(this.m_ButtonClose_MouseLeave);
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
        #endregion

        #region Properties

        /// <summary>
        /// Text of Caption.
        /// </summary>
        [Category("Caption appearance"), Description("Specifies the text of caption.")]
        public string Caption
        {
            get{ return m_Caption; }
            set
            {
                m_Caption = value;
                // Schedules a repaint so OnPaint measures and draws the new text.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Set to true by a click on the strip and cleared only through the Active setter; together
        /// with m_UnderMouse it selects the bright or grey look.
        /// </summary>
        bool m_Active = false;
        /// <summary>
        /// Caption status.
        /// </summary>
        [Category("Caption status"), Description("Specifies status of caption.")]
        public bool Active
        {
            get{ return m_Active; }
            set
            {
                m_Active = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Color of caption background (active window).
        /// </summary>
        [Category("Caption appearance"), Description("Specifies background color for active caption.")]
        public Color ActiveBackground
        {
            get{ return m_BackColor; }
            set
            {
                m_BackColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Color of caption caption text (active window).
        /// </summary>
        [Category("Caption appearance"), Description("Specifies forecolor for active caption.")]
        public Color ActiveForecolor
        {
            get{ return m_ForeColor; }
            set
            {
                m_ForeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// True while the pointer is over the strip; it makes the strip draw as active even when
        /// Active is false.
        /// </summary>
        bool m_UnderMouse = false;

        /// <summary>
        /// Show Close Button.
        /// </summary>
        [Category("Caption appearance"), Description("Shows close button.")]
        public bool ShowCloseButton
        {
            // Visibility is kept only on the button itself, so this reads and writes the button
            // directly and does not repaint the strip.
            get{ return m_ButtonClose.Visible; }
            set
            {
                m_ButtonClose.Visible = value;
            }
        }

        #endregion

        #region Event Handlers

        private void ControlCaption_Click(object sender, System.EventArgs e)
        {
            // Active is set before the event fires, so handlers already see the strip as active; a
            // second click leaves it active.
            Active = true;
            OnCaptionClicked( sender, e );
        }

        private void m_ButtonClose_Click(object sender, System.EventArgs e)
        {
            OnCloseClicked( sender, e );
        }

        private void MouseEnterHandle(object sender, System.EventArgs e)
        {
            // Repaints only on a real change, so repeated enter notifications cost nothing.
            if ( !m_UnderMouse )
            {
                m_UnderMouse = true;
                this.Invalidate();
            }
        }

        private void MouseLeaveHandle(object sender, System.EventArgs e)
        {
            // Mirrors the enter handler: the strip falls back to the grey look only if it is not
            // Active.
            if ( m_UnderMouse )
            {
                m_UnderMouse = false;
                this.Invalidate();
            }
        }

        private void ControlCaption_Resize(object sender, System.EventArgs e)
        {
            // The gradient rectangle and the centred text both depend on the client size, so the
            // whole control is invalidated rather than only newly exposed areas.
            this.Invalidate();
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            // The base call raises the Paint event first; the gradient fill below then covers the
            // whole client area.
            base.OnPaint( e );
            // The font and all four brushes are created on every paint and disposed at the end of
            // this method.
            Font f = 
                new Font( "Arial", 10.0f, FontStyle.Bold );
            SolidBrush brushBlue = new SolidBrush( Color.FromKnownColor(KnownColor.ActiveCaptionText) );
            SolidBrush brushGray = new SolidBrush( Color.Gray );
            LinearGradientBrush brushActive = 
                new LinearGradientBrush( this.ClientRectangle,  
                Color.FromKnownColor(KnownColor.ActiveCaption), 
                Color.FromKnownColor(KnownColor.LightBlue), 
                LinearGradientMode.Vertical );
            // The sigma-bell blend puts the peak of the end colour 95% of the way down the strip
            // and fades back toward the start colour at the bottom edge; 0.7 scales how strong
            // that peak is.
            brushActive.SetSigmaBellShape( 0.95f, 0.7f );
            LinearGradientBrush brushInactive = 
                new LinearGradientBrush( this.ClientRectangle, 
                Color.FromKnownColor(KnownColor.Silver), 
                Color.FromKnownColor(KnownColor.Snow), 
                LinearGradientMode.Vertical );
            brushInactive.SetSigmaBellShape( 0.95f, 0.7f );
                
            // Both gradients are built each time; either flag being true selects the active
            // gradient and the ActiveCaptionText text colour.
            LinearGradientBrush br = (m_Active || m_UnderMouse) ? brushActive : brushInactive;
            SolidBrush sb = (m_Active || m_UnderMouse) ? brushBlue : brushGray;				

            e.Graphics.FillRectangle( br, this.ClientRectangle );

            SizeF size = e.Graphics.MeasureString( m_Caption, f );
            // Centring example: width 304, height 18 and measured text 80×16 give x = 152 − 40 =
            // 112 and y = 9 − 8 = 1. Width/2 is integer division, so a width of 305 also gives
            // 152. Text wider than the control yields a negative x and is clipped on both sides.
            int x = (int)(this.Width / 2 - size.Width / 2);
            int y = (int)(this.Height / 2 - size.Height / 2);

            e.Graphics.DrawString( m_Caption, f, sb, x, y );

            f.Dispose();
            brushBlue.Dispose();
            brushGray.Dispose();
            // Both gradient brushes are disposed, including the one that was not used for this
            // paint.
            brushActive.Dispose();
            brushInactive.Dispose();
        }

        private void m_ButtonClose_MouseEnter(object sender, System.EventArgs e)
        {
            // Popup style gives the button a raised border while the pointer is over it; the leave
            // handler restores Flat.
            this.m_ButtonClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_ButtonClose.Invalidate();
        }

        private void m_ButtonClose_MouseLeave(object sender, System.EventArgs e)
        {
            this.m_ButtonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonClose.Invalidate();
        }

        private void m_ButtonClose_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }

        #endregion
    }// end of class
}
