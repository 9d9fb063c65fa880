/*
 * Wraps a TaskParamsComboBox and a small edit button in one user control. Clicking the button
 * opens the combo's item-editing dialog. The combo's ValueChanged is raised again as
 * ComboBoxValueChanged. TaskParam and RefreshTaskParam pass straight through to the inner combo.
 * InitializeComponent creates that combo, so it must run before the constructor touches
 * TPComboBox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class ControlTaskParamCombo : System.Windows.Forms.UserControl, ITaskParamsComboBox
	{
		private TaskParamsComboBox taskParamsComboBox;
		private System.Windows.Forms.Button ButtonEdit;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		[Category("ControlTaskParamCombo events"), Description("Fired when ComboBox value changed.")]
		public event EventHandler ComboBoxValueChanged;

		public TaskParamsComboBox TPComboBox
		{
			get { return taskParamsComboBox; } 
		}


		public TaskParam TaskParam
		{
			get { return taskParamsComboBox.TaskParam; } 
		}
		
		public ControlTaskParamCombo()
		{
			InitializeComponent();

			TPComboBox.CustomizeItemsText = "";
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlTaskParamCombo));
			this.taskParamsComboBox = new EEGReportControl.Tasks.TaskParamsComboBox();
			this.ButtonEdit = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// taskParamsComboBox
			// 
			this.taskParamsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.taskParamsComboBox.ComboGroup = "";
			this.taskParamsComboBox.ComboName = "";
			this.taskParamsComboBox.EditorImpl = null;
			this.taskParamsComboBox.FormName = "";
			this.taskParamsComboBox.Location = new System.Drawing.Point(0, 0);
			this.taskParamsComboBox.MappingComboName = "";
			this.taskParamsComboBox.MappingFormName = "";
			this.taskParamsComboBox.Name = "taskParamsComboBox";
			this.taskParamsComboBox.Size = new System.Drawing.Size(144, 21);
			this.taskParamsComboBox.TabIndex = 0;
			this.taskParamsComboBox.ValueChanged += new System.EventHandler(this.taskParamsComboBox_ValueChanged);
			// 
			// ButtonEdit
			// 
			this.ButtonEdit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.ButtonEdit.ImageIndex = 1;
			this.ButtonEdit.ImageList = this.imageList1;
			this.ButtonEdit.Location = new System.Drawing.Point(143, 1);
			this.ButtonEdit.Name = "ButtonEdit";
			this.ButtonEdit.Size = new System.Drawing.Size(17, 18);
			this.ButtonEdit.TabIndex = 1;
			this.toolTip1.SetToolTip(this.ButtonEdit, "Edit items list");
			this.ButtonEdit.Click += new System.EventHandler(this.ButtonEdit_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ControlTaskParamCombo
			// 
			this.Controls.Add(this.ButtonEdit);
			this.Controls.Add(this.taskParamsComboBox);
			this.Name = "ControlTaskParamCombo";
			this.Size = new System.Drawing.Size(160, 21);
			this.ResumeLayout(false);

		}
		public void RefreshTaskParam(TaskParam taskParam)
		{
			TPComboBox.RefreshTaskParam(taskParam);
		}

		private void ButtonEdit_Click(object sender, EventArgs e)
		{
			taskParamsComboBox.ShowDialogEditComboItems();
		}
		
		public TaskParamsComboBox GetTaskParamsComboBox()
		{
			return taskParamsComboBox;
		}

		private void taskParamsComboBox_ValueChanged(object sender, EventArgs e)
		{
			// The sender passed on is the inner combo box, not this control, and nothing is raised
			// when no handler is attached.
			if( ComboBoxValueChanged != null )
				ComboBoxValueChanged(sender, e);
		}
	}
}
