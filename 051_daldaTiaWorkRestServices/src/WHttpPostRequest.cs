using System;
using System.IO;
using System.Net;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	///<summary>
	/// WHttpPostRequest Class. The HTTP POST method sends data to the server. The type of the body of the request is 
	/// indicated by the Content-Type header. Create folder and create document use HTTP Post request.
	///</summary>
	public class WHttpPostRequest : WHttpUploadRequest
	{
		/// <summary>
		/// Set it true if the response will be written to file defined in FilePath property, otherwise it writes to JSON string by default.
		/// </summary>
		public bool WriteResponseToFile { get; set; }

		/// <summary>
		/// File path where the response will be written to if WriteResponseToFile property is set true.
		/// </summary>
		public string FilePath { get; set; }

		public override void Upload(string requestUriString, string localFilePath, string inputJsonString, ref string responseAsJson)
		{
			Log.TraceEnter();

			base.Upload(requestUriString, localFilePath, inputJsonString, ref responseAsJson);

			Log.TraceExit();
		}

		protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
		{
			HttpWebRequest request = base.CreateHttpWebRequest(requestUriString);

			request.Method = "POST";

			return request;
		}

		protected override void GetHttpWebResponse(HttpWebRequest request, ref string responseAsJson, bool asyncCall)
		{
			// When writing to file, FilePath must be set, and responseAsJson is left unchanged.
			if (WriteResponseToFile)
			{
				HttpDownload(request, FilePath, asyncCall);
			}
			else
			{
				base.GetHttpWebResponse(request, ref responseAsJson, asyncCall);
			}
		}
	}
}
