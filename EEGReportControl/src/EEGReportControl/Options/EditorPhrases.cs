/*
 * Implements the "Custom Phrases" option editor. It reads the phrase map table when the editor is
 * created, opens a phrases transaction for the current reader, and passes edits from FormPhrases
 * into a PhrasesParamsSet that keeps an undo history for each phrase. UpdateReader drives the
 * cycle: when the reader changes, it commits the old transaction, opens one for the new reader,
 * refills the params set and refreshes the form. SavePhrases pushes the text box into the set,
 * resets the history and writes the Phrases table back. ShutDownEditor saves, commits and closes.
 * PhrasesTransaction fills a DataSet table named Phrases with the tblPhrases rows of one reader
 * number.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGDatabase;

namespace EEGReportControl.Options
{
    public class EditorPhrases : OptionEditorImpl
    {
        /// <summary>
        /// Reader whose phrases are loaded; UpdateReader compares it by full name so the
        /// transaction is not reopened for the same reader.
        /// </summary>
        private CReader m_Reader;
        private PhrasesTransaction m_PhrasesTransaction;
        /// <summary>
        /// Table taken from the tblPhrasesMap query in CreateEditor before the query is closed,
        /// exposed through PhrasesMapTable.
        /// </summary>
        private DataTable m_PhrasesMapTable;
        private PhrasesParamsSet m_PhrasesParamsSet;
        /// <summary>
        /// Selected phrase; it indexes the params set, its history array and the combo box, and
        /// starts at 0.
        /// </summary>
        private int m_PhraseIndex;   
         
        public CReader SelectedReader { get { return m_Reader; } }
        public int PhraseIndex { get { return m_PhraseIndex; } }
        public FormPhrases FormPhrases { get { return (FormPhrases) m_editorForm; } }
        public PhrasesTransaction PhrasesTransaction { get { return m_PhrasesTransaction; } }
        public DataTable PhrasesMapTable { get { return m_PhrasesMapTable; } }

        public EditorPhrases()
        {
            m_EditorName = "Phrases";
            m_Name = "Custom &Phrases";
            m_TreeIndex = 1;
        }

        /// <summary>
        /// Ignores the base result and always reports success; the phrase rows themselves are read
        /// when StartTransaction opens the reader's transaction.
        /// </summary>
        public override bool LoadFromDB()
        {
            base.LoadFromDB();
            return true;
        }

        public override bool Save()
        {
            return SavePhrases();
        }

        public override void InformEegReportControl()
        {
            
        }

        /// <summary>
        /// Steps the selected phrase one entry back in its history, then redisplays it and lets
        /// UpdateUndo recompute the undo button and the changed flag.
        /// </summary>
        public override void Undo()
        {
            m_PhrasesParamsSet.PrevPhrase(m_PhraseIndex);
            RefreshEditorForm();
            UpdateUndo();
        }

        public override void SaveItemsToGenerate()
        {
            m_PhrasesParamsSet.SaveToGenerate();
        }

        /// <summary>
        /// Regeneration is needed when any generation parameter's value differs, as a string, from
        /// the same-named column of the first phrases row; for example a value "A" against a column
        /// holding "B" returns true. No table or no rows means nothing is reported.
        /// </summary>
        public override bool DerivativeGenerationRequired()
        {
            if ((PhrasesTransaction.DataTable == null) ||
                PhrasesTransaction.DataTable.Rows.Count == 0) return false;
            DataRow phrasesRow = PhrasesTransaction.DataTable.Rows[0];
            foreach (EditorParam phraseParam in m_PhrasesParamsSet.GenerateParams)
                if (phraseParam.Value.ToString() !=
                    phrasesRow[phraseParam.Name].ToString()) return true;
            return false;
        }
        
        /// <summary>
        /// The form is built first, then the map table, transaction and params set are created, and
        /// only then does UpdateReader run, since it uses all of them to open the reader's
        /// transaction and fill the form.
        /// </summary>
        public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
        {
            base.CreateEditor(eegReportControl, editorsContainer);
            FormPhrases formPhrases = new FormPhrases(eegReportControl);
            formPhrases.Initialize(this);
            m_editorForm = formPhrases;
            // The editor icon is the second image in the form's image list.
            m_Icon = (Bitmap) formPhrases.imageList.Images[1];

            QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery(
                "SELECT * FROM tblPhrasesMap");
            query.Open();
            m_PhrasesMapTable = query.Dataset.Tables[0];
            query.Close();
            m_PhrasesTransaction = new PhrasesTransaction(m_EegReportControl.EegReporter.Database);
            m_PhrasesParamsSet = new PhrasesParamsSet(this);
            m_PhrasesParamsSet.CreateSet();
            FormPhrases.ComboBoxPhrase.DataSource = m_PhrasesParamsSet.PhrasesCaptions;

            UpdateReader();
        }

        /// <summary>
        /// Saving comes before StopTransaction because SavePhrases returns without writing once no
        /// transaction is open.
        /// </summary>
        public override void ShutDownEditor()
        {
            SavePhrases();
            StopTransaction();
            m_PhrasesTransaction.Close();
        }

        public override void SetupEditorToolbar()
        {
            // Undo starts disabled; UpdateUndo and PhraseChanged enable it.
            m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = false;
        }

        public override bool ApplyFormChanges()
        {
            // Trims both ends, while SavePhrases only trims the end; the result of AddPhrase is
            // passed back to the caller.
            string phraseCurrent = FormPhrases.TextBoxNew.Text.Trim();
            return m_PhrasesParamsSet.AddPhrase(m_PhraseIndex, phraseCurrent);
        }
        
        /// <summary>
        /// Undo stays enabled only while the selected phrase's history index is above 0, and the
        /// changed flag is cleared only when no phrase has an index above 0. For example, after one
        /// edit then one Undo the index returns to 0.
        /// </summary>
        private void UpdateUndo()
        {
            EditorParamHistory prmH = (EditorParamHistory)m_PhrasesParamsSet.ParamHistoryArray[m_PhraseIndex];
            m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = (prmH.Index > 0);
            UpdatePhrasesCaptions(-1);
            foreach (EditorParamHistory phraseHistory in m_PhrasesParamsSet.ParamHistoryArray)
                if (phraseHistory.Index > 0) return; 
            // if undo/redo of edited phrases has been undone/redone fully, then it is unchanged
            SetChanged(false); 
        }

        /// <summary>
        /// The combo's data source is set to null and then rebound so it picks up the rebuilt
        /// caption list; the selection is restored to m_PhraseIndex, all with form events locked.
        /// </summary>
        public void UpdatePhrasesCaptions(int changingPhraseIndex)
        {
            FormPhrases.LockEvents();
            FormPhrases.ComboBoxPhrase.DataSource = null;
            m_PhrasesParamsSet.UpdatePhrasesCaptions(changingPhraseIndex);
            FormPhrases.ComboBoxPhrase.DataSource = m_PhrasesParamsSet.PhrasesCaptions;
            FormPhrases.ComboBoxPhrase.SelectedIndex = m_PhraseIndex;
            FormPhrases.UnlockEvents();
        }

        public void PhraseSelected(int phraseIndex)
        {
            // A negative index, such as a combo with no selection, is ignored, and reselecting the
            // current phrase does nothing.
            if (phraseIndex < 0) return;
            if (m_PhraseIndex == phraseIndex) return;
            m_PhraseIndex = phraseIndex;
            RefreshEditorForm();
            UpdateUndo();
        }

        /// <summary>
        /// Does nothing while a transaction is open. An empty params set is recreated before it is
        /// filled from the table. Any exception is shown in a message box instead of being thrown.
        /// </summary>
        public void StartTransaction()
        {
            try
            {
                if (m_PhrasesTransaction.TransactionStarted) return;
                m_PhrasesTransaction.StartTransaction(m_Reader);
                if (m_PhrasesParamsSet.IsEmpty()) m_PhrasesParamsSet.CreateSet();
                m_PhrasesParamsSet.FillFromTable();
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Cannot open phrases table in the database");
            }
        }

        /// <summary>
        /// Returns true only when an open transaction was committed; false when none was open or
        /// when the commit threw, the latter after showing the error.
        /// </summary>
        public bool StopTransaction()
        {
            try
            {
                if (!m_PhrasesTransaction.TransactionStarted) return false;
                m_PhrasesTransaction.StopTransaction();
                return true;
            }
            catch (System.Exception e)
            {
                string msg = "Cannot save changes in the database.\n\n" + e.Message;
                MessageBox.Show(msg, "EEG Reporter");
            }
            return false;
        }

        /// <summary>
        /// Needs an open transaction with a filled DataSet. The text box value is recorded as the
        /// current phrase and CleanPhrasesHistory runs before UpdateUndo recomputes undo state; the
        /// saved text becomes the Original box's content before the table is written, and write
        /// errors are shown and return false.
        /// </summary>
        private bool SavePhrases()
        {
            string phraseTemp;

            if (!m_PhrasesTransaction.TransactionStarted) return false;
            if (m_PhrasesTransaction.DataSet == null) return false;
            phraseTemp = FormPhrases.TextBoxNew.Text.TrimEnd();
            m_PhrasesParamsSet.AddPhrase(m_PhraseIndex, phraseTemp);
            m_PhrasesParamsSet.CleanPhrasesHistory();
            UpdateUndo();
            FormPhrases.TextBoxOriginal.Text = phraseTemp;
            try
            {
                m_PhrasesTransaction.UpdateDataSource();
                return true;
            }
            catch (System.Exception e)
            {
                string msg = "Cannot save changes in the database.\n\n" + e.Message;
                MessageBox.Show(msg, "EEG Reporter");
            }
            return false;
        }

        public void UpdateEditorFormControls()
        {
            // Selection and both text boxes are assigned with form events locked.
            FormPhrases form = FormPhrases;
            form.LockEvents();
            form.ComboBoxPhrase.SelectedIndex = m_PhraseIndex;
            form.TextBoxOriginal.Text = m_PhrasesParamsSet.GetPhraseOriginal(m_PhraseIndex);
            form.TextBoxNew.Text = m_PhrasesParamsSet.GetPhraseCurrent(m_PhraseIndex);
            form.UnlockEvents();
        }

        public void RefreshEditorForm()
        {
            UpdateEditorFormControls();
            m_editorForm.Invalidate();
        }

        public void UpdateReader()
        {
            // Returns early when the first-or-second current reader matches the loaded one by full
            // name.
            if (m_Reader != null
                && m_Reader.CompareByFullname(m_EegReportControl.GetFirstOrSecondCurrentReader()))
                return;
            m_Reader = m_EegReportControl.GetFirstOrSecondCurrentReader();
            FormPhrases.UpdateReaderOnForm();
            // The old transaction must be stopped first: StartTransaction returns at once while
            // one is still open, and stopping commits the previous reader's changes.
            StopTransaction();
            StartTransaction();
            RefreshEditorForm();
            UpdateUndo();
        }

        /// <summary>
        /// Called when the phrase text is edited: marks the editor changed, rebuilds the captions
        /// passing the selected phrase as the changing one, and enables undo.
        /// </summary>
        public void PhraseChanged()
        {
            SetChanged(true);
            UpdatePhrasesCaptions(m_PhraseIndex);
            m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = true;
        }

        public void SetPhraseToDefault()
        {
            // Both texts are trimmed before comparing; when they already match, no history entry
            // is added.
            string phraseCurrent = FormPhrases.TextBoxNew.Text.Trim();
            string phraseDefault = m_PhrasesParamsSet.GetPhraseDefault(m_PhraseIndex).Trim();
            if (phraseCurrent == phraseDefault) return;
            m_PhrasesParamsSet.AddPhrase(m_PhraseIndex, phraseDefault);
            RefreshEditorForm();
            UpdateUndo();
        }

        public void SetPhraseToOriginal()
        {
            string phraseCurrent = FormPhrases.TextBoxNew.Text.Trim();
            string phraseOriginal = m_PhrasesParamsSet.GetPhraseOriginal(m_PhraseIndex).Trim();
            if (phraseCurrent == phraseOriginal) return;
            m_PhrasesParamsSet.AddPhrase(m_PhraseIndex, phraseOriginal);
            RefreshEditorForm();
            UpdateUndo();
        }

         /// <summary>
         /// Returns an empty string when there is no table or no row; otherwise it reads the named
         /// column of the first row, and the DataRow indexer throws if that column is absent.
         /// </summary>
         public string GetPhrase(string phraseName)
        {
            if ((m_PhrasesTransaction.DataTable == null) ||
                (m_PhrasesTransaction.DataTable.Rows.Count == 0)) return "";
            DataRow phrasesRow = m_PhrasesTransaction.DataTable.Rows[0];
            return phrasesRow[phraseName].ToString();
        }
    }

    /// <summary>
    /// Transaction over tblPhrases for one reader, tracking whether it is open so that start and
    /// stop are each done once.
    /// </summary>
    public class PhrasesTransaction : TransactionImpl
    {
        /// <summary>
        /// Name of the DataSet table that is filled and written back, not the database table
        /// tblPhrases.
        /// </summary>
        private static string s_TableName = "Phrases";

        private bool m_TransactionStarted = false;
        private CReader m_Reader = null;

        public bool TransactionStarted { get { return m_TransactionStarted; } }
        public DataTable DataTable
        {
            get
            {
                if (DataSet == null) return null;
                return DataSet.Tables[s_TableName];
            }
        }

        public PhrasesTransaction(DatabaseImpl database) : base(database) { }

        /// <summary>
        /// Refuses when a transaction is already open, when there is no reader, or when the reader
        /// ID is -1. The DataSet is filled and the flag set only if BeginTransaction succeeds for
        /// ReaderNumber equal to the reader's ID.
        /// </summary>
        public bool StartTransaction(CReader reader)
        {
            if (m_TransactionStarted
                || (reader == null)
                || (reader.ID == -1))
                return false;

            m_Reader = reader;
            if (BeginTransaction("tblPhrases", "ReaderNumber", m_Reader.ID))
            {
                FillDataSet();
                m_TransactionStarted = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commits and clears the flag; a call while no transaction is open does nothing.
        /// </summary>
        public void StopTransaction()
        {
            if (!m_TransactionStarted) return;
            Commit();
            m_TransactionStarted = false;
        }

        public bool UpdateDataSource()
        {
            return base.UpdateDataSource(s_TableName);
        }

        private void FillDataSet()
        {
            // The query selects the rows whose ReaderNumber equals the loaded reader's integer ID.
            CommandText = "SELECT * FROM tblPhrases WHERE tblPhrases.ReaderNumber="
                + m_Reader.ID + ";";
            FillDataSet(s_TableName);
        }
    }
}
