/*
 * A WinForms user control for entering focal slowing findings through five database-backed combo
 * boxes and a row of task buttons. The host is expected to call Initialize to attach the editor
 * document, then SetupButtons to attach the report control, then OnShow. SetupButtons reads
 * m_ParentDoc without a null check, and the button handlers go through the report control. An
 * amount of "none" hides the other four combos and can offer to reset them. Edits and focus
 * changes in any combo call the document's Compare with that combo's control name, while the task
 * buttons forward to the report control's TasksArray.
 */
namespace EEGTasks
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class FormFocalSlow : UserControl, EEGReportControl.ITaskForm, EEGReportControl.IEditorsForm
	{
		private EEGControls.ControlTaskButtons m_TaskButtons;
		private Label label5;
		private Label Label3;
		private Label Label4;
		private Label Label2;
		private Label Label1;
		public ImageList imageList1;
		public Label LabelFocalSlow;

		public EEGControls.ControlCombo ComboBoxAmount;
		public EEGControls.ControlCombo ComboBoxAmplitude;
		public EEGControls.ControlCombo ComboBoxLaterality;
		public EEGControls.ControlCombo ComboBoxLocation;
		public EEGControls.ControlCombo ComboBoxDuration;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Stays null until Initialize; the combo handlers and SetReloadLocationCombo return early
		/// while it is null.
		/// </summary>
		private EEGServices.EditorImpl m_ParentDoc = null;

		public FormFocalSlow()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Each combo is tagged with the form name "frmFocalSlow" and its own combo name.
			// ComboBox_ComboItemsChanged and GetComboByCboName match on these exact strings, so
			// renaming one here means changing them too.
			ComboBoxAmount.DBCombo.AppendToTable = true;
			ComboBoxAmount.DBCombo.Caption = "Focal Slow Amount";
			ComboBoxAmount.DBCombo.ComboItems = null;
			ComboBoxAmount.DBCombo.ComboName = "cboFocalSlowAmount";
			ComboBoxAmount.DBCombo.EditorForm = null;
			ComboBoxAmount.DBCombo.FormName = "frmFocalSlow";

			ComboBoxAmplitude.DBCombo.AppendToTable = true;
			ComboBoxAmplitude.DBCombo.Caption = "Focal Slow Amplitude";
			ComboBoxAmplitude.DBCombo.ComboItems = null;
			ComboBoxAmplitude.DBCombo.ComboName = "cboFocalSlowAmplitude";
			ComboBoxAmplitude.DBCombo.EditorForm = null;
			ComboBoxAmplitude.DBCombo.FormName = "frmFocalSlow";

			ComboBoxDuration.DBCombo.AppendToTable = true;
			ComboBoxDuration.DBCombo.Caption = "Focal Slow Duration";
			ComboBoxDuration.DBCombo.ComboItems = null;
			ComboBoxDuration.DBCombo.ComboName = "cboFocalSlowDuration";
			ComboBoxDuration.DBCombo.EditorForm = null;
			ComboBoxDuration.DBCombo.FormName = "frmFocalSlow";

			ComboBoxLaterality.DBCombo.AppendToTable = true;
			ComboBoxLaterality.DBCombo.Caption = "Focal Slow Laterality";
			ComboBoxLaterality.DBCombo.ComboItems = null;
			ComboBoxLaterality.DBCombo.ComboName = "cboFocalSlowLaterality";
			ComboBoxLaterality.DBCombo.EditorForm = null;
			ComboBoxLaterality.DBCombo.FormName = "frmFocalSlow";

			ComboBoxLocation.DBCombo.AppendToTable = true;
			ComboBoxLocation.DBCombo.Caption = "Focal Slow Location";
			ComboBoxLocation.DBCombo.ComboItems = null;
			ComboBoxLocation.DBCombo.ComboName = "cboFocalSlowLocation";
			ComboBoxLocation.DBCombo.EditorForm = null;
			ComboBoxLocation.DBCombo.FormName = "frmFocalSlow";
		}
	
		/// <summary>
		/// Clean up any resources being used.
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormFocalSlow));
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.label5 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.LabelFocalSlow = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ComboBoxAmount = new EEGControls.ControlCombo();
			this.ComboBoxAmplitude = new EEGControls.ControlCombo();
			this.ComboBoxLaterality = new EEGControls.ControlCombo();
			this.ComboBoxLocation = new EEGControls.ControlCombo();
			this.ComboBoxDuration = new EEGControls.ControlCombo();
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
			this.label5.Size = new System.Drawing.Size(144, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "Focal Slow Location:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 104);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(144, 16);
			this.Label3.TabIndex = 8;
			this.Label3.Text = "Focal Slow Laterality:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Location = new System.Drawing.Point(8, 72);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(144, 16);
			this.Label4.TabIndex = 9;
			this.Label4.Text = "Focal Slow Amplitude:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 168);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(144, 16);
			this.Label2.TabIndex = 6;
			this.Label2.Text = "Focal Slow Duration:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 40);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(144, 16);
			this.Label1.TabIndex = 10;
			this.Label1.Text = "Focal Slow Amount:";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelFocalSlow
			// 
			this.LabelFocalSlow.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(153)), ((System.Byte)(255)));
			this.LabelFocalSlow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelFocalSlow.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelFocalSlow.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelFocalSlow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelFocalSlow.Location = new System.Drawing.Point(0, 0);
			this.LabelFocalSlow.Name = "LabelFocalSlow";
			this.LabelFocalSlow.Size = new System.Drawing.Size(469, 24);
			this.LabelFocalSlow.TabIndex = 11;
			this.LabelFocalSlow.Text = "Focal Slow 1:";
			this.LabelFocalSlow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ComboBoxAmount
			// 
			this.ComboBoxAmount.Location = new System.Drawing.Point(160, 40);
			this.ComboBoxAmount.Name = "ComboBoxAmount";
			this.ComboBoxAmount.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxAmount.TabIndex = 12;
			this.ComboBoxAmount.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmount.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboFocusLeave += new EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmount.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(ComboBox_ComboItemsChanged);
			this.ComboBoxAmount.ComboSelectedIndexChanged += new System.EventHandler(this.ComboBoxAmount_SelectedIndexChanged);
			this.ComboBoxAmount.ComboValidating += new System.ComponentModel.CancelEventHandler(this.ComboBoxAmount_Validating);
			// 
			// ComboBoxAmplitude
			// 
			this.ComboBoxAmplitude.Location = new System.Drawing.Point(160, 72);
			this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
			this.ComboBoxAmplitude.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxAmplitude.TabIndex = 13;
			this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboFocusLeave += new EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLaterality
			// 
			this.ComboBoxLaterality.Location = new System.Drawing.Point(160, 104);
			this.ComboBoxLaterality.Name = "ComboBoxLaterality";
			this.ComboBoxLaterality.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLaterality.TabIndex = 14;
			this.ComboBoxLaterality.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLaterality.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboFocusLeave += new EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLaterality.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLocation
			// 
			this.ComboBoxLocation.Location = new System.Drawing.Point(160, 136);
			this.ComboBoxLocation.Name = "ComboBoxLocation";
			this.ComboBoxLocation.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLocation.TabIndex = 15;
			this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboFocusLeave += new EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(ComboBox_ComboItemsChanged);
			// 
			// ComboBoxDuration
			// 
			this.ComboBoxDuration.Location = new System.Drawing.Point(160, 168);
			this.ComboBoxDuration.Name = "ComboBoxDuration";
			this.ComboBoxDuration.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxDuration.TabIndex = 16;
			this.ComboBoxDuration.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxDuration.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxDuration.ComboFocusLeave += new EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxDuration.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxDuration.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(ComboBox_ComboItemsChanged);
			this.Controls.Add(this.ComboBoxDuration);
			this.Controls.Add(this.ComboBoxLocation);
			this.Controls.Add(this.ComboBoxLaterality);
			this.Controls.Add(this.ComboBoxAmplitude);
			this.Controls.Add(this.ComboBoxAmount);
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.LabelFocalSlow);
			this.Name = "FormFocalSlow";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);

		}
		#endregion

		public bool OnShow()
		{
			// Amount gets focus first. SetupFields(true) sets visibility from the loaded amount
			// without the reset prompt, and the method returns false in every case.
			ActiveControl = ComboBoxAmount;
			SetupFields(true);
			return false;
		}

		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
		}

		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			// Plain Enter moves focus down the combos in screen order; Enter with Shift, Ctrl or
			// Alt is ignored. The switch compares the designer names, so renaming a control
			// silently breaks this chain.
			if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
			{
				switch (ActiveControl.Name)
				{
					case "ComboBoxAmount":
						// Only Amount checks visibility, because the other four are hidden
						// together when the amount is "none"; Enter then ends editing instead of
						// moving into a hidden combo.
						if (ComboBoxAmplitude.Visible)
							ComboBoxAmplitude.Select();
						else
						{
							if (m_ParentDoc != null)
								m_ParentDoc.LastControlLeave();
						}
						break;

					case "ComboBoxAmplitude":
						ComboBoxLaterality.Select();
						break;

					case "ComboBoxLaterality":
						ComboBoxLocation.Select();
						break;
					case "ComboBoxLocation":
						ComboBoxDuration.Select();
						break;

					case "ComboBoxDuration":
						if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						break;
				}
			}
		}

		public EEGControls.ControlTaskButtons TaskButtons
		{ 
			get { return m_TaskButtons; }	
		}

		public EEGServices.EditorImpl ParentDoc
		{
			get { return m_ParentDoc; }
		}

		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			m_TaskButtons.EegReportControl = eegReportControl;
			// With Sample equal to 3 the More button is hidden.
			if (m_ParentDoc.Sample == 3)
			{
				Button btnMore  = m_TaskButtons[EEGReportControl.TTaskButtons.More] as Button;
				btnMore.Visible = false;
			}

			// Undo and Done start disabled, and Adjust is called only after every button state has
			// been set.
			Button btnUndo = m_TaskButtons[EEGReportControl.TTaskButtons.Undo] as Button;
			btnUndo.Enabled = false;

			Button btnDone = m_TaskButtons[EEGReportControl.TTaskButtons.Done] as Button;
			btnDone.Enabled = false;

			m_TaskButtons.Adjust();
		}

		/// <summary>
		/// Returns null for any name other than the five set in the constructor.
		/// </summary>
		public EEGControls.DBComboBox GetComboByCboName(string cboName)
		{
			switch(cboName)
			{
				case "cboFocalSlowAmount": return ComboBoxAmount.DBCombo;
				case "cboFocalSlowAmplitude": return ComboBoxAmplitude.DBCombo;
				case "cboFocalSlowDuration": return ComboBoxDuration.DBCombo;
				case "cboFocalSlowLaterality": return ComboBoxLaterality.DBCombo;
				case "cboFocalSlowLocation": return ComboBoxLocation.DBCombo;
			}

			return null;
		}


		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}

		public void SetupFields(bool isShowing)
		{
			// Comparison is exact after trimming. " none " hides the other fields, but "None"
			// shows them.
			bool show = ComboBoxAmount.DBCombo.Text.Trim() != "none";

			if (!show && m_ParentDoc != null)
			{
				EditorFocalSlow focalSlowDoc = m_ParentDoc as EditorFocalSlow;

				// The prompt appears only for a user change: not while the document is loading,
				// and not when called from OnShow or from Validating, which both pass true.
				// Answering Yes calls ResetToDefaults.
				if (!focalSlowDoc.IsLoading && !isShowing)
				{
					string Msg = "Amount value is being changed to 'none'.";
					Msg += "\n\nPress 'Yes' if you want to reset other values to defaults.";

					DialogResult result = MessageBox.Show(Msg, "EEG Reporter",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
						focalSlowDoc.ResetToDefaults();
				}
			}

			ComboBoxAmplitude.Visible = show;
			ComboBoxLaterality.Visible = show;
			ComboBoxLocation.Visible = show;
			ComboBoxDuration.Visible = show;

            // Puts the caret at the start with no text selected in all four combos, whether or not
            // they are visible.
            ComboBoxDuration.DBCombo.Select(0, 0);
            ComboBoxAmplitude.DBCombo.Select(0, 0);
            ComboBoxLaterality.DBCombo.Select(0, 0);
            ComboBoxLocation.DBCombo.Select(0, 0);
		}

		/// <summary>
		/// Only the Amount combo has this handler and the Validating one. A picked item passes
		/// false so that it can trigger the reset prompt.
		/// </summary>
		private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetupFields(false);
		}

		/// <summary>
		/// Leaving the Amount combo passes true, so it only refreshes visibility and never prompts.
		/// </summary>
		private void ComboBoxAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetupFields(true);
		}

		/// <summary>
		/// The five button handlers depend on SetupButtons having set EegReportControl on
		/// m_TaskButtons.
		/// </summary>
		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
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
			// Events carrying another form name are ignored.
			if (frmName != "frmFocalSlow")
				return;

			// The reporter first reloads the items for this combo name. Its Combos result is then
			// assigned to the matching combo, and LoadItems uses strValue for that combo's entry.
			m_TaskButtons.EegReportControl.EegReporter.LoadComboItems(frmName, cboName);
			EEGControls.DBComboBox DBCombo = GetComboByCboName(cboName);
			DBCombo.ComboItems = m_TaskButtons.EegReportControl.EegReporter.Combos;
			DBCombo.LoadItems(frmName, cboName, strValue);
		}

		private void ControlCombo_ComboFocusLeave(object sender, EventArgs e)
		{
			if (m_ParentDoc == null)
				return;
			EEGControls.ControlCombo ctrl = sender as EEGControls.ControlCombo;
			if (ctrl == null)
				return;
			// Passes the control name, for example "ComboBoxLocation", not the database combo
			// name.
			m_ParentDoc.Compare(ctrl.Name);
		}

		/// <summary>
		/// Text changes and committed selections share this path with focus loss, so Compare runs
		/// on every edit.
		/// </summary>
		private void ControlCombo_Changed(object sender, EventArgs e)
		{
			if (m_ParentDoc == null)
				return;
			EEGControls.ControlCombo ctrl = sender as EEGControls.ControlCombo;
			if (ctrl == null)
				return;
			m_ParentDoc.Compare(ctrl.Name);
		}

		private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
		{
			// The sender is the minus button inside a ControlCombo, which is why the combo is
			// reached through btn.Parent.
			Button btn = sender as Button;
			if (btn == null)
				return;
			EEGControls.ControlCombo ctrl = btn.Parent as EEGControls.ControlCombo;
			if (ctrl == null)
				return;

			EEGControls.DBComboBox DBCombo = ctrl.DBCombo;
			if (DBCombo == null)
				return;
			EEGControls.FormAddComboItem dlg = DBCombo.AddComboItem;
			if (dlg == null)
				return;
			// Reuses the combo's add-item dialog in delete mode, prefilled with the form name, the
			// combo name and the current text.
			dlg.DialogMode = EEGControls.FormAddComboItem.DialogModeEnum.DeleteItems;
			dlg.FormName = DBCombo.FormName;
			dlg.ComboName = DBCombo.ComboName;
			dlg.ItemName = DBCombo.Text;

			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.OK)
			{
				// After OK, the dialog's item name replaces the combo text before any reload, and
				// that text is then passed on as the value to load.
				DBCombo.Text = dlg.ItemName;
				if (dlg.LocationComboItemsUpdated)
				{
					SetReloadLocationCombo();
				}

				if (dlg.ComboItemsUpdated)
					ComboBox_ComboItemsChanged(DBCombo.FormName,
						DBCombo.ComboName, dlg.ItemName);
			}
		}

		/// <summary>
		/// Asks the TasksArray to reload the location combo for this document. It does nothing if
		/// the document is missing or is not a TaskEditorImpl, or if the report control or its
		/// TasksArray is null.
		/// </summary>
		private void SetReloadLocationCombo()
		{
			if (m_ParentDoc == null)
				return;
			TaskEditorImpl doc = m_ParentDoc as TaskEditorImpl;
			if (doc == null)
				return;
			if (doc.EegReportControl != null)
			{
				EEGReportControl.TasksArray tasksArray =
					doc.EegReportControl.TasksArray;
				if (tasksArray !=  null)
                    tasksArray.SetReloadLocationCombo(doc);
			}
		}
	}
}
