/*
 * Shows one physician row from the "Physicians" table of a transaction's DataSet in a one-row
 * editable grid and writes the changes back when OK is clicked. The constructor builds the
 * controls, keeps the transaction, then binds the grid to a filtered DataView over that shared
 * table. Edits therefore go straight into the caller's DataSet, and buttonOK_Click pushes them to
 * the data source through the same transaction. Cancel runs no code of its own; it only closes the
 * dialog through its DialogResult.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// Summary description for FormEditRefMD.
    /// </summary>
    public class FormEditRefMD : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used as the table style's RowHeaderWidth, but RowHeadersVisible is false, so no row
        /// header is drawn.
        /// </summary>
        const int c_RowHeaderWidth = 20;

        /// <summary>
        /// Docked at the top with room for about one header and one data row, which matches the
        /// single row the filter selects.
        /// </summary>
        public System.Windows.Forms.DataGrid m_DataGrid;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPhysicianKey;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnLastName;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnFirstName;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnDegree;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnTitle;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnInstitution;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnStreet1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnStreet2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnCity;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnState;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnZIP;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnCountry;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPhone;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnFax;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnEMail;

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Supplies the DataSet, UpdateDataSource and Exception used by this form. Dispose does not
        /// dispose it, so it stays with the caller.
        /// </summary>
        private EEGDatabase.TransactionImpl	m_TransactionPhysicians = null;

        /// <summary>
        /// InitializeComponent must run first because SetupDataGrid sets widths on the column
        /// styles it creates. The transaction must also be stored before SetupDataGrid reads its
        /// DataSet.
        /// </summary>
        public FormEditRefMD(EEGDatabase.TransactionImpl transactionPhysicians, ListView listView)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_TransactionPhysicians = transactionPhysicians;

            SetupDataGrid(listView);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // When disposing is false, only the base class cleanup runs and components is left
            // alone.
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
            this.m_DataGrid = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumnPhysicianKey = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnLastName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnFirstName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnDegree = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnTitle = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnInstitution = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnStreet1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnStreet2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnCity = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnState = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnZIP = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnCountry = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnPhone = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnFax = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnEMail = new System.Windows.Forms.DataGridTextBoxColumn();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_DataGrid
            // 
            this.m_DataGrid.AllowNavigation = false;
            this.m_DataGrid.AllowSorting = false;
            this.m_DataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_DataGrid.CaptionVisible = false;
            this.m_DataGrid.DataMember = "";
            this.m_DataGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_DataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.m_DataGrid.Location = new System.Drawing.Point(0, 0);
            this.m_DataGrid.Name = "m_DataGrid";
            this.m_DataGrid.Size = new System.Drawing.Size(930, 36);
            this.m_DataGrid.TabIndex = 7;
            this.m_DataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                   this.dataGridTableStyle1});
            this.m_DataGrid.Leave += new System.EventHandler(this.m_DataGrid_Leave);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.AllowSorting = false;
            this.dataGridTableStyle1.DataGrid = this.m_DataGrid;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                                  this.dataGridTextBoxColumnPhysicianKey,
                                                                                                                  this.dataGridTextBoxColumnLastName,
                                                                                                                  this.dataGridTextBoxColumnFirstName,
                                                                                                                  this.dataGridTextBoxColumnDegree,
                                                                                                                  this.dataGridTextBoxColumnTitle,
                                                                                                                  this.dataGridTextBoxColumnInstitution,
                                                                                                                  this.dataGridTextBoxColumnStreet1,
                                                                                                                  this.dataGridTextBoxColumnStreet2,
                                                                                                                  this.dataGridTextBoxColumnCity,
                                                                                                                  this.dataGridTextBoxColumnState,
                                                                                                                  this.dataGridTextBoxColumnZIP,
                                                                                                                  this.dataGridTextBoxColumnCountry,
                                                                                                                  this.dataGridTextBoxColumnPhone,
                                                                                                                  this.dataGridTextBoxColumnFax,
                                                                                                                  this.dataGridTextBoxColumnEMail});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Physicians";
            this.dataGridTableStyle1.RowHeadersVisible = false;
            this.dataGridTableStyle1.RowHeaderWidth = c_RowHeaderWidth;
            // 
            // dataGridTextBoxColumnPhysicianKey
            // 
            this.dataGridTextBoxColumnPhysicianKey.Format = "";
            this.dataGridTextBoxColumnPhysicianKey.FormatInfo = null;
            this.dataGridTextBoxColumnPhysicianKey.HeaderText = "ID";
            this.dataGridTextBoxColumnPhysicianKey.MappingName = "PhysicianKey";
            this.dataGridTextBoxColumnPhysicianKey.NullText = "";
            this.dataGridTextBoxColumnPhysicianKey.ReadOnly = true;
            this.dataGridTextBoxColumnPhysicianKey.Width = 38;
            // 
            // dataGridTextBoxColumnLastName
            // 
            this.dataGridTextBoxColumnLastName.Format = "";
            this.dataGridTextBoxColumnLastName.FormatInfo = null;
            this.dataGridTextBoxColumnLastName.HeaderText = "Last name";
            this.dataGridTextBoxColumnLastName.MappingName = "LastName";
            this.dataGridTextBoxColumnLastName.NullText = "";
            this.dataGridTextBoxColumnLastName.Width = 68;
            // 
            // dataGridTextBoxColumnFirstName
            // 
            this.dataGridTextBoxColumnFirstName.Format = "";
            this.dataGridTextBoxColumnFirstName.FormatInfo = null;
            this.dataGridTextBoxColumnFirstName.HeaderText = "First name";
            this.dataGridTextBoxColumnFirstName.MappingName = "FirstName";
            this.dataGridTextBoxColumnFirstName.NullText = "";
            this.dataGridTextBoxColumnFirstName.Width = 68;
            // 
            // dataGridTextBoxColumnDegree
            // 
            this.dataGridTextBoxColumnDegree.Format = "";
            this.dataGridTextBoxColumnDegree.FormatInfo = null;
            this.dataGridTextBoxColumnDegree.HeaderText = "Degree";
            this.dataGridTextBoxColumnDegree.MappingName = "Degree";
            this.dataGridTextBoxColumnDegree.NullText = "";
            this.dataGridTextBoxColumnDegree.Width = 20;
            // 
            // dataGridTextBoxColumnTitle
            // 
            this.dataGridTextBoxColumnTitle.Format = "";
            this.dataGridTextBoxColumnTitle.FormatInfo = null;
            this.dataGridTextBoxColumnTitle.HeaderText = "Title";
            this.dataGridTextBoxColumnTitle.MappingName = "Title";
            this.dataGridTextBoxColumnTitle.NullText = "";
            this.dataGridTextBoxColumnTitle.Width = 79;
            // 
            // dataGridTextBoxColumnInstitution
            // 
            this.dataGridTextBoxColumnInstitution.Format = "";
            this.dataGridTextBoxColumnInstitution.FormatInfo = null;
            this.dataGridTextBoxColumnInstitution.HeaderText = "Institution";
            this.dataGridTextBoxColumnInstitution.MappingName = "Institution";
            this.dataGridTextBoxColumnInstitution.NullText = "";
            this.dataGridTextBoxColumnInstitution.Width = 94;
            // 
            // dataGridTextBoxColumnStreet1
            // 
            this.dataGridTextBoxColumnStreet1.Format = "";
            this.dataGridTextBoxColumnStreet1.FormatInfo = null;
            this.dataGridTextBoxColumnStreet1.HeaderText = "Street1";
            this.dataGridTextBoxColumnStreet1.MappingName = "Street1";
            this.dataGridTextBoxColumnStreet1.NullText = "";
            this.dataGridTextBoxColumnStreet1.Width = 90;
            // 
            // dataGridTextBoxColumnStreet2
            // 
            this.dataGridTextBoxColumnStreet2.Format = "";
            this.dataGridTextBoxColumnStreet2.FormatInfo = null;
            this.dataGridTextBoxColumnStreet2.HeaderText = "Street2";
            this.dataGridTextBoxColumnStreet2.MappingName = "Street2";
            this.dataGridTextBoxColumnStreet2.NullText = "";
            this.dataGridTextBoxColumnStreet2.Width = 56;
            // 
            // dataGridTextBoxColumnCity
            // 
            this.dataGridTextBoxColumnCity.Format = "";
            this.dataGridTextBoxColumnCity.FormatInfo = null;
            this.dataGridTextBoxColumnCity.HeaderText = "City";
            this.dataGridTextBoxColumnCity.MappingName = "City";
            this.dataGridTextBoxColumnCity.NullText = "";
            this.dataGridTextBoxColumnCity.Width = 66;
            // 
            // dataGridTextBoxColumnState
            // 
            this.dataGridTextBoxColumnState.Format = "";
            this.dataGridTextBoxColumnState.FormatInfo = null;
            this.dataGridTextBoxColumnState.HeaderText = "State";
            this.dataGridTextBoxColumnState.MappingName = "State";
            this.dataGridTextBoxColumnState.NullText = "";
            this.dataGridTextBoxColumnState.Width = 41;
            // 
            // dataGridTextBoxColumnZIP
            // 
            this.dataGridTextBoxColumnZIP.Format = "";
            this.dataGridTextBoxColumnZIP.FormatInfo = null;
            this.dataGridTextBoxColumnZIP.HeaderText = "ZIP";
            this.dataGridTextBoxColumnZIP.MappingName = "ZIP";
            this.dataGridTextBoxColumnZIP.NullText = "";
            this.dataGridTextBoxColumnZIP.Width = 43;
            // 
            // dataGridTextBoxColumnCountry
            // 
            this.dataGridTextBoxColumnCountry.Format = "";
            this.dataGridTextBoxColumnCountry.FormatInfo = null;
            this.dataGridTextBoxColumnCountry.HeaderText = "Country";
            this.dataGridTextBoxColumnCountry.MappingName = "Country";
            this.dataGridTextBoxColumnCountry.NullText = "USA";
            this.dataGridTextBoxColumnCountry.Width = 63;
            // 
            // dataGridTextBoxColumnPhone
            // 
            this.dataGridTextBoxColumnPhone.Format = "";
            this.dataGridTextBoxColumnPhone.FormatInfo = null;
            this.dataGridTextBoxColumnPhone.HeaderText = "Phone";
            this.dataGridTextBoxColumnPhone.MappingName = "Phone";
            this.dataGridTextBoxColumnPhone.NullText = "";
            this.dataGridTextBoxColumnPhone.Width = 66;
            // 
            // dataGridTextBoxColumnFax
            // 
            this.dataGridTextBoxColumnFax.Format = "";
            this.dataGridTextBoxColumnFax.FormatInfo = null;
            this.dataGridTextBoxColumnFax.HeaderText = "Fax";
            this.dataGridTextBoxColumnFax.MappingName = "Fax";
            this.dataGridTextBoxColumnFax.NullText = "";
            this.dataGridTextBoxColumnFax.Width = 42;
            // 
            // dataGridTextBoxColumnEMail
            // 
            this.dataGridTextBoxColumnEMail.Format = "";
            this.dataGridTextBoxColumnEMail.FormatInfo = null;
            this.dataGridTextBoxColumnEMail.HeaderText = "E-mail";
            this.dataGridTextBoxColumnEMail.MappingName = "EMail";
            this.dataGridTextBoxColumnEMail.NullText = "";
            this.dataGridTextBoxColumnEMail.Width = 64;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(384, 40);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(472, 40);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormEditRefMD
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(930, 63);
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.m_DataGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormEditRefMD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Referring Physician";
            this.Leave += new System.EventHandler(this.FormEditRefMD_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void SetupDataGrid(ListView listView)
        {
            // The grid's table style has MappingName "Physicians", so it applies only because the
            // view below is built over the table of that name.
            System.Data.DataSet dataSet = m_TransactionPhysicians.DataSet;

            // At least one item must be selected, or this throws. Only the first selected item is
            // edited.
            ListViewItem listViewItem = listView.SelectedItems[0];

            // The first six list view column widths are copied so the grid lines up with the list.
            // The list view needs at least six columns in this order. The other grid columns keep
            // their designer widths.
            dataGridTableStyle1.GridColumnStyles["PhysicianKey"].Width = listView.Columns[0].Width;
            dataGridTableStyle1.GridColumnStyles["LastName"].Width = listView.Columns[1].Width;
            dataGridTableStyle1.GridColumnStyles["FirstName"].Width = listView.Columns[2].Width;
            dataGridTableStyle1.GridColumnStyles["Degree"].Width = listView.Columns[3].Width;
            dataGridTableStyle1.GridColumnStyles["Title"].Width = listView.Columns[4].Width;
            dataGridTableStyle1.GridColumnStyles["Institution"].Width = listView.Columns[5].Width;

            // The item's text must be the PhysicianKey value. It is placed into the filter
            // expression as is, without quotes.
            string strFilter = "PhysicianKey=" + listViewItem.Text;
            // CurrentRows leaves deleted rows out of the view.
            System.Data.DataView dataView = new System.Data.DataView(dataSet.Tables["Physicians"], strFilter, "PhysicianKey", DataViewRowState.CurrentRows);
            // This allows in-place edits. The ID column stays read-only through its column style,
            // not through the view.
            dataView.AllowEdit = true;
            // The grid cannot add rows. Edits change the existing row of the shared Physicians
            // table in place, before OK is clicked.
            dataView.AllowNew = false;
            // The DataSource is set last, after the column widths, so the grid is first laid out
            // with the copied widths.
            this.m_DataGrid.DataSource = dataView;
        }

        /// <summary>
        /// This empty handler is subscribed in InitializeComponent. Removing it also means removing
        /// that subscription.
        /// </summary>
        private void m_DataGrid_Leave(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// This empty handler is also subscribed in InitializeComponent, to the form's Leave event.
        /// </summary>
        private void FormEditRefMD_Leave(object sender, System.EventArgs e)
        {

        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // AcceptChanges runs only after a successful update, so after a failure the row stays
            // marked as modified. The button's DialogResult still closes the dialog with OK in
            // both cases.
            if (m_TransactionPhysicians.UpdateDataSource("Physicians")) 
            {
                System.Data.DataSet ds = m_TransactionPhysicians.DataSet;
                // This accepts pending changes in every table of the DataSet, not only Physicians.
                ds.AcceptChanges();
            } 
            else 
            {
                // The message box text is a fixed prefix, a blank line, then the exception's
                // message, for example "Cannot update the database." followed by the reason the
                // update failed.
                Exception ex = m_TransactionPhysicians.Exception;
                string strText = "Cannot update the database.\n\n" + ex.Message;
                MessageBox.Show(strText, "EEG Reporter");
            }
        }

    }
}
