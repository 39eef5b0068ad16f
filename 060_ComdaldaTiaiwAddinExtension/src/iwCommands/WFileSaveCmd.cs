using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Saves (uploads) a local file ("daldaTia.Local.FileFullName", else the document's FilePath) to its
    /// document ("daldaTia.SelectedWObject", else "daldaTia.OriginalDocument"): checked in when the
    /// document is checked out, kept locked unless "daldaTia.Save.SaveAsOption" is FileIsReadOnly; with
    /// disposition IWEnum_SaveAsNewVersion a new version is made. Out: "daldaTia.UpdatedDocument".
    /// </summary>
    public class WFileSaveCmd : WBaseCommand
    {
        public WFileSaveCmd()
        {
            Name = "daldaTia.iwCommands.WFileSaveCmd";
        }

        /// <summary>The server's current profile of the document (from conflict detection); saved over when set.</summary>
        public IWDocument ServerDocument { get; set; }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("daldaTia.UpdatedDocument");
            try
            {
                // The save dialog ("daldaTia.GetNewDocumentPath"): the local file becomes a virtual new
                // document in the destination folder the user picks in the save form (without UI:
                // "DestinationObject"), named as given there (without UI: "daldaTia.Save.FileName").
                // Out: "daldaTia.Save.VirtualDocument" for the import.
                bool showForm = IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null;
                if (ContextItems.ObjectByName("daldaTia.GetNewDocumentPath") is bool askPath && askPath
                    && (showForm || ContextItems.ObjectByName("DestinationObject") is IWFolder))
                {
                    string localFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                    if (string.IsNullOrEmpty(localFile) || !File.Exists(localFile))
                        throw new FileNotFoundException("no local file to save", localFile);
                    var destination = ContextItems.ObjectByName("DestinationObject") as IWFolder;
                    string name = ContextItems.ObjectByName("daldaTia.Save.FileName") as string ?? Path.GetFileNameWithoutExtension(localFile);
                    if (showForm)
                    {
                        IWDaldaTiaServer server = WServerMgr.Instance.PreferredServer;
                        if (SnapConnect(ref server) != 0) // connects on demand; a cancelled or failed sign-in is reported there
                            return -1;
                        IfiwFileSaveForm form = global::iwForms.iwFileSaveForm.CreateInstance(server);
                        try
                        {
                            form.SavedFileName = name;
                            destination = form.ShowForm() == System.Windows.Forms.DialogResult.OK ? (form as global::iwForms.iwFileSaveForm)?.Destination : null;
                            name = form.SavedFileName;
                        }
                        finally
                        {
                            form.DisposeForm();
                        }
                        if (destination == null)
                        {
                            CommandExecuteStatus = IWCommandExecuteStatus.iwCanceled;
                            Fire_OnCancel();
                            return -1;
                        }
                        // The import (WDocImportCmd) takes the folder and name from these.
                        ContextItems.RemoveByName("DestinationObject");
                        ContextItems.Add("DestinationObject", destination);
                        ContextItems.RemoveByName("daldaTia.Import.DocDescription");
                        ContextItems.Add("daldaTia.Import.DocDescription", name);
                    }
                    var virtualDoc = new WDocument
                    {
                        Database = destination.Database,
                        Class = ContextItems.ObjectByName("daldaTia.Import.DocClass") as string ?? "DOC",
                        DocExtension = Path.GetExtension(localFile).TrimStart('.'),
                        Description = name,
                        IsVirtual = true,
                        VersionNumber = 1, // a new document's first version, as in its VirtualID ("database!num.1")
                        // The document number reserved on the destination's server ("database!num.ver").
                        VirtualID = (WServerMgr.Instance.GetServerByID(destination.ID) ?? destination.Server)?.RestAgency?.DocumentAgent?.GetVirtualDocument(destination.Database),
                        FilePath = localFile,
                    };
                    // Saved as another type (the chosen one of "daldaTia.Browse.FilterType.Extensions", e.g. a PDF):
                    // a new file of that type beside the local file.
                    if (ContextItems.ObjectByName("daldaTia.Browse.FilterType.Extensions") is string[] types && types.Length > 0)
                    {
                        virtualDoc.DocExtension = types[Math.Min(types.Length - 1, Math.Max(0, Convert.ToInt32(ContextItems.ObjectByName("daldaTia.Browse.TypesIndex") ?? 0)))].TrimStart('*', '.');
                        virtualDoc.FilePath = Path.ChangeExtension(localFile, virtualDoc.DocExtension);
                    }
                    if (string.IsNullOrEmpty(virtualDoc.VirtualID))
                        throw new InvalidOperationException("no document number reserved in " + destination.Database);
                    ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
                    ContextItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);
                    CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                    object dialog = null;
                    IWEnumCallbackStatusType next = IWEnumCallbackStatusType.iwContinueCommand;
                    Fire_ExecuteSucceeded(ref dialog, ref next);
                    return 0;
                }

                var local = (ContextItems.ObjectByName("daldaTia.SelectedWObject") ?? ContextItems.ObjectByName("daldaTia.OriginalDocument")) as IWDocument;
                var doc = ServerDocument ?? local;
                string sFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string ?? local?.FilePath ?? doc?.FilePath;
                if (doc == null || string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
                    throw new ArgumentException("no document or local file to save");
                IWRestDocumentAgent agent = (WServerMgr.Instance.GetServerByID(doc.ID) ?? doc.Server)?.RestAgency?.DocumentAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + doc.ID);

                bool keepLocked = !(ContextItems.ObjectByName("daldaTia.Save.SaveAsOption") is IWEnumFileLockOption lockOption
                                    && lockOption == IWEnumFileLockOption.FileIsReadOnly);
                string comment = ContextItems.ObjectByName("daldaTia.NewVersion.Comment") as string;
                IWDocument updated;
                if (ContextItems.ObjectByName("daldaTia.Save.SaveDisposition") is IWEnumSaveDisposition disposition
                    && disposition == IWEnumSaveDisposition.IWEnum_SaveAsNewVersion)
                    updated = agent.CreateNewVersion(doc, sFile, comment, keepLocked);
                else if (doc.IsCheckedOut)
                    updated = agent.CheckinDocument(doc, sFile, comment, keepLocked);
                else
                    throw new InvalidOperationException(doc.ID + " is not checked out, it can't be saved over");
                if (updated == null)
                    throw new InvalidOperationException("the server did not take " + Path.GetFileName(sFile) + " for " + doc.ID);

                ContextItems.Add("daldaTia.UpdatedDocument", updated);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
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
