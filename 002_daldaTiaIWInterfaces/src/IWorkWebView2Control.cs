using System.Threading.Tasks;

namespace daldaTia.IWInterfaces
{
    //This acts as an intermediary and also enables the reuse of code in daldaTia LTS & CTS WorkPane plugins.
    public interface IWorkWebView2Control
    {
        /// <summary>
        /// Returns the HTML of the current page.
        /// </summary>
        System.Threading.Tasks.Task<string> GetDocumentHtmlAsync();
    }
}
