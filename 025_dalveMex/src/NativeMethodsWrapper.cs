using System;
using daldaTia.Utilities;

namespace dalveMex
{
    /// <summary>
    /// Wrapper for the NativeMethods static class.
    /// 
    /// It's imperative that wrappers here have the same signatures as those in the NativeMethods class.
    /// See comments there for documentation.
    /// </summary>
    public static class NativeMethodsWrapper
    {
        /// <summary>
        /// Wrapper around the W32 method.
        /// </summary>
        public static IntPtr FindWindow(string className, string windowTitle)
        {
            // Passes straight through so callers can use the native call by this wrapper's name.
            return NativeMethods.FindWindow(className, windowTitle);
        }


        /// <summary>
        /// Wrapper around the W32 method.
        /// </summary>
        public static IntPtr PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam)
        {
            // The native call's BOOL result, as the nonzero/zero value user32 returns.
            return NativeMethods.PostMessage(hWnd, Msg, wParam, lParam) ? new IntPtr(1) : IntPtr.Zero;
        }
    }
}
