/*
 * Wraps the native window-visibility check in a settable delegate, letting callers swap the
 * implementation assigned below.
 */
using System;

namespace daldaTia.Work.Integration.Objects
{
    //
    // Internal static class wrapping iW.NativeInterface.NativeMethods
    //
    internal static class StaticMethods
    {
        public static Func<IntPtr, bool> IsWindowVisible { get; set; } = hWnd =>
        {
            return (NativeInterface.NativeMethods.IsWindowVisible(hWnd));
        };

    }
}
