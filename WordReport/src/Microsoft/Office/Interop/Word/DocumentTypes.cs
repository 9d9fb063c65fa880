#pragma warning disable 1591

namespace Microsoft.Office.Interop.Word
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections;

	/// <summary>
	/// Word's application object as its coclass interface exposes it: the members 014 calls and
	/// the selection event the report engine listens to.
	/// </summary>
	[ComImport, Guid("00020970-0000-0000-C000-000000000046"), TypeIdentifier]
	public interface Application : ApplicationEvents4_Event
	{
		[DispId(6)]
		Microsoft.Office.Interop.Word.Documents Documents { [DispId(6)][return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Indexed by a WdWordDialog value, such as wdDialogFilePrint below, to reach one of Word's
		/// built-in dialogs.
		/// </summary>
		[DispId(19)]
		Microsoft.Office.Interop.Word.Dialogs Dialogs { [DispId(19)][return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Shows or hides Word's main window; the In-marked setter is the property-put under the
		/// same DispId as the getter.
		/// </summary>
		[DispId(23)]
		bool Visible { [DispId(23)] get; [DispId(23)][param: In] set; }

		/// <summary>
		/// "14.0" for Word 2010, the form the registry list of ReportWordApplication uses too.
		/// </summary>
		[DispId(24)]
		string Version { [DispId(24)][return: MarshalAs(UnmanagedType.BStr)] get; }

		/// <summary>
		/// Read and written as a BSTR; it names the printer PrintOut sends to unless PrintToFile
		/// directs the output to a file.
		/// </summary>
		[DispId(66)]
		string ActivePrinter { [DispId(66)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(66)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}

	/// <summary>
	/// Has no interface GUID of its own: TypeIdentifier matches it to Word's type by type-library
	/// GUID and full name. Application inherits it, so handlers can be added with += on an
	/// Application reference.
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_Event")]
	public interface ApplicationEvents4_Event
	{
		/// <summary>
		/// Raised by Word when the selection in a document window changes.
		/// </summary>
		event Microsoft.Office.Interop.Word.ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;
	}

	/// <summary>
	/// Document is the coclass interface; SaveAs2000 and Compare are reached through _Document,
	/// as the callers cast.
	/// </summary>
	[ComImport, Guid("00020906-0000-0000-C000-000000000046"), TypeIdentifier]
	public interface Document : _Document
	{
	}

	/// <summary>
	/// Holds the members the callers use; a Document reference reaches them through this base
	/// interface.
	/// </summary>
	[ComImport, Guid("0002096B-0000-0000-C000-000000000046"), TypeIdentifier]
	public interface _Document
	{
		[DispId(4)]
		Microsoft.Office.Interop.Word.Bookmarks Bookmarks { [DispId(4)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(6)]
		Microsoft.Office.Interop.Word.Tables Tables { [DispId(6)][return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Setting it true marks the document as unchanged, so closing it does not ask to save.
		/// </summary>
		[DispId(40)]
		bool Saved { [DispId(40)] get; [DispId(40)][param: In] set; }

		/// <summary>
		/// A Range over the document's main text.
		/// </summary>
		[DispId(43)]
		Microsoft.Office.Interop.Word.Range Content { [DispId(43)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(52)]
		Microsoft.Office.Interop.Word.Window ActiveWindow { [DispId(52)][return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Holds the marked changes, for example those Compare adds, until AcceptAllRevisions or a
		/// reject removes them.
		/// </summary>
		[DispId(60)]
		Microsoft.Office.Interop.Word.Revisions Revisions { [DispId(60)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(100)]
		void Activate();

		/// <summary>
		/// Every parameter after FileName may be Missing.Value; FileFormat takes a WdSaveFormat.
		/// </summary>
		[DispId(102)]
		void SaveAs2000([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object FileName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object FileFormat, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object LockComments, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Password, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object WritePassword, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ReadOnlyRecommended, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object EmbedTrueTypeFonts, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object SaveNativePictureFormat, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object SaveFormsData, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object SaveAsAOCELetter);

		[DispId(107)]
		void SendMail();

		/// <summary>
		/// Times is how many actions to undo; the result is false when nothing could be undone.
		/// </summary>
		[DispId(109)]
		bool Undo([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Times);

		/// <summary>
		/// Any of these optional VARIANTs may be passed Missing.Value to keep Word's default.
		/// </summary>
		[DispId(311)]
		void CheckSpelling([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object IgnoreUppercase, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AlwaysSuggest, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary2, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary3, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary4, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary5, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary6, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary7, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary8, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary9, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CustomDictionary10);

		/// <summary>
		/// Turns every tracked revision into ordinary text, which empties the Revisions collection.
		/// </summary>
		[DispId(318)]
		void AcceptAllRevisions();

		/// <summary>
		/// With CompareTarget wdCompareTargetCurrent the differences from Name are marked as
		/// revisions in this document.
		/// </summary>
		[DispId(336)]
		void Compare([In, MarshalAs(UnmanagedType.BStr)] string Name, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AuthorName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object CompareTarget, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object DetectFormatChanges, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object IgnoreAllComparisonWarnings, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object RemovePersonalInformation, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object RemoveDateAndTime);

		/// <summary>
		/// Arguments are taken by position; OutputFileName and PrintToFile choose a file over the
		/// active printer.
		/// </summary>
		[DispId(444)]
		void PrintOut([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Background, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Append, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Range, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object OutputFileName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object From, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object To, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Item, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Copies, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Pages, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PageType, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PrintToFile, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Collate, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object FileName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ActivePrinterMacGX, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ManualDuplexPrint, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PrintZoomColumn, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PrintZoomRow, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PrintZoomPaperWidth, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PrintZoomPaperHeight);
	}

	/// <summary>
	/// A document window: its caption, selection, view and the switches for rulers, scroll bar and
	/// screen tips.
	/// </summary>
	[ComImport, Guid("00020962-0000-0000-C000-000000000046"), TypeIdentifier]
	public interface Window
	{
		/// <summary>
		/// The text in the window's title bar, read and written as a BSTR.
		/// </summary>
		[DispId(0)]
		string Caption { [DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// The window's current selection, the one WindowSelectionChange reports on.
		/// </summary>
		[DispId(4)]
		Microsoft.Office.Interop.Word.Selection Selection { [DispId(4)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(6)]
		Microsoft.Office.Interop.Word.View View { [DispId(6)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(11)]
		bool DisplayRulers { [DispId(11)] get; [DispId(11)][param: In] set; }

		[DispId(13)]
		bool DisplayVerticalRuler { [DispId(13)] get; [DispId(13)][param: In] set; }

		[DispId(15)]
		bool DisplayHorizontalScrollBar { [DispId(15)] get; [DispId(15)][param: In] set; }

		[DispId(17)]
		bool Visible { [DispId(17)] get; [DispId(17)][param: In] set; }

		[DispId(29)]
		bool DisplayScreenTips { [DispId(29)] get; [DispId(29)][param: In] set; }

		[DispId(35)]
		bool DisplayRightRuler { [DispId(35)] get; [DispId(35)][param: In] set; }
	}

	/// <summary>
	/// Being IEnumerable lets foreach walk the words as Range objects.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("0002095C-0000-0000-C000-000000000046")]
	public interface Words : IEnumerable
	{
		/// <summary>
		/// Here only the getter carries the DispId, not the property itself.
		/// </summary>
		int Count { [DispId(2)] get; }

		/// <summary>
		/// 1-based; each word keeps its trailing spaces and a paragraph mark counts as a word.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Range this[[In] int Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
	}

	/// <summary>
	/// Each value is Word's own constant, so an entry must keep its number to name the same dialog.
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdWordDialog")]
	public enum WdWordDialog
	{
		wdDialogFilePrint = 88,

		wdDialogToolsOptions = 974,
	}

	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdInformation")]
	public enum WdInformation
	{
		/// <summary>
		/// Passed to a Range's Information to read the page that holds the range's end.
		/// </summary>
		wdActiveEndPageNumber = 3,
	}

	/// <summary>
	/// Units for moving or expanding a range: one word, or the whole story.
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdUnits")]
	public enum WdUnits
	{
		wdWord = 2,

		wdStory = 6,
	}

	/// <summary>
	/// FileFormat values for SaveAs2000.
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdSaveFormat")]
	public enum WdSaveFormat
	{
		wdFormatDocument = 0,

		wdFormatTemplate = 1,

		/// <summary>
		/// Plain text: formatting is dropped.
		/// </summary>
		wdFormatText = 2,

		wdFormatRTF = 6,

		wdFormatHTML = 8,
	}
}
