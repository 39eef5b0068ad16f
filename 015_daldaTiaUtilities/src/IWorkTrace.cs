using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Encapsulate trace functions provided by .Net library.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class IWorkTrace
    {
        /// <summary>
        /// System.Diagnostics.Trace.Write
        /// </summary>
        public static readonly System.Action<string> Write = message => Trace.Write(message);

        /// <summary>
        /// System.Diagnostics.Trace.WriteLine
        /// </summary>
        public static readonly System.Action<string> WriteLine = message => Trace.WriteLine(message);
    }
}
