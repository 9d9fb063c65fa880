/*
 * QueryImpl runs one SQL text at a time over a shared OLE DB connection, while DatabaseUtil and
 * the two small record classes build on it through IDatabaseImpl.NewQuery. A caller fills the text
 * with Add, then either calls Open to read rows forward, or calls ExecSQL, or calls CreateCommand
 * and ExecCommand to change data. Dataset turns an opened query into a DataSet whose edits
 * UpdateDataSource writes back. The private status decides what every reader member returns:
 * unless it is Open, they give empty values. Failures are stored in Exception, and most are also
 * shown in a message box before false is returned.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ADOX;
using System.Data;
using AccessEngine.OleDb;

namespace EEGDatabase
{
	public class QueryImpl : IQueryImpl
	{
		/// <summary>
		/// Only Open sets this to Open, and Close, Open, ExecSQL and CreateCommand reset it to
		/// Close.
		/// </summary>
		private TQueryStatus m_Status;
		private OleDbConnection m_Connection;
		private OleDbCommand m_dbCommand;
		private OleDbDataReader m_dbReader;
		private OleDbDataAdapter m_dbAdapter;
		private OleDbCommandBuilder m_dbCommandBuilder;
		private DatabaseImpl m_Database;
		private DataSet m_dbDataset;
		private Exception m_Exception;
		private string m_strSQL = "";
		/// <summary>
		/// True when the reader has no current row; Open reads ahead one row, so right after a
		/// successful Open the first row is already current.
		/// </summary>
		private bool m_IsEmpty = true;

		public QueryImpl(OleDbConnection pConnection, DatabaseImpl database)
		{
			m_Database = database;
			m_Connection = pConnection;
			m_Status = TQueryStatus.Close;
			m_strSQL = "";
		}

		~QueryImpl()
		{
			if (m_dbReader != null && !m_dbReader.IsClosed)
				m_dbReader.Close();
			if (m_dbCommand != null)
				m_dbCommand.Dispose();
		}

		public void Clear()
		{
			m_strSQL = "";
		}

		/// <summary>
		/// Lines are joined with a newline but none is put before the first line, so Add("SELECT
		/// *") and then Add("FROM t") give "SELECT *\nFROM t".
		/// </summary>
		public void Add(string strLine)
		{
			if (m_strSQL != "")
				m_strSQL += "\n";
			m_strSQL += strLine;
		}

		public OleDbCommand DBCommand
		{
			get
			{
				return m_dbCommand;
			}
		}

		/// <summary>
		/// Closes the live reader and refills a new DataSet from the same command on every call
		/// while the status is Open. The command builder's square-bracket quoting lets the
		/// adapter's generated update statements use names with spaces.
		/// </summary>
		public DataSet Dataset
		{
			get
			{
				if (m_Status == TQueryStatus.Close)
					return null;
				if (m_Status == TQueryStatus.DataSet)
					return m_dbDataset;

				m_dbReader.Close();
				m_dbAdapter = new OleDbDataAdapter(m_dbCommand);
				m_dbCommandBuilder = new OleDbCommandBuilder(m_dbAdapter);
				m_dbCommandBuilder.QuotePrefix = "[";
				m_dbCommandBuilder.QuoteSuffix = "]";
				m_dbDataset = new DataSet();
				m_dbAdapter.Fill(m_dbDataset);
				return m_dbDataset;
			}
		}

		/// <summary>
		/// Like Dataset, but it loads only the source table layout and no rows, and it sets up no
		/// command builder.
		/// </summary>
		public DataSet DataSchema
		{
			get
			{
				if (m_Status == TQueryStatus.Close)
					return null;
				if (m_Status == TQueryStatus.DataSet)
					return m_dbDataset;

				m_dbReader.Close();
				m_dbAdapter = new OleDbDataAdapter(m_dbCommand);
				m_dbDataset = new DataSet();
				m_dbAdapter.FillSchema(m_dbDataset, SchemaType.Source);
				return m_dbDataset;
			}
		}

		public Exception Exception
		{
			get
			{
				return m_Exception;
			}
		}

		/// <summary>
		/// Writes back the DataSet from the latest Dataset or DataSchema call through that call's
		/// adapter. Before either has run, the adapter is null, so the call returns false with the
		/// resulting exception stored.
		/// </summary>
		public bool UpdateDataSource()
		{
			m_Exception = null;
			bool result = true;
			try
			{
				m_dbAdapter.Update(m_dbDataset);
				result = true;
			}
			catch (Exception ex)
			{
				m_Exception = ex;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A previous reader and command are released first, so one QueryImpl never holds two
		/// readers.
		/// </summary>
		public bool Open()
		{
			m_Exception = null;
			if (m_Status == TQueryStatus.Open)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}
			else if (m_Status == TQueryStatus.DataSet)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}
			m_Status = TQueryStatus.Close;

			try
			{
				m_dbCommand = new OleDbCommand(m_strSQL, m_Connection);
				m_dbReader = m_dbCommand.ExecuteReader();
				m_IsEmpty = !m_dbReader.Read();
				m_Status = TQueryStatus.Open;
				return true;
			}
			catch (Exception ex)
			{
				m_Exception = ex;
				// On failure the command and reader are cleared so that the reader members see no
				// stale handles.
				m_dbCommand = null;
				m_dbReader = null;
				m_IsEmpty = true;

				// Only the engine's missing-table error leads to the upgrade path; every other
				// error is shown and ends the call.
				if (!ex.Message.StartsWith("The Microsoft Jet database engine cannot find the input table or query"))
				{
					string msg = "Cannot open query '" + m_strSQL + "'.\n\n" + ex.Message;
					MessageBox.Show(msg, "Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}

				// The flag sits on the database, so after one 'No' a missing table in any later
				// query on that database fails silently without asking again.
				if (m_Database.UpgradeRejected)
					return false;

				string question = "The database '" + m_Database.DBaseName + "' is out of date.\n\nClick 'Yes' to upgrade it to appropriate version, 'No' to work 'as is' with old limited version.";
				DialogResult answer = MessageBox.Show(question, "Database", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (answer != DialogResult.Yes)
				{
					m_Database.UpgradeRejected = true;
					return false;
				}

				// After a successful upgrade the same text is run exactly once more; a second
				// failure is shown and not retried.
				if (m_Database.UpgradeDatabaseVersion() == "OK")
				{
					try
					{
						m_dbCommand = new OleDbCommand(m_strSQL, m_Connection);
						m_dbReader = m_dbCommand.ExecuteReader();
						m_IsEmpty = !m_dbReader.Read();
						m_Status = TQueryStatus.Open;
						return true;
					}
					catch (Exception exRetry)
					{
						m_Exception = exRetry;
						m_dbCommand = null;
						m_dbReader = null;
						m_IsEmpty = true;
						string msg = "Cannot open query '" + m_strSQL + "'.\n\n" + exRetry.Message;
						MessageBox.Show(msg, "Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return false;
					}
				}

				// The upgrade's own error replaces the missing-table error as this query's
				// Exception.
				m_Exception = m_Database.Exception;
				string upgradeMsg = "Cannot upgrade the database '" + m_Database.DBaseName + "' to appropriate version.\n\nEEG Reporter will not continue.";
				MessageBox.Show(upgradeMsg, "Database", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		public bool ExecSQL()
		{
			return ExecSQL((Exception[])null);
		}

		/// <summary>
		/// An error is hidden when a skip entry's message is a leading part of its message. The
		/// call then returns true, but Exception still holds the error. A null array, as the
		/// parameterless overload passes, shows every error.
		/// </summary>
		public bool ExecSQL(params Exception[] exToSkip)
		{
			m_Exception = null;
			if (m_Status == TQueryStatus.Open)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}
			else if (m_Status == TQueryStatus.DataSet)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}

			try
			{
				m_dbCommand = new OleDbCommand(m_strSQL, m_Connection);
				m_dbCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				m_Exception = ex;
				if (exToSkip == null || !BelongsTo(ex, exToSkip))
				{
					string msg = "Cannot execute query: '" + m_strSQL + "'.\n\nMessage:\n" + ex.ToString();
					MessageBox.Show(msg, "Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
			}
			return true;
		}

		private bool BelongsTo(Exception ex, Exception[] exAr)
		{
			foreach (Exception skip in exAr)
			{
				if (ex.Message.StartsWith(skip.Message))
					return true;
			}
			return false;
		}

		public bool ExecCommand()
		{
			return ExecCommand((Exception)null);
		}

		/// <summary>
		/// Runs the command prepared by CreateCommand, so parameters added to DBCommand in between
		/// are used. It skips an error only when its message equals that of exToSkip exactly, not
		/// by prefix.
		/// </summary>
		public bool ExecCommand(Exception exToSkip)
		{
			try
			{
				m_dbCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				m_Exception = ex;
				if (exToSkip == null || ex.Message != exToSkip.Message)
				{
					string msg = "Cannot execute SQL command '" + m_strSQL + "'.\n\n" + ex.ToString();
					MessageBox.Show(msg, "Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the command without running it and leaves the status at Close, so callers can
		/// attach parameters before ExecCommand.
		/// </summary>
		public void CreateCommand()
		{
			if (m_Status == TQueryStatus.Open)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}
			else if (m_Status == TQueryStatus.DataSet)
			{
				Close();
				m_Status = TQueryStatus.Close;
			}
			m_dbCommand = new OleDbCommand(m_strSQL, m_Connection);
		}

		/// <summary>
		/// The database's Query reference is cleared on every call, even when the query was already
		/// closed.
		/// </summary>
		public void Close()
		{
			if (m_Status == TQueryStatus.Open)
			{
				m_dbReader.Close();
				m_dbCommand.Dispose();
				m_dbCommand = null;
				m_Status = TQueryStatus.Close;
			}
			else if (m_Status == TQueryStatus.DataSet)
			{
				m_dbReader.Close();
				m_dbCommand.Dispose();
				m_dbCommand = null;
				m_Status = TQueryStatus.Close;
			}
			m_Database.Query = null;
		}

		public TQueryStatus Status
		{
			get
			{
				return m_Status;
			}
		}

		/// <summary>
		/// Counts by reading to the end and then running the command again, so each call costs a
		/// full pass plus a new execution, and the current row goes back to the first one. Example:
		/// with 3 rows, Open has already consumed row 1, count starts at 1, and two more reads
		/// bring it to 3.
		/// </summary>
		public int RecordCount
		{
			get
			{
				if (m_Status != TQueryStatus.Open)
					return 0;
				if (m_IsEmpty)
					return 0;

				int count = 1;
				while (m_dbReader.Read())
					count++;
				m_dbReader.Close();
				m_dbReader = m_dbCommand.ExecuteReader();
				m_IsEmpty = !m_dbReader.Read();
				return count;
			}
		}

		public int FieldCount
		{
			get
			{
				if (m_Status != TQueryStatus.Open)
					return 0;
				return m_dbReader.FieldCount;
			}
		}

		public bool EOF
		{
			get
			{
				return m_Status != TQueryStatus.Open || m_IsEmpty;
			}
		}

		/// <summary>
		/// Once it returns false, m_IsEmpty stays true, so later calls and EOF report the end until
		/// Open runs again.
		/// </summary>
		public bool NextRow()
		{
			bool result = false;
			if (m_Status == TQueryStatus.Open && !m_IsEmpty)
				result = m_dbReader.Read();
			m_IsEmpty = !result;
			return result;
		}

		/// <summary>
		/// A database null gives an empty string, the same as a bad index or a query that is not
		/// open.
		/// </summary>
		public string Field(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return "";
			if (m_Status != TQueryStatus.Open)
				return "";
			if (m_dbReader.IsDBNull(nIndex))
				return "";
			return m_dbReader.GetValue(nIndex).ToString();
		}

		public object FieldObject(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return null;
			if (m_Status != TQueryStatus.Open)
				return null;
			if (m_dbReader.IsDBNull(nIndex))
				return null;
			return m_dbReader.GetValue(nIndex);
		}

		public string FieldName(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return "";
			if (m_Status != TQueryStatus.Open)
				return "";
			return m_dbReader.GetName(nIndex).ToString();
		}

		/// <summary>
		/// 16- and 32-bit integer columns are read directly. Any other type goes through its text,
		/// so int.Parse throws for text that is not a whole number.
		/// </summary>
		public int FieldInt(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return 0;
			if (m_Status != TQueryStatus.Open)
				return 0;
			if (m_dbReader.IsDBNull(nIndex))
				return 0;

			string typeName = m_dbReader.GetDataTypeName(nIndex);
			if (typeName == "DBTYPE_I2")
				return m_dbReader.GetInt16(nIndex);
			if (typeName == "DBTYPE_I4")
				return m_dbReader.GetInt32(nIndex);
			return int.Parse(m_dbReader.GetValue(nIndex).ToString());
		}

		/// <summary>
		/// A null value returns an empty string even though the column type is known.
		/// </summary>
		public string FieldType(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return "";
			if (m_Status != TQueryStatus.Open)
				return "";
			if (m_dbReader.IsDBNull(nIndex))
				return "";
			return m_dbReader.GetDataTypeName(nIndex);
		}

		/// <summary>
		/// GetOrdinal throws for an unknown name; that is turned into -1 here.
		/// </summary>
		public int FieldIndexByName(string strFieldName)
		{
			if (m_Status != TQueryStatus.Open)
				return -1;

			int index = -1;
			try
			{
				index = m_dbReader.GetOrdinal(strFieldName);
			}
			catch
			{
				return -1;
			}
			return index;
		}

		public string FieldByName(string strFieldName)
		{
			object value = FieldObjectByName(strFieldName);
			if (value == null)
				return "";
			return value.ToString();
		}

		/// <summary>
		/// GetInt32 needs a 32-bit integer column; unknown names and nulls give 0.
		/// </summary>
		public int IntByName(string fieldName)
		{
			if (m_Status != TQueryStatus.Open)
				return 0;

			int index = -1;
			try
			{
				index = m_dbReader.GetOrdinal(fieldName);
			}
			catch
			{
				return 0;
			}
			if (m_dbReader.IsDBNull(index))
				return 0;
			return m_dbReader.GetInt32(index);
		}

		/// <summary>
		/// Unlike FieldIndexByName, this keeps the name-lookup error in Exception.
		/// </summary>
		public object FieldObjectByName(string strFieldName)
		{
			if (m_Status != TQueryStatus.Open)
				return null;

			int index = -1;
			try
			{
				index = m_dbReader.GetOrdinal(strFieldName);
			}
			catch (Exception ex)
			{
				m_Exception = ex;
				return null;
			}
			if (index != -1 && m_dbReader.IsDBNull(index))
				return null;

			object value = m_dbReader.GetValue(index);
			return value;
		}

		/// <summary>
		/// The stored bytes are scanned for the two-byte marker in jpegStart, and any bytes before
		/// it are skipped. The decoded image is copied into a new Bitmap so that the stream can be
		/// closed without breaking the returned image. A value that is not a byte array makes the
		/// cast throw.
		/// </summary>
		public Bitmap FieldImage(int nIndex)
		{
			if (nIndex < 0 || FieldCount <= nIndex)
				return null;
			if (m_Status != TQueryStatus.Open)
				return null;

			object value = FieldObject(nIndex);
			byte[] data = (byte[])value;
			if (data == null)
				return null;

			Bitmap bitmap = null;
			byte[] jpegStart = new byte[] { 0xFF, 0xD8 };
			int offset = DatabaseUtil.IndexOfBytesInByteArray(ref data, ref jpegStart, 0);
			if (offset >= 0)
			{
				MemoryStream stream = new MemoryStream(data, offset, data.Length - offset);
				using (Bitmap source = new Bitmap((Stream)stream))
					bitmap = new Bitmap(source);
				stream.Close();
				return bitmap;
			}
			return null;
		}
	}

	public class DatabaseUtil
	{
		/// <summary>
		/// Criteria may come with or without a leading "WHERE", so "ID=5" becomes "SELECT * FROM
		/// tbl WHERE ID=5". Only a successful open with no rows gives false; a failed open still
		/// returns true.
		/// </summary>
		public static bool RecordExists(IDatabaseImpl pDatabase, string tblName, string strCrit)
		{
			QueryImpl query = pDatabase.NewQuery();
			if (query == null)
				return false;

			if (strCrit != null && strCrit != "")
			{
				if (strCrit.StartsWith("WHERE"))
					strCrit = " " + strCrit;
				else
					strCrit = " WHERE " + strCrit;
			}
			query.Add("SELECT * FROM " + tblName + strCrit);

			bool exists = true;
			query.Open();
			if (query.Status == TQueryStatus.Open && query.EOF)
				exists = false;
			query.Close();
			return exists;
		}

		/// <summary>
		/// Plain left-to-right search returning the first match at or after startIndex, or -1.
		/// Example: target {1,2} in {0,1,2} gives 1. An empty target gives 0.
		/// </summary>
		public static int IndexOfBytesInByteArray(ref byte[] byteArray, ref byte[] targetBytes, int startIndex)
		{
			if (targetBytes.Length > byteArray.Length)
				return -1;
			if (targetBytes.Length == 0)
				return 0;
			if (startIndex < 0)
				return -1;
			if (startIndex > byteArray.Length - targetBytes.Length)
				return -1;

			for (int i = startIndex; i <= byteArray.Length - targetBytes.Length; i++)
			{
				bool match = true;
				for (int j = 0; j < targetBytes.Length; j++)
				{
					if (byteArray[i + j] != targetBytes[j])
					{
						match = false;
						break;
					}
				}
				if (match)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Reads the whole file into one array; the length is cast to int.
		/// </summary>
		public static byte[] ReadPhoto(string filePath)
		{
			FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader((Stream)stream);
			byte[] data = reader.ReadBytes((int)stream.Length);
			reader.Close();
			stream.Close();
			return data;
		}

		/// <summary>
		/// Loads the template file from the program's folder and stores it in ReportTemplate on
		/// every tblDefaults row, since the UPDATE has no WHERE. The return value is null when the
		/// update succeeded.
		/// </summary>
		public static Exception FixReportTemplate(IDatabaseImpl pDatabase)
		{
			string exePath = Application.ExecutablePath;
			string exeDir = Path.GetDirectoryName(exePath);
			string templatePath = Path.Combine(exeDir, "EEGReport_Generic.dot");

			FileStream stream = null;
			try
			{
				stream = new FileStream(templatePath, FileMode.Open, FileAccess.Read);
			}
			catch (Exception ex)
			{
				return ex;
			}

			byte[] data = new byte[stream.Length];
			for (int i = 0; i < stream.Length; i++)
				data[i] = (byte)stream.ReadByte();
			stream.Close();

			QueryImpl query = pDatabase.NewQuery();
			if (query == null)
				return pDatabase.Exception;

			query.Add("UPDATE tblDefaults SET");
			query.Add(" ReportTemplate=@ReportTemplate");
			query.CreateCommand();
			OleDbCommand command = query.DBCommand;
			// The bytes go in as a binary parameter rather than SQL text.
			command.Parameters.Add("@ReportTemplate", OleDbType.Binary, data.Length).Value = data;
			query.ExecCommand();
			query.Close();
			return query.Exception;
		}

		/// <summary>
		/// Loads the whole table, blanks each value of fldName that does not parse as a date, and
		/// writes the rows back. A null or non-string value makes the cast throw, so it is blanked
		/// too. Example: "abc" becomes "".
		/// </summary>
		public static Exception FixDateTimeContent(IDatabaseImpl pDatabase, string tblName, string fldName)
		{
			Exception result = null;
			QueryImpl query = pDatabase.NewQuery();
			if (query == null)
				return pDatabase.Exception;

			query.Add("SELECT * FROM " + tblName);
			if (!query.Open())
				return query.Exception;

			DataSet dataSet = query.Dataset;
			if (dataSet != null)
			{
				foreach (DataRow row in dataSet.Tables[0].Rows)
				{
					try
					{
						DateTime.Parse((string)row[fldName]);
					}
					catch
					{
						row[fldName] = "";
					}
				}
			}
			if (!query.UpdateDataSource())
				result = query.Exception;
			query.Close();
			return result;
		}

		/// <summary>
		/// Finds keys present in tblNameFrom but missing from tblNameTemplate and deletes those
		/// rows one at a time. A failed delete does not stop the loop; only the last failure is
		/// returned.
		/// </summary>
		public static Exception DeleteExtraRowsFromTable(IDatabaseImpl pDatabase, string tblNameFrom, string tblNameTemplate, string keyName)
		{
			QueryImpl query = pDatabase.NewQuery();
			if (query == null)
				return new Exception("Cannot create query");

			query.Add("SELECT " + keyName + " FROM " + tblNameFrom + " WHERE " + keyName + " NOT IN (SELECT " + keyName + " FROM " + tblNameTemplate + ")");
			if (!query.Open())
				return query.Exception;

			DataSet dataSet = query.Dataset;
			// The query is closed before deleting because each DeleteFromTable call opens its own
			// query.
			query.Close();
			if (dataSet == null)
				return new Exception("Cannot create dataset for query.");

			Exception result = null;
			foreach (DataRow row in dataSet.Tables[0].Rows)
			{
				// The key is cast to string and quoted with doubled apostrophes, so O'Neil becomes
				// 'O''Neil'.
				string criteria = keyName + "='" + ((string)row[keyName]).Replace("'", "''") + "'";
				if (!DeleteFromTable(pDatabase, tblNameFrom, criteria))
					result = new Exception("Cannot delete record from table '" + tblNameFrom + "'.");
			}
			return result;
		}

		/// <summary>
		/// Empty or null criteria delete every row of the table; an empty table name returns false
		/// without running anything.
		/// </summary>
		public static bool DeleteFromTable(IDatabaseImpl pDatabase, string tblName, string criteria)
		{
			if (tblName == null || tblName == "")
				return false;

			bool result = false;
			QueryImpl query = pDatabase.NewQuery();
			if (query == null)
				return false;

			query.Add("DELETE FROM " + tblName);
			if (criteria != null && criteria != "")
				query.Add(" WHERE " + criteria);
			result = query.ExecSQL();
			query.Close();
			return result;
		}
	}

	/// <summary>
	/// One archived report as the replica and delete lists show it. Records sort newest exam first, the order in
	/// which those lists read them.
	/// </summary>
	public class CEEGRecord : IComparable
	{
		private string m_EEGName;
		private string m_PatientName;
		private string m_ID;
		private string m_MedRecord;
		private DateTime m_ExamDate;
		private DateTime m_ReportDate;

		public CEEGRecord(string eegName, string patientName, string id, string medRecord, DateTime examDate, DateTime reportDate)
		{
			m_EEGName = eegName;
			m_PatientName = patientName;
			m_ID = id;
			m_MedRecord = medRecord;
			m_ExamDate = examDate;
			m_ReportDate = reportDate;
		}

		public string EEGName { get { return m_EEGName; } }
		public string PatientName { get { return m_PatientName; } }
		public string ID { get { return m_ID; } }
		public string MedRecord { get { return m_MedRecord; } }
		public DateTime ExamDate { get { return m_ExamDate; } }
		public DateTime ReportDate { get { return m_ReportDate; } }

		/// <summary>
		/// Comparing the other record's date to this one reverses the usual order; an argument that
		/// is not a CEEGRecord makes the cast throw.
		/// </summary>
		public int CompareTo(object obj)
		{
			return ((CEEGRecord)obj).m_ExamDate.CompareTo(m_ExamDate);
		}
	}

	/// <summary>
	/// A column's name, defined size and type as the catalog of the open database holds them. A missing table or
	/// column leaves Name empty.
	/// </summary>
	public class FieldAttributes
	{
		private string m_Name = "";
		private int m_Size;
		private DataTypeEnum m_DataType;

		public FieldAttributes(IDatabaseImpl database, string tblName, string fldName)
		{
			try
			{
				// Any catalog error is swallowed, which leaves Size at 0 and DataType at its
				// default as well as Name empty.
				Catalog catalog = new CatalogClass();
				catalog.let_ActiveConnection(database.Connection);
				Column column = catalog.Tables[tblName].Columns[fldName];
				m_Name = column.Name;
				m_Size = column.DefinedSize;
				m_DataType = column.Type;
			}
			catch
			{
			}
		}

		public string Name { get { return m_Name; } }
		public int Size { get { return m_Size; } }
		public DataTypeEnum DataType { get { return m_DataType; } }
	}

	/// <summary>
	/// QueryImpl reaches back through this interface for upgrade handling, and the helpers in
	/// DatabaseUtil use it to create their queries.
	/// </summary>
	public interface IDatabaseImpl
	{
		string DBaseName{get;set;}
		string ConnectionString{get;}
		Version Version{get;}
		bool IsOpened {get;}
		OleDbConnection Connection{get;}
		/// <summary>
		/// QueryImpl.Close sets this to null.
		/// </summary>
		QueryImpl Query {set;}
		/// <summary>
		/// Shared by every query on the database, so one refused upgrade silences later upgrade
		/// prompts.
		/// </summary>
		bool UpgradeRejected{get;set;}
		bool OpenConnection();
		bool OpenConnectionExclusive();
		void CloseConnection();
		Exception Exception
		{
			get;
		}
		Version CheckDatabaseVersion();
		string UpgradeDatabaseVersion();

		Exception UpgradeTableForTransactions (string tblName);

		bool CreateReplica (string replicaPath, ReplicaTypeEnum repType, ArrayList reports, out Exception exception);
		bool SynchonizeWithReplica(string replicaPath, out Exception exception);

		QueryImpl NewQuery();
		QueryImpl NewQuery(string strSQL);

		int DLookup(string strExpr, string strDomain, string strCrit);

		bool DeleteTable(string tblName);
		bool CopyFromTableToTable(string tblFrom, string tblTo, string criteria);
		bool InsertFromTableToTable(string tblFrom, string tblTo, string criteria);

		int GetFirstUnusedID(string tblName, string keyName);
	}

	public interface IQueryImpl
	{
		bool Open();
		bool ExecSQL();
		bool ExecSQL(params Exception[] exToSkip);
		void Close();

		TQueryStatus Status{get;}
		int RecordCount{get;}
		int FieldCount{get;}
		bool EOF{get;}
		bool NextRow();

		string Field(int index);
		System.Object FieldObject(int index);
		string FieldName(int index);
		int FieldInt(int index);
		System.Drawing.Bitmap FieldImage(int index);
		string FieldType(int index);

		int FieldIndexByName(string fldName);
		string FieldByName(string fldName);
		System.Object FieldObjectByName(string fldName);
		int IntByName(string fldName);
	}

	/// <summary>
	/// The aliases share values with Full and Partial, so they compare equal to them and to each
	/// other.
	/// </summary>
	public enum ReplicaTypeEnum 
	{
		Full,
		Partial,
		Undefined,
		// The names the report control reads them under
		FullReplica = Full,
		ReplicaFull = Full,
		PartialReplica = Partial,
		ReplicaPartial = Partial
	};

	public enum TQueryStatus
	{
		Close,
		Open,
		DataSet,
		// An Open that failed leaves the query closed
		qrQUERY_BAD = Close
	};
}
