/*
 * Builds a fixed-size set of electrodes named according to the requested box type, or wraps an
 * electrode array the caller already holds.
 */
namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for ElectrodeArray.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ElectrodeArray
	{
		/// <summary>
		/// Names are handed out by position, so electrode i gets entry i. The table has 41 entries.
		/// </summary>
		static private string[] s_elNames_10_20 = new string[]{							   
																  "Fp1","Fp2","F3","F4","C3","C4","A1","A2",
																  "P3","P4","O1","O2","F7","F8","T3","T4",
																  "T5","T6","Fz","Cz","Pz","Oz","PG1","PG2",
																  "25","26","27","28","29","30","31","32",
																  "Ph","DC1","DC2","DC3","DC4","DC5","DC6","DC7","DC8"
															  };		
		private Electrode[] m_Electrodes;
		public Electrode[] Electrodes
		{
			get{return m_Electrodes;}
		}

		public ElectrodeArray(int n, ElectrodeBoxType elBoxType)
		{
			// A box type the switch does not handle leaves every slot null.
			m_Electrodes = new Electrode[n];
			switch(elBoxType)
			{
				case ElectrodeBoxType.TenTwenty:
				{
					for(int i=0;i<n;i++)
					{
						// Past the end of the table the index itself becomes the name. For
						// example, n = 45 names electrodes 41 to 44 "41" to "44".
						if(i<s_elNames_10_20.Length)
							m_Electrodes[i] = new Electrode(s_elNames_10_20[i]);
						else
							m_Electrodes[i] = new Electrode(i.ToString());
					}
					break;
				}
				// Both numeric box types share one naming scheme, A0, A1 and so on up to A(n-1).
				case ElectrodeBoxType.NumericHuman:
				case ElectrodeBoxType.NumericRat:
				{
					for(int i=0;i<n;i++)
						m_Electrodes[i] = new Electrode("A"+i.ToString());
					break;
				}

			}
		}

		public ElectrodeArray(Electrode[] electrodes)
		{
			// Keeps the caller's array reference, so later changes to its electrodes show through
			// here.
			m_Electrodes = electrodes;
		}
	}
}
