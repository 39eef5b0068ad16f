/*
 * Holds replaceable delegates that create a WebView2 browser view and reset its data folder for a
 * caller id, both defaulting to WorkWebView2.
 */
using System;

namespace daldaTia.Work.ADFS
{
    public static class WBrowserFactory
    {
        public static System.Func<String, IWorkBrowserView> CreateWebView2 { get; set; } = (callerID) => WorkWebView2.CreateInstance(callerID);
        public static System.Action<string> ResetBrowserDataFolder { get; set; } = (callerID) => WorkWebView2.ResetBrowserDataFolder(callerID);

    }
}
