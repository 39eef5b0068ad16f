/*
 * Runs a callback through a dispatcher's Invoke, behind a replaceable interface.
 */
using System;
using System.Windows.Threading;

namespace daldaTia.Utilities
{
    public interface IfIWorkDispatcher
    {
        void Invoke(Action callback);
    }
}
