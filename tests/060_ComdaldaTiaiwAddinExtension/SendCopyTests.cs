using System;
using System.IO;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Utilities;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>Send copy: the add-in command saves a copy of the open document and hands it, attached, to a new mail.</summary>
    public class SendCopyTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SendCopyTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SendCopy_OpensAMailWithACopyOfTheDocumentAttached()
        {
            string dir = Path.Combine(Path.GetTempPath(), "P060 copy " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "Contract.docx");
            using (var docx = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                docx.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Terms of sale")))));
            var word = new Word.Application();
            WAddinFile file = LinkCommandsTests.ConnectedFile(fixture, "Active!9.1");
            file.FullName = path;
            file.Object = word.Documents.Open(path);

            string mail = null, attached = null, text = null;
            var saved = IWorkProcess.StartWithFileName;
            IWorkProcess.StartWithFileName = name =>
            {
                mail = name;
                attached = Uri.UnescapeDataString(name.Substring(name.IndexOf("&attach=") + 8));
                try
                {
                    using (var copy = WordprocessingDocument.Open(attached, false))
                        text = copy.MainDocumentPart.Document.Body.InnerText;
                }
                catch (Exception e)
                {
                    text = e.Message;
                }
                return null;
            };
            try
            {
                Assert.Equal(0, new WAddinSendMail { ActiveFile = file, ApplicationObject = word }.Execute());
                Assert.StartsWith("mailto:?subject=", mail);
                Assert.EndsWith(".docx", attached);
                Assert.Equal("Terms of sale", text);
                Assert.NotEqual(path, attached);
                Assert.False(File.Exists(attached));
                Assert.True(File.Exists(path));
            }
            finally
            {
                IWorkProcess.StartWithFileName = saved;
                Directory.Delete(dir, true);
            }
        }
    }
}
