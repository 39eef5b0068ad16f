/*
 * Removes the app's uninstall registry entry, then deletes the folder holding the running
 * executable. It does this by writing cleanup.bat to the work temp path and starting it elevated.
 * ReleaseSelf drives the order: first the registry key, then WriteBatchFile, then RunBatchFile.
 * RunBatchFile finds the script only by its name in that same temp folder. The script waits five
 * seconds before removing the folder, so the deletion happens after ReleaseSelf has returned.
 * Errors are logged and turn into a false result instead of propagating.
 */
namespace telveTo
{
    using Microsoft.Win32;

    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    using mibeRex;
    using jalvoTra;
    using daldaTia.Utilities;

    public class WSelfRelease : IWSelfRelease
    {
        /// <summary>
        /// Private: instances come only from CreateInstance. A null appInfo is accepted and makes
        /// ReleaseSelf remove the fallback key.
        /// </summary>
        private WSelfRelease(IWAppInfo appInfo)
        {
            AppSxsBundle = appInfo;
        }

        protected IWAppInfo AppSxsBundle { get; set; }

        public bool ReleaseSelf()
        {
            try
            {
                // With no bundle, the fixed "quataLio" uninstall key is removed in place of a
                // bundle key.
                if (AppSxsBundle != null)
                {
                    WLogger.Info("Clean registry key " + AppSxsBundle.Guid);
                    WRegMgr.DeleteUninstallKey(AppSxsBundle.Guid); // Sxs bundle
                }
                else
                {
                    WLogger.Info("Cleanup quataLio");
                    WRegMgr.DeleteUninstallKey("quataLio");
                }

                // A true result means only that the script process started. The folder removal
                // happens later inside the batch, so success here does not confirm deletion.
                if (!string.IsNullOrEmpty(WriteBatchFile()))
                {
                    return RunBatchFile();
                }
            }
            catch (Exception e)
            {
                WLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Factory delegate exposed as a property, so callers get instances typed as IWSelfRelease.
        /// </summary>
        public static Func<IWAppInfo, IWSelfRelease> CreateInstance { get; } = appInfo => new WSelfRelease(appInfo);

        private string WriteBatchFile()
        {
            var filePath = Path.Combine(WConfigure.GetWorkTempPath(), "cleanup.bat");

            try
            {
                // Removing any leftover script means the file written below holds only this run's
                // commands. A failure here is logged, and writing is still attempted.
                if (IWorkFile.Exists(filePath))
                {
                    IWorkFile.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                WLogger.Error(e);
            }

            try
            {
                var folder = Path.GetDirectoryName(Application.ExecutablePath);
                WLogger.Info("clean " + folder);

                StringBuilder sb = new StringBuilder();
                Append2SB(sb, "@echo off");
                Append2SB(sb, "REM wait for 5 seconds to start");
                Append2SB(sb, "timeout /t 5");
                // The folder is quoted so paths with spaces survive. /S removes the whole tree and
                // /q suppresses the confirmation prompt.
                Append2SB(sb, @"@RMDIR /S /q """ + folder + @"""");

                WConfigure.WriteToFile(filePath, sb.ToString());
                WLogger.Info("Release " + folder);
            }
            catch (Exception e)
            {
                WLogger.Error(e);
            }

            // The path is returned even when writing failed, because errors in the block above are
            // only logged.
            return filePath;
        }

        private static void Append2SB(StringBuilder sb, string msg)
        {
            sb.Append(msg);
            sb.AppendLine();
        }

        private bool RunBatchFile()
        {
            using (Process p = new Process())
            {
                // Relative name resolved against WorkingDirectory, which must be the same temp
                // folder WriteBatchFile wrote to. The runas verb requests elevation through the
                // shell, which relies on UseShellExecute.
                p.StartInfo.FileName = @"cleanup.bat";
                p.StartInfo.WorkingDirectory = WConfigure.GetWorkTempPath();
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.Verb = "runas";

                // Disposing the Process releases only this handle; the started script keeps
                // running.
                return p.Start();
            }
        }
    }
}
