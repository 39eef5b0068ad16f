/*
 * Wraps Microsoft Project interop calls for the add-in. It finds open projects by active state or
 * full path, reads their name, read-only and saved state, and maps between save-dialog indices,
 * file extensions, format-identifier strings and PjFileFormat values. It also opens, saves,
 * copies, exports and closes projects. Nearly every method first calls GetProjectCount, which
 * returns 0 instead of throwing when the Projects collection cannot be read, so a count of zero
 * means there is nothing to act on. Indices from GetProjectSaveAsTypes go into GetFileSaveFormat,
 * and its results feed SaveProjectDocumentWatchFormatInstalled. The class keeps no state, and
 * every method is static.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddIn = Microsoft.Office.Core.COMAddIn;
using Core = Microsoft.Office.Core;
using IO = System.IO;
using daldaTia.Utilities;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using Msg = daldaTia.Common.Properties.LocalizableResources;
using MSP = Microsoft.Office.Interop.MSProject;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;
using XL = Microsoft.Office.Interop.Excel;
using XVisio = Microsoft.Office.Interop.Visio;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>
    /// Stateless helper class. The constants below are grouped into dialog indices, file
    /// extensions, format-identifier strings and COM error codes.
    /// </summary>
    class ProjectO15Patcher
    {
        #region Project constants

        /// <summary>
        /// Possibles Project types that could be saved as.
        /// The order MUST MATCH with the controls on the save as dialog.
        /// </summary>
        private const int PROJECT_SAVE_PROJECT = 0;

        private const int PROJECT_SAVE_PROJECT2007 = 1;

        private const int PROJECT_SAVE_TEMPLATE = 2;

        private const int PROJECT_SAVE_TEMPLATE2007 = 3;

        private const int PROJECT_SAVE_XML = 4;

        /// <summary>
        /// Open-dialog indices start at 1 because slot 0 of the array from
        /// GetProjectExtensions(false) always holds the project extension. They index that
        /// 8-element array, not the save list.
        /// </summary>
        private const int PROJECT_OPEN_TEMPLATE = 1;

        private const int PROJECT_OPEN_WB = 2;

        private const int PROJECT_OPEN_XLSB = 3;

        private const int PROJECT_OPEN_WK97 = 4;

        private const int PROJECT_OPEN_TXT = 5;

        private const int PROJECT_OPEN_XL_CSV = 6;

        private const int PROJECT_OPEN_XML = 7;

        private const string PROJECT_EXTENSION = "mpp";

        private const string PROJECT_EXTENSION_TEMPLATE = "mpt";

        private const string XL_EXTENSION_WORKBOOK_12 = "xlsx";

        private const string XL_EXTENSION_WB_BINARY = "xlsb";

        private const string XL_EXTENSION_WORKBOOK_97 = "xls";

        private const string EXTENSION_PDF = "pdf";

        private const string EXTENSION_XPS = "xps";

        private const string XL_EXTENSION_TEXT = "txt";

        private const string XL_EXTENSION_CSV = "csv";

        private const string XML_EXTENSION = "xml";

        /// <summary>
        /// These identifiers are compared with the lower-cased string the application indexer
        /// returns for a file path. The versioned forms (".14", ".12", ".9") are matched separately
        /// from the plain ones.
        /// </summary>
        private const string FORMAT_MPP = "msproject.mpp";

        private const string FORMAT_MPP_14 = "msproject.mpp.14";

        private const string FORMAT_MPP_12 = "msproject.mpp.12";

        private const string FORMAT_MPP_9 = "msproject.mpp.9";

        private const string FORMAT_MPT = "msproject.mpt";

        private const string FORMAT_MPT_14 = "msproject.mpt.14";

        private const string FORMAT_MPT_12 = "msproject.mpt.12";

        private const string FORMAT_XML = "msproject.xml";

        private const string FORMAT_CSV = "msproject.csv";

        private const string FORMAT_TXT = "msproject.txt";

        /// <summary>
        /// OpenProject checks for this code to show an invalid-content message instead of the
        /// generic open-error box.
        /// </summary>
        private const int ERR_SAVE_FAILED_OR_CANCELLED = unchecked((int)0x800A03EC);

        /// <summary>
        /// GetActiveProjectFullName and GetProjectCount do not publish COM errors carrying this
        /// code.
        /// </summary>
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);

        #endregion

        /// <summary>
        /// Returns active project
        /// </summary>
        /// <param name="projApp"></param>
        /// <returns></returns>
        internal static MSP.Project GetActiveProject(MSP.Application projApp)
        {
            // Stays null when no projects are open, so callers get null rather than an exception.
            MSP.Project project = null;

            try
            {
                if (GetProjectCount(projApp, false, string.Empty) > 0)
                {
                    project = projApp.ActiveProject;
                    if (project == null)
                    {
                        // ActiveProject can be null while projects are open. The Projects
                        // collection is 1-based, so index 1 is the first open project and serves
                        // as the fallback.
                        project = projApp.Projects[1];
                    }
                }
            }
            catch
            {
                // Any failure, including COM errors from a busy application, is reported the same
                // way as having no project.
                return null;
            }

            return project;
        }

        /// <summary>
        /// Returns full name of active project
        /// </summary>
        /// <param name="projApp">MSP app object instance</param>
        /// <param name="isReadOnly">whether active file is opened read-only</param>
        /// <param name="fileObject">output active project file</param>
        /// <returns></returns>
        internal static string GetActiveProjectFullName(MSP.Application projApp, out bool isReadOnly, out object fileObject)
        {
            string activeFileName = string.Empty;
            isReadOnly = false;

            // fileObject is assigned before the property reads, so when FullName or ReadOnly
            // throws, the caller still gets the project but with an empty name and isReadOnly
            // false.
            fileObject = ProjectO15Patcher.GetActiveProject(projApp);

            try
            {
                if (fileObject != null)
                {
                    MSP.Project project = fileObject as MSP.Project;
                    activeFileName = project.FullName;
                    isReadOnly = project.ReadOnly;
                }
            }
            catch (COMException comEx)
            {
                //for this specific exception code do not publish exception log as it is too many events 
                if (comEx.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_AddIn, comEx, "GetActiveProjectFullName");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_AddIn, ex, string.Empty);
            }

            return activeFileName;
        }

        /// <summary>
        /// Returns full name of active project
        /// </summary>
        /// <param name="projApp"></param>
        /// <returns>Empty string if nothing in context</returns>
        internal static string GetActiveProjectFullName(MSP.Application projApp)
        {
            // Unlike GetActiveProject, this overload has no fallback to Projects[1]. If
            // ActiveProject is null, GetProjectFullName receives null and the result is empty.
            if (GetProjectCount(projApp, false, string.Empty) > 0)
            {
                return GetProjectFullName(projApp, projApp.ActiveProject);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns name of Active Project without its extension
        /// </summary>
        /// <param name="projApp"></param>
        /// <returns>name of active project without extension</returns>
        internal static string GetActiveProjectNameWithoutExtension(MSP.Application projApp)
        {
            string activeDocName = null;
            MSP.Project project = GetActiveProject(projApp);
            if (project != null)
            {
                activeDocName = project.Name;
                // LastIndexOf drops only the final extension: "Plan.v2.mpp" gives "Plan.v2".
                // Requiring dotIndex > 0 leaves a name whose only dot is the first character, such
                // as ".mpp", unchanged.
                int dotIndex = activeDocName.LastIndexOf(".");
                if (dotIndex > 0)
                {
                    activeDocName = activeDocName.Substring(0, dotIndex);
                }
                return activeDocName;
            }
            return String.Empty;
        }

        /// <summary>
        /// We need this because Project 2010 documents are edited using an External MDI.
        /// When no document is active, the obj will return a count==0.
        /// </summary>
        /// <param name="projApp">project application</param>
        /// <param name="showUI">do we want to log a message if count==0?</param>
        /// <param name="NoDocumentOpenedMeg">message shown when no project is open</param>
        /// <returns>How many Project documents are open.</returns>
        internal static int GetProjectCount(MSP.Application projApp, bool showUI, string NoDocumentOpenedMeg)
        {
            // count stays 0 when reading Projects.Count throws a COMException. Exceptions of other
            // types are not caught here and reach the caller.
            int count = 0;
            try
            {
                count = projApp.Projects.Count;

                // The box appears only when showUI is true and a non-empty format string is given.
                // Its {0} placeholder receives the localized project label.
                if (count == 0 && (showUI && !string.IsNullOrEmpty(NoDocumentOpenedMeg)))
                {
                    iwMessageBox.Show(string.Format(NoDocumentOpenedMeg, Msg.IDS_PROJECT), Msg._DALDATIA_NORMAL,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_AddIn, ex, "GetProjectCount");
                }
            }
            return count;
        }

        /// <summary>
        /// Gets the project from a given file name.
        /// </summary>
        /// <param name="projApp">The prj app.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        internal static MSP.Project GetProjectByName(MSP.Application projApp, string fileName)
        {
            // Returns before the trace-enter call, so a null application or empty name produces no
            // trace entry.
            if (projApp == null || string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            Log.TraceEnter((Int32)MethodTraceRange.SLOW_RARE);

            MSP.Project foundDoc = null;
            try
            {
                if (GetProjectCount(projApp, false, String.Empty) > 0)
                {
                    foreach (MSP.Project openedProject in projApp.Projects)
                    {
                        // Compares full paths ordinally and case-insensitively, and the first
                        // match wins. Projects that are null are skipped. On an exception the
                        // error is logged, TraceExit still runs and null is returned.
                        if (openedProject != null && String.Compare(openedProject.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            foundDoc = openedProject;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "GetProjectByName");
            }

            Log.TraceExit((Int32)MethodTraceRange.SLOW_RARE);
            return foundDoc;
        }

        /// <summary>
        /// Returns empty when oFile is null, is not a Project, or when no projects are open.
        /// </summary>
        internal static string GetProjectFullName(MSP.Application projApp, object oFile)
        {
            if (oFile != null && GetProjectCount(projApp, false, String.Empty) > 0)
            {
                MSP.Project project = oFile as MSP.Project;
                if (project != null)
                {
                    return project.FullName;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Builds the save-type list as "label@index" strings, so the dialog can pair display text
        /// with the index that GetFileSaveFormat expects. The extensions argument receives the
        /// 7-element save array, whose positions match those indices. lSaveAsTypesIndex changes
        /// only when the file's format identifier is recognised or when it arrives negative.
        /// </summary>
        internal static ArrayList GetProjectSaveAsTypes(MSP.Application pjApp, String FileFullName, ref String[] extensions, ref int lSaveAsTypesIndex, ref bool bEnableSaveAsType)
        {
            // The save-type selector is always enabled, whatever the file.
            bEnableSaveAsType = true;

            ArrayList arrTypes = new ArrayList
            {
                String.Format("{0}@{1}", Msg.PJ_PROJECT, PROJECT_SAVE_PROJECT),
                String.Format("{0}@{1}", Msg.PJ_PROJECT_2007, PROJECT_SAVE_PROJECT2007),
                String.Format("{0}@{1}", Msg.PJ_TEMPLATE, PROJECT_SAVE_TEMPLATE),
                String.Format("{0}@{1}", Msg.PJ_TEMPLATE_2007, PROJECT_SAVE_TEMPLATE2007),
                String.Format("{0}@{1}", Msg.MP_XML, PROJECT_SAVE_XML)
            };

            extensions = ProjectO15Patcher.GetProjectExtensions(true);

            string formatID = string.Empty;
            // Format detection runs only for an existing file and a non-null application. The
            // application indexer, given the path, returns that file's format-identifier string.
            if (pjApp != null && FileUtil.FileExists(FileFullName) == FileUtil.FileExistResult.fileExisted)
            {
                formatID = pjApp[FileFullName, Type.Missing, Type.Missing];
                if (!string.IsNullOrEmpty(formatID))
                {
                    formatID = formatID.ToLowerInvariant();
                    // The identifier is lower-cased first, so "MSProject.MPP.12" becomes
                    // "msproject.mpp.12" and selects index 1. Unknown identifiers leave the
                    // caller's index untouched.
                    switch (formatID)
                    {
                        case FORMAT_MPP:
                        case FORMAT_MPP_14:
                            lSaveAsTypesIndex = PROJECT_SAVE_PROJECT;
                            break;

                        case FORMAT_MPP_12:
                            lSaveAsTypesIndex = PROJECT_SAVE_PROJECT2007;
                            break;

                        case FORMAT_MPT:
                        case FORMAT_MPT_14:
                            lSaveAsTypesIndex = PROJECT_SAVE_TEMPLATE;
                            break;

                        case FORMAT_MPT_12:
                            lSaveAsTypesIndex = PROJECT_SAVE_TEMPLATE2007;
                            break;

                        case FORMAT_XML:
                            lSaveAsTypesIndex = PROJECT_SAVE_XML;
                            break;

                        default:
                            break;
                    }
                }
            }

            // A negative index means the caller had no selection and detection did not set one. It
            // defaults to 0, then the extension can override it: "plan.mpt" gives ".mpt", then
            // "mpt", then 2, and "data.xml" gives 4. A missing or unlisted extension keeps 0.
            if (lSaveAsTypesIndex < 0)
            {
                lSaveAsTypesIndex = PROJECT_SAVE_PROJECT;
                string extension = string.IsNullOrEmpty(FileFullName) ? "" : IO.Path.GetExtension(FileFullName);
                if (!string.IsNullOrEmpty(extension))
                {
                    extension = extension.TrimStart(new char[] { '.' });
                }

                if (!string.IsNullOrEmpty(extension))
                {
                    if (string.Compare(PROJECT_EXTENSION, extension, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        lSaveAsTypesIndex = PROJECT_SAVE_PROJECT;
                    }
                    else if (string.Compare(PROJECT_EXTENSION_TEMPLATE, extension, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        lSaveAsTypesIndex = PROJECT_SAVE_TEMPLATE;
                    }
                    else if (string.Compare(XML_EXTENSION, extension, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        lSaveAsTypesIndex = PROJECT_SAVE_XML;
                    }
                }
            }
            return arrTypes;
        }

        /// <summary>
        /// Turns a dialog index into two outputs: the returned PjFileFormat as an int, and
        /// FormatID. Indices 0 to 2 select an enum value and leave FormatID empty. Indices 3 and 4
        /// leave the enum at pjMPP and set FormatID to an identifier string, which SaveAs later
        /// uses. An out-of-range index gives pjMPP with an empty FormatID.
        /// </summary>
        internal static int GetFileSaveFormat(MSP.Application projApp, int lIndex, ref object FormatID)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            MSP.PjFileFormat enFormat = MSP.PjFileFormat.pjMPP;
            FormatID = string.Empty;

            switch (lIndex)
            {
                case PROJECT_SAVE_PROJECT:
                    {
                        enFormat = MSP.PjFileFormat.pjMPP;
                        break;
                    }

                case PROJECT_SAVE_PROJECT2007:
                    {
                        enFormat = MSP.PjFileFormat.pjMPP12;
                        break;
                    }

                case PROJECT_SAVE_TEMPLATE:
                    {
                        enFormat = MSP.PjFileFormat.pjMPT;
                        break;
                    }

                case PROJECT_SAVE_TEMPLATE2007:
                    {
                        FormatID = FORMAT_MPT_12;
                        break;
                    }

                case PROJECT_SAVE_XML:
                    {
                        FormatID = FORMAT_XML;
                        break;
                    }

                default:
                    break;
            }

            Log.TraceExit(string.Format("return : {0}, formatID: {1}", enFormat, FormatID));
            return (int)enFormat;
        }

        internal static DateTime GetLastSaveTime(MSP.Application projApp, object oDocument)
        {
            // MinValue is the result for a non-project, a read failure, or a value that does not
            // parse, because a failed TryParse also sets MinValue.
            DateTime lastSaveTime = DateTime.MinValue;
            if (!(oDocument is MSP.Project))
            {
                return lastSaveTime;
            }

            MSP.Project prjDoc = oDocument as MSP.Project;
            dynamic docInfo = null;
            try
            {
                docInfo = (prjDoc).BuiltinDocumentProperties;
                if (docInfo != null)
                {
                    // The property is read by name through late binding on the dynamic
                    // BuiltinDocumentProperties collection. The ?. operator skips the parse input
                    // when the item is null.
                    dynamic lastSave = docInfo["Last save time"];
                    DateTime.TryParse(lastSave?.Value.ToString(), out lastSaveTime);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "GetLastSaveTime");
            }
            finally
            {
                // Runs in finally, so the properties COM object is released even when the lookup
                // throws.
                ComUtil.ComRelease(docInfo);
            }

            return lastSaveTime;
        }

        internal static object GetOfficeObjectByFileName(MSP.Application projApp, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            // Linear search on full path, ordinal and case-insensitive, returning null when
            // nothing matches. There is no try block, so COM errors reach the caller.
            MSP.Projects openedProjects = projApp.Projects;
            if (openedProjects.Count > 0)
            {
                foreach (MSP.Project openedProject in openedProjects)
                {
                    if (string.Compare(openedProject.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return openedProject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The SaveAs dialog only shows the saving options since version 2007 of the Project.
        /// For 2003 versions, it shows the "create" options.
        /// Hence, forced hardcoding.
        /// </summary>
        /// <returns></returns>
        public static string[] GetProjectExtensions(bool b4Save)
        {
            //If we make this selectable by the user, we should place this array in a constants file.
            //See Excel code.
            string[] szExtensions = b4Save ? new string[7] : new string[8];
            // Slot 0 always holds the project extension. Save positions follow the PROJECT_SAVE_*
            // indices, so both project entries map to "mpp" and both template entries to "mpt".
            // Open positions follow PROJECT_OPEN_*, covering template, workbook, text, CSV and XML
            // imports.
            szExtensions[0] = PROJECT_EXTENSION;

            if (b4Save)
            {
                szExtensions[PROJECT_SAVE_PROJECT2007] = PROJECT_EXTENSION;
                szExtensions[PROJECT_SAVE_TEMPLATE] = PROJECT_EXTENSION_TEMPLATE;
                szExtensions[PROJECT_SAVE_TEMPLATE2007] = PROJECT_EXTENSION_TEMPLATE;
                szExtensions[PROJECT_SAVE_XML] = XML_EXTENSION;
            }
            else
            {
                szExtensions[PROJECT_OPEN_TEMPLATE] = PROJECT_EXTENSION_TEMPLATE;
                szExtensions[PROJECT_OPEN_WB] = XL_EXTENSION_WORKBOOK_12;
                szExtensions[PROJECT_OPEN_XLSB] = XL_EXTENSION_WB_BINARY;
                szExtensions[PROJECT_OPEN_WK97] = XL_EXTENSION_WORKBOOK_97;
                szExtensions[PROJECT_OPEN_TXT] = XL_EXTENSION_TEXT;
                szExtensions[PROJECT_OPEN_XL_CSV] = XL_EXTENSION_CSV;
                szExtensions[PROJECT_OPEN_XML] = XML_EXTENSION;
            }

            return szExtensions;
        }

        internal static int GetProjectSavedFormat(MSP.Application projApp, object oFile)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            MSP.PjFileFormat enFormat = MSP.PjFileFormat.pjMPP;
            MSP.Project project = oFile as MSP.Project;
            // A project with an empty Path has never been saved, so it and any non-project object
            // get pjMPP. This return skips the TraceExit call.
            if (project == null || string.IsNullOrEmpty(project.Path))
            {
                return (int)enFormat;
            }

            // The identifier is fetched through the project's own Application indexer. Recognised
            // lower-cased values map to an enum, and any other value keeps pjMPP.
            string formatID = project.Application[project.FullName, Type.Missing, Type.Missing];
            switch (formatID.ToLowerInvariant())
            {
                case FORMAT_MPP_14:
                case FORMAT_MPP:
                    enFormat = MSP.PjFileFormat.pjMPP;
                    break;

                case FORMAT_MPP_12:
                    enFormat = MSP.PjFileFormat.pjMPP12;
                    break;

                case FORMAT_MPT_14:
                case FORMAT_MPT:
                    enFormat = MSP.PjFileFormat.pjMPT;
                    break;

                case FORMAT_MPT_12:
                    enFormat = MSP.PjFileFormat.pjMPP12;
                    break;

                case FORMAT_MPP_9:
                    enFormat = MSP.PjFileFormat.pjMPP9;
                    break;

                default:
                    break;
            }

            Log.TraceExit(string.Format("return : {0}, formatID: {1}", enFormat, formatID), (int)MethodTraceRange.SLOW_RARE);
            return (int)enFormat;
        }

        internal static object GetWrapCommandManager(MSP.Application projApp)
        {
            object mgr = null;

            // Scans the loaded COM add-ins for one fixed ProgId, using an exact case-sensitive
            // comparison, and returns its automation Object. The result is null when that add-in
            // is not present.
            foreach (AddIn addin in projApp.COMAddIns)
            {
                if (addin.ProgId == "daldaTia.ProjectVstoAddIn.15")
                {
                    mgr = addin.Object;
                    break;
                }
            }
            return mgr;
        }

        internal static bool IsActiveProject(MSP.Application projApp, object objDocument)
        {
            int count = projApp.Profiles.Count;
            if (count > 0)
            {
                // A null or non-Project argument yields false.
                MSP.Project project = objDocument as MSP.Project;
                if (project != null && projApp.ActiveProject == project)
                {
                    return true;
                }
            }

            return false;
        }

        internal static bool IsAnyCheckedoutdaldaTiaFiles(MSP.Application projApp)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool opendCheckout = false;
            try
            {
                if (GetProjectCount(projApp, false, String.Empty) > 0)
                {
                    foreach (MSP.Project prjDoc in projApp.Projects)
                    {
                        // Stops at the first open project that the shared check reports as new or
                        // checked out; that check gets the project's full name, read-only flag and
                        // saved flag. An exception is logged and the result is false.
                        if (BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile(prjDoc.FullName, prjDoc.ReadOnly, prjDoc.Saved))
                        {
                            opendCheckout = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "IsAnydaldaTiaFiles");
            }
            Log.TraceExit(String.Format("return : {0}", opendCheckout), (int)MethodTraceRange.SLOW_RARE);
            return opendCheckout;
        }

        internal static bool IsProjectReadOnly(object objDocument)
        {
            MSP.Project project = objDocument as MSP.Project;
            // Null or non-project input yields false.
            return project != null && project.ReadOnly;
        }

        internal static bool IsProjectReadOnly(MSP.Application projApp, string filePathToCheck)
        {
            try
            {
                if (GetProjectCount(projApp, false, string.Empty) > 0)
                {
                    MSP.Project projectToCheck = null;
                    foreach (MSP.Project prj in projApp.Projects)
                    {
                        // Unlike GetProjectByName, this uses ordinal, case-sensitive equality, so
                        // a path differing only in case is not found. An unknown path or an error
                        // returns false.
                        if (prj.FullName == filePathToCheck)
                        {
                            projectToCheck = prj;
                            break;
                        }
                    }
                    if (projectToCheck != null)
                    {
                        return projectToCheck.ReadOnly;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "IsProjectReadOnly");
            }
            return false;
        }

        internal static bool IsProjectSaved(MSP.Application projApp, object oFile)
        {
            // With no projects open, or a null object, the project is reported as saved.
            if (GetProjectCount(projApp, false, string.Empty) == 0 || oFile == null)
            {
                return true;
            }

            try
            {
                MSP.Project project = oFile as MSP.Project;
                if (project != null)
                {
                    // A non-Project object or an exception while reading Saved falls through to
                    // false.
                    return project.Saved;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "IsProjectSaved");
            }
            return false;
        }

        /// <summary>
        /// Check to see if an open document is available
        /// </summary>
        /// <param name="projApp"></param>
        /// <param name="UI"></param>
        /// <returns> Save As is not allowed if no active window. </returns>
        internal static bool IsSaveAllowed(MSP.Application projApp, bool UI)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool enableSaveAs = false;
            // Allows save as soon as any project is open. Whether a window is active is not
            // checked here.
            if (GetProjectCount(projApp, false, String.Empty) > 0)
            {
                enableSaveAs = true;
            }
            else if (UI)
            {
                // Shown only when UI is true and no project is open.
                iwMessageBox.Show(string.Format(Msg.IDS_NO_ACTIVE_DOCUMENT_SAVE, Msg.IDS_PROJECT), Msg._DALDATIA_NORMAL,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            Log.TraceExit(String.Format("return : {0}", enableSaveAs), (int)MethodTraceRange.SLOW_RARE);
            return enableSaveAs;
        }

        internal static bool UpdateWindowCaption(MSP.Application projApp, object objDocument, string fileName, string caption)
        {
            if (projApp == null)
            {
                throw new ArgumentNullException("projApp");
            }

            bool bHasActiveDoc = false;
            bool bUpdatedCaption = false;
            MSP.Project projectDoc = objDocument as MSP.Project;

            try
            {
                // Resolves the target in order: the given object, then a search by file name, then
                // the active project.
                if (projectDoc == null)
                {
                    projectDoc = GetOfficeObjectByFileName(projApp, fileName) as MSP.Project;
                }

                if (projectDoc == null)
                {
                    projectDoc = ProjectO15Patcher.GetActiveProject(projApp);
                    if (projectDoc != null)
                    {
                        // Marks that the project came from GetActiveProject, which decides the
                        // release at the end.
                        bHasActiveDoc = true;
                    }
                }

                if (projectDoc == null)
                {
                    return false;
                }

                if (projectDoc.Application.ActiveWindow == null)
                {
                    //Project is in Protected view, window property is not available.
                    return false;
                }

                // The caption is changed only when the application is visible, a window is active
                // and projects are open. Otherwise the method returns false without changes.
                if (projApp.Visible &&
                    projectDoc.Application.ActiveWindow != null &&
                    ProjectO15Patcher.GetProjectCount(projApp, false, string.Empty) > 0)
                {
                    if (string.IsNullOrEmpty(caption))
                    {
                        caption = projectDoc.Name;
                    }
                    // Captions longer than 200 characters are cut to their first 200.
                    if (caption.Length > 200)
                    {
                        caption = caption.Substring(0, 200);
                    }
                    // Continues only for a project saved to disk whose FullName equals fileName
                    // exactly (case-sensitive), and whose name carries a "(number.version)" part.
                    if (!string.IsNullOrEmpty(projectDoc.Path) && projectDoc.FullName == fileName)
                    {
                        if (!FileContainsiManDocInfo(projectDoc))
                        {
                            return false;
                        }
                        else
                        {
                            // Looks for the open project that the current window caption belongs
                            // to. The caption is rewritten only when it matches this project or no
                            // project, so a window showing another project is left alone.
                            MSP.Project pjWithFileCaptionName = WindowCaptionMatchesProject(projApp, projectDoc, projectDoc.Application.ActiveWindow.Caption);
                            if (pjWithFileCaptionName == null || pjWithFileCaptionName == projectDoc)
                            {
                                bUpdatedCaption = true;
                                // project 2016 delays in Captions with [Read-Only] text. 
                                string strReadOnly = (projectDoc.ReadOnly) ? String.Format("[{0}]", Msg.IDB_READ_ONLY) : String.Empty;
                                // The format identifier of the saved file decides the
                                // compatibility tag.
                                string fileInternalType = projectDoc.Application[projectDoc.FullName, Type.Missing, Type.Missing];
                                //Lower case is necessary
                                fileInternalType = !string.IsNullOrEmpty(fileInternalType) ? fileInternalType.ToLowerInvariant() : string.Empty;
                                //The files with .mpt extension starts with msproject.mpt.12 or msproject.mpp.12, 
                                //and Files with .mpp extension starts with msproject.mpp.14
                                //to check the compatibility mode with file extension value is inverted.
                                string strCompatible = string.Empty;
                                // Example: "msproject.mpp.12" contains "msproject.mpp" and is not
                                // the ".14" form, so the tag is added. "msproject.mpp.14" gets no
                                // tag, and the plain "msproject.mpp" does get one.
                                if (!string.IsNullOrEmpty(fileInternalType) &&
                                    ((fileInternalType != FORMAT_MPP_14 && fileInternalType.Contains(FORMAT_MPP)) ||
                                    (fileInternalType != FORMAT_MPT_14 && fileInternalType.Contains(FORMAT_MPT))))
                                {
                                    strCompatible = String.Format("[{0}]", Msg.COMPATIBILITY_MODE);
                                }
                                // The parts are joined with no separators: base caption, then the
                                // read-only tag if any, then the compatibility tag if any.
                                projectDoc.Application.ActiveWindow.Caption = caption + strReadOnly + strCompatible;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "UpdateWindowCaption");
            }

            if (bHasActiveDoc)
            {
                // Only a project obtained from GetActiveProject in this call is released. A
                // project passed in, or found by file name, is not released here.
                ComUtil.ComRelease(projectDoc);
            }

            return bUpdatedCaption;
        }

        private static bool FileContainsiManDocInfo(MSP.Project pj)
        {
            string versionStr;
            // True only when both the number and the version parsed from the name are non-empty.
            // Example: "Plan (1234.2).mpp" gives "1234" and "2", so it returns true; "Plan.mpp"
            // has no parentheses and returns false.
            if (string.IsNullOrEmpty(GetDocNumVerFromName(pj.Name, out versionStr)) || string.IsNullOrEmpty(versionStr))
            {
                return false;
            }
            return true;
        }

        private static MSP.Project WindowCaptionMatchesProject(MSP.Application projApp, MSP.Project currPj, string caption)
        {
            // The current project is tested first, so it wins over another open project with a
            // matching caption. Otherwise the first other matching project is returned, or null if
            // none match.
            if (WindowCaptionMatchesProject(currPj, caption))
            {
                return currPj;
            }
            foreach (MSP.Project pj in projApp.Projects)
            {
                if (pj != currPj && WindowCaptionMatchesProject(pj, caption))
                {
                    return pj;
                }
            }
            return null;
        }

        private static bool WindowCaptionMatchesProject(MSP.Project pj, string caption)
        {
            // A null project with an empty caption counts as a match. Either one missing on its
            // own is a mismatch.
            if (pj == null && string.IsNullOrEmpty(caption))
            {
                return true;
            }
            if (pj == null || string.IsNullOrEmpty(caption))
            {
                return false;
            }

            // Matches when the caption contains the project name, or when it contains both the
            // number and the version parsed from that name.
            if (caption.Contains(pj.Name))
            {
                return true;
            }
            string versionStr;
            string docnum = GetDocNumVerFromName(pj.Name, out versionStr);
            if (caption.Contains(docnum) && caption.Contains(versionStr))
            {
                return true;
            }

            return false;
        }

        private static string GetDocNumVerFromName(string text, out string version)
        {
            String docnum = String.Empty;
            version = String.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return String.Empty;
            }

            // Uses the last "(" and the last ")" in the text, so an earlier pair of parentheses in
            // a name is ignored.
            int startIdx = text.LastIndexOf("(");
            int endIdx = text.LastIndexOf(")");

            if (startIdx < 0 || endIdx < 0)
            {
                return String.Empty;
            }

            // The first dot after "(" splits the number from the version. For "Plan (1234.2).mpp",
            // startIdx is 5, dotIndex is 10 and endIdx is 12, giving number "1234" and version
            // "2".
            int dotIndex = text.IndexOf('.', startIdx + 1);
            if (dotIndex < 0 || dotIndex > endIdx)
            {
                return string.Empty;
            }

            docnum = text.Substring(startIdx + 1, dotIndex - startIdx - 1);
            // An empty number, as in "(.3)", returns at once and leaves the version empty.
            if (string.IsNullOrEmpty(docnum))
            {
                return docnum;
            }
            version = text.Substring(dotIndex + 1, endIdx - dotIndex - 1);
            return docnum;
        }

        internal static bool CloseAllFiles(MSP.Application projApp)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            if (projApp == null)
            {
                return false;
            }

            if (GetProjectCount(projApp, false, String.Empty) > 0)
            {
                // Returns FileCloseAllEx's result; with pjPromptSave, unsaved changes are prompted
                // for. This path returns before TraceExit.
                return projApp.FileCloseAllEx(MSP.PjSaveType.pjPromptSave);
            }

            Log.TraceExit((int)MethodTraceRange.SLOW_RARE);
            return false;
        }

        internal static bool NativeFileOpen(MSP.Application projApp, string defaultPath)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool bOpenDlgResult = false;
            // The count before the dialog is the baseline for judging whether anything was opened.
            int iProjectCount = GetProjectCount(projApp, false, string.Empty);
            try
            {
                //No easy way to do SetCurrentDir in office
                projApp.CommandBars.ExecuteMso("FileOpen");
                // Success means the project count grew, for example from 2 before to 3 after.
                // Cancelling the dialog, or choosing a file already open, leaves the count
                // unchanged and gives false.
                if (GetProjectCount(projApp, false, string.Empty) > iProjectCount)
                {
                    bOpenDlgResult = true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, string.Empty);
            }

            Log.TraceExit((int)MethodTraceRange.SLOW_RARE);
            return bOpenDlgResult;
        }

        /// <summary>
        /// Returns 0 when the file was already open or the open went ahead. It returns 1 when
        /// FileOpenEx returns false, which also sets Cancel. It returns -1 after an exception has
        /// been reported to the user.
        /// </summary>
        internal static int OpenProject(MSP.Application projApp, string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool bReadOnly = false;
            int retry = 0;
            object readOnly;
            object missing;
            string formatID;
            object officeFormat;

            try
            {
                MSP.Project prjDoc = GetProjectByName(projApp, fileName);
                if (prjDoc != null)
                {
                    // An already-open project counts as opened. Cancel is left unchanged.
                    return 0;
                }

                if (wsOpenType == IWEnumAttemptFileOperation.full_read_only)
                {
                    bReadOnly = true;
                }
                // The read-only flag is boxed to object so it can be passed as FileOpenEx's
                // read-only argument.
                readOnly = Convert.ChangeType(bReadOnly, typeof(object));
                missing = Missing.Value;
                // The detected format identifier is passed through so the file opens in its own
                // format. When none is found, null is passed instead.
                formatID = projApp[fileName, Type.Missing, Type.Missing];
                officeFormat = (!string.IsNullOrEmpty(formatID)) ? formatID : null;

                // pjPromptPool lets Project ask the user how to handle a resource pool tied to the
                // file.
                if (!projApp.FileOpenEx(
                    /*  Name= */ fileName,
                    /*  ReadOnly= */ readOnly,
                    /*  Merge= */ missing,
                    /*  TaskInformation= */ missing,
                    /*  Table= */ missing,
                    /*  Sheet= */ missing,
                    /*  NoAuto= */ missing,
                    /*  UserID= */ missing,
                    /*  DatabasePassWord= */ missing,
                    /*  FormatID= */ officeFormat,
                    /*  Map= */ missing,
                    /*  openPool= */ MSP.PjPoolOpen.pjPromptPool))
                {
                    Cancel = true;
                    retry = 1;
                }
                else
                {
                    // After a writable open, the project must be findable by full path. If it is
                    // not, Cancel is set, though the return value stays 0.
                    if (!bReadOnly)
                    {
                        if (GetProjectByName(projApp, fileName) == null)
                        {
                            Cancel = true;
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                // The specific code shows a short invalid-content message using just the file
                // name. Any other COM error is logged and shown in a themed error box.
                if (ex.ErrorCode == ERR_SAVE_FAILED_OR_CANCELLED)
                {
                    iwMessageBox.Show(String.Format(Msg.IDS_INVALID_CONTENT, IO.Path.GetFileName(fileName)), Msg._DALDATIA_NORMAL,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_AddIn, ex, String.Empty);
                    using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(String.Format(Msg.ERROR_DOCOPEN, fileName), ex);
                    }
                }
                retry = -1;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_AddIn, ex, String.Empty);
                using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(Msg.ERROR_DOCOPEN, fileName), ex);
                }
                retry = -1;
            }

            Log.TraceExit((int)MethodTraceRange.SLOW_RARE);
            return retry;
        }

        internal static bool SaveProjectCopyAs(MSP.Application projApp, object objDocument, string newFileName)
        {
            bool success = false;
            Log.TraceEnter(String.Format("SaveDocumentAsCopy - new file name: {0}", newFileName), (int)MethodTraceRange.SLOW_RARE);
            MSP.Project prjDoc;
            try
            {
                // Copies the file on disk rather than asking Project to save. The copy therefore
                // reflects the saved state only.
                prjDoc = objDocument as MSP.Project;
                if (prjDoc == null)
                {
                    throw new ArgumentNullException("objDocument");
                }
                // The comparison is case-insensitive, so "A.mpp" and "a.mpp" count as the same
                // file. The exception is caught below, shown to the user, and the method returns
                // false.
                if (String.Compare(prjDoc.FullName, newFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    throw new ArgumentOutOfRangeException("source and target name cannot be the same");
                }

                // An unsaved project is not copied, and the method returns false with no message.
                if (prjDoc.Saved)
                {
                    FileUtil.FileCopy(prjDoc.FullName, newFileName, true);
                    success = true;
                }
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Application, ex, "SaveDocumentAsCopy");
                using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(ex.Message, ex, "VisioO15Patcher::SaveDocumentAsCopy");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Application, ex, "SaveDocumentAsCopy");
                using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(ex, "VisioO15Patcher::SaveDocumentAsCopy");
                }
            }

            Log.TraceExit();
            return success;
        }

        internal static bool SaveProjectDocumentWatchFormatInstalled(MSP.Application projApp, object objDocument, string newFileName, int fileFormat, object FormatID = null)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool bNewFileCreated = false;
            bool releaseRequired = false;
            MSP.Project toCloseProject = null;
            if (string.IsNullOrEmpty(newFileName))
            {
                return false;
            }

            // Whether the target existed before saving decides how success is judged at the end.
            int preFileExist = FileUtil.FileExists(newFileName);

            toCloseProject = objDocument as MSP.Project;
            if (toCloseProject == null)
            {
                toCloseProject = GetActiveProject(projApp);
                // Only a project obtained here through GetActiveProject is released afterwards.
                releaseRequired = (toCloseProject != null);

                if (toCloseProject == null)
                {
                    return false;
                }

                Log.Debug(String.Format("document to be closed is {0}", toCloseProject.FullName));
            }

            String oldFileName = toCloseProject.FullName;
            // A target equal to the current path (case-insensitive) becomes a plain save, done
            // only when there are unsaved changes. Any other path becomes a SaveAs.
            if (String.Compare(toCloseProject.FullName, newFileName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (!toCloseProject.Saved)
                {
                    Log.Debug(String.Format("Before save '{0}' ", newFileName));
                    // SaveAs Ctrl+F12 with same path and file name(no FileName/Path args passed to iwApp::SaveAs) 
                    // this will call ProjectO15Patcher::SaveProjectDocumentWatchFormatInstalled with newFileName and toCloseProject.FullName both same
                    // then PatchedProjectApplication::FileSave is invoked, which fires ItemEvents_SavedEventHandler i.e. Application_ProjectSetDocumentChangedState
                    // due to this it generates false positive SetDocumentChanged event on EW to UWP on SaveAs with same name as just text(physical file not modified yet)
                    // Could not find kind of MSP.Application.DocumentChanged eventhandler now
                    projApp.FileSave();

                    Log.Debug(String.Format("After save '{0}' ", toCloseProject.FullName));
                }
            }
            else
            {
                // The target directory is ensured before SaveAs.
                FileUtil.EnsureDirectoryExists(newFileName, true);
                // A negative fileFormat falls back to pjMPP.
                var projFileFormat = (fileFormat >= 0) ? (MSP.PjFileFormat)fileFormat : MSP.PjFileFormat.pjMPP;

                Log.Debug(String.Format("save '{0}' as '{1}'", toCloseProject.FullName, newFileName));
                object missing = System.Reflection.Missing.Value;
                // A FormatID of "-1", null or empty becomes Missing, leaving the format to
                // projFileFormat. Otherwise its string is used, for example "msproject.mpt.12" for
                // dialog index 3 from GetFileSaveFormat.
                object FormatId = Convert.ToString(FormatID) == "-1" || string.IsNullOrEmpty(Convert.ToString(FormatID)) ? missing : Convert.ToString(FormatID);
                // There is no try block, so COM errors from SaveAs or FileSave reach the caller.
                toCloseProject.SaveAs(newFileName, projFileFormat, missing, missing, missing, missing, missing, missing, missing, FormatId);
                Log.Debug(String.Format("new file size: {0}, saved: {1}", FileUtil.FileSize(newFileName), toCloseProject.Saved));

                // Diagnostic only: when debug logging is on, it reports whether the old file is
                // still held after the save.
                if (Log.IsDebugEnabled && FileUtil.IsInUse(oldFileName))
                {
                    Log.Debug(String.Format("*** document {0} is not released by Office app after save as new version.", oldFileName));
                    Log.Debug(String.Format("file {0} is in use after save as op.", oldFileName));
                }
            }

            if (releaseRequired)
            {
                ComUtil.ComRelease(toCloseProject);
            }

            // When the target did not exist before, success means it exists now. When it already
            // existed, the result is true without checking again.
            if (preFileExist == FileUtil.FileExistResult.fileNotExisted)
            {
                preFileExist = FileUtil.FileExists(newFileName);
                Log.Info(String.Format("New file created at {0}", newFileName));
            }
            bNewFileCreated = (preFileExist == FileUtil.FileExistResult.fileExisted);

            Log.TraceExit(String.Format("SaveDocumentWatchFormatInstalled - {0}: {1}", newFileName, bNewFileCreated ? "succeeded" : "failed"), (Int32)MethodTraceRange.SLOW_RARE);

            return bNewFileCreated;
        }

        /// <summary>
        /// Returns the O15 Export UC for CloudO15Wrapper add-in to use in Ribbon pane. 
        /// </summary>
        /// <returns></returns>
        internal static IExportOptionsControl GetExportOptionsControl()
        {
            // Each call builds a fresh parameters object and a new control bound to it.
            ExportProjectParameters exportParams = new ExportProjectParameters();
            return new Patcher.ProjectExportOptionsControl(exportParams);
        }
       
        internal static bool ConvertProjectWithParams(object project, IExportAsFixedFormatProjectParams exportParams)
        {
            Log.TraceEnter();

            bool convertSucceeded = false;

            try
            {
                // These exceptions are thrown inside the try, so they are caught below, shown in
                // an error box, and the method returns false.
                if (project == null || exportParams == null)
                {
                    throw new ArgumentNullException("project");
                }
                if (exportParams.OutputFileName == null)
                {
                    throw new MissingFieldException("exportParams.OutputFileName");
                }

                // A non-Project object returns false without any message.
                if (project is MSP.Project)
                {
                    //Office app don't support save format is pdf by Export Word App, and don't support xps in Export Excel App.
                    //This is for SMOKE_TEST.SaveAs.XPSTest fixed
                    string theExtension = IO.Path.GetExtension(exportParams.OutputFileName?.ToString());
                    // The output file's extension overrides the chosen format. For example,
                    // "out.xps" with pjPDF selected switches to pjXPS. Other extensions keep the
                    // format as given.
                    if (!string.IsNullOrEmpty(theExtension))
                    {
                        theExtension = theExtension.TrimStart(new char[] { '.' });
                    }

                    if (string.Compare(theExtension, EXTENSION_XPS, StringComparison.OrdinalIgnoreCase) == 0
                        && exportParams.ExportFormat != MSP.PjDocExportType.pjXPS)
                    {
                        exportParams.ExportFormat = MSP.PjDocExportType.pjXPS;
                    }
                    else if (string.Compare(theExtension, EXTENSION_PDF, StringComparison.OrdinalIgnoreCase) == 0
                        && exportParams.ExportFormat != MSP.PjDocExportType.pjPDF)
                    {
                        exportParams.ExportFormat = MSP.PjDocExportType.pjPDF;
                    }

                    // FixedFormatExtClassPtr is passed as the final argument of
                    // ExportAsFixedFormat.
                    object objExportFormat = exportParams.FixedFormatExtClassPtr;
                    (project as MSP.Project).ExportAsFixedFormat(exportParams.OutputFileName.ToString(),
                                                                 exportParams.ExportFormat,
                                                                 exportParams.IncludeDocProperties,
                                                                 exportParams.IncludeDocumentMarkup,
                                                                 exportParams.ArchiveFormat,
                                                                 exportParams.FromDate,
                                                                 exportParams.ToDate,
                                                                 objExportFormat);

                    //As ExportAsFixedFormat not return exporting result, need to check the file exists here.
                    if (FileUtil.FileExists(exportParams.OutputFileName.ToString()) == FileUtil.FileExistResult.fileExisted)
                    {
                        // Any file present at the output path after the export counts as success.
                        convertSucceeded = true;
                    }
                }
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Application, ex, "ConvertProjectWithParams");
                using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(ex.Message, ex, "ProjectO15Patcher::ConvertProjectWithParams");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_Application, ex, "ConvertProjectWithParams");
                using (EnableThemingInScope enableThemeing = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(ex, "ProjectO15Patcher::ConvertProjectWithParams");
                }
            }
            return convertSucceeded;
        }

        internal static bool SavingProject(MSP.Application projApp, object project)
        {
            Log.TraceEnter((int)MethodTraceRange.SLOW_RARE);

            bool retValue = false;
            bool bSaved = false;

            // With no projects open, nothing is saved and the method returns false.
            if (GetProjectCount(projApp, false, string.Empty) > 0)
            {
                try
                {
                    MSP.Project prjDoc = project as MSP.Project;
                    // Saves only a Project that already has a path and is not read-only. Otherwise
                    // the method returns false.
                    if (prjDoc != null && !string.IsNullOrEmpty(prjDoc.Path) && !prjDoc.ReadOnly)
                    {
                        // The return value is FileSave's result. The Saved flag read afterwards is
                        // used only in the trace message.
                        retValue = projApp.FileSave();
                        bSaved = prjDoc.Saved;
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.ET_Generic, ex, "SavingProject");
                }
            }

            Log.TraceExit(String.Format("return: {0}, file is saved {1}", retValue, bSaved), (int)MethodTraceRange.SLOW_RARE);

            return retValue;
        }
    }
}
