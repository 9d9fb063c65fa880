// Stand-in for the Microsoft Word application (Word can't run here). It is "installed" as Word's
// installer registers it: the version comes from the registry's HKEY_CLASSES_ROOT\Word.Application\CurVer
// ("Word.Application.14" for Word 2010). With no printer and no mail client here, what Word would
// print or mail goes to files in the folder named by the environment variable WORDHOST_OUTPUT
// (by default WordHost under the temporary folder). Callers reach it through ComObject, as Word
// through COM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace WordHost
{
	public class WordApplication
	{
		private readonly List<WordDocument> m_documents = new List<WordDocument>();
		private readonly string m_version;
		private int m_newDocumentCount;
		private int m_outputCount;
		internal WordDocument m_activeDocument;

		private readonly List<Delegate> m_windowSelectionChange = new List<Delegate>();

		/// <summary>Throws COMException, as creating Word does, when no Word is registered.</summary>
		public WordApplication()
		{
			RegistryKey curVer = Registry.ClassesRoot.OpenSubKey("Word.Application\\CurVer");
			string progId = curVer == null ? null : curVer.GetValue("") as string;
			if (progId == null || !progId.StartsWith("Word.Application."))
				throw new COMException("Class not registered: Word.Application", unchecked((int)0x80040154));
			curVer.Close();
			m_version = progId.Substring("Word.Application.".Length) + ".0";
			ActivePrinter = new System.Drawing.Printing.PrinterSettings().PrinterName;
		}

		public WordDocument ActiveDocument { get { return m_activeDocument; } }

		public WordDocument Open(string fileName, bool asTemplate)
		{
			WordDocument document = new WordDocument(this, fileName, asTemplate ? "Document" + ++m_newDocumentCount : Path.GetFileName(fileName));
			m_documents.Add(document);
			m_activeDocument = document;
			return document;
		}

		public void Close(WordDocument document)
		{
			m_documents.Remove(document);
			if (m_activeDocument == document)
				m_activeDocument = m_documents.Count > 0 ? m_documents[m_documents.Count - 1] : null;
		}

		/// <summary>A new file, named after what is printed or mailed, in the output folder.</summary>
		internal string OutputFile(string name, string extension)
		{
			string folder = Environment.GetEnvironmentVariable("WORDHOST_OUTPUT");
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Path.GetTempPath(), "WordHost");
			Directory.CreateDirectory(folder);
			name = string.IsNullOrEmpty(name) ? "Document" : name;
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return Path.Combine(folder, string.Format("{0} {1:yyyyMMddHHmmss} {2}{3}", name, DateTime.Now, ++m_outputCount, extension));
		}

		/// <summary>Word's WindowSelectionChange event: its handlers take the selection.</summary>
		public void add_WindowSelectionChange(Delegate handler)
		{
			m_windowSelectionChange.Add(handler);
		}

		public void remove_WindowSelectionChange(Delegate handler)
		{
			m_windowSelectionChange.Remove(handler);
		}

		internal void OnWindowSelectionChange(WordSelection selection)
		{
			foreach (Delegate handler in m_windowSelectionChange.ToArray())
				handler.DynamicInvoke(ComObject.Wrap(selection));
		}

		public WordDocuments Documents { get { return new WordDocuments(this, m_documents); } }
		public WordDialogs Dialogs { get { return new WordDialogs(); } }
		public bool Visible { get; set; }
		public string Version { get { return m_version; } }
		public string ActivePrinter { get; set; }
	}

	public class WordDocuments : IEnumerable
	{
		private readonly WordApplication m_application;
		private readonly List<WordDocument> m_documents;

		public WordDocuments(WordApplication application, List<WordDocument> documents)
		{
			m_application = application;
			m_documents = documents;
		}

		public int Count { get { return m_documents.Count; } }

		/// <summary>A new document holding the template's text and bookmarks.</summary>
		public WordDocument Add(object Template)
		{
			return m_application.Open(Template as string, true);
		}

		public WordDocument Open2000(object FileName)
		{
			return m_application.Open((string)FileName, false);
		}

		public IEnumerator GetEnumerator() { return m_documents.GetEnumerator(); }
	}

	/// <summary>Word's built-in dialogs; the stand-in has none to show.</summary>
	public class WordDialogs
	{
		public WordDialogs this[object Index] { get { return this; } }

		/// <summary>Returns 0, as Word does for a dialog closed without OK.</summary>
		public int Show() { return 0; }
	}
}
