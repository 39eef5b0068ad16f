using System;
using System.IO;
using System.Linq;
using System.Management;

namespace jalvoTra
{
    /// <summary>
    /// Process tree queries: through WMI on Windows, through /proc elsewhere (Mono on Linux).
    /// </summary>
    public static class WProcessManager
    {
        public static bool AnyChildProcessRunning(int parentId)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // /proc/<pid>/stat: "pid (name) state ppid ..."; the name may hold spaces.
                return Directory.GetDirectories("/proc").Any(dir =>
                {
                    try
                    {
                        var stat = File.ReadAllText(Path.Combine(dir, "stat"));
                        var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                        return fields[0] != "Z" && int.Parse(fields[1]) == parentId;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });
            }

            using (var searcher = new ManagementObjectSearcher("SELECT ProcessId FROM Win32_Process WHERE ParentProcessId=" + parentId))
            using (var results = searcher.Get())
            {
                return results.Count > 0;
            }
        }
    }
}
