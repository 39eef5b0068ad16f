using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using daldaTia.Utilities;
using dalveMex;

namespace iwWCS
{
    /// <summary>
    /// The filer's hidden notification window: the add-in reports a linked mail folder whose contents
    /// changed (a DirtyFolderStub in WM_COPYDATA, wParam WM_USER + 1). The folder is added to the
    /// dirty folders and the dirty-folder filer is queued. In one process the notice comes straight
    /// through DirtyFolderNotification.InProcessReceiver.
    /// </summary>
    public class NotifyWindow : NativeWindow
    {
        private const int WM_USER = 0x400;
        private const int WM_COPYDATA = 0x4A;

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public void CreateNotificationWindow()
        {
            DirtyFolderNotification.InProcessReceiver = OnDirtyFolder;
            try
            {
                CreateHandle(new CreateParams { Caption = DirtyFolderNotification.WCS_WINDOW_TITLE });
                Application.Run();
            }
            catch (Exception ex)
            {
                Log.Info("No notification window (notices arrive in process only): " + ex.Message);
            }
        }

        public void DestroyNotificationWindow()
        {
            DirtyFolderNotification.InProcessReceiver = null;
            try
            {
                if (Handle != IntPtr.Zero)
                    DestroyHandle();
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA && m.WParam == new IntPtr(WM_USER + 1))
            {
                var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                OnDirtyFolder((DirtyFolderStub)Marshal.PtrToStructure(cds.lpData, typeof(DirtyFolderStub)));
                m.Result = new IntPtr(1);
                return;
            }
            base.WndProc(ref m);
        }

        private static void OnDirtyFolder(DirtyFolderStub stub)
        {
            try
            {
                if (DirtyFolders.Instance.Add(new DirtyFolder(stub)))
                    Scheduler.Instance?.AddItemToFilerQueue(FILER_TYPE.DIRTY_FOLDER);
            }
            catch (Exception ex)
            {
                Log.Error("Dirty folder notice not taken: " + ex.Message);
            }
        }
    }
}
