/*
 * Holds the five hyperventilation findings (amount, character, amplitude, laterality, location)
 * for one EEG, shows them in a form of combo boxes, and reads and writes them as one row of a
 * database table. LoadRecord or LoadRecordFromClient fills the m_ fields, SetDefaultValues
 * replaces blanks, and SaveItemsToArchived copies the result into the Archived fields as a
 * baseline. Refresh pushes the fields into the combos; Compare pulls one combo's text back,
 * regenerates the report's derivatives when it differs, and checks every combo against the
 * baseline to set the changed flag. Insert and Update write the fields and move the baseline only
 * on success, while Undo restores from it. CreateEditor must run first, since most methods cast
 * m_wndEditor to the form.
 */
using System;
using EEGCommon;
using System.Windows.Forms;
using EEGDatabase;
using System.Drawing;
using EEGControls;
using EEGReportControl;

namespace EEGTasks
{
	public class EditorHyperventilation : TaskEditorImpl, IDocHyperventilation
	{
		/// <summary>
		/// Sets the base-class settings; m_tblArchive names the table that LoadRecord selects from.
		/// </summary>
		public EditorHyperventilation()
		{
			m_strName = "Hyperventilation";
			m_NSamplesMax = 0;
			m_TreeIndex = 10;
			m_NodeName = "EEGTasks.EditorHyperventilation";
			m_PrototypeName = 10;
			m_tblArchive = "tblHyperventilation";
			HasLocationCombo = true;
		}
		private static string s_FormName = "frmHyperventilation";
		private static string[] s_ComboNames = 
			{"cboHyperventilationAmount","cboHyperventilationAmplitude",
			"cboHyperventilationCharacter","cboHyperventilationLaterality",
			"cboHyperventilationLocation"};
		/// <summary>
		/// Index 4 selects "cboHyperventilationLocation" from s_ComboNames, so ShowEditor and
		/// LoadListItems can reload just the location list.
		/// </summary>
		private static int s_LocationComboIndex = 4;
		/// <summary>
		/// Defaults used by Reset, SetDefaultValues and ResetToDefaults.
		/// </summary>
		static string c_Amount="not done";
		static string c_Character="slight nonlocalized slowing";
		static string c_Amplitude="low";
		static string c_Laterality="bilateral";
		static string c_Location="fronto-central";

		#region member variables
		/// <summary>
		/// Prefix for column names: "Hyperventilation" + "Amount" gives the column
		/// HyperventilationAmount.
		/// </summary>
		private string m_FieldName="Hyperventilation";
		private string m_Amount="";
		private string m_Character="";
		private string m_Amplitude="";
		private string m_Laterality="";
		private string m_Location="";
		#endregion member variables

		#region archive members must have same order as listed above
		/// <summary>
		/// Baseline of the last loaded, reset or saved values; Undo restores from it and
		/// CompareToArchived tests the combos against it.
		/// </summary>
		private string m_AmountArchived="";
		private string m_CharacterArchived="";
		private string m_AmplitudeArchived="";
		private string m_LateralityArchived="";
		private string m_LocationArchived="";
		#endregion member variables

		/// <summary>
		/// Fields are restored before Refresh so the combos show the baseline before the base class
		/// runs its own undo.
		/// </summary>
		public override void Undo()
		{
			m_Amount=m_AmountArchived;
			m_Character=m_CharacterArchived;
			m_Amplitude=m_AmplitudeArchived;
			m_Laterality=m_LateralityArchived;
			m_Location=m_LocationArchived;
			Refresh();
			base.Undo();
		}
		/// <summary>
		/// Unlike ResetToDefaults, this also archives the defaults, so right after a reset the form
		/// counts as unchanged.
		/// </summary>
		public override void Reset()
		{
			m_Amount=c_Amount;
			m_Character=c_Character;
			m_Amplitude=c_Amplitude;
			m_Laterality=c_Laterality;
			m_Location=c_Location;
			SaveItemsToArchived();
			Refresh();
			base.Reset();
		}

		#region IDocHyperventilation Members
		public string  Amount
		{
			get
			{
				return m_Amount;
			}
			set{m_Amount=value;}
		}

		public string Amplitude
		{
			get
			{
				return m_Amplitude;
			}
			set{m_Amplitude=value;}
		}

		public string Character
		{
			get
			{
				return m_Character;
			}
            set{ m_Character = value; }
		}
		
		public string Laterality
		{
			get
			{
				return m_Laterality;
			}
			set{m_Laterality=value;}
		}

		/// <summary>
		/// returns and sets the location text to be used in the derivatives asa string.
		/// </summary>
		public string Location
		{
			get{return m_Location;}
			set{m_Location=value;}
		}

		#endregion
		/// <summary>
		/// The form is created and initialized before base.CreateEditor, and LoadListItems with an
		/// empty combo name then loads the item list of every combo registered for the form; the
		/// icon is the first image in the form's image list.
		/// </summary>
		public override void CreateEditor( EegReportControl eegReportControl)
		{
			FormHyperventilation wnd = new FormHyperventilation();
			wnd.Initialize(this);
			m_wndEditor = wnd;
			base.CreateEditor( eegReportControl);
			LoadListItems(s_FormName,"","");
			m_Icon = (System.Drawing.Bitmap)wnd.imageList1.Images[0];
		}

		/// <summary>
		/// When ReloadLocationCombo is set, the location items are fetched again from the reporter,
		/// reloaded with the current Location as the chosen value, and Refresh puts all five values
		/// back on screen.
		/// </summary>
		public override bool ShowEditor()
		{
			if(ReloadLocationCombo)
			{
				m_EegReportControl.EegReporter.LoadComboItems(s_FormName, s_ComboNames[s_LocationComboIndex]);
				LoadListItems(s_FormName,s_ComboNames[s_LocationComboIndex],Location);
				Refresh();
			}
			return base.ShowEditor();
		}

		/// <summary>
		/// Returns true when the form matches the baseline and passes the inverse to SetChanged.
		/// While m_IsLoading is set it returns true without touching any state, so combo changes
		/// made during loading are not taken as edits. A name matching none of the cases skips
		/// straight to the baseline check.
		/// </summary>
		public override bool Compare(string name)
		{
			if(m_IsLoading)
				return true;
			bool changed=false;
			FormHyperventilation myWnd=m_wndEditor as FormHyperventilation;
			switch(name)
			{
				case "ComboBoxAmount":
					if(myWnd.ComboBoxAmount.DBCombo.Text!=m_Amount)
					{
						m_Amount=myWnd.ComboBoxAmount.DBCombo.Text;
						changed=true;
					}
					break;
				case "ComboBoxAmplitude":
					if(myWnd.ComboBoxAmplitude.DBCombo.Text!=m_Amplitude)
					{
						m_Amplitude=myWnd.ComboBoxAmplitude.DBCombo.Text;
						changed=true;
					}
					break;
				case "ComboBoxLaterality":
					if(myWnd.ComboBoxLaterality.DBCombo.Text!=m_Laterality)
					{
						m_Laterality=myWnd.ComboBoxLaterality.DBCombo.Text;
						changed=true;
					}
					break;
				case "ComboBoxLocation":
					if(myWnd.ComboBoxLocation.DBCombo.Text!=m_Location)
					{
						m_Location=myWnd.ComboBoxLocation.DBCombo.Text;
						changed=true;
					}
					break;
				case "ComboBoxCharacter":
					if(myWnd.ComboBoxCharacter.DBCombo.Text!=m_Character)
					{
						m_Character=myWnd.ComboBoxCharacter.DBCombo.Text;
						changed=true;
					}
					break;

			}
			// The report is refilled only when a field really took a new value, not on every call
			// with unchanged text.
			if(changed)
				m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives,TRegenerateEegReport.Yes);

			bool retVal=CompareToArchived();
			SetChanged(!retVal);
			return retVal;
		}

		/// <summary>
		/// Reads the combos rather than the fields, so it reflects what is on screen; true only
		/// when all five texts equal their archived values.
		/// </summary>
		private bool CompareToArchived()
		{
			FormHyperventilation myWnd=m_wndEditor as FormHyperventilation;

			return (myWnd.ComboBoxAmount.DBCombo.Text==m_AmountArchived &&
				myWnd.ComboBoxAmplitude.DBCombo.Text==m_AmplitudeArchived &&
				myWnd.ComboBoxLaterality.DBCombo.Text==m_LateralityArchived && 
				myWnd.ComboBoxLocation.DBCombo.Text==m_LocationArchived && 
				myWnd.ComboBoxCharacter.DBCombo.Text==m_CharacterArchived);
		}

		/// <summary>
		/// With an empty cboName, every combo name stored under frmName in the reporter's Combos
		/// list is wired to the reporter and loaded, skipping names the form has no combo for, and
		/// ReloadLocationCombo is cleared. With a name, only that combo is loaded with cboValue as
		/// its value, and the flag is cleared only when that combo is the location combo.
		/// </summary>
		private void LoadListItems(string frmName, string cboName, string cboValue)
		{
			Cursor.Current = Cursors.WaitCursor;
			FormHyperventilation myWnd=(FormHyperventilation) m_wndEditor;
			IEditorsForm theForm=(IEditorsForm)m_wndEditor;
			DBComboBox theCombo;
			if (cboName=="")
			{
				foreach(string key in ((System.Collections.SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
				{
					theCombo=myWnd.GetComboByCboName(key);
					if(theCombo!=null)
					{
						theCombo.EditorForm=theForm;
						theCombo.EegReporter=m_EegReportControl.EegReporter;
						theCombo.AppendToTable=true;
						theCombo.AddComboItem=m_EegReportControl.EegReporter.AddComboItem;
						theCombo.ComboItems=m_EegReportControl.EegReporter.Combos;
						theCombo.LoadItems(frmName,key);
					}
				}
				ReloadLocationCombo=false;
			}
			else
			{
				theCombo=myWnd.GetComboByCboName(cboName);
				if(theCombo!=null)
				{
					theCombo.EditorForm=theForm;
					theCombo.EegReporter=m_EegReportControl.EegReporter;
					theCombo.AppendToTable=true;
					theCombo.AddComboItem=m_EegReportControl.EegReporter.AddComboItem;
					theCombo.ComboItems=m_EegReportControl.EegReporter.Combos;
					theCombo.LoadItems(frmName,cboName,cboValue);
					if(cboName==s_ComboNames[s_LocationComboIndex])
						ReloadLocationCombo=false;
				}
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// attempts to retrieve data from the database, rather than the grid. 
		/// </summary>
		/// <returns>returns false on database unavailable, to retrieve
		/// data directly from the grid. returns true if successful.
		/// </returns>
		protected override bool LoadRecord(string eegName)
		{
			// abort to call to load from grid:
			if(m_EegReportControl.EegReporter.Database == null ||
				m_EegReportControl.TasksArray == null )
				return false;
		 
			// Without a transaction, the row is found by the key column named by EEG_or_EMU;
			// single quotes in eegName are doubled, so a'b becomes 'a''b'. Only the first row is
			// read, and no row blanks all five fields.
			if(m_EegReportControl.TransactionEEG == null)
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("SELECT * FROM "+this.m_tblArchive);
				query.Add(" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU+"='"+eegName.Replace("'","''")+"'");
				query.Open();
				if(!query.EOF)
				{
					m_Amount = query.FieldByName(m_FieldName+"Amount");
					m_Character = query.FieldByName(m_FieldName+"Character");
					m_Amplitude = query.FieldByName(m_FieldName+"Amplitude");
					m_Laterality = query.FieldByName(m_FieldName+"Laterality");
					m_Location = query.FieldByName(m_FieldName+"Location");
				}
				else
				{
					m_Amount="";
					m_Character="";
					m_Amplitude="";
					m_Laterality="";
					m_Location="";
				}
				query.Close();
			}
			else
			{
				// With a transaction, a failed GetData blanks the fields, and the reader is closed
				// in both cases.
				if(m_EegReportControl.TransactionEEG.GetData())
				{
					m_Amount = m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Amount");
					m_Amplitude = m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Amplitude");
					m_Character = m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Character");
					m_Laterality = m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Laterality");
					m_Location = m_EegReportControl.TransactionEEG.StringByName(m_FieldName+"Location");
				}
				else
				{
					m_Amount="";
					m_Amplitude="";
					m_Character="";
					m_Laterality="";
					m_Location="";
				}
				m_EegReportControl.TransactionEEG.CloseReader();
			}
			// Blanks become defaults before the baseline is taken, so an empty column shows its
			// default and still counts as unchanged.
			SetDefaultValues();
			SaveItemsToArchived();
			return true;
		}
		/// <summary>
		/// if database is unavailable, LoadRecordFromClient is called to goto the client system dsEEG
		/// tasks.
		/// </summary>
		protected override bool LoadRecordFromClient()
		{
			// The fields keep whatever they already hold; only blanks are filled with defaults
			// before the baseline is taken.
			if(m_EegReportControl.TasksArray == null)
				return false;

			SetDefaultValues();
			SetDefaultValues();
			SaveItemsToArchived();
			return true;
		}

		/// <summary>
		/// Only empty strings are replaced; a null field does not equal "" and is left as it is.
		/// </summary>
		protected override void SetDefaultValues()
		{
			if(m_Amount=="")
				m_Amount=c_Amount;
			if(m_Character=="")
				m_Character=c_Character;
			if(m_Amplitude=="")
				m_Amplitude=c_Amplitude;
			if(m_Laterality=="")
				m_Laterality=c_Laterality;
			if(m_Location=="")
				m_Location=c_Location;
		}
		/// <summary>
		/// Sets four fields, leaving Amount as is, and does not touch the baseline, so the next
		/// Compare reports a change.
		/// </summary>
		public void ResetToDefaults()
		{
			Amplitude=c_Amplitude;
			Character=c_Character;
			Laterality=c_Laterality;
			Location=c_Location;
			Refresh();
		}

		/// <summary>
		/// Doubles single quotes for SQL string literals; null comes back as null, which string
		/// concatenation turns into empty text.
		/// </summary>
		private static string Quote(string value)
		{
			return value==null?value:value.Replace("'","''");
		}

		/// <summary>
		/// A null keyFieldName falls back to the EEG_or_EMU column, but an empty one is used as
		/// given. The two paths list the columns in different orders, with each value matching its
		/// column. DateModified is written between # signs using the current culture's date format.
		/// Success comes from ExecSQL, or from more than zero affected rows in the transaction
		/// path, and only success moves the baseline.
		/// </summary>
		protected override bool Insert(string tableName, string keyFieldName, string eegName)
		{
			string keyField=(keyFieldName==null?m_EegReportControl.EegReporter.Defaults.EEG_or_EMU:keyFieldName);
			bool retVal=false;
			if(m_EegReportControl.TransactionEEG==null)
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;

				query.Add("INSERT INTO "+tableName+" ("+keyField);
				query.Add(", "+m_FieldName+"Amount");
				query.Add(", "+m_FieldName+"Character");
				query.Add(", "+m_FieldName+"Amplitude");
				query.Add(", "+m_FieldName+"Laterality");
				query.Add(", "+m_FieldName+"Location");
				query.Add(", DateModified)");
				query.Add("VALUES('"+eegName.Replace("'","''")+"'");
				query.Add(", '"+Quote(m_Amount)+"'");
				query.Add(", '"+Quote(m_Character)+"'");
				query.Add(", '"+Quote(m_Amplitude)+"'");
				query.Add(", '"+Quote(m_Laterality)+"'");
				query.Add(", '"+Quote(m_Location)+"'");
				query.Add(", #"+System.DateTime.Now+"#)");
				retVal=query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime changeDate=System.DateTime.Now;
				m_EegReportControl.TransactionEEG.CommandText=
					"INSERT INTO "+tableName+" ("+keyField+
					", HyperventilationAmount, HyperventilationAmplitude, "+
					"HyperventilationCharacter, HyperventilationLaterality, HyperventilationLocation"+
					", DateModified)VALUES('"+eegName.Replace("'","''")+
					"', '"+Quote(m_Amount)+
					"', '"+Quote(m_Amplitude)+
					"', '"+Quote(m_Character)+
					"', '"+Quote(m_Laterality)+
					"', '"+Quote(m_Location)+
					"', #"+changeDate+ "#);";
				Exception exc=null;
				// The exception slot is passed by reference, but only the affected-row count
				// decides the result here.
				int nchanged=m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue,ref exc);
				if(nchanged>0)
				{
					retVal=true;
				}
			}
			if(retVal)
			{
				SaveItemsToArchived();
			}
			return retVal;
		}

		/// <summary>
		/// The row is matched on keyFieldName when it is neither null nor empty, else on the
		/// EEG_or_EMU column; quoting, dates and the success rule are as in Insert.
		/// </summary>
		protected override bool Update(string tableName, string keyFieldName, string eegName)
		{
			bool retVal=false;
			if(m_EegReportControl.TransactionEEG==null)
			{
				QueryImpl query = m_EegReportControl.EegReporter.Database.NewQuery();
				if(query == null)
					return false;
				query.Add("UPDATE "+tableName+" SET");
				query.Add("  "+m_FieldName+"Amount='"+Quote(m_Amount)+"'");
				query.Add(", "+m_FieldName+"Character='"+Quote(m_Character)+"'");
				query.Add(", "+m_FieldName+"Amplitude='"+Quote(m_Amplitude)+"'");
				query.Add(", "+m_FieldName+"Laterality='"+Quote(m_Laterality)+"'");
				query.Add(", "+m_FieldName+"Location='"+Quote(m_Location)+"'");
				query.Add(", DateModified=#"+System.DateTime.Now+"#");
				if(keyFieldName!=null && keyFieldName!="")
					query.Add(" WHERE "+keyFieldName+"='"+eegName.Replace("'","''")+"'");
				else
					query.Add(" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU+"='"+eegName.Replace("'","''")+"'");

				retVal=query.ExecSQL();
				query.Close();
			}
			else
			{
				DateTime changeDate=System.DateTime.Now;
				m_EegReportControl.TransactionEEG.CommandText =
					"UPDATE "+tableName+
					" SET  "+m_FieldName+
					"Amount='"+Quote(m_Amount)+
					"', "+m_FieldName+
					"Amplitude='"+Quote(m_Amplitude)+"', "+m_FieldName+
					"Character='"+Quote(m_Character)+"', "+m_FieldName+
					"Laterality='"+Quote(m_Laterality)+"', "+m_FieldName+
					"Location='"+Quote(m_Location)+ "', DateModified=#"+ changeDate + "#";
				if(keyFieldName!=null && keyFieldName!="")
					m_EegReportControl.TransactionEEG.CommandText +=
						" WHERE "+keyFieldName+"='"+ eegName.Replace("'","''") + "';";
				else
					m_EegReportControl.TransactionEEG.CommandText +=
						" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU+
						"='"+eegName.Replace("'","''") + "';";
				Exception exc=null;
				int nchanged=m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue,ref exc);
				if(nchanged>0)
				{
					retVal=true;
				}
			}
			if(retVal)
			{
				SaveItemsToArchived();
			}
			return retVal;
		}
		/// <summary>
		/// Writes all five fields into the combos and invalidates the form so it repaints.
		/// </summary>
		public override void Refresh()
		{
			FormHyperventilation myWnd=(FormHyperventilation) m_wndEditor;
			myWnd.ComboBoxAmount.DBCombo.Text=m_Amount;
			myWnd.ComboBoxCharacter.DBCombo.Text=m_Character;
			myWnd.ComboBoxAmplitude.DBCombo.Text=m_Amplitude;
			myWnd.ComboBoxLaterality.DBCombo.Text=m_Laterality;
			myWnd.ComboBoxLocation.DBCombo.Text=m_Location;
			m_wndEditor.Invalidate();
		}
		/// <summary>
		/// Copies the combo texts into the fields without moving the baseline, so Undo still
		/// returns to the last loaded or saved values; always returns true.
		/// </summary>
		public override bool Store()
		{
			FormHyperventilation myWnd=(FormHyperventilation) m_wndEditor;
			m_Amount=myWnd.ComboBoxAmount.DBCombo.Text;
			m_Character=myWnd.ComboBoxCharacter.DBCombo.Text;
			m_Amplitude=myWnd.ComboBoxAmplitude.DBCombo.Text;
			m_Laterality=myWnd.ComboBoxLaterality.DBCombo.Text;
			m_Location=myWnd.ComboBoxLocation.DBCombo.Text;
			base.Store();
			return true;
		}
		/// <summary>
		/// Saves the contents of the m_ member variables to the corresponding
		/// Archived variables.
		/// </summary>
		private void SaveItemsToArchived()
		{
			m_AmountArchived=m_Amount;
			m_CharacterArchived=m_Character;
			m_AmplitudeArchived=m_Amplitude;
			m_LateralityArchived=m_Laterality;
			m_LocationArchived=m_Location;
		}
	}
}
