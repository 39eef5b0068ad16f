using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    public class UserControlResultPresenter
    {

        /// <summary>
        /// Number of detail rows shown while collapsed; the view-all toggle appears only when there
        /// are more than this.
        /// </summary>
        const int PARTIAL_VIEW_ITEM_COUNT = 3;
        protected bool DetailsShown { get; set; }

        protected WServiceResultEventArgs Result { get; set; }

        public UserControlResultPresenter(IViewUserControlResult v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("null IViewUserControlResult object");
            }

            View = v;
            DetailsShown = false;
            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            View.ToggleDetails += View_ToggleDetails;
            View.LinkClicked += View_LinkClicked;
        }
        /// <summary>
        /// Only absolute, well-formed URIs are acted on; anything else is ignored silently. File
        /// URIs go through the local open logic instead of the shell.
        /// </summary>
        private void View_LinkClicked(object sender, ResultLinkEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            Log.Debug($"open url: {e.Url}");
            if (Uri.IsWellFormedUriString(e.Url, UriKind.Absolute))
            {
                Uri url = new Uri(e.Url);
                if (url.IsFile)
                {
                    OpenLocalFile(url.LocalPath);
                    return;
                }
                IWorkProcess.Start(e.Url);
            }
        }

        /// <summary>
        /// Does nothing when the file does not exist. Otherwise it either raises the window of a
        /// process that already holds the file, or starts a new process with the chosen verb.
        /// </summary>
        protected virtual void OpenLocalFile(string fileName)
        {
            if (!IWorkFile.Exists(fileName))
            {
                return;
            }
            IfIWorkProcess[] processesWhoAreLockingFile = StaticMethods.FileUtil_WhoIsLocking(fileName);
            if (processesWhoAreLockingFile != null && processesWhoAreLockingFile.Length > 0)
            {
                // * when there is process locks the working file, we simply show the window of this process because when a user is trying to reopen a non-read-only doc when he/she designated another copy of the same doc to be the working file
                SetWindowForeground(processesWhoAreLockingFile[0]);
                return;
            }

            // * for the rest of the circumstances, either a working file is newly created during designation, which will be read-write for sure and can be launched with the normal 'open' verb, or an existing file, which could be either read-only or read-write, in which case the file attributes are already threse, so again, we can simply launch app with the default verb.

            IfIWorkProcessStartInfo psi = IWorkProcessStartInfo.CreateInstanceWithFileName(fileName);
            string verb = string.Empty;
            IWDocument wObj = StaticMethods.WDocumentManager_GetWObjectFromPath(fileName);
            // currently if this local file that we know is checked out on server but is marked as read-only, we'd request as many verbs as possible to open it
            if (wObj != null && wObj.IsCheckedOut && string.Compare(wObj.checkout_path, fileName, true) == 0)
            {
                // A checked-out document opened at its own checkout path gets the plain "open"
                // verb so it is edited read-write.
                verb = Array.Find(psi.Verbs, s => string.Compare(s, "open", true) == 0); // open the read-write file
            }

            if (string.IsNullOrEmpty(verb))
            {
                // Otherwise "viewprotected" is preferred; if the handler has no such verb, a
                // document that is not checked out is made read-only before falling back to
                // "open".
                verb = Array.Find(psi.Verbs, s => string.Compare(s, "viewprotected", true) == 0);	// open the read-only working file that is newly created and not locked on server
                if (string.IsNullOrEmpty(verb))
                {
                    if (wObj != null && !wObj.IsCheckedOut)	// open the read-only working file and make it read-only which is already copied from server
                    {
                        IWorkFile.SetAttributes(fileName, FileAttributes.ReadOnly);
                    }
                    verb = Array.Find(psi.Verbs, s => string.Compare(s, "open", true) == 0);
                }
            }

            // With no usable verb, a fresh start info with shell execute lets the system choose
            // the default action.
            if (string.IsNullOrEmpty(verb))
            {
                psi = IWorkProcessStartInfo.CreateInstance();
                psi.UseShellExecute = true;
                psi.FileName = fileName;
            }
            else
            {
                psi.Verb = verb;
            }
            IfIWorkProcess newProc = IWorkProcess.StartWithStartInfo(psi);
            SetWindowForeground(newProc);
        }

        private void SetWindowForeground(IfIWorkProcess p)
        {
            // * if we failed StartInfo.Verb, process is a null pointer above, but at least we need this foreground window setting once the working file is in the right state.
            if (p != null)
            {
                // The process id is cast to UInt32 for the native call; the process may be null
                // when starting it failed.
                IWorkNativeMethods.AllowSetForegroundWindow((UInt32)p.Id);  // this is to allow set-foreground when this normal process has been started by context menu elevated tray icon process
                IWorkNativeMethods.SetForegroundWindow(p.MainWindowHandle);
            }
        }

        /// <summary>
        /// Toggles between all rows and the first PARTIAL_VIEW_ITEM_COUNT rows; the state starts
        /// collapsed.
        /// </summary>
        private void View_ToggleDetails(object sender, EventArgs e)
        {
            if (DetailsShown)
            {
                View.ShowPartialDetails(PARTIAL_VIEW_ITEM_COUNT);
                DetailsShown = false;
            }
            else
            {
                View.ShowAllDetails();
                DetailsShown = true;
            }
        }

        protected IViewUserControlResult View { get; set; }

        public void DataBinding(WServiceResultEventArgs result)
        {
            Result = result;
            ShowResult();
        }

        /// <summary>
        /// ColorCode values other than the three handled leave the icon and colours unchanged. Only
        /// success sets an activity image.
        /// </summary>
        private void ShowResult()
        {
            // * display the base message
            switch (Result.ColorCode)
            {
                case WServiceResultColorCode.Success:
                    View.ShowAsSucceeded();
                    View.SetImage(Result.ActivityType);
                    break;

                case WServiceResultColorCode.Failure:
                    View.ShowAsFailure();
                    break;

                case WServiceResultColorCode.Offline:
                    View.ShowAsOffline();
                    break;
            }
            View.SetMessage(Result.Message);

            // * display additional remarks
            bool viewAllEnabled = false;
            // Every detail is added even when collapsed; the view then hides rows past the limit.
            // For example, 5 details give 3 visible rows and the toggle enabled, while 3 give no
            // toggle.
            if (Result.Details != null && Result.Details.Any())
            {
                foreach (var det in Result.Details)
                {
                    View.AddDetailItem(det.Url, det.AltText, det.Tooltip);
                }
                if (Result.Details.Length > PARTIAL_VIEW_ITEM_COUNT)
                {
                    viewAllEnabled = true;
                }
            }

            if (viewAllEnabled)
            {
                View.EnableViewAll();
            }
            else
            {
                View.DisableViewAll();
            }
            View.ShowPartialDetails(PARTIAL_VIEW_ITEM_COUNT);
        }
    }
}
