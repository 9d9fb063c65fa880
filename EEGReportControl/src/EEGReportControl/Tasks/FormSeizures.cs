/*
 * A user control that edits four seizure parameters (Amount, Character, Laterality and Location)
 * through ControlTaskParamCombo wrappers, which the constructor binds to the parameters of an
 * EditorSeizures. Every value change from a combo goes to ControlCombo_Changed, which passes the
 * sender to the parent editor. Amount's changes also run SetupFields, which hides the other three
 * combos while Amount reads "none". SetupFields also runs on show, when Amount is validated and on
 * every paint, so visibility follows Amount however it was set. KeyDownImpl moves focus down the
 * combos on a plain Enter and tells the editor when the last visible field is left.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
	public class FormSeizures : UserControl, IEditorsForm
	{
		#region Controls

		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.Label LabelSeizures;
		public ControlTaskParamCombo ControlAmount;
		public ControlTaskParamCombo ControlLaterality;
		public ControlTaskParamCombo ControlLocation;
		public ControlTaskParamCombo ControlCharacter;

		#endregion Controls

		#region Fields

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set once in the constructor; the handlers check it for null before calling into the
		/// editor.
		/// </summary>
		private EditorSeizures m_ParentDoc = null;

		#endregion Fields
		
		#region Constructors/Destructors

		public FormSeizures(EditorSeizures editorSeizures)
		{
			// InitializeComponent must run first, since it creates the combos bound below.
			InitializeComponent();
			m_ParentDoc = editorSeizures;

			// Each call binds an inner combo to the editor and to the parameter fetched by name;
			// only the Location call passes a non-empty last argument.
			ControlAmount.TPComboBox.LinkToEditorForm(m_ParentDoc, editorSeizures.Params.GetParam("Amount"), "frmSeizures", "cboSeizuresAmount", "Seizures", "Amount", "");
			ControlCharacter.TPComboBox.LinkToEditorForm(m_ParentDoc, editorSeizures.Params.GetParam("Character"), "frmSeizures", "cboSeizuresCharacter", "Seizures", "Character", "");
			ControlLaterality.TPComboBox.LinkToEditorForm(m_ParentDoc, editorSeizures.Params.GetParam("Laterality"), "frmSeizures", "cboSeizuresLaterality", "Seizures", "Laterality", "");
			ControlLocation.TPComboBox.LinkToEditorForm(m_ParentDoc, editorSeizures.Params.GetParam("Location"), "frmSeizures", "cboSeizuresLocation", "Seizures", "Location", "Location");
		}

		/// <summary>
		/// The image list was created with this.components, so disposing components disposes it
		/// too.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSeizures));
			this.LabelSeizures = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlCharacter = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.SuspendLayout();
			// 
			// LabelSeizures
			// 
			this.LabelSeizures.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(153)), ((System.Byte)(255)));
			this.LabelSeizures.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelSeizures.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelSeizures.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)));
			this.LabelSeizures.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelSeizures.Location = new System.Drawing.Point(0, 0);
			this.LabelSeizures.Name = "LabelSeizures";
			this.LabelSeizures.Size = new System.Drawing.Size(469, 24);
			this.LabelSeizures.TabIndex = 9;
			this.LabelSeizures.Text = "Seizures of Type 1:";
			this.LabelSeizures.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 124);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(144, 16);
			this.label5.TabIndex = 6;
			this.label5.Text = "Seizures Laterality:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 84);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(144, 16);
			this.Label4.TabIndex = 7;
			this.Label4.Text = "Seizures Character:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 162);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(144, 16);
			this.Label2.TabIndex = 5;
			this.Label2.Text = "Seizures Location:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 46);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(144, 16);
			this.Label1.TabIndex = 8;
			this.Label1.Text = "Seizures Amount:";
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
			this.ControlAmount.Location = new System.Drawing.Point(152, 44);
			this.ControlAmount.Name = "ControlAmount";
			this.ControlAmount.Size = new System.Drawing.Size(280, 21);
			this.ControlAmount.TabIndex = 10;
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlAmount_SelectedIndexChanged);
			this.ControlAmount.Validating += new System.ComponentModel.CancelEventHandler(this.ControlAmount_Validating);
			// 
			// ControlCharacter
			// 
			this.ControlCharacter.Location = new System.Drawing.Point(152, 82);
			this.ControlCharacter.Name = "ControlCharacter";
			this.ControlCharacter.Size = new System.Drawing.Size(280, 21);
			this.ControlCharacter.TabIndex = 11;
			this.ControlCharacter.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// ControlLaterality
			// 
			this.ControlLaterality.Location = new System.Drawing.Point(152, 120);
			this.ControlLaterality.Name = "ControlLaterality";
			this.ControlLaterality.Size = new System.Drawing.Size(280, 21);
			this.ControlLaterality.TabIndex = 12;
			this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// ControlLocation
			// 
			this.ControlLocation.Location = new System.Drawing.Point(152, 158);
			this.ControlLocation.Name = "ControlLocation";
			this.ControlLocation.Size = new System.Drawing.Size(280, 21);
			this.ControlLocation.TabIndex = 13;
			this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// FormSeizures
			// 
			this.Controls.Add(this.ControlLocation);
			this.Controls.Add(this.ControlLaterality);
			this.Controls.Add(this.ControlCharacter);
			this.Controls.Add(this.ControlAmount);
			this.Controls.Add(this.LabelSeizures);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormSeizures";
			this.Size = new System.Drawing.Size(469, 497);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormSeizures_Paint);
			this.ResumeLayout(false);
		}

		#endregion Constructors/Destructors

		#region Methods - Public
		
		public bool OnShow()
		{
			this.ActiveControl = this.ControlAmount;

		   // Hide and disable controls on the form.
			SetupFields(true);

			// This always returns false, after focus has been set to Amount and the fields set up.
			return false;
		}

		public void OnChangeControl(Control sender)
		{
			// The sender is the inner combo; KeyDownImpl reads the name of its wrapper.
			this.ActiveControl = (sender.Parent is ControlTaskParamCombo) ? sender.Parent : sender;
		}

		/// <summary>
		/// Only Enter with no modifiers is handled; any other key, or Enter with Shift, Ctrl or
		/// Alt, passes through untouched. Focus goes Amount, Character, Laterality, Location, and
		/// leaving the last visible combo calls LastControlLeave.
		/// </summary>
		public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				// ActiveControl is compared by its Name, so renaming a combo in
				// InitializeComponent breaks Enter navigation for it.
				switch (this.ActiveControl.Name )
				{
					case "ControlAmount":
						// When Amount is "none" the other combos are hidden, so Enter ends the
						// task from Amount itself instead of moving to Character.
						if (this.ControlCharacter.Visible) { ControlCharacter.TPComboBox.Select(); return; }
						if (m_ParentDoc != null) m_ParentDoc.LastControlLeave();
						break;
					case "ControlCharacter":      this.ControlLaterality.TPComboBox.Select(); return;
					case "ControlLaterality":     this.ControlLocation.TPComboBox.Select(); return;
					case "ControlLocation":
						if (m_ParentDoc != null) m_ParentDoc.LastControlLeave();
						break;
				}
			}
		}

		#endregion Methods - Public

		#region Properties - Public

		/// <summary>
		/// Example: Amount text " none " trims to "none", so all three combos are hidden; "None"
		/// shows them, because the comparison is case-sensitive.
		/// </summary>
		public void SetupFields(bool isShowing)
		{
		   // Enable/disable Hide/Disable controls. EditorSeizures resets the other values to their
		   // defaults while Amount is "none".
			bool isEnabled = this.ControlAmount.TaskParam.ToString().Trim() != "none";

			this.ControlCharacter.Visible  = isEnabled;
			this.ControlLaterality.Visible = isEnabled;
			this.ControlLocation.Visible   = isEnabled;
				
			// Clearing the selection with Select(0, 0) runs whether the combos are shown or
			// hidden, so no text is left highlighted when they reappear.
			this.ControlCharacter.TPComboBox.Select(0, 0);
			this.ControlLaterality.TPComboBox.Select(0, 0);
			this.ControlLocation.TPComboBox.Select(0, 0);
		}

		/// <summary>
		/// Attached after ControlCombo_Changed, so visibility is updated after the editor has been
		/// handed the change.
		/// </summary>
		private void ControlAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetupFields(false);
		}

		/// <summary>
		/// Re-applies visibility as focus leaves Amount; e.Cancel is never set, so this never
		/// blocks the move.
		/// </summary>
		private void ControlAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetupFields(true);
		}

		#endregion Properties - Public

		#region Methods - Private


		#region Event Handlers - ControlCombo

		/// <summary>
		/// A changed value of any combo is passed to the parent editor, which keeps it for undo.
		/// </summary>
		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			// The wrapper control that raised the event is passed, not its value.
			if (this.m_ParentDoc != null)
				this.m_ParentDoc.AddParamsFromFormIfDifferent((Control)sender);
		}

		/// <summary>
		/// Because this runs on every repaint, an Amount value set without a combo event still
		/// updates visibility on the next paint.
		/// </summary>
		private void FormSeizures_Paint(object sender, PaintEventArgs e)
		{
			// The editor refreshes the combos and repaints after an undo or a load.
			SetupFields(true);
		}

		#endregion Event Handlers - ControlCombo

		#endregion Methods - Private

	}
}
