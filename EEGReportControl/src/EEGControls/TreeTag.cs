/*
 * Tag attached to a tree item, holding its item index, icon index, whether it is a node rather
 * than a leaf, and the editor it belongs to; all four values are set in the constructor and are
 * read-only afterwards.
 */
using System;
using EEGServices;

namespace EEGControls
{
	/// <summary>
	/// Summary description for TreeTag.
	/// </summary>
	public class TreeTag
	{
		private	int	m_Index;
		private	int	m_IconIndex;
		private	bool	m_IsNode;
		private	EditorImpl m_Editor;

		public TreeTag(int itemIndex, int iconIndex, bool	 isNode, EditorImpl pEditor)
		{
			m_Index = itemIndex;
			m_IconIndex = iconIndex;
			m_IsNode = isNode;
			m_Editor = pEditor;
		}

		public int	Index
		{
			get
			{
				return m_Index;
			}
		}

		public int IconIndex
		{
			get
			{
				return m_IconIndex;
			}
		}

		public bool	IsNode
		{
			get
			{
				return m_IsNode;
			}
		}

		public EditorImpl Editor
		{
			get
			{
				return m_Editor;
			}
		}
	}
}
