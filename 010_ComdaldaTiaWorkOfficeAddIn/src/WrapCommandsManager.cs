/*
 * Exposes a COM-visible wrapper that drives the add-in's ribbon commands, backstage open view,
 * task panes and server list through one CommandsManager. Most entry points check that a control
 * id is enabled and then hand that id either to the ribbon object in CalledRibbon or to one of the
 * manager's action callbacks. Task pane calls translate an EOfficeTaskPane value into a control id
 * through TaskPaneMap. Pane inspection walks the pane's control tree to find an
 * IWTaskPaneInspector. CalledRibbon must be set before ribbon-routed commands or pane queries have
 * any effect; without it they do nothing or return null, false or empty.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Work.Integration.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// COM sees this class only through IWWrapAddinCommon because no class interface is generated;
    /// deriving from StandardOleMarshalObject makes COM calls use standard OLE marshaling instead
    /// of the free-threaded marshaler.
    /// </summary>
    [ComVisible(true)]
	[Guid("67C8A2DA-C759-4A25-8B2D-26CF6695FCA6")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IWWrapAddinCommon))]
	public class WrapCommandsManager : StandardOleMarshalObject, IWWrapAddinCommon
	{
        /// <summary>
        /// The constructor sets this once and never checks it for null. Every enabled check, label
        /// lookup, backstage action and server query goes through it.
        /// </summary>
        private readonly CommandsManager wsCmdMgr = null;
		/// <summary>
		/// Maps each supported pane to the ribbon control id that shows it. The same id is also
		/// used for the enabled check, the label lookup and the ribbon's lookup of the custom task
		/// pane. Only six panes are mapped; the public pane methods reject any other value with
		/// ArgumentOutOfRangeException.
		/// </summary>
		private Dictionary<EOfficeTaskPane, string> TaskPaneMap { get; set; }

        /// <summary>
        /// Set from outside and read only here. While it is null, ribbon-routed commands still run
        /// the enabled check but then do nothing, and pane queries return null, false or an empty
        /// string.
        /// </summary>
        public WRibbonBase CalledRibbon { private get; set; }

        public WrapCommandsManager(CommandsManager cmdMgr)
		{
            wsCmdMgr = cmdMgr;
            TaskPaneMap = new Dictionary<EOfficeTaskPane, string>() {
                { EOfficeTaskPane.ksyncOfflinePane, "daldaTia.SyncOffline"},
                { EOfficeTaskPane.ktimelinePane, "daldaTia.DocActivities2"},
                { EOfficeTaskPane.kpropertiesPane,"daldaTia.EditProfile2" },
                { EOfficeTaskPane.kversionsPane, "daldaTia.Versions2" },
                { EOfficeTaskPane.klinksToFilesPane, "daldaTia.EditLinksToFiles2"},
                { EOfficeTaskPane.klinksBannerPane, "daldaTia.LinksToFilesBanner"}
            };
        }

        /// <summary>
        /// Passes the manager's options object straight through.
        /// </summary>
        public IWOptions getWOptions()
            {
                return wsCmdMgr.WOptions;
            }

        /// <summary>
        /// The shared gate for nearly every command: a control the manager reports as disabled
        /// raises InvalidOperationException, and the action is never dispatched.
        /// </summary>
        private void CheckControl(string id)
        {
            if (!wsCmdMgr.GetWControlEnabled(id))
            {
                Log.Error("action is disabled, raise exception");
                throw new InvalidOperationException("Action is disable.");
            }
        }

        /// <summary>
        /// Activates the tab by its fixed id, with no enabled check.
        /// </summary>
        public void SelectDaldaTiaTab()
        {
            Log.TraceEnter("QE Automation");
            wsCmdMgr.ActivateDaldaTiaTab("daldaTia.TabWorkSite");
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// The enabled check runs first, so a disabled id throws before the ribbon is touched. Most
        /// one-line public command methods below are wrappers over this with a fixed control id.
        /// </summary>
        private void CheckAndExecuteControl(string id)
        {
            Log.TraceEnter("QE Automation (id: " + id + ")");
            CheckControl(id);
            CalledRibbon?.OnWorkSiteActionMiddle(id);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// The enabled check uses cmdId, but the action goes to OnMSOfficeAction under ribbonId.
        /// This lets the three upgrade methods share one check while dispatching different ids. The
        /// file operation starts as fopNone, and the out values and the handled flag are discarded.
        /// </summary>
        private void CheckAndExecuteMSControl(string cmdId, string ribbonId)
        {
            Log.TraceEnter("QE Automation (id: " + ribbonId + ")");
            CheckControl(cmdId);
            IWAddinFiles dummyStream;
            object dummyState = null;
            bool handled = false;
            IWEnumAttemptFileOperation nFileOps = IWEnumAttemptFileOperation.fopNone;
            wsCmdMgr.OnMSOfficeAction(ribbonId, true, ref nFileOps, out dummyStream, out dummyState, ref handled);
            Log.TraceExit("QE Automation");
        }
        public void ConnectToServer()
        {
            CheckAndExecuteControl("daldaTia.ConnectWRServer");
        }

        public void DaldaTiaSave()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSave");
        }

        public void DaldaTiaBackstageSaveAs()
        {
            CheckAndExecuteControl("daldaTia.BSWorkSiteSave");
        }

        public void DaldaTiaSaveAsVersion()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSaveAsVersion");
        }

        public void DaldaTiaBackstageSaveAsVersion()
        {
            CheckAndExecuteControl("daldaTia.BSWorkSiteSaveAsVersion");
        }

        public void DaldaTiaSaveAsFixedFormat()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSaveAsFixedFormatDoc");
        }
        public void DaldaTiaOpen()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteOpen");
        }

        public void DaldaTiaBackstageOpen()
        {
            CheckAndExecuteControl("daldaTia.BSWorkSiteOpen");
        }
        public void DaldaTiaSendLink()
        {
            CheckAndExecuteControl("daldaTia.SendWorkSiteLink2");
        }

        public void DaldaTiaCopyLink()
        {
            CheckAndExecuteControl("daldaTia.CopyLink");
        }

        public void DaldaTiaInsertLink()
        {
             CheckAndExecuteControl("daldaTia.InsertWorkSiteHyperLink2");
        }
        public void DaldaTiaWorkSiteFile()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteFile2");
        }

        public void DaldaTiaInsertPicture()
        {
            CheckAndExecuteControl("daldaTia.WorkSitePicture");
        }

        /// <summary>
        /// The "Browse" name runs the open command and returns an empty string without touching the
        /// backstage view. The four other known names go through the backstage action callback and
        /// return the selection read back from the rebuilt open menu.
        /// </summary>
        public string PressBackstageButton(string buttonId)
        {
            Log.TraceEnter("QE Automation (id: " + buttonId + ")");
            string result = string.Empty;

            // shortcut to take the action.
            if (buttonId == "Browse")
            {
                CheckAndExecuteControl("daldaTia.WorkSiteOpen2");
                Log.TraceExit("QE Automation");
                return "";
            }
            // Each recognised name maps to one fixed id; for example, "Folders" gives
            // "imTopButtons.BrowseFolders". Any other name leaves the id empty, and that empty id
            // is what reaches CheckControl.
            string buttonCmdID = "";
            if (buttonId == "Documents")
            {
                buttonCmdID = "imTopButtons.BrowseDocuments";
            }
            else if (buttonId == "Folders")
            {
                buttonCmdID = "imTopButtons.BrowseFolders";
            }
            else if (buttonId == "Matters")
            {
                buttonCmdID = "imTopButtons.BrowseMatters";
            }
            else if (buttonId == "Favorites")
            {
                buttonCmdID = "imTopButtons.BrowseFavorites";
            }

            CheckControl(buttonCmdID);

            // The stored filter is reset to bsfAll before the button action, so the menu rebuilt
            // below uses the all filter no matter what SelectBackstageFilterType set earlier.
            wsCmdMgr.BSOpenFilter = IWEnumBackStageViewFilter.bsfAll;
            IWAddinFiles dummyStream;
            object state = null;
            IWEnumAttemptFileOperation fOps = IWEnumAttemptFileOperation.fopNone;
            wsCmdMgr.OnWBSControlAction(buttonCmdID, true, ref fOps, out dummyStream, out state);

            // The open-menu object is fetched again on each call and given a fresh empty context
            // set and the manager's application name, integration type and application object.
            // Only then is UpdateOpenMenu called with the manager's current filter.
            WAddinBackstageView backstageViewObject = wsCmdMgr.GetWSBackstageViewOpenMenu() as WAddinBackstageView;
            backstageViewObject.ContextItems = new WContextItems();
            backstageViewObject.ApplicationName = wsCmdMgr.ApplicationName;
            backstageViewObject.IntegratedApplication = wsCmdMgr.OfficeApplication;
            backstageViewObject.ApplicationObject = wsCmdMgr.Application;

            backstageViewObject.UpdateOpenMenu(wsCmdMgr.BSOpenFilter);
            // The selection string is returned as GetSelectedObjectIds produces it; this method
            // does not parse it.
            result = backstageViewObject.GetSelectedObjectIds();
            Log.TraceExit("QE Automation, return: " + result);
            return result;
        }

        /// <summary>
        /// Accepts exactly "all", "limit" or "offline" (case-sensitive); anything else throws
        /// ArgumentException before any enabled check. Choosing "limit" while the stored filter is
        /// already bsfLimit skips the action and only rebuilds the menu. "all" and "offline" are
        /// always dispatched.
        /// </summary>
        public string SelectBackstageFilterType(string buttonId)
        {
            Log.TraceEnter("QE Automation (id: " + buttonId + ")");
            string buttonCmdID = "";
            bool needActionForTypeChange = true;
            if (buttonId == "all")
            {
                buttonCmdID = "imGrpOpenInfo.FilterTypeAll";
            }
            else if (buttonId == "limit")
            {
                buttonCmdID = "imGrpOpenInfo.FilterTypeLimit";
                if (wsCmdMgr.BSOpenFilter == IWEnumBackStageViewFilter.bsfLimit)
                {
                    needActionForTypeChange = false;
                }
            }
            else if (buttonId == "offline")
            {
                buttonCmdID = "imGrpOpenInfo.FilterTypeOffline";
            }
            else
            {
                throw new ArgumentException("buttonId");
            }

            CheckControl(buttonCmdID);
            if(needActionForTypeChange)
            {
                IWAddinFiles dummyStream;
                object state = null;
                IWEnumAttemptFileOperation fOps = IWEnumAttemptFileOperation.fopNone;
                wsCmdMgr.OnWBSControlAction(buttonCmdID, true, ref fOps, out dummyStream, out state);
            }

            // Same rebuild as in PressBackstageButton, except the filter is whatever the action
            // just left on the manager, not a forced bsfAll.
            WAddinBackstageView backstageViewObject = wsCmdMgr.GetWSBackstageViewOpenMenu() as WAddinBackstageView;
            backstageViewObject.ContextItems = new WContextItems();
            backstageViewObject.ApplicationName = wsCmdMgr.ApplicationName;
            backstageViewObject.IntegratedApplication = wsCmdMgr.OfficeApplication;
            backstageViewObject.ApplicationObject = wsCmdMgr.Application;
            backstageViewObject.UpdateOpenMenu(wsCmdMgr.BSOpenFilter);
            string ret = backstageViewObject.GetSelectedObjectIds();
            Log.TraceExit("QE Automation");
            return ret;
        }

        /// <summary>
        /// The control id is the fixed prefix with the caller's text appended unchanged; for
        /// example, "3" gives "grpBoxWOpen.Recent.IMG.Open3". The text is not parsed, so only the
        /// enabled check decides whether the id is acted on.
        /// </summary>
        public void OpenBackstageItem(string documentOrFolderIndex)
        {
            Log.TraceEnter("QE Automation (index: " + documentOrFolderIndex + ")");
            IWEnumAttemptFileOperation fOps = IWEnumAttemptFileOperation.fopNone;
            IWAddinFiles dummyStream;
            object state = null;
            string objOpenIndex = "grpBoxWOpen.Recent.IMG.Open" + documentOrFolderIndex;
            CheckControl(objOpenIndex);
            wsCmdMgr.OnWBSControlAction(objOpenIndex, true, ref fOps, out dummyStream, out state);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// Dispatches the reload action directly, with no enabled check.
        /// </summary>
        public void RefreshBackstageItems()
        {
            Log.TraceEnter("QE Automation");
            IWAddinFiles dummyStream;
            object state = null;
            IWEnumAttemptFileOperation fOps = IWEnumAttemptFileOperation.fopNone;
            wsCmdMgr.OnWBSControlAction("imGrpOpenInfo.Reload", true, ref fOps, out dummyStream, out state);
            Log.TraceExit("QE Automation");
        }
        public void SavenSyncTodaldaTia()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSavenSync");
        }

        /// <summary>
        /// The upgrade methods differ only in the id sent to OnMSOfficeAction; all three are gated
        /// by the same FileConversion control.
        /// </summary>
        public void OnUpgradeDocument()
        {
            CheckAndExecuteMSControl("daldaTia.FileConversion", "UpgradeDocument");
        }

        public void OnUpgradePresentation()
        {
            CheckAndExecuteMSControl("daldaTia.FileConversion", "UpgradePresentation");
        }

        public void OnUpgradeWorkbook()
        {
            CheckAndExecuteMSControl("daldaTia.FileConversion", "UpgradeWorkbook");
        }
        /// <summary>
        /// Goes through the manager's OnCommandAction rather than the ribbon, passing true as the
        /// second argument; the outputs are ignored.
        /// </summary>
        public void OpenAboutDialog()
        {
            Log.TraceEnter("QE Automation");
            CheckControl("daldaTia.AboutWorkSiteIntegration");
            IWAddinFiles dummyStream;
            object state = null;
            IWEnumAttemptFileOperation fOps = IWEnumAttemptFileOperation.fopNone;
            wsCmdMgr.OnCommandAction("daldaTia.AboutWorkSiteIntegration", true, ref fOps, out dummyStream, out state);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// Same OnCommandAction route as the about dialog, but it passes false and starts the file
        /// operation as fopConvOverWriteAll.
        /// </summary>
        public void OpenHelp()
        {
            Log.TraceEnter("QE Automation");
            IWAddinFiles dummyStream;
            object state = null;
            IWEnumAttemptFileOperation fOPs = IWEnumAttemptFileOperation.fopConvOverWriteAll; 
            string cmdID = "daldaTia.WorkSiteHelp";
            CheckControl(cmdID);
            wsCmdMgr.OnCommandAction(cmdID, false, ref fOPs, out dummyStream, out state);
            Log.TraceExit("QE Automation");
        }
        /// <summary>
        /// Follows the same pattern as OpenHelp with the footer command id.
        /// </summary>
        public void InsertFooter()
        {
            Log.TraceEnter("QE Automation");
            IWAddinFiles dummyStream;
            object state = null;
            IWEnumAttemptFileOperation fOPs = IWEnumAttemptFileOperation.fopConvOverWriteAll; 
            string cmdID = "daldaTia.WorkSiteInsertFooter";
            CheckControl(cmdID);
            wsCmdMgr.OnCommandAction(cmdID, false, ref fOPs, out dummyStream, out state);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// The caller supplies the control id itself, so any id the manager reports as enabled is
        /// dispatched through OnCommandAction.
        /// </summary>
        public void InsertField(string ribbonID)
        {
            Log.TraceEnter("QE Automation");
            IWEnumAttemptFileOperation fOPs = IWEnumAttemptFileOperation.fopNone;
            CheckControl(ribbonID);
            IWAddinFiles dummyStream;
            object state;
            wsCmdMgr.OnCommandAction(ribbonID, false, ref fOPs, out dummyStream , out state);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// These pane shortcuts use keys that are always present in TaskPaneMap, so the indexer
        /// cannot throw here; only the enabled check can.
        /// </summary>
        public void TimeLine()
        {
            CheckAndExecuteControl(TaskPaneMap[EOfficeTaskPane.ktimelinePane]);
        }

        public void Properties()
        {
            CheckAndExecuteControl(TaskPaneMap[EOfficeTaskPane.kpropertiesPane]);
        }

        public void Versions()
        {
            CheckAndExecuteControl(TaskPaneMap[EOfficeTaskPane.kversionsPane]);
        }

        /// <summary>
        /// Hides the custom task pane of the active document, with no enabled check; it does
        /// nothing when CalledRibbon is null.
        /// </summary>
        public void HideDaldaTiaPanel()
        {
            Log.TraceEnter("QE Automation");
            CalledRibbon?.HideActiveDocumentCustomTaskPane();
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// Returns an empty string when there is no ribbon, no active-document pane, or the pane's
        /// control is not a DocWebControl.
        /// </summary>
        public string GetDaldaTiaPaneHTML()
        {
            Log.TraceEnter("QE Automation");
            string htmlCode = string.Empty;
            DocWebControl docWebControl = CalledRibbon?.GetActiveDocumentCustomTaskPane()?.Control as DocWebControl;
            if (docWebControl != null)
            {
                htmlCode = docWebControl.GetHtmlDocument();
            }
            Log.TraceExit("QE Automation");
            return htmlCode;
        }

        /// <summary>
        /// Returns null while CalledRibbon is unset.
        /// </summary>
        public IWOfficeTaskPane GetTaskPane()
        {
            return CalledRibbon?.GetTaskPane();
        }

        public void ViewOffline()
        {
            CheckAndExecuteControl(TaskPaneMap[EOfficeTaskPane.ksyncOfflinePane]);
        }

        /// <summary>
        /// Hides the offline pane by its mapped id, with no enabled check.
        /// </summary>
        public void HideOffline()
        {
            Log.TraceEnter("QE Automation");
            CalledRibbon?.HideCustomTaskPane(TaskPaneMap[EOfficeTaskPane.ksyncOfflinePane]);
            Log.TraceExit("QE Automation");
        }

        /// <summary>
        /// Asks the patcher for the save-as type list of the current application: not in protected
        /// view, starting at index 0 and with the limit flag set. It returns the list entry at the
        /// index the patcher hands back. For example, a three-entry list with index 1 returns the
        /// second entry.
        /// </summary>
        public string GetDefaultExt()
        {
            Log.TraceEnter("QE Automation");
            object oApp = wsCmdMgr.Application;
            bool bProtectedView = false;
            string[] fileTypes = null;
            int nDefaultTypeIndex = 0;
            bool bForceLimitToIWorkApp = true;

            BaseOfficeAppPatcher.GetDocumentSaveAsTypes(oApp, null, bProtectedView, ref fileTypes, ref nDefaultTypeIndex, ref bForceLimitToIWorkApp);

            string ext = fileTypes[nDefaultTypeIndex];

            Log.TraceExit("QE Automation");
            return ext;
        }
        public void DaldaTiaCompareDocuments()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteCompareDocuments2");
        }

        public void DaldaTiaCompareAndCombineDocuments()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteCompareMergeDocuments2");
        }

        /// <summary>
        /// Builds "Key:Label" pairs joined by '|', for example
        /// "Connect:&lt;label&gt;|Choose:&lt;label&gt;|...". It lists 35 fixed entries, plus a 36th
        /// when OLE linking is on. Labels are read regardless of whether their controls are
        /// enabled, and neither ':' nor '|' inside a label is escaped.
        /// </summary>
        public string GetRibbonButtons()
        {
            List<string> buttons = new List<string>
            {
                "Connect:" + wsCmdMgr.GetWControlLabel("daldaTia.GetWServers"),
                "Choose:" + wsCmdMgr.GetWControlLabel("daldaTia.ConnectWRServer"),
                "Open:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteOpen"),
                "SaveAs:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteSave"),
                "SavenSync:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteSavenSync"),
                "SaveAsVersion:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteSaveAsVersion"),
                "SaveAsPDF:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteSaveAsFixedFormatDoc"),
                "ViewOffline:" + wsCmdMgr.GetWControlLabel( TaskPaneMap[EOfficeTaskPane.ksyncOfflinePane]),
                "CoAuthInvite:" + wsCmdMgr.GetWControlLabel( "daldaTia.CoauthorShare"),
                "CoAuthUnlock:" + wsCmdMgr.GetWControlLabel( "daldaTia.CoauthorUnlock"),
                "CoAuthSync:" + wsCmdMgr.GetWControlLabel("daldaTia.CoauthorSync"),
                "CoAuthHistory:" + wsCmdMgr.GetWControlLabel( "daldaTia.CoauthorVersionHistory"),
                "CoAuthFinish:" + wsCmdMgr.GetWControlLabel( "daldaTia.CoauthorStop"),
                "CoAuthDocs:" + wsCmdMgr.GetWControlLabel("daldaTia.CoauthorWorklist"),
                "SendLink:" + wsCmdMgr.GetWControlLabel( "daldaTia.SendWorkSiteLink2"),
                "CopyLink:" + wsCmdMgr.GetWControlLabel( "daldaTia.CopyLink"),
                "Timeline:" + wsCmdMgr.GetWControlLabel( TaskPaneMap[EOfficeTaskPane.ktimelinePane]),
                "Properties:" + wsCmdMgr.GetWControlLabel( TaskPaneMap[EOfficeTaskPane.kpropertiesPane]),
                "Versions:" + wsCmdMgr.GetWControlLabel( TaskPaneMap[EOfficeTaskPane.kversionsPane]),
				"InsertLink:" + wsCmdMgr.GetWControlLabel( "daldaTia.InsertWorkSiteHyperLink2"),
                "InsertText:" + wsCmdMgr.GetWControlLabel( "daldaTia.WorkSiteFile2"),
                "InsertPicture:" + wsCmdMgr.GetWControlLabel( "daldaTia.WorkSitePicture2"),
                "InsertFooter:" + wsCmdMgr.GetWControlLabel( "daldaTia.WorkSiteInsertFooter2"),
                "Compare:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteCompareDocuments2"),
                "Combine:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteCompareMergeDocuments2"),
                "About:" + wsCmdMgr.GetWControlLabel( "daldaTia.AboutWorkSiteIntegration"),
                "Help:" + wsCmdMgr.GetWControlLabel("daldaTia.WorkSiteHelp"),
                "GroupConnect:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupConnectionMenu"),
                "GroupFile:" + wsCmdMgr.GetWControlLabel("daldaTia.OpenSave"),
                "GroupCoAuth:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupCoauthoring"),
				"GroupShare:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupSendMenu"),
				"GroupProperties:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupWorkSiteProperties"),
				"GroupInsert:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupWorkSiteInsert2"),
				"GroupCompare:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupWorkSiteReview2"),
                "GroupHelp:" + wsCmdMgr.GetWControlLabel("daldaTia.GroupWorkSiteHelp")
            };
            // The links-to-files entry is appended last, and only when the OLE linking feature is
            // enabled; the banner pane never appears in this list.
            if (WOfficeSettings.OleLinking.FeatureEnabled)
            {
                buttons.Add("LinksToFiles:" + wsCmdMgr.GetWControlLabel(TaskPaneMap[EOfficeTaskPane.klinksToFilesPane]));
            }
            return string.Join("|", buttons.ToArray());
        }

        /// <summary>
        /// An unmapped pane throws ArgumentOutOfRangeException before the enabled check; a mapped
        /// but disabled pane throws InvalidOperationException.
        /// </summary>
        public void ShowTaskPane(EOfficeTaskPane ePane)
        {
            Log.Debug($"automation: show task pane {ePane}");
            if (!TaskPaneMap.ContainsKey(ePane))
            {
                throw new ArgumentOutOfRangeException(nameof(ePane));
            }
            CheckAndExecuteControl(TaskPaneMap[ePane]);
        }

        /// <summary>
        /// Hiding skips the enabled check and does nothing when CalledRibbon is null.
        /// </summary>
        public void HideTaskPane(EOfficeTaskPane ePane)
        {
            Log.Debug($"automation: hide task pane {ePane}");
            if (!TaskPaneMap.ContainsKey(ePane))
            {
                throw new ArgumentOutOfRangeException(nameof(ePane));
            }
            CalledRibbon?.HideCustomTaskPane(TaskPaneMap[ePane]);
        }

        /// <summary>
        /// Returns false when no ribbon is set or the ribbon has no custom task pane for that id.
        /// </summary>
        public bool IsTaskPaneVisible(EOfficeTaskPane ePane)
        {
            if (!TaskPaneMap.ContainsKey(ePane))
            {
                throw new ArgumentOutOfRangeException(nameof(ePane));
            }
            Microsoft.Office.Tools.CustomTaskPane taskPane = CalledRibbon?.GetCustomTaskPane(TaskPaneMap[ePane]);
            bool visible = taskPane != null && taskPane.Visible;
            Log.Debug($"automation: task pane {ePane} {(visible ? "is" : "is not")} visible");
            return visible;
        }

        /// <summary>
        /// Reads only the manager's enabled state for the pane's control id, so the answer does not
        /// depend on CalledRibbon or on whether the pane exists.
        /// </summary>
        public bool IsTaskPaneEnabled(EOfficeTaskPane ePane)
        {
            if (!TaskPaneMap.ContainsKey(ePane))
            {
                throw new ArgumentOutOfRangeException(nameof(ePane));
            }
            bool enabled = wsCmdMgr.GetWControlEnabled(TaskPaneMap[ePane]);
            Log.Debug($"automation: task pane {ePane} is {(enabled ? "enabled" : "disabled")}");
            return enabled;
        }

        /// <summary>
        /// Returns false when the pane is hidden, missing or holds no inspector; otherwise the JSON
        /// text is passed to the inspector unchanged and its answer is returned.
        /// </summary>
        public bool RunActionInTaskPane(EOfficeTaskPane ePane, string jsonActionRequest)
        {
            Log.Debug($"automation: run action in task pane {ePane}");
            IWTaskPaneInspector inspector = GetTaskPaneInspector(ePane);
            bool handled = inspector != null && inspector.RunAction(jsonActionRequest);
            Log.Debug($"action executed: {handled}");
            return handled;
        }

        public bool IsActionRunningInTaskPane(EOfficeTaskPane ePane, string jsonActionRequest)
        {
            Log.Debug($"automation: check if action is running in task pane {ePane}");
            IWTaskPaneInspector inspector = GetTaskPaneInspector(ePane);
            bool running = inspector != null && inspector.IsActionRunning(jsonActionRequest);
            Log.Debug($"action running: {running}");
            return running;
        }

        /// <summary>
        /// Returns an empty string when no inspector is found, and null when the control spy cannot
        /// be created for the inspector's window handle.
        /// </summary>
        public string TakeSnapshotInTaskPane(EOfficeTaskPane ePane)
        {
            Log.Debug($"automation: take a snapshot of visible controls in task pane {ePane}");
            IWTaskPaneInspector inspector = GetTaskPaneInspector(ePane);
            if (inspector != null)
            {
                return WAutomationControlSpy.CreateInstance(inspector.WindowHandle)?.TakeSnapshot();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false unless a visible pane with an inspector reports itself busy for the given
        /// JSON query.
        /// </summary>
        public bool IsTaskPaneBusy(EOfficeTaskPane ePane, string jsonQueryRequest)
        {
            Log.Debug($"automation: check if task pane {ePane} is busy");
            IWTaskPaneInspector inspector = GetTaskPaneInspector(ePane);
            bool busy = inspector != null && inspector.IsBusy(jsonQueryRequest);
            Log.Debug($"busy: {busy}");
            return busy;
        }

        public void SelectMailMergeStartingDocument()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSelectMainDocument");
        }

        public void SelectMailMergeDataSource()
        {
            CheckAndExecuteControl("daldaTia.WorkSiteSelectDataSource");
        }

        /// <summary>
        /// Starts at the pane's root control and stops at the first control that implements
        /// IWTaskPaneInspector. At each level it descends only into the first child that is a
        /// UserControl. For example, with root A holding children [Panel, UserControl B] and B
        /// implementing the interface, B is returned and the Panel is skipped. A hidden pane
        /// returns null even if it exists.
        /// </summary>
        private IWTaskPaneInspector GetTaskPaneInspector(EOfficeTaskPane ePane)
        {
            if (!TaskPaneMap.ContainsKey(ePane))
            {
                throw new ArgumentOutOfRangeException(nameof(ePane));
            }
            IWTaskPaneInspector inspector = null;
            Microsoft.Office.Tools.CustomTaskPane customTaskPane = CalledRibbon?.GetCustomTaskPane(TaskPaneMap[ePane]);
            if (customTaskPane == null || !customTaskPane.Visible)
            {
                Log.Debug("abort, reason: failed to get pane or pane is not visible");
                return null;
            }
            UserControl control = customTaskPane.Control;
            while (control != null)
            {
                if ((inspector = control as IWTaskPaneInspector) != null)
                {
                    break;
                }
                UserControl parent = control;
                // Clearing control before the scan ends the walk when a level has no UserControl
                // child, so the method then returns null.
                control = null;
                foreach (var ctl in parent.Controls)
                {
                    if ((control = ctl as UserControl) != null)
                    {
                        break;
                    }
                }
            }

            return inspector;
        }

        /// <summary>
        /// Produces a comma-separated list of display names in AllServers order, for example "A,B".
        /// It returns an empty string when ServerMgr or its list is null.
        /// </summary>
        public string GetAvailableServers()
        {
            if (wsCmdMgr.ServerMgr?.AllServers == null)
            {
                return string.Empty;
            }

            StringBuilder sltServers = new StringBuilder();
            foreach (IWDaldaTiaServer server in wsCmdMgr.ServerMgr.AllServers)
            {
                if (sltServers.Length > 0)
                {
                    sltServers.Append(',');
                }
                sltServers.Append(server.Display_name);
            }
            return sltServers.ToString();
        }

        /// <summary>
        /// Accepts a boxed int, a numeric string or a display name; numbers are taken as 1-based
        /// positions. For a name, a case-insensitive match with the preferred server returns true
        /// without switching. Otherwise the first match at zero-based position i switches to i + 1.
        /// For example, servers ["A","B"] with "b" give index 2. Null, empty, unmatched or other
        /// types return false.
        /// </summary>
        public bool SwitchServer(object serverIndexOrName)
        {
            if (serverIndexOrName is int)
            {
                int serverIndex = (int)serverIndexOrName;
                return this.SwitchtoSeledServer(serverIndex);
            }

            if (serverIndexOrName is string serverName && !string.IsNullOrEmpty(serverName))
            {
                if (int.TryParse(serverName, out int serverIndex))
                {
                    return this.SwitchtoSeledServer(serverIndex);
                }

                IWDaldaTiaServer server = wsCmdMgr.ServerMgr?.PreferredServer;
                if (server != null && string.Compare(server.Display_name, serverName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }

                for (int i = 0; i < wsCmdMgr.ServerMgr.AllServers.Count; ++i)
                {
                    if (string.Compare(wsCmdMgr.ServerMgr.AllServers.Item(i).Display_name, serverName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return this.SwitchtoSeledServer(i + 1);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The index must be 1..AllServers.Count; anything outside returns false. Inside that
        /// range, the command id is the list prefix with the index appended, e.g. 2 gives
        /// "daldaTia.ConnectServerList2". It then goes through the usual enabled check, which throws
        /// if that entry is disabled.
        /// </summary>
        private bool SwitchtoSeledServer(int idx)
        {
            if (idx > 0 && idx <= wsCmdMgr.ServerMgr.AllServers.Count)
            {
                this.CheckAndExecuteControl($"{"daldaTia.ConnectServerList"}{idx}");
                return true;
            }
            return false;
        }
    }
}
