using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using daldaTia.Share.Rest;
using daldaTia.Work.FileUpload;
using iwSecureSend;
using Tests.P051;
using Xunit;

namespace Tests.P055
{
    /// <summary>
    /// The stand-in server (stubs/WorkServer, Share calls under /share/) on a free port, and one
    /// WinForms UI thread with a window the panels are shown in; scenarios run on that thread.
    /// </summary>
    public sealed class ShareFixture : IDisposable
    {
        private readonly Process server;
        private readonly Form form;
        public string ShareUrl { get; }
        public string Folder { get; }

        public ShareFixture()
        {
            string serverUrl;
            (server, serverUrl) = ServerFixture.StartWorkServer("--user alice --password pw");
            ShareUrl = serverUrl + "share/api/v2/";

            // Ids of uploads are their paths; the files sit in "up/" under this folder.
            Folder = Path.Combine(Path.GetTempPath(), "p055-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "up"));
            Directory.SetCurrentDirectory(Folder);

            var ready = new ManualResetEventSlim();
            form = null;
            Form f = null;
            var ui = new Thread(() =>
            {
                f = new Form { Width = 320, Height = 460 };
                f.Load += (s, e) => ready.Set();
                Application.Run(f);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.Wait(TimeSpan.FromSeconds(30));
            form = f;
        }

        public string Sso()
        {
            return new iwRestClient(ShareUrl).GetSSOToken(ShareUrl.Replace("api/v2/", "services/authenticationserver"), "alice", "pw");
        }

        public string NewFile(string name, int size)
        {
            File.WriteAllBytes(Path.Combine(Folder, "up", name), Enumerable.Repeat((byte)'x', size).ToArray());
            return "up/" + name;
        }

        /// <summary>Runs the scenario on the UI thread, with the control shown in the window.</summary>
        public void Run(Func<Form, Task> scenario)
        {
            var done = new TaskCompletionSource<bool>();
            form.BeginInvoke(new Action(async () =>
            {
                try
                {
                    form.Controls.Clear();
                    await scenario(form);
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "scenario timed out");
        }

        /// <summary>An uploader into a new draft email of the stand-in Share service.</summary>
        public async Task<IUploader> NewUploader(Form form)
        {
            string sso = Sso();
            var uploader = Uploader.Create(ShareUrl, () => sso, true);
            form.Controls.Add(uploader.Control);
            uploader.Control.Dock = DockStyle.Fill;
            var client = new iwRestClient(ShareUrl);
            client.GetAuthToken(sso);
            uploader.ParentID = await client.CreateDraftEmailAsync();
            return uploader;
        }

        public void Dispose()
        {
            form.BeginInvoke(new Action(form.Close));
            server.Kill();
            server.WaitForExit();
        }
    }

    public class UploaderTests : IClassFixture<ShareFixture>
    {
        private readonly ShareFixture fx;

        public UploaderTests(ShareFixture fixture)
        {
            fx = fixture;
        }

        private static Control Part(Control panel, string id, string name) => panel.Controls.Find(id, true).Single().Controls.Find(name, true).Single();

        [Fact]
        public void AddAttachments_UploadsBoth_AndTheRowsShowUploaded()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                string a = fx.NewFile("a.txt", 1536), b = fx.NewFile("b.pdf", 10);
                await uploader.AddAttachments(new[] { a, b });

                Assert.Equal(TaskStatus.RanToCompletion, uploader.Status);
                Assert.Equal(new[] { "a.txt", "b.pdf" }, uploader.Tasks.Select(t => t.Result.name));
                Assert.Equal(uploader.ParentID, uploader.Tasks.Find(b).Result.ParentID);
                Assert.True(Part(uploader.Control, a, "labelUploaded").Visible);
                Assert.Equal("1.50 KB", Part(uploader.Control, a, "labelFileSize").Text);
            });
        }

        [Fact]
        public void CreateSecureMessage_ReturnsTheEmailLink_AndCreateHtmlFileListsBoth()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                Assert.Null(uploader.CreateSecureMessage(uploader.ParentID, "s", "bob@example.com", "", "", "<p>hi</p>"));
                await uploader.AddAttachments(new[] { fx.NewFile("c.docx", 20), fx.NewFile("d.txt", 2048) });

                string link = uploader.CreateSecureMessage(uploader.ParentID, "Files", "bob@example.com", "", "", "<p>hi</p>");
                Assert.EndsWith("/share/#/email/" + uploader.ParentID, link);

                string html = File.ReadAllText(uploader.CreateHtmlFile("Alice", null, null, fx.Folder));
                Assert.Contains("c.docx", html);
                Assert.Contains("d.txt", html);
                Assert.Contains("2 KB", html);
                Assert.Contains("Alice", html);
                Assert.Contains(link, html);
                Assert.DoesNotContain("{", html);
            });
        }

        [Fact]
        public void FailedUpload_ShowsTryAgain_AndRetryUploadsIt()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                string draft = uploader.ParentID;
                uploader.ParentID = "no-such-email";
                string f = fx.NewFile("e.txt", 5);
                await uploader.AddFiles(new[] { f });
                Assert.Null(uploader.Tasks.Find(f).Result);
                Assert.True(Part(uploader.Control, f, "linkLabelTryAgain").Visible);

                uploader.Tasks.Find(f).ParentID = draft;
                var doc = await uploader.Retry(f);
                Assert.Equal("e.txt", doc.name);
                Assert.Equal(draft, doc.ParentID);
                Assert.True(Part(uploader.Control, f, "labelUploaded").Visible);
            });
        }

        [Fact]
        public void RemoveAttachment_DeletesItFromShare_AndDropsTheRow()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                string f = fx.NewFile("g.txt", 5);
                await uploader.AddAttachments(new[] { f });
                var doc = uploader.Tasks.Find(f).Result;

                Assert.Equal(1, await uploader.RemoveAttachment(f));
                Assert.Empty(uploader.Control.Controls.Find(f, true));
                Assert.Equal(0, uploader.Tasks.Count);
                string copy = Path.Combine(fx.Folder, "copy.txt");
                var e = await Assert.ThrowsAsync<WebException>(() => new iwRestClient(fx.ShareUrl).DownloadAtatchmentAsync(doc.ParentID, doc.ID, copy, null, CancellationToken.None));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)e.Response).StatusCode);
            });
        }

        [Fact]
        public void AStaleToken_IsRefreshedOn401()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                await uploader.AddAttachments(new[] { fx.NewFile("h.txt", 5) });
                iwRestClient.xAuthToken = "stale";
                Assert.EndsWith(uploader.ParentID, uploader.CreateSecureMessage(uploader.ParentID, "s", "bob@example.com", "", "", "b"));
                Assert.NotEqual("stale", iwRestClient.xAuthToken);
            });
        }

        [Fact]
        public void AMissingToken_IsRefreshed_AndTheFilesUpload()
        {
            fx.Run(async form =>
            {
                var uploader = await fx.NewUploader(form);
                iwRestClient.xAuthToken = null;
                string f = fx.NewFile("m.txt", 5);
                await uploader.AddAttachments(new[] { f });
                Assert.Equal("m.txt", uploader.Tasks.Find(f).Result.name);
                Assert.True(Part(uploader.Control, f, "labelUploaded").Visible);
            });
        }

        [Fact]
        public void Panel_RowStates_AndTryAgainRaisesItsId()
        {
            fx.Run(form =>
            {
                var panel = new SecureSendPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                string clicked = null;
                panel.OnTryAgain += (s, id) => clicked = id;
                panel.AddAttachment("x", "x.pptx", 1048576);
                Assert.True(Part(panel, "x", "labelPending").Visible);
                panel.UpdateProgress("x", 40);
                Assert.True(Part(panel, "x", "blueBoxBar").Visible);
                panel.Failed("x");
                var tryAgain = (LinkLabel)Part(panel, "x", "linkLabelTryAgain");
                Assert.True(tryAgain.Visible);
                typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tryAgain, new object[] { new LinkLabelLinkClickedEventArgs(tryAgain.Links.Count > 0 ? tryAgain.Links[0] : null) });
                Assert.Equal("x", clicked);
                panel.RemoveAttachment("x");
                Assert.Empty(panel.Controls.Find("x", true));
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void SettingsTab_ExpiryDate_RestrictAccess_AndWatermark()
        {
            fx.Run(form =>
            {
                var panel = new SecureSendPanel { Dock = DockStyle.Fill, AllowAddWatermark = true };
                form.Controls.Add(panel);
                panel.ExpirationDate = DateTime.Today.AddDays(3);
                Assert.Equal("(3 days from now)", panel.Controls.Find("labelDaysFromNow", true).Single().Text);
                panel.ExpirationDate = DateTime.Today.AddDays(-5);
                Assert.Equal(DateTime.Today, panel.ExpirationDate.Date);
                panel.MaxShareExpiryTime = 2L * 24 * 3600 * 1000;
                Assert.Equal(DateTime.Today.AddDays(2), panel.ExpirationDate.Date);

                panel.AllowSharing = true;
                bool? sharing = null;
                panel.OnAllowSharingChanged += (s, allow) => sharing = allow;
                ((CheckBox)panel.Controls.Find("chkAccessRestricted", true).Single()).Checked = true;
                Assert.False(sharing);
                Assert.False(panel.AllowSharing);
                ((Button)panel.Controls.Find("buttonSettings", true).Single()).PerformClick();
                Assert.True(panel.Controls.Find("checkBoxAddWatermark", true).Single().Visible);
                return Task.CompletedTask;
            });
        }
    }
}
