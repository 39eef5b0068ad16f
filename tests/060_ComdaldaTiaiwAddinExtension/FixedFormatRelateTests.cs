using System.IO;
using System.Linq;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// After save as PDF with "relate" checked, the commands manager's save step relates the PDF's
    /// server document to the open document through the "FixedFormatRelate" command.
    /// </summary>
    public class FixedFormatRelateTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public FixedFormatRelateTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void FixedFormatRelate_RelatesThePdfToTheDocumentOnTheServer_AndReportsAFailedOne()
        {
            CommandsManager manager = RecordFilePrintTests.OpenInWord(fixture, "Brief", out Word.ApplicationClass word, out string id, out string opened);
            IWDocument source = manager.GetOrAddWAddinFile(word.ActiveDocument, opened).WDocument;
            string pdf = Path.GetTempFileName();
            File.WriteAllText(pdf, "%PDF-1.4 the brief");
            string pdfId = DocumentCommandsTests.Upload(fixture, "Brief", "pdf", pdf);

            var relate = (IWAddinRelateDocuments)manager.GetNonStandardCommand("FixedFormatRelate");
            Assert.Equal(0, relate.RelateFixedFormatDocument(source, new WDocument { ID = pdfId, Database = "Active" }));
            Assert.Contains(RecordFilePrintTests.Get(fixture, $"documents/{id}/related-documents"), d => (string)d["id"] == pdfId);

            // The upload of the PDF failed (no document): a status, not an exception, for the save step.
            Assert.Equal(-1, relate.RelateFixedFormatDocument(source, null));
        }
    }
}
