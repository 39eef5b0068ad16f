/*
 * Describes a disposable web control that can show HTML text or load a page from a base URL, a
 * route path and a token.
 */
using System;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public interface IWDocWebControl: IDisposable
    {
        string LoginUserId { set; get; }
        string CustomerId { set; get; }
        bool PatchKeyboardFocus { set; get; }

        void NavigateToString(string htmlToShow);
        void InitDocumentUrl(string urlBasePath, string routeUrlPath, object token);
    }
}
