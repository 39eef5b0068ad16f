/*
 * Detects a local daldaTia Drive installation and reads its running process and local REST
 * settings from the registry. IsDriveInstalled scans the 64-bit machine uninstall entries for a
 * matching display name and then checks that the recorded install folder exists. IsDriveRunning
 * asks IsDriveInstalled first, then reads a process id from the current user's Drive key and
 * accepts it only if that process's name matches the recorded one. LocalRestUrl and LocalApiToken
 * read the same current-user key. Registry and process access go through the IWork wrappers, and
 * instances come from the replaceable CreateInstance factory.
 */
using System;
using Microsoft.Win32;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System.Diagnostics;

namespace daldaTia.Work.RestServices
{
    public class WRestDriveConnector : IWDriveConnector
    {
        private const string WINDOWS_UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string KEY_VALUE_DISPLAY_NAME = "DisplayName";
        private const string KEY_NAME_INSTALL_LOCATION = "InstallLocation";
        private const string PRODUCT_DISP_NAME = "daldaTia Drive";

        /// <summary>
        /// Callers that create instances through this delegate can be given a different
        /// IWDriveConnector by reassigning it; by default each call returns a new
        /// WRestDriveConnector.
        /// </summary>
        public static Func<IWDriveConnector> CreateInstance { get; set; } = () =>
        {
            return new WRestDriveConnector();
        };

        public bool IsDriveInstalled
        {
            get
            {
                bool isInstalled = false;
                try
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    // Opening the 64-bit view means a 32-bit process still reads the 64-bit
                    // uninstall entries instead of the redirected ones.
                    using (IfIWorkRegistryKey baseKey = IWorkRegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using(IfIWorkRegistryKey key = baseKey.OpenSubKey(WINDOWS_UNINSTALL_KEY))
                        {
                            var productSubKeyNames = key.GetSubKeyNames();
                            foreach (var productSubKeyName in productSubKeyNames)
                            {
                                using(IfIWorkRegistryKey productSubKey = key.OpenSubKey(productSubKeyName))
                                {
                                    object displayName = productSubKey?.GetValue(KEY_VALUE_DISPLAY_NAME);
                                    // The name must match the whole value, ignoring case. The
                                    // first matching entry decides the result, even when its
                                    // install folder turns out to be missing, because the loop
                                    // breaks there.
                                    if(displayName != null && displayName.ToString().Equals(PRODUCT_DISP_NAME, StringComparison.OrdinalIgnoreCase))
                                    {
                                        isInstalled = IWorkDirectory.Exists((productSubKey.GetValue(KEY_NAME_INSTALL_LOCATION))?.ToString());
                                        break;  
                                    }
                                }
                            }
                        }
                    }

                    sw.Stop();
                    Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms");
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.WINDOWS_EXCEPTION, e, null);
                }
                Log.Debug($"daldaTia Drive installed: {isInstalled}");

                return isInstalled;
            }
        }

        public bool IsDriveRunning(out int driveRunningProcId)
        {
            // Zeroed before the install check, so the out value is 0 whenever false is returned
            // because Drive is not installed.
            driveRunningProcId = 0;
            if (!IsDriveInstalled)
            {
                return false;
            }

            driveRunningProcId = DriveRunningProcessId;
            return (driveRunningProcId > 0);
        }

        private int DriveRunningProcessId
        {
            get
            {
                int driveRunningProcId = 0;
                try
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    using (IfIWorkRegistryKey driveKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(@"Software\daldaTia\Drive"))
                    {
                        int driveRunningPid = 0;
                        // The null-conditional call yields a nullable bool, so the comparison with
                        // true also rejects a missing Drive key. A stored pid of 0 or below counts
                        // as not running.
                        if (driveKey?.GetValue("drive_process_pid").ToInteger(out driveRunningPid) == true && driveRunningPid > 0)
                        {
                            IfIWorkProcess driveProc = IWorkProcess.GetProcessById.Invoke(driveRunningPid);
                            // ProcessName is compared with ".exe" appended against the recorded
                            // drive_process_name, ignoring case. For example, "Drive" matches
                            // "drive.exe". A pid that now belongs to another program therefore
                            // gives 0.
                            if (driveProc is object && (driveProc.ProcessName + ".exe").Equals((driveKey.GetValue("drive_process_name") as String), StringComparison.OrdinalIgnoreCase))
                            {
                                driveRunningProcId = driveRunningPid;
                            }
                        }
                    }
                    sw.Stop();
                    Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms");
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.WINDOWS_EXCEPTION, e, null);
                }
                Log.Debug($"daldaTia Drive running process id: {driveRunningProcId}");

                return driveRunningProcId;
            }
        }

        public string LocalRestUrl
        {
            get
            {
                string localRestUrl = string.Empty;

                // Unlike the two properties above, this one has no try/catch, so registry errors
                // reach the caller. A missing key or value gives an empty string.
                using (IfIWorkRegistryKey driveKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(@"Software\daldaTia\Drive"))
                {
                    object key_Value = driveKey?.GetValue("local_rest_url");
                    if (key_Value != null)
                    {
                        localRestUrl = key_Value.ToString().Trim();
                    }
                }

                return localRestUrl;
            }
        }

        public string LocalApiToken
        {
            get
            {
                string localApiToken = string.Empty;

                // Same lookup as LocalRestUrl, reading local_rest_api_token. The value is trimmed,
                // and a missing key or value gives an empty string.
                using (IfIWorkRegistryKey driveKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(@"Software\daldaTia\Drive"))
                {
                    object key_Value = driveKey?.GetValue("local_rest_api_token");
                    if (key_Value != null)
                    {
                        localApiToken = key_Value.ToString().Trim();
                    }
                }

                return localApiToken;
            }
        }
    }
}
