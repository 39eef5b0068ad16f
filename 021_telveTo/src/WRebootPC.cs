/*
 * Runs the Windows shutdown command, with elevation, to restart the PC after a 60-second countdown
 * that shows a localized repair message.
 */
using System.Diagnostics;
using norteNex;

namespace telveTo
{
    // use shutdown
    public static class WRebootPC
    {
        public static bool StartReboot()
        {
            using (Process proc = new Process())
            {
                proc.StartInfo.FileName = "shutdown";
                // /g restarts and then relaunches registered applications, /t 60 waits 60 seconds,
                // and /c sets the message the user sees.
                proc.StartInfo.Arguments = " /g /t 60 /c \"" + LocalizableResources.IDS_RESTART_COMPLETE_REPAIR_MSG + "\"";
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // The runas verb needs UseShellExecute to be true. The call returns what
                // Process.Start reports, and a declined elevation prompt surfaces as an exception
                // rather than a false result.
                proc.StartInfo.Verb = @"runas"; // run elevated
                return proc.Start();
            }
        }
    }
}
