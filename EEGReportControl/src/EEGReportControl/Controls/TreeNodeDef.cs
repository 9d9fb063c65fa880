using System;
using System.Drawing;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// custom class used instead of TreeNode to avoid the overhead of serializing TreeNode.
    /// </summary>
    public class TreeNodeDef : IComparable
    {
        /// <summary>
        /// Tree entry that sorts by Index then Sample; Level, Name and Type are fixed once it is
        /// constructed.
        /// </summary>
        private int m_Level;        // indentation level of the node
        private NodeType m_Type;    // node or task
        private string m_Name;      // title of node
        private int m_Index;        // group this node belongs to
        /// <summary>
        /// Second sort key, used when two nodes share the same Index.
        /// </summary>
        private int m_Sample;       // EditorImpl.Prototype.Sample
        private EEGReportControl.Services.EditorImpl m_Editor;
        private int m_IconIndex;    // index into the icons for the treeview
        private bool m_Checked;     
        private bool m_Changed;     // is user changed
        private System.Drawing.Bitmap m_Icon;

        public TreeNodeDef()  { Initialize(0, "", "", 0, 0 ); }
        public TreeNodeDef(int Level, string strType, string strName, int Index ) { Initialize(Level,strType,strName,Index,0); }
        public TreeNodeDef(int Level, string strType, string strName, int Index, int Sample ) { Initialize(Level,strType,strName,Index,Sample); }
        
        private void Initialize(int Level, string strType, string strName, int Index, int Sample )
        {
            m_Level = Level;
            // Only "Node" and "Editor" are recognised; any other type string, including empty,
            // gives NodeType.Undefined.
            m_Type = GetNodeType( ref strType );
            m_Name = strName;
            m_Sample = Sample;
            m_Index = Index;
        }

        // accessors

        /// <summary>
        ///  get-only
        /// </summary>
        public int Level { get { return m_Level; }  }

        /// <summary>
        ///  get-only
        /// </summary>
        public NodeType Type { get { return m_Type; }  }    

        /// <summary>
        /// get-only, with ampersand garbage
        /// </summary>
        public string Name { get { return m_Name; }  }

        /// <summary>
        /// get-only, w/o ampersand garbage
        /// </summary>
        public string NameNoAmpersand { get { return m_Name.Replace("&", ""); }  }

        /// <summary>
        ///  get-only
        /// </summary>
        public int Sample { get { return m_Sample; }  }

        /// <summary>
        /// get-only
        /// </summary>
        public int Index { get { return m_Index; }  }

        /// <summary>
        /// get-set, the editor this node points to
        /// </summary>
        public Services.EditorImpl Editor { get { return m_Editor; } set { m_Editor = value; } }
       
        /// <summary>
        /// get-set
        /// </summary>
        public int IconIndex { get { return m_IconIndex; } set { m_IconIndex = value; } }
        
        /// <summary>
        /// get-set
        /// </summary>
        public System.Drawing.Bitmap Icon { get { return m_Icon; } set { m_Icon = value; } }

        /// <summary>
        /// get-set
        /// </summary>
        public bool Checked { get { return m_Checked; } set { m_Checked = value; } }

        /// <summary>
        /// get-set
        /// </summary>
        public bool Changed { get { return m_Changed; } set { m_Changed = value; } }
        
        #region IComparable Members

        /// <param name="o">the node to compare to</param>
        public int CompareTo(object o)
        {
            // called when added to collection
            TreeNodeDef node = (TreeNodeDef) o;

            // sort by index, sample
            // since this collection is used sometimes after all of the tree
            // node have been add, we use the Index and Sample to properly
            // sort the collection.            
            if (m_Index > node.m_Index) 
                return 1;
            else if (m_Index < node.m_Index)
                return -1;
            else if (m_Sample > node.m_Sample)
                return 1;
            else if (m_Sample < node.m_Sample)
                return -1;
            // must be equal
            return 0;
        }

        #endregion


        // ----------------------------------------------------

        private NodeType GetNodeType( ref string strType )
        {
            // The match is case-sensitive, so "node" maps to Undefined.
            switch( strType )
            {
                case "Node":
                    return NodeType.Node;
                case "Editor":
                    return NodeType.Leaf;
                default:
                    return NodeType.Undefined;
            }
        }
   }
}
