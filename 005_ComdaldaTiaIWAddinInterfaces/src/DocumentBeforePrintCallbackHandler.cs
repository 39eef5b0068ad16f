/*
 * Event delegate passing a WorkSiteDocumentCallback with the file and options; kept out of COM.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void DocumentBeforePrintCallbackHandler(object sender, WorkSiteDocumentCallback e);
}
