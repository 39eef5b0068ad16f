/*
 * Event delegate passing WorkSiteDocumentAutoVersioningCallback, whose public FileName and Cancel
 * fields are writable; not COM-visible.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void DocumentBeforeAutoVersioningCallbackHandler(object sender,
        WorkSiteDocumentAutoVersioningCallback e);
}
