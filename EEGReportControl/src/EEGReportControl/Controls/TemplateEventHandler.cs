/*
 * Delegate type for callbacks handed the selected Windows Forms tree node.
 */
using System.Windows.Forms;



namespace EEGReportControl.Controls {
    public delegate void TemplateEventHandler( TreeNode selectedNode );

}
