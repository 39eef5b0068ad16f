// Stand-in for the Share service (secure file sharing), which can't be had here: the calls of the
// Share REST client, under "{host}/share/", kept in memory for the users of this server:
//   share/services/authenticationserver          Basic user:password -> X-SSO-Token header
//   share/api/v2/session/defaults[?ref=preference] Bearer SSO or Work token -> X-Auth-Token header
//   share/api/v2/session/serverTime | manageWatermarkAllowed
//   share/api/v2/emails/upload | emails/{id}/attachment | emails/{id}/content (link in Location)
//   share/api/v2/email-attachments/{email}/{id}[/content]
//   share/api/v2/documents/{folder}?collision=rename | documents/{id}[/content/latest|/publish|/unpublish]
// Share calls carry their token in the X-Auth-Token header; replies are bare JSON objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public partial class Api
    {
        // Longest sharing period offered to users, in milliseconds (90 days).
        private const long MaxSharingExpiryTime = 90L * 24 * 3600 * 1000;

        private readonly Dictionary<string, string> shareTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, JObject> shareEmails = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> shareFiles = new Dictionary<string, JObject>();
        private readonly Dictionary<string, byte[]> shareContent = new Dictionary<string, byte[]>();
        private int nextShareId = 1;

        private class ShareReply
        {
            public int Status = 200;
            public JToken Body;
            public byte[] Content;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        private void HandleShare(HttpListenerContext context)
        {
            ShareReply reply;
            var req = context.Request;
            try
            {
                var call = new Call
                {
                    Method = req.HttpMethod.ToUpperInvariant(),
                    Host = $"http://{req.Url.Authority}/",
                    Seg = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
                    Query = req.QueryString,
                    Headers = req.Headers,
                    ContentType = req.ContentType ?? "",
                };
                using (var ms = new System.IO.MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    call.Body = ms.ToArray();
                }
                lock (sync)
                {
                    string token = req.Headers["X-Auth-Token"];
                    call.User = token != null && shareTokens.TryGetValue(token, out string u) ? u : null;
                    reply = ShareRoute(call);
                }
            }
            catch (Exception ex)
            {
                reply = ShareError(ex is JsonException ? 400 : 500, ex.Message);
            }

            try
            {
                var res = context.Response;
                res.StatusCode = reply.Status;
                foreach (var h in reply.Headers)
                {
                    res.AppendHeader(h.Key, h.Value);
                }
                byte[] body = reply.Content ?? (reply.Body == null ? new byte[0] : Encoding.UTF8.GetBytes(reply.Body.ToString(Formatting.None)));
                res.ContentType = reply.Content != null ? "application/octet-stream" : "application/json; charset=utf-8";
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
                res.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        private static ShareReply ShareError(int status, string message)
        {
            return new ShareReply { Status = status, Body = new JObject { ["code"] = status, ["message"] = message } };
        }

        private ShareReply ShareRoute(Call c)
        {
            string[] s = c.Seg.Skip(1).ToArray();
            string path = string.Join("/", s);
            if (path == "services/authenticationserver")
            {
                return ShareSignIn(c);
            }
            if (s.Length < 3 || s[0] != "api" || s[1] != "v2")
            {
                return ShareError(404, "no such resource: " + path);
            }
            s = s.Skip(2).ToArray();
            path = string.Join("/", s);
            if (path == "session/defaults" || path == "session/serverTime")
            {
                return ShareSession(c, path == "session/serverTime");
            }
            if (c.User == null)
            {
                return ShareError(401, "authentication required");
            }
            if (path == "session/manageWatermarkAllowed")
            {
                return new ShareReply { Body = new JObject { ["userId"] = c.User, ["manageWatermarkAllowed"] = true } };
            }
            if (s[0] == "emails" && s.Length == 2 && s[1] == "upload" && c.Method == "POST")
            {
                string id = "E" + nextShareId++;
                shareEmails[id] = new JObject { ["documentId"] = id, ["owner"] = c.User, ["sent"] = false };
                return new ShareReply { Body = new JObject { ["documentId"] = id, ["name"] = "email" } };
            }
            if (s[0] == "emails" && s.Length == 3)
            {
                if (!shareEmails.TryGetValue(s[1], out JObject email) || (string)email["owner"] != c.User)
                {
                    return ShareError(404, "no such email: " + s[1]);
                }
                if (s[2] == "attachment" && c.Method == "POST")
                {
                    return ShareStore(c, s[1], "emailId", $"{c.Host}share/#/email/{s[1]}");
                }
                if (s[2] == "content" && c.Method == "PUT")
                {
                    return ShareSend(c, s[1], email);
                }
            }
            if (s[0] == "email-attachments" && (s.Length == 3 || s.Length == 4 && s[3] == "content"))
            {
                return ShareFile(c, s[1] + "/" + s[2], s.Length == 4);
            }
            if (s[0] == "documents" && s.Length == 2 && c.Method == "POST")
            {
                return ShareStore(c, s[1], "folderId", null);
            }
            if (s[0] == "documents" && s.Length >= 2)
            {
                string rest = string.Join("/", s.Skip(2));
                if (rest == "" || rest == "content/latest")
                {
                    return ShareFile(c, s[1], rest != "");
                }
                if (!shareFiles.TryGetValue(s[1], out JObject doc) || (string)doc["owner"] != c.User)
                {
                    return ShareError(404, "no such document: " + s[1]);
                }
                if (rest == "publish" && c.Method == "POST")
                {
                    doc["published"] = c.Json;
                    var published = new ShareReply { Status = 201 };
                    published.Headers["Location"] = $"{c.Host}share/#/public/{s[1]}";
                    return published;
                }
                if (rest == "unpublish" && c.Method == "POST")
                {
                    doc.Remove("published");
                    return new ShareReply { Status = 204 };
                }
            }
            return ShareError(404, "no such resource: " + path);
        }

        // Basic user:password of this server's user gives an SSO token for the session calls.
        private ShareReply ShareSignIn(Call c)
        {
            string basic = c.Headers["Authorization"] ?? "";
            string pair = basic.StartsWith("Basic ") ? Encoding.ASCII.GetString(Convert.FromBase64String(basic.Substring(6))) : "";
            if (pair != user + ":" + password)
            {
                return ShareError(401, "invalid user name or password");
            }
            string sso = Guid.NewGuid().ToString("N");
            store.Tokens[sso] = user;
            var reply = new ShareReply { Body = new JObject { ["userId"] = user } };
            reply.Headers["X-SSO-Token"] = sso;
            return reply;
        }

        // An SSO token (Bearer or X-SSO-Token), or a token of this server's sign-in, opens a Share
        // session: a new X-Auth-Token comes back in the headers.
        private ShareReply ShareSession(Call c, bool serverTime)
        {
            string bearer = c.Headers["Authorization"] ?? "";
            string sso = bearer.StartsWith("Bearer ") ? bearer.Substring(7) : c.Headers["X-SSO-Token"];
            if (sso == null || !store.Tokens.TryGetValue(sso, out string who))
            {
                return ShareError(401, "invalid or expired SSO token");
            }
            string token = Guid.NewGuid().ToString("N");
            shareTokens[token] = who;
            var body = serverTime
                ? new JObject { ["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
                : new JObject { ["userId"] = who, ["maxSharingExpiryTime"] = MaxSharingExpiryTime.ToString() };
            var reply = new ShareReply { Body = body };
            reply.Headers["X-Auth-Token"] = token;
            return reply;
        }

        // A multipart file part kept under the parent (an email or a folder).
        private ShareReply ShareStore(Call c, string parent, string parentField, string link)
        {
            var part = Multipart(c);
            if (part.Item2 == null)
            {
                return ShareError(400, "a file part is needed");
            }
            string id = "F" + nextShareId++;
            string name = part.Item3 ?? id;
            var meta = new JObject
            {
                [parentField == "emailId" ? "id" : "documentId"] = id, [parentField] = parent, ["name"] = name,
                ["size"] = part.Item2.LongLength, ["extension"] = System.IO.Path.GetExtension(name).TrimStart('.').ToLowerInvariant(),
                ["library"] = "Share", ["owner"] = c.User,
            };
            string key = parentField == "emailId" ? parent + "/" + id : id;
            shareFiles[key] = meta;
            shareContent[key] = part.Item2;
            var reply = new ShareReply { Status = 201, Body = (JObject)meta.DeepClone() };
            ((JObject)reply.Body).Remove("owner");
            reply.Headers["Location"] = link ?? $"{c.Host}share/#/doc/{id}";
            return reply;
        }

        // GET content, DELETE, or PUT {"enableWatermark":true} of a kept file.
        private ShareReply ShareFile(Call c, string key, bool content)
        {
            if (!shareFiles.TryGetValue(key, out JObject meta) || (string)meta["owner"] != c.User)
            {
                return ShareError(404, "no such file: " + key);
            }
            if (content && c.Method == "GET")
            {
                return new ShareReply { Content = shareContent[key] };
            }
            if (!content && c.Method == "DELETE")
            {
                shareFiles.Remove(key);
                shareContent.Remove(key);
                return new ShareReply { Status = 204 };
            }
            if (!content && c.Method == "PUT")
            {
                meta["enableWatermark"] = (bool?)c.Json["enableWatermark"] ?? false;
                return new ShareReply { Body = new JObject { ["documentId"] = key } };
            }
            return ShareError(405, c.Method + " not allowed");
        }

        // The secure message: its fields and body are kept, the email is sent and its link comes back.
        private ShareReply ShareSend(Call c, string id, JObject email)
        {
            string text = Encoding.UTF8.GetString(c.Body);
            foreach (string field in new[] { "subject", "to", "cc", "bcc", "expirationTime", "allowResharing", "enableWatermark" })
            {
                Match m = Regex.Match(text, "name=\"" + field + "\"\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline);
                email[field] = m.Success ? m.Groups[1].Value : "";
            }
            var part = Multipart(c);
            email["body"] = part.Item2 == null ? "" : Encoding.UTF8.GetString(part.Item2);
            email["attachments"] = new JArray(shareFiles.Values.Where(f => (string)f["emailId"] == id).Select(f => f["id"]));
            email["sent"] = true;
            var reply = new ShareReply { Status = 201, Body = new JObject { ["documentId"] = id } };
            reply.Headers["Location"] = $"{c.Host}share/#/email/{id}";
            return reply;
        }
    }
}
