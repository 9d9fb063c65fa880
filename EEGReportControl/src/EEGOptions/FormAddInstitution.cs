/*
 * A Windows Forms dialog for editing the institution list held by the report control's reporter.
 * Each text box edit is copied into a matching m_ field, which compares the values against the
 * selected list item to enable or disable the Add and Update buttons and refreshes the status-bar
 * infoline. Selecting a list item loads its values into those fields and then into the text boxes;
 * if edits are pending, the user is first asked whether to save them. Add, Update and Remove act
 * on the reporter's InstitutionsArray and then rebuild the list box from it. A template file can
 * be read into bytes and previewed through the report's Word engine.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGDatabase;
using EEGControls;
using EEGServices;

namespace EEGOptions
{
	public class FormAddInstitution : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button m_ButtonRemove;
		private System.Windows.Forms.Button m_ButtonEdit;
		private System.Windows.Forms.Button m_ButtonAdd;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxReader;
		private System.Windows.Forms.TextBox m_TextBoxState;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox m_TextBoxCity;
		private System.Windows.Forms.TextBox m_TextBoxStreet;
		private System.Windows.Forms.TextBox m_TextBoxName;
		private System.Windows.Forms.Label labelDegrees;
		private System.Windows.Forms.Label labelLastName;
		private System.Windows.Forms.Label labelFirstName;
		private System.Windows.Forms.ListBox m_ListBoxExistingInstitutions;
		private System.Windows.Forms.TextBox m_TextBoxCountry;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox m_TextBoxPhones;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox m_TextBoxEmail;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.StatusBar m_StatusBarPreview;
		private System.Windows.Forms.StatusBarPanel m_StatusBarPanelInstitution;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button buttonSelect;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the bytes read by Browse; UpdateControls resets it to the same array as
		/// m_ReportTemplate, which is the value that is actually saved.
		/// </summary>
		private byte []reportTemplate = null;
		/// <summary>
		/// Table name used in the delete filter when an institution is removed.
		/// </summary>
		private string m_tblInstitutions			 = "tblInstitutions";

		/// <summary>
		/// The m_ string fields mirror the text boxes and are compared against the selected
		/// institution to decide whether edits are pending.
		/// </summary>
		private string m_Name						 = "";		
		private string m_Street						 = "";		
		private string m_City						 = "";		
		private string m_State						 = "";		
		private string m_Country					 = "";
		private string m_Phones						 = "";	
		private string m_Email						 = "";
		/// <summary>
		/// Compared by reference, so only assigning a different array counts as a template change,
		/// even if its bytes are identical.
		/// </summary>
		private byte[] m_ReportTemplate				 = null;

		private EEGControls.EegReportControl m_EegReportControl = null;
		/// <summary>
		/// 0 means the fields are unchanged, 1 means the name differs from the selected
		/// institution's trimmed name, and -1 means some other field differs;
		/// SetInstitutionInfoChanged sets it.
		/// </summary>
		private int m_InstitutionInfoChanged	     = 0;

		/// <summary>
		/// The control is stored before UpdateInstitutionsList runs because that method reads the
		/// reporter's array; selecting the first item there raises SelectedIndexChanged, which
		/// fills the fields and text boxes.
		/// </summary>
		public FormAddInstitution(EegReportControl eegReportControl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Created report control
			//
			m_EegReportControl = eegReportControl;
			//
			// Update contents of institutions list box
			UpdateInstitutionsList(null);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAddInstitution));
			this.label2 = new System.Windows.Forms.Label();
			this.m_ButtonRemove = new System.Windows.Forms.Button();
			this.m_ButtonEdit = new System.Windows.Forms.Button();
			this.m_ButtonAdd = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxReader = new System.Windows.Forms.GroupBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.m_TextBoxEmail = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.m_TextBoxPhones = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.m_TextBoxCountry = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.m_TextBoxState = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_TextBoxCity = new System.Windows.Forms.TextBox();
			this.m_TextBoxStreet = new System.Windows.Forms.TextBox();
			this.m_TextBoxName = new System.Windows.Forms.TextBox();
			this.labelDegrees = new System.Windows.Forms.Label();
			this.labelLastName = new System.Windows.Forms.Label();
			this.labelFirstName = new System.Windows.Forms.Label();
			this.m_ListBoxExistingInstitutions = new System.Windows.Forms.ListBox();
			this.m_StatusBarPreview = new System.Windows.Forms.StatusBar();
			this.m_StatusBarPanelInstitution = new System.Windows.Forms.StatusBarPanel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.groupBoxReader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelInstitution)).BeginInit();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(16, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(672, 56);
			this.label2.TabIndex = 22;
			this.label2.Text = "Enter institution information below and hit \'Add\' button to store it in the database or hit \'Update\' button to refresh existing institution information. " +
				"Also you can \'Remove\' existing institution from the database. Infoline at the bottom shows how institution will appear in the Report.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ButtonRemove
			// 
			this.m_ButtonRemove.Location = new System.Drawing.Point(368, 232);
			this.m_ButtonRemove.Name = "m_ButtonRemove";
			this.m_ButtonRemove.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonRemove.TabIndex = 21;
			this.m_ButtonRemove.Text = "Remove";
			this.m_ButtonRemove.Click += new System.EventHandler(this.m_ButtonRemove_Click);
			// 
			// m_ButtonEdit
			// 
			this.m_ButtonEdit.Location = new System.Drawing.Point(368, 192);
			this.m_ButtonEdit.Name = "m_ButtonEdit";
			this.m_ButtonEdit.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonEdit.TabIndex = 20;
			this.m_ButtonEdit.Text = "Update->";
			this.m_ButtonEdit.Click += new System.EventHandler(this.m_ButtonEdit_Click);
			// 
			// m_ButtonAdd
			// 
			this.m_ButtonAdd.Location = new System.Drawing.Point(368, 152);
			this.m_ButtonAdd.Name = "m_ButtonAdd";
			this.m_ButtonAdd.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonAdd.TabIndex = 19;
			this.m_ButtonAdd.Text = "Add ->";
			this.m_ButtonAdd.Click += new System.EventHandler(this.m_ButtonAdd_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(448, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 18;
			this.label1.Text = "Existing Institutions:";
			// 
			// groupBoxReader
			// 
			this.groupBoxReader.Controls.Add(this.buttonBrowse);
			this.groupBoxReader.Controls.Add(this.buttonPreview);
			this.groupBoxReader.Controls.Add(this.label7);
			this.groupBoxReader.Controls.Add(this.m_TextBoxEmail);
			this.groupBoxReader.Controls.Add(this.label6);
			this.groupBoxReader.Controls.Add(this.m_TextBoxPhones);
			this.groupBoxReader.Controls.Add(this.label5);
			this.groupBoxReader.Controls.Add(this.m_TextBoxCountry);
			this.groupBoxReader.Controls.Add(this.label4);
			this.groupBoxReader.Controls.Add(this.m_TextBoxState);
			this.groupBoxReader.Controls.Add(this.label3);
			this.groupBoxReader.Controls.Add(this.m_TextBoxCity);
			this.groupBoxReader.Controls.Add(this.m_TextBoxStreet);
			this.groupBoxReader.Controls.Add(this.m_TextBoxName);
			this.groupBoxReader.Controls.Add(this.labelDegrees);
			this.groupBoxReader.Controls.Add(this.labelLastName);
			this.groupBoxReader.Controls.Add(this.labelFirstName);
			this.groupBoxReader.Location = new System.Drawing.Point(16, 80);
			this.groupBoxReader.Name = "groupBoxReader";
			this.groupBoxReader.Size = new System.Drawing.Size(336, 280);
			this.groupBoxReader.TabIndex = 17;
			this.groupBoxReader.TabStop = false;
			this.groupBoxReader.Text = "Edit Institution info";
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(248, 246);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(80, 24);
			this.buttonBrowse.TabIndex = 24;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// buttonPreview
			// 
			this.buttonPreview.Location = new System.Drawing.Point(128, 246);
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.Size = new System.Drawing.Size(80, 24);
			this.buttonPreview.TabIndex = 23;
			this.buttonPreview.Text = "Preview...";
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 248);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(120, 16);
			this.label7.TabIndex = 22;
			this.label7.Text = "Report Template:";
			// 
			// m_TextBoxEmail
			// 
			this.m_TextBoxEmail.Location = new System.Drawing.Point(128, 216);
			this.m_TextBoxEmail.Name = "m_TextBoxEmail";
			this.m_TextBoxEmail.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxEmail.TabIndex = 21;
			this.m_TextBoxEmail.Text = "";
			this.m_TextBoxEmail.TextChanged += new System.EventHandler(this.m_TextBoxEmail_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 216);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 16);
			this.label6.TabIndex = 20;
			this.label6.Text = "E-mail:";
			// 
			// m_TextBoxPhones
			// 
			this.m_TextBoxPhones.Location = new System.Drawing.Point(128, 184);
			this.m_TextBoxPhones.Name = "m_TextBoxPhones";
			this.m_TextBoxPhones.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxPhones.TabIndex = 19;
			this.m_TextBoxPhones.Text = "";
			this.m_TextBoxPhones.TextChanged += new System.EventHandler(this.m_TextBoxPhones_TextChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 184);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 16);
			this.label5.TabIndex = 18;
			this.label5.Text = "Phones:";
			// 
			// m_TextBoxCountry
			// 
			this.m_TextBoxCountry.Location = new System.Drawing.Point(128, 152);
			this.m_TextBoxCountry.Name = "m_TextBoxCountry";
			this.m_TextBoxCountry.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxCountry.TabIndex = 17;
			this.m_TextBoxCountry.Text = "";
			this.m_TextBoxCountry.TextChanged += new System.EventHandler(this.m_TextBoxCountry_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "Country:";
			// 
			// m_TextBoxState
			// 
			this.m_TextBoxState.Location = new System.Drawing.Point(128, 120);
			this.m_TextBoxState.Name = "m_TextBoxState";
			this.m_TextBoxState.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxState.TabIndex = 15;
			this.m_TextBoxState.Text = "";
			this.m_TextBoxState.TextChanged += new System.EventHandler(this.m_TextBoxState_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 14;
			this.label3.Text = "State and ZIP:";
			// 
			// m_TextBoxCity
			// 
			this.m_TextBoxCity.Location = new System.Drawing.Point(128, 88);
			this.m_TextBoxCity.Name = "m_TextBoxCity";
			this.m_TextBoxCity.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxCity.TabIndex = 13;
			this.m_TextBoxCity.Text = "";
			this.m_TextBoxCity.TextChanged += new System.EventHandler(this.m_TextBoxCity_TextChanged);
			// 
			// m_TextBoxStreet
			// 
			this.m_TextBoxStreet.Location = new System.Drawing.Point(128, 56);
			this.m_TextBoxStreet.Name = "m_TextBoxStreet";
			this.m_TextBoxStreet.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxStreet.TabIndex = 12;
			this.m_TextBoxStreet.Text = "";
			this.m_TextBoxStreet.TextChanged += new System.EventHandler(this.m_TextBoxStreet_TextChanged);
			// 
			// m_TextBoxName
			// 
			this.m_TextBoxName.Location = new System.Drawing.Point(128, 24);
			this.m_TextBoxName.Name = "m_TextBoxName";
			this.m_TextBoxName.Size = new System.Drawing.Size(200, 20);
			this.m_TextBoxName.TabIndex = 11;
			this.m_TextBoxName.Text = "";
			this.m_TextBoxName.TextChanged += new System.EventHandler(this.m_TextBoxName_TextChanged);
			// 
			// labelDegrees
			// 
			this.labelDegrees.Location = new System.Drawing.Point(8, 88);
			this.labelDegrees.Name = "labelDegrees";
			this.labelDegrees.Size = new System.Drawing.Size(120, 16);
			this.labelDegrees.TabIndex = 10;
			this.labelDegrees.Text = "City:";
			// 
			// labelLastName
			// 
			this.labelLastName.Location = new System.Drawing.Point(8, 56);
			this.labelLastName.Name = "labelLastName";
			this.labelLastName.Size = new System.Drawing.Size(120, 16);
			this.labelLastName.TabIndex = 9;
			this.labelLastName.Text = "Street Address:";
			// 
			// labelFirstName
			// 
			this.labelFirstName.Location = new System.Drawing.Point(8, 24);
			this.labelFirstName.Name = "labelFirstName";
			this.labelFirstName.Size = new System.Drawing.Size(120, 16);
			this.labelFirstName.TabIndex = 8;
			this.labelFirstName.Text = "Institution Name:";
			// 
			// m_ListBoxExistingInstitutions
			// 
			this.m_ListBoxExistingInstitutions.DisplayMember = "Name";
			this.m_ListBoxExistingInstitutions.Location = new System.Drawing.Point(448, 102);
			this.m_ListBoxExistingInstitutions.Name = "m_ListBoxExistingInstitutions";
			this.m_ListBoxExistingInstitutions.Size = new System.Drawing.Size(240, 225);
			this.m_ListBoxExistingInstitutions.TabIndex = 16;
			this.m_ListBoxExistingInstitutions.DoubleClick += new System.EventHandler(this.m_ListBoxExistingInstitutions_DoubleClick);
			this.m_ListBoxExistingInstitutions.SelectedIndexChanged += new System.EventHandler(this.m_ListBoxExistingInstitutions_SelectedIndexChanged);
			// 
			// m_StatusBarPreview
			// 
			this.m_StatusBarPreview.Location = new System.Drawing.Point(0, 365);
			this.m_StatusBarPreview.Name = "m_StatusBarPreview";
			this.m_StatusBarPreview.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																								   this.m_StatusBarPanelInstitution});
			this.m_StatusBarPreview.ShowPanels = true;
			this.m_StatusBarPreview.Size = new System.Drawing.Size(696, 24);
			this.m_StatusBarPreview.SizingGrip = false;
			this.m_StatusBarPreview.TabIndex = 23;
			// 
			// m_StatusBarPanelInstitution
			// 
			this.m_StatusBarPanelInstitution.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.m_StatusBarPanelInstitution.Text = "Institution appearance in the Report:";
			this.m_StatusBarPanelInstitution.Width = 696;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(592, 336);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 23);
			this.buttonClose.TabIndex = 24;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "dot";
			this.openFileDialog1.Filter = "MS Word Template files|*.dot|All files|*.*";
			this.openFileDialog1.RestoreDirectory = true;
			this.openFileDialog1.Title = "Select EEG Report Template file";
			// 
			// buttonSelect
			// 
			this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSelect.Location = new System.Drawing.Point(368, 336);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(216, 23);
			this.buttonSelect.TabIndex = 25;
			this.buttonSelect.Text = "Select as current institution";
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// FormAddInstitution
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 389);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.m_StatusBarPreview);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_ButtonRemove);
			this.Controls.Add(this.m_ButtonEdit);
			this.Controls.Add(this.m_ButtonAdd);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBoxReader);
			this.Controls.Add(this.m_ListBoxExistingInstitutions);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormAddInstitution";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Institution List";
			this.groupBoxReader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelInstitution)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//
		// Property to access currently selected institution object
		//
		public CInstitution SelectedInstitution
		{
			get
			{
				// Returns null when nothing is selected; the cast holds because
				// UpdateInstitutionsList adds only CInstitution objects.
				return (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			}
			set
			{
				// When the selection changes, SelectedIndexChanged loads the newly selected
				// institution into the fields.
				m_ListBoxExistingInstitutions.SelectedItem = value;
			}
		}

		//
		// Get resulting textbox value
		//
		private void m_TextBoxName_TextChanged(object sender, System.EventArgs e)
		{
			// Each TextChanged handler stores the box text, recomputes the change flag and button
			// states, and redraws the infoline; UpdateControls triggers these handlers as well.
			m_Name = m_TextBoxName.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxStreet_TextChanged(object sender, System.EventArgs e)
		{
			m_Street = m_TextBoxStreet.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxCity_TextChanged(object sender, System.EventArgs e)
		{
			m_City = m_TextBoxCity.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxState_TextChanged(object sender, System.EventArgs e)
		{
			m_State = m_TextBoxState.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxCountry_TextChanged(object sender, System.EventArgs e)
		{
			m_Country = m_TextBoxCountry.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxPhones_TextChanged(object sender, System.EventArgs e)
		{
			m_Phones = m_TextBoxPhones.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		private void m_TextBoxEmail_TextChanged(object sender, System.EventArgs e)
		{
			m_Email = m_TextBoxEmail.Text;
			SetInstitutionInfoChanged();
			UpdateInfoline();
		}
		//
		// Apply 'Add' button
		//
		private void m_ButtonAdd_Click(object sender, System.EventArgs e)
		{
			// If the reporter has no array, nothing happens and the flag keeps its value.
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if(institutionsArray == null) return;
			// The flag is cleared before the list is rebuilt so that the reselect inside
			// UpdateInstitutionsList does not show the save prompt.
			m_InstitutionInfoChanged = 0;
			//
			// Check if this name exists already - add as a new only if not
			CInstitution oldInstitution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			// A new entry is added only if nothing is selected or the trimmed names differ; for
			// example, a selected "City Clinic" and a typed " City Clinic " match, so nothing is
			// added.
			if(oldInstitution == null || oldInstitution.Name.Trim() != m_TextBoxName.Text.Trim())
			{
				CInstitution institution = new CInstitution(
					m_EegReportControl.EegReporter, m_Name, m_Street, m_City, m_State, null,
					m_Country, m_Phones, null, m_Email);
				// Without a browsed template the new institution keeps whatever template its
				// constructor gives it.
				if(m_ReportTemplate != null) institution.ReportTemplate = m_ReportTemplate;
				// Add to the list
				institutionsArray.Add(institution);
				// Update contents of institutions list box
				UpdateInstitutionsList(m_Name);
			}
			// Recomputes the flag against the item that is now selected, so the buttons match the
			// new state.
			SetInstitutionInfoChanged();
		}
		//
		// Apply 'Edit' button
		//
		private void m_ButtonEdit_Click(object sender, System.EventArgs e)
		{
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if(institutionsArray == null) return;
			// As in Add, clearing the flag first keeps the rebuilt list from prompting to save.
			m_InstitutionInfoChanged = 0;
			// Get institution object for editing
			CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			// With the same trimmed name the object is edited in place and written with DBUpdate;
			// with a new name it takes all the edited values and is removed from the array and
			// added back, then the list is rebuilt and the selection follows the new name.
			if(institution != null && institution.Name.Trim() == m_TextBoxName.Text.Trim())
			{
				//
				// Simply edit other descriptions
				institution.Street = m_Street;
				institution.City = m_City;
				institution.State = m_State;
				institution.Country = m_Country;
				institution.Phone = m_Phones;
				institution.Email = m_Email;
				institution.ReportTemplate = m_ReportTemplate;
				// Update db
				institution.DBUpdate();
				//
				// Update edit controls
				UpdateControls();
			}

			else if(institution != null) // An edited entity needs new name
			{
				// Set edited/typed values to the selected institution
				institution.Name = m_Name;
				institution.Street = m_Street;
				institution.City = m_City;
				institution.State = m_State;
				institution.Country = m_Country;
				institution.Phone = m_Phones;
				institution.Email = m_Email;
				institution.ReportTemplate = m_ReportTemplate;
				//
				institutionsArray.Remove(institution);
				institutionsArray.Add(institution);
				//
				// Update contents of institutions list box
				UpdateInstitutionsList(institution.Name);
			}
			SetInstitutionInfoChanged();
		}
		//
		// Apply 'Remove' button
		//
		private void m_ButtonRemove_Click(object sender, System.EventArgs e)
		{
			// Remove needs a selection and an explicit Yes answer before anything is deleted.
			CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			if(institution == null) return;
			DialogResult result = MessageBox.Show("This action will be final and you cannot undo it. Do you want to proceed?", "Final database action", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if(result == DialogResult.No) return;
			//
			// Define institution name to be selected after remove
			int index = m_ListBoxExistingInstitutions.SelectedIndex;
			// The neighbour to select is picked before deletion because the list is rebuilt: with
			// 3 items, removing index 2 selects index 1 and removing index 0 selects index 1;
			// removing a sole item gives -1, so newName is null and the first remaining item, if
			// any, is selected.
			if(index >= m_ListBoxExistingInstitutions.Items.Count - 1) index--;
			else index++;
			// The row is deleted by name with single quotes doubled, and only for non-empty names;
			// the array is then reloaded from the database before the list is rebuilt.
			string newName = (index >= 0) ? ((CInstitution)(m_ListBoxExistingInstitutions.Items[index])).Name : null;
			//
			// Delete institution from the database
			if(institution.Name != "")
				DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, m_tblInstitutions, 
					"InstitutionName='" + institution.Name.Replace("'","''") + "'");

			// Reload institution array from the database
			m_EegReportControl.EegReporter.InstitutionsArray.Load();
			// Update contents of institutions list box
			UpdateInstitutionsList(newName);
			SetInstitutionInfoChanged();
		}
		//
		// Update controls with selected institution
		//
		private void m_ListBoxExistingInstitutions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// By the time this runs SelectedItem is already the new item, while the flag and the
			// m_ fields still describe the edits made to the previous one, so the prompt names the
			// old m_Name.
			CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			if(institution != null) 
			{
				// Check if the previously selected institution has been changed - ask user for updating 
				if(m_InstitutionInfoChanged != 0)
				{
					DialogResult result = MessageBox.Show("Institution information for '" 
						+ m_Name + "' has been changed.\n\nDo you want to save it?", 
						"Edit institution",	MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if(result == DialogResult.Yes)
					{
						// Saving looks the name up in the array: a match is updated in place and
						// written with DBUpdate, and a missing name becomes a new institution.
						InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
						// Update only if the contentsis' really changed
						m_InstitutionInfoChanged = 0;
						//
						// Check if this name exist - edit if yes, otherwise add as a new
						int index = institutionsArray.IndexByName(m_Name);
						// The rebuild in the else branch re-enters this handler; the flag was
						// cleared just before, so that nested call loads the clicked institution
						// without prompting again.
						if(index >= 0)
						{
							// Get institution object for editing
							CInstitution oldInstitution = institutionsArray[index];
							//
							// Simply edit other descriptions
							oldInstitution.Street = m_Street;
							oldInstitution.City = m_City;
							oldInstitution.State = m_State;
							oldInstitution.Country = m_Country;
							oldInstitution.Phone = m_Phones;
							oldInstitution.Email = m_Email;
							oldInstitution.ReportTemplate = m_ReportTemplate;
							// Update db
							oldInstitution.DBUpdate();
						}
						else
						{
							CInstitution newInstitution = new CInstitution(
								m_EegReportControl.EegReporter, m_Name, m_Street, m_City, m_State, null,
								m_Country, m_Phones, null, m_Email);
							if(m_ReportTemplate != null) newInstitution.ReportTemplate = m_ReportTemplate;
							// Add to the list
							institutionsArray.Add(newInstitution);
							// Update contents of institutions list box
							UpdateInstitutionsList(institution.Name);
						}
					}
				}
				// Loads the clicked institution into the fields whether or not a save was made;
				// with no selection the fields are left as they were.
				m_Name = institution.Name;
				m_Street = institution.Street;
				m_City = institution.City;
				m_State = institution.State;
				m_Country = institution.Country;
				m_Phones = institution.Phone;
				m_Email = institution.Email;
				m_ReportTemplate = institution.ReportTemplate;
			}
			// Writing the boxes raises each TextChanged handler, and the final call sets the flag
			// for the new selection, usually to 0.
			UpdateControls();
			SetInstitutionInfoChanged();
		}
		private void m_ListBoxExistingInstitutions_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click runs the same logic as the Update button.
			m_ButtonEdit_Click(sender, e);
		}
		// Check if institution info has been changed
		private void SetInstitutionInfoChanged()
		{
			// With no selection the flag and the button states are left as they were.
			CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
			if(institution != null) 
			{
				// Compare with the current values in the controls
				if(m_Name != institution.Name.Trim())
				{
					// m_Name is compared untrimmed against the trimmed stored name, so a typed
					// "Clinic " against a stored "Clinic" counts as a name change. Street and City
					// are also trimmed before comparison; the other fields are compared exactly.
					m_InstitutionInfoChanged = 1;
				}
				else if(m_Street != institution.Street.Trim()
					|| m_City != institution.City.Trim()
					|| m_State != institution.State
					|| m_Country != institution.Country
					|| m_Phones != institution.Phone
					|| m_Email != institution.Email
					|| m_ReportTemplate != institution.ReportTemplate)
				{
					m_InstitutionInfoChanged = -1;
				}
				else m_InstitutionInfoChanged = 0;

				// The name-changed state enables both Add and Update; changes to other fields
				// enable only Update, because Add would only repeat an existing name.
				switch(m_InstitutionInfoChanged)
				{
					case 0:  // Unchanged
						m_ButtonAdd.Enabled = false;
						m_ButtonEdit.Enabled = false;
						break;
					case 1:  // Only name is changed
						m_ButtonAdd.Enabled = true;
						m_ButtonEdit.Enabled = true;
						break;
					case -1: // Other parameters - can edit only if DB name has not changed
						m_ButtonAdd.Enabled = false;
						m_ButtonEdit.Enabled = true;
						break;
					default:
						break;
				}
			}
		}
		//
		// Update interface - selected index
		//
		private void UpdateControls()
		{
			// Fill the fields
			m_TextBoxName.Text = m_Name;
			// Every value is taken from the m_ fields, so the TextChanged handlers raised by
			// earlier assignments write back the same values and do not disturb later ones.
			m_TextBoxStreet.Text = m_Street;
			m_TextBoxCity.Text = m_City;
			m_TextBoxState.Text = m_State;
			m_TextBoxCountry.Text = m_Country;
			m_TextBoxPhones.Text = m_Phones;
			m_TextBoxEmail.Text = m_Email;
			reportTemplate = m_ReportTemplate;
			//
			// Update Infoline
			UpdateInfoline();
		}
		//
		// Update Infoline
		//
		private void UpdateInfoline()
		{
			// For example, a name "North Clinic" and a state "CA 90001" show as "North Clinic, CA
			// 90001".
			m_StatusBarPanelInstitution.Text = "Institution appearance in the Report:   " + GetAppearanceInReport();
		}
		//
		// Generate inistution name presentation for Infoline
		//
		private string GetAppearanceInReport()
		{
			return m_Name + ", " + m_State;
		}
		//
		// Update contents of Institutions' list box
		//
		private void UpdateInstitutionsList(string name)
		{
			InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if(institutionsArray == null) return;
			//
			// Fill Institutions with institution info
			m_ListBoxExistingInstitutions.BeginUpdate();
			m_ListBoxExistingInstitutions.Items.Clear();
			// The list is filled in the array's order, so the index returned by IndexByName can be
			// used directly as the list box index.
			foreach (CInstitution institution in institutionsArray.List)
			{
				m_ListBoxExistingInstitutions.Items.Add(institution);
			}
			//
			// Select specified institution name
			if(name != null && name != "")
			{
				// If the name is not found, nothing is selected after the clear; a null or empty
				// name selects the first item when the array has any.
				int index = institutionsArray.IndexByName(name);
				if(0 <= index && index < m_ListBoxExistingInstitutions.Items.Count)
					m_ListBoxExistingInstitutions.SelectedIndex = index;
			}
			else if(institutionsArray.List.Count > 0) m_ListBoxExistingInstitutions.SelectedIndex = 0;
			// BeginUpdate and EndUpdate only pause redrawing; setting SelectedIndex inside them
			// still raises SelectedIndexChanged.
			m_ListBoxExistingInstitutions.EndUpdate();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			// buttonClose has DialogResult Cancel, set in InitializeComponent.
			this.Close();
		}

		private void buttonPreview_Click(object sender, System.EventArgs e)
		{
			// Preview needs template bytes, either loaded from the selected institution or read by
			// Browse.
			if(m_ReportTemplate == null)
			{
				MessageBox.Show("No EEG Report template selected for this institution", "EEG Reporter");
				return;
			}
			// Generate temp file for the template stream
			string fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".tmp");
		
			// The template bytes go to a new GUID-named file in the temp folder, and CreateNew throws if
			// that file exists. Both streams are closed before the preview so the file can be
			// opened. The preview runs only when a Word engine reports a non-empty version.
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(m_ReportTemplate, 0, m_ReportTemplate.Length);			
			System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
			memoryStream.WriteTo(fileStream);
			memoryStream.Close();
			fileStream.Close();

			//
			// Show template in a preview window 
			if(m_EegReportControl.EegReport != null && m_EegReportControl.EegReport.WordReportEngine != null && 
				m_EegReportControl.EegReport.WordReportEngine.WordVersion != "")
				m_EegReportControl.EegReport.WordReportEngine.PreviewWordTemplate(this, fileName, "Preview Report Template");
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// The dialog starts in the application's common data folder.
			openFileDialog1.InitialDirectory = System.Windows.Forms.Application.CommonAppDataPath;
			DialogResult result = openFileDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{ 
				string fileName = openFileDialog1.FileName;
				// The file is opened read-only and copied one byte at a time into a new array
				// sized to the file length.
				System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				//
				// Copy template binary stream to the buffer
				reportTemplate = new byte[fileStream.Length];
				for(int i=0; i<fileStream.Length; i++)
				{
					int val = fileStream.ReadByte();
					byte bval = (byte)val;
					reportTemplate[i] = bval;
				}
				fileStream.Close();
				// A new array is assigned, so SetInstitutionInfoChanged reports a template change
				// even if the same file is chosen again.
				m_ReportTemplate = reportTemplate;
				SetInstitutionInfoChanged();
			}
		}

		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			// buttonSelect has DialogResult OK, set in InitializeComponent, which lets a modal
			// caller tell it apart from Close; SelectedInstitution then gives the chosen item.
			this.Close();
		}
	}
}
