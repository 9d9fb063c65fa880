/*
 * Holds one report reader's identity (number, first and last name, degree, title and photo) and
 * moves it between the reader table, free-text name strings and several display formats. A reader
 * is filled from explicit values, from a parsed "names; degree; title" string, from an open query
 * row, or by loading a row by number through DBLoad. DBUpdate and DBInsert write the fields back,
 * and DBRemove deletes the row. The last name "(None)" marks the empty choice: loading such a row
 * clears it, and saving it deletes the row instead. Readers sort by number and match by
 * last-name-first name.
 */
using System;
using EegControls;
using EEGReportControl.Controls;
using AccessEngine.OleDb;

namespace EEGReportControl.Services
{
    /// <summary>
    /// Orders readers by ID through IComparable; CompareByFullname gives a separate name-based
    /// match.
    /// </summary>
    public class CReader : IComparable
    {
        private const string s_tblReaders = "tblReaders";

        /// <summary>
        /// -1 means no reader. DBUpdate and DBInsert refuse to write with this ID.
        /// </summary>
        private int m_ID = -1;
        private string m_FName = "";
        private string m_LName = "";
        private string m_Degree = "";
        private string m_Title = "";
        byte[] m_Photo;
        /// <summary>
        /// Trimming commas and spaces as well as whitespace removes the separators left at the ends
        /// of each piece after a split, and also drops trailing commas from whole names.
        /// </summary>
        static char[] s_charsToTrim = { '\r', '\n', '\u0007', '\t', ',', ' ' };

        private EegReporter m_EegReporter;

        public CReader(EegReporter eegReporter)
        {
            m_EegReporter = eegReporter;
        }

        public CReader(EegReporter eegReporter, int ID, String FName, String LName, String Degree, String Title, byte[] Photo)
        {
            m_EegReporter = eegReporter;
            m_ID = ID;
            m_FName = FName;
            m_LName = LName;
            m_Degree = Degree;
            m_Title = Title;
            m_Photo = Photo;
        }

        /// <summary>
        /// Splits at the first ';' into names and the rest, then splits the rest at its next ';'
        /// into degree and title. For example, "Smith, John; MD; Director" gives LName "Smith",
        /// FName "John", Degree "MD" and Title "Director". With no ';', the whole string is names
        /// and degree and title stay empty.
        /// </summary>
        public CReader(EegReporter eegReporter, int ID, string readerNameDegreeAndTitle)
        {
            m_EegReporter = eegReporter;
            m_ID = ID;
            string names = readerNameDegreeAndTitle;
            string degreeAndTitle = "";
            int index = readerNameDegreeAndTitle.IndexOf(";");
            if (index >= 0)
            {
                names = readerNameDegreeAndTitle.Substring(0, index).Trim(s_charsToTrim);
                degreeAndTitle = readerNameDegreeAndTitle.Substring(index + 1).Trim(s_charsToTrim);
            }
 
            this.m_LName = names.Trim(s_charsToTrim);
            this.m_FName = "";
            // A comma means the last-name-first form. Without one, the last space splits the name,
            // so "Mary Ann Lee" gives FName "Mary Ann" and LName "Lee". A single word stays wholly
            // in the last name.
            int index1 = m_LName.LastIndexOf(",");
            if (index1 >= 0)
            {
                this.m_FName = m_LName.Substring(index1 + 1).Trim(s_charsToTrim);
                m_LName = m_LName.Substring(0, index1).Trim(s_charsToTrim);
            }
            else
            {
                int index2 = m_LName.LastIndexOf(" ");
                if (index2 >= 0)
                {
                    this.m_FName = m_LName.Substring(0, index2).Trim(s_charsToTrim);
                    m_LName = m_LName.Substring(index2 + 1).Trim(s_charsToTrim);
                }
            }
            this.m_Degree = degreeAndTitle.Trim(s_charsToTrim);
            this.m_Title = "";            
            int index3 = degreeAndTitle.IndexOf(";");
            if (index3 >= 0)
            {
                this.m_Degree = degreeAndTitle.Substring(0, index3).Trim(s_charsToTrim);
                this.m_Title = degreeAndTitle.Substring(index3 + 1).Trim(s_charsToTrim);
            }
        }

        /// <summary>
        /// Reads one row of an already opened query. Int32.Parse throws if ReaderNumber is not
        /// integer text.
        /// </summary>
        public CReader(EegReporter eegReporter, EEGDatabase.IQueryImpl pQuery)
        {
            m_EegReporter = eegReporter;
            m_ID = Int32.Parse(pQuery.FieldByName("ReaderNumber"));
            m_FName = pQuery.FieldByName("ReaderFirstName");
            m_LName = pQuery.FieldByName("ReaderLastName");
            m_Degree = pQuery.FieldByName("ReaderDegrees");
            m_Title = pQuery.FieldByName("ReaderTitle");
            m_Photo = (byte[])pQuery.FieldObjectByName("ReaderPhoto");

        }

        /// <summary>
        /// The ID is kept even when no row matches. Only ID -1 gets the "(None)" label, set after
        /// DBLoad has cleared the fields.
        /// </summary>
        public CReader(int readerID, EegReporter eegReporter)
        {
            m_ID = readerID;
            m_EegReporter = eegReporter;
            DBLoad();
            if (m_ID == -1)
                LastName = "(None)";
        }

        /// <summary>
        /// Copies every field into r. The photo array reference is shared, so both readers point at
        /// the same bytes.
        /// </summary>
        public void CopyTo(CReader r)
        {
            r.m_Degree = m_Degree;
            r.m_EegReporter = m_EegReporter;
            r.m_FName = m_FName ;
            r.m_ID = m_ID;
            r.m_LName = m_LName ;
            r.m_Photo = m_Photo;
            r.m_Title = m_Title;
       }
        //*****  Properties *****************************************************
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string FullNameLF
        {
            get
            {//  LastName, FirstName
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = name + ", " + m_FName;
                return name;
            }
        }
        /// <summary>
        /// Puts a degree in front only when it is one of four honorifics, matched without regard to
        /// case. FName "Jane", LName "Doe" and Degree "Dr." give "Dr. Jane Doe", while Degree "MD"
        /// gives "Jane Doe".
        /// </summary>
        public string FullNameSFL
        {
            get
            {//  FirstName, LastName
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = m_FName + " " + m_LName;
                if (m_Degree != "")
                {
                    if (m_Degree.ToLower() == "dr." || m_Degree.ToLower() == "doctor" || m_Degree.ToLower() == "mr." || m_Degree.ToLower() == "mrs.")
                        name = m_Degree + " " + name;
                }
                return name;
            }
        }
        /// <summary>
        /// The title goes on its own line after a newline. The result is empty whenever the last
        /// name is empty, even if other fields are set.
        /// </summary>
        public string FullNameLFDT
        {
            get
            {//  LastName, FirstName, Degree + Title
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = name + ", " + m_FName;
                if (m_Degree != "")
                    name = name + ", " + m_Degree;
                if (m_Title != "")
                    name = name + "\n" + m_Title;
                return name;
            }

            set
            {
                // Parses the same last-name-first form that the getter returns.
                ParseFullNameLFDT(value);
            }
       }

        /// <summary>
        /// Splits off the title at the first newline, then splits the rest on commas. Any parts
        /// after the second are joined back as the degree, so "Doe, Jane, MD, PhD\nChief" gives
        /// Degree "MD, PhD" and Title "Chief". Fields missing from the string become empty.
        /// </summary>
        private void ParseFullNameLFDT(string value)
        {
            string s = value ?? "";
            m_Title = "";
            int nl = s.IndexOf('\n');
            if (nl >= 0)
            {
                m_Title = s.Substring(nl + 1).Trim(s_charsToTrim);
                s = s.Substring(0, nl);
            }
            string[] parts = s.Split(',');
            m_LName = parts[0].Trim(s_charsToTrim);
            m_FName = parts.Length > 1 ? parts[1].Trim(s_charsToTrim) : "";
            m_Degree = parts.Length > 2 ? String.Join(",", parts, 2, parts.Length - 2).Trim(s_charsToTrim) : "";
        }
        public string FullNameFL
        {
            get
            {//  FirstName, LastName
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = m_FName + " " + name;
                return name;
            }
        }
        public string FullNameFLDT
        {
            get
            {//  FirstName, LastName, Degree + Title
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = m_FName + " " + name;
                if (m_Degree != "")
                    name = name + ", " + m_Degree;
                if (m_Title != "")
                    name = name + "\n" + m_Title;
                return name;
            }
            set
            {
                // Passes the four fields by ref so the helper assigns them in place.
                EEGReportControl.Controls.EEGControlsUtils.ParseFullNameFL(value, 
                    ref this.m_FName, ref this.m_LName, ref this.m_Degree, ref this.m_Title);
            }
        }

        public string FullNameFLD
        {
            get
            {//  FirstName, LastName, Degree
                if (m_LName == "")
                    return "";
                string name = m_LName;
                if (m_FName != "")
                    name = m_FName + " " + name;
                if (m_Degree != "")
                    name = name + ", " + m_Degree;
                return name;
            }
        }

        public string FirstName
        {
            get { return m_FName; }
            set { m_FName = value; }
        }
        public string LastName
        {
            get { return m_LName; }
            set { m_LName = value; }
        }
        public string Degree
        {
            get { return m_Degree; }
            set { m_Degree = value; }
        }
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public byte[] Photo
        {
            get { return m_Photo; }
            set { m_Photo = value; }
        }
        public EegReporter EegReporter
        {
            get { return m_EegReporter; }
        }
  
        /// <summary>
        /// Returns true only when a row with this ID exists. A missing row clears all fields and
        /// returns false, and m_ID is left unchanged.
        /// </summary>
        public bool DBLoad()
        {
            if (m_EegReporter.Database == null)
                return false;

            bool Result = false;
            EEGDatabase.QueryImpl q = m_EegReporter.Database.NewQuery();
            if (q == null)
                return false;

            q.Add("SELECT * FROM " + s_tblReaders);
            q.Add(" WHERE ReaderNumber=" + this.m_ID);
            q.Open();
            if (!q.EOF)
            {
                m_FName = q.FieldByName("ReaderFirstName");
                m_LName = q.FieldByName("ReaderLastName");
                m_Degree = q.FieldByName("ReaderDegrees");
                m_Title = q.FieldByName("ReaderTitle");
                m_Photo = (byte[])q.FieldObjectByName("ReaderPhoto");
                Result = true;
            }
            else
            {
                m_FName = "";
                m_LName = "";
                m_Degree = "";
                m_Title = "";
                m_Photo = null;
                Result = false;
            }
            q.Close();
            q = null;
            // A stored "(None)" row is treated as no reader, but Result stays true because the row
            // was found.
            if (m_LName == "(None)")
            {
                m_FName = "";
                m_LName = "";
                m_Degree = "";
                m_Title = "";
                m_Photo = null;
            }
            return Result;
        }
        /// <summary>
        /// Updates the existing row by ID. A reader labelled "(None)" is deleted instead of
        /// written.
        /// </summary>
        public bool DBUpdate()
        {
            if (m_EegReporter.Database == null)
                return false;
            if (m_ID == -1)
                return false;
            if (m_LName == "(None)")
                return DBRemove();
            EEGDatabase.QueryImpl q = m_EegReporter.Database.NewQuery();
            if (q == null)
                return false;
            q.Add("UPDATE " + s_tblReaders + " SET");
            q.Add("  ReaderFirstName=@ReaderFirstName");
            q.Add(", ReaderLastName=@ReaderLastName");
            q.Add(", ReaderDegrees=@ReaderDegrees");
            q.Add(", ReaderTitle=@ReaderTitle");
            q.Add(", ReaderPhoto=@ReaderPhoto");
            q.Add(" WHERE ReaderNumber=@ReaderNumber");
            q.CreateCommand();
            OleDbCommand cmd = q.DBCommand;
            // Parameters are added in the same order as their placeholders in the SQL, because
            // OleDb binds them by position.
            cmd.Parameters.Add("@ReaderFirstName", OleDbType.VarChar).Value = m_FName;
            cmd.Parameters.Add("@ReaderLastName", OleDbType.VarChar).Value = m_LName;
            cmd.Parameters.Add("@ReaderDegrees", OleDbType.VarChar).Value = m_Degree;
            cmd.Parameters.Add("@ReaderTitle", OleDbType.VarChar).Value = m_Title;
            // A null photo is written as a zero-length array, so a photo stored earlier is
            // replaced by empty data.
            if (m_Photo != null)
                cmd.Parameters.Add("@ReaderPhoto", OleDbType.Binary, m_Photo.Length).Value = m_Photo;
            else
                cmd.Parameters.Add("@ReaderPhoto", OleDbType.Binary, 0).Value = new byte[0];
            cmd.Parameters.Add("@ReaderNumber", OleDbType.Integer).Value = m_ID;
            q.ExecCommand();
            q.Close();
            return true;
        }
        /// <summary>
        /// Unlike DBUpdate, a null photo leaves both the column and its parameter out of the
        /// statement. The method returns true once the command has run.
        /// </summary>
        public bool DBInsert()
        {
            if (m_EegReporter.Database == null)
                return false;
            if (m_ID == -1)
                return false;
            if (m_LName == "(None)")
                return DBRemove();
            EEGDatabase.QueryImpl q = m_EegReporter.Database.NewQuery();
            if (q == null)
                return false;
            q.Add("INSERT INTO " + s_tblReaders + " (");
            q.Add("  ReaderNumber");
            q.Add(", ReaderFirstName");
            q.Add(", ReaderLastName");
            q.Add(", ReaderDegrees");
            q.Add(", ReaderTitle");
            if (m_Photo != null)
                q.Add(", ReaderPhoto");
            q.Add(") VALUES (");
            q.Add("  @ReaderNumber");
            q.Add(", @ReaderFirstName");
            q.Add(", @ReaderLastName");
            q.Add(", @ReaderDegrees");
            q.Add(", @ReaderTitle");
            if (m_Photo != null)
                q.Add(", @ReaderPhoto");
            q.Add(")");
            q.CreateCommand();
            OleDbCommand cmd = q.DBCommand;
            cmd.Parameters.Add("@ReaderNumber", OleDbType.Integer).Value = m_ID;
            cmd.Parameters.Add("@ReaderFirstName", OleDbType.VarChar).Value = m_FName;
            cmd.Parameters.Add("@ReaderLastName", OleDbType.VarChar).Value = m_LName;
            cmd.Parameters.Add("@ReaderDegrees", OleDbType.VarChar).Value = m_Degree;
            cmd.Parameters.Add("@ReaderTitle", OleDbType.VarChar).Value = m_Title;
            if (m_Photo != null)
                cmd.Parameters.Add("@ReaderPhoto", OleDbType.Binary, m_Photo.Length).Value = m_Photo;
            q.ExecCommand();
            q.Close();
            return true;
        }
        public bool DBRemove()
        {
            if (m_EegReporter.Database == null)
                return false;
            // Deletes every row whose ReaderNumber equals this ID and returns the helper's result.
            return EEGDatabase.DatabaseUtil.DeleteFromTable(m_EegReporter.Database, s_tblReaders, "ReaderNumber=" + m_ID);
        }

        /// <summary>
        /// Matches on FullNameLF only, so degree, title, photo and ID are ignored. Two readers with
        /// empty last names match each other.
        /// </summary>
        public bool CompareByFullname(CReader reader)
        {
            if (reader == null)
                return false;
            return FullNameLF == reader.FullNameLF;
        }

        
        //*****  IComparable *****************************************************
        public int CompareTo(object o)
        {
            // Compares rather than subtracts, so extreme IDs such as int.MinValue still order
            // correctly. The argument must be a CReader or the cast throws.
            CReader r = (CReader)o;
            if (this.m_ID > r.m_ID)
                return 1;
            else if (this.m_ID < r.m_ID)
                return -1;
            else
                return 0;
        }


    }
}
