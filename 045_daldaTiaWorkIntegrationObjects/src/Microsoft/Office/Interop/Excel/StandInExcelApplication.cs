// Stand-in for the Excel application (the host can't be had here). `new Application()` makes one
// (CoClass); it raises the workbook and window events the add-in subscribes to. Its workbooks are real
// .xlsx files on disk, read and written with DocumentFormat.OpenXml (each sheet's cell text, and the
// hyperlinks added to a sheet). The selection is one cell of the active sheet (A1 until selected).
// Only the members the add-in code calls do work; the others return nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    [ComVisible(false)]
    public class ApplicationClass : Application
    {
        public string Name => "Microsoft Excel";
        internal readonly List<WorkbookClass> books = new List<WorkbookClass>();
        internal WorkbookClass active;

        public Workbooks Workbooks => new WorkbooksClass(this);
        public Workbook ActiveWorkbook => active;
        public Window ActiveWindow => active?.Window;
        public ProtectedViewWindows ProtectedViewWindows => new ProtectedViewWindowsClass();
        public ProtectedViewWindow ActiveProtectedViewWindow => null;
        public RecentFiles RecentFiles { get; } = new RecentFilesClass();
        public dynamic Selection => active?.Active.Selected;
        public bool AskToUpdateLinks { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public bool Visible { get; set; }
        public int Hwnd => 0;
        public string Version => "16.0";
        public bool DisplayAlerts { get; set; } = true;
        public string DefaultFilePath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public dynamic ActiveSheet => active?.Active;
        public Chart ActiveChart => null;
        public CommandBars CommandBars { get; } = new CommandBars();
        public COMAddIns COMAddIns { get; } = new COMAddIns();

        public event AppEvents_WorkbookEventHandler WorkbookOpen;
        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        public event AppEvents_WorkbookAfterSaveEventHandler WorkbookAfterSave;
        public event AppEvents_WorkbookCancelEventHandler WorkbookBeforePrint;
        public event AppEvents_WorkbookCancelEventHandler WorkbookBeforeClose;
        public event AppEvents_WindowActivateEventHandler WindowActivate;

        internal WorkbookClass Open(string fileName, bool readOnly)
        {
            string full = Path.GetFullPath(fileName);
            var open = books.FirstOrDefault(b => string.Equals(b.FullName, full, StringComparison.OrdinalIgnoreCase));
            if (open != null)
                return open;
            if (!File.Exists(full))
                throw new COMException("'" + full + "' could not be found.", unchecked((int)0x800A03EC));
            var book = new WorkbookClass(this, full, readOnly);
            books.Add(book);
            WorkbookOpen?.Invoke(book);
            SetActive(book);
            return book;
        }

        internal void SetActive(WorkbookClass book)
        {
            active = book;
            if (book != null)
                WindowActivate?.Invoke(book, book.Window);
        }

        internal bool BeforeSave(WorkbookClass book, bool saveAsUI) { bool cancel = false; WorkbookBeforeSave?.Invoke(book, saveAsUI, ref cancel); return !cancel; }
        internal void AfterSave(WorkbookClass book, bool success) => WorkbookAfterSave?.Invoke(book, success);
        internal bool BeforePrint(WorkbookClass book) { bool cancel = false; WorkbookBeforePrint?.Invoke(book, ref cancel); return !cancel; }
        internal bool BeforeClose(WorkbookClass book) { bool cancel = false; WorkbookBeforeClose?.Invoke(book, ref cancel); return !cancel; }
    }

    [ComVisible(false)]
    public class WorkbooksClass : Workbooks
    {
        private readonly ApplicationClass app;
        internal WorkbooksClass(ApplicationClass app) { this.app = app; }
        public int Count => app.books.Count;
        public IEnumerator GetEnumerator() => app.books.ToList().GetEnumerator();
        public Workbook this[object Index] => Index is string name
            ? app.books.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(b.FullName, name, StringComparison.OrdinalIgnoreCase)) ?? throw new COMException("Subscript out of range", unchecked((int)0x8002000B))
            : app.books[Convert.ToInt32(Index) - 1];

        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            return app.Open(Filename, ReadOnly != null && ReadOnly != Type.Missing && Convert.ToBoolean(ReadOnly));
        }
    }

    [ComVisible(false)]
    public class WorkbookClass : Workbook
    {
        private readonly ApplicationClass app;
        private string fullName;
        internal readonly List<WorksheetClass> sheets = new List<WorksheetClass>();
        internal WorksheetClass Active;
        internal readonly WindowClass Window;

        internal WorkbookClass(ApplicationClass app, string fullName, bool readOnly)
        {
            this.app = app;
            this.fullName = fullName;
            ReadOnly = readOnly;
            Window = new WindowClass(this);
            using (var doc = SpreadsheetDocument.Open(fullName, false))
            {
                var part = doc.WorkbookPart;
                var shared = part.SharedStringTablePart?.SharedStringTable.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList() ?? new List<string>();
                foreach (var sheet in part.Workbook.Sheets.Elements<S.Sheet>())
                {
                    var ws = new WorksheetClass(this, sheet.Name);
                    foreach (var cell in ((WorksheetPart)part.GetPartById(sheet.Id)).Worksheet.Descendants<S.Cell>())
                    {
                        string text = cell.DataType?.Value == S.CellValues.SharedString ? shared[int.Parse(cell.CellValue.Text)]
                            : cell.DataType?.Value == S.CellValues.InlineString ? cell.InlineString?.InnerText : cell.CellValue?.Text;
                        ws.Cells[WorksheetClass.Parse(cell.CellReference)] = text ?? string.Empty;
                    }
                    sheets.Add(ws);
                }
            }
            Active = sheets.FirstOrDefault();
            Saved = true;
        }

        public Application Application => app;
        public string FullName => fullName;
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.GetDirectoryName(fullName);
        public bool ReadOnly { get; }
        public bool Saved { get; set; }
        public bool IsInplace => false;
        public bool Excel8CompatibilityMode => false;
        public XlFileFormat FileFormat => XlFileFormat.xlOpenXMLWorkbook;
        public dynamic ActiveSheet => Active;
        public Sheets Sheets => new SheetsClass(sheets);
        public Windows Windows => new WindowsClass(Window);
        public dynamic Container => null;
        public dynamic CustomDocumentProperties => null;
        public CustomXMLParts CustomXMLParts { get; } = new StandInCustomXMLParts();
        public bool IsAddin { get; set; }
        public bool MultiUserEditing => false;
        public dynamic BuiltinDocumentProperties => null;

        public void Activate() => app.SetActive(this);

        public void Save()
        {
            if (!app.BeforeSave(this, false))
                return;
            Write(fullName);
            Saved = true;
            app.AfterSave(this, true);
        }

        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            if (!app.BeforeSave(this, true))
                return;
            if (Filename != null && Filename != Type.Missing)
                fullName = System.IO.Path.GetFullPath(Convert.ToString(Filename));
            Write(fullName);
            Saved = true;
            app.AfterSave(this, true);
        }

        public void SaveCopyAs(object Filename = null) => Write(System.IO.Path.GetFullPath(Convert.ToString(Filename)));

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (!app.BeforeClose(this))
                return;
            if (SaveChanges is bool save && save && !Saved)
                SaveAs(Filename == null || Filename == Type.Missing ? fullName : Filename);
            app.books.Remove(this);
            if (app.active == this)
                app.SetActive(app.books.LastOrDefault());
        }

        public void PrintOut(object From = null, object To = null, object Copies = null, object Preview = null, object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null, object IgnorePrintAreas = null)
        {
            if (app.BeforePrint(this) && PrToFileName is string file && !string.IsNullOrEmpty(file))
                StandInFixedFormat.WritePdf(file, Name, sheets.SelectMany(s => s.Lines()));
        }

        public void PrintOutEx(object From = null, object To = null, object Copies = null, object Preview = null, object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null, object IgnorePrintAreas = null)
            => PrintOut(From, To, Copies, Preview, ActivePrinter, PrintToFile, Collate, PrToFileName, IgnorePrintAreas);

        public dynamic LinkSources(object Type = null) => null;
        public void BreakLink(string Name, XlLinkType Type) { }
        public void ChangeLink(string Name, string NewName, XlLinkType Type = XlLinkType.xlLinkTypeExcelLinks) { }
        public void UpdateLink(object Name = null, object Type = null) { }

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
            => WorksheetClass.Export(Type, Filename, IncludeDocProperties, Name, sheets);

        /// <summary>Writes the sheets' cells (as inline strings) and their hyperlinks as an .xlsx package.</summary>
        private void Write(string file)
        {
            using (var doc = SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var part = doc.AddWorkbookPart();
                var list = new S.Sheets();
                uint id = 1;
                foreach (var ws in sheets)
                {
                    var sheetPart = part.AddNewPart<WorksheetPart>();
                    var data = new S.SheetData();
                    foreach (var row in ws.Cells.GroupBy(c => c.Key.Item1).OrderBy(g => g.Key))
                        data.Append(new S.Row(row.OrderBy(c => c.Key.Item2).Select(c => new S.Cell(new S.InlineString(new S.Text(c.Value))) { CellReference = WorksheetClass.CellName(c.Key), DataType = S.CellValues.InlineString })) { RowIndex = (uint)row.Key });
                    var sheet = new S.Worksheet(data);
                    if (ws.Links.Count > 0)
                        sheet.Append(new S.Hyperlinks(ws.Links.Select(l => new S.Hyperlink { Reference = l.Item1, Id = sheetPart.AddHyperlinkRelationship(new Uri(l.Item2, UriKind.RelativeOrAbsolute), true).Id, Display = l.Item3 })));
                    sheetPart.Worksheet = sheet;
                    list.Append(new S.Sheet { Name = ws.Name, SheetId = id++, Id = part.GetIdOfPart(sheetPart) });
                }
                part.Workbook = new S.Workbook(list);
                part.Workbook.Save();
            }
        }
    }

    [ComVisible(false)]
    public class WorksheetClass : Worksheet
    {
        internal readonly WorkbookClass book;
        internal readonly SortedDictionary<Tuple<int, int>, string> Cells = new SortedDictionary<Tuple<int, int>, string>();
        internal readonly List<Tuple<string, string, string>> Links = new List<Tuple<string, string, string>>();
        internal RangeClass Selected;
        internal WorksheetClass(WorkbookClass book, string name) { this.book = book; Name = name; Selected = new RangeClass(this, 1, 1, 1, 1); }

        public string Name { get; }
        public bool ProtectContents => false;
        public Range UsedRange => Cells.Count == 0 ? new RangeClass(this, 1, 1, 1, 1) : new RangeClass(this, Cells.Keys.Min(k => k.Item1), Cells.Keys.Min(k => k.Item2), Cells.Keys.Max(k => k.Item1), Cells.Keys.Max(k => k.Item2));
        public Shapes Shapes => null;
        public HyperlinksClass Hyperlinks => new HyperlinksClass(this);
        public void Activate() => book.Active = this;

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
            => Export(Type, Filename, IncludeDocProperties, book.Name, new[] { this });

        internal static void Export(XlFixedFormatType type, object filename, object includeDocProperties, string title, IEnumerable<WorksheetClass> which)
        {
            if (type != XlFixedFormatType.xlTypePDF)
                throw new COMException("The stand-in Excel exports PDF only.");
            bool props = includeDocProperties is bool b && b;
            StandInFixedFormat.WritePdf(Convert.ToString(filename), props ? title : null, which.SelectMany(s => s.Lines()));
        }

        /// <summary>The sheet's name, then one line per row: the row's cells separated by tabs.</summary>
        internal IEnumerable<string> Lines() =>
            new[] { Name }.Concat(Cells.GroupBy(c => c.Key.Item1).Select(row => string.Join("\t", row.Select(c => c.Value))));

        internal static Tuple<int, int> Parse(string reference)
        {
            int col = 0, i = 0;
            for (; i < reference.Length && char.IsLetter(reference[i]); i++)
                col = col * 26 + char.ToUpperInvariant(reference[i]) - 'A' + 1;
            return Tuple.Create(int.Parse(reference.Substring(i)), col);
        }

        internal static string CellName(Tuple<int, int> cell)
        {
            string letters = string.Empty;
            for (int col = cell.Item2; col > 0; col = (col - 1) / 26)
                letters = (char)('A' + (col - 1) % 26) + letters;
            return letters + cell.Item1;
        }
    }

    /// <summary>A sheet's hyperlinks (reached late-bound by the add-in, as on the host).</summary>
    [ComVisible(false)]
    public class HyperlinksClass
    {
        private readonly WorksheetClass sheet;
        internal HyperlinksClass(WorksheetClass sheet) { this.sheet = sheet; }

        public object Add(object Anchor, object Address, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null)
        {
            var cell = (RangeClass)Anchor;
            string display = TextToDisplay == null || TextToDisplay == Type.Missing ? Convert.ToString(Address) : Convert.ToString(TextToDisplay);
            cell.Text = display;
            sheet.Links.Add(Tuple.Create(WorksheetClass.CellName(Tuple.Create(cell.Row, cell.Column)), Convert.ToString(Address), display));
            return null;
        }
    }

    [ComVisible(false)]
    public class RangeClass : Range
    {
        private readonly WorksheetClass sheet;
        internal readonly int Row, Row2, Col2;
        internal RangeClass(WorksheetClass sheet, int row, int col, int row2, int col2) { this.sheet = sheet; Row = row; Column = col; Row2 = row2; Col2 = col2; }

        public int Column { get; }
        public int Count => (Row2 - Row + 1) * (Col2 - Column + 1);
        public Range Cells => this;
        public bool AllowEdit => true;
        public object HasFormula => false;
        public object Formula { get => Text; set => Text = Convert.ToString(value); }

        /// <summary>The first cell's text; setting it writes every cell of the range.</summary>
        public object Text
        {
            get => sheet.Cells.TryGetValue(Tuple.Create(Row, Column), out var t) ? t : string.Empty;
            set
            {
                foreach (var cell in All())
                    sheet.Cells[cell] = Convert.ToString(value);
                sheet.book.Saved = false;
            }
        }

        public object this[object RowIndex, object ColumnIndex = null]
        {
            get => new RangeClass(sheet, Row + Convert.ToInt32(RowIndex) - 1, Column + (ColumnIndex == null || ColumnIndex == Type.Missing ? 0 : Convert.ToInt32(ColumnIndex) - 1), Row + Convert.ToInt32(RowIndex) - 1, Column + (ColumnIndex == null || ColumnIndex == Type.Missing ? 0 : Convert.ToInt32(ColumnIndex) - 1));
            set => ((RangeClass)this[RowIndex, ColumnIndex]).Text = value;
        }

        public object Select()
        {
            sheet.Selected = this;
            return true;
        }

        private IEnumerable<Tuple<int, int>> All() => Enumerable.Range(Row, Row2 - Row + 1).SelectMany(r => Enumerable.Range(Column, Col2 - Column + 1).Select(c => Tuple.Create(r, c)));
        public IEnumerator GetEnumerator() => All().Select(c => new RangeClass(sheet, c.Item1, c.Item2, c.Item1, c.Item2)).ToList().GetEnumerator();
    }

    [ComVisible(false)]
    public class SheetsClass : Sheets
    {
        private readonly List<WorksheetClass> sheets;
        internal SheetsClass(List<WorksheetClass> sheets) { this.sheets = sheets; }
        public int Count => sheets.Count;
        public IEnumerator GetEnumerator() => sheets.ToList().GetEnumerator();
    }

    [ComVisible(false)]
    public class WindowClass : Window
    {
        private readonly WorkbookClass book;
        internal WindowClass(WorkbookClass book) { this.book = book; Caption = book.Name; }
        public object Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int Hwnd => 0;
        public void Activate() => book.Activate();
    }

    [ComVisible(false)]
    public class WindowsClass : Windows
    {
        private readonly WindowClass window;
        internal WindowsClass(WindowClass window) { this.window = window; }
        public int Count => 1;
        public Window this[object Index] => Convert.ToInt32(Index) == 1 ? window : throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
        public bool Visible { get => window.Visible; set => window.Visible = value; }
        public IEnumerator GetEnumerator() => new[] { window }.GetEnumerator();
    }

    [ComVisible(false)]
    public class RecentFilesClass : RecentFiles
    {
        public RecentFile this[int Index] => throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
        public int Count => 0;
        public IEnumerator GetEnumerator() => new RecentFile[0].GetEnumerator();
    }

    /// <summary>The stand-in opens no file in protected view: the collection stays empty.</summary>
    [ComVisible(false)]
    public class ProtectedViewWindowsClass : ProtectedViewWindows
    {
        public IEnumerator GetEnumerator() => new ProtectedViewWindow[0].GetEnumerator();
        public int Count => 0;
        public ProtectedViewWindow Open(string Filename, object Password, object AddToMru, object RepairMode)
        {
            throw new COMException("The stand-in Excel has no protected view.");
        }
    }
}
