/*
 * A user control that edits five task parameters (Amount, Character, Amplitude, Laterality and
 * Location) through ControlTaskParamCombo wrappers bound to an EditorNormtorsaNornt. The
 * constructor builds the controls and then links each inner combo to the matching parameter from
 * the editor's Params. Every combo change is passed to the editor through
 * AddParamsFromFormIfDifferent. Changes to Amount also rerun SetupFields, which shows or hides the
 * other four combos depending on whether Amount reads "none". Enter with no modifiers moves focus
 * Amount, Character, Amplitude, Laterality, Location and then calls LastControlLeave, a chain that
 * depends on OnChangeControl setting the wrapper as the active control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Summary description for FormNormtorsaNornt.
	/// </summary>
	public class FormNormtorsaNornt : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm
	{
		#region Generated Class Member Implementations

		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.Label LabelNV;
		public System.Windows.Forms.ImageList imageList1;
		#endregion
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// These five wrappers each expose TPComboBox, the inner combo linked to a parameter. Only
		/// ControlAmount's TaskParam is read here, by SetupFields.
		/// </summary>
		public ControlTaskParamCombo ControlAmount;
		public ControlTaskParamCombo ControlCharacter;
		public ControlTaskParamCombo ControlAmplitude;
		public ControlTaskParamCombo ControlLaterality;
		public ControlTaskParamCombo ControlLocation;
		/// <summary>
		/// imageList1 is constructed with this container, so disposing the container also releases
		/// the image list.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Constructor
		public FormNormtorsaNornt(EditorNormtorsaNornt editorNormtorsaNornt)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// InitializeComponent must run first because it creates the combos used below. The
			// editor is stored before the links so each link receives it.
			m_ParentDoc = editorNormtorsaNornt;

            // Connect controls to their properties
            ControlAmount.TPComboBox.LinkToEditorForm(m_ParentDoc, editorNormtorsaNornt.Params.GetParam("Amount"), "frmNormtorsaNornts", "cboNormtorsaNorntsAmount", "Normal Variants", "Amount", "");
            ControlAmplitude.TPComboBox.LinkToEditorForm(m_ParentDoc, editorNormtorsaNornt.Params.GetParam("Amplitude"), "frmNormtorsaNornts", "cboNormtorsaNorntsAmplitude", "Normal Variants", "Amplitude", "");
            ControlCharacter.TPComboBox.LinkToEditorForm(m_ParentDoc, editorNormtorsaNornt.Params.GetParam("Character"), "frmNormtorsaNornts", "cboNormtorsaNorntsCharacter", "Normal Variants", "Character", "");
            ControlLaterality.TPComboBox.LinkToEditorForm(m_ParentDoc, editorNormtorsaNornt.Params.GetParam("Laterality"), "frmNormtorsaNornts", "cboNormtorsaNorntsLaterality", "Normal Variants", "Laterality", "");
            // Only Location passes "Location" as the last argument; the other four pass an empty
            // string.
            ControlLocation.TPComboBox.LinkToEditorForm(m_ParentDoc, editorNormtorsaNornt.Params.GetParam("Location"), "frmNormtorsaNornts", "cboNormtorsaNorntsLocation", "Normal Variants", "Location", "Location");
        }

		#endregion

		#region User Code

        /// <summary>
        /// The change and Enter handlers skip their calls to the editor when this is null.
        /// </summary>
        private EditorNormtorsaNornt m_ParentDoc;	// Parent Doc (not the form)

		#endregion

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose. When disposing is false
			// (the finalizer path), they are left alone.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			// The base call runs in both cases so the control's own handle and its child controls
			// are released.
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormNormtorsaNornt));
            this.LabelNV = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlCharacter = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
            this.SuspendLayout();
            // 
            // LabelNV
            // 
            this.LabelNV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(128)));
            this.LabelNV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LabelNV.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelNV.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)));
            this.LabelNV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelNV.Location = new System.Drawing.Point(0, 0);
            this.LabelNV.Name = "LabelNV";
            this.LabelNV.Size = new System.Drawing.Size(469, 24);
            this.LabelNV.TabIndex = 11;
            this.LabelNV.Text = "Normal Variant 1:";
            this.LabelNV.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(8, 136);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(168, 16);
            this.Label3.TabIndex = 7;
            this.Label3.Text = "Normal Variants Laterality:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(8, 104);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(168, 16);
            this.Label4.TabIndex = 8;
            this.Label4.Text = "Normal Variants Amplitude:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(8, 72);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(168, 16);
            this.Label2.TabIndex = 9;
            this.Label2.Text = "Normal Variants Character:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 40);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(168, 16);
            this.Label1.TabIndex = 10;
            this.Label1.Text = "Normal Variants Amount:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 168);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(168, 16);
            this.label5.TabIndex = 6;
            this.label5.Text = "Normal Variants Location:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ControlAmount
            // 
            this.ControlAmount.Location = new System.Drawing.Point(176, 40);
            this.ControlAmount.Name = "ControlAmount";
            this.ControlAmount.Size = new System.Drawing.Size(272, 21);
            this.ControlAmount.TabIndex = 12;
            this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ControlAmount.Validating += new System.ComponentModel.CancelEventHandler(this.ControlAmount_Validating);
            this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlAmount_SelectedIndexChanged);
            // 
            // ControlCharacter
            // 
            this.ControlCharacter.Location = new System.Drawing.Point(176, 72);
            this.ControlCharacter.Name = "ControlCharacter";
            this.ControlCharacter.Size = new System.Drawing.Size(272, 21);
            this.ControlCharacter.TabIndex = 13;
            this.ControlCharacter.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
            // 
            // ControlAmplitude
            // 
            this.ControlAmplitude.Location = new System.Drawing.Point(176, 104);
            this.ControlAmplitude.Name = "ControlAmplitude";
            this.ControlAmplitude.Size = new System.Drawing.Size(272, 21);
            this.ControlAmplitude.TabIndex = 14;
            this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
            // 
            // ControlLaterality
            // 
            this.ControlLaterality.Location = new System.Drawing.Point(176, 136);
            this.ControlLaterality.Name = "ControlLaterality";
            this.ControlLaterality.Size = new System.Drawing.Size(272, 21);
            this.ControlLaterality.TabIndex = 15;
            this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
            // 
            // ControlLocation
            // 
            this.ControlLocation.Location = new System.Drawing.Point(176, 168);
            this.ControlLocation.Name = "ControlLocation";
            this.ControlLocation.Size = new System.Drawing.Size(272, 21);
            this.ControlLocation.TabIndex = 66;
            this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
            // 
            // FormNormtorsaNornt
            // 
            this.Controls.Add(this.ControlLocation);
            this.Controls.Add(this.ControlLaterality);
            this.Controls.Add(this.ControlAmplitude);
            this.Controls.Add(this.ControlCharacter);
            this.Controls.Add(this.ControlAmount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.LabelNV);
            this.Name = "FormNormtorsaNornt";
            this.Size = new System.Drawing.Size(469, 497);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormNormtorsaNornt_Paint);
            this.ResumeLayout(false);

        }
		#endregion

		#region Event Handlers

		public bool OnShow()
		{
			// Amount gets focus first because its value decides whether the other fields are
			// shown.
			ActiveControl = ControlAmount;
            // This makes the visibility match whatever Amount value is loaded before the panel is
            // used.
            SetupFields(true);
            // OnShow always returns false.
            return false;
        }

		#endregion

        #region IEditorsForm Members

        /// <summary>
        /// Any other sender becomes the active control unchanged.
        /// </summary>
        public void OnChangeControl(Control sender)
        {
            // The sender is the inner combo; KeyDownImpl reads the name of its wrapper.
            ActiveControl = (sender.Parent is ControlTaskParamCombo) ? sender.Parent : sender;
        }

        public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Other keys, Enter with Shift, Ctrl or Alt held, and a focused control whose name has
            // no case below all pass through with no effect.
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                // Enter moves focus by the active control's Name, so renaming a combo in the
                // designer silently breaks this chain.
                switch (ActiveControl.Name)
                {
                    // Enter on Amount moves to Character only while Character is visible. When
                    // Amount is "none" the other fields are hidden, so Enter ends the panel
                    // instead.
                    case "ControlAmount":
                        if (ControlCharacter.Visible)
                            ControlCharacter.TPComboBox.Select();
                        else
                        {
                            if (m_ParentDoc != null)
                                m_ParentDoc.LastControlLeave();
                        }
                        break;

                    // Character, Amplitude and Laterality move on without a visibility check,
                    // since a hidden combo cannot normally hold focus.
                    case "ControlCharacter":
                        ControlAmplitude.TPComboBox.Select();
                        break;

                    case "ControlAmplitude":
                        ControlLaterality.TPComboBox.Select();
                        break;

                    case "ControlLaterality":
                        ControlLocation.TPComboBox.Select();
                        break;

                    // Location is the last field in the Enter order, so Enter here hands control
                    // back to the parent editor.
                    case "ControlLocation":
                        if (m_ParentDoc != null)
                            m_ParentDoc.LastControlLeave();
                        break;
                }
            }
        }

        #endregion

		#region User Methods
        
        /// <summary>
        /// For example, an Amount of " none " trims to "none" and hides all four combos, while
        /// "frequent" shows them.
        /// </summary>
        public void SetupFields(bool isShowing)
        {
            // Only the exact word "none" after trimming hides the other fields; "None" or "none."
            // keeps them visible, since the comparison is case-sensitive.
            // EditorNormtorsaNornt resets the other values to their defaults while Amount is "none".
            bool blnEnableOtherFields = ControlAmount.TaskParam.ToString().Trim() != "none";

            // All four take the same flag, so they always appear or vanish together.
            ControlCharacter.Visible = blnEnableOtherFields;
            ControlAmplitude.Visible = blnEnableOtherFields;
            ControlLaterality.Visible = blnEnableOtherFields;
            ControlLocation.Visible = blnEnableOtherFields;

            // Clearing the selection keeps the combo text from staying highlighted after the
            // fields are shown again.
            ControlCharacter.TPComboBox.Select(0, 0);
            ControlAmplitude.TPComboBox.Select(0, 0);
            ControlLaterality.TPComboBox.Select(0, 0);
            ControlLocation.TPComboBox.Select(0, 0);
        }
        #endregion

        /// <summary>
        /// This is subscribed to ComboBoxValueChanged after ControlCombo_Changed on the same
        /// control. Picking a new Amount therefore both reports the value and updates visibility at
        /// once, without waiting for focus to leave Amount.
        /// </summary>
        private void ControlAmount_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetupFields(false);
        }

        /// <summary>
        /// Leaving Amount updates field visibility.
        /// </summary>
        private void ControlAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel is never set, so leaving Amount is never blocked, whatever its value.
            SetupFields(true);
        }

        /// <summary>
        /// Combo Changed event handler.
        /// </summary>
        private void ControlCombo_Changed(object sender, System.EventArgs e)
        {
            // The parent editor keeps the changed values for undo.
            if (m_ParentDoc != null)
                m_ParentDoc.AddParamsFromFormIfDifferent((Control)sender);
        }

        /// <summary>
        /// Because this runs on every repaint, visibility follows Amount even when its value
        /// changes without any combo event firing.
        /// </summary>
        private void FormNormtorsaNornt_Paint(object sender, PaintEventArgs e)
        {
            // The editor refreshes the combos and repaints after an undo or a load.
            SetupFields(true);
        }
    }
}
