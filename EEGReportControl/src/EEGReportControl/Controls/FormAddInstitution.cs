/*
 * Edits the institution list held by the report control's EegReporter. The group box edits one
 * institution's address, contacts and Word template file, and the list box shows every stored
 * institution. Text box edits are copied into the m_ fields, which form a working copy.
 * RefreshButtons compares that copy with the selected list item to set m_InstitutionInfoChanged
 * and to enable the buttons. Selecting an item loads it into the copy, but first
 * UpdateInstitutionInfoInDatabase offers to save pending edits, and the same prompt runs when the
 * dialog closes. Add, Update and Remove write through CInstitution, InstitutionsArray and
 * DatabaseUtil, then rebuild the list, and that reselection re-enters the selection handler.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using System.IO;

using EEGReportControl.Services;

using EEGDatabase;
using WordReport;

#endregion

namespace EEGReportControl.Controls
{
        #region FormAddInstitution class
        /// <summary>
        /// Closes with DialogResult OK from Select or a double click, Cancel from Close, and Abort
        /// when closed any other way; SelectedInstitution exposes the list selection.
        /// </summary>
        public class FormAddInstitution : System.Windows.Forms.Form
		{
            #region Fields
            private System.Windows.Forms.Label label2;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.GroupBox groupBoxReader;

            // Institution contact information
            private System.Windows.Forms.TextBox m_TextBoxState;
            private System.Windows.Forms.Label label3;
            private System.Windows.Forms.Label label8;
            private System.Windows.Forms.TextBox m_TextBoxZIP;
            private System.Windows.Forms.Label labelCity;
            private System.Windows.Forms.Label labelStreetAddress;
            private System.Windows.Forms.Label labelName;
            private System.Windows.Forms.TextBox m_TextBoxCity;
            private System.Windows.Forms.TextBox m_TextBoxStreet;
            private System.Windows.Forms.TextBox m_TextBoxName;

            // List of existing institutions
            private System.Windows.Forms.ListBox m_ListBoxExistingInstitutions;

            // More institution contact information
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

            /// <summary>
            /// Mirror of m_ReportTemplate, set by UpdateControls and Browse; comparisons and saves
            /// read m_ReportTemplate instead.
            /// </summary>
            private byte[] reportTemplate;

            private System.Windows.Forms.Button m_ButtonNew;
            private System.Windows.Forms.Button m_ButtonAdd;
            private System.Windows.Forms.Button m_ButtonUpdate;
            private System.Windows.Forms.Button m_ButtonRemove;
            private System.Windows.Forms.Button m_ButtonSelect;

            private System.ComponentModel.Container components = null;

            /// <summary>
            /// Table name used by the delete in the Remove handler.
            /// </summary>
            private string m_tblInstitutions = "tblInstitutions"; 

            // Institution information
            private string m_Name = "";
            private string m_Street = "";
            private string m_City = "";
            private string m_State = "";
            private string m_ZIP = "";
            /// <summary>
            /// Default country for a blank entry; ResetAllMembers restores the same value.
            /// </summary>
            private string m_Country = "USA";
            private string m_Phones = "";
            private string m_Email = "";

            /// <summary>
            /// Template bytes of the working copy. RefreshButtons compares them to the stored
            /// template by reference, so an array freshly loaded by Browse counts as a change even
            /// when its content is equal.
            /// </summary>
            private byte[] m_ReportTemplate;

            private EegReportControl m_EegReportControl;

            /// <summary>
            /// Recomputed only by RefreshButtons, and only while m_New is false and an item is
            /// selected. Every save path sets it to 0 before rebuilding the list, so the
            /// reselection does not prompt again.
            /// </summary>
            private int m_InstitutionInfoChanged = 0;	// 0 - no changes yet
                                                        // 1 - all changes are new and not saved yet into local variables
                                                        // -1 - some controls have changes and they are saved already into institution member

            private bool m_New = false;
            /// <summary>
            /// Set by Select and Close before they call Close, so the Closing handler skips a
            /// second save prompt.
            /// </summary>
            private bool m_GracefullCloseClicked = false;
		    #endregion

            #region Create / Dispose
            public FormAddInstitution(EegReportControl eegReportControl)
            {
                InitializeComponent();

                m_EegReportControl = eegReportControl;
                // Needs m_EegReportControl assigned above. Passing null selects the first
                // institution, which raises SelectedIndexChanged and loads that institution into
                // the fields and text boxes.
                UpdateInstitutionsList(null);
                RefreshButtons();
            }
            /// <summary>
            /// Clean up any resources being used.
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
            #endregion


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
                this.m_ButtonUpdate = new System.Windows.Forms.Button();
                this.m_ButtonAdd = new System.Windows.Forms.Button();
                this.label1 = new System.Windows.Forms.Label();
                this.groupBoxReader = new System.Windows.Forms.GroupBox();
                this.m_TextBoxZIP = new System.Windows.Forms.TextBox();
                this.label8 = new System.Windows.Forms.Label();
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
                this.labelCity = new System.Windows.Forms.Label();
                this.labelStreetAddress = new System.Windows.Forms.Label();
                this.labelName = new System.Windows.Forms.Label();
                this.m_ListBoxExistingInstitutions = new System.Windows.Forms.ListBox();
                this.m_StatusBarPreview = new System.Windows.Forms.StatusBar();
                this.m_StatusBarPanelInstitution = new System.Windows.Forms.StatusBarPanel();
                this.buttonClose = new System.Windows.Forms.Button();
                this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
                this.m_ButtonSelect = new System.Windows.Forms.Button();
                this.m_ButtonNew = new System.Windows.Forms.Button();
                this.groupBoxReader.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelInstitution)).BeginInit();
                this.SuspendLayout();
                // 
                // label2
                // 
                this.label2.BackColor = System.Drawing.SystemColors.Info;
                this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
                this.label2.Location = new System.Drawing.Point(16, 16);
                this.label2.Name = "label2";
                this.label2.Size = new System.Drawing.Size(672, 56);
                this.label2.TabIndex = 0;
                this.label2.Text = "Enter institution information below and hit \'Add\' button to store it in the dat" +
                    "abase or hit \'Update\' button to refresh existing institution information. Also" +
                    " you can \'Remove\' existing institution from the database. Infoline at the bottom" +
                    " shows how institution will appear in the Report.";
                this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // m_ButtonRemove
                // 
                this.m_ButtonRemove.Location = new System.Drawing.Point(368, 264);
                this.m_ButtonRemove.Name = "m_ButtonRemove";
                this.m_ButtonRemove.Size = new System.Drawing.Size(64, 24);
                this.m_ButtonRemove.TabIndex = 5;
                this.m_ButtonRemove.Text = "Remove";
                this.m_ButtonRemove.Click += new System.EventHandler(this.m_ButtonRemove_Click);
                // 
                // m_ButtonUpdate
                // 
                this.m_ButtonUpdate.Location = new System.Drawing.Point(368, 224);
                this.m_ButtonUpdate.Name = "m_ButtonUpdate";
                this.m_ButtonUpdate.Size = new System.Drawing.Size(64, 24);
                this.m_ButtonUpdate.TabIndex = 4;
                this.m_ButtonUpdate.Text = "Update->";
                this.m_ButtonUpdate.Click += new System.EventHandler(this.m_ButtonUpdate_Click);
                // 
                // m_ButtonAdd
                // 
                this.m_ButtonAdd.Location = new System.Drawing.Point(368, 184);
                this.m_ButtonAdd.Name = "m_ButtonAdd";
                this.m_ButtonAdd.Size = new System.Drawing.Size(64, 24);
                this.m_ButtonAdd.TabIndex = 3;
                this.m_ButtonAdd.Text = "Add ->";
                this.m_ButtonAdd.Click += new System.EventHandler(this.m_ButtonAdd_Click);
                // 
                // label1
                // 
                this.label1.Location = new System.Drawing.Point(448, 80);
                this.label1.Name = "label1";
                this.label1.Size = new System.Drawing.Size(200, 16);
                this.label1.TabIndex = 10;
                this.label1.Text = "Existing Institutions:";
                // 
                // groupBoxReader
                // 
                this.groupBoxReader.Controls.Add(this.m_TextBoxZIP);
                this.groupBoxReader.Controls.Add(this.label8);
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
                this.groupBoxReader.Controls.Add(this.labelCity);
                this.groupBoxReader.Controls.Add(this.labelStreetAddress);
                this.groupBoxReader.Controls.Add(this.labelName);
                this.groupBoxReader.Location = new System.Drawing.Point(16, 80);
                this.groupBoxReader.Name = "groupBoxReader";
                this.groupBoxReader.Size = new System.Drawing.Size(336, 280);
                this.groupBoxReader.TabIndex = 1;
                this.groupBoxReader.TabStop = false;
                this.groupBoxReader.Text = "Edit Institution info";
                // 
                // m_TextBoxZIP
                // 
                this.m_TextBoxZIP.Location = new System.Drawing.Point(248, 120);
                this.m_TextBoxZIP.Name = "m_TextBoxZIP";
                this.m_TextBoxZIP.Size = new System.Drawing.Size(80, 20);
                this.m_TextBoxZIP.TabIndex = 4;
                this.m_TextBoxZIP.Text = "";
                this.m_TextBoxZIP.TextChanged += new System.EventHandler(this.m_TextBoxZIP_TextChanged);
                // 
                // label8
                // 
                this.label8.Location = new System.Drawing.Point(216, 120);
                this.label8.Name = "label8";
                this.label8.Size = new System.Drawing.Size(32, 16);
                this.label8.TabIndex = 14;
                this.label8.Text = "ZIP:";
                this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // buttonBrowse
                // 
                this.buttonBrowse.Location = new System.Drawing.Point(248, 246);
                this.buttonBrowse.Name = "buttonBrowse";
                this.buttonBrowse.Size = new System.Drawing.Size(80, 24);
                this.buttonBrowse.TabIndex = 9;
                this.buttonBrowse.Text = "Browse...";
                this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
                // 
                // buttonPreview
                // 
                this.buttonPreview.Location = new System.Drawing.Point(128, 246);
                this.buttonPreview.Name = "buttonPreview";
                this.buttonPreview.Size = new System.Drawing.Size(80, 24);
                this.buttonPreview.TabIndex = 8;
                this.buttonPreview.Text = "Preview...";
                this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
                // 
                // label7
                // 
                this.label7.Location = new System.Drawing.Point(8, 248);
                this.label7.Name = "label7";
                this.label7.Size = new System.Drawing.Size(120, 16);
                this.label7.TabIndex = 18;
                this.label7.Text = "Report Template:";
                this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_TextBoxEmail
                // 
                this.m_TextBoxEmail.Location = new System.Drawing.Point(128, 216);
                this.m_TextBoxEmail.Name = "m_TextBoxEmail";
                this.m_TextBoxEmail.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxEmail.TabIndex = 7;
                this.m_TextBoxEmail.Text = "";
                this.m_TextBoxEmail.TextChanged += new System.EventHandler(this.m_TextBoxEmail_TextChanged);
                // 
                // label6
                // 
                this.label6.Location = new System.Drawing.Point(8, 216);
                this.label6.Name = "label6";
                this.label6.Size = new System.Drawing.Size(120, 16);
                this.label6.TabIndex = 17;
                this.label6.Text = "E-mail:";
                this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_TextBoxPhones
                // 
                this.m_TextBoxPhones.Location = new System.Drawing.Point(128, 184);
                this.m_TextBoxPhones.Name = "m_TextBoxPhones";
                this.m_TextBoxPhones.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxPhones.TabIndex = 6;
                this.m_TextBoxPhones.Text = "";
                this.m_TextBoxPhones.TextChanged += new System.EventHandler(this.m_TextBoxPhones_TextChanged);
                // 
                // label5
                // 
                this.label5.Location = new System.Drawing.Point(8, 184);
                this.label5.Name = "label5";
                this.label5.Size = new System.Drawing.Size(120, 16);
                this.label5.TabIndex = 16;
                this.label5.Text = "Phones:";
                this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_TextBoxCountry
                // 
                this.m_TextBoxCountry.Location = new System.Drawing.Point(128, 152);
                this.m_TextBoxCountry.Name = "m_TextBoxCountry";
                this.m_TextBoxCountry.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxCountry.TabIndex = 5;
                this.m_TextBoxCountry.Text = "";
                this.m_TextBoxCountry.TextChanged += new System.EventHandler(this.m_TextBoxCountry_TextChanged);
                // 
                // label4
                // 
                this.label4.Location = new System.Drawing.Point(8, 152);
                this.label4.Name = "label4";
                this.label4.Size = new System.Drawing.Size(120, 16);
                this.label4.TabIndex = 15;
                this.label4.Text = "Country:";
                this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_TextBoxState
                // 
                this.m_TextBoxState.Location = new System.Drawing.Point(128, 120);
                this.m_TextBoxState.Name = "m_TextBoxState";
                this.m_TextBoxState.Size = new System.Drawing.Size(80, 20);
                this.m_TextBoxState.TabIndex = 3;
                this.m_TextBoxState.Text = "";
                this.m_TextBoxState.TextChanged += new System.EventHandler(this.m_TextBoxState_TextChanged);
                // 
                // label3
                // 
                this.label3.Location = new System.Drawing.Point(8, 120);
                this.label3.Name = "label3";
                this.label3.Size = new System.Drawing.Size(120, 16);
                this.label3.TabIndex = 13;
                this.label3.Text = "State:";
                this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_TextBoxCity
                // 
                this.m_TextBoxCity.Location = new System.Drawing.Point(128, 88);
                this.m_TextBoxCity.Name = "m_TextBoxCity";
                this.m_TextBoxCity.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxCity.TabIndex = 2;
                this.m_TextBoxCity.Text = "";
                this.m_TextBoxCity.TextChanged += new System.EventHandler(this.m_TextBoxCity_TextChanged);
                // 
                // m_TextBoxStreet
                // 
                this.m_TextBoxStreet.Location = new System.Drawing.Point(128, 56);
                this.m_TextBoxStreet.Name = "m_TextBoxStreet";
                this.m_TextBoxStreet.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxStreet.TabIndex = 1;
                this.m_TextBoxStreet.Text = "";
                this.m_TextBoxStreet.TextChanged += new System.EventHandler(this.m_TextBoxStreet_TextChanged);
                // 
                // m_TextBoxName
                // 
                this.m_TextBoxName.Location = new System.Drawing.Point(128, 24);
                this.m_TextBoxName.Name = "m_TextBoxName";
                this.m_TextBoxName.Size = new System.Drawing.Size(200, 20);
                this.m_TextBoxName.TabIndex = 0;
                this.m_TextBoxName.Text = "";
                this.m_TextBoxName.TextChanged += new System.EventHandler(this.m_TextBoxName_TextChanged);
                // 
                // labelCity
                // 
                this.labelCity.Location = new System.Drawing.Point(8, 88);
                this.labelCity.Name = "labelCity";
                this.labelCity.Size = new System.Drawing.Size(120, 16);
                this.labelCity.TabIndex = 12;
                this.labelCity.Text = "City:";
                this.labelCity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // labelStreetAddress
                // 
                this.labelStreetAddress.Location = new System.Drawing.Point(8, 56);
                this.labelStreetAddress.Name = "labelStreetAddress";
                this.labelStreetAddress.Size = new System.Drawing.Size(120, 16);
                this.labelStreetAddress.TabIndex = 11;
                this.labelStreetAddress.Text = "Street Address:";
                this.labelStreetAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // labelName
                // 
                this.labelName.Location = new System.Drawing.Point(8, 24);
                this.labelName.Name = "labelName";
                this.labelName.Size = new System.Drawing.Size(120, 16);
                this.labelName.TabIndex = 10;
                this.labelName.Text = "Institution Name:";
                this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // 
                // m_ListBoxExistingInstitutions
                // 
                this.m_ListBoxExistingInstitutions.DisplayMember = "Name";
                this.m_ListBoxExistingInstitutions.Location = new System.Drawing.Point(448, 102);
                this.m_ListBoxExistingInstitutions.Name = "m_ListBoxExistingInstitutions";
                this.m_ListBoxExistingInstitutions.Size = new System.Drawing.Size(240, 225);
                this.m_ListBoxExistingInstitutions.TabIndex = 6;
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
                this.m_StatusBarPreview.TabIndex = 9;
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
                this.buttonClose.Location = new System.Drawing.Point(632, 336);
                this.buttonClose.Name = "buttonClose";
                this.buttonClose.Size = new System.Drawing.Size(56, 23);
                this.buttonClose.TabIndex = 8;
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
                // m_ButtonSelect
                // 
                this.m_ButtonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.m_ButtonSelect.Location = new System.Drawing.Point(448, 336);
                this.m_ButtonSelect.Name = "m_ButtonSelect";
                this.m_ButtonSelect.Size = new System.Drawing.Size(176, 23);
                this.m_ButtonSelect.TabIndex = 7;
                this.m_ButtonSelect.Text = "Select as current institution";
                this.m_ButtonSelect.Click += new System.EventHandler(this.m_ButtonSelect_Click);
                // 
                // m_ButtonNew
                // 
                this.m_ButtonNew.Location = new System.Drawing.Point(368, 144);
                this.m_ButtonNew.Name = "m_ButtonNew";
                this.m_ButtonNew.Size = new System.Drawing.Size(64, 24);
                this.m_ButtonNew.TabIndex = 2;
                this.m_ButtonNew.Text = "New";
                this.m_ButtonNew.Click += new System.EventHandler(this.m_ButtonNew_Click);
                // 
                // FormAddInstitution
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.ClientSize = new System.Drawing.Size(696, 389);
                this.Controls.Add(this.m_ButtonNew);
                this.Controls.Add(this.m_ButtonSelect);
                this.Controls.Add(this.buttonClose);
                this.Controls.Add(this.m_StatusBarPreview);
                this.Controls.Add(this.label2);
                this.Controls.Add(this.m_ButtonRemove);
                this.Controls.Add(this.m_ButtonUpdate);
                this.Controls.Add(this.m_ButtonAdd);
                this.Controls.Add(this.label1);
                this.Controls.Add(this.groupBoxReader);
                this.Controls.Add(this.m_ListBoxExistingInstitutions);
                this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
                this.Name = "FormAddInstitution";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = "Edit Institution List";
                this.Closing += new System.ComponentModel.CancelEventHandler(this.FormAddInstitution_Closing);
                this.groupBoxReader.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.m_StatusBarPanelInstitution)).EndInit();
                this.ResumeLayout(false);

            }
            #endregion

			/// <summary>
			/// Reads the list selection, which is null when nothing is selected; setting it selects
			/// that object and raises the selection handler.
			/// </summary>
			public CInstitution SelectedInstitution	// Institution selected in this dialog: NEW/UPDATE or current item in the list
			{
			    get
			        {
			        return (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;			        
			        }
			    set
			    
			        {
			        m_ListBoxExistingInstitutions.SelectedItem = value;
			        }   
			}

			/// <summary>
			/// Enables Remove, Select and Update by selection, with Add off by default. It then
			/// either applies the new-entry rule or classifies the working copy against the
			/// selected item.
			/// </summary>
			private void RefreshButtons()
			    {
				m_ButtonRemove.Enabled = (m_ListBoxExistingInstitutions.SelectedItem != null);
			    m_ButtonSelect.Enabled = (m_ListBoxExistingInstitutions.SelectedItem != null);
			    m_ButtonUpdate.Enabled = (m_ListBoxExistingInstitutions.SelectedItem != null);
			    m_ButtonAdd.Enabled = false;
			    // New-entry mode: Add turns on once a name is typed, and Update is forced off
			    // while the name is empty.
			    if(m_New)
			        {
			        if("" == m_Name)
		                {
		                m_ButtonUpdate.Enabled = false;
		                }
		            else
		                {
		                m_ButtonAdd.Enabled = true;
		                }
			        }
			    else
			        {
			        CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem; 
			        if(null != institution)
			            {
			            // Names are compared trimmed on the stored side only. Stored "Lab " equals
			            // typed "Lab", but typed "Lab " counts as a different institution.
			            if(m_Name != institution.Name.Trim())
			                {
			                m_InstitutionInfoChanged = 1;       // Completely different institution    
			                }
			            else if(m_Street != institution.Street.Trim() || m_City != institution.City.Trim() || m_State != institution.State
			                    || m_ZIP != institution.ZIP || m_Country != institution.Country || m_Phones != institution.Phone
			                    || m_Email != institution.Email || m_ReportTemplate != institution.ReportTemplate)
			                {
			                m_InstitutionInfoChanged = -1;      // Previously entered information in controls has changed
			                }
			            else
			                {
			                m_InstitutionInfoChanged = 0;
			                }
			                
					// Outcomes: 0 disables Add and Update, 1 enables both, and -1 enables only
					// Update, because the name still matches the selected record.
					switch (m_InstitutionInfoChanged)
					    {
					    case 0:     // no changes at all
					        m_ButtonAdd.Enabled = false;
					        m_ButtonUpdate.Enabled = false;
					        break;
					    case 1:     // All controls are used to entry a different institution
					        m_ButtonAdd.Enabled = true;
					        m_ButtonUpdate.Enabled = true;
					        break;
					    case -1:    // The institution is loaded and then some changes are made
					        m_ButtonAdd.Enabled = false;
					        m_ButtonUpdate.Enabled = true;
					        break;
					    default:
					        break;
					    }
			            }
			        }			    
			    }

			/// <summary>
			/// Assigning a text box raises its TextChanged handler when the text differs. That
			/// handler copies the same value back and reruns RefreshButtons, so the m_ fields must
			/// be set before this call.
			/// </summary>
			private void UpdateControls()
			    {
			    m_TextBoxName.Text = m_Name;
			    m_TextBoxStreet.Text = m_Street;
			    m_TextBoxCity.Text = m_City;
			    m_TextBoxState.Text = m_State;
			    m_TextBoxZIP.Text = m_ZIP;
			    m_TextBoxCountry.Text = m_Country;
			    m_TextBoxPhones.Text = m_Phones;
			    m_TextBoxEmail.Text = m_Email;

			    reportTemplate = m_ReportTemplate;

			    UpdateInfoline();
			    }

			private void UpdateInfoline()
			    {
			    m_StatusBarPanelInstitution.Text = "Institution appearance in the Report:   " + GetAppearanceInReport();
			    }


			/// <summary>
			/// Clears the working copy for a new entry, including dropping the template.
			/// </summary>
			private void ResetAllMembers()
			    {
			    m_Name  = "";
			    m_Street  = "";
			    m_City = "";
			    m_State  = "";
			    m_ZIP  = "";
			    m_Country = "USA";
			    m_Phones = "";
			    m_Email  = "";
			    m_ReportTemplate = null;
			    }

			// Returns a string that is shown to the user in the Report
			private string GetAppearanceInReport()
			    {
				// With m_Name "Clinic" and m_State "NY" this yields "Clinic, NY". Empty fields
				// still yield ", ".
				return m_Name + ", " + m_State;
			    }

			private void UpdateInstitutionsList(string name)	// selects one of
			                                                    // a) name = null - the first item in the list
			                                                    // b) name = "NEW" - NEW item if possible
			                                                    // c) - item of the given name otherwise
			    {
			    // If the reporter has no array, the list keeps its previous items.
			    InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
 			    if(null == institutionsArray)
		            {
		            return;
		            }

			    // Suspends redrawing while the list is cleared and refilled.
			    m_ListBoxExistingInstitutions.BeginUpdate();
			    m_ListBoxExistingInstitutions.Items.Clear();

			    foreach(CInstitution institution in institutionsArray.List )
				    {
				    m_ListBoxExistingInstitutions.Items.Add((object)institution);
				    }

                // Any non-empty name, "NEW" included, is looked up with IndexByName. When it is
                // not found, the rebuilt list has no selection.
                if(name != null && name != "")
                    {
                    int iIndex = institutionsArray.IndexByName(name);
                    // Uses the array index as the list index, which relies on the list being
                    // filled from institutionsArray.List in the same order. The bounds check drops
                    // the -1 "not found" result.
                    if(0<=iIndex && iIndex<m_ListBoxExistingInstitutions.Items.Count)
                        {
                        m_ListBoxExistingInstitutions.SelectedIndex = iIndex;
                        }
                    }
                else
                    {
                    if(institutionsArray.List.Count>0)
                        {
                        m_ListBoxExistingInstitutions.SelectedIndex = 0;
                        }
                    }

                m_ListBoxExistingInstitutions.EndUpdate();
			    }

			/// <summary>
			/// Resets the fields and text boxes while m_New is still false, then sets m_New so
			/// RefreshButtons keeps Add off until a name is entered. The focus lets the user type
			/// the name directly.
			/// </summary>
			private void CreateNewInstitution()
			    {
				ResetAllMembers();
				UpdateControls();

			    m_New = true;
			    RefreshButtons();

				m_TextBoxName.Focus();
			    }


			// Checks whether or not the institution information has been changed and updates the database if yes and user agrees
			private void UpdateInstitutionInfoInDatabase()
			    {
				// Prompts only for an existing entry with recorded edits. A new entry is saved
				// only through Add.
				if(0 != m_InstitutionInfoChanged && !m_New)
				    {
					DialogResult result = MessageBox.Show(
						"Institution information for '" + m_Name + "' has been changed.\n\n" +
						"Do you want to save it?",
						"Edit institution",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);

					if(DialogResult.Yes == result)
					    {
						InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
						// Cleared before saving, so the list reload below does not ask again.
						m_InstitutionInfoChanged = 0;
					    
						// The lookup uses the edited name. A matching name updates that record in
						// place; a changed name inserts a new institution, and the entry that was
						// loaded is not changed here.
						int index = institutionsArray.IndexByName(m_Name);
					    if(index >= 0)
					        {
					        CInstitution institution = (CInstitution)institutionsArray[index];
							institution.Street = m_Street;
							institution.City = m_City;
							institution.State = m_State;
							institution.ZIP = m_ZIP;
							institution.Country = m_Country;
							institution.Phone = m_Phones;
							institution.Email = m_Email;
							institution.ReportTemplate = m_ReportTemplate;
					        institution.DBUpdate();
			    	        }
			       	else
			       	    {
			    	    CInstitution institution = new CInstitution(m_EegReportControl.EegReporter, m_Name, m_Street, m_City, m_State, m_ZIP, m_Country, m_Phones, null, m_Email);
						
						if(m_ReportTemplate != null)
						    {
							institution.ReportTemplate = m_ReportTemplate;
						    }

						institutionsArray.Add(institution);		// This calls DBInsert only if the item was not in institutionsArray yet
						// reload the list
						UpdateInstitutionsList(institution.Name);
			    	    }
			        }
			    }
			}


			/// <summary>
			/// Each text box handler copies its text into the matching field, reclassifies the
			/// changes and refreshes the infoline. This keeps the working copy current on every
			/// keystroke.
			/// </summary>
			private void m_TextBoxName_TextChanged(object sender, System.EventArgs e)
            {
				m_Name = m_TextBoxName.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxStreet_TextChanged(object sender, System.EventArgs e)
            {
				m_Street = m_TextBoxStreet.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxCity_TextChanged(object sender, System.EventArgs e)
            {
				m_City = m_TextBoxCity.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxState_TextChanged(object sender, System.EventArgs e)
            {
				m_State = m_TextBoxState.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxZIP_TextChanged(object sender, System.EventArgs e)
            {
				m_ZIP = m_TextBoxZIP.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxCountry_TextChanged(object sender, System.EventArgs e)
            {
				m_Country = m_TextBoxCountry.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxPhones_TextChanged(object sender, System.EventArgs e)
            {
				m_Phones = m_TextBoxPhones.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}

			private void m_TextBoxEmail_TextChanged(object sender, System.EventArgs e)
            {
				m_Email = m_TextBoxEmail.Text;
			    RefreshButtons();
			    UpdateInfoline();
		    	}



		    // Buttons
			private void m_ButtonAdd_Click(object sender, System.EventArgs e)
			    {
				// Does nothing when the reporter has no institution array.
				InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
    			if(null == institutionsArray)
		            {
		            return;
		            }
    			
			    // Cleared first, so the selection raised by the reload below does not trigger a
			    // save prompt.
			    m_InstitutionInfoChanged = 0;
				// We want to allow save of re-entered duplicate info for new institutions in case we have never had one
				CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
                // Creates a record only when nothing is selected or the trimmed typed name differs
                // from the selection. With the same name, the click has no effect.
                if(null==institution || institution.Name.Trim()!=m_TextBoxName.Text.Trim())
                    {
            	    institution = new CInstitution(m_EegReportControl.EegReporter, m_Name, m_Street, m_City, m_State, m_ZIP, m_Country, m_Phones, "", m_Email);
				
					if(m_ReportTemplate != null)
					    {
						institution.ReportTemplate = m_ReportTemplate;
					    }

					institutionsArray.Add(institution);		// This calls DBInsert only if the item was not in institutionsArray yet
					// reload the list
					UpdateInstitutionsList(m_Name);
					
					// Reloading the list selects the new entry when its name is found. The
					// selection handler then sets m_New back to false.
					RefreshButtons();
            	    }
			    }

			/// <summary>
			/// Writes the working copy into the selected institution, either in place or under a
			/// new name.
			/// </summary>
			private void m_ButtonUpdate_Click(object sender, System.EventArgs e)
			    {
				InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
    			if(null == institutionsArray)
		            {
		            return;
		            }
    			
			    // Cleared before any reload, so the selection handler does not prompt again.
			    m_InstitutionInfoChanged = 0;
				CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
                // Same name: the entry is updated in place. Different name: the selected object is
                // taken out of the array, renamed and added back, so Add treats it as new and
                // inserts it.
                if(null != institution && institution.Name.Trim()==m_TextBoxName.Text.Trim())
                    {
					institution.Street = m_Street;
					institution.City = m_City;
					institution.State = m_State;
					institution.ZIP = m_ZIP;
					institution.Country = m_Country;
					institution.Phone = m_Phones;
					institution.Email = m_Email;
					institution.ReportTemplate = m_ReportTemplate;
				    institution.DBUpdate();
				    
				    // Refreshes the text boxes and infoline from the fields that were just saved.
				    UpdateControls();
					}
				else if(null != institution)
					{
					institutionsArray.Remove(institution);
					institution.Name = m_Name;
					institution.Street = m_Street;
					institution.City = m_City;
					institution.State = m_State;
					institution.ZIP = m_ZIP;
					institution.Country = m_Country;
					institution.Phone = m_Phones;
					institution.Email = m_Email;
					institution.ReportTemplate = m_ReportTemplate;
					
					institutionsArray.Add(institution);		// This calls DBInsert only if the item was not in institutionsArray yet
					// reload the list
					UpdateInstitutionsList(institution.Name);
					}

					// Also runs when nothing is selected, in which case no record changes.
					RefreshButtons();
		    	}

			/// <summary>
			/// Deletes the selected institution from the database after confirmation, then reloads
			/// and selects a neighbouring entry.
			/// </summary>
			private void m_ButtonRemove_Click(object sender, System.EventArgs e)
            {
				CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
				if(null == institution)
				    {
				    return;
				    }

                DialogResult result = MessageBox.Show(
					"This action will be final and you cannot undo it. Do you want to proceed?",
					"Final database action",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Exclamation);

				if(DialogResult.No == result)
				    {
				    return;
				    }

				// select next or previous item
				int iIndex = m_ListBoxExistingInstitutions.SelectedIndex;
				// The neighbour's name is captured before the delete, because the reload changes
				// the indexes. With 3 items, removing index 2 selects index 1 and removing index 0
				// selects index 1; with 1 item the index drops to -1.
				if(iIndex >= m_ListBoxExistingInstitutions.Items.Count-1)
				    {
				    iIndex--;

				    }
				else
				    {
				    iIndex++;
				    }

				// Stays null when no neighbour exists, which leads to a blank new entry below.
				string name = null;

				if(iIndex >= 0)
				    {
				    name = ((CInstitution)m_ListBoxExistingInstitutions.Items[iIndex]).Name;
				    }


		    	// An entry with an empty name is not deleted, but the neighbour logic still runs.
		    	if(institution.Name != "")
		            {
					// The name is compared against a SQL literal, so its single quotes are
					// doubled.
					DatabaseUtil.DeleteFromTable(m_EegReportControl.EegReporter.Database, m_tblInstitutions, 
						"InstitutionName='" + institution.Name.Replace("'", "''") + "'");
					// Reloads the array from the database before rebuilding the list, so the
					// deleted row disappears.
					m_EegReportControl.EegReporter.InstitutionsArray.Load();
					UpdateInstitutionsList(name);
		            }

				if(name == null)
				    {
					CreateNewInstitution();
				    }


				RefreshButtons();
	    		}

			/// <summary>
			/// Runs on user clicks and on every programmatic selection, including the reloads done
			/// by Add, Update and Remove.
			/// </summary>
			private void m_ListBoxExistingInstitutions_SelectedIndexChanged(object sender, System.EventArgs e)
            {
				CInstitution institution = (CInstitution)m_ListBoxExistingInstitutions.SelectedItem;
				if(null != institution)
				    {
				    // Offers to save edits to the previously loaded entry while the m_ fields
				    // still hold them.
				    UpdateInstitutionInfoInDatabase();
				    // The save can rebuild the list and change the selection, so the clicked
				    // institution is selected again.
				    if(m_ListBoxExistingInstitutions.SelectedItem != institution)
				        {
				        m_ListBoxExistingInstitutions.SelectedItem = institution;
				        }
				    
					m_Name = institution.Name;
					m_Street = institution.Street;
					m_City = institution.City;
					m_State = institution.State;
					m_ZIP = institution.ZIP;
					m_Country = institution.Country;
					m_Phones = institution.Phone;
					m_Email = institution.Email;
					m_ReportTemplate = institution.ReportTemplate;
				    }
				// With no selection, this simply redisplays the current fields.
				UpdateControls();

				m_New=false;
			    RefreshButtons();
			   	}

			/// <summary>
			/// A double click acts like Select, so it saves pending edits and closes with OK.
			/// </summary>
			private void m_ListBoxExistingInstitutions_DoubleClick(object sender, System.EventArgs e)
            {
				m_ButtonSelect_Click(sender, e);
			    }

			/// <summary>
			/// Writes the template bytes to a new .doc file and asks the Word engine to preview it.
			/// </summary>
			private void buttonPreview_Click(object sender, System.EventArgs e)
			    {
                if(null == m_ReportTemplate)
                    {
    			    MessageBox.Show("No EEG Report template selected for this institution", "EEG Reporter");
	    		    return;
			    	}

				// The copy goes to the temporary folder when a report plugin exists, otherwise to the
				// user's application data folder. The GUID name makes each copy unique, and
				// CreateNew throws if the file already exists.
				string filename = Path.GetTempPath();
				if(null == m_EegReportControl.ReportPlugin)
					{
					filename = Application.UserAppDataPath + "\\";
					}

				// For example, the temp path plus a new GUID plus ".doc" gives a unique file name.
				filename = filename + System.Guid.NewGuid().ToString() + ".doc";
			
			 	// Wraps the whole template array so that WriteTo copies every byte into the new
			 	// file.
			 	MemoryStream reportStream = new MemoryStream(m_ReportTemplate, 0, m_ReportTemplate.Length);
            	FileStream outFile = new FileStream(filename, FileMode.CreateNew, FileAccess.Write);
            	reportStream.WriteTo(outFile);
		        reportStream.Close();

            	outFile.Close();
            
            // Previews only when a report with a Word engine exists and WordVersions contains
            // "14.0"; otherwise the file is written but not shown.
            if (m_EegReportControl.EegReport != null
                && m_EegReportControl.EegReport.WordReportEngine != null
                && WbWordReportEngine.WordVersions.IndexOf("14.0") != -1)
                m_EegReportControl.EegReport.WordReportEngine.PreviewWordTemplate(this, filename, "Preview Report Template");
			    }

			/// <summary>
			/// Loads a template file chosen by the user into the working copy. It is stored only by
			/// Add, Update or the save prompt.
			/// </summary>
			private void buttonBrowse_Click(object sender, System.EventArgs e)
			    {
				openFileDialog1.InitialDirectory = Application.CommonAppDataPath;
		       	DialogResult dialogResult = openFileDialog1.ShowDialog();
		       	if(DialogResult.OK == dialogResult) 
		    	    {
			       	string filename = openFileDialog1.FileName;

			       	FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
				   	reportTemplate = new byte[fs.Length];
				   	// Reads byte by byte up to the length taken at open, so the array is filled
				   	// exactly.
				   	for (int i = 0; i < fs.Length; i++)
				   	    {
					   	int b = fs.ReadByte();
					   	byte bt = (byte)b;
						reportTemplate[i] = bt;
				   	    }
			       	fs.Close();
				   	
		        	// The new array reference makes RefreshButtons report a change, which enables
		        	// Update for a loaded entry.
		        	m_ReportTemplate = reportTemplate;
				    
				    RefreshButtons();
			       	}		    
			    }

	    	/// <summary>
	    	/// Offers to save pending edits before closing with OK, while the list selection is
	    	/// still intact.
	    	/// </summary>
	    	private void m_ButtonSelect_Click(object sender, System.EventArgs e)
		    	{
				UpdateInstitutionInfoInDatabase();

			   	this.DialogResult = DialogResult.OK;
			   	m_GracefullCloseClicked = true;
			   	Close();
				}


			/// <summary>
			/// Same save prompt as Select, but the dialog closes with Cancel.
			/// </summary>
			private void buttonClose_Click(object sender, System.EventArgs e)
			    {
				UpdateInstitutionInfoInDatabase();

			   	this.DialogResult = DialogResult.Cancel;
			   	m_GracefullCloseClicked = true;
			   	this.Close();
			   	}


			private void m_ButtonNew_Click(object sender, System.EventArgs e)
			    {
				CreateNewInstitution();
			    }

			/// <summary>
			/// Handles closes that did not come through Select or Close, such as the window's close
			/// box.
			/// </summary>
			private void FormAddInstitution_Closing(object sender, System.ComponentModel.CancelEventArgs e)
			    {
				if(!m_GracefullCloseClicked)
				    {
				    UpdateInstitutionInfoInDatabase();
				    // Abort lets the caller tell this path apart from OK and Cancel.
				    this.DialogResult = DialogResult.Abort;
				    }
			    }
	    }
    #endregion
}
