/*
 * A user control that shows one reader's custom phrases: the reader's photo and name, a list of
 * phrases, the read-only original text and an editable new text. It acts as the view for an
 * EditorPhrases parent, which is handed in through Initialize and stored as an EditorImpl.
 * Selection changes, text edits, leaving the new-phrase box, both buttons and hiding the control
 * are all forwarded to that editor. Initialize must run before any of these handlers fire.
 * LockEvents and UnlockEvents detach and reattach the selection and text handlers, so the editor
 * can fill the controls without being called back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using EegControls;
using enumType = EegControls.enumType;
using EEGDatabase;
using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Options
{
	/// <summary>
	/// FormPhrases implementation.
	/// </summary>
	public class FormPhrases : System.Windows.Forms.UserControl , IEditorsForm
	{
		/// <summary>
		/// Parent editor
		/// </summary>
		private EditorImpl           m_ParentEditor;
		/// <summary>
		/// EegReportControl instance.
		/// </summary>
		private EegReportControl     m_EegReportControl;
		/// <summary>
		/// Not availale bitmap instance.
		/// </summary>
		internal  Bitmap            m_PhotoNotAvailable;
		/// <summary>
		/// The form's original caption.
		/// </summary>
		private string              m_FormCaption;

		private System.Windows.Forms.Label labelPhrase;
		private System.Windows.Forms.Label labelOriginal;
		private System.Windows.Forms.Label labeNew;
		private System.Windows.Forms.TextBox m_TextOrig;
		private System.Windows.Forms.PictureBox m_PictureBoxReader;
		private System.Windows.Forms.ImageList imageListJPG;
		private System.Windows.Forms.Label LabelPhrases;
		public System.Windows.Forms.TextBox m_TextNew;
		public System.Windows.Forms.ImageList imageList;
		private EegControls.CustomButton customButtonResetToDefault;
		private System.Windows.Forms.ComboBox m_ComboBoxPhrase;
		private System.Windows.Forms.TextBox m_TextBoxReader;
		private EegControls.CustomButton customButtonSetToOriginal;
		private System.Windows.Forms.Label Label;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Get the reader  TextBox control.
		/// </summary>
		public TextBox TextBoxReader
		{
			get
			{
				return m_TextBoxReader;
			}
		}
	
		/// <summary>
		/// Get the reader photo PictureBox control.
		/// </summary>
		public PictureBox PictureBoxReader
		{
			get
			{
				return m_PictureBoxReader;
			}
		}
		/// <summary>
		/// Get the original phrase textbox control.
		/// </summary>
		public TextBox TextBoxOriginal
		{
			get
			{
				return m_TextOrig;
			}
		}
		/// <summary>
		/// Get the new custom phrase's texbox control.
		/// </summary>
		public TextBox TextBoxNew
		{
			get
			{
				return m_TextNew;
			}
		}
		/// <summary>
		/// Get the phrase combo box control.
		/// </summary>
		public ComboBox ComboBoxPhrase
		{
			get
			{
				return m_ComboBoxPhrase;
			}
		}
		/// <summary>
		/// Get the EditorPhrases instance.
		/// </summary>
		public EditorPhrases EditorPhrases
		{
			get
			{
				// The cast throws InvalidCastException if the editor given to Initialize is not an
				// EditorPhrases. Before Initialize it yields null, so every handler that uses this
				// property would throw NullReferenceException.
				return (EditorPhrases)m_ParentEditor;
			}
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegReportControl">Parent EegReportControl.</param>
		public FormPhrases(EegReportControl eegReportControl)
		{
			this.InitializeComponent();
			m_EegReportControl = eegReportControl;
			// Keeps the designer's resource image as the fallback used by UpdateReaderOnForm when
			// a reader has no usable photo. It must come after InitializeComponent, which is what
			// loads that image.
			m_PhotoNotAvailable = (Bitmap)m_PictureBoxReader.Image;
			customButtonResetToDefault.BtnStyle = enumType.BtnStyle.MSOfficeXP;
			customButtonSetToOriginal.BtnStyle  = enumType.BtnStyle.MSOfficeXP;
		}

		/// <summary>
		/// Implement IDisposable interface.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates and lays out the form's controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPhrases));
			this.Label = new System.Windows.Forms.Label();
			this.labelPhrase = new System.Windows.Forms.Label();
			this.m_TextOrig = new System.Windows.Forms.TextBox();
			this.labelOriginal = new System.Windows.Forms.Label();
			this.labeNew = new System.Windows.Forms.Label();
			this.m_TextNew = new System.Windows.Forms.TextBox();
			this.LabelPhrases = new System.Windows.Forms.Label();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_PictureBoxReader = new System.Windows.Forms.PictureBox();
			this.imageListJPG = new System.Windows.Forms.ImageList(this.components);
			this.customButtonResetToDefault = new EegControls.CustomButton();
			this.m_ComboBoxPhrase = new System.Windows.Forms.ComboBox();
			this.m_TextBoxReader = new System.Windows.Forms.TextBox();
			this.customButtonSetToOriginal = new EegControls.CustomButton();
			this.SuspendLayout();
			// 
			// Label
			// 
			this.Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label.Location = new System.Drawing.Point(120, 56);
			this.Label.Name = "Label";
			this.Label.Size = new System.Drawing.Size(96, 16);
			this.Label.TabIndex = 58;
			this.Label.Text = "Current reader:";
			this.Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelPhrase
			// 
			this.labelPhrase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.labelPhrase.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelPhrase.Location = new System.Drawing.Point(16, 154);
			this.labelPhrase.Name = "labelPhrase";
			this.labelPhrase.Size = new System.Drawing.Size(128, 16);
			this.labelPhrase.TabIndex = 60;
			this.labelPhrase.Text = "Phrase to customize:";
			this.labelPhrase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_TextOrig
			// 
			this.m_TextOrig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_TextOrig.BackColor = System.Drawing.SystemColors.Info;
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
			this.m_TextNew.Leave += new System.EventHandler(this.m_TextNew_Leave);
			this.m_TextNew.Enter += new System.EventHandler(this.m_TextNew_Enter);
			// 
			// LabelPhrases
			// 
			this.LabelPhrases.BackColor = System.Drawing.Color.SlateBlue;
			this.LabelPhrases.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelPhrases.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelPhrases.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelPhrases.ForeColor = System.Drawing.Color.Gainsboro;
			this.LabelPhrases.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelPhrases.Location = new System.Drawing.Point(0, 0);
			this.LabelPhrases.Name = "LabelPhrases";
			this.LabelPhrases.Size = new System.Drawing.Size(456, 24);
			this.LabelPhrases.TabIndex = 66;
			this.LabelPhrases.Text = "Custom phrases";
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
			// customButtonResetToDefault
			// 
			this.customButtonResetToDefault.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.customButtonResetToDefault.BtnShape = EegControls.enumType.BtnShape.Standard;
			this.customButtonResetToDefault.BtnStyle = EegControls.enumType.BtnStyle.MSOfficeXP;
			this.customButtonResetToDefault.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.customButtonResetToDefault.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.customButtonResetToDefault.Location = new System.Drawing.Point(16, 408);
			this.customButtonResetToDefault.Name = "customButtonResetToDefault";
			this.customButtonResetToDefault.Size = new System.Drawing.Size(112, 23);
			this.customButtonResetToDefault.TabIndex = 70;
			this.customButtonResetToDefault.Text = "Reset to default";
			this.customButtonResetToDefault.Click += new System.EventHandler(this.customButtonResetToDefault_Click);
			// 
			// m_ComboBoxPhrase
			// 
			this.m_ComboBoxPhrase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ComboBoxPhrase.Location = new System.Drawing.Point(120, 152);
			this.m_ComboBoxPhrase.Name = "m_ComboBoxPhrase";
			this.m_ComboBoxPhrase.Size = new System.Drawing.Size(320, 21);
			this.m_ComboBoxPhrase.TabIndex = 72;
			this.m_ComboBoxPhrase.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.m_ComboBoxPhrase.SelectedIndexChanged += new System.EventHandler(this.m_ComboBoxPhrase_SelectedIndexChanged);
			// 
			// m_TextBoxReader
			// 
			this.m_TextBoxReader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextBoxReader.BackColor = System.Drawing.SystemColors.Info;
			this.m_TextBoxReader.Location = new System.Drawing.Point(120, 72);
			this.m_TextBoxReader.Name = "m_TextBoxReader";
			this.m_TextBoxReader.ReadOnly = true;
			this.m_TextBoxReader.Size = new System.Drawing.Size(320, 20);
			this.m_TextBoxReader.TabIndex = 74;
			this.m_TextBoxReader.Text = "";
			// 
			// customButtonSetToOriginal
			// 
			this.customButtonSetToOriginal.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.customButtonSetToOriginal.BtnShape = EegControls.enumType.BtnShape.Standard;
			this.customButtonSetToOriginal.BtnStyle = EegControls.enumType.BtnStyle.MSOfficeXP;
			this.customButtonSetToOriginal.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
			this.customButtonSetToOriginal.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
			this.customButtonSetToOriginal.Location = new System.Drawing.Point(128, 408);
			this.customButtonSetToOriginal.Name = "customButtonSetToOriginal";
			this.customButtonSetToOriginal.Size = new System.Drawing.Size(112, 23);
			this.customButtonSetToOriginal.TabIndex = 75;
			this.customButtonSetToOriginal.Text = "Set to Original";
			this.customButtonSetToOriginal.Click += new System.EventHandler(this.customButtonSetToOriginal_Click);
			// 
			// FormPhrases
			// 
			this.Controls.Add(this.customButtonSetToOriginal);
			this.Controls.Add(this.m_TextBoxReader);
			this.Controls.Add(this.m_ComboBoxPhrase);
			this.Controls.Add(this.customButtonResetToDefault);
			this.Controls.Add(this.m_PictureBoxReader);
			this.Controls.Add(this.LabelPhrases);
			this.Controls.Add(this.labeNew);
			this.Controls.Add(this.m_TextNew);
			this.Controls.Add(this.labelOriginal);
			this.Controls.Add(this.m_TextOrig);
			this.Controls.Add(this.labelPhrase);
			this.Controls.Add(this.Label);
			this.Name = "FormPhrases";
			this.Size = new System.Drawing.Size(456, 448);
			this.VisibleChanged += new System.EventHandler(this.FormPhrases_VisibleChanged);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		/// <returns></returns>
		public bool OnShow()
		{
			// The editor fills the controls first, and only then is focus put on the phrase list.
			this.EditorPhrases.UpdateEditorFormControls();
			this.ActiveControl = m_ComboBoxPhrase;
			
			RecordStatus recordStatus = EditorPhrases.PhrasesTransaction.RecordStatus;
			// The new phrase can be edited only when the phrases transaction has a record status
			// that is not INVALID. A missing status is treated the same as INVALID.
			if(recordStatus == null || recordStatus.RecordStatusEnum == RecordStatusEnum.INVALID)
				m_TextNew.ReadOnly = true;
			else
				m_TextNew.ReadOnly = false;
			return false;
		}

		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		/// <param name="sender"></param>
		public void OnChangeControl(Control sender)
		{
			this.ActiveControl = sender;
		}

		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return && e.Modifiers == 0)
			{
				// Navigation depends on the Name strings assigned in InitializeComponent, so
				// renaming a control silently stops Enter from moving focus. Enter is handled only
				// when no modifier key is held: it moves from the phrase list to the new-phrase
				// box, and from that box it asks the parent editor to handle leaving the last
				// control.
				switch(ActiveControl.Name)
				{
					case "m_ComboBoxReader":
						m_ComboBoxPhrase.Select();
						break;
					case "m_ComboBoxPhrase":
						m_TextNew.Select();
						break;
					case "m_TextNew":

						if(m_ParentEditor != null)
							m_ParentEditor.LastControlLeave();
						break;
				}
			}
		}
		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		/// <param name="parentEditor"></param>
		public void Initialize(EditorImpl parentEditor)
		{
			m_ParentEditor       = parentEditor;
			// Drops every "&" from the editor's name, so "&Phrases" becomes "Phrases". The cleaned
			// name is kept as the base caption.
			LabelPhrases.Text  = m_ParentEditor.Name.Replace("&", "");
			m_FormCaption      = LabelPhrases.Text;
		}

		/// <summary>
		/// Spiecial method to update reader.
		/// </summary>
		public void UpdateReaderOnForm()
		{
			CReader reader = EditorPhrases.SelectedReader;
			// With no selected reader, the photo, caption and name box keep whatever they showed
			// before.
			if(reader == null)
				return;
			Bitmap photoBitmap = EEGServicesUtil.BitmapFromPhoto(reader.Photo);
			// BitmapFromPhoto returning null falls back to the image saved in the constructor.
			m_PictureBoxReader.Image = photoBitmap != null ? photoBitmap : m_PhotoNotAvailable;
			// The caption is rebuilt from the stored base caption, so repeated calls give "Phrases
			// for <name>" rather than a growing chain of " for " suffixes.
			LabelPhrases.Text      = m_FormCaption + " for " + reader.FullNameFL;
			TextBoxReader.Text     = reader.FullNameFLD;
			m_TextBoxReader.Text   = reader.FullNameFLD;
		}
		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		public void LockEvents()
		{
			// Removing a freshly created delegate works because delegates compare equal by target
			// and method. Calls must be paired with UnlockEvents: each UnlockEvents adds one more
			// subscription, so unmatched calls make the handlers fire more than once.
			m_ComboBoxPhrase.SelectedIndexChanged -= new System.EventHandler(this.m_ComboBoxPhrase_SelectedIndexChanged);
			m_TextNew.TextChanged -= new System.EventHandler(this.m_TextNew_TextChanged);
		}

		/// <summary>
		/// Implement IEditorForm interface.
		/// </summary>
		public void UnlockEvents()
		{
			m_ComboBoxPhrase.SelectedIndexChanged += new System.EventHandler(this.m_ComboBoxPhrase_SelectedIndexChanged);
			m_TextNew.TextChanged += new System.EventHandler(this.m_TextNew_TextChanged);
		}
		/// <summary>
		/// Notifies the editor that the new phrase text changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_TextNew_TextChanged(object sender, EventArgs e)
		{
			// Fires on every text change, including each keystroke, unless LockEvents is in
			// effect.
			EditorPhrases.PhraseChanged();
		}
		/// <summary>
		/// Notifies the editor that another phrase was selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_ComboBoxPhrase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when no item is selected, and that value is passed on unchanged.
			EditorPhrases.PhraseSelected(ComboBoxPhrase.SelectedIndex);
		}

		private void m_TextNew_Enter(object sender, System.EventArgs e)
		{

		}
		/// <summary>
		/// Resets the selected phrase to its default.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void customButtonResetToDefault_Click(object sender, System.EventArgs e)
		{
			EditorPhrases.SetPhraseToDefault();
		}

		/// <summary>
		/// Sets the selected phrase to its original text.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void customButtonSetToOriginal_Click(object sender, System.EventArgs e)
		{
			EditorPhrases.SetPhraseToOriginal();
		}
		/// <summary>
		/// Saves the phrases when the form is hidden.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormPhrases_VisibleChanged(object sender, System.EventArgs e)
		{
			// VisibleChanged fires both when the control is shown and when it is hidden. Only the
			// hide transition saves.
			if(!Visible)
				EditorPhrases.Save();
		}
		/// <summary>
		/// Applies the form's changes when the new phrase box loses focus.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_TextNew_Leave(object sender, System.EventArgs e)
		{
			// Edits to the new phrase are pushed to the editor when focus leaves the box, not
			// while typing.
			EditorPhrases.ApplyFormChanges();
		}
	}
}
