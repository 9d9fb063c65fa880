/*
 * Edits a combo box's pick list through a list view that mirrors the combo's DataView. Each add,
 * change or delete changes the DataView directly. FillList then rebuilds every list row from the
 * view in the view's order, so list indices match DataView indices. Selecting a row copies its
 * item and badness into the edit fields, and each button passes the trimmed text and the spin
 * value to AddItem, ChangeItem or DeleteItem.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EEGReportControl.Tasks {

	/// <summary>
	/// Edits the item list of a TaskParamsComboBox: add, change and delete items with their
	/// badness. The edits go straight to the combo's DataView; the caller writes them to the
	/// database on OK and rejects them on Cancel.
	/// </summary>
	public class DialogEditComboItems : System.Windows.Forms.Form {
		private TaskParamsComboBox m_TaskParamsComboBox;

		private System.Windows.Forms.ListView listViewItems;
		private System.Windows.Forms.ColumnHeader columnHeaderItem;
		private System.Windows.Forms.ColumnHeader columnHeaderBadness;
		private System.Windows.Forms.Label labelItem;
		private System.Windows.Forms.TextBox textBoxItem;
		private System.Windows.Forms.Label labelBadness;
		private System.Windows.Forms.NumericUpDown numericUpDownBadness;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The rows of the combo's item list, in the order the combo shows them.
		/// </summary>
		public DataView DataView {
			get { return m_TaskParamsComboBox.DataView; }
		}

		public DialogEditComboItems(TaskParamsComboBox tpComboBox) {
			InitializeComponent();

			m_TaskParamsComboBox = tpComboBox;
			FillList(-1);
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listViewItems = new System.Windows.Forms.ListView();
			this.columnHeaderItem = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderBadness = new System.Windows.Forms.ColumnHeader();
			this.labelItem = new System.Windows.Forms.Label();
			this.textBoxItem = new System.Windows.Forms.TextBox();
			this.labelBadness = new System.Windows.Forms.Label();
			this.numericUpDownBadness = new System.Windows.Forms.NumericUpDown();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBadness)).BeginInit();
			this.SuspendLayout();
			// 
			// listViewItems
			// 
			this.listViewItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderItem,
																							this.columnHeaderBadness});
			this.listViewItems.FullRowSelect = true;
			this.listViewItems.HideSelection = false;
			this.listViewItems.Location = new System.Drawing.Point(8, 8);
			this.listViewItems.MultiSelect = false;
			this.listViewItems.Name = "listViewItems";
			this.listViewItems.Size = new System.Drawing.Size(296, 216);
			this.listViewItems.TabIndex = 0;
			this.listViewItems.View = System.Windows.Forms.View.Details;
			this.listViewItems.SelectedIndexChanged += new System.EventHandler(this.listViewItems_SelectedIndexChanged);
			// 
			// columnHeaderItem
			// 
			this.columnHeaderItem.Text = "Item";
			this.columnHeaderItem.Width = 220;
			// 
			// columnHeaderBadness
			// 
			this.columnHeaderBadness.Text = "Badness";
			this.columnHeaderBadness.Width = 70;
			// 
			// labelItem
			// 
			this.labelItem.Location = new System.Drawing.Point(8, 232);
			this.labelItem.Name = "labelItem";
			this.labelItem.Size = new System.Drawing.Size(40, 20);
			this.labelItem.TabIndex = 1;
			this.labelItem.Text = "Item:";
			this.labelItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxItem
			// 
			this.textBoxItem.Location = new System.Drawing.Point(48, 232);
			this.textBoxItem.Name = "textBoxItem";
			this.textBoxItem.Size = new System.Drawing.Size(256, 20);
			this.textBoxItem.TabIndex = 2;
			// 
			// labelBadness
			// 
			this.labelBadness.Location = new System.Drawing.Point(8, 260);
			this.labelBadness.Name = "labelBadness";
			this.labelBadness.Size = new System.Drawing.Size(56, 20);
			this.labelBadness.TabIndex = 3;
			this.labelBadness.Text = "Badness:";
			this.labelBadness.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownBadness
			// 
			this.numericUpDownBadness.Location = new System.Drawing.Point(64, 260);
			this.numericUpDownBadness.Name = "numericUpDownBadness";
			this.numericUpDownBadness.Size = new System.Drawing.Size(56, 20);
			this.numericUpDownBadness.TabIndex = 4;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(312, 8);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(80, 24);
			this.buttonAdd.TabIndex = 5;
			this.buttonAdd.Text = "&Add";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonChange
			// 
			this.buttonChange.Location = new System.Drawing.Point(312, 40);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(80, 24);
			this.buttonChange.TabIndex = 6;
			this.buttonChange.Text = "&Change";
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(312, 72);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(80, 24);
			this.buttonDelete.TabIndex = 7;
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(232, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 24);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(316, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			// 
			// DialogEditComboItems
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 328);
			this.Controls.Add(this.listViewItems);
			this.Controls.Add(this.labelItem);
			this.Controls.Add(this.textBoxItem);
			this.Controls.Add(this.labelBadness);
			this.Controls.Add(this.numericUpDownBadness);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogEditComboItems";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Items List";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBadness)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Item operations
		/// <summary>
		/// Adds a row for the combo's form and combo name. Empty text or an item already in the list
		/// is refused.
		/// </summary>
		public bool AddItem(string item, int badness) {
			// The duplicate test is an exact, case-sensitive match. Only the click handler trims
			// the text, so "Alpha " and "Alpha" collide only when they come from the buttons.
			if (item == "" || IndexOfItem(item) >= 0)
				return false;

			// EndEdit commits the new row to the view. Its position is looked up afterwards
			// because the view decides where the row lands.
			DataRowView row = DataView.AddNew();
			row["FrmName"] = m_TaskParamsComboBox.MappingFormName;
			row["ComboName"] = m_TaskParamsComboBox.MappingComboName;
			row["Item"] = item;
			row["Badness"] = badness;
			row.EndEdit();

			FillList(IndexOfItem(item));
			return true;
		}

		/// <summary>
		/// Changes the text and badness of the item at index. The new text may not be empty or name
		/// another item of the list.
		/// </summary>
		public bool ChangeItem(int index, string item, int badness) {
			if (index < 0 || index >= DataView.Count || item == "")
				return false;
			// Searching for the item's own text finds index itself. A row can therefore keep its
			// name while only its badness changes.
			int found = IndexOfItem(item);
			if (found >= 0 && found != index)
				return false;

			DataRowView row = DataView[index];
			row.BeginEdit();
			row["Item"] = item;
			row["Badness"] = badness;
			row.EndEdit();

			FillList(index);
			return true;
		}

		public bool DeleteItem(int index) {
			if (index < 0 || index >= DataView.Count)
				return false;

			DataView[index].Delete();
			// The selection stays at the same position, or moves to the new last row. For example,
			// deleting index 4 of 5 rows selects index 3. Emptying the list gives -1, so nothing
			// is selected.
			FillList(Math.Min(index, DataView.Count - 1));
			return true;
		}

		private int IndexOfItem(string item) {
			for (int i = 0; i < DataView.Count; i++) {
				// The first row whose text matches exactly wins.
				if (DataView[i]["Item"].ToString() == item)
					return i;
			}
			return -1;
		}

		private int SelectedIndex {
			// MultiSelect is off, so at most one index is selected. When nothing is selected this
			// gives -1, which ChangeItem and DeleteItem refuse.
			get { return (listViewItems.SelectedIndices.Count > 0) ? listViewItems.SelectedIndices[0] : -1; }
		}

		private void FillList(int selected) {
			// Redraw is suspended while the whole list is cleared and refilled.
			listViewItems.BeginUpdate();
			listViewItems.Items.Clear();
			foreach (DataRowView row in DataView) {
				listViewItems.Items.Add(new ListViewItem(new string[] { row["Item"].ToString(), row["Badness"].ToString() }));
			}
			// A selection index outside the rebuilt list leaves no row selected.
			if (selected >= 0 && selected < listViewItems.Items.Count)
				listViewItems.Items[selected].Selected = true;
			listViewItems.EndUpdate();
		}
		#endregion

		#region Handlers
		private void listViewItems_SelectedIndexChanged(object sender, EventArgs e) {
			int index = SelectedIndex;
			// The list also raises this event when a row is deselected. The edit fields then keep
			// their last values.
			if (index < 0)
				return;
			textBoxItem.Text = DataView[index]["Item"].ToString();
			int badness = 0;
			Int32.TryParse(DataView[index]["Badness"].ToString(), out badness);
			// A badness that does not parse becomes 0. A value outside the spin box range is
			// clamped so that setting Value does not throw; with the default range of 0 to 100, a
			// stored 150 shows as 100.
			numericUpDownBadness.Value = Math.Max(numericUpDownBadness.Minimum, Math.Min(numericUpDownBadness.Maximum, badness));
		}

		private void buttonAdd_Click(object sender, EventArgs e) {
			AddItem(textBoxItem.Text.Trim(), (int)numericUpDownBadness.Value);
		}

		private void buttonChange_Click(object sender, EventArgs e) {
			ChangeItem(SelectedIndex, textBoxItem.Text.Trim(), (int)numericUpDownBadness.Value);
		}

		/// <summary>
		/// With no row selected the index is -1, and DeleteItem refuses it without a change.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e) {
			DeleteItem(SelectedIndex);
		}
		#endregion
	}
}
