// Stand-in for MAPIEx's mailbox access (not in the tree, no MAPI under Mono): one mailbox store
// kept as a folder. Subfolders are mail folders ("Inbox", "Sent Items", ...), each message is a
// "*.msg.json" file in one, search folders keep their criteria in "Finder/<name>/criteria.json",
// associated (hidden) messages live in a folder's ".associated" subfolder. The mailbox folder is the top of
// the message store; its parent, the store's root folder, is ".root". Entry ids are the hex
// of "M|" or "F|" and the path under the mailbox folder. The mailbox folder is $MAPIEX_MAILBOX_DIR,
// else <LocalApplicationData>/daldaTia/Work/Mailbox; "mailbox.json" there names the owner.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace MAPIEx
{
    internal static class Mailbox
    {
        public const string MessageSuffix = ".msg.json";
        public const string FinderFolder = "Finder";
        public const string AssociatedFolder = ".associated";
        public const string StoreRootFolder = ".root";

        public static string DefaultRoot()
        {
            string dir = Environment.GetEnvironmentVariable("MAPIEX_MAILBOX_DIR");
            return string.IsNullOrEmpty(dir)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "Mailbox")
                : dir;
        }

        public static string ToEntryId(string kind, string root, string fullPath)
        {
            string rel = fullPath.Length > root.Length ? fullPath.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/') : "";
            return string.Concat(Encoding.UTF8.GetBytes(kind + "|" + rel).Select(b => b.ToString("X2")));
        }

        /// <summary>The path an entry id names, or null when it is not of this kind.</summary>
        public static string FromEntryId(string kind, string root, string entryId)
        {
            try
            {
                if (string.IsNullOrEmpty(entryId) || entryId.Length % 2 != 0)
                    return null;
                var bytes = Enumerable.Range(0, entryId.Length / 2).Select(i => Convert.ToByte(entryId.Substring(i * 2, 2), 16)).ToArray();
                string text = Encoding.UTF8.GetString(bytes);
                if (!text.StartsWith(kind + "|"))
                    return null;
                string rel = text.Substring(kind.Length + 1);
                return rel.Length == 0 ? root : Path.Combine(root, rel);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static JObject ReadJson(string file)
        {
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        public static void WriteJson(string file, JObject json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // written beside and moved in, so a reader never sees half a message
            File.WriteAllText(file + ".tmp", json.ToString());
            if (File.Exists(file))
            {
                File.Replace(file + ".tmp", file, null);
            }
            else
            {
                File.Move(file + ".tmp", file);
            }
        }
    }
}
