/*
 * Holds the five named params of the spikes editor: Amount, Amplitude, Laterality, Location and
 * Character. Each string property reads or writes a TaskParam looked up by name through GetParam
 * and SetParam. The XmlIgnore accessors expose the TaskParam objects and keep them out of XML
 * serialization. CreateParams registers all five with their default values, then runs the base
 * step.
 */
using System.Xml.Serialization;
using EegControls;
using EEGReportControl.Services;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
	public class EditorSpikesParams : TaskEditorParams
	{
		//---------------------------------
		// Constructors
		//---------------------------------
		public EditorSpikesParams(){}
		//--------------------------------------
		// Properties
		//--------------------------------------
		public  string	Amount
		{
			// Returns the param's Value as text. The name must match one registered in
			// CreateParams.
			get { return GetParam("Amount"   ).Value.ToString(); }
			set { SetParam("Amount", value); }
		}
		public  string	Amplitude
		{
			get { return GetParam("Amplitude").Value.ToString(); }
			set { SetParam("Amplitude", value); }
		}
		public  string	Laterality
		{
			get { return GetParam("Laterality").Value.ToString(); }
			set { SetParam("Laterality", value); }
		}
		public  string	Location
		{
			get { return GetParam("Location").Value.ToString(); }
			set { SetParam("Location", value); }
		}
		public  string	Character
		{
			get { return GetParam("Character").Value.ToString(); }
			set { SetParam("Character", value); }
		}
		//--------------------------------------
		[XmlIgnore]public TaskParam AmountParam
		{
			// Gives access to the TaskParam object itself rather than its text, so changes through
			// it affect the stored param.
			get { return GetParam("Amount"); }
		}
		[XmlIgnore]public TaskParam AmplitudeParam
		{
			get { return GetParam("Amplitude"); }
		}
		[XmlIgnore]public TaskParam LateralityParam
		{
			get { return GetParam("Laterality"); }
		}
		[XmlIgnore]public TaskParam LocationParam
		{
			get { return GetParam("Location"); }
		}
		[XmlIgnore]public TaskParam CharacterParam
		{
			get { return GetParam("Character"); }
		}
		//-------------------------
		public override void CreateParams(EEGReportControl.Services.EditorImpl editor)
		{
			TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
			// Amount starts as "none" and the rest start empty. These keys are also the suffixes
			// the editor appends to its column prefix.
			TaskParam[] editorParams = new TaskParam[]
			{
				new TaskParam(taskEditor, "Amount", "none"),
				new TaskParam(taskEditor, "Amplitude", ""),
				new TaskParam(taskEditor, "Laterality", ""),
				new TaskParam(taskEditor, "Location", ""),
				new TaskParam(taskEditor, "Character", "")
			};

			SetupDefaultParams(editorParams);
			base.CreateParams(editor);
		}
		//--------------------------------------
	};
}
