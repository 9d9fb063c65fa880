/*
 * Adds options-dialog behaviour on top of EditorsArray. It steps the selection backward or forward
 * through the editor list, undoes the selected editor, opens reader editors, and loads or
 * refreshes every leaf editor. Navigation and Undo start from the tree's selected node, whose
 * TreeTag.Index is a position in m_Nodes, so SetupTree must have attached a ControlTree first.
 */
using System;
using System.Windows.Forms;
using EEGReportControl;
using EEGServices;
using EEGControls;

namespace EEGOptions
{
	public class OptionsArray:EditorsArray
	{
		public OptionsArray(EEGControls.EegReportControl eegReportControl):base()
		{
			m_EegReportControl = eegReportControl;
		}
		/// <summary>
		/// Walks m_Nodes backward from the selected entry to the nearest entry that is neither a
		/// Node nor Undefined and whose editor is visible. If no such entry exists, the selection
		/// stays put. A selected tree node whose Tag is a TreeTag is required.
		/// </summary>
		public void Prev()
		{
			TreeView wndTree = m_ControlTree.TaskTree;
			TreeNode pSelNode = wndTree.SelectedNode;
			TreeTag pTreeNode = (TreeTag)pSelNode.Tag;
			Int32 nIndex = pTreeNode.Index;
			Int32 nPrevVisible = -1;
			for(Int32 i=nIndex-1; i>=0; i--)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				NodeType type = pNode.Type;
				bool bIsNode = (type == NodeType.Node);
				if(!bIsNode && type != NodeType.Undefined && pNode.Editor.Visible)
				{
					nPrevVisible = i;
					break;
				}
			}
			if(nPrevVisible != -1)
				m_ControlTree.SelectNode(nPrevVisible);
		}
		/// <summary>
		/// Mirror of Prev, scanning forward up to m_Nodes.Count, so at the last editable visible
		/// entry the call does nothing.
		/// </summary>
		public void Next()
		{
			TreeView wndTree = m_ControlTree.TaskTree;
			TreeNode pSelNode = wndTree.SelectedNode;
			TreeTag pTreeNode = (TreeTag)pSelNode.Tag;
			Int32 nIndex = pTreeNode.Index;
			Int32 nNextVisible = -1;
			for(Int32 i=nIndex+1; i<m_Nodes.Count; i++)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				NodeType type = pNode.Type;
				bool bIsNode = (type == NodeType.Node);
				if(!bIsNode && type != NodeType.Undefined && pNode.Editor.Visible)
				{
					nNextVisible = i;
					break;
				}
			}
			if(nNextVisible != -1)
				m_ControlTree.SelectNode(nNextVisible);
		}
		public void Undo()
		{
			TreeView wndTree = m_ControlTree.TaskTree;
			TreeNode pSelNode = wndTree.SelectedNode;
			TreeTag pTreeNode = (TreeTag)pSelNode.Tag;
			Int32 nIndex = pTreeNode.Index;
			TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
			OptionEditorImpl pEditor = (OptionEditorImpl)pNode.Editor;
			pEditor.Undo();
			// SetChanged clears the changed mark in both the tree and the node definition, so the
			// asterisk drawn in the menu disappears as well.
			SetChanged(nIndex, false);
		}

		public bool ChangeDefaultReaders()
		{
			bool bRes = false;
			// Finds the first Leaf whose editor has prototype ID 101 and selects it before its
			// editor's ShowEditor runs, returning that result. That editor must be an
			// EditorReaders, since it is cast to one. With no such leaf the method returns false.
			Int32 nIndex = IndexByPrototypeID(101,EEGReportControl.NodeType.Leaf);
			if(nIndex != -1)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				m_ControlTree.SelectNode(nIndex);
				return ((EditorReaders)((TreeNodeDef)m_Nodes[nIndex]).Editor).ShowEditor();
			}
			return bRes;
		}
		public bool ChangeReaders(ReadersType readersType)
		{
			FormChangeReaders pForm = new FormChangeReaders(m_EegReportControl, readersType);
			pForm.ShowDialog();
			return (pForm.DialogResult == DialogResult.OK);
		}
		public bool LoadOptions()
		{
			if(m_Nodes == null)
				return false;
			bool bRes = true;
			// Every Leaf is loaded even after a failure, so one failing editor does not stop the
			// rest; the result is false if any Load returned false.
			foreach(TreeNodeDef pNode in m_Nodes)
			{
				if(pNode.Type == NodeType.Leaf)
				{
					OptionEditorImpl pEditor = (OptionEditorImpl)pNode.Editor;
					if(pEditor.Load() == false)
						bRes = false;
				}
			}
			return bRes;
		}
		public void UpdateLists(TOptionUpdate updateWhat)
		{
			if(m_Nodes == null)
				return;
			foreach(TreeNodeDef pNode in m_Nodes)
			{
				if(pNode.Type == NodeType.Leaf)
				{
					OptionEditorImpl pEditor = (OptionEditorImpl)pNode.Editor;
					pEditor.UpdateLists(updateWhat);
				}
			}
		}
	}
}
