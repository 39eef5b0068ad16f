/*
 * Sends HTTP DELETE by calling the inherited Execute with an empty string as the request content.
 */
using System.Net;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpDeleteRequest class
	/// </summary>
	public class WHttpDeleteRequest : WHttpWriteRequest
	{
		/// <summary>
		/// Execute HTTP DELETE request.
		/// </summary>
		/// <param name="requestUriString">requestUriString.</param>
		/// <param name="responseAsJson">responseAsJson.</param>
		public void Execute(string requestUriString, ref string responseAsJson)
		{
			Log.TraceEnter();
			base.Execute(requestUriString, string.Empty, ref responseAsJson);
			Log.TraceExit();
		}

		/// <summary>
		/// The verb is set after the base builds the request, so every base setting is kept and
		/// only Method changes.
		/// </summary>
		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "DELETE";

			return request;
		}
	}
}
