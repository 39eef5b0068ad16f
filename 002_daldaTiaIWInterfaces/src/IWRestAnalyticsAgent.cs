/*
 * Disposable agent that tracks one named event with a property bag and returns a success flag.
 */
using System;
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IWRestAnalyticsAgent : IDisposable
    {
        bool Track(string eventId, IDictionary<string, Object> properties);
    }
}
