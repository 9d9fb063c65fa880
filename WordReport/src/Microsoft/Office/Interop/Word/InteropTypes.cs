#pragma warning disable 1591

namespace Microsoft.Office.Interop.Word
{

	#region Version 9.5.30729.5029
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Reflection;
	using System.Collections;

	/// <summary>
	/// DefaultMember("Name") makes Name the default member of a bookmark, matching the DispId 0
	/// that Name carries.
	/// </summary>
	[ComImport, Guid("00020968-0000-0000-C000-000000000046"), TypeIdentifier]
	[DefaultMember("Name")]
	public interface Bookmark
	{
		/// <summary>
		/// Name is read-only; the BSTR returned by Word is marshaled into a managed string.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Range hands back the bookmark's range as a COM interface pointer wrapped in the Range
		/// type.
		/// </summary>
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Range Range
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// The DispId on the property covers both the getter and the setter.
		/// </summary>
		[DispId(3)]
		int Start { get; set;}

		[DispId(4)]
		int End { get; set;}


		/// <summary>
		/// Column is read-only; only a getter is declared.
		/// </summary>
		[DispId(5)]
		bool Column
		{
			[DispId(5)]
			get;
		}

		[DispId(65535)]
		void Select();

		[DispId(11)]
		void Delete();
	}

	#region Version 9.5.30729.5029
	/// <summary>
	/// The indexer's object argument is marshaled as a VARIANT, so a string or an int can be passed
	/// through the same parameter.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("00020967-0000-0000-C000-000000000046")]
	public interface Bookmarks : IEnumerable
	{
		int Count { [DispId(2)] get; }

		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Bookmark this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Range is an optional ref parameter, so the caller must pass a variable; when no range is
		/// wanted, that variable can hold System.Reflection.Missing.Value.
		/// </summary>
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Bookmark Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Range);

		/// <summary>
		/// Exists takes a bookmark name and returns a bool, so a name can be tested before the
		/// indexer is used.
		/// </summary>
		[DispId(6)]
		bool Exists([In, MarshalAs(UnmanagedType.BStr)] string Name);
	}
	#endregion
	/// <summary>
	/// DefaultMember("Range") matches the DispId 0 on Range, making the cell's range its default
	/// value.
	/// </summary>
	[ComImport, Guid("0002094E-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("Range")]
	public interface Cell
	{
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Range Range
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// ShiftCells is an optional VARIANT passed by reference, so a variable is needed even when
		/// no value is supplied.
		/// </summary>
		[DispId(200)]
		void Delete([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ShiftCells);

		/// <summary>
		/// MergeTo is passed as an interface pointer to another Cell.
		/// </summary>
		[DispId(204)]
		void Merge([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Cell MergeTo);
	}

	#region Version 9.5.30729.5029
	/// <summary>
	/// Cells redeclares GetEnumerator with new, so the COM enumerator it returns goes through the
	/// named custom marshaler and reaches the caller as a managed IEnumerator that foreach can use.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("0002094A-0000-0000-C000-000000000046")]
	public interface Cells : IEnumerable
	{
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
		int Count { [DispId(2)] get; }

		/// <summary>
		/// Unlike Bookmarks, this indexer takes an int and not a VARIANT.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Cell this[[In] int Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
	}
	#endregion

	#region Version 9.5.30729.5029
	/// <summary>
	/// Each item is returned as a Range, not as a separate character type.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("0002095D-0000-0000-C000-000000000046")]
	public interface Characters : IEnumerable
	{
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Range this[[In] int Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
	}
	#endregion

	/// <summary>
	/// DefaultMember("Type") names a member that has no declaration here.
	/// </summary>
	[ComImport, Guid("000209B8-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("Type")]
	public interface Dialog
	{

		/// <summary>
		/// TimeOut is optional but passed by ref; ReportWordApplication passes a variable holding
		/// Missing.Value.
		/// </summary>
		[DispId(336)]
		int Show([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object TimeOut);
	}

	#region Version 9.5.30729.5029
	/// <summary>
	/// Dialogs is indexed by a WdWordDialog value, for example wdDialogToolsOptions in
	/// ReportWordApplication.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("00020910-0000-0000-C000-000000000046")]
	public interface Dialogs : IEnumerable
	{
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Dialog this[[In] Microsoft.Office.Interop.Word.WdWordDialog Index] { [DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
	}
	#endregion

	#region Version 9.5.30729.5029
	/// <summary>
	/// Add and Open2000 take every argument as a ref VARIANT, so each argument the caller leaves
	/// out must still be a variable, typically holding Missing.Value.
	/// </summary>
	[ComImport, Guid("0002096C-0000-0000-C000-000000000046"), DefaultMember("Item"), TypeIdentifier]
	public interface Documents : IEnumerable
	{
		int Count { [DispId(2)] get; }
		[DispId(14)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Document Add([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Template, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object NewTemplate, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object DocumentType, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Visible);
		/// <summary>
		/// FileName is the only argument of Open2000 not marked Optional.
		/// </summary>
		[DispId(15)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.Document Open2000([In, MarshalAs(UnmanagedType.Struct)] ref object FileName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ReadOnly, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PasswordDocument, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PasswordTemplate, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Revert, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object WritePasswordDocument, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object WritePasswordTemplate, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Format, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Encoding, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Visible);
	}
	#endregion

	/// <summary>
	/// Pane exposes only its View here, returned as an interface pointer.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("00020960-0000-0000-C000-000000000046")]
	public interface Pane
	{
		[DispId(10)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Microsoft.Office.Interop.Word.View View
		{
			[DispId(10)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	/// <summary>
	/// Delegate ApplicationEvents4_DocumentBeforeCloseEventHandler 
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentBeforeCloseEventHandler")]
	public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Document Doc, [In, Out] ref bool Cancel);


	/// <summary>
	/// Delegate ApplicationEvents4_DocumentOpenEventHandler 
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentOpenEventHandler")]
	public delegate void ApplicationEvents4_DocumentOpenEventHandler([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Document Doc);


	/// <summary>
	/// Delegate ApplicationEvents4_NewDocumentEventHandler 
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_NewDocumentEventHandler")]
	public delegate void ApplicationEvents4_NewDocumentEventHandler([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Document Doc);


	/// <summary>
	/// Delegate ApplicationEvents4_QuitEventHandler 
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_QuitEventHandler")]
	public delegate void ApplicationEvents4_QuitEventHandler();


	/// <summary>
	/// Delegate ApplicationEvents4_WindowSelectionChangeEventHandler 
	/// </summary>
	[TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_WindowSelectionChangeEventHandler")]
	public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler([In, MarshalAs(UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Selection Sel);

	#endregion
}
