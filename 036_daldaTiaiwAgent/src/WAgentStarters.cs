using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Starts and stops a companion program installed beside the tray agent, in this session only.
    /// </summary>
    internal static class WCompanionStarter
    {
        internal static bool IsRunning(string name) => InSession(name).Any();

        private static IfIWorkProcess[] InSession(string name)
        {
            var session = IWorkProcess.GetCurrentProcess().SessionId;
            return (IWorkProcess.GetProcessesByName(name) ?? new IfIWorkProcess[0]).Where(p => p.SessionId == session).ToArray();
        }

        internal static bool StartIfNotRunning(string name, string arguments)
        {
            if (IsRunning(name))
            {
                return true;
            }
            var exe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), name + ".exe");
            if (!File.Exists(exe))
            {
                Log.Error($"{name} not found: {exe}");
                return false;
            }
            Log.Info($"start {exe}");
            return IWorkProcess.StartWithArguments(exe, arguments ?? string.Empty) != null;
        }

        internal static void StopIfRunning(string name)
        {
            foreach (var p in InSession(name))
            {
                p.Kill();
            }
        }
    }

    /// <summary>
    /// The windowless background agent (iwagentbackground).
    /// </summary>
    public static class WBackgroundAgentStarter
    {
        public static bool StartIfNotRunning(string arguments) => WCompanionStarter.StartIfNotRunning("iwagentbackground", arguments);
        public static void StopIfRunning(string arguments) => WCompanionStarter.StopIfRunning("iwagentbackground");
    }

    /// <summary>
    /// The local server of iwl links (iwlbackground).
    /// </summary>
    public static class WBackgroundIwlStarter
    {
        public static bool StartIfNotRunning(string arguments) => WCompanionStarter.StartIfNotRunning("iwlbackground", arguments);
        public static void StopIfRunning(string arguments) => WCompanionStarter.StopIfRunning("iwlbackground");
    }

    /// <summary>
    /// The update manager service (imUpdateManagerService), started when it is installed and
    /// stopped. Windows services only: under Mono ServiceController finds no service and nothing is
    /// started (mono-service runs it there, see the README).
    /// </summary>
    public static class WdaldaTiaStayexecStarter
    {
        public static bool StartIfNotRunning()
        {
            try
            {
                using (var service = new ServiceController("imUpdateManagerService"))
                {
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        service.Start();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Info($"update manager service not started: {ex.Message}");
                return false;
            }
        }
    }

    /// <summary>
    /// Short clock time in the user interface culture.
    /// </summary>
    internal static class DateTimeUIExtensions
    {
        public static string ToShortTimeUIString(this DateTime value) =>
            value.ToString("t", System.Globalization.CultureInfo.CurrentUICulture);
    }
}
