/*
 * Uploads with HTTP PUT. Upload only adds trace logging around the inherited multipart upload, and
 * the request built by the base changes only in its method.
 */
using System.Net;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	public class WHttpPutRequest : WHttpUploadRequest
	{
		public override void Upload(string requestUriString, string localFilePath, string inputJsonString, ref string responseAsJson)
		{
			Log.TraceEnter();

			base.Upload(requestUriString, localFilePath, inputJsonString, ref responseAsJson);

			Log.TraceExit();
		}

		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "PUT";

			return request;
		}
	}
}
