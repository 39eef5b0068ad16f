/*
 * A log4net appender that sends each logging event to Application Insights as a trace.
 * ActivateOptions must run first: it builds the telemetry client only when an instrumentation key
 * is set, and takes the role instance from the current user's registry and the account and node
 * name from the machine's domain. Append copies the event's own properties into a string
 * dictionary, maps the log4net level to a severity and sends the rendered text, or the exception
 * summary, through that client. Errors in setup and in sending go to Trace and are not thrown to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using log4net.Appender;
using log4net.Core;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.Win32;


namespace daldaTia.Log4NetAppender
{
    public class ApplicationInsightsAppender : AppenderSkeleton
    {
        /// <summary>
        /// Registry key under the current user that GetRoleInstance reads, using the value name
        /// declared on the next line.
        /// </summary>
        private const string KEY_LOGGER = @"Software\daldaTia\Work\10.0\Client\Logger";
        private const string VALUE_CLOUD_ROLEINSTANCE = "CloudRoleInstance";
        /// <summary>
        /// Stays null unless ActivateOptions ran with a non-empty key and without an exception, and
        /// Append and Flush both check for null.
        /// </summary>
        private TelemetryClient Client { get; set; }
        public string InstrumentationKey { get; set; }
        /// <summary>
        /// A layout is needed because RenderLoggingEvent formats the message text with it.
        /// </summary>
        protected override bool RequiresLayout => true;

        public override void ActivateOptions()
        {
            base.ActivateOptions();

            try
            {
                // With no key the client is never created, so Append returns early and every event
                // is dropped.
                if (!String.IsNullOrEmpty(InstrumentationKey))
                {
                    Client = new TelemetryClient();
                    Client.Context.InstrumentationKey = InstrumentationKey;
                    Client.Context.Cloud.RoleInstance = GetRoleInstance();

                    var accountId = GetDomainName();
                    Client.Context.User.AccountId = accountId;
                    // The same domain-derived value serves as both the user account id and the
                    // internal node name.
                    Client.Context.GetInternalContext().NodeName = accountId;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        public override bool Flush(int millisecondsTimeout)
        {
            Client?.Flush(); // This call is async. The given timeout can't be applied.

            // Reports success even though buffered telemetry may not have been sent yet.
            return true;
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (loggingEvent == null)
            {
                throw new ArgumentNullException(nameof(loggingEvent));
            }

            if (Client == null)
            {
                return;
            }

            try
            {
                var properties = new Dictionary<string, string>();

                var eventProperties = loggingEvent.GetProperties();
                if (eventProperties != null)
                {
                    foreach (var key in eventProperties.GetKeys())
                    {
                        // Keys beginning with "log4net" in any case, such as log4net:HostName, are
                        // skipped, as are entries whose value is null.
                        if (!String.IsNullOrEmpty(key)
                            && !key.StartsWith("log4net", StringComparison.OrdinalIgnoreCase))
                        {
                            var value = eventProperties[key];
                            if (value != null)
                            {
                                properties.Add(key, value.ToString());
                            }
                        }
                    }
                }

                var severityLevel = MapSeverityLevel(loggingEvent.Level);
                string message = String.Empty;
                if (loggingEvent.ExceptionObject != null)
                {
                    // An exception becomes the trace text, for example "System.IO.IOException:
                    // Disk full", and the rendered text is kept in the "Message" property.
                    message = $"{loggingEvent.ExceptionObject.GetType()}: {loggingEvent.ExceptionObject.Message}";

                    if (loggingEvent.RenderedMessage != null)
                    {
                        properties.Add("Message", RenderLoggingEvent(loggingEvent));
                    }
                }
                else if (loggingEvent.RenderedMessage != null)
                {
                    message = RenderLoggingEvent(loggingEvent);
                }

                // A null level gives no severity, so the trace is sent without one.
                if (severityLevel.HasValue)
                {
                    Client.TrackTrace(message, severityLevel.Value, properties);
                }
                else
                {
                    Client.TrackTrace(message, properties);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private string GetRoleInstance()
        {
            string roleInstance = String.Empty;
            try
            {
                using (var logger = Registry.CurrentUser.OpenSubKey(KEY_LOGGER, false))
                {
                    // A missing key or value gives null, not the empty string set above.
                    roleInstance = logger?.GetValue(VALUE_CLOUD_ROLEINSTANCE)?.ToString();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            return roleInstance;
        }

        private string GetDomainName()
        {
            string domainName = string.Empty;

            try
            {
                domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            // Falls back to the Windows user's domain when the machine has no DNS domain or the
            // lookup failed.
            if (String.IsNullOrEmpty(domainName))
            {
                domainName = Environment.UserDomainName;
            }

            return domainName;
        }

        /// <summary>
        /// Each level falls into the band below the next threshold: Debug (30000) gives Verbose,
        /// Notice (50000) gives Information, Error (70000) gives Error, and Severe or Fatal gives
        /// Critical.
        /// </summary>
        private SeverityLevel? MapSeverityLevel(Level logginEventLevel)
        {
            if (logginEventLevel == null)
            {
                return null;
            }
            else if (logginEventLevel.Value < Level.Info.Value)
            {
                return SeverityLevel.Verbose;
            }
            else if (logginEventLevel.Value < Level.Warn.Value)
            {
                return SeverityLevel.Information;
            }
            else if (logginEventLevel.Value < Level.Error.Value)
            {
                return SeverityLevel.Warning;
            }
            else if (logginEventLevel.Value < Level.Severe.Value)
            {
                return SeverityLevel.Error;
            }

            return SeverityLevel.Critical;
        }
    }
}
