// Stand-in for the enums of the Office interop assemblies (Word, Excel, PowerPoint, Project) that the
// add-in code names and that no part's interop source declares. Values follow the Office object model.
namespace Microsoft.Office.Interop.Word
{
    public enum WdBuiltInProperty { wdPropertyTimeLastSaved = 13 }
    public enum WdCompatibilityMode { wdWord2003 = 11, wdWord2007 = 12, wdWord2010 = 14 }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks = 0, wdExportCreateHeadingBookmarks = 1, wdExportCreateWordBookmarks = 2 }
    public enum WdExportFormat { wdExportFormatPDF = 17, wdExportFormatXPS = 18 }
    public enum WdExportItem { wdExportDocumentContent = 0, wdExportDocumentWithMarkup = 7 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0, wdExportOptimizeForOnScreen = 1 }
    public enum WdExportRange { wdExportAllDocument = 0, wdExportSelection = 1, wdExportCurrentPage = 2, wdExportFromTo = 3 }
    public enum WdFieldType { wdFieldLink = 56, wdFieldIncludePicture = 67, wdFieldIncludeText = 68, wdFieldDocProperty = 85 }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }
    public enum WdInformation { wdActiveEndPageNumber = 3 }
    public enum WdInlineShapeType { wdInlineShapeEmbeddedOLEObject = 1, wdInlineShapeLinkedOLEObject = 2, wdInlineShapePicture = 3, wdInlineShapeLinkedPicture = 4 }
    public enum WdDefaultFilePath { wdDocumentsPath = 0 }
    public enum WdLinkType { wdLinkTypeOLE = 0, wdLinkTypePicture = 1, wdLinkTypeText = 2 }
    public enum WdMergeTarget { wdMergeTargetSelected = 0, wdMergeTargetCurrent = 1, wdMergeTargetNew = 2 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3, wdAlignParagraphDistribute = 4, wdAlignParagraphJustifyMed = 5, wdAlignParagraphJustifyHi = 7, wdAlignParagraphJustifyLow = 8, wdAlignParagraphThaiJustify = 9 }
    public enum WdPrintOutItem { wdPrintDocumentContent = 0 }
    public enum WdPrintOutPages { wdPrintAllPages = 0 }
    public enum WdPrintOutRange { wdPrintAllDocument = 0, wdPrintFromTo = 3, wdPrintRangeOfPages = 4 }
    public enum WdProtectionType { wdNoProtection = -1 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatText = 2, wdFormatDOSText = 4, wdFormatDOSTextLineBreaks = 5, wdFormatRTF = 6, wdFormatEncodedText = 7, wdFormatWebArchive = 9, wdFormatFilteredHTML = 10, wdFormatXMLDocument = 12, wdFormatDocumentDefault = 16, wdFormatPDF = 17, wdFormatXPS = 18 }
    public enum WdSeekView { wdSeekMainDocument = 0, wdSeekPrimaryHeader = 1, wdSeekFirstPageHeader = 2, wdSeekEvenPagesHeader = 3, wdSeekPrimaryFooter = 4, wdSeekFirstPageFooter = 5, wdSeekEvenPagesFooter = 6, wdSeekCurrentPageHeader = 9, wdSeekCurrentPageFooter = 10 }
    public enum WdSelectionType { wdNoSelection = 0, wdSelectionIP = 1, wdSelectionNormal = 2 }
    public enum WdShowSourceDocuments { wdShowSourceDocumentsNone = 0 }
    public enum WdSpecialPane { wdPaneNone = 0 }
    public enum WdStatistic { wdStatisticWords = 0, wdStatisticLines = 1, wdStatisticPages = 2 }
    public enum WdUseFormattingFrom { wdFormattingFromCurrent = 0, wdFormattingFromSelected = 1, wdFormattingFromPrompt = 2 }
    public enum WdViewType { wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3, wdReadingView = 7 }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCorruptLoad { xlNormalLoad = 0, xlRepairFile = 1, xlExtractData = 2 }
    public enum XlFileFormat
    {
        xlSYLK = 2, xlCSV = 6, xlDIF = 9, xlAddIn = 18, xlTemplate = 17, xlTextMac = 19, xlTextWindows = 20, xlTextMSDOS = 21,
        xlCSVMac = 22, xlCSVWindows = 23, xlCSVMSDOS = 24, xlExcel2 = 16, xlExcel2FarEast = 27, xlExcel3 = 29, xlExcel4 = 33,
        xlExcel4Workbook = 35, xlTextPrinter = 36, xlExcel5 = 39, xlUnicodeText = 42, xlExcel9795 = 43, xlHtml = 44,
        xlWebArchive = 45, xlXMLSpreadsheet = 46, xlExcel12 = 50, xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52,
        xlOpenXMLTemplateMacroEnabled = 53, xlOpenXMLTemplate = 54, xlOpenXMLAddIn = 55, xlExcel8 = 56,
        xlOpenXMLStrictWorkbook = 61, xlWorkbookNormal = -4143, xlCurrentPlatformText = -4158
    }
    public enum XlFixedFormatQuality { xlQualityStandard = 0, xlQualityMinimum = 1 }
    public enum XlFixedFormatType { xlTypePDF = 0, xlTypeXPS = 1 }
    public enum XlLink { xlExcelLinks = 1, xlOLELinks = 2 }
    public enum XlLinkType { xlLinkTypeExcelLinks = 1, xlLinkTypeOLELinks = 2 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsPresentation = 1, ppSaveAsTemplate = 5, ppSaveAsShow = 7, ppSaveAsAddIn = 8, ppSaveAsDefault = 11,
        ppSaveAsOpenXMLPresentation = 24, ppSaveAsOpenXMLPresentationMacroEnabled = 25, ppSaveAsOpenXMLTemplate = 26,
        ppSaveAsOpenXMLTemplateMacroEnabled = 27, ppSaveAsOpenXMLShow = 28, ppSaveAsOpenXMLShowMacroEnabled = 29,
        ppSaveAsOpenXMLAddin = 30, ppSaveAsOpenXMLTheme = 31, ppSaveAsPDF = 32, ppSaveAsXPS = 33,
        ppSaveAsXMLPresentation = 34, ppSaveAsWMV = 37, ppSaveAsStrictOpenXMLPresentation = 38, ppSaveAsMP4 = 39
    }
    public enum PpSelectionType { ppSelectionNone = 0, ppSelectionSlides = 1, ppSelectionShapes = 2, ppSelectionText = 3 }
    public enum PpUpdateOption { ppUpdateOptionMixed = -2, ppUpdateOptionManual = 1, ppUpdateOptionAutomatic = 2 }
    public enum PpProtectedViewCloseReason { ppProtectedViewCloseNormal = 0, ppProtectedViewCloseEdit = 1, ppProtectedViewCloseForced = 2 }
}

namespace Microsoft.Office.Interop.MSProject
{
    public enum PjFileFormat { pjMPP = 0, pjMPT = 2, pjMPP9 = 13, pjMPP12 = 17 }
    public enum PjSaveType { pjDoNotSave = 0, pjSave = 1, pjPromptSave = 2 }
    public enum PjPoolOpen { pjPromptPool = 0, pjPoolReadOnly = 1, pjPoolReadWrite = 2 }
    public enum PjDocExportType { pjPDF = 0, pjXPS = 1 }
}
