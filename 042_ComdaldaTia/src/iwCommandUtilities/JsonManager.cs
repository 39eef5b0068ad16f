/*
 * Extracts a readable error message from a JSON response string. It returns the "error" token when
 * one is present and the entire JSON text otherwise. Empty or unparseable input gives an empty
 * string, and a parse failure also logs a warning.
 */
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace Com.daldaTia.iwCommandUtilities
{
    public class JsonManager
    {
        public static string GetErrorMessage(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                string msg;
                JObject rss = null;
                try
                {
                    // JObject.Parse also throws when the root is not an object, such as "[1]",
                    // which leads to the warning path.
                    rss = JObject.Parse(json);
                    if (rss != null)
                    {
                        var token = rss.SelectToken("error");
                        if (token == null)
                            token = rss; // show whole json message
                        // A string value comes back without quotes, so {"error":"denied"} gives
                        // denied, while an object value comes back as formatted JSON text.
                        msg = token.ToString();
                        return msg;
                    }
                }
                catch
                {
                    Log.Warn(string.Format("Not valid json file: {0}", json));
                }
            }
            return "";
        }
    }
}
