/*
 * Loads the rows of tblCombo into a DataSet table named "Tasks" and hands out DataViews filtered
 * to the items of one task parameter of one editor. Views are cached in a two-level list of editor
 * entries, each holding parameter entries, so CreateTaskParamDataView returns the same view for
 * repeated requests and the name and value getters read from that cache. StartTransaction must
 * succeed before any view is created, since each TaskParamEntry reads the "Tasks" table from the
 * filled DataSet; StopTransaction commits and closes.
 */
using System;
using System.Collections;
using System.Data;
using EEGDatabase;

namespace EEGReportControl.Tasks
{
	public class TasksTransaction : TransactionImpl
	{
        /// <summary>
        /// Names come out in the order editors were first seen by CreateTaskParamDataView, and the
        /// array is empty before any view exists.
        /// </summary>
        public string[] EditorNames
        {
            get
            {
                string[] editorNames = new string[m_DataViews.Count];
                for (int i = 0; i < m_DataViews.Count; i++)
                {
                    editorNames[i] = ((EditorEntry)m_DataViews[i]).EditorName;
                }
                return editorNames;
            }
        }

        /// <summary>
        /// Returns null when no editor has that name, and an empty array when it has no parameters
        /// yet.
        /// </summary>
        public string[] GetTaskParamsNames(string editorName)
        {
            string[] taskParamNames = null;
            for (int i = 0; i < m_DataViews.Count; i++)
            {
                EditorEntry ed = (EditorEntry)m_DataViews[i];

                if (ed.EditorName == editorName)
                {
                    taskParamNames = new string[ed.TaskParamEntries.Count];
                    for (int j = 0; j < ed.TaskParamEntries.Count; j++)
                    {
                        TaskParamEntry tp = (TaskParamEntry)ed.TaskParamEntries[j];
                        taskParamNames[j] = tp.TaskParamName;
                    }
                }
            }

            return taskParamNames;
        }

        /// <summary>
        /// Looks up a cached view only and never creates one, so it returns null for a pair that
        /// CreateTaskParamDataView has not seen.
        /// </summary>
        public DataView GetTaskParamDataView(string editorName, string taskParamName)
        {
            for (int i = 0; i < m_DataViews.Count; i++)
            {
                EditorEntry ed = (EditorEntry)m_DataViews[i];
                if (ed.EditorName == editorName)
                {
                    for (int j = 0; j < ed.TaskParamEntries.Count; j++)
                    {
                        TaskParamEntry tp = (TaskParamEntry)ed.TaskParamEntries[j];
                        if (tp.TaskParamName == taskParamName) return tp.DataView;
                    }
                }
            }

            return null;
        }

        public String[] GetTaskParamValues(string editorName, string taskParamName)
        {
            DataView dv = GetTaskParamDataView(editorName, taskParamName);
            if (dv == null) return null;

            // Each value is the row's Item column as text, in the view's row order; a view with no
            // matching rows gives an empty array.
            String[] values = new string[dv.Count];
            for (int j = 0; j < dv.Count; j++)
            {
                values[j] = dv[j]["Item"].ToString();
            }

            return values;
        }
        
        /// <summary>
        /// Holds EditorEntry objects, at most one per editor name, because CreateTaskParamDataView
        /// reuses existing entries.
        /// </summary>
        ArrayList m_DataViews = new ArrayList();

		public TasksTransaction(DatabaseImpl database) : base(database)
		{
		}

        public bool StartTransaction()
        {
            if (base.BeginTransaction("tblCombo", null, null))
            {
                // Create the DataSet, or table
                FillDataSet();
                return true;
            }

			return false;
        }

        public void StopTransaction()
        {
            base.Commit();
            base.Close();
        }

        public bool UpdateDataSource()
        {
            // Uses the same table name that FillDataSet fills.
            return base.UpdateDataSource("Tasks");
        }

        /// <summary>
        /// Get-or-create: a second request for the same editor and parameter name returns the first
        /// DataView, so callers share one view.
        /// </summary>
        public DataView CreateTaskParamDataView(TaskParam tp)
        {
            string editorName = tp.TaskEditor.EditorName;
            TaskParamEntry tpe = null;
            EditorEntry e = null;

            foreach (EditorEntry ed in m_DataViews)
            {
                if (ed.EditorName == editorName)
                {
                    foreach (TaskParamEntry t in ed.TaskParamEntries)
                    {
                        if (t.TaskParamName == tp.Name)
                            return t.DataView;
                    }
                    tpe = new TaskParamEntry(tp, this);
                    ed.TaskParamEntries.Add(tpe);
                    return tpe.DataView;
                }
            }
            
            e = new EditorEntry(editorName);
            tpe = new TaskParamEntry(tp, this);
            e.TaskParamEntries.Add(tpe);
            m_DataViews.Add(e);

            return tpe.DataView;
        }

        private void FillDataSet()
        {
            CommandText = "SELECT tblCombo.FrmName, tblCombo.ComboName, tblCombo.Item, tblCombo.Badness, tblCombo.PrimaryKey FROM tblCombo;";
            base.FillDataSet("Tasks");
        }
	}

    public class EditorEntry
    {
        public string EditorName { get { return m_EditorName; } }

        public ArrayList TaskParamEntries { get { return m_TaskParamEntries; } }

        ArrayList m_TaskParamEntries = new ArrayList();
        string m_EditorName;

        public EditorEntry(string editorName)
        {
            m_EditorName = editorName;
        }
    }

    public class TaskParamEntry
    {
        string m_TaskParamName;

        public string TaskParamName { get { return m_TaskParamName; } }

        DataView m_DataView;
        public DataView DataView { get { return m_DataView; } }

        /// <summary>
        /// Builds the filter from the parameter's editor and name. For editor "Sleep" and parameter
        /// "Stage" with a string value, frmName is "frmSleep" and comboName "cboStage". For editor
        /// "Seizures" and parameter "Type" with a non-string value, the switch lowers the name to
        /// "seizures", giving "frmseizures" and "chkseizuresType".
        /// </summary>
        public TaskParamEntry(TaskParam tp, TasksTransaction tasksTransaction)
        {
            m_TaskParamName = tp.Name;
            // Spaces are removed so the editor name can be joined into the form name stored in
            // tblCombo, e.g. "Normal Variant" becomes "NormtorsaNornt".
            string editorName = tp.TaskEditor.EditorName.Replace(" ", "");
            
            // check for exceptions:
            switch (editorName)
            {
                case "Seizures": editorName = "seizures"; break;
                case "NormtorsaNornt": editorName = "NormtorsaNornts"; break;
                default: break;
            }
            
            // get frmName:
            string frmName = "frm" + editorName;

            // get comboName:
            string _prefix = tp.Value.GetType() == typeof(string) ? "cbo" : "chk";
            // tp.Value must be non-null, as its runtime type picks the prefix; only the Sleep
            // editor leaves its name out of the combo name.
            string comboName = editorName == "Sleep" ? _prefix + tp.Name : _prefix + editorName + tp.Name;

            // create dataview:
            string filterExpression = "FrmName='" + frmName + "' AND ComboName='" + comboName + "'"; 
            string sortExpression = "";
            m_DataView = new DataView(tasksTransaction.DataSet.Tables["Tasks"], filterExpression, sortExpression, DataViewRowState.CurrentRows);
        }
    }
}
