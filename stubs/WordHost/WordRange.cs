// Stand-in for Word's ranges and bookmarks (Word can't run here): a range is a start and an end
// in a WordDocument's text; a bookmark is a named range that the document keeps up to date as
// its text changes. Callers reach them through ComObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WordHost
{
	public class WordRange
	{
		internal readonly WordDocument m_document;
		internal int m_start;
		internal int m_end;

		public WordRange(WordDocument document, int start, int end)
		{
			m_document = document;
			m_start = Math.Max(0, Math.Min(start, document.m_text.Length));
			m_end = Math.Max(m_start, Math.Min(end, document.m_text.Length));
		}

		/// <summary>Setting it replaces the range's text; the range then spans the new text.</summary>
		public string Text
		{
			get { return m_document.m_text.ToString(m_start, m_end - m_start); }
			set { m_document.Replace(m_start, m_end, value); m_end = m_start + (value ?? "").Length; }
		}

		public int Start { get { return m_start; } set { m_start = value; m_end = Math.Max(m_start, m_end); } }
		public int End { get { return m_end; } set { m_end = value; m_start = Math.Min(m_start, m_end); } }

		public void InsertAfter(string Text)
		{
			m_document.Replace(m_end, m_end, Text);
			m_end += (Text ?? "").Length;
		}

		/// <summary>Deletes the range's text, or the next character of a collapsed range.</summary>
		public int Delete()
		{
			int end = m_start < m_end ? m_end : Math.Min(m_start + 1, m_document.m_text.Length);
			if (end == m_start)
				return 0;
			m_document.Replace(m_start, end, "");
			m_end = m_start;
			return 1;
		}

		public WordWords Words { get { return new WordWords(m_document, m_start, m_end); } }
		public WordCharacters Characters { get { return new WordCharacters(m_document, m_start, m_end); } }
		public WordBookmarks Bookmarks { get { return new WordBookmarks(m_document, m_start, m_end); } }

		/// <summary>
		/// Type is a WdInformation: the page of the range's end (1, 3) or the number of pages (4), as
		/// WordDocument.PageAt counts them; other kinds are not kept.
		/// </summary>
		[IndexerName("Information")]
		public object this[object Type]
		{
			get
			{
				switch (Convert.ToInt32(Type))
				{
					case 1:
					case 3:
						return m_document.PageAt(m_end);
					case 4:
						return m_document.PageAt(m_document.m_text.Length);
				}
				throw new NotSupportedException("The Word stand-in does not keep " + Type + ".");
			}
		}
	}

	public class WordBookmark
	{
		private readonly WordDocument m_document;

		public WordBookmark(WordDocument document, string name, int start, int end)
		{
			m_document = document;
			Name = name;
			Start = start;
			End = end;
		}

		public string Name { get; private set; }
		public WordRange Range { get { return new WordRange(m_document, Start, End); } }
		public int Start { get; set; }
		public int End { get; set; }
	}

	/// <summary>The bookmarks that lie within a range of a document, in the order of their start.</summary>
	public class WordBookmarks : IEnumerable
	{
		private readonly WordDocument m_document;
		private readonly int m_start;
		private readonly int m_end;

		public WordBookmarks(WordDocument document, int start, int end)
		{
			m_document = document;
			m_start = start;
			m_end = end;
		}

		private List<WordBookmark> Items
		{
			get { return m_document.m_bookmarks.Where(b => b.Start >= m_start && b.End <= m_end).OrderBy(b => b.Start).ToList(); }
		}

		public int Count { get { return Items.Count; } }

		/// <summary>Indexed by name, or by 1-based position.</summary>
		public WordBookmark this[object Index]
		{
			get
			{
				WordBookmark bookmark = Index is int ? Items.ElementAtOrDefault((int)Index - 1) : Items.FirstOrDefault(b => b.Name == (string)Index);
				if (bookmark == null)
					throw new ArgumentException("The requested member of the collection does not exist.");
				return bookmark;
			}
		}

		/// <summary>Adds the bookmark over Range, or over the range this collection covers; a bookmark of that name moves there.</summary>
		public WordBookmark Add(string Name, object Range)
		{
			WordRange range = Range as WordRange ?? new WordRange(m_document, m_start, m_end);
			m_document.AddBookmark(Name, range.m_start, range.m_end);
			return this[Name];
		}

		public bool Exists(string Name)
		{
			return Items.Any(b => b.Name == Name);
		}

		public IEnumerator GetEnumerator()
		{
			return Items.GetEnumerator();
		}
	}

	/// <summary>
	/// Words as Word counts them: a run of letters or digits, or any other single character, with
	/// the spaces after it; a paragraph mark is a word of its own.
	/// </summary>
	public class WordWords : IEnumerable
	{
		private readonly List<WordRange> m_words = new List<WordRange>();

		public WordWords(WordDocument document, int start, int end)
		{
			string text = document.Text;
			for (int i = start; i < end; )
			{
				int wordEnd = i + 1;
				if (char.IsLetterOrDigit(text[i]))
					while (wordEnd < end && char.IsLetterOrDigit(text[wordEnd])) wordEnd++;
				if (text[i] != '\r')
					while (wordEnd < end && text[wordEnd] == ' ') wordEnd++;
				m_words.Add(new WordRange(document, i, wordEnd));
				i = wordEnd;
			}
		}

		public int Count { get { return m_words.Count; } }
		public WordRange this[int Index] { get { return m_words[Index - 1]; } }
		public IEnumerator GetEnumerator() { return m_words.GetEnumerator(); }
	}

	public class WordCharacters : IEnumerable
	{
		private readonly WordDocument m_document;
		private readonly int m_start;
		private readonly int m_end;

		public WordCharacters(WordDocument document, int start, int end)
		{
			m_document = document;
			m_start = start;
			m_end = end;
		}

		/// <summary>1-based, counted from the start of the range.</summary>
		public WordRange this[int Index] { get { return new WordRange(m_document, m_start + Index - 1, m_start + Index); } }

		public IEnumerator GetEnumerator()
		{
			for (int i = m_start; i < m_end; i++)
				yield return new WordRange(m_document, i, i + 1);
		}
	}
}
