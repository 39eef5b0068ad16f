using System.Diagnostics;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Debug-build checks; compiled away in release builds.
    /// </summary>
    internal static class DEBUG
    {
        [Conditional("DEBUG")]
        public static void ASSERT(bool condition, string message)
        {
            Debug.Assert(condition, message);
        }
    }
}
