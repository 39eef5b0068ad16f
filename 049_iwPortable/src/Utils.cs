/*
 * Builds a portable document record for a path when WDocumentManager.IsWorkSiteDocument accepts
 * it, passing along the document it supplies and the containing directory.
 */
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace iwPortable
{
    public static class Utils
    {
        public static bool getIWPortableDocument(string filepath, DirectoryInfo di, out iwPortableDocument pDoc)
        {
            Log.TraceEnter();

            IWDocument iwDoc = null;
            pDoc = null;
            bool isDocument = WDocumentManager.IsWorkSiteDocument(filepath, out iwDoc);
            if (isDocument)
            {
                pDoc = new iwPortableDocument(iwDoc, filepath, di);
            }

            Log.TraceExit();
            // True only when a record was built; otherwise pDoc is left null.
            return pDoc != null;
        }
    }
}
