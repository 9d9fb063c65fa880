/*
 * Keeps five photic-stimulation descriptors (amount, character, amplitude, laterality, location)
 * as strings, mirrors them into five combo boxes on a FormPhotic editor, and saves them to one row
 * of the archive table keyed by the EEG name. Each value has a working copy and an archived copy.
 * Loading, Reset and a successful Insert or Update copy working values into the archive, Undo
 * copies them back, and Compare checks combo text against the archive to set the changed flag.
 * CreateEditor must run before any method that casts m_wndEditor to FormPhotic. Empty strings mean
 * unset and are replaced by fixed defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace EEGTasks
{
	public class EditorPhotic : EEGTasks.TaskEditorImpl, EEGReportControl.IDocPhotic
	{
		static private string s_FormName = "frmPhotic";
		/// <summary>
		/// Combo names known to the reporter's combo lists; s_LocationComboIndex picks
		/// "cboPhoticLocation" so ShowEditor and LoadListItems can reload just that list.
		/// </summary>
		static private string [] s_ComboNames =
			{
			"cboPhoticAmount",
			"cboPhoticAmplitude",
			"cboPhoticCharacter",
			"cboPhoticLaterality",
			"cboPhoticLocation"
			};
		/// <summary>
		/// Must stay in step with the order of s_ComboNames above.
		/// </summary>
		static int s_LocationComboIndex = 4;

		/// <summary>
		/// Column-name prefix, so "Photic" + "Amount" gives PhoticAmount; the transaction branches
		/// of Insert and Update spell the column names out and do not read this field.
		/// </summary>
		string m_FieldName = "Photic";

		/// <summary>
		/// Working values, changed through the properties, Store, Compare and the load methods.
		/// </summary>
		string m_Amount = "";
		string m_Character = "";
		string m_Amplitude = "";
		string m_Laterality = "";
		string m_Location = "";

		/// <summary>
		/// Baseline as of the last load, reset or successful save; CompareToArchived measures
		/// changes against it and Undo restores it.
		/// </summary>
		string m_AmountArchived = "";
		string m_CharacterArchived = "";
		string m_AmplitudeArchived = "";
		string m_LateralityArchived = "";
		string m_LocationArchived = "";

		/// <summary>
		/// Defaults used by Reset and ResetToDefaults, and by SetDefaultValues for any field left
		/// empty.
		/// </summary>
		static string c_Amount = "not done";
		static string c_Character = "slight response";
		static string c_Amplitude = "low";
		static string c_Laterality = "bilateral";
		static string c_Location = "parietal-occipital";

		public EditorPhotic()
		{
			m_strName = "Photic";
			m_NSamplesMax = 0; // no maximum
			m_TreeIndex = 9;
			m_NodeName = "EEGTasks.EditorPhotic";
			m_PrototypeName = 9;
			m_tblArchive = "tblPhotic";
			HasLocationCombo = true; 
		}
		/// <summary>
		/// Restores the working values from the baseline and pushes them into the combos before the
		/// base class runs its own undo.
		/// </summary>
		public override void Undo()
		{
			m_Amount = m_AmountArchived;
			m_Character = m_CharacterArchived;
			m_Amplitude = m_AmplitudeArchived;
			m_Laterality = m_LateralityArchived;
			m_Location = m_LocationArchived;
			Refresh();
			base.Undo();
		}
		/// <summary>
		/// Archives the defaults right after setting them, so the form counts as unchanged against
		/// the new baseline.
		/// </summary>
		public override void Reset()
		{
			m_Amount = c_Amount;
			m_Character = c_Character;
			m_Amplitude = c_Amplitude;
			m_Laterality = c_Laterality;
			m_Location = c_Location;

			SaveItemsToArchived();
			Refresh();
			base.Reset();
		}
		/// <summary>
		/// The setters change only the field; the combos show the new value after the next Refresh.
		/// </summary>
		public string Amount
		{
			get { return  m_Amount; }
			set { m_Amount = value; }
		}
		public string Amplitude
		{
			get { return  m_Amplitude; }
			set { m_Amplitude = value; }
		}
		public string Character
		{
			get { return  m_Character; }
			set { m_Character = value; }
		}
		public string Laterality
		{
			get { return  m_Laterality; }
			set { m_Laterality = value; }
		}
		public string Location
		{
			get { return  m_Location; }
			set { m_Location = value; }
		}
		/// <summary>
		/// m_wndEditor is assigned before base.CreateEditor and LoadListItems because both work
		/// with it; the empty combo name makes LoadListItems fill every combo listed for this form,
		/// and the icon is the form's first image.
		/// </summary>
		public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
		{
			FormPhotic wnd = new FormPhotic();
			wnd.Initialize( this );
			m_wndEditor = wnd;
			base.CreateEditor( eegReportControl );
			LoadListItems(s_FormName, "", "");
			m_Icon = (Bitmap) wnd.imageList1.Images[0];
		}
		public override bool ShowEditor()
		{
			// When the location list is flagged for reload, its items are fetched again and loaded
			// with the current Location kept as the value, then Refresh puts all five values back
			// into the combos.
			if ( ReloadLocationCombo )
			{
				m_EegReportControl.EegReporter.LoadComboItems   ( s_FormName, s_ComboNames[s_LocationComboIndex] );
				LoadListItems( s_FormName,  s_ComboNames[s_LocationComboIndex],  Location );
				Refresh();
			}
			return base.ShowEditor ();
		}
		/// <summary>
		/// name tells which combo changed. A differing combo text is copied into its working field
		/// and the report derivatives are regenerated. Example: archived Amount "not done", user
		/// picks another amount: m_Amount takes it, the report is refilled, CompareToArchived is
		/// false, SetChanged(true) runs and false is returned. An unknown name skips the switch but
		/// still runs the archive check.
		/// </summary>
		public override bool Compare(string name)
		{
			// While a record is loading, combo changes are ignored and reported as unchanged.
			if ( m_IsLoading )
			{
				return true;
			}
			bool bModified = false;
			FormPhotic wnd = (FormPhotic) m_wndEditor;

			switch (name)
				{
				case "ComboBoxAmount":
					if (wnd.ComboBoxAmount.DBCombo.Text != m_Amount )
					{
						m_Amount = wnd.ComboBoxAmount.DBCombo.Text;				
						bModified = true; 
					}
					break; 
				case "ComboBoxCharacter":
					if (wnd.ComboBoxCharacter.DBCombo.Text != m_Character )
					{
						m_Character = wnd.ComboBoxCharacter.DBCombo.Text;				
						bModified = true; 
					}
					break; 
				case "ComboBoxAmplitude":
					if (wnd.ComboBoxAmplitude.DBCombo.Text != m_Amplitude )
					{
						m_Amplitude = wnd.ComboBoxAmplitude.DBCombo.Text;				
						bModified = true; 
					}
					break;
				case "ComboBoxLaterality":
					if (wnd.ComboBoxLaterality.DBCombo.Text != m_Laterality )
					{
						m_Laterality = wnd.ComboBoxLaterality.DBCombo.Text;				
						bModified = true; 
					}
					break; 
				case "ComboBoxLocation":
					if (wnd.ComboBoxLocation.DBCombo.Text != m_Location )
					{
						m_Location = wnd.ComboBoxLocation.DBCombo.Text;				
						bModified = true; 
					}
					break; 
				}
			if (bModified)
			{
				m_EegReportControl.EegReport.FillReportDocument (EEGReportControl.TFillMode.Derivatives, EEGReportControl.TRegenerateEegReport.Yes );
			}
			bool bCompareToArchived = CompareToArchived ();
			SetChanged( ! bCompareToArchived);
			return bCompareToArchived;
		}
		
		/// <summary>
		/// Reads the combo text rather than the working fields, so it reflects what is on screen;
		/// true only when all five match.
		/// </summary>
		bool CompareToArchived()
		{
			FormPhotic wnd = (FormPhotic) m_wndEditor;
			return
				wnd.ComboBoxAmount.DBCombo.Text == m_AmountArchived &&
				wnd.ComboBoxAmplitude.DBCombo.Text == m_AmplitudeArchived &&
				wnd.ComboBoxLaterality.DBCombo.Text == m_LateralityArchived &&
				wnd.ComboBoxLocation.DBCombo.Text == m_LocationArchived &&
				wnd.ComboBoxCharacter.DBCombo.Text == m_CharacterArchived;
		}

		/// <summary>
		/// With an empty cboName, every combo listed under frmName in the reporter's Combos is
		/// wired up and filled, and names without a matching combo are skipped; otherwise only
		/// cboName is filled and cboValue is passed along to LoadItems.
		/// </summary>
		void LoadListItems( string frmName, string cboName, string cboValue )
		{			
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			FormPhotic wnd = (FormPhotic) m_wndEditor;
			EEGControls.DBComboBox cbo;
			EEGReportControl.IEditorsForm frmI = (EEGReportControl.IEditorsForm) m_wndEditor;
			if ( cboName == "" )
			{
				foreach ( string name in ((System.Collections.SortedList) m_EegReportControl.EegReporter.Combos[frmName]).Keys )
				{
					cbo = wnd.GetComboByCboName( name );
					if ( null != cbo )
					{
						cbo.EditorForm = frmI;
						cbo.EegReporter = m_EegReportControl.EegReporter;
						// AppendToTable and AddComboItem let the combo add entries the user types
						// to the reporter's stored lists.
						cbo.AppendToTable = true;
						cbo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
						cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
						cbo.LoadItems( frmName,  name );
					}
				}
				// A full load also fills the location list, so no separate reload is pending.
				ReloadLocationCombo = false;
			}
			else
			{
				cbo = wnd.GetComboByCboName( cboName );
				if ( null != cbo )
				{
					cbo.EditorForm = frmI;
					cbo.EegReporter = m_EegReportControl.EegReporter;
					cbo.AppendToTable = true;
					cbo.AddComboItem = m_EegReportControl.EegReporter.AddComboItem;
					cbo.ComboItems = m_EegReportControl.EegReporter.Combos;
					cbo.LoadItems( frmName,  cboName, cboValue ); 
					if ( cboName == s_ComboNames[s_LocationComboIndex] )
					{
						ReloadLocationCombo = false;
					}
				}
			}
			Cursor.Current = System.Windows.Forms.Cursors.Default; 
		}

		/// <summary>
		/// Returns false when there is no database or task array. Otherwise it reads the row
		/// through a new query, or through the open transaction when there is one. A missing row
		/// yields empty strings, and SetDefaultValues then turns them into defaults before they
		/// become the baseline.
		/// </summary>
		protected override bool LoadRecord(string eegName)
		{
			if ( m_EegReportControl.EegReporter.Database == null ||
				 m_EegReportControl.TasksArray == null )
			{
				return false; 
			}
			if ( null == m_EegReportControl.TransactionEEG )
			{
				EEGDatabase.QueryImpl q  = m_EegReportControl.EegReporter.Database.NewQuery();
				if ( null == q )
				{
					return false; 
				}
				q.Add( "SELECT * FROM " +  m_tblArchive);
				// Doubling single quotes keeps a name such as A'B inside the literal as 'A''B'.
				q.Add( " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" +  eegName.Replace( "'", "''" ) +  "'"  );
				q.Open();
				if ( !q.EOF )
				{
					// update hidden fields
					m_Amount =  q.FieldByName( m_FieldName + "Amount");
					m_Character =  q.FieldByName(m_FieldName + "Character");
					m_Amplitude =  q.FieldByName(m_FieldName + "Amplitude");
					m_Laterality =  q.FieldByName(m_FieldName + "Laterality");
					m_Location =  q.FieldByName(m_FieldName + "Location");
				}
				else
				{
					// defaults
					m_Amount = "";
					m_Character = "";
					m_Amplitude = "";
					m_Laterality = "";
					m_Location = "";
				}
				q.Close();
			}
			else
			{
				if ( m_EegReportControl.TransactionEEG.GetData() )
				{
					// update hidden fields
					m_Amount =  m_EegReportControl.TransactionEEG.StringByName( m_FieldName + "Amount");
					m_Amplitude =  m_EegReportControl.TransactionEEG.StringByName( m_FieldName + "Amplitude");
					m_Character =  m_EegReportControl.TransactionEEG.StringByName( m_FieldName + "Character");
					m_Laterality =  m_EegReportControl.TransactionEEG.StringByName( m_FieldName + "Laterality");
					m_Location =  m_EegReportControl.TransactionEEG.StringByName( m_FieldName + "Location");
				}
				else
				{
					m_Amount = "";
					m_Amplitude = "";
					m_Character = "";
					m_Laterality = "";
					m_Location = "";
				}
				m_EegReportControl.TransactionEEG.CloseReader();
			}
			SetDefaultValues();
			SaveItemsToArchived();
			return true; 
		}
		/// <summary>
		/// Reads nothing; it keeps the current working values, fills empty ones with defaults and
		/// makes them the baseline.
		/// </summary>
		protected override bool  LoadRecordFromClient ()
		{
			if ( m_EegReportControl.TasksArray == null )
			{
				return false; 
			}
			SetDefaultValues();
			SetDefaultValues();
			SaveItemsToArchived();
			return true; 
		}
		/// <summary>
		/// Only empty strings are replaced; a null value stays null.
		/// </summary>
		protected override void SetDefaultValues()
		{
			if ( m_Amount == "" )
			{
				m_Amount = c_Amount;						
			}
			if ( m_Character == "" )
			{
				m_Character = c_Character;						
			}
			if ( m_Amplitude == "" )
			{
				m_Amplitude = c_Amplitude;						
			}
			if ( m_Laterality == "" )
			{
				m_Laterality = c_Laterality;						
			}
			if ( m_Location == "" )
			{
				m_Location = c_Location;						
			}
		}
		/// <summary>
		/// Sets four values through the properties and leaves Amount as it is; nothing is archived,
		/// so later Compare calls report these as changes.
		/// </summary>
		public void ResetToDefaults()
		{
			Amplitude = c_Amplitude;
			Character = c_Character;
			Laterality = c_Laterality;
			Location = c_Location;
			Refresh();
		}
		/// <summary>
		/// A null keyFieldName falls back to the default key column; in Insert an empty string is
		/// used as given. On success the saved values become the baseline.
		/// </summary>
		protected override bool Insert( string tableName, string keyFieldName, string eegName )
		{
			string  keyName = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
			bool bSuccess = false;
			if ( null == m_EegReportControl.TransactionEEG )
			{
				EEGDatabase.QueryImpl q  = m_EegReportControl.EegReporter.Database.NewQuery();
				if ( null == q )
				{
					return false; 
				}
				q.Add( "INSERT INTO " + tableName + " (" + keyName);
				q.Add( ", " + m_FieldName + "Amount" );
				q.Add( ", " + m_FieldName + "Character" );
				q.Add( ", " + m_FieldName + "Amplitude" );
				q.Add( ", " + m_FieldName + "Laterality" );
				q.Add( ", " + m_FieldName + "Location" );
				q.Add( ", DateModified)"  );
				q.Add( "VALUES('" + eegName.Replace( "'", "''" ) + "'" );
				q.Add( ", '" + m_Amount.Replace( "'", "''" ) + "'");
				q.Add( ", '" + m_Character.Replace( "'", "''" ) + "'"  );
				q.Add( ", '" + m_Amplitude.Replace( "'", "''" ) + "'" );
				q.Add( ", '" + m_Laterality.Replace( "'", "''" ) + "'" );
				q.Add( ", '" + m_Location.Replace( "'", "''" ) + "'" );
				// The # marks wrap a date-time literal built from DateTime's default string form
				// of the current time.
				q.Add( ", #" + System.DateTime .Now + "#)"  );

				bSuccess = q.ExecSQL();
				q.Close();
			}
			else
			{
				DateTime dtNow = System.DateTime.Now;
				// Column order here differs from the query branch, but in each branch the values
				// follow their own column list.
				m_EegReportControl.TransactionEEG.CommandText =
					"INSERT INTO " + tableName + " (" + keyName + ", PhoticAmount, PhoticAmplitude, PhoticCharacter, PhoticLaterality, PhoticLocation, DateModified)" +
					"VALUES('" + eegName.Replace("'", "''") + "', '" + m_Amount.Replace("'", "''") 
					+ "', '" + m_Amplitude.Replace("'", "''") 
					+ "', '" + m_Character.Replace("'", "''") 
					+ "', '" + m_Laterality.Replace("'", "''") 
					+ "', '" + m_Location.Replace("'", "''") 
					+ "', #" + dtNow 
					+ "#);";
				Exception e = null;
				// Success means at least one row was affected; the exception passed back is not
				// examined here.
				int aff = m_EegReportControl.TransactionEEG.ExecuteNonQuery( System.DateTime.MinValue, ref e);
				if (aff > 0)
				{
					bSuccess = true;
				}
			}
			if ( bSuccess)
			{
				SaveItemsToArchived();
			}
			return bSuccess;
		}
		/// <summary>
		/// Sets all five columns plus DateModified on the row whose key column equals eegName. The
		/// key column is keyFieldName when it is non-empty and the default column otherwise. On
		/// success the values become the baseline.
		/// </summary>
		protected override bool Update( string tableName, string keyFieldName, string eegName )
		{
			bool bSuccess = false;
			if ( null == m_EegReportControl.TransactionEEG )
			{
				EEGDatabase.QueryImpl q  = m_EegReportControl.EegReporter.Database.NewQuery();
				if ( null == q )
				{
					return false; 
				}

				q.Add( "UPDATE " + tableName + " SET");
				q.Add( "  " + m_FieldName + "Amount='" + m_Amount.Replace( "'", "''" ) + "'");
				q.Add( ", " + m_FieldName + "Character='" + m_Character.Replace( "'", "''" ) + "'"  );
				q.Add( ", " + m_FieldName + "Amplitude='" + m_Amplitude.Replace( "'", "''" ) + "'" );
				q.Add( ", " + m_FieldName + "Laterality='" + m_Laterality.Replace( "'", "''" ) + "'" );
				q.Add( ", " + m_FieldName + "Location='" + m_Location.Replace( "'", "''" ) + "'" );
				q.Add( ", DateModified=#" + System.DateTime .Now + "#" );
				if ( keyFieldName != null && keyFieldName != "" )
				{
					q.Add( " WHERE " + keyFieldName + "='" + eegName.Replace( "'", "''" ) +  "'"  );
				}
				else
				{
					// Without a key field name this branch matches the row on the default key
					// column.
					q.Add(  " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" +  eegName.Replace( "'", "''" ) +  "'"  );
				}
				bSuccess = q.ExecSQL();
				q.Close();
			}
			else
			{
				System.DateTime dtNow = System.DateTime.Now; 
				m_EegReportControl.TransactionEEG .CommandText =
					"UPDATE " + tableName + " SET" + 
					"  PhoticAmount='" + m_Amount.Replace( "'", "''" ) + "'" + 
					", PhoticAmplitude='" + m_Amplitude.Replace( "'", "''" ) + "'" + 
					", PhoticCharacter='" + m_Character.Replace( "'", "''" ) + "'" + 
					", PhoticLaterality='" + m_Laterality.Replace( "'", "''" ) + "'" + 
					", PhoticLocation='" + m_Location.Replace( "'", "''" ) + "'" +
					", DateModified=#" + dtNow + "#";
				// Same key-column choice as the query branch, with the statement ended by a
				// semicolon.
				if ( keyFieldName != null && keyFieldName != "" )
				{
					m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace( "'", "''" ) +  "';";
				}
				else
				{
					m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace( "'", "''" ) +  "';"; 
				}
				Exception e = null;
				int aff = m_EegReportControl.TransactionEEG.ExecuteNonQuery( System.DateTime.MinValue, ref e);
				if (aff > 0)
				{
					bSuccess = true;
				}
			}
			if ( bSuccess)
			{
				SaveItemsToArchived();
			}
			return bSuccess;
		}
		/// <summary>
		/// Copies the working values into the combos and repaints the editor.
		/// </summary>
		public override void Refresh()
		{
			FormPhotic wnd = (FormPhotic) m_wndEditor;
			wnd.ComboBoxAmount.DBCombo.Text  = m_Amount;
			wnd.ComboBoxCharacter.DBCombo.Text  = m_Character;
			wnd.ComboBoxAmplitude.DBCombo.Text  = m_Amplitude;
			wnd.ComboBoxLaterality.DBCombo.Text  = m_Laterality;
			wnd.ComboBoxLocation.DBCombo.Text  = m_Location;
			m_wndEditor.Invalidate();
		}
		/// <summary>
		/// Reads the combos into the working fields before the base class stores, so the base sees
		/// the current screen values.
		/// </summary>
		public override bool Store()
		{
			FormPhotic wnd = (FormPhotic) m_wndEditor;
			m_Amount = wnd.ComboBoxAmount.DBCombo.Text;
			m_Character = wnd.ComboBoxCharacter.DBCombo.Text;
			m_Amplitude = wnd.ComboBoxAmplitude.DBCombo.Text;
			m_Laterality = wnd.ComboBoxLaterality.DBCombo.Text;
			m_Location = wnd.ComboBoxLocation.DBCombo.Text;
			base.Store();
			return true;
		}
		/// <summary>
		/// Sets the baseline used by CompareToArchived and Undo.
		/// </summary>
		void SaveItemsToArchived()
		{
			m_AmountArchived = m_Amount;
			m_CharacterArchived = m_Character;
			m_AmplitudeArchived = m_Amplitude;
			m_LateralityArchived = m_Laterality;
			m_LocationArchived = m_Location;
		}

	}
}
