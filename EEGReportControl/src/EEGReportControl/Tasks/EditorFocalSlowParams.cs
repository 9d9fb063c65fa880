/*
 * Holds the five named focal-slowing parameters on top of the base TaskEditorParams storage. The
 * string properties read and write each parameter's value by name. The XmlIgnore'd ...Param
 * properties expose the TaskParam objects themselves and are skipped by XML serialization.
 * CreateParams builds the five parameters, with Amount defaulting to "none" and the rest to empty
 * strings, before handing them to the base.
 */
using System.Xml.Serialization;

using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class EditorFocalSlowParams : TaskEditorParams
	{
		public EditorFocalSlowParams()
		{
		}

		public string Amount
		{
			// The getter calls ToString on Value, so it needs GetParam to find the name and Value
			// to be non-null.
			get { return GetParam("Amount").Value.ToString(); } 
			set { SetParam("Amount", value); }
		}

		public string Amplitude
		{
			get { return GetParam("Amplitude").Value.ToString(); } 
			set { SetParam("Amplitude", value); }
		}

		public string Laterality
		{
			get { return GetParam("Laterality").Value.ToString(); } 
			set { SetParam("Laterality", value); }
		}

		public string Location
		{
			get { return GetParam("Location").Value.ToString(); } 
			set { SetParam("Location", value); }
		}

		public string Duration
		{
			get { return GetParam("Duration").Value.ToString(); } 
			set { SetParam("Duration", value); }
		}
		
		[XmlIgnore]
		public TaskParam AmountParam
		{
			get { return GetParam("Amount"); } 
		}

		[XmlIgnore]
		public TaskParam AmplitudeParam
		{
			get { return GetParam("Amplitude"); } 
		}

		[XmlIgnore]
		public TaskParam LateralityParam
		{
			get { return GetParam("Laterality"); } 
		}

		[XmlIgnore]
		public TaskParam LocationParam
		{
			get { return GetParam("Location"); } 
		}

		[XmlIgnore]
		public TaskParam DurationParam
		{
			get { return GetParam("Duration"); } 
		}

		public override void CreateParams(EditorImpl editor)
		{
			TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
		

			TaskParam[] taskParams = { 
										new TaskParam(taskEditor, "Amount", "none"),
										new TaskParam(taskEditor, "Amplitude", ""),
										new TaskParam(taskEditor, "Laterality", ""),
										new TaskParam(taskEditor, "Location", ""),
										new TaskParam(taskEditor, "Duration", "")
			};
	
			// The defaults are registered before base.CreateParams runs.
			SetupDefaultParams(taskParams);

			base.CreateParams (editor);
		}
	}
}
