/*
 * Keeps two yes/no defaults, GradeMany and ScoreShow, in fields that mirror a row of tblDefaults
 * and two radio-button pairs on the form. Load reads the row into the fields and pushes them onto
 * the buttons; Save pulls the buttons into the fields and writes the row; Undo pushes the fields
 * back onto the buttons, discarding unsaved edits. Compare checks one button against its field and
 * reports the result to the change tracking. CreateEditor must run first, since the other methods
 * cast the form.
 */
using System.Drawing;
using EEGControls;
using EEGDatabase;
using EEGReportControl;

namespace EEGOptions
{
	/// <summary>
	/// EEGOptions.EditorDefaults
	/// </summary>
	public class EditorDefaults : OptionEditorImpl, IDocDefaults
	{
		private	bool	m_GradeMany = false;
		private	bool	m_ScoreShow = false;

		public EditorDefaults()
		{
			m_strName = "Default Settings";
			m_NodeName = "EEGOptions.EditorDefaults";
			m_TreeIndex = 3;
			m_PrototypeName = 103;
			m_tblArchive = "tblDefaults";
		}

		public override bool Load()
		{
			LoadDefaults();
			Refresh();
			base.Load();
			return true;
		}

		public override bool Save()
		{
			Store();
			SaveDefaults();
			base.Save();
			return true;
		}

		public override void Undo()
		{
			Refresh();
			base.Undo();
		}

		public bool GradeMany
		{
			get
			{
				return m_GradeMany;
			}
		}

		public bool ScoreShow
		{
			get
			{
				return m_ScoreShow;
			}
		}

		public override void CreateEditor(EegReportControl eegReportControl)
		{
			FormDefaults	editor = new FormDefaults(eegReportControl);
			editor.Initialize(this);
			m_wndEditor = editor;
			base.CreateEditor(eegReportControl);
			m_Icon = (Bitmap)editor.imageList.Images[3];
		}

		/// <summary>
		/// Each button of a pair is compared with the field or its negation; for example, with
		/// m_GradeMany false, a checked radioButtonGradeTwo matches and counts as unchanged. An
		/// unknown name leaves bChanged false and clears the changed state. Returns true when the
		/// control matches the stored value.
		/// </summary>
		public	override bool Compare(string name)
		{
			FormDefaults frm = m_wndEditor as FormDefaults;
			bool bChanged = false;
			switch (name)
			{
				case "radioButtonGradeMany":
					if (frm.radioButtonGradeMany.Checked != m_GradeMany)
					{
						bChanged = true;
					}
					break;
				case "radioButtonGradeTwo":
					if (frm.radioButtonGradeTwo.Checked != !m_GradeMany)
					{
						bChanged = true;
					}
					break;
				case "radioButtonScoreShow":
					if (frm.radioButtonScoreShow.Checked != m_ScoreShow)
					{
						bChanged = true;
					}
					break;
				case "radioButtonScoreHide":
					if (frm.radioButtonScoreHide.Checked != !m_ScoreShow)
					{
						bChanged = true;
					}
					break;
			}
			SetChanged(bChanged);
			return	!bChanged;
		}

		public	void	LoadDefaults()
		{
			// A missing database or query leaves both fields as they are.
			if (m_EegReportControl.EegReporter.Database == null) return;
			QueryImpl	q = m_EegReportControl.EegReporter.Database.NewQuery();
			if (q == null) return;
			q.Add("SELECT * FROM " + m_tblArchive);
			q.Open();
			// Only the first returned row is read; an empty table resets both values to false.
			if (!q.EOF)
			{
				// bool.Parse throws FormatException if the field text is not a boolean word such
				// as True or False.
				m_GradeMany = bool.Parse(q.FieldByName("booGrades"));
				m_ScoreShow = bool.Parse(q.FieldByName("booScore"));
			}
			else
			{
				m_GradeMany = false;
				m_ScoreShow = false;
			}
			q.Close();
			q = null;
		}

		private bool	SaveDefaults()
		{
			if (m_EegReportControl.EegReporter.Database == null) return false;
			QueryImpl SQL = m_EegReportControl.EegReporter.Database.NewQuery();
			if (SQL == null) return false;
			// The statement has no WHERE clause, so every row in the table receives the same
			// values; concatenating a bool writes True or False.
			SQL.Add("UPDATE " + m_tblArchive + " SET");
			SQL.Add("  booGrades=" + m_GradeMany);
			SQL.Add(", booScore=" + m_ScoreShow);
			bool retVal = SQL.ExecSQL();
			SQL.Close();
			SQL = null;
			return	retVal;
		}

		private void	Refresh()
		{
			FormDefaults frm = m_wndEditor as FormDefaults;
			frm.radioButtonGradeMany.Checked = m_GradeMany;
			frm.radioButtonGradeTwo.Checked = !m_GradeMany;
			frm.radioButtonScoreShow.Checked = m_ScoreShow;
			frm.radioButtonScoreHide.Checked = !m_ScoreShow;
			m_wndEditor.Invalidate();
		}

		/// <summary>
		/// Only the first button of each pair is read; its partner is taken to be the complement.
		/// </summary>
		private	bool Store()
		{
			FormDefaults frm = m_wndEditor as FormDefaults;
			m_GradeMany = frm.radioButtonGradeMany.Checked;
			m_ScoreShow = frm.radioButtonScoreShow.Checked;
			return true;
		}
	}
}
