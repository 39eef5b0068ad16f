/*
 * Declares late-bound COM views of Excel protected-view windows, ranges and recent files, plus
 * Office document properties and four Office enumerations. The Excel interfaces use
 * InterfaceType(2), which is ComInterfaceType.InterfaceIsIDispatch, so every call goes through
 * IDispatch by the DispId on each member, and the member name plays no part. The collection
 * interfaces derive from IEnumerable so that foreach can walk them. The interfaces are partial, so
 * other declarations can add members to the same COM view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

//definitions for types that weren't present in PIA for Excel,Word and Core referenced from corresponding original COM dlls (not included here) 

namespace Microsoft.Office.Interop.Excel
{
    [Guid("000244CC-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [ComImport, InterfaceType(2)]
    public partial interface ProtectedViewWindows : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, and "new" hides IEnumerable.GetEnumerator so foreach
        /// goes through this member.
        /// </summary>
        [DispId(-4)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Only Filename is required; for the [Optional] object parameters C# callers may omit the
        /// argument, and Type.Missing is then passed as the VARIANT.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1923)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ProtectedViewWindow Open(
            [In, MarshalAs(UnmanagedType.BStr)]
            string Filename, 
            [In, Optional, MarshalAs(UnmanagedType.Struct)]
            object Password,
            [In, Optional, MarshalAs(UnmanagedType.Struct)]
            object AddToMru,
            [In, Optional, MarshalAs(UnmanagedType.Struct)]
            object RepairMode);

        [DispId(118)]
        int Count { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(118)] get; }
    }

    [ComImport]
    [Guid("000244CD-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [InterfaceType(2)]
    public partial interface ProtectedViewWindow
    {
        /// <summary>
        /// Close reports its outcome as a bool rather than through an exception.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(277)]
        bool Close();

        /// <summary>
        /// DispId 0 is the dispatch default value, which matches DefaultMember("_Default") on the
        /// interface.
        /// </summary>
        [DispId(0)]
        string _Default { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0)] get; }
        [DispId(558)]
        bool Visible { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(558)] set; [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(558)] get; }
        /// <summary>
        /// Gives the Workbook shown in the protected window, marshaled as a COM interface pointer.
        /// </summary>
        [DispId(752)]
        Workbook Workbook { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(752)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, InterfaceType(2), Guid("00020846-0000-0000-C000-000000000046")] // default member: the _Default indexer (StandInHostTypes.cs)
    public partial interface Range : IEnumerable
    {
        /// <summary>
        /// Same enumerator bridge as ProtectedViewWindows, so foreach over a Range yields its cells
        /// as objects.
        /// </summary>
        [DispId(-4)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(235)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Select();

        /// <summary>
        /// Both accessors marshal a VARIANT, so the setter accepts any variant-compatible value and
        /// callers must cast what the getter returns.
        /// </summary>
        [DispId(261)]
        object Formula
        {
            [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(261)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;

            [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(261)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// HasFormula comes back as an object VARIANT rather than bool, so a direct cast to bool
        /// throws when the variant holds another type; check the runtime type first.
        /// </summary>
        [DispId(267)]
        object HasFormula { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [DispId(267)] [return: MarshalAs(UnmanagedType.Struct)] get; }
        [DispId(240)]
        int Column { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(240)] get; }
        [DispId(2020)]
        bool AllowEdit { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2020)] get; }
    }

    [ComImport, InterfaceType(2), Guid("00024406-0000-0000-C000-000000000046")]
    public partial interface RecentFiles : IEnumerable
    {
        /// <summary>
        /// IndexerName("_Default") names the compiled indexer property _Default instead of Item;
        /// DispId 0 makes it the dispatch default member.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        RecentFile this[[In] int Index]
        {
            [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(118)]
        int Count { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(118)] get; }
    }

    [InterfaceType(2), Guid("00024407-0000-0000-C000-000000000046"), ComImport]
    public partial interface RecentFile
    {
        [DispId(117)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Delete();

        [DispId(291)]
        string Path
        {
            [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(291)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}

namespace Microsoft.Office.Core
{
    [DefaultMember("Value")]
    [ComImport]
    [Guid("2DF8D04E-5BFA-101B-BDE5-00AA0044DE52")]
    public partial interface DocumentProperty
    {
        /// <summary>
        /// This interface has no InterfaceType attribute, so interop treats it as dual and calls it
        /// through vtable slots in declaration order; the order of these members must not change.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Delete();

        /// <summary>
        /// LCIDConversion(0) makes the runtime insert the caller's locale ID as the first unmanaged
        /// argument, here the only one, since the getter takes no parameters.
        /// </summary>
        [DispId(0)]
        object Value
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [LCIDConversion(0)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(0)]
            get;

            // The setter also receives the locale ID at position 0, ahead of the new value.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: MarshalAs(UnmanagedType.Struct)]
            [param: In]
            [LCIDConversion(0)]
            set;
        }
    }

    [ComImport]
    [Guid("2DF8D04D-5BFA-101B-BDE5-00AA0044DE52")]
    public partial interface DocumentProperties : IEnumerable
    {
        /// <summary>
        /// The index is marshaled as a VARIANT, so any variant-compatible key type can be passed.
        /// </summary>
        [DispId(0)]
        DocumentProperty this[[In][MarshalAs(UnmanagedType.Struct)] object Index]
        {
            // LCIDConversion(1) places the locale ID after the index argument.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [LCIDConversion(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// The values are explicit and must equal the COM values; msoTrue is -1, the VARIANT_TRUE
    /// value, while msoCTrue is 1.
    /// </summary>
    public enum MsoTriState
    {
        msoCTrue = 1,
        msoFalse = 0,
        msoTriStateMixed = -2,
        msoTriStateToggle = -3,
        msoTrue = -1,
    }

    /// <summary>
    /// Declaration order is not value order, for example msoPicture = 13 sits between 5 and 6;
    /// WWordShapeOleLink.IsValid compares a shape against msoLinkedOLEObject (10).
    /// </summary>
    public enum MsoShapeType
    {
        msoAutoShape = 1,
        msoCallout = 2,
        msoChart = 3,
        msoComment = 4,
        msoFreeform = 5,
        msoPicture = 13,
        msoGroup = 6,
        msoEmbeddedOLEObject = 7,
        msoFormControl = 8,
        msoLine = 9,
        msoLinkedOLEObject = 10,
        msoLinkedPicture = 11,
        msoMedia = 16,
        msoOLEControlObject = 12,
        msoPlaceholder = 14,
        msoTextEffect = 15,
        msoTextBox = 17,
        msoScriptAnchor = 18,
        msoTable = 19,
        msoCanvas = 20,
        msoDiagram = 21,
        msoInk = 22,
        msoInkComment = 23,
        msoSmartArt = 24,
        msoSlicer = 25,
        msoWebVideo = 26,
        msoShapeTypeMixed = -2
    }

    /// <summary>
    /// These numbers are the COM property-type codes; keep them unchanged even though they are not
    /// listed in numeric order.
    /// </summary>
    public enum MsoDocProperties
    {
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeFloat = 5,
        msoPropertyTypeNumber = 1,
        msoPropertyTypeString = 4
    }

    /// <summary>
    /// The values run from 0 to 2 and are listed in descending order.
    /// </summary>
    public enum MsoScaleFrom
    {
        msoScaleFromBottomRight = 2,
        msoScaleFromMiddle = 1,
        msoScaleFromTopLeft = 0
    }
}
