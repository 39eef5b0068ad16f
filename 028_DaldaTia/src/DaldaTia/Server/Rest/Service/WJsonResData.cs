// Base of the REST response bodies (UserResData, SamlLoginResData).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace DaldaTia.Server.Rest.Service
{
  public abstract class WJsonResData
  {
    /// <summary>
    /// Field names of the response that are read into a property of another name
    /// (response name -> property name).
    /// </summary>
    protected Dictionary<string, string> MappedPropertyNames { get; } = new Dictionary<string, string>();

    /// <summary>
    /// Reads a response object into T; a null object gives null.
    /// </summary>
    public static T FromJson<T>(JObject json) where T : WJsonResData, new()
    {
      if (json == null)
        return null;
      T data = new T();
      JObject copy = (JObject)json.DeepClone();
      foreach (KeyValuePair<string, string> map in data.MappedPropertyNames)
      {
        JProperty prop = copy.Property(map.Key);
        if (prop != null)
        {
          prop.Remove();
          copy[map.Value] = prop.Value;
        }
      }
      Newtonsoft.Json.JsonConvert.PopulateObject(copy.ToString(), data,
        new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
      return data;
    }
  }
}
