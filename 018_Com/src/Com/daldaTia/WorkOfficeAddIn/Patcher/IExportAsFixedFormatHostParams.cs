using daldaTia.IWInterfaces;
using Microsoft.Office.Core;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>
    /// Which part of a workbook a fixed-format export publishes.
    /// </summary>
    public enum XlPublishWhat
    {
        publishSelection,
        publishActiveSheets,
        publishWorkbook,
        publishRange,
        publishTable
    }

    /// <summary>
    /// The Word settings of a fixed-format export (see <see cref="ExportWordParameters"/>).
    /// </summary>
    public interface IExportAsFixedFormatWordParams : IExportAsFixedFormatParams
    {
        Microsoft.Office.Interop.Word.WdExportFormat ExportFormat { get; set; }
        Microsoft.Office.Interop.Word.WdExportOptimizeFor OptimizeFor { get; set; }
        Microsoft.Office.Interop.Word.WdExportRange Range { get; set; }
        int From { get; set; }
        int To { get; set; }
        Microsoft.Office.Interop.Word.WdExportItem Item { get; set; }
        bool IncludeDocProps { get; set; }
        Microsoft.Office.Interop.Word.WdExportCreateBookmarks CreateBookmarks { get; set; }
        bool DocStructureTags { get; set; }
        object FixedFormatExtClassPtr { get; set; }
    }

    /// <summary>
    /// The Excel settings of a fixed-format export (see <see cref="ExportExcelParameters"/>).
    /// </summary>
    public interface IExportAsFixedFormatExcelParams : IExportAsFixedFormatParams
    {
        Microsoft.Office.Interop.Excel.XlFixedFormatType ExportFormat { get; set; }
        Microsoft.Office.Interop.Excel.XlFixedFormatQuality Quality { get; set; }
        object IncludeDocProperties { get; set; }
        object IgnorePrintAreas { get; set; }
        object From { get; set; }
        object To { get; set; }
        object FixedFormatExtClassPtr { get; set; }
        XlPublishWhat PublishWhat { get; set; }
    }

    /// <summary>
    /// The PowerPoint settings of a fixed-format export (see <see cref="ExportPowerPointParameters"/>).
    /// </summary>
    public interface IExportAsFixedFormatPowerPointParams : IExportAsFixedFormatParams
    {
        Microsoft.Office.Interop.PowerPoint.PpFixedFormatType ExportFormat { get; set; }
        Microsoft.Office.Interop.PowerPoint.PpFixedFormatIntent Intent { get; set; }
        MsoTriState FrameSlides { get; set; }
        Microsoft.Office.Interop.PowerPoint.PpPrintHandoutOrder HandoutOrder { get; set; }
        Microsoft.Office.Interop.PowerPoint.PpPrintOutputType OutputType { get; set; }
        MsoTriState PrintHiddenSlides { get; set; }
        Microsoft.Office.Interop.PowerPoint.PrintRange Range { get; set; }
        Microsoft.Office.Interop.PowerPoint.PpPrintRangeType RangeType { get; set; }
        string SlideShowName { get; set; }
        bool IncludeDocProperties { get; set; }
        bool DocStructureTags { get; set; }
        bool IncludeMarkup { get; set; }
        object ExternalExporter { get; set; }
    }

    /// <summary>
    /// The Project settings of a fixed-format export (see <see cref="ExportProjectParameters"/>).
    /// </summary>
    public interface IExportAsFixedFormatProjectParams : IExportAsFixedFormatParams
    {
        Microsoft.Office.Interop.MSProject.PjDocExportType ExportFormat { get; set; }
        bool IncludeDocProperties { get; set; }
        bool IncludeDocumentMarkup { get; set; }
        bool ArchiveFormat { get; set; }
        object FromDate { get; set; }
        object ToDate { get; set; }
        object FixedFormatExtClassPtr { get; set; }
    }

    /// <summary>
    /// The Visio settings of a fixed-format export (see <see cref="ExportVisioParameters"/>).
    /// </summary>
    public interface IExportAsFixedFormatVisioParams : IExportAsFixedFormatParams
    {
        Microsoft.Office.Interop.Visio.VisFixedFormatTypes ExportFormat { get; set; }
        Microsoft.Office.Interop.Visio.VisDocExIntent Intent { get; set; }
        Microsoft.Office.Interop.Visio.VisPrintOutRange Range { get; set; }
        int Start { get; set; }
        int End { get; set; }
        bool ColorAsBlack { get; set; }
        bool IncludeBackground { get; set; }
        bool IncludeDocProperties { get; set; }
        bool DocStructureTags { get; set; }
    }
}
