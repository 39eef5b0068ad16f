using System;
using System.Runtime.InteropServices;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// The Win32 window calls that <see cref="StaticMethods"/> wraps.
    /// </summary>
    internal static class NativeInterface
    {
        internal static class NativeMethods
        {
            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool IsWindowVisible(IntPtr hWnd);
        }
    }
}
