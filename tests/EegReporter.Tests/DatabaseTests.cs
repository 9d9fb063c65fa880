/*
 * Tests the report database layer against throwaway database files, each test building a fresh
 * schema file, opening it through DatabaseImpl and checking results with raw SQL reads. Exec and
 * Value are the shared helpers: Exec writes through QueryImpl with positional parameters, and
 * Value reads back the first column of the first row. TransactionImpl tests follow a fixed order:
 * begin on a key, read or edit, then Commit before the lock columns show as released. xUnit makes
 * one instance per test and calls Dispose afterwards, so each test's temporary files are removed
 * when it ends.
 */
using System;
using System.Collections;
using System.IO;
using AccessEngine.OleDb;
using EEGDatabase;
using Xunit;

namespace EegReporter.Tests
{
	/// <summary>
	/// The report database's jobs through DatabaseImpl, on SQLite files made from EEGDatabase/schema/EEGReports.sql.
	/// </summary>
	public class DatabaseTests : IDisposable
	{
		/// <summary>
		/// Every path handed out by TempPath, including files never created, so Dispose can remove
		/// them all.
		/// </summary>
		private readonly ArrayList m_Files = new ArrayList();

		public void Dispose()
		{
			// File.Delete does not throw for a path that was never created, such as the
			// missing-database path or an unused replica path.
			foreach( string f in m_Files )
				File.Delete( f );
		}

		private string TempPath()
		{
			// A fresh GUID per call keeps parallel tests and repeated runs from sharing a file.
			string path = Path.Combine( Path.GetTempPath(), "eeg" + Guid.NewGuid().ToString( "N" ) + ".mdb" );
			// The path is recorded before any file exists, so cleanup covers files created later
			// by the code under test.
			m_Files.Add( path );
			return path;
		}

		/// <summary>A database file made from the schema, as README says (sqlite3 file &lt; EEGReports.sql).</summary>
		private string NewDatabaseFile()
		{
			return TestData.NewDatabase( TempPath() );
		}

		private DatabaseImpl OpenDatabase( string path )
		{
			// Constructing DatabaseImpl does not open anything; the assert makes any test fail
			// early if the connection cannot open.
			DatabaseImpl db = new DatabaseImpl( path );
			Assert.True( db.OpenConnection() );
			return db;
		}

		/// <summary>Runs sql, its @ parameters taking values in order.</summary>
		private static void Exec( DatabaseImpl db, string sql, params object[] values )
		{
			QueryImpl q = db.NewQuery( sql );
			// Statements without values run directly; with values the command must be created
			// first so parameters can be attached.
			if( values.Length == 0 )
				Assert.True( q.ExecSQL() );
			else
			{
				q.CreateCommand();
				// Every parameter is named @p and typed VarChar, so values bind by position, not
				// by the names in the SQL; DateTime and int values go through the same path.
				foreach( object value in values )
					q.DBCommand.Parameters.Add( "@p", OleDbType.VarChar ).Value = value;
				Assert.True( q.ExecCommand() );
			}
			// Closing each query keeps statements from holding the file while later steps or other
			// connections use it.
			q.Close();
		}

		private static string Value( DatabaseImpl db, string sql )
		{
			QueryImpl q = db.NewQuery( sql );
			Assert.True( q.Open() );
			// An empty result comes back as null rather than failing, and only column 0 is read,
			// so callers concatenate several columns into one string with ||.
			string value = q.EOF ? null : q.Field( 0 );
			q.Close();
			return value;
		}

		private static void AddReport( DatabaseImpl db, string eeg, string name )
		{
			// One fixed modification time for both rows, so archive and alpha rows of a report
			// match.
			DateTime modified = new DateTime( 2026, 1, 2, 10, 0, 0 );
			Exec( db, "INSERT INTO tblArchive (EEG, NAME, DateModified) VALUES (@EEG, @NAME, @DateModified)", eeg, name, modified );
			// The tblAlpha row gives later tests a child row to check cascades, joins and replica
			// filtering against.
			Exec( db, "INSERT INTO tblAlpha (EEG, AlphaAmount, DateModified) VALUES (@EEG, 'frequent', @DateModified)", eeg, modified );
		}

		[Fact]
		public void OpensSharedAndExclusiveWithTheVersionCheck()
		{
			string path = NewDatabaseFile();
			DatabaseImpl db = OpenDatabase( path );
			// A freshly built schema reports version 3.1, which the replica test later expects to
			// be copied too.
			Assert.Equal( new Version( 3, 1 ), db.CheckDatabaseVersion() );
			db.CloseConnection();

			// Reopening the same object exclusively after CloseConnection shows a DatabaseImpl can
			// be reused across connections.
			Assert.True( db.OpenConnectionExclusive() );
			Assert.Equal( db.Version, db.CheckDatabaseVersion() );
			DatabaseImpl other = new DatabaseImpl( path );
			// While the exclusive connection is held, a second DatabaseImpl on the same file
			// cannot open; once it is closed the same object succeeds.
			Assert.False( other.OpenConnection() );
			db.CloseConnection();
			Assert.True( other.OpenConnection() );
			other.CloseConnection();

			DatabaseImpl missing = new DatabaseImpl( TempPath() );
			// A path with no file is not created on open: OpenConnection returns false and keeps
			// the error in Exception.
			Assert.False( missing.OpenConnection() );
			Assert.NotNull( missing.Exception );
		}

		[Fact]
		public void VersionCheckStampsADatabaseWithoutVersionAsOne()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			// With the version column gone, CheckDatabaseVersion treats the database as 1.0 and
			// writes "1.0" back, which the next read shows.
			Exec( db, "ALTER TABLE tblDefaults DROP COLUMN DatabaseVersion" );
			Assert.Equal( new Version( 1, 0 ), db.CheckDatabaseVersion() );
			Assert.Equal( "1.0", Value( db, "SELECT DatabaseVersion FROM tblDefaults" ) );
			// a version column left empty
			Exec( db, "UPDATE tblDefaults SET DatabaseVersion=NULL" );
			Assert.Equal( new Version( 1, 0 ), db.CheckDatabaseVersion() );
			db.CloseConnection();
		}

		[Fact]
		public void UpgradeRebuildsTheRelationsAndStampsTheVersion()
		{
			string path = NewDatabaseFile();
			DatabaseImpl db = OpenDatabase( path );
			// Stamping 3.0 makes UpgradeDatabaseVersion run its steps for a database older than
			// db.Version.
			Exec( db, "UPDATE tblDefaults SET DatabaseVersion='3.0'" );
			AddReport( db, "E1", "Doe^Jane" );
			// an old report memo whose text starts without a FINDINGS heading
			Exec( db, "ALTER TABLE tblArchive ADD memEEGReport NTEXT" );
			// The memo holds one findings line, then a CONCLUSION: heading.
			Exec( db, "UPDATE tblArchive SET memEEGReport='Normal waking record.\r\nCONCLUSION: Normal EEG'" );
			Assert.Equal( "OK", db.UpgradeDatabaseVersion() );
			Assert.Equal( db.Version, db.CheckDatabaseVersion() );
			// The upgrade splits the memo at the heading: text before it becomes Findings, text
			// after it becomes Conclusion, with the line break and heading dropped.
			Assert.Equal( "Normal waking record.|Normal EEG", Value( db, "SELECT Findings || '|' || Conclusion FROM tblArchive" ) );
			Assert.True( DatabaseUtil.DeleteFromTable( db, "tblArchive", "EEG='E1'" ) );
			// Deleting the archive row also removed its tblAlpha row, so the rebuilt relation
			// cascades deletes.
			Assert.Equal( "0", Value( db, "SELECT count(*) FROM tblAlpha" ) );

			// a relation made with rules that do not cascade
			Exec( db, "CREATE TABLE tblP (EEG VARCHAR(50) PRIMARY KEY)" );
			Exec( db, "CREATE TABLE tblC (EEG VARCHAR(50))" );
			// Rule arguments of 0 and 0 give a plain relation; a null return means no error.
			Assert.Null( new DBRelations_VB.DBRelations().DAOCreateRelationship( path, "tblPtblC", "tblC", "tblP", "EEG", 0, 0 ) );
			// The child's stored SQL ends at the REFERENCES clause, with no ON DELETE or ON UPDATE
			// rule after it.
			Assert.EndsWith( "REFERENCES tblP (EEG))", Value( db, "SELECT sql FROM sqlite_master WHERE name='tblC'" ) );
			db.CloseConnection();
		}

		[Fact]
		public void RecordLockTransactionReadsEditsSavesAndReleases()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			AddReport( db, "E1", "Doe^Jane" );

			TransactionImpl t = new TransactionImpl( db );
			Assert.True( t.BeginTransaction( "tblArchive", "EEG", "E1" ) );
			// An unlocked existing record is taken by this user: the count goes from 0 to 1 and
			// the user name is stored with the lock GUID after a "<>" separator.
			Assert.Equal( RecordStatusEnum.LockedByThisUser, t.RecordStatus.RecordStatusEnum );
			Assert.Equal( "1", Value( db, "SELECT AccessCount FROM tblArchive WHERE EEG='E1'" ) );
			Assert.Equal( Environment.UserName + "<>" + t.RecordStatus.LockGuid, Value( db, "SELECT CurrentUserName FROM tblArchive WHERE EEG='E1'" ) );

			t.CommandText = "SELECT * FROM tblArchive WHERE EEG='E1'";
			Assert.True( t.FillDataSet( "Archive" ) );
			Assert.Equal( "Doe^Jane", t.StringByName( "NAME" ) );
			Assert.True( t.PutStringByName( "NAME", "Doe^John" ) );
			// Edits made in the DataSet reach the file only through UpdateDataSource.
			Assert.True( t.UpdateDataSource( "Archive" ) );
			Assert.Equal( "Doe^John", Value( db, "SELECT NAME FROM tblArchive WHERE EEG='E1'" ) );

			// The Access-style #...# date literal is accepted, and the read below returns it as
			// the matching DateTime.
			t.CommandText = "UPDATE tblArchive SET Findings='Normal', DateModified=#12/13/2026 10:05:00 PM# WHERE EEG='E1'";
			Exception e = null;
			// The return value is the number of rows changed, here the single E1 row.
			Assert.Equal( 1, t.ExecuteNonQuery( DateTime.MinValue, ref e ) );
			t.CommandText = "SELECT Findings, DateModified FROM tblArchive WHERE EEG='E1'";
			Assert.True( t.ExecuteReader() );
			Assert.Equal( new DateTime( 2026, 12, 13, 22, 5, 0 ), t.DateTimeByName( "DateModified" ) );
			t.CloseReader();

			// Commit releases the lock: the count drops back to 0 and the user name is reset to a
			// single space, not NULL or empty.
			t.Commit();
			Assert.Equal( "0", Value( db, "SELECT AccessCount FROM tblArchive WHERE EEG='E1'" ) );
			Assert.Equal( " ", Value( db, "SELECT CurrentUserName FROM tblArchive WHERE EEG='E1'" ) );
			t.Close();

			// A record another user holds is opened for review: only the count rises, and the owner stays.
			Exec( db, "UPDATE tblArchive SET AccessCount=1, CurrentUserName='nurse<>abc', CurrentUserMachine='ward3' WHERE EEG='E1'" );
			TransactionImpl viewer = new TransactionImpl( db );
			Assert.True( viewer.BeginTransaction( "tblArchive", "EEG", "E1" ) );
			Assert.Equal( RecordStatusEnum.LockedByOtherUser, viewer.RecordStatus.RecordStatusEnum );
			// The stored "nurse<>abc" is split at "<>", so only the part before it is reported as
			// the holder's name.
			Assert.Equal( "nurse", viewer.RecordStatus.CurrentUserName );
			Assert.Equal( "ward3", viewer.RecordStatus.CurrentUserMachine );
			Assert.Equal( "2", Value( db, "SELECT AccessCount FROM tblArchive WHERE EEG='E1'" ) );
			// Commit here only lowers the count from 2 to 1 and leaves the other user's name in
			// place.
			viewer.Commit();
			Assert.Equal( "1", Value( db, "SELECT AccessCount FROM tblArchive WHERE EEG='E1'" ) );
			Assert.Equal( "nurse<>abc", Value( db, "SELECT CurrentUserName FROM tblArchive WHERE EEG='E1'" ) );

			// A report not yet archived may be started: its status says so.
			TransactionImpl blank = new TransactionImpl( db );
			// Beginning on a key with no row still succeeds; the status, not the return value,
			// tells the caller the record is absent.
			Assert.True( blank.BeginTransaction( "tblArchive", "EEG", "E9" ) );
			Assert.Equal( RecordStatusEnum.NotExist, blank.RecordStatus.RecordStatusEnum );
			db.CloseConnection();
		}

		[Fact]
		public void JoinedReportFindsItsRecordUnderTheArchiveName()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			AddReport( db, "E1", "Doe^Jane" );
			TransactionImpl t = new TransactionImpl( db );
			t.CommandText = "SELECT tblArchive.*, tblAlpha.* FROM tblArchive, tblAlpha WHERE tblArchive.EEG='E1' AND tblAlpha.EEG='E1'";
			Assert.True( t.FillDataSet( "EEG" ) );
			// The DataSet was filled under the name "EEG", yet the lookup by table name tblArchive
			// finds the row; the value is passed as a quoted SQL literal.
			Assert.True( t.ExistsInDataSet( "tblArchive", "EEG", "'E1'" ) );
			Assert.False( t.ExistsInDataSet( "tblArchive", "EEG", "'E2'" ) );
			// A column from the second joined table is read by name as well.
			Assert.Equal( "frequent", t.StringByName( "AlphaAmount" ) );
			db.CloseConnection();
		}

		[Fact]
		public void DLookupAndFirstUnusedID()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			Assert.Equal( 1, db.GetFirstUnusedID( "tblReaders", "ReaderNumber" ) );
			foreach( int n in new int[] { 1, 2, 4 } )
				Exec( db, "INSERT INTO tblReaders (ReaderNumber, ReaderLastName) VALUES (@n, @name)", n, "R" + n );
			// With numbers 1, 2 and 4 taken, the lowest free number is 3; an empty table gives 1.
			Assert.Equal( 3, db.GetFirstUnusedID( "tblReaders", "ReaderNumber" ) );

			Assert.Equal( 4, db.DLookup( "ReaderNumber", "tblReaders", "ReaderLastName='R4'" ) );
			// No matching row gives 0 rather than an error.
			Assert.Equal( 0, db.DLookup( "ReaderNumber", "tblReaders", "ReaderLastName='none'" ) );
			Assert.Equal( 7, db.DLookup( "ReaderNumber", "tblReaders", null ) );
			// DLookupStr joins every matching value with ";", and the criteria text may carry an
			// ORDER BY after the condition.
			Assert.Equal( "1;2;4", db.DLookupStr( "ReaderNumber", "tblReaders", "ReaderNumber>0 ORDER BY ReaderNumber" ) );
			Assert.Equal( -1, db.DLookup( "SecondReaderNumberDefault", "tblDefaults", null ) );
			db.CloseConnection();
		}

		[Fact]
		public void RepairAllTablesClearsEveryLock()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			AddReport( db, "E1", "Doe^Jane" );
			Exec( db, "INSERT INTO tblPhysicians (PhysicianKey, LastName) VALUES (1, 'House')" );
			Exec( db, "INSERT INTO tblCombo (FrmName, ComboName, Item, Badness) VALUES ('Alpha', 'Amount', 'rare', 0)" );
			foreach( string t in new string[] { "tblArchive", "tblPhysicians", "tblCombo" } )
				Exec( db, "UPDATE " + t + " SET AccessCount=3, CurrentUserName='nurse<>abc', CurrentUserMachine='ward3'" );

			// Each table tried here had a lock set with a count of 3 and a named holder.
			Assert.True( db.RepairAllTables() );
			foreach( string t in new string[] { "tblArchive", "tblPhysicians", "tblCombo" } )
				Assert.Equal( "0| | ", Value( db, "SELECT AccessCount || '|' || CurrentUserName || '|' || CurrentUserMachine FROM " + t ) );
			db.CloseConnection();
		}

		[Fact]
		public void DroppingATableThatIsGoneCountsAsDone()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			// DeleteTable returns true for a table the schema does not have.
			Assert.True( db.DeleteTable( "tblID" ) );
			db.CloseConnection();
		}

		[Fact]
		public void TableUpgradeAddsTheLockColumns()
		{
			DatabaseImpl db = OpenDatabase( NewDatabaseFile() );
			// A column that does not exist gives a FieldAttributes whose Name is empty.
			Assert.Equal( "", new FieldAttributes( db, "tblInstitutions", "AccessCount" ).Name );
			// A null return means the upgrade succeeded; afterwards the table has the lock columns
			// with the size and date type checked below.
			Assert.Null( db.UpgradeTableForTransactions( "tblInstitutions" ) );
			FieldAttributes user = new FieldAttributes( db, "tblInstitutions", "CurrentUserName" );
			Assert.Equal( "CurrentUserName", user.Name );
			Assert.Equal( 96, user.Size );
			Assert.Equal( ADOX.DataTypeEnum.adDate, new FieldAttributes( db, "tblInstitutions", "DateModified" ).DataType );
			db.CloseConnection();
		}

		[Fact]
		public void PartialReplicaKeepsTheChosenReports()
		{
			string path = NewDatabaseFile();
			DatabaseImpl db = OpenDatabase( path );
			AddReport( db, "E1", "Doe^Jane" );
			AddReport( db, "O'Neil", "O'Neil^Pat" );
			string replicaPath = TempPath();
			ArrayList chosen = new ArrayList();
			chosen.Add( new CEEGRecord( "O'Neil", "O'Neil^Pat", "", "", DateTime.Now, DateTime.Now ) );
			Exception ex;

			// while another user writes, the database cannot be made replicable; it stays connected
			OleDbConnection other = new OleDbConnection( "Data Source=" + path );
			other.Open();
			new OleDbCommand( "BEGIN", other ).ExecuteNonQuery();
			new OleDbCommand( "UPDATE tblDefaults SET DatabaseVersion='3.1'", other ).ExecuteNonQuery();
			// The failed attempt leaves db connected and both reports in place, as the next two
			// checks show.
			Assert.False( db.CreateReplica( replicaPath, ReplicaTypeEnum.Full, null, out ex ) );
			other.Close();
			Assert.Equal( System.Data.ConnectionState.Open, db.Connection.State );
			Assert.Equal( "2", Value( db, "SELECT count(*) FROM tblArchive" ) );
			// The chosen key contains a quote, so the partial copy must handle quoted values when
			// it filters rows.
			Assert.True( db.CreateReplica( replicaPath, ReplicaTypeEnum.Partial, chosen, out ex ), "" + ex );

			DatabaseImpl replica = OpenDatabase( replicaPath );
			// Only the chosen report and its tblAlpha row reach the replica, while the version and
			// every tblPhrasesMap row are copied in full.
			Assert.Equal( "O'Neil|1", Value( replica, "SELECT group_concat(EEG) || '|' || count(*) FROM tblArchive" ) );
			Assert.Equal( "O'Neil", Value( replica, "SELECT group_concat(EEG) FROM tblAlpha" ) );
			Assert.Equal( "3.1", Value( replica, "SELECT DatabaseVersion FROM tblDefaults" ) );
			Assert.Equal( "30", Value( replica, "SELECT count(*) FROM tblPhrasesMap" ) );
			replica.CloseConnection();

			// The newer modification time marks the change that synchronization carries to the
			// replica.
			Exec( db, "UPDATE tblArchive SET NAME='Changed', DateModified=#1/5/2026 10:00:00 AM#" );
			Assert.True( db.SynchonizeWithReplica( replicaPath, out ex ), "" + ex );
			Assert.True( replica.OpenConnection() );
			// Synchronizing updates the chosen report's name but adds no unchosen report, so the
			// replica still has one row.
			Assert.Equal( "Changed|1", Value( replica, "SELECT group_concat(NAME) || '|' || count(*) FROM tblArchive" ) );
			replica.CloseConnection();
			db.CloseConnection();
		}
	}
}
