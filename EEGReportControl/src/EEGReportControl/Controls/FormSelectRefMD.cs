/*
 * A dialog that lists every row of the reporter's "Physicians" table and lets the user tick up to
 * a set number of referring physicians. When the physician transaction is writable, the user can
 * also add, edit or delete rows. Each change is saved through UpdateDataSource. The list is then
 * rebuilt from the table and the report's current referring physicians are re-checked by
 * SetCheckMarks. Pressing "Refer All Checked" copies the checked rows into new CPhysician objects
 * in PhysycianList and closes the dialog. ListViewPhyItemComparer sorts the list: the ID column as
 * numbers, the other columns as text.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using EEGDatabase;

using EEGReportControl.Services;


namespace EEGReportControl.Controls
{
	/// <summary>
	/// Summary description for SelectRefMD.
	/// </summary>
	public class FormSelectRefMD : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView m_ListView;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		private System.Windows.Forms.ColumnHeader columnHeaderFN;
		private System.Windows.Forms.ColumnHeader columnHeaderLN;
		private System.Windows.Forms.ContextMenu m_ContextMenu;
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
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.MenuItem menuItemAdd;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonSelect;
		
		/// <summary>
		/// Source of the physician transaction, the database and the report whose referring
		/// physicians are pre-checked.
		/// </summary>
		private EegReportControl m_EegReportControl = null;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Filled only by buttonSelect_Click; it stays empty when the dialog is cancelled.
		/// </summary>
		private ArrayList m_PhysicianList = null;
		/// <summary>
		/// The highest number of items that m_ListView_ItemCheck lets the user check at once.
		/// </summary>
		private int m_CheckedLimit = 3;
		/// <summary>
		/// An index into m_PhysicianList, not into the list view; -1 means no entry.
		/// </summary>
		private int m_PhysicianSelectedIndex = -1;
		/// <summary>
		/// Set on the first activation so the report's check marks are applied only once.
		/// </summary>
		private bool m_CheckMarksApplied = false;

		public FormSelectRefMD(EegReportControl eegReportControl, int checkedLimit)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Create an instance of a ListView column sorter and assign it
			// to the ListView control
			ListViewPhyItemComparer lvwColumnSorter = new ListViewPhyItemComparer();
			// Column 0 with Order -1 starts the list in ascending ID order, because the comparer
			// reverses the sign for the ID column.
			lvwColumnSorter.Column = 0;
			lvwColumnSorter.Order = -1;
			m_ListView.ListViewItemSorter = lvwColumnSorter;
			
			m_EegReportControl = eegReportControl;
			
			m_CheckedLimit = checkedLimit;
			m_PhysicianList = new ArrayList();
			// The list is filled before the form is shown, but check marks wait for the first
			// Activated event.
			RefreshListView(-1);

			SetupContextMenuAndCaption();
		}

		#region Properties

		/// <summary>
		/// The result of the dialog: one CPhysician per checked row, in the order the rows were
		/// displayed.
		/// </summary>
		public ArrayList PhysycianList
		{
			get { return m_PhysicianList; }
		}
		
		/// <summary>
		/// The position in PhysycianList of the first checked row that was also highlighted, or -1.
		/// </summary>
		public int PhysicianSelectedIndex
		{
			get { return m_PhysicianSelectedIndex; }
		}

		#endregion

		#region Other Methods

		/// <summary>
		/// Rebuilds every item from the table, so all check marks are lost; callers follow with
		/// SetCheckMarks. Each row with a non-null PhysicianKey is loaded by key into a CPhysician
		/// and shown as the ID plus 14 sub-items. These are in header order, which is also the
		/// order buttonSelect_Click reads back. If the dataset or table is missing, the current
		/// items are left untouched.
		/// </summary>
		private void RefreshListView(int selectedId) // referring MD
		{
			DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
			if (dataSet == null) return;
			DataTable dataTable = dataSet.Tables["Physicians"];
			if (dataTable == null) return;
			
			m_ListView.SelectedItems.Clear();
			m_ListView.BeginUpdate();
			m_ListView.Items.Clear();

			int i = 0;
			foreach (DataRow dataRow in dataTable.Rows)
			{
				object obj = dataRow["PhysicianKey"];
				if (obj != System.DBNull.Value)
				{
					CPhysician physician = new CPhysician(m_EegReportControl.EegReporter);
					physician.GetFromDataSet("PhysicianKey", (int)obj);
					ListViewItem listViewItem = new ListViewItem(physician.ID.ToString());
					listViewItem.SubItems.Add(physician.LastName);
					listViewItem.SubItems.Add(physician.FirstName);
					listViewItem.SubItems.Add(physician.Degree);
					listViewItem.SubItems.Add(physician.Title);
					listViewItem.SubItems.Add(physician.Institution);
					listViewItem.SubItems.Add(physician.Street1);
					listViewItem.SubItems.Add(physician.Street2);
					listViewItem.SubItems.Add(physician.City);
					listViewItem.SubItems.Add(physician.State);
					listViewItem.SubItems.Add(physician.Zip);
					listViewItem.SubItems.Add(physician.Country);
					listViewItem.SubItems.Add(physician.Phone);
					listViewItem.SubItems.Add(physician.Fax);
					listViewItem.SubItems.Add(physician.EMail);
					// Only the item whose ID equals selectedId is selected; -1 selects none, which
					// the edit flow uses to target a newly added row.
					if (selectedId != -1 && physician.ID == selectedId)
						listViewItem.Selected =true;
					m_ListView.Items.Add(listViewItem);
					
				}
				i++;
			}
			m_ListView.EndUpdate();

			// The rebuilt list invalidates any earlier result index; buttonSelect_Click sets it
			// again.
			m_PhysicianSelectedIndex = -1;
		}

		/// <summary>
		/// Only sets checks and never clears them, so it relies on RefreshListView having just
		/// created unchecked items. Each item gets a probe CPhysician built from its ID and names.
		/// The item is checked when CPhysician.FindPhysicianByID returns a match from the report's
		/// ReferringPhysicians.
		/// </summary>
		private void SetCheckMarks()
		{
			for (int i = 0; i < m_ListView.Items.Count; i++)
			{
				ListViewItem listViewItem = m_ListView.Items[i];
				
				CPhysician physician = new CPhysician(m_EegReportControl.EegReporter);
				// The text came from physician.ID.ToString in RefreshListView, so it parses back
				// to the ID.
				physician.ID = Int32.Parse(listViewItem.Text);
				physician.LastName = listViewItem.SubItems[1].Text;
				physician.FirstName = listViewItem.SubItems[2].Text;
				
				CPhysician physicianChecked = CPhysician.FindPhysicianByID(m_EegReportControl.EegReport.EditorID.Params.ReferringPhysicians.Items, physician);
				if (physicianChecked != null)
				{
					m_ListView.Items[i].Checked = true;
				
					ReportReferringPhysicians listSelectedItems = m_EegReportControl.EegReport.EditorID.Params.ReferringPhysicians;
					if (listSelectedItems.Items.Count > 0 && physicianChecked.ID == ((CPhysician)listSelectedItems.Items[0]).ID)
					{
						// Of all checked rows, only the report's first referring physician is
						// scrolled into view.
						m_ListView.Items[i].EnsureVisible();
					}
				}
			}
		}

		private void SetupContextMenuAndCaption()
		{
			// A record status of RecordReadOnly or RecordNone both count as read-only. In that
			// case all six add, edit and delete controls are disabled, but selecting and
			// cancelling stay available. Because this runs once from the constructor, the caption
			// suffix is appended once.
			bool isReadOnly = m_EegReportControl.EegReporter.TransactionPhysicians.RecordStatus.RecordStatusEnum == 
				RecordStatusEnum.RecordReadOnly ||
				m_EegReportControl.EegReporter.TransactionPhysicians.RecordStatus.RecordStatusEnum == RecordStatusEnum.RecordNone;

			menuItemAdd.Enabled = !isReadOnly;
			menuItemEdit.Enabled = !isReadOnly;
			menuItemRemove.Enabled = !isReadOnly;

			buttonAdd.Enabled = !isReadOnly;
			buttonEdit.Enabled = !isReadOnly;
			buttonDelete.Enabled = !isReadOnly;

			if (isReadOnly)
				this.Text = this.Text + " [Read Only]";
		}

		#endregion //Other Methods

		#region Services

		/// <summary>
		/// Adds the new physician.
		/// </summary>
		private void AddNewReferringPhysician()
		{
			// The new row is saved before the edit dialog opens, so the editor works on a stored
			// row. If the user cancels that edit, the row is deleted and the table is saved again.
			DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
			
			DataRow dataRow = dataSet.Tables["Physicians"].NewRow();

			// The key is assigned before the row is added, because the list is rebuilt and the new
			// item is selected by this key.
			int iD = m_EegReportControl.EegReporter.Database.GetFirstUnusedID("tblPhysicians", "PhysicianKey");
			dataRow["PhysicianKey"] = iD;
			dataSet.Tables["Physicians"].Rows.Add(dataRow);
			
			if (m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians"))
			{
				// AcceptChanges runs only after a successful save, marking the saved rows
				// Unchanged.
				dataSet.AcceptChanges();
				// Selecting the new ID gives EditSelectedReferringPhysician the single selected
				// item it requires.
				RefreshListView(iD);
				SetCheckMarks();
				// edit the new physician
				if (EditSelectedReferringPhysician() == false)
				{
					// user cancled edit
					dataRow.Delete();
					// The edit was cancelled and the new row has been marked deleted. The
					// table is saved and the list is rebuilt with no selection.
					m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
					dataSet.AcceptChanges();
					RefreshListView(-1);
					SetCheckMarks();
					return;
				}
			}
			else
			{
				// Failures show the transaction's stored exception message; the list is not
				// rebuilt.
				string mess = "Cannot update database table 'tblPhysicians'.\n\n" + 
					m_EegReportControl.EegReporter.TransactionPhysicians.Exception.Message;
				MessageBox.Show(mess, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Deletes the selected physician.
		/// </summary>
		private void DeleteSelectedReferringPhysician()
		{
			// Each selected item is deleted and saved separately, and the list is rebuilt after
			// every successful save.
			if (m_ListView.SelectedItems.Count == 0) // no items selected
			{
				MessageBox.Show("No referring physicians selected to delete", "EEG Reporter");
				return;
			}

			foreach (ListViewItem listViewItem in m_ListView.SelectedItems)
			{
				string iDNumber = listViewItem.SubItems[0].Text;

				DataSet dataSet = m_EegReportControl.EegReporter.TransactionPhysicians.DataSet;
				// The filter uses the ID text shown in the list, which RefreshListView wrote from
				// the integer key; only the first matching row is deleted.
				DataRow[] dataRows = dataSet.Tables["Physicians"].Select("PhysicianKey=" + iDNumber);
				if (dataRows.Length > 0)
				{
					dataRows[0].Delete();
					if (m_EegReportControl.EegReporter.TransactionPhysicians.UpdateDataSource("Physicians"))
					{
						dataSet.AcceptChanges();
						RefreshListView(-1);
						SetCheckMarks();
					}
					else
					{
						string mess = "Cannot update database table 'tblPhysicians'.\n\n" + 
							m_EegReportControl.EegReporter.TransactionPhysicians.Exception.Message;
						MessageBox.Show(mess, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
		}

		/// <summary>
		/// Edits the selected physician.
		/// </summary>
		private bool EditSelectedReferringPhysician()
		{
			// Returns true only when exactly one item is selected and FormEditRefMD closes with
			// OK. FormEditRefMD receives the transaction and the list view itself.
			// AddNewReferringPhysician relies on the false result to remove a row it has just
			// created.
			if (m_ListView.SelectedItems.Count == 0) // no items selected
			{
				MessageBox.Show("No referring physicians selected to edit", "EEG Reporter");
				return false;
			}

			if (m_ListView.SelectedItems.Count > 1)
			{
				MessageBox.Show("Please, select just one referring physician to edit", "EEG Reporter");
				return false;
			}

			FormEditRefMD formEditReferringPhysician = new FormEditRefMD(m_EegReportControl.EegReporter.TransactionPhysicians, m_ListView);
			DialogResult result = formEditReferringPhysician.ShowDialog();
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				// After a confirmed edit the list is reloaded with no selection and the report's
				// check marks are reapplied.
				RefreshListView(-1);
				SetCheckMarks();
				return true;
			}
			return false;
		}

		#endregion Services

		#region Windows Related Code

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
		#region Windows Form Designer generated code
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
			this.columnHeaderLN = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFN = new System.Windows.Forms.ColumnHeader();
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
			this.m_ListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			// columnHeaderLN
			// 
			this.columnHeaderLN.Text = "Last name";
			this.columnHeaderLN.Width = 68;
			// 
			// columnHeaderFN
			// 
			this.columnHeaderFN.Text = "First name";
			this.columnHeaderFN.Width = 68;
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
			this.buttonSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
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
			this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(502, 312);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonAdd.Location = new System.Drawing.Point(32, 312);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "Add ...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonEdit.Location = new System.Drawing.Point(112, 312);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.TabIndex = 4;
			this.buttonEdit.Text = "Edit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonDelete.Location = new System.Drawing.Point(192, 312);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.TabIndex = 5;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// FormSelectRefMD
			// 
			this.AcceptButton = this.buttonSelect;
			this.AutoScale = false;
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

		#endregion //Windows Related Code

		#region Handlers

		/// <summary>
		/// Leaves PhysycianList untouched; the button's DialogResult makes ShowDialog return
		/// Cancel.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Builds the result from the sub-item texts shown in the list, not from the database, in
		/// the current sort order. For example, if the checked rows A, B and C are displayed in
		/// that order and B is highlighted, the list is [A, B, C] and the index is 1. An item whose
		/// ID fails to parse or that lacks sub-items is left out.
		/// </summary>
		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			m_PhysicianList.Clear();
			m_PhysicianSelectedIndex = -1;
			foreach (ListViewItem listViewItem in m_ListView.Items)
			{
				if (listViewItem.Checked == true)
				{
					try
					{
						CPhysician physician = new CPhysician(m_EegReportControl.EegReporter);
						physician.ID = Int32.Parse(listViewItem.Text);
						physician.LastName = listViewItem.SubItems[1].Text;
						physician.FirstName = listViewItem.SubItems[2].Text;
						physician.Degree = listViewItem.SubItems[3].Text;
						physician.Title = listViewItem.SubItems[4].Text;
						physician.Institution = listViewItem.SubItems[5].Text;
						physician.Street1 = listViewItem.SubItems[6].Text;
						physician.Street2 = listViewItem.SubItems[7].Text;
						physician.City = listViewItem.SubItems[8].Text;
						physician.State = listViewItem.SubItems[9].Text;
						physician.Zip = listViewItem.SubItems[10].Text;
						physician.Country = listViewItem.SubItems[11].Text;
						physician.Phone = listViewItem.SubItems[12].Text;
						physician.Fax = listViewItem.SubItems[13].Text;
						physician.EMail = listViewItem.SubItems[14].Text;
						m_PhysicianList.Add(physician);
						if (listViewItem.Selected == true && m_PhysicianSelectedIndex == -1)
							m_PhysicianSelectedIndex = m_PhysicianList.Count - 1;
					}
					catch
					{
					}
				}
			}
			// buttonSelect has DialogResult OK, so ShowDialog returns OK after this Close.
			Close();
		}

		private void m_ListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// During ItemCheck, CheckedItems does not yet include the item being changed. With a
			// limit of 3 and three items checked, a fourth check is turned back to its current
			// value. Unchecking is never blocked.
			if (m_ListView.CheckedItems.Count >= m_CheckedLimit && e.NewValue == CheckState.Checked)
			{
				MessageBox.Show("Cannot check more than " + m_CheckedLimit + " items.\n\nUnselect unused items and try again.", "EEG Reporter");
				e.NewValue = e.CurrentValue;
			}
		}

		/// <summary>
		/// Runs on every activation, including when focus returns from the edit dialog or a message
		/// box, but the report's physicians are checked only on the first one. On the first activation the
		/// handler is hooked after SetCheckMarks, so restoring marks is not blocked by the limit.
		/// Removing before adding keeps a single subscription.
		/// </summary>
		private void FormSelectRefMD_Activated(object sender, System.EventArgs e)
		{
			if (!m_CheckMarksApplied)
			{
				SetCheckMarks();
				m_CheckMarksApplied = true;
			}
			m_ListView.ItemCheck -= new ItemCheckEventHandler(this.m_ListView_ItemCheck);
			m_ListView.ItemCheck += new ItemCheckEventHandler(this.m_ListView_ItemCheck);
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
			ListViewPhyItemComparer lvwColumnSorter = (ListViewPhyItemComparer)this.m_ListView.ListViewItemSorter;
			
			// Determine if clicked column is already the column that is being sorted.
			if (e.Column == lvwColumnSorter.Column)
			{
				// Reverse the current sort direction for this column.
				lvwColumnSorter.Order = -lvwColumnSorter.Order;
			}
			else
			{
				// Default to ascending for a newly clicked column.
				lvwColumnSorter.Order = 1;
			}
			// Set the column number that is to be sorted.
			lvwColumnSorter.Column = e.Column;
			
			// Perform the sort with these new sort options.
			this.m_ListView.Sort();
		}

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
		#endregion //Handlers
	}
	
	#region Sorting classes

	/// <summary>
	/// Orders two ListViewItems by the sub-item at Column and multiplies the result by Order. For
	/// the ID column the sign is reversed: with Order 1, comparing 5 with 12 gives 1, so higher IDs
	/// come first. Columns 1 to 14 use String.Compare, so with Order 1 they sort in ascending text
	/// order. Any other column compares as equal.
	/// </summary>
	class ListViewPhyItemComparer : IComparer
	{
		/// <summary>
		/// Indexes SubItems directly, so it must be within 0 to 14 for the items this form builds.
		/// </summary>
		private int m_column;
		public int Column
		{
			set { m_column = value; }
			get { return m_column; }
		}

		private int m_order = 1;
		public int Order
		{
			set { m_order = value; }
			get { return m_order; }
		}
		
		// Compare the items in the appropriate column
		// for objects x and y.
		public int Compare(object x, object y)
		{
			ListViewItem.ListViewSubItem listViewSubItemX = ((ListViewItem)x).SubItems[m_column];
			ListViewItem.ListViewSubItem listViewSubItemY = ((ListViewItem)y).SubItems[m_column];
			
			int compareResult = 0;
			switch (m_column)
			{
				case 0:
				{
					// Int32.Parse expects the numeric ID text written by RefreshListView.
					int intX = Int32.Parse(listViewSubItemX.Text);
					int intY = Int32.Parse(listViewSubItemY.Text);
					compareResult =  m_order * ((intX) < (intY)? 1 : (intX) > (intY)? -1 : 0);
					break;
				}
				case 1: 
				case 2: 
				case 3: 
				case 4: 
				case 5: 
				case 6: 
				case 7: 
				case 8: 
				case 9: 
				case 10: 
				case 11: 
				case 12: 
				case 13: 
				case 14: 
				{	
					compareResult =  m_order * String.Compare(listViewSubItemX.Text, listViewSubItemY.Text);
					break;
				}
			}

			return compareResult;
		}
	}

	#endregion Sorting classes
}
