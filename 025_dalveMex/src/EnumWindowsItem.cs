using System;

namespace dalveMex
{
    /// <summary>A window of an EnumWindowsCollection, by its handle.</summary>
    public class EnumWindowsItem
    {
        public EnumWindowsItem(IntPtr hWnd)
        {
            Handle = hWnd;
        }

        /// <summary>The window's handle.</summary>
        public IntPtr Handle { get; }
    }
}
