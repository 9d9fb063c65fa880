/*
 * Shows report templates as an editable tree in which each node's Tag carries an EditorParams
 * array, and saves or restores that tree as XML. SaveToFile wraps the tree in TemplateSettings and
 * maps element names from the param types found in the tree. LoadFromFile maps names from a
 * TasksArray's editor types instead, then rebuilds nodes by path and reattaches editors. Using or
 * filling a template is passed to the host through two events that receive the selected node.
 * Paths use the tree's separator internally and '/' in the two read-only text boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using AccessEngine.OleDb;
using System.Xml.Serialization;
using EEGReportControl.Tasks;
using EegControls;
using EegControls.enumType;
using EEGReportControl.Services;

namespace EEGReportControl.Controls
{
	/// <summary>
	/// Control that shows the tree of report templates and lets the user manage and apply them.
	/// </summary>
	public class TemplatesControl : System.Windows.Forms.UserControl
	{
        #region Constant definitions
        private const string c_DefaultFileName = "EEGReporterTemplates.xml";
        /// <summary>
        /// Display separator for the text boxes; the path properties swap it with
        /// treeView.PathSeparator, so with a backslash separator "Default\EEG" is shown as
        /// "Default/EEG".
        /// </summary>
        private const string c_PathSeparator = "/";
        #endregion // Constant definitions
        private System.Windows.Forms.Label labelTemplates;
        private System.Windows.Forms.Panel toolbarPanel;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemAdd;
        private System.Windows.Forms.MenuItem menuItemDelete;
        private System.Windows.Forms.MenuItem menuItemRename;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.MenuItem menuItemFill;
        private System.Windows.Forms.MenuItem menuItemUse;
        private System.Windows.Forms.MenuItem menuItemAdd_After;
        private System.Windows.Forms.MenuItem menuItemAdd_Child;
        private System.Windows.Forms.MenuItem menuItemUse_Current;
        private System.Windows.Forms.MenuItem menuItemUse_New;
        private EegControls.CustomButton addChildButton;
        private EegControls.CustomButton addAfterButton;
        private System.Windows.Forms.MenuItem menuItemSeparator;
        private System.Windows.Forms.TextBox textBoxDefault;
        private System.Windows.Forms.TextBox textBoxLastUsed;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Remembers the last SetupContextMenu setting so the Fill item can be restored when the
        /// selection moves off a node labelled Default.
        /// </summary>
        private bool m_FillEnabled;

        #region Events and event support

        /// <summary>
        /// Occurs when a template is selected for use.
        /// </summary>
        [
            Category("TemplatesControl Actions"),
            Description("Fired when the template is selected.")
        ]
        public event TemplateEventHandler TemplateSelected;

        /// <summary>
        /// Occurs when a template is about to be filled from the current report.
        /// </summary>
        [
            Category("TemplatesControl Actions"),
            Description("Fired when the template is about to fill.")
        ]
        public event TemplateEventHandler FillTemplateSelected;
        #endregion // Events and event support

        public static string DefaultFileName
        {
            get {return c_DefaultFileName;}
        }

        public TreeView TreeView
        {
            get {return treeView;}
            set {treeView = value;}
        }

        public TreeNode DefaultNode
        {
            // Goes through CreateNodeByFullPath, so reading this property adds any missing nodes
            // along the stored path; an empty stored path yields null.
            get { return CreateNodeByFullPath(treeView.Nodes, m_DefaultNodePath, treeView.PathSeparator); }
        }

        public string DefaultNodePathText
        {
            // The value must not be null, since Replace is called on it directly.
            set { textBoxDefault.Text = value.Replace(treeView.PathSeparator, c_PathSeparator); }
            get { return textBoxDefault.Text.Replace(c_PathSeparator, treeView.PathSeparator); }
        }

        public string LastUsedNodePathText
        {
            // Same separator swap as DefaultNodePathText, applied to the last-used box.
            set { textBoxLastUsed.Text = value.Replace(treeView.PathSeparator, c_PathSeparator); }
            get { return textBoxLastUsed.Text.Replace(c_PathSeparator, treeView.PathSeparator); }
        }

        /// <summary>
        /// Default path in tree-separator form; LoadFromFile sets it, and both the Load handler and
        /// the DefaultNode property read it.
        /// </summary>
        private string m_DefaultNodePath = "";

		public TemplatesControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Refresh rename and delete context menu items for the selected tree node
            SetupRenameAndDeleteContextMenu();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.labelTemplates = new System.Windows.Forms.Label();
            this.toolbarPanel = new System.Windows.Forms.Panel();
            this.addChildButton = new EegControls.CustomButton();
            this.addAfterButton = new EegControls.CustomButton();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.menuItemAdd_After = new System.Windows.Forms.MenuItem();
            this.menuItemAdd_Child = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItemRename = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemFill = new System.Windows.Forms.MenuItem();
            this.menuItemUse = new System.Windows.Forms.MenuItem();
            this.menuItemUse_Current = new System.Windows.Forms.MenuItem();
            this.menuItemUse_New = new System.Windows.Forms.MenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.treeView = new System.Windows.Forms.TreeView();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxLastUsed = new System.Windows.Forms.TextBox();
            this.textBoxDefault = new System.Windows.Forms.TextBox();
            this.toolbarPanel.SuspendLayout();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTemplates
            // 
            this.labelTemplates.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(132)))), ((int)(((byte)(186)))));
            this.labelTemplates.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTemplates.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTemplates.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTemplates.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelTemplates.Location = new System.Drawing.Point(0, 0);
            this.labelTemplates.Name = "labelTemplates";
            this.labelTemplates.Size = new System.Drawing.Size(232, 20);
            this.labelTemplates.TabIndex = 0;
            this.labelTemplates.Text = "Templates";
            this.labelTemplates.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.Controls.Add(this.addChildButton);
            this.toolbarPanel.Controls.Add(this.addAfterButton);
            this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolbarPanel.Location = new System.Drawing.Point(0, 504);
            this.toolbarPanel.Name = "toolbarPanel";
            this.toolbarPanel.Size = new System.Drawing.Size(232, 40);
            this.toolbarPanel.TabIndex = 1;
            // 
            // addChildButton
            // 
            this.addChildButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.addChildButton.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.addChildButton.BtnStyle = EegControls.enumType.BtnStyle.Standard;
            this.addChildButton.InnerColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.addChildButton.InnerColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(234)))));
            this.addChildButton.Location = new System.Drawing.Point(88, 8);
            this.addChildButton.Name = "addChildButton";
            this.addChildButton.Size = new System.Drawing.Size(72, 24);
            this.addChildButton.TabIndex = 1;
            this.addChildButton.Text = "Add child";
            this.toolTip.SetToolTip(this.addChildButton, "Delete selected template");
            this.addChildButton.Click += new System.EventHandler(this.addChildButton_Click);
            // 
            // addAfterButton
            // 
            this.addAfterButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.addAfterButton.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.addAfterButton.BtnStyle = EegControls.enumType.BtnStyle.Standard;
            this.addAfterButton.InnerColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.addAfterButton.InnerColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(234)))));
            this.addAfterButton.Location = new System.Drawing.Point(8, 8);
            this.addAfterButton.Name = "addAfterButton";
            this.addAfterButton.Size = new System.Drawing.Size(72, 24);
            this.addAfterButton.TabIndex = 0;
            this.addAfterButton.Text = "Add after";
            this.toolTip.SetToolTip(this.addAfterButton, "Add new template after selected one");
            this.addAfterButton.Click += new System.EventHandler(this.addAfterButton_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAdd,
            this.menuItemDelete,
            this.menuItemRename,
            this.menuItemSeparator,
            this.menuItemFill,
            this.menuItemUse});
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Index = 0;
            this.menuItemAdd.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAdd_After,
            this.menuItemAdd_Child});
            this.menuItemAdd.Text = "&Add";
            // 
            // menuItemAdd_After
            // 
            this.menuItemAdd_After.Index = 0;
            this.menuItemAdd_After.Text = "&After";
            this.menuItemAdd_After.Click += new System.EventHandler(this.menuItemAdd_After_Click);
            // 
            // menuItemAdd_Child
            // 
            this.menuItemAdd_Child.Index = 1;
            this.menuItemAdd_Child.Text = "&Child";
            this.menuItemAdd_Child.Click += new System.EventHandler(this.menuItemAdd_Child_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 1;
            this.menuItemDelete.Text = "&Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemRename
            // 
            this.menuItemRename.Index = 2;
            this.menuItemRename.Text = "&Rename";
            this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.Index = 3;
            this.menuItemSeparator.Text = "-";
            // 
            // menuItemFill
            // 
            this.menuItemFill.Index = 4;
            this.menuItemFill.Text = "&Fill from report";
            this.menuItemFill.Click += new System.EventHandler(this.menuItemFill_Click);
            // 
            // menuItemUse
            // 
            this.menuItemUse.Index = 5;
            this.menuItemUse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemUse_Current,
            this.menuItemUse_New});
            this.menuItemUse.Text = "&Use";
            // 
            // menuItemUse_Current
            // 
            this.menuItemUse_Current.Index = 0;
            this.menuItemUse_Current.Text = "For &current report";
            this.menuItemUse_Current.Click += new System.EventHandler(this.menuItemUse_Current_Click);
            // 
            // menuItemUse_New
            // 
            this.menuItemUse_New.Index = 1;
            this.menuItemUse_New.Text = "As default for &new report";
            this.menuItemUse_New.Click += new System.EventHandler(this.menuItemUse_New_Click);
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.ContextMenu = this.contextMenu;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = -1;
            this.treeView.LabelEdit = true;
            this.treeView.Location = new System.Drawing.Point(3, 96);
            this.treeView.Name = "treeView";
            this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("Default")});
            this.treeView.SelectedImageIndex = -1;
            this.treeView.Size = new System.Drawing.Size(226, 384);
            this.treeView.TabIndex = 3;
            this.toolTip.SetToolTip(this.treeView, "Right mouse click for more options");
            this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.label2);
            this.groupBox.Controls.Add(this.label1);
            this.groupBox.Controls.Add(this.textBoxLastUsed);
            this.groupBox.Controls.Add(this.textBoxDefault);
            this.groupBox.Controls.Add(this.treeView);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(0, 20);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(232, 484);
            this.groupBox.TabIndex = 2;
            this.groupBox.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Last used:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "Default:";
            // 
            // textBoxLastUsed
            // 
            this.textBoxLastUsed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLastUsed.Location = new System.Drawing.Point(4, 64);
            this.textBoxLastUsed.Name = "textBoxLastUsed";
            this.textBoxLastUsed.Size = new System.Drawing.Size(224, 20);
            this.textBoxLastUsed.TabIndex = 5;
            this.textBoxLastUsed.Text = "";
            this.textBoxLastUsed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxDefault
            // 
            this.textBoxDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDefault.Location = new System.Drawing.Point(4, 24);
            this.textBoxDefault.Name = "textBoxDefault";
            this.textBoxDefault.Size = new System.Drawing.Size(224, 20);
            this.textBoxDefault.TabIndex = 4;
            this.textBoxDefault.Text = "";
            this.textBoxDefault.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // TemplatesControl
            // 
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.toolbarPanel);
            this.Controls.Add(this.labelTemplates);
            this.Name = "TemplatesControl";
            this.Size = new System.Drawing.Size(232, 544);
            this.Load += new System.EventHandler(this.TemplatesControl_Load);
            this.toolbarPanel.ResumeLayout(false);
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Turns on or off every action that needs a current report; Delete, Rename and "As default
        /// for new report" are left as they are.
        /// </summary>
        public void SetupContextMenu(bool enable)
        {
            menuItemAdd.Enabled = enable;
            menuItemAdd_After.Enabled = enable;
            addAfterButton.Enabled = enable;
            menuItemAdd_Child.Enabled = enable;
            addChildButton.Enabled = enable;
            menuItemFill.Enabled = enable;
            // Kept so that SetupRenameAndDeleteContextMenu can re-enable Fill later without
            // knowing the host's state.
            m_FillEnabled = enable;
            menuItemUse_Current.Enabled = enable;
        }

        /// <summary>
        /// Writes the whole tree with the default path taken from the text box, not from
        /// m_DefaultNodePath, so "Use as default for new report" takes effect here.
        /// </summary>
        public void SaveToFile(string filename)
        {
            // Find first not empty node
            TreeNode node = FindFirstNonEmptyNode(treeView.Nodes, true);

            // If there're no nodes with parameters - we don't need to save templates file
            if (node == null)
            {
                // No node in the tree carries params, so nothing is written and any existing file
                // stays as it was.
                return;
            } 

            TextWriter writer = null;
            try
            {
                // Render serialization and attribute overrides
                XmlAttributes attrs = new XmlAttributes();
                // The first non-empty node's types are mapped first, which fixes their order in
                // the element list.
                EditorParams[] pams = (EditorParams[])node.Tag;
                foreach (EditorParams par in pams)
                {
                    int i;
                    // Element name is the type name after its last dot: "A.B.CParams" gives
                    // LastIndexOf 3, Substring ".CParams", then Trim gives "CParams".
                    string parname = par.GetType().ToString();
                    i = parname.LastIndexOf('.');
                    if (i != -1)
                    {
                        parname = parname.Substring(i).Trim('.');
                    }
                    System.Xml.Serialization.XmlElementAttribute xeAtt =
                                new XmlElementAttribute(parname, par.GetType());
                    if (attrs.XmlElements.IndexOf(xeAtt) == -1)
                    {
                        attrs.XmlElements.Add(xeAtt);
                    }
                }

                // Params types held by any other node are registered as well.
                AddParamsElements(treeView.Nodes, attrs);

                XmlAttributeOverrides xOver = new XmlAttributeOverrides();
                // The override makes the serializer write each Params entry as an element named
                // after its concrete type, which is how the derived param types are written and
                // later read back.
                xOver.Add(typeof(Template), "Params", attrs);

                XmlSerializer ser = new XmlSerializer(typeof(TemplateSettings), xOver);
                // Builds the flattened snapshot only after the serializer is ready, converting the
                // displayed default path back to the tree separator.
                TemplateSettings setts = new
                    TemplateSettings(treeView, textBoxDefault.Text.Replace(c_PathSeparator, treeView.PathSeparator));

                // StreamWriter creates the file or overwrites an existing one.
                writer = new StreamWriter(filename);
                ser.Serialize(writer, setts);
            }
            catch (System.InvalidOperationException invOpEx)
            {
                // Errors are only shown to the user and not rethrown, so the caller cannot tell
                // whether the save succeeded.
                string errorMessage = "Failed XmlSerializer.Serialize()\n\nMessage: "
                    + invOpEx.Message + "\nSource: " + invOpEx.Source + "\nStack trace:\n" + invOpEx.StackTrace;
                MessageBox.Show(errorMessage, "EEG Reporter");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "EEG Reporter");
            }
            finally
            {
                // Runs on success and on failure, so the file handle is released even after a
                // serialization error.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Element mappings come from the task editors' declared param types, so the file must
        /// contain only param types that some editor in tasksArray declares.
        /// </summary>
        public void LoadFromFile(string filename, TasksArray tasksArray)
        {
            TextReader reader = null;
            TemplateSettings setts = null;
            try
            {
                // The file is opened before tasksArray is checked; an early return still closes it
                // in finally, and it leaves the tree and m_DefaultNodePath untouched.
                reader = new StreamReader(filename);

                // Render serialization and attribute overrides
                XmlAttributes attrs = new XmlAttributes();
                if (tasksArray == null || tasksArray.Nodes.Count == 0)
                {
                    return;
                }
                foreach (TaskEditorImpl taskEditor in tasksArray)
                {
                    int i;
                    // Same short-name rule as in SaveToFile, so names written there match the
                    // names read here.
                    string parname = taskEditor.EditorParamsType.ToString();
                    i = parname.LastIndexOf('.');
                    if (i != -1)
                    {
                        parname = parname.Substring(i).Trim('.');
                    }
                    System.Xml.Serialization.XmlElementAttribute xeAtt =
                        new XmlElementAttribute(parname, taskEditor.EditorParamsType);
                    if (attrs.XmlElements.IndexOf(xeAtt) == -1)
                    {
                        attrs.XmlElements.Add(xeAtt);
                    }
                }

                XmlAttributeOverrides xOver = new XmlAttributeOverrides();
                xOver.Add(typeof(Template), "Params", attrs);

                XmlSerializer ser = new XmlSerializer(typeof(TemplateSettings), xOver);
                // On success setts holds the flattened tree; on any caught failure it stays null
                // and the tree is reset to a lone Default node below.
                setts = (TemplateSettings)ser.Deserialize(reader);
            }
            catch (System.InvalidOperationException invOpEx)
            {
                // With the file open, a zero-length file is left silent here because deserializing
                // empty input fails; that file is then deleted in finally.
                if (reader == null)
                {
                    MessageBox.Show(invOpEx.Message, "EEG Reporter");
                }
                else if (new FileInfo(filename).Length > 0)
                {
                    string errorMessage = "Failed XmlSerializer.Deserialize()\n\nMessage: " 
                        + invOpEx.Message + "\nSource: " + invOpEx.Source + "\nStack trace:\n" + invOpEx.StackTrace;
                    MessageBox.Show(errorMessage, "EEG Reporter");
                }
            }
            catch (FileNotFoundException)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "EEG Reporter");
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // Runs after the reader is closed, so an empty file can be removed and the next
                // load takes the file-not-found path, which is silently ignored.
                if (File.Exists(filename) && new FileInfo(filename).Length == 0)
                {
                    File.Delete(filename);
                }
            }

            // Reached on success, on a missing file and on any caught error, so the previous tree
            // is always discarded at this point.
            treeView.Nodes.Clear();
            if (setts != null)
            {
                TreeNode tNode = null;
                // Templates arrive parent-first, and CreateNodeByFullPath adds any missing
                // ancestors as well, so every stored path ends up in the tree.
                foreach (Template template in setts.Templates)
                {
                    string nodePath = template.NodePath;
                    tNode = CreateNodeByFullPath(treeView.Nodes, nodePath, treeView.PathSeparator);
                    if (template.Params != null)
                    {
                        System.Type prevType = null;
                        // Counts each param's position within a run of consecutive params of the
                        // same type: types A, A, B, A give 1, 2, 1, 1, because a type change
                        // resets start to i.
                        int start = -1;
                        for (int i = 0; i < template.Params.Length; i++)
                        {
                            EEGReportControl.Services.EditorParams par = template.Params[i];
                            int item_amount = 1;
                            if (prevType != par.GetType())
                            {
                                prevType = par.GetType();
                                start = i;
                                item_amount = 1;
                            }
                            else
                            {
                                item_amount = i - start + 1;
                            }

                            // The task type name is the params type name cut before its last
                            // "Params": "Ns.FooParams" gives "Ns.Foo". The name must contain
                            // "Params", or Substring throws outside the try block.
                            string parType = prevType.ToString();
                            int j = parType.LastIndexOf("Params");
                            parType = parType.Substring(0, j);
                            // Type.GetType with an unqualified name only searches the executing
                            // assembly and mscorlib, and returns null when nothing matches.
                            System.Type task_type = System.Type.GetType(parType);
                            // The editor matching the task type, leaf kind and run position is
                            // looked up in tasksArray and attached to the param.
                            par.Editor = tasksArray.EditorByType(task_type, NodeType.Leaf, item_amount, false);
                        }
                        // tNode is null only for an empty NodePath, and then the template's params
                        // are dropped.
                        if (tNode != null)
                        {
                            tNode.Tag = template.Params;
                        }
                    }
                }
            }
            else
            {
                // Create default node and paste new templates under this node
                treeView.Nodes.Add(new TreeNode("Default"));
            }
            treeView.ExpandAll();
            // Falls back to "Default" whenever nothing usable was read, matching the node created
            // above.
            if (setts != null && setts.DefaultNode != null)
            {
                m_DefaultNodePath = setts.DefaultNode.NodePath;
            }
            else
            {
                m_DefaultNodePath = "Default";
            }
        }

        /// <summary>
        /// Shows the selected tree node as the default template
        /// </summary>
        private void ShowSelectedAsDefault()
        {
            // Find selected tree node and use it as default node
            TreeNode node = treeView.SelectedNode;

            if (node != null)
            {
                // Only the text box changes; m_DefaultNodePath keeps the loaded value until the
                // next LoadFromFile.
                DefaultNodePathText = node.FullPath;
            }
            else
            {
                DefaultNodePathText = "";
            }
        }

        /// <summary>
        /// Shows the selected tree node as the last used template
        /// </summary>
        private void ShowSelectedAsLastUsed()
        {
            // Find selected tree node and use it as last used node
            TreeNode node = treeView.SelectedNode;

            if (node != null)
            {
                LastUsedNodePathText = node.FullPath;
            }
            else
            {
                LastUsedNodePathText = "";
            }
        }

        /// <summary>
        /// Enables or disables context menu items according to the selected tree node
        /// </summary>
        private void SetupRenameAndDeleteContextMenu()
        {
            // With no selection the items keep their current states.
            TreeNode node = treeView.SelectedNode;
            // If there's no selected node - stay,
            // otherwise
            if (node == null)
            {
                return;
            }
            // If it's a 'Default' - deactivate 'Delete' and 'Rename' menu items
            if (node.Text == "Default")
            {
                // This branch matches on Text, so a nested node labelled Default also loses these
                // items, while DeleteNode and RenameNode protect only the root path "Default".
                menuItemDelete.Enabled = false;
                menuItemRename.Enabled = false;
                menuItemFill.Enabled = false;
            }
            else
            // Otherwise - activate 'Delete' and 'Rename' menu items
            {
                menuItemDelete.Enabled = true;
                menuItemRename.Enabled = true;
                // Fill follows the host's last SetupContextMenu call instead of being forced on.
                menuItemFill.Enabled = m_FillEnabled;
            }
        }

        /// <summary>
        /// Adds new child node (or first element) for currently selected node
        /// </summary>
        private void AddChildNode()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            TreeNode newNode = new TreeNode("New node");
            // Index 0 places the new node as the first child.
            node.Nodes.Insert(0, newNode);
            treeView.SelectedNode = newNode;
            // BeginEdit only starts label editing, so the fill request below is sent before the
            // user has finished typing the name.
            RenameNode();
            // Selection is set again so that FillTemplate acts on the new node.
            treeView.SelectedNode = newNode;
            FillTemplate();
        }

        /// <summary>
        /// Adds new node after currently selected node
        /// </summary>
        private void AddAfterNode()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            TreeNode newNode = new TreeNode("New node");
            // The new node goes right after the selected one among its siblings: a node at index 2
            // gives an insert at 3, using treeView.Nodes at root level.
            if (node.Parent != null)
            {
                int i = node.Parent.Nodes.IndexOf(node);
                node.Parent.Nodes.Insert(i + 1, newNode);
            }
            else
            {
                int i = treeView.Nodes.IndexOf(node);
                treeView.Nodes.Insert(i + 1, newNode);
            }

            treeView.SelectedNode = newNode;
            RenameNode();
            treeView.SelectedNode = newNode;
            FillTemplate();
        }

        /// <summary>
        /// Deletes currently selected node from the tree view
        /// </summary>
        private void DeleteNode()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            // Only the root node whose path is exactly "Default" is protected.
            if (node.FullPath != "Default")
            {
                // Removal takes the node's whole subtree with it, from whichever level holds it.
                node.Remove();
            }
        }

        /// <summary>
        /// Renames currently selected node on the tree view
        /// </summary>
        private void RenameNode()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            // BeginEdit needs LabelEdit, which InitializeComponent turns on; otherwise it throws.
            if (node.FullPath != "Default")
            {
                node.BeginEdit();
            }
        }

        /// <summary>
        /// Select selected template for current report
        /// </summary>
        private void SelectTemplate()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            // With no subscriber, double-click and "For current report" do nothing.
            if (TemplateSelected != null)
            {
                TemplateSelected(node);
            }
        }

        /// <summary>
        /// Fills selected template from current report
        /// </summary>
        private void FillTemplate()
        {
            TreeNode node = treeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            // The host gets the node itself and is expected to set its Tag; this control never
            // writes params on its own.
            if (FillTemplateSelected != null)
            {
                FillTemplateSelected(node);
            }
        }

        /// <summary>
        ///  Find node which has tag with settings. Search goes into child nodes if recursive is set
        /// </summary>
        /// <param name="nodes">A collection of nodes to search for node with settings</param>
        /// <param name="recursive">Whether child nodes are searched too</param>
        /// <returns>First node from the collection which has tag assigned to it or null if no node is found</returns>
        private TreeNode FindFirstNonEmptyNode(TreeNodeCollection nodes, bool recursive)
        {
            // Depth-first in display order: for roots R1 (no tag, child C with tag) and R2 (tag),
            // C is returned before R2.
            foreach (TreeNode node in nodes)
            {
                if (node.Tag != null)
                {
                    return node;
                }
                else if (recursive)
                {
                    if (node.Nodes.Count > 0)
                    {
                        TreeNode tn = FindFirstNonEmptyNode(node.Nodes, recursive);
                        if (tn != null)
                        {
                            return tn;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an element mapping for the params type of every param held by the given nodes
        /// and their children
        /// </summary>
        private void AddParamsElements(TreeNodeCollection nodes, XmlAttributes attrs)
        {
            // Walks every node at every depth and adds an element mapping for each param type that
            // is not yet listed.
            foreach (TreeNode tn in nodes)
            {
                EditorParams[] pams = (EditorParams[])tn.Tag;
                if (pams != null)
                {
                    foreach (EditorParams par in pams)
                    {
                        string parname = par.GetType().ToString();
                        int i = parname.LastIndexOf('.');
                        if (i != -1)
                        {
                            parname = parname.Substring(i).Trim('.');
                        }
                        XmlElementAttribute xeAtt = new XmlElementAttribute(parname, par.GetType());
                        if (attrs.XmlElements.IndexOf(xeAtt) == -1)
                        {
                            attrs.XmlElements.Add(xeAtt);
                        }
                    }
                }
                AddParamsElements(tn.Nodes, attrs);
            }
        }

        /// <summary>
        /// Finds or creates the node at the given path within the given collection of nodes
        /// </summary>
        /// <param name="treeNodes">Collection of nodes within which begins search path</param>
        /// <param name="fullPath">Relative path (i.e. "One/Two/Three") with node on top of the path</param>
        /// <param name="pathSep">Separator of the path parts</param>
        /// <returns>Node on top of the specified path</returns>
        private TreeNode CreateNodeByFullPath(TreeNodeCollection treeNodes, string fullPath, string pathSep)
        {
            // fullPath must not be null, because only the empty string is checked before IndexOf.
            if (fullPath == "")
            {
                return null;
            }
            if (treeNodes == null)
            {
                return null;
            }

            // Splits off the first segment: "A\B\C" with separator "\" gives tnName "A" and
            // remPath "B\C".
            int i = fullPath.IndexOf(pathSep);
            string tnName = "";
            string remPath = fullPath;
            if (i != -1)
            {
                tnName = remPath.Substring(0, i);
                remPath = remPath.Substring(i + pathSep.Length);
            }
            else
            {
                tnName = remPath;
                remPath = "";
            }

            // Takes the first sibling whose text matches, so among duplicate names only the first
            // is ever followed.
            foreach (TreeNode tn in treeNodes)
            {
                if (tn.Text == tnName)
                {
                    if (remPath == "")
                    {
                        return tn;
                    }
                    else
                    {
                        return CreateNodeByFullPath(tn.Nodes, remPath, pathSep);
                    }
                }
            }
            // A missing segment is appended as the last sibling, and the rest of the path is built
            // beneath it.
            TreeNode newTN = new TreeNode(tnName);
            treeNodes.Add(newTN);
            if (remPath == "")
            {
                return newTN;
            }
            else
            {
                return CreateNodeByFullPath(newTN.Nodes, remPath, pathSep);
            }
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Add nested node. Creates a new node as the first child
        /// of selected node and starts editing its name
        /// </summary>
        private void menuItemAdd_Child_Click(object sender, System.EventArgs e)
        {
            AddChildNode();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Add next node. Creates a new node after selected one
        /// and starts editing its name
        /// </summary>
        private void menuItemAdd_After_Click(object sender, System.EventArgs e)
        {
            AddAfterNode();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Delete node. Deletes selected node
        /// </summary>
        private void menuItemDelete_Click(object sender, System.EventArgs e)
        {
            DeleteNode();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Rename node. Renames selected node in edit mode
        /// </summary>
        private void menuItemRename_Click(object sender, System.EventArgs e)
        {
            RenameNode();
        }

        /// <summary>
        /// Tool bar button event handler. Clicked: Add selected node after
        /// </summary>
        private void addAfterButton_Click(object sender, System.EventArgs e)
        {
            AddAfterNode();
        }

        /// <summary>
        /// Tool bar button event handler. Clicked: Add selected node child
        /// </summary>
        private void addChildButton_Click(object sender, System.EventArgs e)
        {
            AddChildNode();
        }

        /// <summary>
        /// Event handler for mouse double click in the tree view
        /// </summary>
        private void treeView_DoubleClick(object sender, System.EventArgs e)
        {
            SelectTemplate();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Fill. Fills selected template
        /// with settings from current report
        /// </summary>
        private void menuItemFill_Click(object sender, System.EventArgs e)
        {
            FillTemplate();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Use current report. Formats current report using selected
        /// template
        /// </summary>
        private void menuItemUse_Current_Click(object sender, System.EventArgs e)
        {
            SelectTemplate();
        }

        /// <summary>
        /// Context menu event handler. Menu item chosen: Use as default for new report. Shows selected
        /// template as the default one
        /// </summary>
        private void menuItemUse_New_Click(object sender, System.EventArgs e)
        {
            ShowSelectedAsDefault();
        }

        /// <summary>
        /// Event handler for tree view item selected action 
        /// </summary>
        private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            SetupRenameAndDeleteContextMenu();
        }

        /// <summary>
        /// Event handler for templates control load event 
        /// </summary>
        private void TemplatesControl_Load(object sender, System.EventArgs e)
        {
            // Select default node in the tree view
            TreeNode selectedNode = CreateNodeByFullPath(treeView.Nodes, m_DefaultNodePath, treeView.PathSeparator);
            // The lookup above creates the default node if it is missing; with an empty default
            // path nothing is selected and the Default box is cleared.
            treeView.SelectedNode = selectedNode;
            ShowSelectedAsDefault();

            // Gives the tree keyboard focus, so the selected default node is shown as active.
            treeView.Focus();
        }

        /// <summary>
        /// Text box keypress event handler to disallow modifying of the text in it's textBox
        /// </summary>
        private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Swallows every typed character, which keeps both path boxes display-only.
            e.Handled = true;
        }
	}
}
