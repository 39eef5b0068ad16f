using System;
using System.IO;
using System.Linq;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using Tests.P051;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// Conflict with Drive: a document downloaded (not checked out) and opened in the stand-in Word
    /// whose server copy has changed since; no daldaTia Drive runs here.
    /// </summary>
    public class DriveConflictTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public DriveConflictTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StaleDownloadedCopy_IsClosed_AndTheServerCopyDownloadedAndReopened()
        {
            IWDaldaTiaServer server = DocumentCommandsTests.Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "first draft");
            string id = DocumentCommandsTests.Upload(fixture, "Conflict P060", "txt", source);

            var open = new WAddinOpenFiles { ApplicationName = "Microsoft Word", IsUIVisible = false };
            open.Initialize(new WContextItems());
            open.ContextItems.Add("daldaTia.UnitTest", true);
            open.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = id, Database = "Active" });
            open.ContextItems.Add("daldaTia.SelectedCommand", (int)IWEnumAttemptFileOperation.iwAttemptDownload);
            Assert.Equal(0, open.Execute());
            string local = open.FilesToOpen.ItemByIndex(0).FullName;
            Assert.False(server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" }, true, true).IsCheckedOut);

            // Someone else changes the document on the server (times a second apart count as the same).
            System.Threading.Thread.Sleep(2100);
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            File.WriteAllText(source, "changed on the server");
            Assert.NotNull(new WRestDocumentFile("Active", id) { Connector = connector }.Put(
                new WRestRequestContracts.CompactReplaceOriginalUploadProfile { DocProfile = new WRestRequestContracts.CompactDocProfile() }, source));

            var word = new Word.ApplicationClass { Visible = true };
            var manager = new CommandsManager();
            manager.Initialize(word, "Word", "16.0", new WAddinCommandExtensibility(), "Tests.P060");
            manager.ContextItems.Add("daldaTia.UnitTest", true);
            Word.Document doc = word.Documents.Open(local);
            var file = new WAddinFile { FullName = local, Object = doc, FileType = OfficeFileInspector.GetFileType(word, doc, local) };

            Assert.True(manager.DetectConflictWithDrive(file, 0, out IWAddinDetectConflictWithDrive detector, out bool closed));

            Assert.True(detector.CloseAndReopen);
            Assert.True(closed);
            Word.Document reopened = word.Documents.Cast<Word.Document>().Single();
            Assert.Equal("changed on the server", File.ReadAllText(reopened.FullName));
        }
    }
}
