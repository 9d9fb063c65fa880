/*
 * Keeps a shared, counted lock on one database row by storing an access count, the holder's user
 * name joined to a lock guid, and the holder's machine in that row. GetRecordStatus reads those
 * columns for the row picked by a table, key field and key value. It then classifies the row
 * against the current Windows user and machine. LockRecord and UnlockRecord each re-read that
 * state and raise or lower the count with an UPDATE. LockRecord writes only while the count is
 * unchanged since its read, and otherwise starts over.
 */
using System;
using AccessEngine.OleDb;
using System.Windows.Forms;

namespace EEGDatabase
{
	/// <summary>
	/// Only the first five members have distinct values; every later name is an alias, so a test
	/// against Locked is the same test as against LockedByOtherUser. DatabaseError is 0, the
	/// default, so a fresh RecordStatus reads as DatabaseError until a query sets it.
	/// </summary>
	public enum RecordStatusEnum
	{
		DatabaseError,
		NotExist,
		Unlocked,
		LockedByThisUser,
		LockedByOtherUser,
		// The names the report control reads the states under
		Unavailable = DatabaseError,
		INVALID = DatabaseError,
		RecordNone = DatabaseError,
		RecordReadOnly = DatabaseError,
		readOnly = DatabaseError,
		Free = NotExist,
		readyBlank = NotExist,
		RecordArchived = Unlocked,
		RecordExclusive = LockedByThisUser,
		RecordEditMode = LockedByThisUser,
		RecordLocked = LockedByOtherUser,
		Locked = LockedByOtherUser,
		lockedByAnotherUser = LockedByOtherUser
	}

	public class RecordStatus
	{
		private RecordStatusEnum m_RecordStatus;
		public RecordStatusEnum RecordStatusEnum
		{
			get { return m_RecordStatus; }
			set { m_RecordStatus = value; }
		}

		/// <summary>
		/// -1 means no count was read; GetRecordStatus stores NonNegIntByName's result here, which
		/// is also -1 for a NULL or missing column.
		/// </summary>
		private int m_AccessCount = -1;
		public int AccessCount
		{
			get { return m_AccessCount; }
			set { m_AccessCount = value; }
		}

		private string m_CurrentUserName = "";
		public string CurrentUserName
		{
			get { return m_CurrentUserName; }
			set { m_CurrentUserName = value; }
		}

		private	string	m_CurrentUserMachine = "";
		public string CurrentUserMachine
		{
			get { return m_CurrentUserMachine; }
			set { m_CurrentUserMachine = value; }
		}

		private string m_tblName = "";
		private string m_fldName = "";
		private object m_fldValue = "";
		/// <summary>
		/// Created by LockRecord when it takes a free row; a same-user lock counts as this
		/// session's only while this matches the stored guid.
		/// </summary>
		private string m_LockGuid = "";

		public RecordStatus( string tblName, string fldName, object fldValue )
		{
			m_tblName = tblName;
			m_fldName = fldName;
			m_fldValue = fldValue;
		}

		public string LockGuid
		{
			get { return m_LockGuid; }
			set { m_LockGuid = value; }
		}


		public string TableName
		{
			get { return m_tblName; }
		}

		public string FieldName
		{
			get { return m_fldName; }
		}

		public object FieldValue
		{
			get { return m_fldValue; }
		}

		public string FieldValueSQLString
		{
			get
			{
				// Formats the key as a Jet SQL literal by its runtime type: the string it's
				// becomes 'it''s', an Int32 stays bare, and a DateTime is wrapped in # marks. Any
				// other type yields an empty string, and the value must not be null because
				// GetType is called on it.
				switch( m_fldValue.GetType().ToString() )
				{
					case "System.String":
						return "'" + m_fldValue.ToString().Replace( "'", "''" ) + "'";
					case "System.Int32":
						return m_fldValue.ToString ();
					case "System.DateTime":
						// The date text is written month-first with the invariant culture.
						return "#" + ( (DateTime)m_fldValue ).ToString( "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture ) + "#";
				}
				return "";
			}
		}

		//
		// ParseUserNameAndGuid
		//
		public bool ParseUserNameAndGuid( string userNameAndGuid )
		{
			// Both fields are cleared first, so text without the separator, such as the single
			// space UnlockRecord stores, leaves an empty name and guid.
			m_CurrentUserName = "";
			m_LockGuid = "";

			string th = "<>";
			// Splits at the first separator: "user1<>abc" gives name "user1" and guid "abc".
			int first  = userNameAndGuid.IndexOf( th );
			if( first == -1 )
				return false;
			
			m_CurrentUserName = userNameAndGuid.Substring( 0, first );
			m_LockGuid = userNameAndGuid.Substring( first + th.Length );
			return true;
		}

		//
		// ComposeUserNameAndGuid
		//
		public string ComposeUserNameAndGuid()
		{
			string th = "<>";
			return m_CurrentUserName + th + m_LockGuid;
		}
	}

	public class DatabaseLocker
	{
		//
		// GetRecordStatus
		//
		static public RecordStatus GetRecordStatus( TransactionImpl transaction, string tblName, string fldName, object fldValue )
		{
			// Without a transaction this returns null; LockRecord and UnlockRecord need a non-null
			// result.
			if( transaction == null )
				return null;

			RecordStatus recordStatus = new RecordStatus( tblName, fldName, fldValue );
			// Without a key field the whole table is selected, and only the first row is
			// classified, since ExecuteReader reads just one row.
			transaction.CommandText = "SELECT DateModified, AccessCount, CurrentUserName, CurrentUserMachine FROM " + tblName;
			if( fldName != null && fldName != "" )
				transaction.CommandText += " WHERE " + fldName + "=" + recordStatus.FieldValueSQLString;

			bool res = transaction.ExecuteReader();
			if( res )
			{
				recordStatus.AccessCount = transaction.NonNegIntByName( "AccessCount" );
				recordStatus.ParseUserNameAndGuid( transaction.StringByName( "CurrentUserName" ) );
				recordStatus.CurrentUserMachine = transaction.StringByName( "CurrentUserMachine" );
				// A count of 0 is free. Any other value, including -1 for NULL, is a lock, and
				// only the parsed name and the machine are compared. So another session of the
				// same user on the same machine also reads as LockedByThisUser.
				if( recordStatus.AccessCount == 0 )
					recordStatus.RecordStatusEnum = RecordStatusEnum.Unlocked;
				else if( recordStatus.CurrentUserName == System.Environment.UserName && recordStatus.CurrentUserMachine == System.Environment.MachineName )
					recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByThisUser;
				else
					recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByOtherUser;
			}
			else
			{
				// With an exception recorded on the transaction the state keeps its default
				// DatabaseError; otherwise the missing row is NotExist.
				if( transaction.Exception == null )
					recordStatus.RecordStatusEnum = RecordStatusEnum.NotExist;
			}

			transaction.CloseReader();
			return recordStatus;
		}


		//
		// LockRecord
		//
		static public bool LockRecord( RecordStatus recordStatus, TransactionImpl transaction, ref RecordStatus currentRecordStatus )
		{
			currentRecordStatus = DatabaseLocker.GetRecordStatus( transaction, recordStatus.TableName, recordStatus.FieldName, recordStatus.FieldValue );
			recordStatus.RecordStatusEnum = currentRecordStatus.RecordStatusEnum;
			// The guard below must still find this count; -1 stands for a NULL count.
			int oldCount = currentRecordStatus.AccessCount;
			if( currentRecordStatus.RecordStatusEnum == RecordStatusEnum.NotExist
				|| currentRecordStatus.RecordStatusEnum == RecordStatusEnum.DatabaseError )
				return false;

			transaction.CommandText = "UPDATE " + recordStatus.TableName + " SET";
			switch( currentRecordStatus.RecordStatusEnum )
			{
				// Free row: this session takes it. For example, count 0 becomes 1, and the holder
				// columns receive "user<>newguid" and the machine, with apostrophes doubled.
				case RecordStatusEnum.Unlocked:		
					currentRecordStatus.AccessCount++;
					recordStatus.AccessCount = currentRecordStatus.AccessCount;
					recordStatus.CurrentUserMachine = System.Environment.MachineName;
					recordStatus.CurrentUserName = System.Environment.UserName;
					recordStatus.LockGuid = System.Guid.NewGuid().ToString();

					transaction.CommandText += " AccessCount=" + recordStatus.AccessCount +
						", CurrentUserName='" + 
						recordStatus.ComposeUserNameAndGuid().Replace( "'", "''" ) +
						"', CurrentUserMachine='" +
						recordStatus.CurrentUserMachine.Replace( "'", "''" ) + "'";
					recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByThisUser;
					break;
				
				case RecordStatusEnum.LockedByThisUser:
					currentRecordStatus.AccessCount++;
					recordStatus.AccessCount = currentRecordStatus.AccessCount;
					// A differing guid marks the caller as another holder. A RecordStatus built
					// fresh, as in BeginTransaction, has an empty guid, so it differs from any
					// non-empty stored guid.
					if( currentRecordStatus.LockGuid != recordStatus.LockGuid )
					{
						recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByOtherUser;
					}
					transaction.CommandText += " AccessCount=" + recordStatus.AccessCount;
					break;
				
				// Only the count is raised; the holder columns stay as stored.
				case RecordStatusEnum.LockedByOtherUser:
					currentRecordStatus.AccessCount++;
					recordStatus.AccessCount = currentRecordStatus.AccessCount;
					transaction.CommandText += " AccessCount=" + recordStatus.AccessCount;
					break;
			}

			// Without a key field there is no key filter, and the count guard alone picks the
			// rows.
			if( recordStatus.FieldName != null && recordStatus.FieldName != "" )
				transaction.CommandText += " WHERE " + recordStatus.FieldName + "=" + recordStatus.FieldValueSQLString;
			// The row is only updated if its count is still the one read above.
			transaction.CommandText += ( recordStatus.FieldName != null && recordStatus.FieldName != "" ? " AND" : " WHERE" ) +
				( oldCount == -1 ? " (AccessCount IS NULL OR AccessCount=-1)" : " AccessCount=" + oldCount );

			System.Exception e = null;
			int nModified = transaction.ExecuteNonQuery( DateTime.MinValue, ref e );

			// No row matched the count read above: another client changed the lock in between,
			// so the lock is decided again on what is stored now.
			if( nModified == 0 )
				return LockRecord( recordStatus, transaction, ref currentRecordStatus );

			// -1 means the UPDATE failed; only the read-only-share error comes back in e, and it
			// sets the state to LockedByOtherUser besides showing a warning.
			if( nModified == -1 )
			{
				if( e != null && e.Message.StartsWith("Operation must use an updateable query") )
				{
					recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByOtherUser;
                    string message = "The database '" + transaction.Connection.DataSource + "'\non shared network resource could be opened for read only.\n\nIf you want to open this database for update\nbrowse to that shared network folder containing database file,\nmake a right mouse click on it, open 'Property', go to 'Sharing' tab,\nCheck checkbox 'Allow network users to change my files'.";
					MessageBox.Show( message, "Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return false;
			}
			return true;
		}

		//
		// UnlockRecord
		//
		static public bool UnlockRecord( RecordStatus recordStatus, TransactionImpl transaction, ref RecordStatus currentRecordStatus )
		{
			// The UPDATE below is matched on the key alone, with no count guard.
			currentRecordStatus = DatabaseLocker.GetRecordStatus( transaction, recordStatus.TableName, recordStatus.FieldName, recordStatus.FieldValue );
			if( currentRecordStatus.RecordStatusEnum == RecordStatusEnum.NotExist
				|| currentRecordStatus.RecordStatusEnum == RecordStatusEnum.DatabaseError )
				return false;

			transaction.CommandText = "UPDATE " + recordStatus.TableName + " SET";

			switch( currentRecordStatus.RecordStatusEnum )
			{
				// A free row has nothing to release and is left untouched.
				case RecordStatusEnum.Unlocked:		
                    return false;				

				case RecordStatusEnum.LockedByThisUser:
					// The count falls by one; for example, 1 becomes 0, which GetRecordStatus then
					// reads as Unlocked. With a matching guid the holder columns are reset to a
					// single space; a different guid only lowers the count.
					currentRecordStatus.AccessCount--;
					recordStatus.AccessCount = currentRecordStatus.AccessCount;
					transaction.CommandText += " AccessCount=" + recordStatus.AccessCount;
					if( currentRecordStatus.LockGuid != recordStatus.LockGuid )
					{
						recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByOtherUser;
					}
					else
					{
						recordStatus.CurrentUserMachine = "";
						recordStatus.CurrentUserName = "";
						transaction.CommandText += ", CurrentUserName=' ', CurrentUserMachine=' '";
					}
					break;

				case RecordStatusEnum.LockedByOtherUser:
					// Only the count is lowered; the holder columns stay.
					currentRecordStatus.AccessCount--;
					recordStatus.AccessCount = currentRecordStatus.AccessCount;
					transaction.CommandText += " AccessCount=" + recordStatus.AccessCount;
					break;
			}

			// Without a key field the UPDATE has no WHERE and applies to every row of the table.
			if( recordStatus.FieldName != null && recordStatus.FieldName != "" )
				transaction.CommandText += " WHERE " + recordStatus.FieldName + "=" + recordStatus.FieldValueSQLString;

			System.Exception e = null;
			int nModified = transaction.ExecuteNonQuery( DateTime.MinValue, ref e );

			if( nModified == -1 )
			{
				if( e != null && e.Message.StartsWith("Operation must use an updateable query") )
				{
					recordStatus.RecordStatusEnum = RecordStatusEnum.LockedByOtherUser;
					string message = "The database '" + transaction.Connection.DataSource + "'\non shared network resource could be opened for read only.\n\nIf you want to open this database for update\nbrowse to that shared network folder containing database file,\nmake a right mouse click on it, open 'Property', go to 'Sharing' tab,\nCheck checkbox 'Allow network users to change my files'.";
					MessageBox.Show( message, "Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return false;
			}
			return true;
		}

	}
}
