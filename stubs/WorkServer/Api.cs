// Stand-in for the document server, which can't be had here: the REST calls the client makes,
// answered from the Store. Replies are JSON {"data": ...}; the token travels in the X-Auth-Token
// cookie (or header); uploads are multipart with the parts "profile" (JSON) and "myFile".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public partial class Api
    {
        private static readonly Dictionary<string, string> TypesByExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["doc"] = "WORD", ["docx"] = "WORDX", ["xls"] = "EXCEL", ["xlsx"] = "EXCELX", ["ppt"] = "PPT", ["pptx"] = "PPTX",
            ["pdf"] = "ACROBAT", ["txt"] = "ANSI", ["msg"] = "MIME", ["eml"] = "MIME", ["vsdx"] = "VISIO", ["mpp"] = "PROJECT",
        };

        private readonly object sync = new object();
        private readonly Store store;
        private readonly string user;
        private readonly string password;
        private readonly string[] libraries;
        private readonly string customer;
        private readonly ICollection<string> features;

        // The folder of the app extension packages (--extensions), or null for none.
        public string ExtensionsFolder { get; set; }

        /// <summary>Statuses the next document uploads are refused with, one each (429 asks to wait a second), as a busy server or gateway does.</summary>
        public Queue<int> RefusedUploads { get; } = new Queue<int>();

        public Api(Store store, string user, string password, string[] libraries, string customer, ICollection<string> features)
        {
            this.store = store;
            this.user = user;
            this.password = password;
            this.libraries = libraries;
            this.customer = customer;
            this.features = features;
            if (!store.Users.ContainsKey(user))
            {
                store.Users[user] = new JObject
                {
                    ["id"] = user, ["user_id"] = user, ["full_name"] = user, ["email"] = user.Contains("@") ? user : "",
                    ["distinguished_name"] = "", ["is_external"] = false, ["location"] = "", ["phone"] = "",
                    ["preferred_database"] = libraries[0], ["sync_id"] = "", ["user_domain"] = "", ["user_nos"] = 2,
                    ["share_jwt"] = "", ["ssid"] = "", ["login"] = true, ["database"] = libraries[0],
                };
            }
        }

        public void Configure(IDictionary<string, string> settings)
        {
            lock (sync)
            {
                foreach (var kv in settings)
                {
                    store.SystemConfig[kv.Key] = kv.Value;
                }
                store.Save();
            }
        }

        public void EnsureWorkspace(string name)
        {
            lock (sync)
            {
                if (!store.Folders.Values.Any(f => (string)f["wstype"] == "workspace" && (string)f["name"] == name))
                {
                    NewFolder(libraries[0], null, new JObject { ["name"] = name }, "workspace");
                    store.Save();
                }
            }
        }

        private class Call
        {
            public string Method, Host, User;
            public string[] Seg;
            public NameValueCollection Query, Headers;
            public byte[] Body;
            public string ContentType;
            public JObject Json => Body.Length == 0 ? new JObject() : JToken.Parse(Encoding.UTF8.GetString(Body)) as JObject ?? new JObject();
        }

        private class Reply
        {
            public int Status = 200;
            public byte[] Body;
            public string ContentType = "application/json; charset=utf-8";
            public string Cookie;
            public int? RateLimitReset;
        }

        public void Handle(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath.StartsWith("/share/", StringComparison.Ordinal))
            {
                HandleShare(context);   // the Share service's calls: Share.cs
                return;
            }
            Reply reply;
            try
            {
                var req = context.Request;
                var call = new Call
                {
                    Method = req.HttpMethod.ToUpperInvariant(),
                    Host = $"http://{req.Url.Authority}/",
                    Seg = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
                    Query = req.QueryString,
                    Headers = req.Headers,
                    ContentType = req.ContentType ?? "",
                };
                using (var ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    call.Body = ms.ToArray();
                }
                string token = req.Cookies["X-Auth-Token"]?.Value ?? req.Headers["X-Auth-Token"];
                lock (sync)
                {
                    call.User = token != null && store.Tokens.TryGetValue(token.Trim('"'), out string u) ? u : null;
                    reply = Route(call, token);
                    if (call.Method != "GET")
                    {
                        store.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                reply = Error(ex is JsonException ? 400 : 500, ex.Message);
            }

            try
            {
                var res = context.Response;
                res.StatusCode = reply.Status;
                res.ContentType = reply.ContentType;
                if (reply.Cookie != null)
                {
                    res.AppendHeader("Set-Cookie", reply.Cookie);
                }
                if (reply.RateLimitReset != null)
                {
                    res.AppendHeader("x-ratelimit-reset", reply.RateLimitReset.ToString());
                }
                byte[] body = reply.Body ?? new byte[0];
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
                res.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        private static Reply Data(JToken data, int status = 200, JObject extra = null)
        {
            var root = new JObject { ["data"] = data };
            if (extra != null)
            {
                root.Merge(extra);
            }
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(root.ToString(Formatting.None)) };
        }

        private static Reply List(IEnumerable<JToken> items, bool asResults = false)
        {
            var array = new JArray(items);
            var total = new JObject { ["total_count"] = array.Count };
            return asResults ? Data(new JObject { ["results"] = array, ["total_count"] = array.Count }, 200, total) : Data(array, 200, total);
        }

        private static Reply Error(int status, string message)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(new JObject { ["error"] = new JObject { ["code"] = status, ["message"] = message } }.ToString(Formatting.None)) };
        }

        private Reply Route(Call c, string token)
        {
            string[] s = c.Seg;
            string path = string.Join("/", s);
            if (path == "api")
            {
                return ApiSummary(c);
            }
            if (path == "work/web/version-info")
            {
                return Data(new JObject { ["version"] = "10.4.0" });
            }
            if (s.Length == 3 && s[0] == "auth" && s[1] == "oauth2")
            {
                return OAuth(c, s[2]);   // the OAuth2 sign-in: OAuth.cs
            }
            if (s.Length > 2 && s[0] == "graph" && s[1] == "v1.0")
            {
                return Graph(c);   // the Graph id translation: Graph.cs
            }
            // The tracker's task API, "{host}/tracker/api/customers/{cid}/libraries/{lib}/tasks"
            // (the tracker URL of imEMM.config's tracker_config is then "{host}/tracker").
            if (s.Length == 7 && s[0] == "tracker" && s[1] == "api" && s[2] == "customers" && s[4] == "libraries" && s[6] == "tasks")
            {
                return TrackerTasks(c, s[3], s[5]);
            }
            // "{host}/work/api/v2/..." and, for the REST base "{host}/api", "{host}/api/..."
            int start = s.Length > 3 && s[0] == "work" && s[1] == "api" && s[2] == "v2" ? 3 : s.Length > 1 && s[0] == "api" ? 1 : -1;
            if (start < 0)
            {
                return Error(404, "no such resource: " + path);
            }
            s = s.Skip(start).ToArray();
            if (s.Length == 2 && s[0] == "session")
            {
                return s[1] == "login" && c.Method == "POST" ? Login(c) : s[1] == "logout" ? Logout(token) : Error(404, path);
            }
            if (c.User == null)
            {
                return Error(401, "authentication required");
            }
            if (s.Length < 3 || s[0] != "customers")
            {
                return Error(404, "no such resource: " + path);
            }
            if (s[1] != customer)
            {
                return Error(404, "no such customer: " + s[1]);
            }
            s = s.Skip(2).ToArray();
            if (s[0] == "libraries" && s.Length > 2)
            {
                string lib = libraries.FirstOrDefault(l => string.Equals(l, s[1], StringComparison.OrdinalIgnoreCase));
                return lib == null ? Error(404, "no such library: " + s[1]) : Library(c, lib, s.Skip(2).ToArray());
            }
            return CustomerLevel(c, s);
        }

        // A task of a filed document for a user: POST keeps it and answers it, with its "_id", as
        // the bare object; GET lists the library's tasks.
        private Reply TrackerTasks(Call c, string cid, string libName)
        {
            if (c.User == null)
            {
                return Error(401, "authentication required");
            }
            string lib = libraries.FirstOrDefault(l => string.Equals(l, libName, StringComparison.OrdinalIgnoreCase));
            if (cid != customer || lib == null)
            {
                return Error(404, $"no such customer or library: {cid}/{libName}");
            }
            if (c.Method == "GET")
            {
                return List(store.Tasks.Where(t => (string)t["library"] == lib));
            }
            JObject task = c.Json;
            if (string.IsNullOrEmpty((string)task["work_object"]?["w_id"]) || string.IsNullOrEmpty((string)task["assignee"]?["work_id"]))
            {
                return Error(400, "a task needs work_object.w_id and assignee.work_id");
            }
            task["_id"] = Guid.NewGuid().ToString("N");
            task["library"] = lib;
            task["created_by"] = c.User;
            task["create_at"] = c.Headers["x-create-at"] ?? Store.Now();
            store.Tasks.Add(task);
            return new Reply { Body = Encoding.UTF8.GetBytes(task.ToString(Formatting.None)) };
        }

        private Reply Login(Call c)
        {
            JObject body = c.Json;
            if ((string)body["user_id"] != user || (string)body["password"] != password)
            {
                return Error(401, "invalid user name or password");
            }
            string token = Guid.NewGuid().ToString("N");
            store.Tokens[token] = user;
            var reply = Data(new JObject { ["X-Auth-Token"] = token, ["user_id"] = user });
            reply.Cookie = $"X-Auth-Token={token}; Path=/; HttpOnly";
            return reply;
        }

        private Reply Logout(string token)
        {
            if (token != null)
            {
                store.Tokens.Remove(token.Trim('"'));
            }
            return Data(new JObject { ["logged_out"] = true });
        }

        private Reply ApiSummary(Call c)
        {
            var data = new JObject
            {
                ["auth_status"] = c.User != null ? "authenticated" : "unauthenticated",
                ["dms_version"] = "10.4.0",
                ["versions"] = new JArray(new JObject { ["name"] = "v2", ["url"] = c.Host + "work/api/v2/", ["version"] = "2.0" }),
            };
            if (c.User != null)
            {
                data["user"] = new JObject { ["id"] = c.User, ["customer_id"] = customer, ["email"] = store.Users[c.User]["email"] };
                data["work"] = new JObject
                {
                    ["preferred_library"] = (string)store.Users[c.User]["preferred_database"],
                    ["libraries"] = new JArray(libraries.Select(l => new JObject { ["alias"] = l, ["type"] = "worksite", ["region"] = "near" })),
                };
                data["capabilities"] = new JObject();
                data["features"] = new JObject(features.Select(f => new JProperty(f, true)));
            }
            return Data(data);
        }

        private Reply CustomerLevel(Call c, string[] s)
        {
            string path = string.Join("/", s);
            switch (path)
            {
                case "libraries":
                    return Data(new JArray(libraries.Select(l => new JObject { ["id"] = l, ["type"] = "worksite" })));
                case "recent-documents":
                    return List(RecentOf(c.User).Where(store.Docs.ContainsKey).Select(View).Take(Limit(c)), true);
                case "recent-folders":
                case "recent-workspaces":
                    string kind = path == "recent-folders" ? "folder" : "workspace";
                    return List(RecentOf(c.User).Where(store.Folders.ContainsKey).Select(id => store.Folders[id])
                                .Where(f => (string)f["wstype"] == kind).Select(FolderView).Take(Limit(c)), true);
                case "documents/my-checked-out":
                    return List(store.Checkouts.Where(kv => (string)kv.Value["in_use_by"] == c.User).Select(kv => View(kv.Key)));
                case "system/config":
                    return Data(JObject.FromObject(store.SystemConfig));
                case "features":
                    return Data(new JObject(new[] { "app_store", "email_conversations", "email_reply", "forms", "global_users", "linksite", "spm",
                        "subclass_normalization", "app_auth_info", "app_auth_info_v2", "email_client_mailbox_sync_support",
                        "document_bulk_import_support", "custom_domains", "ip_address_authorization" }.Select(f => new JProperty(f, features.Contains(f)))));
                case "folders":
                case "workspaces":
                    return SearchFolders(c, null, path == "folders" ? "folder" : "workspace");
                case "users/me":
                    return Data(store.Users[c.User]);
            }
            if (s[0] == "apps" && s.Length >= 3 && s[2] == "extensions")
            {
                // The app extensions published here: each *.zip below the --extensions folder (its
                // publisher the sub folder it sits in), listed, and its package downloaded.
                string[] packages = ExtensionsFolder != null && Directory.Exists(ExtensionsFolder)
                    ? Directory.GetFiles(ExtensionsFolder, "*.zip", SearchOption.AllDirectories) : new string[0];
                string href = $"{c.Host}work/api/v2/customers/{customer}/apps/{s[1]}/extensions/";
                if (s.Length == 3)
                {
                    return List(packages.Select(p => ExtensionView(p, href)));
                }
                string package = packages.FirstOrDefault(p => ExtensionId(p) == s[3]);
                return package != null && s.Length == 5 && s[4] == "package"
                    ? new Reply { Body = File.ReadAllBytes(package), ContentType = "application/zip" }
                    : Error(404, "no such extension: " + path);
            }
            if (s[0] == "settings" && s.Length >= 2)
            {
                return Setting(c, string.Join("/", s.Skip(1)));
            }
            return Error(404, "no such resource: " + path);
        }

        private string ExtensionId(string package)
        {
            string relative = package.Substring(ExtensionsFolder.Length).Replace('\\', '/').Trim('/').ToLowerInvariant();
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(relative))).ToString();
            }
        }

        private JObject ExtensionView(string package, string href)
        {
            string folder = Path.GetDirectoryName(package);
            string id = ExtensionId(package);
            return new JObject
            {
                ["id"] = id, ["name"] = Path.GetFileNameWithoutExtension(package),
                ["publisher"] = new JObject { ["name"] = Path.GetFullPath(folder) == Path.GetFullPath(ExtensionsFolder) ? null : Path.GetFileName(folder), ["url"] = "" },
                ["edit_date"] = File.GetLastWriteTimeUtc(package).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"),
                ["_links"] = new JObject { ["package"] = new JObject { ["href"] = href + id + "/package" } },
            };
        }

        private Reply Setting(Call c, string key)
        {
            if (c.Method == "GET")
            {
                if (store.Settings.TryGetValue(key, out JObject one))
                {
                    return Data(one);
                }
                var all = store.Settings.Where(kv => kv.Key.StartsWith(key + "/", StringComparison.OrdinalIgnoreCase)
                                                    && kv.Key.IndexOf('/', key.Length + 1) < 0).Select(kv => kv.Value).ToList();
                return all.Count > 0 || !key.Contains("/") ? List(all) : Error(404, "no such setting: " + key);
            }
            if (c.Method == "PUT" || c.Method == "POST" || c.Method == "PATCH")
            {
                JObject body = c.Json;
                var setting = new JObject { ["id"] = key.Substring(key.LastIndexOf('/') + 1), ["type"] = body["type"], ["value"] = body["value"], ["edit_date"] = Store.Now() };
                store.Settings[key] = setting;
                return Data(setting);
            }
            if (c.Method == "DELETE")
            {
                return store.Settings.Remove(key) ? Data(new JObject()) : Error(404, "no such setting: " + key);
            }
            return Error(405, c.Method);
        }

        private Reply Library(Call c, string lib, string[] s)
        {
            string head = s[0];
            switch (head)
            {
                case "documents":
                    if (s.Length == 1)
                    {
                        return SearchDocuments(c, lib);
                    }
                    if (s[1] == "reserve")
                    {
                        return Data(new JObject { ["document_number"] = store.NextDocNumber++, ["version"] = 1 }, c.Method == "POST" ? 201 : 200);
                    }
                    return Document(c, lib, s[1], s.Skip(2).ToArray());
                case "email":
                    if (s.Length == 2 && s[1] == "filing-request" && c.Method == "POST")
                    {
                        var request = c.Json;
                        request["id"] = Guid.NewGuid().ToString();
                        request["status"] = "pending";
                        request["submit_date"] = Store.Now();
                        store.FilingRequests.Add(request);
                        return Data(request, 201);
                    }
                    return s.Length == 2 ? Document(c, lib, s[1], new string[0]) : Error(404, string.Join("/", s));
                case "mailbox-sync":
                    return MailboxSearch(c, lib);
                case "filing-folders":
                case "filing-folder":
                    return FilingFolders(c, s.Length > 1 ? s[1] : null);
                case "folders":
                case "workspaces":
                    string kind = head == "folders" ? "folder" : "workspace";
                    if (s.Length == 1)
                    {
                        return c.Method == "POST" ? Data(FolderView(NewFolder(lib, null, c.Json, kind)), 201) : SearchFolders(c, lib, kind);
                    }
                    return Folder(c, lib, s[1], s.Skip(2).ToArray());
                case "users":
                    if (s.Length == 1)
                    {
                        string filter = c.Query["alias"] ?? c.Query["name"] ?? c.Query["user_id"] ?? c.Query["query"] ?? "";
                        string email = c.Query["email"];
                        return List(store.Users.Values.Where(u => email != null
                            ? string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase)
                            : ((string)u["id"]).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0));
                    }
                    if (s.Length > 2 && (s[2] == "my-matters" || s[2] == "my-favorites"))
                    {
                        // users/{id}/my-matters|my-favorites/children: the signed-in user's lists.
                        return Library(c, lib, s.Skip(2).ToArray());
                    }
                    string id = s[1] == "me" ? c.User : s[1];
                    return store.Users.TryGetValue(id, out JObject found) ? Data(found) : Error(404, "no such user: " + id);
                case "my-matters":
                    return List(store.Folders.Values.Where(f => (string)f["database"] == lib && (string)f["wstype"] == "workspace"
                                                               && (string)f["owner"] == c.User).Select(FolderView));
                case "my-favorites":
                    string favKey = "my-favorites/users/" + c.User + "/" + lib;
                    var favorites = store.Settings.TryGetValue(favKey, out JObject fav) ? (JArray)fav["value"] : new JArray();
                    if (c.Method == "POST")
                    {
                        favorites.Add((string)c.Json["id"]);
                        store.Settings[favKey] = new JObject { ["id"] = lib, ["type"] = "list", ["value"] = favorites, ["edit_date"] = Store.Now() };
                        return Data(new JObject(), 201);
                    }
                    return List(favorites.Select(f => (string)f).Select(f => store.Folders.ContainsKey(f) ? FolderView(store.Folders[f])
                                                                           : store.Docs.ContainsKey(f) ? View(f) : null).Where(v => v != null));
                case "captions":
                    return List(new[] { "name", "author", "operator", "type", "class", "subclass", "comment" }
                                .Concat(Enumerable.Range(1, 30).Select(i => "custom" + i))
                                .Select((f, i) => new JObject { ["database"] = lib, ["id"] = f, ["label"] = char.ToUpper(f[0]) + f.Substring(1),
                                                                ["locale"] = "en-US", ["num"] = i, ["ss_num"] = i, ["type"] = "field" }));
                case "types":
                    return List(TypesByExtension.GroupBy(kv => kv.Value).Select(g => new JObject
                    {
                        ["id"] = g.Key, ["description"] = g.Key, ["app_extension"] = g.First().Key, ["dms_extension"] = g.First().Key,
                        ["database"] = lib, ["auto_detect"] = true, ["hipaa"] = false, ["indexable"] = true,
                    }));
                case "config":
                    return s.Length >= 3 && s[2] == "files" ? ConfigFiles(c, lib, s[1], s.Length > 3 ? s[3] : null) : Error(404, string.Join("/", s));
                case "recent-documents":
                    // The user's recently used documents in this library, each with the date of the
                    // user's last recorded activity on it (else its profile's last edit).
                    return List(RecentOf(c.User).Where(id => store.Docs.ContainsKey(id) && (string)store.Docs[id]["database"] == lib).Select(id =>
                    {
                        JObject p = View(id);
                        p["activity_date"] = (store.History.TryGetValue(id, out JArray h) ? h.LastOrDefault(a => (string)a["user"] == c.User)?["activity_date"] : null) ?? p["edit_profile_date"];
                        return p;
                    }).Take(Limit(c)), true);
            }
            return Error(404, "no such resource: " + string.Join("/", s));
        }

        // ---- documents ----

        private string ResolveDoc(string lib, string id)
        {
            if (!id.Contains("!"))
            {
                id = lib + "!" + id;
            }
            if (!id.Contains("."))
            {
                return (string)store.Latest(id)?["id"];
            }
            return store.Docs.ContainsKey(id) ? id : null;
        }

        private static string NumberKey(string docKey)
        {
            return docKey.Substring(0, docKey.LastIndexOf('.'));
        }

        private JObject View(string key)
        {
            var p = (JObject)store.Docs[key].DeepClone();
            bool locked = store.Checkouts.TryGetValue(key, out JObject co);
            p["is_checked_out"] = locked;
            p["is_in_use"] = locked;
            p["in_use_by"] = locked ? co["in_use_by"] : null;
            p["is_latest"] = ((string)store.Latest(NumberKey(key))["id"] == key).ToString().ToLowerInvariant();
            return p;
        }

        private string LockedByOther(string key, string me)
        {
            return store.Checkouts.TryGetValue(key, out JObject co) && (string)co["in_use_by"] != me ? (string)co["in_use_by"] : null;
        }

        private Reply Document(Call c, string lib, string id, string[] s)
        {
            string key = ResolveDoc(lib, id);
            if (key == null)
            {
                return Error(404, "no such document: " + id);
            }
            string numberKey = NumberKey(key);
            string op = string.Join("/", s);
            string other = LockedByOther(key, c.User);
            bool writes = c.Method != "GET" && op != "history" && op != "related-documents" && op != "copy";
            if (other != null && writes && op != "lock" && op != "checkout")
            {
                return Error(409, $"document {key} is checked out by {other}");
            }
            switch (op)
            {
                case "":
                    if (c.Method == "GET")
                    {
                        store.Touch(c.User, key);
                        return Data(View(key));
                    }
                    if (c.Method == "PUT" || c.Method == "PATCH")
                    {
                        JObject body = c.Json;
                        Apply(store.Docs[key], (JObject)body["doc_profile"] ?? body);
                        store.Docs[key]["edit_profile_date"] = Store.Now();
                        store.Docs[key]["last_user"] = c.User;
                        store.Audit(key, c.User, "profile_edit", null);
                        return Data(View(key));
                    }
                    if (c.Method == "DELETE")
                    {
                        if (store.Checkouts.ContainsKey(key))
                        {
                            return Error(409, $"document {key} is checked out");
                        }
                        store.Docs.Remove(key);
                        store.Files.Remove(key);
                        if (store.Latest(numberKey) == null)
                        {
                            foreach (var folder in store.Folders.Values)
                            {
                                ((JArray)folder["_docs"]).Where(t => (string)t == numberKey).ToList().ForEach(t => t.Remove());
                            }
                        }
                        return Data(new JObject());
                    }
                    break;
                case "lock":
                case "checkout":
                    if (c.Method == "GET")
                    {
                        return store.Checkouts.TryGetValue(key, out JObject info) ? Data(info) : Error(404, $"document {key} is not checked out");
                    }
                    if (other != null)
                    {
                        return Error(409, $"document {key} is checked out by {other}");
                    }
                    if (c.Method == "DELETE")
                    {
                        bool was = store.Checkouts.Remove(key);
                        store.Audit(key, c.User, "unlock", null);
                        return was ? Data(View(key)) : Error(400, $"document {key} is not checked out");
                    }
                    JObject body2 = c.Json;
                    if (c.Method == "PATCH" && store.Checkouts.TryGetValue(key, out JObject existing))
                    {
                        existing["checkout_path"] = body2["path"];
                        return Data(existing);
                    }
                    store.Checkouts[key] = Checkout(key, c.User, body2, (string)body2["appname"]);
                    store.Audit(key, c.User, "checkout", (string)body2["comments"]);
                    return Data(View(key));
                case "download":
                    store.Touch(c.User, key);
                    store.Audit(key, c.User, "download", null);
                    return new Reply { Body = store.Files.TryGetValue(key, out byte[] content) ? content : new byte[0], ContentType = "application/octet-stream" };
                case "file":
                    var replaced = Multipart(c);
                    if (replaced.Item2 == null)
                    {
                        return Error(400, "the part myFile is missing");
                    }
                    Apply(store.Docs[key], (JObject)replaced.Item1?["doc_profile"]);
                    SetContent(key, replaced.Item2, c.User);
                    // A check-in: the lock stays only when the upload asks to keep it.
                    if ((bool?)replaced.Item1?["keep_locked"] != true)
                    {
                        store.Checkouts.Remove(key);
                    }
                    store.Audit(key, c.User, "replace", null);
                    return Data(View(key));
                case "versions":
                    if (c.Method == "GET")
                    {
                        return List(store.Versions(numberKey).Select(v => View((string)v["id"])));
                    }
                    return NewVersion(c, store.Latest(numberKey));
                case "versions/latest":
                    return Data(View((string)store.Latest(numberKey)["id"]));
                case "versions/next":
                    long next = (long)store.Latest(numberKey)["version"] + 1;
                    return Data(new JObject { ["id"] = $"{numberKey}.{next}", ["document_number"] = store.Docs[key]["document_number"], ["version"] = next });
                case "history":
                    if (c.Method == "POST")
                    {
                        JToken audit = c.Json["audit"];
                        foreach (JObject item in Items(audit))
                        {
                            store.Audit(key, c.User, (string)item["activity_code"], (string)item["comments"]);
                            if (item["pages_printed"] != null) store.History[key].Last["pages_printed"] = item["pages_printed"];
                        }
                        return Data(new JObject(), 201);
                    }
                    return List(store.History.TryGetValue(key, out JArray history) ? history.Reverse() : new JToken[0]);
                case "history/import-multiple":
                    JToken imported = JToken.Parse(Encoding.UTF8.GetString(c.Body));
                    foreach (JObject item in Items(imported is JObject wrapped ? wrapped["data"] : imported))
                    {
                        store.Audit(key, (string)item["user"] ?? c.User, (string)item["activity_code"], (string)item["comments"]);
                    }
                    return Data(new JObject(), 201);
                case "security":
                    return Data(new JArray(new JObject
                    {
                        ["id"] = store.Docs[key]["author"], ["type"] = "user", ["access_level"] = "full_access",
                        ["sid"] = "", ["name"] = store.Docs[key]["author"], ["access"] = 3,
                    }), 200, new JObject { ["default_security"] = store.Docs[key]["default_security"] });
                case "operations":
                    bool mine = store.Checkouts.ContainsKey(key) && other == null;
                    bool free = !store.Checkouts.ContainsKey(key);
                    return Data(new JObject
                    {
                        ["lock"] = Flag(free), ["unlock"] = Flag(mine), ["update"] = Flag(other == null), ["replace"] = Flag(other == null),
                        ["create_new_version"] = Flag(other == null), ["delete"] = Flag(free), ["move"] = Flag(free), ["copy"] = Flag(true),
                        ["relate"] = Flag(true), ["set_security"] = Flag(other == null),
                    });
                case "path":
                    return Data(new JArray(store.Folders.Values.Where(f => ((JArray)f["_docs"]).Any(t => (string)t == numberKey))
                                                 .Select(f => new JArray(PathOf((string)f["id"]).Select(Node)))));
                case "copy":
                    string target = (string)c.Json["folder_id"];
                    if (target == null || !store.Folders.ContainsKey(target))
                    {
                        return Error(404, "no such folder: " + target);
                    }
                    var copy = NewDocument(lib, store.NextDocNumber++, 1, store.Docs[key], store.Files.TryGetValue(key, out byte[] bytes) ? bytes : new byte[0], c.User, target);
                    return Data(new JObject { ["status"] = new JArray(new JObject { ["bytes_copied"] = bytes?.Length ?? 0, ["file_size"] = bytes?.Length ?? 0 }), ["doc_profile"] = View(copy) }, 201);
                case "related-documents":
                    if (!store.Related.TryGetValue(numberKey, out JArray related))
                    {
                        store.Related[numberKey] = related = new JArray();
                    }
                    if (c.Method == "POST")
                    {
                        JToken posted = JToken.Parse(Encoding.UTF8.GetString(c.Body));
                        foreach (JObject item in Items(posted))
                        {
                            string relatedKey = ResolveDoc(lib, (string)item["id"]);
                            if (relatedKey == null)
                            {
                                return Error(404, "no such document: " + item["id"]);
                            }
                            related.Add(new JObject { ["id"] = NumberKey(relatedKey), ["comments"] = item["comments"] });
                        }
                        return Data(new JObject(), 201);
                    }
                    return List(related.Select(r => store.Latest((string)r["id"])).Where(p => p != null).Select(p => View((string)p["id"])));
            }
            return Error(404, "no such resource: " + op);
        }

        private static string Flag(bool value) => value ? "true" : "false";

        private static IEnumerable<JObject> Items(JToken token) => token is JArray ? token.Children<JObject>().ToList() : new List<JObject> { (JObject)token };

        private JObject Checkout(string key, string who, JObject body, string app)
        {
            var p = store.Docs[key];
            return new JObject
            {
                ["alias"] = who, ["app_name"] = app ?? "", ["author"] = p["author"], ["checkout_comment"] = body["comments"] ?? "",
                ["checkout_date"] = Store.Now(), ["checkout_description"] = "", ["checkout_due_date"] = body["due_date"] ?? body["checkout_due_date"],
                ["checkout_location"] = body["location"] ?? "", ["checkout_path"] = body["path"] ?? "", ["checkout_portable"] = false,
                ["database"] = p["database"], ["document_number"] = p["document_number"], ["version"] = p["version"],
                ["in_use_by"] = who, ["in_use_by_description"] = who,
            };
        }

        private static void Apply(JObject profile, JObject changes)
        {
            if (changes == null)
            {
                return;
            }
            foreach (var prop in changes.Properties())
            {
                if (prop.Name != "id" && prop.Name != "database" && prop.Name != "document_number" && prop.Name != "version" && prop.Name != "size")
                {
                    profile[prop.Name] = prop.Value.DeepClone();
                }
            }
        }

        private void SetContent(string key, byte[] content, string who)
        {
            store.Files[key] = content;
            var p = store.Docs[key];
            p["size"] = content.Length;
            p["edit_date"] = p["file_edit_date"] = Store.Now();
            p["last_user"] = who;
        }

        // Parts "profile" (JSON) and "myFile" (content; iClientV2 names it "file") of a multipart body.
        private static Tuple<JObject, byte[], string> Multipart(Call c)
        {
            int at = c.ContentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                return Tuple.Create(c.Json, (byte[])null, (string)null);
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + c.ContentType.Substring(at + 9).Trim('"'));
            JObject profile = null;
            byte[] file = null;
            string fileName = null;
            int pos = IndexOf(c.Body, delimiter, 0);
            while (pos >= 0)
            {
                int partStart = pos + delimiter.Length;
                if (partStart + 2 <= c.Body.Length && c.Body[partStart] == '-' && c.Body[partStart + 1] == '-')
                {
                    break;
                }
                int next = IndexOf(c.Body, delimiter, partStart);
                if (next < 0)
                {
                    break;
                }
                int headerEnd = IndexOf(c.Body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                string headers = Encoding.UTF8.GetString(c.Body, partStart, headerEnd - partStart);
                int contentEnd = next >= 2 && c.Body[next - 2] == '\r' && c.Body[next - 1] == '\n' ? next - 2 : next;
                byte[] content = c.Body.Skip(headerEnd + 4).Take(contentEnd - headerEnd - 4).ToArray();
                if (headers.Contains("name=\"profile\""))
                {
                    profile = JObject.Parse(Encoding.UTF8.GetString(content));
                }
                else if (headers.Contains("name=\"myFile\"") || headers.Contains(";name=\"file\"") || headers.Contains(" name=\"file\""))
                {
                    file = content;
                    int f = headers.IndexOf("filename=\"", StringComparison.Ordinal);
                    fileName = f < 0 ? null : headers.Substring(f + 10, headers.IndexOf('"', f + 10) - f - 10);
                }
                pos = next;
            }
            return Tuple.Create(profile, file, fileName);
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private string NewDocument(string lib, long number, long version, JObject given, byte[] content, string who, string folderId, string fileName = null)
        {
            string key = $"{lib}!{number}.{version}";
            string now = Store.Now();
            string extension = (string)given?["extension"] ?? Path.GetExtension(fileName ?? "").TrimStart('.');
            var p = new JObject
            {
                ["name"] = Path.GetFileNameWithoutExtension(fileName ?? "") is string n && n.Length > 0 ? n : "Untitled",
                ["author"] = who, ["operator"] = who, ["class"] = "DOC", ["default_security"] = "public",
                ["type"] = TypesByExtension.TryGetValue(extension, out string type) ? type : extension.ToUpperInvariant(),
                ["create_date"] = now, ["file_create_date"] = now, ["indexable"] = true, ["wstype"] = "document",
                ["access"] = "full_access",
            };
            Apply(p, given);
            p["id"] = key;
            p["database"] = lib;
            p["document_number"] = number;
            p["version"] = version;
            p["extension"] = extension;
            p["create_date"] = now;
            p["edit_profile_date"] = now;
            p["iwl"] = $"iwl:dms=&&lib={lib}&&num={number}&&ver={version}";
            store.Docs[key] = p;
            SetContent(key, content, who);
            if (folderId != null)
            {
                ((JArray)store.Folders[folderId]["_docs"]).Add($"{lib}!{number}");
                string workspace = PathOf(folderId).Select(f => store.Folders[f]).FirstOrDefault(f => (string)f["wstype"] == "workspace")?["id"]?.ToString();
                p["workspace_id"] = workspace;
                p["workspace_name"] = workspace == null ? null : store.Folders[workspace]["name"];
                store.Touch(who, folderId);
            }
            store.Touch(who, key);
            store.Audit(key, who, version == 1 ? "import" : "new_version", null);
            return key;
        }

        private Reply Upload(Call c, string lib, string folderId)
        {
            if (RefusedUploads.Count > 0)
            {
                int status = RefusedUploads.Dequeue();
                Reply refused = Error(status, "the server is busy");
                refused.RateLimitReset = status == 429 ? 1 : null;
                return refused;
            }
            var parts = Multipart(c);
            if (parts.Item1 == null || parts.Item2 == null)
            {
                return Error(400, "an upload needs the parts profile and myFile");
            }
            JObject profile = parts.Item1;
            long number = (long?)profile["reserved_doc_num"] ?? store.NextDocNumber++;
            if (store.Latest($"{lib}!{number}") != null || number >= store.NextDocNumber)
            {
                return Error(400, $"document number {number} is not reserved");
            }
            string key = NewDocument(lib, number, 1, (JObject)profile["doc_profile"], parts.Item2, c.User, folderId, parts.Item3);
            KeepLocked(key, profile, c.User);
            return Data(View(key), 201);
        }

        private Reply NewVersion(Call c, JObject latest)
        {
            var parts = Multipart(c);
            string from = (string)latest["id"];
            if (LockedByOther(from, c.User) is string other)
            {
                return Error(409, $"document {from} is checked out by {other}");
            }
            var given = (JObject)latest.DeepClone();
            Apply(given, (JObject)parts.Item1?["doc_profile"]);
            string lib = (string)latest["database"];
            long number = (long)latest["document_number"];
            byte[] content = parts.Item2 ?? store.Files[from];
            string key = NewDocument(lib, number, (long)latest["version"] + 1, given, content, c.User, null);
            store.Docs[key]["workspace_id"] = latest["workspace_id"];
            store.Docs[key]["workspace_name"] = latest["workspace_name"];
            KeepLocked(key, parts.Item1, c.User);
            return Data(View(key), 201);
        }

        private void KeepLocked(string key, JObject profile, string who)
        {
            if (profile != null && (bool?)profile["keep_locked"] == true)
            {
                store.Checkouts[key] = Checkout(key, who, profile, null);
            }
        }

        private Reply SearchDocuments(Call c, string lib)
        {
            var skip = new HashSet<string> { "limit", "offset", "total", "latest" };
            IEnumerable<JObject> found = store.Docs.Values.Where(p => (string)p["database"] == lib)
                .GroupBy(p => (long)p["document_number"]).Select(g => g.OrderBy(p => (long)p["version"]).Last());
            foreach (string name in c.Query.AllKeys.Where(k => k != null && !skip.Contains(k)))
            {
                string wanted = c.Query[name];
                found = found.Where(p => name == "anywhere"
                    ? new[] { "name", "comment", "author" }.Any(f => ((string)p[f] ?? "").IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0)
                    : p[name] != null && p[name].ToString().IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            return List(found.Select(p => View((string)p["id"])).Take(Limit(c)), true);
        }

        /// <summary>
        /// The filed e-mails (documents with a msg_id) created in the filter's create-date range
        /// whose sender or recipients hold one of its addresses, newest first. An e-mail's sender,
        /// recipients and dates are the profile fields the client files them in (custom13 from,
        /// custom14 to, custom15 cc, custom21 sent, custom22 received); addresses go out comma-separated.
        /// </summary>
        private Reply MailboxSearch(Call c, string lib)
        {
            JObject body = c.Json;
            JToken filters = body["filters"];
            var addresses = (filters?["email_addresses"] as JArray)?.Select(a => (string)a).Where(a => !string.IsNullOrEmpty(a)).ToList();
            DateTime? Date(JToken t) => t == null || t.Type == JTokenType.Null ? null : ((DateTime)t).ToUniversalTime();
            DateTime? after = Date(filters?["create_date_from"]), before = Date(filters?["create_date_to"]);
            string Addresses(JToken t) => string.Join(",", ((string)t ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()));
            var found = store.Docs.Values.Where(p => (string)p["database"] == lib && !string.IsNullOrEmpty((string)p["msg_id"]))
                .Where(p => (after == null || Date(p["create_date"]) >= after) && (before == null || Date(p["create_date"]) <= before))
                .Where(p => addresses == null || addresses.Any(a => new[] { "custom13", "custom14", "custom15" }.Any(f => ((string)p[f] ?? "").IndexOf(a, StringComparison.OrdinalIgnoreCase) >= 0)))
                .OrderByDescending(p => Date(p["create_date"]))
                .Select(p => new JObject
                {
                    ["id"] = p["id"], ["database"] = p["database"], ["document_number"] = p["document_number"], ["create_date"] = p["create_date"],
                    ["msg_id"] = p["msg_id"], ["subject"] = p["name"], ["sent_date"] = p["custom21"], ["received_date"] = p["custom22"],
                    ["from"] = Addresses(p["custom13"]), ["to"] = Addresses(p["custom14"]), ["cc"] = Addresses(p["custom15"]),
                    ["has_attachment"] = p["has_attachment"],
                }).ToList();
            int limit = (int?)body["limit"] is int n && n > 0 ? n : int.MaxValue;
            return Data(new JArray(found.Take(limit)), 200, new JObject { ["overflow"] = found.Count > limit });
        }

        private Reply FilingFolders(Call c, string id)
        {
            if (c.Method == "GET")
            {
                return id == null ? List(store.FilingFolders.Values) : store.FilingFolders.TryGetValue(id, out JObject one) ? Data(one) : Error(404, id);
            }
            if (c.Method == "DELETE")
            {
                return id != null && store.FilingFolders.Remove(id) ? Data(new JObject()) : Error(404, id);
            }
            JToken body = JToken.Parse(Encoding.UTF8.GetString(c.Body));
            var saved = new JArray();
            foreach (JObject item in Items(body))
            {
                string key = id ?? (string)item["mailbox_folder_id"] ?? Guid.NewGuid().ToString();
                store.FilingFolders[key] = item;
                saved.Add(item);
            }
            return Data(body is JArray ? saved : saved[0], 201);
        }

        private Reply ConfigFiles(Call c, string lib, string app, string fileName)
        {
            string prefix = $"{lib}/{app}/";
            if (fileName == null)
            {
                return List(store.ConfigFiles.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(k => k.Substring(prefix.Length))
                    .Select(f => new JObject
                    {
                        ["filename"] = f, ["extension"] = Path.GetExtension(f).TrimStart('.'), ["type"] = "file",
                        ["lastupdated"] = store.Settings.TryGetValue("config-files/" + prefix + f, out JObject s) ? s["edit_date"] : null,
                        ["uri"] = $"{c.Host}work/api/v2/customers/{customer}/libraries/{lib}/config/{app}/files/{Uri.EscapeDataString(f)}",
                    }));
            }
            if (c.Method == "PUT" || c.Method == "POST")
            {
                store.ConfigFiles[prefix + fileName] = c.Body;
                store.Settings["config-files/" + prefix + fileName] = new JObject { ["id"] = fileName, ["type"] = "file", ["value"] = "", ["edit_date"] = Store.Now() };
                return Data(new JObject { ["filename"] = fileName }, 201);
            }
            return store.ConfigFiles.TryGetValue(prefix + fileName, out byte[] content)
                ? new Reply { Body = content, ContentType = "application/octet-stream" } : Error(404, "no such file: " + fileName);
        }

        // ---- folders and workspaces ----

        private JObject NewFolder(string lib, string parentId, JObject given, string kind)
        {
            string id = $"{lib}!{store.NextFolderNumber++}";
            string owner = (string)given["owner"] ?? store.Users.Keys.First();
            var f = new JObject
            {
                ["database"] = lib, ["id"] = id, ["name"] = (string)given["name"] ?? "New " + kind, ["wstype"] = kind,
                ["folder_type"] = (string)given["folder_type"] ?? "regular", ["description"] = (string)given["description"] ?? "",
                ["owner"] = owner, ["author"] = owner, ["default_security"] = (string)given["default_security"] ?? "public",
                ["parent_id"] = parentId, ["edit_date"] = Store.Now(), ["effective_security"] = "full_access", ["subtype"] = "work",
                ["view_type"] = "document", ["is_hidden"] = false, ["is_external"] = false, ["is_external_as_normal"] = false,
                ["is_container_saved_search"] = false, ["is_content_saved_search"] = false, ["_docs"] = new JArray(),
            };
            store.Folders[id] = f;
            string workspace = PathOf(id).Select(x => store.Folders[x]).FirstOrDefault(x => (string)x["wstype"] == "workspace")?["id"]?.ToString();
            f["workspace_id"] = workspace;
            f["workspace_name"] = workspace == null ? null : store.Folders[workspace]["name"];
            return f;
        }

        // Ids from the top (a workspace) down to the folder.
        private List<string> PathOf(string id)
        {
            var path = new List<string>();
            for (string at = id; at != null && store.Folders.ContainsKey(at) && !path.Contains(at); at = (string)store.Folders[at]["parent_id"])
            {
                path.Insert(0, at);
            }
            return path;
        }

        private JObject Node(string id)
        {
            var f = store.Folders[id];
            return new JObject { ["database"] = f["database"], ["folder_type"] = f["folder_type"], ["id"] = id, ["name"] = f["name"], ["wstype"] = f["wstype"] };
        }

        private JObject FolderView(JObject f)
        {
            var v = new JObject(f.Properties().Where(p => !p.Name.StartsWith("_")).Select(p => new JProperty(p.Name, p.Value.DeepClone())));
            v["has_subfolders"] = store.Folders.Values.Any(x => (string)x["parent_id"] == (string)f["id"]);
            v["has_documents"] = ((JArray)f["_docs"]).Count > 0;
            return v;
        }

        private Reply SearchFolders(Call c, string lib, string kind)
        {
            string name = c.Query["name"] ?? c.Query["anywhere"] ?? "";
            return List(store.Folders.Values.Where(f => (lib == null || (string)f["database"] == lib) && (string)f["wstype"] == kind
                                                        && ((string)f["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                                            .Select(FolderView).Take(Limit(c)), true);
        }

        private Reply Folder(Call c, string lib, string id, string[] s)
        {
            if (!id.Contains("!"))
            {
                id = lib + "!" + id;
            }
            if (!store.Folders.TryGetValue(id, out JObject f))
            {
                return Error(404, "no such folder: " + id);
            }
            string op = string.Join("/", s);
            switch (op)
            {
                case "":
                    if (c.Method == "GET")
                    {
                        store.Touch(c.User, id);
                        return Data(FolderView(f));
                    }
                    if (c.Method == "DELETE")
                    {
                        if (store.Folders.Values.Any(x => (string)x["parent_id"] == id) || ((JArray)f["_docs"]).Count > 0)
                        {
                            return Error(409, $"folder {id} is not empty");
                        }
                        store.Folders.Remove(id);
                        return Data(new JObject());
                    }
                    foreach (var prop in c.Json.Properties().Where(p => p.Name == "name" || p.Name == "description" || p.Name == "owner" || p.Name == "default_security"))
                    {
                        f[prop.Name] = prop.Value;
                    }
                    f["edit_date"] = Store.Now();
                    return Data(FolderView(f));
                case "children":
                case "subfolders":
                case "folders":
                    if (c.Method == "POST")
                    {
                        return Data(FolderView(NewFolder(lib, id, c.Json, "folder")), 201);
                    }
                    store.Touch(c.User, id);
                    var children = store.Folders.Values.Where(x => (string)x["parent_id"] == id).Select(FolderView).Cast<JToken>();
                    if (c.Query["exclude_docs"] != "true")
                    {
                        children = children.Concat(FolderDocuments(f));
                    }
                    return List(children.Take(Limit(c)));
                case "documents":
                    return c.Method == "POST" ? Upload(c, lib, id) : List(FolderDocuments(f).Take(Limit(c)));
                case "path":
                    return Data(new JArray(PathOf(id).Select(Node)));
                case "default-email-folder":
                    var email = store.Folders.Values.FirstOrDefault(x => (string)x["parent_id"] == id && (string)x["folder_type"] == "email");
                    return email == null ? Error(404, $"workspace {id} has no email folder") : Data(Node((string)email["id"]));
            }
            return Error(404, "no such resource: " + op);
        }

        private IEnumerable<JToken> FolderDocuments(JObject f)
        {
            return ((JArray)f["_docs"]).Select(t => store.Latest((string)t)).Where(p => p != null).Select(p => View((string)p["id"]));
        }

        private IEnumerable<string> RecentOf(string who)
        {
            return store.Recent.TryGetValue(who, out List<string> list) ? list.ToList() : new List<string>();
        }

        private static int Limit(Call c)
        {
            return int.TryParse(c.Query["limit"], out int limit) && limit > 0 ? limit : int.MaxValue;
        }
    }
}
