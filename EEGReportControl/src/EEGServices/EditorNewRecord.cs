/*
 * Collects the identifying data of one EEG record (patient, dates, record numbers, clinical text)
 * in private fields and moves it between those fields, the FormNewRecord dialog and the archive
 * table. Fields are filled by importing from the EEG application's caption or export file, by
 * reading the archive table, or by clearing them and showing the dialog. Refresh pushes field
 * values into the dialog controls, Store validates the controls and copies them back, and Compare
 * checks one named control against its field as the user edits. InitializeDialog must run first,
 * since it stores the report control that combo loading and history expansion use.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;

using EEGReportControl;
using EEGDatabase;
using EEGControls;

using EEGTasks;
using EegAnalyzers;

namespace EEGServices
{
	///////////////////////////////////////////////////////////////////////
	// EditorNewRecord : INewRecord is a derived class from INewRecord
	///////////////////////////////////////////////////////////////////////
	public class EditorNewRecord : INewRecord, IDocNewRecord, IControlID
	{
		//
		public EditorNewRecord( EegReporter eegReporter )
		{
			//
			m_EegReporter = eegReporter;

			// The dialog is created once per instance and reused by every CreateNewRecord call.
			m_FormNewRecord = new FormNewRecord();
			m_FormNewRecord.Initialize( this );
		}

		// Destructor
		~EditorNewRecord()
		{
			// The finalizer disposes the dialog only if it was created.
			if( m_FormNewRecord != null )
				m_FormNewRecord.Dispose();
		}

		// Source File for the Record Data
		public string RecordFile{ set{ m_RecordFileName = value; } }
		// Source File for the Comment
		public string CommentFile{ set{ m_CommentFileName = value; } }


		// Implementatio of the INewRecord Interface
		///////////////////////////////////////////////

		// Connection to the Database
		public IDatabaseImpl Database{ get{ return m_EegReporter.Database; } }
		// Report Name
		public string EEGName{ get{ return m_EEGName; } set{ m_EEGName = value; } }
		// The first date
		public DateTime EEGDate{ get{ return m_Date; } }
		//
		public string ID{ get{ return m_ID; } }
		//
		public string FirstName{ get{ return m_FName; } }
		//
		public string LastName{ get{ return m_LName; } }
		//
		public CAge Age{ get{ return m_Age; } }
		// 
		public DateTime DOB{ get{ return m_DOB; } }
		//
		public string Sex{ get{ return EEGServicesUtil.SexToString(m_Sex); } }
		//
		public string Account{ get{ return m_Account; } }
		//
		public string Activation{ get{ return m_Activation; } }
		//
		public string Alertness{ get{ return m_Alertness; } }
		//
		public string History{ get{ return m_History; } set{ m_History = value; } }
		//
		public string Indication{ get{ return m_Indication; } }
		//
		public string Location{ get{ return m_Location; } }
		//
		public string Medications{ get{ return m_Medications; } }
		//
		public string MedRecord{ get{ return m_MedRecord; } }
		//
		public string ReferMD{ get{ return m_ReferMD; } }
		//
		public string Sedation{ get{ return m_Sedation; } }
		//
		public string Technical{ get{ return m_Technical; } }

		//
		public void InitializeDialog( EegReportControl eegReportControl )
		{
			// Stored before LoadListItems, which reads EegReporter from this control; calling it
			// first would throw on the null field.
			m_EegReportControl = eegReportControl;

			LoadListItems();

			// The ID control's Initialize receives this object, which implements IControlID.
			ControlID cID = m_FormNewRecord.Control_ID;
			cID.Initialize( this );
		}

		//
		public bool ImportFromEEGApplication( TasksArray tasksArray )
		{
			// ImportID fills the fields from the EEG application and applies defaults before the
			// name is normalised below.
			if( !ImportID() ) return false;

			// The raw EEG name is passed to NpaEegNameFix together with the first and last name
			// and the short date and time strings of m_Date, so the name used for the transaction
			// depends on all these imported values.
			m_EEGName = EEGServicesUtil.NpaEegNameFix( m_EEGName, "", m_FName, m_LName, m_Date.ToShortDateString(), m_Date.ToShortTimeString() );
			// check status ...
			if( tasksArray.EegReportControl.StartTransactionEEG( m_EEGName, false ) )
			{
				// NotInArchive is raised only when the transaction starts and reports the file
				// missing from the archive; otherwise the flag is left as it was.
				if( tasksArray.EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.fileNotInArchive ) 
					tasksArray.NotInArchive = true;
			}

			//
			if( !ImportComment() ) return false;

			// A comment file that can't be opened fails the whole import, after the transaction
			// has already been started.
			return true;
		}

		//
		public bool LoadFromDatabase( TasksArray tasksArray )
		{
			string strSQL;
			// First try the last of current EEG
			if( m_EegReporter.Options.LastEEG != "" )
			{
				// Single quotes in the last EEG name are doubled so it fits inside the SQL string
				// literal; the column name comes from Defaults.EEG_or_EMU.
				strSQL = "SELECT " + m_EegReporter.Defaults.EEG_or_EMU + ", [DATE] FROM " + c_tblArchive + " WHERE " + m_EegReporter.Defaults.EEG_or_EMU + "='" + m_EegReporter.Options.LastEEG.Replace( "'", "''" ) + "';";
				if( QueryEEG( strSQL ) ) 
				{
					// A matching archive row means the record exists there, so NotInArchive is
					// cleared.
					tasksArray.NotInArchive = false;
					return true;
				}
			}

			// last generaly
			strSQL = "SELECT " + m_EegReporter.Defaults.EEG_or_EMU + ", [DATE] FROM " + c_tblArchive + " ORDER BY DateModified DESC;";
			// QueryEEG reads only the first row, so this picks the most recently modified archive
			// row.
			if( QueryEEG( strSQL ) ) 
			{
				tasksArray.NotInArchive = false;
				return true;
			}

			// create new record
			if( CreateNewRecord() )
			{
				// A record created through the dialog has no archive row yet, so it is marked as
				// not in the archive, as is the failure path.
				tasksArray.NotInArchive = true;
				return true;
			}

			tasksArray.NotInArchive = true;
			return false;
		}

		//
		public bool LoadFromClient( EditorsArray editorsArray )
		{
			bool				ok = false;

			// The editor with prototype ID 1 is loaded first with a null document ID; the loop
			// below skips editors whose PrototypeName is 1.
			EditorImpl			editorRecord = editorsArray.EditorByPrototypeID( 1, NodeType.Leaf );
			TaskEditorImpl		taskEditorRecord = editorRecord as TaskEditorImpl;
			string				docID = null;
			bool				bModified = false;

			// bModified is passed by value and never changes, so it stays false and every message
			// below names "client".
			ok = taskEditorRecord.Load( docID, bModified );
			if( !ok )
			{
				EditorImpl		editor1 = editorRecord;
				MessageBox.Show( "Cannot load form '" + editor1.Name + "' from " + (bModified ? "database" : "client") + ".", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}

			// Ok record
			IDocID		docRecord = editorRecord as IDocID;
			// When the editor exposes IDocID, its EEG name and date become the key used to load
			// every other form.
			if( docRecord != null )
			{
				m_EEGName = docRecord.EEGName;
				m_Date = docRecord.Date;
			}

			//
			foreach( TreeNodeDef node in editorsArray.Nodes )
			{
				if( node.Editor == null ) continue;	
				if( node.Type != NodeType.Leaf ) continue;

				// Avoid import from second or greater sample ...
				if( node.Editor.NSamplesMax > 0 )	// avoid for mutliple ...
					if( node.Sample > 1 ) continue;

				taskEditorRecord = node.Editor as TaskEditorImpl;
				EditorImpl		editor = node.Editor;

				if( taskEditorRecord == null ) continue;
				if( editor == null ) continue;
				if( editor.PrototypeName == 1 ) continue;
	
				// A failed load only warns; ok keeps the result of the last leaf editor loaded, so
				// the return value reflects that editor alone, and stays true from the first load
				// if no leaf is processed.
				ok = taskEditorRecord.Load( m_EEGName, bModified );
				if( !ok )
				{
					MessageBox.Show( "Cannot load form '" + node.Editor.Name + "' from " + (bModified ? "database" : "client") + ".\n\nThis form will be filled up with default values", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				}
			}

			TasksArray			taskArray = editorsArray as TasksArray;
			// Reached only after the first form loaded; a TasksArray is then always marked as not
			// in the archive.
			if( taskArray != null ) taskArray.NotInArchive = true;

			return ok;
		}

		//
		public bool CreateNewRecord()
		{
			// Clear resets the fields to empty values and defaults, and Refresh copies them into
			// the controls, so the dialog opens on a blank record showing the default texts.
			Clear();
			Refresh();
			// Any other dialog result, such as Cancel, returns false and leaves the cleared fields
			// in place.
			if( m_FormNewRecord.ShowDialog() == DialogResult.OK )
				return true;

			return false;
		}

		//
		public void ExpandHistory( bool toSentenceCase )
		{
			EditorsArray			editorArray = m_EegReportControl.OptionsArray;
			// The options editor with prototype ID 104 supplies the data set whose "Abbrevs" table
			// lists the abbreviations.
			EditorImpl				editor = editorArray.EditorByPrototypeID( 104, EEGReportControl.NodeType.Leaf );
			IDocAbbrevs			fromDoc = editor as IDocAbbrevs;
			System.Data.DataSet	dataSet = fromDoc.DataSet;
			DataTable				table = dataSet.Tables["Abbrevs"];

			// Only m_History is expanded; the dialog control is not refreshed here.
			m_History = EEGServicesUtil.ExpandAllAbbrevs( m_History, table, toSentenceCase );
		}

		//
		public bool Save()
		{
			// Store only validates the dialog controls and copies them into the fields; nothing is
			// written to the database here.
			return Store();
		}

		// Implementatio of the IControlID Interface
		///////////////////////////////////////////////

		// Implementatio of the IControlID Interface
		public EegReportControl EegReportControl{ get{ return m_EegReportControl; } }
		//
		public bool CompareIDControl( string name ){ return Compare( name ); }
		//
		public void LeaveIDControl() { m_FormNewRecord.CloseDialog(); }


		// Private Members
		//////////////////

		// other task members ...
		private const	string			c_tblArchive = "tblArchive";
		/// <summary>
		/// Default texts written by SetDefaultValues into empty fields: the protocol ID gets
		/// c_UserDefined, Technical gets c_NoProblemNoted, the rest get c_NotSpecified.
		/// </summary>
		private const	string			c_UserDefined = "user defined";
		private const	string			c_NotSpecified = "not specified";
		private const	string			c_NoProblemNoted = "no problem noted";

		//
		private DateTime				m_Date = new DateTime();
		private DateTime				m_DOB = new DateTime();

		// all items ...
		private string					m_RecordFileName = ""; 
		private string					m_CommentFileName = "";

		/////////////////////////
		private FormNewRecord					m_FormNewRecord = null;
		/// <summary>
		/// Fields mirrored by the dialog controls: Refresh writes them out, Store reads them back
		/// and Compare tests them one at a time.
		/// </summary>
		private string					m_EEGName = "";
		private string					m_ID = "";
		private string					m_LName = "";
		private string					m_FName = "";
		private CAge					m_Age = null;
		/// <summary>
		/// m_Sex is cast to and from the sex combo's SelectedIndex in Refresh and Store, so the
		/// TSex order must match the combo items.
		/// </summary>
		private TSex					m_Sex = TSex.Unknown;

		private string					m_Account = "";
		private string					m_MedRecord = "";
		private string					m_Location = "";
		private string					m_ReferMD = "";
		/////////////////////////
		private string					m_Technical = "";
		private string					m_Alertness = "";
		private string					m_Sedation = "";
		private string					m_Activation = "";
		private string					m_Indication = "";
		private string					m_History = "";
		private string					m_Medications = "";
		//

		private EegReporter				m_EegReporter = null;
		private EegReportControl		m_EegReportControl = null;

		//////////////////////////
		private string PatientName
		{
			get
			{ 
				// Without a last name the result is empty even if a first name is set; last "Doe"
				// with first "Jane" gives "Doe, Jane", last "Doe" alone gives "Doe".
				if( m_LName == "" ) return "";
				if( m_FName != "" ) return m_LName + ", " + m_FName;
				return m_LName;
			}
		}
		//
		private bool ImportID()
		{
			System.Exception	exception = null;

			string				caption = m_EegReporter.Options.EEGAppCaption;
			EegDataInfo			eegDataInfo = EegDataInfo.GetEegDataInfoFromApplicationCaption( caption, ref exception );

			// The export file named by RecordFile is read only when the application caption yields
			// nothing.
			if( eegDataInfo == null )
			{
				eegDataInfo = EegDataInfo.GetEegDataInfoFromApplicationExport( m_RecordFileName, ref exception );
			}
			if( eegDataInfo != null )
			{
				EegReport.StripPatientName( eegDataInfo.PatientName, ref m_FName, ref m_LName );

				// m_Age is created on first use and then set from the age text, not calculated
				// from DOB and date.
				if( m_Age == null ) m_Age = new CAge();
				m_Age.FromString( eegDataInfo.Age );
	
				m_DOB = EEGServicesUtil.StringToDate( eegDataInfo.PatientDob, System.DateTime.Now );
				m_Sex = EEGServicesUtil.DBStringToSex( eegDataInfo.Sex );
				// Account could be different from MedicalRecord
				m_Account = eegDataInfo.Medical_record_number.Trim();
				m_MedRecord = eegDataInfo.PatientId.Trim();
				// The EEG name from the data info replaces any earlier name;
				// ImportFromEEGApplication normalises it afterwards.
				m_EEGName = eegDataInfo.Eeg_number.Trim();
				m_Location = eegDataInfo.Location.Trim();
				m_Date = EEGServicesUtil.StringToDate( eegDataInfo.Date, System.DateTime.Now );
				m_ReferMD = eegDataInfo.Referring_physician.Trim();
				//
				m_Technical = eegDataInfo.Technical.Trim();
				m_Sedation = eegDataInfo.Sedation.Trim();
				m_Activation = eegDataInfo.Activations.Trim();
				m_Indication = eegDataInfo.Indication.Trim();
				m_Alertness = eegDataInfo.Alertness.Trim();
				// The protocol value is stored as m_ID, the value shown in TextID.
				m_ID = eegDataInfo.Protocol.Trim();
				m_History = eegDataInfo.History.Trim();
				// An empty history falls back to the comment text; if both are empty
				// SetDefaultValues fills in c_NotSpecified.
				if( m_History == "" ) m_History = eegDataInfo.Comment.Trim();
				m_Medications = eegDataInfo.Medications.Trim();
			}

			// set default values for those items which are empty
			SetDefaultValues();

			// Returns true even when neither source gave data, leaving earlier field values plus
			// defaults.
			return true;
		}

		//
		private bool ImportComment()
		{
			System.IO.StreamReader	inFile;

			try
			{
				// Any failure to open the comment file, including the empty default path, shows
				// the exception text and fails the import.
				inFile = new System.IO.StreamReader( File.OpenRead( m_CommentFileName ), Encoding.ASCII );
			}
			catch( System.Exception e )
			{
				string		message = "Can't open File \"" + m_CommentFileName + "\".\n\nMessage:\n" + e.ToString();
				MessageBox.Show( message, "Load Comments", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return false;
			}

			inFile.BaseStream.Seek( 0, SeekOrigin.Begin );

			inFile.ReadLine();
			inFile.Close();

			return true;
		}

		//
		private bool Compare( string name )
		{
			ControlID			cID = m_FormNewRecord.Control_ID;
			bool				result;

			// Returns false when the named control differs from its field, which the caller
			// receives through CompareIDControl; unlisted names and unchanged controls return
			// true.
			switch( name )
			{
				case "TextEEG":
					// An EEG name difference is the one case that can still return true, when
					// ChangeEEGName succeeds; m_EEGName keeps the old name until Store copies the
					// control.
					if( cID.TextEEG.Text != m_EEGName )
					{
						result = ChangeEEGName( cID.TextEEG.Text );
						if( result == false ) return false;
					}
					break;
				case "TextFirstName":
					if( cID.TextFirstName.Text != m_FName ) 
						return false;
					break;
				case "TextLastName":
					if( cID.TextLastName.Text != m_LName ) 
						return false;
					break;
				case "DateTimeEEG":
					// Date and DOB changes update only the age text box; RecalculateAge reads DOB
					// from the control but the EEG date from m_Date.
					if( cID.DateTimeEEG.Value != m_Date )
					{
						RecalculateAge();
						return false;
					}
					break;
				case "DateTimeDOB":
					if( cID.DateTimeDOB.Value != m_DOB ) 
					{
						RecalculateAge();
						return false;
					}
					break;
				case "ComboBoxSex":
					// Compared as TSex values through StringToSex rather than as text.
					if( EEGServicesUtil.StringToSex( (string)cID.ComboBoxSex.Text ) != m_Sex ) return false;
					break;
				case "TextLocation":
					if( cID.TextLocation.Text != m_Location ) return false;
					break;
				case "TextReferMD":
					// A changed referring physician is passed to UpdateReportReferringPhysicians
					// with the report control, then reported as a difference.
					if( cID.TextReferMD.DBCombo.Text != m_ReferMD ) 
					{
						EEGServicesUtil.UpdateReportReferringPhysicians( (string)cID.TextReferMD.DBCombo.Text, m_EegReportControl );
						return false;
					}
					break;
				case "TextID":
					if( cID.TextID.Text != m_ID ) return false;
					break;
				case "TextMedRecord":
					if( cID.TextMedRecord.Text != m_MedRecord ) return false;
					break;
				case "TextAccount":
					if( cID.TextAccount.Text != m_Account ) return false;
					break;
				case "TextSedation":
					if( cID.TextSedation.Text != m_Sedation ) return false;
					break;
				case "TextTechnical":
					if( cID.TextTechnical.Text != m_Technical ) return false;
					break;
				case "ComboBoxActivation":
					if( cID.ComboBoxActivation.Text != m_Activation ) return false;
					break;
				case "ComboBoxIndication":
					if( cID.ComboBoxIndication.Text != m_Indication ) return false;
					break;
				case "ComboBoxAlertness":
					if( cID.ComboBoxAlertness.Text != m_Alertness ) return false;
					break;
				case "TextHistory":
					// History and medication text are trimmed before comparing, matching the trim
					// Store applies.
					if( cID.TextHistory.Text.Trim() != m_History ) return false;
					break;
				case "TextMedication":
					if( cID.TextMedication.Text.Trim() != m_Medications ) return false;
					break;
				default:
					break;
			}

			return true;
		}


		// Database Routines

		//
		private bool QueryEEG( string strSQL )
		{
			QueryImpl		query = m_EegReporter.Database.NewQuery( strSQL );
			// A null query leaves the fields unchanged and reports no match.
			if( query == null ) return false;

			bool			res = false;

			query.Open();
			// A row is taken only if the query opened and isn't at end of file; column 0 becomes
			// m_EEGName and column 1 m_Date, other fields keep their values.
			if( query.Status != TQueryStatus.QueryNone && !query.EOF )
			{
				m_EEGName = query.Field(0);
				m_Date = EEGServicesUtil.StringToDate( query.Field(1), System.DateTime.Now );
				res = true;
			}
			query.Close();
			query = null;

			return res;
		}

		//
		private void Clear()
		{
			// The EEG date becomes now and DOB today, so the age computed below starts from a DOB
			// equal to today's date.
			m_EEGName = "";
			m_Date = DateTime.Now;
			m_ID = "";
			m_FName = "";
			m_LName = "";
			m_DOB = DateTime.Today;
			m_Sex = TSex.Unknown;
			m_MedRecord = "";
			m_Account = "";
			m_ReferMD = "";
			m_Technical = "";
			m_Sedation = "";
			m_Activation = "";
			m_Indication = "";
			m_Alertness = "";
			m_History = "";
			m_Medications = "";

			if( m_Age == null ) m_Age = new CAge();
			m_Age.CalcAge( m_DOB, m_Date );

			// set default values for those items which are empty
			SetDefaultValues();
		}

		//
		private void LoadListItems()
		{
			// The wait cursor covers the three combo loads and is reset at the end.
			Cursor.Current = Cursors.WaitCursor;

			ControlID	form = m_FormNewRecord.Control_ID;
			IEditorsForm	editorForm = form as IEditorsForm; // parent
			DBComboBox	dbComboBox;

			// Each of the three combos gets the same editor form, reporter and combo items, then
			// loads its list under "frmID" with its own combo key.
			dbComboBox = form.ComboBoxActivation;
			dbComboBox.EditorForm = editorForm;
			// The reporter comes from the report control set in InitializeDialog, while ComboItems
			// comes from the reporter given to the constructor.
			dbComboBox.EegReporter = m_EegReportControl.EegReporter;
			dbComboBox.ComboItems = m_EegReporter.Combos;
			dbComboBox.LoadItems( "frmID", "cboIDActivation" );

			dbComboBox = form.ComboBoxIndication;
			dbComboBox.EditorForm = editorForm;
			dbComboBox.EegReporter = m_EegReportControl.EegReporter;
			dbComboBox.ComboItems = m_EegReporter.Combos;
			dbComboBox.LoadItems( "frmID", "cboIDIndication" );

			dbComboBox = form.ComboBoxAlertness;
			dbComboBox.EditorForm = editorForm;
			dbComboBox.EegReporter = m_EegReportControl.EegReporter;
			dbComboBox.ComboItems = m_EegReporter.Combos;
			dbComboBox.LoadItems( "frmID", "cboIDAlertness" );

			dbComboBox = null;

			Cursor.Current = Cursors.Default;
		}

		//
		private void SetDefaultValues()
		{
			// Only empty strings are replaced; names, dates, sex and the EEG name get no defaults,
			// so Store's required-field checks still catch them.
			if( m_ID == "" ) m_ID = c_UserDefined;
			if( m_Account == "" ) m_Account = c_NotSpecified;
			if( m_MedRecord == "" ) m_MedRecord = c_NotSpecified;
			if( m_Location == "" ) m_Location = c_NotSpecified;
			if( m_ReferMD == "" ) m_ReferMD = c_NotSpecified;
			//
			if( m_Technical == "" ) m_Technical = c_NoProblemNoted;
			if( m_Sedation == "" ) m_Sedation = c_NotSpecified;
			if( m_History == "" ) m_History = c_NotSpecified;
			if( m_Medications == "" ) m_Medications = c_NotSpecified;
			if( m_Alertness == "" ) m_Alertness = c_NotSpecified;
			if( m_Activation == "" ) m_Activation = c_NotSpecified;
			if( m_Indication == "" ) m_Indication = c_NotSpecified;
		}

		//
		private void Refresh()
		{
			ControlID		form = m_FormNewRecord.Control_ID;
			// Fields are copied one to one into the controls; DOB is set through its Text as a
			// string while the EEG date uses Value.
			form.TextEEG.Text = m_EEGName;
			form.DateTimeEEG.Value = m_Date;
			form.TextID.Text = m_ID;
			form.TextFirstName.Text = m_FName;
			form.TextLastName.Text = m_LName;
			form.DateTimeDOB.Text = m_DOB.ToString();
			// m_Age must be non-null here; Clear creates it before CreateNewRecord calls Refresh.
			form.TextAge.Text = m_Age.ToString();
			form.ComboBoxSex.SelectedIndex = (int)m_Sex;
			form.TextAccount.Text = m_Account;
			form.TextMedRecord.Text = m_MedRecord;
			form.TextLocation.Text = m_Location;
			form.TextReferMD.DBCombo.Text = m_ReferMD;
			form.TextTechnical.Text = m_Technical;
			form.ComboBoxAlertness.Text = m_Alertness;
			form.TextSedation.Text = m_Sedation;
			form.ComboBoxActivation.Text = m_Activation;
			form.ComboBoxIndication.Text = m_Indication;
			form.TextHistory.Text = m_History;
			form.TextMedication.Text = m_Medications;

			// Invalidate asks the form to repaint with the new values.
			m_FormNewRecord.Invalidate();
		}

		//
		private bool Store()
		{
			// Check All the important fields
			ControlID		form = m_FormNewRecord.Control_ID;

			// Checks run in order EEG name, date, first, last, protocol; the first empty one
			// warns, focuses its control and returns false, leaving every field unchanged.
			if( m_FormNewRecord.Control_ID.TextEEG.Text.Trim() == "" ) 
			{
				MessageBox.Show( "Field \"EEG name:\" is empty.\nPlease fill the field.", "Empty value", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				m_FormNewRecord.Control_ID.TextEEG.Select();
				return false;
			}
			DateTime		nullDate = new DateTime();
			// A date equal to the default DateTime, compared through their string forms, counts as
			// empty.
			if( m_FormNewRecord.Control_ID.DateTimeEEG.Value.ToString() == nullDate.ToString() ) 
			{
				MessageBox.Show( "Field \"Date:\" is empty.\nPlease fill the field.", "Empty value", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				m_FormNewRecord.Control_ID.DateTimeEEG.Select();
				return false;
			}
			if( form.TextFirstName.Text.Trim() == "" ) 
			{
				// Do not show right page,
				// Only controls are visible
				MessageBox.Show( "Field \"First:\" is empty.\nPlease fill the field.", "Empty value", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				form.Select();
				form.TextFirstName.Select();
				return false;
			}
			if( form.TextLastName.Text.Trim() == "" ) 
			{
				// Do not show right page,
				// Only controls are visible
				MessageBox.Show( "Field \"Last:\" is empty.\nPlease fill the field.", "Empty value", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				form.Select();
				form.TextLastName.Select();
				return false;
			}
			if( form.TextID.Text.Trim() == "" ) 
			{
				// Do not show right page,
				// Only controls are visible
				MessageBox.Show( "Field \"Protocol:\" is empty.\nPlease fill the field.", "Empty value", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				form.Select();
				form.TextID.Select();
				return false;
			}

			// Extract all values ...
			m_EEGName = form.TextEEG.Text;
			m_Date = form.DateTimeEEG.Value;
			m_ID = form.TextID.Text.Trim();
			m_FName = form.TextFirstName.Text.Trim();
			m_LName = form.TextLastName.Text.Trim();
			// DOB is parsed from the control's text rather than its Value.
			m_DOB = EEGServicesUtil.StringToDate( form.DateTimeDOB.Text, System.DateTime.Now );
			// CalcAge runs only after m_DOB and m_Date are set, since it reads both.
			CalcAge();
			m_Sex = (TSex)form.ComboBoxSex.SelectedIndex;
			m_Account = form.TextAccount.Text.Trim();
			m_MedRecord = form.TextMedRecord.Text.Trim();
			m_Location = form.TextLocation.Text.Trim();
			m_ReferMD = form.TextReferMD.DBCombo.Text.Trim();
			m_Technical = form.TextTechnical.Text.Trim();
			m_Alertness = form.ComboBoxAlertness.Text.Trim();
			m_Sedation = form.TextSedation.Text.Trim();
			m_Activation = form.ComboBoxActivation.Text.Trim();
			m_Indication = form.ComboBoxIndication.Text.Trim();
			m_History = form.TextHistory.Text.Trim();
			m_Medications = form.TextMedication.Text.Trim();

			// Remove some specific characters from the account and med record
			m_MedRecord = EEGServicesUtil.RemoveChars( m_MedRecord, s_Chars );
			m_Account = EEGServicesUtil.RemoveChars( m_Account, s_Chars );

			return true;
		}

		//
		private void CalcAge()
		{
			if( m_Age == null ) m_Age = new CAge();
			// With AgeTo set to EEG the age spans DOB to the EEG date; otherwise the one-argument
			// CalcAge is used.
			if( m_EegReporter.Options.AgeTo == TAgeTo.EEG )
			{
				m_Age.CalcAge( m_DOB, m_Date );
			}
			else
			{
				m_Age.CalcAge( m_DOB );
			}
		}
		//
		private void RecalculateAge()
		{
			// Computes a temporary age and only writes its text into TextAge; m_Age is not
			// changed.
			ControlID		form = m_FormNewRecord.Control_ID;

			DateTime		dob = form.DateTimeDOB.Value;
			CAge			age = new CAge();

			if( m_EegReporter.Options.AgeTo == TAgeTo.EEG )
			{
				age.CalcAge( dob, m_Date );
			}
			else
			{
				age.CalcAge( dob );
			}
			form.TextAge.Text = age.ToString();
			age = null;
		}

		//
		private bool ChangeEEGName( string newEEGName )
		{
			// Could be a parameter of the function
			// Get work with DB
			if( m_EegReporter.Database == null )
				return false;

			// Either name empty means no rename, and false tells Compare a difference remains.
			if( m_EEGName == "" || newEEGName == "" )
				return false;

			bool		res = false;
			// The filter finds rows under the old name, with quotes doubled as in
			// LoadFromDatabase.
			string		filter = m_EegReporter.Defaults.EEG_or_EMU + "='" + m_EEGName.Replace( "'", "''" ) + "'";
			bool		exists;
			DialogResult	result;

			exists = DatabaseUtil.RecordExists( m_EegReporter.Database, c_tblArchive, filter );
			// The UPDATE runs only when the old name already has an archive row and the user
			// confirms; it then renames rows under the old name.
			if( exists )
			{
				result = MessageBox.Show( "Report for exam with EEG name '" + m_EEGName + "' already exists in the database.\nDo you really want to change EEG name from '" + m_EEGName + "' to '" + newEEGName +  "'?\n\nThis change couldn't be UNDONE.", "EEG name change", MessageBoxButtons.YesNo, MessageBoxIcon.Warning );
				if( result == DialogResult.Yes )
				{
					QueryImpl		query = m_EegReporter.Database.NewQuery();
					if( query == null ) return false;

					// The UPDATE is built from three fragments and executed once; res holds the
					// ExecSQL result.
					query.Add( "UPDATE " + c_tblArchive + " SET " + m_EegReporter.Defaults.EEG_or_EMU );
					query.Add( "='" + newEEGName.Replace( "'", "''" ) + "'" );
					query.Add( " WHERE " + m_EegReporter.Defaults.EEG_or_EMU + "='" + m_EEGName.Replace( "'", "''" ) +"'" );
					res = query.ExecSQL();
					query.Close();
				}
				return res;
			}

			// When no row exists for the old name the text box is reset to the old name and the
			// change is reported as not made.
			ControlID		form = m_FormNewRecord.Control_ID;
			form.TextEEG.Text = m_EEGName;

			return false;
		}

		// Private section
		//
		static char[] s_Chars = { '-', ' ', '/', '.', ',' };
	}
}
