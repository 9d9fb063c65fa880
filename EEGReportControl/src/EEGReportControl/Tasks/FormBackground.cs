/*
 * Lays out the Background editor page: three parameter combo controls for amplitude, symmetry and
 * continuity, a waking checkbox and explanatory labels. The constructor links each combo to its
 * parameter, fetched by name from the editor's Params. Later, combo value changes and checkbox
 * leave or toggle events pass the sending control to the parent editor's
 * AddParamsFromFormIfDifferent. A bare Enter moves focus forward, and on the last control it hands
 * control back through LastControlLeave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EegControls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
    public class FormBackground : System.Windows.Forms.UserControl, IEditorsForm
    {
        /// <summary>
        /// Every handler checks this for null before using it.
        /// </summary>
        private TaskEditorImpl m_ParentEditor;

        #region Form Controls
        private System.Windows.Forms.Label Label6;
        private System.Windows.Forms.Label Label10;
        private System.Windows.Forms.Label Label8;
        private System.Windows.Forms.Label Label7;
        public System.Windows.Forms.CheckBox CheckBoxWaking;
        public ImageList imageList1;
        private System.Windows.Forms.Label LabelBG;
        public ControlTaskParamCombo ControlAmplitude;
        public ControlTaskParamCombo ControlSymmetry;
        public ControlTaskParamCombo ControlContinuity;
        #endregion
        private System.ComponentModel.IContainer components;

        #region Initialize
        /// <summary>
        /// Constructor
        /// </summary>
        public FormBackground(EditorBackground editorBackground)
        {
            // The links need the three combo controls, which InitializeComponent creates.
            InitializeComponent();

            m_ParentEditor = editorBackground;

            // Each link passes the editor, the parameter fetched by name, and a fixed set of
            // identifying strings.
            ControlAmplitude.TPComboBox.LinkToEditorForm
                            (m_ParentEditor, editorBackground.Params.GetParam("Amplitude"),
                            "frmBackground", "cboBackgroundAmplitude",
                            "Background", "Amplitude", "");

            ControlSymmetry.TPComboBox.LinkToEditorForm
                            (m_ParentEditor, editorBackground.Params.GetParam("Symmetry"),
                            "frmBackground", "cboBackgroundSymmetry",
                            "Background", "Symmetry", "");

            ControlContinuity.TPComboBox.LinkToEditorForm
                            (m_ParentEditor, editorBackground.Params.GetParam("Continuity"),
                            "frmBackground", "cboBackgroundContinuity",
                            "Background", "Continuity", "");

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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormBackground));
            this.Label6 = new System.Windows.Forms.Label();
            this.CheckBoxWaking = new System.Windows.Forms.CheckBox();
            this.Label10 = new System.Windows.Forms.Label();
            this.Label8 = new System.Windows.Forms.Label();
            this.Label7 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.LabelBG = new System.Windows.Forms.Label();
            this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlSymmetry = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlContinuity = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.SuspendLayout();
            // 
            // Label6
            // 
            this.Label6.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.Label6.BackColor = System.Drawing.SystemColors.Info;
            this.Label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Label6.Location = new System.Drawing.Point(56, 40);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(357, 48);
            this.Label6.TabIndex = 8;
            this.Label6.Text = "Applies to global background, e.g., is overall amplitude abnormal? Put spikes or " +
    "focal slowing in their own section.  Very low amplitude or very high makes the r" +
    "ecord abnormal.";
            this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CheckBoxWaking
            // 
            this.CheckBoxWaking.Location = new System.Drawing.Point(96, 200);
            this.CheckBoxWaking.Name = "CheckBoxWaking";
            this.CheckBoxWaking.Size = new System.Drawing.Size(248, 16);
            this.CheckBoxWaking.TabIndex = 3;
            this.CheckBoxWaking.Text = "Check if no waking EEG seen";
            this.CheckBoxWaking.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.CheckBoxWaking.Leave += new System.EventHandler(this.CheckBox_Leave);
            this.CheckBoxWaking.CheckedChanged += new System.EventHandler(this.CheckBox_Leave);
            // 
            // Label10
            // 
            this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label10.Location = new System.Drawing.Point(8, 168);
            this.Label10.Name = "Label10";
            this.Label10.Size = new System.Drawing.Size(80, 16);
            this.Label10.TabIndex = 5;
            this.Label10.Text = "Continuity:";
            this.Label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label8
            // 
            this.Label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label8.Location = new System.Drawing.Point(8, 136);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(80, 16);
            this.Label8.TabIndex = 6;
            this.Label8.Text = "Symmetry:";
            this.Label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label7
            // 
            this.Label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label7.Location = new System.Drawing.Point(8, 104);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(80, 16);
            this.Label7.TabIndex = 7;
            this.Label7.Text = "Amplitude:";
            this.Label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // LabelBG
            // 
            this.LabelBG.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.LabelBG.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelBG.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelBG.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelBG.Location = new System.Drawing.Point(0, 0);
            this.LabelBG.Name = "LabelBG";
            this.LabelBG.Size = new System.Drawing.Size(469, 24);
            this.LabelBG.TabIndex = 10;
            this.LabelBG.Text = "Background";
            // 
            // ControlAmplitude
            // 
            this.ControlAmplitude.Location = new System.Drawing.Point(96, 104);
            this.ControlAmplitude.Name = "ControlAmplitude";
            this.ControlAmplitude.Size = new System.Drawing.Size(333, 21);
            this.ControlAmplitude.TabIndex = 0;
            this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlSymmetry
            // 
            this.ControlSymmetry.Location = new System.Drawing.Point(96, 136);
            this.ControlSymmetry.Name = "ControlSymmetry";
            this.ControlSymmetry.Size = new System.Drawing.Size(333, 21);
            this.ControlSymmetry.TabIndex = 1;
            this.ControlSymmetry.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // ControlContinuity
            // 
            this.ControlContinuity.Location = new System.Drawing.Point(96, 168);
            this.ControlContinuity.Name = "ControlContinuity";
            this.ControlContinuity.Size = new System.Drawing.Size(333, 21);
            this.ControlContinuity.TabIndex = 2;
            this.ControlContinuity.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
            // 
            // FormBackground
            // 
            this.Controls.Add(this.ControlContinuity);
            this.Controls.Add(this.ControlSymmetry);
            this.Controls.Add(this.ControlAmplitude);
            this.Controls.Add(this.LabelBG);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.CheckBoxWaking);
            this.Controls.Add(this.Label10);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.Label7);
            this.Name = "FormBackground";
            this.Size = new System.Drawing.Size(469, 497);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region Form handlers
        public bool OnShow()
        {
            // Focuses the amplitude combo, sets each combo's text selection to position 0 with
            // zero length, and returns false.
            this.ActiveControl = ControlAmplitude;

            ControlAmplitude.TPComboBox.Select(0, 0);
            ControlSymmetry.TPComboBox.Select(0, 0);
            ControlContinuity.TPComboBox.Select(0, 0);

            return false;
        }

        public void OnChangeControl(Control sender)
        {
        }

        public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Enter with no modifiers is handled; other keys pass through.
            if (e.KeyCode == Keys.Return && e.Modifiers == 0)
            {
                // With wrap set to false, SelectNextControl returns false when focus is already on
                // the last tab stop; only then is the editor told the last control was left.
                // Otherwise the combo selections are reset as in OnShow.
                if (! this.SelectNextControl(this.ActiveControl, true, true, true, false))
                {
                    if (m_ParentEditor != null)
                        m_ParentEditor.LastControlLeave();
                }
                else
                {
                    ControlAmplitude.TPComboBox.Select(0, 0);
                    ControlSymmetry.TPComboBox.Select(0, 0);
                    ControlContinuity.TPComboBox.Select(0, 0);
                }
            }
        }

        /// <summary>
        /// Wired to both Leave and CheckedChanged of CheckBoxWaking, so toggling the box passes it
        /// to the editor right away, without waiting for focus to move.
        /// </summary>
        private void CheckBox_Leave(object sender, System.EventArgs e)
        {
            // Verify changes
            if (m_ParentEditor != null)
            {
                CheckBox checkBox = sender as CheckBox;
                if( checkBox == null )
                    return;
                m_ParentEditor.AddParamsFromFormIfDifferent(checkBox);
            }
        }

        private void Control_ComboBoxValueChanged(object sender, System.EventArgs e)
        {
            if (m_ParentEditor != null)
            {
                // The sender is cast directly, so only controls are expected to raise this event.
                m_ParentEditor.AddParamsFromFormIfDifferent((Control)sender);
            }
        }
        #endregion
    }
}
