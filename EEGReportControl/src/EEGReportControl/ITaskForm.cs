/*
 * Describes what a task form exposes: its task buttons, its owning editor, button setup against
 * the report control, and combo lookup by name.
 */
using EEGServices;
using EEGControls;

namespace EEGReportControl
{
	public interface ITaskForm
	{
		ControlTaskButtons TaskButtons { get; }
        EditorImpl ParentDoc { get; }

		void SetupButtons(EegReportControl eegReportControl);
		DBComboBox GetComboByCboName(string cboName);
	}
}
