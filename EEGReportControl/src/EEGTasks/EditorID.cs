/*
 * Keeps the identification part of an EEG report: patient names, protocol, dates, sex, age,
 * account and record numbers, and clinical text fields. It moves that data between three places:
 * the database (a direct query, or the current EEG transaction), the report plugin's XML exam
 * data, and the form's controls. Refresh pushes fields to the controls, Store pulls them back, and
 * Compare takes one edited control at a time and refills the matching part of the report document.
 * Each load, reset, update or insert ends with SaveItemsToArchived, which takes a snapshot.
 * CompareToArchived tests the controls against that snapshot to set the changed flag, and Undo
 * copies the snapshot back into the fields.
 */
using System;
using System.Drawing;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using WordReport;
using EEGServices;
using EEGReportControl;
using EEGControls;
using EEGDatabase;

namespace EEGTasks
{
	/// <summary>
	/// ID task editor.
	/// </summary>
	public class EditorID : TaskEditorImpl, IControlID, IDocID, IDocIDArchived
	{
		/// <summary>
		/// Placeholder texts. SetDefaultValues writes them into blank or null fields after a load,
		/// and Reset writes them over the text fields in OldReport mode. Names, dates and sex have
		/// no placeholder.
		/// </summary>
		static private string s_ID				= "user defined";
		static private string s_Account			= "not specified";
		static private string s_MedRecord		= "not specified";
		static private string s_Location		= "not specified";
		static private string s_ReferMD			= "not specified";
		static private string s_Technical		= "no problem noted";
		static private string s_Sedation		= "not specified";
		static private string s_History			= "not specified";
		static private string s_Medications		= "not specified";
		static private string s_Alertness		= "not specified";
		static private string s_Indication		= "not specified";
		static private string s_Activation		= "not specified";

		/// <summary>
		/// Store strips these characters from the account and medical record numbers, so
		/// "12-34/5.6" is kept as "123456".
		/// </summary>
		static private char[] s_Chars = new char[] {'-', ' ', '/', '.', ','};

		#region IDocIDArchived attribuites
		/// <summary>
		/// Snapshot of the last loaded or saved state, filled only by SaveItemsToArchived and
		/// exposed read-only through IDocIDArchived; CompareToArchived and Undo read it.
		/// </summary>
		string m_EEGNameArchived		= "";
		DateTime m_EEGDateTimeArchived	= DateTime.Now;
		string m_IDArchived				= "";
		string m_LNameArchived			= "";
		string m_FNameArchived			= "";
		DateTime m_DOBArchived			= DateTime.Today;
		CAge m_AgeArchived				= null;
		TSex m_SexArchived				= TSex.Unknown;
		string m_AccountArchived		= "";
		string m_MedRecordArchived		= "";
		string m_LocationArchived		= "";
		string m_ReferMDArchived		= "";
		string m_TechnicalArchived		= "";
		string m_AlertnessArchived		= "";
		string m_SedationArchived		= "";
		string m_ActivationArchived		= "";
		string m_IndicationArchived		= "";
		string m_HistoryArchived		= "";
		string m_MedicationsArchived	= "";
		DateTime m_DateModifiedArchived	= DateTime.Now;
		#endregion

		#region IDocID attributes
		/// <summary>
		/// Working values, edited through the IDocID properties, Compare and Store, and written to
		/// the database by Update and Insert.
		/// </summary>
		string m_EEGNamePrev			= "";
		string m_EEGName				= "";
		DateTime m_EEGDateTime			= DateTime.Now;
		string m_ID						= "";
		string m_LName					= "";
		string m_FName					= "";
		DateTime m_DOB					= DateTime.Today;
		CAge m_Age						= null;
		TSex m_Sex						= TSex.Unknown;
		string m_Account				= "";
		string m_MedRecord				= "";
		string m_Location				= "";
		string m_ReferMD				= "";
		string m_Technical				= "";
		string m_Alertness				= "";
		string m_Sedation				= "";
		string m_Activation				= "";
		string m_Indication				= "";
		string m_History				= "";
		string m_Medications			= "";
		DateTime m_DateModified			= DateTime.Now;
		#endregion

		/// <summary>
		/// The mode changes how Store validates, what Reset does, whether Compare regenerates
		/// derived text, and what ChangeEEGName asks the user; Undefined takes neither
		/// mode-specific branch in Reset.
		/// </summary>
		public enum DialogModeEnum {NewReport, OldReport, Undefined};

		/// <summary>
		/// Starts as OldReport until a caller sets DialogMode.
		/// </summary>
		DialogModeEnum m_DialogMode = DialogModeEnum.OldReport;

		public DialogModeEnum DialogMode
		{
			get {return m_DialogMode;}
			set {m_DialogMode = value;}
		}
 
		#region IDocID interface

		public string EEGNamePrev
		{
			get {return m_EEGNamePrev;}
			set {m_EEGNamePrev = value;}
		}
		
		public string EEGName
		{
			get {return m_EEGName;}
			set
			{
				// Each assignment through this setter records the name it replaces in
				// m_EEGNamePrev, the same way LoadRecord and ChangeEEGName do.
				m_EEGNamePrev = m_EEGName;
				m_EEGName = value;
			}
		}

		public DateTime Date
		{
			get {return m_EEGDateTime;}
			set {m_EEGDateTime = value;}
		}

		public string ID
		{
			get {return m_ID;}
			set {m_ID = value;}
		}

		public string FirstName
		{
			get {return m_FName;}
			set {m_FName = value;}
		}

		public string LastName
		{
			get {return m_LName;}
			set {m_LName = value;}
		}

		public string PatientName
		{
			get
			{
				// Last name leads: "Smith" and "John" give "Smith, John", "Smith" alone gives
				// "Smith", and an empty last name gives "" even when a first name is set.
				if (m_LName == "")
					return "";
				if (m_FName != "")
					return m_LName + ", " + m_FName;
				return m_LName;
			}
		}

		public CAge Age
		{
			get {return m_Age;}
			set {m_Age = value;}
		}

		public DateTime DOB
		{
			get {return m_DOB;}
			set {m_DOB = value;}
		}

		public string Sex
		{
			// The getter and setter convert through different helpers: SexToString on the way out
			// and DBStringToSex on the way in.
			get {return EEGServicesUtil.SexToString(m_Sex);}
			set {m_Sex = EEGServicesUtil.DBStringToSex(value);}
		}

		public string Account
		{
			get {return m_Account;}
			set {m_Account = value;}
		}

		public string Activation
		{
			get {return m_Activation;}
			set {m_Activation = value;}
		}

		public string Alertness
		{
			get {return m_Alertness;}
			set {m_Alertness = value;}
		}

		public string History
		{
			get {return m_History;}
			set {m_History = value;}
		}

		public string Indication
		{
			get {return m_Indication;}
			set {m_Indication = value;}
		}

		public string Location
		{
			get {return m_Location;}
			set {m_Location = value;}
		}

		public string Medications
		{
			get {return m_Medications;}
			set {m_Medications = value;}
		}

		public string MedRecord
		{
			get {return m_MedRecord;}
			set {m_MedRecord = value;}
		}

		public string ReferMD
		{
			get {return m_ReferMD;}
			set {m_ReferMD = value;}
		}

		public string Sedation
		{
			get {return m_Sedation;}
			set {m_Sedation = value;}
		}

		public string Technical
		{
			get {return m_Technical;}
			set {m_Technical = value;}
		}

		public DateTime DateModified
		{
			get {return m_DateModified;}
			set {m_DateModified = value;}
		}

		#endregion

		#region IDocIDArchived interface

		public string EEGNameArchived
		{
			get {return m_EEGNameArchived;}
		}

		public DateTime DateArchived
		{
			get {return m_EEGDateTimeArchived;}
		}

		public string IDArchived
		{
			get {return m_IDArchived;}
		}

		public string FirstNameArchived
		{
			get {return m_FNameArchived;}
		}

		public string LastNameArchived
		{
			get {return m_LNameArchived;}
		}

		public string PatientNameArchived
		{
			get
			{
				// Built the same way as PatientName, from the snapshot names.
				if (m_LNameArchived == "")
					return "";
				if (m_FNameArchived != "")
					return m_LNameArchived + ", " + m_FNameArchived;
				return m_LNameArchived;
			}
		}

		public CAge AgeArchived
		{
			get {return m_AgeArchived;}
		}

		public DateTime DOBArchived
		{
			get {return m_DOBArchived;}
		}

		public string SexArchived
		{
			get {return EEGServicesUtil.SexToString(m_SexArchived);}
		}

		public string AccountArchived
		{
			get {return m_AccountArchived;}
		}

		public string ActivationArchived
		{
			get {return m_ActivationArchived;}
		}

		public string AlertnessArchived
		{
			get {return m_AlertnessArchived;}
		}

		public string HistoryArchived
		{
			get {return m_HistoryArchived;}
		}

		public string IndicationArchived
		{
			get {return m_IndicationArchived;}
		}

		public string LocationArchived
		{
			get {return m_LocationArchived;}
		}

		public string MedicationsArchived
		{
			get {return m_MedicationsArchived;}
		}

		public string MedRecordArchived
		{
			get {return m_MedRecordArchived;}
		}

		public string ReferMDArchived
		{
			get {return m_ReferMDArchived;}
		}

		public string SedationArchived
		{
			get {return m_SedationArchived;}
		}

		public string TechnicalArchived
		{
			get {return m_TechnicalArchived;}
		}

		public DateTime DateModifiedArchived
		{
			get {return m_DateModifiedArchived;}
		}

		#endregion

		//////////////////////////////////////////////////////
		// constructors
		public EditorID()
		{
			// Sets the editor's display name, node name, tree position and prototype number, and
			// starts with an empty CAge so CalcAge and LoadAge have an object to work on.
			// tblArchive is the table that Load and the rename checks use.
			m_strName = "Identification";
			m_NodeName = "EEGTasks.EditorID";
			m_TreeIndex = 1;
			m_PrototypeName = 1;
			m_Age = new CAge();
			m_tblArchive = @"tblArchive";
		}

		//////////////////////////////////////////////////////
		// methods - overrided from EditorImpl

		public override bool Load(string eegName, bool bFromDB)
		{
			// A database load needs a name; an empty or null name returns false before any state
			// is touched, and the controls are not refreshed.
			if (bFromDB)
			{
				if (((eegName == null) || (eegName == "")))
					return false;
			}

			// While this flag is set, Compare returns true at once without reading controls or
			// changing fields.
			m_IsLoading = true;
			bool bRes = false;

			if (bFromDB)
			{
				// With no transaction the record is queried directly. With a transaction,
				// LoadRecord runs only if the name is already in the transaction's data set; the
				// name has its quotes doubled and is wrapped in quotes for that lookup.
				if (m_EegReportControl.TransactionEEG == null || m_EegReportControl.TransactionEEG.ExistsInDataSet(m_tblArchive, m_EegReportControl.EegReporter.Defaults.EEG_or_EMU, @"'" + eegName.Replace("'", "''") + @"'"))
					bRes = LoadRecord(m_tblArchive, eegName);
				else
				{
					// The record is missing, so the fields keep their previous values, no snapshot
					// is taken and the result stays false.
					m_IsEmptyRecord = true;
				}
			}
			else
				bRes = LoadRecordFromClient();

			// Refresh and LoadFinalize run on every path that gets past the first check, including
			// failed loads, so the controls always show whatever the fields now hold.
			Refresh();
			LoadFinalize();
			return bRes;
		}

		public override void Undo()
		{
			// Copies every snapshot value back into the working fields, so every field edited
			// since the last SaveItemsToArchived is reverted.
			m_EEGName = m_EEGNameArchived;
			m_EEGDateTime = m_EEGDateTimeArchived;
			m_ID = m_IDArchived;
			m_LName = m_LNameArchived;
			m_FName = m_FNameArchived;
			m_DOB = m_DOBArchived;
			m_Age = m_AgeArchived;
			// Age is recomputed from the restored DOB (and the EEG date when AgeTo is EEG), not
			// taken as stored.
			CalcAge();
			m_Sex = m_SexArchived;
			m_Account = m_AccountArchived;
			m_MedRecord = m_MedRecordArchived;
			m_Location = m_LocationArchived;
			m_ReferMD = m_ReferMDArchived;
			m_Technical = m_TechnicalArchived;
			m_Alertness = m_AlertnessArchived;
			m_Sedation = m_SedationArchived;
			m_Activation = m_ActivationArchived;
			m_Indication = m_IndicationArchived;
			m_History = m_HistoryArchived;
			m_Medications = m_MedicationsArchived;
			m_DateModified = m_DateModifiedArchived;
		
			// Add refer MD to ReportPhysicians list if needed
			if (EEGServicesUtil.UpdateReportReferringPhysicians(m_ReferMD, m_EegReportControl))
			{
				// update combo-box
				FormID frm = m_wndEditor as FormID;
				ControlID ctl = frm.Control_ID as ControlID;
				// The refer MD list changed, so the combo is reloaded from the report's physician
				// list before Refresh selects a value.
				ctl.TextReferMD.LoadItems(m_EegReportControl.ReportReferringPhysicians);
			}

				// The controls are refreshed first. Then all identification text is refilled
				// without regeneration, and a second pass regenerates the derived parts of the
				// report.
				Refresh();
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.IdentificationAll, TRegenerateEegReport.No);
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);
			
			base.Undo();
		}

		public override void Reset()
		{
			// In OldReport mode only the text fields go back to their placeholders; names, dates,
			// sex and age keep their values. In NewReport mode Store copies the controls into the
			// fields, and its validation result is ignored here.
			if (m_DialogMode == DialogModeEnum.OldReport)
			{
				m_ID = s_ID;
				m_Account = s_Account;
				m_MedRecord = s_MedRecord;
				m_Location = s_Location;
				m_ReferMD = s_ReferMD;
				m_Technical = s_Technical;
				m_Sedation = s_Sedation;
				m_History = s_History;
				m_Medications = s_Medications;
				m_Alertness = s_Alertness;
				m_Indication = s_Indication;
				m_Activation = s_Activation;
			}
			else if (m_DialogMode == DialogModeEnum.NewReport)
				Store();

			// The snapshot is taken after the reset values are in place, so CompareToArchived
			// treats the reset state as unchanged.
			SaveItemsToArchived();
			Refresh();
			base.Reset();
		}

		public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
		{
			// The form is created and bound to this editor before the base call. The list loading
			// that follows reads m_EegReportControl and the form's controls.
			FormID frm = new FormID();
			frm.Initialize(this);
			m_wndEditor = frm;
			base.CreateEditor(eegReportControl);

			// load list items
			LoadListItems();

			// The first image of the form's image list becomes the editor icon.
			m_Icon = (Bitmap)frm.imageList1.Images[0];

			// frm.Control_ID initialization
			ControlID ctl = frm.Control_ID;
			// The control is initialized last, after its combo lists are filled.
			ctl.Initialize(this);
		}

		public override bool ShowEditor()
		{
			// Returns whatever the form's OnShow returns.
			FormID frm = m_wndEditor as FormID;
			return frm.OnShow();
		}

		public override bool Compare(string name)
		{
			// Compare is a no-op while a load is in progress, so values pushed during loading are
			// not taken as user edits.
			if (m_IsLoading)
				return true;

			// bChanged is set only by the EEG date, DOB and sex cases, since those feed age and
			// derived report text.
			bool bChanged = false;
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;
			switch (name)
			{
				// Each case copies one control's value into its field only when it differs, then
				// refills only the matching part of the report document. An unchanged value leaves
				// the document alone.
				case "TextEEG":
				{
					if (ctl.TextEEG.Text == m_EEGName)
						break;
					// A refused rename puts the old name back in the box and skips the document
					// refill.
					bool bOK = ChangeEEGName(ctl.TextEEG.Text);
					if (!bOK)
						break;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.EegName, TRegenerateEegReport.No);
					break;
				}
				case "TextFirstName":
				{
					if (ctl.TextFirstName.Text == m_FName)
						break;
					m_FName = ctl.TextFirstName.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Name, TRegenerateEegReport.No);
					break;
				}
				case "TextLastName":
				{
					if (ctl.TextLastName.Text == m_LName)
						break;
					m_LName = ctl.TextLastName.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Name, TRegenerateEegReport.No);
					break;
				}
				case "DateTimeEEG":
				{
					if (ctl.DateTimeEEG.Value == m_EEGDateTime)
						break;
					m_EEGDateTime = ctl.DateTimeEEG.Value;
					// Age depends on both the DOB and, when AgeTo is EEG, the EEG date, so either
					// change recomputes it and rewrites the age box. Example: DOB 2000-06-15 and
					// EEG date 2020-06-14 give an age under 20 when counted to the EEG date.
					CalcAge();
					ctl.TextAge.Text = m_Age.ToString();
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.EegDate, TRegenerateEegReport.No);
					bChanged = true;
					break;
				}
				case "DateTimeDOB":
				{
					if (ctl.DateTimeDOB.Value == m_DOB)
						break;
					m_DOB = ctl.DateTimeDOB.Value;
					CalcAge();
					ctl.TextAge.Text = m_Age.ToString();
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.DOB, TRegenerateEegReport.No);
					bChanged = true;
					break;
				}
				case "ComboBoxSex":
				{
					// The combo text is converted to TSex on both sides, so only a change of value
					// counts.
					if (EEGServicesUtil.StringToSex(ctl.ComboBoxSex.Text) == m_Sex)
						break;
					m_Sex = EEGServicesUtil.StringToSex(ctl.ComboBoxSex.Text);
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Sex, TRegenerateEegReport.No);
					bChanged = true;
					break;
				}
				case "TextLocation":
				{
					if (ctl.TextLocation.Text == m_Location)
						break;
					m_Location = ctl.TextLocation.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Location, TRegenerateEegReport.No);
					break;
				}
				case "TextReferMD":
				{
					if (ctl.TextReferMD.DBCombo.Text == m_ReferMD)
						break;
					// The field is always updated, but the referring physicians part of the
					// document is refilled only when UpdateReportReferringPhysicians reports a
					// change.
					m_ReferMD = ctl.TextReferMD.DBCombo.Text;

					if (EEGServicesUtil.UpdateReportReferringPhysicians(m_ReferMD, m_EegReportControl))
					{
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.ReferringPhysicians, TRegenerateEegReport.No);
					}
					break;
				}

				// archived only
				case "TextID":
				{
					// The fields from here down are checked against the snapshot by
					// CompareToArchived, just like the earlier ones.
					if (ctl.TextID.Text == m_ID)
						break;
					m_ID = ctl.TextID.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Protocol, TRegenerateEegReport.No);
					break;
				}
				case "TextMedRecord":
				{
					if (ctl.TextMedRecord.Text == m_MedRecord)
						break;
					m_MedRecord = ctl.TextMedRecord.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.MedRecord, TRegenerateEegReport.No);
					break;
				}
				case "TextAccount":
				{
					if (ctl.TextAccount.Text == m_Account)
						break;
					m_Account = ctl.TextAccount.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Account, TRegenerateEegReport.No);
					break;
				}
				case "TextSedation":
				{
					if (ctl.TextSedation.Text == m_Sedation)
						break;
					m_Sedation = ctl.TextSedation.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Sedation, TRegenerateEegReport.No);
					break;
				}
				case "TextTechnical":
				{
					if (ctl.TextTechnical.Text == m_Technical)
						break;
					m_Technical = ctl.TextTechnical.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Technical, TRegenerateEegReport.No);
					break;
				}
				case "ComboBoxActivation":
				{
					if (ctl.ComboBoxActivation.Text == m_Activation)
						break;
					m_Activation = ctl.ComboBoxActivation.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Activation, TRegenerateEegReport.No);
					break;
				}
				case "ComboBoxIndication":
				{
					if (ctl.ComboBoxIndication.Text == m_Indication)
						break;
					m_Indication = ctl.ComboBoxIndication.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Indication, TRegenerateEegReport.No);
					break;
				}
				case "ComboBoxAlertness":
				{
					if (ctl.ComboBoxAlertness.Text == m_Alertness)
						break;
					m_Alertness = ctl.ComboBoxAlertness.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Alertness, TRegenerateEegReport.No);
					break;
				}
				case "TextHistory":
				{
					if (ctl.TextHistory.Text == m_History)
						break;
					m_History = ctl.TextHistory.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.History, TRegenerateEegReport.No);
					break;
				}
				case "TextMedication":
				{
					if (ctl.TextMedication.Text == m_Medications)
						break;
					m_Medications = ctl.TextMedication.Text;
					m_EegReportControl.EegReport.FillReportDocument(TFillMode.Medications, TRegenerateEegReport.No);
					break;
				}
			}

			// Derived report text is regenerated only for old reports, and only after a change to
			// the date, DOB or sex.
			if (bChanged && m_DialogMode == DialogModeEnum.OldReport)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

			// The result is true when every control matches the snapshot, so the editor is flagged
			// as changed exactly when at least one control differs from the last loaded or saved
			// state.
			bool bRes = CompareToArchived();
			SetChanged(!bRes);

			// In NewReport mode the Next button's state is recomputed after every edited control.
			if (m_DialogMode == DialogModeEnum.NewReport)
				frm.SetupNextButton();	// enable/disable Next button

			return bRes;
		}

		private bool CompareToArchived()
		{
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;

			// The operator is the non-short-circuit &, so every control is read even after a
			// mismatch; the result is the same as with &&. Sex is compared as TSex, and the refer
			// MD as the combo text.
			return (
				(ctl.TextEEG.Text == m_EEGNameArchived)
				& (ctl.TextFirstName.Text == m_FNameArchived)
				& (ctl.TextLastName.Text == m_LNameArchived)
				& (ctl.DateTimeEEG.Value == m_EEGDateTimeArchived)
				& (ctl.DateTimeDOB.Value == m_DOBArchived)
				& (EEGServicesUtil.StringToSex(ctl.ComboBoxSex.Text) == m_SexArchived)
				& (ctl.TextLocation.Text == m_LocationArchived)
				& (ctl.TextReferMD.DBCombo.Text == m_ReferMDArchived)

				// archived only
				& (ctl.TextID.Text == m_IDArchived)
				& (ctl.TextMedRecord.Text == m_MedRecordArchived)
				& (ctl.TextAccount.Text == m_AccountArchived)
				& (ctl.TextSedation.Text == m_SedationArchived)
				& (ctl.TextTechnical.Text == m_TechnicalArchived)
				& (ctl.ComboBoxActivation.Text == m_ActivationArchived)
				& (ctl.ComboBoxIndication.Text == m_IndicationArchived)
				& (ctl.ComboBoxAlertness.Text == m_AlertnessArchived)
				& (ctl.TextHistory.Text == m_HistoryArchived)
				& (ctl.TextMedication.Text == m_MedicationsArchived)
				);
		}

		#region IControlID interface
		/// <summary>
		/// Entry point for the ID control: forwards to Compare with the control's name.
		/// </summary>
		public bool CompareIDControl(string name)
		{
			return Compare(name);
		}

		/// <summary>
		/// Forwards a control's leave event to the base editor's LastControlLeave.
		/// </summary>
		public void LeaveIDControl()
		{
			LastControlLeave();
		}
		#endregion

		private void LoadListItems()
		{
			// Without a database the combo lists stay empty.
			if (m_EegReportControl.EegReporter.Database == null)
				return;

			// A wait cursor is shown while the lists load, and the default cursor comes back at
			// the end.
			Cursor.Current = Cursors.WaitCursor;
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;

			IEditorsForm editorForm = ctl as IEditorsForm;

			// refer MD combo-box
			ctl.TextReferMD.LoadItems(m_EegReportControl.ReportReferringPhysicians);

			// comboboxes initialization
			DBComboBox cbo = ctl.ComboBoxActivation;
			// Each of the three combos gets the same editor form, reporter and shared Combos
			// collection. Then each loads its items by the form key "frmID" and its own combo key.
			cbo.EditorForm = editorForm;
			cbo.EegReporter = m_EegReportControl.EegReporter;
			cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
			cbo.LoadItems("frmID", "cboIDActivation");

			cbo = ctl.ComboBoxIndication;
			cbo.EditorForm = editorForm;
			cbo.EegReporter = m_EegReportControl.EegReporter;
			cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
			cbo.LoadItems("frmID", "cboIDIndication");

			cbo = ctl.ComboBoxAlertness;
			cbo.EditorForm = editorForm;
			cbo.EegReporter = m_EegReportControl.EegReporter;
			cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
			cbo.LoadItems("frmID", "cboIDAlertness");

			// Clears the local reference; the combos keep their items.
			cbo = null;

			Cursor.Current = Cursors.Default;
		}

		private bool LoadRecord(string tblName, string eegName)
		{
			// Fills the working fields from one table row, or blanks them when no row is found.
			// Then it adds the refer MD to the physician list, fills placeholders and takes a new
			// snapshot.
			if (m_EegReportControl.EegReporter.Database == null)
				return false;

			// An empty name marks the report as not in the archive before returning false.
			if ((eegName == null) || (eegName == ""))
			{
				m_EegReportControl.TasksArray.NotInArchive = true;
				return false;
			}
			bool bRes = false;
			// Without a transaction the row is read with a one-off query; otherwise the
			// transaction's current reader supplies it.
			if (m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
				if (qry == null)
					return false;
				qry.Add(@"SELECT * FROM " + tblName);
				// The WHERE column is the configured EEG_or_EMU field name. Quotes in the name are
				// doubled, so O'Neil is written as 'O''Neil'.
				qry.Add(@" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + @"='" + eegName.Replace("'", "''") + @"'");
				qry.Open();
				// The query path reads only the first row returned.
				if (!qry.EOF)
				{
					m_EEGNamePrev = m_EEGName;
					m_EEGName = eegName;
					m_ID = qry.FieldByName(@"ID");
					m_LName = qry.FieldByName(@"LNAME");
					m_FName = qry.FieldByName(@"FNAME");
					// Text dates are parsed with the current time as the fallback when parsing
					// fails.
					m_DOB = EEGServicesUtil.StringToDate(qry.FieldByName(@"DOB"), DateTime.Now);
					m_Sex = EEGServicesUtil.DBStringToSex(qry.FieldByName(@"Sex"));
					m_Account = qry.FieldByName(@"Account");
					m_MedRecord = qry.FieldByName(@"MedRec");
					m_Location = qry.FieldByName(@"Location");
					m_EEGDateTime = EEGServicesUtil.StringToDate(qry.FieldByName(@"DATE"), DateTime.Now);
					m_ReferMD = qry.FieldByName(@"ReferMD");
					m_Technical = qry.FieldByName(@"Technical");
					m_Alertness = qry.FieldByName(@"Alertness");
					m_Sedation = qry.FieldByName(@"Sedation");
					m_Activation = qry.FieldByName(@"Activation");
					m_Indication = qry.FieldByName(@"Indication");
					m_History = qry.FieldByName(@"History");
					m_Medications = qry.FieldByName(@"Medications");
					m_DateModified = EEGServicesUtil.StringToDate(qry.FieldByName(@"DateModified"), DateTime.Now);
					// Age is loaded from its stored text, relative to the configured AgeTo option.
					m_Age.LoadAge(qry.FieldByName(@"Age"), m_EegReportControl.EegReporter.Options.AgeTo, m_EegReportControl);
					// The NotInArchive flag is updated only when the table is tblArchive; other
					// tables leave it as it was.
					if (tblName == @"tblArchive")
						m_EegReportControl.TasksArray.NotInArchive = false;
					bRes = true;
				}
				else
				{
					// No row: every field is blanked and age is reset. SetDefaultValues below then
					// turns the blank text fields into placeholders, so m_Technical becomes "no
					// problem noted" and m_Account "not specified".
					m_EEGNamePrev = m_EEGName;
					m_EEGName = "";
					m_EEGDateTime = DateTime.Now;
					m_ID = "";
					m_LName = "";
					m_FName = "";
					m_DOB = DateTime.Today;
					m_Age = new CAge();
					m_Sex = TSex.Unknown;
					m_Account = "";
					m_MedRecord = "";
					m_Location = "";
					m_ReferMD = "";
					m_Technical = "";
					m_Alertness = "";
					m_Sedation = "";
					m_Activation = "";
					m_Indication = "";
					m_History = "";
					m_Medications = "";
					m_DateModified = DateTime.Now;
					if (tblName == @"tblArchive")
						m_EegReportControl.TasksArray.NotInArchive = true;
				}
				qry.Close();
			}
			else	// same with transaction != null
			{
				// Same mapping as the query path, except that dates come through typed
				// DateTimeByName. EEG date and modified date use table-qualified column names.
				if (m_EegReportControl.TransactionEEG.GetData())
				{
					m_EEGNamePrev = m_EEGName;
					m_EEGName = eegName;
					m_ID = m_EegReportControl.TransactionEEG.StringByName(@"ID");
					m_LName = m_EegReportControl.TransactionEEG.StringByName(@"LNAME");
					m_FName = m_EegReportControl.TransactionEEG.StringByName(@"FNAME");
					m_DOB = m_EegReportControl.TransactionEEG.DateTimeByName(@"DOB");
					m_Sex = EEGServicesUtil.DBStringToSex(m_EegReportControl.TransactionEEG.StringByName(@"Sex"));
					m_Account = m_EegReportControl.TransactionEEG.StringByName(@"Account");
					m_MedRecord = m_EegReportControl.TransactionEEG.StringByName(@"MedRec");
					m_Location = m_EegReportControl.TransactionEEG.StringByName(@"Location");
					m_EEGDateTime = m_EegReportControl.TransactionEEG.DateTimeByName(@"tblArchive.DATE");
					m_ReferMD = m_EegReportControl.TransactionEEG.StringByName(@"ReferMD");
					m_Technical = m_EegReportControl.TransactionEEG.StringByName(@"Technical");
					m_Alertness = m_EegReportControl.TransactionEEG.StringByName(@"Alertness");
					m_Sedation = m_EegReportControl.TransactionEEG.StringByName(@"Sedation");
					m_Activation = m_EegReportControl.TransactionEEG.StringByName(@"Activation");
					m_Indication = m_EegReportControl.TransactionEEG.StringByName(@"Indication");
					m_History = m_EegReportControl.TransactionEEG.StringByName(@"History");
					m_Medications = m_EegReportControl.TransactionEEG.StringByName(@"Medications");
					m_DateModified = m_EegReportControl.TransactionEEG.DateTimeByName(@"tblArchive.DateModified");
					m_Age.LoadAge(m_EegReportControl.TransactionEEG.StringByName(@"Age"), m_EegReportControl.EegReporter.Options.AgeTo, m_EegReportControl);
					if (tblName == @"tblArchive")
						m_EegReportControl.TasksArray.NotInArchive = false;
					bRes = true;
				}
				else
				{
					m_EEGNamePrev = m_EEGName;
					m_EEGName = "";
					m_EEGDateTime = DateTime.Now;
					m_ID = "";
					m_LName = "";
					m_FName = "";
					m_DOB = DateTime.Today;
					m_Age = new CAge();
					m_Sex = TSex.Unknown;
					m_Account = "";
					m_MedRecord = "";
					m_Location = "";
					m_ReferMD = "";
					m_Technical = "";
					m_Alertness = "";
					m_Sedation = "";
					m_Activation = "";
					m_Indication = "";
					m_History = "";
					m_Medications = "";
					m_DateModified = DateTime.Now;
					if (tblName == @"tblArchive")
						m_EegReportControl.TasksArray.NotInArchive = true;
				}
				// The reader is closed on both outcomes.
				m_EegReportControl.TransactionEEG.CloseReader();
			}

			// update combo-box
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;

			// add Refer MD to ReportPhysicians tables if needed
			// and combo if first
			EEGServicesUtil.AddReferMDToReportPhysicians(ref m_ReferMD, m_EegReportControl, ctl.TextReferMD);

			// The order matters: placeholders fill blank fields only after the refer MD step,
			// which may change m_ReferMD by reference, and the snapshot is taken last so the
			// loaded state counts as unchanged.
			SetDefaultValues();
			SaveItemsToArchived();

			return bRes;
		}

		// load from client for new report when data currently = archived;
		protected override bool LoadRecordFromClient()
		{
			// Fills the fields from the report plugin's three XML exam descriptions rather than
			// from the database. Any failing precondition returns false with the fields untouched.
			if (m_EegReportControl.TasksArray == null)
				return false;
	
			// The user must accept the non-archived warning first; declining aborts the load.
			if (!m_EegReportControl.ShowNonArchivedWarning(false))
				return false;

			EegAnalyzers.Interfaces.IFenrelinReporter plugin = m_EegReportControl.ReportPlugin;
			// The plugin must also implement the events interface that supplies the XML strings.
			if ((object)plugin == null || !(plugin is EegAnalyzers.Interfaces.IFenrelinPluginEvents))
				return false;
			string examTechInfo;
			string examPatientInfo;
			string patientInfo;
			EegAnalyzers.ExamTechInfo nfo = null;
			EegAnalyzers.ExamPatientInfo exmptn = null;
			EegAnalyzers.PatientInfo ptn = null;

			// A thrown exception in any of the three requests or parses shows an error box and
			// returns false, before any field is set.
			try
			{
				(plugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetExamTechInfo(out examTechInfo);
				nfo = GetExamTechInfo(examTechInfo);

				(plugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetExamPatientInfo(out examPatientInfo);
				exmptn = GetExamPatientInfo(examPatientInfo);

				(plugin as EegAnalyzers.Interfaces.IFenrelinPluginEvents).OnGetPatientInfo(out patientInfo);
				// A bare & is not allowed in XML text, so every ampersand becomes " and " before
				// parsing. The spaced forms go first so "A & B" becomes "A and B" rather than "A
				// and  B", and "A&B" becomes "A and B".
				patientInfo = patientInfo.Replace(" & ", " and ");
				patientInfo = patientInfo.Replace(" &", " and ");
				patientInfo = patientInfo.Replace("& ", " and ");
				patientInfo = patientInfo.Replace("&", " and ");
				// The angle-bracketed placeholder would read as XML markup, so it is turned into
				// plain text.
				patientInfo = patientInfo.Replace("<Anonymous Patient>", "Anonymous Patient");
				ptn = GetPatientInfo(patientInfo);

			}
			catch (Exception ex)
			{
				string msg = "Cannot load exam info from client\n\nMessage:\n" + ex.Message;
				MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// A parse that returns null for any of the three parts also counts as a failure.
			if ((ptn == null) || (exmptn == null) || (nfo == null))
			{
				string msg = "Cannot load exam info from client.";
				MessageBox.Show(msg, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Text values are trimmed as they are copied. Dates fall back to the current time when
			// unparseable, and sex goes through the database string conversion.
			m_ID = exmptn.protocol.Trim();
			m_LName = ptn.lastName.Trim();
			m_FName = ptn.firstName.Trim();
			m_DOB = EEGServicesUtil.StringToDate(ptn.birthDate, DateTime.Now);
			m_Sex = EEGServicesUtil.DBStringToSex(ptn.gender);
			m_Account = exmptn.accountNumber.Trim();
			m_MedRecord = exmptn.medRecordNumber.Trim();
			m_Location = exmptn.location.Trim();
			m_EEGDateTime = EEGServicesUtil.StringToDate(nfo.date, DateTime.Now);
			m_ReferMD = ptn.refPhy.Trim();
			m_Technical = exmptn.technical.Trim();
			m_Alertness = exmptn.alertness.Trim();
			m_Sedation = exmptn.sedation.Trim();
			m_Activation = exmptn.activations.Trim();
			m_Indication = exmptn.indication.Trim();
			m_History = ptn.comments.Trim();
			m_Medications = exmptn.medications.Trim();
			// Age is loaded from an empty string, relative to the configured AgeTo option.
			m_Age.LoadAge("", m_EegReportControl.EegReporter.Options.AgeTo, m_EegReportControl);

			m_EEGNamePrev = m_EEGName;
			// The EEG name is built from the exam number, file name, patient names, and exam date
			// and time. m_EEGName is replaced only here, after all other fields are set.
			m_EEGName = EEGServicesUtil.NpaEegNameFix(exmptn.eegNumber, nfo.fileName, m_FName, m_LName, nfo.date, nfo.time);
			// A transaction is opened on the new name. A record status of NotInDataBase marks the
			// report as not archived; a transaction that fails to start changes nothing and the
			// method still returns true.
			if (m_EegReportControl.StartTransactionEEG(m_EEGName, false))
			{
				if (m_EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.NotInDataBase)
					m_EegReportControl.TasksArray.NotInArchive = true;
			}

			m_DateModified = DateTime.Now;

			// update combo-box and add refer md to tables if needed
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;
			EEGServicesUtil.AddReferMDToReportPhysicians(ref m_ReferMD, m_EegReportControl, ctl.TextReferMD);

			// As in LoadRecord, placeholders are applied after the refer MD step, and the snapshot
			// last.
			SetDefaultValues();
			SaveItemsToArchived();

			return true;
		}

		EegAnalyzers.ExamTechInfo GetExamTechInfo(string examTechInfoStringXml)
		{
			// Each of these three helpers returns whatever DeserializeXml gives for its type, null
			// or not.
			EegAnalyzers.ExamTechInfo nfo = EegAnalyzers.ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			return nfo;

		}

		EegAnalyzers.ExamPatientInfo GetExamPatientInfo(string examPatientInfoStringXml)
		{
			EegAnalyzers.ExamPatientInfo exmptn = EegAnalyzers.ExamPatientInfo.DeserializeXml(examPatientInfoStringXml);
			return exmptn;
		}

		EegAnalyzers.PatientInfo GetPatientInfo(string patientInfoStringXml)
		{
			EegAnalyzers.PatientInfo ptn = EegAnalyzers.PatientInfo.DeserializeXml(patientInfoStringXml);
			return ptn;
		}

		protected override void SetDefaultValues()
		{
			// Null or empty text fields get their placeholder; names and the EEG name are left
			// blank.
			if (((m_ID == null) || (m_ID == "")))
				m_ID = s_ID;
			if (((m_Account == null) || (m_Account == "")))
				m_Account = s_Account;
			if (((m_MedRecord == null) || (m_MedRecord == "")))
				m_MedRecord = s_MedRecord;
			if (((m_Location == null) || (m_Location == "")))
				m_Location = s_Location;
			if (((m_ReferMD == null) || (m_ReferMD == "")))
				m_ReferMD = s_ReferMD;
			if (((m_Technical == null) || (m_Technical == "")))
				m_Technical = s_Technical;
			if (((m_Sedation == null) || (m_Sedation == "")))
				m_Sedation = s_Sedation;
			if (((m_History == null) || (m_History == "")))
				m_History = s_History;
			if (((m_Medications == null) || (m_Medications == "")))
				m_Medications = s_Medications;
			if (((m_Alertness == null) || (m_Alertness == "")))
				m_Alertness = s_Alertness;
			if (((m_Indication == null) || (m_Indication == "")))
				m_Indication = s_Indication;
			if (((m_Activation == null) || (m_Activation == "")))
				m_Activation = s_Activation;
					
			// An unset date (DateTime.MinValue) becomes the current time; this also applies to
			// DOB.
			if (m_EEGDateTime == DateTime.MinValue)
				m_EEGDateTime = DateTime.Now;
			if (m_DOB == DateTime.MinValue)
				m_DOB = DateTime.Now;
			if (m_DateModified == DateTime.MinValue)
				m_DateModified = DateTime.Now;
		}

		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			// Writes the working fields to an existing row keyed by eegName. It needs a database,
			// a tasks array and a non-empty name, or it returns false.
			if ((m_EegReportControl.EegReporter.Database == null) || (m_EegReportControl.TasksArray == null) || (eegName == ""))
				return false;

			bool bRes = false;

			if (m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
				if (qry == null)
					return false;
				// Query path: the statement is built piece by piece from all fields, with single
				// quotes doubled inside every text value. NAME is the combined PatientName, not a
				// stored field.
				qry.Add(@"UPDATE " + tableName + @" SET");
				qry.Add(@"  ID='" + m_ID.Replace("'", "''") + @"'");
				qry.Add(@", LNAME='" + m_LName.Replace("'", "''") + @"'");
				qry.Add(@", FNAME='" + m_FName.Replace("'", "''") + @"'");
				qry.Add(@", NAME='" + PatientName.Replace("'", "''") + @"'");
				// Dates go between # marks, in DateTime's default string form for the current
				// culture.
				qry.Add(@", DOB=#" + m_DOB + @"#");
				qry.Add(@", Age='" + m_Age.DBString() + @"'");
				qry.Add(@", Sex='" + EEGServicesUtil.SexToString(m_Sex) + @"'");
				qry.Add(@", Account='" + m_Account.Replace("'", "''") + @"'");
				qry.Add(@", MedRec='" + m_MedRecord.Replace("'", "''") + @"'");
				qry.Add(@", Location='" + m_Location.Replace("'", "''") + @"'");
				qry.Add(@", [DATE]=#" + m_EEGDateTime + @"#");
				qry.Add(@", ReferMD='" + m_ReferMD.Replace("'", "''") + @"'");
				qry.Add(@", Technical='" + m_Technical.Replace("'", "''") + @"'");
				qry.Add(@", Alertness='" + m_Alertness.Replace("'", "''") + @"'");
				qry.Add(@", Sedation='" + m_Sedation.Replace("'", "''") + @"'");
				qry.Add(@", Activation='" + m_Activation.Replace("'", "''") + @"'");
				qry.Add(@", Indication='" + m_Indication.Replace("'", "''") + @"'");
				qry.Add(@", History='" + m_History.Replace("'", "''") + @"'");
				qry.Add(@", Medications='" + m_Medications.Replace("'", "''") + @"'");
				// The modified time is stamped with now only when writing tblArchive; other tables
				// keep the loaded value.
				if (tableName == @"tblArchive")
					m_DateModified = DateTime.Now;
				qry.Add(@", DateModified=#" + m_DateModified + @"#");
				// A given key field keys the WHERE clause; otherwise the configured EEG_or_EMU
				// column does.
				if ((keyFieldName != null) && (keyFieldName != ""))
					qry.Add(@" WHERE " + keyFieldName + @"='" + eegName.Replace("'", "''") + @"'");
				else
					qry.Add(@" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + @"='" + eegName.Replace("'", "''") + @"'");

				// The query path's result is ExecSQL's own success flag.
				bRes = qry.ExecSQL();

				qry.Close();
			}
			else
			{
				// A record whose read failed or that another user changed counts as locked. The
				// update is refused with a warning and the result stays false.
				bool isLocked = (m_EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.ErrorRead
					|| m_EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.ModifiedByAnotherUser);
				if (isLocked)
				{
					string warnMessage = "";
					// The warning names the user and machine holding the lock only when both are
					// non-blank.
					if (m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserName.Trim() != ""
						&& m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserMachine.Trim() != "")
						warnMessage = @"Current EEG Report is locked in the database by user '" + m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserName + @"'"
						+ "\non machine '" + m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserMachine + "'.";
					else
						warnMessage = "Current EEG Report is locked in the database by another user.";
					warnMessage += "\nPlease, reopen this EEG report for update later.";
					MessageBox.Show(warnMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					// One timestamp is used both for DateModified and as the argument to
					// ExecuteNonQuery.
					DateTime dt = DateTime.Now;
					if (tableName == "tblArchive")
						m_DateModified = dt;
					m_EegReportControl.TransactionEEG.CommandText = @"UPDATE " + tableName + @" SET  ID='" + m_ID.Replace("'", "''")
						+ @"', LNAME='" + m_LName.Replace("'", "''")
						+ @"', FNAME='" + m_FName.Replace("'", "''")
						+ @"', NAME='" + PatientName.Replace("'", "''")
						+ @"', DOB=#" + m_DOB + @"#, Age='" + m_Age.DBString()
						+ @"', Sex='" + EEGServicesUtil.SexToString(m_Sex)
						+ @"', Account='" + m_Account.Replace("'", "''")
						+ @"', MedRec='" + m_MedRecord.Replace("'", "''")
						+ @"', Location='" + m_Location.Replace("'", "''")
						+ @"', [DATE]=#" + m_EEGDateTime + @"#, ReferMD='" + m_ReferMD.Replace("'", "''")
						+ @"', Technical='" + m_Technical.Replace("'", "''")
						+ @"', Alertness='" + m_Alertness.Replace("'", "''")
						+ @"', Sedation='" + m_Sedation.Replace("'", "''")
						+ @"', Activation='" + m_Activation.Replace("'", "''")
						+ @"', Indication='" + m_Indication.Replace("'", "''")
						+ @"', History='" + m_History.Replace("'", "''")
						+ @"', Medications='" + m_Medications.Replace("'", "''")
						+ @"', DateModified=#" + m_DateModified + @"#";

					// With no key field, the configured EEG_or_EMU column keys the WHERE clause.
					if ((keyFieldName != null) && (keyFieldName != ""))
						m_EegReportControl.TransactionEEG.CommandText += @" WHERE " + keyFieldName + "='"
							+ eegName.Replace("'", "''") + "';";
					else
						m_EegReportControl.TransactionEEG.CommandText += @" WHERE "
							+ m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

					Exception ex = null;
					int cnt = m_EegReportControl.TransactionEEG.ExecuteNonQuery(dt, ref ex);
					// The transaction path counts as success only when at least one row was
					// affected.
					if (cnt > 0)
						bRes = true;
				}
			}
			// After a successful write the snapshot is retaken, so the controls compare as
			// unchanged.
			if (bRes)
				SaveItemsToArchived();
			return bRes;
		}

		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			if ((m_EegReportControl.EegReporter.Database == null) || (m_EegReportControl.TasksArray == null) || (eegName == ""))
				return false;

			// A null key field name falls back to the configured EEG_or_EMU column.
			string keyField = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			bool bRes = false;

			if (m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl qry = m_EegReportControl.EegReporter.Database.NewQuery();
				if (qry == null)
					return false;
				// The column list and the VALUES list must stay in the same order: key, date, ID,
				// names, combined name, DOB, age, sex, then the clinical texts and the modified
				// date.
				qry.Add(@"INSERT INTO " + tableName + @" (" + keyField);
				qry.Add(@", [DATE], ID, LNAME, FNAME, NAME, DOB, Age, Sex");
				qry.Add(@", Account, MedRec, Location, ReferMD, Technical, Alertness");
				qry.Add(@", Sedation, Activation, Indication, History, Medications, DateModified)");
				qry.Add(@" VALUES('" + eegName.Replace("'", "''") + @"'");
				qry.Add(@", #" + m_EEGDateTime + @"#");
				qry.Add(@", '" + m_ID.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_LName.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_FName.Replace("'", "''") + @"'");
				qry.Add(@", '" + PatientName.Replace("'", "''") + @"'");
				qry.Add(@", #" + m_DOB + @"#");
				qry.Add(@", '" + m_Age.DBString() + @"'");
				qry.Add(@", '" + EEGServicesUtil.SexToString(m_Sex) + @"'");
				qry.Add(@", '" + m_Account.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_MedRecord.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Location.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_ReferMD.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Technical.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Alertness.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Sedation.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Activation.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Indication.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_History.Replace("'", "''") + @"'");
				qry.Add(@", '" + m_Medications.Replace("'", "''") + @"'");
				// As in Update, only tblArchive rows get the current time as their modified date.
				if (tableName == @"tblArchive")
					m_DateModified = DateTime.Now;
				qry.Add(@", #" + m_DateModified + @"#");
				qry.Add(@")");

				// The query path's result is ExecSQL's own success flag.
				bRes = qry.ExecSQL();

				qry.Close();
				qry = null;
			}
			else
			{
				// Same lock rule and warning as Update.
				bool isLocked = (m_EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.ErrorRead
					|| m_EegReportControl.TransactionEEG.RecordStatus.m_RecordStatus == RecordStatusEnum.ModifiedByAnotherUser);
				if (isLocked)
				{
					string warnMessage = "";
					if (m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserName.Trim() != ""
						&& m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserMachine.Trim() != "")
						warnMessage = @"Current EEG Report is locked in the database by user '" + m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserName + @"'"
						+ "\non machine '" + m_EegReportControl.TransactionEEG.RecordStatus.m_CurrentUserMachine + "'.";
					else
						warnMessage = "Current EEG Report is locked in the database by another user.";
					warnMessage += "\nPlease, reopen this EEG report for update later.";
					MessageBox.Show(warnMessage, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					DateTime dt = DateTime.Now;
					if (tableName == "tblArchive")
						m_DateModified = dt;
					m_EegReportControl.TransactionEEG.CommandText = @"INSERT INTO " + tableName + @" ("
						+ keyField + @", [DATE], ID, LNAME, FNAME, NAME, DOB, Age"
						+ @", Sex, Account, MedRec, Location, ReferMD, Technical"
						+ @", Alertness, Sedation, Activation, Indication"
						+ @", History, Medications, DateModified)"
						+ @"VALUES('" + eegName.Replace("'", "''") + @"', #"
						+ m_EEGDateTime + @"#, '"
						+ m_ID.Replace("'", "''") + @"', '" + m_LName.Replace("'", "''")
						+ @"', '" + m_FName.Replace("'", "''") + @"', '"
						+ PatientName.Replace("'", "''") + @"', #" + m_DOB
						+ @"#, '" + m_Age.DBString() + @"', '" + EEGServicesUtil.SexToString(m_Sex)
						+ @"', '" + m_Account.Replace("'", "''")
						+ @"', '" + m_MedRecord.Replace("'", "''") + @"', '"
						+ m_Location.Replace("'", "''") + @"', '" + m_ReferMD.Replace("'", "''") + @"', '"
						+ m_Technical.Replace("'", "''") + @"', '" + m_Alertness.Replace("'", "''")
						+ @"', '" + m_Sedation.Replace("'", "''") + @"', '" + m_Activation.Replace("'", "''") + @"', '"
						+ m_Indication.Replace("'", "''") + @"', '" + m_History.Replace("'", "''") + @"', '"
						+ m_Medications.Replace("'", "''") + @"', #" + m_DateModified + @"#);";

					Exception ex = null;
					int cnt = m_EegReportControl.TransactionEEG.ExecuteNonQuery(dt, ref ex);
					// After the row is inserted, a transaction is started on the new name, and the
					// method's result is whether that start succeeded, not only the insert.
					if (cnt > 0)
						bRes = m_EegReportControl.StartTransactionEEG(eegName.Replace("'", "''"), false);
				}
			}
			// The snapshot is retaken only on success.
			if (bRes)
				SaveItemsToArchived();
			return bRes;
		}

		public override void Refresh()
		{
			// Copies every working field into its control; the inverse of the copying in Store.
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;
			ctl.TextEEG.Text = m_EEGName;
			ctl.DateTimeEEG.Value = m_EEGDateTime;
			ctl.TextID.Text = m_ID;
			ctl.TextFirstName.Text = m_FName;
			ctl.TextLastName.Text = m_LName;
			// DOB is set through the control's text, from the date's default string form.
			ctl.DateTimeDOB.Text = m_DOB.ToString();
			ctl.TextAge.Text = m_Age.ToString();
			// Sex is shown by index, so the combo's item order must match the TSex enum values;
			// Store casts the index back the same way.
			ctl.ComboBoxSex.SelectedIndex = (int) m_Sex;
			ctl.TextAccount.Text = m_Account;
			ctl.TextMedRecord.Text = m_MedRecord;
			ctl.TextLocation.Text = m_Location;

			// Add Refer MD to ReportPhysicians tables if needed
			// and combo if first
			EEGServicesUtil.AddReferMDToReportPhysicians(ref m_ReferMD, m_EegReportControl, ctl.TextReferMD);

			ctl.TextReferMD.DBCombo.SelectedIndex = 0;			// ignore Form.Key_Up()
			ctl.TextTechnical.Text = m_Technical;
			ctl.ComboBoxAlertness.Text = m_Alertness;
			ctl.TextSedation.Text = m_Sedation;
			ctl.ComboBoxActivation.Text = m_Activation;
			ctl.ComboBoxIndication.Text = m_Indication;
			ctl.TextHistory.Text = m_History;
			ctl.TextMedication.Text = m_Medications;
			// The make-name button's state is set by the control's Auto rule after the fields are
			// shown.
			ctl.EnableButtonMakeName(ControlID.EnableButtonMakeNameEnum.Auto);
			// Forces the editor window to repaint.
			m_wndEditor.Invalidate();
		}

		public override bool Store()
		{
			// Validates the required fields, handles a rename, then copies every control into the
			// working fields. Returns false only when validation or the duplicate-name check stops
			// it.
			FormID frm = (FormID) m_wndEditor;
			ControlID ctl = frm.Control_ID;
			bool bChanged = false;

			// our validation
			bool bNonValidatedControl = false;
			// Required-field checks apply only to old reports with no report plugin; otherwise
			// blank names and protocol are accepted.
			if ((m_EegReportControl.ReportPlugin == null) && (m_DialogMode == DialogModeEnum.OldReport))
				bNonValidatedControl = true;

			// Each failed check warns, focuses the control and its field, and returns before any
			// field is changed.
			if (ctl.TextFirstName.Text.Trim() == "")
			{
				if (bNonValidatedControl)
				{
					MessageBox.Show("Required field \"First name:\" is empty.\nFill in the field, please."
						, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ctl.Select();
					ctl.TextFirstName.Select();
					return false;
				}
			}

			if (ctl.TextLastName.Text.Trim() == "")
			{
				if (bNonValidatedControl)
				{
					MessageBox.Show("Required field \"Last name:\" is empty.\nFill in the field, please."
						, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ctl.Select();
					ctl.TextLastName.Select();
					return false;
				}
			}

			// The field labelled "Protocol" is the ID field.
			if (ctl.TextID.Text.Trim() == "")
			{
				if (bNonValidatedControl)
				{
					MessageBox.Show("Required field \"Protocol:\" is empty.\nFill in the field, please."
						, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ctl.Select();
					ctl.TextID.Select();
					return false;
				}
			}

			string newEegName = ctl.TextEEG.Text.Trim();
			if (newEegName != "")
				if (newEegName != m_EEGName)
				{
					// With a transaction, a new name already in the data set is refused outright
					// before ChangeEEGName is asked.
					if (m_EegReportControl.TransactionEEG != null && m_EegReportControl.TransactionEEG.ExistsInDataSet(m_tblArchive, m_EegReportControl.EegReporter.Defaults.EEG_or_EMU, @"'" + newEegName.Replace("'", "''") + @"'"))
					{
						MessageBox.Show("Record with required field EEG name = '" + newEegName + @"' already exists in the database."
							+ "\n\nChange the name, please.", "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						ctl.Select();
						ctl.TextEEG.Select();
						return false;
					}
					bChanged = ChangeEEGName(newEegName);
					// The box is read again because a refused rename has put the old name back in
					// it.
					newEegName = ctl.TextEEG.Text.Trim();
				}

			// A rename that ChangeEEGName accepted has already set the name. Otherwise the trimmed
			// box text is taken over; a refused rename has already put the old name back there.
			if (!bChanged)
				m_EEGName = newEegName;
			m_ID = ctl.TextID.Text.Trim();
			m_FName = ctl.TextFirstName.Text.Trim();
			m_LName = ctl.TextLastName.Text.Trim();
			m_EEGDateTime = ctl.DateTimeEEG.Value;
			m_DOB = ctl.DateTimeDOB.Value;
			CalcAge();
			ctl.TextAge.Text = m_Age.ToString();
			// The combo index is cast directly to TSex, matching how Refresh shows it.
			m_Sex = (TSex) ctl.ComboBoxSex.SelectedIndex;
			m_Account = ctl.TextAccount.Text.Trim();
			m_MedRecord = ctl.TextMedRecord.Text.Trim();
			m_Location = ctl.TextLocation.Text.Trim();
			m_ReferMD = ctl.TextReferMD.DBCombo.Text.Trim();
			m_Technical = ctl.TextTechnical.Text.Trim();
			m_Alertness = ctl.ComboBoxAlertness.Text.Trim();
			m_Sedation = ctl.TextSedation.Text.Trim();
			m_Activation = ctl.ComboBoxActivation.Text.Trim();
			m_Indication = ctl.ComboBoxIndication.Text.Trim();
			m_History = ctl.TextHistory.Text.Trim();
			m_Medications = ctl.TextMedication.Text.Trim();
			// Only the medical record and account numbers are stripped of separators, after
			// trimming.
			m_MedRecord = EEGServicesUtil.RemoveChars(m_MedRecord, s_Chars);
			m_Account = EEGServicesUtil.RemoveChars(m_Account, s_Chars);

			// Old reports refill all identification text and regenerate the document; new reports
			// skip this.
			if (m_DialogMode == DialogModeEnum.OldReport)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.IdentificationAll, TRegenerateEegReport.Yes);

			base.Store();

			// Returns true once the fields are copied; the database is not written here.
			return true;
		}

		public void ResetControlsToDefaults()
		{
			// get controls, including tbRef dbcombo
			FormID frm = m_wndEditor as FormID;
			// Does nothing when the form or its ID control is missing, so it can be called before
			// CreateEditor.
			if (frm == null)
				return;
			ControlID ctl = frm.Control_ID as ControlID;
			if (ctl == null)
				return;

			ctl.ResetControlsToDefaults();
		}

		public void ExpandHistory(bool toSentenceCase)
		{
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;
			// Expands abbreviations in the trimmed history text, using the abbreviation table of
			// the options editor found by prototype ID 104.
			string anHistory = ctl.TextHistory.Text.Trim();

			EditorsArray editorsArray = m_EegReportControl.OptionsArray as EditorsArray;
			EditorImpl editorAbbrevs = editorsArray.EditorByPrototypeID(104, NodeType.Leaf);
			EEGOptions.EditorAbbrevs abbrevsEditor = editorAbbrevs as EEGOptions.EditorAbbrevs;
			EEGOptions.FormAbbrevs formAbbrevs = abbrevsEditor.EditorForm as EEGOptions.FormAbbrevs;

			// The table is read from the options form's DataSet under the name "Abbrevs".
			DataSet abbrsDataSet = formAbbrevs.DataSet;
			DataTable abbrsTable = abbrsDataSet.Tables["Abbrevs"];

			// The expanded text replaces the box text only; m_History changes on the next Compare
			// or Store.
			ctl.TextHistory.Text = EEGServicesUtil.ExpandAllAbbrevs(anHistory, abbrsTable, toSentenceCase);
		}

		private bool ValidateAge()
		{
			FormID frm = m_wndEditor as FormID;
			ControlID ctl = frm.Control_ID as ControlID;

			// Reads the DOB from the control, not the field.
			DateTime birthdate = ctl.DateTimeDOB.Value;
            
			// The DOB must be strictly earlier than the reference date: the stored EEG date when
			// AgeTo is EEG, otherwise the current time. A DOB equal to the EEG date fails.
			if (m_EegReportControl.EegReporter.Options.AgeTo == TAgeTo.EEG)
				return birthdate < m_EEGDateTime;
			else
				return birthdate < DateTime.Now;
		}

		private void CalcAge()
		{
			// Creates a CAge if none exists, for example after a snapshot restore put a null age
			// back.
			if (m_Age == null)
				m_Age = new CAge();

			// The age is counted to the EEG date when AgeTo is EEG; otherwise the single-argument
			// CalcAge is used.
			if (m_EegReportControl.EegReporter.Options.AgeTo == TAgeTo.EEG)
				m_Age.CalcAge(m_DOB, m_EEGDateTime);
			else
				m_Age.CalcAge(m_DOB);
		}

		private bool ChangeEEGName(string newEEGName)
		{
			// Without a database or tasks array the rename is refused and the box is left as it
			// is.
			if ((m_EegReportControl.EegReporter.Database == null) || (m_EegReportControl.TasksArray == null))
				return false;

			bool bRes = false;
			// The existing-name check is a condition string on the EEG_or_EMU column, with quotes
			// in the name doubled.
			string strCond = m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + newEEGName.Replace("'", "''") + "'";
				bool bExists = DatabaseUtil.RecordExists(m_EegReportControl.EegReporter.Database, m_tblArchive, strCond);
			// Old reports always ask for confirmation. If the name already exists, confirming
			// deletes that archive record first, and the message warns that this cannot be undone.
			if (m_DialogMode == DialogModeEnum.OldReport)
			{
				if (bExists)
				{
					DialogResult res = MessageBox.Show("Report for exam with EEG name '" + newEEGName.Replace("'", "''") + "' already exists in the database."
						+ "\nDo you really want to change EEG name from '" + m_EEGName + "' to '" + newEEGName + "?"
						+ "\n\nThis change couldn't be UNDONE.", "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (res == DialogResult.Yes)
					{
						DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, "tblArchive", strCond);
						bRes = true;
					}
				}
				else
				{
					DialogResult res = MessageBox.Show("Do you really want to change EEG name from '" + m_EEGName + "' to '" + newEEGName + "'?\n\n",
						"EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (res == DialogResult.Yes)
						bRes = true;
				}
			}
			else // m_DialogMode == DialogModeEnum.NewReport
			{
				// New reports ask only when the name already exists; confirming deletes the
				// existing archive record.
				if (bExists)
				{
					DialogResult res = MessageBox.Show("Report for exam with EEG name '" + newEEGName.Replace("'", "''") + "' already exists in the database."
						+ "\nDo you really want to create new EEG report with this name?" + "\n\nThis change couldn't be UNDONE.", "EEG Reporter", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (res == DialogResult.Yes)
					{
						DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, "tblArchive", strCond);
						bRes = true;
					}
				}
				else
				{
					// A new report with a free name is renamed without a prompt.
					bRes = true;
				}
			}

			// Only an accepted rename changes the name; the previous name is kept in
			// m_EEGNamePrev.
			if (bRes)
			{
				m_EEGNamePrev = m_EEGName;
				m_EEGName = newEEGName;
				// The quick search panel and caption are refreshed so they show the new name.
				m_EegReportControl.RefreshQuickSearchPanelAndCaption();
			}
			else
			{
				// On refusal the box gets the current name back, so callers that read the box
				// afterwards see the old name.
				FormID frm = m_wndEditor as FormID;
				ControlID ctl = frm.Control_ID as ControlID;
				ctl.TextEEG.Text = m_EEGName;	// hold old value
			}
			// The database row itself is not renamed here; only a record already using the new
			// name may have been deleted.
			return bRes;
		}

		public void SaveItemsToArchived()
		{
			// Copies every working field into the snapshot. The age snapshot is given the same
			// CAge reference, not a copy.
			m_EEGNameArchived = m_EEGName;
			m_EEGDateTimeArchived = m_EEGDateTime;
			m_IDArchived = m_ID;
			m_LNameArchived = m_LName;
			m_FNameArchived = m_FName;
			m_DOBArchived = m_DOB;
			m_AgeArchived = m_Age;
			m_SexArchived = m_Sex;
			m_AccountArchived = m_Account;
			m_MedRecordArchived = m_MedRecord;
			m_LocationArchived = m_Location;
			m_ReferMDArchived = m_ReferMD;
			m_TechnicalArchived = m_Technical;
			m_AlertnessArchived = m_Alertness;
			m_SedationArchived = m_Sedation;
			m_ActivationArchived = m_Activation;
			m_IndicationArchived = m_Indication;
			m_HistoryArchived = m_History;
			m_MedicationsArchived = m_Medications;
			m_DateModifiedArchived = m_DateModified;
		}
	}
}
