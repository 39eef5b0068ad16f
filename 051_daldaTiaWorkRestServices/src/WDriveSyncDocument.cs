/*
 * Starts syncing one document through the local drive service. Put rejects a missing workspace id
 * or library, sends them with the prompt flag as JSON to drive/api/documents/sync/{docId}, and
 * returns the sync id from the reply. That id is what WDriveDocumentSyncStatus takes to poll
 * progress.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class WDriveSyncDocument : WDriveExternalApiBase
    {
        private const string OPERATION = "drive/api/documents/sync/{0}";


        public WDriveSyncDocument( string docId )
        {
            // The document id is inserted into the path as given. For example, doc 7 gives
            // drive/api/documents/sync/7.
            Operation = string.Format( OPERATION, docId );
        }

        private string Operation
        {
            get;
            set;
        }

        [DataContract]
        public class PutRequestData
        {
            [DataMember( Name = "workspace_id" )]
            public string WorkspaceId
            {
                get;
                set;
            }

            [DataMember( Name = "library" )]
            public string Library
            {
                get;
                set;
            }

            [DataMember( Name = "prompt" )]
            public bool Prompt
            {
                get;
                set;
            }
        }

        [DataContract]
        public class PutResponse
        {
            [DataMember( Name = "data" )]
            public PutResponseData Data
            {
                get;
                set;
            }
        }

        [DataContract]
        public class PutResponseData
        {
            [DataMember( Name = "sync_id" )]
            public string SyncId
            {
                get;
                set;
            }
        }

        public string Put( string workspaceId, string library, bool prompt )
        {
            Log.TraceEnter();

            // Both ids are checked before any timing or request, and an empty string counts as
            // missing.
            if( string.IsNullOrEmpty( workspaceId ) )
            {
                throw new ArgumentNullException( "workspaceId" );
            }

            if( string.IsNullOrEmpty( library ) )
            {
                throw new ArgumentNullException( "library" );
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var data = new PutRequestData()
            {
                WorkspaceId = workspaceId,
                Library = library,
                Prompt = prompt
            };

            // Uses the Write variant that parses the reply. resp is null unless the status is
            // 200–202 and the JSON parses.
            var resp = Put<PutRequestData, PutResponse>( Operation, data );
            stopWatch.Stop();
            Log.Debug( string.Format( "performance: {0} ms", stopWatch.ElapsedMilliseconds ) );

            // Formats the response object itself, not the sync id.
            Log.TraceExit( string.Format( "{0}", resp ) );
            // Null if the request failed, the reply had no data, or data had no sync_id.
            return resp?.Data?.SyncId;
        }
    }
}
