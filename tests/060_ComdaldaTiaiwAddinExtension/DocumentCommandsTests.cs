using System;
using System.IO;
using System.Linq;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// The document commands of the add-in, run on a document of the stand-in server (user alice,
    /// library Active, workspace Matter) in the stand-in Word.
    /// </summary>
    public class DocumentCommandsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public DocumentCommandsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Signs in to the stand-in server as the user's preferred server.</summary>
        internal static IWDaldaTiaServer Connect(ServerFixture fixture)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
            StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 (client windows to notify) under Mono
            string config = Path.Combine(Path.GetTempPath(), "P060doc " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P060Server><url>{fixture.Url}</url></P060Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(fixture.Url);
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));
            return server;
        }

        /// <summary>Puts a new document into the workspace "Matter"; gives its id.</summary>
        internal static string Upload(ServerFixture fixture, string name, string extension, string localFile)
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            return new WRestFolderDocuments("Active", workspace.Id) { Connector = connector }.Post(localFile,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = name, Extension = extension } }).Profile.Id;
        }

        [Fact]
        public void Open_SaveAndSync_Close_TheServerDocument()
        {
            IWDaldaTiaServer server = Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "first draft");
            string id = Upload(fixture, "Opened P060", "txt", source);

            var open = new WAddinOpenFiles { ApplicationName = "Microsoft Word", IsUIVisible = false };
            open.Initialize(new WContextItems());
            open.ContextItems.Add("daldaTia.UnitTest", true);
            open.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = id, Database = "Active" });
            Assert.Equal(0, open.Execute());

            IWAddinFile file = open.FilesToOpen.ItemByIndex(0);
            Assert.Equal("first draft", File.ReadAllText(file.FullName));
            IWDocument onServer = server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" }, true, true);
            Assert.True(onServer.IsCheckedOut);

            // Save and sync: the edited local file goes to the server, the document stays checked out.
            File.SetAttributes(file.FullName, FileAttributes.Normal);
            File.WriteAllText(file.FullName, "second draft");
            var sync = new WAddinSavenSync { ApplicationName = "Microsoft Word", IsUIVisible = false, ActiveFile = file };
            sync.Initialize(new WContextItems());
            sync.ContextItems.Add("daldaTia.UnitTest", true);
            Assert.Equal(0, sync.Execute());
            Assert.Equal("second draft", Download(server, id));
            Assert.True(server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" }, true, true).IsCheckedOut);

            // Close: the last change is checked in (without keeping the lock).
            File.WriteAllText(file.FullName, "final");
            var close = new WAddinCloseFileMgr { ApplicationName = "Microsoft Word", IsUIVisible = false, ActiveFile = sync.ReturnWDocument ?? file };
            close.Initialize(new WContextItems());
            close.ContextItems.Add("daldaTia.UnitTest", true);
            Assert.Equal(0, close.Execute());
            Assert.Equal("final", Download(server, id));
        }

        private static string Download(IWDaldaTiaServer server, string id)
        {
            string path = Path.GetTempFileName();
            var doc = server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" });
            Assert.True(server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload));
            File.SetAttributes(path, FileAttributes.Normal);
            return File.ReadAllText(path);
        }
    }
}
