/*
 * Reads the local drive service's API description. Get sends a GET on drive/api with the Query
 * inherited from WApiBase and returns the data member of the reply. The result is null when the
 * service is not running, the status is not 200–202, or the body cannot be parsed.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class WDriveApi : WDriveExternalApiBase
    {
        private const string OPERATION = "drive/api";

        public WDriveApi()
        {
            Operation = OPERATION;
        }

        private string Operation
        {
            get;
            set;
        }

        [DataContract]
        public class GetData
        {
            [DataMember( Name = "data" )]
            public DriveApiData Data
            {
                get;
                set;
            }
        }

        public DriveApiData Get()
        {
            Log.TraceEnter();

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Passes Query, so anything added to it before Get ends up in the URL.
            var resp = Get<GetData>( Operation, Query );
            stopWatch.Stop();
            Log.Debug( string.Format( "performance: {0} ms", stopWatch.ElapsedMilliseconds ) );

            Log.TraceExit();
            // resp is null on every failure path in the base Get, so ?. turns those cases into a
            // null result.
            return resp?.Data;
        }
    }
}
