/*
 * Event delegate passing WorkSiteDocumentOpenCallback, with a file name and writable Cancel; not
 * COM-visible.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void DocumentBeforeOpenCallbackHandler(object sender, WorkSiteDocumentOpenCallback e);
}
