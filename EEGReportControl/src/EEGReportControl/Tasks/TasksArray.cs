using System;
using System.Collections;
using System.Windows.Forms;

using EEGDatabase;
using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
    /// <summary>
    /// Defines Editors (Editors) objects collection, the object that contains all EEG forms data. 
    /// Defines import, save, create template routines
    /// </summary>
public class TasksArray : EditorsArray
{
    private bool m_bNotInDatabase;
	private EegReport m_EegReport;

	public TasksArray (EegReport eegReport) : base (eegReport.EegReportControl, eegReport)
    {
		m_EegReport = eegReport;
	
		Type[] editorTypes = { typeof(EditorID), 
								   typeof ( EditorBackground),
								   typeof(EditorAlpha),
								   typeof(EditorSpectrum),
								   typeof(EditorNormtorsaNornt),	
								   typeof(EditorFocalSlow),
								   typeof(EditorSpikes),
								   typeof(EditorSeizures),
								   typeof(EditorPhotic),	
								   typeof(EditorHyperventilation),
								   typeof(EditorSleep) };

		CreateEditors (editorTypes);		

		// The empty editor is built apart from the task list and gets a null second argument.
		m_EmptyEditor = new EditorEmpty ();
		m_EmptyEditor.CreateEditor (EegReportControl, null);	
	}

	/// <summary>
	/// Defines whether the report is associated with an EEG in database.
	/// </summary>
	public bool NotInArchive
    {
		get { return m_bNotInDatabase; }
		set { m_bNotInDatabase = value; }
	}

	/// <summary>
	/// Resets all tasks
	/// </summary>
	public void ResetEditors ()
    {
		// Nothing is reset before the nodes exist; the report source and NotInArchive are then
		// left as they were.
		if (m_Nodes == null) return;

		foreach (TaskEditorImpl eeg in this)
        {
			if (eeg != null)
            {
				eeg.LoadFromNew ();
				eeg.Visible = false;
			}
		}

        // After a reset the report counts as not stored in the archive.
        m_EegReport.EegReportSource = EegReportSourceType.Empty;
		NotInArchive = true;
	}

	/// <summary>
	/// Creates array of structures, which contain information on all available tasks
	/// </summary>
	/// <returns>array of EditorParams structures</returns>
	public EditorParams[] CreateTemplate ()
    {
		// Returns null, not an empty array, before the nodes exist.
		if (m_Nodes == null) return null;

		ArrayList array = new ArrayList ();

		EditorParams editorParams;

		foreach (TaskEditorImpl eeg in this)
        {
			editorParams = eeg.CreateEditorParams ();
			// The current values are copied into fresh params so the template does not share state
			// with the live editors.
			eeg.CurrentParams.CopyTo (editorParams);
			array.Add (editorParams);
		}

		EditorParams[] templateArray = new EditorParams[array.Count];
		array.CopyTo (templateArray);

		return templateArray;
	}

	/// <summary>
	/// Loads all tasks from template
	/// </summary>
	/// <param name="editorParamsArray">array of structures, which contain information on all the tasks</param>
	public void UseTemplate (EditorParams[] editorParamsArray)
    {
		// A null template is ignored; each entry applies itself to its own editor, so the order of
		// the array does not matter here.
		if (editorParamsArray == null) return;

		foreach (EditorParams editorParams in editorParamsArray)
        {
			editorParams.UseAsTemplate ();

			TaskEditorImpl task = editorParams.Editor as TaskEditorImpl;
			if ( task != null )
              task.RefreshEditorForm();
		}
	}

	/// <summary>
	/// Loads all tasks from the given in the archive EEG
	/// </summary>
	/// <param name="eegName">name of EEG to load</param>
	public bool LoadEditorsFromDB(string eegName)
    {
		if (m_Nodes == null) return false;

		bool bSucceeded = true;

		foreach (TaskEditorImpl editor in this)
        {
			// A warning is shown only for a visible form that fails to load; a hidden form that
			// fails still lets the method return true. LoadFromDB runs for every non-null editor
			// before Visible is checked.
			if ( editor != null && !editor.LoadFromDB (eegName) && editor.Visible )
            {
				string message = String.Format("Cannot load form '{0}' from database.", editor.Name);
                MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				bSucceeded = false;
			}
		}

        // Derivatives are loaded and the source set to FromDB even when some forms failed, so the
        // report is marked as archived whenever the method returns.
        m_EegReport.DerivativesGenerator.LoadFromDB(eegName); 
        m_EegReport.EegReportSource = EegReportSourceType.FromDB;
		NotInArchive = false;

		return bSucceeded;
	}

	/// <summary>
	/// Loads all tasks from the client's database
	/// </summary>
	public bool LoadEditorsFromClient()
    {
		if (m_Nodes == null) return false;

		bool bSucceeded = true;

		foreach (TaskEditorImpl editor in this)
        {
			if ( editor != null && !editor.LoadFromClient () && editor.Visible )
            {
				string message = String.Format("Can't load form '{0}' from client.", editor.Name);
                MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				bSucceeded = false;
			}
		}

        m_EegReport.EegReportSource = EegReportSourceType.FromClient;
		NotInArchive = true;

		return bSucceeded;
	}

	/// <summary>
	/// Loads tasks from the import source
	/// </summary>
	public bool LoadEditorsFromImport()
    {
		if (m_Nodes == null) return false;

		bool bSucceeded = true;

		foreach (TaskEditorImpl editor in this)
        {
            if (editor != null && !editor.LoadFromImport() && editor.Visible )
            {
				// Ampersands are stripped from the name here, unlike the other loaders' messages.
				string message = String.Format ("Can't import form '{0}' from application.", editor.Name.Replace ("&", ""));
                MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				bSucceeded = false;
			}
		}

		NotInArchive = true;
        m_EegReport.EegReportSource = EegReportSourceType.Imported;

		return bSucceeded;
	}

	/// <summary>
	/// Loads empty tasks or tasks from template
	/// </summary>
	public bool LoadEditorsFromNew()
    {
		if (m_Nodes == null) return false;

		bool bSucceeded = true;

		foreach (TaskEditorImpl editor in this)
        {
			if ( editor != null && !editor.LoadFromNew () && editor.Visible )
            {
				string message = String.Format ("Can't set form '{0}' to default.", editor.Name);
                MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				bSucceeded = false;
			}
		}

        m_EegReport.EegReportSource = EegReportSourceType.New;
		NotInArchive = true;

		return bSucceeded;
	}

	/// <summary>
	/// Saves EEG with the given name in the archive
	/// </summary>
	/// <param name="EEGName">name of EEG to save</param>
	public bool SaveEEG(string EEGName)
    {
		// Returns false without saving when the nodes do not exist yet.
		if (m_Nodes == null) return false;

		bool bSucceeded = true;

		// A failed save of the EditorID form ends the loop at once, so no later form is saved;
		// other visible forms only warn and the loop goes on.
		foreach (TaskEditorImpl editor in this)
        {
			if ( editor != null && !editor.Save(EEGName) && editor.Visible )
            {
                if (!(editor is EditorID))
                {
					string message = String.Format ("Cannot save form '{0}' to database.", editor.Name);
                    MessageBox.Show(message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					bSucceeded = false;
                }
                else
                {
					bSucceeded = false;
                    break;
                }
            }
		}

		// Filled again, so that a later save of this report finds its rows and updates them.
		m_EegReport.FillDataSetEEG();
        return bSucceeded;
	}

    /// <summary>
    /// This moves the selection of the Task Tree View Control to the previous visible task.
    /// </summary>
    public void Prev()
    {
        TreeView treeView = m_ControlTree.TaskTree;

		TreeNode selectedNode = treeView.SelectedNode;
		// Throws if no node is selected; SelectedNode is not checked here, unlike in Undo.
		TreeTag tag = (TreeTag) selectedNode.Tag;
        int index = tag.Index;

		int newIndex = -1;

		// Scans backwards, skipping root, undefined and hidden nodes; if none is found the
		// selection stays.
		for ( int i = index - 1; i >= 0; i -- )
        {
			TreeNodeDef nodeDef = (TreeNodeDef) m_Nodes[i];
			if ( nodeDef.Type != NodeType.Root && nodeDef.Type != NodeType.Undefined && nodeDef.Editor.Visible )
            {
				newIndex = i;
				break;
			}
		}

		if ( newIndex != -1 )
			SelectNode (newIndex);
	}

    /// <summary>
    /// This method makes the next Editor on the same level as the selected one visible, adds its node to the
	/// task tree and selects it.
    /// <code>This method is called when the user clicks on the "More" button on the TaskPanel.</code>
    /// </summary>
    public void More()
    {
        TreeView treeView = m_ControlTree.TaskTree;

		TreeNode selectedNode = treeView.SelectedNode;
		TreeTag tag = (TreeTag) selectedNode.Tag;
        int index = tag.Index;

		// Assumes a node exists after the selected one; on the last node this index is out of
		// range.
		TreeNodeDef nextDef = (TreeNodeDef) m_Nodes[index + 1];
		TreeNodeDef currentDef = (TreeNodeDef) m_Nodes[index];

		// Only a sibling at the same tree level can be revealed; a next node on another level
		// leaves the tree unchanged.
		if ( nextDef.Level != currentDef.Level )
			return;

		nextDef.Editor.Visible = true;

		// The selected node must have a parent, so More cannot run on a root node.
		TreeNode parentNode = selectedNode.Parent;
		TreeTag parentTag = (TreeTag) parentNode.Tag;
		MenuItem menuItem = GetMenuItem (parentTag.Index);
		// The new node is inserted under the parent with its menu item before selecting it,
		// because SelectNode works by index into m_Nodes.
		AddNode (parentNode, menuItem, index + 1, nextDef);

		SelectNode (index + 1);
	}

    /// <summary>
    /// This moves the selection of the Task Tree View Control to the next visible task.
    /// </summary>
    public void Next()
    {
        TreeView treeView = m_ControlTree.TaskTree;

		TreeNode selectedNode = treeView.SelectedNode;
		TreeTag tag = (TreeTag) selectedNode.Tag;
        int index = tag.Index;

		int newIndex = -1;

		// Scans forwards with the same skip rules as Prev; at the last visible task nothing
		// changes.
		for ( int i = index + 1; i < m_Nodes.Count; i ++ )
        {
			TreeNodeDef nodeDef = (TreeNodeDef) m_Nodes[i];
			if ( nodeDef.Type != NodeType.Root && nodeDef.Type != NodeType.Undefined
                                && nodeDef.Editor.Visible )
            {
				newIndex = i;
				break;
			}
		}

		if ( newIndex != -1 )
			SelectNode (newIndex);
	}

    /// <summary>
    /// This undoes the last operation for the tasks editors 
    /// </summary>
    public void Undo()
    {
        TreeView treeView = m_ControlTree.TaskTree;

		TreeNode selectedNode = treeView.SelectedNode;

        // With nothing selected, the first tree node is selected so Undo has a node to act on.
        if (selectedNode == null)
        {
            treeView.SelectedNode = treeView.Nodes[0];
            selectedNode = treeView.SelectedNode;
        }

		TreeTag tag = (TreeTag)selectedNode.Tag;

        int index = tag.Index;

		TreeNodeDef nodeDef = (TreeNodeDef) m_Nodes[index];
		// Nodes whose editor is not a TaskEditorImpl, such as root nodes, are ignored.
		TaskEditorImpl editor = nodeDef.Editor as TaskEditorImpl;
        if (editor != null)
        {
            editor.Undo();
        }
    }

    /// <summary>
    /// This method makes the selection in the TreeView control the next visible Editor.
    /// <code>This method is called when the user clicks on the Done selection.</code>
    /// </summary>
	public void Done ()
    {
        TreeView treeView = m_ControlTree.TaskTree;

		TreeNode selectedNode = treeView.SelectedNode;
		TreeTag tag = (TreeTag) selectedNode.Tag;
        int index = tag.Index;

		int newIndex = -1;

		// Same forward scan as Next.
		for ( int i = index + 1; i < m_Nodes.Count; i ++ )
        {
			TreeNodeDef nodeDef = (TreeNodeDef) m_Nodes[i];
			if ( nodeDef.Type != NodeType.Root &&
					  nodeDef.Type != NodeType.Undefined &&
					  nodeDef.Editor.Visible )
            {
				newIndex = i;
				break;
			}
		}

		if ( newIndex != -1 )
			SelectNode (newIndex);
	}

    /// <summary>
    /// This method hides the options toolbar, shows the tasks toolbar only when a task is selected,
	/// activates the tasks tree, deactivates the options tree and gives the tasks tree the focus.
    /// </summary>
    public override void SetupEditorsControls()
    {
		EegReportControl.OptionsToolbar.Visible = false;
        // The tasks toolbar shows only while a node is selected, which SelectedNodeIndex marks
        // with a value of 0 or more.
        EegReportControl.TasksToolbar.Visible = SelectedNodeIndex >= 0;

		EegReportControl.TaskPanel.TreeTasks.Active = true;
		EegReportControl.TaskPanel.TreeOptions.Active = false;

		EegReportControl.TaskPanel.TreeTasks.Focus ();
	}
}
}
