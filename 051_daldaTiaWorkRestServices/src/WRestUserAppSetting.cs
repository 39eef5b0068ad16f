using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestUserAppSetting : WRestApiBase
	{
		// Operation / settings/<app id>[/users/<user id>]
		private string Operation { get; set; }

        /// <summary>
        /// WRestUserAppSetting constructor to be used when data scope is current user/workspace only
        /// </summary>
        /// <param name="appID">app_id registered</param>
        public WRestUserAppSetting(string appID)
		{
			// The app id is concatenated without escaping, so a value containing a slash adds path
			// segments to the request.
			Operation = "settings/" + appID;
		}

        /// <summary>
        /// WRestUserAppSetting constructor to be used when data scope is related to other user/workspace
        /// </summary>
        /// <param name="appID">app_id registered</param>
        /// <param name="userID">User ID whose appsetting we want to get</param>
        public WRestUserAppSetting(string appID, string userID)
        {
            // Scopes the setting to another user; both ids are appended unescaped after the app
            // id.
            Operation = "settings/" + appID + "/users/" + userID;
        }

        /// <summary>
        /// Get data from server.
        /// HTTP method: GET
        /// </summary>
        /// <param name="settingID">Setting ID</param>
        /// <returns></returns>
        public GetData Get(string settingID)
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();
            // The setting id becomes the last path segment, for example
            // "settings/app1/users/u2/theme" for app "app1", user "u2" and setting "theme".
            GetData retdata = Get<GetData>(Operation + "/" + settingID, Query);
			swatch.Stop();

			Log.Debug($"operation: {Operation}/{settingID}, query: {Query}, performance: {swatch.ElapsedMilliseconds} ms");

			Log.TraceExit();

			return retdata;
		}

        /// <summary>
        /// Put AppSetting to server.
        /// HTTP method: PUT
        /// </summary>
        /// <param name="setting">App setting</param>
        /// <returns></returns>
        public GetData Put(IWAppSetting setting)
		{
			Log.TraceEnter();

			// Only type and value go in the body; the setting's ID travels in the path instead.
			PutData data = new PutData()
            {
                Type = setting.Type,
                Value = setting.Value                
            };

			// Unlike Get, Put sends no query string and records no timing.
			GetData retdata = Put<PutData, GetData>(Operation + "/" + setting.ID, data);

			Log.TraceExit();

			return retdata;
		}

        /// <summary>
        /// Data from server.
        /// </summary>
        [DataContract]
		public class GetData
		{
			/// <summary>
			/// Read-only outside the class; the serializer fills it from the "data" member of the
			/// response.
			/// </summary>
			[DataMember(Name = "data")]
			public WRestAppSettings.AppSetting Setting
			{ get; protected set; }
		}

        /// <summary>
        /// Put data to server.
        /// </summary>
        [DataContract]
		public class PutData
		{
			[DataMember(Name = "type")]
			public string Type { get; set; }

			[DataMember(Name = "value")]
			public string Value { get; set; }
		}
	}
}
