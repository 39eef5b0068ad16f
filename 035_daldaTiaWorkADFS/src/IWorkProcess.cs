/*
 * Wraps Process and ProcessModule behind interfaces, with each member passing straight through to
 * the wrapped object, and exposes the static operations as replaceable delegate properties. Every
 * process factory goes through IWorkProcess.CreateInstance. Reassigning CreateInstance therefore
 * changes what GetCurrentProcess, GetProcessById, GetProcessByName, Start and StartStringString
 * return. The Object properties give callers the raw framework instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    [ExcludeFromCodeCoverage]
    public class IWorkProcess : IfIWorkProcess
    {
        Process Process { get; set; }
        public IWorkProcess(Process o)
        {
            this.Process = o;
        }

        public Process Object { get { return Process; } }

        /// <summary>
        /// A new module wrapper is built on every read of this property, through the replaceable
        /// IWorkProcessModule.CreateInstance; it is not cached.
        /// </summary>
        public IfIWorkProcessModule MainModule { get { return IWorkProcessModule.CreateInstance(Process.MainModule); } }

        public int Id { get { return Process.Id; } }

        public string ProcessName { get { return Process.ProcessName; } }

        public IntPtr MainWindowHandle { get { return Process.MainWindowHandle; } }

        public void Kill()
        {
            Process.Kill();
        }

        /// <summary>
        /// A null Process maps to null instead of a wrapper. Process.Start returns null when no new
        /// process resource is started, so Start and StartStringString can also return null.
        /// </summary>
        public static Func<Process, IfIWorkProcess> CreateInstance { get; set; } = (Process o) => { if (o == null) return null; return new IWorkProcess(o); };

        public static Func<IfIWorkProcess> GetCurrentProcess { get; set; } = () => { return IWorkProcess.CreateInstance(Process.GetCurrentProcess()); };
        public static Func<int, IfIWorkProcess> GetProcessById { get; set; } = (id) => { return IWorkProcess.CreateInstance(Process.GetProcessById(id)); };
        /// <summary>
        /// Returns null rather than an empty array when no process has the given name, so callers
        /// must check for null before iterating.
        /// </summary>
        public static Func<string, IfIWorkProcess[]> GetProcessByName { get; set; } = (name) =>
        {
            var p = Process.GetProcessesByName(name);
            if (p == null || p.Length == 0)
                return null;

            List<IfIWorkProcess> ret = new List<IfIWorkProcess>();
            foreach (var c in p)
            {
                ret.Add(IWorkProcess.CreateInstance(c));
            }
            return ret.ToArray();
        };
        public static Func<string, IfIWorkProcess> Start { get; set; } = (path) => { return IWorkProcess.CreateInstance(Process.Start(path)); };

        public static Func<string, string, IfIWorkProcess> StartStringString { get; set; } = (fileName, arguments) => { return IWorkProcess.CreateInstance(Process.Start(fileName, arguments)); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkProcessModule : IfIWorkProcessModule
    {
        ProcessModule ProcessModule { get; set; }
        public IWorkProcessModule(ProcessModule o)
        {
            this.ProcessModule = o;
        }

        public ProcessModule Object { get { return ProcessModule; } }

        public string FileName { get { return ProcessModule.FileName; } }

        public FileVersionInfo FileVersionInfo { get { return ProcessModule.FileVersionInfo; } }

        public static Func<ProcessModule, IfIWorkProcessModule> CreateInstance { get; set; } = (ProcessModule o) => { return new IWorkProcessModule(o); };
    }
}
