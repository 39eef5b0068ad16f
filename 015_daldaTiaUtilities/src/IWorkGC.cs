/*
 * Exposes GC.SuppressFinalize as a readonly delegate that stops the runtime from running an
 * object's finalizer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Policy;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkGC
    {
        public static readonly System.Action<object> SuppressFinalize = ( obj ) => System.GC.SuppressFinalize( obj );
    }
}
