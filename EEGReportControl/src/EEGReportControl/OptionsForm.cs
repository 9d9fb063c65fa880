/*
 * Describes an option document's Ok, Undo and combo-leave actions, and an option form's buttons
 * and their setup.
 */
using EEGControls;

namespace EEGReportControl
{
	public interface IOptionDoc
	{
		void ClickOk();
		void ClickUndo();
		void ComboBoxLeave(string fldName);
	}
	
	public interface IOptionForm
	{
		ControlOptionButtons OptionButtons{get;}
		void SetupButtons(EegReportControl eegReportControl);
	}
}
