/*
 * Captures one template tree node for XML storage: its full path plus a copy of the parameter
 * array held in the node's Tag.
 */
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class Template
    {
        public EEGReportControl.Services.EditorParams[] Params;
        public string NodePath = "";

        public Template()
        {
        }

        public Template(TreeNode treeNode)
        {
            NodePath = treeNode.FullPath;
            // Tag must be null or an EditorParams array, or the cast throws; a missing or empty
            // array leaves Params null.
            EEGReportControl.Services.EditorParams[] tna = (EEGReportControl.Services.EditorParams[])treeNode.Tag;
            if (tna == null || tna.Length == 0)
            {
                return;
            }
            Params = new EEGReportControl.Services.EditorParams[tna.Length];
            for (int i = 0; i < tna.Length; i++)
            {
                Params[i] = tna[i];
            }
        }
    }
}
