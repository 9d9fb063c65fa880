// Stand-in for WinWordControl, the control that hosts Microsoft Word's window in a form (Word can't
// run here). It starts and stops the Word stand-in (WordHost.WordApplication), keeps the one document
// it hosts, and shows that document's text where Word's window would be. Word's objects go out as
// COM objects (ComObject) that callers cast to their Word interop interfaces.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WordHost;

/// <summary>How a document is attached to the control.</summary>
public enum WordDocumentMode
{
	/// <summary>As Word opens a document of an older version; the stand-in shows every document alike.</summary>
	Compatibility
}

public class WinWordControl : UserControl
{
	private WordApplication m_wordApp;
	private WordDocument m_wordDoc;
	private readonly TextBox m_view = new TextBox();

	public WinWordControl()
	{
		m_view.Multiline = true;
		m_view.ReadOnly = true;
		m_view.ScrollBars = ScrollBars.Vertical;
		m_view.Dock = DockStyle.Fill;
		Controls.Add(m_view);
	}

	/// <summary>Null until Word is started, and when no Word is registered.</summary>
	public object WordApp { get { return ComObject.Wrap(m_wordApp); } }

	public object WordDoc { get { return ComObject.Wrap(m_wordDoc); } }

	/// <summary>The window Word's window belongs to; the stand-in shows the text in the control itself.</summary>
	public void SetMainAppWindow(IntPtr handle)
	{
	}

	public void StartWordApplication()
	{
		if (m_wordApp != null)
			return;
		try
		{
			m_wordApp = new WordApplication();
		}
		catch (COMException)
		{
			// No Word registered: WordApp stays null.
		}
	}

	public void StopWordApplication(bool saveDoc)
	{
		CloseDocument(saveDoc);
		m_wordApp = null;
	}

	/// <summary>Starts Word if needed and hosts a new document made from the template.</summary>
	public void CreateDocumentFromTemplate(string templateName)
	{
		StartWordApplication();
		if (m_wordApp == null)
			throw new COMException("MS Word is not installed.");
		CloseDocument(false);
		m_wordDoc = m_wordApp.Documents.Add(templateName);
		ShowWordDocument();
	}

	/// <summary>Closes the hosted document, saving it to its file first when asked and it has one.</summary>
	public void CloseDocument(bool saveDoc)
	{
		if (m_wordDoc == null)
			return;
		if (saveDoc && !m_wordDoc.Saved && m_wordDoc.FullName != "")
			WordFile.Write(m_wordDoc.FullName, m_wordDoc, WordFile.wdFormatDocument);
		m_wordApp.Close(m_wordDoc);
		m_wordDoc = null;
		m_view.Text = "";
	}

	/// <summary>Hosts Word's active document again, as after Compare.</summary>
	public void AttachWordDocument(WordDocumentMode mode, string fileName)
	{
		if (m_wordApp != null && m_wordApp.ActiveDocument != null)
			m_wordDoc = m_wordApp.ActiveDocument;
		ShowWordDocument();
	}

	public void ShowWordDocument()
	{
		if (InvokeRequired)
			BeginInvoke(new MethodInvoker(ShowWordDocument));
		else
			m_view.Text = m_wordDoc == null ? "" : m_wordDoc.Text.Replace("\r", "\r\n").Replace("\f", "\r\n");
	}
}
