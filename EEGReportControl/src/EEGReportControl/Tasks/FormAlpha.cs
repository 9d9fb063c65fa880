/*
 * A user control for the Alpha rhythm parameters, with five combo wrappers, each bound in the
 * constructor to a param of the given EditorAlpha. Every combo change is forwarded to that editor
 * through ControlCombo_Changed. The Amount value decides whether the other four combos are
 * visible; SetupFields applies this on show, on each Amount change, when Amount is validated and
 * on every paint. OnChangeControl keeps ActiveControl on the wrapper so that KeyDownImpl can move
 * focus down the fields on Enter and hand control back to the editor after the last one.
 */
namespace EEGReportControl.Tasks
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Alpha rhythm panel: five pick-list combos linked to the params of EditorAlpha.
	/// </summary>
	public class FormAlpha : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm
	{
		private System.Windows.Forms.Label Label6;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label LabelAlpha;
		public ControlTaskParamCombo ControlAmount;
		public ControlTaskParamCombo ControlAmplitude;
		public ControlTaskParamCombo ControlFrequency;
		public ControlTaskParamCombo ControlLaterality;
		public ControlTaskParamCombo ControlLocation;
		public System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Editor that receives changed values and the end-of-form notice; it is assigned once in
		/// the constructor.
		/// </summary>
		private EditorAlpha m_ParentDoc;

		public FormAlpha(EditorAlpha editorAlpha)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// This must follow InitializeComponent, which creates the combos that the links below
			// use.
			m_ParentDoc = editorAlpha;

			// The "frmAlpha" form name and the combo names key the pick-list rows of tblCombo.
			this.ControlAmount.TPComboBox.LinkToEditorForm(m_ParentDoc, editorAlpha.Params.GetParam("Amount"), "frmAlpha", "cboAlphaAmount", "Alpha", "Amount", "");
			this.ControlAmplitude.TPComboBox.LinkToEditorForm(m_ParentDoc, editorAlpha.Params.GetParam("Amplitude"), "frmAlpha", "cboAlphaAmplitude", "Alpha", "Amplitude", "");
			this.ControlFrequency.TPComboBox.LinkToEditorForm(m_ParentDoc, editorAlpha.Params.GetParam("Frequency"), "frmAlpha", "cboAlphaFrequency", "Alpha", "Frequency", "");
			this.ControlLaterality.TPComboBox.LinkToEditorForm(m_ParentDoc, editorAlpha.Params.GetParam("Laterality"), "frmAlpha", "cboAlphaLaterality", "Alpha", "Laterality", "");
			// Location is the only link that passes a non-empty last argument.
			this.ControlLocation.TPComboBox.LinkToEditorForm(m_ParentDoc, editorAlpha.Params.GetParam("Location"), "frmAlpha", "cboAlphaLocation", "Alpha", "Location", "Location");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose() ;
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAlpha));
			this.Label6 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.LabelAlpha = new System.Windows.Forms.Label();
			this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlFrequency = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// Label6
			// 
			this.Label6.Location = new System.Drawing.Point(16, 168);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(120, 16);
			this.Label6.TabIndex = 6;
			this.Label6.Text = "Alpha Location:";
			this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(16, 136);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(120, 16);
			this.Label3.TabIndex = 7;
			this.Label3.Text = "Alpha Laterality:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(16, 104);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(120, 16);
			this.Label4.TabIndex = 8;
			this.Label4.Text = "Alpha Frequency:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(16, 72);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(120, 16);
			this.Label2.TabIndex = 9;
			this.Label2.Text = "Alpha Amplitude:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(16, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(120, 16);
			this.Label1.TabIndex = 10;
			this.Label1.Text = "Alpha Amount:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelAlpha
			// 
			this.LabelAlpha.BackColor = Color.FromArgb(128, 255 ,128);
			this.LabelAlpha.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelAlpha.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelAlpha.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelAlpha.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelAlpha.Location = new System.Drawing.Point(0, 0);
			this.LabelAlpha.Name = "LabelAlpha";
			this.LabelAlpha.Size = new System.Drawing.Size(469, 24);
			this.LabelAlpha.TabIndex = 11;
			this.LabelAlpha.Text = "Alpha:";
			// 
			// ControlAmount
			// 
			this.ControlAmount.Location = new System.Drawing.Point(144, 40);
			this.ControlAmount.Name = "ControlAmount";
			this.ControlAmount.Size = new System.Drawing.Size(288, 21);
			this.ControlAmount.TabIndex = 0;
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ControlAmount.ComboBoxValueChanged += new System.EventHandler(this.ControlAmount_SelectedIndexChanged);
			this.ControlAmount.Validating += new System.ComponentModel.CancelEventHandler(this.ControlAmount_Validating);
			// 
			// ControlAmplitude
			// 
			this.ControlAmplitude.Location = new System.Drawing.Point(144, 72);
			this.ControlAmplitude.Name = "ControlAmplitude";
			this.ControlAmplitude.Size = new System.Drawing.Size(288, 21);
			this.ControlAmplitude.TabIndex = 1;
			this.ControlAmplitude.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ControlAmplitude.Load += new System.EventHandler(this.ControlAmplitude_Load);
			// 
			// ControlFrequency
			// 
			this.ControlFrequency.Location = new System.Drawing.Point(144, 104);
			this.ControlFrequency.Name = "ControlFrequency";
			this.ControlFrequency.Size = new System.Drawing.Size(288, 21);
			this.ControlFrequency.TabIndex = 2;
			this.ControlFrequency.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// ControlLaterality
			// 
			this.ControlLaterality.Location = new System.Drawing.Point(144, 136);
			this.ControlLaterality.Name = "ControlLaterality";
			this.ControlLaterality.Size = new System.Drawing.Size(288, 21);
			this.ControlLaterality.TabIndex = 3;
			this.ControlLaterality.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// ControlLocation
			// 
			this.ControlLocation.Location = new System.Drawing.Point(144, 168);
			this.ControlLocation.Name = "ControlLocation";
			this.ControlLocation.Size = new System.Drawing.Size(288, 21);
			this.ControlLocation.TabIndex = 4;
			this.ControlLocation.ComboBoxValueChanged += new System.EventHandler(this.ControlCombo_Changed);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormAlpha
			// 
			this.Controls.Add(this.ControlLocation);
			this.Controls.Add(this.ControlLaterality);
			this.Controls.Add(this.ControlFrequency);
			this.Controls.Add(this.ControlAmplitude);
			this.Controls.Add(this.ControlAmount);
			this.Controls.Add(this.Label6);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.LabelAlpha);
			this.Name = "FormAlpha";
			this.Size = new System.Drawing.Size(469, 497);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormAlpha_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Focus starts on Amount, and the fields are shown or hidden for its current value; the
		/// method always returns false.
		/// </summary>
		public bool OnShow()
		{
			this.ActiveControl = ControlAmount;
			this.SetupFields(true);
			return false;
		}

		/// <summary>
		/// Focus goes to the enclosing ControlTaskParamCombo when the sender is a TaskParamsComboBox inside one, so
		/// KeyDownImpl sees the wrapper's name.
		/// </summary>
		public void OnChangeControl(System.Windows.Forms.Control sender)
		{
			TaskParamsComboBox dbComboBox = sender as TaskParamsComboBox;
			if (dbComboBox != null)
			{
				ControlTaskParamCombo controlCombo = dbComboBox.Parent as ControlTaskParamCombo;
				if (controlCombo != null)
					this.ActiveControl = controlCombo;
				else
					this.ActiveControl = dbComboBox;
			}
			else
				this.ActiveControl = sender;
		}

		public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only a bare Enter moves focus; Enter with Shift, Ctrl or Alt is ignored.
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				// ActiveControl is the ControlTaskParamCombo wrapper, not its inner TaskParamsComboBox, because
				// OnChangeControl maps the inner box to its parent; the case labels therefore
				// match the wrapper names.
				switch (this.ActiveControl.Name)
				{
					case "ControlAmount":
						// When Amount hides the other fields, Enter on Amount ends the form
						// instead of selecting a hidden combo.
						if (this.ControlAmplitude.Visible)
							this.ControlAmplitude.TPComboBox.Select();
						else if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						break;
					case "ControlAmplitude":
						this.ControlFrequency.TPComboBox.Select();
						break;
					case "ControlFrequency":
						this.ControlLaterality.TPComboBox.Select();
						break;
					case "ControlLaterality":
						this.ControlLocation.TPComboBox.Select();
						break;
					// This is the last field, so Enter hands control back to the editor; an active
					// control with any other name does nothing.
					case "ControlLocation":
						if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						break;
				}
			}
		}


		#region My Members
		public void SetupFields(bool isShowing)
		{
			// Fields stay visible unless the trimmed Amount value is exactly "no"; the match is
			// case-sensitive, so "No" or "NO" leaves them shown. EditorAlpha resets the other
			// values to their defaults while Amount is "no".
			bool visible = this.ControlAmount.TaskParam.ToString().Trim() != "no";

			this.ControlAmplitude.Visible = visible;
			this.ControlFrequency.Visible = visible;
			this.ControlLaterality.Visible = visible;
			this.ControlLocation.Visible = visible;
			// Select(0, 0) leaves a zero-length selection at the start, so no combo text stays
			// highlighted after it is shown again.
			this.ControlAmplitude.TPComboBox.Select(0, 0);
			this.ControlFrequency.TPComboBox.Select(0, 0);
			this.ControlLaterality.TPComboBox.Select(0, 0);
			this.ControlLocation.TPComboBox.Select(0, 0);
		}

		/// <summary>
		/// Amount's value-changed event runs ControlCombo_Changed first, because it was subscribed
		/// first, so the editor has the new value before visibility is updated here.
		/// </summary>
		private void ControlAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetupFields(false);
		}

		/// <summary>
		/// Leaving Amount applies the visibility again, in case the value was typed rather than
		/// picked.
		/// </summary>
		private void ControlAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetupFields(true);
		}

		/// <summary>
		/// A changed value of any combo is passed to the parent editor, which keeps it for undo.
		/// </summary>
		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			// Without an editor, changes stay on the form only.
			if (m_ParentDoc != null)
			{
				m_ParentDoc.AddParamsFromFormIfDifferent((Control)sender);
			}
		}

		private void ControlAmplitude_Load(object sender, System.EventArgs e)
		{
			ControlTaskParamCombo controlCombo = sender as ControlTaskParamCombo;
			if (controlCombo == null)
				return;

			// Clears the text highlight that Amplitude's combo may show when it first loads.
			controlCombo.TPComboBox.SelectionLength = 0;
		}

		private void FormAlpha_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The editor refreshes the combos and repaints after an undo or a load, so the fields
			// follow Amount however its value was set.
			SetupFields(true);
		}
		#endregion
	}
}
