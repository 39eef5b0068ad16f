using System;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Saves a local file ("daldaTia.Local.FileFullName") offline: copies it into the local document
    /// folder (SysWorkFolder.DocumentRoot) as a virtual document with a profile: a new offline
    /// version ("offline!N.0") of the document "daldaTia.SelectedWObject" when the disposition
    /// ("daldaTia.Save.SaveDisposition") asks for a new version, else a new offline document
    /// ("offline!0.0"). Out: "daldaTia.Save.VirtualDocument" and ExecuteSucceeded.
    /// </summary>
    public class WPortableFileSaveCmd : WBaseCommand
    {
        public WPortableFileSaveCmd()
        {
            Name = "daldaTia.iwCommands.WPortableFileSaveCmd";
        }

        public override long Execute()
        {
            base.Execute();
            object ui = null;
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
            try
            {
                string source = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                var original = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWDocument;
                source = string.IsNullOrEmpty(source) ? original?.FilePath : source;
                if (string.IsNullOrEmpty(source) || !File.Exists(source))
                    throw new FileNotFoundException("no local file to save offline", source);
                bool newVersion = original != null && !original.IsVirtual
                                  && ContextItems.ObjectByName("daldaTia.Save.SaveDisposition") is IWEnumSaveDisposition d
                                  && d == IWEnumSaveDisposition.isdNewVersion;

                var doc = new WDocument
                {
                    Database = WConstants.Commands.PORTABLE_ID_DATABASE,
                    DocExtension = Path.GetExtension(source).TrimStart('.'),
                    Description = Path.GetFileNameWithoutExtension(source),
                    IsVirtual = true,
                    VirtualID = newVersion ? WConstants.Commands.PORTABLE_ID_NEW_ROOT + original.DocNum + ".0" : WConstants.Commands.PORTABLE_ID_NEW_DOCUMENT,
                };
                string folder = SysWorkFolder.DocumentRoot;
                Directory.CreateDirectory(folder);
                string target = Path.Combine(folder, Path.GetFileName(source));
                if (!string.Equals(Path.GetFullPath(target), Path.GetFullPath(source), StringComparison.OrdinalIgnoreCase))
                {
                    for (int i = 1; File.Exists(target); i++)
                        target = Path.Combine(folder, doc.Description + " (" + i + ")" + Path.GetExtension(source));
                    File.Copy(source, target);
                }
                doc.FilePath = target;
                WDocProfileManager.WriteDocumentProfile(doc, target);

                ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
                ContextItems.Add("daldaTia.Save.VirtualDocument", doc);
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
    }
}
