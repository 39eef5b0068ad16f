using System;
using System.Runtime.InteropServices;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Shell and user32 calls of the agent (same declarations as Com.daldaTia.iwAddinExtension's
    /// NativeMethods). Under Mono on Linux shell32/user32 are missing: the calls throw
    /// DllNotFoundException, which the callers catch (no shell icon, no tray refresh).
    /// </summary>
    internal sealed class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        [Flags]
        public enum SHGFI : uint
        {
            Icon = 0x000000100,
            SmallIcon = 0x000000001,
            ShellIconize = 0x000000004,
            UseFileAttributes = 0x000000010,
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string pszPath,
            int dwFileAttributes, out SHFILEINFO psfi, uint cbfileInfo,
            SHGFI uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int DestroyIcon(IntPtr hIcon);

        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
