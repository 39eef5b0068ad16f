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
        // Getting around the mockableabs issue not being able to mock this call.
        public static readonly Func<string> GetTempPath = () =>
        {
            return Path.GetTempPath();
        };
    }
}
