/*
 * Issues GET requests that either return the body as a string or stream it to a local file. Both
 * entry points follow the same steps: they reset LastReturnCode, stop early with AuthTokenInvalid
 * when a required token is missing or expired, and build the request through the overridden
 * CreateHttpWebRequest. Failures are recorded in LastReturnCode and LastException instead of being
 * thrown, so callers inspect those properties after each call.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpGetRequest class
	/// </summary>
	public class WHttpGetRequest : WHttpRequest
	{
		/// <summary>
		/// Execute HTTP GET request.
		/// </summary>
		/// <param name="requestUriString">requestUriString.</param>
		/// <param name="responseAsJson">responseAsJson.</param>
		public virtual void Execute(string requestUriString, ref string responseAsJson)
		{
			Log.TraceEnter();
			Log.Debug($"get request: {requestUriString}{((string.IsNullOrEmpty(OpId)) ? "" : ", op-id: " + OpId)}");

			// Reset first so that a code left by an earlier call on the same instance does not
			// survive a successful request.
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
					// Thrown so that it reaches the general catch below, which stores the message
					// in responseAsJson and sets the exception return code.
					throw new Exception("CreateHttpWebRequest failed");
				}

				GetHttpWebResponse(request, ref responseAsJson);
			}
			catch (WebException ex)
			{
				// WebException is caught before Exception so that the HTTP status and error body
				// are recorded; a 429 reply also stores the x-ratelimit-reset value in XRateLimit.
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
			Log.TraceExit();
		}

		public virtual void Download(string requestUriString, string localFilePath)
		{
			Log.TraceEnter();
			Log.Debug($"download request: {requestUriString}{((string.IsNullOrEmpty(OpId)) ? "" : ", op-id: " + OpId)}");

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

				HttpDownload(request, localFilePath);
			}
			catch (WebException ex)
			{
				// Uses the overload without a response string, so any error body read from the
				// server is discarded and only the code and exception remain.
				HandleWebException(ex, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}");
			}
			catch (Exception ex)
			{
				Log.PublishException(ExceptionType.Exception, ex, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}");

				LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
				LastException = ex;
			}

			timer.Stop();

			Log.Debug($"request execution time: {timer.ElapsedMilliseconds} ms");
			Log.TraceExit();
		}

		/// <summary>
		/// Keeps the base settings (X-Auth-Token cookie, Headers entries, JSON content type, OP-ID
		/// and timeout) and only sets the verb.
		/// </summary>
		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "GET";

			return request;
		}
	}
}
