/*
 * Event delegate for the save-as options point, passing a WorkSiteDocumentCallback; kept out of
 * COM.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void DocumentBeforeSaveAsOptionsCallbackHandler(object sender, WorkSiteDocumentCallback e);
}
