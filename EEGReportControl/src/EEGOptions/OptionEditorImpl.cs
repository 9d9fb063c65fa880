/*
 * Base class for option editors that adds change tracking to EditorImpl. m_IsChanged is the one
 * flag; SetChanged copies it onto the form's Undo button and onto this editor's entry in the
 * report control's options array. Load, Save and Undo each clear the flag and then call
 * SetChanged. Save also notifies the options array with the prototype and sample. The form must
 * implement IOptionForm, because SetChanged and LastControlLeave cast it.
 */
using System.Windows.Forms;
using EEGControls;
using EEGServices;
using EEGReportControl;

namespace EEGOptions
{
	/// <summary>
	/// Common class for all option editors
	/// </summary>
	public class OptionEditorImpl : EditorImpl, IOptionDoc
	{
        protected bool m_IsChanged = false;

		public OptionEditorImpl()
		{
		}

		public EegReportControl EegReportControl
		{
			get
			{
				return m_EegReportControl;
			}
		}

		public	virtual void Initialize()
		{
		}

		public	virtual void SetupButtons()
		{
		    if (m_wndEditor == null)
		        return;
		    IOptionForm frm = m_wndEditor as IOptionForm;
		    if (frm != null)
		        frm.SetupButtons(m_EegReportControl);
		}

        public	virtual bool Load()
	    {
			m_IsChanged = false;
			SetChanged();
			// Only samples 0 and 1 are visible after loading.
			Visible = Sample <= 1;
	        return true;
	    }

        public	virtual bool Save()
	    {
			m_IsChanged = false;
			m_bNewRecord = false;
			SetChanged();
			if (m_EegReportControl != null)
			{
				m_EegReportControl.OptionsArray.OnSaveEditor(PrototypeName, Sample);
			}
	        return true;
	    }

        public	virtual void Undo()
	    {
			m_IsChanged = false;
			SetChanged();
	    }

		public	virtual void UpdateLists(TOptionUpdate updateWhat)
		{
		}

		/// <summary>
		/// Leaving the last control moves focus to the Ok button and saves, as if Ok were clicked;
		/// without an Ok button nothing is saved.
		/// </summary>
		public override void LastControlLeave()
		{
			IOptionForm frm = (IOptionForm)m_wndEditor;
			ControlOptionButtons buttons = frm.OptionButtons;
			buttons.Select();
			Button btn = buttons[TOptionButtons.Ok];
			if (btn != null)
			{
				btn.Select();
				ClickOk();
			}
		}

		public virtual void ClickOk()
		{
			Save();
		}

		public virtual void ClickUndo()
		{
			Undo();
		}

		/// <summary>
		/// Compare updates the changed state as a side effect, and its return value is dropped.
		/// </summary>
		public	virtual void	ComboBoxLeave(string fldName)
		{
			Compare(fldName);
		}


		protected	bool	SetChanged(bool bChanged)
		{
			m_IsChanged = bChanged;
			SetChanged();
			return	bChanged;
		}

		protected	void SetChanged()
		{
			// This is a direct cast, so a form that does not implement IOptionForm throws here.
			IOptionForm	option = (IOptionForm)m_wndEditor;
			ControlOptionButtons buttons = option.OptionButtons;
			if (buttons != null)
			{
				Button btn = buttons[TOptionButtons.Undo];
				btn.Enabled = m_IsChanged;
			}
			if (m_EegReportControl != null)
			{
				EditorsArray eds = m_EegReportControl.OptionsArray;
				// The Leaf entry with this prototype ID is the one that receives the flag.
				int	index = eds.IndexByPrototypeID(PrototypeName, NodeType.Leaf);
				eds.SetChanged(index, m_IsChanged);
			}
		}
	}
}
