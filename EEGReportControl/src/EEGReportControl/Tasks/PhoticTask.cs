/*
 * An editor for the Photic section of a report. EditorPhotic moves five values (Amount, Amplitude,
 * Character, Laterality and Location) between the FormPhotic window, an EditorPhoticParams object,
 * and database columns named "Photic" plus the value name. LoadRecordFromDB reads those columns
 * through the report's TransactionEEG into Params, fills empty values with defaults, and then
 * calls the base save helpers. CopyParamsFromForm copies the form back into Params. Insert and
 * Update build SQL text from Params and return whether any row was affected. Undo steps back
 * through m_ParamsStack and refreshes the form from the restored values.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;

using EEGReportControl.Services;
using EEGReportControl.Controls; // EegReportControl


namespace EEGReportControl.Tasks
{
  public class EditorPhotic: TaskEditorImpl
  {
		/// <summary>
		/// Casts CurrentParams to the type registered in the constructor through
		/// m_EditorParamsType.
		/// </summary>
		public EditorPhoticParams Params
		{
			get{ return (EditorPhoticParams)CurrentParams; }
		}
    /// <summary>
    /// Prefix for every column this editor reads: "Photic" + "Amount" gives PhoticAmount, the same
    /// names that Insert and Update write literally.
    /// </summary>
    private string m_FieldName = "Photic";

    public EditorPhotic()
    {
      m_EditorName = "Photic";
      m_Name = "&Photic";
      m_NSamplesMax = 0;
      m_TreeIndex = 9;
      // The table name this editor uses for its records.
      m_tblArchive = "tblPhotic";
			m_EditorParamsType = typeof(EditorPhoticParams);
    }

    public override void Undo()
    {
			// When Prev returns false there is no earlier state, so the form is left unchanged.
			if( !m_ParamsStack.Prev() ) return;
      RefreshEditorForm();
      // if this is last change
      if( m_ParamsStack.Index == 0 ) SetChanged( false );
    }

    public override void CreateEditor( EegReportControl eegReportControl, object editorsContainer )
    {
      base.CreateEditor( eegReportControl, editorsContainer );
      // The form is kept in m_editorForm, which RefreshEditorForm and CopyParamsFromForm cast back
      // to FormPhotic.
      FormPhotic form = new FormPhotic( this );
      m_editorForm = form;
      // The editor's icon is the first image in the form's image list.
      m_Icon = (Bitmap)form.imageList1.Images[ 0 ];
    }

    public override void SetupEditorToolbar()
    {
      m_EegReportControl.TasksToolbar.Style = TasksToolbarStyle.PrevNextUndo;
      // Undo is enabled only when the params stack is past its first entry, which matches the
      // Index == 0 check in Undo.
      m_EegReportControl.TasksToolbar.ButtonUndo.Enabled = m_ParamsStack.Index > 0 ? true : false;
    }

		public override void CopyParamsFromForm()
    {
      FormPhotic form = m_editorForm as FormPhotic;
      // "not done" is the Amount default set in CreateParams. In that case the other four values
      // are reset to defaults instead of being copied from their controls.
      if(form.ControlAmount.TaskParam.ToString() == "not done")
      {
        Params.ResetParamsToDefaults();
      }
      else
      {
        form.ControlCharacter.TaskParam.CopyTo(Params.GetParam("Character"));
        form.ControlAmplitude.TaskParam.CopyTo(Params.GetParam("Amplitude"));
        form.ControlLaterality.TaskParam.CopyTo(Params.GetParam("Laterality"));
        form.ControlLocation.TaskParam.CopyTo(Params.GetParam("Location"));
      }
      // Amount is copied in both branches, so it keeps the form's value even after the reset.
      form.ControlAmount.TaskParam.CopyTo(Params.GetParam("Amount"));
    }

		protected override bool LoadRecordFromDB( string eegName )
    {
      // Returns false without touching Params when there is no database or no tasks array.
      if( m_EegReportControl.EegReporter.Database == null ||
        m_EegReport.TasksArray == null ) return false;
      // Read data from DB
			if( m_EegReport.TransactionEEG.GetData() )
			{
            // Fill in editor variables from recordset fields
        Params.Amount      = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Amount" );
				// Each value comes from the column built from m_FieldName, for example
				// PhoticAmplitude.
				Params.Amplitude   = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Amplitude" );
				Params.Character   = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Character" );
				Params.Laterality  = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Laterality" );
				Params.Location    = m_EegReport.TransactionEEG.StringByName( m_FieldName + "Location" );
			}
			else 
			{
				// no records in DB - reset params to empty
				Params.ResetParamsToEmpty();
			}
      // The reader is closed on both paths, after a successful read and after the reset to empty.
      m_EegReport.TransactionEEG.CloseReader();

        // Empty values receive their defaults before the two save calls run.
        ResetToDefaultsIfEmpty();
        SaveItemsToArchived();
        SaveItemsToGenerate();

        return true;
    }

    protected override void ResetToDefaultsIfEmpty( )
    {
			Params.SetEmptyParamsToDefaults();
		}

    protected override void ResetToDefaults()
    {
			// Resets all five values and then redraws the form from them.
			Params.ResetParamsToDefaults();
      RefreshEditorForm();
    }

		protected override bool Insert( string tableName, string keyFieldName, string eegName )
    {
      // A null key field name falls back to the reporter's default key column, EEG_or_EMU.
      string keyFieldNameUsed = 
        keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;

			bool changed = false;
      // A single timestamp is taken and written to DateModified.
      DateTime timeNow = DateTime.Now;

      TransactionEEG t = m_EegReport.TransactionEEG;

      // Each value is wrapped in single quotes with any inner quote doubled, so O'Neil is written
      // as 'O''Neil'. The time is written between # marks, month-first and culture-independent.
      t.CommandText = 
				"INSERT INTO " + 
				tableName + 
				" (" + 
        keyFieldNameUsed + 
				", PhoticAmount, PhoticAmplitude, PhoticCharacter, PhoticLaterality, PhoticLocation, DateModified)VALUES('" +
				eegName.Replace( "'", "''" ) + 
				"', '" +
				Params.Amount.Replace( "'", "''" ) + 
				"', '" + 
				Params.Amplitude.Replace( "'", "''" ) + 
				"', '" + 
				Params.Character.Replace( "'", "''" ) + 
				"', '" + 
				Params.Laterality.Replace( "'", "''" ) + 
				"', '" + 
				Params.Location.Replace( "'", "''" ) + 
				"', #" +
				timeNow.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) +
				"#);";
      Exception exceptionThrown = null;
      // A positive return counts as success; zero or less leaves changed false and skips
      // SaveItemsToArchived.
      int r = m_EegReport.TransactionEEG.ExecuteNonQuery( DateTime.MinValue, ref exceptionThrown );
			if( r > 0 ) 
			{
				changed = true;
			}
      if( changed )
      { // if inserted at least one line of data
          SaveItemsToArchived();
      }
			return changed;
    }

		protected override bool Update( string tableName, string keyFieldName, string eegName )
    {
			bool changed = false;
				// A single timestamp for DateModified, formatted the same way as in Insert.
				DateTime timeNow = System.DateTime.Now;
        TransactionEEG t = m_EegReport.TransactionEEG;
        // Writes all five values plus DateModified, doubling any single quote inside a value the
        // same way Insert does.
        t.CommandText = 
					"UPDATE "+ 
					tableName + 
					" SET " +
					" PhoticAmount='" + 
          Params.Amount.Replace( "'", "''" ) + 
					"', PhoticAmplitude='" + 
					Params.Amplitude.Replace( "'", "''" ) + 
					"', PhoticCharacter='" + 
					Params.Character.Replace( "'", "''" ) + 
					"', PhoticLaterality='" + 
					Params.Laterality.Replace( "'", "''" ) + 
					"', PhoticLocation='" + 
					Params.Location.Replace( "'", "''" ) + 
					"', DateModified=#" + 
					timeNow.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + 
					"#";

				// Both null and empty key names fall back to EEG_or_EMU here, while Insert falls
				// back only on null.
				if( keyFieldName != null && 
          keyFieldName != "" ) 
				{
          t.CommandText +=
					" WHERE " + 
					keyFieldName + 
					"='" + 
					eegName.Replace( "'", "''" ) + 
					"';";
				}
				else
				{
          t.CommandText +=
					" WHERE " + 
					m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + 
					"='" + 
					eegName.Replace( "'", "''" ) + 
					"';";
				}
        Exception exceptionThrown = null;
        int r = m_EegReport.TransactionEEG.ExecuteNonQuery( DateTime.MinValue, ref exceptionThrown );
        // As in Insert, only a positive count marks the record as changed and saves the archived
        // items.
        if( r > 0 ) 
				{
          changed = true;
        }
			if( changed )
			{
					SaveItemsToArchived();
			}
			return changed;
    }

    public override void RefreshEditorForm()
    {
		    // Returns without touching the form when the params are missing or empty, so the
		    // controls keep their current values.
		    if(Params == null || Params.IsEmpty()) return;
      FormPhotic f = (FormPhotic)m_editorForm;

      // Each control is refreshed from the TaskParam with the matching name, the same names that
      // CopyParamsFromForm writes to.
      f.ControlAmount.RefreshTaskParam(Params.GetParam("Amount"));
      f.ControlCharacter.RefreshTaskParam(Params.GetParam("Character"));
      f.ControlAmplitude.RefreshTaskParam(Params.GetParam("Amplitude"));
      f.ControlLaterality.RefreshTaskParam(Params.GetParam("Laterality"));
      f.ControlLocation.RefreshTaskParam(Params.GetParam("Location"));
      m_editorForm.Invalidate();
    }
  }

  /// <summary>
  /// Holds the five values as named TaskParam entries. The string properties convert each entry's
  /// Value with ToString for the SQL builders, while the ...Param properties expose the TaskParam
  /// objects themselves.
  /// </summary>
  public class EditorPhoticParams: TaskEditorParams
  {
    public EditorPhoticParams()
    {
    }

    public string Amount
    {
	    get{ 
        return GetParam("Amount").Value.ToString(); 
      }
	    // Stores the value through SetParam under the name "Amount", the same key that the getter
	    // and AmountParam read.
	    set{ SetParam("Amount", value); }
    }
    public string Amplitude
    {
      get{ return GetParam("Amplitude").Value.ToString(); }
      set{ SetParam("Amplitude", value); }
    }
    public string Laterality
    {
	    get{ return GetParam("Laterality").Value.ToString(); }
	    set{ SetParam("Laterality", value); }
    }
    public string Location
    {
	    get{ return GetParam("Location").Value.ToString(); }
 	    set{ SetParam("Location", value); }
   }
    public string Character
    {
	    get{ return GetParam("Character").Value.ToString(); }
	    set{ SetParam("Character", value); }
    }

    /// <summary>
    /// XmlIgnore keeps XmlSerializer from writing the TaskParam objects, so only the five string
    /// properties are serialized.
    /// </summary>
    [XmlIgnore]
    public TaskParam AmountParam
    {
	    get{ return GetParam("Amount"); }
    }
    [XmlIgnore]
    public TaskParam AmplitudeParam
    {
	    get{ return GetParam("Amplitude"); }
    }
    [XmlIgnore]
    public TaskParam LateralityParam
    {
      get{ return GetParam("Laterality"); }
    }
    [XmlIgnore]
    public TaskParam LocationParam
    {
      get{ return GetParam("Location"); }
    }
    [XmlIgnore]
    public TaskParam CharacterParam
    {
      get{ return GetParam("Character"); }
    }

    public override void CreateParams( EEGReportControl.Services.EditorImpl editor )
    {
      TaskEditorImpl taskEditor = (TaskEditorImpl)editor;
      // Amount starts as "not done", the value CopyParamsFromForm checks for; the other four start
      // empty.
      TaskParam[] p = new TaskParam[]
      {
        new TaskParam( taskEditor, "Amount", "not done" ),
        new TaskParam( taskEditor, "Amplitude", "" ),
        new TaskParam( taskEditor, "Laterality", "" ),
        new TaskParam( taskEditor, "Location", "" ),
        new TaskParam( taskEditor, "Character", "" )
      };
      // The five initial values are registered through SetupDefaultParams before the base
      // CreateParams runs.
      SetupDefaultParams( p );
      base.CreateParams( editor );
    }
  }
}
