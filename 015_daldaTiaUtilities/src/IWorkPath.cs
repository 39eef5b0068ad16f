using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Static wrapper for the temp path, because static framework calls cannot be replaced in
    /// tests.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class IWorkPath
    {
        /// <summary>Creates an empty temporary file and returns its path.</summary>
        public static readonly Func<string> GetTempFileName = () => Path.GetTempFileName();

        // Getting around the mockableabs issue not being able to mock this call.
        public static readonly Func<string> GetTempPath = () =>
        {
            return Path.GetTempPath();
        };
    }
}
