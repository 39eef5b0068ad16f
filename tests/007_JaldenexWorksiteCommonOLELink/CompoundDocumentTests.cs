using System;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Jaldenex.Worksite.Common.OLELink;
using Xunit;
using P = DocumentFormat.OpenXml.Presentation;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Tests.P007
{
    public class CompoundDocumentTests
    {
        /// <summary>A new empty package of the kind, as Office saves one.</summary>
        private static string NewPackage(FileFormat kind)
        {
            string ext = kind == FileFormat.Word ? ".docx" : kind == FileFormat.Excel ? ".xlsx" : ".pptx";
            string path = Path.Combine(Path.GetTempPath(), "p007-" + Guid.NewGuid().ToString("N") + ext);
            if (kind == FileFormat.Word)
                using (var d = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
                    d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph()));
            else if (kind == FileFormat.Excel)
                using (var d = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
                    d.AddWorkbookPart().Workbook = new S.Workbook(new S.Sheets());
            else
                using (var d = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
                    d.AddPresentationPart().Presentation = new P.Presentation();
            return path;
        }

        // Each kind is found by another branch of Open (Word first, then Excel, then PowerPoint).
        [Theory]
        [InlineData(FileFormat.Word)]
        [InlineData(FileFormat.Excel)]
        [InlineData(FileFormat.PPT)]
        public void LinksAndStream_WrittenOnClose_AreReadBackOnReopen(FileFormat kind)
        {
            string path = NewPackage(kind);
            try
            {
                var doc = new WSCompoundDocument();
                doc.Open(path, true);
                Assert.Equal(kind, doc.FileFormat);
                ((IWSLinkStream)doc).Stream = "x*BrivaVo://lib/12/1?Y";
                doc.WorkSiteLinks.Add("M&A's lib!12.1", "12", true);
                doc.WorkSiteLinks.Add("lib!13.2", "13", false);
                doc.Close();
                // A second write replaces the part rather than adding another.
                doc.Open(path, true);
                doc.Close();

                var read = new WSCompoundDocument();
                read.Open(path, false);
                Assert.Equal(kind, read.FileFormat);
                Assert.Equal("x*BrivaVo://lib/12/1?Y", ((IWSLinkStream)read).Stream);
                Assert.Equal(2, read.WorkSiteLinks.Count);
                IWSLink a = read.WorkSiteLinks.ItemByIndex(0), b = read.WorkSiteLinks.ItemByIndex(1);
                Assert.Equal(new object[] { "M&A's lib!12.1", "12", true, "lib!13.2", "13", false }, new object[] { a.Location, a.ID, a.Version, b.Location, b.ID, b.Version });
                read.Close();

                // An open file is read through a stream of the known kind.
                using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var open = new WSCompoundDocument();
                    open.Open(s, false, kind);
                    Assert.Equal("x*BrivaVo://lib/12/1?Y", ((IWSLinkStream)open).Stream);
                    Assert.Equal(2, open.WorkSiteLinks.Count);
                    open.Close();
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
