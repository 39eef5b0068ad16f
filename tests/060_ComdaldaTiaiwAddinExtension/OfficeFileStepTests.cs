using System;
using System.IO;
using System.Linq;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwCommands;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using CP = DocumentFormat.OpenXml.CustomProperties;
using VT = DocumentFormat.OpenXml.VariantTypes;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// The inner command that updates a document's footer in its local file (WUpdateFooterCmd), run
    /// on a .docx of the stand-in server in the running stand-in Word.
    /// </summary>
    public class OfficeFileStepTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public OfficeFileStepTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>A .docx whose footer holds the add-in's footer field, showing its old text.</summary>
        internal static string DocxWithFooterField(string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "p060-" + Guid.NewGuid().ToString("N") + ".docx");
            using (var d = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = d.AddMainDocumentPart();
                var footer = main.AddNewPart<FooterPart>();
                footer.Footer = new W.Footer(new W.Paragraph(new W.SimpleField(new W.Run(new W.Text(text))) { Instruction = " DOCPROPERTY daldaTiaFooter " }));
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Body"))),
                    new W.SectionProperties(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(footer) })));
                d.AddCustomFilePropertiesPart().Properties = new CP.Properties(new CP.CustomDocumentProperty(new VT.VTLPWSTR(text))
                    { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = 2, Name = "daldaTiaFooter" });
            }
            return path;
        }

        internal static string FooterText(string docx)
        {
            using (var d = WordprocessingDocument.Open(docx, false))
                return string.Join("|", d.MainDocumentPart.FooterParts.SelectMany(f => f.Footer.Descendants<W.SimpleField>()).Select(f => f.InnerText));
        }

        [Fact]
        public void UpdateFooter_WritesTheServerProfilesFooterIntoTheDocx()
        {
            DocumentCommandsTests.Connect(fixture);
            string id = DocumentCommandsTests.Upload(fixture, "Footer P060", "docx", DocxWithFooterField("old footer"));
            IWAddinFile local = OleLinkTests.Open(id);

            var word = new Word.Application();
            var savedActive = IWorkMarshal.GetActiveObject;
            IWorkMarshal.GetActiveObject = progId => progId == "Word.Application" ? word : savedActive(progId);
            try
            {
                var cmd = new WUpdateFooterCmd();
                var items = new WContextItems();
                items.Add("daldaTia.SelectedWObject", local.WDocument);
                items.Add("daldaTia.Local.FileFullName", local.FullName);
                cmd.Initialize(items);
                Assert.Equal(0, cmd.Execute());
                Assert.Equal(IWCommandExecuteStatus.iwSucceeded, cmd.CommandExecuteStatus);
            }
            finally
            {
                IWorkMarshal.GetActiveObject = savedActive;
            }

            // The footer field now shows the footer the add-in builds from the server's profile; Word closed the file.
            string footer = FooterText(local.FullName);
            Assert.NotEqual("old footer", footer);
            Assert.Contains("Footer P060", footer);
            Assert.Equal(0, word.Documents.Count);
        }
    }
}
