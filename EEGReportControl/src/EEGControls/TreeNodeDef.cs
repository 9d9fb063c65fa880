/*
 * Describes one entry of an editor tree: its depth, kind, name, index and sample number, plus
 * display state such as icon, checked and changed flags, and an optional attached editor. All
 * three constructors go through Initialize, which turns the type string into a NodeType. CompareTo
 * orders instances by Index first and Sample second, so a sorted list groups entries by index and
 * orders the samples within each index.
 */
using System;
using System.Drawing;
using EEGReportControl;
using EEGServices;

namespace EEGControls
{
	/// <summary>
	/// Summary description for TreeNodeDef.
	/// </summary>
	public class TreeNodeDef : IComparable
	{
		private int m_Level;
		private NodeType m_Type;
		private string m_Name;
		private int m_Index;
		private int m_Sample;
		private EditorImpl m_Editor;
		private int m_IconIndex;
		private	bool m_Checked;
		private bool m_Changed;
		private Bitmap m_Icon = null;

		public TreeNodeDef()
		{
			Initialize(0, "", "", 0, 0);
		}

		public TreeNodeDef(int Level, string strType, string strName, int Index)
		{
			Initialize(Level, strType, strName, Index, 0);
		}

		public TreeNodeDef(int Level, string strType, string strName, int Index, int Sample)
		{
			Initialize(Level, strType, strName, Index, Sample);
		}

		/// <summary>
		/// The default constructor passes an empty type string, which GetNodeType maps to
		/// NodeType.Undefined; a missing Sample argument becomes 0.
		/// </summary>
		private void	Initialize(int Level, string strType, string strName, int Index, int Sample)
		{
			m_Level = Level;
			m_Type = GetNodeType(ref strType);
			m_Name = strName;
			m_Sample = Sample;
			m_Index = Index;
		}

		public int	Level
		{
			get
			{
				return m_Level;
			}
		}

		public NodeType	Type
		{
			get
			{
				return m_Type;
			}
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public int Sample
		{
			get
			{
				return m_Sample;
			}
		}

		public int Index
		{
			get
			{
				return m_Index;
			}
		}

		public EditorImpl Editor
		{
			get
			{
				return m_Editor;
			}
			set
			{
				m_Editor = value;
			}
		}

		public int	IconIndex
		{
			get
			{
				return m_IconIndex;
			}
			set
			{
				m_IconIndex = value;
			}
		}

		public Bitmap Icon
		{
			get
			{
				return m_Icon;
			}
			set
			{
				m_Icon = value;
			}
		}

		public bool Checked
		{
			get
			{
				return m_Checked;
			}
			set
			{
				m_Checked = value;
			}
		}

		public	bool Changed
		{
			get
			{
				return m_Changed;
			}
			set
			{
				m_Changed = value;
			}
		}

		/// <summary>
		/// The argument is cast without a check, so an object of another type throws
		/// InvalidCastException and null throws on the field access. Example: Index 2 with Sample 5
		/// against Index 2 with Sample 3 returns 1; equal Index and Sample return 0.
		/// </summary>
		public int CompareTo(Object o)
		{
			TreeNodeDef	ob = (TreeNodeDef)o;
			if (this.m_Index > ob.m_Index)
			{
				return 1;
			}
			else if (this.m_Index < ob.m_Index)
			{
				return -1;
			}
			else if (this.m_Sample > ob.m_Sample)
			{
				return 1;
			}
			else if (this.m_Sample < ob.m_Sample)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "Node" gives Node, "Editor" gives Leaf, and
		/// anything else, including "node" or "", gives Undefined.
		/// </summary>
		private NodeType GetNodeType(ref string strType)
		{
			switch (strType)
			{
				case "Node":
					return NodeType.Node;
				case "Editor":
					return NodeType.Leaf;
			}
			return NodeType.Undefined;
		}
	}
}
