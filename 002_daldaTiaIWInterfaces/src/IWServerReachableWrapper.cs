/*
 * Disposable reachability check for a URL and port. IsServerReachable tests it, SetReachable takes
 * a value directly, and ServerStatusChanged signals changes.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWServerReachableWrapper : IDisposable
    {
        string Url { get; set; }
        int Port { get; set; }

        bool IsServerReachable();
        int LastReachableStatus { get; }
        void SetReachable(Boolean value);
        event EventHandler ServerStatusChanged;
    }
}
