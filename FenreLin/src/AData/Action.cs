using System;

namespace FenreLin.AData
{

	/// <summary>
	/// A simple container for an action to be performed
	/// 
	/// Action
	///		|-> Selected     (exists for UI purposes)
	///		|-> TypeName
	///		|-> Settings
	/// </summary>
	public class Action
	{
		#region members

		protected bool m_Selected;
		protected string m_TypeName;
		protected Settings m_Settings;
		#endregion

		#region properties

		public bool Selected { get { return m_Selected; } set { m_Selected = value; } }
		public string TypeName { get { return m_TypeName; } set { m_TypeName = value; } }
		public Settings Settings { get { return m_Settings; } set { m_Settings = value; } }
		#endregion

		#region constructors

		public Action () {}
		public Action (string typeName) { m_TypeName = typeName; }
		public Action (string typeName, Settings settings) { m_TypeName = typeName; m_Settings = settings; }

		#endregion

		#region methods 

		/// <summary>
		/// creates a copy of the current state
		/// </summary>
		public virtual Action CreateCopy() {
			
			// The Settings copy below requires Settings to be set. Subclasses must override this
			// to keep their own type and state.
			Action a = new Action(TypeName);
			a.Selected = Selected;
			a.TypeName = TypeName;
			a.Settings = Settings.CreateCopy();

			return a;
		}

		/// <summary>
		/// commands to be performed before a files belonging to a new exam is opened for reading
		/// </summary>
		/// <param name="examFileName"></param>
		public virtual void Setup(string examFileName) {}

		/// <summary>
		/// commands to reset this action for the given exam
		/// </summary>
		/// <param name="examFileName"></param>
		public virtual void Reset(string examFileName) {}

		/// <summary>
		/// performs this action on the event
		/// </summary>
		/// <param name="ev"></param>
		public virtual bool Perform(ADataEvent ev) { return false; }

		/// <summary>
		/// commands to be performed after files belonging to an exam are closed for reading
		/// </summary>
		public virtual void Terminate() {}

		/// <summary>
		/// some actions (e.g., writing to a file) need to log events
		/// </summary>
		/// <param name="logMessage"></param>
		/// <param name="includeTime"></param>
		public virtual void WriteLog(string logMessage, bool includeTime){}
		#endregion
	}
}
