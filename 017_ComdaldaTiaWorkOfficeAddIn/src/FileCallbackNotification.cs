/*
 * Declares internal delegate signatures for UI-update events and for file open and close
 * callbacks.
 */
namespace Com.daldaTia.WorkOfficeAddIn
{
    internal delegate void OnUpdateUIHandler(object sender, OfficeUIEventArgs e);
    /// <summary>
    /// Close and open handlers share one signature but stay separate types, so they cannot be
    /// swapped.
    /// </summary>
    internal delegate void OnOfficeFileCloseHandler(object sender, OfficeDocumentCallbackEventArgs e);
    internal delegate void OnOfficeFileOpenHandler(object sender, OfficeDocumentCallbackEventArgs e);
}
