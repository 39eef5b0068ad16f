/*
 * Declares managed views of a word processor's COM automation objects, so .NET code can call them
 * through wrappers that the runtime generates, with no method bodies written here. The collection
 * interfaces expose a count, an indexer or item getter and, in several cases, a COM enumerator.
 * Their items return further interfaces, so a caller can walk from a Range to its Paragraphs, to
 * one Paragraph, and back to that paragraph's Range. Optional arguments travel as VARIANTs passed
 * by reference and strings travel as BSTRs. Every returned object is a live reference into the
 * server, so a change made through it happens in the server, not in a local copy.
 */
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The word processor's own interface is found by this GUID, so the GUID must stay exactly as
    /// written. Members are bound by vtable slot, not by name.
    /// </summary>
    [ComImport, Guid("00020930-0000-0000-C000-000000000046"), DefaultMember("Item")]
    public partial interface Fields : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM id for the new-enumerator member. The custom marshaler
        /// wraps the server's IEnumVARIANT as an IEnumerator, which is what lets foreach walk the
        /// fields.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Inserts a field at the given Range and returns it. Type, Text and PreserveFormatting are
        /// VARIANTs; a caller that wants to skip one passes System.Reflection.Missing.Value, so the
        /// server treats it as absent and applies its own default.
        /// </summary>
        [DispId(105), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Field Add([MarshalAs(UnmanagedType.Interface), In] Microsoft.Office.Interop.Word.Range Range, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Type, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Text, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object PreserveFormatting);
    }

    [ComImport, Guid("00020999-0000-0000-C000-000000000046"), DefaultMember("FormatName")]
    public partial interface FileConverter
    {
        /// <summary>
        /// DispId 0 is the COM default-value id and matches DefaultMember("FormatName"), so a
        /// late-bound read of the converter object itself yields this name.
        /// </summary>
        [DispId(0)]
        string FormatName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// SaveFormat and OpenFormat are separate numbers, and CanSave and CanOpen are separate
        /// flags, so a converter can support one direction without the other; check the flag before
        /// using the matching number.
        /// </summary>
        [DispId(2)]
        int SaveFormat { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        [DispId(3)]
        int OpenFormat { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
        /// <summary>
        /// A bool on a COM interface is marshaled as VARIANT_BOOL by default, and the runtime
        /// converts it to and from a .NET bool.
        /// </summary>
        [DispId(4)]
        bool CanSave { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }
        [DispId(5)]
        bool CanOpen { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
        /// <summary>
        /// All extensions come back as a single BSTR rather than a list, so any splitting is left
        /// to the caller.
        /// </summary>
        [DispId(8)]
        string Extensions { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [ComImport, Guid("0002099A-0000-0000-C000-000000000046")]
    public partial interface FileConverters : IEnumerable
    {
        /// <summary>
        /// Count bounds the numeric indexes that get_Item accepts. The word processor's collections
        /// count from 1, so valid numbers run from 1 to Count.
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Exposed as a get_Item method rather than a C# indexer. Index is a by-ref VARIANT, so a
        /// value of any type can be passed and the server decides whether to accept it. A failing
        /// HRESULT returns to .NET as an exception.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.FileConverter get_Item([MarshalAs(UnmanagedType.Struct), In] ref object Index);
    }

    [DefaultMember("Range"), ComImport, Guid("00020985-0000-0000-C000-000000000046")]
    public partial interface HeaderFooter
    {
        /// <summary>
        /// DispId 0 together with DefaultMember("Range") makes this Range the object's default
        /// value; the header or footer's text is read and changed through it.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.Range Range { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Page-number settings for this particular header or footer.
        /// </summary>
        [DispId(5)]
        Microsoft.Office.Interop.Word.PageNumbers PageNumbers { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("00020984-0000-0000-C000-000000000046")]
    public partial interface HeadersFooters : IEnumerable
    {
        /// <summary>
        /// Indexed by a WdHeaderFooterIndex value instead of a position. The enum is passed to the
        /// server as its underlying integer.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.HeaderFooter this[[In] Microsoft.Office.Interop.Word.WdHeaderFooterIndex Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("0002099D-0000-0000-C000-000000000046")]
    public partial interface Hyperlink
    {
        /// <summary>
        /// Read-write BSTR property. Setting it changes only the text shown for the link, not the
        /// link's address members.
        /// </summary>
        [DispId(0x3f4)]
        string TextToDisplay { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f4)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f4)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, DefaultMember("Item"), Guid("0002099C-0000-0000-C000-000000000046")]
    public partial interface Hyperlinks : IEnumerable
    {
        /// <summary>
        /// Anchor is marshaled as an IDispatch pointer, so it has to be a COM object such as a
        /// Range rather than a plain .NET value. The remaining five arguments are optional
        /// VARIANTs.
        /// </summary>
        [DispId(0x65), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Hyperlink Add([In, MarshalAs(UnmanagedType.IDispatch)] object Anchor, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Address, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object SubAddress, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object ScreenTip, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object TextToDisplay, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Target);
    }

    [ComImport, Guid("000209A8-0000-0000-C000-000000000046")]
    public partial interface InlineShape
    {
        /// <summary>
        /// LinkFormat reaches SourceFullName, the file path the shape is linked to.
        /// </summary>
        [DispId(3)]
        Microsoft.Office.Interop.Word.LinkFormat LinkFormat { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The shape's kind is reported as a WdInlineShapeType value, so callers can branch on it.
        /// </summary>
        [DispId(6)]
        Microsoft.Office.Interop.Word.WdInlineShapeType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }
    }

    [DefaultMember("Item"), ComImport, Guid("000209A9-0000-0000-C000-000000000046")]
    public partial interface InlineShapes : IEnumerable
    {
        /// <summary>
        /// The same enumerator marshaling as in Fields lets foreach walk the inline shapes.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// FileName is a required BSTR. Range is declared as ref object instead of the Range
        /// interface, so a Range is passed boxed in an object; leaving it missing lets the server
        /// choose where the picture goes.
        /// </summary>
        [DispId(100), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.InlineShape AddPicture([MarshalAs(UnmanagedType.BStr), In] string FileName, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object LinkToFile, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object SaveWithDocument, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Range);
    }

    [ComImport, Guid("00020931-0000-0000-C000-000000000046")]
    public partial interface LinkFormat
    {
        /// <summary>
        /// Setting this BSTR changes, inside the server, which file the link points to.
        /// </summary>
        [DispId(0x15)]
        string SourceFullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, Guid("000209B7-0000-0000-C000-000000000046")]
    public partial interface Options
    {
        /// <summary>
        /// Get and set share DispId 0x16, so both accessors read and write the same server setting.
        /// </summary>
        [DispId(0x16)]
        bool ConfirmConversions { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)] [param: In] set; }

        /// <summary>
        /// IndexerName lets C# use options[path] syntax, while other .NET languages see a
        /// DefaultFilePath property that takes a parameter. The WdDefaultFilePath argument chooses
        /// which stored path is read or written.
        /// </summary>
        [DispId(0x41), IndexerName("DefaultFilePath")]
        string this[[In] Microsoft.Office.Interop.Word.WdDefaultFilePath Path] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x41)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x41)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, DefaultMember("Item"), Guid("00020986-0000-0000-C000-000000000046")]
    public partial interface PageNumbers : IEnumerable
    {
        /// <summary>
        /// Read-write integer kept by the server.
        /// </summary>
        [DispId(7)]
        int StartingNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; }
    }

    [ComImport, Guid("91807402-6C6F-47CD-B8FA-C42FEE8EE924"), DefaultMember("Item")]
    public partial interface Pages : IEnumerable
    {
        /// <summary>
        /// Count here uses DispId 2, but FileConverters and RecentFiles use DispId 1. Dispatch ids
        /// are set per interface, so one cannot be copied from another interface.
        /// </summary>
        [DispId(2)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
    }

    [ComImport, Guid("00020960-0000-0000-C000-000000000046")]
    public partial interface Pane
    {
        /// <summary>
        /// Pages exposed by this pane; Pages.Count gives how many there are.
        /// </summary>
        [DispId(0x13)]
        Microsoft.Office.Interop.Word.Pages Pages { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [DefaultMember("Range"), ComImport, Guid("00020957-0000-0000-C000-000000000046")]
    public partial interface Paragraph
    {
        /// <summary>
        /// DispId 0 makes Range the paragraph's default value, and it leads back into the Range
        /// interface.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.Range Range { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("00020958-0000-0000-C000-000000000046")]
    public partial interface Paragraphs : IEnumerable
    {
        /// <summary>
        /// Count sets the upper bound for the indexer below, which starts counting at 1.
        /// </summary>
        [DispId(2)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        /// <summary>
        /// The int Index runs from 1 to Count, as in the server's other collections.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.Paragraph this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [DefaultMember("Caption"), Guid("F743EDD0-9B97-4B09-89CC-77BE19B51481"), ComImport]
    public partial interface ProtectedViewWindow
    {
        /// <summary>
        /// Caption is the window's default value and is both readable and writable.
        /// </summary>
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Document is the document shown in this window. Edit is the member that returns a
        /// Document opened for editing.
        /// </summary>
        [DispId(1)]
        Microsoft.Office.Interop.Word.Document Document { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7)]
        bool Active { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }
        /// <summary>
        /// All three password arguments are optional VARIANTs. The returned Document is the
        /// editable document the server opens from this window.
        /// </summary>
        [DispId(0x65), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Document Edit([MarshalAs(UnmanagedType.Struct), Optional, In] ref object PasswordTemplate, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object WritePasswordDocument, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object WritePasswordTemplate);
    }

    [DefaultMember("Item"), ComImport, Guid("FD0A74E8-C719-49F6-BA1B-F6D9839D1AB9")]
    public partial interface ProtectedViewWindows : IEnumerable
    {
        /// <summary>
        /// The same enumerator marshaling lets foreach walk the open protected view windows.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        /// <summary>
        /// FileName is a by-ref VARIANT without the Optional flag, so it must always be supplied.
        /// The other four arguments can be left missing, and the new window is returned.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.ProtectedViewWindow Open([MarshalAs(UnmanagedType.Struct), In] ref object FileName, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object AddToRecentFiles, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object PasswordDocument, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Visible, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object OpenAndRepair);
    }

    [Guid("0002095E-0000-0000-C000-000000000046"), ComImport]
    public partial interface Range
    {
        /// <summary>
        /// Text is read and written as a BSTR. Setting it replaces the range's contents inside the
        /// server.
        /// </summary>
        [DispId(0)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x38)]
        Microsoft.Office.Interop.Word.Comments Comments { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x38)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x3b)]
        Microsoft.Office.Interop.Word.Paragraphs Paragraphs { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3b)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// IndexerName exposes this as Information to other .NET languages. The result is an
        /// untyped VARIANT, so its runtime type depends on the WdInformation value asked for and
        /// must be checked or converted by the caller.
        /// </summary>
        [DispId(0x139), IndexerName("Information")]
        object this[[In] Microsoft.Office.Interop.Word.WdInformation Type] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x139)] [return: MarshalAs(UnmanagedType.Struct)] get; }

        /// <summary>
        /// Returns, as an int, the count of the chosen statistic computed over this range only.
        /// </summary>
        [DispId(0xb2), MethodImpl(MethodImplOptions.InternalCall)]
        int ComputeStatistics([In] Microsoft.Office.Interop.Word.WdStatistic Statistic);
    }

    [DefaultMember("Name"), Guid("00020964-0000-0000-C000-000000000046"), ComImport]
    public partial interface RecentFile
    {
        /// <summary>
        /// Name is the entry's default value; Path is read separately.
        /// </summary>
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(3)]
        string Path { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Delete acts on the server's list through this entry and returns nothing.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
    }

    [ComImport, Guid("00020963-0000-0000-C000-000000000046")]
    public partial interface RecentFiles : IEnumerable
    {
        /// <summary>
        /// Count bounds the indexer below, whose int Index runs from 1 to Count.
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        [DispId(0)]
        Microsoft.Office.Interop.Word.RecentFile this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
