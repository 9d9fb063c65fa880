/*
 * Wraps the Word Application object held by a WinWordControl. It reports Word versions, starts and
 * stops Word through the control, and opens Word's Options and Print dialogs. WordVersionsStatic
 * works without a running Word by reading the registry. WordVersions asks the running application
 * and falls back to the registry only when no application exists.
 */
using System;
using Microsoft.Win32;
using WordReport;
using Microsoft.Office.Interop.Word;

namespace WordReport
{
	public class ReportWordApplication
	{
		/// <summary>
		/// Each InstallRoot key is checked for a "Path" value to decide whether that Word version
		/// is listed.
		/// </summary>
		public const string c_RootKeyWord2000 = "SOFTWARE\\Microsoft\\Office\\9.0\\Word\\InstallRoot";
		public const string c_RootKeyWord2002 = "SOFTWARE\\Microsoft\\Office\\10.0\\Word\\InstallRoot";
		public const string c_RootKeyWord2003 = "SOFTWARE\\Microsoft\\Office\\11.0\\Word\\InstallRoot";
		public const string c_RootKeyWord2007 = "SOFTWARE\\Microsoft\\Office\\12.0\\Word\\InstallRoot";
		public const string c_RootKeyWord2010 = "SOFTWARE\\Microsoft\\Office\\14.0\\Word\\InstallRoot";
		/// <summary>
		/// Key under HKEY_CLASSES_ROOT whose default value names the currently registered
		/// Word.Application version.
		/// </summary>
		public const string c_WordApplicationCurVer = "Word.Application\\CurVer";
		private WinWordControl m_winWordControl;
		public int m_dockTop;
		public int m_dockLeft;
		public int m_dockRight;
		public int m_dockBottom;

		public Microsoft.Office.Interop.Word.Application WordApplication
		{
			// Callers compare this with null to tell whether the control has started Word yet.
			get { return (Microsoft.Office.Interop.Word.Application)this.m_winWordControl.WordApp; }
		}

		public bool Visible
		{
			get
			{
				return this.WordApplication.Visible;
			}
			set
			{
				WordApplication.Visible = value;
			}
		}

		/// <summary>
		/// Builds a comma-separated list of installed versions and moves the current registered
		/// version to the front. Example: the 11.0 and 12.0 keys exist, and CurVer is
		/// "Word.Application.12". The list becomes "11.0, 12.0, ", is trimmed to "11.0, 12.0", and,
		/// because it does not start with "12.0", becomes "12.0, 11.0".
		/// </summary>
		public static string WordVersionsStatic
		{
			get
			{
				string wordVersions = "";
				string wordVersion = "";
				RegistryKey hklm = Registry.ClassesRoot;
				RegistryKey hkSoftware = hklm.OpenSubKey(c_WordApplicationCurVer);
				// When the CurVer key is missing, wordVersion stays "" and none of the reordering
				// branches below apply.
				if (hkSoftware != null)
				{
					// GetValue("") reads the key's default value.
					wordVersion = (string)hkSoftware.GetValue("");
					hkSoftware.Close();
				}


				hklm = Registry.LocalMachine;
				RegistryKey hk;
				hk = hklm.OpenSubKey(c_RootKeyWord2000);
				if (hk != null)
				{
					string wordPath = (string)hk.GetValue("Path");
					hk.Close();
					// A missing Path value gives null, and null is not equal to "", so that
					// version is still listed.
					if (wordPath != "")
						wordVersions += "9.0, ";
				}

				hk = hklm.OpenSubKey(c_RootKeyWord2002);
				if (hk != null)
				{
					string wordPath = (string)hk.GetValue("Path");
					hk.Close();
					if (wordPath != "")
						wordVersions += "10.0, ";
				}

				hk = hklm.OpenSubKey(c_RootKeyWord2003);
				if (hk != null)
				{
					string wordPath = (string)hk.GetValue("Path");
					hk.Close();
					if (wordPath != "")
						wordVersions += "11.0, ";
				}

				hk = hklm.OpenSubKey(c_RootKeyWord2007);
				if (hk != null)
				{
					string wordPath = (string)hk.GetValue("Path");
					hk.Close();
					if (wordPath != "")
						wordVersions += "12.0, ";
				}

				hk = hklm.OpenSubKey(c_RootKeyWord2010);
				if (hk != null)
				{
					string wordPath = (string)hk.GetValue("Path");
					hk.Close();
					if (wordPath != "")
						wordVersions += "14.0, ";
				}

				// Removes the trailing ", " left by the last appended entry.
				wordVersions = wordVersions.Trim(',', ' ');
				// The branches run in order and at most one applies; "Word.Application.10" is
				// tested before the shorter "Word.Application.9" prefix.
				if (wordVersion.StartsWith("Word.Application.10") &&
					!wordVersions.StartsWith("10.0"))
				{
					wordVersions = wordVersions.Replace(", 10.0", "");
					wordVersions = "10.0, " + wordVersions;
				}
				else if (wordVersion.StartsWith("Word.Application.9") &&
					!wordVersions.StartsWith("9.0"))
				{
					wordVersions = wordVersions.Replace(", 9.0", "");
					wordVersions = "9.0, " + wordVersions;
				}
				else if (wordVersion.StartsWith("Word.Application.11") &&
					!wordVersions.StartsWith("11.0"))
				{
					wordVersions = wordVersions.Replace(", 11.0", "");
					wordVersions = "11.0, " + wordVersions;
				}
				else if (wordVersion.StartsWith("Word.Application.12") &&
					!wordVersions.StartsWith("12.0"))
				{
					wordVersions = wordVersions.Replace(", 12.0", "");
					wordVersions = "12.0, " + wordVersions;
				}
				else if (wordVersion.StartsWith("Word.Application.14") &&
					!wordVersions.StartsWith("14.0"))
				{
					wordVersions = wordVersions.Replace(", 14.0", "");
					wordVersions = "14.0, " + wordVersions;
				}

				return wordVersions;
			}
		}

		public string WordVersions
		{
			get
			{
				string wordVersions;

				// A running application reports its own Version string; if reading it throws, the
				// result is "" rather than the registry list.
				if (WordApplication != null)
				{
					try
					{
						wordVersions = this.WordApplication.Version;
					}
					catch (Exception)
					{
						wordVersions = "";
					}
				}
				else
					return ReportWordApplication.WordVersionsStatic;

				return wordVersions;
			}
		}

		public ReportWordApplication(WinWordControl winWordControl)
		{
			this.m_winWordControl = winWordControl;
		}

		/// <summary>
		/// Word is created only when none exists and the caller asks for it. Either way the version
		/// string is returned, and that string comes from the registry if Word is still not
		/// running.
		/// </summary>
		public string StartWordApplication(bool bCreateWordApplication)
		{

			if (WordApplication == null)
			{
				if (bCreateWordApplication)
					m_winWordControl.StartWordApplication();
			}
			return this.WordVersions;
		}

		public void StopWordApplication(bool saveDoc)
		{
			// Does nothing when Word was never started.
			if (WordApplication == null)
				return;
			this.m_winWordControl.StopWordApplication(saveDoc);
		}

		public void ShowWordOptions()
		{
			// Show's TimeOut parameter is an optional ref, so a variable holding Missing.Value is
			// passed to leave it out.
			object unmatched = System.Reflection.Missing.Value;

			WordApplication.Dialogs[WdWordDialog.wdDialogToolsOptions].Show(ref unmatched);
		}

		public void ShowWordPrintSetup()
		{
			object unmatched = System.Reflection.Missing.Value;

			WordApplication.Dialogs[WdWordDialog.wdDialogFilePrint].Show(ref unmatched);

		}
	}
}
