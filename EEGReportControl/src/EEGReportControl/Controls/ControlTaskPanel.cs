using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EEGReportControl.Services;

namespace EEGReportControl.Controls {
	/// <summary>
	/// The Task Panel is made of two Trees to host the FormList and the Options
	/// </summary>

	public class ControlTaskPanel: UserControl {

		private System.Windows.Forms.Splitter m_Splitter;

		private ControlTree m_TreeTasks;
		private System.Windows.Forms.Panel panel1;
		private ControlTree m_TreeOptions;

		/// <summary>
		/// Height of the Form List tree in pixels while Options is open. It is rescaled with the
		/// panel height on every resize.
		/// </summary>
		private int m_SplitterPosition;
		/// <summary>
		/// Panel client height that the saved position was last scaled against. Zero means not yet
		/// measured, and the handlers then start at three quarters.
		/// </summary>
		private int m_TreeHeight;
		private System.ComponentModel.Container components = null;

		private TActiveTree m_ActiveTree;

		// Containers
		private EditorsArray m_TasksArray;
		private EditorsArray m_OptionsArray;

		private MenuItem		m_TasksMenu;
		private MenuItem		m_OptionsMenu;

		public ControlTree TreeTasks {
			get {
				return m_TreeTasks;
			}
		}

		public ControlTree TreeOptions {
			get {
				return m_TreeOptions;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>

		public ControlTaskPanel ()
		{
			InitializeComponent ();

			Initialize ();
		}

		/// <summary>
		/// Dispose
		/// </summary>

		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null) )
			    components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent ()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_TreeOptions = new EEGReportControl.Controls.ControlTree();
			this.m_Splitter = new System.Windows.Forms.Splitter();
			this.m_TreeTasks = new EEGReportControl.Controls.ControlTree();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_TreeOptions);
			// Windows Forms docks the last-added control first. This order puts Form List at the
			// top, the splitter under it, and Options filling the rest, so keep it.
			this.panel1.Controls.Add(this.m_Splitter);
			this.panel1.Controls.Add(this.m_TreeTasks);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(208, 416);
			this.panel1.TabIndex = 0;
			// 
			// m_TreeOptions
			// 
			this.m_TreeOptions.Active = false;
			this.m_TreeOptions.ActiveBackground = System.Drawing.SystemColors.ActiveCaption;
			this.m_TreeOptions.ActiveForecolor = System.Drawing.SystemColors.ActiveCaptionText;
			this.m_TreeOptions.Caption = "Options";
			this.m_TreeOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TreeOptions.IconSize = new System.Drawing.Size(20, 20);
			this.m_TreeOptions.Location = new System.Drawing.Point(0, 204);
			this.m_TreeOptions.Name = "m_TreeOptions";
			this.m_TreeOptions.ShowArrow = false;
			this.m_TreeOptions.ShowChecks = false;
			this.m_TreeOptions.ShowCloseButton = true;
			this.m_TreeOptions.Size = new System.Drawing.Size(208, 212);
			this.m_TreeOptions.TabIndex = 2;
			this.m_TreeOptions.CloseClicked += new System.EventHandler(this.m_TreeOptions_CloseClicked);
			this.m_TreeOptions.CaptionClicked += new System.EventHandler(this.m_TreeOptions_CaptionClicked);
			// 
			// m_Splitter
			// 
			this.m_Splitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_Splitter.Location = new System.Drawing.Point(0, 200);
			// Dragging stops 56 px from either edge, so each tree keeps at least that much. The
			// resize handler reuses both limits.
			this.m_Splitter.MinExtra = 56;
			this.m_Splitter.MinSize = 56;
			this.m_Splitter.Name = "m_Splitter";
			this.m_Splitter.Size = new System.Drawing.Size(208, 4);
			this.m_Splitter.TabIndex = 1;
			this.m_Splitter.TabStop = false;
			this.m_Splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_Splitter_SplitterMoved);
			// 
			// m_TreeTasks
			// 
			this.m_TreeTasks.Active = true;
			this.m_TreeTasks.ActiveBackground = System.Drawing.SystemColors.ActiveCaption;
			this.m_TreeTasks.ActiveForecolor = System.Drawing.SystemColors.ActiveCaptionText;
			this.m_TreeTasks.Caption = "Form List";
			this.m_TreeTasks.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TreeTasks.IconSize = new System.Drawing.Size(20, 20);
			this.m_TreeTasks.Location = new System.Drawing.Point(0, 0);
			this.m_TreeTasks.Name = "m_TreeTasks";
			this.m_TreeTasks.ShowArrow = true;
			this.m_TreeTasks.ShowChecks = true;
			this.m_TreeTasks.ShowCloseButton = false;
			this.m_TreeTasks.Size = new System.Drawing.Size(208, 200);
			this.m_TreeTasks.TabIndex = 0;
			this.m_TreeTasks.CaptionClicked += new System.EventHandler(this.m_TreeTasks_CaptionClicked);
			// 
			// ControlTaskPanel
			// 
			this.Controls.Add(this.panel1);
			this.Name = "ControlTaskPanel";
			this.Size = new System.Drawing.Size(208, 416);
			this.Resize += new System.EventHandler(this.ControlTaskPanel_Resize);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Setup the tasks array and menu that will be associated with the task tree
		/// </summary>
		/// <param name="tasksArray"></param>
		/// <param name="tasksMenu"></param>

		public void SetupFormList (EditorsArray tasksArray, MenuItem tasksMenu)
		{
			// This only stores the array and menu. Nothing reaches the tree or menu until
			// SetupTasksTree runs.
			m_TasksArray = tasksArray;
			m_TasksMenu = tasksMenu;
		}

		/// <summary>
		/// Setup the options array and menu that will be associated with the options tree
		/// </summary>
		/// <param name="optionsArray"></param>
		/// <param name="optionsMenu"></param>

		public void SetupOptions (EditorsArray optionsArray, MenuItem optionsMenu)
		{
			m_OptionsArray = optionsArray;
			m_OptionsMenu = optionsMenu;
		}

		/// <summary>
		/// connect the tasks array to the tasks tree and menu
		/// </summary>

		public void SetupTasksTree ()
		{
			// Does nothing until SetupFormList has supplied a non-null array.
			if (m_TasksArray == null)
				return;

			m_TasksArray.SetupTreeAndMenu (m_TreeTasks, m_TasksMenu);
		}

		/// <summary>
		/// connect the options array to the options tree and menu
		/// </summary>

		public void SetupOptionsTree ()
		{
			if (m_OptionsArray == null)
				return;

			m_OptionsArray.SetupTreeAndMenu (m_TreeOptions, m_OptionsMenu);
		}

		/// <summary>
		/// Set the enable state of the form list tree
		/// </summary>
		/// <param name="enable"></param>

		public void EnableTrees (bool enable)
		{
			// Only the Form List tree is switched; Options keeps its state.
			m_TreeTasks.EnableTree (enable);
		}

		/// <summary>
		/// Resize the parent window, resize the form list and options trees accordingly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void ControlTaskPanel_Resize (object sender, System.EventArgs e)
		{
			// Scale the saved position by the height change, e.g. 300 of 400 becomes 450 of 600.
			// Before the first measurement, use three quarters of the height.
			int pos = (panel1.ClientSize.Height*3)/4;
			if (m_TreeHeight > 0)
				pos = (m_SplitterPosition*panel1.ClientSize.Height)/m_TreeHeight;

			m_TreeHeight = panel1.ClientSize.Height;
			m_SplitterPosition = pos;
			
			// Keep at least MinSize for Form List, then at least MinExtra below the splitter for
			// Options. For example, a height of 400 caps the position at 400 - 4 - 56 = 340. When
			// the panel is too short for both, the second limit wins.
			if (m_SplitterPosition < m_Splitter.MinSize)
				m_SplitterPosition = m_Splitter.MinSize;

			// change the size of the trees, but don't let them get too small
			if (m_TreeHeight - m_SplitterPosition - m_Splitter.Height < m_Splitter.MinExtra)
				m_SplitterPosition = m_TreeHeight - m_Splitter.Height - m_Splitter.MinExtra;

			switch (m_ActiveTree) {
				default:
					break;

				case TActiveTree.None:
					m_TreeTasks.Height = m_SplitterPosition;
					break;

				case TActiveTree.First:
					// Form List takes everything except the splitter and the Options caption, so
					// Options stays collapsed to its caption.
					m_TreeTasks.Height = m_TreeHeight - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;
					break;

				case TActiveTree.Second:
					m_TreeTasks.Height = m_SplitterPosition;
					break;

			}
		}

		/// <summary>
		/// a splitter was moved,
		/// resize the form list and options trees accordingly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void m_Splitter_SplitterMoved (object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// The splitter enforces MinSize and MinExtra itself while dragging, so its Top is kept
			// without further clamping. The same height ratio as in Resize applies.
			int pos = (panel1.ClientSize.Height*3)/4;
			if (m_TreeHeight > 0)
				pos = (m_Splitter.Top*panel1.ClientSize.Height)/m_TreeHeight;

			m_TreeHeight = panel1.ClientSize.Height;
			m_SplitterPosition = pos;

			switch (m_ActiveTree) {
				default:
					break;

				case TActiveTree.None:
					m_TreeTasks.Height = m_SplitterPosition;
					break;

				case TActiveTree.First:
					m_TreeTasks.Height = m_TreeHeight - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;
					break;
				
				case TActiveTree.Second:
					m_TreeTasks.Height = m_SplitterPosition;
					break;
			}
		}

		/// <summary>
		/// The seltasks tree was clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void m_TreeTasks_CaptionClicked (object sender, System.EventArgs e)
		{
			SetActiveTree (TActiveTree.First);
		}

		/// <summary>
		///	The options tree was clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void m_TreeOptions_CaptionClicked (object sender, System.EventArgs e)
		{
			SetActiveTree (TActiveTree.Second);
		}

		/// <summary>
		/// The close button of the option tree was clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void m_TreeOptions_CloseClicked (object sender, System.EventArgs e)
		{
			SetActiveTree (TActiveTree.First);
		}

		/// <summary>
		/// Initialization
		/// </summary>

		private void Initialize ()
		{
			// Form List starts active, but the heights follow that state only after SetActiveTree
			// or a resize.
			m_ActiveTree = TActiveTree.First;

			m_TreeHeight = panel1.ClientSize.Height;
			// E.g. a 416 px panel gives 312.
			m_SplitterPosition = (m_TreeHeight * 3) / 4;
		}

		/// <summary>
		/// Set the active tree
		/// </summary>
		/// <param name="newActive"></param>

		public void SetActiveTree (TActiveTree newActive)
		{
			m_ActiveTree = newActive;

			switch (m_ActiveTree) {
				case TActiveTree.First:

					// max the size of the Select Tasks Tree

					m_TreeTasks.Height  =  panel1.ClientSize.Height - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;

					// The collapsed Options tree cannot be dragged open and has no close button.
					// Clicking its caption reopens it.
					m_Splitter.Enabled = false;
					m_TreeOptions.ShowCloseButton = false;
					m_TreeOptions.Active = false;
					m_TreeTasks.Active = true;
					
					m_TreeTasks.ReselectSelectedNode ();
					
					break;

				case TActiveTree.Second:

					// max the size of the Configure Panel

					m_TreeTasks.Active = false;
					m_TreeOptions.Active = true;
					// Restores the saved split, so Options gets back the space it had before it
					// collapsed.
					m_TreeTasks.Height  =  m_SplitterPosition;

					m_Splitter.Enabled = true;
					m_TreeOptions.ShowCloseButton = true;

					m_TreeOptions.ReselectSelectedNode ();
					break;
			}

			m_ActiveTree = newActive;
		
		}
	}
}
