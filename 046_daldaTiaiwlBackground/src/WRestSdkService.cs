/*
 * Routes REST SDK requests from the embedded HTTP server to file activities sent to the agent over
 * IPC. Execute validates the event args and maps the endpoint path to a service kind with
 * ParseHttpEndPoint. It then passes resume-monitor and save-sync requests to OnFileRequest with
 * the matching activity type. OnFileRequest enforces POST, reads the file path from the JSON body,
 * checks that the path resolves to a document profile, and forwards the request. The result is
 * written back as an HTTP status. Handled requests return true, and malformed input throws.
 */
using System;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwObjects;
using iwZipHttpServer;
using daldaTia.Utilities;
using System.Net;

namespace daldaTia.iwlBackground
{
	public interface IRestSdkService
	{
		bool Execute(WHttpServerRestSdkRequestEventArgs e);
	}
	public class WRestSdkService : IRestSdkService
	{
		private const string ENDPOINT_RESUME_MONITOR = "api/file/resume-monitor";
		private const string ENDPOINT_SAVE_SYNC = "api/file/save-sync";

		private enum EnumSdkService
		{
			Unknown,
			ResumeMonitor,
			SaveSync
		}

		/// <summary>
		/// Replaceable factory that the web client service manager calls to get its instance;
		/// assigning another delegate swaps the implementation without changing callers.
		/// </summary>
		public static Func<IRestSdkService> CreateInstance { get; set; } = () => new WRestSdkService();

		public WRestSdkService()
		{
		}

		public bool Execute(WHttpServerRestSdkRequestEventArgs e)
		{
			if (e is null)
			{
				throw new ArgumentNullException(nameof(e));
			}
			if (string.IsNullOrEmpty(e.HttpEndPoint))
			{
				throw new ArgumentException("null EndPoint", nameof(e));
			}
			if (string.IsNullOrEmpty(e.HttpMethod))
			{
				throw new ArgumentException("null HttpMethod", nameof(e));
			}
			// The process name checked next is also required, because OnFileRequest falls back to
			// it as the opening process name.
			if (e.RemoteEndPointProcessId <= 0)
			{
				throw new ArgumentException($"invalid remote endpoint process Id: {e.RemoteEndPointProcessId}", nameof(e));
			}
			if (string.IsNullOrEmpty(e.RemoteEndPointProcessName))
			{
				throw new ArgumentException($"null remote endpoint process name", nameof(e));
			}

			EnumSdkService service = ParseHttpEndPoint(e.HttpEndPoint);
			switch (service)
			{
				case EnumSdkService.ResumeMonitor:
					return OnResumeMonitorFile(e);
				case EnumSdkService.SaveSync:
					return OnSaveSyncFile(e);
				default:
					// Unsupported endpoints throw instead of setting a status code, so the
					// exception propagates to whoever raised the request event.
					throw new NotImplementedException($"endpoint '{e.HttpEndPoint}' is not supported");
			}
		}

		private EnumSdkService ParseHttpEndPoint(string endpoint)
		{
			// Trailing slashes and any query string are stripped before matching, so
			// "api/file/save-sync/?x=1" resolves to SaveSync; the comparison ignores case.
			endpoint = endpoint.TrimEnd('/');
			var i = endpoint.IndexOf('?');
			if (i >= 0)
			{
				endpoint = endpoint.Substring(0, i);
			}
			if (string.IsNullOrEmpty(endpoint))
			{
				throw new ArgumentException("null endpoint", nameof(endpoint));
			}

			if (endpoint.Equals(ENDPOINT_RESUME_MONITOR, StringComparison.OrdinalIgnoreCase))
			{
				return EnumSdkService.ResumeMonitor;
			}
			if (endpoint.Equals(ENDPOINT_SAVE_SYNC, StringComparison.OrdinalIgnoreCase))
			{
				return EnumSdkService.SaveSync;
			}
			else
			{
				return EnumSdkService.Unknown;
			}
		}

		private bool OnResumeMonitorFile(WHttpServerRestSdkRequestEventArgs e)
		{
			return OnFileRequest(e, WIPCActivityType.RestSdkResumeMonitorFile);
		}

		private bool OnSaveSyncFile(WHttpServerRestSdkRequestEventArgs e)
		{
			return OnFileRequest(e, WIPCActivityType.RestSdkSaveSyncFile);
		}

		private bool OnFileRequest(WHttpServerRestSdkRequestEventArgs e, WIPCActivityType t)
		{
			// A non-POST method sets 405 and still returns true, so the request counts as handled
			// rather than failing.
			if (!e.HttpMethod.Equals("post", StringComparison.OrdinalIgnoreCase))
			{
				Log.Warn("request rejected, method '" + e.HttpMethod + "' is not allowed");
				e.ReturnCode = HttpStatusCode.MethodNotAllowed;
				return true;
			}

			if (string.IsNullOrEmpty(e.HttpBody))
			{
				throw new ArgumentException($"null Body", nameof(e));
			}

			WorkRestSdkFileRequestData b = WJsonConvert.FromJsonString<WorkRestSdkFileRequestData>(e.HttpBody);
			if (string.IsNullOrEmpty(b?.FilePath))
			{
				throw new ArgumentException($"missing path field in Http body '{e.HttpBody}'", nameof(e));
			}
			if (null == WDocProfileManager.GetWDocumentFromPath(b.FilePath))
			{
				Log.Warn($"request rejected, file is not supported by Work desktop client, file path: " + b.FilePath);
				e.ReturnCode = HttpStatusCode.BadRequest;
				return true;
			}
			// OpenProcessName from the body wins; when it is empty, the calling process's name is
			// used.
			WIPCNonIntegratedRequest req = new WIPCNonIntegratedRequest
			{
				FilePath = b.FilePath,
				OpenProcName = string.IsNullOrEmpty(b.OpenProcessName) ? e.RemoteEndPointProcessName : b.OpenProcessName,
				RequestActivity = t,
				ExtensionId = e.ExtensionId
			};
			bool success = WAgentCommunicator.SendNonIntegratedRequest(req);
			e.ReturnCode = success ? HttpStatusCode.OK : HttpStatusCode.InternalServerError;

			return true;
		}
	}
}
