namespace daldaTia.iwBrowser
{
    /// <summary>
    /// A script value of the page as the pane hands it to its callers (WJSValue wraps the browser's).
    /// </summary>
    public interface IJSValue
    {
        bool IsObject();
        bool IsFunction();
        IJSValue GetProperty(string name);
        DotNetBrowser.Script.JSObject ToJSObject();
        void Invoke(IJSValue obj, string param);
    }
}
