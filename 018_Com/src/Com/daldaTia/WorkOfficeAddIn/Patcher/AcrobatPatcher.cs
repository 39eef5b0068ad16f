using System;
using System.IO;
using System.Collections;
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>
    /// Supplies the save-as type list and save routine used for Acrobat documents, where saving as
    /// PDF copies the original file instead of converting it.
    /// </summary>
    class AcrobatPatcher
    {
        /// <summary>
        /// This function returns the file formats that can be used as SaveAs file format.
        /// </summary>
        /// <param name="oApp">Application object.</param>
        /// <param name="FileFullName">Full Name of the document file.</param>
        /// <param name="extensions">File format extensions.</param>
        internal static ArrayList GetDocumentSaveAsTypes(object oApp, string FileFullName, ref string[] extensions, ref int lSaveAsTypesIndex, ref bool bEnableSaveAsType)
        {
            Log.TraceEnter();

            // Only one save-as type is offered, so index 0 is the sole valid selection.
            lSaveAsTypesIndex = 0;

            // assume 'SaveAs' is enabled.
            bEnableSaveAsType = true;

            ArrayList types = new ArrayList();

            // file format extension list returned for the save-as types.
            extensions = new String[]{"pdf"};

            // Adobe PDF (*.pdf)
            types.Add(String.Format("{0}@{1}", LocalizableResources.ADOBE_PDF, 0));

            Log.TraceExit();
            return types;
        }

        internal static bool SaveDocumentWatchFormatInstalled(
            object oApp, object objDocument, String newFileName, int fileFormat)
        {
            Log.TraceEnter();

            // copy existing original file to the new file.
            if (objDocument != null)
            {
                // The document is expected to be its file path; any other object type gives null
                // and nothing is copied.
                string activeDocName = objDocument as String;
                if (!String.IsNullOrEmpty(activeDocName) && FileUtil.FileExists(activeDocName) == FileUtil.FileExistResult.fileExisted)
                {
                    // Overwrites an existing target file; true is still returned when no copy was
                    // made.
                    File.Copy(activeDocName, newFileName, true);
                }
            }

            Log.TraceExit();
            return true;
        }

    }
}
