using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using daldaTia.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpRequest abstract base class
	/// </summary>
	public abstract class WHttpRequest
	{
		/// <summary>
		/// 81920 bytes is the same size Stream.CopyTo uses by default, below the large object heap
		/// limit.
		/// </summary>
		protected const int BUFFER_SIZE = 81920; // 80KB

		/// <summary>
		/// 90000 ms = 90 s; used only for the async waits on the request stream and response, not
		/// as HttpWebRequest.Timeout.
		/// </summary>
		protected const int HTTP_TIMEOUT = 90000; // Timeout value is measured in milliseconds

		/// <summary>
		/// Provides a collection class used internally to manage HTTP headers. https://msdn.microsoft.com/en-us/library/system.net.webheadercollection(v=vs.110).aspx
		/// It corresponds to the HTTP header of HttpWebRequest and HttpWebResponse objects.
		/// </summary>
		public Dictionary<string, string> Headers { get; protected set; }

		/// <summary>
		/// A value indicates whether the authorization token is required to send the request. 
		/// </summary>
		public bool AuthTokenRequired { get; set; }

		/// <summary>
		/// WHttpRequest protected constructor
		/// </summary>
		protected WHttpRequest()
		{
			// MinValue means no known expiry; TokenExpired treats such a token as never expiring.
			AuthTokenExpiry = DateTime.MinValue;
			LastReturnCode = (int)ReturnCodes.WREST_CODE_SUCCESS;
			AuthTokenRequired = true;
			Headers = new Dictionary<string, string>();
			// Set security protocol type here.
			ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
		}

		/// <summary>
		/// A value that contains the authorization token part of the X-Auth-Token header value
		/// </summary>
		public string AuthToken { get; set; }

		/// <summary>
		/// A value that contains the X-Auth-Token header Expires part value
		/// </summary>
		public DateTime AuthTokenExpiry { get; set; }

		/// <summary>
		/// A value that contains the X-Auth-Token header Domain part value
		/// </summary>
		public string Domain { get; set; }

		/// <summary>
		/// The client assign request-id to OP-ID http header
		/// </summary>
		public string OpId { get; set; }

		/// <summary>
		/// LastReturnCode
		/// </summary>
		public int LastReturnCode { get; protected set; }

		/// <summary>
		/// XRateLimit
		/// </summary>
		public int XRateLimit { get; protected set; }

		/// <summary>
		/// LastException
		/// </summary>
		public Exception LastException { get; protected set; }

		/// <summary>
		/// timeout value
		/// </summary>
		public int Timeout { get; set; }

		/// <summary>
		/// Only the token's presence and its recorded expiry are checked here, so a token the
		/// server has already dropped still counts as valid.
		/// </summary>
		protected bool IsTokenInvalid()
		{
			return AuthTokenRequired && (!TokenExists() || TokenExpired());
		}

		/// <summary>
		/// Gets whether the token has expired or not.
		/// </summary>
		/// <returns>true for expired, false for not expired.</returns>
		protected bool TokenExpired()
		{
			bool expired = false;

			if (TokenExists())
			{
				// Compared with local time; the expiry read from the cookie is parsed as universal
				// and converted to local, so both sides match.
				DateTime localTimeNow = DateTime.Now;

				if (AuthTokenExpiry != DateTime.MinValue && localTimeNow >= AuthTokenExpiry)
				{
					expired = true;
				}
				else
				{
					expired = false;
				}
			}
			else
			{
				expired = false;
			}

			return expired;
		}

		/// <summary>
		/// Check if the token exists.
		/// </summary>
		/// <returns>true if the token exists.</returns>
		protected bool TokenExists()
		{
			return !string.IsNullOrWhiteSpace(AuthToken);
		}

		/// <summary>
		/// CreateHttpWebRequest()
		/// </summary>
		/// <param name="requestUriString">requestUriString</param>
		/// <returns>HttpWebRequest</returns>
		protected virtual HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			// create a Request instance with the uri string input
			var request = WebRequest.Create(requestUriString) as HttpWebRequest;

			request.Proxy = imWebRequest.GetSystemWebProxy();

			// set authorization token if required
			if (AuthTokenRequired)
			{
				// A null or empty token is still sent as a cookie here; the callers'
				// IsTokenInvalid check is what stops that case.
				AddCookie(request, new Cookie("X-Auth-Token", AuthToken));
			}

			// set headers
			foreach (var kvp in Headers)
			{
				// Set replaces any header of the same name, so a later entry in Headers wins over
				// defaults set by the runtime.
				request.Headers.Set(kvp.Key, kvp.Value);
			}

			// Subclasses may overwrite this, as the form and multipart requests do.
			request.ContentType = "application/json; charset=utf8";

			ApplyCommonRequestSettings(request);

			return request;
		}

		protected void ApplyCommonRequestSettings (HttpWebRequest request)
		{
			// Repeats the proxy set in CreateHttpWebRequest so the HEAD path, which skips the base
			// creation, gets it too.
			request.Proxy = imWebRequest.GetSystemWebProxy();

			if (!string.IsNullOrEmpty(OpId))
			{
				request.Headers.Add($"OP-ID: {OpId}");
			}

			// Zero or negative leaves the runtime's default timeout in place.
			if (Timeout > 0)
			{
				request.Timeout = Timeout;
			}
		}

		protected void AddCookie(HttpWebRequest httpRequest, Cookie cookie)
		{
			// Re-validate the CookieContainer
			if (httpRequest == null)
			{
				throw new ArgumentNullException("httpRequest");
			}

			// Set cookie domain
			if (!string.IsNullOrEmpty(Domain))
			{
				// Without a domain CookieContainer.Add throws, so Domain must be set whenever the
				// token cookie is added.
				cookie.Domain = Domain;
			}

			if (httpRequest.CookieContainer == null)
			{
				httpRequest.CookieContainer = new CookieContainer();
			}

			httpRequest.CookieContainer.Add(cookie);
		}

		protected bool UpdateTokenFromResponse(HttpWebResponse response)
		{
			bool tokenUpdated = false;

			Cookie retrievedCookie = GetCookies(response);

			if ((retrievedCookie != null) && (retrievedCookie.Name == "X-Auth-Token")) // Basic Check
			{
				// Surrounding quotes are stripped so a quoted cookie value is sent back bare.
				AuthToken = retrievedCookie.Value.Trim(new[] { '"' });
				// Stays MinValue when the cookie had no expires or max-age, which makes the token
				// never expire locally.
				AuthTokenExpiry = retrievedCookie.Expires;

				tokenUpdated = true;
			}

			return tokenUpdated;
		}

		protected Cookie GetCookies(HttpWebResponse response)
		{
			if (response.Headers == null || response.Headers.Count == 0)
			{
				return null;
			}

			Cookie cookie = null;

			for (int i = 0; i < response.Headers.Count; ++i)
			{
				if (response.Headers.GetKey(i) == "Set-Cookie")
				{
					string value = response.Headers.Get(i);

					// Only the X-Auth-Token part of a header is taken; when several Set-Cookie
					// headers carry it, the last one wins.
					int startIndex = value.IndexOf("X-Auth-Token");

					if (startIndex >= 0)
					{
						// Expects "Path=/" to follow the token; if it is missing, the rest of the
						// header is taken.
						int endIndex = value.IndexOf("Path=/", startIndex, StringComparison.OrdinalIgnoreCase);

						// Example: "a; X-Auth-Token=t; Expires=x; Path=/; HttpOnly" keeps
						// "X-Auth-Token=t; Expires=x; Path=/".
						string cookieString = endIndex >= 0 ? value.Substring(startIndex,(endIndex - startIndex) + "Path=/".Length) : value.Substring(startIndex);

						cookie = StringToCookies(cookieString);
					}
				}
			}

			return cookie;
		}

		protected Cookie StringToCookies(string strCookie)
		{
			Cookie cookie = new Cookie();

			cookie.Path = "/";

			string[] cookieArr = strCookie.Split(';');

			for (int i = 0; i < cookieArr.Length; i++)
			{
				// Only the first '=' splits, so values holding '=' such as base64 tokens keep the
				// rest intact.
				int index = cookieArr[i].IndexOf('=');

				string attribute;
				string value; // could be null

				if (index == -1)
				{
					attribute = cookieArr[i];
					value = null;
				}
				else
				{
					attribute = cookieArr[i].Substring(0, index);
					value = cookieArr[i].Substring(index + 1);
				}

				if (i == 0)
				{
					cookie.Name = attribute; // First attribute as Name
					cookie.Value = value;
				}
				else
				{
					// Measure TimeStamp as USER GMT Local OS time in now, once it's converted to DateTime type, it will be consistent to CLient OS.
					attribute = attribute.ToLower().Trim();
					if (!string.IsNullOrWhiteSpace(value))
					{
						switch (attribute)
						{
							case "expires":

								// The first usable expiry wins; a later expires or max-age is
								// ignored once one is set.
								if (cookie.Expires == DateTime.MinValue) // "expires" check
								{
									DateTime expires;

									// This format will convert this Universal time to this time zone:
									if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out expires))
									{
										Log.Debug($"set cookie expiry: {expires}");
										cookie.Expires = expires;
									}
								}
								break;

							case "max-age": // overrides to "expires"

								if (cookie.Expires == DateTime.MinValue)
								{
									// TimeStamp is the moment the Cookie object was made, so
									// max-age 3600 gives an expiry one hour from parsing; a
									// non-numeric value throws here.
									cookie.Expires = cookie.TimeStamp.AddSeconds(Int32.Parse(value));
								}
								break;

							default:
								break;
						}
					}
				}
			}

			return cookie;
		}

		/// <summary>
		/// Get HttpWebResponse using request, deserialized to object based on T type and copy response headers as well.
		/// </summary>
		/// <param name="request">request</param>
		/// <param name="responseAsJson">responseAsJson to return.</param>
		protected virtual void GetHttpWebResponse(HttpWebRequest request, ref string responseAsJson)
		{
			GetHttpWebResponse(request, ref responseAsJson, false);
		}

		protected virtual void GetHttpWebResponse(HttpWebRequest request, ref string responseAsJson, bool asyncCall)
		{
			responseAsJson = string.Empty;

			// The using disposes the response, which frees the connection even on the early
			// returns.
			using (HttpWebResponse response = GetWebResponse(request, asyncCall))
			{
				if (response == null)
				{
					LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
					Log.Error("Failed to get response, GetWebResponse() returned null");
					return;
				}

				// The token is refreshed before the body is read, so a rotated cookie is kept even
				// if reading fails.
				UpdateTokenFromResponse(response);

				Stream responseStream = response.GetResponseStream();
				if (responseStream == null)
				{
					LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
					Log.Error("Failed to read response, GetResponseStream() returned null");
					return;
				}

				using (IfIWorkStreamReader rdr = IWorkStreamReader.CreateInstanceFromStream(responseStream))
				{
					responseAsJson = rdr.ReadToEnd();
				};

				// Set last, so a failure while reading leaves the earlier code in place.
				LastReturnCode = (int)response.StatusCode;
			}

			Log.Debug($"response: {GetFormattedJsonString(responseAsJson)}");
		}

		protected string GetFormattedJsonString(string input)
		{
			string formattedString = input;

			// if it's json format, use json.net to format it for display pretty.
			try
			{
				if (!string.IsNullOrEmpty(input))
				{
					// Only a JSON object is reformatted; arrays and non-JSON text fail to parse
					// and are logged as given.
					formattedString = JsonConvert.SerializeObject(JObject.Parse(input), Newtonsoft.Json.Formatting.Indented);
				}
			}
			catch
			{
			}

			return formattedString;
		}

		protected virtual void HttpDownload(HttpWebRequest request, string localFilePath)
		{
			HttpDownload(request, localFilePath, false);
		}

		protected virtual void HttpDownload(HttpWebRequest request, string localFilePath, bool asyncCall)
		{
			using (HttpWebResponse response = GetWebResponse(request, asyncCall))
			{
				// Validate response
				if (response == null)
				{
					LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
					Log.Error("Failed to get response, GetWebResponse() returned null");
					return;
				}

				UpdateTokenFromResponse(response);

				Stream responseStream = response.GetResponseStream();

				if (responseStream == null)
				{
					LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
					Log.Error("Failed to read response, GetResponseStream() returned null");
					return;
				}

				using (IfIWorkStream rdr = IWorkStream.CreateInstance(responseStream))
				using (IfIWorkFileStream iWorkfs = IWorkFileStream.CreateStream(localFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					byte[] buffer = new byte[BUFFER_SIZE];
					int bytesRead = 0;

					// Copies in 80 KB chunks so large files are never held whole in memory.
					while ((bytesRead = rdr.Read(buffer, 0, buffer.Length)) != 0)
					{
						iWorkfs.Write(buffer, 0, bytesRead);
					}
				}
				LastReturnCode = (int)response.StatusCode;
			}
		}

		protected virtual HttpWebResponse GetWebResponse(HttpWebRequest request, bool asyncCall)
		{
			HttpWebResponse response;

			if (asyncCall)
			{
				Task<WebResponse> task = request.GetResponseAsync();

				// The wait gives up after 90 s, but the request itself is not aborted.
				if (!task.Wait(HTTP_TIMEOUT) )
				{
					throw new TimeoutException("Getting response times out!");
				}

				// A non-HTTP response casts to null, which callers report as a failed response.
				response = task.Result as HttpWebResponse;
			}
			else
			{
				response = request.GetResponse() as HttpWebResponse;
			}

			return response;
		}

		// With AllowWriteStreamBuffering = false the data is written in chunks to the request stream.
		protected virtual void HttpUpload(HttpWebRequest request, string localFilePath, string inputJsonString, ref string responseAsJson)
		{
			MemoryStream headStream = new MemoryStream();
			StreamWriter headWriter = new StreamWriter(headStream);
            // The boundary here is the header's boundary with two more leading dashes, as
            // multipart requires; the header and these lines must change together.
            headWriter.Write("\r\n------------e782bfb09c444ec0af47af8ceac32fb1\r\n");
			headWriter.Write(
                "Content-Disposition: form-data; name=\"profile\"\r\n" +
                "Content-Type: application/json; charset=utf-8\r\n" +
                "Content-Transfer-Encoding: 8bit\r\n\r\n");
            headWriter.Write(inputJsonString);
            headWriter.Write("\r\n------------e782bfb09c444ec0af47af8ceac32fb1\r\n");
            headWriter.Write(
                "Content-Disposition: form-data; name=\"myFile\"; filename=\"{0}\"\r\n" +
				"Content-Type: application/octet-stream; charset=ISO-8859-1\r\n\r\n", Path.GetFileName(localFilePath));
			headWriter.Flush();

			MemoryStream tailStream = new MemoryStream();
			StreamWriter tailWriter = new StreamWriter(tailStream);
			tailWriter.Write("\r\n------------e782bfb09c444ec0af47af8ceac32fb1--\r\n");
			tailWriter.Flush();

			request.KeepAlive = true;
			// The length must match the bytes written exactly because buffering is off; the file
			// must not change size between here and the copy.
			request.ContentLength = headStream.Length + tailStream.Length + IWorkFileInfo.CreateInstance(localFilePath).Length;
			// With buffering off the runtime cannot resend the body, so redirects and auth retries
			// that need it will fail.
			request.AllowWriteStreamBuffering = false;

			Task<Stream> task = request.GetRequestStreamAsync();

			if (!task.Wait( HTTP_TIMEOUT ))
			{
				throw new TimeoutException("Getting request stream times out!");
			}

			using (Stream stream = task.Result)
			{
				headStream.WriteTo(stream);
				
				using (IfIWorkFileStream iWorkfs = IWorkFileStream.CreateStream(localFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					byte[] buffer = new byte[BUFFER_SIZE];
					int bytesRead = 0;

					while ((bytesRead = iWorkfs.Read(buffer, 0, buffer.Length)) != 0)
					{
						stream.Write(buffer, 0, bytesRead);
					}
				}

                tailStream.WriteTo(stream);
			}

			headWriter.Close();
			tailWriter.Close();

			// The response is read with the async path so the same 90 s wait applies.
			GetHttpWebResponse(request, ref responseAsJson, true);
		}

		/// <summary>
		/// Write request header and content
		/// </summary>
		/// <param name="request"></param>
		/// <param name="inputJsonString">A string that is content of request.</param>
		protected virtual void RequestWrite(HttpWebRequest request, string inputJsonString)
		{
			if (!string.IsNullOrEmpty(inputJsonString))
			{
				// ContentLength counts UTF-8 bytes, not characters; "é" is one char but two bytes.
				var byteData = Encoding.UTF8.GetBytes(inputJsonString);

				request.ContentLength = byteData.Length;

				using (var postStream = request.GetRequestStream())
				{
					postStream.Write(byteData, 0, byteData.Length);
				}
			}
			else
			{
				// An explicit zero is needed so body-carrying verbs like DELETE send a valid empty
				// request.
				request.ContentLength = 0;
			}
		}

		/// <summary>
		/// Handle WebException in Execute method.
		/// </summary>
		/// <param name="ex">WebException</param>
		/// <param name="caller">NameSpace::Method of caller.</param>
		protected virtual void HandleWebException(WebException ex, string caller)
		{
			string responseAsJson = string.Empty;
			HandleWebException(ex, caller, ref responseAsJson);
		}

		protected virtual void HandleWebException(WebException ex, string caller, ref string responseAsJson)
		{
			responseAsJson = string.Empty;

			if (ex.Response != null)
			{
				Stream webResponse = ex.Response.GetResponseStream();

				if (webResponse != null)
				{
					using (IfIWorkStreamReader rdr = IWorkStreamReader.CreateInstanceFromStream(webResponse))
					{
						responseAsJson = rdr.ReadToEnd();
					}
				}

				// Assumes the response is HTTP; another response type would throw an invalid cast
				// here.
				LastReturnCode = (int)((HttpWebResponse)ex.Response).StatusCode;

				// Badge daldaTia work will send X-RateLimit-Reset to the WREST operation at unspecific time in case of rate limit exceeded error
				// 429 stands for WREST_CODE_API_THROTTLE_LIMITING
				if (429 == LastReturnCode)
				{
					int rateLimitReset;
					// A missing or non-numeric header leaves XRateLimit at 0.
					int.TryParse(((HttpWebResponse)ex.Response).GetResponseHeader("x-ratelimit-reset"), out rateLimitReset);
					XRateLimit = rateLimitReset;
					Log.Info(string.Format("x-xateLimit-reset:{0},LastReturnCode:{1}",XRateLimit,LastReturnCode));
				}
			}
			else
			{
				// No response means a transport failure such as DNS or timeout, so the message
				// stands in for the body.
				responseAsJson = ex.Message;
				LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
			}

			Log.PublishException(ExceptionType.Exception, ex, $"{caller}\n\n{(ex.Response != null ? responseAsJson : ex.Status.ToString())}");

			LastException = ex;
		}
	}
}
