using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System;
using System.Collections.Generic;
using System.Text;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Sibling of the recent-documents menu for the workspace filters (recent, all open, offline,
    /// my favorites, my workspaces): serves the numbered Open and Save-as controls from the listed
    /// workspaces (folders).
    /// </summary>
    internal class BackstageViewOpenRecentWorkspacesMenu : BackstageViewMenuBase
    {
        const string ID_grpBoxOpenRecent = "grpBoxWOpen.Recent.Open";
        const string ID_grpBoxOpenRecent_IMG = "grpBoxWOpen.Recent.IMG.Open";
        const string ID_grpBoxSaveRecent = "grpBoxWSave.Recent.Save";
        const string ID_grpBoxSaveRecent_IMG = "grpBoxWSave.Recent.IMG.Save";
        const string ID_grpBoxOpenHorizontalSep = "grpBoxWOpen.container.HorizontalSeparator";
        const string ID_grpBoxSaveHorizontalSep = "grpBoxWSave.container.HorizontalSeparator";
        const int MAX_FULL_DESCRIPTIONLEN = 76;
        const string ACTION_OPENFROM = "daldaTia.OpenFileFrom";

        readonly List<IWFolder> m_workspaces = new List<IWFolder>();

        internal IWCaptionInfos CaptionInfos { set; get; }

        internal DateTime LastUpdatedTime { set; get; }

        internal void Clear()
        {
            m_workspaces.Clear();
        }

        private static bool IsWorkspaceView(IWEnumBackStageViewFilter viewType)
        {
            return viewType == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE
                || viewType == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_WORKSPACE
                || viewType == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_WORKSPACE
                || viewType == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_ALL_WORKSPACES
                || viewType == IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_MYMATTERS;
        }

        /// <summary>
        /// The 1-based item number after the control's prefix, or 0 when the id is not ours.
        /// </summary>
        private static int ItemIndex(string ribbonControlId, params string[] prefixes)
        {
            foreach (string prefix in prefixes)
            {
                if (ribbonControlId.StartsWith(prefix))
                {
                    int index;
                    string rest = ribbonControlId.Substring(prefix.Length);
                    int dot = rest.IndexOf('.');
                    int.TryParse(dot > 0 ? rest.Substring(0, dot) : rest, out index);
                    return index;
                }
            }
            return 0;
        }

        private static bool IsOurs(string ribbonControlId)
        {
            return ribbonControlId.StartsWith(ID_grpBoxOpenRecent) || ribbonControlId.StartsWith(ID_grpBoxOpenRecent_IMG)
                || ribbonControlId.StartsWith(ID_grpBoxSaveRecent) || ribbonControlId.StartsWith(ID_grpBoxSaveRecent_IMG);
        }

        private IWFolder Item(string ribbonControlId)
        {
            int index = ItemIndex(ribbonControlId, ID_grpBoxOpenRecent_IMG, ID_grpBoxSaveRecent_IMG, ID_grpBoxOpenRecent, ID_grpBoxSaveRecent);
            return (index >= 1 && index <= m_workspaces.Count) ? m_workspaces[index - 1] : null;
        }

        internal string GetControlLabel(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType))
                return string.Empty;

            if (ribbonControlId == "imGrpSaveInfo.Reload" || ribbonControlId == "imGrpOpenInfo.Reload")
            {
                handled = true;
                return LastUpdatedTime == DateTime.MinValue ? string.Empty
                    : string.Format(LocalizableResources.IDS_LAST_UPDATED_TIME, LastUpdatedTime.ToShortTimeUIString());
            }
            if (!IsOurs(ribbonControlId))
                return string.Empty;

            handled = true;
            // Image controls carry no caption.
            if (ribbonControlId.StartsWith(ID_grpBoxOpenRecent_IMG) || ribbonControlId.StartsWith(ID_grpBoxSaveRecent_IMG))
                return string.Empty;
            IWFolder workspace = Item(ribbonControlId);
            string label = workspace?.Name ?? string.Empty;
            if (label.Length > MAX_FULL_DESCRIPTIONLEN)
                label = label.Substring(0, MAX_FULL_DESCRIPTIONLEN) + @"....";
            return label;
        }

        internal string GetControlScreentip(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType) || !IsOurs(ribbonControlId))
                return string.Empty;
            handled = true;
            IWFolder workspace = Item(ribbonControlId);
            if (workspace == null)
                return string.Empty;
            string screentip = string.IsNullOrEmpty(workspace.Description) ? workspace.Name : workspace.Description;
            if (m_workspaces.Count > 1 && global::daldaTia.iwObjects.WOptionsSettings.Accessibility.Enhanced)
                screentip += @" " + string.Format(LocalizableResources.IDS_ITEM_POSITION, m_workspaces.IndexOf(workspace) + 1, m_workspaces.Count);
            return screentip;
        }

        internal string GetControlSupertip(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType) || !IsOurs(ribbonControlId))
                return string.Empty;
            handled = true;
            IWFolder workspace = Item(ribbonControlId);
            if (workspace == null)
                return string.Empty;
            var tStringBuilder = new StringBuilder();
            var dbTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_DATABASE, LocalizableResources.TOOLTIP_DATABASE) : LocalizableResources.TOOLTIP_DATABASE;
            tStringBuilder.AppendLine(string.Format("{0}: {1}", dbTitle, workspace.Database));
            var wsTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_MATTER, LocalizableResources.TOOLTIP_MATTER) : LocalizableResources.TOOLTIP_MATTER;
            tStringBuilder.AppendFormat("{0}: {1}", wsTitle, workspace.Description);
            return tStringBuilder.ToString();
        }

        internal bool GetControlVisible(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType))
                return false;
            int index;
            if (ribbonControlId.StartsWith(ID_grpBoxOpenHorizontalSep) || ribbonControlId.StartsWith(ID_grpBoxSaveHorizontalSep))
                index = ItemIndex(ribbonControlId, ID_grpBoxOpenHorizontalSep, ID_grpBoxSaveHorizontalSep);
            else if (IsOurs(ribbonControlId))
                index = ItemIndex(ribbonControlId, ID_grpBoxOpenRecent_IMG, ID_grpBoxSaveRecent_IMG, ID_grpBoxOpenRecent, ID_grpBoxSaveRecent);
            else
                return false;
            handled = true;
            return index >= 1 && index <= m_workspaces.Count;
        }

        internal object GetControlImage(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType) || !IsOurs(ribbonControlId))
                return null;
            handled = true;
            IWFolder workspace = Item(ribbonControlId);
            if (workspace == null)
                return null;
            return workspace is IWWorkspace ? "workspace" : "folder";
        }

        internal string GetControlHelperText(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType))
                return string.Empty;
            if (ribbonControlId == "imGrpOpenInfo" || ribbonControlId == "imGrpOpenInfo.Items"
                || ribbonControlId == "imGrpSaveInfo" || ribbonControlId == "imGrpSaveInfo.Items")
            {
                handled = true;
                return string.Format(LocalizableResources.IDS_NO_ITEMS, m_workspaces.Count);
            }
            return string.Empty;
        }

        internal void OnControlAction(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref WAddinBackstageViewActionParams actionParams, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId) || !IsWorkspaceView(viewType) || !IsOurs(ribbonControlId))
                return;
            handled = true;
            IWFolder workspace = Item(ribbonControlId);
            if (workspace == null)
                return;
            actionParams.ActionType = IWEnumBackstageViewActions.eBSVActionOpenFiles;
            actionParams.ActionId = ACTION_OPENFROM;
            actionParams.WSType = workspace is IWWorkspace ? WSTypes.eWSmatter : workspace.ObjectType;
            actionParams.WObject = workspace;
        }

        private void Add(IWFolder workspace)
        {
            if (workspace == null) return;
            m_workspaces.Add(workspace);
        }

        /// <summary>
        /// Replaces the list with the workspaces of wObjects (a cached result). False, with the list
        /// left unchanged, for a null or empty input.
        /// </summary>
        internal bool RequestResults(IWObjects wObjects, EnumCheckpointEnabledFeature enumCheckpoint = EnumCheckpointEnabledFeature.ENUM_CHECKPOINT_ONSEARCHREQUESTED)
        {
            if (null == wObjects || wObjects.Count == 0)
            {
                WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, null);
                return false;
            }
            m_workspaces.Clear();
            foreach (var item in wObjects)
                Add(item as IWFolder);
            WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, new WIWBackstageCheckpointResult { ReturnedObjects = wObjects });
            return true;
        }

        /// <summary>
        /// Runs the browse command for the workspaces of the type set on it, at most threshold of
        /// them, from the last numberOfDays days. Returns the command's Execute result (0 when the
        /// command is not a browse command).
        /// </summary>
        internal long Update(object command, List<string> openFilters, int numberOfDays, int threshold, EnumCheckpointEnabledFeature enumCheckpoint)
        {
            long retVal = 0;
            var iCmdWithResults = command as IWRequestObjects;
            var iCmd = command as IWCommand;
            if (null == iCmdWithResults || null == iCmd)
                return retVal;

            iCmdWithResults.NumberOfItems = threshold;
            iCmdWithResults.NumberOfDays = numberOfDays;
            if (openFilters != null)
                iCmdWithResults.BrowseFilterTypes = ListHelper.ConvertStringListToArrayList(openFilters);
            iCmdWithResults.daldaTiaServer = Container.PreferredServer;

            IWContextItems backUpConextItems = iCmd.ContextItems;
            IWContextItems newContextItems = new WContextItems();
            newContextItems.Append(backUpConextItems);
            iCmd.ContextItems = newContextItems;
            retVal = iCmd.Execute();
            iCmd.ContextItems = backUpConextItems;
            if (retVal != IWConstants.IWCMDRC_ERROR)
            {
                iCmd.IsUIVisible = true;
                if (null != iCmdWithResults.ReturnedObjects)
                {
                    foreach (var returnedObject in iCmdWithResults.ReturnedObjects)
                    {
                        Add(returnedObject as IWFolder);
                        if (m_workspaces.Count >= threshold)
                            break;
                    }
                }
                WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, new WIWBackstageCheckpointResult { ReturnedObjects = iCmdWithResults.ReturnedObjects });
            }
            else
            {
                WGlobals.FeatureCheckpoint.EmitOnFailure(enumCheckpoint);
            }
            return retVal;
        }

        public List<string> GetSelectedObjectIds()
        {
            var list = new List<string>();
            foreach (var workspace in m_workspaces)
                list.Add(workspace.ID);
            return list;
        }
    }
}
