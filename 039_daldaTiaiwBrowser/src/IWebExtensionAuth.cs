using System.Runtime.InteropServices;

namespace Com.daldaTia.iwSingleton
{
    /// <summary>
    /// The COM interface of the sign-in component's web extension authorization (created by CLSID
    /// 3A7594F9-B632-4F89-9F5F-0307CD8307F9): given the authorize request, it signs in and returns
    /// the address to go on to. The component is outside the tree; where it is not registered, the
    /// pane keeps the original address.
    /// </summary>
    [ComVisible(true)]
    public interface IWebExtensionAuth
    {
        string RequestUrl { get; set; }
        string AppCookie { get; set; }
        string Execute(int processId);
    }
}
