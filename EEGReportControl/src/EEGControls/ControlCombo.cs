using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;

namespace EEGControls
{
	/// <summary>
	/// The component of type <b>Graphical Control</b> 
    /// that is formed from combobox and auxiliary button 
    /// to delete items from control.
	/// </summary>
	public class ControlCombo : System.Windows.Forms.UserControl
	{

        /// <summary> Component designer variable.</summary>
        private System.ComponentModel.IContainer components;
        /// <summary> DBComboBox inside.</summary>
        private DBComboBox m_dbComboBox;
		private System.Windows.Forms.Button m_button;
        /// <summary>Defines delegate for event handler to be called when the auxiliary button is clicked.</summary>
        private System.EventHandler MinusButtonClickedDelegate = null;
        /// <summary>Defines delegate for event handler to be called when the combo selected index is changed.</summary>
        private System.EventHandler ComboSelectedIndexChangedDelegate = null;
        /// <summary>Defines delegate for event handler to be called when combo selection change is committed.</summary>
        private System.EventHandler ComboSelectionChangeCommitedDelegate = null;
        /// <summary>Defines delegate for event handler to be called when combo items are changed.</summary>
        private ComboItemsChangedHandler ComboItemsChangedDelegate = null;
        /// <summary>Defines delegate for event handler to be called when focus is lost from combo.</summary>
        private System.EventHandler ComboFocusLeaveDelegate = null;
        /// <summary>Defines delegate for event handler to be called when combo text is validating.</summary>
        private System.ComponentModel.CancelEventHandler ComboValidatingDelegate = null;
		private System.Windows.Forms.ImageList imageList1;
        /// <summary>Defines delegate for event handler to be called when combo text is changed.</summary>
        private System.EventHandler ComboTextChangedDelegate = null;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary> Event that fires when minus button is clicked.</summary>
        [Category("CCAction")]
        [Description("Fired when minus button is clicked.")]
        public event System.EventHandler MinusButtonClicked
        {
            add
            {
                MinusButtonClickedDelegate += value;
            }
            remove
            {
                MinusButtonClickedDelegate -= value;
            }
        } //public event System.EventHandler MinusButtonClicked

        /// <summary> Event that fires when combo selected index is changed.</summary>
        [Category("CCAction")]
        [Description("Fired when combo selected index is changed.")]
        public event System.EventHandler ComboSelectedIndexChanged
        {
            add
            {
                ComboSelectedIndexChangedDelegate += value;
            }
            remove
            {
                ComboSelectedIndexChangedDelegate -= value;
            }
        } //public event System.EventHandler ComboSelectedIndexChanged 

        /// <summary> Event that fires when combo selection change is commited.</summary>
        [Category("CCAction")]
        [Description("Fired when combo selection change is commited.")]
        public event System.EventHandler ComboSelectionChangeCommited
        {
            add
            {
                ComboSelectionChangeCommitedDelegate += value;
            }
            remove
            {
                ComboSelectionChangeCommitedDelegate -= value;
            }
        } //public event System.EventHandler ComboSelectionChangeCommited 

        /// <summary> Event that fires when combo items are changed.</summary>
        [Category("CCAction")]
        [Description("Fired when combo items were changed.")]
        public event ComboItemsChangedHandler ComboItemsChanged
        {
            add
            {
                ComboItemsChangedDelegate += value;
            }
            remove
            {
                ComboItemsChangedDelegate -= value;
            }
        } //public event ComboItemsChangedHandler ComboItemsChanged 

        /// <summary> Event that fires when focus is lost from combo.</summary>
        [Category("CCAction")]
        [Description("Fired when focus is lost from combo.")]
        public event System.EventHandler ComboFocusLeave
        {
            add
            {
                ComboFocusLeaveDelegate += value;
            }
            remove
            {
                ComboFocusLeaveDelegate -= value;
            }
        } //public event System.EventHandler ComboFocusLeave 

        /// <summary> Event that fires when combo is validating.</summary>
        [Category("CCAction")]
        [Description("Fired when combo is validating.")]
        public event System.ComponentModel.CancelEventHandler ComboValidating
        {
            add
            {
                ComboValidatingDelegate += value;
            }
            remove
            {
                ComboValidatingDelegate -= value;
            }
        } //public event System.ComponentModel.CancelEventHandler ComboValidating 

        /// <summary> Event that fires when combo text is changed.</summary>
        [Category("CCAction")]
        [Description("Fired when combo text is changed.")]
        public event System.EventHandler ComboTextChanged
        {
            add
            {
                ComboTextChangedDelegate += value;
            }
            remove
            {
                ComboTextChangedDelegate -= value;
            }
        } //public event System.EventHandler ComboTextChanged 


        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlCombo()
		{
            InitializeComponent();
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
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlCombo));
            this.m_dbComboBox = new DBComboBox();
            this.m_button = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_dbComboBox
            // 
            this.m_dbComboBox.AddComboItem = null;
            this.m_dbComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.m_dbComboBox.AppendToTable = false;
            this.m_dbComboBox.Caption = "";
            this.m_dbComboBox.ComboItems = null;
            this.m_dbComboBox.ComboName = "";
            this.m_dbComboBox.EditorForm = null;
            this.m_dbComboBox.FormName = "";
            this.m_dbComboBox.Location = new System.Drawing.Point(0, 0);
            this.m_dbComboBox.Name = "m_dbComboBox";
            this.m_dbComboBox.ReadCommand = "";
            this.m_dbComboBox.Size = new System.Drawing.Size(144, 21);
            this.m_dbComboBox.TabIndex = 0;
            this.m_dbComboBox.TableName = "tblCombo";
            this.m_dbComboBox.Leave += new System.EventHandler(this.m_dbComboBox_Leave);
            this.m_dbComboBox.SelectionChangeCommitted += new System.EventHandler(m_dbComboBox_SelectionChangeCommitted); ;
            this.m_dbComboBox.Layout += new System.Windows.Forms.LayoutEventHandler(this.m_dbComboBox_Layout);
            this.m_dbComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_dbComboBox_Validating);
            this.m_dbComboBox.ComboItemsChanged += new ComboItemsChangedHandler(this.m_dbComboBox_ComboItemsChanged);
            this.m_dbComboBox.TextChanged += new System.EventHandler(this.m_dbComboBox_TextChanged);
            this.m_dbComboBox.SelectedIndexChanged += new System.EventHandler(this.m_dbComboBox_SelectedIndexChanged);
            this.m_dbComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.m_dbComboBox_DrawItem);
            this.m_dbComboBox.Enter += new System.EventHandler(this.m_dbComboBox_Enter);
            // 
            // m_button
            // 
            this.m_button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.m_button.ImageIndex = 1;
            this.m_button.ImageList = this.imageList1;
            this.m_button.Location = new System.Drawing.Point(143, 1);
            this.m_button.Name = "m_button";
            this.m_button.Size = new System.Drawing.Size(17, 18);
            this.m_button.TabIndex = 1;
            this.toolTip1.SetToolTip(this.m_button,"Delete or edit combo items");
            this.m_button.Click += new System.EventHandler(this.m_button_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ControlCombo
            // 
            this.Controls.Add(this.m_button);
            this.Controls.Add(this.m_dbComboBox);
            this.Name = "ControlCombo";
            this.Size = new System.Drawing.Size(160, 21);
            this.Enter += new System.EventHandler(this.ControlCombo_Enter);
            this.ResumeLayout(false);
        }

		#region Class Event Handlers

        /// <summary>
        /// Raises the MinusButtonClicked event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void m_button_Click(object sender, System.EventArgs e)
		{
            if (MinusButtonClickedDelegate != null)
            {
                MinusButtonClickedDelegate(sender, e);    //raise event
            }
		} //private void m_button_Click(object sender, System.EventArgs e)

        /// <summary>
        /// Raises the ComboSelectedIndexChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_dbComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ComboSelectedIndexChangedDelegate != null)
            {
                ComboSelectedIndexChangedDelegate(this, e);    //raise event
            }
        } //private void m_dbComboBox_SelectedIndexChanged(object sender, System.EventArgs e)

        /// <summary>
        /// Raises the ComboSelectionChangeCommited event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_dbComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if (ComboSelectionChangeCommitedDelegate != null)
            {
                ComboSelectionChangeCommitedDelegate(this, e);    //raise event
            }
        } //private void m_dbComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)

        /// <summary>
        /// Raises the ComboItemsChanged event.
        /// </summary>
        /// <param name="frmName"></param>
        /// <param name="cboName"></param>
        /// <param name="strValue"></param>
        private void m_dbComboBox_ComboItemsChanged(string frmName, string cboName, string strValue)
        {
            if (ComboItemsChangedDelegate != null)
            {
                ComboItemsChangedDelegate(frmName, cboName, strValue);    //raise event
            }
        } //private void m_dbComboBox_ComboItemsChanged(string frmName,

        /// <summary>
        /// Raises the ComboFocusLeave event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_dbComboBox_Leave(object sender, System.EventArgs e)
        {
            if (ComboFocusLeaveDelegate != null)
            {
                ComboFocusLeaveDelegate(this, e);    //raise event
            }
        } //private void m_dbComboBox_Leave(object sender, System.EventArgs e)

        /// <summary>
        /// Raises the ComboValidating event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_dbComboBox_Validating(object sender, CancelEventArgs e)
        {
            if (ComboValidatingDelegate != null)
            {
                ComboValidatingDelegate(this, e);    //raise event
            }
        } //private void m_dbComboBox_Validating(object sender, CancelEventArgs e)

        /// <summary>
        /// Raises the ComboTextChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_dbComboBox_TextChanged(object sender, System.EventArgs e)
        {
            if (ComboTextChangedDelegate != null)
            {
                ComboTextChangedDelegate(this, e);    //raise event
            }
        } //private void m_dbComboBox_TextChanged(object sender, System.EventArgs e)

        #endregion

        #region Public Methods

        /// <summary>
		/// Sets focus to combobox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ControlCombo_Enter(object sender, System.EventArgs e)
		{
            this.ActiveControl = m_dbComboBox;
        } //private void ControlCombo_Enter(object sender, System.EventArgs e)

        private void m_dbComboBox_Enter(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Drawing an item and laying out the box both set the selection length to zero, so the
        /// text in the edit part does not stay highlighted.
        /// </summary>
        private void m_dbComboBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            this.m_dbComboBox.SelectionLength = 0;
        }

        private void m_dbComboBox_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            this.m_dbComboBox.SelectionLength = 0;
        }

        /// <summary>
        /// Populates combo with the given report physicians.
        /// If the list is empty, a single "not specified" entry is added.
        /// </summary>
        public void LoadItems(System.Collections.ArrayList reportPhysicians)
		{
			// BeginUpdate and EndUpdate wrap the refill so the list is not redrawn for each added
			// item.
			DBCombo.BeginUpdate();
			DBCombo.Items.Clear();
            DBCombo.DisplayMember = "FullNameFL";
            DBCombo.ValueMember = "FullNameFL";
			CPhysician phys;
            foreach (CPhysician p in reportPhysicians)
			{
				DBCombo.Items.Add(p);
			}
			// An empty list still leaves one selectable entry, a CPhysician built with null whose
			// FullNameFL is "not specified". Callers that read the selection must treat that entry
			// as "no physician".
			if (DBCombo.Items.Count == 0)
			{
				phys = new CPhysician(null);
				phys.FullNameFL = "not specified";				
				DBCombo.Items.Add(phys);
			}
			DBCombo.EndUpdate();
		}
		#endregion

		#region Public Properties

        /// <summary> Combobox 'DBComboBox' access.</summary>
        [Category("Components")]
        [Description("Combobox 'DBComboBox' access.")]
        public DBComboBox DBCombo
        {
            get
            {
                return this.m_dbComboBox;
            }
            set
            {
                this.m_dbComboBox = value;
            }
        } //public DBComboBox DBCombo

        /// <summary> Button 'Minus' access.</summary>
        [Category("Components")]
        [Description("Button 'Minus' access.")]
        public System.Windows.Forms.Button ButtonMinus
        {
            get
            {
                return this.m_button;
            }
            set
            {
                this.m_button = value;
            }
        } //public System.Windows.Forms.Button ButtonMinus

		#endregion

	}

}//namespace EEGControls
