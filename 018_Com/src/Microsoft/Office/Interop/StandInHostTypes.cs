// Stand-in for the Office host's interop types (Word, PowerPoint, Project, Visio) that the partial interop
// source beside this file names but does not declare. Office itself can't be had: these are plain
// interfaces with only the members the add-in code calls, implemented by a stand-in application.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046")]
    public interface _Application
    {
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        Options Options { get; }
        Selection Selection { get; }
        RecentFiles RecentFiles { get; }
        ProtectedViewWindows ProtectedViewWindows { get; }
        ProtectedViewWindow ActiveProtectedViewWindow { get; }
        bool Visible { get; set; }
        string Version { get; }
        string ActivePrinter { get; set; }
        Microsoft.Office.Core.COMAddIns COMAddIns { get; }
        bool ScreenUpdating { get; set; }
        Document CompareDocuments(Document OriginalDocument, Document RevisedDocument, object Destination = null, object Granularity = null, bool CompareFormatting = true, bool CompareCaseChanges = true, bool CompareWhitespace = true, bool CompareTables = true, bool CompareHeaders = true, bool CompareFootnotes = true, bool CompareTextboxes = true, bool CompareFields = true, bool CompareComments = true, bool CompareMoves = true, string RevisedAuthor = "", bool IgnoreAllComparisonWarnings = false);
        Document MergeDocuments(Document OriginalDocument, Document RevisedDocument, object Destination = null, object Granularity = null, bool CompareFormatting = true, bool CompareCaseChanges = true, bool CompareWhitespace = true, bool CompareTables = true, bool CompareHeaders = true, bool CompareFootnotes = true, bool CompareTextboxes = true, bool CompareFields = true, bool CompareComments = true, bool CompareMoves = true, string OriginalAuthor = "", string RevisedAuthor = "", object FormatFrom = null);
    }

    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface _Document
    {
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        Application Application { get; }
        Window ActiveWindow { get; }
        int CompatibilityMode { get; }
        dynamic Container { get; }
        dynamic CustomDocumentProperties { get; }
        dynamic BuiltInDocumentProperties { get; }
        Microsoft.Office.Core.CustomXMLParts CustomXMLParts { get; }
        Fields Fields { get; }
        InlineShapes InlineShapes { get; }
        Paragraphs Paragraphs { get; }
        Sections Sections { get; }
        Shapes Shapes { get; }
        bool ReadOnly { get; }
        int SaveFormat { get; }
        bool Saved { get; set; }
        WdProtectionType ProtectionType { get; }
        bool IsMasterDocument { get; }
        bool IsSubdocument { get; }
        bool Final { get; set; }
        bool ReadOnlyRecommended { get; set; }
        Hyperlinks Hyperlinks { get; }
        Windows Windows { get; }
        MailMerge MailMerge { get; }
        int ComputeStatistics(WdStatistic Statistic, [Optional] ref object IncludeFootnotesAndEndnotes);
        void Merge(string FileName, [Optional] ref object MergeTarget, [Optional] ref object DetectFormatChanges, [Optional] ref object UseFormattingFrom, [Optional] ref object AddToRecentFiles);
        void Compare(string Name, [Optional] ref object AuthorName, [Optional] ref object CompareTarget, [Optional] ref object DetectFormatChanges, [Optional] ref object IgnoreAllComparisonWarnings, [Optional] ref object AddToRecentFiles, [Optional] ref object RemovePersonalInformation, [Optional] ref object RemoveDateAndTime);
        void Save();
        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding, [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks);
        void SaveAs2([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding, [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks, [Optional] ref object CompatibilityMode);
        void Convert();
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, [Optional] ref object FixedFormatExtClassPtr);
        void Activate();
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        void PrintOut([Optional] ref object Background, [Optional] ref object Append, [Optional] ref object Range, [Optional] ref object OutputFileName, [Optional] ref object From, [Optional] ref object To, [Optional] ref object Item, [Optional] ref object Copies, [Optional] ref object Pages, [Optional] ref object PageType, [Optional] ref object PrintToFile, [Optional] ref object Collate, [Optional] ref object FileName, [Optional] ref object ActivePrinterMacGX, [Optional] ref object ManualDuplexPrint, [Optional] ref object PrintZoomColumn, [Optional] ref object PrintZoomRow, [Optional] ref object PrintZoomPaperWidth, [Optional] ref object PrintZoomPaperHeight);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document
    {
        new void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    public interface Window
    {
        Pane ActivePane { get; }
        Panes Panes { get; }
        Selection Selection { get; }
        View View { get; }
        Document Document { get; }
        bool Visible { get; set; }
        string Caption { get; set; }
        WdShowSourceDocuments ShowSourceDocuments { get; set; }
        int Hwnd { get; }
        void Activate();
    }

    public partial interface MailMerge
    {
        MailMergeDataSource DataSource { get; }
    }

    public interface MailMergeDataSource
    {
        string Name { get; }
    }

    public interface Panes : IEnumerable
    {
        int Count { get; }
        Pane this[int Index] { get; }
    }

    public partial interface ProtectedViewWindow
    {
        void Close();
    }

    public partial interface Pane
    {
        View View { get; }
        Selection Selection { get; }
        void Close();
    }

    public interface View
    {
        WdSeekView SeekView { get; set; }
        WdSpecialPane SplitSpecial { get; set; }
        WdViewType Type { get; set; }
    }

    public interface Selection
    {
        Range Range { get; }
        string Text { get; set; }
        InlineShapes InlineShapes { get; }
        Fields Fields { get; }
        WdSelectionType Type { get; }
        int Start { get; set; }
        int End { get; set; }
        Sections Sections { get; }
        void WholeStory();
        int Delete(object Unit = null, object Count = null);
        void InsertFile(string FileName, [Optional] ref object Range, [Optional] ref object ConfirmConversions, [Optional] ref object Link, [Optional] ref object Attachment);
    }

    public interface Sections : IEnumerable
    {
        int Count { get; }
        Section this[int Index] { get; }
    }

    public interface Section
    {
        Range Range { get; }
        HeadersFooters Footers { get; }
        HeadersFooters Headers { get; }
        int Index { get; }
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
    }

    public interface Shape
    {
        Microsoft.Office.Core.MsoShapeType Type { get; }
        LinkFormat LinkFormat { get; }
        OLEFormat OLEFormat { get; }
        void Select(object Replace = null);
    }

    public interface OLEFormat
    {
        string Label { get; }
        string ClassType { get; set; }
        bool DisplayAsIcon { get; set; }
        string IconPath { get; }
        int IconIndex { get; }
        string IconLabel { get; }
        object Object { get; }
    }

    public interface Font
    {
        string Name { get; set; }
        float Size { get; set; }
    }

    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
    }

    public partial interface Field
    {
        Range Result { get; set; }
        OLEFormat OLEFormat { get; }
        void Select();
        void Unlink();
        bool Update();
    }

    public partial interface Fields
    {
        int Update();
        Field Add(Range Range, object Type = null, object Text = null, object PreserveFormatting = null);
    }

    public partial interface HeaderFooter
    {
        bool Exists { get; set; }
        WdHeaderFooterIndex Index { get; }
    }

    public partial interface InlineShape
    {
        Field Field { get; }
        OLEFormat OLEFormat { get; }
        Range Range { get; }
        void Delete();
        void Select();
    }

    public partial interface InlineShapes
    {
        InlineShape AddOLEObject([Optional] ref object ClassType, [Optional] ref object FileName, [Optional] ref object LinkToFile, [Optional] ref object DisplayAsIcon, [Optional] ref object IconFileName, [Optional] ref object IconIndex, [Optional] ref object IconLabel, [Optional] ref object Range);
    }

    public partial interface LinkFormat
    {
        WdLinkType Type { get; }
        void BreakLink();
    }

    public partial interface Paragraphs
    {
        Paragraph Last { get; }
    }

    public partial interface Range
    {
        int Start { get; set; }
        int End { get; set; }
        Fields Fields { get; }
        Font Font { get; set; }
        InlineShapes InlineShapes { get; }
        ParagraphFormat ParagraphFormat { get; set; }
        void Select();
        void InsertParagraphAfter();
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Collection : IEnumerable
    {
        int Count { get; }
    }

    public interface Hyperlinks : Collection
    {
    }

    public interface _Application
    {
        string Name { get; }
        Presentations Presentations { get; }
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
        DocumentWindows Windows { get; }
        ProtectedViewWindows ProtectedViewWindows { get; }
        ProtectedViewWindow ActiveProtectedViewWindow { get; }
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
        string Version { get; }
        int HWND { get; }
        string Caption { get; set; }
        Microsoft.Office.Core.COMAddIns COMAddIns { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        void Activate();
    }

    public delegate void EApplication_PresentationEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationCancelEventHandler(Presentation Pres, ref bool Cancel);
    public delegate void EApplication_WindowEventHandler(Presentation Pres, DocumentWindow Wn);
    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void EApplication_ProtectedViewWindowOpenEventHandler(ProtectedViewWindow Pvw);
    public delegate void EApplication_ProtectedViewWindowBeforeEditEventHandler(ProtectedViewWindow Pvw, ref bool Cancel);
    public delegate void EApplication_ProtectedViewWindowBeforeCloseEventHandler(ProtectedViewWindow Pvw, PpProtectedViewCloseReason ProtectedViewCloseReason, ref bool Cancel);

    [ComImport, Guid("91493442-5A91-11CF-8700-00AA0060263B"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
        event EApplication_PresentationEventHandler AfterNewPresentation;
        event EApplication_PresentationEventHandler PresentationOpen;
        event EApplication_PresentationCancelEventHandler PresentationBeforeSave;
        event EApplication_PresentationEventHandler PresentationSave;
        event EApplication_PresentationEventHandler PresentationPrint;
        event EApplication_PresentationCancelEventHandler PresentationBeforeClose;
        event EApplication_PresentationEventHandler PresentationClose;
        event EApplication_PresentationEventHandler PresentationCloseFinal;
        event EApplication_WindowEventHandler WindowActivate;
        event EApplication_WindowEventHandler WindowDeactivate;
        event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        event EApplication_ProtectedViewWindowOpenEventHandler ProtectedViewWindowOpen;
        event EApplication_ProtectedViewWindowBeforeEditEventHandler ProtectedViewWindowBeforeEdit;
        event EApplication_ProtectedViewWindowBeforeCloseEventHandler ProtectedViewWindowBeforeClose;
    }

    public partial interface _Presentation
    {
        Application Application { get; }
        dynamic Container { get; }
        dynamic CustomDocumentProperties { get; }
        DocumentWindows Windows { get; }
        void UpdateLinks();
    }

    public interface Presentation : _Presentation
    {
    }

    public interface Presentations : Collection
    {
        Presentation this[object Index] { get; }
        Presentation Open(string FileName, Microsoft.Office.Core.MsoTriState ReadOnly = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState Untitled = Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState WithWindow = Microsoft.Office.Core.MsoTriState.msoTrue);
    }

    public interface ProtectedViewWindow
    {
        Presentation Presentation { get; }
        Application Application { get; }
        int HWND { get; }
        Microsoft.Office.Core.MsoTriState Active { get; }
        void Close();
        Presentation Edit(string ModifyPassword = "");
    }

    public interface ProtectedViewWindows : Collection
    {
        ProtectedViewWindow this[int Index] { get; }
        ProtectedViewWindow Open(string FileName, string ReadPassword = "", Microsoft.Office.Core.MsoTriState OpenAndRepair = Microsoft.Office.Core.MsoTriState.msoFalse);
    }

    public partial interface DocumentWindow
    {
        Presentation Presentation { get; }
        View View { get; }
        int HWND { get; }
        void Activate();
    }

    public partial interface DocumentWindows
    {
        DocumentWindow this[int Index] { get; }
    }

    public interface View
    {
        void GotoSlide(int Index);
        Slide Slide { get; }
    }

    public interface Slides : Collection
    {
        Slide this[object Index] { get; }
    }

    public interface Slide
    {
        Shapes Shapes { get; }
        Hyperlinks Hyperlinks { get; }
        int SlideIndex { get; }
        SlideShowTransition SlideShowTransition { get; }
    }

    public interface SlideRange : Collection
    {
        Shapes Shapes { get; }
    }

    public interface SlideShowTransition
    {
        Microsoft.Office.Core.MsoTriState Hidden { get; set; }
    }

    public interface Shapes : Collection
    {
        Shape this[object Index] { get; }
        Shape AddPicture(string FileName, Microsoft.Office.Core.MsoTriState LinkToFile, Microsoft.Office.Core.MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
        Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "", string FileName = "", Microsoft.Office.Core.MsoTriState DisplayAsIcon = Microsoft.Office.Core.MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", Microsoft.Office.Core.MsoTriState Link = Microsoft.Office.Core.MsoTriState.msoFalse);
    }

    public interface Shape
    {
        int Id { get; }
        Microsoft.Office.Core.MsoShapeType Type { get; }
        LinkFormat LinkFormat { get; }
        ActionSettings ActionSettings { get; }
        Microsoft.Office.Core.MsoTriState Visible { get; set; }
        Microsoft.Office.Core.MsoTriState LockAspectRatio { get; set; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        void ScaleWidth(float Factor, Microsoft.Office.Core.MsoTriState RelativeToOriginalSize, Microsoft.Office.Core.MsoScaleFrom fScale = Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
        void ScaleHeight(float Factor, Microsoft.Office.Core.MsoTriState RelativeToOriginalSize, Microsoft.Office.Core.MsoScaleFrom fScale = Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
        void Select(Microsoft.Office.Core.MsoTriState Replace = Microsoft.Office.Core.MsoTriState.msoTrue);
        void Delete();
    }

    public interface PrintOptions
    {
        string ActivePrinter { get; set; }
    }

    public interface PrintRange
    {
    }

    public interface Selection
    {
        SlideRange SlideRange { get; }
        PpSelectionType Type { get; }
        TextRange TextRange { get; }
        ShapeRange ShapeRange { get; }
    }

    public interface TextRange
    {
        string Text { get; set; }
        ActionSettings ActionSettings { get; }
        TextRange InsertAfter(string NewText = "");
        void Select();
    }

    public interface ShapeRange : Collection
    {
        ActionSettings ActionSettings { get; }
    }


    public partial interface LinkFormat
    {
        PpUpdateOption AutoUpdate { get; set; }
        void Update();
        void BreakLink();
    }
}

namespace Microsoft.Office.Interop.MSProject
{
    [ComImport, Guid("00020AA1-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _MSProject
    {
    }

    public partial interface _MSProject
    {
        bool FileCloseEx(PjSaveType Save = PjSaveType.pjPromptSave, object NoAuto = null, object CheckIn = null);
    }

    public interface Project : _IProjectDoc
    {
    }

    public partial interface _IProjectDoc
    {
        dynamic Container { get; }
        Windows Windows { get; }
        void Activate();
    }

    public interface Projects : IEnumerable
    {
        int Count { get; }
        Project this[object Index] { get; }
    }

    public interface Windows : IEnumerable
    {
        int Count { get; }
        Window ActiveWindow { get; }
    }

    public interface Window
    {
        int Hwnd { get; }
        string Caption { get; set; }
        void Activate();
    }

    public interface Profiles
    {
        int Count { get; }
    }
}

namespace Microsoft.Office.Interop.Visio
{
    [ComImport, Guid("00021A20-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        string Name { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        Window Window { get; }
        bool Visible { get; set; }
        string Version { get; }
        int WindowHandle32 { get; }
        Microsoft.Office.Core.COMAddIns COMAddIns { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
    }

    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document OpenEx(string FileName, short Flags);
    }

    public interface Document
    {
        Application Application { get; }
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        dynamic Container { get; }
        short ReadOnly { get; }
        bool Saved { get; set; }
        System.DateTime TimeSaved { get; }
        void Save();
        void SaveAsEx(string FileName, short SaveFlags);
        void ExportAsFixedFormat(VisFixedFormatTypes FixedFormat, string OutputFileName, VisDocExIntent Intent, VisPrintOutRange PrintRange, int FromPage = 1, int ToPage = -1, bool ColorAsBlack = false, bool IncludeBackground = true, bool IncludeDocumentProperties = true, bool IncludeStructureTags = true, bool UseISO19005_1 = false, object FixedFormatExtClass = null);
        void Close();
        void Print();
        void PrintOut(VisPrintOutRange PrintRange, int FromPage = 1, int ToPage = -1, bool ScaleCurrentViewToPaper = false, string PrinterName = "", bool PrintToFile = false, string OutputFilename = "", int Copies = 1, bool Collate = false, bool ColorAsBlack = false);
    }

    public interface Window
    {
        int WindowHandle32 { get; }
        Selection Selection { get; }
        void Activate();
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
    }

    public interface Shape
    {
        Hyperlink AddHyperlink();
    }

    public interface Hyperlink
    {
        string Address { get; set; }
        string Description { get; set; }
    }
}
