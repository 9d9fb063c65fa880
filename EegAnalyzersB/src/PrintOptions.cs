/*
 * Options page for printing with font name and font size combo boxes; its Tag of Print becomes the
 * node label when an OptionsNode is built from it, and it is applied through IOptionsAppliable.
 */
using System;
using System.Windows.Forms;

namespace EegAnalyzersB {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PrintOptions:UserControl, IOptionsAppliable {
        private System.Windows.Forms.ComboBox comboBoxFontName;
        private System.Windows.Forms.ComboBox comboBoxFontSize;
        private System.ComponentModel.Container components = null;
        public PrintOptions() {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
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
            this.comboBoxFontName = new System.Windows.Forms.ComboBox();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBoxFontName
            // 
            this.comboBoxFontName.Location = new System.Drawing.Point(24, 24);
            this.comboBoxFontName.Name = "comboBoxFontName";
            this.comboBoxFontName.Size = new System.Drawing.Size(121, 21);
            this.comboBoxFontName.TabIndex = 0;
            this.comboBoxFontName.Text = "FontNames";
            // 
            // comboBoxFontSize
            // 
            this.comboBoxFontSize.Location = new System.Drawing.Point(192, 24);
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.Size = new System.Drawing.Size(88, 21);
            this.comboBoxFontSize.TabIndex = 1;
            this.comboBoxFontSize.Text = "FontSizes";
            // 
            // PrintOptions
            // 
            this.Controls.AddRange(new Control[] {
                                                     this.comboBoxFontSize,
                                                     this.comboBoxFontName});
            this.Name = "PrintOptions";
            this.Size = new System.Drawing.Size(328, 232);
            this.Tag = "Print";
            this.Load += new System.EventHandler(this.UserControl1_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region IOptionsAppliable Interface Implementation
        /// <summary>
        /// Called by OptionsNode.Apply for the node holding this page; it only shows a modal
        /// message box and returns once the user closes it.
        /// </summary>
        public void Apply() {
            MessageBox.Show("Applying Printer option's settings");
		}
		#endregion

        private void UserControl1_Load(object sender, System.EventArgs e)
        {
        }
    }
}
