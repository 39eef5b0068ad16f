using System.Reflection;
using System;
using System.Diagnostics;
using System.Linq;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Updates link map and content type of an OLE linking document.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("Com.daldaTia.iwAddinExtension.WAddinUpdateLinkmap")]
    [System.Runtime.InteropServices.Guid("8A10104B-0CDE-4BC4-BFD0-0BC729F3E83D")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Reflection.DefaultMember("Name")]
    public class WAddinUpdateLinkmap : WAddinBaseCommand, IWAddinFileHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WAddinUpdateLinkmap"/> class.
        /// </summary>
        public WAddinUpdateLinkmap()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinUpdateLinkmap";
            this.IsUIVisible = false;
            // Besides the open modes, the handler also runs when the file is handled without an
            // application, so the link map can be refreshed for files not shown in an editor.
            this.AttemptFileOperation = IWEnumAttemptFileOperation.zzoperationopen | IWEnumAttemptFileOperation.zzoperationopenasreadonly | IWEnumAttemptFileOperation.zzoperationopenforedit | IWEnumAttemptFileOperation.zzoperationwoapplication;
        }

        /// <summary>
        /// Gets or sets the active daldaTia work file.
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }       

        /// <summary>
        /// Gets or sets the file attempt operation.
        /// </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Gets a value indicating whether refresh or not.
        /// </summary>
        public bool Refresh { get; private set; }

        /// <summary>
        /// Executes the UpdateLinkmap command.
        /// </summary>
        /// <returns>Long value with 0 the command executed successfully else returns non zero long value.</returns>
        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();
            if (!FeatureEnabled())
            {
                Log.TraceExit();
                return -1;
            }

            // On failure the integrated document may already be set by IsFileOpened, so it is
            // disposed here as well as after a successful run.
            if (!CanExecuteCommand(out IWIntegratedDocument itgDoc, out IWDocument wDoc))
            {
                (itgDoc as IDisposable)?.Dispose();
                Log.TraceExit();
                return -1;
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // update linkmap
            var containedWorkContentType = UpdateLinkMap(itgDoc, wDoc);

            // update content type
            UpdateContentType(containedWorkContentType, wDoc);

            stopWatch.Stop();

            (itgDoc as IDisposable)?.Dispose();

            // ActiveFile is non-null here because CanExecuteCommand returns false when it is null.
            Log.TraceExit($"The link map for '{ActiveFile.FullName}' was updated in {stopWatch.ElapsedMilliseconds} ms.");

            return 0;
        }

        /// <summary>
        /// Update the link map and return whether the document contains work OLE link or not.
        /// </summary>
        /// <param name="itgDoc">itgDoc.</param>
        /// <param name="wDoc">wDoc.</param>
        /// <returns>bool.</returns>
        private bool UpdateLinkMap(IWIntegratedDocument itgDoc, IWDocument wDoc)
        {           
            // The integrated document is assumed to also implement IWOleLinkHandler; if it does
            // not, the next line throws a NullReferenceException outside the try block.
            var oleLinkHandler = itgDoc as IWOleLinkHandler;
            var linkmap = oleLinkHandler.ExtractLinkMapFromDocument();
            var containedWorkContentType = false;

            try
            {
                var links = oleLinkHandler.ExtractOleLinksFromDocument(wDoc);

                // Pruning only happens when the stored map has entries and extraction returned an
                // array. A null array means nothing is known about the links, so the map is left
                // alone; an empty array means every stored link is gone.
                if (linkmap?.Any() == true && links != null)
                {
                    if (links?.Length > 0)
                    {
                        linkmap.RemoveStaleLinks(links);
                    }
                    else
                    {
                        linkmap.RemoveAllLinks();
                    }
                }

                // Links are added even to an empty map, so a document gets its first entries here;
                // a null map is never created or written.
                if (linkmap != null && links is { Length: > 0 })
                {
                    foreach (var link in links)
                    {
                        var sourceWDoc = link.LinkSourceObject as IWDocument;
                        if (sourceWDoc != null)
                        {
                            linkmap.AddOrUpdateLink(link.SourceFullName, sourceWDoc, link.LinkToLatestVersion);
                        }
                        else if (link.LinkState.IsNormal)
                        {
                            // it could be guest user case
                            var linkWDoc = GetLinkWDoc(link.LinkSourceObject);
                            if (linkWDoc != null)
                            {
                                linkmap.AddOrUpdateLink(link.SourceFullName, linkWDoc, link.LinkToLatestVersion);
                            }
                        }

                        // The flag only ever goes from false to true, so one work-document link
                        // (live or cached) is enough to mark the whole document.
                        if (!containedWorkContentType)
                        {
                            if (link.LinkType == EnumOleLinkType.WorkDocument || link.LinkType == EnumOleLinkType.CachedWorkDocument)
                            {
                                // there is OLE link to workspace doc
                                containedWorkContentType = true;
                            }
                        }
                    }
                }

                // only save to the document when there is changed in the linkmap
                if (linkmap != null && !linkmap.Saved)
                {
                    oleLinkHandler.WriteLinkMapToDocument(linkmap);
                    this.Refresh = true;
                }
            }
            catch (Exception exception)
            {
                WProdCloudLog.PublishException(ExceptionType.HANDLED_EXCEPTION, exception);
            }

            return containedWorkContentType;
        }

        /// <summary>
        /// FeatureEnabled.
        /// </summary>
        /// <returns>bool.</returns>
        private bool FeatureEnabled()
        {
            // to protected implantation when disabled by client side.
            if (!WOfficeSettings.OleLinking.FeatureEnabled)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_SRVRLHOOK_FEATURE_OFF;
                Log.Debug("OleLinking feature support is disabled.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// CanExecuteCommand.
        /// </summary>
        /// <param name="itgDoc">itgDoc.</param>
        /// <param name="wDoc">wDoc.</param>
        /// <returns>bool.</returns>
        private bool CanExecuteCommand(out IWIntegratedDocument itgDoc, out IWDocument wDoc)
        {
            Log.TraceEnter();
            itgDoc = null;
            wDoc = null;

            // the Integrated OLE link does not know whether there is OLE Link or not
            if (ActiveFile == null
                || !((IntegratedApplication as IWOfficeApplication).IsFileOpened(
                    ActiveFile.FullName,
                    false,
                    out itgDoc)))
            {
                Log.TraceExit();
                return false;
            }

            wDoc = ActiveFile.WDocument;
            if (wDoc == null)
            {
                // the optimization on not extracting IWDriveDocument created when IWDocument is retrieved from the document.
                var driveDoc = ActiveFile.DriveDocument ??
                               WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(ActiveFile.FullName);
                wDoc = driveDoc?.DocumentProfile;
            }

            if (wDoc == null)
            {
                // release it
                try
                {
                    (itgDoc as IDisposable)?.Dispose();
                }
                catch (Exception exception)
                {
                    WProdCloudLog.PublishException(ExceptionType.HANDLED_EXCEPTION, exception);
                }

                Log.TraceExit(
                    "\'" + ActiveFile.FullName + "\' is not IWDocument file.");
                return false;
            }

            Log.TraceExit();
            return true;
        }

        /// <summary>
        /// Update content type.
        /// </summary>
        /// <param name="containedWorkContentType">whether the document contains work content type or not.</param>
        /// <param name="wActiveDoc">wActiveDoc.</param>
        private void UpdateContentType(bool containedWorkContentType, IWDocument wActiveDoc)
        {
            // Double check if document is in Recents, if not Do nothing
            if (WDocumentManager.IsDocumentInRecent(this, ActiveFile.FullName))
            {
                var isContentTypeUpdated = containedWorkContentType ? wActiveDoc.SetAsWorkOleLinkDocument() : wActiveDoc.SetAsNormalDocument();

                if (isContentTypeUpdated)
                {
                    WDocProfileManager.WriteDocumentProfile(wActiveDoc, ActiveFile.FullName);
                }
            }

            try
            {
                var driveDoc = ActiveFile.DriveDocument;
                if (driveDoc != null)
                {
                    // The log shows 'D' for a normal document and '5' for a work OLE link
                    // document, matching the branch below.
                    Log.Debug($"{ActiveFile.FullName}'s content_type has been updated as {(!containedWorkContentType ? 'D' : '5')}");
                    if (containedWorkContentType)
                    {
                        driveDoc.SetAsWorkOleLinkDocument();
                    }
                    else if (!containedWorkContentType)
                    {
                        driveDoc.SetAsNormalDocument();
                    }
                }
            }
            catch (Exception exception)
            {
                WProdCloudLog.PublishException(ExceptionType.CLIENT_API_EXCEPTION, exception, "Patch content type");
                // Unlike the link map step, a failure here is also shown to the user, with the
                // profile ID if one can be read.
                MiscUtil.ShowError(
                        exception,
                        string.Format(LocalizableResources.ERROR_PATCH_CONTENT_TYPE, ActiveFile.DriveDocument?.DocumentProfile?.ID));
            }
        }

        /// <summary>
        /// GetLinkWDoc.
        /// </summary>
        /// <param name="linkSourceObject">linkSourceObject.</param>
        /// <returns>IWDocument.</returns>
        private static IWDocument GetLinkWDoc(IWObject linkSourceObject)
        {
            // Asks the server for the source document in the default folder of its database;
            // returns the first result as an IWDocument, or null when none is found.
            var getBrowseObject = new WRequestOnlineObjectsCmd
            {
                BrowseObjectType = IWEnumBrowseObjectType.zzDocInDefaultFolderInSpecificDatabase,
                SelectedDoc = linkSourceObject
            };

            var contextItems = new WContextItems();
            getBrowseObject.ContextItems = contextItems;

            getBrowseObject.Execute();

            IWDocument linkWDoc = null;
            if (getBrowseObject.ReturnedObjects != null && getBrowseObject.ReturnedObjects.Count > 0)
            {
                linkWDoc = getBrowseObject.ReturnedObjects.Item(0) as IWDocument;
            }

            return linkWDoc;
        }
    }
}
