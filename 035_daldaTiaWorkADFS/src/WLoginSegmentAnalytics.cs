/*
 * Sends login analytics through WRestAnalyticsAgent using an anonymized user id taken from the
 * user/me JSON. TrackUserLoginAsync sends an identify call, and TrackAppLoginAsync sends a track
 * event with client, server and login-method properties. Work runs only inside a process named
 * iwsingleton, and on the thread pool. One shared instance links the two: while an identify is
 * running, a track call waits on an AutoResetEvent for up to 60 seconds for it to finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Work.RestServices;
using daldaTia.iwObjects;

namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// WLoginSegmentAnalytics helps send user login analytics data using Segment.io's sdk libraries.
    /// - Use Instance to track user login first using the identify function of the sdk library
    ///   this would thus tell segment the UserId attribute
    /// - Then call AppLogin for all other apps to track track user's action, this would thus tell segment
    ///   the UserId and other information attributes for that user
    /// </summary>
    class WLoginSegmentAnalytics
    {
        #region internal
        /// <summary>
        /// Created lazily by Instance and shared so the in-progress flag and completion event are
        /// common to both kinds of call.
        /// </summary>
        private static WLoginSegmentAnalytics _instance;
        #endregion internal

        #region private
        private bool TrackingUserInProgress { get; set; }
        /// <summary>
        /// Starts unsignaled. Each Set releases a single waiting track call, or stays signaled
        /// until the next wait if none is waiting. With two track calls waiting, one is released
        /// and the other waits out its timeout.
        /// </summary>
        private AutoResetEvent TrackingUserCompleteHandle { get; set; }
        private readonly object _lock = new object();
        #endregion private

        #region constructor

        private WLoginSegmentAnalytics()
        {
            TrackingUserCompleteHandle = new AutoResetEvent(false);
        } 

        #endregion constructor

        internal static WLoginSegmentAnalytics Instance => _instance ?? (_instance = new WLoginSegmentAnalytics());

        private static bool IsAllowedProcess()
        {
            // Compared case-insensitively with the current process name; in any other process both
            // tracking calls return without sending.
            return string.Equals(IWorkProcess.GetCurrentProcess().ProcessName,
                "iwsingleton", StringComparison.InvariantCultureIgnoreCase);
        }
        
        /// <summary>
        /// TrackUserLoginAsync helps send user login analytics data "identify" using Segment.io's sdk.
        /// </summary>
        /// <param name="hostUrl">Host url</param>
        /// <param name="appToken">App token</param>
        /// <param name="restUserMeJsonData">Json rest response from user/me rest</param>
        public async Task TrackUserLoginAsync(string hostUrl, string appToken, string restUserMeJsonData)
        {
            // Validation runs outside the try, so invalid arguments fault the returned task
            // instead of being logged.
            ValidateParams(hostUrl, appToken, restUserMeJsonData);
            try
            {
                if (!IsAllowedProcess())
                {
                    return;
                }

                // The flag and event are set under the lock before the work starts, so a track
                // call that checks the flag afterwards will wait.
                lock (_lock)
                {
                    TrackingUserInProgress = true;
                    TrackingUserCompleteHandle.Reset();
                }

                // TrackUserLogin catches its own exceptions and its bool result is discarded, so
                // the flag is cleared and the event set whether or not the identify succeeded.
                await Task.Run(() => TrackUserLogin(restUserMeJsonData, hostUrl));
                lock (_lock)
                {
                    TrackingUserInProgress = false;
                    TrackingUserCompleteHandle.Set();
                }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        /// <summary>
        /// Reads Data.UserId from the user/me JSON and returns false without sending when it is
        /// empty. Otherwise it calls Identify with the id GetAnonymousID derives, not the raw one.
        /// </summary>
        private bool TrackUserLogin(string restUserMeJsonData, string hostUrl)
        {
            bool tracked = false;
            try
            {
                string actualUserId = WRestJsonConvert.FromJsonString<WRestLogin.JsonUserMeData>(restUserMeJsonData).Data.UserId;
                if (string.IsNullOrEmpty(actualUserId))
                {
                    Logger.LogMessage("server does not support userid, skipped Segment analytics");
                    return false;
                }

                string anonymizedUserid = WRestAnalyticsAgent.GetAnonymousID(actualUserId);
                tracked = WRestAnalyticsAgent
                    .GetAnalyticsObject(hostUrl)
                    .Identify(anonymizedUserid);

                if (!tracked)
                {
                    Logger.LogMessage("[Error] Segment analytics Identify call failed");
                }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
            return tracked;
        }

        /// <summary>
        /// TrackAppLoginAsync helps send app login analytics data "track" using Segment.io's sdk.
        /// </summary>
        /// <param name="hostUrl">Host url</param>
        /// <param name="clientProcName">Client app details</param>
        /// <param name="restUserMeJsonData">User details json</param>
        /// <param name="restApiJsonData">Server Details json</param>
        public async Task TrackAppLoginAsync(string hostUrl,
            string clientProcName, string restUserMeJsonData,
            string restApiJsonData, CommonLoginTypes loginType)
        {
            // Validation and the process check run outside any try, so bad arguments fault the
            // returned task; exceptions inside TrackAppLogin are caught there.
            ValidateParams(hostUrl, clientProcName, restUserMeJsonData, restApiJsonData);
            if (!IsAllowedProcess())
            {
                return;
            }

            await Task.Run(() => TrackAppLogin(hostUrl, clientProcName, restUserMeJsonData, restApiJsonData, loginType));
        }

        private bool TrackAppLogin(string hostUrl, string clientProcName, string restUserMeJsonData,
            string restApiJsonData, CommonLoginTypes loginType)
        {
            bool tracked = false;
            try
            {
                // Waits at most 60000 ms for a running identify, ignoring WaitOne's result, so
                // after a timeout the event is sent anyway.
                if (TrackingUserInProgress)
                {
                    TrackingUserCompleteHandle.WaitOne(60000);
                }

                string actualUserId = WRestJsonConvert.FromJsonString<WRestLogin.JsonUserMeData>(restUserMeJsonData).Data.UserId;
                if (string.IsNullOrEmpty(actualUserId))
                {
                    Logger.LogMessage("server does not support userid, skipped Segment analytics");
                    return false;
                }

                // The anonymized id replaces the raw one, both as the event's user and as the
                // userId property.
                actualUserId = WRestAnalyticsAgent.GetAnonymousID(actualUserId);

                IDictionary<string,object> properties = new Dictionary<string, object>();
                string authProvider = "";
                // Only Saml and OAuth2 map to a loginMethod value; any other login type omits the
                // property and logs a warning.
                switch (loginType)
                {
                    case CommonLoginTypes.Saml:
                        authProvider = "saml";
                        break;
                    case CommonLoginTypes.OAuth2:
                        authProvider = "OAuth2";
                        break;
                }

                if (!string.IsNullOrEmpty(authProvider))
                {
                    properties.Add("loginMethod", authProvider);
                }
                else
                {
                    Logger.LogMessage("[Warn] Segment analytics - auth provider is not available");
                }

                // Replaces the application details with the caller's process name and adds server
                // details from hostUrl and the API JSON before its fields are read into the
                // properties.
                IWInterfaces.IWClientEnvironment wWClient = WGlobals.ClientEnvironment.ReplaceApplicationDetails(clientProcName)
                    .AddServerDetails(hostUrl, restApiJsonData);

                properties.Add("clientName", wWClient.ClientName);
                properties.Add("clientVersion", wWClient.ClientVersion);
                properties.Add("clientAppName", wWClient.ApplicationName);
                properties.Add("clientAppVersion", wWClient.ApplicationVersion);
                properties.Add("customerId", wWClient.CustomerId);
                properties.Add("customerType", wWClient.CustomerType);
                properties.Add("device", wWClient.DeviceName);
                properties.Add("productName", wWClient.ProductName);
                properties.Add("productVersion", wWClient.ServerVersion);
                properties.Add("os", wWClient.WindowsVersion);
                properties.Add("userId", actualUserId);

                // A false result from Track is only logged and returned, and the async wrapper
                // discards it.
                tracked = WRestAnalyticsAgent.GetAnalyticsObject(hostUrl)
                    .Track(actualUserId, "Signed In", properties);

                if (!tracked)
                {
                    Logger.LogMessage("[Error] Segment analytics Track call failed");
                }

            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
            return tracked;
        }

        /// <summary>
        /// Validate all params bound to be non-null, and hostUrl to be a well formatted Url
        /// </summary>
        /// <param name="hostUrl"></param>
        /// <param name="appToken"></param>
        /// <param name="restUserMeJsonData"></param>
        private static void ValidateParams(string hostUrl, string appToken, string restUserMeJsonData)
        {
            // An empty or non-absolute host URL raises ArgumentOutOfRangeException. Empty strings
            // in the other arguments raise ArgumentNullException just as null ones do.
            if (string.IsNullOrEmpty(hostUrl) || !Uri.IsWellFormedUriString(hostUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("hostUrl");
            }

            if (string.IsNullOrEmpty(appToken))
            {
                throw new ArgumentNullException("appToken");
            }

            if (string.IsNullOrEmpty(restUserMeJsonData))
            {
                throw new ArgumentNullException("restUserMeJsonData");
            }
        }

        /// <summary>
        /// Validate all params bound to be non-null, and hostUrl to be a well formatted Url
        /// </summary>
        /// <param name="hostUrl"></param>
        /// <param name="clientProcName"></param>
        /// <param name="restUserMeJsonData1"></param>
        /// <param name="restApiJsonData"></param>
        private static void ValidateParams(string hostUrl,
            string clientProcName, string restUserMeJsonData1, string restApiJsonData)
        {

            // Same checks as the three-argument overload, extended to the process name and API
            // JSON; the first failing argument decides which exception is thrown.
            if (string.IsNullOrEmpty(hostUrl) || !Uri.IsWellFormedUriString(hostUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("hostUrl");
            }

            if (string.IsNullOrEmpty(clientProcName))
            {
                throw new ArgumentNullException("clientProcName");
            }

            if (string.IsNullOrEmpty(restUserMeJsonData1))
            {
                throw new ArgumentNullException("restUserMeJsonData1");
            }

            if (string.IsNullOrEmpty(restApiJsonData))
            {
                throw new ArgumentNullException("restApiJsonData");
            }
        }
    }
}
