/*
 * Edits four spectrum findings for an EEG report (Beta, Theta, Delta and SpecialSlowForms), loads
 * them from the report's EEG transaction, keeps them in step with a FormSpectrum dialog and writes
 * them back with INSERT or UPDATE statements. EditorSpectrum drives the editor, and
 * EditorSpectrumParams stores each finding as a named TaskParam with a default value.
 * LoadRecordFromDB reads the columns into Params and fills empty values with defaults.
 * RefreshEditorForm pushes Params into the form's four controls, and CopyParamsFromForm pulls them
 * back. CreateEditor must run before the form-dependent methods, because it creates m_editorForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using EEGReportControl;
using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGDatabase;

namespace EEGReportControl.Tasks
{
        public class EditorSpectrum : TaskEditorImpl
        {
                /// <summary>
                /// Prefix joined to each parameter name to build the column names read in
                /// LoadRecordFromDB, e.g. "Spectrum" + "Beta" gives "SpectrumBeta"; Insert and
                /// Update spell these columns out literally, so a change here must be made there
                /// too.
                /// </summary>
                private string m_FieldName = "Spectrum";

                /// <summary>
                /// Casts CurrentParams to the type registered in the constructor through
                /// m_EditorParamsType; if CurrentParams held any other type, the cast would throw
                /// InvalidCastException.
                /// </summary>
                public EditorSpectrumParams Params
                {
                        get
                        {
                                return (EditorSpectrumParams)CurrentParams;
                        }
                }


                public EditorSpectrum()
                {
                        m_EditorName = "Spectrum";
                        m_Name = "Spectru&m";
                        m_TreeIndex = 4;
                        m_tblArchive = "tblSpectrum";
                        m_EditorParamsType = typeof(EditorSpectrumParams);
                }

                /// <summary>
                /// When Prev returns false there is no earlier state, so the form is not refreshed.
                /// Once the stack is back at index 0, the changed flag is cleared, which matches
                /// SetupEditorToolbar enabling Undo only above index 0.
                /// </summary>
                public override void Undo()
                {
                        if (!m_ParamsStack.Prev())
                                return;
                        RefreshEditorForm();
                        if (m_ParamsStack.Index == 0)
                                SetChanged(false);
                }


                public override void CreateEditor(EEGReportControl.Controls.EegReportControl eegReportControl, object editorsContainer)
                {
                        // The base setup runs before the form is built, and the form receives this
                        // editor.
                        base.CreateEditor(eegReportControl, editorsContainer);
                        FormSpectrum form = new FormSpectrum(this);
                        m_editorForm = form;
                        // The editor icon is the first image in the form's image list, so
                        // imageList1 must hold at least one image or Images[0] throws.
                        m_Icon = (System.Drawing.Bitmap)form.imageList1.Images[0];
                }

                public override void SetupEditorToolbar()
                {
                        m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevNextUndo;
                        m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = ((m_ParamsStack.Index > 0) ? true : false);
                }


                public override bool ShowEditorForm()
                {
                        // SetupEditor runs before the base shows the form, so any forced
                        // light-sleep values are already in the controls when it appears.
                        SetupEditor();
                        return base.ShowEditorForm ();
                }

                public override void CopyParamsFromForm()
                {
                        // The as cast gives null if m_editorForm is not a FormSpectrum; the next
                        // line would then throw NullReferenceException.
                        FormSpectrum form = m_editorForm as FormSpectrum;
                        form.ControlBeta.TaskParam.CopyTo(Params.GetParam("Beta"));
                        form.ControlTheta.TaskParam.CopyTo(Params.GetParam("Theta"));
                        form.ControlDelta.TaskParam.CopyTo(Params.GetParam("Delta"));
                        form.ControlSpecialSlow.TaskParam.CopyTo(Params.GetParam("SpecialSlowForms"));
                }

                protected override bool LoadRecordFromDB(string eegName)
                {
                        // With no database or no task array, the method returns false and leaves
                        // Params untouched.
                        if (m_EegReportControl.EegReporter.Database == null
                                || m_EegReport.TasksArray == null)
                                return false;

                        // When GetData finds data, each finding is read from its prefixed column;
                        // otherwise every parameter is first set to empty.
                        if (m_EegReport.TransactionEEG.GetData())
                        {
                                Params.Beta = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Beta");
                                Params.Theta = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Theta");
                                Params.Delta = m_EegReport.TransactionEEG.StringByName(m_FieldName + "Delta");
                                Params.SpecialSlowForms = m_EegReport.TransactionEEG.StringByName(m_FieldName + "SpecialSlowForms");
                        }
                        else
                        {
                                Params.ResetParamsToEmpty();
                        }
                        // The reader is closed on both branches, before any later command reuses
                        // the transaction.
                        m_EegReport.TransactionEEG.CloseReader();
                       
                        // Empty values are replaced by defaults, so a record with no data ends as
                        // Beta "moderate", Theta "small", Delta "negligible" and SpecialSlowForms
                        // "none". The archived and to-generate snapshots are then taken from these
                        // final values.
                        ResetToDefaultsIfEmpty();
                        SaveItemsToArchived();
                        SaveItemsToGenerate();
                        
                        return true;
                }

                protected override void ResetToDefaultsIfEmpty()
                {
                        Params.SetEmptyParamsToDefaults();
                }

                protected override void ResetToDefaults()
                {
                        Params.ResetParamsToDefaults();
                        RefreshEditorForm();
                }


                protected override bool Insert(string tableName, string keyFieldName, string eegName)
                {
                        // Only null selects the default key column here, while Update also treats
                        // an empty string that way.
                        string keyField = (keyFieldName == null) ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
                        bool isInserted = false;

                        DateTime now = DateTime.Now;
                        TransactionEEG transaction = m_EegReport.TransactionEEG;
                        // Single quotes in every value are doubled, so "it's" becomes 'it''s'.
                        // DateModified is written as a #-delimited month/day/year literal using
                        // the invariant culture, so the separators do not follow the machine's
                        // locale.
                        transaction.CommandText = "INSERT INTO " + tableName + " (" + keyField + ", "
                                + "SpectrumBeta" + ", "
                                + "SpectrumTheta" + ", "
                                + "SpectrumDelta" + ", "
                                + "SpectrumSpecialSlowForms" + ", DateModified)"
                                + "VALUES('" + eegName.Replace("'", "''") + "', '"
                                + Params.Beta.Replace("'", "''") + "', '"
                                + Params.Theta.Replace("'", "''") + "', '"
                                + Params.Delta.Replace("'", "''") + "', '"
                                + Params.SpecialSlowForms.Replace("'", "''") + "', #"
                                + now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#);";
                        Exception exc = null;
                        // A result above zero counts as success, and any exception is returned
                        // through exc. SaveItemsToArchived runs only on success, so a failed write
                        // leaves the archived snapshot unchanged.
                        int catchHandled = m_EegReport.TransactionEEG.ExecuteNonQuery(new DateTime(), ref exc);
                        
                        
                        if (catchHandled > 0)
                        {
                                isInserted = true;
                        }

                        if (isInserted)
                                SaveItemsToArchived();
                        return isInserted;
                }

                protected override bool Update(string tableName, string keyFieldName, string eegName)
                {
                        bool isUpdated = false;
                        DateTime now = DateTime.Now;
                        TransactionEEG transaction = m_EegReport.TransactionEEG;
                        transaction.CommandText = "UPDATE " + tableName + " SET "
                                + " " + "SpectrumBeta" + "='" + Params.Beta.Replace("'", "''") + "', "
                                + " " + "SpectrumTheta" + "='" + Params.Theta.Replace("'", "''") + "', "
                                + " " + "SpectrumDelta" + "='" + Params.Delta.Replace("'", "''") + "', "
                                + " " + "SpectrumSpecialSlowForms" + "='" + Params.SpecialSlowForms.Replace("'", "''") + "', "
                                + " DateModified=#" + now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#";
                        // A null or empty keyFieldName falls back to the default EEG_or_EMU
                        // column. In both cases eegName is quote-escaped in the same way as the
                        // values.
                        if (keyFieldName != null && keyFieldName != "")
                        {
                                transaction.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
                        }
                        else
                        {
                                transaction.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";
                        }

                        Exception exc = null ;
                        int catchHandled = m_EegReport.TransactionEEG.ExecuteNonQuery(new DateTime(), ref exc);

                        // The same rule as Insert applies: a result above zero counts as success
                        // and is the only case that refreshes the archived snapshot.
                        if (catchHandled > 0)
                        {
                                isUpdated = true;
                        }

                        if (isUpdated)
                                SaveItemsToArchived();
                        return isUpdated;
                }


                public override void RefreshEditorForm()
                {
                        // An empty parameter set does not overwrite the controls, so the form
                        // keeps whatever it last showed.
                        if (Params == null || Params.IsEmpty())
                                return;

                        FormSpectrum form = (FormSpectrum)m_editorForm;
                        form.ControlBeta.RefreshTaskParam(Params.GetParam("Beta"));
                        form.ControlTheta.RefreshTaskParam(Params.GetParam("Theta"));
                        form.ControlDelta.RefreshTaskParam(Params.GetParam("Delta"));
                        form.ControlSpecialSlow.RefreshTaskParam(Params.GetParam("SpecialSlowForms"));

                        // Invalidate forces a repaint once all four controls are updated.
                        m_editorForm.Invalidate();
                }

                /// <summary>
                /// Does nothing when there is no task array or no Background leaf editor.
                /// </summary>
                private void SetupEditor()
                {
                        if (m_EegReport.TasksArray == null)
                                return;
                        EEGReportControl.Services.EditorsArray array = m_EegReport.TasksArray;
                        EditorImpl backEditor = array.EditorByType(typeof(EditorBackground), NodeType.Leaf);
                        if (backEditor == null)
                        {
                                return;
                        }

                        EditorBackground background = (EditorBackground)backEditor;
                        // When the Background editor reports no waking EEG, the user is warned and
                        // Beta, Theta and Delta are overwritten, while SpecialSlowForms keeps its
                        // value. Because ShowEditorForm calls this method on every show, user
                        // edits to those three fields are replaced each time the form opens in
                        // that state.
                        if (background.Params.NoWakingEEG)
                        {
                                MessageBox.Show("Since background had no waking EEG, \nwe default to a normal light sleep spectrum.", "EEG Reporter",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                Params.Beta = "moderate";
                                Params.Theta = "moderate";
                                Params.Delta = "small";
                                RefreshEditorForm();
                        }
                }
        }



        /// <summary>
        /// Each string property reads or writes the TaskParam with the same name. A getter would
        /// throw NullReferenceException if that parameter's Value were null.
        /// </summary>
        public class EditorSpectrumParams : TaskEditorParams
        {
                public EditorSpectrumParams() : base()
                {
                }

                public string Beta
                {
                        get
                        {
                                return GetParam("Beta").Value.ToString();
                        }
                        set
                        {
                                SetParam("Beta", value);
                        }
                }

                public string Theta
                {
                        get
                        {
                                return GetParam("Theta").Value.ToString();
                        }
                        set
                        {
                                SetParam("Theta", value);
                        }
                }

                public string Delta
                {
                        get
                        {
                                return GetParam("Delta").Value.ToString();
                        }
                        set
                        {
                                SetParam("Delta", value);
                        }
                }

                public string SpecialSlowForms
                {
                        get
                        {
                                return GetParam("SpecialSlowForms").Value.ToString();
                        }
                        set
                        {
                                SetParam("SpecialSlowForms", value);
                        }
                }
                /// <summary>
                /// This and the other TaskParam accessors are left out of XML serialization, so
                /// serialization carries the string properties instead of these object views.
                /// </summary>
                [XmlIgnore]
                public TaskParam BetaParam
                {
                        get
                        {
                                return GetParam("Beta");
                        }
                }
                [XmlIgnore]
                public TaskParam ThetaParam
                {
                        get
                        {
                                return GetParam("Theta");
                        }
                }
                [XmlIgnore]
                public TaskParam DeltaParam
                {
                        get
                        {
                                return GetParam("Delta");
                        }
                }
                [XmlIgnore]
                public TaskParam SpecialSlowFormsParam
                {
                        get
                        {
                                return GetParam("SpecialSlowForms");
                        }
                }

                public override void CreateParams(EditorImpl editor)
                {
                        TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
                        // Defines the four parameters and their defaults. These defaults are the
                        // values that SetEmptyParamsToDefaults and ResetParamsToDefaults restore.
                        TaskParam[] newParams = new TaskParam[]{
                                                                   new TaskParam(taskEditor, "Beta", "moderate"),
                                                                   new TaskParam(taskEditor, "Theta", "small"),
                                                                   new TaskParam(taskEditor, "Delta", "negligible"),
                                                                   new TaskParam(taskEditor, "SpecialSlowForms", "none")
                                                           };
                        // The defaults are registered before the base CreateParams runs.
                        SetupDefaultParams(newParams);
                        base.CreateParams(editor);
                }
        }
}
