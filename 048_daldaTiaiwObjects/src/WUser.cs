/*
 * Represents a user record as a COM-visible property bag that can be filled from a JSON string.
 * The JSON constructor reads fields from a "data" object when present, otherwise from the root. It
 * leaves every property at its default when the input is null, empty or not parseable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D52BEAC6-A088-4E55-901C-FA02FD09C86A")]
    [ProgId(("daldaTia.iwObjects.WUser"))]
    public class WUser : IWUser
    {
        #region Constructors

        public WUser() { }

        /// <summary>
        /// Parse failures are logged as a warning and never thrown; fields missing from the JSON
        /// keep their defaults (null, false or 0).
        /// </summary>
        public WUser(String json)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(json))
            {
                Log.TraceExit();
                return;
            }

            JObject jsonData = null;

            try
            {
                jsonData = JObject.Parse(json);
            }
            catch
            {
                Log.Warn(string.Format("Not valid json file: {0}", json));
            }

            if (jsonData is null)
            {
                Log.TraceExit();
                return;
            }

            // Accepts both a wrapped {"data":{...}} response and a bare user object.
            JToken data = jsonData.SelectToken("data");

            if (data is null)
                data = jsonData;

            // Non-server-specific values
            this.distinguished_name = data.SelectToken("distinguished_name")?.ToString();
            // String fields use ToString on the token, so a non-string value such as a number is
            // stored as its text form.
            this.email = data.SelectToken("email")?.ToString();
            this.full_name = data.SelectToken("full_name")?.ToString();
            this.id = data.SelectToken("id")?.ToString();

            // is_external and user_nos are converted only when present, leaving false and 0
            // otherwise.
            if (data.SelectToken("is_external") != null)
                this.is_external = (bool)Convert.ChangeType(data.SelectToken("is_external"), typeof(Boolean));

            this.location = data.SelectToken("location")?.ToString();
            this.phone = data.SelectToken("phone")?.ToString();
            this.preferred_database = data.SelectToken("preferred_database")?.ToString();
            this.sync_id = data.SelectToken("sync_id")?.ToString();
            this.user_domain = data.SelectToken("user_domain")?.ToString();
            this.user_id = data.SelectToken("user_id")?.ToString();
            // 20.3 MCI returns userid
            if (string.IsNullOrEmpty(this.user_id))
            {
                // Used only when user_id is missing or empty, so a response carrying both keys
                // keeps the user_id value.
                this.user_id = data.SelectToken("userid")?.ToString();
            }

            if (data.SelectToken("user_nos") != null)
                this.user_nos = (Int32)Convert.ChangeType(data.SelectToken("user_nos"), typeof(Int32));

            // This is only for newly add ssid, may not exist
            this.ssid = data.SelectToken("ssid")?.ToString();

            Log.TraceExit();
        }
        #endregion

        #region Public Properties

        public string distinguished_name { get; set; }

        public string email { get; set; }

        public string full_name { get; set; }

        public string id { get; set; }

        public bool is_external { get; set; }

        public string location { get; set; }

        public string phone { get; set; }

        public string preferred_database { get; set; }

        public string sync_id { get; set; }

        public string user_domain { get; set; }

        public string user_id { get; set; }

        public int user_nos { get; set; }

        /// <summary>
        /// Not set by the JSON constructor; it is assigned only through the setter.
        /// </summary>
        public string share_jwt { get; set; }

        public string ssid { get; set; }
        #endregion
    }
}
