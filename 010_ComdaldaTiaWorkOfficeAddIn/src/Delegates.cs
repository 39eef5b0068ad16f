/*
 * Declares the delegate types for Office document events (opened, updated, closed, saved as,
 * before close and deleted), for command and UI update notifications, and for a window procedure
 * callback.
 */
using System;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public delegate void OnOfficeFileClosedHandler(object sender, OfficeDocumentCallbackEventArgs e);
    public delegate void OnUpdateCommandUIHandler(object sender, System.EventArgs e);
    public delegate void OnOfficeFileOpenedHandler(object sender, OfficeDocumentCallbackEventArgs e);
    public delegate void OnOfficeFileUpdatedHandler(object sender, OfficeDocumentCallbackEventArgs e);
    public delegate void OnCommandFiredHandler(object sender, CommandIDArgs e);
    public delegate void DocumentAfterSaveAsEventHandler(object sender, PostFileSaveEventArgs args);
    public delegate void DocumentBeforeCloseEventHandler(object sender, FileBeforeCloseEventArgs args);
    public delegate void DocumentDeletedEventHandler(object sender, FileDeletedEventArgs args);
    /// <summary>
    /// Matches the Win32 window procedure signature: a window handle, a message number, two message
    /// parameters and a pointer-sized result.
    /// </summary>
    public delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
}
