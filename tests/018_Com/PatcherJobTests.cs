using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.IWInterfaces;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Excel = Microsoft.Office.Interop.Excel;
using MSP = Microsoft.Office.Interop.MSProject;
using Visio = Microsoft.Office.Interop.Visio;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Tests.P018
{
    /// <summary>The patchers' jobs, run through BaseOfficeAppPatcher on the stand-in Office applications.</summary>
    public class PatcherJobTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "P018-" + Guid.NewGuid().ToString("N"));

        public PatcherJobTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void SaveAsFixedFormat_WritesAPdfOfTheDocumentOfEachHost()
        {
            var word = new Word.Application();
            var doc = word.Documents.Open(Docx("memo.docx", "Quarterly memo", "Second (draft) paragraph"));
            string wordPdf = Path.Combine(dir, "memo.pdf");

            Assert.True(BaseOfficeAppPatcher.SaveAsFixedFormatDocument(word, doc, new ExportWordParameters { OutputFileName = wordPdf }));

            string pdf = File.ReadAllText(wordPdf);
            Assert.StartsWith("%PDF-1.4", pdf);
            Assert.Contains("(Second \\(draft\\) paragraph) Tj", pdf);
            Assert.EndsWith("%%EOF\n", pdf);

            var ppt = new PowerPoint.Application();
            var pres = ppt.Presentations.Open(Pptx("deck.pptx", "Roadmap slide"));
            string pptPdf = Path.Combine(dir, "deck.pdf");

            Assert.True(BaseOfficeAppPatcher.SaveAsFixedFormatDocument(ppt, pres, new ExportPowerPointParameters { OutputFileName = pptPdf }));
            Assert.Contains("(Roadmap slide) Tj", File.ReadAllText(pptPdf));

            var excel = new Excel.Application();
            var book = excel.Workbooks.Open(Xlsx("budget.xlsx", "Item", "Cost"));
            string xlPdf = Path.Combine(dir, "budget.pdf");

            Assert.True(BaseOfficeAppPatcher.SaveAsFixedFormatDocument(excel, book, new ExportExcelParameters { OutputFileName = xlPdf }));
            Assert.Contains("(Item Cost) Tj", File.ReadAllText(xlPdf));

            var visio = new Visio.Application();
            string vsdx = Path.Combine(dir, "flow.vsdx");
            using (var zip = System.IO.Compression.ZipFile.Open(vsdx, System.IO.Compression.ZipArchiveMode.Create))
            using (var page = new StreamWriter(zip.CreateEntry("visio/pages/page1.xml").Open()))
                page.Write("<PageContents xmlns='http://schemas.microsoft.com/office/visio/2012/main'><Shapes><Shape ID='1'><Text>Approve request</Text></Shape></Shapes></PageContents>");
            var drawing = visio.Documents.OpenEx(vsdx, 0);
            string vsPdf = Path.Combine(dir, "flow.pdf");

            Assert.True(BaseOfficeAppPatcher.SaveAsFixedFormatDocument(visio, drawing, new ExportVisioParameters { OutputFileName = vsPdf }));
            Assert.Contains("(Approve request) Tj", File.ReadAllText(vsPdf));

            var project = new MSP.Application();
            string plan = Path.Combine(dir, "plan.xml");
            File.WriteAllText(plan, "<Project xmlns='http://schemas.microsoft.com/project'><Title>Move</Title><Tasks><Task><Name>Pack boxes</Name><Start>2026-01-05T08:00:00</Start></Task></Tasks></Project>");
            project.FileOpenEx(plan);
            string pjPdf = Path.Combine(dir, "plan.pdf");

            Assert.True(BaseOfficeAppPatcher.SaveAsFixedFormatDocument(project, project.ActiveProject, new ExportProjectParameters { OutputFileName = pjPdf }));
            Assert.Contains("(Pack boxes  2026-01-05T08:00:00) Tj", File.ReadAllText(pjPdf));
        }

        [Fact]
        public void OpenDocument_APromotedWorkbookOpensEditable()
        {
            var excel = new Excel.Application();
            bool cancel = false;

            Assert.Equal(0, BaseOfficeAppPatcher.OpenDocument(excel, Xlsx("promoted.xlsx", "Item"), IWEnumAttemptFileOperation.PromoteFile, ref cancel));

            Assert.False(cancel);
            Assert.False(excel.ActiveWorkbook.ReadOnly);
        }

        [Fact]
        public void InsertFileHyperlinkAndPicture_EndUpInTheSavedDocuments()
        {
            var word = new Word.Application();
            var doc = word.Documents.Open(Docx("brief.docx", "Intro"));
            word.Selection.WholeStory();
            word.Selection.Start = word.Selection.End;

            Assert.True(BaseOfficeAppPatcher.InsertFile(word, new WAddinFile { FullName = Docx("clause.docx", " with clause") }, IWEnumAttemptFileOperation.WActionInsertFileAsNewRun));
            var link = new WAddinFile { FullName = Path.Combine(dir, "spec.docx"), Name = "spec.docx", LinkedTarget = "https://work.example/doc/42", LinkDisplayText = " see spec" };
            Assert.True(BaseOfficeAppPatcher.InsertHyperLink(word, null, link, IWEnumAttemptFileOperation.WActionInsertWithNoBookMark));
            Assert.True(BaseOfficeAppPatcher.InsertPicture(word, new WAddinFile { FullName = Png("logo.png") }, IWEnumAttemptFileOperation.IWActionInsertPicture));
            doc.Save();

            using (var saved = WordprocessingDocument.Open(doc.FullName, false))
            {
                var main = saved.MainDocumentPart;
                Assert.Equal("Intro with clause see spec", main.Document.Body.InnerText);
                Assert.Equal(" see spec", main.Document.Body.Descendants<W.Hyperlink>().Single().InnerText);
                Assert.Equal("https://work.example/doc/42", main.HyperlinkRelationships.Single().Uri.ToString());
                Assert.Single(main.ImageParts);
            }

            var excel = new Excel.Application();
            var book = excel.Workbooks.Open(Xlsx("index.xlsx", "Documents"));
            ((Excel.Range)((Excel.Range)excel.ActiveSheet.UsedRange)[2, 1]).Select();
            Assert.True(BaseOfficeAppPatcher.InsertHyperLink(excel, null, link, IWEnumAttemptFileOperation.InsertLink));
            book.Save();

            using (var saved = SpreadsheetDocument.Open(book.FullName, false))
            {
                var sheet = saved.WorkbookPart.WorksheetParts.Single();
                Assert.Equal("A2", sheet.Worksheet.Descendants<X.Hyperlink>().Single().Reference);
                Assert.Equal("https://work.example/doc/42", sheet.HyperlinkRelationships.Single().Uri.ToString());
                Assert.Equal("Documents see spec", sheet.Worksheet.Descendants<X.SheetData>().Single().InnerText);
            }

            var ppt = new PowerPoint.Application();
            var pres = ppt.Presentations.Open(Pptx("pitch.pptx", "Agenda"));
            Assert.True(BaseOfficeAppPatcher.InsertPicture(ppt, new WAddinFile { FullName = Png("chart.png") }, IWEnumAttemptFileOperation.iwsrtid_InsertPicture));
            Assert.True(BaseOfficeAppPatcher.InsertHyperLink(ppt, null, link, IWEnumAttemptFileOperation.iwsrtid_InsertLinkToFile));
            pres.Save();

            using (var saved = PresentationDocument.Open(pres.FullName, false))
            {
                var slide = saved.PresentationPart.SlideParts.Single();
                Assert.Single(slide.ImageParts);
                Assert.Equal("https://work.example/doc/42", slide.HyperlinkRelationships.Single().Uri.ToString());
            }
        }

        [Fact]
        public void CompareAndCombine_MarkTheRevisedParagraphs_AndPowerPointEntersMergeMode()
        {
            var word = new Word.Application();
            var events = new Fake<IWAddinCommandRaiseEventExtension>();
            var options = new Fake<IWAddinCompareOptions>
            {
                ["OriginalDocument"] = new WAddinFile { FullName = Docx("v1.docx", "Parties", "Term: 1 year", "Law") },
                ["RevisedDocument"] = new WAddinFile { FullName = Docx("v2.docx", "Parties", "Term: 2 years", "Law", "Signatures") },
                ["destination"] = WordCompareDestination.wdCompareDestinationNew,
                ["RevisedAuthor"] = "bob",
            };

            var compared = (Word.Document)BaseOfficeAppPatcher.CompareDocument(word, events.Object, options.Object);
            var combined = (Word.Document)BaseOfficeAppPatcher.CombineDocument(word, events.Object, options.Object);

            Assert.Equal("Parties\r[-Term: 1 year-] (bob)\r[+Term: 2 years+] (bob)\rLaw\r[+Signatures+] (bob)", Text(compared));
            Assert.Equal(Text(compared), Text(combined));
            Assert.Equal(new[] { "Fire_MergeDocuments", "Fire_MergeDocuments" }, events.Calls);
            Assert.Equal(2, word.Documents.Count);

            var ppt = new PowerPoint.Application();
            var pres = ppt.Presentations.Open(Pptx("a.pptx", "Plan"));
            Assert.True(BaseOfficeAppPatcher.CompareMergeDocument(ppt, events.Object, new WAddinFile { FullName = Pptx("b.pptx", "Plan B") }, IWEnumAttemptFileOperation.iwsrtid_CompareWith));
            Assert.True(pres.InMergeMode);
        }

        [Fact]
        public void CompareIntoTheOriginal_KeepsOnlyTheOriginalOpen_AndLeavesBothFilesUnsaved()
        {
            var word = new Word.Application();
            string v1 = Docx("a1.docx", "Clause 1"), v2 = Docx("a2.docx", "Clause 1", "Clause 2");
            var options = new Fake<IWAddinCompareOptions>
            {
                ["OriginalDocument"] = new WAddinFile { FullName = v1 },
                ["RevisedDocument"] = new WAddinFile { FullName = v2 },
                ["destination"] = WordCompareDestination.wdCompareDestinationOriginal,
            };

            var result = (Word.Document)BaseOfficeAppPatcher.CompareDocument(word, new Fake<IWAddinCommandRaiseEventExtension>().Object, options.Object);

            Assert.Equal(v1, result.FullName);
            Assert.Equal("Clause 1\r[+Clause 2+]", Text(result));
            Assert.Equal(1, word.Documents.Count);
            Assert.False(result.Saved);
            using (var onDisk = WordprocessingDocument.Open(v1, false))
                Assert.Equal("Clause 1", onDisk.MainDocumentPart.Document.Body.InnerText);
        }

        private static string Text(Word.Document doc)
        {
            var selection = doc.ActiveWindow.Selection;
            selection.WholeStory();
            return selection.Text;
        }

        private string Docx(string name, params string[] paragraphs)
        {
            string file = Path.Combine(dir, name);
            using (var doc = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body(paragraphs.Select(p => new W.Paragraph(new W.Run(new W.Text(p) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })))));
            }
            return file;
        }

        private string Xlsx(string name, params string[] firstRow)
        {
            string file = Path.Combine(dir, name);
            using (var doc = SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var part = doc.AddWorkbookPart();
                var sheet = part.AddNewPart<WorksheetPart>();
                sheet.Worksheet = new X.Worksheet(new X.SheetData(new X.Row(firstRow.Select((t, i) => new X.Cell(new X.CellValue(t)) { CellReference = (char)('A' + i) + "1", DataType = X.CellValues.String })) { RowIndex = 1U }));
                part.Workbook = new X.Workbook(new X.Sheets(new X.Sheet { Name = "Sheet1", SheetId = 1U, Id = part.GetIdOfPart(sheet) }));
            }
            return file;
        }

        private string Pptx(string name, string slideText)
        {
            string file = Path.Combine(dir, name);
            using (var doc = PresentationDocument.Create(file, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                var part = doc.AddPresentationPart();
                var slide = part.AddNewPart<SlidePart>();
                slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text(slideText))))))));
                part.Presentation = new P.Presentation(new P.SlideIdList(new P.SlideId { Id = 256U, RelationshipId = part.GetIdOfPart(slide) }));
            }
            return file;
        }

        private string Png(string name)
        {
            string file = Path.Combine(dir, name);
            using (var bitmap = new System.Drawing.Bitmap(4, 4))
                bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            return file;
        }

        /// <summary>An interface answered from set values; each call is recorded by name.</summary>
        private sealed class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public readonly List<string> Calls = new List<string>();
            public Fake() : base(typeof(T)) { }
            public T Object => (T)GetTransparentProxy();
            public object this[string name] { set { values[name] = value; } }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object ret = null;
                if (method.Name.StartsWith("get_"))
                    values.TryGetValue(method.Name.Substring(4), out ret);
                else
                    Calls.Add(method.Name);
                if (ret == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                    ret = Activator.CreateInstance(method.ReturnType);
                return new ReturnMessage(ret, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
