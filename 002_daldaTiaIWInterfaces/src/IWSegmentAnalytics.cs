/*
 * Identify and Track both take an anonymous user ID, and Track adds an event ID and a property
 * bag; both return success.
 */
using System;
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IWSegmentAnalytics
    {
        bool Identify(string anonymousUserId);
        bool Track(string anonymousUserId, string eventId, IDictionary<string, Object> properties);
    }
}
