/*
 * Modal dialog that hosts the ControlID editor for a new EEG report, with Ok and Cancel buttons.
 * Initialize must be called with the parent document before the form is activated, moved or
 * confirmed, because those handlers all use it. Plain Enter is passed to the embedded control's
 * KeyDownImpl. Ok closes the dialog only when the document saves. On activation and on every move,
 * the form snaps to a spot worked out from the report control's editor panel.
 */
using System.Drawing;
using System.Windows.Forms;
using EEGServices;
namespace EEGServices
{
    public class FormNewRecord : System.Windows.Forms.Form, EEGReportControl.IEditorsForm
    {

        #region Windows Form Designer generated code

        private System.ComponentModel.Container components = null;
        internal System.Windows.Forms.Panel PanelBottom;
        internal System.Windows.Forms.Panel PanelButtons;
        internal System.Windows.Forms.Button ButCancel;
        internal System.Windows.Forms.Button ButOk;
        private EEGControls.ControlID controlID1;
        #endregion
        private IDocNewRecord m_ParentDoc = null;
        public FormNewRecord()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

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

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EEGServices.FormNewRecord));
            this.PanelBottom = new System.Windows.Forms.Panel();
            this.PanelButtons = new System.Windows.Forms.Panel();
            this.ButCancel = new System.Windows.Forms.Button();
            this.ButOk = new System.Windows.Forms.Button();
            this.controlID1 = new EEGControls.ControlID();
            this.PanelBottom.SuspendLayout();
            this.PanelButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // PanelBottom
            //
            this.PanelBottom.Controls.AddRange(new System.Windows.Forms.Control[] { this.PanelButtons });
            this.PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelBottom.Location = new System.Drawing.Point(0, 432);
            this.PanelBottom.Name = "PanelBottom";
            this.PanelBottom.Size = new System.Drawing.Size(463, 40);
            this.PanelBottom.TabIndex = 6;
            //
            // PanelButtons
            //
            this.PanelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.ButCancel,
            this.ButOk});
            this.PanelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.PanelButtons.Location = new System.Drawing.Point(255, 0);
            this.PanelButtons.Name = "PanelButtons";
            this.PanelButtons.Size = new System.Drawing.Size(208, 40);
            this.PanelButtons.TabIndex = 0;
            //
            // ButCancel
            //
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButCancel.Location = new System.Drawing.Point(104, 8);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(88, 24);
            this.ButCancel.TabIndex = 1;
            this.ButCancel.Text = "Cancel";
            //
            // ButOk
            //
            this.ButOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButOk.Location = new System.Drawing.Point(8, 8);
            this.ButOk.Name = "ButOk";
            this.ButOk.Size = new System.Drawing.Size(80, 24);
            this.ButOk.TabIndex = 0;
            this.ButOk.Text = "Ok";
            this.ButOk.Click += new System.EventHandler(this.ButOk_Click);
            //
            // controlID1
            //
            this.controlID1.Anchor = (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.controlID1.Location = new System.Drawing.Point(0, 0);
            this.controlID1.Name = "controlID1";
            this.controlID1.Size = new System.Drawing.Size(463, 425);
            this.controlID1.TabIndex = 7;
            //
            // FormNewRecord
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(463, 472);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.PanelBottom,
            this.controlID1});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNewRecord";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New EEG Report";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
            this.controlID1.ExpandClicked += new System.EventHandler(this.controlID1_ExpandClicked);
            this.Move += FormNewRecord_Activated;
            this.Activated += new System.EventHandler(this.FormNewRecord_Activated);
            this.PanelBottom.ResumeLayout(false);
            this.PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public bool OnShow()
        {
            // Puts the initial focus in the EEG name text box.
            ActiveControl = this.controlID1.TextEEG;
            return false;
        }
        public void OnChangeControl(Control sender)
        {
            ActiveControl = sender;
        }
        public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Enter without Shift, Ctrl or Alt is passed on; all other keys are ignored here.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && e.Modifiers == System.Windows.Forms.Keys.None)
            {
                EEGReportControl.IEditorsForm parent = controlID1 as EEGReportControl.IEditorsForm;
                parent.KeyDownImpl(sender, e);
            }

        }

        public void Initialize(IDocNewRecord pParentDoc)
        {
            m_ParentDoc = pParentDoc;
            // Manual positioning keeps CenterParent from overriding the location set in
            // FormNewRecord_Activated.
            StartPosition = FormStartPosition.Manual;

        }
        public EEGControls.ControlID Control_ID
        {
            get
            {
                return this.controlID1;
            }
        }
        /// <summary>
        /// Setting DialogResult closes the modal form, so a failed Save leaves the dialog open and
        /// returns false.
        /// </summary>
        public bool CloseDialog()
        {
            if (m_ParentDoc.Save())
            {
                this.DialogResult = DialogResult.OK;
                return true;
            }
            return false;
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                string name = this.ActiveControl.Name;
                EEGReportControl.IEditorsForm parent = controlID1 as EEGReportControl.IEditorsForm;
                parent.KeyDownImpl(sender, e);

                // With KeyPreview on, marking the key handled stops the focused control from also
                // acting on Enter.
                e.Handled = true;

            }
        }

        private void ButName_Click(object sender, System.EventArgs e)
        {
            string EEGname = EEGControls.EEGControlsUtils.CreateNewEEGName(
               controlID1.TextLastName.Text, controlID1.TextFirstName.Text, controlID1.DateTimeEEG.Value);
            if (EEGname != "")
                this.controlID1.TextEEG.Text = EEGname;
            else
                MessageBox.Show("You must enter patient name first, then press this button", "Make EEG name");

        }

        private void ButOk_Click(object sender, System.EventArgs e)
        {

            CloseDialog();
        }


        private void FormNewRecord_Activated(object sender, System.EventArgs e)
        {
            EEGControls.EegReportControl ctrl = m_ParentDoc.EegReportControl;
            Point pt = ctrl.m_PanelEditor.Location;
            Point ptScr = ctrl.m_PanelEditor.PointToScreen(pt);
            // The form sits 222 pixels left of and 42 above that point: for example, (500, 300)
            // gives (278, 258).
            ptScr.X -= 220 + 2;
            ptScr.Y -= 40 + 2;
            // Setting Location raises Move, which runs this handler again; the comparison ends
            // that loop after one pass.
            if (this.Location != ptScr)
                this.Location = ptScr;

        }

        private void controlID1_ExpandClicked(object sender, System.EventArgs e)
        {
            // The history text is sent to the editor, expanded there, and the result is copied
            // back into the text box.
            EditorNewRecord pParent = m_ParentDoc as EditorNewRecord;
            pParent.History = controlID1.TextHistory.Text;
            pParent.ExpandHistory(true);
            controlID1.TextHistory.Text = pParent.History;
        }
    }
}
