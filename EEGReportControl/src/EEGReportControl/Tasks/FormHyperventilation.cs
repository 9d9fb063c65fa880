/*
 * A WinForms user control edits the parameters of a hyperventilation task through five combo
 * boxes. Each combo is linked to the parameter of the same name in the owning editor. When any
 * combo changes, the change goes to the parent editor through AddParamsFromFormIfDifferent. The
 * visibility of the four detail combos is then recomputed from the Amount value.
 * UpdateControlsVisibility runs on show, on every value change and on every paint, so the hidden
 * state follows Amount whichever path updates it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks {
	/// <summary>
	/// Summary description for FormHyperventilation.
	/// </summary>
	public class FormHyperventilation : UserControl, IEditorsForm
	{
		/// <summary>
		/// Holds the editor passed to the constructor, typed as its TaskEditorImpl base. Both
		/// handlers check it for null before forwarding to it.
		/// </summary>
		private TaskEditorImpl m_ParentEditor;
		private Label label5;
		private Label Label3;
		private Label Label4;
		private Label Label2;
		private Label Label1;
		public ImageList imageList1;
	
		private Label LabelHV;
		public ControlTaskParamCombo ControlAmount;
		public ControlTaskParamCombo ControlCharacter;
		public ControlTaskParamCombo ControlAmplitude;
		public ControlTaskParamCombo ControlLaterality;
		public ControlTaskParamCombo ControlLocation;

		private System.ComponentModel.IContainer components;

		public FormHyperventilation (EditorHyperventilation editorHyperventilation)
		{
			InitializeComponent();

			m_ParentEditor = editorHyperventilation;
			// Each combo is bound to the editor parameter of the same name. InitializeComponent
			// must run first so the combos exist.
			ControlAmount.TPComboBox.LinkToEditorForm (m_ParentEditor, editorHyperventilation.Params.GetParam ("Amount"),"frmHyperventilation","cboHyperventilationAmount","Hyperventilation","Amount", "");
			ControlCharacter.TPComboBox.LinkToEditorForm (m_ParentEditor, editorHyperventilation.Params.GetParam ("Character"),"frmHyperventilation","cboHyperventilationCharacter","Hyperventilation","Character", "");
			ControlAmplitude.TPComboBox.LinkToEditorForm (m_ParentEditor, editorHyperventilation.Params.GetParam ("Amplitude"),"frmHyperventilation","cboHyperventilationAmplitude","Hyperventilation","Amplitude", "");
			ControlLaterality.TPComboBox.LinkToEditorForm (m_ParentEditor, editorHyperventilation.Params.GetParam ("Laterality"),"frmHyperventilation","cboHyperventilationLaterality","Hyperventilation","Laterality", "");
			// Location is the only link given a non-empty final argument, "Location"; the other
			// four pass "".
			ControlLocation.TPComboBox.LinkToEditorForm (m_ParentEditor, editorHyperventilation.Params.GetParam ("Location"),"frmHyperventilation","cboHyperventilationLocation","Hyperventilation","Location", "Location");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null )
					components.Dispose();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormHyperventilation));
			this.LabelHV = new System.Windows.Forms.Label();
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
			// LabelHV
			// 
			this.LabelHV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.LabelHV.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelHV.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelHV.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelHV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelHV.Location = new System.Drawing.Point(0, 0);
			this.LabelHV.Name = "LabelHV";
			this.LabelHV.Size = new System.Drawing.Size(469, 24);
			this.LabelHV.TabIndex = 11;
			this.LabelHV.Text = "Hyperventilation";
			this.LabelHV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "HV Laterality:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 104);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(120, 16);
			this.Label3.TabIndex = 8;
			this.Label3.Text = "HV Amplitude:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 72);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(120, 16);
			this.Label4.TabIndex = 9;
			this.Label4.Text = "HV Character:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 168);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(120, 16);
			this.Label2.TabIndex = 6;
			this.Label2.Text = "HV Location:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(120, 16);
			this.Label1.TabIndex = 10;
			this.Label1.Text = "HV Amount:";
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
			this.ControlAmount.TabIndex = 17;
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlCharacter
			// 
			this.ControlCharacter.Location = new System.Drawing.Point(136, 72);
			this.ControlCharacter.Name = "ControlCharacter";
			this.ControlCharacter.Size = new System.Drawing.Size(296, 21);
			this.ControlCharacter.TabIndex = 18;
			this.ControlCharacter.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlAmplitude
			// 
			this.ControlAmplitude.Location = new System.Drawing.Point(136, 104);
			this.ControlAmplitude.Name = "ControlAmplitude";
			this.ControlAmplitude.Size = new System.Drawing.Size(296, 21);
			this.ControlAmplitude.TabIndex = 19;
			this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlLaterality
			// 
			this.ControlLaterality.Location = new System.Drawing.Point(136, 136);
			this.ControlLaterality.Name = "ControlLaterality";
			this.ControlLaterality.Size = new System.Drawing.Size(296, 21);
			this.ControlLaterality.TabIndex = 20;
			this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlLocation
			// 
			this.ControlLocation.Location = new System.Drawing.Point(136, 168);
			this.ControlLocation.Name = "ControlLocation";
			this.ControlLocation.Size = new System.Drawing.Size(296, 21);
			this.ControlLocation.TabIndex = 21;
			this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// FormHyperventilation
			// 
			this.Controls.Add(this.ControlLocation);
			this.Controls.Add(this.ControlLaterality);
			this.Controls.Add(this.ControlAmplitude);
			this.Controls.Add(this.ControlCharacter);
			this.Controls.Add(this.ControlAmount);
			this.Controls.Add(this.LabelHV);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormHyperventilation";
			this.Size = new System.Drawing.Size(469, 497);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormHyperventilation_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		public bool OnShow() {
			// Visibility is recomputed on every show so the details match the stored Amount.
			ActiveControl = ControlAmount;
			UpdateControlsVisibility ();
			// Always returns false to the IEditorsForm caller.
			return false;
		}

		/// <summary>
		/// Does nothing; this form reacts to value changes through Control_ComboBoxValueChanged
		/// instead.
		/// </summary>
		public void OnChangeControl (Control sender) {
		}

		public void KeyDownImpl (object sender, KeyEventArgs e) {
			// Plain Enter moves to the next tab stop without wrapping. Past the last one, the
			// parent editor takes over through LastControlLeave.
			if (e.KeyCode == Keys.Return && e.Modifiers == 0) {
				// The arguments are forward, tab stops only, nested and no wrap. Hidden controls
				// cannot be selected, so when Amount is "not done", Enter on Amount finds no next
				// stop and goes straight to LastControlLeave.
				if (!SelectNextControl (ActiveControl, true, true, true, false)) {
					if (m_ParentEditor != null)
						m_ParentEditor.LastControlLeave ();
				}
				else {
					RemoveSelectionFromCombo ();
				}
			}
		}

		private void UpdateControlsVisibility ()  {
			// This is an exact, case-sensitive match: only the text "not done" hides the four
			// detail combos.
			bool ok = ControlAmount.TaskParam.ToString () != "not done";
			ControlCharacter.Visible = ok;
			ControlAmplitude.Visible = ok;
			ControlLaterality.Visible = ok;
			ControlLocation.Visible = ok;
			RemoveSelectionFromCombo ();
		}

		private void RemoveSelectionFromCombo () {
			// Select(0,0) clears highlighted text in the detail combos; Amount is left as it is.
			ControlCharacter.TPComboBox.Select (0,0);
			ControlAmplitude.TPComboBox.Select (0,0);
			ControlLaterality.TPComboBox.Select (0,0);
			ControlLocation.TPComboBox.Select (0,0);
		}

		private void Control_ComboBoxValueChanged(object sender, System.EventArgs e) {
			// The sender is cast to Control; the handler is subscribed only on the five
			// ControlTaskParamCombo instances, which are all Controls.
			if (m_ParentEditor != null)
				m_ParentEditor.AddParamsFromFormIfDifferent ((Control)sender);
			// Visibility is reapplied after the editor receives the change, so picking "not done"
			// hides the details at once.
			UpdateControlsVisibility ();
			
		}

		private void FormHyperventilation_Paint(object sender, System.Windows.Forms.PaintEventArgs e){
			// Every repaint reapplies visibility as well.
			UpdateControlsVisibility ();
		}

	}
}
