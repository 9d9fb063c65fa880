using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGReportControl;
using EEGControls;

namespace EEGTasks
{
	public class FormSeizures : UserControl, IEditorsForm, ITaskForm
	{
		#region Controls

		private EEGControls.ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.Label LabelSeizures;
		public EEGControls.ControlCombo ComboBoxAmount;
		public EEGControls.ControlCombo ComboBoxLaterality;
		public EEGControls.ControlCombo ComboBoxLocation;
		public EEGControls.ControlCombo ComboBoxCharacter;

		#endregion Controls

		#region Fields

		private System.ComponentModel.IContainer components;
		private EEGServices.EditorImpl m_ParentDoc = null;

		#endregion Fields
		
		#region Constructors/Destructors

		public FormSeizures()
		{
			InitializeComponent();

			ComboBoxAmount.DBCombo.AppendToTable = true;
			ComboBoxAmount.DBCombo.Caption       = "Seizures Amount";
			ComboBoxAmount.DBCombo.ComboItems    = null;
			ComboBoxAmount.DBCombo.ComboName     = "cboSeizuresAmount";
			ComboBoxAmount.DBCombo.EditorForm    = null;
			ComboBoxAmount.DBCombo.FormName      = "frmSeizures";

			ComboBoxCharacter.DBCombo.AppendToTable = true;
			ComboBoxCharacter.DBCombo.Caption       = "Seizures Character";
			ComboBoxCharacter.DBCombo.ComboItems    = null;
			ComboBoxCharacter.DBCombo.ComboName     = "cboSeizuresCharacter";
			ComboBoxCharacter.DBCombo.EditorForm    = null;
			ComboBoxCharacter.DBCombo.FormName      = "frmSeizures";

			ComboBoxLaterality.DBCombo.AppendToTable = true;
			ComboBoxLaterality.DBCombo.Caption       = "Seizures Laterality";
			ComboBoxLaterality.DBCombo.ComboItems    = null;
			ComboBoxLaterality.DBCombo.ComboName     = "cboSeizuresLaterality";
			ComboBoxLaterality.DBCombo.EditorForm    = null;
			ComboBoxLaterality.DBCombo.FormName      = "frmSeizures";

			ComboBoxLocation.DBCombo.AppendToTable = true;
			ComboBoxLocation.DBCombo.Caption       = "Seizures Location";
			ComboBoxLocation.DBCombo.ComboItems    = null;
			ComboBoxLocation.DBCombo.ComboName     = "cboSeizuresLocation";
			ComboBoxLocation.DBCombo.EditorForm    = null;
			ComboBoxLocation.DBCombo.FormName      = "frmSeizures";
		}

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
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.label5 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ComboBoxAmount = new EEGControls.ControlCombo();
			this.ComboBoxCharacter = new EEGControls.ControlCombo();
			this.ComboBoxLaterality = new EEGControls.ControlCombo();
			this.ComboBoxLocation = new EEGControls.ControlCombo();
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
			// m_TaskButtons
			// 
			this.m_TaskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TaskButtons.DoneEnabled = true;
			this.m_TaskButtons.Location = new System.Drawing.Point(0, 457);
			this.m_TaskButtons.Name = "m_TaskButtons";
			this.m_TaskButtons.EegReportControl = null;
			this.m_TaskButtons.Size = new System.Drawing.Size(469, 40);
			this.m_TaskButtons.TabIndex = 4;
			this.m_TaskButtons.UndoEnabled = true;
			this.m_TaskButtons.PrevClicked += new System.EventHandler(this.m_TaskButtons_PrevClicked);
			this.m_TaskButtons.UndoClicked += new System.EventHandler(this.m_TaskButtons_UndoClicked);
			this.m_TaskButtons.NextClicked += new System.EventHandler(this.m_TaskButtons_NextClicked);
			this.m_TaskButtons.DoneClicked += new System.EventHandler(this.m_TaskButtons_DoneClicked);
			this.m_TaskButtons.MoreClicked += new System.EventHandler(this.m_TaskButtons_MoreClicked);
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
			// ComboBoxAmount
			// 
			this.ComboBoxAmount.Location = new System.Drawing.Point(152, 44);
			this.ComboBoxAmount.Name = "ComboBoxAmount";
			this.ComboBoxAmount.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxAmount.TabIndex = 10;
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
			this.ComboBoxCharacter.Location = new System.Drawing.Point(152, 82);
			this.ComboBoxCharacter.Name = "ComboBoxCharacter";
			this.ComboBoxCharacter.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxCharacter.TabIndex = 11;
			this.ComboBoxCharacter.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxCharacter.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxCharacter.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxCharacter.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxCharacter.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLaterality
			// 
			this.ComboBoxLaterality.Location = new System.Drawing.Point(152, 120);
			this.ComboBoxLaterality.Name = "ComboBoxLaterality";
			this.ComboBoxLaterality.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLaterality.TabIndex = 12;
			this.ComboBoxLaterality.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLaterality.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLaterality.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLaterality.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLocation
			// 
			this.ComboBoxLocation.Location = new System.Drawing.Point(152, 158);
			this.ComboBoxLocation.Name = "ComboBoxLocation";
			this.ComboBoxLocation.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLocation.TabIndex = 13;
			this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// FormSeizures
			// 
			this.Controls.Add(this.ComboBoxLocation);
			this.Controls.Add(this.ComboBoxLaterality);
			this.Controls.Add(this.ComboBoxCharacter);
			this.Controls.Add(this.ComboBoxAmount);
			this.Controls.Add(this.LabelSeizures);
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormSeizures";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);
		}

		#endregion Constructors/Destructors

		#region Methods - Public
		
		public bool OnShow()
		{
			this.ActiveControl = this.ComboBoxAmount;

		   // Hide and disable controls on the form.
			SetupFields(true);

			// This always returns false, after focus has been set to Amount and the fields set up
			// without the reset prompt.
			return false;
		}

		public void OnChangeControl(Control sender)
		{
			this.ActiveControl = sender;
		}

		public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				// ActiveControl is compared by its Name, so renaming a combo in
				// InitializeComponent breaks Enter navigation for it.
				switch (this.ActiveControl.Name )
				{
					case "ComboBoxAmount":
						// When Amount is "none" the other combos are hidden, so Enter ends the
						// task from Amount itself instead of moving to Character.
						if (this.ComboBoxCharacter.Visible) { ComboBoxCharacter.Select(); return; }
						if (m_ParentDoc != null) m_ParentDoc.LastControlLeave();
						break;
					case "ComboBoxCharacter":      this.ComboBoxLaterality.Select(); return;
					case "ComboBoxLaterality":     this.ComboBoxLocation.Select(); return;
					case "ComboBoxLocation":
						if (m_ParentDoc != null) m_ParentDoc.LastControlLeave();
						break;
				}
			}
		}

		#endregion Methods - Public

		#region Properties - Public

		public EEGControls.ControlTaskButtons TaskButtons
		{
			get { return this.m_TaskButtons; }
		}

		public EEGServices.EditorImpl ParentDoc
		{
			get { return m_ParentDoc; }
		}

		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			EEGControls.ControlTaskButtons taskButtons = this.m_TaskButtons;
			taskButtons.EegReportControl = eegReportControl;
			
			// More is hidden only when Sample is 3. This dereferences m_ParentDoc, so Initialize
			// must run before SetupButtons.
			if (this.m_ParentDoc.Sample == 3)
			{
				Button moreButton  = taskButtons[EEGReportControl.TTaskButtons.More]; 
				moreButton.Visible = false;
			}

			// Undo and Done always start disabled here, even though the designer enables both.
			Button cmdUndo = taskButtons[EEGReportControl.TTaskButtons.Undo];
			cmdUndo.Enabled = false;

			Button cmdDone = taskButtons[EEGReportControl.TTaskButtons.Done];
			cmdDone.Enabled = false;

			// Adjust runs after the visibility and enabled flags are set so that it sees their
			// final values.
			taskButtons.Adjust();
		}

		/// <summary>
		/// These names must match the ComboName values set in the constructor. Any other name gives
		/// null.
		/// </summary>
		public DBComboBox GetComboByCboName(string cboName)
		{
			switch (cboName)
			{
				case "cboSeizuresAmount":       return this.ComboBoxAmount.DBCombo;
				case "cboSeizuresCharacter":    return this.ComboBoxCharacter.DBCombo;
				case "cboSeizuresLaterality":   return this.ComboBoxLaterality.DBCombo;
				case "cboSeizuresLocation":     return this.ComboBoxLocation.DBCombo;
			}

			return null;
		}

		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			this.m_ParentDoc = pParentDoc;
		}

		public void SetupFields(bool isShowing)
		{
		   // Enable/disable Hide/Disable controls
			bool isEnabled = this.ComboBoxAmount.DBCombo.Text.Trim() != "none";

			if (!isEnabled && this.m_ParentDoc != null)
			{
				// The "as" cast gives null if the parent document is not an EditorSeizures, and
				// the next line would then throw.
				EditorSeizures editor = this.m_ParentDoc as EditorSeizures;

				// isShowing is true when called from OnShow and from Amount validation, so the
				// reset prompt appears only on a selection change and never while the editor is
				// loading.
				if (!editor.IsLoading && !isShowing)
				{
					string msg = "Amount value is being changed to 'none'." + 
						         "\n\nPress 'Yes' if you want to reset other values to defaults.";
					DialogResult ret = MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (ret == DialogResult.Yes)
					{
						// The defaults are reset before visibility is updated below, so the fields
						// are already reset when they are next shown.
						editor.ResetToDefaults();
					}
				}
			}

			this.ComboBoxCharacter.Visible  = isEnabled;
			this.ComboBoxLaterality.Visible = isEnabled;
			this.ComboBoxLocation.Visible   = isEnabled;
				
			// Clearing the selection with Select(0, 0) runs whether the combos are shown or
			// hidden, so no text is left highlighted when they reappear.
			this.ComboBoxCharacter.DBCombo.Select(0, 0);
			this.ComboBoxLaterality.DBCombo.Select(0, 0);
			this.ComboBoxLocation.DBCombo.Select(0, 0);
		}

		private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetupFields(false);
		}

		private void ComboBoxAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetupFields(true);
		}

		#endregion Properties - Public

		#region Methods - Private


		#region Event Handlers - TaskButtons

		/// <summary>
		/// All task buttons need SetupButtons to have set EegReportControl, or they throw.
		/// </summary>
		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
			this.m_TaskButtons.EegReportControl.TasksArray.Done();
		}

		private void m_TaskButtons_NextClicked(object sender, System.EventArgs e)
		{
			this.m_TaskButtons.EegReportControl.TasksArray.Next();
		}

		private void m_TaskButtons_PrevClicked(object sender, System.EventArgs e)
		{
			this.m_TaskButtons.EegReportControl.TasksArray.Prev();
		}

		private void m_TaskButtons_UndoClicked(object sender, System.EventArgs e)
		{
			this.m_TaskButtons.EegReportControl.TasksArray.Undo();
		}

		private void m_TaskButtons_MoreClicked(object sender, System.EventArgs e)
		{
			this.m_TaskButtons.EegReportControl.TasksArray.More();
		}

		#endregion Event Handlers - TaskButtons

		#region Event Handlers - ControlCombo

		/// <summary>
		/// Events raised for another form are ignored. The list is reloaded from the reporter
		/// first, and then the combo is refilled with strValue.
		/// </summary>
		private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
		{
			if (frmName != "frmSeizures")
				return;

			// This needs SetupButtons to have set EegReportControl on the task buttons, or it
			// throws.
			EEGReportControl.EegReporter eegReporter = this.m_TaskButtons.EegReportControl.EegReporter;
			eegReporter.LoadComboItems(frmName, cboName);

			// An unknown cboName gives a null combo here, and the next line would then throw.
			DBComboBox dbCombo = GetComboByCboName(cboName);

			dbCombo.ComboItems    = eegReporter.Combos;
			dbCombo.LoadItems(frmName, cboName, strValue);
		}

		/// <summary>
		/// Leaving a combo and changing its text or selection both compare that combo by its
		/// control name.
		/// </summary>
		private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
		{
			if (this.m_ParentDoc != null)
			{
				EEGControls.ControlCombo controlCombo = sender as EEGControls.ControlCombo;
				if (controlCombo == null)
					return;

				this.m_ParentDoc.Compare(controlCombo.Name);
			}
		}

		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			if (this.m_ParentDoc != null)
			{
				EEGControls.ControlCombo controlCombo = sender as EEGControls.ControlCombo;
				if (controlCombo == null)
					return;

				this.m_ParentDoc.Compare(controlCombo.Name);
			}
		}

		/// <summary>
		/// The sender is the minus button inside a ControlCombo, so the combo is found through the
		/// button's Parent. Any link in that chain that fails the cast ends the method quietly.
		/// </summary>
		private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Button btn = sender as System.Windows.Forms.Button;
			if (btn == null)
				return;

			EEGControls.ControlCombo ccombo = btn.Parent as EEGControls.ControlCombo;
			if (ccombo == null)
				return;

			EEGControls.DBComboBox combo = ccombo.DBCombo as EEGControls.DBComboBox;
			if (combo == null)
				return;

			EEGControls.FormAddComboItem dlg = combo.AddComboItem as EEGControls.FormAddComboItem;
			if (dlg == null)
				return;

			dlg.DialogMode = EEGControls.FormAddComboItem.DialogModeEnum.DeleteItems;
			dlg.FormName   = combo.FormName;
			dlg.ComboName  = combo.ComboName;
			dlg.ItemName   = combo.Text;

			DialogResult ret = dlg.ShowDialog();
			if (ret == DialogResult.OK)
			{
				// The combo text takes the dialog's ItemName, which may differ from the item shown
				// when the dialog opened.
				combo.Text = dlg.ItemName;

				// A change to location items is passed to the task list, since other tasks may use
				// that list too.
				if (dlg.LocationComboItemsUpdated) SetReloadLocationCombo();

				if (dlg.ComboItemsUpdated) 
					ComboBox_ComboItemsChanged(combo.FormName, combo.ComboName, dlg.ItemName);
			}
		}

		/// <summary>
		/// This does nothing unless the parent is a TaskEditorImpl with both a report control and a
		/// task list.
		/// </summary>
		private void SetReloadLocationCombo()
		{
			if (m_ParentDoc == null) 
				return;

			TaskEditorImpl editorImpl = m_ParentDoc as TaskEditorImpl;

			if (editorImpl == null) 
				return;

			if (editorImpl.EegReportControl != null)
			{
				TasksArray tasksArray = editorImpl.EegReportControl.TasksArray;
				
				if (tasksArray != null) 
					tasksArray.SetReloadLocationCombo(editorImpl);
			}
		}

		#endregion Event Handlers - ControlCombo

		#endregion Methods - Private

	}
}
