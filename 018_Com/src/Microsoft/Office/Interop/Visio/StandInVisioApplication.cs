// Stand-in for the Visio application (the host can't be had here). `new Application()` makes one
// (CoClass). Its documents are real .vsdx files on disk (a zip package): each page's shapes and their
// text are read from visio/pages/page*.xml. The window's selection is empty (shapes can't be picked
// without the host's UI). Saving copies the package. Only the members the add-in code calls do work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Visio
{
    [ComVisible(false)]
    public class ApplicationClass : Application
    {
        public string Name => "Microsoft Visio";
        internal readonly List<DocumentClass> docs = new List<DocumentClass>();
        internal DocumentClass active;
        public Documents Documents => new DocumentsClass(this);
        public Document ActiveDocument => active;
        public Window ActiveWindow => active?.Window;
        public Window Window => active?.Window;
        public bool Visible { get; set; } = true;
        public string Version => "16.0";
        public int WindowHandle32 => 0;
        public Microsoft.Office.Core.COMAddIns COMAddIns { get; } = new Microsoft.Office.Core.COMAddIns();
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
    }

    [ComVisible(false)]
    public class DocumentsClass : Documents
    {
        private readonly ApplicationClass app;
        internal DocumentsClass(ApplicationClass app) { this.app = app; }
        public int Count => app.docs.Count;
        public IEnumerator GetEnumerator() => app.docs.ToList().GetEnumerator();

        /// <summary>Opens a drawing (Flags: 2 read-only).</summary>
        public Document OpenEx(string FileName, short Flags)
        {
            string full = Path.GetFullPath(FileName);
            var doc = app.docs.FirstOrDefault(d => string.Equals(d.FullName, full, StringComparison.OrdinalIgnoreCase));
            if (doc == null)
            {
                if (!File.Exists(full))
                    throw new COMException("File not found: " + full);
                doc = new DocumentClass(app, full, (Flags & 2) != 0);
                app.docs.Add(doc);
            }
            app.active = doc;
            return doc;
        }
    }

    [ComVisible(false)]
    public class DocumentClass : Document
    {
        private readonly ApplicationClass app;
        private string fullName;
        private readonly byte[] package;
        internal readonly List<List<string>> Pages;
        internal readonly WindowClass Window;

        internal DocumentClass(ApplicationClass app, string fullName, bool readOnly)
        {
            this.app = app;
            this.fullName = fullName;
            ReadOnly = (short)(readOnly ? 1 : 0);
            package = File.ReadAllBytes(fullName);
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
                Pages = zip.Entries.Where(e => e.FullName.StartsWith("visio/pages/page", StringComparison.OrdinalIgnoreCase) && e.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(e => e.FullName.Length).ThenBy(e => e.FullName)
                    .Select(e => { using (var s = e.Open()) return XDocument.Load(s).Descendants().Where(x => x.Name.LocalName == "Text").Select(x => x.Value.Trim()).ToList(); }).ToList();
            Window = new WindowClass(this);
            Saved = true;
            TimeSaved = File.GetLastWriteTime(fullName);
        }

        public Application Application => app;
        public string FullName => fullName;
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.GetDirectoryName(fullName) + System.IO.Path.DirectorySeparatorChar;
        public dynamic Container => null;
        public short ReadOnly { get; }
        public bool Saved { get; set; }
        public DateTime TimeSaved { get; private set; }

        public void Save() => SaveAsEx(fullName, 0);

        public void SaveAsEx(string FileName, short SaveFlags)
        {
            fullName = System.IO.Path.GetFullPath(FileName);
            File.WriteAllBytes(fullName, package);
            Saved = true;
            TimeSaved = DateTime.Now;
        }

        /// <summary>Writes the pages' shape text (the range's pages) as a PDF.</summary>
        public void ExportAsFixedFormat(VisFixedFormatTypes FixedFormat, string OutputFileName, VisDocExIntent Intent, VisPrintOutRange PrintRange, int FromPage = 1, int ToPage = -1, bool ColorAsBlack = false, bool IncludeBackground = true, bool IncludeDocumentProperties = true, bool IncludeStructureTags = true, bool UseISO19005_1 = false, object FixedFormatExtClass = null)
        {
            if (FixedFormat != VisFixedFormatTypes.visFixedFormatPDF)
                throw new COMException("The stand-in Visio exports PDF only.");
            var pages = Pages.Select((texts, i) => new { Number = i + 1, texts });
            if (PrintRange == VisPrintOutRange.visPrintFromTo)
                pages = pages.Where(p => p.Number >= FromPage && (ToPage < 1 || p.Number <= ToPage));
            else if (PrintRange != VisPrintOutRange.visPrintAll)
                pages = pages.Take(1);
            StandInFixedFormat.WritePdf(OutputFileName, IncludeDocumentProperties ? Name : null, pages.SelectMany(p => new[] { "Page-" + p.Number }.Concat(p.texts)));
        }

        public void Close()
        {
            app.docs.Remove(this);
            if (app.active == this)
                app.active = app.docs.LastOrDefault();
        }

        public void Print() { }

        public void PrintOut(VisPrintOutRange PrintRange, int FromPage = 1, int ToPage = -1, bool ScaleCurrentViewToPaper = false, string PrinterName = "", bool PrintToFile = false, string OutputFilename = "", int Copies = 1, bool Collate = false, bool ColorAsBlack = false)
        {
            if (PrintToFile && !string.IsNullOrEmpty(OutputFilename))
                ExportAsFixedFormat(VisFixedFormatTypes.visFixedFormatPDF, OutputFilename, VisDocExIntent.visDocExIntentPrint, PrintRange, FromPage, ToPage);
        }
    }

    [ComVisible(false)]
    public class WindowClass : Window
    {
        private readonly DocumentClass doc;
        internal WindowClass(DocumentClass doc) { this.doc = doc; }
        public int WindowHandle32 => 0;
        public Selection Selection { get; } = new SelectionClass();
        public void Activate() => ((ApplicationClass)doc.Application).active = doc;
    }

    [ComVisible(false)]
    public class SelectionClass : Selection
    {
        public int Count => 0;
        public IEnumerator GetEnumerator() => new Shape[0].GetEnumerator();
    }
}
