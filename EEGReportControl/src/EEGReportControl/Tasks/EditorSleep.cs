/*
 * Edits the sleep findings of an EEG report as 21 boolean flags, moving them between FormSleep's
 * check boxes, an EditorSleepParams object and the tblSleep table. CreateEditor must run before
 * the form-facing methods, since CopyParamsFromForm and RefreshEditorForm cast m_editorForm to
 * FormSleep. LoadRecordFromDB reads a row through the report's TransactionEEG into Params, or
 * blanks every value when no row comes back. Insert and Update write the same flags back with
 * hand-built SQL and a DateModified stamp. Three database columns are named differently from their
 * parameters, so the column-to-property pairing is kept by hand in the load, insert and update
 * paths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EEGReportControl.Controls;
using EegControls;

namespace EEGReportControl.Tasks
{
    public class EditorSleep : TaskEditorImpl
    {
        /// <summary>
        /// Casts the editor's CurrentParams to EditorSleepParams; an object of another type makes
        /// the getter throw InvalidCastException, and a null CurrentParams yields null, which
        /// RefreshEditorForm checks for.
        /// </summary>
        public EditorSleepParams Params
        {
            get { return (EditorSleepParams)this.CurrentParams; }
        }

        /// <summary>
        /// Records EditorSleepParams as the params type, the same type the Params getter casts to,
        /// and tblSleep as the archive table.
        /// </summary>
        public EditorSleep()
        {
            m_EditorName = "Sleep";
            m_Name = "&Sleep";
            m_TreeIndex = 11;

            m_tblArchive = "tblSleep";
            m_EditorParamsType = typeof(EditorSleepParams);
        }

        /// <summary>
        /// Steps the editor's params stack back one entry and redraws the form; when Prev reports
        /// nothing to step back to, nothing changes. Once the stack is back at index 0 the editor
        /// is marked unchanged, so undoing every edit clears the changed state.
        /// </summary>
        public override void Undo()
        {
            if (!m_ParamsStack.Prev())
                return;
            this.RefreshEditorForm();

            if (m_ParamsStack.Index == 0)
                SetChanged(false);
        }

        /// <summary>
        /// The base setup runs first; the FormSleep is then built with this editor and kept as
        /// m_editorForm, and the icon is the first image in the form's imageList1.
        /// </summary>
        public override void CreateEditor(EegReportControl eegReportControl, object editorsContainer)
        {
            base.CreateEditor(eegReportControl, editorsContainer);
            FormSleep editor = new FormSleep(this);
            this.m_editorForm = editor;
            this.m_Icon = (Bitmap)editor.imageList1.Images[0];
        }

        /// <summary>
        /// Undo is enabled only while the params stack index is above 0, the same point at which
        /// Undo stops marking the editor as changed.
        /// </summary>
        public override void SetupEditorToolbar()
        {
            m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevDoneUndo;
            m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = m_ParamsStack.Index > 0;
        }

        /// <summary>
        /// Copies each check box into its flag; Dysmature is the one flag whose check box is
        /// checkBoxDynamicPattern. If m_editorForm is not a FormSleep, the as-cast gives null and
        /// the first access throws NullReferenceException.
        /// </summary>
        public override void CopyParamsFromForm()
        {
            FormSleep editor = m_editorForm as FormSleep;

            Params.DrowsinessPresent = editor.checkBoxDrowsiness.Checked;
            Params.AbnormalCycling = editor.checkBoxAbnormalCycling.Checked;
            Params.ActiveSleep = editor.checkBoxActiveSleep.Checked;
            Params.CentralSlow = editor.checkBoxCentralSlow.Checked;
            Params.DeltaBrushes = editor.checkBoxDeltaBrushes.Checked;
            Params.Dysmature = editor.checkBoxDynamicPattern.Checked;
            Params.Hypnogogic = editor.checkBoxHypnogogic.Checked;
            Params.Hypnopompic = editor.checkBoxHypnopompic.Checked;
            Params.KComplexes = editor.checkBoxKComplexes.Checked;
            Params.POSTs = editor.checkBoxPOSTs.Checked;
            Params.SleepPresent = editor.checkBoxSleep.Checked;
            Params.Spindles = editor.checkBoxSpindles.Checked;
            Params.SpindlesL = editor.checkBoxSpindlesL.Checked;
            Params.SpindlesR = editor.checkBoxSpindlesR.Checked;
            Params.SpindlesShifting = editor.checkBoxSpindlesShifting.Checked;
            Params.TraceAlternant = editor.checkBoxTraceAlternant.Checked;
            Params.TraceDiscontinu = editor.checkBoxTraceDiscontinu.Checked;
            Params.VertexWaves = editor.checkBoxVertexWaves.Checked;
            Params.VertexWavesDecreasedL = editor.checkBoxVertexWavesDecreasedL.Checked;
            Params.VertexWavesDecreasedR = editor.checkBoxVertexWavesDecreasedR.Checked;
            Params.VertexWavesShifting = editor.checkBoxVertexWavesShifting.Checked;
        }

        /// <summary>
        /// Returns false without touching Params when there is no database or the report has no
        /// tasks array. Otherwise it returns true whether or not a row was read, so true does not
        /// mean a record was found.
        /// </summary>
        protected override bool LoadRecordFromDB(string eegName)
        {
            if (m_EegReportControl.EegReporter.Database == null
                || m_EegReport.TasksArray == null)
                return false;

            // When GetData yields a row, each flag is read by column name. Columns Vertex,
            // VertexWavesL and VertexWavesR feed VertexWaves, VertexWavesDecreasedL and
            // VertexWavesDecreasedR; every other column shares its property's name.
            if(m_EegReport.TransactionEEG.GetData())
            {
                Params.DrowsinessPresent = m_EegReport.TransactionEEG.BoolByName("DrowsinessPresent");
                Params.SleepPresent = m_EegReport.TransactionEEG.BoolByName("SleepPresent");
                Params.CentralSlow = m_EegReport.TransactionEEG.BoolByName("CentralSlow");
                Params.POSTs = m_EegReport.TransactionEEG.BoolByName("POSTs");
                Params.VertexWaves = m_EegReport.TransactionEEG.BoolByName("Vertex");
                Params.KComplexes = m_EegReport.TransactionEEG.BoolByName("KComplexes");
                Params.Spindles = m_EegReport.TransactionEEG.BoolByName("Spindles");
                Params.SpindlesL = m_EegReport.TransactionEEG.BoolByName("SpindlesL");
                Params.SpindlesR = m_EegReport.TransactionEEG.BoolByName("SpindlesR");
                Params.SpindlesShifting = m_EegReport.TransactionEEG.BoolByName("SpindlesShifting");
                Params.VertexWavesDecreasedL = m_EegReport.TransactionEEG.BoolByName("VertexWavesL");
                Params.VertexWavesDecreasedR = m_EegReport.TransactionEEG.BoolByName("VertexWavesR");
                Params.VertexWavesShifting = m_EegReport.TransactionEEG.BoolByName("VertexWavesShifting");
                Params.Hypnogogic = m_EegReport.TransactionEEG.BoolByName("Hypnogogic");
                Params.Hypnopompic = m_EegReport.TransactionEEG.BoolByName("Hypnopompic");
                Params.DeltaBrushes = m_EegReport.TransactionEEG.BoolByName("DeltaBrushes");
                Params.AbnormalCycling = m_EegReport.TransactionEEG.BoolByName("AbnormalCycling");
                Params.TraceAlternant = m_EegReport.TransactionEEG.BoolByName("TraceAlternant");
                Params.ActiveSleep = m_EegReport.TransactionEEG.BoolByName("ActiveSleep");
                Params.TraceDiscontinu = m_EegReport.TransactionEEG.BoolByName("TraceDiscontinu");
                Params.Dysmature = m_EegReport.TransactionEEG.BoolByName("Dysmature");
            }
            else
                Params.ResetParamsToEmpty(); // Set the params to be NULL

            // Runs after both branches, so the reader is closed whether or not a row was read,
            // before the two save calls.
            m_EegReport.TransactionEEG.CloseReader();

            SaveItemsToArchived();
            SaveItemsToGenerate();

            return true;
        }
        /// <summary>
        /// Fills only values left null or empty, such as those blanked when no row was found, from
        /// the defaults; values read from the database stay as they are.
        /// </summary>
        protected override void ResetToDefaultsIfEmpty()
        {
            Params.SetEmptyParamsToDefaults();
        }
        /// <summary>
        /// Unlike ResetToDefaultsIfEmpty, this replaces every value with the defaults and then
        /// redraws the form.
        /// </summary>
        protected override void ResetToDefaults()
        {
            Params.ResetParamsToDefaults();
            this.RefreshEditorForm();
        }

        /// <summary>
        /// Adds a row keyed by eegName. The key column is keyFieldName, and only a null
        /// keyFieldName falls back to the reporter's Defaults.EEG_or_EMU.
        /// </summary>
        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            string nameField = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;

            bool rez = false;
            DateTime curTm = DateTime.Now;

            // The column list and the value list must stay in the same order: the key, 21 flags,
            // then DateModified. bool.ToString gives "True" or "False", which go in unquoted. The
            // time uses # delimiters and is formatted month-first, invariant. Single quotes in
            // eegName are doubled.
            m_EegReport.TransactionEEG.CommandText =
                "INSERT INTO "
                + tableName
                + " ("
                + nameField
                + ", DrowsinessPresent, SleepPresent, CentralSlow, POSTs, Vertex, KComplexes, Spindles, SpindlesL, SpindlesR"
                + ", SpindlesShifting, VertexWavesL, VertexWavesR, VertexWavesShifting, "
                + "Hypnogogic, Hypnopompic, DeltaBrushes, AbnormalCycling, TraceAlternant, ActiveSleep, TraceDiscontinu, Dysmature, DateModified)"
                + "VALUES('"
                + eegName.Replace("'", "''") + "', "
                + Params.DrowsinessPresent.ToString() + ", "
                + Params.SleepPresent.ToString() + ", "
                + Params.CentralSlow.ToString() + ", "
                + Params.POSTs.ToString() + ", "
                + Params.VertexWaves.ToString() + ", "
                + Params.KComplexes.ToString() + ", "
                + Params.Spindles.ToString() + ", "
                + Params.SpindlesL.ToString() + ", "
                + Params.SpindlesR.ToString() + ", "
                + Params.SpindlesShifting.ToString() + ", "
                + Params.VertexWavesDecreasedL.ToString() + ", "
                + Params.VertexWavesDecreasedR.ToString() + ", "
                + Params.VertexWavesShifting.ToString() + ", "
                + Params.Hypnogogic.ToString() + ", "
                + Params.Hypnopompic.ToString() + ", "
                + Params.DeltaBrushes.ToString() + ", "
                + Params.AbnormalCycling.ToString() + ", "
                + Params.TraceAlternant.ToString() + ", "
                + Params.ActiveSleep.ToString() + ", "
                + Params.TraceDiscontinu.ToString() + ", "
                + Params.Dysmature.ToString() + ", #"
                + curTm.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#);";

            // The insert counts as done only when ExecuteNonQuery reports at least one affected
            // row; only then does SaveItemsToArchived run, and 0 rows returns false.
            Exception exc = null;
            int ret = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exc);
            if (ret > 0)
                rez = true;

            if (rez)
                SaveItemsToArchived();

            return rez;
        }

        /// <summary>
        /// Rewrites all 21 flags and DateModified of the row whose key matches eegName, using the
        /// same column names as Insert and LoadRecordFromDB.
        /// </summary>
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            bool rez = false;

            DateTime curTm = DateTime.Now;

            m_EegReport.TransactionEEG.CommandText =
                "UPDATE " + tableName + " SET "
                + " DrowsinessPresent=" + Params.DrowsinessPresent.ToString()
                + ", SleepPresent=" + Params.SleepPresent.ToString()
                + ", CentralSlow=" + Params.CentralSlow.ToString()
                + ", POSTs=" + Params.POSTs.ToString()
                + ", Vertex=" + Params.VertexWaves.ToString()
                + ", KComplexes=" + Params.KComplexes.ToString()
                + ", Spindles=" + Params.Spindles.ToString()
                + ", SpindlesL=" + Params.SpindlesL.ToString()
                + ", SpindlesR=" + Params.SpindlesR.ToString()
                + ", SpindlesShifting=" + Params.SpindlesShifting.ToString()
                + ", VertexWavesL=" + Params.VertexWavesDecreasedL.ToString()
                + ", VertexWavesR=" + Params.VertexWavesDecreasedR.ToString()
                + ", VertexWavesShifting=" + Params.VertexWavesShifting.ToString()
                + ", Hypnogogic=" + Params.Hypnogogic.ToString()
                + ", Hypnopompic=" + Params.Hypnopompic.ToString()
                + ", DeltaBrushes=" + Params.DeltaBrushes.ToString()
                + ", AbnormalCycling=" + Params.AbnormalCycling.ToString()
                + ", TraceAlternant=" + Params.TraceAlternant.ToString()
                + ", ActiveSleep=" + Params.ActiveSleep.ToString()
                + ", TraceDiscontinu=" + Params.TraceDiscontinu.ToString()
                + ", Dysmature=" + Params.Dysmature.ToString()
                + ", DateModified=#" + curTm.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#";

            // A null or empty keyFieldName falls back to Defaults.EEG_or_EMU. For example,
            // keyFieldName "EEG" and eegName "A'1" append WHERE EEG='A''1';.
            if (keyFieldName != null && keyFieldName != "")
                m_EegReport.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
            else
                m_EegReport.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='"
                    + eegName.Replace("'", "''") + "';";

            // Returns true only when at least one row was updated, so an eegName with no matching
            // row gives false and no SaveItemsToArchived call.
            Exception exc = null;
            int ret = m_EegReport.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref exc);
            if (ret > 0)
                rez = true;

            if (rez)
                SaveItemsToArchived();

            return rez;
        }

        /// <summary>
        /// Skips the redraw when there are no params yet or their list is empty; otherwise the form
        /// loads every flag from Params, applies RefreshNewBorn, and Invalidate queues a repaint.
        /// </summary>
        public override void RefreshEditorForm()
        {
            if (Params == null || Params.IsEmpty())
                return;
            FormSleep editor = m_editorForm as FormSleep;

            editor.RefreshFromParams(Params);
            editor.RefreshNewBorn();
            this.m_editorForm.Invalidate();
        }
    }
}
