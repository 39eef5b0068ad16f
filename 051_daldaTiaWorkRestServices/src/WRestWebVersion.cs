/*
 * Requests the web component's version information and returns the reply's data element, with
 * timing and trace logging around the inherited Get call.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Get web component version
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestWebVersion : WRestApiBase
    {
        private const string OPERATION = "work/web/version-info";

        public WRestWebVersion()
        {
            // Set in the constructor so the flag is already in place when Get runs. Unlike the
            // library calls, the path has no placeholder and is used as is.
            DoNotUseCustomerEndPoint = true;
            Operation = OPERATION;
        }

        private string Operation { get; set; }

        public GetData Get()
        {
            Log.TraceEnter();
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var data = Get<GetData>(Operation, Query);

            stopwatch.Stop();
            Log.Debug(string.Format("operation: {0}, query: {1}, performance: {2} ms", Operation, Query,
                stopwatch.ElapsedMilliseconds));
            Log.TraceExit();
            return data;
        }

        [DataContract]
        public class GetData
        {
            /// <summary>
            /// Item is null if the reply has no data member; Version is kept as the server's
            /// string, unparsed.
            /// </summary>
            [DataMember(Name = "data")]
            public VersionInfo Item { get; protected set; }
        }

        [DataContract]
        public class VersionInfo
        {
            [DataMember(Name = "version")]
            public string Version { get; protected set; }
        }
    }
}
