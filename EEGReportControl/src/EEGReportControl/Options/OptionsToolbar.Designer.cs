namespace EEGReportControl.Options
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class OptionsToolbar : System.Windows.Forms.UserControl
    {
        #region Events
        [Category("Button Actions"), Description("Fired when the Apply is clicked.")]
        public event EventHandler ApplyClicked;

        [Category("Button Actions"), Description("Fired when the Undo is clicked.")]
        public event EventHandler UndoClicked;
        #endregion
        #region Members
        private EegControls.CustomButton m_ButtonUndo;
        private EegControls.CustomButton m_ButtonApply;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        #endregion Members

        public EegControls.CustomButton ButtonApply { get { return m_ButtonApply; } }
        public EegControls.CustomButton ButtonUndo { get { return m_ButtonUndo; } }

        #region Constructor

        public OptionsToolbar()
            : base()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Methods: Private

        #region Method: InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionsToolbar));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ButtonUndo = new EegControls.CustomButton();
            this.m_ButtonApply = new EegControls.CustomButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Blue;
            // 
            // m_ButtonUndo
            // 
            this.m_ButtonUndo.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_ButtonUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonUndo.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonUndo.BtnStyle = EegControls.enumType.BtnStyle.Flat;
            this.m_ButtonUndo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonUndo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonUndo.ImageIndex = 3;
            this.m_ButtonUndo.ImageList = this.imageList;
            this.m_ButtonUndo.InnerColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.m_ButtonUndo.InnerColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(234)))));
            this.m_ButtonUndo.Location = new System.Drawing.Point(400, 8);
            this.m_ButtonUndo.Name = "m_ButtonUndo";
            this.m_ButtonUndo.Size = new System.Drawing.Size(64, 24);
            this.m_ButtonUndo.TabIndex = 10;
            this.m_ButtonUndo.Text = "Undo";
            this.toolTip.SetToolTip(this.m_ButtonUndo, "Undo last changes");
            this.m_ButtonUndo.Click += new System.EventHandler(this.m_ButtonUndo_Click);
            // 
            // m_ButtonApply
            // 
            this.m_ButtonApply.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_ButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonApply.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonApply.BtnStyle = EegControls.enumType.BtnStyle.Flat;
            this.m_ButtonApply.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ButtonApply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_ButtonApply.ImageIndex = 5;
            this.m_ButtonApply.ImageList = this.imageList;
            this.m_ButtonApply.InnerColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.m_ButtonApply.InnerColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(234)))));
            this.m_ButtonApply.Location = new System.Drawing.Point(328, 8);
            this.m_ButtonApply.Name = "m_ButtonApply";
            this.m_ButtonApply.Size = new System.Drawing.Size(64, 24);
            this.m_ButtonApply.TabIndex = 11;
            this.m_ButtonApply.Text = "Save";
            this.toolTip.SetToolTip(this.m_ButtonApply, "Save and make changes permanent");
            this.m_ButtonApply.Click += new System.EventHandler(this.m_ButtonApply_Click);
            // 
            // OptionsToolbar
            // 
            this.Controls.Add(this.m_ButtonApply);
            this.Controls.Add(this.m_ButtonUndo);
            this.Name = "OptionsToolbar";
            this.Size = new System.Drawing.Size(472, 40);
            this.ResumeLayout(false);

        }
        #endregion Method: InitializeComponent

        #endregion Methods: Private

        private void m_ButtonApply_Click(object sender, EventArgs e)
        {
            if (this.ApplyClicked != null)
                this.ApplyClicked(sender, e);
        }

        private void m_ButtonUndo_Click(object sender, EventArgs e)
        {
            if (this.UndoClicked != null)
                this.UndoClicked(sender, e);
        }
    }
}
