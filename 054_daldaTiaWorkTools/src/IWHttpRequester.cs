/*
 * Declares an HTTP client bound to one session: each verb call takes a resource or endpoint and
 * returns an int, with JSON coming back through a ref string, while the stream variants take a
 * local file path.
 */
namespace daldaTia.Work.Tools
{
	using daldaTia.IWInterfaces;

	public interface IWHttpRequester
	{
		// The http session as set on construction for this client
		IWHttpSession Session { get; }

		// Standard GET/PUT/POST/DELETE methods
		int GetRequest(string resourceOrEndpoint, ref string responseAsJson);
		int PutRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson);
		int PostRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson);
		int PatchRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson);
		int DeleteRequest(string resourceOrEndpoint, ref string responseAsJson);

		// Streaming GET/POST and optional form post
		int GetStreamRequest(string resourceOrEndpoint, string localFilePath);
		/// <summary>
		/// Sends the local file together with JSON and returns a JSON response by ref, unlike
		/// GetStreamRequest, which takes only a path.
		/// </summary>
		int PostStreamRequest(string resourceOrEndpoint, string localFilePath, string inputJsonString, ref string responseAsJson);
		int FormPostRequest(string resourceOrEndpoint, string inputJsonString, ref string responseAsJson);
		int PutStreamRequest(string resourceOrEndpoint, string localFilePath, string inputJsonString, ref string responseAsJson);

		// State properties
		bool ShouldReconnect { get; }
		int LastReturnCode { get; }
	}

	// Interface for autoretry
	public interface IWHttpRequesterEx
	{
		/// <summary>
		/// AutoRetry sits in its own interface, so a caller holding an IWHttpRequester must cast to
		/// IWHttpRequesterEx to reach it.
		/// </summary>
		bool AutoRetry { get; set; }
	}
}
