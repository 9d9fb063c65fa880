using System;
using System.Data;
using EEGReportControl.Services;

namespace EEGReportControl.Options
{
    /// <summary>
    /// The phrases of tblPhrasesMap for the reader that EditorPhrases shows: one edit history per
    /// phrase (slot 0 is the stored text), the values last handed to the report generator, and the
    /// captions of the phrase combo box. The current text of a phrase is also written into the
    /// reader's tblPhrases row, which the editor's transaction saves.
    /// </summary>
    public class PhrasesParamsSet
    {
        private EditorPhrases m_Editor;
        private EditorParamHistoryArray m_ParamHistoryArray = new EditorParamHistoryArray();
        private EditorParamArray m_GenerateParams;
        private string[] m_PhrasesCaptions = new string[0];

        public EditorParamHistoryArray ParamHistoryArray { get { return m_ParamHistoryArray; } }
        public EditorParamArray GenerateParams { get { return m_GenerateParams; } }
        public string[] PhrasesCaptions { get { return m_PhrasesCaptions; } }

        public PhrasesParamsSet(EditorPhrases editor)
        {
            m_Editor = editor;
            m_GenerateParams = new EditorParamArray(editor);
        }

        /// <summary>
        /// One empty phrase per row of tblPhrasesMap, in the map's order.
        /// </summary>
        public void CreateSet()
        {
            m_ParamHistoryArray.Clear();
            m_GenerateParams.Clear();
            foreach (DataRow map in m_Editor.PhrasesMapTable.Rows)
            {
                string name = map["PhraseName"].ToString();
                EditorParamHistory history = new EditorParamHistory();
                history.AddEditorParam(new EditorParam(m_Editor, name, ""));
                m_ParamHistoryArray.Add(history);
                m_GenerateParams.Add(new EditorParam(m_Editor, name, ""));
            }
            UpdatePhrasesCaptions(-1);
        }

        public bool IsEmpty()
        {
            return m_ParamHistoryArray.IsEmpty();
        }

        /// <summary>
        /// Takes the reader's stored phrases as the originals. A reader with no row yet gets one
        /// holding the default phrases, which the next save inserts.
        /// </summary>
        public void FillFromTable()
        {
            DataRow row = PhrasesRow();
            DataTable table = m_Editor.PhrasesTransaction.DataTable;
            if (row == null && table != null && m_Editor.SelectedReader != null)
            {
                row = table.NewRow();
                row["ReaderNumber"] = m_Editor.SelectedReader.ID;
                for (int i = 0; i < m_ParamHistoryArray.Count; i++)
                    row[PhraseName(i)] = GetPhraseDefault(i);
                table.Rows.Add(row);
            }
            for (int i = 0; i < m_ParamHistoryArray.Count; i++)
            {
                EditorParamHistory history = (EditorParamHistory)m_ParamHistoryArray[i];
                string name = PhraseName(i);
                string text = (row == null) ? "" : row[name].ToString().Trim();
                history.RemoveAll();
                history.AddEditorParam(new EditorParam(m_Editor, name, text));
            }
            SaveToGenerate();
            UpdatePhrasesCaptions(-1);
        }

        /// <summary>
        /// Adds text as the phrase's new current value; false when it equals the current one.
        /// </summary>
        public bool AddPhrase(int phraseIndex, string text)
        {
            EditorParamHistory history = (EditorParamHistory)m_ParamHistoryArray[phraseIndex];
            if (Convert.ToString(history.Current.Value) == text) return false;
            history.Next();
            history.Current.Value = text;
            StoreToRow(phraseIndex);
            return true;
        }

        /// <summary>
        /// Steps the phrase one entry back in its history.
        /// </summary>
        public bool PrevPhrase(int phraseIndex)
        {
            if (!((EditorParamHistory)m_ParamHistoryArray[phraseIndex]).Prev()) return false;
            StoreToRow(phraseIndex);
            return true;
        }

        /// <summary>
        /// The current texts become the originals and the undo history is dropped.
        /// </summary>
        public void CleanPhrasesHistory()
        {
            foreach (EditorParamHistory history in m_ParamHistoryArray)
                history.RemoveAllButCurrent();
        }

        public void SaveToGenerate()
        {
            for (int i = 0; i < m_ParamHistoryArray.Count; i++)
                ((EditorParamHistory)m_ParamHistoryArray[i]).Current.CopyTo((EditorParam)m_GenerateParams[i]);
        }

        /// <summary>
        /// A phrase with undo history, or the one being edited (changingPhraseIndex), is marked
        /// with " *"; -1 marks none beyond those with history.
        /// </summary>
        public void UpdatePhrasesCaptions(int changingPhraseIndex)
        {
            DataRowCollection maps = m_Editor.PhrasesMapTable.Rows;
            string[] captions = new string[m_ParamHistoryArray.Count];
            for (int i = 0; i < captions.Length; i++)
            {
                captions[i] = maps[i]["PhraseToMap"].ToString();
                if (i == changingPhraseIndex || ((EditorParamHistory)m_ParamHistoryArray[i]).Index > 0)
                    captions[i] += " *";
            }
            m_PhrasesCaptions = captions;
        }

        public string GetPhraseOriginal(int phraseIndex)
        {
            return Convert.ToString(((EditorParamHistory)m_ParamHistoryArray[phraseIndex]).Original.Value);
        }

        public string GetPhraseCurrent(int phraseIndex)
        {
            return Convert.ToString(((EditorParamHistory)m_ParamHistoryArray[phraseIndex]).Current.Value);
        }

        public string GetPhraseDefault(int phraseIndex)
        {
            return m_Editor.PhrasesMapTable.Rows[phraseIndex]["DefaultPhrase"].ToString();
        }

        private string PhraseName(int phraseIndex)
        {
            return ((EditorParamHistory)m_ParamHistoryArray[phraseIndex]).Current.Name;
        }

        private DataRow PhrasesRow()
        {
            DataTable table = m_Editor.PhrasesTransaction.DataTable;
            if (table == null || table.Rows.Count == 0) return null;
            return table.Rows[0];
        }

        private void StoreToRow(int phraseIndex)
        {
            DataRow row = PhrasesRow();
            if (row != null)
                row[PhraseName(phraseIndex)] = GetPhraseCurrent(phraseIndex);
        }
    }
}
