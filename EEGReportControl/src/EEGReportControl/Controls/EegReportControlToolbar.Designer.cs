namespace EEGReportControl.Controls
{
    partial class EegReportControlToolbar
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EegReportControlToolbar));
            this.m_btReport = new EegControls.CustomButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.m_btPreview = new EegControls.CustomButton();
            this.m_btReaders = new EegControls.CustomButton();
            this.m_btExit = new EegControls.CustomButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btClose = new EegControls.CustomButton();
            this.SuspendLayout();
            // 
            // m_btReport
            // 
            this.m_btReport.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_btReport.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_btReport.BtnStyle = EegControls.enumType.BtnStyle.XP;
            this.m_btReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btReport.ImageIndex = 7;
            this.m_btReport.ImageList = this.imageList1;
            this.m_btReport.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
            this.m_btReport.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
            this.m_btReport.Location = new System.Drawing.Point(0, 2);
            this.m_btReport.Name = "m_btReport";
            this.m_btReport.Size = new System.Drawing.Size(74, 30);
            this.m_btReport.TabIndex = 0;
            this.m_btReport.Text = "Report";
            this.toolTip1.SetToolTip(this.m_btReport, "Show report");
            this.m_btReport.Click += new System.EventHandler(this.m_btReport_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_btPreview
            // 
            this.m_btPreview.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_btPreview.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_btPreview.BtnStyle = EegControls.enumType.BtnStyle.XP;
            this.m_btPreview.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btPreview.ImageIndex = 0;
            this.m_btPreview.ImageList = this.imageList1;
            this.m_btPreview.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
            this.m_btPreview.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
            this.m_btPreview.Location = new System.Drawing.Point(74, 2);
            this.m_btPreview.Name = "m_btPreview";
            this.m_btPreview.Size = new System.Drawing.Size(74, 30);
            this.m_btPreview.TabIndex = 1;
            this.m_btPreview.Text = "Preview";
            this.toolTip1.SetToolTip(this.m_btPreview, "Preview conclusion");
            this.m_btPreview.Click += new System.EventHandler(this.m_btPreview_Click);
            // 
            // m_btReaders
            // 
            this.m_btReaders.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_btReaders.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_btReaders.BtnStyle = EegControls.enumType.BtnStyle.XP;
            this.m_btReaders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btReaders.ImageIndex = 8;
            this.m_btReaders.ImageList = this.imageList1;
            this.m_btReaders.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
            this.m_btReaders.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
            this.m_btReaders.Location = new System.Drawing.Point(148, 2);
            this.m_btReaders.Name = "m_btReaders";
            this.m_btReaders.Size = new System.Drawing.Size(74, 30);
            this.m_btReaders.TabIndex = 2;
            this.m_btReaders.Text = "Readers";
            this.toolTip1.SetToolTip(this.m_btReaders, "Change readers");
            this.m_btReaders.Click += new System.EventHandler(this.m_btReaders_Click);
            // 
            // m_btExit
            // 
            this.m_btExit.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_btExit.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_btExit.BtnStyle = EegControls.enumType.BtnStyle.XP;
            this.m_btExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btExit.ImageIndex = 1;
            this.m_btExit.ImageList = this.imageList1;
            this.m_btExit.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
            this.m_btExit.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
            this.m_btExit.Location = new System.Drawing.Point(344, 2);
            this.m_btExit.Name = "m_btExit";
            this.m_btExit.Size = new System.Drawing.Size(70, 30);
            this.m_btExit.TabIndex = 4;
            this.m_btExit.Text = "Exit";
            this.toolTip1.SetToolTip(this.m_btExit, "Exit from program");
            this.m_btExit.Click += new System.EventHandler(this.m_btExit_Click);
            // 
            // m_btClose
            // 
            this.m_btClose.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.m_btClose.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_btClose.BtnStyle = EegControls.enumType.BtnStyle.XP;
            this.m_btClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btClose.ImageIndex = 6;
            this.m_btClose.ImageList = this.imageList1;
            this.m_btClose.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
            this.m_btClose.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
            this.m_btClose.Location = new System.Drawing.Point(222, 2);
            this.m_btClose.Name = "m_btClose";
            this.m_btClose.Size = new System.Drawing.Size(74, 30);
            this.m_btClose.TabIndex = 3;
            this.m_btClose.Text = "Close";
            this.toolTip1.SetToolTip(this.m_btClose, "Close current report");
            this.m_btClose.Click += new System.EventHandler(this.m_btClose_Click);
            // 
            // EegReportControlToolbar
            // 
            this.Controls.Add(this.m_btClose);
            this.Controls.Add(this.m_btExit);
            this.Controls.Add(this.m_btReaders);
            this.Controls.Add(this.m_btPreview);
            this.Controls.Add(this.m_btReport);
            this.Name = "EegReportControlToolbar";
            this.Size = new System.Drawing.Size(544, 34);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EegReportControlToolbar_Paint);
            this.ResumeLayout(false);
        }
        #endregion

        private EegControls.CustomButton m_btReport;
        private EegControls.CustomButton m_btPreview;
        private EegControls.CustomButton m_btReaders;
        private EegControls.CustomButton m_btClose;
        private EegControls.CustomButton m_btExit;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
