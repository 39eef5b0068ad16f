/*
 * Resolves the managed document profile for the host's active file and publishes it as
 * "daldaTia.SelectedWObject". If no ActiveFile is set, Execute builds one from a file-name context
 * item. It then finds a profile (the stored one, a lookup by path, or the drive document's
 * profile) and asks WRequestOnlineObjectsCmd for the online version. The result is written back to
 * ActiveFile for files that are not drive files. A file handler created during the call is
 * disposed before returning.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using EnumCommandExecuteStatus = daldaTia.IWInterfaces.IWCommandExecuteStatus;
using EnumCommandType = daldaTia.IWInterfaces.IWCommandType;
using EnumSelectionType = daldaTia.IWInterfaces.IWEnumSelectionType;
using EnumConnectionMode = daldaTia.IWInterfaces.IWEnumConnectionMode;
using EnumBrowseObjectType = daldaTia.IWInterfaces.IWEnumBrowseObjectType;
using EnumAttemptFileOperation = daldaTia.IWInterfaces.IWEnumAttemptFileOperation;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("53a39b22-2423-4B6c-bd57-95727051c326")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGetWDocument")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]

    public class WAddinGetWDocument : WAddinBaseCommand, IWAddinFileHandler
    {
        private readonly MiscUtil _miscUtil;
        #region Constructors

        public WAddinGetWDocument()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinGetWDocument";
            CommandType = EnumCommandType.EWCT_DYNAMIC_MENU_COMMAND_PROVIDER; // support hidden commands (not on command bar)
            IsUIVisible = false;
            SelectionType = EnumSelectionType.EWEST_NONE;
            AttemptFileOperation = EnumAttemptFileOperation.EWEAFO_DOCPROFILE;
            _miscUtil = new MiscUtil();
            // The list properties are auto-properties and start null, so the helper creates them
            // before adding names.
            InitContextItemsHelper();
        }

        #endregion

        #region IWCommand Interface

        /// <summary>
        /// These overrides store values in this class, so the constructor's assignments land here
        /// rather than in the base command.
        /// </summary>
        public override string Name { get; set; }
        public override IWCommandType CommandType { get; set; }
        public override bool IsUIVisible { get; set; }
        public override IWEnumSelectionType SelectionType { get; set; }
        public override ArrayList AcceptedContextItems { get; set; }
        public override ArrayList ReturnedContextItems { get; set; }

        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();

            var createdFileHandler = false;
            // Needs a host name and at least one of the two host objects.
            if (string.IsNullOrEmpty(ApplicationName) ||
                (ApplicationObject == null && IntegratedApplication == null))
            {
                CommandExecuteStatus = EnumCommandExecuteStatus.EWCESTOP;
                Log.TraceExit("WAddinGetWDocument command requires the host application name and object");
                return -1;
            }

            if (ActiveFile == null)
            {
                var fullName = this.ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                if (!string.IsNullOrEmpty(fullName))
                {
                    IWAddinFile wAddinFile = null;
                    // May leave wAddinFile null. createdFileHandler records that this call made
                    // the handler, so it is disposed at the end.
                    _miscUtil.GetAcceptAddinFile(this, ref wAddinFile, ApplicationObject, fullName);
                    ActiveFile = wAddinFile;
                    createdFileHandler = ActiveFile != null;
                }
            }

            if (ActiveFile == null)
            {
                CommandExecuteStatus = EnumCommandExecuteStatus.EWCESTOP;
                Log.TraceExit("There is no available document for this operation.");
                return -1;
            }

            IWDocument wDoc = ActiveFile.WDocument;
            if (wDoc == null)
            {
                // Stops for an INVALID file, or for a file that is not a drive file when the path
                // lookup fails or gives null. A drive file with no WDocument passes through. For
                // example, a FILE whose lookup returns false stops here.
                if (ActiveFile.FileType == EnumFileType.EFTINVALID ||
                        (ActiveFile.FileType != EnumFileType.EFTDRIVE &&
                            (!WDocumentManager.IsWorkSiteDocument(ActiveFile.FullName, out wDoc) || wDoc == null)))
                {
                    CommandExecuteStatus = EnumCommandExecuteStatus.EWCESTOP;
                    Log.TraceExit("The document needs to be saved to daldaTia before using this command. ");
                    return -1;
                }
            }

            // A drive file always uses its drive document's profile, replacing any WDocument found
            // above. DriveDocument must be set for DRIVE files.
            if (ActiveFile.FileType == EnumFileType.EFTDRIVE)
                wDoc = ActiveFile.DriveDocument.DocumentProfile;

            var cmd = new WRequestOnlineObjectsCmd
            {
                BrowseObjectType = EnumBrowseObjectType.EWTBT_REQUEST_DOCUMENT, 
                SelectedDoc = wDoc
            };

            // The same context collection object is passed on, so items the inner command adds are
            // visible to this command's caller.
            cmd.ContextItems = this.ContextItems;
            cmd.Execute();

            IWDocument retDoc = null;
            if (cmd.ReturnedObjects != null && cmd.ReturnedObjects.Count > 0)
            {
                // Only the first returned object is used. If it is not an IWDocument, the cast
                // gives null and nothing is published.
                retDoc = (cmd.ReturnedObjects.Item(0) as IWDocument);
            }

            CommandExecuteStatus = cmd.CommandExecuteStatus;
            // Drive files keep their existing WDocument. Only other file types receive the
            // returned profile.
            if (retDoc != null && ActiveFile.FileType != EnumFileType.EFTDRIVE)
                ActiveFile.WDocument = retDoc;
            if (retDoc != null)
            {
                ContextItems.Add("daldaTia.SelectedWObject", retDoc);
            }

            if (createdFileHandler)
            {
                (ActiveFile as IWAddinFileCache)?.Dispose();
            }
            Log.TraceExit();
            // Returns 0 for any status except FAILED. For example, a STOP status from the inner
            // command still returns 0.
            return (CommandExecuteStatus != EnumCommandExecuteStatus.EWCEFAILED) ? 0 : -1;
        }

        #endregion

        #region IWAddinFileHandler Interface
        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; } 
        #endregion

        /// <summary>
        /// Declares "daldaTia.Local.FileFullName" as accepted and "daldaTia.SelectedWObject" as
        /// returned, matching what Execute reads and adds.
        /// </summary>
        private void InitContextItemsHelper()
        {
            if (AcceptedContextItems == null) AcceptedContextItems = new ArrayList();
            AcceptedContextItems.Add("daldaTia.Local.FileFullName");
            
            if (ReturnedContextItems == null)
            {
                ReturnedContextItems = new ArrayList();
            }
            ReturnedContextItems.Add("daldaTia.SelectedWObject");

        }
    }
}
