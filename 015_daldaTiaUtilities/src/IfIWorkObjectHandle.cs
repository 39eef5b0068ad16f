using System;
using System.Runtime.Remoting;

namespace daldaTia.Utilities
{
    /// <summary>
    /// workaround to make it possible to get to the unwrapped object remotely
    /// </summary>
    public interface IfIWorkObjectHandle
    {
        ObjectHandle Object { get; }
        Object Unwrap();
    }
}
