/*
 * Shows a tree of option nodes on the left and, in the right panel, the user control stored in the
 * selected node's Tag. Callers build the tree through the Add/Insert methods using index paths,
 * and the form grows to fit each control it receives. Before the selection leaves a leaf, that
 * leaf's ValidateNode is checked, and Apply forwards to every top-level node. When the owner
 * implements IOptionsProfiles, a profiles list is filled at construction, and selecting, adding,
 * renaming or deleting entries calls into that interface. An optional startup screen disables the
 * tree and buttons until StartupScreen_Remove reruns the load logic.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace EegAnalyzers
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class OptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Panel commonButtonsPanel;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel1_left;
		private System.Windows.Forms.Panel panel1_top;
		private System.Windows.Forms.Panel panel1_right;
		private System.Windows.Forms.Panel panel1_bottom;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox separator;
		private System.Windows.Forms.Panel optionsPanel;
		/// <summary>
		/// Node whose page is currently shown. It is null until ActivateFirstNode or a selection
		/// sets it, and BeforeSelect and the OK button validate it.
		/// </summary>
		private OptionsNode m_activeNode;
		private System.Windows.Forms.ContextMenu BranchMenu;
		private System.Windows.Forms.ContextMenu LeafMenu;
		/// <summary>
		/// Set on every right mouse-up over a node. The context menu handlers act on this node, not
		/// on the selected one.
		/// </summary>
		private OptionsNode m_lastRightMouseButtonUpNode;
		private System.Windows.Forms.UserControl m_startupScreen;
		/// <summary>
		/// Tree back color saved while the startup screen greys the tree, so that
		/// StartupScreen_Remove can restore it.
		/// </summary>
		private System.Drawing.Color m_treeViewBackColor;
		private System.Windows.Forms.Panel profilesPanel;
		private System.Windows.Forms.Button buttonProfiles;
		private System.Windows.Forms.Button addProfileButton;
		private System.Windows.Forms.Button deleteProfileButton;
		private System.Windows.Forms.ListView profilesListView;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button renameProfileButton;
		/// <summary>
		/// Owner cast to IOptionsProfiles. Null means the profile features are off and the Profiles
		/// button is hidden.
		/// </summary>
		private IOptionsProfiles m_iOptionsProfiles;
		/// <summary>
		/// Tells profilesListView_AfterLabelEdit whether the finished edit names a new profile
		/// (AddProfile) or renames an existing one (RenameProfile).
		/// </summary>
		private bool m_addingProfile;
		private bool m_profilesShown = false;

		private const string c_newProfileName = "new profile 1";
		/// <summary>
		/// Item under the last left mouse-down. A mouse-up starts a rename only when it lands on
		/// this same already-selected item, and SelectedIndexChanged clears it so the click that
		/// selects an item does not also start editing it.
		/// </summary>
		private System.Windows.Forms.ListViewItem m_itemForLabelEdit;
		/// <summary>
		/// Item whose label edit is in progress. It is used to restart the edit after a rejected
		/// name and to place the duplicate-name popup.
		/// </summary>
		private System.Windows.Forms.ListViewItem m_itemLabelEditing;
		/// <summary>
		/// Previously selected profile item, whose state image is switched to index 1 when the
		/// selection is cleared.
		/// </summary>
		private System.Windows.Forms.ListViewItem m_lastSelectedItem;

		private RunAnalyzerState m_RunAnalyzerState;
		private System.Windows.Forms.ToolTip toolTip;
		private OptionsDialogMode m_OptionsDialogMode;

		public RunAnalyzerState RunAnalyzerState
		{
			get
			{
				return m_RunAnalyzerState;
			}
			set
			{
				m_RunAnalyzerState = value;
			}
		}

		public OptionsDialogMode OptionsDialogMode
		{
			get
			{
				return m_OptionsDialogMode;
			}
			set
			{
				m_OptionsDialogMode = value;
			}
		}

		public System.Windows.Forms.TreeView TreeView
		{
			get
			{
				return treeView;
			}
		}

		private string m_profileName = "";

		public string ProfileName
		{
			get
			{
				return m_profileName;
			}
			// Setting the name also refreshes the window caption.
			set
			{
				m_profileName = value;
				UpdateCaption();
			}
		}

		/// <summary>
		/// Read by OptionsDialog_Load to open the profiles panel at start, and kept in step by
		/// ShowProfiles and HideProfiles.
		/// </summary>
		public bool ProfilesShown
		{
			get
			{
				return m_profilesShown;
			}
			set
			{
				m_profilesShown = value;
			}
		}

		/// <summary>
		/// RunAnalyzerState and OptionsDialogMode are only stored here. Context menus are built
		/// once, and profiles are loaded only if owner implements IOptionsProfiles.
		/// </summary>
		public OptionsDialog(object owner, RunAnalyzerState runAnalyzerState, OptionsDialogMode optionsDialogMode)
		{
			InitializeComponent();

			m_RunAnalyzerState = runAnalyzerState;
			m_OptionsDialogMode = optionsDialogMode;

			BranchMenu.MenuItems.Add(new MenuItem("Add", new System.EventHandler(BranchAdd_Clicked)));

			LeafMenu.MenuItems.Add(new MenuItem("Delete", new System.EventHandler(LeafRemove_Clicked)));
			LeafMenu.MenuItems.Add(new MenuItem("Rename", new System.EventHandler(LeafRename_Clicked)));

			m_activeNode = null;

			StartPosition = FormStartPosition.CenterParent;

			// add profiles
			m_iOptionsProfiles = owner as IOptionsProfiles;
			if (m_iOptionsProfiles != null)
			{
				buttonProfiles.Visible = true;
				// Single headerless column, widened to the list's client width by
				// profilesListView_SizeChanged.
				profilesListView.Columns.Add("", 20, HorizontalAlignment.Left);
				int i = 0;
				string str;
				// Profile names are read by index until GetProfileNameAt returns null. For
				// example, names "A" and "B" followed by null at index 2 give two items.
				while ((str = m_iOptionsProfiles.GetProfileNameAt(i)) != null)
				{
					ListViewItem item = new ListViewItem();
					item.Text = str;
					profilesListView.Items.Add(item);
					i++;
				}
			}
			else
			{
				buttonProfiles.Visible = false;
				// An empty name leaves the caption as plain "Options".
				ProfileName = "";
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionsDialog));
			this.commonButtonsPanel = new System.Windows.Forms.Panel();
			this.buttonProfiles = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.treeView = new System.Windows.Forms.TreeView();
			this.panel1_bottom = new System.Windows.Forms.Panel();
			this.panel1_right = new System.Windows.Forms.Panel();
			this.panel1_top = new System.Windows.Forms.Panel();
			this.panel1_left = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.optionsPanel = new System.Windows.Forms.Panel();
			this.separator = new System.Windows.Forms.GroupBox();
			this.BranchMenu = new System.Windows.Forms.ContextMenu();
			this.LeafMenu = new System.Windows.Forms.ContextMenu();
			this.profilesPanel = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.profilesListView = new System.Windows.Forms.ListView();
			this.deleteProfileButton = new System.Windows.Forms.Button();
			this.renameProfileButton = new System.Windows.Forms.Button();
			this.addProfileButton = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.commonButtonsPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.profilesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// commonButtonsPanel
			// 
			this.commonButtonsPanel.Controls.Add(this.buttonProfiles);
			this.commonButtonsPanel.Controls.Add(this.buttonCancel);
			this.commonButtonsPanel.Controls.Add(this.buttonOk);
			this.commonButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.commonButtonsPanel.Location = new System.Drawing.Point(0, 143);
			this.commonButtonsPanel.Name = "commonButtonsPanel";
			this.commonButtonsPanel.Size = new System.Drawing.Size(490, 40);
			this.commonButtonsPanel.TabIndex = 2;
			// 
			// buttonProfiles
			// 
			this.buttonProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonProfiles.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonProfiles.ImageIndex = 2;
			this.buttonProfiles.ImageList = this.imageList1;
			this.buttonProfiles.Location = new System.Drawing.Point(224, 8);
			this.buttonProfiles.Name = "buttonProfiles";
			this.buttonProfiles.Size = new System.Drawing.Size(80, 24);
			this.buttonProfiles.TabIndex = 5;
			this.buttonProfiles.Text = "Profiles";
			this.toolTip.SetToolTip(this.buttonProfiles, "Show/Hide profiles");
			this.buttonProfiles.Click += new System.EventHandler(this.buttonProfiles_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(418, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(346, 8);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(64, 24);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.treeView);
			this.panel1.Controls.Add(this.panel1_bottom);
			this.panel1.Controls.Add(this.panel1_right);
			this.panel1.Controls.Add(this.panel1_top);
			this.panel1.Controls.Add(this.panel1_left);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(160, 143);
			this.panel1.TabIndex = 6;
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageIndex = 1;
			this.treeView.ImageList = this.imageList1;
			this.treeView.Location = new System.Drawing.Point(8, 8);
			this.treeView.Name = "treeView";
			this.treeView.ShowLines = false;
			this.treeView.ShowPlusMinus = false;
			this.treeView.ShowRootLines = false;
			this.treeView.Size = new System.Drawing.Size(144, 133);
			this.treeView.TabIndex = 5;
			this.toolTip.SetToolTip(this.treeView, "Right mouse button click on branch node for more options");
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
			this.treeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
			this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseUp);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
			this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			// 
			// panel1_bottom
			// 
			this.panel1_bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1_bottom.Location = new System.Drawing.Point(8, 141);
			this.panel1_bottom.Name = "panel1_bottom";
			this.panel1_bottom.Size = new System.Drawing.Size(144, 2);
			this.panel1_bottom.TabIndex = 3;
			// 
			// panel1_right
			// 
			this.panel1_right.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1_right.Location = new System.Drawing.Point(152, 8);
			this.panel1_right.Name = "panel1_right";
			this.panel1_right.Size = new System.Drawing.Size(8, 135);
			this.panel1_right.TabIndex = 2;
			// 
			// panel1_top
			// 
			this.panel1_top.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1_top.Location = new System.Drawing.Point(8, 0);
			this.panel1_top.Name = "panel1_top";
			this.panel1_top.Size = new System.Drawing.Size(152, 8);
			this.panel1_top.TabIndex = 1;
			// 
			// panel1_left
			// 
			this.panel1_left.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1_left.Location = new System.Drawing.Point(0, 0);
			this.panel1_left.Name = "panel1_left";
			this.panel1_left.Size = new System.Drawing.Size(8, 143);
			this.panel1_left.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.optionsPanel);
			this.panel2.Controls.Add(this.separator);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(160, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(330, 143);
			this.panel2.TabIndex = 7;
			// 
			// optionsPanel
			// 
			this.optionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.optionsPanel.Location = new System.Drawing.Point(0, 0);
			this.optionsPanel.Name = "optionsPanel";
			this.optionsPanel.Size = new System.Drawing.Size(330, 139);
			this.optionsPanel.TabIndex = 7;
			// 
			// separator
			// 
			this.separator.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.separator.Location = new System.Drawing.Point(0, 139);
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(330, 4);
			this.separator.TabIndex = 6;
			this.separator.TabStop = false;
			// 
			// profilesPanel
			// 
			this.profilesPanel.Controls.Add(this.groupBox1);
			this.profilesPanel.Controls.Add(this.profilesListView);
			this.profilesPanel.Controls.Add(this.deleteProfileButton);
			this.profilesPanel.Controls.Add(this.renameProfileButton);
			this.profilesPanel.Controls.Add(this.addProfileButton);
			this.profilesPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.profilesPanel.Location = new System.Drawing.Point(0, 183);
			this.profilesPanel.Name = "profilesPanel";
			this.profilesPanel.Size = new System.Drawing.Size(490, 112);
			this.profilesPanel.TabIndex = 9;
			this.profilesPanel.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(144, 4);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "profilesGroupBox";
			// 
			// profilesListView
			// 
			this.profilesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.profilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.profilesListView.LabelWrap = false;
			this.profilesListView.Location = new System.Drawing.Point(160, 8);
			this.profilesListView.MultiSelect = false;
			this.profilesListView.Name = "profilesListView";
			this.profilesListView.Size = new System.Drawing.Size(322, 96);
			this.profilesListView.StateImageList = this.imageList1;
			this.profilesListView.TabIndex = 4;
			this.profilesListView.View = System.Windows.Forms.View.Details;
			this.profilesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.profilesListView_KeyDown);
			this.profilesListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.profileListView_MouseDown);
			this.profilesListView.SizeChanged += new System.EventHandler(this.profilesListView_SizeChanged);
			this.profilesListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.profileListView_MouseUp);
			this.profilesListView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.profilesListView_AfterLabelEdit);
			this.profilesListView.SelectedIndexChanged += new System.EventHandler(this.profilesListView_SelectedIndexChanged);
			// 
			// deleteProfileButton
			// 
			this.deleteProfileButton.Location = new System.Drawing.Point(80, 78);
			this.deleteProfileButton.Name = "deleteProfileButton";
			this.deleteProfileButton.Size = new System.Drawing.Size(64, 24);
			this.deleteProfileButton.TabIndex = 3;
			this.deleteProfileButton.Text = "Delete";
			this.deleteProfileButton.Click += new System.EventHandler(this.deleteProfileButton_Click);
			// 
			// renameProfileButton
			// 
			this.renameProfileButton.Location = new System.Drawing.Point(80, 48);
			this.renameProfileButton.Name = "renameProfileButton";
			this.renameProfileButton.Size = new System.Drawing.Size(64, 24);
			this.renameProfileButton.TabIndex = 2;
			this.renameProfileButton.Text = "Rename";
			this.renameProfileButton.Click += new System.EventHandler(this.renameProfileButton_Click);
			// 
			// addProfileButton
			// 
			this.addProfileButton.Location = new System.Drawing.Point(80, 18);
			this.addProfileButton.Name = "addProfileButton";
			this.addProfileButton.Size = new System.Drawing.Size(64, 24);
			this.addProfileButton.TabIndex = 1;
			this.addProfileButton.Text = "Add";
			this.addProfileButton.Click += new System.EventHandler(this.addProfileButton_Click);
			// 
			// OptionsDialog
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(490, 295);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.commonButtonsPanel);
			this.Controls.Add(this.profilesPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.Load += new System.EventHandler(this.OptionsDialog_Load);
			this.Activated += new System.EventHandler(this.OptionsDialog_Activated);
			this.commonButtonsPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.profilesPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only stored here. The screen is shown by OptionsDialog_Load, so it must be set before
		/// the dialog is shown.
		/// </summary>
		public void AddStartupScreen(UserControl userControl)	
		{
			m_startupScreen = userControl;
		}

		//External Method - adds leaf node to tree
		public bool AddLeafNode(OptionsNode leafNode, int[] pos)
		{
			return AddInsertLeafNode(leafNode, pos, true);
		}

		public bool AddLeafNode(OptionsNode leafNode)
		{
			// With a one-element path the walk loop runs zero times, so the node is appended to
			// the root collection and the index 0 itself is not used.
			return AddInsertLeafNode(leafNode, new int[] {0}, true);
		}

		public bool InsertLeafNode(OptionsNode leafNode, int[] pos)
		{
			return AddInsertLeafNode(leafNode, pos, false);
		}

		public bool AddBranchNode(OptionsNode branchNode, int[] pos)
		{
			return AddInsertBranchNode(branchNode, pos, true);
		}

		public bool AddBranchNode(OptionsNode branchNode)
		{
			return AddInsertBranchNode(branchNode, new int[] {0}, true);
		}

		public bool InsertBranchNode(OptionsNode branchNode, int[] pos)
		{
			return AddInsertBranchNode(branchNode, pos, false);
		}

		/// <summary>
		/// Only the top-level nodes are enumerated, so any child handling is left to each
		/// OptionsNode's own Apply.
		/// </summary>
		public void Apply()
		{
			IEnumerator e = treeView.Nodes.GetEnumerator();
			while (e.MoveNext())
			{
				OptionsNode node = (OptionsNode)e.Current;
				node.Apply();
			}
		}

		/// <summary>
		/// Re-enables the tree and buttons and restores the saved color. With m_startupScreen now
		/// null, the load logic takes its normal branch and activates the first node.
		/// </summary>
		public void StartupScreen_Remove()
		{
			m_startupScreen = null;
			commonButtonsPanel.Enabled = true;
			treeView.Enabled = true;
			treeView.BackColor = m_treeViewBackColor;
			OptionsDialog_Load(null, null);
		}

		public void Clear()
		{
			treeView.Nodes.Clear();
		}

		/// <summary>
		/// Every path element except the last picks a child collection. For example, {1,0} descends
		/// into root[1].Nodes, where add appends and insert places the node at index 0. An index
		/// past the end stops the walk, and the node goes into the collection reached so far.
		/// </summary>
		bool AddInsertBranchNode(OptionsNode branchNode, int[] pos, bool add)
		{
			// A missing path is accepted only for add, which then uses the root. Insert has no
			// target index and fails.
			if (pos == null || pos.Length == 0)
			{
				if (!add)
					return false;
			}
			
			treeView.BeginUpdate();

			TreeNodeCollection collection = treeView.Nodes;

			if (pos != null && pos.Length > 0)
			{
				for (int i = 0; i < pos.Length - 1; i++)
				{
					if (pos[i] >= collection.Count)
					{
						break;
					}
					collection = collection[pos[i]].Nodes;
				}
			}

			bool res = true;

			if (add)
			{
				collection.Add(branchNode);
			}
			else
			{
				// The insert index may equal Count, which appends. Anything larger returns false
				// without inserting.
				if (pos[pos.Length - 1] <= collection.Count)
				{
					collection.Insert(pos[pos.Length - 1], branchNode);
				}
				else
				{
					res = false;
				}
			}
			
			treeView.EndUpdate();

			// Grows the form to fit the controls found in the branch's subtree.
			AdjustNodeSizesToClient(branchNode.Nodes);

			return res;
		}

		bool AddInsertLeafNode(OptionsNode leafNode, int[] pos, bool add)
		{
			if (pos == null || pos.Length == 0)
			{
				if (!add)
					return false;
			}
			
			treeView.BeginUpdate();

			TreeNodeCollection collection = treeView.Nodes;

			if (pos != null && pos.Length > 0)
			{
				for (int i = 0; i < pos.Length - 1; i++)
				{
					if (pos[i] >= collection.Count)
						break;
					collection = collection[pos[i]].Nodes;
				}
			}

			bool res = true;

			if (add)
			{
				collection.Add(leafNode);
			}
			else
			{
				if (pos[pos.Length - 1] <= collection.Count)
				{
					collection.Insert(pos[pos.Length - 1], leafNode);
				}
				else
				{
					res = false;
				}
			}

			treeView.EndUpdate();

			// Grows the form for the leaf's own control, if its Tag holds one.
			UserControl userControl = leafNode.Tag as UserControl;
			if (userControl != null)
				AdjustSizeToClient(userControl.Size);

			return res;
		}

		/// <summary>
		/// Recursion stops at a node whose Tag is a UserControl. Only nodes without a control are
		/// descended into.
		/// </summary>
		private void AdjustNodeSizesToClient(System.Windows.Forms.TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				UserControl userControl = node.Tag as UserControl;
				if (userControl != null)
				{
					AdjustSizeToClient(userControl.Size);
				}
				else
				{
					AdjustNodeSizesToClient(node.Nodes);
				}
			}
		}

		/// <summary>
		/// Only grows the form, never shrinks it: each dimension takes the larger of the current
		/// and required size. Example with tree panel 160, control 400x200, buttons 40, separator
		/// 4, profiles hidden and current 490x295: required 560x244, so the form becomes 560x295.
		/// </summary>
		private void AdjustSizeToClient(Size clientSize)
		{
			int currHeight, currWidth, reqWidth, reqHeight;
			currHeight = ClientSize.Height;
			currWidth = ClientSize.Width;
			reqWidth = panel1.Width + clientSize.Width;

			reqHeight = commonButtonsPanel.Height;
			if (profilesPanel.Visible)
			{
				reqHeight += profilesPanel.Height;
			}
			reqHeight += separator.Height;
			reqHeight += clientSize.Height;

			if (reqHeight > currHeight || reqWidth > currWidth)
			{
				if (currHeight > reqHeight)
					reqHeight = currHeight;
				if (currWidth > reqWidth)
					reqWidth = currWidth;

				ClientSize = new Size(reqWidth, reqHeight);
			}
		}

		//switch active configuration panel, update active nodes
		private void UpdateActive(OptionsNode activeNode)
		{
			m_activeNode = activeNode;

			//update all OptionsNodes, do what they need (if needed) in this function
			IEnumerator e = treeView.Nodes.GetEnumerator();
			while (e.MoveNext())
			{
				OptionsNode node = (OptionsNode)e.Current;
				node.UpdateActive(activeNode);
			}
		}

		/// <summary>
		/// Requires at least one root node. If the first root has children, it is expanded and its
		/// first child becomes active; setting SelectedNode then runs the select handlers that swap
		/// the page.
		/// </summary>
		private void ActivateFirstNode()
		{
			OptionsNode node = (OptionsNode)treeView.Nodes[0];
			if (node.Nodes.Count > 0)
			{
				node.Expand();
				m_activeNode = (OptionsNode)node.Nodes[0];
			}
			else
			{
				m_activeNode = node;
			}
			treeView.SelectedNode = m_activeNode;
		}

		private void UpdateCaption()
		{
			// Example: a profile name "Default" gives "Options - [Default]".
			Text = "Options";
			if (m_profileName.Length != 0)
				Text = Text + " - [" + m_profileName + "]";
		}

		/// <summary>
		/// Client height shrinks by the panel height before the panel is hidden, so the tree and
		/// page areas keep their size. Image 2 marks the collapsed state on the Profiles button.
		/// </summary>
		private void HideProfiles()
		{
			SuspendLayout();
			Size s = ClientSize;
			s.Height -= profilesPanel.Height;
			ClientSize = s;

			profilesPanel.Visible = false;
			buttonProfiles.ImageIndex = 2;
			ResumeLayout();
			m_profilesShown = false;
		}

		private void ShowProfiles()
		{
			SuspendLayout();
			// Mirror of HideProfiles: the form grows by the panel height and image 3 marks the
			// open state.
			Size s = ClientSize;
			s.Height += profilesPanel.Height;
			ClientSize = s;			

			profilesPanel.Visible = true;
			buttonProfiles.ImageIndex = 3;
			// Selects the first item whose text matches the current profile name, if any.
			foreach (ListViewItem item in profilesListView.Items)
			{
				if (item.Text == m_profileName)
				{
					item.Selected = true;
					item.EnsureVisible();
					break;
				}
			}
			ResumeLayout();
			profilesListView.Focus();
			m_profilesShown = true;
		}

		private void OptionsDialog_Load(object sender, System.EventArgs e)
		{
			// The startup screen takes the whole options panel while the tree and buttons are
			// disabled. The tree is given the form's back color so that it looks inactive.
			if (m_startupScreen != null)
			{
				m_treeViewBackColor = treeView.BackColor;
				treeView.BackColor = BackColor;
				treeView.Enabled = false;
				commonButtonsPanel.Enabled = false;
				optionsPanel.Controls.Clear();
				optionsPanel.Controls.Add(m_startupScreen);
				m_startupScreen.Dock = DockStyle.Fill;
			}
			else
			{
				ActivateFirstNode();
				if (ProfilesShown)
				{
					ShowProfiles();
				}				
			}
		}

		private void OptionsDialog_Activated(object sender, System.EventArgs e)
		{
			treeView.Focus();
		}

		/// <summary>
		/// Leaving a leaf is cancelled when that leaf's ValidateNode returns false. Branches, or
		/// having no active node, always let the selection through.
		/// </summary>
		private void treeView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (m_activeNode == null)
				return;

			if (m_activeNode.BranchNode)
				return;

			if (m_activeNode.ValidateNode())
				return;

			e.Cancel = true;
		}
		
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			OptionsNode node = (OptionsNode)e.Node;

			// Selecting a branch redirects to its first child, unless the active node is already
			// one of its children, in which case the handler stops and the current page stays.
			if (node.Nodes.Count > 0)
			{
				if (node.Nodes.Contains(m_activeNode))
				{
					return;
				}
				else
				{
					node = (OptionsNode)node.Nodes[0];
				}
			}

			UpdateActive(node);

			UserControl userControl = node.Tag as UserControl;
			if (userControl == null)
				return;

			// Prevents removing and re-adding a control that is already shown.
			if (optionsPanel.Controls.Contains(userControl))
				return;

			optionsPanel.Controls.Clear();
			optionsPanel.Controls.Add(userControl);
			userControl.Dock = DockStyle.Fill;
			userControl.Focus();
		}

		/// <summary>
		/// Images 3 and 2 swap a branch between its expanded and collapsed icons. Expanding also
		/// moves the selection to the first child when the active node lies outside this branch.
		/// </summary>
		private void treeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			e.Node.ImageIndex = 3;		// open book
			e.Node.SelectedImageIndex = 3;

			if (!e.Node.Nodes.Contains(m_activeNode))
				treeView.SelectedNode = e.Node.Nodes[0];
		}

		private void treeView_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			e.Node.ImageIndex = 2;	// closed book
			e.Node.SelectedImageIndex = 2;
		}

		/// <summary>
		/// A left click toggles a branch on a single click. A right click chooses the context menu
		/// before it appears: the Add menu is enabled only while the branch has fewer children than
		/// MaxLimit, and Delete on a leaf is enabled only if it has siblings, so the last child
		/// cannot be removed.
		/// </summary>
		private void treeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OptionsNode node = (OptionsNode)TreeView.GetNodeAt(e.X, e.Y);
			if (node == null)
				return;

			if (e.Button == MouseButtons.Left)
			{
				if (node.BranchNode)
				{
					if (node.IsExpanded)
						node.Collapse();
					else
						node.Expand();
				}
				return;
			}
			
			if (e.Button == MouseButtons.Right)
			{
				if (!node.Bounds.Contains(e.X, e.Y))
					return;

				if (node.MenuType == ContextMenuType.None)
				{
					treeView.ContextMenu = null;
					return;
				}

				if (node.BranchNode)
				{
					treeView.ContextMenu = (node.MenuType == ContextMenuType.Add ? BranchMenu : LeafMenu);
					IOptionsModifiable om = node.Tag as IOptionsModifiable;
					if (om != null)
						treeView.ContextMenu.MenuItems[0].Enabled = node.Nodes.Count < om.MaxLimit;
				}
				else
				{
					treeView.ContextMenu = LeafMenu;
					treeView.ContextMenu.MenuItems[0].Enabled = node.Parent.Nodes.Count > 1;
				}
			}
		}

		/// <summary>
		/// A left click on an editable node that is already selected starts a label edit. The
		/// right-clicked node is remembered for the menu handlers.
		/// </summary>
		private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OptionsNode node = (OptionsNode)TreeView.GetNodeAt(e.X, e.Y);
			if (node == null)
				return;

			if (e.Button == MouseButtons.Left)
			{
				if (node.LabelEdit)
				{
					// begin edit if the node is already selected
					// so that single click causes the edit
					if (node.Bounds.Contains(e.X, e.Y) && treeView.SelectedNode == node && !node.IsEditing)
					{
						node.BeginEdit();
					}
				}
			}

			// save the last right mouse button up node to perform actions on it
			if (e.Button == MouseButtons.Right)
			{
				m_lastRightMouseButtonUpNode = node;
			}

			// set context menu to null to prevent bugs 
			// with right click menu activation on wrong nodes
			treeView.ContextMenu = null;
		}

		/// <summary>
		/// BeginEditTick is compared with Environment.TickCount, which counts milliseconds, so an
		/// edit that ends within 100 ms is restarted instead of being treated as finished.
		/// </summary>
		private void treeView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			OptionsNode node = (OptionsNode)e.Node;

			// try begin edit if spent too little time in edit mode
			if (System.Environment.TickCount - node.BeginEditTick < 100)	
			{
				node.BeginEdit();
				return;
			}

			// A null label means the edit ended with no change. The duplicate check skips the
			// edited node itself, so a node is not compared with its own name.
			if (e.Label != null && !e.CancelEdit)
			{
				// validate the name
				for (int i = 0; i < node.Parent.Nodes.Count; i++)
				{
					TreeNode n = node.Parent.Nodes[i];
					if (n != node && n.Text == e.Label)
					{
						e.CancelEdit = true;
						Point p = node.TreeView.PointToScreen(new Point(node.Bounds.Left, node.Bounds.Bottom));
						string str = "Name " + e.Label + " already exists";
						// temporarily set the text to the label passed in, to 
						// set the popup window to the correct width
						string textAtRightMouseButtonClickTime = node.Text;
						node.Text = e.Label;
						PopupMessage.Show(str, p.X, p.Y);
						node.Text = textAtRightMouseButtonClickTime;
						node.BeginEdit();
						return;
					}
				}
			
				// An accepted name is passed on to the node's IOptionsModifiable handler, if it
				// has one.
				IOptionsModifiable om = node.Tag as IOptionsModifiable;
				if (om != null)
					om.ChangeNodeLabel(e.Label);
			}

			treeView.LabelEdit = false;
		}

		/// <summary>
		/// The new node is created and marked as editable with a Delete/Rename menu before the
		/// limit is checked. When the branch already holds MaxLimit children, the node is dropped
		/// and a message is shown instead.
		/// </summary>
		private void BranchAdd_Clicked(object sender, System.EventArgs e)
		{
			IOptionsModifiable om = m_lastRightMouseButtonUpNode.Tag as IOptionsModifiable;
			if (om == null)
				return;
			OptionsNode optionsNode = om.CreateNew(m_activeNode, null);
			optionsNode.LabelEdit = true;
			optionsNode.MenuType = ContextMenuType.DeleteRename;
			if (m_lastRightMouseButtonUpNode.Nodes.Count < om.MaxLimit)
			{
				m_lastRightMouseButtonUpNode.Nodes.Add(optionsNode);
				optionsNode.BeginEdit();
				treeView.SelectedNode = optionsNode;
			}
			else
			{
				MessageBox.Show(treeView, "Limit of items is reached.");
			}
		}

		private void LeafRemove_Clicked(object sender, System.EventArgs e)
		{
			if (m_lastRightMouseButtonUpNode.Parent.Nodes.Count > 1)
			{
				// When the last sibling is removed, its previous sibling is selected first, so the
				// selection moves to a node that stays in the tree.
				if (m_lastRightMouseButtonUpNode.NextNode == null)
				{
					treeView.SelectedNode = m_lastRightMouseButtonUpNode.PrevNode;
				}

				treeView.Nodes.Remove(m_lastRightMouseButtonUpNode);
			}
		}
		
		private void LeafRename_Clicked(object sender, System.EventArgs e)
		{
			m_lastRightMouseButtonUpNode.BeginEdit();
		}
		
		/// <summary>
		/// Closing is blocked while the active leaf fails validation. The dialog's options are then
		/// passed to ReplaceProfile before the result is set to OK.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			if (!m_activeNode.BranchNode && !m_activeNode.ValidateNode())
				return;

			if (m_iOptionsProfiles != null)
			{
				m_iOptionsProfiles.ReplaceProfile(this);
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonProfiles_Click(object sender, System.EventArgs e)
		{
			SuspendLayout();
			if (profilesPanel.Visible)
			{
				HideProfiles();
			}
			else
			{
				ShowProfiles();
			}
			ResumeLayout();
		}

		/// <summary>
		/// The new item starts with the default name and opens in edit mode. m_addingProfile makes
		/// the finished edit store it with AddProfile.
		/// </summary>
		private void addProfileButton_Click(object sender, System.EventArgs e)
		{	
			ListViewItem item = new ListViewItem(c_newProfileName);
			profilesListView.Items.Add(item);
			profilesListView.LabelEdit = true;
			m_addingProfile = true;
			item.BeginEdit();
			m_itemLabelEditing = item;
		}

		private void profilesListView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Without a profiles owner, edits are neither stored nor checked.
			if (m_iOptionsProfiles == null)
				return;

			string oldLabel = profilesListView.Items[e.Item].Text;
			string newLabel = e.Label;

			if (newLabel == null)
			{
				// A new profile kept under its given name is stored as added.
				if (m_addingProfile)
				{
					ProfileName = oldLabel;
					m_iOptionsProfiles.AddProfile(this);
					m_addingProfile = false;
				}
				profilesListView.LabelEdit = false;
				return;
			}

			// An empty name is rejected with a message and the edit is reopened on the same item.
			if (newLabel.Length == 0)
			{
				e.CancelEdit = true;
				MessageBox.Show("Profile name can't be empty");
				m_itemLabelEditing.BeginEdit();
				return;
			}

			// The loop skips the item being edited, so it is not compared with its own label.
			for (int i = 0; i < profilesListView.Items.Count; i++)
			{
				ListViewItem item = profilesListView.Items[i];
				if (i != e.Item && item.Text == newLabel)
				{
					e.CancelEdit = true;
					Point p = m_itemLabelEditing.ListView.PointToScreen(new Point(m_itemLabelEditing.Bounds.Left, m_itemLabelEditing.Bounds.Bottom));
					string str = "Name " + newLabel + " already exists";
					PopupMessage.Show(str, p.X, p.Y);
					m_itemLabelEditing.BeginEdit();
					return;
				}
			}

			// m_addingProfile is set by the Add button and cleared when a rename starts. For a new profile
			// the name is set first, so AddProfile stores it under that name. For a rename the
			// caption changes only after RenameProfile.
			if (m_addingProfile)
			{
				ProfileName = newLabel; 
				m_iOptionsProfiles.AddProfile(this);
			}
			else
			{
				m_iOptionsProfiles.RenameProfile(oldLabel, newLabel);
				ProfileName = newLabel;
			}

			profilesListView.LabelEdit = false;
		}

		/// <summary>
		/// ReplaceProfile runs before ProfileToOptions, so it receives the dialog's options as they
		/// were before the newly selected profile is loaded into it. A change that leaves nothing
		/// selected only marks the previous item with state image 1.
		/// </summary>
		private void profilesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iOptionsProfiles.ReplaceProfile(this);
			if (profilesListView.SelectedItems.Count == 0)
			{
				if (m_lastSelectedItem != null)
				{
					m_lastSelectedItem.StateImageIndex = 1;
				}
				return;
			}
			ListViewItem item = profilesListView.SelectedItems[0];
			m_iOptionsProfiles.ProfileToOptions(item.Text, this);
			ActivateFirstNode();
			m_itemForLabelEdit = null;
			// State image 0 marks the profile that is now loaded.
			item.StateImageIndex = 0;
			m_lastSelectedItem = item;
			profilesListView.Invalidate();
		}

		private void profilesListView_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the single column as wide as the list, because the column has no header to
			// resize it.
			profilesListView.Columns[0].Width = profilesListView.ClientSize.Width;
		}

		/// <summary>
		/// Any press other than left clears the candidate, so only a left click can start a rename.
		/// </summary>
		private void profileListView_MouseDown(object sender, MouseEventArgs e)
		{
			m_itemForLabelEdit = null;
			if (e.Button == MouseButtons.Left)
			{
				m_itemForLabelEdit = profilesListView.GetItemAt(e.X, e.Y);
			}
		}

		private void profileListView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListViewItem item = profilesListView.GetItemAt(e.X, e.Y);
			if (item == null)
				return;

			if (e.Button == MouseButtons.Left)
			{
				if (item.Selected)
				{
					// begin edit if the node is already selected
					// so that single click causes the edit
					if (item.Bounds.Contains(e.X, e.Y) && item == m_itemForLabelEdit)
					{
						profilesListView.LabelEdit = true;
						m_addingProfile = false;
						item.BeginEdit();
						m_itemLabelEditing = item;
					}
				}
			}
		}

		private void renameProfileButton_Click(object sender, System.EventArgs e)
		{
			if (profilesListView.SelectedItems.Count == 0)
				return;
			profilesListView.LabelEdit = true;
			ListViewItem item = profilesListView.SelectedItems[0];
			m_addingProfile = false;
			item.BeginEdit();
			m_itemLabelEditing = item;
		}

		/// <summary>
		/// Deletion is refused when one item or fewer is left or nothing is selected. RemoveProfile
		/// receives the current ProfileName, not the selected item's text.
		/// </summary>
		private void deleteProfileButton_Click(object sender, System.EventArgs e)
		{
			if (profilesListView.Items.Count <= 1)
				return;
			if (profilesListView.SelectedItems.Count == 0)
				return;

			m_iOptionsProfiles.RemoveProfile(ProfileName);
			
			int selectedIndex = profilesListView.SelectedIndices[0];
			// Picks the item to select after removal. Example with three items: deleting index 2
			// selects index 1, and deleting index 0 selects the new index 0, which was formerly
			// index 1.
			if (selectedIndex == profilesListView.Items.Count - 1)
			{
				selectedIndex--;
			}

			profilesListView.BeginUpdate();

			ListViewItem item = profilesListView.SelectedItems[0];
			profilesListView.Items.Remove(item);
			profilesListView.Items[selectedIndex].Selected = true;

			profilesListView.EndUpdate();

		}

		private void profilesListView_KeyDown(object sender, KeyEventArgs e)
		{
			// A key press points the click-to-edit candidate at the last selected item.
			m_itemForLabelEdit = m_lastSelectedItem;
		}
	}
}
