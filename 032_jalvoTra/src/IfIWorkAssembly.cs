using System.Reflection;

namespace jalvoTra
{
    /// <summary>
    /// Wrapper over an Assembly so that reflection and resource access can be replaced.
    /// </summary>
    public interface IfIWorkAssembly
    {
        /// <summary>
        /// Wrapper for assembly
        /// </summary>
        Assembly Object
        { get; }

        /// <summary>
        /// wrapper for GetTypes
        /// </summary>
        /// <returns></returns>
        System.Type[] GetTypes();

        /// <summary>
        /// Wrapper for GetManifestResourceNames
        /// </summary>
        /// <returns></returns>
        string[] GetManifestResourceNames();

        /// <summary>
        /// Wrpper for GetManifestResourceStream
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        System.IO.Stream GetManifestResourceStream(string name);

        /// <summary>
        /// Wrapper for Assembly.Evidence
        /// </summary>
        IfIWorkEvidence Evidence
        { get; }

        /// <summary>
        /// CodeBase is a URI; callers convert it with Uri.LocalPath to get a file path.
        /// </summary>
        string CodeBase { get; }
    }
}
