using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// NativeMethods is declared as sealed since this class only contains static method and CLR’s callvirt IL instruction 
    /// checks for null object if we invoke any static method through instance of the object reference. 
    /// Sealing the class won’t check for null object since no object is required for invoking these methods.
    /// </summary>
    internal sealed class NativeMethods
    {
        public NativeMethods()
        {

        }
        /// <summary>
        /// Buffer sizes in characters for SHFILEINFO szDisplayName and szTypeName below.
        /// </summary>
        public const int MAX_PATH = 260;
        public const int MAX_TYPE = 80;
        public const int INTERNET_COOKIE_HTTPONLY = 0x00002000;
        /// <summary>
        /// Exit code reported while a process is still running.
        /// </summary>
        public const int STILL_ACTIVE = 259;

        /// <summary>
        /// Call first with a zero buffer to get the needed size in pBufOutLen, then allocate and
        /// call again; entries are chained through Next.
        /// </summary>
        [DllImportAttribute("iphlpapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetAdaptersInfo(
           IntPtr pAdapterInfo, ref int pBufOutLen);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern uint GetLongPathName(string lpszShortPath, [Out] StringBuilder lpszLongPath, uint cchBuffer);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hwnd, ref uint lpdwProcessId);

        [DllImportAttribute("user32.dll", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImportAttribute("user32.dll", EntryPoint = "OpenClipboard")]
        public static extern bool OpenClipboard(IntPtr hWnd);

        [DllImportAttribute("user32.dll", EntryPoint = "CloseClipboard")]
        public static extern bool CloseClipboard();

        [DllImportAttribute("user32.dll", EntryPoint = "EmptyClipboard")]
        public static extern bool EmptyClipboard();

        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern uint GlobalGetAtomName(UInt16 nAtom, StringBuilder lpBuffer, int nSize);

        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern short GlobalDeleteAtom(UInt16 nAtom);

        [DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, String lpOperation, String lpFile, String lpParameters, String lpDirectory, ShowCommands nShowCmd);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern UInt16 RegisterClass([In] ref WNDCLASS lpWndClass);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateWindowEx(UInt32 dwExStyle, string lpClassName, string lpWindowName, UInt32 dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool DestroyWindow(IntPtr hWnd);

        /// <summary>
        /// This is not a system DLL; it must be found on the DLL search path at call time, or an
        /// exception is thrown.
        /// </summary>
        [DllImport("native.dll")]
        public static extern void FreeUnmanagedResource(IntPtr p);

        [DllImport("wininet.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool InternetSetCookie(
        [MarshalAs(UnmanagedType.LPWStr)] string UrlName,
        [MarshalAs(UnmanagedType.LPWStr)] string CookieName,
        [MarshalAs(UnmanagedType.LPWStr)] string CookieData);

        [DllImport("wininet.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern InternetCookieState InternetSetCookieEx(
        [MarshalAs(UnmanagedType.LPWStr)] string UrlName,
        [MarshalAs(UnmanagedType.LPWStr)] string CookieName,
        StringBuilder CookieData,
        int dwFlags,
        IntPtr lpReserved);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

        /// <summary>
        /// Auto charset matches SHFILEINFO's Auto layout; cbfileInfo must be Marshal.SizeOf of that
        /// struct. A returned hIcon must be released with DestroyIcon.
        /// </summary>
        [DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr
           SHGetFileInfo(
              [MarshalAs(UnmanagedType.LPWStr)]
           string pszPath,
              int dwFileAttributes,
              out SHFILEINFO psfi,
              uint cbfileInfo,
              SHGFI uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool AllowSetForegroundWindow(UInt32 procId);

        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr Hwnd);

        /// <summary>
        /// pcchOut is in characters; on input it is the buffer capacity, and on output it is the
        /// length needed or written.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = false)]
        public static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra,[Out] StringBuilder pszOut, ref uint pcchOut); 

        [Flags]
        public enum AssocF
        {
            Init_NoRemapCLSID = 0x1,      //  Do not remap clsid keys for progids.
            Init_ByExeName = 0x2,         //  The pszAssoc strings are executable names.
            /// <summary>
            /// Same value as Init_ByExeName; both names refer to one flag.
            /// </summary>
            Open_ByExeName = 0x2,         //  Executable filename is passed in the pszAssoc parameter.
            Init_DefaultToStar = 0x4,     //  Closest match query string
            Init_DefaultToFolder = 0x8,   //  If queried for ASSOCSTR_DEFAULTICON return icon for folders
                                          //  and if queried for verbs, return verbs for folders.
            NoUserSettings = 0x10,        //  Do not look at HKCU
            NoTruncate = 0x20,            //  Do not truncate the return string.
            Verify = 0x40,                //  Verify data is accurate (DISK HITS)
            RemapRunDll = 0x80,           //  If the ASSOCF_INIT_BYEXENAME flag gets set 
                                          //  and the assoc strings is rundll32.exe 
                                          //  then parse out the cmd line to get
                                          //  the real assoc string to use
            NoFixUps = 0x100,             //  Do not perform automatic fixups
                                          //  ("txtfile\shell\open\command\missingparameter")
            IgnoreBaseClass = 0x200       //  This flag is set when we want to skip the base class
        }

        /// <summary>
        /// These are sequential values, not bit flags, despite the Flags attribute; combining them
        /// gives a different single value.
        /// </summary>
        [Flags]
        public enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic
        }

        /// <summary>
        /// 16 characters fit a dotted IPv4 address plus its terminator, matching the native
        /// fixed-size field.
        /// </summary>
        public struct IP_ADDRESS_STRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Address;
        }

        public struct IP_ADDR_STRING
        {
            public System.IntPtr Next;
            public IP_ADDRESS_STRING IpAddress;
            public IP_ADDRESS_STRING Mask;
            public Int32 Context;
        }

        private const int MAX_ADAPTER_NAME_LENGTH = 256;
        private const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128;
        private const int MAX_ADAPTER_ADDRESS_LENGTH = 8;

        public struct IP_ADAPTER_INFO
        {
            public System.IntPtr Next;
            public uint ComboIndex;
            /// <summary>
            /// The +4 matches the native array sizes, so the struct layout and size line up with
            /// the DLL's.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_NAME_LENGTH + 4)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_DESCRIPTION_LENGTH + 4)]
            public string AdapterDescription;
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ADAPTER_ADDRESS_LENGTH)] 
            public byte[] Address;
            public uint Index;
            public uint Type;
            public uint DhcpEnabled;
            public System.IntPtr CurrentIpAddress;
            public IP_ADDR_STRING IpAddressList;
            public IP_ADDR_STRING GatewayList;
            public IP_ADDR_STRING DhcpServer;
            /// <summary>
            /// Marshalled as a 4-byte Win32 BOOL by default, matching the native field size.
            /// </summary>
            public bool HaveWins;
            public IP_ADDR_STRING PrimaryWinsServer;
            public IP_ADDR_STRING SecondaryWinsServer;
            public uint LeaseObtained;
            public uint LeaseExpires;
        } 

        public enum InternetCookieState
        {
            COOKIE_STATE_UNKNOWN = 0x0,
            COOKIE_STATE_ACCEPT = 0x1,     // Accept all cookies.
            COOKIE_STATE_PROMPT = 0x2,     // Prompt user to accept/reject.
            COOKIE_STATE_LEASH = 0x3,     // Accept if from same server only.
            COOKIE_STATE_DOWNGRADE = 0x4,     // Accept but only for this session.
            COOKIE_STATE_REJECT = 0x5,     // Reject all cookies.
            COOKIE_STATE_MAX = COOKIE_STATE_REJECT
        };

        /// <summary>
        /// Field order and sizes must match the native struct exactly, since the callee writes into
        /// it directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        [Flags]
        public enum SHGFI : uint
        {
            Icon = 0x000000100,     // get icon
            DisplayName = 0x000000200,     // get display name
            TypeName = 0x000000400,     // get type name
            Attributes = 0x000000800,     // get attributes
            IconLocatin = 0x000001000,     // get icon location
            ExeType = 0x000002000,     // return exe type
            SysIconIndex = 0x000004000,     // get system icon index
            LinkOverlay = 0x000008000,     // put a link overlay on icon
            Selected = 0x000010000,     // show icon in selected state
            Attr_Specified = 0x000020000,     // get only specified attributes
            /// <summary>
            /// Zero, so it cannot be tested with a bitwise AND; large is the default when SmallIcon
            /// is absent.
            /// </summary>
            LargeIcon = 0x000000000,     // get large icon
            SmallIcon = 0x000000001,     // get small icon
            OpenIcon = 0x000000002,     // get open icon
            ShellIconize = 0x000000004,     // get shell size icon
            PIDL = 0x000000008,     // pszPath is a pidl
            UseFileAttributes = 0x000000010,     // use passed dwFileAttribute
            AddOverlays = 0x000000020,     // apply the appropriate overlays
            OverlayIndex = 0x000000040,     // Get the index of the overlay
        }

        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct WNDCLASS
        {
            public uint style;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszMenuName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszClassName;
        }

        public enum ShowCommands
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern IntPtr GetFocus();

    }
}
