/*
 * Wraps System.Diagnostics.Process behind IfIWorkProcess and supplies static delegates that start,
 * find and wrap processes. Every factory goes through CreateInstance, which turns a null Process
 * into null, so the start delegates can return null and CreateInstances can hold null entries.
 * Many instance members tolerate a missing or inaccessible process by returning 0, IntPtr.Zero,
 * empty text or false, while SessionId, WaitForExit, HandleCount and StartTime call straight
 * through. Under Mono, GetProcessesByName also reads /proc to find runtime processes that run the
 * named program. TryGetProcessFileName falls back to a WMI query when the main module cannot be
 * read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Management;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    // https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.process?view=netframework-4.7.2
    public class IWorkProcess : IfIWorkProcess
    {
        private Process Process { get; set; }

        public IWorkProcess(Process proc)
        {
            Process = proc;
        }

        public Process Object
        {
            get { return Process; }
        }

        /// <summary>
        /// Null when no process is wrapped; otherwise any exception from Process.MainModule, such
        /// as denied access, reaches the caller.
        /// </summary>
        public IfIWorkProcessModule MainModule
        {
            get
            {
                if (Process == null)
                {
                    return null;
                }

                return IWorkProcessModule.CreateInstance(Process.MainModule);
            }
        }

       /// <summary>
       /// Settable; maps null to null so that Process.Start results can be passed in directly.
       /// </summary>
       public static Func<Process, IfIWorkProcess> CreateInstance { get; set; } = (proc) =>
      {
          if (proc != null)
          {
              return new IWorkProcess(proc);
          }
          return null;
      };

        /// <summary>
        /// Null or empty input gives null, not an empty array; each entry comes from
        /// CreateInstance, so replacing CreateInstance changes these too.
        /// </summary>
        public static readonly Func<Process[], IfIWorkProcess[]> CreateInstances = (procs) =>
        {
            if (procs == null || procs.Length == 0)
            {
                return null;
            }

            var ifIWorkProcesses = new List<IfIWorkProcess>();
            foreach (var proc in procs)
            {
                ifIWorkProcesses.Add(CreateInstance(proc));
            }

            return ifIWorkProcesses.ToArray();
        };

        public static Func<IfIWorkProcess> GetCurrentProcess { get; set; } = () =>
        {
           return CreateInstance(Process.GetCurrentProcess());
        };

        public int Id
        {
            get
            {
                if (Process == null)
                {
                    return 0;
                }
                return Process.Id;
            }
        }

        /// <summary>
        /// IntPtr.Zero both when no process is wrapped and when the property throws, for example
        /// after the process has exited.
        /// </summary>
        public IntPtr MainWindowHandle
        {
            get
            {
                try
                {
                    return Process?.MainWindowHandle ?? IntPtr.Zero;
                }
                catch
                {
                    return IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Null when no process is wrapped, but empty text when the read throws.
        /// </summary>
        public string MainWindowTitle
        {
            get
            {
                try
                {
                    return Process?.MainWindowTitle;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public void Refresh()
        {
            Process?.Refresh();
        }

        public string ProcessName
        {
            get
            {
                try
                {
                    return Process?.ProcessName;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// A missing process and a failed check both give false, so false does not prove that the
        /// process is still running.
        /// </summary>
        public bool HasExited
        {
            get
            {
                try
                {
                    return Process != null && Process.HasExited;
                }
                catch
                {
                    return false;
                }
            }
        }

        public void Kill()
        {
            // Does nothing when no process is wrapped.
            Process?.Kill();
        }

        /// <summary>
        /// Process.Start returns null when no new process is started, for example when a document
        /// opens in an application that is already running; CreateInstance passes that null on, as
        /// do the other start delegates.
        /// </summary>
        public static Func<string, IfIWorkProcess> Start { get; set; } = (path) =>
            {
                return CreateInstance(Process.Start(path));
            };

        public static Func<IfIWorkProcessStartInfo, IfIWorkProcess> StartWithStartInfo { get; set; } = (startInfo) =>
        {
            return CreateInstance(Process.Start(startInfo.Object));
        };

        public static Func<string, IfIWorkProcess> StartWithFileName { get; set; } = (fileName) =>
        {
            return CreateInstance(Process.Start(fileName));
        };

        public static Func<string, string, IfIWorkProcess> StartWithArguments { get; set; } = (fileName, arguments) =>
        {
            return CreateInstance(Process.Start(fileName, arguments));
        };

        /// <summary>
        /// Names are given without the .exe extension. No match gives an empty array. Under Mono a
        /// program run as "mono NAME.exe" bears the runtime's name, so those runtime processes whose
        /// program file is NAME.exe are found too.
        /// </summary>
        public static Func<string, IfIWorkProcess[]> GetProcessesByName { get; set; } = (processName) =>
        {
            var ifIWorkProcesses = new List<IfIWorkProcess>();
            var procs = Process.GetProcessesByName(processName);
            // Type.GetType finds Mono.Runtime only when the code runs on Mono.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // The runtime's own executable name; for a host at /usr/bin/mono this is "mono".
                string runtime = System.IO.Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
                // Runtime processes are added only when their program file is processName +
                // ".exe"; for "Tool", a process started as "mono --debug Tool.exe" qualifies.
                procs = procs.Concat(Process.GetProcessesByName(runtime).Where(p => RunsProgram(p.Id, processName + ".exe"))).ToArray();
            }
            if (procs != null)
            {
                foreach (var proc in procs)
                {
                    ifIWorkProcesses.Add(CreateInstance(proc));
                }
            }

            return ifIWorkProcesses.ToArray();
        };

        // The program file of a Mono process: its first argument after the runtime's own options.
        private static bool RunsProgram(int processId, string fileName)
        {
            try
            {
                // cmdline holds the arguments separated by NUL bytes, and the first is the
                // runtime. For "mono\0--debug\0Tool.exe\0" the skip and the option filter leave
                // "Tool.exe". With no program argument the result is null, Path.GetFileName passes
                // it through, and the comparison is false.
                string program = System.IO.File.ReadAllText($"/proc/{processId}/cmdline").Split('\0').Skip(1).FirstOrDefault(a => !a.StartsWith("-"));
                return string.Equals(System.IO.Path.GetFileName(program), fileName, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false; // ended meanwhile
            }
        }

        /// <summary>
        /// Any failure, such as no process with that id, gives null instead of an exception.
        /// </summary>
        public static Func<int, IfIWorkProcess> GetProcessById { get; set; } = (processId) =>
        {
            IfIWorkProcess process = null;
            try
            {
                process = CreateInstance(Process.GetProcessById(processId));
            }
            catch
            {
                // ignored
            }

            return process;
        };

        // "Process.Handle Property"
        // https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.process.handle?view=netframework-4.7.2#System_Diagnostics_Process_Handle

        public IntPtr Handle {
            get 
            { 
                try
                {
                    // Any exception, such as denied access or an exited process, gives
                    // IntPtr.Zero.
                    return Process.Handle;
                }
                catch {
                    return IntPtr.Zero;
                    
                }  
            }
        }

        // "Process.SessionId Property" 
        // https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.process.sessionid?view=netframework-4.7.2
        public int SessionId {
            // This and the members below have no null check or catch, so their exceptions reach
            // the caller.
            get { return Process.SessionId; } 
        }

        public void WaitForExit() {
            // Blocks with no timeout until the process exits.
            Process.WaitForExit();
        }

        public int HandleCount {
            get { return Process.HandleCount; }
        }

        public DateTime StartTime {
            // Reported in local time.
            get { return Process.StartTime; }
        }


        /// <summary>
        /// Reads MainModule first and, if that throws, asks WMI's Win32_Process for the
        /// ExecutablePath of the same id. The result is null when no process is wrapped and empty
        /// text when the query finds no row.
        /// </summary>
        public string TryGetProcessFileName()
        {
            string result;
            try
            {
                result = Process?.MainModule?.FileName;
            }
            catch
            {
                const string queryString = "SELECT ProcessId, ExecutablePath FROM Win32_Process WHERE ProcessId = ";
                using (var searcher = new ManagementObjectSearcher(queryString + Process?.Id))
                using (var results = searcher.Get())
                {
                    var mo = results.Cast<ManagementObject>().FirstOrDefault();
                    if (mo != null)
                    {
                        // The cast gives null when WMI holds no path for the process.
                        return (string)mo["ExecutablePath"];
                    }
                }
                result = string.Empty;
            }
            return result;
        }
    }
}
