/*
 * Supplies a placeholder editor that shows a FormEmpty in the control's editor panel.
 */
using EEGReportControl.Controls;

namespace EEGReportControl.Tasks
{
    public class EditorEmpty : Services.EditorImpl
    {
        public EditorEmpty() { }
        /// <summary>
        /// Sets only the control, form and panel, without calling the base CreateEditor.
        /// </summary>
        public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
        {
            EegReportControl = eegReportControl;
            m_editorForm = new FormEmpty(this);
            EditorsPanel = eegReportControl.EditorPanel;
        }
        public override bool ShowEditorForm() 
        {
            return base.ShowEditorForm();
        }
    }
}
