using System;
using daldaTia.Utilities;

namespace dalveMex
{
    /// <summary>
    /// Creates a MAPI object: the managed MAPIEx component when its assembly is found in the
    /// program's folder (class "MAPIEx.&lt;name&gt;, MAPIEx"), else through the native MAPI library.
    /// </summary>
    public static class MAPIObjects
    {
        public static object New(string sClassName, Func<object> createNative)
        {
            Type type = IWorkType.GetTypeFromTypeName("MAPIEx." + sClassName + ", MAPIEx");
            return type != null ? Activator.CreateInstance(type) : createNative();
        }
    }
}
