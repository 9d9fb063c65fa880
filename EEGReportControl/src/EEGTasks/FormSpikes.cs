/*
 * A WinForms user control edits the spikes part of a report through five database-backed combos
 * (amount, character, amplitude, laterality, location) and a strip of task buttons. The host calls
 * Initialize to attach the parent editor before OnShow and SetupButtons, because SetupButtons
 * reads m_ParentDoc.Sample directly. Edits and focus loss in any combo go to the parent editor's
 * Compare, keyed by the control's Name. The amount value decides whether the other four combos are
 * shown, and changing it to "none" can prompt a reset to defaults. Navigation buttons forward to
 * the report control's TasksArray, and each combo's minus button opens a delete-items dialog that
 * can trigger a reload of combo items.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;
using EEGControls;
using EEGReportControl;

namespace EEGTasks
{
	/// <summary>
	/// Summary description for FormSpikes.
	/// </summary>
	public class FormSpikes : UserControl, IEditorsForm, ITaskForm
	{
		private ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		public Label LabelSpikes;
		public ControlCombo ComboBoxAmount;
		public ControlCombo ComboBoxCharacter;
		public ControlCombo ComboBoxAmplitude;
		public ControlCombo ComboBoxLaterality;
		public ControlCombo ComboBoxLocation;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set only by Initialize and null until then; most handlers check for null before using
		/// it.
		/// </summary>
		private EditorImpl m_ParentDoc = null;

		public FormSpikes()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// set controls
			ComboBoxAmount.DBCombo.AppendToTable = true;
			// Each combo is keyed by ComboName under FormName "frmSpikes"; these strings must
			// match GetComboByCboName and the form-name filter in ComboBox_ComboItemsChanged, or
			// item reloads will not find the combo.
			ComboBoxAmount.DBCombo.Caption = "Spikes Amount";
			ComboBoxAmount.DBCombo.ComboItems = null;
			ComboBoxAmount.DBCombo.ComboName = "cboSpikesAmount";
			ComboBoxAmount.DBCombo.EditorForm = null;
			ComboBoxAmount.DBCombo.FormName = "frmSpikes";

			ComboBoxAmplitude.DBCombo.AppendToTable = true;
			ComboBoxAmplitude.DBCombo.Caption = "Spikes Amplitude";
			ComboBoxAmplitude.DBCombo.ComboItems = null;
			ComboBoxAmplitude.DBCombo.ComboName = "cboSpikesAmplitude";
			ComboBoxAmplitude.DBCombo.EditorForm = null;
			ComboBoxAmplitude.DBCombo.FormName = "frmSpikes";

			ComboBoxCharacter.DBCombo.AppendToTable = true;
			ComboBoxCharacter.DBCombo.Caption = "Spikes Character";
			ComboBoxCharacter.DBCombo.ComboItems = null;
			ComboBoxCharacter.DBCombo.ComboName = "cboSpikesCharacter";
			ComboBoxCharacter.DBCombo.EditorForm = null;
			ComboBoxCharacter.DBCombo.FormName = "frmSpikes";

			ComboBoxLaterality.DBCombo.AppendToTable = true;
			ComboBoxLaterality.DBCombo.Caption = "Spikes Laterality";
			ComboBoxLaterality.DBCombo.ComboItems = null;
			ComboBoxLaterality.DBCombo.ComboName = "cboSpikesLaterality";
			ComboBoxLaterality.DBCombo.EditorForm = null;
			ComboBoxLaterality.DBCombo.FormName = "frmSpikes";

			ComboBoxLocation.DBCombo.AppendToTable = true;
			ComboBoxLocation.DBCombo.Caption = "Spikes Location";
			ComboBoxLocation.DBCombo.ComboItems = null;
			ComboBoxLocation.DBCombo.ComboName = "cboSpikesLocation";
			ComboBoxLocation.DBCombo.EditorForm = null;
			ComboBoxLocation.DBCombo.FormName = "frmSpikes";
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSpikes));
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.label5 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.LabelSpikes = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ComboBoxAmount = new EEGControls.ControlCombo();
			this.ComboBoxCharacter = new EEGControls.ControlCombo();
			this.ComboBoxAmplitude = new EEGControls.ControlCombo();
			this.ComboBoxLaterality = new EEGControls.ControlCombo();
			this.ComboBoxLocation = new EEGControls.ControlCombo();
			this.SuspendLayout();
			// 
			// m_TaskButtons
			// 
			this.m_TaskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TaskButtons.DoneEnabled = true;
			this.m_TaskButtons.Location = new System.Drawing.Point(0, 457);
			this.m_TaskButtons.Name = "m_TaskButtons";
			this.m_TaskButtons.EegReportControl = null;
			this.m_TaskButtons.Size = new System.Drawing.Size(469, 40);
			this.m_TaskButtons.TabIndex = 5;
			this.m_TaskButtons.UndoEnabled = true;
			this.m_TaskButtons.PrevClicked += new System.EventHandler(this.m_TaskButtons_PrevClicked);
			this.m_TaskButtons.UndoClicked += new System.EventHandler(this.m_TaskButtons_UndoClicked);
			this.m_TaskButtons.NextClicked += new System.EventHandler(this.m_TaskButtons_NextClicked);
			this.m_TaskButtons.DoneClicked += new System.EventHandler(this.m_TaskButtons_DoneClicked);
			this.m_TaskButtons.MoreClicked += new System.EventHandler(this.m_TaskButtons_MoreClicked);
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
			// ComboBoxAmount
			// 
			this.ComboBoxAmount.Location = new System.Drawing.Point(144, 40);
			this.ComboBoxAmount.Name = "ComboBoxAmount";
			this.ComboBoxAmount.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxAmount.TabIndex = 12;
			this.ComboBoxAmount.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmount.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmount.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			this.ComboBoxAmount.ComboSelectedIndexChanged += new System.EventHandler(this.ComboBoxAmount_SelectedIndexChanged);
			this.ComboBoxAmount.ComboValidating += new System.ComponentModel.CancelEventHandler(this.ComboBoxAmount_Validating);
			// 
			// ComboBoxCharacter
			// 
			this.ComboBoxCharacter.Location = new System.Drawing.Point(144, 72);
			this.ComboBoxCharacter.Name = "ComboBoxCharacter";
			this.ComboBoxCharacter.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxCharacter.TabIndex = 13;
			this.ComboBoxCharacter.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxCharacter.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxCharacter.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxCharacter.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxCharacter.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxAmplitude
			// 
			this.ComboBoxAmplitude.Location = new System.Drawing.Point(144, 104);
			this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
			this.ComboBoxAmplitude.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxAmplitude.TabIndex = 14;
			this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLaterality
			// 
			this.ComboBoxLaterality.Location = new System.Drawing.Point(144, 136);
			this.ComboBoxLaterality.Name = "ComboBoxLaterality";
			this.ComboBoxLaterality.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLaterality.TabIndex = 15;
			this.ComboBoxLaterality.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLaterality.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLaterality.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLocation
			// 
			this.ComboBoxLocation.Location = new System.Drawing.Point(144, 168);
			this.ComboBoxLocation.Name = "ComboBoxLocation";
			this.ComboBoxLocation.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLocation.TabIndex = 16;
			this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// FormSpikes
			//
			this.Controls.Add(this.ComboBoxLocation);
			this.Controls.Add(this.ComboBoxLaterality);
			this.Controls.Add(this.ComboBoxAmplitude);
			this.Controls.Add(this.ComboBoxCharacter);
			this.Controls.Add(this.ComboBoxAmount);
			this.Controls.Add(this.LabelSpikes);
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormSpikes";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);

		}
		#endregion

		#region IEditorsForm Members

		public bool OnShow()
		{
			// SetupFields is passed true so opening the form only sets visibility and never shows
			// the reset prompt.
			ActiveControl = ComboBoxAmount;
			SetupFields(true);
			return false;
		}

        public void OnChangeControl(Control sender)
        {
            ActiveControl = sender;
        }

		public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			
			// Enter with no modifier moves focus down the combos in screen order; Enter on other
			// controls, or with Shift or Ctrl held, does nothing here.
			if((e.KeyCode == System.Windows.Forms.Keys.Enter) && (e.Modifiers == System.Windows.Forms.Keys.None))
			{
				switch(ActiveControl.Name)
				{
					case "ComboBoxAmount":
						// When amount is "none" the other combos are hidden, so Enter on amount
						// leaves the form through LastControlLeave instead.
						if (ComboBoxCharacter.Visible)
						{
							ComboBoxCharacter.Select();
						}
						else if (m_ParentDoc != null)
						{
							m_ParentDoc.LastControlLeave();
						}
						break;

					case "ComboBoxCharacter":
						ComboBoxAmplitude.Select();
						break;

					case "ComboBoxAmplitude":
						ComboBoxLaterality.Select();
						break;

					case "ComboBoxLaterality":
						ComboBoxLocation.Select();
						break;

					case "ComboBoxLocation":
						if (m_ParentDoc != null)
						{
							m_ParentDoc.LastControlLeave();
						}
						break;
				}
			}
		}


		public EEGControls.ControlTaskButtons TaskButtons
		{
			get
			{
				return m_TaskButtons;
			}
		}

		public EEGServices.EditorImpl ParentDoc
		{
			get
			{
				return m_ParentDoc;
			}
		}

		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			// prepare buttons
			ControlTaskButtons taskButtons = m_TaskButtons as ControlTaskButtons;
			taskButtons.EegReportControl = eegReportControl;

			// Only a Sample value of 3 hides the More button; Undo and Done are disabled in every
			// case.
			if (m_ParentDoc.Sample == 3)
			{
				// Hide "More" button
				Button btnMore = taskButtons[TTaskButtons.More];
				btnMore.Visible = false;
			}

			// Disable Undo
			Button btn = taskButtons[TTaskButtons.Undo];
			btn.Enabled = false;

			// Disable Done
			Button btnDone = taskButtons[TTaskButtons.Done];
			btnDone.Enabled = false;

			taskButtons.Adjust();
		}

		/// <summary>
		/// Turns a ComboName back into its DBComboBox and returns null for any other name;
		/// ComboBox_ComboItemsChanged uses the result without a check, so a new combo needs an
		/// entry here.
		/// </summary>
		public EEGControls.DBComboBox GetComboByCboName(string cboName)
		{
			// 'Spikes Amount'
			if (cboName == "cboSpikesAmount")
			{
				return ComboBoxAmount.DBCombo;
			}

			// 'Spikes Amplitude'
			if (cboName == "cboSpikesAmplitude")
			{
				return ComboBoxAmplitude.DBCombo;
			}

			// 'Spikes Character'
			if (cboName == "cboSpikesCharacter")
			{
				return ComboBoxCharacter.DBCombo;
			}

			// 'Spikes Laterality'
			if (cboName == "cboSpikesLaterality")
			{
				return ComboBoxLaterality.DBCombo;
			}

			// 'Spikes Location'
			if (cboName == "cboSpikesLocation")
			{
				return ComboBoxLocation.DBCombo;
			}

			// Not found
			return null;
		}

		#endregion

		#region ITaskForm Members

		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}

		/// <summary>
		/// The comparison is exact after trimming: "  none " hides the four combos, while "None" or
		/// an empty amount shows them.
		/// </summary>
		public void SetupFields(bool isShowing)
		{
			// Only show extra controls when they are needed.
			bool showExtraControls = (ComboBoxAmount.DBCombo.Text.Trim() != "none");

			if (!showExtraControls && (m_ParentDoc != null))
			{
				// Casting with as means the parent must be an EditorSpikes for the prompt path to
				// work.
				EditorSpikes editor = m_ParentDoc as EditorSpikes;

				// If it's hiding and we're not showing
				if (!editor.IsLoading && !isShowing)
				{
					// The prompt appears only when the editor is not loading and isShowing is
					// false, which among this file's callers happens only on an amount selection
					// change.
					string msg = "Amount value is being changed to 'none'.\n\nPress 'Yes' if you want to reset other values to defaults.";
					DialogResult dlgResult = MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dlgResult == DialogResult.Yes)
					{
						editor.ResetToDefaults();
					}
				}
			}

			// The four combos share one visibility flag, so they are always shown or hidden
			// together.
			ComboBoxCharacter.Visible = showExtraControls;
			ComboBoxAmplitude.Visible = showExtraControls;
			ComboBoxLaterality.Visible = showExtraControls;
			ComboBoxLocation.Visible = showExtraControls;

			// The caret is reset to the start with nothing selected in all four combos, whether or
			// not they are visible.
			ComboBoxCharacter.DBCombo.Select(0, 0);
			ComboBoxAmplitude.DBCombo.Select(0, 0);
			ComboBoxLaterality.DBCombo.Select(0, 0);
			ComboBoxLocation.DBCombo.Select(0, 0);				
		}

		#endregion


		private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Passing false lets SetupFields ask about resetting when the amount becomes "none".
			SetupFields(false);
		}

		private void ComboBoxAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Passing true refreshes visibility on validation without repeating the reset prompt.
			SetupFields(true);
		}


		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
			// These handlers rely on EegReportControl having been set by SetupButtons.
			m_TaskButtons.EegReportControl.TasksArray.Done();
		}

		private void m_TaskButtons_NextClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Next();
		}

		private void m_TaskButtons_PrevClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Prev();
		}

		private void m_TaskButtons_UndoClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Undo();
		}

		private void m_TaskButtons_MoreClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.More();
		}

		private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
		{
			// Item-change events for combos of other forms are ignored.
			if (frmName != "frmSpikes")
			{
				return;
			}

			EEGReportControl.EegReporter reporter = m_TaskButtons.EegReportControl.EegReporter;
			// The reporter loads the items first, so its Combos property is current before it is
			// given to the combo and LoadItems selects strValue.
			reporter.LoadComboItems(frmName, cboName);
			DBComboBox dbCombo = GetComboByCboName(cboName);
			dbCombo.ComboItems = reporter.Combos;
			dbCombo.LoadItems(frmName, cboName, strValue);
		}


		private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo taskControl = sender as ControlCombo;
				if (taskControl == null)
				{
					return;
				}

				// Compare receives the designer Name, for example "ComboBoxAmount".
				m_ParentDoc.Compare(taskControl.Name);
			}
		}

		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo taskControl = sender as ControlCombo;
				if (taskControl == null)
				{
					return;
				}

				// Both text changes and committed selections run the same comparison as focus
				// loss.
				m_ParentDoc.Compare(taskControl.Name);
			}		
		}

		private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
		{
			// The sender is the minus Button inside a ControlCombo, so its Parent gives the combo;
			// if any link is missing the click is ignored.
			System.Windows.Forms.Button btn = sender as Button;
			if (btn == null)
			{
				return;
			}

			EEGControls.ControlCombo taskControl = btn.Parent as EEGControls.ControlCombo;
			if (taskControl == null)
			{
				return;
			}

			EEGControls.DBComboBox dbCombo = taskControl.DBCombo;
			if (dbCombo == null)
			{
				return;
			}

			//Launch edit/delete dialog
			EEGControls.FormAddComboItem formDialog = dbCombo.AddComboItem;
			if (formDialog == null)
			{
				return;
			}
			// The dialog is opened in delete mode and pre-filled with this combo's form, combo
			// name and current text.
			formDialog.DialogMode = FormAddComboItem.DialogModeEnum.DeleteItems;

			formDialog.FormName = dbCombo.FormName;
			formDialog.ComboName = dbCombo.ComboName;
			formDialog.ItemName = dbCombo.Text;

			DialogResult result = formDialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				// Only on OK is the dialog's item name written back into the combo.
				dbCombo.Text = formDialog.ItemName;
				// Location items are flagged for reload through the task array, separately from
				// the reload of the combo that was edited.
				if(formDialog.LocationComboItemsUpdated)
				{
					//Handle Location combo specially
					SetReloadLocationCombo();
				}

				if (formDialog.ComboItemsUpdated)
				{
					// Some combos were updated.  We need to retrieve these combo's new 
					// contents and update their timestamps

					ComboBox_ComboItemsChanged(dbCombo.FormName, dbCombo.ComboName, formDialog.ItemName);
				}
			}
		}

        /// <summary>
        /// Walks parent editor, report control and task array in turn, stopping silently at the
        /// first null or at a parent that is not a TaskEditorImpl.
        /// </summary>
        private void SetReloadLocationCombo()
        {
            if (m_ParentDoc == null)
            {
                return;
            }
            TaskEditorImpl parentTaskEditor = m_ParentDoc as TaskEditorImpl;
            if (parentTaskEditor == null)
            {
                return;
            }
            if (parentTaskEditor.EegReportControl != null)
            {
                TasksArray taskArray = parentTaskEditor.EegReportControl.TasksArray;
                if (taskArray != null)
                {
                    taskArray.SetReloadLocationCombo(parentTaskEditor);
                }
            }
        }
	}
}
