namespace EEGTasks
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using EEGServices;
	using EEGControls;
	using EEGReportControl;

	/// <summary>
	/// Alpha rhythm panel: five pick-list combos whose table names must match those in
	/// GetComboByCboName and whose form name must match the filter in ComboBox_ComboItemsChanged.
	/// </summary>
	public class FormAlpha : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.ITaskForm
	{
		private ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label Label6;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label LabelAlpha;
		public ControlCombo ComboBoxAmount;
		public ControlCombo ComboBoxAmplitude;
		public ControlCombo ComboBoxFrequency;
		public ControlCombo ComboBoxLaterality;
		public ControlCombo ComboBoxLocation;
		public System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private EEGServices.EditorImpl m_ParentDoc;

		public FormAlpha()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// FormName and ComboName key the pick-list storage; the "frmAlpha" form name must stay
			// equal to the check in ComboBox_ComboItemsChanged or list reloads are ignored.
			this.ComboBoxAmount.DBCombo.AppendToTable = true;
			this.ComboBoxAmount.DBCombo.Caption = "Alpha Amount";
			this.ComboBoxAmount.DBCombo.ComboItems = null;
			this.ComboBoxAmount.DBCombo.ComboName = "cboAlphaAmount";
			this.ComboBoxAmount.DBCombo.EditorForm = null;
			this.ComboBoxAmount.DBCombo.FormName = "frmAlpha";

			this.ComboBoxAmplitude.DBCombo.AppendToTable = true;
			this.ComboBoxAmplitude.DBCombo.Caption = "Alpha Amplitude";
			this.ComboBoxAmplitude.DBCombo.ComboItems = null;
			this.ComboBoxAmplitude.DBCombo.ComboName = "cboAlphaAmplitude";
			this.ComboBoxAmplitude.DBCombo.EditorForm = null;
			this.ComboBoxAmplitude.DBCombo.FormName = "frmAlpha";

			this.ComboBoxFrequency.DBCombo.AppendToTable = true;
			this.ComboBoxFrequency.DBCombo.Caption = "Alpha Frequency";
			this.ComboBoxFrequency.DBCombo.ComboItems = null;
			this.ComboBoxFrequency.DBCombo.ComboName = "cboAlphaFrequency";
			this.ComboBoxFrequency.DBCombo.EditorForm = null;
			this.ComboBoxFrequency.DBCombo.FormName = "frmAlpha";

			this.ComboBoxLaterality.DBCombo.AppendToTable = true;
			this.ComboBoxLaterality.DBCombo.Caption = "Alpha Laterality";
			this.ComboBoxLaterality.DBCombo.ComboItems = null;
			this.ComboBoxLaterality.DBCombo.ComboName = "cboAlphaLaterality";
			this.ComboBoxLaterality.DBCombo.EditorForm = null;
			this.ComboBoxLaterality.DBCombo.FormName = "frmAlpha";

			this.ComboBoxLocation.DBCombo.AppendToTable = true;
			this.ComboBoxLocation.DBCombo.Caption = "Alpha Location";
			this.ComboBoxLocation.DBCombo.ComboItems = null;
			this.ComboBoxLocation.DBCombo.ComboName = "cboAlphaLocation";
			this.ComboBoxLocation.DBCombo.EditorForm = null;
			this.ComboBoxLocation.DBCombo.FormName = "frmAlpha";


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
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.Label6 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.LabelAlpha = new System.Windows.Forms.Label();
			this.ComboBoxAmount = new EEGControls.ControlCombo();
			this.ComboBoxAmplitude = new EEGControls.ControlCombo();
			this.ComboBoxFrequency = new EEGControls.ControlCombo();
			this.ComboBoxLaterality = new EEGControls.ControlCombo();
			this.ComboBoxLocation = new EEGControls.ControlCombo();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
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
			// ComboBoxAmount
			// 
			this.ComboBoxAmount.Location = new System.Drawing.Point(144, 40);
			this.ComboBoxAmount.Name = "ComboBoxAmount";
			this.ComboBoxAmount.Size = new System.Drawing.Size(288, 21);
			this.ComboBoxAmount.TabIndex = 0;
			this.ComboBoxAmount.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmount.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmount.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmount.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			this.ComboBoxAmount.ComboSelectedIndexChanged += new System.EventHandler(this.ComboBoxAmount_SelectedIndexChanged);
			this.ComboBoxAmount.ComboValidating += new System.ComponentModel.CancelEventHandler(this.ComboBoxAmount_Validating);
			// 
			// ComboBoxAmplitude
			// 
			this.ComboBoxAmplitude.Location = new System.Drawing.Point(144, 72);
			this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
			this.ComboBoxAmplitude.Size = new System.Drawing.Size(288, 21);
			this.ComboBoxAmplitude.TabIndex = 1;
			this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxAmplitude.Load += new System.EventHandler(this.ComboBoxAmplitude_Load);
			this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxFrequency
			// 
			this.ComboBoxFrequency.Location = new System.Drawing.Point(144, 104);
			this.ComboBoxFrequency.Name = "ComboBoxFrequency";
			this.ComboBoxFrequency.Size = new System.Drawing.Size(288, 21);
			this.ComboBoxFrequency.TabIndex = 2;
			this.ComboBoxFrequency.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxFrequency.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxFrequency.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxFrequency.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxFrequency.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// ComboBoxLaterality
			// 
			this.ComboBoxLaterality.Location = new System.Drawing.Point(144, 136);
			this.ComboBoxLaterality.Name = "ComboBoxLaterality";
			this.ComboBoxLaterality.Size = new System.Drawing.Size(288, 21);
			this.ComboBoxLaterality.TabIndex = 3;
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
			this.ComboBoxLocation.Size = new System.Drawing.Size(288, 21);
			this.ComboBoxLocation.TabIndex = 4;
			this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
			this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
			this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
			this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormAlpha
			// 
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.ComboBoxLocation);
			this.Controls.Add(this.ComboBoxLaterality);
			this.Controls.Add(this.ComboBoxFrequency);
			this.Controls.Add(this.ComboBoxAmplitude);
			this.Controls.Add(this.ComboBoxAmount);
			this.Controls.Add(this.Label6);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.LabelAlpha);
			this.Name = "FormAlpha";
			this.Size = new System.Drawing.Size(469, 497);
			this.ResumeLayout(false);

		}
		#endregion

		public bool OnShow()
		{
			this.ActiveControl = ComboBoxAmount;
			this.SetupFields(true);
			// Focus and field visibility are set here on every show; the caller receives false.
			return false;
		}

		/// <summary>
		/// Focus goes to the enclosing ControlCombo when the sender is a DBComboBox inside one, so
		/// KeyDownImpl sees the wrapper's name.
		/// </summary>
		public void OnChangeControl(System.Windows.Forms.Control sender)
		{
			DBComboBox dbComboBox = sender as DBComboBox;
			if (dbComboBox != null)
			{
				ControlCombo controlCombo = dbComboBox.Parent as ControlCombo;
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
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				// ActiveControl is the ControlCombo wrapper, not its inner DBComboBox, because
				// OnChangeControl maps the inner box to its parent; the case labels therefore
				// match the wrapper names.
				switch (this.ActiveControl.Name)
				{
					case "ComboBoxAmount":
						// When Amount is "no" the other fields are hidden, so Enter on Amount ends
						// the panel instead of moving into a hidden combo.
						if (this.ComboBoxAmplitude.Visible)
							this.ComboBoxAmplitude.DBCombo.Select();
						else if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						break;
					case "ComboBoxAmplitude":
						this.ComboBoxFrequency.DBCombo.Select();
						break;
					case "ComboBoxFrequency":
						this.ComboBoxLaterality.DBCombo.Select();
						break;
					case "ComboBoxLaterality":
						this.ComboBoxLocation.DBCombo.Select();
						break;
					case "ComboBoxLocation":
						if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						break;
				}
			}
		}

		#region IEditorsForm Members
		public ControlTaskButtons TaskButtons
		{
			get { return this.m_TaskButtons; }
		}

		public EEGServices.EditorImpl ParentDoc
		{
			get { return m_ParentDoc; }
		}

		/// <summary>
		/// Hides More and disables Undo and Done on this task; Adjust lays the remaining buttons
		/// out again afterwards.
		/// </summary>
		public void SetupButtons(EegReportControl eegReportControl)
		{
			ControlTaskButtons ctlButtons = m_TaskButtons;
			ctlButtons.EegReportControl = eegReportControl;

			Button btn = ctlButtons[EEGReportControl.TTaskButtons.More];
			btn.Visible = false;
			btn = ctlButtons[EEGReportControl.TTaskButtons.Undo];
			btn.Enabled = false;
			btn = ctlButtons[EEGReportControl.TTaskButtons.Done];
			btn.Enabled = false;

			ctlButtons.Adjust();
		}

		/// <summary>
		/// Maps a stored combo name to its DBComboBox; any unknown name returns null.
		/// </summary>
		public DBComboBox GetComboByCboName(string cboName)
		{
			switch (cboName)
			{
				case "cboAlphaAmount":
					return this.ComboBoxAmount.DBCombo;
				case "cboAlphaAmplitude":
					return this.ComboBoxAmplitude.DBCombo;
				case "cboAlphaFrequency":
					return this.ComboBoxFrequency.DBCombo;
				case "cboAlphaLaterality":
					return this.ComboBoxLaterality.DBCombo;
				case "cboAlphaLocation":
					return this.ComboBoxLocation.DBCombo;
			}

			return null;
		}

		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}
		#endregion

		#region My Members
		public void SetupFields(bool isShowing)
		{
			// Fields stay visible unless the trimmed Amount text is exactly "no"; the match is
			// case-sensitive, so "No" or "NO" leaves them shown.
			bool visible = this.ComboBoxAmount.DBCombo.Text.Trim() != "no";
			if (!visible && m_ParentDoc != null)
			{
				EditorAlpha editorAlpha = m_ParentDoc as EditorAlpha;
				// The cast assumes the parent editor is an EditorAlpha; any other EditorImpl
				// subtype here throws on IsLoading.
				if (!editorAlpha.IsLoading)
				{
					// The reset prompt appears only for a user change of Amount
					// (SelectedIndexChanged passes false); showing the panel, validating and
					// loading a report only hide or show the fields.
					if (!isShowing)
					{
						string msg = "Amount value is being changed to 'no'.\n\n" +
							"Press 'Yes' if you want to reset other values to defaults.";
						DialogResult res = MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (res == DialogResult.Yes)
							editorAlpha.ResetToDefaults();
					}
				}
			}

			this.ComboBoxAmplitude.Visible = visible;
			this.ComboBoxFrequency.Visible = visible;
			this.ComboBoxLaterality.Visible = visible;
			this.ComboBoxLocation.Visible = visible;
			// Clears any selection highlight in the dependent combos so their text is not shown
			// pre-selected after a visibility change.
			this.ComboBoxAmplitude.DBCombo.Select(0, 0);
			this.ComboBoxFrequency.DBCombo.Select(0, 0);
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

		private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
		{
			// Item-change events from other forms share this handler and are dropped here.
			if (frmName != "frmAlpha")
				return;

			EegReportControl eegReportControl = m_TaskButtons.EegReportControl;
			// Items are reloaded from the reporter before being assigned, so the combo receives
			// the fresh list; strValue is the text to keep selected afterwards.
			eegReportControl.EegReporter.LoadComboItems(frmName, cboName);

			// An unknown cboName returns null here and the next line throws.
			DBComboBox dbComboBox = GetComboByCboName(cboName);
			dbComboBox.ComboItems = eegReportControl.EegReporter.Combos;
			dbComboBox.LoadItems(frmName, cboName, strValue);
		}

		/// <summary>
		/// Opens the item dialog in delete mode for the combo that owns the clicked minus button;
		/// each missing link in the chain quietly aborts.
		/// </summary>
		private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
				return;

			ControlCombo controlCombo = button.Parent as ControlCombo;
			if (controlCombo == null)
				return;

			DBComboBox dbComboBox = controlCombo.DBCombo;
			if (dbComboBox == null)
				return;

			FormAddComboItem formAddComboItem = dbComboBox.AddComboItem;
			if (formAddComboItem == null)
				return;

			formAddComboItem.DialogMode = FormAddComboItem.DialogModeEnum.DeleteItems;
			formAddComboItem.FormName = dbComboBox.FormName;
			formAddComboItem.ComboName = dbComboBox.ComboName;
			formAddComboItem.ItemName = dbComboBox.Text;

			DialogResult result = formAddComboItem.ShowDialog();
			if (result == DialogResult.OK)
			{
				// The dialog may return a different item name after deletion, so the combo text
				// follows it.
				dbComboBox.Text = formAddComboItem.ItemName;

				// Location items can be shared with other tasks, so those tasks are flagged to
				// reload rather than reloaded here.
				if (formAddComboItem.LocationComboItemsUpdated == true)
					SetReloadLocationCombo();

				if (formAddComboItem.ComboItemsUpdated == true)
					ComboBox_ComboItemsChanged(dbComboBox.FormName, dbComboBox.ComboName, formAddComboItem.ItemName);
			}
		}

		/// <summary>
		/// Only a TaskEditorImpl parent with a live report control and task array can pass the
		/// reload request on.
		/// </summary>
		private void SetReloadLocationCombo()
		{
			if (m_ParentDoc == null)
				return;

			TaskEditorImpl taskEditorImpl = m_ParentDoc as TaskEditorImpl;
			if (taskEditorImpl == null)
				return;

			if (taskEditorImpl.EegReportControl != null)
				if (taskEditorImpl.EegReportControl.TasksArray != null)
					taskEditorImpl.EegReportControl.TasksArray.SetReloadLocationCombo(taskEditorImpl);
		}

		/// <summary>
		/// Text edits and committed selections both re-run the parent's comparison for that combo,
		/// keyed by the wrapper name.
		/// </summary>
		private void ControlCombo_Changed(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo controlCombo = sender as ControlCombo;
				if (controlCombo == null)
					return;

				string cboName = controlCombo.Name;
				m_ParentDoc.Compare(cboName);
			}
		}

		private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				ControlCombo controlCombo = sender as ControlCombo;
				if (controlCombo == null)
					return;

				string cboName = controlCombo.Name;
				m_ParentDoc.Compare(cboName);
			}
		}
		
		private void ComboBoxAmplitude_Load(object sender, System.EventArgs e)
		{
			ControlCombo controlCombo = sender as ControlCombo;
			if (controlCombo == null)
				return;

			// Drops any text selection when the Amplitude combo loads.
			controlCombo.DBCombo.SelectionLength = 0;
		}
		#endregion
	}
}
