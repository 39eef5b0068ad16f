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
using Tests.P051;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// OLE links, run in the stand-in Word on documents of the stand-in server: a link to a server
    /// document is inserted into the open document and written to its link map.
    /// </summary>
    public class OleLinkTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public OleLinkTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>The add-in runs inside Word: the current process, named as Word's.</summary>
        internal sealed class WordProcess : IfIWorkProcess
        {
            private readonly IfIWorkProcess self = IWorkProcess.CreateInstance(System.Diagnostics.Process.GetCurrentProcess());
            public string ProcessName => "WINWORD";
            public System.Diagnostics.Process Object => self.Object;
            public IfIWorkProcessModule MainModule => self.MainModule;
            public int Id => self.Id;
            public IntPtr MainWindowHandle => self.MainWindowHandle;
            public string MainWindowTitle => self.MainWindowTitle;
            public void Refresh() => self.Refresh();
            public bool HasExited => self.HasExited;
            public void Kill() => self.Kill();
            public IntPtr Handle => self.Handle;
            public int SessionId => self.SessionId;
            public void WaitForExit() => self.WaitForExit();
            public int HandleCount => self.HandleCount;
            public DateTime StartTime => self.StartTime;
            public string TryGetProcessFileName() => self.TryGetProcessFileName();
        }

        /// <summary>Opens the server document through the add-in, as the user would; gives the local file.</summary>
        internal static IWAddinFile Open(string id)
        {
            var open = new WAddinOpenFiles { ApplicationName = "Microsoft Word", IsUIVisible = false };
            open.Initialize(new WContextItems());
            open.ContextItems.Add("daldaTia.UnitTest", true);
            open.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = id, Database = "Active" });
            Assert.Equal(0, open.Execute());
            return open.FilesToOpen.ItemByIndex(0);
        }

        [Fact]
        public void InsertOleLink_AddsTheLinkedServerDocument_AndItsLinkMapEntry()
        {
            DocumentCommandsTests.Connect(fixture);
            string options = Path.Combine(Path.GetTempPath(), "P060ole " + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(options, "<configuration><ws_options><ws_option name=\"common\"><key name=\"daldaTiaOleLinking\" value=\"true\"/></ws_option></ws_options></configuration>");
            WServerMgr.Instance.LocalOptionConfigFile = options;
            var word = new Word.Application();
            var savedActive = IWorkMarshal.GetActiveObject;
            var savedProcess = IWorkProcess.GetCurrentProcess;
            IWorkProcess.GetCurrentProcess = () => new WordProcess();
            IWorkMarshal.GetActiveObject = progId => progId == "Word.Application" ? word : savedActive(progId);
            try
            {
                Assert.True(WOfficeSettings.OleLinking.FeatureEnabled);
                string report = Path.GetTempFileName();
                File.WriteAllText(report, "report");
                string reportId = DocumentCommandsTests.Upload(fixture, "Report P060", "txt", report);
                string memo = Path.GetTempFileName();
                using (var d = WordprocessingDocument.Create(memo, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                    d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Memo")))));
                string memoId = DocumentCommandsTests.Upload(fixture, "Memo P060", "docx", memo);

                IWAddinFile container = Open(memoId);
                IWAddinFile source = Open(reportId);
                Word.Document doc = word.Documents.Open(container.FullName);
                var handler = WOfficeDocumentFactory.CreateComReleaseOleLinkHandler(doc, word);
                // A map entry left from a link since deleted from the document.
                handler.WriteLinkMapToDocument(WOleLinkMap.Parse("{\"items\":[{\"source_full_name\":\"/tmp/gone.xlsx\",\"source_snapshot\":{\"doc_id\":\"Active!99.1\"}}]}"));

                var insert = new WAddinInsertOleLink { ApplicationName = "Microsoft Word", IsUIVisible = false, ActiveFile = container,
                    IntegratedApplication = (IWIntegratedApplication)WWordApplication.CreateInstance(word) };
                insert.Initialize(new WContextItems());
                insert.ContextItems.Add("daldaTia.UnitTest", true);
                insert.ContextItems.Add("daldaTia.Open.DownloadedFileFullNames", new ArrayList { source.FullName });
                insert.Execute();

                Assert.True(insert.Refresh);
                Assert.Equal(source.FullName, doc.InlineShapes.Cast<Word.InlineShape>().Single().LinkFormat.SourceFullName);
                Assert.Contains(reportId, handler.ExtractLinkMapFromDocument().ToJsonString());

                // Updating the link map keeps the inserted link and drops the stale entry.
                var update = new WAddinUpdateLinkmap { ApplicationName = "Microsoft Word", ActiveFile = container,
                    IntegratedApplication = (IWIntegratedApplication)WWordApplication.CreateInstance(word) };
                update.Initialize(new WContextItems());
                Assert.Equal(0, update.Execute());
                Assert.True(update.Refresh);
                string map = handler.ExtractLinkMapFromDocument().ToJsonString();
                Assert.Contains(reportId, map);
                Assert.DoesNotContain("gone.xlsx", map);
            }
            finally
            {
                IWorkMarshal.GetActiveObject = savedActive;
                IWorkProcess.GetCurrentProcess = savedProcess;
                WServerMgr.Instance.LocalOptionConfigFile = null;
            }
        }
    }
}
