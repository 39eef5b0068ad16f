using System;
using System.IO;
using System.Linq;
using System.Net;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using iwZipHttpServer;
using Tests.P051;
using Xunit;

namespace Tests.P046
{
    /// <summary>
    /// The stand-in document server (user alice, library Active) named in the user's server
    /// configuration; the program is not signed in to it. Documents are put there through a
    /// connection of the test's own.
    /// </summary>
    public sealed class ActionServerFixture : IDisposable
    {
        private readonly ServerFixture server = new ServerFixture();
        private readonly string config = Path.GetTempFileName();
        private readonly string previous = WServerMgr.Instance.UserConfigureFile;

        public WRestOnlineConnector Connector { get; }

        public ActionServerFixture()
        {
            File.WriteAllText(config, $"<configuration><P046Actions><url>{server.Url}</url></P046Actions></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            Connector = server.Connect();
            Assert.Equal(0, Connector.AutoLogin());
        }

        /// <summary>Puts a new text document into the workspace Matter; gives its number.</summary>
        public long Upload(string name, string content)
        {
            var workspace = new WRestWorkspaces("Active") { Connector = Connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return new WRestFolderDocuments("Active", workspace.Id) { Connector = Connector }.Post(file,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = name, Extension = "txt" } }).Profile.DocumentNumber;
        }

        public WRestResponseContracts.DocProfile Profile(string id) => new WRestDocument("Active", id) { Connector = Connector }.Get().Profile;

        public string Content(string id)
        {
            string file = Path.GetTempFileName();
            new WRestDocumentDownload("Active", id) { Connector = Connector }.Get(file);
            return File.ReadAllText(file);
        }

        public void Dispose()
        {
            WServerMgr.Instance.UserConfigureFile = previous;
            File.Delete(config);
            server.Dispose();
        }
    }

    /// <summary>The iwl actions that iwlbackground offers, run as links of the library "Active".</summary>
    [Collection("P046 local servers")]
    public class IwlActionTests : IClassFixture<IwlBackgroundFixture>, IClassFixture<ActionServerFixture>
    {
        private readonly IwlBackgroundFixture iwl;
        private readonly ActionServerFixture server;

        public IwlActionTests(IwlBackgroundFixture iwl, ActionServerFixture server)
        {
            this.iwl = iwl;
            this.server = server;
        }

        private int RunLink(long number, string verb) => iwl.RunLink($"iwl:dms=127.0.0.1&lib=Active&num={number}&ver=1&verb={verb}");

        [Fact]
        public void ACheckoutLink_LocksTheDocument_AndDownloadsIt()
        {
            long number = server.Upload("Checked out P046", "to be edited");
            Assert.Equal((int)EIWLResult.eIWLResult_Succeeded, RunLink(number, "WFileCheckoutCmd"));
            var profile = server.Profile($"Active!{number}.1");
            Assert.True(profile.IsCheckedOut);
            string local = Directory.GetFiles(SysWorkFolder.DocumentRoot, $"*({number}.1).txt", SearchOption.AllDirectories).Single();
            Assert.Equal("to be edited", File.ReadAllText(local));
            File.Delete(local);
        }

        [Fact]
        public void ACheckinLink_UploadsTheEditedLocalCopyAsTheNextVersion_AndReleasesTheLock()
        {
            long number = server.Upload("Checked in P046", "first draft");
            string local = Path.Combine(Path.GetTempPath(), $"P046 checked in {Guid.NewGuid():N}.txt");
            File.WriteAllText(local, "second draft");
            new WRestDocumentLock("Active", $"Active!{number}.1") { Connector = server.Connector }.Post(local, null, Environment.MachineName);

            Assert.Equal((int)EIWLResult.eIWLResult_Succeeded, RunLink(number, IWLink.Verbs.CHECKIN));
            Assert.False(server.Profile($"Active!{number}.1").IsCheckedOut);
            Assert.False(server.Profile($"Active!{number}.2").IsCheckedOut);
            Assert.Equal("first draft", server.Content($"Active!{number}.1"));
            Assert.Equal("second draft", server.Content($"Active!{number}.2"));
            File.Delete(local);
        }

        [Fact]
        public void ADownloadLink_SavesACopyIntoTheDownloadsFolder_WithoutLocking()
        {
            long number = server.Upload("Downloaded P046", "a copy");
            Assert.Equal((int)EIWLResult.eIWLResult_Succeeded, RunLink(number, "WFileDownloadCmd"));
            string copy = Directory.GetFiles(FolderUtil.GetPath(KnownFolder.Downloads), $"*({number}.1).txt").Single();
            Assert.Equal("a copy", File.ReadAllText(copy));
            Assert.False(server.Profile($"Active!{number}.1").IsCheckedOut);
            File.Delete(copy);
        }
    }
}
