/*
 * Base for every editor shown in the report control. Each editor owns a form that ShowEditor docks
 * into a shared panel. ShowEditor then sets up the toolbar and lets the form react through
 * IEditorsForm. HideEditor takes the form back out only after an IValidatable form accepts its
 * contents. The panel must be assigned through EditorsPanel before either call. Subclasses
 * override the virtual hooks, most of which do nothing here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EEGReportControl.Services;
using EEGReportControl.Controls;

namespace EEGReportControl.Services
{
	public abstract class EditorImpl
	{
		//---------------------------------------------------------
		// Non Public Data Members
		//---------------------------------------------------------
		protected string m_Name = "";
		protected string m_tblArchive = "";
		protected string m_EditorName = "";

		//-------------------------------------
		// Data members
		//-------------------------------------
		private Control m_editorsPanel;
		protected UserControl m_editorForm;
		protected int m_TreeIndex;
		protected int m_Sample = 0;
		protected Bitmap m_Icon; // Shown in Param list
		protected bool m_Visible = false; // Shown in Param list  -  Referenced by EEG Report Control
		protected int m_NSamplesMax; // Used by EEG Report Control
		protected int m_Level;

		protected EegReportControl m_EegReportControl;
		/// <summary>
		/// Optional parameter set; when it is null, DerivativeGenerationRequired reports false.
		/// </summary>
		protected EditorParamsSet m_EditorParamsSet = null;

		//-------------------------------------------------------
		// Construct/Destruct
		//-------------------------------------------------------
		public EditorImpl() { return; }
		public abstract void CreateEditor( EegReportControl eegReportControl, object editorsContainer );
		public virtual void ShutDownEditor() { return; }

		//-------------------------------------------------------
		// Properties
		//-------------------------------------------------------
		public string EditorName { get { return m_EditorName; } }
		public EditorParamsSet EditorParamsSet { get { return m_EditorParamsSet; } }
		public Control EditorsPanel { set { this.m_editorsPanel = value; } }
		public UserControl EditorForm { get { return this.m_editorForm; } }
		public EegReportControl EegReportControl { get { return this.m_EegReportControl; } set { this.m_EegReportControl = value; } }
		public int TreeIndex { get { return this.m_TreeIndex; } set { this.m_TreeIndex = value; } }
		public int Sample { get { return this.m_Sample; } set { this.m_Sample = value; } }
		public int Level { get { return m_Level; } set { m_Level = value; } }
		public string Name { get { return m_Name; } }
		/// <summary>
		/// Drops every '&amp;', so "&amp;Filters" becomes "Filters".
		/// </summary>
		public string NameNoAmpersand { get { return m_Name.Replace( "&", "" ); } }
		public int NSamplesMax { get { return m_NSamplesMax; } }
		public Bitmap Icon { get { return m_Icon; } }
		/// <summary>
		/// False until set; the report control reads this to decide whether the editor is listed.
		/// </summary>
		public bool Visible { get { return m_Visible; } set { m_Visible = value; } }

		//-------------------------------------------------------
		// Virtual Methods
		//-------------------------------------------------------
		public virtual bool CompareBase( string controlName )
		{
			return false;
		}

		//-------------------------------------------------------
		// ApplyFormChanges - 
		//		Called on exit from a CEO editors sample.
		//		Apply to member data to possibly updating an all 
		//		samples range (e.g. SensorArray)
		//-------------------------------------------------------
		public virtual bool ApplyFormChanges()
		{
			return false;
		}

		public virtual void LastControlLeave()
		{
			return;
		}

		//-------------------------------------------------------
		// InformEegReportControl
		//-------------------------------------------------------
		public virtual void InformEegReportControl()
		{
			return;
		}

		//-------------------------------------------------------
		// ShowEditorForm - 
		//		Called when an editors form is displayed.
		// Returns true if the active editor's form is
		//		this editors form
		//-------------------------------------------------------
		public virtual bool ShowEditorForm()
		{
			// A form that does not implement IEditorsForm makes this return false.
			if ( m_editorForm is IEditorsForm )
			{
				IEditorsForm iForm = m_editorForm as IEditorsForm;
				return iForm.OnShow();
			}
			return false;
		}

		//-------------------------------------------------------
		// SetupEditorToolbar - 
		//		Called when an editors form is displayed.
		//		Setup the toolbar.
		//-------------------------------------------------------
		public virtual void SetupEditorToolbar()
		{
			return;
		}

		//-------------------------------------------------------
		// CompareParamsToArchived - 
		//-------------------------------------------------------
		public virtual bool CompareParamsToArchived()
		{
			return false;
		}

		//-------------------------------------------------------
		// DerivativeGenerationRequired - 
		//-------------------------------------------------------
		public virtual bool DerivativeGenerationRequired()
		{
			if ( m_EditorParamsSet == null ) return false;
			// Defers the decision to the parameter set's comparison with the parameters last saved
			// for generation.
			return m_EditorParamsSet.DifferentFromGenerate();
		}

		//-------------------------------------------------------
		// ResetAllParamsToDefaults
		//-------------------------------------------------------
		public virtual bool ResetAllParamsToDefaults()
		{
			return false;
		}
		//-------------------------------------------------------
		// CreateEditorParams
		//-------------------------------------------------------
		public virtual EditorParams CreateEditorParams()
		{
			return null;
		}

		//-------------------------------------------------------
		// ShowEditor - Called to display the editors form
		//-------------------------------------------------------
		public bool ShowEditor()
		{
			// The form is docked to fill the panel before the toolbar is set up and the form's own
			// OnShow runs, so OnShow sees its final size.
			m_editorsPanel.Controls.Add( EditorForm );
			EditorForm.Dock = DockStyle.Fill;
			m_editorsPanel.Invalidate();
			SetupEditorToolbar();
			return ShowEditorForm();
		}
		//-------------------------------------------------------
		// HideEditor - Called to HIDE the editors form
		//-------------------------------------------------------
		public bool HideEditor()
		{
			if ( this.m_editorsPanel.Controls.Contains( this.EditorForm ) )
			{
				IValidatable iVal = this.EditorForm as IValidatable;
				// A failed validation returns false and leaves the form in the panel, so the
				// caller should keep this editor active.
				if ( iVal != null && iVal.Validate() == false )
				{
					return false;
				}
				m_editorsPanel.Controls.Remove( this.EditorForm );
			}
			// An editor whose form is not in the panel counts as hidden and returns true.
			return true;
		}
	} // class EditorImpl
} // namespace EEGReportControl.Services
