/*
 * Provides a bottom bar of five task buttons (Prior, More, Next, Done, Undo) and turns each
 * button's Click into a public event on this control. Callers reach single buttons through the
 * enum indexer and toggle Undo and Done through the Enabled properties. After changing any
 * button's visibility they call Adjust to repack the visible ones against the right edge. Adjust
 * only lays out while the control is visible. Otherwise it records a pending flag, and
 * OnVisibleChanged reruns the layout once the bar is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl;

namespace EEGControls
{
    #region Class ControlTaskButtons
    /// <summary>
    /// Summary description for ControlTaskButtons.
    /// </summary>
    public class ControlTaskButtons : System.Windows.Forms.UserControl
    {
        #region Inherited defaults
        /// <summary>
        /// The constructor does not call Adjust, so the designer positions stand until a caller
        /// runs it.
        /// </summary>
        public ControlTaskButtons()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The image list and tooltip were created with this container, so disposing it
            // releases them; base.Dispose then handles the child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlTaskButtons));
            this.m_PanelBottom = new System.Windows.Forms.Panel();
            this.m_PanelButtons = new System.Windows.Forms.Panel();
            this.m_ButtonDone = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.m_ButtonUndo = new System.Windows.Forms.Button();
            this.m_ButtonNext = new System.Windows.Forms.Button();
            this.m_ButtonMore = new System.Windows.Forms.Button();
            this.m_ButtonPrev = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_PanelBottom.SuspendLayout();
            this.m_PanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PanelBottom
            // 
            this.m_PanelBottom.Controls.Add(this.m_PanelButtons);
            this.m_PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PanelBottom.Location = new System.Drawing.Point(0, 0);
            this.m_PanelBottom.Name = "m_PanelBottom";
            this.m_PanelBottom.Size = new System.Drawing.Size(536, 40);
            this.m_PanelBottom.TabIndex = 0;
            // 
            // m_PanelButtons
            // 
            this.m_PanelButtons.Controls.Add(this.m_ButtonDone);
            this.m_PanelButtons.Controls.Add(this.m_ButtonUndo);
            this.m_PanelButtons.Controls.Add(this.m_ButtonNext);
            this.m_PanelButtons.Controls.Add(this.m_ButtonMore);
            this.m_PanelButtons.Controls.Add(this.m_ButtonPrev);
            this.m_PanelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_PanelButtons.Location = new System.Drawing.Point(80, 0);
            this.m_PanelButtons.Name = "m_PanelButtons";
            this.m_PanelButtons.Size = new System.Drawing.Size(456, 40);
            this.m_PanelButtons.TabIndex = 0;
            // 
            // m_ButtonDone
            // 
            this.m_ButtonDone.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonDone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonDone.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonDone.ImageIndex = 5;
            this.m_ButtonDone.ImageList = this.imageList1;
            this.m_ButtonDone.Location = new System.Drawing.Point(302, 8);
            this.m_ButtonDone.Name = "m_ButtonDone";
            this.m_ButtonDone.Size = new System.Drawing.Size(70, 24);
            this.m_ButtonDone.TabIndex = 4;
            this.m_ButtonDone.Text = "Done";
            this.toolTip1.SetToolTip(this.m_ButtonDone, "Accept all changes made on this form");
            this.m_ButtonDone.Visible = false;
            this.m_ButtonDone.Click += new System.EventHandler(this.m_ButtonDone_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Blue;
            // 
            // m_ButtonUndo
            // 
            this.m_ButtonUndo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonUndo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonUndo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonUndo.ImageIndex = 3;
            this.m_ButtonUndo.ImageList = this.imageList1;
            this.m_ButtonUndo.Location = new System.Drawing.Point(376, 8);
            this.m_ButtonUndo.Name = "m_ButtonUndo";
            this.m_ButtonUndo.Size = new System.Drawing.Size(70, 24);
            this.m_ButtonUndo.TabIndex = 3;
            this.m_ButtonUndo.Text = "Undo";
            this.toolTip1.SetToolTip(this.m_ButtonUndo, "Undo all last changes on this form");
            this.m_ButtonUndo.Click += new System.EventHandler(this.m_ButtonUndo_Click);
            // 
            // m_ButtonNext
            // 
            this.m_ButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonNext.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonNext.ImageIndex = 2;
            this.m_ButtonNext.ImageList = this.imageList1;
            this.m_ButtonNext.Location = new System.Drawing.Point(228, 8);
            this.m_ButtonNext.Name = "m_ButtonNext";
            this.m_ButtonNext.Size = new System.Drawing.Size(70, 24);
            this.m_ButtonNext.TabIndex = 2;
            this.m_ButtonNext.Text = "Next";
            this.toolTip1.SetToolTip(this.m_ButtonNext, "Save all changes made on this form and go to Next one");
            this.m_ButtonNext.Click += new System.EventHandler(this.m_ButtonNext_Click);
            // 
            // m_ButtonMore
            // 
            this.m_ButtonMore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonMore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonMore.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonMore.ImageIndex = 1;
            this.m_ButtonMore.ImageList = this.imageList1;
            this.m_ButtonMore.Location = new System.Drawing.Point(80, 8);
            this.m_ButtonMore.Name = "m_ButtonMore";
            this.m_ButtonMore.Size = new System.Drawing.Size(70, 24);
            this.m_ButtonMore.TabIndex = 1;
            this.m_ButtonMore.Text = "More";
            this.toolTip1.SetToolTip(this.m_ButtonMore, "Add more forms of this kind...");
            this.m_ButtonMore.Click += new System.EventHandler(this.m_ButtonMore_Click);
            // 
            // m_ButtonPrev
            // 
            this.m_ButtonPrev.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_ButtonPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonPrev.ImageIndex = 0;
            this.m_ButtonPrev.ImageList = this.imageList1;
            this.m_ButtonPrev.Location = new System.Drawing.Point(154, 8);
            this.m_ButtonPrev.Name = "m_ButtonPrev";
            this.m_ButtonPrev.Size = new System.Drawing.Size(70, 24);
            this.m_ButtonPrev.TabIndex = 0;
            this.m_ButtonPrev.Text = "Prior";
            this.toolTip1.SetToolTip(this.m_ButtonPrev, "Previous form");
            this.m_ButtonPrev.Click += new System.EventHandler(this.m_ButtonPrev_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ControlTaskButtons
            // 
            this.Controls.Add(this.m_PanelBottom);
            this.Name = "ControlTaskButtons";
            this.Size = new System.Drawing.Size(536, 40);
            this.m_PanelBottom.ResumeLayout(false);
            this.m_PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region Publics

        /// <summary>
        /// Only stored here; nothing in this control reads it.
        /// </summary>
        private EegReportControl m_EegReportControl = null;

        public EegReportControl EegReportControl
        {
            get { return m_EegReportControl; }
            set { m_EegReportControl = value; }
        }
        
        /// <summary>
        /// Any enum value other than the five listed yields null, so callers must check before use.
        /// </summary>
        public Button this[TTaskButtons nIndex]
        {
            get
            {
                // Stays null when no case matches.
                Button pRes = null;
                switch (nIndex)
                {
                    case TTaskButtons.Prev:
                        pRes = this.m_ButtonPrev;
                        break;
                    case TTaskButtons.More:
                        pRes = this.m_ButtonMore;
                        break;
                    case TTaskButtons.Next:
                        pRes = this.m_ButtonNext;
                        break;
                    case TTaskButtons.Undo:
                        pRes = this.m_ButtonUndo;
                        break;
                    case TTaskButtons.Done:
                        pRes = this.m_ButtonDone;
                        break;
                }
                return pRes;
            }
        }
        
        /// <summary>
        /// Only Enabled changes; the button stays visible and keeps its place, so no Adjust is
        /// needed.
        /// </summary>
        public bool UndoEnabled
        {
            get { return m_ButtonUndo.Enabled; }
            set { m_ButtonUndo.Enabled = value; }
        }

        /// <summary>
        /// Only Enabled changes. Done starts hidden, so enabling it does not show it; showing it
        /// takes setting Visible through the indexer and then calling Adjust.
        /// </summary>
        public bool DoneEnabled
        {
            get { return m_ButtonDone.Enabled; }
            set { m_ButtonDone.Enabled = value; }
        }

        /// <summary>
        /// Lays the visible buttons out left to right in the order More, Prior, Next, Done, Undo.
        /// This matches the designer positions but not the tab order. There is an 8-pixel margin
        /// and gap. For example, with Done hidden (its default) and the other four 70 wide: 8 + 4 ×
        /// 78 = 320.
        /// </summary>
        public void Adjust()
        {
            // A layout done now would skip every button, since each one's Visible reads false, and
            // would leave the panel 8 wide. So the call is remembered instead.
            if (!this.Visible)
            {
                m_AdjustPending = true;
                return;
            }
            // Cleared before laying out, so a later OnVisibleChanged does not repeat the work.
            m_AdjustPending = false;
            // Starting margin; MoveButton adds the width plus the gap after each visible button.
            int nX = 8;
            MoveButton(ref nX, m_ButtonMore);
            MoveButton(ref nX, m_ButtonPrev);
            MoveButton(ref nX, m_ButtonNext);
            // Done sits between Next and Undo here, although its designer TabIndex is 4 and Undo's
            // is 3.
            MoveButton(ref nX, m_ButtonDone);
            MoveButton(ref nX, m_ButtonUndo);
            // The width includes the trailing 8-pixel gap. The panel is docked right, so narrowing
            // it keeps the row flush with the right edge of the bar.
            m_PanelButtons.Width = nX;
        }

        /// <summary>
        /// Set only by a deferred Adjust and read by OnVisibleChanged; it holds at most one pending
        /// layout however many calls were deferred.
        /// </summary>
        private bool m_AdjustPending = false;

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Calling the base first keeps VisibleChanged subscribers notified before the layout
            // runs.
            base.OnVisibleChanged(e);
            // Both checks are needed: a hide does not lay out, and a show without a pending
            // request leaves the positions alone.
            if (m_AdjustPending && this.Visible)
                Adjust();
        }
        #endregion

        #region Events
        /// <summary>
        /// Same pattern for all five events: the designer Click handler calls the matching virtual
        /// On method, which raises the public event.
        /// </summary>
        [Category("Button Actions"),
        Description("Fired when the Prev is clicked.")]
        public event EventHandler PrevClicked;
        /// <summary>
        /// The sender is the clicked Button, not this control. With no handler attached, the click
        /// has no effect.
        /// </summary>
        protected virtual void OnPrevClicked(object sender, EventArgs e)
        {
            if (PrevClicked != null)
                PrevClicked(sender, e);
        }

        [Category("Button Actions"),
        Description("Fired when the More is clicked.")]
        public event EventHandler MoreClicked;
        /// <summary>
        /// Like OnPrevClicked, the sender passed on is the clicked Button.
        /// </summary>
        protected virtual void OnMoreClicked(object sender, EventArgs e)
        {
            if (MoreClicked != null)
                MoreClicked(sender, e);
        }

        [Category("Button Actions"),
        Description("Fired when the Next is clicked.")]
        public event EventHandler NextClicked;
        protected virtual void OnNextClicked(object sender, EventArgs e)
        {
            if (NextClicked != null)
                NextClicked(sender, e);
        }

        [Category("Button Actions"),
        Description("Fired when the Undo is clicked.")]
        public event EventHandler UndoClicked;
        protected virtual void OnUndoClicked(object sender, EventArgs e)
        {
            if (UndoClicked != null)
                UndoClicked(sender, e);
        }

        [Category("Button Actions"),
        Description("Fired when the Done is clicked.")]
        public event EventHandler DoneClicked;
        protected virtual void OnDoneClicked(object sender, EventArgs e)
        {
            if (DoneClicked != null)
                DoneClicked(sender, e);
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Goes through the virtual method, so a subclass can override OnPrevClicked to act before
        /// or instead of the event.
        /// </summary>
        private void m_ButtonPrev_Click(object sender, System.EventArgs e)
        {
            OnPrevClicked(sender, e);
        }

        private void m_ButtonMore_Click(object sender, System.EventArgs e)
        {
            OnMoreClicked(sender, e);
        }

        private void m_ButtonNext_Click(object sender, System.EventArgs e)
        {
            OnNextClicked(sender, e);
        }

        private void m_ButtonUndo_Click(object sender, System.EventArgs e)
        {
            // The Undo button fires even if UndoEnabled was just set, as long as the button was
            // enabled when clicked; a disabled button raises no Click.
            OnUndoClicked(sender, e);
        }
        
        private void m_ButtonDone_Click(object sender, System.EventArgs e)
        {
            OnDoneClicked(sender, e);
        }

        #endregion
        
        /// <summary>
        /// Advances left past the button plus an 8-pixel gap. Hidden buttons are skipped and take
        /// no space. Visible also reads false while any parent is hidden, so Adjust waits until
        /// the bar is shown before laying out.
        /// </summary>
        private void MoveButton(ref int left, System.Windows.Forms.Button pButton)
        {
            // Example: with left at 8 and a 70-wide button, the button goes to 8 and left becomes
            // 86.
            if (!pButton.Visible)
                return;
            pButton.Left = left;
            left += pButton.Width + 8;
        }

        /// <summary>
        /// Docked to the bottom; it holds m_PanelButtons, which is docked right, so the button row
        /// hugs the right edge.
        /// </summary>
        private System.Windows.Forms.Panel m_PanelBottom;
        private System.Windows.Forms.Panel m_PanelButtons;
        private System.Windows.Forms.Button m_ButtonPrev;
        private System.Windows.Forms.Button m_ButtonMore;
        private System.Windows.Forms.Button m_ButtonNext;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Holds the button icons; the ImageIndex values 0 to 3 and 5 are set per button in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button m_ButtonUndo;
        private System.Windows.Forms.Button m_ButtonDone;
        private System.ComponentModel.IContainer components;
    }
    #endregion
}
