/*
 * Downloads a caller-supplied URL to a local path through the base Download helper, which adds the
 * connector token and retries on an invalid token. The elapsed time and the final return code are
 * logged.
 */
using System.Diagnostics;
using daldaTia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices 
{
    /// <summary>implements downloading artifacts using WHttpGetRequest and Download()</summary>
    [ExcludeFromCodeCoverage]
    public class WRestFileDownload : WRestApiBase
    {
		public WRestFileDownload ()
        {
        }
		
		/// <summary>
        /// issue a GET request
        /// </summary>
        public int Get(string url, string localFilePath)
        {
            Log.TraceEnter();

            Stopwatch perf = new Stopwatch();
            perf.Start();
            // The url is used exactly as given and is not joined to the configured endpoint.
            int lastRC = base.Download(url, localFilePath);
            perf.Stop();

            Log.Debug($"performance: {perf.ElapsedMilliseconds} ms");
            Log.TraceExit($"{lastRC}");

            return lastRC;

        }
    }
}
