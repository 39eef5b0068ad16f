/*
 * Wraps a PerformanceCounter and exposes only its raw sample value.
 */
using System.Diagnostics;

namespace daldaTia.Utilities
{
    public interface IfIWorkPerformanceCounter
    {
        PerformanceCounter Object { get; }
        long RawValue { get; }
    }
}
