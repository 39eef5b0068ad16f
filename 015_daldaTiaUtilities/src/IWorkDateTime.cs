/*
 * Exposes the current local time through a settable delegate, so another clock can be assigned in
 * its place.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkDateTime
    {
        public static Func<DateTime> Now { get; set; } = () =>
        {
            return DateTime.Now;
        };
    }
}
