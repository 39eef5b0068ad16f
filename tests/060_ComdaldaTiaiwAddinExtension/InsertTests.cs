using System.IO;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// Insert text and picture: the commands fetch the chosen server documents and hand their local
    /// files to the host, which inserts them.
    /// </summary>
    public class InsertTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public InsertTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private IWContextItems Chosen(string id)
        {
            var items = new WContextItems();
            items.Add("daldaTia.SelectedWObject", new WDocument { ID = id });
            return items;
        }

        [Fact]
        public void InsertTextAndPicture_HandTheChosenDocumentsFilesToTheHost()
        {
            WAddinFile active = LinkCommandsTests.ConnectedFile(fixture, "Active!9.1");
            string text = SendAsPdfTests.Upload(fixture, "Clause", "txt", "the clause");
            string picture = SendAsPdfTests.Upload(fixture, "Logo", "png", "PNG bytes");

            var insertText = new WAddinInsertText { ActiveFile = active, ApplicationName = "Microsoft Word", ApplicationObject = new object(), ContextItems = Chosen(text) };
            Assert.Equal(0, insertText.Execute());
            Assert.Equal(1, insertText.SelectedFiles.Count);
            Assert.Equal("the clause", File.ReadAllText(insertText.SelectedFiles.ItemByIndex(0).FullName));

            var insertPicture = new WAddinInsertPicture { ActiveFile = active, ApplicationName = "Microsoft Word", ApplicationObject = new object(), ContextItems = Chosen(picture) };
            Assert.Equal(0, insertPicture.Execute());
            Assert.Equal(1, insertPicture.SelectedFiles.Count);
            Assert.Equal("PNG bytes", File.ReadAllText(insertPicture.SelectedFiles.ItemByIndex(0).FullName));
        }
    }
}
