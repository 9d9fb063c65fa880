/*
 * A user control for choosing a first reader, a second reader and an institution from drop-down
 * lists, with a photo and name shown for each chosen reader. The list and refresh methods read the
 * reader and institution arrays through m_EegReportControl.EegReporter, so that reference must be
 * set before they are called. Each list is rebuilt with a "(None)" entry at index 0, and the
 * matching Refresh method then selects an item by reader ID or institution name. The Edit buttons
 * run that rebuild-then-refresh pair after their dialog closes, while user picks in the reader
 * combos update the photo through SelectionChangeCommitted.
 */
namespace EEGReportControl.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using EEGReportControl.Services;

	/// <summary>
	/// Summary description for FormReaders.
	/// </summary>
	public class FormReaders : UserControl
	{
		/// <summary>
		/// Source of the reader and institution arrays; it stays null after the parameterless
		/// constructor until the EegReportControl setter runs, and every list and refresh method
		/// dereferences it.
		/// </summary>
		private EegReportControl m_EegReportControl;
		internal Bitmap m_PhotoNotAvailable;

		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label LabelEEG;
		private System.Windows.Forms.Label Label2;
		public System.Windows.Forms.ImageList imageList1;

#region Buttons

		public System.Windows.Forms.Button ButtonFirst;
		public System.Windows.Forms.ToolTip toolTip1;
		public System.Windows.Forms.Button ButtonSecond;
		public System.Windows.Forms.Button ButtonInstitution;

#endregion

#region Combo boxes

		/// <summary>
		/// After a rebuild, each reader combo holds CReader items shown by FullNameFL, with
		/// "(None)" at index 0; the institution combo holds CInstitution items shown by Name.
		/// </summary>
		public System.Windows.Forms.ComboBox m_ComboBoxFirst;
		public System.Windows.Forms.ComboBox m_ComboBoxSecond;
		public System.Windows.Forms.ComboBox m_ComboBoxInstitution;

#endregion

		/// <summary>
		/// Hidden whenever no real reader is selected; the image is replaced each time a reader is
		/// shown.
		/// </summary>
		public System.Windows.Forms.PictureBox m_PictureBoxReader1;
		public System.Windows.Forms.PictureBox m_PictureBoxReader2;
		public System.Windows.Forms.Label m_LabelFirstReaderPhoto;
		public System.Windows.Forms.Label m_LabelSecondReaderPhoto;
		public System.Windows.Forms.ImageList imageListJPG;
		private System.Windows.Forms.Label LabelReaders;
		private System.ComponentModel.IContainer components;

#region Events

		/// <summary>
		/// OK button clicked event
		/// </summary>
		[Category("Button Actions"),
		 Description("Fired when the OK is clicked.")]
		public event EventHandler OkClicked;

		/// <summary>
		/// Passes on the caller's sender rather than this control; with no subscribers the null
		/// check makes it do nothing.
		/// </summary>
		protected virtual void OnOkClicked(object sender, EventArgs e) 
		{
			if( OkClicked != null )
				OkClicked( sender, e );
		}

		/// <summary>
		/// Undo button clicked event
		/// </summary>
		[Category("Button Actions"),
		 Description("Fired when the Undo is clicked.")]
		public event EventHandler UndoClicked;

		protected virtual void OnUndoClicked(object sender, EventArgs e) 
		{
			if( UndoClicked != null )
				UndoClicked( sender, e );
		}
#endregion


		/// <summary>
		/// Leaves m_EegReportControl null, so the EegReportControl setter has to be called before
		/// any Update or Refresh method, or they throw a NullReferenceException.
		/// </summary>
		public FormReaders()
		{
			InitializeComponent();

			// Taken from the designer image of the first picture box, so it must follow
			// InitializeComponent. Both photo boxes fall back to it when a reader's photo gives no
			// bitmap.
			m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader1.Image;
		}

		/// <summary>
		/// Sets the report control at creation, so the list and refresh methods can be called
		/// straight away.
		/// </summary>
		public FormReaders( EegReportControl eegReportControl )
		{
			InitializeComponent();

			m_EegReportControl = eegReportControl;

			m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader1.Image;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns the two image lists and the tooltip, so they are disposed only on an
			// explicit Dispose call and not from a finalizer.
			if( disposing )
			{
				if (components != null) 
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
		private void InitializeComponent() {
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
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
			this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelReaders
			// 
			this.LabelReaders.BackColor = System.Drawing.Color.SlateBlue;
			this.LabelReaders.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelReaders.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelReaders.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelReaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelReaders.Location = new System.Drawing.Point(0, 0);
			this.LabelReaders.Name = "LabelReaders";
			this.LabelReaders.Size = new System.Drawing.Size(456, 24);
			this.LabelReaders.TabIndex = 61;
			this.LabelReaders.Text = "Readers and Institution:";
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
			this.ButtonFirst.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.ButtonFirst.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.ButtonSecond.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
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
			this.ButtonInstitution.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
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
			// FormReaders
			// 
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
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Write-only; lets an instance built with the parameterless constructor receive its report
		/// control afterwards.
		/// </summary>
		public EegReportControl EegReportControl
		{
			set
			{
				m_EegReportControl = value;
			}
		}

		/// <summary>
		/// Shows the photo and name only for a real reader. A null reader, an empty name or the
		/// "(None)" entry hides both controls.
		/// </summary>
		private void UpdateFirstReaderPhoto( CReader reader )
		{
			if( reader != null && reader.FullNameFL != "" && reader.FullNameFL != "(None)" )
			{
				Bitmap bm = EEGServicesUtil.BitmapFromPhoto( reader.Photo );
				m_PictureBoxReader1.Image = bm != null ? bm : m_PhotoNotAvailable;
				m_PictureBoxReader1.Visible = true;
				// The label uses FullNameSFL, a different name form from the FullNameFL shown in
				// the combo.
				m_LabelFirstReaderPhoto.Text = reader.FullNameSFL;
				m_LabelFirstReaderPhoto.Visible = true;
			}
			else
			{
				m_PictureBoxReader1.Visible = false;
				m_LabelFirstReaderPhoto.Visible = false;
			}
		}

		/// <summary>
		/// Mirrors UpdateFirstReaderPhoto for the second picture box and label, with the same rules
		/// for null, empty and "(None)" readers.
		/// </summary>
		private void UpdateSecondReaderPhoto( CReader reader )
		{
			if( reader != null && reader.FullNameFL != "" && reader.FullNameFL != "(None)" )
			{
				Bitmap bm = EEGServicesUtil.BitmapFromPhoto( reader.Photo );
				m_PictureBoxReader2.Image = bm != null ? bm : m_PhotoNotAvailable;
				m_PictureBoxReader2.Visible = true;
				m_LabelSecondReaderPhoto.Text = reader.FullNameSFL;
				m_LabelSecondReaderPhoto.Visible = true;
			}
			else
			{
				m_PictureBoxReader2.Visible = false;
				m_LabelSecondReaderPhoto.Visible = false;
			}
		}

		/// <summary>
		/// Rebuilds the list as "(None)" at index 0, then every reader, and tries to keep the
		/// previous choice. Nothing happens when the reporter has no readers array.
		/// </summary>
		private void UpdateReaderComboBoxList( ComboBox readerCombo )
		{
			// A missing report control throws here, before the combo is touched.
			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if( readersArray == null )
				return;

			// ID -1 marks this entry; the Refresh methods treat -1 as "no reader chosen".
			CReader noneReader = new CReader( m_EegReportControl.EegReporter, -1, "(None)" );

			// Read before Items.Clear, which drops the selection.
			int selectedIndex = readerCombo.SelectedIndex;
			// The cast holds because every item this method adds is a CReader.
			CReader currentReader = selectedIndex >= 0 ? (CReader)readerCombo.SelectedItem : null;

			readerCombo.BeginUpdate();
			readerCombo.Items.Clear();
			readerCombo.Items.Add( noneReader );

			// Readers are added in array order, so a reader's combo index is its array index plus
			// one.
			foreach( CReader reader in readersArray.List )
				readerCombo.Items.Add( reader );

			// A failure here is shown as a warning only, so EndUpdate below still runs.
			try
			{
				// On a DropDownList combo, setting Text selects the item whose displayed text
				// matches, so two readers with the same FullNameFL resolve to the first of them.
				if( currentReader == null )
					readerCombo.Text =  noneReader.FullNameLF;
				else
				{
					// If the old reader object is no longer listed, the same position is used. If
					// the list shrank past it, the last item is used. Example: old index 5 with 4
					// items left selects index 3.
					int index = readerCombo.Items.IndexOf( currentReader );
					if( index >= 0 )
						readerCombo.Text = currentReader.FullNameFL;
					else if( selectedIndex < readerCombo.Items.Count )
						readerCombo.Text = ((CReader)readerCombo.Items[selectedIndex]).FullNameFL;
					else
						readerCombo.Text = ((CReader)readerCombo.Items[readerCombo.Items.Count-1]).FullNameFL;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}

			readerCombo.EndUpdate();
		}

		/// <summary>
		/// Hides the docked header only; the other controls keep their fixed locations, so a blank
		/// strip of its height stays at the top.
		/// </summary>
		public void HideTitle()
		{
			LabelReaders.Hide();
		}

		/// <summary>
		/// Callers should rebuild the list before calling RefreshFirstReaderCombo, so that index 0
		/// is "(None)" when it is selected.
		/// </summary>
		public void UpdateFirstReaderList()
		{
			UpdateReaderComboBoxList( m_ComboBoxFirst );
		}

		public void UpdateSecondReaderList()
		{
			UpdateReaderComboBoxList( m_ComboBoxSecond );
		}

		public void UpdateInstitutionList()
		{
			ComboBox institutionCombo = m_ComboBoxInstitution;

			// As with the readers, a missing report control throws here, and a null array leaves
			// the combo unchanged.
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if( institutionsArray == null )
				return;

			// Same rebuild scheme as the readers, with the institution matched and shown by Name.
			CInstitution noneInstitution = new CInstitution( m_EegReportControl.EegReporter, "(None)" ); 

			int selectedIndex = institutionCombo.SelectedIndex;
			CInstitution currentInstitution = selectedIndex >= 0 ? (CInstitution)institutionCombo.SelectedItem : null;

			institutionCombo.BeginUpdate();
			institutionCombo.Items.Clear();
			institutionCombo.Items.Add( noneInstitution );

			foreach( CInstitution institution in institutionsArray.List )
				institutionCombo.Items.Add( institution );

			try
			{
				if( currentInstitution == null )
					institutionCombo.Text =  noneInstitution.Name;
				else
				{
					// Example: the old index is 2 and only "(None)" and one institution remain, so
					// Count is 2 and the last item, index 1, is chosen.
					int index = institutionCombo.Items.IndexOf( currentInstitution );
					if( index >= 0 )
						institutionCombo.Text = currentInstitution.Name;
					else if( selectedIndex < institutionCombo.Items.Count )
						institutionCombo.Text = ((CInstitution)institutionCombo.Items[selectedIndex]).Name;
					else
						institutionCombo.Text = ((CInstitution)institutionCombo.Items[institutionCombo.Items.Count-1]).Name;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, "Default Institution", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}

			institutionCombo.EndUpdate();
		}

		/// <summary>
		/// -1 leaves the combo as the list rebuild left it. An ID not in the array selects "(None)"
		/// and hides the photo.
		/// </summary>
		public void RefreshFirstReaderCombo( int readerID )
		{
			// -1 is also the value the Edit button passes when its dialog is cancelled.
			if( readerID == -1 )
				return;

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if( readersArray == null )
				return;

			try
			{
				// IndexByID gives the position in the array, not in the combo; selecting by object
				// makes the one-place offset caused by "(None)" irrelevant.
				int index = readersArray.IndexByID( readerID );
				if( index >= 0 )
				{
					CReader reader = readersArray[index];

					// Setting SelectedItem in code does not raise SelectionChangeCommitted, so the
					// photo is updated here explicitly.
					m_ComboBoxFirst.SelectedItem = reader;
					UpdateFirstReaderPhoto( reader );
				}
				else
				{
					// Index 0 is "(None)" only after a rebuild; on an empty combo this assignment
					// throws, and the catch shows the failure as a warning.
					m_ComboBoxFirst.SelectedIndex = 0;
					m_PictureBoxReader1.Visible = false;
					m_LabelFirstReaderPhoto.Visible = false;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		/// <summary>
		/// Mirrors RefreshFirstReaderCombo for the second combo, picture box and label.
		/// </summary>
		public void RefreshSecondReaderCombo( int readerID )
		{
			if( readerID == -1 )
				return;

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if( readersArray == null )
				return;

			try
			{
				int index = readersArray.IndexByID( readerID );
				if( index >= 0 )
				{
					CReader reader = readersArray[index];

					m_ComboBoxSecond.SelectedItem = reader;
					UpdateSecondReaderPhoto( reader );
				}
				else
				{
					m_ComboBoxSecond.SelectedIndex = 0;
					m_PictureBoxReader2.Visible = false;
					m_LabelSecondReaderPhoto.Visible = false;
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		/// <summary>
		/// A null name leaves the rebuilt selection as it is. An unknown name selects "(None)".
		/// </summary>
		public void RefreshInstitutionCombo( string institutionName )
		{
			// Institutions have no photo, so only the selection changes; how names are matched is
			// decided by IndexByName.
			if( institutionName == null )
				return;

			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if( institutionsArray == null )
				return;

			try
			{
				int index = institutionsArray.IndexByName( institutionName );
				if( index >= 0 )
				{
					CInstitution institucion = institutionsArray[index];
					m_ComboBoxInstitution.SelectedItem = institucion;
				}
				else
					m_ComboBoxInstitution.SelectedIndex = 0;
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message, "Default Institution", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		private void ButtonEditFirstReader_Click(object sender, EventArgs e)
		{
			FormAddReader form = new FormAddReader(m_EegReportControl);
			// May be the "(None)" placeholder, whose ID is -1.
			form.SelectedReader = (CReader)m_ComboBoxFirst.SelectedItem;
			DialogResult dr = form.ShowDialog();

			// The dialog may add, remove or edit readers. The list is rebuilt first and the result
			// is then reselected by ID, so the combo holds the rebuilt objects.
			UpdateFirstReaderList();

			int readerID = -1;

			// If the dialog is cancelled or leaves no reader selected, the ID stays -1, so the
			// refresh returns at once and the photo is left as it was.
			if( dr == DialogResult.OK && form.SelectedReader != null )
				readerID = form.SelectedReader.ID;

			RefreshFirstReaderCombo( readerID );
		}

		/// <summary>
		/// Mirrors ButtonEditFirstReader_Click: the dialog runs first, then the second list is
		/// rebuilt, then the result is reselected by ID.
		/// </summary>
		private void ButtonEditSecondReader_Click(object sender, EventArgs e)
		{
			FormAddReader form = new FormAddReader(m_EegReportControl);
			form.SelectedReader = (CReader)m_ComboBoxSecond.SelectedItem;
			DialogResult dr = form.ShowDialog();

			UpdateSecondReaderList();

			int readerID = -1;

			if( dr == DialogResult.OK && form.SelectedReader != null )
				readerID = form.SelectedReader.ID;

			RefreshSecondReaderCombo( readerID );
		}

		/// <summary>
		/// The same sequence for institutions, keyed by name; a cancelled dialog passes null, which
		/// keeps the selection the rebuild chose.
		/// </summary>
		private void ButtonEditInstitution_Click(object sender, EventArgs e)
		{
			FormAddInstitution form = new FormAddInstitution(m_EegReportControl);
			form.SelectedInstitution = (CInstitution)m_ComboBoxInstitution.SelectedItem;
			DialogResult dr = form.ShowDialog();

			UpdateInstitutionList();

			// null, not an empty string, is the value RefreshInstitutionCombo treats as "leave as
			// is".
			string institutionName = null;

			if( dr == DialogResult.OK && form.SelectedInstitution != null )
				institutionName = form.SelectedInstitution.Name;

			RefreshInstitutionCombo( institutionName );
		}

		/// <summary>
		/// Fires only on a user pick. Selections made in code update the photo through the Refresh
		/// methods.
		/// </summary>
		private void ComboBoxFirst_SelectionChangeCommitted( object sender, EventArgs e )
		{
			ComboBox cb = (ComboBox)sender;
			// SelectedItem may be the "(None)" placeholder, which hides the photo and name.
			UpdateFirstReaderPhoto( (CReader)cb.SelectedItem );
		}

		/// <summary>
		/// Mirrors ComboBoxFirst_SelectionChangeCommitted for the second reader's photo and label.
		/// </summary>
		private void ComboBoxSecond_SelectionChangeCommitted( object sender, EventArgs e )
		{
			ComboBox cb = (ComboBox)sender;
			UpdateSecondReaderPhoto( (CReader)cb.SelectedItem );
		}

	}
}
