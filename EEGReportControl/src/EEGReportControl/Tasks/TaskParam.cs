/*
 * A named task value that can be tied to a DataView of allowed items and their badness scores,
 * built by the reporter's tasks transaction. Badness reads or writes the row whose Item text
 * equals the value's text. Boolean values are lower-cased first, so true matches "true". Without a
 * view, Badness returns 0 and ignores writes. Copies share the same DataView object.
 */
using System;
using System.Data;
using System.Xml;

namespace EEGReportControl.Tasks
{
	public class TaskParam
	{
		public TaskParam(TaskEditorImpl taskEditor, string name, string val)
		{
			m_TaskEditor = taskEditor;
			Name = name;
			Value = val;
			HasBadness = true;

			CreateDataView();
		}

		public TaskParam(TaskEditorImpl taskEditor, string name, string val, bool hasBadness)
		{
			m_TaskEditor = taskEditor;
			Name = name;
			Value = val;
			HasBadness = hasBadness;

			CreateDataView();
		}

		public TaskParam(TaskEditorImpl taskEditor, string name, bool val)
		{
			m_TaskEditor = taskEditor;
			Name = name;
			Value = val;
			HasBadness = true;

			CreateDataView();
		}
		
		public TaskParam(string name, object val)
		{
			Name = name;
			Value = val;
			HasBadness = false;

			m_DataView = null;
		}

		public TaskParam(TaskParam p)
		{
			m_TaskEditor = p.m_TaskEditor;
			Name = p.Name;
			Value = p.Value;
			HasBadness = p.HasBadness;
			m_DataView = p.m_DataView;
		}

		/// <summary>
		/// Compares only name and value text; a null value equals only another null value, and
		/// badness is ignored.
		/// </summary>
		public bool Compare(TaskParam p)
		{
			if (Name != p.Name)
				return false;
			if ((Value == null ? null : Value.ToString()) != (p.Value == null ? null : p.Value.ToString()))
				return false;
			return true;
		}

		public void CopyTo(TaskParam p)
		{
			p.m_TaskEditor = m_TaskEditor;
			p.Name = Name;
			p.Value = Value;
			p.m_DataView = m_DataView;
		}

		/// <summary>
		/// Writes this parameter's value into p, not the other way round.
		/// </summary>
		public void ReplaceValue(TaskParam p)
		{
			p.Value = Value;
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		private string m_Name;
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		private object m_Value;
		public object Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public int Badness
		{
			get	
			{
				if (m_DataView == null)
					return 0;

				// The getter returns the first matching row's badness, while the setter writes to
				// every matching row.
				foreach(DataRowView dataRowView in m_DataView)
				{
					string val = Value == null ? null : Value.ToString();
					if (Value is Boolean)
						val = val.ToLower();
					if (dataRowView["Item"].ToString() == val)
					{
						int badness = Int32.Parse(dataRowView["Badness"].ToString());
						return badness;
					}
				}
				return 0;
			}
			set
			{
				if (m_DataView == null)
					return;

				foreach(DataRowView dataRowView in m_DataView)
				{
					string val = Value == null ? null : Value.ToString();
					if (Value is Boolean)
						val = val.ToLower();
					if (dataRowView["Item"].ToString() == val)
						dataRowView["Badness"] = value;
				}

			}
		}

		private bool m_HasBadness = false;
		public bool HasBadness
		{
			get { return m_HasBadness; }
			set { m_HasBadness = value; }
		}
		
		private DataView m_DataView;
		[System.Xml.Serialization.XmlIgnore]
		public DataView DataView
		{
			get { return m_DataView; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public TaskEditorImpl TaskEditor
		{
			get {return m_TaskEditor;}
		}
		TaskEditorImpl m_TaskEditor;
		private void CreateDataView()
		{
			// Requires a non-null editor whose EegReport and EegReporter are set; the
			// name-and-object constructor skips this call and has no view.
			m_DataView = m_TaskEditor.EegReport.EegReporter.TasksTransaction.CreateTaskParamDataView(this);
		}
	}
}
