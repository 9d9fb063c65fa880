/*
 * Tree node for an options tree: leaf nodes carry a UserControl page in Tag, branch nodes carry
 * nothing or an IOptionsModifiable, and the image indices mark the node kind and the active leaf.
 * Apply walks the tree and calls Apply on tagged pages that implement IOptionsAppliable.
 * ValidateNode defers to the page's own validation. BeginEdit turns on label editing in the owning
 * TreeView and records when editing started.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace EegAnalyzersB {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OptionsNode: TreeNode, IOptionsLeafNode {
        /// <summary>
        /// Image list positions: leaves use 1 normally and 0 when selected or active; branches use
        /// 2 in both states.
        /// </summary>
        private static readonly int CORE_NORMAL_IMAGE_INDEX = 1;
        private static readonly int CORE_SELECTED_IMAGE_INDEX = 0;
        private static readonly int BRANCH_NORMAL_IMAGE_INDEX = 2;
        private static readonly int BRANCH_SELECTED_IMAGE_INDEX = 2;

        private bool m_labelEdit = false;
		/// <summary>
		/// Environment.TickCount value in milliseconds, captured by BeginEdit; 0 until the first
		/// edit.
		/// </summary>
		private long m_beginEditTick = 0;
        private ContextMenuType m_menuType = ContextMenuType.Nothing;
        private bool m_branchNode = false;

        #region Properties: LabelEdit, BeginEditTick, MenuType and BranchNode
        /// <summary>
        /// Stored flag only, separate from TreeView.LabelEdit, which BeginEdit sets directly.
        /// </summary>
        public bool LabelEdit {
            get { return m_labelEdit; }
            set { m_labelEdit = value; }
        }
        public long BeginEditTick {
            get { return m_beginEditTick; }
        }

        public ContextMenuType MenuType {
            get { return m_menuType; }
            set { m_menuType = value; }
        }

        public bool BranchNode {
            get { return m_branchNode; }
            set { m_branchNode = value; }
        }
        #endregion

        #region Constructors
		public OptionsNode(UserControl item) {
			Tag = item;
			// A page whose own Tag is null is labelled General; PrintOptions sets its Tag to
			// Print, so its node reads Print.
			Text = (item.Tag == null) ? "General" : item.Tag.ToString();
			ImageIndex = CORE_NORMAL_IMAGE_INDEX;
			SelectedImageIndex = CORE_SELECTED_IMAGE_INDEX;
		}

        public OptionsNode(string name, UserControl item) {
            Tag = item;
            Text = name;
			ImageIndex = CORE_NORMAL_IMAGE_INDEX;
			SelectedImageIndex = CORE_SELECTED_IMAGE_INDEX;
        }

        public OptionsNode(string name) {
            Tag = null;
			BranchNode = true;
            Text = name;
			ImageIndex = BRANCH_NORMAL_IMAGE_INDEX;
			SelectedImageIndex = BRANCH_SELECTED_IMAGE_INDEX;
        }

        public OptionsNode(string name, IOptionsModifiable iModifiable) {
            Tag = iModifiable;
			BranchNode = true;
            Text = name;
			ImageIndex = BRANCH_NORMAL_IMAGE_INDEX;
			SelectedImageIndex = BRANCH_SELECTED_IMAGE_INDEX;
        }
        #endregion

        #region Apply
        public void Apply() {
            //
            // If Nodes count is 0 then apply node otherwise check children
            //
            if (Nodes.Count == 0) {
                // A childless node applies its own page if that page implements IOptionsAppliable.
                if (Tag is IOptionsAppliable) {
                    IOptionsAppliable node = Tag as IOptionsAppliable;
                    node.Apply();
                }
            } else {
                IEnumerator controlEnumerator = Nodes.GetEnumerator() as IEnumerator;
                while (controlEnumerator.MoveNext()) {
                    OptionsNode aNode = controlEnumerator.Current as OptionsNode;
                    // A child with an appliable tag is applied and its own children are not
                    // visited; only children without such a tag are recursed into.
                    if (aNode.Tag is IOptionsAppliable) {
                        IOptionsAppliable iModify = aNode.Tag as IOptionsAppliable;
                        iModify.Apply();
                    } else if (aNode.Nodes.Count > 0) {
                        // If node has children, then check children
                        aNode.Apply();
                    }
                }
            }
        }
        #endregion

        #region BeginEdit
		public void BeginEdit() {
            //
            // Setup TreeView
            //
            TreeView.LabelEdit = true;
            
            //
            // Because we pass OptionTreeNode which have custom 
            // properties we must use base class for editing.
            //
            base.BeginEdit();

            m_beginEditTick = Environment.TickCount;

        }
        #endregion

        #region UpdateActive
        /// <summary>
        /// UpdateActive
        /// </summary>
        /// <param name="activeNode">The currently active TreeNode.</param>
        /// <remarks>This will only work with a two level tree.</remarks>
        public void UpdateActive(OptionsNode activeNode) {
            IEnumerator controlEnumerator = Nodes.GetEnumerator();
            while (controlEnumerator.MoveNext()) {
                OptionsNode node = controlEnumerator.Current as OptionsNode;
                // The first child that has children of its own is handled recursively and the
                // method returns at once, so later siblings keep their old images.
                if (node.Nodes.Count > 0) {
                    node.UpdateActive(activeNode);
                    return;
                } else {
                    // Leaves switch between the selected and normal core images by reference
                    // comparison with activeNode.
                    if (node == activeNode) {
                        node.ImageIndex = CORE_SELECTED_IMAGE_INDEX;
                    } else {
                        node.ImageIndex = CORE_NORMAL_IMAGE_INDEX;
                    }
                }
            }
        }
        #endregion

        #region ValidateNode
        public bool ValidateNode() {
            // Pages that do not implement IOptionsLeafNode, and nodes without a Tag, count as
            // valid.
            IOptionsLeafNode iOptionsItem = Tag as IOptionsLeafNode;
            if (iOptionsItem == null) return true;
            return iOptionsItem.ValidateNode();
        }
        #endregion

    }
}
