/*
 * Declares the COM-imported presentation interface through which managed code reads a
 * presentation's slides, page setup, document properties and file state, and asks the host to
 * print, save, merge, close or export it. Every member carries a DispId, so the same calls can
 * also be dispatched late-bound through IDispatch by number. Getters return host objects marshaled
 * as interface pointers, IDispatch or BSTR strings, which the runtime wraps or converts. Optional
 * parameters carry DefaultParameterValue, so C# callers may omit them and the listed defaults are
 * sent to the host instead.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.Versioning;
    using System.Security;
    using Microsoft.Office.Core;

    /// <summary>
    /// The host finds this interface by its Guid. Calls bind to vtable slots in declaration order,
    /// so never reorder or insert members.
    /// </summary>
    [Guid("9149349D-5A91-11CF-8700-00AA0060263B")]
    [ComImport]
    public partial interface _Presentation
    {
        /// <summary>
        /// Returned as an interface pointer, which the runtime wraps in a callable wrapper typed as
        /// Slides.
        /// </summary>
        [DispId(0x7db)]
        Slides Slides { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7db)] get; }
        [DispId(0x7dc)]
        PageSetup PageSetup { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7dc)] get; }
        /// <summary>
        /// Typed as object and marshaled as IDispatch, so the result has no compile-time members
        /// and must be used through late binding or a cast.
        /// </summary>
        [DispId(0x7e4)]
        object BuiltInDocumentProperties { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e4)] get; }
        /// <summary>
        /// This is MsoTriState rather than bool, so test it against the named values instead of
        /// treating it as a flag; Final below is a plain bool.
        /// </summary>
        [DispId(0x7e7)]
        MsoTriState ReadOnly { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e7)] get; }
        [DispId(0x7e8)]
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e8)] get; }
        [DispId(0x7e9)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e9)] get; }
        [DispId(0x7ea)]
        string Path { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7ea)] get; }
        /// <summary>
        /// Unlike ReadOnly, this tri-state can also be written, through the same DispId on getter
        /// and setter.
        /// </summary>
        [DispId(0x7eb)]
        MsoTriState Saved { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7eb)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7eb)] [param: In] set; }
        [DispId(0x7f1)]
        PrintOptions PrintOptions { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f1)] get; }

        /// <summary>
        /// Omitted arguments are sent exactly as the attributes give them: -1 for From and To, an
        /// empty string for PrintToFile, 0 for Copies, and MsoTriState cast from -99 for Collate.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f2)]
        void PrintOut([In, Optional, DefaultParameterValue(-1)] int From, [In, Optional, DefaultParameterValue(-1)] int To, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string PrintToFile, [In, Optional, DefaultParameterValue(0)] int Copies, [In, Optional, DefaultParameterValue((MsoTriState)(-99))] MsoTriState Collate);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f3)]
        void Save();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f4)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, Optional, DefaultParameterValue(PpSaveAsFileType.ppSaveAsDefault)] PpSaveAsFileType FileFormat, [In, Optional, DefaultParameterValue(MsoTriState.msoTriStateMixed)] MsoTriState EmbedTrueTypeFonts);
        /// <summary>
        /// Same parameters and defaults as SaveAs, but bound to its own DispId, so the host
        /// receives a separate call.
        /// </summary>
        [DispId(0x7f5), MethodImpl(MethodImplOptions.InternalCall)]
        void SaveCopyAs([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In, Optional, DefaultParameterValue(PpSaveAsFileType.ppSaveAsDefault)] PpSaveAsFileType FileFormat, [In, Optional, DefaultParameterValue(MsoTriState.msoTriStateMixed)] MsoTriState EmbedTrueTypeFonts);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f7)]
        void Close();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x810)]
        void Merge([In, MarshalAs(UnmanagedType.BStr)] string Path);
        [DispId(0x817), MethodImpl(MethodImplOptions.InternalCall)]
        void EndReview();

        [DispId(0x837)]
        CustomXMLParts CustomXMLParts { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x837)] get; }
        [DispId(0x838)]
        bool Final { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x838)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x838)] [param: In] set; }
        [DispId(0x842)]
        bool InMergeMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x842)] get; }

        /// <summary>
        /// Only Path and FixedFormatType are required. A call with just those two sends screen
        /// intent, unframed slides, vertical-first handout order, slide output, no hidden slides, a
        /// null PrintRange with ppPrintAll and an empty show name. ExternalExporter has no
        /// DefaultParameterValue, so when C# omits this optional object parameter it passes
        /// Missing.Value, which marshals as a VARIANT meaning the argument was not supplied.
        /// </summary>
        [DispId(0x84e), MethodImpl(MethodImplOptions.InternalCall)]
        void ExportAsFixedFormat2([In, MarshalAs(UnmanagedType.BStr)] string Path, [In] PpFixedFormatType FixedFormatType, [In, Optional, DefaultParameterValue(PpFixedFormatIntent.ppFixedFormatIntentScreen)] PpFixedFormatIntent Intent, [In, Optional, DefaultParameterValue(MsoTriState.msoFalse)] MsoTriState FrameSlides, [In, Optional, DefaultParameterValue(PpPrintHandoutOrder.ppPrintHandoutVerticalFirst)] PpPrintHandoutOrder HandoutOrder, [In, Optional, DefaultParameterValue(PpPrintOutputType.ppPrintOutputSlides)] PpPrintOutputType OutputType, [In, Optional, DefaultParameterValue(MsoTriState.msoFalse)] MsoTriState PrintHiddenSlides, [In, MarshalAs(UnmanagedType.Interface), Optional, DefaultParameterValue(null)] PrintRange PrintRange, [In, Optional, DefaultParameterValue(PpPrintRangeType.ppPrintAll)] PpPrintRangeType RangeType, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string SlideShowName, [In, Optional, DefaultParameterValue(false)] bool IncludeDocProperties, [In, Optional, DefaultParameterValue(true)] bool KeepIRMSettings, [In, Optional, DefaultParameterValue(true)] bool DocStructureTags, [Optional, In, DefaultParameterValue(true)] bool BitmapMissingFonts, [In, Optional, DefaultParameterValue(false)] bool UseISO19005_1, [In, Optional, DefaultParameterValue(false)] bool IncludeMarkup, [MarshalAs(UnmanagedType.Struct), Optional, In] object ExternalExporter);
    }
}
