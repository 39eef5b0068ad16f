using System;
using System.IO;
using System.Linq;
using System.Reflection;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Host utilities handed to plug-ins (WPlugInHost.Util).
    /// </summary>
    public class WPlugInHostUtil : IPlugInHostUtil
    {
        public static Func<IPlugInHostUtil> CreateInstance = () => new WPlugInHostUtil();

        /// <summary>
        /// Creates typeName from the add-in's assembly: one already loaded in this process, else the
        /// file beside this library. Returns null when the type is not found or is not a T.
        /// </summary>
        public T CreateObjectFromAddin<T>(string addinName, string assemblyName, string typeName) where T : class
        {
            try
            {
                Assembly asm = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => string.Compare(a.GetName().Name, Path.GetFileNameWithoutExtension(assemblyName), true) == 0);
                if (asm == null)
                {
                    string file = Path.Combine(Path.GetDirectoryName(typeof(WPlugInHostUtil).Assembly.Location), Path.GetFileName(assemblyName));
                    asm = Assembly.LoadFrom(file.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? file : file + ".dll");
                }
                Type t = asm.GetType(typeName, false, true);
                return t == null ? null : Activator.CreateInstance(t) as T;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.exGeneral, ex, string.Format("CreateObjectFromAddin {0}: {1}, {2}", addinName, assemblyName, typeName));
                return null;
            }
        }
    }
}
