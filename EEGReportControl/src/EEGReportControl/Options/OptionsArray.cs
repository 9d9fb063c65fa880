/*
 * Options version of the editor collection: it creates the phrases, defaults and abbreviations
 * editors in that tree order. It routes Apply and Undo to the editor behind the selected tree
 * node, loads every leaf editor from the database, and switches the control to the options toolbar
 * and tree.
 */
using System;
using System.Windows.Forms;
using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Options
{
	public class OptionsArray: EditorsArray
	{
    public OptionsArray(EegReportControl eegReportControl) 
      : base (eegReportControl, eegReportControl.EegReporter)
    {
      // fill options array
      Type[] editorsToCreate = {
                                typeof(EditorPhrases), 
                                typeof(EditorDefaults),
                                typeof(EditorAbbrevs)
                              };
      this.CreateEditors(editorsToCreate);
    }

    /// <summary>
    /// Needs a selected tree node whose Tag is a TreeTag; its Index is the node's position in
    /// m_Nodes, which holds the editor to save.
    /// </summary>
    public void Apply()
    {
      TreeView treeView = this.m_ControlTree.TaskTree;
      TreeNode node = treeView.SelectedNode;
      TreeTag tag = (TreeTag)node.Tag;
      int nIndex = tag.Index;
      TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
      Options.OptionEditorImpl optionEditor = (OptionEditorImpl)def.Editor;
      optionEditor.Save();
    }

    public void Undo()
    {
     TreeView treeView = this.m_ControlTree.TaskTree;
      TreeNode node = treeView.SelectedNode;
      TreeTag tag = (TreeTag)node.Tag;
      int nIndex = tag.Index;
      TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
      Options.OptionEditorImpl optionEditor = (OptionEditorImpl)def.Editor;
      optionEditor.Undo();
    }
    /// <summary>
    /// Loads every leaf editor even after one fails, and returns false if any LoadFromDB failed or
    /// the node list was never created.
    /// </summary>
    public bool LoadOptions()
    {
      if (m_Nodes == null) return false;
      bool bRetVal = true;
      foreach (TreeNodeDef def in m_Nodes)
      {
        if (def.Type == NodeType.Leaf)
        {
          OptionEditorImpl optionEditor = (OptionEditorImpl)def.Editor;
          if (!optionEditor.LoadFromDB()) bRetVal = false;
        }
      }
      return bRetVal;
    }

    /// <summary>
    /// Shows the options toolbar and tree, hides the tasks toolbar and deactivates the tasks tree.
    /// </summary>
    public override void SetupEditorsControls()
    {
      this.m_EegReportControl.OptionsToolbar.Visible = true;
      this.m_EegReportControl.TasksToolbar.Visible = false;
      this.m_EegReportControl.TaskPanel.TreeTasks.Active = false;
      this.m_EegReportControl.TaskPanel.TreeOptions.Active = true;
      this.m_EegReportControl.TaskPanel.TreeOptions.Focus();
    }
  }// EOF OptionsArray
}// EOF namespace
