using System;
using System.IO;
using System.Windows.Forms;
using AccessEngine.OleDb;
using Microsoft.Win32;
using WordReport;

namespace EegReporter.Tests
{
	/// <summary>What several test classes set up alike: a database file made from 005's schema (as README
	/// says: sqlite3 file &lt; EEGReports.sql), Word registered as its installer registers it, a test's own
	/// application data folder, and a timer that answers dialogs.</summary>
	static class TestData
	{
		public static string NewDatabase( string path )
		{
			string schema = null;
			for( DirectoryInfo d = new DirectoryInfo( AppDomain.CurrentDomain.BaseDirectory ); d != null && schema == null; d = d.Parent )
				if( File.Exists( Path.Combine( d.FullName, "EEGDatabase/schema/EEGReports.sql" ) ) )
					schema = Path.Combine( d.FullName, "EEGDatabase/schema/EEGReports.sql" );
			File.WriteAllBytes( path, new byte[0] );
			using( OleDbConnection c = new OleDbConnection( "Data Source=" + path ) )
			{
				c.Open();
				new OleDbCommand( File.ReadAllText( schema ), c ).ExecuteNonQuery();
			}
			return path;
		}

		/// <summary>Makes dir the user's application data folder (options file, report template) and Word's output
		/// folder's parent, with a database made from the schema in it; returns the database's path.</summary>
		public static string NewAppData( string dir )
		{
			Directory.CreateDirectory( dir );
			Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", dir );
			Environment.SetEnvironmentVariable( "XDG_DATA_HOME", dir );
			Environment.SetEnvironmentVariable( "WORDHOST_OUTPUT", Path.Combine( dir, "out" ) );
			return NewDatabase( Path.Combine( dir, "eeg.mdb" ) );
		}

		public static void RegisterWord()
		{
			using( RegistryKey key = Registry.ClassesRoot.CreateSubKey( "Word.Application\\CurVer" ) )
				key.SetValue( "", "Word.Application.14" );
			using( RegistryKey key = Registry.LocalMachine.CreateSubKey( ReportWordApplication.c_RootKeyWord2010 ) )
				key.SetValue( "Path", "C:\\Program Files\\Microsoft Office\\Office14\\" );
		}

		/// <summary>Starts a timer that hands each open form to answer every 50 ms, as a user answers the
		/// dialogs that a job opens; disposing it stops it.</summary>
		public static Timer AnswerDialogs( Action<Form> answer )
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form[] forms = new Form[Application.OpenForms.Count];
				((System.Collections.ICollection)Application.OpenForms).CopyTo( forms, 0 );
				foreach( Form f in forms )
					answer( f );
			};
			timer.Start();
			return timer;
		}
	}
}
