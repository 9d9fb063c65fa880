/*
 * Lets the user edit the abbreviation table in a DataGrid and brackets each visit to the page with
 * a database transaction. The owning editor calls Initialize first, which stores the parent editor
 * that every later step reads. OnShow then opens the transaction, makes the grid read-only or
 * editable depending on the record lock, and sizes the columns the first time only. While the page
 * is up, each cell move begins an edit on the bound row and pushes the form's changes to the
 * editor, and Delete or the context menu removes the current row through the DataView. Hiding the
 * page saves and closes the transaction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace EEGReportControl.Options
{
        /// <summary>
        /// Options page for editing the "Abbrevs" table. The Abbreviation column maps to OldString
        /// and the Expansion column maps to NewString. The "Ch" column has no mapping name.
        /// </summary>
        public class FormAbbrevs : System.Windows.Forms.UserControl, IEditorsForm
        {
                /// <summary>
                /// Pixel width of the grid's row header. ResetColumnWidths writes it to both the
                /// grid and the table style, and also reuses it as the scroll-bar allowance.
                /// </summary>
                const int c_RowHeaderWidth = 20;
                private System.Windows.Forms.Label LabelAbbrevs;
                private System.Windows.Forms.DataGrid m_DataGrid;
                private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
                private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnAbbreviation;
                private System.Windows.Forms.ContextMenu contextMenu;
                private System.Windows.Forms.MenuItem menuItemDelete;
                public System.Windows.Forms.ImageList imageList;
                private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumnCheck;
                private System.Windows.Forms.Label m_LabelHelp;
                private System.Windows.Forms.ToolTip toolTip;
                private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnExpansion;
                /// <summary>
                /// Set by Initialize and null before that. OnShow, the handlers and
                /// ResetColumnWidths all dereference it, so Initialize has to run first.
                /// </summary>
                private OptionEditorImpl m_ParentEditor;
                private EEGReportControl.Controls.EegReportControl m_EegReportControl;
                /// <summary>
                /// Starts false and is set to true by the first ResetColumnWidths call. Nothing in
                /// this class clears it, so the column widths are computed once per control
                /// instance.
                /// </summary>
                private bool m_ColumnsOK;

                public DataGrid DataGrid
                { 
                        get { return m_DataGrid; } 
                } 
                
                public EditorAbbrevs EditorAbbrevs
                {
                        // A cast rather than a stored field. It throws InvalidCastException if
                        // Initialize was given an OptionEditorImpl that is not an EditorAbbrevs.
                        get { return (EditorAbbrevs)m_ParentEditor; }
                }

                private System.ComponentModel.IContainer components;

                public FormAbbrevs(EEGReportControl.Controls.EegReportControl eegReportControl)
                {
                        // This call is required by the Windows.Forms Designer.
                        InitializeComponent();
                        m_EegReportControl = eegReportControl;
                }

                /// <summary> 
                /// Clean up any resources being used.
                /// </summary>
                protected override void Dispose( bool disposing )
                {
                        // The container owns imageList and toolTip, which were created with it in
                        // InitializeComponent, so disposing it releases them too.
                        if( disposing )
                        {
                                if( components != null )
                                        components.Dispose();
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
                        this.components = new System.ComponentModel.Container();
                        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormAbbrevs));
                        this.LabelAbbrevs = new System.Windows.Forms.Label();
                        this.m_DataGrid = new System.Windows.Forms.DataGrid();
                        this.contextMenu = new System.Windows.Forms.ContextMenu();
                        this.menuItemDelete = new System.Windows.Forms.MenuItem();
                        this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
                        this.dataGridBoolColumnCheck = new System.Windows.Forms.DataGridBoolColumn();
                        this.dataGridTextBoxColumnAbbreviation = new System.Windows.Forms.DataGridTextBoxColumn();
                        this.dataGridTextBoxColumnExpansion = new System.Windows.Forms.DataGridTextBoxColumn();
                        this.imageList = new System.Windows.Forms.ImageList(this.components);
                        this.m_LabelHelp = new System.Windows.Forms.Label();
                        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
                        ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).BeginInit();
                        this.SuspendLayout();
                        // 
                        // LabelAbbrevs
                        // 
                        this.LabelAbbrevs.BackColor = System.Drawing.Color.SlateBlue;
                        this.LabelAbbrevs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        this.LabelAbbrevs.Dock = System.Windows.Forms.DockStyle.Top;
                        this.LabelAbbrevs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
                        this.LabelAbbrevs.ForeColor = System.Drawing.Color.Gainsboro;
                        this.LabelAbbrevs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
                        this.LabelAbbrevs.Location = new System.Drawing.Point(0, 0);
                        this.LabelAbbrevs.Name = "LabelAbbrevs";
                        this.LabelAbbrevs.Size = new System.Drawing.Size(469, 24);
                        this.LabelAbbrevs.TabIndex = 4;
                        this.LabelAbbrevs.Text = "Abbreviations:";
                        // 
                        // m_DataGrid
                        // 
                        this.m_DataGrid.BackgroundColor = System.Drawing.Color.LightGray;
                        this.m_DataGrid.CaptionVisible = false;
                        this.m_DataGrid.ContextMenu = this.contextMenu;
                        this.m_DataGrid.DataMember = "";
                        this.m_DataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
                        this.m_DataGrid.Location = new System.Drawing.Point(6, 96);
                        this.m_DataGrid.Name = "m_DataGrid";
                        this.m_DataGrid.Size = new System.Drawing.Size(456, 376);
                        this.m_DataGrid.TabIndex = 6;
                        this.m_DataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                                                                                                           this.dataGridTableStyle1});
                        this.toolTip.SetToolTip(this.m_DataGrid, "Right mouse click for more options");
                        this.m_DataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
                        this.m_DataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_DataGrid_MouseUp);
                        this.m_DataGrid.CurrentCellChanged += new System.EventHandler(this.m_DataGrid_CurrentCellChanged);
                        // 
                        // contextMenu
                        // 
                        this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                        this.menuItemDelete});
                        // 
                        // menuItemDelete
                        // 
                        this.menuItemDelete.Index = 0;
                        this.menuItemDelete.Text = "&Delete";
                        this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
                        // 
                        // dataGridTableStyle1
                        // 
                        this.dataGridTableStyle1.DataGrid = this.m_DataGrid;
                        this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                                                                                                   this.dataGridBoolColumnCheck,
                                                                                                                                                                                   this.dataGridTextBoxColumnAbbreviation,
                                                                                                                                                                                   this.dataGridTextBoxColumnExpansion});
                        this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
                        this.dataGridTableStyle1.MappingName = "Abbrevs";
                        // 
                        // dataGridBoolColumnCheck
                        // 
                        this.dataGridBoolColumnCheck.FalseValue = false;
                        this.dataGridBoolColumnCheck.HeaderText = "Ch";
                        this.dataGridBoolColumnCheck.MappingName = "";
                        this.dataGridBoolColumnCheck.NullText = "";
                        this.dataGridBoolColumnCheck.NullValue = ((object)(resources.GetObject("dataGridBoolColumnCheck.NullValue")));
                        this.dataGridBoolColumnCheck.TrueValue = true;
                        this.dataGridBoolColumnCheck.Width = 38;
                        // 
                        // dataGridTextBoxColumnAbbreviation
                        // 
                        this.dataGridTextBoxColumnAbbreviation.Format = "";
                        this.dataGridTextBoxColumnAbbreviation.FormatInfo = null;
                        this.dataGridTextBoxColumnAbbreviation.HeaderText = "Abbreviation";
                        this.dataGridTextBoxColumnAbbreviation.MappingName = "OldString";
                        this.dataGridTextBoxColumnAbbreviation.NullText = "";
                        this.dataGridTextBoxColumnAbbreviation.Width = 75;
                        // 
                        // dataGridTextBoxColumnExpansion
                        // 
                        this.dataGridTextBoxColumnExpansion.Format = "";
                        this.dataGridTextBoxColumnExpansion.FormatInfo = null;
                        this.dataGridTextBoxColumnExpansion.HeaderText = "Expansion";
                        this.dataGridTextBoxColumnExpansion.MappingName = "NewString";
                        this.dataGridTextBoxColumnExpansion.NullText = "";
                        this.dataGridTextBoxColumnExpansion.Width = 75;
                        // 
                        // imageList
                        // 
                        this.imageList.ImageSize = new System.Drawing.Size(16, 16);
                        this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
                        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
                        // 
                        // m_LabelHelp
                        // 
                        this.m_LabelHelp.BackColor = System.Drawing.SystemColors.Info;
                        this.m_LabelHelp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        this.m_LabelHelp.Location = new System.Drawing.Point(10, 32);
                        this.m_LabelHelp.Name = "m_LabelHelp";
                        this.m_LabelHelp.Size = new System.Drawing.Size(448, 56);
                        this.m_LabelHelp.TabIndex = 8;
                        this.m_LabelHelp.Text = "Left column shows abbreviations. Right column shows their expansions in the medic" +
                                "al history. To make changes persistent press \'Apply\' button after you are done." +
                                "";
                        this.m_LabelHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        // 
                        // FormAbbrevs
                        // 
                        this.Controls.Add(this.m_LabelHelp);
                        this.Controls.Add(this.m_DataGrid);
                        this.Controls.Add(this.LabelAbbrevs);
                        this.Name = "FormAbbrevs";
                        this.Size = new System.Drawing.Size(469, 497);
                        this.VisibleChanged += new System.EventHandler(this.FormAbbrevs_VisibleChanged);
                        ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).EndInit();
                        this.ResumeLayout(false);

                }
                #endregion

                /// <summary>
                /// Runs each time the page is shown and opens a new abbreviations transaction. If
                /// another user holds the record lock, the grid becomes read-only and the help text
                /// names that user and their machine. Otherwise the grid is editable. Always
                /// returns false.
                /// </summary>
                public bool OnShow()
                {
                        // Focus goes to the grid before the transaction and lock check run.
                        this.ActiveControl = m_DataGrid;
                        // The transaction must be started before its RecordStatus is read below.
                        // FormAbbrevs_VisibleChanged stops it when the page is hidden.
                        EditorAbbrevs.StartTransaction();
                        EEGDatabase.RecordStatus recStatus = EditorAbbrevs.AbbrevsTransaction.RecordStatus;
                        if (recStatus.RecordStatusEnum == EEGDatabase.RecordStatusEnum.Locked)
                        {
                                m_LabelHelp.Text = "Left column shows abbreviations. Right column shows their expansions in the medical history. "
                                        + "You can't edit it now because it is locked by another user '" + recStatus.CurrentUserName
                                        + "' on machine '" + recStatus.CurrentUserMachine + "'";
                                m_LabelHelp.BackColor = Color.PeachPuff;
                                m_DataGrid.ReadOnly = true;
                        }
                        else
                        {
                                m_LabelHelp.Text = "Left column shows abbreviations. Right column shows their expansions in the medical history. To make changes persistent press \'Save\' button after you are done.";
                                m_LabelHelp.BackColor = System.Drawing.SystemColors.Info;
                                m_DataGrid.ReadOnly = false;
                        }
                        // Widths are only set on the first show, because of the m_ColumnsOK flag.
                        // Later changes in row count or grid size do not resize the columns.
                        ResetColumnWidths();
                        return false;
                }

                public void OnChangeControl( System.Windows.Forms.Control sender )
                {
                        this.ActiveControl = sender;
                }


                /// <summary>
                /// Only Enter and Delete with no modifier keys are handled. Enter on the grid hands
                /// control to the parent editor's LastControlLeave. Delete removes the current row,
                /// but only when the event comes from a DataGrid.
                /// </summary>
                public void KeyDownImpl(Object sender, System.Windows.Forms.KeyEventArgs e)
                {
                        // (Keys)0 means no Shift, Ctrl or Alt, so a combination such as Ctrl+Enter
                        // is ignored.
                        if (e.KeyCode == Keys.Return && e.Modifiers == (Keys)0)
                        {
                                // The match is on the Name string "m_DataGrid" that
                                // InitializeComponent assigns, so renaming that control stops
                                // Enter from reaching LastControlLeave.
                                switch (this.ActiveControl.Name)
                                {
                                        case "m_DataGrid":
                                                if (m_ParentEditor != null)
                                                        m_ParentEditor.LastControlLeave();
                                                break;
                                        default:
                                                break;
                                }
                        }
                        else if (e.KeyCode == Keys.Delete && e.Modifiers == (Keys)0)
                        {
                                // The as-cast yields null when the sender is anything other than a
                                // DataGrid, and the key is then ignored.
                                DataGrid grid = sender as DataGrid;
                                if (grid != null)
                                    DeleteCurrentRow();
                        }
                }

                public void Initialize(OptionEditorImpl optionEditor)
                {
                        // Must be called before OnShow, because every later step reads this
                        // reference.
                        m_ParentEditor = optionEditor;
                        // Strips every '&' mnemonic marker from the editor name before showing it
                        // as the title. For example, "&Abbrevs" becomes "Abbrevs".
                        LabelAbbrevs.Text = m_ParentEditor.Name.Replace("&", "");
                }


                private void ResetColumnWidths()
                {
                        if (m_ColumnsOK)
                                return;
                        m_ColumnsOK = true;
                        // The DataSet must contain a table named "Abbrevs". Otherwise Tables
                        // returns null and reading Rows throws NullReferenceException.
                        DataSet abbrevsDataSet = ((EditorAbbrevs)m_ParentEditor).DataSet;
                        DataTable abbrevsTable = abbrevsDataSet.Tables["Abbrevs"];
                        // When the rows overflow the visible area, c_RowHeaderWidth (20) is reused
                        // as the allowance for the vertical scroll bar.
                        int scrollBarWidth = abbrevsTable.Rows.Count <= m_DataGrid.VisibleRowCount ? 0 : c_RowHeaderWidth;
                        int rowHeaderWidth = c_RowHeaderWidth;
                        // The width is set on the grid and on the table style alike, because the
                        // table style mapped to "Abbrevs" carries its own RowHeaderWidth.
                        m_DataGrid.RowHeaderWidth = rowHeaderWidth;
                        int width = m_DataGrid.Width - scrollBarWidth;
                        int valueWidth = width - rowHeaderWidth;
                        dataGridTableStyle1.RowHeaderWidth = rowHeaderWidth;
                        // The value area is split 20/80 and truncated to whole pixels. With a
                        // 456-pixel grid and a scroll bar, 456 - 20 - 20 = 416, giving 83 and 332.
                        // Without a scroll bar, 436 gives 87 and 348.
                        dataGridTableStyle1.GridColumnStyles["OldString"].Width = (int)(valueWidth * 0.2);
                        dataGridTableStyle1.GridColumnStyles["NewString"].Width = (int)(valueWidth * 0.8);
                }


                /// <summary>
                /// Takes the grid's current row index as the position in the bound DataView.
                /// Whatever row sits at that position in the view is the one deleted.
                /// </summary>
                private void DeleteCurrentRow()
                {
                        int row = m_DataGrid.CurrentRowIndex;
                        // The grid's DataSource must be a DataView. For any other source the
                        // as-cast gives null and Delete throws NullReferenceException.
                        DataView dv = m_DataGrid.DataSource as DataView;
                        dv.Delete(row);
                }
                
                private void m_DataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs me)
                {
                }

                private void menuItemDelete_Click(object sender, System.EventArgs e)
                {
                        // The context-menu path deletes without the sender check that the Delete
                        // key path makes.
                        DeleteCurrentRow();
                }

                /// <summary>
                /// Hiding the page saves and then ends the transaction. The save must come first so
                /// the edits are written while the transaction is still open.
                /// </summary>
                private void FormAbbrevs_VisibleChanged(object sender, System.EventArgs e)
                {
                    // VisibleChanged fires when the page is shown and when it is hidden. Only
                    // hiding is handled here, because showing is driven through OnShow.
                    if (!Visible)
                    {
                        EditorAbbrevs.Save();
                        EditorAbbrevs.StopTransaction();
                    }
                }

                /// <summary>
                /// When the cursor reaches the new-row position (index equal to the view's row
                /// count), a row is added through the view so the index lookup below has a row. Every
                /// cell move then begins an edit on the view's row at that position and pushes the
                /// form's changes to the parent editor.
                /// </summary>
                private void m_DataGrid_CurrentCellChanged(object sender, System.EventArgs e)
                {
                        DataView dv = m_DataGrid.DataSource as DataView;
                        // For example, in a view of 3 rows, moving to the new-row line gives index
                        // 3, which is not below the count. AddNew raises the count to 4, so dv[3]
                        // exists on the next line.
                        if ( DataGrid.CurrentRowIndex >= dv.Count )
                        {
                                dv.AddNew();
                        }
                        // BeginEdit is called on the underlying DataRow, not on the DataRowView.
                        dv[DataGrid.CurrentRowIndex].Row.BeginEdit();
                        // The parent editor receives the form's changes on every cell move, not
                        // only when a row is finished.
                        m_ParentEditor.ApplyFormChanges();
                }
        }
}
