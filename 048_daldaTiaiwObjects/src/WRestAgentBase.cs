/*
 * Gives REST agents per-thread request status. After a request, a derived agent copies the return
 * code, error text, exception, response body and rate limit into a cache keyed by the calling
 * thread's managed id. The public status properties read back what the current thread last stored,
 * so one agent can serve several threads without one thread seeing another's result. Success means
 * a status code from 200 to 202 inclusive.
 */
using System;
using System.Collections.Generic;

using System.Threading;

namespace daldaTia.iwObjects
{
    using Utilities;
    using Work.RestServices;

    public abstract class WRestAgentBase : daldaTia.IWInterfaces.IWRestAgentStatus
    {
        /// <summary>
        /// One cache per agent instance; the lock inside it serializes access from every thread
        /// using this agent.
        /// </summary>
        protected WThreadBoundRestAgentStatusCache StatusCache { get; set; } = new WThreadBoundRestAgentStatusCache();

        protected WRestAgentBase()
        {
        }

        public Int32 LastReturnCode
        {
            get
            {
                // GetMatchedStatus never returns null. On a thread with no entry it stores and
                // returns a blank status, so LastReturnCode reads 0 and Succeeded is false.
                return this.StatusCache.GetMatchedStatus().LastReturnCode;
            }
        }

        public String LastRequestError
        {
            get
            {
                return this.StatusCache.GetMatchedStatus().LastRequestError;
            }
        }

        public Int32 XRateLimit
        {
            get
            {
                return this.StatusCache.GetMatchedStatus().XRateLimit;
            }
        }

        public System.Exception LastRequestException
        {
            get
            {
                return this.StatusCache.GetMatchedStatus().LastRequestException;
            }
        }

        public string LastResponse
        {
            get
            {
                return this.StatusCache.GetMatchedStatus().LastResponse;
            }
        }

        public bool Succeeded
        {
            get
            {
                return this.ValidateStatusCode(this.LastReturnCode);
            }
        }

        /// <summary>
        /// Drops only the calling thread's entry; other threads keep their last status.
        /// </summary>
        protected void ClearErrorInfo()
        {
            this.StatusCache.Clear();
        }

        /// <summary>
        /// Overload for raw API requests. The other overload copies status from another agent,
        /// letting a wrapping agent pass on the result of an inner one.
        /// </summary>
        protected void PostRequest(WApiBase req)
        {
            this.StatusCache.AddOrUpdate(req);
        }

        protected void PostRequest(WRestAgentBase req)
        {
            this.StatusCache.AddOrUpdate(req);
        }

        protected bool ValidateStatusCode(int statusCode)
        {
            return WRestAgentStatus.ValidateStatusCode(statusCode);
        }

        public class WRestAgentStatus : IWInterfaces.IWRestAgentStatus
        {
            public static bool ValidateStatusCode(int statusCode)
            {
                // Accepts 200, 201 and 202 only; for example, 204 or 0 counts as failure.
                return statusCode >= 200 && statusCode <= 202;
            }
            public int LastReturnCode { get; set; }

            public string LastRequestError { get; set; }

            public Exception LastRequestException { get; set; }

            public string LastResponse { get; set; }

            public int XRateLimit { get; set; }

            public bool Succeeded
            {
                get
                {
                    return ValidateStatusCode(this.LastReturnCode);
                }
            }
        }

        public class WThreadBoundRestAgentStatusCache
        {
            /// <summary>
            /// Keyed by ManagedThreadId. Entries leave only through Clear or are replaced by
            /// AddOrUpdate, so an entry remains for each thread that ever touched the agent.
            /// </summary>
            private Dictionary<int, WRestAgentStatus> Data { get; set; } = new Dictionary<int, WRestAgentStatus>();

            private readonly object _lock = new object();

            public void Clear()
            {
                lock(this._lock)
                {
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    if (this.Data.ContainsKey(threadId))
                    {
                        this.Data.Remove(threadId);
                    }
                }
            }

            public void AddOrUpdate(WApiBase req)
            {
                lock (this._lock)
                {
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    // The entry is replaced rather than mutated, so a status object already
                    // returned by GetMatchedStatus keeps its old values instead of changing under
                    // the caller.
                    if (this.Data.ContainsKey(threadId))
                    {
                        this.Data.Remove(threadId);
                    }

                    this.Data.Add(threadId, new WRestAgentStatus()
                    {
                        LastReturnCode = req.LastReturnCode,
                        LastRequestError = req.LastRequestError,
                        LastRequestException = req.LastRequestException,
                        LastResponse = req.LastResponse,
                        XRateLimit = req.XRateLimit,
                    });
                }
            }

            public void AddOrUpdate(WRestAgentBase req)
            {
                lock (this._lock)
                {
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    if (this.Data.ContainsKey(threadId))
                    {
                        this.Data.Remove(threadId);
                    }

                    this.Data.Add(threadId, new WRestAgentStatus()
                    {
                        LastReturnCode = req.LastReturnCode,
                        LastRequestError = req.LastRequestError,
                        LastRequestException = req.LastRequestException,
                        LastResponse = req.LastResponse,
                    });
                }
            }

            /// <summary>
            /// Creates an empty entry on first access so the caller always gets an object. The
            /// lookup happens inside the lock, but the returned object is read outside it.
            /// </summary>
            public WRestAgentStatus GetMatchedStatus()
            {
                WRestAgentStatus status = null;

                lock (this._lock)
                {
                    int threadId = Thread.CurrentThread.ManagedThreadId;
                    if (!this.Data.ContainsKey(threadId))
                    {
                        this.Data.Add(threadId, new WRestAgentStatus());
                    }

                    status = this.Data[threadId];
                }

                return status;
            }
        }
    }
}
