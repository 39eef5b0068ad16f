using System.IO;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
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

        [Fact]
        public void InsertHyperlink_OfTwoDocuments_OffersEachItsOwnWebLinkAsText()
        {
            LinkCommandsTests.ConnectedFile(fixture, "Active!9.1");
            var chosen = new WObjects();
            chosen.AddItem(new WDocument { ID = SendAsPdfTests.Upload(fixture, "First", "txt", "one"), Database = "Active" });
            chosen.AddItem(new WDocument { ID = SendAsPdfTests.Upload(fixture, "Second", "txt", "two"), Database = "Active" });
            var items = new WContextItems();
            items.Add("daldaTia.Open.SelectedDocuments", chosen);
            items.Add("daldaTia.SelectedCommand", (int)IWEnumAttemptFileOperation.IWEAF_GETURL_ANY_NO_VERSION);

            // The user OKs the link form with the text it offers.
            var create = HyperLinkForm.CreateInstance;
            HyperLinkForm.CreateInstance = () => new OkLinkForm();
            try
            {
                var insert = new WAddinInsertHyperLink { ApplicationName = "Microsoft Word", ApplicationObject = new object(), ContextItems = items };
                Assert.Equal(0, insert.Execute());
                Assert.Equal(2, insert.SelectedFiles.Count);
                IWAddinFile first = insert.SelectedFiles.ItemByIndex(0), second = insert.SelectedFiles.ItemByIndex(1);
                Assert.NotEqual(first.LinkedTarget, second.LinkedTarget);
                Assert.Equal(first.LinkedTarget, first.LinkDisplayText);
                Assert.Equal(second.LinkedTarget, second.LinkDisplayText);
            }
            finally
            {
                HyperLinkForm.CreateInstance = create;
            }
        }

        /// <summary>The user's OK in the hyperlink form.</summary>
        private sealed class OkLinkForm : IfHyperLinkForm
        {
            public bool SelectionInDocument { private get; set; }
            public string HyperlinkText { get; set; }
            public string Hyperlink { private get; set; }
            public void HyperLinkFormInitialize() { }
            public DialogResult ShowForm() => DialogResult.OK;
            public DialogResult ShowForm(IWin32Window owner) => ShowForm();
            public void CloseForm() { }
            public void DisposeForm() { }
        }
    }
}
