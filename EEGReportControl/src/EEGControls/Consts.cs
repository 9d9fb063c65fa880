/*
 * Declares shared delegate signatures and enumerations for the report control. The delegates in
 * EEGControls cover combo value changes, tree node selection and a parameterless print callback.
 * The EEGReportControl enums list exam modes, SQL value kinds, data set kinds, fill-mode selectors
 * and task and option button positions, together with save and archive callbacks.
 */
using System;
using System.Windows.Forms;

namespace EEGControls
{
	// Delegates
	public delegate void ComboItemsChangedHandler(string frmName, string cboName, string strValue);
	public delegate void TreeNodeSelectedHandler(TreeNode oldNode, TreeNode newNode);
	public delegate void TasksNodeSelectedHandler(TreeNode oldNode, TreeNode newNode);
	public delegate void OptionsNodeSelectedHandler(TreeNode oldNode, TreeNode newNode);

    // Print report
    public delegate void PrintReportClickedHandler();
}

namespace EEGReportControl
{
	// Consts
	public enum TExamMode { Undefined = 0, 	LastEEG, NewEEG, ImportEEG, DeleteEEG }	
 
	// IDocID
	public enum SqlValueTypeEnum { String, Bool, Int, StringCombo, StringInt, Undefined };
	public enum TDataSet { Archived, Generated };

	/// <summary>
	/// Length comes last and takes the value 26, one past ReferringPhysicians, so it equals the
	/// number of members declared before it.
	/// </summary>
	public enum TFillMode { All = 0, IdentificationAll, EegName, EegDate, Protocol, Name, DOB, Age, Sex,
		Account, MedRecord, Location, ReferMD, Technical, Alertness, Sedation, Activation, Indication,
		History, Medications, ReportDate, Derivatives, ReadersAll, FirstReader, SecondReader,
		ReferringPhysicians, Length };

	// Option Buttons
	public enum TOptionButtons { Ok = 0, Undo };

	// Task Buttons
	public enum TTaskButtons  {Prev = 0, More, Next, Undo, Done};

    /// <summary>
    /// The editorID and nSample arguments match the prototype number and sample that
    /// TasksArray.SaveDoc passes to OnSaveEditor.
    /// </summary>
    public delegate void SaveEditorHandler(int editorID, int nSample);
    public delegate void ReportArchivedHandler(bool result);
}
