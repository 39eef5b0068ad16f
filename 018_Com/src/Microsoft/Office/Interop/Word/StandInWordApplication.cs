// Stand-in for the Word application (the host can't be had here). `new Application()` makes one
// (CoClass). Its documents are real files on disk: a .docx is read and written with
// DocumentFormat.OpenXml (paragraph text, hyperlinks, INCLUDETEXT fields, pictures; OLE objects stay in memory), any other file as
// plain text. Content is one string with '\r' between paragraphs, as Word's ranges count it. A document
// has one section whose primary footer (a story of its own, with DOCPROPERTY fields), custom
// document properties and custom XML parts are kept in the .docx too. Only the
// members the add-in code calls do work; the others return nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    [ComVisible(false)]
    public class ApplicationClass : Application
    {
        internal readonly List<DocumentClass> docs = new List<DocumentClass>();
        internal DocumentClass active;
        private readonly OptionsClass options = new OptionsClass();
        private readonly RecentFilesClass recent = new RecentFilesClass();

        public Documents Documents => new DocumentsClass(this);
        public Document ActiveDocument => active;
        public Window ActiveWindow => active?.Window;
        public Options Options => options;
        public Selection Selection => active?.Window.Selection;
        public RecentFiles RecentFiles => recent;
        public ProtectedViewWindows ProtectedViewWindows => new ProtectedViewWindowsClass();
        public ProtectedViewWindow ActiveProtectedViewWindow => null;
        public bool Visible { get; set; }
        public string Version => "16.0";
        public string ActivePrinter { get; set; } = string.Empty;
        public Microsoft.Office.Core.COMAddIns COMAddIns { get; } = new Microsoft.Office.Core.COMAddIns();
        public bool ScreenUpdating { get; set; } = true;

        /// <summary>Opens a file as a document of this application (the stand-in's File Open).</summary>
        internal DocumentClass OpenFile(string fileName, bool readOnly, bool visible, bool addToRecent)
        {
            string full = System.IO.Path.GetFullPath(fileName);
            if (!File.Exists(full))
                throw new COMException("Word cannot find the file " + full, unchecked((int)0x800A1436));
            var doc = new DocumentClass(this, full, readOnly) { };
            doc.Window.Visible = visible;
            docs.Add(doc);
            active = doc;
            if (addToRecent)
                recent.Add(full);
            return doc;
        }

        /// <summary>A new unsaved document holding the given content.</summary>
        internal DocumentClass NewDocument(string content)
        {
            var doc = new DocumentClass(this, null, false) { Content = content };
            docs.Add(doc);
            active = doc;
            return doc;
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (var doc in docs.ToList())
                doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
        }

        public Document CompareDocuments(Document OriginalDocument, Document RevisedDocument, object Destination = null, object Granularity = null, bool CompareFormatting = true, bool CompareCaseChanges = true, bool CompareWhitespace = true, bool CompareTables = true, bool CompareHeaders = true, bool CompareFootnotes = true, bool CompareTextboxes = true, bool CompareFields = true, bool CompareComments = true, bool CompareMoves = true, string RevisedAuthor = "", bool IgnoreAllComparisonWarnings = false)
        {
            return Compared((DocumentClass)OriginalDocument, (DocumentClass)RevisedDocument, Destination, RevisedAuthor, CompareCaseChanges);
        }

        public Document MergeDocuments(Document OriginalDocument, Document RevisedDocument, object Destination = null, object Granularity = null, bool CompareFormatting = true, bool CompareCaseChanges = true, bool CompareWhitespace = true, bool CompareTables = true, bool CompareHeaders = true, bool CompareFootnotes = true, bool CompareTextboxes = true, bool CompareFields = true, bool CompareComments = true, bool CompareMoves = true, string OriginalAuthor = "", string RevisedAuthor = "", object FormatFrom = null)
        {
            return Compared((DocumentClass)OriginalDocument, (DocumentClass)RevisedDocument, Destination, RevisedAuthor, CompareCaseChanges);
        }

        /// <summary>
        /// Marks the revised document's changes against the original, paragraph by paragraph
        /// ("[-deleted-]", "[+inserted+]"), into the destination: 0 original, 1 revised, else new.
        /// </summary>
        internal Document Compared(DocumentClass original, DocumentClass revised, object destination, string author, bool caseSensitive)
        {
            string marked = MarkChanges(original.Content, revised.Content, author, caseSensitive);
            int dest = destination == null || destination == Type.Missing ? 2 : Convert.ToInt32(destination);
            DocumentClass target = dest == 0 ? original : dest == 1 ? revised : NewDocument(null);
            target.Content = marked;
            target.Saved = false;
            active = target;
            return target;
        }

        internal static string MarkChanges(string original, string revised, string author, bool caseSensitive)
        {
            string[] a = original.Split('\r'), b = revised.Split('\r');
            var cmp = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            // Longest common subsequence of paragraphs.
            var lcs = new int[a.Length + 1, b.Length + 1];
            for (int i = a.Length - 1; i >= 0; i--)
                for (int j = b.Length - 1; j >= 0; j--)
                    lcs[i, j] = cmp.Equals(a[i], b[j]) ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
            string by = string.IsNullOrEmpty(author) ? string.Empty : " (" + author + ")";
            var result = new List<string>();
            int x = 0, y = 0;
            while (x < a.Length || y < b.Length)
            {
                if (x < a.Length && y < b.Length && cmp.Equals(a[x], b[y])) { result.Add(b[y]); x++; y++; }
                else if (x < a.Length && (y == b.Length || lcs[x + 1, y] >= lcs[x, y + 1])) result.Add("[-" + a[x++] + "-]" + by);
                else result.Add("[+" + b[y++] + "+]" + by);
            }
            return string.Join("\r", result);
        }
    }

    [ComVisible(false)]
    public class DocumentsClass : Documents
    {
        private readonly ApplicationClass app;
        internal DocumentsClass(ApplicationClass app) { this.app = app; }
        public int Count => app.docs.Count;
        public IEnumerator GetEnumerator() => app.docs.ToList().GetEnumerator();

        /// <summary>A one-based position, or the document's name or full name.</summary>
        public Document this[object Index]
        {
            get
            {
                if (Index is string name)
                    return app.docs.FirstOrDefault(d => string.Equals(d.FullName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new COMException("The requested member of the collection does not exist.", unchecked((int)0x800A16D1));
                return app.docs[Convert.ToInt32(Index) - 1];
            }
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string name = Convert.ToString(FileName);
            var open = app.docs.FirstOrDefault(d => string.Equals(d.FullName, System.IO.Path.GetFullPath(name), StringComparison.OrdinalIgnoreCase));
            if (open != null)
            {
                app.active = open;
                return open;
            }
            return app.OpenFile(name, Flag(ReadOnly, false), Flag(Visible, true), Flag(AddToRecentFiles, true));
        }

        internal static bool Flag(object value, bool missing) => value == null || value == Type.Missing ? missing : Convert.ToBoolean(value);
    }

    [ComVisible(false)]
    public class DocumentClass : Document
    {
        private readonly ApplicationClass app;
        private string fullName;
        internal string Content = string.Empty;
        internal readonly List<HyperlinkClass> links = new List<HyperlinkClass>();
        internal readonly List<InlineShapeClass> pictures = new List<InlineShapeClass>();
        internal readonly List<FieldClass> fields = new List<FieldClass>();
        internal readonly WindowClass Window;
        private static int untitled;

        internal readonly StandInDocumentProperties Props = new StandInDocumentProperties();
        internal readonly DocumentClass Owner;
        internal readonly HeaderFooterClass Footer;

        internal DocumentClass(ApplicationClass app, string fullName, bool readOnly, DocumentClass owner = null)
        {
            this.app = app;
            Owner = owner;
            this.fullName = fullName ?? (owner != null ? owner.fullName + ":footer" : "Document" + (++untitled));
            ReadOnly = readOnly;
            Window = new WindowClass(this);
            if (owner == null)
                Footer = new HeaderFooterClass(new DocumentClass(app, null, false, this));
            if (fullName != null)
                Content = StandInWordFile.ReadText(fullName);
            if (fullName != null && StandInWordFile.IsDocx(fullName))
                StandInWordFile.ReadFooterAndProperties(this, fullName);
            Saved = true;
        }

        public string FullName => fullName;
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.IsPathRooted(fullName) ? System.IO.Path.GetDirectoryName(fullName) : string.Empty;
        public Application Application => app;
        public Window ActiveWindow => Window;
        public int CompatibilityMode => (int)WdCompatibilityMode.wdWord2010 + 1;
        public dynamic Container => null;
        public dynamic CustomDocumentProperties => Props;
        public dynamic BuiltInDocumentProperties => null;
        public Microsoft.Office.Core.CustomXMLParts CustomXMLParts { get; } = new Microsoft.Office.Core.StandInCustomXMLParts();
        public Fields Fields => new FieldsClass(this);
        public InlineShapes InlineShapes => new InlineShapesClass(this, 0);
        public Paragraphs Paragraphs => null;
        public Sections Sections => new SectionsClass(this);
        public Shapes Shapes => new ShapesClass();
        public bool ReadOnly { get; }
        public int SaveFormat => (int)(fullName.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) ? WdSaveFormat.wdFormatXMLDocument : WdSaveFormat.wdFormatText);
        public bool Saved { get; set; }
        public WdProtectionType ProtectionType => WdProtectionType.wdNoProtection;
        public bool IsMasterDocument => false;
        public bool IsSubdocument => false;
        public bool Final { get; set; }
        public bool ReadOnlyRecommended { get; set; }
        public Hyperlinks Hyperlinks => new HyperlinksClass(this);
        /// <summary>A document shown in the stand-in has one window; a hidden one has none.</summary>
        public Windows Windows => new WindowsClass(Window.Visible ? new[] { Window } : new WindowClass[0]);
        public MailMerge MailMerge => mailMerge ?? (mailMerge = new MailMergeClass(this));
        private MailMergeClass mailMerge;

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => new RangeClass(this, 0, Content.Length).ComputeStatistics(Statistic);

        /// <summary>Inserts text at a position, moving what lies after it.</summary>
        internal void Insert(int at, string text)
        {
            Content = Content.Insert(at, text);
            foreach (var l in links) { if (l.Start >= at) l.Start += text.Length; if (l.End > at) l.End += text.Length; }
            foreach (var p in pictures) if (p.Position > at) p.Position += text.Length;
            foreach (var f in fields) if (f.Position > at) f.Position += text.Length;
            if (Window.Selection.Start > at) Window.Selection.Start += text.Length;
            if (Window.Selection.End > at) Window.Selection.End += text.Length;
            Saved = false;
            if (Owner != null) Owner.Saved = false;
        }

        internal void Remove(int start, int end)
        {
            Content = Content.Remove(start, end - start);
            foreach (var l in links) { l.Start = Shift(l.Start, start, end); l.End = Shift(l.End, start, end); }
            foreach (var p in pictures) p.Position = Shift(p.Position, start, end);
            foreach (var f in fields) f.Position = Shift(f.Position, start, end);
            Window.Selection.Start = Shift(Window.Selection.Start, start, end);
            Window.Selection.End = Shift(Window.Selection.End, start, end);
            Saved = false;
        }

        private static int Shift(int pos, int start, int end) => pos <= start ? pos : pos >= end ? pos - (end - start) : start;

        public void Merge(string FileName, ref object MergeTarget, ref object DetectFormatChanges, ref object UseFormattingFrom, ref object AddToRecentFiles)
        {
            var other = app.OpenFile(FileName, true, false, false);
            int target = MergeTarget == null || MergeTarget == Type.Missing ? (int)WdMergeTarget.wdMergeTargetSelected : System.Convert.ToInt32(MergeTarget);
            app.docs.Remove(other);
            // The file's changes against this document, marked in this document or in a new one.
            app.Compared(this, other, target == (int)WdMergeTarget.wdMergeTargetNew ? 2 : 0, null, true);
        }

        public void Compare(string Name, ref object AuthorName, ref object CompareTarget, ref object DetectFormatChanges, ref object IgnoreAllComparisonWarnings, ref object AddToRecentFiles, ref object RemovePersonalInformation, ref object RemoveDateAndTime)
        {
            var other = app.OpenFile(Name, true, false, false);
            app.docs.Remove(other);
            int target = CompareTarget == null || CompareTarget == Type.Missing ? 0 : System.Convert.ToInt32(CompareTarget);
            app.Compared(this, other, target == 2 ? 2 : 0, AuthorName as string, true);
        }

        public void Save()
        {
            if (!System.IO.Path.IsPathRooted(fullName))
                throw new COMException("The document has no file yet: use SaveAs.");
            StandInWordFile.Write(this, fullName);
            Saved = true;
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            if (FileName != null && FileName != Type.Missing)
                fullName = System.IO.Path.GetFullPath(System.Convert.ToString(FileName));
            if (FileFormat != null && FileFormat != Type.Missing && System.Convert.ToInt32(FileFormat) == (int)WdSaveFormat.wdFormatPDF)
            {
                object missing = Type.Missing;
                ExportAsFixedFormat(fullName, WdExportFormat.wdExportFormatPDF, false, WdExportOptimizeFor.wdExportOptimizeForPrint, WdExportRange.wdExportAllDocument, 0, 0, WdExportItem.wdExportDocumentContent, true, false, WdExportCreateBookmarks.wdExportCreateNoBookmarks, false, false, false, ref missing);
                return;
            }
            Save();
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            SaveAs(ref FileName, ref FileFormat, ref LockComments, ref Password, ref AddToRecentFiles, ref WritePassword, ref ReadOnlyRecommended, ref EmbedTrueTypeFonts, ref SaveNativePictureFormat, ref SaveFormsData, ref SaveAsAOCELetter, ref Encoding, ref InsertLineBreaks, ref AllowSubstitutions, ref LineEnding, ref AddBiDiMarks);
        }

        public void Convert() { }

        /// <summary>Writes the document's paragraphs (the page range's, 50 lines a page) as a PDF.</summary>
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            if (ExportFormat != WdExportFormat.wdExportFormatPDF)
                throw new COMException("The stand-in Word exports PDF only.");
            IEnumerable<string> lines = Content.Split('\r');
            if (Range == WdExportRange.wdExportSelection)
                lines = Window.Selection.Text.Split('\r');
            else if (Range == WdExportRange.wdExportFromTo)
                lines = lines.Skip((Math.Max(From, 1) - 1) * 50).Take((Math.Max(To, From) - Math.Max(From, 1) + 1) * 50);
            StandInFixedFormat.WritePdf(OutputFileName, IncludeDocProps ? Name : null, lines);
        }

        public void Activate() => app.active = this;

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (SaveChanges is bool save) SaveChanges = save ? -1 : 0; // COM passes True as -1 (wdSaveChanges)
            if (SaveChanges != null && SaveChanges != Type.Missing && System.Convert.ToInt32(SaveChanges) == -1 && !Saved)
                Save();
            app.docs.Remove(this);
            if (app.active == this)
                app.active = app.docs.LastOrDefault();
        }

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate, ref object FileName, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
            string output = OutputFileName as string;
            if (!string.IsNullOrEmpty(output))
                StandInFixedFormat.WritePdf(output, Name, Content.Split('\r'));
        }
    }

    /// <summary>Reads and writes the stand-in documents' files.</summary>
    internal static class StandInWordFile
    {
        internal static bool IsDocx(string file) => file.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".docm", StringComparison.OrdinalIgnoreCase);

        internal static string ReadText(string file)
        {
            if (!IsDocx(file))
                return File.ReadAllText(file).Replace("\r\n", "\r").Replace('\n', '\r');
            using (var doc = WordprocessingDocument.Open(file, false))
            {
                var body = doc.MainDocumentPart?.Document?.Body;
                return body == null ? string.Empty : string.Join("\r", body.Elements<W.Paragraph>().Select(p => p.InnerText));
            }
        }

        /// <summary>The primary footer's text and DOCPROPERTY fields, and the custom document properties.</summary>
        internal static void ReadFooterAndProperties(DocumentClass d, string file)
        {
            using (var doc = WordprocessingDocument.Open(file, false))
            {
                var main = doc.MainDocumentPart;
                foreach (var part in main?.CustomXmlParts ?? Enumerable.Empty<CustomXmlPart>())
                    using (var reader = new StreamReader(part.GetStream()))
                        d.CustomXMLParts.Add(reader.ReadToEnd());
                foreach (var prop in doc.CustomFilePropertiesPart?.Properties?.Elements<DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty>() ?? Enumerable.Empty<DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty>())
                    d.Props.Add(prop.Name, false, null, PropertyValue(prop));
                var reference = main?.Document?.Body?.Elements<W.SectionProperties>().LastOrDefault()?.Elements<W.FooterReference>().FirstOrDefault(r => r.Type == null || r.Type.Value == W.HeaderFooterValues.Default);
                if (reference == null)
                    return;
                var story = d.Footer.Story;
                var lines = new List<string>();
                foreach (var p in ((FooterPart)main.GetPartById(reference.Id)).Footer.Elements<W.Paragraph>())
                {
                    int at = lines.Sum(l => l.Length + 1);
                    foreach (var f in p.Elements<W.SimpleField>())
                        story.fields.Add(new FieldClass { Doc = story, Position = at + p.Elements<W.Run>().Sum(r => r.InnerText.Length), FieldType = WdFieldType.wdFieldDocProperty, Code = new RangeClass(story, at, at) { FixedText = f.Instruction.Value }, Result = f.InnerText });
                    lines.Add(string.Concat(p.Elements<W.Run>().Select(r => r.InnerText)));
                }
                story.Content = string.Join("\r", lines);
            }
        }

        private static object PropertyValue(DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty prop)
        {
            var v = prop.FirstChild;
            if (v is DocumentFormat.OpenXml.VariantTypes.VTInt32 i) return int.Parse(i.Text);
            if (v is DocumentFormat.OpenXml.VariantTypes.VTDouble n) return double.Parse(n.Text, System.Globalization.CultureInfo.InvariantCulture);
            if (v is DocumentFormat.OpenXml.VariantTypes.VTBool b) return b.Text == "true";
            if (v is DocumentFormat.OpenXml.VariantTypes.VTFileTime t) return DateTime.Parse(t.Text, null, System.Globalization.DateTimeStyles.RoundtripKind);
            return v?.InnerText;
        }

        private static DocumentFormat.OpenXml.OpenXmlElement PropertyValue(object value)
        {
            switch (value)
            {
                case int i: return new DocumentFormat.OpenXml.VariantTypes.VTInt32(i.ToString());
                case double n: return new DocumentFormat.OpenXml.VariantTypes.VTDouble(n.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                case bool b: return new DocumentFormat.OpenXml.VariantTypes.VTBool(b ? "true" : "false");
                case DateTime t: return new DocumentFormat.OpenXml.VariantTypes.VTFileTime(t.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                default: return new DocumentFormat.OpenXml.VariantTypes.VTLPWSTR(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        internal static void Write(DocumentClass d, string file)
        {
            if (!IsDocx(file))
            {
                File.WriteAllText(file, d.Content.Replace("\r", Environment.NewLine));
                return;
            }
            using (var doc = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                var body = new W.Body();
                int start = 0;
                foreach (string text in d.Content.Split('\r'))
                {
                    body.Append(Paragraph(main, d, start, start + text.Length));
                    start += text.Length + 1;
                }
                if (d.Footer.Story.Content.Length > 0 || d.Footer.Story.fields.Count > 0)
                {
                    var footer = main.AddNewPart<FooterPart>();
                    var story = d.Footer.Story;
                    var fp = new W.Footer();
                    start = 0;
                    foreach (string text in story.Content.Split('\r'))
                    {
                        fp.Append(Paragraph(main, story, start, start + text.Length));
                        start += text.Length + 1;
                    }
                    footer.Footer = fp;
                    body.Append(new W.SectionProperties(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(footer) }));
                }
                foreach (Microsoft.Office.Core.CustomXMLPart p in d.CustomXMLParts)
                    using (var writer = new StreamWriter(main.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream(FileMode.Create)))
                        writer.Write(p.XML);
                if (d.Props.Count > 0)
                {
                    var props = new DocumentFormat.OpenXml.CustomProperties.Properties();
                    int pid = 2;
                    foreach (StandInDocumentProperty p in d.Props)
                        props.Append(new DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty(PropertyValue(p.Value)) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = pid++, Name = p.Name });
                    doc.AddCustomFilePropertiesPart().Properties = props;
                }
                main.Document = new W.Document(body);
                main.Document.Save();
            }
        }

        // A paragraph's runs, with the hyperlinks, INCLUDETEXT fields and pictures inside its span.
        private static W.Paragraph Paragraph(MainDocumentPart main, DocumentClass d, int start, int end)
        {
            var p = new W.Paragraph();
            int pos = start;
            foreach (var l in d.links.Where(l => l.Start >= start && l.End <= end).OrderBy(l => l.Start))
            {
                p.Append(Run(d.Content.Substring(pos, l.Start - pos)));
                var rel = main.AddHyperlinkRelationship(new Uri(l.Address, UriKind.RelativeOrAbsolute), true);
                p.Append(new W.Hyperlink(Run(d.Content.Substring(l.Start, l.End - l.Start))) { Id = rel.Id, Tooltip = l.ScreenTip, Anchor = l.SubAddress });
                pos = l.End;
            }
            p.Append(Run(d.Content.Substring(pos, end - pos)));
            foreach (var f in d.fields.Where(f => f.Position >= start && f.Position <= end && f.SourceFullName != null))
                p.Append(new W.SimpleField(Run(f.Result)) { Instruction = "INCLUDETEXT \"" + f.SourceFullName.Replace("\\", "\\\\") + "\"" });
            foreach (var f in d.fields.Where(f => f.Position >= start && f.Position <= end && f.FieldType == WdFieldType.wdFieldDocProperty))
                p.Append(new W.SimpleField(Run(f.Result)) { Instruction = f.Code.Text });
            foreach (var s in d.pictures.Where(s => s.Position >= start && s.Position <= end && !s.Ole)) // OLE objects live in memory only
            {
                if (s.SaveWithDocument)
                {
                    // The picture's bytes are kept in the package, as an image part of the document.
                    string ext = System.IO.Path.GetExtension(s.FileName).ToLowerInvariant();
                    var image = main.AddImagePart(ext == ".jpg" || ext == ".jpeg" ? ImagePartType.Jpeg : ext == ".gif" ? ImagePartType.Gif : ext == ".bmp" ? ImagePartType.Bmp : ImagePartType.Png);
                    using (var data = File.OpenRead(s.FileName))
                        image.FeedData(data);
                }
                if (s.Linked)
                    p.Append(new W.SimpleField(new W.Run()) { Instruction = "INCLUDEPICTURE \"" + s.FileName.Replace("\\", "\\\\") + "\"" });
            }
            return p;
        }

        private static W.Run Run(string text) => new W.Run(new W.Text(text) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
    }

    [ComVisible(false)]
    public class WindowClass : Window
    {
        private readonly DocumentClass doc;
        internal readonly SelectionClass Selection;
        internal WindowClass(DocumentClass doc) { this.doc = doc; Selection = new SelectionClass(doc); }
        public Pane ActivePane => new PaneClass(this);
        public Panes Panes => null;
        Selection Window.Selection => Selection;
        public View View { get; } = new ViewClass();
        public Document Document => doc;
        public bool Visible { get; set; } = true;
        public string Caption { get; set; }
        public WdShowSourceDocuments ShowSourceDocuments { get; set; }
        public int Hwnd => 0;
        public void Activate() => doc.Activate();
    }

    [ComVisible(false)]
    public class WindowsClass : Windows
    {
        private readonly WindowClass[] windows;
        internal WindowsClass(WindowClass[] windows) { this.windows = windows; }
        public int Count => windows.Length;
        public IEnumerator GetEnumerator() => windows.GetEnumerator();
    }

    /// <summary>The document's mail merge: the data source it was attached to (a file that must exist).</summary>
    [ComVisible(false)]
    public class MailMergeClass : MailMerge, MailMergeDataSource
    {
        private readonly DocumentClass doc;
        internal MailMergeClass(DocumentClass doc) { this.doc = doc; }
        public string Name { get; private set; } = string.Empty;
        public MailMergeDataSource DataSource => this;

        public void OpenDataSource(string Name, ref object Format, ref object ConfirmConversions, ref object ReadOnly, ref object LinkToSource, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Connection, ref object SQLStatement, ref object SQLStatement1, ref object OpenExclusive, ref object SubType)
        {
            string full = System.IO.Path.GetFullPath(Name);
            if (!File.Exists(full))
                throw new COMException("Word cannot find the file " + full, unchecked((int)0x800A1436));
            this.Name = full;
            doc.Saved = false;
        }
    }

    [ComVisible(false)]
    public class PaneClass : Pane
    {
        private readonly WindowClass window;
        internal PaneClass(WindowClass window) { this.window = window; }
        public View View => window.View;
        public Selection Selection => window.Selection;
        public Pages Pages => null;
        public void Close() { }
    }

    /// <summary>The document's one section; only its primary footer exists (from a file or once written).</summary>
    [ComVisible(false)]
    public class SectionsClass : Sections, Section
    {
        private readonly DocumentClass doc;
        internal SectionsClass(DocumentClass doc) { this.doc = doc; }
        public int Count => 1;
        public Section this[int Index] => this;
        public IEnumerator GetEnumerator() => new object[] { this }.GetEnumerator();
        public Range Range => new RangeClass(doc, 0, doc.Content.Length);
        public HeadersFooters Footers => new FootersClass(doc);
        public HeadersFooters Headers => null;
        public int Index => 1;
    }

    [ComVisible(false)]
    public class FootersClass : HeadersFooters
    {
        private readonly DocumentClass doc;
        internal FootersClass(DocumentClass doc) { this.doc = doc; }
        public IEnumerator GetEnumerator() => new[] { doc.Footer, this[WdHeaderFooterIndex.wdHeaderFooterFirstPage], this[WdHeaderFooterIndex.wdHeaderFooterEvenPages] }.GetEnumerator();
        public HeaderFooter this[WdHeaderFooterIndex Index] => Index == WdHeaderFooterIndex.wdHeaderFooterPrimary ? doc.Footer : new HeaderFooterClass(null, Index);
    }

    [ComVisible(false)]
    public class HeaderFooterClass : HeaderFooter
    {
        internal readonly DocumentClass Story;
        internal HeaderFooterClass(DocumentClass story, WdHeaderFooterIndex index = WdHeaderFooterIndex.wdHeaderFooterPrimary) { Story = story; Index = index; }
        // Word always shows the primary footer's story; the others don't exist here.
        public bool Exists { get => Story != null; set { } }
        public WdHeaderFooterIndex Index { get; }
        public Range Range => Story == null ? null : new RangeClass(Story, 0, Story.Content.Length);
        public PageNumbers PageNumbers => null;
    }

    [ComVisible(false)]
    public class ParagraphClass : Paragraph, Paragraphs
    {
        private readonly DocumentClass doc;
        private readonly int start, end;
        private readonly bool toEnd;
        // A range reaching the end of its story grows with paragraphs added after it, as in Word.
        internal ParagraphClass(DocumentClass doc, int start, int end) { this.doc = doc; this.start = start; this.end = end; toEnd = end == doc.Content.Length; }
        private int End => toEnd ? doc.Content.Length : end;
        private int LastStart => Math.Max(start, End == 0 ? 0 : doc.Content.LastIndexOf('\r', End - 1) + 1);
        public Paragraph Last => new ParagraphClass(doc, LastStart, LastStart + doc.Content.Substring(LastStart).Split('\r')[0].Length);
        public int Count => doc.Content.Substring(start, End - start).Split('\r').Length;
        public Paragraph this[int Index] => null;
        public IEnumerator GetEnumerator() => new object[0].GetEnumerator();
        public Range Range => new RangeClass(doc, start, end);
    }

    /// <summary>Custom document properties by name (the Office DocumentProperties collection).</summary>
    [ComVisible(false)]
    public class StandInDocumentProperties : Microsoft.Office.Core.DocumentProperties
    {
        private readonly List<StandInDocumentProperty> props = new List<StandInDocumentProperty>();
        public int Count => props.Count;
        public IEnumerator GetEnumerator() => props.ToList().GetEnumerator();

        public Microsoft.Office.Core.DocumentProperty this[object Index] =>
            (Index is string name ? props.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) : props.ElementAtOrDefault(Convert.ToInt32(Index) - 1))
            ?? throw new ArgumentException("Invalid procedure call or argument: " + Index);

        public Microsoft.Office.Core.DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null, object LinkSource = null)
        {
            if (props.Any(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("A property named " + Name + " already exists.");
            var prop = new StandInDocumentProperty(props, Name, Value);
            props.Add(prop);
            return prop;
        }
    }

    [ComVisible(false)]
    public class StandInDocumentProperty : Microsoft.Office.Core.DocumentProperty
    {
        private readonly List<StandInDocumentProperty> owner;
        internal StandInDocumentProperty(List<StandInDocumentProperty> owner, string name, object value) { this.owner = owner; Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; set; }
        public void Delete() => owner.Remove(this);
    }

    [ComVisible(false)]
    public class ViewClass : View
    {
        public WdSeekView SeekView { get; set; }
        public WdSpecialPane SplitSpecial { get; set; }
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
    }

    [ComVisible(false)]
    public class SelectionClass : Selection
    {
        private readonly DocumentClass doc;
        internal SelectionClass(DocumentClass doc) { this.doc = doc; }
        public int Start { get; set; }
        public int End { get; set; }
        public Range Range => new RangeClass(doc, Start, End);
        public string Text
        {
            get => doc.Content.Substring(Start, End - Start);
            set { doc.Remove(Start, End); doc.Insert(Start, value ?? string.Empty); End = Start + (value ?? string.Empty).Length; }
        }
        public InlineShapes InlineShapes => new InlineShapesClass(doc, Start);
        public Fields Fields => new FieldsClass(doc);
        public WdSelectionType Type => Start == End ? WdSelectionType.wdSelectionIP : WdSelectionType.wdSelectionNormal;
        public Sections Sections => null;
        public void WholeStory() { Start = 0; End = doc.Content.Length; }
        public int Delete(object Unit = null, object Count = null) { int n = End - Start; doc.Remove(Start, End); End = Start; return n; }

        /// <summary>Inserts the file's paragraphs at the selection and moves the selection after them.</summary>
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            if (!File.Exists(FileName))
                throw new COMException("Word cannot find the file " + FileName, unchecked((int)0x800A1436));
            string text = StandInWordFile.ReadText(FileName);
            doc.Remove(Start, End);
            doc.Insert(Start, text);
            Start = End = Start + text.Length;
        }
    }

    [ComVisible(false)]
    public class RangeClass : Range
    {
        internal readonly DocumentClass doc;
        internal string FixedText;
        internal RangeClass(DocumentClass doc, int start, int end) { this.doc = doc; Start = start; End = end; }
        public int Start { get; set; }
        public int End { get; set; }
        public string Text
        {
            get => FixedText ?? doc.Content.Substring(Start, End - Start);
            set { doc.Remove(Start, End); doc.Insert(Start, value ?? string.Empty); End = Start + (value ?? string.Empty).Length; }
        }
        public Fields Fields => new FieldsClass(doc);
        public Font Font { get; set; }
        public InlineShapes InlineShapes => new InlineShapesClass(doc, Start);
        public ParagraphFormat ParagraphFormat { get; set; }
        public Comments Comments => null;
        public Paragraphs Paragraphs => new ParagraphClass(doc, Start, End);
        public object this[WdInformation Type] => Type == WdInformation.wdActiveEndPageNumber ? doc.Content.Substring(0, End).Count(c => c == '\r') / 50 + 1 : null;
        public void Select() { doc.Window.Selection.Start = Start; doc.Window.Selection.End = End; }
        public void InsertParagraphAfter() { doc.Insert(End, "\r"); End++; }

        public int ComputeStatistics(WdStatistic Statistic)
        {
            string text = Text;
            switch (Statistic)
            {
                case WdStatistic.wdStatisticWords: return text.Split(new[] { ' ', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
                case WdStatistic.wdStatisticLines: return text.Split('\r').Length;
                default: return text.Split('\r').Length / 50 + 1;
            }
        }
    }

    [ComVisible(false)]
    public class HyperlinkClass : Hyperlink
    {
        private readonly DocumentClass doc;
        internal HyperlinkClass(DocumentClass doc) { this.doc = doc; }
        internal int Start, End;
        internal string Address, SubAddress, ScreenTip;
        public string TextToDisplay
        {
            get => doc.Content.Substring(Start, End - Start);
            set
            {
                int s = Start;
                var selection = doc.Window.Selection;
                bool selectionAfter = selection.Start == End && selection.End == End;
                doc.Remove(Start, End);
                doc.Insert(s, value ?? string.Empty);
                Start = s;
                End = s + (value ?? string.Empty).Length;
                if (selectionAfter)
                    selection.Start = selection.End = End;
            }
        }
    }

    [ComVisible(false)]
    public class HyperlinksClass : Hyperlinks
    {
        private readonly DocumentClass doc;
        internal HyperlinksClass(DocumentClass doc) { this.doc = doc; }
        public IEnumerator GetEnumerator() => doc.links.ToList().GetEnumerator();

        /// <summary>Links the anchor range; an empty range gets the display text (else the address) as its text.</summary>
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            var range = (RangeClass)Anchor;
            string Str(object o) => o == null || o == Type.Missing ? null : Convert.ToString(o);
            var link = new HyperlinkClass(doc) { Start = range.Start, End = range.End, Address = Str(Address), SubAddress = Str(SubAddress), ScreenTip = Str(ScreenTip) };
            doc.links.Add(link);
            if (Str(TextToDisplay) != null || range.Start == range.End)
                link.TextToDisplay = Str(TextToDisplay) ?? link.Address;
            doc.Window.Selection.Start = doc.Window.Selection.End = link.End;
            return link;
        }
    }

    [ComVisible(false)]
    public class InlineShapeClass : InlineShape
    {
        internal int Position;
        internal string FileName;
        internal bool Linked, SaveWithDocument, Ole;
        internal Range Where;
        public LinkFormat LinkFormat => Linked ? new LinkFormatClass(this) : null;
        public WdInlineShapeType Type => Ole ? (Linked ? WdInlineShapeType.wdInlineShapeLinkedOLEObject : WdInlineShapeType.wdInlineShapeEmbeddedOLEObject)
            : Linked ? WdInlineShapeType.wdInlineShapeLinkedPicture : WdInlineShapeType.wdInlineShapePicture;
        public Field Field => null;
        public OLEFormat OLEFormat => null;
        public Range Range => Where;
        public void Delete() { if ((Where as RangeClass)?.doc.pictures.Remove(this) == true) ((RangeClass)Where).doc.Saved = false; }
        public void Select() => Where?.Select();
    }

    [ComVisible(false)]
    public class InlineShapesClass : InlineShapes
    {
        private readonly DocumentClass doc;
        private readonly int at;
        internal InlineShapesClass(DocumentClass doc, int at) { this.doc = doc; this.at = at; }
        public IEnumerator GetEnumerator() => doc.pictures.ToList().GetEnumerator();

        /// <summary>Adds a picture file (checked to be an image) at the selection or the given range.</summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            try
            {
                using (System.Drawing.Image.FromFile(FileName)) { }
            }
            catch (Exception e)
            {
                throw new COMException("This is not a valid picture file: " + FileName + " (" + e.Message + ")");
            }
            int pos = Range is RangeClass r ? r.Start : at;
            bool linked = DocumentsClass.Flag(LinkToFile, false);
            var shape = new InlineShapeClass { Position = pos, FileName = FileName, Linked = linked, SaveWithDocument = DocumentsClass.Flag(SaveWithDocument, !linked), Where = new RangeClass(doc, pos, pos) };
            doc.pictures.Add(shape);
            doc.Saved = false;
            return shape;
        }

        /// <summary>Adds an object of a file at the selection or the given range: linked to the file, or embedded.</summary>
        public InlineShape AddOLEObject(ref object ClassType, ref object FileName, ref object LinkToFile, ref object DisplayAsIcon, ref object IconFileName, ref object IconIndex, ref object IconLabel, ref object Range)
        {
            string file = Convert.ToString(FileName);
            if (!File.Exists(file))
                throw new COMException("Word cannot find the file " + file);
            int pos = Range is RangeClass r ? r.Start : at;
            bool linked = DocumentsClass.Flag(LinkToFile, false);
            var shape = new InlineShapeClass { Position = pos, FileName = file, Linked = linked, Ole = true, Where = new RangeClass(doc, pos, pos) };
            doc.pictures.Add(shape);
            doc.Saved = false;
            return shape;
        }
    }

    /// <summary>The floating shapes of a document: the stand-in keeps none (objects are inline shapes).</summary>
    [ComVisible(false)]
    public class ShapesClass : Shapes
    {
        public int Count => 0;
        public IEnumerator GetEnumerator() => Enumerable.Empty<Shape>().GetEnumerator();
    }

    [ComVisible(false)]
    public class LinkFormatClass : LinkFormat
    {
        private readonly InlineShapeClass shape;
        private readonly FieldClass fld;
        internal LinkFormatClass(InlineShapeClass shape) { this.shape = shape; }
        internal LinkFormatClass(FieldClass fld) { this.fld = fld; }
        public WdLinkType Type => fld != null ? WdLinkType.wdLinkTypeText : shape.Ole ? WdLinkType.wdLinkTypeOLE : WdLinkType.wdLinkTypePicture;

        /// <summary>Pointing an INCLUDETEXT fld at a file brings in that file's text as its result.</summary>
        public string SourceFullName
        {
            get => fld != null ? fld.SourceFullName : shape.FileName;
            set
            {
                if (fld == null) { shape.FileName = value; return; }
                fld.SourceFullName = value;
                fld.Result = StandInWordFile.ReadText(value);
            }
        }

        public void BreakLink()
        {
            if (fld != null) fld.SourceFullName = null;
            else shape.Linked = false;
        }
    }

    [ComVisible(false)]
    public class FieldClass : Field
    {
        internal int Position;
        internal string SourceFullName, Result = string.Empty;
        internal WdFieldType FieldType;
        internal DocumentClass Doc;
        public Range Code { get; set; }
        public WdFieldType Type => FieldType;
        public LinkFormat LinkFormat => FieldType == WdFieldType.wdFieldIncludeText || FieldType == WdFieldType.wdFieldLink ? new LinkFormatClass(this) : null;
        Range Field.Result { get => new RangeClass(Doc, Position, Position); set { } }
        public OLEFormat OLEFormat => null;
        public void Select() => Code?.Select();
        public void Unlink() { Doc.Insert(Position, Result); Doc.fields.Remove(this); }
        public bool Update()
        {
            if (FieldType == WdFieldType.wdFieldDocProperty)
            {
                // The result is the named custom property of the document the story belongs to.
                var props = (Doc.Owner ?? Doc).Props;
                string name = Code.Text.Trim().Split(' ').Last().Trim('"');
                if (!props.Cast<StandInDocumentProperty>().Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))) return false;
                Result = Convert.ToString(props[name].Value);
                return true;
            }
            if (SourceFullName == null || !File.Exists(SourceFullName)) return false;
            Result = StandInWordFile.ReadText(SourceFullName);
            return true;
        }
    }

    [ComVisible(false)]
    public class FieldsClass : Fields
    {
        private readonly DocumentClass doc;
        internal FieldsClass(DocumentClass doc) { this.doc = doc; }
        public IEnumerator GetEnumerator() => doc.fields.ToList().GetEnumerator();
        public int Update() => doc.fields.Count(f => !f.Update());

        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            // The field goes into the story of its range (the document or a footer).
            var story = ((RangeClass)Range).doc;
            var field = new FieldClass { Doc = story, Position = Range.Start, Code = Range, FieldType = Type == null || Type == System.Type.Missing ? WdFieldType.wdFieldIncludeText : (WdFieldType)Convert.ToInt32(Type) };
            if (field.FieldType == WdFieldType.wdFieldDocProperty)
            {
                field.Code = new RangeClass(story, Range.Start, Range.Start) { FixedText = " DOCPROPERTY " + Convert.ToString(Text) + " " };
                field.Update();
            }
            story.fields.Add(field);
            (story.Owner ?? story).Saved = story.Saved = false;
            return field;
        }

        public Field Add(Range Range, object Type = null, object Text = null, object PreserveFormatting = null)
        {
            return Add(Range, ref Type, ref Text, ref PreserveFormatting);
        }
    }

    [ComVisible(false)]
    public class OptionsClass : Options
    {
        private readonly Dictionary<WdDefaultFilePath, string> paths = new Dictionary<WdDefaultFilePath, string>();
        public bool ConfirmConversions { get; set; }
        public string this[WdDefaultFilePath Path]
        {
            get => paths.TryGetValue(Path, out var p) ? p : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            set => paths[Path] = value;
        }
    }

    [ComVisible(false)]
    public class RecentFilesClass : RecentFiles
    {
        private readonly List<RecentFileClass> files = new List<RecentFileClass>();
        internal void Add(string fullName)
        {
            files.RemoveAll(f => string.Equals(f.FullName, fullName, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, new RecentFileClass(files, fullName));
        }
        public int Count => files.Count;
        public RecentFile this[int Index] => files[Index - 1];
        public IEnumerator GetEnumerator() => files.ToList().GetEnumerator();
    }

    [ComVisible(false)]
    public class RecentFileClass : RecentFile
    {
        private readonly List<RecentFileClass> owner;
        internal readonly string FullName;
        internal RecentFileClass(List<RecentFileClass> owner, string fullName) { this.owner = owner; FullName = fullName; }
        public string Name => System.IO.Path.GetFileName(FullName);
        public string Path => System.IO.Path.GetDirectoryName(FullName);
        public void Delete() => owner.Remove(this);
    }

    /// <summary>The stand-in opens no file in protected view: the collection stays empty.</summary>
    [ComVisible(false)]
    public class ProtectedViewWindowsClass : ProtectedViewWindows
    {
        public IEnumerator GetEnumerator() => new ProtectedViewWindow[0].GetEnumerator();
        public int Count => 0;
        public ProtectedViewWindow Open(ref object FileName, ref object AddToRecentFiles, ref object PasswordDocument, ref object Visible, ref object OpenAndRepair)
        {
            throw new COMException("The stand-in Word has no protected view.");
        }
    }
}
