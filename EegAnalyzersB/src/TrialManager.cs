/*
 * Tracks a trial or purchased licence in HKLM. A reference-code key stores the first-run date,
 * encoded and reversed, and a serial-number key stores the reversed serial. CheckTrialStatus must
 * run first because it sets the status that Purchase and Deactivate test. It creates the reference
 * code on first run, wipes both keys when the stored date is out of range, and otherwise counts
 * trial days and offers purchase dialogs. Serial and deactivation codes are both derived from the
 * reference code in three-digit groups.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TrialManager
	{
		/// <summary>
		/// Each status has the names its callers read it by: a running trial (IsTrial), a trial past
		/// its days (Expired), the bought licence (Normal, Activated, ActiveTrial: the one that can be
		/// deactivated) and a corrupted reference code (HackerDetected). TrialExhausted (LimitReached)
		/// is a trial past its use limit.
		/// </summary>
		public enum TrialStatus
		{
			/// <summary>
			/// Each alias equals its base value, so, for example, Activated == Purchased, and
			/// ToString may return either name.
			/// </summary>
			TrialVersion = 0,
			TrialExpired,
			Purchased,
			Unknown,
			TrialExhausted,
			IsTrial = TrialVersion,
			Expired = TrialExpired,
			Normal = Purchased,
			Activated = Purchased,
			ActiveTrial = Purchased,
			HackerDetected = Unknown,
			LimitReached = TrialExhausted
		}
		private string m_productName;
		private string m_rootKeyRC;		// RegistryKey for the Reference Code
		private string m_rootKeySN;		// RegistryKey for the Serial Number
		/// <summary>
		/// A serial in OLE Automation date form. It is subtracted before encoding and added back
		/// after decoding, and dates earlier than FromOADate of this value are treated as
		/// corrupted.
		/// </summary>
		private double m_dayShift;
		private int m_trialDays;
		TrialStatus m_trialStatus;
		public TrialStatus Status
		{
			get { return m_trialStatus; }
		}
		public TrialManager (string productName, string rootKeyRC, string rootKeySN, double dayShift, int trialDays)
		{
			m_productName = productName;
			m_rootKeyRC = rootKeyRC;
			m_rootKeySN = rootKeySN;
			m_dayShift = dayShift;
			m_trialDays = trialDays;
		}
		#region Methods to Be Used from Outside

		public TrialStatus CheckTrialStatus ()
		{
			RegistryKey rootKeyHive = Registry.LocalMachine;
			string message;

			DateTime refDateTime = DateTime.Now;
			bool snChecked = false;
			string refCode = "";
			RegistryKey rootKeyRC = rootKeyHive.OpenSubKey (m_rootKeyRC, true);
			if (rootKeyRC == null)
			{
				// no reference code key - this is the first run

				// write message
				message = m_trialDays.ToString () + " days trial period started.";
				MessageBox.Show (message, m_productName, MessageBoxButtons.OK, MessageBoxIcon.Information);

				// set the CheckedDate value to today
				rootKeyHive.SetValue ("CheckedDate", DateTime.Now.Date.ToShortDateString ());

				// create the reference code key
				rootKeyRC = rootKeyHive.CreateSubKey (m_rootKeyRC);
				refCode = RefCodeFromDateTime (refDateTime);
				// Stored reversed; every reader calls Reverse before decoding.
				rootKeyRC.SetValue (null, Reverse(refCode));
				rootKeyRC.Close ();
				rootKeyHive.Close ();

				// set the status
				m_trialStatus = TrialStatus.TrialVersion;
				return m_trialStatus;
			}

			// Reference code key has been found
			refCode = (string) rootKeyRC.GetValue (null);
			refCode = Reverse (refCode);
			// A code that is missing or cannot be parsed decodes to DateTime.MinValue, which fails
			// the lower-bound check below.
			refDateTime = DateTimeFromRefCode (refCode);

			// try to open the SN key
			RegistryKey rootKeySN = rootKeyHive.OpenSubKey (m_rootKeySN, true);
			string sn;
			if (rootKeySN != null)
			{
				// turn serial number into its true form
				sn = (string) rootKeySN.GetValue (null);
				sn = Reverse (sn);
				// check whether serial number matches reference code
				// if there is no serial number, snChecked == false
				snChecked = CheckSN (sn, refCode);
				rootKeySN.Close ();
			}
			// Both keys are deleted here. The next run finds no reference key and takes the
			// first-run branch, which is why the message says a restart fixes the error.
			if (refDateTime > DateTime.Now || refDateTime < DateTime.FromOADate (m_dayShift))
			{
				// There is something wrong with the refernce code key
 				message = "Reference code is corrupted.\n\nPress 'OK' to close " + m_productName + 
					".\nAfter you restart it the error will be fixed.";
				MessageBox.Show (message, m_productName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Delete the SN key
				rootKeyHive.DeleteSubKey (m_rootKeySN, false);
				// Delete the reference code key
				rootKeyHive.DeleteSubKey (m_rootKeyRC);
				rootKeyRC.Close ();
				rootKeyHive.Close ();
				m_trialStatus = TrialStatus.Unknown;
				return m_trialStatus;
			}

			rootKeyRC.Close ();
			bool timeOk;
			if (!snChecked)
			{
				// Trial version
				timeOk = false;

				TimeSpan trialPeriod = TimeSpan.FromDays (m_trialDays);
				// For example, with 30 trial days and a reference date 10 days ago, 20 days
				// remain; at 31 days ago the result is negative, so the trial has expired.
				TimeSpan trialRemainTime = trialPeriod - (DateTime.Now - refDateTime);
				
				bool expired = trialRemainTime < TimeSpan.FromDays (0);
				if (expired)
				{
					// Here !expired is false, so a wrong serial also shows the "cannot continue"
					// text.
					timeOk = ShowPurchaseDialog (m_productName, rootKeyHive, refCode, m_rootKeySN, !expired);
					if (timeOk)
						m_trialStatus = TrialStatus.Purchased;
				}
				else
				{
					timeOk = true;
					string checkedDateText = (string) rootKeyHive.GetValue ("CheckedDate");
					DateTime now = DateTime.Now;
					// A missing CheckedDate becomes MinValue, so the dialog is shown. The date is
					// written and parsed in the current culture's short format.
					DateTime chkDateTime = (checkedDateText == "" || checkedDateText == null) ? DateTime.MinValue : DateTime.Parse (checkedDateText);
					if (chkDateTime.Date != now.Date)
					{
						rootKeyHive.SetValue ("CheckedDate", DateTime.Now.Date.ToShortDateString ());
						message = "Trial period will last " + trialRemainTime.Days.ToString () + " days more.";
						FormTrialMore more = new FormTrialMore (message, m_productName);
						DialogResult dr = more.ShowDialog ();
						if (dr == DialogResult.Yes)
						{
							bool purchased = ShowPurchaseDialog (m_productName, rootKeyHive, refCode, m_rootKeySN, !expired);
							if (purchased)
								m_trialStatus = TrialStatus.Purchased;
						}
					}
				}
				rootKeyHive.Close ();
				// In this branch snChecked is false, so unless a dialog set Purchased, the result
				// is TrialVersion while time remains and TrialExpired after.
				if (m_trialStatus != TrialStatus.Purchased)
					m_trialStatus = snChecked ? TrialStatus.Purchased : (timeOk ? TrialStatus.TrialVersion : TrialStatus.TrialExpired);
				return m_trialStatus;
			}

			// the serial number has been found
			rootKeyHive.Close ();
			m_trialStatus = TrialStatus.Purchased;
			return m_trialStatus;
		}
		#endregion  
		#region Local Methods

		/// <summary>
		/// Only OK with a serial that matches the reference code returns true, and the serial is
		/// then stored reversed under rootKeySN. onButton only changes the wrong-serial message.
		/// </summary>
		public static bool ShowPurchaseDialog (string productName, RegistryKey rKey, string refCode, string rootKeySN, bool onButton)
		{
			FormExpired form = new FormExpired (refCode, productName, onButton);
			DialogResult dr = form.ShowDialog ();
			if (dr == DialogResult.Cancel)
				return false;
			if (dr == DialogResult.OK)
			{
				bool snOk = CheckSN (form.SN, refCode);
				if (snOk)
				{
					RegistryKey snKey = rKey.CreateSubKey (rootKeySN);
					snKey.SetValue (null, Reverse (form.SN));
					snKey.Close ();
					return true;
				}
				string msg = "Wrong serial number.";
				if (!onButton)
					msg += "\n\n" + productName + " cannot continue.";
				MessageBox.Show (msg, productName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			return false;
		}

		public static bool ShowDeactivateDialog (string productName, RegistryKey rKey, string refCode, string rootKeyRC, string rootKeySN, string deactivateCode)
		{
			FormDeactivate form = new FormDeactivate (productName, rKey, refCode, rootKeyRC, rootKeySN, deactivateCode);
			form.ShowDialog ();
			// Success is judged solely by the form leaving DN non-null.
			return form.DN != null;
		}

		/// <summary>
		/// Undoes RefCodeFromDateTime. For example, "23431" has length 5 and s3 2, so it splits as
		/// "234" + "31" and rejoins as "31234". The leading 3 is the point position, so the rest
		/// becomes "123.4" before m_dayShift is added.
		/// </summary>
		DateTime DateTimeFromRefCode (string refCode)
		{
			if (refCode == null || refCode == "")
				return DateTime.MinValue;
			try
			{
				int len = refCode.Length;
				int s3 = len / 2;
				string s1 = refCode.Substring (0, len - s3);
				string s2 = refCode.Substring (len - s3);
				refCode = s2 + s1;

				// The point position is one digit, read from the first character.
				int pointPos = int.Parse (refCode.Substring (0, 1));
				refCode = refCode.Remove (0, 1);
				refCode = refCode.Insert (pointPos, ".");
				double serial = double.Parse (refCode);
				serial += m_dayShift;

				DateTime dt = DateTime.FromOADate (serial);
				return dt;
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}
		
		string RefCodeFromDateTime (DateTime dateTime)
		{
			// For example, 123.4 loses its point and is prefixed with position 3, giving "31234",
			// whose halves "31" and "234" are swapped to "23431".
			double serial = dateTime.ToOADate ();
			serial -= m_dayShift;

			string refCode = serial.ToString ();

			int pointPos = refCode.IndexOf (".");
			refCode = refCode.Replace (".", "");
			refCode = pointPos.ToString () + refCode;

			int len = refCode.Length;
			int s3 = len / 2;
			string s1 = refCode.Substring (0, s3);
			string s2 = refCode.Substring (s3);
			refCode = s2 + s1;
			return refCode;
		}
		
		static bool CheckSN (string sn, string refCode)
		{
			if (sn == null)
				return false;
			return sn == SnFromRefCode (refCode);
		}

		static string SnFromRefCode (string refCode)
		{
			if (refCode == null)
				return "";
			string ret = "";
			// Moves the first character to the end. Each full group of three digits is then mapped
			// and joined with "-", and 1 or 2 leftover digits are dropped. For example, "345312"
			// becomes "453123", which gives two groups.
			refCode = refCode.Substring (1) + refCode.Substring (0, 1); 
			while (refCode.Length >= 3)
			{
				string s = refCode.Substring (0, 3);
				refCode = refCode.Substring (3);
				string k3 = GetResponseNumber (s);
				if (ret != "")
					ret += "-";
				ret += k3;
			}
			return ret;
		}

		static string DnFromRefCode (string refCode)
		{
			if (refCode == null)
				return "";
			string ret = "";
			// Rotates two characters instead of one, so the groups, and therefore the code, differ
			// from the serial number.
			refCode = refCode.Substring (2) + refCode.Substring (0, 2); 
			while (refCode.Length >= 3)
			{
				string s = refCode.Substring (0, 3);
				refCode = refCode.Substring (3);
				string k3 = GetResponseNumber (s);
				if (ret != "")
					ret += "-";
				ret += k3;
			}
			return ret;
		}

		/// <summary>
		/// For example, j = 123 gives 136, reversed to 631, and 631*3 − 246 = 1647, which becomes
		/// 647. j = 7 gives 20, reversed to 2, and 6 − 14 = −8, which becomes "008". Non-digit
		/// input makes int.Parse throw.
		/// </summary>
		private static string GetResponseNumber (string group3)
		{
			int j = int.Parse (group3);
			int k = int.Parse (Reverse ((j + 13).ToString ())) * 3 - j * 2;
			k = Math.Abs (k);
			k %= 1000;
			string k3 = k.ToString ();
			if (k3.Length <= 1)
				k3 = "00" + k3;
			else if (k3.Length <= 2)
				k3 = "0" + k3;
			return k3;
		}
		
		/// <summary>
		/// Null or empty input is returned as is; otherwise each character is prepended, so "abc"
		/// becomes "cba".
		/// </summary>
		public static string Reverse (string src)
		{
			if (src == null || src == "")
				return src;
			string retStr = "";
			foreach (char c in src)
				retStr = c.ToString () + retStr;
			return retStr;
		}
		#endregion
	
		public bool Purchase ()
		{
			// Needs an existing reference-code key; without one it returns false without showing a
			// dialog.
			if (m_trialStatus == TrialStatus.Purchased)
				return true;

			RegistryKey rootKeyHive = Registry.LocalMachine;
			RegistryKey rootKeyRC = rootKeyHive.OpenSubKey (m_rootKeyRC, true);
			if (rootKeyRC == null)
			{
				// no reference code key
				rootKeyHive.Close ();
				return false;
			}
			// Reference code key has been found
			string refCode = (string) rootKeyRC.GetValue (null);
			refCode = TrialManager.Reverse (refCode);
			rootKeyRC.Close ();

			bool ok = ShowPurchaseDialog (m_productName, rootKeyHive, refCode, m_rootKeySN, true);
			if (ok)
				m_trialStatus = TrialStatus.Purchased;

			rootKeyHive.Close ();
			return ok;
		}
		public bool Deactivate ()
		{
			// A status other than Purchased means there is nothing to deactivate, which counts as
			// success.
			if (m_trialStatus != TrialStatus.Purchased)
				return true;

			RegistryKey rootKeyHive = Registry.LocalMachine;
			RegistryKey rootKeyRC = rootKeyHive.OpenSubKey (m_rootKeyRC);
			if (rootKeyRC == null)
			{
				// no reference code key 
				rootKeyHive.Close ();
				return false;
			}
			// Reference code key has been found
			string refCode = (string) rootKeyRC.GetValue (null);
			refCode = TrialManager.Reverse (refCode);
			rootKeyRC.Close ();
			// calculate deactivate code from reference code
			string deactivateCode = DnFromRefCode (refCode);

			bool ok = ShowDeactivateDialog (m_productName, rootKeyHive, refCode, m_rootKeyRC, m_rootKeySN, deactivateCode);
			// Success puts the status back to TrialVersion without running CheckTrialStatus again.
			if (ok)
				m_trialStatus = TrialStatus.TrialVersion;

			return ok;
		}
	}
}
