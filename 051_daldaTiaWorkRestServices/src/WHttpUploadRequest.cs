/*
 * Sends a multipart form upload made of a JSON profile part and a file part, written by HttpUpload
 * in the base request class. Subclasses choose the verb by overriding CreateHttpWebRequest.
 * Failures are recorded in LastReturnCode and LastException instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpUploadRequest base class
	/// </summary>
	public class WHttpUploadRequest : WHttpWriteRequest
	{
		public virtual void Upload(string requestUriString, string localFilePath, string inputJsonString, ref string responseAsJson)
		{
			Log.TraceEnter();
			Log.Debug($"upload request: {requestUriString}{((string.IsNullOrEmpty(OpId)) ? "" : ", op-id: " + OpId)}");
			Log.Debug($"input: {GetFormattedJsonString(inputJsonString)}");

			LastReturnCode = (int)ReturnCodes.WREST_CODE_SUCCESS;

			if (IsTokenInvalid())
			{
				LastReturnCode = (int)WRestReturnCode.AuthTokenInvalid;
				Log.TraceExit($"{"auth-token does not exist or has expired"}");
				return;
			}

			Stopwatch timer = new Stopwatch();
			timer.Start();

			try
			{
				HttpWebRequest request = CreateHttpWebRequest(requestUriString);

				if (request == null)
				{
					throw new Exception("CreateHttpWebRequest failed");
				}

                // Set after the request is built so that it replaces the JSON content type. The
                // boundary must match the delimiter lines HttpUpload writes, which prefix it with
                // two more dashes.
                request.ContentType = "multipart/form-data; boundary=----------e782bfb09c444ec0af47af8ceac32fb1";

				HttpUpload(request, localFilePath, inputJsonString, ref responseAsJson);
			}
			catch (WebException ex)
			{
				HandleWebException(ex, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
			}
			catch (AggregateException ex) when (ex.InnerException is WebException)
			{
				// HttpUpload waits on tasks, so a network failure arrives wrapped in an
				// AggregateException. Unwrapping it lets HandleWebException record the HTTP status
				// and body just as it does for a direct WebException.
				var webEx = (WebException)ex.InnerException;
				HandleWebException(webEx, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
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
			Log.TraceExit();
		}
	}
}
