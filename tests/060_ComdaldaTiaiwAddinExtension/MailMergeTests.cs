using System.IO;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// Mail merge from the server: the main document opened through the add-in, and a server
    /// document picked in the browse as the data source of the open Word document.
    /// </summary>
    public class MailMergeTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public MailMergeTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MainDocumentOpens_AndThePickedServerDocumentBecomesItsDataSource()
        {
            DocumentCommandsTests.Connect(fixture);
            string letter = SendAsPdfTests.Upload(fixture, "Letter P060", "txt", "Dear {Name}");
            string list = SendAsPdfTests.Upload(fixture, "Recipients P060", "csv", "Name\r\nAda\r\n");

            var main = new WAddinMailMergeMainDocument { ApplicationName = "Microsoft Word", IsUIVisible = false };
            main.Initialize(new WContextItems());
            main.ContextItems.Add("daldaTia.UnitTest", true);
            main.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = letter, Database = "Active" });
            Assert.Equal(0, main.Execute());
            IWAddinFile opened = main.FilesToOpen.ItemByIndex(0);
            Assert.Equal("Dear {Name}", File.ReadAllText(opened.FullName));

            Word.Document doc = new Word.Application().Documents.Open(opened.FullName);
            var saved = WFileBrowseCmd.PickDocuments;
            WFileBrowseCmd.PickDocuments = context =>
            {
                var picked = new WObjects();
                picked.AddItem(new WDocument { ID = list, Database = "Active" });
                return picked;
            };
            try
            {
                var source = new WAddinMailMergeDatasource { ApplicationName = "Microsoft Word", ActiveFile = new WAddinFile { FullName = opened.FullName, Object = doc } };
                source.Initialize(new WContextItems());
                Assert.Equal(0, source.Execute());
            }
            finally
            {
                WFileBrowseCmd.PickDocuments = saved;
            }
            string dataSource = doc.MailMerge.DataSource.Name;
            Assert.Equal("Name\r\nAda\r\n", File.ReadAllText(dataSource));
            Assert.True(new FileInfo(dataSource).IsReadOnly); // a downloaded copy, not checked out
        }
    }
}
