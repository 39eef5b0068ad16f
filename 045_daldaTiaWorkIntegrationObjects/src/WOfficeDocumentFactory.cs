/*
 * Wraps native Office COM objects (Word documents, Excel workbooks, PowerPoint presentations,
 * Visio documents and Project projects), or files already open in an integrated application, into
 * IWOfficeDocument instances, and narrows them to IWOleLinkHandler when OLE link handling is
 * needed. The factory picks the wrapper by testing the native type and passes a flag that chooses
 * CreateInstance or CreateComReleaseInstance. WOleLinkDocument is the abstract base for wrappers
 * that manage OLE links. It supplies default link extraction and checks, and classifies each link
 * as Native, Legacy or WorkSite by trying the link map, then the legacy "daldaTiaLink" property,
 * then drive document lookups. GetLegacyLinks writes that property, which SetOleLinkType later
 * reads, and RepairNativeOleLink writes a changed map back through WriteLinkMapToDocument. The
 * remaining helpers find or quit the running Word instance and close hidden source files by their
 * extension.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using daldaTia.Utilities;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Visio = Microsoft.Office.Interop.Visio;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Static entry points that pick a wrapper type from the native object's runtime type; any
    /// object outside the five supported kinds gives null.
    /// </summary>
    public static class WOfficeDocumentFactory
    {
        /// <summary>
        /// Create an IWOfficeDocument instance from a native COM object.
        /// The native Office Application should remain opened when the new instance closed or disposed.
        /// Use CreateComReleaseOfficeDocument instead if the native application should be closed when the new instance disposing.
        /// </summary>
        /// <param name="oDoc">With native object type: Word.Document, Excel.Workbook, Powerpoint.Presentation, Visio.Document and Project.Project</param>
        /// <param name="oApp">With native object type: Word.Application, Excel.Application, Powerpoint.Application, Visio.Application and Project.Application</param>
        /// <returns>An IWOfficeDocument instance, null if input is invalid</returns>
        public static IWOfficeDocument CreateOfficeDocument(object oDoc, object oApp)
        {
            // Passing false selects CreateInstance in the shared helper;
            // CreateComReleaseOfficeDocument passes true to select CreateComReleaseInstance
            // instead.
            return InternalCreateOfficeDocument(oDoc, oApp, false);
        }

        /// <summary>
        /// Overload without an application argument: the application is always read from the
        /// document's own Application property, and only CreateInstance is used, never the
        /// COM-release variant.
        /// </summary>
        public static IWOfficeDocument CreateOfficeDocument(object oDoc)
        {
            if (oDoc is Word.Document wdoc)
                return WWordDocument.CreateInstance(wdoc, ((Word.Document)oDoc).Application) as IWOfficeDocument;
            else if (oDoc is Excel.Workbook xdoc)
                return WExcelDocument.CreateInstance(xdoc, ((Excel.Workbook)oDoc).Application) as IWOfficeDocument;
            else if (oDoc is PowerPoint.Presentation pdoc)
                return WPowerPointDocument.CreateInstance(pdoc, ((PowerPoint.Presentation)oDoc).Application) as IWOfficeDocument;
            else if (oDoc is Visio.Document vdoc)
                return WVisioDocument.CreateInstance(vdoc, ((Visio.Document)oDoc).Application) as IWOfficeDocument;
            else if (oDoc is MSProject.Project mpp)
                return WProjectDocument.CreateInstance(mpp, ((MSProject.Project)oDoc).Application) as IWOfficeDocument;

            return null;
        }

        /// <summary>
        /// Looks up a file already open in the given application rather than opening it; returns
        /// null when app is null, the name is empty, the file is not open, or the opened document
        /// is not an IWOfficeDocument.
        /// </summary>
        public static IWOfficeDocument CreateOfficeDocument(IWIntegratedApplication app, string fullName, bool checkProtectedFile)
        {
            IWOfficeDocument o = null;
            if (app != null && !string.IsNullOrEmpty(fullName))
            {
                // The application is cast with as, so it is expected to implement
                // IWOfficeApplication; checkProtectedFile is forwarded unchanged to IsFileOpened.
                if ((app as IWOfficeApplication).IsFileOpened(fullName, checkProtectedFile, out IWIntegratedDocument d))
                {
                    if ((d as IWOfficeDocument) is IWOfficeDocument m)
                        o = m;
                }
            }

            return o;
        }

        public static IWOfficeDocument CreateComReleaseOfficeDocument(object o, object oApp)
        {
            return InternalCreateOfficeDocument(o, oApp, true);
        }

        public static IWOleLinkHandler CreateOleLinkHandlerByNativeObjects(object o, object app)
        {
            return InternalCreateOleLinkHandler(o, app, false);
        }

        /// <summary>
        /// Same lookup as the file-based CreateOfficeDocument, except the protected-file check is
        /// always on and the result must also implement IWOleLinkHandler.
        /// </summary>
        public static IWOleLinkHandler CreateOleLinkHandler(IWIntegratedApplication app, string fullName)
        {
            IWOleLinkHandler o = null;
            if (app != null && !string.IsNullOrEmpty(fullName))
            {
                if ((app as IWOfficeApplication).IsFileOpened(fullName,true, out IWIntegratedDocument d))
                {
                    if ((d as IWOfficeDocument) is IWOfficeDocument m)
                    {
                        // A document that is not an OLE link handler is disposed here, because the
                        // caller only receives the handler and would otherwise have no reference
                        // to dispose it.
                        o = m as IWOleLinkHandler;
                        if (o == null)
                            m.Dispose();
                    }
                }
            }

            return o;
        }

        public static IWOleLinkHandler CreateComReleaseOleLinkHandler(object o, object app)
        {
            return InternalCreateOleLinkHandler(o, app, true);
        }

        #region helper
        /// <summary>
        /// Shared dispatcher for both the plain and the COM-release factory methods; each branch
        /// follows the same pattern for one Office product.
        /// </summary>
        private static IWOfficeDocument InternalCreateOfficeDocument(object o, object oApp, bool releaseComObjectOnDispose)
        {
            if (o is Word.Document doc)
            {
                Word.Application wApp;
                // oApp is used only when it matches the document's product; for example a
                // Word.Document passed with an Excel.Application falls back to doc.Application, so
                // a mismatched or null oApp never causes a failure.
                if (oApp is Word.Application app)
                    wApp = app;
                else
                    wApp = doc.Application;
                if (!releaseComObjectOnDispose)
                    return WWordDocument.CreateInstance(doc, wApp) as IWOfficeDocument;
                return WWordDocument.CreateComReleaseInstance(doc, wApp) as IWOfficeDocument;

            }
            else if (o is Excel.Workbook book)
            {
                Excel.Application xApp;
                if (oApp is Excel.Application app)
                    xApp = app;
                else
                    xApp = book.Application;
                if (!releaseComObjectOnDispose)
                    return WExcelDocument.CreateInstance(book, xApp) as IWOfficeDocument;
                return WExcelDocument.CreateComReleaseInstance(book, xApp) as IWOfficeDocument;

            }
            else if (o is PowerPoint.Presentation presentation)
            {
                PowerPoint.Application pptApp;
                if (oApp is PowerPoint.Application app)
                    pptApp = app;
                else
                    pptApp = presentation.Application;
                if (!releaseComObjectOnDispose)
                    return WPowerPointDocument.CreateInstance(presentation, pptApp) as IWOfficeDocument;
                return WPowerPointDocument.CreateComReleaseInstance(presentation, pptApp) as IWOfficeDocument;

            }
            else if (o is Visio.Document vdoc)
            {
                Visio.Application vApp;
                if (oApp is Visio.Application app)
                    vApp = app;
                else
                    vApp = vdoc.Application;
                if (!releaseComObjectOnDispose)
                    return WVisioDocument.CreateInstance(vdoc, vApp) as IWOfficeDocument;
                return WVisioDocument.CreateComReleaseInstance(vdoc, vApp) as IWOfficeDocument;

            }
            else if (o is MSProject.Project pdoc)
            {
                MSProject.Application msApp;
                if (oApp is MSProject.Application app)
                    msApp = app;
                else
                    msApp = pdoc.Application;
                if (!releaseComObjectOnDispose)
                    return WProjectDocument.CreateInstance(pdoc, msApp) as IWOfficeDocument;
                return WProjectDocument.CreateComReleaseInstance(pdoc, msApp) as IWOfficeDocument;

            }

            return null;
        }

        private static IWOleLinkHandler InternalCreateOleLinkHandler(object o, object app, bool releaseComObjectOnDispose)
        {
            IWOleLinkHandler m = null;
            // The flag is passed through, so the handler has the same dispose behaviour as the
            // document wrapper it came from.
            IWOfficeDocument iwdoc = InternalCreateOfficeDocument(o, app, releaseComObjectOnDispose);
            if (iwdoc != null)
            {
                m = iwdoc as IWOleLinkHandler;
                // A wrapper that cannot handle OLE links is disposed rather than returned,
                // matching CreateOleLinkHandler.
                if (m == null)
                    iwdoc.Dispose();
            }

            return m;
        }
        #endregion
    }

    /// <summary>
    /// Abstract base for Office document wrappers that add, update, break and select OLE links;
    /// subclasses provide the product-specific native work, while this class holds the link
    /// classification and source-file helpers.
    /// </summary>
    public abstract class WOleLinkDocument : WOfficeDocument, IWOleLinkHandler
    {
        #region IOleLinkHandler support
        public abstract bool AddOleLink(IWDocument wLinkSourceFile, bool displayAsIcon);
        public abstract bool AddLocalLink(string linkSourceFile, bool displayAsIcon);
        public abstract bool UpdateOrChangeLinkSource(IWOleLink oleLink, string linkId, IWDocument newLinkSourceFile, string newLinkSourcePath, out string newLinkId);
        public abstract bool BreakOleLink(IWOleLink oleLink, string linkId);
        public abstract bool SelOleLinkObject(IWOleLink oleLink, string linkId);
        /// <summary>
        /// Called only from GetLegacyLinks; the returned string is stored under "daldaTiaLink" and
        /// later parsed by SetOleLinkType as '*'-separated entries of three '?'-separated fields.
        /// </summary>
        protected abstract string GetLegacyLinksFromOpenedFile(Com.daldaTia.iwCommandUtilities.WOLELinkManager linkManager);

        /// <summary>
        /// Default returns an empty array, so ContainsOleLink reports false unless a subclass
        /// overrides extraction.
        /// </summary>
        public virtual IWOleLink[] ExtractOleLinksFromDocument(IWDocument wdoc)
        {
            return Array.Empty<IWOleLink>();
        }

        public virtual IWOleLinkMap ExtractLinkMapFromDocument()
        {
            // Parsing an empty string gives an empty map; subclasses that store a map in the
            // document override this.
            return WOleLinkMap.Parse(string.Empty);
        }

        /// <summary>
        /// Does nothing by default, so RepairNativeOleLink keeps map changes only in memory unless
        /// a subclass overrides this.
        /// </summary>
        public virtual void WriteLinkMapToDocument(IWOleLinkMap map)
        {
            //no native implement
        }

        /// <summary>
        /// Links are updatable only in a visible window outside protected view; the visibility
        /// check runs first, so a hidden protected document logs the hidden reason.
        /// </summary>
        public virtual bool CanUpdateOleLinks()
        {
            Log.TraceEnter();

            if (!IsVisible)
            {
                Log.TraceExit("false, reason: hidden");
                return false;
            }

            if (IsInProtectedViewMode)
            {
                Log.TraceExit("false, reason: protected view");
                return false;
            }

            Log.TraceExit("true (by default)");

            return true;
        }

        /// <summary>
        /// counts is always assigned, even when the result is false, so callers can read it
        /// unconditionally.
        /// </summary>
        public virtual bool ContainsOleLink(IWDocument wdoc, out IWOleLinkCounts counts)
        {
            Log.TraceEnter();

            counts = WOleLinkCounts.CreateInstance();

            var links = ExtractOleLinksFromDocument(wdoc);
            // The null-conditional check covers a subclass returning null as well as an empty
            // array.
            if (links?.Any() == true)
            {
                foreach (var link in links)
                {
                    counts.Increase(link.LinkType);
                }
            }

            bool bRet = counts.Total() > 0;
            Log.TraceExit($"{bRet}");

            return bRet;
        }
        #endregion

        #region virtual methods
        /// <summary>
        /// Defaults to false, so in the base class only visibility affects CanUpdateOleLinks.
        /// </summary>
        protected virtual bool IsInProtectedViewMode { get { return false; } }
        #endregion

        #region protected methods
        /// <summary>
        /// Set oleLink objcet's link type by workSite link and legacy link
        /// </summary>
        /// <param name="wdoc"></param>
        /// <param name="oleLink">IWOleLink object</param>
        /// <param name="linkMap">IWOleLinkMap object from current source file</param>
        /// <param name="legacyLinks">Legacy daldaTia links in current source file before WS8, it's null if already be extracted from source file</param>
        protected void SetOleLinkType(IWDocument wdoc, IWOleLink oleLink, IWOleLinkMap linkMap, string legacyLinks)
        {
            // Native is the result whenever no later step matches, and also when an exception is
            // thrown before any step assigns a type.
            oleLink.LinkType = EnumOleLinkType.Native;

            // Steps run in priority order and each match returns at once: link map, then legacy
            // links, then the drive document lookup, then a normal drive document by path.
            try
            {
                // Step 0: try to filled up linkSourceObject from current linkMap
                if (linkMap.FillupLink(ref oleLink))
                    return;

                //Step 1: For compatible with old version daldaTia links
                if (wdoc.HasWorkSiteLink || !string.IsNullOrEmpty(legacyLinks))
                {
                    // An empty legacyLinks argument makes the method read the stored
                    // "daldaTiaLink" property from the document instead.
                    if (string.IsNullOrEmpty(legacyLinks))
                    {
                        legacyLinks = wdoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value;
                    }

                    if (!string.IsNullOrEmpty(legacyLinks))
                    {
                        // Entries are separated by '*', and an entry without exactly three
                        // '?'-separated fields is skipped. For example "X:\a\b.xlsx?moniker?Y"
                        // gives host "X:\a\b.xlsx", target moniker "moniker" and latest-version
                        // flag "Y".
                        foreach (string sLink in legacyLinks.Split(new char[] { '*' }))
                        {
                            Log.Debug($"legacy link: {sLink}");
                            string[] items = sLink.Split(new char[] { '?' });
                            if (items.Length == 3)
                            {
                                string sPathOrMoniker = items[0]; //host info
                                string sKey = oleLink.SourceFullName; //link key, Word/Excel/PowerPoint will return UNC path
                                bool isHostEquals = sPathOrMoniker.Equals(sKey, StringComparison.OrdinalIgnoreCase);
                                // For compound files the host may carry a drive letter while the
                                // link source is a UNC path, so a plain comparison fails and a
                                // containment test follows.
                                if (!isHostEquals && wdoc.IsCompoundFile)
                                {
                                    //sPathOrMoniker use path with driver letter(eg. X:\xxx), while sKey use path with UNC form in legacy
                                    string sUncPath = sPathOrMoniker.Substring(FileUtil.GetPathRoot(sPathOrMoniker).Length);
                                    string sUncPathLower = sUncPath.ToLowerInvariant();
                                    // With a root of "X:\", the rest "a\b.xlsx" is searched for
                                    // inside the lowercased source name, so
                                    // "\\server\share\a\b.xlsx" counts as the same host.
                                    if (oleLink.SourceFullName.ToLowerInvariant().Contains(sUncPathLower))
                                        isHostEquals = true;
                                }

                                // A host match alone is not enough; the moniker must also resolve
                                // to an object, otherwise the next entry is tried.
                                if (isHostEquals && WObject.TryFromMoniker(items[1], out IWObject targetObject))
                                {
                                    oleLink.LinkType = EnumOleLinkType.Legacy;
                                    oleLink.LinkSourceObject = targetObject;
                                    // Only "Y", in any case, means link to the latest version; any
                                    // other value sets it to false.
                                    bool bIsLastedVersion = items[2].Equals("Y", StringComparison.OrdinalIgnoreCase);
                                    oleLink.LinkToLatestVersion = bIsLastedVersion;

                                    if (bIsLastedVersion)
                                    {
                                        //repair link source, the _32_1 format represent is a legacy link format
                                        //which is misread and then wrongly stored by 10.x client or our new code
                                        var ss = Path.GetFileNameWithoutExtension(oleLink.SourceFullName)?.Split('_');
                                        // The repair applies only to source names of the form
                                        // number_number. For example "1234_5.docx" gives document
                                        // 1234, version 5.
                                        if (ss != null && ss.Length == 2 && long.TryParse(ss[0], out long linkDocNum) && long.TryParse(ss[1], out long linkDocVer))
                                        {
                                            IWPartialDocument linkObject = new WPartialDocument(targetObject.ID, null, null);
                                            // Continuing that example, if the partial document
                                            // built from the target ID reports DocNum 1234 and
                                            // VersionNumber 3, the version is raised to 5; a
                                            // matching or newer ID version is kept as it is.
                                            if (linkObject.DocNum == linkDocNum && linkObject.VersionNumber < linkDocVer)
                                            {
                                                Log.Info($"repair legacy link object id ({targetObject.ID}), source full name has newer version (v{linkDocVer}) than id");
                                                linkObject.VersionNumber = linkDocVer;
                                                oleLink.LinkSourceObject = linkObject;
                                            }
                                        }
                                    }
                                    // A matched legacy entry ends the classification even when no
                                    // repair happened, so the drive lookups below never run for
                                    // it.
                                    return;
                                }
                            }
                        }
                    }
                }

                //Step 2: for WS7.x Ole link
                var oDrvDoc = WDriveDocumentFactory.Instance.CreateDocumentByFilePath(oleLink.SourceFullName);
                if (oDrvDoc != null)
                {
                    // The profile is first used to add or update the map entry; the link is marked
                    // WorkSite here only when that repair fails to fill it.
                    if (!RepairNativeOleLink(oleLink, oDrvDoc.DocumentProfile, linkMap))
                    {
                        oleLink.LinkType = EnumOleLinkType.WorkSite;
                        oleLink.LinkSourceObject = oDrvDoc.DocumentProfile;
                    }

                    return;
                }

                //Step 3: check is normal drive document
                var wSourceDoc = Com.daldaTia.iwCommandUtilities.WDocProfileManager.GetWDocumentFromPath(oleLink.SourceFullName);
                if (wSourceDoc != null && !RepairNativeOleLink(oleLink, wSourceDoc, linkMap))
                {
                    oleLink.LinkType = EnumOleLinkType.WorkSite;
                    oleLink.LinkSourceObject = wSourceDoc;
                    return;
                }
            }
            catch (Exception e)
            {
                // Errors are published rather than thrown, so a failure leaves oleLink partly
                // classified instead of stopping the caller.
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e);
            }
        }

        /// <summary>
        /// Returns false without touching the document when the map refuses the entry; otherwise it
        /// persists an unsaved map and reports whether the map could fill the link.
        /// </summary>
        protected bool RepairNativeOleLink(IWOleLink oleLink, IWDocument wdoc, IWOleLinkMap linkMap)
        {
            //wdoc is current latest version
            if (!linkMap.AddOrUpdateLink(oleLink.SourceFullName, wdoc, true))
            {
                return false;
            }

            // Writing back only when the map is not marked as saved avoids rewriting an unchanged
            // map.
            if (!linkMap.Saved)
                WriteLinkMapToDocument(linkMap);

            return linkMap.FillupLink(ref oleLink);
        }

        /// <summary>
        /// Gives the icon file, icon index and label for a link shown as an icon. The source
        /// document's FilePath is used when no file name is given.
        /// </summary>
        protected static string GetIconLabel(IWDocument wSourceDoc, string sourceFileName, out string iconPath, out int iconIdx)
        {
            if (string.IsNullOrEmpty(sourceFileName))
                sourceFileName = wSourceDoc?.FilePath;

            FileUtil.GetIconPath(sourceFileName, out iconPath, out iconIdx);
            // With no icon found for the file, the icon falls back to "packager.exe"; the index is
            // left as GetIconPath set it.
            if (string.IsNullOrEmpty(iconPath))
                iconPath = "packager.exe";
            string sLabel;
            // A known source document gives "Description (ID)"; otherwise the label is the bare
            // file name.
            if (wSourceDoc != null)
                sLabel = wSourceDoc.Description + " (" + wSourceDoc.ID + ")";
            else
                sLabel = Path.GetFileName(sourceFileName);
            Log.Debug($"GetIconLabel: '{iconPath}', index: {iconIdx}, label: '{sLabel}'");

            return sLabel;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Returns the path a link should be changed to, or an empty string when nothing should
        /// change. The document's FilePath wins over newLinkSourcePath when both are given.
        /// </summary>
        internal static string GetNeedUpdatedLinkSourcePath(IWOleLink oleLink, IWDocument newLinkSourceFile, string newLinkSourcePath)
        {
            Log.TraceEnter();

            // Because && binds tighter than ||, this aborts when oleLink is null or when both the
            // document and the path are missing.
            if (oleLink == null || newLinkSourceFile == null && string.IsNullOrEmpty(newLinkSourcePath))
            {
                Log.TraceExit("abort, reason: null input");
                return string.Empty;
            }

            string filePath = newLinkSourceFile?.FilePath;
            if (string.IsNullOrEmpty(filePath))
                filePath = newLinkSourcePath;
            // The file must already exist locally; if it does not, the user sees a warning box and
            // no update happens.
            if (FileUtil.FileExists(filePath) != FileUtil.FileExistResult.fileExisted) //should sync before call
            {
                using (new EnableThemingInScope(true))
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, filePath), LocalizableResources._DALDATIA_NORMAL, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }

                Log.TraceExit($"Can't update link due to {filePath} does not exist locally.");
                return string.Empty;
            }

            // let native to decide link state
            if (oleLink.LinkState.IsNormal && !oleLink.LinkState.OutOfDated && string.Compare(oleLink.SourceFullName, filePath, StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log.Debug($"Link source file {filePath} has not been changed.");
                return string.Empty;
            }

            Log.TraceExit(filePath);

            return filePath;
        }

        /// <summary>
        /// Decides whether the link instance currentLinkId should be updated. With a target linkId,
        /// only that instance matches (compared case-insensitively). Without one, every instance
        /// listed on the link matches. For example linkId "L2" with currentLinkId "l2" matches,
        /// while "L1" does not.
        /// </summary>
        internal static bool FoundMatchedLink(IWOleLink oleLink, string linkId, string currentLinkId)
        {
            if (!string.IsNullOrEmpty(linkId))
            {
                // A target that is not one of this link's instances rules out every current
                // instance at once.
                if (!oleLink.LinkInstances.Contains(linkId))
                    return false;
            }

            // always update target link instance
            bool hasTargetLink = !string.IsNullOrEmpty(linkId);
            if (hasTargetLink && oleLink.LinkInstances.Contains(linkId) && string.Compare(linkId, currentLinkId, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            // Should update the rest links
            if (!hasTargetLink && oleLink.LinkInstances.Contains(currentLinkId))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region helper
        /// <summary>
        /// True only for a Word file while no running Word application can be obtained; isWdFile
        /// tells the caller whether the extension check itself passed.
        /// </summary>
        internal static bool Need2ReleaseWord(string fileName, out bool isWdFile)
        {
            isWdFile = IsWordFile(fileName);
            if (!isWdFile)
                return false;

            //Not release Word if there is a running native word instance from the applications list
            var app = WOfficeUtil.GetApplicationObject("Word.Application") as Word._Application;
            return app == null;
        }

        /// <summary>
        /// Quits the running Word application without saving changes; a missing instance or any COM
        /// error is ignored.
        /// </summary>
        internal static void ReleaseWord()
        {
            try
            {
                if (!(WOfficeUtil.GetApplicationObject("Word.Application") is Word._Application oWordApp))
                    return;

                object missing = Type.Missing;
                object SaveChanges = false;
                oWordApp.Quit(ref SaveChanges, ref missing, ref missing);
            }
            catch { }
        }

        /// <summary>
        /// Closes the named file only if the running Word instance has it open, and returns Close's
        /// result; any failure gives false.
        /// </summary>
        internal static bool CloseHiddenWordFile(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    return false;

                // The application wrapper is disposed when the block ends, after the document has
                // been closed.
                using (IWOfficeApplication app = WIntegratedAppFactory.CreateOfficeApplication(WOfficeUtil.GetApplicationObject("Word.Application") as Word._Application))
                {
                    if (app != null && app.IsFileOpened(fileName, out IWIntegratedDocument wdoc))
                    {
                        return (wdoc as IWOfficeDocument).Close(true);
                    }
                }
            }
            catch { }

            return false;
        }

        private static bool IsWordFile(string fileName)
        {
            try
            {
                // Each extension sits between double dots, so the check is a substring test;
                // ".docx" is found inside the list.
                if ("..doc..docx..docm..dotx..dotm..dot..".Contains(Path.GetExtension(fileName)))
                    return true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e, nameof(IsWordFile));
            }

            return false;
        }

        private static bool IsExcelFile(string fileName)
        {
            try
            {
                if ("..xlsx..xlsm..xlsb..xlam..xltx..xltm..xls..xlt..xla..xlm..xlw..".Contains(Path.GetExtension(fileName)))
                    return true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e, nameof(IsExcelFile));
            }

            return false;
        }

        private static bool IsPowerPointFile(string fileName)
        {
            try
            {
                if ("..pptx..ppt..pptm..ppsx..pps..ppsm..potx..pot..potm..".Contains(Path.GetExtension(fileName)))
                    return true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e, nameof(IsExcelFile));
            }

            return false;
        }

        private static bool IsVisioFile(string fileName)
        {
            try
            {
                if ("..vsdx..vsdm..vsd..vdx..vssx..vssm..vss..vsx..vstx..vstm..vst..vtx..vsw..vdw..".Contains(Path.GetExtension(fileName)))
                    return true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e, nameof(IsExcelFile));
            }

            return false;
        }

        private static bool IsProjectFile(string fileName)
        {
            try
            {
                if ("..mpp..mpt..".Contains(Path.GetExtension(fileName)))
                    return true;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e, nameof(IsExcelFile));
            }

            return false;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Reads legacy link text from the open file and stores it under "daldaTiaLink", the
        /// property SetOleLinkType reads when no legacy string is passed in. A null document
        /// throws; other errors return the text gathered so far, an empty string if none.
        /// </summary>
        protected string GetLegacyLinks(IWDocument wdoc)
        {
            if (wdoc == null)
                throw new ArgumentNullException(nameof(wdoc));

            string sLinks = string.Empty;
            try
            {
                // The link manager is built from FilePath, so an empty path is filled from this
                // wrapper's FullName first; this also changes the caller's document.
                if (string.IsNullOrEmpty(wdoc.FilePath))
                    wdoc.FilePath = FullName;

                //Word doesn't support links in work site, and files in work site will have work site properties
                if (!wdoc.HasWorkSiteLink) //Only step into legacy code branch when it's normal file
                {
                    var linkManager = new Com.daldaTia.iwCommandUtilities.WOLELinkManager(wdoc, wdoc.FilePath);

                    //Extract link information from opened file
                    sLinks = GetLegacyLinksFromOpenedFile(linkManager);

                    //Store links in document properties as client side code did, it will be synced to DB when file is closed/saved
                    linkManager.MainDocument.AdditionalProperties.AddItem("daldaTiaLink", sLinks);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.ExceptError, e);
            }

            return sLinks;
        }

        /// <summary>
        /// Picks the product from the extension, testing Word first and Project last; an unknown
        /// extension does nothing.
        /// </summary>
        protected static void ReleaseLinkSoure(string linkSourceFile)
        {
            string appName = string.Empty;
            if (IsWordFile(linkSourceFile))
                appName = "Word";
            else if (IsExcelFile(linkSourceFile))
                appName = "Excel";
            else if (IsPowerPointFile(linkSourceFile))
                appName = "Powerpnt";
            else if (IsVisioFile(linkSourceFile))
                appName = "Visio";
            else if (IsProjectFile(linkSourceFile))
                appName = "MSProject";
            if (string.IsNullOrEmpty(appName))
                return;

            using (IWOfficeApplication app = WIntegratedAppFactory.CreateOfficeApplicationByName(appName, true))
            {
                if (app != null && app.IsFileOpened(linkSourceFile, out IWIntegratedDocument wIntegratedDoc))
                {
                    // Only a source file that is open and hidden is closed, so a window the user
                    // can see stays open.
                    if (wIntegratedDoc is IWOfficeDocument wOfficeDoc && !wOfficeDoc.IsVisible)
                        wOfficeDoc.Close(true);
                }
            }
        }
        #endregion
    }
}
