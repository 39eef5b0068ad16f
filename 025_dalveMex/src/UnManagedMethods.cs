using System;
using System.Runtime.InteropServices;
using System.Text;
using RECT = daldaTia.Utilities.NativeMethods.RECT;

namespace dalveMex
{
    /// <summary>
    /// Class containing unmanaged methods used by the plugin.
    /// </summary>
    public class UnManagedMethods
    {
        /// <summary>
        /// These are GetWindow wFlag values. GW_HWNDNEXT returns the window below the given one in
        /// Z order and GW_HWNDPREV the one above; both give IntPtr.Zero past the end.
        /// </summary>
        public const int GW_HWNDNEXT = 2;
        public const int GW_HWNDPREV = 3;
        /// <summary>
        /// These are message ids for SendMessage. For WM_SYSCOMMAND the SC_ values below go in
        /// wParam. Windows uses the low four bits of that wParam internally, so a received value is
        /// compared after masking with 0xFFF0.
        /// </summary>
        public const int WM_COMMAND = 0x0111;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_RESTORE = 0xf120;
        public const int SC_CLOSE = 0xF060;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_MINIMIZE = 0xF020;
        /// <summary>
        /// nIndex values for GetWindowLong and SetWindowLong. Negative offsets select the style
        /// words instead of extra window memory.
        /// </summary>
        public const int GWL_STYLE = -16; //constant for style changing    
        public const int GWL_EXSTYLE = -20; //constant for extended style changing    
        /// <summary>
        /// These are virtual-key codes for GetKeyState. A negative result means the key is down;
        /// the low bit set means a toggle key such as caps lock is on.
        /// </summary>
        public const byte VK_SHIFT = 0x10;
        public const byte VK_CAPITAL = 0x14;
        public const byte VK_CONTROL = 0x11;
        public const byte VK_ALT = 0x12;
        /// <summary>
        /// FLASHWINFO flags are combined with bitwise OR. FLASHW_ALL is FLASHW_CAPTION |
        /// FLASHW_TRAY (1 | 2 = 3), and FLASHW_TIMERNOFG (12) keeps flashing until the window comes
        /// to the foreground. FLASHW_STOP ends flashing.
        /// </summary>
        public const int FLASHW_STOP = 0;
        public const int FLASHW_CAPTION = 1;
        public const int FLASHW_TRAY = 2;
        public const int FLASHW_ALL = 3;
        public const int FLASHW_TIMER = 4;
        public const int FLASHW_TIMERNOFG = 12;

        /// <summary>
        /// Callback for EnumWindows and EnumChildWindows. Returning nonzero continues the
        /// enumeration; zero stops it.
        /// </summary>
        public delegate int EnumWindowsProc (IntPtr hwnd, IntPtr lParam);


        /// <summary>
        /// Returns the focus window only when it belongs to the calling thread's message queue;
        /// otherwise IntPtr.Zero.
        /// </summary>
        [DllImport ("user32.dll")]
        public static extern IntPtr GetFocus ();

        /// <summary>
        /// The state follows the calling thread's message queue as messages are read, not the live
        /// keyboard.
        /// </summary>
        [DllImport ("user32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        public static extern short GetKeyState (int vKey);


        /// <summary>
        /// Returns an HRESULT instead of throwing. pclsid is valid only when the result is zero.
        /// </summary>
        [DllImport ("ole32.dll")]
        public static extern int CLSIDFromProgID ([MarshalAs (UnmanagedType.LPWStr)] string lpszProgID, out Guid pclsid);
        /// <summary>
        /// Create instance of the automation object from its classid.
        /// </summary>
        /// <param name="rclsid">
        /// The classid of the object to be created</param>
        /// <param name="pUnkOuter">
        /// IUnknown pointer of the controlling unknown of the object</param>
        /// <param name="dwClsContext">
        /// The context in which the created code will be executed</param>
        /// <param name="riid">
        /// The interface id (IID) of the interface which will be used to
        /// communicate with the created object</param>
        /// <returns>
        /// The requested interface of the created object</returns>
        [DllImport ("ole32.dll", ExactSpelling = true, PreserveSig = false)]
        [return: MarshalAs (UnmanagedType.Interface)]
        public static extern object CoCreateInstance ([In, MarshalAs (UnmanagedType.LPStruct)] Guid rclsid,
            [MarshalAs (UnmanagedType.IUnknown)]  object pUnkOuter, CLSCTX dwClsContext,
            [In, MarshalAs (UnmanagedType.LPStruct)] Guid riid);

        /// <summary>
        /// This function checks whether the window is visible or not.
        /// </summary>
        /// <param name="hWnd">The argument specifies the window's handle.</param>
        /// <returns>If IsWindowVisible returns 0, the specified window is not visible.</returns>
        [DllImport ("User32.Dll")]
        public static extern int IsWindowVisible (IntPtr hWnd);

        /// <summary>
        /// cch counts the terminating null, and the StringBuilder capacity must be at least cch.
        /// For a caption of 10 characters from GetWindowTextLength, pass 11; the return is then 10.
        /// </summary>
        [DllImport ("User32.Dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText (IntPtr hWnd, StringBuilder lpString, int cch);

        [DllImport ("User32.Dll")]
        public static extern int SetWindowText (IntPtr hWnd, string strText);

        /// <summary>
        /// This function returns the length of specified window's caption.
        /// This function can be used when allocating memory to get cpation with GetWindowText().
        /// </summary>
        /// <param name="hWnd">The argument specifies the window's handle.</param>
        /// <returns>If succeed, return is the length of the specified window's text. If has no text, return is zero.</returns>
        [DllImport ("User32.Dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowTextLength (IntPtr hWnd);

        /// <summary>
        /// This function moves a window to the top.
        /// </summary>
        /// <param name="hWnd">The argument indicate the window's handle.</param>
        /// <returns>If succeed, return is 1.
        /// If failed, return is 0.</returns>
        [DllImport ("User32.Dll")]
        public static extern int BringWindowToTop (IntPtr hWnd);

        /// <summary>
        /// Windows may refuse the request when the calling process is not in the foreground. The
        /// return is then zero and the window is not activated.
        /// </summary>
        [DllImport ("User32.Dll")]
        public static extern int SetForegroundWindow (IntPtr hWnd);

        /// <summary>
        /// This function determines whether the specified window is minimized.
        /// </summary>
        /// <param name="hWnd">The argument indicate the window's handle.</param>
        /// <returns>If it is not minimized, return is zero(0).</returns>
        [DllImport ("User32.Dll")]
        public static extern int IsIconic (IntPtr hWnd);

        /// <summary>
        /// This function determines whether the specified window is maximized.
        /// </summary>
        /// <param name="hwnd">The argument indicate the window's handle.</param>
        /// <returns> If it is not maximized, return is Zero(0).</returns>
        [DllImport ("User32.Dll")]
        public static extern int IsZoomed (IntPtr hwnd);



        /// <summary>
        /// This function retrieves the name of the class to which the specific window belongs.
        /// </summary>
        /// <param name="hWnd">The argument indicate the window's handle.</param>
        /// <param name="lpClassName">The pointer that receives the class name string.</param>
        /// <param name="nMaxCount">The maximum length of the string to be copied to lpClassName.</param>
        /// <returns>If succeed, return is the number of character copied to the buffer, not including the terminating null character.
        /// If failed, return is 0.</returns>
        [DllImport ("User32.Dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName (IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        /// <summary>
        ///  This function can be used for the customize flash.
        /// </summary>
        /// <param name="pwfi">The address of an FLASHWINFO structure, which holds the window's handle.</param>
        /// <returns>It returns the window's flasing state before the function is called. 
        /// TRUE indicates the window was active before the call; otherwise the return value is FALSE.</returns>
        [DllImport ("User32.Dll", EntryPoint = "FlashWindowEx")]
        public static extern int FlashWindow (ref FLASHWINFO pwfi);

        /// <summary>
        /// This function retrieves the dimensions of the bounding rectangle of the specified window.
        /// </summary>
        /// <param name="hWnd">The argument indicate the window's handle.</param>
        /// <param name="lpRect">The pointer to a structure that receives the screen coordinates of the upper-left
        /// and lower-right corners of the window.</param>
        /// <returns>if succeed, return is nonzero.
        /// if not, return is zero.</returns>
        [DllImport ("User32.Dll")]
        public static extern int GetWindowRect (IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// This function retrieves the coordinate  of a window's client area.
        /// </summary>
        /// <param name="hWnd">The argument indicate the window's handle.</param>
        /// <param name="lpRect">The pointer to a structure that receives the screen coordinates of the upper-left
        /// and lower-right corners of the window.</param>
        /// <returns>if succeed, return is nonzero.
        /// if not, return is zero.</returns>
        [DllImport ("User32.Dll")]
        public static extern int GetClientRect (IntPtr hWnd, ref RECT lpRect);

        /// <summary>
        /// This function sends the specified message to a window or window.
        /// </summary>
        /// <param name="hWnd">Handle of the window whose window procedure will receive the message.</param>
        /// <param name="wMsg">Specifies the message to be sent</param>
        /// <param name="wParam">Specifies additional message-specific information.</param>
        /// <param name="lParam">Specifies additional message-specific information.</param>
        /// <returns>The return value specifies the result of the message processing;
        /// it depends on the message sent.</returns>
        [DllImport ("User32.Dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage (IntPtr hWnd,
            int wMsg,
            IntPtr wParam,
            IntPtr lParam);

        /// <summary>
        /// This function return the window info.
        /// </summary>
        [DllImport ("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetWindowLong (IntPtr hwnd, int nIndex);

        /// <summary>
        /// Converts lpPoint in place from screen to client coordinates of hwnd, so it expects
        /// screen coordinates such as those from GetCursorPos.
        /// </summary>
        [DllImport ("User32.Dll")]
        public static extern int ScreenToClient (IntPtr hwnd, ref POINT lpPoint);

        /// <summary>
        /// Handles can be reused after a window is destroyed, so true does not prove it is the same
        /// window.
        /// </summary>
        [DllImport ("User32.Dll")]
        public static extern bool IsWindow (IntPtr hwnd);

        /// <summary>
        /// Fills lpPoint with screen coordinates.
        /// </summary>
        [DllImport ("user32.dll")]
        public static extern int GetCursorPos (ref POINT lpPoint);

        /// <summary>
        /// Sends the specified message to a window or windows. It calls the window procedure 
        /// for the specified window and does not return until the window procedure 
        /// has processed the message or the specified time-out period elapses.
        /// </summary>
        /// <param name="hWnd">Handle to the window whose window procedure will receive the message. 
        /// If this parameter is HWND_BROADCAST ((HWND)0xffff), the message is sent to all top-level windows in the system.</param>
        /// <param name="Msg">Specifies the message to be sent.</param>
        /// <param name="wParam">Specifies additional message-specific information.</param>
        /// <param name="lParam">Specifies additional message-specific information.</param>
        /// <param name="fuFlags">Specifies how to send the message.</param>
        /// <param name="uTimeout">Specifies the duration, in milliseconds, of the time-out period.</param>
        /// <param name="lpdwResult">Receives the result of the message processing. This parameter can be NULL.</param>
        /// <returns>Retruns nonzero if it succeeds or zero if it fails. If the SMTO_ABORTIFHUNG flag is specified
        /// and the time-out period elapses, the return value is zero. To get extended error information, call GetLastError. </returns>
        [DllImport ("User32.Dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(
            IntPtr hWnd, 
            uint Msg,
            UIntPtr wParam, 
            IntPtr lParam, 
            SendMessageTimeoutFlags fuFlags, 
            uint uTimeout, 
            out UIntPtr lpdwResult);

        /// <summary>
        /// This function change the window's info that indicated by index.
        /// </summary>
        [DllImport ("user32.dll", EntryPoint="SetWindowLong")]
        public static extern int SetWindowLong (IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// The EnumWindows function enumerates all top-level windows on the screen 
        /// by passing the handle to each window, in turn, to an application-defined callback function.
        /// </summary>
        [DllImport ("user32")]
        public static extern int EnumWindows (EnumWindowsProc lpEnumFunc, int lParam);

        /// <summary>
        /// The EnumChildWindows function enumerates the child windows that belong to the specified parent window by passing the 
        /// handle of each child window, in turn, to an application-defined callback function.
        /// </summary>
        /// <param name="hWndParent">A handle to the parent window whose child windows are to be enumerated.</param>
        /// <param name="lpEnumFunc">A pointer to an application-defined callback function.</param>
        /// <param name="lParam">An application-defined value to be passed to the callback function.</param>
        /// <returns>If the return value is nonzero, the callback function returns a nonzero value for every window that it enumerates.</returns>
        [DllImport("user32")]
        public static extern int EnumChildWindows (IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// With GW_HWNDNEXT or GW_HWNDPREV, the first argument is the window the step starts from.
        /// </summary>
        [DllImport ("User32")]
        public static extern IntPtr GetWindow (IntPtr hWndParent, int wFlag);

        /// <summary>
        /// Can return IntPtr.Zero, for example while activation is passing between windows.
        /// </summary>
        [DllImport ("User32.dll")]
        public static extern IntPtr GetForegroundWindow ();

        /// <summary>
        /// IntPtr.Zero as hwndParent searches top-level windows, and as hwndChildAfter starts at
        /// the first child. A null class or title matches any. SetLastError lets
        /// Marshal.GetLastWin32Error explain a zero return.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr FindWindowEx (IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <returns>Locale identifier for the thread</returns>
        /// <remarks>
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/intl/nls_0xwg.asp
        /// </remarks>
        [DllImport ("Kernel32")]
        public static extern int GetThreadLocale ();

        /// <summary>
        /// Determines whether the current thread is running in the
        /// context of a graphical user interface (GUI) thread.
        ///
        /// </summary>
        /// <param name="bConvert">Whether to convert the current thread into a GUI thread</param>
        /// <returns>
        /// true, if the current thread is a GUI thread or if it is successfully converted
        /// into one, false otherwise
        /// </returns>
        /// <remarks>
        /// MFC doesn't work in VSTO unless thread supports Windows messages. This doesn't happen
        /// unless the thread has a window which is a sort of magical property of threads
        /// implemented internally in the Win32 and MFC libraries. So this is an undocumented
        /// way to ensure that any code which may use MFC will work just like in an ordinary
        /// MFC application which is single-threaded.
        /// </remarks>
        [DllImport ("USER32.DLL")]
        public static extern bool IsGUIThread (bool bConvert);
    }
}
