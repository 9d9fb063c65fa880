/*
 * Static helpers for the report UI. They convert text fields to ints, dates and sex codes with
 * fallbacks, expand abbreviations and sentence-case free text, pull a JPEG bitmap out of a byte
 * buffer, and keep the report's referring-physician list in step with the database. They also find
 * and enable menu items by their text, and tidy exam names. The class holds no state: the
 * physician helpers work on the list owned by the EegReportControl passed in, and ask its report
 * to refill the referring-physicians section after adding to that list. ExpandAllAbbrevs passes
 * each table row to ExpandAbbrevs, which uses FindWholeWord and the delimiter tests to match whole
 * words regardless of case.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using EEGDatabase;
using EEGReportControl;
using EEGControls;

namespace EEGServices
{
	public class EEGServicesUtil
	{
		#region translation utilities
		/// <summary>
		/// When parsing fails, including on null, the user sees a warning box with the parameter
		/// name, its value and the exception text, and the method returns dfltValue.
		/// </summary>
		public static int StringToInt(string strValue, string strName, int dfltValue)
		{
			int nValue = 0;

			try
			{
				nValue = int.Parse(strValue);
			}
			catch (Exception e)
			{
				string strMsg = "Can't convert parameter '" + strName + "=" + strValue + "' to Integer.\n\nMessage:\n" + e.ToString();
				MessageBox.Show(strMsg, "Convert error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				nValue = dfltValue;
			}
			return nValue;
		}

		/// <summary>
		/// Text that can't be parsed gives defaultDateTime. Any result later than now is moved back
		/// 100 years, so a two-digit year parsed as 2045 becomes 1945. A default that lies in the
		/// future is shifted in the same way.
		/// </summary>
		public static DateTime StringToDate(string strValue, DateTime defaultDateTime)
		{
			DateTime dateValue;

			try
			{
				dateValue = DateTime.Parse(strValue);
			}
			catch
			{
				dateValue = defaultDateTime;
			}

			if (dateValue > DateTime.Now) 
			{
				dateValue = new DateTime(dateValue.Year - 100, dateValue.Month, dateValue.Day, dateValue.Hour, dateValue.Minute, dateValue.Second, dateValue.Millisecond);
			}

			return dateValue;
		}

		/// <summary>
		/// Matches only the exact codes "M" and "F", with case counting; any other value, including
		/// null, gives Unknown.
		/// </summary>
		public static TSex DBStringToSex(string strSex)
		{
			TSex tSex = TSex.Unknown;
			switch (strSex)
			{
				case "M":	tSex = TSex.Male;
							break;

				case "F":	tSex = TSex.Female;
							break;

			}
			return tSex;
		}

		/// <summary>
		/// Inverse of DBStringToSex; Unknown and any other value give "?".
		/// </summary>
		public static string SexToString(TSex tSex)
		{
			string strSex = "?";
			switch (tSex)
			{
				case TSex.Male:		strSex = "M";
									break;

				case TSex.Female:	strSex = "F";
									break;

			}
			return strSex;
		}

		/// <summary>
		/// Accepts only the full words "Male" and "Female", with case counting; everything else
		/// gives Unknown.
		/// </summary>
		public static TSex StringToSex(string strSex)
		{
			TSex tSex = TSex.Unknown;
			switch (strSex)
			{
				case "Male":	tSex = TSex.Male;
								break;

				case "Female":	tSex = TSex.Female;
								break;

			}
			return tSex;
		}

		/// <summary>
		/// Makes one Replace pass per character, removing every copy of it; for example "(555) 123"
		/// with '(', ')' and ' ' gives "555123".
		/// </summary>
		public static string RemoveChars(string strSou, char[] chars)
		{
			string strDest = null;

			foreach (char c in chars)
			{
				strDest = new string(c, 1);
				strSou = strSou.Replace(strDest, "");
			}
			return strSou;
		}

		/// <summary>
		/// Scans for the FF D8 JPEG start marker and decodes from there, so any bytes stored before
		/// the image are skipped; returns null for a null buffer or when no marker is found.
		/// </summary>
		public static Bitmap BitmapFromPhoto(byte[] memBuf)
		{
			if (memBuf == null)
				return null;

			// look for the jpg header
			byte[] jpgHeaderSequence = new byte[] { 0xFF, 0xD8 };
			int i = DatabaseUtil.IndexOfBytesInByteArray(ref memBuf, ref jpgHeaderSequence, 0);
			if (i >= 0)
			{
				// get the memory stream
				MemoryStream photoStream = new MemoryStream(memBuf, i, memBuf.Length - i);

				// get the bitmap
				Bitmap bmp;
				// The decoded image is copied into a new Bitmap so the returned object no longer
				// needs the stream, which is closed just after; a stream-backed GDI+ bitmap needs
				// its stream kept open for as long as it lives.
				using (Bitmap streamBmp = new Bitmap(photoStream))
					bmp = new Bitmap(streamBmp);
					 
				// Close the stream...
				photoStream.Close();

				return bmp;
			}

			return null;
		}

		/// <summary>
		/// Column 0 of each row is the abbreviation and column 1 the expansion, both trimmed. Rows
		/// are applied in table order, so text inserted by an earlier row can be matched by a later
		/// one. Sentence casing runs first, so the expansions keep their own case.
		/// </summary>
		public static string ExpandAllAbbrevs(string str, DataTable dataTable, bool toSentenceCase)
		{
			string strRes; 
			if (toSentenceCase)
				strRes = ToSentenceCase(str);
			else
				strRes = str;

			foreach (DataRow dataRow in dataTable.Rows)
			{
				string strAbrv = (string)dataRow.ItemArray[0];
				string strExpn = (string)dataRow.ItemArray[1];

				strRes = EEGServices.EEGServicesUtil.ExpandAbbrevs(strRes, strAbrv.Trim(), strExpn.Trim());
			}
			return strRes;
		}

		public static string ExpandAbbrevs(string str, string abbrev, string expansion)
		{
			string strRes = str;

			int pos = FindWholeWord(strRes, abbrev, 0, false);
			while (pos >= 0)
			{
				// Search resumes just past the inserted text, so an expansion that contains its
				// own abbreviation is not expanded again; "pt is awake" with "pt"→"patient"
				// becomes "patient is awake", and the search goes on from index 7.
				strRes = strRes.Substring(0, pos) + expansion + strRes.Substring(pos + abbrev.Length);
				pos = FindWholeWord(strRes, abbrev, pos + expansion.Length, false);
			}
			return strRes;
		}

		/// <summary>
		/// Uppercases both strings unless caseSens is set. A hit counts only when it starts the
		/// string or follows a start delimiter, and ends the string or is followed by an end
		/// delimiter. Otherwise the search skips past the hit. Example: "EEG" in "AEEG, EEG." is
		/// first found at 1 and rejected because 'A' comes before it; the search resumes at 4 and
		/// returns 6, which has a space before and '.' after.
		/// </summary>
		private static int FindWholeWord(string where, string what, int startPos, bool caseSens)
		{
			string strWhere = caseSens ? where : where.ToUpper();
			string strWhat = caseSens ? what : what.ToUpper();

			int pos = startPos;
			while (pos < strWhere.Length)
			{
				pos = strWhere.IndexOf(strWhat, pos);
				if (pos == -1)
					break;

				if (pos == 0 || IsStartDlm(strWhere[pos - 1]))
				{
					if (strWhere.Length == pos + strWhat.Length)
						return pos;

					if (IsEndDlm(strWhere[pos + strWhat.Length]))
						return pos;
				}
				pos += strWhat.Length;
			}
			return -1;
		}

		/// <summary>
		/// The same set as IsStartDlm plus '?', so a word may end right before a question mark.
		/// </summary>
		private static bool IsEndDlm(char ch)
		{
			if (char.IsWhiteSpace(ch) || ch == ',' || ch == '.' || ch == '-' || ch == ';' || ch == '?' || ch == ':' || ch == '\'')
				return true;
			return false;
		}

		/// <summary>
		/// '?' is not in this set, so a word directly after '?' with no space between is not
		/// matched.
		/// </summary>
		private static bool IsStartDlm(char ch)
		{
			if (char.IsWhiteSpace(ch) || ch == ',' || ch == '.' || ch == '-' || ch == ';' || ch == ':' || ch == '\'')
				return true;
			return false;
		}

		/// <summary>
		/// Lowercases the text, trims CR, LF, bell, tab and space from both ends, then collapses
		/// runs of spaces. It then uppercases the first character, a character right after a
		/// leading quote, a character after '.', '?' or '!' plus whitespace, and a quoted character
		/// in that same position. Whitespace-only input trims to "" and comes back empty.
		/// </summary>
		public static string ToSentenceCase(string src)
		{
			if (src.Length == 0)
				return "";

			string dest = "";
			char[] charsTrim = new char[] {'\r', '\n', '\a', '\t', ' '};
 			src = src.ToLower().Trim(charsTrim);

			// clearup double spaces...
			string tmp = src.Replace("  ", " ");
			// Each pass shortens runs, for example four spaces become two and then one; the loop
			// stops once a pass removes nothing.
			while (tmp.Length < src.Length)
			{
				src = tmp;
				tmp = src.Replace("  ", " ");
			}
			
			bool bToUpper = false;
			for (int i = 0; i < src.Length; i++)
			{
				bToUpper = false;
				switch (i)
				{
					case 0:
						bToUpper = true;
						break;

					case 1:
						if (src[i-1] == '\'' || src[i-1] == '"')
							bToUpper = true;
						break;

					default:
						// Only reached when i is at least 2, so src[i-2] is in range; in "ok.
						// then" the 't' at index 4 follows a space and a '.', so it becomes 'T'.
						if (Char.IsWhiteSpace(src[i - 1]))
						{
							if (src[i - 2] == '.' || src[i - 2] == '?' || src[i - 2] == '!')
							{
								bToUpper = true;
								break;
							}
						}
						// Handles a quote after a sentence end, as in `end. "so`, where the 's' is
						// uppercased.
						if (i >= 3)
						{
							if (src[i-1] == '\'' || src[i-1] == '"')
							{
								if (Char.IsWhiteSpace(src[i - 2]))
								{
									if (src[i - 3] == '.' || src[i - 3] == '?' || src[i - 3] == '!')
									{
										bToUpper = true;
									}
								}
							}
						}
						break;
				}

				if (bToUpper)
					dest += Char.ToUpper(src[i]);
				else
					dest += src[i];
			}
			return dest;
		}
		#endregion

		/// <summary>
		/// An empty name changes nothing and returns false, and "not specified" clears the list and
		/// returns true. Any other name is turned into a physician in memory, with no database
		/// lookup. If the list has no entry with that full name, the new one is appended and the
		/// report section is refilled. If an entry exists later in the list, it is moved to the
		/// front. Every non-empty name returns true.
		/// </summary>
		public static bool UpdateReportReferringPhysicians(string phyName, EegReportControl eegReportControl)
		{
			if (phyName == "" || phyName == "not specified")
			{
				if (phyName == "not specified")
				{
					eegReportControl.ReportReferringPhysicians.Clear();
					return true;
				}
				return false;
			}

			CPhysician physician = new CPhysician(eegReportControl.EegReporter);
			physician.FullNameFL = phyName;

			CPhysician existingPhysician = CPhysician.GetPhysicianByFullName(eegReportControl.ReportReferringPhysicians, physician);
			if (existingPhysician == null)	
			{
				eegReportControl.ReportReferringPhysicians.Add(physician);
				eegReportControl.EegReport.FillReportDocument(EEGReportControl.TFillMode.ReferringPhysicians, 
					EEGReportControl.TRegenerateEegReport.No);
				return true;
			}
			else
			{
				// Moving the entry to index 0 does not refill the report document.
				if (eegReportControl.ReportReferringPhysicians.Count > 1 && 
					eegReportControl.ReportReferringPhysicians.IndexOf(existingPhysician) > 0)
				{
					eegReportControl.ReportReferringPhysicians.Remove(existingPhysician);
					eegReportControl.ReportReferringPhysicians.Insert(0, existingPhysician);
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// If a physician was matched or created, referMD is replaced with its full name. When
		/// CreatePhysicianIfNeeded returns null (an empty, "not specified" or unparsable name),
		/// referMD is left as it was. The combo is reloaded from the list in both cases.
		/// </summary>
		public static void AddReferMDToReportPhysicians(ref string referMD, EegReportControl eegReportControl, ControlCombo controlCombo)
		{
			CPhysician physician = EEGServicesUtil.CreatePhysicianIfNeeded(referMD, eegReportControl);
			if (physician != null)
				referMD = physician.FullNameFL;
			controlCombo.LoadItems(eegReportControl.ReportReferringPhysicians);
		}

		/// <summary>
		/// Looks the physician up in the database by last name only, so physicians who share a last
		/// name resolve to whatever record CPhysician loads. If none is found, a new record is
		/// inserted under the first unused key. The result is then matched against the report list,
		/// also by last name: an existing entry is returned in place of the new one, otherwise the
		/// physician is appended and the section refilled. An unparsable name returns null.
		/// </summary>
		public static CPhysician CreatePhysicianIfNeeded(string phyName, EegReportControl eegReportControl)
		{
			if (phyName == "" || phyName == "not specified")
			{
				if (phyName == "not specified")
					eegReportControl.ReportReferringPhysicians.Clear();
				return null;
			}

			CPhysician physician = null; 

			// create local vars....
			string strFirstName = "";
			string strLastName = "";
			string strDegree = "";
			string strTitle = "";

			bool bParseOkay = EEGControlsUtils.ParseFullNameFL(phyName, 
				ref strFirstName, ref strLastName, ref strDegree, ref strTitle);
			if (bParseOkay)
			{
				// Single quotes in the last name are doubled so it can sit inside the SQL string
				// literal.
				physician = new CPhysician(eegReportControl.EegReporter, "LastName='" + (strLastName ?? "").Replace("'", "''") + "'");
				// A negative ID means the lookup found no row.
				if (physician.ID < 0)
				{
					physician = new CPhysician(eegReportControl.EegReporter);
					physician.ID = eegReportControl.EegReporter.Database.GetFirstUnusedID("tblPhysicians", "PhysicianKey");
					physician.FirstName = strFirstName;
					physician.LastName = strLastName;
					physician.Degree = strDegree;
					physician.DBInsert();
				}

				CPhysician existingPhysician = CPhysician.GetPhysicianByLastName(eegReportControl.ReportReferringPhysicians, physician);
				if (existingPhysician == null) 
				{
					eegReportControl.ReportReferringPhysicians.Add(physician);
					eegReportControl.EegReport.FillReportDocument(EEGReportControl.TFillMode.ReferringPhysicians, 
						EEGReportControl.TRegenerateEegReport.No);
				}
				else
				{
					return existingPhysician;
				}
			}
			return physician;
		}

		/// <summary>
		/// Compares top-level items only, by exact Text, and returns the first match.
		/// </summary>
		public static MenuItem GetMenu(Menu mainMenu, string menuItemName)
		{
			foreach (MenuItem menuItem in mainMenu.MenuItems)
			{
				if (menuItem.Text == menuItemName)
				{
					if (menuItem.Text == menuItemName)
						return menuItem;
				}
			}
			return null;
		}

		/// <summary>
		/// If the first top-level item with the name has no matching subitem, later top-level items
		/// with the same name are still searched.
		/// </summary>
		public static MenuItem GetMenuItem(Menu mainMenu, string menuItemName, string menuSubitemName)
		{
			foreach (MenuItem menuItem in mainMenu.MenuItems)
			{
				if (menuItem.Text == menuItemName)
				{
					foreach (MenuItem menuSubitem in menuItem.MenuItems)
					{
						if (menuSubitem.Text == menuSubitemName)
							return menuSubitem; 
					}
				}
			}
			return null;
		}

		public static MenuItem GetMenuItem(Menu mainMenu, string menuItemName, string menuSubitemName, string menuSubitemName1)
		{
			foreach (MenuItem menuItem in mainMenu.MenuItems)
			{
				if (menuItem.Text == menuItemName)
				{
					foreach (MenuItem menuSubitem in menuItem.MenuItems)
					{
						if (menuSubitem.Text == menuSubitemName)
						{
							foreach (MenuItem menuSubitem1 in menuSubitem.MenuItems)
							{
								if (menuSubitem1.Text == menuSubitemName1)
									return menuSubitem1; 
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// An item that isn't found is ignored without notice; the same holds for the two
		/// EnableMenuItem overloads.
		/// </summary>
		public static void EnableMenu(Menu mainMenu, string menuItemName, bool enable)
		{
			MenuItem menuItem = EEGServicesUtil.GetMenu(mainMenu, menuItemName);
			if (menuItem!= null) menuItem.Enabled = enable;
		}

		public static void EnableMenuItem(Menu mainMenu, string menuItemName, string menuSubitemName, bool enable)
		{
			MenuItem menuSubitem = EEGServicesUtil.GetMenuItem(mainMenu, menuItemName, menuSubitemName);
			if (menuSubitem!= null) menuSubitem.Enabled = enable;
		}

		public static void EnableMenuItem(Menu mainMenu, string menuItemName, string menuSubitemName, string menuSubitemName1, bool enable)
		{
			MenuItem menuSubitem1 = EEGServicesUtil.GetMenuItem(mainMenu, menuItemName, menuSubitemName, menuSubitemName1);
			if (menuSubitem1 != null) menuSubitem1.Enabled = enable;
		}
		
	    /// <summary>
	    /// The name "data" is replaced with a name taken from the folder holding the exam file,
	    /// keeping the text after its first '@'. For example, folder "ward3@EEG01" gives "EEG01".
	    /// If there is no path, or no usable '@', the name becomes Last_First_Date_Time. Any other
	    /// name just loses everything up to its first '@'.
	    /// </summary>
	    public static string NpaEegNameFix(string eegName, string examFilePath, string firstName, string lastName, string examDate, string examTime)
		{
			string strResult = eegName;

			// Fix EEG names that might be a result of an exported file...
			if (eegName == "data")
			{
				if (examFilePath != "") 
				{
					string strPath = Path.GetDirectoryName(examFilePath);
					// GetFileNameWithoutExtension on the directory path gives the last folder
					// name, minus any dot suffix.
					strResult = Path.GetFileNameWithoutExtension(strPath);
					int nIndex = strResult.IndexOf("@");
					// nIndex < Length-1 ensures the '@' is not the last character, so the kept
					// part is never empty.
					if (nIndex != -1 && strResult.Length > 1 && nIndex < (strResult.Length - 1))
					{
						strResult = strResult.Substring(nIndex + 1);
					}
					else
					{
						strResult = lastName + "_" + firstName + "_" + examDate + "_" + examTime;
					}
				}
				else
				{
					strResult = lastName + "_" + firstName + "_" + examDate + "_" + examTime;
				}
			}
			else
			{
				int nIndex = strResult.IndexOf("@");
				if (nIndex != -1 && strResult.Length > 1 && nIndex < (strResult.Length - 1))
				{
					strResult = strResult.Substring(nIndex + 1);
				}
			}
			return strResult;
		}
	}
}
