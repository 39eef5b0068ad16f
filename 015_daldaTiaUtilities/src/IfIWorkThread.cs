/*
 * Exposes a thread's name and its COM apartment state.
 */
using System.Threading;

namespace daldaTia.Utilities
{
    public interface IfIWorkThread
    {
        ApartmentState GetApartmentState();
        string Name { get; }
    }
}
