/*
 * Flattens a whole template tree into a Templates array plus a default node path, forming the root
 * object that is written and read as XML.
 */
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class TemplateSettings
    {
        public Template[] Templates;
        public TemplateNode DefaultNode;

        public TemplateSettings(): base()
        {
        }

        public TemplateSettings(TreeView treeView, string defaultNodePath)
        {
            TreeNodeCollection tnc = treeView.Nodes;
            // GetNodeCount(true) counts nodes at every depth, so the array exactly fits the
            // depth-first walk below, which stores each parent before its children.
            int count = treeView.GetNodeCount(true);
            Templates = new Template[count];
            int ii = 0;
            FillUpTemplates(ref Templates, ref ii, tnc);

            // If default node is not specified use the first tree node as the default one
            if (defaultNodePath == null || defaultNodePath == "")
            {
                // With no path given and an empty tree, the null or empty value passes straight
                // through to DefaultNode.
                if (treeView.Nodes.Count > 0)
                {
                    defaultNodePath = treeView.Nodes[0].FullPath;
                }
            }

            DefaultNode = new TemplateNode(defaultNodePath);
        }

        private void FillUpTemplates(ref Template[] templates, ref int ii, TreeNodeCollection nodes)
        {
            foreach (TreeNode tn in nodes)
            {
                templates[ii++] = new Template(tn);
                FillUpTemplates(ref templates, ref ii, tn.Nodes);
            }
        }
    }
}
