/*
 * Win32 entry points for finding windows, posting messages, managing global atoms, bringing a
 * window to the foreground and finding a window's owning process. StaticMethods wraps each one in
 * a static delegate property whose default calls the matching native function. Callers that go
 * through StaticMethods can have any of these calls replaced by assigning a different delegate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace daldaTia.Work.Link
{
    [ExcludeFromCodeCoverage]
    internal sealed class NativeMethods
    {
        /// <summary>
        /// The class holds only static members, so the private constructor keeps it from being
        /// created.
        /// </summary>
        private NativeMethods() { }

        /// <summary>
        /// Returns IntPtr.Zero when no top-level window matches the class and title.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Queues the message on the window's thread and returns at once without waiting for it to
        /// be handled; false means posting failed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the 16-bit atom, or 0 on failure; SetLastError lets Marshal.GetLastWin32Error
        /// report why. Global atoms are reference-counted, so each successful add keeps the atom
        /// until a matching GlobalDeleteAtom.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern short GlobalAddAtom(string atomName);

        /// <summary>
        /// Returns 0 on success, or the atom unchanged on failure.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern short GlobalDeleteAtom(short atom);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(IntPtr Hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

        /// <summary>
        /// Returns the id of the thread that created the window and writes the process id into the
        /// ref argument.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, ref uint lpdwProcessId);
    }


    [ExcludeFromCodeCoverage]
    internal sealed class StaticMethods
    {
        internal static Func<string, string, IntPtr> FindWindow { get; set; } = (lpClassName, lpWindowName) => NativeMethods.FindWindow(lpClassName, lpWindowName);

        internal static Func<string, short> GlobalAddAtom { get; set; } = atomName => NativeMethods.GlobalAddAtom(atomName);

        internal static Func<IntPtr, uint, IntPtr, IntPtr, bool> PostMessage { get; set; } = (hWnd, Msg, wParam, lParam) => NativeMethods.PostMessage(hWnd, Msg, wParam, lParam);

        internal static Func<short, short> GlobalDeleteAtom { get; set; } = atom => NativeMethods.GlobalDeleteAtom(atom);

        internal static Func<IntPtr, int> SetForegroundWindow { get; set; } = hwnd => NativeMethods.SetForegroundWindow(hwnd);

        public static Func<IntPtr, IntPtr, string, string, IntPtr> FindWindowEx { get; set; } =
            (hwndParent, hwndChildAfter, lpClassName, lpWindowName) => NativeMethods.FindWindowEx(hwndParent, hwndChildAfter, lpClassName, lpWindowName);

        /// <summary>
        /// Func cannot declare a ref parameter, so this property uses the delegate type declared
        /// below.
        /// </summary>
        public static Func_T1_T2ref_TResult<IntPtr, uint, uint> GetWindowThreadProcessId { get; set; } =
            (IntPtr hwnd, ref uint lpdwProcessId) => NativeMethods.GetWindowThreadProcessId(hwnd, ref lpdwProcessId);

        /// <summary>
        /// T2 is left invariant because a ref parameter both reads and writes the value.
        /// </summary>
        public delegate TResult Func_T1_T2ref_TResult<in T1, T2, out TResult>(T1 arg1, ref T2 arg2);
    }
}
