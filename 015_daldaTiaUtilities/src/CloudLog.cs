/*
 * Writes messages to the cloud logger at Info, Warn, Error and Fatal levels by handing them to
 * Log.CloudTrace, which also copies each one into the local log tagged with CloudRoleInstance.
 * Every level method brackets that call with PreCloudTrace and PostCloudTrace. These put
 * WebView2RuntimeVersion into log4net's global context under the WebView2Runtime key and then
 * remove it, so the property exists only while the entry is written. CloudRoleInstance is read
 * lazily from the registry, or generated and stored there once, and cached in a static field that
 * Reset clears. PublishException maps an ExceptionType onto the level methods and swallows any
 * failure.
 */
using log4net.Core;
using System;

namespace daldaTia.Utilities
{
    public static class CloudLog
    {
        /// <summary>
        /// Key of the log4net global context property that carries the runtime version while a
        /// cloud entry is being written.
        /// </summary>
        private const string CUSTOM_PROPERTY_WEBVIEW2_RUNTIME = "WebView2Runtime";

        /// <summary>
        /// Cached role instance id. Empty means not loaded yet, so the next CloudRoleInstance read
        /// goes to the registry.
        /// </summary>
        private static string _cloudRoleInstance = string.Empty;

        /// <summary>
        /// The WebView2Runtime EdgeChromium-Runtime version for WebView2
        /// </summary>
        public static string WebView2RuntimeVersion { get; set; }

        /// <summary>
        /// Reset
        /// </summary>
        public static void Reset()
        {
            // Clears only the in-memory cache. The registry value stays, so the next read reloads
            // the same id rather than creating a new one.
            _cloudRoleInstance = string.Empty; // reset
            WebView2RuntimeVersion = string.Empty;
        }

        /// <summary>
        /// Info
        /// </summary>
        /// <param name="message"></param>
        public static void Info(string message)
        {
            // The version must be in the global context before CloudTrace logs and is taken out
            // afterwards. Every level method below keeps this same order.
            PreCloudTrace();

            Log.CloudTrace(Level.Info, message);

            PostCloudTrace();
        }

        /// <summary>
        /// Info
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Info(string message, Exception exception)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Info, message, exception);

            PostCloudTrace();
        }

        /// <summary>
        /// Warn
        /// </summary>
        /// <param name="message"></param>
        public static void Warn(string message)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Warn, message);

            PostCloudTrace();
        }

        /// <summary>
        /// Warn
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Warn(string message, Exception exception)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Warn, message, exception);

            PostCloudTrace();
        }

        /// <summary>
        /// Error
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Error, message);

            PostCloudTrace();
        }

        /// <summary>
        /// Error
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Error(string message, Exception exception)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Error, message, exception);

            PostCloudTrace();
        }

        /// <summary>
        /// Fatal
        /// </summary>
        /// <param name="message"></param>
        public static void Fatal(string message)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Fatal, message);

            PostCloudTrace();
        }

        /// <summary>
        /// Fatal
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Fatal(string message, Exception exception)
        {
            PreCloudTrace();

            Log.CloudTrace(Level.Fatal, message, exception);

            PostCloudTrace();
        }

        /// <summary>
        /// PublishException
        /// </summary>
        /// <param name="logType"></param>
        /// <param name="exception"></param>
        /// <param name="message"></param>
        public static void PublishException(ExceptionType logType, Exception exception, object message)
        {
            #region Exception Handling
            // Any exception raised while publishing is swallowed, so callers never see a failure
            // from logging.
            try
            {
                // Only the four listed types reach the cloud. Any other value, such as
                // ExceptionType.Debug, produces a local warning naming the type instead.
                switch (logType)
                {
                    case ExceptionType.Fatal:
                        Fatal(message?.ToString(), exception);
                        break;
                    case ExceptionType.Errors:
                        Error(message?.ToString(), exception);
                        break;
                    case ExceptionType.Warnings:
                        Warn(message?.ToString(), exception);
                        break;
                    case ExceptionType.Information:
                        Info(message?.ToString(), exception);
                        break;
                    default:
                        Log.Warn($"cloud logging does not support log type '{logType}'");
                        break;
                }
            }
            catch
            {
                // ignore
            }
            #endregion
        }

        /// <summary>
        /// CloudRoleInstance
        /// </summary>
        public static string CloudRoleInstance
        {
            get
            {
                try
                {
                    // This check also retries on every read while the cache is empty, for example
                    // after Reset or after an earlier registry read threw.
                    if (string.IsNullOrEmpty(_cloudRoleInstance))
                    {
                        // A missing value comes back as the empty-string default, which leads to a
                        // new id being generated below.
                        _cloudRoleInstance = RegistryHandler.GetStringValue(@"Software\daldaTia\Work\10.0\Client\Logger\", "CloudRoleInstance", "");

                        if (string.IsNullOrEmpty(_cloudRoleInstance))
                        {
                            // The new GUID is stored so later runs reuse it. If SetStringValue
                            // throws, the catch still keeps the GUID in memory for this process.
                            _cloudRoleInstance = Guid.NewGuid().ToString();
                            RegistryHandler.SetStringValue(@"Software\daldaTia\Work\10.0\Client\Logger\", "CloudRoleInstance", _cloudRoleInstance);
                        }
                    }
                }
                catch
                {
                    // IGNORE
                }

                // Returns an empty string if the registry read itself threw, since the field was
                // never set.
                return _cloudRoleInstance;
            }
        }

        private static void PreCloudTrace()
        {
            try
            {
                // With no version set, nothing is added and cloud entries carry no runtime
                // property.
                if (!string.IsNullOrEmpty(WebView2RuntimeVersion))
                {
                    log4net.GlobalContext.Properties[CUSTOM_PROPERTY_WEBVIEW2_RUNTIME] = WebView2RuntimeVersion;
                }
            }
            catch
            {
                // ignore
            }
        }

        private static void PostCloudTrace()
        {
            try
            {
                // The version is tested again here, so the property is removed only if the version
                // is still non-empty when the trace finishes.
                if (!string.IsNullOrEmpty(WebView2RuntimeVersion))
                {
                    log4net.GlobalContext.Properties.Remove(CUSTOM_PROPERTY_WEBVIEW2_RUNTIME);
                }
            }
            catch
            {
                // ignore
            }
        }
    }
}
