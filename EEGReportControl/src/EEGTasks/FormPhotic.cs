/*
 * Hosts the photic stimulation page of a report editor as a user control with five database-backed
 * combos: amount, character, amplitude, laterality and location. When the amount combo reads "not
 * done", SetupFields hides the other four and, after a user change, can offer to reset them
 * through the parent editor. Edits and focus loss on any combo are passed to the parent editor's
 * Compare, keyed by the control's name. Initialize must supply the parent editor before change
 * tracking, Enter-key leaving and resetting take effect. SetupButtons must attach the report
 * control before the task buttons or the item reload can reach TasksArray or EegReporter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Report;
using EEGDBAccess;
using EEGControls;

namespace EEGTasks
{
    /// <summary>
    /// Photic Stimulation
    /// </summary>
    public class FormPhotic : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.ITaskForm
    {
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label Label3;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.Label Label2;
        private System.Windows.Forms.Label Label1;
        private EEGControls.ControlTaskButtons m_TaskButtons;
        public System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label LabelPhotic;
        public EEGControls.ControlCombo ComboBoxAmount;
        public EEGControls.ControlCombo ComboBoxCharacter;
        public EEGControls.ControlCombo ComboBoxAmplitude;
        public EEGControls.ControlCombo ComboBoxLaterality;
        public EEGControls.ControlCombo ComboBoxLocation;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays null until Initialize is called, and handlers that use it check for null and then
        /// do nothing.
        /// </summary>
        private EEGServices.EditorImpl m_ParentDoc = null;

        public FormPhotic()
        {
            InitializeComponent();

            // ComboBoxAmount
            ComboBoxAmount.DBCombo.AppendToTable = true;
            // Caption, ComboName and FormName identify each combo in the item tables. The
            // "frmPhotic" and "cbo..." names must match the cases in GetComboByCboName and the
            // form check in ComboBox_ComboItemsChanged, or item reloads will not find the combo.
            ComboBoxAmount.DBCombo.Caption = "Photic Amount";
            // Items start empty and are filled in ComboBox_ComboItemsChanged from the reporter's
            // loaded combo list.
            ComboBoxAmount.DBCombo.ComboItems = null;
            ComboBoxAmount.DBCombo.ComboName = "cboPhoticAmount";
            ComboBoxAmount.DBCombo.EditorForm = null;
            ComboBoxAmount.DBCombo.FormName = "frmPhotic";

            // ComboBoxAmplitude
            ComboBoxAmplitude.DBCombo.AppendToTable = true;
            ComboBoxAmplitude.DBCombo.Caption = "Photic Amplitude";
            ComboBoxAmplitude.DBCombo.ComboItems = null;
            ComboBoxAmplitude.DBCombo.ComboName = "cboPhoticAmplitude";
            ComboBoxAmplitude.DBCombo.EditorForm = null;
            ComboBoxAmplitude.DBCombo.FormName = "frmPhotic";

            // ComboBoxCharacter
            ComboBoxCharacter.DBCombo.AppendToTable = true;
            ComboBoxCharacter.DBCombo.Caption = "Photic Character";
            ComboBoxCharacter.DBCombo.ComboItems = null;
            ComboBoxCharacter.DBCombo.ComboName = "cboPhoticCharacter";
            ComboBoxCharacter.DBCombo.EditorForm = null;
            ComboBoxCharacter.DBCombo.FormName = "frmPhotic";

            // ComboBoxLaterality
            ComboBoxLaterality.DBCombo.AppendToTable = true;
            ComboBoxLaterality.DBCombo.Caption = "Photic Laterality";
            ComboBoxLaterality.DBCombo.ComboItems = null;
            ComboBoxLaterality.DBCombo.ComboName = "cboPhoticLaterality";
            ComboBoxLaterality.DBCombo.EditorForm = null;
            ComboBoxLaterality.DBCombo.FormName = "frmPhotic";

            // ComboBoxLocation
            ComboBoxLocation.DBCombo.AppendToTable = true;
            ComboBoxLocation.DBCombo.Caption = "Photic Location";
            ComboBoxLocation.DBCombo.ComboItems = null;
            ComboBoxLocation.DBCombo.ComboName = "cboPhoticLocation";
            ComboBoxLocation.DBCombo.EditorForm = null;
            ComboBoxLocation.DBCombo.FormName = "frmPhotic";
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        // <summary>
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPhotic));
            this.LabelPhotic = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.m_TaskButtons = new EEGControls.ControlTaskButtons();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ComboBoxAmount = new EEGControls.ControlCombo();
            this.ComboBoxCharacter = new EEGControls.ControlCombo();
            this.ComboBoxAmplitude = new EEGControls.ControlCombo();
            this.ComboBoxLaterality = new EEGControls.ControlCombo();
            this.ComboBoxLocation = new EEGControls.ControlCombo();
            this.SuspendLayout();
            // 
            // LabelPhotic
            // 
            this.LabelPhotic.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255)));
            this.LabelPhotic.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelPhotic.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelPhotic.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelPhotic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelPhotic.Location = new System.Drawing.Point(0, 0);
            this.LabelPhotic.Name = "LabelPhotic";
            this.LabelPhotic.Size = new System.Drawing.Size(469, 24);
            this.LabelPhotic.TabIndex = 6;
            this.LabelPhotic.Text = "Photic Stimulation:";
            this.LabelPhotic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 136);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(136, 16);
            this.label5.TabIndex = 7;
            this.label5.Text = "Photic Laterality:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(8, 104);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(136, 16);
            this.Label3.TabIndex = 8;
            this.Label3.Text = "Photic Amplitude:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(8, 72);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(136, 16);
            this.Label4.TabIndex = 9;
            this.Label4.Text = "Photic Character:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(8, 168);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(136, 16);
            this.Label2.TabIndex = 6;
            this.Label2.Text = "Photic Location:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 40);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(136, 16);
            this.Label1.TabIndex = 10;
            this.Label1.Text = "Photic Amount:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ComboBoxAmount
            // 
            this.ComboBoxAmount.Location = new System.Drawing.Point(152, 40);
            this.ComboBoxAmount.Name = "ComboBoxAmount";
            this.ComboBoxAmount.Size = new System.Drawing.Size(280, 21);
            this.ComboBoxAmount.TabIndex = 11;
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
            this.ComboBoxCharacter.Location = new System.Drawing.Point(152, 72);
            this.ComboBoxCharacter.Name = "ComboBoxCharacter";
            this.ComboBoxCharacter.Size = new System.Drawing.Size(280, 21);
            this.ComboBoxCharacter.TabIndex = 12;
            this.ComboBoxCharacter.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxCharacter.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxCharacter.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxCharacter.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxCharacter.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxAmplitude
            // 
            this.ComboBoxAmplitude.Location = new System.Drawing.Point(152, 104);
            this.ComboBoxAmplitude.Name = "ComboBoxAmplitude";
            this.ComboBoxAmplitude.Size = new System.Drawing.Size(280, 21);
            this.ComboBoxAmplitude.TabIndex = 13;
            this.ComboBoxAmplitude.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxAmplitude.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmplitude.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxAmplitude.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxAmplitude.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxLaterality
            // 
            this.ComboBoxLaterality.Location = new System.Drawing.Point(152, 134);
            this.ComboBoxLaterality.Name = "ComboBoxLaterality";
            this.ComboBoxLaterality.Size = new System.Drawing.Size(280, 21);
            this.ComboBoxLaterality.TabIndex = 14;
            this.ComboBoxLaterality.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxLaterality.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLaterality.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxLaterality.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLaterality.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // ComboBoxLocation
            // 
            this.ComboBoxLocation.Location = new System.Drawing.Point(152, 166);
            this.ComboBoxLocation.Name = "ComboBoxLocation";
            this.ComboBoxLocation.Size = new System.Drawing.Size(280, 21);
            this.ComboBoxLocation.TabIndex = 15;
            this.ComboBoxLocation.MinusButtonClicked += new System.EventHandler(this.ControlCombo_MinusButtonClicked);
            this.ComboBoxLocation.ComboTextChanged += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLocation.ComboFocusLeave += new System.EventHandler(this.ControlCombo_ComboFocusLeave);
            this.ComboBoxLocation.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Changed);
            this.ComboBoxLocation.ComboItemsChanged += new EEGControls.ComboItemsChangedHandler(this.ComboBox_ComboItemsChanged);
            // 
            // FormPhotic
            // 
            this.Controls.Add(this.ComboBoxLocation);
            this.Controls.Add(this.ComboBoxLaterality);
            this.Controls.Add(this.ComboBoxAmplitude);
            this.Controls.Add(this.ComboBoxCharacter);
            this.Controls.Add(this.ComboBoxAmount);
            this.Controls.Add(this.m_TaskButtons);
            this.Controls.Add(this.LabelPhotic);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Name = "FormPhotic";
            this.Size = new System.Drawing.Size(469, 497);
            this.ResumeLayout(false);

        }
        #endregion

        // Show the form
        public bool OnShow()
        {
            // Move active to the first control
            this.ActiveControl = ComboBoxAmount;
            // Setup fields depending on selection
            SetupFields(true);
            // We are done
            return false;
        }

        // Change control
        public void OnChangeControl(Control sender)
        {
            // Lets the host move focus to a given control on this page.
            this.ActiveControl = sender;
        }

        // Handle keyboard navigation
        public void KeyDownImpl(object sender, KeyEventArgs e)
        {
            // Check modifiers
            if((e.KeyCode == System.Windows.Forms.Keys.Enter) && (e.Modifiers == 0))
            {
                // Process Enter key here
                switch(this.ActiveControl.Name)
                {
                    // Enter on the amount combo moves to character only while it is visible. When
                    // amount is "not done", the other combos are hidden, so Enter leaves the task
                    // through the parent editor instead.
                    case "ComboBoxAmount":
                        if(ComboBoxCharacter.Visible)
                        {
                            ComboBoxCharacter.Select();
                        }
                        else
                        {
                            // Move to last control
                            if(m_ParentDoc != null)
                            {
                                m_ParentDoc.LastControlLeave();
                            }
                        }
                        break;
                    // Enter walks the combos in the fixed order character, amplitude, laterality,
                    // location, matching their top-to-bottom layout.
                    case "ComboBoxCharacter":
                        ComboBoxAmplitude.Select();
                        break;
                    case "ComboBoxAmplitude":
                        ComboBoxLaterality.Select();
                        break;
                    case "ComboBoxLaterality":
                        ComboBoxLocation.Select();
                        break;
                    // Enter on the last combo hands control back to the parent editor rather than
                    // wrapping to the first field.
                    case "ComboBoxLocation":
                        // Move to last control
                        if(m_ParentDoc != null)
                        {
                            m_ParentDoc.LastControlLeave();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Exposes the button bar so SetupButtons and the click handlers share one instance.
        /// </summary>
        public ControlTaskButtons TaskButtons
        {
            get { return m_TaskButtons; }
        }

        // Get task editor document
        public EEGServices.EditorImpl ParentDoc
        {
            get { return m_ParentDoc; }
        }

        /// <summary>
        /// Attaches the report control that the Done, Next, Prev and Undo handlers and the item
        /// reload reach through TaskButtons. The designer sets it to null, so those paths would
        /// throw a NullReferenceException if this has not been called.
        /// </summary>
        public void SetupButtons(EEGControls.EegReportControl eegReportControl)
        {
            // Replaces Task Common Buttons
            ControlTaskButtons cb = TaskButtons;
            cb.EegReportControl = eegReportControl;
            // Hides More and starts Undo and Done disabled, then lets the button bar re-lay itself
            // out.
            Button CtlBtnMore = cb[EEGReportControl.TTaskButtons.More];
            CtlBtnMore.Visible = false;
            Button CtlBtnUndo = cb[EEGReportControl.TTaskButtons.Undo];
            CtlBtnUndo.Enabled = false;
            Button CtlBtnDone = cb[EEGReportControl.TTaskButtons.Done];
            CtlBtnDone.Enabled = false;
            cb.Adjust();
        }

        //GetComboByCboName
        public EEGControls.DBComboBox GetComboByCboName(string cboName)
        {
            // Return combo by its internal name
            switch(cboName)
            {
                // Maps the internal names set in the constructor back to their combos. Any other
                // name yields null at the end.
                case "cboPhoticAmount":
                    return ComboBoxAmount.DBCombo;
                case "cboPhoticAmplitude":
                    return ComboBoxAmplitude.DBCombo;
                case "cboPhoticCharacter":
                    return ComboBoxCharacter.DBCombo;
                case "cboPhoticLaterality":
                    return ComboBoxLaterality.DBCombo;
                case "cboPhoticLocation":
                    return ComboBoxLocation.DBCombo;
            }
            return null;
        }

        // Initialize parent edit document
        public void Initialize(EEGServices.EditorImpl pParentDoc)
        {
            // Stores the editor used for change comparison, Enter-key leaving, defaults reset and
            // location reload.
            m_ParentDoc = pParentDoc;
        }

        // Setup fields
        public void SetupFields(bool isShowing)
        {
            // Check Amount combo value
            bool bEnabled = (ComboBoxAmount.DBCombo.Text.Trim() != "not done");

            // Check for value changed by user in a running document
            if((bEnabled == false) && (m_ParentDoc != null))
            {
                // The reset branch needs the parent to be an EditorPhotic. The result of the cast
                // is used without a null check.
                EditorPhotic EediditorPhoticDoc = m_ParentDoc as EditorPhotic;
                // Skips the prompt while the editor is filling the combos with stored data, so
                // loading a "not done" record asks nothing.
                if(EediditorPhoticDoc.IsLoading == false)   // Not while initial data loading
                {
                    // Only ComboBoxAmount_SelectedIndexChanged passes false. OnShow and validation
                    // pass true, so they update visibility without asking the user.
                    if(!isShowing)
                    {
                        // Ask if we should to reset all combos to defaults
                        string msg = "Amount value is being changed to 'not done'.\n\n" +
                            "Press 'Yes' if you want to reset other values to defaults.";
                        // For example, if the user selects "not done", the text trims to "not
                        // done", so bEnabled is false and this Yes/No question appears. Choosing
                        // No hides the fields but keeps their values.
                        DialogResult dr = MessageBox.Show(msg, "EEG Reporter", 
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        // Reset combos
                        if(dr == DialogResult.Yes)
                        {
                            EediditorPhoticDoc.ResetToDefaults();
                        }
                    }
                }
            }

            // Visibility follows the amount text after trimming. "  not done " hides all four
            // combos, and any other text, including empty, shows them.
            ComboBoxCharacter.Visible = bEnabled;
            ComboBoxAmplitude.Visible = bEnabled;
            ComboBoxLaterality.Visible = bEnabled;
            ComboBoxLocation.Visible = bEnabled;
            // Runs on all four combos whether they are shown or hidden.
            ComboBoxAmplitude.DBCombo.Select(0, 0);
            ComboBoxCharacter.DBCombo.Select(0, 0);
            ComboBoxLaterality.DBCombo.Select(0, 0);
            ComboBoxLocation.DBCombo.Select(0, 0);
        }

        //
        // Event Handlers ===========
        //

        private void ComboBoxAmount_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Setup fields depending on selection
            SetupFields(false);
        }

        /// <summary>
        /// Validation re-applies visibility with isShowing true, so typed text that reaches "not
        /// done" hides the fields without the reset prompt.
        /// </summary>
        private void ComboBoxAmount_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Setup fields depending on selection
            SetupFields(true);
        }

        /// <summary>
        /// Each task button forwards to the shared TasksArray of the report control attached in
        /// SetupButtons.
        /// </summary>
        private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
        {
            // TasksArray Done
            TaskButtons.EegReportControl.TasksArray.Done();
        }

        private void m_TaskButtons_NextClicked(object sender, System.EventArgs e)
        {
            // TasksArray Next
            TaskButtons.EegReportControl.TasksArray.Next();
        }

        private void m_TaskButtons_PrevClicked(object sender, System.EventArgs e)
        {
            // TasksArray Prev
            TaskButtons.EegReportControl.TasksArray.Prev();
        }

        private void m_TaskButtons_UndoClicked(object sender, System.EventArgs e)
        {
            // TasksArray Undo
            TaskButtons.EegReportControl.TasksArray.Undo();
        }

        // Combo items changed
        private void ComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
        {
            // Ignores notifications raised for other forms' combos.
            if(frmName != "frmPhotic") return;
            // Reload combo items
            TaskButtons.EegReportControl.EegReporter.LoadComboItems(frmName, cboName);
            // Null for a name not listed in GetComboByCboName. The next line uses the result
            // without a check.
            EEGControls.DBComboBox dbCombo = GetComboByCboName(cboName);
            dbCombo.ComboItems = TaskButtons.EegReportControl.EegReporter.Combos;
            // strValue becomes the value the reloaded combo shows.
            dbCombo.LoadItems(frmName, cboName, strValue);
        }

        /// <summary>
        /// Leaving a combo asks the parent editor to compare that field by the control's Name, for
        /// example "ComboBoxAmount".
        /// </summary>
        private void ControlCombo_ComboFocusLeave(object sender, System.EventArgs e)
        {
            // Compare changes
            if(m_ParentDoc != null)
            {
                ControlCombo CtrlCombo = sender as ControlCombo;
                if(CtrlCombo == null) return;
                m_ParentDoc.Compare(CtrlCombo.Name);
            }
        }

        // Text control changed event
        private void ControlCombo_Changed(object sender, System.EventArgs e)
        {
            // Compare changes
            if(m_ParentDoc != null)
            {
                ControlCombo CtrlCombo = sender as ControlCombo;
                if(CtrlCombo == null) return;
                m_ParentDoc.Compare(CtrlCombo.Name);
            }
        }

        // Minus button clicked
        private void ControlCombo_MinusButtonClicked(object sender, System.EventArgs e)
        {
            // Cast sender to Button
            Button CtrlBtn = sender as Button;
            // The event is raised with the combo's inner button as sender, so the owning
            // ControlCombo is found through its Parent.
            if(CtrlBtn == null) return;

            // Cast passed control to internal ControlCombo
            ControlCombo ctrlCombo = CtrlBtn.Parent as ControlCombo;
            if(ctrlCombo == null) return;

            // Get combo box
            EEGControls.DBComboBox dbCombo = ctrlCombo.DBCombo;
            if(dbCombo == null) return;

            // Get dialog
            EEGControls.FormAddComboItem form = dbCombo.AddComboItem;
            if(form == null) return;

            // Set parameters for FormAddComboItem class instance
            form.DialogMode = EEGControls.FormAddComboItem.DialogModeEnum.DeleteItems;
            form.FormName = dbCombo.FormName;
            form.ComboName = dbCombo.ComboName;
            form.ItemName = dbCombo.Text;   // Current text

            // Show 'AddComboItem' dialog
            DialogResult dr = form.ShowDialog();
            // Cancel leaves the combo and item tables untouched.
            if(dr == DialogResult.OK)
            {
                // Set new selection
                dbCombo.Text = form.ItemName;

                // Reload Location combo if it was requested from FormAddComboItem
                if(form.LocationComboItemsUpdated)
                {
                    // Location combo for this task changed and must be refreshed
                    SetReloadLocationCombo();
                }

                // Check if reload needed
                if(form.ComboItemsUpdated)
                {
                    // Reuses the items-changed path so the dialog's edits reload this combo's list
                    // and select the returned item.
                    ComboBox_ComboItemsChanged(dbCombo.FormName, dbCombo.ComboName, form.ItemName);
                }
            }   //OK
        }

        // Set Location combo reload flag
        private void SetReloadLocationCombo()
        {
            // CurrentTask instance should be setup
            if(m_ParentDoc == null) return;

            // Cast
            TaskEditorImpl TskEdtrImplDoc = m_ParentDoc as TaskEditorImpl;
            // Only a TaskEditorImpl parent can reach TasksArray, and other parent types make this
            // a no-op.
            if(TskEdtrImplDoc == null) return;

            // Test
            if(TskEdtrImplDoc.EegReportControl != null)
            {
                TasksArray tasks = TskEdtrImplDoc.EegReportControl.TasksArray;
                if(tasks != null)
                {
                    // Marks the location combo for reload on the task belonging to this editor.
                    tasks.SetReloadLocationCombo(TskEdtrImplDoc);
                }
            }
        }

    }   //class FormPhotic
}
