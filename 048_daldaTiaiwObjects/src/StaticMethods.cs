/*
 * Wraps each native call in a settable static delegate whose default forwards to the matching
 * NativeMethods function. Code such as RegistryMonitor calls through the property, so assigning a
 * different delegate changes what every caller invokes.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Encapsulates alternate way to invoke the static methods in other assemblies,
    /// so that references to these other assemblies don't need to be added.
    /// </summary>
    internal sealed class StaticMethods
    {
        /// <summary>
        /// Func cannot declare out or ref parameters, so these two delegate types cover
        /// RegOpenKeyEx's out handle and GetExtendedTcpTable's ref buffer length.
        /// </summary>
        public delegate TResult Func_T1_T2_T3_T4_T5out_TResult<in T1, in T2, in T3, in T4, T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, out T5 arg5);
        public delegate TResult Func_T1_T2ref_T3_T4_T5_T6_TResult<in T1, T2, in T3, in T4, in T5, in T6, out TResult>(T1 arg1, ref T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);

        public static Func_T1_T2_T3_T4_T5out_TResult<IntPtr, string, uint, Int32, IntPtr, Int32> RegOpenKeyEx { get; set; } =
            delegate (IntPtr hKey, string subKey, uint options, Int32 samDesired, out IntPtr phkResult)
            {
                // Returns a Win32 error code, with 0 meaning success, and writes the opened handle
                // to phkResult. RegistryMonitor treats any nonzero code as failure.
                return NativeMethods.RegOpenKeyEx(hKey, subKey, options, samDesired, out phkResult);
            };

        public static Func<IntPtr, Int32> RegCloseKey { get; set; } =
            delegate (IntPtr hKey)
            {
                // RegistryMonitor passes only non-zero handles here and zeroes its copy
                // afterwards.
                return NativeMethods.RegCloseKey(hKey);
            };

        public static Func<IntPtr, bool, RegChangeNotifyFilter, System.Runtime.InteropServices.SafeHandle, bool, Int32> RegNotifyChangeKeyValue { get; set; } =
            delegate (IntPtr hKey, bool bWatchSubtree, RegChangeNotifyFilter dwNotifyFilter, System.Runtime.InteropServices.SafeHandle hEvent, bool fAsynchronous)
            {
                // hEvent is the SafeWaitHandle of a .NET WaitHandle, which the registry signals
                // when the watched key changes.
                return NativeMethods.RegNotifyChangeKeyValue(hKey, bWatchSubtree, dwNotifyFilter, hEvent, fAsynchronous);
            };

        public static Func<string, string, IntPtr> FindWindow { get; set; } =
            delegate (string className, string windowTitle)
            {
                // No user32 (Mono on Linux): no client window to find, as in 015's IWorkNativeMethods.
                try { return NativeMethods.FindWindow(className, windowTitle); }
                catch (EntryPointNotFoundException) { return IntPtr.Zero; }
                catch (DllNotFoundException) { return IntPtr.Zero; }
            };

        public static Func<string, short> GlobalAddAtom { get; set; } =
            delegate (string atomName)
            {
                // The atom comes back as a short and is the value GlobalDeleteAtom below takes.
                return NativeMethods.GlobalAddAtom(atomName);
            };

        /// <summary>
        /// Function delegator for User32 PostMessage
        /// </summary>
        public static Func<IntPtr, UInt32, IntPtr, IntPtr, bool> PostMessage { get; set; } = 
            delegate (IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam)
            {
                // The default simply forwards the four message arguments to the native call.
                return NativeMethods.PostMessage(hWnd, Msg, wParam, lParam);
            };

        public static Func<short, short> GlobalDeleteAtom { get; set; } =
            delegate (short atom) 
            {
                return NativeMethods.GlobalDeleteAtom(atom);
            };

        public static Func<IntPtr, int, int> GetGuiResources { get; set; } =
            delegate (IntPtr hProcess, int uiFlags)
            {
                return NativeMethods.GetGuiResources(hProcess, uiFlags);
            };

        public static Func_T1_T2ref_T3_T4_T5_T6_TResult<IntPtr, Int32, bool, Int32, NativeMethods.TCP_TABLE_CLASS, Int32, uint> GetExtendedTcpTable { get; set; } =
            delegate (IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, NativeMethods.TCP_TABLE_CLASS tblClass, int reserved)
            {
                // The buffer length is passed by ref so the native call can write back the size it
                // needs. The result is returned as an unsigned code.
                return NativeMethods.GetExtendedTcpTable(pTcpTable, ref dwOutBufLen, sort, ipVersion, tblClass, reserved);
            };

        public static Action<NativeMethods.ShellLink, string> PersistFileRead { get; set; } =
            delegate (NativeMethods.ShellLink link, string pszFileName)
            {
                ((NativeMethods.IPersistFile)link).Load(pszFileName, 0);
            };

        public static Func<NativeMethods.ShellLink, string> ShellLinkGetPath { get; set; } =
            delegate (NativeMethods.ShellLink link)
            {
                // A 260-character buffer matches the classic Windows path limit, and its capacity
                // is passed as the buffer size.
                var sb = new System.Text.StringBuilder(260);
                NativeMethods.WIN32_FIND_DATAW data;
                ((NativeMethods.IShellLinkW)link).GetPath(sb, sb.Capacity, out data, 0);
                // The result is the path text the native call wrote into the buffer.
                return sb.ToString();
            };
    }
}
