// Stand-in for the Excel host's interop types that the partial interop source beside this file names but
// does not declare. Excel itself can't be had: plain interfaces with only the members the code calls.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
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
    }

    public interface Application : _Application
    {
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
    }

    public interface Windows : IEnumerable
    {
        int Count { get; }
        Window this[object Index] { get; }
        bool Visible { get; set; }
    }

    public interface Window
    {
        bool Visible { get; set; }
        int Hwnd { get; }
        void Activate();
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape AddOLEObject(object ClassType = null, object Filename = null, object Link = null, object DisplayAsIcon = null, object IconFileName = null, object IconIndex = null, object IconLabel = null, object Left = null, object Top = null, object Width = null, object Height = null);
    }
}
