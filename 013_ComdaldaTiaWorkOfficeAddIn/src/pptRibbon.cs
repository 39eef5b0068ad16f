/*
 * Connects PowerPoint's ribbon to a CommandsManager that supplies the add-in's commands.
 * GetCustomUI returns the ribbon XML, and COM-invoked callbacks pass each control's id to the
 * manager for labels, images, enabled state and actions. Before InitializeAddInObjects has built
 * the manager, those callbacks return empty or false defaults. Button actions pass through
 * OnWorkSiteActionMiddle, which tries a per-window document task pane, then an application task
 * pane, then a presentation upgrade, and finally the manager's generic command. Events from the
 * manager and from the ConnectPowerPoint host refresh the ribbon and add, reload or remove the web
 * task panes kept in _createdTaskPanes, which is keyed by window handle. Most pane work sits
 * between EnterOfficeEventHandling and LeaveOfficeEventHandling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.ExceptionServices;


using Microsoft.Office.Core;
using Microsoft.Office.Tools;


using Microsoft.Win32;
using Microsoft.Office.Interop.PowerPoint;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.PowerPointVstoAddIn;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Office resolves the callback names in the returned ribbon XML through IDispatch on this
    /// object, so the class must be COM-visible; the fixed Guid keeps its COM class identity stable
    /// across builds.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("271BFF9A-24E8-4094-8E98-B175FB4E09BA")]
    public class pptRibbon : WRibbonBase, IRibbonExtensibility, IDisposable, global::daldaTia.Work.Tools.IPowerPointRibbon
    {
        /// <summary>The extension id the server knows PowerPoint by.</summary>
        private const string PPT_ID = "POWERPOINT_EXTENSION_ID_PLACEHOLDER";

        /// <summary>
        /// Captured once from the singleton at construction and used for nearly all application
        /// access. Globals.ThisAddIn is read in a few places instead, so both must refer to the
        /// same running add-in.
        /// </summary>
        private readonly PptThisAddIn _pptThisAddIn;
        /// <summary>
        /// Built lazily by InitializeAddInObjects together with the command manager. OnStartup
        /// treats null here as "not initialized yet", and Dispose unhooks and releases it.
        /// </summary>
        private ConnectPowerPoint _connectHost;

        /// <summary>
        /// Only the task pane map and the add-in reference are set up here; the command manager and
        /// host are created later, by GetCustomUI or OnStartup, whichever runs first.
        /// </summary>
        public pptRibbon()
        {
            this._createdTaskPanes = new Dictionary<string, CustomTaskPane>();
            this._pptThisAddIn = PptThisAddIn.Instance;
        }

        /// <summary>
        /// Order matters: the locale is set before any object that may load localized resources,
        /// the host starts before the offline sync that depends on it, and the keyboard hook is
        /// installed even when initialization left no host.
        /// </summary>
        internal void OnStartup()
        {
            ResourceInitializer.InitializeLocale();
            // GetCustomUI may already have built the objects, so initialization runs only when the
            // host is still missing.
            if (null == _connectHost)
            {
                this.InitializeAddInObjects();
            }

            if (_connectHost != null)
            {
                _connectHost.OnStartup();
                Log.Info(string.Format("Application visible = {0}", Globals.ThisAddIn?.Application?.Visible));
                // Reached only when a host exists, so the offline sync never runs against a
                // half-built add-in.
                base.SyncOfflineOnStartup();
            }

            // Installed unconditionally; OnShutdown releases it with ReleaseHook, so the two calls
            // form a pair.
            KeyboardHooking.SetHook();
        }

        /// <summary>
        /// Yields true only when Visible is exactly msoTrue, so a hidden, automation-driven
        /// PowerPoint instance never starts the startup sync.
        /// </summary>
        protected override bool CanSyncOfflineOnStartup()
        {
            // Application should be active for syncoffline to work. For example, login dialog opened during sync is parented by application.
            return Globals.ThisAddIn.Application.Visible == MsoTriState.msoTrue;
        }

        /// <summary>
        /// Shutdown runs in the reverse order of startup: base cleanup, then the host, then the
        /// keyboard hook set in OnStartup. A null host is skipped, so shutdown also works after a
        /// failed initialization.
        /// </summary>
        internal void OnShutdown()
        {
            base.BaseShutdown();
            if (_connectHost != null)
            {
                _connectHost.OnShutdown();
            }
            // release keyboard hooking
            KeyboardHooking.ReleaseHook();
        }

        /// <summary>
        /// Thin protected entry point that forwards to OnShutdown, the same code the add-in's
        /// shutdown path calls.
        /// </summary>
        protected void Shutdown()
        {
            this.OnShutdown();
        }

        /// <summary>
        /// Thin protected entry point that forwards to OnStartup.
        /// </summary>
        protected void Startup()
        {
            this.OnStartup();
        }


        /// <summary>
        /// Plain file name of the customizable ribbon definition, which the base class resolves on
        /// its own.
        /// </summary>
        protected override string GetCustomizableRibbonFileName()
        {
            return "imPowerPointRibbon.15.xml";
        }

        /// <summary>
        /// Fully qualified name of the embedded fallback ribbon XML. It must match the manifest
        /// resource name in the assembly returned by GetDefaultRibbonResourceAssembly, or the
        /// default ribbon cannot be loaded.
        /// </summary>
        protected override string GetDefaultRibbonResourceName()
        {
            return "Com.daldaTia.WorkOfficeAddIn.configs.imPowerPointRibbon.15.xml";
        }

        /// <summary>
        /// The embedded default ribbon lives in this assembly, so the executing assembly is where
        /// the base class looks for the resource name above.
        /// </summary>
        protected override Assembly GetDefaultRibbonResourceAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Lookup only: it returns whatever pane AppCustomTaskPane finds for the id in the add-in's
        /// collection and creates nothing.
        /// </summary>
        public override CustomTaskPane GetCustomTaskPane(string ribbonID)
        {
            return AppCustomTaskPane.GetPane(ribbonID, Globals.ThisAddIn.CustomTaskPanes);
        }

        /// <summary>
        /// Office calls this for each ribbon ID. When the host version check for 15 fails, an empty
        /// string is returned, which Office reads as no custom UI. Initializing here as well gives
        /// later callbacks a command manager whether this or OnStartup runs first, and
        /// InitializeAddInObjects skips any parts that already exist.
        /// </summary>
        public string GetCustomUI(string RibbonID)
        {
            if (Patcher.BaseOfficeAppPatcher.IsAddinSupported(this._pptThisAddIn.Application, 15))
            {
                this.InitializeAddInObjects();
                return this.GetResourceText(this.GetResourceFile());
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps each supported button to the manager's control id and reports that control's
        /// enabled state. ClickButton repeats the same mapping, so the two switches must stay in
        /// step. An unsupported button is logged as an error and returns false, as does a missing
        /// manager.
        /// </summary>
        public bool CanClickButton(global::daldaTia.Work.Tools.PowerPointRibbonButtons button)
        {
            if (this._wsCmdMgr == null)
            {
                return false;
            }

            bool bRet = false;
            switch (button)
            {
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_OPEN:
                    bRet = this._wsCmdMgr.GetWControlEnabled("daldaTia.WorkSiteOpen");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEAS:
                    bRet = this._wsCmdMgr.GetWControlEnabled("daldaTia.WorkSiteSaveAs");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVENSYNC:
                    bRet = this._wsCmdMgr.GetWControlEnabled("daldaTia.WorkSiteSavenSync");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEASVERSION:
                    bRet = this._wsCmdMgr.GetWControlEnabled("daldaTia.WorkSiteSaveAsVersion");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEASFIXEDFORMATDOCUMENT:
                    bRet = this._wsCmdMgr.GetWControlEnabled("daldaTia.WorkSiteSaveAsFixedFormatDoc");
                    break;
                default:
                    Log.Error(string.Format("clicking ribbon button {0} is not supported", button));
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Returns false without acting whenever CanClickButton refuses. A true result only means
        /// the id was dispatched through OnWorkSiteActionMiddle, not that the command succeeded.
        /// The empty default branch is never reached in practice, because CanClickButton already
        /// returns false for unknown buttons.
        /// </summary>
        public bool ClickButton(global::daldaTia.Work.Tools.PowerPointRibbonButtons button)
        {
            Log.TraceEnter();

            if (!this.CanClickButton(button))
            {
                Log.TraceExit("false");
                return false;
            }

            switch (button)
            {
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_OPEN:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteOpen");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEAS:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAs");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVENSYNC:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSavenSync");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEASVERSION:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAsVersion");
                    break;
                case global::daldaTia.Work.Tools.PowerPointRibbonButtons.BUTTON_SAVEASFIXEDFORMATDOCUMENT:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAsFixedFormatDoc");
                    break;
                default:
                    break;
            }

            Log.TraceExit("true");
            return true;
        }

        /// <summary>
        /// The ribbon is stored only when a manager exists. If it is missing, _ribbon stays null
        /// and every later Invalidate path in this class is skipped.
        /// </summary>
        public void OnRibbonLoaded(IRibbonUI ribbon)
        {
            Log.TraceEnter();

            if (this._wsCmdMgr == null)
            {
                return;
            }

            this._ribbon = ribbon;
            this._wsCmdMgr.OnRibbonLoaded(ribbon);

            Log.TraceExit();
        }

        /// <summary>
        /// Loads the image resource for the current UI culture and converts it into the COM picture
        /// Office expects. Icons become bitmaps. Any other object is cast to Bitmap, so a resource
        /// of another type throws; the exception is logged and null is returned, leaving the
        /// control without an image.
        /// </summary>
        public stdole.IPictureDisp getImages(string imageID)
        {
            stdole.IPictureDisp pictureDisp = null;
            try
            {
                ResourceManager resMgr = Properties.Resources.ResourceManager;
                if (null != resMgr)
                {
                    object resObj = resMgr.GetObject(imageID, CultureInfo.CurrentUICulture);
                    if (null != resObj)
                    {
                        Image img;

                        if (resObj is Icon)
                        {
                            img = ((Icon)resObj).ToBitmap();
                        }
                        else
                        {
                            Bitmap bitmap = (Bitmap)resObj;
                            // MakeTransparent with no arguments turns the bitmap's default
                            // transparent color transparent, so the icon background does not show
                            // on the ribbon.
                            bitmap.MakeTransparent();
                            img = bitmap;
                        }

                        // The GDI+ image is disposed right after conversion, so only the returned
                        // picture leaves this method.
                        pictureDisp = Com.daldaTia.WorkOfficeAddIn.MyHost.Convert(img);
                        if (null != img)
                        {
                            img.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e, string.Format("imageID : {0}", imageID));
            }

            return pictureDisp;
        }

        /// <summary>
        /// Returns null when there is no manager or the manager has no image for the id. The
        /// manager's image is disposed once it has been converted.
        /// </summary>
        public stdole.IPictureDisp GetWControlImage(IRibbonControl ribbonControl)
        {
            stdole.IPictureDisp pictureDisp = null;
            Image bLargeIcon = null;
            if (this._wsCmdMgr == null)
            {
                return (null);
            }

            bLargeIcon = this._wsCmdMgr.GetWControlImage(PreprocessRibbonID(ribbonControl));
            if (bLargeIcon != null)
            {
                pictureDisp = Com.daldaTia.WorkOfficeAddIn.MyHost.Convert(bLargeIcon);
            }
            if (null != bLargeIcon)
            {
                bLargeIcon.Dispose();
            }

            return pictureDisp;
        }

        /// <summary>
        /// This getter and the ones below share one pattern. PreprocessRibbonID turns the control
        /// into the manager's id, and a missing manager yields an empty string or false, so before
        /// initialization controls show no text and are disabled or hidden.
        /// </summary>
        public string GetWControlLabel(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlLabel(PreprocessRibbonID(ribbonControl)));
        }

        public string GetWControlContent(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlContent(PreprocessRibbonID(ribbonControl)));
        }

        /// <summary>
        /// Alias callback that gives the same helper text as GetWControlHelperText, so ribbon XML
        /// can name either method.
        /// </summary>
        public string GetWSHelperText(IRibbonControl ribbonControl)
        {
            return (GetWControlHelperText(ribbonControl));
        }

        public string GetWControlHelperText(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlHelperText(PreprocessRibbonID(ribbonControl)));
        }

        public string GetWControlScreentip(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlScreentip(PreprocessRibbonID(ribbonControl)));
        }

        public string GetWControlSupertip(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlSupertip(PreprocessRibbonID(ribbonControl)));
        }

        public string GetWControlDescription(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (string.Empty);
            }
            return (this._wsCmdMgr.GetWControlDescription(PreprocessRibbonID(ribbonControl)));
        }

        /// <summary>
        /// False here leaves the control greyed out until the manager exists and enables it.
        /// </summary>
        public bool GetWControlEnabled(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (false);
            }
            return (this._wsCmdMgr.GetWControlEnabled(PreprocessRibbonID(ribbonControl)));
        }

        /// <summary>
        /// False here hides the control entirely until the manager exists.
        /// </summary>
        public bool GetWControlVisible(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return (false);
            }
            return (this._wsCmdMgr.GetWControlVisible(PreprocessRibbonID(ribbonControl)));
        }

        /// <summary>
        /// Clears the manager's backstage flag and then reloads the pane of the presentation now
        /// active, since the backstage view may have opened or switched presentations. A
        /// non-presentation result becomes null through the cast, and UpdateCustomTaskPane ignores
        /// null.
        /// </summary>
        public void OnBackStageHide(object contextObject)
        {
            Log.TraceEnter();

            try
            {
                if (this._wsCmdMgr == null)
                {
                    return;
                }
                this._wsCmdMgr.BackStageVisible = false;

                UpdateCustomTaskPane(Patcher.BaseOfficeAppPatcher.GetActiveDocument(this._pptThisAddIn.Application) as Presentation);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e);
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Only records that the backstage is open; no task pane work is done while it is showing.
        /// </summary>
        public void OnBackStageShow(object contextObject)
        {
            if (this._wsCmdMgr == null)
            {
                return;
            }
            this._wsCmdMgr.BackStageVisible = true;
        }

        /// <summary>
        /// Built lazily around the command manager. GetCommandsManager runs first so the wrapper is
        /// never built before initialization has been attempted, and CalledRibbon gives it a
        /// reference back to this ribbon.
        /// </summary>
        public WrapCommandsManager GetWrapCommandsManager()
        {
            if (this._wsWrpCmdMgr == null)
            {
                GetCommandsManager();
                this._wsWrpCmdMgr = new WrapCommandsManager(this._wsCmdMgr);
                this._wsWrpCmdMgr.CalledRibbon = this;
            }

            return this._wsWrpCmdMgr;
        }

        /// <summary>
        /// Triggers full initialization on first use, so external callers can obtain the manager
        /// before OnStartup has run.
        /// </summary>
        public CommandsManager GetCommandsManager()
        {
            if (this._wsCmdMgr == null)
            {
                this.InitializeAddInObjects();
            }
            return this._wsCmdMgr;
        }

        /// <summary>
        /// Callback for repurposed built-in Office commands. Unlike OnWorkSiteAction, it passes the
        /// raw control Id without preprocessing. CancelDefault is passed by reference so the
        /// manager decides whether PowerPoint's own command still runs. The attempt, file and
        /// active-object outputs are not used.
        /// </summary>
        public void OnMSOfficeAction(IRibbonControl ribbonControl, ref Boolean CancelDefault)
        {
            if (this._wsCmdMgr == null)
            {
                return;
            }

            global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation eAttempt = global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation.kIWDontAttemptAnInitialOperation;
            IWAddinFiles addinfiles = default(IWAddinFiles);
            object activeObject = null;
            
            this._wsCmdMgr.OnMSOfficeAction(ribbonControl.Id, 
                                        this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue, 
                                        ref eAttempt,
                                        out addinfiles,
                                        out activeObject,
                                        ref CancelDefault);
        }

        /// <summary>
        /// Entry point for the add-in's own ribbon buttons. Exceptions are logged with the raw
        /// control id and are not shown to the user.
        /// </summary>
        public void OnWorkSiteAction(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return;
            }
            try
            {
                string ribbonControlId = PreprocessRibbonID(ribbonControl);
                OnWorkSiteActionMiddle(ribbonControlId);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }
        }

        /// <summary>
        /// Handler chain shared by ribbon clicks, ClickButton and manager-fired commands. Each step
        /// returns true when it owns the id, which stops the chain. For example, an id with a
        /// document pane never reaches OnCommandAction, and only ids claimed by no step fall
        /// through to the generic manager command.
        /// </summary>
        public override void OnWorkSiteActionMiddle(string ribbonControlId)
        {
            if (this.AddDocumentCustomTaskPane(ribbonControlId))
            {
                return;
            }

            if (this.AddAppCustomTaskPane(ribbonControlId))
            {
                return;
            }

            if (this.UpgradeDocument(ribbonControlId))
            {
                return;
            }

            global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation eAttempt = global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation.kIWDontAttemptAnInitialOperation;
            IWAddinFiles addinfiles = default(IWAddinFiles);
            object activeObject = null;

            this._wsCmdMgr.OnCommandAction(ribbonControlId,
                                this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue,
                                ref eAttempt, out addinfiles, out activeObject);
        }

        /// <summary>
        /// Passes only the preprocessed id; both remaining arguments are null. Failures are logged
        /// and not shown to the user.
        /// </summary>
        public void OnCompareAction(IRibbonControl ribbonControl)
        {
            if (this._wsCmdMgr == null)
            {
                return;
            }
            try
            {
                string ribbonControlId = PreprocessRibbonID(ribbonControl);
                this._wsCmdMgr.OnCompareAction(ribbonControlId, null, null);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }
        }

        /// <summary>
        /// With closeEmptyPane set to true, a sync-offline pane that would open with no items is
        /// removed instead of shown.
        /// </summary>
        protected override void ShowOfflinePaneOnStartup()
        {
            Log.TraceEnter();

            // Any exception from the pane code is logged, so startup continues without the pane.
            try
            {
                // Open offline pane if needed (after any HandOffLogin happened). Close pane if not needed.
                AddAppCustomTaskPane("daldaTia.SyncOffline", true);
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ETFatal, ex, "ShowOfflinePaneOnStartup");
            }

            Log.TraceExit();
        }

        /// <summary>
        /// The attribute lets this method's catch blocks receive corrupted-state exceptions, such
        /// as access violations from the Office pane interop, which .NET Framework 4 and later
        /// would otherwise not deliver to managed catch blocks. The result is true when an
        /// application pane exists for the id, or when a pane for this id is already being added.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private bool AddAppCustomTaskPane(string ribbonID, bool closeEmptyPane = false)
        {
            Log.TraceEnter();

            if (this._wsCmdMgr == null)
            {
                return false;
            }

            // A call that re-enters while a pane for this id is being added returns true, meaning
            // "handled", so the chain in OnWorkSiteActionMiddle stops instead of running the id as
            // a generic command.
            if (this.IsAddSyncOfflinePaneInProress(ribbonID)) // Checking for the special case of offline pane first.
            {
                Log.TraceExit();
                return true;
            }
            bool bRet = false;
            bool bHandleEvents = false;
            try
            {
                // The in-progress flag is set inside the try and cleared in finally, so an
                // exception cannot leave it stuck and block the pane from ever opening again.
                this.SetAddSyncOfflinePaneInProress(ribbonID, true);

                // LeaveOfficeEventHandling is called in finally only when Enter returned a
                // positive count, which keeps the enter and leave calls balanced.
                bHandleEvents = (this._wsCmdMgr.EnterOfficeEventHandling() > 0);

                Microsoft.Office.Tools.CustomTaskPane appPane = AppCustomTaskPane.GetOrCreatePane(ribbonID, this._pptThisAddIn.CustomTaskPanes);

                if (appPane != null)
                {
                    // A pane is treated as stale when its window is not a DocumentWindow with the
                    // application's main HWND, or when reading the window throws, for example
                    // after that window has gone. A stale pane is removed, disposed and created
                    // again for the current window.
                    bool invalidWindow = false;
                    try
                    {
                        var documentWindow = appPane.Window as Microsoft.Office.Interop.PowerPoint.DocumentWindow;
                        if (documentWindow == null || documentWindow.HWND != this._pptThisAddIn.Application.HWND)
                        {
                            invalidWindow = true;
                        }
                    }
                    catch
                    {
                        invalidWindow = true;
                    }

                    if (invalidWindow)
                    {
                        this._pptThisAddIn.CustomTaskPanes.Remove(appPane);
                        appPane.Dispose();
                        appPane = AppCustomTaskPane.GetOrCreatePane(ribbonID, this._pptThisAddIn.CustomTaskPanes);
                    }
                }

                if (appPane != null)
                {
                    // An already visible pane is left as it is, without a reload, and still counts
                    // as success.
                    if (!appPane.Visible)
                    {
                        // Starts at -1 so that a manager which never sets the count cannot trigger
                        // the empty-pane removal; only an explicit 0 does that.
                        int nWTaskPanelItems = -1;

                        this._wsCmdMgr.OnAddCustomTaskPane(ribbonID, appPane.Control, ref nWTaskPanelItems);
                        // Example: at startup closeEmptyPane is true, and if the manager fills the
                        // pane with 0 items it is removed from the collection. A click passes
                        // false, so even an empty pane is shown.
                        if (closeEmptyPane && nWTaskPanelItems == 0)
                        {
                                Log.Debug(@"close empty application task pane, id: " + ribbonID);
                                this._pptThisAddIn.CustomTaskPanes.Remove(appPane);
                        }
                        else
                        {
                            appPane.Visible = true;
                        }
                    }
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and also shown to the user in a themed error box; the method
                // then returns false.
                Log.PublishException(ExceptionType.ETFatal, e, "Error on adding task pane");
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_ADD_TASKPANE, ""), e);
                }
            }
            finally
            {
                if (bHandleEvents)
                {
                    _wsCmdMgr.LeaveOfficeEventHandling();
                }
                SetAddSyncOfflinePaneInProress(ribbonID, false);
            }

            Log.TraceExit();

            return bRet;
        }
        /// <summary>
        /// Claims only the upgrade and file-conversion ids. For those it returns true even when the
        /// presentation needs no upgrade, so they never reach the generic command. An exception
        /// returns false, which lets OnWorkSiteActionMiddle pass the same id on to OnCommandAction.
        /// </summary>
        private bool UpgradeDocument(string ribbonID)
        {
            if (this._wsCmdMgr == null)
            {
                return false;
            }

            if (ribbonID != "daldaTia.WorkSiteUpgradeDocument" && ribbonID != "daldaTia.FileConversion")
            {
                return false;
            }

            bool ret = true;
            bool bHandleEvents = false;
            try
            {
                bHandleEvents = (this._wsCmdMgr.EnterOfficeEventHandling() > 0);

                Presentation Pres = Patcher.BaseOfficeAppPatcher.GetActiveDocument(this._pptThisAddIn.Application) as Presentation;
                // The saved format is read through the patcher for the active presentation and
                // compared with PowerPoint's legacy binary presentation, template and show types.
                int nSaveFormat = Patcher.BaseOfficeAppPatcher.GetFileSavedFormat(this._pptThisAddIn.Application, Pres);

                
                if (Pres != null && nSaveFormat == (int)PpSaveAsFileType.ppSaveAsPresentation || nSaveFormat == (int)PpSaveAsFileType.ppSaveAsTemplate ||
                    nSaveFormat == (int)PpSaveAsFileType.ppSaveAsShow)
                {
                    // Runs PowerPoint's built-in UpgradePresentation command instead of converting
                    // the file in this code.
                    this._pptThisAddIn.Application.CommandBars.ExecuteMso("UpgradePresentation");
                }
            }
            catch (Exception ex)
            {
                ret = false;
                Log.PublishException(ExceptionType.ETFatal, ex, "Error on upgrading document");
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_UPGRADE_DOCUMENT, ""), ex);
                }
            }
            finally
            {
                if (bHandleEvents)
                {
                    _wsCmdMgr.LeaveOfficeEventHandling();
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds the full name of each open presentation that has been saved (non-empty Path), so
        /// files being edited are left out of the offline scan. Unsaved new presentations and a
        /// hidden application add nothing.
        /// </summary>
        protected override void GetOfflineScanExcludedFiles(List<string> excludedFiles)
        {
            if (this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue &&
                this._pptThisAddIn.Application.Presentations.Count > 0)
            {
                foreach (Presentation pres in this._pptThisAddIn.Application.Presentations)
                {
                    if (!string.IsNullOrEmpty(pres.Path))
                    {
                        excludedFiles.Add(pres.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the sync-offline pane only when the server is reachable. The manager refills
        /// the pane and can ask for it to be closed through the ref flag, and the pane is then
        /// removed. Elapsed time is logged, and any exception is logged without reaching the
        /// caller.
        /// </summary>
        private void UpdateAppCustomTaskPane(IWDaldaTiaServer server)
        {
            try
            {
                Log.TraceEnter();
                DateTime StartTime = DateTime.Now;

                if (this._wsCmdMgr.IsServerReachable(server, true, true))
                {
                    Microsoft.Office.Tools.CustomTaskPane appPane = AppCustomTaskPane.GetPane("daldaTia.SyncOffline", this._pptThisAddIn.CustomTaskPanes);
                    if (appPane != null)
                    {
                        Log.Debug(@"update task pane, close if empty");
                        bool bCloseIfEmpty = false;
                        this._wsCmdMgr.OnUpdateCustomTaskPane("daldaTia.SyncOffline", appPane.Control, ref bCloseIfEmpty);
                        if (bCloseIfEmpty)
                        {
                            Log.Debug(@"close offline task pane");
                            this._pptThisAddIn.CustomTaskPanes.Remove(appPane);
                        }
                    }
                }

                Log.TraceExit(string.Format(@"UpdateAppCustomTaskPane : time : {0} ms.", (DateTime.Now - StartTime).TotalMilliseconds));
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e, "UpdateAppCustomTaskPane");
            }
        }

        /// <summary>
        /// Like the WBS getters below, this has no manager check. Any exception, including one
        /// raised while the manager is missing, is logged with the control id, and the default
        /// (false or an empty string) is returned.
        /// </summary>
        public bool GetWBSControlEnabled(IRibbonControl ribbonControl)
        {
            bool bRet = false;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlEnabled(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        public bool GetWBSControlVisible(IRibbonControl ribbonControl)
        {
            bool bRet = false;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlVisible(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        public bool GetWBSControlPressed(IRibbonControl ribbonControl)
        {
            bool bRet = false;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlPressed(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        public string GetWBSControlSupertip(IRibbonControl ribbonControl)
        {
            string bRet = string.Empty;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlSupertip(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        public string GetWBSControlScreentip(IRibbonControl ribbonControl)
        {
            string bRet = string.Empty;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlScreentip(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        public string GetWBSControlLabel(IRibbonControl ribbonControl)
        {
            string bRet = string.Empty;
            try
            {
                bRet = this._wsCmdMgr.GetWBSControlLabel(ribbonControl);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return (bRet);
        }

        /// <summary>
        /// A control Tag of "fixdpi", compared case-insensitively, is passed to Convert as true.
        /// The manager's image is disposed after a successful conversion; on an exception null is
        /// returned.
        /// </summary>
        public stdole.IPictureDisp GetWBSControlImage(IRibbonControl ribbonControl)
        {
            Image Image = null;
            try
            {
                Image = this._wsCmdMgr.GetWBSControlImage(ribbonControl) as System.Drawing.Image;
                if (Image == null)
                {
                    return null;
                }
                stdole.IPictureDisp pictureDisp = MyHost.Convert(Image, string.Compare(ribbonControl.Tag, "fixdpi", true) == 0);
                Image.Dispose();
                return pictureDisp;
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }

            return null;
        }

        /// <summary>
        /// Passes the raw control Id, not the preprocessed one, and ignores the manager's outputs.
        /// Errors are logged only.
        /// </summary>
        public void OnWBSControlAction(IRibbonControl ribbonControl)
        {
            try
            {
                global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation eAttempt = global::daldaTia.IWInterfaces.IWEnumAttemptFileOperation.kIWDontAttemptAnInitialOperation;
                IWAddinFiles addinfiles = default(IWAddinFiles);
                object activeObject = null;
                this._wsCmdMgr.OnWBSControlAction(ribbonControl.Id, this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue,
                    ref eAttempt, out addinfiles, out activeObject);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e,
                    string.Format("id : {0}", ribbonControl.Id));
            }
        }

        /// <summary>
        ///  Init application or document level objects on add-in load
        /// </summary>
        private void InitializeAddInObjects()
        {
            // Each of the three objects is created only if it is missing, so repeated calls from
            // GetCustomUI, OnStartup and GetCommandsManager are harmless. The manager must come
            // first because ConnectPowerPoint is built with it, and Dispose removes these same
            // handlers before releasing both objects.
            if (this._wsCmdMgr == null)
            {
                CommandsManager cmdMgr = new CommandsManager();
                cmdMgr.Initialize(this._pptThisAddIn.Application, this._pptThisAddIn.Application.Name,
                    this._pptThisAddIn.Application.Version, this._pptThisAddIn.CommandExtensibility, PPT_ID);
                this._wsCmdMgr = cmdMgr;
                this._wsCmdMgr.OnUpdateCommandUI += new OnUpdateCommandUIHandler(CmdMgr_OnUpdateCommandUI);
                this._wsCmdMgr.OnFileUpdated += new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                this._wsCmdMgr.OnCommandFired += new OnCommandFiredHandler(CmdMgr_OnCommandFired);
                // The backstage flag starts as true; OnBackStageHide and OnBackStageShow then keep
                // it in step with the real backstage state.
                this._wsCmdMgr.BackStageVisible = true;
            }

            if (this._connectHost == null)
            {
                this._connectHost = new ConnectPowerPoint(this._pptThisAddIn, this._wsCmdMgr);
                this._connectHost.OnOfficeFileOpened += new OnOfficeFileOpenHandler(ConnectHost_OnOfficeFileOpened);
                this._connectHost.OnOfficeFileClose += new OnOfficeFileCloseHandler(ConnectHost_OnOfficeFileClose);
                // The host's file-updated event is routed to the same handler as the manager's, so
                // both sources refresh task panes the same way.
                this._connectHost.OnOfficeFileUpdated += new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                this._connectHost.OnUpdateUI += new OnUpdateUIHandler(ConnectHost_OnUpdateUI);
            }
            if (this._customTaskPaneURLRetriever == null)
            {
                this._customTaskPaneURLRetriever = new CustomTaskPaneURLRetriever();
            }
        }

        /// <summary>
        /// Handles the OnUpdateCommandUI event of the _wsCmdMgr control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CmdMgr_OnUpdateCommandUI(object sender, EventArgs e)
        {
            // Does nothing until the ribbon is loaded. When the WBS view needs updating and the
            // patcher counts at least one document, the whole ribbon is invalidated so that every
            // callback is queried again. Otherwise only the add-in's own controls are refreshed.
            if (this._ribbon != null)
            {
                if (this._wsCmdMgr.Check4UpdateWBSView(false))
                {
                    if (Patcher.BaseOfficeAppPatcher.GetDocumentCount(this._pptThisAddIn.Application, true, false) > 0)
                    {
                        this._ribbon.Invalidate();
                    }
                }
                else
                {
                    this._wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                }
            }
        }

        /// <summary>
        /// Handles the OnFileUpdated event of the CmdMgr control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Com.daldaTia.WorkOfficeAddIn.OfficeDocumentCallbackEventArgs"/> instance containing the event data.</param>
        private void CmdMgr_OnFileUpdated(object sender, OfficeDocumentCallbackEventArgs e)
        {
            // Three cases. A live presentation gets its pane reloaded. A file name that no longer
            // maps to an open presentation removes the pane whose control shows that file. If
            // neither applies, or no pane matched, the active presentation's pane is reloaded.
            bool bHandled = false;
            if (e.OfficeFile != null)
            {
                bHandled = true;
                UpdateCustomTaskPane(e.OfficeFile as Presentation);
            }
            else if (!string.IsNullOrEmpty(e.FileFullName))
            {
                if (Patcher.BaseOfficeAppPatcher.GetOfficeObjectByFileName(this._pptThisAddIn.Application, e.FileFullName) == null)
                {
                    try
                    {
                        if (this._createdTaskPanes.Count > 0)
                        {
                            // Matching on DocumentFullName is case-insensitive. Removing from the
                            // dictionary invalidates the enumerator, so the break right after the
                            // removal is required; another MoveNext would throw.
                            var createdTaskPanesEnumerator = this._createdTaskPanes.GetEnumerator();
                            while (createdTaskPanesEnumerator.MoveNext())
                            {
                                var item = createdTaskPanesEnumerator.Current.Value;
                                var docWebControl = item.Control as DocWebControl;
                                if (docWebControl != null &&
                                    String.Compare(e.FileFullName, docWebControl.DocumentFullName, true) == 0)
                                {
                                    bHandled = true;
                                    this._createdTaskPanes.Remove(createdTaskPanesEnumerator.Current.Key);
                                    // The pane is removed from Office's collection only when that
                                    // collection holds any panes.
                                    if (this._pptThisAddIn.CustomTaskPanes.Count > 0)
                                    {
                                        this._pptThisAddIn.CustomTaskPanes.Remove(item);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.PublishException(ExceptionType.ETFatal, exc, "CmdMgr_OnFileUpdated");
                    }
                }
            }

            if (!bHandled)
            {
                UpdateCustomTaskPane(Patcher.BaseOfficeAppPatcher.GetActiveDocument(Globals.ThisAddIn.Application) as Presentation);
            }
        }

        /// <summary>
        /// Commands raised by the manager go through the same handler chain as ribbon clicks; an
        /// empty id is ignored.
        /// </summary>
        private void CmdMgr_OnCommandFired(object sender, CommandIDArgs e)
        {
            if (!string.IsNullOrEmpty(e.CommandID))
            {
                OnWorkSiteActionMiddle(e.CommandID);
            }
        }

        /// <summary>
        /// Returns false only when there is no manager or the id has no document pane, letting the
        /// chain continue. Every other outcome returns true: no open file, no presentation, a
        /// failed creation or an error.
        /// </summary>
        private bool AddDocumentCustomTaskPane(string ribbonID)
        {
            if (this._wsCmdMgr == null)
            {
                return false;
            }

            string windowID = string.Empty;
            Presentation pres = null;

            // Entered before the try, so the early returns inside it still reach the finally that
            // balances this call.
            bool bHandleEvents = (this._wsCmdMgr.EnterOfficeEventHandling() > 0);

            try
            {
                if (!CustomTaskPaneURLRetriever.IsPaneAvailableForButton(ribbonID))
                {
                    return (false);
                }

                // With no open files the user gets an informational message, and true stops the
                // command from running elsewhere.
                if (this._wsCmdMgr.OfficeApplication.GetFileCount(true) == 0)
                {
                    iwMessageBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.IDS_NO_ACTIVE_DOCUMENT,
                       global::daldaTia.Common.Properties.LocalizableResources.IDS_DOCUMENT),
                       global::daldaTia.Common.Properties.LocalizableResources._DALDATIA_NORMAL,
                       MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return true;
                }
                // An active protected-view window takes priority and supplies both the
                // presentation and the pane key. Otherwise the application is made visible and its
                // active presentation is used.
                Microsoft.Office.Interop.PowerPoint.ProtectedViewWindow pvw = null;
                foreach (Microsoft.Office.Interop.PowerPoint.ProtectedViewWindow v in this._pptThisAddIn.Application.ProtectedViewWindows)
                {
                    if (v.Active == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        pres = v.Presentation;
                        pvw = v;
                        break;
                    }
                }
                if (pres == null)
                {
                    this._pptThisAddIn.Application.Visible = MsoTriState.msoTrue;
                    pres = this._pptThisAddIn.Application.ActivePresentation;
                }

                if (pres == null)
                {
                    return true;
                }

                IWObject docObj = OfficeFileInspector.GetDocumentOnlineObject(this._pptThisAddIn.Application, pres, pres.FullName, this._wsCmdMgr);
                if (docObj != null && !string.IsNullOrEmpty(docObj.ID))
                {
                    // subUrl stays empty unless both a base URL and a route for the button exist.
                    // The route is a format string whose {0} receives the document ID; for
                    // example, a route of "doc/{0}" with ID 42 gives "doc/42".
                    string subUrl = string.Empty;
                    if (this._wsCmdMgr.ContextItems != null)
                    {
                        IWDaldaTiaServer srv = WServerMgr.Instance.GetServer(docObj);
                        string baseTaskPaneUrl = this._customTaskPaneURLRetriever.DetermineBaseTaskPaneURL(srv != null ? srv.Url : string.Empty);
                        if (!string.IsNullOrEmpty(baseTaskPaneUrl))
                        {
                            string ptproute = CustomTaskPaneURLRetriever.GetPaneURLForButton(ribbonID);
                            if (!string.IsNullOrEmpty(ptproute))
                            {
                                subUrl = string.Format(ptproute, docObj.ID);
                            }
                        }

                        CustomTaskPane taskPane = null;
                        // The pane key is the application window handle for normal windows and the
                        // protected-view window handle otherwise. All normal presentations
                        // therefore share one pane, and each protected-view window gets its own.
                        if (pvw == null)
                        {
                            windowID = pres.Application.HWND.ToString();
                        }
                        else
                        {
                            windowID = pvw.HWND.ToString();
                        }

                        Log.Debug($"Taskpane id : {windowID} for {pres.FullName}");
                        // A pane that already exists for the key is reused, and its previous
                        // content is blanked before the new document URL is loaded.
                        if (this._createdTaskPanes.ContainsKey(windowID))
                        {
                            taskPane = this._createdTaskPanes[windowID];
                            (taskPane.Control as DocWebControl).BlankOut();
                        }

                        if (taskPane == null)
                        {
                            try
                            {
                                // A new pane gets a DocWebControl that carries the server's login
                                // user and customer ids, and it is recorded under the window key
                                // only after Add succeeds.
                                taskPane = this._pptThisAddIn.CustomTaskPanes.Add(
                                    new DocWebControl(this._wsCmdMgr)
                                    {
                                        LoginUserId = srv?.LoginUserID, CustomerId = srv?.CustomerID
                                    },
                                    "daldaTia");

                                if (taskPane == null)
                                {
                                    return true;
                                }
                                this._createdTaskPanes.Add(windowID, taskPane);

                                taskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                                taskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                                // The pane width is a quarter of the screen's working area; a
                                // 1920-pixel-wide working area gives 480.
                                taskPane.Width = System.Windows.Forms.SystemInformation.WorkingArea.Width / 4;
                                // Each visibility change of the pane passes it to
                                // BlankoutTaskPane.
                                taskPane.VisibleChanged += (object sender, EventArgs e) => {
                                    BlankoutTaskPane(sender as CustomTaskPane);
                                };
                            }
                            catch
                            {

                            }
                        }
                        // The document URL is loaded and the pane shown only when the server
                        // exists and is reachable. If creation failed, taskPane is null and
                        // nothing is shown, but the method still returns true.
                        if (taskPane != null && srv != null && this._wsCmdMgr.IsServerReachable(srv, true, true))
                        {
                            (taskPane.Control as DocWebControl).InitDocumentUrl(baseTaskPaneUrl, subUrl, srv.Token, pres.FullName);
                            taskPane.Visible = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged with the window key and file name, and the user sees a
                // themed error box naming the file.
                Log.PublishException(ExceptionType.ETFatal, e, $"Error on adding task pane: id: {windowID}, file : {pres?.FullName}");
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_ADD_TASKPANE,
                            pres?.FullName), e);
                }
            }
            finally
            {
                if (bHandleEvents)
                {
                    this._wsCmdMgr.LeaveOfficeEventHandling();
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the custom task pane based on the selected workpackage or active document
        /// </summary>
        /// <param name="Pres">The Presentation.</param>
        private void UpdateCustomTaskPane(Presentation Pres)
        {
            // Reloads the pane of the given presentation's window without changing whether it is
            // visible. Nothing happens when the presentation or the manager is null, or when no
            // panes exist.
            if (Pres == null || this._wsCmdMgr == null)
            {
                return;
            }

            bool bHandleEvents = (this._wsCmdMgr.EnterOfficeEventHandling() > 0);
            Log.TraceEnter();

            try
            {
                if (this._pptThisAddIn.CustomTaskPanes.Count == 0)
                {
                    Log.TraceExit();
                    return;
                }

                string windowID = string.Empty;
                // The window key is derived as in AddDocumentCustomTaskPane: the active
                // protected-view window showing this presentation if there is one, otherwise the
                // application window handle.
                foreach (Microsoft.Office.Interop.PowerPoint.ProtectedViewWindow v in this._pptThisAddIn.Application.ProtectedViewWindows)
                {
                    if (v.Active == Microsoft.Office.Core.MsoTriState.msoTrue && v.Presentation == Pres)
                    {
                        windowID = v.HWND.ToString();
                        break;
                    }
                }

                if (string.IsNullOrEmpty(windowID))
                {
                    windowID = Pres.Application.HWND.ToString();
                }

                CustomTaskPane activeTaskPane = null;
                if (this._createdTaskPanes.ContainsKey(windowID))
                {
                    activeTaskPane = this._createdTaskPanes[windowID];
                }

                // When the map has no entry, the panes are scanned for one attached to the
                // application's main window. A pane whose window cannot be read throws, and the
                // empty catch lets the scan go on to the next pane.
                if (activeTaskPane == null)
                {
                    foreach (CustomTaskPane taskPane in this._pptThisAddIn.CustomTaskPanes)
                    {
                        try
                        {
                            if (taskPane.Window.HWND == Pres.Application.HWND)
                            {
                                activeTaskPane = taskPane;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if (activeTaskPane != null)
                {
                    bool isVisible = activeTaskPane.Visible;
                    IWObject docObj = OfficeFileInspector.GetDocumentOnlineObject(this._pptThisAddIn.Application, Pres, Pres.FullName, this._wsCmdMgr);
                    DocWebControl docWebControl = activeTaskPane.Control as DocWebControl;
                    if (docObj != null && !string.IsNullOrEmpty(docObj.ID) && docWebControl != null)
                    {
                        // The route the pane already shows is kept and re-filled with the active
                        // document's ID through GetPaneURLofExistingUrl, so the same kind of view
                        // follows the document that is now active.
                        string subUrl = docWebControl.RoutePath;
                        if (this._wsCmdMgr.ContextItems != null)
                        {
                            IWDaldaTiaServer srv = WServerMgr.Instance.GetServer(docObj);
                            if (srv != null && !string.IsNullOrEmpty(srv.Url))
                            {
                                subUrl = string.Format(CustomTaskPaneURLRetriever.GetPaneURLofExistingUrl(subUrl), docObj.ID);
                            }

                            if (srv != null && this._wsCmdMgr.IsServerReachable(srv, true, true))
                            {
                                // Only a visible pane is reloaded; a hidden pane keeps its old
                                // content until it is shown again.
                                if (isVisible)
                                {
                                    docWebControl.InitDocumentUrl(srv.Url, subUrl, srv.Token, Pres.FullName);
                                }
                                activeTaskPane.Visible = isVisible;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ETFatal, e, $"Error on updating the task pane : file : {Pres.FullName}");
            }
            finally
            {
                if (bHandleEvents)
                {
                    this._wsCmdMgr.LeaveOfficeEventHandling();
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Removes the custom task pane if its corresponding window is being closed
        /// </summary>
        /// <param name="Pres">The Presentation.</param>
        private bool RemoveCustomTaskPane(Presentation Pres)
        {
            // Removes the pane kept for the presentation's window and drops it from the map,
            // returning true on removal. Normal windows share the application-handle key, so
            // closing any normal presentation removes their shared pane. A pane whose control is
            // already disposed is left in place.
            if (Pres == null || this._wsCmdMgr == null)
            {
                return false;
            }

            Log.TraceEnter();
            bool bHandleEvents = (this._wsCmdMgr.EnterOfficeEventHandling() > 0);

            string windowID = string.Empty;
            bool bRet = false;
            CustomTaskPane activeTaskPane = null;

            try
            {
                if (this._pptThisAddIn.CustomTaskPanes.Count == 0)
                {
                    Log.TraceExit();
                    return false;
                }

                foreach (Microsoft.Office.Interop.PowerPoint.ProtectedViewWindow v in this._pptThisAddIn.Application.ProtectedViewWindows)
                {
                    if (v.Active == Microsoft.Office.Core.MsoTriState.msoTrue && v.Presentation == Pres)
                    {
                        windowID = v.HWND.ToString();
                        break;
                    }
                }

                if (string.IsNullOrEmpty(windowID))
                {
                    windowID = Pres.Application.HWND.ToString();
                }

                if (this._createdTaskPanes.ContainsKey(windowID))
                {
                    activeTaskPane = this._createdTaskPanes[windowID];
                }

                if (activeTaskPane != null && !activeTaskPane.Control.IsDisposed)
                {
                    this._pptThisAddIn.CustomTaskPanes.Remove(activeTaskPane);
                    this._createdTaskPanes.Remove(windowID);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only as warnings, and the method returns false.
                Log.PublishException(ExceptionType.ETWarning, ex, $"Error on removing task pane: {windowID}");
            }
            finally
            {
                if (bHandleEvents)
                {
                    this._wsCmdMgr.LeaveOfficeEventHandling();
                }
            }

            Log.TraceExit($"Remove task id: {windowID}");
            return bRet;
        }

        /// <summary>
        /// Refreshes the ribbon only when it is loaded and PowerPoint is visible, then registers
        /// the file with the manager. Only checked-out or checked-in files refresh the sync-offline
        /// pane, using the server of the file's document.
        /// </summary>
        private void ConnectHost_OnOfficeFileOpened(object sender, OfficeDocumentCallbackEventArgs e)
        {

            if (e.OfficeFile != null)
            {
                if (this._ribbon != null && this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue)
                {
                    if (this._wsCmdMgr.Check4UpdateWBSView(false))
                    {
                        this._ribbon.Invalidate();
                    }
                    else
                    {
                        this._wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                    }
                }
                Presentation Pres = e.OfficeFile as Presentation;
                var addinFile = this._wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
                var fileType = addinFile.FileType;
                if (fileType == EnumFileType.kWCheckedOut || fileType == EnumFileType.kWCheckedIn)
                {
                    this.UpdateAppCustomTaskPane(addinFile.WDocument?.Server);
                }
            }
        }

        /// <summary>
        /// A closing presentation drops its window's document pane; any other kind of object is
        /// passed as null and ignored.
        /// </summary>
        private void ConnectHost_OnOfficeFileClose(object sender, OfficeDocumentCallbackEventArgs e)
        {
            if (e.OfficeFile != null)
            {
                RemoveCustomTaskPane(e.OfficeFile as Presentation);
            }
        }

        /// <summary>
        /// The update type picks the refresh: MISC refreshes the add-in's ribbon controls, WBS
        /// redraws the WBS view, and any other type checks the WBS view and then refreshes the
        /// controls. Nothing happens while the ribbon is not loaded or PowerPoint is hidden.
        /// </summary>
        private void ConnectHost_OnUpdateUI(object sender, OfficeUIEventArgs e)
        {
            try
            {
                if (this._ribbon != null && this._pptThisAddIn.Application.Visible == MsoTriState.msoTrue)
                {
                    if (e.UpdateUIType == EnumUIUpdateType.IS_UT_MISC)
                    {
                        this._wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                    }
                    else if (e.UpdateUIType == EnumUIUpdateType.IS_UT_WBS)
                    {
                        this._wsCmdMgr.WBSInvalidateView(false);
                    }
                    else
                    {
                        this._wsCmdMgr.Check4UpdateWBSView(false);
                        this._wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                    }
                }
            }
            catch (Exception e1)
            {
                Log.PublishException(ExceptionType.ETFatal, e1, "Error on updating ribbon ui");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern; suppressing finalization is valid because the private overload
        /// releases everything while disposing is true.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Base cleanup runs first, then the pane map is cleared. Removing handlers with new
        /// delegate instances works because delegates with the same target and method compare
        /// equal. A second call finds the fields null and skips them.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.BaseDispose();
                this._createdTaskPanes?.Clear();
                this._createdTaskPanes = null;
                if (this._wsCmdMgr != null)
                {
                    this._wsCmdMgr.OnUpdateCommandUI -= new OnUpdateCommandUIHandler(CmdMgr_OnUpdateCommandUI);
                    this._wsCmdMgr.OnFileUpdated -= new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                    this._wsCmdMgr.OnCommandFired -= new OnCommandFiredHandler(CmdMgr_OnCommandFired);
                    this._wsCmdMgr.Dispose();
                    this._wsCmdMgr = null;
                }

                if (this._connectHost != null)
                {
                    this._connectHost.OnOfficeFileOpened -= new OnOfficeFileOpenHandler(ConnectHost_OnOfficeFileOpened);
                    this._connectHost.OnOfficeFileClose -= new OnOfficeFileCloseHandler(ConnectHost_OnOfficeFileClose);
                    this._connectHost.OnOfficeFileUpdated -= new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                    this._connectHost.OnUpdateUI -= new OnUpdateUIHandler(ConnectHost_OnUpdateUI);
                    this._connectHost.Dispose();
                    this._connectHost = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Removes and disposes the application-level pane for the id. A later AddAppCustomTaskPane
        /// call asks GetOrCreatePane for that pane again.
        /// </summary>
        public override void HideCustomTaskPane(string ribbonID)
        {
            Microsoft.Office.Tools.CustomTaskPane appPane = AppCustomTaskPane.GetPane(ribbonID, Globals.ThisAddIn.CustomTaskPanes);
            if (appPane != null)
            {
				//the bases for taskPane removal above is different from the one we use for creation in UpdateCustomTaskPane
				//so CreatedTaskPanes does not need to be cleared here.                
                this._pptThisAddIn.CustomTaskPanes.Remove(appPane);
                appPane.Dispose();
            }
        }
    }
}
