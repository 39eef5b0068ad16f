/*
 * Wraps a PowerPoint presentation and its application object behind the integration document
 * interface, so callers can query document state (saved, read-only, protected view, visibility,
 * compatibility mode) and manage OLE links without touching interop types. Every link operation
 * walks slides and shapes by 1-based COM index, acts only on linked OLE shapes, and releases each
 * slide, shape and link-format object as it goes. Changing a link source is a three-step sequence:
 * other automatic links are switched to manual, the matching links are repointed and the
 * presentation's links refreshed, then the switched links are set back to automatic by source
 * name. Manually recorded links are kept as JSON in a multi-part custom document property. The
 * presentation COM object is released on Dispose only when ReleaseComObjectOnDispose is set, as
 * CreateComReleaseInstance does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using File = System.IO.File;
using Path = System.IO.Path;


namespace daldaTia.Work.Integration.Objects
{
    public class WPowerPointDocument : WOleLinkDocument, IWPowerPointDocument
    {
        /// <summary>
        /// COM error code compared in GetFullName and IsPresentationProtected; when a call fails
        /// with it, the failure is swallowed without publishing, and the method falls back to its
        /// default result.
        /// </summary>
        private const int RPC_E_SERVERCALL_RETRYLATER = -2147417846;
        /// <summary>
        /// Cached wrapper for the host application, created lazily by OfficeApplication on first
        /// access and reused afterwards.
        /// </summary>
        private IWOfficeApplication _wOfficeApplication;
        /// <summary>
        /// Guards Dispose so the COM release runs at most once per instance.
        /// </summary>
        private bool disposedValue;
        
        /// <summary>
        /// Legacy extensions without the leading dot, because IsCompatibilityMode trims the dot and
        /// lowercases before comparing against these.
        /// </summary>
        private const string PPT_EXTENSION_POT = "pot";
        private const string PPT_EXTENSION_PPS = "pps";
        private const string PPT_EXTENSION_ADD_IN = "ppa";
        private const string PPT_EXTENSION_PPT = "ppt";

        /// <summary>
        /// The wrapped presentation; set to null by Dispose after its COM object is released.
        /// </summary>
        protected Presentation NativeDocument { get; set; }
        /// <summary>
        /// Application used for window, visibility and protected-view queries; may come from the
        /// constructor argument or from the presentation itself.
        /// </summary>
        protected Application NativeApplication { get; set; }

        /// <summary>
        /// Protected so instances come only through the factory methods, which reject a null
        /// presentation.
        /// </summary>
        protected WPowerPointDocument(Presentation o, Application app)
        {
            this.NativeDocument = o;
            // The explicit app argument takes priority; the presentation's own Application is read
            // only when app is null.
            this.NativeApplication = app;
            // Typically the App property will be automatically populated only when an out of process integrated app is used
            if (this.NativeApplication == null)
                this.NativeApplication = o?.Application;
        }

        /// <summary>
        /// Plain factory: returns null for a null presentation and does not set
        /// ReleaseComObjectOnDispose, so disposing this wrapper leaves the COM object alone unless
        /// the flag is set elsewhere.
        /// </summary>
        public static IWPowerPointDocument CreateInstance(Presentation o, Application app)
        {
            if (o == null)
                return null;

            return new WPowerPointDocument(o, app);
        }

        /// <summary>
        /// Factory for wrappers that own the COM reference: the flag set here makes Dispose call
        /// DisposeComInstance on the presentation.
        /// </summary>
        public static IWPowerPointDocument CreateComReleaseInstance(Presentation o, Application app)
        {
            if (o == null)
            {
                // Unlike CreateInstance, a null presentation is logged before returning null.
                Log.Warn("abort, reason: null native document object");
                return null;
            }

            var r = new WPowerPointDocument(o, app) { ReleaseComObjectOnDispose = true };
            // Runs the base class hook for COM-owning instances after the flag is set, so the hook
            // sees the final state.
            r.OnCreateComInstance();
            return r;
        }

        /// <summary>
        /// Get Native 'Document' object
        /// </summary>
        public override object NativeObject
        {
            // Returns the presentation as an object; any exception while reading it is logged and
            // yields null instead of propagating.
            get
            {
                object o = null;
                try
                {
                    o = this.NativeDocument;
                }
                catch (Exception ex)
                {
                    Log.Warn("cannot access native Office object", ex);
                }
                return o;
            }
        }

        #region IWOfficeDocument Members

        public override IWOfficeApplication OfficeApplication
        {
            // Lazily built from NativeApplication; if NativeApplication is null, the result
            // depends on what the factory returns for null.
            get
            {
                if (_wOfficeApplication == null)
                    _wOfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(NativeApplication);
                return _wOfficeApplication;
            }
        }

        /// <summary>
        /// The nativeName argument is not used; the presentation's FullName is returned only when
        /// the application wrapper reports at least one file through GetFileCount(true), otherwise
        /// an empty string.
        /// </summary>
        public override string GetFullName(bool nativeName)
        {
            try
            {
                if (this.OfficeApplication?.GetFileCount(true) > 0)
                    return this.NativeDocument.FullName;   // '.FullName' returns blank for unsaved MS office documents
            }
            catch (COMException ex)
            {
                // The retry-later error is expected while PowerPoint is busy and is dropped
                // quietly; any other COM failure is published, and both paths return an empty
                // string.
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                    WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, "GetActivePresentationFullName");
            }

            return string.Empty;
        }

        /// <summary>
        /// Window handle of the application's active window, 0 when there is none or on error.
        /// </summary>
        public override int ActiveWindowHwnd => GetActiveWnd();
        
        /// <summary>
        /// Returns the application's active DocumentWindow, or null on failure; typed as object for
        /// the interface.
        /// </summary>
        public override object ActiveWindow => GetActiveWindow();

        /// <summary>
        /// Delegates to the base helper, passing this presentation's CustomXMLParts as the store to
        /// search for the matching email.
        /// </summary>
        public override string GetWMailFileProperties(string matchingEmail)
        {
            return GetWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// Same delegation as GetWMailFileProperties, but the base helper removes the matching
        /// entry from CustomXMLParts.
        /// </summary>
        public override string RemoveWMailFileProperties(string matchingEmail)
        {
            return RemoveWMailFileProperties(NativeDocument.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// A non-null Container means the presentation is hosted inside another application; any
        /// exception reading it is treated as not hosted.
        /// </summary>
        public override bool IsOperatingInsideOtherContainer()
        {
            try
            {
                var o = this.NativeDocument.Container;
                if (o != null)
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Maps the tri-state Saved flag to bool: only msoTrue counts as saved.
        /// </summary>
        public override bool Saved
        {
            get { return this.NativeDocument.Saved == MsoTriState.msoTrue; }
            set
            {
                // Writes only when the requested value differs from the current flag, so repeated
                // sets do not touch the COM object or produce log entries.
                if ((value && this.NativeDocument.Saved != MsoTriState.msoTrue) || (!value && this.NativeDocument.Saved == MsoTriState.msoTrue))
                {
                    Log.Debug($"Saved: filename : {this.NativeDocument.FullName}, pre-set saved : {this.NativeDocument.Saved}, saved flag = {value}.");
                    this.NativeDocument.Saved = value ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
            }
        }

        /// <summary>
        /// Only msoTrue is read-only; every other tri-state value reports false.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return this.NativeDocument.ReadOnly == MsoTriState.msoTrue;
            }
        }

        /// <summary>
        /// Activates the window at index Windows.Count, the last in the collection; with one window
        /// that is index 1, and with no windows nothing happens.
        /// </summary>
        public override void Activate()
        {
            var o = this.NativeDocument.Windows;
            if (o != null && o.Count > 0)
            {
                o[this.NativeDocument.Windows.Count].Activate();
            }
        }

        /// <summary>
        /// Returns the HWND of the application's active window; a null window gives 0 directly, and
        /// any exception is published and also gives 0.
        /// </summary>
        private int GetActiveWnd()
        {
            int hwnd = 0;
            try
            {
                var wnd = NativeApplication.ActiveWindow;
                if (wnd == null)
                    return 0;
                hwnd = wnd.HWND;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMWindow, ex, "GetActiveWnd");
            }
            return hwnd;
        }

        /// <summary>
        /// Null-conditional on NativeApplication, so a missing application returns null; a COM
        /// failure is published and also returns null.
        /// </summary>
        private DocumentWindow GetActiveWindow()
        {
            try
            {
                return this.NativeApplication?.ActiveWindow;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMWindow, ex, "GetActiveWindow");
            }

            return null;
        }

        /// <summary>
        /// Closes the presentation without saving prompts handled here and returns true on success.
        /// </summary>
        public override bool Close(bool closeHiddenFile)
        {
            try
            {
                if (this.NativeDocument == null) return false;
                // When only hidden files should be closed, a visible application means the file is
                // in use by the user, so nothing is closed and false is returned.
                if (closeHiddenFile && this.NativeApplication.Visible == MsoTriState.msoTrue) return false;

                NativeDocument.Close();
                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, "Close");
            }

            return false;
        }

        /// <summary>
        /// Check if the presentation is hidden
        /// Note when the PowerPoint App is hidden means: this.NativeDocument.Application.Visible == MsoTriState.msoFalse
        /// </summary>
        public override bool IsVisible
        {
            // Decides visibility from the first slide's slide-show Hidden flag; a presentation
            // with no slides falls back to the application's Visible flag; any failure reports
            // visible.
            get
            {
                try
                {
                    var slides = NativeDocument.Slides;
                    
                    if (slides.Count > 0)
                    {
                        // Example: if slide 1 is marked hidden in the slide show, Hidden is
                        // msoTrue and this returns false, whatever the application window shows.
                        return slides[1].SlideShowTransition.Hidden == MsoTriState.msoFalse;
                    }
                    else
                    {
                        return NativeDocument.Application.Visible == MsoTriState.msoTrue;
                    }
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Check if it is in protected mode
        /// </summary>
        public bool IsProtected()
        {
            return this.IsInProtectedViewMode;
        }

        protected override bool IsInProtectedViewMode => IsPresentationProtected();

        /// <summary>
        /// Finds whether this presentation is open in a protected-view window by comparing full
        /// names case-insensitively against each protected-view window's presentation.
        /// </summary>
        private bool IsPresentationProtected()
        {
            Log.TraceEnter();
            bool isProtected = false;

            try
            {
                string fullName = this.FullName;
                // An unsaved presentation has no full name and cannot match any protected-view
                // window, so it is reported as not protected.
                if (string.IsNullOrEmpty(fullName))
                {
                    Log.TraceExit();
                    return false;
                }

                foreach (ProtectedViewWindow protectedViewWindow in NativeApplication.ProtectedViewWindows)
                {
                    Presentation pDoc = protectedViewWindow?.Presentation;
                    if (pDoc != null)
                    {
                        // Example: "C:\Docs\Deck.pptx" matches "c:\docs\DECK.PPTX" because the
                        // comparison ignores case.
                        if (string.Compare(pDoc.FullName, fullName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            isProtected = true;
                            // The match path releases both objects itself before break, since the
                            // release calls at the end of the loop body are skipped by break.
                            ComUtil.ComRelease(pDoc);
                            ComUtil.ComRelease(protectedViewWindow);
                            break;
                        }
                        ComUtil.ComRelease(pDoc);
                    }
                    ComUtil.ComRelease(protectedViewWindow);
                }
            }
            catch (COMException ex)
            {
                // A busy-server error is not published but still returns false, as does any other
                // failure.
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                    WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, "IsPresentationProtected");
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, "IsPresentationProtected");
            }

            Log.TraceExit($"IsPresentationProtected : {isProtected}");
            return isProtected;
        }

        /// <summary>
        /// Add a new OLE link to the input iw document.
        /// </summary>
        /// <param name="wLinkSourceFile">the file to be linked.</param>
        /// <param name="displayAsIcon">link displayed as an icon or content.</param>
        /// <returns></returns>
        public override bool AddOleLink(daldaTia.IWInterfaces.IWDocument wLinkSourceFile, bool displayAsIcon)
        {
            if (!AddOleObject(wLinkSourceFile, null, displayAsIcon))
                return false;
            return true;
        }

        /// <summary>
        /// Add a new local link to the work file.
        /// </summary>
        /// <param name="linkSourceFile">the file to be linked.</param>
        /// <param name="displayAsIcon">link displayed as an icon or content.</param>
        /// <returns></returns>
        public override bool AddLocalLink(string linkSourceFile, bool displayAsIcon)
        {
            if (!AddOleObject(null, linkSourceFile, displayAsIcon))
                return false;
            return true;
        }

        /// <summary>
        /// Inserts a linked OLE object into the currently selected slide of the active window;
        /// exactly one of wSourceDoc and sourceFileName is needed, and when both are given the
        /// explicit file name wins.
        /// </summary>
        private bool AddOleObject(daldaTia.IWInterfaces.IWDocument wSourceDoc, string sourceFileName, bool displayAsIcon)
        {
            if (wSourceDoc == null && string.IsNullOrEmpty(sourceFileName))
                return false;

            if (string.IsNullOrEmpty(sourceFileName))
                sourceFileName = wSourceDoc.FilePath;

            // The source must exist on disk before PowerPoint is asked to link it; an empty path
            // or a non-existing file logs and returns false.
            if (string.IsNullOrEmpty(sourceFileName) || FileUtil.FileExists(sourceFileName) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Info("Unable to add link to " + sourceFileName + ", file can't be found.");
                return false;
            }

            try
            {
                int index = 0;
                string iconPath = string.Empty;
                string iconLabel = string.Empty;
                if (displayAsIcon)
                {
                    // Icon path, index and label are only computed for icon display; for content
                    // display the empty strings and index 0 are passed through.
                    iconLabel = GetIconLabel(wSourceDoc, sourceFileName, out iconPath, out index);
                }

                bool bCloseApp, bReleaseWordApp;
                // Asks Need2ReleaseWord whether Word must be released or a hidden Word file closed
                // after the insert; its results are passed to ReleaseWord once the insert has
                // succeeded.
                bCloseApp = Need2ReleaseWord(sourceFileName, out bReleaseWordApp);

                Log.Debug("AddOLEObject '" + sourceFileName + "' to file '" + this.FullName + "' as " + (displayAsIcon ? "an icon" : "a link") + ".");
                // Inserts at 0,0 with -1 for width and height, and the final msoTrue argument
                // makes the object a link to the file rather than an embedded copy; this needs an
                // active window with a slide selection, otherwise the call throws and the catch
                // blocks handle it.
                var newShape = NativeApplication.ActiveWindow.Selection.SlideRange.Shapes.AddOLEObject(0, 0, -1, -1, "",
                    sourceFileName, displayAsIcon ? MsoTriState.msoTrue : MsoTriState.msoFalse, iconPath, index, iconLabel,
                    MsoTriState.msoTrue);
                Log.Debug($"AddOLEObject '{sourceFileName}' as {(displayAsIcon ? "an icon" : "a link")} succeeded, new shape's id: {newShape?.Id}");
                // Content-shown links are reset to 100 percent of their original size, aspect
                // ratio locked, then centred on the slide; icon links keep their insert position.
                if (!displayAsIcon && newShape != null)
                {
                    var setup = this.NativeDocument.PageSetup;
                    var docHeight = setup.SlideHeight;
                    var docWidth = setup.SlideWidth;
                    newShape.ScaleHeight(1, MsoTriState.msoTrue, MsoScaleFrom.msoScaleFromBottomRight);
                    newShape.ScaleWidth(1, MsoTriState.msoTrue, MsoScaleFrom.msoScaleFromBottomRight);
                    newShape.LockAspectRatio = MsoTriState.msoTrue;
                    // Example: a 960-point-wide slide and a 400-point-wide shape give Left = 480 -
                    // 200 = 280, so the shape's centre sits on the slide's centre.
                    newShape.Left = docWidth / 2 - newShape.Width / 2;
                    newShape.Top = docHeight / 2 - newShape.Height / 2;
                    newShape.Select(MsoTriState.msoTrue);
                }
                ReleaseWord(sourceFileName, bCloseApp, bReleaseWordApp);
                ComUtil.ComRelease(newShape);
                return true;
            }
            catch (COMException comEx)
            {
                // This particular COM error code gets a user-facing warning naming the file
                // instead of an error report; every other COM error is published silently.
                if (comEx.ErrorCode == -2147467259) //0x80004005
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.POWERPOINT_INSERTLINK_ERROR, sourceFileName),
                                      LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.exCOMOffice, comEx, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Non-COM failures are published and also shown in an error box with the full
                // stack trace.
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_INSERTLINK, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }

            return false;
        }

        /// <summary>
        /// Releases the Word application when the first flag is set, otherwise closes the hidden
        /// Word copy of the source file when the second flag is set; with both false nothing
        /// happens.
        /// </summary>
        private static void ReleaseWord(string sourceFileName, bool bReleaseWordApp, bool isWdFile)
        {
            if (bReleaseWordApp)
            {
                ReleaseWord();
            }
            else if (isWdFile)
            {
                CloseHiddenWordFile(sourceFileName);
            }
        }

        /// <summary>
        /// Supplies the PowerPoint-specific legacy link reader to the base class.
        /// </summary>
        protected override string GetLegacyLinksFromOpenedFile(WOLELinkManager linkManager)
        {
            return linkManager.GetLinksFromOpenedPowerPointFile();
        }

        /// <summary>
        /// Get all OLE links from the active document.
        /// </summary>
        public override IWOleLink[] ExtractOleLinksFromDocument(IWDocument wdoc)
        {
            // A null document returns null rather than an empty array.
            if (wdoc is null)
                return null;

            var wLinks = WOleLinks.CreateInstance();
            try
            {
                // The stored link map and the legacy links are read once up front and reused for
                // every shape whose link type is still unknown.
                var linkMap = ExtractLinkMapFromDocument();
                var legacyLinks = GetLegacyLinks(wdoc);
                var oSlides = this.NativeDocument.Slides;
                // COM collections are 1-based, so the loops run from 1 to Count inclusive; the
                // slide count is captured once before the loop.
                for (int i = oSlides.Count, j = 1; j <= i; j++)
                {
                    var oSlide = oSlides[j];
                    var oShapes = oSlide.Shapes;
                    for (int k = 1; k <= oShapes.Count; k++)
                    {
                        var oShape = oShapes[k];

                        // Each shape has its own try so one unreadable shape is published and
                        // skipped while the rest are still collected.
                        try
                        {
                            if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                            {
                                var oLinkFormat = oShape.LinkFormat;
                                if (oLinkFormat is object)
                                {
                                    // Each linked shape adds an instance under its source full
                                    // name, so several shapes linking the same file collect under
                                    // the wLinks entry returned for that name.
                                    var oLink = wLinks.AddLinkInstance(oLinkFormat.SourceFullName);
                                    if (oLink.LinkType == EnumOleLinkType.oleLinkUnknown)
                                    {
                                        SetOleLinkType(wdoc, oLink, linkMap, legacyLinks);
                                    }
                                    ComUtil.ComRelease(oLinkFormat);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, string.Empty);
                        }

                        ComUtil.ComRelease(oShape);
                    }
                    ComUtil.ComRelease(oSlide);
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-shape handler ends the walk, but the links gathered so
                // far are still returned.
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, string.Empty);
            }
            return wLinks.ToArray();
        }

        /// <summary>
        /// Get manual links saved in document.
        /// </summary>
        public override IWOleLinkMap ExtractLinkMapFromDocument()
        {
            // Reads the JSON stored under the custom property name, possibly split across several
            // properties by the multi-part helper, and parses it into a link map.
            return WOleLinkMap.Parse(ReadMultiPartDocumentProperty(this.NativeDocument.CustomDocumentProperties, "daldaTiaOleLinkMap"));
        }

        /// <summary>
        /// Store manual links back into the document.
        /// </summary>
        public override void WriteLinkMapToDocument(IWOleLinkMap map)
        {
            // Unlike most methods here, a null map throws instead of returning quietly.
            if (map is null)
                throw new ArgumentNullException(nameof(map));

            WriteMultiPartDocumentProperty(this.NativeDocument.CustomDocumentProperties, "daldaTiaOleLinkMap", map.ToJsonString());
            // The map is marked saved once its JSON has been written into the document properties.
            map.Saved = true;
            // Writing a custom property is forced to mark the presentation dirty, so the new map
            // is kept when the user saves.
            if (this.NativeDocument.Saved == MsoTriState.msoTrue)
                this.NativeDocument.Saved = MsoTriState.msoFalse;
        }

        /// <summary>
        /// Update or change OLE link with new link source file.
        /// </summary>
        /// <param name="oleLink">OLE link object whose source will be changed.</param>
        /// <param name="linkId">null/blank for all links to change source file name.
        ///                      specified linkSourceId for one OLE link to change its source file name.
        ///                      specified oleLink object's source file name for all OLE links which use the source file name to change its source file path</param>
        /// <param name="newLinkSourceFile">new oel link source file to be used.</param>
        /// <param name="newLinkSourcePath">new file path for this old link source file name</param>
        /// <param name="newLinkId">new link id for the updated link file</param>
        /// <returns></returns>
        public override bool UpdateOrChangeLinkSource(IWOleLink oleLink, string linkId, IWDocument newLinkSourceFile, string newLinkSourcePath, out string newLinkId)
        {
            // Resolves which path to point the link at; an empty result means there is nothing to
            // change and false is returned with an empty newLinkId.
            newLinkId = string.Empty;
            var fileToBeUsed = GetNeedUpdatedLinkSourcePath(oleLink, newLinkSourceFile, newLinkSourcePath);
            if (string.IsNullOrEmpty(fileToBeUsed))
                return false;

            var nameChanged = false;
            var success = false;

            try
            {
                // A name change is detected case-insensitively; when only the case differs,
                // UpdateLink skips the repointing and just refreshes links.
                if (string.Compare(oleLink.SourceFullName, fileToBeUsed, StringComparison.OrdinalIgnoreCase) != 0)
                    nameChanged = true;

                success = ChangeLinkSource(oleLink, linkId, fileToBeUsed, nameChanged, out newLinkId);
                Log.Debug(this.FullName + "'s all link source files have been updated!");
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(UpdateOrChangeLinkSource));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(LocalizableResources.ERROR_CHANGE_LINKSOURCE, oleLink.SourceFullName), ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(UpdateOrChangeLinkSource));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(LocalizableResources.ERROR_CHANGE_LINKSOURCE, oleLink.SourceFullName), ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }

            return success;
        }

        /// <summary>
        /// Wraps UpdateLink between switching other automatic links to manual and switching them
        /// back, so the refresh in UpdateLink only pulls data for the links being changed.
        /// </summary>
        private bool ChangeLinkSource(IWOleLink oldLink, string linkId, string newLinkSourceFile, bool nameChanged, out string newLinkId)
        {
            bool ret = false;
            newLinkId = string.Empty;

            // Needs at least one link instance and a non-empty target path; otherwise returns
            // false without touching the presentation.
            if (oldLink?.LinkInstances == null || !oldLink.LinkInstances.Any() || string.IsNullOrEmpty(newLinkSourceFile))
                return false;

            try
            {
                //Update links with MANUAL mode for other links since only one link need update 
                List<string> switchUpdateOption = Switch2ManualUpdate(oldLink, linkId);
                // Switch2ManualUpdate must run first: it records the links it changed so
                // Switch2AutoUpdate can restore exactly those afterwards.
                ret = UpdateLink(oldLink, linkId, newLinkSourceFile, nameChanged, out newLinkId);
                //Switch back their link update mode
                Switch2AutoUpdate(switchUpdateOption);
                switchUpdateOption?.Clear();
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(ChangeLinkSource));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(LocalizableResources.ERROR_CHANGE_LINKSOURCE, oldLink.SourceFullName), ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(ChangeLinkSource));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(LocalizableResources.ERROR_CHANGE_LINKSOURCE, oldLink.SourceFullName), ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }

            return ret;
        }

        /// <summary>
        /// When the name changed, every matching linked shape is repointed, set to automatic update
        /// and refreshed; in every case the presentation's links are then updated and true is
        /// returned.
        /// </summary>
        private bool UpdateLink(IWOleLink oldLink, string linkId, string newLinkSourceFile, bool nameChanged, out string newLinkId)
        {
            newLinkId = string.Empty;
            if (nameChanged)
            {
                var oSlides = this.NativeDocument.Slides;
                for (int i = oSlides.Count, j = 1; j <= i; j++)
                {
                    var oSlide = oSlides[j];
                    var oShapes = oSlide.Shapes;
                    for (int k = oShapes.Count, m = 1; m <= k; m++)
                    {
                        var oShape = oShapes[m];
                        if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                        {
                            var oLinkFormat = oShape.LinkFormat;
                            if (oLinkFormat is object)
                            {
                                if (FoundMatchedLink(oldLink, linkId, oLinkFormat.SourceFullName))
                                {
                                    // Both strings are lowercased before Replace so the old path
                                    // matches regardless of case; example: source
                                    // "C:\Docs\A.xlsx!Sheet1" with old "C:\Docs\A.xlsx" and new
                                    // "D:\B.xlsx" becomes "D:\B.xlsx!sheet1", with the remainder
                                    // lowercased.
                                    oLinkFormat.SourceFullName = oLinkFormat.SourceFullName.ToLowerInvariant().Replace(oldLink.SourceFullName.ToLowerInvariant(), newLinkSourceFile);
                                    oLinkFormat.AutoUpdate = PpUpdateOption.ppUpdateOptionAutomatic;
                                    oLinkFormat.Update();
                                    // Only a single-link change reports a new id, set to the
                                    // repointed source name; with several matches it holds the
                                    // name from the last one visited.
                                    newLinkId = !string.IsNullOrEmpty(linkId) ? (oLinkFormat.SourceFullName) : string.Empty;
                                }

                                ComUtil.ComRelease(oLinkFormat);
                            }
                        }

                        ComUtil.ComRelease(oShape);
                    }

                    ComUtil.ComRelease(oSlide);
                }
            }

            // Runs even when no name changed, so the same path also serves as a plain refresh of
            // the presentation's links.
            this.NativeDocument.UpdateLinks();
            return true;
        }

        /// <summary>
        /// Sets every non-matching link that is currently automatic to manual and returns their
        /// source names; links already manual are left out, so they stay manual after the restore.
        /// </summary>
        private List<string> Switch2ManualUpdate(IWOleLink oldLink, string linkId)
        {
            var updatedLink = new List<string>();
            var oSlides = this.NativeDocument.Slides;
            for (int i = oSlides.Count, j = 1; j <= i; j++)
            {
                var oSlide = oSlides[j];
                var oShapes = oSlide.Shapes;
                for (int k = oShapes.Count, m = 1; m <= k; m++)
                {
                    var oShape = oShapes[m];
                    if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                    {
                        var oLinkFormat = oShape.LinkFormat;
                        if (oLinkFormat is object)
                        {
                            if (!FoundMatchedLink(oldLink, linkId, oLinkFormat.SourceFullName)
                                && oLinkFormat.AutoUpdate == PpUpdateOption.ppUpdateOptionAutomatic)
                            {
                                oLinkFormat.AutoUpdate = PpUpdateOption.ppUpdateOptionManual;
                                // The name is recorded after the update option changes; duplicates
                                // are possible when several shapes link the same source.
                                updatedLink.Add(oLinkFormat.SourceFullName);
                            }

                            ComUtil.ComRelease(oLinkFormat);
                        }
                    }

                    ComUtil.ComRelease(oShape);
                }
                ComUtil.ComRelease(oSlide);
            }
            return updatedLink;
        }

        /// <summary>
        /// Restores automatic update for links whose current source name is in the list; an empty
        /// or null list returns before any slide is walked.
        /// </summary>
        private void Switch2AutoUpdate(List<string> switchUpdateOption)
        {
            if (switchUpdateOption == null || switchUpdateOption.Count <= 0)
                return;

            var oSlides = this.NativeDocument.Slides;
            for (int i = oSlides.Count, j = 1; j <= i; j++)
            {
                var oSlide = oSlides[j];
                var oShapes = oSlide.Shapes;
                for (int k = oShapes.Count, m = 1; m <= k; m++)
                {
                    var oShape = oShapes[m];
                    if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                    {
                        var oLinkFormat = oShape.LinkFormat;
                        if (oLinkFormat is object)
                        {
                            // List.Contains uses ordinal, case-sensitive equality, so only names
                            // read back exactly as recorded are restored.
                            if (switchUpdateOption.Contains(oLinkFormat.SourceFullName))
                            {
                                oLinkFormat.AutoUpdate = PpUpdateOption.ppUpdateOptionAutomatic;
                            }

                            ComUtil.ComRelease(oLinkFormat);
                        }
                    }

                    ComUtil.ComRelease(oShape);
                }
                ComUtil.ComRelease(oSlide);
            }
        }

        /// <summary>
        /// Break link from document.
        /// </summary>
        /// <param name="oleLink">OLE link to be broken.</param>
        /// <param name="linkId">null/blank for all instances of OLE link.
        ///                      specified linkSourceId for the specified OLE link to be broken.</param>
        /// <returns></returns>
        public override bool BreakOleLink(IWOleLink oleLink, string linkId)
        {
            // Requires at least one link instance; otherwise nothing is scanned and false is
            // returned.
            if(oleLink?.LinkInstances == null || !oleLink.LinkInstances.Any())
                return false;
            
            bool success = false;
            try
            {
                var oSlides = NativeDocument.Slides;
                for (int i = oSlides.Count, j = 1; j <= i; j++)
                {
                    var oSlide = oSlides[j];
                    var oShapes = oSlide.Shapes;
                    for (int k = oShapes.Count, m = 1; m <= k; m++)
                    {
                        var oShape = oShapes[m];
                        if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                        {
                            var oLinkFormat = oShape.LinkFormat;
                            if (oLinkFormat is object)
                            {
                                // FoundMatchedLink decides which shapes belong to this link and
                                // linkId; every match is broken in the same pass.
                                if (FoundMatchedLink(oleLink, linkId, oLinkFormat.SourceFullName))
                                {
                                    oLinkFormat.BreakLink();
                                    // Success means at least one link was broken; a run with no
                                    // match returns false without error.
                                    success = true;

                                    ComUtil.ComRelease(oLinkFormat);
                                }
                            }
                        }

                        ComUtil.ComRelease(oShape);
                    }

                    ComUtil.ComRelease(oSlide);
                }
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(BreakOleLink));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_BREAK_LINKSOURCE, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(BreakOleLink));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_BREAK_LINKSOURCE, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }

            return success;
        }

        /// <summary>
        /// Select one OLE link object.
        /// </summary>
        /// <param name="oleLink">OLE link whose object will be highlighted for the first instance.</param>
        /// <param name="linkId">null/blank for the default first instance.
        ///                      specified linkId for the specific instance being highlighted.</param>
        /// <returns></returns>
        public override bool SelOleLinkObject(IWOleLink oleLink, string linkId)
        {
            // A null link returns false; a blank linkId falls back to the link's source name, so
            // the first visible shape linking that file is selected.
            if(oleLink == null)
                return false;

            bool found = false;
            try
            {
                if (string.IsNullOrEmpty(linkId))
                    linkId = oleLink.SourceFullName;

                var oSlides = this.NativeDocument.Slides;
                for (int i = oSlides.Count, j = 1; j <= i; j++)
                {
                    var oSlide = oSlides[j];
                    var oShapes = oSlide.Shapes;
                    for (int k = oShapes.Count, m = 1; m <= k; m++)
                    {
                        var oShape = oShapes[m];
                        if (oShape.Type == MsoShapeType.msoLinkedOLEObject)
                        {
                            var oLinkFormat = oShape.LinkFormat;
                            if (oLinkFormat is object)
                            {
                                // Matches by full source name ignoring case and skips invisible
                                // shapes, since a hidden shape cannot be selected for the user.
                                if (string.Compare(linkId, oLinkFormat.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0
                                    && oShape.Visible == MsoTriState.msoTrue)
                                {
                                    ((Microsoft.Office.Interop.PowerPoint.View)((dynamic)this.ActiveWindow).View)?.GotoSlide(oSlide.SlideIndex);
                                    // The view is moved to the shape's slide first so the
                                    // selection is shown; the method returns on the first match
                                    // without scanning further slides.
                                    oShape.Select(MsoTriState.msoTrue);
                                    ComUtil.ComRelease(oShape);
                                    ComUtil.ComRelease(oSlide);
                                    found = true;
                                    return found;
                                }
                            }
                        }

                        ComUtil.ComRelease(oShape);
                    }

                    ComUtil.ComRelease(oSlide);
                }
            }
            catch (COMException ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(SelOleLinkObject));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_SELECT_OLE_SOURCE, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.exCOMOffice, ex, nameof(SelOleLinkObject));
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_SELECT_OLE_SOURCE, ex, ToString(), ExceptionHelper.GetCompleteStackTrace(ex), true);
                }
            }

            return found;
        }

        /// <summary>
        /// Releases the presentation only for COM-owning instances and clears the reference, then
        /// marks disposal done; base.Dispose is called on every invocation, including repeats.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (ReleaseComObjectOnDispose)
                {
                    // NativeObject is used so an exception reading the document yields null
                    // instead of stopping disposal.
                    DisposeComInstance(this.NativeObject);

                    this.NativeDocument = null;
                }

                this.disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IWPowerPointDocument Members
        /// <summary>
        /// Passes through the presentation's merge-mode flag, read live on every access.
        /// </summary>
        public bool InMergeMode => this.NativeDocument.InMergeMode;
        #endregion

        /// <summary>
        /// Check if file is Compatibility mode. OOTB (ootb) compatibility mode only possible if file type are supported legacy versions.
        /// </summary>
        /// <value>Boolean.</value>
        /// <returns>Boolean.</returns>
        public override bool IsCompatibilityMode
        {
            // Compatibility mode is decided by file extension alone; an unsaved presentation has
            // an empty Path and reports false.
            get
            {
                if (string.IsNullOrEmpty(this.NativeDocument.Path))
                    return false;
                // Example: "C:\Docs\Deck.PPT" yields "ppt" and returns true, while "Deck.pptx"
                // yields "pptx" and returns false.
                var sFileExt = System.IO.Path.GetExtension(this.FullName)?.TrimStart('.').ToLowerInvariant();
                if (sFileExt == PPT_EXTENSION_POT || sFileExt == PPT_EXTENSION_PPS || sFileExt == PPT_EXTENSION_PPT || sFileExt == PPT_EXTENSION_ADD_IN)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
