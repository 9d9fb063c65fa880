/*
 * Loads every row of tblReplace into a DataSet table named "Abbrevs" and shows it in a DataGrid
 * whose table style binds the Abbreviation and Expansion columns to OldString and NewString. The
 * host passes in the parent editor through Initialize and disables Undo through SetupButtons. It
 * calls OnShow whenever the page appears, and the first such call sizes the columns. Grid edits
 * change only the DataSet until the OK handler flushes the pending cell edit and sends the changed
 * rows back through the same adapter. Load and save errors are shown in a message box instead of
 * being thrown to the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EEGControls;
using EEGReportControl;
using EEGServices;

namespace EEGOptions
{
    /// <summary>
    /// Options page that edits tblReplace, the abbreviation-to-expansion pairs applied to history
    /// text. Edits stay in the DataSet until OK writes them back.
    /// </summary>
    public class FormAbbrevs : System.Windows.Forms.UserControl, IEditorsForm, IOptionForm
    {
        /// <summary>
        /// Set by Initialize. Until then it is null, and Enter in the grid does nothing.
        /// </summary>
        private EditorImpl                  m_ParentDoc             = null;

        private EegReportControl            m_EegReportControl      = null;
        private System.Windows.Forms.Label LabelAbbrevs;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays null if the constructor fails before creating it, and the OK handler then returns
        /// without saving.
        /// </summary>
        private OleDbDataAdapter            m_DataAdapter           = null;
        /// <summary>
        /// Kept tied to m_DataAdapter because Update uses the INSERT, UPDATE and DELETE commands it
        /// generates.
        /// </summary>
        private OleDbCommandBuilder         m_CommandBuilder        = null;
        /// <summary>
        /// Pixel width of the grid's row header. It is also subtracted from the width that the two
        /// text columns share.
        /// </summary>
        private const int                   c_RowHeaderWidth        = 20;
        private System.Windows.Forms.Label label1;
        private System.Data.DataSet         m_DataSet               = new System.Data.DataSet();
        private EEGControls.ControlOptionButtons m_ControlOptionButtons;
        public System.Windows.Forms.DataGrid    m_DataGrid;
        public System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// Set by ResetColumnWidths and never cleared, so the columns are sized only once per
        /// instance.
        /// </summary>
        private bool                            m_ColumnsOK             = false;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumnCheck;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnAbbreviation;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnExpansion;
        //=====================================================================
        public FormAbbrevs(EegReportControl eegReportControl)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_EegReportControl              = eegReportControl;
            // Load data
            try
            {
                // The command builder produces the INSERT, UPDATE and DELETE commands from this
                // SELECT. For that it needs a primary key in tblReplace, or Update will fail.
                m_DataAdapter               = new OleDbDataAdapter("SELECT * FROM tblReplace", m_EegReportControl.EegReporter.Database.ConnectionString);
                m_CommandBuilder            = new OleDbCommandBuilder(m_DataAdapter);
                // The table name "Abbrevs" must match the table style's MappingName, or the grid
                // ignores the styled columns.
                m_DataAdapter.Fill(m_DataSet, "Abbrevs");
                // The grid is bound to the table's DefaultView, so grid edits land in the rows of
                // the "Abbrevs" table that Update later writes.
                m_DataGrid.DataSource       = m_DataSet.Tables["Abbrevs"].DefaultView;
            }
            catch (Exception ex)
            {
                string s = "Cannot load the abbreviations.\n\n" + ex.Message;
                MessageBox.Show(s, "EEG Reporter");
            }
        }
        //=====================================================================
        public System.Data.DataSet  DataSet
        {
            // Returns the same instance the grid edits, so callers also see changes that have not
            // been saved.
            get { return m_DataSet; }
        }
        //=====================================================================
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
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
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.m_ControlOptionButtons = new EEGControls.ControlOptionButtons();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridBoolColumnCheck = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridTextBoxColumnAbbreviation = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumnExpansion = new System.Windows.Forms.DataGridTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelAbbrevs
            // 
            this.LabelAbbrevs.BackColor = System.Drawing.Color.SlateBlue;
            this.LabelAbbrevs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LabelAbbrevs.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelAbbrevs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.LabelAbbrevs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelAbbrevs.Location = new System.Drawing.Point(0, 0);
            this.LabelAbbrevs.Name = "LabelAbbrevs";
            this.LabelAbbrevs.Size = new System.Drawing.Size(469, 24);
            this.LabelAbbrevs.TabIndex = 4;
            this.LabelAbbrevs.Text = "Replace abbreviations in history:";
            // 
            // m_DataGrid
            // 
            this.m_DataGrid.CaptionVisible = false;
            this.m_DataGrid.DataMember = "";
            this.m_DataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.m_DataGrid.Location = new System.Drawing.Point(6, 88);
            this.m_DataGrid.Name = "m_DataGrid";
            this.m_DataGrid.Size = new System.Drawing.Size(456, 368);
            this.m_DataGrid.TabIndex = 6;
            this.m_DataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                   this.dataGridTableStyle1});
            this.m_DataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_DataGrid_MouseUp);
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.LightYellow;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(10, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(448, 48);
            this.label1.TabIndex = 8;
            this.label1.Text = "Left column shows abbreviations. Right column shows their expansions in the histo" +
                "ry. To make changes persistent press \'OK\' button after you are done.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_ControlOptionButtons
            // 
            this.m_ControlOptionButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_ControlOptionButtons.Location = new System.Drawing.Point(0, 457);
            this.m_ControlOptionButtons.Name = "m_ControlOptionButtons";
            this.m_ControlOptionButtons.OptionDoc = null;
            this.m_ControlOptionButtons.Size = new System.Drawing.Size(469, 40);
            this.m_ControlOptionButtons.TabIndex = 9;
            this.m_ControlOptionButtons.OkClicked += new System.EventHandler(this.m_ControlOptionButtons_OkClicked);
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
            // FormAbbrevs
            // 
            this.Controls.Add(this.m_ControlOptionButtons);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_DataGrid);
            this.Controls.Add(this.LabelAbbrevs);
            this.Name = "FormAbbrevs";
            this.Size = new System.Drawing.Size(469, 497);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region IOptionForm Members

        public bool OnShow()
        {
            // Gives the grid focus, so that KeyDownImpl finds "m_DataGrid" as the active control's
            // name.
            this.ActiveControl  = m_DataGrid;
            ResetColumnWidths();
            // Returns false in all cases.
            return false;
        }
        //=====================================================================
        public void OnChangeControl(System.Windows.Forms.Control sender)
        {
            // Moving focus to sender lets KeyDownImpl react to whichever control the host reports.
            this.ActiveControl = sender;
        }
        //=====================================================================
        public void KeyDownImpl(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter in the grid ends editing in the last control through the parent editor.
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                // Compares against the designer Name, so renaming the grid control would stop
                // Enter from reaching LastControlLeave.
                switch (this.ActiveControl.Name)
                {
                    case "m_DataGrid":
                        if (m_ParentDoc != null)
                            m_ParentDoc.LastControlLeave();
                        break;

                    default:
                        break;
                }
            }
        }
        public EEGControls.ControlOptionButtons OptionButtons
        {
            // The bottom-docked button bar; its OkClicked event is what triggers the save.
            get { return m_ControlOptionButtons; }
        }

        public void SetupButtons(EegReportControl eegReportControl)
        {
            m_EegReportControl = eegReportControl;
            // This call also replaces the report control given to the constructor.
            m_ControlOptionButtons[TOptionButtons.Undo].Enabled = false;
        }
        #endregion
        #region IEditorsForm Members

        public void Initialize(EditorImpl pParentDoc)
        {
            m_ParentDoc = pParentDoc;
            // The cast throws InvalidCastException unless the parent editor implements IOptionDoc.
            m_ControlOptionButtons.OptionDoc = (IOptionDoc)m_ParentDoc;
        }
        #endregion

        /// <summary>
        /// Sizes the columns once: 20% for the abbreviation and 80% for the expansion. Example: a
        /// 456-pixel grid with a scrollbar gives 456-20-20 = 416, so the widths are 83 and 332.
        /// </summary>
        private void ResetColumnWidths()
        {
            if (m_DataSet == null)
                return;

            // m_ColumnsOK makes sure this runs only on the first OnShow. Later row additions do
            // not resize the columns.
            if (m_ColumnsOK)
                return;

            // Set before the table check, so if loading failed, later calls to OnShow do not try
            // to size the columns again.
            m_ColumnsOK = true;

            DataTable dataTable = m_DataSet.Tables["Abbrevs"];
            if (dataTable == null)
                return;

            // Leaves 20 pixels for a vertical scrollbar, but only when there are more rows than
            // fit in the grid.
            int RowHiglightWidth = dataTable.Rows.Count > m_DataGrid.VisibleRowCount ? 20 : 0;
            // This is the width of the RowHeader
            int RowHeaderWidth = c_RowHeaderWidth;

            m_DataGrid.RowHeaderWidth                   = RowHeaderWidth;
            int DataGridWidth                           = m_DataGrid.Width - RowHiglightWidth;

            int TableWidth                              = DataGridWidth - RowHeaderWidth;

            this.dataGridTableStyle1.RowHeaderWidth     = RowHeaderWidth;
            // Column styles are looked up by MappingName, so these keys must match the designer's
            // mappings. Example without a scrollbar: 456-0-20 = 436, which gives widths of 87 and
            // 348. Truncation can leave a pixel unused.
            this.dataGridTableStyle1.GridColumnStyles["OldString"].Width  = (int) (TableWidth*0.2);
            this.dataGridTableStyle1.GridColumnStyles["NewString"].Width  = (int) (TableWidth*0.8);
        }

        private void m_ControlOptionButtons_OkClicked(object sender, System.EventArgs e)
        {
            // Returns quietly when loading failed before the adapter was created.
            if (m_DataSet == null || m_DataAdapter == null)
                return;

            // Commit data
            try
            {
                // EndEdit and EndCurrentEdit are there so the grid's current edit reaches the DataSet before Update
                // runs.
                m_DataGrid.EndEdit(null, m_DataGrid.CurrentRowIndex, false);
                // Uses the same DataSource and empty DataMember pair that the grid was bound with,
                // so it gets the grid's own currency manager.
                m_DataGrid.BindingContext[m_DataGrid.DataSource, m_DataGrid.DataMember].EndCurrentEdit();
                m_DataGrid.Refresh();
                // Writes only the rows whose state changed. If it fails, those rows keep their
                // changes and can be sent again on the next OK.
                m_DataAdapter.Update(m_DataSet, "Abbrevs");
            }
            catch (Exception ex)
            {
                string s = "Cannot update the database.\n\n" + ex.Message;
                // The DataSet is not rolled back, so the grid keeps showing the edits that were
                // not saved.
                MessageBox.Show(s, "EEG Reporter");
            }
        }

        private void m_DataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs me)
        {
        }
    }
}
