/*
 * Base class for commands that create a new OneNote item in the destination folder held in the
 * WContext item "DestinationObject". Update enables the command only when that object is a valid
 * folder the user may import into. Execute repeats the same checks but throws instead, and its
 * catch turns any throw into a log entry. Execute then passes the normalized file type and an
 * integration flag through WContext to the "PelveVioExt.OpenNewFileCmd" command, removes them
 * afterwards and reads back the "ImportedDocument" item. The extension of that imported document
 * chooses the fileshare or the OneDrive opening path.
 */
using daldaTia.Utilities;
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public abstract class NewOneNoteCmdImpl : CoAuthorCommandImpl
    {
        #region " Constructor "
        protected NewOneNoteCmdImpl()
        {
        }
        #endregion " Constructor "

        #region " Methods "
        public override void Update()
        {
            // Starts disabled, so any early return or exception below leaves the command
            // unavailable.
            Status = WorkCommandStatus.Disabled;
            try
            {
                // validate destination folder 
                IfIWorkFolder iwFolder = IWorkFolder.CreateInstance(WContext.Item("DestinationObject"));
                if (!(iwFolder as IfIWorkObject).IsOK)
                {
                    // current object is not iWorkFolder
                    return;
                }
                if (!iwFolder.CanImportDocument)
                {
                    // insert is not allowed for the user on this folder
                    return;
                }
                Status = WorkCommandStatus.Enabled;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// Shows the wait cursor without blocking, checks the document out to OneDrive and then
        /// opens it. The cursor is hidden here only if both calls return; when called from Execute,
        /// a failure goes to Execute's catch, which hides it.
        /// </summary>
        protected void CoAuthorOpen(IfIWorkDocument iwDoc)
        {
            CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_ONENOTEOPEN);
            IfOneDriveDocument testDoc = OneNoteOneDriveDocument.CreateInstance(iwDoc) as IfOneDriveDocument;
            testDoc.Checkout();
            testDoc.Open();
            CoAuthorWaitCursor.Hide();
        }

        protected void Execute(string fileType)
        {
            try
            {
                // initialize winform compontent with localizable resources
                ResourceInitializer.SetThreadLocale();

                // validate destination folder 
                IfIWorkFolder iwFolder = IWorkFolder.CreateInstance(WContext.Item("DestinationObject"));
                if (!(iwFolder as IfIWorkObject).IsOK)
                {
                    throw new InvalidCastException("missing destination object context item");
                }
                if (!iwFolder.CanImportDocument)
                {
                    throw new InvalidOperationException("operation is not allowed");
                }

                // Example: "onepkg" becomes ".onepkg", while ".ONE" is kept unchanged.
                if(!fileType.StartsWith("."))
                {
                    fileType = fileType.Insert(0, ".");
                }

                WContext.Set("pelveVioExt.NewApplicationFileType", fileType);
                WContext.Set("PelveVioExt.Integration", true);
                // reset output object
                WContext.Remove("ImportedDocument");

                ExecuteCommand("PelveVioExt.OpenNewFileCmd", WContext);
                // The request items are removed after the call so they do not linger in the shared
                // context; "ImportedDocument" is kept because it is read next.
                WContext.Remove("pelveVioExt.NewApplicationFileType");
                WContext.Remove("PelveVioExt.Integration");

                // validate imported document
                Object objDoc = WContext.Item("ImportedDocument");
                // A null item means no document was created, and the method ends without opening
                // anything.
                if (objDoc != null)
                {
                    IfIWorkDocument iwDoc = IWorkObjectFactory.CreateWorkDocument(objDoc);
                    switch (CoauthorDocument.GetSchema(iwDoc.FileExtension))
                    {
                        case CoauthorDocument.Schema.FileShare:
                            FileshareOpen(iwDoc);
                            break;
                        case CoauthorDocument.Schema.OneDrive:
                            CoAuthorOpen(iwDoc);
                            break;

                        default:
                            // Any other schema throws, and the catch below logs it.
                            throw new InvalidOperationException($"coauthoring schema not supported by new OneNote command");
                    }
                }
            }
            catch (Exception ex)
            {
                // Hides the wait cursor that CoAuthorOpen may have shown before it failed.
                CoAuthorWaitCursor.Hide();
                IWorkLogger.Error(ex);
            }
            finally
            {
                // reset thread local for winform componets
                ResourceInitializer.RestoreThreadLocale();
            }
        }

        private void FileshareOpen(IfIWorkDocument iwDoc)
        {
        }
        #endregion " Methods "
    }
}
