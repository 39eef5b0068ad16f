using System;
using System.IO;
using System.Net;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Tools;

namespace daldaTia.RestService
{
    /// <summary>
    /// REST requests a plug-in sends through its session (IPlugInSessionFactory.CreateHttpRequester):
    /// resources relative to the session's REST base URI, the session token in the X-Auth-Token
    /// cookie, JSON in and out. Methods return the HTTP status code (-1 when no answer came).
    /// </summary>
    public class WHttpRequester : IWHttpRequester, IWHttpRequesterEx
    {
        public static Func<IWHttpSession, IWHttpRequester> CreateInstance = (session) => new WHttpRequester(session);

        public WHttpRequester(IWHttpSession session)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public IWHttpSession Session { get; }
        public bool AutoRetry { get; set; }
        public int LastReturnCode { get; private set; }
        public bool ShouldReconnect => LastReturnCode == (int)HttpStatusCode.Unauthorized;

        public int GetRequest(string resourceOrEndpoint, ref string responseAsJson) { return Send("GET", resourceOrEndpoint, null, null, null, ref responseAsJson); }
        public int PutRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson) { return Send("PUT", resourceOrEndpoint, inputJsonString, null, null, ref responseAsJson); }
        public int PostRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson) { return Send("POST", resourceOrEndpoint, inputJsonString, null, null, ref responseAsJson); }
        public int PatchRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson) { return Send("PATCH", resourceOrEndpoint, inputJsonString, null, null, ref responseAsJson); }
        public int DeleteRequest(string resourceOrEndpoint, ref string responseAsJson) { return Send("DELETE", resourceOrEndpoint, null, null, null, ref responseAsJson); }
        public int FormPostRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson) { return Send("POST", resourceOrEndpoint, inputJsonString, null, null, ref responseAsJson, "application/x-www-form-urlencoded"); }
        public int PostStreamRequest(string resourceOrEndpoint, string localFilePath, string inputJsonString, ref string responseAsJson) { return Send("POST", resourceOrEndpoint, inputJsonString, localFilePath, null, ref responseAsJson); }
        public int PutStreamRequest(string resourceOrEndpoint, string localFilePath, string inputJsonString, ref string responseAsJson) { return Send("PUT", resourceOrEndpoint, inputJsonString, localFilePath, null, ref responseAsJson); }

        public int GetStreamRequest(string resourceOrEndpoint, string localFilePath)
        {
            string ignored = null;
            return Send("GET", resourceOrEndpoint, null, null, localFilePath, ref ignored);
        }

        private int Send(string method, string resource, string json, string uploadFile, string downloadFile, ref string responseAsJson, string contentType = "application/json")
        {
            int code = Send1(method, resource, json, uploadFile, downloadFile, ref responseAsJson, contentType);
            // One retry with a renewed token when the server refused the old one.
            if (AutoRetry && ShouldReconnect && (Session as IWHttpSessionEx)?.RenewAuthToken() == true)
            {
                code = Send1(method, resource, json, uploadFile, downloadFile, ref responseAsJson, contentType);
            }
            return code;
        }

        private int Send1(string method, string resource, string json, string uploadFile, string downloadFile, ref string responseAsJson, string contentType)
        {
            Uri uri = Uri.IsWellFormedUriString(resource, UriKind.Absolute) ? new Uri(resource)
                : new Uri(Session.RestBaseUri.TrimEnd('/') + "/" + (resource ?? string.Empty).TrimStart('/'));
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.CookieContainer = new CookieContainer();
            request.CookieContainer.Add(uri, new Cookie(WConstants.Rest.X_AUTH_TOKEN, Session.AuthToken));
            try
            {
                if (uploadFile != null)
                {
                    // multipart: the JSON profile part, then the file
                    string boundary = "----" + Guid.NewGuid().ToString("N");
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    using (Stream s = request.GetRequestStream())
                    {
                        Write(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"profile\"\r\nContent-Type: application/json\r\n\r\n" + (json ?? "{}") + "\r\n");
                        Write(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(uploadFile) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                        using (FileStream f = File.OpenRead(uploadFile)) f.CopyTo(s);
                        Write(s, "\r\n--" + boundary + "--\r\n");
                    }
                }
                else if (json != null)
                {
                    request.ContentType = contentType;
                    using (Stream s = request.GetRequestStream()) Write(s, json);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    LastReturnCode = (int)response.StatusCode;
                    Read(response, downloadFile, ref responseAsJson);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                using (response)
                {
                    LastReturnCode = (int)response.StatusCode;
                    Read(response, null, ref responseAsJson);
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.exGeneral, ex, string.Format("{0} {1}", method, uri));
                LastReturnCode = -1;
            }
            return LastReturnCode;
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        private static void Read(HttpWebResponse response, string downloadFile, ref string responseAsJson)
        {
            using (Stream s = response.GetResponseStream())
            {
                if (downloadFile != null)
                {
                    using (FileStream f = File.Create(downloadFile)) s.CopyTo(f);
                }
                else
                {
                    using (var r = new StreamReader(s)) responseAsJson = r.ReadToEnd();
                }
            }
        }
    }
}
