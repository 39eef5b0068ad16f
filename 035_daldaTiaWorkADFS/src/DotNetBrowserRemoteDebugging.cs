using System;
using System.Collections.Generic;
using daldaTia.Utilities;
using DotNetBrowser;
using daldaTia.Work;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    // to enable/disable remote debugging, you have to set values TWO places:
    // 1. WLoginOptions.RemoteDebuggingChromiumBrowser - let's the browser do
    //    the right thing
    // 2. DWORD HKCU\Software\daldaTia\Work\10.0\ADFS - "RemoteDebuggingChromiumBrowser"
    //
    // due to the way the PIs works, there's currently no cross process communication
    // of these flags; that means the infrastructure has to support remote debugging
    // for each process (see AddInstance())
    //
    // also, the current infrastructure allows only one instance to debug each time;
    // if you want to allow multiple instances to support remote debugging, we will
    // have to change it in DotNetBrowser2.cs::CreateInstance
    public class DotNetBrowserRemoteDebugging : IDotNetBrowserRemoteDebugging
    {
        /// <summary>
        /// Activate, Deactivate and Debug share this lock because the instance is shared by every
        /// browser in the process.
        /// </summary>
        private readonly object _lock = new object();

        public bool IsAllowed
        {
            get { return WLoginOptions.RemoteDebuggingChromiumBrowser; }
        }

        public bool Activated { get; private set; }

        private List<string> VisitedUrls { get; set; } = new List<string>();

        public void Activate()
        {
            lock (_lock)
            {
                if (!Activated && IsAllowed)
                {
                    // The visited list is cleared only on a real activation, so each debugging
                    // session opens its URLs again.
                    VisitedUrls.Clear();
                    Activated = true;
                }
            }
        }

        public void Deactivate()
        {
            lock (_lock)
            {
                if (Activated)
                {
                    // VisitedUrls is kept here; it is cleared on the next Activate.
                    Activated = false;
                }
            }
        }

        public static Func<IDotNetBrowserRemoteDebugging> CreateInstance { get; set; } = () => { return new DotNetBrowserRemoteDebugging(); };

        // should only be called for first browser
        public void Debug(Browser browser)
        {
            lock (_lock)
            {
                try
                {
                    if (!Activated)
                    {
                        return;
                    }

                    // A null browser gives a null URL, and the method returns without doing
                    // anything.
                    string url = browser?.GetRemoteDebuggingURL();
                    if (string.IsNullOrEmpty(url)
                        || !Uri.IsWellFormedUriString(url, UriKind.Absolute)
                        || VisitedUrls.Contains(url))
                    {
                        return;
                    }

                    Logger.Debug("open remote debugging url in Chrome - " + url);
                    IWorkProcess.StartStringString("chrome.exe", url);
                    // The URL is recorded only after Chrome was started. If starting throws, the
                    // next finished load tries again.
                    VisitedUrls.Add(url);
                }
                catch (Exception err)
                {
                    Logger.Debug(err);
                }
            }
        }
    }
}
