/*
 * Enumerates k-of-n index combinations in ascending lexicographic order, one per GetNext call,
 * with m_Items holding the current combination between calls. The first call fills 0..k-1. Each
 * later call pops trailing indexes that reached their maximum, bumps the last remaining one and
 * refills upward. After the final combination, GetNext returns null and clears the state, so the
 * next call starts over.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
   [ComVisible(false)]
   public class CombinationSet
   {
        public ArrayList Items
        {
            get
            {
                return m_Items;
            }
        }
        private System.Int16 m_NumbChoose = 1;
        private System.Int16 m_NumbTotal = 1;
        private System.Collections.ArrayList m_Items = new System.Collections.ArrayList();
    
        public CombinationSet(System.Int16 numbChoose, System.Int16 numbTotal)
        {
            m_NumbChoose = numbChoose;
            m_NumbTotal = numbTotal;
            Initialize();
        }
    
        /// <summary>
        /// Empties the set so the first GetNext builds the first k indexes from 0, giving
        /// {0,1}.
        /// </summary>
        private void Initialize()
        {
            m_Items.Clear();        
        }   
        
        /// <summary>
        /// Pops the last index and returns it so the caller can increment it. While the popped
        /// value sat at its ceiling for its position (n-k-1+position), it recurses to pop another.
        /// It returns -1 when a full set already starts at n-k. Example with n=4, k=2 from {0,3}: 3
        /// is at its ceiling, so 0 is popped and returned, and the refill gives {1,2}.
        /// </summary>
        private System.Int16 ResetCombinationSet()
        {   
            int idx = m_Items.Count;   
            System.Int16 val = (System.Int16)m_Items[idx - 1];
            // Are we done?
            if(idx == m_NumbChoose &&
               (System.Int16)m_Items[0] == m_NumbTotal - m_NumbChoose)
            {
                return -1;
            }      
            m_Items.RemoveAt(idx - 1);
            if( val == m_NumbTotal - m_NumbChoose - 1 + idx && idx > 1)
            {
                return ResetCombinationSet();
            }
            else
            {
                return val;
            }      
        }     
    
        /// <summary>
        /// Appends val, val+1, and so on until k items are held, then returns the live list rather
        /// than a copy.
        /// </summary>
        public System.Collections.ArrayList GetCombinationSet(System.Int16 val)
        {
            m_Items.Add(val);
            if(m_Items.Count < m_NumbChoose)
            {
                return GetCombinationSet(val = (System.Int16)(val+1));
            }
            else
            {
                return m_Items;
            }
        }  
    
        public System.Int16[] GetNext()
        {
            if(m_Items.Count == 0)
            {
                return (System.Int16[])GetCombinationSet(0).ToArray(typeof(System.Int16));
            }
            System.Int16 val = ResetCombinationSet();   
    
            if(val == -1)
            {
                Initialize();
                return null;
            }
            else
            {
                return (System.Int16[])GetCombinationSet((System.Int16)(val+1)).ToArray(typeof(System.Int16));
            }
        }
   }
}
