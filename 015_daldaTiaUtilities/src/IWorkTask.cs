/*
 * Runs an action on the thread pool; the async void delegate returns to the caller before the
 * action completes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkTask
    {
        public static System.Action<System.Action> Run_Async { get; set; } = async ( f ) => await Task.Run( f );
    }
}
