using System;
using System.Windows.Forms;
using EegControls;
using EEGDatabase;
using EEGReportControl.Services;
using EEGReportControl.Controls;

namespace EEGReportControl.Options
{
	//--------------------------------------------------------
	// OptionEditorImpl - 
	//		Abstract base class to use for EEGControlsUser's 
	//		That wish to be integrated in the CEO as an EEG 
	//		Editor. The inherited class is relatively simple.
	//--------------------------------------------------------
	public abstract class OptionEditorImpl : EditorImpl
	{
		protected EegReporter m_EegReporter = null;
		protected bool m_IsChanged = false;

		//--------------------------------------------------
		// Construct/Destruct -
		//--------------------------------------------------
		public OptionEditorImpl()
		{
			return;
		}
		//------------------------------------------------
		// CreateEditor - 
		//		editorsContainer is an EegReporter
		//		Creates member variables that require
		//		information not necessarily available at the 
		//		construction of the CEO2 EegReporter.
		//		The Editor's form will be created using this 
		//		information.
		//------------------------------------------------
		public override void CreateEditor( EegReportControl eegReportControl, object editorsContainer )
		{
			// The cast throws InvalidCastException if the container is not an EegReporter.
			m_EegReporter = (EegReporter)editorsContainer;  // Record the EegReporter instance that created this editor
			m_EegReportControl = eegReportControl; // Record the EegReportControl instance that created this editor
		}

		//------------------------------------------
		// LastControlLeave -
		//		Perform the edit editable option fields
		//		defined in the embedded form to the
		//		local variable fields.
		// CEO Options forms don't use this, therefore 
		// it's DETERMINED to be a null fce. Remain
		//  a fce for the support of other mode forms
		//------------------------------------------
		public override void LastControlLeave() { return; }

		//------------------------------------------
		// LoadFromDB -
		//		Load the fields to the local variables
		//------------------------------------------
		public virtual bool LoadFromDB()
		{
			m_IsChanged = false;
			// This clears the Undo button and the changed mark on the tree node after a reload.
			SetChanged();
			// Editors that do not appear in the first sample are never visiable.
			Visible = ( Sample <= 1 ) ? true : false;
			return true;
		}

		//------------------------------------------
		// Save -
		//		Determine if anything has been changed
		//		and commit it to the database.
		//------------------------------------------
		public virtual bool Save()
		{
			m_IsChanged = false;
			SetChanged();
			// Base Save only resets the changed state and notifies; writing to the database is
			// left to overrides.
			InformEegReportControl();
			return true;
		}

		//--------------------------------------------
		// Undo -
		//--------------------------------------------
		public virtual void Undo()
		{
			// Set appearance and all fields to unchanged
			m_IsChanged = false;
			SetChanged();
			return;
		}

		//--------------------------------------------
		// ClickOk -
		//		Called if "Ok" button pressed
		//--------------------------------------------
		public virtual void ClickOk()
		{
			Save();
			return;
		}

		//--------------------------------------------
		// ClickUndo -
		//		Called if "Undo" button pressed
		//--------------------------------------------
		public virtual void ClickUndo()
		{
			Undo();
			return;
		}

		//--------------------------------------------
		// ComboBoxLeave -
		//		Helper fce for CEO2Server
		//--------------------------------------------
		public virtual void ComboBoxLeave( string fldName )
		{
			CompareBase( fldName );
		}

		//--------------------------------------------
		// SaveItemsToGenerate -
		//		Save the params to generate
		//--------------------------------------------
		public virtual void SaveItemsToGenerate()
		{
			if ( EditorParamsSet != null )
			{
				EditorParamsSet.SaveToGenerate();
			}
		}

		//--------------------------------------------
		// ChangeHandling -
		//		Helper function - Change appearance
		//--------------------------------------------
		protected bool SetChanged( bool bChanged )
		{
			m_IsChanged = bChanged;
			SetChanged();
			return bChanged;
		}
		//--------------------------------------------
		// ChangeHandling -
		//		Helper function - Change appearance
		//--------------------------------------------
		protected void SetChanged()
		{
			// Enable/Disable "Undo" button
			m_EegReportControl.OptionsToolbar.ButtonUndo.Enabled = m_IsChanged;

			// Indist the EegReportControl
			if ( m_EegReportControl != null && m_EegReportControl.OptionsArray != null )
			{
				System.Type t = this.GetType();
				// The editor's node is found by its runtime type, so one leaf per editor type is
				// assumed.
				int i = m_EegReportControl.OptionsArray.IndexByEditorType(t, NodeType.Leaf );
				m_EegReportControl.OptionsArray.SetChanged( i, m_IsChanged );
			}
		}		
	}// class OptionEditorImpl

} // namespace EEGReportControl.Options
