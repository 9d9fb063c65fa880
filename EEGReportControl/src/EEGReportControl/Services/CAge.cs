/*
 * Holds an age as whole years, months and days, built from a pair of dates, a TimeSpan or text.
 * Conversions use 365.25-day years and 30.4375-day months in both directions, truncating each
 * part, so ConstructFromTimeSpan and ToTimeSpan round-trip a non-negative day count. StringToAge
 * accepts both the tick-mark form written by ToString and the unit form written by DBString.
 * LoadAge chooses between parsing a stored age and computing one from the report's birth and EEG
 * dates.
 */
using System;
using EEGReportControl.Controls;
using System.Windows.Forms;

namespace EEGReportControl.Services
{
	//*******************************************************************
	public class CAge
	{
		private int m_Years;
		private int m_Months;
		private int m_Days;



		public CAge() { m_Years = 0; m_Months = 0; m_Days = 0; }
		/// <summary>
		/// A null or empty string leaves all three fields at their default of zero.
		/// </summary>
		public CAge(string strAge) { StringToAge(strAge); }
		public CAge(TimeSpan ts) { ConstructFromTimeSpan(ts); }
		public int Years { get { return m_Years; } }
		public int Months { get { return m_Months; } }
		public int Days { get { return m_Days; } }


		public bool IsZero()
		{
			if (m_Years == 0 && m_Months == 0 && m_Days == 0)
				return true;
			else
				return false;
		}

		public void CalcAge(DateTime dtDOB) { CalcAge(dtDOB, DateTime.Now); }
		public void CalcAge(DateTime dtDOB, DateTime dtEEG)
		{
			// MinValue marks an unset date; an unset date, or a DOB on or after the EEG date,
			// gives a zero age instead of a negative one.
			if (dtDOB == DateTime.MinValue || dtEEG == DateTime.MinValue || dtDOB >= dtEEG)
			{
				m_Years = 0; m_Months = 0; m_Days = 0;
				return;
			}


			TimeSpan ts = dtEEG.Subtract(dtDOB);
			ConstructFromTimeSpan(ts);
		}

		public void LoadAge(string strAge, TAgeTo ageTo, EegReport eegReport)
		{
			// With no stored age, the age is computed from the report's DOB up to either the EEG
			// date or now. The first else pairs with the inner if, and the second with the outer
			// one.
			if (strAge == null || strAge == "") // There is no age listed
				if (ageTo == TAgeTo.EEG) CalcAge(eegReport.EditorID.Params.DOB, eegReport.EditorID.Params.EEGDateTime); // Calculate EEG age
				else CalcAge(eegReport.EditorID.Params.DOB); // Calculate to today's age
			else // Load the age from the string
			{
				FromString(strAge);

				// A stored age is taken as of the EEG date, so for TAgeTo.Now the time elapsed
				// since the EEG is added.
				if (ageTo == TAgeTo.Now) // Calculate to today's age
				{
					// Add the time from the EEG to now
					if (eegReport.EditorID.Params.EEGDateTime != DateTime.MinValue)
					{
						TimeSpan tsAge = ToTimeSpan();
						// A zero stored age is left at zero rather than turned into the time
						// elapsed since the EEG.
						if (tsAge.TotalDays != 0)
						{
							tsAge = tsAge + (DateTime.Now - eegReport.EditorID.Params.EEGDateTime);
							ConstructFromTimeSpan(tsAge);
						}
					}
				}
			}

		}

		public double ToYears() { return m_Years + (m_Months / 12.0) + (m_Days / 365.25); }
		/// <summary>
		/// Example: 2 years 2 months 10 days gives (int)(730.5 + 60.875 + 10) = 801.
		/// </summary>
		public int ToDays() { return (int)(m_Years * 365.25 + m_Months * 30.4375 + m_Days); }

		public void FromString(string strAge) { StringToAge(strAge); }
		public override string ToString()
		{
			string str;
			// The years form drops days, so 5 years 3 months 12 days gives 5'3. Under a year, 2
			// months 10 days gives 0'2"10. StringToAge parses both forms back.
			if (m_Years > 0) str = m_Years.ToString("#") + "'" + m_Months.ToString("0");
			else str = "0'" + m_Months.ToString("0") + "\"" + m_Days.ToString("0");

			return str;
		}
		public string ToSmartString()
		{
			string strAge = "";
			// Precision drops as age grows: 12 years gives "12 years", 3 years 4 months gives "3
			// yr4 mo", and 5 months gives "5 months". With days present below three months, the
			// ToDays total is shown, so 1 month 5 days gives "35 days".
			if (m_Years >= 10) strAge = m_Years.ToString() + " years";
			else if (m_Years >= 1) strAge = m_Years.ToString() + " yr" + m_Months.ToString() + " mo";
			else if (m_Months >= 3) strAge = m_Months.ToString() + " months";
			else if (m_Days > 0) strAge = ToDays().ToString() + " days";
			else strAge = "";
			return strAge;
		}
		public TimeSpan ToTimeSpan()
		{
			// Each part is truncated separately, matching ConstructFromTimeSpan: 2 years 2 months
			// 10 days gives 730 + 60 + 10 = 800 days.
			int days = (int)(m_Years * 365.25) + (int)(m_Months * 30.4375) + m_Days;
			// A day count beyond TimeSpan's range becomes a zero span.
			if (days > TimeSpan.MaxValue.Days) days = 0;
			return new TimeSpan(days, 0, 0, 0);
		}
		public string DBString()
		{
			string str;
			// Produces forms such as "5.3 years", "4.12 months" and "20 days", which the unit
			// parser in StringToAge reads back.
			if (m_Years > 0) str = m_Years.ToString("#") + "." + m_Months.ToString("0") + " years";
			else if (m_Months > 0) str = m_Months.ToString("#") + "." + m_Days.ToString("0") + " months";
			else str = m_Days.ToString("0") + " days";

			return str;
		}
		public void CopyTo(CAge age)
		{
			age.m_Days = m_Days;
			age.m_Months = m_Months;
			age.m_Years = m_Years;
		}



		// Unsafe function! This functions clears the attributes before processing!
		private void StringToAge(string strAge)
		{
			if (strAge == null || strAge == "") return;
			m_Years = 0;
			m_Months = 0;
			m_Days = 0;

			char[] cx = { '\'', '"', ' ' };
			string strOriginalAge = strAge;
			int pos;
			try
			{
				// Look for the single quote
				pos = strAge.IndexOf("'");
				// Tick form first: 5'3 sets 5 years 3 months, and 0'2"10 sets 0 years, 2 months,
				// 10 days.
				if (pos != -1)
				{
					m_Years = Int32.Parse(strAge.Substring(0, pos));
					strAge = strAge.Substring(pos).Trim(cx);
					pos = strAge.IndexOf('\"');
					if (pos != -1)
					{
						m_Months = Int32.Parse(strAge.Substring(0, pos));
						strAge = strAge.Substring(pos).Trim(cx);
						m_Days = Int32.Parse(strAge);
					}
					else if (strAge != "")
					{
						int nParsedMonths;
						if (Int32.TryParse(strAge, out nParsedMonths)) m_Months = nParsedMonths;
					}
					return;
				}
				else
				{
					// Without a year mark, 2"10 gives 2 months 10 days.
					pos = strAge.IndexOf("\"");
					if (pos != -1)
					{
						if (pos != -1)
						{
							m_Months = Int32.Parse(strAge.Substring(0, pos));
							strAge = strAge.Substring(pos).Trim(cx);
							m_Days = Int32.Parse(strAge);
						}
						return;
					}
					else
					{
						// A bare number is taken as years; anything else, such as 5.3 years,
						// throws from Parse and falls through to the unit parser below.
						m_Years = Int32.Parse(strAge.Trim(cx));
						return;
					}
				}
			}
			catch { strAge = strOriginalAge; }


			// strAge was shortened inside the try, so the catch restores the original first. The
			// switch below assigns all three fields, replacing any partial values set before the
			// throw.
			int nYears = 0;
			int nMonths = 0;
			bool bOnlyOneNumber = false;

			// A period splits two numbers, so 4.12 months gives nYears 4, nMonths 12 and the unit
			// months. Without a period the first word is the only number, so 20 days gives nYears
			// 20.
			pos = strAge.IndexOf(".");
			if (pos != -1)
			{
				try
				{ nYears = Convert.ToInt32(strAge.Substring(0, pos)); }
				catch { nYears = 0; }
				strAge = strAge.Substring(pos + 1);
				pos = strAge.IndexOf(" ");
				if (pos != -1)
				{
					try
					{ nMonths = Convert.ToInt32(strAge.Substring(0, pos)); }
					catch { nMonths = 0; }
					strAge = strAge.Substring(pos + 1);
				}
				else
					if (strAge != "")
					{
						try
						{ nMonths = Convert.ToInt32(strAge); }
						catch { nMonths = 0; }
						strAge = "";
					}
					else nMonths = 0;
			}
			else
			{
				pos = strAge.IndexOf(" ");
				if (pos != -1)
				{
					try
					{ nYears = Convert.ToInt32(strAge.Substring(0, pos)); }
					catch { nYears = 0; }
					strAge = strAge.Substring(pos + 1);
				}
				else
					if (strAge != "")
					{
						try
						{ nYears = Convert.ToInt32(strAge); }
						catch { nYears = 0; }
						strAge = "";
					}
					else nYears = 0;
				nMonths = 0;
				bOnlyOneNumber = true;
			}

			// The two numbers are placed by unit: months shifts them to months and days, and days
			// uses only the first. A missing or unknown unit treats them as years and months.
			switch (strAge.Trim())
			{
				case "years":
					m_Years = nYears;
					m_Months = nMonths;
					m_Days = 0;
					break;
				case "months":
					m_Years = 0;
					m_Months = nYears;
					m_Days = nMonths;
					break;
				case "days":
					m_Years = 0;
					m_Months = 0;
					m_Days = nYears;
					break;
				default:
					if (bOnlyOneNumber)
					{
						m_Years = nYears;
						m_Months = 0;
						m_Days = 0;
					}
					else
					{
						m_Years = nYears;
						m_Months = nMonths;
						m_Days = 0;
					}
					break;
			}
		}

		private void ConstructFromTimeSpan(TimeSpan ts)
		{
			// Example: 800 days gives 2 years (800 / 365.25 = 2.19), leaving 800 - 730 = 70; then
			// 2 months (70 / 30.4375 = 2.3), leaving 70 - 60 = 10 days.
			int nDays = ts.Days;
			m_Years = (int)(nDays / 365.25);
			nDays -= (int)(m_Years * 365.25);
			m_Months = (int)(nDays / 30.4375);
			nDays -= (int)(m_Months * 30.4375);
			m_Days = nDays;
		}
	}

}
