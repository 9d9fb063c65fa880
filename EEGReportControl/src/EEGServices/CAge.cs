/*
 * Holds an age as whole years, months and days, computes it from a birth date against an exam date
 * or the current time, and converts it to and from several text forms. DBString writes the "N.M
 * unit" form that StringToAge, reached through the string constructor and FromString, parses back
 * into the three fields.
 */
using System;

namespace EEGServices
{
	public class CAge
	{
		public CAge()
		{
			m_Years = 0;
			m_Months = 0;
			m_Days = 0;
		}
		/// <summary>
		/// An empty or null string leaves all three parts at their default of zero.
		/// </summary>
		public CAge(String strAge)
		{
			StringToAge(strAge);
		}

		public int Years
		{
			get { return m_Years; }
		}
		public int Months
		{
			get { return m_Months; }
		}
		public int Days
		{
			get { return m_Days; }
		}

		public bool IsZero()
		{
			if(m_Years == 0 && m_Months == 0 && m_Days == 0)
				return true;
			return false;
		}
		public void CalcAge(DateTime dtDOB)
		{
			CalcAge(dtDOB,DateTime.Now);
		}
		/// <summary>
		/// Splits the day count using average lengths of 365.25 days per year and 30.4375 per
		/// month, so results can differ slightly from calendar arithmetic. For 800 days: 800/365.25
		/// gives 2 years, and 800-730 leaves 70. Then 70/30.4375 gives 2 months, and 70-60 leaves
		/// 10 days. A birth date on or after the exam date yields zero.
		/// </summary>
		public void CalcAge(DateTime dtDOB, DateTime dtEEG)
		{
			if(dtDOB >= dtEEG)
			{
				m_Years = 0;
				m_Months = 0;
				m_Days = 0;
				return;
			}
			TimeSpan diffSpan = dtEEG.Subtract(dtDOB);
			Int32 nAbsDays = diffSpan.Days;
			m_Years = (Int32)((double)nAbsDays / 365.25);
			nAbsDays -= (Int32)((double)m_Years * 365.25);
			m_Months = (Int32)((double)nAbsDays / 30.4375);
			nAbsDays -= (Int32)((double)m_Months * 30.4375);
			m_Days = nAbsDays;
		}
		public void LoadAge(String strAge, EEGReportControl.TAgeTo ageTo,
			EEGControls.EegReportControl eegReportControl)
		{
			// With no stored age the value is computed from the document's birth date, up to the
			// document date when ageTo is EEG and up to now otherwise.
			if(strAge == null || strAge == "")
			{
				if(ageTo == EEGReportControl.TAgeTo.EEG)
					CalcAge(eegReportControl.DocID.DOB,eegReportControl.DocID.Date);
				else
					CalcAge(eegReportControl.DocID.DOB);
				return;
			}
			FromString(strAge);
		}
		public double ToYears()
		{
			return (double)m_Years + (double)m_Months/12.0 + (double)m_Days/365.25;
		}
		public Int32 ToDays()
		{
			return (Int32)((double)m_Years*365.25 + (double)m_Months*30.4375 + (double)m_Days);
		}
		public void FromString(String strAge)
		{
			StringToAge(strAge);
		}
		/// <summary>
		/// Gives years and months as "5'3" when years are positive, otherwise months and days as
		/// "0'4"12".
		/// </summary>
		override public String ToString()
		{
			String strRes;
			if(m_Years > 0)
				strRes = m_Years.ToString("#")+"'"+
						 m_Months.ToString("0");
			else
				strRes = "0'"+
						 m_Months.ToString("0")+"\""+
						 m_Days.ToString("0");
			return strRes;
		}
		/// <summary>
		/// Below three months the age is shown in days via ToDays; for example 2 months 10 days
		/// gives 70.875, truncated to 70 days.
		/// </summary>
		public String ToSmartString()
		{
			String strRes = "";
			if(m_Years >= 10)
				strRes = m_Years.ToString()+" years";
			else if(m_Years >= 1)
				strRes = m_Years.ToString() + " yr" + m_Months.ToString() + " mo";
			else if (m_Months >= 3)
				strRes = m_Months.ToString()+" months";
			else
				strRes = ToDays().ToString()+" days";
			return strRes;
		}
		public String DBString()
		{
			String strRes;
			if(m_Years > 0)
				strRes = m_Years.ToString("#")+"."+
						 m_Months.ToString("0")+" years";
			else if(m_Months > 0)
				strRes = m_Months.ToString("#")+"."+
						 m_Days.ToString("0")+" months";
			else
				strRes = m_Days.ToString("0")+" days";
			return strRes;
		}

		/// <summary>
		/// Reads "top.bottom unit" or "top unit", where unit is years, months or days; a bare
		/// number such as "7" is taken as years. Any number that fails to convert becomes 0 instead
		/// of throwing. Examples: "5.3 years" gives 5 years 3 months, and "12 days" gives 12 days.
		/// </summary>
		private void StringToAge(String strAge)
		{
			if(strAge == null || strAge == "")
				return;
			Int32 nDotPos = -1;
			Int32 nTop = 0;
			Int32 nBottom = 0;
			bool bAddDayMonthYears = false;
			nDotPos = strAge.IndexOf(".");
			if(nDotPos != -1)
			{
				try
				{
					nTop = Convert.ToInt32(strAge.Substring(0,nDotPos)); 
				}
				catch
				{
					nTop = 0;
				}
				strAge = strAge.Substring(nDotPos+1);
				nDotPos = strAge.IndexOf(" ");
				if(nDotPos != -1)
				{
					try
					{
						nBottom = Convert.ToInt32(strAge.Substring(0,nDotPos)); 
					}
					catch
					{
						nBottom = 0;
					}
					strAge = strAge.Substring(nDotPos+1);
				}
				else if(strAge != "")
				{
					try
					{
						nBottom = Convert.ToInt32(strAge); 
					}
					catch
					{
						nBottom = 0;
					}
					strAge = "";
				}
				else
					nBottom = 0;
			}
			else
			{
				nDotPos = strAge.IndexOf(" ");
				if(nDotPos != -1)
				{
					try
					{
						nTop = Convert.ToInt32(strAge.Substring(0,nDotPos)); 
					}
					catch
					{
						nTop = 0;
					}
					strAge = strAge.Substring(nDotPos+1);
				}
				else if(strAge != "")
				{
					try
					{
						nTop = Convert.ToInt32(strAge); 
					}
					catch
					{
						nTop = 0;
					}
					strAge = "";
				}
				else
					nTop = 0;
				nBottom = 0;
				bAddDayMonthYears = true;
			}
			switch(strAge.Trim())
			{
				case "years":
					m_Years = nTop;
					m_Months = nBottom;
					m_Days = 0;
					break;
				case "months":
					m_Years = 0;
					m_Months = nTop;
					m_Days = nBottom;
					break;
				case "days":
					m_Years = 0;
					m_Months = 0;
					m_Days = nTop;
					break;
				default:
					// For an unknown or missing unit, a value without a dot counts only the top
					// number, as years; with a dot the pair is read as years and months.
					if(bAddDayMonthYears)
					{
						m_Years = nTop;
						m_Months = 0;
						m_Days = 0;
					}
					else
					{
						m_Years = nTop;
						m_Months = nBottom;
						m_Days = 0;
					}
					break;
			}
		}

		// Fields
		private Int32 m_Years;
		private Int32 m_Months;
		private Int32 m_Days;

	}
}
