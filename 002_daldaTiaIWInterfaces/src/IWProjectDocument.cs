using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// MS Project document state; the wrapper is disposed by the proxy that holds it.
    /// </summary>
    public interface IWProjectDocument : IDisposable
    {
    }
}
