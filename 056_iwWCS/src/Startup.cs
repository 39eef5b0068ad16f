using System;
using System.IO;

namespace iwWCS
{
    public static class Startup
    {
        /// <summary>
        /// A filer started by the mail client may lack the user's folder variables; each one that
        /// is unset or names a missing folder is set from the user's known folder.
        /// </summary>
        public static void FixEnvironmentVariables()
        {
            Fix("APPDATA", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            Fix("LOCALAPPDATA", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Fix("TEMP", Path.GetTempPath());
            Fix("TMP", Path.GetTempPath());
        }

        private static void Fix(string sName, string sFolder)
        {
            string sValue = Environment.GetEnvironmentVariable(sName);
            if ((string.IsNullOrEmpty(sValue) || !Directory.Exists(sValue)) && !string.IsNullOrEmpty(sFolder))
                Environment.SetEnvironmentVariable(sName, sFolder);
        }
    }
}
