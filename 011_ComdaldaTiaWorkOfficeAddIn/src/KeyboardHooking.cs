using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Utilities;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// A keyboard hook on the host's UI thread, set at the add-in's startup and released at its
    /// shutdown: the host keeps keys such as Tab, Enter, Delete and the arrows for the document,
    /// so while the focus is in one of the add-in's task pane controls those keys are sent to the
    /// focused window instead.
    /// </summary>
    internal static class KeyboardHooking
    {
        private const int WH_KEYBOARD = 2;
        private const uint WM_KEYDOWN = 0x0100;
        private const uint WM_KEYUP = 0x0101;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        // Kept in a field: native code holds the delegate for as long as the hook is set.
        private static readonly HookProc _proc = KeyboardProc;
        private static IntPtr _hook = IntPtr.Zero;

        internal static void SetHook()
        {
            if (_hook != IntPtr.Zero)
                return;

            try
            {
                _hook = SetWindowsHookEx(WH_KEYBOARD, _proc, IntPtr.Zero, GetCurrentThreadId());
            }
            catch (Exception e)
            {
                Log.Warn("keyboard hook not set: " + e.Message);
            }
        }

        internal static void ReleaseHook()
        {
            if (_hook == IntPtr.Zero)
                return;

            UnhookWindowsHookEx(_hook);
            _hook = IntPtr.Zero;
        }

        private static IntPtr KeyboardProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                IntPtr focus = GetFocus();
                Keys key = (Keys)wParam.ToInt32();
                if (focus != IntPtr.Zero && IsPaneKey(key) && Control.FromChildHandle(focus) is Control control && IsInTaskPane(control))
                {
                    // Bit 31 of lParam: the key is being released.
                    bool up = (lParam.ToInt64() & 0x80000000) != 0;
                    SendMessage(focus, up ? WM_KEYUP : WM_KEYDOWN, wParam, lParam);
                    return (IntPtr)1;
                }
            }
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        private static bool IsPaneKey(Keys key)
        {
            return key == Keys.Tab || key == Keys.Enter || key == Keys.Delete || key == Keys.Back ||
                   key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down ||
                   key == Keys.Home || key == Keys.End;
        }

        private static bool IsInTaskPane(Control control)
        {
            for (Control c = control; c != null; c = c.Parent)
            {
                if (c is IWAddinTaskPaneHost || c is IWDocWebControl)
                    return true;
            }
            return false;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
    }
}
