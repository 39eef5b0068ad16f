using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Files an e-mail saved as a file ("daldaTia.Import.FileName") into a server folder
    /// ("DestinationObject"), with the profile the context carries (description as the document name, message id, e-mail custom
    /// fields, author, privacy). Out: "ImportedDocument" (the new document), and on failure
    /// "LastReturnCode" and "XRateLimit" (seconds the server asks to wait) and ExecuteFailed.
    /// </summary>
    public class WEmailImportCmd : WBaseCommand
    {
        /// <summary>The document class e-mails are filed with when the context names none.</summary>
        public const string DEFAULT_EMAIL_CLASS = "EMAIL";

        private static readonly (string Key, WSProfileAttributeID Attribute)[] s_profileItems =
        {
            ("daldaTia.Import.DocDescription", WSProfileAttributeID.wsName),
            ("daldaTia.Import.MessageID", WSProfileAttributeID.wsInternetMessageId),
            ("daldaTia.Import.Custom13", WSProfileAttributeID.imProfileCustom13),
            ("daldaTia.Import.Custom14", WSProfileAttributeID.imProfileCustom14),
            ("daldaTia.Import.Custom15", WSProfileAttributeID.imProfileCustom15),
            ("daldaTia.Import.Custom16", WSProfileAttributeID.imProfileCustom16),
            ("daldaTia.Import.Custom21", WSProfileAttributeID.imProfileCustom21),
            ("daldaTia.Import.Custom22", WSProfileAttributeID.imProfileCustom22),
            ("daldaTia.Import.Custom25", WSProfileAttributeID.imProfileCustom25),
            ("daldaTia.Import.HasAttachment", WSProfileAttributeID.imProfileHasAttachment),
        };

        public WEmailImportCmd()
        {
            Name = "daldaTia.iwCommands.WEmailImportCmd";
        }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("ImportedDocument");
            IWRestEmailAgent agent = null;
            try
            {
                string sFile = ContextItems.ObjectByName("daldaTia.Import.FileName") as string;
                var folder = ContextItems.ObjectByName("DestinationObject") as IWFolder;
                if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile) || folder == null)
                    throw new ArgumentException("no e-mail file or destination folder to file it to");

                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(folder.ID) ?? folder.Server;
                agent = server?.RestAgency?.EmailAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + folder.ID);

                IWDocument newDoc = agent.UploadEmail(folder, CreateProfile(folder, sFile), sFile);
                SetReturnCodes(agent);
                if (newDoc == null)
                    throw new InvalidOperationException("the server did not take the e-mail " + Path.GetFileName(sFile));

                ContextItems.Add("ImportedDocument", newDoc);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                return 0;
            }
            catch (Exception ex)
            {
                if (agent != null)
                    SetReturnCodes(agent);
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }

        private IWDocument CreateProfile(IWFolder folder, string sFile)
        {
            var profile = ContextItems.ObjectByName("daldaTia.Import.CustomProfile") as WDocument ?? new WDocument();
            profile.Database = folder.Database;
            if (string.IsNullOrEmpty(profile.Class))
                profile.Class = ContextItems.ObjectByName("daldaTia.Import.DocClass") as string ?? DEFAULT_EMAIL_CLASS;
            if (string.IsNullOrEmpty(profile.Type))
                profile.Type = Path.GetExtension(sFile).TrimStart('.').ToUpperInvariant();
            foreach (var item in s_profileItems)
            {
                object value = ContextItems.ObjectByName(item.Key);
                if (value != null)
                    profile.SetAttributeByID(item.Attribute, value);
            }
            object author = ContextItems.ObjectByName("daldaTia.Import.DocAuthor");
            string sAuthor = (author as IWUser)?.user_id ?? author as string;
            if (!string.IsNullOrEmpty(sAuthor))
                profile.Author = sAuthor;
            if (ContextItems.ObjectByName("daldaTia.FileAsPrivate") is bool bPrivate && bPrivate)
                profile.SetAttributeByID(WSProfileAttributeID.imProfileDefaultSecurity, "private");
            return profile;
        }

        private void SetReturnCodes(IWRestEmailAgent agent)
        {
            if (agent is WRestAgentBase restAgent)
            {
                ContextItems.RemoveByName("LastReturnCode");
                ContextItems.RemoveByName("XRateLimit");
                ContextItems.Add("LastReturnCode", restAgent.LastReturnCode);
                ContextItems.Add("XRateLimit", restAgent.XRateLimit);
            }
        }
    }
}
