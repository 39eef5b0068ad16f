/*
 * Finds a process's parent by calling NtQueryInformationProcess with the basic-information class
 * and reading the parent id from a struct laid out like PROCESS_BASIC_INFORMATION. Each lookup is
 * a replaceable static delegate, and they chain. GetParentProcess passes the current process
 * handle to GetParentProcessWithHandle, and GetParentProcessWithId turns an id into a handle
 * first. IsRuntimeBrokerFromMicrosoftEdge finds the parent of a process, lists that parent's
 * children through WMI, and reports whether any of them is named microsoftedge. GetAllowedBrowsers
 * reads a comma-separated browser list from the options.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Link
{
    public struct ParentProcessUtilities
    {
        // These members must match PROCESS_BASIC_INFORMATION
        internal IntPtr Reserved1;
        internal IntPtr PebBaseAddress;
        internal IntPtr Reserved2_0;
        internal IntPtr Reserved2_1;
        internal IntPtr UniqueProcessId;
        /// <summary>
        /// The native call fills this field with the parent's process id.
        /// </summary>
        internal IntPtr InheritedFromUniqueProcessId;

        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass,
            ref ParentProcessUtilities processInformation, int processInformationLength, out int returnLength);

        /// <summary>
        /// Read from the server manager singleton on every access, never cached.
        /// </summary>
        private static IWOptions Options
        {
            get { return WServerMgr.Instance.Options; }
        }

        public static string[] GetAllowedBrowsers()
        {
            // A null option falls back to "edge". For example, "Edge, Chrome" becomes ["edge",
            // "chrome"], and an empty string becomes a single empty entry.
            return (WOptionsManager.GetOptionValue(Options, "common",
                "iwAllowIWLCallsFromSpecifiedBrowsers",
                "edge") ?? "edge")
                .ToLower()
                .Split(',').Select(item => item.Trim()).ToArray();
        }

        /// <summary>
        /// Gets the parent process of the current process.
        /// </summary>
        /// <returns>An instance of the Process class.</returns>
        public static Func<Process> GetParentProcess { get; set; } =
            () => GetParentProcessWithHandle.Invoke(Process.GetCurrentProcess().Handle);

        /// <summary>
        ///     Gets the parent process of specified process.
        /// </summary>
        /// <param name="id">The process id.</param>
        /// <returns>
        ///     An instance of the Process class.
        /// </returns>
        public static Func<int, Process> GetParentProcessWithId { get; set; } = id =>
         {
             // GetProcessById throws ArgumentException when no process has this id, and the
             // exception is not caught here.
             var process = Process.GetProcessById(id);
             return process == null ? null : GetParentProcessWithHandle.Invoke(process.Handle);
         };

        /// <summary>
        ///     Gets the parent process of a specified process.
        /// </summary>
        /// <param name="handle">The process handle.</param>
        /// <returns>
        ///     An instance of the Process class.
        /// </returns>
        public static Func<IntPtr, Process> GetParentProcessWithHandle { get; set; } = handle =>
        {
            // A zero handle returns null without calling into ntdll.
            if (handle == IntPtr.Zero)
            {
                return null;
            }

            var pbi = new ParentProcessUtilities();
            int returnLength;
            // Class 0 is ProcessBasicInformation, and the struct size is passed so the kernel
            // fills exactly this layout. Any nonzero NTSTATUS is raised as Win32Exception.
            int status = NtQueryInformationProcess(handle, 0, ref pbi, Marshal.SizeOf(pbi), out returnLength);
            if (status != 0)
                throw new Win32Exception(status);

            try
            {
                // The parent may already have exited, or its id may now belong to another process,
                // because Windows reuses ids.
                return Process.GetProcessById(pbi.InheritedFromUniqueProcessId.ToInt32());
            }
            catch (ArgumentException)
            {
                // not found
                return null;
            }
        };

        public static Func<int, bool> IsRuntimeBrokerFromMicrosoftEdge { get; set; } = id =>
        {
            var parent = GetParentProcessWithId.Invoke(id);
            if (parent == null)
            {
                return false;
            }
            // Lists every child of the parent, that is, the given process and its siblings. The id
            // is numeric, so the query text holds digits only.
            var searcher = new ManagementObjectSearcher(
                "SELECT * " +
                "FROM Win32_Process " +
                "WHERE ParentProcessId=" + parent.Id.ToString());
            var collection = searcher.Get();

            // No children were found, so the result is false.
            if (collection.Count == 0)
            {
                return false;
            }

            foreach (var item in collection)
            {
                // WMI reports ProcessId as a boxed UInt32, so it must be unboxed as UInt32 before
                // the cast to int.
                var processId = (UInt32)item["ProcessId"];
                if (string.Compare(Process.GetProcessById((int)processId)?.ProcessName,
                        "microsoftedge",
                        StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // the given process is RuntimeBroker created by MS Edge
                    return true;
                }
            }
            // None of the siblings is named microsoftedge.
            return false;
        };
    }
}
