/*
 * Reads the product's install and work folder paths from HKEY_LOCAL_MACHINE, caching each in a
 * field on first read. It builds per-user Chromium folder paths under local application data. It
 * also turns a bit-flag number stored under HKEY_CURRENT_USER into the TLS/SSL protocol set for
 * .NET networking, reading it through RegistryHandler.
 */
using Microsoft.Win32;
using System.Net;
namespace daldaTia.Utilities
{
    public class ReadRegCustom
    {
        /// <summary>
        /// Null means not yet read. If the key or the "Path" value is missing, or the value is not
        /// a string, the field stays null and the registry is read again on the next get.
        /// </summary>
        private string _installPath = null;
        public virtual string InstallRootPath
        {
            get
            {
                if (_installPath == null)
                {
                    using (RegistryKey rkInstallPath = Registry.LocalMachine.OpenSubKey(@"Software\daldaTia\Work\10.0\Common\InstallRoot\"))
                    {
                        if (rkInstallPath != null)
                        {
                            object oPath = rkInstallPath.GetValue("Path");
                            if (oPath != null)
                                _installPath = oPath as string;
                        }
                    }
                }

                return _installPath;
            }
            // Assigning a value overrides the registry. Assigning null makes the next get read the
            // registry again.
            set { _installPath = value; }
        }

        private string _goDrivePath = null;
        public string GoDrivePath
        {
            get
            {
                if (_goDrivePath == null)
                {
                    using (RegistryKey rkWorkPath = Registry.LocalMachine.OpenSubKey(@"Software\daldaTia\Work\10.0\Common\Work\"))
                    {
                        if (rkWorkPath != null)
                        {
                            object oPath = rkWorkPath.GetValue("Path");
                            if (oPath != null)
                                _goDrivePath = oPath as string;
                        }
                    }
                }

                return _goDrivePath;
            }
            // As with InstallRootPath, setting null clears the cache so the next get reads
            // "Work\Path" again.
            set { _goDrivePath = value; }
        }

        /// <summary>
        /// The Chromium folders of the ADFS sign-in browser and of the email tools: each a folder of
        /// its own in the user's local data, filled by the background agent.
        /// </summary>
        public string ADFSChromiumDirectory
        {
            // The path is rebuilt on every call and only combined as text. Nothing here checks or
            // creates the folder.
            get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "ADFS", "Chromium"); }
        }

        public string EMMChromiumDirectory
        {
            get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "EMM", "Chromium"); }
        }

        /// <summary>
        /// Returns Tls12 alone when the value is missing, is not an integer or is 0 or less.
        /// Otherwise it starts from SystemDefault, which is zero, and ORs in one protocol for each
        /// low bit that is set. Bits above 8 are ignored.
        /// </summary>
        public static SecurityProtocolType GetSecurityProtocolType()
        {
            SecurityProtocolType protocol = SecurityProtocolType.Tls12;
            int nProtocol;
            // The default "0" falls through to the Tls12 return.
            string value = RegistryHandler.GetStringValue(Registry.CurrentUser, @"Software\daldaTia\Work\10.0\Client\", "SecurityProtocols", "0");

            if (ExtensionMethods.ToInteger(value, out nProtocol) && nProtocol > 0)
            {
                // Protocol of SSL3, TLS, TLS1.1 and TLS1.2 are available.
                // 1 - Ssl3
                // 2 - Tls
                // 4 - Tls11
                // 8 - Tls12

                // We have protocol, first set it to system default and then add the protocols we will use
                protocol = SecurityProtocolType.SystemDefault;

                // Each test reads the lowest bit and then halves the number. For 12: 12 is even,
                // so no Ssl3; 6 is even, so no Tls; 3 is odd, so Tls11; 1 is odd, so Tls12. The
                // result is SystemDefault|Tls11|Tls12. For 16 no bit matches, so only
                // SystemDefault is returned.
                if ((nProtocol % 2) == 1)
                {
                    protocol |= SecurityProtocolType.Ssl3;
                }

                // Check for TLS 
                nProtocol = nProtocol / 2;
                if ((nProtocol % 2) == 1)
                {
                    protocol |= SecurityProtocolType.Tls;
                }

                // Check for TLS 1.1 
                nProtocol = nProtocol / 2;
                if ((nProtocol % 2) == 1)
                {
                    protocol |= SecurityProtocolType.Tls11;
                }

                // Check for TLS 1.2 
                nProtocol = nProtocol / 2;
                if ((nProtocol % 2) == 1)
                {
                    protocol |= SecurityProtocolType.Tls12;
                }
            }

            return protocol;
        }
    }
}
