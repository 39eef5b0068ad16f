/*
 * Serves as Excel's COM ribbon extensibility object. Office asks GetCustomUI for the ribbon XML
 * and then calls the public callbacks for labels, images, state and clicks, most of which forward
 * to a CommandsManager held in _wsCmdMgr and fall back to false, null or an empty string while it
 * is null. InitializeAddInObjects builds that manager, a ConnectExcel host and a URL retriever,
 * and wires their events back into handlers here that refresh the ribbon and task panes. Clicks
 * flow through OnWorkSiteActionMiddle, which offers each id to the document pane, application pane
 * and upgrade handlers before the manager. Document panes live in _createdTaskPanes, keyed by
 * Excel's window handle, and pane work is bracketed by EnterOfficeEventHandling and
 * LeaveOfficeEventHandling.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Tools;
using daldaTia.Utilities;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using stdole;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using daldaTia.ExcelVstoAddIn;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Office binds the callback names written in the ribbon XML to the public methods of this
    /// COM-visible object by name, so a public callback can only be renamed together with the XML
    /// that refers to it. The fixed Guid keeps the COM class identity stable across builds.
    /// </summary>
    [ComVisible(true), Guid("DE4F3FBF-26E1-461C-B84A-7E4CEF63052D")]
    public class XlRibbon : WRibbonBase, IRibbonExtensibility, IDisposable, IExcelRibbon
    {
        /// <summary>The extension id the server knows Excel by.</summary>
        internal const string EXCEL_ID = "EXCEL_EXTENSION_ID_PLACEHOLDER";

        /// <summary>
        /// Created by InitializeAddInObjects only after _wsCmdMgr exists, and subscribed to for
        /// file open, close, update and UI events. While it is null, OnStartup skips the host start
        /// and the offline sync.
        /// </summary>
        private ConnectExcel _connectHost;
        /// <summary>
        /// Set once Dispose(bool) has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposed;

        public XlRibbon()
            : base()
        {
            // Maps an Excel window handle, written as a decimal string, to the document task pane
            // created for that window. Dispose releases the panes and sets the map to null.
            _createdTaskPanes = new Dictionary<string, CustomTaskPane>();
        }

        internal void OnStartup()
        {
            // Locale setup runs on every startup, even when GetCustomUI found the Excel version
            // unsupported and created no host.
            ResourceInitializer.InitializeLocale();

            // _connectHost is null when neither GetCustomUI nor GetCommandsManager has run yet, or
            // when initialization failed. In that case only the keyboard hook below is installed.
            if (_connectHost != null)
            {
                _connectHost.OnStartup();
                // The visibility is logged because CanSyncOfflineOnStartup, overridden below,
                // reports this same value.
                Log.Info(String.Format("Application visible = {0}", Globals.ThisAddIn.Application.Visible));
                SyncOfflineOnStartup();
            }

            // Installed here and released in OnShutdown; the two calls must stay paired.
            KeyboardHooking.SetHook();
        }

        /// <summary>
        /// Returns false when Excel runs without a visible window, for example when it is started
        /// through automation. That is the answer this class gives to the base class on whether
        /// startup offline sync may run.
        /// </summary>
        protected override bool CanSyncOfflineOnStartup()
        {
            return Globals.ThisAddIn.Application.Visible;
        }

        /// <summary>
        /// Shutdown runs the base teardown first, then stops the host, clears the legacy add-in
        /// registry entry, releases the keyboard hook and drops the URL retriever. _wsCmdMgr and
        /// _connectHost are kept, and Dispose unsubscribes and disposes them. A later
        /// InitializeAddInObjects call would build a new retriever.
        /// </summary>
        internal void OnShutdown()
        {
            Log.TraceEnter(0);

            BaseShutdown();

            if (_connectHost != null)
            {
                _connectHost.OnShutdown();
            }

            // Runs on every shutdown and touches only the current user's Excel options key; see
            // RemoveLegacyMacro.
            RemoveLegacyMacro();

            KeyboardHooking.ReleaseHook();
            _customTaskPaneURLRetriever = null;

            Log.TraceExit(0);
        }

        /// <summary>
        /// The customizable ribbon XML file name. GetDefaultRibbonResourceName gives the embedded
        /// copy inside this assembly.
        /// </summary>
        protected override string GetCustomizableRibbonFileName()
        {
            return "imExcelRibbon.15.xml";
        }

        protected override string GetDefaultRibbonResourceName()
        {
            // An embedded resource name is the default namespace plus the folder path of the file.
            // Moving or renaming the XML file in the project therefore changes the name that must
            // appear here.
            return "Com.daldaTia.WorkOfficeAddIn.configs.imExcelRibbon.15.xml";
        }

        protected override Assembly GetDefaultRibbonResourceAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Only looks up an existing pane in the add-in's collection; AddAppCustomTaskPane is the
        /// path that creates one.
        /// </summary>
        public override CustomTaskPane GetCustomTaskPane(String ribbonID)
        {
            return AppCustomTaskPane.GetPane(ribbonID, Globals.ThisAddIn.CustomTaskPanes);
        }

        /// <summary>
        /// IRibbonExtensibility entry point, called by Office when it loads the add-in's ribbon.
        /// For Excel versions that fail the support check it returns an empty string, so no custom
        /// ribbon is shown. InitializeAddInObjects is then skipped, _wsCmdMgr stays null, and the
        /// callbacks return their defaults.
        /// </summary>
        public String GetCustomUI(String RibbonID)
        {
            if (Patcher.BaseOfficeAppPatcher.IsAddinSupported(Globals.ThisAddIn.Application, 15))
            {
                // Initialization happens before the XML is read, so the commands manager exists by
                // the time Office begins calling the control callbacks.
                InitializeAddInObjects();
                return GetResourceText(GetResourceFile());
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Maps each supported button to its ribbon control id and returns the commands manager's
        /// enabled state for that id. A missing manager or an unmapped enum value gives false, and
        /// the unmapped case is also logged. ClickButton repeats this mapping in its own switch, so
        /// a new button must be added to both.
        /// </summary>
        public bool CanClickButton(ExcelRibbonButtons button)
        {
            if (_wsCmdMgr == null)
                return false;

            string ribbonId = "";

            switch (button)
            {
                case ExcelRibbonButtons.BTN_OPEN_FROM_DALDATIA:
                    ribbonId = "daldaTia.WorkSiteOpen";
                    break;
                case ExcelRibbonButtons.BTN_SAVE_AS_DALDATIA:
                    ribbonId = "daldaTia.WorkSiteSaveAs";
                    break;
                case ExcelRibbonButtons.BTN_SAVE_DALDATIA_NSYNC:
                    ribbonId = "daldaTia.WorkSiteSavenSync";
                    break;
                case ExcelRibbonButtons.BTN_SAVE_AS_NEW_VERSION:
                    ribbonId = "daldaTia.WorkSiteSaveAsVersion";
                    break;
                case ExcelRibbonButtons.BTN_SAVE_NSYNC_AS_PDF:
                    ribbonId = "daldaTia.WorkSiteSaveAsFixedFormatDoc";
                    break;
                default:
                    Log.Error(String.Format("clicking ribbon button {0} is not supported", button));
                    return false;
            }

            // The mapped id is passed as is, without PreprocessRibbonID, unlike the ribbon getter
            // callbacks.
            return _wsCmdMgr.GetWControlEnabled(ribbonId);
        }

        /// <summary>
        /// Runs a ribbon action for a caller outside the ribbon. It returns false without acting
        /// when CanClickButton refuses, which also covers unmapped values, so the switch below
        /// never meets an unknown button. True means the action was dispatched through
        /// OnWorkSiteActionMiddle. Exceptions from that call are not caught here and reach the
        /// caller.
        /// </summary>
        public bool ClickButton(ExcelRibbonButtons button)
        {
            Log.TraceEnter(0);

            if (!CanClickButton(button))
            {
                Log.TraceExit("false", 0);

                return false;
            }

            switch (button)
            {
                case ExcelRibbonButtons.BTN_OPEN_FROM_DALDATIA:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteOpen");
                    break;
                case ExcelRibbonButtons.BTN_SAVE_AS_DALDATIA:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAs");
                    break;
                case ExcelRibbonButtons.BTN_SAVE_DALDATIA_NSYNC:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSavenSync");
                    break;
                case ExcelRibbonButtons.BTN_SAVE_AS_NEW_VERSION:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAsVersion");
                    break;
                case ExcelRibbonButtons.BTN_SAVE_NSYNC_AS_PDF:
                    OnWorkSiteActionMiddle("daldaTia.WorkSiteSaveAsFixedFormatDoc");
                    break;
            }

            Log.TraceExit("true", 0);

            return true;
        }

        /// <summary>
        /// Office passes the ribbon object once it has loaded the XML. It is kept only when the
        /// manager exists; otherwise _ribbon stays null and CmdMgr_OnUpdateCommandUI and
        /// ConnectHost_OnUpdateUI never invalidate anything.
        /// </summary>
        public void OnRibbonLoaded(IRibbonUI ribbon)
        {
            Log.TraceEnter(0);

            if (_wsCmdMgr == null)
            {
                return;
            }

            _ribbon = ribbon;
            _wsCmdMgr.OnRibbonLoaded(ribbon);

            Log.TraceExit(0);
        }

        /// <summary>
        /// Image loader for ids that name entries in the add-in's resources, looked up for the
        /// current UI culture. An Icon is converted to a bitmap, and any other object is cast to
        /// Bitmap and made transparent. A resource of another type therefore throws, is logged and
        /// yields null, as does an id with no resource.
        /// </summary>
        public IPictureDisp getImages(string imageID)
        {
            IPictureDisp iPicdDisp = null;

            try
            {
                ResourceManager resourceMgr = Properties.Resources.ResourceManager;

                if (resourceMgr != null)
                {
                    object imageResource = resourceMgr.GetObject(imageID, CultureInfo.CurrentUICulture);

                    if (imageResource != null)
                    {
                        Image img;
                        Icon icon;
                        if ((icon = imageResource as Icon) != null)
                        {
                            img = icon.ToBitmap();
                        }
                        else
                        {
                            Bitmap bmp = (Bitmap)imageResource;
                            bmp.MakeTransparent();
                            img = bmp;
                        }
                        // The picture is produced before img is disposed on the next line. For an
                        // Icon, only the converted bitmap is disposed here.
                        iPicdDisp = MyHost.Convert(img);
                        if (img != null)
                            img.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("imageID : {0}", imageID), 0);
            }

            return iPicdDisp;
        }

        /// <summary>
        /// Asks the manager for the control's image under its preprocessed id, converts it and
        /// disposes the source image. A null image or an exception yields null. The log records the
        /// raw control id, not the preprocessed one.
        /// </summary>
        public IPictureDisp GetWControlImage(IRibbonControl ribbonControl)
        {
            IPictureDisp iPicdDisp = null;
            Image img = null;

            if (_wsCmdMgr == null)
            {
                return null;
            }

            try
            {
                img = _wsCmdMgr.GetWControlImage(PreprocessRibbonID(ribbonControl));
                if (img != null)
                {
                    iPicdDisp = MyHost.Convert(img);
                }
                if (img != null)
                    img.Dispose();
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("GetWControlImage: id: {0}", ribbonControl.Id), 0);
            }

            return iPicdDisp;
        }

        /// <summary>
        /// Like the other GetWControl getters below, it normalizes the id with PreprocessRibbonID
        /// and returns the manager's answer, or an empty string when there is no manager. These
        /// getters do not catch exceptions from the manager.
        /// </summary>
        public String GetWControlLabel(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String label;

            label = _wsCmdMgr.GetWControlLabel(PreprocessRibbonID(ribbonControl));

            return label;
        }

        public String GetWControlContent(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String content;

            content = _wsCmdMgr.GetWControlContent(PreprocessRibbonID(ribbonControl));

            return content;
        }

        /// <summary>
        /// Second callback name with the same result as GetWControlHelperText.
        /// </summary>
        public String GetWSHelperText(IRibbonControl ribbonControl)
        {
            return this.GetWControlHelperText(ribbonControl);
        }

        public String GetWControlHelperText(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String text;

            text = _wsCmdMgr.GetWControlHelperText(PreprocessRibbonID(ribbonControl));

            return text;
        }

        public String GetWControlScreentip(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String text;

            text = _wsCmdMgr.GetWControlScreentip(PreprocessRibbonID(ribbonControl));

            return text;
        }

        public String GetWControlSupertip(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String text;

            text = _wsCmdMgr.GetWControlSupertip(PreprocessRibbonID(ribbonControl));

            return text;
        }

        public String GetWControlDescription(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return string.Empty;
            }

            String text;

            text = _wsCmdMgr.GetWControlDescription(PreprocessRibbonID(ribbonControl));

            return text;
        }

        /// <summary>
        /// False while no manager exists, so add-in controls bound to this callback stay disabled
        /// until initialization succeeds.
        /// </summary>
        public bool GetWControlEnabled(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return false;
            }

            bool bEnabled;

            bEnabled = _wsCmdMgr.GetWControlEnabled(PreprocessRibbonID(ribbonControl));

            return bEnabled;
        }

        /// <summary>
        /// False while no manager exists, which hides every control bound to this callback.
        /// </summary>
        public bool GetWControlVisible(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return false;
            }

            bool bVisible;

            bVisible = _wsCmdMgr.GetWControlVisible(PreprocessRibbonID(ribbonControl));

            return bVisible;
        }

        /// <summary>
        /// Backstage close handler. It clears the manager's backstage flag and refreshes the
        /// document task pane for the active workbook. An active document that is not a Workbook
        /// becomes null through the cast, and UpdateCustomTaskPane then returns at once. Any
        /// failure, including one from a null manager, is logged.
        /// </summary>
        public void OnBackStageHide(object contextObject)
        {
            Log.TraceEnter(0);

            object wb = null;

            try
            {
                _wsCmdMgr.BackStageVisible = false;
                wb = BaseOfficeAppPatcher.GetActiveDocument(Globals.ThisAddIn.Application);
                if (wb != null)
                {
                    UpdateCustomTaskPane(wb as Workbook);
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, String.Empty, 0);
            }
            finally
            {
                // Releases the COM reference from GetActiveDocument whether or not the update
                // succeeded.
                BaseOfficeAppPatcher.StaticComRelease(wb);
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// Sets the flag that OnBackStageHide clears; InitializeAddInObjects starts it at true.
        /// </summary>
        public void OnBackStageShow(object contextObject)
        {
            _wsCmdMgr.BackStageVisible = true;
        }

        /// <summary>
        /// Builds the wrapper once, around whatever _wsCmdMgr holds after GetCommandsManager has
        /// tried initialization, and gives it a back reference to this ribbon. Later calls return
        /// the same wrapper.
        /// </summary>
        public WrapCommandsManager GetWrapCommandsManager()
        {
            if (_wsWrpCmdMgr == null)
            {
                GetCommandsManager();
                _wsWrpCmdMgr = new WrapCommandsManager(_wsCmdMgr);
                _wsWrpCmdMgr.CalledRibbon = this;
            }

            return _wsWrpCmdMgr;
        }

        /// <summary>
        /// Initializes on first use, so callers can reach the manager before Office has asked for
        /// the ribbon XML. The result is null when initialization threw.
        /// </summary>
        public CommandsManager GetCommandsManager()
        {
            if (_wsCmdMgr == null)
            {
                InitializeAddInObjects();
            }

            return _wsCmdMgr;
        }

        /// <summary>
        /// Handler for built-in Excel commands that the ribbon XML repurposes. The raw Office id,
        /// not a preprocessed one, goes to the manager along with Excel's visibility, and the
        /// manager may set CancelDefault to stop Excel from running its own command. The out file
        /// and document values are discarded. With no manager, CancelDefault is left as Office
        /// passed it.
        /// </summary>
        public void OnMSOfficeAction(IRibbonControl ribbonControl, ref bool CancelDefault)
        {
            if (_wsCmdMgr == null)
            {
                return;
            }

            IWEnumAttemptFileOperation AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
            Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            _wsCmdMgr.OnMSOfficeAction(ribbonControl.Id, App.Visible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch, ref CancelDefault);
        }

        /// <summary>
        /// Click callback for add-in controls. The control id is normalized and dispatched, and any
        /// exception is logged against the raw id instead of reaching Office.
        /// </summary>
        public void OnWorkSiteAction(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
            {
                return;
            }

            try
            {
                String id = PreprocessRibbonID(ribbonControl);
                this.OnWorkSiteActionMiddle(id);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }
        }

        /// <summary>
        /// Dispatch chain for an action id. Each pane or upgrade handler returns true when it owns
        /// the id, which ends the chain, so the order decides which handler wins. Ids that none of
        /// them claim go to the manager's OnCommandAction with Excel's visibility, and its out
        /// values are discarded. Ribbon clicks, ClickButton and the manager's OnCommandFired event
        /// all enter here.
        /// </summary>
        public override void OnWorkSiteActionMiddle(string ribbonControlId)
        {
            if (AddDocumentCustomTaskPane(ribbonControlId))
                return;
            if (AddAppCustomTaskPane(ribbonControlId))
                return;
            if (UpgradeDocument(ribbonControlId))
                return;

            IWEnumAttemptFileOperation AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
            Microsoft.Office.Interop.Excel.Application oApp = Globals.ThisAddIn.Application;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            _wsCmdMgr.OnCommandAction(ribbonControlId, oApp.Visible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch);
        }

        /// <summary>
        /// On .NET Framework 4 and later, this attribute lets the catch blocks of this method
        /// receive corrupted-state exceptions such as access violations, which would otherwise
        /// bypass them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private bool AddAppCustomTaskPane(String ribbonID, bool closeEmptyPane = false)
        {
            Log.TraceEnter(0);

            if (_wsCmdMgr == null)
            {
                return false;
            }

            // A call for the same id while one is already running returns true at once. The
            // reentrant click thus counts as handled and does not fall through to the other
            // handlers.
            if (this.IsAddSyncOfflinePaneInProress(ribbonID))
            {
                Log.TraceExit(0);
                return true;
            }

            bool result = false;

            // EnterOfficeEventHandling reports a count above zero when it was entered. Only then
            // does the finally block call LeaveOfficeEventHandling, which keeps the two calls
            // balanced.
            bool bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);
            CustomTaskPaneCollection customTaskPaneCollection = null;

            try
            {
                // Set inside try so the finally block always clears it, even when pane creation
                // throws.
                SetAddSyncOfflinePaneInProress(ribbonID, true);

                customTaskPaneCollection = Globals.ThisAddIn.CustomTaskPanes;
                // A null result, for an id that has no application pane, leaves result false and
                // lets OnWorkSiteActionMiddle move on to the upgrade check.
                CustomTaskPane appTaskPane = AppCustomTaskPane.GetOrCreatePane(ribbonID, customTaskPaneCollection);

                // A visible pane is checked against Excel's main window. If its window handle
                // differs, or reading the window throws, the pane is treated as stale: it is
                // removed, disposed and created again. A newly added VSTO pane starts hidden, so
                // the block below then fills and shows the replacement.
                if (appTaskPane != null && appTaskPane.Visible)
                {
                    bool bInspectorRecreated = false;

                    try
                    {
                        Window windowofTaskPane = appTaskPane.Window;
                        Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
                        if (windowofTaskPane == null || windowofTaskPane.Hwnd != App.Hwnd)
                            bInspectorRecreated = true;
                    }
                    catch
                    {
                        bInspectorRecreated = true;
                    }

                    if (bInspectorRecreated)
                    {
                        customTaskPaneCollection.Remove(appTaskPane);
                        appTaskPane.Dispose();
                        appTaskPane = AppCustomTaskPane.GetOrCreatePane(ribbonID, customTaskPaneCollection);
                    }
                }

                if (appTaskPane != null)
                {
                    // A pane that is already visible is left alone, so a repeated click does not
                    // hide it; HideCustomTaskPane is the removal path.
                    if (!appTaskPane.Visible)
                    {
                        int iPaneType = -1;
                        // The manager fills the pane's control and reports a pane type, starting
                        // from -1. With closeEmptyPane set, type 0 removes the pane instead of
                        // showing it; the only call in this class uses the default of false.
                        _wsCmdMgr.OnAddCustomTaskPane(ribbonID, appTaskPane.Control, ref iPaneType);

                        if (closeEmptyPane && iPaneType == 0)
                        {
                            Log.Debug("close empty application task pane, id: " + ribbonID, 0);
                            customTaskPaneCollection.Remove(appTaskPane);
                        }
                        else
                        {
                            appTaskPane.Visible = true;
                        }
                    }

                    // True even when the pane was removed as empty, since the id was still handled
                    // here.
                    result = true;
                }
            }
            catch (Exception e)
            {
                // The error is logged and also shown to the user in a themed error box. The format
                // argument is empty here, while AddDocumentCustomTaskPane passes the file name.
                Log.PublishException(ExceptionType.USER, e, "Error on adding task pane", 0);
                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_ADD_TASKPANE, "");
                using (new EnableThemingInScope(true))
                    iwErrorBox.Show(msg, e);
            }
            finally
            {
                if (bEnteredEventHandling)
                    _wsCmdMgr.LeaveOfficeEventHandling();

                SetAddSyncOfflinePaneInProress(ribbonID, false);
            }

            Log.TraceExit(0);

            return result;
        }

        /// <summary>
        /// Owns the two upgrade and conversion ids and returns true for them whatever happens, so
        /// they never reach the manager; other ids give false. For the active workbook, it runs
        /// Excel's built-in UpgradeWorkbook command when the file format passes the test below.
        /// </summary>
        private bool UpgradeDocument(String ribbonID)
        {
            if (_wsCmdMgr == null)
            {
                return false;
            }

            if (ribbonID != "daldaTia.WorkSiteUpgradeDocument" && ribbonID != "daldaTia.FileConversion")
                return false;

            bool bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);
            Workbook wb = null;
            CommandBars cmdbars = null;

            try
            {
                Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
                wb = BaseOfficeAppPatcher.GetActiveDocument(App) as Workbook;

                // 51 is XlFileFormat.xlOpenXMLWorkbook, so numeric formats below it qualify.
                // xlExcel8 (56) is named separately because its value is higher. Example: a .xls
                // workbook reports 56 and is upgraded, while an .xlsx reports 51, matches neither
                // test, and nothing runs.
                if (wb != null && (wb.FileFormat == XlFileFormat.xlExcel8 || (int)wb.FileFormat < 51))
                {
                    cmdbars = App.CommandBars;
                    cmdbars.ExecuteMso("UpgradeWorkbook");
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, "Error on upgrading document", 0);
                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_UPGRADE_DOCUMENT, "");
                using (new EnableThemingInScope(true))
                    iwErrorBox.Show(msg, e);
            }
            finally
            {
                // Both COM references are released even when ExecuteMso throws.
                BaseOfficeAppPatcher.StaticComRelease(cmdbars);
                BaseOfficeAppPatcher.StaticComRelease(wb);

                if (bEnteredEventHandling)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }

            return true;
        }

        /// <summary>
        /// Adds to the list the full path of every open workbook that has been saved to disk. An
        /// unsaved new workbook has an empty Path and is skipped. Nothing is added when Excel is
        /// hidden or has no workbooks.
        /// </summary>
        protected override void GetOfflineScanExcludedFiles(List<string> excludedFiles)
        {
            Microsoft.Office.Interop.Excel.Application app = Globals.ThisAddIn.Application;
            Workbooks workbooks = app.Workbooks;
            if (app.Visible && workbooks.Count > 0)
            {
                foreach (Workbook workbook in workbooks)
                {
                    if (workbook != null)
                    {
                        if (!String.IsNullOrEmpty(workbook.Path))
                            excludedFiles.Add(workbook.FullName);

                        // Each workbook enumerated from the COM collection is released inside the
                        // loop, and the collection itself is released after it.
                        BaseOfficeAppPatcher.StaticComRelease(workbook);
                    }
                }
            }

            BaseOfficeAppPatcher.StaticComRelease(workbooks);
        }

        /// <summary>
        /// Refreshes the application-level sync offline pane after a server document opens. The
        /// manager gets the pane's control only when the server is reachable; if it sets bToClose,
        /// the pane is removed from the collection. The elapsed time in milliseconds is logged on
        /// exit, and exceptions are logged without reaching the event source.
        /// </summary>
        private void UpdateAppCustomTaskPane(IWDaldaTiaServer server)
        {
            try
            {
                Log.TraceEnter(0);

                DateTime starttime = DateTime.Now;

                if (_wsCmdMgr.IsServerReachable(server, true, true))
                {
                    CustomTaskPaneCollection tcps = Globals.ThisAddIn.CustomTaskPanes;
                    CustomTaskPane tcp = AppCustomTaskPane.GetPane("daldaTia.SyncOffline", tcps);
                    if (tcp != null)
                    {
                        Log.Debug("update task pane, close if empty", 0);
                        bool bToClose = false;
                        _wsCmdMgr.OnUpdateCustomTaskPane("daldaTia.SyncOffline", tcp.Control, ref bToClose);
                        if (bToClose)
                        {
                            Log.Debug("close offline task pane", 0);
                            tcps.Remove(tcp);
                        }
                    }
                }

                TimeSpan ts = DateTime.Now - starttime;
                Log.TraceExit(String.Format("UpdateAppCustomTaskPane : time : {0} ms.", ts.TotalMilliseconds), 0);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, "UpdateAppCustomTaskPane", 0);
            }
        }

        #region WorkBenchManagementRibbonCallbacks

        /// <summary>
        /// The WBS callbacks in this region pass the whole IRibbonControl, not a preprocessed id,
        /// to the manager. They do not check for a null manager. Any exception, including that one,
        /// is logged, and the default false, empty string or null is returned.
        /// </summary>
        public bool GetWBSControlEnabled(IRibbonControl ribbonControl)
        {
            bool result = false;

            try
            {
                result = _wsCmdMgr.GetWBSControlEnabled(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return result;
        }

        public bool GetWBSControlVisible(IRibbonControl ribbonControl)
        {
            bool result = false;

            try
            {
                result = _wsCmdMgr.GetWBSControlVisible(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return result;
        }

        public bool GetWBSControlPressed(IRibbonControl ribbonControl)
        {
            bool result = false;

            try
            {
                result = _wsCmdMgr.GetWBSControlPressed(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return result;
        }

        public String GetWBSControlSupertip(IRibbonControl ribbonControl)
        {
            String text = String.Empty;

            try
            {
                text = _wsCmdMgr.GetWBSControlSupertip(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return text;
        }

        public String GetWBSControlScreentip(IRibbonControl ribbonControl)
        {
            String text = String.Empty;

            try
            {
                text = _wsCmdMgr.GetWBSControlScreentip(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return text;
        }

        public String GetWBSControlLabel(IRibbonControl ribbonControl)
        {
            String text = String.Empty;

            try
            {
                text = _wsCmdMgr.GetWBSControlLabel(ribbonControl);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return text;
        }

        public IPictureDisp GetWBSControlImage(IRibbonControl ribbonControl)
        {
            Image img = null;

            try
            {
                img = _wsCmdMgr.GetWBSControlImage(ribbonControl) as Image;
                if (img == null)
                {
                    return null;
                }

                // The control's Tag decides the conversion flag. A tag equal to fixdpi in any
                // letter case, such as FixDPI, passes true; any other tag, or none, passes false.
                IPictureDisp iPicture = MyHost.Convert(img, string.Compare(ribbonControl.Tag, "fixdpi", StringComparison.OrdinalIgnoreCase) == 0);
                img.Dispose();

                return iPicture;
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }

            return null;
        }

        /// <summary>
        /// Forwards the raw control id and Excel's visibility to the manager. The out file and
        /// document values are discarded, and exceptions are logged.
        /// </summary>
        public void OnWBSControlAction(IRibbonControl ribbonControl)
        {
            IWEnumAttemptFileOperation AttemptFileOperation;
            Microsoft.Office.Interop.Excel.Application App;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            try
            {
                AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
                App = Globals.ThisAddIn.Application;

                this._wsCmdMgr.OnWBSControlAction(ribbonControl.Id, App.Visible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }
        }

        /// <summary>
        /// Toggle callback: Office passes the new pressed state, which is forwarded to the manager
        /// with the control.
        /// </summary>
        public void OnWBSControlPressed(IRibbonControl ribbonControl, bool pressed)
        {
            try
            {
                _wsCmdMgr.OnWBSControlPressed(ribbonControl, pressed);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }
        }
        #endregion

        /// <summary>
        /// Each object is created only if missing, so repeated calls are harmless. Exceptions are
        /// logged and a commands manager that failed to initialize is not kept, so a failure can
        /// leave _wsCmdMgr null and every callback that checks it inactive.
        /// </summary>
        private void InitializeAddInObjects()
        {
            try
            {
                if (_wsCmdMgr == null)
                {
                    // The manager is built in a local and stored only after Initialize and the
                    // event wiring succeed. After a failure, the null check above therefore
                    // retries the whole setup on the next call.
                    Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
                    CommandsManager cmdMgr = new CommandsManager();
                    cmdMgr.Initialize(App, App.Name, App.Version, Globals.ThisAddIn.CommandExtensibility, XlRibbon.EXCEL_ID);
                    cmdMgr.OnUpdateCommandUI += new OnUpdateCommandUIHandler(CmdMgr_OnUpdateCommandUI);
                    cmdMgr.OnFileUpdated += new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                    cmdMgr.OnCommandFired += new OnCommandFiredHandler(CmdMgr_OnCommandFired);
                    // Starts true; OnBackStageShow and OnBackStageHide toggle it later.
                    cmdMgr.BackStageVisible = true;
                    _wsCmdMgr = cmdMgr;
                }

                // Reached only after the manager block has succeeded, or was skipped because the
                // manager already existed, so ConnectExcel always receives a non-null manager.
                if (_connectHost == null)
                {
                    _connectHost = new ConnectExcel(_wsCmdMgr);
                    _connectHost.OnOfficeFileOpened += new OnOfficeFileOpenHandler(ConnectHost_OnOfficeFileOpened);
                    _connectHost.OnOfficeFileClose += new OnOfficeFileCloseHandler(ConnectHost_OnOfficeFileClose);
                    // The host's file-updated event shares the manager's handler, so both sources
                    // refresh the document pane the same way.
                    _connectHost.OnOfficeFileUpdated += new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                    _connectHost.OnUpdateUI += new OnUpdateUIHandler(ConnectHost_OnUpdateUI);
                }

                if (_customTaskPaneURLRetriever == null)
                {
                    _customTaskPaneURLRetriever = new CustomTaskPaneURLRetriever();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, "InitializeAddInObjects", 0);
            }
        }

        /// <summary>
        /// Ignored until OnRibbonLoaded has stored the ribbon. When the manager reports that the
        /// WBS view needs an update, the whole ribbon is invalidated, but only if GetDocumentCount
        /// returns at least one. Otherwise, just the add-in's own controls are invalidated.
        /// </summary>
        private void CmdMgr_OnUpdateCommandUI(Object sender, EventArgs e)
        {
            if (_ribbon != null)
            {
                if (_wsCmdMgr.Check4UpdateWBSView(false))
                {
                    if (BaseOfficeAppPatcher.GetDocumentCount(Globals.ThisAddIn.Application, true, false) > 0)
                        _ribbon.Invalidate();
                }
                else
                {
                    _wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                }
            }
        }

        /// <summary>
        /// Refreshes the document pane for the workbook the event names, or for the active document
        /// when the event carries something else. Only the fallback reference is released; the
        /// event's own object is left to the sender. Errors in the fallback path are ignored.
        /// </summary>
        private void CmdMgr_OnFileUpdated(Object sender, OfficeDocumentCallbackEventArgs e)
        {
            if (e.OfficeFile is Workbook)
            {
                UpdateCustomTaskPane(e.OfficeFile as Workbook);
            }
            else
            {
                Object oWB = null;

                try
                {
                    oWB = BaseOfficeAppPatcher.GetActiveDocument(Globals.ThisAddIn.Application);
                    UpdateCustomTaskPane(oWB as Workbook);
                }
                catch
                {
                    // just ignore
                }
                finally
                {
                    BaseOfficeAppPatcher.StaticComRelease(oWB);
                }
            }
        }

        /// <summary>
        /// Commands raised by the manager re-enter the same dispatch chain as ribbon clicks; an
        /// empty or null id is ignored.
        /// </summary>
        private void CmdMgr_OnCommandFired(Object sender, CommandIDArgs e)
        {
            if (!String.IsNullOrEmpty(e.CommandID))
            {
                this.OnWorkSiteActionMiddle(e.CommandID);
            }
        }

        /// <summary>
        /// Creates or refreshes the web task pane for the active workbook when the id has a
        /// document pane. It returns false only with no manager or for ids without such a pane.
        /// Every other outcome returns true, including no files, no active workbook, no document
        /// object or an error, so those ids never reach the manager's OnCommandAction. One pane is
        /// kept per Excel window handle in _createdTaskPanes.
        /// </summary>
        private bool AddDocumentCustomTaskPane(String ribbonID)
        {
            if (_wsCmdMgr == null)
            {
                return false;
            }

            String id = String.Empty;
            Workbook wb = null;
            bool bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);

            Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
            CustomTaskPane customTaskPane = null;

            try
            {                
                if (!CustomTaskPaneURLRetriever.IsPaneAvailableForButton(ribbonID))
                {
                    return false;
                }

                // When the manager counts no files there is nothing to attach a pane to, yet the
                // id still counts as handled.
                if (_wsCmdMgr.OfficeApplication.GetFileCount(true) == 0)
                {
                    return true;
                }

                wb = BaseOfficeAppPatcher.GetActiveDocument(App) as Workbook;
                if (wb == null)
                {
                    return true;
                }

                // The pane key comes from the workbook's own Application window handle.
                App = wb.Application;
                id = App.Hwnd.ToString();

                // A null object or one with an empty ID means the lookup found nothing to show,
                // and the method returns true with no pane change.
                IWObject docOblect = OfficeFileInspector.GetDocumentOnlineObject(App, wb, wb.FullName, _wsCmdMgr);
                if (docOblect != null && !String.IsNullOrEmpty(docOblect.ID))
                {
                    String paneURL = String.Empty;
                    if (_wsCmdMgr.ContextItems != null)
                    {
                        IWDaldaTiaServer SelectedServer = WServerMgr.Instance.GetServer(docOblect);
                        // A null server is passed as an empty URL, and an empty base URL leaves
                        // paneURL empty.
                        String workAreaLinksURL = _customTaskPaneURLRetriever.DetermineBaseTaskPaneURL(SelectedServer != null ? SelectedServer.Url : "");
                        if (!String.IsNullOrEmpty(workAreaLinksURL))
                        {
                            String buttonURLTemplate = CustomTaskPaneURLRetriever.GetPaneURLForButton(ribbonID);
                            if (!String.IsNullOrEmpty(buttonURLTemplate))
                            {
                                // The template's {0} receives the document ID. For example, a
                                // template items/{0}/links with ID 42 gives items/42/links.
                                paneURL = String.Format(buttonURLTemplate, docOblect.ID);
                            }
                        }

                        id = App.Hwnd.ToString();
                        Log.Debug(String.Format("Taskpane id : {0} for {1}", id, wb.FullName), 0);

                        CustomTaskPaneCollection customTaskPaneCollection;
                        // An existing pane for this window is reused and blanked out before new
                        // content is loaded.
                        if (this._createdTaskPanes.ContainsKey(id))
                        {
                            customTaskPane = this._createdTaskPanes[id];
                            ((DocWebControl)customTaskPane.Control).BlankOut();
                        }

                        customTaskPaneCollection = Globals.ThisAddIn.CustomTaskPanes;
                        // If the add-in's pane collection has become empty, the remembered pane is
                        // stale: its entry is dropped and a new pane is created below.
                        if (customTaskPane != null && customTaskPaneCollection != null && customTaskPaneCollection.Count == 0)
                        {
                            _createdTaskPanes.Remove(id);
                            customTaskPane = null;
                        }

                        if (customTaskPane == null)
                        {
                            // Failures while creating the control or the pane are swallowed.
                            // customTaskPane may then stay null, and the pane is not shown.
                            try
                            {
                                DocWebControl docWebControl = new DocWebControl(_wsCmdMgr)
                                {
                                    LoginUserId = SelectedServer != null ? SelectedServer.LoginUserID : null,
                                    CustomerId = SelectedServer != null ? SelectedServer.CustomerID : null
                                };

                                // Add returns the pane that now hosts the control. A null result
                                // ends here, counted as handled, with nothing stored.
                                customTaskPane = customTaskPaneCollection.Add(docWebControl, "daldaTia");
                                if (customTaskPane == null) return true;
                                _createdTaskPanes.Add(id, customTaskPane);

                                customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                                customTaskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                                // A quarter of the primary working area's width, for example 480
                                // pixels on a 1920-pixel-wide working area.
                                customTaskPane.Width = SystemInformation.WorkingArea.Width / 4;
                                // Each show or hide of the pane passes it to BlankoutTaskPane.
                                customTaskPane.VisibleChanged += (sender, e) => BlankoutTaskPane(sender as CustomTaskPane);
                            }
                            catch
                            {

                            }
                        }

                        // The pane gets its URLs, token and file name, and is shown, only when a
                        // server was found, is reachable, and is not in offline connection mode.
                        // Otherwise a new pane stays hidden.
                        if (customTaskPane != null && SelectedServer != null && _wsCmdMgr.IsServerReachable(SelectedServer, true, true) && SelectedServer.IsConnected != IWEnumConnectionMode.ICON_OFFLINE)
                        {
                            ((DocWebControl)customTaskPane.Control).InitDocumentUrl(workAreaLinksURL, paneURL, SelectedServer.Token, wb.FullName);
                            ((DocWebControl)customTaskPane.Control).PatchKeyboardFocus = true;
                            customTaskPane.Visible = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // GetDocumentFullName is used for the message because wb may still be null when
                // the failure happened.
                Log.PublishException(ExceptionType.USER, e, String.Format("Error on adding task pane: id: {0}, file : {1}", id, BaseOfficeAppPatcher.GetDocumentFullName(App, null, wb)), 0);
                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_ADD_TASKPANE, BaseOfficeAppPatcher.GetDocumentFullName(App, null, wb));
                using (new EnableThemingInScope(true))
                    iwErrorBox.Show(msg, e);
            }
            finally
            {
                BaseOfficeAppPatcher.StaticComRelease(wb);

                if (bEnteredEventHandling)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }

            return true;
        }

        /// <summary>
        /// Refreshes the document pane of the workbook's Excel window after a file update or a
        /// backstage close. The pane comes from _createdTaskPanes by window handle or, failing
        /// that, from the first visible pane in the collection whose window matches. For a document
        /// with an online object, its route path is rebuilt with the document ID and reloaded if
        /// visible. For any other workbook outside the local document root, the pane is removed.
        /// </summary>
        private void UpdateCustomTaskPane(_Workbook Wb)
        {
            if (Wb == null || _wsCmdMgr == null)
            {
                return;
            }

            bool bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);
            Log.TraceEnter(0);

            CustomTaskPane customTaskPane = null;
            try
            {
                CustomTaskPaneCollection customTaskPaneCollection = Globals.ThisAddIn.CustomTaskPanes;
                // With no panes in the collection there is nothing to refresh.
                if (customTaskPaneCollection == null || customTaskPaneCollection.Count == 0)
                {
                    Log.TraceExit(0);
                    return;
                }

                Microsoft.Office.Interop.Excel.Application App = Wb.Application;
                String id = App.Hwnd.ToString();
                if (_createdTaskPanes.ContainsKey(id))
                {
                    customTaskPane = _createdTaskPanes[id];
                }

                if (customTaskPane == null)
                {
                    foreach (CustomTaskPane ct in customTaskPaneCollection)
                    {
                        bool bInspectorFound = false;
                        try
                        {
                            // Reading a pane's Window can throw; such panes are skipped rather
                            // than ending the scan.
                            if (ct.Visible && ct.Window.Hwnd == App.Hwnd)
                            {
                                bInspectorFound = true;
                            }
                        }
                        catch
                        {
                            // just ignore
                        }

                        if (bInspectorFound)
                        {
                            customTaskPane = ct;
                            break;
                        }
                    }
                }

                if (customTaskPane != null)
                {
                    bool bTaskPaneVisible = customTaskPane.Visible;
                    DocWebControl docWebControl = customTaskPane.Control as DocWebControl;

                    IWObject docObject = OfficeFileInspector.GetDocumentOnlineObject(App, Wb, Wb.FullName, _wsCmdMgr);
                    if (docObject != null && !String.IsNullOrEmpty(docObject.ID) && docWebControl != null)
                    {
                        // The current route path is kept as the URL unless the server has a URL.
                        // In that case, GetPaneURLofExistingUrl turns the path into a template and
                        // the new document ID is filled in.
                        String paneURL = docWebControl.RoutePath;

                        if (_wsCmdMgr.ContextItems != null)
                        {
                            IWDaldaTiaServer SelectedServer = WServerMgr.Instance.GetServer(docObject);
                            if (SelectedServer != null && !String.IsNullOrEmpty(SelectedServer.Url))
                            {
                                paneURL = String.Format(CustomTaskPaneURLRetriever.GetPaneURLofExistingUrl(paneURL), docObject.ID);
                            }

                            if (SelectedServer != null && _wsCmdMgr.IsServerReachable(SelectedServer, true, true))
                            {
                                // Content is reloaded only for a visible pane; the Visible
                                // assignment after it writes back the same value.
                                if (bTaskPaneVisible)
                                {
                                    docWebControl.InitDocumentUrl(SelectedServer.Url, paneURL, SelectedServer.Token, Wb.FullName);
                                }

                                customTaskPane.Visible = bTaskPaneVisible;
                            }
                        }
                    }
                    else if (docWebControl != null)
                    {
                        // The test is a case-insensitive substring match on the workbook's folder.
                        // Example: with a document root of C:\Docs, a workbook in c:\docs\sub
                        // keeps the pane, while one in D:\Other loses it.
                        String docRoot = SysWorkFolder.DocumentRoot;
                        if (!Path.GetDirectoryName(Wb.FullName).ToLowerInvariant().Contains(docRoot.ToLowerInvariant()))
                        {
                            customTaskPaneCollection.Remove(customTaskPane);

                            // Removing a window handle that is not in the map, as for a pane found
                            // by the scan, does nothing.
                            _createdTaskPanes.Remove(id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, String.Format("Error on updating the task pane : file : {0}", Wb.FullName), 0);
            }
            finally
            {
                if (bEnteredEventHandling)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// Called when a workbook closes. It removes only the pane stored in _createdTaskPanes for
        /// the window, and only when that pane's control is not yet disposed; a pane whose control
        /// is disposed keeps its map entry. Errors are ignored, and the log records the window id.
        /// </summary>
        private void RemoveCustomTaskPane(_Workbook Wb)
        {
            if (Wb == null || _wsCmdMgr == null)
            {
                return;
            }

            Log.TraceEnter(0);

            bool bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);
            String id = String.Empty;
            CustomTaskPane customTaskPane = null;
            try
            {
                CustomTaskPaneCollection customTaskPaneCollection = Globals.ThisAddIn.CustomTaskPanes;
                // An empty collection ends here. A null collection continues, and then only the
                // map entry is removed.
                if (customTaskPaneCollection != null && customTaskPaneCollection.Count == 0)
                {
                    Log.TraceExit(0);
                    return;
                }

                id = Wb.Application.Hwnd.ToString();
                if (_createdTaskPanes != null && _createdTaskPanes.ContainsKey(id))
                {
                    customTaskPane = _createdTaskPanes[id];
                }

                UserControl customControl = customTaskPane != null ? customTaskPane.Control : null;
                if (customControl != null && !customControl.IsDisposed)
                {
                    Log.Info("Task pane is not disposed");
                    if (customTaskPaneCollection != null)
                    {
                        customTaskPaneCollection.Remove(customTaskPane);
                    }

                    _createdTaskPanes.Remove(id);
                }
            }
            catch
            {
            }
            finally
            {
                if (bEnteredEventHandling)
                    _wsCmdMgr?.LeaveOfficeEventHandling();
            }

            Log.TraceExit("Remove task id: " + id, 0);
        }

        /// <summary>
        /// On open, the workbook is registered with the manager. For the two work document file
        /// types, the sync offline pane is refreshed for that document's server. Non-workbook files
        /// are ignored, and errors are swallowed.
        /// </summary>
        private void ConnectHost_OnOfficeFileOpened(Object sender, OfficeDocumentCallbackEventArgs e)
        {
            Workbook Wb = e.OfficeFile as Workbook;

            try
            {
                if (Wb != null)
                {
                    IWAddinFile awFile = _wsCmdMgr.GetOrAddWAddinFile(Wb, Wb.FullName);
                    EnumFileType enumFileType = awFile.FileType;
                    if (enumFileType == EnumFileType.EnumFileType_WAddin_WorkDocument ||
                        enumFileType == EnumFileType.EnumFileType_WAddin_WorkComponents)
                    {
                        UpdateAppCustomTaskPane(awFile.WDocument.Server);
                    }
                }
            }
            catch
            {
            }
        }

        private void ConnectHost_OnOfficeFileClose(object sender, OfficeDocumentCallbackEventArgs e)
        {
           // A non-workbook file becomes null through the cast, and RemoveCustomTaskPane returns
           // at once.
           if (e.OfficeFile != null)
                RemoveCustomTaskPane(e.OfficeFile as _Workbook);
        }

        /// <summary>
        /// Acts only once the ribbon is loaded and Excel is visible. Pane visibility changes
        /// invalidate the add-in controls, and a pane refresh invalidates the WBS view. Any other
        /// type runs both the update check and the control invalidation.
        /// </summary>
        private void ConnectHost_OnUpdateUI(object sender, OfficeUIEventArgs e)
        {
            Microsoft.Office.Interop.Excel.Application App = Globals.ThisAddIn.Application;
            if (_ribbon != null && App.Visible)
            {
                switch (e.UpdateUIType)
                {
                    case EnumUIUpdateType.PaneVisibilityUpdateType:
                        _wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                        break;
                    case EnumUIUpdateType.PaneRefreshUpdateType:
                        _wsCmdMgr.WBSInvalidateView(false);
                        break;
                    default:
                        _wsCmdMgr.Check4UpdateWBSView(false);
                        _wsCmdMgr.InvalidatedaldaTiaRibbonControls();
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the OPEN value from the current user's Excel options key for the running version
        /// when that value contains the given add-in file name; other values are left alone.
        /// Example: a Version of N.0 gives Software\Microsoft\Office\N.0\Excel\Options\. A missing
        /// key makes OpenSubKey return null, and the null-conditional skips the read.
        /// </summary>
        private void RemoveLegacyMacro()
        {
            Microsoft.Office.Interop.Excel.Application app = Globals.ThisAddIn.Application;

            String str = @"\iManO2K.xla";
            String strRegPath = @"Software\Microsoft\Office\" + app.Version + @"\Excel\Options\";

            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strRegPath, true))
            {
                string strValue = key?.GetValue("OPEN") as String;
                if (!String.IsNullOrEmpty(strValue) && strValue.Contains(str))
                {
                    key.DeleteValue("OPEN");
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern: managed teardown runs through Dispose(true), and the finalizer
        /// call is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed teardown runs in order: base disposal, releasing the COM references of the
        /// document panes, clearing the pane map, then unsubscribing and disposing the manager and
        /// the host. Unsubscribing with new delegate instances works because delegates compare
        /// equal by target and method. With _wsCmdMgr null afterwards, the pane methods return
        /// before touching the now-null map.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    BaseDispose();

                    if (_createdTaskPanes != null)
                    {
                        foreach (KeyValuePair<String, CustomTaskPane> keyValuePair in _createdTaskPanes)
                        {
                            if (keyValuePair.Value != null)
                            {
                                Patcher.BaseOfficeAppPatcher.StaticComRelease(keyValuePair.Value);
                            }
                        }

                        _createdTaskPanes?.Clear();
                        _createdTaskPanes = null;
                    }

                    if (_wsCmdMgr != null)
                    {
                        _wsCmdMgr.OnUpdateCommandUI -= new OnUpdateCommandUIHandler(CmdMgr_OnUpdateCommandUI);
                        _wsCmdMgr.OnFileUpdated -= new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                        _wsCmdMgr.OnCommandFired -= new OnCommandFiredHandler(CmdMgr_OnCommandFired);
                        _wsCmdMgr.Dispose();
                        _wsCmdMgr = null;
                    }
                    if (_connectHost != null)
                    {
                        _connectHost.OnOfficeFileOpened -= new OnOfficeFileOpenHandler(ConnectHost_OnOfficeFileOpened);
                        _connectHost.OnOfficeFileClose -= new OnOfficeFileCloseHandler(ConnectHost_OnOfficeFileClose);
                        _connectHost.OnOfficeFileUpdated -= new OnOfficeFileUpdatedHandler(CmdMgr_OnFileUpdated);
                        _connectHost.OnUpdateUI -= new OnUpdateUIHandler(ConnectHost_OnUpdateUI);
                        _connectHost.Dispose();
                        _connectHost = null;
                    }
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Removes and disposes the application pane for the id if one exists. The returns inside
        /// try and catch still run the finally block, which leaves event handling only if it was
        /// entered.
        /// </summary>
        public override void HideCustomTaskPane(String ribbonID)
        {
            if (_wsCmdMgr == null)
            {
                return;
            }

            bool bEnteredEventHandling = false;
            try
            {
                bEnteredEventHandling = (_wsCmdMgr.EnterOfficeEventHandling() > 0);

                CustomTaskPane appTaskPane = AppCustomTaskPane.GetPane(ribbonID, Globals.ThisAddIn.CustomTaskPanes);
                if (appTaskPane != null)
                {
                    Globals.ThisAddIn.CustomTaskPanes.Remove(appTaskPane);
                    appTaskPane.Dispose();
                }
                return;
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, "Error on removing task pane", 0);
                return;
            }
            finally
            {
                if (bEnteredEventHandling)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }
    }
}
