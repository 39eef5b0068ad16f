/*
 * Wraps a System.Diagnostics PerformanceCounter and exposes its raw, uncalculated value. The
 * settable factory builds the counter from category, counter and instance names and a read-only
 * flag. An unknown category or counter makes the PerformanceCounter constructor throw.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkPerformanceCounter : IfIWorkPerformanceCounter
    {
        private PerformanceCounter PerformanceCounter { get; set; }

        public IWorkPerformanceCounter( PerformanceCounter c )
        {
            this.PerformanceCounter = c;
        }

        public PerformanceCounter Object
        {
            get
            {
                return this.PerformanceCounter;
            }
        }

        public long RawValue => PerformanceCounter.RawValue;

        public static System.Func<string, string, string, bool, IfIWorkPerformanceCounter> CreateInstanceStringStringStringBool { get; set; } =
            ( categoryName, counterName, instanceName, readOnly ) => new IWorkPerformanceCounter( new PerformanceCounter( categoryName, counterName, instanceName, readOnly ) );
    }
}
