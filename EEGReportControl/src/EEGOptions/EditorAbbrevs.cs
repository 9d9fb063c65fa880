/*
 * Option editor for abbreviations backed by the table tblReplace. CreateEditor builds the form,
 * lets it initialize against this editor, runs the base step that stores the report control, and
 * takes the form's first image as the tree icon.
 */
using System.Data;
using System.Drawing;
using EEGReportControl;
using EEGControls;

namespace EEGOptions
{
	/// <summary>
	/// EEGOptions.EditorAbbreviations
	/// </summary>
	public class EditorAbbrevs : OptionEditorImpl, IDocAbbrevs
	{
		public EditorAbbrevs()
		{
			m_strName = "Abbreviations";
			m_NodeName = "EEGOptions.EditorAbbreviations";
			m_TreeIndex = 4;
			m_PrototypeName = 104;
			m_tblArchive = "tblReplace";
		}

		public DataSet DataSet
		{
			get
			{
				// The editor window is cast here, so this is only usable after CreateEditor has
				// run.
				return((FormAbbrevs)m_wndEditor).DataSet;
			}
		}

		public override void CreateEditor(EegReportControl eegReportControl)
		{
			FormAbbrevs	editor = new FormAbbrevs(eegReportControl);
			editor.Initialize(this);
			m_wndEditor = editor;
			base.CreateEditor(eegReportControl);
			m_Icon = (Bitmap)editor.imageList.Images[0];
		}
	}
}
