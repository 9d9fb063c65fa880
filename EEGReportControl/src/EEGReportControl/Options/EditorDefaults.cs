/*
 * Options editor for four default settings: grading, scoring, importing from an app, and the app
 * name. The values live in an EditorParamsSet that keeps an archived snapshot and an undo stack.
 * LoadFromDB reads the stored values, archives them and mirrors them into FormDefaults.
 * ApplyFormChanges pushes form edits onto the stack, and Save writes grading and scoring back to
 * the table. CreateEditor must run first, because every other member uses the param set and form
 * it builds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EEGReportControl.Controls;
using EEGReportControl.Services;
using EEGDatabase;

namespace EEGReportControl.Options
{
  public class EditorDefaults : OptionEditorImpl
	{
    /// <summary>
    /// Set only while RefreshEditorForm writes values into the form. It makes ApplyFormChanges
    /// return true without recording those programmatic changes as a user edit.
    /// </summary>
    private bool m_CompareLocked;

		public bool Grading
		{
			get { return (bool)m_EditorParamsSet.ParamArray.GetParam("Grading").Value; }
			set { m_EditorParamsSet.ParamArray.SetParam("Grading", value); }
		}
		public bool Scoring
		{
			get { return (bool)m_EditorParamsSet.ParamArray.GetParam("Scoring").Value; }
			set { m_EditorParamsSet.ParamArray.SetParam("Scoring", value); }
		}
		public bool ImportingFromApp
		{
			get { return (bool)m_EditorParamsSet.ParamArray.GetParam("ImportingFromApp").Value; }
			set { m_EditorParamsSet.ParamArray.SetParam("ImportingFromApp", value); }
		}
		public string ImportEegAppName
		{
			get { return m_EditorParamsSet.ParamArray.GetParam("ImportEegAppName").ToString(); }
			set { m_EditorParamsSet.ParamArray.SetParam("ImportEegAppName", value); }
		}
    /// <summary>
    /// m_tblArchive names the table that LoadDefaults reads and SaveDefaults updates.
    /// </summary>
    public EditorDefaults()
    {
      m_EditorName = "Defaults";
      m_Name = "Default &Settings";
      m_TreeIndex = 2;
      m_tblArchive = "tblDefaults";
    }

    /// <summary>
    /// Values are loaded and archived before the form is refreshed, so the form shows the loaded
    /// state. This returns true even when the database is missing and nothing was read.
    /// </summary>
    public override bool LoadFromDB()
    {
      LoadDefaults();
      this.RefreshEditorForm();
      base.LoadFromDB();
      return true;
    }

    /// <summary>
    /// Returns false when nothing differs from the archived snapshot or the update fails. On
    /// success the current values become the new snapshot and the undo stack is cut to the current
    /// entry, so Undo cannot step back past a save.
    /// </summary>
    public override bool Save()
    {
      if(! m_EditorParamsSet.DifferentFromArchived()) return false;
      if (!SaveDefaults()) return false;
      SetChanged(false);
      m_EditorParamsSet.SaveToArchived();
      m_EditorParamsSet.ParamArrayStack.RemoveAllButCurrent();
      return true;
    }

    /// <summary>
    /// Index 0 on the stack means the values are back at the archived state, so the changed marker
    /// is cleared.
    /// </summary>
    public override void Undo()
    {
      if (!m_EditorParamsSet.Undo())
        return;
      RefreshEditorForm();
      if (m_EditorParamsSet.ParamArrayStack.Index == 0)
      {
        SetChanged(false);
      }
    }

    /// <summary>
    /// Grading, Scoring and ImportingFromApp start as false, and the app name starts as the
    /// currently selected link. Only Grading and Scoring are added to GenerateParamArray. The
    /// editor's icon is image 3 of the form's image list.
    /// </summary>
    public override void CreateEditor(EegReportControl eegReportControl, Object editorsContainer)
    {
      base.CreateEditor(eegReportControl, editorsContainer);

      FormDefaults form;
      string importEegAppName = EegReportControl.EegReporter.Options.EegAppLinks.SelectedEegAppLinkName;
      // modify params set

      m_EditorParamsSet = new EditorParamsSet(this,
        new EditorParam(this, "Grading", false),
        new EditorParam(this, "Scoring", false),
        new EditorParam(this, "ImportingFromApp", false),
        new EditorParam(this, "ImportEegAppName", importEegAppName));

      m_EditorParamsSet.GenerateParamArray.Add(
        m_EditorParamsSet.ParamArray.GetParam("Grading"));
      m_EditorParamsSet.GenerateParamArray.Add(
        m_EditorParamsSet.ParamArray.GetParam("Scoring"));

      form = new FormDefaults(eegReportControl);
      form.Initialize(this);
      m_editorForm = form;

      m_Icon = (Bitmap)form.imageList.Images[3]; // default
    }

    /// <summary>
    /// The shared options toolbar's Undo button starts disabled whenever this editor is set up.
    /// </summary>
    public override void SetupEditorToolbar()
    {
      this.m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = false;
    }

    /// <summary>
    /// Overlays the form's values on a clone of the current params and stacks the clone only if it
    /// differs. For example, switching grading from two to many stacks the clone, marks the editor
    /// changed and returns false. So true means the form matched the current params.
    /// </summary>
    public override bool ApplyFormChanges()
    {
      if (m_CompareLocked) return true;
      EditorParamArray copiedParamArray = m_EditorParamsSet.CloneParams();
      this.CopyParamsFromForm(copiedParamArray);
      bool hasChanged = m_EditorParamsSet.AddParamArrayIfDifferent(copiedParamArray);
      this.SetChanged(hasChanged);
      return !hasChanged;
    }

    /// <summary>
    /// Only the first row is read, and bool.Parse expects each field's text to be True or False.
    /// The import settings come from the shared Options, not the table. The final SaveToArchived
    /// makes the loaded state the baseline for DifferentFromArchived.
    /// </summary>
    private void LoadDefaults()
    {
      if (this.m_EegReportControl.EegReporter.Database == null) return;
      QueryImpl q = this.m_EegReportControl.EegReporter.Database.NewQuery();
      if (q == null) return;
      q.Add("SELECT * FROM " + m_tblArchive);
      q.Open();
      if (!q.EOF)
      {
        // read values
        Grading = bool.Parse(q.FieldByName("booGrades"));
        Scoring = bool.Parse(q.FieldByName("booScore"));
      }
      else
      { 
        // there are no records, defaults will be used
        this.m_EditorParamsSet.ResetParamsToDefaults();
      }
      q.Close();
      q = null;

      ImportingFromApp = m_EegReportControl.EegReporter.Options.ImportingFromApp;
      ImportEegAppName = m_EegReportControl.EegReporter.Options.EegAppLinks.SelectedEegAppLinkName;

      this.m_EditorParamsSet.SaveToArchived();
    }

    /// <summary>
    /// Only grading and scoring are written; the import settings reach Options through
    /// CopyParamsFromForm instead. The booleans are concatenated in their text form, so Grading
    /// true and Scoring false give booGrades=True and booScore=False. The statement has no WHERE
    /// clause. Returns the ExecSQL result.
    /// </summary>
    private bool SaveDefaults()
    {
      if (this.m_EegReportControl.EegReporter.Database == null) return false;
      QueryImpl q = this.m_EegReportControl.EegReporter.Database.NewQuery();
      if (q == null) return false;
      q.Add("UPDATE " + m_tblArchive + " SET");
      q.Add("  booGrades=" + Grading);
      q.Add(", booScore=" + Scoring);
      bool retVal = q.ExecSQL();
      q.Close();
      q = null;
      return retVal;
    }

    /// <summary>
    /// Each setting drives a pair of radio buttons with opposite values. The app name is pushed
    /// into Options first, so SelectedEegAppLink already resolves to it when the combo box is set.
    /// </summary>
    private void RefreshEditorForm()
    {
      m_CompareLocked = true;
      FormDefaults form = (FormDefaults)m_editorForm;

      form.radioButtonGradeMany.Checked = Grading;
      form.radioButtonGradeTwo.Checked = !Grading;
      form.radioButtonScoreShow.Checked = Scoring;
      form.radioButtonScoreHide.Checked = !Scoring;
      form.radioButtonFromEegViewer.Checked = ImportingFromApp;
      form.radioButtonFromEegFile.Checked = !ImportingFromApp;
      m_EegReportControl.EegReporter.Options.EegAppLinks.SelectedEegAppLinkName = ImportEegAppName;
      form.comboBoxEEGViewer.SelectedItem = this.m_EegReportControl.EegReporter.Options.EegAppLinks.SelectedEegAppLink;

      form.Invalidate();
      m_CompareLocked = false;
    }

    /// <summary>
    /// Besides filling epArray, this writes ImportingFromApp and the app name straight into the
    /// shared Options, so those take effect at once rather than on Save. comboBoxEEGViewer must
    /// have a selected EegAppLink.
    /// </summary>
    private void CopyParamsFromForm(EditorParamArray epArray)
    {
      FormDefaults form = (FormDefaults)m_editorForm;

      epArray.SetParam("Grading", form.radioButtonGradeMany.Checked);
      epArray.SetParam("Scoring", form.radioButtonScoreShow.Checked);
      epArray.SetParam("ImportingFromApp", form.radioButtonFromEegViewer.Checked);

      m_EegReportControl.EegReporter.Options.ImportingFromApp = form.radioButtonFromEegViewer.Checked;
      string importEegAppName = ((EegAppLinks.EegAppLink)(form.comboBoxEEGViewer.SelectedItem)).LinkName;
      epArray.SetParam("ImportEegAppName", importEegAppName);

      m_EegReportControl.EegReporter.Options.EegAppLinks.SelectedEegAppLinkName = importEegAppName;
    }
  }// EOF EditorDefaults
}// EOF namespace
