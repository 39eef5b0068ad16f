// Stand-in for the document server, which can't be had here. Listens on 127.0.0.1 at the port
// given on its command line and answers the REST calls the client makes:
//   {host}/api                                   sign-in summary (auth_status, customer, libraries)
//   {host}/work/api/v2/session/login|logout      user_id + password -> X-Auth-Token cookie
//   {host}/work/api/v2/customers/{cid}/...       customer level and libraries/{lib}/...
//   {host}/work/web/version-info
//   {host}/auth/oauth2/authorize|token          OAuth2 code and refresh-token grants (OAuth.cs)
//   {host}/graph/v1.0/users/{id}/translateExchangeIds   Graph's Exchange id translation (Graph.cs)
// Usage: mono WorkServer.exe --port N --user NAME --password PW [--library Active] [--customer 1]
//        [--data FOLDER] [--workspace NAME]... [--feature NAME]...
//        [--config KEY=VALUE]...  (system/config entries) [--extensions FOLDER] (app extension *.zip)
//        [--refuse-upload STATUS]...  (the next uploads are refused with these statuses, one each)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace WorkServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string key = args[i].TrimStart('-', '/');
                if (!options.ContainsKey(key))
                {
                    options[key] = new List<string>();
                }
                options[key].Add(args[i + 1]);
            }
            string Option(string key, string fallback) => options.TryGetValue(key, out var v) ? v[0] : fallback;

            if (!int.TryParse(Option("port", null), out int port) || Option("user", null) == null || Option("password", null) == null)
            {
                Console.Error.WriteLine("usage: WorkServer --port N --user NAME --password PW [--library Active] [--customer 1] [--data FOLDER] [--workspace NAME]... [--feature NAME]... [--config KEY=VALUE]... [--extensions FOLDER]");
                return 2;
            }

            var api = new Api(Store.Open(Option("data", null)), Option("user", null), Option("password", null),
                              options.TryGetValue("library", out var libraries) ? libraries.ToArray() : new[] { "Active" },
                              Option("customer", "1"), options.TryGetValue("feature", out var features) ? features : new List<string>());
            if (options.TryGetValue("config", out var settings))
            {
                api.Configure(settings.Select(s => s.Split(new[] { '=' }, 2)).ToDictionary(kv => kv[0], kv => kv.Length > 1 ? kv[1] : ""));
            }
            api.ExtensionsFolder = Option("extensions", null);
            foreach (string status in options.TryGetValue("refuse-upload", out var refused) ? refused : new List<string>())
            {
                api.RefusedUploads.Enqueue(int.Parse(status));
            }
            if (options.TryGetValue("workspace", out var workspaces))
            {
                foreach (string name in workspaces)
                {
                    api.EnsureWorkspace(name);
                }
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"WorkServer listening on http://127.0.0.1:{port}/ (library {Option("library", "Active")}, customer {Option("customer", "1")})");

            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => api.Handle(context));
            }
            return 0;
        }
    }
}
