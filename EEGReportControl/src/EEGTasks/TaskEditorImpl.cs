/*
 * Base behaviour for a task editor panel that loads one section of an EEG archive record into its
 * form, saves it back, and keeps the task buttons and the task list in step with its changed
 * state. Load either checks the archive table for the EEG name and calls the overridable
 * LoadRecord, or fills defaults through LoadRecordFromClient, and then ends with Refresh and
 * LoadFinalize. Save chooses Insert or Update by the same existence test and ends with
 * SaveFinalize. Subclasses do the real reading and writing by overriding LoadRecord, Insert,
 * Update and SetDefaultValues, whose base versions return false or do nothing. m_IsLoading is set
 * for the length of a load and stops Undo, Reset and Store from refilling the report document
 * meanwhile.
 */
using System;
using System.Windows.Forms;
using EEGServices;
using EEGReportControl;
using EEGControls;

namespace EEGTasks
{
    public class TaskEditorImpl : EditorImpl
    {
        protected bool          m_IsEmptyRecord = false;
        protected bool          m_IsChanged = false;
        protected bool          m_Done = false;
        protected bool          m_HasLocationCombo = false;
        protected bool          m_ReloadLocationCombo = false;
        protected bool          m_IsLoading = false;

        public TaskEditorImpl()
        {
        }

        public EegReportControl EegReportControl
        {
            get { return m_EegReportControl; }
        }

        // Returns true if there is no data saved for this section
        public bool IsEmptyRecord
        {
            get { return m_IsEmptyRecord; }
        }

        // While panels are loading, no need to activate buttons on change
        public bool IsLoading
        {
            get { return m_IsLoading; }
            set { m_IsLoading = value; }
        }

        public bool HasLocationCombo
        {
            get { return m_HasLocationCombo; }
            set { m_HasLocationCombo = value; }
        }

        // Combo Identifiers have to be reloaded after DONE button is pressed (adding new records)
        public bool ReloadLocationCombo
        {
            get { return m_ReloadLocationCombo; }
            set { m_ReloadLocationCombo = value; }
        }

        // Sets the common behaviour / display of the control task buttons
        public virtual void SetupButtons()
        {
            if (m_wndEditor == null) 
                return;
            
            if (m_wndEditor is ITaskForm)
                ((ITaskForm) (m_wndEditor)).SetupButtons(m_EegReportControl);
        }

        // Sets the behaviour of the MORE button
        public void SetupMoreButton()
        {
            if (m_wndEditor == null) 
                return;

            if (!(m_wndEditor is ITaskForm))
                return;

            ControlTaskButtons ctlButtons = ((ITaskForm)(m_wndEditor)).TaskButtons;

            // Looks for the editor of the same prototype with the next sample number, so Sample 2
            // looks for 3; More is shown only if that editor exists and is currently hidden.
            EditorsArray EditorsArray = m_EegReportControl.TasksArray;
            EditorImpl objEdit = EditorsArray.EditorByPrototypeID (
                PrototypeName, NodeType.Leaf, Sample + 1, false);
            bool bShowMore = false;

            if (objEdit != null) 
                bShowMore = !objEdit.Visible;
                
            Button btnDonePlus = ctlButtons[TTaskButtons.More];
            btnDonePlus.Visible =  bShowMore;
            ctlButtons.Adjust();
        }

        // This function is called to load the current task with
        // data contained in an Archive record identified by 
        // eegName (bFromDB = true) or with data contained in program itself
        public virtual bool Load(string eegName, bool bFromDB)
        {
            // A database load with no EEG name returns false before m_IsLoading is set, so no
            // refresh or finalize takes place.
            if (bFromDB) 
            {
                if (eegName == null || eegName == "")
                    return false;
            }

            m_IsLoading = true;
            bool bResult = false;

            if (bFromDB)
            {
                // With no transaction the record is loaded without the existence test. Single
                // quotes in the name are doubled for the SQL literal, so A'B becomes 'A''B'. A
                // name absent from the archive marks the record empty and leaves the result false.
                if (m_EegReportControl.TransactionEEG == null || m_EegReportControl.TransactionEEG.ExistsInDataSet (m_tblArchive, 
                        m_EegReportControl.EegReporter.Defaults.EEG_or_EMU, "'" + eegName.Replace("'", "''") + "'"))
                {
                    m_IsEmptyRecord = false;
                    bResult = LoadRecord(eegName);
                }
                else
                    m_IsEmptyRecord = true;
            } 
            else
                bResult = LoadRecordFromClient();

            // Refresh and LoadFinalize run on every path past the name check, so the flags and
            // visibility are reset even when loading failed.
            Refresh();
            LoadFinalize();
            return bResult;
        }

        // Saves all the data in the resource editor
        public virtual bool Save(string eegName)
        {
            if (eegName == null || eegName == "")
                return false;

            bool bResult = false;
            // Unlike Load, this expects TransactionEEG to be set; the name of the key column comes
            // from the reporter defaults.
            string keyFieldName = m_EegReportControl.EegReporter.Defaults.EEG_or_EMU;
            if (!m_EegReportControl.TransactionEEG.ExistsInDataSet(m_tblArchive,
                    keyFieldName, "'" + eegName.Replace("'", "''") + "'"))
                bResult = Insert(m_tblArchive, keyFieldName, eegName);
            else
                bResult = Update(m_tblArchive, keyFieldName, eegName);
            // A hidden editor keeps its empty flag even after a successful save, and SaveFinalize
            // runs whether or not the write succeeded.
            if (bResult && Visible)
                m_IsEmptyRecord = false;

            SaveFinalize();
            return bResult;
        }

        // Reset control and report fields with data contained in EegReportControl.EegData
        // if not loading (m_IsLoading = false), also regenerate and fill report document
        public virtual void Undo()
        {
            m_IsChanged = false;	
            SetChanged();
            if (!m_IsLoading)
            {
                // Identification fields are filled first without regeneration, then derivatives
                // with regeneration; Reset below takes the same steps.
                m_EegReportControl.EegReport.FillReportDocument (TFillMode.IdentificationAll, TRegenerateEegReport.No);
                m_EegReportControl.EegReport.FillReportDocument (TFillMode.Derivatives, TRegenerateEegReport.Yes);
            }
        }

        // Resets all the matters with current Eeg, leave values in EegReportControl.EegData
        // if not loading (m_IsLoading = false), also regenerate and fill report document
        public virtual void Reset()
        {
            m_IsChanged = false;	
            SetChanged();
            if (!m_IsLoading)
            {
                m_EegReportControl.EegReport.FillReportDocument (TFillMode.IdentificationAll, TRegenerateEegReport.No);
                m_EegReportControl.EegReport.FillReportDocument (TFillMode.Derivatives, TRegenerateEegReport.Yes);
            }
        }

        // Manages advance to next control when leaving last form control
        public override void LastControlLeave()
        {
            // The cast has no type check, so here the editor window must implement ITaskForm,
            // unlike in SetupButtons and SetChanged, which test first.
            ITaskForm objITaskForm = (ITaskForm)m_wndEditor;
            ControlTaskButtons ctlButtons = objITaskForm.TaskButtons;
            ((UserControl) (ctlButtons)).Select();
            
            Button btnNext = ctlButtons[TTaskButtons.Next];
            if (btnNext != null)
            {
                // The task list moves to the next task only when a Next button exists.
                btnNext.Select();
                if (m_EegReportControl.TasksArray != null)
                    m_EegReportControl.TasksArray.Next();
            }
        }

        protected virtual bool LoadRecord(string eegName)
        {
            return false;
        }

        // Used for tasks not found in EEG (maybe read from ASCII file)
        protected virtual bool LoadRecordFromClient()
        {
            SetDefaultValues();
            return true;
        }

        protected virtual void SetDefaultValues()
        {
        }

        protected virtual bool Insert(string tblName, string keyFieldName, string eegName)
        {
            return false;
        }

        protected virtual bool Update(string tblName, string keyFieldName, string eegName)
        {
            return false;
        }

        public virtual void Refresh()
        {
            // m_wndEditor is used without a null check, so Refresh, and Load through it, need the
            // editor window to exist.
            m_wndEditor.Invalidate();
        }

        public virtual bool Store()
        {
            // Skips the refill while loading but still reports success.
            if (!m_IsLoading)
            {
                m_EegReportControl.EegReport.FillReportDocument (TFillMode.Derivatives, TRegenerateEegReport.Yes);
            }
            return true;
        }
        
        protected bool SetChanged(bool bChanged)
        {
            // Passing true marks the whole task list as changed, but passing false never clears
            // that flag; it only resets this editor's own state.
            if (bChanged)
                m_EegReportControl.TasksArray.ReportDataChanged = true;
            
			m_IsChanged = bChanged;
            SetChanged();
            return bChanged;
        }
        
        private bool SetChanged()
        {
            // Without an editor window nothing is updated, not even this editor's entry in the
            // task list.
            if (m_wndEditor == null) 
                return m_IsChanged;
                
            ITaskForm objITaskForm = (m_wndEditor is ITaskForm) 
                ? (ITaskForm)m_wndEditor : null;
            ControlTaskButtons btnPanel = (objITaskForm != null) 
                ? objITaskForm.TaskButtons : null;

            if (btnPanel != null)
            {
                Button btn = btnPanel[TTaskButtons.Undo];
                // Undo and Done are enabled exactly while this editor has unsaved changes.
                btn.Enabled = m_IsChanged;
                btn = btnPanel[TTaskButtons.Done];
                btn.Enabled = m_IsChanged;
            }
            
            if (m_EegReportControl.TasksArray != null) 
            {
                EditorsArray TasksArray = m_EegReportControl.TasksArray;
                // This editor's entry in the task list is found by prototype name, leaf type and
                // m_Sample, and is then given the changed flag.
                int nIndex = TasksArray.IndexByPrototypeID (
                    PrototypeName, NodeType.Leaf, m_Sample, false);
                TasksArray.SetChanged (nIndex, m_IsChanged);
            }
            
            return m_IsChanged;
        }

        protected void LoadFinalize()
        {
            m_IsChanged = false;	
            m_Done = false;
            SetChanged (false);
            // The editor is visible when it is not hidden and is either the first sample or holds
            // data: sample 1 with an empty record shows, while sample 2 with an empty record stays
            // hidden.
            Visible = (!Hidden && (Sample <= 1 || !m_IsEmptyRecord));
            // Cleared last, so the whole finalize runs while the editor still counts as loading.
            m_IsLoading = false;
        }
        
        protected void SaveFinalize()
        {
            m_IsChanged = false;	
            // m_Done marks a completed save; unlike LoadFinalize, this leaves m_IsLoading as it
            // is.
            m_Done = true;
            SetChanged (false);
            Visible = (!Hidden && (Sample <= 1 || !m_IsEmptyRecord));
        }
    }
}
