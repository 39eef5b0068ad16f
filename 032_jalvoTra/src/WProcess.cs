using System;
using System.Diagnostics;
using System.Linq;
using daldaTia.Utilities;

namespace jalvoTra
{
    /// <summary>
    /// IWProcess over daldaTia.Utilities' IWorkProcess wrapper, with the exit members IWProcess
    /// adds.
    /// </summary>
    public class WProcess : IWorkProcess, IWProcess
    {
        public WProcess(Process proc) : base(proc)
        {
        }

        public static new IWProcess[] GetProcessesByName(string processName)
        {
            return Process.GetProcessesByName(processName).Select(p => (IWProcess)new WProcess(p)).ToArray();
        }

        IWProcessModule IWProcess.MainModule => Object == null ? null : new WProcessModule(Object.MainModule);

        public DateTime ExitTime => Object.ExitTime;

        public int ExitCode => Object.ExitCode;

        public bool WaitForExit(int milliseconds) => Object.WaitForExit(milliseconds);

        public void Dispose() => Object?.Dispose();
    }

    public class WProcessModule : IWorkProcessModule, IWProcessModule
    {
        public WProcessModule(ProcessModule module) : base(module)
        {
        }
    }
}
