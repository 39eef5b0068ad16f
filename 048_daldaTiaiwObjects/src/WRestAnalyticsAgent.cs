/*
 * Sends analytics events for the signed-in user of one REST connector to one of two segment
 * analytics objects held by WGlobals. The production one is used when the connector's server URL
 * is judged a production server, and the other one otherwise. Track first asks, once per agent,
 * whether the server has analytics enabled. It then tags a copy of the caller's properties with
 * client, customer, device, product and OS details and an anonymous user ID. That ID is kept per
 * user ID in the current user's registry, together with the date it was made, and is replaced once
 * it is a year old.
 */
namespace daldaTia.iwObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IWInterfaces;
    using Utilities;
    using daldaTia.Work.RestServices;

    public class WRestAnalyticsAgent : WRestOnlineAgentBase, IWRestAnalyticsAgent, IDisposable
    {
        // in request Json.
        private const string PROPERTY_NAME_CLIENT_NAME = "clientName";
        private const string PROPERTY_NAME_CLIENT_VERSION = "clientVersion";
        private const string PROPERTY_NAME_CLIENT_APP_NAME = "clientAppName";
        private const string PROPERTY_NAME_CLIENT_APP_VERSION = "clientAppVersion";
        private const string PROPERTY_NAME_CUSTOMER_ID = "customerId";
        private const string PROPERTY_NAME_CUSTOMER_TYPE = "customerType";
        private const string PROPERTY_NAME_DEVICE = "device";
        private const string PROPERTY_NAME_USER_ID = "userId";
        private const string PROPERTY_NAME_PRODUCT_NAME = "productName";
        private const string PROPERTY_NAME_PRODUCT_VERSION = "productVersion";
        private const string PROPERTY_NAME_OS = "os";

        /// <summary>
        /// An optional method that has the ability to create an IWRestAnalyticAgent instance.
        /// </summary>
        public static Func<IWRestConnector, IWRestAnalyticsAgent> CreateInstance { get; set; }
            = (c) => new WRestAnalyticsAgent(c);

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="c"></param>
        public WRestAnalyticsAgent(IWRestConnector c) : base(c)
        {
        }

        // feature enabled for server
        private bool? _featureEnabled;
        /// <summary>
        /// _featureEnabled and _isProdServer stay null until first needed and are never reset
        /// afterwards, so an existing agent keeps its first answers for the rest of its life.
        /// </summary>
        private bool? _isProdServer;

        /// <summary>
        /// Track an event.
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="properties"></param>
        public bool Track(string eventId, IDictionary<string, Object> properties)
        {
            Log.TraceEnter();

            // An empty eventId is rejected with ArgumentNullException just like a null one. The
            // properties argument is not checked here.
            if (string.IsNullOrEmpty(eventId))
            {
                throw new System.ArgumentNullException("eventId");
            }

            bool result = false;

            // When analytics is off for the server, nothing is sent and false is returned.
            if (IsAnalyticsFeatureEnabled())
            {
                Log.Debug("feature enabled, log track event - " + eventId);

                if (!_isProdServer.HasValue)
                {
                    _isProdServer = IsProductionServer(RestConnector.ServerUrl);
                }

                // The result is whatever the chosen analytics object's Track returns. The same
                // anonymous ID serves as the tracked identity and as the userId property.
                result = (_isProdServer.Value ? WGlobals.ProdSegmentAnalytics : WGlobals.SegmentAnalytics).Track(
                      GetAnonymousID(RestConnector.LoginUser.user_id), eventId, AppendCommonProperties(properties));
            }

            Log.TraceExit($"{result}");
            return result;
        }

        /// <summary>
        /// Append common properties for analytics
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private IDictionary<string, Object> AppendCommonProperties (IDictionary<string, Object> input)
        {
            // If copying the input fails, for example on a null dictionary, the exception is
            // logged and null is returned. A failure later on returns the copy holding only the
            // properties added so far.
            Dictionary<string, Object> dict = null;
            try
            {
                // creating a new dictionary to avoid changes to user dictionary
                dict = new Dictionary<string, Object>(input);

                // The server URL and the raw /api JSON are passed in before ServerVersion and the
                // other environment values are read below.
                IWClientEnvironment env = WGlobals.ClientEnvironment.AddServerDetails(RestConnector.ServerUrl, RestConnector.RestApiJsonData);

                // TryAdd never overwrites a key. For example, a caller-supplied "os" entry wins
                // over env.WindowsVersion.
                TryAdd(dict, PROPERTY_NAME_CLIENT_NAME, env.ClientName);
                TryAdd(dict, PROPERTY_NAME_CLIENT_VERSION, env.ClientVersion);
                TryAdd(dict, PROPERTY_NAME_CLIENT_APP_NAME, env.ApplicationName);
                TryAdd(dict, PROPERTY_NAME_CLIENT_APP_VERSION, env.ApplicationVersion);
                TryAdd(dict, PROPERTY_NAME_CUSTOMER_ID, env.CustomerId);
                TryAdd(dict, PROPERTY_NAME_CUSTOMER_TYPE, env.CustomerType);
                TryAdd(dict, PROPERTY_NAME_DEVICE, env.DeviceName);
                TryAdd(dict, PROPERTY_NAME_PRODUCT_NAME, env.ProductName);
                TryAdd(dict, PROPERTY_NAME_PRODUCT_VERSION, env.ServerVersion);
                TryAdd(dict, PROPERTY_NAME_OS, env.WindowsVersion); 
                TryAdd(dict, PROPERTY_NAME_USER_ID, GetAnonymousID(RestConnector.LoginUser.user_id));
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Exception, e);
            }
            return dict;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, and the empty catch turns that into a silent
        /// skip. A null value is stored as null.
        /// </summary>
        private void TryAdd(Dictionary<string, object> dict, string name, string value)
        {
            try
            {
                dict.Add(name, value);
            }
            catch { }
        }

        // check server granted feature from server app feature API
        private bool IsAnalyticsFeatureEnabled()
        {
            // The server is looked up by the connector's URL only on the first call, and that
            // answer is then kept for the agent's lifetime.
            if (!_featureEnabled.HasValue)
            {
                string url = RestConnector.ServerUrl;
                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(url);
                _featureEnabled = server.IsAnalyticsEnabled();
            }
            return _featureEnabled.Value;
        }

        // get prod or non-prod segment
        public static IWSegmentAnalytics GetAnalyticsObject(string serverUrl)
        {
            // Static form of the same choice Track makes, for callers without an agent. It does
            // not read the cached _isProdServer.
            return IsProductionServer(serverUrl) ? WGlobals.ProdSegmentAnalytics : WGlobals.SegmentAnalytics;
        }

        // check prod or non-prod server
        private static bool IsProductionServer(string serverUrl)
        {
            return WClientEnvironment.IsProductionServer(serverUrl);
        }

        #region Anonymous Utilities
        // registry path is {AnonymousIdsRootKey}\<userNr> with {ID|Date} subkeys
        // user1 -> {ID: hjsahdiua, Date: 2016-01-01,}
        // user2 -> {ID: higeauigt, Date: 2017-01-01,}
        public static string GetAnonymousID(string userID)
        {
            // The timestamp is taken up front but is written as the Date value only when a new ID
            // is made.
            string currentDateTime = WRestJsonConvert.SerializeDateTime(DateTime.Now);

            string anonymousID = RegistryHandler.GetStringValue($@"Software\daldaTia\Work\10.0\Client\Logger\AnonymousIDs\{userID}",
                                                                "ID",
                                                                string.Empty);
            // A stored ID is reused only when a Date is stored too and it is less than 365 days
            // old. A 200-day-old ID is returned, while a 400-day-old one, or one without a Date,
            // is replaced.
            if (!string.IsNullOrEmpty(anonymousID))
            {
                string anonymousIDDate = RegistryHandler.GetStringValue($@"Software\daldaTia\Work\10.0\Client\Logger\AnonymousIDs\{userID}",
                                                                         "Date",
                                                                         string.Empty);
                if (!string.IsNullOrEmpty(anonymousIDDate))
                {
                    DateTime anonymousIDDateTime = WRestJsonConvert.DeserializeDateTime(anonymousIDDate);
                    TimeSpan timeSpan = DateTime.Now - anonymousIDDateTime;
                    if (timeSpan.TotalDays < 365)
                    {
                        return anonymousID;
                    }
                }
            }

            // Both registry values are rewritten together, so the new ID's age is counted from
            // now.
            anonymousID = GenerateNewAnonymousID();
            RegistryHandler.SetStringValue($@"Software\daldaTia\Work\10.0\Client\Logger\AnonymousIDs\{userID}",
                                            "ID",
                                            anonymousID);
            RegistryHandler.SetStringValue($@"Software\daldaTia\Work\10.0\Client\Logger\AnonymousIDs\{userID}",
                                            "Date",
                                            currentDateTime);
            return anonymousID;
        }

        static Random random = new Random();
        private static string GenerateNewAnonymousID()
        {
            // Repeat yields 36 copies of the 36-character alphabet, and one random character is
            // picked from each copy. The result is a 36-character ID of uppercase letters and
            // digits.
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 36)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The agent holds nothing to release, so disposing only sets the flag, whatever the
        /// disposing argument is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
