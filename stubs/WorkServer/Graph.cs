// Stand-in for the Microsoft Graph service's Exchange id translation, which can't be had here
// (the Graph connector's id lookup), under "{host}/graph/v1.0/":
//   users/{id|upn}/translateExchangeIds   POST, Authorization: Bearer <token of this server>
//     {"inputIds":[..],"sourceIdType":"entryId","targetIdType":"restId"} -> {"value":[{"sourceId","targetId"}|{"sourceId","errorDetails"}]}
// The mailbox is a user of this server. The stand-in store keeps no mail items: an id's binary
// form (a MAPI entry id: 4 flag bytes, the 16-byte provider id, then the item's own id) is kept
// as is and only its text form changes, from Graph's entryId form (URL-safe base64, the '='
// padding replaced by its count) to its restId form (base64, '/' as '-', '+' as '_').
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public partial class Api
    {
        private Reply Graph(Call c)
        {
            string bearer = c.Headers["Authorization"] ?? "";
            if (!bearer.StartsWith("Bearer ") || !store.Tokens.TryGetValue(bearer.Substring(7), out string who))
            {
                return Error(401, "InvalidAuthenticationToken");
            }
            string[] s = c.Seg;   // graph, v1.0, users, {id}, translateExchangeIds
            string mailbox = s.Length == 5 && s[2] == "users" ? s[3] : null;
            if (mailbox == null || s[s.Length - 1] != "translateExchangeIds" || c.Method != "POST")
            {
                return Error(404, "no such resource: " + string.Join("/", s));
            }
            if (!store.Users.ContainsKey(mailbox) && !store.Users.Values.Any(u => string.Equals((string)u["email"], mailbox, StringComparison.OrdinalIgnoreCase)))
            {
                return Error(404, "ErrorInvalidUser: " + mailbox);
            }
            JObject body = c.Json;
            string source = (string)body["sourceIdType"], target = (string)body["targetIdType"];
            if (!(body["inputIds"] is JArray inputs) || source != "entryId" || target != "restId")
            {
                return Error(400, "only inputIds from entryId to restId are translated");
            }
            var value = new JArray();
            foreach (string id in inputs.Select(i => (string)i))
            {
                byte[] entryId = FromEntryIdText(id);
                value.Add(entryId != null && entryId.Length > 20
                    ? new JObject { ["sourceId"] = id, ["targetId"] = Convert.ToBase64String(entryId).Replace('/', '-').Replace('+', '_') }
                    : new JObject { ["sourceId"] = id, ["errorDetails"] = new JObject { ["code"] = "ErrorInvalidIdMalformed", ["message"] = "Id is malformed." } });
            }
            return new Reply { Body = System.Text.Encoding.UTF8.GetBytes(new JObject { ["value"] = value }.ToString(Newtonsoft.Json.Formatting.None)) };
        }

        /// <summary>The bytes of an id in Graph's entryId text form, null when it isn't one.</summary>
        private static byte[] FromEntryIdText(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Length < 2 || !"012".Contains(id[id.Length - 1]))
            {
                return null;
            }
            string base64 = id.Substring(0, id.Length - 1).Replace('-', '+').Replace('_', '/') + new string('=', id[id.Length - 1] - '0');
            try
            {
                return Convert.FromBase64String(base64);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
