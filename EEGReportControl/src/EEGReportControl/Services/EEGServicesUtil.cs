/*
 * Provides stateless helpers for the report control. They convert database strings to numbers,
 * dates and sex values, strip characters, and extract a picture from a stored photo buffer. They
 * also expand abbreviations in free text, convert text to sentence case, find and enable menu
 * entries by caption path, and derive a display name for an exam. Abbreviation expansion is
 * layered: ExpandAllAbbrevs walks a table of pairs and calls ExpandAbbrevs for each pair, which
 * calls FindWholeWord repeatedly. FindWholeWord in turn relies on two delimiter tests. No helper
 * keeps state between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using EEGDatabase;
using EegControls;

namespace EEGReportControl.Services
{
	//----------------------------------------------------
	// Utilities used by the EEG Report Control
	//----------------------------------------------------
	public class EEGServicesUtil
	{
		//---------------------------------------------------
		// StringToInt
		//---------------------------------------------------
		public static int StringToInt( string strValue, string strName, int dfltValue )
		{
			int retInt = 0;
			try
			{
				// Int32.Parse throws on text that is not a number and on values outside the Int32
				// range. Both cases fall to the catch below.
				retInt = Int32.Parse( strValue );
			}
			catch( Exception e )
			{
				string eMsg = "Can't convert parameter '" + strName + "=" + strValue + "' to Integer." +
					"\n\nMessage:\n" + e.ToString();
				// The failure is reported to the user in a modal dialog before the default is
				// returned. For example, "12a" for a parameter named Gain shows a warning and
				// yields dfltValue.
				MessageBox.Show( eMsg, "Convert error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				retInt = dfltValue;
			}
			return retInt;
		}

		//-------------------------------------------------------------
		// StringToDate -
		//		Convert string (from database) to DateTime structure
		//
		//		Two digit year problem-
		//		A date in the future is moved back one century.
		//-------------------------------------------------------------
		public static System.DateTime StringToDate( string strValue, System.DateTime defaultDateTime )
		{									
			System.DateTime dateTime;
			try
			{
				dateTime = System.DateTime.Parse( strValue );
			}
			catch // Time values will be invalid.  Set to default.
			{
				// The default is also checked against the current time below, so a future default
				// is shifted back as well.
				dateTime = defaultDateTime;
			}
			// A parsed date after the current moment loses one century. For example, a two-digit
			// year that parses to 2045 becomes 1945, while a date earlier than now is left as is.
			if ( dateTime > System.DateTime.Now )
			{
				dateTime = new DateTime( dateTime.Year - 100, dateTime.Month, 
					dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond );
			}
			return dateTime;
		}

		//--------------------------------------
		// SexToString
		//--------------------------------------
		public static string SexToString( TSex tSex )
		{
			// Any value other than Male or Female, including Unknown, maps to "Unknown".
			string strSex = "Unknown";
			switch ( tSex ) 
			{
				case TSex.Male: strSex = "Male"; break;
				case TSex.Female: strSex = "Female"; break;
				default: break;
			}
			return strSex;
		}
		//--------------------------------------
		// StringToSex
		//--------------------------------------
		public static TSex StringToSex( string strSex )
		{
			// Only the first character matters, case-insensitively. "Male", "m" and "MALE" all
			// give Male, and any other first character gives Unknown.
			if ( strSex == "" ) return TSex.Unknown;
			switch ( strSex.ToLower()[0] ) 
			{
				case 'm': return TSex.Male;
				case 'f': return TSex.Female;
				default: return TSex.Unknown;
			}
		}

		//----------------------------------------------
		// RemoveChars
		//		Remove specific characters from string
		//----------------------------------------------
		public static string RemoveChars( string strSou, char[] chars )
		{
			string strRplc = null;
			// Each character gets its own pass that removes every occurrence of it. For example,
			// removing '-' and ' ' from "555-12 34" gives "5551234".
			foreach( char ch in chars ) 
			{				
				strRplc = new string( ch, 1 );
				strSou = strSou.Replace( strRplc, "" );
			}
			return strSou;
		}
		//----------------------------------------------
		// RemovePunctuationChars
		//		Remove punctuation from string
		//----------------------------------------------
		public static string RemovePunctuationChars( string strSou )
		{
			// Removes hyphens, spaces, slashes, periods and commas wherever they occur, not only
			// at the ends.
			char[] chars = { '-',' ','/','.',',' };
			return RemoveChars( strSou, chars );
		}

		//-----------------------------------------------------
		// BitmapFromPhoto -
		//		Assumes photo contains full JFIF formatted data.
		//		The JPEG file is stored in strong.
		//		A JPEG file starts with two bytes - FFD8
		//		but we don't want to lose the rest of the bitmap
		//		so we find that point and ignore anything 
		//		that may follow the JPEG end tags (if any)
		//-----------------------------------------------------
		public static Bitmap BitmapFromPhoto( byte[] memBuf )
		{
			if ( memBuf == null ) return null;
			byte[] searchTarget = new byte[] { 0xFF, 0xD8 };
			// Everything before the first occurrence of the two-byte marker is skipped. When the
			// marker is absent, null is returned and no image is decoded.
			int trgPos = EEGDatabase.DatabaseUtil.IndexOfBytesInByteArray( ref memBuf, ref searchTarget, 0 );
			if ( trgPos >= 0 )
			{
				MemoryStream stream = new MemoryStream( memBuf, trgPos, memBuf.Length - trgPos );
				Bitmap bitmap;
				using ( Bitmap streamBitmap = new Bitmap( stream ) )
				{
					bitmap = new Bitmap( streamBitmap );
				}
				// Bitmap built from a stream expects the stream to stay open for its lifetime, so
				// the image is copied into an independent bitmap before the stream is closed.
				stream.Close();
				return bitmap;
			}
			else 
				return null;
		}

		//--------------------------------------------------------
		// ExpandAllAbbrevs -
		//		Replace every abbreviation with its expansion.
		//		If toSentenceCase == true convert to sentence case.
		//--------------------------------------------------------
		public static string ExpandAllAbbrevs( string str, System.Data.DataTable dataTable, bool toSentenceCase )
		{
			string strRet;
			if ( toSentenceCase )
				strRet = ToSentenceCase( str );
			else
				strRet = str;

			string strAbbrev = null;
			string strExpansion = null;
			foreach( System.Data.DataRow row in dataTable.Rows )
			{
				// Column 0 is the abbreviation and column 1 its expansion. A row left empty in
				// either column expands nothing.
				if ( row.IsNull( 0 ) || row.IsNull( 1 ) )
					continue;
				strAbbrev = (string)row.ItemArray[0];
				strExpansion = (string)row.ItemArray[1];
				// Pairs are applied in table order on the running result, so a later row can also
				// match text that an earlier expansion inserted.
				strRet = EEGServicesUtil.ExpandAbbrevs( strRet, strAbbrev.Trim(), strExpansion.Trim() );
			}
			return strRet;
		}
		//-------------------------------------------
		// ExpandAbbrevs -
		//		Replace every abbrev with expansion
		//		This could result in a loop if 
		//		the replacement text contain the abbrev.
		//-------------------------------------------
		public static string ExpandAbbrevs( string str, string abbrev, string expansion )
		{
			string strRet = str;
			// The search is not case sensitive, so "PT" also matches "pt". For example, with
			// abbrev "pt" and expansion "patient", "pt is pt." becomes "patient is patient.".
			int pos = EEGServicesUtil.FindWholeWord( strRet, abbrev, 0, false );

			while ( pos >= 0 )
			{
				strRet = strRet.Substring( 0, pos ) + expansion + strRet.Substring( pos + abbrev.Length );
				// The next search starts just past the inserted expansion, so the text just
				// substituted is not searched again in this pass.
				pos = EEGServicesUtil.FindWholeWord( strRet, abbrev, pos+expansion.Length, false );
			}
			return strRet;
		}

        //--------------------------------------------------------
		// FindWholeWord -
		//		Like string.IndexOf() except that the substring
		//		must appear to be a whole-word.
		//		No case sensitive as default.
		//--------------------------------------------------------
		private static int FindWholeWord( string where, string what, int startPos, bool caseSens )
		{
			// Both strings are upper-cased for the case-insensitive search, and positions found
			// are used as indexes into the original string.
			string wh = caseSens ? where : where.ToUpper();
			string wt = caseSens ? what : what.ToUpper();
			
			int pos = startPos;
			while ( pos < wh.Length )
			{
				pos = wh.IndexOf( wt, pos );
				if ( pos == -1 )
					return -1;
				// A match counts as a whole word only when it is at the start or follows a start
				// delimiter, and also ends the string or is followed by an end delimiter. For
				// example, searching "PT" in "OPT PT" rejects index 1 because 'O' precedes it,
				// then resumes at 3 and returns 4.
				if ( pos == 0 || IsStartDlm( wh[pos-1] ) )
				{
					if ( wh.Length == pos+wt.Length ) // at end ?
						return pos;
					if ( IsEndDlm(wh[pos+wt.Length] ) ) // at dlm ?
						return pos;
				}
				// After a rejected match the search skips the whole length of the match, not one
				// character.
				pos += wt.Length;
			}
			return -1;
		}
		//--------------------------------------
		// IsEndDlm -
		//--------------------------------------
		private static bool IsEndDlm( char ch )
		{
			// The two delimiter sets differ only in '?', which can end a word but not start one.
			if ( Char.IsWhiteSpace( ch ) || ch == ',' || ch == '.' || ch == '-' ||
				ch == ';' || ch == '?' || ch == ':' || ch == '\'' ) 
				return true;
			return false;
		}
		//--------------------------------------
		// IsStartDlm -
		//--------------------------------------
		private static bool IsStartDlm( char ch )
		{
			if ( Char.IsWhiteSpace( ch ) || ch == ',' || ch == '.' || ch == '-' ||
				ch == ';' || ch == ':' || ch == '\'' ) 
				return true;
			return false;
		}

		//-------------------------------------------------
		// ToSentenceCase - 
		//		Convert string to sentence case
		//		using heuristics.
		//-------------------------------------------------
		public static string ToSentenceCase( string src )
		{
			if ( src.Length == 0 ) return "";
			string rslt = "";
			char[] trm = { '\r', '\n', (char)7, '\t', ' ' };
			// The text is lower-cased and trimmed first, so capitals already in the input are lost
			// except where the rules below restore them.
			src = src.ToLower().Trim( trm );
			string tempStr = src.Replace( "  ", " " );
			// Replacing double spaces repeats until the length stops shrinking, so any run of
			// spaces becomes one space. Tabs and line breaks between words are kept.
			while ( tempStr.Length < src.Length )
			{
				src = tempStr;
				tempStr = src.Replace( "  ", " " );
			}
			bool bUpper = false;
			for ( int i=0; i<src.Length; i ++ )
			{
				bUpper = false;
				switch( i )
				{
					case 0: 
						bUpper = true;
						break;
					case 1: 
						if ( src[i-1] == '\'' || src[i-1] == '"' ) bUpper = true;
						break;
					default:
						if ( Char.IsWhiteSpace( src[i-1] ) )
						{
							// A character is capitalised when it follows whitespace after '.', '?'
							// or '!'. For example, "HELLO.  WORLD" becomes "Hello. World".
							if ( src[i-2] == '.' || src[i-2] == '?' || src[i-2] == '!' )
							{
								bUpper = true;
								break;
							}
						}
						if ( i>=3 )
						{
							// A character is also capitalised after an opening quote that follows
							// sentence-ending punctuation and a whitespace. In the same way, index
							// 1 is capitalised after a leading quote.
							if ( src[i-1] == '\'' || src[i-1] == '"' )
							{
								if ( Char.IsWhiteSpace( src[i-2] ) )
								{
									if ( src[i-3] == '.' || src[i-3] == '?' || src[i-3] == '!' )
									{
										bUpper = true;
									}
								}
							}
						}
						break;
					}
				if ( bUpper )
					rslt = rslt + Char.ToUpper( src[i] );
				else
					rslt = rslt + src[i];
			}
			return rslt;
		}

		//------------------------------------
		// GetMenu -
		//------------------------------------
		public static MenuItem GetMenu( Menu mainMenu, string menuItemName )
		{
			// Captions are compared exactly and case-sensitively, including any '&' mnemonic
			// marker. The first top-level match is returned.
			foreach( MenuItem menuItem in mainMenu.MenuItems )
				if ( menuItem.Text == menuItemName )
					if ( menuItem.Text == menuItemName )
						return menuItem;
			return null;
		}
		//------------------------------------
		// GetMenuItem -
		//------------------------------------
		public static MenuItem GetMenuItem( Menu mainMenu, string menuItemName, string menuSubitemName )
		{
			// If the first top-level item with that caption has no matching subitem, the search
			// goes on to later top-level items with the same caption.
			foreach( MenuItem menuItem in mainMenu.MenuItems )
				if ( menuItem.Text == menuItemName )
					foreach( MenuItem menuSubitem in menuItem.MenuItems )
						if ( menuSubitem.Text == menuSubitemName )
							return menuSubitem;
			return null;
		}
		//------------------------------------
		// GetMenuItem -
		//------------------------------------
		public static MenuItem GetMenuItem( Menu mainMenu, string menuItemName, string menuSubitemName, string menuSubitemName1 )
		{
			foreach( MenuItem menuItem in mainMenu.MenuItems )
				if ( menuItem.Text == menuItemName )
					foreach( MenuItem menuSubitem in menuItem.MenuItems )
						if ( menuSubitem.Text == menuSubitemName )
							foreach( MenuItem menuSubitem1 in menuSubitem.MenuItems )
								if ( menuSubitem1.Text == menuSubitemName1 )
									return menuSubitem1;
			return null;
		}
		//------------------------------------
		// EnableMenu -
		//------------------------------------
		public static void EnableMenu( Menu mainMenu, string menuItemName, bool enable )
		{
			MenuItem menuItem;
			// A caption path that is not found leaves the menu unchanged; the same holds for both
			// EnableMenuItem overloads.
			menuItem = GetMenu( mainMenu, menuItemName );
			if ( menuItem != null )
				menuItem.Enabled = enable;
		}
		//------------------------------------
		// EnableMenuItem -
		//------------------------------------
		public static void EnableMenuItem( Menu mainMenu, string menuItemName, string menuSubitemName, bool enable )
		{
			MenuItem menuSubItem;
			menuSubItem = GetMenuItem( mainMenu, menuItemName, menuSubitemName );
			if ( menuSubItem != null )
				menuSubItem.Enabled = enable;
		}
		//------------------------------------
		// EnableMenuItem -
		//------------------------------------
		public static void EnableMenuItem( Menu mainMenu, string menuItemName, string menuSubitemName, string menuSubitemName1, bool enable )
		{
			MenuItem menuSubItem;
			menuSubItem = GetMenuItem( mainMenu, menuItemName, menuSubitemName, menuSubitemName1 );
			if ( menuSubItem != null )
				menuSubItem.Enabled = enable;
		}

		//------------------------------------------------
		// NpaEegNameFix -
		//------------------------------------------------
		public static string NpaEegNameFix( string eegName, string examFilePath,
			string firstName, string lastName, string examDate, string examTime )
		{
			string eegNameTrim = eegName;
			// For an exam stored as "data", the name comes from the containing folder. For
			// example, examFilePath ending in "X@R17\data" gives "R17". A folder without '@', or
			// with '@' as its last character, gives lastName_firstName_examDate_examTime.
			if ( eegName == "data" ) // Awkward NPA directory structure
			{
				if ( examFilePath != "" )
				{
					string parentDirPath = System.IO.Path.GetDirectoryName( examFilePath );
					string parentDirName = System.IO.Path.GetFileNameWithoutExtension( parentDirPath );							

					int idxEegName = parentDirName.IndexOf( "@" );
					if ( idxEegName != -1 && parentDirName.Length > 1 && idxEegName < parentDirName.Length-1 )
					{
						eegNameTrim = parentDirName.Substring( idxEegName+1 );
					}
					else
					{
						eegNameTrim = lastName + "_" + firstName + "_" + examDate + "_" + examTime;		
					}
				}
				else
				{
					eegNameTrim = lastName + "_" + firstName + "_" + examDate + "_" + examTime;		
				}
			}
			else // normal
			{
				// Only the first '@' is used, so "X@R17@B" gives "R17@B". A name without '@', or
				// ending in it, is returned unchanged.
				int idxEegName = eegName.IndexOf( "@" );
				if ( idxEegName != -1 && eegName.Length > 1 && idxEegName < eegName.Length-1 )
				{
					eegNameTrim = eegName.Substring( idxEegName+1 );
				}
			}
			return eegNameTrim;
		}

	} // class EEGServicesUtil

} // namespace EEGReportControl.Services
