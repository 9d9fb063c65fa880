/*
 * Collects the three choices a caller needs to build a database replica: the target file path,
 * full or partial, and which archived reports to include. The constructor sets the radio buttons
 * and a default path next to the current database, installs an exam-date sorter, and loads every
 * tblArchive row into m_ReportList. RefreshListViewExams then shows that list as text in the list
 * view. On OK the path is taken from the text box and m_ReportList is rebuilt from the checked
 * rows only. The caller then reads ReplicaPath, ReplicaType and ReportList.
 */
namespace EEGReportControl
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Summary description for ReplicationForm.
	/// </summary>
	public class ReplicationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The table that RefreshLists queries for the report list.
		/// </summary>
		private const string c_tblArchive         = "tblArchive";

		/// <summary>
		/// Supplies EegReporter.Database, which is used both for the default replica path and for
		/// the archive query.
		/// </summary>
		private EEGControls.EegReportControl m_EegReportControl   = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxReplicaPath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.RadioButton radioButtonFull;
		private System.Windows.Forms.RadioButton radioButtonPartial;
		private System.Windows.Forms.ListView listViewReports;
		private System.Windows.Forms.Label labelListView;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		/// <summary>
		/// Holds the computed default, or stays empty when there is no database. It is overwritten
		/// from the text box on OK, not when Browse is used.
		/// </summary>
		private string          m_ReplicaPath        = "";
		/// <summary>
		/// Null until RefreshLists runs. It holds every archive record, sorted, until OK replaces
		/// the contents with the checked rows.
		/// </summary>
		private ArrayList       m_ReportList         = null;
		/// <summary>
		/// Rewritten by every SetupRadioButtons call, so it always follows the checked radio
		/// button.
		/// </summary>
		private EEGDatabase.ReplicaTypeEnum           m_ReplicaType        = EEGDatabase.ReplicaTypeEnum.Full;
		public string ReplicaPath
		{
			get { return m_ReplicaPath; }
		}
		public ArrayList ReportList
		{
			get { return m_ReportList; }
		}
		public EEGDatabase.ReplicaTypeEnum ReplicaType
		{
			get { return m_ReplicaType; }
		}

		private System.Windows.Forms.ColumnHeader columnHeaderPatientName;
		private System.Windows.Forms.ColumnHeader columnHeaderExamDate;
		private System.Windows.Forms.ColumnHeader columnHeaderReportDate;
		private System.Windows.Forms.ColumnHeader columnHeaderMedRecord;
		private System.Windows.Forms.ColumnHeader columnHeaderEegName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The radio buttons start from replicaType, and the list is filled from the archive table
		/// before the form is shown.
		/// </summary>
		public ReplicationForm(EEGControls.EegReportControl eegReportControl, EEGDatabase.ReplicaTypeEnum replicaType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_EegReportControl = eegReportControl;
			m_ReplicaType = replicaType;
			bool fullEnabled = (replicaType == EEGDatabase.ReplicaTypeEnum.Full);
			// This overrides the designer's default of Full checked, so a Partial request starts
			// with the list enabled.
			SetupRadioButtons(fullEnabled);

			// The default replica sits beside the database with a prefix on its file name, so
			// C:\Data\eeg.mdb becomes C:\Data\Full replica of eeg.mdb.
			if (m_EegReportControl.EegReporter.Database != null)
			{
				string strFilename = m_EegReportControl.EegReporter.Database.DBaseName;
				string name = fullEnabled ? "Full replica of " : "Partial replica of ";
				m_ReplicaPath = Path.Combine(Path.GetDirectoryName(strFilename), name + Path.GetFileName(strFilename));
			}
			textBoxReplicaPath.Text = m_ReplicaPath;

			// Starts sorted by exam date (column 1), newest first; Order -1 means descending.
			ListViewExamsItemComparer itemSorter = new ListViewExamsItemComparer();
			// Column 1 is Exam Date, second in the order the columns are added.
			itemSorter.Column = 1;
			itemSorter.Order = -1;
			listViewReports.ListViewItemSorter = itemSorter;

			// The sorter is installed before the fill, so the first display is already ordered by
			// exam date.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReplicationForm));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxReplicaPath = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.radioButtonFull = new System.Windows.Forms.RadioButton();
            this.radioButtonPartial = new System.Windows.Forms.RadioButton();
            this.listViewReports = new System.Windows.Forms.ListView();
            this.columnHeaderPatientName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderExamDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderReportDate = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMedRecord = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEegName = new System.Windows.Forms.ColumnHeader();
            this.labelListView = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Replica path:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxReplicaPath
            // 
            this.textBoxReplicaPath.Location = new System.Drawing.Point(88, 16);
            this.textBoxReplicaPath.Name = "textBoxReplicaPath";
            this.textBoxReplicaPath.Size = new System.Drawing.Size(352, 20);
            this.textBoxReplicaPath.TabIndex = 1;
            this.textBoxReplicaPath.Text = "textBoxReplicaPath";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(464, 16);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(80, 20);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // radioButtonFull
            // 
            this.radioButtonFull.Checked = true;
            this.radioButtonFull.Location = new System.Drawing.Point(8, 48);
            this.radioButtonFull.Name = "radioButtonFull";
            this.radioButtonFull.Size = new System.Drawing.Size(104, 20);
            this.radioButtonFull.TabIndex = 3;
            this.radioButtonFull.TabStop = true;
            this.radioButtonFull.Text = "Full replica";
            this.radioButtonFull.Click += new System.EventHandler(this.radioButtonFull_Click);
            // 
            // radioButtonPartial
            // 
            this.radioButtonPartial.Location = new System.Drawing.Point(8, 72);
            this.radioButtonPartial.Name = "radioButtonPartial";
            this.radioButtonPartial.Size = new System.Drawing.Size(104, 20);
            this.radioButtonPartial.TabIndex = 4;
            this.radioButtonPartial.Text = "Partial replica";
            this.radioButtonPartial.Click += new System.EventHandler(this.radioButtonPartial_Click);
            // 
            // listViewReports
            // 
            this.listViewReports.CheckBoxes = true;
            this.listViewReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderPatientName,
            this.columnHeaderExamDate,
            this.columnHeaderReportDate,
            this.columnHeaderMedRecord,
            this.columnHeaderEegName});
            this.listViewReports.FullRowSelect = true;
            this.listViewReports.GridLines = true;
            this.listViewReports.HideSelection = false;
            this.listViewReports.Location = new System.Drawing.Point(9, 120);
            this.listViewReports.Name = "listViewReports";
            this.listViewReports.Size = new System.Drawing.Size(552, 168);
            this.listViewReports.TabIndex = 5;
            this.listViewReports.View = System.Windows.Forms.View.Details;
            this.listViewReports.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewReports_ColumnClick);
            // 
            // columnHeaderPatientName
            // 
            this.columnHeaderPatientName.Text = "Patient Name";
            this.columnHeaderPatientName.Width = 145;
            // 
            // columnHeaderExamDate
            // 
            this.columnHeaderExamDate.Text = "Exam Date";
            this.columnHeaderExamDate.Width = 83;
            // 
            // columnHeaderReportDate
            // 
            this.columnHeaderReportDate.Text = "Report Date";
            this.columnHeaderReportDate.Width = 88;
            // 
            // columnHeaderMedRecord
            // 
            this.columnHeaderMedRecord.Text = "Med Record";
            this.columnHeaderMedRecord.Width = 92;
            // 
            // columnHeaderEegName
            // 
            this.columnHeaderEegName.Text = "EEG Name";
            this.columnHeaderEegName.Width = 140;
            // 
            // labelListView
            // 
            this.labelListView.Location = new System.Drawing.Point(8, 96);
            this.labelListView.Name = "labelListView";
            this.labelListView.Size = new System.Drawing.Size(168, 20);
            this.labelListView.TabIndex = 6;
            this.labelListView.Text = "Choose reports to replicate:";
            this.labelListView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(200, 296);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.TabIndex = 7;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(296, 296);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "mdb";
            this.saveFileDialog1.Filter = "Microsoft Access files|*.mdb|All files|*.*";
            this.saveFileDialog1.Title = "Choose file name for database replica";
            // 
            // ReplicationForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(570, 327);
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelListView);
            this.Controls.Add(this.listViewReports);
            this.Controls.Add(this.radioButtonPartial);
            this.Controls.Add(this.radioButtonFull);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxReplicaPath);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ReplicationForm";
            this.Text = "Database Replication";
            this.ResumeLayout(false);

		}
		#endregion
		#region Refresh stuff
		private void RefreshLists()
		{
			if (m_ReportList == null)
			{
				m_ReportList = new ArrayList();
			}
			else
			{
				m_ReportList.Clear();
			}

            // With no database or no query the list is left empty rather than failing.
            if (m_EegReportControl.EegReporter.Database == null)
                return;

            EEGDatabase.QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
            if (query == null)
                return;

            // The Field indices read below follow this column order: 0 EEG, 1 Name, 2 ID, 3
            // MedRec, 4 DATE, 5 DateModified. The brackets quote the column name DATE.
            query.Add("SELECT EEG, Name, ID, MedRec, [DATE], DateModified FROM " + c_tblArchive + " ORDER BY [DATE] DESC");
			query.Open();

			if (!query.EOF)
			{
				// The loop is bounded by RecordCount and moves forward with NextRow, not by
				// testing EOF on each pass.
				int count = query.RecordCount;
				for (int i=0; i<count; i++)
				{
					string strEeg              = query.Field(0);
					string strName             = query.Field(1);
					string strID               = query.Field(2);
					string strMedRec           = query.Field(3);
					// A date that does not parse falls back to the current time instead of
					// dropping the row.
					DateTime dtExam            = DateTime.Now;
					DateTime dtReport          = DateTime.Now;
					
					try
					{
						dtExam              = DateTime.Parse(query.Field(4));
					}
					catch {}
					try
					{
						dtReport            = DateTime.Parse(query.Field(5));
					}
					catch {}
					// The argument order is EEG name, patient name, ID, medical record, exam date,
					// report date. buttonOk_Click builds records in the same order.
					EEGDatabase.CEEGRecord record = new EEGDatabase.CEEGRecord(strEeg, strName, strID, strMedRec, dtExam, dtReport);

					m_ReportList.Add(record);

					query.NextRow();
				}
			}
			query.Close();
			query = null;

			// ArrayList.Sort needs the records to be comparable with each other, otherwise it
			// throws.
			m_ReportList.Sort();

            RefreshListViewExams();
		}

		private void RefreshListViewExams()
		{
			// The sorter is detached while filling so items are not re-sorted on every Add, then
			// reattached to sort once at the end.
			IComparer savedSorter = listViewReports.ListViewItemSorter;
			listViewReports.ListViewItemSorter = null;

			listViewReports.BeginUpdate();
			listViewReports.Items.Clear();

			foreach (EEGDatabase.CEEGRecord record in m_ReportList)
			{
				// The patient name is the item text, which is subitem 0. The four SubItems.Add
				// calls that follow fill positions 1 to 4, and the ListViewColumns indices used in
				// buttonOk_Click must match them.
				ListViewItem item = new ListViewItem(record.PatientName);
				// Dates are written in the invariant short format so buttonOk_Click can parse them
				// back with the same culture; the time of day is lost.
				string examDate = record.ExamDate.ToString("d",
					DateTimeFormatInfo.InvariantInfo);
				item.SubItems.Add(examDate);
				string reportDate = record.ReportDate.ToString("d",
					DateTimeFormatInfo.InvariantInfo);
				item.SubItems.Add(reportDate);
				item.SubItems.Add(record.MedRecord);
				item.SubItems.Add(record.EEGName);

				listViewReports.Items.Add(item);
			}

			listViewReports.EndUpdate();
			listViewReports.ListViewItemSorter = savedSorter;
			// Sorts once with the restored comparer, whichever column and order it holds at that
			// moment.
			listViewReports.Sort();
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// An existing file at the chosen path is not deleted here; the caller asks before it
		/// replaces the file after OK.
		/// </summary>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// The dialog opens on the current default path, not on what is typed in the text box.
			saveFileDialog1.FileName = m_ReplicaPath;
			DialogResult dr = saveFileDialog1.ShowDialog();
			if (dr != DialogResult.OK)
				return;
			// Only the text box changes here. m_ReplicaPath picks up the value when OK is pressed.
			textBoxReplicaPath.Text = saveFileDialog1.FileName;
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			m_ReplicaPath = textBoxReplicaPath.Text;
			// ReportList ends up holding only the checked rows, whatever the replica type, rebuilt
			// from the displayed text. The subitem indices must match the order the columns are
			// added in RefreshListViewExams.
			m_ReportList.Clear();

			foreach (ListViewItem item in listViewReports.Items)
			{
				if (item.Checked)
				{
					// A shown date was formatted without its time, so the parsed DateTime has a
					// time of midnight.
					EEGDatabase.CEEGRecord record = new EEGDatabase.CEEGRecord(
						item.SubItems[(int) ListViewColumns.EegName].Text,
						item.SubItems[(int) ListViewColumns.PatientName].Text,
						"", // ID is never used in the archive function
						item.SubItems[(int) ListViewColumns.MedRecord].Text, 
						DateTime.Parse(item.SubItems[(int) ListViewColumns.ExamDate].Text, DateTimeFormatInfo.InvariantInfo),
						DateTime.Parse(item.SubItems[(int) ListViewColumns.ReportDate].Text, DateTimeFormatInfo.InvariantInfo));
					m_ReportList.Add(record);
				}
			}
		}

		private void radioButtonFull_Click(object sender, System.EventArgs e)
		{
			SetupRadioButtons(true);
		}

		private void radioButtonPartial_Click(object sender, System.EventArgs e)
		{
			SetupRadioButtons(false);
		}

		private void SetupRadioButtons(bool fullEnabled)
		{
			// Setting both buttons explicitly keeps them exclusive when called from the
			// constructor as well as from the click handlers.
			radioButtonFull.Checked = fullEnabled;
			radioButtonPartial.Checked = ! fullEnabled;

			// The report list is usable only for a partial replica; ReplicaType is what the caller
			// reads after OK.
			labelListView.Enabled = listViewReports.Enabled = radioButtonPartial.Checked;
			m_ReplicaType = radioButtonFull.Checked ? EEGDatabase.ReplicaTypeEnum.Full :
				EEGDatabase.ReplicaTypeEnum.Partial;
		}

		private void listViewReports_ColumnClick(object sender,
			System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The cast relies on the ListViewExamsItemComparer installed in the constructor.
			ListViewExamsItemComparer itemSorter =
				(ListViewExamsItemComparer) listViewReports.ListViewItemSorter;
			// Clicking the sorted column again reverses the order, while a newly chosen column
			// starts ascending.
			if (itemSorter.Column == e.Column)
			{
				// For example, Order -1 on the exam-date column becomes 1 when that column is
				// clicked again, switching to ascending.
				itemSorter.Order = -1 * itemSorter.Order;
			}
			else
			{
				itemSorter.Order = 1;
			}
			itemSorter.Column = e.Column;
			listViewReports.Sort();
		}

		#endregion
	}
}
