using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using EEGDatabase;
using EEGServices;
using EEGControls;

namespace EEGTasks
{
	/// <summary>
	/// Summary description for FormNormtorsaNornt.
	/// </summary>
	public class FormNormtorsaNornt : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.ITaskForm
	{
		#region Generated Class Member Implementations

        private EEGControls.ControlTaskButtons m_TaskButtons;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		public System.Windows.Forms.Label LabelNV;
		public System.Windows.Forms.ImageList imageList1;
		#endregion
		private System.Windows.Forms.Label label5;
		public EEGControls.ControlCombo ComboBoxAmount;
		public EEGControls.ControlCombo ComboBoxCharacter;
		public EEGControls.ControlCombo ComboBoxAmplitude;
		public EEGControls.ControlCombo ComboBoxLaterality;
		public EEGControls.ControlCombo ComboBoxLocation;
		private System.ComponentModel.IContainer components;

		#region Constructor
		public FormNormtorsaNornt()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Connect controls to their properties		
            ComboBoxAmount.DBCombo.AppendToTable = true;
            ComboBoxAmount.DBCombo.Caption = "Normal Variants Amount";
            ComboBoxAmount.DBCombo.ComboItems = null;
            ComboBoxAmount.DBCombo.ComboName = "cboNormtorsaNorntsAmount";
            ComboBoxAmount.DBCombo.EditorForm = null;
            ComboBoxAmount.DBCombo.FormName = "frmNormtorsaNornts";

            ComboBoxAmplitude.DBCombo.AppendToTable = true;
            ComboBoxAmplitude.DBCombo.Caption = "Normal Variants Amplitude";
            ComboBoxAmplitude.DBCombo.ComboItems = null;
            ComboBoxAmplitude.DBCombo.ComboName = "cboNormtorsaNorntsAmplitude";
            ComboBoxAmplitude.DBCombo.EditorForm = null;
            ComboBoxAmplitude.DBCombo.FormName = "frmNormtorsaNornts";

            ComboBoxCharacter.DBCombo.AppendToTable = true;
            ComboBoxCharacter.DBCombo.Caption = "Normal Variants Character";
            ComboBoxCharacter.DBCombo.ComboItems = null;
            ComboBoxCharacter.DBCombo.ComboName = "cboNormtorsaNorntsCharacter";
            ComboBoxCharacter.DBCombo.EditorForm = null;
            ComboBoxCharacter.DBCombo.FormName = "frmNormtorsaNornts";

            ComboBoxLaterality.DBCombo.AppendToTable = true;
            ComboBoxLaterality.DBCombo.Caption = "Normal Variants Laterality";
            ComboBoxLaterality.DBCombo.ComboItems = null;
            ComboBoxLaterality.DBCombo.ComboName = "cboNormtorsaNorntsLaterality";
            ComboBoxLaterality.DBCombo.EditorForm = null;
            ComboBoxLaterality.DBCombo.FormName = "frmNormtorsaNornts";

            ComboBoxLocation.DBCombo.AppendToTable = true;
            ComboBoxLocation.DBCombo.Caption = "Normal Variants Location";
            ComboBoxLocation.DBCombo.ComboItems = null;
            ComboBoxLocation.DBCombo.ComboName = "cboNormtorsaNorntsLocation";
            ComboBoxLocation.DBCombo.EditorForm = null;
            ComboBoxLocation.DBCombo.FormName = "frmNormtorsaNornts";
        }

		#endregion

		#region User Code

        private EEGServices.EditorImpl m_ParentDoc;	// Parent Doc (not the form)

		#endregion

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EEGTasks.FormNormtorsaNornt));
            this.LabelNV = new System.Windows.Forms.Label();
            this.m_TaskButtons = new EEGControls.ControlTaskButtons();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ComboBoxAmount = new EEGControls.ControlCombo();
            this.ComboBoxCharacter = new EEGControls.ControlCombo();
            this.ComboBoxAmplitude = new EEGControls.ControlCombo();
            this.ComboBoxLaterality = new EEGControls.ControlCombo();
            this.ComboBoxLocation = new EEGControls.ControlCombo();
            this.SuspendLayout();
            // 
            // LabelNV
            // 
            this.LabelNV.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(128)));
            this.LabelNV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LabelNV.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelNV.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)));
            this.LabelNV.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelNV.Location = new System.Drawing.Point(0, 0);
            this.LabelNV.Name = "LabelNV";
            this.LabelNV.Size = new System.Drawing.Size(469, 24);
            this.LabelNV.TabIndex = 11;
            this.LabelNV.Text = "Normal Variant 1:";
            this.LabelNV.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(8, 136);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(168, 16);
            this.Label3.TabIndex = 7;
            this.Label3.Text = "Normal Variants Laterality:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(8, 104);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(168, 16);
            this.Label4.TabIndex = 8;
            this.Label4.Text = "Normal Variants Amplitude:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(8, 72);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(168, 16);
            this.Label2.TabIndex = 9;
            this.Label2.Text = "Normal Variants Character:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 40);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(168, 16);
            this.Label1.TabIndex = 10;
            this.Label1.Text = "Normal Variants Amount:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 168);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(168, 16);
            this.label5.TabIndex = 6;
            this.label5.Text = "Normal Variants Location:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ComboBoxAmount
            // 
            this.ComboBoxAmount.Location = new System.Drawing.Point(176, 40);
            this.ComboBoxAmount.Name = "ComboBoxAmount";
            this.ComboBoxAmount.Size = new System.Drawing.Size(272, 21);
            this.ComboBoxAmount.TabIndex = 12;
            this.ComboBoxAmount.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxAmount.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmount.Validating += new System.ComponentModel.CancelEventHandler(this.ComboBoxAmount_Validating);
            this.ComboBoxAmount.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxAmount.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmount.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            this.ComboBoxAmount.ComboSelectedIndexChanged += new System.EventHandler(this.ComboBoxAmount_SelectedIndexChanged);
            this.ComboBoxAmount.ComboValidating += new System.ComponentModel.CancelEventHandler(this.ComboBoxAmount_Validating);
            // 
            // ComboBoxCharacter
            // 
            this.ComboBoxCharacter.Location = new System.Drawing.Point(176, 72);
            this.ComboBoxCharacter.Name = "ComboBoxCharacter";
            this.ComboBoxCharacter.Size = new System.Drawing.Size(272, 21);
            this.ComboBoxCharacter.TabIndex = 13;
            this.ComboBoxCharacter.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxCharacter.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxCharacter.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxCharacter.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxCharacter.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxAmplitude
            // 
            this.ComboBoxAmplitude.Location = new System.Drawing.Point(176, 104);
            this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
            this.ComboBoxAmplitude.Size = new System.Drawing.Size(272, 21);
            this.ComboBoxAmplitude.TabIndex = 14;
            this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmplitude.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxLaterality
            // 
            this.ComboBoxLaterality.Location = new System.Drawing.Point(176, 136);
            this.ComboBoxLaterality.Name = "ComboBoxLaterality";
            this.ComboBoxLaterality.Size = new System.Drawing.Size(272, 21);
            this.ComboBoxLaterality.TabIndex = 15;
            this.ComboBoxLaterality.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxLaterality.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLaterality.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxLaterality.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLaterality.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxLocation
            // 
            this.ComboBoxLocation.Location = new System.Drawing.Point(176, 168);
            this.ComboBoxLocation.Name = "ComboBoxLocation";
            this.ComboBoxLocation.Size = new System.Drawing.Size(272, 21);
            this.ComboBoxLocation.TabIndex = 66;
            this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // FormNormtorsaNornt
            // 
            this.Controls.Add(this.ComboBoxLocation);
            this.Controls.Add(this.ComboBoxLaterality);
            this.Controls.Add(this.ComboBoxAmplitude);
            this.Controls.Add(this.ComboBoxCharacter);
            this.Controls.Add(this.ComboBoxAmount);
            this.Controls.Add(this.m_TaskButtons);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.LabelNV);
            this.Name = "FormNormtorsaNornt";
            this.Size = new System.Drawing.Size(469, 497);
            this.ResumeLayout(false);

        }
		#endregion

		#region Event Handlers

		public bool OnShow()
		{
			// Amount gets focus first because its value decides whether the other fields are
			// shown.
			ActiveControl = ComboBoxAmount;
            SetupFields(true);
            // OnShow always returns false.
            return false;
        }

		#endregion

        #region IEditorsForm Members

        public void OnChangeControl(Control sender)
        {
            ActiveControl = sender;
        }

        public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                // Enter moves focus by the active control's Name, so renaming a combo in the
                // designer silently breaks this chain.
                switch (ActiveControl.Name)
                {
                    // Enter on Amount moves to Character only while Character is visible. When
                    // Amount is "none" the other fields are hidden, so Enter ends the panel
                    // instead.
                    case "ComboBoxAmount":
                        if (ComboBoxCharacter.Visible)
                            ComboBoxCharacter.Select();
                        else
                        {
                            if (m_ParentDoc != null)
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

                    // Location is the last field in the Enter order, so Enter here hands control
                    // back to the parent editor.
                    case "ComboBoxLocation":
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
            EEGControls.ControlTaskButtons cb = m_TaskButtons;
            cb.EegReportControl = eegReportControl;
            // In the quick-setup sample the More button is hidden. Undo and Done always start
            // disabled here, whatever the designer set.
            if (m_ParentDoc.Sample ==
                (int)EEGReportControl.TTaskEditorSampleNumber.TTESN_TaskQuickSetup)
            {
                ((Button)cb[EEGReportControl.TTaskButtons.More]).Visible = false;
            }
            cb[EEGReportControl.TTaskButtons.Undo].Enabled = false;
            cb[EEGReportControl.TTaskButtons.Done].Enabled = false;

            // Adjust is called after the visibility and enabled changes so that it works from the
            // final button state.
            cb.Adjust();
        }

        #endregion

		#region User Methods
        
		/// <summary>
		/// The names must match the ComboName values set in the constructor. An unknown name
		/// returns null, which ComboBox_ComboItemsChanged then dereferences.
		/// </summary>
		public EEGControls.DBComboBox GetComboByCboName(string cboName)
		{
			switch(cboName)
			{
                case "cboNormtorsaNorntsAmount" : return ComboBoxAmount.DBCombo;
                case "cboNormtorsaNorntsAmplitude" : return ComboBoxAmplitude.DBCombo;
                case "cboNormtorsaNorntsCharacter" : return ComboBoxCharacter.DBCombo;
                case "cboNormtorsaNorntsLaterality": return ComboBoxLaterality.DBCombo;
                case "cboNormtorsaNorntsLocation": return ComboBoxLocation.DBCombo;
			}
			return null;
		}

		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
        }

        public void SetupFields(bool isShowing)
        {
            // Only the exact word "none" after trimming hides the other fields; "None" or "none."
            // keeps them visible, since the comparison is case-sensitive.
            bool blnEnableOtherFields = ComboBoxAmount.DBCombo.Text.Trim() != "none";

            // Check if Amout value is being changed to 'none'
            // If so ask user if to reset defaults for the report text
            if (!blnEnableOtherFields && m_ParentDoc != null)
            {
                // The cast uses "as", so a parent editor that is not an EditorNormtorsaNornt gives
                // null here and the IsLoading check below throws.
                EEGTasks.EditorNormtorsaNornt NormtorsaNorntEditor = m_ParentDoc as EEGTasks.EditorNormtorsaNornt;
                // The reset prompt appears only for a change the user makes. OnShow and Validating
                // pass isShowing as true, and loading sets IsLoading, so a report that already
                // holds "none" opens without a dialog.
                if (!NormtorsaNorntEditor.IsLoading && !isShowing)
                {
                    string sMessage = "Amount value is being changed to 'none'.\n\n" +
                        "Press 'Yes' if you want to reset other values to defaults.";
                    DialogResult dlgResult = MessageBox.Show(sMessage, "EEG Reporter",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (dlgResult == DialogResult.Yes)
                        NormtorsaNorntEditor.ResetToDefaults();
                }
            }

            // Visibility is set after the reset prompt, so the fields are hidden once any reset to
            // defaults has run.
            ComboBoxCharacter.Visible = blnEnableOtherFields;
            ComboBoxAmplitude.Visible = blnEnableOtherFields;
            ComboBoxLaterality.Visible = blnEnableOtherFields;
            ComboBoxLocation.Visible = blnEnableOtherFields;

            // Clearing the selection keeps the combo text from staying highlighted after the
            // fields are shown again.
            ComboBoxCharacter.DBCombo.Select(0, 0);
            ComboBoxAmplitude.DBCombo.Select(0, 0);
            ComboBoxLaterality.DBCombo.Select(0, 0);
            ComboBoxLocation.DBCombo.Select(0, 0);
        }
        #endregion

        /// <summary>
        /// Only a selection change in Amount can bring up the reset prompt.
        /// </summary>
        private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetupFields(false);
        }

        /// <summary>
        /// Validating calls SetupFields with true so leaving Amount updates field visibility
        /// without asking about a reset. Amount's Validating and ComboValidating both call this
        /// handler.
        /// </summary>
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

        private void m_TaskButtons_MoreClicked(object sender, System.EventArgs e)
        {
            m_TaskButtons.EegReportControl.TasksArray.More();
        }
        
        /// <summary>
        /// ComboItemsChanged event handler.
        /// </summary>
        private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
        {
            // Only lists that belong to this panel are reloaded. Every combo here uses the
            // FormName "frmNormtorsaNornts".
            if (frmName == "frmNormtorsaNornts")
            {
                // LoadComboItems fills EegReporter.Combos, so it must run before Combos is handed
                // to the combo below.
                m_TaskButtons.EegReportControl.EegReporter.LoadComboItems(frmName, cboName);
                DBComboBox cb = GetComboByCboName(cboName);
                cb.ComboItems = m_TaskButtons.EegReportControl.EegReporter.Combos;
                cb.LoadItems(frmName, cboName, strValue);
            }
        }
        
        /// <summary>
        /// Combo Focus Leave event handler.
        /// </summary>
        private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
        {
            if (m_ParentDoc != null)
            {
                EEGControls.ControlCombo cmbControl = sender as EEGControls.ControlCombo;
                if (cmbControl == null)
                    return;

                // The parent editor compares by control name, so the Name of each combo is part of
                // the contract with the editor.
                m_ParentDoc.Compare(cmbControl.Name);
            }
        }

        /// <summary>
        /// Combo Changed event handler.
        /// </summary>
        private void ControlCombo_Changed(object sender, System.EventArgs e)
        {
            if (m_ParentDoc != null)
            {
                EEGControls.ControlCombo cmbControl = sender as EEGControls.ControlCombo;
                if (cmbControl == null)
                    return;
                m_ParentDoc.Compare(cmbControl.Name);
            }
        }

        /// <summary>
        /// Deletion item event handler.
        /// </summary>
        private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
        {
            // The event's sender is the minus button inside the ControlCombo, not the combo
            // itself, so the combo is found through the button's Parent.
            System.Windows.Forms.Button btn = sender as System.Windows.Forms.Button;
            if (btn == null)
                return;

            EEGControls.ControlCombo cmbControl = btn.Parent as EEGControls.ControlCombo;
            if (cmbControl == null)
                return;

            EEGControls.DBComboBox cmbDBCombo = cmbControl.DBCombo;
            if (cmbDBCombo == null)
                return;

            EEGControls.FormAddComboItem frmItem = cmbDBCombo.AddComboItem;
            if (frmItem == null) 
                return;

            // Mark AddComboItems Item Form in Delete Mode
            frmItem.DialogMode = EEGControls.FormAddComboItem.DialogModeEnum.DeleteItems;
            // The dialog is told which form and list to delete from, and which item is current,
            // before it opens.
            frmItem.FormName = cmbDBCombo.FormName;
            frmItem.ComboName = cmbDBCombo.ComboName;
            frmItem.ItemName = cmbDBCombo.Text;

            DialogResult dlgResult = frmItem.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                // After a deletion the combo shows the item name the dialog returns, which can
                // differ from the one that was deleted.
                cmbDBCombo.Text = frmItem.ItemName;

                // The Location list is shared with other tasks, so its reload is flagged through
                // the TasksArray and not done only here.
                if (frmItem.LocationComboItemsUpdated)
                    SetReloadLocationCombo();		// Need to force relaoding of Location Combo

                // The list is rebuilt with the returned item as the current value, so the combo's
                // items and its text stay consistent.
                if (frmItem.ComboItemsUpdated)
                    ComboBox_ComboItemsChanged(cmbDBCombo.FormName, cmbDBCombo.ComboName, frmItem.ItemName);
            }
        }

        private void SetReloadLocationCombo()
        {
            // Need to force relaoding of Location Combo
            if (m_ParentDoc == null)
                return;

            EEGServices.TaskEditorImpl eei = m_ParentDoc as EEGServices.TaskEditorImpl;
            if (eei == null)
                return;

            if (eei.EegReportControl != null)
            {
                EEGReportControl.TasksArray ta = eei.EegReportControl.TasksArray;
                if (ta != null)
                    ta.SetReloadLocationCombo(eei);
            }
        }

    }
}
