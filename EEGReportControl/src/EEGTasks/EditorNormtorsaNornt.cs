/*
 * Edits one report section made of five combo-box text fields: amount, amplitude, character,
 * laterality and location. LoadRecord reads these fields from the table in m_tblArchive, using
 * either its own query or the caller's transaction, into member strings. It then decides whether
 * the record is empty, fills in the default amount and snapshots everything into the archived
 * copies. Refresh pushes the members into the form's combos, Compare pulls one combo back when it
 * is named and checks all combos against the snapshot, and Store copies every combo into the
 * members. Insert and Update write the members to the table and re-snapshot on success.
 * CreateEditor must run first, because the other methods cast m_wndEditor to FormNormtorsaNornt.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Data;

using EEGControls;
using EEGDatabase;
using EEGReportControl;

namespace EEGTasks
{
    /// <summary>
    /// Keeps two parallel sets of five strings: working values that the form edits, and archived
    /// copies taken after a load or a successful write, which Undo restores and CompareToArchived
    /// checks against.
    /// </summary>
    public class EditorNormtorsaNornt :
        TaskEditorImpl,
        IDocNormtorsaNornt
    {
        public EditorNormtorsaNornt() : 
            base()
        {
            m_strName               = "Normal Variant";
            m_NSamplesMax           = 3;
            m_NodeName              = "EEGTasks.EditorNormtorsaNornt";
            m_TreeIndex             = 5;
            m_PrototypeName         = 5;
            // This is the base table name only; CreateEditor appends the sample number for any
            // non-zero sample, and LoadRecord then queries that suffixed table.
            m_tblArchive            = "tblNormtorsaNornts";

            HasLocationCombo        = true;
        }

        //---------------------------------------------------
        // some static data members
        //---------------------------------------------------

        static private string s_FormName        = "frmNormtorsaNornts";
        /// <summary>
        /// Combo list names under s_FormName in the reporter's Combos collection; ShowEditor and
        /// LoadListItems reach the location entry through s_LocationComboIndex.
        /// </summary>
        static private string[] s_ComboNames    =
        {
            "cboNormtorsaNorntsAmount",
            "cboNormtorsaNorntsAmplitude",
            "cboNormtorsaNorntsCharacter",
            "cboNormtorsaNorntsLaterality",
            "cboNormtorsaNorntsLocation"
        };

        /// <summary>
        /// Index into s_ComboNames; 4 selects "cboNormtorsaNorntsLocation". It must change if that
        /// array is reordered.
        /// </summary>
        static private int s_LocationComboIndex = 4;        // index to location combo

        //---------------------------------------------------
        private string m_FieldName = "NormtorsaNornts";   // used also as property name in UI script

        /// <summary>
        /// Working values, read and written by Refresh, Compare, Store, LoadRecord, Insert and
        /// Update.
        /// </summary>
        private string m_Amount         = "";
        /// <summary>
        /// Default amount, set by SetDefaultValues and Reset. SetEmptyRecord treats it like a
        /// blank, so a record whose amount is "none" and whose other fields are all blank still
        /// counts as empty.
        /// </summary>
        private static string c_Amount  = "none";
        private string m_Character      = "";
        private string m_Amplitude      = "";
        private string m_Laterality     = "";
        private string m_Location       = "";

        /// <summary>
        /// Snapshot of the working values, taken by SaveItemsToArchived and by Reset for the
        /// amount; Undo copies it back and CompareToArchived tests the form against it.
        /// </summary>
        private string m_AmountArchived     = "";
        private string m_CharacterArchived  = "";
        private string m_AmplitudeArchived  = "";
        private string m_LateralityArchived = "";
        private string m_LocationArchived   = "";

        //---------------------------------------------------
        public override void Undo()     
        {
            // Restores every field from the snapshot before Refresh, so the combos show the
            // archived values by the time base.Undo runs.
            m_Amount		= m_AmountArchived;
            m_Character     = m_CharacterArchived;
            m_Amplitude     = m_AmplitudeArchived;
            m_Laterality    = m_LateralityArchived;
            m_Location      = m_LocationArchived;

            Refresh();
            base.Undo();
        }

        //---------------------------------------------------
        public override void Reset()     
        {
            // Only the amount is reset, and its archived copy is set to match, so the default
            // "none" does not register as a change; the other four fields and their archived
            // copies keep their current values.
            m_Amount        = c_Amount;
            m_IsEmptyRecord = true;
            m_AmountArchived= m_Amount;
 
            Refresh();
            base.Reset();
        }

        //---------------------------------------------------
        #region Properties

        public string Amount        { get {return m_Amount;} set {m_Amount      = value;} }
        /// <summary>
        /// Plain accessors over the working fields; setting one does not update the form until
        /// Refresh is called.
        /// </summary>
        public string Amplitude     { get {return m_Amplitude;} set {m_Amplitude  = value;} }
        public string Character     { get {return m_Character;} set {m_Character  = value;} }
        public string Laterality    { get {return m_Laterality;} set {m_Laterality = value;} }
        public string Location      { get {return m_Location;} set {m_Location   = value;} }

        #endregion  // Properties

        //---------------------------------------------------
        // set widget pointer and call base class member
        public override void CreateEditor(EegReportControl eegReportControl)
        {
            // The form is created and given this editor before m_wndEditor is assigned, and
            // base.CreateEditor is called only after that field is set.
            FormNormtorsaNornt wndEditor = new FormNormtorsaNornt();

            wndEditor.Initialize(this);
            m_wndEditor = wndEditor;
            base.CreateEditor(eegReportControl);
            // Sample 0 keeps the unsuffixed names. Sample 2, for example, turns the display name
            // into "Normal Variant 2".
            if (Sample != 0)
            {
                string number = Sample.ToString();

                m_strName       += " " + number;
                // The sample number is appended to the table name and the field prefix, so sample
                // 2 reads table "tblNormtorsaNornts2" and columns such as "NormtorsaNornts2Amount".
                // This must run only once per editor, or the suffix would repeat.
                m_tblArchive    +=  number;
                m_FieldName     +=  number;
                // The form's label shows the suffixed name, so multiple samples can be told apart
                // on screen.
                wndEditor.LabelNV.Text = m_strName;
            }

            // Passing "" loads every combo the form knows for s_FormName, which also clears
            // ReloadLocationCombo.
            LoadListItems(s_FormName, "", "");
            // The editor icon is the first image in the form's image list.
            m_Icon   = (Bitmap)wndEditor.imageList1.Images[0];
        }
        
        //---------------------------------------------------
        public override bool ShowEditor()
        {
            // see if we need to reload location combo items
            if (ReloadLocationCombo == true)
            {
                // Refreshes the reporter's cached items for the location list only, then reloads
                // that one combo with the current Location as its value. Refresh then re-pushes
                // all five members into the form.
                m_EegReportControl.EegReporter.LoadComboItems(s_FormName, s_ComboNames[s_LocationComboIndex]);
                LoadListItems(s_FormName, s_ComboNames[s_LocationComboIndex], Location);
                Refresh();
            }

            // call base class
            return base.ShowEditor();
        }

        //---------------------------------------------------
        public override bool Compare(string name)
        {
            // While m_IsLoading is set, this returns true, meaning unchanged, without reading any
            // combo, calling SetChanged or regenerating the report.
            if (m_IsLoading == true)
                return true;

            bool                        changed = false;
            FormNormtorsaNornt           wndEditor = (FormNormtorsaNornt)m_wndEditor;

        
            // The name picks which single combo is copied into its member. Any other name copies
            // nothing, but the archive comparison below still runs.
            switch(name)
            {
                case "ComboBoxAmount":
                {
                    if (wndEditor.ComboBoxAmount.DBCombo.Text != m_Amount)
                    {
                        m_Amount = wndEditor.ComboBoxAmount.DBCombo.Text;
                        changed = true;
                    }
                }
                break;

                case "ComboBoxAmplitude":
                {
                    if (wndEditor.ComboBoxAmplitude.DBCombo.Text != m_Amplitude)
                    {
                        m_Amplitude = wndEditor.ComboBoxAmplitude.DBCombo.Text;
                        changed = true;
                    }
                }
                break;

                case "ComboBoxLaterality":
                {
                    if (wndEditor.ComboBoxLaterality.DBCombo.Text != m_Laterality)
                    {
                        m_Laterality = wndEditor.ComboBoxLaterality.DBCombo.Text;
                        changed = true;
                    }
                }
                break;

                case "ComboBoxLocation":
                {
                    if (wndEditor.ComboBoxLocation.DBCombo.Text != m_Location)
                    {
                        m_Location = wndEditor.ComboBoxLocation.DBCombo.Text;
                        changed = true;
                    }
                }
                break;

                case "ComboBoxCharacter":
                {
                    if (wndEditor.ComboBoxCharacter.DBCombo.Text != m_Character)
                    {
                        m_Character = wndEditor.ComboBoxCharacter.DBCombo.Text;
                        changed = true;
                    }
                }
                break;
            }

            if (changed == true)
            {
                // The report is regenerated only when a member actually took a new value, not on
                // every call.
                m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);
            }
        
            // The comparison covers all five combos, not just the named one. A true result means
            // the form matches the snapshot and clears the changed state through
            // SetChanged(false). For example, changing amplitude from "" to "low" and back to ""
            // regenerates the report twice and ends with SetChanged(false).
            bool        compareResult = CompareToArchived(); 

            SetChanged(!compareResult);

            return compareResult;
        }

        //----------------------------------------------------------------
        private bool CompareToArchived()
        {
            FormNormtorsaNornt    wndEditor = (FormNormtorsaNornt)m_wndEditor;
            
            // Reads the form's combos rather than the members, so it reflects what is on screen
            // even for combos Compare has not been called for.
            return (wndEditor.ComboBoxAmount.DBCombo.Text == m_AmountArchived && 
                    wndEditor.ComboBoxAmplitude.DBCombo.Text == m_AmplitudeArchived &&
                    wndEditor.ComboBoxLaterality.DBCombo.Text == m_LateralityArchived &&
                    wndEditor.ComboBoxLocation.DBCombo.Text == m_LocationArchived &&
                    wndEditor.ComboBoxCharacter.DBCombo.Text == m_CharacterArchived );
        }

        //---------------------------------------------------
        // cboName can be specified or be "" for all combos in the form
        // if cboName=="" cboValue is not used
        private void LoadListItems(string frmName, string cboName, string cboValue)
        {
            // The wait cursor is shown while items load and is set back to the default at the end
            // of this method.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            FormNormtorsaNornt	wndEditor = (FormNormtorsaNornt)m_wndEditor;
            IEditorsForm        wndIEditorsForm = (IEditorsForm)wndEditor;

            // load only one combo if specified
            if (cboName == "")
            {
                // Each key under the form name is a combo list name. Keys the form has no combo
                // for, where GetComboByCboName returns null, are skipped.
                foreach (string key in ((SortedList)m_EegReportControl.EegReporter.Combos[frmName]).Keys)
                {
                    DBComboBox  dbComboBox = wndEditor.GetComboByCboName(key);

                    if (dbComboBox != null)
                    {
                        // Each combo is wired to the form, the reporter, the reporter's
                        // AddComboItem delegate and the shared Combos collection before LoadItems
                        // is called.
                        dbComboBox.EditorForm   = wndIEditorsForm;
                        dbComboBox.EegReporter  = m_EegReportControl.EegReporter;
                        dbComboBox.AppendToTable= true;
                        dbComboBox.AddComboItem = new DBComboBox.DAddComboItem(m_EegReportControl.EegReporter.AddComboItem);
                        dbComboBox.ComboItems   = m_EegReportControl.EegReporter.Combos;
                        dbComboBox.LoadItems(frmName, key);
                    }
                }

                // A full load counts as reloading the location combo too, so the flag is cleared
                // here unconditionally.
                ReloadLocationCombo     = false;
            }
            else
            {
                DBComboBox  dbComboBox = wndEditor.GetComboByCboName(cboName);

                if (dbComboBox != null)
                {
                    dbComboBox.EditorForm   = wndIEditorsForm;
                    dbComboBox.EegReporter  = m_EegReportControl.EegReporter;
                    dbComboBox.AppendToTable= true;
                    dbComboBox.AddComboItem = new DBComboBox.DAddComboItem(m_EegReportControl.EegReporter.AddComboItem);
                    dbComboBox.ComboItems   = m_EegReportControl.EegReporter.Combos;
                    // The single-combo overload also receives cboValue, which ShowEditor supplies
                    // as the current Location.
                    dbComboBox.LoadItems(frmName, cboName, cboValue);

                    // The flag is cleared only when the requested combo is the location one and
                    // the form actually has it.
                    if (cboName == s_ComboNames[s_LocationComboIndex])
                        ReloadLocationCombo     = false;
                }
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        //---------------------------------------------------
        protected override bool LoadRecord(string eegName)
        {
            //---------------------------------------------------
            //  If there is no database to look in, don't bother trying.
            if ((m_EegReportControl.EegReporter.Database  == null)  ||
                 (m_EegReportControl.TasksArray              == null))
                return false;

            //---------------------------------------------------
            if (m_EegReportControl.TransactionEEG == null)
            {
                // With no caller transaction, this path opens its own query. The eegName key is
                // quote-doubled so it can sit inside the SQL literal.
                QueryImpl query             = m_EegReportControl.EegReporter.Database.NewQuery();
                
                if (query != null)
                {
                    query.Add("SELECT * FROM "+ m_tblArchive);
                    // The key column name comes from Defaults.EEG_or_EMU rather than being fixed
                    // here.
                    query.Add(" WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
                    query.Open();		

                    // Only the current row is read. When there is no row, all five fields are
                    // blanked so nothing from a previous record is left over.
                    if (!query.EOF)
                    {
                        m_Amount       = query.FieldByName(m_FieldName + "Amount");
                        m_Character    = query.FieldByName(m_FieldName + "Character");
                        m_Amplitude    = query.FieldByName(m_FieldName + "Amplitude");
                        m_Laterality   = query.FieldByName(m_FieldName + "Laterality");
                        m_Location     = query.FieldByName(m_FieldName + "Location");
                    }
                    else
                    {
                        m_Amount       = "";
                        m_Character    = "";
                        m_Amplitude    = "";
                        m_Laterality   = "";
                        m_Location     = "";
                    }

                    // The query is closed on both the row and no-row paths.
                    query.Close();
                }
                else
                    return false;
            }
            //---------------------------------------------------------
            else    // use the SqliteTransaction created by caller
            {
                // The caller's transaction supplies the row. When GetData reports no data, all
                // five fields are blanked, and CloseReader runs either way.
                if (m_EegReportControl.TransactionEEG.GetData() == true)
                {
                    m_Amount       = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amount");
                    m_Amplitude    = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Amplitude");
                    m_Character    = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Character");
                    m_Laterality   = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Laterality");
                    m_Location     = m_EegReportControl.TransactionEEG.StringByName(m_FieldName + "Location");
                }
                else
                {
                    m_Amount       = "";
                    m_Amplitude    = "";
                    m_Character    = "";
                    m_Laterality   = "";
                    m_Location     = "";
                }

                m_EegReportControl.TransactionEEG.CloseReader();
            }
            //------------------------------------------------------

            // see if record is empty
            SetEmptyRecord();

            // it is definetly empty if not in archive
            m_IsEmptyRecord     = m_EegReportControl.TasksArray.NotInArchive || m_IsEmptyRecord;

            // set default values
            SetDefaultValues();

            //at this point all textbox values have been owed to member vars above and saved to archived
            SaveItemsToArchived();

            // Before this return, SetEmptyRecord decides emptiness, NotInArchive can only force it
            // to true, SetDefaultValues replaces a blank amount with "none", and the snapshot is
            // taken last. A row with all fields blank therefore ends as empty, with amount and
            // archived amount both "none", so the form does not compare as changed.
            return true;    // success
        }

        //---------------------------------------------------
        protected override bool LoadRecordFromClient()
        {
            // if there is no tasks list object in base return
            if (m_EegReportControl.TasksArray == null)
                return false;

            // set default values
            SetDefaultValues();

            // set default values
            SetDefaultValues();

            // No database read happens here. The current members get the default amount and become
            // the snapshot.
            SaveItemsToArchived();

            return true;    // success
        }

        //---------------------------------------------------
        private bool SetEmptyRecord()
        {
            // see if record is empty
            m_IsEmptyRecord     = false;                        // make the default consistent with redefined value
            // m_IsEmptyRecord starts false so that every early return leaves it false. An amount
            // of "rare", for example, returns false at once, while "" or "none" moves on to the
            // other fields.
            if (m_Amount != ""  &&  m_Amount != c_Amount)
                return false;

            if (m_Character != "")
                return false;

            if (m_Amplitude != "")
                return false;

            if (m_Laterality != "")
                return false;

            if (m_Location != "")
                return false;

            // Reached only when every field is blank and the amount is "" or "none". LoadRecord
            // relies on the field, not on the return value.
            m_IsEmptyRecord     = true;
            return true;
        }

        //---------------------------------------------------
        private void SaveItemsToArchived()
        {
            // Called after loading and after a successful Insert or Update, so Undo returns to the
            // last loaded or written values.
            m_AmountArchived    = m_Amount;                     // save in case of undo
            m_CharacterArchived = m_Character;                  // save in case of undo
            m_AmplitudeArchived = m_Amplitude;                  // save in case of undo
            m_LateralityArchived= m_Laterality;                 // save in case of undo
            m_LocationArchived  = m_Location;                   // save in case of undo
        }

        //---------------------------------------------------
        protected override void SetDefaultValues()
        {
            // left default combo selections
            if (m_Amount == "")
                m_Amount = c_Amount;
        }

		//---------------------------------------------------	
		public void ResetToDefaults()
		{
			// Blanks four fields and pushes them to the form. The amount, the archived copies and
			// the changed state are left as they are.
			Amplitude  = "";
			Character  = "";
			Laterality = "";
			Location   = "";
			Refresh();
        }

        //---------------------------------------------------
        // doubles single quotes so a value can be placed inside a SQL string literal
        private static string EscapeSql(string value)
        {
            // Null becomes "", and each single quote is doubled, so "it's" becomes "it''s".
            return value == null ? "" : value.Replace("'", "''");
        }

        //---------------------------------------------------
        protected override bool Insert(string tableName, string keyFieldName, string eegName)
        {
            // Only a null key name falls back to the default column here; an empty string is used
            // as given.
            string  keyField = keyFieldName == null ? m_EegReportControl.EegReporter.Defaults.EEG_or_EMU : keyFieldName;
            bool    result = false;

			//---------------------------------------------------	
			if (m_EegReportControl.TransactionEEG == null)
            {
                QueryImpl                   query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query != null)
                {
                    // The value list below follows this column order. The transaction branch lists
                    // amplitude before character, but its values follow its own order.
                    query.Add("INSERT INTO "+ tableName+" ("+keyField);
                    query.Add(", "+m_FieldName+"Amount");
                    query.Add(", "+m_FieldName+"Character");
                    query.Add(", "+m_FieldName+"Amplitude");
                    query.Add(", "+m_FieldName+"Laterality");
                    query.Add(", "+m_FieldName+"Location");
                    query.Add(", DateModified)");
                    query.Add("VALUES('" + eegName.Replace("'", "''")+"'");
                    query.Add(", '"+EscapeSql(m_Amount)+"'");
                    query.Add(", '"+EscapeSql(m_Character)+"'");
                    query.Add(", '"+EscapeSql(m_Amplitude)+"'");
                    query.Add(", '"+EscapeSql(m_Laterality)+"'");
                    query.Add(", '"+EscapeSql(m_Location)+"'");
                    // DateModified is written inside # delimiters using DateTime.Now's default
                    // string form.
                    query.Add(", #"+System.DateTime.Now+"#)");
                    // The result is whatever ExecSQL reports, and the query is closed afterwards.
                    result      = query.ExecSQL();
                    query.Close();
                }
                else
                    return false;
            }
            //---------------------------------------------------
            else    // use the SqliteTransaction created by caller
            {
                // The transaction path builds the whole statement as one CommandText with the same
                // escaped values.
                DateTime                    now         = DateTime.Now;

                m_EegReportControl.TransactionEEG.CommandText =
                    "INSERT INTO " + tableName + 
                    " ("           + keyField   +
                    ", "           + m_FieldName+ "Amount" +
                    ", "           + m_FieldName+ "Amplitude" +
                    ", "           + m_FieldName+ "Character" +
                    ", "           + m_FieldName+ "Laterality" +
                    ", "           + m_FieldName+ "Location, DateModified)"+
                    "VALUES('" + eegName.Replace("'", "''") + "'" + 
                    ", '"  + EscapeSql(m_Amount)    + "'"    +
                    ", '"  + EscapeSql(m_Amplitude) + "'"    +
                    ", '"  + EscapeSql(m_Character) + "'"    + 
                    ", '"  + EscapeSql(m_Laterality)+ "'"    +
                    ", '"  + EscapeSql(m_Location)  + "', #" + now + "#);";
            

                Exception   exception   = null;
			    // Success means at least one affected row. The exception variable is passed by
			    // reference but not examined here.
			    int         nRowsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exception);
			    if (nRowsAffected > 0)
				    result					= true;
            }
			//---------------------------------------------------	

            // save values in case of undo
            if (result == true)
            {
                // The snapshot is only moved on success, so after a failed insert Undo and Compare
                // still use the previous values.
                SaveItemsToArchived();
            }

            return result;
        }

        //---------------------------------------------------
        protected override bool Update(string tableName, string keyFieldName, string eegName)
        {
            // Follows the same two paths as Insert: its own query, or the caller's transaction.
            bool    result = false;

            //---------------------------------------------------	
			if (m_EegReportControl.TransactionEEG == null)
            {
                QueryImpl                   query = m_EegReportControl.EegReporter.Database.NewQuery();
                if (query != null)
                {
                    //update
                    query.Add("UPDATE "+ tableName+" SET");
                    query.Add("  "+m_FieldName+"Amount='"+EscapeSql(m_Amount)+"'");
                    query.Add(", "+m_FieldName+"Character='"+EscapeSql(m_Character)+"'");
                    query.Add(", "+m_FieldName+"Amplitude='"+EscapeSql(m_Amplitude)+"'");
                    query.Add(", "+m_FieldName+"Laterality='"+EscapeSql(m_Laterality)+"'");
                    query.Add(", "+m_FieldName+"Location='"+EscapeSql(m_Location)+"'");
                    query.Add(", DateModified=#"+System.DateTime.Now+"#");

                    // A null or empty key name falls back to the Defaults.EEG_or_EMU column, and
                    // eegName is quote-doubled in both cases.
                    if (keyFieldName != null && keyFieldName != "")
                        query.Add(" WHERE "+keyFieldName+"='"+eegName.Replace("'", "''")+"'");
                    else
                        query.Add(" WHERE "+m_EegReportControl.EegReporter.Defaults.EEG_or_EMU+"='"+eegName.Replace("'", "''")+"'");
                
                    // The result is ExecSQL's report, and the query is closed afterwards.
                    result      = query.ExecSQL();
                    query.Close();
                }
                else
                    return false;
            }
            //---------------------------------------------------
            else    // use the SqliteTransaction created by caller
            {
                DateTime                    now         = DateTime.Now;
                
                m_EegReportControl.TransactionEEG.CommandText =
                    "UPDATE " + tableName + 
                    " SET  "  + m_FieldName+ "Amount='" + EscapeSql(m_Amount)    + "', "+
                                m_FieldName+ "Amplitude='"+ EscapeSql(m_Amplitude) + "', "+ 
                                m_FieldName+ "Character='"+ EscapeSql(m_Character) + "', "+
                                m_FieldName+ "Laterality='"+ EscapeSql(m_Laterality)+ "', "+
                                m_FieldName+ "Location='" + EscapeSql(m_Location)  + "', DateModified=#" + 
                                now + "#" ;

			    // The WHERE clause is appended separately, and the terminating semicolon is added
			    // only here.
			    if (keyFieldName != null && keyFieldName != "")
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE "+keyFieldName+"='"  + eegName.Replace("'", "''") + "';";
                else
                    m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";

                Exception   exception   = null;
			    // Success requires at least one affected row, so an update that matches no row
			    // returns false.
			    int         nRowsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery(System.DateTime.MinValue, ref exception);
			    if (nRowsAffected > 0)
				    result					= true;
            }
			//---------------------------------------------------	

            // save values in case of undo
            if (result == true)
            {
                // Re-snapshots only after a successful write, as Insert does.
                SaveItemsToArchived();
            }

            return result;
        }

        //---------------------------------------------------
        // loads class data members into the UI and refreshes it
        public override void Refresh()
        {
            // Overwrites all five combos from the members, whatever they currently show.
            FormNormtorsaNornt	wndEditor = (FormNormtorsaNornt)m_wndEditor;

            wndEditor.ComboBoxAmount.DBCombo.Text       = m_Amount;
            wndEditor.ComboBoxCharacter.DBCombo.Text    = m_Character;
            wndEditor.ComboBoxAmplitude.DBCombo.Text    = m_Amplitude;
            wndEditor.ComboBoxLaterality.DBCombo.Text   = m_Laterality;
            wndEditor.ComboBoxLocation.DBCombo.Text     = m_Location;

            // Invalidate asks the form to repaint with the new values.
            m_wndEditor.Invalidate();       // triggers redraw
        }

        //---------------------------------------------------
        public override bool Store()
        {
            // get Editor pointer and get values from UI
            FormNormtorsaNornt           wndEditor = (FormNormtorsaNornt)m_wndEditor;
            // All five combos are copied into the members unconditionally before base.Store runs.
            m_Amount        = wndEditor.ComboBoxAmount.DBCombo.Text;
            m_Character     = wndEditor.ComboBoxCharacter.DBCombo.Text;
            m_Amplitude     = wndEditor.ComboBoxAmplitude.DBCombo.Text;
            m_Laterality    = wndEditor.ComboBoxLaterality.DBCombo.Text;
            m_Location      = wndEditor.ComboBoxLocation.DBCombo.Text;

            // call base class
            return base.Store();
        }

    }   //  end EditorNormtorsaNornt
}	// end namespace
