using System;
using System.IO;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// A new copy of the updater can't replace itself while it runs: it leaves its files in the
    /// BootstrapperUpdate folder of the machine-wide data folder, and they are copied over the
    /// updater beside this program before the updater is next started.
    /// </summary>
    public static class BootstrapperUpdate
    {
        public static string StagingFolder
        {
            get { return Path.Combine(MarkAccess.DataFolder, "BootstrapperUpdate"); }
        }

        public static bool IsBootstrapRequired()
        {
            return Directory.Exists(StagingFolder) && Directory.GetFiles(StagingFolder).Length > 0;
        }

        public static void CopyUpdaterFiles()
        {
            string target = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(StagingFolder))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                Log.Info("Updater file copied: " + Path.GetFileName(file));
            }
            Directory.Delete(StagingFolder, true);
        }
    }
}
