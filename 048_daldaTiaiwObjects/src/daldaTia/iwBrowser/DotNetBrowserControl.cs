/*
 * A class with only an empty constructor; it holds no state or behaviour.
 */
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Design;

namespace daldaTia.iwBrowser
{
    public class DotNetBrowserControl
    {
        public DotNetBrowserControl()
        {
        }
    }
}
