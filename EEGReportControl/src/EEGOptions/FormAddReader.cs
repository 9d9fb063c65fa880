/*
 * A dialog for maintaining the reader list held by the report control's reporter, and for choosing
 * the current reader. Each text box handler copies its text into a matching field, then
 * SetReaderInfoChanged compares those fields with the selected list item to set the change flag
 * and enable Add or Replace. UpdateInfoline shows the report preview line. Add, Replace and Remove
 * change the ReadersArray, and UpdateReadersList rebuilds the list box and reselects a reader by
 * ID. Selecting a reader loads its values into the fields, and UpdateControls pushes them back
 * into the boxes, which raises the text handlers again.
 */
namespace EEGOptions {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using EEGDatabase;
	using EEGServices;

	public class FormAddReader : System.Windows.Forms.Form {
		
		System.Windows.Forms.StatusBar m_StatusBarPreview;
		System.Windows.Forms.ListBox m_ListBoxExistingReaders;
		System.Windows.Forms.GroupBox groupBoxReader;
		System.Windows.Forms.TextBox m_TextBoxDegrees;
		System.Windows.Forms.TextBox m_TextBoxLName;
		System.Windows.Forms.TextBox m_TextBoxFName;
		System.Windows.Forms.Label labelDegrees;
		System.Windows.Forms.Label labelLastName;
		System.Windows.Forms.Label labelFirstName;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.Button m_ButtonAdd;
		System.Windows.Forms.Button m_ButtonEdit;
		System.Windows.Forms.Button m_ButtonRemove;
		System.Windows.Forms.Label label2;
		System.Windows.Forms.StatusBarPanel m_StatusBarPanelReader;
		System.Windows.Forms.TextBox m_TextBoxTitle;
		System.Windows.Forms.Label label3;
		System.Windows.Forms.Label label4;
		System.Windows.Forms.PictureBox m_ReaderPhoto;
		System.Windows.Forms.Button buttonBrowsePhoto;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		internal System.Windows.Forms.ImageList imageListJPG;
		System.Windows.Forms.Button buttonDeletePhoto;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonSelect;
		// Required designer variable.
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Table name used by Remove; rows are matched on the ReaderNumber column against the
		/// reader's ID.
		/// </summary>
		private string m_tblReaders		= "tblReaders";

		/// <summary>
		/// These fields mirror the edit boxes and the chosen photo; they, not the boxes, are what
		/// Add, Replace and the save prompt store. A null m_Photo means no photo.
		/// </summary>
		private string m_FirstName		= "";
		private string m_LastName		= "";
		private string m_Degrees		= "";
		private string m_Title			= "";
		private byte[] m_Photo			= null;
		private string m_PhotoPath		= "";

		private EEGControls.EegReportControl m_EegReportControl = null;
		/// <summary>
		/// Tri-state flag set by SetReaderInfoChanged: 0 means the fields match the selected
		/// reader, 1 means first or last name differs (Add and Replace both enabled), -1 means only
		/// degrees, title or photo differ (Replace only).
		/// </summary>
		private int		m_ReaderInfoChanged		= 0;
		/// <summary>
		/// Shown whenever m_Photo gives no bitmap, including after Delete.
		/// </summary>
		private System.Drawing.Bitmap m_PhotoNotAvailable = null;

		/// <summary>
		/// The control's EegReporter supplies the ReadersArray and the database used by every
		/// action here.
		/// </summary>
		public FormAddReader(EEGControls.EegReportControl eegReportControl) { 
			InitializeComponent();

			m_EegReportControl	= eegReportControl;

			// Keep the designer placeholder before UpdateReadersList runs, since selecting a
			// reader can replace the picture box image.
			m_PhotoNotAvailable = (System.Drawing.Bitmap) m_ReaderPhoto.Image;
			// Selecting the first reader raises SelectedIndexChanged, which fills the fields and
			// boxes from that reader.
			UpdateReadersList(-1);
		} 

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout and event wiring; the Select and Close buttons get DialogResult OK and
		/// Cancel here, which is what ShowDialog returns to the caller.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAddReader));
			this.m_StatusBarPreview = new System.Windows.Forms.StatusBar();
			this.m_StatusBarPanelReader = new System.Windows.Forms.StatusBarPanel();
			this.m_ListBoxExistingReaders = new System.Windows.Forms.ListBox();
			this.groupBoxReader = new System.Windows.Forms.GroupBox();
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
			this.m_ButtonEdit = new System.Windows.Forms.Button();
			this.m_ButtonRemove = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.imageListJPG = new System.Windows.Forms.ImageList(this.components);
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonSelect = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelReader)).BeginInit();
			this.groupBoxReader.SuspendLayout();
			this.SuspendLayout();
			this.m_StatusBarPreview.Location = new System.Drawing.Point(0, 365);
			this.m_StatusBarPreview.Name = "m_StatusBarPreview";
			this.m_StatusBarPreview.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																								  this.m_StatusBarPanelReader});
			this.m_StatusBarPreview.ShowPanels = true;
			this.m_StatusBarPreview.Size = new System.Drawing.Size(688, 24);
			this.m_StatusBarPreview.SizingGrip = false;
			this.m_StatusBarPreview.TabIndex = 8;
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
			this.m_ListBoxExistingReaders.DisplayMember = "FullName";
			this.m_ListBoxExistingReaders.Location = new System.Drawing.Point(448, 128);
			this.m_ListBoxExistingReaders.Name = "m_ListBoxExistingReaders";
			this.m_ListBoxExistingReaders.Size = new System.Drawing.Size(232, 199);
			this.m_ListBoxExistingReaders.TabIndex = 9;
			this.m_ListBoxExistingReaders.SelectedIndexChanged += new System.EventHandler(this.m_ListBoxExistingReaders_SelectedIndexChanged);
			this.m_ListBoxExistingReaders.DoubleClick += new System.EventHandler(this.m_ListBoxExistingReaders_DoubleClick);
			// 
			// groupBoxReader
			// 
			this.groupBoxReader.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.buttonDeletePhoto,
																						 this.buttonBrowsePhoto,
																						 this.m_ReaderPhoto,
																						 this.label4,
																						 this.m_TextBoxTitle,
																						 this.label3,
																						 this.m_TextBoxDegrees,
																						 this.m_TextBoxLName,
																						 this.m_TextBoxFName,
																						 this.labelDegrees,
																						 this.labelLastName,
																						 this.labelFirstName});
			this.groupBoxReader.Location = new System.Drawing.Point(8, 88);
			this.groupBoxReader.Name = "groupBoxReader";
			this.groupBoxReader.Size = new System.Drawing.Size(336, 265);
			this.groupBoxReader.TabIndex = 10;
			this.groupBoxReader.TabStop = false;
			this.groupBoxReader.Text = "Edit Reader\'s info";
			// 
			// buttonDeletePhoto
			// 
			this.buttonDeletePhoto.Location = new System.Drawing.Point(240, 216);
			this.buttonDeletePhoto.Name = "buttonDeletePhoto";
			this.buttonDeletePhoto.Size = new System.Drawing.Size(72, 23);
			this.buttonDeletePhoto.TabIndex = 19;
			this.buttonDeletePhoto.Text = "Delete";
			this.buttonDeletePhoto.Click += new System.EventHandler(this.buttonDeletePhoto_Click);
			// 
			// buttonBrowsePhoto
			// 
			this.buttonBrowsePhoto.Location = new System.Drawing.Point(240, 176);
			this.buttonBrowsePhoto.Name = "buttonBrowsePhoto";
			this.buttonBrowsePhoto.Size = new System.Drawing.Size(72, 23);
			this.buttonBrowsePhoto.TabIndex = 18;
			this.buttonBrowsePhoto.Text = "Browse...";
			this.buttonBrowsePhoto.Click += new System.EventHandler(this.buttonBrowsePhoto_Click);
			// 
			// m_ReaderPhoto
			// 
			this.m_ReaderPhoto.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_ReaderPhoto.Image = ((System.Drawing.Bitmap)(resources.GetObject("m_ReaderPhoto.Image")));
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
			this.label4.TabIndex = 16;
			this.label4.Text = "Reader\'s Photo:";
			// 
			// m_TextBoxTitle
			// 
			this.m_TextBoxTitle.CausesValidation = false;
			this.m_TextBoxTitle.Location = new System.Drawing.Point(128, 120);
			this.m_TextBoxTitle.Name = "m_TextBoxTitle";
			this.m_TextBoxTitle.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxTitle.TabIndex = 15;
			this.m_TextBoxTitle.Text = "";
			this.m_TextBoxTitle.TextChanged += new System.EventHandler(this.m_TextBoxTitle_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 14;
			this.label3.Text = "Reader\'s Title:";
			// 
			// m_TextBoxDegrees
			// 
			this.m_TextBoxDegrees.CausesValidation = false;
			this.m_TextBoxDegrees.Location = new System.Drawing.Point(128, 88);
			this.m_TextBoxDegrees.Name = "m_TextBoxDegrees";
			this.m_TextBoxDegrees.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxDegrees.TabIndex = 13;
			this.m_TextBoxDegrees.Text = "";
			this.m_TextBoxDegrees.TextChanged += new System.EventHandler(this.m_TextBoxDegrees_TextChanged);
			// 
			// m_TextBoxLName
			// 
			this.m_TextBoxLName.CausesValidation = false;
			this.m_TextBoxLName.Location = new System.Drawing.Point(128, 56);
			this.m_TextBoxLName.Name = "m_TextBoxLName";
			this.m_TextBoxLName.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxLName.TabIndex = 12;
			this.m_TextBoxLName.Text = "";
			this.m_TextBoxLName.TextChanged += new System.EventHandler(this.m_TextBoxLName_TextChanged);
			// 
			// m_TextBoxFName
			// 
			this.m_TextBoxFName.CausesValidation = false;
			this.m_TextBoxFName.Location = new System.Drawing.Point(128, 24);
			this.m_TextBoxFName.Name = "m_TextBoxFName";
			this.m_TextBoxFName.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxFName.TabIndex = 11;
			this.m_TextBoxFName.Text = "";
			this.m_TextBoxFName.TextChanged += new System.EventHandler(this.m_TextBoxFName_TextChanged);
			// 
			// labelDegrees
			// 
			this.labelDegrees.Location = new System.Drawing.Point(8, 88);
			this.labelDegrees.Name = "labelDegrees";
			this.labelDegrees.Size = new System.Drawing.Size(120, 16);
			this.labelDegrees.TabIndex = 10;
			this.labelDegrees.Text = "Reader\'s Degrees:";
			// 
			// labelLastName
			// 
			this.labelLastName.Location = new System.Drawing.Point(8, 56);
			this.labelLastName.Name = "labelLastName";
			this.labelLastName.Size = new System.Drawing.Size(120, 16);
			this.labelLastName.TabIndex = 9;
			this.labelLastName.Text = "Reader\'s Last Name:";
			// 
			// labelFirstName
			// 
			this.labelFirstName.Location = new System.Drawing.Point(8, 24);
			this.labelFirstName.Name = "labelFirstName";
			this.labelFirstName.Size = new System.Drawing.Size(120, 16);
			this.labelFirstName.TabIndex = 8;
			this.labelFirstName.Text = "Reader\'s First Name:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(448, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 11;
			this.label1.Text = "Existing Readers:";
			// 
			// m_ButtonAdd
			// 
			this.m_ButtonAdd.Location = new System.Drawing.Point(360, 168);
			this.m_ButtonAdd.Name = "m_ButtonAdd";
			this.m_ButtonAdd.Size = new System.Drawing.Size(72, 24);
			this.m_ButtonAdd.TabIndex = 12;
			this.m_ButtonAdd.Text = "Add ->";
			this.m_ButtonAdd.Click += new System.EventHandler(this.m_ButtonAdd_Click);
			// 
			// m_ButtonEdit
			// 
			this.m_ButtonEdit.Location = new System.Drawing.Point(360, 208);
			this.m_ButtonEdit.Name = "m_ButtonEdit";
			this.m_ButtonEdit.Size = new System.Drawing.Size(72, 24);
			this.m_ButtonEdit.TabIndex = 13;
			this.m_ButtonEdit.Text = "Replace ->";
			this.m_ButtonEdit.Click += new System.EventHandler(this.m_ButtonEdit_Click);
			// 
			// m_ButtonRemove
			// 
			this.m_ButtonRemove.Location = new System.Drawing.Point(360, 248);
			this.m_ButtonRemove.Name = "m_ButtonRemove";
			this.m_ButtonRemove.Size = new System.Drawing.Size(72, 24);
			this.m_ButtonRemove.TabIndex = 14;
			this.m_ButtonRemove.Text = "Remove";
			this.m_ButtonRemove.Click += new System.EventHandler(this.m_ButtonRemove_Click);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(672, 72);
			this.label2.TabIndex = 15;
			this.label2.Text = @"Enter reader information below and hit 'Add' button to store it in the database or hit 'Replace' button to refresh existing reader information. Also you can 'Remove' existing reader from the database. Infoline at the bottom shows how reader's name will appear in the Report.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.buttonClose.Location = new System.Drawing.Point(584, 336);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 23);
			this.buttonClose.TabIndex = 16;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonSelect
			// 
			this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSelect.Location = new System.Drawing.Point(360, 336);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(216, 23);
			this.buttonSelect.TabIndex = 17;
			this.buttonSelect.Text = "Select as current reader";
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// FormAddReader
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 389);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_ButtonRemove);
			this.Controls.Add(this.m_ButtonEdit);
			this.Controls.Add(this.m_ButtonAdd);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBoxReader);
			this.Controls.Add(this.m_ListBoxExistingReaders);
			this.Controls.Add(this.m_StatusBarPreview);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormAddReader";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Edit Reader List";
			((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelReader)).EndInit();
			this.groupBoxReader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Read by the caller after the dialog closes; "Select as current reader" returns
		/// DialogResult.OK.
		/// </summary>
		public CReader SelectedReader {
			// Null when nothing is selected; setting it changes the selection and so runs the
			// selection handler, which loads that reader's values.
			get { return (CReader) m_ListBoxExistingReaders.SelectedItem; }
			set { m_ListBoxExistingReaders.SelectedItem = value; }
		}

		#region GUI events

		/// <summary>
		/// The raw, untrimmed text is stored; only the comparisons in Add and Replace trim both
		/// sides.
		/// </summary>
		private void m_TextBoxFName_TextChanged(object sender, System.EventArgs e) {
			m_FirstName = m_TextBoxFName.Text;

			SetReaderInfoChanged();
			UpdateInfoline();
		}

		private void m_TextBoxLName_TextChanged(object sender, System.EventArgs e) {
			m_LastName = m_TextBoxLName.Text;

			SetReaderInfoChanged();
			UpdateInfoline();
		}

		private void m_TextBoxDegrees_TextChanged(object sender, System.EventArgs e) {
			m_Degrees = m_TextBoxDegrees.Text;

			SetReaderInfoChanged();
			UpdateInfoline();
		}

		private void m_TextBoxTitle_TextChanged(object sender, System.EventArgs e) {
			m_Title = m_TextBoxTitle.Text;

			SetReaderInfoChanged();
			UpdateInfoline();
		}

		/// <summary>
		/// A reader is only created when the name differs from the selected one; otherwise the flag
		/// is just recomputed.
		/// </summary>
		private void m_ButtonAdd_Click(object sender, System.EventArgs e) {

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;

			if (readersArray == null) return;

			// Clean the above flag if somehow it has been set up while it shouldn't
			m_ReaderInfoChanged = 0;

			/////////////////////////////////////////////////////////////////////////////
			CReader selectedReader = (CReader) m_ListBoxExistingReaders.SelectedItem;

			// If user changed reader name - a new reader is added to the db
			if (selectedReader == null
				||
				!selectedReader.LastName.Trim().Equals(m_TextBoxLName.Text.Trim())
				||
				!selectedReader.FirstName.Trim().Equals(m_TextBoxFName.Text.Trim())) 
			{
				// The new reader takes the lowest free ID, and the list is rebuilt so it can be
				// selected by that ID.
				int firstUnusedID = readersArray.GetFirstUnusedID();
				selectedReader = new CReader(m_EegReportControl.EegReporter, firstUnusedID, m_FirstName, m_LastName, m_Degrees, m_Title, m_Photo);
				readersArray.Add(selectedReader);

				UpdateReadersList(selectedReader.ID);
			}

			// Recomputed against the new selection, which has just been loaded with the same
			// values, so Add and Replace are normally disabled again.
			SetReaderInfoChanged();
		}

		/// <summary>
		/// Does nothing when no reader is selected; otherwise it stores the fields in place or
		/// re-adds the renamed reader.
		/// </summary>
		private void m_ButtonEdit_Click(object sender, System.EventArgs e) {

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;

			if (readersArray == null) return;

			// Clean the above flag if somehow it has been set up while it shouldn't
			m_ReaderInfoChanged = 0;

			/////////////////////////////////////////////////////////////////////////////
			CReader selectedReader = (CReader) m_ListBoxExistingReaders.SelectedItem;

			// User did not change reader name and simply changed other info - we can
			// just update that 
			if (selectedReader != null &&
				selectedReader.LastName.Trim().Equals(m_TextBoxLName.Text.Trim()) &&
				selectedReader.FirstName.Trim().Equals(m_TextBoxFName.Text.Trim())) 
			{
				// Same name: update the stored record in place and keep its ID.
				selectedReader.Degree	= m_Degrees;
				selectedReader.Title	= m_Title;
				// The byte array itself is assigned, so the record and the field share it and
				// later reference comparisons see no change.
				selectedReader.Photo	= m_Photo;

				selectedReader.DBUpdate();

				UpdateControls();
			}
			// User changed reader name - we need to remove old reader and add a new, updated one
			else if (selectedReader != null)
			{
				selectedReader.FirstName		= m_FirstName;
				selectedReader.LastName			= m_LastName;
				selectedReader.Degree			= m_Degrees;
				selectedReader.Title			= m_Title;
				selectedReader.Photo			= m_Photo;

				// Name changed: the same object, with its ID, is removed and added again, and the
				// list is reselected by that ID.
				readersArray.Remove(selectedReader);
				readersArray.Add(selectedReader);

				UpdateReadersList(selectedReader.ID);
			}

			SetReaderInfoChanged();
		}

		/// <summary>
		/// Deletes the selected reader's row after confirmation and reselects a neighbour in the
		/// reloaded list.
		/// </summary>
		private void m_ButtonRemove_Click(object sender, System.EventArgs e) {

			CReader selectedReader = (CReader) m_ListBoxExistingReaders.SelectedItem;

			if (selectedReader == null) return;

			DialogResult dialogResult = MessageBox.Show(
				"This action will be final and you cannot undo it. Do you want to proceed?",
				"Final database action", 
				MessageBoxButtons.YesNo, 
				MessageBoxIcon.Warning);

			if (dialogResult == DialogResult.No) return;

			///////////////////////////////////////////////
			int removedReaderIndex = m_ListBoxExistingReaders.SelectedIndex;
			// The neighbour's ID is taken before deleting. With three items, index 2 (the last)
			// picks index 1 and index 0 picks index 1. With one item, index 0 gives -1.
			if (removedReaderIndex >= (m_ListBoxExistingReaders.Items.Count - 1)) 
				removedReaderIndex--;
			else
				removedReaderIndex++;

			// Stays -1 when no neighbour exists, and UpdateReadersList then selects the first
			// reader if any remain.
			int afterRemovedReaderID = -1;
			if (removedReaderIndex >= 0)
				afterRemovedReaderID = ((CReader)(m_ListBoxExistingReaders.Items[removedReaderIndex])).ID;

			// Only readers with a non-negative ID have a row in the reader table to delete.
			if (selectedReader.ID >= 0) {
				DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, m_tblReaders, "ReaderNumber=" + selectedReader.ID);
			}

			// Reloads the list from the database so it reflects the deleted row.
			m_EegReportControl.EegReporter.ReadersArray.Load();
			UpdateReadersList(afterRemovedReaderID);

			SetReaderInfoChanged();
		}

		/// <summary>
		/// When edits are pending, offers to save them before loading the newly clicked reader.
		/// </summary>
		private void m_ListBoxExistingReaders_SelectedIndexChanged(object sender, System.EventArgs e) {

			CReader reader = (CReader) m_ListBoxExistingReaders.SelectedItem;
			
			if (reader != null) {

				if (m_ReaderInfoChanged != 0) {

					DialogResult dialogResult = MessageBox.Show(
						"Reader information for '" + m_LastName + ", " + m_FirstName + "' has been changed.\n\nDo you want to save it?",
						"Edit reader", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question);

					if (dialogResult == DialogResult.Yes) {

						ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;

						// Clean the above flag if somehow it has been set up while it shouldn't
						m_ReaderInfoChanged = 0;

						/////////////////////////////////////////////////////////////////////////////
						int index = readersArray.IndexByFullName(m_LastName + ", " + m_FirstName);
						if (index >= 0) {
							CReader savedReader = readersArray[index];
							savedReader.Degree = m_Degrees;
							savedReader.Title = m_Title;
							savedReader.Photo = m_Photo;
							savedReader.DBUpdate();
						}
						else {
							int firstUnusedID = readersArray.GetFirstUnusedID();
							CReader newReader = new CReader(m_EegReportControl.EegReporter, firstUnusedID, m_FirstName, m_LastName, m_Degrees, m_Title, m_Photo);
							readersArray.Add(newReader);
							// Rebuilds the list and reselects the reader the user clicked, not the
							// one just added; this changes the selection again from inside this
							// handler.
							UpdateReadersList(reader.ID);
						}
					}
				}

				// Save current info anyway
				m_FirstName		= reader.FirstName;
				m_LastName		= reader.LastName;
				m_Degrees		= reader.Degree;
				m_Title			= reader.Title;
				m_Photo			= reader.Photo;
			}

			// Also runs with nothing selected, redisplaying the current field values.
			UpdateControls();
			SetReaderInfoChanged();
		}

		private void m_ListBoxExistingReaders_DoubleClick(object sender, System.EventArgs e) {
			// Double-click acts as Replace on the selected reader.
			m_ButtonEdit_Click(sender, e);
		}
		#endregion

		#region Help methods
		/// <summary>
		/// With nothing selected, both the flag and the button states are left unchanged.
		/// </summary>
		private void SetReaderInfoChanged() {
			CReader selectedReader = (CReader) m_ListBoxExistingReaders.SelectedItem;

			if (selectedReader != null) {
				
				if (!m_FirstName.Equals(selectedReader.FirstName.Trim()) ||
					!m_LastName.Equals(selectedReader.LastName.Trim()))
				{
					m_ReaderInfoChanged = 1;
				}
				else 
					if (!m_Degrees.Equals(selectedReader.Degree.Trim()) ||
						!m_Title.Equals(selectedReader.Title.Trim()) ||
						m_Photo != selectedReader.Photo)
				{ 
					m_ReaderInfoChanged = -1;
				}
				else {
					m_ReaderInfoChanged = 0;
				}

				switch (m_ReaderInfoChanged) {
	
					case 0:
						m_ButtonAdd.Enabled = false;
						m_ButtonEdit.Enabled = false;
						break;


					case 1:
						m_ButtonAdd.Enabled = true;
						m_ButtonEdit.Enabled = true;
						break;
		
					case -1:
						m_ButtonAdd.Enabled = false;
						m_ButtonEdit.Enabled = true;
						break;
				}
			}
		}

		private void UpdateControls() {
			// Each assignment raises TextChanged, which copies the text back and refreshes the
			// flag and infoline, so the fields must already hold the new values.
			m_TextBoxFName.Text = m_FirstName;
			m_TextBoxLName.Text = m_LastName;
			m_TextBoxDegrees.Text = m_Degrees;
			m_TextBoxTitle.Text = m_Title;

			// A null or unreadable photo falls back to the placeholder.
			Bitmap image = EEGServicesUtil.BitmapFromPhoto(m_Photo);
			m_ReaderPhoto.Image = (image != null) ? image : m_PhotoNotAvailable;

			UpdateInfoline();
		}

		/// <summary>
		/// Called after every text change, so the preview follows each keystroke.
		/// </summary>
		private void UpdateInfoline() {
			this.m_StatusBarPanelReader.Text = "Reader appearance in the Report:   " + GetReaderAppearance();
		}

		private void UpdateStorage() {
			m_FirstName		= m_TextBoxFName.Text.Trim();
			m_LastName		= m_TextBoxLName.Text.Trim();
			m_Degrees		= m_TextBoxDegrees.Text.Trim();
			m_Title			= m_TextBoxTitle.Text.Trim();
		}

		private string GetReaderAppearance() {
			// Degrees come after a comma: first "A", last "B", degrees "MD" gives "A B, MD". Empty
			// degrees leave a trailing ", ".
			return m_FirstName + " " + m_LastName + ", " + m_Degrees;
		}

		// By default readerID is -1, selects first element in the list
		// If readerID is some value - it selects it
		private void UpdateReadersList(int readerID) {

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;

			if (readersArray == null) return;

			m_ListBoxExistingReaders.BeginUpdate();

			m_ListBoxExistingReaders.Items.Clear();
			// The list box keeps the order of readersArray.List, which lets an index from
			// IndexByID be used as the list box index.
			foreach (CReader reader in readersArray.List) {
				m_ListBoxExistingReaders.Items.Add(reader);
			}

			// A negative ID selects the first reader when the list is not empty; an ID not found
			// leaves nothing selected.
			if (readerID >= 0) {
				int index = readersArray.IndexByID(readerID);

				if (0 <= index && index < m_ListBoxExistingReaders.Items.Count) {
					// Setting SelectedIndex raises SelectedIndexChanged, which may itself prompt
					// and change the reader list; any exception is shown as a warning.
					try {
						m_ListBoxExistingReaders.SelectedIndex = index;
					}
					catch (Exception exc) {
						MessageBox.Show(exc.Message, "Edit Readers", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			else if (readersArray.List.Count > 0) {
					m_ListBoxExistingReaders.SelectedIndex = 0;
			}

			m_ListBoxExistingReaders.EndUpdate();
		}
		#endregion

		#region Control events
		private void buttonBrowsePhoto_Click(object sender, System.EventArgs e) {
			// Starts in the application's common data folder.
			openFileDialog.InitialDirectory = Application.CommonAppDataPath;
			if (openFileDialog.ShowDialog() == DialogResult.OK) {
				m_PhotoPath = openFileDialog.FileName;

					// Only the in-memory photo changes; it reaches the database through Replace,
					// Add or the save prompt.
					m_Photo = DatabaseUtil.ReadPhoto(m_PhotoPath);
				
				  Bitmap image = EEGServicesUtil.BitmapFromPhoto(m_Photo);
				  m_ReaderPhoto.Image = (image != null) ? image : m_PhotoNotAvailable; // update on screen
				  SetReaderInfoChanged();
			}
		}

		/// <summary>
		/// Clears the photo in memory only. If the selected reader has a stored photo, the flag
		/// becomes -1 and only Replace is enabled.
		/// </summary>
		private void buttonDeletePhoto_Click(object sender, System.EventArgs e) {
			 m_PhotoPath = "";
			 m_Photo  = null;
			 m_ReaderPhoto.Image = m_PhotoNotAvailable; // update on screen
			 SetReaderInfoChanged();
		}

		private void buttonClose_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// The caller reads SelectedReader after this, since the button's DialogResult is OK.
		/// </summary>
		private void buttonSelect_Click(object sender, System.EventArgs e) {
			this.Close();
		}
		#endregion

	}
}
