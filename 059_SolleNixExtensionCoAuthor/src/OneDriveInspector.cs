// The online co-authoring engine: the user's OneDrive through the Microsoft Graph REST service
// (HTTP + JSON; the served Microsoft.Graph 4 client needs Microsoft.Graph.Core 2, which isn't
// served). Paths are relative to the drive root ("imPortable/DB/me/a.docx"); web addresses of
// items are resolved through Graph's shares. The Graph address is the co-authoring setting
// "OneDriveServiceEndPoint" (default the public Graph service), the token comes from AccessToken
// (the sign-in of the hosting client; none: not connected).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using static SolleNix.Extension.CoAuthor.Constants;

namespace SolleNix.Extension.CoAuthor
{
    public static class OneDriveInspector
    {
        private static HttpClient _client;

        /// <summary>The bearer token of the signed-in user, null when nobody is signed in.</summary>
        public static Func<string> AccessToken { get; set; } = () => null;

        public static Func<string> ServiceEndPoint { get; set; } = () =>
        {
            foreach (string key in new[] { WorkRegKey.KEY_NP_COAUTHOR, WorkRegKey.KEY_COAUTHOR })
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
                    if (k?.GetValue(WorkRegKey.KEYVALUE_ONEDRIVE_SERVICEENDPOINT) is string url && url.Length > 0)
                        return url;
            return "https://graph.microsoft.com/v1.0";
        };

        public static Func<bool> Connect { get; set; } = () =>
        {
            if (_client != null)
                return true;
            if (string.IsNullOrEmpty(AccessToken()))
                return false;
            _client = new HttpClient { BaseAddress = new Uri(ServiceEndPoint().TrimEnd('/') + "/") };
            return true;
        };

        /// <summary>The Graph address of an item: a drive path, or a web address through shares.</summary>
        private static string Item(string pathOrUrl, string suffix = "")
        {
            if (Uri.TryCreate(pathOrUrl, UriKind.Absolute, out Uri u) && u.Scheme.StartsWith("http"))
                return "shares/u!" + Convert.ToBase64String(Encoding.UTF8.GetBytes(pathOrUrl)).TrimEnd('=').Replace('/', '_').Replace('+', '-') + "/driveItem" + (suffix.Length > 0 ? "/" + suffix : "");
            string path = string.Join("/", pathOrUrl.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString));
            return "me/drive/root:/" + path + (suffix.Length > 0 ? ":/" + suffix : "");
        }

        private static HttpResponseMessage Send(HttpMethod method, string address, HttpContent content = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, address) { Content = content };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken());
            HttpResponseMessage response = _client.SendAsync(request).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            return response;
        }

        private static JObject Get(string address)
        {
            return JObject.Parse(Send(HttpMethod.Get, address).Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        private static T Run<T>(Func<T> call, T failed)
        {
            try
            {
                return Connect() ? call() : failed;
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
                return failed;
            }
        }

        private static bool Save(string address, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (Stream content = Send(HttpMethod.Get, address).Content.ReadAsStreamAsync().GetAwaiter().GetResult())
            using (FileStream f = File.Create(fileName))
                content.CopyTo(f);
            return true;
        }

        private static string Email(JToken permission)
        {
            JToken user = permission["grantedToV2"]?["user"] ?? permission["grantedTo"]?["user"];
            return (string)user?["email"] ?? (string)user?["id"];
        }

        public static Func<string> GetRootWebUrl { get; set; } = () => Run(() => (string)Get("me/drive/root")["webUrl"], string.Empty);

        public static Func<string, string> GetItemLink { get; set; } = (path) => Run(() => (string)Get(Item(path))["webUrl"], string.Empty);

        public static Func<string, string> GetFolderLink { get; set; } = (pathOrUrl) => GetItemLink(pathOrUrl);

        public static Func<string, bool> FileItemExists { get; set; } = (path) => Run(() => Get(Item(path))["file"] != null, false);

        public static Func<string, bool> FolderItemExists { get; set; } = (pathOrUrl) => Run(() => Get(Item(pathOrUrl))["folder"] != null, false);

        public static Func<string, OneDriveSharing[]> GetItemSharings { get; set; } = (path) => Run(() =>
            Get(Item(path, "permissions"))["value"].Where(p => Email(p) != null).Select(p => new OneDriveSharing
            {
                UserEmail = Email(p),
                UserDisplayName = (string)(p["grantedToV2"]?["user"] ?? p["grantedTo"]?["user"])?["displayName"],
                ReadOnly = !p["roles"].Values<string>().Any(r => r == "write" || r == "owner")
            }).ToArray(), null);

        public static Func<string, OneDriveSharing, bool> ShareItem { get; set; } = (path, sharing) => Run(() =>
        {
            JObject invite = new JObject
            {
                ["recipients"] = new JArray(new JObject { ["email"] = sharing.UserEmail }),
                ["requireSignIn"] = true,
                ["sendInvitation"] = false,
                ["roles"] = new JArray(sharing.ReadOnly ? "read" : "write")
            };
            Send(HttpMethod.Post, Item(path, "invite"), new StringContent(invite.ToString(), Encoding.UTF8, "application/json"));
            return true;
        }, false);

        private static bool DeletePermissions(string path, Func<JToken, bool> which)
        {
            foreach (JToken p in Get(Item(path, "permissions"))["value"].Where(which).ToList())
                Send(HttpMethod.Delete, Item(path, "permissions/" + (string)p["id"]));
            return true;
        }

        public static Func<string, OneDriveSharing, bool> RemoveItemShare { get; set; } = (path, sharing) =>
            Run(() => DeletePermissions(path, p => string.Equals(Email(p), sharing.UserEmail, StringComparison.OrdinalIgnoreCase)), false);

        /// <summary>Removes every permission but the owner's.</summary>
        public static Func<string, bool> UnshareItem { get; set; } = (path) =>
            Run(() => DeletePermissions(path, p => !p["roles"].Values<string>().Contains("owner")), false);

        /// <summary>Graph tells no editing session: an item is in use while it is checked out.</summary>
        public static Func<string, bool> IsFileItemInuse { get; set; } = (path) =>
            Run(() => (string)Get(Item(path) + "?$select=publication")["publication"]?["level"] == "checkout", false);

        public static Func<string, bool> IsFolderItemInuse { get; set; } = (pathOrUrl) =>
            Run(() => Get(Item(pathOrUrl, "children"))["value"].Any(c => c["file"] != null && IsFileItemInuse((string)c["webUrl"])), false);

        public static Func<string, bool> DeleteItem { get; set; } = (path) => Run(() => { Send(HttpMethod.Delete, Item(path)); return true; }, false);

        public static Func<string, OneDriveFileVersion[]> GetItemVersions { get; set; } = (path) => Run(() =>
        {
            string url = (string)Get(Item(path))["webUrl"];
            return Get(Item(path, "versions"))["value"].Select(v => new OneDriveFileVersion
            {
                ItemUrl = url,
                VersionLabel = (string)v["id"],
                Created = (DateTime?)v["lastModifiedDateTime"] ?? DateTime.MinValue,
                Length = (long?)v["size"] ?? 0,
                Creator = new OneDriveUser { DisplayName = (string)v["lastModifiedBy"]?["user"]?["displayName"], Email = (string)v["lastModifiedBy"]?["user"]?["email"] }
            }).OrderBy(v => v.Created).ToArray();
        }, null);

        public static Func<string, string, bool> DownloadFileItem { get; set; } = (pathOrUrl, fileName) => Run(() => Save(Item(pathOrUrl, "content"), fileName), false);

        public static Func<string, string, bool> DownloadFolderItem { get; set; } = (pathOrUrl, folder) => Run(() =>
        {
            foreach (JToken child in Get(Item(pathOrUrl, "children"))["value"].Where(c => c["file"] != null))
                Save("me/drive/items/" + (string)child["id"] + "/content", Path.Combine(folder, (string)child["name"]));
            return true;
        }, false);

        public static Func<string, string, string, bool> DownloadItemVersion { get; set; } = (itemUrl, versionLabel, fileName) => string.IsNullOrEmpty(versionLabel)
            ? DownloadFileItem(itemUrl, fileName)
            : Run(() => Save(Item(itemUrl, "versions/" + versionLabel + "/content"), fileName), false);

        public static Func<string, string, bool> DeleteItemVersion { get; set; } = (itemUrl, versionLabel) =>
            Run(() => { Send(HttpMethod.Delete, Item(itemUrl, "versions/" + versionLabel)); return true; }, false);

        public static Func<string, string, bool> Upload { get; set; } = (fileName, path) => Run(() =>
        {
            Send(HttpMethod.Put, Item(path, "content"), new ByteArrayContent(File.ReadAllBytes(fileName)));
            return true;
        }, false);

        /// <summary>Waits (up to a minute) for the sync client to upload the item.</summary>
        public static Func<string, bool> WaitUntilItemAvailable { get; set; } = (path) =>
        {
            for (int i = 0; i < 60; i++)
            {
                if (FileItemExists(path))
                    return true;
                if (!Connect())
                    return false;
                Thread.Sleep(1000);
            }
            return false;
        };

        public static Func<string, string> GetUserDisplayNameByEmail { get; set; } = (email) =>
            Run(() => (string)Get("users/" + Uri.EscapeDataString(email))["displayName"], email);

        public static Func<string[]> GetDocumentsSharedToMe { get; set; } = () =>
            Run(() => Get("me/drive/sharedWithMe")["value"].Select(i => (string)i["webUrl"]).ToArray(), new string[0]);

        public static Func<string, string[]> GetDocumentsInFolder { get; set; } = (path) => Run(() =>
        {
            List<string> list = new List<string>();
            foreach (JToken child in Get(Item(path, "children"))["value"])
            {
                if (child["file"] != null)
                    list.Add((string)child["webUrl"]);
                else if (child["folder"] != null)
                    list.AddRange(GetDocumentsInFolder(path.TrimEnd('/') + "/" + (string)child["name"]));
            }
            return list.ToArray();
        }, new string[0]);
    }
}
