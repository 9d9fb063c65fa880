/*
 * A user control that edits five spike parameters (Amount, Character, Amplitude, Laterality and
 * Location) through ControlTaskParamCombo controls. The constructor links each combo to the
 * matching parameter of the EditorSpikes it is given. When any combo's value changes, the parent
 * editor receives that control through AddParamsFromFormIfDifferent. Visibility is then
 * recomputed, and the same happens on OnShow and on every Paint. The four controls after Amount
 * show only while Amount's parameter reads something other than "none".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Summary description for FormSpikes.
	/// </summary>
	public class FormSpikes : System.Windows.Forms.UserControl, IEditorsForm
	{
		private TaskEditorImpl m_ParentEditor;

		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.Label LabelSpikes;
		public EEGReportControl.Tasks.ControlTaskParamCombo ControlAmount;
		public EEGReportControl.Tasks.ControlTaskParamCombo ControlCharacter;
		public EEGReportControl.Tasks.ControlTaskParamCombo ControlAmplitude;
		public EEGReportControl.Tasks.ControlTaskParamCombo ControlLaterality;
		public EEGReportControl.Tasks.ControlTaskParamCombo ControlLocation;
		private System.ComponentModel.IContainer components;

		public FormSpikes(EditorSpikes editorSpikes)
		{
			InitializeComponent();
			m_ParentEditor = editorSpikes;

			// InitializeComponent must run first because it creates the Control fields used here.
			// Only the Location link passes "Location" as its last argument; the other four pass
			// "".
			this.ControlAmount.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpikes.Params.GetParam("Amount"), "frmSpikes", "cboSpikesAmount", "Spikes", "Amount", "");
			this.ControlCharacter.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpikes.Params.GetParam("Character"), "frmSpikes", "cboSpikesCharacter", "Spikes", "Character", "");
			this.ControlAmplitude.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpikes.Params.GetParam("Amplitude"), "frmSpikes", "cboSpikesAmplitude", "Spikes", "Amplitude", "");
			this.ControlLaterality.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpikes.Params.GetParam("Laterality"), "frmSpikes", "cboSpikesLaterality", "Spikes", "Laterality", "");
			this.ControlLocation.TPComboBox.LinkToEditorForm(m_ParentEditor, editorSpikes.Params.GetParam("Location"), "frmSpikes", "cboSpikesLocation", "Spikes", "Location", "Location");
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
		/// 
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSpikes));
			this.label5 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.LabelSpikes = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ControlAmount = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlCharacter = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlAmplitude = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLaterality = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.ControlLocation = new EEGReportControl.Tasks.ControlTaskParamCombo();
			this.SuspendLayout();
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "Spikes Laterality:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 104);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(128, 16);
			this.Label3.TabIndex = 8;
			this.Label3.Text = "Spikes Amplitude:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 72);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(128, 16);
			this.Label4.TabIndex = 9;
			this.Label4.Text = "Spikes Character:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 168);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(128, 16);
			this.Label2.TabIndex = 6;
			this.Label2.Text = "Spikes Location:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(128, 16);
			this.Label1.TabIndex = 10;
			this.Label1.Text = "Spikes Amount:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelSpikes
			// 
			this.LabelSpikes.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(153)), ((System.Byte)(255)));
			this.LabelSpikes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelSpikes.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelSpikes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelSpikes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelSpikes.Location = new System.Drawing.Point(0, 0);
			this.LabelSpikes.Name = "LabelSpikes";
			this.LabelSpikes.Size = new System.Drawing.Size(469, 24);
			this.LabelSpikes.TabIndex = 11;
			this.LabelSpikes.Text = "Spikes of Type 1:";
			this.LabelSpikes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ControlAmount
			// 
			this.ControlAmount.Location = new System.Drawing.Point(144, 40);
			this.ControlAmount.Name = "ControlAmount";
			this.ControlAmount.Size = new System.Drawing.Size(280, 21);
			this.ControlAmount.TabIndex = 17;
			this.ControlAmount.ComboBoxValueChanged +=new System.EventHandler(Control_ComboBoxValueChanged);
			// 
			// ControlCharacter
			// 
			this.ControlCharacter.Location = new System.Drawing.Point(144, 72);
			this.ControlCharacter.Name = "ControlCharacter";
			this.ControlCharacter.Size = new System.Drawing.Size(280, 21);
			this.ControlCharacter.TabIndex = 18;
			this.ControlCharacter.ComboBoxValueChanged +=new System.EventHandler(Control_ComboBoxValueChanged);
			// 
			// ControlAmplitude
			// 
			this.ControlAmplitude.Location = new System.Drawing.Point(144, 104);
			this.ControlAmplitude.Name = "ControlAmplitude";
			this.ControlAmplitude.Size = new System.Drawing.Size(280, 21);
			this.ControlAmplitude.TabIndex = 19;
			this.ControlAmplitude.ComboBoxValueChanged +=new System.EventHandler(Control_ComboBoxValueChanged);
			// 
			// ControlLaterality
			// 
			this.ControlLaterality.Location = new System.Drawing.Point(144, 136);
			this.ControlLaterality.Name = "ControlLaterality";
			this.ControlLaterality.Size = new System.Drawing.Size(280, 21);
			this.ControlLaterality.TabIndex = 20;
			this.ControlLaterality.ComboBoxValueChanged +=new System.EventHandler(Control_ComboBoxValueChanged);
			// 
			// ControlLocation
			// 
			this.ControlLocation.Location = new System.Drawing.Point(144, 168);
			this.ControlLocation.Name = "ControlLocation";
			this.ControlLocation.Size = new System.Drawing.Size(280, 21);
			this.ControlLocation.TabIndex = 21;
			this.ControlLocation.ComboBoxValueChanged +=new System.EventHandler(Control_ComboBoxValueChanged);
			// 
			// FormSpikes
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ControlLocation,
																		  this.ControlLaterality,
																		  this.ControlAmplitude,
																		  this.ControlCharacter,
																		  this.ControlAmount,
																		  this.LabelSpikes,
																		  this.label5,
																		  this.Label3,
																		  this.Label4,
																		  this.Label2,
																		  this.Label1});
			this.Name = "FormSpikes";
			this.Size = new System.Drawing.Size(469, 497);
			this.Paint +=new PaintEventHandler(FormSpikes_Paint);
			this.ResumeLayout(false);

		}
		#endregion

        ///////////////////////////////////////////////////////////////////////
        // IEditorsForm implementation

        public bool OnShow()
        {
            // Focus starts on Amount, the control that decides whether the others are visible.
            this.ActiveControl = this.ControlAmount;
            UpdateControlsVisibility();
            return false;
        }

        public void OnChangeControl(Control sender)
        {
        }
        ///////////////////////////////////////////////////////////////////////

        public void KeyDownImpl(object sender, KeyEventArgs e)
        {
            //// Correct Return behavior.
            if ((e.KeyCode == Keys.Return) &&
                (e.Modifiers == 0))
            {
                // With wrap set to false, SelectNextControl returns false when no later tab stop
                // exists. In that case the parent editor is told that the last control was left
                // instead of focus cycling back to the top.
                if (!this.SelectNextControl(this.ActiveControl, true, true, true, false))
                {
                    if (m_ParentEditor != null)
                        m_ParentEditor.LastControlLeave();
                }
                else
                    RemoveSelectionFromCombo();
            }
        }

        private void UpdateControlsVisibility()
        {
            // If Amount's parameter text is "none", the Character, Amplitude, Laterality and
            // Location combos are hidden.
            bool visible = this.ControlAmount.TaskParam.ToString() != "none";
            ControlCharacter.Visible = visible;
            ControlAmplitude.Visible = visible;
            ControlLaterality.Visible = visible;
            ControlLocation.Visible = visible;

            RemoveSelectionFromCombo();
        }

        private void RemoveSelectionFromCombo()
        {
            // Select(0, 0) puts the caret at the start with zero length, clearing any highlighted
            // text. The Amount combo is not included.
            this.ControlCharacter.TPComboBox.Select(0, 0);
            this.ControlAmplitude.TPComboBox.Select(0, 0);
            this.ControlLaterality.TPComboBox.Select(0, 0);
            this.ControlLocation.TPComboBox.Select(0, 0);
        }

        private void Control_ComboBoxValueChanged(object sender, System.EventArgs e)
        {
            // The changed ControlTaskParamCombo is passed on so that the parent editor can compare
            // its value with the stored parameters.
            if (m_ParentEditor != null)
                m_ParentEditor.AddParamsFromFormIfDifferent((Control)sender);

            UpdateControlsVisibility();
        }

        private void FormSpikes_Paint(object sender, PaintEventArgs e)
        {
            // Visibility is recomputed on each repaint as well as on value changes.
            UpdateControlsVisibility();
        }
	}
}
