/*
 * A user control for editing a reader's phrases: the user picks a reader and a phrase, sees the
 * original text read-only and types a replacement. Each selection and edit is forwarded to the
 * parent editor given to Initialize, which the handlers treat as an EditorPhrases; OK and Undo go
 * to the same object as IOptionDoc. Until Initialize is called, the handlers do nothing. Pressing
 * Enter walks focus from the reader combo to the phrase combo to the new text, then hands off to
 * the parent. PhrasesChanged is raised only when the editor accepts a replacement.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;

namespace EEGOptions
{
	/// <summary>
	/// Summary description for FormPhrases.
	/// </summary>
	public class FormPhrases : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.IOptionForm
	{
		private System.Windows.Forms.Label LabelReader;
		private System.Windows.Forms.Label labelPhrase;
		private System.Windows.Forms.Label labelOriginal;
		private System.Windows.Forms.Label labeNew;
		public System.Windows.Forms.TextBox m_TextOrig;
		public System.Windows.Forms.TextBox m_TextNew;
		private EEGControls.ControlOptionButtons m_ControlOptionButtons;
		public EEGControls.DBComboBox m_ComboBoxReader;
		public EEGControls.DBComboBox m_ComboBoxPhrase;
		public System.Windows.Forms.ImageList imageList;
		public System.Windows.Forms.PictureBox m_PictureBoxReader;
		public System.Windows.Forms.ImageList imageListJPG;
		private System.Windows.Forms.Label LabelPhrases;
		private System.ComponentModel.IContainer components;

		[DescriptionAttribute("Fired after phrases list for curent reader was changed."), CategoryAttribute("Phrases")]
		public event PhrasesChangedHandler PhrasesChanged;
		
		// Parent document
		private EditorImpl m_ParentDoc = null;
		private EEGControls.EegReportControl m_EegReportControl = null;
		/// <summary>
		/// Holds the picture box's designer image, so the default photo stays reachable after the
		/// box shows other images.
		/// </summary>
		internal Bitmap m_PhotoNotAvailable = null;
		
		public FormPhrases(EEGControls.EegReportControl eegReportControl)
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
			m_EegReportControl = eegReportControl;

			// to escape memory leak
			m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader.Image;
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPhrases));
			this.m_ControlOptionButtons = new EEGControls.ControlOptionButtons();
			this.LabelReader = new System.Windows.Forms.Label();
			this.labelPhrase = new System.Windows.Forms.Label();
			this.m_TextOrig = new System.Windows.Forms.TextBox();
			this.labelOriginal = new System.Windows.Forms.Label();
			this.labeNew = new System.Windows.Forms.Label();
			this.m_TextNew = new System.Windows.Forms.TextBox();
			this.LabelPhrases = new System.Windows.Forms.Label();
			this.m_ComboBoxReader = new EEGControls.DBComboBox();
			this.m_ComboBoxPhrase = new EEGControls.DBComboBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_PictureBoxReader = new System.Windows.Forms.PictureBox();
			this.imageListJPG = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_ControlOptionButtons
			// 
			this.m_ControlOptionButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_ControlOptionButtons.Location = new System.Drawing.Point(0, 408);
			this.m_ControlOptionButtons.Name = "m_ControlOptionButtons";
			this.m_ControlOptionButtons.OptionDoc = null;
			this.m_ControlOptionButtons.Size = new System.Drawing.Size(456, 40);
			this.m_ControlOptionButtons.TabIndex = 4;
			this.m_ControlOptionButtons.UndoClicked += new System.EventHandler(this.m_ControlOptionButtons_UndoClicked);
			this.m_ControlOptionButtons.OkClicked += new System.EventHandler(this.m_ControlOptionButtons_OkClicked);
			// 
			// LabelReader
			// 
			this.LabelReader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.LabelReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelReader.Location = new System.Drawing.Point(112, 56);
			this.LabelReader.Name = "LabelReader";
			this.LabelReader.Size = new System.Drawing.Size(96, 16);
			this.LabelReader.TabIndex = 58;
			this.LabelReader.Text = "Current reader:";
			this.LabelReader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPhrase
			// 
			this.labelPhrase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.labelPhrase.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelPhrase.Location = new System.Drawing.Point(16, 152);
			this.labelPhrase.Name = "labelPhrase";
			this.labelPhrase.Size = new System.Drawing.Size(80, 21);
			this.labelPhrase.TabIndex = 60;
			this.labelPhrase.Text = "Select phrase:";
			this.labelPhrase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_TextOrig
			// 
			this.m_TextOrig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextOrig.Location = new System.Drawing.Point(16, 200);
			this.m_TextOrig.Multiline = true;
			this.m_TextOrig.Name = "m_TextOrig";
			this.m_TextOrig.ReadOnly = true;
			this.m_TextOrig.Size = new System.Drawing.Size(424, 88);
			this.m_TextOrig.TabIndex = 2;
			this.m_TextOrig.Text = "";
			// 
			// labelOriginal
			// 
			this.labelOriginal.Location = new System.Drawing.Point(16, 184);
			this.labelOriginal.Name = "labelOriginal";
			this.labelOriginal.Size = new System.Drawing.Size(144, 16);
			this.labelOriginal.TabIndex = 63;
			this.labelOriginal.Text = "Original Phrase:";
			// 
			// labeNew
			// 
			this.labeNew.Location = new System.Drawing.Point(16, 296);
			this.labeNew.Name = "labeNew";
			this.labeNew.Size = new System.Drawing.Size(144, 16);
			this.labeNew.TabIndex = 65;
			this.labeNew.Text = "New Phrase:";
			// 
			// m_TextNew
			// 
			this.m_TextNew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextNew.Location = new System.Drawing.Point(16, 312);
			this.m_TextNew.Multiline = true;
			this.m_TextNew.Name = "m_TextNew";
			this.m_TextNew.Size = new System.Drawing.Size(424, 88);
			this.m_TextNew.TabIndex = 3;
			this.m_TextNew.Text = "";
			this.m_TextNew.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.m_TextNew.TextChanged += new System.EventHandler(this.m_TextNew_TextChanged);
			this.m_TextNew.Enter += new System.EventHandler(this.m_TextNew_Enter);
			// 
			// LabelPhrases
			// 
			this.LabelPhrases.BackColor = System.Drawing.Color.SlateBlue;
			this.LabelPhrases.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelPhrases.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelPhrases.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelPhrases.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelPhrases.Location = new System.Drawing.Point(0, 0);
			this.LabelPhrases.Name = "LabelPhrases";
			this.LabelPhrases.Size = new System.Drawing.Size(456, 24);
			this.LabelPhrases.TabIndex = 66;
			this.LabelPhrases.Text = "Change phrases:";
			// 
			// m_ComboBoxReader
			// 
			this.m_ComboBoxReader.AddComboItem = null;
			this.m_ComboBoxReader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ComboBoxReader.AppendToTable = true;
			this.m_ComboBoxReader.Caption = "";
			this.m_ComboBoxReader.ComboItems = null;
			this.m_ComboBoxReader.ComboName = "";
			this.m_ComboBoxReader.EditorForm = null;
			this.m_ComboBoxReader.FormName = "";
			this.m_ComboBoxReader.Location = new System.Drawing.Point(112, 88);
			this.m_ComboBoxReader.Name = "m_ComboBoxReader";
			this.m_ComboBoxReader.ReadCommand = null;
			this.m_ComboBoxReader.Size = new System.Drawing.Size(328, 21);
			this.m_ComboBoxReader.TabIndex = 0;
			this.m_ComboBoxReader.TableName = "tblCombo";
			this.m_ComboBoxReader.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.m_ComboBoxReader.SelectionChangeCommitted += new System.EventHandler(this.m_ComboBoxReader_SelectionChangeCommitted);
			// 
			// m_ComboBoxPhrase
			// 
			this.m_ComboBoxPhrase.AddComboItem = null;
			this.m_ComboBoxPhrase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ComboBoxPhrase.AppendToTable = false;
			this.m_ComboBoxPhrase.Caption = "";
			this.m_ComboBoxPhrase.ComboItems = null;
			this.m_ComboBoxPhrase.ComboName = "";
			this.m_ComboBoxPhrase.EditorForm = null;
			this.m_ComboBoxPhrase.FormName = "";
			this.m_ComboBoxPhrase.Location = new System.Drawing.Point(112, 152);
			this.m_ComboBoxPhrase.Name = "m_ComboBoxPhrase";
			this.m_ComboBoxPhrase.ReadCommand = "";
			this.m_ComboBoxPhrase.Size = new System.Drawing.Size(328, 21);
			this.m_ComboBoxPhrase.TabIndex = 1;
			this.m_ComboBoxPhrase.TableName = "tblCombo";
			this.m_ComboBoxPhrase.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.m_ComboBoxPhrase.SelectionChangeCommitted += new System.EventHandler(this.m_ComboBoxPhrase_SelectionChangeCommitted);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_PictureBoxReader
			// 
			this.m_PictureBoxReader.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_PictureBoxReader.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBoxReader.Image")));
			this.m_PictureBoxReader.Location = new System.Drawing.Point(16, 32);
			this.m_PictureBoxReader.Name = "m_PictureBoxReader";
			this.m_PictureBoxReader.Size = new System.Drawing.Size(80, 104);
			this.m_PictureBoxReader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_PictureBoxReader.TabIndex = 67;
			this.m_PictureBoxReader.TabStop = false;
			// 
			// imageListJPG
			// 
			this.imageListJPG.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListJPG.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListJPG.ImageStream")));
			this.imageListJPG.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormPhrases
			// 
			this.Controls.Add(this.m_PictureBoxReader);
			this.Controls.Add(this.m_ComboBoxPhrase);
			this.Controls.Add(this.m_ComboBoxReader);
			this.Controls.Add(this.LabelPhrases);
			this.Controls.Add(this.m_ControlOptionButtons);
			this.Controls.Add(this.labeNew);
			this.Controls.Add(this.m_TextNew);
			this.Controls.Add(this.labelOriginal);
			this.Controls.Add(this.m_TextOrig);
			this.Controls.Add(this.labelPhrase);
			this.Controls.Add(this.LabelReader);
			this.Name = "FormPhrases";
			this.Size = new System.Drawing.Size(456, 448);
			this.ResumeLayout(false);

		}
		#endregion

		#region IEditorsForm Members
		public bool OnShow()
		{
			// Phrase lists are refreshed only when the parent is an EditorPhrases; focus then
			// always starts on the reader combo.
			EditorPhrases pEditor = m_ParentDoc as EditorPhrases;
			if (pEditor != null)
				pEditor.UpdateLists(EEGReportControl.TOptionUpdate.Phrases);
			ActiveControl = m_ComboBoxReader;
			return false;
		}

		public void OnChangeControl(System.Windows.Forms.Control sender)
		{
			ActiveControl = sender;
		}


		#endregion

		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && e.Modifiers == 0)
			{
				// Navigation matches the Name strings set in InitializeComponent, so renaming any
				// of these controls silently stops its Enter handling.
				switch (ActiveControl.Name)
				{
					case "m_ComboBoxReader":
						m_ComboBoxPhrase.Select();
						break;

					case "m_ComboBoxPhrase":
						m_TextNew.Select();
						break;

					case "m_TextNew":
						if (m_ParentDoc != null)
						{
							// Enter in the last field passes control to the parent instead of
							// moving focus.
							m_ParentDoc.LastControlLeave();
						}
						break;
						
					default:
						break;
				}
			}
		}

		#region IOptionForm Members

		public EEGControls.ControlOptionButtons OptionButtons
		{
			get
			{
				return m_ControlOptionButtons;
			}
		}

		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			m_EegReportControl = eegReportControl;
			// Undo starts disabled every time the buttons are set up.
			m_ControlOptionButtons[EEGReportControl.TOptionButtons.Undo].Enabled = false;
		}
		#endregion

		public void Initialize(EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
			// The cast through object compiles for any parent type but throws at run time unless
			// the parent implements IOptionDoc; a null parent passes through as null.
			m_ControlOptionButtons.OptionDoc = (EEGReportControl.IOptionDoc)(object)m_ParentDoc;
		}

		private void m_TextNew_TextChanged(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				TextBox pTextBox = (TextBox)sender;
				// Comparison runs before the replacement, keyed by the text box's Name.
				m_ParentDoc.Compare(pTextBox.Name);
				EditorPhrases pEditor = m_ParentDoc as EditorPhrases;
				// SelectedIndex is -1 when no phrase is selected; the editor decides what that
				// means and whether the text counts as a change.
				if (pEditor.ReplacePhrase(m_ComboBoxPhrase.SelectedIndex, pTextBox.Text))
				{
					if (PhrasesChanged != null)
						PhrasesChanged();
				}
			}
		}

		#region Combo events
		private void m_ComboBoxPhrase_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				EditorPhrases pEditor = m_ParentDoc as EditorPhrases;
				// The combo index is passed as is, so it must match the order of the editor's
				// phrase list.
				pEditor.PhraseSelected(m_ComboBoxPhrase.SelectedIndex);
			}
		}

		private void m_ComboBoxReader_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				EditorPhrases pEditor = m_ParentDoc as EditorPhrases;
				// Choosing a reader goes through the editor, which owns the reader and phrase
				// lists.
				pEditor.SelectReaderByIndex(m_ComboBoxReader.SelectedIndex);
			}
		}
		#endregion

		#region ControlOptionButtons events
		private void m_ControlOptionButtons_OkClicked(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				// OK is forwarded only when the parent also implements IOptionDoc.
				EEGReportControl.IOptionDoc pDoc = m_ParentDoc as EEGReportControl.IOptionDoc;
				if (pDoc != null)
				{
					pDoc.ClickOk();
				}
			}
		
		}

		private void m_ControlOptionButtons_UndoClicked(object sender, System.EventArgs e)
		{
			if (m_ParentDoc != null)
			{
				EEGReportControl.IOptionDoc pDoc = m_ParentDoc as EEGReportControl.IOptionDoc;
				if (pDoc != null)
				{
					// Undo is forwarded the same way as OK.
					pDoc.ClickUndo();
				}
			}

		}
		#endregion

		private void m_TextNew_Enter(object sender, System.EventArgs e)
		{
			((System.Windows.Forms.TextBox)sender).SelectAll();
		}
	}
}
