/*
 * Wraps an Assembly so its types, embedded resources, evidence and code base are read through a
 * replaceable interface.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Policy;

namespace daldaTia.Utilities
{
    public interface IfIWorkAssembly
    {
        Assembly Object { get; }
        Type[] GetTypes();
        string[] GetManifestResourceNames();
        Stream GetManifestResourceStream(string name);
        IfIWorkEvidence Evidence { get; }
        string CodeBase { get; }
    }
}
