using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;
using EEGReportControl;

namespace EEGControls
{
	// This event will fire upon selecting the Tasks Node in the task panel.
	public delegate void TasksNodeSelectedHandler( TreeNode nodeFrom, TreeNode nodeTo );

	// This event will fire upon selecting the Options node in the task panel.
	public delegate void OptionsNodeSelectedHandler( TreeNode nodeFrom, TreeNode nodeTo );
	
	// This event will fire upon pressing on the 'View and Print Report' button.
	public delegate void PrintReportClickedHandler();
	
	public class ControlTaskPanel : System.Windows.Forms.UserControl
	{
		#region Variables

		private System.Windows.Forms.Splitter m_Splitter;
		private ControlTree m_TreeTasks;
		private System.Windows.Forms.Button buttonViewAndPrintReport;
		private System.Windows.Forms.Panel panel1;
		private ControlTree m_TreeOptions;
		private System.ComponentModel.Container components = null;
		private TActiveTree m_ActiveTree = TActiveTree.None;
		private EditorsArray m_TaskTreeData = null;
		private EditorsArray m_OptionTreeData = null;
		private MenuItem m_TaskMenu = null;
		private MenuItem m_OptionMenu = null;
		private int m_SplitterPosition;
		private int m_TreeHeight;

		#endregion Variables


		#region Constructor

		// The class constructor.
		public ControlTaskPanel()
		{
			// The designer controls must exist first, because Initialize reads panel1's size.
			InitializeComponent();
			Initialize();
		}

		#endregion Constructor


		#region Destructor

		// Releases the resources used by the control.
		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if (disposing)
				if ( ( components != null ) )
					components.Dispose();
			base.Dispose( disposing );
		}

		#endregion Destructor


		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlTaskPanel));
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_TreeOptions = new ControlTree();
			this.m_Splitter = new System.Windows.Forms.Splitter();
			this.m_TreeTasks = new ControlTree();
			this.buttonViewAndPrintReport = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_TreeOptions);
			this.panel1.Controls.Add(this.m_Splitter);
			this.panel1.Controls.Add(this.m_TreeTasks);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(208, 384);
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
			this.m_TreeOptions.Size = new System.Drawing.Size(208, 180);
			this.m_TreeOptions.TabIndex = 2;
			this.m_TreeOptions.TreeNodeSelected += new TreeNodeSelectedHandler(this.m_TreeOptions_TreeNodeSelected);
			this.m_TreeOptions.CloseClicked += new System.EventHandler(this.m_TreeOptions_CloseClicked);
			this.m_TreeOptions.CaptionClicked += new System.EventHandler(this.m_TreeOptions_CaptionClicked);
			// 
			// m_Splitter
			// 
			this.m_Splitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_Splitter.Location = new System.Drawing.Point(0, 200);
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
			this.m_TreeTasks.TreeNodeSelected += new TreeNodeSelectedHandler(this.m_TreeTasks_TreeNodeSelected);
			this.m_TreeTasks.CaptionClicked += new System.EventHandler(this.m_TreeTasks_CaptionClicked);
			// 
			// buttonViewAndPrintReport
			// 
			this.buttonViewAndPrintReport.BackColor = System.Drawing.SystemColors.Control;
			this.buttonViewAndPrintReport.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonViewAndPrintReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonViewAndPrintReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonViewAndPrintReport.ForeColor = System.Drawing.Color.Black;
			this.buttonViewAndPrintReport.Image = ((System.Drawing.Image)(resources.GetObject("buttonViewAndPrintReport.Image")));
			this.buttonViewAndPrintReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonViewAndPrintReport.Location = new System.Drawing.Point(0, 384);
			this.buttonViewAndPrintReport.Name = "buttonViewAndPrintReport";
			this.buttonViewAndPrintReport.Size = new System.Drawing.Size(208, 32);
			this.buttonViewAndPrintReport.TabIndex = 1;
			this.buttonViewAndPrintReport.Text = "   View and Print Report";
			this.buttonViewAndPrintReport.Visible = false;
			this.buttonViewAndPrintReport.Click += new System.EventHandler(this.buttonViewAndPrintReport_Click);
			// 
			// ControlTaskPanel
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonViewAndPrintReport);
			this.Name = "ControlTaskPanel";
			this.Size = new System.Drawing.Size(208, 416);
			this.Resize += new System.EventHandler(this.ControlTaskPanel_Resize);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region Events



		// This event will fire upon selecting the Tasks Node in the task panel.
		[Description("Fired when the Tasks Node is selected."), Category("Action")]
		public event TasksNodeSelectedHandler TasksNodeSelected;
		 
		protected virtual void OnTasksNodeSelected( TreeNode nodeFrom, TreeNode nodeTo )
		{
			// The delegate is read twice, so a handler removed between the check and the call on
			// another thread could raise a NullReferenceException. All raising here happens on the
			// UI thread.
			if ( TasksNodeSelected != null ) TasksNodeSelected( nodeFrom, nodeTo );
		}
		 

		 
		// This event will fire upon selecting an Options node in the tasks tree view.
		[Description("Fired when the Options Node is selected."), Category("Action")]
		public event OptionsNodeSelectedHandler OptionsNodeSelected;
		 
		protected virtual void OnOptionsNodeSelected( TreeNode nodeFrom, TreeNode nodeTo )
		{
			if ( OptionsNodeSelected != null ) OptionsNodeSelected( nodeFrom, nodeTo );
		}
		 

		 
		// This event will fire upon pressing on the 'View and Print Report' button.
		[Description("Fired when the View and Print report is clicked."), Category("Action")]
		public event PrintReportClickedHandler PrintReportClicked;
		 
		protected virtual void OnPrintReportClicked()
		{
			if ( PrintReportClicked != null ) PrintReportClicked();
		}
		 

		#endregion Events


		#region Methods

		/// <summary>
		/// Only stores the data. The tree is not built until SetupTrees is called with both task
		/// and option data supplied.
		/// </summary>
		public void SetupTask( EditorsArray pTaskTreeData, MenuItem pTaskMenu )
		{
			m_TaskTreeData = pTaskTreeData;
			m_TaskMenu = pTaskMenu;
		}


		public void SetupOption( EditorsArray pOptionTreeData, MenuItem pOptionMenu )
		{
			m_OptionTreeData = pOptionTreeData;
			m_OptionMenu = pOptionMenu;
		}


		/// <summary>
		/// This function will add all the tasks and all the options to the task panel.
		/// </summary>
		/// <param name="bFake">When TRUE, will create the trees but not add tasks or options.</param>
		public void SetupTrees( bool bFake )
		{
			if ( m_TaskTreeData == null || m_OptionTreeData == null ) return;
			// Setup the task tree.
			m_TaskTreeData.SetupTree( m_TreeTasks, m_TaskMenu, bFake );
			// Setup the option tree.
			m_OptionTreeData.SetupTree( m_TreeOptions, m_OptionMenu, bFake );
			// The form list is activated only after both trees are filled, so focus lands on a
			// populated tree. If either data set has not been supplied, nothing is built and the
			// active tree stays None.
			SetActiveTree( TActiveTree.First );
		}


		/// <summary>
		/// Sets or returns the active tree.
		/// </summary>
		public TActiveTree ActiveTree
		{
			get { return m_ActiveTree; }
			set { SetActiveTree(value); }
		}


		/// <summary>
		/// This function will toggle the two trees.
		/// </summary>
		public void ToggleActiveTree()
		{
			// Set the active tree.
			TActiveTree newActive = TActiveTree.First;
			// Cycles None→First→Second→First. Any unexpected value falls back to First.
			switch ( m_ActiveTree )
			{
				case TActiveTree.First:		{ newActive = TActiveTree.Second; break; }
				case TActiveTree.Second:	{ newActive = TActiveTree.First; break; }
				case TActiveTree.None:		{ newActive = TActiveTree.First; break; }
				default:					break;
			}
			SetActiveTree( newActive );
		}
			
		
		/// <summary>
		/// Enables or disables both panel trees.
		/// </summary>
		/// <param name="enable">When TRUE will enable, when FALSE will disable.</param>
		public void EnableTrees( bool enable )
		{
			m_TreeTasks.EnableTree( enable );
			m_TreeOptions.EnableTree( enable );
		}
		
		#endregion Methods
		

		#region Logic and Control

		/// <summary>
		/// Scales the stored divider position by the new panel height so the split ratio is kept.
		/// Example: position 150 at height 200, resized to 400, gives 300. The early return covers
		/// a stored height of zero, so the division below is never by zero.
		/// </summary>
		private void ControlTaskPanel_Resize(object sender, System.EventArgs e)
		{
			// If this is the first time resizeing the control, do nothing.
			if ( m_TreeHeight == 0 ) return;
			// A minimized host reports a zero height; keep the stored values until it is restored.
			if ( panel1.ClientSize.Height == 0 ) return;

			// Store the values of the tree and splitter so that they stay the same.
			int newSplitterPosition = panel1.ClientSize.Height*3/4;
			// Calculate the new splittr position.
			if ( m_TreeHeight > 0 ) newSplitterPosition = m_SplitterPosition * panel1.ClientSize.Height / m_TreeHeight;
			// Store the new hight & splitter poistion parameters.
			m_TreeHeight	   = panel1.ClientSize.Height;
			m_SplitterPosition = newSplitterPosition;
			// Calculated the new position of the splitter.
			if ( m_SplitterPosition < m_Splitter.MinSize ) m_SplitterPosition = m_Splitter.MinSize;
			// Clamps so the options tree keeps at least MinExtra pixels below the divider. Because
			// this runs after the MinSize clamp, it wins when the panel is too short for both.
			// Example: height 100, divider 4, MinExtra 56 gives a position of 40 even though
			// MinSize is 56.
			if ( m_TreeHeight - m_SplitterPosition - m_Splitter.Height < m_Splitter.MinExtra ) m_SplitterPosition = m_TreeHeight - m_Splitter.Height - m_Splitter.MinExtra;
			// Setup the trees accordingly.
			switch ( m_ActiveTree )
			{
				case TActiveTree.First:
					{
						// When the form list is active, it takes all the height except the divider
						// and the options caption, so the options tree collapses to its caption
						// bar.
						m_TreeTasks.Height = m_TreeHeight - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;
						break;
					}
				case TActiveTree.Second:
					{
						m_TreeTasks.Height = m_SplitterPosition;
						break;
					}
				case TActiveTree.None:
					{
						m_TreeTasks.Height = m_SplitterPosition;
						break;
					}
				default:					break;
			}

		}


		// On splitter moved.
		private void m_Splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Calculate the new splitter position.
			int newSplitterPosition = panel1.ClientSize.Height*3/4;
			// Calculate the new splittr position.
			if ( m_TreeHeight > 0 ) newSplitterPosition = m_Splitter.Top * panel1.ClientSize.Height / m_TreeHeight;
			// Store the new hight & splitter poistion parameters.
			m_TreeHeight	   = panel1.ClientSize.Height;
			m_SplitterPosition = newSplitterPosition;
			// Setup the trees accordingly.
			switch ( m_ActiveTree )
			{
				case TActiveTree.First:
					{
						// Uses the same collapse rule as the resize handler. m_SplitterPosition is
						// still updated, so reopening the options tree restores the last dragged
						// position.
						m_TreeTasks.Height = m_TreeHeight - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;
						break;
					}
				case TActiveTree.Second:
					{
						m_TreeTasks.Height = m_SplitterPosition;
						break;
					}
				case TActiveTree.None:
					{
						m_TreeTasks.Height = m_SplitterPosition;
						break;
					}
				default:					break;
			}
		}


		// Fire the 'Print Report' event handler when pressing the 'View and Print Report' button.
		private void buttonViewAndPrintReport_Click(object sender, System.EventArgs e)
		{
			OnPrintReportClicked();
		}


		// On task caption clicked.
		private void m_TreeTasks_CaptionClicked(object sender, System.EventArgs e)
		{
			// Make the task tree the active tree.
			SetActiveTree( TActiveTree.First );
		}


		// On option caption clicked. 
		private void m_TreeOptions_CaptionClicked(object sender, System.EventArgs e)
		{
			// Make the options tree the active tree.
			SetActiveTree( TActiveTree.Second );
		}


		// On option close clicked.
		private void m_TreeOptions_CloseClicked(object sender, System.EventArgs e)
		{
			// Make the tasks tree the active tree.
			SetActiveTree( TActiveTree.First );
		}


		private void m_TreeTasks_TreeNodeSelected(TreeNode oldNode, TreeNode newNode)
		{
			OnTasksNodeSelected( oldNode, newNode );
		}


		private void m_TreeOptions_TreeNodeSelected(TreeNode oldNode, TreeNode newNode)
		{
			OnOptionsNodeSelected( oldNode, newNode );
		}

		#endregion Logic and Control


		#region Initialization

		// Setup tree for startup.
		private void Initialize()
		{
			m_ActiveTree	   = TActiveTree.None;
			// Captures the designer height before any resize. Resize stays inert only while this
			// is zero, and the split starts at three quarters of it.
			m_TreeHeight	   = panel1.ClientSize.Height;
			m_SplitterPosition = m_TreeHeight * 3/4;
		}

		/// <summary>
		/// Compares window handles as 32-bit integers. Any other handle falls back to making the
		/// form list active.
		/// </summary>
		private void ChangeActiveTree( int hWnd )
		{
			TActiveTree newActive = TActiveTree.First;
			// Determine which tree needs to be the active tree.
			if ( m_TreeTasks.Handle.ToInt32() == hWnd )			newActive = TActiveTree.First;
			else if ( m_TreeOptions.Handle.ToInt32() == hWnd )	newActive = TActiveTree.Second;
			// Set the active tree.
			SetActiveTree( newActive );
		}

		/// <summary>
		/// Only First and Second change the layout. Setting None records the state but leaves the
		/// heights, divider and focus as they were.
		/// </summary>
		private void SetActiveTree( TActiveTree newActive )
		{
			m_ActiveTree = newActive;

			// Setup windows based on the active tree ID.
			switch ( m_ActiveTree )
			{
				case TActiveTree.First:
					{
						// Setup Control
						m_TreeTasks.Active = true;
						m_TreeOptions.Active = false;
						// Adjust Heights
						m_TreeTasks.Height = panel1.ClientSize.Height - m_Splitter.Height - m_TreeOptions.TaskCaption.Height;

						// The divider is disabled while the options tree is collapsed, because
						// dragging it would have no lasting effect. The First layout overrides the
						// height on every resize.
						m_Splitter.Enabled = false;
						
						// Hide Close Button
						m_TreeOptions.ShowCloseButton = false;

						// Focus
						m_TreeTasks.TaskTree.Focus();
						break;
					}
				case TActiveTree.Second:
					{
						// Setup Control
						m_TreeTasks.Active = false;
						m_TreeOptions.Active = true;
						// Adjust Heights
						m_TreeTasks.Height = m_SplitterPosition;
						
						// The divider can be dragged only while the options tree is open. Its
						// stored position becomes the form list height.
						m_Splitter.Enabled = true;

						// Show Close Button
						m_TreeOptions.ShowCloseButton = true;

						// Focus
						m_TreeOptions.TaskTree.Focus();
						break;
					}
				default:					break;
			}
		}

		#endregion Initialization
	}
}
