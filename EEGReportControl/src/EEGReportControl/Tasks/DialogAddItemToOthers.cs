/*
 * Shows a dialog that offers to add the text of one combo box to the matching list on other forms.
 * The constructor stores the source combo box and the other combo boxes; the Load handler builds
 * one row per other combo box, checked and carrying the source's badness, and binds them to the
 * grid. Edits in the grid write back into those row objects, which the caller reads through Result
 * after the dialog closes.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Windows.Forms;


namespace EEGReportControl.Tasks {

	/// <summary>
	/// Dialog to add a string item to other combo boxes.
	/// </summary>
	public class DialogAddItemToOthers : System.Windows.Forms.Form {
		/// <summary>
		/// Iterated as TaskParamsComboBox, so any other element type throws on Load.
		/// </summary>
		private System.Collections.ArrayList m_ComboBoxes;
		private TaskParamsComboBox m_TaskParamsComboBox;

		/// <summary>
		/// Stays null until the Load handler runs, so Result throws if read before the dialog has
		/// been shown.
		/// </summary>
		private System.Collections.ArrayList m_Results;


		private System.Windows.Forms.DataGrid dataGridForms;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnForm;
		private System.Windows.Forms.Button buttonYes;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnBadness;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxQuestion;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Properties
		/// <summary>
		/// Get the result list.
		/// </summary>
		public DialogAddComboItemResult[] Result {
			get { return (DialogAddComboItemResult[])(m_Results.ToArray(typeof(DialogAddComboItemResult))); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public DialogAddItemToOthers(TaskParamsComboBox tpComboBox, System.Collections.ArrayList comboBoxes) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_ComboBoxes = comboBoxes;
			m_TaskParamsComboBox = tpComboBox;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogAddItemToOthers));
			this.dataGridForms = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridTextBoxColumnForm = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnBadness = new System.Windows.Forms.DataGridTextBoxColumn();
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxQuestion = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGridForms)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridForms
			// 
			this.dataGridForms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridForms.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridForms.CaptionVisible = false;
			this.dataGridForms.DataMember = "";
			this.dataGridForms.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridForms.Location = new System.Drawing.Point(8, 96);
			this.dataGridForms.Name = "dataGridForms";
			this.dataGridForms.Size = new System.Drawing.Size(384, 120);
			this.dataGridForms.TabIndex = 1;
			this.dataGridForms.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									  this.dataGridTableStyle1});
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.AllowSorting = false;
			this.dataGridTableStyle1.DataGrid = this.dataGridForms;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridBoolColumn,
																												  this.dataGridTextBoxColumnForm,
																												  this.dataGridTextBoxColumnBadness});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "ArrayList";
			this.dataGridTableStyle1.RowHeadersVisible = false;
			// 
			// dataGridBoolColumn
			// 
			this.dataGridBoolColumn.AllowNull = false;
			this.dataGridBoolColumn.FalseValue = false;
			this.dataGridBoolColumn.MappingName = "Checked";
			this.dataGridBoolColumn.NullValue = ((object)(resources.GetObject("dataGridBoolColumn.NullValue")));
			this.dataGridBoolColumn.TrueValue = true;
			this.dataGridBoolColumn.Width = 20;
			// 
			// dataGridTextBoxColumnForm
			// 
			this.dataGridTextBoxColumnForm.Format = "";
			this.dataGridTextBoxColumnForm.FormatInfo = null;
			this.dataGridTextBoxColumnForm.HeaderText = "Form";
			this.dataGridTextBoxColumnForm.MappingName = "FormName";
			this.dataGridTextBoxColumnForm.NullText = "";
			this.dataGridTextBoxColumnForm.ReadOnly = true;
			this.dataGridTextBoxColumnForm.Width = 288;
			// 
			// dataGridTextBoxColumnBadness
			// 
			this.dataGridTextBoxColumnBadness.Format = "";
			this.dataGridTextBoxColumnBadness.FormatInfo = null;
			this.dataGridTextBoxColumnBadness.HeaderText = "Badness";
			this.dataGridTextBoxColumnBadness.MappingName = "Badness";
			this.dataGridTextBoxColumnBadness.NullText = "";
			this.dataGridTextBoxColumnBadness.Width = 70;
			// 
			// buttonYes
			// 
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(120, 240);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(64, 24);
			this.buttonYes.TabIndex = 2;
			this.buttonYes.Text = "Add";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// textBoxQuestion
			// 
			this.textBoxQuestion.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxQuestion.Location = new System.Drawing.Point(8, 8);
			this.textBoxQuestion.Multiline = true;
			this.textBoxQuestion.Name = "textBoxQuestion";
			this.textBoxQuestion.ReadOnly = true;
			this.textBoxQuestion.Size = new System.Drawing.Size(384, 80);
			this.textBoxQuestion.TabIndex = 5;
			this.textBoxQuestion.Text = "";
			// 
			// DialogAddItemToOthers
			// 
			this.AcceptButton = this.buttonYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(402, 271);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.textBoxQuestion,
																		  this.buttonCancel,
																		  this.buttonYes,
																		  this.dataGridForms});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.Name = "DialogAddItemToOthers";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add  Item to Other Forms";
			this.Load += new System.EventHandler(this.FormAddComboItem_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridForms)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Handler of Load event.
		/// </summary>
		private void FormAddComboItem_Load(object sender, System.EventArgs e) {
			string itemStr = m_TaskParamsComboBox.Text;
			string comboGroup = m_TaskParamsComboBox.ComboGroup;
			string formName = m_TaskParamsComboBox.FormName;


			textBoxQuestion.Text =
				"To automatically add '" + itemStr + "' with the same badness score to the " + comboGroup + " list in other forms, " +
				"click Add.\r\n\r\n" +
				"If you want to change badness score or uncheck the forms you don't want to add '" +
				itemStr + "' to, do it before you click Add.";


			m_Results = new System.Collections.ArrayList();
			int badness = m_TaskParamsComboBox.TaskParam.Badness;
			// Rows keep the order of m_ComboBoxes, so Result[i] matches the i-th combo box.
			foreach (TaskParamsComboBox cBox in m_ComboBoxes) {
				m_Results.Add(new DialogAddComboItemResult(true, cBox.FormName, badness));
			}

			dataGridForms.DataSource = m_Results;

			// Only when rows overflow the grid is room left for the scroll bar. With a 384-pixel
			// grid and a 70-pixel badness column the form column gets 314, or 293 with a 17-pixel
			// scroll bar.
			int vScrollBarWidth = (m_Results.Count > dataGridForms.VisibleRowCount) ? (SystemInformation.VerticalScrollBarWidth + 4) : 0;
			dataGridTableStyle1.GridColumnStyles["FormName"].Width =
				dataGridForms.Width - vScrollBarWidth - dataGridTableStyle1.GridColumnStyles["Badness"].Width;
		}
		#endregion

	}

}
