/*
 * A user control that puts a caption bar above a tree of group nodes and leaves, builds composite
 * icons for the tree, and routes tree selection through an editors array. Clear must run before
 * CreateNode. It sets the picture width and the number of pictures per node from ShowChecks and
 * ShowArrow, adds the default node and leaf icons as icons 0 and 1, and locks those options.
 * CreateNode appends any custom icon and sets each node's image indexes as icon index times
 * pictures per node, plus an offset. Mouse and keyboard selection are checked by the editors
 * array, and caption and close clicks are raised again as this control's events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGReportControl.Services;

namespace EEGReportControl.Controls
{
	public class ControlTree : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Offsets inside one icon's run of images in m_ImageList. MakeIcon adds the plain image
        /// first (0), then the check image if checks are shown, then the arrow image if the arrow
        /// is shown.
        /// </summary>
        private enum TIconIndex { Normal = 0, Checked = 1, Selected = 1, SelectedWithCheck = 2 };

		#region fields and constructor
        private ControlCaption m_ControlCaption;
		private System.Windows.Forms.TreeView m_TaskTree;
		private System.Windows.Forms.ImageList m_ImageListIcons;
        private System.Windows.Forms.ToolTip toolTip1;

		#region fields of previous view
        private System.Windows.Forms.ImageList m_ImageList;
        private System.ComponentModel.IContainer components;
        private bool m_ShowChecks = false;
        private bool m_ShowArrow = false;
        private System.Drawing.Size m_IconSize;
        /// <summary>
        /// Set by Clear and CreateNode. Once it is true, the ShowChecks, ShowArrow and IconSize
        /// setters ignore new values, because the image list is already laid out for the old ones.
        /// </summary>
        private bool m_NoChanges = false;

        /// <summary>
        /// Size of each image in m_ImageList. It is twice IconSize wide when checks or the arrow
        /// are shown, so an overlay fits to the left of the icon.
        /// </summary>
        private System.Drawing.Size m_PictureSize;
        private int m_PicturesPerNode;
        /// <summary>
        /// Number of icons added by MakeIcon, not images. Each icon takes m_PicturesPerNode images.
        /// </summary>
        private int m_ImageCount;
        private System.Drawing.Bitmap m_IconNode;
        private System.Drawing.Bitmap m_IconLeaf;
        private System.Drawing.Bitmap m_IconArrow;
        private System.Drawing.Bitmap m_IconCheck;
        private EditorsArray m_EditorsArray = null;
        /// <summary>
        /// While true, BeforeSelect lets any selection through without asking the editors array.
        /// </summary>
        private bool m_BeforeSelectBlocked = false;
        /// <summary>
        /// Guards m_TaskTree_Enter against running again while it is already reselecting.
        /// </summary>
        private bool m_Reselecting = false;

		#endregion

        // The event that will fire after caption click
        [Description("Fired when the Caption is clicked."), Category("Action")]
        public event System.EventHandler CaptionClicked;

        // The method that will fire the event
        protected virtual void OnCaptionClicked(Object sender, EventArgs e)
        {
            // Check if there are any Subscribers
            if (CaptionClicked != null)
            {
                // Call the Event
                CaptionClicked(sender,e);
            }
        }

        // The event that will fire after close clicked
        [Description("Fired when the Close button is clicked."), Category("Action")]
        public event System.EventHandler CloseClicked;

        // The method that will fire the event
        protected virtual void OnCloseClicked(Object sender, EventArgs e)
        {
            // Check if there are any Subscribers
            if (CloseClicked != null)
            {
                // Call the Event
                CloseClicked(sender,e);
            }
        }

        /// <summary>
        /// Editor index found by BeforeSelect and applied by AfterSelect; -1 means the selection
        /// was refused.
        /// </summary>
        private int m_editorToSelect = -1;

		public ControlTree()
		{
			// The designer members must exist before Initialize sets the icon sizes.
			InitializeComponent();
            // other fields are initialized
            this.Initialize();
		}

		#endregion

		#region protected methods

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlTree));
            this.m_TaskTree = new System.Windows.Forms.TreeView();
            this.m_ImageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ControlCaption = new EEGReportControl.Controls.ControlCaption();
            this.SuspendLayout();
            // 
            // m_TaskTree
            // 
            this.m_TaskTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TaskTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TaskTree.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_TaskTree.FullRowSelect = true;
            this.m_TaskTree.HideSelection = false;
            this.m_TaskTree.ImageIndex = -1;
            this.m_TaskTree.Location = new System.Drawing.Point(0, 20);
            this.m_TaskTree.Name = "m_TaskTree";
            this.m_TaskTree.SelectedImageIndex = -1;
            this.m_TaskTree.ShowRootLines = false;
            this.m_TaskTree.Size = new System.Drawing.Size(208, 284);
            this.m_TaskTree.TabIndex = 1;
            this.m_TaskTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_TaskTree_KeyDown);
            this.m_TaskTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_TaskTree_AfterSelect);
            this.m_TaskTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_TaskTree_BeforeSelect);
            this.m_TaskTree.Enter += new System.EventHandler(this.m_TaskTree_Enter);
            // 
            // m_ImageListIcons
            // 
            this.m_ImageListIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ImageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageListIcons.ImageStream")));
            this.m_ImageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_ControlCaption
            // 
            this.m_ControlCaption.Active = false;
            this.m_ControlCaption.ActiveBackground = System.Drawing.SystemColors.Control;
            this.m_ControlCaption.ActiveForecolor = System.Drawing.SystemColors.ControlText;
            this.m_ControlCaption.Caption = "Caption";
            this.m_ControlCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ControlCaption.Location = new System.Drawing.Point(0, 0);
            this.m_ControlCaption.Name = "m_ControlCaption";
            this.m_ControlCaption.ShowCloseButton = true;
            this.m_ControlCaption.Size = new System.Drawing.Size(208, 18);
            this.m_ControlCaption.TabIndex = 2;
            this.m_ControlCaption.CloseClicked += new System.EventHandler(this.buttonClose_Click);
            this.m_ControlCaption.CaptionClicked += new System.EventHandler(this.m_ControlCaption_Click);
            // 
            // ControlTree
            // 
            this.Controls.Add(this.m_ControlCaption);
            this.Controls.Add(this.m_TaskTree);
            this.Name = "ControlTree";
            this.Size = new System.Drawing.Size(208, 304);
            this.ResumeLayout(false);

		}
		#endregion

		#region public methods

		// properties

        [Description("Specifies background color for active caption."), Category("Caption appearance")]
        public Color ActiveBackground
        {
            // The caption properties below only pass values to and from m_ControlCaption; this
            // control keeps no copy.
            get { return m_ControlCaption.ActiveBackground; }
            set { m_ControlCaption.ActiveBackground = value; }
        }

        [Description("Specifies forecolor for active caption."), Category("Caption appearance")]
        public Color ActiveForecolor
        {
            get { return m_ControlCaption.ActiveForecolor; }
            set { m_ControlCaption.ActiveForecolor = value; }
        }

        [Description("Shows close button."), Category("Caption appearance")]
        public bool ShowCloseButton
        {
            get { return m_ControlCaption.ShowCloseButton; }
            set { m_ControlCaption.ShowCloseButton = value; }
        }

        [Description("Shows arrow at current node."), Category("Tree appearance")]
        public bool ShowArrow
        {
            get { return m_ShowArrow; }
            // Ignored after Clear or CreateNode has run, so set it before filling the tree.
            set { if(! m_NoChanges) m_ShowArrow = value; }
        }

        public ControlCaption TaskCaption { get { return m_ControlCaption; } }
        [Description("Specifies the text of caption."), Category("Caption")]
        public string Caption
        {
            get { return m_ControlCaption.Caption; }
            set { m_ControlCaption.Caption = value; }
        }	

        [Description("Specifies status of caption."), Category("Active")]
        public bool Active
        {
            get { return m_ControlCaption.Active; }
            set { m_ControlCaption.Active = value; }
        }

        [Description("Shows checks at comleted node."), Category("ShowChecks")]
        public bool ShowChecks
        {
            get { return m_ShowChecks; }
            set { if (!m_NoChanges) m_ShowChecks = value; }
        }

        [Description("Size of node bitmap."), Category("IconSize")]
        public Size IconSize
        {
            get { return m_IconSize; }
            set { if (!m_NoChanges)m_IconSize = value; }
        }

        public Size PictureSize
        { 
            get { return m_PictureSize;}
        }

        public TreeView TaskTree 
        { 
            get { return m_TaskTree;}
        }

        /// <summary>
        /// Must be set before the tree gets focus, a selection or Home/End/Up/Down keys. The Enter
        /// and select handlers use it without a null check.
        /// </summary>
        public EditorsArray EditorsArray
        {
            set
            {
                m_EditorsArray = value;
            }
        }

        public bool BeforeSelectBlocked
        {
            set
            {
                m_BeforeSelectBlocked = value;
            }
        }
		/// <summary>
		/// Returns the composite image for icon nodeIndex. For example, with checks and arrow (3
		/// pictures per node), icon 2 checked gives image 2*3+1 = 7. An index outside the icons
		/// added so far returns null.
		/// </summary>
		public Bitmap GetIcon(int nodeIndex,  bool Checked)
		{
            if ((nodeIndex <0) || (nodeIndex >= m_ImageCount))
                return null;

            int iconIndex = nodeIndex * m_PicturesPerNode;
            if (Checked && m_ShowChecks) iconIndex++;
            return (Bitmap)m_ImageList.Images[iconIndex];
		}

        /// <summary>
        /// Does nothing unless checks are shown. With checks on, the checked image is offset 1.
        /// When the arrow is also shown, the selected image is offset 2, which MakeIcon filled with
        /// the arrow image whether or not the node is checked.
        /// </summary>
        public void SetCheck(int nodeID, bool bCheck)
        {
            if (!m_ShowChecks)
                return;

            TreeNode node = GetNode(nodeID);
            if (node == null)
                return;

            TreeTag tag = (TreeTag)node.Tag;

            int iconIndex = tag.IconIndex;

            if (bCheck)
            {
                node.ImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.Checked;
                if (!m_ShowArrow)
                    node.SelectedImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.Checked;
                else
                    node.SelectedImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.SelectedWithCheck;
            }
            else
            {
                node.ImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.Normal;
                if (!m_ShowArrow)
                    node.SelectedImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.Normal;
                else
                    node.SelectedImageIndex = iconIndex*m_PicturesPerNode + (int)TIconIndex.SelectedWithCheck;
            }
            // Blue marks a node whose check state has been set, whichever way.
            node.ForeColor = Color.Blue;
        }

        /// <summary>
        /// Rebuilds the node text from the editor name and appends " *" when changed. Nodes without
        /// an editor, such as group nodes, keep their text.
        /// </summary>
        public void SetChanged(int nodeID, bool bChanged) 
        {
            TreeNode node = GetNode(nodeID);
            if (node == null)
                return;
            TreeTag tag = node.Tag as TreeTag;
            if(tag.Editor == null)
                return;
            EditorImpl editor = tag.Editor;
            string text = editor.NameNoAmpersand;
            if (bChanged)
                text += " *";

            node.Text = text;
        }

        /// <summary>
        /// Starts a new tree. The built-in icons are read from m_ImageListIcons only on the first
        /// call. The tree and image list are emptied, and the image size is fixed by the current
        /// options. For example, a 20x20 icon with checks and arrow gives 40x20 pictures and 3 per
        /// node. The default node and leaf icons then become icons 0 and 1.
        /// </summary>
        public void Clear() 
        {
            if (m_IconNode == null)
            {
                // initialize local icons
                m_IconNode  = (System.Drawing.Bitmap) m_ImageListIcons.Images[3];
                m_IconLeaf  = (System.Drawing.Bitmap) m_ImageListIcons.Images[2];
                m_IconArrow = (System.Drawing.Bitmap) m_ImageListIcons.Images[0];
                m_IconCheck = (System.Drawing.Bitmap) m_ImageListIcons.Images[1];
            }

            // clear the tree 
            m_TaskTree.Nodes.Clear();
            // reset all icons
            m_ImageList.Images.Clear();
            // reset counter of images
            m_ImageCount = 0;
            // attach image list to tree view
            m_TaskTree.ImageList = m_ImageList;
            // initialize picture size
            m_PictureSize = m_IconSize;
            // initialize pictures per node
            m_PicturesPerNode = 1;
            // correct picture size and pictures per node
            // according to check and arrow options
            if(m_ShowChecks || m_ShowArrow)
            {
                m_PictureSize.Width = 2*m_PictureSize.Width;
                if (m_ShowChecks)
                    m_PicturesPerNode ++;
                if (m_ShowArrow)
                    m_PicturesPerNode ++;
            }
            // The image size must be set before MakeIcon adds images, and all later images share
            // it.
            m_ImageList.ImageSize = m_PictureSize;

            // initialize editors icons
            this.MakeIcon(true, m_IconNode);
            this.MakeIcon(false, m_IconLeaf);
            
            // prohibit changes of icon options
            m_NoChanges = true;
        }

        public TreeNode CreateNode(TreeNode nodeParent, int nIndex, TreeNodeDef nodeDef)
        {
            // Undefined definitions create no node and return null.
            if(nodeDef.Type == NodeType.Undefined)
                return null;
            TreeNode newTreeNode = new TreeNode();
            EditorImpl editor = null;
            int iconIndex = 0;
            Bitmap iconNode = null;

            switch(nodeDef.Type)
            {
            case NodeType.Node:
                newTreeNode.Text = nodeDef.NameNoAmpersand;
                iconNode = nodeDef.Icon;
                break;
            case NodeType.Leaf:
                editor = nodeDef.Editor;
                newTreeNode.Text = nodeDef.NameNoAmpersand;
                // A leaf uses its editor's own icon only when NSamplesMax is 0; otherwise it falls
                // back to the default leaf icon.
                if(editor.NSamplesMax == 0)
                    iconNode = editor.Icon;
                break;
            }

            if (iconNode == null)
            {
                switch(nodeDef.Type)
                {
                case NodeType.Node:
                    iconIndex = 0; break;
                case NodeType.Leaf:
                    iconIndex = 1; break;
                }
            }
            else
            {
                // A custom icon is appended and becomes the last icon. Right after Clear, the
                // first custom icon gets index 2; with 3 pictures per node its images are 6, 7 and
                // 8.
                this.MakeIcon(nodeDef.Type == NodeType.Node, iconNode);
                iconIndex = m_ImageCount - 1;
            }
            // The icon index is written back to the definition and stored in the tag, where
            // SetCheck reads it later.
            nodeDef.IconIndex = iconIndex;
            newTreeNode.ImageIndex = iconIndex*m_PicturesPerNode;
            // The selected image is the plain one without the arrow. With the arrow it is offset 1
            // when checks are off and offset 2 when checks are on, matching the order MakeIcon
            // used.
            if(!m_ShowArrow)
                newTreeNode.SelectedImageIndex = iconIndex*m_PicturesPerNode;
            else if(!m_ShowChecks)
                newTreeNode.SelectedImageIndex = iconIndex*m_PicturesPerNode + 1;
            else
                newTreeNode.SelectedImageIndex = iconIndex*m_PicturesPerNode + 2;
             
            // The tag's index is the ID that GetNode, FindNodeByIDInTree and BeforeSelect use to
            // match the node to the editors array.
            TreeTag Tag = new TreeTag(nIndex, iconIndex, nodeDef.Type == NodeType.Node, editor);
            newTreeNode.Tag = Tag;
            if (nodeParent != null)
                // add node to its parent
                nodeParent.Nodes.Add(newTreeNode);
            else
                // add root node to the tree
                m_TaskTree.Nodes.Add(newTreeNode);

            m_NoChanges = true;
            return newTreeNode; 
        }

        /// <summary>
        /// Returns the first node in depth-first order whose tag index equals nodeID, or null if
        /// none matches.
        /// </summary>
        public TreeNode GetNode(int nodeID)
        {
            TreeNode pNode = null;
            if (this.FindNodeByID(nodeID, ref pNode))
                return pNode;
            return null;
        }

        public void EnableTree(bool enable)
        {
            m_TaskTree.Enabled = enable;
            if(enable)
                m_TaskTree.BackColor = Color.White;
            else
                m_TaskTree.BackColor = Color.FromKnownColor(KnownColor.InactiveBorder);
        }

        /// <summary>
        /// Asks the editors array to select its current selection again, so the tree and the
        /// editors array agree.
        /// </summary>
        public void ReselectSelectedNode()
        {
            int index = m_EditorsArray.SelectedNodeIndex;
            m_EditorsArray.SelectNode(index);
        }
		#endregion

		#region event handlers

        private void m_TaskTree_Enter(object sender, EventArgs e)
        {
            // Entering the tree selects the current editor again, so the tree and the editors
            // array agree. Taking the editor's form out of the panel can hand the focus back to
            // the tree at once (Mono does): that Enter is not handled again.
            if (m_Reselecting)
                return;
            // The flag is set before the try so that finally always clears it, even if
            // ReselectSelectedNode throws.
            m_Reselecting = true;
            try
            {
                this.ReselectSelectedNode();
            }
            finally
            {
                m_Reselecting = false;
            }
        }

        private void m_TaskTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if(m_BeforeSelectBlocked)
                return;
            // The editors array searches downward from this node's index for an index it can
            // select. -1 cancels the tree selection, so the highlight does not move.
            TreeTag tag = (TreeTag)e.Node.Tag;
            m_editorToSelect = m_EditorsArray.CanSelectNode(tag.Index, Direction.Down);
            if (m_editorToSelect == -1)
                e.Cancel = true;
        }

        private void m_TaskTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // While AfterSelect applies the stored index, BeforeSelect is bypassed, so any tree
            // selection that SelectValidNode causes does not overwrite m_editorToSelect.
            m_BeforeSelectBlocked = true;
            m_EditorsArray.SelectValidNode(m_editorToSelect);
            m_BeforeSelectBlocked = false;
        }

        private void m_TaskTree_KeyDown(object sender, KeyEventArgs e)
        {
            // return right away if there is no editors array
            if(m_EditorsArray == null)
                return;
            // use keyboard indirectly on editors array in order to select
            // a valid node with available editor
            int id = -1;
            // Arrow keys go to the editors array instead of the tree. It skips to the nearest
            // selectable index above or below the current one.
            switch(e.KeyCode)
            {
            case Keys.Home:
                id = m_EditorsArray.FirstID();
                m_EditorsArray.SelectNode(id);
                break;
            case Keys.End:
                id = m_EditorsArray.LastID();
                m_EditorsArray.SelectNode(id);
                break;
            case Keys.Down:
                id = m_EditorsArray.SelectedNodeIndex + 1;
                id = m_EditorsArray.CanSelectNode(id, Direction.Down); 
                if(id != -1)
                    m_EditorsArray.SelectValidNode(id);
                break;
            case Keys.Up:
                id = m_EditorsArray.SelectedNodeIndex - 1;
                id = m_EditorsArray.CanSelectNode(id, Direction.Up); 
                if(id != -1)
                    m_EditorsArray.SelectValidNode(id);
                break;
            }
            // Keys that found no index, and every other key, stay unhandled, so the tree view
            // still processes them.
            if(id != -1)
                e.Handled = true;
        }

        private void m_ControlCaption_Click(object sender, EventArgs e)
        {
            OnCaptionClicked(sender, e);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            OnCloseClicked(sender, e);
        }
		#endregion

        #region private methods
        private void Initialize()
        {
            // Default icon size, used until IconSize is set before the first Clear.
            m_IconSize.Width = 20;
            m_IconSize.Height = 20;
            m_PictureSize = m_IconSize;
            m_PicturesPerNode = 1;
        }

        /// <summary>
        /// Adds the images for one icon in TIconIndex order and counts it as one icon. Without
        /// checks or arrow the raw icon is added as it is. Otherwise each image is composed by
        /// DrawIcon.
        /// </summary>
        private void MakeIcon(bool bIsNode, Bitmap pIconNode)
        {
            if (!m_ShowChecks && !m_ShowArrow)
                this.m_ImageList.Images.Add(GetIcon(bIsNode, pIconNode));
            else 
            {
                Image image;
                if(m_ShowChecks && !m_ShowArrow)
                {
                    image = DrawIcon(null, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                    image = DrawIcon(m_IconCheck, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                }
                else if(!m_ShowChecks && m_ShowArrow)
                {
                    image = DrawIcon(null, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                    image = DrawIcon(m_IconArrow, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                }
                else
                {
                    image = DrawIcon(null, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                    image = DrawIcon(m_IconCheck, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                    image = DrawIcon(m_IconArrow, GetIcon(bIsNode, pIconNode));
                    this.m_ImageList.Images.Add(image);
                }
            }
            m_ImageCount ++;
        }

        private Bitmap DrawIcon(Bitmap pIcon1, Bitmap pIcon2)
        {
            // The overlay (check or arrow) is drawn at the left, and the icon at x =
            // IconSize.Width. With a 20-pixel icon it sits at x 20 in a 40-pixel picture. A null
            // overlay leaves the left half transparent.
            Bitmap newIcon = new Bitmap(m_PictureSize.Width, m_PictureSize.Height); 
            Graphics g = Graphics.FromImage(newIcon);
            g.Clear(Color.Transparent);
            if(pIcon1 != null)
                g.DrawImage(pIcon1, 0, 0);
            g.DrawImage(pIcon2, m_IconSize.Width, 0);
            // The Graphics object is disposed here; the returned bitmap is owned by the caller,
            // which adds it to the image list.
            g.Dispose();
            return newIcon;
        }

        /// <summary>
        /// A null icon falls back to the built-in node or leaf icon that Clear loaded.
        /// </summary>
        private Bitmap GetIcon(bool bIsNode,Bitmap pIconNode)
        {
            if (pIconNode != null)
                return pIconNode;
            if (bIsNode)
                return m_IconNode;
            else
                return m_IconLeaf;
        }

        private bool FindNodeByID(int nID, ref TreeNode pNode)
        {
            return FindNodeByIDInTree(nID, m_TaskTree.Nodes, ref pNode);
        }

        /// <summary>
        /// Pre-order depth-first search that stops at the first match. It expects every node to
        /// carry a TreeTag.
        /// </summary>
        private bool FindNodeByIDInTree(int nID, TreeNodeCollection pTree, ref TreeNode pNode)
        {
            foreach (TreeNode pEachTreeNode in pTree)
            {
                TreeTag pTreeTag = pEachTreeNode.Tag as TreeTag;
                if (pTreeTag.Index == nID)
                {
                    pNode = pEachTreeNode;
                    return true;
                }
                if ((pEachTreeNode.Nodes.Count > 0) && FindNodeByIDInTree(nID, pEachTreeNode.Nodes, ref pNode))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Searches from pNode along its siblings. A group node is searched through its first
        /// child: a leaf child is returned at once, and a group child is searched recursively. A
        /// leaf sibling other than the start is returned. The search never climbs to the parent, so
        /// it returns false when the siblings run out.
        /// </summary>
        private bool GetNextLeafInTree(ref TreeNode pNode)
        {
            if(pNode == null)
                return false;
            TreeTag pTreeTag = null; 
            TreeNode pEachTreeNode = pNode;
            while (pEachTreeNode != null)
            {
                pTreeTag = pEachTreeNode.Tag as TreeTag;
                if (pTreeTag.IsNode)
                {
                    if (pEachTreeNode.Nodes.Count > 0)
                    {
                        TreeNode pNodeNow = pEachTreeNode.Nodes[0];
                        pTreeTag = pNodeNow.Tag as TreeTag;
                        if (pTreeTag.IsNode)
                        {
                            if (GetNextLeafInTree(ref pNodeNow))
                            {
                                pNode = pNodeNow;
                                return true;
                            }
                        }
                        else
                        {
                            pNode = pNodeNow;
                            return true;
                        }
                    }
                    pEachTreeNode = pEachTreeNode.NextNode;
                }
                else
                {
                    // The starting leaf itself is skipped, so a leaf start yields the next leaf
                    // rather than itself.
                    if (pEachTreeNode == pNode)
                        pEachTreeNode = pEachTreeNode.NextNode;
                    else
                    {
                        pNode = pEachTreeNode;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
	}
}
