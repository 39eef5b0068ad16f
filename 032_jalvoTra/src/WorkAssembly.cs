using System.Reflection;
using System.Runtime.CompilerServices;
using daldaTia.Utilities;

namespace jalvoTra
{
    /// <summary>
    /// daldaTia.Utilities' IWorkAssembly (GetExecutingAssembly and the other hooks) with the
    /// calling assembly.
    /// </summary>
    public class WorkAssembly : IWorkAssembly
    {
        public WorkAssembly(Assembly assembly) : base(assembly)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IfIWorkAssembly GetCallingAssembly()
        {
            return new WorkAssembly(Assembly.GetCallingAssembly());
        }
    }
}
