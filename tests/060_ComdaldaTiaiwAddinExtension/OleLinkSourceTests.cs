using System;
using System.Collections;
using System.IO;
using System.Linq;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// OLE links in the stand-in Word (the running Word handed in, the process named as Word's):
    /// a link to a server document is pointed at another server document, and a link to a local
    /// file is imported to the server.
    /// </summary>
    public class OleLinkSourceTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public OleLinkSourceTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ChangeLinkSource_AndImportLocalLinks_UpdateTheLinksAndTheLinkMap()
        {
            DocumentCommandsTests.Connect(fixture);
            string options = Path.Combine(Path.GetTempPath(), "P060olesrc " + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(options, "<configuration><ws_options><ws_option name=\"common\"><key name=\"daldaTiaOleLinking\" value=\"true\"/></ws_option></ws_options></configuration>");
            WServerMgr.Instance.LocalOptionConfigFile = options;
            var word = new Word.Application();
            var savedActive = IWorkMarshal.GetActiveObject;
            var savedProcess = IWorkProcess.GetCurrentProcess;
            IWorkProcess.GetCurrentProcess = () => new OleLinkTests.WordProcess();
            IWorkMarshal.GetActiveObject = progId => progId == "Word.Application" ? word : savedActive(progId);
            try
            {
                string firstId = SendAsPdfTests.Upload(fixture, "First source P060", "txt", "first");
                string secondId = SendAsPdfTests.Upload(fixture, "Second source P060", "txt", "second");
                string memo = Path.GetTempFileName();
                using (var d = WordprocessingDocument.Create(memo, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                    d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Memo")))));
                string memoId = DocumentCommandsTests.Upload(fixture, "Linking memo P060", "docx", memo);

                IWAddinFile container = OleLinkTests.Open(memoId);
                IWAddinFile first = OleLinkTests.Open(firstId);
                IWAddinFile second = OleLinkTests.Open(secondId);
                Word.Document doc = word.Documents.Open(container.FullName);
                var handler = WOfficeDocumentFactory.CreateComReleaseOleLinkHandler(doc, word);
                var application = (IWIntegratedApplication)WWordApplication.CreateInstance(word);

                var insert = new WAddinInsertOleLink { ApplicationName = "Microsoft Word", IsUIVisible = false, ActiveFile = container, IntegratedApplication = application };
                insert.Initialize(new WContextItems());
                insert.ContextItems.Add("daldaTia.UnitTest", true);
                insert.ContextItems.Add("daldaTia.Open.DownloadedFileFullNames", new ArrayList { first.FullName });
                insert.Execute();

                // Change link source: the link now shows the second document, and the link map knows it.
                var change = new WAddinChangeLinkSource { ApplicationName = "Microsoft Word", IsUIVisible = false, ActiveFile = container, IntegratedApplication = application,
                    OleLink = handler.ExtractOleLinksFromDocument(container.WDocument).Single(), NewOleLinkPath = second.FullName };
                change.Initialize(new WContextItems());
                change.ContextItems.Add("daldaTia.UnitTest", true);
                Assert.Equal(0, change.Execute());
                Assert.True(change.Refresh);
                Assert.Equal(second.FullName, doc.InlineShapes.Cast<Word.InlineShape>().Single().LinkFormat.SourceFullName);
                Assert.Contains(secondId, handler.ExtractLinkMapFromDocument().ToJsonString());

                // Import local links: a link to a file that is on no server is saved to the workspace.
                // (The links read from the document carry lower-cased paths: the file is named in lower case.)
                string local = Path.Combine(Path.GetTempPath(), "local figures p060 " + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(local, "figures");
                object classType = Type.Missing, fileName = local, linkToFile = true, missing = Type.Missing;
                doc.InlineShapes.AddOLEObject(ref classType, ref fileName, ref linkToFile, ref missing, ref missing, ref missing, ref missing, ref missing);
                var workspace = new WRestWorkspaces("Active") { Connector = LoggedIn() }.Get().Results.Items.Single(w => w.Name == "Matter");
                var import = new WAddinImportLocalLinks { ApplicationName = "Microsoft Word", ActiveFile = container, IntegratedApplication = application,
                    TargetFolder = new WFolder { ID = workspace.Id, Database = "Active" } };
                import.Initialize(new WContextItems());
                import.ContextItems.Add("daldaTia.UnitTest", true);
                import.LinkSources = handler.ExtractOleLinksFromDocument(container.WDocument).Where(l => string.Equals(l.SourceFullName, local, StringComparison.OrdinalIgnoreCase)).ToArray();
                import.Execute();

                Assert.Equal(IWCommandExecuteStatus.Completed, import.CommandExecuteStatus);
                Assert.True(import.Refresh);
                var entry = Newtonsoft.Json.Linq.JObject.Parse(handler.ExtractLinkMapFromDocument().ToJsonString())["items"]
                    .Single(i => ((string)i["source_snapshot"]?["doc_id"])?.StartsWith("Active!") == true && (string)i["source_snapshot"]["doc_id"] != secondId && (string)i["source_snapshot"]["doc_id"] != firstId);
                var imported = new WRestDocument("Active", (string)entry["source_snapshot"]["doc_id"]) { Connector = LoggedIn() }.Get().Profile;
                Assert.StartsWith("local figures p060", imported.Name);
            }
            finally
            {
                IWorkMarshal.GetActiveObject = savedActive;
                IWorkProcess.GetCurrentProcess = savedProcess;
                WServerMgr.Instance.LocalOptionConfigFile = null;
            }
        }

        private WRestOnlineConnector LoggedIn()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            return connector;
        }
    }
}
