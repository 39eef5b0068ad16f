/*
 * Routes calls into Windows native functions through delegates that callers can replace. Most
 * members wrap the NativeMethods call in a try block. When the DLL or entry point is missing, they
 * return a neutral result: false, IntPtr.Zero, or 2 for MAPISendMail, with the SHFILEINFO output
 * reset to its default. SetForegroundWindow, the profile-string calls, GetWindowThreadProcessId,
 * GetKeyboardState and keybd_event have no such guard and pass those exceptions to the caller. The
 * custom delegate types exist because System.Func cannot declare ref or out parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkNativeMethods
    {
        /// <summary>
        /// Five inputs and a sixth argument passed by ref, which the function can read and update.
        /// </summary>
        public delegate TResult Func_T1_T2_T3_T4_T5_refT6<in T1, in T2, in T3, in T4, in T5, T6, out TResult>( T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, ref T6 arg6 );

        public delegate TResult Func_T1_T2_T3_T4out_TResult<in T1, in T2, in T3, T4, out TResult>( T1 arg1, T2 arg2, T3 arg3, out T4 arg4 );

        public delegate TResult Func_T1_T2_T3out_T4_T5<in T1, in T2, T3, in T4, in T5, out TResult>( T1 arg1, T2 arg2, out T3 arg3, T4 arg4, T5 arg5 );

        /// <summary>
        /// The window handle goes in, the process id comes back through the out argument, and the
        /// return value is the thread id.
        /// </summary>
        public delegate TResult Func_T1_outT2<in T1, T2, out TResult>( T1 arg1, out T2 arg2 );

        /// <summary>
        /// Spells out SHGetFileInfo's exact parameters, including the out SHFILEINFO, because a
        /// lambda with an out parameter needs a matching delegate type.
        /// </summary>
        public delegate IntPtr SHGetFileInfoFunc(string pszPath, uint dwFileAttributes, out NativeMethods.SHFILEINFO psfi, uint cbFileInfo, NativeMethods.SHGFI uFlags);

        /// <summary>Simple MAPI send; off Windows (no mapi32) it returns MAPI_E_FAILURE (2).</summary>
        public static System.Func<IntPtr, IntPtr, NativeMethods.MapiMessage, int, int, int> MAPISendMail { get; set; } =
            (session, hwnd, message, flags, reserved) =>
            {
                try { return NativeMethods.MAPISendMail(session, hwnd, message, flags, reserved); }
                catch (DllNotFoundException) { return 2; }
                catch (EntryPointNotFoundException) { return 2; }
            };

        /// <summary>The shell's information (icon) of a file or, with UseFileAttributes, of a file type; none off Windows.</summary>
        public static SHGetFileInfoFunc SHGetFileInfo { get; set; } =
            (string pszPath, uint dwFileAttributes, out NativeMethods.SHFILEINFO psfi, uint cbFileInfo, NativeMethods.SHGFI uFlags) =>
            {
                // An out parameter must be assigned on every path, so each catch sets a default
                // SHFILEINFO before returning IntPtr.Zero.
                try { return NativeMethods.SHGetFileInfo(pszPath, dwFileAttributes, out psfi, cbFileInfo, uFlags); }
                catch (DllNotFoundException) { psfi = default(NativeMethods.SHFILEINFO); return IntPtr.Zero; }
                catch (EntryPointNotFoundException) { psfi = default(NativeMethods.SHFILEINFO); return IntPtr.Zero; }
            };

        public delegate TResult Func_T1ref_T2_TResult<T1, in T2, out TResult>( ref T1 arg1, T2 arg2 );

        /// <summary>
        /// A false result means either that the request was refused or that user32 could not be
        /// used.
        /// </summary>
        public static System.Func<uint, bool> AllowSetForegroundWindow { get; set; } =
            ( procId ) => { try { return NativeMethods.AllowSetForegroundWindow( procId ); } catch( EntryPointNotFoundException ) { return false; } catch( DllNotFoundException ) { return false; } };

        /// <summary>
        /// Restores a window that was maximized before being minimized to its maximized state
        /// before bringing it forward.
        /// </summary>
        /// <summary>ShowWindowAsync (user32); false where there is no user32.</summary>
        public static System.Func<IntPtr, int, bool> ShowWindowAsync { get; set; } =
            ( hwnd, cmdShow ) => { try { return NativeMethods.ShowWindowAsync( hwnd, cmdShow ); } catch( EntryPointNotFoundException ) { return false; } catch( DllNotFoundException ) { return false; } };

        public static System.Func<IntPtr, bool> SetForegroundWindow { get; set; } =
            ( hwnd ) =>
            {
                // Show the window maximized if it is flagged to be restored maximized (WPF_RESTORETOMAXIMIZED, SW_SHOWMAXIMIZED)
                NativeMethods.WINDOWPLACEMENT pWndplmt;
                NativeMethods.GetWindowPlacement( hwnd, out pWndplmt );
                if( ( pWndplmt.flags & 2u ) == 2u )
                    NativeMethods.ShowWindow( hwnd, 3 );
                // Runs after the optional maximize, so the window comes forward already at its
                // restored size.
                return NativeMethods.SetForegroundWindow( hwnd );
            };

        /// <summary>
        /// Null for the class or window name matches any window; IntPtr.Zero means there was no
        /// match or no user32.
        /// </summary>
        public static System.Func<string, string, IntPtr> FindWindow { get; set; } =
            ( className, windowName ) => { try { return NativeMethods.FindWindow( className, windowName ); } catch( EntryPointNotFoundException ) { return IntPtr.Zero; } catch( DllNotFoundException ) { return IntPtr.Zero; } };

        public static System.Func<string, string, string, string, long> WritePrivateProfileString { get; set; } =
            ( section, key, val, filePath ) => NativeMethods.WritePrivateProfileString( section, key, val, filePath );

        /// <summary>
        /// Copies the value for key, or def when the key is absent, into retVal up to size
        /// characters, and returns the number of characters copied; retVal must be at least size
        /// long.
        /// </summary>
        public static System.Func<string, string, string, System.Char[], int, string, int> GetPrivateProfileString { get; set; } =
            ( section, key, def, retVal, size, filePath ) => NativeMethods.GetPrivateProfileString( section, key, def, retVal, size, filePath );

        public static readonly Func_T1_outT2<IntPtr, uint, uint> GetWindowThreadProcessId = ( IntPtr hWnd, out uint lpdwProcessId ) =>
            NativeMethods.GetWindowThreadProcessId( hWnd, out lpdwProcessId );

        /// <summary>
        /// keys must hold 256 bytes, one for each virtual-key code, which the native call fills
        /// with the current key states.
        /// </summary>
        public static readonly System.Func<byte[], bool> GetKeyboardState = ( byte[] keys ) => NativeMethods.GetKeyboardState( keys );

        /// <summary>
        /// dwExtraInfo is widened to a UIntPtr because the native keybd_event takes a pointer-sized
        /// extra-info value.
        /// </summary>
        public static System.Action<byte, byte, uint, uint> keybd_event { get; set; } = ( bVk, bScan, dwFlags, dwExtraInfo )
            => NativeMethods.keybd_event( bVk, bScan, dwFlags, new UIntPtr( dwExtraInfo ) );
    }
}
