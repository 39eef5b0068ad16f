using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using daldaTia.Utilities;

namespace daldaTia.Work.Utilities
{
    /// <summary>
    /// The scripts of each host category ("word", "excel", "powerpoint", "visio"): the *.js files
    /// in &lt;SysWorkFolder.Root&gt;/Scripts/&lt;category&gt;, in name order.
    /// </summary>
    public static class WScriptRepository
    {
        public static string GetScriptFolder(string category)
        {
            return Path.Combine(SysWorkFolder.Root, "Scripts", category);
        }

        public static IEnumerable<string> ReadScripts(string category)
        {
            string folder = GetScriptFolder(category);
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<string>();
            }

            return Directory.GetFiles(folder, "*.js").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(File.ReadAllText).ToList();
        }
    }
}
