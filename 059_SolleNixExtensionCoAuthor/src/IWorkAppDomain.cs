// The current application domain behind IfIWorkAppDomain (assembly list and resolve event).
using System;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
    public class IWorkAppDomain : IfIWorkAppDomain
    {
        private readonly AppDomain _domain;

        public IWorkAppDomain(AppDomain domain) { _domain = domain; }

        public Assembly[] GetAssemblies() { return _domain.GetAssemblies(); }

        public event ResolveEventHandler AssemblyResolve
        {
            add { _domain.AssemblyResolve += value; }
            remove { _domain.AssemblyResolve -= value; }
        }

        public static Func<IfIWorkAppDomain> CurrentDomain { get; set; } = () => new IWorkAppDomain(AppDomain.CurrentDomain);
    }
}
