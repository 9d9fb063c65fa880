/*
 * Lets the user pick a first reader, a second reader and an institution from three drop-down
 * lists. Each list has an Edit button that opens an add/edit dialog, and the control also holds
 * two reader photo boxes and an OK/Undo button strip. The control works inside an editor document
 * handed to Initialize, or directly inside a FormChangeReaders parent, and forwards each committed
 * selection or edit to whichever host it finds. For a committed selection it first asks the host
 * to Compare the field, then passes on the reader ID or institution name. OK and Undo go to the
 * editor's IOptionDoc when an editor is set, and otherwise are raised as this control's own
 * events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;
using EEGDatabase;
using EEGReportControl;
using EEGControls;

namespace EEGOptions
{
    /// <summary>
    /// Summary description for FormReaders.
    /// </summary>
    public class FormReaders : UserControl, IEditorsForm, IOptionForm
    {
        private System.Windows.Forms.Label Label1;
        private System.Windows.Forms.Label LabelEEG;
        private System.Windows.Forms.Label Label2;
        public System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.Button ButtonFirst;
        public System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.Button ButtonSecond;
        public System.Windows.Forms.Button ButtonInstitution;
        public System.Windows.Forms.ComboBox m_ComboBoxFirst;
        public System.Windows.Forms.ComboBox m_ComboBoxSecond;
        public System.Windows.Forms.ComboBox m_ComboBoxInstitution;
        public System.Windows.Forms.PictureBox m_PictureBoxReader1;
        public System.Windows.Forms.PictureBox m_PictureBoxReader2;
        public System.Windows.Forms.Label m_LabelFirstReaderPhoto;
        public System.Windows.Forms.Label m_LabelSecondReaderPhoto;
        public System.Windows.Forms.ImageList imageListJPG;
        private System.Windows.Forms.Label LabelReaders;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays null after the parameterless constructor until SetupButtons or the
        /// EegReportControl setter assigns it; the Edit dialogs receive this value.
        /// </summary>
        private EegReportControl m_EegReportControl = null;
        internal Bitmap m_PhotoNotAvailable = null;
        
        public FormReaders()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Keeps the image loaded into the first photo box from resources, before any reader
            // photo replaces it, so it can serve as the placeholder; being internal, other types
            // in the assembly can read it.
            m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader1.Image;
        }

        public FormReaders(EegReportControl eegReportControl)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            m_EegReportControl = eegReportControl;
            m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader1.Image;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only a call through Dispose() passes true; the container releases the image lists
            // and tooltip created with it in InitializeComponent.
            if( disposing )
            {
                if (components != null) 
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormReaders));
            this.Label1 = new System.Windows.Forms.Label();
            this.LabelEEG = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.LabelReaders = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ButtonFirst = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ButtonSecond = new System.Windows.Forms.Button();
            this.ButtonInstitution = new System.Windows.Forms.Button();
            this.m_ComboBoxFirst = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxSecond = new System.Windows.Forms.ComboBox();
            this.m_ComboBoxInstitution = new System.Windows.Forms.ComboBox();
            this.m_PictureBoxReader1 = new System.Windows.Forms.PictureBox();
            this.imageListJPG = new System.Windows.Forms.ImageList(this.components);
            this.m_PictureBoxReader2 = new System.Windows.Forms.PictureBox();
            this.m_LabelFirstReaderPhoto = new System.Windows.Forms.Label();
            this.m_LabelSecondReaderPhoto = new System.Windows.Forms.Label();
            this.m_ControlOptionButtons = new EEGControls.ControlOptionButtons();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.Label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label1.Location = new System.Drawing.Point(8, 72);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(104, 16);
            this.Label1.TabIndex = 57;
            this.Label1.Text = "Second reader:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelEEG
            // 
            this.LabelEEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.LabelEEG.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelEEG.Location = new System.Drawing.Point(8, 40);
            this.LabelEEG.Name = "LabelEEG";
            this.LabelEEG.Size = new System.Drawing.Size(104, 16);
            this.LabelEEG.TabIndex = 54;
            this.LabelEEG.Text = "First reader:";
            this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label2
            // 
            this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.Label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label2.Location = new System.Drawing.Point(8, 104);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(104, 16);
            this.Label2.TabIndex = 59;
            this.Label2.Text = "Institution:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelReaders
            // 
            this.LabelReaders.BackColor = System.Drawing.Color.SlateBlue;
            this.LabelReaders.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelReaders.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelReaders.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelReaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelReaders.Location = new System.Drawing.Point(0, 0);
            this.LabelReaders.Name = "LabelReaders";
            this.LabelReaders.Size = new System.Drawing.Size(456, 24);
            this.LabelReaders.TabIndex = 61;
            this.LabelReaders.Text = "Default Readers and Institution:";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ButtonFirst
            // 
            this.ButtonFirst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonFirst.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.ButtonFirst.Location = new System.Drawing.Point(360, 40);
            this.ButtonFirst.Name = "ButtonFirst";
            this.ButtonFirst.Size = new System.Drawing.Size(80, 22);
            this.ButtonFirst.TabIndex = 1;
            this.ButtonFirst.Text = "Edit...";
            this.toolTip1.SetToolTip(this.ButtonFirst, "Add/Remove/Edit first reader");
            this.ButtonFirst.Click += new System.EventHandler(this.ButtonEditFirstReader_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ButtonSecond
            // 
            this.ButtonSecond.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonSecond.Location = new System.Drawing.Point(360, 72);
            this.ButtonSecond.Name = "ButtonSecond";
            this.ButtonSecond.Size = new System.Drawing.Size(80, 22);
            this.ButtonSecond.TabIndex = 3;
            this.ButtonSecond.Text = "Edit...";
            this.toolTip1.SetToolTip(this.ButtonSecond, "Add/Remove/Edit second reader");
            this.ButtonSecond.Click += new System.EventHandler(this.ButtonEditSecondReader_Click);
            // 
            // ButtonInstitution
            // 
            this.ButtonInstitution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonInstitution.Location = new System.Drawing.Point(360, 104);
            this.ButtonInstitution.Name = "ButtonInstitution";
            this.ButtonInstitution.Size = new System.Drawing.Size(80, 22);
            this.ButtonInstitution.TabIndex = 5;
            this.ButtonInstitution.Text = "Edit...";
            this.toolTip1.SetToolTip(this.ButtonInstitution, "Add/Remove/Edit institution");
            this.ButtonInstitution.Click += new System.EventHandler(this.ButtonEditInstitution_Click);
            // 
            // m_ComboBoxFirst
            // 
            this.m_ComboBoxFirst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxFirst.DisplayMember = "FullNameFL";
            this.m_ComboBoxFirst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxFirst.Location = new System.Drawing.Point(112, 40);
            this.m_ComboBoxFirst.Name = "m_ComboBoxFirst";
            this.m_ComboBoxFirst.Size = new System.Drawing.Size(232, 21);
            this.m_ComboBoxFirst.TabIndex = 0;
            this.m_ComboBoxFirst.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.m_ComboBoxFirst.Leave += new System.EventHandler(this.ComboBox_Leave);
            this.m_ComboBoxFirst.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxFirst_SelectionChangeCommitted);
            // 
            // m_ComboBoxSecond
            // 
            this.m_ComboBoxSecond.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxSecond.CausesValidation = false;
            this.m_ComboBoxSecond.DisplayMember = "FullNameFL";
            this.m_ComboBoxSecond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxSecond.Location = new System.Drawing.Point(112, 72);
            this.m_ComboBoxSecond.Name = "m_ComboBoxSecond";
            this.m_ComboBoxSecond.Size = new System.Drawing.Size(232, 21);
            this.m_ComboBoxSecond.TabIndex = 2;
            this.m_ComboBoxSecond.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.m_ComboBoxSecond.Leave += new System.EventHandler(this.ComboBox_Leave);
            this.m_ComboBoxSecond.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxSecond_SelectionChangeCommitted);
            // 
            // m_ComboBoxInstitution
            // 
            this.m_ComboBoxInstitution.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ComboBoxInstitution.DisplayMember = "Name";
            this.m_ComboBoxInstitution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxInstitution.Location = new System.Drawing.Point(112, 104);
            this.m_ComboBoxInstitution.Name = "m_ComboBoxInstitution";
            this.m_ComboBoxInstitution.Size = new System.Drawing.Size(232, 21);
            this.m_ComboBoxInstitution.TabIndex = 4;
            this.m_ComboBoxInstitution.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.m_ComboBoxInstitution.Leave += new System.EventHandler(this.ComboBox_Leave);
            this.m_ComboBoxInstitution.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxInstitution_SelectionChangeCommitted);
            // 
            // m_PictureBoxReader1
            // 
            this.m_PictureBoxReader1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_PictureBoxReader1.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBoxReader1.Image")));
            this.m_PictureBoxReader1.Location = new System.Drawing.Point(76, 192);
            this.m_PictureBoxReader1.Name = "m_PictureBoxReader1";
            this.m_PictureBoxReader1.Size = new System.Drawing.Size(80, 104);
            this.m_PictureBoxReader1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_PictureBoxReader1.TabIndex = 63;
            this.m_PictureBoxReader1.TabStop = false;
            // 
            // imageListJPG
            // 
            this.imageListJPG.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListJPG.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListJPG.ImageStream")));
            this.imageListJPG.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_PictureBoxReader2
            // 
            this.m_PictureBoxReader2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_PictureBoxReader2.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBoxReader2.Image")));
            this.m_PictureBoxReader2.Location = new System.Drawing.Point(294, 192);
            this.m_PictureBoxReader2.Name = "m_PictureBoxReader2";
            this.m_PictureBoxReader2.Size = new System.Drawing.Size(80, 104);
            this.m_PictureBoxReader2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_PictureBoxReader2.TabIndex = 64;
            this.m_PictureBoxReader2.TabStop = false;
            // 
            // m_LabelFirstReaderPhoto
            // 
            this.m_LabelFirstReaderPhoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_LabelFirstReaderPhoto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_LabelFirstReaderPhoto.Location = new System.Drawing.Point(16, 152);
            this.m_LabelFirstReaderPhoto.Name = "m_LabelFirstReaderPhoto";
            this.m_LabelFirstReaderPhoto.Size = new System.Drawing.Size(208, 16);
            this.m_LabelFirstReaderPhoto.TabIndex = 65;
            this.m_LabelFirstReaderPhoto.Text = "First reader name";
            this.m_LabelFirstReaderPhoto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_LabelSecondReaderPhoto
            // 
            this.m_LabelSecondReaderPhoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_LabelSecondReaderPhoto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_LabelSecondReaderPhoto.Location = new System.Drawing.Point(232, 152);
            this.m_LabelSecondReaderPhoto.Name = "m_LabelSecondReaderPhoto";
            this.m_LabelSecondReaderPhoto.Size = new System.Drawing.Size(208, 16);
            this.m_LabelSecondReaderPhoto.TabIndex = 66;
            this.m_LabelSecondReaderPhoto.Text = "Second reader name";
            this.m_LabelSecondReaderPhoto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_ControlOptionButtons
            // 
            this.m_ControlOptionButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ControlOptionButtons.Location = new System.Drawing.Point(0, 320);
            this.m_ControlOptionButtons.Name = "m_ControlOptionButtons";
            this.m_ControlOptionButtons.OptionDoc = null;
            this.m_ControlOptionButtons.Size = new System.Drawing.Size(456, 40);
            this.m_ControlOptionButtons.TabIndex = 67;
            this.m_ControlOptionButtons.OkClicked += new System.EventHandler(this.m_ControlOptionButtons_OkClicked);
            this.m_ControlOptionButtons.UndoClicked += new System.EventHandler(this.m_ControlOptionButtons_UndoClicked);
            // 
            // FormReaders
            // 
            this.Controls.Add(this.m_ControlOptionButtons);
            this.Controls.Add(this.m_LabelSecondReaderPhoto);
            this.Controls.Add(this.m_LabelFirstReaderPhoto);
            this.Controls.Add(this.m_PictureBoxReader2);
            this.Controls.Add(this.m_PictureBoxReader1);
            this.Controls.Add(this.m_ComboBoxInstitution);
            this.Controls.Add(this.m_ComboBoxSecond);
            this.Controls.Add(this.m_ComboBoxFirst);
            this.Controls.Add(this.ButtonInstitution);
            this.Controls.Add(this.ButtonSecond);
            this.Controls.Add(this.ButtonFirst);
            this.Controls.Add(this.LabelReaders);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.LabelEEG);
            this.Name = "FormReaders";
            this.Size = new System.Drawing.Size(456, 360);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ResumeLayout(false);

        }
        #endregion

		#region IEditorsForm implementation

		public bool OnShow()
		{
            // The lists are refreshed only when the editor is an EditorReaders pane; in any other
            // host nothing is reloaded here.
            EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
            if (theEditorReaders != null)
            {
                theEditorReaders.RefreshComboboxes();
                theEditorReaders.UpdateLists(TOptionUpdate.Readers);
            }
            // Focus always starts on the first-reader list, the start of the Enter-key chain in
            // KeyDownImpl.
            ActiveControl = m_ComboBoxFirst;
			return false;
		}
		
		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
        }

        public void KeyDownImpl(object sender, KeyEventArgs e)
        {
            // Plain Enter moves focus first → second → institution; Shift+Enter or other keys are
            // ignored here.
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                // Matches on the designer Name strings, so renaming a combo box in
                // InitializeComponent silently breaks this chain; any other active control falls
                // through with no action.
                switch (ActiveControl.Name)
                {
                    case "m_ComboBoxFirst":
                        m_ComboBoxSecond.Select();
                        break;
                    case "m_ComboBoxSecond":
                        m_ComboBoxInstitution.Select();
                        break;
                    case "m_ComboBoxInstitution":
                        // On the last list, Enter hands control to the editor, which does nothing
                        // when no editor has been set.
                        if (m_ParentDoc != null)
                        {
                            m_ParentDoc.LastControlLeave();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Created in InitializeComponent with OptionDoc set to null; Initialize supplies the real
        /// document.
        /// </summary>
        private ControlOptionButtons m_ControlOptionButtons;
		public ControlOptionButtons OptionButtons
		{
			get
			{
				return m_ControlOptionButtons;
			}
		}

        /// <summary>
        /// Undo starts disabled each time the buttons are set up, before any change has been made.
        /// </summary>
        public void SetupButtons(EegReportControl eegReportControl)
		{
			m_EegReportControl = eegReportControl;
			ControlOptionButtons OptionButtons = m_ControlOptionButtons;
			Button theButton = OptionButtons[TOptionButtons.Undo];
			theButton.Enabled = false;
		}

        /// <summary>
        /// Null until Initialize runs; while null, every handler below takes the FormChangeReaders
        /// or event-raising path.
        /// </summary>
        private EEGServices.EditorImpl m_ParentDoc;
        public void Initialize(EEGServices.EditorImpl pParentDoc)
        {
            m_ParentDoc = pParentDoc;
            // The cast through object is checked at run time, so a non-null editor that does not
            // implement IOptionDoc throws InvalidCastException here; ComboBox_Leave and the Edit
            // handlers depend on this OptionDoc being set.
            m_ControlOptionButtons.OptionDoc = (IOptionDoc)(object)m_ParentDoc;
        }

		public void HideTitle()
		{
			LabelReaders.Hide();
		}

		public EegReportControl EegReportControl
		{
			get
			{
				return m_EegReportControl;
			}

			set
			{
				m_EegReportControl = value;
			}
		}
		#endregion

        [Category("Button Actions")]
        [Description("Fired when the OK is clicked.")]
        public event EventHandler OkClicked;
        /// <summary>
        /// Raised only when no editor is set, so a standalone host learns about OK through this
        /// event instead.
        /// </summary>
        protected virtual void OnOkClicked(object sender, EventArgs e)
        {
            if (OkClicked != null)
            {
                OkClicked(sender, e);
            }

        }

        [Category("Button Actions")]
        [Description("Fired when the Undo is clicked.")]
        public event EventHandler UndoClicked;
        protected virtual void OnUndoClicked(object sender, EventArgs e)
        {
            if (UndoClicked != null)
            {
                UndoClicked(sender, e);
            }

        }

        private void ComboBox_Leave(object sender, EventArgs e)
        {
            ComboBox theComboBox = (ComboBox)sender;
            // Passes the designer name so the option document can tell which of the three fields
            // lost focus.
            m_ControlOptionButtons.OptionDoc.ComboBoxLeave(theComboBox.Name);
        }

        /// <summary>
        /// Pressed "Edit" button from EEG column -
        /// edit reader.
        /// </summary>
        private void ButtonEditFirstReader_Click(object sender, System.EventArgs e)
        {
            // Go to Add Reader dialog.
            FormAddReader frm = new FormAddReader(
                        this.EegReportControl);

            // Send currently selected reader to new form.
            frm.SelectedReader = (CReader)m_ComboBoxFirst.SelectedItem;

            // Show dialog.
            DialogResult dlgResult = frm.ShowDialog();

            // Adjust comboboxes.
            if (dlgResult == DialogResult.OK)
            {
                // In case it was the EditorReaders pane (not in the Change Reviewer's Options dialog),
                // we shall compare the fields immediately after editing. If it's from the Change
                // Reviewer's Options dialog, FormChangeReaders will do the comparing itself.
                if (m_ParentDoc != null)
                {
                    // When the editor is an EditorReaders pane, the edited reader is reselected by
                    // ID and the field is then reported as left, so the document processes it as
                    // if the user had tabbed away; the return keeps the FormChangeReaders branch
                    // from also running.
                    EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                    if (theEditorReaders != null)
                    {
                        // Update ComboBoxes
                        theEditorReaders.FirstReaderSelected(frm.SelectedReader.ID);
                        m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxFirst.Name);
                        return;
                    }
                }
                // Reached when there is no editor or it is not an EditorReaders, which covers a
                // control placed directly in FormChangeReaders; in any other parent the dialog
                // result is dropped.
                FormChangeReaders theParent = Parent as FormChangeReaders;
                if (theParent != null)
                {
                    theParent.FirstReaderSelected(frm.SelectedReader.ID);
                    m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxFirst.Name);
                }
            }
        }

        /// <summary>
        /// Pressed "Edit" button for the second reader -
        /// edit second reader.
        /// </summary>
        private void ButtonEditSecondReader_Click(object sender, System.EventArgs e)
        {
            // Go to Add Reader dialog.
            FormAddReader frm = new FormAddReader(this.EegReportControl);

            // Send currently selected reader to new form.
            frm.SelectedReader = (CReader)m_ComboBoxSecond.SelectedItem;

            // Show dialog.
            DialogResult dlgResult = frm.ShowDialog();

            // Adjust comboboxes.
            if (dlgResult == DialogResult.OK)
            {
                // Same as above function; see comments.
                if (m_ParentDoc != null)
                {
                    // Same flow as the first reader, using the second list and
                    // SecondReaderSelected.
                    EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                    if (theEditorReaders != null)
                    {
                        // Update ComboBoxes
                        theEditorReaders.SecondReaderSelected(frm.SelectedReader.ID);
                        m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxSecond.Name);
                        return;
                    }
                }
                FormChangeReaders theParent = Parent as FormChangeReaders;
                if (theParent != null)
                {
                    theParent.SecondReaderSelected(frm.SelectedReader.ID);
                    m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxSecond.Name);
                }
            }
        }

        /// <summary>
        /// Pressed "Edit" button on institution
        /// bring up Add/Edit dialog.
        /// </summary>
        private void ButtonEditInstitution_Click(object sender, System.EventArgs e)
        {
            // Go to Add Institution dialog.
            FormAddInstitution frm = new FormAddInstitution(this.EegReportControl);

            // Send currently selected institution to new form.
            frm.SelectedInstitution = (CInstitution)m_ComboBoxInstitution.SelectedItem;

            // Show dialog.
            DialogResult dlgResult = frm.ShowDialog();

            // Adjust comboboxes.
            if (dlgResult == DialogResult.OK)
            {
                // Same as above function; see comments.
                if (m_ParentDoc != null)
                {
                    // Institutions are passed on by Name, not by an ID as readers are.
                    EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                    if (theEditorReaders != null)
                    {
                        // Update ComboBoxes
                        theEditorReaders.InstitutionSelected(frm.SelectedInstitution.Name);
                        m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxInstitution.Name);
                        return;
                    }
                }
                FormChangeReaders theParent = Parent as FormChangeReaders;
                if (theParent != null)
                {
                    theParent.InstitutionSelected(frm.SelectedInstitution.Name);
                    m_ControlOptionButtons.OptionDoc.ComboBoxLeave(m_ComboBoxInstitution.Name);
                }
            }
        }

        /// <summary>
        /// Update label and image for selected index
        /// for first reader
        /// </summary>
        private void ComboBoxFirst_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // WinForms raises SelectionChangeCommitted only for user picks, not for code that sets
            // SelectedIndex, so hosts updating the list do not re-enter this handler.
            ComboBox theCombo = (ComboBox)sender;

            // In case the readers are only in the EditorReaders pane you should refresh
            // the screen immediately after reader selection.
            // Otherwise, the refresh will be done after the user closes the Options dialog.
            if (m_ParentDoc != null)
            {
                // Compare runs before the new selection is forwarded, so the host sees the changed
                // field name while its stored reader still holds the earlier value.
                m_ParentDoc.Compare(theCombo.Name);
                EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                if (theEditorReaders != null)
                {
                    // DropDownList style means the user can pick only existing items, which the
                    // cast to CReader relies on.
                    theEditorReaders.FirstReaderSelected(((CReader)m_ComboBoxFirst.SelectedItem).ID);
                    return;
                }
            }
            FormChangeReaders theParent = Parent as FormChangeReaders;
            if (theParent != null)
            {
                theParent.Compare(theCombo.Name);
                theParent.FirstReaderSelected(((CReader)m_ComboBoxFirst.SelectedItem).ID);
            }
        }

        /// <summary>
        /// Update label and image for selected index
        /// for second reader
        /// </summary>
        private void ComboBoxSecond_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Mirrors the first-reader handler for the second list.
            ComboBox theCombo = (ComboBox)sender;

            // Same as above function; see comments.
            if (m_ParentDoc != null)
            {
                m_ParentDoc.Compare(theCombo.Name);
                EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                if (theEditorReaders != null)
                {
                    theEditorReaders.SecondReaderSelected(((CReader)m_ComboBoxSecond.SelectedItem).ID);
                    return;
                }
            }
            FormChangeReaders theParent = Parent as FormChangeReaders;
            if (theParent != null)
            {
                theParent.Compare(theCombo.Name);
                theParent.SecondReaderSelected(((CReader)m_ComboBoxSecond.SelectedItem).ID);
            }
        }

        /// <summary>
        /// Update label and text for selected
        /// index of institution.
        /// </summary>
        private void ComboBoxInstitution_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Mirrors the reader handlers, passing the institution's Name.
            ComboBox theCombo = (ComboBox)sender;

            // Same as above function; see comments.
            if (m_ParentDoc != null)
            {
                m_ParentDoc.Compare(theCombo.Name);
                EditorReaders theEditorReaders = m_ParentDoc as EditorReaders;
                if (theEditorReaders != null)
                {
                    theEditorReaders.InstitutionSelected(((CInstitution)m_ComboBoxInstitution.SelectedItem).Name);
                    return;
                }
            }
            FormChangeReaders theParent = Parent as FormChangeReaders;
            if (theParent != null)
            {
                theParent.Compare(theCombo.Name);
                theParent.InstitutionSelected(((CInstitution)m_ComboBoxInstitution.SelectedItem).Name);
            }
        }

		private void m_ControlOptionButtons_OkClicked(object sender, System.EventArgs e)
		{
			//If embedded inside the Editor then call the Editor otherwise fire OkClicked event
			if (m_ParentDoc != null)
			{
				// An editor that is not an IOptionDoc makes OK do nothing at all, because the else
				// branch is skipped too.
				IOptionDoc optionDoc = m_ParentDoc as IOptionDoc;
				if (optionDoc != null)
				{
					optionDoc.ClickOk();
				}
			}
			else
			{
				OnOkClicked(sender, e); 
			}
		}

		private void m_ControlOptionButtons_UndoClicked(object sender, System.EventArgs e)
		{
			//If embedded inside the Editor then call the Editor otherwise fire UndoClicked event
			if (m_ParentDoc != null)
			{
				// As with OK, a non-null editor without IOptionDoc makes Undo a no-op.
				IOptionDoc optionDoc = m_ParentDoc as IOptionDoc;
				if (optionDoc != null)
				{
					optionDoc.ClickUndo();
				}
			}
			else
			{
				OnUndoClicked(sender, e); 
			}
		}

    }
}
