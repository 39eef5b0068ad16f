/*
 * Wraps a document and email sharing REST service in synchronous and asynchronous HTTP calls built
 * on HttpWebRequest. Every URL is the instance's base URL plus a relative path such as
 * "documents/{id}". A session token lives in one static property that all instances share:
 * GetAuthToken or GetAuthTokenAsync fills it from an SSO token, most later calls send it as
 * X-Auth-Token, and RefreshAuthToken stores any new value the server returns. The calls that send
 * a token check it first, so the usual order is GetSSOToken, then GetAuthToken, then the document
 * or email calls. Uploads and email creation hand-build multipart/form-data bodies with an exact
 * Content-Length and stream the payload in 1 MiB chunks, reporting integer percentages.
 */
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;

namespace daldaTia.Share.Rest
{
	/// <summary>
	/// The iw Rest http Client
	/// </summary>
	public class iwRestClient : IRestClient
	{
		/// <summary>
		/// Replaceable factory used to obtain an IRestClient for a base URL; by default it just
		/// constructs this class, so swapping the delegate changes what every caller of
		/// CreateInstance receives.
		/// </summary>
		public static Func<string, IRestClient> CreateInstance { get; set; } = (x) => { return new iwRestClient(x); };

		/// <summary>
		/// The User-Agent HTTP header describes the software and version used for
		/// accessing documents based on the requests.
		/// </summary>
		private const string USER_AGENT = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";

		/// <summary>
		/// The value for the X-Client-Id header that identifies the type of platform or product
		///  calling Manage Service.
		/// </summary>
		private const string X_CLIENT_ID_VALUE = "YOUR-CLIENT-ID";
		/// <summary>
		/// Prefix for every request URL; paths are appended by plain string concatenation, so the
		/// value must already end with the separator the service expects (for example ".../api/" +
		/// "session/defaults").
		/// </summary>
		private string baseurl;

		/// <summary>
		/// Current X-Auth-Token
		/// </summary>
		public static string xAuthToken { get; set; }

		/// <summary>
		/// Name of X-Auth-Token Http request header
		/// </summary>
		private static string NameofxAuthToken { get { return "xAuthToken"; } }

		/// <summary>
		/// class lock object
		/// </summary>
		private static object classlock = typeof(iwRestClient);

		/// <summary>
		/// Stores the base URL without validating it; each request method checks it for null or
		/// whitespace before building a URL.
		/// </summary>
		public iwRestClient(string baseUrl)
		{
			baseurl = baseUrl;
		}


		#region synchronous methods
		/// <summary>
		///  Get SSO token for SMAL gateway authentication.
		/// </summary>
		/// <param name="url">url/services/authenticationserver</param>
		/// <param name="user">username</param>
		/// <param name="password">password</param>
		/// <returns>sso token</returns>
		public string GetSSOToken(string url, string user, string password)
		{
			// Null, empty or whitespace-only URLs are reported as a UriFormatException whose
			// message is just the word "url".
			if (string.IsNullOrWhiteSpace(url))
			{
				throw new UriFormatException("url");
			}

			// Relative or malformed URLs are rejected before any request is created, so the
			// WebRequest.Create call below always receives an absolute URI.
			if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
			{
				throw new UriFormatException("url = " + url);
			}

			if (user == null)
			{
				throw new ArgumentNullException("user");
			}

			if (password == null)
			{
				throw new ArgumentNullException("password");
			}

			// This request goes to the caller-supplied URL, not to baseurl, so it can run before
			// any instance state is set up.
			HttpWebRequest httprequest = WebRequest.Create(url) as HttpWebRequest;
			httprequest.Method = "GET";
			// Builds the standard HTTP Basic credential: "user:password" encoded as ASCII and then
			// Base64. Non-ASCII characters in either value are replaced by the ASCII encoder
			// before encoding.
			string svcCredentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
			string authorizationToken = "Basic " + svcCredentials;
			httprequest.Headers.Set("Authorization", authorizationToken);
			httprequest.Headers.Set("Version", "1");
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);
			// The Accept value asks the authentication endpoint to return the token in a response
			// header instead of a body; the header is read below.
			httprequest.Accept = "x-auth-token/header";
			// Every request in this class takes its proxy from imWebRequest.GetSystemWebProxy.
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();

			string token = null;
			// GetResponse throws a WebException for error statuses, so a failed login surfaces as
			// an exception and not as a null token.
			using (HttpWebResponse response = httprequest.GetResponse() as HttpWebResponse)
			{
				// Only a 2xx status is accepted; any other response that reaches this point leaves
				// the token null.
				if (response != null && (int)response.StatusCode >= 200 && (int)response.StatusCode < 300)
				{
					// Returns null if the header is absent even on success, so callers must check
					// for null before passing it to GetAuthToken.
					token = response.Headers.Get("X-SSO-Token");
				}
			}

			// The SSO token is only returned and never stored; unlike the session token it is not
			// kept in xAuthToken.
			return token;
		}

		/// <summary>
		/// Get a X-Auth-Token
		/// </summary>
		/// <param name="smalToken">SMAL Token  from GetSSOToken()</param>
		/// <returns>X-Auth-Token</returns>
		public string GetAuthToken(string smalToken)
		{
			// The public overload always uses the Bearer (JWT) form of the SSO token; the
			// X-SSO-Token form is reachable only through the private overload.
			return GetAuthToken(smalToken, true/*true means jwt token*/);
		}

		/// <summary>
		/// Trades an SSO token for a session token by calling session/defaults and letting
		/// RefreshAuthToken pick the new X-Auth-Token from the response headers.
		/// </summary>
		private string GetAuthToken(string smalToken, bool jwt)
		{
			if (smalToken == null)
			{
				throw new ArgumentNullException("smalToken");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// session/defaults is used here only for its response headers; the body is never read.
			string requestUrl = baseurl + "session/defaults";
			HttpWebRequest httprequest = WebRequest.Create(requestUrl) as HttpWebRequest;
			httprequest.Method = "GET";
			httprequest.Accept = "application/json";
			AddCommonRequestHeaders(httprequest);
			// jwt selects how the SSO token travels: as "Authorization: Bearer <token>" when true,
			// or in the X-SSO-Token header when false.
			if (jwt)
			{
				httprequest.Headers.Set("Authorization", "Bearer " + smalToken);
			}
			else
			{
				httprequest.Headers.Set("X-SSO-Token", smalToken);
			}
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();

			// The response is disposed right after the header is read, which releases the
			// connection before the method returns.
			using (WebResponse response = httprequest.GetResponse())
			{
				RefreshAuthToken(response);
			}

			// Returns the shared static value, so if the response carried no X-Auth-Token this
			// returns whatever token was stored earlier (possibly null).
			return xAuthToken;
		}

		/// <summary>
		/// Get maximum expiration time for sharing
		/// </summary>
		/// <param name="smalToken">SMAL Token  from GetSSOToken()</param>
		/// <returns>The maximum expiration time</returns>
		public string GetMaxShareExpiryTime(string smalToken)
		{
			// smalToken is not checked here; a null value simply produces "Bearer " with nothing
			// after it.
			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// The ref=preference query asks the same defaults endpoint for preference values, from
			// which the maximum sharing expiry is taken.
			string requestUrl = baseurl + "session/defaults?ref=preference";
			HttpWebRequest httprequest = WebRequest.Create(requestUrl) as HttpWebRequest;
			httprequest.Method = "GET";
			httprequest.Accept = "application/json";
			AddCommonRequestHeaders(httprequest);
			httprequest.Headers.Set("Authorization", "Bearer " + smalToken);
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();

			string expTime = "";
			using (WebResponse response = httprequest.GetResponse())
			{
				// The token is refreshed before the body is read, so a later JSON parse failure
				// still leaves the newer session token stored.
				RefreshAuthToken(response);
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					string responseString = reader.ReadToEnd();
					// An empty body yields the initial empty string rather than an error.
					if (!String.IsNullOrEmpty(responseString))
					{
						// The body is deserialized as a flat string-to-string map; if the key is
						// missing the result stays the empty string. Example:
						// {"maxSharingExpiryTime":"30"} returns "30".
						var jsonObject = WRestJsonConvert.FromJsonString<Dictionary<string, string>>(responseString);
						if (jsonObject.ContainsKey("maxSharingExpiryTime"))
						{
							expTime = jsonObject["maxSharingExpiryTime"];
						}
					}
				}
			}

			// The value is returned as the server's raw string with no parsing or unit conversion.
			return expTime;
		}

		/// <summary>
		/// Upload a file
		/// </summary>
		/// <typeparam name="T">Type to serialize</typeparam>
		/// <param name="folderID">Destination folder ID in the url</param>
		/// <param name="file">Local file path</param>
		/// <param name="progress">progress delegate to inform progress</param>
		/// <returns>T</returns>
		public T UploadFile<T>(string folderID, string file, IProgress<FileUploadEventArgs> progress)
		{
			// Stays default(T) only if deserialization below yields null; every failure path
			// before that throws.
			T result = default(T);
			if (folderID == null)
			{
				throw new ArgumentNullException("folderID");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// Uploads need an existing session token, so GetAuthToken must have succeeded (in any
			// instance, since the token is static) before this call.
			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// The file length is read once here and used for the URL query, the fileSize form
			// field, the Content-Length sum and the progress divisor; if the file changes size
			// during upload those values disagree with the bytes actually sent.
			FileInfo info = new FileInfo(file);
			if (!info.Exists)
			{
				throw new FileNotFoundException(string.Empty, file);
			}

			// url
			string restURL = baseurl + string.Format("documents/{0}?collision=rename&fileSize={1}", folderID, info.Length);

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			// Both timeouts are in milliseconds, so 1800000 allows 30 minutes for the connection
			// and for each read or write on the streams.
			httprequest.Timeout = 1800000;
			httprequest.ReadWriteTimeout = 1800000;

			// Multi-part boundary
			string boundary = "----------e782bfb09c444ec0af47af8ceac32fb0";
			// Buffering is turned off so large files stream straight to the socket; this requires
			// ContentLength to be set before GetRequestStream and to match the bytes written
			// exactly.
			httprequest.AllowWriteStreamBuffering = false;
			httprequest.Method = "POST";
			httprequest.ContentType = "multipart/form-data; boundary=" + boundary;
			// KeepAlive is off, so the connection is closed after this upload rather than reused.
			httprequest.KeepAlive = false;
			httprequest.UserAgent = USER_AGENT;
			httprequest.Accept = "application/json";

			// Headers.Add appends; since the request is new each time there is only ever one
			// X-Auth-Token value.
			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);

			#region The request content bytes to send
			// request header 
			UTF8Encoding encoding = new UTF8Encoding();
			// A boundary line begins with CRLF, so it also ends the previous part's content; the
			// first write therefore starts the body with a blank line before the first delimiter.
			string boundaryStringLine = "\r\n--" + boundary + "\r\n";
			byte[] boundaryStringLineBytes = encoding.GetBytes(boundaryStringLine);

			string lastBoundaryStringLine = "\r\n--" + boundary + "--\r\n";
			byte[] lastBoundaryStringLineBytes = encoding.GetBytes(lastBoundaryStringLine);

			// The fileSize form field repeats the length that is also in the URL query string.
			string fileSizeShortContentString = string.Format("Content-Disposition: form-data; name=\"fileSize\"\r\n\r\n{0}", info.Length);
			byte[] fileSizeBytes = encoding.GetBytes(fileSizeShortContentString);

			string fileContentDispositionString = "Content-Disposition: form-data;name=\"file\"; filename=\""
				+ Path.GetFileName(file) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n";
			byte[] fileContentDispositionBytes = encoding.GetBytes(fileContentDispositionString);

			// Must count exactly the bytes written below: two boundary lines (before fileSize and
			// before file), the fileSize part, the file part header, the raw file bytes and the
			// closing boundary. Adding a part to the body without adding it here breaks the
			// request.
			long totalDataBytesToSend = (boundaryStringLineBytes.Length * 2)
						+ lastBoundaryStringLineBytes.Length
						+ fileSizeBytes.Length
						+ fileContentDispositionBytes.Length
				+ info.Length;
			// ContentLength has to be assigned before GetRequestStream because write buffering is
			// disabled above.
			httprequest.ContentLength = totalDataBytesToSend;
			#endregion The request content bytes to send

			// Disposing this stream finishes the request body; GetResponse below is only called
			// after the closing boundary has been written.
			using (Stream dataStream = httprequest.GetRequestStream())
			{
				#region write request content through dataStream
				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileSizeBytes, 0, fileSizeBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileContentDispositionBytes, 0, fileContentDispositionBytes.Length);

				// FileShare.Read lets other readers open the file during upload while still
				// blocking writers.
				using (Stream inputStream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// stream the file data
					byte[] buffer = new byte[1048576];
					int bytesRead = 0;
					long totalBytesToSend = 0;
					int percentage = 0;
					// Read returns 0 only at end of file, so an empty file skips the loop entirely
					// and the percentage division below never runs with a zero divisor.
					while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						dataStream.Write(buffer, 0, bytesRead);
						totalBytesToSend += bytesRead;
						// Multiplying before dividing keeps integer precision. Example: a
						// 2,500,000-byte file sent in 1,048,576-byte chunks gives 41, then 83,
						// then 100.
						int donePercentage = ((int)((totalBytesToSend * 100) / (info.Length)));
						// Progress fires only when the whole-number percentage rises, so at most
						// 100 reports are made however many chunks there are.
						if (percentage < donePercentage)
						{
							percentage = donePercentage;
							if (progress != null)
							{
								progress.Report(new FileUploadEventArgs(file, percentage));
							}
						}
					}
				}

				// write the last boundary line
				dataStream.Write(lastBoundaryStringLineBytes, 0, lastBoundaryStringLineBytes.Length);
				#endregion write request content through dataStream
			}
			// send the request and get the response
			using (WebResponse response = httprequest.GetResponse())
			{
				using (Stream s = response.GetResponseStream())
				{
					#region parse json output and create document object

					// The JSON response is deserialized straight into T with
					// DataContractJsonSerializer, so T needs data contract attributes or public
					// members that match the response fields.
					result = (T)new DataContractJsonSerializer(typeof(T)).ReadObject(s);
					#endregion parse json output and create document object
				}
				// The token is refreshed after parsing, so a parse exception leaves the previous
				// token in place.
				RefreshAuthToken(response);
			}

			return result;
		}

		/// <summary>
		/// Get document content
		/// </summary>
		/// <param name="documentID">documentID</param>
		/// <param name="path">Destination file path</param>
		/// <param name="progress">progress delegate to inform progress</param>
		public void DownloadDocument(string documentID, string path, IProgress<FileDownloadEventArgs> progress)
		{
			if (documentID == null)
			{
				throw new ArgumentNullException("documentID");
			}

			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			string restURL = baseurl + string.Format("documents/{0}/content/latest", documentID);

			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Headers.Set("X-Auth-Token", xAuthToken);
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);
			httprequest.Method = "GET";
			using (WebResponse response = httprequest.GetResponse())
			{
				using (Stream data = response.GetResponseStream())
				{
					// FileMode.Create overwrites an existing file at path, and FileShare.None
					// locks it for the whole download.
					using (Stream outputStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						byte[] buffer = new byte[1048576]; // read and write 1M at a time
						int bytesRead = 0;
						long totalBytesToRead = 0;
						int percentage = 0;
						while ((bytesRead = data.Read(buffer, 0, buffer.Length)) != 0)
						{
							outputStream.Write(buffer, 0, bytesRead);
							totalBytesToRead += bytesRead;
							// The divisor is the server's Content-Length; when that is unknown
							// (-1) the result is never positive, so no progress is reported.
							int donePercentage = ((int)((totalBytesToRead * 100) / (response.ContentLength)));
							if (percentage < donePercentage)
							{
								percentage = donePercentage;
								if (progress != null)
								{
									progress.Report(new FileDownloadEventArgs(path, percentage));
								}
							}
						}

						// close the output file
					}
				}
				// The token is refreshed only after the whole body has been written to disk.
				RefreshAuthToken(response);
			}
		}

		/// <summary>
		/// Delete a document
		/// </summary>
		/// <param name="documentID">documentID</param>
		public void DeleteDocument(string documentID)
		{
			if (documentID == null)
			{
				throw new ArgumentNullException("documentID");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// url
			string restResourceName = string.Format("documents/{0}", documentID);
			string restURL = baseurl + restResourceName;

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);
			httprequest.Method = "DELETE";
			// A 404 reply is swallowed, so deleting a document that no longer exists counts as
			// success; any other WebException, including one without a response, propagates.
			try
			{
				using (WebResponse response = httprequest.GetResponse())
				{
					RefreshAuthToken(response);
				}
			}
			catch (WebException ex) when (((HttpWebResponse)ex.Response)?.StatusCode == HttpStatusCode.NotFound)
			{
			}

		}

		/// <summary>
		/// Add watermark for document to be published
		/// </summary>
		/// <param name="documentID">documentID</param>
		public void AddDocumentWatermark(string documentID)
		{
			if (documentID == null)
			{
				throw new ArgumentNullException("documentID");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// url
			string restResourceName = string.Format("documents/{0}", documentID);
			string restURL = baseurl + restResourceName;

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Method = "PUT";
			httprequest.ContentType = "application/json";
			httprequest.Headers.Set("X-Auth-Token", xAuthToken);
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);

			UTF8Encoding encoding = new UTF8Encoding();
			// Document watermark json
			string watermark_documentJson = "{\"enableWatermark\":true}";
			// The stream is closed by hand in finally; closing it finishes the body before
			// GetResponse is called.
			Stream dataStream = null;
			try
			{
				// GetRequestStream sends the request line and headers; with buffering on by
				// default the short JSON body is buffered and its length set automatically.
				dataStream = httprequest.GetRequestStream();
				byte[] buffer = encoding.GetBytes(watermark_documentJson);
				dataStream.Write(buffer, 0, buffer.Count());
			}
			finally
			{
				// dataStream stays null if GetRequestStream throws, so the guard avoids a second
				// exception hiding the first.
				if (dataStream != null)
					dataStream.Close();
			}

			// send the request and get the response
			using (WebResponse response = httprequest.GetResponse())
			{
				// The PUT response body is ignored; only a new X-Auth-Token is taken from it.
				RefreshAuthToken(response);
			}
		}

		/// <summary>
		/// Publish a document
		/// </summary>
		/// <param name="documentID">documentID</param>
		/// <param name="password">password if password autorization is required to view this document. NULL otherwise</param>
		/// <param name="expirationTime">expiration time in utc. non-positive if does not expire</param>
		/// <param name="downloadCount">download count. 0 means no limit</param>
		/// <returns>Returns the public link of a document on a successful publish</returns>
		public string PublishDocument(string documentID, string password, long expirationTime, int downloadCount)
		{
			if (documentID == null)
			{
				throw new ArgumentNullException("documentID");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// password in Json
			string passwordString = string.Empty;
			// Null, empty and whitespace-only passwords all become an empty JSON string, which the
			// request sends as "password":"".
			if (!string.IsNullOrWhiteSpace(password))
			{
				passwordString = JsonEscape(password);
			}

			// Zero and negative counts are both sent as 0, which the parameter comment describes
			// as no limit.
			int downloadCountINT = 0;
			// Example: downloadCount -3 with password a"b and expirationTime 0 builds
			// {"password":"a\"b","expirationTime":0,"downloadCount":0}.
			if (downloadCount > 0)
			{
				downloadCountINT = downloadCount;
			}

			// publish document json
			string publish_documentJson = "{\"password\":\"" + passwordString + "\","
					+ string.Format("\"expirationTime\":{0},", expirationTime)
					+ string.Format("\"downloadCount\":{0}", downloadCountINT)
					+ "}";

			// url
			string restResourceName = string.Format("documents/{0}", documentID) + "/publish";
			// The document id is inserted into the path without URL encoding, so ids containing
			// "/" or "?" change the request path.
			string restURL = baseurl + restResourceName;

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Method = "POST";
			httprequest.ContentType = "application/json";
			httprequest.Headers.Set("X-Auth-Token", xAuthToken);
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);

			// Create request body
			UTF8Encoding encoding = new UTF8Encoding();

			// The JSON is written as UTF-8; disposing the stream completes the body before the
			// response is requested.
			using (Stream dataStream = httprequest.GetRequestStream())
			{
				byte[] buffer = encoding.GetBytes(publish_documentJson);
				dataStream.Write(buffer, 0, buffer.Count());
			}

			// send the request and get the response
			string publicLink = string.Empty;
			using (WebResponse response = httprequest.GetResponse())
			{
				// The public link comes from the Location response header; if the header is absent
				// the method returns an empty string, not null.
				if (response.Headers.Get("Location") != null)
				{
					publicLink = response.Headers.Get("Location");
				}
				RefreshAuthToken(response);
			}

			return publicLink;
		}

		/// <summary>
		/// Unpublish a document
		/// </summary>
		/// <param name="documentID">documentID</param>
		public void UnpubishDocument(string documentID)
		{
			if (documentID == null)
			{
				throw new ArgumentNullException("documentID");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// url
			string restResourceName = string.Format("documents/{0}", documentID) + "/unpublish";
			string restURL = baseurl + restResourceName;

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Method = "POST";
			httprequest.Headers.Set("X-Auth-Token", xAuthToken);
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);

			// send the request and get the response
			try
			{
				// A 410 Gone reply is treated as success, so unpublishing a document that is no
				// longer published does not throw; other errors propagate.
				using (WebResponse response = httprequest.GetResponse())
				{
					RefreshAuthToken(response);
				}
			}
			catch (WebException ex) when (((HttpWebResponse)ex.Response)?.StatusCode == HttpStatusCode.Gone)
			{
			}
		}

		/// <summary>
		/// Create an email in daldaTia Share
		/// </summary>
		/// <param name="emailID">user assigned email ID</param>
		/// <param name="subject">subject text</param>
		/// <param name="to">to email list</param>
		/// <param name="cc">cc email list</param>
		/// <param name="bcc">bcc email list</param>
		/// <param name="body">html body content</param>
		/// <param name="expirationTime">expiration time in utc. non-positive if does not expire</param>
		/// <param name="resharing">allow this email to be shared by recipients</param>
		/// <param name="watermark">user must accept watermark before accessing email contents</param>
		/// <returns>Returns the public link of a email on a successful publish</returns>
		public string CreateEmail(string emailID, string subject, string to, string cc, string bcc,
			string body, long expirationTime, bool resharing, bool watermark)
		{
			// Only emailID is validated; baseurl and xAuthToken are used as they are, and a null
			// subject, to, cc or bcc is concatenated as an empty value.
			if (string.IsNullOrWhiteSpace(emailID))
			{
				throw new ArgumentException("emailID is not set", "emailID");
			}

			// PUT to emails/{id}/content replaces the content of an email id obtained beforehand,
			// for example from CreateDraftEmailAsync.
			string restURL = baseurl + string.Format("emails/{0}/content", emailID);
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Timeout = 1800000;
			httprequest.ReadWriteTimeout = 1800000;

			// Multi-part boundary
			string boundary = "----------e782bfb09c444ec0af47af8ceac32fb0";
			httprequest.AllowWriteStreamBuffering = false;
			httprequest.Method = "PUT";
			httprequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httprequest.KeepAlive = false;
			httprequest.UserAgent = USER_AGENT;
			httprequest.Accept = "application/json";

			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);

			#region The request content bytes to send
			// request header 
			UTF8Encoding encoding = new UTF8Encoding();
			string boundaryStringLine = "\r\n--" + boundary + "\r\n";
			byte[] boundaryStringLineBytes = encoding.GetBytes(boundaryStringLine);

			string lastBoundaryStringLine = "\r\n--" + boundary + "--\r\n";
			byte[] lastBoundaryStringLineBytes = encoding.GetBytes(lastBoundaryStringLine);

			// Each form field is a header block followed by its raw value with no trailing CRLF;
			// the next boundary line supplies it.
			string subjectContentString = "Content-Disposition: form-data; name=\"subject\"\r\n\r\n" + subject;
			byte[] subjectBytes = encoding.GetBytes(subjectContentString);

			string toContentString = "Content-Disposition: form-data; name=\"to\"\r\n\r\n" + to;
			byte[] toBytes = encoding.GetBytes(toContentString);

			string ccContentString = "Content-Disposition: form-data; name=\"cc\"\r\n\r\n" + cc;
			byte[] ccBytes = encoding.GetBytes(ccContentString);

			string bccContentString = "Content-Disposition: form-data; name=\"bcc\"\r\n\r\n" + bcc;
			byte[] bccBytes = encoding.GetBytes(bccContentString);

			string expirationContentString = string.Format("Content-Disposition: form-data; name=\"expirationTime\"\r\n\r\n{0}", expirationTime);
			byte[] expirationBytes = encoding.GetBytes(expirationContentString);

			// string.Format writes bools as "True" or "False".
			string resharingContentString = string.Format("Content-Disposition: form-data; name=\"allowResharing\"\r\n\r\n{0}", resharing);
			byte[] resharingBytes = encoding.GetBytes(resharingContentString);

			string watermarkContentString = string.Format("Content-Disposition: form-data; name=\"enableWatermark\"\r\n\r\n{0}", watermark);
			byte[] watermarkBytes = encoding.GetBytes(watermarkContentString);

			// Encoding.GetBytes throws ArgumentNullException for a null body, so body is
			// effectively required.
			byte[] bodyBytes = encoding.GetBytes(body);
			string fileSizeShortContentString = string.Format("Content-Disposition: form-data; name=\"fileSize\"\r\n\r\n{0}", bodyBytes.Length);
			byte[] fileSizeBytes = encoding.GetBytes(fileSizeShortContentString);

			string fileContentDispositionString = "Content-Disposition: form-data;name=\"file\"; filename=\"email.html\""
				+ "\r\nContent-Type: application/octet-stream\r\n\r\n";
			byte[] fileContentDispositionBytes = encoding.GetBytes(fileContentDispositionString);

			// Nine boundary lines precede the nine parts written below (subject, to, cc, bcc,
			// expirationTime, enableWatermark, allowResharing, fileSize, file), plus the closing
			// boundary; the multiplier must change whenever a part is added or removed.
			long totalDataBytesToSend = (boundaryStringLineBytes.Length * 9)
						+ lastBoundaryStringLineBytes.Length
						+ subjectBytes.Length
						+ toBytes.Length
						+ ccBytes.Length
						+ bccBytes.Length
						+ expirationBytes.Length
						+ resharingBytes.Length
						+ watermarkBytes.Length
						+ fileContentDispositionBytes.Length
						+ fileSizeBytes.Length
						+ bodyBytes.Length;
			httprequest.ContentLength = totalDataBytesToSend;
			#endregion The request content bytes to send

			// Parts are written in a fixed order, but the length sum only depends on which parts
			// are present, not their order.
			using (Stream dataStream = httprequest.GetRequestStream())
			{
				#region write request content through dataStream
				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(subjectBytes, 0, subjectBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(toBytes, 0, toBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(ccBytes, 0, ccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(bccBytes, 0, bccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(expirationBytes, 0, expirationBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				// enableWatermark is written before allowResharing; both are counted in the length
				// sum above.
				dataStream.Write(watermarkBytes, 0, watermarkBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(resharingBytes, 0, resharingBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileSizeBytes, 0, fileSizeBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileContentDispositionBytes, 0, fileContentDispositionBytes.Length);

				// The HTML body is already in memory; it is copied through a 1 MiB buffer only to
				// mirror the file upload path.
				using (MemoryStream inputStream = new MemoryStream(bodyBytes))
				{
					// stream the file data
					byte[] buffer = new byte[1048576];
					int bytesRead = 0;
					while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						dataStream.Write(buffer, 0, bytesRead);
					}
				}

				// write the last boundary line
				dataStream.Write(lastBoundaryStringLineBytes, 0, lastBoundaryStringLineBytes.Length);
				#endregion write request content through dataStream
			}

			// send the request and get the response
			string publicLink = string.Empty;
			// The token is refreshed before the Location header is read; the returned link is
			// empty when that header is missing.
			using (WebResponse response = httprequest.GetResponse())
			{
				RefreshAuthToken(response);
				if (response.Headers.Get("Location") != null)
				{
					publicLink = response.Headers.Get("Location");
				}
			}

			return publicLink;
		}

		/// <summary>
		/// Refresh authentication token
		/// </summary>
		/// <param name="response">search response that may or may not have a new authentication token</param>
		void RefreshAuthToken(WebResponse response)
		{
			// A null response is ignored so the method can be called unconditionally.
			if (response == null)
			{
				return;
			}
			// Writes to the shared static token are serialized on classlock across all instances;
			// readers elsewhere read the property directly.
			lock (classlock)
			{
				// store returned auth_token for future calls
				if (response.Headers.Get("X-Auth-Token") != null)
				{
					// Only a present header replaces the token; a response without one leaves the
					// earlier token in place.
					xAuthToken = response.Headers.Get("X-Auth-Token");
				}
			}
		}

		/// <summary>
		/// Returns the JSON-escaped content of a string, without the surrounding quotes.
		/// </summary>
		private static string JsonEscape(string value)
		{
			// The serializer writes a complete JSON string literal, including the surrounding
			// quotes, into the memory stream.
			using (MemoryStream ms = new MemoryStream())
			{
				new DataContractJsonSerializer(typeof(string)).WriteObject(ms, value);
				string quoted = Encoding.UTF8.GetString(ms.ToArray());
				// Strips the first and last characters, the quotes. Example: a"b serializes to
				// "a\"b" and is returned as a\"b, ready to be placed between quotes in hand-built
				// JSON.
				return quoted.Substring(1, quoted.Length - 2);
			}
		}

		private void AddCommonRequestHeaders(HttpWebRequest request)
		{
			// A null request is ignored rather than raising an exception.
			if (request == null)
			{
				return;
			}

			// Required HTTP request headers
			request.UserAgent = USER_AGENT;
			// Sends the current UI culture with English as a fallback, e.g. "de-DE,en"; under the
			// invariant culture the name is empty and the value becomes ",en".
			request.Headers.Set("Accept-Language", CultureInfo.CurrentUICulture.Name + ",en");
			request.Headers.Set("Cache-Control", "no-cache, no-store");
			request.Headers.Set("Pragma", "no-cache");
			request.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);
		}
		#endregion synchronous methods

		#region asynchronous methods
		/// <summary>
		/// Get a X-Auth-Token
		/// </summary>
		/// <param name="smalToken">SSO token</param>
		/// <returns>X-Auth-Token</returns>
		public Task<string> GetAuthTokenAsync(string smalToken)
		{
			// Argument checks run in this non-async wrapper so they throw directly to the caller
			// instead of being captured in the returned Task.
			if (smalToken == null)
			{
				throw new ArgumentNullException("smalToken");
			}
			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// The SSO token is passed on to the async helper, which does the network work.
			return _GetAuthTokenAsync(smalToken);
		}

		/// <summary>
		/// Unlike the synchronous GetAuthToken, this asks session/serverTime and passes the SSO
		/// token in the X-SSO-Token header rather than as a Bearer token.
		/// </summary>
		private async Task<string> _GetAuthTokenAsync(string _smalToken)
		{
			string requestUrl = baseurl + "session/serverTime";
			HttpWebRequest httprequest = WebRequest.Create(requestUrl) as HttpWebRequest;
			httprequest.Method = "GET";
			httprequest.Accept = "application/json";
			AddCommonRequestHeaders(httprequest);
			// Set after AddCommonRequestHeaders, so it is one of the headers sent with the common
			// set.
			httprequest.Headers.Set("X-SSO-Token", _smalToken);
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();

			using (WebResponse response = await httprequest.GetResponseAsync())
			{
				RefreshAuthToken(response);
			}

			return xAuthToken;
		}

		/// <summary>
		/// Upload a file
		/// </summary>
		/// <param name="folderID">folder id</param>
		/// <param name="file">file</param>
		/// <param name="progress">progress</param>
		/// <returns>Document</returns>
		/// <exception cref="ArgumentNullException">On null input</exception>
		public async Task<Document> UploadFileAsync(string folderID, string file, IProgress<FileUploadEventArgs> progress, CancellationToken token)
		{
			// The format receives the folder id as {0} and the file length as {1}; colliding names
			// are renamed by the server per the collision=rename query.
			return await UploadAsync<Document>("documents/{0}?collision=rename&fileSize={1}", folderID, file, progress, token);
		}

		/// <summary>
		/// Upload a file as an attachment to an email during create only
		/// </summary>
		/// <param name="emailID">emailID</param>
		/// <param name="file">file</param>
		/// <param name="progress">progress</param>
		/// <returns>Attachment</returns>
		/// <exception cref="ArgumentNullException">On null input</exception>
		public async Task<Attachment> UploadAttachmentAsync(string emailID, string file, IProgress<FileUploadEventArgs> progress, CancellationToken token)
		{
			// Same upload path as documents but posts to the email's attachment endpoint; the
			// result is deserialized as Attachment, which UploadAsync requires to derive from
			// Document.
			return await UploadAsync<Attachment>("emails/{0}/attachment?fileSize={1}", emailID, file, progress, token);
		}

		/// <summary>
		/// Validates synchronously, then returns the task of a local async function that captures
		/// fileInfo and baseurl; the T : Document constraint is what allows setting Link on the
		/// result.
		/// </summary>
		private Task<T> UploadAsync<T>(string urlFormat, string id, string file, IProgress<FileUploadEventArgs> progress, CancellationToken token)
			where T : Document, new()
		{
			if (string.IsNullOrWhiteSpace(urlFormat))
			{
				// urlFormat must contain {0} and {1} placeholders; string.Format fills them with
				// the id and the file length.
				throw new ArgumentException("urlFormat is not set", "urlFormat");
			}

			if (id == null)
			{
				throw new ArgumentNullException("id");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			FileInfo fileInfo = new FileInfo(file);
			if (!fileInfo.Exists)
			{
				// An existing file is required up front; its FileInfo length, captured here, is
				// used for the URL, the body size and progress.
				throw new FileNotFoundException(string.Empty, file);
			}

			return upload<T>(urlFormat, id, file, progress, token);

			async Task<_T> upload<_T>(string _urlFormat, string _id, string _file, IProgress<FileUploadEventArgs> _progress, CancellationToken _token)
				where _T : Document, new()
			{
				_T result = default(_T);

				// url
				string restURL = baseurl + string.Format(_urlFormat, _id, fileInfo.Length);

				// web request
				HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
				httprequest.Proxy = imWebRequest.GetSystemWebProxy();
				httprequest.Timeout = 1800000;
				httprequest.ReadWriteTimeout = 1800000;

				// Multi-part boundary
				string boundary = "----------e782bfb09c444ec0af47af8ceac32fb0";
				httprequest.AllowWriteStreamBuffering = false;
				httprequest.Method = "POST";
				httprequest.ContentType = "multipart/form-data; boundary=" + boundary;
				httprequest.KeepAlive = false;
				httprequest.UserAgent = USER_AGENT;
				httprequest.Accept = "application/json";
				httprequest.Headers.Add("X-Auth-Token", xAuthToken);
				httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);

				#region The request content bytes to send
				// request header 
				UTF8Encoding encoding = new UTF8Encoding();
				string boundaryStringLine = "\r\n--" + boundary + "\r\n";
				byte[] boundaryStringLineBytes = encoding.GetBytes(boundaryStringLine);

				string lastBoundaryStringLine = "\r\n--" + boundary + "--\r\n";
				byte[] lastBoundaryStringLineBytes = encoding.GetBytes(lastBoundaryStringLine);

				string fileSizeShortContentString = string.Format("Content-Disposition: form-data; name=\"fileSize\"\r\n\r\n{0}", fileInfo.Length);
				byte[] fileSizeBytes = encoding.GetBytes(fileSizeShortContentString);

				string fileContentDispositionString = "Content-Disposition: form-data;name=\"file\"; filename=\"" + Path.GetFileName(_file)
												+ "\"\r\nContent-Type: application/octet-stream\r\n\r\n";
				byte[] fileContentDispositionBytes = encoding.GetBytes(fileContentDispositionString);

				long totalDataBytesToSend = (boundaryStringLineBytes.Length * 2)
							+ lastBoundaryStringLineBytes.Length
							+ fileSizeBytes.Length
							+ fileContentDispositionBytes.Length
					+ fileInfo.Length;
				httprequest.ContentLength = totalDataBytesToSend;
				#endregion The request content bytes to send

				using (Stream dataStream = await httprequest.GetRequestStreamAsync())
				{
					#region write request content through dataStream
					// These header parts are written without the cancellation token, so
					// cancellation is only observed once the file data loop starts.
					await dataStream.WriteAsync(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

					await dataStream.WriteAsync(fileSizeBytes, 0, fileSizeBytes.Length);

					await dataStream.WriteAsync(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

					await dataStream.WriteAsync(fileContentDispositionBytes, 0, fileContentDispositionBytes.Length);

					// stream the file data
					using (Stream inputStream = File.Open(_file, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						byte[] buffer = new byte[1048576];
						int bytesRead = 0;
						long totalBytesToSend = 0;
						int percentage = 0;
						// The token is passed to both ReadAsync and WriteAsync and also checked
						// explicitly, so cancellation stops the upload between or during chunks
						// with an OperationCanceledException.
						while ((bytesRead = await inputStream.ReadAsync(buffer, 0, buffer.Length, _token)) != 0)
						{
							// This check runs after a chunk is read but before it is written.
							_token.ThrowIfCancellationRequested();
							await dataStream.WriteAsync(buffer, 0, bytesRead, _token);
							totalBytesToSend += bytesRead;
							// Same whole-percent calculation as UploadFile; an empty file never
							// enters the loop, so the divisor is never zero here.
							int donePercentage = (int)(totalBytesToSend * 100 / fileInfo.Length);
							if (percentage < donePercentage)
							{
								percentage = donePercentage;
								_progress?.Report(new FileUploadEventArgs(_file, percentage));
							}
						}
					}

					// write the last boundary line
					await dataStream.WriteAsync(lastBoundaryStringLineBytes, 0, lastBoundaryStringLineBytes.Length, _token);
					// A cancellation requested during the final write is still raised before the
					// response is requested.
					_token.ThrowIfCancellationRequested();
					#endregion write request content through dataStream
				}
				// send the request and get the response
				using (WebResponse response = await httprequest.GetResponseAsync())
				{
					#region parse json output and create document object
					// GetResponseAsync above takes no token, so once the body is complete the wait
					// for the server's reply cannot be cancelled.
					using (Stream s = response.GetResponseStream())
					{
						// The body is deserialized into the requested Document subtype.
						result = (_T)new DataContractJsonSerializer(typeof(_T)).ReadObject(s);
						if (response.Headers.Get("Location") != null)
						{
							// The Location header, when present, overrides whatever Link value
							// came from the JSON body.
							result.Link = response.Headers.Get("Location");
						}
					}
					#endregion parse json output and create document object
					// The token is refreshed after the result is built, so a deserialization
					// failure leaves the old token in place.
					RefreshAuthToken(response);
				}

				return result;
			}
		}

		/// <summary>
		/// Delete an attachment
		/// </summary>
		/// <param name="emailId">emailID</param>
		/// <param name="attachmentId">attachmentId</param>
		/// <exception cref="ArgumentNullException">On emailId/attachmentId null</exception>
		public Task DeleteAttachmentAsync(string emailId, string attachmentId)
		{
			// Checks run in the non-async wrapper so bad arguments throw before any Task is
			// created.
			if (emailId == null)
			{
				throw new ArgumentNullException("emailId");
			}

			if (attachmentId == null)
			{
				throw new ArgumentNullException("attachmentId");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			// Returns the helper's task directly; the wrapper itself is not async.
			return _DeleteAttachmentAsync(emailId, attachmentId);
		}

		/// <summary>
		/// Both ids are inserted into the path unencoded, in the order email id then attachment id.
		/// </summary>
		private async Task _DeleteAttachmentAsync(string _emailId, string _attachmentId)
		{
			// url
			string restResourceName = string.Format("email-attachments/{0}/{1}",
													_emailId, _attachmentId);
			string restURL = baseurl + restResourceName;

			// web request
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);
			httprequest.Method = "DELETE";
			// As with DeleteDocument, a 404 reply is treated as already deleted and swallowed;
			// other errors propagate.
			try
			{
				using (WebResponse response = await httprequest.GetResponseAsync())
				{
					RefreshAuthToken(response);
				}
			}
			catch (WebException ex) when (((HttpWebResponse)ex.Response)?.StatusCode == HttpStatusCode.NotFound)
			{
			}

		}

		/// <summary>
		/// Create an email in daldaTia Share
		/// </summary>
		/// <param name="emailID">user assigned email ID</param>
		/// <param name="subject">subject text</param>
		/// <param name="to">to email list in json</param>
		/// <param name="cc">cc email list in json</param>
		/// <param name="bcc">bcc email list in json</param>
		/// <param name="body">html body content</param>
		/// <param name="expirationTime">expiration time in utc. non-positive if does not expire</param>
		/// <param name="resharing">allow this email to be shared by recipients</param>
		/// <param name="watermark">user must accept watermark before accessing email contents</param>
		/// <param name="progress">for reporting progress</param>
		/// <returns>Returns the public link of a email on a successful publish</returns>
		public Task<string> CreateEmailAsync(string emailID, string subject, string to, string cc, string bcc,
			string body, long expirationTime, bool resharing, bool watermark, IProgress<FileUploadEventArgs> progress, CancellationToken token)
		{
			// Only emailID is checked eagerly; a null body throws only inside the async helper, so
			// it surfaces when the task is awaited.
			if (string.IsNullOrWhiteSpace(emailID))
			{
				throw new ArgumentException("emailID is not set", "emailID");
			}

			// Every argument is forwarded unchanged to the helper, which performs the upload.
			return _CreateEmailAsync(emailID, subject, to, cc, bcc, body, expirationTime, resharing, watermark, progress, token);
		}

		/// <summary>
		/// Builds the same nine-part multipart body as CreateEmail, but writes it asynchronously,
		/// reports progress and can be cancelled during the body upload.
		/// </summary>
		private async Task<string> _CreateEmailAsync(string _emailID, string _subject, string _to, string _cc,
			string _bcc, string _body, long _expirationTime, bool _resharing, bool _watermark, IProgress<FileUploadEventArgs> _progress, CancellationToken _token)
		{
			string restURL = baseurl + string.Format("emails/{0}/content", _emailID);
			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Timeout = 1800000;
			httprequest.ReadWriteTimeout = 1800000;

			// Multi-part boundary
			string boundary = "----------e782bfb09c444ec0af47af8ceac32fb0";
			httprequest.AllowWriteStreamBuffering = false;
			httprequest.Method = "PUT";
			httprequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httprequest.KeepAlive = false;
			httprequest.UserAgent = USER_AGENT;
			httprequest.Accept = "application/json";

			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);

			#region The request content bytes to send
			// request header 
			UTF8Encoding encoding = new UTF8Encoding();
			string boundaryStringLine = "\r\n--" + boundary + "\r\n";
			byte[] boundaryStringLineBytes = encoding.GetBytes(boundaryStringLine);

			string lastBoundaryStringLine = "\r\n--" + boundary + "--\r\n";
			byte[] lastBoundaryStringLineBytes = encoding.GetBytes(lastBoundaryStringLine);

			string subjectContentString = "Content-Disposition: form-data; name=\"subject\"\r\n\r\n" + _subject;
			byte[] subjectBytes = encoding.GetBytes(subjectContentString);

			string toContentString = "Content-Disposition: form-data; name=\"to\"\r\n\r\n" + _to;
			byte[] toBytes = encoding.GetBytes(toContentString);

			string ccContentString = "Content-Disposition: form-data; name=\"cc\"\r\n\r\n" + _cc;
			byte[] ccBytes = encoding.GetBytes(ccContentString);

			string bccContentString = "Content-Disposition: form-data; name=\"bcc\"\r\n\r\n" + _bcc;
			byte[] bccBytes = encoding.GetBytes(bccContentString);

			string expirationContentString = string.Format("Content-Disposition: form-data; name=\"expirationTime\"\r\n\r\n{0}", _expirationTime);
			byte[] expirationBytes = encoding.GetBytes(expirationContentString);

			string resharingContentString = string.Format("Content-Disposition: form-data; name=\"allowResharing\"\r\n\r\n{0}", _resharing);
			byte[] resharingBytes = encoding.GetBytes(resharingContentString);

			string watermarkContentString = string.Format("Content-Disposition: form-data; name=\"enableWatermark\"\r\n\r\n{0}", _watermark);
			byte[] watermarkBytes = encoding.GetBytes(watermarkContentString);

			// A null _body makes GetBytes throw here, which faults the returned task.
			byte[] bodyBytes = encoding.GetBytes(_body);
			string fileSizeShortContentString = string.Format("Content-Disposition: form-data; name=\"fileSize\"\r\n\r\n{0}", bodyBytes.Length);
			byte[] fileSizeBytes = encoding.GetBytes(fileSizeShortContentString);

			string fileContentDispositionString = "Content-Disposition: form-data;name=\"file\"; filename=\"email\""
				+ "\r\nContent-Type: application/octet-stream\r\n\r\n";
			byte[] fileContentDispositionBytes = encoding.GetBytes(fileContentDispositionString);

			// Must match the bytes written below exactly, because write buffering is off and
			// ContentLength is sent up front.
			long totalDataBytesToSend = (boundaryStringLineBytes.Length * 9)
						+ lastBoundaryStringLineBytes.Length
						+ subjectBytes.Length
						+ toBytes.Length
						+ ccBytes.Length
						+ bccBytes.Length
						+ expirationBytes.Length
						+ resharingBytes.Length
						+ watermarkBytes.Length
						+ fileContentDispositionBytes.Length
						+ fileSizeBytes.Length
						+ bodyBytes.Length;
			httprequest.ContentLength = totalDataBytesToSend;
			#endregion The request content bytes to send

			// The request stream is obtained asynchronously, but the small header parts below are
			// written with the synchronous Write.
			using (Stream dataStream = await httprequest.GetRequestStreamAsync())
			{
				#region write request content through dataStream
				// These synchronous writes take no token, so cancellation is only observed in the
				// body loop and after the final boundary.
				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(subjectBytes, 0, subjectBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(toBytes, 0, toBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(ccBytes, 0, ccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(bccBytes, 0, bccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(expirationBytes, 0, expirationBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(watermarkBytes, 0, watermarkBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(resharingBytes, 0, resharingBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileSizeBytes, 0, fileSizeBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileContentDispositionBytes, 0, fileContentDispositionBytes.Length);

				using (MemoryStream inputStream = new MemoryStream(bodyBytes))
				{
					// stream the file data
					byte[] buffer = new byte[1048576];
					int bytesRead = 0;
					long totalBytesToSend = 0;
					int percentage = 0;
					// An empty body skips the loop, so the percentage division by bodyBytes.Length
					// never sees zero.
					while ((bytesRead = await inputStream.ReadAsync(buffer, 0, buffer.Length, _token)) != 0)
					{
						_token.ThrowIfCancellationRequested();
						await dataStream.WriteAsync(buffer, 0, bytesRead, _token);
						totalBytesToSend += bytesRead;
						// Example: a 3,000,000-byte body in 1,048,576-byte chunks reports 34, 69
						// and 100.
						int donePercentage = (int)(totalBytesToSend * 100 / bodyBytes.Length);
						if (percentage < donePercentage)
						{
							percentage = donePercentage;
							// The progress label is "Email=" plus the email id rather than a file
							// path, since no file is involved.
							_progress?.Report(new FileUploadEventArgs("Email=" + _emailID, percentage));
						}
					}
				}

				// write the last boundary line
				await dataStream.WriteAsync(lastBoundaryStringLineBytes, 0, lastBoundaryStringLineBytes.Length, _token);
				// Last chance to cancel before the response is requested; GetResponseAsync itself
				// takes no token.
				_token.ThrowIfCancellationRequested();
				#endregion write request content through dataStream
			}

			// send the request and get the response
			string publicLink = string.Empty;
			using (WebResponse response = await httprequest.GetResponseAsync())
			{
				// The token is refreshed before the Location header is read; the method returns an
				// empty string when the header is absent.
				RefreshAuthToken(response);
				if (response.Headers.Get("Location") != null)
				{
					publicLink = response.Headers.Get("Location");
				}
			}

			return publicLink;
		}


		/// <summary>
		/// Create a draft email in daldaTia Share to get an email ID
		/// </summary>
		public async Task<string> CreateDraftEmailAsync()
		{
			// All fields are fixed empty or false values; the request exists only to get an email
			// id from the server.
			string subject = "";
			string to = string.Empty;
			string cc = string.Empty;
			string bcc = string.Empty;
			string body = string.Empty;
			long expirationTime = 0;
			bool resharing = false;
			bool watermark = false;

			// Unlike CreateEmailAsync (PUT to emails/{id}/content) this POSTs to emails/upload,
			// and it does not check baseurl or xAuthToken first.
			string request = baseurl + "emails/upload";
			HttpWebRequest httprequest = WebRequest.Create(request) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Timeout = 1800000;
			httprequest.ReadWriteTimeout = 1800000;

			// Multi-part boundary
			string boundary = "----------e782bfb09c444ec0af47af8ceac32fb0";
			httprequest.AllowWriteStreamBuffering = false;
			httprequest.Method = "POST";
			httprequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httprequest.KeepAlive = false;
			httprequest.UserAgent = USER_AGENT;
			httprequest.Accept = "application/json";

			httprequest.Headers.Add("X-Auth-Token", xAuthToken);
			httprequest.Headers.Add("X-Client-Id", X_CLIENT_ID_VALUE);

			#region The request content bytes to send
			// request header 
			UTF8Encoding encoding = new UTF8Encoding();
			string boundaryStringLine = "\r\n--" + boundary + "\r\n";
			byte[] boundaryStringLineBytes = encoding.GetBytes(boundaryStringLine);

			string lastBoundaryStringLine = "\r\n--" + boundary + "--\r\n";
			byte[] lastBoundaryStringLineBytes = encoding.GetBytes(lastBoundaryStringLine);

			string subjectContentString = "Content-Disposition: form-data; name=\"subject\"\r\n\r\n" + subject;
			byte[] subjectBytes = encoding.GetBytes(subjectContentString);

			string toContentString = "Content-Disposition: form-data; name=\"to\"\r\n\r\n" + to;
			byte[] toBytes = encoding.GetBytes(toContentString);

			string ccContentString = "Content-Disposition: form-data; name=\"cc\"\r\n\r\n" + cc;
			byte[] ccBytes = encoding.GetBytes(ccContentString);

			string bccContentString = "Content-Disposition: form-data; name=\"bcc\"\r\n\r\n" + bcc;
			byte[] bccBytes = encoding.GetBytes(bccContentString);

			string expirationContentString = string.Format("Content-Disposition: form-data; name=\"expirationTime\"\r\n\r\n{0}", expirationTime);
			byte[] expirationBytes = encoding.GetBytes(expirationContentString);

			string resharingContentString = string.Format("Content-Disposition: form-data; name=\"allowResharing\"\r\n\r\n{0}", resharing);
			byte[] resharingBytes = encoding.GetBytes(resharingContentString);

			string watermarkContentString = string.Format("Content-Disposition: form-data; name=\"enableWatermark\"\r\n\r\n{0}", watermark);
			byte[] watermarkBytes = encoding.GetBytes(watermarkContentString);

			// The empty body gives zero bytes, so the fileSize field carries "0" and the file part
			// has no content.
			byte[] bodyBytes = encoding.GetBytes(body);
			string fileSizeShortContentString = string.Format("Content-Disposition: form-data; name=\"fileSize\"\r\n\r\n{0}", bodyBytes.Length);
			byte[] fileSizeBytes = encoding.GetBytes(fileSizeShortContentString);

			string fileContentDispositionString = "Content-Disposition: form-data;name=\"file\"; filename=\"email\""
				+ "\r\nContent-Type: application/octet-stream\r\n\r\n";
			byte[] fileContentDispositionBytes = encoding.GetBytes(fileContentDispositionString);

			// The same nine-boundary length sum as the email methods; with all fields empty it is
			// just the boundaries and part headers.
			long totalDataBytesToSend = (boundaryStringLineBytes.Length * 9)
						+ lastBoundaryStringLineBytes.Length
						+ subjectBytes.Length
						+ toBytes.Length
						+ ccBytes.Length
						+ bccBytes.Length
						+ expirationBytes.Length
						+ resharingBytes.Length
						+ watermarkBytes.Length
						+ fileContentDispositionBytes.Length
						+ fileSizeBytes.Length
						+ bodyBytes.Length;
			httprequest.ContentLength = totalDataBytesToSend;
			#endregion The request content bytes to send

			using (Stream dataStream = await httprequest.GetRequestStreamAsync())
			{
				#region write request content through dataStream
				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(subjectBytes, 0, subjectBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(toBytes, 0, toBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(ccBytes, 0, ccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(bccBytes, 0, bccBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(expirationBytes, 0, expirationBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(watermarkBytes, 0, watermarkBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(resharingBytes, 0, resharingBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileSizeBytes, 0, fileSizeBytes.Length);

				dataStream.Write(boundaryStringLineBytes, 0, boundaryStringLineBytes.Length);

				dataStream.Write(fileContentDispositionBytes, 0, fileContentDispositionBytes.Length);

				using (MemoryStream inputStream = new MemoryStream(bodyBytes))
				{
					// stream the file data
					byte[] buffer = new byte[1048576];
					int bytesRead = 0;
					// The copy loop runs no times for the empty body but is kept so the body
					// layout matches the other email methods.
					while ((bytesRead = await inputStream.ReadAsync(buffer, 0, buffer.Length)) != 0)
					{
						await dataStream.WriteAsync(buffer, 0, bytesRead);
					}
				}

				// write the last boundary line
				await dataStream.WriteAsync(lastBoundaryStringLineBytes, 0, lastBoundaryStringLineBytes.Length);
				#endregion write request content through dataStream
			}

			// send the request and get the response
			string emailID = null;
			// This method accepts no token, so neither the upload nor the wait for the response
			// can be cancelled.
			using (WebResponse response = await httprequest.GetResponseAsync())
			{
				RefreshAuthToken(response);
				using (Stream s = response.GetResponseStream())
				{
					// The response is read as a Document; its ID field carries the newly created
					// email id.
					Document doc = new DataContractJsonSerializer(typeof(Document)).ReadObject(s) as Document;
					// If the response does not deserialize to a Document, doc is null and this
					// line throws NullReferenceException.
					emailID = doc.ID;
				}

			}

			return emailID;
		}

		/// <summary>
		/// Download an attachment
		/// </summary>
		/// <param name="emailId">emailId</param>
		/// <param name="attachmentId">attachmentId</param>
		/// <param name="path">destion file path</param>
		/// <param name="progress">progress</param>
		/// <exception cref="ArgumentNullException">if emailId/attachmentId/path is null</exception>
		public Task DownloadAtatchmentAsync(string emailId, string attachmentId, string path, IProgress<FileDownloadEventArgs> progress, CancellationToken token)
		{
			// All checks run in the non-async wrapper so they throw before a Task is returned.
			if (emailId == null)
			{
				throw new ArgumentNullException("emailId");
			}

			if (attachmentId == null)
			{
				throw new ArgumentNullException("attachmentId");
			}

			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// The cancellation token is forwarded to the helper and only used for the read/write
			// loop.
			return _DownloadAtatchmentAsync(emailId, attachmentId, path, progress, token);
		}

		/// <summary>
		/// Downloads the attachment content to _path and refreshes the token once the whole file
		/// has been written.
		/// </summary>
		private async Task _DownloadAtatchmentAsync(string _emailId, string _attachmentId, string _path, IProgress<FileDownloadEventArgs> _progress, CancellationToken _token)
		{
			string restURL = baseurl + string.Format("email-attachments/{0}/{1}/content",
													_emailId, _attachmentId);

			HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
			httprequest.Proxy = imWebRequest.GetSystemWebProxy();
			httprequest.Headers.Set("X-Auth-Token", xAuthToken);
			httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);
			httprequest.Method = "GET";
			using (WebResponse response = await httprequest.GetResponseAsync())
			{
				using (Stream stream = response.GetResponseStream())
				{
					// FileMode.Create truncates or creates the target file; a cancelled download
					// leaves the partially written file on disk.
					using (Stream outputStream = new FileStream(_path, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						byte[] buffer = new byte[1048576]; // read and write 1M at a time
						int bytesRead = 0;
						long totalBytesToRead = 0;
						int percentage = 0;
						// Cancellation comes from passing the token to ReadAsync and WriteAsync;
						// there is no explicit check in this loop.
						while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, _token)) != 0)
						{
							await outputStream.WriteAsync(buffer, 0, bytesRead, _token);
							totalBytesToRead += bytesRead;
							// The divisor is the response Content-Length; when that is -1
							// (unknown) no progress is reported.
							int donePercentage = (int)(totalBytesToRead * 100 / (response.ContentLength));
							if (percentage < donePercentage)
							{
								percentage = donePercentage;
								_progress?.Report(new FileDownloadEventArgs(_path, percentage));
							}
						}
						// close the output file
					}
				}
				// Runs only after the output file has been closed by the inner using block.
				RefreshAuthToken(response);
			}
		}

		/// <summary>
		/// Is watermark enabled
		/// </summary>
		/// <returns>true if wartmark is enabled. false otherwise</returns>
		public Task<bool> WaterMarkEnabledAsync()
		{
			// Captured by the local function, which sets it from the response; it starts as false.
			bool enabled = false;
			if (string.IsNullOrWhiteSpace(baseurl))
			{
				throw new UriFormatException("baseurl is not set");
			}

			if (string.IsNullOrWhiteSpace(xAuthToken))
			{
				throw new ArgumentException(NameofxAuthToken + " is not set", NameofxAuthToken);
			}

			// Checks above run synchronously; the local async function does the network call.
			return _WaterMarkEnabledAsync();

			// Reads session/manageWatermarkAllowed and maps its boolean field to the result.
			async Task<bool> _WaterMarkEnabledAsync()
			{
				// url
				string restURL = baseurl + "session/manageWatermarkAllowed";

				// web request
				HttpWebRequest httprequest = WebRequest.Create(restURL) as HttpWebRequest;
				httprequest.Proxy = imWebRequest.GetSystemWebProxy();
				httprequest.Headers.Set("X-Auth-Token", xAuthToken);
				httprequest.Headers.Set("X-Client-Id", X_CLIENT_ID_VALUE);
				httprequest.Method = "GET";
				// No cancellation token is accepted; the call runs until it completes or times
				// out.
				using (WebResponse response = await httprequest.GetResponseAsync())
				{
					RefreshAuthToken(response);
					using (Stream s = response.GetResponseStream())
					{
						Session session = new DataContractJsonSerializer(typeof(Session)).ReadObject(s) as Session;
						// A body that does not deserialize to a Session gives false instead of
						// throwing.
						enabled = session != null ? session.manageWatermarkAllowed : false;
					}
				}

				return enabled;
			}
		}

		#endregion asynchronous methods
	}
}
