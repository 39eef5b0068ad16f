/*
 * Keeps a list of recent documents for a backstage view and answers the host's per-control
 * callbacks from it: label, screentip, supertip, visibility, helper text, image and click action.
 * Update runs a browse command and appends the returned documents, while RequestResults replaces
 * the list with documents from an already fetched set. Both report completion or failure to
 * WGlobals.FeatureCheckpoint. Each callback first checks that the view is open-recent, save-as or
 * save-as-outlook. It then maps the control id to a 1-based slot by stripping a known prefix and
 * parsing the rest, so a control id ending in 3 reads m_docs[2].
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    internal class BackstageViewMenuBase
    {
        /// <summary>
        /// Owning backstage view; its Options and PreferredServer are read when building labels and
        /// setting up commands, so it must be assigned before those calls.
        /// </summary>
        internal IWAddinBackstageView Container { set; get; }
    }

    internal class BackstageViewOpenRecentDocumentsMenu : BackstageViewMenuBase
    {
        /// <summary>
        /// Control id prefixes. A numeric suffix after the prefix selects a document, for example
        /// the open prefix plus "2" is the second entry. None of the four prefixes starts with
        /// another, so at most one StartsWith test matches.
        /// </summary>
        const string ID_grpBoxWorkSiteOpenRecentDocumentsDOpen = "grpBoxWOpen.Recent.Open";
        const string ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed = "grpBoxWOpen.WhereUsed";
        const string ID_grpBoxWorkSiteOpenRecent_IMG = "grpBoxWOpen.Recent.IMG.Open";
        const string ID_grpBoxWorkSiteHorizontalSep = "grpBoxWOpen.container.HorizontalSeparator";
        /// <summary>
        /// A label that also carries author text keeps up to 50 characters of its main part; a
        /// label without author text is cut at 76.
        /// </summary>
        const int MAX_DESCRIPTIONLEN = 50;
        const int MAX_FULL_DESCRIPTIONLEN = 76;
        const string ACTION_OPENFROM = "daldaTia.OpenFileFrom";

        /// <summary>
        /// Shared by every callback. Slot n of the ribbon maps to m_docs[n - 1], so the order of
        /// additions is the order shown.
        /// </summary>
        readonly List<global::daldaTia.IWInterfaces.IWDocument> m_docs;

        /// <summary>
        /// Localized text substituted for the "%offline%" token in the document and community
        /// caption formats.
        /// </summary>
        readonly string m_keyOffline;

        internal BackstageViewOpenRecentDocumentsMenu()
           : base()
        {
            m_docs = new List<global::daldaTia.IWInterfaces.IWDocument>();
            m_keyOffline = LocalizableResources.LABEL_OFFLINE;
        }

        internal string ApplicationName { set; get; }

        internal IWCaptionInfos CaptionInfos { set; get; }

        /// <summary>
        /// DateTime.MinValue means no refresh time has been set, and the reload controls then get
        /// no time label.
        /// </summary>
        internal DateTime LastUpdatedTime { set; get; }

        internal void Clear()
        {
            // Empties the list, so any later lookup by index finds nothing until Update or
            // RequestResults adds documents again.
            if (null != m_docs) m_docs.Clear();
        }

        /// <summary>
        /// Builds the caption for one recent-document or where-used control. It sets handled for
        /// the reload ids and for any matched prefix. Any exception is swallowed, and label is
        /// assigned only at the end, so the caller then gets an empty string.
        /// </summary>
        internal string GetControlLabel(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {

            string label = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return label;

            try
            {
                if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                    return label;

                // With a refresh time the reload controls return it formatted. Without one the id
                // matches no document prefix below, so the method returns an empty label with
                // handled already true.
                if (ribbonControlId == "imGrpSaveInfo.Reload" ||
                    ribbonControlId == "imGrpOpenInfo.Reload")
                {
                    handled = true;
                    if (LastUpdatedTime != DateTime.MinValue)
                        return string.Format(LocalizableResources.IDS_LAST_UPDATED_TIME,
                            LastUpdatedTime.ToShortTimeUIString());
                }

                // Image controls get no text. Ids with this prefix leave before the prefix checks
                // that follow.
                if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                    return label;

                string controlPrefix = string.Empty;

                if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsDOpen))
                    controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsDOpen;

                if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
                    controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed;

                if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                    controlPrefix = ID_grpBoxWorkSiteOpenRecent_IMG;

                if (!string.IsNullOrEmpty(controlPrefix))
                {
                    handled = true;

                    using (new CultureInfoAware())
                    {
                        // A suffix that fails to parse leaves index at 0, which fails the range
                        // test and leaves the label empty.
                        int index; int.TryParse(ribbonControlId.Substring(controlPrefix.Length), out index);

                        if (index >= 1 && index <= m_docs.Count)
                        {
                            string formatString = string.Empty;
                            string AuthorformatString = string.Empty;
                            // Picks the caption format by portable document type. Plain and
                            // community documents get the offline token replaced. Any other type
                            // uses the cabinet format plus an author format, except on where-used
                            // controls, which get no format at all.
                            switch (WPortableManager.GetPortableDocumentType(m_docs[index - 1]))
                            {
                                case WPortableManager.PortableDocumentType.PDT_DOCUMENT:
                                    formatString = WDocumentManager.GetFormatByType(Container.Options,
                                    IWEnumCaptionFormatType.eDocument, string.Empty).Replace("%offline%", m_keyOffline);
                                    break;
                                case WPortableManager.PortableDocumentType.PDT_COMMUNITY:
                                    formatString = WDocumentManager.GetFormatByType(Container.Options
                                        , IWEnumCaptionFormatType.eDocumentInCommunityMsgInBox, string.Empty).Replace("%offline%", m_keyOffline);
                                    break;
                                default:
                                    if (controlPrefix != ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed)
                                    {
                                        formatString = WDocumentManager.GetFormatByType(Container.Options
                                            , IWEnumCaptionFormatType.eDocumentInCabinet, string.Empty);

                                        AuthorformatString = WDocumentManager.GetFormatByType(Container.Options
                                            , IWEnumCaptionFormatType.ePaneDescendingAuthorDescription, string.Empty);
                                    }
                                    break;
                            }

                            string tmpText = string.Empty;

                            // Where-used controls show the workspace name. Other controls show the
                            // document formatted with the chosen format, or an empty string when
                            // no format was found.
                            if (controlPrefix == ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed)
                                tmpText = m_docs[index - 1].workspace_name;
                            else if (!string.IsNullOrEmpty(formatString))
                                tmpText = WDocumentManager.GetFormattedString(
                                    m_docs[index - 1], formatString,
                                    IWEnumCaptionFormatType.eOther);

                            if (string.IsNullOrEmpty(AuthorformatString))
                            {
                                // Example: a 90-character caption becomes its first 76 characters
                                // followed by "....", 80 characters in all.
                                if (tmpText.Length > MAX_FULL_DESCRIPTIONLEN)
                                {
                                    tmpText = tmpText.Substring(0, MAX_FULL_DESCRIPTIONLEN);
                                    tmpText += @"....";
                                }
                                label = tmpText;
                            }
                            else
                            {
                                var tStringBuilder = new StringBuilder();
                                // A main part of 50 characters or fewer is kept whole. A longer
                                // one is kept only when the format is exactly "{3}.{82}". Any
                                // other long main part is dropped, and only the space and the
                                // author text follow.
                                if (tmpText.Length <= MAX_DESCRIPTIONLEN)
                                    tStringBuilder.Append(tmpText);
                                else
                                {
                                    // That format is split in two. The "{3}" piece is formatted
                                    // alone and, if longer than 50, cut to 49 characters plus
                                    // "....". Then the ".{82}" piece is appended whole, so only
                                    // the first piece is shortened.
                                    if (formatString == "{3}.{82}")
                                    {
                                        tmpText = WDocumentManager.GetFormattedString(
                                        m_docs[index - 1], "{3}",
                                        IWEnumCaptionFormatType.eOther);
                                        if (tmpText.Length <= MAX_DESCRIPTIONLEN)
                                            tStringBuilder.Append(tmpText);
                                        else
                                        {
                                            tStringBuilder.Append(tmpText.Substring(0, MAX_DESCRIPTIONLEN - 1));
                                            tStringBuilder.Append(@"....");
                                        }

                                        tStringBuilder.Append(WDocumentManager.GetFormattedString(
                                        m_docs[index - 1], ".{82}",
                                        IWEnumCaptionFormatType.eOther));
                                    }
                                }

                                // The author text always follows a single space, even when the
                                // main part was dropped.
                                tStringBuilder.Append(" ");
                                tStringBuilder.Append(WDocumentManager.GetFormattedString(
                                    m_docs[index - 1], AuthorformatString,
                                    IWEnumCaptionFormatType.eOther));

                                label = tStringBuilder.ToString();
                                tStringBuilder.Clear();
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return label;
        }

        private void Add(IWDocument doc)
        {
            if (doc == null) return;

            m_docs.Add(doc);
        }

        /// <summary>
        /// Replaces the list with the IWDocument items in an already fetched set, and skips items
        /// of other types. A null or empty set reports completion with a null result and returns
        /// false, leaving the current list untouched.
        /// </summary>
        internal bool RequestResults(IWObjects wObjects, EnumCheckpointEnabledFeature enumCheckpoint = EnumCheckpointEnabledFeature.ENUM_CHECKPOINT_ONSEARCHREQUESTED)
        {
            if (null == wObjects || wObjects.Count == 0)
            {
                WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, null);
                return false;
            }

            // The list is cleared only once there is something to load. An exception while adding
            // is logged, and the documents already added are kept.
            m_docs.Clear();
            try
            {
                foreach (var item in wObjects)
                {
                    var wDoc = item as IWDocument;
                    if (wDoc != null)
                    {
                        Add(wDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ET_StackTrace, ex, "RequestResults");
            }

            // The checkpoint receives the whole returned set, including items that were not
            // documents.
            var tResult = new WIWBackstageCheckpointResult
            {
                ReturnedObjects = wObjects
            };

            WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, tResult);

            return true;
        }

        /**
         * Sets up and executes the command to get the search results in the form of recently opened wsdocuments
         * 
         * @param command: an iw command object
         * @param openFilters: array of file types of filter
         * @param threshold: maximum number of results
         * @param browseObjectType: object type of what to search
         */
        internal long Update(object command, List<string> openFilters, int threshold
            , IWEnumBrowseObjectType browseObjectType, EnumCheckpointEnabledFeature enumCheckpoint)
        {
            // Stays 0 when the command object lacks either interface; otherwise it holds the value
            // returned by Execute.
            long retVal = 0;
            //cast
            var iCmdWithResults = command as IWRequestObjects;
            if (null != iCmdWithResults)
            {
                var iCmd = command as IWCommand;
                if (null != iCmd)
                {
                    //set up cmd
                    iCmdWithResults.BrowseObjectType = browseObjectType;
                    // Only recent workspace documents are limited to the last 30 days. File-type
                    // filters are applied only to the two recent-document browse types.
                    iCmdWithResults.NumberOfItems = threshold; //set "No. of Recent Documents to display from daldaTia application" as threshold  
                    if (IWEnumBrowseObjectType.eObjRecentWSDoc == browseObjectType)
                        iCmdWithResults.NumberOfDays = 30;

                    if (IWEnumBrowseObjectType.eObjRecentWSDoc == browseObjectType ||
                        IWEnumBrowseObjectType.eObjRecentVDoc == browseObjectType)
                        iCmdWithResults.BrowseFilterTypes = ListHelper.ConvertStringListToArrayList(openFilters);

                    iCmdWithResults.daldaTiaServer = Container.PreferredServer; //search from preferred server

                    //backup context items
                    IWContextItems backUpConextItems = iCmd.ContextItems;
                    IWContextItems newContextItems = new WContextItems();
                    newContextItems.Append(backUpConextItems);
                    iCmd.ContextItems = newContextItems;
                    //execute
                    retVal = iCmd.Execute();
                    // restore context items
                    iCmd.ContextItems = backUpConextItems;
                    // Any result other than the error code counts as success: the command is
                    // marked UI-visible and its results are appended.
                    if (retVal != IWConstants.IWCMDRC_ERROR)
                    {
                        iCmd.IsUIVisible = true;
                        if (null != iCmdWithResults.ReturnedObjects)
                        {
                            // m_docs is not cleared here, so documents already in the list count
                            // toward threshold, and Clear must run first for a fresh list. Null
                            // and non-document items are ignored by Add. With threshold 10,
                            // iteration stops as soon as the list holds 10 documents.
                            foreach (var returnedObject in iCmdWithResults.ReturnedObjects)
                            {
                                var doc = returnedObject as IWDocument; //dynamic_cast
                                Add(doc);
                                if (m_docs.Count >= threshold)
                                    break;
                            }
                        }

                        var tResult = new WIWBackstageCheckpointResult
                        {
                            ReturnedObjects = iCmdWithResults.ReturnedObjects
                        };
                        WGlobals.FeatureCheckpoint.EmitOnComplete(enumCheckpoint, tResult);
                    }
                    else
                    {
                        WGlobals.FeatureCheckpoint.EmitOnFailure(enumCheckpoint);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the document's Description as a screentip for open, image and where-used
        /// controls. When enhanced accessibility is on, image controls also get the checked-out
        /// label and, for lists of more than one, the item position, for example index 2 of 5.
        /// </summary>
        internal string GetControlScreentip(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            string screentip = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return screentip;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return screentip;

            string controlPrefix = string.Empty;

            // The else-if chain tries open, then image, then where-used. The prefixes are
            // disjoint, so the order does not change the match.
            if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsDOpen))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsDOpen;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                controlPrefix = ID_grpBoxWorkSiteOpenRecent_IMG;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed;

            if (!string.IsNullOrEmpty(controlPrefix))
            {
                handled = true;

                int index; int.TryParse(ribbonControlId.Substring(controlPrefix.Length), out index);

                if (index >= 1 && index <= m_docs.Count)
                {
                    screentip = m_docs[index - 1].Description;
                }

                if (index >= 1 && index <= m_docs.Count
                    && controlPrefix.Equals(ID_grpBoxWorkSiteOpenRecent_IMG)
                    && global::daldaTia.iwObjects.WOptionsSettings.Accessibility.Enhanced)
                {
                    if (m_docs[index - 1].IsCheckedOut)
                        screentip += @" " + LocalizableResources.IDS_CHECKEDOUT;

                    if (m_docs.Count > 1)
                        screentip += @" " + string.Format(LocalizableResources.IDS_ITEM_POSITION, index, m_docs.Count);
                }
            }
            
            return screentip;
        }

        /// <summary>
        /// Builds a multi-line supertip in a fixed order: author, document number, version,
        /// created, modified, extension, size, database and workspace name. Each caption comes from
        /// CaptionInfos when set, with the localized resource as its fallback.
        /// </summary>
        internal string GetControlSupertip(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            string screentip = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return screentip;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return screentip;

            string controlPrefix = string.Empty;

            if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsDOpen))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsDOpen;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                controlPrefix = ID_grpBoxWorkSiteOpenRecent_IMG;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed;

            if (!string.IsNullOrEmpty(controlPrefix))
            {
                using (new CultureInfoAware())
                {
                    handled = true;

                    int index; int.TryParse(ribbonControlId.Substring(controlPrefix.Length), out index);

                    if (index >= 1 && index <= m_docs.Count)
                    {
                        var tStringBuilder = new StringBuilder();

                        var author = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_AUTHOR, LocalizableResources.TOOLTIP_AUTHOR) : LocalizableResources.TOOLTIP_AUTHOR;
                        tStringBuilder.AppendLine(string.Format("{0}: {1}", author, m_docs[index - 1].Author));
                        
                        var docNumber = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_DOCNUM, LocalizableResources.TOOLTIP_DOCNUM) : LocalizableResources.TOOLTIP_DOCNUM;                    
                        tStringBuilder.AppendLine(string.Format("{0}: {1}", docNumber, m_docs[index - 1].DocNum));
                        
                        var versionNumber = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_VERSION, LocalizableResources.TOOLTIP_DOCVERSION) : LocalizableResources.TOOLTIP_DOCVERSION;
                        tStringBuilder.AppendLine(string.Format("{0}: {1}", versionNumber, m_docs[index - 1].VersionNumber));
                        
                        // Creation and edit dates are converted from UTC to local time before they
                        // are shown as short date and short time.
                        DateTime date = FileUtil.LocalTimeFromUtc(m_docs[index - 1].CreateDate);
                        var createdTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_CREATED, LocalizableResources.TOOLTIP_CREATED) : LocalizableResources.TOOLTIP_CREATED;
                        tStringBuilder.AppendLine(string.Format("{0}: {1} {2}", createdTitle, date.ToShortDateString(), date.ToShortTimeString()));

                        var modifiedTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_MODIFIED, LocalizableResources.TOOLTIP_MODIFIED) : LocalizableResources.TOOLTIP_MODIFIED;
                        DateTime editDate = FileUtil.LocalTimeFromUtc(m_docs[index - 1].EditDate);
                        tStringBuilder.AppendLine(string.Format("{0}: {1} {2}", modifiedTitle, editDate.ToShortDateString(), editDate.ToShortTimeString()));
                        
                        var extTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_ITEM_DOCUMENT_EXTENSION, LocalizableResources.TOOLTIP_EXTENSION) : LocalizableResources.TOOLTIP_EXTENSION;
                        tStringBuilder.AppendLine(string.Format("{0}: {1}", extTitle, m_docs[index - 1].DocExtension));
                        
                        double size = m_docs[index - 1].Size;
                        var sizeTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_SIZE, LocalizableResources.TOOLTIP_SIZE) : LocalizableResources.TOOLTIP_SIZE;
                        // Example: 1,572,864 bytes divides by 1024 twice to give 1.5, with counter
                        // 2, and shows as "1.5", the unit at SIZES_STRING_REPRESENTATION[2], and
                        // the exact byte count in parentheses. The loop stops at the last unit in
                        // the array, so very large sizes keep a value above 1024 rather than
                        // overrunning the array.
                        if (size < 1024)
                            tStringBuilder.AppendLine(string.Format("{0}: {1} bytes", sizeTitle, size));
                        else
                        {
                            int counter;
                            for (counter = 0; size >= 1024 && counter + 1 < WConstants.Measurement.SIZES_STRING_REPRESENTATION.Length;
                                counter++, size /= 1024) { }
                            string unit = WConstants.Measurement.SIZES_STRING_REPRESENTATION[counter];
                            tStringBuilder.AppendLine(string.Format("{0}: {1:0.##} {2} ({3} {4})",
                                sizeTitle, size, unit, m_docs[index - 1].Size, LocalizableResources.TOOLTIP_BYTES));
                        }

                        var dbTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_DATABASE, LocalizableResources.TOOLTIP_DATABASE) : LocalizableResources.TOOLTIP_DATABASE;
                        tStringBuilder.AppendLine(string.Format("{0}: {1}", dbTitle, m_docs[index - 1].Database));
                        
                        var wsTitle = CaptionInfos != null ? CaptionInfos.GetLabelByID(IWEnumCaptionID.eSP_MATTER, LocalizableResources.TOOLTIP_MATTER) : LocalizableResources.TOOLTIP_MATTER;
                        // The last line uses AppendFormat rather than AppendLine, so the supertip
                        // has no trailing line break.
                        tStringBuilder.AppendFormat("{0}: {1}", wsTitle, m_docs[index - 1].workspace_name);

                        screentip = tStringBuilder.ToString();
                    }
                }
            }

            return screentip;
        }

        /// <summary>
        /// Also claims separator ids. Any known control whose slot is 1 to Count is visible, so
        /// with 3 documents slots 4 and up are hidden. Where-used controls are hidden as well when
        /// their document has no workspace name.
        /// </summary>
        internal bool GetControlVisible(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            bool visible = false;

            if (string.IsNullOrEmpty(ribbonControlId))
                return visible;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return visible;

            string controlPrefix = string.Empty;

            if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsDOpen))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsDOpen;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                controlPrefix = ID_grpBoxWorkSiteOpenRecent_IMG;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteHorizontalSep))
                controlPrefix = ID_grpBoxWorkSiteHorizontalSep;

            if (!string.IsNullOrEmpty(controlPrefix))
            {
                handled = true;

                int index; int.TryParse(ribbonControlId.Substring(controlPrefix.Length), out index);

                if (index >= 1 && index <= m_docs.Count)
                {
                    visible = true;

                    if (controlPrefix == ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed
                        && string.IsNullOrEmpty(m_docs[index - 1].workspace_name))
                        visible = false;
                }
            }

            return visible;
        }

        internal string GetControlHelperText(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            string helperText = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return helperText;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return helperText;

            // Both info ids show the document count through IDS_NO_ITEMS.
            if (ribbonControlId == "imGrpOpenInfo" ||
                ribbonControlId == "imGrpOpenInfo.Items")
            {
                handled = true;

                return string.Format(LocalizableResources.IDS_NO_ITEMS, m_docs?.Count);
            }

            return helperText;
        }

        /// <summary>
        /// Fills actionParams so the host opens the clicked item. Open and image controls open the
        /// document itself. Where-used controls open the document's workspace, and only when it has
        /// a workspace id.
        /// </summary>
        internal void OnControlAction(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref WAddinBackstageViewActionParams actionParams, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId))
                return;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return;

            string controlPrefix = string.Empty;

            if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsDOpen))
                controlPrefix = ID_grpBoxWorkSiteOpenRecentDocumentsDOpen;
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
                controlPrefix = ID_grpBoxWorkSiteOpenRecent_IMG;

            if (!string.IsNullOrEmpty(controlPrefix))
            {
                handled = true;

                int index;
                int.TryParse(ribbonControlId.Substring(controlPrefix.Length), out index);

                if (index >= 1 && index <= m_docs.Count)
                {
                    actionParams.ActionType = IWEnumBackstageViewActions.eBSVActionOpenFiles;
                    actionParams.ActionId = ACTION_OPENFROM;
                    actionParams.WSType = WSTypes.eWSshortcut;

                    // A shortcut is not opened directly. A new WDocument is built from the
                    // shortcut's target id, database, document number and server name and passed
                    // in its place.
                    IWDocumentShortcut tSource = m_docs[index - 1] as IWDocumentShortcut;
                    if (null != tSource)
                    {
                        WDocument tGoal = new WDocument
                        {
                            ID = tSource.TargetID,
                            Database = tSource.TargetDatabase,
                            DocNum = tSource.TargetDocument_Number
                        };
                        tGoal.ServerName = tSource.ServerName;
                        actionParams.WObject = tGoal;
                    }
                    else
                        actionParams.WObject = m_docs[index - 1];
                }
            }
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
            {
                handled = true;

                int index;
                int.TryParse(ribbonControlId.Substring(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed.Length), out index);

                if (index >= 1 && index <= m_docs.Count
                    && !string.IsNullOrEmpty(m_docs[index - 1].workspace_id))
                {
                    actionParams.ActionType = IWEnumBackstageViewActions.eBSVActionOpenFiles;
                    actionParams.ActionId = ACTION_OPENFROM;
                    actionParams.WSType = WSTypes.eWSmatter;

                    WWorkspace workspace = new WWorkspace();
                    workspace.ID = m_docs[index - 1].workspace_id;
                    workspace.Name = m_docs[index - 1].workspace_name;
                    actionParams.WObject = workspace;
                }
            }            
        }

        /// <summary>
        /// Returns either an image id string for a document control, chosen by GetDocImageID, or a
        /// bitmap of the "Workspace" resource icon at the system small-icon size for a where-used
        /// control with a workspace name.
        /// </summary>
        internal object GetControlImage(string ribbonControlId, IWEnumBackStageViewFilter viewType, ref bool handled)
        {
            object rImage = null;

            if (string.IsNullOrEmpty(ribbonControlId))
                return rImage;

            if (IWEnumBackStageViewFilter.eBSViewOpenRecentDocuments != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAs != viewType &&
                    IWEnumBackStageViewFilter.eBSViewSaveAsOutlook != viewType)
                return rImage;

            if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecent_IMG))
            {
                handled = true;

                int index;
                // Image ids may carry a trailing part after the number. When the whole suffix does
                // not parse, the id is cut at its last '.' and parsed again. For example, the
                // image prefix plus "3.x" becomes the prefix plus "3", giving index 3.
                if (!int.TryParse(ribbonControlId.Substring(ID_grpBoxWorkSiteOpenRecent_IMG.Length), out index))
                {
                    int position = ribbonControlId.LastIndexOf('.');
                    if (position > ID_grpBoxWorkSiteOpenRecent_IMG.Length)
                    {
                        ribbonControlId = ribbonControlId.Substring(0, position);
                        int.TryParse(ribbonControlId.Substring(ID_grpBoxWorkSiteOpenRecent_IMG.Length), out index);
                    }
                }

                if (index >= 1 && index <= m_docs.Count)
                {
                    rImage = GetDocImageID(m_docs[index - 1]);
                }
            }
            else if (ribbonControlId.StartsWith(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed))
            {
                handled = true;

                int index;
                // Unlike the image branch, an unparsable where-used suffix yields no image at all.
                if (int.TryParse(ribbonControlId.Substring(ID_grpBoxWorkSiteOpenRecentDocumentsWhereUsed.Length), out index))
                {
                    if (index >= 1 && index <= m_docs.Count
                        && !string.IsNullOrEmpty(m_docs[index - 1].workspace_name))
                    {
                        var imageResource = global::daldaTia.Common.Properties.LocalizableResources.ResourceManager?.GetObject("Workspace", CultureInfo.CurrentUICulture);
                        if (imageResource != null)
                        {
                            rImage = new Icon(imageResource as Icon, SystemInformation.SmallIconSize).ToBitmap();
                        }
                    }
                }
            }

            return rImage;
        }

        /// <summary>
        /// PDF documents always map to "pdf". Other documents map by the host application name:
        /// word to "doc", excel to "xls", powerpoint to "ppt", visio to "vsd" and project to "mpp".
        /// ApplicationName is lower-cased here, so it must be set whenever a non-PDF document is
        /// shown.
        /// </summary>
        private object GetDocImageID(IWDocument wDoc)
        {
            if (wDoc == null)
                return null;

            string imageId = "";

            if (wDoc.DocExtension?.ToLowerInvariant() == "pdf")
            {
                imageId = "pdf";
            }
            else
            {
                if (ApplicationName.ToLowerInvariant().Contains("word"))
                {
                    imageId = "doc";
                }
                else if (ApplicationName.ToLowerInvariant().Contains("excel"))
                {
                    imageId = "xls";
                }
                else if (ApplicationName.ToLowerInvariant().Contains("powerpoint"))
                {
                    imageId = "ppt";
                }
                else if (ApplicationName.ToLowerInvariant().Contains("visio"))
                {
                    imageId = "vsd";
                }
                else if (ApplicationName.ToLowerInvariant().Contains("project"))
                {
                    imageId = "mpp";
                }
            }

            // Checked-out takes precedence over declared, so "doc_checkedout" wins over
            // "doc_record". A host that matches none of the names falls back to the extension with
            // a leading dot, for example ".txt".
            if (!string.IsNullOrEmpty(imageId))
            {
                if (wDoc.IsCheckedOut)
                    return imageId + "_checkedout";
                else if (wDoc.Is_Declared)
                    return imageId+ "_record";
                else
                    return imageId ?? "";
            }
            else
                return "." + wDoc.DocExtension;
        }

        /// <summary>
        /// Returns the ID of every document in the list, in list order, or an empty list after
        /// Clear.
        /// </summary>
        public List<string> GetSelectedDocIds()
        {
            List<string> list = new List<string>();

            foreach (var doc in m_docs)
            {
                list.Add(doc.ID);
            }

            return list;
        }
    }
}
