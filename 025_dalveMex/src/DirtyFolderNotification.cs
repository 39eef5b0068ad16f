/*
 * Tells another window, found by its class name and title, that a filing folder has gone dirty,
 * that a server has connected, and when the host starts or exits. Send hands the folder details
 * straight to InProcessReceiver when one is set. Otherwise it copies them into unmanaged memory
 * and delivers them with a blocking WM_COPYDATA message. The other notices are posted as bare
 * messages with no data. The static constructor hooks the server-connected event, and OutlookExit
 * unhooks it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace dalveMex
{
    public static class DirtyFolderNotification
    {
        /// <summary>
        /// FindWindow needs both the class name and the title to match, and every method looks the
        /// window up again on each call, so a window that appears later is still found.
        /// </summary>
        public const string WCS_WINDOW_CLASS_NAME = "iMan_iwWCS_Notify_Class";
        public const string WCS_WINDOW_TITLE = "iMan_iwWCS_Notification_Window";

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string className, string windowTitle);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Offsets from WM_USER tell the receiver which event arrived: +1 (0x401) is the wParam of
        /// the dirty-folder copy, +2 is server connected, +3 is startup and +4 is exit.
        /// </summary>
        const int WM_USER = 0x400;
        /// <summary>
        /// Windows copies the buffer described by COPYDATASTRUCT into the receiving process for the
        /// length of a SendMessage call only, which is why Send uses SendMessage and not
        /// PostMessage.
        /// </summary>
        const int WM_COPYDATA = 0x4A;

        /// <summary>
        /// Runs once, just before any static member is first used, so the handler is hooked only
        /// when the class is first touched.
        /// </summary>
        static DirtyFolderNotification()
        {
            ConnectionMgr.OnServerConnected += OnServerConnected;
        }

        /// <summary>
        /// The caller owns the returned block and must release it with IntPtrFree; the size comes
        /// from the marshalled layout of the value.
        /// </summary>
        public static IntPtr IntPtrAlloc<T>(T param)
        {
            IntPtr retval = Marshal.AllocHGlobal(Marshal.SizeOf(param));
            Marshal.StructureToPtr(param, retval, false);
            return retval;
        }

        /// <summary>
        /// Takes the pointer by ref so it can zero the caller's variable, which makes a second call
        /// a no-op rather than a double free.
        /// </summary>
        public static void IntPtrFree(ref IntPtr preAllocated)
        {
            if (IntPtr.Zero != preAllocated)
            {
                Marshal.FreeHGlobal(preAllocated);
                preAllocated = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Set by the filer's notification window when the add-in and the filer share a process
        /// (there is no window-message channel here): the notice is handed to it directly.
        /// </summary>
        public static Action<DirtyFolderStub> InProcessReceiver { get; set; }

        /// <summary>
        /// Returns true once the notice is handed over or sent, and false when no window is found
        /// or an exception occurs; the result of SendMessage is not checked.
        /// </summary>
        public static bool Send(IWFilingFolder wFilingFolder)
        {
            Log.TraceEnter();
            bool retval = false;
            try
            {
                // This path skips the window lookup and all marshalling.
                if (InProcessReceiver != null)
                {
                    InProcessReceiver(new DirtyFolderStub
                    {
                        ServerURL = wFilingFolder.ServerName,
                        DatabaseName = wFilingFolder.Database,
                        StoreEntryId = wFilingFolder.store_entryid,
                        FolderEntryId = wFilingFolder.folder_entryid,
                        WorkFolderId = wFilingFolder.folder_id,
                        FolderName = wFilingFolder.folder_name,
                        MailboxOwner = wFilingFolder.mailbox_owner
                    });
                    // The early return logs its own trace exit so that the enter and exit entries
                    // stay paired.
                    Log.TraceExit();
                    return true;
                }

                IntPtr hWnd = FindWindow(WCS_WINDOW_CLASS_NAME, WCS_WINDOW_TITLE);
                if (IntPtr.Zero != hWnd)
                {
                    Log.Debug("Found WCS window. Sending notification");

                    DirtyFolderStub data = new DirtyFolderStub();
                    data.ServerURL = wFilingFolder.ServerName;
                    data.DatabaseName = wFilingFolder.Database;
                    data.StoreEntryId = wFilingFolder.store_entryid;
                    data.FolderEntryId = wFilingFolder.folder_entryid;
                    data.WorkFolderId = wFilingFolder.folder_id;
                    data.FolderName = wFilingFolder.folder_name;
                    data.MailboxOwner = wFilingFolder.mailbox_owner;


                    IntPtr dataptr = IntPtrAlloc(data);
                    COPYDATASTRUCT cds = new COPYDATASTRUCT();
                    cds.dwData = IntPtr.Zero;
                    cds.lpData = dataptr;
                    // cbData matches the size that IntPtrAlloc allocated for the same value.
                    cds.cbData = Marshal.SizeOf(data);

                    IntPtr cdsptr = IntPtrAlloc(cds);
                    // Blocks until the receiver's window procedure returns, so both buffers can be
                    // freed right after this call.
                    IntPtr result = SendMessage(hWnd, WM_COPYDATA, new IntPtr(WM_USER + 1), cdsptr);

                    // free allocated memory
                    IntPtrFree(ref cdsptr);
                    IntPtrFree(ref dataptr);
                    retval = true;
                }
                else
                {
                    Log.Debug("Could not find WCS window");
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged and swallowed, leaving retval false.
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();
            return retval;

        }

        //===========================================================================
        static void OnServerConnected(object server, EventArgs args)
        {
            // Handler for the server-connected event. PostMessage queues WM_USER+2 (0x402) and
            // returns without waiting for the receiver.
            Log.TraceEnter();
            try
            {
                IntPtr hWnd = FindWindow(WCS_WINDOW_CLASS_NAME, WCS_WINDOW_TITLE);
                if (IntPtr.Zero != hWnd)
                {
                    PostMessage(hWnd, WM_USER + 2, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    Log.Debug("Could not find WCS window");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();

        }

        //===========================================================================
        public static void OutlookStartup()
        {
            Log.TraceEnter();
            try
            {
                IntPtr hWnd = FindWindow(WCS_WINDOW_CLASS_NAME, WCS_WINDOW_TITLE);
                if (IntPtr.Zero != hWnd)
                {
                    // The startup notice carries no data in either parameter.
                    PostMessage(hWnd, WM_USER + 3, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    Log.Debug("Could not find WCS window");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();

        }

        //===========================================================================
        public static void OutlookExit()
        {
            Log.TraceEnter();
            try
            {
                //unhook the server connect handler
                ConnectionMgr.OnServerConnected -= OnServerConnected;

                // The handler was removed just above and the static constructor never runs again,
                // so later server connections send no notices.
                IntPtr hWnd = FindWindow(WCS_WINDOW_CLASS_NAME, WCS_WINDOW_TITLE);
                if (IntPtr.Zero != hWnd)
                {   
                    Log.Info("find WCS window");     
                    PostMessage(hWnd, WM_USER + 4, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    Log.Info("Could not find WCS window");
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();
        }


    }
}
