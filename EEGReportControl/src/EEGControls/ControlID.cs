/*
 * Holds the patient and exam fields of an EEG report and reports each edit to a parent document
 * set through Initialize. Text, selection and date changes call the parent's CompareIDControl with
 * the edited control's name, and Enter moves focus along a fixed field chain until the medications
 * box hands control back through LeaveIDControl. A new EEG name is checked against the archive
 * table, and the user is asked before an existing archived report is deleted. The Make button's
 * state is recomputed from the names, the EEG date and the EEG name. The referring-physician list
 * can be edited through a dialog or extended from typed text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using EEGServices;
using EEGDatabase;
using EEGReportControl;

namespace EEGControls
{
	/// <summary>
	/// Summary description for ControlID.
	/// Control for storing patient information
	/// </summary>
	public class ControlID : UserControl, IEditorsForm
	{
		public System.Windows.Forms.Label TextAge;
		public System.Windows.Forms.TextBox TextMedication;
		public System.Windows.Forms.TextBox TextHistory;
		internal System.Windows.Forms.Label Label16;
		internal System.Windows.Forms.Label Label15;
		internal System.Windows.Forms.Label Label13;
		internal System.Windows.Forms.Label Label14;
		internal System.Windows.Forms.Label Label11;
		public System.Windows.Forms.TextBox TextTechnical;
		internal System.Windows.Forms.Label Label12;
		public System.Windows.Forms.TextBox TextSedation;
		internal System.Windows.Forms.Label Label9;
		public System.Windows.Forms.TextBox TextAccount;
		internal System.Windows.Forms.Label Label10;
		public System.Windows.Forms.TextBox TextMedRecord;
		internal System.Windows.Forms.Label Label2;
		public System.Windows.Forms.TextBox TextID;
		internal System.Windows.Forms.Label Label8;
		internal System.Windows.Forms.Label Label6;
		public System.Windows.Forms.TextBox TextLocation;
		internal System.Windows.Forms.Label Label7;
		public System.Windows.Forms.ComboBox ComboBoxSex;
		internal System.Windows.Forms.Label Label5;
		internal System.Windows.Forms.Label Label4;
		public System.Windows.Forms.DateTimePicker DateTimeDOB;
		internal System.Windows.Forms.Label Label3;
		public System.Windows.Forms.TextBox TextLastName;
		public System.Windows.Forms.TextBox TextFirstName;
		public DBComboBox ComboBoxActivation;
		public DBComboBox ComboBoxIndication;
		public DBComboBox ComboBoxAlertness;
		internal System.Windows.Forms.Label LabelLName;
		internal System.Windows.Forms.Label LabelFName;
		internal System.Windows.Forms.Label LabelEEG;
		public System.Windows.Forms.DateTimePicker DateTimeEEG;
		internal System.Windows.Forms.Label LabelEEGDate;
		public System.Windows.Forms.TextBox TextEEG;
		internal System.Windows.Forms.Button ButtonMakeName;
		public ControlCombo TextReferMD;
		private Button buttonExpand;
		/// <summary>
		/// Stays null until Initialize is called, and every handler that checks it does nothing
		/// before then.
		/// </summary>
		private IControlID m_ParentDoc; // Parent IControlID 
		/// <summary>
		/// Used both to look up a duplicate EEG name and to delete the matched row.
		/// </summary>
		const string	c_tblArchive = "tblArchive";	// Name of table with EegReports 

		/// <summary>
		/// Raised only from buttonExpand_Click, with the button as sender.
		/// </summary>
		[Category("Button Actions")]
		[Description("Fired when the Expand is clicked.")]
		public event System.EventHandler ExpandClicked = null;
		/// <summary>
		/// Auto derives the Make button state from the field contents, while Enable and Disable
		/// force it.
		/// </summary>
		public enum EnableButtonMakeNameEnum
		{
			Auto = 0,
			Enable = 1,
			Disable = 2
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ControlID()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
		private void InitializeComponent()
		{
            this.TextAge = new System.Windows.Forms.Label();
            this.TextMedication = new System.Windows.Forms.TextBox();
            this.TextHistory = new System.Windows.Forms.TextBox();
            this.Label16 = new System.Windows.Forms.Label();
            this.Label15 = new System.Windows.Forms.Label();
            this.Label13 = new System.Windows.Forms.Label();
            this.Label14 = new System.Windows.Forms.Label();
            this.Label11 = new System.Windows.Forms.Label();
            this.TextTechnical = new System.Windows.Forms.TextBox();
            this.Label12 = new System.Windows.Forms.Label();
            this.TextSedation = new System.Windows.Forms.TextBox();
            this.Label9 = new System.Windows.Forms.Label();
            this.TextAccount = new System.Windows.Forms.TextBox();
            this.Label10 = new System.Windows.Forms.Label();
            this.TextMedRecord = new System.Windows.Forms.TextBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.TextID = new System.Windows.Forms.TextBox();
            this.Label8 = new System.Windows.Forms.Label();
            this.Label6 = new System.Windows.Forms.Label();
            this.TextLocation = new System.Windows.Forms.TextBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.ComboBoxSex = new System.Windows.Forms.ComboBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.DateTimeDOB = new System.Windows.Forms.DateTimePicker();
            this.Label3 = new System.Windows.Forms.Label();
            this.TextLastName = new System.Windows.Forms.TextBox();
            this.LabelLName = new System.Windows.Forms.Label();
            this.TextFirstName = new System.Windows.Forms.TextBox();
            this.LabelFName = new System.Windows.Forms.Label();
            this.ComboBoxActivation = new EEGControls.DBComboBox();
            this.ComboBoxIndication = new EEGControls.DBComboBox();
            this.ComboBoxAlertness = new EEGControls.DBComboBox();
            this.LabelEEG = new System.Windows.Forms.Label();
            this.DateTimeEEG = new System.Windows.Forms.DateTimePicker();
            this.LabelEEGDate = new System.Windows.Forms.Label();
            this.ButtonMakeName = new System.Windows.Forms.Button();
            this.TextEEG = new System.Windows.Forms.TextBox();
            this.TextReferMD = new EEGControls.ControlCombo();
            this.buttonExpand = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TextAge
            // 
            this.TextAge.BackColor = System.Drawing.SystemColors.Window;
            this.TextAge.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TextAge.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.TextAge.Location = new System.Drawing.Point(223, 71);
            this.TextAge.Name = "TextAge";
            this.TextAge.Size = new System.Drawing.Size(47, 19);
            this.TextAge.TabIndex = 73;
            this.TextAge.Text = "Label17";
            this.TextAge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextMedication
            // 
            this.TextMedication.AutoSize = false;
            this.TextMedication.Location = new System.Drawing.Point(96, 335);
            this.TextMedication.Multiline = true;
            this.TextMedication.Name = "TextMedication";
            this.TextMedication.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextMedication.Size = new System.Drawing.Size(360, 56);
            this.TextMedication.TabIndex = 64;
            this.TextMedication.Text = "";
            this.TextMedication.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextMedication.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // TextHistory
            // 
            this.TextHistory.AllowDrop = true;
            this.TextHistory.AutoSize = false;
            this.TextHistory.Location = new System.Drawing.Point(96, 263);
            this.TextHistory.Multiline = true;
            this.TextHistory.Name = "TextHistory";
            this.TextHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextHistory.Size = new System.Drawing.Size(360, 64);
            this.TextHistory.TabIndex = 62;
            this.TextHistory.Text = "";
            this.TextHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextHistory.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label16
            // 
            this.Label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label16.Location = new System.Drawing.Point(-8, 335);
            this.Label16.Name = "Label16";
            this.Label16.Size = new System.Drawing.Size(96, 19);
            this.Label16.TabIndex = 86;
            this.Label16.Text = "Medications:";
            this.Label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label15
            // 
            this.Label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label15.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label15.Location = new System.Drawing.Point(8, 263);
            this.Label15.Name = "Label15";
            this.Label15.Size = new System.Drawing.Size(80, 19);
            this.Label15.TabIndex = 85;
            this.Label15.Text = "History:";
            this.Label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label13
            // 
            this.Label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label13.Location = new System.Drawing.Point(240, 231);
            this.Label13.Name = "Label13";
            this.Label13.Size = new System.Drawing.Size(72, 19);
            this.Label13.TabIndex = 78;
            this.Label13.Text = "Alertness:";
            this.Label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label14
            // 
            this.Label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label14.Location = new System.Drawing.Point(8, 231);
            this.Label14.Name = "Label14";
            this.Label14.Size = new System.Drawing.Size(80, 19);
            this.Label14.TabIndex = 84;
            this.Label14.Text = "Indication:";
            this.Label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label11
            // 
            this.Label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label11.Location = new System.Drawing.Point(240, 199);
            this.Label11.Name = "Label11";
            this.Label11.Size = new System.Drawing.Size(72, 19);
            this.Label11.TabIndex = 77;
            this.Label11.Text = "Activation:";
            this.Label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextTechnical
            // 
            this.TextTechnical.Location = new System.Drawing.Point(96, 199);
            this.TextTechnical.Name = "TextTechnical";
            this.TextTechnical.Size = new System.Drawing.Size(136, 20);
            this.TextTechnical.TabIndex = 61;
            this.TextTechnical.Text = "";
            this.TextTechnical.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextTechnical.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label12
            // 
            this.Label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label12.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label12.Location = new System.Drawing.Point(8, 199);
            this.Label12.Name = "Label12";
            this.Label12.Size = new System.Drawing.Size(80, 19);
            this.Label12.TabIndex = 83;
            this.Label12.Text = "Technical:";
            this.Label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextSedation
            // 
            this.TextSedation.Location = new System.Drawing.Point(320, 167);
            this.TextSedation.Name = "TextSedation";
            this.TextSedation.Size = new System.Drawing.Size(136, 20);
            this.TextSedation.TabIndex = 60;
            this.TextSedation.Text = "";
            this.TextSedation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextSedation.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label9
            // 
            this.Label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label9.Location = new System.Drawing.Point(240, 167);
            this.Label9.Name = "Label9";
            this.Label9.Size = new System.Drawing.Size(72, 19);
            this.Label9.TabIndex = 76;
            this.Label9.Text = "Sedation:";
            this.Label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextAccount
            // 
            this.TextAccount.Location = new System.Drawing.Point(96, 167);
            this.TextAccount.Name = "TextAccount";
            this.TextAccount.Size = new System.Drawing.Size(136, 20);
            this.TextAccount.TabIndex = 59;
            this.TextAccount.Text = "";
            this.TextAccount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextAccount.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label10
            // 
            this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label10.Location = new System.Drawing.Point(8, 167);
            this.Label10.Name = "Label10";
            this.Label10.Size = new System.Drawing.Size(80, 19);
            this.Label10.TabIndex = 82;
            this.Label10.Text = "Account:";
            this.Label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextMedRecord
            // 
            this.TextMedRecord.Location = new System.Drawing.Point(320, 135);
            this.TextMedRecord.Name = "TextMedRecord";
            this.TextMedRecord.Size = new System.Drawing.Size(136, 20);
            this.TextMedRecord.TabIndex = 58;
            this.TextMedRecord.Text = "";
            this.TextMedRecord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextMedRecord.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label2
            // 
            this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label2.Location = new System.Drawing.Point(240, 135);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(72, 19);
            this.Label2.TabIndex = 75;
            this.Label2.Text = "Med Record:";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextID
            // 
            this.TextID.Location = new System.Drawing.Point(96, 135);
            this.TextID.Name = "TextID";
            this.TextID.Size = new System.Drawing.Size(136, 20);
            this.TextID.TabIndex = 57;
            this.TextID.Text = "";
            this.TextID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextID.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label8
            // 
            this.Label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label8.Location = new System.Drawing.Point(8, 135);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(80, 19);
            this.Label8.TabIndex = 81;
            this.Label8.Text = "Protocol:";
            this.Label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label6
            // 
            this.Label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label6.Location = new System.Drawing.Point(240, 103);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(72, 19);
            this.Label6.TabIndex = 74;
            this.Label6.Text = "Refer MD:";
            this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextLocation
            // 
            this.TextLocation.Location = new System.Drawing.Point(96, 103);
            this.TextLocation.Name = "TextLocation";
            this.TextLocation.Size = new System.Drawing.Size(136, 20);
            this.TextLocation.TabIndex = 55;
            this.TextLocation.Text = "";
            this.TextLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextLocation.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // Label7
            // 
            this.Label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label7.Location = new System.Drawing.Point(8, 103);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(80, 19);
            this.Label7.TabIndex = 80;
            this.Label7.Text = "Location:";
            this.Label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ComboBoxSex
            // 
            this.ComboBoxSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxSex.ItemHeight = 13;
            this.ComboBoxSex.Items.AddRange(new object[] {
            "Male",
            "Female",
            "Unknown"});
            this.ComboBoxSex.Location = new System.Drawing.Point(320, 71);
            this.ComboBoxSex.Name = "ComboBoxSex";
            this.ComboBoxSex.Size = new System.Drawing.Size(136, 21);
            this.ComboBoxSex.TabIndex = 54;
            this.ComboBoxSex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ComboBoxSex.SelectionChangeCommitted += new System.EventHandler(this.ComboBox_Leave);
            // 
            // Label5
            // 
            this.Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label5.Location = new System.Drawing.Point(279, 71);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(32, 19);
            this.Label5.TabIndex = 72;
            this.Label5.Text = "Sex:";
            this.Label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label4
            // 
            this.Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label4.Location = new System.Drawing.Point(191, 71);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(32, 19);
            this.Label4.TabIndex = 71;
            this.Label4.Text = "Age:";
            this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DateTimeDOB
            // 
            this.DateTimeDOB.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimeDOB.Location = new System.Drawing.Point(96, 71);
            this.DateTimeDOB.Name = "DateTimeDOB";
            this.DateTimeDOB.Size = new System.Drawing.Size(88, 20);
            this.DateTimeDOB.TabIndex = 53;
            this.DateTimeDOB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.DateTimeDOB.ValueChanged += new System.EventHandler(this.DateTime_Leave);
            // 
            // Label3
            // 
            this.Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Label3.Location = new System.Drawing.Point(8, 71);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(80, 15);
            this.Label3.TabIndex = 79;
            this.Label3.Text = "DOB:";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextLastName
            // 
            this.TextLastName.Location = new System.Drawing.Point(320, 39);
            this.TextLastName.Name = "TextLastName";
            this.TextLastName.Size = new System.Drawing.Size(136, 20);
            this.TextLastName.TabIndex = 51;
            this.TextLastName.Text = "";
            this.TextLastName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextLastName.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // LabelLName
            // 
            this.LabelLName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelLName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelLName.Location = new System.Drawing.Point(240, 39);
            this.LabelLName.Name = "LabelLName";
            this.LabelLName.Size = new System.Drawing.Size(72, 19);
            this.LabelLName.TabIndex = 70;
            this.LabelLName.Text = "Last:";
            this.LabelLName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextFirstName
            // 
            this.TextFirstName.Location = new System.Drawing.Point(96, 39);
            this.TextFirstName.Name = "TextFirstName";
            this.TextFirstName.Size = new System.Drawing.Size(136, 20);
            this.TextFirstName.TabIndex = 50;
            this.TextFirstName.Text = "";
            this.TextFirstName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextFirstName.TextChanged += new System.EventHandler(this.TextBox_Leave);
            // 
            // LabelFName
            // 
            this.LabelFName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelFName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelFName.Location = new System.Drawing.Point(8, 39);
            this.LabelFName.Name = "LabelFName";
            this.LabelFName.Size = new System.Drawing.Size(80, 19);
            this.LabelFName.TabIndex = 69;
            this.LabelFName.Text = "First:";
            this.LabelFName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ComboBoxActivation
            // 
            this.ComboBoxActivation.AddComboItem = null;
            this.ComboBoxActivation.AppendToTable = false;
            this.ComboBoxActivation.Caption = "";
            this.ComboBoxActivation.ComboItems = null;
            this.ComboBoxActivation.ComboName = "";
            this.ComboBoxActivation.EditorForm = null;
            this.ComboBoxActivation.FormName = "";
            this.ComboBoxActivation.Location = new System.Drawing.Point(320, 199);
            this.ComboBoxActivation.Name = "ComboBoxActivation";
            this.ComboBoxActivation.ReadCommand = null;
            this.ComboBoxActivation.Size = new System.Drawing.Size(136, 21);
            this.ComboBoxActivation.TabIndex = 63;
            this.ComboBoxActivation.TableName = "tblCombo";
            this.ComboBoxActivation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ComboBoxActivation.TextChanged += new System.EventHandler(this.ComboBox_Leave);
            // 
            // ComboBoxIndication
            // 
            this.ComboBoxIndication.AddComboItem = null;
            this.ComboBoxIndication.AppendToTable = false;
            this.ComboBoxIndication.Caption = "";
            this.ComboBoxIndication.ComboItems = null;
            this.ComboBoxIndication.ComboName = "";
            this.ComboBoxIndication.EditorForm = null;
            this.ComboBoxIndication.FormName = "";
            this.ComboBoxIndication.Location = new System.Drawing.Point(96, 231);
            this.ComboBoxIndication.Name = "ComboBoxIndication";
            this.ComboBoxIndication.ReadCommand = null;
            this.ComboBoxIndication.Size = new System.Drawing.Size(136, 21);
            this.ComboBoxIndication.TabIndex = 65;
            this.ComboBoxIndication.TableName = "tblCombo";
            this.ComboBoxIndication.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ComboBoxIndication.TextChanged += new System.EventHandler(this.ComboBox_Leave);
            // 
            // ComboBoxAlertness
            // 
            this.ComboBoxAlertness.AddComboItem = null;
            this.ComboBoxAlertness.AppendToTable = false;
            this.ComboBoxAlertness.Caption = "";
            this.ComboBoxAlertness.ComboItems = null;
            this.ComboBoxAlertness.ComboName = "";
            this.ComboBoxAlertness.EditorForm = null;
            this.ComboBoxAlertness.FormName = "";
            this.ComboBoxAlertness.Location = new System.Drawing.Point(320, 231);
            this.ComboBoxAlertness.Name = "ComboBoxAlertness";
            this.ComboBoxAlertness.ReadCommand = null;
            this.ComboBoxAlertness.Size = new System.Drawing.Size(136, 21);
            this.ComboBoxAlertness.TabIndex = 66;
            this.ComboBoxAlertness.TableName = "tblCombo";
            this.ComboBoxAlertness.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ComboBoxAlertness.TextChanged += new System.EventHandler(this.ComboBox_Leave);
            // 
            // LabelEEG
            // 
            this.LabelEEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelEEG.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelEEG.Location = new System.Drawing.Point(8, 7);
            this.LabelEEG.Name = "LabelEEG";
            this.LabelEEG.Size = new System.Drawing.Size(80, 19);
            this.LabelEEG.TabIndex = 68;
            this.LabelEEG.Text = "EEG:";
            this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DateTimeEEG
            // 
            this.DateTimeEEG.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DateTimeEEG.Location = new System.Drawing.Point(368, 7);
            this.DateTimeEEG.Name = "DateTimeEEG";
            this.DateTimeEEG.Size = new System.Drawing.Size(88, 20);
            this.DateTimeEEG.TabIndex = 52;
            this.DateTimeEEG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.DateTimeEEG.ValueChanged += new System.EventHandler(this.DateTime_Leave);
            // 
            // LabelEEGDate
            // 
            this.LabelEEGDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.LabelEEGDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelEEGDate.Location = new System.Drawing.Point(320, 7);
            this.LabelEEGDate.Name = "LabelEEGDate";
            this.LabelEEGDate.Size = new System.Drawing.Size(40, 19);
            this.LabelEEGDate.TabIndex = 87;
            this.LabelEEGDate.Text = "Date:";
            this.LabelEEGDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ButtonMakeName
            // 
            this.ButtonMakeName.Location = new System.Drawing.Point(272, 7);
            this.ButtonMakeName.Name = "ButtonMakeName";
            this.ButtonMakeName.Size = new System.Drawing.Size(48, 20);
            this.ButtonMakeName.TabIndex = 49;
            this.ButtonMakeName.Text = "Make";
            this.ButtonMakeName.Click += new System.EventHandler(this.ButtonMakeName_Click);
            // 
            // TextEEG
            // 
            this.TextEEG.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.TextEEG.Location = new System.Drawing.Point(96, 7);
            this.TextEEG.Name = "TextEEG";
            this.TextEEG.Size = new System.Drawing.Size(168, 20);
            this.TextEEG.TabIndex = 48;
            this.TextEEG.Text = "";
            this.TextEEG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextEEG.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // TextReferMD
            // 
            this.TextReferMD.Location = new System.Drawing.Point(320, 103);
            this.TextReferMD.Name = "TextReferMD";
            this.TextReferMD.Size = new System.Drawing.Size(136, 20);
            this.TextReferMD.TabIndex = 88;
            this.TextReferMD.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.TextReferMD.MinusButtonClicked += new System.EventHandler(this.TextReferMD_MinusButtonClicked);
            this.TextReferMD.ComboFocusLeave += new System.EventHandler(this.TextReferMD_ComboFocusLeave);
            this.TextReferMD.ComboSelectionChangeCommited += new System.EventHandler(this.ControlCombo_Leave);
            // 
            // buttonExpand
            // 
            this.buttonExpand.Location = new System.Drawing.Point(32, 287);
            this.buttonExpand.Name = "buttonExpand";
            this.buttonExpand.Size = new System.Drawing.Size(56, 23);
            this.buttonExpand.TabIndex = 89;
            this.buttonExpand.Text = "Expand";
            this.buttonExpand.Click += new System.EventHandler(this.buttonExpand_Click);
            // 
            // ControlID
            // 
            this.Controls.Add(this.buttonExpand);
            this.Controls.Add(this.TextReferMD);
            this.Controls.Add(this.DateTimeEEG);
            this.Controls.Add(this.LabelEEGDate);
            this.Controls.Add(this.ButtonMakeName);
            this.Controls.Add(this.TextEEG);
            this.Controls.Add(this.LabelEEG);
            this.Controls.Add(this.ComboBoxAlertness);
            this.Controls.Add(this.ComboBoxIndication);
            this.Controls.Add(this.ComboBoxActivation);
            this.Controls.Add(this.TextAge);
            this.Controls.Add(this.TextMedication);
            this.Controls.Add(this.TextHistory);
            this.Controls.Add(this.Label16);
            this.Controls.Add(this.Label15);
            this.Controls.Add(this.Label13);
            this.Controls.Add(this.Label14);
            this.Controls.Add(this.Label11);
            this.Controls.Add(this.TextTechnical);
            this.Controls.Add(this.Label12);
            this.Controls.Add(this.TextSedation);
            this.Controls.Add(this.Label9);
            this.Controls.Add(this.TextAccount);
            this.Controls.Add(this.Label10);
            this.Controls.Add(this.TextMedRecord);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.TextID);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.TextLocation);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.ComboBoxSex);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.DateTimeDOB);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.TextLastName);
            this.Controls.Add(this.LabelLName);
            this.Controls.Add(this.TextFirstName);
            this.Controls.Add(this.LabelFName);
            this.Name = "ControlID";
            this.Size = new System.Drawing.Size(469, 496);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.ResumeLayout(false);

        }
		#endregion

		//-------------------------------------------
		// Implementation of IEditorsForm interface
		// Call when the form is shown
		public bool OnShow()
		{
			// Focus starts on the first name, and the method returns true unconditionally.
			ActiveControl = TextFirstName;
			return true;
		}
		// Call when the control is changed to another control
		// on the same form
		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
		}
		// Keypress interpretation
		public void KeyDownImpl(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The medications box is multiline, so plain Enter is left to it and only Enter with a
			// modifier leaves the control.
			if(sender == TextMedication) 
			{
				// Ctrl-Enter or Shift-Enter pressed -> close form
				if(e.KeyCode == Keys.Enter && e.Modifiers != Keys.None)
				{
					if(this.m_ParentDoc != null)
						m_ParentDoc.LeaveIDControl();
				}
				// Otherwise let text box handle event
				return;
			}
			// If the user type Enter -> select the next control
			// In case of last control in the tab order -> process event 
			//		(close form)
			bool bHandled = true;
			if(e.KeyCode == Keys.Enter /* 13 */ && e.Modifiers == Keys.None)
			{
				// The switch keys on ActiveControl rather than sender, so a key event raised by
				// the control itself is still routed by whichever field has focus.
				switch(ActiveControl.Name)
				{
					case "TextEEG":
						DateTimeEEG.Select();
						break;
					case "DateTimeEEG":
						TextFirstName.Select();
						break;

					case "TextFirstName":
						TextLastName.Select();
						break;
					case "TextLastName":
						DateTimeDOB.Select();
						break;
					case "DateTimeDOB":
						ComboBoxSex.Select();
						break;
					case "ComboBoxSex":
						TextLocation.Select();
						break;

					case "TextLocation":
						TextReferMD.Select();
						break;
					case "TextReferMD":
						TextID.Select();
						break;
					case "TextID":
						TextMedRecord.Select();
						break;
					case "TextMedRecord":
						TextAccount.Select();
						break;
					case "TextAccount":
						TextSedation.Select();
						break;
					case "TextSedation":
						TextTechnical.Select();
						break;
					case "TextTechnical":
						ComboBoxActivation.Select();
						break;

					case "ComboBoxActivation":
						ComboBoxIndication.Select();
						break;
					case "ComboBoxIndication":
						ComboBoxAlertness.Select();
						break;
					case "ComboBoxAlertness":
						TextHistory.Select();
						break;
					case "TextHistory":
						// The caret goes to the end with nothing selected before focus moves on.
						TextHistory.SelectionStart = TextHistory.Text.Length;
						TextHistory.SelectionLength = 0;
						TextMedication.Select();
						break;
					case "TextMedication":
						TextMedication.SelectionStart = TextMedication.Text.Length;
						TextMedication.SelectionLength = 0;
						if(this.m_ParentDoc != null)
							m_ParentDoc.LeaveIDControl();
						break;
					default:
						// Enter on any control not listed is left unhandled, so it reaches that
						// control.
						bHandled = false;
						break;
				}// switch
				e.Handled = bHandled;
			} //if(e.KeyCode == Keys.Enter /* 13 */ && e.Modifiers == Keys.None)
		}
		// Called from parent document to pass the pointer of itself to user control
		public void Initialize(IControlID pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}
		// Resets all values to defaults
		public void ResetControlsToDefaults()
		{
			TextEEG.Text			= "";
			// Each assignment below raises the same change handlers as user edits, so an
			// initialized parent is notified field by field. TextEEG is wired to Leave instead, so
			// clearing it sends no notification.
			DateTimeEEG.Value		= System.DateTime.Now;
			TextFirstName.Text		= "";
			TextLastName.Text		= "";
			DateTimeDOB.Value		= System.DateTime.Now;
			// The sex box is a drop-down list, so this text selects the matching item.
			ComboBoxSex.Text		= "Unknown";
			TextLocation.Text		= "not specified";	
			TextReferMD.DBCombo.Text = "not specified";	
			TextID.Text				= "user defined";
			TextMedRecord.Text		= "not specified";	
			TextAccount.Text		= "not specified";	
			TextSedation.Text		= "not specified";	
			TextTechnical.Text		= "no problem noted";	
			ComboBoxActivation.Text = "not specified";
			ComboBoxIndication.Text = "not specified";
			ComboBoxAlertness.Text	= "not specified";
			TextHistory.Text		= "not specified";	
			TextMedication.Text		= "not specified";
		}

		private void TextBox_Leave(object sender, System.EventArgs e)
		{
			if(this.m_ParentDoc != null)
			{
				TextBox tbxEdit = sender as TextBox;
				//See if name already exists in database
				string clause = m_ParentDoc.EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + tbxEdit.Text.Replace("'", "''") + "'";
				// Only the EEG name box is checked, and only when it is non-empty and differs from
				// the document's current EEG name. All other boxes take the else branch.
				if( tbxEdit.Name == "TextEEG" && 
					tbxEdit.Text != "" && 
					tbxEdit.Text != m_ParentDoc.EEGName &&
					DatabaseUtil.RecordExists(this.m_ParentDoc.EegReportControl.EegReporter.Database, c_tblArchive, clause)	
					)
				{
					DialogResult result = MessageBox.Show("Report for exam with EEG name '" 
						+ tbxEdit.Text 
						+ "' already exists in the database.\nDo you want to replace it with new one?\n\nClick 'Yes' to replace existing EEG Report, 'No' to correct new EEG name.", 
						"New EEG report create", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Warning);
					if(result == DialogResult.Yes)
					{
						// On Yes, the archived row matching the clause is deleted before the
						// parent is notified. On No, focus returns to the EEG name for correction.
						EnableButtonMakeName( ControlID.EnableButtonMakeNameEnum.Auto);
						//Delete old record from archived reports
						DatabaseUtil.DeleteFromTable(this.m_ParentDoc.EegReportControl.EegReporter.Database, c_tblArchive, clause);
						//Set values to controls
						m_ParentDoc.CompareIDControl(tbxEdit.Name);
					}
					else
						this.TextEEG.Select();
				}
				else
				{
					EnableButtonMakeName( ControlID.EnableButtonMakeNameEnum.Auto);
					// The parent is notified here only when it is also an IDocID.
					if(m_ParentDoc is IDocID)
						m_ParentDoc.CompareIDControl(tbxEdit.Name);
				}
			}
		}
		/// <summary>
		/// Wired to the sex box's committed selection and to the three database combos' text
		/// changes. Unlike the text and date handlers, it does not touch the Make button.
		/// </summary>
		private void ComboBox_Leave(object sender, System.EventArgs e)
		{
			if(this.m_ParentDoc != null)
			{
				ComboBox cbxEdit = sender as ComboBox;
				if(m_ParentDoc is IDocID)
					m_ParentDoc.CompareIDControl(cbxEdit.Name);
			}
		}
		private void DateTime_Leave(object sender, System.EventArgs e)
		{
			if(this.m_ParentDoc != null)
			{
				// An EEG date change alters the name the Make button would generate, so the button
				// state is recomputed first.
				EnableButtonMakeName( ControlID.EnableButtonMakeNameEnum.Auto);
				if(m_ParentDoc is IDocID)
				{
					DateTimePicker dtpEdit = sender as DateTimePicker;
					m_ParentDoc.CompareIDControl(dtpEdit.Name);
				}
			}
		}
		/// <summary>
		/// Fires on a committed selection in the referring-physician combo.
		/// </summary>
		private void ControlCombo_Leave(object sender, System.EventArgs e)
		{
			if(this.m_ParentDoc != null)
			{
				ControlCombo	comboEdit = sender as ControlCombo;
				if(m_ParentDoc is IDocID)
					m_ParentDoc.CompareIDControl( comboEdit.Name);
			}
		}
		private void ButtonMakeName_Click(object sender, System.EventArgs e)
		{
			if(this.m_ParentDoc != null)
			{
				// An empty result is treated as missing patient name, and the user is told to
				// enter it.
				string eegEditorName = EEGControlsUtils.CreateNewEEGName(this.TextLastName.Text, this.TextFirstName.Text, this.DateTimeEEG.Value);
				if(eegEditorName != "")
				{
					// Fill control with value because change event is ignored in this case
					this.TextEEG.TextChanged += new EventHandler(TextBox_Leave);
					this.TextEEG.Text = eegEditorName;
					this.TextEEG.TextChanged -= new EventHandler(TextBox_Leave);
					// TextBox_Leave set the button to Auto, which would disable it now that the
					// EEG name matches the generated one. It is re-enabled explicitly here.
					EnableButtonMakeName( ControlID.EnableButtonMakeNameEnum.Enable);
				}
				else
					System.Windows.Forms.MessageBox.Show("You must enter patient name first, then press this button", 
						"Make EEG name");
			}
		}

		public void EnableButtonMakeName( ControlID.EnableButtonMakeNameEnum enableButton)
		{
			string sEEGName;
			switch(enableButton)
			{
				case ControlID.EnableButtonMakeNameEnum.Auto:
					// With both names empty, no name can be generated, so the button is disabled.
					if(TextLastName.Text == "" && TextFirstName.Text == "")
					{
						ButtonMakeName.Enabled = false;
						return;
					}
					// Enable 'Make' button if EEG name already entered,
					// but doesn't correspond to patient name 
					sEEGName = EEGControlsUtils.CreateNewEEGName(this.TextLastName.Text, this.TextFirstName.Text, this.DateTimeEEG.Value);
					// For example, if TextEEG already equals the name generated from the current
					// names and EEG date, the button is disabled; any difference enables it.
					this.ButtonMakeName.Enabled = TextEEG.Text != sEEGName;
					break;

				case ControlID.EnableButtonMakeNameEnum.Disable:
					ButtonMakeName.Enabled = false;
					break;
				case ControlID.EnableButtonMakeNameEnum.Enable:	
					ButtonMakeName.Enabled = true;
					break;
			}
		}

		private void TextReferMD_MinusButtonClicked(object sender, System.EventArgs e)
		{
			// Opens the physician dialog modally. Only an OK result changes anything.
			FormSelectRefMD form = new FormSelectRefMD(m_ParentDoc.EegReportControl, 3);
			DialogResult result = form.ShowDialog();
			if(result == DialogResult.OK)
			{
				EegReportControl reportControl = m_ParentDoc.EegReportControl;
				// The dialog's list replaces the report's list, and the combo is reloaded from it.
				reportControl.ReportReferringPhysicians = form.PhysycianList;
				TextReferMD.LoadItems(reportControl.ReportReferringPhysicians);
				int sel = form.PhysicianSelectedIndex;
				// With no selection reported, the first physician is chosen.
				if(sel == -1) sel = 0;
				TextReferMD.DBCombo.SelectedIndex = sel;
				// Refreshes only the referring-physician part of the report document.
				reportControl.EegReport.FillReportDocument(TFillMode.ReferringPhysicians, TRegenerateEegReport.No);
			}
		}

		private void buttonExpand_Click(object sender, System.EventArgs e)
		{
			if(ExpandClicked != null)
				ExpandClicked(sender, e);
		}

		public bool ValidateValues()
		{
			// Empty text and the reset default "not specified" are not added as physicians.
			if(TextReferMD.DBCombo.Text == "" ||	TextReferMD.DBCombo.Text == "not specified")	
				return true;
			string newPhys = TextReferMD.DBCombo.Text;
			EegReportControl reportControl = m_ParentDoc.EegReportControl;
			// Passes the typed text by reference to add it to the report's physician list. Every
			// path returns true.
			EEGServices.EEGServicesUtil.AddReferMDToReportPhysicians(ref newPhys, reportControl, TextReferMD);

			return true;
		}

		private void TextReferMD_ComboFocusLeave(object sender, System.EventArgs e)
		{
			// Leaving the referring-physician box runs the same add step as ValidateValues.
			ValidateValues();
		}
	}// class ControlID
}
