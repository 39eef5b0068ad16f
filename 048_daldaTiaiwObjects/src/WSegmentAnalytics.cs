/*
 * Sends Segment identify and track calls through one lazily created Segment client per instance.
 * Identify and Track start the client on first use, make the call under a shared lock, and report
 * success as a bool; failures are logged rather than thrown. Start and Stop create and release the
 * client and flip the Running flag, and Dispose stops it. The static Instance holds a shared
 * object built with the development write key. WProdSegmentAnalytics keeps its own separate static
 * instance, which uses the production key through the overridden SegmentKey.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;

namespace daldaTia.iwObjects
{
    // This class publishes events to analytics server.
    public class WSegmentAnalytics : IWSegmentAnalytics, IDisposable
    {
        /// <summary>
        /// Guards both the _running flag and every use of AnalyticsClient.
        /// </summary>
        private readonly object _lock = new object();
        private const string DEV_SEGMENT_KEY = "<SEGMENT_DEV_WRITE_KEY>";
        private static WSegmentAnalytics _instance;
        private bool _running = false;

        #region Properties

        /// <summary>
        /// Created on first access. After DisposeInstance, the next access builds a fresh object.
        /// </summary>
        public static IWSegmentAnalytics Instance => _instance ?? (_instance = new WSegmentAnalytics());

        public static void DisposeInstance()
        {
            _instance?.Dispose();
            _instance = null;
        }

        private Segment.Client AnalyticsClient { get; set; }

        private bool Running
        {
            get
            {
                bool val;
                lock (_lock) { val = _running; }
                return val;
            }
            set
            {
                lock (_lock) { _running = value; }
            }
        }

        #endregion Properties

        #region IWAnalytics implementation

        public bool Identify(string anonymousUserId)
        {
            bool success = false;

            // If Start fails it only logs and leaves Running false, so the call below is skipped
            // and false is returned.
            if (!Running)
            {
                Start();
            }

            if (Running)
            {
                try
                {
                    // If a Stop runs between the Running check and this lock, AnalyticsClient is
                    // null here. The resulting exception is caught and the method returns false.
                    lock (_lock)
                    {
                        AnalyticsClient.Identify(anonymousUserId, null);
                        Log.Debug("Segment analytics - Identify: " + anonymousUserId);
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.ERROR, ex);
                }
            }

            return success;
        }

        public bool Track(string anonymousUserId, string eventId, IDictionary<string, object> properties)
        {
            bool success = false;

            if (!Running)
            {
                Start();
            }

            if (Running)
            {
                try
                {
                    lock (_lock)
                    {
                        AnalyticsClient.Track(anonymousUserId, eventId, properties);
                        Log.Debug("Segment analytics - Track: " + anonymousUserId + ", " + eventId);
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.ERROR, ex);
                }
            }

            return success;
        }

        #endregion IWAnalytics

        #region Implementation

        protected void Start()
        {
            try
            {
                if (!Running)
                {
                    lock (_lock)
                    {
                        // Running is set only after the client constructor returns. An exception
                        // from Client therefore leaves the service stopped, and the next Identify
                        // or Track tries Start again.
                        AnalyticsClient = new Client(SegmentKey);
                    }

                    Running = true;
                    Log.Debug("Started Segment analytics service");
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ERROR, e);
            }
        }

        /// <summary>
        /// Subclasses override this to choose the write key; the base class returns the development
        /// key.
        /// </summary>
        protected virtual string SegmentKey => DEV_SEGMENT_KEY;

        protected void Stop()
        {
            try
            {
                if (Running)
                {
                    // Running is cleared before the client is disposed, so new calls stop reaching
                    // it. Errors from the client's Dispose are swallowed, and the reference is
                    // cleared either way.
                    Running = false;

                    lock (_lock)
                    {
                        try { AnalyticsClient?.Dispose(); }
                        catch { }
                        AnalyticsClient = null;
                    }

                    Log.Debug("Stopped Segment analytics service");
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.ERROR, e);
            }
        }

        #endregion Implementation

        #region IDispose

        protected bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Stop();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }

    public class WProdSegmentAnalytics : WSegmentAnalytics
    {
        private const string PROD_SEGMENT_KEY = "<SEGMENT_PROD_WRITE_KEY>";
        private static WSegmentAnalytics _instance;

        protected override string SegmentKey => PROD_SEGMENT_KEY;

        /// <summary>
        /// The new modifier hides the base Instance, so WProdSegmentAnalytics.Instance and
        /// WSegmentAnalytics.Instance are separate objects with separate keys.
        /// </summary>
        public static new IWSegmentAnalytics Instance => _instance ?? (_instance = new WProdSegmentAnalytics());

        public static new void DisposeInstance()
        {
            _instance?.Dispose();
            _instance = null;
        }
    }
}
