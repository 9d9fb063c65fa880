/*
 * Wraps one OleDb command on a database's connection with two ways to read its results. One is a
 * forward-only reader left on its first row; the other is a DataSet filled through an adapter,
 * whose current selection the typed getters and setters use at index 0. The getters prefer an open
 * reader and fall back to the selection, returning a default value for a missing column or NULL.
 * BeginTransaction locks the keyed record through DatabaseLocker and Commit releases it. A typical
 * order is BeginTransaction, set CommandText, ExecuteReader or FillDataSet, read or put values,
 * UpdateDataSource, Commit, Close. Most database errors are shown in a message box and come back
 * as false, -1 or a null DataSet.
 */
using System;
using AccessEngine.OleDb;
using System.Data;

namespace EEGDatabase
{
	public class TransactionImpl
	{
		/// <summary>
		/// Set only by BeginTransaction and RestartTransaction; Commit and the upgrade path in
		/// ExecuteReader read it, so one of those must run first.
		/// </summary>
		private RecordStatus			m_RecordStatus;
		private IDatabaseImpl			m_Database = null;
		private OleDbCommand			m_Command = null;
		private OleDbDataReader			m_DataReader = null;
		private OleDbDataAdapter		m_DataAdapter = null;
		private OleDbCommandBuilder		m_CommandBuilder = null;
		private DataSet					m_DataSet = null;
		/// <summary>
		/// The current selection; the getters and Put methods act on element 0 only.
		/// </summary>
		private DataRow[]				m_DataRows = null;
		/// <summary>
		/// Set only by FillDataSet and UpdateDataSource and cleared at the start of most calls;
		/// GetRecordStatus reads it to tell an error from a missing row.
		/// </summary>
		private System.Exception		m_Exception = null;

		/// <summary>
		/// The database must not be null on first construction. Construct's result is not checked:
		/// if the connection cannot be opened, m_Command stays null, CommandText writes are dropped
		/// and queries return false or -1.
		/// </summary>
		public TransactionImpl( DatabaseImpl database )
		{
			Construct( database );
		}

		///////////// BEGIN Utility functions

		//
		// Construct
		//
		private bool Construct( DatabaseImpl newDatabase )
		{
			m_Exception = null;
			// A null argument keeps the current database, so RestartTransaction(null) reconnects
			// to the same one.
			if( newDatabase != null )
				m_Database = newDatabase;

			// If database connection is null, open connection
			if( m_Database.Connection == null )
			{
				if( !m_Database.OpenConnection() )
					return false;
			}

			// Create command
			m_Command = m_Database.Connection.CreateCommand();
			return true;
		}

		///////////// END Utility functions

		public RecordStatus RecordStatus { get { return m_RecordStatus; } }
		public DataSet DataSet { get { return m_DataSet; } }
		/// <summary>
		/// With no command the getter returns an empty string and the setter does nothing.
		/// </summary>
		public string CommandText { get { if ( m_Command == null ) return ""; return m_Command.CommandText; } set { if (m_Command != null ) m_Command.CommandText = value; } }
		public OleDbConnection Connection { get { return m_Database.Connection; } }
		public OleDbDataReader DataReader { get { return m_DataReader; } }
		public System.Exception Exception { get { return m_Exception; } }
		
		//
		// BeginTransaction
		//
		public bool BeginTransaction( string tblName, string fldName, object fldValue )
		{
			m_Exception = null;
			// The status is stored before locking because LockRecord queries through this object,
			// and a schema upgrade in ExecuteReader reads the table name from it.
			m_RecordStatus = new RecordStatus( tblName, fldName, fldValue );
			RecordStatus currentRecordStatus = null;

			bool res = DatabaseLocker.LockRecord( m_RecordStatus, this, ref currentRecordStatus );

			// Only DatabaseError gives false; a missing record, and any other failed lock such as
			// a read-only share, return true with the state LockRecord left.
			if( res == false )
			{
				if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.DatabaseError )
					return false;
				if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.NotExist )
					return true;
			}
			else
			{
				// When the lock only added to another holder's count, that holder's name and
				// machine are copied into the status for the caller.
				if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.LockedByOtherUser )
				{
					m_RecordStatus.CurrentUserName = currentRecordStatus.CurrentUserName;
					m_RecordStatus.CurrentUserMachine = currentRecordStatus.CurrentUserMachine;
				}
			}
			return true;
		}

		//
		// RestartTransaction
		//
		public bool RestartTransaction( DatabaseImpl newDatabase )
		{
			m_Exception = null;
			// The old lock is released and the command dropped before reconnecting. The record is
			// then only re-read, not locked again, and m_RecordStatus is replaced by that fresh
			// read.
			Commit();
			Close();
			Construct( newDatabase );
			string message = "";

			m_RecordStatus = DatabaseLocker.GetRecordStatus( this, m_RecordStatus.TableName, m_RecordStatus.FieldName, m_RecordStatus.FieldValue );
			if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.DatabaseError )
				return false;
			if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.NotExist )
				return true;

			// A warning appears only for a keyed record held by another session.
			if( m_RecordStatus.RecordStatusEnum == RecordStatusEnum.LockedByOtherUser && m_RecordStatus.FieldName != null && m_RecordStatus.FieldName != "" )
			{
				message = "This EEG Report is locked in the database by user '" + m_RecordStatus.CurrentUserName + "'\non machine '" + m_RecordStatus.CurrentUserMachine + "'.";
				message += "\nYou can only review this report and will not be able to rearchive it.\n\nTo make archivable changes to this report try to reopen it later.";
				System.Windows.Forms.MessageBox.Show( message, "Database", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
			return true;
		}

		//
		// Close
		//
		public bool Close()
		{
			m_Exception = null;
			bool res = true;
			// Closes the reader and drops the command without touching the connection; always
			// returns true.
			if( m_DataReader != null )
			{
				m_DataReader.Close();
				m_DataReader = null;
			}

			// Close command
			if( m_Command != null )
			{
				m_Command = null;
			}
			return res;
		}


		//
		// Commit
		//
		public void Commit()
		{
			RecordStatus currentRecordStatus = null;
			// Only releases the record lock; UnlockRecord's result is discarded.
			DatabaseLocker.UnlockRecord( m_RecordStatus, this, ref currentRecordStatus );
		}

		//
		// GetData
		//
		public bool GetData()
		{
			// Allows to use GetData for the second and further time to get data
			// after the first fetch.
			if( m_DataSet != null )
				return true;
			// ExecuteReader clears m_DataSet, so after it the getters read from the reader.
			return ExecuteReader(); 
		}

		//
		// FillDataSet
		//
		public bool FillDataSet( string tblName )
		{
			m_Exception = null;
			
			if( m_Command == null )			// Was not properly constructed
				return false;	

			// Close OleDbDataReader
			if( m_DataReader != null )
			{
				// The reader is closed first so the adapter can run on the same connection.
				m_DataReader.Close();
				m_DataReader = null;
			}

			int ret = -1;
			// The adapter takes only the command text. The builder derives from that SELECT the
			// INSERT, UPDATE and DELETE statements UpdateDataSource needs, quoting names in square
			// brackets.
			m_DataAdapter = new OleDbDataAdapter( m_Command.CommandText, m_Database.Connection );
			m_CommandBuilder = new OleDbCommandBuilder( m_DataAdapter );
			m_CommandBuilder.QuotePrefix = "[";
			m_CommandBuilder.QuoteSuffix = "]";

			m_DataSet = new DataSet();
			m_DataRows = null;

			try
			{
				// Fill returns the row count, so an empty result gives 0 and still returns true;
				// ret stays -1 only when an exception was caught. Select("") takes every row as
				// the selection.
				ret = m_DataAdapter.Fill( m_DataSet, tblName );
				m_DataRows = m_DataSet.Tables[tblName].Select("");
			}
			catch( OleDbException e )
			{
				m_Exception = e;
				string message;
				// A lock error shows this notice and then also the general error message below.
				if( e.Message.StartsWith("Could not update; currently locked") )
				{
					message = "Current EEG Report is locked in the database by another user.\nPlease, wait and try again later.";
					System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Information);
				}


				message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
				System.Windows.Forms.MessageBox.Show( message, 
					"Database", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Stop);

				m_DataSet = null;
			}
			catch( System.Exception e )
			{
				m_Exception = e;
				string message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
				System.Windows.Forms.MessageBox.Show( message, 
					"Database", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Stop);
				m_DataSet = null;
			}

			return ret > -1;
		}

		//
		// UpdateDataSource
		//
		public bool UpdateDataSource( string tblName )
		{
			// Needs a prior successful FillDataSet; without its adapter or DataSet the call fails
			// inside the try and returns false with the exception kept.
			m_Exception = null;
			bool ret = true;
			try
			{
				m_DataAdapter.Update( m_DataSet, tblName );
				ret = true;
			}
			catch( System.Exception e )
			{
				m_Exception = e;
				ret = false;
			}
			return ret;
		}


		//
		// ExecuteReader
		//
		public bool ExecuteReader()
		{
			if( m_Command == null )
				return false;

			// Clearing the DataSet makes later getters use this reader; the previous reader is
			// closed before a new one opens.
			m_DataSet = null;
			m_DataRows = null;
			CloseReader();

			bool b = false;
			try
			{
				m_DataReader = m_Command.ExecuteReader();
				// The reader is moved to its first row, so b is true only if the query returned a
				// row.
				b = m_DataReader.Read();
			}
			catch( OleDbException e )
			{
				string message;
				if( e.Message.StartsWith("Could not update; currently locked") )
				{
					message = "Current EEG Report is locked in the database by another user.\nPlease, wait and try again later.";
					System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Information);
				}
				else if( e.Message.StartsWith("The Microsoft Jet database engine cannot find the input table or query") ||
					e.Message.StartsWith( "No value given for one or more required parameters" ) )
				{
					if( m_Database.UpgradeRejected )
					{
						m_DataReader = null;
						return false;
					}

					message = "The database '" + m_Database.DBaseName + "' is out of date.\n\nClick 'Yes' to upgrade it to appropriate version, 'No' to work 'as is' with old limited version.";
					System.Windows.Forms.DialogResult res = System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.YesNo, 
						System.Windows.Forms.MessageBoxIcon.Question);

					if( res != System.Windows.Forms.DialogResult.Yes )
					{
						m_Database.UpgradeRejected = true;
						m_DataReader = null;
						return false;
					}

					System.Exception ex = m_Database.UpgradeTableForTransactions( this.RecordStatus.TableName );
					if( ex != null )
					{
						message = "Cannot upgrade the database.\n\n" + ex.Message;
						System.Windows.Forms.MessageBox.Show( message, 
							"Database", 
							System.Windows.Forms.MessageBoxButtons.OK, 
							System.Windows.Forms.MessageBoxIcon.Warning);
						b = false;
						m_DataReader = null;
					}
					else
					{
						try
						{
						m_DataReader = m_Command.ExecuteReader();
						b = m_DataReader.Read();
						}
						catch( System.Exception ex2 )
						{
							message = "Cannot execute SQL reader.\n\n" + ex2.Message;
							System.Windows.Forms.MessageBox.Show( message, 
								"Database", 
								System.Windows.Forms.MessageBoxButtons.OK, 
								System.Windows.Forms.MessageBoxIcon.Warning);
							b = false;
							m_DataReader = null;
						}
					}
				}
				else
				{
					message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
					System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Stop);
				}

			}
			catch( System.Exception e )
			{
				string message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
				System.Windows.Forms.MessageBox.Show(message,  "Database", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return b;
		}


		//
		// StringByName
		//
		public string StringByName( string fieldName )
		{
			// A missing column or NULL gives an empty string, and text starting with
			// "notspecified" is rewritten by NotSpecifiedFix.
			if( m_DataReader != null )
			{
				int ord = -1;
				try
				{
					ord = m_DataReader.GetOrdinal( fieldName );
				}
				catch
				{
					return "";
				}
				if( m_DataReader.IsDBNull( ord ) )
					return "";
				return NotSpecifiedFix( m_DataReader.GetString( ord ) );
			}
			else if( m_DataSet != null && m_DataRows != null && m_DataRows.Length > 0 )
			{
				DataRow row = m_DataRows[0];
				string val = "";
				try
				{
					val = row[ fieldName ].ToString();
				}
				catch
				{
				}
				return NotSpecifiedFix(val);
			}

			return "";
		}

		//
		// BoolByName
		//
		public bool BoolByName( string fieldName )
		{
			if( m_DataReader != null )
			{
				int ord = -1;
				try
				{
					ord = m_DataReader.GetOrdinal( fieldName );
				}
				catch
				{
					return false;
				}
				if( m_DataReader.IsDBNull( ord ) )
					return false;
				return m_DataReader.GetBoolean( ord );
			}
			else if( m_DataSet != null && m_DataRows != null && m_DataRows.Length > 0 )
			{
				DataRow row = m_DataRows[0];
				bool val = false;
				try
				{
					// The value is parsed from its text, so "True" or "False" work, and a NULL,
					// whose text is empty, gives false.
					val = Boolean.Parse( row[ fieldName ].ToString() );
				}
				catch
				{
				}
				return val;
			}
			return false;
		}


		//
		// IntByName
		//
		public int IntByName( string fieldName )
		{
			if( m_DataReader != null )
			{
				int ord = -1;
				try
				{
					ord = m_DataReader.GetOrdinal( fieldName );
				}
				catch
				{
					return 0;
				}
				if( m_DataReader.IsDBNull( ord ) )
					return 0;
				return m_DataReader.GetInt32( ord );
			}
			else if( m_DataSet != null && m_DataRows != null && m_DataRows.Length > 0 )
			{
				DataRow row = m_DataRows[0];
				int val = 0;
				try
				{
					// A NULL or non-numeric value leaves 0.
					val = int.Parse( row[ fieldName ].ToString() );
				}
				catch
				{
				}
				return val;
			}

			return 0;
		}

		//
		// NonNegIntByName
		//
		public int NonNegIntByName( string fieldName )
		{
			// Same as IntByName, except -1 marks a missing column or NULL, so GetRecordStatus can
			// tell an unset count from a count of 0.
			if( m_DataReader != null )
			{
				int ord = -1;
				try
				{
					ord = m_DataReader.GetOrdinal( fieldName );
				}
				catch
				{
					return -1;
				}
				if( m_DataReader.IsDBNull( ord ) )
					return -1;
				return m_DataReader.GetInt32( ord );
			}
			else if( m_DataSet != null && m_DataRows != null && m_DataRows.Length > 0 )
			{
				DataRow row = m_DataRows[0];
				int val = -1;
				try
				{
					val = int.Parse( row[ fieldName ].ToString() );
				}
				catch
				{
				}
				return val;
			}

			return -1;
		}

		//
		// DateTimeByName
		//
		public DateTime DateTimeByName( string fieldName )
		{
			if( m_DataReader != null )
			{
				int ord = -1;
				try
				{
					ord = m_DataReader.GetOrdinal( fieldName );
				}
				catch
				{
					return DateTime.MinValue;
				}
				if( m_DataReader.IsDBNull( ord ) )
					return DateTime.MinValue;
				return m_DataReader.GetDateTime( ord );
			}
			else if( m_DataSet != null && m_DataRows != null && m_DataRows.Length > 0 )
			{
				DataRow row = m_DataRows[0];
				DateTime val = DateTime.MinValue;
				try
				{
					// The value is cast, not parsed, so a NULL or non-date value leaves MinValue.
					val = (DateTime)row[ fieldName ];
				}
				catch
				{
				}
				return val;
			}
			return DateTime.MinValue;
		}


		//
		// PutStringByName
		//
		public bool PutStringByName( string fieldName, string fieldValue )
		{
			// Writes change the first selected row in memory only; UpdateDataSource sends them. A
			// missing column or a value the column cannot take returns false.
			if( m_DataSet == null || m_DataRows == null || m_DataRows.Length == 0 )
				return false;

			DataRow row = m_DataRows[0];
			try
			{
				row[ fieldName ] = fieldValue;
				return true;
			}
			catch
			{
			}
			return false;
		}

		//
		// PutIntByName
		//
		public bool PutIntByName( string fieldName, int fieldValue )
		{
			if( m_DataSet == null || m_DataRows == null || m_DataRows.Length == 0 )
				return false;

			DataRow row = m_DataRows[0];
			try
			{
				row[ fieldName ] = fieldValue;
				return true;
			}
			catch
			{
			}
			return false;
		}

		//
		// PutDateTimeByName
		//
		public bool PutDateTimeByName( string fieldName, DateTime fieldValue )
		{
			if( m_DataSet == null || m_DataRows == null || m_DataRows.Length == 0 )
				return false;

			DataRow row = m_DataRows[0];
			try
			{
				row[ fieldName ] = fieldValue;
				return true;
			}
			catch
			{
			}
			return false;
		}

		//
		// NextRow
		//
		public bool NextRow()
		{
			// Works only in reader mode; a DataSet selection has no cursor to advance.
			if( m_DataReader == null )
				return false;
			return m_DataReader.Read();
		}


		//
		// SelectRecords
		//
		public int SelectRecords( string criteria )
		{
			if( m_DataSet == null )
				return 0;

			DataTable table = m_DataSet.Tables[0];
			// The criteria is a DataTable filter expression on the first table, such as "Id=12".
			// The result replaces the selection, so the getters then read the first match.
			m_DataRows = table.Select( criteria );
			return m_DataRows.Length;
		}

		//
		// SelectNewRecord
		//
		public bool SelectNewRecord()
		{
			if( m_DataSet == null )
				return false;

			DataTable table = m_DataSet.Tables[0];
			DataRow newRow = table.NewRow();
			table.Rows.Add( newRow );

			// Selects every row still in the Added state, so after one call the new row is element
			// 0 for the Put methods.
			m_DataRows = table.Select( "", "", DataViewRowState.Added );
			return true;
		}

		//
		// RecordCount
		//
		public int RecordCount
		{
			get
			{
				// Any rows already passed with NextRow are lost, since the reader is reopened at
				// its first row.
				if( m_DataReader != null )
				{
					// Counts by running the command a second time, then reopens the reader on its
					// first row.
					m_DataReader.Close();
					OleDbDataReader reader = m_Command.ExecuteReader();
					int cnt = 0;
					while( reader.Read() )
						cnt++;
					reader.Close();
					m_DataReader = m_Command.ExecuteReader();
					m_DataReader.Read();
					return cnt;
				}
				if( m_DataSet != null && m_DataRows != null )
					return m_DataRows.Length;

				return 0;
			}
		}
		

		//
		// CloseReader
		//
		public void CloseReader()
		{
			if( m_DataReader != null )
			{
				m_DataReader.Close();
				m_DataReader = null;
			}
		}

		//
		// ExecuteNonQuery
		//
		public int ExecuteNonQuery( DateTime dateModified, ref System.Exception exception )
		{
			// Returns the affected row count or -1. Only the read-only-share error is handed back
			// in exception; the lock error and others are shown here and leave it null.
			exception = null;
			if( m_Command == null )
				return -1;

			// Close OleDbDataReader
			if( m_DataReader != null )
				{
					m_DataReader.Close();
					m_DataReader = null;
				}
			
			int ret = -1;
			try
			{
				ret = m_Command.ExecuteNonQuery();
			}
			catch( OleDbException e )
			{
				if( e.Message.StartsWith("Could not update; currently locked") )
				{
					string message = "Current EEG Report is locked in the database by another user.\nPlease, wait and try again later.";
					System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Information);
				}
				else if( e.Message.StartsWith("Operation must use an updateable query") )
				{
					exception = e;
				}
				else
				{
					string message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
					System.Windows.Forms.MessageBox.Show( message, 
						"Database", 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Stop);
				}
			}
			catch( System.Exception e )
			{
				string message = "An exception of type '" + e.GetType() + "' was encountered\nwhile executing SQL query to the database.\n\n" + e.Message;
				System.Windows.Forms.MessageBox.Show(message,  "Database", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return ret;
		}

		//
		// ExistsInDataSet
		//
		public bool ExistsInDataSet( string tblName, string keyName, string keyValue )
		{
			if( m_DataSet == null )
				return false;

			DataTable table = m_DataSet.Tables[0];
			if( table == null )
				return false;

			// The three names, in any letter case, are qualified as tblArchive columns: "eeg" and
			// "12" give the filter "tblArchive.eeg=12". keyValue is inserted as given, so text
			// values need their own quotes, and the search uses the DataSet's first table.
			switch( keyName.ToUpper() )
			{
				case "EEG":
				case "DATE":
				case "DATEMODIFIED":
					keyName = "tblArchive." + keyName;
					break;
			}
			DataRow[] rows = table.Select( keyName + "=" + keyValue );

			if( rows.Length > 0 )
				return true;
			return false;
		}

		//
		// NotSpecifiedFix
		//
		private string NotSpecifiedFix( string inpStr )
		{
			// Case-sensitive prefix rewrite: "notspecified" becomes "not specified" and
			// "notspecifiedX" becomes "not specifiedX"; other text is returned unchanged.
			if( inpStr.StartsWith("notspecified") )
				return "not specified" + inpStr.Substring("notspecified".Length);
			return inpStr;
		}	
	}
}
