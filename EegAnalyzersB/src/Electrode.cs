/*
 * Holds one named electrode with a settable value and an enabled flag. Equality and sort order
 * both depend only on the name.
 */
using System;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for Electrode.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class Electrode: IComparable
	{
		private string m_Name = "";
		public string Name
		{
			get{return m_Name;}
		}
		
		private double m_Value;
		public double Value
		{
			get{return m_Value;}
			set{m_Value = value;}
		}

		private bool m_Enabled;
		public bool Enabled
		{
			get{return m_Enabled;}
			set{m_Enabled = value;}
		}
		
		public Electrode(string name)
		{			
			m_Name = name;
		}

		public Electrode(string name, double val,bool enabled)
		{
			m_Name = name;
			m_Value = val;			
			m_Enabled = enabled;
		}

		public override bool Equals(object obj)
		{
			Electrode el = obj as Electrode;			
			// The name comparison is culture-sensitive and case-sensitive, and it alone decides
			// equality. Value and enabled state are ignored.
			return(string.Compare(this.Name,el.Name)==0);
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public int CompareTo(object obj)
		{
			Electrode el = obj as Electrode;
			// Sorting electrodes orders them by name, using the same comparison that Equals uses.
			return string.Compare(this.Name,el.Name);
		}

		
	}
}
