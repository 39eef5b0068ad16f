using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace iwPortable
{
    /// <summary>
    /// Answers the local server's document_statuses call: for each document of the request (the
    /// "documents" array, ids such as "DB!123.1" or objects holding "id"), whether a copy is kept
    /// in the local document folder, and that copy's checked-out and in-use flags:
    /// {"data":[{"id":"DB!123.1","is_local":true,"is_checked_out":false,"in_use":false}]}.
    /// </summary>
    public static class DocumentStatuses
    {
        public static string GetDocumentStatuses(string documents)
        {
            var local = iwPortableCache.GetInstance().getRecentDocumentsAsArray(new iwDocFilters(string.Empty, string.Empty));
            var data = new JArray();
            foreach (JToken doc in JArray.Parse(documents))
            {
                string id = doc.Type == JTokenType.Object ? (string)doc["id"] : (string)doc;
                var copy = local.FirstOrDefault(d => string.Equals($"{d.database}!{d.document_number}.{d.version.TrimEnd('+')}", id, StringComparison.OrdinalIgnoreCase));
                data.Add(new JObject
                {
                    ["id"] = id,
                    ["is_local"] = copy != null,
                    ["is_checked_out"] = copy?.is_checked_out ?? false,
                    ["in_use"] = copy?.in_use ?? false
                });
            }
            return new JObject { ["data"] = data }.ToString(Formatting.None);
        }
    }
}
