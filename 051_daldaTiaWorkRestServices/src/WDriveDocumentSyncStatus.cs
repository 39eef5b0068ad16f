/*
 * Polls the progress of a document sync started through WDriveSyncDocument. The sync id goes into
 * the request path. Get returns the parsed reply with the document profiles and the sync state, or
 * null on failure.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class WDriveDocumentSyncStatus : WDriveExternalApiBase
    {
        private const string OPERATION = "drive/api/documents/sync/status/{0}";

        public WDriveDocumentSyncStatus( string syncId )
        {
            // The id is inserted as given. For example, 42 gives
            // drive/api/documents/sync/status/42.
            Operation = string.Format( OPERATION, syncId );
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
            public DriveDocProfile[] Data
            {
                get;
                set;
            }

            [DataMember( Name = "status" )]
            public DriveSyncState Status
            {
                get;
                set;
            }
        }

        public GetData Get()
        {
            Log.TraceEnter();

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // No query is passed, so the URL is the base address plus the operation path only.
            var resp = Get<GetData>( Operation );
            stopWatch.Stop();
            Log.Debug( string.Format( "performance: {0} ms", stopWatch.ElapsedMilliseconds ) );

            Log.TraceExit();
            return resp;
        }
    }
}
