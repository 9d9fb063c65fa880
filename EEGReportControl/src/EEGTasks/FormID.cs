/*
 * A user control for the identification step of a task sequence, holding a ControlID editor, a
 * header label and task buttons. Initialize stores the parent document, and OnShow,
 * SetupNextButton and the expand handler expect it to be an EditorID. SetupButtons attaches an
 * EegReportControl, whose TasksArray receives the Done, Next, Prev and Undo clicks. Key presses
 * are passed on to the ControlID editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utilities;
using EEGReportControl;
using EEGServices;

namespace EEGTasks
{
	public class FormID : System.Windows.Forms.UserControl, IEditorsForm, ITaskForm
	{
		private EEGControls.ControlID controlID1;
		private System.Windows.Forms.Label LabelIdent;
		private EEGControls.ControlTaskButtons m_TaskButtons;
		public System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set only by Initialize, which must run before OnShow or an expand click.
		/// </summary>
		private EEGServices.EditorImpl m_ParentDoc = null;

		public FormID()
		{
			InitializeComponent();
		}
 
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormID));
			this.controlID1 = new EEGControls.ControlID();
			this.LabelIdent = new System.Windows.Forms.Label();
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// controlID1
			// 
			this.controlID1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.controlID1.Location = new System.Drawing.Point(8, 32);
			this.controlID1.Name = "controlID1";
			this.controlID1.Size = new System.Drawing.Size(461, 417);
			this.controlID1.TabIndex = 0;
			this.controlID1.ExpandClicked += new System.EventHandler(this.controlID1_ExpandClicked);
			this.controlID1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			// 
			// LabelIdent
			// 
			this.LabelIdent.BackColor = System.Drawing.Color.Lime;
			this.LabelIdent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelIdent.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelIdent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LabelIdent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelIdent.Location = new System.Drawing.Point(0, 0);
			this.LabelIdent.Name = "LabelIdent";
			this.LabelIdent.Size = new System.Drawing.Size(469, 24);
			this.LabelIdent.TabIndex = 2;
			this.LabelIdent.Text = "Identification:";
			this.LabelIdent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_TaskButtons
			// 
			this.m_TaskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TaskButtons.DoneEnabled = true;
			this.m_TaskButtons.Location = new System.Drawing.Point(0, 457);
			this.m_TaskButtons.Name = "m_TaskButtons";
			this.m_TaskButtons.EegReportControl = null;
			this.m_TaskButtons.Size = new System.Drawing.Size(469, 40);
			this.m_TaskButtons.TabIndex = 1;
			this.m_TaskButtons.UndoEnabled = true;
			this.m_TaskButtons.PrevClicked += new System.EventHandler(this.m_TaskButtons_PrevClicked);
			this.m_TaskButtons.UndoClicked += new System.EventHandler(this.m_TaskButtons_UndoClicked);
			this.m_TaskButtons.NextClicked += new System.EventHandler(this.m_TaskButtons_NextClicked);
			this.m_TaskButtons.DoneClicked += new System.EventHandler(this.m_TaskButtons_DoneClicked);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormID
			// 
			this.Controls.Add(this.m_TaskButtons);
			this.Controls.Add(this.LabelIdent);
			this.Controls.Add(this.controlID1);
			this.Name = "FormID";
			this.Size = new System.Drawing.Size(469, 497);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormID_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion


		public bool OnShow()
		{
			ActiveControl = controlID1;

			// The inner ControlID is used through IEditorsForm, so it must implement that
			// interface.
			IEditorsForm form = (IEditorsForm)controlID1;
			// Insert mode shows a salmon "New report:" header, and any other mode restores the
			// lime "Identification:" header, so showing the form again after a mode change resets
			// the label.
			EditorID doc = m_ParentDoc as EditorID;
			
			//if we are in new mode, change the display 
			if(doc.DialogMode == TDialogMode.Insert)
			{
				LabelIdent.BackColor = Color.LightSalmon;
				LabelIdent.Text = "New report:";
			}
			else
			{
				LabelIdent.BackColor = Color.Lime;
				LabelIdent.Text = "Identification:";
			}
			
			// Next is checked again on every show because the name fields may have changed since
			// SetupButtons ran.
			SetupNextButton();
			// The result of OnShow comes from the inner editor.
			return form.OnShow();
		}
		
		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
		}

		public void KeyDownImpl(Object sender, KeyEventArgs e) 
		{
			// Only a bare Enter is passed on. Shift+Enter has Modifiers set to Shift and is
			// ignored.
			if ((int) e.KeyCode == (int) Keys.Enter && e.Modifiers == 0) 
			{
				IEditorsForm form = (IEditorsForm)controlID1;
				form.KeyDownImpl(sender, e);
			}
		}

		public EEGControls.ControlTaskButtons TaskButtons
		{
			get
			{
				return m_TaskButtons;
			}
		}

		public EditorImpl ParentDoc
		{
			get
			{
				return this.m_ParentDoc;
			}
		}

		/// <summary>
		/// Must run before any button click, because each click handler goes through
		/// EegReportControl. Adjust is called after all visibility and enabled changes.
		/// </summary>
		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			EEGControls.ControlTaskButtons buttons = m_TaskButtons;
			buttons.EegReportControl = eegReportControl;			
			Button b = null;  
			b = buttons[TTaskButtons.Prev];
			b.Visible = false;
			b = buttons[TTaskButtons.More];
			b.Visible = false;
			b = buttons[TTaskButtons.Undo];
			b.Enabled = false;		//undo disabled on shows
			b = buttons[TTaskButtons.Done];
			b.Enabled = false;		//done not available
			SetupNextButton();		//state dependent
			buttons.Adjust();
		}
		
		public EEGControls.DBComboBox GetComboByCboName(string cboName)
		{
			return null;			//no combos on this screen
		}

		public void Initialize(EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}

		public EEGControls.ControlID Control_ID
		{
			get
			{
				return controlID1;
			}
		}

		public void SetupNextButton()
		{
			//prerequisites are that last name and ID are set
			EEGControls.ControlTaskButtons buttons = m_TaskButtons;
			EditorID doc = m_ParentDoc as EditorID;
			// With no EditorID parent, the Next button is left unchanged.
			if(buttons == null || doc == null)
				return;
			Button b = buttons[TTaskButtons.Next];
			// A last name with an empty EEGName disables Next. Both must differ from "" to enable
			// it.
			b.Enabled = doc.LastName != "" && doc.EEGName != "";
		}

		private void FormID_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Passes on every key, unlike KeyDownImpl, which filters for a bare Enter.
			IEditorsForm form = (IEditorsForm)controlID1;
			form.KeyDownImpl(sender, e);
		}

		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Done();
		}

		private void m_TaskButtons_NextClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Next();
		}

		private void m_TaskButtons_PrevClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Prev();
		}

		private void m_TaskButtons_UndoClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Undo();
		}

		private void controlID1_ExpandClicked(object sender, System.EventArgs e)
		{
			EditorID doc = m_ParentDoc as EditorID;
			// History is read after ExpandHistory(true), so the text box shows the document's
			// value after that call.
			doc.ExpandHistory(true);
			controlID1.TextHistory.Text = doc.History;
		} 
	}
}
