using System;
using System.IO;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using Tests.P051;
using Xunit;

namespace Tests.P028
{
    /// <summary>
    /// iClientV2 against the stand-in document server. The client is created the way
    /// WDaldaTiaServer.CreateiClientInstance creates it: by its type name, from the library.
    /// </summary>
    public class DaldaTiaTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public DaldaTiaTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private IiClientV2 SignIn(string password = ServerFixture.Password)
        {
            // No host window to tell of a saved document here (and no user32 under Mono).
            IWorkNativeMethods.FindWindow = (className, windowName) => IntPtr.Zero;
            Type type = typeof(IiClientV2).Assembly.GetType("DaldaTia.Server.Rest.Service.iClientV2");
            Assert.True(type != null, "iClientV2 is not in the library build");
            var client = (IiClientV2)Activator.CreateInstance(type, true);
            client.Initialize(fixture.Url, fixture.Url, null, null);
            fixture.Connect(password);
            client.AutoLogin();
            return client;
        }

        [Fact]
        public void AutoLogin_TakesTokenEndPointAndUserFromTheSignIn_AndAWrongPasswordIsRefused()
        {
            IiClientV2 client = SignIn();

            Assert.False(string.IsNullOrEmpty((string)client.Token));
            Assert.Equal(fixture.Url + "api/", client.RestUrl);
            Assert.Equal(fixture.Url + "work/api/v2/customers/1/", client.CustomerRestEndPoint);
            Assert.Equal("alice", client.LoginUser.id);
            Assert.Equal(new[] { "Active" }, client.Databases);
            Assert.Contains("authenticated", client.RestApiJsonData);

            IiClientV2 refused = SignIn("wrong");
            Assert.Null(refused.Token);
            Assert.Equal(401, refused.LastErrorCode);
        }

        [Fact]
        public void WorkspacesAndFolders_AreFoundCreatedAndListed()
        {
            IiClientV2 client = SignIn();
            string json = null;

            IWWorkspaceSearchParameters search = client.CreateWorkspaceSearchParameters();
            search.Add(WWorkspaceSearchAttributeID.imName, "Matter");
            Assert.Equal(0, client.WorkspaceSearch(search, "Active", out IWObjects found, out _, ref json));
            IWObject workspace = found.Cast<IWObject>().Single();
            Assert.Equal(0, client.GetWorkspace(workspace, out IWWorkspace ws, ref json));
            Assert.Equal("Matter", ws.Name);

            string id = null;
            Assert.Equal(0, client.CreateSubFolder(workspace, new daldaTia.iwObjects.WFolderProfile { Name = "Pleadings", EditDate = DateTime.Now }, ref id, ref json));
            Assert.Equal(0, client.GetWorkspaceChildren(workspace, 0, out IWObjects children, ref json));
            Assert.Contains(children.Cast<IWObject>(), o => o.ID == id);

            IWFolderSearchParameters byName = client.CreateFolderSearchParameters();
            byName.Add(WFolderSearchAttributeID.kWFolderSearchAttribIDFolderName, "Pleadings");
            Assert.Equal(0, client.FolderSearch(byName, "Active", out IWObjects folders, out _, ref json));
            Assert.Equal(id, folders.Cast<IWFolder>().Single().ID);
            Assert.Equal(0, client.GetFolder(folders.Cast<IWObject>().Single(), out IWFolder folder, ref json));
            Assert.Equal("Pleadings", folder.Name);
        }

        [Fact]
        public void Document_ProfileFileVersionsAndLock_GoThroughTheClient()
        {
            IiClientV2 client = SignIn();
            dynamic documents = client;
            string json = null;

            // A document in a new folder of the workspace (iClientV2 itself creates none).
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            var created = new WRestFolderSubfolders("Active", workspace.Id) { Connector = connector }.Post(new WRestFolderSubfolders.PostData { Name = "Drafts" });
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "first draft");
            new WRestFolderDocuments("Active", created.Id) { Connector = connector }.Post(file,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = "Brief", Extension = "txt" } });

            // Profile get and put
            IWFolderSearchParameters byName = client.CreateFolderSearchParameters();
            byName.Add(WFolderSearchAttributeID.kWFolderSearchAttribIDFolderName, "Drafts");
            client.FolderSearch(byName, "Active", out IWObjects folders, out _, ref json);
            Assert.Equal(0, client.GetFolderChildren(folders.Cast<IWObject>().Single(), 0, out IWObjects docs, ref json));
            IWDocument doc = docs.Cast<IWDocument>().Single();
            Assert.Equal("Brief", doc.Description);
            doc.SetAttributeByID(WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_COMMENT, "for the court");
            Assert.Equal(0, (int)documents.UpdateDocumentProfile(doc, ref json));
            client.GetRecentDocuments(WSRecentDocumentTypes.all, 30, 50, 0, false, null, out IWObjects recent, out int _, ref json);
            Assert.Equal("for the court", recent.Cast<IWDocument>().First(d => d.ID == doc.ID).GetAttributeValueByID(WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_COMMENT));

            // Upload (replace the file), download, new version
            File.WriteAllText(file, "second draft");
            IWDocument replaced;
            Assert.Equal(0, (int)documents.UpdateDocumentWithProfile(doc, file, null, IWEnumFileLockOption.IWFile_UNCHANGED, out replaced, ref json));
            string back = Path.GetTempFileName();
            File.WriteAllText(back, "an older and longer download");
            Assert.Equal(0, (int)documents.GetDocumentFile((IWObject)doc, back, IWDocumentHistoryType.dhtViewed));
            Assert.Equal("second draft", File.ReadAllText(back));
            File.WriteAllText(file, "third draft");
            IWDocument version2;
            Assert.Equal(0, (int)documents.UploadAsNewVersion(doc, doc, file, null, IWEnumFileLockOption.IWFile_UNCHANGED, "v2", out version2, ref json));
            Assert.Equal(2, version2.VersionNumber);

            // Lock, and read the lock back
            documents.CheckoutDocument("1", "Active", version2.ID.Substring(version2.ID.IndexOf('!') + 1),
                "{\"comments\":\"editing\",\"due_date\":\"2030-01-01T00:00:00Z\",\"path\":\"" + back.Replace("\\", "\\\\") + "\"}", back);
            IWCheckoutInfo info;
            Assert.Equal(0, (int)documents.GetDocumentCheckoutInfo((IWObject)version2, out info, ref json));
            Assert.Equal("alice", info.in_use_by);

            File.Delete(file);
            File.Delete(back);
        }

        [Fact]
        public void FilingFolders_InALibraryTheServerLacks_AreNeitherCreatedNorUpdated()
        {
            IiClientV2 client = SignIn();
            string json = null;
            IWFilingFolder folder = new daldaTia.iwObjects.WFilingFolder { folder_id = "1", folder_entryid = "41", sid = 41 };

            Assert.Equal(-1, client.InsertFilingFolder("Nope", ref folder, ref json));
            Assert.Equal(-1, client.UpdateFilingFolder("Nope", folder, ref json));
        }

        [Fact]
        public void DeleteFilingFolder_OfAFolderAlreadyDeleted_Fails()
        {
            IiClientV2 client = SignIn();
            string json = null;
            IWFilingFolder folder = new daldaTia.iwObjects.WFilingFolder { folder_id = "1", folder_entryid = "42" };
            Assert.Equal(0, client.InsertFilingFolder("Active", ref folder, ref json));

            Assert.Equal(0, client.DeleteFilingFolder("Active", 42, ref json));
            Assert.Equal(-1, client.DeleteFilingFolder("Active", 42, ref json));
        }

        [Fact]
        public void Uploads_WhenTheServerRefusesTheConnection_ReturnMinusOne()
        {
            IiClientV2 client = SignIn();
            dynamic documents = client;
            string json = null;
            string file = Path.GetTempFileName();
            client.CustomerRestEndPoint = "http://127.0.0.1:1/work/api/v2/customers/1/";
            var doc = new daldaTia.iwObjects.WDocument { ID = "Active!1.1" };

            IWDocument replaced;
            Assert.Equal(-1, (int)documents.UpdateDocumentWithProfile(doc, file, null, IWEnumFileLockOption.IWFile_UNCHANGED, out replaced, ref json));
            Assert.False(string.IsNullOrEmpty(client.LastError));
            Assert.Equal(-1, (int)documents.UploadAsNewVersion(doc, doc, file, null, IWEnumFileLockOption.IWFile_UNCHANGED, "v2", out replaced, ref json));
            IWFilingFolder folder = new daldaTia.iwObjects.WFilingFolder { folder_id = "1", folder_entryid = "43" };
            Assert.Equal(-1, client.InsertFilingFolder("Active", ref folder, ref json));
            Assert.Equal(-1, client.UpdateFilingFolder("Active", folder, ref json));
            File.Delete(file);
        }
    }
}
