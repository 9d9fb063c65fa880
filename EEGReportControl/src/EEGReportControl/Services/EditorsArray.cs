/*
 * Keeps the editors in a flat ArrayList of TreeNodeDef, where a node's list position is its ID
 * throughout. Tree nodes, the "index.name" menu item texts, selection and the changed and checked
 * markers all refer to that ID. CreateEditors fills the list, with grouping expressed by Level and
 * Root entries. SetupTreeAndMenu then walks it recursively to build the TreeView and an optional
 * menu, and the selection methods move to visible leaf editors. m_ControlTree is null until
 * SetupTreeAndMenu runs, so selecting nodes must come after it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl.Controls;
using EEGDatabase;

namespace EEGReportControl.Services
{
	/// <summary>
	/// Enumeration goes through EditorsArrayEnumerator, and ShutDownEditors treats each item it
	/// yields as an EditorImpl.
	/// </summary>
	public class EditorsArray : IEnumerable
	{
		public ContainerControl Parent 
		{
			set {m_wndParent = value;}
		}
		protected ContainerControl m_wndParent;
    public EegReportControl EegReportControl
    {
      get { return m_EegReportControl; }
      set { m_EegReportControl = value; }
    }
    protected EegReportControl m_EegReportControl;
		protected MenuItem m_Menu;
    protected ControlTree m_ControlTree = null;

    /// <summary>
    /// -1 means nothing is selected; SetupTreeAndMenu resets it to -1 or 0 depending on the report
    /// source.
    /// </summary>
    private int m_SelectedNodeIndex = -1;
    protected EditorImpl m_EmptyEditor = null;
		// control tree nodes are kept here
		protected ArrayList m_Nodes = null;
    /// <summary>
    /// Passed to each editor's CreateEditor.
    /// </summary>
    object m_EditorsArrayContainer;
		public ArrayList Nodes
		{
			get { return m_Nodes; }
			set	{ m_Nodes = value; }
		}

    public int SelectedNodeIndex { get { return m_SelectedNodeIndex; } }

    /// <summary>
    /// The parent defaults to the report control; its Font is used to measure and draw menu items.
    /// </summary>
    public EditorsArray(EegReportControl eegReportControl, Object editorsArrayContainer)
		{
      m_EditorsArrayContainer = editorsArrayContainer;
      m_EegReportControl = eegReportControl;
      m_SelectedNodeIndex = -1;
      m_wndParent = eegReportControl;
		}

    /// <summary>
    /// Rebuilds the list from scratch. For example, a type with NSamplesMax 3 yields a level-0
    /// header followed by three level-1 editors with Sample 1, 2 and 3; the first instance is
    /// reused for sample 1. A type with NSamplesMax 0 or 1 yields one level-0 editor with Sample 0.
    /// Returns true.
    /// </summary>
    protected bool CreateEditors(Type[] editorsToCreate)
    {
      if (Nodes != null)
      {
        Nodes.Clear();
      }
      else
      {
        Nodes = new ArrayList();
      }

      EditorImpl editor = null;
      foreach (Type editorType in editorsToCreate)
      {
        editor = (EditorImpl)Activator.CreateInstance(editorType);
        if (editor == null)
        {
          MessageBox.Show("Form '" + editorType.FullName + "' was not created",
            "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else if (1 < editor.NSamplesMax)
        {
          TreeNodeDef root = new TreeNodeDef(0, "Node", editor.Name, editor.TreeIndex, 0);
          Nodes.Add(root);
          // we have several samples
          for (int n = 1; n <= editor.NSamplesMax; n++)
          {
            if (1 < n)
            {
              editor = (EditorImpl)Activator.CreateInstance(editorType);
              if (editor == null)
              {
                MessageBox.Show("Form '" + editorType.FullName + "' was not created",
                  "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                continue;
              }
            }
            editor.EditorsPanel = m_EegReportControl.EditorPanel;
            editor.Sample = n;
            editor.Level = 1;
            editor.CreateEditor(m_EegReportControl, m_EditorsArrayContainer);
            CreateTreeLeaf(editor, root);
          }
        }
        else
        {
          editor.EditorsPanel = m_EegReportControl.EditorPanel;
          editor.Sample = 0;
          editor.Level = 0;
          editor.CreateEditor(m_EegReportControl, m_EditorsArrayContainer);
          CreateTreeLeaf(editor, null);
        }
      }
      return true;
    }

    public void ShutDownEditors()
    {
      foreach (EditorImpl editor in this)
      {
        editor.ShutDownEditor();
      }
    }

    /// <summary>
    /// When a header is given, it takes the icon of each sample editor added under it, so the last
    /// one wins.
    /// </summary>
    private void CreateTreeLeaf(EditorImpl editor, TreeNodeDef pNodeRoot)
    {
      // create a node in editorsArray
      TreeNodeDef editorNode = new TreeNodeDef(editor.Level, "Editor", editor.Name,
        editor.TreeIndex, editor.Sample);
      editorNode.Editor = editor;
      if (pNodeRoot != null)
      {
        pNodeRoot.Icon = editor.Icon;
      }
      Nodes.Add(editorNode);
    }

    /// <summary>
    /// Scans from index in the given direction to the first leaf whose editor is visible; for
    /// example, index 0 on a header with Down gives 1. Returns -1 for a bad index or direction,
    /// when no such leaf exists, or when the editor panel cannot be cleared. On success the panel
    /// has already been cleared, so the caller must show an editor.
    /// </summary>
    public int CanSelectNode(int index, Direction direction)
    {

      if (index < 0 || index >= Nodes.Count) return -1;
      // direction can be either up or down
      if (direction != Direction.Up && direction != Direction.Down)
      {
        return -1;
      }
      int offset = ((direction == Direction.Up) ? -1 : 1);
      TreeNodeDef itemDef = null;
      int checkedIndex=index;
      while (0 <= checkedIndex && checkedIndex < Nodes.Count)
      {
        itemDef = (TreeNodeDef)m_Nodes[checkedIndex];
        if (itemDef.Type == NodeType.Leaf  && (itemDef.Editor.Visible)) break;
        checkedIndex += offset;
      }
      if (checkedIndex < 0 || checkedIndex >= Nodes.Count) return -1;
      if (!EegReportControl.ClearEditorPanel()) return -1;
      return checkedIndex;
    }

    /// <summary>
    /// The index must already point at a leaf. The tree node is selected last, after the editor is
    /// shown and the toolbars are set up.
    /// </summary>
    public void SelectValidNode(int index)
    {
      if (index == -1) return;
      m_SelectedNodeIndex = index;
      TreeNodeDef itemDef = (TreeNodeDef)m_Nodes[m_SelectedNodeIndex];

      EditorImpl visibleEditor = itemDef.Editor;
      visibleEditor.ShowEditor();
      SetupEditorsControls();

      TreeNode  tn = m_ControlTree.GetNode(m_SelectedNodeIndex);
      if(tn == null)return;
        m_ControlTree.TaskTree.SelectedNode=tn;
    }

    /// <summary>
    /// -1 shows the empty editor if one exists. Any other index is searched downward to the next
    /// visible leaf.
    /// </summary>
    public bool SelectNode(int index)
    {
      if (index == -1 && m_EmptyEditor != null)
      {
        EegReportControl.ClearEditorPanel();
        m_EmptyEditor.ShowEditor();
        SetupEditorsControls();
        return true;
      }
      index = CanSelectNode(index, Direction.Down);
      if (index == -1) return false;
      SelectValidNode(index);
      return true;
    }

    /// <summary>
    /// Hooks for subclasses; OptionsArray overrides SetupEditorsControls to switch toolbars and
    /// trees.
    /// </summary>
    public virtual void SetupEditorsControls()
    {
    }
    public virtual bool SelectEmptyEditor()
    {
      return true;
    }

    public EditorImpl EditorByType(Type editorType, NodeType nodeType)
    {
      return EditorByType(editorType, nodeType, -1, false);
    }
    /// <summary>
    /// Matches the exact type, not subclasses. An nSample below 0 matches any sample, and editors
    /// with NSamplesMax 0 match any nSample. The first type and sample match decides the result: if
    /// bVisibleOnly is set and that editor is hidden, null is returned without looking further.
    /// </summary>
    public EditorImpl EditorByType(Type editorType, NodeType nodeType, int nSample, bool bVisibleOnly)
    {
      // find editor by type
      if (m_Nodes == null) return null;
      foreach(TreeNodeDef def in m_Nodes)
      {
        if(nodeType == NodeType.Undefined || def.Type == nodeType)
        {
          object currEditor = def.Editor;
          if(currEditor != null && currEditor.GetType() == editorType)
          {
            if(nSample < 0 || ((EditorImpl)currEditor).NSamplesMax == 0 
              || ((EditorImpl)currEditor).Sample == nSample)
            {
              if(!bVisibleOnly || ((EditorImpl)currEditor).Visible)
                return (EditorImpl)currEditor;
              else
                return null;
            }
          }
        }
      }
      return null;
    }
    public int IndexByEditorType(Type editorType, NodeType nodeType)
    {
      return IndexByEditorType(editorType, nodeType, -1, false);
    }
    /// <summary>
    /// Same search as EditorByType but returns the list position, and without the NSamplesMax 0
    /// shortcut, so sample numbers must match exactly.
    /// </summary>
    public int IndexByEditorType(Type editorType, NodeType nodeType, int nSample, bool bVisibleOnly)
    {
      // find editor by type
      if (m_Nodes == null) return -1;
      for(int n = 0; n < m_Nodes.Count; n++)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[n];
        if(nodeType == NodeType.Undefined || def.Type == nodeType)
        {
          EditorImpl editor = def.Editor;
          if(editor != null && def.Editor.GetType() == editorType)
          {
            if(nSample < 0 || editor.Sample == nSample)
            {
              if(!bVisibleOnly || editor.Visible)
                return n;
              else
                return -1;
            }
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Does nothing unless the tree shows check boxes, in which case the node definition's Checked
    /// flag is left unchanged.
    /// </summary>
    public void SetCheck(int nodeID, bool bCheck)
    {
      if (m_ControlTree == null || !(m_ControlTree).ShowChecks) return;
      m_ControlTree.SetCheck(nodeID, bCheck);
      TreeNodeDef item = (TreeNodeDef)m_Nodes[nodeID];
      item.Checked = bCheck;
    }

    /// <summary>
    /// The definition's Changed flag is set even without a tree; DrawMenuItem reads it to append "
    /// *".
    /// </summary>
    public void SetChanged(int nodeID, bool changed)
    {
      if (nodeID < 0) return;
      if (m_ControlTree != null)
      {
        ((ControlTree)m_ControlTree).SetChanged(nodeID, changed);
      }
      TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[nodeID];
      nodeDef.Changed = changed;
    }

    /// <summary>
    /// Rebuilds the tree and menu. Skipped definitions still advance nIndex, so IDs keep matching
    /// list positions. Menu texts carry the ID, for example node 4 named Phrases gives "4.Phrases",
    /// which the menu handlers parse back.
    /// </summary>
    public void SetupTreeAndMenu(ControlTree controlTree, MenuItem menu)
    {
      m_Menu = menu;
      m_ControlTree = controlTree;
      m_ControlTree.TaskTree.BeginUpdate();
      m_ControlTree.Clear();
      if (menu != null)
      {
        menu.MenuItems.Clear();
      }
      int nIndex = 0;
      int currLevel = 0;
      while (nIndex < Nodes.Count)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        // When the report comes from the database every definition is shown; otherwise only
        // headers and visible editors are.
        bool bProceed = ((EegReportControl.EegReport.EegReportSource == EegReportSourceType.FromDB)
          || (def.Type == NodeType.Root) || def.Editor.Visible);
        if(bProceed)
        {
          TreeNode node = m_ControlTree.CreateNode(null, nIndex, def);
          MenuItem item = null;
          if (menu != null)
          {
            string defText = (def.Editor == null) ? def.Name : def.Editor.Name;
            string itemName = nIndex.ToString() + "." + defText;
            item = new MenuItem(itemName);

            item.OwnerDraw = true;
            item.MeasureItem += new MeasureItemEventHandler(MeasureItem);
            item.DrawItem += new DrawItemEventHandler(DrawMenuItem);
            item.Click += new EventHandler(MenuItemClick);
            item.Visible = true;
            menu.MenuItems.Add(item);
          }

          // check if next def has Root type

          nIndex++;
          if (NodeType.Root == def.Type)
          {
            // The recursion advances nIndex past the header's children by reference, so the outer
            // loop resumes after them.
            this.SetupSubTree(node, item, ref nIndex, currLevel + 1);
          }
        }
        else
        {
          nIndex++;
        }
      }
      m_ControlTree.TaskTree.EndUpdate();
      m_ControlTree.TaskTree.ExpandAll();
      m_ControlTree.EditorsArray = this;
      // No initial selection when the report comes from the database; otherwise the first list
      // entry.
      m_SelectedNodeIndex = (EegReportControl.EegReport.EegReportSource == EegReportSourceType.FromDB) ? -1 : 0;
    }

    /// <summary>
    /// FirstID, NextID, PrevID and LastID skip Root and Undefined entries but not hidden editors,
    /// and return -1 when nothing qualifies.
    /// </summary>
    public int FirstID()
    {
      for (int nIndex = 0; nIndex < m_Nodes.Count; nIndex++)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        if (def.Type != NodeType.Root && NodeType.Undefined != def.Type)
        {
          return nIndex;
        }
      }
      return -1;
    }
    public int NextID(int nID)
    {
      for (int nIndex = nID + 1; nIndex < m_Nodes.Count; nIndex++)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        if (def.Type != NodeType.Root && def.Type != NodeType.Undefined)
        {
          return nIndex;
        }
      }
      return -1;
    }

    public int PrevID(int nID)
    {
      for (int nIndex = nID - 1; nIndex >= 0; nIndex--)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        if (def.Type != NodeType.Root && def.Type != NodeType.Undefined)
        {
          return nIndex;
        }
      }
      return -1;
    }

    public int LastID()
    {
      for (int nIndex = m_Nodes.Count - 1; nIndex >= 0; nIndex--)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        if (def.Type != NodeType.Root && def.Type != NodeType.Undefined)
        {
          return nIndex;
        }
      }
      return -1;
    }

    /// <summary>
    /// Splits the text at the first '.', so "5.Phrases" gives node 5 and the label Phrases. The
    /// icon reflects the node's checked state, and editor nodes with unsaved changes get " *".
    /// </summary>
    private void DrawMenuItem(object sender, DrawItemEventArgs e)
    {
      MenuItem item = (MenuItem)sender;
      int nMenuItem = item.Index;
      Font font = m_wndParent.Font;
      string itemText = "";
      int nDelim = item.Text.IndexOf(".");
      int nNodeIndex = int.Parse(item.Text.Substring(0, nDelim));
      itemText = item.Text.Substring(nDelim + 1);
      TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[nNodeIndex];
      int iconIndex = nodeDef.IconIndex;
      Bitmap bitmap = m_ControlTree.GetIcon(iconIndex, nodeDef.Checked);
      if (nodeDef.Editor != null)
      {
        if (nodeDef.Changed)
        {
          itemText += " *";
        }
      }
      EEGControlsUtils.DrawMenuItem(bitmap, m_ControlTree.PictureSize, itemText, font, e);
    }

    /// <summary>
    /// Width is the text plus the icon width plus 4 pixels; height is the icon height alone.
    /// </summary>
    private void MeasureItem(object sender, MeasureItemEventArgs e)
    {
      if (m_ControlTree == null) return;
      SizeF newSize = m_ControlTree.PictureSize;
      MenuItem item = (MenuItem)sender;
      Font font = m_wndParent.Font;
      SizeF size = e.Graphics.MeasureString(item.Text, font);
      e.ItemWidth = (int)(size.Width + newSize.Width + 4);
      e.ItemHeight = (int)(newSize.Height);
    }
    private void MenuItemClick(object sender, EventArgs e)
    {
      MenuItem item = (MenuItem)sender;
      // Node ID is parsed from the text prefix, as in DrawMenuItem.
      m_EegReportControl.OnSwitchToFormsRequired();// helps to get FormScreen as a parent when DefaultForm exists too
      int nDelim = item.Text.IndexOf(".");
      int nNodeIndex = int.Parse(item.Text.Substring(0, nDelim));
      // handle menu item click
      SelectNode(nNodeIndex);
    }

    // recursively setup controls in the tree view
    private void SetupSubTree(TreeNode parentNode, MenuItem pMenu, ref int nIndex, int currLevel)
    {
      // Returns as soon as a definition's Level drops below currLevel, leaving nIndex on it for
      // the caller. Unlike the top level, only headers and visible editors are shown here,
      // whatever the report source.
      while (nIndex < Nodes.Count)
      {
        TreeNodeDef def = (TreeNodeDef)m_Nodes[nIndex];
        bool bProceed = ( (def.Type == NodeType.Root) || (def.Editor != null) && (def.Editor.Visible) );
        if (def.Level < currLevel)
        {
          // return to appropriate level in recursive function
          return;
        }
        if(bProceed)
        {
          TreeNode node = m_ControlTree.CreateNode(parentNode, nIndex, def);
          MenuItem item = null;
          if (pMenu != null)
          {
            string defText = (def.Editor == null) ? def.Name : def.Editor.Name;
            string itemName = nIndex.ToString() + "." + defText;
            item = new MenuItem(itemName);

            item.OwnerDraw = true;
            item.MeasureItem += new MeasureItemEventHandler(MeasureItem);
            item.DrawItem += new DrawItemEventHandler(DrawMenuItem);
            item.Click += new EventHandler(MenuItemClick);
            item.Visible = true;
            pMenu.MenuItems.Add(item);
          }

          // check if next def has Node type
          nIndex++;
          if (NodeType.Root == def.Type)
          {
            this.SetupSubTree(node, item, ref nIndex, currLevel + 1);
          }
        }
        else
        {
          nIndex++;
        }
      }
    }

    /// <summary>
    /// Creates one tree node and menu item without recursing into children.
    /// </summary>
    protected void AddNode(TreeNode parentNode, MenuItem parentMenu, int nIndex, TreeNodeDef nodeDef)
    {
      NodeType defType = nodeDef.Type;
      int currLevel = nodeDef.Level;
      TreeNode node = m_ControlTree.CreateNode(parentNode, nIndex, nodeDef);
      MenuItem item = null;
      if (parentMenu != null)
      {
        string defText = (nodeDef.Editor == null) ? nodeDef.Name : nodeDef.Editor.Name;
        string itemName = nIndex.ToString() + "." + defText;
        item = new MenuItem(itemName);

        item.OwnerDraw = true;
        item.MeasureItem += new MeasureItemEventHandler(MeasureItem);
        item.DrawItem += new DrawItemEventHandler(DrawMenuItem);
        item.Click += new EventHandler(MenuItemClick);
        item.Visible = true;
        parentMenu.MenuItems.Add(item);
      }
    }
    protected MenuItem GetMenuItem(int nodeIndex)
    {
      if (m_Menu == null) return null;
      return FindMenuItem(m_Menu.MenuItems, nodeIndex);
    }
    /// <summary>
    /// Depth-first search through submenus, matching the ID parsed from each item's text.
    /// </summary>
    private MenuItem FindMenuItem(Menu.MenuItemCollection pCollection, int nodeIndex)
    {
      foreach (MenuItem pMenu in pCollection)
      {
        int nDelim = pMenu.Text.IndexOf(".");
        int nNodeIndex = int.Parse(pMenu.Text.Substring(0, nDelim));
        if (nodeIndex == nNodeIndex)
        {
          return pMenu;
        }
        else
        {
          if (pMenu.IsParent)
          {
            MenuItem pFoundMenu = FindMenuItem(pMenu.MenuItems, nodeIndex);
            if (pFoundMenu != null)
            {
              return pFoundMenu;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Counts visible editors with the same EditorName, including editorImpl itself if it is listed
    /// and visible; returns true only when the count equals 3.
    /// </summary>
    public bool EditorsLimitOfKindReached(EditorImpl editorImpl)
    {
      int sameEditorsCount = 0;
      EditorImpl editor;
      foreach (TreeNodeDef def in this.Nodes)
      {
        editor = def.Editor;
        if (editor != null && editor.EditorName == editorImpl.EditorName
          && editor.Visible)
        {
          sameEditorsCount++;
        }
      }
      // 3 visible editors of a kind at most
      if (sameEditorsCount == 3)
        return true;

      return false;
    }

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return new EditorsArrayEnumerator(this);
    }

    #endregion
  }
}
