/*
 * Holds the five hyperventilation findings as named TaskParam entries. Each string property reads
 * or writes its entry by name through GetParam and SetParam. The TaskParam accessors are marked
 * XmlIgnore, so XML serialisation sees only the string properties. CreateParams registers the
 * defaults: Amount is "not done" and the other four are empty. The editor and form test for that
 * value to decide whether the detail fields apply.
 */
namespace EEGReportControl.Tasks
{
	using System.Xml.Serialization;

	public class EditorHyperventilationParams : TaskEditorParams
	{
		public EditorHyperventilationParams() : base()
		{
		}
		#region Properties

		public string Amount
		{
			get
			{
				// Reads the entry's Value as text; a null Value would throw here.
				return (GetParam("Amount")).Value.ToString();
			}
			set
			{
				SetParam("Amount", value);
			}
		}
		public string Amplitude
		{
			get
			{
				return (GetParam("Amplitude")).Value.ToString();
			}
			set
			{
				SetParam("Amplitude", value);
			}
		}
		public string Laterality
		{
			get
			{
				return (GetParam("Laterality")).Value.ToString();
			}
			set
			{
				SetParam("Laterality", value);
			}
		}
		public string Location
		{
			get
			{
				return (GetParam("Location")).Value.ToString();
			}
			set
			{
				SetParam("Location", value);
			}
		}
		public string Character
		{
			get
			{
				return (GetParam("Character")).Value.ToString();
			}
			set
			{
				SetParam("Character", value);
			}
		}
		/// <summary>
		/// Direct access to the underlying entry, kept out of XML serialisation.
		/// </summary>
		[XmlIgnore]
		public TaskParam AmountParam
		{
			get
			{
				return GetParam("Amount");
			}
		}
		[XmlIgnore]
		public TaskParam AmplitudeParam
		{
			get
			{
				return GetParam("Amplitude");
			}
		}
		[XmlIgnore]
		public TaskParam LateralityParam
		{
			get
			{
				return GetParam("Laterality");
			}
		}
		[XmlIgnore]
		public TaskParam LocationParam
		{
			get
			{
				return GetParam("Location");
			}
		}
		[XmlIgnore]
		public TaskParam CharacterParam
		{
			get
			{
				return GetParam("Character");
			}
		}
		#endregion
		#region EditorParams Members

		public override void CreateParams(Services.EditorImpl editor)
		{
			TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
			// The names here must match the strings used by GetParam, the properties and the
			// editor's column suffixes, and "not done" is the value the editor and form test
			// Amount against.
			TaskParam[] taskParams = new TaskParam[]{
				new TaskParam(taskEditor, "Amount", "not done"),
				new TaskParam(taskEditor, "Amplitude", ""),
				new TaskParam(taskEditor, "Laterality", ""),
				new TaskParam(taskEditor, "Location", ""),
				new TaskParam(taskEditor, "Character", "")
			};
			// Defaults are registered before the base CreateParams runs.
			SetupDefaultParams(taskParams);
			base.CreateParams(editor);
		}

		#endregion
	}
}
