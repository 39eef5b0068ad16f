/*
 * Collects a process-wide description of the running client: fixed client, device and product
 * names, the executing assembly's file version, the host process name and version, and the Windows
 * user, domain, machine and OS version. Instance builds this once through Initialize and keeps it.
 * AddServerDetails and ReplaceApplicationDetails never change that object; each returns a filled
 * copy with server-derived or other-process fields swapped in. IsProductionServer classifies a
 * server URL by its host name and caches each answer in a static dictionary under a lock. Reset
 * clears both the instance and that cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using static daldaTia.Work.RestServices.WRestResponseContracts;

using Microsoft.Win32;

namespace daldaTia.iwObjects
{
    public class WClientEnvironment : IWClientEnvironment
    {
        /// <summary>
        /// Fixed values assigned by Initialize; the Cloud and PrivateCloud values below are the
        /// only two CustomerType results AddServerDetails produces.
        /// </summary>
        public const string PROPERTY_VALUE_DESKTOP = "workDesktopForWindows";

        public const string PROPERTY_VALUE_WORK = "Work";
        public const string PROPERTY_VALUE_CLOUD = "Cloud";
        public const string PROPERTY_VALUE_PRIVATE_CLOUD = "PrivateCloud";

        public const string PROPERTY_VALUE_WINDOWS = "windows";

        /// <summary>
        /// Private, so instances come only from Instance or from the two copy methods, which fill
        /// properties through object initializers.
        /// </summary>
        private WClientEnvironment()
        {

        }

        /// <summary>
        /// Creates the object lazily on first read and runs Initialize before storing it. The first
        /// read therefore pays for the process and registry lookups, and later reads return the
        /// stored object until Reset clears it.
        /// </summary>
        public static IWClientEnvironment Instance
        {
            get
            {
                if (_instance == null)
                {
                    WClientEnvironment instance = new WClientEnvironment();
                    instance.Initialize();
                    _instance = instance;
                }

                return _instance;
            }
        }

        /// <summary>
        /// Clears the cached instance and the host classification cache. The next Instance read
        /// re-runs Initialize, and the next IsProductionServer call reseeds the host table and
        /// rereads the configured test domains.
        /// </summary>
        internal static void Reset()
        {
            _instance = null;
            _cachedHosts = null;
        }

        public string ApplicationName { get; private set; }
        public string ApplicationVersion { get; private set; }
        public string ClientName { get; private set; }
        public string ClientVersion { get; private set; }
        public string WindowsVersion { get; private set; }
        public string WindowsUserName { get; private set; }
        public string WindowsUserDomainName { get; private set; }
        public string WindowsMachineName { get; private set; }
        public string DeviceName { get; private set; }
        public string ProductName { get; private set; }
        public string CustomerId { get; private set; }
        public string CustomerType { get; private set; }
        public string ServerVersion { get; private set; }

        /// <summary>
        /// Returns a new object carrying this one's application, client and Windows fields, plus a
        /// customer ID, server version and customer type taken from the server's JSON API payload;
        /// this object is left unchanged. Fields missing from the initializer, including any
        /// CustomerId already held here, are not carried over.
        /// </summary>
        public IWClientEnvironment AddServerDetails(string url, string jsonApiData)
        {
            WClientEnvironment env = new WClientEnvironment()
            {
                ApplicationName = ApplicationName,
                ApplicationVersion =  ApplicationVersion,
                ClientName =  ClientName, 
                ClientVersion =  ClientVersion, 
                WindowsVersion =  WindowsVersion, 
                WindowsUserName =  WindowsUserName, 
                WindowsUserDomainName =  WindowsUserDomainName, 
                WindowsMachineName =  WindowsMachineName, 
                DeviceName =  DeviceName, 
                ProductName =  ProductName
            };

            // If parsing or navigating the payload throws, the exception is logged and the copy is
            // still returned. Fields assigned before the failing step keep their values, and the
            // rest stay null.
            try
            {
                var jsonObj = WRestJsonConvert.FromJsonString<JsonApiOutput>(jsonApiData);
                env.CustomerId = jsonObj.Data.User.CustomerId;
                env.ServerVersion = jsonObj.Data.ServerVersion;

                // A URL that IsProductionServer reports as production maps to Cloud. Anything
                // else, including an empty or relative URL, maps to PrivateCloud.
                env.CustomerType = IsProductionServer(url) ? PROPERTY_VALUE_CLOUD : PROPERTY_VALUE_PRIVATE_CLOUD;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.eOtherException, ex);
            }

            return env;
        }

        /// <summary>
        /// Returns a copy whose application name and version describe the first process found under
        /// procName instead of the current process. Every other field, including the server-derived
        /// ones, is copied from this object.
        /// </summary>
        public IWClientEnvironment ReplaceApplicationDetails(string procName)
        {
            WClientEnvironment env = new WClientEnvironment()
            {
                ClientName = ClientName,
                ClientVersion = ClientVersion,
                WindowsVersion = WindowsVersion,
                WindowsUserName = WindowsUserName,
                WindowsUserDomainName = WindowsUserDomainName,
                WindowsMachineName = WindowsMachineName,
                DeviceName = DeviceName,
                ProductName = ProductName,
                CustomerId = CustomerId,
                CustomerType = CustomerType,
                ServerVersion = ServerVersion
            };

            try
            {
                // Only the first match is used. If the lookup or the module version read throws,
                // the exception is logged and the copy keeps null application fields, or keeps
                // just the name if only the version read failed.
                IfIWorkProcess process = IWorkProcess.GetProcessesByName(procName)?[0];

                if (process != null)
                {
                    env.ApplicationName = process.ProcessName.ToUpperInvariant();
                    env.ApplicationVersion = process.MainModule.FileVersionInfo.FileVersion;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.eOtherException, ex);
            }

            return env;
        }

        /// <summary>
        /// Serializes access to the shared host cache and turns any exception into a logged false,
        /// so on error callers get false (not production).
        /// </summary>
        public static bool IsProductionServer(string url)
        {
            bool result = false;

            lock (_lock)
            {
                try
                {
                    result = InternalIsProductionServer(url);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.eOtherException, ex, "IsProductionServer");
                }
            }

            return result;
        }

        /// <summary>
        /// Decides production by elimination: a host is production unless it is the local machine,
        /// loopback or localhost, or ends with one of the built-in suffixes or a suffix from the
        /// common option iwTestServerDomains. For example, a host ending in any listed suffix
        /// yields false, and a host matching none yields true.
        /// </summary>
        private static bool InternalIsProductionServer(string url)
        {
            // Null, empty or relative URLs are not production, and they are never cached.
            if (string.IsNullOrEmpty(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return false;
            }

            bool result = false;
            // The host is lowercased, and so are the configured suffixes, which makes the cache
            // keys and suffix matching case-insensitive.
            string host = new Uri(url).Host.ToLowerInvariant();

            // Seeded on first use with the machine name and the loopback names, all mapped to
            // false, so local servers skip the suffix check.
            if (_cachedHosts == null)
            {
                _cachedHosts = new Dictionary<string, bool>
                            {
                                { Environment.MachineName.ToLowerInvariant(), false },
                                { "127.0.0.1", false },
                                { "localhost", false }
                            };
            }

            if (_cachedHosts.ContainsKey(host))
            {
                return _cachedHosts[host];
            }
                    
            List<string> internalEnvironments = new List<string>
                            {
                                ".corp.example",
                                ".dev.example",
                                ".lab1.example",
                                ".site.example",
                                ".build.example",
                                ".labs.example",
                                ".qa.example",
                                ".office.example",
                                ".support1.example",
                                ".support2.example",
                                ".support3.example",
                                ".test.example",
                                ".support4.example",
                                ".int.example"
                            };

            // Reads a comma-separated suffix list from options. A null anywhere along the chain
            // leaves addDomains null, and then only the built-in suffixes apply. Entries are
            // trimmed and blanks are skipped, so "a.x, ,b.y" adds two suffixes.
            string[] addDomains = WGlobals.WOptions?.ItemByName("common")?.OptionNameValueCollection?.ValueByName("iwTestServerDomains")?.ToString().Split(',');

            if (addDomains != null && addDomains.Any())
            {
                foreach (string domain in addDomains)
                {
                    string trimmedDomain = domain.Trim();

                    if (!string.IsNullOrEmpty(trimmedDomain))
                    {
                        internalEnvironments.Add(trimmedDomain.ToLowerInvariant());
                    }
                }
            }

            result = !Array.Exists(internalEnvironments.ToArray(), s => host.EndsWith(s));
            // The result is cached before returning, so later calls for this host skip the options
            // read even if the option changes, until Reset.
            _cachedHosts.Add(host, result);

            return result;
        }

        /// <summary>
        /// Sets the fixed names first, then fills each group of environment values inside its own
        /// try. A failure in one group is logged and leaves only that group's properties null,
        /// while the other groups are still set.
        /// </summary>
        private void Initialize()
        {
            ClientName = PROPERTY_VALUE_DESKTOP;
            DeviceName = PROPERTY_VALUE_WINDOWS;
            ProductName = PROPERTY_VALUE_WORK;

            try
            {
                ClientVersion = Assembly.GetExecutingAssembly().GetFileVersion();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.eOtherException, ex);
            }

            try
            {
                // Describes the host process rather than this assembly; the process object is
                // disposed after its name and main module file version are read.
                using (Process process = Process.GetCurrentProcess())
                {
                    ApplicationName = process.ProcessName.ToUpperInvariant();
                    ApplicationVersion = process.MainModule.FileVersionInfo.FileVersion;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.eOtherException, ex);
            }

            try
            {
                WindowsUserName = Environment.UserName;
                WindowsUserDomainName = Environment.UserDomainName;
                WindowsMachineName = Environment.MachineName;
                WindowsVersion = Environment.OSVersion.VersionString;

                // When all four registry values exist they replace the Environment OS version
                // string; for example, major 10, minor 0, build 19045 and UBR 1234 give
                // "10.0.19045.1234". If any value is missing, the OSVersion string is kept. If the
                // key cannot be opened, the resulting exception is logged after the user and
                // machine fields are already set.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", false))
                {
                    object majorVersion = rk.GetValue("CurrentMajorVersionNumber", null);
                    object minorVersion = rk.GetValue("CurrentMinorVersionNumber", null);
                    object buildNumber = rk.GetValue("CurrentBuildNumber", null);
                    object revisionNumber = rk.GetValue("UBR", null);

                    if (majorVersion != null && minorVersion != null && buildNumber != null && revisionNumber != null)
                    {
                        WindowsVersion = $"{majorVersion}.{minorVersion}.{buildNumber}.{revisionNumber}";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.eOtherException, ex);
            }
        }

        private static IWClientEnvironment _instance = null;
        /// <summary>
        /// Host-to-production map read and filled under _lock by IsProductionServer; Reset sets it
        /// back to null.
        /// </summary>
        private static Dictionary<string, bool> _cachedHosts = null;

        private static object _lock = new object();
    }
}
