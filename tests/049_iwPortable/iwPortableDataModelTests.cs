using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using iwPortable;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P049
{
    /// <summary>
    /// A document folder made for the tests and set as the client's DocumentRoot: "Matter A" holds
    /// Contract.docx and Notes.txt, "Matter B" holds Letter.docx (accessed last). The two .docx files
    /// carry their profile in the side file (.prf) the client writes where streams are not kept.
    /// </summary>
    public class PortableFolderFixture : IDisposable
    {
        private const string CLIENT_KEY = @"Software\daldaTia\Work\10.0\Client";
        private readonly string _oldRoot;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "p049-" + Guid.NewGuid().ToString("N"));
        public string MatterA => Path.Combine(Root, "Matter A");
        public string Contract => Path.Combine(MatterA, "Contract.docx");

        public PortableFolderFixture()
        {
            AddFile(Contract, "{\"profile\":{\"id\":\"active!1234.1\",\"database\":\"active\",\"document_number\":1234,\"version\":1,\"name\":\"Contract\",\"author\":\"JSMITH\",\"type\":\"WORD\",\"extension\":\"docx\"}}", DateTime.Now.AddHours(-2));
            AddFile(Path.Combine(MatterA, "Notes.txt"), null, DateTime.Now.AddHours(-1));
            AddFile(Path.Combine(Root, "Matter B", "Letter.docx"), "{\"profile\":{\"id\":\"active!1300.2\",\"database\":\"active\",\"document_number\":1300,\"version\":2,\"name\":\"Letter to court\",\"author\":\"AJONES\",\"type\":\"WORD\",\"extension\":\"docx\"}}", DateTime.Now);
            using (var key = Registry.CurrentUser.CreateSubKey(CLIENT_KEY))
            {
                _oldRoot = key.GetValue("DocumentRoot") as string;
                key.SetValue("DocumentRoot", Root);
            }
        }

        private static void AddFile(string path, string profile, DateTime accessed)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "content");
            if (profile != null)
                File.WriteAllText(path + ".prf", profile);
            File.SetLastAccessTime(path, accessed);
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(CLIENT_KEY))
            {
                if (_oldRoot == null) key.DeleteValue("DocumentRoot", false);
                else key.SetValue("DocumentRoot", _oldRoot);
            }
            Directory.Delete(Root, true);
        }
    }

    public class iwPortableDataModelTests : IClassFixture<PortableFolderFixture>
    {
        private readonly PortableFolderFixture _folder;

        public iwPortableDataModelTests(PortableFolderFixture folder)
        {
            _folder = folder;
        }

        private static NameValueCollection Query(string name = null, string value = null)
        {
            var query = new NameValueCollection { { "limit", "10" } };
            if (name != null) query.Add(name, value);
            return query;
        }

        [Fact]
        public void RecentDocumentsMattersAndSearch_ListOnlyProfiledFiles_MostRecentFirst()
        {
            using (var model = new iwPortableDataModel())
            {
                var recent = JObject.Parse(model.getRecentDocumentsAsJSONData(new iwDocFilters(Query()), true));
                Assert.Equal(2, (int)recent["total_count"]);
                Assert.Equal(new[] { "Letter to court", "Contract" }, recent["data"]["results"].Select(d => (string)d["name"]));

                var matters = JObject.Parse(model.getRecentMattersAsJSONData(new iwPaging(Query()), false));
                Assert.Equal(new[] { "Matter B", "Matter A" }, matters["data"].Select(w => (string)w["name"]));

                var found = JObject.Parse(model.searchDocumentsAsJSONData(string.Empty, new iwDocFilters(Query("anywhere", "court")), true));
                Assert.Equal(1300, (long)found["data"]["results"].Single()["document_number"]);
            }
        }

        [Fact]
        public void RecentDocuments_AnOffsetWithinOnePage_StartsThePageThere()
        {
            using (var model = new iwPortableDataModel())
            {
                var page = JObject.Parse(model.getRecentDocumentsAsJSONData(new iwDocFilters(Query("offset", "1")), true));
                Assert.Equal(2, (int)page["total_count"]);
                Assert.Equal(new[] { "Contract" }, page["data"]["results"].Select(d => (string)d["name"]));
            }
        }

        [Fact]
        public void WorkspaceFolderAndContents_AnswerForAFolderOfTheDocumentRoot()
        {
            string id = "offline!" + _folder.MatterA;
            using (var model = new iwPortableDataModel())
            {
                Assert.Equal("Matter A", (string)JObject.Parse(model.getWorkspaceAsJSONData(id))["data"]["name"]);

                string folderJson;
                Assert.Equal(HttpStatusCode.OK, model.TryGetFolderAsJSONData(id, out folderJson));
                Assert.Equal("offline!" + WebUtility.UrlEncode(_folder.MatterA), (string)JObject.Parse(folderJson)["data"]["id"]);
                Assert.Equal(HttpStatusCode.BadRequest, model.TryGetFolderAsJSONData(id + "-missing", out folderJson));

                var contents = JObject.Parse(model.getWorkspaceContentsAsJSONData(id, new iwDocFilters(Query())));
                Assert.Equal("Contract", (string)contents["data"].Single()["name"]);
            }
        }

        [Fact]
        public void DocumentAndVersions_AnswerTheFileProfile()
        {
            using (var model = new iwPortableDataModel())
            {
                var doc = JObject.Parse(model.getDocumentAsJSONData("offline!" + _folder.Contract))["data"];
                Assert.Equal(1234, (long)doc["document_number"]);
                Assert.Equal("offline!" + WebUtility.UrlEncode(_folder.MatterA), (string)doc["workspace_id"]);

                var versions = JObject.Parse(model.getVersionsAsJSONData("offline!" + _folder.Contract));
                Assert.Equal("1", (string)versions["data"].Single()["version"]);
                Assert.Equal(string.Empty, model.getDocumentAsJSONData("offline!" + _folder.Contract + "-missing"));
            }
        }
    }
}
