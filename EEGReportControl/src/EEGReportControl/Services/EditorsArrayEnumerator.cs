/*
 * Walks an EditorsArray's Nodes list and yields the Editor of each node whose Type is Leaf,
 * skipping all other nodes. The index starts at -1, before the first node, and Reset puts it back
 * there.
 */
using System;
using System.Collections;
using EEGReportControl.Controls;

namespace EEGReportControl.Services
{
	/// <summary>
	/// Summary description for EditorsArrayEnumerator.
	/// </summary>
	internal class EditorsArrayEnumerator : IEnumerator
	{
		private EditorsArray m_EditorsArray;
		private int m_Index = -1;

		public EditorsArrayEnumerator(EditorsArray editorsArray)
		{
			m_EditorsArray = editorsArray;
			Reset();
		}

		public void Reset()
		{
			m_Index = -1;
		}

		public object Current
		{
			get
			{
				// Before the first MoveNext, or after Reset, Current gives null instead of
				// indexing Nodes.
				if (m_Index < 0)
					return null;

				TreeNodeDef node = (TreeNodeDef)m_EditorsArray.Nodes[m_Index];
				return node.Editor;
			}
		}

		public bool MoveNext()
		{
            m_Index++;
            
            // With nodes Leaf, non-leaf, Leaf, successive calls stop at 0, then 2, then leave the
            // index at Count and return false.
            while (m_Index < m_EditorsArray.Nodes.Count)
            {
                TreeNodeDef node = (TreeNodeDef)m_EditorsArray.Nodes[m_Index];
                if (node.Type == NodeType.Leaf)
                    return true;
                m_Index++;
            }

            return false;
        }
	}
}
