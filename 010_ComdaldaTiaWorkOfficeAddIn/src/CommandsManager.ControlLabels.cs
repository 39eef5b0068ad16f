/*
 * Supplies the text and dynamic menu XML that Office ribbon callbacks request for the
 * CommandsManager add-in class, keyed by control ID. GetWControlLabel first asks
 * GetLabelFromOpenSaveRibbons, then walks a long chain of exact and prefix ID tests, then handles
 * backstage filter buttons whose text depends on the current open or save filter, and finally
 * reads the registered command object. Server-provided captions are fetched through GetCaptions,
 * which caches them in _captionInfos, and are used only when a preferred server exists; otherwise
 * localized resources supply the text. GetWControlContent builds the server list and field menus,
 * and DeleteMisplacedFileInRecent prunes recent-file entries.
 */
using daldaTia.IWInterfaces;
using System;
using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System.IO;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using daldaTia.Common.Properties;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class CommandsManager :
          StandardOleMarshalObject,
          IWAddinCommon,
          IWTaskPanelActionHandler,
          IDisposable
    {
        /// <summary>
        /// Returns the label for a ribbon control ID, or an empty string when nothing matches. Most
        /// ID tests ignore case, but the imTopButtons and imGrp IDs are compared with ==, so they
        /// match only with exact case. Earlier tests win, so a new prefix test must go above any
        /// broader prefix it shares, as with the ManageDocument branches below.
        /// </summary>
        public virtual string GetWControlLabel(string ribbonID)
        {
            // Null and empty IDs return at once, which also keeps the StartsWith calls below from
            // running on null.
            if (string.IsNullOrEmpty(ribbonID))
            {
                return string.Empty;
            }
            string label = string.Empty;

            // The tab label depends on the host version string. Only an exact "15.0" selects the
            // upper-case resource; any other value, including null, selects the normal one. This
            // branch also skips the command fallback at the end.
            if (string.Compare(ribbonID, "daldaTia.TabWorkSite", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (_APP_VERSION == "15.0")
                {
                    label = LocalizableResources._DALDATIA_UPPER;
                }
                else
                {
                    label = LocalizableResources._DALDATIA_NORMAL;
                }
                return label;  //Return here only.
            }

            // Open and save IDs are resolved first. Any non-empty result is returned without the
            // command fallback at the end, and an empty result goes on to the chain below.
            label = GetLabelFromOpenSaveRibbons(ribbonID);
            if (!string.IsNullOrEmpty(label))
                return label;
            
            else if (string.Compare(ribbonID, "daldaTia.GetWServers", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_CONNECT;
            }
            else if (string.Compare(ribbonID, "daldaTia.ConnectWRServer", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_CHOOSE_SERVER;
            }
            else if (string.Compare(ribbonID, "daldaTia.WorkSiteSendLinkLabel", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_SENDASLINK;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteFile", StringComparison.OrdinalIgnoreCase))
            {
                // Every control whose ID extends this prefix gets the same text, whatever follows
                // the prefix.
                label = LocalizableResources.CTL_INSERTWORKSITE_FILE;
            }
            else if (ribbonID.StartsWith("daldaTia.SendWorkSiteLink", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.CTL_INSERTWORKSITELINK_CAPTION;
            }
            else if (ribbonID.StartsWith("daldaTia.EditProfile", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_PROPERTIES;
            }
            else if (ribbonID.StartsWith("daldaTia.SendWorkSiteCopy", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_COPY2;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteHelp", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_HELP;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteOptions", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_GROUPOPTIONS;
            }
            else if (string.Compare(ribbonID, "daldaTia.MenuWorkSiteOptions", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_MENUOPTIONS;
            }
            else if (ribbonID.StartsWith("daldaTia.GroupWorkSiteReview2", StringComparison.OrdinalIgnoreCase) ||
                     string.Compare(ribbonID, "daldaTia.WorkSiteCompare", StringComparison.OrdinalIgnoreCase) == 0 ||
                     ribbonID.StartsWith("daldaTia.WorkSiteCompareDocuments", StringComparison.OrdinalIgnoreCase))
            {
                // IDs starting with GroupWorkSiteReview2 or WorkSiteCompareDocuments, and the
                // exact WorkSiteCompare, all share the compare label.
                // WorkSiteCompareMergeDocuments does not start with WorkSiteCompareDocuments, so
                // it still reaches the combine branch.
                label = LocalizableResources.LABEL_COMPARE;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteCompareMergeDocuments", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_COMBINE;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteMailMerge2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_MAILINGS;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteInsert2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_INSERT;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteProperties", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The same LABEL_PROPERTIES text is also returned for IDs with the EditProfile
                // prefix above.
                label = LocalizableResources.LABEL_PROPERTIES;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupSendMenu", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_SHARE;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupConnectionMenu", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // GroupConnectionMenu shares LABEL_CONNECT with the exact GetWServers ID.
                label = LocalizableResources.LABEL_CONNECT;
            }
            else if (ribbonID.StartsWith("InsertWorkSiteLink", StringComparison.OrdinalIgnoreCase))
            {
                // This prefix has no "daldaTia." part, so it matches IDs that begin directly with
                // InsertWorkSiteLink.
                label = LocalizableResources.LABEL_LINK2;
            }
            else if (ribbonID.StartsWith("daldaTia.InsertWorkSiteHyperLink", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_HYPERLINK;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSitePicture", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_INSERT_PICTURE;
            }
            else if (ribbonID.StartsWith("daldaTia.ReplaceWorkSiteLinks", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_REPLACELINKS;
            }
            else if (ribbonID.StartsWith("daldaTia.EditWorkSiteLinks", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_EDITLINKS;
            }
            else if (ribbonID.StartsWith("daldaTia.ImportWorkSiteLinks", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_IMPORTLINKS;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteUpgradeDocument", StringComparison.OrdinalIgnoreCase) || ribbonID.StartsWith("daldaTia.FileConversion", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.IDS_CONVERT_LABEL;
            }
            else if (string.Compare(ribbonID, "WorkSiteFileConvertGroup", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // This exact ID also has no "daldaTia." part. GetWControlHelperText supplies the
                // helper text for the same group ID.
                label = LocalizableResources.IDS_CONVERT_GROUP_LABEL;
            }
            else if (ribbonID.StartsWith("daldaTia.DocActivities", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_DOCACTIVITIES;
            }
            else if (string.Compare(ribbonID, "daldaTia.ManageDocument.Group", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The exact group ID is tested before the ManageDocument.Label prefix, and that
                // prefix before the bare ManageDocument prefix. Because the bare prefix also
                // matches both, moving it up would give every ManageDocument control
                // LABEL_MANAGEDOC.
                label = LocalizableResources.LABEL_MANAGEDOC_GROUP;
            }
            else if (ribbonID.StartsWith("daldaTia.ManageDocument.Label", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_MANAGEDOC_LABEL;
            }
            else if (ribbonID.StartsWith("daldaTia.ManageDocument", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_MANAGEDOC;
            }
            else if (ribbonID.StartsWith("daldaTia.Versions", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_VERSIONS;
            }
            else if (string.Compare(ribbonID, "daldaTia.SyncOffline", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_SYNC_OFFLINE;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupCoauthoring", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_COAUTHORING;
            }
            else if (ribbonID.StartsWith("daldaTia.ClauseFinder", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_CLAUSE_FINDER;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupResearch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_RESEARCH;
            }
            else if (string.Compare(ribbonID, "daldaTia.WorkSiteInsertField", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_INSERTFIELD;
            }
            else if (string.Compare(ribbonID, "daldaTia.GroupWorkSiteMailMerge", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.CAPTION_IDS_EDIT_MAIN_DOC;
            }
            else if (string.Compare(ribbonID, "daldaTia.WorkSiteSelectDocument", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.IDS_BTN_SEL_FROM_IMAN;
            }
            else if (string.Compare(ribbonID, "daldaTia.EditLinksToFiles", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_EDITLINKSTOFILES;
            }
            else if (string.Compare(ribbonID, "daldaTia.EditLinksToFiles2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // EditLinksToFiles and EditLinksToFiles2 give the same text. Both are exact
                // matches, so other suffixes do not reach these branches.
                label = LocalizableResources.LABEL_EDITLINKSTOFILES;
            }
            else if (ribbonID == "imTopButtons.BrowseDocuments")
            {
                // Server captions are read only when a preferred server exists and no
                // "daldaTia.UnitTest" context item is present. Otherwise the local resource text is
                // used.
                if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    // When GetCaptions yields null, the null-conditional leaves label null, and
                    // the empty check below falls back to the resource text. The same resource is
                    // also passed as the caption default.
                    label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumBrowseDocumentMenu, LocalizableResources.BROWSE_DOCUMENTS);
                }
                if (string.IsNullOrEmpty(label))
                {
                    label = LocalizableResources.BROWSE_DOCUMENTS;
                }
            }
            else if (ribbonID == "imTopButtons.BrowseFolders" || ribbonID == "imTopSaveButtons.BrowseFolders")
            {
                // Folder and favorites labels come only from resources, unlike documents and
                // matters. Each accepts the same suffix under either imTopButtons or
                // imTopSaveButtons.
                label = LocalizableResources.BROWSE_FOLDERS;
            }
            else if (ribbonID == "imTopButtons.BrowseMatters" || ribbonID == "imTopSaveButtons.BrowseMatters")
            {
                // Uses the same server-caption pattern as browse documents, for both the top and
                // the save button IDs.
                if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumBrowseMatterMenu, LocalizableResources.BROWSE_MATTERS);
                }
                if (string.IsNullOrEmpty(label))
                {
                    label = LocalizableResources.BROWSE_MATTERS;
                }
            }
            else if (ribbonID == "imTopButtons.BrowseFavorites" || ribbonID == "imTopSaveButtons.BrowseFavorites")
            {
                label = LocalizableResources.BROWSE_FAVORITES;
            }
            else
            {
                #region Backstage View's Recent Container ToggleButton ids.

                if ("imGrpOpenInfo" == ribbonID
                    || "imGrpSaveInfo" == ribbonID)
                {
                    // The open group reads BSOpenFilter and the save group reads
                    // _enumBSSaveViewFilter, so the group label follows whichever filter is
                    // currently set.
                    IWEnumBackStageViewFilter filter = ("imGrpOpenInfo" == ribbonID) ?
                        this.BSOpenFilter : this._enumBSSaveViewFilter;
                    // Only this group ID substitutes a default for an undefined filter: MyWork for
                    // open and RecentFolders for save. For example, an undefined save filter
                    // becomes enumBSSaveViewRecentFolders and gives IDS_FILTER_RECENT_FOLDERS.
                    if (filter == IWEnumBackStageViewFilter.enumBSUndefined)
                    {
                        if ("imGrpOpenInfo" == ribbonID)
                            filter = IWEnumBackStageViewFilter.enumBSFilterMyWork;
                        else
                            filter = IWEnumBackStageViewFilter.enumBSSaveViewRecentFolders;
                    }
                    // A filter with no case here leaves label empty, which sends the ID to the
                    // command lookup at the end of the method.
                    switch (filter)
                    {
                        case IWEnumBackStageViewFilter.enumBSFilterMyWork:
                        case IWEnumBackStageViewFilter.enumBSFilterMyMatters:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentMatters:
                        {
                            if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            {
                                label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumMyMatters, LocalizableResources.IDS_FILTER_RECENT_DOCS);
                            }
                            // A non-empty server caption ends the case here; otherwise the
                            // resource text below is used.
                            if (!string.IsNullOrEmpty(label))
                                break;

                            label = LocalizableResources.IDS_FILTER_RECENT_DOCS;
                            break;
                        }
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentFolders:
                        {
                            // This case never consults server captions.
                            label = LocalizableResources.IDS_FILTER_RECENT_FOLDERS;
                            break;
                        }
                        case IWEnumBackStageViewFilter.enumBSSaveViewMyWorksapces:
                        case IWEnumBackStageViewFilter.enumBSFilterMyWorkspaces:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentWorkspaces:
                        {
                            if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            {
                                label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumFavorities, LocalizableResources.IDS_FILTER_RECENT_MATTERS);
                            }
                            if (!string.IsNullOrEmpty(label))
                                break;

                            label = LocalizableResources.IDS_FILTER_RECENT_MATTERS;
                            break;
                        }
                        case IWEnumBackStageViewFilter.enumBSSaveViewMyFavorities:
                        {
                            if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            {
                                label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumRecentFolders, LocalizableResources.IDS_FILTER_MYFAVORITES);
                            }
                            if (!string.IsNullOrEmpty(label))
                                break;

                            label = LocalizableResources.IDS_FILTER_MYFAVORITES;
                            break;
                        }
                    }
                }
                else if ("imGrpOpenInfo.FilterTypeAll" == ribbonID
                    || "imGrpSaveInfo.FilterTypeAll" == ribbonID)
                {
                    // Unlike the group ID above, these sub-filter buttons get no default for an
                    // undefined filter. An undefined or unlisted filter leaves the label empty and
                    // falls through to the command lookup.
                    IWEnumBackStageViewFilter filter = ("imGrpOpenInfo.FilterTypeAll" == ribbonID) ?
                       this.BSOpenFilter : this._enumBSSaveViewFilter;

                    switch (filter)
                    {
                        case IWEnumBackStageViewFilter.enumBSFilterMyWork:
                        case IWEnumBackStageViewFilter.enumBSFilterMyMatters:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentMatters:
                        {
                            // Document-style filters give a fixed resource label. Only
                            // workspace-style filters may take a server caption.
                            label = LocalizableResources.IDS_SUB_FILTER_ALL_RECENT_DOCS;
                            break;
                        }
                        case IWEnumBackStageViewFilter.enumBSSaveViewMyWorksapces:
                        case IWEnumBackStageViewFilter.enumBSFilterMyWorkspaces:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentWorkspaces:
                        {
                            if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            {
                                label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumFavorities, LocalizableResources.IDS_FILTER_RECENT_MATTERS);
                            }
                            if (!string.IsNullOrEmpty(label))
                                break;

                            label = LocalizableResources.IDS_FILTER_RECENT_MATTERS;
                            break;
                        }
                    }
                }
                else if ("imGrpOpenInfo.FilterTypeLimit" == ribbonID
                    || "imGrpSaveInfo.FilterTypeLimit" == ribbonID)
                {
                    IWEnumBackStageViewFilter filter = ("imGrpOpenInfo.FilterTypeLimit" == ribbonID) ?
                       this.BSOpenFilter : this._enumBSSaveViewFilter;

                    // Uses the same filter split as FilterTypeAll: checked-out text for
                    // document-style filters, and a server caption or the my-matters resource for
                    // workspace-style ones.
                    switch (filter)
                    {
                        case IWEnumBackStageViewFilter.enumBSFilterMyWork:
                        case IWEnumBackStageViewFilter.enumBSFilterMyMatters:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentMatters:
                        {
                            label = LocalizableResources.IDS_SUB_FILTER_MYCHECKEDOUT;
                            break;
                        }
                        case IWEnumBackStageViewFilter.enumBSSaveViewMyWorksapces:
                        case IWEnumBackStageViewFilter.enumBSFilterMyWorkspaces:
                        case IWEnumBackStageViewFilter.enumBSSaveViewRecentWorkspaces:
                        {
                            if (ServerMgr.PreferredServer != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            {
                                label = GetCaptions()?.GetLabelByID(IWEnumCaptionID.enumMyWorkspace, LocalizableResources.IDS_SUB_FILTER_MYMATTERS);
                            }
                            if (!string.IsNullOrEmpty(label))
                                break;

                            label = LocalizableResources.IDS_SUB_FILTER_MYMATTERS;
                            break;
                        }
                    }
                }
                else if ("imGrpOpenInfo.FilterTypeOffline" == ribbonID
                    || "imGrpSaveInfo.FilterTypeOffline" == ribbonID)
                {
                    // The offline button label does not depend on the filter.
                    label = LocalizableResources.LABEL_OFFLINE;
                }
                #endregion
            }

            // This is the last resort for any ID still without a label. The registered command
            // object is looked up and, if found, passed through SetBaseInterface before its Label
            // is read.
            if (string.IsNullOrEmpty(label))
            {
                try
                {
                    IWAddinBaseInterface3 baseInterface = this.GetCommandByID(ribbonID, false);
                    if (baseInterface != null)
                    {
                        this.SetBaseInterface(ref baseInterface, false, false);
                        label = baseInterface.Label;
                    }
                }
                catch (Exception exp)
                {
                    // Failures are logged as critical and not rethrown. The label is assigned only
                    // after every call succeeds, so a failure returns the empty label.
                    WProdCloudLog.PublishException(ExceptionType.enumExceptCritical, exp, "GetWControlLabel : " + ribbonID);
                }
            }
            return label;
        }

        /// <summary>
        /// Reads the preferred server's captions once and keeps them in _captionInfos. Later calls
        /// return the stored object without touching ServerMgr. The first call reads
        /// ServerMgr.PreferredServer directly, and the label branches check that it is non-null
        /// before calling.
        /// </summary>
        private IWCaptionInfos GetCaptions()
        {
            if (_captionInfos == null)
            {
                _captionInfos = ServerMgr.PreferredServer.Captions;
            }
            return _captionInfos;
        }

        /// <summary>
        /// Maps open, save, backstage and copy-link IDs to labels. It returns an empty string for
        /// anything else, so the caller can keep searching.
        /// </summary>
        private string GetLabelFromOpenSaveRibbons(string ribbonID)
        {
            string label = string.Empty;
            if (string.IsNullOrEmpty(ribbonID))
            {
                return label;
            }

            if (string.Compare(ribbonID, "daldaTia.TaskWorkSiteOpen", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(ribbonID, "daldaTia.TaskSaveAs", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The open task and the save-as task share one label.
                label = LocalizableResources.LABEL_GODRIVE;
            }
            else if (string.Compare(ribbonID, "grpBoxWorkSiteSave.RecentMatters", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_NEW_DOCUMENT;
            }
            else if (string.Compare(ribbonID, "daldaTia.OpenSave", StringComparison.OrdinalIgnoreCase) == 0)
            {
                label = LocalizableResources.LABEL_OPENSAVE;
            }
            else if (string.Compare(ribbonID, "daldaTia.WorkSiteOpen2", StringComparison.OrdinalIgnoreCase) == 0
                || Regex.IsMatch(ribbonID, "^daldaTia.WorkSiteSaveAs\\d*$", RegexOptions.IgnoreCase)) // matches daldaTia.WorkSiteSaveAs1|daldaTia.WorkSiteSaveAs2
            {
                // The exact WorkSiteOpen2 test comes before the WorkSiteOpen\d* pattern further
                // down, which would also match it. So WorkSiteOpen2 reads LABEL_BROWSE, while
                // WorkSiteOpen or WorkSiteOpen3 read LABEL_WORKSITEOPEN2. A bare WorkSiteSaveAs
                // with no digits also gets LABEL_BROWSE.
                label = LocalizableResources.LABEL_BROWSE;
            }
            else if (ribbonID.StartsWith("daldaTia.BSWorkSiteOpen", StringComparison.OrdinalIgnoreCase))
            {
                // Each backstage label here is built with a single leading space before the
                // resource text.
                label = " " + LocalizableResources.LABEL_IMAN_WORKSITESOPEN;
            }
            else if (ribbonID.StartsWith("daldaTia.BSWorkSiteSaveAsVersion", StringComparison.OrdinalIgnoreCase))
            {
                // The BSWorkSiteSaveAsVersion prefix must be tested before the shorter
                // BSWorkSiteSave prefix, which it also starts with. Swapping them would give
                // save-as-version buttons the plain save label.
                label = " " + LocalizableResources.LABEL_IMAN_WORKSITESAVEASVER;
            }
            else if (ribbonID.StartsWith("daldaTia.BSWorkSiteSave", StringComparison.OrdinalIgnoreCase))
            {
                label = " " + LocalizableResources.LABEL_IMAN_WORKSITESAVE;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteSaveAsVersion", StringComparison.OrdinalIgnoreCase))
            {
                // These prefix tests run before the anchored save pattern. That pattern only
                // accepts digits after WorkSiteSave, so it would not match WorkSiteSaveAsVersion
                // or WorkSiteSavenSync anyway.
                label = LocalizableResources.LABEL_WORKSITESAVEASVER;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteSavenSync", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.LABEL_SAVE_N_SYNC;
            }
            else if (ribbonID.StartsWith("daldaTia.WorkSiteSaveAsFixedFormatDoc", StringComparison.OrdinalIgnoreCase))
            {
                label = LocalizableResources.IDS_SAVEAS_PDF_2010;
            }
            else if (Regex.IsMatch(ribbonID, "^daldaTia.WorkSiteSave\\d*$", RegexOptions.IgnoreCase)) // daldaTia.WorkSiteSave 
            {
                // The pattern requires the whole ID to be WorkSiteSave plus optional digits.
                // WorkSiteSave and WorkSiteSave2 match, but WorkSiteSaveX falls through.
                label = LocalizableResources.LABEL_WORKSITESAVE2;
            }
            else if (Regex.IsMatch(ribbonID, "^daldaTia.WorkSiteOpen\\d*$", RegexOptions.IgnoreCase)) // daldaTia.WorkSiteOpen
            {
                label = LocalizableResources.LABEL_WORKSITEOPEN2;
            }
            else if (ribbonID.StartsWith("daldaTia.CopyLink", StringComparison.OrdinalIgnoreCase))
            {
                // Any ID extending the CopyLink prefix gets this label; an ID matching nothing
                // leaves the empty string.
                label = LocalizableResources.LABEL_COPY_LINK;
            }
            return label;
        }
        /// <summary>
        /// Removes fileToValidate from the Office recent-file list when it sits directly in the
        /// document root while a file of the same name exists in another folder. For example, with
        /// fileToValidate C:\Root\a.docx, replacementFile C:\Root\Sub\a.docx and DocumentRoot
        /// C:\Root\, the names match, the folders differ and the folder equals the root, so the
        /// entry is removed.
        /// </summary>
        public void DeleteMisplacedFileInRecent(string fileToValidate, string replacementFile)
        {
            // Both files must exist, and their names must match ignoring case under the current
            // culture; otherwise the method does nothing.
            if (File.Exists(fileToValidate) && File.Exists(replacementFile) &&
                string.Compare(Path.GetFileName(fileToValidate), Path.GetFileName(replacementFile), StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                string folderToValidate = Path.GetDirectoryName(fileToValidate);
                string folderOfRepFile = Path.GetDirectoryName(replacementFile);

                // Two paths that differ only in case count as the same folder, so nothing is
                // removed.
                if (string.Compare(folderToValidate, folderOfRepFile, StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    // GetDirectoryName returns no trailing separator, so the root's trailing
                    // backslashes are trimmed before comparing. Files in subfolders of the root do
                    // not match.
                    if (string.Compare(SysWorkFolder.DocumentRoot.TrimEnd('\\'), folderToValidate, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        Log.Info($"remove misplaced document from '{fileToValidate}'");
                        OfficeApplication.RemoveFromFileMRU(fileToValidate, true);
                    }
                }
            }
        }
        /// <summary>
        /// Returns dynamic menu XML for the server list or the field menu. Any other ID, and a null
        /// or empty one, gives an empty string. The markup uses the Office customUI 2009 namespace.
        /// </summary>
        public virtual string GetWControlContent(string ribbonID)
        {
            if (string.IsNullOrEmpty(ribbonID))
            {
                return string.Empty;
            }

            if (string.Compare(ribbonID, "daldaTia.GetWServers", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The menu is built even if reading servers fails. The exception is caught, and
                // the browse button and closing tag below are still appended.
                StringBuilder buf = new StringBuilder("<menu xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" >");
                try
                {
                    IWDaldaTiaServers servers = ServerMgr.AllServers;
                    if (servers != null)
                    {
                        // Button IDs are numbered from 1, for example
                        // "daldaTia.ConnectServerList1". Servers without a display name are skipped
                        // and use up no number.
                        int serverKey = 1;
                        // serverAccessKey starts at 0 while serverKey starts at 1, and both
                        // advance only for named servers. So the nth named server gets button
                        // number n and map entry n-1.
                        int serverAccessKey = 0;
                        foreach (IWDaldaTiaServer server in servers)
                        {
                            if (!string.IsNullOrEmpty(server.Display_name))
                            {
                                // "&amp;" is the XML-escaped ampersand that marks the next
                                // character as the access key. The key index wraps with modulo, so
                                // the keys repeat once there are more servers than entries in the
                                // map.
                                buf.Append(string.Format("<button id=\"{0}{1}\" label=\"{2}\" onAction=\"OnWorkSiteAction\" ", "daldaTia.ConnectServerList", serverKey++, "&amp;" + ACCESS_KEY_NUMBER_MAP[serverAccessKey++ % ACCESS_KEY_NUMBER_MAP.Length] + " " + server.Display_name));
                                // The preferred server gets the Server_Connect image when its URL
                                // or display name matches, ignoring case. The continue skips the
                                // default Server_Blue append, so each button gets exactly one
                                // image attribute and one closing.
                                if (ServerMgr.PreferredServer != null)
                                {
                                    if (string.Compare(ServerMgr.PreferredServer.Url, server.Url, StringComparison.OrdinalIgnoreCase) == 0
                                        || string.Compare(ServerMgr.PreferredServer.Display_name, server.Display_name, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        buf.Append("image=\"Server_Connect\" />");
                                        continue;
                                    }
                                }
                                buf.Append("image=\"Server_Blue\" />");
                            }
                        }
                        // The separator is added only when the server collection has any entries.
                        if (servers.Count > 0)
                        {
                            buf.Append("<menuSeparator id=\"menusep1\" />");
                        }
                    }
                }
                catch (Exception exp)
                {
                    WProdCloudLog.PublishException(ExceptionType.enumExceptCritical, exp, "GetWControlContent");
                }
                // This button has no fixed label. Office asks for it through the getLabel
                // callback, GetWControlLabel, which maps daldaTia.ConnectWRServer to
                // LABEL_CHOOSE_SERVER.
                buf.Append("<button id=\"daldaTia.ConnectWRServer\" getLabel =\"GetWControlLabel\" onAction=\"OnWorkSiteAction\" image=\"Browse\"/>");
                buf.Append("</menu>");

                return buf.ToString();
            }
            else if (string.Compare(ribbonID, "daldaTia.WorkSiteInsertField", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return BuilddaldaTiaField();
            }
            return string.Empty;
        }
        /// <summary>
        /// Builds the insert-field menu with one button per field token, read from the iManFields
        /// option.
        /// </summary>
        private string BuilddaldaTiaField()
        {
            StringBuilder buf = new StringBuilder("<menu xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" >");
            try
            {
                IWOption imFields = WOptions?.ItemByName("iManFields");
                IWOptionKeys fieldValues = imFields?.OptionNameValueCollection;
                // A missing or empty option list falls back to ten default profile tokens keyed
                // "1" to "10". When the list exists but is empty, these defaults are added to that
                // same collection object.
                if (fieldValues == null || (fieldValues != null && fieldValues.Count == 0))
                {
                    fieldValues = fieldValues ?? new WOptionKeys();
                    fieldValues.Add("1", "{imProfileDatabase}");
                    fieldValues.Add("2", "{imProfileDocNum}");
                    fieldValues.Add("3", "{imProfileVersion}");
                    fieldValues.Add("4", "{imProfileDescription}");
                    fieldValues.Add("5", "{imProfileAuthor}");
                    fieldValues.Add("6", "{imProfileOperator}");
                    fieldValues.Add("7", "{imProfileCustom1}");
                    fieldValues.Add("8", "{imProfileCustom1Description}");
                    fieldValues.Add("9", "{imProfileCustom2}");
                    fieldValues.Add("10", "{imProfileCustom2Description}");
                }
                for (int index = 0; index < fieldValues.Count; index++)
                {
                    // Items are read by position, and a null item is skipped without a button.
                    IWContextItem item = fieldValues.ItemByIndex(index);
                    if (item != null)
                    {
                        // Braces are stripped and the "imProfile" prefix is removed to form the
                        // caption key. For example, "{imProfileDocNum}" gives the ID
                        // "daldaTia.Field.imProfileDocNum" and the key "DocNum".
                        string value = item.Object.ToString().TrimStart('{').TrimEnd('}');
                        string name = value.Replace("imProfile", "");
                        // The stripped name is both the caption ID and its default. With no
                        // matching caption, the button reads, for example, DocNum.
                        string label = GetCaptions()?.GetLabelByID(name, name);
                        buf.Append(string.Format("<button id=\"{0}{1}\" label=\"{2}\" onAction=\"OnWorkSiteAction\" />", "daldaTia.Field.", value, label));
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors here are logged at a non-critical level. The closing tag is still
                // appended, so whatever was built is returned.
                WProdCloudLog.PublishException(ExceptionType.enum_Exception, exp, "BuildFields");
            }
            buf.Append("</menu>");

            return buf.ToString();
        }
        /// <summary>
        /// Only WorkSiteFileConvertGroup has helper text, and every other non-empty ID yields an
        /// empty string. Each call with a non-empty ID is logged at debug level with the ID and the
        /// result.
        /// </summary>
        public virtual string GetWControlHelperText(string ribbonID)
        {
            if (string.IsNullOrEmpty(ribbonID))
            {
                return string.Empty;
            }
            string helperText = string.Empty;

            if (string.Compare(ribbonID, "WorkSiteFileConvertGroup", StringComparison.OrdinalIgnoreCase) == 0)
            {
                helperText = LocalizableResources.IDS_CONVERT_TEXT;
            }
            Log.Debug("ribbonID : " + ribbonID + ", return : " + helperText, 0);

            return helperText;
        }

        /// <summary>
        /// Only the server-list ID has a screentip. A null ID makes string.Compare return a
        /// non-zero value, so it also yields an empty string.
        /// </summary>
        public virtual string GetWControlScreentip(string ribbonID)
        {
            if (string.Compare(ribbonID, "daldaTia.GetWServers", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return LocalizableResources.S_WCONNECT_SCREENTIP;
            }
            return string.Empty;
        }
    }
}
