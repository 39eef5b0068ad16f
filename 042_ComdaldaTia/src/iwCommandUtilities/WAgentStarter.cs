using System;
using System.Diagnostics;
using System.IO;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Starts the work agent (iwagent, installed beside this library), which serves the agent pipes,
    /// when no instance of it runs in this session.
    /// </summary>
    public static class WAgentStarter
    {
        public static bool StartIfNotRunning(bool waitForInputIdle)
        {
            string name = WConstants.WorkAgent.APPNAME_AGENT;
            int session = Process.GetCurrentProcess().SessionId;
            foreach (IfIWorkProcess p in IWorkProcess.GetProcessesByName(name))
            {
                if (p.SessionId == session)
                    return true;
            }
            try
            {
                string exe = Path.Combine(Path.GetDirectoryName(typeof(WAgentStarter).Assembly.Location), name + ".exe");
                if (!File.Exists(exe))
                {
                    Log.Error("work agent not found: " + exe);
                    return false;
                }
                Process agent = Process.Start(exe);
                if (agent != null && waitForInputIdle)
                    agent.WaitForInputIdle(10000);
                return agent != null;
            }
            catch (Exception ex)
            {
                Log.Error("failed to start work agent: " + ex.Message);
                return false;
            }
        }
    }
}
