using daldaTia.Utilities;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// The call forms the document wrappers use on host objects and paths: o.ComRelease() and
    /// path.FileExists(), handed on to <see cref="ComUtil"/> and <see cref="FileUtil"/>.
    /// </summary>
    internal static class ComExtensions
    {
        public static void ComRelease(this object o) => ComUtil.ComRelease(o);

        public static int FileExists(this string path) => FileUtil.FileExists(path);
    }
}
