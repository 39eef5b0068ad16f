/*
 * Routes log messages and exceptions either to CloudLog or to the local Log, deciding on each call
 * from a server URL. Every level has overloads that take an explicit URL and overloads that use
 * the URL of the preferred server. Exception publishing falls back to the local log if the chosen
 * path throws.
 */
using System;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public static class WProdCloudLog
    {
        /// <summary>
        /// Every level follows the same rule: the message goes to CloudLog when
        /// IsCloudLoggingAllowed accepts the URL, and otherwise to the local Log with the same
        /// arguments.
        /// </summary>
        public static void Info(string url, string message)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Info(message);
            else
                Log.Info(message);
        }

        public static void Info(string url, string message, Exception exception)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Info(message, exception);
            else
                Log.Info(message, exception);
        }

        /// <summary>
        /// Overloads without a URL read the preferred server on every call. With no preferred
        /// server, the URL passed on is null.
        /// </summary>
        public static void Info(string message)
        {
            Info(PreferredServerUrl, message);
        }

        public static void Info(string message, Exception exception)
        {
            Info(PreferredServerUrl, message, exception);
        }


        public static void Warn(string url, string message)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Warn(message);
            else
                Log.Warn(message);
        }

        public static void Warn(string url, string message, Exception exception)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Warn(message, exception);
            else
                Log.Warn(message, exception);
        }

        public static void Warn(string message)
        {
            Warn(PreferredServerUrl, message);
        }

        public static void Warn(string message, Exception exception)
        {
            Warn(PreferredServerUrl, message, exception);
        }


        public static void Error(string url, string message)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Error(message);
            else
                Log.Error(message);
        }

        public static void Error(string url, string message, Exception exception)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Error(message, exception);
            else
                Log.Error(message, exception);
        }

        public static void Error(string message)
        {
            Error(PreferredServerUrl, message);
        }

        public static void Error(string message, Exception exception)
        {
            Error(PreferredServerUrl, message, exception);
        }


        public static void Fatal(string url, string message)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Fatal(message);
            else
                Log.Fatal(message);
        }

        public static void Fatal(string url, string message, Exception exception)
        {
            if (IsCloudLoggingAllowed(url))
                CloudLog.Fatal(message, exception);
            else
                Log.Fatal(message, exception);
        }

        public static void Fatal(string message)
        {
            Fatal(PreferredServerUrl, message);
        }

        public static void Fatal(string message, Exception exception)
        {
            Fatal(PreferredServerUrl, message, exception);
        }

        public static void PublishException(string url, ExceptionType logType, Exception exception, object message)
        {
            try
            {
                if (IsCloudLoggingAllowed(url))
                    CloudLog.PublishException(logType, exception, message);
                else
                    Log.PublishException(logType, exception, message);
            }
            catch (Exception)
            {
                // The fallback always logs with ExceptionType.Error, whatever level was requested.
                Log.PublishException(ExceptionType.Error, exception, message);
            }
        }

        public static void PublishException(ExceptionType logType, Exception exception, object message = null)
        {
            try
            {
                PublishException(PreferredServerUrl, logType, exception, message);
            }
            catch (Exception)
            {
                // This also catches exceptions raised while resolving the preferred server URL,
                // which happens inside the try.
                Log.PublishException(ExceptionType.Error, exception, message);
            }
        }

        /// <summary>
        /// Cloud logging is used for a production server, or for any server when the registry value
        /// EnableCloudLogFiltering is 0. When that value is absent, the default of 1 keeps
        /// non-production servers on the local log.
        /// </summary>
        private static bool IsCloudLoggingAllowed(string url)
        {
            return WClientEnvironment.IsProductionServer(url) ||
                RegistryHandler.GetDWORDValue("Software\\daldaTia\\Work\\10.0\\Client\\", "EnableCloudLogFiltering", 1) == 0;
        }
        /// <summary>
        /// Null when the server manager has no preferred server.
        /// </summary>
        private static string PreferredServerUrl { get => WGlobals.ServerManager.PreferredServer?.Url; }
    }
}
