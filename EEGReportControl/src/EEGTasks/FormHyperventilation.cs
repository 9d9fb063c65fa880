/*
 * A user control that edits the hyperventilation part of an EEG report with five database-backed
 * combo boxes and a row of task navigation buttons. The constructor ties each combo's DBCombo to a
 * combo name and to the form name "frmHyperventilation", which item reloads use to find the right
 * box. Edits and focus loss pass the combo's control name to the parent editor's Compare, so
 * Initialize must supply that editor first. SetupFields hides the other four combos while the
 * Amount text is "not done". The navigation buttons forward to the report control's TasksArray,
 * which SetupButtons must attach before any click.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace EEGTasks
{
	/// <summary>
	/// Summary description for FormHyperventilation.
	/// </summary>
	public class FormHyperventilation : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.ITaskForm
	{
		private EEGControls.ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label LabelHV;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		public EEGControls.ControlCombo	ComboBoxAmount;
		public EEGControls.ControlCombo	ComboBoxCharacter;
		public EEGControls.ControlCombo	ComboBoxAmplitude;
		public EEGControls.ControlCombo	ComboBoxLaterality;
		public EEGControls.ControlCombo	ComboBoxLocation;
		/// <summary>
		/// Set only by Initialize; while null, Compare calls, LastControlLeave and the reset prompt
		/// are all skipped.
		/// </summary>
		private EEGServices.EditorImpl m_ParentDoc = null;

		
		public FormHyperventilation()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each ComboName below must match a case in GetComboByCboName, and FormName must equal
			// the string checked in ComboBox_ComboItemsChanged, or reloads for that box are
			// ignored. ComboItems starts null and is filled on reload.
			ComboBoxAmount.DBCombo.AppendToTable = true;
			ComboBoxAmount.DBCombo.Caption = @"Hyperventilation Amount";
			ComboBoxAmount.DBCombo.ComboItems		= null;
			ComboBoxAmount.DBCombo.ComboName		= @"cboHyperventilationAmount";
			ComboBoxAmount.DBCombo.EditorForm		= null;
			ComboBoxAmount.DBCombo.FormName			= @"frmHyperventilation";

			ComboBoxAmplitude.DBCombo.AppendToTable = true;
			ComboBoxAmplitude.DBCombo.Caption = @"Hyperventilation Amplitude";
			ComboBoxAmplitude.DBCombo.ComboItems		= null;
			ComboBoxAmplitude.DBCombo.ComboName		= @"cboHyperventilationAmplitude";
			ComboBoxAmplitude.DBCombo.EditorForm		= null;
			ComboBoxAmplitude.DBCombo.FormName			= @"frmHyperventilation";

			ComboBoxCharacter.DBCombo.AppendToTable = true;
			ComboBoxCharacter.DBCombo.Caption = @"Hyperventilation Character";
			ComboBoxCharacter.DBCombo.ComboItems		= null;
			ComboBoxCharacter.DBCombo.ComboName		= @"cboHyperventilationCharacter";
			ComboBoxCharacter.DBCombo.EditorForm		= null;
			ComboBoxCharacter.DBCombo.FormName			= @"frmHyperventilation";

			ComboBoxLaterality.DBCombo.AppendToTable = true;
			ComboBoxLaterality.DBCombo.Caption = @"Hyperventilation Laterality";
			ComboBoxLaterality.DBCombo.ComboItems		= null;
			ComboBoxLaterality.DBCombo.ComboName		= @"cboHyperventilationLaterality";
			ComboBoxLaterality.DBCombo.EditorForm		= null;
			ComboBoxLaterality.DBCombo.FormName			= @"frmHyperventilation";

			ComboBoxLocation.DBCombo.AppendToTable = true;
			ComboBoxLocation.DBCombo.Caption = @"Hyperventilation Location";
			ComboBoxLocation.DBCombo.ComboItems		= null;
			ComboBoxLocation.DBCombo.ComboName		= @"cboHyperventilationLocation";
			ComboBoxLocation.DBCombo.EditorForm		= null;
			ComboBoxLocation.DBCombo.FormName			= @"frmHyperventilation";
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormHyperventilation));
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.LabelHV = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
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
			this.LabelHV.Text = "Hyperventilation:";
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
			// ComboBoxAmount
			// 
			this.ComboBoxAmount.Location = new System.Drawing.Point(136, 40);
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
			this.ComboBoxCharacter.Location = new System.Drawing.Point(136, 72);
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
			this.ComboBoxAmplitude.Location = new System.Drawing.Point(136, 104);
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
			this.ComboBoxLaterality.Location = new System.Drawing.Point(136, 136);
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
			this.ComboBoxLocation.Location = new System.Drawing.Point(136, 168);
			this.ComboBoxLocation.Name = "ComboBoxLocation";
			this.ComboBoxLocation.Size = new System.Drawing.Size(280, 21);
			this.ComboBoxLocation.TabIndex = 16;
			this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// FormHyperventilation
			// 
			this.Controls.Add(this.ComboBoxLocation);
			this.Controls.Add(this.ComboBoxLaterality);
			this.Controls.Add(this.ComboBoxAmplitude);
			this.Controls.Add(this.ComboBoxCharacter);
			this.Controls.Add(this.ComboBoxAmount);
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.LabelHV);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Name = "FormHyperventilation";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Focuses Amount and applies the visibility rule with isShowing true, so showing the form
		/// never raises the reset prompt.
		/// </summary>
		public bool OnShow()
		{
			ActiveControl = ComboBoxAmount;
			SetupFields(true);

			return false;
		}

		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
		}

		/// <summary>
		/// Enter with no modifier walks focus Amount, Character, Amplitude, Laterality, Location.
		/// The switch matches ActiveControl.Name, so the Name values set in InitializeComponent
		/// must stay equal to these strings. Other keys and controls are ignored.
		/// </summary>
		public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				switch(ActiveControl.Name)
				{
					case "ComboBoxAmount":
						// Character is hidden only when Amount is "not done"; Enter then leaves
						// the form at once, as it does from Location.
						if (ComboBoxCharacter.Visible)
						{
							ComboBoxCharacter.Select();
							return;
						}
						else
						{
							if (m_ParentDoc != null)
								m_ParentDoc.LastControlLeave();
						}
						break;
					
					case "ComboBoxCharacter":
						ComboBoxAmplitude.Select();
						return;

					case "ComboBoxAmplitude":
						ComboBoxLaterality.Select();
						return;

					case "ComboBoxLaterality":
						ComboBoxLocation.Select();
						return;

					case "ComboBoxLocation":

						{
							if (m_ParentDoc != null) 
								m_ParentDoc.LastControlLeave();
						}
						break;
				}
			}
		}


		// General //
		public EEGControls.ControlTaskButtons TaskButtons { get { return m_TaskButtons; } }
		public EEGServices.EditorImpl ParentDoc { get { return m_ParentDoc; } }


		// Implement the ITaskForm interface. //
		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			// The stored report control is dereferenced later by the button handlers and by
			// ComboBox_ComboItemsChanged. More is hidden, Undo and Done start disabled, then
			// Adjust lays the buttons out.
			EEGControls.ControlTaskButtons cTaskButtons = m_TaskButtons;
			cTaskButtons.EegReportControl = eegReportControl;
			Button btnMore = cTaskButtons[EEGReportControl.TTaskButtons.More];
			btnMore.Visible = false; btnMore = null;

			Button btnUndo = cTaskButtons[EEGReportControl.TTaskButtons.Undo];
			btnUndo.Enabled = false; btnUndo = null;

			Button btnDone = cTaskButtons[EEGReportControl.TTaskButtons.Done];
			btnDone.Enabled = false; btnDone = null;

			cTaskButtons.Adjust();
			cTaskButtons = null;
		}


		// Implement the IEditorsForm interface. //
		public EEGControls.DBComboBox GetComboByCboName(string cboName)
		{
			// Unknown names give null, and ComboBox_ComboItemsChanged uses the result without a
			// check.
			switch(cboName)
			{
				case "cboHyperventilationAmount": 	return ComboBoxAmount.DBCombo;
				case "cboHyperventilationAmplitude": 	return ComboBoxAmplitude.DBCombo;
				case "cboHyperventilationCharacter": 	return ComboBoxCharacter.DBCombo;
				case "cboHyperventilationLaterality": 	return ComboBoxLaterality.DBCombo;
				case "cboHyperventilationLocation": 	return ComboBoxLocation.DBCombo;
			}

			return null;
		}
		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}

		public void SetupFields(bool isShowing)
		{
			// Trim makes " not done " count too; the compare is case-sensitive, so "Not Done"
			// leaves the other fields visible.
			bool isVisible = ComboBoxAmount.DBCombo.Text.Trim() != "not done";

			if (!isVisible && m_ParentDoc != null)
			{
				EditorHyperventilation	pEditor = m_ParentDoc as EditorHyperventilation;

				// The prompt appears only on a user change, from
				// ComboBoxAmount_SelectedIndexChanged with isShowing false and the editor not
				// loading; OnShow and Validating pass true.
				if (!pEditor.IsLoading && !isShowing)
				{
					string	strMsg = "Amount value is being changed to '" + "not done" + "'." + "\n\n" + 
									"Press 'Yes' if you want to reset other values to defaults.";

					DialogResult	dlgResult = MessageBox.Show(strMsg, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (dlgResult == DialogResult.Yes)
						pEditor.ResetToDefaults();
				}
			}

			ComboBoxCharacter.Visible = isVisible;
			ComboBoxAmplitude.Visible = isVisible;
			ComboBoxLaterality.Visible = isVisible;
			ComboBoxLocation.Visible = isVisible;

			// Select(0, 0) clears any highlighted text in the four dependent combos after their
			// visibility changes.
			ComboBoxAmplitude.DBCombo.Select(0, 0);
			ComboBoxCharacter.DBCombo.Select(0, 0);
			ComboBoxLaterality.DBCombo.Select(0, 0);
			ComboBoxLocation.DBCombo.Select(0, 0);
		}

		private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetupFields(false);
		}

		/// <summary>
		/// Re-checks visibility after typed text, with isShowing true so no prompt is raised from
		/// validation.
		/// </summary>
		private void ComboBoxAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetupFields(true);
		}


		// Event Handlers //
		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
			// Each of the four button handlers forwards to the TasksArray of the report control
			// that SetupButtons attached.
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
		/// <summary>
		/// Events from other forms return early. Otherwise EegReporter loads the items for cboName,
		/// its Combos collection is handed to the matching DBCombo, and LoadItems refills it with
		/// strValue as the value to show.
		/// </summary>
		private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
		{
			if (frmName != "frmHyperventilation") return;

			EEGControls.EegReportControl	Control = m_TaskButtons.EegReportControl;

			// Load cbo for current operation.
			Control.EegReporter.LoadComboItems(frmName, cboName);
			EEGControls.DBComboBox	cbo = GetComboByCboName(cboName);
			cbo.ComboItems = Control.EegReporter.Combos;
			cbo.LoadItems(frmName, cboName, strValue);
			cbo = null;
		}

		/// <summary>
		/// Compare receives the control name, for example "ComboBoxLocation", not the DBCombo's
		/// ComboName.
		/// </summary>
		private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
		{
			if (m_ParentDoc == null) return;

			EEGControls.ControlCombo	eControlCombo = sender as EEGControls.ControlCombo;

			if (eControlCombo == null) return;

			m_ParentDoc.Compare(eControlCombo.Name);
		}

		/// <summary>
		/// Bound to both ComboTextChanged and ComboSelectionChangeCommited, so one selection can
		/// trigger Compare more than once.
		/// </summary>
		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			if (m_ParentDoc == null) return;

			EEGControls.ControlCombo	eControlCombo = sender as EEGControls.ControlCombo;

			if (eControlCombo == null) return;

			m_ParentDoc.Compare(eControlCombo.Name);
		}

		/// <summary>
		/// The sender is the minus button inside a ControlCombo, so its Parent gives the combo. The
		/// combo's add-item dialog opens in delete mode with the current text. On OK the returned
		/// item name is written back, a location update is passed to the task list, and an items
		/// update reloads this combo.
		/// </summary>
		private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
		{
			Button	btn = sender as Button;

			if (btn == null) return;

			EEGControls.ControlCombo	cCombo = btn.Parent as EEGControls.ControlCombo;

			if (cCombo == null) return;

			EEGControls.DBComboBox	dbcBox = cCombo.DBCombo;

			if (dbcBox == null) return;

			EEGControls.FormAddComboItem	fAddComboItem = dbcBox.AddComboItem;

			if (fAddComboItem == null) return;

			fAddComboItem.DialogMode = EEGControls.FormAddComboItem.DialogModeEnum.DeleteItems;
			fAddComboItem.FormName	 = dbcBox.FormName;
			fAddComboItem.ComboName	 = dbcBox.ComboName;
			fAddComboItem.ItemName	 = dbcBox.Text;

			DialogResult	dlgResult	= fAddComboItem.ShowDialog();

			if (dlgResult == DialogResult.OK)
			{	
				dbcBox.Text = fAddComboItem.ItemName;

				if (fAddComboItem.LocationComboItemsUpdated) SetReloadLocationCombo();

				if (fAddComboItem.ComboItemsUpdated)
					ComboBox_ComboItemsChanged(dbcBox.FormName, dbcBox.ComboName, fAddComboItem.ItemName);
			}
		}
		
		/// <summary>
		/// Acts only when the parent editor is a TaskEditorImpl with both a report control and a
		/// tasks array; otherwise nothing happens.
		/// </summary>
		private void SetReloadLocationCombo()
		{
			if (m_ParentDoc == null) return;

			TaskEditorImpl	tEditor = m_ParentDoc as TaskEditorImpl;

			if (tEditor == null) return;

			if (tEditor.EegReportControl != null)
			{
				TasksArray	tArray = tEditor.EegReportControl.TasksArray;

				if (tArray != null)
					tArray.SetReloadLocationCombo(tEditor);
			}
		}
	}
}
