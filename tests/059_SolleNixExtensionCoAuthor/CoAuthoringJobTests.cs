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
using Tests.P051;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// Co-authoring a document of the stand-in document server (stubs/WorkServer) in the SharePoint
    /// stand-in's library, through the inner commands the co-author buttons and iwl links run; the
    /// commands sign in to the server themselves (nothing signs the program in first).
    /// </summary>
    [Collection("P059 SharePoint folder")]
    public class CoAuthoringJobTests : IDisposable, IClassFixture<Tests.P046.IwlBackgroundFixture>
    {
        readonly Tests.P046.IwlBackgroundFixture iwlbackground;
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
        readonly string url;

        public CoAuthoringJobTests(Tests.P046.IwlBackgroundFixture iwlbackground)
        {
            this.iwlbackground = iwlbackground;
            (server, url) = ServerFixture.StartWorkServer("--user alice@example.com --password secret --workspace Matter");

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
            daldaTia.Utilities.IWorkNativeMethods.MAPISendMail = (session, hwnd, message, flags, reserved) => { mails.Add(message.subject + "\n" + message.noteText); return 0; };
            IWorkMessageBox.Show = (text, caption, buttons, icon) => buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Yes;

            connector.Initialize(url);
            Assert.Equal(0, connector.AutoLogin());
            workspaceId = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter").Id;
            File.WriteAllText(config, $"<configuration><P059Server><url>{url}</url><databases>Active</databases></P059Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            registered = WServerMgr.Instance.GetServerByUrl(url);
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

            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));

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
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));
            Assert.True(Reload(doc.Id).IsCheckedOut);

            Run(new WCoAuthorUnlockCmd(), doc.Id, ("IManExt.CmdNoUI", true));

            Assert.False(Reload(doc.Id).IsCheckedOut);
            Assert.Empty(OnlineFiles("Memo P059"));
        }
        [Fact]
        public void TheVersionHistory_OpensAnEarlierRevisionDownloadedFromTheSharePointHost()
        {
            var doc = NewDocument("History P059", "first draft");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));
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

            int result = iwlbackground.RunLink(
                $"iwl:dms=127.0.0.1&lib=Active&num={doc.DocumentNumber}&ver=1&command=GrantEditAccessCmd&suffix=CoAuthor&param=carol@example.com");

            Assert.Equal((int)iwZipHttpServer.EIWLResult.eIWLResult_Succeeded, result);
            Assert.True(Reload(doc.Id).IsCheckedOut);
            Assert.Matches("carol@example.com\tContributor", Sharing("Brief P059"));
        }

        [Fact]
        public void RequestingAccessFromALink_MailsTheOwnerANoticeWithTheMessage()
        {
            var doc = NewDocument("Access P059", "text");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));

            long rc = daldaTia.Work.Link.IwlLinkHandler.CreateInstance().Execute(
                $"iwl:dms={registered.Display_name}&lib=Active&num={doc.DocumentNumber}&ver=1&command=CoAuthorRequestAccessCmd&suffix=CoAuthor&param=May%20I%20edit%3F");

            Assert.Equal(0, rc);
            Assert.Equal(2, mails.Count); // the share notice, then the request
            Assert.Matches("^alice@example.com asks for access to .*Access P059", mails.Last());
            Assert.Contains("asks <a href = 'mailto:alice@example.com'>", mails.Last()); // the owner
            Assert.Contains("May I edit?", mails.Last());
        }

        /// <summary>Fills the share dialog's people box, permission and message as a user would, and clicks Share.</summary>
        static Action<CoAuthorShareUxForm> Filling(string people, int permission, string message, Action<CoAuthorShareUxForm> look = null)
        {
            return f =>
            {
                look?.Invoke(f);
                f.Controls.Find("richTextBoxPeople", true).Single().Text = people;
                ((ComboBox)f.Controls.Find("comboBoxPermission", true).Single()).SelectedIndex = permission;
                f.Controls.Find("textBoxMessage", true).Single().Text = message;
                ((Button)f.Controls.Find("buttonShare", true).Single()).PerformClick();
            };
        }

        long Link(WRestResponseContracts.DocProfile doc, string command)
        {
            return daldaTia.Work.Link.IwlLinkHandler.CreateInstance().Execute(
                $"iwl:dms={registered.Display_name}&lib=Active&num={doc.DocumentNumber}&ver=1&command={command}&suffix=CoAuthor");
        }

        [Fact]
        public void TheShareLink_ShowsTheShareDialog_AndSharesWithThePersonTypedIntoIt()
        {
            var doc = NewDocument("Invite P059", "text");
            string cue = null;
            using (Answering(Filling("bob@example.com", 0, "Please have a look", f => cue = f.Controls.Find("richTextBoxPeople", true).Single().Text)))
                Assert.Equal(0, Link(doc, "CoAuthorShareCmd"));

            Assert.Equal("Enter e-mail addresses", cue);
            Assert.True(Reload(doc.Id).IsCheckedOut);
            Assert.Matches("bob@example.com\tContributor", Sharing("Invite P059"));
            Assert.Matches("^alice@example.com shared .*Invite P059", mails.Single());
            Assert.Contains("Please have a look", mails.Single());
        }

        [Fact]
        public void InvitingPeopleToASharedDocument_ListsItsSharings_AndSharesOnlyWithTheNewViewer()
        {
            var doc = NewDocument("Viewers P059", "text");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));
            string[] listed = null;
            using (Answering(Filling("carol@example.com", 1, "", f => listed = ((ListBox)f.Controls.Find("listBoxSharings", true).Single()).Items.Cast<string>().ToArray())))
                Assert.Equal(0, Link(doc, "InvitePeopleCmd"));

            Assert.Equal(new[] { "bob@example.com can edit" }, listed);
            Assert.Matches("carol@example.com\tReader", Sharing("Viewers P059"));
            Assert.Equal(2, mails.Count); // the first share's notice, then carol's alone
            Assert.Contains("carol@example.com", mails.Last());
            Assert.DoesNotContain("bob@example.com", mails.Last());
        }

        /// <summary>Answers each dialog of type T once, on its own thread, while a command shows it.</summary>
        static System.Threading.Timer Answering<T>(Action<T> answer) where T : Form
        {
            var answered = new System.Collections.Generic.HashSet<Form>();
            return new System.Threading.Timer(_ =>
            {
                foreach (T f in Application.OpenForms.OfType<T>().ToList())
                    if (f.IsHandleCreated && answered.Add(f))
                        f.BeginInvoke(new Action(() => answer(f)));
            }, null, 500, 300);
        }

        /// <summary>Shares a document and saves Bob's online edits through the site (each keeps the text before it as a version).</summary>
        string ShareAndEditOnline(string name, params string[] edits)
        {
            var doc = NewDocument(name, "first draft");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));
            string online = OnlineFiles(name).Single();
            string host = Directory.GetDirectories(sharepoint).Single(d => online.StartsWith(d + "/"));
            foreach (string text in edits)
                using (var site = new Microsoft.SharePoint.Client.ClientContext("http://" + Path.GetFileName(host) + "/"))
                using (var edit = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)))
                    Microsoft.SharePoint.Client.File.SaveBinaryDirect(site, online.Substring(host.Length), edit, true);
            return doc.Id;
        }

        string Get(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(url + "work/api/v2/customers/1/libraries/Active/" + path);
            request.Headers.Add(HttpRequestHeader.Cookie, "X-Auth-Token=" + registered.Token);
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void TheVersionHistory_ComparesTwoRevisionsDownloadedFromTheSharePointHost()
        {
            string id = ShareAndEditOnline("Compare P059", "second draft", "third draft");
            var opened = new System.Collections.Generic.List<string>();
            var start = daldaTia.Utilities.IWorkProcess.StartWithFileName;
            daldaTia.Utilities.IWorkProcess.StartWithFileName = f => { opened.Add(File.ReadAllText(f)); return null; };
            try
            {
                using (Answering<CoAuthorWorklistUxForm>(f =>
                {
                    foreach (ListViewItem i in ((ListView)f.Controls.Find("m_revisionListView", true).Single()).Items)
                        i.Selected = true;
                    ((Button)f.Controls.Find("m_compareButton", true).Single()).PerformClick();
                }))
                    Run(new WCoAuthorHistoryCmd(), id);
            }
            finally
            {
                daldaTia.Utilities.IWorkProcess.StartWithFileName = start;
            }
            // The compare command opens the older revision, then the newer one.
            Assert.Equal(new[] { "first draft", "second draft" }, opened);
        }

        [Fact]
        public void TheWorklist_ListsTheDocument_AndItsRowMenuCancelsCoAuthoringWithANotice()
        {
            var doc = NewDocument("Worklist P059", "text");
            Assert.Equal(0, Run(new WCoAuthorShareCmd(), doc.Id, ("IManExt.CmdNoUI", true), ("IManExt.Editors", new[] { "bob@example.com" })));
            string title = null;
            int rows = 0;
            using (Answering<CoAuthorWorklistUxForm>(f =>
            {
                title = f.Controls.Find("m_TitleLabel", true).Single().Text;
                var list = (ListView)f.Controls.Find("m_documentListView", true).Single();
                rows = list.Items.Count;
                list.ContextMenuStrip.Items["Unlock"].PerformClick();
            }))
            using (Answering<CoAuthorPromptForm>(f => ((Button)f.AcceptButton).PerformClick())) // cancel co-authoring? yes
                Run(new WCoAuthorWorklistCmd(), doc.Id);

            Assert.Contains("Worklist P059", title);
            Assert.Equal(1, rows);
            Assert.False(Reload(doc.Id).IsCheckedOut);
            Assert.Empty(OnlineFiles("Worklist P059"));
            Assert.Matches("^Co-authoring of .*Worklist P059.* was cancelled", mails.Last());
        }

        [Fact]
        public void CheckingInReplacingTheOriginal_KeepsTheVersionNumber_AndSendsTheFinishNotice()
        {
            string id = ShareAndEditOnline("Replace P059", "edited by bob");
            using (Answering<CoAuthorCheckinForm>(f =>
            {
                ((RadioButton)f.Controls.Find("radioButtonReplaceOriginal", true).Single()).Checked = true;
                ((Button)f.AcceptButton).PerformClick();
            }))
                Run(new WCoAuthorCheckinCmd(), id);

            IWDocument latest = Reload(id);
            Assert.Equal(id, registered.RestAgency.DocumentAgent.GetLatestVersionId(latest));
            Assert.Equal("Replace P059", latest.Description); // the name goes back with the file
            Assert.False(latest.IsCheckedOut);
            Assert.Equal("edited by bob", Text(latest));
            Assert.Empty(OnlineFiles("Replace P059"));
            Assert.Matches("^Co-authoring of .*Replace P059.* has finished", mails.Last());
        }

        [Fact]
        public void CheckingInAsANewDocument_ImportsTheOnlineCopy_RecordsItsOnlineEditors_AndUnlocksTheOriginal()
        {
            string id = ShareAndEditOnline("Fork P059", "edited by bob");
            using (Answering<CoAuthorCheckinForm>(f =>
            {
                ((RadioButton)f.Controls.Find("radioButtonNewDocument", true).Single()).Checked = true;
                ((Button)f.AcceptButton).PerformClick();
            }))
                Run(new WCoAuthorCheckinCmd(), id);

            IWDocument original = Reload(id);
            Assert.False(original.IsCheckedOut);
            Assert.Equal("first draft", Text(original));
            var created = Newtonsoft.Json.Linq.JObject.Parse(Get("folders/" + workspaceId + "/documents"))["data"]
                .Where(d => (string)d["id"] != id).ToList();
            IWDocument copy = Reload((string)created.Single()["id"]);
            Assert.False(copy.IsCheckedOut);
            Assert.Equal("edited by bob", Text(copy));
            Assert.Contains("Modified by ", Get("documents/" + copy.ID + "/history"));
            Assert.Empty(OnlineFiles("Fork P059"));
            Assert.Matches("^Co-authoring of .*Fork P059.* has finished", mails.Last());
            Assert.Contains("doc=" + copy.ID + "\"", mails.Last()); // the link to the new document
        }
    }
}


