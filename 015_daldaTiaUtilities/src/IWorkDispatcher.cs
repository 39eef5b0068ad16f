/*
 * Wraps a WPF Dispatcher so a callback can run on its thread. Invoke queues the callback at Normal
 * priority and waits until it finishes. CurrentDispatcher wraps the dispatcher of the calling
 * thread.
 */
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkDispatcher : IfIWorkDispatcher
    {
        private Dispatcher Dispatcher { get; set; }

        public IWorkDispatcher( Dispatcher o )
        {
            this.Dispatcher = o;
        }

        public void Invoke( System.Action callback )
        {
            Dispatcher.Invoke( DispatcherPriority.Normal, callback );
        }

        public static System.Func<IfIWorkDispatcher> CurrentDispatcher { get; set; } = () => new IWorkDispatcher( Dispatcher.CurrentDispatcher );
    }
}
