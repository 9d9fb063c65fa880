/*
 * A modal dialog that asks whether text typed into a TaskParamsComboBox, and not found in its
 * list, should be added. On load it rewrites the question from the combo's Text and ComboName, and
 * it hides the badness spinner when the combo's TaskParam has no badness. The Add, Don't add and
 * Cancel buttons close it with Yes, No or Cancel, and the caller reads the chosen score from
 * Badness afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EEGReportControl.Tasks;

namespace EEGReportControl.Controls
{
    public class DialogItemNotFound : Form
	{
		private TaskParamsComboBox m_TaskParamsComboBox;
        /// <summary>
        /// Score handed back through Badness; set to 0 on load and then taken from the spinner
        /// whenever it validates or the dialog closes.
        /// </summary>
        private int m_Badness;

		private Button buttonYes;
		private Button buttonNo;
		private Button buttonCancel;
		private TextBox textBoxQuestion;
		private GroupBox groupBoxBadness;
		private Label labelBadness;
		private PictureBox pictureBox1;
		private NumericUpDown numericUpDownBadness;
		private Label label1;
		private IContainer components;

        public int Badness { get {return m_Badness;} }

		public DialogItemNotFound(TaskParamsComboBox tpComboBox)
		{
			InitializeComponent();
			m_TaskParamsComboBox = tpComboBox;
		}

		protected override void Dispose(bool disposing )
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogItemNotFound));
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxQuestion = new System.Windows.Forms.TextBox();
			this.groupBoxBadness = new System.Windows.Forms.GroupBox();
			this.labelBadness = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.numericUpDownBadness = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxBadness.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBadness)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonYes
			// 
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(46, 168);
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.Size = new System.Drawing.Size(76, 24);
			this.buttonYes.TabIndex = 2;
			this.buttonYes.Text = "Add";
			// 
			// buttonNo
			// 
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Location = new System.Drawing.Point(160, 168);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(76, 24);
			this.buttonNo.TabIndex = 3;
			this.buttonNo.Text = "Don\'t add";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(274, 168);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(76, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// textBoxQuestion
			// 
			this.textBoxQuestion.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxQuestion.Location = new System.Drawing.Point(45, 8);
			this.textBoxQuestion.Multiline = true;
			this.textBoxQuestion.Name = "textBoxQuestion";
			this.textBoxQuestion.Size = new System.Drawing.Size(347, 88);
			this.textBoxQuestion.TabIndex = 6;
			this.textBoxQuestion.Text = "Item 'Item name' is not in 'Comboboxname' list.\r\n\r\nTo automatically add 'ItemName to the 'ComboboxName' list, click Add.\r\n\r\nItem 'Item name' will be added to the list with 0 baddnes score (0-100). You can change it in the box below.";
			// 
			// groupBoxBadness
			// 
			this.groupBoxBadness.Controls.Add(this.label1);
			this.groupBoxBadness.Controls.Add(this.numericUpDownBadness);
			this.groupBoxBadness.Controls.Add(this.labelBadness);
			this.groupBoxBadness.Location = new System.Drawing.Point(45, 106);
			this.groupBoxBadness.Name = "groupBoxBadness";
			this.groupBoxBadness.Size = new System.Drawing.Size(304, 48);
			this.groupBoxBadness.TabIndex = 9;
			this.groupBoxBadness.TabStop = false;
			// 
			// labelBadness
			// 
			this.labelBadness.Location = new System.Drawing.Point(14, 14);
			this.labelBadness.Name = "labelBadness";
			this.labelBadness.Size = new System.Drawing.Size(64, 20);
			this.labelBadness.TabIndex = 10;
			this.labelBadness.Text = "Badness:";
			this.labelBadness.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 10;
			this.pictureBox1.TabStop = false;
			// 
			// numericUpDownBadness
			// 
			this.numericUpDownBadness.Location = new System.Drawing.Point(88, 14);
			this.numericUpDownBadness.Name = "numericUpDownBadness";
			this.numericUpDownBadness.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBadness.TabIndex = 11;
			this.numericUpDownBadness.Validating += new System.ComponentModel.CancelEventHandler(this.numericUpDownBadness_Validating);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(152, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 20);
			this.label1.TabIndex = 12;
			this.label1.Text = "Badness range: 0 - 100";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DialogItemNotFound
			// 
			this.AcceptButton = this.buttonYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(402, 208);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.groupBoxBadness);
			this.Controls.Add(this.textBoxQuestion);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonYes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.Name = "DialogItemNotFound";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Item Not Found";
			this.Load += new System.EventHandler(this.FormAddComboItem_Load);
			this.groupBoxBadness.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBadness)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Replaces the designer's placeholder question text, so the combo must be set before the
		/// dialog is shown.
		/// </summary>
		private void FormAddComboItem_Load(object sender, EventArgs e)
		{
			string itemName  = m_TaskParamsComboBox.Text;
			string comboName = m_TaskParamsComboBox.ComboName ;
			
			if (m_TaskParamsComboBox.TaskParam.HasBadness)
			{
				textBoxQuestion.Text = "Item '" + itemName + "' not found in the "  + comboName + " list.\r\n\r\nTo automatically add '" + itemName + "' to the " + comboName + " list, click Add.\r\n\r\nItem will be added to the list with 0 badness score (0-100). To change it, use Badness box below.";
				m_Badness = 0;
				numericUpDownBadness.Value = m_Badness;
			}
			else
			{
				textBoxQuestion.Text = "Item '" + itemName + "' not found in the "  + comboName + " list.\r\n\r\nTo automatically add '" + itemName + "' to the " + comboName + " list, click Add.";
				m_Badness = 0;
				groupBoxBadness.Hide();
			}
        }

		/// <summary>
		/// Copies the spinner into m_Badness and pulls anything above Maximum back to it; with the
		/// spinner's default Minimum 0 and Maximum 100 this keeps the score within the 0-100 the
		/// label shows, and any exception leaves the previous score.
		/// </summary>
		private void numericUpDownBadness_Validating(object sender, CancelEventArgs e)
		{
			try 
			{
				m_Badness = (int)numericUpDownBadness.Value;
			
				if (m_Badness > numericUpDownBadness.Maximum) 
				{
					m_Badness = (int)numericUpDownBadness.Maximum;
					numericUpDownBadness.Value = m_Badness;
				}
			}
			catch {}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Take the spinner's score even when focus never left it.
			numericUpDownBadness_Validating(numericUpDownBadness, e);
			base.OnClosing(e);
		}
    }
}
