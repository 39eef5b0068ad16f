using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using Microsoft.Win32;
using SolleNix.Extension.CoAuthor;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// Co-authoring a document of the stand-in document server (stubs/WorkServer) in the SharePoint
    /// stand-in's library, through the inner commands the co-author buttons and iwl links run.
    /// </summary>
    [Collection("P059 SharePoint folder")]
    public class CoAuthoringJobTests : IDisposable
    {
        const string Key = @"software\daldatia\work\10.0\client\CoAuthoring";
        readonly string root = Path.Combine(Path.GetTempPath(), "p059-" + Guid.NewGuid().ToString("N"));
        // The SharePoint sign-in (and so its folder) is kept for the process, as the extension keeps it.
        static readonly string sharepoint = Path.Combine(Path.GetTempPath(), "p059-sharepoint-" + Process.GetCurrentProcess().Id);

        static CoAuthoringJobTests()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(sharepoint, true); } catch { } };
        }
        readonly System.Collections.Generic.List<string> mails = new System.Collections.Generic.List<string>();
        readonly Process server;
        readonly string config = Path.GetTempFileName();
        readonly string previousConfig = WServerMgr.Instance.UserConfigureFile;
        readonly WRestOnlineConnector connector = new WRestOnlineConnector();
        readonly IWDaldaTiaServer registered;
        readonly string workspaceId;

        public CoAuthoringJobTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = $"http://127.0.0.1:{port}/";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkServer.exe");
            server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port} --user alice@example.com --password secret --workspace Matter") { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();

            Environment.SetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT", sharepoint);
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice@example.com");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", "secret");
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key))
            {
                k.SetValue("OneDriveOnPremHost", "http://sharepoint.test/");
                k.SetValue("OneDrive Mounting Path", Path.Combine(root, "sync"));
                k.SetValue("OpenAfterInviteOnInit", 0);
                k.SetValue("AllowReplaceOriginalOnSync", 0);
            }
            Directory.CreateDirectory(Path.Combine(root, "sync"));
            daldaTia.Utilities.IWorkNativeMethods.AllowSetForegroundWindow = _ => true;
            StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 (client windows to notify) under Mono
            daldaTia.Utilities.IWorkNativeMethods.MAPISendMail = (session, hwnd, message, flags, reserved) => { mails.Add(message.subject); return 0; };
            IWorkMessageBox.Show = (text, caption, buttons, icon) => buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Yes;

            connector.Initialize(url);
            Assert.Equal(0, connector.AutoLogin());
            workspaceId = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter").Id;
            File.WriteAllText(config, $"<configuration><P059Server><url>{url}</url></P059Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            registered = WServerMgr.Instance.GetServerByUrl(url);
            for (int i = 0; i < 100 && registered.AutoLogin(out _, out _, true) != 0; i++)
                System.Threading.Thread.Sleep(100);
        }

        public void Dispose()
        {
            WServerMgr.Instance.UserConfigureFile = previousConfig;
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            try { server.Kill(); } catch { }
            File.Delete(config);
            try { Directory.Delete(root, true); } catch { }
        }

        WRestResponseContracts.DocProfile NewDocument(string name, string text)
        {
            string file = Path.Combine(root, name + ".docx");
            File.WriteAllText(file, text);
            return new WRestFolderDocuments("Active", workspaceId) { Connector = connector }.Post(file,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = name, Extension = "docx" } }).Profile;
        }

        long Run(WBaseCommand cmd, string docId, params (string, object)[] items)
        {
            var ctx = new WContextItems();
            ctx.Add("daldaTia.SelectedWObject", new WDocument { ID = docId, Database = "Active", ServerName = registered.Display_name });
            foreach (var (name, value) in items)
                ctx.Add(name, value);
            cmd.Initialize(ctx);
            return cmd.Execute();
        }

        IWDocument Reload(string docId)
        {
            return registered.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = docId, Database = "Active", ServerName = registered.Display_name }, true, true);
        }

        static string[] OnlineFiles(string name)
        {
            return Directory.GetFiles(sharepoint, "*.docx", SearchOption.AllDirectories).Where(f => !f.Contains(".versions") && !f.Contains(".meta") && f.Contains(name)).ToArray();
        }

        static string Sharing(string name)
        {
            return string.Join("\n", Directory.GetFiles(sharepoint, "*", SearchOption.AllDirectories).Where(f => f.Contains(".meta") && f.Contains(name)).Select(File.ReadAllText));
        }

        [Fact]
        public void ASharedDocument_EditedOnline_IsSyncedAndCheckedInAsANewVersion()
        {
            var doc = NewDocument("Plan P059", "first draft");

            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", (object)true), ("IManExt.Editors", new[] { "bob@example.com" })));

            IWDocument shared = Reload(doc.Id);
            Assert.True(shared.IsCheckedOut);
            string online = OnlineFiles("Plan P059").Single();
            Assert.Equal("first draft", File.ReadAllText(online));
            Assert.Contains("bob@example.com", Sharing("Plan P059"));
            Assert.Matches("^alice@example.com shared .*Plan P059", mails.Single());

            // Bob edits the online copy.
            File.WriteAllText(online, "edited by bob");

            // Sync: the online text becomes a new version and co-authoring goes on.
            Run(new WCoAuthorSyncCmd(), doc.Id);
            IWDocument synced = Reload(registered.RestAgency.DocumentAgent.GetLatestVersionId(shared));
            Assert.True(synced.VersionNumber > 1);
            Assert.True(synced.IsCheckedOut);
            Assert.Equal("edited by bob", Text(synced));

            // Check in: co-authoring ends, the online copy is gone.
            // The check-in dialog is answered with its default (a new version).
            using (new System.Threading.Timer(_ =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f is CoAuthorCheckinForm && f.IsHandleCreated)
                        f.BeginInvoke(new Action(() => ((Button)f.AcceptButton).PerformClick()));
            }, null, 500, 500))
                Run(new WCoAuthorCheckinCmd(), synced.ID);
            IWDocument latest = Reload(registered.RestAgency.DocumentAgent.GetLatestVersionId(shared));
            Assert.False(latest.IsCheckedOut);
            Assert.Equal("edited by bob", Text(latest));
            Assert.Empty(OnlineFiles("Plan P059"));
        }

        string Text(IWDocument doc)
        {
            string local = Path.Combine(root, Guid.NewGuid().ToString("N") + ".docx");
            Assert.True(registered.RestAgency.DocumentAgent.DownloadDocument(doc, local, IWEnumAttemptFileOperation.iwAttemptDownload));
            return File.ReadAllText(local);
        }

        [Fact]
        public void UnlockingASharedDocument_CancelsCoAuthoring()
        {
            var doc = NewDocument("Memo P059", "memo");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", (object)true), ("IManExt.Editors", new[] { "bob@example.com" })));
            Assert.True(Reload(doc.Id).IsCheckedOut);

            Run(new WCoAuthorUnlockCmd(), doc.Id, ("IManExt.CmdNoUI", (object)true));

            Assert.False(Reload(doc.Id).IsCheckedOut);
            Assert.Empty(OnlineFiles("Memo P059"));
        }
        [Fact]
        public void TheVersionHistory_OpensAnEarlierRevisionDownloadedFromTheSharePointHost()
        {
            var doc = NewDocument("History P059", "first draft");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", (object)true), ("IManExt.Editors", new[] { "bob@example.com" })));
            // Bob saves an edit online: SharePoint keeps the first draft as version 1.0.
            string online = OnlineFiles("History P059").Single();
            string host = Directory.GetDirectories(sharepoint).Single(d => online.StartsWith(d + "/"));
            using (var site = new Microsoft.SharePoint.Client.ClientContext("http://" + Path.GetFileName(host) + "/"))
            using (var edit = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("edited by bob")))
                Microsoft.SharePoint.Client.File.SaveBinaryDirect(site, online.Substring(host.Length), edit, true);

            string opened = null, listed = null;
            var start = daldaTia.Utilities.IWorkProcess.StartWithFileName;
            daldaTia.Utilities.IWorkProcess.StartWithFileName = f => { opened = f; return null; };
            try
            {
                // The history lists the one earlier revision; it is selected and opened.
                using (new System.Threading.Timer(_ =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (f is CoAuthorWorklistUxForm && f.IsHandleCreated)
                            f.BeginInvoke(new Action(() =>
                            {
                                var revisions = (ListView)f.Controls.Find("m_revisionListView", true).Single();
                                listed = string.Join(",", revisions.Items.Cast<ListViewItem>().Select(i => i.Text));
                                revisions.Items[0].Selected = true;
                                ((Button)f.Controls.Find("m_openRevisionButton", true).Single()).PerformClick();
                            }));
                }, null, 500, 500))
                    Run(new WCoAuthorHistoryCmd(), doc.Id);
            }
            finally
            {
                daldaTia.Utilities.IWorkProcess.StartWithFileName = start;
            }
            Assert.Equal("1.0", listed);
            Assert.Equal("first draft", File.ReadAllText(opened));
        }

        [Fact]
        public void GrantingEditAccessFromARequestLink_SharesTheDocumentWithTheRequester()
        {
            var doc = NewDocument("Brief P059", "brief");

            long rc = daldaTia.Work.Link.IwlLinkHandler.CreateInstance().Execute(
                $"iwl:dms={registered.Display_name}&lib=Active&num={doc.DocumentNumber}&ver=1&command=GrantEditAccessCmd&suffix=CoAuthor&param=carol@example.com");

            Assert.Equal(0, rc);
            Assert.True(Reload(doc.Id).IsCheckedOut);
            Assert.Matches("carol@example.com\tContributor", Sharing("Brief P059"));
        }
    }
}
