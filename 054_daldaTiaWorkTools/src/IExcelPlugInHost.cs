namespace daldaTia.Work.Tools
{
    public interface IExcelPlugInHost
    {
        /// <summary>
        /// Only WorkbookAfterSave and WorkbookSaveAs use their own delegate types; the other
        /// workbook events share WOfficeEventHandler.
        /// </summary>
        event WOfficeEventHandler NewWorkbook;
        event WOfficeEventHandler WorkbookOpen;
        event WOfficeEventHandler WorkbookBeforeSave;
        event WWorkbookAfterSaveEventHandler WorkbookAfterSave;
        event WOfficeEventHandler WorkbookBeforeClose;
        event WOfficeEventHandler WorkbookBeforePrint;
        event WOfficeSaveAsEventHandler WorkbookSaveAs;

        /// <summary>
        /// The Excel Application COM object. The dynamic link to the ExcelPlugIn project will not allow 
        /// use of the Microsoft.Office.Interop.Excel.Application type in the interface definition. 
        /// This is not an issue since the plug-in can cast the returned object to the 
        /// Microsoft.Office.Interop.Excel.Application type as long as the Excel Interop library is 
        /// linked to the plug-in project.
        /// </summary>
        object ExcelApplication { get; }

        /// <summary>
        /// Ribbon commands that allow access to Work for Excel ribbon command buttons. 
        /// </summary>
        IExcelRibbon ExcelRibbon { get; }

        /// <summary>
        ///  Maps an Excel Workbook object to its WorkSite document profile.
        /// </summary>
        /// <param name="oWorkbook">The Excel Workbook object.</param>
        IWDocumentProfile GetWDocument(object oWorkbook);

        /// <summary>
        /// Takes the workbook as object for the same reason as ExcelApplication, so callers pass
        /// the Interop Workbook without a typed contract.
        /// </summary>
        IExcelDocumentProxy GetDocumentProxy(object oWorkbook);
    }
}
