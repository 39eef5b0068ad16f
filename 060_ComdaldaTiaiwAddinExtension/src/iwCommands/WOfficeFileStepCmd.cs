using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// The Office step on the local file ("daldaTia.Local.FileFullName", else its FilePath) of a
    /// document ("daldaTia.SelectedWObject"), shared by WUpdateFooterCmd and WRemoveSmartDocumentTagCmd.
    /// The command fetches the document's current profile from its server (with no document given,
    /// the preferred server stands for it), opens the file in its running Office application
    /// ("IntegratedApplication", else the one of the file's type) through the document wrappers,
    /// does the step and closes the file saving it (a file that was open already stays open, unsaved).
    /// </summary>
    public abstract class WOfficeFileStepCmd : WEditActionCmd
    {
        /// <summary>What the step does, as in "can't {Step} in file".</summary>
        protected abstract string Step { get; }

        /// <summary>Does the step on the opened document; profile is null when no document was given.</summary>
        protected abstract bool DoStep(IWOfficeDocument officeDoc, IWDocument profile, IWDaldaTiaServer server);

        public override long Execute()
        {
            base.Execute();
            object ui = null;
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
            try
            {
                var doc = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWDocument;
                string sFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string ?? doc?.FilePath;
                if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
                    throw new ArgumentException("no local file to " + Step);
                IWDaldaTiaServer server = doc == null ? WServerMgr.Instance.PreferredServer : WServerMgr.Instance.GetServerByID(doc.ID) ?? doc.Server;
                IWDocument profile = doc == null ? null : server?.RestAgency?.DocumentAgent?.GetDocumentProfile(doc);
                if (doc != null && profile == null)
                    throw new InvalidOperationException("no profile of " + doc.ID + " from its server");
                sFile = Path.GetFullPath(sFile);
                var app = ContextItems.ObjectByName("IntegratedApplication") as IWOfficeApplication
                          ?? WIntegratedAppFactory.CreateOfficeApplicationByName(AppName(sFile), false);
                if (app == null)
                    throw new NotSupportedException("no Office application to " + Step + " in " + Path.GetFileName(sFile));
                bool wasOpen = app.IsFileOpened(sFile, true, out _);
                if (!wasOpen && !app.OpenDocument(sFile))
                    throw new IOException("can't open " + sFile);
                using (IWOfficeDocument officeDoc = app.GetOfficeDocument(sFile, true))
                {
                    if (officeDoc == null || !DoStep(officeDoc, profile, server))
                        throw new InvalidOperationException("can't " + Step + " in " + Path.GetFileName(sFile));
                    officeDoc.Saved = false;
                    if (!wasOpen)
                        officeDoc.Close(false);
                }
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }

        /// <summary>The Office application name of the file's type, as WIntegratedAppFactory knows it.</summary>
        private static string AppName(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext.StartsWith(".doc") || ext.StartsWith(".dot") || ext == ".rtf" ? "word"
                : ext.StartsWith(".xl") ? "excel"
                : ext.StartsWith(".pp") || ext.StartsWith(".pot") ? "powerpoint"
                : ext.StartsWith(".vs") ? "visio"
                : ext.StartsWith(".mp") ? "project" : ext;
        }
    }
}
