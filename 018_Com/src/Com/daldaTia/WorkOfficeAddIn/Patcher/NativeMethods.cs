/*
 * Declares the Win32 functions the add-in calls through P/Invoke: window lookup and thread and
 * process ids from user32, and file-association queries from Shlwapi, together with their flag and
 * string-kind enums.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    using System.Runtime.InteropServices;
	using System.Diagnostics.CodeAnalysis;
    using System;
    using System.Text;

    /// <summary>
    /// Adopted from pinvoke.net
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class NativeMethods
    {
        #region general window
        /// <summary>
        /// Returns IntPtr.Zero when no top-level window matches. A null argument matches any class
        /// or title.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter,
            string lpClassName, string lpWindowName);

        /// <summary>
        /// Returns the id of the thread that created the window and writes the owning process id
        /// into lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, ref uint lpdwProcessId);
        #endregion general window

        #region gets the default application associated with the extension of a file
        //pszAssoc is the extension name
        [DllImport("Shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern UInt32 AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref UInt32 pcchOut);

        /// <summary>
        /// The flags combine bitwise. Init_ByExeName and Open_ByExeName share the value 0x2.
        /// </summary>
        [Flags]
        public enum AssocF
        {
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200
        }

        /// <summary>
        /// Numbering starts at 1 and each member counts up by one, so Executable is 2 and DDETopic
        /// is 10.
        /// </summary>
        public enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic
        }
        #endregion
    }
}
