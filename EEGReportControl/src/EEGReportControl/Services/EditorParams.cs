/*
 * Abstract base for an editor's parameter set: it holds the parameters in an ArrayList and a link
 * to the editor, and leaves comparing, copying and resetting to subclasses, with CreateParams
 * storing the editor before calling ResetParamsToDefaults.
 */
using System.Collections;
using System.Xml.Serialization;

namespace EEGReportControl.Services
{
    public abstract class EditorParams
    {
        protected ArrayList m_ParamsStack = new ArrayList();
        private EditorImpl m_Editor = null;

        public abstract bool CompareParams(EditorParams p);
        public abstract void ResetParamsToDefaults();

        public abstract void CopyTo(EditorParams p);

        [XmlIgnore]
        public EditorImpl Editor { get => m_Editor; set => m_Editor = value; }

        public bool IsEmpty() { return m_ParamsStack.Count == 0; }
        [XmlIgnore]
        public ArrayList Params { get => m_ParamsStack; }

        public virtual void CreateParams(EditorImpl editor)
        {
            m_Editor = editor;
            this.ResetParamsToDefaults();
        }

        public virtual void UseAsTemplate() { }
    }
}
