using System.Collections.Generic;
using System.Linq;
using daldaTia.Log4NetAppender;
using log4net.Core;
using log4net.Layout;
using log4net.Util;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Xunit;

namespace Tests.P012
{
    public class ApplicationInsightsAppenderTests
    {
        private class ListChannel : ITelemetryChannel
        {
            public readonly List<ITelemetry> Sent = new List<ITelemetry>();
            public bool? DeveloperMode { get; set; }
            public string EndpointAddress { get; set; }
            public void Send(ITelemetry item) { lock (Sent) Sent.Add(item); }
            public void Flush() { }
            public void Dispose() { }
        }

        [Fact]
        public void LoggedEventReachesTheChannelAsTrace()
        {
            var channel = new ListChannel();
#pragma warning disable CS0618
            TelemetryConfiguration.Active.TelemetryChannel = channel;
#pragma warning restore CS0618
            var appender = new ApplicationInsightsAppender { InstrumentationKey = "00000000-0000-0000-0000-000000000012", Layout = new PatternLayout("%message") };
            appender.ActivateOptions();

            var props = new PropertiesDictionary();
            props["DocId"] = 42;
            props["log4net:HostName"] = "skipped";
            appender.DoAppend(new LoggingEvent(new LoggingEventData { Level = Level.Warn, Message = "profile saved", LoggerName = "t", Properties = props }));

            var trace = channel.Sent.OfType<TraceTelemetry>().Single();
            Assert.Equal("profile saved", trace.Message);
            Assert.Equal(SeverityLevel.Warning, trace.SeverityLevel);
            Assert.Equal("42", trace.Properties["DocId"]);
            Assert.False(trace.Properties.ContainsKey("log4net:HostName"));
        }
    }
}
