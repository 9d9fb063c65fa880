#pragma warning disable 1591

namespace Microsoft.Office.Interop.Word
{

	/// <summary>
	/// A span of document content between two character positions. Text reads or replaces
	/// everything in it, and Words, Characters and Bookmarks return collections scoped to that same
	/// span.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("0002095E-0000-0000-C000-000000000046")]
	public interface Range
	{
		/// <summary>
		/// DispId 0 makes Text the range's default value; the setter marshals the managed string to
		/// a BSTR, and assigning it replaces the span's content.
		/// </summary>
		System.String Text
		{
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
			[System.Runtime.InteropServices.DispId(0)]
			[param: System.Runtime.InteropServices.In()]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Start and End are character offsets into the document, and writing either one moves that
		/// edge of the range. For example, Start 10 and End 15 cover five characters.
		/// </summary>
		System.Int32 Start
		{
			[System.Runtime.InteropServices.DispId(3)]
			
			get;
			[System.Runtime.InteropServices.DispId(3)]
			[param: System.Runtime.InteropServices.In()]
			
			set;
		}

		System.Int32 End
		{
			[System.Runtime.InteropServices.DispId(4)]
			
			get;
			[System.Runtime.InteropServices.DispId(4)]
			[param: System.Runtime.InteropServices.In()]
			
			set;
		}

		/// <summary>
		/// Inserts the string at the range's end, and Word then widens the range to include the
		/// inserted text.
		/// </summary>
		[System.Runtime.InteropServices.DispId(104)]
		void InsertAfter([System.Runtime.InteropServices.In()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Text);

		/// <summary>
		/// Unit and Count are ref object VARIANTs marked Optional, so a caller can pass
		/// System.Reflection.Missing.Value to leave either unset. The Int32 result is Word's count
		/// of deleted units.
		/// </summary>
		[System.Runtime.InteropServices.DispId(127)]
		System.Int32 Delete([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref System.Object Unit, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref System.Object Count);

		Words Words
		{
			[System.Runtime.InteropServices.DispId(51)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		Characters Characters
		{
			[System.Runtime.InteropServices.DispId(53)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		Bookmarks Bookmarks
		{
			[System.Runtime.InteropServices.DispId(75)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Reads or sets the highlight with a WdColorIndex; wdNoHighlight (0) clears it.
		/// </summary>
		WdColorIndex HighlightColorIndex
		{
            [System.Runtime.InteropServices.DispId(301)]

            get;
            [System.Runtime.InteropServices.DispId(301)]
            [param: System.Runtime.InteropServices.In()]

            set;
		}

		System.Int32 BookmarkID
		{
			[System.Runtime.InteropServices.DispId(308)]
			
			get;
		}

		/// <summary>
		/// IndexerName gives this C# indexer the metadata name Information, so
		/// range[someWdInformation] dispatches to Word's Information property. The VARIANT comes
		/// back as object, so the caller casts it to whatever the requested kind yields.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Information")]
		System.Object this[[System.Runtime.InteropServices.In()] WdInformation Type]
		{
			[System.Runtime.InteropServices.DispId(313)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
			
			get;
		}

	}
	/// <summary>
	/// Declares only Count, with enumeration through IEnumerable, so revisions are walked with
	/// foreach rather than by index.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("00020980-0000-0000-C000-000000000046")]
	[System.Reflection.DefaultMember("Item")]
	public interface Revisions : System.Collections.IEnumerable
	{
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(1)]
			
			get;
		}

	}
	/// <summary>
	/// DefaultMember Range makes the row's Range its default value. Delete removes the row from its
	/// table, so later rows renumber: deleting row 2 of 5 turns old row 3 into row 2. Loops that
	/// delete rows therefore run from Count down to 1.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Reflection.DefaultMember("Range")]
	[System.Runtime.InteropServices.Guid("00020950-0000-0000-C000-000000000046")]
	public interface Row
	{
		Range Range
		{
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		Cells Cells
		{
			[System.Runtime.InteropServices.DispId(100)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

		[System.Runtime.InteropServices.DispId(200)]
		void Delete();

	}
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("0002094C-0000-0000-C000-000000000046")]
	public interface Rows : System.Collections.IEnumerable
	{
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(2)]
			
			get;
		}

		/// <summary>
		/// Typed as Int32 rather than bool, so the value read back is a number and has to be
		/// compared as one.
		/// </summary>
		System.Int32 AllowBreakAcrossPages
		{
			[System.Runtime.InteropServices.DispId(3)]
			
			get;
			[System.Runtime.InteropServices.DispId(3)]
			[param: System.Runtime.InteropServices.In()]
			set;
		}

		/// <summary>
		/// Word collections are indexed from 1, so valid indexes run from 1 to Count. In a 4-row
		/// table, Rows[1] is the first row and Rows[4] the last.
		/// </summary>
		Row this[[System.Runtime.InteropServices.In()] System.Int32 Index]
		{
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			
			get;
		}

	}
	/// <summary>
	/// The insertion point or highlighted span in the active window. Unlike a Range, Paste and
	/// TypeText act at this position and move it.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("00020975-0000-0000-C000-000000000046")]
	[System.Reflection.DefaultMember("Text")]
	public interface Selection
	{
		System.String Text
		{
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
			[System.Runtime.InteropServices.DispId(0)]
			[param: System.Runtime.InteropServices.In()]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// A Range holding the selected text together with its formatting. Assigning another range
		/// copies that content, formatting included, into the selection.
		/// </summary>
		Range FormattedText
		{
			[System.Runtime.InteropServices.DispId(2)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
			[System.Runtime.InteropServices.DispId(2)]
			[param: System.Runtime.InteropServices.In()]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			set;
		}

		Range Range
		{
			[System.Runtime.InteropServices.DispId(400)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}


		[System.Runtime.InteropServices.DispId(121)]
		void Paste();

		/// <summary>
		/// Moves the selection to the end of the given Unit. Extend takes WdMovementType values as
		/// a VARIANT: wdMove collapses the selection and wdExtend stretches it. The Int32 result is
		/// what Word reports for the move.
		/// </summary>
		[System.Runtime.InteropServices.DispId(505)]
		System.Int32 EndKey([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref System.Object Unit, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref System.Object Extend);

		/// <summary>
		/// Inserts the string at the selection, which ends up after the typed text.
		/// </summary>
		[System.Runtime.InteropServices.DispId(507)]
		void TypeText([System.Runtime.InteropServices.In()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] System.String Text);

	}
	/// <summary>
	/// DefaultMember Range names the table's default value; Rows is the path to its rows and then
	/// to cells.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Reflection.DefaultMember("Range")]
	[System.Runtime.InteropServices.Guid("00020951-0000-0000-C000-000000000046")]
	public interface Table
	{
		Rows Rows
		{
			[System.Runtime.InteropServices.DispId(101)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get;
		}

	}
	/// <summary>
	/// Count and the 1-based indexer support a loop from 1 to Count; for example,
	/// doc.Tables[1].Rows[2] reaches the second row of the first table.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("0002094D-0000-0000-C000-000000000046")]
	public interface Tables : System.Collections.IEnumerable
	{
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(2)]
			
			get;
		}

		Table this[[System.Runtime.InteropServices.In()] System.Int32 Index]
		{
			[System.Runtime.InteropServices.DispId(0)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			
			get;
		}

	}
	/// <summary>
	/// Settings of the window view. DefaultMember Type makes the view kind its default value, while
	/// ShowBookmarks and TableGridlines change only what is drawn on screen.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.TypeIdentifier()]
	[System.Runtime.InteropServices.Guid("000209A5-0000-0000-C000-000000000046")]
	[System.Reflection.DefaultMember("Type")]
	public interface View
	{
		bool ShowBookmarks
		{
			[System.Runtime.InteropServices.DispId(22)]
			
			get;
			[System.Runtime.InteropServices.DispId(22)]
			[param: System.Runtime.InteropServices.In()]
			
			set;
		}

		bool TableGridlines
		{
			[System.Runtime.InteropServices.DispId(25)]
			
			get;
			[System.Runtime.InteropServices.DispId(25)]
			[param: System.Runtime.InteropServices.In()]
			
			set;
		}

		WdViewType Type
		{
			[System.Runtime.InteropServices.DispId(0)]
			
			get;
			[System.Runtime.InteropServices.DispId(0)]
			[param: System.Runtime.InteropServices.In()]
			set;
		}

	}
	/// <summary>
	/// wdAuto and wdNoHighlight both equal 0, so turning 0 back into a name may give either one.
	/// wdByAuthor is -1, which lies outside the 0 to 16 colour range.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdColorIndex")]
	public enum WdColorIndex
	{

		wdAuto = 0,

		wdBlack = 1,

		wdBlue = 2,

		wdTurquoise = 3,

		wdBrightGreen = 4,

		wdPink = 5,

		wdRed = 6,

		wdYellow = 7,

		wdWhite = 8,

		wdDarkBlue = 9,

		wdTeal = 10,

		wdGreen = 11,

		wdViolet = 12,

		wdDarkRed = 13,

		wdDarkYellow = 14,

		wdGray50 = 15,

		wdGray25 = 16,

		wdByAuthor = -1,

		wdNoHighlight = 0,

	}
	/// <summary>
	/// Like every enum here, this one is matched to Word's enum through the type-library GUID and
	/// full name in TypeIdentifier, so its values pass straight through as Word's integers.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdCompareTarget")]
	public enum WdCompareTarget
	{

		wdCompareTargetSelected = 0,

		wdCompareTargetCurrent = 1,

		wdCompareTargetNew = 2,

	}
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdMovementType")]
	public enum WdMovementType
	{

		wdMove = 0,

		wdExtend = 1,

	}
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdNewDocumentType")]
	public enum WdNewDocumentType
	{

		wdNewBlankDocument = 0,

		wdNewWebPage = 1,

		wdNewEmailMessage = 2,

		wdNewFrameset = 3,

		wdNewXMLDocument = 4,

	}
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdOriginalFormat")]
	public enum WdOriginalFormat
	{

		wdWordDocument = 0,

		wdOriginalDocumentFormat = 1,

		wdPromptUser = 2,

	}
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdPrintOutRange")]
	public enum WdPrintOutRange
	{

		wdPrintAllDocument = 0,

		wdPrintSelection = 1,

		wdPrintCurrentPage = 2,

		wdPrintFromTo = 3,

		wdPrintRangeOfPages = 4,

	}
	/// <summary>
	/// The values are not sequential: 0 discards changes, -1 saves them and -2 asks the user. Pass
	/// the named member rather than a number.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdSaveOptions")]
	public enum WdSaveOptions
	{

		wdDoNotSaveChanges = 0,

		wdSaveChanges = -1,

		wdPromptToSaveChanges = -2,

	}
	/// <summary>
	/// Numbering starts at 1, so default(WdViewType), which is 0, names no view.
	/// </summary>
	[System.Runtime.InteropServices.TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdViewType")]
	public enum WdViewType
	{

		wdNormalView = 1,

		wdOutlineView = 2,

		wdPrintView = 3,

		wdPrintPreview = 4,

		wdMasterView = 5,

		wdWebView = 6,

		wdReadingView = 7,

		wdConflictView = 8,

	}
}
