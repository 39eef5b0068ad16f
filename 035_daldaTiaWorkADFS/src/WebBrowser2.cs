// The IE browser control of the ADFS login form: the WinForms WebBrowser plus the two events of the
// control's DWebBrowserEvents2 sink that WebBrowser doesn't raise (BeforeNavigate2, with the posted
// data the SAML response is read from, and NavigateError). IE is Windows-only: under Mono the
// control has no ActiveX instance, so the sink isn't joined and the two events don't fire.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    public delegate void WebBrowserBeforeNavigate2EventHandler(object sender, ref object URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel);

    public delegate void WebBrowserNavigateErrorEventHandler(object sender, ref object url, ref object frame, ref object statusCode, ref bool cancel);

    public class WebBrowser2 : WebBrowser, IViewWebBrowser2
    {
        public static Func<IViewWebBrowser2> CreateInstance { get; set; } = () => new WebBrowser2();

        private AxHost.ConnectionPointCookie cookie;

        public WebBrowser2 Object => this;

        public event WebBrowserNavigateErrorEventHandler NavigateError;
        public event WebBrowserBeforeNavigate2EventHandler BeforeNavigate2;

        public void InitBrowser()
        {
            Dock = DockStyle.Fill;
            ScriptErrorsSuppressed = true;
        }

        public new IfIWorkHtmlDocument Document => base.Document == null ? null : IWorkHtmlDocument.CreateInstance(base.Document);

        protected override void CreateSink()
        {
            base.CreateSink();
            try
            {
                cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new EventSink(this), typeof(DWebBrowserEvents2));
            }
            catch (Exception e)
            {
                Logger.LogMessage("browser events not joined: " + e.Message);
            }
        }

        protected override void DetachSink()
        {
            cookie?.Disconnect();
            cookie = null;
            base.DetachSink();
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class EventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly WebBrowser2 browser;

            internal EventSink(WebBrowser2 browser)
            {
                this.browser = browser;
            }

            public void BeforeNavigate2(object pDisp, ref object URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
            {
                browser.BeforeNavigate2?.Invoke(browser, ref URL, ref flags, ref targetFrameName, ref postData, ref headers, ref cancel);
            }

            public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
            {
                browser.NavigateError?.Invoke(browser, ref URL, ref frame, ref statusCode, ref cancel);
            }
        }
    }
}
