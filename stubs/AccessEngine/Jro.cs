// Stand-in for JRO (Microsoft Jet and Replication Objects, COM): the Replica members that EEGDatabase calls, over
// the SQLite file of the Access engine stand-in. PRAGMA user_version marks the replica type (1 design master,
// 2 full, 3 partial). A replica is a copy of the file; a partial one keeps the rows its filters pass. Synchronizing
// exchanges rows by primary key: rows the other side lacks are added, and where both hold a row the one with the
// later DateModified wins; a partial replica is only sent rows it already holds. Deletions are not carried over.
using System;
using System.Collections.Generic;
using System.IO;
using AccessEngine.OleDb;
using Mono.Data.Sqlite;

namespace JRO
{
	public enum ReplicaTypeEnum { jrRepTypeNotReplicable = 0, jrRepTypeDesignMaster = 1, jrRepTypeFull = 2, jrRepTypePartial = 3 }
	public enum VisibilityEnum { jrRepVisibilityGlobal = 1 }
	public enum UpdatabilityEnum { jrRepUpdFull = 0 }
	public enum FilterTypeEnum { jrFilterTypeTable = 1, jrFilterTypeRelationship = 2 }
	public enum SyncTypeEnum { jrSyncTypeImpExp = 3 }
	public enum SyncModeEnum { jrSyncModeDirect = 2 }

	public class Replica
	{
		private string m_Path;
		private readonly Filters m_Filters = new Filters();

		public void let_ActiveConnection( string connection ) { m_Path = Jet.Option( connection, "data source" ); }
		public Filters Filters { get { return m_Filters; } }
		/// <summary>
		/// A fixed 100 in this stub, whatever priority CreateReplica was given, unlike JRO, which
		/// reads the replica's own priority.
		/// </summary>
		public int Priority { get { return 100; } }
		public ReplicaTypeEnum ReplicaType { get { return (ReplicaTypeEnum)Use( m_Path, c => Scalar( c, "PRAGMA user_version" ) ); } }

		public void MakeReplicable( string connection, bool columnTracking )
		{
			// Only the replica type mark is set here and columnTracking is ignored, whereas JRO
			// adds its replication system tables and fields to the file.
			Use( Jet.Option( connection, "data source" ), c => Jet.Exec( c, "PRAGMA user_version=1" ) );
		}

		public void CreateReplica( string replicaName, string description, ReplicaTypeEnum replicaType, VisibilityEnum visibility, int priority, UpdatabilityEnum updatability )
		{
			// Description, visibility, priority and updatability are ignored in this stub, while
			// JRO stores them with the new replica.
			File.Copy( m_Path, replicaName );
			Use( replicaName, c =>
			{
				Jet.Exec( c, "PRAGMA user_version=" + (int)replicaType );
				if( replicaType == ReplicaTypeEnum.jrRepTypePartial )
					foreach( string t in TableNames( c, "main" ) )
						Jet.Exec( c, "DELETE FROM [" + t + "]" );
				return 0;
			} );
		}

		/// <summary>Refills this partial replica from the full one: table filters first, then the relationship filters.</summary>
		public void PopulatePartial( string fullReplica )
		{
			Use( m_Path, c =>
			{
				Jet.Exec( c, "PRAGMA foreign_keys=OFF" );
				Jet.Exec( c, "ATTACH DATABASE ? AS source", fullReplica );
				foreach( string t in TableNames( c, "main" ) )
					Jet.Exec( c, "DELETE FROM main.[" + t + "]" );
				foreach( FilterTypeEnum type in new FilterTypeEnum[] { FilterTypeEnum.jrFilterTypeTable, FilterTypeEnum.jrFilterTypeRelationship } )
					foreach( Filter f in m_Filters )
						if( f.Type == type )
						{
							string where = f.Criteria == "" ? "1" : f.Criteria;
							if( type == FilterTypeEnum.jrFilterTypeRelationship )
							{
								System.Text.RegularExpressions.Match m = ADOX.Relations.Find( c, f.TableName, f.Criteria );
								if( m == null )
									throw new InvalidOperationException( "Relationship '" + f.Criteria + "' not found." );
								where = "[" + m.Groups[2].Value + "] IN (SELECT [" + m.Groups[4].Value + "] FROM main.[" + m.Groups[3].Value + "])";
							}
							Jet.Exec( c, "INSERT INTO main.[" + f.TableName + "] SELECT * FROM source.[" + f.TableName + "] WHERE " + where );
						}
				Jet.Exec( c, "DETACH DATABASE source" );
				return 0;
			} );
		}

		public void Synchronize( string target, SyncTypeEnum syncType, SyncModeEnum syncMode )
		{
			// The sync type and mode are ignored here, so every call is a two-way direct exchange,
			// whereas JRO honours import-only, export-only and indirect modes.
			Use( m_Path, c =>
			{
				Jet.Exec( c, "PRAGMA foreign_keys=OFF" );
				Jet.Exec( c, "ATTACH DATABASE ? AS other", target );
				bool partial = Scalar( c, "PRAGMA other.user_version" ) == (int)ReplicaTypeEnum.jrRepTypePartial;
				List<string> theirs = TableNames( c, "other" );
				foreach( string t in TableNames( c, "main" ) )
				{
					if( !theirs.Contains( t ) )
						continue;
					string key = null;
					bool dated = false;
					using( SqliteCommand command = new SqliteCommand( "PRAGMA main.table_info([" + t + "])", c ) )
					using( SqliteDataReader r = command.ExecuteReader() )
						while( r.Read() )
						{
							if( Convert.ToInt32( r.GetValue( 5 ) ) == 1 ) key = r.GetString( 1 );
							dated |= r.GetString( 1 ) == "DateModified";
						}
					if( key == null )
						continue;
					Copy( c, "other", "main", t, key, dated, false );
					Copy( c, "main", "other", t, key, dated, partial );
				}
				Jet.Exec( c, "DETACH DATABASE other" );
				return 0;
			} );
		}

		private static void Copy( SqliteConnection c, string from, string to, string table, string key, bool dated, bool onlyHeld )
		{
			string match = " FROM " + to + ".[" + table + "] y WHERE y.[" + key + "]=x.[" + key + "]";
			string newer = dated ? "x.DateModified > (SELECT y.DateModified" + match + ")" : "0";
			Jet.Exec( c, "INSERT OR REPLACE INTO " + to + ".[" + table + "] SELECT * FROM " + from + ".[" + table + "] x WHERE "
				+ (onlyHeld ? newer : "NOT EXISTS (SELECT 1" + match + ") OR " + newer) );
		}

		private static List<string> TableNames( SqliteConnection c, string schema )
		{
			List<string> names = new List<string>();
			using( SqliteCommand command = new SqliteCommand( "SELECT name FROM " + schema + ".sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%'", c ) )
			using( SqliteDataReader r = command.ExecuteReader() )
				while( r.Read() )
					names.Add( r.GetString( 0 ) );
			return names;
		}

		private static int Scalar( SqliteConnection c, string sql )
		{
			using( SqliteCommand command = new SqliteCommand( sql, c ) )
				return Convert.ToInt32( command.ExecuteScalar() );
		}

		private static int Use( string path, Func<SqliteConnection, int> work )
		{
			if( !File.Exists( path ) )
				throw new FileNotFoundException( "Could not find file '" + path + "'." );
			using( SqliteConnection connection = Jet.Open( path ) )
				return work( connection );
		}
	}

	public class Filters : List<Filter>
	{
		public void Append( string tableName, FilterTypeEnum filterType, string filterCriteria )
		{
			Add( new Filter { TableName = tableName, Type = filterType, Criteria = filterCriteria ?? "" } );
		}
	}

	public class Filter
	{
		public string TableName { get; set; }
		public FilterTypeEnum Type { get; set; }
		public string Criteria { get; set; }
	}
}
