/*
 * Holds one institution's name, postal and contact details and an optional binary report template,
 * and moves them to and from tblInstitutions, where InstitutionName identifies the row. An
 * instance is filled by a constructor (from plain values or from the current row of an open query)
 * or by DBLoad, which looks the name up. DBUpdate and DBInsert write all fields back, and DBRemove
 * deletes by name. Every DB method returns false when EegReporter has no database, and load,
 * update and insert treat the name "(None)" as no institution and delete instead. Writes go
 * through OleDb parameters so the template can be passed as binary.
 */
using System;
using System.Data.OleDb;

using EEGDatabase;

namespace EEGServices
{
	public class CInstitution
	{
		#region Constructor & destructor.

		public CInstitution(EEGReportControl.EegReporter eegReporter)
		{
			m_EegReporter = eegReporter;
		}

		public CInstitution(EEGReportControl.EegReporter eegReporter, string name)
		{
			m_EegReporter = eegReporter;
			m_Name = name;
		}

		public CInstitution(EEGReportControl.EegReporter eegReporter, string name, string street, string city, string state, string zip, string country, string phone,
							string fax, string email)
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
		/// Reads the query's current row without checking EOF, so the caller must position the
		/// query on a row. The template cast throws if that field holds neither null nor a byte
		/// array.
		/// </summary>
		public CInstitution(EEGReportControl.EegReporter eegReporter, IQueryImpl myQuery)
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
			m_ReportTemplate = (byte[]) myQuery.FieldObjectByName("InstitutionReportTemplate");
		}

		#endregion

		#region Eeg Reporter and utility routines.

		public EEGReportControl.EegReporter EegReporter
		{
			get{return m_EegReporter;}
		}

		#endregion

		#region DB Interactions

		private const string s_tblInstitutions = "tblInstitutions";

		/// <summary>
		/// Fills every field except Name from the row matching m_Name and returns true. With no
		/// match, those fields are blanked, the template is set to null, and false is returned.
		/// </summary>
		public bool DBLoad()
		{
			if(m_EegReporter.Database == null)
				return false;
			// No institution was selected.
			if(m_Name == "(None)")
				return DBRemove();
			bool result = false;
			QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Seek within tblInstitutions for current institution information.
			myQuery.Add("SELECT * FROM "+s_tblInstitutions);
			// Doubling single quotes keeps a name that contains an apostrophe inside the SQL
			// literal.
			myQuery.Add(" WHERE InstitutionName='"+m_Name.Replace("'","''")+"'");
			myQuery.Open();
			if(!myQuery.EOF)
			{
				m_Street = myQuery.FieldByName("InstitutionStreet");
				m_City = myQuery.FieldByName("InstitutionCity");
				m_State = myQuery.FieldByName("InstitutionState");
				m_ZIP = myQuery.FieldByName("InstitutionZIP");
				m_Country = myQuery.FieldByName("InstitutionCountry");
				m_Phone = myQuery.FieldByName("InstitutionPhone");
				m_Fax = myQuery.FieldByName("InstitutionFax");
				m_Email = myQuery.FieldByName("InstitutionEmail");
				m_ReportTemplate = (byte[]) myQuery.FieldObjectByName("InstitutionReportTemplate");
				result = true;
			}
			else
			{
				m_Street = "";
				m_City = "";
				m_State = "";
				m_ZIP = "";
				m_Country = "";
				m_Phone = "";
				m_Fax = "";
				m_Email = "";
				m_ReportTemplate = null;
				result = false;
			}
			myQuery.Close();
			myQuery = null;
			return result;
		}

		/// <summary>
		/// Overwrites every column of the row whose InstitutionName equals m_Name. The name serves
		/// only as the key, so this method cannot rename a row.
		/// </summary>
		public bool DBUpdate()
		{
			if(m_EegReporter.Database == null)
				return false;
			// No institution was selected.
			if(m_Name == "(None)")
				return DBRemove();
			QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Update within tblInstitutions for current institution information.
			myQuery.Add("UPDATE "+s_tblInstitutions+" SET");
			myQuery.Add("  InstitutionStreet=@InstitutionStreet");
			myQuery.Add(", InstitutionCity=@InstitutionCity");
			myQuery.Add(", InstitutionState=@InstitutionState");
			myQuery.Add(", InstitutionZIP=@InstitutionZIP");
			myQuery.Add(", InstitutionCountry=@InstitutionCountry");
			myQuery.Add(", InstitutionPhone=@InstitutionPhone");
			myQuery.Add(", InstitutionFax=@InstitutionFax");
			myQuery.Add(", InstitutionEmail=@InstitutionEmail");
			myQuery.Add(", InstitutionReportTemplate=@InstitutionReportTemplate");
			myQuery.Add(" WHERE InstitutionName=@InstitutionName");
			// Changed from regular SQL query to OleDbCommand because of report template binary field.
			myQuery.CreateCommand();
			// OleDb binds parameters by position rather than by name, so the Add calls below must
			// follow the placeholder order of the SQL text.
			OleDbCommand cmd = myQuery.DBCommand;
			cmd.Parameters.Add("@InstitutionStreet", OleDbType.VarChar).Value = m_Street;
			cmd.Parameters.Add("@InstitutionCity", OleDbType.VarChar).Value = m_City;
			cmd.Parameters.Add("@InstitutionState", OleDbType.VarChar).Value = m_State;
			cmd.Parameters.Add("@InstitutionZIP", OleDbType.VarChar).Value = m_ZIP;
			cmd.Parameters.Add("@InstitutionCountry", OleDbType.VarChar).Value = m_Country;
			cmd.Parameters.Add("@InstitutionPhone", OleDbType.VarChar).Value = m_Phone;
			cmd.Parameters.Add("@InstitutionFax", OleDbType.VarChar).Value = m_Fax;
			cmd.Parameters.Add("@InstitutionEMail", OleDbType.VarChar).Value = m_Email;
			// The SET list always contains the template placeholder, so a parameter is supplied
			// either way; with no template, a zero-length array is written.
			if(m_ReportTemplate != null)
			{
				cmd.Parameters.Add("@InstitutionReportTemplate", OleDbType.Binary, m_ReportTemplate.Length).Value = m_ReportTemplate;
			}
			else
			{
				cmd.Parameters.Add("@InstitutionReportTemplate", OleDbType.Binary, 0).Value = new byte[0];
			}
			cmd.Parameters.Add("@InstitutionName", OleDbType.VarChar).Value = m_Name;
			// The outcome of ExecCommand is not inspected, and true is returned once the call
			// returns.
			myQuery.ExecCommand();
			myQuery.Close();
			return true;
		}

		/// <summary>
		/// Adds a new row from all fields. When there is no template, the template column and its
		/// placeholder are both left out, which keeps the column list, the value list and the
		/// parameters the same length.
		/// </summary>
		public bool DBInsert()
		{
			if(m_EegReporter.Database == null)
				return false;
			// No institution was selected.
			if(m_Name == "(None)")
				return DBRemove();
			QueryImpl myQuery = m_EegReporter.Database.NewQuery();
			if(myQuery == null)
				return false;
			// Insert into tblInstitutions.
			myQuery.Add("INSERT INTO tblInstitutions (");
			myQuery.Add("  InstitutionName");
			myQuery.Add(", InstitutionStreet");
			myQuery.Add(", InstitutionCity");
			myQuery.Add(", InstitutionState");
			myQuery.Add(", InstitutionZIP");
			myQuery.Add(", InstitutionCountry");
			myQuery.Add(", InstitutionPhone");
			myQuery.Add(", InstitutionFax");
			myQuery.Add(", InstitutionEMail");
			if(m_ReportTemplate != null)  // Report template.
			{
				myQuery.Add(", InstitutionReportTemplate");
			}
			myQuery.Add(") VALUES (");
			myQuery.Add("  @Name");
			myQuery.Add(", @Street");
			myQuery.Add(", @City");
			myQuery.Add(", @State");
			myQuery.Add(", @ZIP");
			myQuery.Add(", @Country");
			myQuery.Add(", @Phone");
			myQuery.Add(", @Fax");
			myQuery.Add(", @EMail");
			if(m_ReportTemplate != null)  // Report template.
			{
				myQuery.Add(", @ReportTemplate");
			}
			myQuery.Add(")");
			// Changed from regular SQL query to OleDbCommand because of report template binary field.
			myQuery.CreateCommand();
			// The command is taken from DBCommand only after CreateCommand. Parameters are then
			// added in the same order as the VALUES placeholders, because OleDb binds them by
			// position.
			OleDbCommand cmd = myQuery.DBCommand;
			cmd.Parameters.Add("@Name", OleDbType.VarChar).Value = m_Name;
			cmd.Parameters.Add("@Street", OleDbType.VarChar).Value = m_Street;
			cmd.Parameters.Add("@City", OleDbType.VarChar).Value = m_City;
			cmd.Parameters.Add("@State", OleDbType.VarChar).Value = m_State;
			cmd.Parameters.Add("@ZIP", OleDbType.VarChar).Value = m_ZIP;
			cmd.Parameters.Add("@Country", OleDbType.VarChar).Value = m_Country;
			cmd.Parameters.Add("@Phone", OleDbType.VarChar).Value = m_Phone;
			cmd.Parameters.Add("@Fax", OleDbType.VarChar).Value = m_Fax;
			cmd.Parameters.Add("@EMail", OleDbType.VarChar).Value = m_Email;
			if(m_ReportTemplate != null)
			{
				cmd.Parameters.Add("@ReportTemplate", OleDbType.Binary, m_ReportTemplate.Length).Value = m_ReportTemplate;
			}
			// As in DBUpdate, true is returned without checking the outcome of ExecCommand.
			myQuery.ExecCommand();
			myQuery.Close();
			return true;
		}

		/// <summary>
		/// Asks DatabaseUtil.DeleteFromTable to delete the rows whose InstitutionName equals
		/// m_Name, with quotes doubled in the condition, and returns its result.
		/// </summary>
		public bool DBRemove()
		{
			if(m_EegReporter.Database == null)
				return false;
			return DatabaseUtil.DeleteFromTable(m_EegReporter.Database, s_tblInstitutions, "InstitutionName='"+m_Name.Replace("'","''")+"'");			
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public string Street
		{
			get { return m_Street; }
			set { m_Street = value; }
		}

		public string City
		{
			get { return m_City; }
			set { m_City = value; }
		}

		public string State
		{
			get { return m_State; }
			set { m_State = value; }
		}

		public string ZIP
		{
			get { return m_ZIP; }
			set { m_ZIP = value; }
		}

		public string Country
		{
			get { return m_Country; }
			set { m_Country = value; }
		}

		public string Phone
		{
			get { return m_Phone; }
			set { m_Phone = value; }
		}

		public string Fax
		{
			get { return m_Fax; }
			set { m_Fax = value; }
		}

		public string Email
		{
			get { return m_Email; }
			set { m_Email = value; }
		}

		/// <summary>
		/// Raw bytes of the InstitutionReportTemplate column. Null means no template, which
		/// DBUpdate writes as an empty array and DBInsert leaves out entirely.
		/// </summary>
		public byte[] ReportTemplate
		{
			get { return m_ReportTemplate; }
			set { m_ReportTemplate = value; }
		}
			
		#endregion

		#region Internal Storage

		private EEGReportControl.EegReporter m_EegReporter = null;

		/// <summary>
		/// Key used by DBLoad, DBUpdate, DBInsert and DBRemove; the value "(None)" turns load,
		/// update and insert into a delete.
		/// </summary>
		private string m_Name = "";
		private string m_Street = "";
		private string m_City = "";
		private string m_State = "";
		private string m_ZIP = "";
		private string m_Country = "";
		private string m_Phone = "";
		private string m_Fax = "";
		private string m_Email = "";
		private byte[] m_ReportTemplate = null;

		#endregion
	}
}
