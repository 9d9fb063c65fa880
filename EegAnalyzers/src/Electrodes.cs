/*
 * Holds EEG electrode data: a name-and-position pair, a named electrode with a value and an
 * enabled flag, and an array preset with a fixed list of electrode names. Electrodes compare and
 * order by name only, so sorting an array of them gives name order and equality ignores value and
 * enabled state.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	[ComVisible(false)]
	public struct ElectPos
	{
		public	string		m_ButName;
		public double[]	m_Pos;
		public ElectPos(string name, double[] pos) { m_ButName = name;m_Pos = pos; }
	};

	[ComVisible(false)]
	public class Electrode : IComparable
	{
		private string m_Name="";
		private double m_Value;
		private bool m_Enabled;
		public Electrode(string name) { m_Name=name;}
		public Electrode(string name, double val, bool enabled) { m_Name=name; m_Value=val; m_Enabled=enabled; }
		public string Name {get{return m_Name;}}
		public double Value { get { return m_Value; } set { m_Value = value; } }
		public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Equality is name-only and expects another Electrode as the argument.
		/// </summary>
		public override bool Equals(object obj)
		{
			Electrode e=obj as Electrode;
			return String.Compare(Name,e.Name)==0;
		}
		/// <summary>
		/// String.Compare with no options is culture-sensitive and case-sensitive, so this sets the
		/// sort order used by Array.Sort.
		/// </summary>
		public int CompareTo( object obj) // IComparable
		{
			Electrode e=obj as Electrode;
			return String.Compare(Name,e.Name);
		}
	}

	[ComVisible(false)]
	public class ElectrodeArray
	{
		private Electrode[] m_Electrodes;
		public Electrode[] Electrodes => m_Electrodes;

		/// <summary>
		/// Fills the first 41 slots by fixed index, so n must be at least 41 or an
		/// IndexOutOfRangeException is thrown; any slots past index 40 stay null. Each electrode
		/// starts disabled with value 0.
		/// </summary>
		public ElectrodeArray(int n)
		{
			m_Electrodes=new Electrode[n];
			m_Electrodes[0]=new Electrode("Fp1");
			m_Electrodes[1]=new Electrode("Fp2");
			m_Electrodes[2]=new Electrode("F3");
			m_Electrodes[3]=new Electrode("F4");
			m_Electrodes[4]=new Electrode("C3");
			m_Electrodes[5]=new Electrode("C4");
			m_Electrodes[6]=new Electrode("A1");
			m_Electrodes[7]=new Electrode("A2");
			m_Electrodes[8]=new Electrode("P3");
			m_Electrodes[9]=new Electrode("P4");
			m_Electrodes[10]=new Electrode("O1");
			m_Electrodes[11]=new Electrode("O2");
			m_Electrodes[12]=new Electrode("F7");
			m_Electrodes[13]=new Electrode("F8");
			m_Electrodes[14]=new Electrode("T3");
			m_Electrodes[15]=new Electrode("T4");
			m_Electrodes[16]=new Electrode("T5");
			m_Electrodes[17]=new Electrode("T6");
			m_Electrodes[18]=new Electrode("Fz");
			m_Electrodes[19]=new Electrode("Cz");
			m_Electrodes[20]=new Electrode("Pz");
			m_Electrodes[21]=new Electrode("Oz");
			m_Electrodes[22]=new Electrode("PG1");
			m_Electrodes[23]=new Electrode("PG2");
			m_Electrodes[24]=new Electrode("25");
			m_Electrodes[25]=new Electrode("26");
			m_Electrodes[26]=new Electrode("27");
			m_Electrodes[27]=new Electrode("28");
			m_Electrodes[28]=new Electrode("29");
			m_Electrodes[29]=new Electrode("30");
			m_Electrodes[30]=new Electrode("31");
			m_Electrodes[31]=new Electrode("32");
			m_Electrodes[32]=new Electrode("Ph");
			m_Electrodes[33]=new Electrode("DC1");
			m_Electrodes[34]=new Electrode("DC2");
			m_Electrodes[35]=new Electrode("DC3");
			m_Electrodes[36]=new Electrode("DC4");
			m_Electrodes[37]=new Electrode("DC5");
			m_Electrodes[38]=new Electrode("DC6");
			m_Electrodes[39]=new Electrode("DC7");
			m_Electrodes[40]=new Electrode("DC8");
		}
		/// <summary>
		/// Uses the given array as is, with no preset names.
		/// </summary>
		public ElectrodeArray(Electrode[] electrodes) { m_Electrodes=electrodes;}
	}
}
