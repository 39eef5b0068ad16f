/*
 * Contract for a header control that shows the application name, version and logo, with Release to
 * free it.
 */
using System.Drawing;

namespace telveTo
{
    public interface IWUserControlNameVersion
    {
        //UI information
        string AppName { get; set; }
        string AppVersion { get; set; }
        /// <summary>
        /// Typed as object, so each implementation decides what logo form it accepts.
        /// </summary>
        object Logo { get; set; }
        Font AppNameFont { get; set; }
        void Release();
    }
}
