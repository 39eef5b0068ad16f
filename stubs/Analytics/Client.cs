// Plain stand-in for the Segment analytics client (not served): Identify and Track record the
// calls in the client's own list instead of sending them to the analytics service.
using System;
using System.Collections.Generic;

namespace Segment
{
    public class Client : IDisposable
    {
        private readonly List<Model.BaseAction> _actions = new List<Model.BaseAction>();

        public Client(string writeKey)
        {
            WriteKey = writeKey;
        }

        public string WriteKey { get; }

        public IList<Model.BaseAction> Actions => _actions;

        public void Identify(string userId, IDictionary<string, object> traits)
        {
            lock (_actions)
                _actions.Add(new Model.BaseAction("identify", userId, null, traits));
        }

        public void Track(string userId, string eventName, IDictionary<string, object> properties)
        {
            lock (_actions)
                _actions.Add(new Model.BaseAction("track", userId, eventName, properties));
        }

        public void Dispose()
        {
            lock (_actions)
                _actions.Clear();
        }
    }
}

namespace Segment.Model
{
    /// <summary>
    /// One call made on the client.
    /// </summary>
    public class BaseAction
    {
        public BaseAction(string type, string userId, string eventName, IDictionary<string, object> values)
        {
            Type = type;
            UserId = userId;
            Event = eventName;
            Values = values;
            Timestamp = DateTime.UtcNow;
        }

        public string Type { get; }
        public string UserId { get; }
        public string Event { get; }
        public IDictionary<string, object> Values { get; }
        public DateTime Timestamp { get; }
    }
}
