using System;
using System.IO;
using System.Linq;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// Save as PDF, run by the commands manager on a document open in the stand-in Word (hidden, so
    /// the commands show no dialogs): the PDF goes to the stand-in server as a new document.
    /// </summary>
    public class SaveAsPdfTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SaveAsPdfTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SaveAsPdf_PutsThePdfOfTheOpenDocumentOnTheServer()
        {
            DocumentCommandsTests.Connect(fixture);
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");

            string file = Path.Combine(Path.GetTempPath(), "P060 Brief " + Guid.NewGuid().ToString("N") + ".docx");
            using (var d = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Brief for the court")))));

            var word = new Word.ApplicationClass { Visible = false };
            var manager = new CommandsManager();
            manager.Initialize(word, "Word", "16.0", new WAddinCommandExtensibility(), "Tests.P060");
            manager.ContextItems.Add("daldaTia.UnitTest", true);
            manager.ContextItems.Add("DestinationObject", new WFolder { ID = workspace.Id, Database = "Active" });
            word.Documents.Open(file);

            var op = IWEnumAttemptFileOperation.fopNone;
            manager.OnCommandAction("daldaTia.WorkSiteSaveAsFixedFormatDoc", false, ref op, out _, out _);

            IWDocument saved = ((WAddinSaveFileMgr)manager.GetCommandByID("daldaTia.WorkSiteSaveAsFixedFormatDoc")).ReturnWDocument?.WDocument;
            Assert.NotNull(saved);
            var profile = new WRestDocument("Active", saved.ID) { Connector = connector }.Get().Profile;
            string pdf = Path.GetTempFileName();
            Assert.Equal(200, new WRestDocumentDownload("Active", saved.ID) { Connector = connector }.Get(pdf));
            Assert.Equal("pdf", profile.Extension, StringComparer.OrdinalIgnoreCase);
            string content = File.ReadAllText(pdf);
            Assert.StartsWith("%PDF", content);
            Assert.Contains("Brief for the court", content);
        }

        [Fact]
        public void SaveAsPdfForm_ShowsRelate_WhenOnlyANewDocumentCanBeMade()
        {
            bool? relateShown = null;
            var saved = SaveAsFixedFormatDocumentForm.CreateInstance;
            SaveAsFixedFormatDocumentForm.CreateInstance = (title, input) =>
            {
                var form = new SaveAsFixedFormatDocumentForm(title, input);
                form.Shown += (s, e) =>
                {
                    relateShown = form.Controls.Find("checkBoxRelate", true)[0].Visible;
                    form.CloseForm();
                };
                return form;
            };
            try
            {
                // a document not checked out to this user: no new version, only a new document
                var dialog = new SaveAsFixedFormatDlg { EnableNewDocument = true, EnableNewVersion = false, Title = "Save as PDF" };
                dialog.Application = new Word.ApplicationClass { Visible = false };
                dialog.Show(0);
            }
            finally
            {
                SaveAsFixedFormatDocumentForm.CreateInstance = saved;
            }
            Assert.True(relateShown);
        }
    }
}
