/*
 * A combo box whose items come from a cached, nested list of rows from a database table of combo
 * items, and which can add new items to that table. LoadItems fills the list for one form and one
 * combo name. When focus leaves, Validating calls ValidateValues, which offers to store typed text
 * that is not in the list. AddValue writes the row with an UPDATE or INSERT, can open an editing
 * dialog and raises ComboItemsChanged. For the location combos it can also copy the item to the
 * other forms listed in the two static arrays. While the list is dropped down, key presses cycle
 * through items that start with the pressed character.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using EEGDatabase;
using EEGReportControl;
using EEGServices;
using EEGTasks;

namespace EEGControls
{
	public class DBComboBox : System.Windows.Forms.ComboBox
	{

        /// <summary>
        /// Raised by AddValue only after its SQL command succeeds; strValue is the final item text,
        /// which the AddComboItem dialog may have changed from what was typed.
        /// </summary>
        public delegate void ComboItemsChangedHandler(string strFormName, string strComboName, string strValue);
        [Description("Fired when 'tblCombo' has been changed.")]
        [Category("ComboItems")]
        public event ComboItemsChangedHandler ComboItemsChanged = null;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Gets focus and Enter-key notifications. SetReloadLocationCombo also walks from it to the
        /// task editor that owns this control.
        /// </summary>
        private EEGReportControl.IEditorsForm m_EditorForm = null;
        /// <summary>
        /// Its Database makes every query in AddValue and GetFreeNumber, so it must be set before
        /// ValidateValues can add an item.
        /// </summary>
        private EegReporter m_EegReporter = null;
        private FormAddComboItem m_AddComboItem = null;

        private string m_SQLCommandRead = "";

        private bool m_AppendToTable = false;
        private string m_FormName = "";
        private string m_Caption = "";
        private string m_ComboName = "";
        /// <summary>
        /// Static, so setting TableName on any one DBComboBox changes the table name that every
        /// instance uses in its SQL.
        /// </summary>
        private static string s_tblCombo = "tblCombo";

        /// <summary>
        /// Type-ahead state for KeyPress: the last index found and the character being cycled.
        /// Enter resets both, so each visit starts searching from the top.
        /// </summary>
        private int m_StartIndex = -1;
        private string m_CharToSelect = null;
        /// <summary>
        /// Keyed by form name, then by combo name, then by an int key. Each value is a string[]
        /// whose element 0 is the item text.
        /// </summary>
        private SortedList m_ComboItems = null;

        /// <summary>
        /// Parallel to s_FormNames: entry i of one pairs with entry i of the other, so both arrays
        /// must keep the same length and order.
        /// </summary>
        public static string[] s_ComboNames = new string[]{"cboAlphaLocation",
                                                          "cboFocalSlowLocation",
                                                          "cboHyperventilationLocation",
                                                          "cboNormtorsaNorntsLocation",
                                                          "cboPhoticLocation",
                                                          "cboSeizuresLocation",
                                                          "cboSpikesLocation"};

        public static string[] s_FormNames = new string[]{"frmAlpha",
                                                         "frmFocalSlow",
                                                         "frmHyperventilation",
                                                         "frmNormtorsaNornts",
                                                         "frmPhotic",
                                                         "frmSeizures",
                                                         "frmSpikes"};
 
		public DBComboBox()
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
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DBComboBox_KeyDown);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.DBComboBox_Validating);
			this.Enter += new System.EventHandler(this.DBComboBox_Enter);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DBComboBox_KeyPress);
		}
		#endregion

        public EegReporter EegReporter
        {
            set { m_EegReporter = value; }
        }

        public EEGReportControl.IEditorsForm EditorForm
        {
            get { return m_EditorForm;  }
            set { m_EditorForm = value; }
        }

        public FormAddComboItem AddComboItem
        {
            get  { return m_AddComboItem; }
            set  { m_AddComboItem = value; }
        }

        [Description("Specifies the combo box name for 'New Item' request")]
        [Category("Database Connection")]
        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        [Description("Specifies the combo box table name in the Database")]
        [Category("Database Connection")]
        public string TableName
        {
            get { return s_tblCombo; }
            set { s_tblCombo = value; }
        }

        [Description("Specifies the name of the Form with combo boxes in the TableName")]
        [Category("Database Connection")]
        public string FormName
        {
            get { return m_FormName; }
            set { m_FormName = value; }
        }

        [Description("Specifies the combo box name on the Form in the TableName")]
        [Category("Database Connection")]
        public string ComboName
        {
            get { return m_ComboName; }
            set { m_ComboName = value; }
        }

        [Description("Specifies the text of SQL command for reading initial values for ComboName")]
        [Category("Database Connection")]
        public string ReadCommand
        {
            get { return m_SQLCommandRead; }
            set { m_SQLCommandRead = value; }
        }

        [Description("If true append new values to the TableName")]
        [Category("Database Connection")]
        public bool AppendToTable
        {
            get { return m_AppendToTable; }
            set { m_AppendToTable = value; }
        }
 
        [Description("Collection of combo items")]
        [Category("Database Connection")]
        public SortedList ComboItems
        {
            get { return m_ComboItems; }
            set { m_ComboItems = value; }
        }

        /// <summary>
        /// Exact, case-sensitive match against s_ComboNames. Only these combos get the offer to
        /// copy a new item to the other forms.
        /// </summary>
        public static bool BelongsToLocations(string cboName)
        {
            foreach (string cbo in s_ComboNames)
            {
                if (cboName == cbo)
                    return true;
            }
            return false;
        }

        public void LoadItems(string frmName, string cboName)
        {
            LoadItems(frmName, cboName, null);
        }

        /// <summary>
        /// Rebuilds Items in ascending int-key order from ComboItems[frmName][cboName], which must
        /// exist. If strValue is given, the matching item is selected.
        /// </summary>
        public void LoadItems(string frmName, string cboName, string strValue)
        {
            // Cleared first, so no earlier selection survives when strValue is null, empty or
            // matches nothing.
            this.SelectedIndex = -1;
            if (strValue != null)
            {
                strValue = strValue.Trim();
            }
            SortedList m_OneComboItems = (SortedList)((SortedList)m_ComboItems[frmName])[cboName];
            int nCurrIndex = 0;
            BeginUpdate();
            Items.Clear();
            string strItem;
            foreach (int nKey in m_OneComboItems.Keys)
            {
                strItem = ((string[])m_OneComboItems[nKey])[0];
                Items.Add(strItem);
                // Compares with the trimmed value, so " Left " selects "Left". If several items
                // are equal, the last one stays selected.
                if (strValue != null && strValue != "" && strItem == strValue)
                {
                    this.SelectedIndex = nCurrIndex;
                }
                nCurrIndex++;
            }
            EndUpdate();
        }

        /// <summary>
        /// Returns false only when the user picks Cancel; Validating then cancels, which keeps
        /// focus in the box.
        /// </summary>
        public bool ValidateValues()
        {
            // Nothing is checked unless appending is on, some text is typed, and the row can be
            // keyed by form and combo name.
            if (m_AppendToTable == false ||
                this.Text == "" ||
                m_FormName == "" || 
                m_ComboName == "" )
                return true;

            bool bFound = false;
            // An exact, case-sensitive match with any item accepts the text without asking.
            foreach (string text in this.Items)
            {
                if (text == this.Text)
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound)
                return true;

            {
                bool returnFromValidate = false;

                string strMessage = "Item '" + this.Text + 
                    "'\nis not in the list for \"" + m_Caption +
                    "\" combo box in form '" + m_FormName +
                    "'.\n\nDo you want to add it?";

                DialogResult iResult = MessageBox.Show(strMessage,
                                                       "New Item",
                                                        MessageBoxButtons.YesNoCancel,
                                                        MessageBoxIcon.Warning);
                // Yes stores the text, No accepts it without storing it, and Cancel returns false.
                if (iResult == DialogResult.Yes)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    int badness = 0;
                    // We should add this value
                    string strValue = this.Text;
                    // Copies kept before AddValue, because AddValue can overwrite strValue and
                    // badness through ref from the dialog. The copies to other forms therefore use
                    // the text as typed and badness 0.
                    string strOldValue = strValue;
                    int badnessOld = badness;

                    AddValue(ref strValue, 
                                   m_ComboName, 
                                   m_FormName, 
                             ref badness,
                                   true);

                    this.Text = strValue;
                    Cursor.Current = Cursors.Default;

                    if (BelongsToLocations(m_ComboName))
                    {
                        strMessage = "New item '" + strOldValue + "' with badness '" + badnessOld +
                            "' added to the 'Location' combobox for form " + m_FormName +
                            ".\n\nDo you want to add the same item with the same badness\n" +
                            "to the 'Location' comboboxes for all other similar forms?";

                        iResult = MessageBox.Show(strMessage,
                                                  "New Item",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Question);

                        if (iResult == DialogResult.Yes)
                        {
                            Cursor.Current = Cursors.WaitCursor;

                            // For each pair except the current form, adds the item without the
                            // dialog. With seven pairs this makes up to six more database writes.
                            for (int i = 0; i < s_ComboNames.Length; i++)
                            {
                                string strComboNameInCircle = s_ComboNames[i];
                                string strFormNameInCircle  = s_FormNames[i];

                                if (strFormNameInCircle != m_FormName)
                                {
                                    // We should add this value
                                    strValue = strOldValue;
                                    badness = badnessOld;

                                    AddValue(ref strValue,
                                                   strComboNameInCircle,
                                                   strFormNameInCircle,
                                             ref badness,
                                                   false);
                                }
                            }
                            SetReloadLocationCombo(); // tell PE to reload comboboxes
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    returnFromValidate = true;
                }
                else if (iResult == DialogResult.No)
                {
                    returnFromValidate = true;
                }

                return returnFromValidate;
            }
        }

        // Handlers for DBComboBox events
        private void DBComboBox_Enter(object sender, System.EventArgs e)
        {
            // Resets the type-ahead state so that the first key press searches from the top of the
            // list.
            m_StartIndex = -1;
            m_CharToSelect = null;
            if (m_EditorForm != null)
            {
                m_EditorForm.OnChangeControl(this);
            }
        }

        private void DBComboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Enter is forwarded to the editor form; other keys keep the default handling.
            if (e.KeyCode == Keys.Enter)
            {
                if (m_EditorForm != null)
                {
                    m_EditorForm.KeyDownImpl(sender, e);
                }
            }
        }

        private void DBComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!ValidateValues())
            {
                e.Cancel = true;
            }
        }

        private void DBComboBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;

            // Type-ahead only runs while the list is dropped down and has at least two items;
            // otherwise the key gets the normal combo box handling.
            if (combo.Items.Count <= 1)
                return;

            if (combo.DroppedDown == false)
                return;

            string newStr = "";
            newStr += e.KeyChar;
            // A different character restarts the search from the top; the same character goes on
            // from the last match.
            if (newStr != m_CharToSelect)
            {
                m_CharToSelect = newStr;
                m_StartIndex = -1;
            }

            // FindString searches the items after m_StartIndex, so with items "Ab","Ac","B",
            // pressing 'A' twice selects index 0 and then index 1.
            int nIndex = combo.FindString(m_CharToSelect, m_StartIndex);
            if (nIndex >= 0)
            {
                if (nIndex < combo.Items.Count - 1)
                {
                    m_StartIndex = nIndex;
                }
                else
                {
                    m_StartIndex = nIndex - 1;
                }
                combo.SelectedIndex = nIndex;
            }

            // Marks the key as handled, so the character is not also typed into the text.
            e.Handled = true;
        }

        private void DBComboBox_TextChanged(object sender, System.EventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
			if(m_StartIndex >= 0)
			{
				m_StartIndex = -1;
                m_CharToSelect = null;
                combo.SelectedIndex = m_StartIndex;
            }
        }


        // Internal methods
        // Add value to DB for current combo
        private bool AddValue(     ref string strValue, 
                                         string  strComboName, 
                                         string  strFormName,
                                   ref int       badness,
                                         bool    bShowDialog)
        {
            // Two queries, each returning MAX + 1. If the table's highest ItemNumber is 41, the
            // new row gets 42. ItemOrder is counted only within this form and combo, and an empty
            // group gives 1.
            int iMaxItem = GetFreeNumber("SELECT MAX(ItemNumber) FROM " + s_tblCombo);
            int iMaxOrder = GetFreeNumber("SELECT MAX(ItemOrder) FROM " + s_tblCombo +
                                          " WHERE FrmName='" + EscapeSql(strFormName) + 
                                          "' AND ComboName='" + EscapeSql(strComboName) + "'"
                                          );
            // Without a query object nothing is written and no event fires.
            QueryImpl query = m_EegReporter.Database.NewQuery();
            if (query == null)
            {
                return false;
            }
            bool bSuccess = false;

            // Uses the cached ComboItems list, not the database, to decide between the two
            // commands. Text already there only gets its Badness updated. The cache itself is not
            // changed here.
            if (BelongsTo(strValue, (SortedList)((SortedList)m_ComboItems[strFormName])[strComboName]))
            {
                query.Add("UPDATE " + s_tblCombo + " SET");
                query.Add(" Badness=" + badness);
                query.Add(" WHERE FrmName='" + EscapeSql(strFormName) + "'");
                query.Add(" AND ComboName='" + EscapeSql(strComboName) + "'" );
                query.Add(" AND Item='" + EscapeSql(strValue) + "'");
            }
            else
            {
                query.Add("INSERT INTO " + s_tblCombo + "(FrmName, ComboName, Badness, Item, ItemOrder, ItemNumber)");
                query.Add("VALUES('" + EscapeSql(strFormName) + "'");
                query.Add(", '" + EscapeSql(strComboName) + "'");
                query.Add(", " + badness.ToString()); 
                query.Add(", '" + EscapeSql(strValue) + "'");
                query.Add(", " + iMaxOrder.ToString());
                query.Add(", " + iMaxItem.ToString() + ")");
            }
            
            // The query is closed even when execution fails.
            bSuccess = query.ExecSQL();
            query.Close();
            query = null;

            // Show 'AddComboItem' dialog box just after Add value
            if (bSuccess && bShowDialog)
            {
                // With no dialog assigned, the row is still written and the event still fires.
                if (m_AddComboItem != null)
                {
                    FormAddComboItem addComboItem = m_AddComboItem;
                    addComboItem.DialogMode = FormAddComboItem.DialogModeEnum.AddItems;
                    addComboItem.FormName = strFormName;
                    addComboItem.ComboName = strComboName;
                    addComboItem.ItemName = strValue;
                    addComboItem.Badness = badness;
                    DialogResult sResult = addComboItem.ShowDialog();
                    // On OK, the edited badness and name go back to the caller through ref, and
                    // they become the value in ComboItemsChanged.
                    if (sResult == DialogResult.OK)
                    {
                        badness = addComboItem.Badness;
                        strValue = addComboItem.ItemName;

                        // Comboboxes in other open PEs must be updated for
                        // this new added item to displey it in this PE
                        // NOTE: this must be done just after Add new combo item to DB for current combobox
                        //       but NOT when reading initial parameters to combobox (as in function LoadComboItems in TaskEditorImpl.cs)
                        if (addComboItem.LocationComboItemsUpdated)
                        {
                            SetReloadLocationCombo(); // tell PE to reload comboboxes
                        }
                    }
                }
            }
            
            // Event 'ComboItemsChanged' are fired when someone adds 
            // new item into tblCombo (due to dialog 'AddComboItem' or 'ParameterWnd')
            if (bSuccess && ComboItemsChanged != null)
            {
                ComboItemsChanged(strFormName, strComboName, strValue);
            }

            return bSuccess;
        }

        // Doubles single quotes so the value can be used inside an SQL string literal
        private static string EscapeSql(string str)
        {
            if (str == null)
                return str;
            return str.Replace("'", "''");
        }

        private void SetReloadLocationCombo()
        {
            // Each cast or link in this chain can be missing; the method then returns without any
            // reload request.
            ITaskForm tskWnd = m_EditorForm as ITaskForm;
            if (tskWnd == null)
                return;
            EditorImpl ed = tskWnd.ParentDoc;
            if (ed == null)
                return;
            TaskEditorImpl tskEditor = ed as TaskEditorImpl;
            if (tskEditor == null)
                return;

            if (tskEditor.EegReportControl != null)
            {
                TasksArray ta = tskEditor.EegReportControl.TasksArray;
                if (ta != null)
                {
                    ta.SetReloadLocationCombo(tskEditor);
                }
            }
        }

        // Returns true if array 'collection' contains 'str'
        private bool BelongsTo(string str, SortedList collection)
        {
            // Exact, case-sensitive comparison with element 0 of each row.
            foreach (int index in collection.Keys)
            {
                if (str == ((string[])collection[index])[0])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Expects a single-value query; returns the first field plus 1, and 1 when the query has
        /// no row. int.Parse throws if the field is not numeric; an empty value, as MAX over no rows
        /// gives, counts as 0.
        /// </summary>
        private int GetFreeNumber(string strSQL)
        {
            // Returns 0, not 1, when the database gives no query object.
            int iResult = 0;
            QueryImpl qrFreeNumber = m_EegReporter.Database.NewQuery(strSQL);
            if (qrFreeNumber == null)
            {
                return 0;
            }
            qrFreeNumber.Open();
            if ((qrFreeNumber.Status != TQueryStatus.qsEmpty) && !qrFreeNumber.EOF)
            {
                string strField = qrFreeNumber.Field(0);
                if (strField != null && strField.Trim() != "")
                {
                    iResult = int.Parse(strField);
                }
            }
            qrFreeNumber.Close();
            qrFreeNumber = null;
            return iResult + 1;
        }

    }
}
