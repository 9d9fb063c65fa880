/* 
 * **********************************
 *            Description
 * **********************************
 *   
 *   This form displays screen for selecting hospital institution,
 *   attending physician and technician.
 *   
 */

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using EEGControls;
using EEGReportControl;
using EEGServices;

namespace EEGOptions
{
	/// <summary>
	/// Summary description for FormChangeReaders.
	/// </summary>
	public class FormChangeReaders : System.Windows.Forms.Form, IOptionDoc
	{
		/// <summary>
		/// Designer container; only Dispose uses it, and Dispose releases its components when it is
		/// not null.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The report control supplies every data source used here: the reader and institution
		/// arrays, the defaults, the exam readers and the document ID.
		/// </summary>
		private EegReportControl						m_EegReportControl = null;
		private FormReaders								formReaders;
		private System.Windows.Forms.TextBox 			textBox1;

		/// <summary>
		/// Selects the record the form edits. ExamReaders works on the current exam's readers.
		/// DefaultReaders works on the stored defaults.
		/// </summary>
		private ReadersType								m_ReadersType = ReadersType.ExamReaders;
		private string									m_InstitutionName = "";
		/// <summary>
		/// Reader IDs saved by LoadRecord or Store; -1 means no reader. Undo and Compare measure
		/// the comboboxes against these values.
		/// </summary>
		private int 									m_FirstID = -1;
		private int 									m_SecondID = -1;
		/// <summary>
		/// Set to true by SetChanged(bool) and reset only by Undo; it controls whether the Undo
		/// button is enabled.
		/// </summary>
		protected bool									m_IsChanged = false;

		public FormChangeReaders(EegReportControl eegReportControl, ReadersType readersType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// formReaders is created by InitializeComponent, so this call and the wiring below
			// must come after it.
			formReaders.HideTitle();
			
			m_EegReportControl = eegReportControl;
			m_ReadersType = readersType;

			// Set form title and caption
			if ( m_ReadersType == ReadersType.ExamReaders )
			{
				// Replaces the designer text with a hint that matches the chosen mode.
				textBox1.Text = "Use comboboxes to change current exam Reader or Institution. It will not change default readers or institution. To change information about readers or institution in database use \"Edit\" buttons.";
				Text = "Change Report Readers and Institution";
			}
			else
			{
				textBox1.Text = "Use comboboxes to change default exam Reader or Institution. To change information about readers or institution in database use \"Edit\" buttons."; 
				Text = "Change Default Readers and Institution";
			}
				
			// Connect option buttons and report control
            formReaders.OptionButtons.OptionDoc = this;
			// The designer set this to null, so the real report control is passed in here before
			// any list is filled.
			formReaders.EegReportControl = m_EegReportControl;

			// fill Reader and Institution lists
			UpdateLists();
			
			// load current data from database
			LoadFromDB(); 

			// Init the state of Undo button
			SetChanged();

			// Presets the result, so any way of closing other than ClickOk reports Cancel.
			DialogResult = DialogResult.Cancel;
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormChangeReaders));
			this.formReaders = new EEGOptions.FormReaders();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// formReaders
			// 
			this.formReaders.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.formReaders.EegReportControl = null;
			this.formReaders.Location = new System.Drawing.Point(0, 55);
			this.formReaders.Name = "formReaders";
			this.formReaders.Size = new System.Drawing.Size(442, 360);
			this.formReaders.TabIndex = 0;
			this.formReaders.UndoClicked += new System.EventHandler(this.formReaders_UndoClicked);
			this.formReaders.OkClicked += new System.EventHandler(this.formReaders_OkClicked);
			// 
			// textBox1
			// 
			this.textBox1.AutoSize = false;
			this.textBox1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(442, 55);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "Use comboboxes to change current exam Reader or Institution. It will not change de" +
				"fault readers or institution. To change information about readers or institutio" +
				"n in database use \"Edit\" buttons.";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// FormChangeReaders
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 415);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.formReaders);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormChangeReaders";
			this.Text = "Change Report Readers and Institution";
			this.ResumeLayout(false);

		}
		#endregion

		#region IOptionDoc Members
		/// <summary>
		/// Runs when the OK event from formReaders fires. If SaveToDB fails, the form stays open
		/// and the result stays Cancel.
		/// </summary>
		public virtual void ClickOk() 
		{
			// store information from window fields to database
			if ( false == SaveToDB() )
				return;

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Undo shows the values last saved in the fields. It does not reload them from the
		/// database.
		/// </summary>
		public virtual void ClickUndo() 
		{
			// set all fields with values contained in arrays of recods
			Undo();
		}

		/// <summary>
		/// fldName is a combobox control name. Compare only handles the three reader and
		/// institution combobox names.
		/// </summary>
		public virtual void ComboBoxLeave(string fldName) 
		{
			// compare contents of edit fields and records in active arrays
			Compare(fldName);
		}
		#endregion IOptionDoc Members

		/// <summary>
		/// LoadFromDB
		/// </summary>
		public bool LoadFromDB() 
		{
			// LoadRecord fills the ID and name fields. RefreshComboboxes then selects them, so the
			// lists must already exist, which the constructor's UpdateLists call ensures.
			LoadRecord();

			// set all fields with values read from data base
			RefreshComboboxes();

			// Always reports success, even when LoadRecord returned early because a source was
			// null.
			return true;
		}

		/// <summary>
		/// SaveToDB
		/// </summary>
		public bool SaveToDB() 
		{
			// check storing data
			if ( false == Store() )
				return false;

			// save data to DB
			return SaveRecord();
		}

		/// <summary>
		/// Undo
		/// </summary>
		public void Undo() 
		{
			// restore fields from the stored values
			RefreshComboboxes();

			// reset state
			m_IsChanged = false;
			// Sets the Undo button from m_IsChanged, which the line above just cleared, so the
			// button is disabled.
			SetChanged();
		}

		/// <summary>
		/// Compare
		/// </summary>
		public bool Compare(string fldName) 
		{
			// Gives false, changing nothing, when the reader list is unavailable.
			ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null == readers ) ) 
				return false;

			switch( fldName )
			{
				case "m_ComboBoxFirst":
					// Turns the saved ID back into the text the combobox would show. An ID missing
					// from the list counts as "(None)". Example: m_FirstID = -1 and the box shows
					// "(None)", so nothing has changed.
					int firstIndex = readers.IndexByID( m_FirstID );
					string firstReader = ( firstIndex >= 0 ) ? readers[firstIndex].FullNameFL : "(None)";
					return SetChanged( formReaders.m_ComboBoxFirst.Text != firstReader );
				case "m_ComboBoxSecond":
					int secondIndex = readers.IndexByID( m_SecondID );
					string secondReader = ( secondIndex >= 0 ) ? readers[secondIndex].FullNameFL : "(None)";
					return SetChanged( formReaders.m_ComboBoxSecond.Text != secondReader );
				case "m_ComboBoxInstitution":
					// Compares the institution text directly with the saved name, with no list
					// lookup.
					return SetChanged( formReaders.m_ComboBoxInstitution.Text != m_InstitutionName );
			}
			// Any other field name counts as unchanged.
			return false;
		}

		/// <summary>
		/// Rebuilds the first reader list, then selects the given ID; the rebuild comes first so
		/// the reader is present in the combobox.
		/// </summary>
		public void FirstReaderSelected(int readerID) 
		{
			UpdateFirstReaderList();
			RefreshFirstReaderCombo(readerID);
		}

		public void SecondReaderSelected(int readerID) 
		{
			UpdateSecondReaderList();
			RefreshSecondReaderCombo(readerID);
		}

		public void InstitutionSelected(string institutionName)
		{
			UpdateInstitutionList();
			RefreshInstitutionCombo(institutionName);
		}

		/// <summary>
		/// Latches the flag. A true value enables Undo once, and a false value never clears it;
		/// only Undo resets it. The return value is the comparison result, not the flag.
		/// </summary>
		protected bool SetChanged( bool bChanged ) 
		{
			if ( bChanged && !m_IsChanged ) 
			{
				m_IsChanged = bChanged;
				SetChanged();
			}
			return bChanged; 
		}

		/// <summary>
		/// Change the state of Undo button
		/// </summary>
		protected void SetChanged() 
		{
			ControlOptionButtons optionButtons = formReaders.OptionButtons;
			if ( null != optionButtons ) 
			{
				// The option-buttons indexer returns the Undo button.
				Button cmdUndo = optionButtons[TOptionButtons.Undo];
				cmdUndo.Enabled = m_IsChanged;
			}
		}

		/// <summary>
		/// LoadRecord
		/// </summary>
		private void LoadRecord() 
		{
			// Exam mode stores reader names, not IDs, so each name is looked up in the reader
			// list. A name that matches no entry becomes ID -1.
			if ( m_ReadersType == ReadersType.ExamReaders ) 
			{
				// current exam readers
				ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
				// If either source is null, the method returns and leaves the earlier values (-1
				// and "" at first) unchanged.
				if ( ( null == readersArray ) ) 
					return;

				EEGServices.CExamReaders eegReaders = m_EegReportControl.ExamReaders;
				if ( ( null == eegReaders ) ) 
					return;

				int firstIndex = readersArray.IndexByFullName(eegReaders.FirstReaderNameFL);
				m_FirstID = ( firstIndex >= 0 ) ? readersArray[firstIndex].ID : -1;

				int secondIndex = readersArray.IndexByFullName(eegReaders.SecondReaderNameFL);
				m_SecondID = ( secondIndex >= 0 ) ? readersArray[secondIndex].ID : -1;

				// The institution name is copied as stored, with no check against the institution
				// list.
				m_InstitutionName = eegReaders.Institution;
			}
			else if ( m_ReadersType == ReadersType.DefaultReaders ) 
			{
				// default readers
				CDefaults defs = m_EegReportControl.EegReporter.Defaults;
				if ( ( null == defs ) ) 
					return;

				m_FirstID = ( defs.FirstReader != null ) ? defs.FirstReader.ID : -1;
				m_SecondID = ( defs.SecondReader != null ) ? defs.SecondReader.ID : -1;
				// A missing default institution becomes "(None)", which is the display name of the
				// combobox's first entry.
				m_InstitutionName = ( defs.Institution != null ) ? defs.Institution.Name : "(None)";
			}
		}

		/// <summary>
		/// SaveRecord
		/// </summary>
		private bool SaveRecord() 
		{
			// Both modes need the reader list, so its absence fails the save for either mode.
			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null == readersArray ) ) 
				return false;

			if ( m_ReadersType == ReadersType.ExamReaders ) 
			{
				// current exam readers
				EEGServices.CExamReaders eegReaders = m_EegReportControl.ExamReaders;
				if ( ( null == eegReaders ) ) 
					return false;

				// IDs of -1 or IDs missing from the list give index -1, which clears that reader's
				// name, degree and title.
				int index = readersArray.IndexByID(m_FirstID);

				eegReaders.FirstReaderFName = ( index >= 0 ) ? readersArray[index].FirstName : "";
				eegReaders.FirstReaderLName = ( index >= 0 ) ? readersArray[index].LastName : "";
				// A reader whose last name is the "(None)" placeholder is saved with an empty last
				// name.
				if ( eegReaders.FirstReaderLName == "(None)" ) eegReaders.FirstReaderLName = "";
				eegReaders.FirstReaderDegree = ( index >= 0 ) ? readersArray[index].Degree : "";
				eegReaders.FirstReaderTitle = ( index >= 0 ) ? readersArray[index].Title : "";

				int index2 = readersArray.IndexByID(m_SecondID);

				eegReaders.SecondReaderFName = ( index2 >= 0 ) ? readersArray[index2].FirstName : "";
				eegReaders.SecondReaderLName = ( index2 >= 0 ) ? readersArray[index2].LastName : "";
				if ( eegReaders.SecondReaderLName == "(None)" ) eegReaders.SecondReaderLName = "";
				eegReaders.SecondReaderDegree = ( index2 >= 0 ) ? readersArray[index2].Degree : "";
				eegReaders.SecondReaderTitle = ( index2 >= 0 ) ? readersArray[index2].Title : "";

				eegReaders.Institution			= m_InstitutionName;
				// Store sets the name to "" when it matches no institution. This line also turns
				// the "(None)" placeholder into an empty string.
				if ( eegReaders.Institution == "(None)" ) eegReaders.Institution = "";

				// The exam readers are saved under the current document's EEG name. The result of
				// that save is the result of this method.
				return eegReaders.Save( m_EegReportControl.DocID.EEGName );
			}
			else if ( m_ReadersType == ReadersType.DefaultReaders ) 
			{
				// default readers
				CDefaults defs = m_EegReportControl.EegReporter.Defaults;
				if ( ( null == defs ) ) 
					return false;

				int index = readersArray.IndexByID(m_FirstID);

				// Defaults keep reader objects instead of names; null means no default reader.
				defs.FirstReader = ( index >= 0 ) ? readersArray[index] : null;

				int index2 = readersArray.IndexByID(m_SecondID);

				defs.SecondReader = ( index2 >= 0 ) ? readersArray[index2] : null;

				InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
				if ( ( null == institutionsArray ) ) 
					return false;
				// The institution is looked up by name through the array's string indexer.
				defs.Institution = institutionsArray[m_InstitutionName];

				return defs.DBUpdate();
			}
			else {
				// Any other readers type cannot be saved.
				return false;
			}
		}

		/// <summary>
		/// RefreshComboboxes
		/// </summary>
		private void RefreshComboboxes() 
		{
			// Each call selects one saved value in its combobox and, for readers, also updates the
			// photo and caption.
			RefreshFirstReaderCombo(m_FirstID);
			RefreshSecondReaderCombo(m_SecondID);
			RefreshInstitutionCombo(m_InstitutionName);
		}

		/// <summary>
		/// RefreshFirstReaderCombo
		/// </summary>
		private void RefreshFirstReaderCombo(int readerID) 
		{
			ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null == readers ) ) 
				return;

			// An ID found in the list selects that reader. Otherwise index 0, the "(None)" entry,
			// is selected and the photo is hidden.
			int index = readers.IndexByID(readerID);
			if ( index >= 0 ) {
				CReader reader = readers[index];
				// The selection only takes effect if the combobox holds this same item;
				// UpdateFirstReaderList fills the box from the same reader list.
				formReaders.m_ComboBoxFirst.SelectedItem = reader;
				// Set reader's photo
				Bitmap photoImage = EEGServicesUtil.BitmapFromPhoto(reader.Photo);
				// A reader with no usable photo gets the placeholder image.
				formReaders.m_PictureBoxReader1.Image = ( photoImage != null ) ? photoImage : formReaders.m_PhotoNotAvailable;
				formReaders.m_PictureBoxReader1.Visible = true;
				formReaders.m_LabelFirstReaderPhoto.Text = ( reader != null ) ? 
					reader.FullNameFL + ", " + reader.Degree : "";
				formReaders.m_LabelFirstReaderPhoto.Visible = true;
			}
			else {
				// This needs a non-empty combobox, because setting SelectedIndex 0 on an empty
				// ComboBox throws. The update methods always add the "(None)" entry first.
				formReaders.m_ComboBoxFirst.SelectedIndex = 0;
				formReaders.m_PictureBoxReader1.Visible = false;
				formReaders.m_LabelFirstReaderPhoto.Visible = false;
			}
		}

		/// <summary>
		/// RefreshSecondReaderCombo
		/// </summary>
		private void RefreshSecondReaderCombo(int readerID) 
		{
			ReadersArray readers = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null == readers ) ) 
				return;

			// Works the same way as RefreshFirstReaderCombo, but for the second reader's combobox,
			// picture box and caption.
			int index = readers.IndexByID(readerID);
			if ( index >= 0 ) {
				CReader reader = readers[index];
				formReaders.m_ComboBoxSecond.SelectedItem = reader;
				// Set reader's photo
				Bitmap photoImage = EEGServicesUtil.BitmapFromPhoto(reader.Photo);
				formReaders.m_PictureBoxReader2.Image = ( photoImage != null ) ? photoImage : formReaders.m_PhotoNotAvailable;
				formReaders.m_PictureBoxReader2.Visible = true;
				formReaders.m_LabelSecondReaderPhoto.Text = ( reader != null ) ? 
					reader.FullNameFL + ", " + reader.Degree : "";
				formReaders.m_LabelSecondReaderPhoto.Visible = true;
			}
			else {
				formReaders.m_ComboBoxSecond.SelectedIndex = 0;
				formReaders.m_PictureBoxReader2.Visible = false;
				formReaders.m_LabelSecondReaderPhoto.Visible = false;
			}
		}

		/// <summary>
		/// RefreshInstitutionCombo
		/// </summary>
		private void RefreshInstitutionCombo(string institutionName)
		{
			InstitutionsArray institutions = m_EegReportControl.EegReporter.InstitutionsArray;
			if ( ( null == institutions ) ) 
				return;
			// An unknown name, such as "" or "(None)", selects the "(None)" entry at index 0.
			int index = institutions.IndexByName(institutionName);
			if ( index >= 0 ) {
				CInstitution ins = institutions[index];
				formReaders.m_ComboBoxInstitution.SelectedItem = ins;
			}
			else {
				formReaders.m_ComboBoxInstitution.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Reads the comboboxes back into the saved fields by matching their visible text. These
		/// fields change before SaveRecord runs, whatever its result.
		/// </summary>
		private bool Store() 
		{
			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null == readersArray ) ) 
				return false;

			// --------------------------------
			int firstIndex = readersArray.IndexByFullName( 
									formReaders.m_ComboBoxFirst.Text );
			// Text that matches no reader's full name, such as the "(None)" entry, gives -1.
			m_FirstID = ( firstIndex >= 0 ) ? readersArray[firstIndex].ID : -1;

			// --- --- --- --- --- --- --- --- --- 
			int secondIndex = readersArray.IndexByFullName( 
									formReaders.m_ComboBoxSecond.Text );
			m_SecondID = ( secondIndex >= 0 ) ? readersArray[secondIndex].ID : -1;

			// --------------------------------
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if ( ( null == institutionsArray ) ) 
				return false;
			int insIndex = institutionsArray.IndexByName( 
								formReaders.m_ComboBoxInstitution.Text );
			// Institution text that is not found gives "", not "(None)".
			m_InstitutionName = ( insIndex >= 0 ) ? institutionsArray[insIndex].Name : "";

			return true;
		}

		#region Refresh Controls
		/// <summary>
		/// RefreshReaders
		/// </summary>
		public void RefreshReaders()
		{
			// Each list is rebuilt before reselecting the saved ID, so edits made to the database
			// appear while the saved selection is kept.
			UpdateFirstReaderList();
			RefreshFirstReaderCombo(m_FirstID);

			UpdateSecondReaderList();
			RefreshSecondReaderCombo(m_SecondID);
		}

		/// <summary>
		/// RefreshInstitutions
		/// </summary>
		public void RefreshInstitutions() 
		{
			// Rebuilds the institution list, then selects the saved name again.
			UpdateInstitutionList();
			RefreshInstitutionCombo(m_InstitutionName);
		}

		/// <summary>
		/// UpdateLists
		/// </summary>
		public void UpdateLists() 
		{
			// Fills all three comboboxes; the constructor calls this before LoadFromDB so the
			// refresh methods have items to select.
			UpdateFirstReaderList();
			UpdateSecondReaderList();
			UpdateInstitutionList();
		}

		/// <summary>
		/// UpdateFirstReaderList
		/// </summary>
		private void UpdateFirstReaderList()
		{
			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null != readersArray ) ) 
			{
				// The placeholder has ID -1, which matches the "no reader" value used in the ID
				// fields.
				CReader noneReader = new CReader(m_EegReportControl.EegReporter, -1, "(None)");
				ComboBox comboBox	= formReaders.m_ComboBoxFirst;
				// The current selection is saved before Clear so it can be restored after the
				// rebuild.
				int lastIndex = comboBox.SelectedIndex;
				CReader lastReader = ( lastIndex >= 0 ) ? (CReader)comboBox.SelectedItem : null;
				comboBox.BeginUpdate();
				comboBox.Items.Clear();
				comboBox.Items.Add( noneReader );
				foreach( CReader reader in readersArray.List ) 
				{ 
					comboBox.Items.Add(reader);
				}
				// Nothing was selected, so the placeholder's text is shown. Note that it uses
				// FullName, while readers use FullNameFL.
				if ( lastReader == null ) 
				{
					comboBox.Text = noneReader.FullName;
				}
				else if (comboBox.Items.IndexOf(lastReader) >= 0) 
				{
					comboBox.Text = lastReader.FullNameFL;
				}
				else if ( lastIndex < comboBox.Items.Count ) 
				{
					comboBox.Text = ((CReader)comboBox.Items[lastIndex]).FullNameFL;
				}
				else 
				{
					comboBox.Text = ((CReader)comboBox.Items[comboBox.Items.Count-1]).FullNameFL;
				}
				// Setting Text, not SelectedIndex, lets the combobox match the text to an item.
				comboBox.EndUpdate();
			}
		}

		/// <summary>
		/// UpdateSecondReaderList
		/// </summary>
		private void UpdateSecondReaderList()
		{
			// Works the same way as UpdateFirstReaderList, but for the second reader's combobox.
			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if ( ( null != readersArray ) ) 
			{
				CReader noneReader = new CReader(m_EegReportControl.EegReporter, -1, "(None)");
				ComboBox comboBox	= formReaders.m_ComboBoxSecond;
				int lastIndex = comboBox.SelectedIndex;
				CReader lastReader = ( lastIndex >= 0 ) ? (CReader)comboBox.SelectedItem : null;
				comboBox.BeginUpdate();
				comboBox.Items.Clear();
				comboBox.Items.Add( noneReader );
				foreach( CReader reader in readersArray.List ) 
				{ 
					comboBox.Items.Add(reader);
				}
				if ( lastReader == null ) 
				{
					comboBox.Text = noneReader.FullName;
				}
				else if (comboBox.Items.IndexOf(lastReader) >= 0) 
				{
					comboBox.Text = lastReader.FullNameFL;
				}
				else if ( lastIndex < comboBox.Items.Count ) 
				{
					comboBox.Text = ((CReader)comboBox.Items[lastIndex]).FullNameFL;
				}
				else 
				{
					comboBox.Text = ((CReader)comboBox.Items[comboBox.Items.Count-1]).FullNameFL;
				}
				comboBox.EndUpdate();
			}
		}

		/// <summary>
		/// UpdateInstitutionList
		/// </summary>
		private void UpdateInstitutionList()
		{
			// Works the same way as the reader lists, but items are institutions and their text
			// comes from Name.
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if ( ( null != institutionsArray ) ) 
			{
				// The placeholder's name "(None)" matches what LoadRecord and
				// RefreshInstitutionCombo use for no institution.
				CInstitution noneInstitution = new CInstitution(m_EegReportControl.EegReporter, "(None)");
				ComboBox comboBox = formReaders.m_ComboBoxInstitution;
				int lastIndex = comboBox.SelectedIndex;
				CInstitution lastInstitution = ( lastIndex >= 0 ) ? (CInstitution)comboBox.SelectedItem : null;
				comboBox.BeginUpdate();
				comboBox.Items.Clear();
				comboBox.Items.Add( noneInstitution );
				foreach( CInstitution institution in institutionsArray.List ) 
				{ 
					comboBox.Items.Add(institution);
				}
				if ( lastInstitution == null ) 
				{
					comboBox.Text = noneInstitution.Name;
				}
				else if (comboBox.Items.IndexOf(lastInstitution) >= 0) 
				{
					comboBox.Text = lastInstitution.Name;
				}
				else if ( lastIndex < comboBox.Items.Count ) 
				{
					comboBox.Text = ((CInstitution)comboBox.Items[lastIndex]).Name;
				}
				else 
				{
					comboBox.Text = ((CInstitution)comboBox.Items[comboBox.Items.Count-1]).Name;
				}
				comboBox.EndUpdate();
			}
		}
		#endregion Refresh Controls
		/// <summary>
		/// Sends the designer's OK event to the IOptionDoc implementation so that subclasses
		/// overriding ClickOk are also called.
		/// </summary>
		private void formReaders_OkClicked(object sender, System.EventArgs e)
		{
			ClickOk();
		}

		/// <summary>
		/// Sends the Undo event to the overridable ClickUndo.
		/// </summary>
		private void formReaders_UndoClicked(object sender, System.EventArgs e)
		{
			ClickUndo();
		}
	}
}
