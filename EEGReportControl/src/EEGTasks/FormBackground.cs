/*
 * Provides the Background section of an EEG report editor as a user control: three database-backed
 * combo boxes for amplitude, symmetry and continuity, plus a checkbox. The constructor tags each
 * combo with the form name "frmBackground" and its own combo name, and the item-reload path uses
 * these tags to find the right box. Text edits, committed selections, focus leaving a combo, and
 * checkbox changes are all reported to the parent editor through Compare with the control's name.
 * The task buttons forward Prev, Next, Undo and Done to the report control's task array.
 * Initialize supplies the parent editor, and SetupButtons supplies the report control that the
 * button and reload handlers dereference.
 */
using System;
using EEGReportControl;
using EEGControls;
using System.Windows.Forms;

namespace EEGTasks
{
	public class FormBackground : System.Windows.Forms.UserControl, IEditorsForm, ITaskForm
	{
		private EEGControls.ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label Label6;
		private System.Windows.Forms.Label Label10;
		private System.Windows.Forms.Label Label8;
		private System.Windows.Forms.Label Label7;
		public System.Windows.Forms.CheckBox CheckBoxWaking;
		public System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label LabelBG;
		public ControlCombo ComboBoxAmplitude;
		public ControlCombo ComboBoxSymmetry;
		public ControlCombo ComboBoxContinuity;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stays null until Initialize runs; the change handlers and the Enter handler skip the
		/// parent editor while it is null.
		/// </summary>
		private EEGServices.EditorImpl m_ParentDoc;

		public FormBackground()
		{
			InitializeComponent();
			// The FormName and ComboName set here must match the strings tested in
			// ComboBox_ComboItemsChanged and GetComboByCboName, or reloaded items never reach the
			// box.
			ComboBoxAmplitude.DBCombo.AppendToTable = true;
			ComboBoxAmplitude.DBCombo.Caption = "Background Amplitude";
			ComboBoxAmplitude.DBCombo.ComboItems = null;
			ComboBoxAmplitude.DBCombo.ComboName = "cboBackgroundAmplitude";
			ComboBoxAmplitude.DBCombo.EditorForm = null;
			ComboBoxAmplitude.DBCombo.FormName = "frmBackground";

			ComboBoxSymmetry.DBCombo.AppendToTable = true;
			ComboBoxSymmetry.DBCombo.Caption = "Background Symmetry";
			ComboBoxSymmetry.DBCombo.ComboItems = null;
			ComboBoxSymmetry.DBCombo.ComboName = "cboBackgroundSymmetry";
			ComboBoxSymmetry.DBCombo.EditorForm = null;
			ComboBoxSymmetry.DBCombo.FormName = "frmBackground";

			ComboBoxContinuity.DBCombo.AppendToTable = true;
			ComboBoxContinuity.DBCombo.Caption = "Background Continuity";
			ComboBoxContinuity.DBCombo.ComboItems = null;
			ComboBoxContinuity.DBCombo.ComboName = "cboBackgroundContinuity";
			ComboBoxContinuity.DBCombo.EditorForm = null;
			ComboBoxContinuity.DBCombo.FormName = "frmBackground";

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormBackground));
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.Label6 = new System.Windows.Forms.Label();
			this.CheckBoxWaking = new System.Windows.Forms.CheckBox();
			this.Label10 = new System.Windows.Forms.Label();
			this.Label8 = new System.Windows.Forms.Label();
			this.Label7 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.LabelBG = new System.Windows.Forms.Label();
			this.ComboBoxAmplitude = new EEGControls.ControlCombo();
			this.ComboBoxSymmetry = new EEGControls.ControlCombo();
			this.ComboBoxContinuity = new EEGControls.ControlCombo();
			this.SuspendLayout();
			// 
			// m_TaskButtons
			// 
			this.m_TaskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TaskButtons.DoneEnabled = true;
			this.m_TaskButtons.Location = new System.Drawing.Point(0, 457);
			this.m_TaskButtons.Name = "m_TaskButtons";
			this.m_TaskButtons.Size = new System.Drawing.Size(469, 40);
			this.m_TaskButtons.TabIndex = 4;
			this.m_TaskButtons.UndoEnabled = true;
			this.m_TaskButtons.PrevClicked += new System.EventHandler(this.m_TaskButtons_PrevClicked);
			this.m_TaskButtons.UndoClicked += new System.EventHandler(this.m_TaskButtons_UndoClicked);
			this.m_TaskButtons.NextClicked += new System.EventHandler(this.m_TaskButtons_NextClicked);
			this.m_TaskButtons.DoneClicked += new System.EventHandler(this.m_TaskButtons_DoneClicked);
			// 
			// Label6
			// 
			this.Label6.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.Label6.BackColor = System.Drawing.Color.LightYellow;
			this.Label6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Label6.Location = new System.Drawing.Point(56, 40);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(357, 48);
			this.Label6.TabIndex = 8;
			this.Label6.Text = "Applies to global background, e.g., is overall amplitude abnormal? Put spikes or f" +
				"ocal slowing in their own section.  Very low amplitude or very high makes the re" +
				"cord abnormal.";
			this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CheckBoxWaking
			// 
			this.CheckBoxWaking.Location = new System.Drawing.Point(96, 200);
			this.CheckBoxWaking.Name = "CheckBoxWaking";
			this.CheckBoxWaking.Size = new System.Drawing.Size(248, 16);
			this.CheckBoxWaking.TabIndex = 3;
			this.CheckBoxWaking.Text = "Check if no waking EEG seen";
			this.CheckBoxWaking.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.CheckBoxWaking.Leave += new System.EventHandler(this.CheckBox_Leave);
			this.CheckBoxWaking.CheckedChanged += new System.EventHandler(this.CheckBox_Leave);
			// 
			// Label10
			// 
			this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.Label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label10.Location = new System.Drawing.Point(8, 168);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(80, 16);
			this.Label10.TabIndex = 5;
			this.Label10.Text = "Continuity:";
			this.Label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label8
			// 
			this.Label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.Label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label8.Location = new System.Drawing.Point(8, 136);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(80, 16);
			this.Label8.TabIndex = 6;
			this.Label8.Text = "Symmetry:";
			this.Label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label7
			// 
			this.Label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.Label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label7.Location = new System.Drawing.Point(8, 104);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(80, 16);
			this.Label7.TabIndex = 7;
			this.Label7.Text = "Amplitude:";
			this.Label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// LabelBG
			// 
			this.LabelBG.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.LabelBG.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LabelBG.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelBG.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelBG.Location = new System.Drawing.Point(0, 0);
			this.LabelBG.Name = "LabelBG";
			this.LabelBG.Size = new System.Drawing.Size(469, 24);
			this.LabelBG.TabIndex = 10;
			this.LabelBG.Text = "Background:";
			// 
			// ComboBoxAmplitude
			// 
			this.ComboBoxAmplitude.Location = new System.Drawing.Point(96, 104);
			this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
			this.ComboBoxAmplitude.Size = new System.Drawing.Size(333, 21);
			this.ComboBoxAmplitude.TabIndex = 11;
			this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ComboBoxAmplitude_MinusButtonClicked);
			this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxSymmetry
			// 
			this.ComboBoxSymmetry.Location = new System.Drawing.Point(96, 136);
			this.ComboBoxSymmetry.Name = "ComboBoxSymmetry";
			this.ComboBoxSymmetry.Size = new System.Drawing.Size(333, 21);
			this.ComboBoxSymmetry.TabIndex = 12;
			this.ComboBoxSymmetry.MinusButtonClicked += new System.EventHandler(this.ComboBoxAmplitude_MinusButtonClicked);
			this.ComboBoxSymmetry.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxSymmetry.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxSymmetry.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxSymmetry.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxContinuity
			// 
			this.ComboBoxContinuity.Location = new System.Drawing.Point(96, 168);
			this.ComboBoxContinuity.Name = "ComboBoxContinuity";
			this.ComboBoxContinuity.Size = new System.Drawing.Size(333, 21);
			this.ComboBoxContinuity.TabIndex = 13;
			this.ComboBoxContinuity.MinusButtonClicked += new System.EventHandler(this.ComboBoxAmplitude_MinusButtonClicked);
			this.ComboBoxContinuity.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxContinuity.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxContinuity.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxContinuity.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// FormBackground
			// 
			this.Controls.Add(this.ComboBoxContinuity);
			this.Controls.Add(this.ComboBoxSymmetry);
			this.Controls.Add(this.ComboBoxAmplitude);
			this.Controls.Add(this.LabelBG);
			this.Controls.Add(this.Label6);
			this.Controls.Add(this.CheckBoxWaking);
			this.Controls.Add(this.Label10);
			this.Controls.Add(this.Label8);
			this.Controls.Add(this.Label7);
			this.Controls.Add(this.m_TaskButtons);
			this.Name = "FormBackground";
			this.Size = new System.Drawing.Size(469, 497);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.ResumeLayout(false);

		}
		#endregion

		public bool OnShow()
		{
			ActiveControl = ComboBoxAmplitude;
			SetupFields();
			return false;
		}

		/// <summary>
		/// When the sender is the inner DBComboBox, focus moves to its wrapping ControlCombo, so
		/// ActiveControl.Name is one of the names KeyDownImpl switches on.
		/// </summary>
		public void OnChangeControl(Control sender)
		{
			DBComboBox aBox = sender as DBComboBox;
			if (aBox != null)
			{
				ControlCombo aControlCombo = aBox.Parent as ControlCombo;
				if (aControlCombo != null)
				{
					ActiveControl = aControlCombo;
				}
				else
				{
					ActiveControl = aBox;
				}
			}
			else
			{
				ActiveControl = sender;
			}
		}

		/// <summary>
		/// Enter with no modifiers walks focus from amplitude to symmetry to continuity to the
		/// checkbox. On the checkbox it hands off through LastControlLeave. Other keys, and Enter
		/// with Shift or Ctrl, do nothing.
		/// </summary>
		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			if (((e.KeyCode == Keys.Enter) && (e.Modifiers == 0)))
			{
				switch (ActiveControl.Name)
				{
					case "ComboBoxAmplitude":
						ComboBoxSymmetry.DBCombo.Select();
						break;
					case "ComboBoxSymmetry":
						ComboBoxContinuity.DBCombo.Select();
						break;
					case "ComboBoxContinuity":
						CheckBoxWaking.Select();
						break;
					case "CheckBoxWaking":
						if (m_ParentDoc != null)
						{
							m_ParentDoc.LastControlLeave();
						}
						break;
				}
			}
		}

		#region IEditorsForm

		public ControlTaskButtons TaskButtons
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

		/// <summary>
		/// Stores the report control that the task-button handlers and item reloads read later. It
		/// hides More, disables Undo and Done, then calls Adjust to lay out the remaining buttons.
		/// </summary>
		public void SetupButtons(EegReportControl eegReportControl)
		{
			ControlTaskButtons theTaskButtons = m_TaskButtons;
			theTaskButtons.EegReportControl = eegReportControl;
			Button aButton = theTaskButtons[TTaskButtons.More];
			aButton.Visible = false;
			aButton = theTaskButtons[TTaskButtons.Undo];
			aButton.Enabled = false;
			aButton = theTaskButtons[TTaskButtons.Done];
			aButton.Enabled = false;
			theTaskButtons.Adjust();
		}

		/// <summary>
		/// Maps a combo name set in the constructor back to its DBComboBox and returns null for any
		/// other name.
		/// </summary>
		public DBComboBox GetComboByCboName(string cboName)
		{
			switch (cboName)
			{
				case "cboBackgroundAmplitude":
					return ComboBoxAmplitude.DBCombo;
				case "cboBackgroundSymmetry":
					return ComboBoxSymmetry.DBCombo;
				case "cboBackgroundContinuity":
					return ComboBoxContinuity.DBCombo;
			}
			return null;
		}

		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}

		#endregion IEditorsForm

		#region Private Procedures

		/// <summary>
		/// Select(0, 0) puts the caret at the start of each box's text with nothing highlighted.
		/// </summary>
		public void SetupFields()
		{
			ComboBoxSymmetry.DBCombo.Select(0, 0);
			ComboBoxContinuity.DBCombo.Select(0, 0);
		}

		private void ComboBox_Leave(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				System.Windows.Forms.ComboBox aBox = sender as System.Windows.Forms.ComboBox;
				if (aBox == null)
				{
					return;
				}
				m_ParentDoc.Compare(aBox.Name);
			}
		}

		/// <summary>
		/// Wired to both Leave and CheckedChanged, so toggling the box reports the change at once
		/// and leaving it reports again.
		/// </summary>
		private void CheckBox_Leave(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				CheckBox aBox = sender as CheckBox;
				if (aBox == null)
				{
					return;
				}
				m_ParentDoc.Compare(aBox.Name);
			}
		}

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

		/// <summary>
		/// Ignores events tagged with another form name. Otherwise it makes the reporter reload the
		/// list, hands the reporter's Combos to the matching box, and repopulates it with strValue.
		/// </summary>
		private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
		{
			if (frmName != "frmBackground")
			{
				return;
			}
			m_TaskButtons.EegReportControl.EegReporter.LoadComboItems(frmName, cboName);
			DBComboBox aBox = GetComboByCboName(cboName);
			aBox.ComboItems = m_TaskButtons.EegReportControl.EegReporter.Combos;
			aBox.LoadItems(frmName, cboName, strValue);
		}

		private void ControlCombo_ComboFocusLeave(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo aBox = sender as ControlCombo;
				if (aBox == null)
				{
					return;
				}
				m_ParentDoc.Compare(aBox.Name);
			}
		}

		/// <summary>
		/// Shared by text changes and committed selections on all three combos, so the parent
		/// editor compares on every keystroke as well as on a pick.
		/// </summary>
		private void ControlCombo_Changed(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo aBox = sender as ControlCombo;
				if (aBox == null)
				{
					return;
				}
				m_ParentDoc.Compare(aBox.Name);
			}
		}

		#endregion Private Procedures

		/// <summary>
		/// Shared by the minus buttons of all three combos and finds the combo through the button's
		/// parent. It opens the add-item dialog in delete mode, prefilled with the combo's current
		/// text. On OK the combo takes the dialog's item name, and the list reloads only when the
		/// dialog reports that items were updated.
		/// </summary>
		private void ComboBoxAmplitude_MinusButtonClicked(object sender, System.EventArgs e)
		{
			Button aButton = sender as Button;
			if (aButton == null)
			{
				return;
			}
			ControlCombo aControlCombo = aButton.Parent as ControlCombo;
			if (aControlCombo == null)
			{
				return;
			}
			DBComboBox theCombo = aControlCombo.DBCombo;
			if (theCombo == null)
			{
				return;
			}
			FormAddComboItem theForm = theCombo.AddComboItem;
			if ( theForm == null)
			{
				return;
			}
			theForm.DialogMode = FormAddComboItem.DialogModeEnum.DeleteItems;
			theForm.FormName = theCombo.FormName;
			theForm.ComboName = theCombo.ComboName;
			theForm.ItemName = theCombo.Text;
			DialogResult result = theForm.ShowDialog();
			if (result == DialogResult.OK)
			{
				theCombo.Text = theForm.ItemName;
				if (theForm.ComboItemsUpdated)
				{
					ComboBox_ComboItemsChanged(theCombo.FormName, theCombo.ComboName, theForm.ItemName);
				}
			}
		}

	}
}
