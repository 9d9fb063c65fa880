/*
 * Runs a modal options dialog with a tree of OptionsNode entries on the left. The panel on the
 * right shows the UserControl stored in the selected leaf's Tag. Callers build the tree with the
 * Add and Insert methods, and these grow the window to fit each panel. At Load the dialog either
 * shows a startup screen or activates the first node. After that, every change of selection first
 * validates the leaf being left, and OK validates the active leaf before closing. If the owner
 * implements IOptionsProfiles, a profile list can be shown. Adding, renaming, deleting or choosing
 * a profile is passed to the owner, which saves and loads the dialog's options.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Media;
using EegAnalyzersB;

namespace EegAnalyzersB
{
  /// <summary>
  /// Class OptionsDialog.
  /// </summary>
  [ComVisible( false )]
  public class OptionsDialog : System.Windows.Forms.Form
  {
    /// <summary>
    /// Prefix for generated profile names. addProfileButton_Click appends a counter to it, giving
    /// "new profile 1", "new profile 2" and so on.
    /// </summary>
    private const string c_newProfileName = "new profile ";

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
    private System.Windows.Forms.ContextMenu BranchMenu;
    private System.Windows.Forms.ContextMenu LeafMenu;

    /// <summary>
    /// Leaf whose panel is on display. It is validated before the selection moves away and again on
    /// OK. It is null until the first activation.
    /// </summary>
    private OptionsNode m_activeNode;
    /// <summary>
    /// Node under the last right-button release. The context menu handlers act on it, because menu
    /// clicks carry no node of their own.
    /// </summary>
    private OptionsNode m_lastRightMouseButtonUpNode;

    /// <summary>
    /// When set before Load, this control takes the place of the options panel, and the tree and
    /// buttons stay disabled until StartupScreen_Remove runs.
    /// </summary>
    private System.Windows.Forms.UserControl m_startupScreen;
    /// <summary>
    /// Tree back color saved while the startup screen greys the tree out, and restored when the
    /// screen is removed.
    /// </summary>
    private Color m_treeViewBackColor;
    private System.Windows.Forms.Panel profilesPanel;

    private RunAnalyzerState m_RunAnalyzerState;
    private OptionsDialogMode m_OptionsDialogMode;

    private System.Windows.Forms.Button buttonProfiles;
    private System.Windows.Forms.Button addProfileButton;
    private System.Windows.Forms.Button deleteProfileButton;
    private System.Windows.Forms.ListView profilesListView;

    /// <summary>
    /// Null when the owner does not implement IOptionsProfiles. Every profile call checks it first.
    /// </summary>
    private IOptionsProfiles m_iOptionsProfiles;
    /// <summary>
    /// True from an Add click until the label edit ends or the selection changes. Whichever comes
    /// first calls AddProfile and clears the flag.
    /// </summary>
    private bool             m_addingProfile;
    private bool             m_profilesShown;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button renameProfileButton;

    /// <summary>
    /// Item under the last left mouse-down. A mouse-up over the same item, when it is already
    /// selected, starts a label edit.
    /// </summary>
    private ListViewItem m_itemForLabelEdit;
    /// <summary>
    /// Item whose label is being edited. The duplicate check skips it, and it is reopened for
    /// editing when a name is rejected.
    /// </summary>
    private ListViewItem m_itemLabelEditing;
    /// <summary>
    /// Keeps the last highlighted item so that it can get the pale state image when the selection
    /// is cleared.
    /// </summary>
    private ListViewItem m_lastSelectedItem;
    /// <summary>
    /// An empty name means no profile, and the caption then carries no suffix.
    /// </summary>
    private string m_profileName = "";
    private ToolTip toolTip;

    /// <summary>Initializes a new instance of the <see cref="OptionsDialog" />
    /// class.</summary>
    /// <param name="owner">The owner.</param>
    /// <param name="runAnalyzerState">State of the run analyzer.</param>
    /// <param name="optionsDialogMode">The options dialog mode.</param>
    public OptionsDialog(
      object owner,
      RunAnalyzerState runAnalyzerState,
      OptionsDialogMode optionsDialogMode )
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      //
      // Set properties
      //
      m_RunAnalyzerState = runAnalyzerState;
      m_OptionsDialogMode = optionsDialogMode;

      //
      // Context menus
      //
      BranchMenu.MenuItems.Add( new MenuItem( "Add", new EventHandler( BranchAdd_Clicked ) ) );
      // Delete must stay at index 0 of LeafMenu, because treeView_MouseDown enables or disables
      // MenuItems[0] as the Delete entry.
      LeafMenu.MenuItems.Add( new MenuItem( "Delete", new EventHandler( LeafRemove_Clicked ) ) );
      LeafMenu.MenuItems.Add( new MenuItem( "Rename", new EventHandler( LeafRename_Clicked ) ) );

      //
      // other setup
      //
      m_activeNode = null;
      this.StartPosition = FormStartPosition.CenterParent;

      //////////////
      //  PROFILES
      //////////////

      //
      // set State of Options and set the profile state
      //
      m_iOptionsProfiles = owner as IOptionsProfiles;
      // Without the profiles interface, the Profiles button is hidden and the caption is reset.
      // The return skips setting up the list.
      if ( m_iOptionsProfiles == null )
      {
        buttonProfiles.Visible = false;
        ProfileName = "";
        return;
      }
      buttonProfiles.Visible = true;

      //
      // create column with dummy name of 20 pixels wide
      //
      profilesListView.Columns.Add( "", 20, HorizontalAlignment.Left );

      //
      // fill in the profiles listview
      //
      string profileName = null;
      // Asks the owner for names by index until it returns null. For example, with three profiles,
      // indices 0 to 2 are added and index 3 ends the loop. The list keeps the owner's order.
      for ( int i = 0; ( profileName = m_iOptionsProfiles.GetProfileNameAt( i ) ) != null; i++ )
      {
        ListViewItem item = new ListViewItem();
        item.Text = profileName;
        profilesListView.Items.Add( item );
      }

    }

    /// <summary>Clean up any resources being used.</summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null )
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

    /// <summary>Gets or sets the state of the run analyzer.</summary>
    /// <value>The state of the run analyzer.</value>
    public RunAnalyzerState RunAnalyzerState
    {
      get { return m_RunAnalyzerState; }
      set { m_RunAnalyzerState = value; }
    }

    /// <summary>Gets or sets the options dialog mode.</summary>
    /// <value>The options dialog mode.</value>
    public OptionsDialogMode OptionsDialogMode
    {
      get { return m_OptionsDialogMode; }
      set { m_OptionsDialogMode = value; }
    }

    /// <summary>Gets the tree view.</summary>
    /// <value>The tree view.</value>
    public System.Windows.Forms.TreeView TreeView
    {
      get { return treeView; }
    }

    /// <summary>Gets or sets the name of the profile.</summary>
    /// <value>The name of the profile.</value>
    public string ProfileName
    {
      get {  return m_profileName; }
      // Every assignment also rewrites the window caption.
      set { m_profileName = value; UpdateCaption(); }
    }

    /// <summary>
    /// Read only in the Load handler, which opens the profile panel when it is true. Setting it
    /// after Load does not show the panel.
    /// </summary>
    public bool ProfilesShown
    {
      get {  return m_profilesShown; }
      set { m_profilesShown = value; }
    }

    /// <summary>Adds the start up screen.</summary>
    /// <param name="userControl">The user control.</param>
    public void AddStartupScreen( System.Windows.Forms.UserControl userControl )
    {
      // Only stored here. It takes effect in the Load handler, so it must be set before the dialog
      // is shown.
      m_startupScreen = userControl;
    }

    /// <summary>Adds the leaf node.</summary>
    /// <param name="leafNode">The leaf node.</param>
    /// <param name="pos">The position.</param>
    /// <returns></returns>
    public bool AddLeafNode( OptionsNode leafNode, int[] pos )
    {
      // Every element of pos except the last picks a child collection, starting at the root. When
      // adding, the last element is ignored and the node is appended.
      return AddInsertLeafNode( leafNode, pos, true );
    }

    /// <summary>Adds the leaf node.</summary>
    /// <param name="leafNode">The leaf node.</param>
    /// <returns></returns>
    public bool AddLeafNode( OptionsNode leafNode )
    {
      // A one-element path means no descent, so the node is appended to the root level.
      return AddInsertLeafNode( leafNode, new int[ 1 ] { 0 }, true );
    }

    /// <summary>Inserts the leaf node.</summary>
    /// <param name="leafNode">The leaf node.</param>
    /// <param name="pos">The position.</param>
    /// <returns></returns>
    public bool InsertLeafNode( OptionsNode leafNode, int[] pos )
    {
      // The last element of pos is the insert index within the collection that the earlier
      // elements select.
      return AddInsertLeafNode( leafNode, pos, false );
    }

    /// <summary>Adds the branch node.</summary>
    /// <param name="branchNode">The branch node.</param>
    /// <param name="pos">The position.</param>
    /// <returns></returns>
    public bool AddBranchNode( OptionsNode branchNode, int[] pos )
    {
      return AddInsertBranchNode( branchNode, pos, true );
    }

    /// <summary>Adds the branch node.</summary>
    /// <param name="branchNode">The branch node.</param>
    /// <returns></returns>
    public bool AddBranchNode( OptionsNode branchNode )
    {
      return AddInsertBranchNode( branchNode, new int[ 1 ] { 0 }, true );
    }

    /// <summary>Inserts the branch node.</summary>
    /// <param name="branchNode">The branch node.</param>
    /// <param name="pos">The position.</param>
    /// <returns></returns>
    public bool InsertBranchNode( OptionsNode branchNode, int[] pos )
    {
      return AddInsertBranchNode( branchNode, pos, false );
    }

    /// <summary>Applies this instance.</summary>
    public void Apply()
    {
      // Calls Apply on the top-level nodes only. How children are handled is left to
      // OptionsNode.Apply.
      foreach ( OptionsNode node in treeView.Nodes )
      {
        node.Apply();
      }
    }

    /// <summary>Removes the startup screen.</summary>
    public void StartupScreen_Remove()
    {
      // Puts back what the Load handler disabled, then runs the same Load logic again. With the
      // screen now null, that activates the first node and may open the profiles panel.
      m_startupScreen = null;
      commonButtonsPanel.Enabled = true;
      treeView.Enabled = true;
      treeView.BackColor = m_treeViewBackColor;
      OptionsDialog_Load( null, null );
    }

    /// <summary>Clears this instance.</summary>
    public void Clear()
    {
      // Removes only the tree nodes. m_activeNode and the panel on display stay as they are.
      treeView.Nodes.Clear();
    }

    private bool AddInsertBranchNode( OptionsNode branchNode, int[] pos, bool add )
    {
      // Insert needs an index, so a null or empty path fails. Add accepts one and appends at the
      // root.
      if ( ( pos == null || pos.Length == 0 ) && !add ) return false;

      treeView.BeginUpdate();

      TreeNodeCollection levelNode = treeView.Nodes;
      if ( pos != null && pos.Length > 0 )
      {
        // An index past the end stops the descent at that level. Example: pos {1,4,2}, where root
        // node 1 has 2 children, descends into root[1].Nodes, breaks at 4, and inserts at index 2
        // there.
        for ( int i = 0; i < pos.Length - 1; i++ )
        {
          if ( pos[ i ] >= levelNode.Count ) break;
          levelNode = levelNode[ pos[ i ] ].Nodes;
        }
      }

      bool bSuccess = true;
      if ( add )
      {
        levelNode.Add( branchNode );
      }
      else if ( pos[ pos.Length - 1 ] <= levelNode.Count )
      {
        // An index equal to Count appends at the end. A larger index fails without inserting.
        levelNode.Insert( pos[ pos.Length - 1 ], branchNode );
      }
      else
      {
        bSuccess = false;
      }

      treeView.EndUpdate();

      // The window grows for the UserControl panels found beneath the branch. The branch's own Tag
      // is not checked.
      AdjustNodeSizesToClient( branchNode.Nodes );

      return bSuccess;
    }

    /// <summary>Adds the insert leaf node.</summary>
    /// <param name="leafNode">The leaf node.</param>
    /// <param name="pos">The position.</param>
    /// <param name="add">if set to <c>true</c> [add].</param>
    /// <returns></returns>
    private bool AddInsertLeafNode( OptionsNode leafNode, int[] pos, bool add )
    {
      if ( ( pos == null || pos.Length == 0 ) && !add ) return false;

      treeView.BeginUpdate();

      TreeNodeCollection levelNode = treeView.Nodes;
      if ( pos != null && pos.Length > 0 )
      {
        for ( int i = 0; i < pos.Length - 1; i++ )
        {
          if ( pos[ i ] >= levelNode.Count ) break;
          levelNode = levelNode[ pos[ i ] ].Nodes;
        }
      }

      bool bSuccess = true;
      if ( add )
      {
        levelNode.Add( leafNode );
      }
      else if ( pos[ pos.Length - 1 ] <= levelNode.Count )
      {
        levelNode.Insert( pos[ pos.Length - 1 ], leafNode );
      }
      else
      {
        bSuccess = false;
      }
      
      treeView.EndUpdate();

      // Only a leaf whose Tag is a UserControl affects the window size.
      UserControl userControl = leafNode.Tag as UserControl;
      if ( userControl != null )
      {
        AdjustSizeToClient( userControl.Size );
      }

      return bSuccess;
    }

    /// <summary>
    /// A node whose Tag is a UserControl adds its size, and its children are not visited. Any other
    /// node is searched recursively.
    /// </summary>
    private void AdjustNodeSizesToClient( TreeNodeCollection nodes )
    {
      foreach ( TreeNode node in nodes )
      {
        UserControl userControl = node.Tag as UserControl;
        if ( userControl != null )
        {
          AdjustSizeToClient( userControl.Size );
        }
        else
        {
          AdjustNodeSizesToClient( node.Nodes );
        }
      }
    }

    /// <summary>
    /// Width needed is the tree panel plus the control's width. Height needed is the control plus
    /// the buttons, the separator, and the profiles panel when it is visible. Example: client
    /// 490×295 and a 400×300 control with profiles hidden give 560 and 344, so the window becomes
    /// 560×344. A 300×100 control needs 460×144, so nothing changes.
    /// </summary>
    private void AdjustSizeToClient( Size clientSize )
    {
      int clientHeight = ClientSize.Height;
      int clientWidth = ClientSize.Width;

      int reqHeight = clientSize.Height;
      int reqWidth = panel1.Width + clientSize.Width;
      reqHeight += commonButtonsPanel.Height;
      if ( profilesPanel.Visible )
      {
        reqHeight += profilesPanel.Height; 
      }
      reqHeight += separator.Height;

      if( // the client doesn't fit inside the options dialog, so adjust the options dialog size
        reqHeight > clientHeight || reqWidth > clientWidth )
      {
        // Each dimension keeps the larger value, so the dialog grows but never shrinks.
        if ( clientHeight > reqHeight ) reqHeight = clientHeight;
        if ( clientWidth > reqWidth ) reqWidth = clientWidth;
        ClientSize = new Size( reqWidth, reqHeight );
      }
    }

    /// <summary>
    /// Passes the new active node to the UpdateActive of each top-level node.
    /// </summary>
    private void UpdateActive( OptionsNode activeNode )
    {
      m_activeNode = activeNode;
      foreach ( OptionsNode node in treeView.Nodes )
      {
        node.UpdateActive( activeNode );
      }
    }

    private void ActivateFirstNode()
    {
      // Needs at least one root node, and every node must be an OptionsNode.
      OptionsNode topNode = (OptionsNode)treeView.Nodes[ 0 ]; // root node: main branch
      if ( topNode.Nodes.Count > 0 )
      {
        // Expanding raises AfterExpand, which can already select the first child. The assignment
        // below then names that same child.
        topNode.Expand();
        m_activeNode = (OptionsNode)topNode.Nodes[ 0 ];
      }
      else
      {
        m_activeNode = topNode;
      }
      // Setting SelectedNode raises the select events, and AfterSelect puts the node's panel on
      // display.
      treeView.SelectedNode = m_activeNode;
    }

    private void UpdateCaption()
    {
      // Example: ProfileName "Lab" gives "Options - [Lab]". An empty name leaves just "Options".
      Text = "Options";
      if ( ProfileName.Length != 0 )
      {
        Text += " - [" + ProfileName + "]";
      }
    }

    private void HideProfiles()
    {
      this.SuspendLayout();
      Size size = ClientSize;
      // Removes exactly the height that ShowProfiles adds. buttonProfiles_Click decides by the
      // panel's visibility, so the two calls alternate.
      size.Height -= profilesPanel.Height;
      ClientSize = size;
      profilesPanel.Visible = false;
      buttonProfiles.ImageIndex = 2; // arrow pointing downward for profiles
      this.ResumeLayout();
      m_profilesShown = false;
    }

    private void ShowProfiles()
    {
      this.SuspendLayout();
      Size size = ClientSize;
      size.Height += profilesPanel.Height;
      ClientSize = size;
      profilesPanel.Visible = true;
      buttonProfiles.ImageIndex = 3; // arrow pointing upwards for profiles

      // Selects the item whose text matches ProfileName exactly. Setting Selected raises
      // SelectedIndexChanged, so that profile is loaded through the handler below.
      foreach ( ListViewItem item in profilesListView.Items )
      {
        if ( item.Text == ProfileName )
        {
          item.Selected = true;
          item.EnsureVisible();
          break;
        }
      }

      this.ResumeLayout();
      profilesListView.Focus();
      m_profilesShown = true;
    }

    private void OptionsDialog_Load( object sender, System.EventArgs e )
    {
      // The startup screen fills the options panel, and the tree and buttons stay off until
      // StartupScreen_Remove.
      if ( m_startupScreen != null )
      {
        m_treeViewBackColor = treeView.BackColor;
        treeView.BackColor = BackColor;
        treeView.Enabled = false;
        commonButtonsPanel.Enabled = false;
        optionsPanel.Controls.Clear();
        optionsPanel.Controls.Add( m_startupScreen );
        m_startupScreen.Dock = DockStyle.Fill;
        return;
      }

      ActivateFirstNode();

      if ( ProfilesShown )
      {
        ShowProfiles();
      }

    }

    private void OptionsDialog_Activated( object sender, System.EventArgs e )
    {
      // Moves focus to the tree each time the form is activated.
      treeView.Focus();
    }

    private void treeView_BeforeSelect( object sender, System.Windows.Forms.TreeViewCancelEventArgs e )
    {
      // There is nothing to validate before the first activation.
      if ( m_activeNode == null ) return;
      // Leaving a leaf whose ValidateNode fails cancels the new selection, so the user stays on
      // that leaf. Branch nodes are never validated.
      if ( !m_activeNode.BranchNode && !m_activeNode.ValidateNode() )
      {
        e.Cancel = true; // abort clicked node
        return;
      }
    }

    private void treeView_AfterSelect( object sender, System.Windows.Forms.TreeViewEventArgs e )
    {
      //
      // only handle leaf nodes
      //
      OptionsNode node = (OptionsNode)e.Node;

      // Selecting a branch moves to its first child. If the active leaf is already one of its
      // children, nothing changes.
      if ( node.Nodes.Count > 0 )
      {
        if ( node.Nodes.Contains( m_activeNode ) )
        {
          return;
        }

        node = (OptionsNode)node.Nodes[ 0 ];
      }

      UpdateActive( node );

      //
      // show the new options panel
      //
      UserControl userControl = node.Tag as UserControl;
      // A node without a UserControl Tag leaves the previous panel on display.
      if ( userControl == null )
      {
        return;
      }

      // Skips clearing and re-adding a panel that is already on display.
      if ( optionsPanel.Controls.Contains( userControl ) )
      {
        return;
      }

      // Only one panel sits in optionsPanel at any time.
      optionsPanel.Controls.Clear();
      optionsPanel.Controls.Add( userControl );
      userControl.Dock = DockStyle.Fill;
      userControl.Focus();
    }

    private void treeView_AfterExpand( object sender, System.Windows.Forms.TreeViewEventArgs e )
    {
      //
      // select the first leaf node beneath the branch
      //
      e.Node.ImageIndex = 3; // arrow up
      // Image 3 is the up arrow and image 2 the off image. The same indices serve buttonProfiles.
      e.Node.SelectedImageIndex = 3; // arrow up

      // On expansion, the first child is selected unless the active leaf is already beneath this
      // branch.
      if ( !e.Node.Nodes.Contains( m_activeNode ) )
      {
        treeView.SelectedNode = e.Node.Nodes[ 0 ];
      }
    }

    private void treeView_AfterCollapse( object sender, System.Windows.Forms.TreeViewEventArgs e )
    {
      //
      // set empty images
      //
      e.Node.ImageIndex = 2; // off image
      e.Node.SelectedImageIndex = 2; // off image
    }

    /// <summary>
    /// A left click anywhere on a branch row toggles it. A right click on a node's label picks the
    /// context menu before the tree shows it.
    /// </summary>
    private void treeView_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      OptionsNode node = (OptionsNode)treeView.GetNodeAt( e.X, e.Y );
      if ( node == null ) return;

      //
      // toggle expansion status if left button
      //
      if ( e.Button == MouseButtons.Left && node.BranchNode )
      {
        if ( node.IsExpanded ) node.Collapse();
        else node.Expand();
      }
      else if ( e.Button == MouseButtons.Right )
      {
        //
        // determine whether user clicked over text or image
        //
        if ( node.Bounds.Contains( e.X, e.Y ) )
        {
          //
          // context menu should appear only for eligible nodes
          //
          if ( node.MenuType == ContextMenuType.None )
          {
            // Clearing the menu means no menu appears for this node.
            treeView.ContextMenu = null;
            return;
          }

          //
          // determine proper context menu type
          //
          if ( node.BranchNode )
          {
            // A MenuType of Add gives the Add menu. Any other type on a branch gives
            // Delete/Rename.
            treeView.ContextMenu = ( node.MenuType == ContextMenuType.Add ) ? BranchMenu : LeafMenu;
            IOptionsModifiable modifiable = node.Tag as IOptionsModifiable;
            if ( modifiable != null )
            {
              // Example: MaxLimit 5 with 5 children disables item 0.
              treeView.ContextMenu.MenuItems[ 0 ].Enabled = node.Nodes.Count < modifiable.MaxLimit; // enable/disable 'Add'
            }
          }
          else //leaf nodes
          {
            treeView.ContextMenu = LeafMenu;
            // Delete is disabled when the leaf has no siblings, matching the rule in
            // LeafRemove_Clicked that one node must remain.
            treeView.ContextMenu.MenuItems[ 0 ].Enabled = node.Parent.Nodes.Count > 1; // enable/disable 'Delete'
          }
        }
      }
    }

    /// <summary>
    /// A left release on the label of the node that is already selected starts an edit. A right
    /// release records the node for the menu handlers. The menu set at mouse-down is cleared in
    /// both cases.
    /// </summary>
    private void treeView_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      //
      // determine leaf node that was clicked on  
      //
      OptionsNode node = (OptionsNode)treeView.GetNodeAt( e.X, e.Y );
      if ( node == null ) return;

      //
      // set labels as editable on second click
      //
      if ( e.Button == MouseButtons.Left && node.LabelEdit )
      {
        if ( node.Bounds.Contains( e.X, e.Y ) && node == treeView.SelectedNode && !node.IsEditing )
        {
          node.BeginEdit();
        }
      }

      //
      // store last right clicked node
      //
      if ( e.Button == MouseButtons.Right )
      {
        m_lastRightMouseButtonUpNode = node;
      }

      //
      // remove any context menu
      //
      treeView.ContextMenu = null;
    }

    private void treeView_AfterLabelEdit( object sender, NodeLabelEditEventArgs e )
    {
      OptionsNode node = (OptionsNode)e.Node;

      // If fewer than 100 ms of Environment.TickCount have passed since the node's BeginEditTick,
      // the edit is reopened instead of being handled.
      if ( System.Environment.TickCount - node.BeginEditTick < 100 )
      {
        node.BeginEdit();
        return;
      }

      // A null Label means the text was left unchanged or the edit was cancelled.
      if ( e.Label != null && ( e.CancelEdit == false ) )
      {
        //
        // check validity of node name
        //
        for ( int i = 0; i < node.Parent.Nodes.Count; i++ )
        {
          TreeNode nd = node.Parent.Nodes[ i ];
          // Sibling names must be unique, excluding the selected node itself. The comparison is
          // case-sensitive.
          if ( nd != node.TreeView.SelectedNode && nd.Text == e.Label )
          {
            //
            // inform user
            //
            e.CancelEdit = true;
            Point pos = node.TreeView.PointToScreen( new Point( node.Bounds.Left, node.Bounds.Bottom ) );
            string message = "Name " + e.Label + " already exists";

            // The node briefly shows the rejected name while the popup is up, then gets its old
            // text back.
            string oldText = node.Text;
            node.Text = e.Label;
            PopupMessage.Show( message, pos.X, pos.Y );
            node.Text = oldText;

            // Reopens the edit so the user can correct the name.
            node.BeginEdit();
            return;
          }
        }

        // When the Tag implements IOptionsModifiable it is told about the new label. Otherwise
        // only the tree text changes.
        IOptionsModifiable branch = node.Tag as IOptionsModifiable;
        if( branch != null )
        {
          branch.ChangeNodeLabel( node, e.Label );
        }
      }

      treeView.LabelEdit = false;
    }

    private void BranchAdd_Clicked( object sender, System.EventArgs e )
    {
      // Works on the branch recorded at the last right-button release.
      IOptionsModifiable modifiableControl = m_lastRightMouseButtonUpNode.Tag as IOptionsModifiable;
      if( modifiableControl == null )
      {
        return;
      }

      OptionsNode node = modifiableControl.CreateNew( m_lastRightMouseButtonUpNode, null );
      node.LabelEdit = true;
      node.MenuType = ContextMenuType.DeleteRename;
      // The new node is added only below the branch's MaxLimit. Otherwise the user is told the
      // limit has been reached.
      if ( m_lastRightMouseButtonUpNode.Nodes.Count < modifiableControl.MaxLimit )
      {
        m_lastRightMouseButtonUpNode.Nodes.Add( node );
        node.BeginEdit();
        treeView.SelectedNode = node;
      }
      else MessageBox.Show( treeView, "Limit of items is reached." );
    }

    private void LeafRemove_Clicked( object sender, System.EventArgs e )
    {
      // One child must remain. When the last sibling is removed, the selection first moves to the
      // previous sibling.
      if ( m_lastRightMouseButtonUpNode.Parent.Nodes.Count > 1 ) // at least 1 node must remain
      {
        if ( m_lastRightMouseButtonUpNode.NextNode == null )
        {
          treeView.SelectedNode = m_lastRightMouseButtonUpNode.PrevNode;
        }

        IOptionsModifiable toBeModified = m_lastRightMouseButtonUpNode.Tag as IOptionsModifiable;
        if ( toBeModified != null )
        {
          // Splits FullPath on the tree's PathSeparator and drops empty parts. For example, "A\B"
          // with "\" gives {"A","B"}.
          string[] path = m_lastRightMouseButtonUpNode.FullPath.Split(
            new string[] { m_lastRightMouseButtonUpNode.TreeView.PathSeparator }, 
            StringSplitOptions.RemoveEmptyEntries );
          toBeModified.Delete(path );
        }

        treeView.Nodes.Remove( m_lastRightMouseButtonUpNode );
      }
    }

    private void LeafRename_Clicked( object sender, System.EventArgs e )
    {
      m_lastRightMouseButtonUpNode.BeginEdit();
    }

    private void buttonOk_Click( object sender, System.EventArgs e )
    {
      // An invalid leaf keeps the dialog open.
      if ( !m_activeNode.BranchNode )
      {
        if ( !m_activeNode.ValidateNode() )
        {
          return; // don't close options dialog
        }
      }

      if( m_iOptionsProfiles != null )
      {
        // Saves the current options into the current profile before closing.
        m_iOptionsProfiles.ReplaceProfile( this );
      }

      // buttonOk has no DialogResult of its own, so it is set here.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void buttonProfiles_Click( object sender, System.EventArgs e )
    {
      SuspendLayout();

      if( profilesPanel.Visible )
      {
        HideProfiles();
      }
      else
      {
        ShowProfiles();
      }

      ResumeLayout();
    }

    private void addProfileButton_Click( object sender, System.EventArgs e )
    {
      string newName;
      int added = 0;
      // Picks the lowest free number. Example: with "new profile 1" and "new profile 3" present,
      // the loop tries 1, then settles on "new profile 2". The match is exact and case-sensitive.
      string []names = GetAllProfileNames();
      do
      {
         ++added;
         newName = c_newProfileName + added;
      }
      while( Array.IndexOf(names, newName) != -1 );

      ListViewItem item = new ListViewItem( newName );
      // The item is only in the list until the label edit ends or the selection changes. Either
      // one registers it with the owner.
      profilesListView.Items.Add( item );
      profilesListView.LabelEdit = true;
      m_addingProfile = true;
      item.BeginEdit();
      m_itemLabelEditing = item;
    }

    private string[] GetAllProfileNames()
    {
      string[] profileNames = new string [ profilesListView.Items.Count ];
      for( int i = 0; i < profileNames.Length; i++ )
      {
        profileNames[ i ] = profilesListView.Items[ i ].Text;
      }
      return profileNames;
    }

    private void profilesListView_AfterLabelEdit( object sender, System.Windows.Forms.LabelEditEventArgs e )
    {
      // The item still holds its pre-edit text when this event fires.
      string oldName = profilesListView.Items[ e.Item ].Text;
      string label = e.Label;

      if ( label == null )
      {
        // A new profile kept under its given name is stored as added.
        if ( m_addingProfile && m_iOptionsProfiles != null )
        {
          ProfileName = oldName;
          m_iOptionsProfiles.AddProfile( this );
          m_addingProfile = false;
        }
        profilesListView.LabelEdit = false;
        return;
      }

      //
      // validate profile name (must not be empty)
      //
      if ( label.Length == 0 ) // name can't be empty
      {
        // Rejects an empty name and reopens the edit on the same item.
        e.CancelEdit = true;
        MessageBox.Show( "Profile name can't be empty" );
        m_itemLabelEditing.BeginEdit();
        return;
      }

      // The item being edited is left out of the duplicate check, so it is not compared with
      // itself. The comparison is case-sensitive.
      for ( int i = 0; i < profilesListView.Items.Count; i++ )
      {
        ListViewItem item = profilesListView.Items[ i ];
        if ( item != m_itemLabelEditing && item.Text == label )
        {
          e.CancelEdit = true;
          Point pos = m_itemLabelEditing.ListView.PointToScreen( new Point( m_itemLabelEditing.Bounds.Left, m_itemLabelEditing.Bounds.Bottom ) );
          string message = "Name '" + label + "' already exists";
          PopupMessage.Show( message, pos.X, pos.Y );
          m_itemLabelEditing.BeginEdit();
          return;
        }
      }

      // A new profile has ProfileName set first and is then added. An existing profile is renamed
      // from oldName to label, and ProfileName then follows.
      if ( m_iOptionsProfiles != null )
      {
        if ( m_addingProfile )
        {
          ProfileName = label;
          m_iOptionsProfiles.AddProfile( this );
          m_addingProfile = false;
        }
        else
        {
          m_iOptionsProfiles.RenameProfile( oldName, label );
          ProfileName = label;
        }
      }

      profilesListView.LabelEdit = false;
    }

    private void profilesListView_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      // Clearing the selection dims the previously highlighted item instead of leaving it
      // unmarked.
      if ( profilesListView.SelectedItems.Count == 0 ) // nothing is selected
      {
        if ( m_lastSelectedItem != null ) m_lastSelectedItem.StateImageIndex = 1; // control is not active anymore - show pale selection
        return;
      }

      ListViewItem selectedItem = profilesListView.SelectedItems[ 0 ];

      if ( m_iOptionsProfiles != null )
      {
        // Saves the options into the current profile before switching. A pending new profile is
        // registered under the selected item's text. Then the selected profile is loaded into the
        // dialog, and ActivateFirstNode shows its first page.
        m_iOptionsProfiles.ReplaceProfile( this );
        if ( m_addingProfile ) // what is selected is being added - select that profile
        {
          ProfileName = selectedItem.Text;
          m_iOptionsProfiles.AddProfile( this );
          m_addingProfile = false;
        }

        m_iOptionsProfiles.ProfileToOptions( selectedItem.Text, this );
      }
      ActivateFirstNode();

      m_itemForLabelEdit = null;
      // State image 0 is the full highlight and 1 the pale one.
      selectedItem.StateImageIndex = 0; // control is active - show high light

      m_lastSelectedItem = selectedItem;

      profilesListView.Invalidate();
    }

    private void profilesListView_SizeChanged( object sender, System.EventArgs e )
    {
      // Keeps the single headerless column as wide as the list.
      profilesListView.Columns[ 0 ].Width = profilesListView.ClientSize.Width;
    }

    private void profileListView_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      m_itemForLabelEdit = null;
      if ( e.Button == MouseButtons.Left )
      {
        m_itemForLabelEdit = profilesListView.GetItemAt( e.X, e.Y );
      }
    }

    private void profileListView_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      ListViewItem item = profilesListView.GetItemAt( e.X, e.Y );
      if ( item == null ) return;

      // Editing starts only on an item that is already selected, and only when the mouse-down was
      // on the same item.
      if ( e.Button == MouseButtons.Left && item.Selected ) { 
        if ( item.Bounds.Contains( e.X, e.Y ) && item == m_itemForLabelEdit )
        {
          profilesListView.LabelEdit = true;
          item.BeginEdit();
          m_itemLabelEditing = item;
        }
      }
    }

    private void renameProfileButton_Click( object sender, System.EventArgs e )
    {
      if ( profilesListView.SelectedItems.Count == 0 ) return;
      profilesListView.LabelEdit = true;
      ListViewItem item = profilesListView.SelectedItems[ 0 ];
      // Clearing the flag makes the commit in profilesListView_AfterLabelEdit call RenameProfile
      // and not AddProfile.
      m_addingProfile = false;
      item.BeginEdit();
      m_itemLabelEditing = item;
    }

    private void deleteProfileButton_Click( object sender, System.EventArgs e )
    {
      // At least one profile must remain.
      if ( profilesListView.Items.Count <= 1 ) return; // can't delete last item
      if ( profilesListView.SelectedItems.Count == 0 ) return; // nothing to delete?

      if( m_iOptionsProfiles != null )
      {
        // Removes the current ProfileName from the owner.
        m_iOptionsProfiles.RemoveProfile( ProfileName ); // remove selected profile
      }

      int selectedIndex = profilesListView.SelectedIndices[ 0 ];
      // Example: with 3 items, removing index 2 selects index 1. Removing index 0 selects the item
      // that moves up to index 0.
      if ( selectedIndex == profilesListView.Items.Count - 1 ) selectedIndex--;
      profilesListView.BeginUpdate();
      ListViewItem item = profilesListView.SelectedItems[ 0 ];
      profilesListView.Items.Remove( item );
      profilesListView.Items[ selectedIndex ].Selected = true;
      profilesListView.EndUpdate();

      item = profilesListView.SelectedItems[ 0 ];
      // ProfileName follows the new selection, whose selection event has already loaded that
      // profile.
      ProfileName = item.Text;
    }

    private void profilesListView_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
    {
      // After a key press, the last selected item becomes the one that a following click can open
      // for editing.
      m_itemForLabelEdit = m_lastSelectedItem;
    }

  } // class
} // namespace
