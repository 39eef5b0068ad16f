using System;
using System.IO;
using System.Reflection;
using System.Xml;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Loads the plug-ins of one host application from the plug-in folders under a root folder.
    /// Each plug-in folder holds a manifest.xml listing its entry points:
    /// &lt;manifest&gt;&lt;plugin host="word" assembly="X.dll" type="Ns.Class" version="1.0" publicKeyToken=""
    /// language="" provider="" description="" resource=""/&gt;&lt;/manifest&gt;
    /// (host "*" or empty: every host).
    /// </summary>
    public abstract class WPlugInLoaderBase
    {
        public WPlugInHost Host { get; set; }

        protected abstract string RootFolder { get; }

        /// <summary>
        /// Loads, initializes and adds each plug-in for hostAppName not already loaded; true when one
        /// was added.
        /// </summary>
        public virtual bool Load(string hostAppName, WLoadedPlugIns plugIns)
        {
            bool ret = false;
            string root = RootFolder;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return false;
            }

            foreach (string folder in Directory.GetDirectories(root))
            {
                string manifest = Path.Combine(folder, WPluginRepo.PluginsManifestFileName);
                if (!File.Exists(manifest) || !AcceptFolder(folder))
                {
                    continue;
                }

                try
                {
                    XmlDocument xml = new XmlDocument();
                    xml.Load(manifest);
                    foreach (XmlElement e in xml.SelectNodes("//plugin"))
                    {
                        string host = e.GetAttribute("host");
                        if (!string.IsNullOrEmpty(host) && host != "*" && string.Compare(host, hostAppName, true) != 0)
                        {
                            continue;
                        }

                        WPlugInEntryPoint entry = new WPlugInEntryPoint
                        {
                            AssemblyName = Path.Combine(folder, e.GetAttribute("assembly")),
                            TypeName = e.GetAttribute("type"),
                            Version = e.GetAttribute("version"),
                            PublicKeyToken = e.GetAttribute("publicKeyToken"),
                            Language = e.GetAttribute("language"),
                            ProviderName = e.GetAttribute("provider"),
                            PlugInDescription = e.GetAttribute("description"),
                            ResourceName = e.GetAttribute("resource")
                        };
                        if (plugIns.Contains(entry))
                        {
                            continue;
                        }

                        PlugInBase plugIn = CreatePlugIn(entry);
                        if (plugIn != null && plugIn.Initialize(Host))
                        {
                            plugIns.Add(entry, plugIn);
                            Log.Debug(string.Format("plug-in loaded: {0}", entry));
                            ret = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.exGeneral, ex, string.Format("load plug-ins of '{0}'", folder));
                }
            }

            return ret;
        }

        protected virtual bool AcceptFolder(string folder)
        {
            return true;
        }

        protected virtual Assembly LoadAssembly(WPlugInEntryPoint entry)
        {
            return File.Exists(entry.AssemblyName) ? Assembly.LoadFrom(entry.AssemblyName) : null;
        }

        protected PlugInBase CreatePlugIn(WPlugInEntryPoint entry)
        {
            Assembly asm = LoadAssembly(entry);
            Type type = asm?.GetType(entry.TypeName, false);
            if (type == null || !typeof(PlugInBase).IsAssignableFrom(type))
            {
                Log.Error(string.Format("plug-in not loaded: {0}", entry));
                return null;
            }
            return (PlugInBase)Activator.CreateInstance(type);
        }
    }

    /// <summary>
    /// Side-loaded plug-ins (SideLoad folder of the work folder): loaded only when strong-name signed
    /// with this product's own key and this machine's MAC address is in the list the plug-in carries
    /// (AssemblyLoader).
    /// </summary>
    public class WPlugInSideLoader : WPlugInLoaderBase
    {
        public static Func<WPlugInLoaderBase> CreateInstance = () => new WPlugInSideLoader();

        protected override string RootFolder => Path.Combine(SysWorkFolder.Root, "SideLoad");

        protected override Assembly LoadAssembly(WPlugInEntryPoint entry)
        {
            return AssemblyLoader.LoadValidatedSideLoadAssembly(entry.AssemblyName, entry.ResourceName, out IfIWorkAssembly asm) ? asm.Object : null;
        }
    }

    /// <summary>
    /// Plug-ins downloaded from the servers into the user's plug-in cache (complete folders only).
    /// </summary>
    public class WServerPlugInLoader : WPlugInLoaderBase
    {
        public static Func<WPlugInLoaderBase> CreateInstance = () => new WServerPlugInLoader();

        protected override string RootFolder => WPluginRepo.GetCacheRootFolder();

        protected override bool AcceptFolder(string folder)
        {
            return WPluginLock.Unlock(folder);
        }
    }

    /// <summary>
    /// Plug-ins pre-downloaded for every user (Work Tools) into the machine-wide cache.
    /// </summary>
    public class WCommonPlugInLoader : WServerPlugInLoader
    {
        public static new Func<WPlugInLoaderBase> CreateInstance = () => new WCommonPlugInLoader();

        protected override string RootFolder => WPluginRepo.GetCommonCacheRootFolder();
    }
}
