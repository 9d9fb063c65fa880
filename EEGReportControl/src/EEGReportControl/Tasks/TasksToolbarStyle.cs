/*
 * Four task toolbar styles, where PrevNextUndo has value zero and so is the default.
 */
namespace EEGReportControl.Tasks {
    public enum TasksToolbarStyle {

        PrevNextUndo,

        NextUndo,

        MorePrevNextUndo,

        PrevDoneUndo

    }

}
