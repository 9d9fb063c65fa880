/*
 * Provides a strip of five custom buttons (Report, Preview, Readers, Close, Exit) and turns each
 * button click into a public event of its own, so a host form can react without touching the
 * buttons. The designer part builds and places the buttons and sends their Click events to the
 * private handlers here, which raise the matching event again. A host can also reach the buttons
 * through read-only properties, hide Report or Exit, and the control paints its own gradient
 * background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public partial class EegReportControlToolbar : UserControl
    {
        public EegReportControlToolbar()
        {
            InitializeComponent();
        }

        #region Events
        [Category("Button Actions")]
        [Description("Fired when the Report button clicked.")]
        public event System.EventHandler ReportClicked;

        [Category("Button Actions")]
        [Description("Fired when the Preview button clicked.")]
        public event System.EventHandler PreviewClicked;

        [Category("Button Actions")]
        [Description("Fired when the Readers button clicked.")]
        public event System.EventHandler ReadersClicked;

        [Category("Button Actions")]
        [Description("Fired when the Exit button clicked.")]
        public event System.EventHandler ExitClicked;

        [Category("Button Actions")]
        [Description("Fired when the Close button clicked.")]
        public event System.EventHandler CloseClicked;
        #endregion

        #region Public properties
        /// <summary>
        /// Each property returns the live button instance, so a caller can change its text, image
        /// or visibility directly.
        /// </summary>
        public EegControls.CustomButton ButtonReport
        {
            get { return m_btReport; }
        }

        public EegControls.CustomButton ButtonPreview
        {
            get { return m_btPreview; }
        }

        public EegControls.CustomButton ButtonReaders
        {
            get { return m_btReaders; }
        }

        public EegControls.CustomButton ButtonClose
        {
            get { return this.m_btClose; }
        }

        public EegControls.CustomButton ButtonExit
        {
            get { return this.m_btExit; }
        }
        #endregion


        #region Public methods
        public void HideReportButton()
        {
            this.m_btReport.Hide();            
            // Preview's left edge equals the room the Report slot took, so subtracting it from
            // every child moves the row flush left, e.g. Preview from 74 to 0 and Close from 222
            // to 148; the hidden Report button shifts too, to -74. A second call finds Preview at
            // 0 and moves nothing.
            int left = this.m_btPreview.Left;
            foreach (Control ctrl in this.Controls)
            {                
                ctrl.Left -= left;
            }

            this.Refresh();
        }

        public void HideApplicationOnlyControls()
        {
            this.m_btExit.Hide();            
        }
        #endregion
        #region Events implementation
        /// <summary>
        /// Each handler forwards only when there is a subscriber, and it passes the clicked button
        /// as sender, not the toolbar.
        /// </summary>
        private void m_btReport_Click(object sender, EventArgs e)
        {
            if (ReportClicked != null)
            {
                ReportClicked(sender, e);
            }
        }

        private void m_btPreview_Click(object sender, EventArgs e)
        {
            if (PreviewClicked != null)
            {
                PreviewClicked(sender, e);
            }
        }

        private void m_btReaders_Click(object sender, EventArgs e)
        {
            if (ReadersClicked != null)
            {
                ReadersClicked(sender, e);
            }
        }

        private void m_btExit_Click(object sender, EventArgs e)
        {
            if (ExitClicked != null)
            {
                ExitClicked(sender, e);
            }
        }

        private void m_btClose_Click(object sender, EventArgs e)
        {
            if(CloseClicked != null)
            {
                CloseClicked(sender, e);
            }
        }
        #endregion

        private void EegReportControlToolbar_Paint(object sender, PaintEventArgs e)
        {
            // The brush spans the whole client rectangle while only the clip rectangle is filled,
            // so a partial repaint still matches the rest of the strip; the bell shape peaks
            // toward Snow at 95% of the height.
            LinearGradientBrush backgroundBrush = new LinearGradientBrush(this.ClientRectangle, Color.FromKnownColor(KnownColor.Silver), Color.FromKnownColor(KnownColor.Snow), LinearGradientMode.Vertical);
            backgroundBrush.SetSigmaBellShape(0.95F, 0.9F);
            e.Graphics.FillRectangle(backgroundBrush, e.ClipRectangle);
            backgroundBrush.Dispose();
        }
    }
}
