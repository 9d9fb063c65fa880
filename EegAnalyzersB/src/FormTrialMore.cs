/*
 * Small fixed dialog showing a message, with an OK button that returns DialogResult.OK and a
 * Purchase button that returns DialogResult.Yes to the caller of ShowDialog. Because the Purchase
 * button is also the CancelButton and the control box is hidden, pressing Escape returns Yes as
 * well.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EegAnalyzersB {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormTrialMore : System.Windows.Forms.Form {
        private System.Windows.Forms.Label labelTrialLeft;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonPurchase;
        private System.ComponentModel.Container components = null;

        #region Constructors
        public FormTrialMore(string message, string caption) {
            InitializeComponent();
            // Set after InitializeComponent so the caller's caption replaces the designer's
            // placeholder title.
            Text = caption;
                
            labelTrialLeft.Text = message;
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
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
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormTrialMore));
            labelTrialLeft = new System.Windows.Forms.Label();
            buttonOK = new System.Windows.Forms.Button();
            buttonPurchase = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelTrialLeft
            // 
            labelTrialLeft.BackColor = SystemColors.Info;
            labelTrialLeft.BorderStyle = BorderStyle.Fixed3D;
            labelTrialLeft.FlatStyle = FlatStyle.Popup;
            labelTrialLeft.Location = new Point(9, 9);
            labelTrialLeft.Name = "labelTrialLeft";
            labelTrialLeft.Size = new Size(232, 40);
            labelTrialLeft.TabIndex = 0;
            labelTrialLeft.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(32, 58);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(88, 24);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            // 
            // buttonPurchase
            // 
            buttonPurchase.DialogResult = DialogResult.Yes;
            buttonPurchase.Location = new Point(130, 58);
            buttonPurchase.Name = "buttonPurchase";
            buttonPurchase.Size = new Size(88, 24);
            buttonPurchase.TabIndex = 2;
            buttonPurchase.Text = "Purchase...";
            // 
            // FormTrialMore
            // 
            AcceptButton = buttonOK;
            AutoScaleBaseSize = new Size(5, 13);
            CancelButton = buttonPurchase;
            ClientSize = new Size(250, 88);
            ControlBox = false;
            Controls.AddRange(new Control[] {
                                               buttonPurchase,
                                               buttonOK,
                                               labelTrialLeft});
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "FormTrialMore";
            StartPosition = FormStartPosition.CenterParent;
            Text = "A";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
