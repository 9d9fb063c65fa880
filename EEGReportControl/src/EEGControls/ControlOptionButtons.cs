/*
 * A user control that shows an Ok and an Undo button in a panel docked to the right, each with an
 * icon from an image list and a tooltip. A click runs a private handler, which raises OkClicked or
 * UndoClicked with the clicked button as sender, so a host can react without wiring the buttons
 * itself. The indexer gives the host either button by enum value. OptionDoc holds a document
 * reference that nothing else in the control reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl;

namespace EEGControls
{
    /// <summary>
    /// Summary description for ControlOptionButtons.
    /// </summary>
    public class ControlOptionButtons : System.Windows.Forms.UserControl
    {
        #region Publics

		private IOptionDoc m_ParentDoc = null;
		
		public IOptionDoc OptionDoc
		{
			get { return m_ParentDoc; }
			set { m_ParentDoc = value; }
		}
		
		/// <summary>
		/// Any TOptionButtons value other than Ok or Undo falls through the switch and returns
		/// null, so callers should check the result.
		/// </summary>
		public Button this[TOptionButtons nIndex]
		{
			get
			{
				Button pRes = null;
				switch (nIndex)
				{
					case TOptionButtons.Ok:
						pRes = this.ButtonOk;
						break;
					case TOptionButtons.Undo:
						pRes = this.ButtonUndo;
						break;
				}
				return pRes;
			}
		}

        #endregion

        #region Events

        [Category("Button Actions"),
        Description("Fired when the OK is clicked.")]
        public event EventHandler OkClicked;
        /// <summary>
        /// Subscribers are checked first because invoking a null event throws.
        /// </summary>
        protected virtual void OnOkClicked(object sender, EventArgs e)
        {
            if (OkClicked != null)
                OkClicked(sender, e);
        }

        [Category("Button Actions"),
        Description("Fired when the Undo is clicked.")]
        public event EventHandler UndoClicked;
        protected virtual void OnUndoClicked(object sender, EventArgs e)
        {
            if (UndoClicked != null)
                UndoClicked(sender, e);
        }
        #endregion

		private System.Windows.Forms.Panel m_PanelButtons;
		private System.Windows.Forms.Button ButtonUndo;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button ButtonOk;
        private System.ComponentModel.IContainer components;

		#region Inherited defaults

		public ControlOptionButtons()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container holding the image list and tooltip is released only when disposing is
			// true.
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlOptionButtons));
            this.m_PanelButtons = new System.Windows.Forms.Panel();
            this.ButtonUndo = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ButtonOk = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_PanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PanelButtons
            // 
            this.m_PanelButtons.Controls.Add(this.ButtonUndo);
            this.m_PanelButtons.Controls.Add(this.ButtonOk);
            this.m_PanelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_PanelButtons.Location = new System.Drawing.Point(56, 0);
            this.m_PanelButtons.Name = "m_PanelButtons";
            this.m_PanelButtons.Size = new System.Drawing.Size(184, 40);
            this.m_PanelButtons.TabIndex = 0;
            // 
            // ButtonUndo
            // 
            this.ButtonUndo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonUndo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonUndo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ButtonUndo.ImageIndex = 1;
            this.ButtonUndo.ImageList = this.imageList1;
            this.ButtonUndo.Location = new System.Drawing.Point(96, 8);
            this.ButtonUndo.Name = "ButtonUndo";
            this.ButtonUndo.Size = new System.Drawing.Size(80, 24);
            this.ButtonUndo.TabIndex = 1;
            this.ButtonUndo.Text = "Undo";
            this.toolTip1.SetToolTip(this.ButtonUndo, "Undo all changes made on this page");
            this.ButtonUndo.Click += new System.EventHandler(this.ButtonUndo_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Blue;
            // 
            // ButtonOk
            // 
            this.ButtonOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ButtonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ButtonOk.ImageIndex = 0;
            this.ButtonOk.ImageList = this.imageList1;
            this.ButtonOk.Location = new System.Drawing.Point(8, 8);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(80, 24);
            this.ButtonOk.TabIndex = 0;
            this.ButtonOk.Text = "Ok";
            this.toolTip1.SetToolTip(this.ButtonOk, "Save all changes made on this page");
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ControlOptionButtons
            // 
            this.Controls.Add(this.m_PanelButtons);
            this.Name = "ControlOptionButtons";
            this.Size = new System.Drawing.Size(240, 40);
            this.m_PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
        #region Event handlers

		/// <summary>
		/// Goes through the virtual OnOkClicked so a subclass can change how the event is raised.
		/// </summary>
		private void ButtonOk_Click(object sender, System.EventArgs e)
		{
			OnOkClicked(sender, e);
		}

		private void ButtonUndo_Click(object sender, System.EventArgs e)
		{
			OnUndoClicked(sender, e);
		}

		#endregion
	}
}
