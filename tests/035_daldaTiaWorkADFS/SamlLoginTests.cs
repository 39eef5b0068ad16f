using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using daldaTia.Work.ADFS;
using Xunit;

namespace Tests.P035
{
    /// <summary>
    /// A browser whose login page, once navigated to, posts back a SAML response for the given
    /// audience (what the identity provider's page does after the user signs in).
    /// </summary>
    internal sealed class PostingBrowser : IViewWebBrowser2
    {
        private readonly string audience;
        public PostingBrowser(string audience) { this.audience = audience; }

        public static string Saml(string audience) =>
            "<samlp:Response xmlns:samlp=\"urn:oasis:names:tc:SAML:2.0:protocol\" xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\"><saml:Assertion><saml:Conditions NotOnOrAfter=\"2099-01-01T00:00:00Z\"><saml:AudienceRestriction><saml:Audience>"
            + audience + "</saml:Audience></saml:AudienceRestriction></saml:Conditions></saml:Assertion></samlp:Response>";

        public void Navigate(string urlString)
        {
            object url = urlString, flags = null, frame = null, headers = null;
            object post = Encoding.UTF8.GetBytes("SAMLResponse=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(Saml(audience)))) + "&RelayState=x\0");
            bool cancel = false;
            BeforeNavigate2?.Invoke(this, ref url, ref flags, ref frame, ref post, ref headers, ref cancel);
        }

        public WebBrowser2 Object => null;
        public void InitBrowser() { }
        public WebBrowserReadyState ReadyState => WebBrowserReadyState.Complete;
        public bool IsBusy => false;
        public string DocumentText { get; set; } = string.Empty;
        public string DocumentTitle => "Sign in";
        public IfIWorkHtmlDocument Document => null;
        public void Stop() { }
        public void Dispose() { IsDisposed = true; }
        public bool IsDisposed { get; private set; }
        public bool ScriptErrorsSuppressed { get; set; }
        public event WebBrowserNavigatingEventHandler Navigating;
        public event WebBrowserNavigatedEventHandler Navigated;
        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;
        public event CancelEventHandler NewWindow;
        public event WebBrowserProgressChangedEventHandler ProgressChanged;
        public event WebBrowserNavigateErrorEventHandler NavigateError;
        public event WebBrowserBeforeNavigate2EventHandler BeforeNavigate2;
    }

    /// <summary>
    /// The ADFS login form's view without a window, run by the form's own presenter: ShowDialog
    /// loads it (the browser navigates) and returns once the presenter closed it.
    /// </summary>
    internal sealed class HeadlessLoginForm : IViewADFSLoginForm
    {
        private readonly ADFSLoginFormPresenter presenter;
        public bool Closed;

        public HeadlessLoginForm()
        {
            presenter = new ADFSLoginFormPresenter(this);
            presenter.Initialize();
        }

        public DialogResult ShowDialog()
        {
            ViewLoad?.Invoke(this, EventArgs.Empty);
            return Closed ? DialogResult.OK : DialogResult.Cancel;
        }

        public string SAML { get => presenter.SAML; set => presenter.SAML = value; }
        public void CloseView()
        {
            Closed = true;
            ViewClosing?.Invoke(this, new FormClosingEventArgs(CloseReason.None, false));
        }

        public ADFSLoginForm Object => null;
        public string LoginUrl { get; set; }
        public int Timeout { get; set; }
        public string FormCaption { get; set; }
        public long ParentWindow { get; set; }
        public void StartTimer() { }
        public void StopTimer() { }
        public void InitView() { }
        public void AddWebBrowser(IViewWebBrowser2 browser) { }
        public void RemoveWebBrowser(IViewWebBrowser2 browser) { }
        public bool Transparent { get; set; } = true;
        public Size ViewClientSize { get; set; }
        public Size ViewSize { get; set; }
        public void CenterToDisplay() { }
        public void ActivateView() { }
        public event EventHandler ViewLoad;
        public event EventHandler ViewTick;
        public event FormClosingEventHandler ViewClosing;
        public event EventHandler ViewLoadFailed;
    }

    [Collection("P035 login server")]
    public class SamlLoginTests
    {
        private readonly LoginServer server;

        public SamlLoginTests(LoginServer server) { this.server = server; }

        [Fact]
        public void LoginFormCapturesTheSamlResponseForItsHostOnly()
        {
            WebBrowser2.CreateInstance = () => new PostingBrowser("https://dms.example.test/");
            var form = new HeadlessLoginForm { LoginUrl = "https://dms.example.test/work" };
            form.ShowDialog();
            Assert.True(form.Closed);
            Assert.Equal(PostingBrowser.Saml("https://dms.example.test/"), form.SAML);

            WebBrowser2.CreateInstance = () => new PostingBrowser("https://elsewhere.example.test/");
            form = new HeadlessLoginForm { LoginUrl = "https://dms.example.test/work" };
            form.ShowDialog();
            Assert.False(form.Closed);
            Assert.Equal(string.Empty, form.SAML);
        }

        [Fact]
        public void SamlAgentSendsTheCapturedResponseToTheServer()
        {
            WebBrowser2.CreateInstance = () => new PostingBrowser(server.Url);
            WSamlLoginAgent.CreateLoginForm = () => new HeadlessLoginForm();
            var agent = WLoginAgentFactory.CreateAgent(CommonLoginTypes.Saml);
            agent.HostUri = server.Url;
            // The stand-in server takes user names and passwords only, so it refuses the response.
            Assert.False(agent.GetRefreshToken());
            Assert.False(agent.LoginCancelled);
            Assert.Equal(401, agent.LastErrorCode);
        }
    }
}
