// Stand-in for the SharePoint host's plain HTTP file downloads (GET <site>/<path> and earlier
// versions at <web>/_vti_history/<label>/<web-relative path>): a ClientContext registers this
// request type for its host, so a WebClient download of such a URL is answered from the folder
// store (a file, or its version kept in .versions/) instead of the network.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.SharePoint.Client
{
    internal class StoreWebRequestCreator : IWebRequestCreate
    {
        readonly Store store;
        StoreWebRequestCreator(Store store) { this.store = store; }

        /// <summary>Answers requests to the host of <paramref name="url"/> from its store.</summary>
        public static void Register(string url, Store store)
        {
            WebRequest.RegisterPrefix(new Uri(url).GetLeftPart(UriPartial.Authority) + "/", new StoreWebRequestCreator(store));
        }

        public WebRequest Create(Uri uri) { return new StoreWebRequest(uri, store); }
    }

    internal class StoreWebRequest : WebRequest
    {
        readonly Uri uri;
        readonly Store store;
        public StoreWebRequest(Uri uri, Store store) { this.uri = uri; this.store = store; }

        public override Uri RequestUri { get { return uri; } }
        public override string Method { get; set; } = "GET";
        public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();
        public override ICredentials Credentials { get; set; }
        public override IWebProxy Proxy { get; set; }
        public override string ContentType { get; set; }
        public override long ContentLength { get; set; }
        public override int Timeout { get; set; } = 100000;
        public override bool UseDefaultCredentials { get; set; }
        public override bool PreAuthenticate { get; set; }

        /// <summary>The file, or with _vti_history/&lt;n&gt;.0/ its n-th kept version; else 404.</summary>
        public override WebResponse GetResponse()
        {
            string path = Uri.UnescapeDataString(uri.AbsolutePath);
            string disk = store.PathOf(path);
            Match m = Regex.Match(path, "^(.*?)/_vti_history/([0-9]+)(?:\\.0)?/(.+)$");
            if (m.Success)
            {
                string vd = store.VersionsDir(m.Groups[1].Value + "/" + m.Groups[3].Value);
                int n = int.Parse(m.Groups[2].Value);
                disk = Directory.Exists(vd) ? Directory.GetFiles(vd).OrderBy(f => f).Skip(n - 1).FirstOrDefault() : null;
            }
            if (disk == null || !System.IO.File.Exists(disk))
                throw new WebException("(404) Not Found: " + uri, null, WebExceptionStatus.ProtocolError, null);
            return new StoreWebResponse(uri, System.IO.File.ReadAllBytes(disk));
        }
    }

    internal class StoreWebResponse : WebResponse
    {
        readonly Uri uri;
        readonly byte[] data;
        public StoreWebResponse(Uri uri, byte[] data) { this.uri = uri; this.data = data; }
        public override Uri ResponseUri { get { return uri; } }
        public override long ContentLength { get { return data.Length; } set { } }
        public override string ContentType { get { return "application/octet-stream"; } set { } }
        public override WebHeaderCollection Headers { get; } = new WebHeaderCollection();
        public override Stream GetResponseStream() { return new MemoryStream(data, false); }
    }
}
