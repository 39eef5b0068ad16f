/*
 * Sequential layout for passing to the Win32 FlashWindowEx call, which expects cbSize set to this
 * struct's byte size.
 */
using System;
using System.Runtime.InteropServices;

namespace dalveMex
{
    [StructLayout(LayoutKind.Sequential)]
    public struct FLASHWINFO
    {
        public int cbSize;

        public IntPtr hwnd;

        public int dwFlags;

        public int uCount;

        public int dwTimeout;
    }
}
