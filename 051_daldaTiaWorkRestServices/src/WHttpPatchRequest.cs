/*
 * Sends HTTP PATCH by taking the request built by the base class and changing only its method.
 */
using System.Net;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpPatchRequest class
	/// </summary>
	public class WHttpPatchRequest : WHttpWriteRequest
	{
		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "PATCH";

			return request;
		}
	}
}
