using System;
using System.Collections;
using System.Data;

using EEGDatabase;

using EEGReportControl.Controls;
using EEGReportControl.Tasks;

namespace EEGReportControl.Services {

	/// <summary>
	/// Class for a referring physician.
	/// </summary>
	public class CPhysician : IComparable {
		/// <summary>
		/// Used for key allocation and deletes; inserts and updates go through
		/// TransactionPhysicians to "Physicians".
		/// </summary>
		private const string s_tblPhysicians = "tblPhysicians";

		private EegReporter m_EegReporter;

		/// <summary>
		/// -1 means no key assigned yet; keys come from GetFirstUnusedID or a loaded row.
		/// </summary>
		private int m_ID = -1;
		private string m_FName = "", m_LName = "", m_Degree = "", m_Title = "";
		private string m_Institution = "";
		private string m_Street1 = "", m_Street2 = "", m_City = "", m_State = "", m_Zip = "", m_Country = "";
		private string m_Fax = "", m_Phone = "";
		private string m_EMail = "";

		private DateTime m_DateModified = DateTime.MinValue;

		#region Constructing Destructing
		/// <summary>
		/// Default constructor.
		/// </summary>
		public CPhysician() {
			m_EegReporter = null;
			// The default name is parsed into the name fields. With no reporter, the database
			// methods must not be called on this instance.
			this.FullName = EditorIDParams.DefaultReferMD;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegReporter">EegReporter object that represent an EEG reporter.</param>
		public CPhysician(EegReporter eegReporter) {
			m_EegReporter = eegReporter;
			this.FullName = EditorIDParams.DefaultReferMD;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CPhysician(EEGDatabase.IQueryImpl myQuery) {
			// int.Parse throws on a non-numeric key. DateModified is not read here and stays
			// MinValue.
			m_ID = int.Parse(myQuery.FieldByName("PhysicianKey"));
			m_LName = myQuery.FieldByName("LastName");
			m_FName = myQuery.FieldByName("FirstName");
			m_Degree = myQuery.FieldByName("Degree");
			m_Title = myQuery.FieldByName("Title");
			m_Institution = myQuery.FieldByName("Institution");
			m_Street1 = myQuery.FieldByName("Street1");
			m_Street2 = myQuery.FieldByName("Street2");
			m_City = myQuery.FieldByName("City");
			m_State = myQuery.FieldByName("State");
			m_Zip = myQuery.FieldByName("Zip");
			m_Country = myQuery.FieldByName("Country");
			m_Fax = myQuery.FieldByName("Fax");
			m_Phone = myQuery.FieldByName("Phone");
			m_EMail = myQuery.FieldByName("EMail");
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="myRow">Source data row.</param>
		public CPhysician(DataRow myRow) {
			// Each cast throws if the column holds DBNull or another type. DateModified is not
			// loaded.
			m_ID = (int)myRow["PhysicianKey"];
			m_LName = (string)myRow["LastName"];
			m_FName = (string)myRow["FirstName"];
			m_Degree = (string)myRow["Degree"];
			m_Title = (string)myRow["Title"];
			m_Institution = (string)myRow["Institution"];
			m_Street1 = (string)myRow["Street1"];
			m_Street2 = (string)myRow["Street2"];
			m_City = (string)myRow["City"];
			m_State = (string)myRow["State"];
			m_Zip = (string)myRow["Zip"];
			m_Country = (string)myRow["Country"];
			m_Fax = (string)myRow["Fax"];
			m_Phone = (string)myRow["Phone"];
			m_EMail = (string)myRow["EMail"];
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegReporter">EegReporter object that represent an EEG reporter.</param>
		/// <param name="phyName">Physician name in this format:
		/// first name, last name, degree, and title separated by spaces.</param>
		/// <param name="phyAddressAndPhone">Physician address in this format:
		/// street, city, state zip, (phone)</param>
		/// <param name="updateInDataSet">Update existing doctor in physician
		/// data set if true.</param>
		public CPhysician(EegReporter eegReporter, string phyName, string phyAddressAndPhone, bool updateInDataSet) {
			m_EegReporter = eegReporter;

			string phyFName = "", phyLName = "", phyDegree = "", phyTitle = "";
			if (!EEGControlsUtils.ParseFullNameFL(phyName,
				ref phyFName, ref phyLName, ref phyDegree, ref phyTitle)) {
				// On a name that fails to parse, fields stay empty and ID stays -1; callers skip
				// the object by testing LastName == "".
				return;
			}

			// Matches on last name alone, or on first and last name where several share the last
			// name. Since GetFromDataSet needs exactly one row, no match inserts a new record.
			if (!GetFromDataSet("LastName", phyLName)
				&& !GetFromDataSet("FirstName='" + phyFName.Replace("'", "''") + "' AND LastName", phyLName)) {
				this.LastName = phyLName;
				this.FirstName = phyFName;
				this.Degree = phyDegree;
				this.Title = phyTitle;
				this.AddressAndPhone = phyAddressAndPhone;

				// The key is taken before DBInsert, which writes it as PhysicianKey.
				this.ID =  m_EegReporter.Database.GetFirstUnusedID(s_tblPhysicians, "PhysicianKey");
				this.DBInsert();
			} else {
				// When false, the stored record wins and differences in the input are ignored.
				// DBUpdate writes to the record GetFromDataSet just selected, so nothing may
				// reselect TransactionPhysicians in between.
				if (updateInDataSet) {
					bool changed = false;
					if (this.LastName != phyLName) {
						this.LastName = phyLName;
						changed = true;
					}
					if (this.FirstName != phyFName) {
						this.FirstName = phyFName;
						changed = true;
					}
					if (this.Degree != phyDegree) {
						this.Degree = phyDegree;
						changed = true;
					}
					if (this.Title != phyTitle) {
						this.Title = phyTitle;
						changed = true;
					}
					// Compared in formatted form, so Street2, Country and Institution never count
					// as changes; assigning reparses into the address fields.
					if (this.AddressAndPhone != phyAddressAndPhone) {
						this.AddressAndPhone = phyAddressAndPhone;
						changed = true;
					}
					if (changed) {
						this.DBUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Load the physician from the physician data set by a key.
		/// </summary>
		/// <param name="keyName">Column name of the key.</param>
		/// <param name="keyValue">Key value: an int, string or DateTime.</param>
		/// <returns>True if exactly one record matched, false otherwise.</returns>
		public bool GetFromDataSet(string keyName, object keyValue) {
			string filterStr = keyName;

			// Type must match exactly: a long or short key returns false without a query, and a
			// null key throws.
			if (keyValue.GetType() == typeof(int)) {
				filterStr = filterStr + "=" + ((int)keyValue).ToString();
			} else if (keyValue.GetType() == typeof(string)) {
				// Single quotes are doubled for the filter literal: O'Brien becomes
				// LastName='O''Brien'.
				filterStr = filterStr + "='" + ((string)keyValue).Replace("'", "''") + "'";
			} else if (keyValue.GetType() == typeof(System.DateTime)) {
				// Invariant culture keeps the #...# date literal independent of the user's locale.
				filterStr = filterStr + "=#" + ((System.DateTime)keyValue).ToString(System.Globalization.CultureInfo.InvariantCulture) + "#";
			} else {
				return false;
			}

			// On zero or several matches the fields are left unchanged.
			if (1 != m_EegReporter.TransactionPhysicians.SelectRecords(filterStr)) {
				return false;
			}

			// Unlike DBLoad, this also rereads the key from the matched row.
			m_ID = m_EegReporter.TransactionPhysicians.NonNegIntByName("PhysicianKey");
			m_LName = m_EegReporter.TransactionPhysicians.StringByName("LastName");
			m_FName = m_EegReporter.TransactionPhysicians.StringByName("FirstName");
			m_Degree = m_EegReporter.TransactionPhysicians.StringByName("Degree");
			m_Title = m_EegReporter.TransactionPhysicians.StringByName("Title");
			m_Institution = m_EegReporter.TransactionPhysicians.StringByName("Institution");
			m_Street1 = m_EegReporter.TransactionPhysicians.StringByName("Street1");
			m_Street2 = m_EegReporter.TransactionPhysicians.StringByName("Street2");
			m_City = m_EegReporter.TransactionPhysicians.StringByName("City");
			m_State = m_EegReporter.TransactionPhysicians.StringByName("State");
			m_Zip = m_EegReporter.TransactionPhysicians.StringByName("Zip");
			m_Country = m_EegReporter.TransactionPhysicians.StringByName("Country");
			m_Fax = m_EegReporter.TransactionPhysicians.StringByName("Fax");
			m_Phone = m_EegReporter.TransactionPhysicians.StringByName("Phone");
			m_EMail = m_EegReporter.TransactionPhysicians.StringByName("EMail");
			m_DateModified = m_EegReporter.TransactionPhysicians.DateTimeByName("DateModified");
			return true;
		}

		/// <summary>
		/// Find a physician in the arraylist of CPhysician.
		/// </summary>
		/// <param name="physicians">Arraylist that stores CPhysician.</param>
		/// <param name="phy">CPhysician to be searched.</param>
		/// <returns>The physician with the same ID, or null if not found.</returns>
		public static CPhysician FindPhysicianByID(ArrayList physicians, CPhysician phy) {
			// Matches on ID only and returns the first hit; a null phy throws.
			foreach (CPhysician cPhysician in physicians) {
				if (cPhysician.ID == phy.ID) {
					return cPhysician;
				}
			}
			return null;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Get or set id number.
		/// </summary>
		public int ID {
			set { m_ID = value; }
			get { return m_ID; }
		}

		/// <summary>
		/// Get or set full name.
		/// </summary>
		public string FullName {
			// The setter parses; the getter gives "Last, First", e.g. "Doe, Jack", or just "Doe".
			// An empty last name yields "" even if a first name is set.
			set { EEGControlsUtils.ParseFullNameFL(value, ref m_FName, ref m_LName, ref m_Degree, ref m_Title); }
			get {
				if (m_LName == "") {
					return "";
				} else if (m_FName == "") {
					return m_LName;
				} else {
					return m_LName + ", " + m_FName;
				}
			}
		}

		/// <summary>
		/// Get full name of the physician in first name last name order.
		/// </summary>
		public string FullNameFL {
			get {
				if (m_LName == "") {
					return "";
				}

				string fullName = m_LName;
				if (m_FName != "") {
					fullName = m_FName + " " + m_LName;
				}
				return fullName;
			}
		}

		/// <summary>
		/// Get full name of the physician in salutation, first name last name order.
		/// For example: Dr. Jack Doe.
		/// </summary>
		public string FullNameSFL {
			get {
				if (m_LName == "") {
					return "";
				}

				string fullName = m_LName;
				if (m_FName != "") {
					fullName = m_FName + " " + m_LName;
				}

				// Only these salutations are prefixed, compared case-insensitively: "dr." gives
				// "dr. Jack Doe". Degrees such as MD are left out.
				if (m_Degree != "" && (m_Degree.ToLower() == "dr." || m_Degree.ToLower() == "doctor" ||
					m_Degree.ToLower() == "mr." || m_Degree.ToLower() == "mrs.")) {
					fullName = m_Degree + " " + fullName;
				}
				return fullName;
			}
		}

		/// <summary>
		/// Get full name of the physician in first name last name degree title order.
		/// For example: Jack Doe, MD, Internist.
		/// </summary>
		public string FullNameFLDT {
			get {
				if (m_LName == "") {
					return "";
				}

				string fullName = m_LName;
				if (m_FName != "") {
					fullName = m_FName + " " + m_LName;
				}

				// Example: Jack, Doe, MD, empty title gives "Jack Doe, MD".
				if (m_Degree != "") {
					fullName += ", " + m_Degree;
				}
				if (m_Title != "") {
					fullName += ", " + m_Title;
				}
				return fullName;
			}
		}

		/// <summary>
		/// Physician's first name.
		/// </summary>
		public string FirstName {
			get { return m_FName; }
			set { m_FName = value; }
		}

		/// <summary>
		/// Physician's last name.
		/// </summary>
		public string LastName {
			get { return m_LName; }
			set { m_LName = value; }
		}

		/// <summary>
		/// Physician's degree.
		/// </summary>
		public string Degree {
			get { return m_Degree; }
			set { m_Degree = value; }
		}

		/// <summary>
		/// Physician's title.
		/// </summary>
		public string Title {
			get { return m_Title; }
			set { m_Title = value; }
		}

		/// <summary>
		/// Institution.
		/// </summary>
		public string Institution {
			get { return m_Institution; }
			set { m_Institution = value; }
		}

		/// <summary>
		/// Street 1.
		/// </summary>
		public string Street1 {
			get { return m_Street1; }
			set { m_Street1 = value; }
		}

		/// <summary>
		/// Street 2.
		/// </summary>
		public string Street2 {
			get { return m_Street2; }
			set { m_Street2 = value; }
		}

		/// <summary>
		/// City.
		/// </summary>
		public string City {
			get { return m_City; }
			set { m_City = value; }
		}

		/// <summary>
		/// State.
		/// </summary>
		public string State {
			get { return m_State; }
			set { m_State = value; }
		}

		/// <summary>
		/// Zip.
		/// </summary>
		public string Zip {
			get { return m_Zip; }
			set { m_Zip = value; }
		}

		/// <summary>
		/// Country.
		/// </summary>
		public string Country {
			get { return m_Country; }
			set { m_Country = value; }
		}

		/// <summary>
		/// Fax number.
		/// </summary>
		public string Fax {
			get { return m_Fax; }
			set { m_Fax = value; }
		}

		/// <summary>
		/// Phone number.
		/// </summary>
		public string Phone {
			get { return m_Phone; }
			set { m_Phone = value; }
		}

		/// <summary>
		/// E-mail address.
		/// </summary>
		public string EMail {
			get { return m_EMail; }
			set { m_EMail = value; }
		}

		/// <summary>
		/// Concatenated mailing address and phone number.
		/// Street 1, city, state zip, (phone)
		/// </summary>
		public string AddressAndPhone {
			get {
				string result;
				// The address part needs Street1, City and State all set; an empty Zip leaves a
				// trailing space that the final Trim removes. Example: "1 Main St, Springfield, IL
				// 62701, 555-0100".
				if (m_Street1 != "" && m_City != "" && m_State != "") {
					result = m_Street1 + ", " + m_City + ", " + m_State + " " + m_Zip;
				} else {
					result = "";
				}
				if (m_Phone != "") {
					result = result.Trim();
					if (result != "") {
						result += ", " + m_Phone;
					} else {
						result = m_Phone;
					}
				}
				return result.Trim();
			}
			// Overwrites only Street1, City, State, Zip and Phone; Street2, Country and
			// Institution keep their values.
			set { EEGControlsUtils.ParseAddress(value,
					ref m_Street1, ref m_City, ref m_State, ref m_Zip, ref m_Phone); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Load physician information from the database.
		/// </summary>
		/// <returns>True for success, false for failure.</returns>
		public bool DBLoad() {
			if (m_EegReporter.Database == null) {
				return false;
			}

			string selCmd = "PhysicianKey=" + m_ID;
			int numRows = m_EegReporter.TransactionPhysicians.SelectRecords(selCmd);
			if (numRows == 1) {
				m_LName = m_EegReporter.TransactionPhysicians.StringByName("LastName");
				m_FName = m_EegReporter.TransactionPhysicians.StringByName("FirstName");
				m_Degree = m_EegReporter.TransactionPhysicians.StringByName("Degree");
				m_Title = m_EegReporter.TransactionPhysicians.StringByName("Title");
				m_Institution = m_EegReporter.TransactionPhysicians.StringByName("Institution");
				m_Street1 = m_EegReporter.TransactionPhysicians.StringByName("Street1");
				m_Street2 = m_EegReporter.TransactionPhysicians.StringByName("Street2");
				m_City = m_EegReporter.TransactionPhysicians.StringByName("City");
				m_State = m_EegReporter.TransactionPhysicians.StringByName("State");
				m_Zip = m_EegReporter.TransactionPhysicians.StringByName("Zip");
				m_Country = m_EegReporter.TransactionPhysicians.StringByName("Country");
				m_Fax = m_EegReporter.TransactionPhysicians.StringByName("Fax");
				m_Phone = m_EegReporter.TransactionPhysicians.StringByName("Phone");
				m_EMail = m_EegReporter.TransactionPhysicians.StringByName("EMail");
				m_DateModified = m_EegReporter.TransactionPhysicians.DateTimeByName("DateModified");

				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Update physician information in the database.
		/// </summary>
		/// <returns>True for success, false for failure.</returns>
		public bool DBUpdate() {
			if (m_EegReporter.Database == null) {
				return false;
			}
			
			// Writes into whichever record TransactionPhysicians has selected, so select this
			// physician first with GetFromDataSet or DBLoad. PhysicianKey is not written.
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

			// Set before the write, so the object carries the new time even when UpdateDataSource
			// fails.
			m_DateModified = System.DateTime.Now;
			m_EegReporter.TransactionPhysicians.PutDateTimeByName("DateModified", m_DateModified);
			return m_EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
		}

		/// <summary>
		/// Insert physician information as a new record in the database.
		/// </summary>
		/// <returns>True for success, false for failure.</returns>
		public bool DBInsert() {
			if (m_EegReporter.Database == null) {
				return false;
			}

			// A new row must be selected before the writes; m_ID must already hold an unused key.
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

			m_DateModified = System.DateTime.Now;
			m_EegReporter.TransactionPhysicians.PutDateTimeByName("DateModified", m_DateModified);
			return m_EegReporter.TransactionPhysicians.UpdateDataSource("Physicians");
		}

		/// <summary>
		/// Remove physician information from the database.
		/// </summary>
		/// <returns>True for success, false for failure.</returns>
		public bool DBRemove() {
			if (m_EegReporter.Database == null) {
				return false;
			}

			// Deletes by key through the database directly, not through TransactionPhysicians.
			string tblCondition = "PhysicianKey=" + m_ID;
			return DatabaseUtil.DeleteFromTable(m_EegReporter.Database, s_tblPhysicians, tblCondition);
		}

		/// <summary>
		/// Compare this object with another object.
		/// True if matched, false if not.
		/// </summary>
		/// <param name="p">Another CPhysician object.</param>
		/// <returns>True if matched, false if not.</returns>
		public bool EqualTo(CPhysician p) {
			// Compares the key and every text field but not DateModified; a null p throws.
			if (m_ID != p.m_ID) {
				return false;
			}

			if (m_FName != p.m_FName) {
				return false;
			}
			if (m_LName != p.m_LName) {
				return false;
			}
			if (m_Degree != p.m_Degree) {
				return false;
			}
			if (m_Title != p.m_Title) {
				return false;
			}
			if (m_Institution != p.m_Institution) {
				return false;
			}
			if (m_Street1 != p.m_Street1) {
				return false;
			}
			if (m_Street2 != p.m_Street2) {
				return false;
			}
			if (m_City != p.m_City) {
				return false;
			}
			if (m_State != p.m_State) {
				return false;
			}
			if (m_Zip != p.m_Zip) {
				return false;
			}
			if (m_Country != p.m_Country) {
				return false;
			}

			if (m_Fax != p.m_Fax) {
				return false;
			}
			if (m_Phone != p.m_Phone) {
				return false;
			}
			if (m_EMail != p.m_EMail) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copy itself to another object.
		/// </summary>
		/// <param name="p">Another CPhysician object.</param>
		public void CopyTo(CPhysician p) {
			// The reporter is not copied; the target keeps its own.
			p.m_ID = m_ID;

			p.m_FName = m_FName;
			p.m_LName = m_LName;
			p.m_Degree = m_Degree;
			p.m_Title = m_Title;
			p.m_Institution = m_Institution;
			p.m_Street1 = m_Street1;
			p.m_Street2 = m_Street2;
			p.m_City = m_City;
			p.m_State = m_State;
			p.m_Zip = m_Zip;
			p.m_Country = m_Country;

			p.m_Fax = m_Fax;
			p.m_Phone = m_Phone;
			p.m_EMail = m_EMail;
			p.m_DateModified = m_DateModified;
		}

		/// <summary>
		/// Compare itself with another object.
		/// </summary>
		/// <param name="o">Another object.</param>
		/// <returns>-1 if this object is "less than" another object.  0 if object is same.
		/// 1 if this object is "greater than" another object.</returns>
		public int CompareTo(object o) {
			// Orders by ID alone, so same-ID physicians with different names compare as 0. A
			// non-CPhysician argument throws InvalidCastException.
			CPhysician physician = (CPhysician)o;
			if (m_ID > physician.m_ID) {
				return 1;
			} else if (m_ID < physician.m_ID) {
				return -1;
			}
			return 0;
		}
		#endregion

		private static char[] s_charsToTrim = new char[] {
			'\r', '\n', '\a', '\t', ',', ' '};
	}
}
