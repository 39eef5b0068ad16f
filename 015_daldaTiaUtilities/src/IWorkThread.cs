/*
 * Wraps a Thread to expose its apartment state and name. Settable delegates sleep the calling
 * thread and wrap the current thread, with each CurrentThread call creating a new wrapper.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;


namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkThread : IfIWorkThread
    {
        private Thread Thread { get; set; }

        public IWorkThread( Thread o )
        {
            this.Thread = o;
        }

        public ApartmentState GetApartmentState()
        {
            return Thread.GetApartmentState();
        }

        public string Name => Thread.Name;

        public static System.Action<int> Sleep { get; set; } = ( millisecondsTimeout ) => Thread.Sleep( millisecondsTimeout );

        public static System.Func<IfIWorkThread> CurrentThread { get; set; } = () => new IWorkThread( Thread.CurrentThread );
    }
}
