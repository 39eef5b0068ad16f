/*
 * Reads and writes server-side settings for one REST connector: app features, app extensions,
 * profile captions, app auth info, per-user app settings, the workspace search view and the web
 * app version. App features are cached in a WSettingCache. The cache is seeded from the
 * connector's /api JSON when the agent is built and again after each Authenticated event, and
 * otherwise filled by GetAppFeature from its own request. Most getters bind a request object to
 * the connector, call Get or Put, and then hand the request to PostRequest. Dispose removes the
 * Authenticated handler, so an agent that is never disposed stays subscribed to its connector.
 */
namespace daldaTia.iwObjects
{
    using System;
    using System.Linq;
    using System.Threading;

    using System.Runtime.Serialization;

    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using IWInterfaces;

    using Utilities;
    using Work.RestServices;

    public class WRestSettingAgent : WRestOnlineAgentBase, IWRestSettingAgent, IDisposable
    {
        // setting id {type-name}, length cannot be over 126.
        private const string SETTINGID_FEATURE = "AppFeature";

        // for server maailbox sync opt out
        private const string MAILBOX_SYNC_SETTING = "MailboxSyncSetting";

        public static Func<IWRestConnector, IWRestSettingAgent> CreateInstance { get; set; }
            = (c) => new WRestSettingAgent(c);

        private WSettingCache<IWAppFeature> FeatureCache { get; set; }

        private WSettingCache<WRestAppSettings.AppSetting> MailboxSyncCache { get; set; }

        public WRestSettingAgent(IWRestConnector c) : base(c)
        {
            FeatureCache = new WSettingCache<IWAppFeature>(SETTINGID_FEATURE);
            MailboxSyncCache = new WSettingCache<WRestAppSettings.AppSetting>(MAILBOX_SYNC_SETTING);

            // Because of this subscription, a later re-authentication parses the new /api JSON
            // into the feature cache again. The handler is removed in Dispose.
            RestConnector.Authenticated += RestConnector_Authenticated;

            ParseApiData(RestConnector.RestApiJsonData);
        }

        private void RestConnector_Authenticated(object sender, EventArgs e)
        {
            ParseApiData(RestConnector.RestApiJsonData);
        }

        private void ParseApiData(string restApiJsonData)
        {
            if (string.IsNullOrEmpty(restApiJsonData))
            {
                return;
            }

            // Only the features member of the /api response is used here; when present, it is
            // added to FeatureCache.
            RestApiGetData json = WJsonConvert.FromJsonString<RestApiGetData>(restApiJsonData);
            // Nothing is cached when "data" or "features" is absent.
            if (json?.Data?.Features != null)
            {
                Log.Debug("cache features data extracted from /api response");
                FeatureCache.Add(new WAppFeature(json.Data.Features));
            }
        }

        public IWAppExtension[] GetAppExtensions()
        {
            Log.TraceEnter();
            // This stays null unless the response has at least one item, so callers get null
            // rather than an empty array when there are no extensions.
            List<IWAppExtension> appExtensions = null;

            WRestAppExtensions req = new WRestAppExtensions() { Connector = RestConnector };
            WRestAppExtensions.GetData response = req.Get();

            PostRequest(req);

            if (response != null && response.Items != null && response.Items.Any())
            {
                appExtensions = new List<IWAppExtension>();
                foreach (WRestAppExtensions.AppExtentionDetails eachitem in response.Items)
                {
                    appExtensions.Add(new WAppExtension(eachitem));
                }
            }
            Log.TraceExit($"{appExtensions?.Count}");
            return appExtensions?.ToArray();
        }

        public string GetProfileCaption(WSProfileAttributeID profileID, string library)
        {
            Log.TraceEnter();

            string caption = string.Empty;

            WRestDatabaseCaptions request = new WRestDatabaseCaptions(RestConnector.LoginUser.preferred_database)
            {
                Connector = RestConnector
            };
            // The query carries the profile alias and the LCID of the current thread's UI culture
            // as the locale.
            request.Query.Add("alias", WRestConvert.From(profileID))
                   .Add("locale", Thread.CurrentThread.CurrentUICulture.LCID);

            WRestDatabaseCaptions.GetData response = request.Get();

            PostRequest(request);


            if (response?.Items != null && response.Items.Any())
            {
                foreach (WRestDatabaseCaptions.DatabaseCaption eachitem in response.Items)
                {
                    // Database names are compared case-insensitively and the first match wins.
                    // With no match or no items, the caption stays an empty string.
                    if (string.Compare(eachitem.Database, library, true) == 0)
                    {
                        caption = eachitem.Label;
                        break;
                    }
                }
            }

            Log.TraceExit(caption ?? "");
            return caption;
        }

        public IWAppFeature GetAppFeature()
        {
            Log.TraceEnter();

            // A cache hit, including one seeded from /api, skips the request entirely.
            IWAppFeature feature = FeatureCache.GetCachedSetting();
            if (feature != null)
            {
                Log.TraceExit("return cached feature object");
                return feature;
            }

            WRestAppFeature request = new WRestAppFeature
            {
                Connector = RestConnector
            };
            WRestAppFeature.GetData response = request.Get();
            PostRequest(request);

            // A WAppFeature is built even when the response or its Feature is null, so callers
            // always get an object. It is cached only when Succeeded holds after PostRequest, so
            // after a failure the next call makes a new request.
            feature = new WAppFeature(response?.Feature);

            if (Succeeded)
            {
                FeatureCache.Add(feature);
            }

            Log.TraceExit();
            return feature;
        }

        public IWAppAuthInfo GetAppAuthInfo(string appId, string claims, string settings)
        {
            Log.TraceEnter();

            WRestAppAuthInfo request = new WRestAppAuthInfo(appId)
            {
                Connector = RestConnector
            };
            WRestAppAuthInfo.GetData response = request.Get(claims, settings);
            PostRequest(request);

            Log.TraceExit();
            // AuthInfo is wrapped even when the response is null. The claims and settings
            // arguments go to the request's Get unchanged.
            return new WAppAuthInfo(response?.AuthInfo);
        }

        public IWAppSetting GetUserAppSetting(string appID, string userID, string settingID)
        {
            Log.TraceEnter();

            IWAppSetting result = null;

            // All three IDs must be non-empty, and the ArgumentException names the offending
            // parameter.
            if (string.IsNullOrEmpty(appID))
            {
                throw new ArgumentException("null or empty argument!", "appID");
            }

            if (string.IsNullOrEmpty(userID))
            {
                throw new ArgumentException("null or empty argument!", "userID");
            }

            if (string.IsNullOrEmpty(settingID))
            {
                throw new ArgumentException("null or empty argument!", "settingID");
            }

            WRestUserAppSetting restRequest = new WRestUserAppSetting(appID, userID)
            {
                Connector = RestConnector
            };

            // This is null when there is no response or no setting, and the method then returns
            // null.
            WRestAppSettings.AppSetting setting = restRequest.Get(settingID)?.Setting;

            if (setting != null)
            {
                // EditDate is converted from its serialized string into a DateTime; the other
                // fields are copied as they stand.
                result = new WAppSetting()
                {
                    EditDate = WRestJsonConvert.DeserializeDateTime(setting.EditDate),
                    ID = setting.Id,
                    Type = setting.Type,
                    Value = setting.Value
                };
            }

            Log.TraceExit();
            return result;
        }

        // Set an app setting for a user.
        //
        // Input:
        //        appID   -  String property. Set to the app UID.
        //        userID   -  String property. Set to the user  UID.
        //       input    - AppSetting property.  Set the ID, Type and Value pf the settings to be saved 
        //                        and the EditDate to the date time when the setting is last updated.
        // Return:
        //        returns a AppSetting object with server updated properties on success.
        // Exceptions:
        //       ArgumentException       - For null or empty arguments.
        //       ArgumentNullException - For null string or AppSetting objects.
        // Remark: 
        // - The EditDate property is used for update concurrency control. Its value
        //   returned from the server is always in UTC time.
        public IWAppSetting SetUserAppSetting(string appID, string userID, IWAppSetting input)
        {
            Log.TraceEnter();

            IWAppSetting result = null;

            if (string.IsNullOrEmpty(appID))
            {
                throw new ArgumentException("null or empty argument!", "appID");
            }

            if (string.IsNullOrEmpty(userID))
            {
                throw new ArgumentException("null or empty argument!", "userID");
            }

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            WRestUserAppSetting restRequest = new WRestUserAppSetting(appID, userID)
            {
                Connector = RestConnector
            };

            // The input goes to the server as it is. The returned object mirrors the server's
            // copy, including its EditDate, and is null when the response carries no setting.
            WRestAppSettings.AppSetting setting = restRequest.Put(input)?.Setting;

            if (setting != null)
            {
                result = new WAppSetting()
                {
                    EditDate = WRestJsonConvert.DeserializeDateTime(setting.EditDate),
                    ID = setting.Id,
                    Type = setting.Type,
                    Value = setting.Value
                };
            }

            Log.TraceExit();
            return result;
        }

        public IWViewColumn[] GetWorkspaceSearchViewSetting(string appID, string userID)
        {
            Log.TraceEnter();
            List<WViewColumn> columns = new List<WViewColumn>();
            WRestViewColumns wsGetResult = null;
            try
            {
                // The view is kept as a user app setting with the fixed ID wsWorkspaceSearchView.
                // Its Value is JSON listing columns, each with a field name and a width.
                IWAppSetting setting = GetUserAppSetting(appID, userID, "wsWorkspaceSearchView");
                wsGetResult = WRestJsonConvert.FromJsonString <WRestViewColumns>(setting?.Value);
                if (wsGetResult?.Columns != null)
                {
                    foreach (WRestViewColumn jobj in wsGetResult.Columns)
                    {
                        // A field must parse as a WSProfileAttributeID name or number, as
                        // Enum.TryParse allows. Unknown fields are logged and skipped, so the
                        // result can be shorter than the stored list.
                        if (Enum.TryParse(jobj.Field, out WSProfileAttributeID id))
                        {
                            WViewColumn viewColumn = new WViewColumn(id, jobj.Width);
                            columns.Add(viewColumn);
                        }
                        else
                        {
                            Log.Error("invalid profile id : " + jobj.Field);
                        }
                    }
                }
            } 
            catch (Exception e)
            {
                // Any exception, including the argument checks in GetUserAppSetting, is logged,
                // and the columns gathered so far are returned. The result is never null.
                Log.PublishException(ExceptionType.Exception, e, string.Empty);
            }

            Log.TraceExit();
            return columns.ToArray();
        }

        // synchronous method. empty mailbox dual GET option "MailboxSyncSetting"
        public bool GetMailboxSyncSetting()
        {
            Log.TraceEnter();
            bool result = false;

            // This is false when no feature object is available or its MailboxSync flag is off.
            // GetAppFeature may send a request when the cache is empty.
            if (GetAppFeature()?.MailboxSync ?? false)
            {
                result = true;
            }

            Log.TraceExit();
            return result;
        }

        public bool GetDocumentBulkImportSupportSetting()
        {
            Log.TraceEnter();
            bool result = false;
            // Same pattern as GetMailboxSyncSetting, reading the DocumentBulkImportSupport flag
            // instead.
            if (GetAppFeature()?.DocumentBulkImportSupport ?? false)
            {
                result = true;
            }
            Log.TraceExit();
            return result;
        }

        public Version GetWebAppVersion()
        {
            Log.TraceEnter();
            Version version = null;
            WRestWebVersion req = new WRestWebVersion
            {
                Connector = RestConnector
            };
            WRestWebVersion.GetData response = req.Get();

            PostRequest(req);
            string versionString = response?.Item?.Version;
            if (!string.IsNullOrEmpty(versionString))
            { 
                // Every character except digits, '/' and '.' is removed before parsing, so
                // "10.2.1-beta" becomes "10.2.1". If parsing fails, TryParse leaves version null.
                Version.TryParse(Regex.Replace(versionString, "[^0-9/.]", ""), out version);
            }

            Log.TraceExit($"{version}");
            return version;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the event handler is released; the caches are left as they are.
                    RestConnector.Authenticated -= RestConnector_Authenticated;
                }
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

        // setting type on /apps/<APPNAME> response.
        // support cache of single type of setting object.
        // Assume the type doesn't change for a host if its major/minor versiona don't change.
        public class WSettingCache<T> : WRestAgentCache<string, T> where T : class
        {
            private string SettingId { get; set; }

            /// <summary>
            /// The setting ID is the only key this cache ever uses. expireInSeconds, which is 3600
            /// unless given, is forwarded to the WRestAgentCache base.
            /// </summary>
            public WSettingCache(string settingID, int expireInSeconds = 3600) : base(expireInSeconds)
            {
                if (string.IsNullOrEmpty(settingID))
                {
                    throw new ArgumentNullException(settingID);
                }
                SettingId = settingID;
            }

            public T GetCachedSetting()
            {
                return Get(SettingId);
            }

            public void Add(T setting)
            {
                // Null settings are ignored, so a null value never enters the cache.
                if (setting != null)
                {
                    Add(SettingId, setting);
                }
            }
        }

        #region contract for json parse from /api GET
        /// <summary>
        /// Minimal contracts for the /api GET JSON, where only data.features is mapped, into
        /// WRestResponseContracts.AppFeature.
        /// </summary>
        [DataContract]
        public class RestApiGetData
        {
            [DataMember(Name = "data")] public RestApiData Data { get; protected set; }
        }

        [DataContract]
        public class RestApiData
        {
            [DataMember(Name = "features")] public WRestResponseContracts.AppFeature Features { get; protected set; }
        }
        #endregion
    }
}
