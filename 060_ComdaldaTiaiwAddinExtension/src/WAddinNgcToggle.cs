/*
 * Switches co-authoring on or off for the active file from a ribbon command. It does this by
 * closing the file in Office and reopening it on the server in the other mode. Execute reads
 * whether the file is already co-authored into Lock, runs a chain of checks that each return -1
 * and stop early, and closes the file. It then hands PostCloseAndOpen to a worker task. That task
 * polls the server until the checkout clears and posts OpenCallBack back through SyncContext,
 * which calls the Open delegate. Both Open and SyncContext must be assigned by the host, or the
 * reopen is dropped with only a debug log.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System.Threading.Tasks;
using System.Windows.Forms;
using daldaTia.iwCommands;
using iwForms;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [Guid("83A2A7AB-4812-441A-A007-0614E5FB5745")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcToggle")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinNgcToggle : WAddinBaseCommand, IWAddinFileHandler, IWAddinNgcToggle
    {
        /// <summary>
        /// Poll budget: 30 tries at 500 ms each gives the server about 15 seconds to release the
        /// checkout after the close.
        /// </summary>
        private const int MAXIMUM_TRY_COUNT = 30;
        private const int FILE_CLOSE_MONITOR_INTERVAL = 500;

        private IWOfficeApplication _officeApplication;

        #region Properties

        /// <summary>
        /// True when the file was co-authored at click time, so this run turns co-authoring off and
        /// locks the document. PostCloseAndOpen may flip it.
        /// </summary>
        private bool Lock { get; set; }

        public override string Label => LocalizableResources.IDS_COAUTHORING;

        public override string Screentip
        {
            get
            {
                // A password-protected file always shows the "enable" text, even if it is
                // co-authored, because Execute refuses to toggle such files.
                return (ActiveFile?.NgcFile == null || IsPasswordProtected(ActiveFile)) ? LocalizableResources.NGC_IDS_COAUTHORING_ENABLE : LocalizableResources.NGC_IDS_COAUTHORING_DISABLE;
            }
        }

        public override string Supertip
        {
            get
            {
                return (ActiveFile?.NgcFile == null || IsPasswordProtected(ActiveFile)) ? LocalizableResources.NGC_IDS_COAUTHORING_ENABLE_TOOLTIP : LocalizableResources.NGC_IDS_COAUTHORING_DISABLE_TOOLTIP;
            }
        }

        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        public override string ImageName
        {
            get
            {
                return (ActiveFile?.NgcFile == null || IsPasswordProtected(ActiveFile)) ? "toggle_off" : "toggle_on";
            }
            set
            {
                // Empty implementation.
            }
        }

        public override bool Visible
        {
            get
            {
                // The command shows only when the desktop co-authoring feature is not disabled and
                // there is either a document or a co-authored file to act on.
                return (!NgcUtility.IsM365ForDesktopDisabled() && (ActiveFile?.WDocument != null || ActiveFile?.NgcFile != null));
            }
        }

        public override bool Enabled
        {
            get
            {
                // Offline mode disables the button, because the toggle needs the server to check
                // the document in and out.
                return (ConnectionMode != IWEnumConnectionMode.iwEnumSiteOffline && (ActiveFile?.WDocument != null || ActiveFile?.NgcFile != null));
            }
        }

        #endregion

        #region RibbonBase overrides

        public override long Execute()
        {
            Log.TraceEnter();

            try
            {
                // Lock must be captured before anything else runs, since every later check and the
                // reopen mode depend on the starting state.
                Lock = ActiveFile?.NgcFile != null;
                var hwnd = (nint?)ContextItems.ObjectByName("ActiveWindowHWnd");
                var activeWindowToken = hwnd is null ? null : new WindowToken(hwnd.Value);

                if (IsPasswordProtected(ActiveFile))
                {
                    NgcUtility.ShowPasswordProtectedWarningMessage(activeWindowToken);
                    return -1;
                }

                // execute WAddinBaseCommand.Execute function
                base.Execute();

                // Repeats the Enabled conditions, because the button state can be stale by the
                // time Execute runs.
                if (ConnectionMode == IWEnumConnectionMode.iwEnumSiteOffline || (ActiveFile?.WDocument == null && ActiveFile?.NgcFile == null))
                {
                    return -1;
                }

                // A co-authored file may have no document set directly, so the document is fetched
                // through its co-authoring file instead.
                var document = ActiveFile.WDocument ?? ActiveFile.NgcFile?.GetWDocument();

                if (document == null)
                {
                    return -1;
                }

                // Only turning co-authoring on needs the eligibility check. A file that fails it
                // is reported as an unsupported type when its extension is not supported, and
                // otherwise as too large.
                if (!Lock && !NgcUtility.CanOpenInNgc(document, (IWEnumAttemptFileOperation)MAXIMUM_TRY_COUNT, false))
                {
                    if (!NgcUtility.IsSupportedNgcFile(document.DocExtension))
                        NgcUtility.ShowTypeWarningMessage(activeWindowToken);
                    else
                        NgcUtility.ShowSizeWarningMessage(activeWindowToken);
                    return -1;
                }

                _officeApplication = ContextItems.ObjectByName("IntegratedApplication") as IWOfficeApplication;

                if (_officeApplication == null)
                {
                    return -1;
                }

                // CanLockDocument receives the intended lock state, so a file that cannot be
                // locked is stopped here before it is closed.
                if (!NgcUtility.CanLockDocument(document, Lock))
                {
                    NgcUtility.ShowLockWarningMessage(activeWindowToken);
                    return -1;
                }
                
                var patched = false;
                BaseOfficeAppPatcher.SavingDocument(ApplicationObject, ActiveFile, ref patched);

                // If the patcher reports it handled the save itself, the toggle stops rather than
                // closing a document that is mid-save.
                if (patched)
                {
                    return -1;
                }

                var officeDocument = _officeApplication.ActiveDocument;
                // The Office document's full name is preferred over the add-in file's, so the path
                // that actually matches the open window is used.
                _officeApplication.CloseFile(officeDocument?.FullName ?? ActiveFile.FullName);

                // Polling blocks for up to about 15 seconds, so it runs off the UI thread. Any
                // exception inside it is not caught by Execute's handler.
                Task.Run(() =>
                {
                    PostCloseAndOpen(document);
                });
            }
            catch (Exception exception)
            {
                WProdCloudLog.PublishException(ExceptionType.Darn, exception);

                return -1;
            }
            finally
            {
                Log.TraceExit();
                // Runs even after early returns, so every click is reported. The title is chosen
                // from the file's state at this point.
                var logTitle = ActiveFile?.NgcFile != null ? "Disable Co-authoring Clicked" : "Enable Co-authoring Clicked";
                var server = WServerMgr.Instance.PreferredServer;
                AnalyticsUtil.SendToSegment(logTitle, server, CommandAnalytics.DefaultNgcProperties());
            }
            return 0;
        }

        /// <summary>
        /// Host-supplied delegate that reopens the document. It is called on the SyncContext
        /// thread.
        /// </summary>
        public Func<IWDocument, bool> Open { get; set; }

        public SynchronizationContext SyncContext { get; set; }

        private void PostCloseAndOpen(IWDocument wDocument)
        {
            try
            {
                Utilities.ShowWaitCursor();
                // Refetches the document so IsCheckedOut reflects the server state after the
                // close, not the state held in the cached object.
                wDocument = wDocument.Server.RestAgency.DocumentAgent.GetDocument(wDocument);

                // Give it some time
                for (var i = 0; i < MAXIMUM_TRY_COUNT; i++)
                {
                    // Stops as soon as the server shows the document is released, or if it can no
                    // longer be fetched.
                    if (wDocument == null || !wDocument.IsCheckedOut)
                    {
                        break;
                    }

                    Task.Delay(FILE_CLOSE_MONITOR_INTERVAL).Wait();
                    wDocument = wDocument.Server.RestAgency.DocumentAgent.GetDocument(wDocument);
                }

                // Still checked out after all retries means the lock change did not take effect,
                // so Lock is flipped to reopen in the mode the file is actually in.
                if (wDocument != null && wDocument.IsCheckedOut)
                {
                    Lock = !Lock;
                }

                // Falls back to the current thread's context. On this worker thread that may be
                // null, which ends the reopen.
                if (SyncContext == null)
                {
                    SyncContext = SynchronizationContext.Current;
                }

                if (SyncContext == null)
                {
                    Log.Debug("SyncContext is null");
                    return;
                }

                NgcUtility.SetDefaultRibbonTab("daldaTia.TabWorkSite");

                var callBack = new SendOrPostCallback(OpenCallBack);
                // The flag records whether the checkout is still held. OpenCallBack uses it to
                // warn after the reopen.
                var openCallbackState = Tuple.Create(wDocument, wDocument?.IsCheckedOut ?? false);
                SyncContext.Post(callBack, openCallbackState);
            }
            finally
            {
                Utilities.HideWaitCursor();
            }
        }

        private void OpenCallBack(object state)
        {
            // Ignores any state that is not the tuple built by PostCloseAndOpen.
            if (!(state is Tuple<IWDocument, bool> openCallbackState))
                return;

            var documentToOpen = openCallbackState.Item1;
            if (documentToOpen == null)
                return;

            if (Open == null)
            {
                Log.Debug("Open is null");
                return;
            }
            
            // The warning is parented to the Office window that is active at callback time, which
            // may differ from the one in Execute.
            var hwnd = _officeApplication?.GetActiveWindowHandle();
            WindowToken activeWindowToken = hwnd is null ? null : new WindowToken(hwnd.Value);

            // If the document lock really failed, show a warning message after the document opens.
            if (openCallbackState.Item2)
            {
                NgcUtility.ShowLockWarningMessage(activeWindowToken);
            }

            // The context is created with the inverse of Lock, so a locked reopen is not
            // co-authored and an unlocked one is.
            using (NgCoAuthoringContext.Create(!this.Lock))
            {
                Open(documentToOpen);
            }

            // If the server went offline while a locked copy was being opened, the just-opened
            // file is closed again.
            if (documentToOpen.Server.IsConnected == IWEnumConnectionMode.iwEnumSiteOffline && Lock)
            {
                _officeApplication?.CloseFile(documentToOpen.FilePath);
            }
        }

        #endregion


        #region Private Methods

        private static bool IsPasswordProtected(IWAddinFile wAddinFile)
        {
            return BaseOfficeAppPatcher.IsPasswordProtected(wAddinFile);
        }

        #endregion
    }
}
