/*
 * Runs the report workflow over the tree nodes inherited from EditorsArray, acting on each leaf
 * node's TaskEditorImpl. It loads and saves every leaf editor, moves the tree selection with Prev,
 * Next, More, Undo and Done, and generates and shows the EEG report. Two flags link these steps:
 * setting ReportDataChanged to true also sets ReportGenerateRequired, and GenerateReport clears
 * ReportGenerateRequired. Navigation stores the current editor through SaveDoc before it moves.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using EEGControls;
using EEGServices;
using EegAnalyzers;
using EEGReportControl;

namespace EEGTasks
{
	/// <summary>
	/// Summary description for TasksArray.
	/// </summary>
	public class TasksArray : EditorsArray
	{
		#region Fields
		/// <summary>
		/// Backs NotInArchive. GenerateReport's debug message reads it to choose between
		/// "generated" and "regenerated".
		/// </summary>
		bool			m_bNotInDatabase = false;
		bool			m_bRecordChanged = false;
		bool			m_bGenerateRequired = false;
		bool			m_bReportReadersChanged = false;

        IDocID  m_DocID = null;	  
        #endregion

		#region Constructor
		public TasksArray(EegReportControl eegReportControl)
		{
			m_EegReportControl = eegReportControl;
		}
		#endregion

		#region IDocumentArray Members

        public IDocID DocID
        {
            get { return m_DocID; }
            set { m_DocID = value; }
        }

		public bool NotInArchive
		{
			get { return m_bNotInDatabase; }
			set { m_bNotInDatabase = value; }
		}
		/// <summary>
		/// The form caption is updated only when the value actually flips, for example false to
		/// true. Setting the same value twice does nothing visible. Setting true also forces
		/// ReportGenerateRequired, but setting false leaves that flag alone.
		/// </summary>
		public bool ReportDataChanged
		{
			get { return m_bRecordChanged; }
			set
			{
				bool bNewState = m_bRecordChanged;

				m_bRecordChanged = value;
				if( bNewState != m_bRecordChanged )
				{
					m_EegReportControl.UpdateFormCaption();
				}

				if( value )
				{
					ReportGenerateRequired = true;
				}
			}
		}
		public bool ReportGenerateRequired
		{
			get { return m_bGenerateRequired; }
			set
			{
				m_bGenerateRequired = value;
			}
		}

		// Report Readers changed to Normal variant - Not normal variant
		public bool ReportReadersChanged
		{
			get { return m_bReportReadersChanged; }
			set
			{
				m_bReportReadersChanged = value;
			}
		}

		/// <summary>
		/// Loads every leaf task editor. A failed load is reported and makes the result false only
		/// when that editor is visible. Each leaf not counted as failed resets ReportDataChanged
		/// and sets ReportGenerateRequired to !bFromDB, so a client load needs regeneration and a
		/// database load does not. More buttons are refreshed afterwards.
		/// </summary>
		public bool LoadEEG(string EEGName, bool bFromDB)
		{
			if( m_Nodes == null )
				return false;

			bool bResult = true;

			foreach( TreeNodeDef nodeDef in m_Nodes )
			{
				if( nodeDef.Type == NodeType.Leaf )
				{
					TaskEditorImpl taskEditor = nodeDef.Editor as TaskEditorImpl;
					if( (taskEditor != null)
						&& !taskEditor.Load(EEGName, bFromDB)
						&& nodeDef.Editor.Visible )
					{
						string strMess = "Cannot load form '" + nodeDef.Editor.Name
							+ "' from "
							+ (bFromDB ? "database" : "client")
							+ ".";
						MessageBox.Show(strMess, "EEG Reporter",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						bResult = false;
					}
					else
					{
						ReportDataChanged = false;
						ReportGenerateRequired = !bFromDB;
					}
				}
			}
			SetupMoreButtons();
			return bResult;
		}
		/// <summary>
		/// Saves every leaf task editor. Failures of hidden editors are ignored. A visible non-ID
		/// editor that fails shows a warning and the loop continues. A visible EditorID that fails
		/// stops the loop without a message, so later editors are not saved. The data set is
		/// refilled in every case.
		/// </summary>
		public bool SaveEEG(string EEGName)
		{
			if( m_Nodes == null )
				return false;

			bool bResult = true;
			foreach( TreeNodeDef nodeDef in m_Nodes )
			{
				if( nodeDef.Type == NodeType.Leaf )
				{
					TaskEditorImpl taskEditor = nodeDef.Editor as TaskEditorImpl;
					if( taskEditor != null )
					{
						if( !taskEditor.Save(EEGName) )
						{
							if( nodeDef.Editor.Visible )
							{
								if( !(taskEditor is EditorID ))
								{
									string strMess = "Cannot save form '" + nodeDef.Editor.Name
										+ "' to the database.";
									MessageBox.Show(strMess, "EEG Reporter",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									bResult = false;				
								}
								else
								{
									bResult = false;
									break;
								}
							}			
						}
					}
				}
			}
			m_EegReportControl.FillDataSetEEG();

			// A pending change is cleared only when all counted saves succeeded. If bResult is
			// false, ReportDataChanged stays true.
			if( this.ReportDataChanged )
				this.ReportDataChanged = !bResult;

			return bResult;
		}

		/// <summary>
		/// Searches backwards from the selected node for the nearest node whose Type is neither 0
		/// nor Undefined and whose editor is visible. Unlike Next, it does not store the current
		/// editor first. If no node matches, the selection does not change.
		/// </summary>
		public void Prev()
		{
			TreeView treeTask = m_ControlTree.TaskTree;
			TreeNode treeNodeSelected = treeTask.SelectedNode;
			TreeTag treeTag = (TreeTag)treeNodeSelected.Tag;
			int nID = treeTag.Index;

			int nIndex = -1;
			for( int i = nID-1; i >=0; i-- )
			{
				TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[i];
				if( (nodeDef.Type != 0) && (nodeDef.Type != NodeType.Undefined) )
				{
					if( nodeDef.Editor.Visible )
					{
						nIndex = i;
						break;
					}
				}
			}
			if( nIndex != -1 )
			{
				m_ControlTree.SelectNode(nIndex);
			}
		}

		/// <summary>
		/// Stores the current editor, then reveals the following node only when it sits at the same
		/// tree level. It then refreshes the current editor's More button, adds the new node under
		/// the same parent using the parent's menu item, and selects it.
		/// </summary>
		public void More()
		{
			TreeView treeTask = m_ControlTree.TaskTree;
			TreeNode treeNodeSelected = treeTask.SelectedNode;
			TreeTag treeTag = (TreeTag)treeNodeSelected.Tag;
			int nCurr = treeTag.Index;

			if( !SaveDoc(nCurr) )
				return;

			TreeNodeDef nodeDefNext = (TreeNodeDef)m_Nodes[nCurr+1];
			if( nodeDefNext.Level != ((TreeNodeDef)m_Nodes[nCurr]).Level )
				return;

			nodeDefNext.Editor.Visible = true;			// Locally only
			TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[nCurr];
			TaskEditorImpl report = nodeDef.Editor as TaskEditorImpl;
			if( report != null )
			{
				report.SetupMoreButton();
			}

			TreeNode treeParent = treeNodeSelected.Parent;
			TreeTag treeTagParent = (TreeTag)treeParent.Tag;
			MenuItem menuItem = GetMenuItem(treeTagParent.Index);
			AddNode(treeParent, menuItem, nCurr+1, nodeDefNext);
			m_ControlTree.SelectNode(nCurr+1);
		}

		/// <summary>
		/// Stops without moving if the current editor cannot be stored. Otherwise it selects the
		/// first later node that has a nonzero, non-Undefined Type and a visible editor.
		/// </summary>
		public void Next()
		{
			TreeView treeTask = m_ControlTree.TaskTree;
			TreeNode treeNodeSelected = treeTask.SelectedNode;
			TreeTag treeTag = (TreeTag)treeNodeSelected.Tag;
			int nID = treeTag.Index;
			if( !SaveDoc(nID) )
				return;

			int nIndex = -1;
			for( int i = nID+1; i < m_Nodes.Count; i++ )
			{
				TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[i];
				if( (nodeDef.Type != 0) && (nodeDef.Type != NodeType.Undefined) )
				{
					if( nodeDef.Editor.Visible )
					{
						nIndex = i;
						break;
					}

				}
			}
			if( nIndex != -1 )
			{
				m_ControlTree.SelectNode(nIndex);
			}
		}

		/// <summary>
		/// If nothing is selected, the first root node is selected first so there is always an
		/// index to undo. After the editor's Undo runs, its changed mark is cleared.
		/// </summary>
		public void Undo()
		{
			TreeView treeTasks = m_ControlTree.TaskTree;
			TreeNode treeNodeSelected = treeTasks.SelectedNode;
			if( treeNodeSelected == null )
			{
				treeTasks.SelectedNode = treeTasks.Nodes[0];
				treeNodeSelected = treeTasks.SelectedNode;
			}

			TreeTag treeTag = (TreeTag)treeNodeSelected.Tag;
			int nCurr = treeTag.Index;

			TreeNodeDef treeNodeDef = (TreeNodeDef)m_Nodes[nCurr];
			TaskEditorImpl taskEditor = treeNodeDef.Editor as TaskEditorImpl;
			if( taskEditor != null )
			{
				taskEditor.Undo();
			}

			SetChanged(nCurr, false);
		}
		/// <summary>
		/// Follows the same steps as Next: store the current editor, then select the next visible
		/// node.
		/// </summary>
		public void Done()
		{
			TreeView treeTask = m_ControlTree.TaskTree;
			TreeNode treeNodeSelected = treeTask.SelectedNode;
			TreeTag treeTag = (TreeTag)treeNodeSelected.Tag;
			int nID = treeTag.Index;
			if( !SaveDoc(nID) )
				return;

			int nIndex = -1;
			for( int i = nID+1; i < m_Nodes.Count; i++ )
			{
				TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[i];
				if( (nodeDef.Type != 0) && (nodeDef.Type != NodeType.Undefined) )
				{
					if( nodeDef.Editor.Visible )
					{
						nIndex = i;
						break;
					}

				}
			}
			if( nIndex != -1 )
			{
				m_ControlTree.SelectNode(nIndex);
			}
		}

		/// <summary>
		/// Regenerates the report if needed, then previews the conclusion and comment. strMess only
		/// decides whether the dialog appears. For example, an empty conclusion with a nonempty
		/// comment still opens it. The form receives the two texts separately.
		/// </summary>
		public void ViewConclusion()
		{
			GenerateReport();
			string strMess = "";
			string strConclusion = "";
			TBadness nBadness = TBadness.Normal;
			string strComment = "";
			int nID = -1;

			nID = IndexByPrototypeID( (int)TTasksPrototypes.EEGReport, NodeType.Undefined );
			if( nID != -1 )
			{
				TreeNodeDef xnode = (TreeNodeDef)m_Nodes[nID];
				EditorEEGReport EEGReport = (EditorEEGReport)xnode.Editor;
				strConclusion = EEGReport.m_Conclusion;
				nBadness = EEGReport.BadnessRange;
				if( strConclusion != null && strConclusion != "" )
				{
					strMess += "Conclusion:\n" + strConclusion;
				}
				strComment = EEGReport.m_Comment;
				if( strComment != null && strComment != "" )
				{
					strMess += "Comment:\n" + strComment;
				}
			}
			if( strMess != "" )
			{
				MessageForm msgForm = new MessageForm(strConclusion, 
					strComment, "Preview report", nBadness);
				msgForm.ShowDialog();
			}
		}

		/// <summary>
		/// Returns false with no work when no generation is pending. The pending flag is cleared
		/// even when no report leaf is found, so a later call also returns false until data changes
		/// again.
		/// </summary>
		public bool GenerateReport()
		{
			if( !ReportGenerateRequired )
				return false;

			if( m_EegReportControl.EegReporter.Options.DebugMessage )
				MessageBox.Show("Report will be " + (ReportDataChanged && ! NotInArchive?"re":"") + "generated",
					"EEG Reporter");

			int nID = -1;

			nID = IndexByPrototypeID( (int)TTasksPrototypes.EEGReport, NodeType.Leaf );
			bool bGenerate = false;
			if( nID != -1 )
			{
				TreeNodeDef xnode = (TreeNodeDef)m_Nodes[nID];
				EditorEEGReport report = (EditorEEGReport)xnode.Editor;
				bGenerate = report.GenerateReport();
			}
			ReportGenerateRequired = false;
			return bGenerate;
		}
		public void ShowReport()
		{
			// The Word or rich-text view is requested only when an EEG report node exists.
			int nID = IndexByPrototypeID((int)TTasksPrototypes.EEGReport, NodeType.Undefined);
			if( nID != -1 )
			{
				ShowEEGReport(false, false);
			}
		}

		#endregion

		#region View EEG Report
		/// <summary>
		/// The Word engine is used only when the report object, its engine and a non-empty Word
		/// version are all present. Otherwise the user is informed and the rich-text view is shown
		/// instead, with the same editability.
		/// </summary>
		public void ShowEEGReport(bool bRichEdit, bool bEditable)
		{
			if( bRichEdit )
			{
				ShowRichEditReport(bEditable);
			}
			else
			{
				if( (m_EegReportControl.EegReport != null)
					&& (m_EegReportControl.EegReport.WordReportEngine != null)
					&& (m_EegReportControl.EegReport.WordReportEngine.WordVersion != "") )
				{
					m_EegReportControl.EegReport.WordReportEngine.ShowWordReportModal();
				}
				else
				{
					MessageBox.Show("Cannot create MS Word Report Engine.\n"
						+ "MS Word EEG Report will not be generated\n"
						+ "and Rich Text EEG Report will be shown instead.\n"
						+ "\n"
						+ "Please, repare EEG Reporter installation and try again.",
						"EEG Reporter",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					
					ShowRichEditReport(bEditable);
				}
			}			
		}

		/// <summary>
		/// The dialog opens only when a report node exists and RefreshReport returns true.
		/// </summary>
		void ShowRichEditReport(bool bEditable)
		{
			FormEEGReport winReport = new FormEEGReport(m_EegReportControl, bEditable);
			EditorEEGReport report = null;
			int nID = -1;

			nID = IndexByPrototypeID( (int)TTasksPrototypes.EEGReport, NodeType.Undefined );
			if( nID != -1 )
			{
				TreeNodeDef nodeDef = (TreeNodeDef)m_Nodes[nID];
				report = (EditorEEGReport)nodeDef.Editor;
				winReport.Initialize(report);
				if( winReport.RefreshReport() )
				{
					winReport.ShowDialog();
				}
			}
		}
		#endregion

		#region Hooks
		/// <summary>
		/// Resets every leaf editor. The old IsLoading value is restored afterwards.
		/// </summary>
		public void ResetEditors(bool bNewRecord)
		{
			if( m_Nodes == null )
				return;

			foreach( TreeNodeDef nodeDef in m_Nodes )
			{
				if( nodeDef.Type == NodeType.Leaf )
				{
					TaskEditorImpl taskEditor = nodeDef.Editor as TaskEditorImpl;
					if( taskEditor != null )
					{
						bool bLoadingState = taskEditor.IsLoading;			// Reset to IsLoading state - IsChanged FALSE
						taskEditor.IsLoading = true;
						taskEditor.Reset();
						taskEditor.IsLoading = bLoadingState;

						// For a new record, a non-hidden editor becomes visible when it has no
						// sample limit or is the first sample. For example, NSamplesMax 3 with
						// Sample 2 keeps its current visibility.
						if( bNewRecord )
						{
							EditorImpl xEditor = taskEditor as EditorImpl;
							if( (xEditor != null)
								&& (!xEditor.Hidden) )
							{
								if( ( xEditor.NSamplesMax == 0 )
									|| ( xEditor.NSamplesMax > 0
										&& xEditor.Sample == 1 ) )
								{
									taskEditor.Visible = true;
								}
							}
						}
					}
				}
			}

			SetupMoreButtons();
		}

		/// <summary>
		/// Marks every other visible editor that has a location combo to reload it. The editor
		/// passed in is excluded.
		/// </summary>
		public void SetReloadLocationCombo(TaskEditorImpl taskEditor)
		{
			foreach( TreeNodeDef nodeDef in m_Nodes )
			{
				if( nodeDef.Type == NodeType.Leaf )
				{
					TaskEditorImpl taskEditorCheck = nodeDef.Editor as TaskEditorImpl;
					if( (taskEditorCheck != null)
						&& nodeDef.Editor.Visible )
					{
						if( taskEditorCheck.HasLocationCombo
							&& taskEditorCheck != taskEditor )
						{
							taskEditorCheck.ReloadLocationCombo = true;
						}
					}

				}
			}
		}

		#endregion

		#region Members
		/// <summary>
		/// Returns false when the node, its task editor or the editor's Store step fails, and
		/// callers then stay on the current node. On success the node is checked, and when
		/// m_wndParent is set, OnSaveEditor receives the editor's prototype number and sample.
		/// </summary>
		private bool SaveDoc(int currID)
		{
			TreeNodeDef nodeDef = m_Nodes[currID] as TreeNodeDef;
			if( nodeDef == null )
				return false;

			TaskEditorImpl doc = nodeDef.Editor as TaskEditorImpl;
			if( doc == null )
				return false;

			if( !doc.Store() )
				return false;

			SetCheck(currID, true);

			if( m_wndParent != null )
			{
				// To save history
                EditorImpl impl = doc;
                int editorID = impl.PrototypeName;
                int nSample = impl.Sample;

                OnSaveEditor(editorID, nSample);
			}
			return true;
		}

		/// <summary>
		/// Asks every leaf task editor to set up its More button.
		/// </summary>
		void SetupMoreButtons()
		{
			if( m_Nodes == null )
				return;

			TaskEditorImpl runningReport = null;
			foreach( TreeNodeDef nodeDef in m_Nodes )
			{
				if( nodeDef.Type == NodeType.Leaf )
				{
					runningReport = nodeDef.Editor as TaskEditorImpl;
					if( runningReport != null )
					{
						runningReport.SetupMoreButton();
					}
				}
			}
		}

		#endregion

	}	// TasksArray
}	// EEGTasks
