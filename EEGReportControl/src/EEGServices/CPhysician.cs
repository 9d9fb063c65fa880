/*
 * Holds one physician's name, degree, title, institution, address and contact fields, and moves
 * them to and from the physicians table. An instance comes from the reporter's
 * TransactionPhysicians record, from a query row or from a DataRow. DBLoad, DBUpdate and DBInsert
 * read and write field by field through that shared TransactionPhysicians object, while DBRemove
 * deletes by key through DatabaseUtil. The static lookups search a list for a matching name, and
 * CompareTo orders physicians by ID.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using EEGDatabase;
using EEGReportControl;

namespace EEGServices
{
	public class CPhysician : IComparable
	{
		private const string s_tblPhysicians = "tblPhysicians";
		private static char[] s_charsToTrim = {'\r', '\n', '\a', '\t', ',', ' '};

		/// <summary>
		/// Stays -1 until a key is loaded or assigned; DBLoad, DBInsert and DBRemove all use this
		/// value as the PhysicianKey.
		/// </summary>
		private int		m_ID			= -1;
		private string	m_FName			= "";
		private string	m_LName			= "";
		private string	m_Degree		= "";
		private string	m_Title			= "";
		private string	m_Institution	= "";
		private string	m_Street1		= "";
		private string	m_Street2		= "";
		private string	m_City			= "";
		private string	m_State			= "";
		private string	m_Zip			= "";
		private string	m_Country		= "";
		private string	m_Fax			= "";
		private string	m_Phone			= "";
		private string	m_EMail			= "";
		/// <summary>
		/// DBUpdate and DBInsert stamp this with DateTime.Now; the query and DataRow constructors
		/// leave it at MinValue.
		/// </summary>
		private DateTime m_DateModified	= DateTime.MinValue;

		/// <summary>
		/// Supplies the Database and the TransactionPhysicians cursor that every DB method goes
		/// through; only the constructors that take a reporter set it.
		/// </summary>
		private EegReporter m_EegReporter = null;

		public CPhysician( EegReporter eegReporter )
		{
			m_EegReporter = eegReporter;
		}

		/// <summary>
		/// Selects a record matching criteria on the shared TransactionPhysicians object and copies
		/// its columns in. If nothing is selected, every field keeps its default, so ID stays -1.
		/// </summary>
		public CPhysician( EegReporter eegReporter, string criteria )
		{
			m_EegReporter = eegReporter;

			if ( m_EegReporter.TransactionPhysicians.SelectRecord( criteria ) )
			{
				m_ID            = m_EegReporter.TransactionPhysicians.NonNegIntByName("PhysicianKey");
				m_LName         = m_EegReporter.TransactionPhysicians.StringByName("LastName");
				m_FName         = m_EegReporter.TransactionPhysicians.StringByName("FirstName");
				m_Degree        = m_EegReporter.TransactionPhysicians.StringByName("Degree");
				m_Title         = m_EegReporter.TransactionPhysicians.StringByName("Title");
				m_Institution   = m_EegReporter.TransactionPhysicians.StringByName("Institution");
				m_Street1       = m_EegReporter.TransactionPhysicians.StringByName("Street1");
				m_Street2       = m_EegReporter.TransactionPhysicians.StringByName("Street2");
				m_City          = m_EegReporter.TransactionPhysicians.StringByName("City");
				m_State         = m_EegReporter.TransactionPhysicians.StringByName("State");
				m_Zip           = m_EegReporter.TransactionPhysicians.StringByName("Zip");
				m_Country       = m_EegReporter.TransactionPhysicians.StringByName("Country");
				m_Fax           = m_EegReporter.TransactionPhysicians.StringByName("Fax");
				m_Phone         = m_EegReporter.TransactionPhysicians.StringByName("Phone");
				m_EMail         = m_EegReporter.TransactionPhysicians.StringByName("EMail");
				m_DateModified  = m_EegReporter.TransactionPhysicians.DateTimeByName("DateModified");
			}
		}

		/// <summary>
		/// Copies one query row. PhysicianKey goes through int.Parse, so a non-numeric value throws
		/// FormatException. The reporter stays null and DateModified stays MinValue.
		/// </summary>
		public CPhysician( IQueryImpl myQuery )
		{
			m_ID           = int.Parse( myQuery.FieldByName("PhysicianKey"));
			m_LName        = myQuery.FieldByName("LastName");
			m_FName        = myQuery.FieldByName("FirstName");
			m_Degree       = myQuery.FieldByName("Degree");
			m_Title        = myQuery.FieldByName("Title");
			m_Institution = myQuery.FieldByName("Institution");
			m_Street1      = myQuery.FieldByName("Street1");
			m_Street2      = myQuery.FieldByName("Street2");
			m_City         = myQuery.FieldByName("City");
			m_State        = myQuery.FieldByName("State");
			m_Zip          = myQuery.FieldByName("Zip");
			m_Country      = myQuery.FieldByName("Country");
			m_Fax          = myQuery.FieldByName("Fax");
			m_Phone        = myQuery.FieldByName("Phone");
			m_EMail        = myQuery.FieldByName("EMail");
		}

		/// <summary>
		/// Casts each column directly, so a DBNull or non-string value in any of them throws
		/// InvalidCastException. As with the query constructor, no reporter or modification date is
		/// set.
		/// </summary>
		public CPhysician( System.Data.DataRow myRow )
		{
			m_ID            = (int)myRow["PhysicianKey"];
			m_LName         = (String)myRow["LastName"];
			m_FName         = (String)myRow["FirstName"];
			m_Degree        = (String)myRow["Degree"];
			m_Title         = (String)myRow["Title"];
			m_Institution   = (String)myRow["Institution"];
			m_Street1       = (String)myRow["Street1"];
			m_Street2       = (String)myRow["Street2"];
			m_City          = (String)myRow["City"];
			m_State         = (String)myRow["State"];
			m_Zip           = (String)myRow["Zip"];
			m_Country       = (String)myRow["Country"];
			m_Fax           = (String)myRow["Fax"];
			m_Phone         = (String)myRow["Phone"];
			m_EMail         = (String)myRow["EMail"];
		}

		/// <summary>
		/// Scans the list in order and returns the first entry whose FullNameFL equals phy's by
		/// case-sensitive string equality, or null if none does. FullNameFL is empty whenever the
		/// last name is empty, so two entries without last names match each other. Every list
		/// element must be a CPhysician or the foreach cast throws.
		/// </summary>
		public static CPhysician GetPhysicianByFullName( ArrayList reportReferringPhysicians, CPhysician phy )
		{
			foreach ( CPhysician p in reportReferringPhysicians )
			{
				if ( p.FullNameFL == phy.FullNameFL )
					return p;
			}

			return null;
		}

		/// <summary>
		/// Same scan keyed on LastName alone, so when two entries are both named Smith the earlier
		/// one wins.
		/// </summary>
		public static CPhysician GetPhysicianByLastName( ArrayList reportReferringPhysicians, CPhysician phy )
		{
			foreach ( CPhysician p in reportReferringPhysicians )
			{
				if ( p.LastName == phy.LastName )
					return p;
			}

			return null;
		}

		public int ID
		{
			get { return m_ID; }
			set { m_ID=value;  }
		}

		/// <summary>
		/// Gives the last-name-first form: LName 'Smith' and FName 'John' give 'Smith, John'. An
		/// empty last name gives '' even when a first name is set.
		/// </summary>
		public string FullName
		{
			get 
			{
				if (m_LName=="")
					return "";
				if(m_FName=="")
					return m_LName;

				return (m_LName+", "+m_FName); 
			}
			set
			{
				// Passes the four name fields by reference to ParseFullNameFL, which writes the
				// parsed parts straight into them.
				EEGControls.EEGControlsUtils.ParseFullNameFL( value, ref m_FName, ref m_LName, ref m_Degree, ref m_Title );
			}
		}

		public string FullNameFL
		{
			// Gives the first-name-first form, e.g. 'John Smith', with the same empty-name rules
			// as FullName.
			get 
			{
				if (m_LName=="")
					return "";
				if(m_FName=="")
					return m_LName;

				return (m_FName+" "+m_LName); 
			}

			set
			{
				// One throwaway local receives both the degree and the title outputs, so this
				// setter changes only the first and last name.
				string d = null;
				EEGControls.EEGControlsUtils.ParseFullNameFL( value, ref m_FName, ref m_LName, ref d, ref d );
			}
		}

		public string FirstName
		{
			get { return m_FName; }
			set { m_FName=value;  }
		}

		public string LastName
		{
			get { return m_LName; }
			set { m_LName=value;  }
		}

		public string Degree
		{
			get { return m_Degree; }
			set { m_Degree=value;  }
		}

		public string Title
		{
			get { return m_Title; }
			set { m_Title=value;  }
		}

		public string Institution
		{
			get { return m_Institution; }
			set { m_Institution=value;  }
		}

		public string Street1
		{
			get { return m_Street1; }
			set { m_Street1=value;  }
		}

		public string Street2
		{
			get { return m_Street2; }
			set { m_Street2=value;  }
		}

		public string City
		{
			get { return m_City; }
			set { m_City=value;  }
		}

		public string State
		{
			get { return m_State; }
			set { m_State=value;  }
		}

		public string Zip
		{
			get { return m_Zip; }
			set { m_Zip=value;  }
		}

		public string Country
		{
			get { return m_Country; }
			set { m_Country=value;  }
		}

		public string Fax
		{
			get { return m_Fax; }
			set { m_Fax=value;  }
		}

		public string Phone
		{
			get { return m_Phone; }
			set { m_Phone=value;  }
		}

		public string EMail
		{
			get { return m_EMail; }
			set { m_EMail=value;  }
		}

		public string Address
		{
			get
			{
				// Built only when Street1, City and State are all non-empty, e.g. '1 Main St,
				// Springfield, IL 62701'. With an empty Zip, Trim removes the trailing space.
				// Street2 and Country are never included.
				string retVal = m_Street1 != "" && m_City != "" && m_State != "" ?  m_Street1 + ", " + m_City + ", " + m_State + " " + m_Zip : "";
				return retVal.Trim();
			}
		}

		/// <summary>
		/// Re-reads this physician by m_ID through TransactionPhysicians and returns whether a
		/// record was selected. On a miss the fields keep their current values, and the ID itself
		/// is never overwritten.
		/// </summary>
		public bool DBLoad()
		{
			if ( m_EegReporter.Database == null )
				return false;

			string criteria = "PhysicianKey=" + m_ID;

			bool didSelect = m_EegReporter.TransactionPhysicians.SelectRecord( criteria );
			if ( didSelect )
			{
				m_LName        = m_EegReporter.TransactionPhysicians.StringByName("LastName");
				m_FName        = m_EegReporter.TransactionPhysicians.StringByName("FirstName");
				m_Degree       = m_EegReporter.TransactionPhysicians.StringByName("Degree");
				m_Title        = m_EegReporter.TransactionPhysicians.StringByName("Title");
				m_Institution  = m_EegReporter.TransactionPhysicians.StringByName("Institution");
				m_Street1      = m_EegReporter.TransactionPhysicians.StringByName("Street1");
				m_Street2      = m_EegReporter.TransactionPhysicians.StringByName("Street2");
				m_City         = m_EegReporter.TransactionPhysicians.StringByName("City");
				m_State        = m_EegReporter.TransactionPhysicians.StringByName("State");
				m_Zip          = m_EegReporter.TransactionPhysicians.StringByName("Zip");
				m_Country      = m_EegReporter.TransactionPhysicians.StringByName("Country");
				m_Fax          = m_EegReporter.TransactionPhysicians.StringByName("Fax");
				m_Phone        = m_EegReporter.TransactionPhysicians.StringByName("Phone");
				m_EMail        = m_EegReporter.TransactionPhysicians.StringByName("EMail");
				m_DateModified = m_EegReporter.TransactionPhysicians.DateTimeByName("DateModified");
			}

			return didSelect;
		}

		/// <summary>
		/// Writes every field into whatever record TransactionPhysicians currently has selected.
		/// Nothing here selects by ID, so DBLoad or the criteria constructor must have selected
		/// this physician's record first. PhysicianKey is not written. Returns UpdateDataSource's
		/// result.
		/// </summary>
		public bool DBUpdate()
		{
			if ( m_EegReporter.Database == null )
				return false;

			m_EegReporter.TransactionPhysicians.PutStringByName("LastName", m_LName);
			m_EegReporter.TransactionPhysicians.PutStringByName("FirstName", m_FName);
			m_EegReporter.TransactionPhysicians.PutStringByName("Degree", m_Degree);
			m_EegReporter.TransactionPhysicians.PutStringByName("Title", m_Title);
			m_EegReporter.TransactionPhysicians.PutStringByName("Institution", m_Institution);
			m_EegReporter.TransactionPhysicians.PutStringByName("Street1", m_Street1);
			m_EegReporter.TransactionPhysicians.PutStringByName("Street2", m_Street2);
			m_EegReporter.TransactionPhysicians.PutStringByName("City", m_City);
			m_EegReporter.TransactionPhysicians.PutStringByName("State", m_State);
			m_EegReporter.TransactionPhysicians.PutStringByName("Zip", m_Zip);
			m_EegReporter.TransactionPhysicians.PutStringByName("Country", m_Country);
			m_EegReporter.TransactionPhysicians.PutStringByName("Fax", m_Fax);
			m_EegReporter.TransactionPhysicians.PutStringByName("Phone", m_Phone);
			m_EegReporter.TransactionPhysicians.PutStringByName("EMail", m_EMail);
			// The in-memory date is updated before the put, so this object and the stored record
			// carry the same timestamp.
			m_DateModified = DateTime.Now;
			m_EegReporter.TransactionPhysicians.PutDateTimeByName("DateModified", m_DateModified);

			return m_EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
		}
		
		/// <summary>
		/// Opens a new record on the shared transaction and writes the key from m_ID, so the caller
		/// must assign ID first or -1 is stored.
		/// </summary>
		public bool DBInsert()
		{
			if ( m_EegReporter.Database == null )
				return false;

			m_EegReporter.TransactionPhysicians.SelectNewRecord();
			m_EegReporter.TransactionPhysicians.PutIntByName("PhysicianKey", m_ID);
			m_EegReporter.TransactionPhysicians.PutStringByName("LastName", m_LName);
			m_EegReporter.TransactionPhysicians.PutStringByName("FirstName", m_FName);
			m_EegReporter.TransactionPhysicians.PutStringByName("Degree", m_Degree);
			m_EegReporter.TransactionPhysicians.PutStringByName("Title", m_Title);
			m_EegReporter.TransactionPhysicians.PutStringByName("Institution", m_Institution);
			m_EegReporter.TransactionPhysicians.PutStringByName("Street1", m_Street1);
			m_EegReporter.TransactionPhysicians.PutStringByName("Street2", m_Street2);
			m_EegReporter.TransactionPhysicians.PutStringByName("City", m_City);
			m_EegReporter.TransactionPhysicians.PutStringByName("State", m_State);
			m_EegReporter.TransactionPhysicians.PutStringByName("Zip", m_Zip);
			m_EegReporter.TransactionPhysicians.PutStringByName("Country", m_Country);
			m_EegReporter.TransactionPhysicians.PutStringByName("Fax", m_Fax);
			m_EegReporter.TransactionPhysicians.PutStringByName("Phone", m_Phone);
			m_EegReporter.TransactionPhysicians.PutStringByName("EMail", m_EMail);
			m_DateModified = DateTime.Now;
			m_EegReporter.TransactionPhysicians.PutDateTimeByName("DateModified", m_DateModified);

			return m_EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
		}

		/// <summary>
		/// Deletes the tblPhysicians rows whose PhysicianKey equals m_ID through DatabaseUtil,
		/// independent of the transaction's current record.
		/// </summary>
		public bool DBRemove()
		{
			if ( m_EegReporter.Database == null )
				return false;

			string criteria = "PhysicianKey=" + m_ID;

			return DatabaseUtil.DeleteFromTable( m_EegReporter.Database, s_tblPhysicians, criteria );
		}

		#region IComparable Members

		/// <summary>
		/// Orders by ID ascending. o must be a CPhysician: another type throws
		/// InvalidCastException, and null throws NullReferenceException when its field is read.
		/// </summary>
		public int CompareTo(object o)
		{
			CPhysician phy = (CPhysician)o;
			if( this.m_ID > phy.m_ID )
				return 1;

			if( this.m_ID < phy.m_ID )
				return -1;
			
			return 0;
		}

		#endregion
	}
}
