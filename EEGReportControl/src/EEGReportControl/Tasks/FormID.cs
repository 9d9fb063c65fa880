/*
 * The identification page of an EEG report editor. It is a user control whose text boxes, combos
 * and date pickers hold patient and exam data, and whose change events pass each edited control
 * back to the owning EditorID through AddParamsFromFormIfDifferent. The constructor needs an
 * EditorID whose report, reporter and Params are already set, because it builds the readers copy
 * and links three parameter combos to named params. OnShow sets up the page: it enables or
 * disables the age box, fills the source banner and readers text, and clears the combo text
 * selection. The EEG name box must pass the report's name check before focus can leave it, and
 * pressing Enter on the last control ends with LastControlLeave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EegControls;
using EegControls.enumType;
using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// EEG report page for identification.
	/// </summary>
	public class FormID : System.Windows.Forms.UserControl, IEditorsForm, IValidatable
	{
		/// <summary>
		/// The editor this page reads from and writes to. Most change handlers return early when it
		/// is null.
		/// </summary>
		private EditorID m_EditorID;
        /// <summary>
        /// Working copy of readers and institution. The constructor creates it from the reporter,
        /// UpdateReportReaders overwrites it through CopyTo, and it is handed to the readers
        /// dialog.
        /// </summary>
        private CReadersAndInstitution m_FormReadersAndInstitution;

        public CReadersAndInstitution FormReadersAndInstitution
        {
            get { return m_FormReadersAndInstitution; }
        }

		public TextBox TextMedication;
		public TextBox TextHistory;
		internal System.Windows.Forms.Label Label16;
		internal System.Windows.Forms.Label Label15;
		internal System.Windows.Forms.Label Label13;
		internal System.Windows.Forms.Label Label14;
		internal System.Windows.Forms.Label Label11;
		public TextBox TextTechnical;
		internal System.Windows.Forms.Label Label12;
		public TextBox TextSedation;
		internal System.Windows.Forms.Label Label9;
		public TextBox TextAccount;
		internal System.Windows.Forms.Label Label10;
		public TextBox TextMedRecord;
		internal System.Windows.Forms.Label Label2;
		public TextBox TextID;
		internal System.Windows.Forms.Label Label8;
		internal System.Windows.Forms.Label Label6;
		public TextBox TextLocation;
		internal System.Windows.Forms.Label Label7;
		public ComboBox ComboBoxSex;
		internal System.Windows.Forms.Label Label5;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.Label Label3;
		public TextBox TextLastName;
		public TextBox TextFirstName;
		internal System.Windows.Forms.Label LabelLName;
		internal System.Windows.Forms.Label LabelFName;
		internal System.Windows.Forms.Label LabelEEG;
		public System.Windows.Forms.DateTimePicker DateTimeEEG;
		internal System.Windows.Forms.Label LabelEEGDate;
		public System.Windows.Forms.TextBox TextEEG;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private CustomButton buttonReportReaders;
		private System.Windows.Forms.ToolTip toolTip;
		private CustomButton buttonMakeEegName;
		private CustomButton buttonExpandHistory;
		/// <summary>
		/// Report readers and institution will be shown here
		/// </summary>
		public TextBox TextReadersAndInstitution;
		private Label label1;
		/// <summary>
		/// Despite its name this is a plain TextBox, not a picker. EnableAge parses its text and
		/// resets it to EditorIDParams.DefaultDOB when parsing fails.
		/// </summary>
		public TextBox DateTimeDOB;
		public ImageList imageList1;
		private Panel PanelIdent;
		private Label LabelIdent;
		private Label LabelSource;
		public System.Windows.Forms.TextBox TextAge;
        /// <summary>
        /// This control and the three param combos below raise ComboBoxValueChanged, which is wired
        /// to ComboBox_ValueChanged so that each value change is saved.
        /// </summary>
        public ControlRefMD ControlRefMD;
        public ControlTaskParamCombo ControlActivation;
        public ControlTaskParamCombo ControlIndication;
        public ControlTaskParamCombo ControlAlertness;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first, because the buttons and combos set below only exist
        /// after it. Passing a null editorID throws when EegReport is read.
        /// </summary>
        public FormID(EditorID editorID)
		{
			InitializeComponent();
			buttonReportReaders.BtnStyle = BtnStyle.Style2003;
			buttonMakeEegName.BtnStyle = BtnStyle.Style2003;
			buttonExpandHistory.BtnStyle = BtnStyle.Style2003;
            m_EditorID = editorID;
            m_FormReadersAndInstitution = new CReadersAndInstitution(m_EditorID.EegReport.EegReporter);
            // Each combo is tied to the param of the same name in editorID.Params, along with
            // fixed form, control, section and key strings.
            ControlActivation.TPComboBox.LinkToEditorForm(m_EditorID, editorID.Params.GetParam("Activation"),
                "frmID", "cboIDActivation", "Patient", "Activation", "");
            ControlIndication.TPComboBox.LinkToEditorForm(m_EditorID, editorID.Params.GetParam("Indication"),
                "frmID", "cboIDIndication", "Patient", "Indication", "");
            ControlAlertness.TPComboBox.LinkToEditorForm(m_EditorID, editorID.Params.GetParam("Alertness"),
                "frmID", "cboIDAlertness", "Patient", "Alertness", "");
		}

		/// <summary>
		/// components owns the tooltip and the image list, so disposing it releases both.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code

		/// <summary>
		/// Besides the layout, this wires the edit events. Most text boxes send TextChanged to
		/// TextBox_Leave, so params are updated on every keystroke and not just on leave.
		/// ComboBoxSex commits go to ComboBox_Leave. The EEG date picker's ValueChanged and the DOB
		/// box's Leave both go to DateTime_Leave. Every input's KeyDown goes to KeyDownImpl, and
		/// the TabIndex values set the order that Enter follows.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormID));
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
			this.Label3 = new System.Windows.Forms.Label();
			this.TextLastName = new System.Windows.Forms.TextBox();
			this.LabelLName = new System.Windows.Forms.Label();
			this.TextFirstName = new System.Windows.Forms.TextBox();
			this.LabelFName = new System.Windows.Forms.Label();
			this.LabelEEG = new System.Windows.Forms.Label();
			this.DateTimeEEG = new System.Windows.Forms.DateTimePicker();
			this.LabelEEGDate = new System.Windows.Forms.Label();
			this.TextEEG = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.buttonReportReaders = new EegControls.CustomButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonMakeEegName = new EegControls.CustomButton();
			this.buttonExpandHistory = new EegControls.CustomButton();
			this.TextReadersAndInstitution = new System.Windows.Forms.TextBox();
			this.DateTimeDOB = new System.Windows.Forms.TextBox();
			this.TextAge = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.PanelIdent = new System.Windows.Forms.Panel();
			this.LabelSource = new System.Windows.Forms.Label();
			this.LabelIdent = new System.Windows.Forms.Label();
			this.ControlRefMD = new ControlRefMD();
			this.ControlActivation = new ControlTaskParamCombo();
			this.ControlIndication = new ControlTaskParamCombo();
			this.ControlAlertness = new ControlTaskParamCombo();
			this.PanelIdent.SuspendLayout();
			this.SuspendLayout();
			// 
			// TextMedication
			// 
			this.TextMedication.AutoSize = false;
			this.TextMedication.Location = new System.Drawing.Point(96, 368);
			this.TextMedication.Multiline = true;
			this.TextMedication.Name = "TextMedication";
			this.TextMedication.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextMedication.Size = new System.Drawing.Size(360, 56);
			this.TextMedication.TabIndex = 20;
			this.TextMedication.Text = "";
			this.toolTip.SetToolTip(this.TextMedication, "Enter medications here");
			this.TextMedication.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextMedication.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// TextHistory
			// 
			this.TextHistory.AllowDrop = true;
			this.TextHistory.AutoSize = false;
			this.TextHistory.Location = new System.Drawing.Point(96, 296);
			this.TextHistory.Multiline = true;
			this.TextHistory.Name = "TextHistory";
			this.TextHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextHistory.Size = new System.Drawing.Size(360, 64);
			this.TextHistory.TabIndex = 19;
			this.TextHistory.Text = "";
			this.toolTip.SetToolTip(this.TextHistory, "Enter case history here");
			this.TextHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextHistory.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label16
			// 
			this.Label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label16.Location = new System.Drawing.Point(-8, 368);
			this.Label16.Name = "Label16";
			this.Label16.Size = new System.Drawing.Size(96, 20);
			this.Label16.TabIndex = 40;
			this.Label16.Text = "Medications:";
			this.Label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label15
			// 
			this.Label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label15.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label15.Location = new System.Drawing.Point(8, 296);
			this.Label15.Name = "Label15";
			this.Label15.Size = new System.Drawing.Size(80, 20);
			this.Label15.TabIndex = 39;
			this.Label15.Text = "History:";
			this.Label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label13
			// 
			this.Label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label13.Location = new System.Drawing.Point(240, 264);
			this.Label13.Name = "Label13";
			this.Label13.Size = new System.Drawing.Size(72, 20);
			this.Label13.TabIndex = 38;
			this.Label13.Text = "Alertness:";
			this.Label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label14
			// 
			this.Label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label14.Location = new System.Drawing.Point(8, 264);
			this.Label14.Name = "Label14";
			this.Label14.Size = new System.Drawing.Size(80, 20);
			this.Label14.TabIndex = 37;
			this.Label14.Text = "Indication:";
			this.Label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label11
			// 
			this.Label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label11.Location = new System.Drawing.Point(240, 232);
			this.Label11.Name = "Label11";
			this.Label11.Size = new System.Drawing.Size(72, 20);
			this.Label11.TabIndex = 36;
			this.Label11.Text = "Activation:";
			this.Label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextTechnical
			// 
			this.TextTechnical.Location = new System.Drawing.Point(96, 232);
			this.TextTechnical.Name = "TextTechnical";
			this.TextTechnical.Size = new System.Drawing.Size(136, 20);
			this.TextTechnical.TabIndex = 14;
			this.TextTechnical.Text = "";
			this.toolTip.SetToolTip(this.TextTechnical, "Enter technical notes here");
			this.TextTechnical.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextTechnical.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label12
			// 
			this.Label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label12.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label12.Location = new System.Drawing.Point(8, 232);
			this.Label12.Name = "Label12";
			this.Label12.Size = new System.Drawing.Size(80, 20);
			this.Label12.TabIndex = 35;
			this.Label12.Text = "Technical:";
			this.Label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextSedation
			// 
			this.TextSedation.Location = new System.Drawing.Point(320, 200);
			this.TextSedation.Name = "TextSedation";
			this.TextSedation.Size = new System.Drawing.Size(136, 20);
			this.TextSedation.TabIndex = 13;
			this.TextSedation.Text = "";
			this.toolTip.SetToolTip(this.TextSedation, "Enter sedation here");
			this.TextSedation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextSedation.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label9
			// 
			this.Label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label9.Location = new System.Drawing.Point(240, 200);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(72, 20);
			this.Label9.TabIndex = 34;
			this.Label9.Text = "Sedation:";
			this.Label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextAccount
			// 
			this.TextAccount.Location = new System.Drawing.Point(96, 200);
			this.TextAccount.Name = "TextAccount";
			this.TextAccount.Size = new System.Drawing.Size(136, 20);
			this.TextAccount.TabIndex = 12;
			this.TextAccount.Text = "";
			this.toolTip.SetToolTip(this.TextAccount, "Enter account number here");
			this.TextAccount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextAccount.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label10
			// 
			this.Label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label10.Location = new System.Drawing.Point(8, 200);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(80, 20);
			this.Label10.TabIndex = 33;
			this.Label10.Text = "Account:";
			this.Label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextMedRecord
			// 
			this.TextMedRecord.Location = new System.Drawing.Point(320, 168);
			this.TextMedRecord.Name = "TextMedRecord";
			this.TextMedRecord.Size = new System.Drawing.Size(136, 20);
			this.TextMedRecord.TabIndex = 11;
			this.TextMedRecord.Text = "";
			this.toolTip.SetToolTip(this.TextMedRecord, "Enter medical record number here");
			this.TextMedRecord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextMedRecord.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label2
			// 
			this.Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label2.Location = new System.Drawing.Point(240, 168);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(72, 20);
			this.Label2.TabIndex = 32;
			this.Label2.Text = "Med Record:";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextID
			// 
			this.TextID.Location = new System.Drawing.Point(96, 168);
			this.TextID.Name = "TextID";
			this.TextID.Size = new System.Drawing.Size(136, 20);
			this.TextID.TabIndex = 10;
			this.TextID.Text = "";
			this.toolTip.SetToolTip(this.TextID, "Enter protocol here");
			this.TextID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextID.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label8
			// 
			this.Label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label8.Location = new System.Drawing.Point(8, 168);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(80, 20);
			this.Label8.TabIndex = 31;
			this.Label8.Text = "Protocol:";
			this.Label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label6
			// 
			this.Label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label6.Location = new System.Drawing.Point(240, 136);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(72, 20);
			this.Label6.TabIndex = 30;
			this.Label6.Text = "Refer MD:";
			this.Label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextLocation
			// 
			this.TextLocation.Location = new System.Drawing.Point(96, 136);
			this.TextLocation.Name = "TextLocation";
			this.TextLocation.Size = new System.Drawing.Size(136, 20);
			this.TextLocation.TabIndex = 8;
			this.TextLocation.Text = "";
			this.toolTip.SetToolTip(this.TextLocation, "Enter EEG exam location here");
			this.TextLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextLocation.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// Label7
			// 
			this.Label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label7.Location = new System.Drawing.Point(8, 136);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(80, 20);
			this.Label7.TabIndex = 29;
			this.Label7.Text = "Location:";
			this.Label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ComboBoxSex
			// 
			this.ComboBoxSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxSex.ItemHeight = 13;
			this.ComboBoxSex.Items.AddRange(new object[] {
															 "Male",
															 "Female",
															 "Unknown"});
			this.ComboBoxSex.Location = new System.Drawing.Point(320, 104);
			this.ComboBoxSex.Name = "ComboBoxSex";
			this.ComboBoxSex.Size = new System.Drawing.Size(136, 21);
			this.ComboBoxSex.TabIndex = 7;
			this.toolTip.SetToolTip(this.ComboBoxSex, "Choose patient sex");
			this.ComboBoxSex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.ComboBoxSex.SelectionChangeCommitted += new System.EventHandler(this.ComboBox_Leave);
			// 
			// Label5
			// 
			this.Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label5.Location = new System.Drawing.Point(280, 104);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(32, 20);
			this.Label5.TabIndex = 28;
			this.Label5.Text = "Sex:";
			this.Label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label4
			// 
			this.Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label4.Location = new System.Drawing.Point(192, 106);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(32, 16);
			this.Label4.TabIndex = 42;
			this.Label4.Text = "Age:";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Label3
			// 
			this.Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label3.Location = new System.Drawing.Point(8, 106);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(80, 16);
			this.Label3.TabIndex = 27;
			this.Label3.Text = "DOB:";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextLastName
			// 
			this.TextLastName.Location = new System.Drawing.Point(320, 72);
			this.TextLastName.Name = "TextLastName";
			this.TextLastName.Size = new System.Drawing.Size(136, 20);
			this.TextLastName.TabIndex = 4;
			this.TextLastName.Text = "";
			this.TextLastName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextLastName.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// LabelLName
			// 
			this.LabelLName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.LabelLName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelLName.Location = new System.Drawing.Point(240, 72);
			this.LabelLName.Name = "LabelLName";
			this.LabelLName.Size = new System.Drawing.Size(72, 20);
			this.LabelLName.TabIndex = 26;
			this.LabelLName.Text = "Last:";
			this.LabelLName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextFirstName
			// 
			this.TextFirstName.Location = new System.Drawing.Point(96, 72);
			this.TextFirstName.Name = "TextFirstName";
			this.TextFirstName.Size = new System.Drawing.Size(136, 20);
			this.TextFirstName.TabIndex = 3;
			this.TextFirstName.Text = "";
			this.TextFirstName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextFirstName.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// LabelFName
			// 
			this.LabelFName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.LabelFName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelFName.Location = new System.Drawing.Point(8, 72);
			this.LabelFName.Name = "LabelFName";
			this.LabelFName.Size = new System.Drawing.Size(80, 20);
			this.LabelFName.TabIndex = 25;
			this.LabelFName.Text = "First:";
			this.LabelFName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LabelEEG
			// 
			this.LabelEEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.LabelEEG.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelEEG.Location = new System.Drawing.Point(8, 40);
			this.LabelEEG.Name = "LabelEEG";
			this.LabelEEG.Size = new System.Drawing.Size(80, 20);
			this.LabelEEG.TabIndex = 23;
			this.LabelEEG.Text = "EEG:";
			this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DateTimeEEG
			// 
			this.DateTimeEEG.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.DateTimeEEG.Location = new System.Drawing.Point(368, 40);
			this.DateTimeEEG.Name = "DateTimeEEG";
			this.DateTimeEEG.Size = new System.Drawing.Size(88, 20);
			this.DateTimeEEG.TabIndex = 2;
			this.toolTip.SetToolTip(this.DateTimeEEG, "EEG exam date");
			this.DateTimeEEG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.DateTimeEEG.ValueChanged += new System.EventHandler(this.DateTime_Leave);
			// 
			// LabelEEGDate
			// 
			this.LabelEEGDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.LabelEEGDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelEEGDate.Location = new System.Drawing.Point(320, 40);
			this.LabelEEGDate.Name = "LabelEEGDate";
			this.LabelEEGDate.Size = new System.Drawing.Size(40, 20);
			this.LabelEEGDate.TabIndex = 24;
			this.LabelEEGDate.Text = "Date:";
			this.LabelEEGDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TextEEG
			// 
			this.TextEEG.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.TextEEG.Location = new System.Drawing.Point(96, 40);
			this.TextEEG.Name = "TextEEG";
			this.TextEEG.Size = new System.Drawing.Size(168, 20);
			this.TextEEG.TabIndex = 0;
			this.TextEEG.Text = "";
			this.toolTip.SetToolTip(this.TextEEG, "Hit \"Make\" to auto generate EEG name");
			this.TextEEG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextEEG.Validating += new System.ComponentModel.CancelEventHandler(this.TextEEG_Validating);
			this.TextEEG.Validated += new System.EventHandler(this.TextEEG_Validated);
			this.TextEEG.TextChanged += new System.EventHandler(this.TextEEG_TextChanged);
			this.TextEEG.Leave += new System.EventHandler(this.TextEEG_Leave);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// buttonReportReaders
			// 
			this.buttonReportReaders.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonReportReaders.BtnShape = EegControls.enumType.BtnShape.Standard;
			this.buttonReportReaders.BtnStyle = EegControls.enumType.BtnStyle.Style2003;
			this.buttonReportReaders.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.buttonReportReaders.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.buttonReportReaders.Location = new System.Drawing.Point(24, 451);
			this.buttonReportReaders.Name = "buttonReportReaders";
			this.buttonReportReaders.Size = new System.Drawing.Size(64, 22);
			this.buttonReportReaders.TabIndex = 21;
			this.buttonReportReaders.Text = "Change";
			this.toolTip.SetToolTip(this.buttonReportReaders, "Change Report Readers and Institution");
			this.buttonReportReaders.Click += new System.EventHandler(this.buttonReportReaders_Click);
			// 
			// buttonMakeEegName
			// 
			this.buttonMakeEegName.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonMakeEegName.BtnShape = EegControls.enumType.BtnShape.Standard;
			this.buttonMakeEegName.BtnStyle = EegControls.enumType.BtnStyle.Style2003;
			this.buttonMakeEegName.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.buttonMakeEegName.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.buttonMakeEegName.Location = new System.Drawing.Point(265, 39);
			this.buttonMakeEegName.Name = "buttonMakeEegName";
			this.buttonMakeEegName.Size = new System.Drawing.Size(40, 22);
			this.buttonMakeEegName.TabIndex = 1;
			this.buttonMakeEegName.Text = "Make";
			this.toolTip.SetToolTip(this.buttonMakeEegName, "Make EEG name from patient name");
			this.buttonMakeEegName.Click += new System.EventHandler(this.ButtonMakeName_Click);
			// 
			// buttonExpandHistory
			// 
			this.buttonExpandHistory.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.buttonExpandHistory.BtnShape = EegControls.enumType.BtnShape.Standard;
			this.buttonExpandHistory.BtnStyle = EegControls.enumType.BtnStyle.Style2003;
			this.buttonExpandHistory.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.buttonExpandHistory.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.buttonExpandHistory.Location = new System.Drawing.Point(24, 320);
			this.buttonExpandHistory.Name = "buttonExpandHistory";
			this.buttonExpandHistory.Size = new System.Drawing.Size(64, 22);
			this.buttonExpandHistory.TabIndex = 18;
			this.buttonExpandHistory.Text = "Expand";
			this.toolTip.SetToolTip(this.buttonExpandHistory, "Expand history abbreviations ");
			this.buttonExpandHistory.Click += new System.EventHandler(this.buttonExpand_Click);
			// 
			// TextReadersAndInstitution
			// 
			this.TextReadersAndInstitution.BackColor = System.Drawing.SystemColors.Window;
			this.TextReadersAndInstitution.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.TextReadersAndInstitution.Location = new System.Drawing.Point(96, 432);
			this.TextReadersAndInstitution.Multiline = true;
			this.TextReadersAndInstitution.Name = "TextReadersAndInstitution";
			this.TextReadersAndInstitution.ReadOnly = true;
			this.TextReadersAndInstitution.Size = new System.Drawing.Size(360, 48);
			this.TextReadersAndInstitution.TabIndex = 22;
			this.TextReadersAndInstitution.TabStop = false;
			this.TextReadersAndInstitution.Text = "First reader:\r\nSecond reader:\r\nInstitution:";
			this.toolTip.SetToolTip(this.TextReadersAndInstitution, "Hit \"Change\" button to change report readers and institution");
			this.TextReadersAndInstitution.WordWrap = false;
			// 
			// DateTimeDOB
			// 
			this.DateTimeDOB.Location = new System.Drawing.Point(96, 104);
			this.DateTimeDOB.Name = "DateTimeDOB";
			this.DateTimeDOB.Size = new System.Drawing.Size(88, 20);
			this.DateTimeDOB.TabIndex = 5;
			this.DateTimeDOB.Text = "";
			this.toolTip.SetToolTip(this.DateTimeDOB, "Enter patient DOB here");
			this.DateTimeDOB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.DateTimeDOB.Leave += new System.EventHandler(this.DateTime_Leave);
			// 
			// TextAge
			// 
			this.TextAge.Location = new System.Drawing.Point(224, 104);
			this.TextAge.Name = "TextAge";
			this.TextAge.Size = new System.Drawing.Size(48, 20);
			this.TextAge.TabIndex = 6;
			this.TextAge.Text = "";
			this.toolTip.SetToolTip(this.TextAge, "Enter patient age here");
			this.TextAge.WordWrap = false;
			this.TextAge.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.TextAge.TextChanged += new System.EventHandler(this.TextBox_Leave);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 432);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 20);
			this.label1.TabIndex = 41;
			this.label1.Text = "Report readers:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// PanelIdent
			// 
			this.PanelIdent.BackColor = System.Drawing.Color.Lime;
			this.PanelIdent.Controls.Add(this.LabelSource);
			this.PanelIdent.Controls.Add(this.LabelIdent);
			this.PanelIdent.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelIdent.Location = new System.Drawing.Point(0, 0);
			this.PanelIdent.Name = "PanelIdent";
			this.PanelIdent.Size = new System.Drawing.Size(469, 24);
			this.PanelIdent.TabIndex = 47;
			// 
			// LabelSource
			// 
			this.LabelSource.BackColor = System.Drawing.Color.Lime;
			this.LabelSource.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelSource.Dock = System.Windows.Forms.DockStyle.Right;
			this.LabelSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold) 
				| System.Drawing.FontStyle.Underline), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelSource.Location = new System.Drawing.Point(325, 0);
			this.LabelSource.Name = "LabelSource";
			this.LabelSource.Size = new System.Drawing.Size(144, 24);
			this.LabelSource.TabIndex = 49;
			this.LabelSource.Text = "from EEG application";
			this.LabelSource.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// LabelIdent
			// 
			this.LabelIdent.BackColor = System.Drawing.Color.Lime;
			this.LabelIdent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelIdent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LabelIdent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline) 
				| System.Drawing.FontStyle.Italic));
			this.LabelIdent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelIdent.Location = new System.Drawing.Point(0, 0);
			this.LabelIdent.Name = "LabelIdent";
			this.LabelIdent.Size = new System.Drawing.Size(469, 24);
			this.LabelIdent.TabIndex = 48;
			this.LabelIdent.Text = "Identification:";
			this.LabelIdent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ControlRefMD
			// 
			this.ControlRefMD.Location = new System.Drawing.Point(320, 136);
			this.ControlRefMD.Name = "ControlRefMD";
			this.ControlRefMD.Size = new System.Drawing.Size(136, 20);
			this.ControlRefMD.TabIndex = 9;
			this.ControlRefMD.ComboBoxValueChanged += new System.EventHandler(this.ComboBox_ValueChanged);
			// 
			// ControlActivation
			// 
			this.ControlActivation.Location = new System.Drawing.Point(320, 232);
			this.ControlActivation.Name = "ControlActivation";
			this.ControlActivation.Size = new System.Drawing.Size(136, 21);
			this.ControlActivation.TabIndex = 15;
			this.ControlActivation.ComboBoxValueChanged += new System.EventHandler(this.ComboBox_ValueChanged);
			// 
			// ControlIndication
			// 
			this.ControlIndication.Location = new System.Drawing.Point(96, 264);
			this.ControlIndication.Name = "ControlIndication";
			this.ControlIndication.Size = new System.Drawing.Size(136, 21);
			this.ControlIndication.TabIndex = 16;
			this.ControlIndication.ComboBoxValueChanged += new System.EventHandler(this.ComboBox_ValueChanged);
			// 
			// ControlAlertness
			// 
			this.ControlAlertness.Location = new System.Drawing.Point(320, 264);
			this.ControlAlertness.Name = "ControlAlertness";
			this.ControlAlertness.Size = new System.Drawing.Size(136, 21);
			this.ControlAlertness.TabIndex = 17;
			this.ControlAlertness.ComboBoxValueChanged += new System.EventHandler(this.ComboBox_ValueChanged);
			// 
			// FormID
			// 
			this.Controls.Add(this.ControlAlertness);
			this.Controls.Add(this.ControlIndication);
			this.Controls.Add(this.ControlActivation);
			this.Controls.Add(this.ControlRefMD);
			this.Controls.Add(this.TextAge);
			this.Controls.Add(this.PanelIdent);
			this.Controls.Add(this.DateTimeDOB);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.TextReadersAndInstitution);
			this.Controls.Add(this.buttonExpandHistory);
			this.Controls.Add(this.buttonMakeEegName);
			this.Controls.Add(this.buttonReportReaders);
			this.Controls.Add(this.TextEEG);
			this.Controls.Add(this.TextMedication);
			this.Controls.Add(this.TextHistory);
			this.Controls.Add(this.TextTechnical);
			this.Controls.Add(this.TextSedation);
			this.Controls.Add(this.TextAccount);
			this.Controls.Add(this.TextMedRecord);
			this.Controls.Add(this.TextID);
			this.Controls.Add(this.TextLocation);
			this.Controls.Add(this.TextLastName);
			this.Controls.Add(this.TextFirstName);
			this.Controls.Add(this.DateTimeEEG);
			this.Controls.Add(this.LabelEEGDate);
			this.Controls.Add(this.LabelEEG);
			this.Controls.Add(this.Label16);
			this.Controls.Add(this.Label15);
			this.Controls.Add(this.Label13);
			this.Controls.Add(this.Label14);
			this.Controls.Add(this.Label11);
			this.Controls.Add(this.Label12);
			this.Controls.Add(this.Label9);
			this.Controls.Add(this.Label10);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label8);
			this.Controls.Add(this.Label6);
			this.Controls.Add(this.Label7);
			this.Controls.Add(this.ComboBoxSex);
			this.Controls.Add(this.Label5);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.LabelLName);
			this.Controls.Add(this.LabelFName);
			this.Name = "FormID";
			this.Size = new System.Drawing.Size(469, 497);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.PanelIdent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        public bool OnShow()
        {
            EnableAge();
            ActiveControl = TextFirstName;
            // Any source other than the three listed cases falls to the default, which shows "from
            // Database".
            switch (m_EditorID.EegReport.EegReportSource)
            {
                case EegReportSourceType.New:
                    LabelIdent.Text = "Identification";
                    LabelSource.Text = "New";
                    break;
                case EegReportSourceType.Imported:
                    LabelIdent.Text = "Identification";
                    LabelSource.Text = "Imported";
                    break;
                case EegReportSourceType.FromClient:
                    LabelIdent.Text = "Identification";
                    LabelSource.Text = "from EEG aplication";
                    break;
                default:
                    LabelIdent.Text = "Identification";
                    LabelSource.Text = "from Database";
                    break;
            }

            UpdateReportReaders(m_EditorID.Params.ReadersAndInstitution);
            // Select(0, 0) puts the caret at the start with nothing selected, so the combo text is
            // not shown highlighted when the page opens.
            ControlRefMD.ComboBox.Select(0, 0);
            RemoveSelectionFromCombo();
            return true;
        }

        /// <summary>
        /// The page takes no action when notified of a control change.
        /// </summary>
        public void OnChangeControl(Control sender)
        {
        }

		/// <summary>
		/// Keystrokes come here.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			// Only a bare Enter is handled. Shift, Ctrl or Alt with Enter passes through
			// unchanged.
			if (e.KeyCode != System.Windows.Forms.Keys.Return)
				return;
			if (e.Modifiers != 0)
				return;
			// This moves forward through tab stops, including nested controls, without wrapping.
			// It returns false only when the active control is the last one, and only then is the
			// editor told that the last control was left.
			if (SelectNextControl(this.ActiveControl, true, true, true, false))
				return;
			if (m_EditorID != null)
			{
				m_EditorID.LastControlLeave();
			}
		}

		/// <summary>
		/// Despite the name, this runs on TextChanged.
		/// </summary>
		private void TextBox_Leave(object sender, System.EventArgs e)
		{
            if (m_EditorID == null)
                return;
			TextBox tb = sender as TextBox;
			// The EEG name is not saved here. It is saved only after it passes validation, in
			// TextEEG_Validated.
			if (tb.Name == "TextEEG")
                return;
			// A change to either name can change the generated EEG name, so the Make button state
			// is re-evaluated before saving.
			EnableButtonMakeName(EnableButtonMakeNameEnum.Auto);
            m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
		}

		private void ComboBox_Leave(object sender, System.EventArgs e)
		{
            if (m_EditorID == null)
                return;
            m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
		}

		/// <summary>
		/// Serves both the DOB text box (on Leave) and the EEG date picker (on ValueChanged). Both
		/// affect the age calculation, and the exam date is part of the generated name. Both
		/// branches save the sender.
		/// </summary>
		private void DateTime_Leave(object sender, System.EventArgs e)
		{
            if (m_EditorID == null)
                return;
			EnableButtonMakeName(EnableButtonMakeNameEnum.Auto);
			EnableAge();
			TextBox tb = sender as TextBox;
			if (tb != null)
			{
                m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
				return;
			}
			DateTimePicker dateTimePicker = sender as DateTimePicker;
			if (dateTimePicker != null)
			{
                m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
			}
		}

		/// <summary>
		/// The age box is editable only when age cannot be computed. Because &amp;&amp; binds
		/// tighter than ||, the test reads as: DOB missing, or EEG date missing with AgeTo set to
		/// EEG, or current date missing with AgeTo set to Now. For example, a DOB of "abc" makes
		/// Parse throw. The box is then reset to DefaultDOB, the local value stays MinValue, and
		/// age is enabled.
		/// </summary>
		private void EnableAge()
		{
			System.DateTime dateTimeDOBFld = System.DateTime.MinValue;
			System.DateTime dateTimeEEGFld = this.DateTimeEEG.Value;
			System.DateTime dateTimeNowFld = System.DateTime.Now;
			try
			{
				// DateTime.Parse uses the current culture's date format.
				dateTimeDOBFld = System.DateTime.Parse(this.DateTimeDOB.Text);
			}
			catch
			{
				this.DateTimeDOB.Text = EditorIDParams.DefaultDOB;
			}
			bool enable = false;
			if (dateTimeDOBFld == System.DateTime.MinValue ||
				dateTimeEEGFld == System.DateTime.MinValue &&
				this.m_EditorID.EegReportControl.EegReporter.Options.AgeTo == TAgeTo.EEG ||
				dateTimeNowFld == System.DateTime.MinValue &&
				this.m_EditorID.EegReportControl.EegReporter.Options.AgeTo == TAgeTo.Now)
			{
				enable = true;
			}
			this.TextAge.Enabled = enable;
		}

		private void ControlCombo_Leave(object sender, System.EventArgs e)
		{
            if (m_EditorID == null)
                return;
            m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
		}

		private void ButtonMakeName_Click(object sender, System.EventArgs e)
		{
			if (m_EditorID == null)
				return;
			// The name is built from last name, first name and exam date. An empty result is
			// treated as missing patient names.
			string nameFld = EEGReportControl.Controls.EEGControlsUtils.CreateNewEEGName(this.TextLastName.Text, this.TextFirstName.Text, this.DateTimeEEG.Value);
			if (nameFld != "")
			{
				// Setting the text fires TextEEG_TextChanged, which clears any earlier error icon
				// before the new name is checked.
				this.TextEEG.Text = nameFld;
				string s = "";
				// The report decides whether the name change is valid and fills s with a message.
				// On failure the generated name stays in the box and the error icon is shown only
				// when a message was given.
				if (!m_EditorID.EegReport.EegNameChangeValid(ref s))
				{
					if (s != "")
					{
						System.Windows.Forms.MessageBox.Show(this, s, "   ",
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Exclamation);
						this.errorProvider1.SetIconAlignment(this.TextEEG, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
						this.errorProvider1.SetError(this.TextEEG, s);
					}
					return;
				}
				EnableButtonMakeName(EnableButtonMakeNameEnum.Enable);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("You must enter patient name first, then press this button",
					"Make EEG name");
				return;
			}
		}

		/// <summary>
		/// Auto derives the Make button state from the current fields. Enable and Disable force it.
		/// </summary>
		public enum EnableButtonMakeNameEnum { Auto, Enable, Disable }

		public void EnableButtonMakeName(EnableButtonMakeNameEnum enableButton)
		{
			switch (enableButton)
			{
				case EnableButtonMakeNameEnum.Auto:
				{
					// With both names empty there is nothing to build from. Otherwise the button
					// is enabled only when the box differs from the name Make would produce. If
					// TextEEG already holds exactly that name, pressing Make would change nothing,
					// so the button is disabled.
					if (this.TextLastName.Text == "" && this.TextFirstName.Text == "")
						this.buttonMakeEegName.Enabled = false;
					else
					{
						string s = EEGReportControl.Controls.EEGControlsUtils.CreateNewEEGName(this.TextLastName.Text, this.TextFirstName.Text,
							this.DateTimeEEG.Value);
						this.buttonMakeEegName.Enabled = this.TextEEG.Text != s;
					}
					break;
				}
				case EnableButtonMakeNameEnum.Disable:
				{
					this.buttonMakeEegName.Enabled = false;
					break;
				}
				case EnableButtonMakeNameEnum.Enable:
				{
					this.buttonMakeEegName.Enabled = true;
					break;
				}
			}
		}

		private void buttonExpand_Click(object sender, System.EventArgs e)
		{
			// The editor expands the abbreviations in its own params. Copying the result into the
			// box fires TextChanged, so TextBox_Leave runs for the new text.
			this.m_EditorID.ExpandHistory(true);
			this.TextHistory.Text = this.m_EditorID.Params.History;
		}

		private void TextEEG_TextChanged(object sender, System.EventArgs e)
		{
			// Any edit to the name clears the error icon, including edits made by the Make button.
			this.errorProvider1.SetError(this.TextEEG, null);
		}

		private void ButtonMakeName_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ButtonMakeName_Click(sender, e);
		}

		/// <summary>
		/// Cancelling keeps focus in TextEEG until the report accepts the name. When the report
		/// returns no message, the check still fails and cancels, but nothing is shown.
		/// IValidatable.Validate also calls this with a null sender, which is not used here.
		/// </summary>
		private void TextEEG_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            string s = "";
            if (!m_EditorID.EegReport.EegNameChangeValid(ref s))
            {
                if (s != "")
                {
                    System.Windows.Forms.MessageBox.Show(
                        this, s,
                        "   ",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                    this.errorProvider1.SetIconAlignment(this.TextEEG, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
                    this.errorProvider1.SetError(this.TextEEG, s);
                }
                EnableButtonMakeName(EnableButtonMakeNameEnum.Auto);
                e.Cancel = true;
            }
		}

		/// <summary>
		/// Runs only after validation passed, so only an accepted EEG name reaches the editor's
		/// params.
		/// </summary>
		private void TextEEG_Validated(object sender, System.EventArgs e)
		{
			EnableButtonMakeName(EnableButtonMakeNameEnum.Auto);
            m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
		}

		private void TextEEG_Leave(object sender, System.EventArgs e)
		{
		}

		private void ButtonMakeName_MouseEnter(object sender, System.EventArgs e)
		{
			this.TextEEG.CausesValidation = false;
		}

		private void ButtonMakeName_MouseLeave(object sender, System.EventArgs e)
		{
			this.TextEEG.CausesValidation = true;
		}

		#region IValidatable Members

		/// <summary>
		/// Runs the same name check as leaving the box, including any message box. It returns false
		/// exactly when that check cancels.
		/// </summary>
		bool IValidatable.Validate()
		{
			System.ComponentModel.CancelEventArgs ee = new System.ComponentModel.CancelEventArgs();
			TextEEG_Validating(null, ee);
			if (ee.Cancel)
				return false;
			return true;
		}

		#endregion

        #region readers and institution
        /// <summary>
        /// The working copy is refreshed first, so that the readers dialog opens on the same values
        /// this text shows.
        /// </summary>
        public void UpdateReportReaders(CReadersAndInstitution readersAndInstitution)
        {
            readersAndInstitution.CopyTo(m_FormReadersAndInstitution);
            string institutionStrFld = "Institution:  ";
            if (readersAndInstitution.Institution != null && readersAndInstitution.Institution.Name != null && readersAndInstitution.Institution.Name != "")
            {
                institutionStrFld += readersAndInstitution.Institution.Name;
            }
            else
            {
                institutionStrFld += "(None)";
            }
            string firstReaderStrFld = "Reader 1:  ";
            // TrimStart with an empty char array trims leading whitespace. A name that is blank
            // after trimming, or a null reader, shows as "(None)".
            if (readersAndInstitution.FirstReader != null && readersAndInstitution.FirstReader.FullNameFLD.TrimStart(new char[0]) != "")
            {
                firstReaderStrFld += readersAndInstitution.FirstReader.FullNameFLD.TrimStart(new char[0]);
            }
            else
            {
                firstReaderStrFld += "(None)";
            }
            string secondReaderStrFld = "Reader 2:  ";
            if (readersAndInstitution.SecondReader != null && readersAndInstitution.SecondReader.FullNameFLD.TrimStart(new char[0]) != "")
            {
                secondReaderStrFld += readersAndInstitution.SecondReader.FullNameFLD.TrimStart(new char[0]);
            }
            else
            {
                secondReaderStrFld += "(None)";
            }
            // Readers come first and institution last. For example, with no institution set, the
            // third line reads "Institution:  (None)".
            this.TextReadersAndInstitution.Text = firstReaderStrFld + "\r\n" +
                secondReaderStrFld + "\r\n" +
                institutionStrFld;
        }

        private void buttonReportReaders_Click(object sender, System.EventArgs e)
        {
            // The dialog works on the page's working copy and runs modally.
            DialogReportReaders dialog = new DialogReportReaders(m_EditorID.EegReportControl,
                m_FormReadersAndInstitution);
            dialog.Initialize();
            dialog.ShowDialog();
            // The edit is saved only when the dialog closes with OK.
            if (dialog.DialogResult == DialogResult.OK)
            {
                m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
            }
        }
        #endregion

        private void ComboBox_ValueChanged(object sender, EventArgs e)
        {
            // The sender here is the composite control (ControlRefMD or a ControlTaskParamCombo),
            // not its inner combo box.
            m_EditorID.AddParamsFromFormIfDifferent((Control)sender);
        }

        /// <summary>
        /// Clears the text selection in the three param combos, as OnShow does for the referring MD
        /// combo.
        /// </summary>
        private void RemoveSelectionFromCombo()
        {
            ControlActivation.TPComboBox.Select(0, 0);
            ControlIndication.TPComboBox.Select(0, 0);
            ControlAlertness.TPComboBox.Select(0, 0);
        }
    }
}
