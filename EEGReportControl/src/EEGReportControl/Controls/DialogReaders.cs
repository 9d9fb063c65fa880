/*
 * A modal dialog for choosing a report's first reader, second reader and institution through the
 * three combo boxes of a FormReaders panel. DialogReadersImpl keeps the current choice as two
 * reader IDs and an institution name. Initialize fills the combo lists, loads those fields through
 * LoadRecord and then pushes them into the combos. OK, from either the dialog button or the panel,
 * runs Store to turn the combo text back into IDs and a name, then SaveRecord; if either fails,
 * the dialog stays open. DialogReportReaders reads and writes a CReadersAndInstitution object in
 * LoadRecord and SaveRecord.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EegControls.enumType;
using EEGReportControl.Services;

#endregion

namespace EEGReportControl.Controls
{
    /// <summary>
    ///     Summary description for DialogReaders.
    /// </summary>
    public class DialogReadersImpl : Form
    {
        /// <summary>
        /// The panel whose combo Text values are read by Store and Compare and set by
        /// RefreshComboboxes.
        /// </summary>
        protected FormReaders formReaders;
        protected TextBox textBoxHelp;
        protected EegControls.CustomButton buttonOK;
        protected EegControls.CustomButton buttonCancel;
        private Container components;

        /// <summary>
        /// The last loaded or stored institution; an empty string means none.
        /// </summary>
        protected string m_InstitutionName;

        /// <summary>
        /// Reader IDs from the last load or store; -1 means no reader, and Compare shows that as
        /// "(None)".
        /// </summary>
        protected int m_FirstID;
        protected int m_SecondID;
        protected EegReportControl m_EegReportControl;
        /// <summary>
        /// Set by SetChanged(bool) on the first detected difference and cleared only by Undo.
        /// </summary>
        protected bool m_IsChanged;

        /// <summary>
        /// Passes the report control on to the panel and hides the panel's own title before the
        /// fields get their empty defaults.
        /// </summary>
        public DialogReadersImpl(EegReportControl eegReportControl)
        {
            InitializeComponent();
            m_EegReportControl = eegReportControl;
            formReaders.EegReportControl = m_EegReportControl;
            formReaders.HideTitle();
            m_InstitutionName = "";
            m_FirstID = -1;
            m_SecondID = -1;
        }

        /// <summary>
        /// m_EegReportControl stays null here, yet Compare and Store read it without a null check.
        /// </summary>
        public DialogReadersImpl()
        {
            InitializeComponent();
            m_InstitutionName = "";
            m_FirstID = -1;
            m_SecondID = -1;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (DialogReadersImpl));
            formReaders = new FormReaders();
            textBoxHelp = new TextBox();
            buttonOK = new EegControls.CustomButton();
            buttonCancel = new EegControls.CustomButton();
            SuspendLayout();
            // 
            // formReaders
            // 
            formReaders.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            formReaders.Location = new Point(0, 55);
            formReaders.Name = "formReaders";
            formReaders.Size = new Size(440, 321);
            formReaders.TabIndex = 0;
            formReaders.UndoClicked += new EventHandler(formReaders_UndoClicked);
            formReaders.OkClicked += new EventHandler(formReaders_OkClicked);
            // 
            // textBoxHelp
            // 
            textBoxHelp.AutoSize = false;
            textBoxHelp.BackColor = Color.FromArgb(255, 255, 192);
            textBoxHelp.Dock = DockStyle.Top;
            textBoxHelp.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            textBoxHelp.Location = new Point(0, 0);
            textBoxHelp.Multiline = true;
            textBoxHelp.Name = "textBoxHelp";
            textBoxHelp.Size = new Size(442, 55);
            textBoxHelp.TabIndex = 1;
            textBoxHelp.TabStop = false;
            textBoxHelp.Text = "";
            textBoxHelp.TextAlign = HorizontalAlignment.Center;
            // 
            // buttonOK
            // 
            buttonOK.AdjustImageLocation = new Point(0, 0);
            buttonOK.BtnShape = BtnShape.Rectangle;
            buttonOK.BtnStyle = BtnStyle.Flat;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.InnerColor1 = Color.FromArgb(250, 250, 248);
            buttonOK.InnerColor2 = Color.FromArgb(240, 240, 234);
            buttonOK.Location = new Point(160, 384);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(72, 24);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.AdjustImageLocation = new Point(0, 0);
            buttonCancel.BtnShape = BtnShape.Rectangle;
            buttonCancel.BtnStyle = BtnStyle.Flat;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.InnerColor1 = Color.FromArgb(250, 250, 248);
            buttonCancel.InnerColor2 = Color.FromArgb(240, 240, 234);
            buttonCancel.Location = new Point(240, 384);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(72, 24);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // DialogReadersImpl
            // 
            AutoScale = false;
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(442, 415);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(textBoxHelp);
            Controls.Add(formReaders);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon) (resources.GetObject("$this.Icon")));
            Name = "DialogReadersImpl";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Change Report Readers and Institution";
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The lists are filled before LoadFromDB, so the refresh calls it makes can select entries
        /// that already exist in the combos.
        /// </summary>
        public void Initialize()
        {
            UpdateLists();
            LoadFromDB();

            SetChanged();
            DialogResult = DialogResult.Cancel;
        }

        public virtual void ClickOk()
        {
            // buttonOK has already set DialogResult to OK, so a failed save sets it back to keep
            // the dialog open.
            if (!SaveToDB())
            {
                DialogResult = DialogResult.None;
                return;
            }

            // The panel's OkClicked path reaches this point without any button setting
            // DialogResult, so OK is set here and the form is closed explicitly.
            DialogResult = DialogResult.OK;
            Close();
        }

        public virtual void ClickUndo()
        {
            Undo();
        }

        /// <summary>
        /// Called when a combo loses focus; fldName must match one of the combo names that Compare
        /// handles.
        /// </summary>
        public virtual void ComboBoxLeave(string fldName)
        {
            Compare(fldName);
        }

        /// <summary>
        /// Always returns true, and Initialize ignores the result.
        /// </summary>
        private bool LoadFromDB()
        {
            LoadRecord();
            RefreshComboboxes();
            return true;
        }

        /// <summary>
        /// Store must run first, so that SaveRecord works with IDs resolved from the current combo
        /// text.
        /// </summary>
        private bool SaveToDB()
        {
            if (!Store())
            {
                return false;
            }
            return SaveRecord();
        }

        /// <summary>
        /// Refills the combos from the fields, which still hold the last loaded or stored values,
        /// so the user's unsaved combo edits are dropped.
        /// </summary>
        private void Undo()
        {
            RefreshComboboxes();
            m_IsChanged = false;
            SetChanged();
        }

        /// <summary>
        /// Maps the stored ID back to a display name and compares it with the combo text. For
        /// example, m_FirstID = -1 gives "(None)", so a combo showing "(None)" counts as unchanged.
        /// Returns whether this one field differs. Unknown names return false.
        /// </summary>
        public bool Compare(string fldName)
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
            {
                return false;
            }

            switch (fldName)
            {
                case "m_ComboBoxFirst":
                {
                    var index = readersArray.IndexByID(m_FirstID);
                    var name = index < 0 ? "(None)" : readersArray[index].FullNameFL;
                    return SetChanged(formReaders.m_ComboBoxFirst.Text != name);
                }

                case "m_ComboBoxSecond":
                {
                    var index = readersArray.IndexByID(m_SecondID);
                    var name = index < 0 ? "(None)" : readersArray[index].FullNameFL;
                    return SetChanged(formReaders.m_ComboBoxSecond.Text != name);
                }

                case "m_ComboBoxInstitution":
                {
                    return SetChanged(formReaders.m_ComboBoxInstitution.Text != m_InstitutionName);
                }
            }
            return false;
        }

        /// <summary>
        /// Only a false-to-true change raises the flag and calls SetChanged(); a false argument
        /// never clears it. The argument is returned unchanged.
        /// </summary>
        protected bool SetChanged(bool bChanged)
        {
            if (bChanged)
            {
                if (!m_IsChanged)
                {
                    m_IsChanged = bChanged;
                    SetChanged();
                }
            }
            return bChanged;
        }

        protected void SetChanged()
        {
        }

        protected virtual void LoadRecord()
        {
        }

        /// <summary>
        /// With no override, every OK fails and leaves the dialog open.
        /// </summary>
        protected virtual bool SaveRecord()
        {
            return false;
        }

        /// <summary>
        /// Pushes the stored IDs and institution name into the combos for selection.
        /// </summary>
        private void RefreshComboboxes()
        {
            formReaders.RefreshFirstReaderCombo(m_FirstID);
            formReaders.RefreshSecondReaderCombo(m_SecondID);
            formReaders.RefreshInstitutionCombo(m_InstitutionName);
        }

        /// <summary>
        ///     Store().
        /// </summary>
        private bool Store()
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
            {
                return false;
            }
            int index = readersArray.IndexByFullName(formReaders.m_ComboBoxFirst.Text);
            m_FirstID = index >= 0 ? readersArray[index].ID : -1;
            index = readersArray.IndexByFullName(formReaders.m_ComboBoxSecond.Text);

            m_SecondID = index >= 0 ? readersArray[index].ID : -1;
            InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
            if (institutionsArray == null)
            {
                return false;
            }
            index = institutionsArray.IndexByName(formReaders.m_ComboBoxInstitution.Text);
            // The stored name is taken from the array entry, not from the combo text.
            m_InstitutionName = index >= 0 ? institutionsArray[index].Name : "";
            return true;
        }

        /// <summary>
        /// Public so callers can reload the combo lists from the reporter's arrays.
        /// </summary>
        public void UpdateLists()
        {
            formReaders.UpdateFirstReaderList();
            formReaders.UpdateSecondReaderList();
            formReaders.UpdateInstitutionList();
        }

        /// <summary>
        /// The panel's OK and the dialog's OK button both end up in ClickOk.
        /// </summary>
        private void formReaders_OkClicked(object sender, EventArgs e)
        {
            ClickOk();
        }

        private void formReaders_UndoClicked(object sender, EventArgs e)
        {
            ClickUndo();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ClickOk();
        }

        /// <summary>
        /// The button's DialogResult gives Cancel; the stored fields are left as they were.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }


    /// <summary>
    ///     Summary description for DialogReportReaders.
    /// </summary>
    public class DialogReportReaders : DialogReadersImpl
    {
        /// <summary>
        /// The report's reader and institution object; SaveRecord edits its members in place.
        /// </summary>
        private readonly CReadersAndInstitution m_ReadersAndInstitution;

        private IContainer components;

        /// <summary>
        /// The base constructor and its InitializeComponent run first; this one then renames
        /// controls and sets the help text.
        /// </summary>
        public DialogReportReaders(EegReportControl eegReportControl,
                                   CReadersAndInstitution readersAndInstitution)
            : base(eegReportControl)
        {
            InitializeComponent();
            m_ReadersAndInstitution = readersAndInstitution;
            textBoxHelp.Text =
                "Use comboboxes to change report Reader(s) or Institution. It will not change default readers or institution. To change information about readers or institution in database use \"Edit\" buttons.";
            Text = "Change Report Readers and Institution";
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // formReaders
            // 
            formReaders.Name = "formReaders";
            // 
            // textBoxHelp
            // 
            textBoxHelp.Name = "textBoxHelp";
            // 
            // buttonOK
            // 
            buttonOK.Name = "buttonOK";
            // 
            // buttonCancel
            // 
            buttonCancel.Name = "buttonCancel";
            // 
            // DialogReportReaders
            // 
            AutoScale = false;
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(442, 415);
            Name = "DialogReportReaders";
        }

        #endregion

        /// <summary>
        /// Each reader is matched by full name to recover its ID; a null reader or a name not found
        /// gives -1. The institution name is copied without any lookup in the institutions array.
        /// </summary>
        protected override void LoadRecord()
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
            {
                return;
            }
            if (m_ReadersAndInstitution == null)
            {
                return;
            }
            var index = -1;
            if (m_ReadersAndInstitution.FirstReader != null)
                index = readersArray.IndexByFullName(m_ReadersAndInstitution.FirstReader.FullNameFL);
            m_FirstID = index >= 0 ? readersArray[index].ID : -1;
            index = -1;
            if (m_ReadersAndInstitution.SecondReader != null)
                index = readersArray.IndexByFullName(m_ReadersAndInstitution.SecondReader.FullNameFL);
            m_SecondID = index >= 0 ? readersArray[index].ID : -1;
            m_InstitutionName = "";
            if (m_ReadersAndInstitution.Institution != null)
                m_InstitutionName = m_ReadersAndInstitution.Institution.Name;
        }

        /// <summary>
        /// Copies first name, last name, degree and title from the chosen array entry into each
        /// reader object that already exists. An ID not found (such as -1) blanks these strings
        /// instead of removing the reader. A null reader object stays null even if a reader was
        /// chosen. Returns false only when the readers array or the record is missing.
        /// </summary>
        protected override bool SaveRecord()
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
            {
                return false;
            }
            if (m_ReadersAndInstitution == null)
            {
                return false;
            }
            if (m_ReadersAndInstitution.FirstReader != null)
            {
                var index = readersArray.IndexByID(m_FirstID);
                m_ReadersAndInstitution.FirstReader.FirstName = index >= 0 ? readersArray[index].FirstName : "";
                m_ReadersAndInstitution.FirstReader.LastName = index >= 0 ? readersArray[index].LastName : "";
                m_ReadersAndInstitution.FirstReader.Degree = index >= 0 ? readersArray[index].Degree : "";
                m_ReadersAndInstitution.FirstReader.Title = index >= 0 ? readersArray[index].Title : "";
            }
            if (m_ReadersAndInstitution.SecondReader != null)
            {
                var index = readersArray.IndexByID(m_SecondID);
                m_ReadersAndInstitution.SecondReader.FirstName = index >= 0 ? readersArray[index].FirstName : "";
                m_ReadersAndInstitution.SecondReader.LastName = index >= 0 ? readersArray[index].LastName : "";
                m_ReadersAndInstitution.SecondReader.Degree = index >= 0 ? readersArray[index].Degree : "";
                m_ReadersAndInstitution.SecondReader.Title = index >= 0 ? readersArray[index].Title : "";
            }
            if (m_ReadersAndInstitution.Institution != null)
            {
                // m_InstitutionName was set by Store, so it is either an array entry's name or an
                // empty string.
                m_ReadersAndInstitution.Institution.Name = m_InstitutionName;
            }
            return true;
        }
    }
}
