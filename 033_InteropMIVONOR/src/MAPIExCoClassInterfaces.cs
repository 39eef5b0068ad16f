using System;
using System.Runtime.InteropServices;

namespace Interop.MIVONOR
{
    // The coclass interfaces the interop names its objects by (each is its default interface), the
    // interfaces of the address entry, recipient and custom properties, and the folder events.

    [ComImport, Guid("1DAC639B-E9BE-40DB-BC4A-451C478658B3")]
    public interface MAPIExMessage : IMAPIExMessage { }

    [ComImport, Guid("BB55EB07-CBE0-411D-8B4D-6F03F65855F0")]
    public interface MAPIExSession : IMAPIExSession { }

    [ComImport, Guid("34114D55-E444-4DE1-B13C-479095568865")]
    public interface MAPIExStore : IMAPIExStore { }

    [ComImport, Guid("330ADD4D-A55E-4D58-988C-5EA3AC0CD8B3")]
    public interface MAPIExFolder : IMAPIExFolder { }

    [ComImport, Guid("49CB3DC2-69F0-4B6D-805D-2A1867AF25E1")]
    public interface MAPIExUtilities : IMAPIExUtilities { }

    [ComImport, Guid("AC1BD966-A9B1-4859-972C-2B2A6D8A3620"), CoClass(typeof(MAPIExAttachmentClass))]
    public interface MAPIExAttachment : IMAPIExAttachment { }

    [ComImport, Guid("46A1DDAA-70FC-4552-A84C-34E96C86402A"), CoClass(typeof(MAPIExCursorClass))]
    public interface MAPIExCursor : IMAPIExCursor { }

    [ComImport, Guid("366F3967-C210-4108-9E67-F943441AF90C"), CoClass(typeof(MAPIExAddressBookClass))]
    public interface MAPIExAddressBook : IMAPIExAddressBook { }

    [ComImport, Guid("5B0E9F4E-2E43-4A8B-9E0B-6A4C0D6B7E11")]
    public interface IMAPIExCustomProps
    {
        [DispId(1)]
        void Add([In, MarshalAs(UnmanagedType.BStr)] string PropName, [In] PropertySetId PropSet, [In] MAPIExDataType PropType, [In, MarshalAs(UnmanagedType.Struct)] object Value);

        [DispId(2)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string PropName);

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([In, MarshalAs(UnmanagedType.BStr)] string PropName);

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExCustomProp ItemByIndex([In] uint nIndex);

        [DispId(6)]
        void SetValueByName([In, MarshalAs(UnmanagedType.BStr)] string PropName, [In, MarshalAs(UnmanagedType.Struct)] object PropValue);

        [DispId(7)]
        void SetValueByIndex([In] int nIndex, [In, MarshalAs(UnmanagedType.Struct)] object PropValue);
    }

    [ComImport, Guid("5B0E9F4E-2E43-4A8B-9E0B-6A4C0D6B7E11"), CoClass(typeof(MAPIExCustomPropsClass))]
    public interface MAPIExCustomProps : IMAPIExCustomProps { }

    [ComImport, Guid("6C1F0A5F-3F54-4B9C-AF1C-7B5D1E7C8F22")]
    public interface IMAPIExCustomProp
    {
    }

    [ComImport, Guid("6C1F0A5F-3F54-4B9C-AF1C-7B5D1E7C8F22")]
    public interface MAPIExCustomProp : IMAPIExCustomProp { }

    [ComImport, Guid("7D2A1B60-4065-4CAD-B02D-8C6E2F8D9033")]
    public interface IMAPIExAddressEntry
    {
        string SmtpAddress { get; }

        /// <summary>The distribution lists the entry is a member of, as MAPIExDistListEntry objects.</summary>
        object DistListsOfMember { get; }
    }

    [ComImport, Guid("7D2A1B60-4065-4CAD-B02D-8C6E2F8D9033")]
    public interface MAPIExAddressEntry : IMAPIExAddressEntry { }

    [ComImport, Guid("8E3B2C71-5176-4DBE-813E-9D7F3A9EA144")]
    public interface IMAPIExRecipient
    {
        string SmtpAddress { get; }
    }

    [ComImport, Guid("9F4C3D82-6287-4ECF-924F-AE8F4BAFB255")]
    public interface IMAPIExDistListEntry
    {
        string SmtpAddress { get; }
    }

    [ComImport, Guid("9F4C3D82-6287-4ECF-924F-AE8F4BAFB255")]
    public interface MAPIExDistListEntry : IMAPIExDistListEntry { }

    [ComImport, Guid("8E3B2C71-5176-4DBE-813E-9D7F3A9EA144")]
    public interface MAPIExRecipient : IMAPIExRecipient { }

    /// <summary>The folder's event interface: ItemAdd(entry id, message class).</summary>
    [ComImport, Guid("DB6B7883-FB5E-4887-9A1B-267E9D1DF46C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMAPIExFolderEvents
    {
        [DispId(1)]
        void ItemAdd([MarshalAs(UnmanagedType.BStr)] string firstArgument, [MarshalAs(UnmanagedType.BStr)] string secondArgument);
    }

    public delegate void _IMAPIExFolderEvents_ItemAddEventHandler(string firstArgument, string secondArgument);

    [ComVisible(false)]
    public interface _IMAPIExFolderEvents_Event
    {
        event _IMAPIExFolderEvents_ItemAddEventHandler ItemAdd;
    }
}
