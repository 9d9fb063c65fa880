// Stand-in for DAO (Microsoft DAO Object Library, COM): the relation members that DBRelations_VB calls, over the
// SQLite file of the Access engine stand-in. A relation is a named foreign key of its ForeignTable on its Table;
// the attributes dbRelationUpdateCascade (256) and dbRelationDeleteCascade (4096) become ON UPDATE/DELETE CASCADE.
using System;
using System.Collections.Generic;
using AccessEngine.OleDb;
using Mono.Data.Sqlite;

namespace dao
{
	public class DBEngineClass
	{
		public Database OpenDatabase( string name, object options, object readOnly, object connect )
		{
			if( !System.IO.File.Exists( name ) )
				throw new System.IO.FileNotFoundException( "Could not find file '" + name + "'." );
			return new Database( name );
		}
	}

	public class Database
	{
		private readonly string m_Path;
		internal Database( string path ) { m_Path = path; }

		internal T Use<T>( Func<SqliteConnection, T> work )
		{
			using( SqliteConnection connection = Jet.Open( m_Path ) )
				return work( connection );
		}

		public Relations Relations { get { return new Relations( this ); } }
		public Relation CreateRelation( object name, object table, object foreignTable, object attributes ) { return new Relation(); }
		// Each use opens and closes its own connection, so nothing stays open to close.
		public void Close() { }
	}

	public class Relations
	{
		private readonly Database m_Database;
		internal Relations( Database database ) { m_Database = database; }

		public Relation this[string name]
		{
			get
			{
				Relation rel = m_Database.Use( c =>
				{
					List<string> tables = new List<string>();
					using( SqliteCommand command = new SqliteCommand( "SELECT name FROM sqlite_master WHERE type='table'", c ) )
					using( SqliteDataReader r = command.ExecuteReader() )
						while( r.Read() )
							tables.Add( r.GetString( 0 ) );
					foreach( string t in tables )
					{
						System.Text.RegularExpressions.Match m = ADOX.Relations.Find( c, t, name );
						if( m != null )
							return new Relation { Name = m.Groups[1].Value, ForeignTable = t, Table = m.Groups[3].Value };
					}
					return null;
				} );
				if( rel == null )
					throw new InvalidOperationException( "Item not found in this collection." );
				return rel;
			}
		}

		public void Append( Relation rel )
		{
			Field f = rel.Fields[0];
			m_Database.Use( c =>
			{
				ADOX.Relations.Append( c, rel.Name, rel.ForeignTable, f.ForeignName, rel.Table, f.Name,
					(rel.Attributes & 256) != 0, (rel.Attributes & 4096) != 0 );
				return 0;
			} );
		}
	}

	public class Relation
	{
		private readonly Fields m_Fields = new Fields();
		public string Name { get; set; }
		public string Table { get; set; }
		public string ForeignTable { get; set; }
		public int Attributes { get; set; }
		public Fields Fields { get { return m_Fields; } }
		public Field CreateField( object name, object type, object size ) { return new Field { Name = (string)name }; }
	}

	public class Fields : List<Field>
	{
		public void Append( Field field ) { Add( field ); }
	}

	public class Field
	{
		public string Name { get; set; }
		public string ForeignName { get; set; }
	}
}
