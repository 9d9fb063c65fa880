// Stand-in for a Microsoft Word document (Word can't run here): it keeps the document's text,
// with '\r' ending each paragraph and '\f' for a page break, and its named bookmarks. It reads and
// writes its files through WordFile, prints and mails to WordApplication's output folder, and keeps
// the revisions, undo steps and view settings that the report code asks for. Callers reach it
// through ComObject, as Word's document through COM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WordHost
{
	public class WordDocument
	{
		/// <summary>Lines a page holds before the stand-in starts the next one.</summary>
		public const int LinesPerPage = 50;

		internal StringBuilder m_text = new StringBuilder();
		internal List<WordBookmark> m_bookmarks = new List<WordBookmark>();
		private readonly Stack<KeyValuePair<string, Tuple<string, int, int>[]>> m_undo = new Stack<KeyValuePair<string, Tuple<string, int, int>[]>>();
		private readonly List<string> m_revisions = new List<string>();
		private readonly WordWindow m_window;
		internal readonly WordApplication m_application;

		/// <summary>File the document was opened from or last saved to; "" for a new document.</summary>
		public string FullName { get; private set; }

		public WordDocument(WordApplication application, string fileName, string caption)
		{
			m_application = application;
			m_window = new WordWindow(this, caption);
			FullName = "";
			if (fileName != null)
				WordFile.Read(fileName, this);
			Saved = true;
		}

		public string Text { get { return m_text.ToString(); } }

		/// <summary>
		/// Replaces the text from start to end. Bookmarks and the selection after the change move
		/// with the text; text put in where a bookmark starts goes before it.
		/// </summary>
		internal void Replace(int start, int end, string text)
		{
			text = text ?? "";
			m_undo.Push(new KeyValuePair<string, Tuple<string, int, int>[]>(Text, m_bookmarks.Select(b => Tuple.Create(b.Name, b.Start, b.End)).ToArray()));
			m_text.Remove(start, end - start).Insert(start, text);
			foreach (WordBookmark b in m_bookmarks)
			{
				b.Start = Move(b.Start, start, end, text.Length, true);
				b.End = Math.Max(b.Start, Move(b.End, start, end, text.Length, false));
			}
			WordSelection sel = m_window.m_selection;
			sel.m_start = Move(sel.m_start, start, end, text.Length, true);
			sel.m_end = Math.Max(sel.m_start, Move(sel.m_end, start, end, text.Length, false));
			Saved = false;
		}

		private static int Move(int position, int start, int end, int length, bool isStart)
		{
			if (position < start || (position == start && (start < end || !isStart)))
				return position;
			return position >= end ? position + length - (end - start) : start + length;
		}

		/// <summary>Page of a position: a '\f' or LinesPerPage paragraphs start a new page.</summary>
		internal int PageAt(int position)
		{
			int page = 1, lines = 0;
			for (int i = 0; i < position && i < m_text.Length; i++)
			{
				if (m_text[i] == '\f' || (m_text[i] == '\r' && ++lines == LinesPerPage))
				{
					page++;
					lines = 0;
				}
			}
			return page;
		}

		internal void AddBookmark(string name, int start, int end)
		{
			m_bookmarks.RemoveAll(b => b.Name == name);
			m_bookmarks.Add(new WordBookmark(this, name, start, end));
		}

		#region Document
		public WordBookmarks Bookmarks { get { return new WordBookmarks(this, 0, m_text.Length); } }
		public WordTables Tables { get { return new WordTables(); } }
		public bool Saved { get; set; }
		public WordRange Content { get { return new WordRange(this, 0, m_text.Length); } }
		public WordWindow ActiveWindow { get { return m_window; } }
		public WordRevisions Revisions { get { return new WordRevisions(m_revisions); } }

		public void Activate()
		{
			m_application.m_activeDocument = this;
		}

		/// <summary>FileFormat is a WdSaveFormat; a missing one saves in Word document format.</summary>
		public void SaveAs2000(string FileName, object FileFormat)
		{
			int format = FileFormat == null ? WordFile.wdFormatDocument : Convert.ToInt32(FileFormat);
			// As Word does, a name without extension gets the one of its format.
			if (Path.GetExtension(FileName) == "")
				FileName += format == WordFile.wdFormatRTF ? ".rtf" : format == WordFile.wdFormatHTML ? ".htm" : format == WordFile.wdFormatText ? ".txt" : format == WordFile.wdFormatTemplate ? ".dot" : ".doc";
			WordFile.Write(FileName, this, format);
			FullName = Path.GetFullPath(FileName);
			Saved = true;
		}

		/// <summary>
		/// Mails the document as Word's File/Send To does; with no mail client here the message goes
		/// to the application's output folder as an .eml file.
		/// </summary>
		public void SendMail()
		{
			string file = m_application.OutputFile(m_window.Caption, ".eml");
			File.WriteAllText(file, "Subject: " + m_window.Caption + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + Text.Replace("\r", "\r\n"));
		}

		public bool Undo(object Times)
		{
			int times = Times == null ? 1 : Convert.ToInt32(Times);
			bool undone = false;
			for (; times > 0 && m_undo.Count > 0; times--, undone = true)
			{
				KeyValuePair<string, Tuple<string, int, int>[]> step = m_undo.Pop();
				m_text = new StringBuilder(step.Key);
				m_bookmarks = step.Value.Select(b => new WordBookmark(this, b.Item1, b.Item2, b.Item3)).ToList();
				m_window.m_selection.m_start = m_window.m_selection.m_end = Math.Min(m_window.m_selection.m_start, m_text.Length);
			}
			return undone;
		}

		/// <summary>
		/// No dictionary comes with the stand-in, so no word is found misspelled and no dialog
		/// opens, as with Word that has no proofing tools for the text's language.
		/// </summary>
		public void CheckSpelling()
		{
		}

		public void AcceptAllRevisions()
		{
			// The document already holds the revised text; accepting drops the marks.
			m_revisions.Clear();
			Saved = false;
		}

		/// <summary>
		/// Marks each paragraph that differs from the one at the same place in Name as a revision
		/// of this document (the stand-in compares into the current document only).
		/// </summary>
		public void Compare(string Name)
		{
			string[] original = new WordDocument(m_application, Name, "").Text.Split('\r');
			string[] current = Text.Split('\r');
			m_revisions.Clear();
			for (int i = 0; i < Math.Max(original.Length, current.Length); i++)
			{
				if (i >= original.Length || i >= current.Length || original[i] != current[i])
					m_revisions.Add(i < current.Length ? current[i] : original[i]);
			}
		}

		/// <summary>
		/// With no printer here the printed document goes, as text, to a file in the application's
		/// output folder: one file per copy, or to OutputFileName when PrintToFile is true.
		/// </summary>
		public void PrintOut(object Background, object Append, object Range, object OutputFileName, object From, object To, object Item, object Copies, object Pages, object PageType, object PrintToFile)
		{
			string printed = Text.Replace("\r", "\r\n");
			if (PrintToFile is bool && (bool)PrintToFile && OutputFileName is string && (string)OutputFileName != "")
			{
				File.WriteAllText((string)OutputFileName, printed);
				return;
			}
			int copies = Copies == null ? 1 : Convert.ToInt32(Copies);
			for (int copy = 0; copy < copies; copy++)
				File.WriteAllText(m_application.OutputFile(m_application.ActivePrinter + " - " + m_window.Caption, ".txt"), printed);
		}
		#endregion
	}

	public class WordWindow
	{
		private readonly WordView m_view = new WordView();
		internal readonly WordSelection m_selection;

		public WordWindow(WordDocument document, string caption)
		{
			m_selection = new WordSelection(document);
			Caption = caption;
			Visible = true;
		}

		public string Caption { get; set; }
		public WordSelection Selection { get { return m_selection; } }
		public WordView View { get { return m_view; } }
		public bool DisplayRulers { get; set; }
		public bool DisplayVerticalRuler { get; set; }
		public bool DisplayHorizontalScrollBar { get; set; }
		public bool Visible { get; set; }
		public bool DisplayScreenTips { get; set; }
		public bool DisplayRightRuler { get; set; }
	}

	public class WordView
	{
		public bool ShowBookmarks { get; set; }
		public bool TableGridlines { get; set; }
		/// <summary>A WdViewType; 3 is the print layout.</summary>
		public int Type { get; set; } = 3;
	}

	/// <summary>
	/// The insertion point or selected text of a document window. Typing, pasting and moving it
	/// raise the application's WindowSelectionChange.
	/// </summary>
	public class WordSelection
	{
		private readonly WordDocument m_document;
		internal int m_start;
		internal int m_end;

		public WordSelection(WordDocument document)
		{
			m_document = document;
		}

		public string Text
		{
			get { return Range.Text; }
			set { m_document.Replace(m_start, m_end, value); m_start = m_end = m_start + (value ?? "").Length; Changed(); }
		}

		/// <summary>Setting it puts the range's text and bookmarks in place of the selection.</summary>
		public WordRange FormattedText
		{
			get { return Range; }
			set
			{
				WordRange from = value;
				int at = m_start;
				List<WordBookmark> marks = from.m_document.m_bookmarks.Where(b => b.Start >= from.m_start && b.End <= from.m_end).ToList();
				Text = from.Text;
				foreach (WordBookmark b in marks)
					m_document.AddBookmark(b.Name, at + b.Start - from.m_start, at + b.End - from.m_start);
			}
		}

		public WordRange Range { get { return new WordRange(m_document, m_start, m_end); } }

		/// <summary>Pastes the clipboard's text.</summary>
		public void Paste()
		{
			Text = System.Windows.Forms.Clipboard.GetText();
		}

		/// <summary>Unit wdStory (6) moves to the end of the document, any other to the end of the paragraph; Extend wdExtend (1) keeps the start.</summary>
		public int EndKey(object Unit, object Extend)
		{
			int end = m_document.Text.IndexOf('\r', m_end);
			if (end < 0 || Unit == null || Convert.ToInt32(Unit) == 6)
				end = m_document.m_text.Length;
			int moved = end - m_end;
			m_end = end;
			if (Extend == null || Convert.ToInt32(Extend) != 1)
				m_start = m_end;
			Changed();
			return moved;
		}

		public void TypeText(string Text)
		{
			this.Text = Text;
		}

		private void Changed()
		{
			m_document.m_application.OnWindowSelectionChange(this);
		}
	}

	public class WordRevisions : IEnumerable
	{
		private readonly List<string> m_revisions;

		public WordRevisions(List<string> revisions)
		{
			m_revisions = revisions;
		}

		public int Count { get { return m_revisions.Count; } }
		public IEnumerator GetEnumerator() { return m_revisions.GetEnumerator(); }
	}

	/// <summary>The stand-in reads no tables from its files, so a document has none.</summary>
	public class WordTables : IEnumerable
	{
		public int Count { get { return 0; } }
		public object this[int Index] { get { throw new ArgumentOutOfRangeException("Index"); } }
		public IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
	}
}
