/*
 * Keeps a flat list of TreeNodeDef entries, each with a type, a level and an optional editor, and
 * shows them as a ControlTree and optionally as an owner-drawn menu. The list is ordered so that
 * each Node entry is followed by its deeper-level children; SetupTree and SetupSubTree turn those
 * levels into nesting. Each menu item's text starts with the entry's list index and a dot, and
 * DrawMenuItem, MenuItemClick and FindMenuItem parse that index back to reach the entry. Lookups
 * by prototype ID, sample and visibility, an enumeration cursor, and check or changed marks kept
 * in both tree and entry build on the same list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using WordReport;
using EEGDatabase;
using EEGReportControl;
using EEGControls;

namespace EEGServices
{
	public class EditorsArray
	{
		// Events
		public event SaveEditorHandler SaveEditor;


		// Fields
		protected ContainerControl m_wndParent = null;
		protected EegReportControl m_EegReportControl = null;
		protected MenuItem m_Menu = null;
		/// <summary>
		/// Number of entries used by the indexer, Level, Name, IsNode, enumeration and tree setup.
		/// Those methods stop at this count, while the ID and prototype searches stop at
		/// m_Nodes.Count.
		/// </summary>
		protected Int32 m_Count = 0;
		protected ArrayList m_Nodes = null;
		/// <summary>
		/// Cursor for StartEnumEditor and NextEnumEditor, shared by every caller of this instance.
		/// </summary>
		protected Int32 m_nIndex = 0;
		protected ControlTree m_ControlTree = null;


		// Methods
		virtual public void OnSaveEditor(Int32 nEditorID, Int32 nSample)
		{
			if(SaveEditor != null)
				SaveEditor(nEditorID, nSample);
		}

		public EditorsArray()
		{

		}
		 
		/// <summary>
		/// Removes the tree's back-reference to this array that SetupTree set.
		/// </summary>
		~EditorsArray()
		{
			if(m_Nodes != null)
			{
				for(Int32 i=0; i<m_Nodes.Count; i++)
				{
					TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				}
			}
			if(m_ControlTree != null)
			{
				m_ControlTree.EditorsArray = null;
				m_ControlTree = null;
			}
		}

		// Properties
		public ContainerControl Parent
		{
			set { m_wndParent = value; }
		}
		public EegReportControl EegReportControl
		{
			set { m_EegReportControl = value; }
			get { return m_EegReportControl; }
		}
		public Int32 Count
		{
			set { m_Count = value; }
			get { return m_Count; }
		}
		public ArrayList Nodes
		{
			set { m_Nodes = value; }
			get { return m_Nodes; }
		}
		/// <summary>
		/// An index outside 0..Count-1 gives -1; Name and IsNode return an empty string and false
		/// in the same case.
		/// </summary>
		public Int32 Level(Int32 nIndex)
		{
			if(nIndex >= 0 && nIndex < m_Count)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				return pNode.Level;
			}
			return -1;
		}
		public bool IsNode(Int32 nIndex)
		{
			if(nIndex >= 0 && nIndex < m_Count)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				return pNode.Type == NodeType.Node;
			}
			return false;
		}
		public String Name(Int32 nIndex)
		{
			if(nIndex >= 0 && nIndex < m_Count)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				return pNode.Name;
			}
			return "";
		}
		public EditorImpl this [Int32 nIndex]
		{ 
			get 
			{ 
				if(nIndex >= 0 && nIndex < m_Count)
				{
					TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
					return pNode.Editor;
				}
				return null;
			}
		}
		public EditorImpl EditorByPrototypeID(Int32 nPrototypeID, NodeType nodeType)
		{
			return EditorByPrototypeID(nPrototypeID, nodeType, -1, false);
		}
		/// <summary>
		/// Undefined as nodeType matches every type, and a negative sample matches every sample.
		/// The first matching entry decides the result: with bVisibleOnly, an invisible first match
		/// gives null rather than a later visible match.
		/// </summary>
		public EditorImpl EditorByPrototypeID(Int32 nPrototypeID, NodeType nodeType, 
			Int32 nSample, bool bVisibleOnly)
		{
			if(m_Nodes == null)
				return null;
			foreach(TreeNodeDef pNode in m_Nodes)
			{
				if(nodeType == NodeType.Undefined || pNode.Type == nodeType)
				{
					EditorImpl pEditor = pNode.Editor;
					if(pEditor != null && pEditor.PrototypeName == nPrototypeID)
						if(nSample < 0 || pEditor.Sample == nSample)
							return (bVisibleOnly ? (pEditor.Visible ? pEditor : null) : pEditor);
				}
			}
			return null;
		}
		public Int32 IndexByPrototypeID(Int32 nPrototypeID, NodeType nodeType)
		{
			return IndexByPrototypeID(nPrototypeID, nodeType, -1, false);
		}
		/// <summary>
		/// Same search as EditorByPrototypeID, but returns the list index. It gives -1 when nothing
		/// matches, or when bVisibleOnly is set and the first match is invisible.
		/// </summary>
		public Int32 IndexByPrototypeID(Int32 nPrototypeID, NodeType nodeType, 
			Int32 nSample, bool bVisibleOnly)
		{
			if(m_Nodes == null)
				return -1;
			for(Int32 i=0; i<m_Nodes.Count; i++)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				if(nodeType == NodeType.Undefined || 
				   pNode.Type == nodeType)
				{
					EditorImpl pEditor = pNode.Editor;
					if(pEditor != null && pEditor.PrototypeName == nPrototypeID)
					{
						if(nSample < 0 || pEditor.Sample == nSample)
							return (bVisibleOnly ? (pEditor.Visible ? i : -1) : i);
					}
				}
			}
			return -1;
		}
		public void StartEnumEditor()
		{
			m_nIndex = 0;
		}
		/// <summary>
		/// Returns editors in list order and null once m_Count entries have been read. An entry
		/// without an editor also yields null, so null alone does not mark the end.
		/// </summary>
		public EditorImpl NextEnumEditor()
		{
			if(m_nIndex == m_Count)
				return null;
			TreeNodeDef pNode = (TreeNodeDef)m_Nodes[m_nIndex];
			EditorImpl pEditor = pNode.Editor;
			++m_nIndex;
			return pEditor;
		}

		public void SelectNodeByPrototypeID(Int32 nPrototypeID, NodeType nodeType)
		{
			Int32 nIndex = IndexByPrototypeID( nPrototypeID, nodeType);
			if(nIndex != -1)
				m_ControlTree.SelectNode(nIndex);
		}
		/// <summary>
		/// Does nothing unless a tree is attached and shows checks. Otherwise the tree mark and the
		/// entry's Checked flag are kept in step, and DrawMenuItem reads that flag to choose the
		/// icon.
		/// </summary>
		public void SetCheck(Int32 nodeID, bool bCheck)
		{
			if(m_ControlTree == null || !m_ControlTree.ShowChecks)
				return;
			m_ControlTree.SetCheck(nodeID,bCheck);
			TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nodeID];
			pNode.Checked = bCheck;
		}
		/// <summary>
		/// Negative IDs are ignored, and the tree must already be attached by SetupTree. The
		/// entry's Changed flag is what makes DrawMenuItem append an asterisk.
		/// </summary>
		public void SetChanged(Int32 nodeID, bool bChanged)
		{
			if(nodeID < 0)
				return;
			m_ControlTree.SetChanged(nodeID, bChanged);
			TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nodeID];
			pNode.Changed = bChanged;
		}
		/// <summary>
		/// Rebuilds the tree and menu from scratch between BeginUpdate and EndUpdate. Node entries
		/// are always shown at the top level. Other entries need a visible editor, or, when bFake
		/// is set, no editor or one that is not Hidden. The array is attached to the tree only at
		/// the end.
		/// </summary>
		public void SetupTree(ControlTree pTree, MenuItem pMenu, bool bFake)
		{
			m_Menu = pMenu;
			m_ControlTree = pTree;
			m_ControlTree.IsFake = bFake;
			m_ControlTree.TaskTree.BeginUpdate();
			m_ControlTree.Clear();
			if(pMenu != null)
				pMenu.MenuItems.Clear();
			Int32 nIndex = 0;
			Int32 nCurrLevel = 0;
			while(nIndex < m_Count)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				NodeType type = pNode.Type;
				bool bIsNode = (type == NodeType.Node);
				Int32 nLevel = pNode.Level;
				bool bShow = (bIsNode ||
					(pNode.Editor != null && pNode.Editor.Visible));
				if(bShow || (bFake && (pNode.Editor == null || !pNode.Editor.Hidden)))
				{
					TreeNode pParentNode = m_ControlTree.CreateNode(null,nIndex,pNode);
					MenuItem pMenuItem = null;
					if(pMenu != null)
					{
						// The index prefix is what the menu handlers later parse to find the
						// entry, so the menu text must keep it.
						String strMenuItem = nIndex.ToString()+"."+
							pParentNode.Text;
						pMenuItem = new MenuItem(strMenuItem);
						pMenuItem.OwnerDraw = true;
						pMenuItem.MeasureItem += new MeasureItemEventHandler(this.MeasureItem);
						pMenuItem.DrawItem += new DrawItemEventHandler(this.DrawMenuItem);
						pMenuItem.Click += new EventHandler(MenuItemClick);
						pMenuItem.Visible = true;
						pMenu.MenuItems.Add(pMenuItem);
					}
					// The index moves past this entry before recursing, so the subtree starts at
					// its first child and returns with nIndex on the next shallower entry. Example
					// with levels 0,1,1,0: entry 0 becomes a top node, the subtree takes entries 1
					// and 2, and entry 3 is handled by this loop.
					++nIndex;
					if(bIsNode)
						SetupSubTree(pParentNode,pMenuItem,ref nIndex,nCurrLevel+1);
				}
				else
					++nIndex;
			}
			m_ControlTree.TaskTree.EndUpdate();
			m_ControlTree.TaskTree.ExpandAll();
			m_ControlTree.EditorsArray = this;
		}
		/// <summary>
		/// Editable entries are those that are neither Node nor Undefined. These four methods
		/// ignore visibility and return -1 when no such entry exists in the direction searched.
		/// </summary>
		public Int32 FirstID()
		{
			for(Int32 i=0; i<m_Nodes.Count; i++)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				if(pNode.Type != NodeType.Node &&
                   pNode.Type != NodeType.Undefined)
                   return i;
			}
			return -1;
		}
		public Int32 NextID(Int32 nID)
		{
			for(Int32 i=nID+1; i<m_Nodes.Count; i++)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				if(pNode.Type != NodeType.Node &&
					pNode.Type != NodeType.Undefined)
					return i;
			}
			return -1;
		}
		public Int32 PrevID(Int32 nID)
		{
			for(Int32 i=nID-1; i>=0; i--)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
				if(pNode.Type != NodeType.Node &&
                   pNode.Type != NodeType.Undefined)
                   return i;
			}
			return -1;
		}
		public Int32 LastID()
		{
			for(Int32 i=m_Nodes.Count-1; i>=0; i--)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[i];
                if(pNode.Type != NodeType.Node &&
                   pNode.Type != NodeType.Undefined)
                   return i;
			}
			return -1;
		}

		// private, protected methods
		private void DrawMenuItem(object sender, DrawItemEventArgs e)
		{
			// Parses the index prefix from the item text, draws the entry's icon (checked or not)
			// beside the rest of the text, and appends " *" for a changed editor. Parent must have
			// been set, since its font is used.
			MenuItem pMenuItem = (MenuItem)sender;
			Int32 index = pMenuItem.Index;
			Font menuFont = m_wndParent.Font;
			String strText = pMenuItem.Text;
			Int32 nPos = strText.IndexOf(".");
			Int32 nID = Int32.Parse(strText.Substring(0,nPos));
			String strMenuName = strText.Substring(nPos+1);
			TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nID];
			Int32 nIconIndex = pNode.IconIndex;
			Bitmap bitmap = m_ControlTree.GetIcon(nIconIndex,pNode.Checked);
			if(pNode.Editor != null && pNode.Changed)
				strMenuName += " *";
			EEGControlsUtils.DrawMenuItem(bitmap, m_ControlTree.PictureSize,
				strMenuName, menuFont, e);
		}
		private void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			if(m_ControlTree == null)
				return;
			Size size = m_ControlTree.PictureSize;
			MenuItem pMenuItem = (MenuItem)sender;
			Font menuFont = m_wndParent.Font;
			SizeF sizeF = e.Graphics.MeasureString(pMenuItem.Text, menuFont);
			// Width is the measured text plus the icon width plus 4 pixels; height is the icon
			// height alone.
			e.ItemWidth = (Int32)(sizeF.Width + size.Width + 4);
			e.ItemHeight = (Int32)(size.Height);
		}

		private void MenuItemClick(object sender, EventArgs e)
		{
			MenuItem pMenuItem = (MenuItem)sender;
			String strText = pMenuItem.Text;
			Int32 nPos = strText.IndexOf(".");
			Int32 nID = Int32.Parse(strText.Substring(0,nPos));
			m_ControlTree.SelectNode(nID);
		}

		/// <summary>
		/// Consumes entries while their level is at least currLevel and returns at the first
		/// shallower one, leaving nIndex on it for the caller. The bFake rule of SetupTree is not
		/// applied here, so a child leaf appears only with a visible editor.
		/// </summary>
		private void SetupSubTree(TreeNode parentNode, MenuItem pMenu, ref Int32 nIndex, Int32 currLevel)
		{
			while(nIndex < m_Count)
			{
				TreeNodeDef pNode = (TreeNodeDef)m_Nodes[nIndex];
				NodeType type = pNode.Type;
				bool bIsNode = (type == NodeType.Node);
				Int32 nLevel = pNode.Level;
				bool bShow = (bIsNode ||
					(pNode.Editor != null && pNode.Editor.Visible));
				// A shallower entry ends this subtree whether or not it would be shown.
				if(nLevel < currLevel)
					return;
				if(bShow)
				{
					TreeNode pNewParentNode = m_ControlTree.CreateNode(parentNode,nIndex,pNode);
					MenuItem pNewMenu = null;
					if(pMenu != null)
					{
						String strMenuItem = nIndex.ToString()+"."+pNewParentNode.Text;
						pNewMenu = new MenuItem(strMenuItem);
						pNewMenu.OwnerDraw = true;
						pNewMenu.MeasureItem += new MeasureItemEventHandler(this.MeasureItem);
						pNewMenu.DrawItem += new DrawItemEventHandler(this.DrawMenuItem);
						pNewMenu.Click += new EventHandler(MenuItemClick);
						pNewMenu.Visible = true;
						pMenu.MenuItems.Add(pNewMenu);
					}
					++nIndex;
					if(bIsNode)
						SetupSubTree(pNewParentNode,pNewMenu,ref nIndex,currLevel+1);
				}
				else
					++nIndex;
			}
		}
		/// <summary>
		/// Adds one entry as a tree node and, when a parent menu is given, a matching menu item,
		/// without visiting any children.
		/// </summary>
		protected void AddNode(TreeNode parentNode, MenuItem parentMenu, Int32 nIndex, TreeNodeDef pNode)
		{
			NodeType type = pNode.Type;
			Int32 nLevel = pNode.Level;
			TreeNode pNewParentNode = m_ControlTree.CreateNode(parentNode,nIndex,pNode);
			MenuItem pNewMenu = null;
			if(parentMenu != null)
			{
				String strMenuItem = nIndex.ToString()+"."+pNewParentNode.Text;
				pNewMenu = new MenuItem(strMenuItem);
				pNewMenu.OwnerDraw = true;
				pNewMenu.MeasureItem += new MeasureItemEventHandler(this.MeasureItem);
				pNewMenu.DrawItem += new DrawItemEventHandler(this.DrawMenuItem);
				pNewMenu.Click += new EventHandler(MenuItemClick);
				pNewMenu.Visible = true;
				parentMenu.MenuItems.Add(pNewMenu);
			}
		}
		protected MenuItem GetMenuItem(Int32 nodeIndex)
		{
			if(m_Menu == null)
				return null;
			return FindMenuItem(m_Menu.MenuItems,nodeIndex);
		}
		/// <summary>
		/// Depth-first search that compares each item's parsed index prefix with nodeIndex and
		/// descends into sub-menus, returning null when nothing matches.
		/// </summary>
		private MenuItem FindMenuItem(Menu.MenuItemCollection pCollection, Int32 nodeIndex)
		{
			foreach(MenuItem pMenuItem in pCollection)
			{
				String strText = pMenuItem.Text;
				Int32 nPos = strText.IndexOf(".");
				Int32 nID = Int32.Parse(strText.Substring(0,nPos));
				if(nodeIndex == nID)
					return pMenuItem;
				if(pMenuItem.IsParent)
				{
					MenuItem pFoundMenuItem = FindMenuItem(pMenuItem.MenuItems, nodeIndex);
					if(pFoundMenuItem != null)
						return pFoundMenuItem;
				}
			}
			return null;
		}
	}
}
