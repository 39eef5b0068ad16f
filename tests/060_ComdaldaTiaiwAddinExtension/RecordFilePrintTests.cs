using System;
using System.IO;
using System.Net;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using DocumentFormat.OpenXml.Packaging;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// A print of a server document open in the stand-in Word, reported to the commands manager as
    /// the host's print event does, is recorded in the document's history on the server.
    /// </summary>
    public class RecordFilePrintTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public RecordFilePrintTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void FilePrintOut_RecordsThePrintAndItsPagesInTheHistory()
        {
            CommandsManager manager = OpenInWord(fixture, "Printed memo", out Word.ApplicationClass word, out string id, out string opened);

            // An error box (modal) would stop the run: it fails the test instead.
            iwErrorBox.CreateInstance = () => throw new System.InvalidOperationException("error box shown");
            Assert.Equal(0, manager.FilePrintOut(manager.GetOrAddWAddinFile(word.ActiveDocument, opened), 3));

            JObject entry = null;
            foreach (JObject h in Get(fixture, $"documents/{id}/history"))
                if ((string)h["activity_code"] == ((int)IWDocumentHistoryType.IW_DH_FILE_PRINT).ToString())
                    entry = h;
            Assert.NotNull(entry);
            Assert.Equal(3, (int)entry["pages_printed"]);
        }

        /// <summary>
        /// Starts the commands manager on a hidden stand-in Word (no dialogs) and opens a new server
        /// document of workspace "Matter" through the add-in's Open; gives its id and local copy.
        /// </summary>
        internal static CommandsManager OpenInWord(ServerFixture fixture, string name, out Word.ApplicationClass word, out string id, out string opened)
        {
            DocumentCommandsTests.Connect(fixture);
            string source = Path.Combine(Path.GetTempPath(), "P060 " + Guid.NewGuid().ToString("N") + ".docx");
            using (var d = WordprocessingDocument.Create(source, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("the memo")))));
            id = DocumentCommandsTests.Upload(fixture, name, "docx", source);

            word = new Word.ApplicationClass { Visible = false };
            var manager = new CommandsManager();
            manager.Initialize(word, "Word", "16.0", new WAddinCommandExtensibility(), "Tests.P060");
            manager.ContextItems.Add("daldaTia.UnitTest", true);
            manager.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = id, Database = "Active" });
            var op = IWEnumAttemptFileOperation.fopNone;
            manager.OnCommandAction("daldaTia.WorkSiteOpen", false, ref op, out _, out _);
            opened = word.ActiveDocument?.FullName;
            Assert.NotNull(opened);
            return manager;
        }

        /// <summary>Reads the data of a resource of the library "Active" from the stand-in server as alice.</summary>
        internal static JToken Get(ServerFixture fixture, string path)
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var request = (HttpWebRequest)WebRequest.Create(fixture.Url + "work/api/v2/customers/1/libraries/Active/" + path);
            request.Headers.Add(HttpRequestHeader.Cookie, "X-Auth-Token=" + connector.Token);
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return JObject.Parse(reader.ReadToEnd())["data"];
        }
    }
}
