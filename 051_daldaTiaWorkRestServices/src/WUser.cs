/*
 * Builds a user object from a JSON string, accepting either an envelope whose data member holds
 * the user or the user object itself. Empty or unparsable input leaves every property at its
 * default. Keys missing from the JSON leave their property unset, while present keys are copied
 * one by one into the matching snake_case property.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
  [ExcludeFromCodeCoverage]
  public class WUser : IWUser
  {
    public WUser()
    {
    }

    public WUser(string json)
    {
      Log.TraceEnter(0);
      if (string.IsNullOrEmpty(json))
      {
        return; // Bail if json is empty.
      }
      // Stays null when parsing throws, and the null check below turns that into an early return.
      JObject jsonData = null;
      try
      {
        jsonData = JObject.Parse(json);
      }
      catch
      {
        // Any parse exception is swallowed and only logged along with the raw input, so the caller
        // gets an empty user instead of an error.
        Log.Warn(string.Format("Not valid json file: {0}", json));
      }
      if (jsonData == null)
      {
        return; // Bail if json is is not a valid json.
      }
      // For {"data":{"full_name":"A"}} the inner object is read; for {"full_name":"A"} the root
      // object itself is read.
      var jsonItem = jsonData.SelectToken("data");
      if (jsonItem == null)
      {
        jsonItem = jsonData;
      }
      distinguished_name = jsonItem.SelectToken("distinguished_name")?.ToString();
      email = jsonItem.SelectToken("email")?.ToString();
      full_name = jsonItem.SelectToken("full_name")?.ToString();
      // id stays null when absent from the JSON.
      id = jsonItem.SelectToken("id")?.ToString();
      // is_external is assigned only when the key is present, so it stays false otherwise.
      if (jsonItem.SelectToken("is_external") != null) is_external = (bool)Convert.ChangeType(jsonItem.SelectToken("is_external"), typeof(bool));
      location = jsonItem.SelectToken("location")?.ToString();
      phone = jsonItem.SelectToken("phone")?.ToString();
      preferred_database = jsonItem.SelectToken("preferred_database")?.ToString();
      sync_id = jsonItem.SelectToken("sync_id")?.ToString();
      user_domain = jsonItem.SelectToken("user_domain")?.ToString();
      user_id = jsonItem.SelectToken("user_id")?.ToString();
      // For example, {"userid":"u1"} with no user_id key leaves user_id null after the line above,
      // so userid supplies u1.
      if (string.IsNullOrEmpty(user_id)) user_id = jsonItem.SelectToken("userid")?.ToString(); //Try "userid" if "user_id" does not exist.
      // user_nos stays 0 when the key is absent.
      if (jsonItem.SelectToken("user_nos") != null) user_nos = (int)Convert.ChangeType(jsonItem.SelectToken("user_nos"), typeof(int));
      ssid = jsonItem.SelectToken("ssid")?.ToString();

      Log.TraceExit(0);
    }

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
    /// The JSON constructor never reads this property, so it stays null unless it is set directly.
    /// </summary>
    public string share_jwt { get; set; }
    public string ssid { get; set; }
  }
}
