/*
 * Shows a fixed-size, read-only dialog with a conclusion text and a comment text under a caption.
 * The constructor builds the controls first and then fills in the two texts and the window title.
 * It tints the conclusion box by a TBadness level, from LightYellow for Normal to Tomato for
 * ExtremelyAbnormal. The Close button returns DialogResult.OK and is the accept button, so a click
 * or Enter dismisses the dialog when it is shown modally.
 */
namespace EEGControls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using EEGReportControl;

	/// <summary>
	/// Summary description for MessageForm.
	/// </summary>
	public class MessageForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox textBoxConclusion;
		private System.Windows.Forms.TextBox textBoxComment;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first because it creates the text boxes that the following
		/// lines write into.
		/// </summary>
		public MessageForm(string conclusion, string comment, string caption, TBadness badness)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Set the conclusion
			//
			textBoxConclusion.Text = conclusion;
			textBoxComment.Text = comment;
			this.Text = caption;
			// Any TBadness value without a case here keeps the LightYellow background set in
			// InitializeComponent.
			switch (badness)
			{
				case TBadness.Normal:
					textBoxConclusion.BackColor = Color.LightYellow;
					break;
				case TBadness.MinimallyAbnormal:
					textBoxConclusion.BackColor = Color.Bisque;
					break;
				case TBadness.SlightlyAbnormal:
					textBoxConclusion.BackColor = Color.PeachPuff;
					break;
				case TBadness.ModeratelyAbnormal:
					textBoxConclusion.BackColor = Color.LightSalmon;
					break;
				case TBadness.MarkedlyAbnormal:
					textBoxConclusion.BackColor = Color.Salmon;
					break;
				case TBadness.ExtremelyAbnormal:
					textBoxConclusion.BackColor = Color.Tomato;
					break;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is released only on an explicit dispose and only if it was created.
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.textBoxConclusion = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.textBoxComment = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(170, 256);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(65, 24);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "Close";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBoxConclusion);
			this.groupBox1.Location = new System.Drawing.Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 120);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Conclusion";
			// 
			// textBoxConclusion
			// 
			this.textBoxConclusion.AutoSize = false;
			this.textBoxConclusion.BackColor = System.Drawing.Color.LightYellow;
			this.textBoxConclusion.CausesValidation = false;
			this.textBoxConclusion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxConclusion.Location = new System.Drawing.Point(6, 14);
			this.textBoxConclusion.Multiline = true;
			this.textBoxConclusion.Name = "textBoxConclusion";
			this.textBoxConclusion.ReadOnly = true;
			this.textBoxConclusion.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.textBoxConclusion.Size = new System.Drawing.Size(380, 100);
			this.textBoxConclusion.TabIndex = 0;
			this.textBoxConclusion.Text = "";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.textBoxComment);
			this.groupBox2.Location = new System.Drawing.Point(6, 128);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(392, 120);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Comment";
			// 
			// textBoxComment
			// 
			this.textBoxComment.AutoSize = false;
			this.textBoxComment.BackColor = System.Drawing.Color.LightYellow;
			this.textBoxComment.CausesValidation = false;
			this.textBoxComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxComment.Location = new System.Drawing.Point(6, 14);
			this.textBoxComment.Multiline = true;
			this.textBoxComment.Name = "textBoxComment";
			this.textBoxComment.ReadOnly = true;
			this.textBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.textBoxComment.Size = new System.Drawing.Size(380, 100);
			this.textBoxComment.TabIndex = 0;
			this.textBoxComment.Text = "";
			// 
			// MessageForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(404, 287);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mesage Form";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
