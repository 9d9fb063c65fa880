/*
 * A dialog that picks a target file and chooses between a full and a partial replica of the report
 * database. For a partial replica, the user checks reports in a list loaded from the archive
 * table. The constructor suggests a path next to the open database, sets a date-descending sort
 * and loads the list. OK reads the path and deletes an existing file only if it was picked through
 * Browse. It then rebuilds ReportList from the checked rows, and callers read the result through
 * ReplicaPath, ReportList and ReplicaType.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;

using EEGDatabase;


namespace EEGReportControl.Controls
{
    public class ReplicationForm: System.Windows.Forms.Form
	{
		const string c_tblArchive = "tblArchive";

		/// <summary>
		/// Stays empty when no database is open, so the text box starts blank.
		/// </summary>
		string m_ReplicaPath = "";
		/// <summary>
		/// Only a path equal to this one is deleted on OK, so a path typed by hand is never
		/// deleted.
		/// </summary>
		string m_OverwritePath = null;
		EegReportControl m_EegReportControl = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxReplicaPath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.RadioButton radioButtonFull;
		private System.Windows.Forms.RadioButton radioButtonPartial;
		private System.Windows.Forms.ListView listViewReports;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelListView;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ColumnHeader columnHeaderPatientName;
		private System.Windows.Forms.ColumnHeader columnHeaderExamDate;
		private System.Windows.Forms.ColumnHeader columnHeaderReportDate;
		private System.Windows.Forms.ColumnHeader columnHeaderMedRecord;
		private System.Windows.Forms.ColumnHeader columnHeaderEegName;

		/// <summary>
		/// Holds every archive record after RefreshLists and only the checked records after OK.
		/// </summary>
		ArrayList m_ReportList = null;
		/// <summary>
		/// Kept in step with the radio buttons by SetupRadioButtons.
		/// </summary>
		ReplicaTypeEnum m_ReplicaType;

		public string ReplicaPath
		{
			get
			{
				return m_ReplicaPath;
			}
		}

		public ArrayList ReportList
		{
			get
			{
				return m_ReportList;
			}
		}

		public ReplicaTypeEnum ReplicaType
		{
			get
			{
				return m_ReplicaType;
			}
		}

		public ReplicationForm(EegReportControl eegReportControl, ReplicaTypeEnum replicaType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_EegReportControl = eegReportControl;
			m_ReplicaType = replicaType;

			bool fFull = (replicaType == ReplicaTypeEnum.FullReplica);
			SetupRadioButtons(fFull);
			
			if (m_EegReportControl.EegReporter.Database != null)
			{
				string dbFile = m_EegReportControl.EegReporter.Database.DBaseName;
				string type = (fFull == true) ? "Full replica of " : "Partial replica of ";
				string suggestedFileName = type + Path.GetFileName(dbFile);
				// For example, a full replica of C:\Data\eeg.mdb is suggested as C:\Data\Full
				// replica of eeg.mdb.
				m_ReplicaPath = Path.Combine(Path.GetDirectoryName(dbFile),suggestedFileName);
			}
			textBoxReplicaPath.Text = m_ReplicaPath;
			
			ListViewExamsItemComparer cmp = new ListViewExamsItemComparer();
			// Column 1 is the Exam Date subitem; a negative Order sorts it newest first.
			cmp.Column = 1; // date
			cmp.Order  = -1; // descending
			listViewReports.ListViewItemSorter = cmp;
			RefreshLists();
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
			this.AutoScale = false;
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

		private void RefreshLists()
		{
			// refresh m_ReportList
			if (m_ReportList == null)
				m_ReportList = new ArrayList();
			else
				m_ReportList.Clear();

			// get all reports
			if (m_EegReportControl.EegReporter.Database == null)
				return;
			// On an early return RefreshListViewExams is skipped, so the list view keeps whatever
			// it already shows.
			QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
			if (query == null)
				return;
			query.Add("SELECT EEG, Name, ID, MedRec, [DATE], DateModified FROM " + c_tblArchive + " ORDER BY [DATE] DESC");
			query.Open();
			if (!query.EOF)
			{
				int nRecords = query.RecordCount;
				// RecordCount bounds the loop, and NextRow advances the cursor on each pass.
				for (int i = 0; i < nRecords; i++)
				{
					string EEG = query.Field(0);
					string Name = query.Field(1);
					Name = EEGControlsUtils.NormalizeNameLFDT(Name);

					string ID = query.Field(2);
					string MedRec = query.Field(3);
					DateTime date = DateTime.Now;
					try
					{
						// A date that fails to parse falls back to the current time, so one bad
						// row does not stop the load.
						date = DateTime.Parse(query.Field(4));
					}
					catch
					{}

					// dateModified
					DateTime dateModified = DateTime.Now;
					try
					{
						dateModified = DateTime.Parse(query.Field(5));
					}
					catch
					{}

					CEEGRecord rec = new CEEGRecord(EEG, Name, ID, MedRec, date, dateModified);
					m_ReportList.Add(rec);
					query.NextRow();
				}
			}
			query.Close();
			query = null;
			// ArrayList.Sort requires CEEGRecord to implement IComparable; without it this throws.
			m_ReportList.Sort();

			// refresh listViewReports control
			RefreshListViewExams();
		}

		private void RefreshListViewExams()
		{
			System.Collections.IComparer comp = listViewReports.ListViewItemSorter;
			// The sorter is detached while items are added, so the list is not re-sorted on every
			// Add; it is restored and applied once at the end.
			listViewReports.ListViewItemSorter = null;
			listViewReports.BeginUpdate();
			listViewReports.Items.Clear();
			ListViewItem item;
			string sDate;
			string sDateModified;
			foreach (CEEGRecord rec in m_ReportList)
			{
				// item
				item = new ListViewItem(rec.PatientName);	// column 0

				// date
				DateTime date = rec.ExamDate;
				// Invariant short date (MM/dd/yyyy) is parsed back with the same format info in
				// buttonOk_Click; changing one side breaks that round trip.
				sDate = date.ToString("d", DateTimeFormatInfo.InvariantInfo);
				item.SubItems.Add(sDate);		// column 1

				// date modified
				sDateModified = rec.ReportDate.ToString("d", DateTimeFormatInfo.InvariantInfo);
				item.SubItems.Add(sDateModified);	// column 2

				//MedRecord
				item.SubItems.Add(rec.MedRecord);	// column 3

				//EEGName
				item.SubItems.Add(rec.EEGName);	// column 4

				listViewReports.Items.Add(item);
			}
			listViewReports.EndUpdate();
			listViewReports.ListViewItemSorter = comp;
			listViewReports.Sort();
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// Pre-fills the dialog with the current or suggested path.
			saveFileDialog1.FileName = m_ReplicaPath;
			DialogResult ret = saveFileDialog1.ShowDialog();
			if (ret != DialogResult.OK)
				return;

			// try to delete existing file
			string fileName = saveFileDialog1.FileName;
			// An existing file chosen here is deleted only when OK is pressed, so cancelling the
			// dialog afterwards leaves it in place.
			m_OverwritePath = fileName;
			textBoxReplicaPath.Text = fileName;
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			m_ReplicaPath = textBoxReplicaPath.Text;
			// If the user edits the text after browsing, the paths differ and nothing is deleted.
			if (m_ReplicaPath == m_OverwritePath && File.Exists(m_ReplicaPath))
			{
				try
				{
					File.Delete(m_ReplicaPath);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					// buttonOk carries DialogResult.OK, so resetting it to None keeps the dialog
					// open after the error.
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			// Replaces the full record list with the user's selection.
			m_ReportList.Clear();
			CEEGRecord eeg;
			foreach (ListViewItem item in listViewReports.Items)
			{
				// Records are rebuilt from the displayed text, so ID is empty and the dates lose
				// their time of day. Checked rows are collected whichever replica type is
				// selected.
				if (item.Checked)
				{
					// eeg name, patient name, id, med record, exam date, report date
					eeg = new CEEGRecord(item.SubItems[4].Text, item.SubItems[0].Text, "", item.SubItems[3].Text,
						DateTime.Parse(item.SubItems[1].Text, DateTimeFormatInfo.InvariantInfo),
						DateTime.Parse(item.SubItems[2].Text, DateTimeFormatInfo.InvariantInfo)
						);
					m_ReportList.Add (eeg);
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
			radioButtonFull.Checked = fullEnabled;
			radioButtonPartial.Checked = !fullEnabled;
			// The report list is only usable for a partial replica.
			listViewReports.Enabled = radioButtonPartial.Checked;
			labelListView.Enabled = radioButtonPartial.Checked;
			m_ReplicaType = (radioButtonFull.Checked) ? ReplicaTypeEnum.FullReplica : ReplicaTypeEnum.PartialReplica;
		}

		private void listViewReports_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// The cast relies on the comparer set in the constructor.
			ListViewExamsItemComparer cmp = (ListViewExamsItemComparer)listViewReports.ListViewItemSorter;
			// Clicking the same column again reverses the order; clicking a new column starts
			// ascending with Order 1.
			if (cmp.Column == e.Column)
				cmp.Order = -cmp.Order;
			else
				cmp.Order = 1;
			cmp.Column = e.Column;
			listViewReports.Sort();
		}
	}
} // namespace
