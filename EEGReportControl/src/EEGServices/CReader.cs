/*
 * Represents one reader record (name, degree, title and photo) and reads or writes it in
 * tblReaders, using SQL built on a query from the reporter's Database. A reader can also be built
 * from a 'lname, fname ; degree ; title' string without touching the database. DBLoad selects by
 * ReaderNumber. DBUpdate and DBInsert run parameterized commands after FirstLastNameBugFix has
 * reshaped the name fields, and DBRemove deletes by key. The last name '(None)' marks the absence
 * of a reader: loading it clears the fields, and saving it deletes the row.
 */
using System;
using System.Data.OleDb;
using EEGDatabase;
using EEGReportControl;
using EEGControls;

namespace EEGServices
{
	/// <summary>
	/// CReader is a wrapper class for tblReaders in the EEG database.
	/// </summary>
	public class CReader : IComparable
	{
		private const string s_tblReaders = "tblReaders";
		private static char[] s_charsToTrim = {'\r', '\n', '\a', '\t', ',', ' '};

		/// <summary>
		/// -1 means no reader; DBUpdate and DBInsert return false without saving while it holds.
		/// </summary>
		private int  m_ID        = -1;
		private string m_FName   = "";
		private string m_LName   = "";
		private string m_Degree  = "";
		private string m_Title   = "";
		/// <summary>
		/// Raw image bytes, or null when there is no photo; DBInsert then leaves the column out,
		/// and DBUpdate stores an empty array.
		/// </summary>
		private byte[] m_Photo   = null;

		private EegReporter m_EegReporter = null;

		public CReader ( EegReporter eegReporter )
		{
			m_EegReporter = eegReporter;
		}

		public CReader ( EegReporter eegReporter, int ID, string FName, string LName, string Degree, string Title, byte[] Photo )
		{
			m_EegReporter = eegReporter;

			m_ID     = ID;
			m_FName  = FName;
			m_LName  = LName;
			m_Degree = Degree;
			m_Title  = Title;
			m_Photo  = Photo;
		}

		// Creates a reader from a combined name, degree and title string
		// without using the database.

		public CReader ( EegReporter eegReporter, int ID, string readerNameDegreeAndTitle )
		{
			// Example: 'Smith, John ; MD ; Chief' splits at the first ';' into the name 'Smith,
			// John' and the rest 'MD ; Chief'. The last comma gives LName 'Smith' and FName
			// 'John', and the next ';' gives Degree 'MD' and Title 'Chief'. Without a comma, 'John
			// Smith' splits at its last space instead. Trim removes commas, spaces, tabs and line
			// breaks at both ends.
			m_EegReporter = eegReporter;

			m_ID     = ID;

			// 'lname, fname ; degree ; title'
			string name = readerNameDegreeAndTitle;
			string dtg = "";

			int semi = readerNameDegreeAndTitle.IndexOf (";");

			if ( semi >= 0 )
			{
				name = readerNameDegreeAndTitle.Substring (0, semi).Trim (s_charsToTrim );			// 'lname, fname'
				dtg = readerNameDegreeAndTitle.Substring (semi + 1).Trim (s_charsToTrim );
			}

			m_LName = name.Trim (s_charsToTrim );
			m_FName = "";


			int comma = m_LName.LastIndexOf (",");
			if ( comma >= 0 )
			{
				m_FName = m_LName.Substring (comma + 1).Trim (s_charsToTrim );
				m_LName = m_LName.Substring (0, comma).Trim (s_charsToTrim );
			}
			else
			{
				int space = m_LName.LastIndexOf (" ");
				if ( space >= 0 )
				{
					m_FName = m_LName.Substring (0, space).Trim (s_charsToTrim );
					m_LName = m_LName.Substring (space + 1).Trim (s_charsToTrim );
				}
			}

			// With no second ';' the whole rest becomes the degree and the title stays empty; with
			// no ';' at all, both are empty.
			m_Degree = dtg.Trim (s_charsToTrim );									// 'degree; title'
			m_Title = "";

			int semi2 = dtg.IndexOf (";");

			if ( semi2 >= 0 )
			{
				m_Degree = dtg.Substring (0, semi2).Trim (s_charsToTrim );			// 'degree'
				m_Title = dtg.Substring (semi2 + 1).Trim (s_charsToTrim );			// 'title'
			}
		}

		public CReader ( EegReporter eegReporter, IQueryImpl pQuery )
		{
			m_EegReporter = eegReporter;

			// ReaderNumber goes through int.Parse, so a non-numeric value throws FormatException.
			// The photo cast needs the field object to be a byte array or null.
			m_ID     = int.Parse (pQuery.FieldByName ("ReaderNumber") );
			m_FName  = pQuery.FieldByName ("ReaderFirstName");
			m_LName  = pQuery.FieldByName ("ReaderLastName");
			m_Degree = pQuery.FieldByName ("ReaderDegrees");
			m_Title  = pQuery.FieldByName ("ReaderTitle");
			m_Photo  = (byte[])pQuery.FieldObjectByName ("ReaderPhoto");

			// Check last name for ", " and move the FName tool over to Degree

			FirstLastNameBugFix ();
		}

		public CReader ( int readerID, EegReporter eegReporter )
		{
			// Loads reader readerID from the database. An ID of -1 is then labelled '(None)' after
			// the load has cleared or filled the other fields.
			m_ID = readerID;
			m_EegReporter = eegReporter;

			this.DBLoad ();
			if ( m_ID == -1 )
				LastName = "(None)";
		}

		public int ID
		{
			get{ return m_ID; }
			set{ m_ID = value; }
		}

		public string FullName
		{
			get
			{
				if ( m_LName == "" )
					return "";

				if ( m_FName == "" )
					return m_LName;

				return m_LName + ", " + m_FName;
			}
			set
			{
				EEGControls.EEGControlsUtils.ParseFullNameFL( value, ref m_FName, ref m_LName, ref m_Degree, ref m_Title );
			}
		}

		public string FullNameFL
		{
			get 
			{
				if (m_LName=="")
					return "";
				if(m_FName=="")
					return m_LName;

				return (m_FName+" "+m_LName); 
			}
		}
	
		public string FirstName
		{
			get{ return m_FName; }
			set{ m_FName = value; }
		}

		public string LastName
		{
			get{ return m_LName; }
			set{ m_LName = value; }
		}

		public string Degree
		{
			get{ return m_Degree; }
			set{ m_Degree = value; }
		}

		public string Title
		{
			get{ return m_Title; }
			set{ m_Title = value; }
		}

		public byte[] Photo
		{
			get{ return m_Photo; }
			set{ m_Photo = value; }
		}

		public EegReporter EegReporter
		{
			get { return m_EegReporter; }
		}

		/// <summary>
		/// Runs a SELECT by ReaderNumber and copies the current row, or clears all fields when no
		/// row matches. The return value reports whether a row was found.
		/// </summary>
		public bool DBLoad()
		{
			if ( m_EegReporter.Database == null )
				return false;

			bool bReturn = false;
			QueryImpl query = m_EegReporter.Database.NewQuery();

			if ( query == null )
				return false;

			query.Add ("SELECT * FROM tblReaders");
			query.Add (" WHERE ReaderNumber=" + m_ID);
			query.Open();

			if ( !query.EOF )
			{
				m_FName =		query.FieldByName ("ReaderFirstName");
				m_LName =		query.FieldByName ("ReaderLastName");
				m_Degree =		query.FieldByName ("ReaderDegrees");
				m_Title =		query.FieldByName ("ReaderTitle");
				m_Photo =	(byte[])query.FieldObjectByName ("ReaderPhoto");

				bReturn = true;
			}
			else
			{
				m_FName = "";
				m_LName = "";
				m_Degree = "";
				m_Title = "";
				m_Photo = null;
				bReturn = false;
			}

			query.Close();
			query = null;

			// A stored '(None)' row counts as no reader: the fields are cleared, yet the return
			// stays true because a row existed.
			if ( m_LName == "(None)" )
			{
				m_FName = "";
				m_LName = "";
				m_Degree = "";
				m_Title = "";
				m_Photo = null;
			}

			return bReturn;
		}

		/// <summary>
		/// Needs a database and an ID other than -1; a '(None)' last name turns the save into
		/// DBRemove. Returns true once the command has executed.
		/// </summary>
		public bool DBUpdate()
		{
			if ( m_EegReporter.Database == null )
				return false;

			if ( m_ID == -1 )
				return false;

			if ( m_LName == "(None)" )
				return DBRemove();

			QueryImpl query = m_EegReporter.Database.NewQuery();

			if ( query == null )
				return false;

			// Runs before the parameters are bound, so the reshaped names are what gets stored,
			// and this object's own fields change too.
			FirstLastNameBugFix();

			query.Add ("UPDATE tblReaders SET");
			query.Add ("  ReaderFirstName=@ReaderFirstName");
			query.Add (", ReaderLastName=@ReaderLastName");
			query.Add (", ReaderDegrees=@ReaderDegrees");
			query.Add (", ReaderTitle=@ReaderTitle");
			query.Add (", ReaderPhoto=@ReaderPhoto");
			query.Add (" WHERE ReaderNumber=@ReaderNumber");
			query.CreateCommand();

			// OleDb binds parameters by position, so these Add calls must keep the order of the
			// placeholders in the SQL above, with @ReaderNumber last.
			OleDbCommand cmd = query.DBCommand;
			
			cmd.Parameters.Add ("@ReaderFirstName",	OleDbType.VarChar     ).Value = m_FName;
			cmd.Parameters.Add ("@ReaderLastName",	OleDbType.VarChar     ).Value = m_LName;
			cmd.Parameters.Add ("@ReaderDegrees",	OleDbType.VarChar     ).Value = m_Degree;
			cmd.Parameters.Add ("@ReaderTitle",		OleDbType.VarChar     ).Value = m_Title;

			// A missing photo is sent as an empty byte array, so the update overwrites any stored
			// image instead of skipping the column.
			if ( m_Photo != null )
				cmd.Parameters.Add ("@ReaderPhoto", OleDbType.Binary, m_Photo.Length).Value = m_Photo;
			else
				cmd.Parameters.Add ("@ReaderPhoto", OleDbType.Binary, 0).Value = new byte[0];
			
			cmd.Parameters.Add ("@ReaderNumber",   OleDbType.Integer     ).Value = m_ID;

			query.ExecCommand();
			query.Close();

			return true;
		}

		/// <summary>
		/// Uses the same guards as DBUpdate; the caller supplies the ReaderNumber through ID.
		/// </summary>
		public bool DBInsert()
		{
			if ( m_EegReporter.Database == null )
				return false;

			if ( m_ID == -1 )
				return false;

			if ( m_LName == "(None)" )
				return DBRemove();

			QueryImpl query = m_EegReporter.Database.NewQuery();

			if ( query == null )
				return false;

			FirstLastNameBugFix();

			query.Add ("INSERT INTO tblReaders (");
			query.Add ("  ReaderNumber");
			query.Add (", ReaderFirstName");
			query.Add (", ReaderLastName");
			query.Add (", ReaderDegrees");
			query.Add (", ReaderTitle");

			// The photo column and its placeholder are added only together and only when a photo
			// exists, so the column list, value list and parameters keep the same length.
			if ( m_Photo != null )
				query.Add (", ReaderPhoto");

			query.Add (") VALUES (");
			query.Add ("  @ReaderNumber");
			query.Add (", @ReaderFirstName");
			query.Add (", @ReaderLastName");
			query.Add (", @ReaderDegrees");
			query.Add (", @ReaderTitle");

			if ( m_Photo != null )
				query.Add (", @ReaderPhoto");

			query.Add (")");
			query.CreateCommand();

			OleDbCommand cmd = query.DBCommand;

			cmd.Parameters.Add ("@ReaderNumber",   OleDbType.Integer     ).Value = m_ID;
			cmd.Parameters.Add ("@ReaderFirstName",OleDbType.VarChar     ).Value = m_FName;
			cmd.Parameters.Add ("@ReaderLastName", OleDbType.VarChar     ).Value = m_LName;
			cmd.Parameters.Add ("@ReaderDegrees",  OleDbType.VarChar     ).Value = m_Degree;
			cmd.Parameters.Add ("@ReaderTitle",    OleDbType.VarChar     ).Value = m_Title;

			if ( m_Photo != null )
				cmd.Parameters.Add ("@ReaderPhoto", OleDbType.Binary,  m_Photo.Length).Value = m_Photo;

			query.ExecCommand();
			query.Close();

			return true;
		}

		// Fix a common data entry bug
		private void FirstLastNameBugFix()
		{
			// Check last name for ", " and move the FName tool over to Degree
			if ( m_Degree == "" && m_FName != "" && m_LName != "" && m_LName.IndexOf (",") != -1 )
			{
				// Runs only when Degree is empty, FirstName is set and LastName contains a comma;
				// the first name is then taken to be the degree. Example: FName 'MD' with LName
				// 'Ann B. Jones,' gives Degree 'MD'. The last '.' splits off FName 'Ann B.', one
				// following space is skipped, and LName 'Jones,' is trimmed to 'Jones'. Without a
				// '.', 'Ann Jones,' splits at its last space into 'Ann' and 'Jones'.
				m_Degree = m_FName;
				m_FName = "";

				// In some cases we accumulated the full name (Last,Space+, First.Title) in the last name field

				int pos = m_LName.LastIndexOf ( ".");
				if ( pos != -1 )
				{
					m_FName = m_LName.Substring (0, pos + 1);
					if ( pos + 1 < m_LName.Length && m_LName [ pos + 1] == ' ' )
						m_LName = m_LName.Substring ( pos + 2);
					else
						m_LName = m_LName.Substring ( pos + 1);
				}
				else
				{
					pos = m_LName.LastIndexOf (" ");
					if ( pos != -1 )
					{
						m_FName = m_LName.Substring (0, pos);
						m_LName = m_LName.Substring ( pos + 1);
					}
				}

				m_LName = m_LName.Trim (s_charsToTrim);

				// Commas left inside the last name become spaces: if ', ' occurs, only those pairs
				// are replaced; otherwise each bare ',' is.
				if ( m_LName.IndexOf (", ") != -1)
					m_LName = m_LName.Replace (", ", " ");
				else
					if ( m_LName.IndexOf (",") != -1)
					m_LName = m_LName.Replace (",", " ");
			}
		}

		/// <summary>
		/// Deletes the tblReaders rows whose ReaderNumber equals m_ID and returns DatabaseUtil's
		/// result.
		/// </summary>
		public bool DBRemove()
		{
			if ( m_EegReporter.Database == null )
				return false;

			return DatabaseUtil.DeleteFromTable ( m_EegReporter.Database, s_tblReaders,
				"ReaderNumber=" + m_ID);
		}

		#region IComparable Members

		/// <summary>
		/// Orders by ID ascending, with the same cast and null behaviour as CPhysician.CompareTo.
		/// </summary>
		public int CompareTo(object o)
		{
			CReader reader = (CReader)o;
			if( this.m_ID > reader.m_ID )
				return 1;

			if( this.m_ID < reader.m_ID )
				return -1;
			
			return 0;
		}

		#endregion
	}
}
