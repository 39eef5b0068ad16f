using System;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Clears the notification area of icons left by agents that ended without removing theirs:
    /// moving the mouse over every icon slot makes the shell drop the dead ones. Windows only; under
    /// Mono the user32 calls are missing and nothing is done.
    /// </summary>
    internal static class SysTrayHelper
    {
        private const uint WM_MOUSEMOVE = 0x0200;

        public static void RefreshTrayArea()
        {
            try
            {
                var tray = NativeMethods.FindWindow("Shell_TrayWnd", null);
                var notify = NativeMethods.FindWindowEx(tray, IntPtr.Zero, "TrayNotifyWnd", null);
                var pager = NativeMethods.FindWindowEx(notify, IntPtr.Zero, "SysPager", null);
                var area = NativeMethods.FindWindowEx(pager, IntPtr.Zero, "ToolbarWindow32", null);
                RefreshArea(area);
                var overflow = NativeMethods.FindWindow("NotifyIconOverflowWindow", null);
                RefreshArea(NativeMethods.FindWindowEx(overflow, IntPtr.Zero, "ToolbarWindow32", null));
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        private static void RefreshArea(IntPtr area)
        {
            if (area == IntPtr.Zero || !NativeMethods.GetClientRect(area, out NativeMethods.RECT r))
            {
                return;
            }
            for (int x = 0; x < r.Right; x += 5)
            {
                for (int y = 0; y < r.Bottom; y += 5)
                {
                    NativeMethods.SendMessage(area, WM_MOUSEMOVE, IntPtr.Zero, (IntPtr)((y << 16) + x));
                }
            }
        }
    }
}
