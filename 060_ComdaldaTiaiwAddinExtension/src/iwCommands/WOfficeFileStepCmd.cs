using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// The Office step on the local file ("daldaTia.Local.FileFullName", else its FilePath) of a
    /// document ("daldaTia.SelectedWObject"), shared by WUpdateFooterCmd and WRemoveSmartDocumentTagCmd.
    /// That step is not joined to the Office document wrappers (045) yet: the command fetches the
    /// document's current profile from its server and checks the local file, then logs that the
    /// Office step was not done and fails (ExecuteFailed).
    /// </summary>
    public abstract class WOfficeFileStepCmd : WEditActionCmd
    {
        /// <summary>What the step does, as in "can't {Step} in file".</summary>
        protected abstract string Step { get; }

        public override long Execute()
        {
            base.Execute();
            try
            {
                var doc = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWDocument;
                string sFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string ?? doc?.FilePath;
                if (doc == null || string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
                    throw new ArgumentException("no document or local file to " + Step);
                IWRestDocumentAgent agent = (WServerMgr.Instance.GetServerByID(doc.ID) ?? doc.Server)?.RestAgency?.DocumentAgent;
                IWDocument profile = agent?.GetDocumentProfile(doc);
                if (profile == null)
                    throw new InvalidOperationException("no profile of " + doc.ID + " from its server");
                Log.Warn(GetType().Name + ": " + sFile + " (" + profile.ID + ") left as it is, the Office step is not joined");
                throw new NotSupportedException("can't " + Step + " in " + Path.GetFileName(sFile) + " without the Office part");
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }
    }
}
