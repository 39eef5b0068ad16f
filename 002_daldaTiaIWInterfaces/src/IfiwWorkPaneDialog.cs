using System;
using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Contract for the docked work pane that hosts web content next to a native parent window.
    /// </summary>
    public interface IfiwWorkPaneDialog : IfiwForm
    {
        // Unique: take the handle to the parent window as well as the COM, IWExpWrapper interface on the COM object (to enable callbacks)
        void Initialize(IntPtr hWindow, object oExpWrapper);

        // Uniqe: object for determining where the form is supposed to be docked
        object RectExplorer { set; }

        Point Location { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        bool Visible { get; set; }

        // Unique: make visible, set its open status, and tell it where to navigate to
        void Display(bool bVisible, bool bOpenStatus, string strURL);

        // Also unique: dispose of the COM object and the form
        void UnInitialize();

        // Unique: Workaround for a bug in the FileDialogBase Wrapper that causes a crash when you call OpenFileDialog
        // The workaround is to first run this to place a window in what turns out to be the middle of the native hook object's
        // initialization.
        void HookRepairControl();

        /// <summary>
        /// Flag kept separately from Visible.
        /// </summary>
        bool HiddenDialog { get; set; }
        bool IsClosed { get; set; }
        /// <summary>
        /// Native window handle of the pane.
        /// </summary>
        IntPtr Handle { get; }

        object RectTaskPane { set; }

        void RefreshPage(string strURL);

        void Show();

        void SetLocation(Point oPt);

        void NavigateToStartLocation(object start_object);

        void DockPane();

        string GetURL();

        /// <summary>
        /// Receives the file picker result as a JSON string.
        /// </summary>
        void ReturnFilePickerResponse(string sOutputParamsAsJson);

        void Navigate(string sUrl);

        /// <summary>
        /// PushBrowser and PopBrowser pair up; PopBrowser hands the browser back as a Control.
        /// </summary>
        void PushBrowser(object oBrowser);

        Control PopBrowser();

        void HideForm();

        void SetVisible();

        void ResetDockMenu();

        void NavigateToFolder(string strFolderId);

        void OnRefreshToken();

        /// <summary>
        /// Read only, so callers can tell a shutdown close apart from one the user started.
        /// </summary>
        bool ClosedOnWindowsShutdown { get; }

        void RefreshFolderContent(string folderId);
    }
}
