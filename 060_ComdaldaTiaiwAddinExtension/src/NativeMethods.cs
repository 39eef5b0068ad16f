using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Holds the Win32 shell and user32 declarations used by this add-in. It is sealed and has only
    /// static members, so it is never meant to be instantiated.
    /// </summary>
    internal sealed class NativeMethods
    {
        // Defining File Info structure
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO {
	        public  IntPtr hIcon;
	        public int iIcon;
	        public uint dwAttributes;
	        /// <summary>
	        /// Display name buffer of 260 characters, which is MAX_PATH. A longer name is cut off
	        /// when it is marshalled.
	        /// </summary>
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
	        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        // UGlobal definition of different enums
        [Flags]
        public enum SHGFI : uint
        {
            Icon = 0x000000100,         // get icon
            DisplayName = 0x000000200,  // get display name
            TypeName = 0x000000400,     // get type name
            Attributes = 0x000000800,   // get attributes
            IconLocatin = 0x000001000,  // get icon location
            ExeType = 0x000002000,      // return exe type
            SysIconIndex = 0x000004000, // get system icon index
            LinkOverlay = 0x000008000,  // put a link overlay on icon
            Selected = 0x000010000,     // show icon in selected state
            Attr_Specified = 0x000020000,

            /// <summary>
            /// LargeIcon is zero, so OR-ing it into a flag set changes nothing. Large is what you
            /// get when SmallIcon is not set.
            /// </summary>
            LargeIcon = 0x000000000,    // get large icon
            SmallIcon = 0x000000001,    // get small icon
            OpenIcon = 0x000000002,     // get open icon
            ShellIconize = 0x000000004, // get shell size icon
            PIDL = 0x000000008,         // pszPath is a pidl
            UseFileAttributes = 0x000000010, // use passed dwFileAttribu
            AddOverlays = 0x000000020,  // apply the appropriate overlays
            OverlayIndex = 0x000000040, // Get the index of the overlay
        }

        // Wrapping up the external Shell call for getting the file information and the application icon
        [DllImport ("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string pszPath,
            int dwFileAttributes, out SHFILEINFO psfi, uint cbfileInfo,
            SHGFI uFlags);
        /// <summary>
        /// SetLastError is on, so a failed DestroyIcon can be read through
        /// Marshal.GetLastWin32Error. Every hIcon returned by SHGetFileInfo has to be released
        /// here.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int DestroyIcon(IntPtr hIcon);
        /// <summary>
        /// lpResult must have room for at least MAX_PATH characters before the call, because the
        /// native side writes into it without a length argument.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindExecutable(string lpFile, string lpDirectory, [Out] StringBuilder lpResult);
    }
}
