/*
 * Wraps a reflection Assembly behind IfIWorkAssembly and offers static delegates that load or
 * fetch assemblies and return them wrapped. Instance members forward straight to the held
 * Assembly, and Evidence wraps the assembly's evidence through IWorkEvidence.CreateInstance. Load,
 * LoadFrom and ReflectionOnlyLoadFrom return null instead of a wrapper when the runtime call
 * yields null. Failures the runtime reports by exception reach the caller unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security.Policy;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkAssembly : IfIWorkAssembly
    {
        private Assembly Assembly { get; set; }

        public IWorkAssembly( Assembly o )
        {
            this.Assembly = o;
        }

        public Assembly Object
        {
            get
            {
                return this.Assembly;
            }
        }

        public System.Type[] GetTypes()
        {
            return Assembly.GetTypes();
        }

        public string[] GetManifestResourceNames()
        {
            return Assembly.GetManifestResourceNames();
        }

        public Stream GetManifestResourceStream( string name )
        {
            return Assembly.GetManifestResourceStream( name );
        }

        public IfIWorkEvidence Evidence
        {
            get
            {
                Evidence ev = Assembly.Evidence;
                // A null Evidence gives null rather than a wrapper around null.
                return ev != null ? IWorkEvidence.CreateInstance( ev ) : null;
            }
        }

        public string CodeBase => Assembly.CodeBase;

        /// <summary>
        /// Load is a readonly field and cannot be replaced, unlike the other loaders, which are
        /// settable properties.
        /// </summary>
        public static readonly System.Func<AssemblyName, IfIWorkAssembly> Load = ( assemblyRef ) =>
        {
            Assembly assembly = Assembly.Load( assemblyRef );
            return assembly != null ? new IWorkAssembly( assembly ) : (IfIWorkAssembly )null;
        };

        public static System.Func<string, IfIWorkAssembly> LoadFrom { get; set; } = ( assemblyFile ) =>
        {
            Assembly assembly = Assembly.LoadFrom( assemblyFile );
            return assembly != null ? new IWorkAssembly( assembly ) : ( IfIWorkAssembly )null;
        };

        public static System.Func<string, IfIWorkAssembly> ReflectionOnlyLoadFrom { get; set; } = ( assemblyFile ) =>
        {
            Assembly assembly = Assembly.ReflectionOnlyLoadFrom( assemblyFile );
            return assembly != null ? new IWorkAssembly( assembly ) : ( IfIWorkAssembly )null;
        };

        public static System.Func<IfIWorkAssembly> GetExecutingAssembly { get; set; } = () => new IWorkAssembly( Assembly.GetExecutingAssembly() );
    }
}
