// Stand-in for the Excel host's interop types that the partial interop source beside this file names but
// does not declare. Excel itself can't be had: plain interfaces with only the members the code calls.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        string Name { get; }
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        Window ActiveWindow { get; }
        ProtectedViewWindows ProtectedViewWindows { get; }
        ProtectedViewWindow ActiveProtectedViewWindow { get; }
        RecentFiles RecentFiles { get; }
        dynamic Selection { get; }
        bool AskToUpdateLinks { get; set; }
        bool Interactive { get; set; }
        bool Visible { get; set; }
        int Hwnd { get; }
        string Version { get; }
        bool DisplayAlerts { get; set; }
        string DefaultFilePath { get; set; }
        dynamic ActiveSheet { get; }
        Chart ActiveChart { get; }
        CommandBars CommandBars { get; }
        COMAddIns COMAddIns { get; }
    }

    public delegate void AppEvents_WorkbookEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);
    public delegate void AppEvents_WorkbookAfterSaveEventHandler(Workbook Wb, bool Success);
    public delegate void AppEvents_WorkbookCancelEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);

    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000208D5-0000-0000-C000-000000000046"), System.Runtime.InteropServices.CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
        event AppEvents_WorkbookEventHandler WorkbookOpen;
        event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
        event AppEvents_WorkbookAfterSaveEventHandler WorkbookAfterSave;
        event AppEvents_WorkbookCancelEventHandler WorkbookBeforePrint;
        event AppEvents_WorkbookCancelEventHandler WorkbookBeforeClose;
        event AppEvents_WindowActivateEventHandler WindowActivate;
    }

    public interface Workbooks : IEnumerable
    {
        int Count { get; }
        Workbook this[object Index] { get; }
        Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null);
    }

    public interface _Workbook
    {
        Application Application { get; }
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        bool ReadOnly { get; }
        bool Saved { get; set; }
        bool IsInplace { get; }
        bool Excel8CompatibilityMode { get; }
        XlFileFormat FileFormat { get; }
        dynamic ActiveSheet { get; }
        Sheets Sheets { get; }
        Windows Windows { get; }
        dynamic Container { get; }
        dynamic CustomDocumentProperties { get; }
        CustomXMLParts CustomXMLParts { get; }
        void Activate();
        void Save();
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
        void PrintOut(object From = null, object To = null, object Copies = null, object Preview = null, object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null, object IgnorePrintAreas = null);
        void PrintOutEx(object From = null, object To = null, object Copies = null, object Preview = null, object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null, object IgnorePrintAreas = null);
        dynamic LinkSources(object Type = null);
        void BreakLink(string Name, XlLinkType Type);
        void ChangeLink(string Name, string NewName, XlLinkType Type = XlLinkType.xlLinkTypeExcelLinks);
        void UpdateLink(object Name = null, object Type = null);
        bool IsAddin { get; set; }
        bool MultiUserEditing { get; }
        dynamic BuiltinDocumentProperties { get; }
        void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null);
        void SaveCopyAs(object Filename = null);
        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
    }

    public interface Worksheet
    {
        string Name { get; }
        bool ProtectContents { get; }
        Range UsedRange { get; }
        Shapes Shapes { get; }
        void Activate();
        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null);
    }

    public interface Windows : IEnumerable
    {
        int Count { get; }
        Window this[object Index] { get; }
        bool Visible { get; set; }
    }

    public interface Window
    {
        object Caption { get; set; }
        bool Visible { get; set; }
        int Hwnd { get; }
        void Activate();
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape AddOLEObject(object ClassType = null, object Filename = null, object Link = null, object DisplayAsIcon = null, object IconFileName = null, object IconIndex = null, object IconLabel = null, object Left = null, object Top = null, object Width = null, object Height = null);
    }

    public interface Chart
    {
        string Name { get; set; }
    }

    public partial interface ProtectedViewWindow
    {
        string Caption { get; set; }
        Workbook Edit(object WriteResPassword = null, object UpdateLinks = null);
    }

    public partial interface Range
    {
        Range Cells { get; }
        int Count { get; }
        object Text { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        object this[object RowIndex, object ColumnIndex = null] { get; set; }
    }
}
