using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Start-up work of every client process.
    /// </summary>
    public static class Startup
    {
        /// <summary>
        /// Marks the installed version this process runs from as in use, so that a side-by-side
        /// cleanup removes only versions that no process used since: Root\SxS\&lt;file version&gt;.mark
        /// holds the install folder and the UTC time of the start. Failures never stop the start.
        /// </summary>
        public static void WriteMarkFileForSxsCleanup()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string folder = Path.Combine(SysWorkFolder.Root, "SxS");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, assembly.GetFileVersion() + ".mark"),
                    assembly.GetDirectoryName() + Environment.NewLine + DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
            }
            catch
            {
                // ignore
            }
        }
    }
}
