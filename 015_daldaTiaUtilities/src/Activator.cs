/*
 * Creates an object from an assembly file while the process's current directory points at that
 * file's folder. The creation calls are held as settable delegates so another implementation can
 * be swapped in. CreateInstanceFromCurrentDirectory takes the folder from the file path and
 * switches to it through a CurrentDirectory object. That object remembered the previous directory
 * when it was built. The method then calls the CreateInstanceFrom delegate and switches back in a
 * finally block, whether creation succeeds or throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkActivator
    {
        public static IfIWorkObjectHandle CreateInstanceFromCurrentDirectory( string assemblyFile, string typeName )
        {
            string directory = FileUtil.GetFileDirectory( assemblyFile );
            // GetInstance captures the directory in effect now, before SetCurrentDirectory moves
            // away from it; a null or empty directory leaves the current directory unchanged.
            CurrentDirectory curDir = CurrentDirectory.GetInstance().SetCurrentDirectory( directory );
            try
            {
                var result = CreateInstanceFrom( assemblyFile, typeName );
                return result;
            }
            finally
            {
                curDir.RestoreCurrentDirectory();
            }
        }

        public static System.Func<Type, object> CreateInstance { get; set; } = ( type ) => Activator.CreateInstance( type );

        public static System.Func<Type, object[], object> CreateInstanceWithArgs { get; set; } = ( type, args ) => Activator.CreateInstance( type, args );

        /// <summary>
        /// The runtime's ObjectHandle is wrapped in an IWorkObjectHandle; the created object itself
        /// is reached later through Unwrap.
        /// </summary>
        public static System.Func<string, string, IfIWorkObjectHandle> CreateInstanceFrom { get; set; } = ( assemblyFile, typeName ) => IWorkObjectHandle.CreateInstance( Activator.CreateInstanceFrom( assemblyFile, typeName ) );
    }

    public class CurrentDirectory
    {
        /// <summary>
        /// Read once at construction, so RestoreCurrentDirectory returns to the directory that was
        /// current when GetInstance was called, even after several SetCurrentDirectory calls.
        /// </summary>
        private readonly string sOriginalCurrentDirectory = System.IO.Directory.GetCurrentDirectory();

        /// <summary>
        /// Changes current directory to this instance.
        /// </summary>
        /// <param name="sPath">
        /// Path to set current directory.
        /// If null or empty the SetCurrentDirectory method has no effect.
        /// </param>
        /// <returns>Returns this.</returns>
        public CurrentDirectory SetCurrentDirectory( string sPath )
        {
            if( !string.IsNullOrEmpty( sPath ) )
            {
                System.IO.Directory.SetCurrentDirectory( sPath );
            }

            return this;
        }

        /// <summary>
        /// Restore current directory of this object.
        /// </summary>
        public void RestoreCurrentDirectory()
        {
            System.IO.Directory.SetCurrentDirectory( sOriginalCurrentDirectory );
        }

        /// <summary>
        /// Construction goes only through GetInstance.
        /// </summary>
        private CurrentDirectory() { }

        public static CurrentDirectory GetInstance()
        {
            return new CurrentDirectory();
        }
    }
}
