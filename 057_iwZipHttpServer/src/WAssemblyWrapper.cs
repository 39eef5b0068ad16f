/*
 * Reads the location and file version of the assembly that contains this code, with a literal
 * fallback version when the version lookup throws.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public static class WAssemblyWrapper
    {
        public static string GetExecutingAssembly_CodeBase()
        {
            return Assembly.GetExecutingAssembly().CodeBase;
        }

        public static string GetExecutingAssembly_Version()
        {
            // Returned unchanged when the lookup below throws; the exception is published to the
            // cloud log before returning.
            string result = @"10.1";
            try
            {
                result = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ConnectionFailed, ex, ex.Message);
            }

            return result;
        }
    }
}
