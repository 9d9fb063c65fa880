/*
 * Steps through every way to choose m_NumbChoose of the indices 0 to m_NumbTotal-1, one
 * combination per GetNext call, in ascending lexicographic order. m_Items holds the current
 * combination as boxed shorts and starts as the sentinel {-1}.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace EegAnalyzersB
{
	[ComVisible(false)]
	public class CombinationSet
	{
		short m_NumbChoose = 1;
		short m_NumbTotal = 1;
		ArrayList m_Items = new ArrayList();
		public ArrayList Items { get { return m_Items; } }
		
		public CombinationSet(short numbChoose, short numbTotal)
		{
			m_NumbChoose = numbChoose;
			m_NumbTotal = numbTotal;
			Initialize();
		}
    
		void Initialize()
		{
			short iInit = -1;
      
			m_Items.Clear();
			m_Items.Add(iInit);
		}
    
		/// <summary>
		/// Pops trailing items already at their highest value for their position (n-k-1+count) and
		/// returns the value to raise next. It returns -1 without popping once a full set starts at
		/// n-k, which is the last combination.
		/// </summary>
		short ResetCombinationSet()
		{
			int iCnt = m_Items.Count;
			short iLast = (short)m_Items[iCnt-1];

			if (iCnt == m_NumbChoose && (short)m_Items[0] == m_NumbTotal-m_NumbChoose)
				return -1;

			m_Items.RemoveAt(iCnt-1);
		    
			if (iLast == m_NumbTotal - m_NumbChoose - 1 + iCnt && iCnt > 1)
				return ResetCombinationSet();
		    
			return iLast;
		}
    
		ArrayList GetCombinationSet(short val)
		{
			m_Items.Add(val);
      
			if (m_Items.Count < m_NumbChoose)
				return GetCombinationSet(++val);
      
			return m_Items;
		}
    
		/// <summary>
		/// Choosing 2 of 4 yields {0,1}, {0,2}, {0,3}, {1,2}, {1,3}, {2,3}, then null, and the next
		/// call starts again at {0,1}.
		/// </summary>
		public short[] GetNext()
		{
			short val = ResetCombinationSet();
      
			if (val == -1 && m_Items.Count == m_NumbChoose)
			{
				Initialize();
				return null;
			}
      
			ArrayList ret = GetCombinationSet(++val);
		
			return (short[])ret.ToArray(typeof(short));
		}
    
		public long TotalNumber
		{
			get
			{
				long res1 = 1;
				long res2 = 1;
		      
				// Computes n!/(k!(n-k)!) as n*(n-1)*...*(n-k+1) divided by k!, so 4 choose 2 gives
				// 12/2 = 6.
				for (int i = m_NumbTotal; i > m_NumbTotal-m_NumbChoose; i--)
					res1 *= i;
		      
				for (int i = 1; i <= m_NumbChoose; i++)
					res2 *= i;
		      
				return (int)(res1 / res2);
			}
		}
	}
}
