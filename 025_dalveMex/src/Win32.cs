using System;
using System.Runtime.InteropServices;

namespace dalveMex
{
    /// <summary>
    /// Pack 4 keeps the two ints at the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// What SHGetFileInfo fills in: the icon handle and index, attributes, display and type names.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
    }

    /// <summary>
    /// Flags can be combined with bitwise OR; SMTO_NORMAL is zero, so it adds no bits.
    /// </summary>
    [Flags]
    public enum SendMessageTimeoutFlags : uint
    {
        SMTO_NORMAL = 0x0,
        SMTO_BLOCK = 0x1,
        SMTO_ABORTIFHUNG = 0x2,
        SMTO_NOTIMEOUTIFNOTHUNG = 0x8
    }

    /// <summary>
    /// Specifies the queuing method, if any, to use when the user sends a message.
    /// </summary>
    public enum QueuingMethod
    {
        /// <summary>
        /// Values are stored as plain ints, so keep existing numbers when adding methods.
        /// </summary>
        QueueInForegroundUsingOOM = 0,
        QueueInForegroundUsingMAPI = 1,
        QueueInBackgroundUsingMapi = 2,
    }

    /// <summary>
    /// These variables were defined in "ShellAPI.h"
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// retrieve the handle to the icon that represents the file and the index of the icon within the system image list.
        /// </summary>
        public const uint SHGFI_ICON = 0x100;

        /// <summary>
        /// retrieve the large icon. The SHGFI_ICON flag must also be set.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x0;

        /// <summary>
        /// retrieve the small icon. The SHGFI_ICON flag must also be set.
        /// </summary>
        public const uint SHGFI_SMALLICON = 0x1;

        /// <summary>
        /// obtain the icon location for a file type
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes,
            ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    }
}
