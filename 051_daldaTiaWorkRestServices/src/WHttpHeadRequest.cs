/*
 * Sends HTTP HEAD requests, for example to check whether a resource exists. It follows the GET
 * pattern of resetting LastReturnCode, timing the call, and recording failures in LastReturnCode
 * and LastException rather than throwing them.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpHeadRequest class, HTTP HEAD could be used to determines whether the resource exists or not.
	/// </summary>
	public class WHttpHeadRequest : WHttpRequest
	{
		public void Execute(string requestUriString, ref string responseAsJson)
		{
			Log.Debug($"request: {requestUriString}{((string.IsNullOrEmpty(OpId)) ? "" : ", op-id: " + OpId)}");

			// Unlike the GET and upload paths, no token check is made here, so the request is sent
			// even without an AuthToken.
			LastReturnCode = (int)ReturnCodes.WREST_CODE_SUCCESS;

			Stopwatch timer = new Stopwatch();
			timer.Start();

			try
			{
				HttpWebRequest request = CreateHttpWebRequest(requestUriString);

				if (request == null)
				{
					throw new Exception("CreateHttpWebRequest failed");
				}

				GetHttpWebResponse(request, ref responseAsJson);
			}
			catch (WebException ex)
			{
				HandleWebException(ex, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
			}
			catch (Exception ex)
			{
				Log.PublishException(ExceptionType.Exception, ex, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}");

				responseAsJson = ex.Message;
				LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
				LastException = ex;
			}

			timer.Stop();

			Log.Debug($"request execution time: {timer.ElapsedMilliseconds} ms");
		}

		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			// Builds the request directly instead of through the base, so no X-Auth-Token cookie
			// and no Headers entries are attached; only OP-ID and the timeout come from
			// ApplyCommonRequestSettings.
			var request = WebRequest.Create(requestUriString) as HttpWebRequest;
			request.Proxy = imWebRequest.GetSystemWebProxy();

			request.Method = "HEAD";
			request.ContentType = "application/json; charset=utf8";

			ApplyCommonRequestSettings(request);

			return request;
		}
	}
}
