using System;

namespace FenreLin.AData
{
	/// <summary>
	///  responds to an event according to stored actions.
	/// </summary>
	public class Reaction : IComparable
	{
		#region members

		string m_EventTypeName;
		string m_EventChannelName;
		Action[] m_Actions;

		#endregion

		#region properties

		public string EventTypeName { get { return m_EventTypeName; } set { m_EventTypeName = value; } }
		public string EventChannelName { get { return m_EventChannelName; } set { m_EventChannelName = value; } }
		public Action[] Actions { get { return m_Actions; } set { m_Actions = value; } }
		#endregion

		#region constructors

		public Reaction() {}
		public Reaction(string eventTypeName, string eventChannelName, Action[] actions){
			m_EventTypeName=eventTypeName;
			m_EventChannelName=eventChannelName;
			m_Actions = actions;
		}
		#endregion

		#region methods

		public Reaction CreateCopy() {
			// A deep copy; Actions must not be null and each action is copied in turn.
			Action[] a_actions= new Action[Actions.Length];
			for(int i=0; i<a_actions.Length; ++i)
				a_actions[i] = Actions[i].CreateCopy();
			return new Reaction(EventTypeName, EventChannelName, a_actions);
		}

		#endregion

		#region IComparable
		/// <summary>
		/// compares fields in the following order: 1st the event type field , 2nd the event channel name field
		/// </summary>
		/// <param name="obj"></param>
		public int CompareTo(object obj) {

			// Comparing against a non-Reaction or null throws NullReferenceException.
			Reaction r = obj as Reaction;
			
			int comp;
			// Ordinal behaviour is not used; the comparison is culture-sensitive. A null name
			// sorts first.
			comp = string.Compare(EventTypeName, r.EventTypeName);
			if (comp != 0)
				return comp;

			return string.Compare(EventChannelName, r.EventChannelName);
		}
		#endregion
	}
}
