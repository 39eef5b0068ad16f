// Stand-in for the document server, which can't be had here: the state it keeps (documents and
// their versions and files, folders, workspaces, users, locks, settings, config files, tokens),
// in memory, and saved to a folder after each change when one is given on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public class Store
    {
        public int NextDocNumber = 1000;
        public int NextFolderNumber = 1;
        // "LIB!N.V" -> profile of that version of document N.
        public Dictionary<string, JObject> Docs = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        // "LIB!N.V" -> checkout info of a locked version.
        public Dictionary<string, JObject> Checkouts = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, JArray> History = new Dictionary<string, JArray>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, JArray> Related = new Dictionary<string, JArray>(StringComparer.OrdinalIgnoreCase);
        // "LIB!F" -> folder or workspace node; "_docs" holds the "LIB!N" numbers filed in it.
        public Dictionary<string, JObject> Folders = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, JObject> Users = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        // "app/[users/uid/]id" -> {id, type, value, edit_date}
        public Dictionary<string, JObject> Settings = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> SystemConfig = new Dictionary<string, string>();
        // "LIB/app/filename" -> content
        public Dictionary<string, byte[]> ConfigFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, JObject> FilingFolders = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        public List<JObject> FilingRequests = new List<JObject>();
        // tasks of the tracker's task API
        public List<JObject> Tasks = new List<JObject>();
        // user -> recently used ids, newest first
        public Dictionary<string, List<string>> Recent = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Tokens = new Dictionary<string, string>();

        [JsonIgnore] public string DataFolder;

        public static Store Open(string folder)
        {
            Store store = null;
            string file = folder == null ? null : Path.Combine(folder, "store.json");
            if (file != null && File.Exists(file))
            {
                store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file));
            }
            store = store ?? new Store();
            store.DataFolder = folder;
            return store;
        }

        public void Save()
        {
            if (DataFolder == null)
            {
                return;
            }
            Directory.CreateDirectory(DataFolder);
            string file = Path.Combine(DataFolder, "store.json");
            File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(this));
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            File.Move(file + ".tmp", file);
        }

        public static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }

        public void Touch(string user, string id)
        {
            if (!Recent.TryGetValue(user, out List<string> list))
            {
                Recent[user] = list = new List<string>();
            }
            list.Remove(id);
            list.Insert(0, id);
            if (list.Count > 50)
            {
                list.RemoveAt(list.Count - 1);
            }
        }

        // All versions of "LIB!N", oldest first.
        public List<JObject> Versions(string docNumberKey)
        {
            return Docs.Where(kv => kv.Key.StartsWith(docNumberKey + ".", StringComparison.OrdinalIgnoreCase))
                       .Select(kv => kv.Value).OrderBy(p => (long)p["version"]).ToList();
        }

        public JObject Latest(string docNumberKey)
        {
            return Versions(docNumberKey).LastOrDefault();
        }

        public void Audit(string docKey, string user, string code, string comments)
        {
            if (!History.TryGetValue(docKey, out JArray list))
            {
                History[docKey] = list = new JArray();
            }
            list.Add(new JObject { ["activity_code"] = code, ["activity_date"] = Now(), ["user"] = user, ["comments"] = comments ?? "", ["application"] = "WorkServer" });
        }
    }
}
