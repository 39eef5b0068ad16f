/*
 * Exposes the machine name, the user name, special folder paths and environment variable expansion
 * from System.Environment as delegates; UserName and GetFolderPath are settable properties, while
 * MachineName and ExpandEnvironmentVariables are readonly fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkEnvironment
    {
        public static readonly Func<string> MachineName = () =>
        {
            return Environment.MachineName;
        };

        public static Func<string> UserName { get; set; } = () =>
        {
            return Environment.UserName;
        };

        public static Func<Environment.SpecialFolder, string> GetFolderPath { get; set; } = (folder) =>
        {
            // A folder that does not exist on this system gives an empty string.
            return Environment.GetFolderPath(folder);
        };

        public static readonly Func<string, string> ExpandEnvironmentVariables = (envName) =>
        {
            // Each %NAME% token is replaced by the variable's value; names that are not defined
            // are left as written.
            return Environment.ExpandEnvironmentVariables(envName);
        };
    }
}
