using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using MSP = Microsoft.Office.Interop.MSProject;
using Visio = Microsoft.Office.Interop.Visio;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>
    /// The add-in's host-independent entry: each call is handed on to the patcher of the host the
    /// application object belongs to (Word, Excel, PowerPoint, Project, Visio). A host whose patcher
    /// has no such method gets the plain answer written here.
    /// </summary>
    internal static class BaseOfficeAppPatcher
    {
        #region helpers the patchers share

        /// <summary>A new (never saved) file that was changed, or a file opened for editing.</summary>
        internal static bool IsNewOrCheckedoutiManFile(string fullName, bool readOnly, bool saved)
        {
            if (IsDocumentNew(fullName))
                return !saved;
            return !readOnly;
        }

        /// <summary>A file without a folder was never saved.</summary>
        internal static bool IsDocumentNew(string fullName)
        {
            return string.IsNullOrEmpty(fullName) || string.IsNullOrEmpty(Path.GetDirectoryName(fullName));
        }

        /// <summary>The first mail tag, of the document's custom XML parts, whose email domain matches.</summary>
        internal static string GetWMailFileProperties(CustomXMLParts parts, string matchingEmail)
        {
            if (parts == null)
                return string.Empty;
            foreach (CustomXMLPart part in parts)
            {
                SmartPDFDocTags tags = ReadTags(part);
                var item = tags?.Tags.FirstOrDefault(t => t != null && t.IsEmailDomainMatched(matchingEmail));
                if (item != null)
                    return item.ToXml();
            }
            return string.Empty;
        }

        /// <summary>Removes the tags whose email domain matches; returns the last one removed.</summary>
        internal static string RemoveWMailFileProperties(CustomXMLParts parts, string matchingEmail)
        {
            string metaData = string.Empty;
            if (parts == null)
                return metaData;
            foreach (CustomXMLPart part in parts)
            {
                SmartPDFDocTags tags = ReadTags(part);
                if (tags == null)
                    continue;
                var matches = tags.Tags.Where(t => t != null && t.IsEmailDomainMatched(matchingEmail)).ToList();
                if (matches.Count == 0)
                    continue;
                foreach (var item in matches)
                {
                    metaData = item.ToXml();
                    tags.RemoveAllMatches(item);
                }
                part.Delete();
                if (tags.Tags.Any())
                    parts.Add(tags.ToString());
            }
            return metaData;
        }

        private static SmartPDFDocTags ReadTags(CustomXMLPart part)
        {
            try { return string.IsNullOrEmpty(part?.XML) ? null : SmartPDFDocTags.Create(part.XML); }
            catch (Exception) { return null; }
        }

        internal static void StaticComRelease(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);
        }

        #endregion

        #region documents

        internal static object GetActiveDocument(object oApp)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetActiveDocument(wd);
                case Excel._Application xl: return ExcelO15Patcher.GetActiveWorkbook(xl);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetActivePresentation(ppt);
                case MSP.Application pj: return ProjectO15Patcher.GetActiveProject(pj);
                case Visio.Application vs: return VisioO15Patcher.GetActiveDocument(vs);
            }
            return null;
        }

        internal static int GetDocumentCount(object oApp, bool openedOnly = true, bool showMessage = false)
        {
            string msg = LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT;
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetDocumentCount(wd, !openedOnly, showMessage, msg);
                case Excel._Application xl: return ExcelO15Patcher.GetWorkbookCount(xl, !openedOnly, showMessage, msg);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetPresentationCount(ppt, !openedOnly, showMessage, msg);
                case MSP.Application pj: return ProjectO15Patcher.GetProjectCount(pj, showMessage, msg);
                case Visio.Application vs: return VisioO15Patcher.GetDocumentCount(vs, showMessage, msg);
            }
            return 0;
        }

        internal static object GetOfficeObjectByFileName(object oApp, string fileName)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetOfficeObjectByFileName(wd, fileName);
                case Excel._Application xl: return ExcelO15Patcher.GetOfficeObjectByFileName(xl, fileName);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetOfficeObjectByFileName(ppt, fileName);
                case MSP.Application pj: return ProjectO15Patcher.GetOfficeObjectByFileName(pj, fileName);
                case Visio.Application vs: return VisioO15Patcher.GetOfficeObjectByFileName(vs, fileName);
            }
            return null;
        }

        /// <summary>As GetOfficeObjectByFileName, but a host failure reaches the caller.</summary>
        internal static object GetOfficeObjectByFileNameNoCatch(object oApp, string fileName)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetDocumentObjectByName(wd, fileName);
                case Excel._Application xl: return ExcelO15Patcher.GetWorkbookByName(xl, fileName);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetPresentationByName(ppt, fileName);
                case MSP.Application pj: return ProjectO15Patcher.GetProjectByName(pj, fileName);
                case Visio.Application vs: return VisioO15Patcher.GetOfficeObjectByFileNameTryCatch(vs, fileName);
            }
            return null;
        }

        internal static string GetDocumentFullName(object oApp, IWOptions wOptions, object oFile)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetDocumentFullName(wd, wOptions, oFile);
                case Excel._Application xl: return ExcelO15Patcher.GetWorkbookFullName(xl, oFile);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetPresentationFullName(ppt, oFile);
                case MSP.Application pj: return ProjectO15Patcher.GetProjectFullName(pj, oFile);
                case Visio.Application vs: return VisioO15Patcher.GetDocumentFullName(vs, oFile);
            }
            return null;
        }

        internal static string GetActiveDocumentFormattedFullName(object oApp, IWOptions wOptions, out bool isReadOnly, out object fileObject)
        {
            isReadOnly = false;
            fileObject = null;
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetActiveDocumentFullName(wd, wOptions, out isReadOnly, out fileObject);
                case Excel._Application xl: return ExcelO15Patcher.GetActiveWorkbookFullName(xl, out isReadOnly, out fileObject);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetActivePresentationFullName(ppt, out isReadOnly, out fileObject);
                case MSP.Application pj: return ProjectO15Patcher.GetActiveProjectFullName(pj, out isReadOnly, out fileObject);
                case Visio.Application vs: return VisioO15Patcher.GetActiveDocumentFullName(vs, out isReadOnly, out fileObject);
            }
            return null;
        }

        /// <summary>The active document's name without extension, offered as the profile description.</summary>
        internal static string GetActiveDocumentDefaultDescription(object oApp)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetActiveDocumentNameWithoutExtension(wd);
                case Excel._Application xl: return ExcelO15Patcher.GetActiveWorkbookNameWithoutExtension(xl);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetActivePresentationNameWithoutExtension(ppt);
                case MSP.Application pj: return ProjectO15Patcher.GetActiveProjectNameWithoutExtension(pj);
                case Visio.Application vs: return VisioO15Patcher.GetActiveDocumentNameWithoutExtension(vs);
            }
            return null;
        }

        internal static string GetDocumentDefaultLinkText(object oApp, out bool boolShowDefaultLinkText)
        {
            boolShowDefaultLinkText = false;
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetDocumentDefaultLinkText(wd, out boolShowDefaultLinkText);
                case Excel._Application xl: return ExcelO15Patcher.GetDocumentDefaultLinkText(xl, out boolShowDefaultLinkText);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetDocumentDefaultLinkText(ppt, out boolShowDefaultLinkText);
            }
            return null;
        }

        internal static bool IsActiveDocument(object oApp, object objDocument)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.IsActiveDocument(wd, objDocument);
                case Excel._Application xl: return ExcelO15Patcher.IsActiveDocument(xl, objDocument);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.IsActivePresentation(ppt, objDocument);
                case MSP.Application pj: return ProjectO15Patcher.IsActiveProject(pj, objDocument);
                case Visio.Application vs: return VisioO15Patcher.IsActiveDocument(vs, objDocument);
            }
            return false;
        }

        internal static bool IsFileSaved(object oApp, object oFile)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.IsFileSaved(wd, oFile);
                case Excel._Application xl: return ExcelO15Patcher.IsFileSaved(xl, oFile);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.IsFileSaved(ppt, oFile);
                case MSP.Application pj: return ProjectO15Patcher.IsProjectSaved(pj, oFile);
                case Visio.Application vs: return VisioO15Patcher.IsFileSaved(vs, oFile);
            }
            return true;
        }

        internal static bool IsFileReadOnly(object oApp, string filePathToCheck)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.IsFileReadOnly(wd, filePathToCheck);
                case Excel._Application xl:
                    var wb = ExcelO15Patcher.GetWorkbookByName(xl, filePathToCheck);
                    if (wb != null)
                        return ExcelO15Patcher.IsWorkbookReadOnly(wb);
                    break;
                case PowerPoint.Application ppt: return PowerPointO15Patcher.IsPresentationReadOnly(ppt, filePathToCheck);
                case MSP.Application pj: return ProjectO15Patcher.IsProjectReadOnly(pj, filePathToCheck);
                case Visio.Application vs: return VisioO15Patcher.IsFileReadOnly(vs, filePathToCheck);
            }
            return File.Exists(filePathToCheck) && new FileInfo(filePathToCheck).IsReadOnly;
        }

        internal static bool IsPasswordProtected(IWAddinFile addinFile)
        {
            switch (addinFile?.Object)
            {
                case Word.Document doc: return WordO15Patcher.IsDocumentProtected(doc.Application, doc);
                case Excel.Workbook wb: return ExcelO15Patcher.IsWorkbookProtected(wb.Application, wb);
                case PowerPoint.Presentation pres: return PowerPointO15Patcher.IsPresentationProtected(pres.Application, pres);
            }
            return false;
        }

        internal static bool IsSmartFile(object oApp, object oDocument, string fileName, string matchingEmail)
        {
            return !string.IsNullOrEmpty(GetWMailFileProperties(oApp, oDocument, matchingEmail));
        }

        internal static DateTime GetLastSaveTime(object oApp, object oDocument)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetLastSaveTime(wd, oDocument);
                case Excel.Application xl: return ExcelO15Patcher.GetLastSaveTime(xl, oDocument);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetLastSaveTime(ppt, oDocument);
                case MSP.Application pj: return ProjectO15Patcher.GetLastSaveTime(pj, oDocument);
                case Visio.Application vs: return VisioO15Patcher.GetLastSaveTime(vs, oDocument);
            }
            return DateTime.MinValue;
        }

        internal static bool FoundAutoRecoveryFile(object oApp, string recoverPath, string fullName)
        {
            if (string.IsNullOrEmpty(recoverPath) || string.IsNullOrEmpty(fullName) || !Directory.Exists(recoverPath))
                return false;
            return Directory.GetFiles(recoverPath, "*" + Path.GetFileNameWithoutExtension(fullName) + "*").Length > 0;
        }

        #endregion

        #region formats

        internal static int GetActiveDocumentFileFormat(object oApp)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetActiveDocumentFileFormat(wd);
                case Excel._Application xl: return ExcelO15Patcher.GetActiveWorkbookFileFormat(xl);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetActivePresentationFileFormat(ppt);
            }
            return GetFileSavedFormat(oApp, GetActiveDocument(oApp));
        }

        internal static int GetFileSavedFormat(object oApp, object oFile)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetDocumentSavedFormat(wd, oFile);
                case Excel._Application xl: return ExcelO15Patcher.GetWorkbookSavedFormat(xl, oFile);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetPresentationSavedFormat(ppt, oFile);
                case MSP.Application pj: return ProjectO15Patcher.GetProjectSavedFormat(pj, oFile);
                case Visio.Application vs: return VisioO15Patcher.GetDocumentSavedFormat(vs, oFile);
            }
            return -1;
        }

        /// <summary>The host's save format for the save-as type chosen at index lIndex.</summary>
        internal static int GetFileSaveAsType(object oApp, int lIndex, string fileType, ref object formatID)
        {
            switch (oApp)
            {
                case Excel._Application _: return ExcelO15Patcher.GetFileSaveFormat(lIndex, fileType);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetFileSaveFormat(ppt, lIndex, fileType);
                case MSP.Application pj: return ProjectO15Patcher.GetFileSaveFormat(pj, lIndex, ref formatID);
                case Visio.Application vs: return VisioO15Patcher.GetFileSaveFormat(vs, lIndex, fileType, ref formatID);
            }
            return lIndex;
        }

        /// <summary>The format changed when the document now carries another extension than the add-in file.</summary>
        internal static bool HasFormatChanged(object oApp, IWAddinFile wsFile)
        {
            if (wsFile?.Object == null)
                return false;
            string current = GetDocumentFullName(oApp, null, wsFile.Object);
            return !string.IsNullOrEmpty(current) &&
                   string.Compare(Path.GetExtension(current), Path.GetExtension(wsFile.FullName), StringComparison.OrdinalIgnoreCase) != 0;
        }

        internal static ArrayList GetDocumentSaveAsTypes(object oApp, string fileFullName, bool byExtension, ref string[] extensions, ref int lSaveAsTypesIndex, ref bool bEnableSaveAsType)
        {
            switch (oApp)
            {
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetPresentationSaveAsTypes(ppt, fileFullName, byExtension, ref extensions, ref lSaveAsTypesIndex, ref bEnableSaveAsType);
                case MSP.Application pj: return ProjectO15Patcher.GetProjectSaveAsTypes(pj, fileFullName, ref extensions, ref lSaveAsTypesIndex, ref bEnableSaveAsType);
                case Visio.Application vs: return VisioO15Patcher.GetDocumentSaveAsTypes(fileFullName, ref extensions, ref lSaveAsTypesIndex, ref bEnableSaveAsType);
                case global::Com.daldaTia.iwAddinObjects.WAddinAcrobatApp _: return AcrobatPatcher.GetDocumentSaveAsTypes(oApp, fileFullName, ref extensions, ref lSaveAsTypesIndex, ref bEnableSaveAsType);
            }
            extensions = GetExtensions(oApp, true) ?? extensions;
            bEnableSaveAsType = true;
            return new ArrayList(extensions ?? new string[0]);
        }

        internal static void GetDocumentOpenTypes(object oApp, out string[] extensions)
        {
            extensions = GetExtensions(oApp, false);
        }

        private static string[] GetExtensions(object oApp, bool b4Save)
        {
            switch (oApp)
            {
                case Word.Application _: return WordO15Patcher.GetWordExtensions(b4Save);
                case Excel._Application _: return ExcelO15Patcher.GetExcelExtensions(b4Save);
                case PowerPoint.Application _: return PowerPointO15Patcher.GetPowerPointExtensions(b4Save);
                case MSP.Application _: return ProjectO15Patcher.GetProjectExtensions(b4Save);
                case Visio.Application _: return VisioO15Patcher.GetVisioExtensions(b4Save);
            }
            return null;
        }

        /// <summary>The fixed formats every host exports to: labels returned, extensions set.</summary>
        internal static string[] GetDocumentExportAsFixedFormatTypes(object oApp, ref string[] extensions)
        {
            extensions = new[] { "pdf", "xps" };
            return new[] { "PDF (*.pdf)", "XPS Document (*.xps)" };
        }

        internal static IExportOptionsControl GetExportOptionsControl(object oApp)
        {
            switch (oApp)
            {
                case Word.Application _: return WordO15Patcher.GetWordExportOptionsControl();
                case Excel._Application _: return ExcelO15Patcher.GetExportOptionsControl();
                case PowerPoint.Application _: return PowerPointO15Patcher.GetExportOptionsControl();
                case MSP.Application _: return ProjectO15Patcher.GetExportOptionsControl();
                case Visio.Application _: return VisioO15Patcher.GetExportOptionsControl();
            }
            return null;
        }

        #endregion

        #region saving

        internal static bool IsSaveAllowed(object oApp, bool showMessage)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.IsSaveAllowed(wd, showMessage);
                case Excel._Application xl: return ExcelO15Patcher.IsSaveAllowed(xl, showMessage);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.IsSaveAllowed(ppt, showMessage);
                case MSP.Application pj: return ProjectO15Patcher.IsSaveAllowed(pj, showMessage);
                case Visio.Application vs: return VisioO15Patcher.IsSaveAllowed(vs, showMessage);
            }
            return false;
        }

        internal static bool SavingDocument(object oApp, IWAddinFile addinFile, ref bool Cancel)
        {
            object doc = addinFile?.Object;
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.SavingDocument(wd, doc);
                case Excel._Application xl: return ExcelO15Patcher.SavingWorkbook(xl, doc, ref Cancel);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.SavingPresentation(ppt, doc);
                case MSP.Application pj: return ProjectO15Patcher.SavingProject(pj, doc);
                case Visio.Application vs: return VisioO15Patcher.SavingDocument(vs, doc);
            }
            return false;
        }

        internal static bool SaveDocumentWatchFormatInstalled(object oApp, object objDocument, string newFileName, int fileFormat, object formatID = null)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.SaveWordDocumentWatchFormatInstalled(wd, objDocument, newFileName, fileFormat);
                case Excel._Application xl: return ExcelO15Patcher.SaveWorkbookWatchFormatInstalled(xl, objDocument, newFileName, fileFormat);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.SavePresentationWatchFormatInstalled(ppt, objDocument, newFileName, fileFormat);
                case MSP.Application pj: return ProjectO15Patcher.SaveProjectDocumentWatchFormatInstalled(pj, objDocument, newFileName, fileFormat, formatID);
                case Visio.Application vs: return VisioO15Patcher.SaveVisioDocumentWatchFormatInstalled(vs, objDocument, newFileName, fileFormat, formatID);
            }
            return false;
        }

        internal static bool SaveDocumentCopyAs(object oApp, object objDocument, string newFileName)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.SaveDocumentCopyAs(wd, objDocument, newFileName);
                case Excel._Application xl: return ExcelO15Patcher.SaveWorkbookCopyAs(xl, objDocument, newFileName);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.SavePresentationCopyAs(ppt, objDocument, newFileName);
                case MSP.Application pj: return ProjectO15Patcher.SaveProjectCopyAs(pj, objDocument, newFileName);
                case Visio.Application vs: return VisioO15Patcher.SaveDocumentCopyAs(vs, objDocument, newFileName);
            }
            return false;
        }

        internal static bool SaveAsFixedFormatDocument(object oApp, object objDocument, IExportAsFixedFormatParams exportParams)
        {
            switch (exportParams)
            {
                case IExportAsFixedFormatWordParams w when objDocument is Word.Document doc:
                    WordO15Patcher.ConvertWORDDocument(doc, w);
                    return true;
                case IExportAsFixedFormatExcelParams x: return ExcelO15Patcher.ConvertDocumentWithParams(objDocument, x);
                case IExportAsFixedFormatPowerPointParams p: return PowerPointO15Patcher.ConvertDocumentWithParams(objDocument, p);
                case IExportAsFixedFormatProjectParams j: return ProjectO15Patcher.ConvertProjectWithParams(objDocument, j);
                case IExportAsFixedFormatVisioParams v: return VisioO15Patcher.ConvertDocumentWithParams(objDocument, v);
            }
            return false;
        }

        internal static bool CancelNoneNativeFileTypeSave(object oApp, int fileSaveAsType, string fileName)
        {
            return ExcelO15Patcher.CancelNoneNativeFileTypeSave(fileSaveAsType, fileName, IsApplicationVisible(oApp));
        }

        internal static bool UpgradeDocument(object oApp, ref IWAddinFile addinFile, bool uiVisible = true)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.UpgradeDocument(wd, ref addinFile, uiVisible);
                case Excel._Application xl: return ExcelO15Patcher.UpgradeWorkbook(xl, ref addinFile, uiVisible);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.UpgradePresentation(ppt, ref addinFile, uiVisible);
                case Visio.Application vs: return VisioO15Patcher.UpgradeDocument(vs, ref addinFile, uiVisible);
            }
            return false;
        }

        #endregion

        #region mail properties and stream

        internal static string GetWMailFileProperties(object oApp, object oDocument, string matchingEmail)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.GetWMailFileProperties(wd, oDocument, matchingEmail);
                case Excel._Application xl: return ExcelO15Patcher.GetWMailFileProperties(xl, oDocument, matchingEmail);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.GetWMailFileProperties(ppt, oDocument, matchingEmail);
                case Visio.Application vs: return VisioO15Patcher.GetWMailFileProperties(vs, oDocument, matchingEmail);
            }
            return string.Empty;
        }

        internal static string RemoveWMailFileProperties(object oApp, object oDocument, string matchingEmail)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.RemoveWMailFileProperties(wd, oDocument, matchingEmail);
                case Excel._Application xl: return ExcelO15Patcher.RemoveWMailFileProperties(xl, oDocument, matchingEmail);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.RemoveWMailFileProperties(ppt, oDocument, matchingEmail);
                case Visio.Application vs: return VisioO15Patcher.RemoveWMailFileProperties(vs, oDocument, matchingEmail);
            }
            return string.Empty;
        }

        internal static string BuilddaldaTiaStream(object oApp, object oDocument, string fileName, string oldStream)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.BuilddaldaTiaStream(wd, oDocument, fileName, oldStream);
                case Excel._Application xl: return ExcelO15Patcher.BuilddaldaTiaStream(xl, oDocument, fileName, oldStream);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.BuilddaldaTiaStream(ppt, oDocument, fileName, oldStream);
            }
            return oldStream;
        }

        #endregion

        #region opening and the file list

        internal static int OpenDocument(object oApp, string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.OpenDocument(wd, fileName, wsOpenType, ref Cancel);
                case Excel._Application xl: return ExcelO15Patcher.OpenWorkbook(xl, fileName, wsOpenType, ref Cancel);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.OpenPresentation(ppt, fileName, wsOpenType, ref Cancel);
                case MSP.Application pj: return ProjectO15Patcher.OpenProject(pj, fileName, wsOpenType, ref Cancel);
                case Visio.Application vs: return VisioO15Patcher.OpenDocument(vs, fileName, wsOpenType, ref Cancel);
                case global::Com.daldaTia.iwAddinObjects.WAddinAcrobatApp acrobat: return acrobat.OpenDocument(fileName);
            }
            return -1;
        }

        internal static bool NativeFileOpen(object oApp, string defaultPath)
        {
            switch (oApp)
            {
                case Excel._Application xl: return ExcelO15Patcher.NativeFileOpen(xl, defaultPath);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.NativeFileOpen(ppt, defaultPath);
                case MSP.Application pj: return ProjectO15Patcher.NativeFileOpen(pj, defaultPath);
                case Visio.Application vs: return VisioO15Patcher.NativeFileOpen(vs, defaultPath);
            }
            return false;
        }

        internal static bool RemoveFromFileMRU(object oApp, string fileName, bool notifyFileDeleted = false)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.RemoveFromFileMRU(wd, fileName);
                case Excel._Application xl: return ExcelO15Patcher.RemoveFromFileMRU(xl, fileName);
            }
            return false;
        }

        internal static bool UpdateWindowCaption(object oApp, object objDocument, string fileName, string caption, bool bClose = false)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.UpdateWindowCaption(wd, objDocument, fileName, caption);
                case Excel._Application xl: return ExcelO15Patcher.UpdateWindowCaption(xl, objDocument, fileName, caption);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.UpdateWindowCaption(ppt, objDocument, fileName, caption, bClose);
                case MSP.Application pj: return ProjectO15Patcher.UpdateWindowCaption(pj, objDocument, fileName, caption);
            }
            return false;
        }

        #endregion

        #region inserting

        internal static bool CanInsertLink(object oApp, bool showUI = false)
        {
            switch (oApp)
            {
                case Excel._Application xl: return ExcelO15Patcher.CanInsertLink(xl, showUI);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.CanInsertLink(ppt, showUI);
                case Visio.Application vs: return VisioO15Patcher.CanInsertLink(vs, showUI);
            }
            return GetDocumentCount(oApp, true, showUI) > 0;
        }

        internal static bool InsertPicture(object oApp, IWAddinFile wsFile, IWEnumAttemptFileOperation op)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.InsertPicture(wd, wsFile, op);
                case Excel._Application xl: return ExcelO15Patcher.InsertPicture(xl, wsFile, op);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.InsertPicture(ppt, wsFile, op);
            }
            return false;
        }

        internal static bool InsertHyperLink(object oApp, IWAddinCommandRaiseEventExtension raiseEventExtension, IWAddinFile wsFile, IWEnumAttemptFileOperation op)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.InsertHyperLink(wd, wsFile, op);
                case Excel._Application xl: return ExcelO15Patcher.InsertHyperLink(xl, wsFile, op);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.InsertHyperLink(ppt, wsFile, op);
                case Visio.Application vs: return VisioO15Patcher.InsertHyperLink(vs, wsFile, op);
            }
            return false;
        }

        internal static bool InsertFile(object oApp, IWAddinFile wsFile, IWEnumAttemptFileOperation op)
        {
            return oApp is Word.Application wd && WordO15Patcher.InsertFile(wd, wsFile, op);
        }

        internal static bool ReplaceSelectedContents(object oApp, string clauses)
        {
            return oApp is Word.Application wd && WordO15Patcher.ReplaceSelectedContents(wd, clauses);
        }

        #endregion

        #region compare and review

        /// <summary>The host name a compare is run for; null where the host can't compare.</summary>
        internal static object CompareSupportedAction(object oApp)
        {
            switch (oApp)
            {
                case Word.Application _: return "Word";
                case PowerPoint.Application _: return "PowerPoint";
            }
            return null;
        }

        internal static object CompareDocument(object oApp, IWAddinCommandRaiseEventExtension cmdExtensibility, IWAddinCompareOptions options)
        {
            return oApp is Word.Application wd ? WordO15Patcher.CompareDocument(wd, cmdExtensibility, options) : null;
        }

        internal static object CombineDocument(object oApp, IWAddinCommandRaiseEventExtension cmdExtensibility, IWAddinCompareOptions options)
        {
            return oApp is Word.Application wd ? WordO15Patcher.CombineDocument(wd, cmdExtensibility, options) : null;
        }

        internal static bool CompareMergeDocument(object oApp, IWAddinCommandRaiseEventExtension raiseEventExtension, IWAddinFile wsFile, IWEnumAttemptFileOperation op)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.CompareMergeDocument(wd, raiseEventExtension, wsFile, op);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.CompareMergePresentation(ppt, raiseEventExtension, wsFile, op);
            }
            return false;
        }

        /// <summary>Hides the original and revised documents a Word compare shows beside its result.</summary>
        internal static void CloseCompareSourceDocuments(object oApp)
        {
            if (oApp is Word.Application wd && wd.ActiveWindow != null)
                wd.ActiveWindow.ShowSourceDocuments = Word.WdShowSourceDocuments.wdShowSourceDocumentsNone;
        }

        internal static void OnEndReview(object oApp)
        {
            if (oApp is PowerPoint.Application ppt)
                PowerPointO15Patcher.OnEndReview(ppt);
        }

        #endregion

        #region protected view and the host

        internal static bool IsProtectedViewActivated(object oApp, object oFile = null)
        {
            switch (oApp)
            {
                case Word.Application wd: return WordO15Patcher.IsProtectedViewActivated(wd);
                case Excel._Application xl: return ExcelO15Patcher.IsProtectedViewActivated(xl);
                case PowerPoint.Application ppt: return PowerPointO15Patcher.IsProtectedViewActivated(ppt);
            }
            return false;
        }

        internal static bool IsAllowedinProtectedView(object oApp, string msgNoDocumentOpened, bool promptEnableEditing)
        {
            if (oApp is PowerPoint.Application ppt)
                return PowerPointO15Patcher.IsAllowedinProtectedView(ppt, msgNoDocumentOpened, promptEnableEditing);
            return !IsProtectedViewActivated(oApp);
        }

        internal static bool IsApplicationVisible(object oApp)
        {
            switch (oApp)
            {
                case Word.Application wd: return wd.Visible;
                case Excel._Application xl: return xl.Visible;
                case PowerPoint.Application ppt: return ppt.Visible == MsoTriState.msoTrue;
                case MSP.Application pj: return pj.Visible;
                case Visio.Application vs: return vs.Visible;
            }
            return false;
        }

        /// <summary>The host's major version is at least minVersion.</summary>
        internal static bool IsAddinSupported(object oApp, int minVersion)
        {
            string version = null;
            switch (oApp)
            {
                case Word.Application wd: version = wd.Version; break;
                case Excel._Application xl: version = xl.Version; break;
                case PowerPoint.Application ppt: version = ppt.Version; break;
                case MSP.Application pj: version = pj.Version; break;
                case Visio.Application vs: version = vs.Version; break;
            }
            int dot = version?.IndexOf('.') ?? -1;
            return int.TryParse(dot >= 0 ? version.Substring(0, dot) : version, out int major) && major >= minVersion;
        }

        /// <summary>The top window of this host process showing the file's name, else its main window.</summary>
        internal static IntPtr FindOfficeWindow(string fileName)
        {
            Process current = Process.GetCurrentProcess();
            string name = Path.GetFileName(fileName ?? string.Empty);
            if (!string.IsNullOrEmpty(name) && current.MainWindowTitle.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0)
            {
                IntPtr hwnd = NativeMethods.FindWindow(null, current.MainWindowTitle);
                if (hwnd != IntPtr.Zero)
                    return hwnd;
            }
            return current.MainWindowHandle;
        }

        internal static void BringOfficeWindowToFront(object oApp)
        {
            IntPtr hwnd = Process.GetCurrentProcess().MainWindowHandle;
            if (hwnd != IntPtr.Zero)
                SetForegroundWindow(hwnd);
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Puts the add-ins the host loads on its do-not-disable list, so a slow start does not
        /// make the host turn them off.
        /// </summary>
        internal static void AddDoNotDisableLlst(object oApp)
        {
            string appName = null, version = null;
            switch (oApp)
            {
                case Word.Application wd: appName = "Word"; version = wd.Version; break;
                case Excel._Application xl: appName = "Excel"; version = xl.Version; break;
                case PowerPoint.Application ppt: appName = "PowerPoint"; version = ppt.Version; break;
            }
            if (appName == null || string.IsNullOrEmpty(version))
                return;
            string addinsKey = @"Software\Microsoft\Office\" + appName + @"\Addins";
            string listKey = @"Software\Microsoft\Office\" + version + @"\" + appName + @"\Resiliency\DoNotDisableAddinList";
            using (RegistryKey addins = Registry.CurrentUser.OpenSubKey(addinsKey))
            using (RegistryKey list = Registry.CurrentUser.CreateSubKey(listKey))
            {
                if (addins == null || list == null)
                    return;
                foreach (string progId in addins.GetSubKeyNames())
                    list.SetValue(progId, 1, RegistryValueKind.DWord);
            }
        }

        #endregion
    }
}
