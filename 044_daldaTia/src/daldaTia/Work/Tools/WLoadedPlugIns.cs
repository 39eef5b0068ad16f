using System;
using System.Collections.Generic;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// this class caches all loaded plug-ins, convenient for future developers add host calls (and to avoid loading/reloading same plug-in that implement multiple interfaces)
    /// </summary>
    /// <remarks>when adding new plug-in interface, just cast the object into the new interface. the plug-in DLL won't be loaded again.</remarks>
    public class WLoadedPlugIns : IEnumerable<KeyValuePair<WPlugInEntryPoint, PlugInBase>>
    {
        /// <summary>
        /// Keys are compared by reference, since WPlugInEntryPoint does not override Equals.
        /// Contains is the only check by assembly name.
        /// </summary>
        protected Dictionary<WPlugInEntryPoint, PlugInBase> PlugIns { get; set; }

        public WLoadedPlugIns()
        {
            PlugIns = new Dictionary<WPlugInEntryPoint, PlugInBase>();
        }

        /// <summary>
        /// remove all entries
        /// </summary>
        public void Clear()
        {
            // Clearing does not unload assemblies. It only removes the entries.
            PlugIns.Clear();
        }

        /// <summary>
        /// check if the plug-in has already been loaded
        /// </summary>
        /// <param name="entrypoint"></param>
        /// <returns></returns>
        public bool Contains(WPlugInEntryPoint entrypoint)
        {
            bool rv = false;

            // This is a linear, case-insensitive match on AssemblyName only, so two entry points
            // in the same DLL count as already loaded.
            foreach (WPlugInEntryPoint key in PlugIns.Keys)
            {
                if (0 == string.Compare(key.AssemblyName, entrypoint.AssemblyName, true))
                {
                    rv = true;
                    break;
                }
            }

            return rv;
        }

        /// <summary>
        /// add new entry
        /// </summary>
        /// <param name="entrypoint">plug-in DLL entrypoint</param>
        /// <param name="plugin">plugin host callable instance</param>
        public void Add(WPlugInEntryPoint entrypoint, PlugInBase plugin)
        {
            //sanity test
            if (entrypoint == null)
            {
                throw new ArgumentNullException("entrypoint");
            }
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            // Dictionary.Add throws on the same entry point instance added twice. Callers check
            // Contains first when loading.
            PlugIns.Add(entrypoint, plugin);
        }

        public WPlugInEntryPoint GetEntryPoint(PlugInBase plugin)
        {
            // This is a reverse lookup by reference. Add rejects null values, so a null plug-in
            // always yields null.
            foreach (KeyValuePair<WPlugInEntryPoint, PlugInBase> entry in PlugIns)
            {
                if (entry.Value == plugin)
                {
                    return entry.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// IEnumerable/GetEnumerator interface method
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<WPlugInEntryPoint, PlugInBase>> GetEnumerator()
        {
            return PlugIns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return PlugIns.GetEnumerator();
        }
    }

    /// <summary>
    /// plug-in entry point class, so far caches all Registry values plus alternative debug vlaue (similar to PlugInManifestDescriptor class!)
    /// </summary>
    public class WPlugInEntryPoint
    {
        public string AssemblyName { get; set; }
        public string TypeName { get; set; }
        public string Version { get; set; }
        public string PublicKeyToken { get; set; }
        public string Language { get; set; }
        public string ProviderName { get; set; }
        public string PlugInDescription { get; set; }
        public string ResourceName { get; set; }

        /// <summary>
        /// For logs only. Null properties print as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("'{0}' (Assembly: {1}, EntryPoint: {2}, Provider: {3}, Version: {4}, Language: {5}, PublicKeyToken: {6})", 
                                    PlugInDescription,
                                    AssemblyName,
                                    TypeName,
                                    ProviderName,
                                    Version,
                                    Language,
                                    PublicKeyToken);
        }
    }
}
