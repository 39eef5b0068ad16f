using System;
using System.IO;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// The tray agent's static calls into other assemblies, each a settable delegate so a caller
    /// can swap in a replacement.
    /// </summary>
    internal sealed class StaticMethods
    {
        /// <summary>
        /// The processes holding the file open. No part ships FileUtil.WhoIsLocking (on Windows the
        /// Restart Manager); here the open file handles under /proc are read, so on a system
        /// without /proc no process is found.
        /// </summary>
        public static Func<string, IfIWorkProcess[]> FileUtil_WhoIsLocking { get; set; } = path =>
        {
            var full = Path.GetFullPath(path);
            if (!Directory.Exists("/proc"))
            {
                return new IfIWorkProcess[0];
            }
            return Directory.GetDirectories("/proc")
                .Where(d => int.TryParse(Path.GetFileName(d), out _))
                .Where(d =>
                {
                    try
                    {
                        return Directory.GetFiles(Path.Combine(d, "fd"))
                            .Any(fd => string.Equals(new UnixLink(fd).Target, full, StringComparison.Ordinal));
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                })
                .Select(d => IWorkProcess.GetProcessById(int.Parse(Path.GetFileName(d))))
                .Where(p => p != null)
                .ToArray();
        };

        public static Func<string, IWDocument> WDocumentManager_GetWObjectFromPath { get; set; } = path =>
            Com.daldaTia.iwCommandUtilities.WDocumentManager.GetWObjectFromPath(path);

        public static Func<IWOptions, string, string, string, string> WOptionsManager_GetOptionValue { get; set; } =
            (options, optionName, optionKey, defaultValue) => WOptionsManager.GetOptionValue(options, optionName, optionKey, defaultValue);

        /// <summary>
        /// Reads a symbolic link's target through Mono.Posix-free readlink of /proc entries.
        /// </summary>
        private sealed class UnixLink
        {
            [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
            private static extern int readlink(string path, byte[] buf, int bufsiz);

            public UnixLink(string path)
            {
                var buf = new byte[4096];
                var n = readlink(path, buf, buf.Length);
                Target = n > 0 ? System.Text.Encoding.UTF8.GetString(buf, 0, n) : null;
            }

            public string Target { get; }
        }
    }
}
