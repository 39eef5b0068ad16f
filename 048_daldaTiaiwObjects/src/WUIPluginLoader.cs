using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Creates UI plugin objects named in a uiplugins.config JSON file under local application
    /// data.
    /// </summary>
    public class WUIPluginLoader
    {
        private const string UIPLUGINS_FOLDER = @"daldaTia\Work\UIPlugins";
        private const string CONFIGURE_FILE = "uiplugins.config";

        /// <summary>
        /// Loads an UI plugin
        /// </summary>
        /// <typeparam name="T">An UI plugin interface managed type</typeparam>
        /// <param name="values">UI plugin instance constructor parameters</param>
        /// <returns>A concrete UI plugin object, or null for not finding any qualified plugin</returns>
        public static T Load<T>(params object[] values) where T : class
        {
            return Load2<T>(null, values);
        }

        /// <summary>
        /// Find out the UI plugin by one of its interfaces
        /// </summary>
        /// <typeparam name="T">The default UI plugin interface managed type</typeparam>
        /// <param name="altInterface">An alternative UI plugin interface otherwise than T, meaning T is disabled.
        /// It would be ignored if set null.</param>
        /// <param name="values">UI plugin instance constructor parameters</param>
        /// <returns>A concrete UI plugin object, or null for not finding any qualified plugin</returns>
        public static T Load2<T>(Type altInterface, params object[] values) where T : class
        {
            Log.TraceEnter();
            T result = null;
            Type typeI = typeof(T);
            // Matching is by interface short name only, so both T and altInterface must be
            // interfaces.
            if (!typeI.IsInterface || 
                (altInterface != null && !altInterface.IsInterface))
            {
                throw new ArgumentException("expect interface type");
            }
            try
            {
                // The configuration is read once per process; later edits to the file are not
                // seen.
                LoadConfiguration();
                if (_plugins is null || _plugins.Items is null || !_plugins.Items.Any())
                {
                    Log.TraceExit("null");
                    return null;
                }
                UIPlugIn plugin = null;
                foreach(var item in _plugins.Items)
                {
                    // The first entry naming either interface wins, whichever appears earlier in
                    // the file.
                    if (item.InterfaceName.Equals
                        (typeI.Name, StringComparison.OrdinalIgnoreCase) ||
                        (altInterface != null &&
                        item.InterfaceName.Equals(altInterface.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        plugin = item;
                        break;
                    }
                }
                if (plugin is null)
                {
                    Log.TraceExit("null");
                    return null;
                }
                string assembly = plugin.AssemblyPath;
                // The extension is optional in the config; ".dll" is appended when missing.
                if(!assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                {
                    assembly += ".dll";
                }
                // A bare file name is looked for in the plugins folder first, then beside this
                // assembly; a path with a directory is used as given.
                if(string.IsNullOrEmpty(Path.GetDirectoryName(assembly)))
                {
                    string settingsFound = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), UIPLUGINS_FOLDER, assembly);
                    if (File.Exists(settingsFound))
                    {
                        assembly = settingsFound;
                    }
                    else
                    {
                        // CodeBase is a URI, so its path is unescaped to give a file-system
                        // directory.
                        UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                        assembly = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)), assembly);
                    }
                }
                if(!File.Exists(assembly))
                {
                    Log.Error($"UI plugin assembly does not exist: {assembly}");
                    Log.TraceExit("null");
                    return null;
                }
                // values go to the matching constructor; an instance that is not a T becomes null
                // rather than an error.
                result = Activator.CreateInstanceFrom(assembly,
                    plugin.FullyQualifiedName, false, BindingFlags.Default, null, values, null, null).Unwrap() as T;
                Log.Debug($"loaded UI plugin {plugin.FullyQualifiedName} from {assembly}");
            }
            catch (Exception ex)
            {
                // Any failure, including a null interface_name or assembly_path, is logged and
                // gives null instead of throwing.
                Log.PublishException(ExceptionType.ParsingFailed, ex, "WUIPluginLoader.Load");
            }
            Log.TraceExit();
            return result;
        }

        /// <summary>
        /// Load UIPlugins.config if it exists in the UIPlugins folder.
        /// Otherwise, UI plugin would load by default way - daldaTia.iwObjects
        /// </summary>
        private static void LoadConfiguration()
        {
            if(_configLoaded)
            {
                return;
            }
            // Set before reading, so a missing or unparsable file is never retried.
            _configLoaded = true;
            try
            {
                string configFile = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), UIPLUGINS_FOLDER, CONFIGURE_FILE);
                if(File.Exists(configFile))
                {
                    _plugins = WJsonConvert.FromJsonString<UIPlugIns>(File.ReadAllText(configFile));
                    Log.Debug($"parsed UI plugin configure file: {configFile}");
                }
            }
            catch(Exception ex)
            {
                Log.PublishException(ExceptionType.ParsingFailed, ex, "WUIPluginLoader.LoadConfiguration");
            }
        }

        [DataContract]
        public class UIPlugIns
        {
            [DataMember(Name = "plugins")]
            public UIPlugIn[] Items { get; protected set; }
        }

        [DataContract]
        public class UIPlugIn
        {
            [DataMember(Name = "interface_name")]
            public string InterfaceName { get; protected set; }
            [DataMember(Name = "fully_qualified_name")]
            public string FullyQualifiedName { get; protected set; }
            [DataMember(Name = "assembly_path")]
            public string AssemblyPath { get; protected set; }
        }

        private static bool _configLoaded = false;
        private static UIPlugIns _plugins = null;
    }
}
