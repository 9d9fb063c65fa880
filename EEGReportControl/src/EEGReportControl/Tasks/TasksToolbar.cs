/*
 * A toolbar control with five custom buttons, More, Prior, Next, Undo and Done, each of whose
 * clicks is re-raised as a matching public event for the host. InitializeComponent builds the
 * layout once. The Style setter then chooses which buttons are visible and disables Undo. Next and
 * Done sit at the same position, so Done starts hidden and is shown only by the style that hides
 * Next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Summary description for TasksToolbar.
	/// </summary>
	public class TasksToolbar : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Each event passes on the clicked button as sender, not this toolbar.
		/// </summary>
		[Description("Fired when the Prev is clicked.")]
		[Category("Button Actions")]
		public event EventHandler PrevClicked;

		[Description("Fired when the More is clicked.")]
		[Category("Button Actions")]
		public event EventHandler MoreClicked;

		[Description("Fired when the Next is clicked.")]
		[Category("Button Actions")]
		public event EventHandler NextClicked;

		[Description("Fired when the Undo is clicked.")]
		[Category("Button Actions")]
		public event EventHandler UndoClicked;

		[Category("Button Actions")]
		[Description("Fired when the Done is clicked.")]
		public event EventHandler DoneClicked;

		/// <summary>
		/// Holds the last value given to Style. Until Style is set, button visibility comes only
		/// from InitializeComponent.
		/// </summary>
		private TasksToolbarStyle m_style;

		private EegControls.CustomButton m_ButtonMore;
		private EegControls.CustomButton m_ButtonPrev;
		private EegControls.CustomButton m_ButtonNext;
		private EegControls.CustomButton m_ButtonUndo;
		private EegControls.CustomButton m_ButtonDone;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Default constructor
		/// </summary>
		public TasksToolbar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container owns imageList and toolTip, because both were constructed with it, so
			// disposing it releases them.
			if (disposing)
			{
				if(components != null)
				{
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every button is anchored top and right, so the row keeps its distance from the right
		/// edge when the 472-pixel-wide toolbar is resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TasksToolbar));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_ButtonMore = new EegControls.CustomButton();
			this.m_ButtonPrev = new EegControls.CustomButton();
			this.m_ButtonNext = new EegControls.CustomButton();
			this.m_ButtonUndo = new EegControls.CustomButton();
			this.m_ButtonDone = new EegControls.CustomButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Blue;
			// 
			// m_ButtonMore
			// 
			this.m_ButtonMore.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.m_ButtonMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonMore.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonMore.BtnStyle = EegControls.enumType.BtnStyle.VisualStudio2005OliveColors;
			this.m_ButtonMore.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_ButtonMore.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonMore.ImageIndex = 1;
			this.m_ButtonMore.ImageList = this.imageList;
			this.m_ButtonMore.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.m_ButtonMore.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.m_ButtonMore.Location = new System.Drawing.Point(184, 8);
			this.m_ButtonMore.Name = "m_ButtonMore";
			this.m_ButtonMore.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonMore.TabIndex = 6;
			this.m_ButtonMore.Text = "More";
			this.m_ButtonMore.Click += new System.EventHandler(this.m_ButtonMore_Click);
			// 
			// m_ButtonPrev
			// 
			this.m_ButtonPrev.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.m_ButtonPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonPrev.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonPrev.BtnStyle = EegControls.enumType.BtnStyle.VisualStudio2005OliveColors;
			this.m_ButtonPrev.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_ButtonPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonPrev.ImageIndex = 0;
			this.m_ButtonPrev.ImageList = this.imageList;
			this.m_ButtonPrev.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.m_ButtonPrev.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.m_ButtonPrev.Location = new System.Drawing.Point(256, 8);
			this.m_ButtonPrev.Name = "m_ButtonPrev";
			this.m_ButtonPrev.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonPrev.TabIndex = 7;
			this.m_ButtonPrev.Text = "Prior";
			this.m_ButtonPrev.Click += new System.EventHandler(this.m_ButtonPrev_Click);
			// 
			// m_ButtonNext
			// 
			this.m_ButtonNext.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.m_ButtonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonNext.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonNext.BtnStyle = EegControls.enumType.BtnStyle.VisualStudio2005OliveColors;
			this.m_ButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_ButtonNext.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonNext.ImageIndex = 2;
			this.m_ButtonNext.ImageList = this.imageList;
			this.m_ButtonNext.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.m_ButtonNext.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.m_ButtonNext.Location = new System.Drawing.Point(328, 8);
			this.m_ButtonNext.Name = "m_ButtonNext";
			this.m_ButtonNext.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonNext.TabIndex = 8;
			this.m_ButtonNext.Text = "Next";
			this.m_ButtonNext.Click += new System.EventHandler(this.m_ButtonNext_Click);
			// 
			// m_ButtonUndo
			// 
			this.m_ButtonUndo.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.m_ButtonUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonUndo.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonUndo.BtnStyle = EegControls.enumType.BtnStyle.VisualStudio2005OliveColors;
			this.m_ButtonUndo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_ButtonUndo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonUndo.ImageIndex = 3;
			this.m_ButtonUndo.ImageList = this.imageList;
			this.m_ButtonUndo.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.m_ButtonUndo.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.m_ButtonUndo.Location = new System.Drawing.Point(400, 8);
			this.m_ButtonUndo.Name = "m_ButtonUndo";
			this.m_ButtonUndo.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonUndo.TabIndex = 9;
			this.m_ButtonUndo.Text = "Undo";
			this.m_ButtonUndo.Click += new System.EventHandler(this.m_ButtonUndo_Click);
			// 
			// m_ButtonDone
			// 
			this.m_ButtonDone.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.m_ButtonDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonDone.BtnShape = EegControls.enumType.BtnShape.Rectangle;
            this.m_ButtonDone.BtnStyle = EegControls.enumType.BtnStyle.VisualStudio2005OliveColors;
			this.m_ButtonDone.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_ButtonDone.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_ButtonDone.ImageIndex = 5;
			this.m_ButtonDone.ImageList = this.imageList;
			this.m_ButtonDone.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.m_ButtonDone.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.m_ButtonDone.Location = new System.Drawing.Point(328, 8);
			this.m_ButtonDone.Name = "m_ButtonDone";
			this.m_ButtonDone.Size = new System.Drawing.Size(64, 24);
			this.m_ButtonDone.TabIndex = 10;
			this.m_ButtonDone.Text = "Done";
			this.m_ButtonDone.Visible = false;
			this.m_ButtonDone.Click += new System.EventHandler(this.m_ButtonDone_Click);
			// 
			// TasksToolbar
			// 
			this.Controls.Add(this.m_ButtonUndo);
			this.Controls.Add(this.m_ButtonPrev);
			this.Controls.Add(this.m_ButtonMore);
			this.Controls.Add(this.m_ButtonNext);
			this.Controls.Add(this.m_ButtonDone);
			this.Name = "TasksToolbar";
			this.Size = new System.Drawing.Size(472, 40);
			this.ResumeLayout(false);

		}

		#region Properties

		/// <summary>
		/// Accessor to the More button
		/// </summary>
		public EegControls.CustomButton ButtonMore
		{
			// These accessors let the host change button state directly, for example re-enabling
			// Undo, which every Style case disables.
			get {return m_ButtonMore;}
		}

		/// <summary>
		/// Accessor to the Previous button
		/// </summary>
		public EegControls.CustomButton ButtonPrev
		{
			get {return m_ButtonPrev;}
		}

		/// <summary>
		/// Accessor to the Next button
		/// </summary>
		public EegControls.CustomButton ButtonNext
		{
			get {return m_ButtonNext;}
		}

		/// <summary>
		/// Accessor to the Undo button
		/// </summary>
		public EegControls.CustomButton ButtonUndo
		{
			get {return m_ButtonUndo;}
		}

		/// <summary>
		/// Accessor to the Done button
		/// </summary>
		public EegControls.CustomButton ButtonDone
		{
			get {return m_ButtonDone;}
		}

		/// <summary>
		/// Get/set the buttons on the control
		/// </summary>
		public TasksToolbarStyle Style
		{
			get{return m_style;}
			// Each case sets the visibility of More, Prior, Next and Done, and disables Undo.
			// Undo's visibility is never touched here.
			set
			{
				switch(value)
				{
					case TasksToolbarStyle.PrevNextUndo:
					{
						m_ButtonMore.Visible = false;
						m_ButtonPrev.Visible = true;
						m_ButtonNext.Visible = true;
						m_ButtonDone.Visible = false;
						m_ButtonUndo.Enabled = false;
						break;
					}
					case TasksToolbarStyle.NextUndo:
					{
						m_ButtonMore.Visible = false;
						m_ButtonPrev.Visible = false;
						m_ButtonNext.Visible = true;
						m_ButtonDone.Visible = false;
						m_ButtonUndo.Enabled = false;
						break;
					}
					case TasksToolbarStyle.MorePrevNextUndo:
					{
						m_ButtonMore.Visible = true;
						m_ButtonPrev.Visible = true;
						m_ButtonNext.Visible = true;
						m_ButtonDone.Visible = false;
						m_ButtonUndo.Enabled = false;
						break;
					}
					// Done takes Next's slot, since both are placed at (328, 8).
					case TasksToolbarStyle.PrevDoneUndo:
					{
						m_ButtonMore.Visible = false;
						m_ButtonPrev.Visible = true;
						m_ButtonNext.Visible = false;
						m_ButtonDone.Visible = true;
						m_ButtonUndo.Enabled = false;
						break;
					}
				}
				
				// The value is stored even if no case matched, in which case the buttons keep
				// their previous state.
				m_style = value;
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// More button clicked
		/// </summary>
		private void m_ButtonMore_Click(object sender, System.EventArgs e)
		{
			// The null check skips raising the event when no handler is subscribed.
			if(MoreClicked != null)
			MoreClicked(sender, e);
		}

		/// <summary>
		/// Prev button clicked
		/// </summary>
		private void m_ButtonPrev_Click(object sender, System.EventArgs e)
		{
			if(PrevClicked != null)
			PrevClicked(sender, e);
		}

		/// <summary>
		/// Next button clicked
		/// </summary>
		private void m_ButtonNext_Click(object sender, System.EventArgs e)
		{
			if(NextClicked != null)
			NextClicked(sender, e);
		}

		/// <summary>
		/// Undo button clicked
		/// </summary>
		private void m_ButtonUndo_Click(object sender, System.EventArgs e)
		{
			if(UndoClicked != null)
			UndoClicked(sender, e);
		}

		/// <summary>
		/// Done button clicked
		/// </summary>
		private void m_ButtonDone_Click(object sender, System.EventArgs e)
		{
			if(DoneClicked != null)
			DoneClicked(sender, e);
		}

		#endregion
	}
}
