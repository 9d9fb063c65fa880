/*
 * Writes text logs in the application's startup folder in two ways. The static S-methods share one
 * writer, and any write opens it lazily in append mode. Each LogFile instance instead owns a
 * writer that it opens in its constructor. Every write is flushed at once. Closing either kind
 * deletes the file if nothing was written to it.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for LogFile.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LogFile
	{
		private const string c_FileName = "EegLog.log";
		private StreamWriter m_StreamWriter = null;
		private static StreamWriter s_StreamWriter = null;
		private string m_FilePath = "";
		/// <summary>
		/// An empty string means no static log path is set, and SClose resets it to this state.
		/// </summary>
		private static string s_FilePath = "";
		/// <summary>
		/// A fresh GUID for each instance, exposed as ID so instances can be told apart.
		/// </summary>
		private Guid m_Guid = Guid.NewGuid();

		#region Static Members

		public static void SOpen (string fileName, bool append)
		{
			if (s_StreamWriter != null)
				return;

			// A null or empty name falls back to EegLog.log. If a path is already remembered, it
			// is kept and the name is ignored.
			if (fileName == null || fileName == "")
				fileName = c_FileName;
			if (s_FilePath == "")
				s_FilePath = Path.Combine (Application.StartupPath, fileName);
			// Create a new output file or open existing one
			FileMode fileMode = append ? FileMode.Append : FileMode.Create;
			// Append keeps earlier content and Create truncates it. ReadWrite sharing lets other
			// handles read or write the file while it is open.
			FileStream fStream = new FileStream (s_FilePath, fileMode, FileAccess.Write, FileShare.ReadWrite);
			s_StreamWriter = new StreamWriter (fStream);
		}
		public static void SClose ()
		{
			if (s_StreamWriter != null)
			{
				s_StreamWriter.Close ();
				s_StreamWriter = null;
				// The length is checked while s_FilePath still holds the path, since resetting the
				// path first would make SGetLength return 0. A zero-length file is deleted, and
				// any failure to delete is ignored.
				if (SGetLength () == 0)
				{
					// empty file
					try
					{
						File.Delete (s_FilePath);
					}
					catch {}
				}
				s_FilePath = "";
			}
		}
		/// <summary>
		/// Returns 0 when no path is set; otherwise FileInfo.Length is read, which throws if the
		/// file does not exist.
		/// </summary>
		public static long SGetLength ()
		{
			if (s_FilePath == null || s_FilePath == "")
				return 0;
			FileInfo info = new FileInfo (s_FilePath);
			return info.Length;
		}
		public static void SWrite (string text, params object [] list)
		{
			if (s_StreamWriter == null)
				SOpen (c_FileName, true);
			s_StreamWriter.Write (text, list);
			s_StreamWriter.Flush ();
		}
		public static void SWriteLine (string text, params object [] list)
		{
			if (s_StreamWriter == null)
				SOpen (c_FileName, true);
			// A null argument array goes to the plain overload, so the text is written without
			// formatting.
			if (list != null)
				s_StreamWriter.WriteLine (text, list);
			else
				s_StreamWriter.WriteLine (text);
			s_StreamWriter.Flush ();
		}
		/// <summary>
		/// Never formats, so braces in the text are not treated as placeholders.
		/// </summary>
		public static void SWriteLineString (string text)
		{
			if (s_StreamWriter == null)
				SOpen (c_FileName, true);
			s_StreamWriter.WriteLine (text);
			s_StreamWriter.Flush ();
		}
		public static bool SOpened ()
		{
			return !(s_StreamWriter == null);
		}
		#endregion 
		
		public LogFile (string fileName, bool append)
		{
			if (fileName == null || fileName == "")
				fileName = c_FileName;
			// Unlike SOpen, the path is always rebuilt from the name. Write-only sharing keeps
			// other readers out while the instance is open.
			m_FilePath = Path.Combine (Application.StartupPath, fileName);
			// Create a new output file or open existing one
			FileMode fileMode = append ? FileMode.Append : FileMode.Create;
			FileStream fStream = new FileStream (m_FilePath, fileMode, FileAccess.Write, FileShare.Write);
			m_StreamWriter = new StreamWriter (fStream);
		}
		public void Close ()
		{
			if (m_StreamWriter != null)
			{
				m_StreamWriter.Close ();
				m_StreamWriter = null;
				// Unlike SClose, a failure to delete the empty file is not caught here.
				if (GetLength () == 0)
				{
					// empty file
					File.Delete (m_FilePath);
				}
			}
		}
		public long GetLength ()
		{
			FileInfo info = new FileInfo (m_FilePath);
			return info.Length;
		}
		public Guid ID
		{
			get { return m_Guid; }
		}
		public void Write (string text, params object [] list)
		{
			// After Close, writes are silently dropped.
			if (m_StreamWriter == null)
				return;

			m_StreamWriter.Write (text, list);
			m_StreamWriter.Flush ();
		}

		public void WriteLine (string text, params object [] list)
		{
			if (m_StreamWriter == null)
				return;

			m_StreamWriter.WriteLine (text, list);
			m_StreamWriter.Flush ();
		}
	}
}
