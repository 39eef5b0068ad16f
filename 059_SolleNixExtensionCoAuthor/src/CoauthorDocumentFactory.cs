/*
 * Wraps a working document in the co-authoring document type for the configured engine. A null or
 * not-OK input throws to the caller. Any later failure is logged, shown to the user and returned
 * as null.
 */
using daldaTia.Utilities;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
    public static class CoauthorDocumentFactory
    {
        public static Func<IfIWorkDocument, CoauthorDocument> NewDocument { get; set; } = (iwDoc) =>
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => iwDoc);

            // This check sits outside the try block. Its ArgumentNullException, which is also
            // raised for a non-null document whose IsOK is false, therefore reaches the caller
            // rather than the error dialog.
            if (iwDoc == null || iwDoc.IsOK == false)
            {
                throw new ArgumentNullException("iwDoc");
            }

            CoauthorDocument document = null;
            try
            {
                // This exception is caught below, so an unsupported file type produces a message
                // and a null result.
                if (OfficeInspector.GetFileFormat(iwDoc.FileExtension) == OfficeInspector.FileFormat.Other)
                {
                    throw new ArgumentOutOfRangeException(LocalizableResources.IDS_ERROR_TYPENOTSUPPORTED);
                }

                switch (CoAuthorConfigure.GetCoAuthoringEngine())
                {
                    case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline:
                        {
                            document = OneDriveDocument.CreateInstance(iwDoc) as CoauthorDocument;
                            break;
                        }
                    case CoAuthorConfigure.CoAuthoringEngine.OneDriveOnPremise:
                        {
                            document = OneDriveOnPremDocument.CreateInstance(iwDoc) as CoauthorDocument;
                            break;
                        }
                }

                // Catches three cases: an engine with no matching case leaves document null, the
                // as cast gives null when the instance is not a CoauthorDocument, and the instance
                // can report itself as not OK.
                if (document == null || document.IsOK == false)
                {
                    throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                // %1 becomes the checkout file name, and the exception message is shown alongside
                // it.
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_ONEDRIVEDOCUMENT.Replace("%1", iwDoc.CoAuthorCheckoutFileName), LocalizableResources.IDS_PRODUCT, ex.Message);
                document = null;
            }

            IWorkLogger.CallReturn(document);
            return document;
        };
    }
}
