/*
 * Holds the base state of an editor shown in the options tree: its form window, parent, tree
 * position, sample number, display name and icon, prototype ID, visibility flags and archive table
 * name. Derived classes set these fields in their constructors and build the form in CreateEditor,
 * whose base version only stores the report control, so overrides call it after creating the form.
 * ShowEditor hands off to the form when the form implements IEditorsForm.
 */
using System.Windows.Forms;
using System.Drawing;
using EEGControls;
using EEGReportControl;

namespace EEGServices
{
	/// <summary>
	/// EEGServices.EditorImpl
	/// </summary>
	public class EditorImpl
	{
		protected ContainerControl	m_wndParent = null;
		protected	ContainerControl m_wndEditor = null;
		/// <summary>
		/// Set by each derived constructor, for example 2, 3 and 4 for the phrases, defaults and
		/// abbreviations editors.
		/// </summary>
		protected int m_TreeIndex = 0;
		/// <summary>
		/// OptionEditorImpl.Load makes the editor visible only when this is 0 or 1.
		/// </summary>
		protected	int	m_Sample = 0;
		protected	string	m_strName = "";
		protected Bitmap m_Icon = null;
		/// <summary>
		/// Numeric prototype ID, set by each derived editor, used to find this editor's entry in
		/// the options array.
		/// </summary>
		protected	int	m_PrototypeName = -1;
		protected	bool m_Visible = false;
		protected	bool	m_Hidden = false;
		protected	int	m_NSamplesMax = 0;
		protected	string	m_NodeName = "";
		protected	int	m_Level = 0;
		protected EegReportControl	m_EegReportControl = null;
		/// <summary>
		/// Table read or written by derived editors, such as tblDefaults.
		/// </summary>
		protected string m_tblArchive = "";
		/// <summary>
		/// Cleared by OptionEditorImpl.Save.
		/// </summary>
		protected bool m_bNewRecord = false;

		public EditorImpl()
		{
		}

		public ContainerControl Parent
		{
			get
			{
				return m_wndParent;
			}
			set
			{
				m_wndParent = value;
			}
		}

		public bool NewRecord
		{
			get
			{
				return m_bNewRecord;
			}
		}

		public ContainerControl EditorForm
		{
			get
			{
				return m_wndEditor;
			}
		}

		public	virtual void CreateEditor(EegReportControl	eegReportControl)
		{
			m_EegReportControl = eegReportControl;
		}
		public	void CloseEditor()
		{
		}
		/// <summary>
		/// Returns false when the form is absent or does not implement IEditorsForm; otherwise
		/// returns the form's OnShow result.
		/// </summary>
		public	virtual bool ShowEditor()
		{
			if (m_wndEditor is IEditorsForm)
			{
				IEditorsForm frm = (IEditorsForm)m_wndEditor;
				return	frm.OnShow();
			}
			return false;
		}
		/// <summary>
		/// The base returns false; overrides return true when the named control still matches the
		/// stored value.
		/// </summary>
		public	virtual bool Compare(string name)
		{
			return false;
		}
		public	virtual void LastControlLeave()
		{
		}

		public int TreeIndex
		{
			get
			{
				return m_TreeIndex;
			}
			set
			{
				m_TreeIndex = value;
			}
		}

		public	int	Sample
		{
			get
			{
				return m_Sample;
			}
			set
			{
				m_Sample = value;
			}
		}

		public int Level
		{
			get
			{
				return m_Level;
			}
			set
			{
				m_Level = value;
			}
		}

		public string Name
		{
			get
			{
				return m_strName;
			}
		}

		public string NodeName
		{
			get
			{
				return m_NodeName;
			}
		}

		public int NSamplesMax
		{
			get
			{
				return m_NSamplesMax;
			}
		}

		public Bitmap Icon
		{
			get
			{
				return m_Icon;
			}
		}

		public int PrototypeName
		{
			get
			{
				return m_PrototypeName;
			}
		}

		public bool Visible
		{
			get
			{
				return m_Visible;
			}
			set
			{
				m_Visible = value;
			}
		}

		public bool Hidden
		{
			get
			{
				return m_Hidden;
			}
			set
			{
				m_Hidden = value;
			}
		}

		public string ArchiveName
		{
			get
			{
				return m_tblArchive;
			}
		}
	}
}
