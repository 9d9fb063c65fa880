/*
 * A panel of four parameter combos for spectrum findings. The constructor binds each combo to a
 * param of the spectrum editor and to its pick-list keys. A value change in any combo is reported
 * to the parent editor with the control that changed. OnShow focuses the first combo and clears
 * text selection. Enter steps through the combos and, past the last one, hands control back to the
 * editor through LastControlLeave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Panel for the spectrum findings: beta, theta, delta and special slow forms, each a
	/// parameter combo linked to the params of EditorSpectrum.
	/// </summary>
	public class FormSpectrum : System.Windows.Forms.UserControl, IEditorsForm
	{
		private TaskEditorImpl m_ParentEditor;

		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.Label LabelSpectrum;
		public ControlTaskParamCombo ControlBeta;
		public ControlTaskParamCombo ControlTheta;
		public ControlTaskParamCombo ControlDelta;
		public ControlTaskParamCombo ControlSpecialSlow;
		private System.ComponentModel.IContainer components;

		public FormSpectrum(EditorSpectrum editorSpectrum)
		{
			InitializeComponent();
			// The editor is stored before the combos are linked, because each link call receives
			// it.
			m_ParentEditor = editorSpectrum;

			// The form and combo names key the pick-list rows of tblCombo ("frmSpectrum",
			// "cboSpectrum" + param name).
			this.ControlBeta.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpectrum.Params.GetParam("Beta"), "frmSpectrum", "cboSpectrumBeta", "Spectrum", "Beta", "");
			this.ControlTheta.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpectrum.Params.GetParam("Theta"), "frmSpectrum", "cboSpectrumTheta", "Spectrum", "Theta", "");
			this.ControlDelta.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpectrum.Params.GetParam("Delta"), "frmSpectrum", "cboSpectrumDelta", "Spectrum", "Delta", "");
			this.ControlSpecialSlow.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpectrum.Params.GetParam("SpecialSlowForms"), "frmSpectrum", "cboSpectrumSpecialSlowForms", "Spectrum", "Special Slow Forms", "");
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSpectrum));
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.LabelSpectrum = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ControlBeta = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlTheta = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlDelta = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlSpecialSlow = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.SuspendLayout();
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(128, 16);
			this.Label1.TabIndex = 5;
			this.Label1.Text = "Beta:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 72);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(128, 16);
			this.Label2.TabIndex = 6;
			this.Label2.Text = "Theta:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 104);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(128, 16);
			this.Label3.TabIndex = 7;
			this.Label3.Text = "Delta:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 136);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(128, 16);
			this.Label4.TabIndex = 8;
			this.Label4.Text = "Special Slow Forms:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelSpectrum
			// 
			this.LabelSpectrum.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.LabelSpectrum.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelSpectrum.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelSpectrum.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelSpectrum.Location = new System.Drawing.Point(0, 0);
			this.LabelSpectrum.Name = "LabelSpectrum";
			this.LabelSpectrum.Size = new System.Drawing.Size(469, 24);
			this.LabelSpectrum.TabIndex = 9;
			this.LabelSpectrum.Text = "Spectrum:";
			this.LabelSpectrum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ControlBeta
			// 
			this.ControlBeta.Location = new System.Drawing.Point(144, 40);
			this.ControlBeta.Name = "ControlBeta";
			this.ControlBeta.Size = new System.Drawing.Size(280, 21);
			this.ControlBeta.TabIndex = 0;
			this.ControlBeta.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlTheta
			// 
			this.ControlTheta.Location = new System.Drawing.Point(144, 72);
			this.ControlTheta.Name = "ControlTheta";
			this.ControlTheta.Size = new System.Drawing.Size(280, 21);
			this.ControlTheta.TabIndex = 1;
			this.ControlTheta.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlDelta
			// 
			this.ControlDelta.Location = new System.Drawing.Point(144, 104);
			this.ControlDelta.Name = "ControlDelta";
			this.ControlDelta.Size = new System.Drawing.Size(280, 21);
			this.ControlDelta.TabIndex = 2;
			this.ControlDelta.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// ControlSpecialSlow
			// 
			this.ControlSpecialSlow.Location = new System.Drawing.Point(144, 136);
			this.ControlSpecialSlow.Name = "ControlSpecialSlow";
			this.ControlSpecialSlow.Size = new System.Drawing.Size(280, 21);
			this.ControlSpecialSlow.TabIndex = 3;
			this.ControlSpecialSlow.ComboBoxValueChanged += new System.EventHandler(this.Control_ComboBoxValueChanged);
			// 
			// FormSpectrum
			// 
			this.Controls.Add(this.ControlSpecialSlow);
			this.Controls.Add(this.ControlDelta);
			this.Controls.Add(this.ControlTheta);
			this.Controls.Add(this.ControlBeta);
			this.Controls.Add(this.LabelSpectrum);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormSpectrum";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);

		}
		#endregion

		///////////////////////////////////////////////////////////////////////
		// IEditorsForm implementation

		public bool OnShow()
		{
			// Focus starts at the first combo each time the panel is shown.
			this.ActiveControl = this.ControlBeta;
			RemoveSelectionFromCombo();
			return false;
		}

		public void OnChangeControl(Control sender)
		{
		}

		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			// Enter moves on like Tab; past the last combo the parent editor moves to the next
			// task.
			if ((e.KeyCode == Keys.Return) && (e.Modifiers == 0))
			{
				// The call steps forward through tab stops, nested controls included, without
				// wrapping. It returns false only when no later control can take focus, which is
				// when the parent editor moves on.
				if (!this.SelectNextControl(this.ActiveControl, true, true, true, false))
				{
					if (m_ParentEditor != null)
						m_ParentEditor.LastControlLeave();
				}
				else
					RemoveSelectionFromCombo();
			}
		}
		///////////////////////////////////////////////////////////////////////

		private void RemoveSelectionFromCombo()
		{
			// Select(0, 0) puts the caret at the start with nothing highlighted, so typing does
			// not replace the whole text.
			this.ControlBeta.TPComboBox.Select(0, 0);
			this.ControlTheta.TPComboBox.Select(0, 0);
			this.ControlDelta.TPComboBox.Select(0, 0);
			this.ControlSpecialSlow.TPComboBox.Select(0, 0);
		}

		/// <summary>
		/// All four combos share this handler. The sender tells the parent editor which combo, and
		/// so which param, changed.
		/// </summary>
		private void Control_ComboBoxValueChanged(object sender, System.EventArgs e)
		{
			if (m_ParentEditor != null)
				m_ParentEditor.AddParamsFromFormIfDifferent((Control)sender);
		}
	}
}
