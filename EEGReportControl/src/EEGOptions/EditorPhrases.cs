/*
 * Lets the user edit the custom phrase texts of one reader. UpdateLists picks the exam's first
 * reader, registering it under a new ID if absent. It copies that reader's phrases into the
 * working SortedList m_PhrasesList, keyed by phrase name, and keeps a clone in m_PhrasesListOri as
 * the undo point before filling the reader and phrase combo boxes. ReplacePhrase edits the working
 * list and sets the changed flag, Save adds a new CPhrases built from it, and Undo restores the
 * clone. m_PhraseIndex selects an entry of the shared phrase map, which links each phrase name to
 * its display text.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using EEGReportControl;
using EEGControls;
using EEGServices;

namespace EEGOptions
{
	/// <summary>
	/// EEGOptions.EditorPhrases
	/// </summary>
	public class EditorPhrases : OptionEditorImpl
	{
		/// <summary>
		/// Data source for the reader combo box; it is cleared and refilled rather than replaced.
		/// </summary>
		private	ArrayList m_ReadersList = null;
		/// <summary>
		/// Display texts from the phrase map, filled once on first use and bound to the phrase
		/// combo box.
		/// </summary>
		private	ArrayList m_PhrasesListDefault = null;
		private	SortedList m_PhrasesListOri = null;
		private SortedList m_PhrasesList = null;
		private bool m_bPhrasesChanged= false;
		private	int	m_PhraseIndex=0;
		/// <summary>
		/// -1 means no reader is selected; the methods that depend on a reader return early in that
		/// case.
		/// </summary>
		private	int	m_ReaderID = -1;
		private	int	m_ReaderIDReport = -1;
		/// <summary>
		/// Set when the phrases array's list grew during the lookup of this reader's phrases.
		/// </summary>
		private	bool m_bNewReaderPhrases = false;

		public EditorPhrases()
		{
			m_strName = "Custom Phrases";
			m_NodeName = "EEGOptions.EditorPhrases";
			m_TreeIndex = 2;
			m_PrototypeName = 102;
			m_tblArchive = "tblPhrases";
		}

		public override bool Load()
		{
			// Only the base reset runs here; the phrases themselves are loaded by UpdateLists.
			base.Load();
			return true;
		}

		public override bool Save()
		{
			// The result of SavePhrases is ignored, so base.Save still clears the changed state
			// when no reader is selected.
			SavePhrases();
			return base.Save();
		}

		public override void Undo()
		{
			// SortedList.Clone copies entries shallowly, but keys and values are strings, so edits
			// to the working list do not reach the undo copy.
			m_PhrasesList = (m_PhrasesListOri != null) ? (SortedList)m_PhrasesListOri.Clone() : null;
			m_bPhrasesChanged = false;
			RefreshPhrases();
			base.Undo();
		}

		public override void UpdateLists(TOptionUpdate updateWhat)
		{
			// Only None and Phrases requests reload the reader and phrases.
			if ((updateWhat == TOptionUpdate.None) ||
				(updateWhat == TOptionUpdate.Phrases))
			{
				ReadersArray rdrArray = m_EegReportControl.EegReporter.ReadersArray;
				if (rdrArray == null)
				{
					return;
				}
				CExamReaders	ExamRdrs = m_EegReportControl.ExamReaders;
				if (ExamRdrs == null)
				{
					return;
				}
				string	firstReader = ExamRdrs.FirstReaderNameFL;
				// Both "" and "(None)" mean there is no first reader, which gives m_ReaderID -1
				// and leaves the lists empty.
				if ((firstReader != "")&&(firstReader != "(None)"))
				{
					int	rdrIndex = rdrArray.IndexByFullName(firstReader);
					CReader	rdr = null;
					if (rdrIndex < 0)
					{
						// An unknown reader is registered under the first unused ID, with its
						// name, degree and title joined by semicolons.
						int	id	= rdrArray.GetFirstUnusedID();
						rdr = new CReader(m_EegReportControl.EegReporter, id, firstReader + ";" + ExamRdrs.FirstReaderDegree + ";" + ExamRdrs.FirstReaderTitle);
						rdrArray.Add(rdr);
					}
					else
					{
						rdr = m_EegReportControl.EegReporter.ReadersArray[rdrIndex];
					}
					m_ReaderID = rdr.ID;
				}
				else
				{
					m_ReaderID = -1;
				}
				// m_ReaderIDReport keeps the reader taken from the report; later selections change
				// only m_ReaderID.
				m_ReaderIDReport = m_ReaderID;
				UpdateLists();
				RefreshComboboxes();
			}
		}

		public override void CreateEditor(EegReportControl eegReportControl)
		{
			FormPhrases	editor = new FormPhrases(eegReportControl);
			editor.Initialize(this);
			m_wndEditor = editor;
			base.CreateEditor(eegReportControl);
			m_Icon = (Bitmap)editor.imageList.Images[1];
		}

		/// <summary>
		/// For the reader combo, its text is compared with the selected reader's FullNameFL, or
		/// with "(None)" when the ID is not found. The empty name compares the new-phrase textbox
		/// with the undo copy of the current phrase. Returns true when nothing differs.
		/// </summary>
		public	override bool Compare(string name)
		{
			FormPhrases frm = m_wndEditor as FormPhrases;
			int	rdrIndex = -1;
			string	fullName = "";
			bool	bChanged = false;
			switch (name)
			{
				case "m_ComboBoxReader":
					if (m_EegReportControl.EegReporter.ReadersArray != null)
					{
						rdrIndex = m_EegReportControl.EegReporter.ReadersArray.IndexByID(m_ReaderID);
						fullName = (rdrIndex >= 0) ? m_EegReportControl.EegReporter.ReadersArray[rdrIndex].FullNameFL : "(None)";
						if (frm.m_ComboBoxReader.Text != fullName)
						{
							bChanged = true;
						}
					}
					break;
				case "":
					if (m_PhrasesListOri != null)
					{
						fullName = (string)m_PhrasesListOri[GetPhraseNameByIndex(m_PhraseIndex)];
						if (frm.m_TextNew.Text != fullName)
						{
							bChanged = true;
						}
					}
					break;
			}
			SetChanged(bChanged);
			return	!bChanged;
		}

		/// <summary>
		/// Adds a new CPhrases built from the working list. Afterwards a copy of the working list
		/// becomes the original, so Undo returns to this saved state.
		/// </summary>
		private	bool SavePhrases()
		{
			// Returns false without changing anything when no reader is selected or the phrases
			// array is missing.
			if (m_ReaderID == -1)
			{
				return	false;
			}
			PhrasesArray phrsArray = m_EegReportControl.EegReporter.PhrasesArray;
			if (phrsArray == null)
			{
				return	false;
			}

			CPhrases phrases = new CPhrases(m_ReaderID, m_PhrasesList, m_EegReportControl.EegReporter);
			phrsArray.Add(phrases);
			m_PhrasesListOri = (SortedList)m_PhrasesList.Clone();
			m_bPhrasesChanged = false;
			return	true;
		}

		/// <summary>
		/// Fills the form from the current reader and m_PhraseIndex: the reader name with degree,
		/// the reader's photo or a placeholder, the phrase's display text, and both text boxes from
		/// the working list, so the original and new text start out equal.
		/// </summary>
		private void RefreshComboboxes()
		{
			if (m_ReaderID == -1)
			{
				return;
			}
			ReadersArray rdrArray = m_EegReportControl.EegReporter.ReadersArray;
			if (rdrArray == null)
			{
				return;
			}
			PhrasesArray phrsArray = m_EegReportControl.EegReporter.PhrasesArray;
			if (phrsArray == null)
			{
				return;
			}
			FormPhrases frm = m_wndEditor as FormPhrases;
			if (frm == null)
			{
				return;
			}

			int	rdrIndex = rdrArray.IndexByID(m_ReaderID);
			int phrsIndex = phrsArray.IndexByReaderNumber(m_ReaderID);
			CPhrases phrases = phrsArray[phrsIndex];
			// m_PhraseIndex indexes the shared map list, which links the stored phrase name to the
			// text shown in the combo box.
			CPhraseMap phrase = (CPhraseMap)phrsArray.MapList[m_PhraseIndex];
			string phraseName = phrase.PhraseName;
			string strOriginal = (string)phrases.List[phraseName];

			string strName;
			CReader rdr = rdrArray[rdrIndex];
			strName = (rdrIndex >= 0) ? rdr.FullName + ", " + rdr.Degree : "";
			frm.m_ComboBoxReader.Text = strName;

			Bitmap	readerPhoto = EEGServicesUtil.BitmapFromPhoto(rdr.Photo);
			frm.m_PictureBoxReader.Image = (readerPhoto != null) ? readerPhoto : frm.m_PhotoNotAvailable;

			frm.m_ComboBoxPhrase.Text = phrase.PhraseToMap;

			frm.m_TextOrig.Text = (string)m_PhrasesList[phraseName];
			frm.m_TextNew.Text = (string)m_PhrasesList[phraseName];
			// Selecting all the text lets the user type straight over the phrase.
			frm.m_TextNew.SelectAll();
			m_wndEditor.Invalidate();
		}

		private	void	RefreshPhrases()
		{
			FormPhrases frm = m_wndEditor as FormPhrases;
			if (frm == null)
			{
				return;
			}
			// Reads the current phrase from the restored working list, so the new-text box shows
			// the undone value.
			string	strName = (string)m_PhrasesList[GetPhraseNameByIndex(m_PhraseIndex)];
			frm.m_TextNew.Text = strName;
			frm.m_TextNew.SelectAll();
			m_wndEditor.Invalidate();
		}

		/// <summary>
		/// Returns "" when no phrases array exists; looking up "" in a SortedList returns null
		/// rather than throwing.
		/// </summary>
		private	string	GetPhraseNameByIndex(int phraseIndex)
		{
			PhrasesArray phrsArray = m_EegReportControl.EegReporter.PhrasesArray;
			if (phrsArray == null)
			{
				return	"";
			}
			CPhraseMap phrase = (CPhraseMap)phrsArray.MapList[phraseIndex];
			string	phraseName = phrase.PhraseName;
			return	phraseName;
		}

		/// <summary>
		/// Always replaces the working list; with no reader it stays empty and the combo boxes are
		/// left untouched.
		/// </summary>
		private void UpdateLists()
		{
			PhrasesArray phrsArray = m_EegReportControl.EegReporter.PhrasesArray;
			if (phrsArray == null)
			{
				return;
			}
			ReadersArray rdrArray = m_EegReportControl.EegReporter.ReadersArray;
			if (rdrArray == null)
			{
				return;
			}
			FormPhrases frm = (FormPhrases)m_wndEditor;
			if (m_PhrasesListDefault == null)
			{
				m_PhrasesListDefault = new ArrayList();
			}
			m_PhrasesList = new SortedList();
			if (m_ReaderID >= 0)
			{
				if (m_PhrasesListDefault.Count == 0)
				{
					foreach(CPhraseMap m in phrsArray.MapList)
					{
						m_PhrasesListDefault.Add(m.PhraseToMap);
					}
				}
				UpdatePhrasesList();
				m_PhrasesListOri = (SortedList)m_PhrasesList.Clone();
				m_bPhrasesChanged = false;

				DBComboBox cb = frm.m_ComboBoxReader;
				cb.BeginUpdate();
				// The same ArrayList instance is reused, so DataSource is cleared first and then
				// reassigned to make the combo box reread the refilled list.
				cb.DataSource = null;
				if (m_ReadersList == null)
				{
					m_ReadersList = new ArrayList();
				}
				else
				{
					m_ReadersList.Clear();
				}
				m_ReadersList.AddRange(rdrArray.List);
				cb.DataSource = m_ReadersList;
				cb.DisplayMember = "FullName";
				cb.ValueMember = "ID";
				cb.EndUpdate();

				cb = frm.m_ComboBoxPhrase;
				cb.BeginUpdate();
				cb.DataSource = m_PhrasesListDefault;
				cb.EndUpdate();
			}
		}

		/// <summary>
		/// Copies the reader's entries by position; a repeated phrase name would make
		/// SortedList.Add throw ArgumentException.
		/// </summary>
		private void UpdatePhrasesList()
		{
			m_PhrasesList = new SortedList();
			PhrasesArray phrsArray = m_EegReportControl.EegReporter.PhrasesArray;
			if (phrsArray == null)
			{
				return;
			}
			if (m_ReaderID == -1)
			{
				return;
			}
			int	oldCount = phrsArray.List.Count;
			int index = phrsArray.IndexByReaderNumber(m_ReaderID);
			m_bNewReaderPhrases = (phrsArray.List.Count > oldCount) ? true : false;

			CPhrases phrases = phrsArray[index];
			for(int i = 0; i <phrases.List.Count; i++)
			{
				string	key = phrases.PhraseNameByIndex(i);
				string	val = phrases.PhraseByIndex(i);
				m_PhrasesList.Add(key, val);
			}
		}

		/// <summary>
		/// Returns true and marks the list changed only when the text differs; for example,
		/// replacing "normal" with "normal" returns false. A name not in the list reads as null, so
		/// any text counts as different and is added under that name.
		/// </summary>
		public	bool	ReplacePhrase(int phraseIndex, string newPhrase)
		{
			string	phraseName = GetPhraseNameByIndex(phraseIndex);
			if (newPhrase != (string)m_PhrasesList[phraseName])
			{
				m_PhrasesList[phraseName] = newPhrase;
				m_bPhrasesChanged = true;
				return true;
			}
			return	false;
		}

		public	bool	PhrasesChanged
		{
			get
			{
				return	m_bPhrasesChanged;
			}
		}

		public	SortedList	PhrasesList
		{
			get
			{
				return	m_PhrasesList;
			}
		}

		public	void	PhraseSelected(int phraseIndex)
		{
			m_PhraseIndex = phraseIndex;
			RefreshComboboxes();
		}

		public	void	SelectReaderByIndex(int readerIndex)
		{
			// Indexes out of range are ignored; otherwise the index is converted to a reader ID.
			if ((readerIndex < 0)||(readerIndex >= m_EegReportControl.EegReporter.ReadersArray.List.Count))
			{
				return;
			}
			int	readID = m_EegReportControl.EegReporter.ReadersArray[readerIndex].ID;
			SelectReaderByID(readID);
		}

		/// <summary>
		/// Does nothing while no reader is selected or when the same reader is chosen again. If
		/// there are unsaved edits, the user may save them under the old reader first; answering No
		/// discards them.
		/// </summary>
		public	void	SelectReaderByID(int readerID)
		{
			if ((m_ReaderID != -1) && (m_ReaderID != readerID))
			{
				if (m_bPhrasesChanged)
				{
					DialogResult 	res = System.Windows.Forms.MessageBox.Show(
						"New reader was selected. Do you want to save phrases for old one?",
						"Editor Phrases:",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation);
					if (res == System.Windows.Forms.DialogResult.Yes)
					{
						SavePhrases();
					}
				}
				m_ReaderID = readerID;
				UpdatePhrasesList();
				m_PhrasesListOri = (SortedList)m_PhrasesList.Clone();
				m_bPhrasesChanged = false;
				RefreshComboboxes();
			}
		}

		/// <summary>
		/// Returns null for a name that is not in the working list.
		/// </summary>
		public	string	GetPhrase(string phraseName)
		{
			return	(string)m_PhrasesList[phraseName];
		}
	}
}
