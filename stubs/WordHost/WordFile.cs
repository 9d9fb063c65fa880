// Stand-in for Word's file converters (Word can't run here): documents and templates are read
// from RTF, the plainest format Word itself opens under any of its extensions (.doc, .dot, .rtf),
// with its bookmarks ({\*\bkmkstart name} ... {\*\bkmkend name}); a file that is not RTF is read
// as plain text. Saving writes RTF for the Word document and RTF formats, HTML for web pages and
// plain text for text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace WordHost
{
	/// <summary>
	/// Both RTF and plain text are read as Windows-1252, whatever code page an RTF file names,
	/// whereas Word honours the \ansicpg of an RTF file.
	/// </summary>
	public static class WordFile
	{
		/// <summary>The WdSaveFormat values the stand-in writes.</summary>
		public const int wdFormatDocument = 0, wdFormatTemplate = 1, wdFormatText = 2, wdFormatRTF = 6, wdFormatHTML = 8;

		public static void Read(string fileName, WordDocument document)
		{
			string content = File.ReadAllText(fileName, Encoding.GetEncoding(1252));
			if (!content.StartsWith("{\\rtf"))
			{
				document.m_text.Append(content.Replace("\r\n", "\r").Replace('\n', '\r'));
				return;
			}
			Dictionary<string, int> starts = new Dictionary<string, int>();
			Stack<bool> groups = new Stack<bool>();
			bool skip = false, destination = false;
			StringBuilder text = document.m_text;
			for (int i = 0; i < content.Length; i++)
			{
				char c = content[i];
				if (c == '{')
					groups.Push(skip);
				else if (c == '}')
					skip = groups.Count > 0 && groups.Pop();
				else if (c != '\\')
				{
					if (!skip && c != '\r' && c != '\n')
						text.Append(c);
				}
				else if (!char.IsLetter(content[++i]))
				{
					// Control symbols: escaped characters, \'hh, and \* before a destination to skip.
					c = content[i];
					if (c == '*')
						destination = true;
					else if (c == '\'' && !skip)
						text.Append(Encoding.GetEncoding(1252).GetString(new[] { Convert.ToByte(content.Substring(i + 1, 2), 16) }));
					else if ((c == '\\' || c == '{' || c == '}') && !skip)
						text.Append(c);
					else if ((c == '\r' || c == '\n') && !skip)
						text.Append('\r');
					if (c == '\'')
						i += 2;
				}
				else
				{
					int wordStart = i;
					while (i < content.Length && char.IsLetter(content[i])) i++;
					string word = content.Substring(wordStart, i - wordStart);
					int numberStart = i;
					while (i < content.Length && (char.IsDigit(content[i]) || (content[i] == '-' && i == numberStart))) i++;
					int number = i > numberStart ? int.Parse(content.Substring(numberStart, i - numberStart)) : 0;
					if (i >= content.Length || content[i] != ' ')
						i--;
					if (word == "bkmkstart" || word == "bkmkend")
					{
						int nameEnd = content.IndexOf('}', i + 1);
						string name = content.Substring(i + 1, nameEnd - i - 1).Trim();
						if (word == "bkmkstart")
							starts[name] = text.Length;
						else if (starts.ContainsKey(name))
							document.AddBookmark(name, starts[name], text.Length);
						i = nameEnd - 1;
					}
					else if (destination || word == "fonttbl" || word == "colortbl" || word == "stylesheet" || word == "info" || word == "pict")
						skip = true;
					else if (!skip && (word == "par" || word == "line" || word == "page" || word == "tab"))
						text.Append(word == "par" ? '\r' : word == "line" ? '\v' : word == "page" ? '\f' : '\t');
					else if (!skip && word == "u")
					{
						text.Append((char)(number < 0 ? number + 65536 : number));
						if (i + 1 < content.Length && content[i + 1] != '\\' && content[i + 1] != '{' && content[i + 1] != '}')
							i++;
					}
					destination = false;
				}
			}
		}

		public static void Write(string fileName, WordDocument document, int format)
		{
			string text = document.Text;
			StringBuilder output = new StringBuilder();
			switch (format)
			{
				case wdFormatHTML:
					output.Append("<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n<title>")
						.Append(WebUtility.HtmlEncode(document.ActiveWindow.Caption)).Append("</title>\r\n</head>\r\n<body>\r\n");
					foreach (string paragraph in text.TrimEnd('\r').Split('\r', '\f'))
						output.Append("<p>").Append(WebUtility.HtmlEncode(paragraph).Replace("\v", "<br>").Replace("\n", "<br>")).Append("</p>\r\n");
					output.Append("</body>\r\n</html>\r\n");
					break;
				case wdFormatText:
					output.Append(text.Replace("\r", "\r\n"));
					break;
				default:
					output.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Times New Roman;}}\r\n");
					for (int i = 0; i <= text.Length; i++)
					{
						foreach (WordBookmark b in document.m_bookmarks.Where(b => b.End == i && b.Start < i))
							output.Append("{\\*\\bkmkend ").Append(b.Name).Append('}');
						foreach (WordBookmark b in document.m_bookmarks.Where(b => b.Start == i))
							output.Append("{\\*\\bkmkstart ").Append(b.Name).Append('}').Append(b.End == i ? "{\\*\\bkmkend " + b.Name + "}" : "");
						if (i == text.Length)
							break;
						char c = text[i];
						if (c == '\r' || c == '\f' || c == '\v' || c == '\n' || c == '\t')
							output.Append(c == '\r' || c == '\n' ? "\\par\r\n" : c == '\f' ? "\\page\r\n" : c == '\t' ? "\\tab " : "\\line ");
						else if (c == '\\' || c == '{' || c == '}')
							output.Append('\\').Append(c);
						else if (c > 127)
							output.Append("\\u").Append((int)(short)c).Append('?');
						else
							output.Append(c);
					}
					output.Append("}\r\n");
					break;
			}
			File.WriteAllText(fileName, output.ToString(), format == wdFormatHTML || format == wdFormatText ? Encoding.UTF8 : Encoding.ASCII);
		}
	}
}
