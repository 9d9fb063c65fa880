using System;
using System.IO;
using AccessEngine.OleDb;
using Microsoft.Win32;
using WordReport;

namespace EegReporter.Tests
{
	/// <summary>What several test classes set up alike: a database file made from 005's schema (as README
	/// says: sqlite3 file &lt; EEGReports.sql), and Word registered as its installer registers it.</summary>
	static class TestData
	{
		public static string NewDatabase( string path )
		{
			string schema = null;
			for( DirectoryInfo d = new DirectoryInfo( AppDomain.CurrentDomain.BaseDirectory ); d != null && schema == null; d = d.Parent )
				if( File.Exists( Path.Combine( d.FullName, "005_EEGDatabase/schema/EEGReports.sql" ) ) )
					schema = Path.Combine( d.FullName, "005_EEGDatabase/schema/EEGReports.sql" );
			File.WriteAllBytes( path, new byte[0] );
			using( OleDbConnection c = new OleDbConnection( "Data Source=" + path ) )
			{
				c.Open();
				new OleDbCommand( File.ReadAllText( schema ), c ).ExecuteNonQuery();
			}
			return path;
		}

		public static void RegisterWord()
		{
			using( RegistryKey key = Registry.ClassesRoot.CreateSubKey( "Word.Application\\CurVer" ) )
				key.SetValue( "", "Word.Application.14" );
			using( RegistryKey key = Registry.LocalMachine.CreateSubKey( ReportWordApplication.c_RootKeyWord2010 ) )
				key.SetValue( "Path", "C:\\Program Files\\Microsoft Office\\Office14\\" );
		}
	}
}
