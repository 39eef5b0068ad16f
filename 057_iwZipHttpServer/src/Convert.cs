/*
 * Turns JSON request bodies into values the drive handler can use. Search filters from a POST body
 * are merged into a query-string collection, and the documents array is pulled out as raw JSON
 * text. Both public methods read the whole stream as UTF-8 and swallow any parse failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;


namespace iwZipHttpServer
{
    public static class Convert
    {
        private static string StreamToString(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        public static void GetQueryParamsFromBody(NameValueCollection queryParams, Stream inputStream)
        {
            try
            {
                // A body that is not valid JSON throws here and leaves queryParams unchanged.
                JObject inputJObject = JObject.Parse(StreamToString(inputStream));

                // A missing or non-object "filters" becomes an empty object, so each lookup below
                // yields null and is skipped; "limit" alone is read from the top level of the
                // body.
                JToken filters = inputJObject["filters"] as JObject ?? new JObject();
                AddToQueryParams(queryParams, "type", filters["type"]);
                AddToQueryParams(queryParams, "owner", filters["owner"]);
                AddToQueryParams(queryParams, "document_number", filters["document_number"]);
                AddToQueryParams(queryParams, "anywhere", filters["anywhere"]);
                AddToQueryParams(queryParams, "name", filters["name"]);
                AddToQueryParams(queryParams, "description", filters["description"]);
                AddToQueryParams(queryParams, "limit", inputJObject["limit"]);
                AddToQueryParams(queryParams, "container_id", filters["container_id"]);
            }
            catch (Exception)
            {
            }
        }

        public static string GetDocumentsArrayFromBody(Stream inputStream)
        {
            string result = string.Empty;
            try
            {
                JObject inputJObject = JObject.Parse(StreamToString(inputStream));
                // A body without "documents" makes the indexer return null, and the resulting
                // exception leaves result as the empty string.
                result = inputJObject["documents"].ToString();
            }
            catch { }

            return result;
        }

        private static void AddToQueryParams(NameValueCollection queryParams, string name, JToken value)
        {
            // Values already in the query string take precedence over body values, and null or
            // empty tokens are skipped, so a body {"filters":{"name":"x"}} sent to a URL with
            // ?name=y keeps y.
            if (queryParams[name] == null)
            {
                string strValue = value != null ? value.ToString() : string.Empty;
                if (!string.IsNullOrEmpty(strValue))
                {
                    queryParams.Add(name, strValue); ;
                }
            }
        }
    }
}
