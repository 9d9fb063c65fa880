/*
 * Builds one node of an options tree: a leaf carries a UserControl page in Tag, and a branch
 * carries no page or an IOptionsModifiable. Apply walks the children and calls Apply on every tag
 * that implements IOptionsAppliable. UpdateActive marks the active leaf through ImageIndex, using
 * 0 for active and 1 for inactive, while branches use image 2. ValidateNode passes the check to
 * the tag.
 */
using System;
using System.Windows.Forms;

namespace EegAnalyzers
{
	/// <summary>
	/// Summary description for OptionsNode.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class OptionsNode : TreeNode, IOptionsLeafNode
	{
		private bool		m_labelEdit		= false;
		/// <summary>
		/// Set only by BeginEdit, from Environment.TickCount, so callers can tell how long ago
		/// editing started.
		/// </summary>
		private long		m_beginEditTick = 0;

		private ContextMenuType m_menuType = ContextMenuType.ItemNormal;
		private bool			m_branchNode = false;

		public bool LabelEdit
		{ 
			get { return m_labelEdit; }
			set { m_labelEdit = value; }
		}
		public long BeginEditTick
		{
			get { return m_beginEditTick; }
		}
		
		public ContextMenuType MenuType
		{
			get { return m_menuType; }
			set { m_menuType = value; }
		}
		
		public bool BranchNode
		{ 
			get { return m_branchNode; }
			set { m_branchNode = value; }
		}

		#region Construction

		public OptionsNode (UserControl item)
		{
			Tag = item;
			// The page's own Tag gives the label, and a page with a null Tag is labelled
			// "General".
			Text = (item.Tag != null ? item.Tag.ToString () : "General");
			ImageIndex = 1;
			SelectedImageIndex = 0;
		}
		public OptionsNode (string name, UserControl item)
		{
			Tag = item;
			Text = name;
			ImageIndex = 1;
			SelectedImageIndex = 0;
		}
		/// <summary>
		/// A branch shows image 2 whether or not it is selected.
		/// </summary>
		public OptionsNode (string name)
		{
			Tag = null;
			BranchNode = true;
			Text = name;
			ImageIndex = 2;
			SelectedImageIndex = 2;
		}
		public OptionsNode(string name, IOptionsModifiable iModifiable)
		{
			Tag = iModifiable;
			BranchNode = true;
			Text = name;
			ImageIndex = 2;
			SelectedImageIndex = 2;
		}
		#endregion 
		/// <summary>
		/// A node with no children applies its own tag. Otherwise each direct child is applied, and
		/// a child whose tag is appliable has its own children skipped; the rest recurse if they
		/// have children. Every child must be an OptionsNode, or the cast throws.
		/// </summary>
		public void Apply ()
		{
			if (Nodes.Count == 0)
			{
				if (Tag is IOptionsAppliable)
					((IOptionsAppliable) Tag).Apply ();
			}
			else
			{
				System.Collections.IEnumerator e = Nodes.GetEnumerator ();
				while (e.MoveNext ())
				{
					OptionsNode n = ((OptionsNode) e.Current);
					if (n.Tag is IOptionsAppliable)
						((IOptionsAppliable) n.Tag).Apply ();
					else if (n.Nodes.Count > 0)
						n.Apply ();
					
				}
			}
		}

		/// <summary>
		/// TreeNode.BeginEdit throws unless the owning TreeView has LabelEdit on, so it is switched
		/// on first. The node must already sit in a tree, since TreeView is read here.
		/// </summary>
		public void BeginEdit ()
		{
			this.TreeView.LabelEdit = true;
			base.BeginEdit ();
			m_beginEditTick = Environment.TickCount;
		}
		/// <summary>
		/// Leaves at this level get image 0 if they are activeNode and 1 otherwise. The walk
		/// descends into the first child that has children and returns from there, so siblings
		/// after that child keep their images.
		/// </summary>
		public void UpdateActive (OptionsNode activeNode)
		{
			System.Collections.IEnumerator e = Nodes.GetEnumerator ();
			while (e.MoveNext ())
			{
				OptionsNode n = ((OptionsNode) e.Current);
				if (n.Nodes.Count > 0)
				{
					n.UpdateActive (activeNode);
					return;
				}
				else
				{
					if (n == activeNode)
						n.ImageIndex = 0;
					else
						n.ImageIndex = 1;
				}
			}
		}
		/// <summary>
		/// A null tag, or a tag that is not an IOptionsLeafNode, counts as valid.
		/// </summary>
		public bool ValidateNode ()
		{
			IOptionsLeafNode leaf = Tag as IOptionsLeafNode;
			if (leaf == null)
				return true;
			return leaf.ValidateNode ();
		}
	}
}
