/*
 * Answers the Office ribbon callbacks that ask for the supertip, description, enabled state and
 * visible state of the add-in's controls, and also loads the embedded configuration, reads
 * options, decides whether a file operation is handled, and starts an on-demand connection. Each
 * callback first settles known IDs by exact or prefix match. Other IDs are looked up with
 * GetCommandByID, prepared with SetBaseInterface (and SetActiveFile for enabled and visible), and
 * the command's own property is read. GetWControlEnabled sets the backstage filter fields
 * BSOpenFilter and _enumBSSaveViewFilter the first time they are unknown, and GetWControlVisible
 * reads them. InitializeCommonConfigManager, UpdateGlobalCache and SnapConnect all rewire the
 * preferred server's status event to FireChangeEvent.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using IWEnumReachableStatus = daldaTia.IWInterfaces.IWServerReachableStatus;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// This is the main class of the Work Office Add-in. All calls from the application come in
    /// to this class. It implements the <see cref="IWAddinCommon"/> interface, which contains
    /// the functions that all native members of daldaTia Work are required to implement.
    /// </summary>
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinInterfaces.IWAddinCommon, IWTaskPanelActionHandler
    {
        /// <summary>
        /// Provides the supertip for each daldaTia Work controls(task panel and ribbon button).
        /// </summary>
        /// <param name="ribbonID">The ribbon ID.</param>
        /// <returns></returns>
        public virtual string GetWControlSupertip(string ribbonID)
        {
            // A null or empty ID returns an empty supertip without any command lookup or logging.
            if (string.IsNullOrEmpty(ribbonID))
            {
                return string.Empty;
            }
            //daldaTia Work,Work Site Connection
            if (string.Compare(ribbonID, "daldaTia.GetWServers", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return LocalizableResources.S_WCONNECT_SUPERTIP;
            }
            else if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_DOCACTIVITIES;
            }
            else if (ribbonID.StartsWith("daldaTia.Versions",StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_VERSIONS;
            }
            else if (ribbonID.StartsWith("daldaTia.ClauseFinder", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.S_CLAUSE_FINDER_SUPERTIP;
            }
            else if (ribbonID.StartsWith("daldaTia.SyncOffline",StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_SYNC_OFFLINE;
            }
            else if (ribbonID.StartsWith("daldaTia.CopyLink", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_COPY_LINK;
            }
            else if (ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_EDITPROFILE;
            }
            else if (ribbonID.StartsWith("daldaTia.SendWorkSiteLink", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_SENDWORKSITELINK;
            }
            // Matches "daldaTia.WorkSiteSave" with an optional numeric suffix only, for example
            // WorkSiteSave2. WorkSiteSaveAsVersion fails this pattern and falls through to the
            // next check.
            if (Regex.IsMatch(ribbonID, @"^daldaTia.WorkSiteSave\d*$", RegexOptions.IgnoreCase))
            {
                return LocalizableResources.SUPERTIP_CHECKINWSDOC;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteSaveAsVersion", StringComparison.OrdinalIgnoreCase))
            {
                // The regex above rejects any ID with text after the digits, so save-as-version
                // IDs only reach this prefix check.
                return LocalizableResources.SUPERTIP_CHECKINNEWVER;
            }

            // The supertip stays empty if the lookup or preparation throws, because the catch only
            // logs.
            string supertip = string.Empty;
            try
            {
                //setup baseobject
                var command = GetCommandByID(ribbonID, false);
                // An ID with no registered command gets an empty supertip rather than an error.
                if (command == null)
                {
                    return string.Empty;
                }
                // The command is prepared through SetBaseInterface before its Supertip is read;
                // every callback in this class uses the same order.
                SetBaseInterface(ref command, false, false);
                supertip = command.Supertip;
            }
            catch (Exception ex)
            {
                // The ID is added to the log text so the failing control can be identified, and
                // the exception is not rethrown.
                WProdCloudLog.PublishException(ExceptionType.GENERIC_EXCEPTION, ex, "GetWControlSupertip: id: " + ribbonID);
            }
            return supertip;
        }

        /// <summary>
        /// Function call-back for when the screen tip for each daldaTia Work control is requested. Provides the control identifier.
        /// </summary>
        /// <param name="ribbonID">The ribbon ID.</param>
        /// <returns></returns>
        public virtual string GetWControlDescription(string ribbonID)
        {
            if (string.IsNullOrEmpty(ribbonID))
            {
                return string.Empty;
            }

            // DocActivities reuses the supertip text as its description.
            if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase))
            {
                return LocalizableResources.SUPERTIP_DOCACTIVITIES;
            }
            else if(string.Compare(ribbonID, "daldaTia.TaskWorkSiteOpen", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return LocalizableResources.DESCRIPTION_GODRIVE_OPEN;
            }
            else if (string.Compare(ribbonID, "daldaTia.SyncOffline", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return LocalizableResources.DESCRIPTION_SYNC_OFFLINE;
            }

            string description = string.Empty;
            try
            {
                //setup baseobject
                var command = GetCommandByID(ribbonID, false);
                if (command == null)
                {
                    // A missing command gives an empty description, and so does a thrown
                    // exception, through the catch below.
                    return string.Empty;
                }
                SetBaseInterface(ref command, false, false);
                description = command.Description;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.GENERIC_EXCEPTION, ex, "GetWControlDescription: id: " + ribbonID);
            }
            return description;
        }

        /// <summary>
        /// Function call-back to retrieve the enabled state for each daldaTia Work control.
        /// </summary>
        /// <param name="ribbonID">The ribbon ID.</param>
        /// <returns></returns>
        public virtual bool GetWControlEnabled(string ribbonID)
        {
            if (string.IsNullOrEmpty(ribbonID))
            {
                return false;
            }

            // While the host application is hidden, every control is reported disabled before any
            // lookup is made.
            if (!BaseOfficeAppPatcher.IsApplicationVisible(Application))
            {
                return false;
            }

            // The state starts as enabled. The branches below only set it to false or overwrite
            // it.
            bool bRet = true;
            try
            {
#region Workspace Tasks

                // The helper returns true when it takes ownership of the ID, and its value of bRet
                // is then final.
                bool bTaskRet = GetWTaskpaneControlEnabled(ribbonID, ref bRet);
                if (bTaskRet)
                {
                    return bRet;
                }

                // Backstage Open filter controls are disabled when the preferred server is
                // unreachable, absent, or in cloud mode.
                if (ribbonID == "imGrpOpenInfo.FilterTypeAll" || ribbonID == "imGrpOpenInfo.FilterTypeLimit" || ribbonID == "imTopButtons.BrowseFolders" || ribbonID == "imTopButtons.BrowseFavorites")
                {
                    if (!IsServerReachable(ServerMgr.PreferredServer, false, false) || ServerMgr.PreferredServer == null || ServerMgr.PreferredServer.IsConnected == IWEnumConnectionMode.iwCloudMode)
                    {
                        bRet = false;
                        // The open filter is set only while it is still unknown: to leftWorkSpaces
                        // when disabled, or to all when enabled. After that, server changes seen
                        // here do not reset it.
                        if (BSOpenFilter == IWEnumBackStageViewFilter.unknown)
                        {
                            BSOpenFilter = IWEnumBackStageViewFilter.leftWorkSpaces;
                        }
                    }
                    else if (BSOpenFilter == IWEnumBackStageViewFilter.unknown)
                    {
                        BSOpenFilter = IWEnumBackStageViewFilter.all;
                    }
                    return bRet;
                }
                // Save filter controls check reachability only. Cloud mode does not disable them,
                // unlike the Open filter controls.
                if (ribbonID == "imGrpSaveInfo.FilterTypeAll" || ribbonID == "imGrpSaveInfo.FilterTypeLimit" || ribbonID == "imTopSaveButtons.BrowseFolders" || ribbonID == "imTopSaveButtons.BrowseFavorites")
                {
                    if (!IsServerReachable(ServerMgr.PreferredServer, false, false))
                    {
                        bRet = false;
                        // Like the open filter, the save filter is set once, to
                        // leftWorkSpacesSaveView or SaveView depending on reachability at that
                        // moment.
                        if (_enumBSSaveViewFilter == IWEnumBackStageViewFilter.unknown)
                        {
                            _enumBSSaveViewFilter = IWEnumBackStageViewFilter.leftWorkSpacesSaveView;
                        }
                    }
                    else if (_enumBSSaveViewFilter == IWEnumBackStageViewFilter.unknown)
                    {
                        _enumBSSaveViewFilter = IWEnumBackStageViewFilter.SaveView;
                    }
                    return bRet;
                }
#endregion

                //setup baseobject and call GetEnabled()
                var command = GetCommandByID(ribbonID, false);
                // An ID with no command is reported enabled, unlike the supertip and description
                // callbacks, which return empty text.
                if (command == null)
                {
                    return true;
                }
                SetBaseInterface(ref command, false, false);
                SetActiveFile(command, null); //always set activeFile before GetEnabled(result & iwAttr)

                bRet = command.Enabled;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.GENERIC_EXCEPTION, ex, "GetWControlEnabled: id: " + ribbonID);
                // Any exception disables the control, so a failing command cannot be clicked.
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// Get Taskpane controls' enabled state. No command associated.
        /// </summary>
        /// <param name="ribbonID">The ribbon ID.</param>
        /// <param name="bEnabled">The b enabled.</param>
        /// <returns></returns>
        private bool GetWTaskpaneControlEnabled(string ribbonID, ref bool bEnabled)
        {
            // Returns true when the ID is a task pane control handled here. In that case bEnabled
            // holds the result and the caller stops.
            bool bTaskRet = false;
            if (string.IsNullOrEmpty(ribbonID))
            {
                return bTaskRet;
            }

            // && binds tighter than ||, so the Word and WordClauseFinder conditions apply only to
            // the ClauseFinder prefix. For example, a ClauseFinder ID in Excel is not claimed here
            // and falls back to the caller's command lookup.
            if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.ManageDocument", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.Versions", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.SyncOffline", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.ClauseFinder", StringComparison.OrdinalIgnoreCase) && _APPLICATION_NAME.ToLowerInvariant().Contains("word") && IsOptionEnabled("integration", "WordClauseFinder", false) )
            {
                bTaskRet = true;
                // Claimed controls start disabled and are enabled only by the checks below.
                bEnabled = false;
            }

            if (bTaskRet)
            {
                var wsfile = GetActiveDocument4View();

                // Set when the ClauseFinder branch has already decided the state, so the general
                // file checks below are skipped.
                bool bCommandHandleIt = false;
                // The SyncOffline and ClauseFinder checks run only when a preferred server exists
                // and is reachable.
                if (ServerMgr.PreferredServer != null && 
                    ServerMgr.PreferredServer.IsReachable)
                {
                    if(ribbonID.StartsWith("daldaTia.SyncOffline", StringComparison.OrdinalIgnoreCase))
                    {
                        object oRet = wsfile?.Object;
                        //if the app has no actived file, then enable the member will cause it hangup when click or hover the member.
                        if ((!string.IsNullOrEmpty(ApplicationName) && !ApplicationName.ToLowerInvariant().Contains("visio")) || oRet != null)
                        {
                            bEnabled = true;
                        }
                    }
                    else if(ribbonID.StartsWith("daldaTia.ClauseFinder", StringComparison.OrdinalIgnoreCase))
                    {
                        // ClauseFinder is enabled only outside protected view, and only when there
                        // is an active file. Without a file, the general block below is skipped as
                        // well, because it needs wsfile.
                        if (wsfile != null)
                        {
                            if (!BaseOfficeAppPatcher.IsProtectedViewActivated(Application, wsfile.Object))
                            {
                                bEnabled = true;
                            }
                            bCommandHandleIt = true;
                        }
                    }
                }

                // The general check needs an active file whose own server is reachable.
                // SyncOffline never sets bCommandHandleIt, so it can still be enabled here even if
                // the preferred-server check left it disabled.
                if (bCommandHandleIt == false &&
                    wsfile != null &&
                    IsServerReachableByFile(wsfile, false, false))
                {
                    bool bDispose = false;
                    // A cached Office document is reused when available. Otherwise one is created
                    // for this check, and bDispose records that this method owns it.
                    var officedoc = (wsfile as IWAddinFileCache)?.CachedOfficeDocument;
                    if (officedoc == null)
                    {
                        bDispose = true;
                        officedoc = WOfficeDocumentFactory.CreateOfficeDocument(OfficeApplication, wsfile.FullName, true);
                    }
                    // If the document is missing or not visible, the control stays disabled.
                    if (officedoc != null &&
                        officedoc.IsVisible)
                    {
                        if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase) ||
                            ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase) ||
                            ribbonID.StartsWith("daldaTia.ManageDocument", StringComparison.OrdinalIgnoreCase) ||
                            ribbonID.StartsWith("daldaTia.Versions", StringComparison.OrdinalIgnoreCase))
                        {
                            // An unknown file type is resolved by inspection and stored back on
                            // wsfile, so later calls skip the inspection.
                            if (wsfile.FileType == EnumFileType.iwft_Unknown)
                            {
                                wsfile.FileType = OfficeFileInspector.GetFileType(Application, wsfile.Object, wsfile.FullName);
                            }
                            switch (wsfile.FileType)
                            {
                                // Documents are enabled unless virtual. EditProfile is also
                                // disabled while protected view is active.
                                case EnumFileType.iwft_Document:
                                    bEnabled = true;
                                    //if the doc is virtual doc, we don't support Edit Profile and Dac.
                                    if (wsfile.WDocument.IsVirtual)
                                    {
                                        bEnabled = false;
                                    }
                                    else if (ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase) && 
                                        BaseOfficeAppPatcher.IsProtectedViewActivated(Application, wsfile.Object))
                                    {
                                        bEnabled = false;
                                    }
                                    break;
                                // Presentations and workbooks follow the document rule without the
                                // virtual-document check.
                                case EnumFileType.iwft_Presentation:
                                case EnumFileType.iwft_Workbook:
                                    bEnabled = true;
                                    if (ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase) && 
                                        BaseOfficeAppPatcher.IsProtectedViewActivated(Application, wsfile.Object))
                                    {
                                        bEnabled = false;
                                    }
                                    break;
                                // For drawings, only DocActivities, and EditProfile outside
                                // protected view, are enabled. Versions and ManageDocument stay
                                // disabled, as do file types with no case here.
                                case EnumFileType.iwft_Drawing:
                                    if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase) ||
                                        (ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase) && 
                                        !BaseOfficeAppPatcher.IsProtectedViewActivated(Application, wsfile.Object)))
                                    {
                                        bEnabled = true;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // The remaining claimed IDs (SyncOffline, and ClauseFinder when the
                            // preferred server was not reachable) are enabled once a visible
                            // document on a reachable server exists.
                            bEnabled = true;
                        }
                    }
                    // Only a document created in this call is disposed, so a cached instance owned
                    // by the file stays usable.
                    if (bDispose)
                    {
                        officedoc?.Dispose();
                    }
                }
            }
            // True means the ID was handled here even when bEnabled ended up false.
            return bTaskRet;
        }

        /// <summary>
        /// Function call-back to determine whether daldaTia Work ribbon controls are to be visible or not.
        /// </summary>
        /// <param name="ribbonID">The ribbon ID.</param>
        /// <returns></returns>
        public virtual bool GetWControlVisible(string ribbonID)
        {
            // "daldaTia.Local" is always hidden.
            if (string.IsNullOrEmpty(ribbonID) || ribbonID == "daldaTia.Local")
            {
                return false;
            }
            // A hidden host application hides every control.
            if (!BaseOfficeAppPatcher.IsApplicationVisible(Application))
            {
                return false;
            }
            // These controls are always shown while the application is visible, regardless of
            // server state.
            if (ribbonID.Equals("daldaTia.GetWServers", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.Versions", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.SyncOffline", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (ribbonID.StartsWith("daldaTia.ClauseFinder", StringComparison.OrdinalIgnoreCase) ||
                ribbonID.StartsWith("daldaTia.GroupResearch", StringComparison.OrdinalIgnoreCase))
            {
                // Uses the same Word and WordClauseFinder option gate as the enabled check in
                // GetWTaskpaneControlEnabled.
                return _APPLICATION_NAME.ToLowerInvariant().Contains("word") && IsOptionEnabled("integration", "WordClauseFinder", false);
            }
            if (ribbonID.StartsWith("daldaTia.WorkSiteInsertField", StringComparison.OrdinalIgnoreCase))
            {
                // Insert Field is shown only in Word and only when the iwFirmID common option has
                // a non-empty value.
                return _APPLICATION_NAME.ToLowerInvariant().Contains("word") && !string.IsNullOrEmpty(WOfficeUtil.GetCommonOptionValue("iwFirmID", null));
            }
            if (ribbonID == "imGrpOpenInfo.SubFilter.HorizontalSeparator" || ribbonID.StartsWith("imGrpOpenInfo.FilterType"))
            {
                // These read the filter that GetWControlEnabled sets on first use. While it is
                // still unknown, the controls count as visible.
                return BSOpenFilter != IWEnumBackStageViewFilter.SaveView && BSOpenFilter != IWEnumBackStageViewFilter.disableAll;
            }
            if (ribbonID == "imGrpSaveInfo.SubFilter.HorizontalSeparator" || ribbonID.StartsWith("imGrpSaveInfo.FilterType"))
            {
                return _enumBSSaveViewFilter != IWEnumBackStageViewFilter.SaveView && _enumBSSaveViewFilter != IWEnumBackStageViewFilter.disableAll;
            }

            // The default of visible is also the result after an exception, whereas the enabled
            // callback returns false on error.
            bool bRet = true;
            try
            {
                if (ribbonID.StartsWith("daldaTia.ManageDocument.Group", StringComparison.OrdinalIgnoreCase))
                {
                    // The ManageDocument group is shown only when at least one file is open and
                    // the active document has a WDocument.
                    if (OfficeApplication.GetFileCount(true) > 0)
                    {
                        var wsfile = GetActiveDocument4View();
                        return wsfile != null && wsfile.WDocument != null;
                    }
                    return false;
                }

                //setup baseobject
                var command = GetCommandByID(ribbonID, false);
                SetBaseInterface(ref command, false, false);
                SetActiveFile(command, null); //always set activeFile before GetEnabled(result & iwAttr)
                
                // A null command gives false, so IDs without a command are hidden unless an
                // earlier rule matched them.
                bRet = command != null && command.Visible;
            }
            catch (Exception exp)
            {
                // The exception is logged with the ID, and the control keeps the default visible
                // state.
                WProdCloudLog.PublishException(ExceptionType.GENERIC_EXCEPTION, exp, "id : " + ribbonID);
            }
            return bRet;
        }

        /// <summary>
        /// Initializes the common configuration manager that contains folder to which cached files are downloaded. Configuration file
        /// are downloaded only once on session.
        /// </summary>
        /// <param name="sCommandConfigFile"></param>
        public virtual void InitializeCommonConfigManager(string sCommandConfigFile)
        {
            Log.TraceEnter();

            // The application name is given to the configuration manager before anything else is
            // loaded.
            g_configMgr.ApplicationName = _APPLICATION_NAME;

            // MiscUtils is created only on the first call and reused afterward.
            if(_miscUtils == null)
            {
                _miscUtils = new MiscUtils();
            }
            // Failures in this block are swallowed by the empty catch. TraceExit still runs, and
            // the counts it logs show how far setup got.
            try
            {
                Assembly CurrentAssembly = Assembly.GetExecutingAssembly();
                string[] resourceNames = CurrentAssembly.GetManifestResourceNames();
                
                Log.Debug(string.Format("wsEvents == null, CurrentAssembly.Location = {0}, resourceNames.count = {1}", 
                    CurrentAssembly.Location, resourceNames.Length));

                XmlDocument xmlConfigFile = null;
                // The scan runs backward, so if several resource names contain
                // CUSTOMIZABLE_ADDIN_CONFIG_FILE (case-insensitive substring), the one latest in
                // the array is loaded.
                for (int i = resourceNames.Length - 1; i >= 0; i--)
                {
                    if (resourceNames[i].IndexOf(CUSTOMIZABLE_ADDIN_CONFIG_FILE, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        Stream configXmlStream = CurrentAssembly.GetManifestResourceStream(resourceNames[i]);
                        if (configXmlStream == null)
                        {
                            // A null stream exits at once, skipping RetrieveConfigInformation,
                            // event setup, notification setup and the exit trace.
                            return;
                        }

                        xmlConfigFile = new XmlDocument();
                        xmlConfigFile.Load(configXmlStream);
                        configXmlStream.Close();

                        break;
                    }
                }

                // When no resource matched, xmlConfigFile is still null when it is passed here.
                _resConfigMgr.RetrieveConfigInformation(xmlConfigFile);

                // The events are handed to MiscUtils only when the configuration produced them.
                _wsEvents = (WEvents)_resConfigMgr.GetWSEvents();
                if (_wsEvents != null)
                {
                    _miscUtils.SetWEvents(_wsEvents);
                }
                // The status handler is wired to the preferred server after configuration is
                // loaded.
                SetupServerChangeNotification();
            }
            catch
            {
            }
            // A null events list or options list is logged as a count of 0.
            Log.TraceExit(string.Format("application : {0}; WEvents count :  {1} ; WOptions count : {2}", _APPLICATION_NAME, _wsEvents == null ? 0 : _wsEvents.Count, ServerMgr.Options == null ? 0 : ServerMgr.Options.Count));
        }

        /// <summary>
        /// Gets the option value as boolean.
        /// </summary>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="optionKey">The option key.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        public virtual bool IsOptionEnabled(string optionName, string optionKey, bool defaultValue)
        {
            // The value is read from ServerMgr.Options, and defaultValue is passed through to
            // WOptionsManager.
            return WOptionsManager.GetOptionValueAsBoolean(ServerMgr.Options, optionName, optionKey, defaultValue);
        }

        /// <summary>
        /// Determines whether it is passive mode.
        /// </summary>
        /// <returns>
        /// <c>true</c> if passive mode value is True in the Work configuration file; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPassiveMode()
        {
            // Passive mode is off unless the integration option sets it.
            return IsOptionEnabled("integration", "PassiveMode", false);
        }

        /// <summary>
        /// Determines whether it must handle the file operation that is passed in.
        /// </summary>
        /// <param name="wsFile">File attempting to save.</param>
        /// <returns>
        /// <c>true</c> if handling the specified ws file; otherwise, <c>false</c>.
        /// </returns>
        protected bool ShouldHandleFileOp(out IWAddinFile wsFile)
        {
            // The out value is reset first, so callers see null when no active file is found.
            wsFile = null;
            GetActiveDocument4WAddinFile(WOptions, ref wsFile, false);

            // Not handled when there is no file, when passive mode is on and the file is new, or
            // when an existing file has no WDocument. For example, a new unsaved file outside
            // passive mode is handled even though it has no WDocument.
            if (wsFile == null ||
                IsPassiveMode() && IsNewFile(wsFile) ||
                (!IsNewFile(wsFile) && wsFile.WDocument == null))
            {
                return false; //not handling the event forwarding this operation
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is new file] [the specified ws file].
        /// </summary>
        /// <param name="wsFile">The ws file.</param>
        /// <returns>
        /// <c>true</c> if [is new file] [the specified ws file]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">wsFile</exception>
        private bool IsNewFile(IWAddinFile wsFile)
        {
            if (wsFile == null)
            {
                // ShouldHandleFileOp tests for null before calling this method, so its
                // short-circuit never reaches this throw.
                throw new ArgumentNullException("wsFile");
            }

            // A file counts as new when its Name equals its FullName, meaning it has no path. A
            // saved file whose FullName includes a folder does not match.
            if (string.Compare(wsFile.Name, wsFile.FullName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// set up 7A47E8AA-EF43-49D0-903A-B6CA24AB3B63 context items' serverMgr as current objects'.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        internal void UpdateGlobalCache(IWAddinBaseInterface baseObject)
        {
            if (baseObject != null)
            {
#region clear global cache context
                // The unit-test item is captured before the clear so it can be restored afterward.
                var oUnitTest = baseObject.ContextItems.ObjectByName("daldaTia.UnitTest");
                // The clear runs on the base object's items, while the additions below go to this
                // instance's ContextItems.
                baseObject.ContextItems.Clear(KEY_GLOBAL_CACHE); //command cache boject always valid for this session
                // The status handler is rewired each time the cache is rebuilt, so it tracks the
                // current preferred server.
                SetupServerChangeNotification();
                ContextItems.Add("ApplicationName", _APPLICATION_NAME);
                ContextItems.Add("ApplicationObject", Application);
                ContextItems.Add("IntegratedApplication", OfficeApplication);
                ContextItems.Add("daldaTia.ServerMgr", ServerMgr);
                // The unit-test item is added back only if it existed before the clear.
                if (oUnitTest != null)
                {
                    ContextItems.Add("daldaTia.UnitTest", oUnitTest);
                }
#endregion
            }
        }

        /// <summary>
        /// make sure the ServerMgr.PreferredServer.ServerStatusChanged valid.
        /// make sure the changeEvent was set up to preferred server.
        /// </summary>
        internal void SetupServerChangeNotification()
        {
            try
            {
                // With no preferred server nothing changes, and existing subscriptions on other
                // servers stay in place.
                if (ServerMgr.PreferredServer != null)
                {
                    // The handler is removed from every server first, so repeated calls leave
                    // exactly one subscription, on the preferred server. Removing a handler that
                    // was never attached has no effect on a C# event.
                    foreach (IWDaldaTiaServer server in ServerMgr.AllServers)
                    {
                        server.ServerStatusChanged -= FireChangeEvent;
                    }
                    ServerMgr.PreferredServer.ServerStatusChanged += FireChangeEvent;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers continue without notifications.
                WProdCloudLog.PublishException(ExceptionType.GENERIC_EXCEPTION, ex, "SetupServerChangeNotification Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Snap Connect On Demand.
        /// </summary>
        public void SnapConnectOnDemand()
        {
            //Try to connect once if disconnected when plugin loaded
            if (_bStartupSnapConnect == false)
            {
                // The flag is set before the action runs, so only the first call tries to connect,
                // even if that attempt fails.
                _bStartupSnapConnect = true;
                OnAction("SnapConnectOnDemand");
            }
        }

        /// <summary>
        /// Snap Connect with server .
        /// </summary>
        /// <param name="server"></param>
        public void SnapConnect(IWDaldaTiaServer server)
        {
            // Nothing is done for a missing server, one already connected, or one whose last
            // status was NotReachable.
            if (server == null || server.Connected || server.LastReachableStatus == IWEnumReachableStatus.NotReachable)
            {
                return;
            }

            var command = GetCommandByID("SnapConnectOnDemand", true);
            if (command == null)
            {
                return;
            }

            // The command is marked to run with its UI hidden.
            command.IsUIVisible = false;
            var requestServer = command as IWRequestServer;//only cloud integrated add-in use it.
            if (requestServer != null)
            {
                requestServer.daldaTiaServer = server;
            }
            //setup baseobject
            SetBaseInterface(ref command, true, false);

            bool bRet = false;
            bool bCancel = false;

            // HandleBaseInterface fills bRet and bCancel, and its return value reports whether the
            // command was handled.
            bool bHandled = HandleBaseInterface(command, ref bRet, ref bCancel);
            // The global cache is rebuilt whether or not the command was handled.
            UpdateGlobalCache(command);
            // The UI-update event is raised only when the command was handled and reported false.
            // It is skipped when there are no subscribers.
            if (bHandled && bRet==false)
            {
                OnUpdateCommandUI?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// This function is called for task pane controls to get the new search result
        /// Only used for dynamic groups
        /// </summary>
        public virtual void WNewWorkSiteFile()
        {
        }
    }
}
