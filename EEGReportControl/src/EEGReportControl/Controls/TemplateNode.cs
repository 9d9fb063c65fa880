/*
 * Holds one tree node path as a settable string; it stores where the default template sits when
 * the settings are serialized.
 */
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    public class TemplateNode
    {
        private string m_NodePath = "";
        public string NodePath
        {
            get { return m_NodePath; }
            set { m_NodePath = value;}
        }

        public TemplateNode()
        {
        }

        public TemplateNode(string nodePath)
        {
            m_NodePath = nodePath;
        }
    }
}
