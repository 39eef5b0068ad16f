using System.Windows.Forms;
namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Preloaded browser checkout info returned by WorkWeb when requested.
    /// </summary>
    public interface IWPreloadedBrowserCheckout
    {
        /// <summary>
        /// The preloaded browswer control.
        /// </summary>
        IWBrowserControl BrowserControl { get; }
        /// <summary>
        /// Preloaded url.
        /// </summary>
        string PreloadedUrl { get; }
        /// <summary>
        /// Preloaded token.
        /// </summary>
        object PreloadedToken { get; }
    }
}
