using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EegAnalyzersB
{
    // Enables OptionsNode to modify itself:
    // change label, be deleted, create a new OptionsNode clone
   [ComVisible(false)]
    public interface IOptionsModifiable
    {
        // With help of this interface modifiable class can change own 
        // TreeNode text (node is the tree node whose label changed). E.g.:
        // <code>
        // TreeNode node = OptionsTreeView.SelectedNode;
        // node.Text = newLabel;
        // </code>
        void ChangeNodeLabel(TreeNode node, string label);


        // With help of this interface modifiable class describes 
        // what to do when it should be deleted (path: the node's FullPath split on the separator). E.g.:
        // <code>
        // node.Parent.Nodes.Remove(node);
        // </code>
        void Delete(string[] path);


        // With help of this interface modifiable class creates a copy of itself,
        // add it to option tree(parentNode) with name nodeName and returns this copy.
        // E.g.:
        // <code>
        // TreeNode node = new TreeNode(nodeName, createNode.CreateNewNodeForTree(false));
        // parentNode.Nodes.Add(node);
        // return node as OptionsNode;
        // </code>
        OptionsNode CreateNew(TreeNode parentNode, string nodeName);

        
        /// <summary>
        /// Upper bound on how many nodes may be created by CreateNew.
        /// </summary>
        int MaxLimit
        {
            get;
            set;
        }
    }
}
