/*
 * Wraps a WebClient, a GDI+ Graphics, a registry key and a SharePoint ClientContext behind the
 * IfIWork and IfSharePoint interfaces, forwarding each member straight to the wrapped object. Each
 * wrapper owns the object it holds, and disposing the wrapper disposes that object once. Every
 * class has a settable static factory delegate whose default builds the real wrapper, so assigning
 * another delegate changes what every later caller gets. Registry sub-key lookups and the
 * SharePoint Web property also go through such factories, so a replaced factory governs nested
 * objects too.
 */
using daldaTia.Utilities;
using Microsoft.Identity.Client;

namespace SolleNix.Extension.CoAuthor
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkWebClient : IfIWorkWebClient, System.IDisposable
    {
        /// <summary>
        /// Set on the first Dispose so that later calls do not dispose the WebClient again.
        /// </summary>
        private bool disposedValue;

        public System.Net.WebClient WebClient { get; set; }
        /// <summary>
        /// The wrapper takes ownership of o, and Dispose disposes it; o is not checked, so a null
        /// client fails only on first use.
        /// </summary>
        public IWorkWebClient( System.Net.WebClient o) 
        { 
            WebClient = o;
        }

        public System.Net.WebClient Object
        {
            get
            {
                return WebClient;
            }
        }

        /// <summary>
        /// Credentials are stored on the wrapped client, so values set here apply to later
        /// DownloadFile calls.
        /// </summary>
        public System.Net.ICredentials Credentials
        {
            get
            {
                return WebClient.Credentials;
            }
            set
            {
                WebClient.Credentials = value;
            }
        }
        public void DownloadFile(string address, string fileName)
        {
            // Blocks until the download ends; exceptions from WebClient reach the caller
            // unchanged.
            WebClient.DownloadFile(address, fileName);
        }
        /// <summary>
        /// With disposing false only the flag is set, because no managed object may be touched in
        /// that path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    WebClient.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Each call creates a fresh WebClient. The property is static, so a replacement affects
        /// the whole process.
        /// </summary>
        public static System.Func<IfIWorkWebClient> CreateInstance { get; set; } = () => new IWorkWebClient( new System.Net.WebClient());
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkGraphics : IfIWorkGraphics, System.IDisposable
    {
        private System.Drawing.Graphics Graphics { get; set; }
        public IWorkGraphics(System.Drawing.Graphics o)
        {
            Graphics = o;
        }

        public System.Drawing.Graphics Object
        {
            get
            {
                return Graphics;
            }
        }

        /// <summary>
        /// Every handle from GetHdc must be handed back to ReleaseHdc before the Graphics is used
        /// to draw again or is disposed.
        /// </summary>
        public System.IntPtr GetHdc()
        {
            return Graphics.GetHdc();
        }

        public void ReleaseHdc(System.IntPtr hdc)
        {
            Graphics.ReleaseHdc(hdc);
        }

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Graphics.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Graphics created here belongs to the returned wrapper and is released by disposing
        /// it; the image itself is not disposed.
        /// </summary>
        public static System.Func<System.Drawing.Image, IfIWorkGraphics> FromImage { get; set; } = (image) => new IWorkGraphics(System.Drawing.Graphics.FromImage(image));
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkRegistryKey : IfIWorkRegistryKey, System.IDisposable
    {
        public IWorkRegistryKey(Microsoft.Win32.RegistryKey key)
        {
            Key = key;
        }

        public Microsoft.Win32.RegistryKey Key { get; set; }

        public IfIWorkRegistryKey OpenSubKey(string name, Microsoft.Win32.RegistryKeyPermissionCheck permissionCheck, System.Security.AccessControl.RegistryRights rights)
        {
            var key = Key.OpenSubKey(name, permissionCheck, rights);
            // A null key from the framework, such as for a missing sub-key, is returned as null
            // rather than wrapped, so callers must check for null.
            return key == null ? null : CreateInstance(key);
        }

        public IfIWorkRegistryKey CreateSubKey(string subkey, Microsoft.Win32.RegistryKeyPermissionCheck permissionCheck)
        {
            var key = Key.CreateSubKey(subkey, permissionCheck);
            return key == null ? null : CreateInstance(key);
        }

        public void SetValue(string name, object value, Microsoft.Win32.RegistryValueKind valueKind) { Key.SetValue(name, value, valueKind); }
        public IfIWorkRegistryKey OpenSubKey(string name)
        {
            // Opens read-only; SetValue or DeleteValue on the result throws.
            return OpenSubKey(name, false);
        }
        public IfIWorkRegistryKey OpenSubKey(string name, bool writable)
        {
            var key = Key.OpenSubKey(name, writable);
            if (key != null)
            {
                return CreateInstance(key);
            }
            return null;
        }
        public string[] GetValueNames()
        {
            return Key.GetValueNames();
        }
        public object GetValue(string name)
        {
            return Key.GetValue(name);
        }
        public object GetValue(string name, object defaultValue)
        {
            return Key.GetValue(name, defaultValue);
        }
        public IfIWorkRegistryKey CreateSubKey(string subkey)
        {
            // The framework opens the sub-key if it already exists, so this both creates and
            // opens.
            var key = Key.CreateSubKey(subkey);
            if (key != null) {
                return CreateInstance(key);
            } 
            return null;
        }
        public void SetValue(string name, object value)
        {
            Key.SetValue(name, value);
        }
        public void DeleteSubKey(string subkey)
        {
            // Passing true makes a missing sub-key throw rather than be ignored.
            DeleteSubKey(subkey, true);
        }
        public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
        {
            Key.DeleteSubKey(subkey, throwOnMissingSubKey);
        }
        public void DeleteSubKeyTree(string subkey)
        {
            // Deletes the sub-key with all its descendants; throws if it is absent.
            DeleteSubKeyTree(subkey, true);
        }
        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey)
        {
            Key.DeleteSubKeyTree(subkey, throwOnMissingSubKey);   
        }
        public void DeleteValue(string name)
        {
            // Passing true makes a missing value throw.
            DeleteValue(name, true);
        }
        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            Key.DeleteValue(name, throwOnMissingValue);
        }
        public string[] GetSubKeyNames()
        {
            return Key.GetSubKeyNames();
        }
        /// <summary>
        /// Close releases the key without setting disposedValue, so a later Dispose still calls
        /// Key.Dispose.
        /// </summary>
        public void Close()
        {
            Key.Close();
        }

        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only this key is disposed; wrappers returned by OpenSubKey or CreateSubKey
                    // own their own keys and need their own Dispose.
                    Key.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// OpenSubKey and CreateSubKey wrap every key they find through this delegate, so replacing
        /// it also changes the type of nested keys.
        /// </summary>
        public static System.Func<Microsoft.Win32.RegistryKey, IfIWorkRegistryKey> CreateInstance { get; set; } = (key) => new IWorkRegistryKey(key);
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointClientContext : IfSharePointClientContext, System.IDisposable
    {
        private bool disposedValue;

        private Microsoft.SharePoint.Client.ClientContext ClientContext { get; set; }
        public SharePointClientContext(Microsoft.SharePoint.Client.ClientContext ctx)
        {
            ClientContext = ctx;
        }

        public Microsoft.SharePoint.Client.ClientContext Object
        {
            get
            {
                return ClientContext;
            }
        }
        public Microsoft.SharePoint.Client.ClientAuthenticationMode AuthenticationMode
        {
            get
            {
                return ClientContext.AuthenticationMode;
            }
            set
            {
                ClientContext.AuthenticationMode = value;
            }
        }
        public bool FormDigestHandlingEnabled
        {
            get
            {
                return ClientContext.FormDigestHandlingEnabled;
            }
            set
            {
                ClientContext.FormDigestHandlingEnabled = value;
            }
        }

        /// <summary>
        /// Each read builds a new wrapper around ClientContext.Web, so two reads give two different
        /// wrapper objects.
        /// </summary>
        public IfSharePointWeb Web
        {
            get
            {
                return SharePointWeb.CreateInstance(ClientContext.Web);
            }
        }

        /// <summary>
        /// Load only queues the retrievals; nothing is fetched until ExecuteQuery runs, and reading
        /// unloaded properties before then throws.
        /// </summary>
        public void Load<T>(T clientObject,params System.Linq.Expressions.Expression<System.Func<T, object>>[] retrievals) where T : Microsoft.SharePoint.Client.ClientObject
        {
            ClientContext.Load(clientObject, retrievals);
        }
        /// <summary>
        /// Sends every queued Load and operation to the server in one round trip and blocks until
        /// the reply arrives.
        /// </summary>
        public void ExecuteQuery()
        {
            ClientContext.ExecuteQuery();
        }

        public System.Net.ICredentials Credentials
        {
            get
            {
                return ClientContext.Credentials;
            }
            set
            {
                ClientContext.Credentials = value;
            }
        }

        public string Url
        {
            get
            {
                return ClientContext.Url;
            }
        }

        /// <summary>
        /// Returns only the major part, e.g. a server reporting 16.0.x yields 16; the version comes
        /// from a server response, so read it after ExecuteQuery.
        /// </summary>
        public int ServerMajorVersion
        {
            get
            {
                return ClientContext.ServerVersion.Major;
            }
        }

        /// <summary>
        /// Handlers are attached to the wrapped context and run before each web request it sends,
        /// so they can alter that request; remove takes the same delegate instance.
        /// </summary>
        public event System.EventHandler<Microsoft.SharePoint.Client.WebRequestEventArgs> ExecutingWebRequest
        {
            add
            {
                ClientContext.ExecutingWebRequest += value;
            }
            remove
            {
                ClientContext.ExecutingWebRequest -= value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing the wrapper disposes the ClientContext, including one passed in
                    // through NewInstance.
                    ClientContext.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// CreateInstance builds a new ClientContext for the given web URL, while NewInstance wraps
        /// an existing one; both hand ownership to the wrapper.
        /// </summary>
        public static System.Func<string, IfSharePointClientContext> CreateInstance { get; set; } = (webFullUrl) => new SharePointClientContext(new Microsoft.SharePoint.Client.ClientContext(webFullUrl));
        public static System.Func<Microsoft.SharePoint.Client.ClientContext, IfSharePointClientContext> NewInstance { get; set; } = (o) => new SharePointClientContext(o);
    }
}
