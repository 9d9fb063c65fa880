// Stand-in for the Access OLE DB provider (System.Data.OleDb over Microsoft.ACE.OLEDB.12.0), which does not run
// under Mono: the OleDb classes and members that EEGDatabase and EEGReportControl call, under the namespace
// AccessEngine.OleDb, handing the work to SQLite through Mono.Data.Sqlite. The data source of the connection string
// is the SQLite file; "Mode=Share Exclusive" holds SQLite's exclusive lock for the connection's life. Access SQL that
// SQLite does not take is rewritten here (Jet.Rewrite), and SQLite's errors reach the caller as OleDbException with
// the Jet messages the code tests for (Jet.Error).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace AccessEngine.OleDb
{
	/// <summary>
	/// Only three members here, numbered as in System.Data.OleDb.OleDbType.
	/// </summary>
	public enum OleDbType { Integer = 3, Binary = 128, VarChar = 200 }

	public sealed class OleDbException : DbException
	{
		/// <summary>
		/// Carries only a message and an inner exception in this stub; the Errors collection and
		/// provider error code of OleDbException are absent.
		/// </summary>
		public OleDbException( string message, Exception inner ) : base( message, inner ) {}
	}

	public sealed class OleDbConnection : DbConnection
	{
		internal SqliteConnection Inner;
		private string m_ConnectionString = "";

		public OleDbConnection() {}
		public OleDbConnection( string connectionString ) { m_ConnectionString = connectionString; }

		public override string ConnectionString { get { return m_ConnectionString; } set { m_ConnectionString = value; } }
		public override string Database { get { return ""; } }
		public override string DataSource { get { return Jet.Option( m_ConnectionString, "data source" ); } }
		/// <summary>
		/// Gives an empty string while closed here, where OleDbConnection throws
		/// InvalidOperationException.
		/// </summary>
		public override string ServerVersion { get { return Inner == null ? "" : Inner.ServerVersion; } }
		public override ConnectionState State { get { return Inner == null ? ConnectionState.Closed : Inner.State; } }
		public override void ChangeDatabase( string databaseName ) { throw new NotSupportedException(); }

		/// <summary>
		/// Jet refuses a file that is missing, and a file that another connection holds exclusively.
		/// </summary>
		public override void Open()
		{
			// A second Open on an open connection replaces the SQLite connection in this stub,
			// while OleDbConnection throws InvalidOperationException.
			string path = DataSource;
			if( !File.Exists( path ) )
				throw new OleDbException( "Could not find file '" + path + "'.", null );
			bool exclusive = Jet.Option( m_ConnectionString, "mode" ).IndexOf( "Exclusive", StringComparison.OrdinalIgnoreCase ) >= 0;
			try
			{
				Inner = Jet.Open( path );
				Jet.Exec( Inner, exclusive ? "PRAGMA locking_mode=EXCLUSIVE; BEGIN EXCLUSIVE; COMMIT" : "SELECT count(*) FROM sqlite_master" );
			}
			catch( SqliteException )
			{
				Close();
				throw new OleDbException( exclusive ? "Could not use '" + path + "'; file already in use."
					: "You attempted to open a database that is already opened exclusively by user 'Admin' on machine '"
					+ Environment.MachineName + "'. Try again when the database is available.", null );
			}
		}

		public override void Close()
		{
			if( Inner != null )
				Inner.Dispose();
			Inner = null;
		}

		public new OleDbCommand CreateCommand() { return new OleDbCommand( "", this ); }
		protected override DbCommand CreateDbCommand() { return CreateCommand(); }
		protected override DbTransaction BeginDbTransaction( IsolationLevel isolationLevel ) { return Inner.BeginTransaction( isolationLevel ); }
	}

	public sealed class OleDbCommand : DbCommand
	{
		private string m_CommandText;
		private OleDbConnection m_Connection;
		private readonly OleDbParameterCollection m_Parameters = new OleDbParameterCollection();

		public OleDbCommand() : this( "", null ) {}
		public OleDbCommand( string cmdText, OleDbConnection connection )
		{
			m_CommandText = cmdText;
			m_Connection = connection;
		}

		public override string CommandText { get { return m_CommandText; } set { m_CommandText = value; } }
		/// <summary>
		/// Never read, and 0 by default in this stub, whereas OleDbCommand defaults to 30 seconds
		/// and passes the timeout to the provider.
		/// </summary>
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// Never read in this stub, and 0 rather than Text by default: the text always runs as SQL,
		/// while OleDbCommand also runs StoredProcedure and TableDirect.
		/// </summary>
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get { return m_Connection; } set { m_Connection = (OleDbConnection)value; } }
		/// <summary>
		/// The transaction set here is never checked or used, and statements run on the connection
		/// as it stands, while OleDbCommand throws when it does not match the connection's pending
		/// transaction.
		/// </summary>
		protected override DbTransaction DbTransaction { get; set; }
		protected override DbParameterCollection DbParameterCollection { get { return m_Parameters; } }
		public new OleDbParameterCollection Parameters { get { return m_Parameters; } }

		/// <summary>
		/// Both do nothing here, whereas OleDbCommand.Prepare builds a prepared statement and
		/// throws on a closed connection.
		/// </summary>
		public override void Cancel() {}
		public override void Prepare() {}
		protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

		/// <summary>
		/// A fresh SQLite command each run: the rewritten SQL, with the parameters bound by position as OLE DB does.
		/// </summary>
		private SqliteCommand Build()
		{
			if( m_Connection == null || m_Connection.Inner == null )
				throw new InvalidOperationException( "The connection is closed." );
			SqliteCommand command = new SqliteCommand( Jet.Rewrite( m_CommandText ), m_Connection.Inner );
			foreach( OleDbParameter p in m_Parameters )
				command.Parameters.Add( new SqliteParameter { Value = p.Value ?? DBNull.Value } );
			return command;
		}

		public override int ExecuteNonQuery()
		{
			using( SqliteCommand command = Build() )
			{
				try { return command.ExecuteNonQuery(); }
				catch( SqliteException e ) { throw Jet.Error( e, m_CommandText ); }
			}
		}

		public override object ExecuteScalar()
		{
			using( OleDbDataReader reader = ExecuteReader() )
				return reader.Read() ? reader.GetValue( 0 ) : null;
		}

		public new OleDbDataReader ExecuteReader() { return (OleDbDataReader)ExecuteDbDataReader( CommandBehavior.Default ); }

		protected override DbDataReader ExecuteDbDataReader( CommandBehavior behavior )
		{
			SqliteCommand command = Build();
			try { return new OleDbDataReader( command, command.ExecuteReader( behavior ) ); }
			catch( SqliteException e ) { command.Dispose(); throw Jet.Error( e, m_CommandText ); }
		}
	}

	/// <summary>
	/// Columns that stand more than once in a result (tblArchive.*, tblSleep.*) are named table.column, as Jet
	/// names them.
	/// </summary>
	public sealed class OleDbDataReader : DbDataReader
	{
		private readonly SqliteCommand m_Command;
		private readonly SqliteDataReader m_Reader;
		private string[] m_Names;

		internal OleDbDataReader( SqliteCommand command, SqliteDataReader reader )
		{
			m_Command = command;
			m_Reader = reader;
		}

		private string[] Names
		{
			get
			{
				if( m_Names != null )
					return m_Names;
				string[] names = new string[m_Reader.FieldCount];
				Dictionary<string, int> count = new Dictionary<string, int>( StringComparer.OrdinalIgnoreCase );
				for( int i = 0; i < names.Length; i++ )
				{
					names[i] = m_Reader.GetName( i );
					count[names[i]] = count.ContainsKey( names[i] ) ? count[names[i]] + 1 : 1;
				}
				if( count.Count < names.Length )
				{
					DataTable schema = m_Reader.GetSchemaTable();
					for( int i = 0; i < names.Length; i++ )
						if( count[names[i]] > 1 )
							names[i] = schema.Rows[i]["BaseTableName"] + "." + names[i];
				}
				return m_Names = names;
			}
		}

		public override bool Read()
		{
			try { return m_Reader.Read(); }
			catch( SqliteException e ) { throw Jet.Error( e, m_Command.CommandText ); }
		}

		public override void Close()
		{
			m_Reader.Close();
			m_Command.Dispose();
		}

		public override string GetName( int ordinal ) { return Names[ordinal]; }
		public override int GetOrdinal( string name )
		{
			int index = Array.FindIndex( Names, n => string.Equals( n, name, StringComparison.OrdinalIgnoreCase ) );
			if( index < 0 )
				throw new IndexOutOfRangeException( name );
			return index;
		}
		/// <summary>Integer columns carry their OLE DB type names; other types keep SQLite's declared name.</summary>
		public override string GetDataTypeName( int ordinal )
		{
			string type = m_Reader.GetDataTypeName( ordinal ).ToUpperInvariant();
			return type == "INT" ? "DBTYPE_I4" : type == "SMALLINT" ? "DBTYPE_I2" : type;
		}

		public override int Depth { get { return m_Reader.Depth; } }
		public override int FieldCount { get { return m_Reader.FieldCount; } }
		public override bool HasRows { get { return m_Reader.HasRows; } }
		public override bool IsClosed { get { return m_Reader.IsClosed; } }
		public override int RecordsAffected { get { return m_Reader.RecordsAffected; } }
		public override object this[int ordinal] { get { return GetValue( ordinal ); } }
		public override object this[string name] { get { return GetValue( GetOrdinal( name ) ); } }
		public override bool GetBoolean( int ordinal ) { return m_Reader.GetBoolean( ordinal ); }
		public override byte GetByte( int ordinal ) { return m_Reader.GetByte( ordinal ); }
		public override long GetBytes( int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length ) { return m_Reader.GetBytes( ordinal, dataOffset, buffer, bufferOffset, length ); }
		public override char GetChar( int ordinal ) { return m_Reader.GetChar( ordinal ); }
		public override long GetChars( int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length ) { return m_Reader.GetChars( ordinal, dataOffset, buffer, bufferOffset, length ); }
		public override DateTime GetDateTime( int ordinal ) { return m_Reader.GetDateTime( ordinal ); }
		public override decimal GetDecimal( int ordinal ) { return m_Reader.GetDecimal( ordinal ); }
		public override double GetDouble( int ordinal ) { return m_Reader.GetDouble( ordinal ); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator( this ); }
		public override Type GetFieldType( int ordinal ) { return m_Reader.GetFieldType( ordinal ); }
		public override float GetFloat( int ordinal ) { return m_Reader.GetFloat( ordinal ); }
		public override Guid GetGuid( int ordinal ) { return m_Reader.GetGuid( ordinal ); }
		public override short GetInt16( int ordinal ) { return m_Reader.GetInt16( ordinal ); }
		public override int GetInt32( int ordinal ) { return m_Reader.GetInt32( ordinal ); }
		public override long GetInt64( int ordinal ) { return m_Reader.GetInt64( ordinal ); }
		public override DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
		public override string GetString( int ordinal ) { return m_Reader.GetString( ordinal ); }
		public override object GetValue( int ordinal ) { return m_Reader.GetValue( ordinal ); }
		public override int GetValues( object[] values ) { return m_Reader.GetValues( values ); }
		public override bool IsDBNull( int ordinal ) { return m_Reader.IsDBNull( ordinal ); }
		public override bool NextResult() { return m_Reader.NextResult(); }
	}

	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter( OleDbCommand selectCommand ) { SelectCommand = selectCommand; }
		public OleDbDataAdapter( string selectCommandText, OleDbConnection selectConnection ) : this( new OleDbCommand( selectCommandText, selectConnection ) ) {}

		public event EventHandler<RowUpdatingEventArgs> RowUpdating;
		protected override void OnRowUpdating( RowUpdatingEventArgs value )
		{
			if( RowUpdating != null )
				RowUpdating( this, value );
		}
	}

	/// <summary>
	/// Builds the adapter's INSERT, UPDATE and DELETE from the select's schema, with OLE DB's positional '?'.
	/// </summary>
	public sealed class OleDbCommandBuilder : DbCommandBuilder
	{
		public OleDbCommandBuilder( OleDbDataAdapter adapter ) { DataAdapter = adapter; }

		/// <summary>
		/// Does nothing in this stub, so generated parameters get no type from the schema, whereas
		/// OleDbCommandBuilder sets OleDbType and precision from each schema row.
		/// </summary>
		protected override void ApplyParameterInfo( DbParameter parameter, DataRow row, StatementType statementType, bool whereClause ) {}
		protected override string GetParameterName( int parameterOrdinal ) { return "p" + parameterOrdinal; }
		protected override string GetParameterName( string parameterName ) { return "@" + parameterName; }
		protected override string GetParameterPlaceholder( int parameterOrdinal ) { return "?"; }
		protected override void SetRowUpdatingHandler( DbDataAdapter adapter )
		{
			if( adapter == DataAdapter )
				((OleDbDataAdapter)adapter).RowUpdating -= OnRowUpdating;
			else
				((OleDbDataAdapter)adapter).RowUpdating += OnRowUpdating;
		}
		private void OnRowUpdating( object sender, RowUpdatingEventArgs e ) { RowUpdatingHandler( e ); }
	}

	public sealed class OleDbParameter : DbParameter
	{
		public OleDbParameter() { SourceVersion = DataRowVersion.Current; }
		public OleDbParameter( string name, OleDbType type, int size ) : this()
		{
			ParameterName = name;
			OleDbType = type;
			Size = size;
		}

		/// <summary>
		/// OleDbType and DbType are separate here, so setting one leaves the other unchanged, while
		/// System.Data.OleDb derives each from the other.
		/// </summary>
		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }
		/// <summary>
		/// Does nothing here, where OleDbParameter lets the type be inferred from the value again.
		/// </summary>
		public override void ResetDbType() {}
	}

	public sealed class OleDbParameterCollection : DbParameterCollection
	{
		private readonly List<OleDbParameter> m_Items = new List<OleDbParameter>();

		public OleDbParameter Add( string name, OleDbType type ) { return Add( name, type, 0 ); }
		public OleDbParameter Add( string name, OleDbType type, int size )
		{
			OleDbParameter p = new OleDbParameter( name, type, size );
			m_Items.Add( p );
			return p;
		}

		public override int Count { get { return m_Items.Count; } }
		public override object SyncRoot { get { return m_Items; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }
		public override int Add( object value ) { m_Items.Add( (OleDbParameter)value ); return m_Items.Count - 1; }
		public override void AddRange( Array values ) { foreach( object v in values ) Add( v ); }
		public override void Clear() { m_Items.Clear(); }
		public override bool Contains( object value ) { return m_Items.Contains( value as OleDbParameter ); }
		public override bool Contains( string value ) { return IndexOf( value ) >= 0; }
		public override void CopyTo( Array array, int index ) { ((ICollection)m_Items).CopyTo( array, index ); }
		public override IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
		public override int IndexOf( object value ) { return m_Items.IndexOf( value as OleDbParameter ); }
		public override int IndexOf( string parameterName ) { return m_Items.FindIndex( p => p.ParameterName == parameterName ); }
		public override void Insert( int index, object value ) { m_Items.Insert( index, (OleDbParameter)value ); }
		public override void Remove( object value ) { m_Items.Remove( value as OleDbParameter ); }
		public override void RemoveAt( int index ) { m_Items.RemoveAt( index ); }
		public override void RemoveAt( string parameterName ) { RemoveAt( IndexOf( parameterName ) ); }
		protected override DbParameter GetParameter( int index ) { return m_Items[index]; }
		/// <summary>
		/// A missing name gives ArgumentOutOfRangeException here, through the index -1, while
		/// OleDbParameterCollection throws IndexOutOfRangeException.
		/// </summary>
		protected override DbParameter GetParameter( string parameterName ) { return m_Items[IndexOf( parameterName )]; }
		protected override void SetParameter( int index, DbParameter value ) { m_Items[index] = (OleDbParameter)value; }
		protected override void SetParameter( string parameterName, DbParameter value ) { m_Items[IndexOf( parameterName )] = (OleDbParameter)value; }
	}

	/// <summary>
	/// What the Access engine does differently from SQLite: its connection strings, its SQL and its messages.
	/// </summary>
	public static class Jet
	{
		/// <summary>One option of a connection string ("data source", "mode"); a bare file path is the data source.</summary>
		public static string Option( string connectionString, string key )
		{
			if( connectionString.IndexOf( '=' ) < 0 )
				return key == "data source" ? connectionString.Trim() : "";
			foreach( string part in connectionString.Split( ';' ) )
			{
				int eq = part.IndexOf( '=' );
				if( eq > 0 && string.Equals( part.Substring( 0, eq ).Trim(), key, StringComparison.OrdinalIgnoreCase ) )
					return part.Substring( eq + 1 ).Trim().Trim( '"' );
			}
			return "";
		}

		/// <summary>The SQLite connection under every stand-in: relations enforced, a lock waited for one second.</summary>
		public static SqliteConnection Open( string path )
		{
			SqliteConnection connection = new SqliteConnection( "Data Source=" + path + ";Default Timeout=1" );
			connection.Open();
			Exec( connection, "PRAGMA foreign_keys=ON" );
			return connection;
		}

		public static int Exec( SqliteConnection connection, string sql, params object[] args )
		{
			using( SqliteCommand command = new SqliteCommand( sql, connection ) )
			{
				foreach( object a in args )
					command.Parameters.Add( new SqliteParameter { Value = a } );
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Access SQL in SQLite's words: #date# literals become ISO text, @name parameters become positional '?',
		/// SELECT ... INTO becomes CREATE TABLE ... AS SELECT, a multi-column ALTER TABLE ADD becomes one statement a
		/// column, and ALTER COLUMN (a type change, which SQLite's typeless columns do not need) does nothing.
		/// Quoted strings and [names] are left as they are.
		/// </summary>
		public static string Rewrite( string sql )
		{
			StringBuilder sb = new StringBuilder();
			for( int i = 0; i < sql.Length; )
			{
				char c = sql[i];
				int end = c == '\'' || c == '"' || c == '[' || c == '#' ? sql.IndexOf( c == '[' ? ']' : c, i + 1 ) : -1;
				DateTime date;
				if( end > i && c != '#' )
				{
					sb.Append( sql, i, end + 1 - i );
					i = end + 1;
				}
				else if( end > i && (DateTime.TryParse( sql.Substring( i + 1, end - i - 1 ), CultureInfo.InvariantCulture, DateTimeStyles.None, out date )
					|| DateTime.TryParse( sql.Substring( i + 1, end - i - 1 ), CultureInfo.CurrentCulture, DateTimeStyles.None, out date )) )
				{
					sb.Append( "'" + date.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture ) + "'" );
					i = end + 1;
				}
				else if( c == '@' )
				{
					sb.Append( '?' );
					for( i++; i < sql.Length && (char.IsLetterOrDigit( sql[i] ) || sql[i] == '_'); i++ ) {}
				}
				else
					sb.Append( sql[i++] );
			}
			sql = sb.ToString();

			RegexOptions o = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			Match m = Regex.Match( sql, @"^\s*SELECT\s+(.*?)\s+INTO\s+(\S+)\s+(FROM\s.*)$", o );
			if( m.Success )
				return "CREATE TABLE " + m.Groups[2].Value + " AS SELECT " + m.Groups[1].Value + " " + m.Groups[3].Value;
			if( Regex.IsMatch( sql, @"^\s*ALTER\s+TABLE\s+\S+\s+ALTER\s+COLUMN\s", o ) )
				return "SELECT 0 WHERE 0";
			m = Regex.Match( sql, @"^\s*ALTER\s+TABLE\s+(\S+)\s+ADD\s+(?!CONSTRAINT\s)(.*)$", o );
			if( !m.Success )
				return sql;
			StringBuilder split = new StringBuilder();
			int depth = 0, start = 0;
			string columns = m.Groups[2].Value + ",";
			for( int i = 0; i < columns.Length; i++ )
			{
				depth += columns[i] == '(' ? 1 : columns[i] == ')' ? -1 : 0;
				if( columns[i] == ',' && depth == 0 )
				{
					split.Append( "ALTER TABLE " + m.Groups[1].Value + " ADD COLUMN " + columns.Substring( start, i - start ).Trim() + ";\n" );
					start = i + 1;
				}
			}
			return split.ToString();
		}

		/// <summary>SQLite's error with the Jet message that the callers look for.</summary>
		public static OleDbException Error( SqliteException e, string sql )
		{
			string[] lines = e.Message.Split( '\n' );
			string text = lines[lines.Length - 1].Trim();
			string message = text;
			Match m;
			if( (m = Regex.Match( text, @"^no such table: (?:\w+\.)?(.+)$" )).Success )
				message = Regex.IsMatch( sql, @"^\s*DROP\s+TABLE", RegexOptions.IgnoreCase )
					? "Table '" + m.Groups[1].Value + "' does not exist."
					: "The Microsoft Jet database engine cannot find the input table or query '" + m.Groups[1].Value + "'.  Make sure it exists and that its name is spelled correctly.";
			else if( text.StartsWith( "no such column" ) )
				message = "No value given for one or more required parameters.";
			else if( (m = Regex.Match( text, @"^(?:table|index) (\S+) already exists" )).Success )
				message = "Table '" + m.Groups[1].Value + "' already exists.";
			else if( (m = Regex.Match( text, @"^duplicate column name: (\S+)" )).Success )
				message = "Field '" + m.Groups[1].Value + "' already exists.";
			else if( e.ErrorCode == SQLiteErrorCode.Busy || e.ErrorCode == SQLiteErrorCode.Locked || text.Contains( "database is locked" ) )
				message = "Could not update; currently locked by user 'Admin' on machine '" + Environment.MachineName + "'.";
			else if( e.ErrorCode == SQLiteErrorCode.ReadOnly || text.Contains( "readonly database" ) )
				message = "Operation must use an updateable query.";
			else if( text.StartsWith( "UNIQUE constraint failed" ) )
				message = "The changes you requested to the table were not successful because they would create duplicate values in the index, primary key, or relationship.";
			else if( text.StartsWith( "FOREIGN KEY constraint failed" ) )
				message = "You cannot add or change a record because a related record is required.";
			return new OleDbException( message, e );
		}
	}
}
