/*
 * Marks a path as available offline through the local drive service. Post validates the path,
 * wraps it in a JSON body and posts it to drive/api/items/available_offline. It returns the status
 * code of the request.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class WDriveAvailableOffline : WDriveExternalApiBase
    {
        private const string OPERATION = "drive/api/items/available_offline";


        public WDriveAvailableOffline()
        {
            Operation = OPERATION;
        }

        private string Operation
        {
            get;
            set;
        }

        [DataContract]
        public class PostData
        {
            [DataMember( Name = "path" )]
            public string Path
            {
                get;
                set;
            }
        }

        public int Post( string path )
        {
            Log.TraceEnter();

            // Empty strings are rejected too, and also with ArgumentNullException.
            if( string.IsNullOrEmpty( path ) )
            {
                throw new ArgumentNullException( "path" );
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var data = new PostData()
            {
                Path = path
            };

            // The int is the HTTP status from the request, or 1 when the drive service is not
            // running. For example, 200 means the call succeeded.
            var res = Post<PostData>( Operation, data );
            stopWatch.Stop();
            Log.Debug( string.Format( "performance: {0} ms", stopWatch.ElapsedMilliseconds ) );

            // The status code is logged on exit, together with the timing logged above.
            Log.TraceExit( string.Format( "{0}", res ) );
            return res;
        }
    }
}
