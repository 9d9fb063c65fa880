using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using EEGReportControl.Services;
using EEGReportControl.Controls;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Summary description for TaskParamsComboBox.
	/// </summary>
	public class TaskParamsComboBox : System.Windows.Forms.ComboBox, ITaskParamsComboBox
	{
		private EditorImpl m_EditorImpl;
		
		// --- search char in combo box related
		private string m_CharToSelect;
		// --- 
		// --- link to task params		
		private TaskParam m_TaskParam;
		// --- new item added flag
		private bool m_AddNewToItems = true;
		// --- mapping into dataview
		private string m_MappingFormName = "";
		private string m_MappingComboName = "";
		// --- original values
		private string m_ComboName = "";
		private string m_FormName = "";
		// --- splited combos
		private string m_ComboGroup = "";
		// --- helps avoid wrong search char in combo box in case when
		//     letter to search repeat consequetively
		private int m_StartIndex = -1;
		// --- lock - prevent double-enetering
		private bool m_locked = false;	
		// --- customize items property
		private string m_CustomizeItemsText = "<Edit list...>";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		


		/// <summary>
		/// DataView
		/// </summary>
		public DataView DataView
		{
			get
			{
				return m_TaskParam.DataView;
			}
		}

        /// <summary>
        /// EegReporter
        /// </summary>
        private EegReporter EegReporter
        {
            get
            {
                return m_EditorImpl.EegReportControl.EegReporter;
            }
        }



        /// <summary>
		/// EditorForm - Task Editor Form which owns this control
		/// </summary>
		public EditorImpl EditorImpl
		{
			get {return m_EditorImpl;}
			set {m_EditorImpl = value;}

		}

		/// <summary>
		/// Access to the TaskParam
		/// </summary>
		public TaskParam TaskParam
		{
			get {return m_TaskParam;}
		}

		/// <summary>
		/// Current item index
		/// </summary>
		public Int32 CurrentItemIndex
		{
			get {return FindItemIndex(m_TaskParam.Value.ToString());}
		}

		public string CustomizeItemsText
		{
			set {m_CustomizeItemsText = value;}
		}

		/// <summary>
		/// Display name of the combo box
		/// </summary>
		[Category("TaskParamsComboBox properties"), Description("Specifies the combo box display name")]
		public string ComboName
		{
			get {return m_ComboName;}
			set {m_ComboName  = value;}
		}

		[Category("TaskParamsComboBox properties"), Description("Specifies the display name of the Form of the combo box")]
		public string FormName
		{
			get {return m_FormName;}
			set {m_FormName = value;}
		}

		/// <summary>
		/// Mapping to DataSet
		/// </summary>
		[Category("TaskParamsComboBox properties"), Description("Specifies the combo box name on in DataSet")]
		public string MappingComboName
		{
			get {return m_MappingComboName;}
			set {m_MappingComboName  = value;}
		}

		[Category("TaskParamsComboBox properties"), Description("Specifies the name of the Form to map in DataSet")]
		public string MappingFormName
		{
			get {return m_MappingFormName;}
			set {m_MappingFormName = value;}
		}


		
		[Category("TaskParamsComboBox properties"), Description("Specifies the group combo box belongs to")]
		public string ComboGroup
		{
			get {return m_ComboGroup;}
			set {m_ComboGroup = value;}
		}
		#region Events
		/// <summary>
		/// Value Changed event
		/// </summary>
		[Category("TaskParamComboBox Events"), Description("Fired when value of TaskParam in control has been changed.")]
		public event System.EventHandler ValueChanged;
		#endregion

		/// <summary>
		/// Ctor of TaskParamsComboBox
		/// </summary>
		public TaskParamsComboBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="disposing"></param>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(TaskParamsComboBox_KeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(TaskParamsComboBox_KeyPress);
			this.Validating += new System.ComponentModel.CancelEventHandler(TaskParamsComboBox_Validating);
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(TaskParamsComboBox_DrawItem);
			this.Enter += new System.EventHandler(TaskParamsComboBox_Enter);
			this.SelectionChangeCommitted += new System.EventHandler(this.TaskParamsComboBox_SelectionChangeCommitted);

		}
		#endregion

		/// <summary>
		/// Link this combo box to the TaskEditorForm
		/// </summary>
		/// <param name="editorImpl"></param>
		/// <param name="taskParam"></param>
		/// <param name="mappingFormName"></param>
		/// <param name="mappingComboName"></param>
		/// <param name="formName"></param>
		/// <param name="comboName"></param>
		/// <param name="comboGroup"></param>
        public void LinkToEditorForm(EditorImpl editorImpl, TaskParam taskParam, string mappingFormName, string mappingComboName, string formName, string comboName, string comboGroup)
		{
			EditorImpl = editorImpl;
			// Every later edit goes to this new TaskParam instance, not to the one passed in.
			m_TaskParam = new TaskParam(taskParam);
			MappingFormName = mappingFormName;
			MappingComboName = mappingComboName;
			FormName = formName;
			ComboName = comboName;
			ComboGroup = comboGroup;
			
			LoadItemsFromDataSet();
		}

	    /// <summary>
		/// Link this combo box to TaskParam using mapping and Form Name.
		/// </summary>
		/// <param name="taskParam"></param>
		/// <param name="mappingFormName"></param>
		/// <param name="mappingComboName"></param>
		/// <param name="formName"></param>
		/// <param name="comboName"></param>
		/// <param name="comboGroup"></param>
        public void LinkToEditorForm(TaskParam taskParam, string mappingFormName, string mappingComboName, string formName, string comboName, string comboGroup)
		{
			// m_TaskParam must be set before the next line, which reads the editor from it.
			m_TaskParam = new TaskParam(taskParam);
			EditorImpl = m_TaskParam.TaskEditor;
			MappingFormName = mappingFormName;
			MappingComboName = mappingComboName;
			FormName = formName;
			ComboName = comboName;
			ComboGroup = comboGroup;
			
			LoadItemsFromDataSet();
		}

		/// <summary>
		/// Responsible to load items into combo box from DataSet
		/// </summary>
        public void LoadItemsFromDataSet()
		{
			// --- Event ListChanged
			DataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(OnListChanged);
			// --- Fill items
			FillItemsFromDataView();
			// --- Set selected index
			this.Text = m_TaskParam.Value.ToString();
		}

		/// <summary>
		/// Refresh Task Param
		/// </summary>
		/// <param name="tp">TaskParam to refresh from</param>
        public void RefreshTaskParam(TaskParam tp)
		{
			tp.CopyTo(m_TaskParam);
			this.Text = m_TaskParam.Value.ToString();
		}


		/// <summary>
		/// Respond to List Changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected void OnListChanged(object sender, System.ComponentModel.ListChangedEventArgs args)
		{
            // Only rows created through DataView.AddNew matter here. AddItem sets its own values
            // after AddNew returns, so the placeholders written below are replaced for rows it
            // adds.
            if (args.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            }

            try
            {
                // --- update record
                DataRowView rw = DataView[args.NewIndex];
                // A row from AddNew is still new and in edit until EndEdit, so this fills defaults
                // only for a row that has not yet been committed.
                if (rw.IsNew && rw.IsEdit)
                {
                    rw["FrmName"] = this.m_MappingFormName;
                    rw["ComboName"] = this.m_MappingComboName;
                    rw["Item"] = "<new item>";
                    rw["Badness"] = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
		}

		/// <summary>
		/// OnEnter - preparation before Drop Down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TaskParamsComboBox_Enter(object sender, System.EventArgs e)
		{
			// Clearing the search state makes the first key press after focus search from the top
			// of the list.
			m_StartIndex = -1;
			m_CharToSelect = null;
			if (m_EditorImpl != null)
			{
				((IEditorsForm)m_EditorImpl.EditorForm).OnChangeControl(this);
			}
		}

        /// <summary>
        /// To prevent default handling of the ENTER key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskParamsComboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Assumes the control has been linked, since m_EditorImpl is used without a null
			// check.
			if (e.KeyCode == Keys.Return)
			{
                ((IEditorsForm)m_EditorImpl.EditorForm).KeyDownImpl(sender, e);
			}
		}

		/// <summary>
		/// Handling of Validating event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TaskParamsComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{

			if ( ValidateValues() == false)
			{
				// Cancelling keeps focus in the combo until the text is accepted or reverted.
				e.Cancel = true;
				return;
			}
		}

        /// <summary>
        /// Event OnKeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskParamsComboBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// --- get combo box
			ComboBox cb = (ComboBox)sender;
			// With at most one entry, usually just the edit-list entry, there is nothing to
			// search.
			if (cb.Items.Count <= 1)
			{
				return;
			}
			// --- if dropped down - process native way
			if (cb.DroppedDown == true)
			{
				string sChar = "";
								
				sChar += e.KeyChar;

				// Pressing a new letter restarts the search. Pressing the same letter again moves
				// on to the next item that starts with it.
				if (sChar != m_CharToSelect)
				{
					m_CharToSelect = sChar;
					m_StartIndex = -1;
				}

				// --- Try to find typed char
				int i = cb.FindString(m_CharToSelect, m_StartIndex);

				if (i >= 0)
				{
					// Keeps m_StartIndex below the last index. With 5 items and a match at 4, it
					// becomes 3, so the next search begins at item 4 again.
					if (i < cb.Items.Count - 1)
					{
						m_StartIndex = i;
					}
					else
					{
						m_StartIndex = i - 1;
					}

					cb.SelectedIndex = i;
				}
				
				// Marked handled while dropped down, so the native type-ahead does not also change
				// the selection.
				e.Handled = true;
			}
		}	

		/// <summary>
		/// OnTextChange - reset search string and selected index
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TaskParamsComboBox_TextChanged(object sender, System.EventArgs e)
		{
			// --- get combo box
			ComboBox cb = (ComboBox)sender;

			if (m_StartIndex >= 0)
			{
				m_StartIndex = -1;
				m_CharToSelect = null;
				cb.SelectedIndex = m_StartIndex;
			}
		}

		/// <summary>
		/// Fill combo box items from DataView
		/// </summary>
		private void FillItemsFromDataView()
		{
			// --- prevent repainting
			this.BeginUpdate();
			// --- cleare all items
			this.Items.Clear();
			// --- loop through DV
			for (int i = 0; i < DataView.Count; i++)
			{
				// Items are added in DataView order, so an item's index equals its row index in
				// the view. CurrentItemIndex and FindItemIndex depend on this.
				string it = DataView[i]["Item"].ToString();
				if (it == null)
				{
					it = "";
				}
				this.Items.Add(it);
			}
			// --- add customizeble text if any
			if (m_CustomizeItemsText != null && m_CustomizeItemsText != "")
			{
				// The edit-list entry is always added last, after the stored values.
				this.Items.Add(m_CustomizeItemsText);
			}
			// --- allow repaint
			this.EndUpdate();
		}

		/// <summary>
		/// Validate values between control and DataSet
		/// </summary>
		/// <returns></returns>
		private bool ValidateValues()
		{
			// Without a form or combo name, or with adding turned off, any text is accepted
			// unchanged.
			if (m_AddNewToItems == false || m_FormName == "" || m_ComboName == "")
			{
				return true;
			}

			// --- customizeble field text
			if  (this.Text == m_CustomizeItemsText && this.Text != "")
			{
				ShowDialogEditComboItems();
				return true;
			}
		
            // --- existing item
            if (this.Text != "" && FindInItemsAndUpdateTaskParam(this.Text) == true)
            {
                return true;
            }

            // --- the same as old value
            if (this.Text == m_TaskParam.Value.ToString())
			{
				return true;
			}

			// --- empty string
			if (this.Text == "")
			{
				// Badness -1 clears the value and leaves the current badness unchanged.
				UpdateTaskParam(this.Text, -1);
				return true;
			}
			
			// --- Dialog Items not found ---
			DialogItemNotFound nf = new DialogItemNotFound(this);
			DialogResult res = nf.ShowDialog();
			int badness = nf.Badness;
			// --- revert to old value
			if (res == DialogResult.Cancel)
			{
				this.Text = m_TaskParam.Value.ToString();
				return false;
			}
			// --- use for this image only
			else if (res == DialogResult.No)
			{
				// "No" uses the text for this value only, without adding it to the stored list.
				UpdateTaskParam(this.Text, -1);
				return true;
			}
			// --- add to Combo and accept it
			else
			{
				// --- accepted item
				UpdateTaskParam(this.Text, -1);

				// --- add item to DataSet
				AddItem(m_TaskParam, badness);
	
				// --- add item to Caption Window of other Montages
				if (m_ComboGroup == null || m_ComboGroup == "")
				{
					return true;
				}
				
				// --- combos of the same group lacking the item
				ArrayList al = new ArrayList();
        
				TasksArray ta = EditorImpl.EegReportControl.EegReport.TasksArray;
                foreach(EditorImpl impl in ta)
				{
         			
					// --- Montages only - Sample <= 1
					if (impl.Sample <= 1)
					{
						foreach (Control c in impl.EditorForm.Controls)
						{
							if (c == this)
							{
								continue;
							}
							if ((c as ITaskParamsComboBox)!=null)
							{
								TaskParamsComboBox tpcb = (c as ITaskParamsComboBox).GetTaskParamsComboBox();
								// Combos are skipped if they are in another group or already hold
								// this text.
								if (tpcb.ComboGroup != ComboGroup)
								{
									continue;
								}
								if (tpcb.FindItemIndex(this.Text) >= 0)
								{
									continue;
								}
								al.Add(tpcb);
							}
						}
					}
				}
				// --- Check if any variable which is group has been found
				if (al.Count == 0)
				{
					return true;
				}
	
				// --- Show dialog
				DialogAddItemToOthers ao = new DialogAddItemToOthers(this, al);
				res = ao.ShowDialog();
				if (res == DialogResult.Cancel)
				{
					// Returning false keeps focus here. The value and the item added above stay in
					// place.
					return false;
				}

				// --- iterate through combos
				TaskParamsComboBox tmpCb;
				for (int i = 0; i < al.Count; i++)
				{
					tmpCb = (TaskParamsComboBox)al[i];
					// ao.Result is indexed in the same order as al.
					if (ao.Result[i].Checked == false)
					{
						continue;
					}

					// --- create param VALUE
					TaskParam tp = new TaskParam(m_TaskParam);
					// --- set new BADNESS
					badness = ao.Result[i].Badness;
					// --- add new item to param
					tmpCb.AddItem(tp, badness);
				}

                // --- Update data source
			    TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.UpdateDataSource();
                // --- Accept changes in DataSet
                TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.DataSet.AcceptChanges();
            }		
			return true;
		}


		/// <summary>
		/// Add item to Combo and underlaying DataView
		/// </summary>
		/// <param name="taskParam"></param>
		private void AddItem(TaskParam taskParam, int badness)
		{
			string val = taskParam.Value.ToString();
		    // Raises ListChanged with ItemAdded, and OnListChanged fills placeholders. The
		    // assignments below then overwrite them.
		    DataRowView row = DataView.AddNew();
		    row["FrmName"] = this.m_MappingFormName;
		    row["ComboName"] = this.m_MappingComboName;
		    row["Item"] = val;
		    // Badness is stored as text. FindInItemsAndUpdateTaskParam reads it back with
		    // Int32.Parse, which throws on any non-integer value.
		    row["Badness"] = badness.ToString();
		    row.EndEdit();

            // --- Update data source
            TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.UpdateDataSource();
            // --- Accept changes in DataSet
            TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.DataSet.AcceptChanges();

            int customizeItem = 0;
            if (m_CustomizeItemsText == null || m_CustomizeItemsText == "")
            {
                customizeItem = this.Items.Count;
            }
            else
            {
                // Inserts before the edit-list entry so that it stays last. With 3 values plus the
                // entry, Count is 4 and the new value goes at index 3.
                customizeItem = this.Items.Count - 1;
            }
			this.Items.Insert(customizeItem, val);
		}

		/// <summary>
		/// Dialog EditComboItems
		/// </summary>
		public void ShowDialogEditComboItems()
		{
			// --- to prevent double-enterance
			if (m_locked == true)
			{
				return;
			}
			m_locked = true;
			// --- dialog edit combo items
			DialogEditComboItems de = new DialogEditComboItems(this);
			// --- text
			de.Text = "Edit " + ComboName + " Items List";
			// --- Prev badness
			int prevBadness = TaskParam.Badness;
			// --- show
			DialogResult res = de.ShowDialog();
			switch(res)
			{
				case DialogResult.OK:
					// --- Update data source
					TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.UpdateDataSource();
					// --- Accept changes in DataSet
					TaskParam.TaskEditor.EegReport.EegReporter.TasksTransaction.DataSet.AcceptChanges();
					// --- refill items
					FillItemsFromDataView();
					// --- check Badness
					if (TaskParam.Badness != prevBadness)
					{
						string msg  = "Badness of '" + TaskParam.Name.ToString() + ":" + TaskParam.Value.ToString() + "' was changed.\n";
						msg += "Changes will not take effect untill report is regenerated.\n\n";
						msg += "Do you want to regenerate it now ?";
						DialogResult result = MessageBox.Show(msg, "Badness changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result == DialogResult.Yes)
						{
                            TaskParam.TaskEditor.EegReport.GenerateDerivatives();
						}
					}
					break;
				case DialogResult.Cancel:
					// Rejects every pending change in the whole table, not only the rows of this
					// view.
					DataView.Table.RejectChanges();
					// --- reload items
					LoadItemsFromDataSet();
					break;
			}
            
			de.Dispose();
			// Puts the value back in the text so the edit-list entry is not left showing as Text.
			this.Text = m_TaskParam.Value.ToString();
			m_locked = false;
		}

	    private bool FindInItemsAndUpdateTaskParam(string item)
	    {
            // The first row that matches wins if the same text appears twice. The comparison is
            // exact and case-sensitive.
            foreach (DataRowView rw in DataView)
            {
                string it = rw["Item"].ToString();
                if (it == null)
                {
                    it = "";
                }
                if (it == item)
                {
                    // An empty Badness cell makes Int32.Parse throw.
                    int badness = Int32.Parse(rw["Badness"].ToString());
                    UpdateTaskParam(it, badness);
                    return true;
                }
            }

            return false;
	    }
        
		/// <summary>
		/// Find item in combo box/ DataView
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private int FindItemIndex(string item)
		{
			for (int i = 0; i < DataView.Count; i++)
			{
				string it = DataView[i]["Item"].ToString();
				if ( it == null)
				{
					it = "";
				}
				if ( it == item)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Update TaskParam value and badness
		/// </summary>
		/// <param name="val"></param>
		/// <param name="badness"></param>
		private void UpdateTaskParam(string val, int badness)
		{
			// --- update TaskParam override
            m_TaskParam.Value = val;
			// A negative badness means "leave the current badness as it is".
			if (badness >= 0)
			{
				m_TaskParam.Badness = badness;
			}
            // Notify observers
			if (ValueChanged != null)
			{
				ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Interface implementation - return this control
		/// </summary>
		/// <returns></returns>
        TaskParamsComboBox ITaskParamsComboBox.GetTaskParamsComboBox()
		{
			return this;
		}

        /// <summary>
        /// Handle selectionchanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskParamsComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string item = SelectedItem.ToString();
            // The edit-list entry opens the editor instead of being chosen as a value.
            if (item == m_CustomizeItemsText)
            {
                ShowDialogEditComboItems();
            }
            else
            {
                FindInItemsAndUpdateTaskParam(item);
            }
        }

        /// <summary>
        /// Draw item line, use SystemColors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskParamsComboBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            e.DrawBackground();
            // Index is -1 when the edit area is drawn with nothing selected, so after the
            // background there is nothing more to draw.
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }
            Brush br = new SolidBrush(e.ForeColor);
            e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, br, e.Bounds, StringFormat.GenericDefault);
            if (Items[e.Index].ToString() == m_CustomizeItemsText)
            {
                Pen pn = System.Drawing.Pens.Black;
                // A line along the top edge sets the edit-list entry apart from the stored values.
                e.Graphics.DrawLine(pn, e.Bounds.Location, new Point(e.Bounds.Right, e.Bounds.Top));
            }
            e.DrawFocusRectangle();
        }
	}
}
