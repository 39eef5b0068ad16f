/*
 * Registry of per-server connectivity checkers: RegisterServer returns an IWServerConnectivity for
 * a server and a port that defaults to 0, and DeregisterServer removes a server by name.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWServersConnectivity : IDisposable
    {
        IWServerConnectivity RegisterServer(string server, int port = 0);
        bool DeregisterServer(string server);
        IWOptions WOptions { set; }
    }
}
