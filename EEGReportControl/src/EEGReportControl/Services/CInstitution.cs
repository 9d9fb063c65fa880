/*
 * Holds one institution's contact details and optional report template, and keeps them in step
 * with the institutions table through the reporter's database. An instance is created empty, from
 * a name, from explicit values, or from the current row of an open query. DBLoad, DBUpdate and
 * DBInsert all look rows up by name, so the name acts as the key. A name of "(None)" makes each of
 * them delete the matching row instead. Every database method returns false when the reporter has
 * no database or a query cannot be created.
 */
using System;
using System.Linq;
using EEGDatabase;
using AccessEngine.OleDb;

namespace EEGReportControl.Services
{
	public class CInstitution : IComparable
	{
		// tblInstitutions table name
		const string s_tblInstitutions = "tblInstitutions";

		//
		// Members
		//
		EegReporter m_EegReporter = null;
		string m_Name = "";
		string m_Street = "";
		string m_City = "";
		string m_State = "";
		string m_ZIP = "";
		string m_Country = "";
		string m_Phone = "";
		string m_Fax = "";
		string m_Email = "";
		/// <summary>
		/// Raw template bytes as stored in the table; null means no template, which DBUpdate writes
		/// as a database null.
		/// </summary>
		byte[] m_ReportTemplate = null;

		public CInstitution( EegReporter eegReporter )
		{
			m_EegReporter = eegReporter;
		}

		public CInstitution( EegReporter eegReporter, string name )
		{
			m_EegReporter = eegReporter;
			m_Name = name;
		}

		public CInstitution( EegReporter eegReporter, string name, string street, string city, string state, string zip,
			string country, string phone, string fax, string email )
		{
			m_EegReporter = eegReporter;
			m_Name = name;
			m_Street = street;
			m_City = city;
			m_State = state;
			m_ZIP = zip;
			m_Country = country;
			m_Phone = phone;
			m_Fax = fax;
			m_Email = email;
		}

		/// <summary>
		/// Reads the row the query is currently positioned on, so the caller must have opened the
		/// query and checked it is not at EOF before constructing.
		/// </summary>
		public CInstitution( EegReporter eegReporter, IQueryImpl myQuery )
		{
			m_EegReporter = eegReporter;
			m_Name = myQuery.FieldByName("InstitutionName");
			m_Street = myQuery.FieldByName("InstitutionStreet");
			m_City = myQuery.FieldByName("InstitutionCity");
			m_State = myQuery.FieldByName("InstitutionState");
			m_ZIP = myQuery.FieldByName("InstitutionZIP");
			m_Country = myQuery.FieldByName("InstitutionCountry");
			m_Phone = myQuery.FieldByName("InstitutionPhone");
			m_Fax = myQuery.FieldByName("InstitutionFax");
			m_Email = myQuery.FieldByName("InstitutionEmail");
			m_ReportTemplate = (byte[])myQuery.FieldObjectByName("InstitutionReportTemplate");
		}

		//--------------------------------------------------
		// CopyTo
		//--------------------------------------------------
		public void CopyTo( CInstitution i )
		{
			// The reporter reference is not copied either, so the target keeps the reporter it was
			// built with.
			i.m_Name = m_Name;
			i.m_Street = m_Street;
			i.m_City = m_City;
			i.m_State = m_State;
			i.m_ZIP = m_ZIP;
			i.m_Country = m_Country;
			i.m_Phone = m_Phone;
			i.m_Fax = m_Fax;
			i.m_Email = m_Email;
			// The target's template is set to null; this object's template is kept.
			i.m_ReportTemplate = null; // Don't copy report template
		}

		//--------------------------------------------
		// CompareTo
		//--------------------------------------------
		public int CompareTo( object o )
		{
			// Throws InvalidCastException when o is not a CInstitution. The template check uses
			// array reference equality, so two separately loaded but identical templates count as
			// different. That only changes which branch runs: when just the non-name fields
			// differ, the name comparison below still returns 0. In practice the ordering is by
			// name alone.
			CInstitution rhs = (CInstitution)o;
			if ( rhs.m_Name == m_Name &&
				rhs.m_Street == m_Street &&
				rhs.m_City == m_City &&
				rhs.m_State == m_State &&
				rhs.m_ZIP == m_ZIP &&
				rhs.m_Country == m_Country &&
				rhs.m_Phone == m_Phone &&
				rhs.m_Fax == m_Fax &&
				rhs.m_Email == m_Email &&
				rhs.m_ReportTemplate == m_ReportTemplate ) 
			{
				return 0;
			}
			return Name.CompareTo( rhs.Name );
		}

		//
		// Properties' Get-Set methods
		//
		public EegReporter EegReporter
		{
			get { return m_EegReporter; }
		}

		//--------------------------------------------
		// DBLoad -
		//		Gets database values for current key
		//		This key is the ACTIVE item index 
		//--------------------------------------------
		public bool DBLoad()
		{
			// Without a database nothing is read and the fields keep their current values.
			if ( m_EegReporter.Database == null ) return false;

			// "(None)" is not looked up: the matching row is deleted and the result of that delete
			// is returned.
			if ( m_Name == "(None)" )
				return DBRemove();

			bool bInDB = false;
			QueryImpl query = (QueryImpl)m_EegReporter.Database.NewQuery();
			if ( query == null ) return false;
			query.Add( "SELECT * FROM " + s_tblInstitutions );
			// Quotes in the name are doubled to form a valid SQL literal, so a name such as O'Hare
			// becomes 'O''Hare'.
			query.Add( " WHERE InstitutionName='" + m_Name.Replace( "'", "''" ) + "'" );
			query.Open();
			// Only the first matching row is read; any further rows with the same name are
			// ignored.
			if ( ! query.EOF )
			{
				m_Street = query.FieldByName("InstitutionStreet");
				m_City = query.FieldByName("InstitutionCity");
				m_State = query.FieldByName("InstitutionState");
				m_ZIP = query.FieldByName("InstitutionZIP");
				m_Country = query.FieldByName("InstitutionCountry");
				m_Phone = query.FieldByName("InstitutionPhone");
				m_Fax = query.FieldByName("InstitutionFax");
				m_Email = query.FieldByName("InstitutionEmail");
				m_ReportTemplate = (byte[])query.FieldObjectByName("InstitutionReportTemplate");			
				bInDB = true;
			}
			else // Not in database
			{
				// A name that is not found clears every other field, so after a false return the
				// object holds only its name.
				m_Street = "";
				m_City = "";
				m_State = "";
				m_ZIP = "";
				m_Country = "";
				m_Phone = "";
				m_Fax = "";
				m_Email = "";
				m_ReportTemplate = null;	
				bInDB = false;
			}
			query.Close();
			query = null;
			return bInDB;
		}

		//--------------------------------------------
		// DBUpdate -
		//--------------------------------------------
		public bool DBUpdate()
		{
			if ( m_EegReporter.Database == null ) return false;

			// Delete from database if empty,
			if ( m_Name == "(None)" )
				return DBRemove();

			// Insert/Update Item
			QueryImpl query;
			// The update only changes a row that already exists with this name; when none exists,
			// nothing is written and the method still returns true.
			query = (QueryImpl)m_EegReporter.Database.NewQuery();
			if ( query == null ) return false;
			query.Add( "UPDATE " + s_tblInstitutions + " SET" );
			query.Add( "  InstitutionStreet=@InstitutionStreet" );
			query.Add( ", InstitutionCity=@InstitutionCity" );
			query.Add( ", InstitutionState=@InstitutionState" );
			query.Add( ", InstitutionZIP=@InstitutionZIP" );
			query.Add( ", InstitutionCountry=@InstitutionCountry" );
			query.Add( ", InstitutionPhone=@InstitutionPhone" );
			query.Add( ", InstitutionFax=@InstitutionFax" );
			query.Add( ", InstitutionEmail=@InstitutionEmail" );
			query.Add( ", InstitutionReportTemplate=@InstitutionReportTemplate" );
			query.Add( " WHERE InstitutionName=@InstitutionName" );

			query.CreateCommand();
			OleDbCommand cmd = query.DBCommand;
			// Parameters are added in the same order as their placeholders appear in the statement
			// above. A change to one list needs the same change to the other.
			cmd.Parameters.Add( "@InstitutionStreet", OleDbType.VarChar ).Value = m_Street;
			cmd.Parameters.Add( "@InstitutionCity", OleDbType.VarChar ).Value = m_City;
			cmd.Parameters.Add( "@InstitutionState", OleDbType.VarChar ).Value = m_State;
			cmd.Parameters.Add( "@InstitutionZIP", OleDbType.VarChar ).Value = m_ZIP;
			cmd.Parameters.Add( "@InstitutionCountry", OleDbType.VarChar ).Value = m_Country;
			cmd.Parameters.Add( "@InstitutionPhone", OleDbType.VarChar ).Value = m_Phone;
			cmd.Parameters.Add( "@InstitutionFax", OleDbType.VarChar ).Value = m_Fax;
			cmd.Parameters.Add( "@InstitutionEMail", OleDbType.VarChar ).Value = m_Email;
			if ( m_ReportTemplate != null )
			{
				cmd.Parameters.Add( "@InstitutionReportTemplate", OleDbType.Binary, m_ReportTemplate.Length ).Value = m_ReportTemplate;
			}
			else
			{
				// A null template is sent as DBNull, which clears any template already stored in
				// the row.
				cmd.Parameters.Add( "@InstitutionReportTemplate", OleDbType.Binary, 0 ).Value = DBNull.Value;
			}			
			cmd.Parameters.Add( "@InstitutionName", OleDbType.VarChar ).Value = m_Name;

			query.ExecCommand();
			query.Close();
			return true;
		}

		//--------------------------------------------
		// DBInsert -
		//--------------------------------------------
		public bool DBInsert()
		{
			if ( m_EegReporter.Database == null ) return false;

			// Delete from database if empty,
			if ( m_Name == "(None)" )
				return DBRemove();

			// Insert/Update Item
			QueryImpl query;
			// The caller decides between DBInsert and DBUpdate; nothing here checks whether the
			// name is already in the table.
			query = (QueryImpl)m_EegReporter.Database.NewQuery();
			if ( query == null ) return false;
			query.Add( "INSERT INTO " + s_tblInstitutions + " (" );
			query.Add( "  InstitutionName" );
			query.Add( ", InstitutionStreet" );
			query.Add( ", InstitutionCity" );
			query.Add( ", InstitutionState" );
			query.Add( ", InstitutionZIP" );
			query.Add( ", InstitutionCountry" );
			query.Add( ", InstitutionPhone" );
			query.Add( ", InstitutionFax" );
			query.Add( ", InstitutionEMail" );
			// The template column and its placeholder are added only when a template exists, so an
			// institution without one leaves that column out of the insert entirely.
			if ( m_ReportTemplate != null )
			{
				query.Add( ", InstitutionReportTemplate" );
			}
			query.Add( ") VALUES (" );
			query.Add( "  @Name" );
			query.Add( ", @Street" );
			query.Add( ", @City" );
			query.Add( ", @State" );
			query.Add( ", @ZIP" );
			query.Add( ", @Country" );
			query.Add( ", @Phone" );
			query.Add( ", @Fax" );
			query.Add( ", @EMail" );
			if ( m_ReportTemplate != null )
			{
				query.Add( ", @ReportTemplate" );
			}
			query.Add( ")" );

			query.CreateCommand();
			OleDbCommand cmd = query.DBCommand;
			cmd.Parameters.Add( "@Name", OleDbType.VarChar ).Value = m_Name;
			cmd.Parameters.Add( "@Street", OleDbType.VarChar ).Value = m_Street;
			cmd.Parameters.Add( "@City", OleDbType.VarChar ).Value = m_City;
			cmd.Parameters.Add( "@State", OleDbType.VarChar ).Value = m_State;
			cmd.Parameters.Add( "@ZIP", OleDbType.VarChar ).Value = m_ZIP;
			cmd.Parameters.Add( "@Country", OleDbType.VarChar ).Value = m_Country;
			cmd.Parameters.Add( "@Phone", OleDbType.VarChar ).Value = m_Phone;
			cmd.Parameters.Add( "@Fax", OleDbType.VarChar ).Value = m_Fax;
			cmd.Parameters.Add( "@EMail", OleDbType.VarChar ).Value = m_Email;
			if ( m_ReportTemplate != null )
			{
				cmd.Parameters.Add( "@ReportTemplate", OleDbType.Binary, m_ReportTemplate.Length ).Value = m_ReportTemplate;
			}

			query.ExecCommand();
			query.Close();
			return true;
		}

		//--------------------------------------------
		// DBRemove -
		//		Remove institution from database
		//--------------------------------------------
		public bool DBRemove()
		{
			if ( m_EegReporter.Database == null )
				return false;
			// Deletes every row whose name matches, with quotes doubled as in DBLoad. The returned
			// value is whatever DeleteFromTable reports.
			return EEGDatabase.DatabaseUtil.DeleteFromTable(
				m_EegReporter.Database, s_tblInstitutions, "InstitutionName='" +
				m_Name.Replace("'", "''") + "'" );
		}

		//--------------------------------------------
		// Property definitions
		//--------------------------------------------
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		//--------------------------------------------
		public string Street
		{
			get { return m_Street; }
			set { m_Street = value; }
		}
		//--------------------------------------------
		public string City
		{
			get { return m_City; }
			set { m_City = value; }
		}
		//--------------------------------------------
		public string State
		{
			get { return m_State; }
			set { m_State = value; }
		}
		//--------------------------------------------
		public string ZIP
		{
			get { return m_ZIP; }
			set { m_ZIP = value; }
		}
		//--------------------------------------------
		public string Country
		{
			get { return m_Country; }
			set { m_Country = value; }
		}
		//--------------------------------------------
		public string Phone
		{
			get { return m_Phone; }
			set { m_Phone = value; }
		}
		//--------------------------------------------
		public string Fax
		{
			get { return m_Fax; }
			set { m_Fax = value; }
		}
		//--------------------------------------------
		public string Email
		{
			get { return m_Email; }
			set { m_Email = value; }
		}
		//--------------------------------------------
		public byte[] ReportTemplate
		{
			get { return m_ReportTemplate; }
			set { m_ReportTemplate = value; }
		}
	}


} // namespace EEGReportControl.Services
