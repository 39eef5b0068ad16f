/*
 * Declares a COM-visible list of server names with a settable current server. TryGetServerByName
 * takes an untyped token and returns a bool, handing back the IWFormServer through an out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("3759C757-937F-48D6-89DD-D921F51B49C2")]
    public interface IWFormServerList
    {
        /// <summary>
        /// Get server name list.
        /// </summary>
        string [] servers { get; }
        string current_server { get; set; }
        bool TryGetServerByName(string name, object token, out IWFormServer server);
    }
}
