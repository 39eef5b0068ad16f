/*
 * Drives a running Excel instance for the add-in layer through COM interop. It finds the active or
 * a named workbook, looking at protected-view windows before ordinary workbooks, and answers state
 * questions such as saved, read-only, protected view, embedded or cell edit mode. It also carries
 * out opens, saves, save-as, format upgrades, PDF/XPS export, link and picture insertion, caption
 * updates and recent-file cleanup. Most methods take the Application object, read the COM
 * collections they need and pass what they fetched to ComUtil.ComRelease in a finally block, while
 * workbooks they return stay with the caller. EnumXLSaveTypes, GetFileSaveFormat and
 * GetExcelExtensions(true) share one index space for Save As types, so a change to one must be
 * mirrored in the other two.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using daldaTia.Work.Integration.Objects;
using IManCommon = daldaTia.Common;
using IManIS = daldaTia.IWInterfaces;
using IManUL = daldaTia.Utilities;
using IManWINS = daldaTia.iwObjects;


namespace Com.daldaTia.WorkOfficeAddIn.Patcher  
{
    /// <summary>
    /// Holds no instance state: every member is static, and the only shared field is the
    /// Type.Missing placeholder. Methods can therefore be called in any order and depend on the
    /// Excel state handed in rather than on anything kept here.
    /// </summary>
    public class ExcelO15Patcher
    {
        /// <summary>
        /// Length of the save-side extension array built by GetExcelExtensions(true): one slot for
        /// each EnumXLSaveTypes value from 0 to 23.
        /// </summary>
        const int  EXCEL2007FORMATCOUNT = 24;
        /// <summary>
        /// COM error code with several uses. OpenWorkbook and BuilddaldaTiaStream turn it into an
        /// invalid-content warning, and EnableSaveActiveWorkbook and SavingWorkbook treat it as a
        /// failed or cancelled save. ConvertDocumentWithParams and SaveWorkbookWatchFormatInstalled
        /// publish it but show no error box for it.
        /// </summary>
        private const int ERR_EXCEL_SAVE_FAILED_OR_CANCELLED = -2146827284;
        /// <summary>
        /// Extensions that GetExcelExtensions places at the position of the matching
        /// EnumXLSaveTypes value. Several formats share one extension: four map to txt, three to
        /// csv and three to xls, so an extension alone cannot recover the save format.
        /// </summary>
        private const string XL_EXTENSION_WORKBOOK_12 = "xlsx";
        private const string XL_EXTENSION_MACRO_WB_12 = "xlsm";
        private const string XL_EXTENSION_BINARY_WB_12 = "xlsb";
        private const string XL_EXTENSION_WORKBOOK_97 = "xls";
        private const string XL_EXTENSION_SINGLE_WEBPAGE = "mhtml";
        private const string XL_EXTENSION_HTML = "html";
        private const string XL_EXTENSION_TEMPLATE_12 = "xltx";
        private const string XL_EXTENSION_MACRO_TEMPLATE_12 = "xltm";
        private const string XL_EXTENSION_TEMPLATE_97 = "xlt";
        private const string XL_EXTENSION_TEXT = "txt";
        private const string XL_EXTENSION_UNICODETEXT = "txt";
        private const string XL_EXTENSION_XML2003_12 = "xls";
        private const string XL_EXTENSION_EXCEL5 = "xls";
        private const string XL_EXTENSION_CSV = "csv";
        private const string XL_EXTENSION_TEXT_PRINTER = "prn";
        private const string XL_EXTENSION_TEXT_MAC = "txt";
        private const string XL_EXTENSION_TEXT_MSDOS = "txt";
        private const string XL_EXTENSION_CSV_MAC = "csv";
        private const string XL_EXTENSION_CSV_MSDOS = "csv";
        private const string XL_EXTENSION_DIF = "dif";
        private const string XL_EXTENSION_SYLK = "slk";
        private const string XL_EXTENSION_ADDIN_12 = "xlam";
        private const string XL_EXTENSION_ADDIN_97 = "xla";
        /// <summary>
        /// Only ConvertDocumentWithParams reads these two, to make the export type follow the
        /// output file's extension.
        /// </summary>
        private const string XL_EXTENSION_PDF = "pdf";
        private const string XL_EXTENSION_XPS = "xps";
        /// <summary>
        /// Excel returns it while busy, and the catch blocks below that test for it skip logging.
        /// </summary>
        private const int RPC_E_SERVERCALL_RETRYLATER = -2147417846;
        /// <summary>
        /// Positions in the Save As type list. GetFileSaveFormat turns a position into an
        /// XlFileFormat, and GetExcelExtensions(true) gives the extension at the same position; for
        /// example, 13 gives xlCSV and csv.
        /// </summary>
        internal enum EnumXLSaveTypes : int
        {
            EXCEL2007FORMATINDEX_WORKBOOK_12 = 0,
            EXCEL2007FORMATINDEX_MACRO_WB_12 = 1,
            EXCEL2007FORMATINDEX_BINARY_WB_12 = 2,
            EXCEL2007FORMATINDEX_WORKBOOK_97 = 3,
            EXCEL2007FORMATINDEX_SINGLE_WEBPAGE = 4,
            EXCEL2007FORMATINDEX_HTML = 5,
            EXCEL2007FORMATINDEX_TEMPLATE_12 = 6,
            EXCEL2007FORMATINDEX_MACRO_TEMPLATE_12 = 7,
            EXCEL2007FORMATINDEX_TEMPLATE_97 = 8,
            EXCEL2007FORMATINDEX_TEXT = 9,
            EXCEL2007FORMATINDEX_UNICODETEXT = 10,
            EXCEL2007FORMATINDEX_XML2003_12 = 11,
            EXCEL2007FORMATINDEX_EXCEL5 = 12,
            EXCEL2007FORMATINDEX_CSV = 13,
            EXCEL2007FORMATINDEX_TEXT_PRINTER = 14,
            EXCEL2007FORMATINDEX_TEXT_MAC = 15,
            EXCEL2007FORMATINDEX_TEXT_MSDOS = 16,
            EXCEL2007FORMATINDEX_CSV_MAC = 17,
            EXCEL2007FORMATINDEX_CSV_MSDOS = 18,
            EXCEL2007FORMATINDEX_DIF = 19,
            EXCEL2007FORMATINDEX_SYLK = 20,
            EXCEL2007FORMATINDEX_ADDIN_12 = 21,
            EXCEL2007FORMATINDEX_ADDIN_97 = 22,
            /// <summary>
            /// Last position (23). Its extension slot repeats xlsx, so positions 0 and 23 look the
            /// same by extension.
            /// </summary>
            EXCEL_STRICT_OPENXML = 23,
        }
        /// <summary>
        /// Stands for an omitted optional COM argument in several calls here. EnableSaving declares
        /// a local of the same name that hides this field.
        /// </summary>
        private static readonly object missing = Type.Missing;
        #region actions
        /// <summary>
        /// Returns false, in this order, under protected view, shared (multi-user) editing, Excel's
        /// Interactive flag being off, or a cell in edit mode. Otherwise it accepts an editable
        /// Range selection, or any other selection whose Name can be read by late binding, such as
        /// a chart or shape. showUI only decides whether warnings are shown, not the result. An
        /// unexpected exception is published, and the result stays false.
        /// </summary>
        internal static bool CanInsertLink(Microsoft.Office.Interop.Excel._Application xlApp, bool showUI)
        {
            bool ret = false;
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            Microsoft.Office.Interop.Excel.Range rg = null;

            IManUL.Log.TraceEnter();
            try
            {
                // Protected view returns false before any workbook is read, and it shows no
                // message even when showUI is true.
                if (ExcelO15Patcher.IsProtectedViewActivated(xlApp))
                {
                    IManUL.Log.TraceExit();
                    return ret;
                }

                wb = GetActiveWorkbook(xlApp);
                if (wb != null && wb.MultiUserEditing)
                {
                    IManUL.Log.TraceExit();
                    return ret;
                }

                // With Interactive off, Excel is not taking user input; the not-allowed message is
                // shown when showUI is set.
                if (!xlApp.Interactive)
                {
                    if (showUI)
                    {
                        using (new IManUL.EnableThemingInScope(true))
                        {
                            // The resource text carries literal backslash-r and backslash-n pairs,
                            // which are turned into real line breaks before display.
                            IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.MSG_NOT_ALLOWEDIT.Replace("\\r", "\r").Replace("\\n", "\n"),
                                IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    IManUL.Log.TraceExit();
                    return ret;
                }

                // IsFocusInCell reports a cell in edit mode. That case is refused with a different
                // message than a locked selection gets.
                if (ExcelO15Patcher.IsFocusInCell(xlApp))
                {
                    if (showUI)
                    {
                        using (new IManUL.EnableThemingInScope(true))
                        {
                            IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.MSG_NOTVALID_OP_4_SELECTION,
                                IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    IManUL.Log.TraceExit();
                    return ret;
                }

                Microsoft.Office.Interop.Excel._Application app = xlApp;
                // app is the same object as xlApp. A null xlApp would already have thrown at the
                // Interactive read and ended in the catch below.
                object selectedItem = (app != null) ? app.Selection : null;
                    
                rg = selectedItem as Microsoft.Office.Interop.Excel.Range;
                // An editable Range is accepted at once. A Range whose AllowEdit is false also
                // falls into the branch below, so its result then depends on whether its Name can
                // be read.
                if ((rg != null) && (rg.AllowEdit))
                {
                    ret = true;
                }
                else if (selectedItem != null)
                {
                    // Selected item could be a ChartObject or Shape(through COM reflection only)
                    object name = null;
                    try
                    {
                        // InvokeMember with GetProperty goes through COM late binding, so a chart
                        // object, shape or other selection type is read without a typed cast. A
                        // missing property or any COM error is caught and counts as no name.
                        name = selectedItem.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty,
                                            null, selectedItem, null);
                    }
                    catch
                    {
                        name = null;
                    }
                    ret = (name != null);
                }

                // One message covers both a locked Range and a selection with no readable Name.
                if (!ret && showUI)
                {
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.MSG_NOT_ALLOWEDIT.Replace("\\r", "\r").Replace("\\n", "\n"),
                            IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch(Exception e)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Application, e, "CanInsertLink");
            }
            finally
            {
                // The finally also runs on the early returns above, so the workbook fetched for
                // the shared-editing check is released on every path.
                IManUL.ComUtil.ComRelease(wb);
                IManUL.ComUtil.ComRelease(rg);
            }

            IManUL.Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Returns true when a Save As should be cancelled, and a blank name cancels at once. For
        /// the twelve text-like formats (CSV, text, DIF, SYLK and their platform variants), a
        /// visible run asks two questions: a general OK/Cancel warning, then a Yes/No question
        /// naming the file and format. Cancel or No cancels the save. Other formats return false
        /// without a prompt. With visible false, the defaults (OK, then Yes) make the text-like
        /// formats return false too.
        /// </summary>
        internal static bool CancelNoneNativeFileTypeSave(int FileSaveAsType, string strFileName, bool visible)
        {
            if (String.IsNullOrWhiteSpace(strFileName))
            {
                return true;
            }

            // Carriage returns and NUL characters are stripped before the second check. A name
            // such as "\0\0" becomes empty and is cancelled like a missing name, and the cleaned
            // name is what the prompt shows.
            strFileName = strFileName.Replace("\r", "").Replace("\0", "");
            if (String.IsNullOrWhiteSpace(strFileName))
            {
                return true;
            }

            IManUL.Log.TraceEnter();
            bool ret = false;
            // FileSaveAsType is an int cast to XlFileFormat. Values outside the twelve cases go
            // straight to the break and leave ret false.
            switch ( (Microsoft.Office.Interop.Excel.XlFileFormat)FileSaveAsType)
            {
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlCurrentPlatformText:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlSYLK:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSV:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlDIF:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMac:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextWindows:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMSDOS:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMac:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVWindows:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMSDOS:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextPrinter:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlUnicodeText:
                    {
                        // Defaults to OK so that, with visible false, the first warning counts as
                        // accepted.
                        DialogResult warningResult = DialogResult.OK;
                        if (visible)
                        {
                            warningResult = IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.XL_NONNATIVE_FORMAT_WARNING1.Replace(@"\n", Environment.NewLine).Replace(@"\r", "\r"),
                                                                  IManCommon.Properties.LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        }
                        if (warningResult == DialogResult.Cancel)
                        {
                            return true;
                        }
                        // Picks the localized type description for the second prompt. xlCSV and
                        // xlCSVWindows share XL_CSV, and xlCurrentPlatformText and xlTextWindows
                        // share XL_TEXT.
                        XlFileFormat saveAsFormat = (Microsoft.Office.Interop.Excel.XlFileFormat)FileSaveAsType;
                        string typeDisc = String.Empty;
                        switch (saveAsFormat)
                        {
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlCurrentPlatformText:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_TEXT;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlSYLK:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_SYLK;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSV:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_CSV;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMac:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_CSV_MAC;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMSDOS:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_CSV_MSDOS;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVWindows:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_CSV;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlDIF:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_DIF;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMac:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_TEXT_MAC;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMSDOS:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_TEXT_MSDOS;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextPrinter:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_TEXT_PRINTER;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextWindows:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_TEXT;
                                break;
                            case Microsoft.Office.Interop.Excel.XlFileFormat.xlUnicodeText:
                                typeDisc = IManCommon.Properties.LocalizableResources.XL_UNICODETEXT;
                                break;
                        }

                        // Defaults to Yes so that a hidden run keeps the non-native format.
                        warningResult = DialogResult.Yes;
                        if (visible)
                        {
                            // {0} receives the cleaned file name and {1} the type description.
                            // Button2 makes No the default button, so pressing Enter cancels the
                            // save.
                            warningResult = IManWINS.iwMessageBox.Show(String.Format(IManCommon.Properties.LocalizableResources.XL_NONNATIVE_FORMAT_WARNING2,
                                                                    strFileName, typeDisc).Replace(@"\n", Environment.NewLine).Replace(@"\r", "\r"),
                                                                IManCommon.Properties.LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION, MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                        }
                        if (warningResult == DialogResult.No)
                        {
                            return true;
                        }
                    }
                    break;
            }
            // ret is never changed: each cancel path returns true early, so reaching this line
            // means false.
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Saves the given workbook in place and reports the outcome. It returns 1 when the
        /// workbook ends up saved or when wb is null, and 0 when it has no path, is opened
        /// read-only or its file is read-only on disk. It returns -1 when Saved is still false
        /// after Save or when Save threw. excptnCode is written only on a COMException and
        /// otherwise keeps the caller's value.
        /// </summary>
        internal static int EnableSaveActiveWorkbook(Microsoft.Office.Interop.Excel._Application xlApp, Microsoft.Office.Interop.Excel.Workbook wb, ref int excptnCode)
        {
            IManUL.Log.TraceEnter();
            Microsoft.Office.Interop.Excel.Workbook objWorkbook = null;
            int ret = -1;
          
            try
            {
               
                objWorkbook = wb;
                IManUL.Log.Debug(String.Format("Inside EnableSaveActiveWorkbook Workbook name {0}", wb == null ? "" : wb.FullName));

                if (objWorkbook == null)
                {
                    ret = 1;
                    IManUL.Log.TraceExit(String.Format("return : {0}", ret));
                    return ret;
                }
                // The name comes from GetWorkbookFullName, so it is empty when Excel reports
                // nothing open; the read-only test below receives that value.
                string strFileName = ExcelO15Patcher.GetWorkbookFullName(xlApp, objWorkbook);
                IManUL.Log.Debug(String.Format("Inside EnableSaveActiveWorkbook CustomFullName {0}", strFileName));

                IManUL.FileUtil FileOp = new IManUL.FileUtil();
                // An empty Path means the workbook has never been written to disk. Any of the
                // three conditions returns 0 before Save is tried.
                if ((String.IsNullOrEmpty(objWorkbook.Path)) ||
                    (objWorkbook.ReadOnly) ||
                    (IManUL.FileUtil.IsReadOnly(strFileName)))
                {
                    ret = 0;
                    IManUL.Log.TraceExit(String.Format("return : {0}", ret));
                    return ret;
                }

                IManUL.Log.Debug(String.Format("EnableSaveActiveWorkbook : Before save file: {0}, saved : {1}", strFileName, objWorkbook.Saved));
                // Excel's own Save; a failed or cancelled save arrives as a COMException handled
                // below.
                objWorkbook.Save();
                IManUL.Log.Debug(String.Format("EnableSaveActiveWorkbook : After save file: {0}, saved : {1}", strFileName, objWorkbook.Saved));

                // These are the same twelve text-like formats as in CancelNoneNativeFileTypeSave.
                // Forcing Saved to true for them makes the result below 1 even when Excel leaves
                // Saved false after writing such a format.
                switch (objWorkbook.FileFormat)
                {
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlCurrentPlatformText:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlSYLK:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSV:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlDIF:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMac:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextWindows:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMSDOS:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMac:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVWindows:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMSDOS:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlTextPrinter:
                    case Microsoft.Office.Interop.Excel.XlFileFormat.xlUnicodeText:
                        {
                            //Forcefully reset saved flag for NatvFileTypeN option selection
                            objWorkbook.Saved = true;
                        }
                        break;
                }

                // Saved decides the result: true gives 1 and false gives -1.
                ret = (objWorkbook.Saved ? 1 : -1);
            }
            catch (System.Runtime.InteropServices.COMException excp)
            {
                // The raw COM error code is handed back through excptnCode, so the caller can tell
                // a cancelled save from other failures.
                excptnCode = excp.ErrorCode;
                // The failed-or-cancelled code only shows an information message; it is not
                // published and no error box appears.
                if (excp.ErrorCode == ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.IDS_SAVE_OPERATION_FAILURE,
                                            IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Other COM errors are published and shown in an error box naming the
                    // workbook.
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, string.Empty);
                    string sMsg = String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVE, (objWorkbook == null ? String.Empty : objWorkbook.FullName));
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(sMsg, excp);
                    }
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, string.Empty);
                string sMsg = String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVE, (objWorkbook == null ? String.Empty : objWorkbook.FullName));
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(sMsg, excp);
                }
            }
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }

        /// <summary>
        /// Returns the workbook the user is looking at: the workbook of the active protected-view
        /// window when one is visible, otherwise Application.ActiveWorkbook when a normal workbook
        /// is open, otherwise null. Exceptions also give null, and the busy-server code is left
        /// unlogged. The returned workbook is not released here; most callers in this class release
        /// it when done.
        /// </summary>
        internal static Microsoft.Office.Interop.Excel.Workbook GetActiveWorkbook(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            if (xlApp == null)
            {
                return null;
            }
            
            Microsoft.Office.Interop.Excel.Workbook ret = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            Microsoft.Office.Interop.Excel.Windows wins = null;

            try
            {
                wbs = xlApp.Workbooks;

                pvws = xlApp.ProtectedViewWindows;
                // ActiveProtectedViewWindow is read only when at least one protected-view window
                // exists.
                if(( pvws != null ) && ( pvws.Count > 0 ))
                {
                    Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw = xlApp.ActiveProtectedViewWindow;
                    // A hidden protected-view window is skipped, so the normal active workbook is
                    // used instead.
                    if(( pvw != null ) && ( pvw.Visible ))
                    {
                        ret = pvw.Workbook;
                    }
                }

                // The Count test stops ActiveWorkbook from being read when no normal workbook is
                // open. That is the case, for example, when the only protected-view window is
                // hidden.
                if((ret == null) && (wbs != null) && (wbs.Count > 0))
                {
                    ret = xlApp.ActiveWorkbook;
                }

                // Returning inside try still runs the finally block, which releases the
                // collections but not the workbook being returned.
                if(ret != null)
                {
                    return ret;
                }
            }
            catch(System.Runtime.InteropServices.COMException excp)
            {
                // 0x8001010A - RPC_E_SERVERCALL_RETRYLATER
                // When Excel is busy doing something else, and the automation call from our application happens at that time,
                // Excel responds with this error code and we should retry after sometime.
                if(excp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetActiveWorkbook");
                }
            }
            catch(Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetActiveWorkbook from collection");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wins);
                IManUL.ComUtil.ComRelease(pvws);
                IManUL.ComUtil.ComRelease(wbs);
            }
            
            // ret is null on every path that reaches this line: nothing was found, or an exception
            // was caught before a workbook was assigned.
            IManUL.Log.Debug("Found no active workbook.");
            return ret;
        }

        /// <summary>
        /// Returns the active workbook's XlFileFormat as an int, or -1 when no normal workbook is
        /// open or a call fails. Because of the Count test, a workbook shown only in protected view
        /// with no normal workbook open gives -1, even though GetActiveWorkbook found it.
        /// </summary>
        internal static int GetActiveWorkbookFileFormat(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            int ret = -1;
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;

            try
            {
                wb = ExcelO15Patcher.GetActiveWorkbook(xlApp);
                wbs = (xlApp != null) ? xlApp.Workbooks : null;
                ret = ((wbs != null) && (wbs.Count > 0)) ? ExcelO15Patcher.GetWorkbookSavedFormat(xlApp, wb) : -1;
            }
            catch(System.Runtime.InteropServices.COMException excp)
            {
                // 0x8001010A - RPC_E_SERVERCALL_RETRYLATER
                // When xlApp is busy doing something else, and the automation call from our application happens at that time,
                // the app will respond with this error code and we should retry after sometime.
                if(excp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetActiveWorkbookFileFormat");
                }
            }
            catch(Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "GetActiveWorkbookFileFormat");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wb);
                IManUL.ComUtil.ComRelease(wbs);
            }

            return ret;
        }

        /// <summary>
        /// Returns the active workbook's full name and hands back the same workbook in fileObject,
        /// together with its ReadOnly flag. It returns an empty string when nothing is open
        /// (protected-view windows count), when IsOperatingInsideOtherContainer judges the workbook
        /// embedded, or on any exception, which is dropped without logging. The workbook given in
        /// fileObject is not released here and belongs to the caller.
        /// </summary>
        internal static string GetActiveWorkbookFullName(Microsoft.Office.Interop.Excel._Application xlApp, out bool isReadOnly, out object fileObject)
        {
            IManUL.Log.TraceEnter();
            fileObject = null;
            isReadOnly = false;

            Microsoft.Office.Interop.Excel.Workbook wb = null;
            try
            {
                // The count includes protected-view windows, so a file open only in protected view
                // is still reported.
                if (ExcelO15Patcher.GetWorkbookCount(xlApp, true, false, String.Empty) > 0)
                {
                    wb = GetActiveWorkbook(xlApp);
                    if ((wb != null) && (false == ExcelO15Patcher.IsOperatingInsideOtherContainer(xlApp, wb)))
                    {
                        fileObject = wb;
                        isReadOnly = wb.ReadOnly;
                        IManUL.Log.Debug(String.Format("return {0} : readonly is {1}", wb.FullName, wb.ReadOnly ? "true" : "false"));
                        return wb.FullName;
                    }
                }
            }
            catch
            {
            }

            IManUL.Log.TraceExit("return : null");
            return String.Empty;
        }

        /// <summary>
        /// Returns the active workbook's Name without its last extension. "Budget.2024.xlsx" gives
        /// "Budget.2024", "Book1" stays "Book1", and ".xlsx" stays whole because a dot at index 0
        /// is not cut. It returns empty when xlApp is null or no normal workbook is open. Only
        /// errors inside the inner try are caught and published; a failure reading xlApp.Workbooks
        /// leaves the method through the outer finally.
        /// </summary>
        internal static string GetActiveWorkbookNameWithoutExtension(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            IManUL.Log.TraceEnter();
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            try
            {
                if (xlApp != null)
                {
                    wbs = (xlApp != null) ? xlApp.Workbooks : null;
                    if ((wbs != null) && (wbs.Count > 0))
                    {
                        try
                        {
                            wb = ExcelO15Patcher.GetActiveWorkbook(xlApp);
                            if (wb != null)
                            { 
                                string name = wb.Name;
                                int lastIndex = name.LastIndexOf(".");
                                if (lastIndex > 0)
                                {
                                    name = name.Substring(0, lastIndex);
                                }
                                IManUL.Log.TraceExit(String.Format("return : {0}", name));
                                return name; 
                            }
                        }
                        catch(Exception excp)
                        {
                            IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "GetActiveWorkbookNameWithoutExtension");
                        }
                    }
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }
            IManUL.Log.TraceExit();
            return String.Empty; 
        }

        /// <summary>
        /// Suggests link text from the current selection. A single cell gives its displayed Text. A
        /// multi-cell Range gives the first cell's text when that is non-empty: A1:B3 with A1
        /// showing "Total" gives "Total"; otherwise the result is empty. boolShowDefaultLinkText
        /// becomes false only when the selection is not a Range, such as a chart or shape.
        /// Exceptions are swallowed, and whatever text had been found is returned.
        /// </summary>
        internal static String GetDocumentDefaultLinkText(Microsoft.Office.Interop.Excel._Application xlApp, out bool boolShowDefaultLinkText)
        {
            IManUL.Log.TraceEnter();
            boolShowDefaultLinkText = true;
            string ret = String.Empty;
            Microsoft.Office.Interop.Excel.Range selection = null;
            Microsoft.Office.Interop.Excel.Range selectedCells = null;
            try
            {
                object selectedItem = (xlApp == null) ? null : xlApp.Selection;

                selection = selectedItem as Microsoft.Office.Interop.Excel.Range;
                if (selection != null)
                {
                    selectedCells = selection.Cells;
                    if (selectedCells != null && selectedCells.Count == 1)
                    {
                        // Text is the cell's formatted display text rather than its underlying
                        // value, so a date cell yields the date as shown.
                        ret = (string)selection.Text;
                        boolShowDefaultLinkText = true;
                    }
                    else if (selectedCells != null)
                    {
                        // Indexing Cells with a single 1 picks the first cell of the selection;
                        // that cell is released as soon as its text is read.
                        Microsoft.Office.Interop.Excel.Range cell = selectedCells[1, Type.Missing] as Microsoft.Office.Interop.Excel.Range;
                        string cellStr = cell.Text as string;

                        IManUL.ComUtil.ComRelease(cell);

                        if (!String.IsNullOrEmpty(cellStr))
                        {
                            ret = cellStr;
                            boolShowDefaultLinkText = true;
                        }
                    }
                }
                else
                {
                    boolShowDefaultLinkText = false;
                }
            }
            catch
            {
            }
            finally
            {
                IManUL.ComUtil.ComRelease(selectedCells);
                IManUL.ComUtil.ComRelease(selection);
            }
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }

        /// <summary>
        /// Maps a Save As type position to an XlFileFormat value returned as int. For example, 13
        /// gives xlCSV and 2 gives xlExcel12, the binary xlsb slot. A position outside 0 to 23,
        /// such as 30, falls to default and gives xlOpenXMLWorkbook, the same as position 0.
        /// </summary>
        internal static int GetFileSaveFormat(int lSaveAsTypesIndex, string fileType)
        {
            IManUL.Log.TraceEnter();
            XlFileFormat ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
            switch ((ExcelO15Patcher.EnumXLSaveTypes)lSaveAsTypesIndex)
            {
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_WORKBOOK_12: // Standard xlsx format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_MACRO_WB_12: // Macro-enabled xlsm format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_BINARY_WB_12: // Excel Binary xlsb format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel12;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_WORKBOOK_97: // Excel 97-2003 xls format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_SINGLE_WEBPAGE: // Single file web page mhtml format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlWebArchive;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_HTML: // Web page html format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlHtml;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEMPLATE_12: // Template xltx format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLTemplate;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_MACRO_TEMPLATE_12: // Macro-enabled template xltm format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLTemplateMacroEnabled;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEMPLATE_97: // Excel 97-2003 template xlt format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlTemplate;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEXT: // txt format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlCurrentPlatformText;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_UNICODETEXT: // Unicode txt format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlUnicodeText;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_XML2003_12: // Excel 2003 xml xls format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlXMLSpreadsheet;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_EXCEL5: // Excel 5/95 xls format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_CSV: // csv format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlCSV;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEXT_PRINTER: // Formatted text (space delimited) prn format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlTextPrinter;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEXT_MAC: // Text (Macintosh) txt format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMac;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_TEXT_MSDOS: // Text (MS-DOS) txt format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlTextMSDOS;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_CSV_MAC: // CSV (Macintosh) csv format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMac;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_CSV_MSDOS: // CSV (MS-DOS) csv format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlCSVMSDOS;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_DIF: // dif format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlDIF;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_SYLK: // slk format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlSYLK;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_ADDIN_12: // Excel add-in xlam format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLAddIn;
                    break;
                case EnumXLSaveTypes.EXCEL2007FORMATINDEX_ADDIN_97: // Excel 97-2003 add-in xla format
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlAddIn;
                    break;
                case EnumXLSaveTypes.EXCEL_STRICT_OPENXML:
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLStrictWorkbook;
                    break;
                default:
                    ret = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
                    break;
            }
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return (int)ret;
        }

        /// <summary>
        /// Exports a workbook, its active sheet or the current selection to PDF or XPS with the
        /// settings in exportAsFixedFormatExcelParams, returning true once Excel's
        /// ExportAsFixedFormat call returns. A null workbook, null params or null OutputFileName
        /// throws inside the try, so it is published, shown in an error box and gives false. When
        /// the output name ends in .pdf or .xps, the export type is changed to match, and that
        /// change is written into the caller's params object.
        /// </summary>
        internal static bool ConvertDocumentWithParams(object objWorkbook, IExportAsFixedFormatExcelParams exportAsFixedFormatExcelParams)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            Microsoft.Office.Interop.Excel.Workbook excelWorkbook;
            string inputFileExt;
            Microsoft.Office.Interop.Excel.Worksheet worksheet;
            
            try
            {
                excelWorkbook = objWorkbook as Microsoft.Office.Interop.Excel.Workbook;
                if (excelWorkbook == null || exportAsFixedFormatExcelParams == null)
                {
                    throw new ArgumentNullException();
                }
                if (exportAsFixedFormatExcelParams.OutputFileName == null)
                {
                    throw new ArgumentOutOfRangeException("OutputFileName");
                }

                IManUL.Log.Debug(String.Format("ConvertDocumentWithParams::outputFileName: {0}, length: {1}", exportAsFixedFormatExcelParams.OutputFileName.ToString(),
                                                        exportAsFixedFormatExcelParams.OutputFileName.ToString().Length));

                // Path.GetExtension returns the extension with its dot, e.g. ".PDF". The dot is
                // trimmed and the comparisons ignore case, so "Report.PDF" matches the pdf
                // constant.
                inputFileExt = Path.GetExtension(exportAsFixedFormatExcelParams.OutputFileName?.ToString());
                if(!String.IsNullOrEmpty(inputFileExt))
                {
                    inputFileExt = inputFileExt.TrimStart(new char[]{'.' });
                }

                // The extension wins over the requested type: "out.xps" with ExportFormat set to
                // PDF is switched to XPS. Any other extension leaves ExportFormat as given.
                if((String.Compare(inputFileExt, XL_EXTENSION_XPS, StringComparison.OrdinalIgnoreCase) == 0) &&
                    (exportAsFixedFormatExcelParams.ExportFormat != Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypeXPS))
                {
                    exportAsFixedFormatExcelParams.ExportFormat = Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypeXPS;
                }
                else if((String.Compare(inputFileExt, XL_EXTENSION_PDF, StringComparison.OrdinalIgnoreCase) == 0) &&
                    (exportAsFixedFormatExcelParams.ExportFormat != Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF))
                {
                    exportAsFixedFormatExcelParams.ExportFormat = Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF;
                }

                IManUL.Log.Debug(String.Format(@"ExportFormat: {0}, Quality: {1}, IncludeDocProperties: {2}, IgnroePrintAreas: {3}",
                                    exportAsFixedFormatExcelParams.ExportFormat, exportAsFixedFormatExcelParams.Quality,
                                    exportAsFixedFormatExcelParams.IncludeDocProperties, exportAsFixedFormatExcelParams.IgnorePrintAreas));
                IManUL.Log.Debug(string.Format(@"From: {0}, To: {1}, FixedFormatExtClassPtr: {2}", exportAsFixedFormatExcelParams.From, exportAsFixedFormatExcelParams.To,
                                    exportAsFixedFormatExcelParams.FixedFormatExtClassPtr));

                // publishActiveSheets exports only the active sheet. The cast to Worksheet throws
                // if a chart sheet is active, and that ends in the general catch.
                if (exportAsFixedFormatExcelParams.PublishWhat == XlPublishWhat.publishActiveSheets)
                {
                    worksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkbook.ActiveSheet;
                    // Arguments follow ExportAsFixedFormat's order: type, file name, quality,
                    // document properties, ignore print areas, From and To pages, OpenAfterPublish
                    // (passed false) and the fixed-format extension pointer.
                    worksheet.ExportAsFixedFormat(exportAsFixedFormatExcelParams.ExportFormat, exportAsFixedFormatExcelParams.OutputFileName?.ToString(),
                            exportAsFixedFormatExcelParams.Quality, exportAsFixedFormatExcelParams.IncludeDocProperties,
                            exportAsFixedFormatExcelParams.IgnorePrintAreas, exportAsFixedFormatExcelParams.From, exportAsFixedFormatExcelParams.To, false,
                            exportAsFixedFormatExcelParams.FixedFormatExtClassPtr);
                    IManUL.ComUtil.ComRelease(worksheet);
                }
                else if(exportAsFixedFormatExcelParams.PublishWhat == XlPublishWhat.publishSelection)
                {
                    // Selection is untyped, so it is called through dynamic. It is read from the
                    // workbook's Application, which means the selection in whichever window is
                    // active in that Excel instance.
                    dynamic selection = excelWorkbook.Application.Selection;
                    selection.ExportAsFixedFormat(exportAsFixedFormatExcelParams.ExportFormat, exportAsFixedFormatExcelParams.OutputFileName?.ToString(),
                        exportAsFixedFormatExcelParams.Quality, exportAsFixedFormatExcelParams.IncludeDocProperties,
                        exportAsFixedFormatExcelParams.IgnorePrintAreas, exportAsFixedFormatExcelParams.From, exportAsFixedFormatExcelParams.To, false,
                        exportAsFixedFormatExcelParams.FixedFormatExtClassPtr);
                    IManUL.ComUtil.ComRelease(selection);
                }
                else
                {
                    // publishEntireWorkbook and any other PublishWhat value export the whole
                    // workbook.
                    excelWorkbook.ExportAsFixedFormat(exportAsFixedFormatExcelParams.ExportFormat, exportAsFixedFormatExcelParams.OutputFileName?.ToString(),
                        exportAsFixedFormatExcelParams.Quality, exportAsFixedFormatExcelParams.IncludeDocProperties,
                        exportAsFixedFormatExcelParams.IgnorePrintAreas, exportAsFixedFormatExcelParams.From, exportAsFixedFormatExcelParams.To, false,
                        exportAsFixedFormatExcelParams.FixedFormatExtClassPtr);
                }
                ret = true;
            }
            catch (COMException exc)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Document, exc, "ConvertDocumentWithParams");
                // The failed-or-cancelled code is published but shows no error box; other COM
                // errors show Excel's own message.
                if (exc.ErrorCode != ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(exc.Message, exc, "ExcelO15Patcher::ConvertDocumentWithParams");
                    }
                }
            }
            catch(Exception exc)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Document, exc, "ConvertDocumentWithParams");
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(exc, "ExcelO15Patcher::ConvertDocumentWithParams");
                }
            }
            IManUL.Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Builds the extension list indexed by format position. With b4Save true it returns 24
        /// entries that line up with EnumXLSaveTypes and GetFileSaveFormat: entry 13 is csv, and
        /// GetFileSaveFormat(13) is xlCSV. With b4Save false it returns 20 entries whose positions
        /// 10 to 12 and 15 to 19 hold a different set, so the two lists cannot be indexed
        /// interchangeably. Positions 0 to 9, 13 and 14 match in both.
        /// </summary>
        internal static string[] GetExcelExtensions(bool b4Save)
        {
            string[] sFileTypes = null;
            if (b4Save)
            {
                sFileTypes = new string[EXCEL2007FORMATCOUNT];
            }
            else
            {
                sFileTypes = new string[20];
            }

            //0. xlOpenXMLWorkbook
            sFileTypes[0] = XL_EXTENSION_WORKBOOK_12;
            //1. xlOpenXMLWorkbookMacroEnabled
            sFileTypes[1] = XL_EXTENSION_MACRO_WB_12;
            //2. xlExcel12
            sFileTypes[2] = XL_EXTENSION_BINARY_WB_12;
            //3. xlExcel8 
            sFileTypes[3] = XL_EXTENSION_WORKBOOK_97;
            //4. xlWebArchive
            sFileTypes[4] = XL_EXTENSION_SINGLE_WEBPAGE;
            //5. xlHtml
            sFileTypes[5] = XL_EXTENSION_HTML;
            //6. xlOpenXMLTemplate
            sFileTypes[6] = XL_EXTENSION_TEMPLATE_12;
            //7. xlOpenXMLTemplateMacroEnabled
            sFileTypes[7] = XL_EXTENSION_MACRO_TEMPLATE_12;
            //8. xlTemplate
            sFileTypes[8] = XL_EXTENSION_TEMPLATE_97;
            //9. xlCurrentPlatformText
            sFileTypes[9] = XL_EXTENSION_TEXT;

            if (b4Save)
            {
                //10. xlUnicodeText
                sFileTypes[10] = XL_EXTENSION_UNICODETEXT;
                //11. xlXMLSpreadsheet
                sFileTypes[11] = XL_EXTENSION_XML2003_12;
                //12. xlExcel5
                sFileTypes[12] = XL_EXTENSION_EXCEL5;
            }
            else
            {
                //10. xlOpenDocumentSpreadsheet
                sFileTypes[10] = "odc";
                //11. xlOpenDocumentSpreadsheetTemplate
                sFileTypes[11] = "ods";
                //12. xlWorkbookNormal
                sFileTypes[12] = "xlm";
            }

            //13. xlCSV
            sFileTypes[13] = XL_EXTENSION_CSV;
            //14. xlTextPrinter
            sFileTypes[14] = XL_EXTENSION_TEXT_PRINTER;

            if (b4Save)
            {
                //15. xlTextMac
                sFileTypes[15] = XL_EXTENSION_TEXT_MAC;
                //16. xlMSDOSText
                sFileTypes[16] = XL_EXTENSION_TEXT_MSDOS;
                //17. xlCSVMac
                sFileTypes[17] = XL_EXTENSION_CSV_MAC;
                //18. xlCSVMSDOS
                sFileTypes[18] = XL_EXTENSION_CSV_MSDOS;
                //19. xlDIF
                sFileTypes[19] = XL_EXTENSION_DIF;
                //20. xlSYLK
                sFileTypes[20] = XL_EXTENSION_SYLK;
                //21. xlOpenXMLAddIn
                sFileTypes[21] = XL_EXTENSION_ADDIN_12;
                //22. xlAddIn
                sFileTypes[22] = XL_EXTENSION_ADDIN_97;
                //23. xlOpenXMLStrictWorkbook
                sFileTypes[23] = XL_EXTENSION_WORKBOOK_12;
            }
            else
            {
                //15. xlAddIn
                sFileTypes[15] = XL_EXTENSION_ADDIN_12;
                //16. xlAddIn
                sFileTypes[16] = XL_EXTENSION_ADDIN_97;
                //17. xlWorkbookNormal
                sFileTypes[17] = "xlw";
                //18. xlDIF
                sFileTypes[18] = XL_EXTENSION_DIF;
                //19. xlSYLK
                sFileTypes[19] = XL_EXTENSION_SYLK;
            }
            return sFileTypes;
        }

        /// <summary>
        /// Each call builds a new options control around a fresh ExportExcelParameters; nothing is
        /// cached between calls.
        /// </summary>
        internal static IManIS.IExportOptionsControl GetExportOptionsControl()
        {
            return new ExcelExportOptionsCntrl(new ExportExcelParameters());
        }

        /// <summary>
        /// Finds an open workbook whose FullName equals fileName, ignoring case. Protected-view
        /// windows are searched first, then normal workbooks, and the match is returned without
        /// being released. It returns null when nothing matches or an argument is empty. There is
        /// no catch, so COM errors reach the caller once the finally has released the collections.
        /// </summary>
        internal static Object GetOfficeObjectByFileName(Microsoft.Office.Interop.Excel._Application xlApp, string fileName)
        {
            if(String.IsNullOrEmpty(fileName) || xlApp == null)
            {
                return null;
            }

            IManUL.Log.TraceEnter();

            Microsoft.Office.Interop.Excel.Workbooks wbks = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;

            try
            {
                pvws = xlApp.ProtectedViewWindows;
                foreach (Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw in pvws)
                {
                    Microsoft.Office.Interop.Excel.Workbook workBook = pvw?.Workbook;
                    // The match is textual: "C:\Data\a.xlsx" equals "c:\data\A.XLSX", but a
                    // relative path or a differently spelled route to the same folder does not.
                    if (workBook != null && string.Compare(workBook.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        IManUL.Log.TraceExit(String.Format("fileName : {0}, return : valid object", fileName));
                        
                        return workBook;
                    }
                    IManUL.ComUtil.ComRelease(workBook);
                    IManUL.ComUtil.ComRelease(pvw);
                }

                wbks = xlApp.Workbooks;
                foreach(Microsoft.Office.Interop.Excel.Workbook wb in wbks)
                {
                    if(string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        IManUL.Log.TraceExit(String.Format("fileName : {0}, return : valid object", fileName));
                        
                        return wb;
                    }
                    IManUL.ComUtil.ComRelease(wb);
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbks);
                IManUL.ComUtil.ComRelease(pvws);
            }
            
            IManUL.Log.TraceExit(String.Format("fileName : {0}, return : null", fileName));
            return null;
        }
        /// <summary>
        /// Counts normal workbooks and, when includeProtectedFile is true, adds protected-view
        /// windows: two workbooks plus one protected-view window give 3, or 2 without the flag.
        /// With a zero count, showUI true and a non-empty message, NoDocumentOpenedMeg is shown
        /// with the localized workbook word as {0}. If a call fails part way, the count gathered so
        /// far is returned: 2 when Workbooks.Count succeeded but reading ProtectedViewWindows
        /// threw.
        /// </summary>
        internal static int GetWorkbookCount(Microsoft.Office.Interop.Excel._Application xlApp, bool includeProtectedFile, bool showUI, string NoDocumentOpenedMeg)
        {
            IManUL.Log.TraceEnter();
            int ret = 0;
            if (xlApp == null)
            {
                return ret;
            }
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            try
            {
                wbs = xlApp.Workbooks;
                ret = wbs.Count;
                if (includeProtectedFile)
                {
                    pvws = xlApp.ProtectedViewWindows;
                    ret += pvws.Count;
                }
                if (ret == 0 && showUI && !String.IsNullOrEmpty(NoDocumentOpenedMeg))
                {
                    IManWINS.iwMessageBox.Show(String.Format(NoDocumentOpenedMeg, IManCommon.Properties.LocalizableResources.IDS_WORKBOOK), IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (System.Runtime.InteropServices.COMException excp)
            {
                // 0x8001010A - RPC_E_SERVERCALL_RETRYLATER
                // When Excel is busy doing something else, and the automation call from our application happens at that time,
                // Excel responds with this error code and we should retry after sometime.
                if (excp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetWorkbookCount");
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetWorkbookCount");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(pvws);
                IManUL.ComUtil.ComRelease(wbs);
            }
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Runs the same two-stage search as GetOfficeObjectByFileName, typed as Workbook.
        /// Protected-view windows come first, and normal workbooks are searched only if none
        /// matched, comparing FullName with case ignored. The match is returned unreleased for the
        /// caller, and no exception is caught here.
        /// </summary>
        internal static Microsoft.Office.Interop.Excel.Workbook GetWorkbookByName(Microsoft.Office.Interop.Excel._Application xlApp, string fileName)
        {
            if ((xlApp == null) || (String.IsNullOrEmpty(fileName)))
            {
                return null;
            }
            
            IManUL.Log.TraceEnter();
            
            Microsoft.Office.Interop.Excel.Workbook ret = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            
            try
            {
                pvws = xlApp.ProtectedViewWindows;
                foreach (Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw in pvws)
                {
                    Microsoft.Office.Interop.Excel.Workbook wb = (pvw != null) ? pvw.Workbook : null;
                    if ((wb != null) && (string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        ret = wb;
                        break;
                    }
                    IManUL.ComUtil.ComRelease(wb);
                    IManUL.ComUtil.ComRelease(pvw);
                }
                if (ret == null)
                {
                    wbs = xlApp.Workbooks;
                    if( ( wbs != null ) && (wbs.Count > 0))
                    {
                        foreach(Microsoft.Office.Interop.Excel.Workbook wb in wbs)
                        {
                            if( (wb != null) && ( string.Compare(wb.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0 ) )
                            {
                                ret = wb;
                                break;
                            }
                            else
                            {
                                IManUL.ComUtil.ComRelease(wb);
                            }
                        }
                    }
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(pvws);
                IManUL.ComUtil.ComRelease(wbs);
            }
            
            IManUL.Log.TraceExit();
            return ret;
        }
        /// <summary>
        /// Returns oFile's FullName when oFile is a Workbook and Excel reports at least one
        /// workbook or protected-view window, otherwise empty. Because of the count check, the name
        /// is not read when nothing is open. COM errors other than the busy-server code are
        /// published.
        /// </summary>
        internal static string GetWorkbookFullName(Microsoft.Office.Interop.Excel._Application xlApp, object oFile)
        {
            IManUL.Log.TraceEnter();
            string ret = String.Empty;
            try
            {
                if (ExcelO15Patcher.GetWorkbookCount(xlApp, true, false, String.Empty) > 0)
                {
                    Microsoft.Office.Interop.Excel.Workbook wb = oFile as Microsoft.Office.Interop.Excel.Workbook;
                    if (wb != null)
                    {
                        ret = wb.FullName;
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException excp)
            {
                // 0x8001010A - RPC_E_SERVERCALL_RETRYLATER
                //When Excel is busy doing something else, and the automation call from our application happens at that time,
                //Excel responds with this error code and we should retry after sometime.
                if (excp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "GetWorkbookFullName");
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, string.Empty);
            }

            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Returns the workbook's XlFileFormat as an int. It returns -1 when xlApp or oFile is null
        /// or no normal workbook is open. When workbooks are open but oFile is not a Workbook, the
        /// starting value xlWorkbookNormal is converted and returned. No exception is caught here.
        /// </summary>
        internal static int GetWorkbookSavedFormat(Microsoft.Office.Interop.Excel._Application xlApp, object oFile)
        {
            IManUL.Log.TraceEnter();
            int ret = -1;
            if ((xlApp == null) || (oFile == null))
            {
                IManUL.Log.TraceExit();
                return ret;
            }

            Microsoft.Office.Interop.Excel.Workbooks wbs = ( xlApp != null ) ? xlApp.Workbooks : null;
            if ((wbs != null) && (wbs.Count > 0))
            {
                XlFileFormat format = XlFileFormat.xlWorkbookNormal;
                Microsoft.Office.Interop.Excel.Workbook workbook = oFile as Microsoft.Office.Interop.Excel.Workbook;
                if (workbook != null)
                {
                    format = workbook.FileFormat;
                    IManUL.Log.Debug("fileName : " + workbook.FullName + ", " + "format : " + format.ToString());
                }
                // Convert.ChangeType turns the enum into its underlying int value.
                ret = (int)Convert.ChangeType(format, typeof(int));
                IManUL.ComUtil.ComRelease(wbs);
            }

            IManUL.Log.TraceExit();
            return ret;
        }
        /// <summary>
        /// True when objDocument is the workbook GetActiveWorkbook returns, so a document in the
        /// active protected-view window also counts once a normal workbook is open. The == compares
        /// the two interop references, not names. Null arguments or no open normal workbook give
        /// false, and exceptions are not caught.
        /// </summary>
        internal static Boolean IsActiveDocument(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            if (xlApp == null || objDocument == null)
            {
                IManUL.Log.TraceExit();
                return ret;
            }
            Microsoft.Office.Interop.Excel.Workbooks wbs = xlApp.Workbooks;
            if (null != wbs && wbs.Count > 0)
            {
                Microsoft.Office.Interop.Excel.Workbook pItem = GetActiveWorkbook(xlApp);
                Microsoft.Office.Interop.Excel.Workbook objWb = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                if (objWb != null && pItem == objWb)
                {
                    ret = true;
                }
                IManUL.ComUtil.ComRelease(pItem);
            }
            IManUL.ComUtil.ComRelease(wbs);
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }

        /// <summary>
        /// True as soon as one normal workbook counts as new or checked out according to
        /// BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile, judged from its full name and its
        /// ReadOnly and Saved flags; the loop stops there. Protected-view windows are not examined.
        /// An error before a match gives false, and the busy-server code is left unlogged.
        /// </summary>
        internal static Boolean IsAnyCheckedoutdaldaTiaFiles(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            try
            {
                if (xlApp == null)
                {
                    // Returning inside try still runs the finally, where wbs is still null.
                    return ret;
                }

                wbs = xlApp.Workbooks;
                if ((wbs != null) && (wbs.Count > 0))
                {
                    foreach(Microsoft.Office.Interop.Excel.Workbook wb in wbs)
                    {
                        if (BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile(ExcelO15Patcher.GetWorkbookFullName(xlApp, wb), wb.ReadOnly, wb.Saved))
                        {
                            ret = true;
                            IManUL.ComUtil.ComRelease(wb);
                            break;
                        }
                        IManUL.ComUtil.ComRelease(wb);
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException excp)
            {
                // 0x8001010A - RPC_E_SERVERCALL_RETRYLATER
                // When Excel is busy doing something else, and the automation call from our application happens at that time,
                // Excel responds with this error code and we should retry after sometime.
                if (excp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "IsAnydaldaTiaFiles");
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "IsAnydaldaTiaFiles");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// False for anything that is not a Workbook, including null.
        /// </summary>
        internal static Boolean IsWorkbookReadOnly(object objDocument)
        {
            Microsoft.Office.Interop.Excel.Workbook workbook = objDocument as Microsoft.Office.Interop.Excel.Workbook;
            return (workbook != null) && workbook.ReadOnly;
        }
        /// <summary>
        /// False when either argument is null, and true when no normal workbook is open, since
        /// nothing is left unsaved. Otherwise it returns the workbook's Saved flag, or false when
        /// oFile is not a Workbook. Exceptions reach the caller once Workbooks has been released.
        /// </summary>
        internal static Boolean IsFileSaved(Microsoft.Office.Interop.Excel._Application xlApp, object oFile)
        {
 
            if ((xlApp == null) || (oFile == null))
            {
                return false;
            }
            
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            
            try
           { 
                wbs = xlApp.Workbooks;
                if ((wbs.Count == 0) || (oFile == null))
                {
                    return true;
                }

                IManUL.Log.TraceEnter();
                bool ret = false;
                Microsoft.Office.Interop.Excel.Workbook wb = oFile as Microsoft.Office.Interop.Excel.Workbook;
                if (wb != null)
                {
                    ret = wb.Saved;
                }
                IManUL.Log.TraceExit("return : " + ret.ToString());
                return ret;
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }
        }
        /// <summary>
        /// True when the workbook runs in-place, or when the localized IDS_WORKSHEETIN text is
        /// found in its Name starting at index 1, the second character. A match at index 0 or later
        /// than index 1 gives false. A null Name also gives false, because the null-conditional
        /// result is compared with 1. No exception is caught.
        /// </summary>
        internal static Boolean IsOperatingInsideOtherContainer(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument)
        {
            Microsoft.Office.Interop.Excel.Workbook pItem = objDocument as Microsoft.Office.Interop.Excel.Workbook;

            if ((pItem == null) || (xlApp == null))
            {
                return false;
            }
            else
            {
                if (pItem.IsInplace)
                {
                    return true;
                }
                if (pItem.Name?.IndexOf(IManCommon.Properties.LocalizableResources.IDS_WORKSHEETIN) == 1)
                {
                    return true;
                }
                return false;

            }
        }
        /// <summary>
        /// True when Excel reports an active protected-view window. A null xlApp yields null
        /// through ?. and so false; exceptions are published and also give false.
        /// </summary>
        internal static Boolean IsProtectedViewActivated(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            bool ret = false;
            IManUL.Log.TraceEnter();
            
            Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw = null;
            try
            {
                pvw = xlApp?.ActiveProtectedViewWindow;
                if(pvw != null)
                {
                    ret = true;
                }
            }
            catch(Exception exceptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, exceptn, "IsProtectedViewActivated");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(pvw);
            }
            
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// True when the given workbook, or the active one when oFile is not a Workbook, is open in
        /// one of Excel's protected-view windows, matched by FullName with case ignored. A workbook
        /// fetched here is released afterwards; one passed in is left to the caller. Errors,
        /// including a null xlApp with a workbook passed in, are published and give false unless a
        /// match was already found.
        /// </summary>
        internal static Boolean IsWorkbookProtected(Microsoft.Office.Interop.Excel._Application xlApp, object oFile)
        {
            bool ret = false;
            IManUL.Log.TraceEnter();
            bool freeActive = false;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            try
            {
                Microsoft.Office.Interop.Excel.Workbook wb = oFile as Microsoft.Office.Interop.Excel.Workbook;
                if (wb == null)
                {
                    freeActive = true;
                    wb = GetActiveWorkbook(xlApp);
                }
                if (wb == null)
                {
                    IManUL.Log.TraceExit();
                    return false;
                }
                pvws = xlApp.ProtectedViewWindows;
                foreach(Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw in pvws)
                {
                    Microsoft.Office.Interop.Excel.Workbook workBook = (pvw != null) ? pvw.Workbook : null;
                    if (workBook != null && string.Compare(workBook.FullName, wb.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ret = true;
                        IManUL.ComUtil.ComRelease(workBook);
                        IManUL.ComUtil.ComRelease(pvw);
                        break;
                    }
                    IManUL.ComUtil.ComRelease(workBook);
                    IManUL.ComUtil.ComRelease(pvw);
                }
                if (freeActive)
                {
                    IManUL.ComUtil.ComRelease(wb);
                }
            }
            catch(Exception exceptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, exceptn, "IsProtectedViewActivated");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(pvws);
            }
            
            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Decides whether a save may go ahead. In protected view it returns true only when UI is
        /// true, the user picks OK and EnableSaving switches the window to editing; with UI false
        /// it returns false without a prompt. Outside protected view it needs at least one normal
        /// workbook, and with UI true it reports a missing document. No exception is caught.
        /// </summary>
        internal static Boolean IsSaveAllowed(Microsoft.Office.Interop.Excel._Application xlApp, Boolean UI)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;

            if (xlApp == null)
            {
                IManUL.Log.TraceExit();
                return ret;
            }

            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            try
            { 
                if (IsProtectedViewActivated(xlApp))
                {
                    if (UI)
                    {
                        // The && short-circuits, so EnableSaving runs only after the user has
                        // picked OK.
                        if ((IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.IDS_PROTECTEDVIEW_SAVE,
                            IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK) &&
                            ExcelO15Patcher.EnableSaving(xlApp))
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    wbs = xlApp.Workbooks;
                    if( ( wbs != null ) && ( wbs.Count > 0 ) )
                    {
                        ret = true;
                    }
                    else if (UI)
                    {
                        IManWINS.iwMessageBox.Show(String.Format(IManCommon.Properties.LocalizableResources.IDS_NO_ACTIVE_DOCUMENT_SAVE, IManCommon.Properties.LocalizableResources.IDS_WORKBOOK),
                                                                    IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }

            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Reads the built-in "Last save time" document property through a dynamic indexer and
        /// parses its text with DateTime.TryParse under the current culture. It returns
        /// DateTime.MinValue for null arguments, a non-workbook, a null value, text that does not
        /// parse, or an error.
        /// </summary>
        internal static DateTime GetLastSaveTime(Microsoft.Office.Interop.Excel.Application xlApp, object oDocument)
        {
            DateTime ret = DateTime.MinValue;
            if ((xlApp == null) || (oDocument == null))
            {
                return ret;
            }
            Microsoft.Office.Interop.Excel.Workbook wb = oDocument as Microsoft.Office.Interop.Excel.Workbook;
            if (wb == null)
            {
                return ret;
            }
            // The reading of BuiltinDocumentProperties will mark the Saved proeprty of the file as false.
            bool savedFlag = wb.Saved;
            object builtInProperties = null;
            try
            {
                builtInProperties = wb.BuiltinDocumentProperties;
                if (builtInProperties != null)
                {
                    string propValue = ((dynamic)builtInProperties)["Last save time"]?.Value.ToString();
                    // On failure TryParse writes DateTime.MinValue into ret, so a bad value gives
                    // the same result as no value.
                    DateTime.TryParse(propValue, out ret);
                }
            }
            catch(Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "GetLastSaveTime");
            }
            finally
            {
                // Restoring in the finally puts Saved back even when the property read throws; the
                // comparison skips the write when nothing changed.
                if (wb.Saved != savedFlag)
                {
                    wb.Saved = savedFlag;
                }
                IManUL.ComUtil.ComRelease(builtInProperties);
            }

            return ret;
        }

        /// <summary>
        /// Walks Excel's COM add-ins and returns the Object exposed by the add-in whose ProgId
        /// equals the fixed string below, or null when none matches. Non-matching add-ins are
        /// released as the loop goes. A null xlApp or a COM error reaches the caller.
        /// </summary>
        internal static object GetWrapCommandManager(Microsoft.Office.Interop.Excel.Application xlApp)
        {
            object ret = null;

            COMAddIns olAddIns = null;
            try
            {
                olAddIns = xlApp.COMAddIns;
                foreach(COMAddIn addIn in olAddIns)
                {
                    if(addIn.ProgId == "daldaTia.ExcelVstoAddIn.15")
                    {
                        ret = addIn.Object;
                        break;
                    }
                    IManUL.ComUtil.ComRelease(addIn);
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(olAddIns);
            }

            return ret;
        }

        /// <summary>
        /// Calls Edit on the active protected-view window, which reopens that workbook for editing,
        /// and returns true once the call returns. Both Edit arguments, the write-reservation
        /// password and update-links, are left to Excel. No active window, a null xlApp or any
        /// exception gives false, and the exception is dropped without logging.
        /// </summary>
        internal static Boolean EnableSaving(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;

            Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw = null;
            try
            {
                pvw = xlApp?.ActiveProtectedViewWindow;
                if(pvw != null)
                {
                    object missing = System.Type.Missing;
                    pvw.Edit(missing, missing);
                    ret = true;
                }
            }
            catch
            {
               
            }
            finally
            {
                IManUL.ComUtil.ComRelease(pvw);
            }

            IManUL.Log.TraceExit(String.Format("return : {0}", ret));
            return ret;
        }
        /// <summary>
        /// Sets the title shown for a workbook's window. The workbook comes from objDocument, else
        /// from a lookup by fileName, else the active one; none gives false. A workbook open in
        /// protected view gets the caption plus the localized protected-view marker. Otherwise,
        /// with Excel visible and a normal workbook open, the caption (defaulting to the workbook
        /// Name) gets read-only and compatibility markers, is cut to 200 characters, and goes to
        /// the same workbook's active protected-view window or its first window. The result says
        /// whether a window was found; a null xlApp throws.
        /// </summary>
        internal static Boolean UpdateWindowCaption(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument, string fileName, string caption)
        {
            if(xlApp == null)
            {
                throw new ArgumentNullException();
            }
            bool found = false;
            bool orgSaved = true;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindow activePvw = null;
            Microsoft.Office.Interop.Excel.Workbook activeWb = null;
            Microsoft.Office.Interop.Excel.Windows wins = null;
            Microsoft.Office.Interop.Excel.Window win = null;

            Microsoft.Office.Interop.Excel.Workbook wb = objDocument as Microsoft.Office.Interop.Excel.Workbook;
            bool localWb = false;
            try
            {
                if(wb == null)
                {
                    wb = GetWorkbookByName(xlApp, fileName);
                    // localWb is set before it is known whether the lookup succeeded. It matters
                    // only once a workbook is in hand, and then it marks that this method, not the
                    // caller, owns that workbook.
                    localWb = true;
                }
                if(wb == null)
                {
                    wb = GetActiveWorkbook(xlApp);
                    if (wb != null)
                    {
                        localWb = true;
                    }
                }
                if(wb == null)
                {
                    return false;
                }
                // Saved is captured here and put back below, so the caption changes leave the
                // unsaved-changes flag as it was.
                orgSaved = wb.Saved;

                pvws = xlApp.ProtectedViewWindows;
                foreach(Microsoft.Office.Interop.Excel.ProtectedViewWindow pvw in pvws)
                {
                    Microsoft.Office.Interop.Excel.Workbook wbIns = pvw.Workbook;
                    // The == compares the interop references of the window's workbook and wb.
                    if(wbIns == wb)
                    {
                        // The caption is written only when FullName equals fileName exactly, with
                        // case counted. found is set either way, so the normal-window branch below
                        // is skipped for this workbook.
                        if(wb.FullName == fileName)
                        {
                            pvw.Caption = String.Format(@"{0} [{1}]", caption, IManCommon.Properties.LocalizableResources.IDS_PROTECTED_VIEW);
                        }
                        found = true;
                        IManUL.ComUtil.ComRelease(wbIns);
                        IManUL.ComUtil.ComRelease(pvw);
                        break;
                    }
                    IManUL.ComUtil.ComRelease(wbIns);
                    IManUL.ComUtil.ComRelease(pvw);
                }

                if (!found)
                {
                    wbs = xlApp.Workbooks;
                    // Captions change only while Excel is visible and at least one normal workbook
                    // is open; otherwise found stays false.
                    if((wbs != null) && (wbs.Count > 0) && (xlApp.Visible))
                    {
                        if(String.IsNullOrEmpty(caption))
                        {
                            caption = wb.Name;
                        }
                        activePvw = xlApp.ActiveProtectedViewWindow;
                        // The read-only marker is added only when no protected-view window is
                        // active.
                        if((activePvw == null) && (wb.ReadOnly))
                        {
                            caption = String.Format(@"{0} [{1}]", caption, IManCommon.Properties.LocalizableResources.IDS_READ_ONLY);
                        }
                        if(wb.Excel8CompatibilityMode)
                        {
                            caption = String.Format(@"{0} [{1}]", caption, IManCommon.Properties.LocalizableResources.COMPATIBILITY_MODE);
                        }

                        // The cut comes after the markers are appended, so a long caption can lose
                        // them. A 195-character caption plus a 12-character marker suffix is 207
                        // long and is cut to 200, dropping the end of the marker.
                        if(caption.Length > 200)
                        {
                            caption = caption.Substring(0, 200);
                        }

                        // If the active protected-view window shows this same workbook, its
                        // caption is set instead of a normal window's.
                        if((activePvw != null) && (activePvw.Visible))
                        {
                            activeWb = activePvw.Workbook;
                            if (activeWb == wb)
                            {
                                if (wb.FullName == fileName)
                                {
                                    activePvw.Caption = caption;
                                }
                                found = true;
                            }
                        }
                        if(!found && (wb.FullName == fileName))
                        {
                            wins = wb.Windows;
                            // wins[1] is the workbook's first window, since Windows is indexed
                            // from 1.
                            if((wins.Count > 0) || (wb.IsAddin))
                            {
                                win = wins[1];
                                win.Caption = caption;
                                IManUL.ComUtil.ComRelease(win);
                                found = true;
                            }
                        }
                    }
                }

                if(wb.Saved != orgSaved)
                {
                    wb.Saved = orgSaved;
                }
                // Only a workbook fetched here is released; one passed in belongs to the caller.
                if (localWb)
                {
                    IManUL.ComUtil.ComRelease(wb);
                }
            }
            catch(Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "UpdateWindowCaption");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(activeWb);
                IManUL.ComUtil.ComRelease(activePvw);
                IManUL.ComUtil.ComRelease(pvws);
                IManUL.ComUtil.ComRelease(wbs);
                IManUL.ComUtil.ComRelease(wins);
            }

            return found;
        }
        /// <summary>
        /// For InsertFile, inserts an image file into the active sheet through the clipboard; other
        /// operations do nothing. It gives false when wsFile or xlApp is null, no normal workbook
        /// is open, the file is missing, or it cannot be loaded as an image. Failures while pasting
        /// are published and shown in an error box.
        /// </summary>
        internal static Boolean InsertPicture(Microsoft.Office.Interop.Excel._Application xlApp, Com.daldaTia.IWAddinInterfaces.IWAddinFile wsFile, IManIS.IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            if (null == wsFile || (xlApp == null))
            {
                return false;
            }
            
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            
            try
            {
                wbs = xlApp.Workbooks;
                if( ( wbs != null) && (wbs.Count == 0))
                {
                    return false;
                }
               
                if (IManUL.FileUtil.FileExists(wsFile.FullName) == IManUL.FileUtil.FileExistResult.fileExisted)
                {
                    try
                    {
                        if (enumAttemptFileOperation == IManIS.IWEnumAttemptFileOperation.InsertFile)
                        {
                            object paramObj = true;
                            Image im = null;
                            try
                            {
                                // Image.FromFile doubles as the format check: any load failure
                                // shows the not-a-picture message and returns false.
                                im = Image.FromFile(wsFile.FullName);
                            }
                            catch
                            {
                                IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.IDS_NOTAPICTURE,
                                                    IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                return false;
                            }
                            // The image goes onto the clipboard, replacing whatever the user had
                            // there, and the clipboard is cleared again after pasting.
                            Clipboard.SetDataObject(im);
                            // selecteCell is the active sheet itself, not a cell. Paste with both
                            // arguments omitted pastes at the sheet's current selection, and
                            // Select(true) then selects the sheet, replacing the current sheet
                            // selection.
                            dynamic activeWorksheet = xlApp.ActiveSheet;
                            dynamic selecteCell = activeWorksheet;
                            if (selecteCell != null)
                            {
                                selecteCell.Paste(missing, missing);
                            }
                            selecteCell = activeWorksheet;
                            if (selecteCell != null)
                            {
                                selecteCell.Select(paramObj);
                            }
                            // Clear runs before Dispose, so the clipboard no longer offers the
                            // image object that is about to be disposed.
                            Clipboard.Clear();
                            im.Dispose();
                            IManUL.ComUtil.ComRelease(activeWorksheet);
                        }

                    }
                    catch (Exception ex)
                    {
                        IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, ex, String.Empty);
                        using (new IManUL.EnableThemingInScope(true))
                        {
                            IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_INSERTPICTURE, wsFile.FullName), ex);
                        }
                    }

                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }
           


            return false;
        }
        /// <summary>
        /// True when the workbook reports a non-null Container, meaning another application's
        /// document hosts it. A non-workbook or any exception gives false.
        /// </summary>
        internal static Boolean IsWbInContainer(object objDocument)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Workbook pItem = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                if (pItem != null)
                {
                    // refrain from calling IsInplace property since it might pop-up dialog regarding security warning
                    object container = null;
                    container = pItem.Container;
                    if (container != null)
                    {
                        IManUL.ComUtil.ComRelease(container);
                        return true;
                    }
                }
            }
            catch 
            {
            }
            return false;
        }
        /// <summary>
        /// True when the workbook is in-place, is named exactly "Object", or reports a container
        /// through IsWbInContainer. Failing those, WExcelDocument.IsOLEClient decides. The tests
        /// are joined by ||, so later ones run only when the earlier ones are false. Null arguments
        /// or any exception give false.
        /// </summary>
        public static bool IsEmbedded(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Workbook pItem = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                if ((xlApp != null) && (pItem != null))
                {
                    if (pItem.IsInplace || pItem.Name == "Object" || IsWbInContainer(pItem))
                    {
                        return true;
                    }
                    else
                    {
                        return WExcelDocument.IsOLEClient(pItem);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// True only for a Workbook whose IsInplace is set; a non-workbook or an exception gives
        /// false.
        /// </summary>
        internal static Boolean IsInPlace(object objDocument)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Workbook pItem = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                return ((pItem != null) && (pItem.IsInplace));
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a hyperlink to wsFile.LinkedTarget for the link-type operations. With a Range
        /// selected, the link is anchored on it, with the target as screen tip and LinkDisplayText,
        /// when set, as the displayed text. With a chart or shape selected, the link is anchored on
        /// the matching shape of the active sheet, with wsFile.Name as screen tip. True means the
        /// try block completed, even if no anchor was found. A null wsFile, an empty target, no
        /// open workbook, or an error (published and shown) gives false.
        /// </summary>
        internal static Boolean InsertHyperLink(Microsoft.Office.Interop.Excel._Application xlApp, Com.daldaTia.IWAddinInterfaces.IWAddinFile wsFile, IManIS.IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            if (null == wsFile)
            {
                return false;
            }

            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            object activeWorksheet = null;
            Microsoft.Office.Interop.Excel.Range selection = null;
            object hyperLink = null;
            object objSelection = null;
            object charthLinkRange = null;
            object shapes = null;
            Microsoft.Office.Interop.Excel.Chart xlActiveChart = null;
            object wsSelectionName = null;
            // An empty target skips all Excel work and returns false.
            if ((String.IsNullOrEmpty(wsFile.LinkedTarget) == false))
            {
                try
                {
                    wbs = xlApp.Workbooks;
                    if (wbs.Count == 0)
                    {
                        return false;
                    }

                    // The insert-hyperlink command hands on its web-link operation (as PowerPoint's patcher takes it).
                    if (enumAttemptFileOperation == IManIS.IWEnumAttemptFileOperation.iwsrtid_InsertWebLink) enumAttemptFileOperation = IManIS.IWEnumAttemptFileOperation.InsertLink;

                    // Only these three operations, after the web-link mapping above, add a link.
                    if (enumAttemptFileOperation == IManIS.IWEnumAttemptFileOperation.InsertLink ||
                        enumAttemptFileOperation == IManIS.IWEnumAttemptFileOperation.InsertXlCharts ||
                         enumAttemptFileOperation == IManIS.IWEnumAttemptFileOperation.InsertPictureAsLink)
                    {

                        activeWorksheet = xlApp.ActiveSheet;
                        selection = xlApp.Selection as Microsoft.Office.Interop.Excel.Range;
                        if ((activeWorksheet != null) && (selection != null))
                        {
                            // Hyperlinks.Add takes Anchor, Address, SubAddress, ScreenTip and
                            // TextToDisplay in that order. location is the TextToDisplay argument,
                            // and Type.Missing there leaves the display text to Excel.
                            object location = (string.IsNullOrEmpty(wsFile.LinkDisplayText)) ? System.Type.Missing : wsFile.LinkDisplayText;
                            hyperLink = ((dynamic)activeWorksheet).Hyperlinks;
                            if (hyperLink != null)
                            {
                                ((dynamic)hyperLink).Add(selection, wsFile.LinkedTarget, missing, wsFile.LinkedTarget, location);
                            }
                        }
                        else
                        {
                            // A non-Range selection is read untyped. Its Name comes through late
                            // binding, and any failure leaves the name null.
                            objSelection = xlApp.Selection;
                            try
                            {
                                wsSelectionName = objSelection?.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty,
                                                                    null,
                                                                    objSelection,
                                                                    null);
                            }
                            catch { }
                            if (wsSelectionName != null)
                            {
                                string strName = wsSelectionName.ToString();
                                // Shapes is read only when there is an active sheet. The lookup
                                // below runs when the name is non-empty and the sheet has at least
                                // one shape.
                                shapes = (activeWorksheet == null) ? null : ((dynamic)activeWorksheet).Shapes;

                                //A new chart is being created, handled by hyperlink
                                if (!string.IsNullOrEmpty(strName) && ((dynamic)shapes)?.Count > 0)
                                {
                                    //try to select the Chart as it is already created
                                    try
                                    {
                                        // Shapes.Item throws when no shape has that name; the
                                        // catch leaves the anchor null so the chart-name fallback
                                        // can run.
                                        charthLinkRange = ((dynamic)shapes).Item(strName);
                                    }
                                    catch { }

                                    if (charthLinkRange == null)
                                    {
                                        xlActiveChart = xlApp.ActiveChart;
                                        if (xlActiveChart != null)
                                        {
                                            // The fallback uses the last two words of the active
                                            // chart's Name: "Sheet1 Chart 1" splits into three
                                            // parts, and the lookup uses "Chart 1". Names with two
                                            // or fewer words are not tried.
                                            String [] sNames = xlActiveChart.Name.Split(new char[] {' '});
                                            if (sNames.Length > 2)
                                            {
                                                try
                                                {
                                                    charthLinkRange = ((dynamic)shapes).Item(sNames[sNames.Length - 2] + " " + sNames[sNames.Length - 1]);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }

                                // The shape link uses wsFile.Name as screen tip and leaves the
                                // display text to Excel.
                                if ((charthLinkRange != null) && (activeWorksheet != null))
                                {
                                    hyperLink = ((dynamic)activeWorksheet).Hyperlinks;
                                    if (hyperLink != null)
                                    {
                                        ((dynamic)hyperLink).Add(charthLinkRange, wsFile.LinkedTarget, missing, wsFile.Name, missing);
                                    }
                                }
                            }
                        }
                    }

                    return true;
                }
                catch (COMException exp)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exp, String.Empty);
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), exp);
                    }
                }
                catch (Exception exp)
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exp, String.Empty);
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), exp);
                    }
                }
                finally
                {
                    // Every object fetched above, the late-bound ones included, is handed to
                    // ComRelease here, whichever path was taken.
                    IManUL.ComUtil.ComRelease(charthLinkRange);
                    IManUL.ComUtil.ComRelease(wsSelectionName);
                    IManUL.ComUtil.ComRelease(shapes);
                    IManUL.ComUtil.ComRelease(xlActiveChart);
                    IManUL.ComUtil.ComRelease(objSelection);
                    IManUL.ComUtil.ComRelease(hyperLink);
                    IManUL.ComUtil.ComRelease(selection);
                    IManUL.ComUtil.ComRelease(activeWorksheet);
                    IManUL.ComUtil.ComRelease(wbs);
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a copy of the workbook to newFileName without changing which file the workbook
        /// itself points to. A saved workbook is copied on disk with FileUtil.FileCopy. One with
        /// unsaved changes is written by SaveCopyAs once the target folder is ensured, so the copy
        /// holds the in-memory state. A non-workbook throws inside the try and, like other
        /// failures, is published, shown and gives false. The workbook passed in is released in the
        /// finally block.
        /// </summary>
        internal static Boolean SaveWorkbookCopyAs(Microsoft.Office.Interop.Excel._Application xlApp, object objWorkbook, string newFileName)
        {
            bool ret = false;
            IManUL.Log.TraceEnter();
            IManUL.Log.Debug(String.Format("SaveDocumentAsCopy - new file name: {0}", newFileName));
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            try
            {
                wb = objWorkbook as Microsoft.Office.Interop.Excel.Workbook;
                if (wb == null)
                {
                    throw new ArgumentNullException();
                }

                if (wb.Saved)
                {
                    IManUL.FileUtil.FileCopy(wb.FullName, newFileName, true);
                }
                else
                {
                    IManUL.FileUtil.EnsureDirectoryExists(newFileName, true);
                    wb.SaveCopyAs(newFileName);
                }
                ret = true;
            }
            catch (COMException excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Document, excp, "SaveWorkbookCopyAs");
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(excp.Message, excp, "ExcelO15Patcher::SaveWorkbookCopyAs");
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Document, excp, "SaveWorkbookCopyAs");
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(excp, "ExcelO15Patcher::SaveWorkbookCopyAs");
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wb);
            }
            IManUL.Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Calls Close with no arguments, leaving any unsaved-changes handling to Excel. A
        /// non-workbook gives false, and an exception is published and also gives false.
        /// </summary>
        internal static Boolean CloseFile(object objDoc)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            try
            {
                Microsoft.Office.Interop.Excel.Workbook wb = objDoc as Microsoft.Office.Interop.Excel.Workbook;
                if (wb != null)
                {
                    wb.Close();
                    ret = true;
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.Document, excp, "CloseFile");
            }
            IManUL.Log.TraceExit();
            return ret;
        }
        internal static Boolean CloseAllFiles(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            return false;
        }
        /// <summary>
        /// Runs Excel's own File Open dialog, with DefaultFilePath temporarily set to defaultPath.
        /// Returns true only when the normal workbook count went up. The starting count excludes
        /// protected-view windows, and a file opened in protected view is not counted as opened.
        /// </summary>
        internal static Boolean NativeFileOpen(Microsoft.Office.Interop.Excel._Application xlApp, string defaultPath)
        {
            if(xlApp == null)
            {
                return false;
            }
            
            IManUL.Log.TraceEnter();
            bool ret = false;
            Microsoft.Office.Core.CommandBars cbs = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;

            // The current default path is kept so it can be put back after the dialog.
            string savedDefaultPath = (xlApp != null) ? xlApp.DefaultFilePath : null;
            // Protected-view windows are left out of the baseline, matching the Workbooks.Count
            // comparison below.
            int savedWbsCount = ExcelO15Patcher.GetWorkbookCount(xlApp, false, false, string.Empty);

            try
            {
                if(!string.IsNullOrEmpty(defaultPath))
                {
                    xlApp.DefaultFilePath = defaultPath;
                }
                cbs = xlApp.CommandBars;
                if (cbs != null)
                {
                    // ExecuteMso runs Excel's built-in FileOpen command, and the workbook count is
                    // read right after it returns.
                    cbs.ExecuteMso("FileOpen");
                }

                wbs = xlApp.Workbooks;
                if (wbs != null && wbs.Count > savedWbsCount)
                {
                    ret = true;
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "NativeFileOpen");
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
                IManUL.ComUtil.ComRelease(cbs);
            }
            
            // The restore has its own try, so a failure in the dialog step cannot skip it, and a
            // failure here is published under its own tag. It runs only when the path was changed.
            try
            {
                if(!string.IsNullOrEmpty(defaultPath))
                {
                    xlApp.DefaultFilePath = savedDefaultPath;
                }
            }
            catch(Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "set_DefaultFilePath");
            }

            IManUL.Log.TraceExit();
            return ret;
        }
        /// <summary>
        /// Opens fileName unless it is already open. It returns 0 when the file opened or was
        /// already open, 1 when Cancel ends up true, and -1 when the user cancels the repair prompt
        /// or opening fails. PromoteFile opens with link updating on. SafeOpen first asks whether
        /// to repair or extract data and then opens normally with that mode. SafeViewOpen opens in
        /// protected view, and other operations take the normal open.
        /// </summary>
        internal static Int32 OpenWorkbook(Microsoft.Office.Interop.Excel._Application xlApp, string fileName, IManIS.IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
        {
            IManUL.Log.TraceEnter();
            bool isPromoted = false;
            int ret = 0;
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            Microsoft.Office.Interop.Excel.ProtectedViewWindows pvws = null;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.Workbook wbResult = null;
            
            try
            {
                // A match already open, in protected view or as a normal workbook, returns 0
                // without touching Cancel; that workbook is released in the finally.
                wb = GetWorkbookByName(xlApp, fileName);
                if(wb != null)
                {
                    IManUL.Log.TraceExit();
                    return 0;
                }

 
                if(wsOpenType == IManIS.IWEnumAttemptFileOperation.PromoteFile)
                {
                    isPromoted = true;
                }
                // updateLinks is true only for PromoteFile.
                object updateLinks = Convert.ChangeType(isPromoted, typeof(object));
                object repair = Microsoft.Office.Interop.Excel.XlCorruptLoad.xlNormalLoad;

                if (wsOpenType == IManIS.IWEnumAttemptFileOperation.SafeOpen)
                {
                    DialogResult dr;
                    Microsoft.Office.Interop.Excel.XlCorruptLoad msoRepair;
                    msoRepair = Microsoft.Office.Interop.Excel.XlCorruptLoad.xlNormalLoad;
                    // Yes selects repair, No selects data extraction, Cancel returns -1, and any
                    // other result keeps the normal load.
                    dr = ExcelRepairExtractMessageBox.Show();
                    if (dr == DialogResult.Cancel)
                    {
                        IManUL.Log.TraceExit();
                        return -1;
                    }
                    else if (dr == DialogResult.Yes)
                    {
                        msoRepair = Microsoft.Office.Interop.Excel.XlCorruptLoad.xlRepairFile;
                    }
                    else if (dr == DialogResult.No)
                    {
                        msoRepair = Microsoft.Office.Interop.Excel.XlCorruptLoad.xlExtractData;
                    }
                    repair = Convert.ChangeType(msoRepair, typeof(object));
                }

                // readOnly is passed as the AddToMru argument of both Open calls below.
                // readOnlyParm is passed as the seventh Workbooks.Open argument,
                // IgnoreReadOnlyRecommended.
                object readOnly = true;
                object readOnlyParm = missing;
                if (wsOpenType == IManIS.IWEnumAttemptFileOperation.SafeViewOpen)
                {
                    pvws = xlApp.ProtectedViewWindows;
                    if (pvws != null)
                    {
                        // ProtectedViewWindows.Open takes file name, password, AddToMru and repair
                        // mode. This path does not change Cancel.
                        pvws.Open(fileName, missing, readOnly, repair);
                    }
                }
                else
                {
                    // Set to true for a non-promoted open of a file that is writable on disk; a
                    // read-only file or a promotion leaves the argument to Excel.
                    if(!isPromoted && !IManUL.FileUtil.IsReadOnly(fileName))
                    {
                        readOnlyParm = true;
                    }

                    if(ExcelO15Patcher.IsFocusInCell(xlApp))
                    {
                        // A cell in edit mode, detected the same way CanInsertLink detects it, is
                        // committed with Enter before Open is called.
                        SendKeys.SendWait("{ENTER}");
                    }

                    wbs = xlApp.Workbooks;
                    wbResult = (wbs != null) 
                                        ? wbs.Open(fileName, updateLinks, missing, missing, missing, missing, readOnlyParm, missing, missing, missing, missing, missing, readOnly, missing, repair) 
                                        : null;
                    // A null result, or an empty Path on a non-promoted open, sets Cancel. An open
                    // that does not produce a file-backed workbook is treated as cancelled.
                    if((wbResult == null) || ( !isPromoted && String.IsNullOrEmpty(wbResult.Path)))
                    {
                        Cancel = true;
                    }
                }

                // Cancel is a ref argument that is never reset here, so a caller passing true gets
                // 1 even after a successful open.
                if(Cancel)
                {
                    ret = 1;
                }
            }
            catch(COMException exc)
            {
                // The failed-or-cancelled code shows an invalid-content warning naming the file,
                // without publishing; both branches return -1.
                if(exc.ErrorCode == ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    IManWINS.iwMessageBox.Show(String.Format(IManCommon.Properties.LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(fileName)),
                        IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exc, string.Empty);
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCOPEN, fileName), exc);
                    }
                }
                ret = -1;
            }
            catch(Exception exc)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exc, string.Empty);
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCOPEN, fileName), exc);
                }
                ret = -1;
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wb);
                IManUL.ComUtil.ComRelease(pvws);
                IManUL.ComUtil.ComRelease(wbResult);
                IManUL.ComUtil.ComRelease(wbs);
            }
            IManUL.Log.TraceExit();
            return ret;
        }
        /// <summary>
        /// Reports whether a cell is in edit mode. For an editable Range selection it switches
        /// Interactive off and back on; if that assignment throws, edit mode is assumed and true is
        /// returned. It returns false under protected view, when the active workbook sits in a
        /// protected-view window, when the selection is not an editable Range, when Interactive is
        /// already off, or on any other exception.
        /// </summary>
        internal static Boolean IsFocusInCell(Microsoft.Office.Interop.Excel._Application xlApp)
        {
            bool ret = false;
            Microsoft.Office.Interop.Excel.Range rg = null;
            IManUL.Log.TraceEnter();
            try
            {
                if (ExcelO15Patcher.IsProtectedViewActivated(xlApp) || ExcelO15Patcher.IsWorkbookProtected(xlApp, null))
                {
                    IManUL.Log.TraceExit();
                    return ret;
                }
                rg = xlApp.Selection as Microsoft.Office.Interop.Excel.Range;
                if(( rg != null ) && ( rg.AllowEdit ))
                {
                    try
                    {
                        if(xlApp.Interactive)
                        {
                            // When it succeeds, the pair leaves Interactive as it was; only an
                            // exception carries the answer.
                            xlApp.Interactive = false;
                            xlApp.Interactive = true;
                        }
                    }
                    catch
                    {
                        ret = true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                IManUL.ComUtil.ComRelease(rg);
            }
            IManUL.Log.TraceExit();
            return ret;
        }
        /// <summary>
        /// Saves the workbook (the one given, or the active one) to newFileName. The same path,
        /// ignoring case, calls Save. Any other path calls SaveAs with fileFormat after the target
        /// folder is ensured, and -1 keeps the current format. Success means the file exists
        /// afterwards; on failure RestoreFileFormat puts the format back. An empty name returns
        /// false, and the failed-or-cancelled COM code is published without an error box.
        /// </summary>
        internal static Boolean SaveWorkbookWatchFormatInstalled(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument, string newFileName, int fileFormat)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            object saveChanges = true;
            bool wbByUs = false;
            XlFileFormat xlCurrFormat = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
            Microsoft.Office.Interop.Excel.Workbook wb = null;

            if (String.IsNullOrEmpty(newFileName))
            {
                return false;
            }
            // Existence is checked before saving. If the file was already there, it is not
            // rechecked below, so overwriting an existing file counts as success once the save
            // returns.
            int fileExistResult = IManUL.FileUtil.FileExists(newFileName);
            string oldFileName;

            try
            {
                wb = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                if (wb == null)
                {
                    wb = GetActiveWorkbook(xlApp);
                    wbByUs = true;
                    if (wb == null)
                    {
                        IManUL.Log.TraceExit();
                        return false;
                    }
                    IManUL.Log.Debug(String.Format("document to be closed is {0}", wb.FullName));
                }
                oldFileName = wb.FullName;
                if (string.Compare(wb.FullName, newFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IManUL.Log.Debug(String.Format("Before save '{0}' ", newFileName));
                    wb.Save();
                    IManUL.Log.Debug(String.Format("After save '{0}' ", wb.FullName));
                }
                else
                {
                    IManUL.FileUtil.EnsureDirectoryExists(newFileName, true);
                    xlCurrFormat = wb.FileFormat;
                    // -1 keeps the workbook's current format, so an xlsm saved under a new name
                    // stays xlOpenXMLWorkbookMacroEnabled.
                    if (fileFormat == -1)
                    { 
                        fileFormat = (int) xlCurrFormat;
                    }

                    object format = fileFormat;
                    IManUL.Log.Debug(String.Format("save '{0}' as '{1}'", wb.FullName, newFileName));

                    // SaveAs arguments, in order: name, format, password, write-reservation
                    // password, read-only recommended, create backup, access mode xlNoChange,
                    // conflict resolution, AddToMru (saveChanges, true), codepage, visual layout
                    // and Local. After SaveAs the workbook points at newFileName.
                    wb.SaveAs(newFileName, format, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                                  missing, saveChanges, missing, missing, missing);

                    IManUL.Log.Debug(String.Format("new file size: {0}, saved: {1}", IManUL.FileUtil.FileSize(newFileName), wb.Saved));
                    // The in-use check on the old file runs only with debug logging on and only
                    // writes log lines; it does not change the result.
                    if (IManUL.Log.IsDebugEnabled && IManUL.FileUtil.IsInUse(oldFileName)) 
                    {
                        IManUL.Log.Debug(String.Format("*** document {0} is not released by Office app after save as new version.", oldFileName));
                        IManUL.Log.Debug(String.Format("file {0} is in use after save as op.", oldFileName));
                    }
                }

                // A file that did not exist before is looked up again now that the save has run.
                if (fileExistResult == IManUL.FileUtil.FileExistResult.fileNotExisted)
                {
                    fileExistResult = IManUL.FileUtil.FileExists(newFileName);
                    IManUL.Log.Info(String.Format("New file created at {0}", newFileName));
                }
                ret = (fileExistResult == IManUL.FileUtil.FileExistResult.fileExisted);
                if (!ret)
                {
                    ExcelO15Patcher.RestoreFileFormat(xlApp, wb, xlCurrFormat);
                }
            }
            catch (COMException exptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, String.Empty);
                if (exptn.ErrorCode != ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVEAS, newFileName), exptn);
                    }
                }
            }
            catch (Exception exptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, String.Empty);
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVEAS, newFileName), exptn);
                }
            }
            finally
            {
                // Only a workbook fetched here is released; the caller's is left alone.
                if (wbByUs)
                {
                    IManUL.ComUtil.ComRelease(wb);
                }
            }
            IManUL.Log.TraceExit(String.Format("SaveDocumentWatchFormatInstalled - {0}: {1}", newFileName, ret ? "succeeded" : "failed"));
            return ret;
        }

        /// <summary>
        /// Puts a workbook back into an earlier file format by saving it over its current FullName
        /// in that format while Excel alerts are off, then restores the Saved flag read beforehand.
        /// It does nothing when the format already matches. A failure turns alerts back on, is
        /// published and is shown in an error box.
        /// </summary>
        private static void RestoreFileFormat(Microsoft.Office.Interop.Excel._Application xlApp, Microsoft.Office.Interop.Excel.Workbook wb, XlFileFormat xlCurrFormat)
        {
            try
            {
                bool saved = wb.Saved;
                if (wb.FileFormat != xlCurrFormat)
                {
                    // DisplayAlerts false keeps Excel from prompting during this SaveAs; the catch
                    // also turns alerts back on.
                    xlApp.DisplayAlerts = false;
                    wb.SaveAs(wb.FullName, xlCurrFormat, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange);
                    xlApp.DisplayAlerts = true;

                    wb.Saved = saved;
                }
            }
            catch (Exception exptn)
            {
                xlApp.DisplayAlerts = true;
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, String.Empty);
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVEAS, wb.FullName), exptn);
                }
            }
        }
        /// <summary>
        /// Saves the workbook in place as part of a save request and returns true once Save
        /// returns, whatever Saved says. It returns false when no normal workbook is open or
        /// objDocument is not a Workbook. The failed-or-cancelled COM code triggers
        /// HandleSave2Itself: if that leaves the workbook saved the result is true, otherwise a
        /// failure message is shown and Cancel is set. Other COM errors are only published; other
        /// exceptions are published and shown.
        /// </summary>
        internal static Boolean SavingWorkbook(Microsoft.Office.Interop.Excel._Application xlApp, object objDocument, ref bool Cancel)
        {
            IManUL.Log.TraceEnter();
            bool ret = false;
            bool isSaved = false;
            // Cancel is reset at entry, so only the failed retry below sets it.
            Cancel = false;
            Microsoft.Office.Interop.Excel.Workbooks wbs = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            try
            {
                wbs = xlApp.Workbooks;
                if ((wbs != null) && (wbs.Count > 0))
                {
                    workbook = objDocument as Microsoft.Office.Interop.Excel.Workbook;
                    if (workbook != null)
                    {
                        workbook.Save();
                        isSaved = workbook.Saved;
                        ret = true;
                    }
                }
            }
            catch (COMException exptn)
            {
                if (exptn.ErrorCode == ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    isSaved = HandleSave2Itself(xlApp, workbook);
                    if (isSaved)
                    {
                        // Returning here still runs the finally block that releases Workbooks.
                        return true;
                    }
                    IManWINS.iwMessageBox.Show(IManCommon.Properties.LocalizableResources.IDS_SAVE_OPERATION_FAILURE,
                                            IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Cancel = true;
                }
                else
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, "SavingWorkbook");
                }
            }
            catch (Exception exptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, "SavingWorkbook");
                string sMsg = String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVE, ExcelO15Patcher.GetWorkbookFullName(xlApp, workbook));
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(sMsg, exptn);
                }
            }
            finally
            {
                IManUL.ComUtil.ComRelease(wbs);
            }
            IManUL.Log.TraceExit(String.Format("return: {0}, file is saved {1}", ret, isSaved));
            return ret;
        }

        /// <summary>
        /// Retries a failed save by calling SaveAs onto the workbook's own FullName and FileFormat
        /// with Excel alerts off, passing true as the last argument (Local), and returns Saved.
        /// Only COM errors are caught and published, and the finally turns alerts back on in every
        /// case. A null workbook returns false without touching alerts.
        /// </summary>
        private static Boolean HandleSave2Itself(Microsoft.Office.Interop.Excel._Application xlApp, Microsoft.Office.Interop.Excel._Workbook xlWb)
        {
            if (xlWb == null)
            {
                return false;
            }

            xlApp.DisplayAlerts = false;

            try
            {
                xlWb.SaveAs(xlWb.FullName, xlWb.FileFormat, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, true);

            }
            catch (COMException exptn)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, exptn, "HandleSave2Itself");
            }
            finally
            {
                xlApp.DisplayAlerts = true;
            }

            return (xlWb.Saved);
        }

        /// <summary>
        /// Removes fileName from Excel's recent-files list by deleting the first entry whose Path
        /// equals it, ignoring case. It returns true for an empty name, when nothing matched, or
        /// after a delete. It returns false only when an exception was caught, a null xlApp
        /// included.
        /// </summary>
        internal static Boolean RemoveFromFileMRU(Microsoft.Office.Interop.Excel._Application xlApp, string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return true;
            }

            IManUL.Log.TraceEnter();
            bool ret = true;
            Microsoft.Office.Interop.Excel.RecentFiles rcntFiles = null;
            try
            {
                rcntFiles = xlApp.RecentFiles;
                if (rcntFiles != null)
                {
                    // RecentFiles is indexed from 1, so i runs from 1 to Count.
                    for (int i = 1; i <= rcntFiles.Count; i++)
                    {
                        Microsoft.Office.Interop.Excel.RecentFile rcntFile = rcntFiles[i];
                        if (string.Compare(rcntFile.Path, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            rcntFile.Delete();
                            IManUL.ComUtil.ComRelease(rcntFile);
                            // Leaving right after Delete avoids walking a list whose later entries
                            // have each shifted down one place.
                            break;
                        }
                        else
                        {
                            IManUL.ComUtil.ComRelease(rcntFile);
                            rcntFile = null;
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.General, excp, "RemoveFromFileMRU");
                ret = false;
            }
            finally
            {
                IManUL.ComUtil.ComRelease(rcntFiles);
            }

            IManUL.Log.TraceExit(String.Format("return: {0}", ret));
            return ret;
        }

        /// <summary>
        /// Reads the properties through BaseOfficeAppPatcher from the workbook's custom XML parts.
        /// Returns empty when oDocument is not a Workbook or xlApp is null.
        /// </summary>
        internal static String GetWMailFileProperties(Microsoft.Office.Interop.Excel._Application xlApp, object oDocument, string matchingEmail)
        {
            Microsoft.Office.Interop.Excel.Workbook wb = oDocument as Microsoft.Office.Interop.Excel.Workbook;

            if (null == wb || (xlApp == null))
            {
                return String.Empty;
            }

            return BaseOfficeAppPatcher.GetWMailFileProperties(wb.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// Removes them through BaseOfficeAppPatcher. Unlike the reader above, it needs only a
        /// Workbook, not xlApp.
        /// </summary>
        internal static String RemoveWMailFileProperties(Microsoft.Office.Interop.Excel._Application xlApp, object oDocument, string matchingEmail)
        {
            Microsoft.Office.Interop.Excel.Workbook wb = oDocument as Microsoft.Office.Interop.Excel.Workbook;

            if (null == wb)
            {
                return String.Empty;
            }

            return BaseOfficeAppPatcher.RemoveWMailFileProperties(wb.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// Converts a compatibility-mode workbook to the matching Open XML format beside the old
        /// file and moves the add-in's records to the new file. Each precondition returns false
        /// when unmet: the object is a Workbook, its file exists, and Excel8CompatibilityMode is
        /// true. The steps are: save pending changes, drop the old profile, SaveAs with the new
        /// extension, update the document record, addinFile and recent files, delete the old file,
        /// and reopen if read-only. A SaveAs failure restores the old format and profile, shows an
        /// error and returns false.
        /// </summary>
        internal static bool UpgradeWorkbook(Microsoft.Office.Interop.Excel._Application xlApp, ref Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile, bool uiVisible = true)
        {
            Microsoft.Office.Interop.Excel.Workbook wbook = addinFile.Object as Microsoft.Office.Interop.Excel.Workbook;

            if (wbook == null)
            {
                return false;
            }

            if (IManUL.FileUtil.FileExists(wbook.FullName) == IManUL.FileUtil.FileExistResult.fileNotExisted)
            {
                return false;
            }

            if(wbook.Excel8CompatibilityMode == false)
            {
                return false;
            }

            // Kept for RestoreFileFormat in case the SaveAs below fails.
            XlFileFormat fileFormat = wbook.FileFormat;

            string fileExt = string.Empty;
            Microsoft.Office.Interop.Excel.XlFileFormat xlFmt;
            // xlTemplate becomes xltx, xlAddIn becomes xlam, and the ten older workbook formats,
            // xlExcel12 included, become xlsx. Any other format leaves fileExt empty and returns
            // false below.
            switch (wbook.FileFormat)
            {
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlTemplate:
                    fileExt = XL_EXTENSION_TEMPLATE_12;
                    xlFmt = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLTemplate;
                    break;

                case Microsoft.Office.Interop.Excel.XlFileFormat.xlAddIn:
                    fileExt = XL_EXTENSION_ADDIN_12;
                    xlFmt = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLAddIn;
                    break;

                case Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel2:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel2FarEast:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel3:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel4:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel4Workbook:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel9795:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel12:
                case Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8:
                    fileExt = XL_EXTENSION_WORKBOOK_12;
                    xlFmt = Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
                    break;

                default:
                    xlFmt = Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal;
                    break;
            }

            if(string.IsNullOrEmpty(fileExt))
            {
                return false;
            }

            IManIS.IWDocument wdocument = addinFile.WDocument;
            string filePath = wbook.FullName;
            // Pending changes are saved in the old format first, so the old file holds the same
            // content the converted one will.
            if(wbook.Saved == false)
            {
                wbook.Save();
            }
            // Path.ChangeExtension replaces only the last extension: "C:\Docs\Plan.v2.xls" becomes
            // "C:\Docs\Plan.v2.xlsx".
            string newFilePath = Path.ChangeExtension(wbook.FullName, fileExt);

            try
            {
                // The profile for the old path is removed before SaveAs. It is written back if
                // SaveAs throws or if the workbook keeps its old name afterwards.
                Com.daldaTia.iwCommandUtilities.WDocProfileManager.RemoveDocumentProfile(filePath);
                object paramObj = true;
                // The ninth argument, paramObj true, is AddToMru; the other optional arguments are
                // left to Excel apart from the xlNoChange access mode.
                wbook.SaveAs(newFilePath, xlFmt, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                 Type.Missing, paramObj, Type.Missing, Type.Missing, Type.Missing);
                // An unchanged FullName after SaveAs, ignoring case, means the workbook did not
                // move, so the old profile is rewritten and false returned.
                if (string.Compare(wbook.FullName, filePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Com.daldaTia.iwCommandUtilities.WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, filePath);
                    return false;
                }
            }
            catch(Exception excp)
            {
                RestoreFileFormat(xlApp, wbook, fileFormat);
                Com.daldaTia.iwCommandUtilities.WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, filePath);
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, String.Empty);
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCSAVEAS, newFilePath), excp, null, null, uiVisible);
                }
                return false;
            }

            // From here the workbook points at the new file, and its name feeds the document
            // record, the profile and addinFile.
            string sFullName = wbook.FullName;
            if (wdocument != null)
            {
                wdocument.FilePath = sFullName;
                wdocument.New_CheckoutPath = sFullName;
                Com.daldaTia.iwCommandUtilities.WDocProfileManager.WriteDocumentProfile(wdocument, wbook.FullName);
            }

            addinFile.FullName = sFullName;
            addinFile.Extension = fileExt;
            addinFile.Name = System.IO.Path.GetFileName(sFullName);

            // The old path is dropped from recent files and the old file deleted, leaving only the
            // converted copy.
            RemoveFromFileMRU(xlApp, filePath);

            bool reopenAfterClose = false;
            if (IManUL.FileUtil.FileExists(filePath) == IManUL.FileUtil.FileExistResult.fileExisted)
            {
                IManUL.FileUtil.DeleteFile(filePath);
            }

            // A read-only workbook is closed and opened again through OpenWorkbook, with an
            // operation type that takes the normal open path. The result of that open is not
            // checked.
            if (wbook.ReadOnly)
            {
                wbook.Close();
                reopenAfterClose = true;
            }

            if (reopenAfterClose)
            {
                bool canceled = false;
                OpenWorkbook(xlApp, sFullName, IManIS.IWEnumAttemptFileOperation.OperationFailed, ref canceled);
            }
            return true;
        }

        /// <summary>
        /// Filters a '*'-separated list of link records. It keeps only records whose file path (the
        /// text before the first '?') matches one of the workbook's Excel or OLE link sources
        /// according to FileUtil.StringExists, and appends each kept record with a trailing '*'.
        /// The workbook is the one given, else the open one named fileName, else it is opened here
        /// and closed at the end. With no workbook, or on a COM error while reading links,
        /// oldStream comes back unchanged; a null xlApp throws.
        /// </summary>
        internal static string BuilddaldaTiaStream(Microsoft.Office.Interop.Excel._Application xlApp, object oDocument, string fileName, string oldStream)
        {
            if (xlApp == null   )
            {
                throw new ArgumentNullException("xlApp");
            }

            IManUL.Log.TraceEnter();
            string newStream = oldStream;

            bool workbookByUs = false;
            Microsoft.Office.Interop.Excel.Workbook wb = null;
            object readonlyFalse = false;

            bool needToClose = false;

            try
            {
                wb = oDocument as Microsoft.Office.Interop.Excel.Workbook;
                if (wb == null)
                {
                    workbookByUs = true;
                    // workbookByUs is set before the lookup, so it also covers a workbook opened
                    // just below; both cases are released at the end.
                    wb = GetWorkbookByName(xlApp, fileName);
                }

                if (wb == null)
                {
                    // The second Open argument, readonlyFalse, is UpdateLinks, so links are not
                    // refreshed while the file is opened for this check.
                    wb = xlApp.Workbooks.Open(fileName, readonlyFalse, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    needToClose = true;
                    IManUL.Log.Debug(String.Format("BuilddaldaTiaStream: Open {0}.", fileName));
                }
            }
            catch(COMException excp)
            {
                // The failed-or-cancelled code shows an invalid-content warning without
                // publishing. wb is then null, so oldStream is returned.
                if (excp.ErrorCode == ERR_EXCEL_SAVE_FAILED_OR_CANCELLED)
                {
                    IManWINS.iwMessageBox.Show(String.Format(IManCommon.Properties.LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(fileName)),
                    IManCommon.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, String.Empty);
                    using (new IManUL.EnableThemingInScope(true))
                    {
                        IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCOPEN, fileName), excp);
                    }
                }
            }

            if (wb == null)
            {
                IManUL.Log.TraceExit();
                return newStream;
            }
            
            try
            {
                // newStream restarts empty, so only matching records make it into the result.
                newStream = String.Empty;
                string[] splitDisplayNameHref = oldStream.Split('*');
                if (splitDisplayNameHref != null && splitDisplayNameHref.Length != 0)
                {
                    // Both link lists are read once, before the loop, and reused for every record.
                    System.Array excelLinks = (System.Array)wb.LinkSources(Microsoft.Office.Interop.Excel.XlLink.xlExcelLinks);
                    System.Array oleLinks = (System.Array)wb.LinkSources(Microsoft.Office.Interop.Excel.XlLink.xlOLELinks);

                    foreach (string link in splitDisplayNameHref)
                    {
                        // Split leaves an empty element after the trailing '*', and the first
                        // empty element ends the loop, so records after a doubled '**' are dropped
                        // too.
                        if (String.IsNullOrEmpty(link))
                            break;

                        // For the record "C:\a.xlsx?7?x", the path is "C:\a.xlsx" and the part
                        // between the first two '?' is "7". A record with no '?', or with nothing
                        // between the first '?' and the next '?' (or the end), such as
                        // "C:\b.xlsx??y", is skipped.
                        int ibStartPage = link.IndexOf('?');
                        if (ibStartPage < 0)
                            continue;
                        int iPosEndPage = link.IndexOf('?', ibStartPage + 1);
                        if (iPosEndPage < 0)
                            iPosEndPage = link.Length;

                        if (link.Substring(ibStartPage + 1, iPosEndPage - ibStartPage - 1) == String.Empty)
                            continue;
                        string strFullPath = link.Substring(0, ibStartPage);
                        if (String.IsNullOrEmpty(strFullPath))
                            continue;

                        // Excel links are checked first, and OLE links only when no Excel link
                        // matched.
                        bool ifFound = false;
                        if (excelLinks != null && excelLinks.Length > 0)
                        {
                            foreach (object s in excelLinks)
                            {
                                if (IManUL.FileUtil.StringExists(strFullPath, s.ToString()))
                                {
                                    ifFound = true;
                                    break;
                                }
                            }
                        }
                        if (!ifFound && oleLinks != null && oleLinks.Length > 0)
                        {
                            foreach (object s in oleLinks)
                            {
                                if (IManUL.FileUtil.StringExists(strFullPath, s.ToString()))
                                {
                                    ifFound = true;
                                    break;
                                }
                            }
                        }
                        if (ifFound)
                        {
                            newStream += link;
                            newStream += "*";
                        }
                    }
                }
            }
            catch (COMException excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, String.Empty);
                using (new IManUL.EnableThemingInScope(true))
                {
                    IManWINS.iwErrorBox.Show(String.Format(IManCommon.Properties.LocalizableResources.ERROR_DOCOPEN, fileName), excp);
                }
                // On a COM error the partial result is dropped and oldStream is returned.
                newStream = oldStream;
            }

            try
            {
                // Only a workbook opened here is closed, with Close's defaults. Close and release
                // failures are published and do not change the result.
                if (needToClose)
                {
                    wb.Close();
                }
                if (workbookByUs)
                {
                    IManUL.ComUtil.ComRelease(wb);
                }
            }
            catch (Exception excp)
            {
                IManWINS.WProdCloudLog.PublishException(IManUL.ExceptionType.FileIO, excp, "BuilddaldaTiaStream: CloseFile.");
            }

            IManUL.Log.TraceExit();
            return newStream;
        }
        #endregion
    }
}
