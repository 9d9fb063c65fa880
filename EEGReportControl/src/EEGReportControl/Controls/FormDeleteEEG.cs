/*
 * A fixed-size, topmost dialog that lists the rows read from tblArchive in a checkbox list view
 * and deletes the ones the user checks. The constructor installs a column comparer that sorts by
 * exam date, newest first, and then loads the data. RefreshLists queries the database into
 * CEEGRecord objects, and RefreshListViewExams turns each record into a five-column row. The
 * Delete button confirms, passes the EEG name of each checked row to
 * EegReporter.DeleteReportFromDatabase, and reloads the list. Clicking a column header re-sorts by
 * that column, and clicking the same header again reverses the order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using EEGDatabase;


namespace EEGReportControl.Controls
{
    public class FormDeleteEEG : System.Windows.Forms.Form
    {
        private const string c_tblArchive = "tblArchive";
        /// <summary>
        /// Supplies both the database used for loading and the delete operation; when it or its
        /// Database is null, the list stays empty.
        /// </summary>
        private EegReporter m_EegReporter;
        /// <summary>
        /// Records loaded from tblArchive; the same list is cleared and refilled on each refresh,
        /// and ArrayList.Sort orders it with CEEGRecord's own comparison.
        /// </summary>
        private ArrayList m_EEGList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ListView m_ListViewExams;
        private System.Windows.Forms.ColumnHeader columnHeaderEEGName;
        private System.Windows.Forms.ColumnHeader columnHeaderExamDate;
        private System.Windows.Forms.ColumnHeader columnHeaderPatientName;
        private System.Windows.Forms.ColumnHeader columnHeaderMedRecord;
        private System.Windows.Forms.ColumnHeader columnHeaderReportDate;
        private System.ComponentModel.Container components = null;

        public FormDeleteEEG(EegReporter eegReporter)
        {
            InitializeComponent();
            // Column 1 is Exam Date and Order −1 makes it descending, so the newest exams come
            // first. The sorter must exist before RefreshLists runs, because RefreshListViewExams
            // reattaches it and ColumnClick casts it.
            ListViewExamsItemComparer c = new ListViewExamsItemComparer();
            c.Column = 1;
            c.Order = -1;
            m_ListViewExams.ListViewItemSorter = c;
        
            m_EegReporter = eegReporter;
            RefreshLists();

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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( FormDeleteEEG ) );
            this.label1 = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.m_ListViewExams = new System.Windows.Forms.ListView();
            this.columnHeaderPatientName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderExamDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderReportDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMedRecord = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEEGName = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Info;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 0 ) ) );
            this.label1.Location = new System.Drawing.Point( 16, 16 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 552, 56 );
            this.label1.TabIndex = 3;
            this.label1.Text = "Select  EEG Reports  to delete from database and press \'Delete\' button.  Press \'Cl" +
                "ose\' button when you are done.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point( 181, 284 );
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size( 104, 23 );
            this.buttonDelete.TabIndex = 1;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.Click += new System.EventHandler( this.buttonDelete_Click );
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point( 301, 284 );
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size( 104, 23 );
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler( this.buttonClose_Click );
            // 
            // m_ListViewExams
            // 
            this.m_ListViewExams.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right );
            this.m_ListViewExams.CheckBoxes = true;
            this.m_ListViewExams.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
                                                                                               this.columnHeaderPatientName,
                                                                                               this.columnHeaderExamDate,
                                                                                               this.columnHeaderReportDate,
                                                                                               this.columnHeaderMedRecord,
                                                                                               this.columnHeaderEEGName} );
            this.m_ListViewExams.FullRowSelect = true;
            this.m_ListViewExams.GridLines = true;
            this.m_ListViewExams.HideSelection = false;
            this.m_ListViewExams.Location = new System.Drawing.Point( 16, 80 );
            this.m_ListViewExams.Name = "m_ListViewExams";
            this.m_ListViewExams.Size = new System.Drawing.Size( 552, 192 );
            this.m_ListViewExams.TabIndex = 4;
            this.m_ListViewExams.View = System.Windows.Forms.View.Details;
            this.m_ListViewExams.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler( this.m_ListViewExams_ColumnClick );
            // 
            // columnHeaderPatientName
            // 
            this.columnHeaderPatientName.Text = "Patient Name";
            this.columnHeaderPatientName.Width = 166;
            // 
            // columnHeaderExamDate
            // 
            this.columnHeaderExamDate.Text = "Exam Date";
            this.columnHeaderExamDate.Width = 102;
            // 
            // columnHeaderReportDate
            // 
            this.columnHeaderReportDate.Text = "Report Date";
            this.columnHeaderReportDate.Width = 91;
            // 
            // columnHeaderMedRecord
            // 
            this.columnHeaderMedRecord.Text = "Med Record";
            this.columnHeaderMedRecord.Width = 94;
            // 
            // columnHeaderEEGName
            // 
            this.columnHeaderEEGName.Text = "EEG Name";
            this.columnHeaderEEGName.Width = 95;
            // 
            // FormDeleteEEG
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
            this.ClientSize = new System.Drawing.Size( 586, 319 );
            this.Controls.Add( this.m_ListViewExams );
            this.Controls.Add( this.buttonClose );
            this.Controls.Add( this.buttonDelete );
            this.Controls.Add( this.label1 );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDeleteEEG";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Delete EEG Report";
            this.TopMost = true;
            this.ResumeLayout( false );

        }
        #endregion

        private void RefreshLists()
        {
            // Created on first use and cleared afterwards, so a refresh after a delete starts from
            // an empty list.
            if( m_EEGList == null )
                m_EEGList = new ArrayList();
            else
                m_EEGList.Clear();

            // Returning here skips RefreshListViewExams, so the view is not rebuilt.
            if( m_EegReporter == null || 
                m_EegReporter.Database == null ) return;

            QueryImpl t = m_EegReporter.Database.NewQuery();
            if( t == null ) return;

            // The column order here fixes the Field indexes read below: 0 EEG, 1 Name, 2 ID, 3
            // MedRec, 4 DATE, 5 DateModified. The square brackets quote the DATE column name.
            t.Add( "SELECT EEG, Name, ID, MedRec, [DATE], DateModified FROM tblArchive ORDER BY [DATE] DESC" );
            t.Open();
            if ( !t.EOF )
            {
                // Reads exactly RecordCount rows and advances with NextRow once per row.
                int r = t.RecordCount;
                for(int i=0; i<r; i++)
                {
                    string EEG = t.Field(0);
                    string Name = t.Field(1);
                    Name = EEGControlsUtils.NormalizeNameLFDT( Name );
                    string ID =  t.Field(2);
                    string MedRed = t.Field(3);
                    // Defaults to the current time, so a DATE value that fails to parse shows up
                    // as today's date instead of stopping the load.
                    DateTime l1 = System.DateTime.Now;
                    try { l1 = System.DateTime.Parse(t.Field(4)); } catch {}
                    DateTime l2 = System.DateTime.Now;
                    try { l2 = System.DateTime.Parse(t.Field(5)); } catch {}
                    CEEGRecord rec = new CEEGRecord(EEG, Name, ID, MedRed, l1, l2);
                    m_EEGList.Add( rec );
                    t.NextRow();
                }
            }
            t.Close();
            t = null;

            // This sets the list order, but the rows are shown in the order of the list view's own
            // sorter, which RefreshListViewExams applies afterwards.
            m_EEGList.Sort();
            RefreshListViewExams();
        }

        private void RefreshListViewExams()
        {
            // The sorter is detached so that adding items does not sort the list on every insert;
            // it is reattached and applied once with Sort at the end.
            IComparer c = m_ListViewExams.ListViewItemSorter;

            m_ListViewExams.ListViewItemSorter = null;
            m_ListViewExams.BeginUpdate();
            m_ListViewExams.Items.Clear();
            ListViewItem item;
            string exam;
            string reportDateString;
            // Each record becomes one row whose sub-items follow the column order: patient name,
            // exam date, report date, medical record, EEG name. The comparer and the delete
            // handler depend on this order.
            foreach( CEEGRecord rec in m_EEGList )
            {
                item = new ListViewItem( rec.PatientName );
                DateTime examDate = (DateTime)rec.ExamDate;
                // Dates are written with the invariant short pattern "d" (MM/dd/yyyy), the same
                // format the comparer parses back with InvariantInfo.
                exam = examDate.ToString( "d", DateTimeFormatInfo.InvariantInfo ); 
                item.SubItems.Add( exam );
                reportDateString = 
                    rec.ReportDate.ToString("d", DateTimeFormatInfo.InvariantInfo );
                item.SubItems.Add( reportDateString );
                item.SubItems.Add( rec.MedRecord );
                item.SubItems.Add( (string)rec.EEGName );
                m_ListViewExams.Items.Add( item );

            }
            m_ListViewExams.EndUpdate();
            m_ListViewExams.ListViewItemSorter = c;
            m_ListViewExams.Sort();
        }

        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            // Nothing happens, not even a prompt, when no row is checked; the count is also shown
            // in the question.
            int cnt = 0;
            foreach( ListViewItem i in m_ListViewExams.Items )
            {
                if( i.Checked ) cnt++;
            }
            if( cnt == 0 ) return;

            string s = "Do you realy want to delete ";
            s += cnt;
            s+= " record(s) from database?";
            DialogResult r = MessageBox.Show( s, "EEG Reporter", MessageBoxButtons.YesNo );
            if( r == DialogResult.Yes )
            {
                foreach( ListViewItem i in m_ListViewExams.Items )
                {
                    if( i.Checked )
                    {
                        // The EEG name is taken from the last sub-item, so the EEG Name column
                        // must stay last.
                        string eeg = i.SubItems[ i.SubItems.Count - 1 ].Text;
                        m_EegReporter.DeleteReportFromDatabase( eeg );
                    }
                }
                // Reloads from the database, so deleted rows disappear and all check marks are
                // cleared.
                RefreshLists();
            }
        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void m_ListViewExams_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Relies on the comparer set in the constructor. Clicking the same column flips Order
            // between 1 and −1, and a new column starts ascending.
            ListViewExamsItemComparer c = (ListViewExamsItemComparer)m_ListViewExams.ListViewItemSorter;
            if( c.Column == e.Column )
            {
                c.Order = -c.Order;
            }
            else
            {
                c.Order = 1;
            }
            c.Column = e.Column;
            m_ListViewExams.Sort();
        }
    }//end of class

    /// <summary>
    /// Orders two list view items by the sub-item at Column and multiplies the result by Order,
    /// which is 1 for ascending and −1 for descending.
    /// </summary>
    class ListViewExamsItemComparer : System.Collections.IComparer
    {
        private int m_order = 1;

        private int m_column;
        public int Column
        {
            get{ return m_column; }
            set{ m_column = value; }
        }
        public int Order
        {
            get{ return m_order; }
            set{ m_order = value; }
        }
        
        public int Compare(object x, object y)
        {
            ListViewItem.ListViewSubItem x1 = ((ListViewItem)x).SubItems[m_column];
            ListViewItem.ListViewSubItem y1 = ((ListViewItem)y).SubItems[m_column];

            int result = 0;
            switch( m_column )
            {
            case 0:
            case 3:
            case 4:
                // The name, medical record and EEG name columns compare as text with
                // String.Compare.
                result = m_order*String.Compare( x1.Text, y1.Text );
                break;
            case 1:
            case 2:
                // The date columns parse the invariant text written by RefreshListViewExams; an
                // empty cell counts as DateTime.MinValue, so it sorts before every real date when
                // ascending.
                DateTime dateX = x1.Text != "" ? DateTime.Parse( x1.Text, DateTimeFormatInfo.InvariantInfo ) : DateTime.MinValue;
                DateTime dateY = y1.Text != "" ? DateTime.Parse( y1.Text, DateTimeFormatInfo.InvariantInfo ) : DateTime.MinValue;
                result = m_order*DateTime.Compare( dateX, dateY );
                break;
            }
            // Any other column index leaves the result at 0, so the two items count as equal.
            return result;
        }
}
}
