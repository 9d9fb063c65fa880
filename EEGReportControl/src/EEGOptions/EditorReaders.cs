/*
 * Edits the default first reader, second reader and institution held in the reporter's Defaults
 * record, through a FormReaders window whose three combo boxes it fills and reads. Load and Undo
 * pull the record from the database and select the stored entries in the combos. Save copies the
 * combo texts back into Defaults, writes the record, then copies the chosen names into the
 * reporter's Options. Each list is rebuilt with a "(None)" placeholder at index 0, which the
 * refresh methods select when an ID or name is not found. CreateEditor must run first, since most
 * methods reach the form through m_wndEditor.
 */
using System;
using System.Windows.Forms;

using EEGControls;
using EEGReportControl;
using EEGServices;

namespace EEGOptions
{
    /// <summary>
    /// Keeps no selection state of its own: stored values live in the reporter's Defaults, and
    /// pending ones live in the text of the form's combo boxes.
    /// </summary>
    public class  EditorReaders:  OptionEditorImpl, IDocReaders
    {
        public EditorReaders()
        {
            m_strName         = "Default Readers";
            m_NodeName        = "EEGOptions.EditorReaders";
            m_TreeIndex       =  1; // Index of the image used in tree view
            m_PrototypeName   =  101;
            m_tblArchive      = "tblDefaults";
        }
        //=====================================================================
        public  int     FirstID
        {
            // -1 marks no default first reader; callers pass it to IndexByID and treat a negative
            // index as the "(None)" case.
            get { return m_EegReportControl.EegReporter.Defaults.FirstReader == null ? -1 : m_EegReportControl.EegReporter.Defaults.FirstReader.ID; }
        }
        //=====================================================================
        public  string  FirstName
        {
            // Falls back to the same "(None)" text that the placeholder combo entries carry.
            get { return m_EegReportControl.EegReporter.Defaults.FirstReader == null ? "(None)" : m_EegReportControl.EegReporter.Defaults.FirstReader.FullName; }
        }
        //=====================================================================
        public  int     SecondID
        {
            get { return m_EegReportControl.EegReporter.Defaults.SecondReader == null ? -1 : m_EegReportControl.EegReporter.Defaults.SecondReader.ID; }
        }
        //=====================================================================
        public  string  SecondName
        {
            get { return m_EegReportControl.EegReporter.Defaults.SecondReader == null ? "(None)" : m_EegReportControl.EegReporter.Defaults.SecondReader.FullName; }
        }
        //=====================================================================
        public  string  InstitutionName
        {
            // Institutions are matched by name rather than ID, so this string is the key that
            // RefreshInstitutionCombo and Compare look up; with no institution it is "(None)".
            get { return m_EegReportControl.EegReporter.Defaults.Institution == null ? "(None)" : m_EegReportControl.EegReporter.Defaults.Institution.Name; }
        }
        //=====================================================================
        public override void Initialize()
        {
        }
        //=====================================================================
        public override bool Load()
        {
            // The record must be loaded before the combos are refreshed, because the refresh reads
            // FirstID, SecondID and InstitutionName from Defaults.
            LoadRecord();
            RefreshComboboxes();
            base.Load();
            return true;
        }
        //=====================================================================
        public override bool Save()
        {
            // Store copies the combo selections into Defaults before SaveRecord writes them;
            // reversing the two would persist the old values. Either one failing stops the save
            // before base.Save runs.
            if (!Store())
                return false;
            if (!SaveRecord(this.m_tblArchive))
                return false;

            // After Store, FirstID and SecondID reflect the new choices, so the names copied into
            // Options match what was just written. When a reader resolves to no index, its Last
            // option keeps its earlier value, while LastInstitution is always overwritten, with
            // "(None)" when there is no institution.
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray != null)
            {
                int index = readersArray.IndexByID(FirstID);
                if (index >= 0)
                {
                    CReader firstReader = readersArray[index];
                    m_EegReportControl.EegReporter.Options.LastFirstReader  = firstReader == null ? "" : firstReader.FullName;
                }
                index = readersArray.IndexByID(SecondID);
                if (index >= 0)
                {
                    CReader secondReader = readersArray[index];
                    m_EegReportControl.EegReporter.Options.LastSecondReader = secondReader == null ? "" : secondReader.FullName;
                }
                m_EegReportControl.EegReporter.Options.LastInstitution  = InstitutionName;
            }

            return base.Save();
        }
        //=====================================================================
        public override void Undo()
        {
            // Discards unsaved edits by reloading the stored record and reselecting its entries in
            // the combos.
            LoadRecord();
            RefreshComboboxes();
            base.Undo();
        }
        //=====================================================================
        public override void UpdateLists(TOptionUpdate updateWhat)
        {
            // Any other update kind leaves the lists as they are, even though UpdateLists also
            // rebuilds the institution combo.
            if (updateWhat == TOptionUpdate.All || updateWhat == TOptionUpdate.Readers)
                UpdateLists();
        }
        //=====================================================================
        public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
        {
            // The form receives this editor through Initialize. m_wndEditor is assigned before
            // base.CreateEditor runs, and the icon is then taken from image 1 of the form's image
            // list.
            FormReaders wndEditor = new FormReaders(eegReportControl);
            wndEditor.Initialize(this);
            m_wndEditor = wndEditor;
            base.CreateEditor(eegReportControl);
            m_Icon = (System.Drawing.Bitmap)((FormReaders)m_wndEditor).imageList1.Images[1];
        }
        //=====================================================================
        public override bool Compare(string name)
        {
            // Returns true when the named combo still shows the stored value, and passes the
            // opposite to SetChanged. Reader texts are compared in FullNameFL form, the format the
            // list methods write into the reader combos. An unknown name, or a missing readers or
            // institutions array, counts as unchanged.
            FormReaders f           = m_wndEditor as FormReaders;
            int         index       = -1;
            string      lbltext     = "";
            bool        hasChanged  = false;

            switch (name)
            {
                case "m_ComboBoxFirst":
                if (m_EegReportControl.EegReporter.ReadersArray != null)
                {
                    index   = m_EegReportControl.EegReporter.ReadersArray.IndexByID(FirstID);
                    // Example: if the stored first reader is not found in the array, the expected
                    // text is "(None)", so a combo showing any reader's name sets hasChanged.
                    lbltext = index < 0 ? "(None)" : m_EegReportControl.EegReporter.ReadersArray[index].FullNameFL;
                    if (f.m_ComboBoxFirst.Text != lbltext)
                        hasChanged  = true;
                }
                break;

                case "m_ComboBoxSecond":
                if (m_EegReportControl.EegReporter.ReadersArray != null)
                {
                    index   = m_EegReportControl.EegReporter.ReadersArray.IndexByID(SecondID);
                    lbltext = index < 0 ? "(None)" : m_EegReportControl.EegReporter.ReadersArray[index].FullNameFL;
                    if (f.m_ComboBoxSecond.Text != lbltext)
                        hasChanged  = true;
                }
                break;

                case "m_ComboBoxInstitution":
                if (m_EegReportControl.EegReporter.InstitutionsArray != null)
                {
                    index   = m_EegReportControl.EegReporter.InstitutionsArray.IndexByName(InstitutionName);
                    lbltext = index < 0 ? "(None)" : m_EegReportControl.EegReporter.InstitutionsArray[index].Name;
                    if (f.m_ComboBoxInstitution.Text != lbltext)
                        hasChanged  = true;
                }
                break;
            }

            SetChanged(hasChanged);
            return !hasChanged;
        }
        //=====================================================================
        public void FirstReaderSelected(int readerID)
        {
            // Does nothing until the form exists. The list is rebuilt first so the reader being
            // selected is among the combo items, and RefreshFirstReaderCombo then picks it by ID.
            FormReaders f = m_wndEditor as FormReaders;
            if (f == null)
                return;
            UpdateFirstReaderList();
            RefreshFirstReaderCombo(readerID);
        }
        //=====================================================================
        public void SecondReaderSelected(int readerID)
        {
            // Same sequence as FirstReaderSelected, applied to the second reader combo.
            FormReaders f = m_wndEditor as FormReaders;
            if (f == null)
                return;
            UpdateSecondReaderList();
            RefreshSecondReaderCombo(readerID);
        }
        //=====================================================================
        public void InstitutionSelected(string institutionName)
        {
            // Same sequence for the institution combo, with the institution looked up by name.
            FormReaders f = m_wndEditor as FormReaders;
            if (f == null)
                return;
            UpdateInstitutionList();
            RefreshInstitutionCombo(institutionName);
        }
        //=====================================================================
        private void LoadRecord()
        {
            // Without a database there is nothing to load, and Defaults keeps its in-memory
            // values.
            if (m_EegReportControl.EegReporter.Database == null)
                return;

            m_EegReportControl.EegReporter.Defaults.DBLoad();
        }
        //=====================================================================
        private bool SaveRecord(string tblName)
        {
            // Returns false when there is no Defaults object; otherwise the result of DBUpdate
            // decides whether Save continues.
            EegReporter reporter    = m_EegReportControl.EegReporter;
            CDefaults   defaults    = reporter.Defaults;
            if (defaults == null)
                return false;

            return defaults.DBUpdate();
        }
        //=====================================================================
        public void RefreshComboboxes()
        {
            // With no readers array nothing is refreshed, including the institution combo, and the
            // window is not invalidated.
            if (m_EegReportControl.EegReporter.ReadersArray == null)
                return;

            // Get the readers and institution from the defaults record
            RefreshFirstReaderCombo(FirstID);
            RefreshSecondReaderCombo(SecondID);
            RefreshInstitutionCombo(InstitutionName);
            // Repaints the editor so the new selections and photos show.
            m_wndEditor.Invalidate();
        }
        //=====================================================================
        private void RefreshFirstReaderCombo(int readerID)
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
                return;
            FormReaders form = m_wndEditor as FormReaders;
            if (form == null)
                return;

            try
            {
                // For a found reader, selects it, shows its photo or the form's not-available
                // image when BitmapFromPhoto returns null, and labels it as FullNameFL followed by
                // a comma and the degree.
                int index = readersArray.IndexByID(readerID);
                if (index >= 0)
                {
                    CReader reader          = readersArray[index];
                    form.m_ComboBoxFirst.SelectedItem   = reader;
                    System.Drawing.Bitmap bitMap       = EEGServicesUtil.BitmapFromPhoto(reader.Photo);
                    form.m_PictureBoxReader1.Image      = bitMap ?? form.m_PhotoNotAvailable;

                    form.m_PictureBoxReader1.Visible    = true;
                    form.m_LabelFirstReaderPhoto.Text   = reader == null ? "" : reader.FullNameFL + ", " + reader.Degree;
                    form.m_LabelFirstReaderPhoto.Visible= true;
                }
                else
                {
                    // Index 0 is the placeholder inserted by UpdateFirstReaderList. The photo and
                    // label are hidden so an earlier reader's picture does not stay on screen.
                    form.m_ComboBoxFirst.SelectedIndex  = 0; // First (None)
                    form.m_PictureBoxReader1.Visible    = false;
                    form.m_LabelFirstReaderPhoto.Visible= false;
                }
            }
            catch (Exception ex)
            {
                // Errors from the photo conversion or the combo updates are shown to the user
                // instead of propagating, and the combo keeps whatever state it reached.
                MessageBox.Show(ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        //=====================================================================
        private void RefreshSecondReaderCombo(int readerID)
        {
            ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
                return;

            FormReaders form = m_wndEditor as FormReaders;
            if (form == null)
                return;

            try
            {
                // Mirrors RefreshFirstReaderCombo, using the second reader's combo, picture box
                // and label.
                int index   = readersArray.IndexByID(readerID);
                if (index >= 0)
                {
                    CReader reader          = readersArray[index];
                    form.m_ComboBoxSecond.SelectedItem  = reader;
                    System.Drawing.Bitmap bitMap       = EEGServicesUtil.BitmapFromPhoto(reader.Photo);
                    form.m_PictureBoxReader2.Image      = bitMap ?? form.m_PhotoNotAvailable;

                    form.m_PictureBoxReader2.Visible    = true;
                    form.m_LabelSecondReaderPhoto.Text  = reader == null ? "" : reader.FullNameFL + ", " + reader.Degree;
                    form.m_LabelSecondReaderPhoto.Visible = true;
                }
                else
                {
                    form.m_ComboBoxSecond.SelectedIndex  = 0; // None
                    form.m_PictureBoxReader2.Visible     = false;
                    form.m_LabelSecondReaderPhoto.Visible= false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        //=====================================================================
        private void RefreshInstitutionCombo(string institutionName)
        {
            InstitutionsArray institutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
            if (institutionsArray == null)
                return;

            FormReaders form = m_wndEditor as FormReaders;
            if (form == null)
                return;
            
            try
            {
                // No picture or label belongs to the institution, so only the combo selection
                // changes here.
                int index = institutionsArray.IndexByName(institutionName);
                if (index >= 0)
                    form.m_ComboBoxInstitution.SelectedItem  = institutionsArray[index];
                else
                    form.m_ComboBoxInstitution.SelectedIndex = 0; // None
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Default Institution", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        //=====================================================================
        private bool Store()
        {
            // Resolves each combo's text back to an object by name, and a text that matches no
            // entry becomes null in Defaults. The readers are assigned before the institutions
            // array is checked, so a false return for a missing array still leaves the new readers
            // in Defaults.
            FormReaders     form            = m_wndEditor as FormReaders;
            ReadersArray    readersArray    = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray == null)
                return false;
            EEGServices.CDefaults defaults  = m_EegReportControl.EegReporter.Defaults;
            if (defaults == null)
                return false;

            int indexFirst  = readersArray.IndexByFullName(form.m_ComboBoxFirst.Text);
            defaults.FirstReader    = indexFirst < 0 ? null : readersArray[indexFirst];
            int indexSecond  = readersArray.IndexByFullName(form.m_ComboBoxSecond.Text);
            defaults.SecondReader   = indexSecond < 0 ? null : readersArray[indexSecond];
            InstitutionsArray institutions  = m_EegReportControl.EegReporter.InstitutionsArray;
            if (institutions == null)
                return false;
            int institutionIndex = institutions.IndexByName(form.m_ComboBoxInstitution.Text);
            defaults.Institution    = institutionIndex < 0 ? null : institutions[institutionIndex];
            return true;
        }
        //=====================================================================
        public void RefreshReaders()
        {
            // Rebuilds each reader list and reselects the stored default, so any unsaved choice in
            // those combos is replaced.
            UpdateFirstReaderList();
            RefreshFirstReaderCombo(FirstID);
            UpdateSecondReaderList();
            RefreshSecondReaderCombo(SecondID);
        }
        //=====================================================================
        public void RefreshInstitutions()
        {
            // Rebuilds the institution list and reselects the stored institution by name.
            UpdateInstitutionList();
            RefreshInstitutionCombo(InstitutionName);
        }
        //=====================================================================
        private void UpdateLists()
        {
            // Rebuilds all three lists but keeps each combo's current choice, rather than
            // reselecting the stored defaults.
            UpdateFirstReaderList();
            UpdateSecondReaderList();
            UpdateInstitutionList();
        }
        //=====================================================================
        private void UpdateFirstReaderList()
        {
            FormReaders         wndEditor   = (FormReaders)m_wndEditor;
            ComboBox            combo;
            ReadersArray        readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray != null)
            {
                // The placeholder with ID -1 goes in slot 0, which the refresh methods select when
                // there is no reader. A new instance is made on every rebuild.
                CReader       reader = new CReader(m_EegReportControl.EegReporter, -1, "(None)");
                combo = wndEditor.m_ComboBoxFirst;

                // The current selection is captured before Clear, which empties the items that the
                // selection refers to.
                int index = combo.SelectedIndex;
                CReader oldReader = index < 0 ? null : combo.SelectedItem as CReader;

                // BeginUpdate holds off repainting while the items are replaced. EndUpdate sits
                // after the try/catch, so it runs even when restoring the text fails.
                combo.BeginUpdate();

                combo.Items.Clear();
                combo.Items.Add(reader);
                foreach (CReader r in readersArray.List)
                    combo.Items.Add(r);

                try
                {
                    // With no earlier selection, the placeholder shows. If the earlier reader
                    // object is still in the list, its name is used; otherwise the same index is
                    // used, clamped to the last item. Example: index 5 was selected and the list
                    // now holds the placeholder plus three readers, so Count is 4 and the text
                    // comes from item 3, the last reader.
                    if (oldReader == null)
                    {
                        combo.Text = reader.FullName;
                    }
                    else
                    {
                        int i = combo.Items.IndexOf(oldReader); 
                        if (i >= 0)
                            combo.Text = oldReader.FullNameFL;
                        else if (index < combo.Items.Count)
                            combo.Text = ((CReader)combo.Items[index]).FullNameFL;
                        else
                            combo.Text = ((CReader)combo.Items[combo.Items.Count-1]).FullNameFL;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                combo.EndUpdate();
            }
        }
        //=====================================================================
        private void UpdateSecondReaderList()
        {
            // Same rebuild and restore as UpdateFirstReaderList, applied to the second reader
            // combo.
            FormReaders         wndEditor   = (FormReaders)m_wndEditor;
            ComboBox            combo;
            ReadersArray        readersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (readersArray != null)
            {
                CReader       reader = new CReader(m_EegReportControl.EegReporter, -1, "(None)");
                combo = wndEditor.m_ComboBoxSecond;

                int index           = combo.SelectedIndex;
                CReader oldReader   = index < 0 ? null : combo.SelectedItem as CReader;
                
                combo.BeginUpdate();

                combo.Items.Clear();
                combo.Items.Add(reader);
                foreach (CReader r in readersArray.List)
                    combo.Items.Add(r);

                try
                {
                    if (oldReader == null)
                    {
                        combo.Text = reader.FullName;
                    }
                    else
                    {
                        int i = combo.Items.IndexOf(oldReader); 
                        if (i >= 0)
                            combo.Text = oldReader.FullNameFL;
                        else if (index < combo.Items.Count)
                            combo.Text = ((CReader)combo.Items[index]).FullNameFL;
                        else
                            combo.Text = ((CReader)combo.Items[combo.Items.Count-1]).FullNameFL;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Default Readers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                combo.EndUpdate();
            }
        }
        //=====================================================================
        private void UpdateInstitutionList()
        {
            // Unlike the reader lists, this combo is cleared and refilled even when there is no
            // institutions array, which leaves only the "(None)" placeholder.
            FormReaders         wndEditor   = (FormReaders)m_wndEditor;
            CInstitution        institution = new CInstitution(m_EegReportControl.EegReporter, "(None)");
            ComboBox            combo       = wndEditor.m_ComboBoxInstitution;

            int index = combo.SelectedIndex;
            CInstitution oldInstitution = index < 0 ? null : combo.SelectedItem as CInstitution;
                
            combo.BeginUpdate();

            combo.Items.Clear();
            combo.Items.Add(institution);
            if (m_EegReportControl.EegReporter.InstitutionsArray != null)
                foreach (CInstitution newInstitution in m_EegReportControl.EegReporter.InstitutionsArray.List)
                    combo.Items.Add(newInstitution);

            try
            {
                // Restores the previous choice by the same rules as the reader lists, using Name
                // instead of FullNameFL.
                if (oldInstitution == null)
                {
                    combo.Text = institution.Name;
                }
                else
                {
                    int i = combo.Items.IndexOf(oldInstitution); 
                    if (i >= 0)
                        combo.Text = oldInstitution.Name;
                    else if (index < combo.Items.Count)
                        combo.Text = ((CInstitution)combo.Items[index]).Name;
                    else
                        combo.Text = ((CInstitution)combo.Items[combo.Items.Count-1]).Name;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Default Institution", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            combo.EndUpdate();
        }
    }
}
