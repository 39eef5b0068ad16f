// Stand-in for SharePoint CSOM (Microsoft.SharePoint.Client): a small working replacement of the
// members the co-authoring extension calls. The "server" is a folder: SHAREPOINT_STANDIN_ROOT
// (default <temp>/SharePointStandIn)/<host>/<server-relative path>; earlier versions of a file
// are kept in .versions/, locks and sharing in .meta/. As in CSOM, changes are queued and take
// effect at ExecuteQuery; results (ClientResult.Value) are filled then.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    public enum ClientAuthenticationMode { Default = 0, FormsAuthentication = 1, Anonymous = 2 }
    public enum CheckOutType { Online = 0, Offline = 1, None = 2 }
    public enum RoleType { None = 0, Guest = 1, Reader = 2, Contributor = 3, WebDesigner = 4, Administrator = 5, Editor = 6 }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(HttpWebRequest request) { WebRequestExecutor = new WebRequestExecutor { WebRequest = request }; }
        public WebRequestExecutor WebRequestExecutor { get; private set; }
    }
    public class WebRequestExecutor { public HttpWebRequest WebRequest { get; internal set; } }

    /// <summary>The folder store behind one site URL.</summary>
    internal class Store
    {
        public string Root;
        public Store(string url)
        {
            string baseDir = Environment.GetEnvironmentVariable("SHAREPOINT_STANDIN_ROOT");
            if (string.IsNullOrEmpty(baseDir)) baseDir = Path.Combine(Path.GetTempPath(), "SharePointStandIn");
            Root = Path.Combine(baseDir, new Uri(url).Host);
            Directory.CreateDirectory(Root);
        }
        static string Rel(string serverRelativeUrl)
        {
            string p = serverRelativeUrl;
            if (Uri.TryCreate(p, UriKind.Absolute, out Uri u) && u.Scheme.StartsWith("http")) p = u.AbsolutePath;
            return Uri.UnescapeDataString(p).Trim('/').Replace('/', Path.DirectorySeparatorChar);
        }
        public string PathOf(string url) { return Match(Root, Rel(url)); }
        public string VersionsDir(string url) { return Match(Path.Combine(Root, ".versions"), Rel(url)); }
        public string MetaOf(string url, string kind) { return Match(Path.Combine(Root, ".meta"), Rel(url) + "." + kind); }
        /// <summary>SharePoint addresses ignore case: an existing entry that differs only in case is the one meant.</summary>
        static string Match(string dir, string rel)
        {
            foreach (string part in rel.Split(Path.DirectorySeparatorChar))
            {
                string next = Path.Combine(dir, part);
                if (!System.IO.File.Exists(next) && !Directory.Exists(next) && Directory.Exists(dir))
                    next = Directory.EnumerateFileSystemEntries(dir).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) ?? next;
                dir = next;
            }
            return dir;
        }
        public static string ServerRelative(string url) { return "/" + Rel(url).Replace(Path.DirectorySeparatorChar, '/'); }

        public void Save(string url, byte[] data, bool overwrite)
        {
            string p = PathOf(url);
            if (System.IO.File.Exists(p))
            {
                if (!overwrite) throw new ServerException("A file with the name " + url + " already exists.");
                string vd = VersionsDir(url);
                Directory.CreateDirectory(vd);
                int n = Directory.GetFiles(vd).Length + 1;
                System.IO.File.Copy(p, Path.Combine(vd, n.ToString("D6")));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            System.IO.File.WriteAllBytes(p, data);
        }
        public Dictionary<string, string> ReadMeta(string url, string kind)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string p = MetaOf(url, kind);
            if (System.IO.File.Exists(p))
                foreach (string line in System.IO.File.ReadAllLines(p))
                {
                    int i = line.IndexOf('\t');
                    if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1);
                }
            return d;
        }
        public void WriteMeta(string url, string kind, Dictionary<string, string> d)
        {
            string p = MetaOf(url, kind);
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            if (d.Count == 0) { if (System.IO.File.Exists(p)) System.IO.File.Delete(p); return; }
            System.IO.File.WriteAllLines(p, d.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }

    public class ServerException : Exception { public ServerException(string m) : base(m) { } }

    public class ClientRuntimeContext : IDisposable
    {
        internal readonly List<Action> Pending = new List<Action>();
        internal Store Store;
        public ClientRuntimeContext(string webFullUrl) { Url = webFullUrl.TrimEnd('/'); Store = new Store(Url); StoreWebRequestCreator.Register(Url, Store); }
        public string Url { get; private set; }
        public ICredentials Credentials { get; set; }
        public ClientAuthenticationMode AuthenticationMode { get; set; }
        public bool FormDigestHandlingEnabled { get; set; }
        public Version ServerVersion { get; private set; }
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        internal string CurrentLogin
        {
            get
            {
                NetworkCredential c = Credentials?.GetCredential(new Uri(Url), "Basic");
                return c != null && !string.IsNullOrEmpty(c.UserName) ? c.UserName : Environment.UserName;
            }
        }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            Pending.Add(() => clientObject.Fetch(retrievals.Select(r => (r.Body is UnaryExpression ue ? ue.Operand : r.Body) as MemberExpression)
                .Where(m => m != null).Select(m => m.Member.Name).ToArray()));
        }

        public void ExecuteQuery()
        {
            ExecutingWebRequest?.Invoke(this, new WebRequestEventArgs(WebRequest.CreateHttp(Url)));
            ServerVersion = new Version(16, 0, 0, 0);
            List<Action> run = new List<Action>(Pending);
            Pending.Clear();
            foreach (Action a in run) a();
        }

        public void Dispose() { Pending.Clear(); }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl) { Web = new Web(this); }
        public Web Web { get; private set; }
    }

    public class ClientResult<T> { public T Value { get; internal set; } }

    public abstract class ClientObject
    {
        internal readonly HashSet<string> Loaded = new HashSet<string>();
        internal bool LoadedAll;
        protected ClientObject(ClientRuntimeContext ctx) { Context = ctx; }
        public ClientRuntimeContext Context { get; private set; }
        internal ClientContext Ctx { get { return (ClientContext)Context; } }
        internal virtual bool Exists0 { get { return true; } }
        internal virtual void Fetch(string[] names)
        {
            if (names.Length == 0) LoadedAll = true; else Loaded.UnionWith(names);
            foreach (var p in GetType().GetProperties())
                if (typeof(ClientObject).IsAssignableFrom(p.PropertyType) && (LoadedAll ? false : names.Contains(p.Name)))
                    (p.GetValue(this) as ClientObject)?.Fetch(new string[0]);
        }
        public bool IsPropertyAvailable(string propertyName) { return Exists0 && (LoadedAll || Loaded.Contains(propertyName)); }
        public bool IsObjectPropertyInstantiated(string propertyName) { return Exists0 && (LoadedAll || Loaded.Contains(propertyName)); }
        public bool? ServerObjectIsNull { get { return !Exists0; } }
        public void DeleteObject() { Context.Pending.Add(Delete); }
        internal virtual void Delete() { }
    }

    public class ClientObjectCollection<T> : ClientObjectCollection, IEnumerable<T> where T : ClientObject
    {
        readonly Func<List<T>> items;
        List<T> cache;
        internal ClientObjectCollection(ClientRuntimeContext ctx, Func<List<T>> items) : base(ctx) { this.items = items; }
        internal List<T> Items { get { return cache ?? (cache = items()); } }
        internal override void Fetch(string[] names) { base.Fetch(names); cache = items(); }
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
    public class ClientObjectCollection : ClientObject { internal ClientObjectCollection(ClientRuntimeContext c) : base(c) { } }

    public class Principal : ClientObject
    {
        internal Principal(ClientRuntimeContext ctx, string login) : base(ctx) { LoginName = login; Title = login; }
        public string LoginName { get; internal set; }
        public string Title { get; set; }
        internal override bool Exists0 { get { return !string.IsNullOrEmpty(LoginName); } }
    }

    public class User : Principal
    {
        internal User(ClientRuntimeContext ctx, string login) : base(ctx, login) { }
        public string Email { get { return LoginName != null && LoginName.Contains("@") ? LoginName : LoginName; } }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext ctx) : base(ctx) { }
        public string Url { get { return Context.Url; } }
        public User CurrentUser { get { return new User(Context, Context.CurrentLogin); } }
        public User EnsureUser(string logonName) { return new User(Context, logonName); }
        public File GetFileByServerRelativeUrl(string url) { return new File(Ctx, Store.ServerRelative(url)); }
        public File GetFileByUrl(string url) { return new File(Ctx, Store.ServerRelative(url)); }
        public Folder GetFolderByServerRelativeUrl(string url) { return new Folder(Ctx, Store.ServerRelative(url)); }
        public RoleDefinitionCollection RoleDefinitions { get { return new RoleDefinitionCollection(Context); } }
        public ListCollection Lists { get { return new ListCollection(Ctx); } }

        public static SharingResult ShareObject(ClientRuntimeContext context, string url, string peoplePickerInput, string roleValue, int groupId, bool propagateAcl, bool sendEmail, bool includeAnonymousLinkInEmail, string emailSubject, string emailBody, bool useSimplifiedRoles)
        {
            SharingResult r = new SharingResult(context);
            context.Pending.Add(() =>
            {
                var d = context.Store.ReadMeta(url, "share");
                foreach (string who in ParsePeople(peoplePickerInput)) d[who] = roleValue ?? "";
                context.Store.WriteMeta(url, "share", d);
                r.StatusCode = SharingOperationStatusCode.CompletedSuccessfully;
            });
            return r;
        }

        public static SharingResult UnshareObject(ClientRuntimeContext context, string url)
        {
            SharingResult r = new SharingResult(context);
            context.Pending.Add(() => { context.Store.WriteMeta(url, "share", new Dictionary<string, string>()); r.StatusCode = SharingOperationStatusCode.CompletedSuccessfully; });
            return r;
        }

        static IEnumerable<string> ParsePeople(string input)
        {
            // people picker JSON: [{"Key":"...","Email":"..."}] or a plain list of addresses
            var m = System.Text.RegularExpressions.Regex.Matches(input ?? "", "\"(?:Key|Email)\"\\s*:\\s*\"([^\"]+)\"");
            if (m.Count > 0) return m.Cast<System.Text.RegularExpressions.Match>().Select(x => x.Groups[1].Value).Distinct();
            return (input ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
        }
    }

    public enum SharingOperationStatusCode { CompletedSuccessfully = 0, AccessRequestsQueued = 1, NoResolvedUsers = -1, AccessDenied = -2, UnknownError = -7 }
    public class SharingResult : ClientObject
    {
        internal SharingResult(ClientRuntimeContext c) : base(c) { }
        public SharingOperationStatusCode StatusCode { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        internal ListCollection(ClientContext ctx) : base(ctx, () => Directory.GetDirectories(ctx.Store.Root).Select(Path.GetFileName)
            .Where(n => !n.StartsWith(".")).Select(n => new List(ctx, n)).ToList()) { }
        public List GetByTitle(string title) { return new List((ClientContext)Context, title); }
    }

    public class List : ClientObject
    {
        internal List(ClientContext ctx, string title) : base(ctx) { Title = title; }
        public string Title { get; private set; }
        public Folder RootFolder { get { return new Folder(Ctx, "/" + Title); } }
    }

    public class Folder : ClientObject
    {
        internal readonly string Path0;
        internal Folder(ClientContext ctx, string serverRelativeUrl) : base(ctx) { Path0 = serverRelativeUrl; }
        string Disk { get { return Context.Store.PathOf(Path0); } }
        internal override bool Exists0 { get { return Directory.Exists(Disk); } }
        public bool Exists { get { return Exists0; } }
        public string Name { get { return System.IO.Path.GetFileName(Path0.TrimEnd('/')); } }
        public string ServerRelativeUrl { get { return Path0; } }
        public Guid UniqueId { get { return new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(Path0.ToLowerInvariant()))); } }
        public FileCollection Files { get { return new FileCollection(Ctx, this); } }
        public FolderCollection Folders { get { return new FolderCollection(Ctx, this); } }
        public ListItem ListItemAllFields { get { return new ListItem(Ctx, Path0); } }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        readonly Folder parent;
        internal FolderCollection(ClientContext ctx, Folder parent) : base(ctx, () => Directory.Exists(ctx.Store.PathOf(parent.Path0))
            ? Directory.GetDirectories(ctx.Store.PathOf(parent.Path0)).Select(d => new Folder(ctx, parent.Path0.TrimEnd('/') + "/" + System.IO.Path.GetFileName(d))).ToList()
            : new List<Folder>()) { this.parent = parent; }
        public Folder Add(string url)
        {
            string rel = url.StartsWith("/") || url.Contains("://") ? Store.ServerRelative(url) : parent.Path0.TrimEnd('/') + "/" + url;
            Context.Pending.Add(() => Directory.CreateDirectory(Context.Store.PathOf(rel)));
            return new Folder((ClientContext)Context, rel);
        }
    }

    public class FileCreationInformation
    {
        public Stream ContentStream { get; set; }
        public byte[] Content { get; set; }
        public string Url { get; set; }
        public bool Overwrite { get; set; }
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        readonly Folder parent;
        internal FileCollection(ClientContext ctx, Folder parent) : base(ctx, () => Directory.Exists(ctx.Store.PathOf(parent.Path0))
            ? Directory.GetFiles(ctx.Store.PathOf(parent.Path0)).Select(f => new File(ctx, parent.Path0.TrimEnd('/') + "/" + System.IO.Path.GetFileName(f))).ToList()
            : new List<File>()) { this.parent = parent; }
        public File Add(FileCreationInformation info)
        {
            string rel = info.Url.StartsWith("/") || info.Url.Contains("://") ? Store.ServerRelative(info.Url) : parent.Path0.TrimEnd('/') + "/" + info.Url;
            byte[] data = info.Content;
            if (data == null) { MemoryStream ms = new MemoryStream(); info.ContentStream?.CopyTo(ms); data = ms.ToArray(); }
            Context.Pending.Add(() => Context.Store.Save(rel, data, info.Overwrite));
            return new File((ClientContext)Context, rel);
        }
    }

    public class File : ClientObject
    {
        internal readonly string Path0;
        internal File(ClientContext ctx, string serverRelativeUrl) : base(ctx) { Path0 = serverRelativeUrl; }
        string Disk { get { return Context.Store.PathOf(Path0); } }
        internal override bool Exists0 { get { return System.IO.File.Exists(Disk); } }
        public bool Exists { get { return Exists0; } }
        public string Name { get { return System.IO.Path.GetFileName(Path0); } }
        public string ServerRelativeUrl { get { return Path0; } }
        public string LinkingUrl { get { return new Uri(new Uri(Context.Url), Path0).AbsoluteUri; } }
        public long Length { get { return Exists0 ? new FileInfo(Disk).Length : 0; } }
        public DateTime TimeLastModified { get { return System.IO.File.GetLastWriteTimeUtc(Disk); } }
        public int MajorVersion { get { return Versions.Count + 1; } }
        public int MinorVersion { get { return 0; } }
        User modifiedBy, lockedBy, checkedOutBy; // read when first asked for (at ExecuteQuery when loaded)
        public User ModifiedBy { get { return modifiedBy ?? (modifiedBy = new User(Context, Context.Store.ReadMeta(Path0, "owner").TryGetValue("modifiedBy", out string u) ? u : Context.CurrentLogin)); } }
        public User LockedByUser { get { return lockedBy ?? (lockedBy = new User(Context, Context.Store.ReadMeta(Path0, "lock").TryGetValue("lockedBy", out string u) ? u : null)); } }
        public User CheckedOutByUser { get { return checkedOutBy ?? (checkedOutBy = new User(Context, Context.Store.ReadMeta(Path0, "lock").TryGetValue("checkedOutBy", out string u) ? u : null)); } }
        public FileVersionCollection Versions { get { return new FileVersionCollection(Ctx, this); } }
        public CheckOutType CheckOutType { get { return string.IsNullOrEmpty(CheckedOutByUser.LoginName) ? CheckOutType.None : CheckOutType.Online; } }
        public ListItem ListItemAllFields { get { return new ListItem(Ctx, Path0); } }

        public ClientResult<Stream> OpenBinaryStream()
        {
            var r = new ClientResult<Stream>();
            Context.Pending.Add(() => r.Value = new MemoryStream(System.IO.File.ReadAllBytes(Disk)));
            return r;
        }

        public ClientResult<string> GetWOPIFrameUrl(Utilities.SPWOPIFrameAction action)
        {
            var r = new ClientResult<string>();
            Context.Pending.Add(() => r.Value = LinkingUrl + "?action=" + action.ToString().ToLowerInvariant());
            return r;
        }

        internal override void Delete() { if (Exists0) System.IO.File.Delete(Disk); }

        // chunked upload: the slices gather in a side file, finished into the real file
        string UploadPart(Guid id) { return Context.Store.MetaOf(Path0, "upload-" + id.ToString("N")); }
        ClientResult<long> Append(Guid id, Stream s, bool finish)
        {
            var r = new ClientResult<long>();
            MemoryStream ms = new MemoryStream(); s.CopyTo(ms); byte[] data = ms.ToArray();
            Context.Pending.Add(() =>
            {
                string p = UploadPart(id);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(p));
                using (var f = new FileStream(p, FileMode.Append)) f.Write(data, 0, data.Length);
                r.Value = new FileInfo(p).Length;
                if (finish) { Context.Store.Save(Path0, System.IO.File.ReadAllBytes(p), true); System.IO.File.Delete(p); }
            });
            return r;
        }
        public ClientResult<long> StartUpload(Guid uploadId, Stream stream) { return Append(uploadId, stream, false); }
        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream) { return Append(uploadId, stream, false); }
        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream) { Append(uploadId, stream, true); return this; }

        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            MemoryStream ms = new MemoryStream(); stream.CopyTo(ms);
            context.Store.Save(serverRelativeUrl, ms.ToArray(), overwriteIfExists);
            context.Store.WriteMeta(serverRelativeUrl, "owner", new Dictionary<string, string> { { "modifiedBy", context.CurrentLogin } });
        }
    }

    public class FileVersion : ClientObject
    {
        readonly string disk;
        internal FileVersion(ClientContext ctx, string disk, int label) : base(ctx) { this.disk = disk; VersionLabel = label + ".0"; }
        public string VersionLabel { get; private set; }
        public DateTime Created { get { return System.IO.File.GetLastWriteTimeUtc(disk); } }
        public User CreatedBy { get { return new User(Context, Context.CurrentLogin); } }
        // As SharePoint gives it: relative to the web, <web>/_vti_history/<label>/<web-relative file path>.
        public string Url
        {
            get
            {
                string file = Store.ServerRelative(System.IO.Path.GetDirectoryName(disk).Substring(Context.Store.Root.Length + ".versions".Length + 1));
                string web = new Uri(Context.Url).AbsolutePath.TrimEnd('/');
                return "_vti_history/" + VersionLabel + "/" + (file.StartsWith(web + "/") ? file.Substring(web.Length + 1) : file.TrimStart('/'));
            }
        }
        public long Length { get { return new FileInfo(disk).Length; } }
        public int Size { get { return (int)Length; } }
        public ClientResult<Stream> OpenBinaryStream()
        {
            var r = new ClientResult<Stream>();
            Context.Pending.Add(() => r.Value = new MemoryStream(System.IO.File.ReadAllBytes(disk)));
            return r;
        }
        internal override void Delete() { if (System.IO.File.Exists(disk)) System.IO.File.Delete(disk); }
    }

    public class FileVersionCollection : ClientObjectCollection<FileVersion>
    {
        internal FileVersionCollection(ClientContext ctx, File file) : base(ctx, () =>
        {
            string vd = ctx.Store.VersionsDir(file.ServerRelativeUrl);
            return Directory.Exists(vd) ? Directory.GetFiles(vd).OrderBy(f => f).Select((f, i) => new FileVersion(ctx, f, i + 1)).ToList() : new List<FileVersion>();
        }) { }
    }

    public class ListItem : ClientObject
    {
        readonly string path;
        internal ListItem(ClientContext ctx, string path) : base(ctx) { this.path = path; }
        public Dictionary<string, object> FieldValues
        {
            get { return new Dictionary<string, object> { { "FileRef", path }, { "FileLeafRef", System.IO.Path.GetFileName(path) } }; }
        }
        public RoleAssignmentCollection RoleAssignments { get { return new RoleAssignmentCollection(Ctx, path); } }
        public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
        {
            Context.Pending.Add(() =>
            {
                var d = copyRoleAssignments ? Context.Store.ReadMeta(path, "share") : new Dictionary<string, string>();
                d["#unique"] = "1";
                Context.Store.WriteMeta(path, "share", d);
            });
        }
        public void ResetRoleInheritance() { Context.Pending.Add(() => Context.Store.WriteMeta(path, "share", new Dictionary<string, string>())); }
        public Guid Recycle() { Context.Pending.Add(() => { string p = Context.Store.PathOf(path); if (System.IO.File.Exists(p)) System.IO.File.Delete(p); else if (Directory.Exists(p)) Directory.Delete(p, true); }); return Guid.NewGuid(); }
    }

    public class RoleDefinition : ClientObject
    {
        internal RoleDefinition(ClientRuntimeContext c, RoleType t) : base(c) { RoleTypeKind = t; }
        public RoleType RoleTypeKind { get; private set; }
        public string Name { get { return RoleTypeKind.ToString(); } }
    }

    public class RoleDefinitionCollection : ClientObjectCollection<RoleDefinition>
    {
        internal RoleDefinitionCollection(ClientRuntimeContext c) : base(c, () => Enum.GetValues(typeof(RoleType)).Cast<RoleType>().Where(t => t != RoleType.None).Select(t => new RoleDefinition(c, t)).ToList()) { }
        public RoleDefinition GetByType(RoleType roleType) { return new RoleDefinition(Context, roleType); }
    }

    public class RoleDefinitionBindingCollection : ClientObjectCollection<RoleDefinition>
    {
        internal readonly List<RoleDefinition> Bound = new List<RoleDefinition>();
        public RoleDefinitionBindingCollection(ClientRuntimeContext context) : this(context, new List<RoleDefinition>()) { }
        internal RoleDefinitionBindingCollection(ClientRuntimeContext context, List<RoleDefinition> bound) : base(context, () => bound) { Bound = bound; }
        public new int Count { get { return Bound.Count; } }
        public new RoleDefinition this[int index] { get { return Bound[index]; } }
        public void Add(RoleDefinition roleDefinition) { Bound.Add(roleDefinition); }
        public void RemoveAll() { Bound.Clear(); }
    }

    public class RoleAssignment : ClientObject
    {
        readonly string path;
        internal RoleAssignment(ClientRuntimeContext c, string path, Principal member, List<RoleDefinition> roles) : base(c)
        { this.path = path; Member = member; RoleDefinitionBindings = new RoleDefinitionBindingCollection(c, roles); }
        public Principal Member { get; private set; }
        public RoleDefinitionBindingCollection RoleDefinitionBindings { get; private set; }
        internal void Write()
        {
            var d = Context.Store.ReadMeta(path, "share");
            d[Member.LoginName] = string.Join(",", RoleDefinitionBindings.Bound.Select(r => r.RoleTypeKind.ToString()));
            Context.Store.WriteMeta(path, "share", d);
        }
        public void Update() { Context.Pending.Add(Write); }
        internal override void Delete() { var d = Context.Store.ReadMeta(path, "share"); d.Remove(Member.LoginName); Context.Store.WriteMeta(path, "share", d); }
    }

    public class RoleAssignmentCollection : ClientObjectCollection<RoleAssignment>
    {
        readonly string path;
        internal RoleAssignmentCollection(ClientRuntimeContext c, string path) : base(c, () => c.Store.ReadMeta(path, "share").Where(kv => !kv.Key.StartsWith("#"))
            .Select(kv => new RoleAssignment(c, path, new User(c, kv.Key), kv.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => Enum.TryParse(r, out RoleType t) ? t : (r.Contains("2") || r.ToLower().Contains("edit") ? RoleType.Contributor : RoleType.Reader))
                .Select(t => new RoleDefinition(c, t)).ToList())).ToList()) { this.path = path; }
        public RoleAssignment Add(Principal principal, RoleDefinitionBindingCollection roleBindings)
        {
            var ra = new RoleAssignment(Context, path, principal, new List<RoleDefinition>(roleBindings.Bound));
            Context.Pending.Add(ra.Write);
            return ra;
        }
        public RoleAssignment GetByPrincipal(Principal principal)
        {
            var d = Context.Store.ReadMeta(path, "share");
            var roles = d.TryGetValue(principal.LoginName ?? "", out string v)
                ? v.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => Enum.TryParse(r, out RoleType t) ? t : RoleType.Reader).Select(t => new RoleDefinition(Context, t)).ToList()
                : new List<RoleDefinition>();
            return new RoleAssignment(Context, path, principal, roles);
        }
    }
}

namespace Microsoft.SharePoint.Client.Utilities
{
    public enum SPWOPIFrameAction { View = 0, Edit = 1, MobileView = 2, InteractivePreview = 3 }
}

namespace Microsoft.SharePoint.Client.Sharing
{
    public enum Role { None = 0, View = 1, Edit = 2, Owner = 3 }
    public class UserRoleAssignment { public string UserId { get; set; } public Role Role { get; set; } }
    public class UserSharingResult { public string User { get; set; } public bool Status { get; set; } public string Message { get; set; } public Role CurrentRole { get; set; } }

    public static class DocumentSharingManager
    {
        public static IList<UserSharingResult> UpdateDocumentSharingInfo(ClientRuntimeContext context, string resourceAddress, IList<UserRoleAssignment> userRoleAssignments, bool validateExistingPermissions, bool additiveMode, bool sendServerManagedNotification, string customMessage, bool includeAnonymousLinksInNotification, bool propagateAcl)
        {
            var results = new List<UserSharingResult>();
            context.Pending.Add(() =>
            {
                var d = additiveMode ? context.Store.ReadMeta(resourceAddress, "share") : new Dictionary<string, string>();
                foreach (var a in userRoleAssignments)
                {
                    if (a.Role == Role.None) d.Remove(a.UserId); else d[a.UserId] = a.Role == Role.View ? "Reader" : "Contributor";
                    results.Add(new UserSharingResult { User = a.UserId, Status = true, CurrentRole = a.Role });
                }
                context.Store.WriteMeta(resourceAddress, "share", d);
            });
            return results;
        }
    }
}

namespace Microsoft.SharePoint.Client.UserProfiles
{
    public class PeopleManager : ClientObject
    {
        public PeopleManager(ClientRuntimeContext context) : base(context) { }
        public PersonProperties GetMyProperties() { return new PersonProperties(Context); }
    }
    public class PersonProperties : ClientObject
    {
        internal PersonProperties(ClientRuntimeContext c) : base(c) { }
        // the user's personal site (OneDrive) lives beside the site, under personal/<user>
        public string PersonalUrl { get { var u = new Uri(Context.Url); return u.GetLeftPart(UriPartial.Authority) + "/personal/" + Context.CurrentLogin.Replace('@', '_').Replace('.', '_') + "/"; } }
    }
}

namespace Microsoft.SharePoint.Client.Search.Query
{
    public class StringCollection : List<string> { }
    public class KeywordQuery : ClientObject
    {
        public KeywordQuery(ClientRuntimeContext context) : base(context) { SelectProperties = new StringCollection(); RowLimit = 50; }
        public StringCollection SelectProperties { get; private set; }
        public string QueryText { get; set; }
        public bool TrimDuplicates { get; set; }
        public int RowLimit { get; set; }
    }
    public class ResultTable { public IEnumerable<IDictionary<string, object>> ResultRows { get; internal set; } public int RowCount { get { return ResultRows.Count(); } } }
    public class ResultTableCollection : List<ResultTable> { }
    public class SearchExecutor : ClientObject
    {
        public SearchExecutor(ClientRuntimeContext context) : base(context) { }
        /// <summary>Searches file names (and text files' contents) in the store for the query words.</summary>
        public ClientResult<ResultTableCollection> ExecuteQuery(KeywordQuery query)
        {
            var r = new ClientResult<ResultTableCollection>();
            Context.Pending.Add(() =>
            {
                string[] words = (query.QueryText ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(w => !w.Contains(":")).Select(w => w.Trim('"', '*')).ToArray();
                string root = Context.Store.Root;
                var rows = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                    .Where(f => !f.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar).StartsWith("."))
                    .Where(f => words.All(w => Path.GetFileName(f).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Take(query.RowLimit)
                    .Select(f => (IDictionary<string, object>)new Dictionary<string, object>
                    {
                        { "Path", new Uri(new Uri(Context.Url), f.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/')).AbsoluteUri },
                        { "Title", Path.GetFileNameWithoutExtension(f) }, { "FileName", Path.GetFileName(f) },
                        { "Size", new FileInfo(f).Length }, { "LastModifiedTime", System.IO.File.GetLastWriteTimeUtc(f) },
                    }).ToList();
                r.Value = new ResultTableCollection { new ResultTable { ResultRows = rows } };
            });
            return r;
        }
    }
}

namespace Microsoft.SharePoint.ApplicationPages.ClientPickerQuery
{
    public class ClientPeoplePickerQueryParameters
    {
        public string QueryString { get; set; }
        public bool AllowEmailAddresses { get; set; }
        public bool AllowMultipleEntities { get; set; }
        public int MaximumEntitySuggestions { get; set; }
        public int PrincipalSource { get; set; }
        public int PrincipalType { get; set; }
    }
    public static class ClientPeoplePickerWebServiceInterface
    {
        /// <summary>Resolves an address to the picker's JSON entity form.</summary>
        public static Microsoft.SharePoint.Client.ClientResult<string> ClientPeoplePickerResolveUser(Microsoft.SharePoint.Client.ClientRuntimeContext context, ClientPeoplePickerQueryParameters queryParams)
        {
            string q = (queryParams.QueryString ?? "").Replace("\"", "");
            return new Microsoft.SharePoint.Client.ClientResult<string> { Value = "{\"Key\":\"" + q + "\",\"DisplayText\":\"" + q + "\",\"IsResolved\":true,\"EntityData\":{\"Email\":\"" + q + "\"}}" };
        }
    }
}
