/*
 * Abstract base that joins the shared work timer with a DoWork entry point.
 */
using daldaTia.Utilities;


namespace iwWCS
{
    public abstract class BaseServiceAgent : BaseWorkTimer, IServiceBroker
    {
        public abstract bool DoWork();
    }
}
