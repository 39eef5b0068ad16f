/*
 * Passes fixed option codes to the native InternetSetOption wrapper with a zero handle. SetOption
 * copies an optional integer value into unmanaged memory for the call and frees that memory
 * afterwards.
 */
using System;
using System.Runtime.InteropServices;
using daldaTia.Utilities;

namespace daldaTia.Work.ADFS
{
    public static class WinInetHelper
    {
        public static bool SupressCookiePersist()
        {
            return SetOption(81, 3);
        }

        public static bool EndBrowserSession()
        {
            // for most-connected
            return SetOption(42);
        }

        private static bool SetOption(int settingCode, int? option = null)
        {
            IntPtr optionPtr = IntPtr.Zero;
            int optionLength = 0;
            // With no value, a zero pointer and zero length are passed, as EndBrowserSession does.
            if (option != null)
            {
                optionLength = sizeof(int);
                optionPtr = Marshal.AllocCoTaskMem(optionLength);
                Marshal.WriteInt32(optionPtr, option.Value);
            }

            bool success = IWorkNativeMethods.InternetSetOption(IntPtr.Zero, settingCode, optionPtr, optionLength);
            // Freed whatever the call returned, so the buffer never outlives SetOption; with no
            // value nothing was allocated.
            if (optionPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(optionPtr);

            return success;
        }
    }
}
