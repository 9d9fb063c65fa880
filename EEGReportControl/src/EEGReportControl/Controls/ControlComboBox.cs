/*
 * Builds a fixed-size control from a combo box and a small image button pinned to its top-right
 * corner, with a tooltip on the button. Both child controls are public, so the hosting code
 * decides what editing and selection do.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EEGReportControl.Services;


namespace EEGReportControl.Controls
{
    public class ControlComboBox : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.Button ButtonEdit;
        public System.Windows.Forms.ComboBox ComboBox;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        public ControlComboBox()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The combo box is 144 wide from x=0 and the 17-wide button starts at x=143 in a 160-wide
        /// control, so they overlap by one pixel. Anchoring keeps the button on the right edge
        /// while the combo box stretches.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlComboBox));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ButtonEdit = new System.Windows.Forms.Button();
            this.ComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ButtonEdit
            // 
            this.ButtonEdit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.ButtonEdit.ImageIndex = 1;
            this.ButtonEdit.ImageList = this.imageList1;
            this.ButtonEdit.Location = new System.Drawing.Point(143, 1);
            this.ButtonEdit.Name = "ButtonEdit";
            this.ButtonEdit.Size = new System.Drawing.Size(17, 18);
            this.ButtonEdit.TabIndex = 1;
            this.toolTip1.SetToolTip(this.ButtonEdit, "Edit items list");
            // 
            // ComboBox
            // 
            this.ComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.ComboBox.Location = new System.Drawing.Point(0, 0);
            this.ComboBox.Name = "ComboBox";
            this.ComboBox.Size = new System.Drawing.Size(144, 21);
            this.ComboBox.TabIndex = 0;
            // 
            // ControlComboBox
            // 
            this.Controls.Add(this.ComboBox);
            this.Controls.Add(this.ButtonEdit);
            this.Name = "ControlComboBox";
            this.Size = new System.Drawing.Size(160, 21);
            this.ResumeLayout(false);
        }
    }
}
