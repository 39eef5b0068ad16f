using System.Runtime.InteropServices;

namespace dalveMex
{
    /// <summary>
    /// The dirty-folder notice the add-in sends the filer in WM_COPYDATA: a linked mail folder whose
    /// contents changed. Fixed-size strings, so the block copies across processes as it is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DirtyFolderStub
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string ServerURL;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string DatabaseName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string StoreEntryId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)] public string FolderEntryId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string WorkFolderId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string FolderName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string MailboxOwner;
    }
}
