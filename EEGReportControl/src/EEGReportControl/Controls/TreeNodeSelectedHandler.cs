/*
 * Delegate taking the previous and the new tree node, returning a boolean.
 */
using System.Windows.Forms;



namespace EEGReportControl.Controls {
    public delegate bool TreeNodeSelectedHandler( TreeNode oldNode, TreeNode newNode );

}
