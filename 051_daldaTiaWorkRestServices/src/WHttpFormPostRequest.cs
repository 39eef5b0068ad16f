/*
 * Posts form-encoded data by taking the request built by the base and overriding its method,
 * content type and Accept header.
 */
using System.Net;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpFormPostRequest class
	/// </summary>
	public class WHttpFormPostRequest : WHttpWriteRequest
	{
		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

			return request;
		}
	}
}
