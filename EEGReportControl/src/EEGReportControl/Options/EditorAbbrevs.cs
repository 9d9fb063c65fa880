/*
 * Edits the abbreviation replacement table through an option editor paired with a transaction
 * wrapper. CreateEditor builds the FormAbbrevs view and the AbbrevsTransaction. StartTransaction
 * then opens the transaction, loads tblReplace into a DataSet table named "Abbrevs" and binds it
 * to the form's grid. Save writes pending grid edits to the database and accepts them, Undo
 * rejects them, and ShutDownEditor commits and closes the transaction. CreateEditor must run
 * before any other member uses the transaction, and Save returns false until StartTransaction has
 * succeeded.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using System.Collections.Concurrent;
using EEGDatabase;
using EEGReportControl.Controls;


namespace EEGReportControl.Options
{
    /// <summary>
    /// Summary description for EditorAbbrevs.
    /// </summary>
    public class EditorAbbrevs : OptionEditorImpl
    {
        /// <summary>
        /// Created in CreateEditor; the properties and transaction methods dereference it, so they
        /// can't be used before that call.
        /// </summary>
        private AbbrevsTransaction m_AbbrevsTransaction;

        #region Properties
        public DataSet DataSet
        {
            get { return m_AbbrevsTransaction.DataSet; }
        }

        public AbbrevsTransaction AbbrevsTransaction
        {
            get { return m_AbbrevsTransaction; }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public EditorAbbrevs()
        {
            // m_tblArchive names the same tblReplace table that AbbrevsTransaction opens.
            m_EditorName    = "Abbreviations";
            m_Name          = "&Abbreviations";
            m_TreeIndex     = 3;
            m_tblArchive    = "tblReplace";
        }

        public override bool Save()
        {
            // On failure SetChanged(false) is skipped, so the editor keeps its changed state.
            if (SaveAbbrevs()==false)
                return false;

            SetChanged(false);
            return true;
        }

        public override void Undo()
        {
            // RejectChanges restores rows to their state at the last AcceptChanges, which
            // SaveAbbrevs calls after each successful write, so Undo reverts only edits made since
            // the last save.
            DataSet.Tables["Abbrevs"].RejectChanges();
            SetChanged(false);
        }

        public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
        {
            base.CreateEditor(eegReportControl, editorsContainer);

            // The form is created and initialised before the transaction object exists, so
            // anything Initialize reaches through this editor's AbbrevsTransaction is still null
            // at that point.
            FormAbbrevs editorForm = new FormAbbrevs(eegReportControl);
            editorForm.Initialize(this);

            m_editorForm = editorForm;
            // The editor's icon is the first image in the form's image list.
            m_Icon = (Bitmap)editorForm.imageList.Images[0];

            m_AbbrevsTransaction = new AbbrevsTransaction(m_EegReportControl.EegReporter.Database);
        }

        public override void ShutDownEditor()
        {
            // StopTransaction commits only when a transaction is open; otherwise shutdown goes
            // straight to Close.
            this.AbbrevsTransaction.StopTransaction();
            this.AbbrevsTransaction.Close();
        }

        public override void SetupEditorToolbar()
        {
            // The Undo button is disabled each time this editor's toolbar is set up.
            m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = false;
        }

        public override bool ApplyFormChanges()
        {
            SetChanged(true);
            return false;
        }

        #region Transaction
        public void StartTransaction()
        {
            try
            {
                // A repeat call while a transaction is open returns early, so the grid is not
                // bound a second time.
                if (m_AbbrevsTransaction.TransactionStarted)
                    return;

                m_AbbrevsTransaction.StartTransaction();

                // Binding to DefaultView makes grid edits land in the DataTable rows that
                // SaveAbbrevs later writes back.
                DataTable dataTable = m_AbbrevsTransaction.DataSet.Tables["Abbrevs"];
                ((FormAbbrevs)m_editorForm).DataGrid.DataSource = dataTable.DefaultView;
            }
            catch (Exception ex)
            {
                // Any failure while opening or binding is shown in a message box and swallowed;
                // the caller gets no result.
                MessageBox.Show("Cannot open abbreviation table in the database.\n" + ex.Message,
                                "EEG Reporter");
            }
        }

        public bool StopTransaction()
        {
            string strError = "";
            try
            {
                // Returns false both when nothing was open and when the commit throws, so callers
                // cannot tell the two apart.
                if (m_AbbrevsTransaction.TransactionStarted == false)
                    return false;

                m_AbbrevsTransaction.StopTransaction();

                return true;
            }
            catch (Exception ex)
            {
                strError = "Cannot save changes in the database.\n\n" + ex.Message;
                MessageBox.Show(strError, "EEG Reporter");
            }
            return false;
        }

        private bool SaveAbbrevs()
        {
            string strError = "";
            try
            {
                // Saving needs an open transaction and a loaded DataSet; otherwise it returns
                // false without writing.
                if (m_AbbrevsTransaction.TransactionStarted == false)
                    return false;

                if (m_AbbrevsTransaction.DataSet == null)
                    return false;

                // Pending rows are pushed to the database first, and AcceptChanges then clears
                // their row states, so the next save does not repeat them. If the update throws,
                // AcceptChanges is skipped and the edits stay pending.
                m_AbbrevsTransaction.UpdateDataSource();
                DataSet.AcceptChanges();

                return true;
            }
            catch (Exception ex)
            {
                strError = "Cannot save changes in the database.\n\n" + ex.Message;
                MessageBox.Show(strError, "EEG Reporter");
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Wraps a TransactionImpl over tblReplace and loads it into the "Abbrevs" table.
    /// m_TransactionStarted stops the transaction being started twice and stops a commit when
    /// nothing is open.
    /// </summary>
    public class AbbrevsTransaction : TransactionImpl
    {
        private bool m_TransactionStarted;

        public bool TransactionStarted
        {
            get { return m_TransactionStarted; }
        }

        public DataTable DataTable
        {
            get { return DataSet.Tables["Abbrevs"]; }
        }

        public AbbrevsTransaction(DatabaseImpl database)
            : base(database)
        {

        }

        public bool StartTransaction()
        {
            // A second start returns false and leaves the open transaction alone.
            if (m_TransactionStarted == true)
                return false;

            // The flag is set only after both BeginTransaction and the fill succeed; if
            // FillDataSet throws, it stays false.
            if (BeginTransaction("tblReplace", null, null))
            {
                FillDataSet();
                m_TransactionStarted = true;
                return true;
            }
            return false;
        }

        public void StopTransaction()
        {
            if (m_TransactionStarted == false)
                return;

            // The flag is cleared only after Commit returns, so a commit that throws leaves it set
            // and a later call commits again.
            Commit();
            m_TransactionStarted = false;
        }

        public bool UpdateDataSource()
        {
            return base.UpdateDataSource("Abbrevs");
        }

        private void FillDataSet()
        {
            // CommandText must be set before the base fill runs, because the base fill reads it.
            CommandText = "SELECT * FROM tblReplace";
            base.FillDataSet("Abbrevs");
        }
    }
}
