// Stand-in for ADOX (Microsoft ADO Ext. for DDL and Security, COM): the catalog members that DBRelations_VB and
// EEGDatabase call, over the SQLite file of the Access engine stand-in. A table's keys are its named CONSTRAINT
// clauses; appending or deleting a foreign key edits the table's CREATE statement in sqlite_master, which SQLite
// allows for constraints because they do not change how rows are stored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AccessEngine.OleDb;
using Mono.Data.Sqlite;

namespace ADOX
{
	public enum KeyTypeEnum { adKeyPrimary = 1, adKeyForeign = 2 }
	public enum RuleEnum { adRICascade = 1 }
	public enum DataTypeEnum { adInteger = 3, adDate = 7, adVarWChar = 202 }

	public class Catalog
	{
		private OleDbConnection m_Open;
		private string m_Path;

		/// <summary>A connection string (or file path), or an open OleDbConnection whose SQLite file is used as it is.</summary>
		public void let_ActiveConnection( object connection )
		{
			m_Open = connection as OleDbConnection;
			m_Path = m_Open == null ? Jet.Option( (string)connection, "data source" ) : null;
		}

		internal T Use<T>( Func<SqliteConnection, T> work )
		{
			if( m_Open != null )
				return work( m_Open.Inner );
			using( SqliteConnection connection = Jet.Open( m_Path ) )
				return work( connection );
		}

		public Tables Tables { get { return new Tables( this ); } }
	}

	public class CatalogClass : Catalog {}

	public class Tables
	{
		private readonly Catalog m_Catalog;
		internal Tables( Catalog catalog ) { m_Catalog = catalog; }

		public Table this[string name]
		{
			get
			{
				if( m_Catalog.Use( c => Relations.TableSql( c, name ) ) == null )
					throw new ArgumentException( "Item cannot be found in the collection corresponding to the requested name or ordinal." );
				return new Table( m_Catalog, name );
			}
		}
	}

	public class Table
	{
		private readonly Catalog m_Catalog;
		private readonly string m_Name;
		internal Table( Catalog catalog, string name ) { m_Catalog = catalog; m_Name = name; }

		public string Name { get { return m_Name; } }
		public Keys Keys { get { return new Keys( m_Catalog, m_Name ); } }

		public Columns Columns
		{
			get
			{
				Columns columns = new Columns();
				m_Catalog.Use( c =>
				{
					using( SqliteCommand command = new SqliteCommand( "PRAGMA table_info([" + m_Name + "])", c ) )
					using( SqliteDataReader r = command.ExecuteReader() )
						while( r.Read() )
							columns.Add( new Column( r.GetString( 1 ), r.GetString( 2 ) ) );
					return 0;
				} );
				return columns;
			}
		}
	}

	public class Keys : IEnumerable
	{
		private readonly Catalog m_Catalog;
		private readonly string m_Table;
		internal Keys( Catalog catalog, string table ) { m_Catalog = catalog; m_Table = table; }

		public IEnumerator GetEnumerator()
		{
			List<Key> keys = new List<Key>();
			foreach( Match m in Relations.Constraints( m_Catalog.Use( c => Relations.TableSql( c, m_Table ) ) ) )
				keys.Add( new Key { Name = m.Groups[1].Value, Type = KeyTypeEnum.adKeyForeign } );
			return keys.GetEnumerator();
		}

		public void Delete( object item )
		{
			m_Catalog.Use( c => { Relations.Delete( c, m_Table, (string)item ); return 0; } );
		}

		/// <summary>A foreign key of this table on the key's related table; the type argument is ignored for a Key.</summary>
		public void Append( object item, KeyTypeEnum type, object column, string relatedTable, string relatedColumn )
		{
			Key key = (Key)item;
			// Only the key's first column is used here, while ADOX keys on every column appended
			// to the key.
			Column col = key.Columns[0];
			m_Catalog.Use( c =>
			{
				Relations.Append( c, key.Name, m_Table, col.Name, key.RelatedTable, col.RelatedColumn,
					key.UpdateRule == RuleEnum.adRICascade, key.DeleteRule == RuleEnum.adRICascade );
				return 0;
			} );
		}
	}

	public class Key
	{
		private readonly Columns m_Columns = new Columns();
		public string Name { get; set; }
		public KeyTypeEnum Type { get; set; }
		public string RelatedTable { get; set; }
		public RuleEnum UpdateRule { get; set; }
		public RuleEnum DeleteRule { get; set; }
		public Columns Columns { get { return m_Columns; } }
	}

	public class KeyClass : Key {}

	public class Columns : List<Column>
	{
		/// <summary>
		/// The size is ignored in this stub, and the type is kept as its enum name, so a column
		/// appended as adInteger reads back through Type as adVarWChar, unlike ADOX, which keeps
		/// both.
		/// </summary>
		public void Append( object item, DataTypeEnum type, int definedSize ) { Add( new Column( (string)item, type.ToString() ) ); }
		public Column this[string name]
		{
			get
			{
				Column col = Find( c => string.Equals( c.Name, name, StringComparison.OrdinalIgnoreCase ) );
				if( col == null )
					throw new ArgumentException( "Item cannot be found in the collection corresponding to the requested name or ordinal." );
				return col;
			}
		}
	}

	public class Column
	{
		private readonly string m_Declared;
		internal Column( string name, string declared ) { Name = name; m_Declared = declared.ToUpperInvariant(); }

		public string Name { get; set; }
		public string RelatedColumn { get; set; }

		/// <summary>The size in the declared type, as VARCHAR(50) gives 50; 0 when it has none.</summary>
		public int DefinedSize
		{
			get
			{
				Match m = Regex.Match( m_Declared, @"\((\d+)\)" );
				return m.Success ? int.Parse( m.Groups[1].Value ) : 0;
			}
		}

		public DataTypeEnum Type
		{
			get
			{
				// Only declared types starting with INT or DATE map to anything but adVarWChar
				// here, whereas ADOX reports each column's own type, such as adDouble or
				// adBoolean.
				if( m_Declared.StartsWith( "INT" ) ) return DataTypeEnum.adInteger;
				if( m_Declared.StartsWith( "DATE" ) ) return DataTypeEnum.adDate;
				return DataTypeEnum.adVarWChar;
			}
		}
	}

	/// <summary>
	/// Named foreign keys in the CREATE TABLE text of sqlite_master, shared by the ADOX, DAO and JRO stand-ins.
	/// </summary>
	internal static class Relations
	{
		private const string s_Clause = @",\s*CONSTRAINT\s+\[?(\w+)\]?\s+FOREIGN\s+KEY\s*\(\s*\[?(\w+)\]?\s*\)\s*REFERENCES\s+\[?(\w+)\]?\s*\(\s*\[?(\w+)\]?\s*\)(\s+ON\s+(UPDATE|DELETE)\s+(CASCADE|RESTRICT|NO ACTION|SET NULL|SET DEFAULT))*";

		internal static string TableSql( SqliteConnection connection, string table )
		{
			using( SqliteCommand command = new SqliteCommand( "SELECT sql FROM sqlite_master WHERE type='table' AND name=? COLLATE NOCASE", connection ) )
			{
				command.Parameters.Add( new SqliteParameter { Value = table } );
				return command.ExecuteScalar() as string;
			}
		}

		/// <summary>Each match: 1 name, 2 column, 3 related table, 4 related column.</summary>
		internal static MatchCollection Constraints( string sql )
		{
			return Regex.Matches( sql ?? "", s_Clause, RegexOptions.IgnoreCase );
		}

		internal static Match Find( SqliteConnection connection, string table, string name )
		{
			foreach( Match m in Constraints( TableSql( connection, table ) ) )
				if( string.Equals( m.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase ) )
					return m;
			return null;
		}

		internal static void Delete( SqliteConnection connection, string table, string name )
		{
			Match m = Find( connection, table, name );
			if( m == null )
				throw new ArgumentException( "Item cannot be found in the collection corresponding to the requested name or ordinal." );
			string sql = TableSql( connection, table );
			SetSql( connection, table, sql.Remove( m.Index, m.Length ) );
		}

		internal static void Append( SqliteConnection connection, string name, string table, string column, string relatedTable, string relatedColumn, bool updateCascade, bool deleteCascade )
		{
			string sql = TableSql( connection, table );
			foreach( string t in new string[] { table, relatedTable } )
				foreach( Match m in Constraints( TableSql( connection, t ) ) )
					if( string.Equals( m.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase ) )
						throw new InvalidOperationException( "Relationship '" + name + "' already exists." );
			int end = sql.LastIndexOf( ')' );
			SetSql( connection, table, sql.Substring( 0, end ) + ",\n CONSTRAINT " + name + " FOREIGN KEY (" + column + ") REFERENCES "
				+ relatedTable + " (" + relatedColumn + ")" + (updateCascade ? " ON UPDATE CASCADE" : "") + (deleteCascade ? " ON DELETE CASCADE" : "") + ")" );
			using( SqliteCommand command = new SqliteCommand( "PRAGMA foreign_key_check([" + table + "])", connection ) )
				if( command.ExecuteScalar() != null )
				{
					SetSql( connection, table, sql );
					throw new InvalidOperationException( "Data in the table '" + table + "' violates referential integrity rules." );
				}
		}

		private static void SetSql( SqliteConnection connection, string table, string sql )
		{
			long version;
			using( SqliteCommand command = new SqliteCommand( "PRAGMA schema_version", connection ) )
				version = Convert.ToInt64( command.ExecuteScalar() );
			Jet.Exec( connection, "PRAGMA writable_schema=ON" );
			Jet.Exec( connection, "UPDATE sqlite_master SET sql=? WHERE type='table' AND name=? COLLATE NOCASE", sql, table );
			Jet.Exec( connection, "PRAGMA schema_version=" + (version + 1) );
			Jet.Exec( connection, "PRAGMA writable_schema=OFF" );
		}
	}
}
