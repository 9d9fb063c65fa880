/*
 * Shows a Windows Forms dialog for editing the readers held in the ReadersArray of the
 * EegReportControl's EegReporter. TextChanged handlers copy the trimmed text boxes into private
 * fields, and RefreshButtons compares those fields with the selected CReader to decide which of
 * Add and Update are enabled. Moving to another reader, Select, Close, or closing the window some
 * other way first calls UpdateReadersInfoInDatabase, which offers to save pending edits. Add,
 * Update and Remove change the ReadersArray, then rebuild the list through UpdateReadersList,
 * which selects a reader by ID. The dialog ends with OK for Select, Cancel for Close, and Abort
 * for any other close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using EEGReportControl.Services;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class FormAddReader : Form
    {
        /// <summary>
        /// Table that Remove deletes from, matching rows on ReaderNumber.
        /// </summary>
        private string m_tblReaders = "tblReaders";

        /// <summary>
        /// Photo bytes of the reader being edited; null means no photo. RefreshButtons compares
        /// this array by reference, so any array loaded by Browse differs from the reader's own
        /// array.
        /// </summary>
        private byte[] m_Photo;
        /// <summary>
        /// Trimmed first name with the middle initial appended after one space when the MI box is
        /// not empty, for example "John A".
        /// </summary>
        private string m_FirstName = "";
        private string m_LastName = "";
        private string m_Degrees = "";
        private string m_Title = "";
        private string m_PhotoPath = "";
        private EegReportControl m_EegReportControl;
        /// <summary>
        /// Change state set by RefreshButtons: 0 means no difference from the selected reader, 1
        /// means the first or last name differs, and -1 means only degree, title or photo differ.
        /// Add, Update and the save prompt reset it to 0.
        /// </summary>
        private int m_ReaderInfoChanged;
        /// <summary>
        /// True from CreateNewReader until the list selection changes. While true, Add depends only
        /// on a non-empty last name and the save prompt is skipped.
        /// </summary>
        private bool m_New;
        /// <summary>
        /// Set by Select and Close before they call Close, so the Closing handler neither prompts a
        /// second time nor replaces their DialogResult.
        /// </summary>
        private bool m_GracefullCloseClicked;
        /// <summary>
        /// Design-time image of the picture box, shown whenever the photo bytes yield no bitmap.
        /// </summary>
        private System.Drawing.Bitmap m_PhotoNotAvailable;

        private System.Windows.Forms.StatusBar m_StatusBarPreview;
        private System.Windows.Forms.ListBox m_ListBoxExistingReaders;
        private System.Windows.Forms.GroupBox groupBoxReader;
        private System.Windows.Forms.TextBox m_TextBoxDegrees;
        private System.Windows.Forms.TextBox m_TextBoxLName;
        private System.Windows.Forms.TextBox m_TextBoxFName;
        private System.Windows.Forms.Label labelDegrees;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusBarPanel m_StatusBarPanelReader;
        private System.Windows.Forms.TextBox m_TextBoxTitle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox m_ReaderPhoto;
        private System.Windows.Forms.Button buttonBrowsePhoto;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        internal System.Windows.Forms.ImageList imageListJPG;
        private System.Windows.Forms.Button buttonDeletePhoto;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button m_ButtonNew;
        private System.Windows.Forms.Button m_ButtonAdd;
        private System.Windows.Forms.Button m_ButtonUpdate;
        private System.Windows.Forms.Button m_ButtonRemove;
        private System.Windows.Forms.Button m_ButtonSelect;
        private System.Windows.Forms.Label label5;
        private TextBox m_TextBoxMI;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of FormAddReader
        /// </summary>
        public FormAddReader(EegReportControl eegReportControl)
        {
            // Must run first, because the lines below read m_ReaderPhoto and fill the list box.
            InitializeComponent();

            // Must be assigned before UpdateReadersList, which reads the ReadersArray through it.
            m_EegReportControl = eegReportControl;

            // Taken before any reader is loaded, so it is still the resource placeholder image.
            m_PhotoNotAvailable = (System.Drawing.Bitmap)this.m_ReaderPhoto.Image;

            // With -1, the first reader is selected if there is one. That raises
            // SelectedIndexChanged, which loads that reader into the fields and controls.
            this.UpdateReadersList(-1 /* don't care */);
            this.RefreshButtons();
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The MI box shares m_TextBoxFName_TextChanged with the first-name box,
        /// so editing either one rebuilds m_FirstName. The list shows each CReader through its
        /// FullNameSFL member.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAddReader));
            this.m_StatusBarPreview = new System.Windows.Forms.StatusBar();
            this.m_StatusBarPanelReader = new System.Windows.Forms.StatusBarPanel();
            this.m_ListBoxExistingReaders = new System.Windows.Forms.ListBox();
            this.groupBoxReader = new System.Windows.Forms.GroupBox();
            this.m_TextBoxMI = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonDeletePhoto = new System.Windows.Forms.Button();
            this.buttonBrowsePhoto = new System.Windows.Forms.Button();
            this.m_ReaderPhoto = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_TextBoxTitle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_TextBoxDegrees = new System.Windows.Forms.TextBox();
            this.m_TextBoxLName = new System.Windows.Forms.TextBox();
            this.m_TextBoxFName = new System.Windows.Forms.TextBox();
            this.labelDegrees = new System.Windows.Forms.Label();
            this.labelLastName = new System.Windows.Forms.Label();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ButtonAdd = new System.Windows.Forms.Button();
            this.m_ButtonUpdate = new System.Windows.Forms.Button();
            this.m_ButtonRemove = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.imageListJPG = new System.Windows.Forms.ImageList(this.components);
            this.buttonClose = new System.Windows.Forms.Button();
            this.m_ButtonSelect = new System.Windows.Forms.Button();
            this.m_ButtonNew = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelReader)).BeginInit();
            this.groupBoxReader.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_StatusBarPreview
            // 
            this.m_StatusBarPreview.Location = new System.Drawing.Point(0, 365);
            this.m_StatusBarPreview.Name = "m_StatusBarPreview";
            this.m_StatusBarPreview.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.m_StatusBarPanelReader});
            this.m_StatusBarPreview.ShowPanels = true;
            this.m_StatusBarPreview.Size = new System.Drawing.Size(688, 24);
            this.m_StatusBarPreview.SizingGrip = false;
            this.m_StatusBarPreview.TabIndex = 9;
            // 
            // m_StatusBarPanelReader
            // 
            this.m_StatusBarPanelReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.m_StatusBarPanelReader.Text = "Reader appearance in the Report:";
            this.m_StatusBarPanelReader.Width = 688;
            // 
            // m_ListBoxExistingReaders
            // 
            this.m_ListBoxExistingReaders.CausesValidation = false;
            this.m_ListBoxExistingReaders.DisplayMember = "FullNameSFL";
            this.m_ListBoxExistingReaders.Location = new System.Drawing.Point(448, 128);
            this.m_ListBoxExistingReaders.Name = "m_ListBoxExistingReaders";
            this.m_ListBoxExistingReaders.Size = new System.Drawing.Size(232, 199);
            this.m_ListBoxExistingReaders.TabIndex = 6;
            this.m_ListBoxExistingReaders.DoubleClick += new System.EventHandler(this.m_ListBoxExistingReaders_DoubleClick);
            this.m_ListBoxExistingReaders.SelectedIndexChanged += new System.EventHandler(this.m_ListBoxExistingReaders_SelectedIndexChanged);
            // 
            // groupBoxReader
            // 
            this.groupBoxReader.Controls.Add(this.m_TextBoxMI);
            this.groupBoxReader.Controls.Add(this.label5);
            this.groupBoxReader.Controls.Add(this.buttonDeletePhoto);
            this.groupBoxReader.Controls.Add(this.buttonBrowsePhoto);
            this.groupBoxReader.Controls.Add(this.m_ReaderPhoto);
            this.groupBoxReader.Controls.Add(this.label4);
            this.groupBoxReader.Controls.Add(this.m_TextBoxTitle);
            this.groupBoxReader.Controls.Add(this.label3);
            this.groupBoxReader.Controls.Add(this.m_TextBoxDegrees);
            this.groupBoxReader.Controls.Add(this.m_TextBoxLName);
            this.groupBoxReader.Controls.Add(this.m_TextBoxFName);
            this.groupBoxReader.Controls.Add(this.labelDegrees);
            this.groupBoxReader.Controls.Add(this.labelLastName);
            this.groupBoxReader.Controls.Add(this.labelFirstName);
            this.groupBoxReader.Location = new System.Drawing.Point(8, 88);
            this.groupBoxReader.Name = "groupBoxReader";
            this.groupBoxReader.Size = new System.Drawing.Size(336, 265);
            this.groupBoxReader.TabIndex = 1;
            this.groupBoxReader.TabStop = false;
            this.groupBoxReader.Text = "Edit Reader\'s info";
            // 
            // m_TextBoxMI
            // 
            this.m_TextBoxMI.CausesValidation = false;
            this.m_TextBoxMI.Location = new System.Drawing.Point(296, 24);
            this.m_TextBoxMI.Name = "m_TextBoxMI";
            this.m_TextBoxMI.Size = new System.Drawing.Size(32, 20);
            this.m_TextBoxMI.TabIndex = 1;
            this.m_TextBoxMI.Text = "";
            this.m_TextBoxMI.TextChanged += new System.EventHandler(this.m_TextBoxFName_TextChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(272, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.TabIndex = 8;
            this.label5.Text = "MI:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonDeletePhoto
            // 
            this.buttonDeletePhoto.Location = new System.Drawing.Point(240, 216);
            this.buttonDeletePhoto.Name = "buttonDeletePhoto";
            this.buttonDeletePhoto.Size = new System.Drawing.Size(72, 23);
            this.buttonDeletePhoto.TabIndex = 6;
            this.buttonDeletePhoto.Text = "Delete";
            this.buttonDeletePhoto.Click += new System.EventHandler(this.buttonDeletePhoto_Click);
            // 
            // buttonBrowsePhoto
            // 
            this.buttonBrowsePhoto.Location = new System.Drawing.Point(240, 176);
            this.buttonBrowsePhoto.Name = "buttonBrowsePhoto";
            this.buttonBrowsePhoto.Size = new System.Drawing.Size(72, 23);
            this.buttonBrowsePhoto.TabIndex = 5;
            this.buttonBrowsePhoto.Text = "Browse...";
            this.buttonBrowsePhoto.Click += new System.EventHandler(this.buttonBrowsePhoto_Click);
            // 
            // m_ReaderPhoto
            // 
            this.m_ReaderPhoto.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ReaderPhoto.Image = ((System.Drawing.Image)(resources.GetObject("m_ReaderPhoto.Image")));
            this.m_ReaderPhoto.Location = new System.Drawing.Point(136, 152);
            this.m_ReaderPhoto.Name = "m_ReaderPhoto";
            this.m_ReaderPhoto.Size = new System.Drawing.Size(80, 104);
            this.m_ReaderPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_ReaderPhoto.TabIndex = 17;
            this.m_ReaderPhoto.TabStop = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 184);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 16);
            this.label4.TabIndex = 12;
            this.label4.Text = "Reader\'s Photo:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_TextBoxTitle
            // 
            this.m_TextBoxTitle.CausesValidation = false;
            this.m_TextBoxTitle.Location = new System.Drawing.Point(128, 120);
            this.m_TextBoxTitle.Name = "m_TextBoxTitle";
            this.m_TextBoxTitle.Size = new System.Drawing.Size(200, 20);
            this.m_TextBoxTitle.TabIndex = 4;
            this.m_TextBoxTitle.Text = "";
            this.m_TextBoxTitle.TextChanged += new System.EventHandler(this.m_TextBoxTitle_TextChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 122);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 16);
            this.label3.TabIndex = 11;
            this.label3.Text = "Reader\'s Title:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_TextBoxDegrees
            // 
            this.m_TextBoxDegrees.CausesValidation = false;
            this.m_TextBoxDegrees.Location = new System.Drawing.Point(128, 88);
            this.m_TextBoxDegrees.Name = "m_TextBoxDegrees";
            this.m_TextBoxDegrees.Size = new System.Drawing.Size(200, 20);
            this.m_TextBoxDegrees.TabIndex = 3;
            this.m_TextBoxDegrees.Text = "";
            this.m_TextBoxDegrees.TextChanged += new System.EventHandler(this.m_TextBoxDegrees_TextChanged);
            // 
            // m_TextBoxLName
            // 
            this.m_TextBoxLName.CausesValidation = false;
            this.m_TextBoxLName.Location = new System.Drawing.Point(128, 56);
            this.m_TextBoxLName.Name = "m_TextBoxLName";
            this.m_TextBoxLName.Size = new System.Drawing.Size(200, 20);
            this.m_TextBoxLName.TabIndex = 2;
            this.m_TextBoxLName.Text = "";
            this.m_TextBoxLName.TextChanged += new System.EventHandler(this.m_TextBoxLName_TextChanged);
            // 
            // m_TextBoxFName
            // 
            this.m_TextBoxFName.CausesValidation = false;
            this.m_TextBoxFName.Location = new System.Drawing.Point(128, 24);
            this.m_TextBoxFName.Name = "m_TextBoxFName";
            this.m_TextBoxFName.Size = new System.Drawing.Size(136, 20);
            this.m_TextBoxFName.TabIndex = 0;
            this.m_TextBoxFName.Text = "";
            this.m_TextBoxFName.TextChanged += new System.EventHandler(this.m_TextBoxFName_TextChanged);
            // 
            // labelDegrees
            // 
            this.labelDegrees.Location = new System.Drawing.Point(8, 90);
            this.labelDegrees.Name = "labelDegrees";
            this.labelDegrees.Size = new System.Drawing.Size(120, 16);
            this.labelDegrees.TabIndex = 10;
            this.labelDegrees.Text = "Reader\'s Degrees:";
            this.labelDegrees.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLastName
            // 
            this.labelLastName.Location = new System.Drawing.Point(8, 58);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Size = new System.Drawing.Size(120, 16);
            this.labelLastName.TabIndex = 9;
            this.labelLastName.Text = "Reader\'s Last Name:";
            this.labelLastName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFirstName
            // 
            this.labelFirstName.Location = new System.Drawing.Point(8, 26);
            this.labelFirstName.Name = "labelFirstName";
            this.labelFirstName.Size = new System.Drawing.Size(120, 16);
            this.labelFirstName.TabIndex = 7;
            this.labelFirstName.Text = "Reader\'s First Name:";
            this.labelFirstName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(448, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 16);
            this.label1.TabIndex = 10;
            this.label1.Text = "Existing Readers:";
            // 
            // m_ButtonAdd
            // 
            this.m_ButtonAdd.Location = new System.Drawing.Point(360, 184);
            this.m_ButtonAdd.Name = "m_ButtonAdd";
            this.m_ButtonAdd.Size = new System.Drawing.Size(72, 24);
            this.m_ButtonAdd.TabIndex = 3;
            this.m_ButtonAdd.Text = "Add ->";
            this.m_ButtonAdd.Click += new System.EventHandler(this.m_ButtonAdd_Click);
            // 
            // m_ButtonUpdate
            // 
            this.m_ButtonUpdate.Location = new System.Drawing.Point(360, 224);
            this.m_ButtonUpdate.Name = "m_ButtonUpdate";
            this.m_ButtonUpdate.Size = new System.Drawing.Size(72, 24);
            this.m_ButtonUpdate.TabIndex = 4;
            this.m_ButtonUpdate.Text = "Update ->";
            this.m_ButtonUpdate.Click += new System.EventHandler(this.m_ButtonUpdate_Click);
            // 
            // m_ButtonRemove
            // 
            this.m_ButtonRemove.Location = new System.Drawing.Point(360, 264);
            this.m_ButtonRemove.Name = "m_ButtonRemove";
            this.m_ButtonRemove.Size = new System.Drawing.Size(72, 24);
            this.m_ButtonRemove.TabIndex = 5;
            this.m_ButtonRemove.Text = "Remove";
            this.m_ButtonRemove.Click += new System.EventHandler(this.m_ButtonRemove_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Info;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(672, 72);
            this.label2.TabIndex = 0;
            this.label2.Text = "Enter reader information below and hit \'Add\' button to store it in the database o" +
                "r hit \'Replace\' button to refresh existing reader information. Also you can \'Remo" +
                "ve\' existing reader from the database. Infoline at the bottom shows how reader" +
                "\'s name will appear in the Report.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imageListJPG
            // 
            this.imageListJPG.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListJPG.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListJPG.ImageStream")));
            this.imageListJPG.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(616, 336);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(64, 23);
            this.buttonClose.TabIndex = 8;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // m_ButtonSelect
            // 
            this.m_ButtonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonSelect.Location = new System.Drawing.Point(448, 336);
            this.m_ButtonSelect.Name = "m_ButtonSelect";
            this.m_ButtonSelect.Size = new System.Drawing.Size(160, 23);
            this.m_ButtonSelect.TabIndex = 7;
            this.m_ButtonSelect.Text = "Select as current reader";
            this.m_ButtonSelect.Click += new System.EventHandler(this.m_ButtonSelect_Click);
            // 
            // m_ButtonNew
            // 
            this.m_ButtonNew.Location = new System.Drawing.Point(360, 144);
            this.m_ButtonNew.Name = "m_ButtonNew";
            this.m_ButtonNew.Size = new System.Drawing.Size(72, 24);
            this.m_ButtonNew.TabIndex = 2;
            this.m_ButtonNew.Text = "New";
            this.m_ButtonNew.Click += new System.EventHandler(this.m_ButtonNew_Click);
            // 
            // FormAddReader
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 389);
            this.Controls.Add(this.m_ButtonNew);
            this.Controls.Add(this.m_ButtonSelect);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_ButtonRemove);
            this.Controls.Add(this.m_ButtonUpdate);
            this.Controls.Add(this.m_ButtonAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBoxReader);
            this.Controls.Add(this.m_ListBoxExistingReaders);
            this.Controls.Add(this.m_StatusBarPreview);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAddReader";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Reader List";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormAddReader_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelReader)).EndInit();
            this.groupBoxReader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Setting a reader that differs from the current selection selects it and raises
        /// SelectedIndexChanged; getting returns null when nothing is selected.
        /// </summary>
        public CReader SelectedReader
        {
            get { return (CReader)m_ListBoxExistingReaders.SelectedItem; }
            set { m_ListBoxExistingReaders.SelectedItem = value; }
        }

        /// <summary>
        /// Allow buttons only when needed
        /// </summary>
        private void RefreshButtons()
        {
            // Remove is only possible if there is reader selected
            m_ButtonRemove.Enabled = !(m_ListBoxExistingReaders.SelectedItem == null);
            m_ButtonSelect.Enabled = !(m_ListBoxExistingReaders.SelectedItem == null);

            // Starting value only; the new-reader branch and the switch below may override it.
            m_ButtonUpdate.Enabled = !(m_ListBoxExistingReaders.SelectedItem == null);
            m_ButtonAdd.Enabled = false;

            // New-reader mode: Add turns on once a last name exists, while Update keeps its
            // selection-based value unless the last name is empty.
            if (m_New)
            {
                // No name => disabled
                if (m_LastName == "")
                {
                    m_ButtonUpdate.Enabled = false;
                }
                else
                {
                    m_ButtonAdd.Enabled = true;
                }
                return;
            }

            // The fields are already trimmed, so only the reader's values need trimming. Example:
            // reader title "MD" and edited title "FRCP" with equal names give -1, so only Update
            // is enabled.
            CReader reader = (CReader)m_ListBoxExistingReaders.SelectedItem;
            if (reader != null)
            {
                // Determine whether name changed => reader must be added to database
                if (m_FirstName != reader.FirstName.Trim() || m_LastName != reader.LastName.Trim())
                {
                    m_ReaderInfoChanged = 1;
                }
                // Determine whether other info changed => reader must be updated in database
                else if (m_Degrees != reader.Degree.Trim() || m_Title != reader.Title.Trim() || m_Photo != reader.Photo)
                {
                    m_ReaderInfoChanged = -1;
                }
                // Otherwise no changes
                else
                {
                    m_ReaderInfoChanged = 0;
                }

                // Refresh buttons in respect to the state of changes
                switch (m_ReaderInfoChanged)
                {
                    // No changes
                    case 0:
                        m_ButtonAdd.Enabled = false;
                        m_ButtonUpdate.Enabled = false;
                        break;

                    // Changed name/ID
                    case 1:
                        m_ButtonAdd.Enabled = true;
                        m_ButtonUpdate.Enabled = true;
                        break;

                    // Changed title/photo/degree
                    case -1:
                        m_ButtonAdd.Enabled = false;
                        m_ButtonUpdate.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Set state of all controls and their data
        /// </summary>
        private void UpdateControls()
        {
            // Update individual controls
            string first = m_FirstName.Trim();
            string mi = "";
            // Splits at the first space: "John A" gives "John" and "A", while "Mary Ann B" gives
            // "Mary" and "Ann B".
            int position = first.IndexOf(' ');
            if (position != -1)
            {
                mi = first.Substring(position + 1);
                first = first.Substring(0, position);
            }
            // Each Text assignment fires its TextChanged handler, which rewrites the matching
            // field from the boxes and refreshes the buttons. The fields are consistent once the
            // last box is set.
            m_TextBoxFName.Text = first;
            m_TextBoxMI.Text = mi;
            m_TextBoxLName.Text = m_LastName;

            m_TextBoxDegrees.Text = m_Degrees;
            m_TextBoxTitle.Text = m_Title;

            // A null or unreadable photo falls back to the placeholder image.
            Bitmap photoImage = EEGServicesUtil.BitmapFromPhoto(m_Photo);
            m_ReaderPhoto.Image = (photoImage != null) ? photoImage : m_PhotoNotAvailable;

            // Update info line at the bottom
            UpdateInfoline();
        }

        private void UpdateInfoline()
        {
            // Update readers appearance textbox
            m_StatusBarPanelReader.Text = "Reader appearance in the Report:   " + this.GetReaderAppearance();
        }

        /// <summary>
        /// Rebuilds every edit field from the text boxes, composing the first name with the MI the
        /// same way the first-name handler does.
        /// </summary>
        private void UpdateStorage()
        {
            // Update internal variables used for transferring data
            m_FirstName = this.m_TextBoxFName.Text.Trim();

            // Add MI to the FirstName
            string mi = this.m_TextBoxMI.Text.Trim();
            if (mi != "")
            {
                m_FirstName += " " + mi;
            }

            m_LastName = this.m_TextBoxLName.Text.Trim();
            m_Degrees = this.m_TextBoxDegrees.Text.Trim();
            m_Title = this.m_TextBoxTitle.Text.Trim();
        }

        /// <summary>
        /// Example: "John A", "Smith" and "MD" give "John A Smith, MD". An empty degree still
        /// leaves the trailing ", ".
        /// </summary>
        private string GetReaderAppearance()
        {
            return m_FirstName + " " + m_LastName + ", " + m_Degrees;
        }

        private void UpdateReadersList(int readerID)
        {
            // Load readers, initialize array of readers
            ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
            // Without a readers array the list keeps its previous contents.
            if (readers == null)
            {
                return;
            }

            // Update list of existing readers
            m_ListBoxExistingReaders.BeginUpdate();
            m_ListBoxExistingReaders.Items.Clear();

            // The list holds the CReader objects themselves, in the same order as readers.List.
            foreach (CReader reader in readers.List)
            {
                m_ListBoxExistingReaders.Items.Add(reader);
            }

            if (readerID >= 0)
            {
                // The array index is used as the list index, which works because the list was just
                // filled in array order.
                int readerIndex = readers.IndexByID(readerID);
                if ((0 <= readerIndex) && (readerIndex < m_ListBoxExistingReaders.Items.Count))
                {
                    try
                    {
                        // Setting the index raises SelectedIndexChanged, which can show the save
                        // prompt. Any exception from that chain is shown as a warning instead of
                        // being thrown.
                        m_ListBoxExistingReaders.SelectedIndex = readerIndex;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Edit Readers", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else if (readers.List.Count > 0)
            {
                m_ListBoxExistingReaders.SelectedIndex = 0;
            }

            m_ListBoxExistingReaders.EndUpdate();
        }

        /// <summary>
        /// Clears only the edit data. m_New and m_ReaderInfoChanged keep their values.
        /// </summary>
        private void ResetAllMembers()
        {
            m_FirstName = "";
            m_LastName = "";
            m_Degrees = "";
            m_Title = "";
            m_Photo = null;
            m_PhotoPath = "";
        }

        /// <summary>
        /// Create new profile
        /// </summary>
        private void CreateNewReader()
        {
            ResetAllMembers();

            // Clears the boxes. Their TextChanged handlers still compare against the selected
            // reader, because m_New is set only afterward.
            UpdateControls();

            m_New = true;
            // With m_New set and the last name empty, Add and Update are both disabled until a
            // last name is typed.
            RefreshButtons();

            m_TextBoxFName.Focus();
        }

        private void UpdateReadersInfoInDatabase()
        {
            // Only an edited existing reader triggers the prompt; new-reader input is never saved
            // here.
            if (m_ReaderInfoChanged != 0 && ! m_New)
            {
                // Ask whether to save changed reader info
                DialogResult result = MessageBox.Show("Reader information for '"
                    + m_LastName
                    + ", "
                    + m_FirstName
                    + "' has been changed.\n\nDo you want to save it?",
                    "Edit reader",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
                    // Reset before saving, so that the SelectedIndexChanged raised by
                    // UpdateReadersList below does not prompt again.
                    m_ReaderInfoChanged = 0;

                    // A match on "Last, First" means only degree, title or photo changed, so the
                    // stored reader is updated in place. No match means the name changed, so a new
                    // reader is created instead.
                    int readerIndex = readers.IndexByFullName(m_LastName + ", " + m_FirstName);
                    if (readerIndex >= 0)
                    {
                        CReader readerOld = readers[readerIndex];
                        readerOld.Degree = m_Degrees;
                        readerOld.Title = m_Title;
                        readerOld.Photo = m_Photo;
                        readerOld.DBUpdate();
                    }
                    else
                    {
                        // Automatically generate unique reader ID
                        int readerID = readers.GetFirstUnusedID();

                        CReader readerNew =
                            new CReader(m_EegReportControl.EegReporter, readerID,
                                m_FirstName, m_LastName, m_Degrees, m_Title, m_Photo);

                        readers.Add(readerNew);
                        // Rebuilds the list and selects the new reader by its ID.
                        this.UpdateReadersList(readerNew.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Also handles the MI box, so the first name is always rebuilt from both boxes.
        /// </summary>
        private void m_TextBoxFName_TextChanged(object sender, System.EventArgs e)
        {
            // Update name data
            m_FirstName = this.m_TextBoxFName.Text.Trim();

            // Add MI to the FirstName
            string mi = this.m_TextBoxMI.Text.Trim();
            if (mi != "")
            {
                m_FirstName += " " + mi;
            }

            // Update buttons
            this.RefreshButtons();

            // Update info line at the bottom
            this.UpdateInfoline();
        }

        private void m_TextBoxLName_TextChanged(object sender, System.EventArgs e)
        {
            // Update name data
            m_LastName = this.m_TextBoxLName.Text.Trim();

            // Update buttons
            this.RefreshButtons();

            // Update info line at the bottom
            this.UpdateInfoline();
        }

        private void m_TextBoxDegrees_TextChanged(object sender, System.EventArgs e)
        {
            // Update degrees
            m_Degrees = this.m_TextBoxDegrees.Text.Trim();

            // Update buttons (in this context it is interpreted as a change)
            this.RefreshButtons();

            // Update info line at the bottom
            this.UpdateInfoline();
        }

        private void m_TextBoxTitle_TextChanged(object sender, System.EventArgs e)
        {
            // Update title
            m_Title = this.m_TextBoxTitle.Text.Trim();

            // Update buttons (in this context it is interpreted as a change)
            this.RefreshButtons();

            // Update info line at the bottom
            this.UpdateInfoline();
        }

        private void m_ButtonAdd_Click(object sender, System.EventArgs e)
        {
            ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
            if (readers == null)
            {
                return;
            }

            // Clears the pending change so a later selection change does not prompt for the same
            // edit.
            m_ReaderInfoChanged = 0;

            // Add reader only if name actually changed (or initial reader-adding)
            CReader reader = (CReader)m_ListBoxExistingReaders.SelectedItem;
            // A reader is added only when nothing is selected or the name boxes differ from the
            // selected reader; otherwise only the buttons are refreshed.
            if (reader == null
                || reader.LastName.Trim() != m_TextBoxLName.Text.Trim()
                || reader.FirstName.Trim() != m_TextBoxFName.Text.Trim())
            {
                // The first unused ID becomes the new reader's ID.
                int index = readers.GetFirstUnusedID();

                reader =
                    new CReader(m_EegReportControl.EegReporter, index,
                        m_FirstName, m_LastName, m_Degrees, m_Title, m_Photo);

                readers.Add(reader);
                // Selecting the new reader reloads the fields from it through
                // SelectedIndexChanged.
                this.UpdateReadersList(reader.ID);
            }

            this.RefreshButtons();
        }

        private void m_ButtonUpdate_Click(object sender, System.EventArgs e)
        {
            ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
            if (readers == null)
            {
                return;
            }

            m_ReaderInfoChanged = 0;

            CReader reader = (CReader)m_ListBoxExistingReaders.SelectedItem;

            // Update existing reader
            if (reader != null
                 && reader.LastName.Trim() == m_TextBoxLName.Text.Trim()
                 && reader.FirstName.Trim() == m_FirstName)
            {
                reader.Degree = m_Degrees;
                reader.Title = m_Title;
                reader.Photo = m_Photo;
                reader.DBUpdate();

                this.UpdateControls();

            }
            // Update with changed name (will be added as new reader)
            else if (reader != null)
            {
                reader.FirstName = m_FirstName;
                reader.LastName = m_LastName;
                reader.Degree = m_Degrees;
                reader.Title = m_Title;
                reader.Photo = m_Photo;

                readers.Remove(reader);
                readers.Add(reader);

                this.UpdateReadersList(reader.ID);
            }

            this.RefreshButtons();
        }

        private void m_ButtonRemove_Click(object sender, System.EventArgs e)
        {
            CReader reader = (CReader)m_ListBoxExistingReaders.SelectedItem;
            if (reader == null)
            {
                return;
            }

            DialogResult result = MessageBox.Show("This action will be final and you cannot undo it. Do you want to proceed?", "Final database action",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            // Any answer other than No continues with the deletion.
            if (result == DialogResult.No)
            {
                return;
            }

            // Determine new selected item
            int newIndex = m_ListBoxExistingReaders.SelectedIndex;
            if (newIndex >= m_ListBoxExistingReaders.Items.Count - 1)
            {
                newIndex--;
            }
            else
            {
                newIndex++;
            }

            int newReaderID = -1;
            if (newIndex >= 0)
            {
                // The ID is read before reloading, because list indexes shift once the reader is
                // gone.
                newReaderID = ((CReader)m_ListBoxExistingReaders.Items[newIndex]).ID;
            }

            // Remove reader
            if (reader.ID >= 0)
            {
                // Deletes the row from the database, then reloads the array, so the list reflects
                // the stored state.
                EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, m_tblReaders,
                    "ReaderNumber=" + reader.ID);
                m_EegReportControl.EegReporter.ReadersArray.Load();
                this.UpdateReadersList(newReaderID);
            }

            // Start new reader if removed already last one
            if (newReaderID == -1)
            {
                this.CreateNewReader();
            }

            this.RefreshButtons();
        }

        private void m_ListBoxExistingReaders_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CReader reader = (CReader)m_ListBoxExistingReaders.SelectedItem;
            if (reader != null)
            {
                // Runs while the fields still hold the previously shown reader, so the prompt and
                // save apply to that reader before it is replaced.
                this.UpdateReadersInfoInDatabase();
                // Saving can rebuild the list and change the selection, so the clicked reader is
                // selected again.
                if (m_ListBoxExistingReaders.SelectedItem != reader)
                {
                    m_ListBoxExistingReaders.SelectedItem = reader;
                }

                m_FirstName = reader.FirstName;
                m_LastName = reader.LastName;
                m_Degrees = reader.Degree;
                m_Title = reader.Title;
                m_Photo = reader.Photo;
            }

            // Update controls
            this.UpdateControls();
            // Choosing a listed reader always leaves new-reader mode.
            m_New = false;

            this.RefreshButtons();
        }

        private void m_ListBoxExistingReaders_DoubleClick(object sender, System.EventArgs e)
        {
            // Double click is "Select As Reader"
            this.m_ButtonSelect_Click(sender, e);
        }

        private void buttonBrowsePhoto_Click(object sender, System.EventArgs e)
        {
            // CommonAppDataPath is the application's shared data folder.
            openFileDialog.InitialDirectory = Application.CommonAppDataPath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                m_PhotoPath = openFileDialog.FileName;

                // The file is read into a new byte array, which RefreshButtons then treats as a
                // photo change for the selected reader.
                m_Photo = EEGDatabase.DatabaseUtil.ReadPhoto(m_PhotoPath);
                Bitmap photoImage = EEGServicesUtil.BitmapFromPhoto(m_Photo);
                m_ReaderPhoto.Image = (photoImage != null) ? photoImage : m_PhotoNotAvailable;

                this.RefreshButtons();
            }
        }

        private void buttonDeletePhoto_Click(object sender, System.EventArgs e)
        {
            // Leaves the reader without a photo; the change is stored only by Update or the save
            // prompt.
            m_PhotoPath = "";
            m_Photo = null;
            m_ReaderPhoto.Image = m_PhotoNotAvailable;

            this.RefreshButtons();
        }

        private void m_ButtonSelect_Click(object sender, System.EventArgs e)
        {
            // Pending edits are offered for saving before the dialog closes with OK.
            this.UpdateReadersInfoInDatabase();

            this.DialogResult = DialogResult.OK;
            m_GracefullCloseClicked = true;
            Close();
        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            // Pending edits are offered for saving here as well, although the dialog returns
            // Cancel.
            this.UpdateReadersInfoInDatabase();

            this.DialogResult = DialogResult.Cancel;
            m_GracefullCloseClicked = true;
            Close();
        }

        private void m_ButtonNew_Click(object sender, System.EventArgs e)
        {
            CreateNewReader();
        }

        private void FormAddReader_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Reached for closes not started by Select or Close, such as the window's close box:
            // edits are still offered for saving and the result becomes Abort.
            if (!m_GracefullCloseClicked)
            {
                this.UpdateReadersInfoInDatabase();
                this.DialogResult = DialogResult.Abort;
            }
        }
    }
}
