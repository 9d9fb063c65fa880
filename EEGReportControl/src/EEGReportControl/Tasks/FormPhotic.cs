/*
 * Provides the user control for the photic stimulation editor: five combo controls, each linked in
 * the constructor to one of the editor's parameters by name. A change in any combo asks the parent
 * editor to take the form's values if they differ, then updates which controls are shown. The four
 * detail combos are hidden while Amount reads "not done"; this check also runs when the form is
 * shown and on every paint. Enter moves focus forward, and past the last control the editor's
 * LastControlLeave is called.
 */
namespace EEGReportControl.Tasks
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class FormPhotic : System.Windows.Forms.UserControl, IEditorsForm
	{
		/// <summary>
		/// Parent editor; the form skips its callbacks while this is null.
		/// </summary>
		private TaskEditorImpl m_ParentEditor = null;

		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label LabelPhotic;
		public ControlTaskParamCombo ControlAmount;
		public ControlTaskParamCombo ControlCharacter;
		public ControlTaskParamCombo ControlAmplitude;
		public ControlTaskParamCombo ControlLaterality;
		public ControlTaskParamCombo ControlLocation;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormPhotic(EditorPhotic editorPhotic)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// InitializeComponent must run first, because it creates the combo controls that are
			// linked here.
			m_ParentEditor = editorPhotic;
			ControlAmount.TPComboBox.LinkToEditorForm(
					m_ParentEditor, editorPhotic.Params.GetParam("Amount"),
                    "frmPhotic", "cboPhoticAmount", "Photic", "Amount",
					"");
			ControlCharacter.TPComboBox.LinkToEditorForm(
                    m_ParentEditor, editorPhotic.Params.GetParam("Character"),
                    "frmPhotic", "cboPhoticCharacter", "Photic", "Character", 
					"");
			ControlAmplitude.TPComboBox.LinkToEditorForm(
                    m_ParentEditor, editorPhotic.Params.GetParam("Amplitude"),
                    "frmPhotic", "cboPhoticAmplitude", "Photic", "Amplitude", 
					"");
			ControlLaterality.TPComboBox.LinkToEditorForm(
                    m_ParentEditor, editorPhotic.Params.GetParam("Laterality"),
                    "frmPhotic", "cboPhoticLaterality", "Photic", "Laterality", 
					"");
			// Location is the only combo given a non-empty final argument.
			ControlLocation.TPComboBox.LinkToEditorForm(
                    m_ParentEditor, editorPhotic.Params.GetParam("Location"),
                    "frmPhotic", "cboPhoticLocation", "Photic", "Location",
                    "Location");
		 }

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPhotic));
			this.LabelPhotic = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlCharacter = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.SuspendLayout();
			// 
			// LabelPhotic
			// 
			this.LabelPhotic.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.LabelPhotic.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelPhotic.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelPhotic.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelPhotic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelPhotic.Location = new System.Drawing.Point(0, 0);
			this.LabelPhotic.Name = "LabelPhotic";
			this.LabelPhotic.Size = new System.Drawing.Size(469, 24);
			this.LabelPhotic.TabIndex = 6;
			this.LabelPhotic.Text = "Photic Stimulation";
			this.LabelPhotic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "Photic Laterality:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 104);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(128, 16);
			this.Label3.TabIndex = 8;
			this.Label3.Text = "Photic Amplitude:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 72);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(128, 16);
			this.Label4.TabIndex = 9;
			this.Label4.Text = "Photic Character:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 168);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(128, 16);
			this.Label2.TabIndex = 6;
			this.Label2.Text = "Photic Location:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(128, 16);
			this.Label1.TabIndex = 10;
			this.Label1.Text = "Photic Amount:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ControlAmount
			// 
			this.ControlAmount.Location = new System.Drawing.Point(136, 40);
			this.ControlAmount.Name = "ControlAmount";
			this.ControlAmount.Size = new System.Drawing.Size(296, 21);
			this.ControlAmount.TabIndex = 0;
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlCharacter
			// 
			this.ControlCharacter.Location = new System.Drawing.Point(136, 72);
			this.ControlCharacter.Name = "ControlCharacter";
			this.ControlCharacter.Size = new System.Drawing.Size(296, 21);
			this.ControlCharacter.TabIndex = 1;
			this.ControlCharacter.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlAmplitude
			// 
			this.ControlAmplitude.Location = new System.Drawing.Point(136, 104);
			this.ControlAmplitude.Name = "ControlAmplitude";
			this.ControlAmplitude.Size = new System.Drawing.Size(296, 21);
			this.ControlAmplitude.TabIndex = 2;
			this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlLaterality
			// 
			this.ControlLaterality.Location = new System.Drawing.Point(136, 136);
			this.ControlLaterality.Name = "ControlLaterality";
			this.ControlLaterality.Size = new System.Drawing.Size(296, 21);
			this.ControlLaterality.TabIndex = 3;
			this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlLocation
			// 
			this.ControlLocation.Location = new System.Drawing.Point(136, 168);
			this.ControlLocation.Name = "ControlLocation";
			this.ControlLocation.Size = new System.Drawing.Size(296, 21);
			this.ControlLocation.TabIndex = 4;
			this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// FormPhotic
			// 
			this.Controls.Add(this.ControlLocation);
			this.Controls.Add(this.ControlLaterality);
			this.Controls.Add(this.ControlAmplitude);
			this.Controls.Add(this.ControlCharacter);
			this.Controls.Add(this.ControlAmount);
			this.Controls.Add(this.LabelPhotic);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormPhotic";
			this.Size = new System.Drawing.Size(469, 497);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormPhotic_Paint);
			this.ResumeLayout(false);
		}
		#endregion

		#region "Editor Additions"
		// Implementing the IEditorsForm
		
		public bool OnShow()
		{
			// Focus starts on Amount, the field that decides whether the others are visible.
			this.ActiveControl = ControlAmount;
			UpdateControlsVisibility();
			return false; // if returned true, the form should be repainted by the editor caller
		}

		public void OnChangeControl(Control sender) 
		{
		}

		// to process Enter key stroke in EditorsForm
		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			// Only a plain Enter is handled; Shift+Enter and other modifier combinations pass
			// through.
			if ((e.KeyCode == System.Windows.Forms.Keys.Return) && (e.Modifiers == System.Windows.Forms.Keys.None))
			{
				// Wrapping is off, so SelectNextControl returns false at the last tab stop, and
				// the editor is then told that the user has left its last control.
				if (SelectNextControl(ActiveControl, true, true, true, false) == false)
				{
					if(m_ParentEditor != null)
						m_ParentEditor.LastControlLeave();
				}
				else
					RemoveSelectionFromCombo();
			}
		}

		private void UpdateControlsVisibility()
		{
			// For example, Amount "not done" hides Character, Amplitude, Laterality and Location;
			// any other Amount shows all four.
			bool visible =
				( ControlAmount.TaskParam.ToString() != "not done" );
			ControlCharacter.Visible = visible;
			ControlAmplitude.Visible = visible;
			ControlLaterality.Visible = visible;
			ControlLocation.Visible = visible;
			RemoveSelectionFromCombo();
		}
		/// <summary>
		/// Sets a zero-length selection at the start of each detail combo, so none shows its text
		/// highlighted after focus moves.
		/// </summary>
		private void RemoveSelectionFromCombo()
		{
			ControlCharacter.TPComboBox.Select(0, 0);
			ControlAmplitude.TPComboBox.Select(0, 0);
			ControlLaterality.TPComboBox.Select(0, 0);
			ControlLocation.TPComboBox.Select(0, 0);
		}

		#endregion

		private void Control_ComboBoxValueChanged(object sender, System.EventArgs e)
		{
			// The sender is passed on so the editor knows which control changed; visibility is
			// then updated so that choosing "not done" hides the details at once.
			if (m_ParentEditor != null)
				m_ParentEditor.AddParamsFromFormIfDifferent(sender as Control);
			UpdateControlsVisibility();
		}

		private void FormPhotic_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Visibility is re-checked on every paint, so the form also follows param changes made
			// outside its combos, such as an undo or reset.
			UpdateControlsVisibility();
		}

	}
}
