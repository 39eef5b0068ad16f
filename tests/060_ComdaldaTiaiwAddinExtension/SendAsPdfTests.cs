using System.IO;
using System.Linq;
using System.Net;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>Send as PDF: the command records the mailing in the document's history on the server.</summary>
    public class SendAsPdfTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SendAsPdfTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SendMailAsPdf_AddsAMailEntryToTheDocumentHistory()
        {
            string id = Upload(fixture, "Memo", "docx", "the memo");
            WAddinFile file = LinkCommandsTests.ConnectedFile(fixture, id);
            Assert.Equal(0, new WAddinSendMailAsPdf { ActiveFile = file }.Execute());

            IWDaldaTiaServer server = file.WDocument.Server;
            var request = (HttpWebRequest)WebRequest.Create(fixture.Url + "work/api/v2/customers/1/libraries/Active/documents/" + id + "/history");
            request.Headers.Add(HttpRequestHeader.Cookie, "X-Auth-Token=" + server.Token);
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                var history = (JArray)JObject.Parse(reader.ReadToEnd())["data"];
                Assert.Contains(history, h => (string)h["activity_code"] == ((int)IWDocumentHistoryType.ecmSendMailHistoryType).ToString()
                                              || (string)h["activity_code"] == IWDocumentHistoryType.ecmSendMailHistoryType.ToString());
            }
        }

        /// <summary>Puts a new document into the stand-in server's workspace "Matter"; gives its id.</summary>
        internal static string Upload(ServerFixture fixture, string name, string extension, string content)
        {
            string local = Path.GetTempFileName();
            File.WriteAllText(local, content);
            return DocumentCommandsTests.Upload(fixture, name, extension, local);
        }
    }
}
