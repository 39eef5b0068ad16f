/*
 * Edit Profile command exposed to COM, with its menu text, image and tips set in the constructor.
 * Enabled allows it only for an active file backed by an online document in a supported Office
 * add-in, with the server not offline and the active document visible. Visio skips the document
 * and connection checks. ConnectionMode derives its state from the cached document's server or the
 * preferred server.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.Common.Properties;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DB8155E2-EF11-4e88-808b-985FF2887C0D")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinEditProfile")]
    [ComVisible(true)]
    public class WAddinEditProfile : WAddinBaseCommand, IWAddinFileHandler
    {
        private readonly MiscUtil _miscUtil;

        public WAddinEditProfile()
        {
            _miscUtil = new MiscUtil();

            Name = "Com.daldaTia.iwAddinExtension.WAddinEditProfile";
            CommandType = IWCommandType.WIN32_COMMAND;
            MenuText = LocalizableResources.Jaldenex_WorkSiteEditProfile;
            ImageName = "dispdoc.bmp";
            IsUIVisible = true;
            Label = LocalizableResources.LABEL_EDITPROFILE;
            Screentip = "";
            Description = Supertip = LocalizableResources.SUPERTIP_EDITPROFILE;
            //-- Attempt file open to determine the prompts.
            AttemptFileOperation = IWEnumAttemptFileOperation.FOT_DOOPEN;
        }

        /// <summary>
        /// The order matters. Visio returns true before the document, add-in, connection and base
        /// checks, and base.Enabled is consulted only after every other check passes.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (ActiveFile == null)
                    return false;
                //-- Check if the active editor application is supported by Edit Profile
                if (string.IsNullOrEmpty(ApplicationName))
                    return false;
                //-- skip checking of the WDocument, if the active application is visio.
                if (ApplicationName.ToLowerInvariant().Contains("visio"))
                {
                    return true;
                }
                //-- first, we need to ensure we have an active document
                if (ActiveFile is IWAddinFileCache filecache)
                {
                    // An offline virtual document does not count as an active document.
                    if (filecache.CachedWDocument == null || filecache.CachedWDocument.IsOfflineVirtual)
                        return false;
                }
                else if (ActiveFile.WDocument == null || ActiveFile.WDocument.IsOfflineVirtual)
                    return false;
                //-- Check if it is a supported office application and if so, then check
                //-- if we are connected we are not in offline mode
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                    return false;

                if (ConnectionMode == IWEnumConnectionMode.OFFLINE_MODE_ENABLED)
                    return false;

                if (IntegratedApplication is IWOfficeApplication officeApp)
                {
                    var activeDoc = officeApp.ActiveDocument;
                    // A hidden active document disables the command.
                    if (activeDoc != null && !activeDoc.IsVisible)
                            return false;
                }

                return base.Enabled;
            }
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Precedence is connected, then login cancelled, then unreachable. Example: a server that
        /// is not connected and not cancelled but marked NotReachable gives OFFLINE_MODE_ENABLED,
        /// which Enabled treats as disabled. Otherwise the base mode applies.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // Falls back to the preferred server when the active file is not cached or its
                // cached document has no server.
                var server = (ActiveFile as IWAddinFileCache)?.CachedWDocument?.Server ?? WServerMgr.Instance.PreferredServer;

                if (server != null && server.Connected)
                    return IWEnumConnectionMode.CONNECTED;

                if (server != null && server.LoginCanceled)
                    return IWEnumConnectionMode.LOGIN_CANCELLED;

                if (server != null && server.LastReachableStatus == IWServerReachableStatus.NotReachable)
                    return IWEnumConnectionMode.OFFLINE_MODE_ENABLED;

                return base.ConnectionMode;
            }
        }
    }
}
