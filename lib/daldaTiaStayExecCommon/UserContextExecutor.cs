// Stand-in: starting a process in another user's logon session (and asking Windows for the logon
// sessions) is Windows-only. Here the process is started in this session, and the logged-on users
// are those that `who` lists.
using System;
using System.Diagnostics;
using System.Linq;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// Starts programs for the logged-on user and tells who is logged on.
    /// </summary>
    public static class UserContextExecutor
    {
        private const string WORK_AGENT_PROCESS_NAME = "iwagent";

        public enum Permissions
        {
            Daemon,
        }

        /// <summary>
        /// Starts the program with the arguments; returns its process id, 0 when it did not start.
        /// </summary>
        public static int ExecuteInSession(int sessionId, string executable, string[] arguments, Permissions permissions)
        {
            string commandLine = string.Join(" ", (arguments ?? new string[0]).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a));
            using (Process process = Process.Start(new ProcessStartInfo(executable, commandLine) { UseShellExecute = false }))
            {
                return process == null ? 0 : process.Id;
            }
        }

        public static int GetLogonUserCount()
        {
            try
            {
                using (Process who = Process.Start(new ProcessStartInfo("who") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    string[] lines = who.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    who.WaitForExit();
                    return lines.Select(l => l.Split(' ')[0]).Distinct().Count();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "GetLogonUserCount");
                return 0;
            }
        }

        public static int GetLogonUserSessionId()
        {
            return Process.GetCurrentProcess().SessionId;
        }

        public static bool IsWorkAgentRunning()
        {
            return daldaTia.Utilities.IWorkProcess.GetProcessesByName(WORK_AGENT_PROCESS_NAME).Length > 0;
        }
    }
}
