/*
 * Shows the physician rows of the report's physician transaction in a checkable list. The user can
 * add, edit or delete rows, and each change is written back to the database straight away. The
 * checked physicians are returned to the caller. The constructor fills the list and sets the
 * read-only state. The first activation then ticks the physicians already on the report, and only
 * after that is the check-limit handler attached. Add, edit and delete all end by rebuilding the
 * list from the data set and re-ticking the report's physicians.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;

namespace EEGControls
{
	public class FormSelectRefMD : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ColumnHeader columnHeaderID;
        private System.Windows.Forms.ColumnHeader columnHeaderFN;
        private System.Windows.Forms.ColumnHeader columnHeaderLN;
        private System.Windows.Forms.ColumnHeader columnHeaderDegree;
        private System.Windows.Forms.ColumnHeader columnHeaderTitle;
        private System.Windows.Forms.ColumnHeader columnHeaderInstitution;
        private System.Windows.Forms.ColumnHeader columnHeaderStreet1;
        private System.Windows.Forms.ColumnHeader columnHeaderStreet2;
        private System.Windows.Forms.ColumnHeader columnHeaderCity;
        private System.Windows.Forms.ColumnHeader columnHeaderState;
        private System.Windows.Forms.ColumnHeader columnHeaderZIP;
        private System.Windows.Forms.ColumnHeader columnHeaderCountry;
        private System.Windows.Forms.ColumnHeader columnHeaderPhone;
        private System.Windows.Forms.ColumnHeader columnHeaderFax;
        private System.Windows.Forms.ColumnHeader columnHeaderEMail;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Sub-item order is ID, last name, first name, degree, title, institution, street 1,
		/// street 2, city, state, ZIP, country, phone, fax, e-mail. RefreshListView writes this
		/// order, and SetCheckMarks and buttonSelect_Click read it back by index, so all three must
		/// change together.
		/// </summary>
		private System.Windows.Forms.ListView m_ListView;
		private System.Windows.Forms.ContextMenu m_ContextMenu;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.MenuItem menuItemAdd;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonSelect;
		/// <summary>
		/// Supplies the EegReporter, with its database and physician transaction, and the report's
		/// referring physicians used for pre-ticking.
		/// </summary>
		private EegReportControl m_EegReportControl = null;
		private ArrayList m_PhysicianList = null;
		/// <summary>
		/// Maximum number of ticked rows, enforced by m_ListView_ItemCheck; the constructor always
		/// overwrites this default.
		/// </summary>
		private int m_CheckedLimit = 3;  // Allowed checked items
		/// <summary>
		/// Position in m_PhysicianList of the first checked row that was also selected when the
		/// list was confirmed, or -1 for none.
		/// </summary>
		private int m_PhysicianSelectedIndex = -1;
        public FormSelectRefMD(EegReportControl eegReportControl, int checkedLimit)
		{
			InitializeComponent();
			// The sorter starts on the ID column with Order -1.
			ListViewPhyItemComparer lvic = new ListViewPhyItemComparer();
			lvic.Column = 0;
			lvic.Order = -1;
			m_ListView.ListViewItemSorter = lvic;
			m_EegReportControl = eegReportControl;
			m_CheckedLimit = checkedLimit;
			m_PhysicianList = new ArrayList();
			// -1 asks for no pre-selected row.
			RefreshListView(-1);
			SetupContextMenuAndCaption();

		}

		/// <summary>
		/// The form's own list, filled only when "Refer All Checked" is pressed; it stays empty if
		/// the dialog is cancelled.
		/// </summary>
		public ArrayList PhysycianList { get {return m_PhysicianList;} }
		public int PhysicianSelectedIndex { get {return m_PhysicianSelectedIndex;} }

		/// <summary>
		/// Rebuilds the list items from the "Physicians" table, one per row whose PhysicianKey is
		/// not DBNull, loading each physician through CPhysician by key. Passing an ID selects that
		/// row so EditSelectedReferringPhysician acts on it; -1 selects nothing. If the data set or
		/// table is missing, the method returns before touching the list, so the old items stay.
		/// Because the items are recreated, their check boxes start clear, and callers follow with
		/// SetCheckMarks.
		/// </summary>
		private void RefreshListView(int selectedId)
		{
		    System.Data.DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
		    if(dataSet == null)
				return;

		    System.Data.DataTable dataTable = dataSet.Tables["Physicians"];
		    if(dataTable == null)
				return;
				
			m_ListView.SelectedItems.Clear();
			m_ListView.BeginUpdate();
			m_ListView.Items.Clear();
			int i = 0;
			foreach(System.Data.DataRow dataRow in dataTable.Rows)
			{
				object obj = dataRow["PhysicianKey"];
				if(obj != System.DBNull.Value)
				{
					int id = (int)obj;
					CPhysician ePhysician = new CPhysician(m_EegReportControl.EegReporter, "PhysicianKey=" + id);
					System.Windows.Forms.ListViewItem iLi = new System.Windows.Forms.ListViewItem (ePhysician.ID.ToString());
					iLi.SubItems.Add(ePhysician.LastName);
					iLi.SubItems.Add(ePhysician.FirstName);
					iLi.SubItems.Add(ePhysician.Degree);
					iLi.SubItems.Add(ePhysician.Title);
					iLi.SubItems.Add(ePhysician.Institution);
					iLi.SubItems.Add(ePhysician.Street1);
					iLi.SubItems.Add(ePhysician.Street2);
					iLi.SubItems.Add(ePhysician.City);
					iLi.SubItems.Add(ePhysician.State);
					iLi.SubItems.Add(ePhysician.Zip);
					iLi.SubItems.Add(ePhysician.Country);
					iLi.SubItems.Add(ePhysician.Phone);
					iLi.SubItems.Add(ePhysician.Fax);
					iLi.SubItems.Add(ePhysician.EMail);
					if(selectedId != -1 && ePhysician.ID == selectedId)
					{
						iLi.Selected = true;
					}
					m_ListView.Items.Add(iLi);
				}
				i++;
			}
			m_ListView.EndUpdate();
			// Reset on every rebuild; only buttonSelect_Click sets it again.
			m_PhysicianSelectedIndex = -1;
		}

		/// <summary>
		/// Ticks each row whose ID, last name and first name, read back from the item text, match
		/// one of the report's referring physicians through CPhysician.GetPhysicianByFullName. It
		/// only sets ticks and never clears one. An ID text that is not an integer makes int.Parse
		/// throw.
		/// </summary>
		private void SetCheckMarks()
		{
			for (int i = 0; i < m_ListView.Items.Count; i++)
			{
				ListViewItem ls = m_ListView.Items[i];
				CPhysician cp = new CPhysician(m_EegReportControl.EegReporter);
				cp.ID = int.Parse(ls.Text);
				cp.LastName = ls.SubItems[1].Text;
				cp.FirstName = ls.SubItems[2].Text;

				if (CPhysician.GetPhysicianByFullName(m_EegReportControl.ReportReferringPhysicians, cp)!=null)
				{
					m_ListView.Items[i].Checked = true;
				}
			}
		}

		private void SetupContextMenuAndCaption()
		{
		    // READONLY or CLOSED disables all six edit controls and marks the caption; any other
		    // status enables them. This runs only from the constructor, so the suffix is added
		    // once.
		    if (m_EegReportControl.EegReporter.TransactionPhysicians.RecordStatus.m_RecordStatus == 
				EEGDatabase.RecordStatusEnum.READONLY || 
				m_EegReportControl.EegReporter.TransactionPhysicians.RecordStatus.m_RecordStatus == 
				EEGDatabase.RecordStatusEnum.CLOSED)
		    {
				menuItemAdd.Enabled = false;
				menuItemEdit.Enabled = false;
				menuItemRemove.Enabled = false;
				buttonAdd.Enabled = false;
				buttonEdit.Enabled = false;
				buttonDelete.Enabled = false;
				Text = Text + " [Read Only]";
		    }
		    else
		    {
				menuItemAdd.Enabled = true;
				menuItemEdit.Enabled = true;
				menuItemRemove.Enabled = true;
				buttonAdd.Enabled = true;
				buttonEdit.Enabled = true;
				buttonDelete.Enabled = true;
		    }
		}

		/// <summary>
		/// Inserts an empty row keyed by the database's first unused PhysicianKey and writes it out
		/// before any details are entered. The list is then rebuilt with that key selected, which
		/// is what makes EditSelectedReferringPhysician pick the new row. If that edit is cancelled
		/// or fails, the row is deleted and the deletion written out. If the first write fails, a
		/// warning shows the transaction's exception message and the list is not rebuilt.
		/// </summary>
		private void AddNewReferringPhysician()
		{
		    System.Data.DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
		    System.Data.DataRow newRow = dataSet.Tables["Physicians"].NewRow();
		    int firstUnusedId = m_EegReportControl.EegReporter.Database.GetFirstUnusedID("tblPhysicians", "PhysicianKey");
		    newRow["PhysicianKey"] = firstUnusedId;
		    dataSet.Tables["Physicians"].Rows.Add(newRow);
		    if(m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians"))
		    {
				// AcceptChanges after a successful write marks the rows unchanged, so the next
				// UpdateDataSource sends only later changes.
				dataSet.AcceptChanges();
				RefreshListView(firstUnusedId);
				SetCheckMarks();
				if(!EditSelectedReferringPhysician())
				{
				    newRow.Delete();
				    m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
				    dataSet.AcceptChanges();
				    RefreshListView(-1);
				    SetCheckMarks();
				}
			}
		    else
		    {
				string msg = "Cannot update database table 'tblPhysicians'.\n\n" + 
					m_EegReportControl.EegReporter.TransactionPhysicians.Exception.Message;
				System.Windows.Forms.MessageBox.Show(msg, "EEG Reporter", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Warning);
		    }
		}

		/// <summary>
		/// For each selected item, finds its row by PhysicianKey, marks it deleted and writes the
		/// table out; an item with no matching row is skipped. A successful write rebuilds the list
		/// with nothing selected and re-ticks the report's physicians. A failed write shows the
		/// transaction's exception message.
		/// </summary>
		private void DeleteSelectedReferringPhysician()
		{
		    if (m_ListView.SelectedItems.Count == 0)
		    {
				System.Windows.Forms.MessageBox.Show("No referring physicians selected to delete", "EEG Reporter");
				return;
		    }

		    foreach(System.Windows.Forms.ListViewItem iLi in m_ListView.SelectedItems)
		    {
			string id = iLi.SubItems[0].Text;
			System.Data.DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
			System.Data.DataRow[] dataRow = dataSet.Tables["Physicians"].Select("PhysicianKey=" + id);
			if(dataRow.Length == 0)
				continue;
			dataRow[0].Delete();
			if (m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians"))
			{
			    dataSet.AcceptChanges();
			    RefreshListView(-1);
			    SetCheckMarks();
			}
		    else
		    {
				string msg = "Cannot update database table 'tblPhysicians'.\n\n" + 
				    m_EegReportControl.EegReporter.TransactionPhysicians.Exception.Message;
				System.Windows.Forms.MessageBox.Show(msg, "EEG Reporter", 
				    System.Windows.Forms.MessageBoxButtons.OK, 
				    System.Windows.Forms.MessageBoxIcon.Warning);
		    }
		}
		}

		/// <summary>
		/// Allows editing only when exactly one row is selected; zero or several show a message and
		/// return false. The list view itself is handed to FormEditRefMD together with the
		/// transaction. Returns true only when that dialog ends with OK, after rebuilding the list.
		/// AddNewReferringPhysician uses a false result to remove the row it just inserted.
		/// </summary>
		private bool EditSelectedReferringPhysician()
		{
		    if (m_ListView.SelectedItems.Count == 0)
		    {
				System.Windows.Forms.MessageBox.Show("No referring physicians selected to edit", "EEG Reporter");
				return false;
		    }
		    if (m_ListView.SelectedItems.Count > 1)
		    {
				System.Windows.Forms.MessageBox.Show("Please, select just one referring physician to edit", "EEG Reporter");
				return false;
		    }
		    FormEditRefMD frm = new FormEditRefMD(m_EegReportControl.EegReporter.TransactionPhysicians, m_ListView);
		    System.Windows.Forms.DialogResult result = frm.ShowDialog();
		    if(result == System.Windows.Forms.DialogResult.OK)
		    {
				RefreshListView(-1);
				SetCheckMarks();
				return true;
		    }
		    return false;
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSelectRefMD));
            this.m_ListView = new System.Windows.Forms.ListView();
            this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFN = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLN = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDegree = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderInstitution = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStreet1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStreet2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCity = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderZIP = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCountry = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPhone = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFax = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEMail = new System.Windows.Forms.ColumnHeader();
            this.m_ContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemRemove = new System.Windows.Forms.MenuItem();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_ListView
            // 
            this.m_ListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ListView.CheckBoxes = true;
            this.m_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderID,
            this.columnHeaderLN,
            this.columnHeaderFN,
            this.columnHeaderDegree,
            this.columnHeaderTitle,
            this.columnHeaderInstitution,
            this.columnHeaderStreet1,
            this.columnHeaderStreet2,
            this.columnHeaderCity,
            this.columnHeaderState,
            this.columnHeaderZIP,
            this.columnHeaderCountry,
            this.columnHeaderPhone,
            this.columnHeaderFax,
            this.columnHeaderEMail});
            this.m_ListView.ContextMenu = this.m_ContextMenu;
            this.m_ListView.FullRowSelect = true;
            this.m_ListView.GridLines = true;
            this.m_ListView.Location = new System.Drawing.Point(8, 8);
            this.m_ListView.Name = "m_ListView";
            this.m_ListView.Size = new System.Drawing.Size(936, 296);
            this.m_ListView.TabIndex = 0;
            this.toolTip1.SetToolTip(this.m_ListView, "Right mouse click for edit options");
            this.m_ListView.View = System.Windows.Forms.View.Details;
            this.m_ListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_ListView_MouseUp);
            this.m_ListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.m_ListView_ColumnClick);
            // 
            // columnHeaderID
            // 
            this.columnHeaderID.Text = "#";
            this.columnHeaderID.Width = 38;
            // 
            // columnHeaderFN
            // 
            this.columnHeaderFN.Text = "First name";
            this.columnHeaderFN.Width = 68;
            // 
            // columnHeaderLN
            // 
            this.columnHeaderLN.Text = "Last name";
            this.columnHeaderLN.Width = 68;
            // 
            // columnHeaderDegree
            // 
            this.columnHeaderDegree.Text = "Degree";
            this.columnHeaderDegree.Width = 50;
            // 
            // columnHeaderTitle
            // 
            this.columnHeaderTitle.Text = "Title";
            this.columnHeaderTitle.Width = 79;
            // 
            // columnHeaderInstitution
            // 
            this.columnHeaderInstitution.Text = "Institution";
            this.columnHeaderInstitution.Width = 94;
            // 
            // columnHeaderStreet1
            // 
            this.columnHeaderStreet1.Text = "Street1";
            this.columnHeaderStreet1.Width = 90;
            // 
            // columnHeaderStreet2
            // 
            this.columnHeaderStreet2.Text = "Street2";
            this.columnHeaderStreet2.Width = 56;
            // 
            // columnHeaderCity
            // 
            this.columnHeaderCity.Text = "City";
            this.columnHeaderCity.Width = 66;
            // 
            // columnHeaderState
            // 
            this.columnHeaderState.Text = "State";
            this.columnHeaderState.Width = 41;
            // 
            // columnHeaderZIP
            // 
            this.columnHeaderZIP.Text = "ZIP";
            this.columnHeaderZIP.Width = 43;
            // 
            // columnHeaderCountry
            // 
            this.columnHeaderCountry.Text = "Country";
            this.columnHeaderCountry.Width = 63;
            // 
            // columnHeaderPhone
            // 
            this.columnHeaderPhone.Text = "Phone";
            this.columnHeaderPhone.Width = 66;
            // 
            // columnHeaderFax
            // 
            this.columnHeaderFax.Text = "Fax";
            this.columnHeaderFax.Width = 42;
            // 
            // columnHeaderEMail
            // 
            this.columnHeaderEMail.Text = "EMail";
            this.columnHeaderEMail.Width = 49;
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAdd,
            this.menuItemEdit,
            this.menuItemRemove});
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Index = 0;
            this.menuItemAdd.Text = "Add...";
            this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Index = 1;
            this.menuItemEdit.Text = "Edit...";
            this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Index = 2;
            this.menuItemRemove.Text = "Delete";
            this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonSelect.Location = new System.Drawing.Point(376, 312);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(118, 23);
            this.buttonSelect.TabIndex = 1;
            this.buttonSelect.Text = "Refer All Checked";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(502, 312);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAdd.Location = new System.Drawing.Point(32, 312);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.TabIndex = 3;
            this.buttonAdd.Text = "Add ...";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEdit.Location = new System.Drawing.Point(112, 312);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.TabIndex = 4;
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDelete.Location = new System.Drawing.Point(192, 312);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.TabIndex = 5;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // FormSelectRefMD
            // 
            this.AcceptButton = this.buttonSelect;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(952, 341);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.m_ListView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSelectRefMD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Referring Physicians";
            this.Activated += new System.EventHandler(this.FormSelectRefMD_Activated);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// buttonCancel has DialogResult Cancel, so closing here reports Cancel and leaves
		/// m_PhysicianList untouched.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Builds m_PhysicianList from the checked rows in the order of the Items collection,
		/// filling each field from its sub-item position. Example: with row A checked, row B
		/// checked and selected, and row C unchecked, the list becomes A, B and the selected index
		/// is 1. Any exception while building a row's physician, such as an ID text that int.Parse
		/// rejects, leaves that row out without notice. The button's DialogResult is OK, so the
		/// caller sees OK after Close.
		/// </summary>
		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
		    m_PhysicianList.Clear();
		    m_PhysicianSelectedIndex = -1;
		    foreach(System.Windows.Forms.ListViewItem li in m_ListView.Items)
		    {
				if(li.Checked)
				{
				    try
				    {
						CPhysician physician = new CPhysician(m_EegReportControl.EegReporter);
						physician.ID = int.Parse(li.SubItems[0].Text);
						physician.LastName = li.SubItems[1].Text;
						physician.FirstName = li.SubItems[2].Text;
						physician.Degree = li.SubItems[3].Text;
						physician.Title = li.SubItems[4].Text;
						physician.Institution = li.SubItems[5].Text;
						physician.Street1 = li.SubItems[6].Text;
						physician.Street2 = li.SubItems[7].Text;
						physician.City = li.SubItems[8].Text;
						physician.State = li.SubItems[9].Text;
						physician.Zip = li.SubItems[10].Text;
						physician.Country = li.SubItems[11].Text;
						physician.Phone = li.SubItems[12].Text;
						physician.Fax = li.SubItems[13].Text;
						physician.EMail = li.SubItems[14].Text;
						m_PhysicianList.Add(physician);
						if(li.Selected && m_PhysicianSelectedIndex == -1)
						{
						    m_PhysicianSelectedIndex = m_PhysicianList.Count-1;
						}
				    }
				    catch
				    {
					}
				}
		    }
		    Close();
		}

		/// <summary>
		/// Vetoes a tick when CheckedItems already holds m_CheckedLimit items; the count reflects
		/// the state before this change. Example: with a limit of 3 and three rows ticked, ticking
		/// a fourth shows the message and restores its current state. Unticking is never blocked.
		/// </summary>
		private void m_ListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if(m_ListView.CheckedItems.Count >= m_CheckedLimit && e.NewValue == System.Windows.Forms.CheckState.Checked)
			{
				System.Windows.Forms.MessageBox.Show("Cannot check more than " + m_CheckedLimit + " items.\n\nUnselect unused items and try again.", "EEG Reporter");
				e.NewValue = e.CurrentValue;
			}
		}

		private void FormSelectRefMD_Activated(object sender, System.EventArgs e)
		{
			// The limit check is unhooked while the report's physicians are re-ticked, so
			// restoring marks never shows the limit message. This runs only on the first
			// activation, so later focus changes keep the user's ticks.
			this.Activated -= new System.EventHandler(this.FormSelectRefMD_Activated);
			// On this single run the handler has not been attached yet, and removing a delegate
			// that is not subscribed does nothing.
			m_ListView.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.m_ListView_ItemCheck);
			SetCheckMarks();
			m_ListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_ListView_ItemCheck);
		}

		private void m_ListView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void menuItemAdd_Click(object sender, System.EventArgs e)
		{
			AddNewReferringPhysician();
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			EditSelectedReferringPhysician();
		}

		private void menuItemRemove_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedReferringPhysician();
		}

		private void m_ListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Get the new sorting column.
			ListViewPhyItemComparer lvic = (ListViewPhyItemComparer)m_ListView.ListViewItemSorter;
			// Clicking the column already sorted negates Order, so -1 becomes 1 and back again.
			if (lvic.Column == e.Column)
			{
				// Reverse the current sort direction for this column.
				lvic.Order = -lvic.Order;
			}
			else
			{
				// Sort the new column by ascending order.
				lvic.Order = 1;
			}
			// The column is stored only after the order is chosen, because the comparison above
			// needs the previous column.
			lvic.Column = e.Column;
			// Sort.
			m_ListView.Sort();

		}

		/// <summary>
		/// The buttons repeat the context-menu actions, and SetupContextMenuAndCaption enables or
		/// disables both together.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			AddNewReferringPhysician();
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			EditSelectedReferringPhysician();
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedReferringPhysician();
		}
	}
}
